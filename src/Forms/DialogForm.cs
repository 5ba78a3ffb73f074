using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zalvania.Forms {
    public class DialogForm : Form {
        public DialogForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Asks for confirmation of message0. Returns true on OK, false on Cancel or when closed.
        /// </summary>
        public static bool ShowDialog(string message0, IWin32Window owner0) {
            using (DialogForm dialogForm = new DialogForm()) {
                dialogForm.lblText.Text = message0;
                return dialogForm.ShowDialog(owner0) == DialogResult.OK;
            }
        }

        #region Windows Form Designer generated code

        private IContainer components = null;
        private Label lblText;
        private Button btnOk;
        private Button btnCancel;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lblText = new Label();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Location = new Point(12, 9);
            this.lblText.Name = "lblText";
            this.lblText.Size = new Size(260, 60);
            this.lblText.TabIndex = 0;
            this.lblText.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(116, 78);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(197, 78);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // DialogForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(284, 113);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DialogForm";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
