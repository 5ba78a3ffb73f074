/*
 * Lets the user pick a rectangle on a frozen screenshot of the primary screen and returns that
 * area as a new bitmap. ReadManualRange opens the borderless, topmost form modally, and the
 * constructor captures the screen once. Clicks or Enter then step a stage counter through start
 * point, end point and confirmation, while arrow keys nudge whichever corner was set last. Every
 * change repaints the working bitmap through RefreshView, which blanks the whole shot with the
 * current brush and copies back only the selected area from the untouched copy. GetResult crops
 * that copy only when stage 4 was reached, so Escape, a right click or an error yield null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalvania.Util;

namespace Zalvania.Forms {
    public class CaptureForm : Form {
        /// <summary>
        /// Static so that it is shared across instances: a call made while a capture dialog is
        /// still open returns null instead of opening a second one, and the finally block clears it
        /// even if the dialog throws.
        /// </summary>
        private static bool isWorking = false;

        public static Bitmap ReadManualRange() {
            if (isWorking) {
                return null;
            }
            isWorking = true;

            try {
                using (CaptureForm captureForm = new CaptureForm()) {
                    captureForm.ShowDialog();
                    // GetResult runs inside the using block, before Dispose releases bmpOriginal,
                    // which the crop reads from.
                    return captureForm.GetResult();
                }
            } finally {
                isWorking = false;
            }
        }

        Graphics g;
        Bitmap bmp;
        Bitmap bmpOriginal;
        /// <summary>
        /// 1 means waiting for the start point, 2 means the start is set and adjustable, 3 means
        /// the end is set and adjustable, and 4 means confirmed; only 4 produces a result.
        /// </summary>
        int stage;
        /// <summary>
        /// Holds the full screen bounds until the first click, then the selection in screen
        /// coordinates, which match bitmap pixels because the primary screen's origin is (0,0).
        /// </summary>
        Rectangle rcCaptureRange;
        Brush brush;

        private CaptureForm() {
            InitializeComponent();

            rcCaptureRange = Screen.PrimaryScreen.Bounds;
            bmp = new Bitmap(rcCaptureRange.Width, rcCaptureRange.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            g = Graphics.FromImage(bmp);
            g.CopyFromScreen(rcCaptureRange.X, rcCaptureRange.Y, 0, 0, rcCaptureRange.Size, CopyPixelOperation.SourceCopy);
            // Kept unpainted because bmp is overdrawn on every refresh, so both the visible
            // selection and the final crop are taken from this copy.
            bmpOriginal = (Bitmap)bmp.Clone();
            pctScreen.Image = bmp;
            this.StartPosition = FormStartPosition.Manual;
            this.Location = rcCaptureRange.Location;
            this.Size = rcCaptureRange.Size;

            brush = Brushes.Black;

            stage = 1;
        }

        private Bitmap GetResult() {
            if (stage == 4) {
                RectangleEx.Turn(ref rcCaptureRange);
                return bmpOriginal.Clone(rcCaptureRange, bmpOriginal.PixelFormat);
            } else {
                return null;
            }
        }

        private void StartRect() {
            RectangleEx.SetStart(ref rcCaptureRange, Cursor.Position);
            RefreshView();
        }

        private void EndRect() {
            RectangleEx.SetEnd(ref rcCaptureRange, Cursor.Position);
            RefreshView();
        }

        private void ChangeBackColor() {
            if (brush == Brushes.Black) {
                brush = Brushes.White;
            } else {
                brush = Brushes.Black;
            }
            RefreshView();
        }

        private void RefreshView() {
            // Blanks the whole shot first, so after the copy-back only the selection shows real
            // pixels; with a 100×50 selection everything outside that block becomes flat black or
            // white.
            g.FillRectangle(brush, Screen.PrimaryScreen.Bounds);
            g.DrawImage(bmpOriginal, rcCaptureRange, rcCaptureRange, GraphicsUnit.Pixel);
            pctScreen.Refresh();
        }

        private void CaptureEvents() {
            try {
                // Each call advances one stage: the first press fixes the start at the cursor, the
                // second fixes the end, and the third sets stage 4 and closes.
                if (stage == 1) {
                    StartRect();
                    stage = 2;
                } else if (stage == 2) {
                    EndRect();
                    stage = 3;
                } else if (stage == 3) {
                    stage = 4;
                    Close();
                }
            }catch(Exception ex) {
                Console.WriteLine("<CaptureForm> "+ex.Message);
                Close();
            }
        }

        private void CaptureForm_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Escape) {
                Close();
            } else if (e.KeyCode == Keys.Enter) {
                CaptureEvents();
            } else if (e.KeyCode == Keys.Space) {
                ChangeBackColor();
            } else if (e.KeyCode == Keys.Up) {
                // Arrow keys move the start corner one pixel in stage 2 and the end corner in
                // stage 3; in the other stages the view is only repainted.
                if (stage == 2) {
                    RectangleEx.MoveStart(ref rcCaptureRange, 0, -1);
                } else if (stage == 3) {
                    RectangleEx.MoveEnd(ref rcCaptureRange, 0, -1);
                }
                RefreshView();
            } else if (e.KeyCode == Keys.Right) {
                if (stage == 2) {
                    RectangleEx.MoveStart(ref rcCaptureRange, 1, 0);
                } else if (stage == 3) {
                    RectangleEx.MoveEnd(ref rcCaptureRange, 1, 0);
                }
                RefreshView();
            } else if (e.KeyCode == Keys.Down) {
                if (stage == 2) {
                    RectangleEx.MoveStart(ref rcCaptureRange, 0, 1);
                } else if (stage == 3) {
                    RectangleEx.MoveEnd(ref rcCaptureRange, 0, 1);
                }
                RefreshView();
            } else if (e.KeyCode == Keys.Left) {
                if (stage == 2) {
                    RectangleEx.MoveStart(ref rcCaptureRange, -1, 0);
                } else if (stage == 3) {
                    RectangleEx.MoveEnd(ref rcCaptureRange, -1, 0);
                }
                RefreshView();
            }
        }

        private void pctScreen_MouseMove(object sender, MouseEventArgs e) {
        }

        /// <summary>
        /// A left click acts like Enter and a right click cancels like Escape.
        /// </summary>
        private void pctScreen_MouseClick(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                CaptureEvents();
            } else if (e.Button == MouseButtons.Right) {
                Close();
            }
        }

        #region Windows Form Designer generated code

        private IContainer components = null;
        private PictureBox pctScreen;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            if (disposing) {
                // GetResult hands out a copy, so the shots and their Graphics end with the form.
                g.Dispose();
                bmp.Dispose();
                bmpOriginal.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.pctScreen = new PictureBox();
            ((ISupportInitialize)(this.pctScreen)).BeginInit();
            this.SuspendLayout();
            // 
            // pctScreen
            // 
            this.pctScreen.BackColor = Color.White;
            this.pctScreen.Cursor = Cursors.Cross;
            this.pctScreen.Dock = DockStyle.Fill;
            this.pctScreen.Location = new Point(0, 0);
            this.pctScreen.Name = "pctScreen";
            this.pctScreen.Size = new Size(306, 233);
            this.pctScreen.TabIndex = 1;
            this.pctScreen.TabStop = false;
            this.pctScreen.MouseClick += new MouseEventHandler(this.pctScreen_MouseClick);
            // 
            // CaptureForm
            // 
            this.ClientSize = new Size(306, 233);
            this.Controls.Add(this.pctScreen);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "CaptureForm";
            this.Text = "CaptureForm";
            this.TopMost = true;
            this.KeyDown += new KeyEventHandler(this.CaptureForm_KeyDown);
            ((ISupportInitialize)(this.pctScreen)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
