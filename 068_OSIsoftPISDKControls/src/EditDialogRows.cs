using System;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Lays out the plain edit dialogs of the module-database tree: labelled rows from the top and
	/// a row of buttons below them, each button closing the dialog with its result.
	/// </summary>
	internal static class EditDialogRows
	{
		internal const int Width = 380;

		internal static T AddRow<T>(Form form, string label, T control, ref int top) where T : Control
		{
			form.Controls.Add(new Label { Text = label, Location = new Point(8, top + 3), Size = new Size(100, 20) });
			control.Location = new Point(112, top);
			control.Width = Width - 124;
			form.Controls.Add(control);
			top += Math.Max(26, control.Height + 6);
			return control;
		}

		internal static Button[] AddButtons(Form form, int top, params object[] textsAndResults)
		{
			Button[] buttons = new Button[textsAndResults.Length / 2];
			int left = Width - 8 - buttons.Length * 86;
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i] = new Button { Text = (string)textsAndResults[2 * i], DialogResult = (DialogResult)textsAndResults[2 * i + 1], Location = new Point(left + i * 86, top), Size = new Size(80, 24) };
				form.Controls.Add(buttons[i]);
			}
			form.ClientSize = new Size(Width, top + 34);
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MaximizeBox = form.MinimizeBox = false;
			form.StartPosition = FormStartPosition.CenterParent;
			if (buttons.Length > 0)
				form.AcceptButton = buttons[0];
			if (buttons.Length > 1)
				form.CancelButton = buttons[buttons.Length - 1];
			return buttons;
		}
	}
}
