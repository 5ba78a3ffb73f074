using System.Windows.Forms;
namespace Zalvania.Util {
    /// <summary>
    /// ComboBox versions of the ListBox helpers, with the same bounds rules.
    /// </summary>
    static class ComboBoxEx {
        #region Select
        public static bool SelectTop(this ComboBox lst0) {
            if (lst0.Items.Count > 0) {
                lst0.SelectedIndex = 0;
                return true;
            }
            return false;
        }
        public static bool SelectLast(this ComboBox lst0) {
            if (lst0.Items.Count > 0) {
                lst0.SelectedIndex = lst0.Items.Count - 1;
                return true;
            }
            return false;
        }
        public static void SelectNone(this ComboBox lst0) {
            lst0.SelectedIndex = -1;
        }
        public static bool Next(this ComboBox lst0) {
            if (lst0.SelectedIndex < lst0.Items.Count - 1) {
                lst0.SelectedIndex++;
                return true;
            }
            return false;
        }
        public static bool Back(this ComboBox lst0) {
            if (lst0.SelectedIndex > 0) {
                lst0.SelectedIndex--;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Out-of-range indexes are clamped to the first or last item; an empty box is left
        /// unchanged.
        /// </summary>
        public static void SelectAt(this ComboBox lst0, int dest0) {
            if (lst0.Items.Count == 0) {
                return;
            }
            if (dest0 < 0) {
                lst0.SelectedIndex = 0;
                return;
            }
            else if (dest0 > lst0.Items.Count - 1) {
                lst0.SelectedIndex = lst0.Items.Count - 1;
                return;
            }
            lst0.SelectedIndex = dest0;
        }
        #endregion
        #region Modify

        public static void RemoveSelectedItem(this ComboBox lst0) {
            if (lst0.SelectedIndex < 0) {
                return;
            }
            int prev = lst0.SelectedIndex;
            lst0.Items.RemoveAt(lst0.SelectedIndex);

            lst0.SelectAt(prev);
        }
        public static void RefreshSelectedItem(this ComboBox lst0) {
            if (lst0.SelectedIndex < 0) {
                return;
            }
            int prev = lst0.SelectedIndex;
            lst0.Items.Insert(lst0.SelectedIndex, lst0.SelectedItem);
            lst0.Items.RemoveAt(lst0.SelectedIndex);
            lst0.SelectAt(prev);
        }
        /// <summary>
        /// Returns null when the box is empty.
        /// </summary>
        public static object LastItem(this ComboBox lst0) {
            if (lst0.Items.Count > 0) {
                return lst0.Items[lst0.Items.Count - 1];
            }
            return null;
        }
        /// <summary>
        /// indexTo0 is an offset from the current selection, as in the ListBox version.
        /// </summary>
        public static void SwapSelectedItem(this ComboBox lst0, int indexTo0) {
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

        #endregion
    }
}
