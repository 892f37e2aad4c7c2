/*
 * A small form for an alias: its name and the PI point it stands for, given as a "\\server\tag"
 * path that is typed in or picked through the tag search. Before showing the form, the caller sets
 * EditObject to edit an existing alias, or calls setup with a module or its aliases collection to
 * create one. OnLoad fills the boxes from EditObject. The OK handler either adds the alias to that
 * collection or writes the name and point into EditObject.
 */
using System;
using System.Windows.Forms;
using PISDK;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Creates an alias of a module (its name and the tag it stands for, "\\server\tag") or edits
	/// one.
	/// </summary>
	public class AliasEditDlg : Form
	{
		private TextBox nameBox;
		private TextBox sourceBox;
		private object parent;
		private bool readOnly;
		private PIAlias editObject;
		private IModuleDB dbDriver;
		private string[] serverNames;

		public AliasEditDlg()
		{
			int top = 10;
			nameBox = EditDialogRows.AddRow(this, "Name:", new TextBox(), ref top);
			sourceBox = EditDialogRows.AddRow(this, "Data source:", new TextBox(), ref top);
			// The box is narrowed by 30 pixels to make room for the 26-pixel search button, which
			// sits 4 pixels to its right.
			sourceBox.Width -= 30;
			Button search = new Button { Text = "...", Location = new System.Drawing.Point(sourceBox.Right + 4, sourceBox.Top), Size = new System.Drawing.Size(26, sourceBox.Height) };
			search.Click += new EventHandler(searchButton_Click);
			Controls.Add(search);
			Button[] buttons = EditDialogRows.AddButtons(this, top + 6, "OK", DialogResult.OK, "Cancel", DialogResult.Cancel);
			buttons[0].Click += new EventHandler(okButton_Click);
			Text = "Alias";
		}

		/// <summary>The alias edited, or the one created.</summary>
		public PIAlias EditObject
		{
			get { return editObject; }
			set { editObject = value; }
		}

		internal IModuleDB DBDriver
		{
			get { return dbDriver; }
			set { dbDriver = value; }
		}

		/// <summary>The servers the tag search offers.</summary>
		public string[] ServerNames
		{
			get { return serverNames; }
			set { serverNames = value; }
		}

		/// <summary>The module (or its aliases) a new alias goes to, and whether nothing may be written.</summary>
		public void setup(object parent, bool readOnly)
		{
			// When EditObject is null, parent must be a PIModule or its PIAliases collection;
			// anything else fails in the OK handler and is shown as a message.
			this.parent = parent;
			this.readOnly = readOnly;
		}

		protected override void OnLoad(EventArgs e)
		{
			if (editObject != null)
			{
				Text = "Alias " + editObject.Name;
				nameBox.Text = editObject.Name;
				try
				{
					// If the alias's data source can't be read, the box stays empty and loading
					// continues.
					sourceBox.Text = "\\\\" + editObject.DataSource.Server.Name + "\\" + editObject.DataSource.Name;
				}
				catch (Exception) { }
			}
			else
				Text = "New Alias";
			// In read-only mode both boxes are locked and the search and OK handlers return at
			// once; OK still closes the form but writes nothing.
			nameBox.ReadOnly = sourceBox.ReadOnly = readOnly;
			base.OnLoad(e);
		}

		private void searchButton_Click(object sender, EventArgs e)
		{
			if (readOnly)
				return;
			try
			{
				// A null server list is replaced by an empty array. A cancelled or empty search
				// leaves the box as it was.
				PointList points = new TagSearch().showTagSearch(serverNames ?? new string[0], SearchOptions.SingleSelect);
				if (points != null && points.Count > 0)
					sourceBox.Text = "\\\\" + points[1].Server.Name + "\\" + points[1].Name;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text);
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (readOnly)
				return;
			try
			{
				// The point is resolved before anything is created or changed, so a path that
				// can't be resolved throws and leaves the alias untouched.
				PIPoint source = new PISDKClass().GetPoint(sourceBox.Text);
				if (editObject == null)
				{
					PIAliases aliases = parent is PIModule ? ((PIModule)parent).PIAliases : (PIAliases)parent;
					editObject = aliases.Add(nameBox.Text, source);
				}
				else
				{
					// The name is assigned only when it differs, so an unchanged name causes no
					// rename.
					if (editObject.Name != nameBox.Text)
						editObject.Name = nameBox.Text;
					editObject.DataSource = source;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text);
				// Resetting DialogResult to None after an error keeps the form open so the user
				// can correct the input.
				DialogResult = DialogResult.None;
			}
		}
	}
}
