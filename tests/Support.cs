using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Zalvania.Forms;
using Zalvania.Main;
using Zalvania.Util;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Zalvania.Tests {
    /// <summary>
    /// Runs all WinForms work on one thread, as the program does, and drives its dialogs.
    /// </summary>
    static class Ui {
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static Ui() {
            var thread = new Thread(() => {
                // An exception in a handler fails the test instead of opening a dialog.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
                foreach (Action action in work.GetConsumingEnumerable()) {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action action) {
            Exception error = null;
            var done = new ManualResetEventSlim();
            work.Add(() => {
                try {
                    action();
                } catch (Exception e) {
                    error = e;
                } finally {
                    done.Set();
                }
            });
            done.Wait();
            if (error != null) {
                throw new Exception(error.ToString(), error);
            }
        }

        /// <summary>Pumps messages until the condition holds; false on time-out.</summary>
        public static bool Pump(Func<bool> until, int ms = 5000) {
            var watch = Stopwatch.StartNew();
            while (!until()) {
                if (watch.ElapsedMilliseconds > ms) {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public static void Wait(int ms) {
            Pump(() => false, ms);
        }

        /// <summary>
        /// Answers the next open form that matches, from a timer that also runs inside modal loops.
        /// </summary>
        public static System.Windows.Forms.Timer Answer(Func<Form, bool> match, Action<Form> answer) {
            var timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) => {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form != null) {
                    timer.Stop();
                    timer.Dispose();
                    answer(form);
                }
            };
            timer.Start();
            return timer;
        }

        public static System.Windows.Forms.Timer Answer<T>(Action<T> answer) where T : Form {
            return Answer(f => f is T, f => answer((T)f));
        }

        /// <summary>Answers the next message box with the given result and keeps its text.</summary>
        public static System.Windows.Forms.Timer AnswerMessage(DialogResult result, List<string> shown) {
            return Answer(f => f.GetType().Name == "MessageBoxForm", f => {
                shown.Add((string)Field(f, "msgbox_text"));
                f.DialogResult = result;
                f.Close();
            });
        }

        /// <summary>Gives a KeyGetForm the press and release of a key with modifiers.</summary>
        public static void PressKey(KeyGetForm form, Keys keys) {
            Call(form, "KeyGetForm_KeyDown", form, new KeyEventArgs(keys));
            Call(form, "KeyGetForm_KeyUp", form, new KeyEventArgs(keys));
        }

        public static object Field(object target, string name) {
            return Member(target.GetType(), t => t.GetField(name, Flags)).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args) {
            MethodInfo method = Member(target.GetType(), t => t.GetMethods(Flags)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length));
            return method.Invoke(target, args);
        }

        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static |
            BindingFlags.Public | BindingFlags.NonPublic;

        private static T Member<T>(Type type, Func<Type, T> find) where T : class {
            for (; type != null; type = type.BaseType) {
                T found = find(type);
                if (found != null) {
                    return found;
                }
            }
            throw new MissingMemberException();
        }

        /// <summary>
        /// Runs a command (xsel, xdotool) and returns what it printed, pumping messages meanwhile so
        /// that the program can serve the clipboard it owns.
        /// </summary>
        public static string Sh(string file, string args, string input = null) {
            var info = new ProcessStartInfo(file, args);
            info.UseShellExecute = false;
            info.RedirectStandardInput = input != null;
            info.RedirectStandardOutput = input == null;
            using (Process process = Process.Start(info)) {
                if (input != null) {
                    process.StandardInput.Write(input);
                    process.StandardInput.Close();
                }
                var output = input == null ? process.StandardOutput.ReadToEndAsync() : null;
                Pump(() => process.HasExited, 10000);
                return output?.Result;
            }
        }

        /// <summary>What another program reads from the clipboard.</summary>
        public static string Clip() {
            Wait(300);
            return Sh("xsel", "--clipboard --output");
        }

        public static string NewFolder() {
            string folder = Path.Combine(Path.GetTempPath(), "zalvania-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>
    /// The program as Program.Main starts it, in a configuration folder of its own. The host's part
    /// is done first: Mono's registry gets the Run key that Windows always has.
    /// </summary>
    sealed class App : IDisposable {
        public MyForm Form;
        public string Config;
        public string LaunchText;
        public List<string> Messages = new List<string>();

        public App(string config = null, bool registered = true, DialogResult startAnswer = DialogResult.No) {
            Config = config ?? Ui.NewFolder();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Config);
            Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME"),
                ".mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"));
            Win32Accessor.SetStartUpRegistory(registered);
            Ui.Run(() => {
                if (!registered) {
                    Ui.AnswerMessage(startAnswer, Messages);
                }
                Form = new MyForm();
                LaunchForm launch = Application.OpenForms.OfType<LaunchForm>().Last();
                LaunchText = ((Label)Ui.Field(launch, "labelCallKey")).Text;
                launch.Close();
            });
        }

        public MultiPageList Pages {
            get { return (MultiPageList)Ui.Field(Form, "pageList"); }
        }

        public SlideList Groups {
            get { return (SlideList)Ui.Field(Form, "lstCategory"); }
        }

        public ListBox List(int group) {
            return Pages.ListBoxes[group];
        }

        /// <summary>Selects a row as a click would, raising the change even for the same row.</summary>
        public void Select(int group, int index) {
            List(group).SelectedIndex = -1;
            List(group).SelectedIndex = index;
        }

        public string[] Names(int group) {
            return List(group).Items.Cast<MyItem>().Select(i => i.Name).ToArray();
        }

        public string Capture {
            get { return Path.Combine(Config, "zalvania", "capt"); }
        }

        /// <summary>Keys pressed in the popup's list reach this handler.</summary>
        public void Key(Keys keys) {
            Ui.Call(Form, "pageList_KeyDownToFront", Pages.ActiveList, new KeyEventArgs(keys));
        }

        public void Click(string menuItem) {
            ((ToolStripMenuItem)Ui.Field(Form, menuItem)).PerformClick();
        }

        public void Add(MyItem item) {
            Ui.Call(Form, "AddItem", item);
        }

        /// <summary>Another program copies text; waits until the first group has changed.</summary>
        public bool Copy(string text) {
            int before = List(0).Items.Count;
            object top = before > 0 ? List(0).Items[0] : null;
            Ui.Wait(600);
            Ui.Sh("xsel", "--clipboard --input", text);
            return Ui.Pump(() => List(0).Items.Count != before || (before > 0 && List(0).Items[0] != top), 3000);
        }

        /// <summary>WM_CLIPBOARDUPDATE for a copy this process made itself.</summary>
        public void NotifyClipboard() {
            var watcher = (ClipBoardWatcher)Ui.Field(Form, "cbw");
            Message m = Message.Create(watcher.Handle, 0x031D, IntPtr.Zero, IntPtr.Zero);
            Ui.Call(watcher, "WndProc", m);
        }

        public void Close() {
            if (!Form.IsDisposed) {
                // An error while saving is shown in a message box; it is answered, not waited on.
                System.Windows.Forms.Timer guard = Ui.AnswerMessage(DialogResult.OK, Messages);
                Form.Close();
                guard.Dispose();
            }
            var watcher = (ClipBoardWatcher)Ui.Field(Form, "cbw");
            if (!watcher.IsDisposed) {
                watcher.Dispose();
            }
        }

        public void Dispose() {
            Ui.Run(Close);
        }
    }
}
