/*
 * Builds a task-dialog look-alike from an ordinary WinForms form each time Show runs. The
 * instruction and icon sit at the top, custom buttons are stacked below them, and the common
 * buttons share one row placed from the right. Every button's click stores its ID in the form's
 * Tag and closes the form; Show then reads the Tag. The properties are read only while the form is
 * built, so they must be set before calling Show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OSISoft.PISDKDiagnostics
{
    /// <summary>
    /// A task dialog (main instruction, icon, command buttons or links, common buttons) shown as a
    /// WinForms form. Show returns the ID of the button chosen: a custom button's own ID, or for the
    /// common buttons the dialog result IDs (OK 1, Cancel 2, Retry 4, Yes 6, No 7, Close 8);
    /// closing the window counts as Cancel.
    /// </summary>
    public class TaskDialog
    {
        /// <summary>
        /// The same value is Cancel's ID in CommonButtonId and the result when the form closes
        /// without a button.
        /// </summary>
        private const int IDCANCEL = 2;

        public string WindowTitle { get; set; }
        public string MainInstruction { get; set; }
        public TaskDialogIcon MainIcon { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; }
        public TaskDialogButton[] Buttons { get; set; }
        public bool UseCommandLinks { get; set; }
        public int DefaultButton { get; set; }
        public bool PositionRelativeToWindow { get; set; }

        /// <summary>Clears every setting.</summary>
        public void Reset()
        {
            WindowTitle = MainInstruction = null;
            MainIcon = TaskDialogIcon.None;
            CommonButtons = TaskDialogCommonButtons.None;
            Buttons = null;
            UseCommandLinks = PositionRelativeToWindow = false;
            DefaultButton = 0;
        }

        public int Show(IWin32Window owner)
        {
            bool verificationFlagChecked;
            // The verification flag is discarded here; the private overload always sets it to
            // false.
            return Show(owner, out verificationFlagChecked);
        }

        public int Show(IntPtr hwndOwner, out bool verificationFlagChecked)
        {
            // Control.FromHandle gives null for a handle that is not a WinForms control, and the
            // dialog is then centred on the screen.
            return Show(Control.FromHandle(hwndOwner), out verificationFlagChecked);
        }

        private int Show(IWin32Window owner, out bool verificationFlagChecked)
        {
            // No verification check box is built, so the flag is always false.
            verificationFlagChecked = false;
            using (Form form = new Form())
            {
                form.Text = WindowTitle ?? Application.ProductName;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = form.MinimizeBox = false;
                form.ShowInTaskbar = false;
                // The form is centred on its parent only when that is asked for and an owner
                // exists.
                form.StartPosition = PositionRelativeToWindow && owner != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
                int top = 12;
                Icon icon = Icon();
                if (icon != null)
                {
                    form.Controls.Add(new PictureBox { Image = icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(12, top) });
                }
                // The instruction always starts at x 56, beside the icon's place, even when there
                // is no icon.
                Label instruction = new Label { Text = MainInstruction ?? "", Location = new Point(56, top), Size = new Size(340, 40) };
                instruction.Font = new Font(form.Font.FontFamily, form.Font.Size * 1.2f, FontStyle.Bold);
                form.Controls.Add(instruction);
                top += 48;
                // A null button array is treated as empty.
                foreach (TaskDialogButton custom in Buttons ?? new TaskDialogButton[0])
                {
                    string text = custom.ButtonText ?? "";
                    Button button = new Button { Text = text, TextAlign = ContentAlignment.MiddleLeft };
                    // For command links the height grows with the line count: "Run\nNow" has 2
                    // lines, giving 17 × 2 + 10 = 44. Plain buttons are 23 high.
                    button.SetBounds(56, top, 340, UseCommandLinks ? 17 * text.Split('\n').Length + 10 : 23);
                    // Each button sits 6 pixels below the one before it.
                    top = button.Bottom + 6;
                    Add(form, button, custom.ButtonId);
                }
                // The common buttons are placed leftward from x 402 in steps of 81. Close is
                // placed first, at 321, so it is rightmost; Ok, placed last, ends up leftmost.
                int left = 402;
                top += 6;
                foreach (TaskDialogCommonButtons common in new[] { TaskDialogCommonButtons.Close, TaskDialogCommonButtons.Cancel, TaskDialogCommonButtons.Retry,
                    TaskDialogCommonButtons.No, TaskDialogCommonButtons.Yes, TaskDialogCommonButtons.Ok })
                {
                    // Only the buttons whose flags are set in CommonButtons are created.
                    if ((CommonButtons & common) == 0)
                        continue;
                    left -= 81;
                    Button button = new Button { Text = common.ToString() };
                    button.SetBounds(left, top, 75, 23);
                    Add(form, button, CommonButtonId(common));
                }
                // The client height covers the last row: its top, plus 23 for the button, plus 12
                // of margin.
                form.ClientSize = new Size(408, top + 35);
                form.ShowDialog(owner);
                // Closing with the window's close box sets no Tag, so the result is IDCANCEL.
                return form.Tag is int ? (int)form.Tag : IDCANCEL;
            }
        }

        /// <summary>A button that closes the form with its ID as the result.</summary>
        private void Add(Form form, Button button, int id)
        {
            // The delegate captures id, so each button reports its own value.
            button.Click += delegate { form.Tag = id; form.Close(); };
            // Custom buttons are added before common ones, so when both carry the DefaultButton
            // ID, the common button ends up as AcceptButton.
            if (id == DefaultButton)
                form.AcceptButton = button;
            // Any button with ID 2, custom or common, becomes the CancelButton and answers Escape.
            if (id == IDCANCEL)
                form.CancelButton = button;
            form.Controls.Add(button);
        }

        /// <summary>
        /// None and any value not listed give no icon.
        /// </summary>
        private Icon Icon()
        {
            switch (MainIcon)
            {
                case TaskDialogIcon.Warning:
                    return SystemIcons.Warning;
                case TaskDialogIcon.Error:
                    return SystemIcons.Error;
                case TaskDialogIcon.Information:
                    return SystemIcons.Information;
                case TaskDialogIcon.Shield:
                    return SystemIcons.Shield;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Close and any other value map to 8.
        /// </summary>
        private static int CommonButtonId(TaskDialogCommonButtons button)
        {
            switch (button)
            {
                case TaskDialogCommonButtons.Ok:
                    return 1;
                case TaskDialogCommonButtons.Cancel:
                    return IDCANCEL;
                case TaskDialogCommonButtons.Retry:
                    return 4;
                case TaskDialogCommonButtons.Yes:
                    return 6;
                case TaskDialogCommonButtons.No:
                    return 7;
                default:
                    return 8;
            }
        }
    }

    /// <summary>The dialog as shown, given to a TaskDialogCallback.</summary>
    public class ActiveTaskDialog
    {
    }

    /// <summary>What a TaskDialogCallback is told of.</summary>
    public class TaskDialogNotificationArgs
    {
        public TaskDialogNotification Notification { get; set; }
        /// <summary>
        /// Zero unless the notification concerns a button.
        /// </summary>
        public int ButtonId { get; set; }
    }
}
