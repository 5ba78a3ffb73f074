using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalvania.Properties;

namespace Zalvania.Forms {
    public class AboutForm : Form {
        public AboutForm() {
            InitializeComponent();
            lblProduct.Text = Application.ProductName;
            lblVersion.Text = "Version " + Application.ProductVersion;
        }

        #region Windows Form Designer generated code

        private IContainer components = null;
        private PictureBox pictureBox1;
        private Label lblProduct;
        private Label lblVersion;
        private Button btnOk;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.pictureBox1 = new PictureBox();
            this.lblProduct = new Label();
            this.lblVersion = new Label();
            this.btnOk = new Button();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resources.icon_zalvania;
            this.pictureBox1.Location = new Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(61, 62);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lblProduct
            // 
            this.lblProduct.AutoSize = true;
            this.lblProduct.Location = new Point(79, 20);
            this.lblProduct.Name = "lblProduct";
            this.lblProduct.Size = new Size(0, 12);
            this.lblProduct.TabIndex = 1;
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new Point(79, 40);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(0, 12);
            this.lblVersion.TabIndex = 2;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(197, 86);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // AboutForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 121);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblProduct);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "About";
            this.TopMost = true;
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
