using System.Windows.Forms;
namespace Zalvania.Util {
    /// <summary>
    /// Selection helpers for ListBox; each one is a no-op or returns false when there is nothing to
    /// select.
    /// </summary>
    static class ListBoxEx {
        #region select
        public static bool SelectTop(this ListBox lst0) {
            if (lst0.Items.Count > 0) {
                lst0.SelectedIndex = 0;
                return true;
            }
            return false;
        }
        public static bool SelectLast(this ListBox lst0) {
            if (lst0.Items.Count > 0) {
                lst0.SelectedIndex = lst0.Items.Count - 1;
                return true;
            }
            return false;
        }
        public static void SelectNone(this ListBox lst0) {
            lst0.SelectedIndex = -1;
        }
        /// <summary>
        /// With nothing selected (-1), the index moves to 0 if the list has items.
        /// </summary>
        public static bool Next(this ListBox lst0) {
            if (lst0.SelectedIndex < lst0.Items.Count - 1) {
                lst0.SelectedIndex++;
                return true;
            }
            return false;
        }
        public static bool Back(this ListBox lst0) {
            if (lst0.SelectedIndex > 0) {
                lst0.SelectedIndex--;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Clamps dest0 into [0, Count-1]; for example, with 3 items, -5 selects 0 and 9 selects 2.
        /// </summary>
        public static void SelectAt(this ListBox lst0, int dest0) {
            if (lst0.Items.Count == 0) {
                return;
            }
            if (dest0 < 0) {
                dest0 = 0;
            }
            else if (dest0 > lst0.Items.Count - 1) {
                dest0 = lst0.Items.Count - 1;
            }
            lst0.SelectedIndex = dest0;
        }
        #endregion
        #region Modify

        public static void RemoveSelectedItem(this ListBox lst0) {
            if (lst0.SelectedIndex < 0) {
                return;
            }
            int prev = lst0.SelectedIndex;
            lst0.Items.RemoveAt(lst0.SelectedIndex);

            // Reselects the same index, clamped, so removing the last item selects the new last
            // item.
            lst0.SelectAt(prev);
        }
        public static void RefreshSelectedItem(this ListBox lst0) {
            if (lst0.SelectedIndex < 0) {
                return;
            }
            int prev = lst0.SelectedIndex;
            // Insert and remove in place make the list redraw the item text; the item then sits at
            // the same index.
            lst0.Items.Insert(lst0.SelectedIndex, lst0.SelectedItem);
            lst0.Items.RemoveAt(lst0.SelectedIndex);
            lst0.SelectAt(prev);
        }
        /// <summary>
        /// indexTo0 is an offset from the selection, for example -1 moves up one; a target out of
        /// range does nothing.
        /// </summary>
        public static void SwapSelectedItem(this ListBox lst0, int indexTo0) {
            if (lst0.SelectedIndex < 0) {
                return;
            }
            indexTo0 = lst0.SelectedIndex + indexTo0;
            if (indexTo0 < 0 || indexTo0 > lst0.Items.Count - 1) {
                return;
            }
            object ob = lst0.SelectedItem;
            lst0.Items.RemoveAt(lst0.SelectedIndex);
            lst0.Items.Insert(indexTo0, ob);
            lst0.SelectedIndex = indexTo0;
        }
        /// <summary>
        /// Moves the selected item to the top, but the selection stays at the old index, which now
        /// holds the item that was just above it.
        /// </summary>
        public static void SwapTopSelectedItem(this ListBox lst0) {
            if (lst0.SelectedIndex < 0) {
                return;
            }
            int prev = lst0.SelectedIndex;
            object ob = lst0.SelectedItem;
            lst0.Items.RemoveAt(lst0.SelectedIndex);
            lst0.Items.Insert(0, ob);
            lst0.SelectedIndex = prev;
        }

        #endregion
    }
}
