using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zalvania.Forms {
    public class TextInputForm : Form {
        public TextInputForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the message and a box that starts with text0 and takes at most maxLength0
        /// characters. Returns the text on OK, or null when cancelled or closed.
        /// </summary>
        public static string GetInput(string message0, string text0, int maxLength0, IWin32Window owner0) {
            using (TextInputForm textInputForm = new TextInputForm()) {
                textInputForm.lblText.Text = message0;
                textInputForm.txtInput.MaxLength = maxLength0;
                textInputForm.txtInput.Text = text0;
                if (textInputForm.ShowDialog(owner0) != DialogResult.OK) {
                    return null;
                }
                return textInputForm.txtInput.Text;
            }
        }

        #region Windows Form Designer generated code

        private IContainer components = null;
        private Label lblText;
        private TextBox txtInput;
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
            this.txtInput = new TextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Location = new Point(12, 9);
            this.lblText.Name = "lblText";
            this.lblText.Size = new Size(260, 36);
            this.lblText.TabIndex = 0;
            this.lblText.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtInput
            // 
            this.txtInput.Location = new Point(12, 48);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new Size(260, 19);
            this.txtInput.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(116, 78);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(197, 78);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // TextInputForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(284, 113);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextInputForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "TextInputForm";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
