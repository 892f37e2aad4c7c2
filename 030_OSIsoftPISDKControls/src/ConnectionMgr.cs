using System;
using System.Windows.Forms;
using PISDK;
using OSIsoft.PISDKControls.CxnManager;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    ///  Instantiable class for handling Connection management to servers
    ///  This class can be used for manual scripting or Winform based Controllers
    ///  
    ///  ConnectionMgr cxnMgr = new ConnectionMgr();
    ///  Server srv = cxnMgr.Login();
    ///  
    /// </summary>
    public partial class ConnectionMgr
    {
        const string AllowLoginKeyName = "AllowLoginPrompt";
        PISDK.PISDK piSDK;

        public ConnectionMgr()
        {
            // Each ConnectionMgr creates its own PISDK instance when it is constructed.
            piSDK = new PISDK.PISDKClass();
        }

        /// <summary>
        /// Presents a Dialog to logon
        /// </summary>
        /// <returns></returns>
        public Server Login()
        {
            // Every Login overload passes through to the full overload with empty strings for
            // missing credentials and preference, and null and false for the remaining arguments.
            return Login(null, string.Empty, string.Empty, string.Empty, null, false, false);
        }

        /// <summary>
        /// Handles single logon to a specific server
        /// </summary>
        /// <param name="PIServer"></param>
        /// <returns></returns>
        public Server Login(PISDK.Server PIServer)
        {
            return Login(PIServer, string.Empty, string.Empty, string.Empty, null, false, false);
        }

        /// <summary>
        /// Handles a server with a specific username
        /// </summary>
        /// <param name="PIServer"></param>
        /// <param name="PIUser"></param>
        /// <returns></returns>
        public Server Login(PISDK.Server PIServer, string PIUser)
        {
            return Login(PIServer, PIUser, string.Empty, string.Empty, null, false, false);
        }

        /// <summary>
        /// Handles a server with a specific username and password
        /// </summary>
        /// <param name="PIServer"></param>
        /// <param name="PIUser"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public Server Login(PISDK.Server PIServer, string PIUser, string Password)
        {
            return Login(PIServer, PIUser, Password, string.Empty, null, false, false);
        }

        /// <summary>
        /// Handles the full login parameters to capture connect to a server
        /// </summary>
        /// <param name="PIServer">PISDK.Server</param>
        /// <param name="PIUser">string</param>
        /// <param name="Password">string</param>
        /// <param name="ConnectionPreference">string</param>
        /// <returns></returns>
        public Server Login(PISDK.Server PIServer, string PIUser, string Password, string ConnectionPreference)
        {
            return Login(PIServer, PIUser, Password, ConnectionPreference, null, false, false);
        }

        public PISDK.Server MemberLogin(PISDK.Server srv, string memberName)
        {
            // The MemberLogin overloads fill missing user name and password with empty strings and
            // both flags with false.
            return MemberLogin(srv, memberName, "", "");
        }

        public PISDK.Server MemberLogin(PISDK.Server srv, string memberName, string userName)
        {
            return MemberLogin(srv, memberName, userName, "");
        }
        public PISDK.Server MemberLogin(PISDK.Server srv, string memberName, string userName, string pwd)
        {
            return MemberLogin(srv, memberName, userName, pwd, false);
        }
        public PISDK.Server MemberLogin(PISDK.Server srv, string memberName, string userName, string pwd, bool ovrride)
        {
            return MemberLogin(srv, memberName, userName, pwd, ovrride, false);
        }
        /// <summary>
        /// Provides the UI selection for the login parameters
        /// </summary>
        /// <param name="piServer"></param>
        /// <param name="user"></param>
        /// <param name="cMember"></param>
        /// <returns></returns>
        public Boolean ShowLoginDialog(PISDK.Server piServer, string user, PISDK.CollectiveMember cMember)
        {
            PILoginDialog loginForm = new PILoginDialog();
            loginForm.StartPosition = FormStartPosition.CenterParent;
            loginForm.UserName = user;
            loginForm.PIServer = piServer;
            loginForm.MemberServer = cMember;

            DialogResult result = loginForm.ShowDialog();

            // Only OK counts as success; Cancel or closing the dialog returns false.
            if (result != DialogResult.OK)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Displays the Full ConnectionManager UI
        /// </summary>
        public void ShowConnectionDialog()
        {
            // By default the dialog is read-only and modal.
            ShowConnectionDialog(true, true);
        }

        /// <summary>
        /// Displays the Full ConnectionManager UI
        /// </summary>
        /// <param name="ReadOnly">Determines whether it will allow add/Remove servers</param>
        public void ShowConnectionDialog(bool ReadOnly)
        {
            ShowConnectionDialog(ReadOnly, true);
        }

        /// <summary>
        /// Display the Full ConnectionManager UI
        /// </summary>
        /// <param name="ReadOnly">Determines whether it will allow add/Remove servers</param>
        /// <param name="Modal">Determines whether we can wait for a Dialog </param>
        public void ShowConnectionDialog(bool ReadOnly, bool Modal)
        {
            CxnManagerDlg cxnManager = new CxnManagerDlg();
            cxnManager.ReadOnly = ReadOnly;
            cxnManager.StartPosition = FormStartPosition.CenterParent;

            // Modal blocks until the dialog closes. Non-modal returns at once and leaves the
            // dialog open with no result reported.
            if (Modal == true)
                cxnManager.ShowDialog();
            else
                cxnManager.Show();
        }

        public bool ShowAddServerDlg()
        {
            AddServerDlg addSrvDlg = new AddServerDlg();
            addSrvDlg.StartPosition = FormStartPosition.CenterParent;

            DialogResult result = addSrvDlg.ShowDialog();

            // Only OK counts as success; Cancel or closing the dialog returns false.
            if (result != DialogResult.OK)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Switches Collective Server to a new member based on session criteria
        /// </summary>
        /// <param name="collective"></param>
        /// <returns></returns>
        public bool SwitchMember(PISDK.Server collective)
        {
            // Passing null for both leaves the member choice to the session criteria with no
            // preference string.
            return SwitchMember(collective, null, null);
        }

        /// <summary>
        /// Presents a Login dialog so the user can choose a member from a collective
        /// </summary>
        /// <param name="collective"></param>
        /// <param name="connectionPreference"></param>
        /// <returns></returns>
        public bool SwitchMember(PISDK.Server collective, string connectionPreference)
        {
            return SwitchMember(collective, connectionPreference, null);
        }

        public Server OpenPrimary(Server collective, string Username, string Password)
        {
            if (collective == null)
            {
                throw new ArgumentException("must pass a valid Collective server");
            }
            // This is an explicit cast, so a server that does not implement IPICollective throws
            // here instead of yielding null.
            IPICollective coll = (IPICollective)collective;
            if ( coll == null )
            {
                throw new ArgumentException("must pass a valid Collective server");
            }

            // Only collective members are accepted; a standalone server is rejected before any
            // connection state is read.
            if (coll.IsCollectiveMember == false)
            {
                throw new ArgumentException("server not a Collective ");
            }

            // The primary default only matters when the read succeeds; if it throws, cnx is false
            // and the primary check below is passed over.
            PISDK.pisdkCollectiveNodeType nodeType = PISDK.pisdkCollectiveNodeType.cntPrimary;
            bool cnx = true;

            try
            {
                nodeType = coll.ConnectedMemberType;
            }
            catch (Exception)
            {
                cnx = false;
            }
            // The collective is returned unchanged only when the connected member type could be
            // read and it is already the primary.
            if (nodeType == PISDK.pisdkCollectiveNodeType.cntPrimary)
            {
                if ( cnx == true )
                    return collective;
            }
            // If the connected member type could not be read, a login with the "REQUIREPRIMARY"
            // preference is tried instead of a switch, and its result is returned directly.
            if (cnx == false)
            {
                return Login(collective, Username, Password, "REQUIREPRIMARY");
            }
            // A switch is tried only for a member listed as primary. The first successful switch
            // returns the same collective object. The result is null when no member is primary or
            // every switch fails.
            foreach (CollectiveMember member in coll.ListMembers())
            {
                if (member.NodeType == pisdkCollectiveNodeType.cntPrimary)
                {
                    if (SwitchMember(collective, "REQUIREPRIMARY"))
                    {
                        return collective;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Presents a Dialog to manage PI Collective members
        /// </summary>
        /// <param name="SelectedServer"></param>
        /// <param name="ReadOnly"></param>
        internal void ShowMemberSetupDlg(PISDK.Server SelectedServer, bool ReadOnly)
        {
            MembersSetupDlg memberSetupDlg = new MembersSetupDlg();
            memberSetupDlg.Collective = SelectedServer;
            memberSetupDlg.ReadOnly = ReadOnly;
            memberSetupDlg.StartPosition = FormStartPosition.CenterParent;

            // This blocks until the dialog closes; the dialog result is not reported to the
            // caller.
            memberSetupDlg.ShowDialog();
        }
    }
}
