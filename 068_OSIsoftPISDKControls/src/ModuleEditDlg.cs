using System;
using System.Windows.Forms;
using PISDK;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Creates a module under a parent (a module or the module database) or edits one: its name,
	/// description, PI unit mark and heading.
	/// </summary>
	public class ModuleEditDlg : Form
	{
		private TextBox nameBox;
		private TextBox descBox;
		private CheckBox unitBox;
		private ComboBox headingBox;
		private object parent;
		private PIHeadingSets headingSets;
		private bool readOnly;
		private PIModule newNode;

		public ModuleEditDlg()
		{
			int top = 10;
			nameBox = EditDialogRows.AddRow(this, "Name:", new TextBox(), ref top);
			descBox = EditDialogRows.AddRow(this, "Description:", new TextBox(), ref top);
			headingBox = EditDialogRows.AddRow(this, "Heading:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, ref top);
			unitBox = EditDialogRows.AddRow(this, "", new CheckBox { Text = "PI Unit" }, ref top);
			Button[] buttons = EditDialogRows.AddButtons(this, top + 6, "OK", DialogResult.OK, "Cancel", DialogResult.Cancel);
			buttons[0].Click += new EventHandler(okButton_Click);
			Text = "Module";
		}

		/// <summary>The module edited, or the one created (null before).</summary>
		public PIModule NewNode
		{
			get { return newNode; }
			set { newNode = value; }
		}

		/// <summary>
		/// The parent a new module is created under (a PIModule or PIModuleDB), the heading sets
		/// offered, whether nothing may be written, and whether a new module is a PI unit.
		/// </summary>
		public void setParentNode(object parent, PIHeadingSets headingSets, bool readOnly, bool isPIUnit)
		{
			this.parent = parent;
			this.headingSets = headingSets;
			this.readOnly = readOnly;
			unitBox.Checked = isPIUnit;
		}

		protected override void OnLoad(EventArgs e)
		{
			headingBox.Items.Add("");
			try
			{
				if (headingSets != null)
				{
					foreach (PIHeadingSet set in headingSets)
						foreach (PIHeading heading in set.PIHeadings)
							headingBox.Items.Add(set.Name + "\\" + heading.Name);
				}
			}
			catch (Exception) { }
			headingBox.SelectedIndex = 0;
			if (newNode != null)
			{
				Text = "Module " + newNode.Name;
				nameBox.Text = newNode.Name;
				descBox.Text = newNode.Description;
				unitBox.Checked = newNode.IsPIUnit;
				try
				{
					if (newNode.PIHeading != null)
						headingBox.SelectedItem = newNode.PIHeading.PIHeadingSet.Name + "\\" + newNode.PIHeading.Name;
				}
				catch (Exception) { }
			}
			else
				Text = unitBox.Checked ? "New PI Unit" : "New Module";
			nameBox.ReadOnly = descBox.ReadOnly = readOnly;
			unitBox.Enabled = headingBox.Enabled = !readOnly;
			base.OnLoad(e);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (readOnly)
				return;
			try
			{
				if (newNode == null)
				{
					PIModules modules = parent is PIModule ? ((PIModule)parent).PIModules : ((PIModuleDB)parent).PIModules;
					newNode = modules.Add(nameBox.Text);
				}
				else if (newNode.Name != nameBox.Text)
					newNode.Name = nameBox.Text;
				newNode.Description = descBox.Text;
				newNode.IsPIUnit = unitBox.Checked;
				string heading = (string)headingBox.SelectedItem;
				if (!String.IsNullOrEmpty(heading))
				{
					string[] parts = heading.Split('\\');
					newNode.SetPIHeading(headingSets[parts[0]].PIHeadings[parts[1]]);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text);
				DialogResult = DialogResult.None;
			}
		}
	}
}
