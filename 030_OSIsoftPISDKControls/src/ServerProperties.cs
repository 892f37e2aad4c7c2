/*
 * Shows and edits the connection settings of a PI SDK Server, or of one member of a collective,
 * inside a Windows Forms user control. Assigning PIServer resets the state, fills the collective
 * combo with the server and its member paths, and then calls setUIForServer to set visibility and
 * enablement and fillServerInfo to copy values from the SDK objects into the fields. Any edit
 * enables the save button, which also serves as the dirty flag. saveButton_Click parses the fields
 * and writes them back to either the Server or the selected ICollectiveMember2, depending on
 * isMember. The cancelEvents and isFormLoaded flags keep changes made by the code itself from
 * running the user-edit logic.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using PISDK;
using System.Text;
using System.Net;
using System.Drawing;
using System.Globalization;
using PISDKCommon;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// The ServerProperties user control allows for the  display of server information to the user,
    /// as well as the opportunity for the properties to be edited by the user and saved back to the
    /// given PI data access server.
    /// </summary>
    public partial class ServerProperties : UserControl
    {
        /// <summary>
        /// Class Constructor Method
        /// </summary>
        public ServerProperties()
        {
            // This must run before any property setter, because PIServer, ReadOnly and
            // ShowMembersOnly all touch the controls created here.
            InitializeComponent();
        }

        #region Class Variables
        /// <summary>
        /// Used here only to write fill failures to the SDK message log in fillServerInfo.
        /// </summary>
        private PISDK.PISDKClass piSDK = new PISDK.PISDKClass();
        /// <summary>
        /// Backing field for PIServer; while it is null the ReadOnly and ShowMembersOnly setters
        /// skip re-layout.
        /// </summary>
        private Server piServer;
        private Server memberServer;
        /// <summary>
        /// True when the server reports itself as a collective member; it decides whether the combo
        /// is shown and which fields can be edited.
        /// </summary>
        private bool isCollective;
        /// <summary>
        /// True when the current combo entry is a collective member rather than the server itself;
        /// saveButton_Click then writes to collMember instead of piServer.
        /// </summary>
        private bool isMember;
        private bool readOnly = true;
        /// <summary>
        /// Index put back into the combo after the PIServer setter refills it; that setter resets
        /// it to 0, so the first entry is selected.
        /// </summary>
        private int lastSelectedCmbIdx = 0;
        /// <summary>
        /// Member whose settings are shown and saved while isMember is set.
        /// </summary>
        private ICollectiveMember2 collMember;
        /// <summary>
        /// Stays false until Load finishes, so text changes made during setup do not enable saving;
        /// fillServerInfo also clears it for a while.
        /// </summary>
        private bool isFormLoaded = false;
        /// <summary>
        /// Set while the PIServer setter rebuilds the combo, so that SelectedIndexChanged only
        /// recomputes isMember and does not prompt or refill.
        /// </summary>
        private bool cancelEvents = false;
        /// <summary>
        /// While true, setUIForServer blanks the connection user, address, version and OS labels.
        /// </summary>
        private bool initCxnVariables = true;
        private bool showMembersOnly = false;
        #endregion

        #region Properties
        /// <summary>
        /// The Data Access server on which the server properties editor will operate
        /// </summary>
        public Server PIServer
        {
            get { return piServer; }
            set
            {
                // Pending edits are offered for saving before the new server replaces the old one,
                // because the fields about to be overwritten hold them.
                if (saveButton.Enabled)
                {
                    // ask the user if he/she wants to save the changes
                    DialogResult result = MessageBox.Show(this, Properties.Resources.SAVE_CHANGES_TXT,
                        Properties.Resources.SAVE_CHANGES_TITLE, MessageBoxButtons.YesNo);

                    // Only Yes saves; either way the button is then disabled, so edits the user
                    // declined do not leave the control dirty.
                    if (result == DialogResult.Yes)
                    {
                        SaveChanges();
                    }

                    // After the selected item has changed, set the Visible Save button state back to false.
                    saveButton.Enabled = false;
                }

                // Silences the combo's selection handler while its items are rebuilt below.
                cancelEvents = true;

                // flag whether the assigned object is a member or not
                this.isMember = false;
                // Changing servers clears the member flag first; the combo selection below sets it
                // again when needed.
                this.piServer = value;
                // if the server we are being told to use is null, there is nothing more to do
                if (this.piServer == null)
                {
                    // Events are turned back on before the early return, or the combo would stay
                    // silenced for the next selection.
                    cancelEvents = false;
                    return;
                }

                // set state
                PISDK.IPICollective srv = (PISDK.IPICollective)this.piServer;
                // The cast to IPICollective gives access to the member list; IsCollectiveMember
                // decides whether that list is loaded.
                isCollective = srv.IsCollectiveMember;

                // if the server is a collective and only its members are shown, select the member
                if (isCollective && showMembersOnly)
                {
                    // In members-only mode, the server's own name is looked up in its Collectives
                    // and made the current member, which also fills the fields.
                    this.CollectiveMemberName = piServer.Name;
                }

                // remove all items in the combo
                collectiveCombo.Items.Clear();

                // add the server which is was passed in
                if (!isCollective || !showMembersOnly)
                {
                    // When the server heads the list, members start at index 1, which is why the
                    // selection handler treats index > 0 as a member; in members-only mode index 0
                    // is already a member.
                    collectiveCombo.Items.Add(piServer.Name);
                }

                // Stays null for a non-collective server, so fillServerInfo then receives no
                // member.
                CollectiveMember firstMember = null;

                // if the server is a collective, we want to list all its members
                if (isCollective)
                {
                    // If ListMembers or a member read throws, the exception is swallowed and the
                    // combo keeps whatever items were already added.
                    try
                    {
                        PISDK.CollectiveList cols = srv.ListMembers();
                        lastSelectedCmbIdx = 0;

                        // The connection state is read once, before the loop, and used for every
                        // member.
                        bool piSrvIsnConnected = piServer.Connected;
                        foreach (PISDK.CollectiveMember mem in cols)
                        {
                            string connectedFlag = "";
                            // Paths are compared case-insensitively, and the member the server is
                            // connected through gets the " *" suffix; e.g. a connected path "pi1"
                            // and member path "PI1" give the entry "PI1 *". The handlers strip
                            // this suffix before using the text as a path.
                            if (piSrvIsnConnected && piServer.Path.ToLowerInvariant().Equals(mem.Path.ToLowerInvariant()))
                            {
                                connectedFlag = " *";
                            }
                            collectiveCombo.Items.Add(mem.Path + connectedFlag);
                            // One of the two branches assigns on the first pass, so firstMember
                            // ends as the first member in list order.
                            if (firstMember == null)
                            {
                                if ((mem.Priority == 1))
                                {
                                    firstMember = mem;
                                }
                                if (firstMember == null)
                                {
                                    firstMember = mem;
                                }
                            }
                        }
                        // The cast to ICollectiveMember2 gives access to PathOverride, ServerID,
                        // the timeouts and NodeType, which are used later.
                        collMember = (ICollectiveMember2)firstMember;

                        // This fires SelectedIndexChanged, which under cancelEvents only sets
                        // isMember: false when index 0 is the server, true in members-only mode.
                        collectiveCombo.SelectedIndex = lastSelectedCmbIdx;
                    }
                    catch (Exception)
                    {
                        // if we cannot list the members, nothing else to do...
                    }
                }
                // Layout uses the isCollective and isMember values just set; the fields are filled
                // only after Load, because Load itself fills them for a server assigned earlier.
                setUIForServer();
                if (isFormLoaded) fillServerInfo(this.piServer, firstMember);
                cancelEvents = false;
            }
        }

        /// <summary>
        /// When set to true, only members of the collective will be shown in the combo box
        /// </summary>
        public bool ShowMembersOnly
        {
            get
            {
                return showMembersOnly;
            }
            set
            {
                // Only re-applies layout; the combo contents are built by the PIServer setter, so
                // set this before assigning a server for it to affect the list.
                showMembersOnly = value;
                if (piServer != null)
                {
                    setUIForServer();
                }
            }
        }

        /// <summary>
        /// When set to true, prevents the user from editing the display information for the set server
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                this.readOnly = value;
                if (this.piServer != null)
                {
                    // Clearing initCxnVariables makes the re-layout keep the connection labels
                    // already filled by fillServerInfo.
                    this.initCxnVariables = false;
                    this.setUIForServer();
                }
            }
        }

        /// <summary>
        /// Indicates if the save button is enabled.  This implies some data field was modified, but not yet saved.
        /// </summary>
        public bool IsDirty
        {
            // When the parent implements ParentFormEvents, the button is enabled on load and on
            // becoming visible, so this reports true there even without edits.
            get { return saveButton.Enabled; }
        }
        #endregion

        /// <summary>
        /// Returns false without saving when nothing is pending; otherwise it runs the same path as
        /// a click and returns true. Validation errors inside are shown by message box and do not
        /// change the result.
        /// </summary>
        public bool SaveChanges()
        {
            if (!this.saveButton.Enabled)
                return false;

            // When the parent implements ParentFormEvents, this also closes the parent form with
            // OK.
            saveButton_Click(this, new EventArgs());

            return true;
        }


        /// <summary>
        /// Setting a name looks it up in PIServer.Collectives, makes that member current, and
        /// refreshes layout and fields; an unknown name clears collMember.
        /// </summary>
        internal string  CollectiveMemberName
        {
            set
            {
                if ((collMember != null) &&
                    (collMember.Name.Equals(value)) )
                {
                    // Setting the name of the member that is already current does nothing, which
                    // avoids a needless refill.
                    return;
                }

                if ((PIServer != null) &&
                    (PIServer.Collectives[value] != null))
                    collMember = PIServer.Collectives[value];
                else
                    collMember = null;

                setUIForServer();
                // This fills the fields even before Load has run; collMember is cast back to
                // CollectiveMember for fillServerInfo.
                fillServerInfo(piServer, (PISDK.CollectiveMember)collMember);
            }
            get
            {
                // An empty string means no member is selected.
                if (collMember != null)
                    return collMember.Name;
                else
                    return "";
            }
        }
        /// <summary>
        /// This event handler is called when the user control is loaded and available to the user.
        /// </summary>
        /// <param name="sender">The object that triggered the event</param>
        /// <param name="e">System Event Information</param>
        private void ServerProperties_Load(object sender, EventArgs e)
        {
            // Fills the fields for a server assigned before the control loaded, since the PIServer
            // setter skipped that step while isFormLoaded was false.
            if (piServer != null)
            {
                fillServerInfo(piServer, null);
            }

            // if the control was loaded in a parent form with this interface, show the secondary
            // command buttons
            ParentFormEvents parentForm = this.Parent as ParentFormEvents;
            // Inside a ParentFormEvents host the button acts as OK and is enabled at once, so the
            // dialog can be closed without edits.
            if (parentForm != null)
            {
                saveButton.Text = Properties.Resources.SRVPROPS_OK_TXT;
                saveButton.Enabled = true;
            }

            // Components are now in their initial state, so user interacting mechanisms are free to be triggered.
            isFormLoaded = true;

            // A failed help-file lookup is ignored; F1 help then simply has no namespace.
            try
            {
                f1HelpProvider.HelpNamespace = Utility.getHelpFile();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This event surfaces an event indicating the visibility of t his control.
        /// </summary>
        /// <param name="sender">the object which triggered the event.</param>
        /// <param name="e">the event arguments.</param>
        private void ServerProperties_VisibleChanged(object sender, EventArgs e)
        {
            // This is applied again each time the control is shown, because a completed save
            // disables the button.
            if (this.Visible)
            {
                ParentFormEvents parentForm = this.ParentForm as ParentFormEvents;
                if (parentForm != null)
                {
                    saveButton.Text = Properties.Resources.SRVPROPS_OK_TXT;
                    saveButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// This event handler enables the save button whenever a value to one of the text field controls
        /// changes.
        /// </summary>
        /// <param name="sender">The object that triggered the event</param>
        /// <param name="e">System Event Information</param>
        private void serverNameText_TextChanged(object sender, EventArgs e)
        {
            // only when the user is interacting with the control.
            if (this.isFormLoaded) 
            {
                // Shared by every editable field and the port combo; fillServerInfo clears
                // isFormLoaded while it writes the fields, so its own changes do not mark the
                // control dirty.
                this.saveButton.Enabled = true;
            }
        }
        /// <summary>
        /// This method saves the changes made in the Server properties editor to the server a member
        /// if the selected server in the combo box is a member, and to the collective or data access
        /// server if it is not.
        /// </summary>
        /// <param name="sender">The object that triggered the event</param>
        /// <param name="e">System Event Information</param>
        private void saveButton_Click(object sender, EventArgs e)
        {
            // Checks run in this order: name, port, connect timeout, access timeout, user,
            // priority. A failed check shows a message and returns with the button still enabled,
            // and anything written before it stays written; e.g. a new path is stored and then the
            // port "abc" is rejected.
            try
            {
                // stateful information
                int origCMPriority = -1;
                // Originals come from piServer, or from the member when isMember; they decide
                // which setters run below.
                string origPath     = piServer.Path;
                int origPort        = piServer.Port;
             
                string serverName   = serverNameText.Text;
                string srvUsername  = piServer.DefaultUser;

                if (isMember)
                {
                    origPath    = collMember.Path;
                    origPort    = collMember.Port;
                    origCMPriority = collMember.Priority;

                    // remove the " *"
                    int idx = collectiveCombo.Text.IndexOf(" *");
                    // idx > 0 strips the suffix, e.g. "PI1 *" gives "PI1"; without a suffix,
                    // serverName keeps the text box value.
                    if (idx > 0)
                    {
                        serverName = collectiveCombo.Text.Remove(idx);
                    }
                }

                // serverName could not be empty
                if (serverName.Length <= 0)
                {
                    MessageBox.Show(this, String.Format(CultureInfo.CurrentCulture, Properties.Resources.COLL_NAME_EDIT_ERR, serverNameLbl.Text ), 
                        Properties.Resources.COLL_NAME_EDIT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // set path to something different, otherwise, do nothing
                if (!origPath.Equals(serverName, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (isMember)
                    {
                        collMember.PathOverride = serverName;
                        resetPathBtn.Visible = true;
                    }
                    else
                    {
                        piServer.Path   = serverName;
                    }
                }

                int port = 0;
                try
                {
                    // Parsed with the current culture, e.g. "5450" gives 5450; on failure the
                    // message shows the label text joined to the rejected value.
                    port = Int32.Parse(portNumberCmb.Text, CultureInfo.CurrentCulture);
                }
                catch
                {
                    MessageBox.Show(this, String.Format(CultureInfo.CurrentCulture, Properties.Resources.COLL_NAME_EDIT_ERR, portNumberLbl.Text+portNumberCmb.Text ), 
                        Properties.Resources.COLL_NAME_EDIT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // set port number, but only if it is not the same
                if (port != origPort && !(isMember))
                    piServer.Port       = port;

                // Both timeouts are parsed before either is written, so a bad access timeout
                // leaves both unchanged.
                int connectTimeOutInt = 0;
                try
                {
                    connectTimeOutInt = Int32.Parse(connectTimeoutText.Text, CultureInfo.CurrentCulture);
                }
                catch
                {
                    MessageBox.Show(this, String.Format(CultureInfo.CurrentCulture, Properties.Resources.COLL_NAME_EDIT_ERR, connectTimeoutLbl.Text+connectTimeoutText.Text ), 
                        Properties.Resources.COLL_NAME_EDIT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                int accessTimeOutInt = 0;
                try
                {
                    accessTimeOutInt = Int32.Parse(accessTimeoutText.Text, CultureInfo.CurrentCulture);
                }
                catch
                {
                    MessageBox.Show(this, String.Format(CultureInfo.CurrentCulture, Properties.Resources.COLL_NAME_EDIT_ERR, accessTimeoutLbl.Text+accessTimeoutText.Text ), 
                        Properties.Resources.COLL_NAME_EDIT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                
                // set the server username
                if (defUserNameLbl.Text == null || defUserNameLbl.Text.Length <= 0)
                {
                    MessageBox.Show(this, String.Format(CultureInfo.CurrentCulture, Properties.Resources.COLL_NAME_EDIT_ERR, defUserNameLbl.Text ), 
                        Properties.Resources.COLL_NAME_EDIT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                
                // The default user is always written to piServer, even when a member is selected;
                // a change of case alone is skipped.
                if (!srvUsername.Equals(defUserNameText.Text, StringComparison.InvariantCultureIgnoreCase))
                    piServer.DefaultUser = defUserNameText.Text;
                
                // set new connect timeout if different
                if (isMember)
                {
                    // Timeouts are written without comparing them to the current values.
                    collMember.ConnectTimeout   = connectTimeOutInt;
                    collMember.Timeout          = accessTimeOutInt;
                }
                else
                {
                    piServer.ConnectTimeout  = connectTimeOutInt;
                    piServer.Timeout         = accessTimeOutInt;
                }

                // set new priority if different
                if (isMember)
                {
                    // The priority is parsed only for members; a failure here returns after the
                    // timeouts have already been stored.
                    int priorityNo = 0;
                    try
                    {
                        priorityNo = Int32.Parse(priorityText.Text, CultureInfo.CurrentCulture);
                    }
                    catch
                    {
                        MessageBox.Show(this, String.Format(CultureInfo.CurrentCulture, Properties.Resources.COLL_NAME_EDIT_ERR, priorityLbl.Text ), 
                            Properties.Resources.COLL_NAME_EDIT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }


                    if (origCMPriority != priorityNo)
                        collMember.Priority = priorityNo;
                }
                // Saving is disabled only when every write succeeded; after an exception the
                // button stays enabled.
                saveButton.Enabled = false;                
            }
            catch (System.Exception ex)
            { 
                // The exception message is placed in the invariant-culture form of the error
                // format.
                MessageBox.Show(this, String.Format(CultureInfo.CurrentCulture, Properties.Resources.ResourceManager.GetString("COLL_NAME_EDIT_ERR", CultureInfo.InvariantCulture), ex.Message ), 
                    Properties.Resources.COLL_NAME_EDIT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // The parent is closed with OK after success or after a caught exception, but not
            // after a failed check, because those return earlier.
            ParentFormEvents parentForm = this.Parent as ParentFormEvents;
            if (parentForm != null)
            {
                parentForm.CloseParentForm(this, DialogResult.OK);            
            }
        }
        
        private void collectiveCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // During the PIServer rebuild only isMember is updated: index > 0 is a member, and
            // index 0 is a member only in members-only mode on a collective.
            if (cancelEvents)
            {
                this.isMember = (collectiveCombo.SelectedIndex > 0) ||
                    (isCollective && showMembersOnly && collectiveCombo.SelectedIndex == 0);
                return;
            }

            if (saveButton.Enabled)
            {
                // ask the user if he/she wants to save the changes
                DialogResult result = MessageBox.Show(this, Properties.Resources.SAVE_CHANGES_TXT,
                    Properties.Resources.SAVE_CHANGES_TITLE, MessageBoxButtons.YesNo);

                // Pending edits are saved before the selection changes only when the user
                // chooses Yes.
                if (result == DialogResult.Yes)
                {
                    // The save runs before the selection takes effect, so it still writes to the
                    // previous server or member.
                    this.saveButton_Click(sender, e);
                }

                saveButton.Enabled = false;
            }

            // SelectedIndex is -1 when nothing is selected; that case is ignored.
            if (collectiveCombo.SelectedIndex >= 0)
            {
                lastSelectedCmbIdx = collectiveCombo.SelectedIndex;
                string path = (string)collectiveCombo.SelectedItem;

                // remove the "*"
                int idx = path.IndexOf(" *");
                // The " *" suffix is removed so the text matches the member's Path.
                if (idx > 0)
                {
                    path = path.Remove(idx);
                }

                // The path is matched exactly, with case, against a fresh member list; the match
                // becomes current through CollectiveMemberName, which refills the fields.
                if ((ShowMembersOnly) || (collectiveCombo.SelectedIndex > 0))
                {
                    PISDK.IPICollective Collective = (PISDK.IPICollective)this.PIServer;
                    PISDK.CollectiveList MemberServers = Collective.ListMembers();
                    foreach (PISDK.CollectiveMember collectiveMember in MemberServers)
                    {
                        if (collectiveMember.Path.Equals(path))
                        {
                            this.CollectiveMemberName = collectiveMember.Name;
                            break;
                        }
                    }
                }
                else
                {
                    // Index 0 in the full list is the server itself, so the member state is
                    // cleared and the fields are refilled from the server.
                    isMember = false;
                    collMember = null;
                    this.setUIForServer();
                    fillServerInfo(piServer, null);
                }
            }
        }

        private void collectiveCombo_TextChanged(object sender, EventArgs e)
        {
        }

        private void resetPathBtn_Click(object sender, EventArgs e)
        {
            // Only reachable while the button is visible, which setUIForServer and fillServerInfo
            // allow only when a member has an override that differs from its Path.
            collMember.PathOverride = "";
            resetPathBtn.Visible = false;
            // The combo shows the member's Path again after the override is cleared.
            collectiveCombo.Text = collMember.Path;
        }

        private void resizeCtrls()
        {
            // Pins the reset button to the right edge with a 1 pixel margin; the fields span from
            // serverNameText.Left to that button. E.g. a width of 400 and a button width of 24
            // give Left 375, and with serverNameText.Left at 120 the width is 255.
            resetPathBtn.Left = this.Width - resetPathBtn.Width - 1;
            int txtWidthSize = resetPathBtn.Left - serverNameText.Left;

            // Resize Input Fields
            serverNameText.Width =
            portNumberCmb.Width =
            defUserNameText.Width = txtWidthSize;

            // Resize all the Text Labels
            connTypeText.Width =
            serverIDText.Width =
            txtDescription.Width =
            connUserText.Width =
            ipAddressText.Width =
            piVersionText.Width =
            collectiveCombo.Width =
            opSysText.Width = txtWidthSize;

            // Bump up Okay Button
            saveButton.Top = this.Height - 7 - saveButton.Height;
            // The save button sits 7 pixels above the bottom edge, right-aligned with the user
            // name box.
            saveButton.Left = defUserNameText.Right - saveButton.Width;
        }
        #region Utility Methods

        /// <summary>
        /// Derives visibility and enablement from isCollective, isMember and readOnly; the later
        /// assignment of collectiveCombo.Visible, isCollective || isMember, is the one that holds.
        /// </summary>
        private void setUIForServer()
        {
            // OK, setup the UI fields for this state
            collectiveCombo.Visible     = isCollective;
            serverIDLbl.Visible         = (!isCollective)||(isMember);
            collIDLbl.Visible           = (isCollective && (!isMember));
            priorityLbl.Visible         = priorityText.Visible = isMember;
            // Short-circuit evaluation means collMember is read only when isMember is true.
            resetPathBtn.Visible        = isMember && (collMember.PathOverride != null)
                                            && (collMember.PathOverride.Length > 0)
                                            && collMember.PathOverride != collMember.Path;


            serverNameText.Enabled      = 
            resetPathBtn.Enabled        =
            defUserNameText.Enabled   = priorityText.Enabled               = !readOnly;
            
            // Timeouts can be edited for a plain server or a member, but not for the collective
            // entry itself.
            connectTimeoutText.Enabled  =
            accessTimeoutText.Enabled   = !readOnly && (!isCollective || isMember);
            // The port can be edited only for a non-collective server; members' ports are never
            // written.
            portNumberCmb.Enabled       = !this.isCollective && !readOnly;

            if (initCxnVariables)
            {
                // Blanks the labels so values from a previous server do not show until
                // fillServerInfo runs.
                connUserText.Text = ipAddressText.Text = piVersionText.Text = opSysText.Text = "";
                piVersionText.Text = "";
            }

            serverNameText.Visible = !this.isCollective;
            collectiveCombo.Visible = isCollective || isMember;

            // A member's default user is read-only, and for a collective the path is edited in the
            // combo while the text box is hidden.
            defUserNameText.ReadOnly    = isMember;
            serverNameText.ReadOnly     = isCollective;

            // show the secondary command buttons
            ParentFormEvents parentForm = this.Parent as ParentFormEvents;
            // Layout changes also re-enable the button when the control is hosted by a
            // ParentFormEvents parent.
            if (parentForm != null)
            {
                saveButton.Text = Properties.Resources.SRVPROPS_OK_TXT;
                saveButton.Enabled = true;
            }
        }

        /// <summary>
        /// isFormLoaded is saved and cleared so the field writes do not mark the control dirty, and
        /// the finally block restores it even on error. Exceptions go to the SDK message log and
        /// leave the fields partly filled.
        /// </summary>
        private void fillServerInfo(PISDK.Server theServer, PISDK.CollectiveMember theMember)
        {
            bool initFormLoadedState = this.isFormLoaded;

            try
            {
                bool serverIsConnected = false;
                this.isFormLoaded = false;

                // Clear port number combo Items then add the 'default' port numers
                portNumberCmb.Items.Clear();
                // The port list is 545 and 5450 plus each distinct port used by servers in
                // piServer.Parent; e.g. one server on 5451 adds a third item.
                portNumberCmb.Items.Add("545");
                portNumberCmb.Items.Add("5450");
                portNumberCmb.SelectedText = portNumberCmb.Text = txtDescription.Text = "";

                foreach (PISDK.Server tempServer in piServer.Parent)
                {
                    if (!portNumberCmb.Items.Contains(tempServer.Port.ToString()))
                    {
                        portNumberCmb.Items.Add(tempServer.Port.ToString());
                    }
                }

                // Non-members read from theServer; the else branch reads theMember, which must
                // then be non-null.
                if (theServer != null && !isMember)
                {
                    this.serverNameText.Text = theServer.Path;
                    this.defUserNameText.Text   = theServer.DefaultUser;
                    this.accessTimeoutText.Text     = theServer.Timeout.ToString();
                    this.connectTimeoutText.Text    = theServer.ConnectTimeout.ToString();
                    // The collective description is read only from a connected server, and a
                    // failure there is ignored.
                    serverIsConnected               = theServer.Connected && (!isMember);
                    if (serverIsConnected)
                    {
                        PISDK.IPICollective tempColl = (PISDK.IPICollective)theServer;
                        try
                        {
                            txtDescription.Text     = tempColl.CollectiveDescription;
                        }
                        catch (Exception)
                        {
                        }

                    }
                }
                else
                {
                    this.serverNameText.Text = theMember.Path;
                    this.defUserNameText.Text   = theMember.DefaultUser;
                    txtDescription.Text            = theMember.Description;
                }

                if ((!serverIsConnected) && (isMember) && (memberServer != null))
                {
                    serverIsConnected = ((theServer.Connected) && (theServer.Path.Equals(collMember.Path, StringComparison.InvariantCultureIgnoreCase)));
                }

                if ((!serverIsConnected) && (isMember) && (memberServer != null))
                {
                    serverIsConnected = (memberServer.Connected);
                }

                String serverType = "";
                // Server ID and port come from the server only for a non-member outside
                // members-only mode; otherwise collMember supplies them along with the timeouts,
                // the priority and the primary or secondary label.
                if (theServer != null && !isMember && !ShowMembersOnly)
                {
                    serverIDText.Text = theServer.ServerID;
                    // A ServerID of "0" hides the value.
                    this.serverIDText.Visible = (!(serverIDText.Text == "0"));
                    portNumberCmb.SelectedText = theServer.Port.ToString();

                }
                else
                {
                    serverIDText.Text = collMember.ServerID;
                    portNumberCmb.SelectedText = collMember.Port.ToString();

                    if (collMember.NodeType == PISDK.pisdkCollectiveNodeType.cntPrimary)
                        serverType = Properties.Resources.MBRTYPE_PRIM;
                    else
                        serverType = Properties.Resources.MBRTYPE_SEC;

                    this.connectTimeoutText.Text = collMember.ConnectTimeout.ToString();
                    this.accessTimeoutText.Text  = collMember.Timeout.ToString();
                    this.resetPathBtn.Visible = !string.IsNullOrEmpty(collMember.PathOverride) && collMember.PathOverride != collMember.Path;
                    this.priorityText.Text = collMember.Priority.ToString();
                }

                // Non-members show only the server's ConnectionType; members show their primary or
                // secondary label followed by " - " and that type.
                if (serverType.Length <= 0)
                {
                    connTypeText.Text = theServer.ConnectionType;
                }
                else
                {
                    connTypeText.Text = serverType;
                    if (theServer != null)
                    {
                        connTypeText.Text += " - " + theServer.ConnectionType;
                    }
                }

                // The user, version, OS and address are read only when a live connection was found
                // above.
                if (serverIsConnected)
                {
                    bool isSecure = false;

                    PISDK.IServerConnect piSC = (PISDK.IServerConnect)theServer;
                    // SSPI decides which list entry fills the first placeholder: users[1] for
                    // SSPI, users[2] otherwise, with users[0] always the second.
                    bool needsSspiNames = piSC.CurrentAuthenticationProtocol.Equals("SSPI", StringComparison.CurrentCultureIgnoreCase);

                    ArrayList users = Utility.getUserAndTrustNamesForOpenServer(theServer, out isSecure);

                    if (isSecure)
                    {
                        // When the connection counts as secure, the server's CurrentUser is shown
                        // directly.
                        connUserText.Text = theServer.CurrentUser;
                    }
                    else
                    {
                        if (!needsSspiNames)
                        {
                            connUserText.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.STD_CXN_TEXT4, users[2], users[0]);
                        }
                        else
                        {
                            connUserText.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.STD_CXN_TEXT4, users[1], users[0]);
                        }
                    }

                    piVersionText.Text = theServer.ServerVersion.Version;
                    connTypeText.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.SRV_CXN_TYPE, connTypeText.Text, theServer.ServerVersion.Protocol);

                    // An OS name starting with "Not" leaves the OS label blank; a version starting
                    // with "PI 2." shows the OS name alone, and others add the OS version after
                    // three spaces.
                    if (!theServer.ServerVersion.OSName.StartsWith("Not"))
                    {
                        if (!theServer.ServerVersion.Version.StartsWith("PI 2."))
                        {
                            opSysText.Text = theServer.ServerVersion.OSName + "   " + theServer.ServerVersion.OSVersion;
                        }
                        else
                        {
                            opSysText.Text = theServer.ServerVersion.OSName;
                        }
                    }

                    ipAddressText.Text = getIPAddress(theServer.Name);
                }
            }
            catch (System.Exception ex)
            {
                this.piSDK.MessageLog.PutString("Failed to fill server information: " + ex.Message);
            }
            finally
            {
                this.isFormLoaded = initFormLoadedState;
            }
          
        }

        /// <summary>
        /// Resolves the name through DNS; the loop overwrites each time, so the last address listed
        /// is returned, and an empty string comes back when the lookup fails or returns no
        /// addresses.
        /// </summary>
        private string getIPAddress(string srvName)
        {
            string ipAddress = "";
            try
            {
                IPHostEntry iphost = Dns.GetHostEntry(srvName);

                foreach (IPAddress ip in iphost.AddressList)
                {
                    ipAddress = ip.ToString();
                }
            }
            catch (System.Exception)
            {
            }
            
            return ipAddress;
        }
        #endregion

        private void ServerProperties_SizeChanged(object sender, EventArgs e)
        {


            // Controls are resized only when horizontal DPI is above 96; at 96 the layout from the
            // resources stays as it is.
            if (Graphics.FromHwnd(this.Handle).DpiX > 96)
            {
                resizeCtrls();
            }
        }

        


    }
}
