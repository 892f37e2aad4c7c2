/*
 * Shows lines of text in a read-only, non-wrapping, multi-line text box above a close button.
 * Setting List replaces the backing list and pushes its lines into the box in one step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
    /// <summary>Dialog that lists lines of text (for example the errors of an operation) that can be copied.</summary>
    public class StringListDialog : AFDialogForm
    {
        private readonly TextBox txtList;
        private readonly Button btnClose;
        private List<string> mList = new List<string>();

        public StringListDialog()
        {
            SuspendLayout();
            txtList = new TextBox { Name = "txtList", Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
            // DialogResult Cancel together with CancelButton below lets both the button and the
            // Escape key close the dialog.
            btnClose = new Button { Name = "btnClose", Text = Properties.Resources.BTN_Close, DialogResult = DialogResult.Cancel };
            // RightToLeft flow keeps the close button at the right edge of the bottom strip.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(3) };
            buttons.Controls.Add(btnClose);
            // The Fill control is added before the Bottom-docked panel; WinForms docks in reverse
            // z-order, so the panel takes its strip first and the text box fills the rest.
            Controls.Add(txtList);
            Controls.Add(buttons);
            CancelButton = btnClose;
            ClientSize = new Size(520, 300);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "StringListDialog";
            ResumeLayout(false);
        }

        /// <summary>The lines shown.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> List
        {
            get { return mList; }
            set
            {
                // A null value is replaced by an empty list, so the getter never returns null.
                mList = value ?? new List<string>();
                // The box receives an array copy, so later edits to the list are not shown until
                // List is set again.
                txtList.Lines = mList.ToArray();
                // Puts the caret at the start with nothing selected, so the text is not shown
                // highlighted.
                txtList.Select(0, 0);
            }
        }
    }
}
