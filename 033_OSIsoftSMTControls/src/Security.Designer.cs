namespace OSIsoft.SMT.Controls
    {
    partial class Security
        {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Security));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainerACL = new System.Windows.Forms.SplitContainer();
            this.listViewIdentities = new OSIsoft.SMT.Controls.ListViewEx();
            this.imageList16 = new System.Windows.Forms.ImageList(this.components);
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.tableLayoutPanelAccessHeader = new System.Windows.Forms.TableLayoutPanel();
            this.labelPermissionsFor = new System.Windows.Forms.Label();
            this.labelAllow = new System.Windows.Forms.Label();
            this.dataGridViewAccess = new System.Windows.Forms.DataGridView();
            this.Access = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CheckBox = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.splitContainerACL.Panel1.SuspendLayout();
            this.splitContainerACL.Panel2.SuspendLayout();
            this.splitContainerACL.SuspendLayout();
            this.tableLayoutPanelAccessHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAccess)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerACL
            // 
            this.splitContainerACL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerACL.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainerACL.IsSplitterFixed = true;
            this.splitContainerACL.Location = new System.Drawing.Point(0, 0);
            this.splitContainerACL.Name = "splitContainerACL";
            this.splitContainerACL.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerACL.Panel1
            // 
            this.splitContainerACL.Panel1.Controls.Add(this.listViewIdentities);
            this.splitContainerACL.Panel1.Controls.Add(this.buttonRemove);
            this.splitContainerACL.Panel1.Controls.Add(this.buttonAdd);
            // 
            // splitContainerACL.Panel2
            // 
            this.splitContainerACL.Panel2.AutoScroll = true;
            this.splitContainerACL.Panel2.Controls.Add(this.tableLayoutPanelAccessHeader);
            this.splitContainerACL.Panel2.Controls.Add(this.dataGridViewAccess);
            this.splitContainerACL.Panel2.Resize += new System.EventHandler(this.splitContainerACL_Panel2_Resize);
            this.splitContainerACL.Size = new System.Drawing.Size(174, 174);
            this.splitContainerACL.SplitterDistance = 102;
            this.splitContainerACL.TabIndex = 0;
            // 
            // listViewIdentities
            // 
            this.listViewIdentities.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewIdentities.HideSelection = false;
            this.listViewIdentities.Location = new System.Drawing.Point(0, 0);
            this.listViewIdentities.Name = "listViewIdentities";
            this.listViewIdentities.Size = new System.Drawing.Size(174, 71);
            this.listViewIdentities.SmallImageList = this.imageList16;
            this.listViewIdentities.TabIndex = 1;
            this.listViewIdentities.UseCompatibleStateImageBehavior = false;
            this.listViewIdentities.View = System.Windows.Forms.View.List;
            this.listViewIdentities.SelectedIndexChanged += new System.EventHandler(this.listViewIdentities_SelectedIndexChanged);
            // 
            // imageList16
            // 
            this.imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16.ImageStream")));
            this.imageList16.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList16.Images.SetKeyName(0, "Identity16.png");
            this.imageList16.Images.SetKeyName(1, "IdentityGray16.png");
            this.imageList16.Images.SetKeyName(2, "User.png");
            this.imageList16.Images.SetKeyName(3, "UserGray.png");
            this.imageList16.Images.SetKeyName(4, "Groups.png");
            this.imageList16.Images.SetKeyName(5, "GroupGray.png");
            // 
            // buttonRemove
            // 
            this.buttonRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRemove.Location = new System.Drawing.Point(99, 77);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(75, 23);
            this.buttonRemove.TabIndex = 3;
            this.buttonRemove.Text = "Remove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAdd.Location = new System.Drawing.Point(18, 77);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonAdd.TabIndex = 2;
            this.buttonAdd.Text = "Add...";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // tableLayoutPanelAccessHeader
            // 
            this.tableLayoutPanelAccessHeader.ColumnCount = 2;
            this.tableLayoutPanelAccessHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelAccessHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tableLayoutPanelAccessHeader.Controls.Add(this.labelPermissionsFor, 0, 0);
            this.tableLayoutPanelAccessHeader.Controls.Add(this.labelAllow, 1, 0);
            this.tableLayoutPanelAccessHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanelAccessHeader.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelAccessHeader.Name = "tableLayoutPanelAccessHeader";
            this.tableLayoutPanelAccessHeader.RowCount = 1;
            this.tableLayoutPanelAccessHeader.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelAccessHeader.Size = new System.Drawing.Size(174, 14);
            this.tableLayoutPanelAccessHeader.TabIndex = 0;
            // 
            // labelPermissionsFor
            // 
            this.labelPermissionsFor.AutoEllipsis = true;
            this.labelPermissionsFor.AutoSize = true;
            this.labelPermissionsFor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelPermissionsFor.Location = new System.Drawing.Point(0, 0);
            this.labelPermissionsFor.Margin = new System.Windows.Forms.Padding(0);
            this.labelPermissionsFor.Name = "labelPermissionsFor";
            this.labelPermissionsFor.Size = new System.Drawing.Size(129, 14);
            this.labelPermissionsFor.TabIndex = 1;
            this.labelPermissionsFor.Text = "Permissions for...";
            // 
            // labelAllow
            // 
            this.labelAllow.AutoSize = true;
            this.labelAllow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAllow.Location = new System.Drawing.Point(129, 0);
            this.labelAllow.Margin = new System.Windows.Forms.Padding(0);
            this.labelAllow.Name = "labelAllow";
            this.labelAllow.Size = new System.Drawing.Size(45, 14);
            this.labelAllow.TabIndex = 1;
            this.labelAllow.Text = "Allow";
            // 
            // dataGridViewAccess
            // 
            this.dataGridViewAccess.AllowUserToAddRows = false;
            this.dataGridViewAccess.AllowUserToDeleteRows = false;
            this.dataGridViewAccess.AllowUserToResizeRows = false;
            this.dataGridViewAccess.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewAccess.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewAccess.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridViewAccess.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridViewAccess.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewAccess.ColumnHeadersVisible = false;
            this.dataGridViewAccess.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Access,
            this.CheckBox});
            this.dataGridViewAccess.GridColor = System.Drawing.SystemColors.Window;
            this.dataGridViewAccess.Location = new System.Drawing.Point(0, 16);
            this.dataGridViewAccess.MultiSelect = false;
            this.dataGridViewAccess.Name = "dataGridViewAccess";
            this.dataGridViewAccess.ReadOnly = true;
            this.dataGridViewAccess.RowHeadersVisible = false;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridViewAccess.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewAccess.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewAccess.ShowCellErrors = false;
            this.dataGridViewAccess.ShowEditingIcon = false;
            this.dataGridViewAccess.ShowRowErrors = false;
            this.dataGridViewAccess.Size = new System.Drawing.Size(174, 52);
            this.dataGridViewAccess.TabIndex = 1;
            this.dataGridViewAccess.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAccess_CellContentClick);
            // 
            // Access
            // 
            this.Access.HeaderText = "Access";
            this.Access.Name = "Access";
            this.Access.ReadOnly = true;
            this.Access.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Access.Width = 50;
            // 
            // CheckBox
            // 
            this.CheckBox.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.CheckBox.FalseValue = "false";
            this.CheckBox.HeaderText = "CheckBox";
            this.CheckBox.Name = "CheckBox";
            this.CheckBox.ReadOnly = true;
            this.CheckBox.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.CheckBox.ThreeState = true;
            this.CheckBox.TrueValue = "true";
            // 
            // Security
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerACL);
            this.MinimumSize = new System.Drawing.Size(174, 174);
            this.Name = "Security";
            this.Size = new System.Drawing.Size(174, 174);
            this.Load += new System.EventHandler(this.Security_Load);
            this.splitContainerACL.Panel1.ResumeLayout(false);
            this.splitContainerACL.Panel2.ResumeLayout(false);
            this.splitContainerACL.ResumeLayout(false);
            this.tableLayoutPanelAccessHeader.ResumeLayout(false);
            this.tableLayoutPanelAccessHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAccess)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitContainerACL;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Label labelPermissionsFor;
        private System.Windows.Forms.Label labelAllow;
        private System.Windows.Forms.ImageList imageList16;
        private OSIsoft.SMT.Controls.ListViewEx listViewIdentities;
        private System.Windows.Forms.DataGridView dataGridViewAccess;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelAccessHeader;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Access;
        private System.Windows.Forms.DataGridViewCheckBoxColumn CheckBox;

        #endregion
    }
    }
