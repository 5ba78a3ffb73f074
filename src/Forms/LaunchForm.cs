/*
 * Startup notice dialog that shows the call key passed in, closes on OK, and opens the help
 * address from the resources through the shell.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Zalvania.Properties;
using Zalvania.Util;

namespace Zalvania.Forms {
    public class LaunchForm : Form {
        public LaunchForm(string callKey) {
            InitializeComponent();
            // Replaces the designer's placeholder text with the actual key name in brackets.
            labelCallKey.Text = "[" + callKey + "]キーでいつでも呼び出せます";
        }

        private void btnOk_Click(object sender, System.EventArgs e) {
            Close();
        }

        private void btnHelp_Click(object sender, System.EventArgs e) {
            try {
                // Any failure to start the shell handler is shown through ExceptionEx instead of
                // escaping the click handler.
                Process.Start(Resources.helpUrl);
            } catch (System.Exception ex) {
                ExceptionEx.Show(ex);
            }
        }

        #region Windows Form Designer generated code

        private IContainer components = null;
        private PictureBox pictureBox1;
        private Button btnOk;
        private Label labelCallKey;
        private Label label3;
        private Button btnHelp;
        private Label label4;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.pictureBox1 = new PictureBox();
            this.btnOk = new Button();
            this.labelCallKey = new Label();
            this.label3 = new Label();
            this.btnHelp = new Button();
            this.label4 = new Label();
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
            // btnOk
            // 
            this.btnOk.Location = new Point(333, 86);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(52, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // labelCallKey
            // 
            this.labelCallKey.AutoSize = true;
            this.labelCallKey.Location = new Point(79, 37);
            this.labelCallKey.Name = "labelCallKey";
            this.labelCallKey.Size = new Size(173, 12);
            this.labelCallKey.TabIndex = 4;
            this.labelCallKey.Text = "[Home]キーでいつでも呼び出せます";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(79, 54);
            this.label3.Name = "label3";
            this.label3.Size = new Size(139, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "詳しくは、Helpを参照ください";
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new Point(251, 86);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(76, 23);
            this.btnHelp.TabIndex = 6;
            this.btnHelp.Text = "Help (Web)";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(79, 20);
            this.label4.Name = "label4";
            this.label4.Size = new Size(97, 12);
            this.label4.TabIndex = 5;
            this.label4.Text = "C3Bが起動しました";
            // 
            // LaunchForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImageLayout = ImageLayout.None;
            this.ClientSize = new Size(397, 121);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelCallKey);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LaunchForm";
            this.Text = "ZALVANIA";
            this.TopMost = true;
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
