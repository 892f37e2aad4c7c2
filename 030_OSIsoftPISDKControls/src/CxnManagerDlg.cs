/*
 * Hosts the connection manager control in a dialog with Servers, Tools and View menus, and
 * forwards most server commands to that control through MenuItemSelect. Load reads the saved view
 * options and window size from the Settings1 store into both the menu check marks and the control.
 * FormClosing writes the check marks and size back and saves them. The drop-down opening handlers
 * recompute which server commands are enabled and rebuild the column list each time a menu opens.
 * The dialog's own readOnly flag is pushed to the control and to the child dialogs it opens.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// A Custom Dialog that shows a Connection Manager
    /// </summary>
    public partial class CxnManagerDlg : Form
    {
        #region Private Members
        /// <summary>
        /// Servers collection from a new PISDK object, created in Load and released as a COM object
        /// in Dispose.
        /// </summary>
        private PISDK.Servers srvs = null;
        bool readOnly = false;
        /// <summary>
        /// Column names and visibility flags captured when the Columns menu opens; the click
        /// handler indexes both arrays by the same position, so they must stay in step.
        /// </summary>
        string[] columnNames;
        bool[] visibleStates;

        #endregion

        #region Strings
        string defServertText = "Default Server: ";
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public CxnManagerDlg()
        {
            InitializeComponent();
        }
        #endregion

        #region Property Implementations
        /// <summary>
        /// Version of the Control
        /// </summary>
        public Version AssemblyVersion
        {
            get
            {
                System.Reflection.AssemblyName assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
                return (assemblyName.Version);
            }
        }

        /// <summary>
        /// Specification of the connection preference
        /// </summary>
        public string ConnectionPreference
        {
            get { return this.cxnMgr1.ConnectionPreference; }
            set { this.cxnMgr1.ConnectionPreference = value; }
        }


        /// <summary>
        /// Specification to enable read only connections
        /// </summary>
        public Boolean ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                // The chained assignment keeps the dialog's flag and the hosted control in
                // agreement.
                this.cxnMgr1.ReadOnly = readOnly = value;
            }
        }

        #endregion

        #region Dialog Event Handlers

        private void CxnManagerDlg_Load(object sender, EventArgs e)
        {
            // An exception in any of these steps is swallowed, and the steps after the failing one
            // are not run, so the dialog opens with whatever state had been applied so far.
            try
            {
                // The designer sets the control to read-only, so this line re-applies the dialog's
                // flag; if ReadOnly was never set, the control ends up writable because the field
                // defaults to false.
                this.cxnMgr1.ReadOnly = this.readOnly;
                this.cxnMgr1.AllowSrvPropertiesPopUp = true;
                this.srvs = new PISDK.PISDKClass().Servers;
                this.defServertText = Properties.Resources.DEF_SRV_TEXT1;

                this.checkBoxesToolStripMenuItem.Checked = CxnManager.Settings1.Default.CM_ShowCheckBoxes;
                this.cxnMgr1.ShowCheckBoxes = this.checkBoxesToolStripMenuItem.Checked;

                this.iconsToolStripMenuItem.Checked = CxnManager.Settings1.Default.CM_ShowImages;
                this.cxnMgr1.ShowImages = this.iconsToolStripMenuItem.Checked;

                this.showTooltipsToolStripMenuItem.Checked = CxnManager.Settings1.Default.CM_ShowToolTips;
                // Column headers are switched on here even though the designer leaves them off.
                this.cxnMgr1.ShowColumnHeaders = true;
                this.cxnMgr1.ShowToolTips = showTooltipsToolStripMenuItem.Checked;
                
                // The inner try lets a bad stored size be ignored without abandoning the rest of
                // Load.
                try
                {
                    this.Size = CxnManager.Settings1.Default.CM_FormSize;
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }

        private void CxnManagerDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            CxnManager.Settings1.Default.CM_ShowCheckBoxes = this.checkBoxesToolStripMenuItem.Checked;
            CxnManager.Settings1.Default.CM_ShowImages = this.iconsToolStripMenuItem.Checked;
            CxnManager.Settings1.Default.CM_ShowToolTips = this.showTooltipsToolStripMenuItem.Checked;
            CxnManager.Settings1.Default.CM_FormSize = this.Size;

            // Save persists all four values together; without it the changes would last only for
            // this run.
            CxnManager.Settings1.Default.Save();
        }

        private void serversToolStripMenu_DropDownOpening(object sender, EventArgs e)
        {
            // work out if we've got selections we need to enable
            int connectedCount = this.cxnMgr1.ConnectedCount;
            int selectedCount = this.cxnMgr1.SelectedCount;

            // With 3 servers selected and 1 connected, both Disconnect and Connect are enabled;
            // Connect is disabled once every selected server is connected.
            this.disonnectToolStripMenuItem.Enabled = connectedCount > 0;
            this.connectToolStripMenuItem.Enabled = connectedCount < selectedCount;
            // SelectedServer is only read when exactly one server is selected, because the &&
            // stops evaluation otherwise.
            this.connectAsToolStripMenuItem.Enabled = (selectedCount == 1 && !this.cxnMgr1.SelectedServer.Connected);

            this.removeToolStripMenuItem.Visible = selectedCount > 0 && !this.readOnly;
            // In read-only mode the add entry and the separator before Aliases are hidden rather
            // than disabled.
            this.addServerToolStripMenuItem.Visible = this.toolStripSeparator2.Visible = !this.readOnly;
        }

        private void connectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each server command is handed to the control, which acts on its current selection.
            this.cxnMgr1.MenuItemSelect(CxnMgr.MenuItemType.Connect);
        }

        private void connectAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.cxnMgr1.MenuItemSelect(CxnMgr.MenuItemType.ConnectAs);
        }

        private void disonnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.cxnMgr1.MenuItemSelect(CxnMgr.MenuItemType.Disconnect);
        }

        private void addServerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.cxnMgr1.MenuItemSelect(CxnMgr.MenuItemType.AddServer);
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.cxnMgr1.MenuItemSelect(CxnMgr.MenuItemType.RemoveServer);
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.cxnMgr1.MenuItemSelect(CxnMgr.MenuItemType.Refresh);
        }

        private void aliasesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AliasesMaintenance dlg = new AliasesMaintenance();

            dlg.ReadOnly = this.readOnly;
            dlg.ShowDialog(this);
        }

        private void propertiesMenuItem_Click(object sender, EventArgs e)
        {
            ServerPropertiesDlg dlg = new ServerPropertiesDlg();

            // With no selection, the properties dialog shows the default server from the
            // collection obtained in Load.
            if (this.cxnMgr1.SelectedServer != null)
            {
                dlg.PIServer = this.cxnMgr1.SelectedServer;
            }
            else
            {
                dlg.PIServer = this.srvs.DefaultServer;
            }

            dlg.ReadOnly = this.readOnly;
            dlg.StartPosition = FormStartPosition.CenterParent;
            dlg.ShowDialog(this);
            // Dispose runs only after the modal ShowDialog returns, once the user has closed the
            // dialog.
            dlg.Dispose();
        }

        private void iconsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.cxnMgr1.ShowImages = this.iconsToolStripMenuItem.Checked;
        }

        private void checkBoxesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.cxnMgr1.ShowCheckBoxes = this.checkBoxesToolStripMenuItem.Checked;
        }

        private void showTooltipsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.cxnMgr1.ShowToolTips = this.showTooltipsToolStripMenuItem.Checked;
        }

        private void columnsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // The arrays are fetched again on every opening, so the menu reflects the control's
            // current columns.
            this.cxnMgr1.GetColumnVisibilityStates(out this.columnNames, out this.visibleStates);

            // Clearing removes the designer placeholder item and the entries from the previous
            // opening before one entry per column is added.
            this.columnsToolStripMenuItem.DropDownItems.Clear();

            for (int i = 0; i < this.columnNames.Length; i++)
            {
                ToolStripMenuItem item = (ToolStripMenuItem)this.columnsToolStripMenuItem.DropDownItems.Add(this.columnNames[i]);
                item.Checked = this.visibleStates[i];
            }
        }

        private void columnsToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Items added from plain text do not check on click, so the handler flips the mark
            // itself and then applies it.
            ToolStripMenuItem item = (ToolStripMenuItem)e.ClickedItem;

            // toggle the state 
            item.Checked = !item.Checked;

            // now loop to set ther actual column
            for (int i = 0; i < this.columnNames.Length; i++)
            {
                // Columns are matched by header text, so every column whose name equals the
                // clicked text changes, and the cached flag is kept in step with the control.
                if (this.columnNames[i].Equals(item.Text))
                {
                    this.visibleStates[i] = item.Checked;
                    this.cxnMgr1.SetColumnVisibility(i, item.Checked);
                }
            }
        }

        private void optionsToolStripMenuItem1_DropDownOpening(object sender, EventArgs e)
        {
            // Check marks are reloaded from the control so they show its current options each time
            // the submenu opens.
            this.iconsToolStripMenuItem.Checked = this.cxnMgr1.ShowImages;
            this.checkBoxesToolStripMenuItem.Checked = this.cxnMgr1.ShowCheckBoxes;
            this.showTooltipsToolStripMenuItem.Checked = this.cxnMgr1.ShowToolTips;
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GlobalOptionsDlg dlg = new GlobalOptionsDlg();
            dlg.StartPosition = FormStartPosition.CenterParent;
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Creates the export file chosen by the user
        /// </summary>
        private void exportKSTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.FileName = "KST.txt";

            DialogResult result = saveFileDialog1.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                string fileName = saveFileDialog1.FileName;
                try
                {
                    System.IO.StreamWriter sw = System.IO.File.CreateText(fileName);
                    sw.Close();
                }
                catch (System.Exception exception)
                {
                    // A failure to create the file is reported with the exception message instead
                    // of propagating.
                    MessageBox.Show(exception.Message);
                }
            }
        }

        #endregion

        #region IDisposable Support
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Only on explicit disposal is the PISDK Servers collection released through the COM
            // interop layer and the field cleared.
            if (disposing && this.srvs != null)
            {
                if (Marshal.IsComObject(this.srvs)) Marshal.ReleaseComObject(this.srvs);
                this.srvs = null;
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
