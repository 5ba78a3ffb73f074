/*
 * Runs a hidden, always-on-top clipboard history and launcher window that global hotkeys call up
 * at the mouse cursor. The constructor loads groups, items and key-bound items from SQLite into
 * the paged lists and starts a clipboard watcher. Each new clipboard text, Office shape or file
 * path is pushed onto the first group, and screen captures are saved as PNG files and added there
 * as well. Selecting an item sets crtItem, which the preview, paste, rename, move and register
 * paths all act on. isPasting keeps the form's own clipboard writes out of the history. On close,
 * every group, item and key binding is written back in list order.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Zalvania.Util;
using Zalvania.Properties;
using Zalvania.Forms;
using Zalvania.IO;

namespace Zalvania.Main
{
    /// <summary>
    /// メイン画面の処理を集約
    /// </summary>
    public class MyForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Item selected in the active list, set in pageList_SelectedIndexChanged; it may be null
        /// when nothing is selected, and the preview, DoItem, rename, move and register all read
        /// it.
        /// </summary>
        private MyItem crtItem;

        /// <summary>
        /// Replaced as a whole by LoadSetting, which first finishes the previous manager; the
        /// constructor later asks it for the "Call" key, so LoadSetting must have run by then.
        /// </summary>
        private HotkeyManager hkm = null;

        private ClipBoardWatcher cbw;

        /// <summary>
        /// Set only for the span of Paste, so ClipBoard_Changed ignores the clipboard change caused
        /// by the form's own write.
        /// </summary>
        private bool isPasting;
        /// <summary>
        /// DateTime ticks of the last accepted clipboard change; at 10,000 ticks per millisecond,
        /// the 500 * 10000 test in ClipBoard_Changed is a 0.5 second window.
        /// </summary>
        private long lastCopyTime;

        /// <summary>
        /// Last payload taken from the clipboard: a string for text and file paths, a byte array
        /// for Office shapes.
        /// </summary>
        private object cbObject;

        /// <summary>
        /// Capture folder under ApplicationData; CaptureScreen writes PNGs into it and the picture
        /// menu opens it.
        /// </summary>
        private string captureImagePath;

        /// <summary>
        /// Items bound to a modifier plus main key pair; loaded in the constructor, extended by
        /// Register, consulted by RecieveKey for keys with no built-in action, and saved on close.
        /// </summary>
        private KeyedItemCollection regItems;

        #region designer

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NotifyIcon taskIcon;
        private System.Windows.Forms.Panel panelBackGround;
        /// <summary>
        /// Group selector whose positions match pageList.ListBoxes and miItemMove.DropDownItems one
        /// for one; AddGroup, DeleteGroup and RenameGroup keep the three aligned by index.
        /// </summary>
        private SlideList lstCategory;
        private System.Windows.Forms.ContextMenuStrip menuGroup;
        private System.Windows.Forms.ToolStripMenuItem miGroupAdd;
        private System.Windows.Forms.ToolStripMenuItem miGroupRename;
        private System.Windows.Forms.ToolStripMenuItem miGroupDelete;
        private System.Windows.Forms.ToolStripMenuItem miAbout;
        private System.Windows.Forms.ToolStripMenuItem miConfig;
        private System.Windows.Forms.ToolStripMenuItem miHelp;
        private System.Windows.Forms.ContextMenuStrip menuApp;
        private System.Windows.Forms.ToolStripMenuItem miExit;
        private System.Windows.Forms.Button btnMenu;
        private System.Windows.Forms.ImageList iconList;
        private System.Windows.Forms.PictureBox pctPreview;
        private System.Windows.Forms.TextBox txtPreview;
        private System.Windows.Forms.ToolStripMenuItem miItemDelete;
        private System.Windows.Forms.ToolStripMenuItem miItemRename;
        private System.Windows.Forms.ContextMenuStrip menuItem;
        /// <summary>
        /// One ListBox per group; index 0 is the list that clipboard and capture items go into.
        /// </summary>
        private MultiPageList pageList;
        private System.Windows.Forms.ToolStripMenuItem miItemMove;
        private System.Windows.Forms.ContextMenuStrip menuPicture;
        private System.Windows.Forms.ToolStripMenuItem miEditPicture;
        private System.Windows.Forms.ToolStripMenuItem miFolderPicture;
        private System.Windows.Forms.ToolStripMenuItem miItemRegister;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MyForm()
        {
            //
            // システム標準の初期化
            //
            InitializeComponent();

            // DB接続
            SQLiteDao.setConnection();

            // 必要により、DB更新
            SQLiteDao.dbUpdateCheck();

            // 設定ファイル読み込み
            LoadSetting();

            // TopMost keeps the popup above the window it will paste into.
            TopMost = true;

            //非表示
            Top = Screen.PrimaryScreen.Bounds.Height;
            // Places the top-left corner at the screen's bottom-right edge, so the form sits off
            // screen until SetVisible positions it at the cursor.
            Left = Screen.PrimaryScreen.Bounds.Width;

            //Register用
            regItems = new KeyedItemCollection();

            // グループ表示
            ReadTable groupData = SQLiteDao.GetGroupData();
            // Groups are added in stored order, so each group's position becomes the index that
            // item rows refer to through groupNo.
            for (int i = 0, imax = groupData.Count; i < imax; i++)
            {
                AddGroup(groupData.GetString(i, "groupName"));
            }

            // アイテム表示
            ReadTable itemData = SQLiteDao.GetItemData();
            for (int i = 0, imax = itemData.Count; i < imax; i++)
            {
                MyItem item = new MyItem(
                    itemData.GetString(i, "itemName"),
                    itemData.GetInt(i, "itemType"),
                    itemData.Get(i, "itemData"));

                // groupNo is used directly as a list index; it must match the position written by
                // MyForm_FormClosing, and memberNo order is kept by adding rows in query order.
                pageList.ListBoxes[itemData.GetInt(i, "groupNo")].Items.Add(item);
            }

            // キー登録アイテム
            ReadTable keyItemData = SQLiteDao.GetItemKeyData();
            for (int i = 0, imax = keyItemData.Count; i < imax; i++)
            {
                int modKey = keyItemData.GetInt(i, "modKey");
                int mainKey = keyItemData.GetInt(i, "mainKey");
                // A pair with both keys 0 (Keys.None) is not a binding and is skipped, matching
                // the guard in miItemRegister_Click.
                if (modKey != 0 || mainKey != 0)
                {
                    MyItem item = new MyItem(
                        keyItemData.GetString(i, "itemName"),
                        keyItemData.GetInt(i, "itemType"),
                        keyItemData.Get(i, "itemData"));

                    regItems[(Keys)modKey, (Keys)mainKey] = item;
                }
            }
            // AddGroup left the category on the last group, so the page, every list and the
            // category are moved back to their first entries.
            pageList.SelectedIndex = 0;
            foreach (ListBox list in pageList.ListBoxes)
            {
                list.SelectTop();
            }
            lstCategory.SelectTop();

            // Clip
            cbw = new ClipBoardWatcher();
            // From here on every clipboard change reaches ClipBoard_Changed.
            cbw.DrawClipBoard += new ClipboardEventHandler(ClipBoard_Changed);
            cbObject = "";
            isPasting = false;

            // Capture Image
            captureImagePath = Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData), "zalvania", "capt");
            // CreateDirectory does nothing when the folder already exists, so later saves can
            // assume it is there.
            Directory.CreateDirectory(captureImagePath);

            // 表示
            SetVisible(false);

            // 自動起動
            if (!Win32Accessor.IsSetStartUpRegistory())
            {
                // Shown on each start while the startup registry entry is absent, so answering No
                // brings the question back next time.
                if (MessageBox.Show(
                    "次回からC3Bを自動的に起動しますか？\r\n" +
                    "(後から設定を変更することもできます)",
                    "ZALVANIA 自動起動の確認",
                    MessageBoxButtons.YesNo
                    ) == DialogResult.Yes)
                {
                    Win32Accessor.SetStartUpRegistory(true);
                }
            }

            // ランチャー
            new LaunchForm(hkm.GetHotKey("Call").ToString()).Show();
        }

        #region C3b処理

        // 表示制御
        private void SetVisible(bool flag)
        {
            // Showing places the form at the cursor but clamps it inside the primary screen; with
            // a 1920 px wide screen, Width 224 and cursor X 1800, 1800 + 224 = 2024 exceeds 1920,
            // so Left becomes 1696.
            if (flag)
            {
                //表示位置
                if (Cursor.Position.X + Width > Screen.PrimaryScreen.Bounds.Width)
                {
                    Left = Screen.PrimaryScreen.Bounds.Width - Width;
                }
                else
                {
                    Left = Cursor.Position.X;
                }

                if (Cursor.Position.Y + Height > Screen.PrimaryScreen.Bounds.Height)
                {
                    Top = Screen.PrimaryScreen.Bounds.Height - Height;
                }
                else
                {
                    Top = Cursor.Position.Y;
                }

                // 表示
                Visible = true;
                // After activating, focus goes to the active list so key presses reach
                // pageList_KeyDownToFront.
                TopMost = true;
                Activate();
                pageList.ActiveList.Focus();
            }
            else
            {
                Visible = false;
            }
        }

        /// <summary>
        /// Losing focus hides the popup, so clicking any other window dismisses it.
        /// </summary>
        private void MyForm_Deactivate(object sender, EventArgs e)
        {
            SetVisible(false);
        }

        /// <summary>
        /// MyForm_FormClosing
        /// このフォームが閉じたとき
        ///   ・ホットキーを解放する
        ///   ・グループ, アイテム, キー登録をデータベースに保存する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Hotkeys are released first, then the whole state is rebuilt from the controls: group
            // number is list position, memberNo is position within the list, so reordering and
            // moves persist; an error is only shown and the form still closes.
            try
            {
                hkm.Finish();

                ReadTable groupData = new ReadTable();
                for (int i = 0, imax = pageList.ListBoxes.Count; i < imax; i++)
                {
                    groupData.Set("groupNo", i);
                    // The ListBox Name is the saved group name, which is why RenameGroup updates
                    // it.
                    groupData.Set("groupName", pageList.ListBoxes[i].Name);
                    groupData.Push();
                }

                ReadTable itemData = new ReadTable();
                for (int groupNo = 0, gmax = pageList.ListBoxes.Count; groupNo < gmax; groupNo++)
                {
                    for (int itemNo = 0, imax = pageList.ListBoxes[groupNo].Items.Count; itemNo < imax; itemNo++)
                    {
                        itemData.Set("groupNo", groupNo);
                        itemData.Set("memberNo", itemNo);
                        MyItem item = (MyItem)pageList.ListBoxes[groupNo].Items[itemNo];
                        itemData.Set("itemName", item.Name);
                        itemData.Set("itemType", item.Type);
                        itemData.Set("itemData", item.Data);
                        itemData.Push();
                    }
                }

                ReadTable keyData = new ReadTable();

                // Key bindings are saved with copies of the item's name, type and data, separate
                // from the group rows.
                for (int i = 0, imax = regItems.Items.Count; i < imax; i++)
                {
                    keyData.Set("modKey", regItems.Items[i].modKey);
                    keyData.Set("mainKey", regItems.Items[i].mainKey);
                    keyData.Set("itemName", regItems.Items[i].item.Name);
                    keyData.Set("itemType", regItems.Items[i].item.Type);
                    keyData.Set("itemData", regItems.Items[i].item.Data);
                    keyData.Push();
                }

                SQLiteDao.SaveData(groupData, itemData, keyData);
            }
            catch (Exception ex)
            {
                ExceptionEx.Show(ex);
            }
        }
        #endregion

        #region イベントハンドラ

        /// <summary>
        /// Called from the constructor and after a confirmed config dialog; each hotkey row maps a
        /// modifier and main key to a command string that HotKeyPush receives. Reading Handle here
        /// creates the window handle the manager registers against.
        /// </summary>
        private void LoadSetting()
        {
            try
            {
                // 解放
                if (hkm != null)
                {
                    hkm.Finish();
                }

                hkm = new HotkeyManager(Handle);
                ReadTable hotKeyData = SQLiteDao.ConfigHotKey();
                for (int i = 0, imax = hotKeyData.Count; i < imax; i++)
                {
                    hkm.Add(
                        (Keys)hotKeyData.GetInt(i, "modKey"),
                        (Keys)hotKeyData.GetInt(i, "mainKey"),
                        hotKeyData.GetString(i, "command")
                        );
                }
                hkm.HotKeyPush += HotKeyPush;

                // 有効化
                hkm.Active = true;
            }
            catch (Exception ex)
            {
                ExceptionEx.Show(ex);
            }
        }

        private void OpenPortal()
        {
            OpenFile(Resources.helpUrl);
        }

        void lstCategory_SelectedIndexChanged()
        {
            try
            {
                // The page follows the category by index, then the selection handler runs directly
                // so crtItem and the preview follow the newly shown page.
                pageList.SelectedIndex = lstCategory.SelectedIndex;
                pageList_SelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {
                ExceptionEx.Show(ex);
            }
        }

        void pageList_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                crtItem = (MyItem)pageList.ActiveList.SelectedItem;
                PreviewItem();
            }
            catch (Exception ex)
            {
                ExceptionEx.Show(ex);
            }
        }

        void pageList_DoubleClickToFront(object sender, EventArgs e)
        {
            DoItem();
        }

        void pageList_KeyDownToFront(object sender, KeyEventArgs e)
        {
            // Marking the key handled stops the ListBox's own key handling, leaving all navigation
            // to RecieveKey.
            e.Handled = true;
            RecieveKey(e.Modifiers, e.KeyCode);
        }

        void pageList_DrawItem(object sender, DrawItemEventArgs e)
        {
            // 0個のリストボックスが渡ってくる仕様
            if (e.Index == -1)
            {
                return;
            }

            ListBox list = (ListBox)sender;
            // Items are drawn by hand: the icon comes from iconList at Type - 1, so Type 1 uses
            // image 0, and the text starts 20 px right of it.
            MyItem item = (MyItem)list.Items[e.Index];
            SolidBrush brush;

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                brush = pageList.blushSelected;
            }
            else
            {
                brush = pageList.blushNotSelected;
            }

            e.DrawBackground();
            e.Graphics.DrawImage(iconList.Images[item.Type - 1], e.Bounds.X, e.Bounds.Y + 1);
            e.Graphics.DrawString(item.ToString(), list.Font, brush, e.Bounds.X + 20, e.Bounds.Y + 2);
            e.DrawFocusRectangle();
        }

        void txtPreview_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Only text and open-path items take the edited text; PreviewItem's own Text
                // assignments also land here and write the same value back. Exceptions, for
                // example with no current item, are ignored.
                if (crtItem.Type == MyItem.TYPE_OPEN_PATH || crtItem.Type == MyItem.TYPE_PASTE_TEXT)
                {
                    crtItem.Data = txtPreview.Text;
                }
            }
            catch (Exception)
            { }
        }


        void pctPreview_DoubleClick(object sender, EventArgs e)
        {
            EditPicture();
        }

        private void EditPicture()
        {
            try
            {
                // Only image items open in Paint; the path is quoted so spaces in it survive as
                // one argument.
                if (crtItem.Type == MyItem.TYPE_PASTE_PATH_IMAGE)
                {
                    System.Diagnostics.Process.Start(
                        "mspaint.exe", "\"" + crtItem.Data?.ToString() + "\"");
                }
            }
            catch (Exception ex)
            {
                ExceptionEx.Show(ex);
            }
        }

        #endregion

        #region Windows フォーム デザイナによって生成されたコード

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyForm));
            this.taskIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.menuApp = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.miAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.miExit = new System.Windows.Forms.ToolStripMenuItem();
            this.panelBackGround = new System.Windows.Forms.Panel();
            this.menuGroup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miGroupAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.miGroupRename = new System.Windows.Forms.ToolStripMenuItem();
            this.miGroupDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.btnMenu = new System.Windows.Forms.Button();
            this.iconList = new System.Windows.Forms.ImageList(this.components);
            this.pctPreview = new System.Windows.Forms.PictureBox();
            this.menuPicture = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miEditPicture = new System.Windows.Forms.ToolStripMenuItem();
            this.miFolderPicture = new System.Windows.Forms.ToolStripMenuItem();
            this.txtPreview = new System.Windows.Forms.TextBox();
            this.miItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.miItemRename = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miItemMove = new System.Windows.Forms.ToolStripMenuItem();
            this.miItemRegister = new System.Windows.Forms.ToolStripMenuItem();
            this.lstCategory = new Zalvania.Util.SlideList();
            this.pageList = new Zalvania.Util.MultiPageList();
            this.menuApp.SuspendLayout();
            this.menuGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctPreview)).BeginInit();
            this.menuPicture.SuspendLayout();
            this.menuItem.SuspendLayout();
            this.SuspendLayout();
            // 
            // taskIcon
            // 
            this.taskIcon.ContextMenuStrip = this.menuApp;
            this.taskIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("taskIcon.Icon")));
            this.taskIcon.Text = "ZALVANIA";
            this.taskIcon.Visible = true;
            this.taskIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.taskIcon_MouseDoubleClick);
            // 
            // menuApp
            // 
            this.menuApp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miHelp,
            this.miConfig,
            this.miAbout,
            this.miExit});
            this.menuApp.Name = "nenuMain";
            this.menuApp.Size = new System.Drawing.Size(135, 92);
            // 
            // miHelp
            // 
            this.miHelp.Name = "miHelp";
            this.miHelp.Size = new System.Drawing.Size(134, 22);
            this.miHelp.Text = "Help (Web)";
            this.miHelp.Click += new System.EventHandler(this.miHelp_Click);
            // 
            // miConfig
            // 
            this.miConfig.Name = "miConfig";
            this.miConfig.Size = new System.Drawing.Size(134, 22);
            this.miConfig.Text = "Config";
            this.miConfig.Click += new System.EventHandler(this.miConfig_Click);
            // 
            // miAbout
            // 
            this.miAbout.Name = "miAbout";
            this.miAbout.Size = new System.Drawing.Size(134, 22);
            this.miAbout.Text = "About";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // miExit
            // 
            this.miExit.Name = "miExit";
            this.miExit.Size = new System.Drawing.Size(134, 22);
            this.miExit.Text = "Exit";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // panelBackGround
            // 
            this.panelBackGround.BackColor = System.Drawing.Color.White;
            this.panelBackGround.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelBackGround.Location = new System.Drawing.Point(0, 0);
            this.panelBackGround.Name = "panelBackGround";
            this.panelBackGround.Size = new System.Drawing.Size(224, 404);
            this.panelBackGround.TabIndex = 0;
            // 
            // menuGroup
            // 
            this.menuGroup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miGroupAdd,
            this.miGroupRename,
            this.miGroupDelete});
            this.menuGroup.Name = "menuEdit";
            this.menuGroup.Size = new System.Drawing.Size(117, 70);
            // 
            // miGroupAdd
            // 
            this.miGroupAdd.Name = "miGroupAdd";
            this.miGroupAdd.Size = new System.Drawing.Size(116, 22);
            this.miGroupAdd.Text = "Add";
            this.miGroupAdd.Click += new System.EventHandler(this.miGroupAdd_Click);
            // 
            // miGroupRename
            // 
            this.miGroupRename.Name = "miGroupRename";
            this.miGroupRename.Size = new System.Drawing.Size(116, 22);
            this.miGroupRename.Text = "Rename";
            this.miGroupRename.Click += new System.EventHandler(this.miGroupRename_Click);
            // 
            // miGroupDelete
            // 
            this.miGroupDelete.Name = "miGroupDelete";
            this.miGroupDelete.Size = new System.Drawing.Size(116, 22);
            this.miGroupDelete.Text = "Delete";
            this.miGroupDelete.Click += new System.EventHandler(this.miGroupDelete_Click);
            // 
            // btnMenu
            // 
            this.btnMenu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMenu.BackColor = System.Drawing.Color.DodgerBlue;
            this.btnMenu.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMenu.ForeColor = System.Drawing.Color.White;
            this.btnMenu.Location = new System.Drawing.Point(200, 2);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(22, 22);
            this.btnMenu.TabIndex = 42;
            this.btnMenu.Text = "...";
            this.btnMenu.UseVisualStyleBackColor = false;
            this.btnMenu.Click += new System.EventHandler(this.btnMenu_Click);
            // 
            // iconList
            // 
            this.iconList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("iconList.ImageStream")));
            this.iconList.TransparentColor = System.Drawing.Color.Transparent;
            this.iconList.Images.SetKeyName(0, "type_paste_text.png");
            this.iconList.Images.SetKeyName(1, "type_paste_shape.png");
            this.iconList.Images.SetKeyName(2, "type_paste_path_image.png");
            this.iconList.Images.SetKeyName(3, "type_open_path.png");
            // 
            // pctPreview
            // 
            this.pctPreview.BackColor = System.Drawing.Color.DarkGray;
            this.pctPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pctPreview.ContextMenuStrip = this.menuPicture;
            this.pctPreview.ImageLocation = "";
            this.pctPreview.Location = new System.Drawing.Point(2, 283);
            this.pctPreview.Name = "pctPreview";
            this.pctPreview.Size = new System.Drawing.Size(220, 119);
            this.pctPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pctPreview.TabIndex = 40;
            this.pctPreview.TabStop = false;
            this.pctPreview.DoubleClick += new System.EventHandler(this.pctPreview_DoubleClick);
            // 
            // menuPicture
            // 
            this.menuPicture.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miEditPicture,
            this.miFolderPicture});
            this.menuPicture.Name = "menuPicture";
            this.menuPicture.Size = new System.Drawing.Size(140, 48);
            // 
            // miEditPicture
            // 
            this.miEditPicture.Name = "miEditPicture";
            this.miEditPicture.Size = new System.Drawing.Size(139, 22);
            this.miEditPicture.Text = "Edit";
            this.miEditPicture.Click += new System.EventHandler(this.miEditPicture_Click);
            // 
            // miFolderPicture
            // 
            this.miFolderPicture.Name = "miFolderPicture";
            this.miFolderPicture.Size = new System.Drawing.Size(139, 22);
            this.miFolderPicture.Text = "Open Folder";
            this.miFolderPicture.Click += new System.EventHandler(this.miFolderPicture_Click);
            // 
            // txtPreview
            // 
            this.txtPreview.BackColor = System.Drawing.Color.White;
            this.txtPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPreview.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.txtPreview.Location = new System.Drawing.Point(2, 283);
            this.txtPreview.Multiline = true;
            this.txtPreview.Name = "txtPreview";
            this.txtPreview.Size = new System.Drawing.Size(220, 119);
            this.txtPreview.TabIndex = 38;
            this.txtPreview.TextChanged += new System.EventHandler(this.txtPreview_TextChanged);
            // 
            // miItemDelete
            // 
            this.miItemDelete.Name = "miItemDelete";
            this.miItemDelete.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Delete)));
            this.miItemDelete.Size = new System.Drawing.Size(157, 22);
            this.miItemDelete.Text = "Delete";
            this.miItemDelete.Click += new System.EventHandler(this.miItemDelete_Click);
            // 
            // miItemRename
            // 
            this.miItemRename.Name = "miItemRename";
            this.miItemRename.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.miItemRename.Size = new System.Drawing.Size(157, 22);
            this.miItemRename.Text = "Rename";
            this.miItemRename.Click += new System.EventHandler(this.miItemRename_Click);
            // 
            // menuItem
            // 
            this.menuItem.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miItemMove,
            this.miItemRename,
            this.miItemDelete,
            this.miItemRegister});
            this.menuItem.Name = "menuListBox";
            this.menuItem.Size = new System.Drawing.Size(158, 114);
            this.menuItem.Opening += new System.ComponentModel.CancelEventHandler(this.menuItem_Opening);
            // 
            // miItemMove
            // 
            this.miItemMove.Name = "miItemMove";
            this.miItemMove.Size = new System.Drawing.Size(157, 22);
            this.miItemMove.Text = "Move to";
            // 
            // miItemRegister
            // 
            this.miItemRegister.Name = "miItemRegister";
            this.miItemRegister.Size = new System.Drawing.Size(157, 22);
            this.miItemRegister.Text = "Register";
            this.miItemRegister.Click += new System.EventHandler(this.miItemRegister_Click);
            // 
            // lstCategory
            // 
            this.lstCategory.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lstCategory.BackColor = System.Drawing.Color.White;
            this.lstCategory.ContextMenuStrip = this.menuGroup;
            this.lstCategory.Location = new System.Drawing.Point(2, 2);
            this.lstCategory.Name = "lstCategory";
            this.lstCategory.SelectedIndex = 0;
            this.lstCategory.Size = new System.Drawing.Size(198, 22);
            this.lstCategory.TabIndex = 39;
            this.lstCategory.SelectedIndexChanged += new Zalvania.Util.SlideList.SlideEventHandler(this.lstCategory_SelectedIndexChanged);
            // 
            // pageList
            // 
            this.pageList.CommonContextMenuStrip = this.menuItem;
            this.pageList.Location = new System.Drawing.Point(2, 25);
            this.pageList.Name = "pageList";
            this.pageList.SelectedIndex = 0;
            this.pageList.Size = new System.Drawing.Size(220, 257);
            this.pageList.TabIndex = 41;
            this.pageList.SelectedIndexChanged += new System.EventHandler(this.pageList_SelectedIndexChanged);
            this.pageList.KeyDownToFront += new System.Windows.Forms.KeyEventHandler(this.pageList_KeyDownToFront);
            this.pageList.DoubleClickToFront += new System.EventHandler(this.pageList_DoubleClickToFront);
            this.pageList.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.pageList_DrawItem);
            // 
            // MyForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(224, 404);
            this.ControlBox = false;
            this.Controls.Add(this.lstCategory);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.pctPreview);
            this.Controls.Add(this.txtPreview);
            this.Controls.Add(this.pageList);
            this.Controls.Add(this.panelBackGround);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MyForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Zalvania";
            this.TopMost = true;
            this.Deactivate += new System.EventHandler(this.MyForm_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MyForm_FormClosing);
            this.menuApp.ResumeLayout(false);
            this.menuGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctPreview)).EndInit();
            this.menuPicture.ResumeLayout(false);
            this.menuItem.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #endregion

        /// <summary>
        /// 指定した名前でグループを作る
        /// </summary>
        /// <param name="name">ListBoxの名前にも反映される</param>
        void AddGroup(string name)
        {
            // Appends the page, a Move-to entry and a category entry at the same index; each
            // Move-to entry shares miItemMove_Click, which finds its target by that position.
            pageList.AddNewPage(name);

            ToolStripMenuItem itemMove = new ToolStripMenuItem(name, null, miItemMove_Click);
            miItemMove.DropDownItems.Add(itemMove);

            lstCategory.Add(name);
            lstCategory.SelectLast();
        }

        void DeleteGroup()
        {
            int idx = pageList.SelectedIndex;
            // Removes the same index from all three collections, then clamps the selection; with
            // three groups and index 2 deleted, Count becomes 2 and the selection moves to 1. The
            // deleted group's items are dropped and are absent from the next save.
            miItemMove.DropDownItems.RemoveAt(idx);

            lstCategory.Items.RemoveAt(idx);
            pageList.ListBoxes.RemoveAt(idx);

            if (idx > lstCategory.Items.Count - 1)
            {
                idx = lstCategory.Items.Count - 1;
            }
            lstCategory.SelectedIndex = idx;
        }

        void RenameGroup(string name)
        {
            // Renames the selected group in the move menu, the selector and the ListBox Name,
            // keeping the saved name in step.
            miItemMove.DropDownItems[pageList.SelectedIndex].Text = name;
            lstCategory.Items[pageList.SelectedIndex] = name;
            pageList.ListBoxes[pageList.SelectedIndex].Name = name;
            lstCategory.RefreshText();
        }

        /// <summary>
        /// アイテムをリストに登録する。
        /// 機能としては、ClipboardからのAdd用だが、モード等拡張するときは指定する。
        /// </summary>
        /// <param name="item"></param>
        void AddItem(MyItem item)
        {
            // New entries go to the top of the first group, and the bottom is trimmed to 100
            // entries; adding a 101st removes the oldest, including items moved there by hand.
            pageList.ListBoxes[0].Items.Insert(0, item);

            while (pageList.ListBoxes[0].Items.Count > 100)
            {
                pageList.ListBoxes[0].Items.RemoveAt(pageList.ListBoxes[0].Items.Count - 1);
            }
        }

        /// <summary>
        /// リストからアイテムを削除する
        /// </summary>
        private void DeleteItem()
        {
            pageList.ActiveList.RemoveSelectedItem();
        }

        private void RenameItem()
        {
            // With no selection there is nothing to rename; a null input means the dialog was
            // cancelled.
            if (pageList.ActiveList.SelectedIndex < 0)
            {
                return;
            }

            string name = TextInputForm.GetInput("名前を入力してください", crtItem.Name, 40, this);
            if (name == null)
            {
                return;
            }

            crtItem.Name = name;
            pageList.ActiveList.RefreshSelectedItem();
        }

        /// <summary>
        /// リスト間のアイテム移動
        /// </summary>
        /// <param name="dest">移動先</param>
        private void MoveItem(ListBox dest)
        {
            if (dest == null)
            {
                return;
            }

            if (pageList.ActiveList.SelectedIndex < 0)
            {
                return;
            }

            // The item is appended to the target list, removed from the current one, and the
            // target's last entry is selected so the moved item is highlighted.
            dest.Items.Add(crtItem);

            pageList.ActiveList.RemoveSelectedItem();
            dest.SelectLast();
        }

        /// <summary>
        /// リスト内のアイテム移動
        /// </summary>
        /// <param name="to">移動量</param>
        private void MoveItem(int to)
        {
            if (pageList.ActiveList.SelectedIndex < 0)
            {
                return;
            }

            // Target position is selection plus offset; with 5 items, selection 4 and to = 1, dest
            // is 5, past the last index 4, so nothing moves.
            int dest = pageList.ActiveList.SelectedIndex + to;
            // 移動先は範囲外
            if (dest < 0 || dest > pageList.ActiveList.Items.Count - 1)
            {
                return;
            }

            pageList.ActiveList.SwapSelectedItem(to);
        }

        /// <summary>
        /// 選択中アイテム貼り付け
        /// </summary>
        private void DoItem()
        {
            DoItem(crtItem);
        }

        /// <summary>
        /// アイテムに応じた処理
        /// </summary>
        /// <param name="item"></param>
        private void DoItem(MyItem item)
        {
            // Text and shape items paste their stored data, image items paste a Bitmap loaded from
            // the saved path, and open-path items are launched.
            if (item == null)
            {
                return;
            }

            if (item.Type == MyItem.TYPE_PASTE_TEXT)
            {
                Paste(item.Data);
            }
            else if (item.Type == MyItem.TYPE_PASTE_SHAPE)
            {
                Paste(item.Data);
            }
            else if (item.Type == MyItem.TYPE_PASTE_PATH_IMAGE)
            {
                Paste(new Bitmap(item.Data.ToString()));
            }
            else if (item.Type == MyItem.TYPE_OPEN_PATH)
            {
                OpenFile(item.Data.ToString());
            }
        }

        /// <summary>
        /// 貼り付け
        /// </summary>
        /// <param name="data"></param>
        private void Paste(object data)
        {
            // 貼り付け中
            isPasting = true;
            // 前のフォーカスへ移動
            SetVisible(false);

            try
            {

                // Clearing first drops formats left by earlier copies, so the target sees only the
                // data set below.
                Clipboard.Clear();
                // dataはstring?
                if (data is string)
                {
                    Clipboard.SetText((string)data);
                }
                // dataはBitmap?
                else if (data is Image)
                {
                    Clipboard.SetImage((Image)data);
                }
                // dataはバイナリ?
                else if (data is byte[])
                {
                    // Shape bytes are put back under the same format name ClipBoard_Changed reads
                    // them from.
                    Clipboard.SetData("Art::GVML ClipFormat", new MemoryStream((byte[])data));
                }

                Win32Accessor.SendPaste();
            }
            catch (Exception ex)
            {
                ExceptionEx.Show(ex);
            }

            // 貼り付け解除
            isPasting = false;
        }

        /// <summary>
        /// ファイルを開く
        /// </summary>
        /// <param name="path"></param>
        private void OpenFile(string path)
        {
            // ファイルを開くと同時にFormが前面に来るのでぬけ
            try
            {
                // Hidden before launching, as the comment above explains; Process.Start receives
                // the path as given.
                SetVisible(false);
                System.Diagnostics.Process.Start(path);
            }
            catch (Exception ex)
            {
                ExceptionEx.Show(ex);
            }
        }

        /// <summary>
        /// 選択中アイテムのプレビューを行う。
        /// </summary>
        private void PreviewItem()
        {
            // With nothing selected the preview is an empty, read-only grey text box.
            if (pageList.ActiveList.SelectedIndex < 0 || crtItem == null)
            {
                txtPreview.Text = string.Empty;
                txtPreview.BringToFront();
                txtPreview.ReadOnly = true;
                txtPreview.BackColor = Color.DarkGray;
                return;
            }

            // The text box and picture box share one position and size, so BringToFront decides
            // which is visible; only text items get a white, editable box.
            if (crtItem.Type == MyItem.TYPE_PASTE_TEXT)
            {
                txtPreview.Text = crtItem.Data.ToString();
                txtPreview.BringToFront();
                txtPreview.ReadOnly = false;
                txtPreview.BackColor = Color.White;
            }
            else if (crtItem.Type == MyItem.TYPE_PASTE_SHAPE)
            {
                txtPreview.Text = "Office Shape";
                txtPreview.BringToFront();
                txtPreview.ReadOnly = true;
                txtPreview.BackColor = Color.DarkGray;
            }
            else if (crtItem.Type == MyItem.TYPE_PASTE_PATH_IMAGE)
            {
                // The path goes into both controls, but the picture box is brought to the front
                // and loads the image from that location.
                pctPreview.ImageLocation = txtPreview.Text = crtItem.Data.ToString();
                pctPreview.BringToFront();
                txtPreview.ReadOnly = true;
                txtPreview.BackColor = Color.DarkGray;
            }
            else if (crtItem.Type == MyItem.TYPE_OPEN_PATH)
            {
                txtPreview.Text = crtItem.Data.ToString();
                txtPreview.BringToFront();
                txtPreview.ReadOnly = true;
                txtPreview.BackColor = Color.DarkGray;
            }
        }

        /// <summary>
        /// クリップボードのデータをリストに追加する。
        /// </summary>
        private void ClipBoard_Changed()
        {
            try
            {
                // 本体からのペーストだったら抜ける
                if (isPasting)
                {
                    return;
                }

                // テキストをコピーしていたら取り出し
                if (Clipboard.ContainsText())
                {
                    // 0.5秒以内だったら無視
                    if (DateTime.Now.Ticks - lastCopyTime < 500 * 10000)
                    {
                        return;
                    }
                    // The timestamp is recorded before the content checks, so an empty or too long
                    // copy still starts a new 0.5 second window.
                    lastCopyTime = DateTime.Now.Ticks;

                    // 入力を読んで、文字列だけ受け付ける
                    string data = Clipboard.GetText();
                    if (string.IsNullOrEmpty(data))
                    {
                        return;
                    }

                    // 1万文字以上はスキップ
                    if (data.Length > 10000)
                    {
                        return;
                    }

                    cbObject = data;
                    AddItem(new MyItem(cbObject, MyItem.TYPE_PASTE_TEXT));
                }
                // Office描画要素をコピーしていたら、リストに追加
                else if (Clipboard.ContainsData("Art::GVML ClipFormat"))
                {
                    // 0.5秒以内だったら無視
                    if (DateTime.Now.Ticks - lastCopyTime < 500 * 10000)
                    {
                        return;
                    }
                    lastCopyTime = DateTime.Now.Ticks;

                    // クリップデータ受け取り
                    MemoryStream data = (MemoryStream)Clipboard.GetData("Art::GVML ClipFormat");
                    if (data == null)
                    {
                        return;
                    }

                    // 1万文字以上はスキップ
                    if (data.Length > 10000)
                    {
                        return;
                    }

                    cbObject = data.ToArray();
                    AddItem(new MyItem(cbObject, MyItem.TYPE_PASTE_SHAPE));
                }
                // ファイルをコピーしていたら、ファイルパスをリストに追加
                else if (Clipboard.ContainsFileDropList())
                {
                    // 0.5秒以内だったら無視
                    if (DateTime.Now.Ticks - lastCopyTime < 500 * 10000)
                    {
                        return;
                    }
                    lastCopyTime = DateTime.Now.Ticks;

                    // クリップデータ受け取り
                    StringCollection filePaths = Clipboard.GetFileDropList();
                    if (filePaths == null || filePaths.Count == 0)
                    {
                        return;
                    }

                    // 先頭のみ
                    cbObject = filePaths[0];
                    AddItem(new MyItem(cbObject, MyItem.TYPE_OPEN_PATH));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// スクショとる
        /// </summary>
        private void CaptureScreen(int mode)
        {
            try
            {
                Bitmap img;
                // Mode 1 takes the primary screen, 2 the active window, and any other value a
                // range chosen in CaptureForm; HotKeyPush passes 3 for that case.
                if (mode == 1)
                {
                    img = CaptureBitmap(Screen.PrimaryScreen.Bounds);
                }
                else if (mode == 2)
                {
                    img = CaptureBitmap(Win32Accessor.GetActiveWindowRect());
                }
                else
                {
                    img = CaptureForm.ReadManualRange();
                }
                // A null image means the capture failed or produced nothing, and no file or item
                // is made.
                if (img == null)
                {
                    return;
                }

                // The file name has millisecond resolution, so two captures in the same second
                // write to two files.
                string imagePath = Path.Combine(captureImagePath,
                    DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
                img.Save(imagePath, ImageFormat.Png);

                // The image is saved to disk, put on the clipboard, and added to the history as a
                // path so DoItem can reload it later.
                Clipboard.SetImage(img);
                AddItem(new MyItem(imagePath, MyItem.TYPE_PASTE_PATH_IMAGE));
            }
            catch (Exception ex)
            {
                ExceptionEx.Show(ex);
            }
        }

        private Bitmap CaptureBitmap(Rectangle rc)
        {
            try
            {
                // ディスプレイの拡大率を取得
                double factor;
                using (Graphics screen = this.CreateGraphics())
                {
                    // Coordinates are scaled by DPI / 96; at 144 DPI the factor is 1.5, so a 100,
                    // 50, 800x600 rectangle becomes 150, 75, 1200x900, with fractions truncated by
                    // the int casts.
                    factor = screen.DpiX / 96f;
                }

                // Graphicsオブジェクトへコピー
                rc.X = (int)(rc.X * factor);
                rc.Y = (int)(rc.Y * factor);
                rc.Width = (int)(rc.Width * factor);
                rc.Height = (int)(rc.Height * factor);

                Bitmap img = new Bitmap(rc.Width, rc.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(img))
                {
                    // Copies the screen pixels inside the scaled rectangle into the bitmap's
                    // top-left corner.
                    g.CopyFromScreen(rc.X, rc.Y, 0, 0, rc.Size, CopyPixelOperation.SourceCopy);
                }

                return img;
            }
            catch (Exception ex)
            {
                // Errors are shown and null returned, which CaptureScreen treats as nothing
                // captured.
                ExceptionEx.Show(ex);
                return null;
            }
        }

        #region event

        private void btnMenu_Click(object sender, EventArgs e)
        {
            // Opens the menu so its right edge lines up with the form's right edge at the form's
            // top.
            menuApp.Show(Left + Width - menuApp.Width, Top);
        }
        private void miHelp_Click(object sender, EventArgs e)
        {
            OpenPortal();
        }

        private void miConfig_Click(object sender, EventArgs e)
        {
            // Hotkeys stay inactive while the modal dialog is open; LoadSetting runs only when the
            // dialog confirms, and the final line activates whichever manager is current.
            hkm.Active = false;

            FormConfig confFrm = new FormConfig();
            // 下はモーダルで動く
            confFrm.ShowDialog();

            if (confFrm.IsConfirmed)
            {
                LoadSetting();
            }

            hkm.Active = true;
        }

        private void miAbout_Click(object sender, EventArgs e)
        {
            new Zalvania.Forms.AboutForm().ShowDialog();
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void miGroupAdd_Click(object sender, EventArgs e)
        {
            // ダイアログボックス表示して、ボタンがOKならリストに追加
            string name = TextInputForm.GetInput("カテゴリの名前を入力してください。",
                "新規カテゴリ", 20, this);

            if (name == null)
            {
                return;
            }

            // The entered name is cut to 40 characters before it reaches the group, selector and
            // menu.
            AddGroup(name.GetLeft(40));
            lstCategory.SelectLast();
        }

        private void miGroupRename_Click(object sender, EventArgs e)
        {
            // ダイアログボックス表示して、ボタンがOKなら更新
            string name = TextInputForm.GetInput("カテゴリの名前を入力してください。",
                pageList.ActiveList.Name, 20, this);


            if (name == null)
            {
                return;
            }

            RenameGroup(name.GetLeft(40));
        }

        private void miGroupDelete_Click(object sender, EventArgs e)
        {
            // 1番目のグループは削除不可
            if (lstCategory.SelectedIndex < 1)
            {
                return;
            }

            // 本当に削除するか・・・？
            if (!DialogForm.ShowDialog("選択したグループおよび\n属する全てのアイテムを削除しますか？", this))
            {
                return;
            }

            DeleteGroup();
        }


        /// <summary>
        /// 右クリックしたListBoxを選択ListBoxに反映
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItem_Opening(object sender, CancelEventArgs e)
        {
            Point pt = Cursor.Position;
            // The entry under the right-click becomes the selection; IndexFromPoint returns -1
            // over empty space, and the menu is then cancelled.
            pageList.ActiveList.SelectedIndex = pageList.ActiveList.IndexFromPoint(pageList.ActiveList.PointToClient(pt));

            if (pageList.ActiveList.SelectedIndex < 0)
            {
                // 項目が選ばれていない場合はメニューを開かない
                e.Cancel = true;
            }
        }

        private void miItemMove_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menu = (ToolStripMenuItem)sender;
            // The clicked entry's position in the dropdown equals the target group's index,
            // because AddGroup and DeleteGroup keep them aligned.
            int idx = menu.Owner.Items.IndexOf(menu);
            MoveItem(pageList.ListBoxes[idx]);
        }

        /// <summary>
        /// 右クリックメニュー ItemRename
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miItemRename_Click(object sender, EventArgs e)
        {
            RenameItem();
        }

        /// <summary>
        /// 右クリックメニュー ItemRemove
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miItemDelete_Click(object sender, EventArgs e)
        {
            DeleteItem();
        }

        void taskIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            SetVisible(true);
        }

        private void miEditPicture_Click(object sender, EventArgs e)
        {
            EditPicture();
        }

        private void miFolderPicture_Click(object sender, EventArgs e)
        {
            OpenFile(captureImagePath);
        }

        private void miItemRegister_Click(object sender, EventArgs e)
        {
            Keys mod = Keys.None;
            Keys main = Keys.None;
            KeyGetForm.ShowDialog("登録するキーを入力してください", out mod, out main);

            // Both keys None means no key was entered, so nothing is bound.
            if (mod == Keys.None && main == Keys.None)
            {
                return;
            }

            // The current item object itself is bound, so a later rename also shows in the saved
            // binding.
            regItems[mod, main] = crtItem;
        }
        #endregion

        /// <summary>
        /// Keys → 各種操作 へのディスパッチ
        /// </summary>
        private void RecieveKey(Keys modKey, Keys mainKey)
        {
            // Built-in keys are matched first, so a registered binding on, for example, Return or
            // Alt+Up is never reached.
            if (modKey == Keys.None && mainKey == Keys.Return)
            {
                DoItem();
            }
            else if (modKey == Keys.None && mainKey == Keys.Back)
            {
                SetVisible(false);
            }
            else if (modKey == Keys.None && mainKey == Keys.Up)
            {
                pageList.ActiveList.Back();
            }
            else if (modKey == Keys.None && mainKey == Keys.Down)
            {
                pageList.ActiveList.Next();
            }
            else if (modKey == Keys.None && mainKey == Keys.Left)
            {
                lstCategory.Back();
            }
            else if (modKey == Keys.None && mainKey == Keys.Right)
            {
                lstCategory.Next();
            }
            else if (modKey == Keys.Control && mainKey == Keys.Up)
            {
                pageList.ActiveList.SelectTop();
            }
            else if (modKey == Keys.Control && mainKey == Keys.Down)
            {
                pageList.ActiveList.SelectLast();
            }
            else if (modKey == Keys.Control && mainKey == Keys.Left)
            {
                lstCategory.SelectTop();
            }
            else if (modKey == Keys.Control && mainKey == Keys.Right)
            {
                lstCategory.SelectLast();
            }
            else if (modKey == Keys.Alt && mainKey == Keys.Up)
            {
                MoveItem(-1);
            }
            else if (modKey == Keys.Alt && mainKey == Keys.Down)
            {
                MoveItem(1);
            }
            else if (modKey == Keys.Alt && mainKey == Keys.Left)
            {
                // Alt+Left or Alt+Right moves the item to the neighbouring group, then turns the
                // category the same way so the view follows the item.
                MoveItem(pageList.BackList);
                lstCategory.Back();
            }
            else if (modKey == Keys.Alt && mainKey == Keys.Right)
            {
                MoveItem(pageList.NextList);
                lstCategory.Next();
            }
            else
            {
                // Any other key pair runs its bound item if one is registered.
                if (regItems[modKey, mainKey] != null)
                {
                    DoItem(regItems[modKey, mainKey]);
                }
            }
        }

        /// <summary>
        /// hotkeys時イベントハンドラ
        /// </summary>
        /// <param name="cmd"></param>
        private void HotKeyPush(object cmd)
        {
            // cmd holds the command string from the hotkey rows; "Call" toggles the popup, the Prt
            // commands choose a capture mode, and other values are ignored.
            if (cmd.Equals("Call"))
            {
                SetVisible(!Visible);
            }
            else if (cmd.Equals("PrtRct"))
            {
                //範囲
                CaptureScreen(3);
            }
            else if (cmd.Equals("PrtWin"))
            {
                //アクティブウィンドウ
                CaptureScreen(2);
            }
            else if (cmd.Equals("PrtScr"))
            {
                //画面
                CaptureScreen(1);
            }
        }
    }
}
