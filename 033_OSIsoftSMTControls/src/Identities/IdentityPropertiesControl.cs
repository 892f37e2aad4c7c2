/*
 * A WinForms user control that shows and edits the properties of one of three kinds of account: a
 * user, a group or a general identity. Setting SelectedUser, SelectedGroup or SelectedIdentity
 * copies the given object, records the kind in _identityType and redraws the display, and the Load
 * handler redraws again for that kind. Edits in the name and description boxes are trimmed and
 * written to the copy of the active kind. The flag check boxes write only to the identity copy.
 * Each of these edits raises IdentityChanged. A _loading flag stops the check-box handlers while
 * the identity display is being filled and while check-box enabling is recomputed. Callers read
 * the edited copy back through the same property they set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.SMT.Controls.Properties;
using OSIsoft.SMT.Controls.UsersGroups;
using PISDK;

namespace OSIsoft.SMT.Controls.Identities
{
    /// <summary>
    /// Represents the identity properties user control.
    /// </summary> 
    public class IdentityPropertiesControl : System.Windows.Forms.UserControl
    {
        #region "Events"

        /// <summary>
        /// Identity Changed event occurs when the Identity is changed in any way.
        /// </summary>
        public event EventHandler<EventArgs> IdentityChanged;

        #endregion

        #region "Fields"

        /// <summary>
        /// Selects the branch taken by Load and by both text handlers; it defaults to user, so a
        /// control loaded with nothing selected draws the user layout.
        /// </summary>
        private PISDKIdentityType _identityType = PISDKIdentityType.PISDKIdentityType_User;
        /// <summary>
        /// Copied into labelServerName by each display method; setting it does not redraw, so it
        /// must be set before a Selected* property or before Load for the label to show it.
        /// </summary>
        private string _piServerName = string.Empty;
        /// <summary>
        /// Copies owned by the control; only the one matching _identityType receives name and
        /// description edits, and only _selectedIdentity receives flag edits.
        /// </summary>
        private User _selectedUser;
        private Group _selectedGroup;
        private Identity _selectedIdentity;
        private IContainer components = null;
        private CheckBox checkBoxNoDelete;
        private CheckBox checkBoxTrustDisabled;
        private CheckBox checkBoxMappingDisabled;
        private CheckBox checkBoxDisabled;
        private RequiredTextBox requiredTextBoxName;
        private Label labelServerName;
        private Label labelServer;
        private Label labelName;
        private Label labelDescription;
        private Label labelItemName;
        private Label labelDivider;
        private PictureBox pictureBoxIcon;
        private TextBox textBoxDescription;
        private HelpProvider helpProvider1;
        private CheckBox checkBoxExplicitLoginDisabled;
        private Label labelType;
        private TextBox textBoxType;
        private TableLayoutPanel tableLayoutPanelDetails;
        private Panel panelServer;
        private Panel panelName;
        private Panel panelDescription;
        private Panel panelServerName;
        private Panel panelType;
        /// <summary>
        /// True while SetIdentityDispay assigns the check boxes and while SetCheckBoxStates runs;
        /// the check-box handlers skip their write-back and event while it is set.
        /// </summary>
        private bool _loading;

        #endregion

        #region "Constructors"

        /// <summary>
        /// Constructs the identity properties control for use in a Utility.
        /// </summary>
        public IdentityPropertiesControl()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.checkBoxExplicitLoginDisabled = new System.Windows.Forms.CheckBox();
            this.checkBoxNoDelete = new System.Windows.Forms.CheckBox();
            this.checkBoxTrustDisabled = new System.Windows.Forms.CheckBox();
            this.checkBoxMappingDisabled = new System.Windows.Forms.CheckBox();
            this.checkBoxDisabled = new System.Windows.Forms.CheckBox();
            this.labelServerName = new System.Windows.Forms.Label();
            this.labelServer = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelItemName = new System.Windows.Forms.Label();
            this.labelDivider = new System.Windows.Forms.Label();
            this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.labelType = new System.Windows.Forms.Label();
            this.textBoxType = new System.Windows.Forms.TextBox();
            this.requiredTextBoxName = new OSIsoft.SMT.Controls.RequiredTextBox(this.components);
            this.tableLayoutPanelDetails = new System.Windows.Forms.TableLayoutPanel();
            this.panelServer = new System.Windows.Forms.Panel();
            this.panelName = new System.Windows.Forms.Panel();
            this.panelDescription = new System.Windows.Forms.Panel();
            this.panelServerName = new System.Windows.Forms.Panel();
            this.panelType = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            this.tableLayoutPanelDetails.SuspendLayout();
            this.panelServer.SuspendLayout();
            this.panelName.SuspendLayout();
            this.panelDescription.SuspendLayout();
            this.panelServerName.SuspendLayout();
            this.panelType.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxExplicitLoginDisabled
            // 
            this.checkBoxExplicitLoginDisabled.AutoSize = true;
            this.tableLayoutPanelDetails.SetColumnSpan(this.checkBoxExplicitLoginDisabled, 2);
            this.checkBoxExplicitLoginDisabled.Location = new System.Drawing.Point(3, 200);
            this.checkBoxExplicitLoginDisabled.Name = "checkBoxExplicitLoginDisabled";
            this.checkBoxExplicitLoginDisabled.Size = new System.Drawing.Size(207, 17);
            this.checkBoxExplicitLoginDisabled.TabIndex = 12;
            this.checkBoxExplicitLoginDisabled.Text = "{0} cannot be used for an explicit login";
            this.checkBoxExplicitLoginDisabled.UseVisualStyleBackColor = true;
            this.checkBoxExplicitLoginDisabled.CheckedChanged += new System.EventHandler(this.checkBoxExplicitLoginDisabled_CheckedChanged);
            // 
            // checkBoxNoDelete
            // 
            this.checkBoxNoDelete.AutoSize = true;
            this.tableLayoutPanelDetails.SetColumnSpan(this.checkBoxNoDelete, 2);
            this.checkBoxNoDelete.Location = new System.Drawing.Point(3, 108);
            this.checkBoxNoDelete.Name = "checkBoxNoDelete";
            this.checkBoxNoDelete.Size = new System.Drawing.Size(129, 17);
            this.checkBoxNoDelete.TabIndex = 8;
            this.checkBoxNoDelete.Text = "{0} cannot be deleted";
            this.checkBoxNoDelete.UseVisualStyleBackColor = true;
            this.checkBoxNoDelete.CheckedChanged += new System.EventHandler(this.checkBoxNoDelete_CheckedChanged);
            // 
            // checkBoxTrustDisabled
            // 
            this.checkBoxTrustDisabled.AutoSize = true;
            this.tableLayoutPanelDetails.SetColumnSpan(this.checkBoxTrustDisabled, 2);
            this.checkBoxTrustDisabled.Location = new System.Drawing.Point(3, 177);
            this.checkBoxTrustDisabled.Name = "checkBoxTrustDisabled";
            this.checkBoxTrustDisabled.Size = new System.Drawing.Size(164, 17);
            this.checkBoxTrustDisabled.TabIndex = 11;
            this.checkBoxTrustDisabled.Text = "{0} cannot be used in a Trust";
            this.checkBoxTrustDisabled.UseVisualStyleBackColor = true;
            this.checkBoxTrustDisabled.CheckedChanged += new System.EventHandler(this.checkBoxTrustDisabled_CheckedChanged);
            // 
            // checkBoxMappingDisabled
            // 
            this.checkBoxMappingDisabled.AutoSize = true;
            this.tableLayoutPanelDetails.SetColumnSpan(this.checkBoxMappingDisabled, 2);
            this.checkBoxMappingDisabled.Location = new System.Drawing.Point(3, 154);
            this.checkBoxMappingDisabled.Name = "checkBoxMappingDisabled";
            this.checkBoxMappingDisabled.Size = new System.Drawing.Size(181, 17);
            this.checkBoxMappingDisabled.TabIndex = 10;
            this.checkBoxMappingDisabled.Text = "{0} cannot be used in a Mapping";
            this.checkBoxMappingDisabled.UseVisualStyleBackColor = true;
            this.checkBoxMappingDisabled.CheckedChanged += new System.EventHandler(this.checkBoxMappingDisabled_CheckedChanged);
            // 
            // checkBoxDisabled
            // 
            this.checkBoxDisabled.AutoSize = true;
            this.tableLayoutPanelDetails.SetColumnSpan(this.checkBoxDisabled, 2);
            this.checkBoxDisabled.Location = new System.Drawing.Point(3, 131);
            this.checkBoxDisabled.Name = "checkBoxDisabled";
            this.checkBoxDisabled.Size = new System.Drawing.Size(92, 17);
            this.checkBoxDisabled.TabIndex = 9;
            this.checkBoxDisabled.Text = "{0} is disabled";
            this.checkBoxDisabled.UseVisualStyleBackColor = true;
            this.checkBoxDisabled.CheckedChanged += new System.EventHandler(this.checkBoxDisabled_CheckedChanged);
            // 
            // labelServerName
            // 
            this.labelServerName.AutoEllipsis = true;
            this.labelServerName.AutoSize = true;
            this.labelServerName.BackColor = System.Drawing.Color.Transparent;
            this.labelServerName.Location = new System.Drawing.Point(-2, 2);
            this.labelServerName.Name = "labelServerName";
            this.labelServerName.Size = new System.Drawing.Size(69, 13);
            this.labelServerName.TabIndex = 0;
            this.labelServerName.Text = "Server Name";
            // 
            // labelServer
            // 
            this.labelServer.AutoSize = true;
            this.labelServer.BackColor = System.Drawing.Color.Transparent;
            this.labelServer.Location = new System.Drawing.Point(-2, 2);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new System.Drawing.Size(41, 13);
            this.labelServer.TabIndex = 0;
            this.labelServer.Text = "Server:";
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.BackColor = System.Drawing.Color.Transparent;
            this.labelName.Location = new System.Drawing.Point(-2, 3);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.BackColor = System.Drawing.Color.Transparent;
            this.labelDescription.Location = new System.Drawing.Point(-3, 3);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(63, 13);
            this.labelDescription.TabIndex = 0;
            this.labelDescription.Text = "Description:";
            // 
            // labelItemName
            // 
            this.labelItemName.AutoEllipsis = true;
            this.labelItemName.AutoSize = true;
            this.labelItemName.BackColor = System.Drawing.Color.Transparent;
            this.labelItemName.Location = new System.Drawing.Point(50, 20);
            this.labelItemName.Name = "labelItemName";
            this.labelItemName.Size = new System.Drawing.Size(58, 13);
            this.labelItemName.TabIndex = 0;
            this.labelItemName.Text = "Item Name";
            // 
            // labelDivider
            // 
            this.labelDivider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDivider.BackColor = System.Drawing.Color.Transparent;
            this.labelDivider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelDivider.Location = new System.Drawing.Point(3, 58);
            this.labelDivider.Name = "labelDivider";
            this.labelDivider.Size = new System.Drawing.Size(258, 2);
            this.labelDivider.TabIndex = 1;
            // 
            // pictureBoxIcon
            // 
            this.pictureBoxIcon.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxIcon.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBoxIcon.Location = new System.Drawing.Point(12, 12);
            this.pictureBoxIcon.Name = "pictureBoxIcon";
            this.pictureBoxIcon.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxIcon.TabIndex = 29;
            this.pictureBoxIcon.TabStop = false;
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDescription.Location = new System.Drawing.Point(72, 50);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.Size = new System.Drawing.Size(158, 26);
            this.textBoxDescription.TabIndex = 5;
            this.textBoxDescription.TextChanged += new System.EventHandler(this.textBoxDescription_TextChanged);
            // 
            // labelType
            // 
            this.labelType.AutoSize = true;
            this.labelType.Location = new System.Drawing.Point(-2, 3);
            this.labelType.Name = "labelType";
            this.labelType.Size = new System.Drawing.Size(34, 13);
            this.labelType.TabIndex = 0;
            this.labelType.Text = "Type:";
            // 
            // textBoxType
            // 
            this.textBoxType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxType.Location = new System.Drawing.Point(72, 82);
            this.textBoxType.Name = "textBoxType";
            this.textBoxType.ReadOnly = true;
            this.textBoxType.Size = new System.Drawing.Size(158, 20);
            this.textBoxType.TabIndex = 7;
            // 
            // requiredTextBoxName
            // 
            this.requiredTextBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requiredTextBoxName.Location = new System.Drawing.Point(72, 24);
            this.requiredTextBoxName.Name = "requiredTextBoxName";
            this.requiredTextBoxName.RequiredText = "Required";
            this.requiredTextBoxName.Size = new System.Drawing.Size(158, 20);
            this.requiredTextBoxName.TabIndex = 3;
            this.requiredTextBoxName.TextChanged += new System.EventHandler(this.requiredTextBoxName_TextChanged);
            // 
            // tableLayoutPanelDetails
            // 
            this.tableLayoutPanelDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelDetails.ColumnCount = 2;
            this.tableLayoutPanelDetails.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelDetails.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelDetails.Controls.Add(this.checkBoxDisabled, 0, 5);
            this.tableLayoutPanelDetails.Controls.Add(this.checkBoxExplicitLoginDisabled, 0, 8);
            this.tableLayoutPanelDetails.Controls.Add(this.textBoxType, 1, 3);
            this.tableLayoutPanelDetails.Controls.Add(this.checkBoxTrustDisabled, 0, 7);
            this.tableLayoutPanelDetails.Controls.Add(this.checkBoxNoDelete, 0, 4);
            this.tableLayoutPanelDetails.Controls.Add(this.checkBoxMappingDisabled, 0, 6);
            this.tableLayoutPanelDetails.Controls.Add(this.panelServer, 0, 0);
            this.tableLayoutPanelDetails.Controls.Add(this.requiredTextBoxName, 1, 1);
            this.tableLayoutPanelDetails.Controls.Add(this.panelName, 0, 1);
            this.tableLayoutPanelDetails.Controls.Add(this.panelDescription, 0, 2);
            this.tableLayoutPanelDetails.Controls.Add(this.panelServerName, 1, 0);
            this.tableLayoutPanelDetails.Controls.Add(this.textBoxDescription, 1, 2);
            this.tableLayoutPanelDetails.Controls.Add(this.panelType, 0, 3);
            this.tableLayoutPanelDetails.Location = new System.Drawing.Point(15, 70);
            this.tableLayoutPanelDetails.Name = "tableLayoutPanelDetails";
            this.tableLayoutPanelDetails.RowCount = 9;
            this.tableLayoutPanelDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDetails.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDetails.Size = new System.Drawing.Size(233, 220);
            this.tableLayoutPanelDetails.TabIndex = 2;
            // 
            // panelServer
            // 
            this.panelServer.AutoSize = true;
            this.panelServer.Controls.Add(this.labelServer);
            this.panelServer.Location = new System.Drawing.Point(3, 3);
            this.panelServer.Name = "panelServer";
            this.panelServer.Size = new System.Drawing.Size(42, 15);
            this.panelServer.TabIndex = 0;
            // 
            // panelName
            // 
            this.panelName.AutoSize = true;
            this.panelName.Controls.Add(this.labelName);
            this.panelName.Location = new System.Drawing.Point(3, 24);
            this.panelName.Name = "panelName";
            this.panelName.Size = new System.Drawing.Size(39, 16);
            this.panelName.TabIndex = 2;
            // 
            // panelDescription
            // 
            this.panelDescription.AutoSize = true;
            this.panelDescription.Controls.Add(this.labelDescription);
            this.panelDescription.Location = new System.Drawing.Point(3, 50);
            this.panelDescription.Name = "panelDescription";
            this.panelDescription.Size = new System.Drawing.Size(63, 16);
            this.panelDescription.TabIndex = 4;
            // 
            // panelServerName
            // 
            this.panelServerName.AutoSize = true;
            this.panelServerName.Controls.Add(this.labelServerName);
            this.panelServerName.Location = new System.Drawing.Point(72, 3);
            this.panelServerName.Name = "panelServerName";
            this.panelServerName.Size = new System.Drawing.Size(70, 15);
            this.panelServerName.TabIndex = 1;
            // 
            // panelType
            // 
            this.panelType.AutoSize = true;
            this.panelType.Controls.Add(this.labelType);
            this.panelType.Location = new System.Drawing.Point(3, 82);
            this.panelType.Name = "panelType";
            this.panelType.Size = new System.Drawing.Size(35, 16);
            this.panelType.TabIndex = 6;
            // 
            // IdentityPropertiesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelDetails);
            this.Controls.Add(this.labelItemName);
            this.Controls.Add(this.labelDivider);
            this.Controls.Add(this.pictureBoxIcon);
            this.MinimumSize = new System.Drawing.Size(265, 271);
            this.Name = "IdentityPropertiesControl";
            this.Size = new System.Drawing.Size(265, 307);
            this.Load += new System.EventHandler(this.IdentityPropertiesControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            this.tableLayoutPanelDetails.ResumeLayout(false);
            this.tableLayoutPanelDetails.PerformLayout();
            this.panelServer.ResumeLayout(false);
            this.panelServer.PerformLayout();
            this.panelName.ResumeLayout(false);
            this.panelName.PerformLayout();
            this.panelDescription.ResumeLayout(false);
            this.panelDescription.PerformLayout();
            this.panelServerName.ResumeLayout(false);
            this.panelServerName.PerformLayout();
            this.panelType.ResumeLayout(false);
            this.panelType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region "Properties"

        /// <summary>
        /// Gets or sets the PI Server name or the Source Collective name.
        /// </summary>
        public string PIServerName
        {
            get
            {
                return _piServerName;
            }
            // Only stores the name; the label keeps its old text until the next display method
            // runs.
            set
            {
                _piServerName = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected user.
        /// </summary>
        public User SelectedUser
        {
            get
            {
                return _selectedUser;
            }
            set
            {
                // The kind is switched before copying, so later text edits go to the user copy
                // even when value is null.
                _identityType = PISDKIdentityType.PISDKIdentityType_User;

                if (value != null)
                {
                    // A new User is built from the given one, so name and description edits land
                    // on this copy and reach the caller only through the SelectedUser getter.
                    _selectedUser = new User(value.Name);
                    _selectedUser.Description = value.Description;
                    _selectedUser.Groups = value.Groups;
                }
                else
                {
                    // With null the name and description boxes keep their previous text, because
                    // SetUserDisplay only writes them when a user exists.
                    _selectedUser = null;
                }

                SetUserDisplay();
            }
        }

        /// <summary>
        /// Gets or sets the selected group.
        /// </summary>
        public Group SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                _identityType = PISDKIdentityType.PISDKIdentityType_Group;

                if (value != null)
                {
                    // A new Group is built from the given one, so name and description edits stay
                    // on this copy until the caller reads SelectedGroup back.
                    _selectedGroup = new Group(value.Name);
                    _selectedGroup.Description = value.Description;
                    _selectedGroup.Users = value.Users;
                }
                else
                {
                    _selectedGroup = null;
                }

                SetGroupDisplay();
            }
        }

        /// <summary>
        /// Gets or sets the selected identity.
        /// </summary>
        public Identity SelectedIdentity
        {
            get
            {
                return _selectedIdentity;
            }
            set
            {
                _identityType = PISDKIdentityType.PISDKIdentityType_General;

                if (value != null)
                {
                    // The identity is rebuilt through the Identity(Identity) constructor, and all
                    // later edits in this control go to that result.
                    _selectedIdentity = new Identity(value);
                }
                else
                {
                    _selectedIdentity = null;
                }

                SetIdentityDispay();
            }
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Update the User Properties UI to the current User.
        /// </summary>
        private void SetUserDisplay()
        {
            helpProvider1.SetHelpString(labelItemName, "Identifies the user account.");
            helpProvider1.SetHelpString(requiredTextBoxName, "Provides a space for you to rename the user.");
            helpProvider1.SetHelpString(textBoxDescription,
                "Provides a space for you to type any text describing the user\naccount or the user.");

            // The icon is replaced on every redraw, so it always matches the current kind.
            pictureBoxIcon.Image = Resources.UserIcon.ToBitmap();

            if (SelectedUser != null)
            {
                labelItemName.Text = SelectedUser.Name;
                // Setting the text fires requiredTextBoxName_TextChanged when it differs, which
                // writes the trimmed name back to _selectedUser and raises IdentityChanged.
                requiredTextBoxName.Text = SelectedUser.Name;
                textBoxDescription.Text = SelectedUser.Description;
            }

            labelName.Text = "Username:";
            labelServerName.Text = _piServerName;
            this.Text = "User Properties";

            // Hides the flag check boxes and the type row, because only general identities store
            // those flags.
            HideIdentityOptions();
        }

        /// <summary>
        /// Update the Group Properties UI to the current Group.
        /// </summary>
        public void SetGroupDisplay()
        {
            helpProvider1.SetHelpString(labelItemName, "Identifies the group account.");
            helpProvider1.SetHelpString(requiredTextBoxName, "Provides a space for you to rename the group.");
            helpProvider1.SetHelpString(textBoxDescription, "Provides a space for you to type the group account\ndescription.");

            // Same steps as SetUserDisplay, with group icon, help text and captions.
            pictureBoxIcon.Image = Resources.GroupIcon.ToBitmap();

            if (SelectedGroup != null)
            {
                labelItemName.Text = SelectedGroup.Name;
                requiredTextBoxName.Text = SelectedGroup.Name;
                textBoxDescription.Text = SelectedGroup.Description;
            }

            labelName.Text = "Group:";
            labelServerName.Text = _piServerName;
            this.Text = "Group Properties";

            HideIdentityOptions();
        }

        /// <summary>
        /// Sets the title and name label from one word; for example, "Group" gives "Group
        /// Properties" and "Group:".
        /// </summary>
        private void SetTextType(string TextType)
        {
            this.Text = string.Format("{0} Properties", TextType);
            labelName.Text = string.Format("{0}:", TextType);

            // Each caption is built from the same {0} template as the designer caption, filled with
            // the type word, so "{0} is disabled" becomes "User is disabled".
            checkBoxNoDelete.Text = string.Format("{0} cannot be deleted", TextType);
            checkBoxDisabled.Text = string.Format("{0} is disabled", TextType);
            checkBoxMappingDisabled.Text = string.Format("{0} cannot be used in a Mapping", TextType);
            checkBoxTrustDisabled.Text = string.Format("{0} cannot be used in a Trust", TextType);
            checkBoxExplicitLoginDisabled.Text = string.Format("{0} cannot be used for an explicit login", TextType);
        }

        /// <summary>
        /// Update the Identity Properties UI to the current Identity.
        /// </summary>
        public void SetIdentityDispay()
        {
            // These help strings are the same ones the user layout uses, whatever the identity
            // type.
            helpProvider1.SetHelpString(labelItemName, "Identifies the user account.");
            helpProvider1.SetHelpString(requiredTextBoxName, "Provides a space for you to rename the user.");
            helpProvider1.SetHelpString(textBoxDescription, "Provides a space for you to type any text describing the identity.");

            if (_selectedIdentity != null)
            {
                // Picks the icon, the explicit-login visibility and the captions. The default
                // branch does not call SetTextType, so captions keep their last text, which on the
                // first display is the designer's "{0}" template.
                switch (_selectedIdentity.Type)
                {
                    case Type.PIPrincipal:
                        pictureBoxIcon.Image = Resources.IdentityIcon.ToBitmap();
                        checkBoxExplicitLoginDisabled.Visible = false;
                        SetTextType("Identity");
                        break;
                    case Type.PIGroup:
                        pictureBoxIcon.Image = Resources.GroupIcon.ToBitmap();
                        checkBoxExplicitLoginDisabled.Visible = false;
                        SetTextType("Group");
                        break;
                    case Type.PIUser:
                        pictureBoxIcon.Image = Resources.UserIcon.ToBitmap();
                        // Only PIUser shows the explicit-login box, and ShowIdentityOptions leaves
                        // that box alone, so this choice stands.
                        checkBoxExplicitLoginDisabled.Visible = true;
                        SetTextType("User");
                        break;
                    default:
                        pictureBoxIcon.Image = Resources.IdentityIcon.ToBitmap();
                        checkBoxExplicitLoginDisabled.Visible = false;
                        break;
                }
            }
            else
            {
                // With no identity, the explicit-login visibility and the captions keep whatever
                // the previous display left.
                pictureBoxIcon.Image = Resources.IdentityIcon.ToBitmap();
            }


            // Runs after the switch; it reveals the other four flag boxes and the type row hidden
            // by the user and group layouts.
            ShowIdentityOptions();

            labelServerName.Text = _piServerName;

            // Set before the check boxes are assigned, so their CheckedChanged handlers neither
            // write back nor raise IdentityChanged. The text-box handlers do not read this flag
            // and still run.
            _loading = true;

            if (_selectedIdentity != null)
            {
                labelItemName.Text = _selectedIdentity.Name;
                requiredTextBoxName.Text = _selectedIdentity.Name;
                textBoxDescription.Text = _selectedIdentity.Description;

                // PIPrincipal falls to the default and is labelled "PI Identity".
                switch (_selectedIdentity.Type)
                {
                    case Type.PIUser:
                        textBoxType.Text = "PI User";
                        break;
                    case Type.PIGroup:
                        textBoxType.Text = "PI Group";
                        break;
                    default:
                        textBoxType.Text = "PI Identity";
                        break;
                }

                checkBoxDisabled.Checked = _selectedIdentity.Disabled;
                // The boxes state what the identity cannot do, while the identity stores what it
                // may do; for example, Mapable true gives an unchecked mapping box.
                checkBoxMappingDisabled.Checked = !_selectedIdentity.Mapable;
                checkBoxTrustDisabled.Checked = !_selectedIdentity.Trustable;
                checkBoxExplicitLoginDisabled.Checked = !_selectedIdentity.AllowExplicitLogin;
                checkBoxNoDelete.Checked = _selectedIdentity.NoDelete;
            }
            else
            {
                // Clears every field and check box, so no values from an earlier identity remain.
                labelItemName.Text = string.Empty;
                requiredTextBoxName.Text = string.Empty;
                textBoxDescription.Text = string.Empty;

                checkBoxDisabled.Checked = false;
                checkBoxMappingDisabled.Checked = false;
                checkBoxTrustDisabled.Checked = false;
                checkBoxExplicitLoginDisabled.Checked = false;
                checkBoxNoDelete.Checked = false;
            }

            _loading = false;

            // Must run after _loading is cleared, because SetCheckBoxStates does nothing while the
            // flag is set.
            SetCheckBoxStates();
        }

        private void HideIdentityOptions()
        {
            // Also hides the explicit-login box, which ShowIdentityOptions never shows again; only
            // SetIdentityDispay's PIUser branch makes it visible.
            checkBoxExplicitLoginDisabled.Visible = false;
            checkBoxMappingDisabled.Visible = false;
            checkBoxNoDelete.Visible = false;
            checkBoxTrustDisabled.Visible = false;
            checkBoxDisabled.Visible = false;

            textBoxType.Visible = false;
            panelType.Visible = false;
        }

        private void ShowIdentityOptions()
        {
            checkBoxMappingDisabled.Visible = true;
            checkBoxNoDelete.Visible = true;
            checkBoxTrustDisabled.Visible = true;
            checkBoxDisabled.Visible = true;

            textBoxType.Visible = true;
            panelType.Visible = true;
        }

        /// <summary>
        /// Update the Checkbox states.
        /// </summary>
        public void SetCheckBoxStates()
        {
            // Sets _loading itself for its duration, so any check-box handler reached during the
            // recompute returns without writing or raising events.
            if (!_loading)
            {
                _loading = true;
                // These start true so that, with no identity, every box counts as allowed and only
                // the Disabled rule below applies.
                Boolean Enabled = true;
                Boolean MappableEnabled = true;
                Boolean TrustableEnabled = true;
                Boolean AllowExplicitLoginEnabled = true;

                if (_selectedIdentity != null)
                {
                    // A bit set in InvalidFlags means the option cannot be changed for this
                    // identity, so its box is greyed. For example, InvalidFlags holding
                    // TrustDisabled makes TrustableEnabled false, and the trust box stays greyed
                    // whatever the Disabled box shows.
                    Enabled = (_selectedIdentity.InvalidFlags & IdentityFlags.Disabled) != IdentityFlags.Disabled;
                    checkBoxDisabled.Enabled = Enabled;

                    MappableEnabled = (_selectedIdentity.InvalidFlags & IdentityFlags.MappingDisabled) != IdentityFlags.MappingDisabled;
                    checkBoxMappingDisabled.Enabled = MappableEnabled;

                    TrustableEnabled = (_selectedIdentity.InvalidFlags & IdentityFlags.TrustDisabled) != IdentityFlags.TrustDisabled;
                    checkBoxTrustDisabled.Enabled = TrustableEnabled;

                    AllowExplicitLoginEnabled = (_selectedIdentity.InvalidFlags & IdentityFlags.ExplicitDisabled) != IdentityFlags.ExplicitDisabled;
                    checkBoxExplicitLoginDisabled.Enabled = AllowExplicitLoginEnabled;

                    // NoDelete depends only on its flag; the Disabled rule below never touches it.
                    checkBoxNoDelete.Enabled = (_selectedIdentity.InvalidFlags & IdentityFlags.NoDelete) != IdentityFlags.NoDelete;
                }

                // A checked Disabled box greys the mapping, trust and explicit-login boxes.
                // Unchecking it re-enables only those whose InvalidFlags bit is clear. With no
                // identity the Disabled box was reset to unchecked, so all three end enabled.
                if (checkBoxDisabled.Checked)
                {
                    if (MappableEnabled)
                    {
                        checkBoxMappingDisabled.Enabled = false;
                    }

                    if (TrustableEnabled)
                    {
                        checkBoxTrustDisabled.Enabled = false;
                    }

                    if (AllowExplicitLoginEnabled)
                    {
                        checkBoxExplicitLoginDisabled.Enabled = false;
                    }
                }
                else
                {
                    if (MappableEnabled)
                    {
                        checkBoxMappingDisabled.Enabled = true;
                    }

                    if (TrustableEnabled)
                    {
                        checkBoxTrustDisabled.Enabled = true;
                    }

                    if (AllowExplicitLoginEnabled)
                    {
                        checkBoxExplicitLoginDisabled.Enabled = true;
                    }
                }

                _loading = false;
            }
        }

        #endregion

        #region "Event Handlers"
        private void IdentityPropertiesControl_Load(object sender, EventArgs e)
        {
            // Redraws for the kind set by the last Selected* setter. A value outside the three
            // cases leaves the display as it is.
            switch (_identityType)
            {
                case PISDKIdentityType.PISDKIdentityType_User:
                    SetUserDisplay();
                    break;
                case PISDKIdentityType.PISDKIdentityType_Group:
                    SetGroupDisplay();
                    break;
                case PISDKIdentityType.PISDKIdentityType_General:
                    SetIdentityDispay();
                    break;
            }
        }

        private void requiredTextBoxName_TextChanged(object sender, EventArgs e)
        {
            // The trimmed text goes to the object of the active kind. For example, typing " Admin
            // " stores "Admin" while the box keeps the spaces. Nothing is stored when that object
            // is null.
            switch (_identityType)
            {
                case PISDKIdentityType.PISDKIdentityType_User:
                    if (_selectedUser != null)
                    {
                        _selectedUser.Name = requiredTextBoxName.Text.Trim();
                    }
                    break;
                case PISDKIdentityType.PISDKIdentityType_Group:
                    if (_selectedGroup != null)
                    {
                        _selectedGroup.Name = requiredTextBoxName.Text.Trim();
                    }
                    break;
                case PISDKIdentityType.PISDKIdentityType_General:
                    if (_selectedIdentity != null)
                    {
                        _selectedIdentity.Name = requiredTextBoxName.Text.Trim();
                    }
                    break;
            }

            // Raised for every text change, even with no object selected and during the display
            // methods' own assignments.
            if (IdentityChanged != null)
            {
                IdentityChanged(sender, e);
            }
        }

        private void textBoxDescription_TextChanged(object sender, EventArgs e)
        {
            // The description is trimmed and stored like the name, and the same null and event
            // rules apply.
            switch (_identityType)
            {
                case PISDKIdentityType.PISDKIdentityType_User:
                    if (_selectedUser != null)
                    {
                        _selectedUser.Description = textBoxDescription.Text.Trim();
                    }
                    break;
                case PISDKIdentityType.PISDKIdentityType_Group:
                    if (_selectedGroup != null)
                    {
                        _selectedGroup.Description = textBoxDescription.Text.Trim();
                    }
                    break;
                case PISDKIdentityType.PISDKIdentityType_General:
                    if (_selectedIdentity != null)
                    {
                        _selectedIdentity.Description = textBoxDescription.Text.Trim();
                    }
                    break;
            }

            if (IdentityChanged != null)
            {
                IdentityChanged(sender, e);
            }
        }

        private void checkBoxNoDelete_CheckedChanged(object sender, EventArgs e)
        {
            // Flag edits apply only to general identities; user and group layouts hide these
            // boxes.
            if (!_loading && _selectedIdentity != null)
            {
                // No other box depends on NoDelete, so check-box enabling is not recomputed here.
                _selectedIdentity.NoDelete = checkBoxNoDelete.Checked;

                if (IdentityChanged != null)
                {
                    IdentityChanged(sender, e);
                }
            }
        }

        private void checkBoxMappingDisabled_CheckedChanged(object sender, EventArgs e)
        {
            if (!_loading && _selectedIdentity != null)
            {
                // Stored inverted: checked means mapping is not allowed.
                _selectedIdentity.Mapable = !checkBoxMappingDisabled.Checked;
                SetCheckBoxStates();

                if (IdentityChanged != null)
                {
                    IdentityChanged(sender, e);
                }
            }
        }

        private void checkBoxTrustDisabled_CheckedChanged(object sender, EventArgs e)
        {
            if (!_loading && _selectedIdentity != null)
            {
                // Stored inverted: checked means the identity cannot be used in a trust.
                _selectedIdentity.Trustable = !checkBoxTrustDisabled.Checked;
                SetCheckBoxStates();

                if (IdentityChanged != null)
                {
                    IdentityChanged(sender, e);
                }
            }
        }

        private void checkBoxDisabled_CheckedChanged(object sender, EventArgs e)
        {
            if (!_loading && _selectedIdentity != null)
            {
                // After the flag is stored, SetCheckBoxStates greys or re-enables the three
                // dependent boxes, and only then is IdentityChanged raised.
                _selectedIdentity.Disabled = checkBoxDisabled.Checked;
                SetCheckBoxStates();

                if (IdentityChanged != null)
                {
                    IdentityChanged(sender, e);
                }
            }
        }

        private void checkBoxExplicitLoginDisabled_CheckedChanged(object sender, EventArgs e)
        {
            if (!_loading && _selectedIdentity != null)
            {
                // Stored inverted: checked means explicit login is not allowed.
                _selectedIdentity.AllowExplicitLogin = !checkBoxExplicitLoginDisabled.Checked;
                SetCheckBoxStates();

                if (IdentityChanged != null)
                {
                    IdentityChanged(sender, e);
                }
            }
        }
        #endregion
    }
}
