using System;
using System.Windows.Forms;
using Microsoft.Win32;
using PISDK;
using OSIsoft.PISDKControls.Properties;

namespace OSIsoft.PISDKControls
{
    public partial class ConnectionMgr
    {
        /// <summary>
        /// Connects to a server, the default server when none is given. A connected server is
        /// returned as it is unless ovrride asks to reconnect. The user and password given (or
        /// the server's default user) are tried first, with the connection preference for a
        /// collective; if that fails and a login prompt is allowed (the AllowLoginPrompt registry
        /// setting) and not silent, the login dialog asks, for the member if one is given.
        /// Returns the server, connected unless the login failed or was cancelled.
        /// </summary>
        public Server Login(PISDK.Server PIServer, string PIUser, string Password, string ConnectionPreference, PISDK.CollectiveMember member, bool ovrride, bool silent)
        {
            Server server = PIServer ?? piSDK.Servers.DefaultServer;
            if (server.Connected && !ovrride)
                return server;
            if (server.Connected)
                server.Close();

            string connectionString = "";
            if (!string.IsNullOrEmpty(PIUser))
                connectionString = "UID=" + PIUser + ";PWD=" + Password + ";";
            if (!string.IsNullOrEmpty(ConnectionPreference))
                connectionString += "CollectiveConnectionPreference=" + ConnectionPreference + ";";
            try
            {
                if (member != null)
                    ((IPICollective)server).MemberOpen(member, connectionString);
                else
                    server.Open(connectionString);
            }
            catch (Exception ex)
            {
                if (silent)
                    throw;
                if (!LoginPromptAllowed())
                {
                    MessageBox.Show(Resources.CXN_ERRDLG_TEXT + " " + ex.Message + Environment.NewLine + Resources.CXN_EXPLICIT_LOGIN,
                        Resources.CXN_ERRDLG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return server;
                }
                ShowLoginDialog(server, string.IsNullOrEmpty(PIUser) ? server.DefaultUser : PIUser, member);
            }
            return server;
        }

        /// <summary>
        /// Connects to one member of a collective, named by memberName, as Login does. Returns the
        /// collective's server.
        /// </summary>
        public PISDK.Server MemberLogin(PISDK.Server srv, string memberName, string userName, string pwd, bool ovrride, bool silent)
        {
            return Login(srv, userName, pwd, string.Empty, FindMember(srv, memberName), ovrride, silent);
        }

        /// <summary>
        /// Connects a collective to another member: the one named, else the first that suits the
        /// connection preference ("REQUIREPRIMARY" wants the primary) and is not the one connected.
        /// True when the collective is connected afterwards.
        /// </summary>
        public bool SwitchMember(PISDK.Server collective, string connectionPreference, string memberName)
        {
            IPICollective coll = (IPICollective)collective;
            CollectiveMember target = null;
            if (!string.IsNullOrEmpty(memberName))
            {
                target = FindMember(collective, memberName);
            }
            else
            {
                bool primaryOnly = "REQUIREPRIMARY".Equals(connectionPreference, StringComparison.OrdinalIgnoreCase);
                foreach (CollectiveMember member in coll.ListMembers())
                {
                    if ((primaryOnly && member.NodeType != pisdkCollectiveNodeType.cntPrimary) || member.Name.Equals(collective.Name, StringComparison.OrdinalIgnoreCase))
                        continue;
                    target = member;
                    break;
                }
            }
            if (target == null)
                return false;
            Server connected = Login(collective, "", "", connectionPreference ?? "", target, true, false);
            return connected != null && connected.Connected;
        }

        private static CollectiveMember FindMember(PISDK.Server srv, string memberName)
        {
            IPICollective coll = (IPICollective)srv;
            if (!coll.IsCollectiveMember)
                throw new ArgumentException(Resources.CXN_SRV_NOT_COLL);
            if (string.IsNullOrEmpty(memberName))
                throw new ArgumentException(Resources.CXN_INV_MEMBNAME);
            foreach (CollectiveMember member in coll.ListMembers())
            {
                if (member.Name.Equals(memberName, StringComparison.OrdinalIgnoreCase))
                    return member;
            }
            throw new ArgumentException(Resources.CXN_MEMB_NOTFND);
        }

        /// <summary>The AllowLoginPrompt setting of the PI SDK (registry); allowed when not set.</summary>
        private static bool LoginPromptAllowed()
        {
            object value = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\1.0", AllowLoginKeyName, 1);
            return value == null || Convert.ToInt32(value) != 0;
        }
    }
}
