/*
 * Shows a modal prompt and records the key combination that is released first after a key went
 * down in this form. The result is returned as modifier flags plus a key code.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zalvania.Forms {
    public class KeyGetForm : Form {
        private bool catchNextKeyUp;
        private Keys modKey, mainKey;

        public KeyGetForm() {
            InitializeComponent();
        }

        /// <summary>
        /// The captured values are read after ShowDialog returns and before Dispose; if the dialog
        /// is closed without a key, both outputs keep the field default Keys.None.
        /// </summary>
        public static void ShowDialog(string message0, out Keys modKey0, out Keys mainKey0) {
            KeyGetForm keyGetForm = new KeyGetForm();
            keyGetForm.lblText.Text = message0;
            keyGetForm.ShowDialog();

            modKey0 = keyGetForm.modKey;
            mainKey0 = keyGetForm.mainKey;
            keyGetForm.Dispose();
        }

        private void KeyGetForm_KeyDown(object sender, KeyEventArgs e) {
            e.Handled = true;
            // Arms the KeyUp handler, so a key released without having been pressed here, such as
            // one held as the dialog opened, is ignored.
            this.catchNextKeyUp = true;
        }

        private void KeyGetForm_KeyUp(object sender, KeyEventArgs e) {
            e.Handled = true;
            if (!this.catchNextKeyUp) {
                return;
            }
            // Both values come from the first key released and the modifiers reported with it, so
            // releasing S before Ctrl yields Control and S.
            modKey = e.Modifiers;
            mainKey = e.KeyCode;
            this.Close();
        }

        #region Windows Form Designer generated code

        private IContainer components = null;
        private Label lblText;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lblText = new Label();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Location = new Point(12, 9);
            this.lblText.Name = "lblText";
            this.lblText.Size = new Size(182, 84);
            this.lblText.TabIndex = 0;
            this.lblText.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // KeyGetForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(206, 102);
            this.Controls.Add(this.lblText);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KeyGetForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "KeyGetForm";
            this.KeyDown += new KeyEventHandler(this.KeyGetForm_KeyDown);
            this.KeyUp += new KeyEventHandler(this.KeyGetForm_KeyUp);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
