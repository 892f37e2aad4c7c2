/*
 * Shows remote-call metrics for one PISystem in a ten-column list: server totals, the change since
 * the previous fetch, and client-side totals, each as calls, duration and average. OnLoad fetches
 * the server and client metrics and fills the list with blank delta columns. Refresh fetches again
 * and subtracts the previous server snapshot, held in lastMetrics, to fill the delta columns.
 * FillRpcMetrics builds one row per server metric, matching delta and client metrics by name, then
 * adds rows for client-only metrics. Both the list view's copy request and the context menu's Copy
 * item end in CopyClipboardTextItems, which writes tab-separated text.
 */
namespace OSIsoft.AF.UI
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows.Forms;
    using OSIsoft.AF;
    using OSIsoft.AF.Diagnostics;
    using OSIsoft.AF.UI.Properties;
    using OSIsoft.AF.Asset;

    /// <summary>
    /// Modal metrics dialog; btnClose is both the accept and cancel button, so Enter and Escape
    /// both close it.
    /// </summary>
    internal class RpcMetricsDialog : AFFormBase
    {
        /// <summary>
        /// The source of every metric fetch and of the name shown in txtParent; set once in the
        /// constructor after validation.
        /// </summary>
        private PISystem system;
        /// <summary>
        /// The server snapshot from the most recent fill; btnRefresh_Click subtracts it from the
        /// next fetch, so it must not be overwritten before that subtraction. It stays null if the
        /// first fetch in OnLoad fails.
        /// </summary>
        private IList<AFRpcMetric> lastMetrics;
        /// <summary>
        /// The Copy item taken from AFMenu and put at the top of contextMenuStrip; this dialog owns
        /// it and releases it in DisposeOfToolStripItems.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mCopyItem;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtParent;
        private System.Windows.Forms.Label labelParent;
        private System.Windows.Forms.Label label2;
        private OSIsoft.AF.UI.AFListView listMetrics;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.ColumnHeader columnCalls;
        private System.Windows.Forms.ColumnHeader columnDuration;
        private System.Windows.Forms.ColumnHeader columnAverage;
        private System.Windows.Forms.ColumnHeader columnCallsDelta;
        private System.Windows.Forms.ColumnHeader columnDurationDelta;
        private System.Windows.Forms.ColumnHeader columnAverageDelta;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnCallsClient;
        private System.Windows.Forms.ColumnHeader columnDurationClient;
        private System.Windows.Forms.ColumnHeader columnAverageClient;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;

        /// <summary>
        /// Create a new dialog instance
        /// </summary>
        /// <param name="system"></param>
        public RpcMetricsDialog(PISystem system)
        {
            // Rejects a system that fails AFValid before any control is created, so no half-built
            // form exists.
            if (!AFValid(system))
            {
                throw new ArgumentNullException("system");
            }
            this.system = system;

            InitializeComponent();

            SetDefaultRegistryKey();
            // Remove images from list view
            listMetrics.SmallImageList = null;
            listMetrics.LargeImageList = null;

            // Column 0 holds the name; columns 1–3 are server values, 4–6 deltas and 7–9 client
            // values, matching the designer's column order. Only these nine are registered as
            // numeric sort columns.
            listMetrics.AddNumericSortColumn(1); // Calls
            listMetrics.AddNumericSortColumn(2); // Duration
            listMetrics.AddNumericSortColumn(3); // Average
            listMetrics.AddNumericSortColumn(4); // Calls delta
            listMetrics.AddNumericSortColumn(5); // Duration delta
            listMetrics.AddNumericSortColumn(6); // Average delta
            listMetrics.AddNumericSortColumn(7); // Calls
            listMetrics.AddNumericSortColumn(8); // Duration
            listMetrics.AddNumericSortColumn(9); // Average

            // Overrides the designer's MultiSelect = false so that several rows can be selected
            // and copied together.
            listMetrics.MultiSelect = true;

            CreateContextMenu();

            // Routes the list view's own clipboard requests to the same copy routine that the
            // context menu uses.
            listMetrics.ClipboardRequested += new EventHandler<AFListView.ClipboardEventArgs>(listMetrics_ClipboardRequested);
        }

        /// <summary>
        /// Ignores null arguments, requests another handler already took, and anything but a copy.
        /// It marks the request handled before copying so no later handler copies it again.
        /// </summary>
        void listMetrics_ClipboardRequested(object sender, AFListView.ClipboardEventArgs e)
        {
            if (e == null)
            { return; }
            if (e.Handled)
            { return; }
            if (!e.IsCopyOperation)
            { return; }

            e.Handled = true;

            CopyClipboardTextItems(listMetrics);
        }

        /// <summary>
        /// Borrows the standard Copy item from a temporary AFMenu. Any exception is swallowed,
        /// which leaves the context menu with only Select All.
        /// </summary>
        private void CreateContextMenu()
        {
            try
            {
                using (AFMenu menu = new AFMenu())
                {
                    if (menu == null)
                    { return; }

                    // Hook the event handlers for the menu items we want to interact with
                    mCopyItem = menu.GetMenuItem(AFMenu.MenuCommand.Copy);
                    if (mCopyItem != null)
                    {
                        // Insert into the top of the list
                        this.contextMenuStrip.Items.Insert(0, mCopyItem);

                        // Hook to our event handler
                        mCopyItem.Click += new EventHandler(mCopyItem_Click);
                    }
                }
            }
            catch (Exception)
            { }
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
        /// Copy a list view onto the clipboard. Copies all items if nothing is selected.
        /// </summary>
        /// <param name="listView"></param>
        internal static void CopyClipboardTextItems(AFListView listView)
        {
            // Leaves the clipboard untouched when there is no list, no rows or no columns.
            if (listView == null)
            { return; }
            if (listView.Items.Count <= 0)
            { return; }

            if (listView.Columns.Count <= 0)
            { return; }

            // With no selection, or a null selection collection, every row is copied.
            bool copyAll = false;
            if (listView.SelectedIndices == null)
            {
                copyAll = true;
            }
            else if (listView.SelectedIndices.Count <= 0)
            {
                copyAll = true;
            }

            try
            {
                StringBuilder sb = new StringBuilder();

                // Add the headers
                if (listView.HeaderStyle != ColumnHeaderStyle.None)
                {
                    for (int i = 0; i < listView.Columns.Count; ++i)
                    {
                        if (i != 0)
                        { sb.Append("\t"); }

                        string name = null;
                        ColumnHeader column = listView.Columns[i];
                        if (column != null)
                        { name = column.Text; }
                        if (name == null)
                        { name = String.Empty; }

                        sb.Append(name);
                    }

                    sb.AppendLine();
                }

                // Rows are gathered in selection order, or in list order when copying all, and
                // null entries are dropped.
                List<ListViewItem> items = new List<ListViewItem>();

                if (!copyAll)
                {
                    // Go through the selected items list
                    for (int i = 0; i < listView.SelectedIndices.Count; ++i)
                    {
                        ListViewItem item = listView.Items[listView.SelectedIndices[i]];
                        if (item != null)
                        {
                            items.Add(item);
                        }
                    }
                }
                else
                {
                    // Go through the items list
                    for (int i = 0; i < listView.Items.Count; ++i)
                    {
                        ListViewItem item = listView.Items[i];
                        if (item != null)
                        {
                            items.Add(item);
                        }
                    }
                }

                // Each written row has exactly Columns.Count fields. For example, a row with 4
                // subitems in the 10-column metrics list gives its 4 texts followed by 6 empty
                // fields, so tabs still line up with the headers. Rows with no subitems are
                // skipped entirely.
                for (int i = 0; i < items.Count; ++i)
                {
                    ListViewItem item = items[i];
                    if (item != null && item.SubItems != null && item.SubItems.Count > 0)
                    {
                        for (int j = 0; j < listView.Columns.Count; ++j)
                        {
                            if (j != 0)
                            { sb.Append("\t"); }

                            string itemText = null;
                            if (j < item.SubItems.Count)
                            {
                                ListViewItem.ListViewSubItem subItem = item.SubItems[j];
                                if (subItem != null)
                                { itemText = subItem.Text; }
                            }
                            if (itemText == null)
                            { itemText = String.Empty; }

                            sb.Append(itemText);
                        }

                        sb.AppendLine();
                    }
                }

                // Any failure here or above is swallowed, so nothing is copied and no message is
                // shown.
                Clipboard.SetText(sb.ToString());
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Safely clean up the menu items. Keeps explorer working ok.
        /// </summary>
        protected void DisposeOfToolStripItems()
        {
            // The item is removed from the strip and unhooked before it is disposed. Setting it to
            // null makes a second call do nothing.
            if (mCopyItem != null)
            {
                // Unhook event handlers
                contextMenuStrip.Items.Remove(mCopyItem);
                mCopyItem.Click -= new EventHandler(mCopyItem_Click);

                mCopyItem.Dispose();
                mCopyItem = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Managed parts are released only on an explicit dispose, never from a finalizer.
            if (disposing)
            {
                DisposeOfToolStripItems();
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fill in the dialog
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // The base load runs first, then the controls are filled.
            base.OnLoad(e);

            try
            {
                txtParent.Text = system.Name;

                // Gets the new metrics
                AFRpcMetric[] newMetrics = system.GetRpcMetrics();

                // Gets the client-side metrics
                AFRpcMetric[] clientMetrics = system.GetClientRpcMetrics();

                // Passing null deltas leaves columns 4–6 empty on first display. Any failure is
                // swallowed, leaving the list empty with no message.
                FillRpcMetrics(newMetrics, null, clientMetrics);
            }
            catch (Exception)
            { }
        }

        private void FillRpcMetrics(IList<AFRpcMetric> newMetrics, IList<AFRpcMetric> deltaMetrics, IList<AFRpcMetric> clientMetrics)
        {
            // Stored before anything else, even when null or empty, so the next Refresh subtracts
            // exactly what was fetched here.
            lastMetrics = newMetrics;

            // BeginUpdate with EndUpdate below stops the list from redrawing once per added row.
            listMetrics.BeginUpdate();
            listMetrics.Items.Clear();

            // When there are no server metrics the list stays cleared and client metrics are not
            // shown either.
            if (newMetrics != null && newMetrics.Count > 0)
            {
                // Fill in new metrics, delta metrics, and client metrics in a single list
                foreach (var metric in newMetrics)
                {
                    // Ten strings, one per designer column. Delta and client columns stay empty
                    // unless a match is found below.
                    var values = new string[10];
                    values[0] = metric.Name;
                    values[1] = metric.Count.ToString();
                    values[2] = String.Format(Resources.FMT_millisecond, metric.Milliseconds);
                    values[3] = String.Format(Resources.FMT_millisecond, metric.MillisecondsPerCall);
                    values[4] = string.Empty;
                    values[5] = string.Empty;
                    values[6] = string.Empty;
                    values[7] = string.Empty;
                    values[8] = string.Empty;
                    values[9] = string.Empty;

                    // A linear search takes the first delta whose name matches, ignoring case, so
                    // "GetElement" matches "getelement".
                    if (deltaMetrics != null && deltaMetrics.Count > 0)
                    {
                        foreach (AFRpcMetric deltaMetric in deltaMetrics)
                        {
                            if (String.Equals(metric.Name, deltaMetric.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                values[4] = deltaMetric.Count.ToString();
                                values[5] = String.Format(Resources.FMT_millisecond, deltaMetric.Milliseconds);
                                values[6] = String.Format(Resources.FMT_millisecond, deltaMetric.MillisecondsPerCall);
                                break;
                            }
                        }
                    }

                    // Client values come from the first client metric with the same name, ignoring
                    // case, as with the deltas.
                    if (clientMetrics != null && clientMetrics.Count > 0)
                    {
                        foreach (AFRpcMetric clientMetric in clientMetrics)
                        {
                            if (String.Equals(metric.Name, clientMetric.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                values[7] = clientMetric.Count.ToString();
                                values[8] = String.Format(Resources.FMT_millisecond, clientMetric.Milliseconds);
                                values[9] = String.Format(Resources.FMT_millisecond, clientMetric.MillisecondsPerCall);
                                break;
                            }
                        }
                    }

                    ListViewItem item = new ListViewItem(values);
                    listMetrics.Items.Add(item);
                }
                
                // After adding existing metrics, if there's a client method, but no existing method with same name, add it
                foreach (AFRpcMetric clientMetric in clientMetrics)
                {
                    bool foundExistingMetric = false;

                    // Look through the new list of metrics to see if this method was called after a call to Refresh
                    foreach (AFRpcMetric newMetric in newMetrics)
                    {
                        if (String.Equals(newMetric.Name, clientMetric.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            foundExistingMetric = true;
                            break;
                        }
                    }

                    // This test is case-sensitive, unlike the name matches above, so only a client
                    // metric named exactly "GetRpcMetrics" is left out.
                    if (!foundExistingMetric && !String.Equals(clientMetric.Name, "GetRpcMetrics"))
                    {
                        var item = new ListViewItem(new string[] {
                            clientMetric.Name,
                            String.Empty,
                            String.Empty,
                            String.Empty,
                            String.Empty,
                            String.Empty,
                            String.Empty,
                            clientMetric.Count.ToString(),
                            String.Format(Resources.FMT_millisecond, clientMetric.Milliseconds),
                            String.Format(Resources.FMT_millisecond, clientMetric.MillisecondsPerCall) });
                        listMetrics.Items.Add(item);
                    }                    
                }
            }

            

            listMetrics.EndUpdate();
        }

        /// <summary>
        /// Attempt to display help for this plug-in
        /// </summary>
        /// <param name="hevent"></param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // The base handler runs first. This dialog's help topic opens only if nothing else
            // handled the request.
            base.OnHelpRequested(hevent);

            if (hevent.Handled)
            { return; }

            AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "GUID-74BA1B87-7E2A-44F4-BE7C-A793129EB930.html");

            // Marking the request handled stops other handlers from showing help as well.
            hevent.Handled = true;
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // The order matters: the new snapshot is fetched and diffed against lastMetrics
                // before FillRpcMetrics replaces lastMetrics with it.
                AFRpcMetric[] newMetrics = system.GetRpcMetrics();
                IList<AFRpcMetric> deltaMetrics = AFRpcMetric.SubtractList(newMetrics, lastMetrics);

                // Gets the client-side metrics
                AFRpcMetric[] clientMetrics = system.GetClientRpcMetrics();

                // Each Refresh shows only the change since the previous fetch, not since the
                // dialog opened.
                FillRpcMetrics(newMetrics, deltaMetrics, clientMetrics);
            }
            catch (Exception exc)
            {
                // Unlike OnLoad, failures here are shown to the user, and the list keeps its
                // previous contents.
                DisplayErrorMessage(exc);
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RpcMetricsDialog));
            this.txtParent = new System.Windows.Forms.TextBox();
            this.labelParent = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.listMetrics = new OSIsoft.AF.UI.AFListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnCalls = new System.Windows.Forms.ColumnHeader();
            this.columnDuration = new System.Windows.Forms.ColumnHeader();
            this.columnAverage = new System.Windows.Forms.ColumnHeader();
            this.columnCallsDelta = new System.Windows.Forms.ColumnHeader();
            this.columnDurationDelta = new System.Windows.Forms.ColumnHeader();
            this.columnAverageDelta = new System.Windows.Forms.ColumnHeader();
            this.columnCallsClient = new System.Windows.Forms.ColumnHeader();
            this.columnDurationClient = new System.Windows.Forms.ColumnHeader();
            this.columnAverageClient = new System.Windows.Forms.ColumnHeader();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtParent
            // 
            resources.ApplyResources(this.txtParent, "txtParent");
            this.txtParent.Name = "txtParent";
            this.txtParent.ReadOnly = true;
            // 
            // labelParent
            // 
            resources.ApplyResources(this.labelParent, "labelParent");
            this.labelParent.Name = "labelParent";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // listMetrics
            // 
            resources.ApplyResources(this.listMetrics, "listMetrics");
            this.listMetrics.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnCalls,
            this.columnDuration,
            this.columnAverage,
            this.columnCallsDelta,
            this.columnDurationDelta,
            this.columnAverageDelta,
            this.columnCallsClient,
            this.columnDurationClient,
            this.columnAverageClient});
            this.listMetrics.HideSelection = false;
            this.listMetrics.LabelEdit = false;
            this.listMetrics.MultiSelect = false;
            this.listMetrics.Name = "listMetrics";
            this.listMetrics.ReadOnly = true;
            this.listMetrics.ShowGroups = false;
            this.listMetrics.ShowItemToolTips = true;
            this.listMetrics.UseCompatibleStateImageBehavior = false;
            this.listMetrics.View = System.Windows.Forms.View.Details;
            // 
            // columnName
            // 
            this.columnName.Name = "columnName";
            resources.ApplyResources(this.columnName, "columnName");
            // 
            // columnCalls
            // 
            resources.ApplyResources(this.columnCalls, "columnCalls");
            // 
            // columnDuration
            // 
            resources.ApplyResources(this.columnDuration, "columnDuration");
            // 
            // columnAverage
            // 
            resources.ApplyResources(this.columnAverage, "columnAverage");
            // 
            // columnCallsDelta
            // 
            resources.ApplyResources(this.columnCallsDelta, "columnCallsDelta");
            // 
            // columnDurationDelta
            // 
            resources.ApplyResources(this.columnDurationDelta, "columnDurationDelta");
            // 
            // columnAverageDelta
            // 
            resources.ApplyResources(this.columnAverageDelta, "columnAverageDelta");
            // 
            // columnCallsClient
            // 
            resources.ApplyResources(this.columnCallsClient, "columnCallsClient");
            // 
            // columnDurationClient
            // 
            resources.ApplyResources(this.columnDurationClient, "columnDurationClient");
            // 
            // columnAverageClient
            // 
            resources.ApplyResources(this.columnAverageClient, "columnAverageClient");
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.CausesValidation = false;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectAllToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // RpcMetricsDialog
            // 
            this.AcceptButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ContextMenuStrip = this.contextMenuStrip;
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.txtParent);
            this.Controls.Add(this.labelParent);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.listMetrics);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RpcMetricsDialog";
            this.ShowIcon = false;
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
