using System;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;
using Zalvania.Util;
using System.Diagnostics;
using Microsoft.Win32;

namespace Zalvania {
    /// <summary>
    /// Thin wrapper over user32 and kernel32 calls, plus a few helpers built on them; every member
    /// is static.
    /// </summary>
    class Win32Accessor {
        #region WindowStyle
        /// <summary>
        /// Extended style bit; a window that has it is not activated when clicked, so the window in
        /// front keeps focus.
        /// </summary>
        public const uint WS_EX_NOACTIVATE = 0x08000000;
        #endregion

        // Window message
        #region Windows Messages
        public const uint WM_NCLBUTTONDBLCLK = 0xA3;
        /// <summary>
        /// Non-client left button down; sent with HT_CAPTION as wParam, it makes Windows start a
        /// title-bar drag.
        /// </summary>
        public const uint WM_NCLBUTTONDOWN = 0xA1;
        public const uint WM_KEYDOWN = 0x100;
        public const uint WM_KEYUP = 0x101;
        public const uint WM_IME_CHAR = 0x0286;
        public const uint WM_SETTEXT = 0x0C;
        public const uint WM_PASTE = 0x0302;
        #endregion

        #region WindowsMesssageValue
        /// <summary>
        /// Hit-test code for the caption area, passed as wParam with WM_NCLBUTTONDOWN.
        /// </summary>
        private const uint HT_CAPTION = 2;
        public const int HTCAPTION = 2;
        #endregion

        #region VirtualKeyCode
        public const uint VK_BACK = 0x08;   // BackSpace
        public const uint VK_TAB = 0x09; // TAB key
        public const uint VK_CLEAR = 0x0C; // CLEAR key
        public const uint VK_RETURN = 0x0D; // ENTER key
        public const uint VK_SHIFT = 0x10; // SHIFT key
        public const uint VK_CONTROL = 0x11; // CTRL key
        public const uint VK_MENU = 0x12; // ALT key
        public const uint VK_PAUSE = 0x13; // PAUSE key
        public const uint VK_CAPITAL = 0x14; // CAPS LOCK key
        public const uint VK_ESCAPE = 0x1B; // ESC key
        public const uint VK_NONCONVERT = 0x1D; // NONCONVERT key
        public const uint VK_SPACE = 0x20; // SPACEBAR
        public const uint VK_PRIOR = 0x21; // PAGE UP key
        public const uint VK_NEXT = 0x22; // PAGE DOWN key
        public const uint VK_END = 0x23; // END key
        public const uint VK_HOME = 0x24; // HOME key
        public const uint VK_LEFT = 0x25;   // LEFT ARROW key
        public const uint VK_UP = 0x26; // UP ARROW key
        public const uint VK_RIGHT = 0x27;// RIGHT ARROW key
        public const uint VK_DOWN = 0x28;// DOWN ARROW key
        public const uint VK_SNAPSHOT = 0x2C; // PRINT SCREEN key
        public const uint VK_INSERT = 0x2D; // INS key
        public const uint VK_DELETE = 0x2E; // DEL key
        public const uint VK_V = 0x56; // v key
        public const uint VK_C = 0x43; // c key
        /// <summary>
        /// Flags for keybd_event's dwFlags; 2 marks a key-up event and 0 a key-down event.
        /// </summary>
        public const uint KEYEVENTF_EXTENDEDKEY = 0x0001;
        public const uint KEYEVENTF_KEYUP = 2;
        #endregion

        #region RelationCmd
        /// <summary>
        /// Command for GetWindow that returns the first child window.
        /// </summary>
        public const uint GW_CHILD = 5;
        #endregion

        #region 構造体

        // ウィンドウサイズ
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT {
            public int iLeft, iTop, iRight, iBottom;
        }

        #region KBDLLHOOKSTRUCT
        /// <summary>
        /// Declared as a class, so it is read by reference from a hook's lParam pointer rather than
        /// copied as a struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class KBDLLHOOKSTRUCT {
            public uint vkCode; public uint scanCode;
            public KBDLLHOOKSTRUCTFlags flags;
            public uint time; public UIntPtr dwExtraInfo;
        }
        #endregion

        #region KBDLLHOOKSTRUCTFlags
        [Flags]
        public enum KBDLLHOOKSTRUCTFlags : uint {
            LLKHF_EXTENDED = 0x01,
            LLKHF_INJECTED = 0x10,
            LLKHF_ALTDOWN = 0x20,
            LLKHF_UP = 0x80,
        }
        #endregion

        #region GUITHREADINFO
        /// <summary>
        /// Field order and sizes must match the native GUITHREADINFO; cbSize must be set to the
        /// marshalled size before each call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct GUITHREADINFO {
            public int cbSize;
            public int flags;
            public IntPtr hwndActive;
            public IntPtr hwndFocus;
            public IntPtr hwndCapture;
            public IntPtr hwndMenuOwner;
            public IntPtr hwndMoveSize;
            public IntPtr hwndCaret;
            public RECT rectCaret;
        }
        #endregion

        #endregion

        #region プロトタイプ宣言

        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        // 指定ウィンドウの現スタイルを取得
        [DllImport("user32.dll")]
        public static extern uint GetWindowLong(IntPtr hWnd, GWL index);


        // 指定ウィンドウのスタイルを変更する
        [DllImport("user32.dll")]
        public static extern uint SetWindowLong(IntPtr hWnd, GWL index, uint unValue);

        // ウィンドウの位置・サイズ・Zオーダーを変更する
        [DllImport("user32.dll")]
        public static extern uint SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int width, int height, SWP flags);

        // アクティブウィンドウを取得
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        // Focus
        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

        // アクティブウィンドウに設定
        [DllImport("user32")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        // 指定した関係にあるウィンドウを取得する
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, uint wCmd);

        //自分のスレッドIDを調べる
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentThreadId();

        //指定したウィンドウハンドルからスレッドIDを検索する
        //戻り値はスレッド識別子であり、lpdwProcessIdに指定したリファレンスパラメータにはインスタンス識別ID
        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
        //指定したウィンドウハンドルからスレッドIDを検索する
        //戻り値はスレッド識別子であり、lpdwProcessIdに指定したリファレンスパラメータにはインスタンス識別ID
        [DllImport("user32.dll")]
        private static extern IntPtr GetWindowThreadProcessId(IntPtr hWnd, IntPtr lpdwProcessId);


        // 指定したスレッドが所属しているウィンドウの情報を取得
        [DllImport("user32.dll")]
        public static extern bool GetGUIThreadInfo(uint idThread, ref GUITHREADINFO lpgui);



        // ウィンドウ名を取得
        [DllImport("user32.dll")]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int length);



        // ウィンドウの位置とサイズを取得
        #region GetWindowRect
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr HWND, out RECT rect);
        #endregion

        //指定したウィンドウが現在可視状態かどうかを調べる
        #region IsWindowVisible
        [DllImport("user32")]
        public static extern bool IsWindowVisible(IntPtr hWnd);
        #endregion

        // ウィンドウ一覧
        #region EnumWindows
        [DllImport("user32.dll")]
        public static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, IntPtr lParam);
        /// <summary>
        /// Return true from the callback to keep enumerating and false to stop.
        /// </summary>
        public delegate bool WNDENUMPROC(IntPtr hWnd, IntPtr lParam);
        #endregion

        // 仮想キーを発行
        [DllImport("user32.dll")]
        public static extern uint keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        [DllImport("user32.dll")]
        private static extern bool GetCaretPos(out Point lpPoint);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hwnd, out Point lpPoint);

        [DllImport("user32.dll")]
        private static extern IntPtr AttachThreadInput(IntPtr idAttach, IntPtr idAttachTo, bool fAttach);

        // キーボードフック
        #region SetKeyboardHook

        public delegate int HookHandler(int code, IntPtr message, IntPtr state);

        /// <summary>
        /// hookType is the native WH_* id; the delegate passed in must stay referenced for as long
        /// as the hook is installed.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowsHookEx(int hookType, HookHandler hookDelegate, IntPtr module, uint threadId);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnhookWindowsHookEx(IntPtr hook);

        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(IntPtr hook, int code, IntPtr message, IntPtr state);

        #endregion

        [DllImport("user32.dll")]
        private static extern bool ReleaseCapture();

        #endregion

        #region Win32Method


        /// <summary>
        /// アクティブウィンドウを取得する。
        /// </summary>
        /// <param name="hMine">なにも指定しない。再帰処理用</param>
        /// <returns></returns>
        public static IntPtr GetTargetWindow(IntPtr hMine) {
            // Command 2 asks for the next window below hMine in Z order; zero ends the Z order.
            IntPtr hNext = GetWindow(hMine, 2);
            if (hNext != IntPtr.Zero && !IsWindowVisible(hNext)) {
                return GetTargetWindow(hNext);
            }
            return hNext;
        }

        // フォーカスのあるコントロールを取得する
        public static IntPtr GetFocusWindow() {
            // target_thread_id receives the owning thread id returned by GetWindowThreadProcessId,
            // and process_id receives the owning process id.
            uint target_thread_id, process_id;

            uint main_thread_id = (uint)GetCurrentThreadId();
            target_thread_id = GetWindowThreadProcessId(GetForegroundWindow(), out process_id);

            IntPtr hFocus;

            // When the ids match, GetFocus is called directly; otherwise the focus is read from
            // the other thread's GUI state.
            if (target_thread_id == main_thread_id) {
                hFocus = GetFocus();
            }
            else {
                var info = new GUITHREADINFO();
                // GetGUIThreadInfo needs cbSize set, or the call fails and hwndFocus stays zero.
                info.cbSize = Marshal.SizeOf(info);
                // On failure, info keeps its zeroed fields, so IntPtr.Zero is returned.
                GetGUIThreadInfo(target_thread_id, ref info);
                hFocus = info.hwndFocus;
            }
            return hFocus;
        }

        // アクティブなウィンドウか判定する
        public static bool IsForgroundWindow(IntPtr handle0) {
            return handle0 == GetForegroundWindow();
        }

        // アクティブウィンドウ情報を表示
        public static void ShowWindowInfo() {

            // アクティブウィンドウのハンドルを取得
            var targetWnd = GetForegroundWindow();

            uint process_id;
            GetWindowThreadProcessId(targetWnd, out process_id);

            // ウィンドウ名を取得
            StringBuilder windowname = new StringBuilder(1024 + 24);
            // The buffer is 1048 chars but only 1024 are offered, so long titles are cut at 1023
            // chars plus the terminator.
            GetWindowText(targetWnd, windowname, 1024);
            // Debug display of the process name, window title, handle and process id of the window
            // in front.
            MessageBox.Show(Process.GetProcessById((int)process_id).ProcessName + "\n" + windowname + "\n" + targetWnd + "\n" + process_id);
        }

        /// <summary>
        /// Converts the edge-based RECT of the window in front to a Rectangle; for example, left
        /// 10, right 110 gives width 100.
        /// </summary>
        public static Rectangle GetActiveWindowRect() {
            var targetWnd = GetForegroundWindow();
            RECT r;
            GetWindowRect(targetWnd, out r);
            return new Rectangle(r.iLeft, r.iTop, r.iRight - r.iLeft, r.iBottom - r.iTop);
        }

        // 有効ウィンドウの一覧表示
        public static void ListWindows() {
            // Lists each visible top-level window on the console.
            Win32Accessor.EnumWindows(new WNDENUMPROC(EnumerateWindow), IntPtr.Zero);
        }
        private static bool EnumerateWindow(IntPtr hWnd, IntPtr lParam) {
            if (Win32Accessor.IsWindowVisible(hWnd)) {
                PrintCaptionAndProcess(hWnd);
            }
            // Always true, so every top-level window is visited.
            return true;
        }

        static void PrintCaptionAndProcess(IntPtr hWnd) {
            StringBuilder caption = new StringBuilder(4096);
            GetWindowText(hWnd, caption, caption.Capacity);
            uint process_id;
            Win32Accessor.GetWindowThreadProcessId(hWnd, out process_id);
            // Throws ArgumentException if the process has exited between enumeration and this
            // call.
            Process process = Process.GetProcessById((int)process_id);

            Console.WriteLine("{0}:{1}:{2}", hWnd, caption, process.ProcessName);
        }

        // アクティベートさせないウィンドウにする
        public static void SetNotActiveWindow(IntPtr hWnd) {
            // Reads the extended style first so the other bits are kept when NOACTIVATE is OR'ed
            // in.
            uint nExStyle = GetWindowLong(hWnd, GWL.EXSTYLE);
            nExStyle |= WS_EX_NOACTIVATE;
            SetWindowLong(hWnd, GWL.EXSTYLE, nExStyle);
            // Cached style bits take effect only after SWP_FRAMECHANGED; the NOMOVE, NOSIZE and
            // NOZORDER flags keep position, size and Z order unchanged.
            SetWindowPos(hWnd, IntPtr.Zero, 0, 0, 0, 0, SWP.NOZORDER | SWP.NOMOVE | SWP.NOSIZE | SWP.FRAMECHANGED);
        }

        public static void MoveWindow(IntPtr hWnd) {
            // Mouse capture is released first, or the faked caption press does not start a drag.
            ReleaseCapture();
            Win32Accessor.SendMessage(hWnd, Win32Accessor.WM_NCLBUTTONDOWN, (IntPtr)HT_CAPTION, IntPtr.Zero);
        }

        /// <summary>
        /// Posts only the key-down; keys KeyToVk does not map are sent as virtual key 0.
        /// </summary>
        public static void SendKey(IntPtr hWnd, Keys key0) {
            PostMessage(hWnd, WM_KEYDOWN, KeyToVk(key0), IntPtr.Zero);
        }
        /// <summary>
        /// Synthesizes Ctrl+V in the foreground window through the system input stream.
        /// </summary>
        public static void SendPaste() {
            keybd_event((byte)VK_CONTROL, 0, 0, default(UIntPtr));
            keybd_event((byte)VK_V, 0, 0, default(UIntPtr));
            keybd_event((byte)VK_V, 0, KEYEVENTF_KEYUP, default(UIntPtr));
            keybd_event((byte)VK_CONTROL, 0, KEYEVENTF_KEYUP, default(UIntPtr));
        }
        /// <summary>
        /// Same sequence as SendPaste, but with C instead of V.
        /// </summary>
        public static void SendCopy() {
            keybd_event((byte)VK_CONTROL, 0, 0, default(UIntPtr));
            keybd_event((byte)VK_C, 0, 0, default(UIntPtr));
            keybd_event((byte)VK_C, 0, KEYEVENTF_KEYUP, default(UIntPtr));
            keybd_event((byte)VK_CONTROL, 0, KEYEVENTF_KEYUP, default(UIntPtr));
        }
        /// <summary>
        /// Returns the caret in screen coordinates, or (0,0) when the caret cannot be read.
        /// </summary>
        public static Point GetCaretPoint() {
            Point p = new Point(0, 0);
            var curTid = GetCurrentThreadId();
            var insTid = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
            // Input is attached to the foreground thread so that GetCaretPos and GetFocus see that
            // thread's caret and focus, and detached again before returning.
            Win32Accessor.AttachThreadInput(curTid, insTid, true);
            try {
                if (!GetCaretPos(out p))
                    return p;
                // GetCaretPos gives client coordinates of the focused control; ClientToScreen maps
                // them to the screen.
                ClientToScreen(GetFocus(), out p);
                return p;
            } finally {
                Win32Accessor.AttachThreadInput(curTid, insTid, false);
            }
        }

        #endregion

        #region Registory

        /// <summary>
        /// Writes or deletes the HKCU Run entry named after ProductName; deleting an entry that is
        /// not there does nothing, and OpenSubKey returns null if the key is missing.
        /// </summary>
        public static void SetStartUpRegistory(bool value) {
            RegistryKey rKey = Registry.CurrentUser.OpenSubKey
                          ("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            if (value) {
                rKey.SetValue(Application.ProductName, Application.ExecutablePath);
            }
            else {
                rKey.DeleteValue(Application.ProductName, false);
            }
            rKey.Close();
        }
        public static bool IsSetStartUpRegistory() {
            RegistryKey rKey = Registry.CurrentUser.OpenSubKey
                          ("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            // GetValue returns null when there is no entry, and the comparison below then yields
            // false.
            String myPath = (String)rKey.GetValue(Application.ProductName);
            rKey.Close();
            // The exact path must match, so a moved executable reads as not registered.
            return Application.ExecutablePath == myPath;
        }
        #endregion

        /// <summary>
        /// Maps only Enter and the arrow keys; every other key maps to 0.
        /// </summary>
        private static IntPtr KeyToVk(Keys key0) {
            switch (key0) {
                case Keys.Return:
                    return (IntPtr)Win32Accessor.VK_RETURN;
                case Keys.Up:
                    return (IntPtr)Win32Accessor.VK_UP;
                case Keys.Right:
                    return (IntPtr)Win32Accessor.VK_RIGHT;
                case Keys.Down:
                    return (IntPtr)Win32Accessor.VK_DOWN;
                case Keys.Left:
                    return (IntPtr)Win32Accessor.VK_LEFT;
                default:
                    return IntPtr.Zero;
            }

        }

        #region WindowsApiEnum

        /// <summary>
        /// 指定したウィンドウハンドルのウィンドウに関する情報を取得する。GetWindowLong プロトタイプ
        /// </summary>
        public enum GWL {                       //Window-Long Offsets
            /// <summary>
            /// Negative offsets for GetWindowLong and SetWindowLong, matching the native GWL_*
            /// values.
            /// </summary>
            WINDPROC = (-4),    //Address of the window procedure, or a handle representing the address of the window procedure
            HINSTANCE = (-6),   //The instance handle of the application
            HWNDPARENT = (-8),  //The handle of the parent window
            STYLE = (-16),      //The window style.
            EXSTYLE = (-20),    //The extended window style
            USERDATA = (-21),   //The application-define value
            ID = (-12),         //The identifier of the window
        }

        #region SWP プロトタイプ
        /// <summary>
        /// SetWindowPos flag bits, which can be combined with |.
        /// </summary>
        public enum SWP {
            NOSIZE = 0x0001,
            NOMOVE = 0x0002,
            NOZORDER = 0x0004,
            NOREDRAW = 0x0008,
            NOACTIVATE = 0x0010,
            FRAMECHANGED = 0x0020,  /* The frame changed: send WM_NCCALCSIZE */
            SHOWWINDOW = 0x0040,
            HIDEWINDOW = 0x0080,
            NOCOPYBITS = 0x0100,
            NOOWNERZORDER = 0x0200,  /* Don't do owner Z ordering */
            NOSENDCHANGING = 0x0400,  /* Don't send WM_WINDOWPOSCHANGING */
        }

        #endregion
        #endregion
    }
}
