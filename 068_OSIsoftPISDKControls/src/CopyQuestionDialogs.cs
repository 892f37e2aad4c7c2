using System;
using System.Windows.Forms;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Asked while headings are copied into a set that already uses the heading's level: Yes
	/// replaces the heading on that level, No leaves it, OK gives the copy a new level.
	/// </summary>
	public class HeadingLevelDialog : Form
	{
		private Label message;

		public HeadingLevelDialog()
		{
			message = new Label { Location = new System.Drawing.Point(8, 10), Size = new System.Drawing.Size(EditDialogRows.Width - 16, 48) };
			Controls.Add(message);
			EditDialogRows.AddButtons(this, 64, "Replace", DialogResult.Yes, "Keep", DialogResult.No, "New level", DialogResult.OK, "Cancel", DialogResult.Cancel);
			Text = "Heading Level in Use";
		}

		public int HeadingLevel { get; set; }

		public string SetName { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			message.Text = "Level " + HeadingLevel + " is already used in heading set " + SetName + ".";
			base.OnLoad(e);
		}
	}

	/// <summary>
	/// Asked when an object copied already exists at the target: Yes overwrites it, No skips it,
	/// OK overwrites it and every other one of this copy.
	/// </summary>
	public class FileOpDialog : Form
	{
		private Label message;

		public FileOpDialog()
		{
			message = new Label { Location = new System.Drawing.Point(8, 10), Size = new System.Drawing.Size(EditDialogRows.Width - 16, 48) };
			Controls.Add(message);
			EditDialogRows.AddButtons(this, 64, "Yes", DialogResult.Yes, "No", DialogResult.No, "Yes to all", DialogResult.OK, "Cancel", DialogResult.Cancel);
			Text = "Object Exists";
		}

		public string ObjectName { get; set; }

		public string ObjectType { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			message.Text = ObjectType + " " + ObjectName + " already exists. Overwrite it?";
			base.OnLoad(e);
		}
	}

	/// <summary>
	/// Shown when an object to copy cannot be read from its server: Yes skips it, Cancel stops the
	/// copy.
	/// </summary>
	public class ObjectNotFoundDlg : Form
	{
		private Label message;

		public ObjectNotFoundDlg()
		{
			message = new Label { Location = new System.Drawing.Point(8, 10), Size = new System.Drawing.Size(EditDialogRows.Width - 16, 80) };
			Controls.Add(message);
			EditDialogRows.AddButtons(this, 96, "Skip", DialogResult.Yes, "Cancel", DialogResult.Cancel);
			Text = "Object Not Found";
		}

		public string ErrorMessage { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			message.Text = ErrorMessage;
			base.OnLoad(e);
		}
	}

	/// <summary>
	/// Asks for a date and time (local), such as the effective date of a new module version.
	/// </summary>
	public class DateTimeSelect : Form
	{
		private DateTimePicker picker;

		public DateTimeSelect()
		{
			int top = 10;
			picker = EditDialogRows.AddRow(this, "Date:", new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd-MMM-yyyy HH:mm:ss" }, ref top);
			Button[] buttons = EditDialogRows.AddButtons(this, top + 6, "OK", DialogResult.OK, "Cancel", DialogResult.Cancel);
			buttons[0].Click += delegate { queryDate = picker.Value; };
		}

		/// <summary>The date picked.</summary>
		public DateTime queryDate = DateTime.Now;
	}
}
