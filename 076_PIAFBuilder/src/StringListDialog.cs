/*
 * Shows a list of error messages, each optionally tied to an Excel worksheet row, and selects that
 * row in CurrentWorksheet when a message is picked. The constructor stores the two parallel
 * collections. OnLoad turns them into list items through AddItem, and a row is attached only when
 * both collections have the same count. The Copy button puts every message on the clipboard, and
 * OK saves the window state and hides the form instead of closing it. On load and on every resize,
 * AdjustTheControlsForLocalization rearranges the two buttons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using PIAFBuilder.Properties;
using OSIsoft.AF.UI;
using Microsoft.Office.Interop.Excel;

namespace PIAFBuilder
{
    public partial class StringListDialog : AFFormBase
    {
        /// <summary>
        /// Parallel to mRowList: entry i of one is meant to pair with entry i of the other.
        /// </summary>
        private Collection<string> mErrorList;
        private Collection<int> mRowList;
        private Microsoft.Office.Interop.Excel.Worksheet currentWorksheet;
        /// <summary>
        /// Temporary buffer used only while OnLoad fills the list; it is set back to null
        /// afterwards.
        /// </summary>
        private List<ListViewItem> mItems;

        /// <summary>
        /// Gap in pixels kept between OK and Copy when they would overlap.
        /// </summary>
        private const int kMargin = 3; 

        /// <summary>
        /// Initializes a new instance of the <see cref="StringListDialog"/> class.
        /// </summary>
        public StringListDialog():this(null, null) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="StringListDialog"/> class.
        /// </summary>
        /// <param name="errCol">Collection of errors</param>
        /// <param name="rowCol">Collection of row positions.</param>
        /// <exception>
        /// <cref>System.ArgumentNullException</cref>
        /// <cref>System.ArgumentException</cref>
        /// </exception>
        internal StringListDialog(Collection<string> errCol, Collection<int> rowCol)
        {
            InitializeComponent();
            this.SetDefaultRegistryKey();
            this.afListView.OwnerDraw = true;
            this.mErrorList = errCol;
            this.mRowList = rowCol;
        }

        internal Collection<string> ErrorList
        {
            get { return this.mErrorList; }
        }

        internal Collection<int> RowList
        {
            get { return this.mRowList; }
        }

        internal Microsoft.Office.Interop.Excel.Worksheet CurrentWorksheet
        {
            get { return this.currentWorksheet; }
            set { this.currentWorksheet = value; }
        }

        /// <summary>
        /// Null or empty messages are skipped. Line breaks are removed so each message shows on one
        /// line; for example, "a\r\nb" becomes "ab". A lone "\r" is kept.
        /// </summary>
        void AddItem(string str, int row)
        {
            if (!String.IsNullOrEmpty(str))
            {
                ListViewItem item =
                    new ListViewItem(
                    str.Replace("\r\n", "")  // Replace carriage return
                    .Replace("\n", "")   // Replace newline
                    );
                // The row travels with the item in its Tag; row 0 stands for no worksheet row.
                AFDisabledListViewItem dli = new AFDisabledListViewItem(row);
                dli.ReadOnly = false;
                item.Tag = dli;
 
                if (this.mItems == null)
                {
                    this.mItems = new List<ListViewItem>();
                }
                this.mItems.Add(item);
            }
        }

        /// <summary>
        /// Intercept the onload messages.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (this.mErrorList != null && mErrorList.Count > 0)
            {
                this.afListView.SmallImageList = null;
                this.afListView.LargeImageList = null;
                this.afListView.DetermineMinimumTextWidth = true;
                try
                {
                    this.afListView.SuspendLayout();
                    int i = 0;
                    // The index i advances for every entry, including skipped empty ones, so
                    // positions stay aligned with mRowList.
                    foreach (string errStr in this.mErrorList)
                    {
                        if (!string.IsNullOrEmpty(errStr))
                        {
                            int row = 0;
                            // For example, 3 messages with 3 rows get rows attached, but 3
                            // messages with 2 rows all get row 0, and selecting any of them then
                            // moves nowhere.
                            if (this.mErrorList.Count == this.mRowList.Count)
                            {
                                row = this.mRowList[i];
                            }
                            this.AddItem(errStr, row);
                        }
                        i++;
                    }
                    if (this.mItems != null && this.mItems.Count > 0)
                    {
                        // Items are added in one batch while layout is suspended, not one at a
                        // time.
                        this.afListView.Items.AddRange(this.mItems.ToArray());
                    }
                }
                catch (Exception) { }
                finally
                {
                    // Any exception while filling is ignored. Layout is still resumed and the
                    // buffer released, so a partial list can show.
                    this.afListView.ResumeLayout();
                    this.mItems = null;
                }
            }
            
            // Also set in OnSizeChanged, so the buttons are laid out again both after loading and
            // after each resize.
            this.AdjustControlsForLocalization = true;
        }

        private void afListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e != null)
            {
                // Only selections count, not deselections, and only items whose Tag is the row
                // wrapper.
                if (e.IsSelected && e.Item != null && e.Item.Tag != null && e.Item.Tag is AFDisabledListViewItem)
                {
                    // moveto the proper location.
                    AFDisabledListViewItem errItem = e.Item.Tag as AFDisabledListViewItem;
                    if (errItem != null && errItem.Tag != null && errItem.Tag is int)
                    {
                        int currentRow = (int)errItem.Tag;
                        // Nothing happens when no worksheet was assigned or the row is 0.
                        // Otherwise the whole row of the 1-based Excel row number is selected.
                        if (this.currentWorksheet != null && currentRow > 0)
                        {
                            this.currentWorksheet.Cells[currentRow, 1].EntireRow.Select();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the help button is pressed.
        /// </summary>
        /// <param name="hevent">Help Event args</param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            string chmContext = AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm");
            string context = "GUID-90AFB126-CC4C-48E3-A922-3EF3673C0FF9.html";
            AFHelp.ShowHelpTopic(chmContext, context);
            if (hevent != null)
            {
                hevent.Handled = true;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Hiding rather than closing keeps the form and its items alive, so the caller can
            // show it again.
            this.SaveTheWindowState();
            this.Hide();
        }

        private void CopyInfoBtn_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                System.Text.StringBuilder copyTextBuilder = new System.Text.StringBuilder();
                if (copyTextBuilder != null)
                {
                    // One line per non-empty item, in list order, each ended by a line break.
                    foreach (ListViewItem item in this.afListView.Items)
                    {
                        if (item != null && !String.IsNullOrEmpty(item.Text))
                        {
                            copyTextBuilder.AppendLine(item.Text);
                        }
                    }
                    // Clipboard.SetText throws on an empty string, so an empty list copies nothing.
                    if (copyTextBuilder.Length > 0)
                    {
                        System.Windows.Forms.Clipboard.SetText(copyTextBuilder.ToString());
                    }
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Intercept the SizeChanged event so we can fix the controls.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// Intercept the localization routine so we can make adjustments
        /// when the aspect ratio of the screen changes.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization ();
            // Initializing is raised below while buttons move, so layout events fired during the
            // adjustment return here instead of recursing.
            if (this.Initializing)
            {
                return;
            }
            if (!this.AutoLayoutChildren)
            {
                return;
            }
            try
            {
                this.Initializing = true;
                this.SuspendLayout();

                // adjust for overlapping controls ...
                Control[] controls = new Control[]{this.btnOK, this.CopyInfoBtn};
                // When the buttons overlap, OK moves to sit kMargin left of Copy, but never left
                // of the list. For example, Copy.Left 300 and OK.Width 75 give 300 - 75 - 3 = 222.
                if (DrawingHelper.OverlappingHorizontalControlsExist(controls, true))
                {
                    this.btnOK.Left = Math.Max(this.afListView.Left, this.CopyInfoBtn.Left - this.btnOK.Width - kMargin);
                }
                else
                {
                    // adjust spacing between controls when the window is wide (i.e., make it agree with 
                    // AutoLayoutChildren).
                    if (this.CopyInfoBtn.Right != this.afListView.Right)
                    {
                        this.CopyInfoBtn.Left = this.afListView.Right - this.CopyInfoBtn.Width;
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                // The flag is cleared in finally, so an ignored exception does not leave later
                // adjustments blocked.
                this.ResumeLayout();
                this.Initializing = false;
            }
        }
   }
}
