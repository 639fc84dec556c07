/*
 * Edits a list of mask strings in a single-column list view with in-place label editing. MaskItems
 * loads and reads the list as plain text. Add inserts an empty row and starts editing it, flagged
 * by m_isNewItem so that cancelling removes the row. AfterLabelEdit rejects blank, duplicate or
 * restricted-character masks by showing a tooltip and restarting the edit. The column is resized
 * to the list's inner width when rows are added or removed, using a window-style check to allow
 * for a vertical scroll bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Dialogs
{
	public partial class EditFilter : BaseDialog
	{
		/// <summary>
		/// GetWindowLong with GWL_STYLE returns the window style bits, and the WS_VSCROLL and
		/// WS_HSCROLL bits show whether a scroll bar is present.
		/// </summary>
		[DllImport("user32", CharSet = CharSet.Auto)]
		private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
		/// <summary>
		/// A mask containing any of these strings is rejected in AfterLabelEdit.
		/// </summary>
		private readonly string[] invalidCharacters = new[] { @"\", "|", "*", "?", "<", ">", ":"};
		private const int WS_HSCROLL = 0x00100000;
		private const int WS_VSCROLL = 0x00200000;
		private const int GWL_STYLE = (-16);

		private IContainer components;
		private ListView listView;
		private Button btnAdd;
		private Button btnEdit;
		private ColumnHeader columnHeader;
		private Button btnRemove;
		private Label lblDescription;
		private ToolTip toolTip;

		public string Description
		{
			get { return lblDescription.Text; }
			set { lblDescription.Text = value; }
		}

		/// <summary>
		/// The getter builds a new list from the item texts on each call, so changing the returned
		/// list leaves the view unchanged; assigning null clears the list.
		/// </summary>
		public List<string> MaskItems
		{
			get
			{
				var res = new List<string>();
				foreach (ListViewItem item in listView.Items)
				{
					res.Add(item.Text);
				}
				return res;
			}
			set
			{
				var maskItems = value ?? new List<string>();

				listView.Items.Clear();
				foreach (var maskItem in maskItems)
				{
					listView.Items.Add(maskItem);
				}
			}
		}
		/// <summary>
		/// True while a row created by Add is in its first edit; AfterLabelEdit deletes that row if
		/// the edit is cancelled.
		/// </summary>
		private bool m_isNewItem;

		public EditFilter()
		{
			InitializeComponent();
			ResizeColumns();
        }

        internal static bool IsVerticalScrollBarVisible(Control control)
        { 
			// Without a handle there is no window to query, so the scroll bar is treated as
			// absent.
			if(!control.IsHandleCreated)
			{
				return false;
			}

			var style = GetWindowLong(control.Handle, GWL_STYLE); 
			return ((style & WS_VSCROLL) != 0); 
		}

        internal static bool IsHorisontalScrollBarVisible(Control control)
        { 
			if(!control.IsHandleCreated)
			{
				return false;
			}

			var style = GetWindowLong(control.Handle, GWL_STYLE); 
			return ((style & WS_HSCROLL) != 0); 
		}

		private void ResizeColumns()
		{
			// Column width is the list width minus both 3D borders, minus the scroll bar when one
			// is shown. Example: width 300, border 2 and bar 17 give 300 - 4 - 17 = 279.
			columnHeader.Width = listView.Width - SystemInformation.Border3DSize.Width * 2  - (IsVerticalScrollBarVisible(listView) ? SystemInformation.VerticalScrollBarWidth : 0);
		}

		private void ShowToolTip(string content, int itemIndex)
		{
			// The item position is in list client coordinates. It is moved 10 pixels right and one
			// row down, then offset by the list's location, the caption height and two border
			// heights, to place the tip below the item relative to the dialog for 5 seconds.
			Point point = listView.Items[itemIndex].Position;
			point = Point.Add(point, new Size(10, listView.Items[itemIndex].Bounds.Height));
			point = Point.Add(point, new Size(listView.Location.X, listView.Location.Y));
			point = Point.Add(point, new Size(0, SystemInformation.CaptionHeight));
			point = Point.Add(point, new Size(0, SystemInformation.Border3DSize.Height * 2));
			toolTip.Show(content, this, point.X, point.Y, 5000);
		}

		private void EditItem(ListViewItem item)
		{
			if (item == null)
				return;

			m_isNewItem = false;
			item.BeginEdit();
		}

		private void RemoveItem()
		{
			if (listView.SelectedItems.Count <= 0)
				return;

			// After removal, selection goes to the row that took the removed row's index, else to
			// the row before it, else to the first row. Example: removing index 2 of 3 rows leaves
			// 2 rows, so index 1 is selected.
			int itemIndex = listView.SelectedItems[0].Index;
			listView.SelectedItems[0].Remove();
			if (listView.Items.Count > itemIndex)
			{
				listView.Items[itemIndex].Selected = true;
			}
			else if (listView.Items.Count > itemIndex - 1 && listView.Items.Count > 0)
			{
				listView.Items[itemIndex - 1].Selected = true;
			}
			else if (listView.Items.Count > 0)
			{
				listView.Items[0].Selected = true;
			}

			ResizeColumns();
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			// The row is added empty and flagged as new before editing starts, so a cancel can
			// remove it.
			var item = listView.Items.Add(string.Empty);
			m_isNewItem = true;
			ResizeColumns();
			item.BeginEdit();
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			if (listView.SelectedItems.Count <= 0)
				return;

			this.EditItem(listView.SelectedItems[0]);
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			this.RemoveItem();
		}

        private void listView_DoubleClick(object sender, EventArgs e)
        {
            var mousePoint = MousePosition;
            // The screen mouse position is converted to list coordinates to find the row under the
            // cursor; a double-click on empty space gives null, which EditItem ignores.
            var p = new Point(mousePoint.X, MousePosition.Y);
            p = listView.PointToClient(p);
            var itemAtPoint = listView.GetItemAt(p.X, p.Y);
            this.EditItem(itemAtPoint);
        }

		private void listView_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			// A null label means the edit was cancelled: a new row is removed, an existing row is
			// kept.
			if (e.Label == null)
			{
				if (m_isNewItem == false)
				{
					listView_SelectedIndexChanged(null, null);
					return;
				}

				listView.Items[e.Item].Remove();
				m_isNewItem = false;

				ResizeColumns();
				listView_SelectedIndexChanged(null, null);
				return;
			}

			if (e.Label.Trim().Length <= 0)
			{
				ShowToolTip(Resources.strMaskCannotBeEmpty, e.Item);
				// Cancelling and calling BeginEdit again keeps the user on the same row until the
				// text is accepted or the edit is cancelled; m_isNewItem stays set, so a later
				// cancel still removes a new row.
				e.CancelEdit = true;
				listView.Items[e.Item].BeginEdit();
				return;
			}

			foreach (var invalidCharacter in invalidCharacters)
			{
				if (e.Label.Contains(invalidCharacter))
				{
					ShowToolTip(Resources.strMaskCannotBeEmpty, e.Item);
					e.CancelEdit = true;
					listView.Items[e.Item].BeginEdit();
					return;
				}
			}

			foreach (ListViewItem item in listView.Items)
			{
				// The comparison is case-sensitive and skips the row being edited.
				if (item.Index != e.Item && item.Text.Equals(e.Label))
				{
					ShowToolTip(Resources.strMaskIsAlreadyExist, e.Item);
					e.CancelEdit = true;
					listView.Items[e.Item].BeginEdit();
					return;
				}
			}

			m_isNewItem = false;
			listView_SelectedIndexChanged(null, null);
		}

		private void listView_BeforeLabelEdit(object sender, LabelEditEventArgs e)
		{
			// Edit and Remove stay disabled while a label is edited; AfterLabelEdit turns them
			// back on through SelectedIndexChanged when an edit is accepted or cancelled.
			btnEdit.Enabled = btnRemove.Enabled = false;
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnEdit.Enabled = btnRemove.Enabled = (listView.SelectedItems.Count > 0);
		}

		private void listView_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete removes the selected row and F2 edits it, the same as the buttons.
			if (e.KeyCode == Keys.Delete)
			{
				this.RemoveItem();
				e.Handled = true;
				return;
			}

			if (e.KeyCode == Keys.F2)
			{
				if (listView.SelectedItems.Count <= 0)
					return;

				this.EditItem(listView.SelectedItems[0]);
				e.Handled = true;
				return;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(EditFilter));
			listView = new ListView();
			columnHeader = new ColumnHeader();
			btnAdd = new Button();
			btnEdit = new Button();
			btnRemove = new Button();
			lblDescription = new Label();
			toolTip = new ToolTip(components);
			ButtonsPanel.SuspendLayout();
			SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(btnCancel, "btnCancel");
			// 
			// btnOK
			// 
			resources.ApplyResources(btnOK, "btnOK");
			// 
			// bottomLine
			// 
			resources.ApplyResources(bottomLine, "bottomLine");
			// 
			// listView
			// 
			resources.ApplyResources(listView, "listView");
			listView.Columns.AddRange(new ColumnHeader[] { columnHeader });
			listView.FullRowSelect = true;
			listView.GridLines = true;
			listView.HeaderStyle = ColumnHeaderStyle.None;
			listView.HideSelection = false;
			listView.LabelEdit = true;
			listView.MultiSelect = false;
			listView.Name = "listView";
			listView.ShowItemToolTips = true;
			listView.UseCompatibleStateImageBehavior = false;
			listView.View = View.Details;
			listView.AfterLabelEdit += new LabelEditEventHandler(listView_AfterLabelEdit);
			listView.SelectedIndexChanged += new EventHandler(listView_SelectedIndexChanged);
			listView.DoubleClick += new EventHandler(listView_DoubleClick);
			listView.BeforeLabelEdit += new LabelEditEventHandler(listView_BeforeLabelEdit);
			listView.KeyDown += new KeyEventHandler(listView_KeyDown);
			// 
			// columnHeader
			// 
			resources.ApplyResources(columnHeader, "columnHeader");
			// 
			// btnAdd
			// 
			resources.ApplyResources(btnAdd, "btnAdd");
			btnAdd.Name = "btnAdd";
			btnAdd.UseVisualStyleBackColor = true;
			btnAdd.Click += new EventHandler(btnAdd_Click);
			// 
			// btnEdit
			// 
			resources.ApplyResources(btnEdit, "btnEdit");
			btnEdit.Name = "btnEdit";
			btnEdit.UseVisualStyleBackColor = true;
			btnEdit.Click += new EventHandler(btnEdit_Click);
			// 
			// btnRemove
			// 
			resources.ApplyResources(btnRemove, "btnRemove");
			btnRemove.Name = "btnRemove";
			btnRemove.UseVisualStyleBackColor = true;
			btnRemove.Click += new EventHandler(btnRemove_Click);
			// 
			// lblDescription
			// 
			resources.ApplyResources(lblDescription, "lblDescription");
			lblDescription.Name = "lblDescription";
			// 
			// toolTip
			// 
			toolTip.AutoPopDelay = 5000;
			toolTip.InitialDelay = 0;
			toolTip.ReshowDelay = 0;
			// 
			// EditFilter
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(lblDescription);
			Controls.Add(btnRemove);
			Controls.Add(btnEdit);
			Controls.Add(listView);
			Controls.Add(btnAdd);
			Name = "EditFilter";
			Controls.SetChildIndex(ButtonsPanel, 0);
			Controls.SetChildIndex(btnAdd, 0);
			Controls.SetChildIndex(listView, 0);
			Controls.SetChildIndex(btnEdit, 0);
			Controls.SetChildIndex(btnRemove, 0);
			Controls.SetChildIndex(lblDescription, 0);
			ButtonsPanel.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
