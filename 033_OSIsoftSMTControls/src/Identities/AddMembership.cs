/*
 * Runs a modal dialog for picking members. The caller fills the upper list through the Groups,
 * Users or Identities setter. The user copies selected rows into the lower list by double-clicking
 * or with the add button, and removes them with Delete. After OK the caller reads the picks back
 * with GetMembers. Groups and Users set _identities to null and hide the type filter. Identities
 * stores the collection and drives SetIdentityDisplay through the type combo box, which filters
 * the rows by identity type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.SMT.Controls.UsersGroups;


namespace OSIsoft.SMT.Controls.Identities
{
	public class AddMembership : System.Windows.Forms.Form
	{
		#region Private Members
		/// <summary>
		/// Holds a value only in identity mode; Load and SetIdentityDisplay check it for null, so
		/// the Groups and Users setters clear it to turn that mode off.
		/// </summary>
		private Identities _identities;

		#endregion

		#region Controls
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelServer;
        private ListViewEx listViewMembers;
        private ListViewEx listViewMembersAdded;
        private System.Windows.Forms.Button buttonAddMember;
        private System.Windows.Forms.ImageList imageListSmall;
        private HelpProvider helpProvider1;
        private Panel panelMembersAdded;
        private Panel panelMembers;
        private TableLayoutPanel tableLayoutPanelAddMembership;
        private ComboBox comboBoxType;
        private Panel panelPIServerName;
        private Panel panelType;
        private Label labelType;
        private System.ComponentModel.IContainer components;
		#endregion
		#region Constructors
		public AddMembership()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The order of these four entries sets the combo indexes 0 to 3 that the switch in
			// SetIdentityDisplay tests, so reordering them changes which identities each choice
			// shows.
			comboBoxType.Items.Add( "PI Identity");
			comboBoxType.Items.Add( "PI Group");
			comboBoxType.Items.Add( "PI User");
			comboBoxType.Items.Add( "All");

			// Add icons to image list
			imageListSmall.Images.Add( "User", Properties.Resources.User);
			imageListSmall.Images.Add( "Group", Properties.Resources.Groups);
			imageListSmall.Images.Add( "Identity", Properties.Resources.Identity16);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Only the designer container is disposed here; the child controls are released by
				// the base Form disposal that follows.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
		#region Initialize Component
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		    this.components = new System.ComponentModel.Container();
            this.listViewMembers = new OSIsoft.SMT.Controls.ListViewEx();
            this.imageListSmall = new System.Windows.Forms.ImageList(this.components);
            this.listViewMembersAdded = new OSIsoft.SMT.Controls.ListViewEx();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelMembersAdded = new System.Windows.Forms.Panel();
            this.buttonAddMember = new System.Windows.Forms.Button();
            this.panelMembers = new System.Windows.Forms.Panel();
            this.labelServer = new System.Windows.Forms.Label();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.tableLayoutPanelAddMembership = new System.Windows.Forms.TableLayoutPanel();
            this.panelPIServerName = new System.Windows.Forms.Panel();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.panelType = new System.Windows.Forms.Panel();
            this.labelType = new System.Windows.Forms.Label();
            this.panelMembersAdded.SuspendLayout();
            this.panelMembers.SuspendLayout();
            this.tableLayoutPanelAddMembership.SuspendLayout();
            this.panelPIServerName.SuspendLayout();
            this.panelType.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewMembers
            // 
            this.listViewMembers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewMembers.FullRowSelect = true;
            this.listViewMembers.HideSelection = false;
            this.listViewMembers.Location = new System.Drawing.Point(0, 0);
            this.listViewMembers.Name = "listViewMembers";
            this.listViewMembers.Size = new System.Drawing.Size(382, 90);
            this.listViewMembers.SmallImageList = this.imageListSmall;
            this.listViewMembers.TabIndex = 0;
            this.listViewMembers.UseCompatibleStateImageBehavior = false;
            this.listViewMembers.View = System.Windows.Forms.View.Details;
            this.listViewMembers.SelectedIndexChanged += new System.EventHandler(this.listViewMembers_SelectedIndexChanged);
            this.listViewMembers.DoubleClick += new System.EventHandler(this.listViewMembers_DoubleClick);
            this.listViewMembers.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewMembers_ColumnClick);
            // 
            // imageListSmall
            // 
            this.imageListSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListSmall.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListSmall.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // listViewMembersAdded
            // 
            this.listViewMembersAdded.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewMembersAdded.HideSelection = false;
            this.listViewMembersAdded.Location = new System.Drawing.Point(0, 29);
            this.listViewMembersAdded.MultiSelect = false;
            this.listViewMembersAdded.Name = "listViewMembersAdded";
            this.listViewMembersAdded.Size = new System.Drawing.Size(382, 61);
            this.listViewMembersAdded.SmallImageList = this.imageListSmall;
            this.listViewMembersAdded.TabIndex = 1;
            this.listViewMembersAdded.UseCompatibleStateImageBehavior = false;
            this.listViewMembersAdded.View = System.Windows.Forms.View.List;
            this.listViewMembersAdded.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewMembersAddedAdded_KeyUp);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonOK.Location = new System.Drawing.Point(227, 241);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(76, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "&OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonCancel.Location = new System.Drawing.Point(309, 241);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(76, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "&Cancel";
            // 
            // panelMembersAdded
            // 
            this.tableLayoutPanelAddMembership.SetColumnSpan(this.panelMembersAdded, 5);
            this.panelMembersAdded.Controls.Add(this.buttonAddMember);
            this.panelMembersAdded.Controls.Add(this.listViewMembersAdded);
            this.panelMembersAdded.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMembersAdded.Location = new System.Drawing.Point(3, 145);
            this.panelMembersAdded.Name = "panelMembersAdded";
            this.panelMembersAdded.Size = new System.Drawing.Size(382, 90);
            this.panelMembersAdded.TabIndex = 1;
            // 
            // buttonAddMember
            // 
            this.buttonAddMember.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonAddMember.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonAddMember.Location = new System.Drawing.Point(3, 0);
            this.buttonAddMember.Name = "buttonAddMember";
            this.buttonAddMember.Size = new System.Drawing.Size(76, 23);
            this.buttonAddMember.TabIndex = 0;
            this.buttonAddMember.Text = "&Add Member";
            this.buttonAddMember.Click += new System.EventHandler(this.buttonAddMember_Click);
            // 
            // panelMembers
            // 
            this.tableLayoutPanelAddMembership.SetColumnSpan(this.panelMembers, 5);
            this.panelMembers.Controls.Add(this.listViewMembers);
            this.panelMembers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMembers.Location = new System.Drawing.Point(3, 49);
            this.panelMembers.Name = "panelMembers";
            this.panelMembers.Size = new System.Drawing.Size(382, 90);
            this.panelMembers.TabIndex = 0;
            // 
            // labelServer
            // 
            this.labelServer.AutoSize = true;
            this.labelServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelServer.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelServer.Location = new System.Drawing.Point(0, 0);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new System.Drawing.Size(109, 13);
            this.labelServer.TabIndex = 6;
            this.labelServer.Text = "Select from server {0}";
            // 
            // tableLayoutPanelAddMembership
            // 
            this.tableLayoutPanelAddMembership.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelAddMembership.ColumnCount = 5;
            this.tableLayoutPanelAddMembership.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelAddMembership.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelAddMembership.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelAddMembership.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelAddMembership.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelAddMembership.Controls.Add(this.panelPIServerName, 0, 0);
            this.tableLayoutPanelAddMembership.Controls.Add(this.panelMembersAdded, 0, 3);
            this.tableLayoutPanelAddMembership.Controls.Add(this.panelMembers, 0, 2);
            this.tableLayoutPanelAddMembership.Controls.Add(this.buttonCancel, 4, 4);
            this.tableLayoutPanelAddMembership.Controls.Add(this.buttonOK, 3, 4);
            this.tableLayoutPanelAddMembership.Controls.Add(this.comboBoxType, 1, 1);
            this.tableLayoutPanelAddMembership.Controls.Add(this.panelType, 0, 1);
            this.tableLayoutPanelAddMembership.Location = new System.Drawing.Point(12, 12);
            this.tableLayoutPanelAddMembership.Name = "tableLayoutPanelAddMembership";
            this.tableLayoutPanelAddMembership.RowCount = 5;
            this.tableLayoutPanelAddMembership.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelAddMembership.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelAddMembership.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelAddMembership.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelAddMembership.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelAddMembership.Size = new System.Drawing.Size(388, 267);
            this.tableLayoutPanelAddMembership.TabIndex = 8;
            // 
            // panelPIServerName
            // 
            this.panelPIServerName.AutoSize = true;
            this.tableLayoutPanelAddMembership.SetColumnSpan(this.panelPIServerName, 5);
            this.panelPIServerName.Controls.Add(this.labelServer);
            this.panelPIServerName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPIServerName.Location = new System.Drawing.Point(3, 3);
            this.panelPIServerName.Name = "panelPIServerName";
            this.panelPIServerName.Size = new System.Drawing.Size(382, 13);
            this.panelPIServerName.TabIndex = 9;
            // 
            // comboBoxType
            // 
            this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.Location = new System.Drawing.Point(43, 22);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.Size = new System.Drawing.Size(99, 21);
            this.comboBoxType.TabIndex = 8;
            this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.comboBoxType_SelectedIndexChanged);
            // 
            // panelType
            // 
            this.panelType.AutoSize = true;
            this.panelType.Controls.Add(this.labelType);
            this.panelType.Location = new System.Drawing.Point(3, 22);
            this.panelType.Name = "panelType";
            this.panelType.Size = new System.Drawing.Size(34, 16);
            this.panelType.TabIndex = 9;
            // 
            // labelType
            // 
            this.labelType.AutoSize = true;
            this.labelType.Location = new System.Drawing.Point(-3, 3);
            this.labelType.Name = "labelType";
            this.labelType.Size = new System.Drawing.Size(34, 13);
            this.labelType.TabIndex = 0;
            this.labelType.Text = "Type:";
            // 
            // AddMembership
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(412, 291);
            this.Controls.Add(this.tableLayoutPanelAddMembership);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(420, 325);
            this.Name = "AddMembership";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Members";
            this.Load += new System.EventHandler(this.frmAddMembership_Load);
            this.panelMembersAdded.ResumeLayout(false);
            this.panelMembers.ResumeLayout(false);
            this.tableLayoutPanelAddMembership.ResumeLayout(false);
            this.tableLayoutPanelAddMembership.PerformLayout();
            this.panelPIServerName.ResumeLayout(false);
            this.panelPIServerName.PerformLayout();
            this.panelType.ResumeLayout(false);
            this.panelType.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		#region Private methods
		/// <summary>
		/// Copies every selected upper-list row into the lower list unless a row with the same Text
		/// is already there. Example: if "a" and "b" are selected and "a" was added earlier, only
		/// "b" is appended. OK is enabled as soon as at least one new row goes in.
		/// </summary>
		private void AddSelectedMembers()
		{
			// Loop through the selected users
			for (int index = 0; index < listViewMembers.SelectedItems.Count; index++)
			{
				bool memberFound = false;

				// Loop through the already added users
				for (int addedIndex = 0; addedIndex < listViewMembersAdded.Items.Count; addedIndex++)
				{
					// Duplicates are detected only by the name text, not by the description or the
					// image.
					if (listViewMembers.SelectedItems[index].Text == listViewMembersAdded.Items[addedIndex].Text)
					{
						memberFound = true;
						break;
					}
				}
				if (!memberFound)
				{
					ListViewItem item = listViewMembersAdded.Items.Add(listViewMembers.SelectedItems[index].Text,listViewMembers.SelectedItems[index].ImageKey );
					// Every setter gives each source row a description sub-item, so index 1
					// exists. GetMembers later relies on each added row carrying this second
					// column.
					item.SubItems.Add(this.listViewMembers.SelectedItems[index].SubItems[1].Text);
					this.buttonOK.Enabled = true;

				}
			}
		}
	    #endregion

		#region Event methods
        /// <summary>
        /// Double-clicking a row adds the current selection, the same as the add button.
        /// </summary>
        private void listViewMembers_DoubleClick(object sender, System.EventArgs e)
        {
			AddSelectedMembers();
        }

        private void buttonAddMember_Click(object sender, System.EventArgs e)
        {
            AddSelectedMembers();
        }
        		
		private void listViewMembersAddedAdded_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Only the Delete key removes rows; other keys are ignored.
			if ( e.KeyCode == System.Windows.Forms.Keys.Delete )
			{
				// Walks backwards because each Remove also drops the item from SelectedItems. With
				// three selected rows it removes indexes 2, 1 and 0, so the lower indexes stay
				// valid while the collection shrinks.
				for ( int index = listViewMembersAdded.SelectedItems.Count - 1; index >= 0; index -- )
                {
					listViewMembersAdded.SelectedItems[index].Remove();
                }

				// Once the lower list is empty there is nothing to return, so OK is disabled
				// again; Cancel stays available.
				if ( listViewMembersAdded.Items.Count == 0 )
                {
					buttonOK.Enabled = false;
                }
            }
		}

		private void listViewMembers_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
		}

		/// <summary>
		/// Keeps the add button usable only while at least one upper-list row is selected.
		/// </summary>
		private void listViewMembers_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( listViewMembers.SelectedItems.Count > 0 )
            {
				buttonAddMember.Enabled = true;
            }
            else
            {
				buttonAddMember.Enabled = false;
            }
		}
		
        /// <summary>
        /// Both buttons start disabled; the selection handler and AddSelectedMembers enable them
        /// later.
        /// </summary>
        private void frmAddMembership_Load(object sender, System.EventArgs e)
        {
			this.buttonAddMember.Enabled = false;
			this.buttonOK.Enabled = false;
            this.helpProvider1.SetHelpString(this.buttonOK, "Close the dialog box, saving any changes you\nhave made.");
            this.helpProvider1.SetHelpString(this.buttonCancel, "Close the dialog box without saving any changes\nyou have made.");

            // The Groups and Users setters clear the identities, so only identity mode refills the
            // list here.
            if (_identities != null)
                SetIdentityDisplay();
		}
		

		#endregion

		#region Public methods
		/// <summary>
		/// Builds the result in the order the rows appear in the lower list, reading the name from
		/// Text and the description from the second sub-item. Returns an empty list when nothing
		/// was added.
		/// </summary>
		public List<PINameDescription> GetMembers ()
		{
			List<PINameDescription> Members = new List<PINameDescription>(this.listViewMembersAdded.Items.Count);

			// Loop through the already added users
			for (int iii = 0; iii < this.listViewMembersAdded.Items.Count; iii++)
            {
				Members.Add( new PINameDescription(this.listViewMembersAdded.Items[iii].Text, this.listViewMembersAdded.Items[iii].SubItems[1].Text));
            }
			return Members;
		}
		#endregion
		#region Public properties
		#region GROUPS
		/// <summary>
		/// Write-only property that switches the dialog to group mode. Clear removes both items and
		/// columns, so assigning again rebuilds the two columns instead of stacking them. A null
		/// list leaves the upper list empty but still relabels the dialog.
		/// </summary>
		public List<Group> Groups
		{
			set
			{
				ListViewItem		item = null;

				// Clearing the identities marks the dialog as not being in identity mode, so
				// SetIdentityDisplay does nothing.
				this.panelType.Visible = false;
				this.comboBoxType.Visible = false;
				_identities = null;

				this.listViewMembers.Clear();

				if( value != null)
				{
					foreach( Group group in value)
					{
						// Image index 1 is the group image added in the constructor.
						item = listViewMembers.Items.Add( group.Name, 1);

						item.SubItems.Add( group.Description);
					}
				}

				this.Text = "Select Groups";
				this.Icon = Icon.FromHandle( ((Bitmap)this.imageListSmall.Images[1]).GetHicon());
				this.buttonAddMember.Text = "&Add Group";
				this.listViewMembers.Columns.Add( "Group", -2, HorizontalAlignment.Left);
				this.listViewMembers.Columns.Add( "Description", -2, HorizontalAlignment.Left);
				// A width of -2 is the WinForms auto-size value; it is reapplied after the columns
				// are created.
				this.listViewMembers.Columns[0].Width = -2;
				this.listViewMembers.Columns[1].Width = -2;
                this.helpProvider1.SetHelpString(this.labelServer, "Server from which groups are listed.");
                this.helpProvider1.SetHelpString(this.listViewMembers, "Lists the groups on the server.");
                this.helpProvider1.SetHelpString(this.listViewMembersAdded, "Lists the groups which have been added to the user.  To remove\na group, highlight it and press the DELETE key.");
			}
		}
		#endregion
		#region USERS
		/// <summary>
		/// Mirrors the Groups setter for user accounts, using image index 0 and user-specific
		/// captions and help text.
		/// </summary>
		public List<User> Users
		{
			set
			{
				ListViewItem		item = null;

				this.panelType.Visible = false;
				this.comboBoxType.Visible = false;
				_identities = null;

				this.listViewMembers.Clear();

				if( value != null)
				{
					foreach( User user in value)
					{
						item = listViewMembers.Items.Add( user.Name, 0);

						item.SubItems.Add( user.Description);
					}
				}

				this.Text = "Select Users";
				this.Icon = Icon.FromHandle( ((Bitmap)this.imageListSmall.Images[0]).GetHicon());
				this.buttonAddMember.Text = "&Add User";
				this.listViewMembers.Columns.Add( "Username", -2, HorizontalAlignment.Left);
				this.listViewMembers.Columns.Add( "Description", -2, HorizontalAlignment.Left);
				this.listViewMembers.Columns[0].Width = -2;
				this.listViewMembers.Columns[1].Width = -2;
                this.helpProvider1.SetHelpString(this.labelServer, "Server from which user accounts are listed.");
                this.helpProvider1.SetHelpString(this.listViewMembers, "Lists the user accounts on the server.");
                this.helpProvider1.SetHelpString(this.listViewMembersAdded, "Lists the user accounts which have been added to the group.  To remove\na user, highlight it and press the DELETE key.");
			}
		}
		#endregion
		#region IDENTITIES
		/// <summary>
		/// With the passed collection of Identities, the PIIdentitySelector list view will display
		/// the Identities according to the PIIdentityType selected.
		/// </summary>
		public Identities Identities
		{
			// Turns on identity mode by showing the type filter and storing the collection. The
			// value must not be null, because its PIServer name is read at the end.
			set
			{
				this.panelType.Visible = true;
				this.comboBoxType.Visible = true;

				this.listViewMembers.Clear();
				_identities = value;

				// Selecting index 0 shows PI identities first. When this changes the index,
				// comboBoxType_SelectedIndexChanged fires and runs SetIdentityDisplay, and Load
				// refills the list again when the form opens.
				this.comboBoxType.SelectedIndex = 0;

				this.Text = "Select";
				this.Icon = Icon.FromHandle( ((Bitmap)this.imageListSmall.Images[2]).GetHicon());
				this.buttonAddMember.Text = "&Add";
				this.listViewMembers.Columns.Add( "Name", -2, HorizontalAlignment.Left);
				this.listViewMembers.Columns.Add( "Description", -2, HorizontalAlignment.Left);
				this.listViewMembers.Columns[0].Width = -2;
				this.listViewMembers.Columns[1].Width = -2;
				// Fills the "{0}" placeholder in the label. After the first formatting the
				// placeholder is gone, so a later Server or Identities assignment does not replace
				// the name.
				this.labelServer.Text = string.Format(this.labelServer.Text, value.PIServer.Name);
			}
		}

		/// <summary>
		/// Rebuilds the upper list from _identities according to the type combo box and skips
		/// disabled identities. Rows are collected first and added with one AddRange inside
		/// BeginUpdate/EndUpdate, so the list is redrawn only once.
		/// </summary>
		private void SetIdentityDisplay()
		{
			if( _identities != null)
			{
				List<ListViewItem>		lvi;

				using ( CursorHelper cursor = new CursorHelper())
				{
					lvi = new List<ListViewItem>();
					this.listViewMembers.BeginUpdate();
					try
					{
						listViewMembers.Items.Clear();

						// Each tag is an image key registered in the constructor, so the row shows
						// the icon for its identity type.
						string tag = string.Empty;

						foreach( Identity identity in _identities)
						{
							if( identity.Disabled == false)
							{
                                // Cases 0 to 2 keep only identities of the matching type; continue
                                // moves on to the next identity without adding a row. Case 3 adds
                                // every enabled identity and picks the image key from its type.
                                switch (comboBoxType.SelectedIndex)
                                {
                                    case 0:     // PI Identities
                                        if (identity.Type != OSIsoft.SMT.Controls.Identities.Type.PIPrincipal)
                                            continue;

                                        tag = "Identity";
                                        lvi.Add(new ListViewItem(new string[] { identity.Name, identity.Description }, tag));
                                        break;
                                    case 1:     // PI Group
                                        if (identity.Type != OSIsoft.SMT.Controls.Identities.Type.PIGroup)
                                            continue;

                                        tag = "Group";
                                        lvi.Add(new ListViewItem(new string[] { identity.Name, identity.Description }, tag));
                                        break;
                                    case 2:     // PI User
                                        if (identity.Type != OSIsoft.SMT.Controls.Identities.Type.PIUser)
                                            continue;

                                        tag = "User";
                                        lvi.Add(new ListViewItem(new string[] { identity.Name, identity.Description }, tag));
                                        break;
                                    case 3:     // All
                                        switch (identity.Type)
                                        {
                                            case OSIsoft.SMT.Controls.Identities.Type.PIPrincipal:
                                                tag = "Identity";
                                                break;
                                            case OSIsoft.SMT.Controls.Identities.Type.PIUser:
                                                tag = "User";
                                                break;
                                            case OSIsoft.SMT.Controls.Identities.Type.PIGroup:
                                                tag = "Group";
                                                break;
                                        }

                                        lvi.Add(new ListViewItem(new string[] { identity.Name, identity.Description }, tag));
                                        break;
                                    default:
                                        break;
                                }
							}
						}

						// Before this call the list is empty because Items.Clear ran earlier;
						// columns are kept, so only the rows change between filter choices.
						this.listViewMembers.Items.AddRange(	lvi.ToArray());

						foreach( ColumnHeader column in this.listViewMembers.Columns)
                        {
							// Widths are reset after the new rows arrive so that the auto-size
							// applies to the current list.
							column.Width = -2;
                        }
					}
					finally
					{
						// In finally so that drawing of the list resumes even if building the rows
						// throws.
						this.listViewMembers.EndUpdate();
					}
				}
			}
		}
		#endregion
		/// <summary>
		/// Write-only property that formats the server name into the label placeholder, with the
		/// same one-time behaviour as the Identities setter.
		/// </summary>
		public string Server
		{
			set {this.labelServer.Text = string.Format(this.labelServer.Text, value);}
		}
		#endregion

		/// <summary>
		/// Rebuilding clears the upper list, so any earlier selection is gone; the add button is
		/// disabled to match until a new row is selected.
		/// </summary>
		private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetIdentityDisplay();

			// reset "add" button when the type changes
			this.buttonAddMember.Enabled = false;
		}
	}
}
