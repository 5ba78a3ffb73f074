using System;
using System.Windows.Forms;
namespace Zalvania.Util {
    static class ExceptionEx {
        /// <summary>
        /// Shows only the message, without the type or stack trace.
        /// </summary>
        public static void Show(this Exception ex0) {
            MessageBox.Show(ex0.Message);
        }
    }
}
