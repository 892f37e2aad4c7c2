/*
 * Edits one heading set. OnLoad fills the name, the description and a list of its headings from
 * HeadingSet, which must be set before the form is shown. Add and Edit open a HeadingEditDlg that
 * writes its changes itself, and Delete removes a heading at once. Each success sets
 * headingsChanged and rebuilds the list from the set. OK writes only the name and description, so
 * heading changes stay even after Cancel. On close, the tree given through setInstanceData is
 * refreshed if any heading changed.
 */
using System;
using System.Windows.Forms;
using PISDK;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Edits a heading set: its name and description, and its headings (added, edited and removed
	/// through the heading dialog). The tree is refreshed when headings changed.
	/// </summary>
	public class HeadingSetEditor : Form
	{
		private TextBox nameBox;
		private TextBox descBox;
		private ListView headingList;
		private Button addButton;
		private Button editButton;
		private Button deleteButton;
		private PIHeadingSet headingSet;
		private bool viewOnlyMode;
		private bool headingsChanged;
		private TreeInstanceData treeInstance;

		public HeadingSetEditor()
		{
			int top = 10;
			nameBox = EditDialogRows.AddRow(this, "Name:", new TextBox(), ref top);
			descBox = EditDialogRows.AddRow(this, "Description:", new TextBox(), ref top);
			// The list spans the form width less 8 pixels on each side and is 140 high. top then
			// moves down 146, so the row of buttons sits 6 pixels below the list.
			headingList = new ListView { View = View.Details, FullRowSelect = true, MultiSelect = false, Location = new System.Drawing.Point(8, top), Size = new System.Drawing.Size(EditDialogRows.Width - 16, 140) };
			headingList.Columns.Add("Heading", 120);
			headingList.Columns.Add("Level", 50);
			headingList.Columns.Add("Description", 180);
			Controls.Add(headingList);
			top += 146;
			// The 80-pixel buttons start every 86 pixels (8, 94, 180), leaving 6-pixel gaps.
			addButton = new Button { Text = "Add...", Location = new System.Drawing.Point(8, top), Size = new System.Drawing.Size(80, 24) };
			editButton = new Button { Text = "Edit...", Location = new System.Drawing.Point(94, top), Size = new System.Drawing.Size(80, 24) };
			deleteButton = new Button { Text = "Delete", Location = new System.Drawing.Point(180, top), Size = new System.Drawing.Size(80, 24) };
			addButton.Click += new EventHandler(addButton_Click);
			editButton.Click += new EventHandler(editButton_Click);
			deleteButton.Click += new EventHandler(deleteButton_Click);
			Controls.AddRange(new Control[] { addButton, editButton, deleteButton });
			// OK and Cancel go 34 pixels below the row: the row's 24-pixel height plus a 10-pixel
			// gap.
			Button[] buttons = EditDialogRows.AddButtons(this, top + 34, "OK", DialogResult.OK, "Cancel", DialogResult.Cancel);
			buttons[0].Click += new EventHandler(okButton_Click);
			Text = "Heading Set";
		}

		public PIHeadingSet HeadingSet
		{
			get { return headingSet; }
			set { headingSet = value; }
		}

		public bool ViewOnlyMode
		{
			get { return viewOnlyMode; }
			set { viewOnlyMode = value; }
		}

		internal void setInstanceData(TreeInstanceData instData)
		{
			treeInstance = instData;
		}

		protected override void OnLoad(EventArgs e)
		{
			Text = "Heading Set " + headingSet.Name;
			nameBox.Text = headingSet.Name;
			descBox.Text = headingSet.Description;
			nameBox.ReadOnly = descBox.ReadOnly = viewOnlyMode;
			// In view-only mode the add, edit and delete buttons are disabled, so no heading can
			// be changed from this form.
			addButton.Enabled = editButton.Enabled = deleteButton.Enabled = !viewOnlyMode;
			fillHeadings();
			base.OnLoad(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			// The refresh runs whatever the dialog result, because added, edited or deleted
			// headings were already written when their action succeeded.
			if (headingsChanged && treeInstance != null)
				treeInstance.getDBDriver().refreshTree();
			base.OnClosed(e);
		}

		private void fillHeadings()
		{
			// The list is always rebuilt from the heading set itself, in the order the collection
			// returns its headings.
			headingList.Items.Clear();
			foreach (PIHeading heading in headingSet.PIHeadings)
				headingList.Items.Add(new ListViewItem(new string[] { heading.Name, heading.Level.ToString(), heading.Description }));
		}

		private void addButton_Click(object sender, EventArgs e)
		{
			HeadingEditDlg dlg = new HeadingEditDlg();
			dlg.EditParent = headingSet;
			if (DialogResult.OK == dlg.ShowDialog(this))
			{
				headingsChanged = true;
				fillHeadings();
			}
		}

		private void editButton_Click(object sender, EventArgs e)
		{
			if (headingList.SelectedItems.Count == 0)
				return;
			HeadingEditDlg dlg = new HeadingEditDlg();
			// The heading is looked up by the text of the selected row's first column, which is
			// its name.
			dlg.EditHeading = headingSet.PIHeadings[headingList.SelectedItems[0].Text];
			if (DialogResult.OK == dlg.ShowDialog(this))
			{
				headingsChanged = true;
				fillHeadings();
			}
		}

		private void deleteButton_Click(object sender, EventArgs e)
		{
			if (headingList.SelectedItems.Count == 0)
				return;
			try
			{
				// Removes the heading by name without asking for confirmation; on failure the
				// message is shown and the list is left as it was.
				headingSet.PIHeadings.Remove(headingList.SelectedItems[0].Text);
				headingsChanged = true;
				fillHeadings();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text);
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (viewOnlyMode)
				return;
			try
			{
				// The name is set only when it differs; an error resets DialogResult so the form
				// stays open.
				if (headingSet.Name != nameBox.Text)
					headingSet.Name = nameBox.Text;
				headingSet.Description = descBox.Text;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text);
				DialogResult = DialogResult.None;
			}
		}
	}
}
