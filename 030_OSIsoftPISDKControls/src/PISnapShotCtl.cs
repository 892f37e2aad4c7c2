/*
 * Provides a user control, built entirely in code, that finds points by tag mask on one or more
 * servers and lists each point's snapshot. Search fills summaries and points side by side: each
 * summary is a key to the point it came from. FillList then renders the summaries, tagging every
 * row with its summary, so that a selection can be mapped back to points. Sorting reorders
 * summaries and refills the list. Search must run before AcceptResults or the point dialogs have
 * anything to use. Every stage is reported through SearchStatusChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PISDK;

namespace OSIsoft.PISDKControls
{
    /// <summary>The stages of a search in a PISnapShotCtl, as its SearchStatusChanged event tells them.</summary>
    public enum TagSearchCurrentStatus
    {
        /// <summary>
        /// Raised at the start of Search, before any server is contacted.
        /// </summary>
        Searching,
        /// <summary>
        /// Raised at the end of Search, also when errors were counted.
        /// </summary>
        ResultsAvailable,
        /// <summary>
        /// Raised only by a double click or Enter with rows selected; calling AcceptResults
        /// directly raises nothing.
        /// </summary>
        Accepted,
        /// <summary>
        /// Raised by Escape in the list; TagList is left unchanged.
        /// </summary>
        Canceled
    }

    public delegate void TagSearchStatusChanged(object sender, TagSearchStatusChangedArgs e);

    /// <summary>The columns of the snapshot list; each column's key is its name here.</summary>
    internal enum TagSnapshotColumnHeader
    {
        /// <summary>
        /// The member names are also the column keys, which the column click passes to
        /// summaries.Sort, as in "SnapValue".
        /// </summary>
        Server,
        TagName,
        TagDescr,
        SnapValue,
        SnapTime
    }

    /// <summary>
    /// Searches points by a tag mask ("*" and "?") on the picked server and lists each one's
    /// snapshot: server, tag, descriptor, value (with units) and time. AcceptResults makes the
    /// selected points (all of them if none is selected) the TagList; a double click or Enter
    /// accepts, Escape cancels.
    /// </summary>
    public class PISnapShotCtl : UserControl
    {
        private readonly PIServerPickList serverPickList;
        private readonly TextBox tagMaskText;
        private readonly Button searchButton;
        private readonly ListViewWithColumnContextMenu snapshotList;
        private readonly Label statusLabel;
        /// <summary>
        /// Kept in display order; sorting rearranges this list, and FillList copies it to the list
        /// view.
        /// </summary>
        private readonly TagSnapshotSummaryList summaries = new TagSnapshotSummaryList();
        /// <summary>
        /// Filled in step with summaries, so every listed summary has its point.
        /// </summary>
        private readonly Dictionary<TagSnapshotSummary, PIPoint> points = new Dictionary<TagSnapshotSummary, PIPoint>();
        /// <summary>
        /// Never null: the setter replaces null with an empty array, and picking a server sets a
        /// one-element array.
        /// </summary>
        private string[] serverNames = new string[0];
        /// <summary>
        /// Null until AcceptResults first runs.
        /// </summary>
        private PointList tagList;
        private SortOrder sortOrder = SortOrder.None;
        /// <summary>
        /// -1 means no column has been sorted yet.
        /// </summary>
        private int sortColumn = -1;

        public event TagSearchStatusChanged SearchStatusChanged;

        public PISnapShotCtl()
        {
            Panel searchPanel = new Panel { Dock = DockStyle.Top, Height = 30, Name = "searchPanel" };
            Label serverLabel = new Label { Text = "Server:", AutoSize = true, Location = new Point(4, 8) };
            this.serverPickList = new PIServerPickList { Name = "serverPickList", Location = new Point(52, 4), Width = 160 };
            Label maskLabel = new Label { Text = "Tag mask:", AutoSize = true, Location = new Point(222, 8) };
            this.tagMaskText = new TextBox { Name = "tagMaskText", Text = "*", Location = new Point(288, 4), Width = 120 };
            this.searchButton = new Button { Name = "searchButton", Text = "Search", Location = new Point(414, 3), Width = 75 };
            searchPanel.Controls.AddRange(new Control[] { serverLabel, this.serverPickList, maskLabel, this.tagMaskText, this.searchButton });

            this.snapshotList = new ListViewWithColumnContextMenu { Name = "snapshotList", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
            // The column widths come from the user settings.
            this.snapshotList.Columns.Add(TagSnapshotColumnHeader.Server.ToString(), "Server", Properties.Settings.Default.TsSrvColW);
            this.snapshotList.Columns.Add(TagSnapshotColumnHeader.TagName.ToString(), "Tag", Properties.Settings.Default.TsTagColW);
            this.snapshotList.Columns.Add(TagSnapshotColumnHeader.TagDescr.ToString(), "Descriptor", Properties.Settings.Default.TsDscColW);
            this.snapshotList.Columns.Add(TagSnapshotColumnHeader.SnapValue.ToString(), "Value", Properties.Settings.Default.TsValueColW);
            this.snapshotList.Columns.Add(TagSnapshotColumnHeader.SnapTime.ToString(), "Timestamp", Properties.Settings.Default.TsTimeColW);
            this.snapshotList.ShowItemToolTips = true;
            ContextMenuStrip pointMenu = new ContextMenuStrip();
            pointMenu.Items.Add("Point Values...", null, this.pointValues_Click);
            pointMenu.Items.Add("Point Attributes...", null, this.pointAttributes_Click);
            this.snapshotList.ContextMenuStrip = pointMenu;

            this.statusLabel = new Label { Name = "statusLabel", Dock = DockStyle.Bottom, Height = 18 };

            this.searchButton.Click += new EventHandler(this.searchButton_Click);
            this.tagMaskText.KeyDown += new KeyEventHandler(this.tagMaskText_KeyDown);
            this.snapshotList.DoubleClick += new EventHandler(this.snapshotList_DoubleClick);
            this.snapshotList.KeyDown += new KeyEventHandler(this.snapshotList_KeyDown);
            this.snapshotList.ColumnClick += new ColumnClickEventHandler(this.snapshotList_ColumnClick);
            // Picking a server replaces the search list with that one name.
            this.serverPickList.nodeSelectedEvent += new NodeSelectedEvent(this.serverPickList_nodeSelectedEvent);

            // WinForms docks controls in the reverse order they were added, so the list, added
            // first, fills what the top panel and the status label leave.
            this.Controls.Add(this.snapshotList);
            this.Controls.Add(searchPanel);
            this.Controls.Add(this.statusLabel);
            this.Size = new Size(500, 260);
        }

        /// <summary>The points accepted by AcceptResults.</summary>
        [Browsable(false)]
        public PointList TagList
        {
            get { return tagList; }
        }

        /// <summary>The servers searched; the picker shows the first.</summary>
        public string[] ServerNames
        {
            get { return serverNames; }
            set
            {
                // An empty array leaves the picker showing its current server.
                serverNames = value ?? new string[0];
                if (serverNames.Length > 0)
                    serverPickList.SelectedServerName = serverNames[0];
            }
        }

        [DefaultValue(false)]
        public bool ExpandCollectives { get; set; }

        [DefaultValue(true)]
        public bool MultiSelect
        {
            get { return snapshotList.MultiSelect; }
            set { snapshotList.MultiSelect = value; }
        }

        /// <summary>When set, the servers searched are ServerNames alone and cannot be picked.</summary>
        [DefaultValue(false)]
        public bool DisablePickList
        {
            // Enabled is inverted, so true here disables the picker.
            get { return !serverPickList.Enabled; }
            set { serverPickList.Enabled = !value; }
        }

        /// <summary>Makes the selected points, or all found if none is selected, the TagList.</summary>
        public void AcceptResults()
        {
            // A new list is built on every call, so earlier accepted points are replaced, not
            // added to.
            PointList accepted = new PointListClass();
            foreach (TagSnapshotSummary summary in SelectedSummaries())
                accepted.Add(points[summary]);
            tagList = accepted;
        }

        /// <summary>Finds the points of the servers whose names match the mask and lists their snapshots.</summary>
        public void Search()
        {
            OnStatusChanged(TagSearchCurrentStatus.Searching);
            statusLabel.Text = Properties.Resources.TS_SEARCHING;
            // The label is painted now because the search below runs on the UI thread.
            statusLabel.Refresh();
            // Earlier results are dropped before the search, even if it later fails.
            summaries.Clear();
            points.Clear();
            int errors = 0;
            // The mask is escaped, then the escaped * and ? become .* and . and the whole pattern
            // is anchored. For example, "sin*" gives "^sin.*$", which matches "SINUSOID" because
            // case is ignored. An empty mask gives "^$", which matches no name.
            string pattern = "^" + Regex.Escape(tagMaskText.Text.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            PISDK.PISDK sdk = new PISDKClass();
            using (new CursorHelper())
            {
                foreach (string serverName in serverNames)
                {
                    try
                    {
                        Server server = sdk.Servers[serverName];
                        // A disconnected server goes through a login; the login may return null.
                        if (!server.Connected)
                            server = new ConnectionMgr().Login(server);
                        // A server that stays disconnected is skipped without counting an error.
                        if (server == null || !server.Connected)
                            continue;
                        // Every point on the server is read and filtered here by the pattern.
                        foreach (PIPoint point in server.PIPoints)
                        {
                            if (!Regex.IsMatch(point.Name, pattern, RegexOptions.IgnoreCase))
                                continue;
                            PIValue snapshot = null;
                            try
                            {
                                // When reading the snapshot fails, an error is counted but the
                                // point is still listed, with a null snapshot.
                                snapshot = point.Data.Snapshot;
                            }
                            catch (Exception)
                            {
                                errors++;
                            }
                            TagSnapshotSummary summary = new TagSnapshotSummary(point, snapshot);
                            // Summaries that report an error of their own add to the count as
                            // well.
                            errors += summary.HasError ? 1 : 0;
                            summaries.Add(summary);
                            points[summary] = point;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A server-level failure shows one message box per server and counts one
                        // error. Searching continues with the next server, and points already
                        // found stay listed.
                        errors++;
                        MessageBox.Show(this, ex.Message, Properties.Resources.PL_ERRHDLR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            FillList();
            // With any error, the count is shown; otherwise the searched servers are listed,
            // separated by commas.
            statusLabel.Text = errors > 0 ? Properties.Resources.TS_ERRORS + " " + errors : string.Format(Properties.Resources.TS_READY, string.Join(", ", serverNames));
            OnStatusChanged(TagSearchCurrentStatus.ResultsAvailable);
        }

        private void FillList()
        {
            // Redraw is held off while the rows are rebuilt.
            snapshotList.BeginUpdate();
            snapshotList.Items.Clear();
            for (int i = 0; i < summaries.Count; i++)
            {
                ListViewItem item = summaries.GetListViewItem(i, snapshotList.Columns);
                // The row keeps its summary, which is the key back into points.
                item.Tag = summaries[i];
                snapshotList.Items.Add(item);
            }
            snapshotList.EndUpdate();
        }

        private IEnumerable<TagSnapshotSummary> SelectedSummaries()
        {
            // No selection means every result.
            if (snapshotList.SelectedItems.Count == 0)
                return summaries;
            List<TagSnapshotSummary> selected = new List<TagSnapshotSummary>();
            foreach (ListViewItem item in snapshotList.SelectedItems)
                selected.Add((TagSnapshotSummary)item.Tag);
            return selected;
        }

        /// <summary>
        /// The points are collected in an ArrayList, the form the point dialogs take as their
        /// SelectedTags.
        /// </summary>
        private ArrayList SelectedPoints()
        {
            ArrayList selected = new ArrayList();
            foreach (TagSnapshotSummary summary in SelectedSummaries())
                selected.Add(points[summary]);
            return selected;
        }

        private void OnStatusChanged(TagSearchCurrentStatus status)
        {
            if (SearchStatusChanged != null)
                SearchStatusChanged(this, new TagSearchStatusChangedArgs(status));
        }

        private void searchButton_Click(object sender, EventArgs e)
        {
            Search();
        }

        private void tagMaskText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                Search();
        }

        private void serverPickList_nodeSelectedEvent(object sender, ServerSelectedEventArgs e)
        {
            // Only the field changes; the picker already shows the server chosen.
            serverNames = new[] { e.SelectedServerName };
        }

        private void snapshotList_DoubleClick(object sender, EventArgs e)
        {
            // Unlike AcceptResults, an empty selection here is ignored rather than taken as every
            // point.
            if (snapshotList.SelectedItems.Count == 0)
                return;
            AcceptResults();
            OnStatusChanged(TagSearchCurrentStatus.Accepted);
        }

        private void snapshotList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                snapshotList_DoubleClick(sender, e);
            else if (e.KeyCode == Keys.Escape)
                OnStatusChanged(TagSearchCurrentStatus.Canceled);
        }

        private void snapshotList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the sorted column again turns ascending into descending; any other click
            // sorts ascending. For example, clicking Tag three times gives ascending, descending,
            // ascending.
            sortOrder = (e.Column == sortColumn && sortOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            sortColumn = e.Column;
            // The column's Name is the key set when the columns were added, as in "TagName".
            summaries.Sort(snapshotList.Columns[e.Column].Name, sortOrder);
            // The rows are rebuilt, so the earlier selection is lost.
            FillList();
        }

        private void pointValues_Click(object sender, EventArgs e)
        {
            // With no results, the menu does nothing.
            if (summaries.Count == 0)
                return;
            using (PointValuesDlg dlg = new PointValuesDlg())
            {
                // The dialog gets the selected points, or every point found when none is selected.
                dlg.SelectedTags = SelectedPoints();
                dlg.ShowDialog(this);
            }
        }

        private void pointAttributes_Click(object sender, EventArgs e)
        {
            if (summaries.Count == 0)
                return;
            using (PIPointAttributes dlg = new PIPointAttributes())
            {
                dlg.SelectedTags = SelectedPoints();
                dlg.ShowDialog(this);
            }
        }
    }
}
