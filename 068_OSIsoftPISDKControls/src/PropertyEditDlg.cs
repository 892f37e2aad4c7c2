using System;
using System.Windows.Forms;
using PISDK;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Creates a property under a parent (a property or a property collection) or edits one,
	/// through the property editor control it holds.
	/// </summary>
	public class PropertyEditDlg : Form
	{
		private PropertyEdit propertyEdit;

		public PropertyEditDlg()
		{
			propertyEdit = new PropertyEdit();
			propertyEdit.Location = new System.Drawing.Point(4, 4);
			Controls.Add(propertyEdit);
			int top = propertyEdit.Bottom + 6;
			Button[] buttons = EditDialogRows.AddButtons(this, top, "OK", DialogResult.None, "Cancel", DialogResult.Cancel);
			buttons[0].Click += delegate { exitWithResult(DialogResult.OK); };
			ClientSize = new System.Drawing.Size(Math.Max(ClientSize.Width, propertyEdit.Right + 4), ClientSize.Height);
			Text = "Property";
		}

		/// <summary>The property edited, or the one created.</summary>
		public PIProperty EditObject
		{
			get { return propertyEdit.EditObject; }
			set { propertyEdit.EditObject = value; }
		}

		/// <summary>The parent a new property goes to (null to edit EditObject) and whether nothing may be written.</summary>
		public void setup(object parent, bool viewOnly)
		{
			propertyEdit.setup(parent, viewOnly);
		}

		/// <summary>
		/// Closes the dialog; OK first stores the edits, and stays open when they do not convert or
		/// are refused.
		/// </summary>
		public void exitWithResult(DialogResult result)
		{
			if (result == DialogResult.OK)
			{
				int rc = propertyEdit.acceptChanges();
				if (rc != 0 && rc != 1)
					return;
			}
			DialogResult = result;
			Close();
		}
	}
}
