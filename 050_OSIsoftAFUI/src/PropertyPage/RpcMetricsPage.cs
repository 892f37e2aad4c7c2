/*
 * Shows a PISystem's RPC call metrics as a property page, in a sortable list with server totals,
 * the change since the last refresh, and client-side totals. FillInFields runs first: it picks up
 * the PISystem, may add the SQL retry column, fetches server and client metrics and sorts by name.
 * FillRpcMetrics rebuilds every row from these lists. It keeps the server list in lastMetrics so
 * that the Refresh button can build delta values from the previous snapshot. Copying, from the
 * context menu or a clipboard request, goes through CopyClipboardTextItems, which writes
 * tab-separated text to the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.UI.PropertyPage
{
    public partial class RpcMetricsPage : AFPropertyPage
    {
        /// <summary>
        /// Set by FillInFields from the page's object and used again by the Refresh handler, so a
        /// refresh depends on FillInFields having found a PISystem.
        /// </summary>
        PISystem system;
        /// <summary>
        /// The server metrics shown last; Refresh uses them as the baseline for the delta columns,
        /// and FillRpcMetrics replaces them on each fill.
        /// </summary>
        IList<AFRpcMetric> lastMetrics;

        /// <summary>
        /// The Copy menu item taken from AFMenu; kept so DisposeOfToolStripItems can remove, unhook
        /// and dispose it.
        /// </summary>
        ToolStripMenuItem mCopyItem;
        /// <summary>
        /// Installed as the list's ItemSorter; InitialSort sets its column and order to match the
        /// list's Sorting.
        /// </summary>
        internal ListViewColumnSorter mLVWColumnSorter;
        /// <summary>
        /// Column indices shared by the header order in the designer and the subItems arrays built
        /// in FillRpcMetrics; index 10 matches a header only when FillInFields adds it at runtime.
        /// </summary>
        const int nameColumn = 0;
        const int callsColumn = 1;
        const int totalDurationColumn = 2;
        const int perCallColumn = 3;
        const int deltaCallsColumn = 4;
        const int deltaDurationColumn = 5;
        const int deltaPerCallColumn = 6;
        const int clientCallsColumn = 7;
        const int clientDurationColumn = 8;
        const int clientPerCallsColumn = 9;
        const int sqlRetryAttemptsColumn = 10;

        public RpcMetricsPage()
        {
            InitializeComponent();

            SetUpdateImmediately();

            listMetrics.SmallImageList = null;
            listMetrics.LargeImageList = null;

            // Indicate columns 1..9 are numeric:
            listMetrics.AddNumericSortColumn(callsColumn);
            listMetrics.AddNumericSortColumn(totalDurationColumn);
            listMetrics.AddNumericSortColumn(perCallColumn);
            listMetrics.AddNumericSortColumn(deltaCallsColumn);
            listMetrics.AddNumericSortColumn(deltaDurationColumn);
            listMetrics.AddNumericSortColumn(deltaPerCallColumn);
            listMetrics.AddNumericSortColumn(clientCallsColumn);
            listMetrics.AddNumericSortColumn(clientDurationColumn);
            listMetrics.AddNumericSortColumn(clientPerCallsColumn);

            // Multi-select adds support for context menu Select All
            listMetrics.MultiSelect = true;

            CreateContextMenu();
            // Routes copy requests raised by the list itself to the same copy routine as the Copy
            // menu item.
            listMetrics.ClipboardRequested += listMetrics_ClipboardRequested;

            mLVWColumnSorter = new ListViewColumnSorter();
            listMetrics.ListViewItemSorter = mLVWColumnSorter;

            btnRefresh.ImageList = AFImageList.ImageListSmallButton;
            btnRefresh.ImageIndex = (int)AFImageList.SmallButtonIndex.Refresh;

            HelpFile = "AF.chm";
            HelpTopic = @"GUID-B8CFC217-D197-4413-ACD4-F06630CF183E.html";

            // Magenta pixels in the bitmap are made transparent before the image is put on the
            // button.
            System.Drawing.Bitmap refresh = UI.Properties.Resources.refresh;
            refresh.MakeTransparent(System.Drawing.Color.Magenta);
            btnRefresh.Image = refresh;
        }

        private void listMetrics_ClipboardRequested(object sender, AFListView.ClipboardEventArgs e)
        {
            // Only copy requests that no other handler has claimed are handled; other clipboard
            // operations pass through untouched.
            if (e == null || e.Handled == true || e.IsCopyOperation == false)
                return;

            // Marked handled before copying, so the request counts as claimed even if the copy
            // quietly fails.
            e.Handled = true;
            CopyClipboardTextItems(listMetrics);
        }

        private void CreateContextMenu()
        {
            try
            {
                // Only the Copy item is kept from the menu set; it goes in at index 0, so it sits
                // above Select All.
                using (AFMenu menus = new AFMenu())
                {
                    if (menus == null)
                        return;

                    mCopyItem = menus.GetMenuItem(AFMenu.MenuCommand.Copy);
                    if (mCopyItem != null)
                    {
                        contextMenuStrip.Items.Insert(0, mCopyItem);
                        mCopyItem.Click += mCopyItem_Click;
                    }
                }
            }
            catch (Exception)
            {
                // No special exception handling
            }
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            listMetrics.SelectAllItems();
        }

        private void mCopyItem_Click(object sender, EventArgs e)
        {
            CopyClipboardTextItems(listMetrics);
        }

        /// <summary>
        /// With rows selected, only those are copied; with none selected, every row is copied. A
        /// header line comes first unless headers are hidden. Each row has one tab-separated field
        /// per column, padded with empty text where the item has fewer subitems; for example, an
        /// item with 3 subitems in a 10-column list gives 3 values and 7 empty fields. Any error,
        /// including a clipboard failure, is swallowed.
        /// </summary>
        internal static void CopyClipboardTextItems(AFListView listView)
        {
            if (listView == null || listView.Items.Count <= 0)      // Nothing to do ...
                return;
            if (listView.Columns.Count <= 0)    // Nothing to do ...
                return;

            bool selectedOnly = false;
            // Despite its name, the flag is true when nothing is selected, and it sends the code
            // down the copy-all branch below.
            if (listView.SelectedIndices == null || listView.SelectedIndices.Count <= 0)
            {
                selectedOnly = true;
            }

            try
            {
                StringBuilder sb = new StringBuilder();

                if (listView.HeaderStyle != ColumnHeaderStyle.None)
                {
                    for (int j = 0; j < listView.Columns.Count; j++)
                    {
                        if (j != 0)
                        {
                            sb.Append("\t");
                        }
                        string strColumnHeaderText = null;
                        ColumnHeader hdr = listView.Columns[j];
                        if (hdr != null)
                        {
                            strColumnHeaderText = hdr.Text;
                        }
                        if (strColumnHeaderText == null)
                            strColumnHeaderText = string.Empty;
                        sb.Append(strColumnHeaderText);
                    }
                    sb.AppendLine();
                }

                List<ListViewItem> itemsToProcess = new List<ListViewItem>();
                if (selectedOnly == false)
                {
                    // Copy Only Selected items from the list
                    foreach (ListViewItem item in listView.SelectedItems)
                    {
                        if (item != null)
                            itemsToProcess.Add(item);
                    }
                }
                else
                {
                    // Copy All items from the list
                    for (int i = 0; i < listView.Items.Count; i++)
                    {
                        ListViewItem item = listView.Items[i];
                        if (item != null)
                            itemsToProcess.Add(item);
                    }
                }

                for (int i = 0; i < itemsToProcess.Count; i++)
                {
                    ListViewItem item = itemsToProcess[i];
                    // Items with no subitems add no line at all, not even an empty one.
                    if (item == null || item.SubItems == null || item.SubItems.Count <= 0)
                        continue;

                    for (int j = 0; j < listView.Columns.Count; j++)
                    {
                        if (j != 0)
                        {
                            sb.Append("\t");
                        }
                        string strText = null;
                        if (j < item.SubItems.Count)
                        {
                            ListViewItem.ListViewSubItem subItem = item.SubItems[j];
                            if (subItem != null)
                            {
                                strText = subItem.Text;
                            }
                        }
                        if (strText == null)
                            strText = string.Empty;
                        sb.Append(strText);
                    }
                    sb.AppendLine();
                }

                Clipboard.SetText(sb.ToString());
            }
            catch (Exception)
            {
                // No special exception handling
            }
        }

        /// <summary>
        /// Safe to call twice: the field is nulled, so the second call does nothing.
        /// </summary>
        protected void DisposeOfToolStripItems()
        {
            if (mCopyItem != null)
            {
                contextMenuStrip.Items.Remove(mCopyItem);
                mCopyItem.Click -= mCopyItem_Click;
                mCopyItem.Dispose();
                mCopyItem = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeOfToolStripItems();
                if (components != null)
                {
                    // The context menu strip was created with this container, so it is disposed
                    // here too.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void FillInFields()
        {
            try
            {
                // If the page's object is not a PISystem, nothing is filled and the list stays
                // empty.
                system = this.AFObject as PISystem;
                if (system != null)
                {
                    // Appended to the label's designer text, so the label reads as a prefix
                    // followed by the server name and a colon.
                    lblServer.Text += system.Name + @":";

                    // SQL retry attempts column added in version 2.10.5
                    if (AFHelper.PISystemVersionIsMinimum(system, new Version(2, 10, 5)))
                    {
                        listMetrics.Columns.Add(Properties.Resources.SQL_RETRY_COUNT_COLUMN);
                        listMetrics.AddNumericSortColumn(sqlRetryAttemptsColumn);
                    }

                    AFRpcMetric[] metrics = system.GetRpcMetrics();
                    AFRpcMetric[] clientmetrics = system.GetClientRpcMetrics();
                    // The first fill has no earlier snapshot, so the delta columns stay blank
                    // until Refresh.
                    FillRpcMetrics(metrics, null, clientmetrics);

                    InitialSort();
                }
            }
            catch (Exception)
            {
                // No special exception handling
            }
        }

        /// <summary>
        /// Builds one row per server metric. Delta and client values are attached by a
        /// case-insensitive name match, and the first match wins. Client metrics with no server
        /// counterpart are then added as rows with only client columns. For example, server
        /// "GetElement" with 5 calls and client "getelement" with 3 calls give one row with calls 5
        /// and client calls 3. If newMetrics is null or empty, the list is simply cleared, and no
        /// client-only rows are added either.
        /// </summary>
        void FillRpcMetrics(IList<AFRpcMetric> newMetrics, IList<AFRpcMetric> deltaMetrics, IList<AFRpcMetric> clientMetrics)
        {
            // Stored before the rows are built, so the next Refresh subtracts from exactly this
            // list.
            lastMetrics = newMetrics;
            // BeginUpdate and EndUpdate bracket the clear and refill so the list redraws once.
            listMetrics.BeginUpdate();
            listMetrics.Items.Clear();

            if (newMetrics != null && newMetrics.Count > 0)
            {
                foreach (AFRpcMetric metric in newMetrics)
                {
                    // Eleven entries cover index 10, the SQL retry count, which is filled even
                    // when that column was not added.
                    string[] subItems = new string[11];
                    subItems[nameColumn] = metric.Name;
                    subItems[callsColumn] = metric.Count.ToString();
                    subItems[totalDurationColumn] = string.Format(UI.Properties.Resources.FMT_millisecond, metric.Milliseconds);
                    subItems[perCallColumn] = string.Format(UI.Properties.Resources.FMT_millisecond, metric.MillisecondsPerCall);

                    subItems[deltaCallsColumn] = string.Empty;
                    subItems[deltaDurationColumn] = string.Empty;
                    subItems[deltaPerCallColumn] = string.Empty;
                    subItems[clientCallsColumn] = string.Empty;
                    subItems[clientDurationColumn] = string.Empty;
                    subItems[clientPerCallsColumn] = string.Empty;
                    subItems[sqlRetryAttemptsColumn] = metric.RetryCount.ToString();

                    if (deltaMetrics != null && deltaMetrics.Count > 0)
                    {
                        foreach (AFRpcMetric deltaMetric in deltaMetrics)
                        {
                            if (string.Equals(metric.Name, deltaMetric.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                subItems[deltaCallsColumn] = deltaMetric.Count.ToString();
                                subItems[deltaDurationColumn] = string.Format(UI.Properties.Resources.FMT_millisecond, deltaMetric.Milliseconds);
                                subItems[deltaPerCallColumn] = string.Format(UI.Properties.Resources.FMT_millisecond, deltaMetric.MillisecondsPerCall);
                                break;
                            }
                        }
                    }

                    if (clientMetrics != null && clientMetrics.Count > 0)
                    {
                        foreach (AFRpcMetric clientMetric in clientMetrics)
                        {
                            if (string.Equals(metric.Name, clientMetric.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                subItems[clientCallsColumn] = clientMetric.Count.ToString();
                                subItems[clientDurationColumn] = string.Format(UI.Properties.Resources.FMT_millisecond, clientMetric.Milliseconds);
                                subItems[clientPerCallsColumn] = string.Format(UI.Properties.Resources.FMT_millisecond, clientMetric.MillisecondsPerCall);
                                break;
                            }
                        }
                    }

                    ListViewItem listItem = new ListViewItem(subItems);
                    listMetrics.Items.Add(listItem);
                }

                // Add any remaining Client RPC types:
                foreach (AFRpcMetric clientMetric in clientMetrics)
                {
                    bool techMatched = false;
                    foreach (AFRpcMetric metric in newMetrics)
                    {
                        if (string.Equals(metric.Name, clientMetric.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            techMatched = true;
                            break;
                        }
                    }

                    // The comparison with this name is case-sensitive, unlike the matching above.
                    if (techMatched == false && !string.Equals(clientMetric.Name, @"GetRpcMetrics"))
                    {
                        // Ten entries: client-only rows carry no retry count.
                        string[] subItems = new string[10];
                        subItems[nameColumn] = clientMetric.Name;
                        subItems[callsColumn] = string.Empty;
                        subItems[totalDurationColumn] = string.Empty;
                        subItems[perCallColumn] = string.Empty;

                        subItems[deltaCallsColumn] = string.Empty;
                        subItems[deltaDurationColumn] = string.Empty;
                        subItems[deltaPerCallColumn] = string.Empty;

                        subItems[clientCallsColumn] = clientMetric.Count.ToString();
                        subItems[clientDurationColumn] = string.Format(UI.Properties.Resources.FMT_millisecond, clientMetric.Milliseconds);
                        subItems[clientPerCallsColumn] = string.Format(UI.Properties.Resources.FMT_millisecond, clientMetric.MillisecondsPerCall);

                        ListViewItem listItem = new ListViewItem(subItems);
                        listMetrics.Items.Add(listItem);
                    }
                }
            }

            listMetrics.EndUpdate();
        }

        /// <summary>
        /// Sorts by name and keeps any order the list already has, using ascending only when none
        /// is set. The custom sorter's column and order are synced before Sort so both agree.
        /// </summary>
        protected void InitialSort()
        {
            listMetrics.InitializeSorting(nameColumn);
            mLVWColumnSorter.SortColumn = nameColumn;
            if (listMetrics.Sorting == SortOrder.None)
                listMetrics.Sorting = SortOrder.Ascending;

            mLVWColumnSorter.Order = listMetrics.Sorting;
            listMetrics.Sort();
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // The base handler gets the first chance; this page's topic opens only if nothing else
            // handled the request.
            base.OnHelpRequested(hevent);
            if (hevent.Handled)
                return;

            AFHelp.ShowHelpTopic(@"AF.chm", @"GUID-74BA1B87-7E2A-44F4-BE7C-A793129EB930.html");
            hevent.Handled = true;
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                AFRpcMetric[] metrics = system.GetRpcMetrics();
                // The delta is worked out from the new snapshot and lastMetrics before
                // FillRpcMetrics overwrites lastMetrics; reversing these steps would compare the
                // snapshot with itself.
                IList<AFRpcMetric> delta = AFRpcMetric.SubtractList(metrics, lastMetrics);
                AFRpcMetric[] clientMetrics = system.GetClientRpcMetrics();
                FillRpcMetrics(metrics, delta, clientMetrics);
            }
            catch (Exception ex)
            {
                // Unlike the other handlers here, a refresh failure is shown to the user, and the
                // old rows stay in place.
                DisplayErrorMessage(ex);
            }
        }
    }
}
