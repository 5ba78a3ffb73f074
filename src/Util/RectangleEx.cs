using System.Drawing;
using System.Windows.Forms;
namespace Zalvania.Util {
    static class RectangleEx {
        /// <summary>
        /// Moves the top-left corner to p0 and keeps the bottom-right edge fixed; for example, X
        /// 100, W 50, p0.X 80 gives X 80, W 70. A coordinate is applied only when it lies strictly
        /// inside the primary screen.
        /// </summary>
        public static void SetStart(ref Rectangle rc0, Point p0) {
            if (p0.X > 0) {
                if (p0.X < Screen.PrimaryScreen.Bounds.Width) {
                    rc0.Width += rc0.X - p0.X;
                    rc0.X = p0.X;
                }
            }
            if (p0.Y > 0) {
                if (p0.Y < Screen.PrimaryScreen.Bounds.Height) {
                    rc0.Height += rc0.Y - p0.Y;
                    rc0.Y = p0.Y;
                }
            }
        }

        /// <summary>
        /// Moves the bottom-right edge to p0; the width or height can become negative, and Turn
        /// fixes that.
        /// </summary>
        public static void SetEnd(ref Rectangle rc0, Point p0) {
            if (p0.X > 0) {
                if (p0.X < Screen.PrimaryScreen.Bounds.Width) {
                    rc0.Width = p0.X - rc0.X;
                }
            }
            if (p0.Y > 0) {
                if (p0.Y < Screen.PrimaryScreen.Bounds.Height) {
                    rc0.Height = p0.Y - rc0.Y;
                }
            }
        }

        /// <summary>
        /// Shifts the left and top edges by the deltas while the opposite edges stay put; each axis
        /// is skipped if the new edge would leave the primary screen.
        /// </summary>
        public static void MoveStart(ref Rectangle rc0, int x0, int y0) {
            if ((rc0.X + x0) > 0) {
                if ((rc0.X + x0) < Screen.PrimaryScreen.Bounds.Width) {
                    rc0.Width -= x0;
                    rc0.X += x0;
                }
            }
            if ((rc0.Y + y0) > 0) {
                if ((rc0.Y + y0) < Screen.PrimaryScreen.Bounds.Height) {
                    rc0.Height -= y0;
                    rc0.Y += y0;
                }
            }
        }

        /// <summary>
        /// Grows or shrinks from the bottom-right corner; each axis is skipped if the new edge
        /// would leave the primary screen.
        /// </summary>
        public static void MoveEnd(ref Rectangle rc0, int x0, int y0) {
            if ((rc0.X + rc0.Width + x0) > 0) {
                if ((rc0.X + rc0.Width + x0) < Screen.PrimaryScreen.Bounds.Width) {
                    rc0.Width += x0;
                }
            }
            if ((rc0.Y + rc0.Height + y0) > 0) {
                if ((rc0.Y + rc0.Height + y0) < Screen.PrimaryScreen.Bounds.Height) {
                    rc0.Height += y0;
                }
            }
        }

        /// <summary>
        /// Flips negative sizes so that X and Y become the top-left corner; for example, X 100, W
        /// -30 gives X 70, W 30.
        /// </summary>
        public static void Turn(ref Rectangle rc0) {
            if (rc0.Width < 0) {
                rc0.Width *= -1;
                rc0.X -= rc0.Width;
            }
            if (rc0.Height < 0) {
                rc0.Height *= -1;
                rc0.Y -= rc0.Height;
            }
        }
    }
}
