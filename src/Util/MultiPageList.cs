/*
 * Stacks several ListBoxes in the same spot and shows one at a time by bringing it to the front.
 * Pages built by InsertPage copy their appearance from the designer's lstBase and receive the
 * control's events and shared context menu. listBoxes keeps page order and selectedIndex names the
 * visible page. Next and Back move through that order, while NextList and BackList peek at the
 * neighbours and return null at the ends.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zalvania.Util
{
	/// <summary>
	/// ListBoxの集合をを表すクラス。リストボックスの追加および表示／非表示の管理を行う()
	/// 索引の対応に注意
	/// </summary>
	public class MultiPageList : UserControl
	{
		private Collection<ListBox> listBoxes;

		private int selectedIndex;
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				// Out-of-range values are ignored and leave the visible page unchanged. A valid
				// value brings that ListBox to the front.
				if (value < 0 || value > listBoxes.Count - 1)
					return;
				listBoxes[value].BringToFront();
				selectedIndex = value;
			}
		}
		public ListBox ActiveList
		{
			// Needs at least one page, because with none listBoxes[0] throws even though
			// selectedIndex starts at 0.
			get { return listBoxes[selectedIndex]; }
		}
		public ListBox NextList
		{
			get
			{
				// Null on the last page: with 3 pages and selectedIndex 2, the test 2 > 1 returns
				// null.
				if (selectedIndex < 0 || selectedIndex > listBoxes.Count - 2)
					return null;
				return listBoxes[selectedIndex + 1];
			}
		}
		public ListBox BackList
		{
			get
			{
				if (selectedIndex < 1 || selectedIndex > listBoxes.Count - 1)
					return null;
				return listBoxes[selectedIndex - 1];
			}
		}
		public Collection<ListBox> ListBoxes
		{
			get { return listBoxes; }
		}

		public SolidBrush blushSelected;
		public SolidBrush blushNotSelected;

		private ContextMenuStrip commonContextMenuStrip;
		public ContextMenuStrip CommonContextMenuStrip
		{
			get { return commonContextMenuStrip; }
			set { commonContextMenuStrip = value; }
		}

		public MultiPageList()
		{
			InitializeComponent();
			listBoxes = new Collection<ListBox>();
			blushSelected = new SolidBrush(Color.White);
			blushNotSelected = new SolidBrush(Color.Black);
		}

		/// <summary>選択インデックスが変更したときのイベンド</summary>
		public event EventHandler SelectedIndexChanged;
		/// <summary>キーダウンのときのイベント</summary>
		public event KeyEventHandler KeyDownToFront;
		/// <summary>ダブルクリックのときエベント</summary>
		public event EventHandler DoubleClickToFront;
		/// <summary>アイテム描画イベント</summary>
		public event DrawItemEventHandler DrawItem;

		/// <summary>
		/// リストボックスを挿入する。
		/// </summary>
		/// <param name="name0"></param>
		/// <param name="page0"></param>
		public void InsertPage(int index, string name0, Collection<object> page0)
		{
			ListBox boxNew = new ListBox();
			this.SuspendLayout();
			// Each page copies lstBase's look, position and size. Since lstBase is docked to fill,
			// its Size is the control's size at the moment of insertion, and Dock itself is not
			// copied.
			boxNew.BorderStyle = lstBase.BorderStyle;
			boxNew.DrawMode = lstBase.DrawMode;
			boxNew.Font = lstBase.Font;
			boxNew.FormattingEnabled = lstBase.FormattingEnabled;
			boxNew.ItemHeight = lstBase.ItemHeight;
			boxNew.Location = lstBase.Location;
			boxNew.Name = name0;
			boxNew.Size = lstBase.Size;
			boxNew.TabIndex = 0;
			boxNew.ContextMenuStrip = commonContextMenuStrip;
			// These attach whatever handlers the events hold right now. Handlers subscribed later,
			// and a CommonContextMenuStrip set later, never reach pages already inserted.
			boxNew.DrawItem += DrawItem;
			boxNew.SelectedIndexChanged += SelectedIndexChanged;
			boxNew.KeyDown += KeyDownToFront;
			boxNew.DoubleClick += DoubleClickToFront;
			this.Controls.Add(boxNew);
			this.ResumeLayout(false);

			foreach (object item0 in page0)
				boxNew.Items.Add(item0);

			// listBoxes holds pages in index order, apart from Controls, which also holds lstBase.
			// Inserting at or before selectedIndex shifts the pages, so selectedIndex moves with
			// them and ActiveList still names the visible box.
			listBoxes.Insert(index, boxNew);
			// With pages A, B and C and B selected at 1, inserting at 0 moves B to 2 and
			// selectedIndex to 2. The Count check keeps the first page added to an empty list at
			// index 0.
			if (index <= selectedIndex && listBoxes.Count > 1)
				selectedIndex++;
		}

		/// <summary>
		/// リストボックスを末尾に追加する。
		/// </summary>
		/// <param name="name0"></param>
		/// <param name="page0"></param>
		public void AddPage(string name0, Collection<object> page0)
		{
			InsertPage(listBoxes.Count, name0, page0);
		}

		/// <summary>
		/// 空のリストボックスを末尾に追加する。
		/// </summary>
		/// <param name="name0"></param>
		public void AddNewPage(string name0)
		{
			InsertPage(listBoxes.Count, name0, new Collection<object>());
		}

		/// <summary>空のリストボックスを挿入する。</summary>
		/// <param name="index"></param>
		/// <param name="name0"></param>
		public void InsertNewPage(int index, string name0)
		{
			InsertPage(index, name0, new Collection<object>());
		}

		/// <summary>リストボックスを進める。移動先がなければなにもしない</summary>
		public void Next()
		{
			if (selectedIndex < 0 || selectedIndex > listBoxes.Count - 2)
				return;
			SelectedIndex++;
		}

		/// <summary>リストボックスを戻す。移動先がなければなにもしない</summary>
		public void Back()
		{
			if (selectedIndex < 1 || selectedIndex > listBoxes.Count - 1)
				return;
			SelectedIndex--;
		}

		private IContainer components;
		private ListBox lstBase;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lstBase = new ListBox();
			this.SuspendLayout();
			// 
			// lstBase
			// 
			this.lstBase.AllowDrop = true;
			this.lstBase.BorderStyle = BorderStyle.FixedSingle;
			this.lstBase.Dock = DockStyle.Fill;
			this.lstBase.DrawMode = DrawMode.OwnerDrawFixed;
			this.lstBase.Font = new Font("MS UI Gothic", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(128)));
			this.lstBase.FormattingEnabled = true;
			this.lstBase.ItemHeight = 15;
			this.lstBase.Location = new Point(0, 0);
			this.lstBase.Margin = new Padding(5, 4, 5, 4);
			this.lstBase.Name = "lstBase";
			this.lstBase.Size = new Size(367, 386);
			this.lstBase.TabIndex = 0;
			// 
			// MultiPageList
			// 
			this.AutoScaleDimensions = new SizeF(144F, 144F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add(this.lstBase);
			this.Margin = new Padding(5, 4, 5, 4);
			this.Name = "MultiPageList";
			this.Size = new Size(367, 386);
			this.ResumeLayout(false);
		}
	}
}
