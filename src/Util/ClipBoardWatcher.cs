using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace Zalvania.Util {
    public delegate void ClipboardEventHandler();

    /// <summary>
    /// Hidden form whose only job is to receive clipboard change notifications for its handle.
    /// </summary>
    public class ClipBoardWatcher : Form {
        [DllImport("user32.dll", SetLastError = true)]
        private static extern void AddClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern void RemoveClipboardFormatListener(IntPtr hwnd);

        public event ClipboardEventHandler DrawClipBoard;

        public ClipBoardWatcher() {
            // Reading Handle creates the window, so the listener is registered as soon as the form
            // is constructed.
            AddClipboardFormatListener(this.Handle);
        }

        protected override void Dispose(bool disposing) {
            // Reading Handle would recreate a window that was already destroyed, whose listener
            // went with it.
            if (this.IsHandleCreated) {
                RemoveClipboardFormatListener(this.Handle);
            }
            base.Dispose(disposing);
        }

        protected override void WndProc(ref Message m) {
            // 797 is WM_CLIPBOARDUPDATE (0x031D), which is sent after each clipboard change.
            if (m.Msg == 797) {
                // クリップボードの更新を通知する
                if (DrawClipBoard != null) {
                    DrawClipBoard();
                }
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }
    }
}
