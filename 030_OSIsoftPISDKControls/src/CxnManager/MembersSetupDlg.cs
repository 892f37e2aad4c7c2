 /*
  * Dialog for editing the members of a PI collective. Setting Collective fills a grid with one row
  * per member (name, node type, priority, path and two timeouts), and OK writes the edited values
  * back to the member objects. Rows are matched to members by position, so the grid must keep the
  * order ListMembers returns. CellBeginEdit and CellEndEdit together enable OK once a cell's value
  * changes, and Cancel then offers to save through the same OK handler. Collective must be set
  * before OK is pressed, since OK walks iColl.
  */
 using PISDK;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.PISDKControls.Properties;

namespace OSIsoft.PISDKControls.CxnManager
{
    internal class MembersSetupDlg : System.Windows.Forms.Form
    {
        private PISDK.Server server = null;
        private PISDK.IPICollective iColl = null;
        /// <summary>
        /// Value of the cell when its edit began, compared in CellEndEdit to decide whether OK
        /// becomes enabled.
        /// </summary>
        private object cellInitText = null;

        public MembersSetupDlg()
        {
            InitializeComponent();
            MembersSetup.AutoSize = true;
            // The name and type columns are read-only in InitializeComponent; the grey background
            // marks them as not editable.
            MembersSetup.Columns[0].DefaultCellStyle.BackColor = MembersSetup.Columns[1].DefaultCellStyle.BackColor = SystemColors.ControlLight;
        }

        public PISDK.Server Collective
        {
            get
            {
                return server;
            }
            set
            {
                server = value;
                collectiveNameLbl.Text = server.Name;
                // The member list is read through the collective interface of the same server
                // object.
                iColl = (PISDK.IPICollective)server;
                // List members
                foreach (CollectiveMember member in iColl.ListMembers())
                {
                    // This column order fixes the cell indexes okButton_Click reads back: 2
                    // priority, 3 path, 4 ConnectTimeout, 5 Timeout.
                    this.MembersSetup.Rows.Add(member.Name, member.NodeType.ToString(), member.Priority, member.Path, member.ConnectTimeout, member.Timeout);
                }

                var rowCount = iColl.ListMembers().Count;
                if (rowCount > 2)
                {
                    // Grows the form by 20 pixels for each member beyond two; with five members
                    // that is 3 × 20 = 60.
                    this.Height += (rowCount - 2) * 20;
                }

                MembersSetup.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

                try
                {
                    // Any failure finding the help file is swallowed so that setting Collective
                    // still succeeds.
                    f1HelpProvider.HelpNamespace = Utility.getHelpFile();
                }
                catch (Exception) { }
            }
        }

        private bool readOnly = true;
        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                readOnly = value;
            }
        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex];
            // OK is enabled only when the edited value differs from the one saved at
            // CellBeginEdit; the comparison uses object Equals, so the value's type counts as well
            // as its text.
            if (cell != null && cell.Value != null && !cell.Value.Equals(cellInitText))
            {
                okButton.Enabled = true;
            }
        }

        private void MembersSetup_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            DataGridViewCell cell = ((DataGridView)sender).CurrentCell;
            cellInitText = cell.Value;
        }

        private void MembersSetup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter in the grid commits every row at once, the same as clicking OK.
                okButton_Click(sender, e);
            }
        }


        /// <summary>
        /// Checks each grid row against its member in ListMembers order and writes only changed
        /// fields through the member objects. The first invalid row raises one warning; choosing
        /// Cancel there stops the loop, leaving the members already processed written.
        /// </summary>
        private void okButton_Click(object sender, System.EventArgs e)
        {
            int index = 0;
            DataGridViewRow row;
            bool badPriority = false;
            bool setConnToLD = false;
            bool badWarned = false;
            DialogResult bdRes = DialogResult.OK;

            try
            {
                ArrayList priors = new ArrayList();

                int newPriority;
                int path;
                int time;
                String strPath;
                bool p,t;

                foreach (CollectiveMember member in iColl.ListMembers())
                {
                    // TryParse replaces these with the parsed value, or 0 when parsing fails, so a
                    // priority that won't parse becomes 0 and is rejected below.
                    newPriority = -2;
                    path = time = -1;
                    row = MembersSetup.Rows[index++];

                    #region Get new values
                    strPath = row.Cells[3].Value.ToString();

                    int.TryParse(row.Cells[2].Value.ToString(), out newPriority);
                    // time holds column 4, which was filled from ConnectTimeout, and path holds
                    // column 5, filled from Timeout; p and t record whether each one parsed.
                    p = int.TryParse(row.Cells[4].Value.ToString(), out time);
                    t = int.TryParse(row.Cells[5].Value.ToString(), out path);
                    #endregion

                    // do some input checking
                    if (!p || !t || time < 0 || path < 0)
                    {
                        badPriority = true;
                    }
                    // A priority must be at least 1 or exactly -1 and must not repeat one already
                    // seen; rows with 2 and 2 make the second fail. This case also triggers the
                    // renumbering after the loop.
                    if ((newPriority < 1 && newPriority != -1) ||       // -1 is allowed for local desktop node
                        priors.Contains(newPriority))
                    {
                        badPriority = true;
                        setConnToLD = true;
                    }
                    // badWarned limits the message to one per click, however many rows are
                    // invalid.
                    if (badPriority && !badWarned)
                    {
                        badWarned = true;
                        bdRes = MessageBox.Show(this, Resources.COL_MEMCFG_BAD_ARG, Resources.SAVE_CHANGES_TITLE, MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                        if (bdRes != DialogResult.OK)
                        {
                            break;
                        }
                    }
                    // badPriority is not cleared inside the loop, so from the first bad row on
                    // each row takes its 1-based position as priority: the third row gets 3.
                    if (badPriority)
                    {
                        newPriority = index; // Give me the next number to use for that priority.
                    }

                    // Accepted priorities are recorded so later rows can be checked for
                    // duplicates.
                    priors.Add(newPriority);

                    // If we reach this, the values should be valid and we can save /
                    if (member.Priority != newPriority)
                    {
                        member.Priority = newPriority;
                    }
                    if (member.Timeout != path)
                    {
                        member.Timeout = path;
                    }
                    if (member.ConnectTimeout != time)
                    {
                        member.ConnectTimeout = time;
                    } 
                    // Paths are compared ignoring case; only a real change sets PathOverride
                    // through ICollectiveMember2.
                    if (!member.Path.ToLowerInvariant().Equals(strPath.ToLowerInvariant()))
                    {
                        ICollectiveMember2 c2 = (ICollectiveMember2)member;
                        c2.PathOverride = strPath;
                    }
                }

                DialogResult = DialogResult.None;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(this, ex.Message, Resources.PL_ERRHDLR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.No; // because i think it's more importand that I dont' allow someone in here than the more in-definate no/terminte.
            }

            // After a priority is rejected, all priorities are rewritten: the desktop connection
            // member gets 1 and the other members 2, 3, ... in list order, replacing the values
            // set in the loop.
            if (setConnToLD && bdRes == DialogResult.OK) // Meaning a parameter was changed. but we will refresh anyways.
            {
                int idx = 2;
                foreach (CollectiveMember member in iColl.ListMembers())
                {
                    if (member.NodeType == pisdkCollectiveNodeType.pisdkCollectiveNodeDesktopConnection)
                    {
                        member.Priority = 1;
                    }
                    else
                    {
                        member.Priority = idx++;
                    }
                }
            }

            if (bdRes == DialogResult.OK) // otherwise it's been cancelled above.
                this.Close();
        }

        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            // With OK disabled nothing has changed, and the button's DialogResult of Cancel, set
            // in InitializeComponent, closes a modal dialog.
            if (okButton.Enabled)
            {
                DialogResult res = MessageBox.Show(this, Resources.SAVE_CHANGES_TXT, Resources.SAVE_CHANGES_TITLE, MessageBoxButtons.YesNo);
                if (res == DialogResult.Yes)
                {
                    // Yes saves through the same validation as OK.
                    okButton_Click(sender, e);
                }
                else
                {
                    // No discards the edits and closes without touching any member.
                    DialogResult = DialogResult.None;
                    this.Close();
                }
            }
        }

        #region Automatic Code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label collectiveNameLbl;
        private System.Windows.Forms.DataGridView MembersSetup;
        private System.Windows.Forms.DataGridViewTextBoxColumn MembName;
        private System.Windows.Forms.DataGridViewTextBoxColumn MemberType;
        private System.Windows.Forms.DataGridViewTextBoxColumn Priority;
        private System.Windows.Forms.DataGridViewTextBoxColumn pathColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TimeOut;
        private System.Windows.Forms.DataGridViewTextBoxColumn ConnectTimeout;
        private System.Windows.Forms.HelpProvider f1HelpProvider;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MembersSetupDlg));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.collectiveNameLbl = new System.Windows.Forms.Label();
            this.MembersSetup = new System.Windows.Forms.DataGridView();
            this.MembName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MemberType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Priority = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pathColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TimeOut = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ConnectTimeout = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.f1HelpProvider = new System.Windows.Forms.HelpProvider();
            ((System.ComponentModel.ISupportInitialize)(this.MembersSetup)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // collectiveNameLbl
            // 
            resources.ApplyResources(this.collectiveNameLbl, "collectiveNameLbl");
            this.collectiveNameLbl.Name = "collectiveNameLbl";
            // 
            // MembersSetup
            // 
            this.MembersSetup.AllowUserToAddRows = false;
            this.MembersSetup.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.MembersSetup, "MembersSetup");
            this.MembersSetup.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.MembersSetup.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.MembersSetup.BackgroundColor = System.Drawing.Color.White;
            this.MembersSetup.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.MembName,
            this.MemberType,
            this.Priority,
            this.pathColumn,
            this.TimeOut,
            this.ConnectTimeout});
            this.MembersSetup.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.MembersSetup.MultiSelect = false;
            this.MembersSetup.Name = "MembersSetup";
            this.MembersSetup.RowHeadersVisible = false;
            this.MembersSetup.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.MembersSetup.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.MembersSetup.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.MembersSetup_CellBeginEdit);
            this.MembersSetup.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            this.MembersSetup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MembersSetup_KeyDown);
            // 
            // MembName
            // 
            this.MembName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.MembName, "MembName");
            this.MembName.Name = "MembName";
            this.MembName.ReadOnly = true;
            // 
            // MemberType
            // 
            this.MemberType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.MemberType, "MemberType");
            this.MemberType.Name = "MemberType";
            this.MemberType.ReadOnly = true;
            // 
            // Priority
            // 
            this.Priority.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.Priority, "Priority");
            this.Priority.Name = "Priority";
            // 
            // pathColumn
            // 
            this.pathColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.pathColumn, "pathColumn");
            this.pathColumn.Name = "pathColumn";
            // 
            // TimeOut
            // 
            this.TimeOut.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.TimeOut, "TimeOut");
            this.TimeOut.Name = "TimeOut";
            // 
            // ConnectTimeout
            // 
            this.ConnectTimeout.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.ConnectTimeout, "ConnectTimeout");
            this.ConnectTimeout.Name = "ConnectTimeout";
            // 
            // MembersSetupDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MembersSetup);
            this.Controls.Add(this.collectiveNameLbl);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.f1HelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.Name = "MembersSetupDlg";
            this.f1HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            ((System.ComponentModel.ISupportInitialize)(this.MembersSetup)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        // Container for component designer
        private System.ComponentModel.IContainer components = null;
        #endregion
    }
}
