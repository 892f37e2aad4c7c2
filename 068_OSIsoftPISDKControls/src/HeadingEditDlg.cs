/*
 * A form that shows a heading's name, description and level and writes them back on OK. With
 * EditHeading set, it edits that heading; otherwise it adds a new one to EditParent, which must
 * then be set. ViewOnly locks every field and makes OK close the form without writing.
 */
using System;
using System.Windows.Forms;
using PISDK;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Creates a heading in a heading set or edits one: its name, description and level.
	/// </summary>
	public class HeadingEditDlg : Form
	{
		private TextBox nameBox;
		private TextBox descBox;
		private NumericUpDown levelBox;
		private PIHeading editHeading;
		private PIHeadingSet editParent;
		private bool viewOnly;

		public HeadingEditDlg()
		{
			int top = 10;
			nameBox = EditDialogRows.AddRow(this, "Name:", new TextBox(), ref top);
			descBox = EditDialogRows.AddRow(this, "Description:", new TextBox(), ref top);
			// The level box allows 0 to 1000, with the default minimum of 0; a stored level
			// outside that range makes the assignment in OnLoad throw.
			levelBox = EditDialogRows.AddRow(this, "Level:", new NumericUpDown { Maximum = 1000 }, ref top);
			Button[] buttons = EditDialogRows.AddButtons(this, top + 6, "OK", DialogResult.OK, "Cancel", DialogResult.Cancel);
			buttons[0].Click += new EventHandler(okButton_Click);
			Text = "Heading";
		}

		/// <summary>The heading edited, or the one created.</summary>
		public PIHeading EditHeading
		{
			get { return editHeading; }
			set { editHeading = value; }
		}

		/// <summary>The heading set a new heading goes to.</summary>
		public PIHeadingSet EditParent
		{
			get { return editParent; }
			set { editParent = value; }
		}

		public bool ViewOnly
		{
			get { return viewOnly; }
			set { viewOnly = value; }
		}

		protected override void OnLoad(EventArgs e)
		{
			if (editHeading != null)
			{
				Text = "Heading " + editHeading.Name;
				nameBox.Text = editHeading.Name;
				descBox.Text = editHeading.Description;
				levelBox.Value = editHeading.Level;
			}
			else
				Text = "New Heading";
			nameBox.ReadOnly = descBox.ReadOnly = viewOnly;
			levelBox.Enabled = !viewOnly;
			base.OnLoad(e);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (viewOnly)
				return;
			try
			{
				// A new heading is added with all three values in one call. The created heading
				// replaces the null EditHeading, so the caller can read it after the form closes.
				if (editHeading == null)
					editHeading = editParent.PIHeadings.Add(nameBox.Text, descBox.Text, (int)levelBox.Value);
				else
				{
					// The name is set only when it changed; the description and level are always
					// written.
					if (editHeading.Name != nameBox.Text)
						editHeading.Name = nameBox.Text;
					editHeading.Description = descBox.Text;
					editHeading.Level = (int)levelBox.Value;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text);
				// Any failure is shown, and DialogResult is reset to None so the form stays open
				// with the user's input.
				DialogResult = DialogResult.None;
			}
		}
	}
}
