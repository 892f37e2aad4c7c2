/*
 * Shows the members of a PI collective in a grid and lets the user tick which ones are buffered,
 * using a PISDKBufferingConfig to read and write the settings. The constructor builds the controls
 * and columns, then initialises the buffering config from this dialog's own SDK instance.
 * Assigning Collective loads the stored buffered server names and fills the grid, one row per
 * member. On OK the grid rows are read back in member order, written to a fresh buffering config,
 * and the dialog returns OK.
 */
namespace OSIsoft.PISDKControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using PISDK;

    internal partial class AdvancedBuffSettingsDlg : Form
    {
        /// <summary>
        /// One SDK object per dialog; it is passed to Initialize both for _piClientIni here and for
        /// the config built in okButton_Click.
        /// </summary>
        private global::PISDK.PISDK _PISDK = new global::PISDK.PISDKClass();

        public AdvancedBuffSettingsDlg()
        {
            this.InitializeComponent();
            this.CreateServersDGVColumns();
            this._piClientIni = new PISDKBufferingConfig();
            // A nonzero code only raises a warning; construction carries on and _piClientIni is
            // kept and used later.
            int errorCode = this._piClientIni.Initialize(this._PISDK);
            if (errorCode != 0)
            {
                MessageBox.Show(this, global::OSIsoft.PISDKControls.Properties.Resources.BUF_PICL_INIT, global::OSIsoft.PISDKControls.Properties.Resources.BUF_ERR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        public global::PISDK.Server Collective
        {
            get
            {
                return this._server;
            }
            set
            {
                this._server = value;

                // Each assignment re-reads the buffered list from _piClientIni, replacing any list
                // set through CurrentServers, then rebuilds the grid from empty.
                this.storedBufferedServers = this._piClientIni.GetBufferedServers();
                this.populateServersDGV(true);
            }
        }

        public List<string> CurrentServers
        {
            get
            {
                return this.storedBufferedServers;
            }
            set
            {
                // This only swaps the list; the grid is not redrawn here.
                this.storedBufferedServers = value;
            }
        }

        public bool IsAutoConfigEnabled
        {
            get
            {
                return this._isAutoConfigEnabled;
            }
            set
            {
                this._isAutoConfigEnabled = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// CellEnter and CellEndEdit are both routed to the same handler.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(global::OSIsoft.PISDKControls.AdvancedBuffSettingsDlg));
            DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
            this.cancelBtn = new Button();
            this.okButton = new Button();
            this.membersLbl = new Label();
            this.serversDGV = new DataGridViewDisable();
            (this.serversDGV as ISupportInitialize).BeginInit();
            base.SuspendLayout();
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            resources.ApplyResources(this.membersLbl, "membersLbl");
            this.membersLbl.Name = "membersLbl";
            this.serversDGV.AllowUserToAddRows = false;
            this.serversDGV.AllowUserToDeleteRows = false;
            this.serversDGV.AllowUserToResizeRows = false;
            resources.ApplyResources(this.serversDGV, "serversDGV");
            this.serversDGV.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.serversDGV.BackgroundColor = SystemColors.ControlLightLight;
            this.serversDGV.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.serversDGV.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle.BackColor = SystemColors.Window;
            dataGridViewCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle.SelectionBackColor = SystemColors.ControlLightLight;
            dataGridViewCellStyle.SelectionForeColor = SystemColors.ControlText;
            dataGridViewCellStyle.WrapMode = DataGridViewTriState.False;
            this.serversDGV.DefaultCellStyle = dataGridViewCellStyle;
            this.serversDGV.MultiSelect = false;
            this.serversDGV.Name = "serversDGV";
            this.serversDGV.RowHeadersVisible = false;
            this.serversDGV.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.serversDGV.CellEndEdit += new DataGridViewCellEventHandler(this.serversDGV_CellEndEdit);
            this.serversDGV.CellEnter += new DataGridViewCellEventHandler(this.serversDGV_CellEndEdit);
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.cancelBtn;
            base.Controls.Add(this.membersLbl);
            base.Controls.Add(this.serversDGV);
            base.Controls.Add(this.okButton);
            base.Controls.Add(this.cancelBtn);
            base.Name = "AdvancedBuffSettingsDlg";
            (this.serversDGV as ISupportInitialize).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Column order matters: okButton_Click reads the Enabled check box by index 2. Only that
        /// column is editable.
        /// </summary>
        private void CreateServersDGVColumns()
        {
            DataGridViewTextBoxColumn serverCol = new DataGridViewTextBoxColumn
            {
                FillWeight = 119.5431f,
                HeaderText = "Server",
                Name = "Server",
                ReadOnly = true
            };
            DataGridViewTextBoxColumn memberTypeCol = new DataGridViewTextBoxColumn
            {
                FillWeight = 119.5431f,
                HeaderText = "Member Type",
                Name = "Member Type",
                ReadOnly = true
            };
            DataGridViewDisableCheckBoxColumn chkEnabledCol = new DataGridViewDisableCheckBoxColumn
            {
                FillWeight = 60.9137f,
                HeaderText = "Enabled",
                Name = "Enabled"
            };
            this.serversDGV.Columns.AddRange(new DataGridViewColumn[] { serverCol, memberTypeCol, chkEnabledCol });
        }

        private void populateServersDGV()
        {
            this.populateServersDGV(true);
        }

        /// <summary>
        /// Lists the members of the collective, each with its member type and whether it is one of
        /// the stored buffered servers; clearRows drops the rows listed before.
        /// </summary>
        private void populateServersDGV(bool clearRows)
        {
            if (clearRows)
            {
                this.serversDGV.Rows.Clear();
            }
            // With no collective the grid is left empty, or unchanged when clearRows is false.
            if (this._server == null)
            {
                return;
            }
            foreach (CollectiveMember member in ((IPICollective)this._server).ListMembers())
            {
                // Any node type other than primary is labelled as secondary.
                string memberType = member.NodeType == pisdkCollectiveNodeType.cntPrimary
                    ? global::OSIsoft.PISDKControls.Properties.Resources.MBRTYPE_PRIM
                    : global::OSIsoft.PISDKControls.Properties.Resources.MBRTYPE_SEC;
                // Example: with stored list {"A"}, member "A" is ticked and "B" is not; with a
                // null list no row is ticked. The match uses List.Contains, so it is
                // case-sensitive.
                bool enabled = this.storedBufferedServers != null && this.storedBufferedServers.Contains(member.Name);
                this.serversDGV.Rows.Add(member.Name, memberType, enabled);
            }
        }

        private void serversDGV_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            IPICollective collective = (IPICollective)this._server;

            // A separate config object, initialised from the same SDK instance as _piClientIni.
            PISDKBufferingConfig piCollectiveIni = new PISDKBufferingConfig();
            piCollectiveIni.Initialize(this._PISDK);

            int i = 0;
            foreach (CollectiveMember member in collective.ListMembers())
            {
                // Rows are matched to members by position, which relies on ListMembers giving
                // members in the order populateServersDGV added them.
                DataGridViewRow row = this.serversDGV.Rows[i];
                // The cast needs a bool in the cell; populateServersDGV always stores one.
                bool value = (bool)row.Cells[2].Value;

                piCollectiveIni.SetValue(SDK_BUFFSETTINSG.BUFFERED, value);
                i++;
            }
            // Setting DialogResult closes the dialog when it is shown modally.
            base.DialogResult = DialogResult.OK;
        }

        private Button cancelBtn;
        private IContainer components;
        private Button okButton;
        private DataGridViewDisable serversDGV;
        private Label membersLbl;
        private Server _server;
        private List<string> storedBufferedServers;
        private bool _isAutoConfigEnabled;
        private PISDKBufferingConfig _piClientIni;
    }
}
