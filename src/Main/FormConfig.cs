/*
 * Lets the user view and change the auto-start flag and the hotkey bindings. The constructor loads
 * both. The change button rebinds the selected ConfigKey in memory. Only btnOk_Click writes both
 * back, sets IsConfirmed and closes, so closing any other way keeps nothing. Bindings travel as
 * table rows with the columns command, modKey, mainKey and detail, in list order.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Zalvania.IO;
using Zalvania.Forms;


namespace Zalvania.Main
{
	/// <summary>C3b設定画面</summary>
	public class FormConfig : Form
	{
		/// <summary>レイアウト構成</summary>
		public int ConfigLayout;

		/// <summary>設定がOKされているかどうか</summary>
		public bool IsConfirmed;

		public FormConfig()
		{
			InitializeComponent();
			// Only btnOk_Click sets this to true, so a caller can tell a confirmed dialog from one
			// closed by other means.
			IsConfirmed = false;

			//自動起動チェックボックスの初期化
			cbxAutoLaunch.Checked = Win32Accessor.IsSetStartUpRegistory();

			//ホットキー情報をロード
			ReadTable table0 = SQLiteDao.ConfigHotKey();
			for (int i = 0, i_MAX = table0.Count; i < i_MAX; i++)
				lstCfgHotKey.Items.Add(new ConfigKey(table0.GetString(i, "command"),
												(Keys)table0.GetInt(i, "modKey"),
												(Keys)table0.GetInt(i, "mainKey"),
												table0.GetString(i, "detail")));

			// RefreshKeyStr and btnChangeKey_Click cast SelectedItem without a null check, so they
			// rely on an item being selected.
			Util.ListBoxEx.SelectTop(lstCfgHotKey);
		}

		private void btnDefaultKey_Click(object sender, EventArgs e)
		{
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// 確定
			IsConfirmed = true;

			//自動起動
			Win32Accessor.SetStartUpRegistory(cbxAutoLaunch.Checked);

			//ホットキー
			ReadTable table0 = new ReadTable();
			// Each list item becomes one row, set column by column and then pushed. The column
			// names match those the constructor reads, so the next opening sees the edited keys.
			foreach (ConfigKey keyData0 in lstCfgHotKey.Items)
			{
				table0.Set("command", keyData0.Command);
				table0.Set("modKey", keyData0.ModKey);
				table0.Set("mainKey", keyData0.MainKey);
				table0.Set("detail", keyData0.Detail);
				table0.Push();
			}
			SQLiteDao.SaveConfigHotKey(table0);
			Close();
		}

		/// <summary>
		/// Command and Detail are fixed once built and only the key pair can change, so rebinding
		/// never alters which command an entry belongs to. ToString returns the detail text, which
		/// is what the list box shows.
		/// </summary>
		public class ConfigKey
		{
			private string command;
			/// <summary>修飾キー</summary>
			private Keys modKey;
			/// <summary>メインキー</summary>
			private Keys mainKey;
			private string detail;

			public string Command
			{
				get { return command; }
			}

			public Keys ModKey
			{
				get { return modKey; }
				set { modKey = value; }
			}

			public Keys MainKey
			{
				get { return mainKey; }
				set { mainKey = value; }
			}

			public string Detail
			{
				get { return detail; }
			}

			public ConfigKey(string command0, Keys modKey0, Keys mainKey0, string detail0)
			{
				this.command = command0;
				this.modKey = modKey0;
				this.mainKey = mainKey0;
				this.detail = detail0;
			}

			/// <summary>
			/// Formats the pair for lblKeyStr. Control with A gives "Control+A", None with F5 gives
			/// "F5", and Shift with None gives "Shift".
			/// </summary>
			public string GetKeyStr()
			{
				if (modKey == Keys.None)
					return mainKey.ToString();
				else if (mainKey == Keys.None)
					return modKey.ToString();
				else
					return modKey.ToString() + "+" + mainKey.ToString();
			}

			public override string ToString()
			{
				return detail;
			}
		}

		private void lstCfgHotKey_SelectedIndexChanged(object sender, EventArgs e)
		{
			RefreshKeyStr();
		}

		private void RefreshKeyStr()
		{
			lblKeyStr.Text = ((ConfigKey)lstCfgHotKey.SelectedItem).GetKeyStr();
		}

		private void btnChangeKey_Click(object sender, EventArgs e)
		{
			Keys modKey, mainKey;
			KeyGetForm.ShowDialog("キーを入力してください", out modKey, out mainKey);
			//ESCキーならキャンセル
			if (modKey == Keys.None && mainKey == Keys.None)
				return;

			//修飾キー押したら実質1キー
			ConfigKey configKey = (ConfigKey)lstCfgHotKey.SelectedItem;
			// Pressing Alt alone arrives as mainKey Menu. It is stored as ModKey Alt with MainKey
			// None and then displays as "Alt".
			switch (mainKey)
			{
				case Keys.ShiftKey:
					configKey.ModKey = Keys.Shift;
					configKey.MainKey = Keys.None;
					break;
				case Keys.Menu:
					configKey.ModKey = Keys.Alt;
					configKey.MainKey = Keys.None;
					break;
				case Keys.ControlKey:
					configKey.ModKey = Keys.Control;
					configKey.MainKey = Keys.None;
					break;
				default: // それ以外
					configKey.ModKey = modKey;
					configKey.MainKey = mainKey;
					break;
			}
			// The edit lives only in the ConfigKey until OK is pressed. The label is refreshed
			// here because changing an item's properties raises no selection event.
			RefreshKeyStr();
		}

		private IContainer components;
		private ListBox lstCfgHotKey;
		private Button btnOk;
		private Label label1;
		private Label lblKeyStr;
		private Button btnChangeKey;
		private CheckBox cbxAutoLaunch;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lstCfgHotKey = new ListBox();
			this.btnOk = new Button();
			this.label1 = new Label();
			this.lblKeyStr = new Label();
			this.btnChangeKey = new Button();
			this.cbxAutoLaunch = new CheckBox();
			this.SuspendLayout();
			// 
			// lstCfgHotKey
			// 
			this.lstCfgHotKey.FormattingEnabled = true;
			this.lstCfgHotKey.ItemHeight = 12;
			this.lstCfgHotKey.Location = new Point(12, 59);
			this.lstCfgHotKey.Name = "lstCfgHotKey";
			this.lstCfgHotKey.Size = new Size(215, 112);
			this.lstCfgHotKey.TabIndex = 63;
			this.lstCfgHotKey.SelectedIndexChanged += new EventHandler(this.lstCfgHotKey_SelectedIndexChanged);
			// 
			// btnOk
			// 
			this.btnOk.Location = new Point(152, 216);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 20);
			this.btnOk.TabIndex = 62;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			// 
			// label1
			// 
			this.label1.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
			this.label1.Location = new Point(12, 31);
			this.label1.Name = "label1";
			this.label1.Padding = new Padding(3);
			this.label1.Size = new Size(215, 20);
			this.label1.TabIndex = 67;
			this.label1.Text = "キー割り当て";
			this.label1.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblKeyStr
			// 
			this.lblKeyStr.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
			this.lblKeyStr.Location = new Point(12, 174);
			this.lblKeyStr.Name = "lblKeyStr";
			this.lblKeyStr.Padding = new Padding(3);
			this.lblKeyStr.Size = new Size(134, 20);
			this.lblKeyStr.TabIndex = 69;
			this.lblKeyStr.Text = "-";
			this.lblKeyStr.TextAlign = ContentAlignment.MiddleRight;
			// 
			// btnChangeKey
			// 
			this.btnChangeKey.Location = new Point(152, 174);
			this.btnChangeKey.Name = "btnChangeKey";
			this.btnChangeKey.Size = new Size(75, 20);
			this.btnChangeKey.TabIndex = 70;
			this.btnChangeKey.Text = "変更";
			this.btnChangeKey.UseVisualStyleBackColor = true;
			this.btnChangeKey.Click += new EventHandler(this.btnChangeKey_Click);
			// 
			// cbxAutoLaunch
			// 
			this.cbxAutoLaunch.AutoSize = true;
			this.cbxAutoLaunch.Location = new Point(12, 12);
			this.cbxAutoLaunch.Name = "cbxAutoLaunch";
			this.cbxAutoLaunch.Size = new Size(112, 16);
			this.cbxAutoLaunch.TabIndex = 72;
			this.cbxAutoLaunch.Text = "自動的に起動する";
			this.cbxAutoLaunch.UseVisualStyleBackColor = true;
			// 
			// FormConfig
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(239, 246);
			this.Controls.Add(this.cbxAutoLaunch);
			this.Controls.Add(this.btnChangeKey);
			this.Controls.Add(this.lblKeyStr);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lstCfgHotKey);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormConfig";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Config";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
