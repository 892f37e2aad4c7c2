/*
 * A dialog built entirely in code: a label and a page row (number field and "/ last"), a count
 * line under both, and an OK/Cancel bar. The number field starts at 1..1 and CurrentPage clamps to
 * it, so callers must set LastPage before CurrentPage. PageSize and TotalCount rewrite the count
 * line when set, but UseApproximateTotalCountLabel does not, so OnLoad writes the line again. The
 * caller reads the choice from DialogResult and CurrentPage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Dialog that asks for the page of a paged list to show: the page number (1 to
    /// <see cref="LastPage"/>) with the page size and the number of items in the list (shown as at
    /// least that many when the count is only approximate).
    /// </summary>
    public class AFSelectPageNumberDialog : AFDialogForm
    {
        private readonly NumericUpDown numPage;
        private readonly Label lblPages;
        private readonly Label lblCount;
        private readonly Button btnOK;
        private readonly Button btnCancel;
        private int mPageSize;
        private int mTotalCount;

        public AFSelectPageNumberDialog()
        {
            SuspendLayout();
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(9) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Starts at 1..1, so any page set before LastPage is clamped to 1.
            numPage = new NumericUpDown { Name = "numPage", Minimum = 1, Maximum = 1, Value = 1, Width = 80 };
            lblPages = new Label { Name = "lblPages", AutoSize = true, Anchor = AnchorStyles.Left };
            lblCount = new Label { Name = "lblCount", AutoSize = true };
            FlowLayoutPanel pageRow = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            pageRow.Controls.Add(numPage);
            pageRow.Controls.Add(lblPages);
            layout.Controls.Add(new Label { Text = Properties.Resources.MENU_ShowSelectPageNumberDialog, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(pageRow);
            layout.Controls.Add(lblCount);
            layout.SetColumnSpan(lblCount, 2);
            btnOK = new Button { Name = "btnOK", Text = Properties.Resources.BTN_OK, DialogResult = DialogResult.OK };
            btnCancel = new Button { Name = "btnCancel", Text = Properties.Resources.LABEL_CancelButton, DialogResult = DialogResult.Cancel };
            // RightToLeft flow places Cancel, added first, at the right edge and OK to its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(3) };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Controls.Add(layout);
            Controls.Add(buttons);
            // Enter presses OK and Esc presses Cancel; each closes the dialog with its
            // DialogResult.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(340, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "AFSelectPageNumberDialog";
            Text = Properties.Resources.TT_ShowSelectPageNumberDialog;
            ResumeLayout(false);
        }

        /// <summary>The page chosen (1-based).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CurrentPage
        {
            get { return (int)numPage.Value; }
            // Clamped because NumericUpDown rejects values outside its range. With LastPage 4,
            // setting 9 gives 4 and setting 0 gives 1.
            set { numPage.Value = Math.Max(numPage.Minimum, Math.Min(numPage.Maximum, value)); }
        }

        /// <summary>The number of the last page.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LastPage
        {
            get { return (int)numPage.Maximum; }
            set
            {
                // Kept at 1 or more. A lower maximum also pulls down a current page that is above
                // it.
                numPage.Maximum = Math.Max(1, value);
                // For example, LastPage 4 shows "/ 4" next to the number field.
                lblPages.Text = "/ " + numPage.Maximum.ToString(CultureInfo.CurrentCulture);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PageSize
        {
            get { return mPageSize; }
            set
            {
                mPageSize = value;
                UpdateCountText();
            }
        }

        /// <summary>The number of items of the list.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TotalCount
        {
            get { return mTotalCount; }
            set
            {
                mTotalCount = value;
                UpdateCountText();
            }
        }

        /// <summary>The number of items is an estimate (the list holds at least that many).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseApproximateTotalCountLabel { get; set; }

        private void UpdateCountText()
        {
            // An estimated count gets a "~" prefix. For example, 1200 items at a page size of 50
            // give the total label with ~1200, then the page-size label with 50.
            string count = (UseApproximateTotalCountLabel ? "~" : string.Empty) + mTotalCount.ToString(CultureInfo.CurrentCulture);
            lblCount.Text = string.Format(CultureInfo.CurrentCulture, "{0} {1}, {2} {3}", Properties.Resources.LABEL_TotalCountSoFar, count, Properties.Resources.MENU_ConfigurePageSize, mPageSize);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateCountText();
            // Selects the whole number, so typing replaces it instead of adding to it.
            numPage.Select(0, numPage.Text.Length);
        }
    }
}
