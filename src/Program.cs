using System;
using System.Windows.Forms;
using System.Diagnostics;
using Zalvania.Util;
using Zalvania.Main;
namespace Zalvania {
    static class Program {
        [STAThread]
        static void Main() {
            // Counts the processes with this executable's name; the current process is one of
            // them, so more than one means another copy is running.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1) {
                MessageBox.Show("Already running.");
                return;
            }
            // Must run before any window is created, or WinForms throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MyForm());
        }
    }
}
