namespace Zalvania.Util {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Registers global hotkeys on its own window and raises HotKeyPush with the command of the key
    /// that was pressed.
    /// </summary>
    class HotkeyManager : Form {
        private const int WM_HOTKEY = 0x0312;

        private IntPtr handle;

        private List<HotKey> hotKeys;

        private Dictionary<string, HotKey> hotKeyDict;

        /// <summary>
        /// While false, WM_HOTKEY messages still arrive but no event is raised.
        /// </summary>
        private bool active = false;

        public bool Active {
            get {
                return this.active;
            }
            set {
                this.active = value;
            }
        }

        public List<HotKey> HotKeys {
            get {
                return hotKeys;
            }
        }

        public delegate void HotKeyEventHandler(object cmd);

        public event HotKeyEventHandler HotKeyPush = null;

        public HotkeyManager(IntPtr handle0) {
            this.handle = handle0;
            hotKeys = new List<HotKey>();
            hotKeyDict = new Dictionary<string, HotKey>();
        }

        public bool Add(Keys modKey, Keys mainKey, string cmd) {
            // The id is the list index, so WndProc can index hotKeys with wParam; this holds only
            // while entries are appended and never removed one by one.
            var hk = new HotKey(this.hotKeys.Count, modKey, mainKey, cmd, this.Handle);
            this.hotKeys.Add(hk);
            // A duplicate cmd throws ArgumentException after the HotKey is already in the list, so
            // the two collections fall out of step.
            this.hotKeyDict.Add(cmd, hk);
            // Returns false if another program already owns the key combination; the entry stays
            // in the collections.
            return hk.Register();
        }

        public HotKey GetHotKey(string cmd) {
            // Throws KeyNotFoundException for an unknown command.
            return hotKeyDict[cmd];
        }

        public void Enable(string cmd) {
            hotKeyDict[cmd].Register();
        }

        public void Disable(string cmd) {
            hotKeyDict[cmd].Unregister();
        }

        protected override void WndProc(ref Message m) {
            // The base handler runs first, so the event is raised after default processing.
            base.WndProc(ref m);
            if (this.active) {
                // WM_HOTKEY message (constant value of 0x0312).
                if (m.Msg == WM_HOTKEY) {
                    if (HotKeyPush != null) {
                        // wParam carries the hotkey id given at registration, which equals the
                        // list index.
                        HotKeyPush(hotKeys[(int)m.WParam].Command);
                    }
                }
            }
        }

        public void Clear() {
            foreach (var hk in this.hotKeys) {
                hk.Unregister();
            }
            // New collections restart ids at 0 for the next Add.
            this.hotKeys = new List<HotKey>();
            this.hotKeyDict = new Dictionary<string, HotKey>();
        }

        public void Finish() {
            foreach (var hk in this.hotKeys) {
                hk.Unregister();
            }
            // Unregisters first, because the ids belong to this window's handle.
            this.Dispose(true);
        }

        public class HotKey {
            private int id;
            private Keys modKey;
            private Keys mainKey;
            private object command;
            private IntPtr handle;
            private bool isAvailable;

            /// <summary>
            /// This method is used to register a hotkey.
            /// </summary>
            /// <param name="HWnd">the window handle.</param>
            /// <param name="ID">the hotkey identifer.</param>
            /// <param name="MOD_KEY">the shift Keys.</param>
            /// <param name="KEY">the pressed Key.</param>
            /// <returns>nonzero if the registration succeeded, zero otherwise.</returns>
            [DllImport("user32.dll", EntryPoint = "RegisterHotKey")]
            private static extern int RegisterHotKey(
            IntPtr HWnd,
            int ID,
            int MOD_KEY,
            int KEY);

            /// <summary>
            /// This method is used to unregister a hotkey.
            /// </summary>
            /// <param name="HWnd">the window handle.</param>
            /// <param name="ID">the hotkey identifer.</param>
            /// <returns>nonzero if the unregistration succeeded, zero otherwise.</returns>
            [DllImport("user32.dll", EntryPoint = "UnregisterHotKey")]
            private static extern int UnregisterHotKey(
            IntPtr HWnd,
            int ID);

            public int Id {
                get {
                    return this.id;
                }
            }

            public bool IsAvailable {
                get {
                    return this.isAvailable;
                }
            }

            public Keys ModKey {
                get {
                    return this.modKey;
                }
            }

            public Keys MainKey {
                get {
                    return this.mainKey;
                }
            }

            public object Command {
                get {
                    return this.command;
                }
            }

            public HotKey(int id0, Keys modKey0, Keys mainKey0, object command0, IntPtr handle0) {
                this.id = id0;
                this.modKey = modKey0;
                this.mainKey = mainKey0;
                this.command = command0;
                this.handle = handle0;
                this.isAvailable = false;
            }

            /// <summary>
            /// Idempotent: a key that is already registered is not registered twice.
            /// </summary>
            public bool Register() {
                if (this.isAvailable) {
                    return true;
                }
                this.isAvailable = RegisterHotKey(
                    this.handle,
                    this.id,
                    this.ModKeyWin32,
                    (int)this.mainKey) != 0;
                return this.isAvailable;
            }

            public void Unregister() {
                // Unregisters even if registration had failed; the result is ignored and the key
                // is always marked unavailable.
                UnregisterHotKey(this.handle, this.id);
                this.isAvailable = false;
            }

            /// <summary>
            /// Converts WinForms modifier flags to the RegisterHotKey MOD_ values (Alt 1, Ctrl 2,
            /// Shift 4); combinations not listed here, such as all three together, map to 0, which
            /// means no modifier.
            /// </summary>
            private int ModKeyWin32 {
                get {
                    switch ((int)this.modKey) {
                        case (int)Keys.None:
                            return 0x0;
                        case (int)Keys.Alt:
                            return 0x1;
                        case (int)Keys.Control:
                            return 0x2;
                        case (int)Keys.Control | (int)Keys.Alt:
                            return 0x3;
                        case (int)Keys.Shift:
                            return 0x4;
                        case (int)Keys.Shift | (int)Keys.Alt:
                            return 0x5;
                        case (int)Keys.Shift | (int)Keys.Control:
                            return 0x6;
                        default:
                            return 0x0;
                    }
                }
            }

            /// <summary>
            /// Gives a form like "Control+F1", omitting whichever part is None.
            /// </summary>
            public override string ToString() {
                string ans;
                if (this.modKey == Keys.None) {
                    ans = this.mainKey.ToString();
                }
                else if (this.mainKey == Keys.None) {
                    ans = this.modKey.ToString();
                }
                else {
                    ans = this.modKey.ToString() + "+" + this.mainKey.ToString();
                }
                return ans;
            }
        }

    }
}
