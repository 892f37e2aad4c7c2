namespace OSIsoft.AF.UI.PropertyPage
{
    partial class RpcMetricsPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RpcMetricsPage));
            this.btnRefresh = new System.Windows.Forms.Button();
            this.lblServer = new System.Windows.Forms.Label();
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
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.UseMnemonic = false;
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // lblServer
            // 
            resources.ApplyResources(this.lblServer, "lblServer");
            this.lblServer.Name = "lblServer";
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
            // RpcMetricsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuStrip;
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.listMetrics);
            this.Name = "RpcMetricsPage";
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Label lblServer;
        private AFListView listMetrics;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnCalls;
        private System.Windows.Forms.ColumnHeader columnDuration;
        private System.Windows.Forms.ColumnHeader columnAverage;
        private System.Windows.Forms.ColumnHeader columnCallsDelta;
        private System.Windows.Forms.ColumnHeader columnDurationDelta;
        private System.Windows.Forms.ColumnHeader columnAverageDelta;
        private System.Windows.Forms.ColumnHeader columnCallsClient;
        private System.Windows.Forms.ColumnHeader columnDurationClient;
        private System.Windows.Forms.ColumnHeader columnAverageClient;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
    }
}
