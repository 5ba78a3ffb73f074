/*
 * Shows one element of Items in a label, with back and next buttons to step through the elements.
 * The SelectedIndex setter stores its value unchecked, redraws through RefreshText and then raises
 * SelectedIndexChanged. SelectAt, Next, Back, SelectTop and SelectLast keep the index in range.
 * Add, Insert and direct edits of the public Items field do not redraw, so RefreshText or a select
 * call must follow them.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zalvania.Util
{
	/// <summary>
	/// 子要素へのアクセスを簡略化するためのラッパー。基本的な挙動はListboxと変わらない
	/// </summary>
	public class SlideList : UserControl
	{
		/// <summary>
		/// 内部的に使用している要素リスト
		/// </summary>
		public Collection<object> Items;

		private int selectedIndex;

		/// <summary>
		/// 表示されている現在のインデックス。設定と取得が混在しやすい
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				// Accepts -1 or values past the end. The event fires on every assignment, even
				// when the index is unchanged.
				selectedIndex = value;
				RefreshText();
				if (SelectedIndexChanged != null)
					SelectedIndexChanged();
			}
		}

		/// <summary>選択されているアイテム。取得のみ可能。</summary>
		public object SelectedItem
		{
			get
			{
				if (SelectedIndex < 0 || SelectedIndex > Items.Count - 1)
					return null;
				return Items[SelectedIndex];
			}
		}

		/// <summary>次のアイテム。取得のみ可能。</summary>
		public object NextItem
		{
			get
			{
				if (SelectedIndex < 0 || SelectedIndex > Items.Count - 2)
					return null;
				return Items[SelectedIndex + 1];
			}
		}

		/// <summary>戻り先のアイテム。取得のみ可能。</summary>
		public object BackItem
		{
			get
			{
				if (SelectedIndex < 1 || SelectedIndex > Items.Count - 1)
					return null;
				return Items[SelectedIndex - 1];
			}
		}

		/// <summary>最後のアイテム。取得のみ可能。</summary>
		public object LastItem
		{
			get
			{
				if (Items.Count > 0)
					return Items[Items.Count - 1];
				else
					return null;
			}
		}

		#region イベント定義
		public delegate void SlideEventHandler();
		/// <summary>
		/// 変更されたら
		/// </summary>
		public event SlideEventHandler SelectedIndexChanged;
		#endregion

		public SlideList()
		{
			InitializeComponent();
			Items = new Collection<object>();
		}

		Color colorActive = Color.DodgerBlue;
		Color colorNegative = Color.Gray;

		public void RefreshText()
		{
			//ラベルの更新
			if (Items.Count == 0 || SelectedIndex < 0)
			{
				lblSelected.Text = string.Empty;
			}
			else
			{
				lblSelected.Text = this.SelectedItem.ToString();
			}

			//ボタンの有効化無効化
			if (SelectedIndex == 0)
			{
				btnBack.BackColor = colorNegative;
			}
			else
			{
				btnBack.BackColor = colorActive;
			}
			if (SelectedIndex == Items.Count - 1)
			{
				btnNext.BackColor = colorNegative;
			}
			else
			{
				btnNext.BackColor = colorActive;
			}
		}

		public void Add(object item0)
		{
			Items.Add(item0);
		}

		public void Insert(int index, object item0)
		{
			// With [A, B] and B selected at 1, inserting at 0 makes selectedIndex 2, still B. Only
			// the field changes, so no redraw or event follows.
			Items.Insert(index, item0);
			// The selection moves with the item it was on.
			if (index <= selectedIndex && Items.Count > 1)
				selectedIndex++;
		}

		/// <summary>最上位を選択する。要素が0件の場合は何もせずにfalseを返す</summary>
		public bool SelectTop()
		{
			if (Items.Count > 0)
			{
				this.SelectedIndex = 0;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>最下位を選択する。要素が0件の場合は何もせずにfalseを返す</summary>
		public bool SelectLast()
		{
			if (Items.Count > 0)
			{
				this.SelectedIndex = Items.Count - 1;
				return true;
			}
			else
			{
				return false;
			}
		}

		public void SelectNone()
		{
			this.SelectedIndex = -1;
		}

		/// <summary>次の要素を選択する</summary> <returns>次の要素が無い場合はfalse</returns>
		public bool Next()
		{
			// From no selection (-1) with items present, -1 is below Count - 1, so Next selects
			// the first item.
			if (SelectedIndex < Items.Count - 1)
			{
				SelectedIndex++;
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>前の要素を選択する</summary><returns>前の要素が無い場合はfalse</returns>
		public bool Back()
		{
			if (SelectedIndex > 0)
			{
				SelectedIndex--;
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>現在の要素を削除する</summary>
		public void RemoveSelectedItem()
		{
			if (SelectedIndex < 0)
				return;
			int tmp = SelectedIndex;
			// With 3 items and index 2, removal leaves 2 items and SelectAt(2) settles on 1.
			Items.RemoveAt(SelectedIndex);
			// SelectAt clamps, so removing the last item selects the new last one. If the list
			// becomes empty, nothing is selected.
			if (Items.Count == 0)
				SelectNone();
			else
				SelectAt(tmp);
		}
		/// <summary>スライドで選択要素を移動する</summary> <param name="indexTo0"></param>
		public void SwapSelectedItem(int indexTo0)
		{
			if (SelectedIndex < 0)
				return;
			// The argument is an offset, not a target. With [A, B, C] and A selected, 2 gives
			// target 2. Removing A leaves [B, C], and inserting at 2 yields [B, C, A] with A
			// selected.
			indexTo0 = SelectedIndex + indexTo0;
			//移動先が0件はできない
			if (indexTo0 < 0 || indexTo0 > Items.Count - 1)
				return;

			//内部でオブジェクトを交換する。
			object tmp = SelectedItem;
			Items.RemoveAt(SelectedIndex);
			Items.Insert(indexTo0, tmp);

			//ラベルを更新。		
			this.SelectedIndex = indexTo0;
		}
		/// <summary>指定した位置の要素を選択状態にする</summary>
		public void SelectAt(int dest0)
		{
			// An empty list leaves the index and label untouched and raises no event.
			if (Items.Count == 0)
				return;
			else if (dest0 < 0)
				this.SelectedIndex = 0;
			else if (dest0 > Items.Count - 1)
				this.SelectedIndex = Items.Count - 1;
			else
				this.SelectedIndex = dest0;
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			this.Back();
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			this.Next();
		}

		[DefaultValue((string)null)]
		public override ContextMenuStrip ContextMenuStrip
		{
			// The menu lives on the label. Until one is set, the getter returns the empty
			// menuDummy from InitializeComponent, not null.
			get { return lblSelected.ContextMenuStrip; }
			set { lblSelected.ContextMenuStrip = value; }
		}

		private IContainer components;
		private Label lblSelected;
		private Button btnNext;
		private Button btnBack;
		private ContextMenuStrip menuDummy;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.lblSelected = new Label();
			this.btnNext = new Button();
			this.btnBack = new Button();
			this.menuDummy = new ContextMenuStrip(this.components);
			this.SuspendLayout();
			// 
			// lblSelected
			// 
			this.lblSelected.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.lblSelected.BackColor = Color.White;
			this.lblSelected.BorderStyle = BorderStyle.FixedSingle;
			this.lblSelected.ContextMenuStrip = this.menuDummy;
			this.lblSelected.FlatStyle = FlatStyle.Flat;
			this.lblSelected.Location = new Point(0, 0);
			this.lblSelected.Margin = new Padding(0);
			this.lblSelected.Name = "lblSelected";
			this.lblSelected.Size = new Size(202, 22);
			this.lblSelected.TabIndex = 0;
			this.lblSelected.Text = "label1";
			this.lblSelected.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// btnNext
			// 
			this.btnNext.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.btnNext.BackColor = Color.DodgerBlue;
			this.btnNext.FlatStyle = FlatStyle.Flat;
			this.btnNext.ForeColor = Color.White;
			this.btnNext.Location = new Point(184, 1);
			this.btnNext.Margin = new Padding(0);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new Size(17, 20);
			this.btnNext.TabIndex = 1;
			this.btnNext.Text = ">";
			this.btnNext.UseVisualStyleBackColor = false;
			this.btnNext.Click += new EventHandler(this.btnNext_Click);
			// 
			// btnBack
			// 
			this.btnBack.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.btnBack.BackColor = Color.DodgerBlue;
			this.btnBack.FlatStyle = FlatStyle.Flat;
			this.btnBack.ForeColor = Color.White;
			this.btnBack.Location = new Point(168, 1);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new Size(17, 20);
			this.btnBack.TabIndex = 2;
			this.btnBack.Text = "<";
			this.btnBack.UseVisualStyleBackColor = false;
			this.btnBack.Click += new EventHandler(this.btnBack_Click);
			// 
			// menuDummy
			// 
			this.menuDummy.Name = "menuDummy";
			// 
			// SlideList
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.BackColor = Color.White;
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.lblSelected);
			this.Name = "SlideList";
			this.Size = new Size(202, 22);
			this.ResumeLayout(false);
		}
	}
}
