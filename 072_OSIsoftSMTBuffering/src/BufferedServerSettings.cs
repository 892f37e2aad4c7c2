using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using OSIsoft.PI.Net;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// A server or collective the wizard configures buffering for: how the buffer subsystem is
    /// let in (connection type, identity, trust) and its members. A single server is its own
    /// only member, so the node stands for the server as well.
    /// </summary>
    public class BufferedServerSettings : MemberNode
    {
        private ConnectionTypes _connectionType = ConnectionTypes.Unknown;
        private string _identity;
        private ConnectionStatus _preRevertStatus = ConnectionStatus.Unchecked;

        public BufferedServerSettings(BufferingSettingsGlobal globalSettings)
            : base(null)
        {
            Parent = this;
            GlobalSettings = globalSettings;
            MemberNodes = new ObservableCollection<MemberNode>();
            _trustInformation = new TrustInformation(globalSettings.DefaultTrustInformation);
            // A mapping needs the buffering service account's SID; without one only a trust can be made.
            _connectionType = string.IsNullOrEmpty(globalSettings.AccountSid) ? ConnectionTypes.Trust : ConnectionTypes.Mapping;
            CheckPISecurityServers = new ListCollectionView(MemberNodes) { Filter = item => ((MemberNode)item).IsBufferingEnabled && !((MemberNode)item).IsUnknownServices };
        }

        public BufferingSettingsGlobal GlobalSettings { get; private set; }

        /// <summary>
        /// The servers behind this entry: the collective's members, or the server itself.
        /// </summary>
        public ObservableCollection<MemberNode> MemberNodes { get; private set; }

        /// <summary>
        /// The members whose security is checked: those buffered, without the unknown-services entry.
        /// </summary>
        public ICollectionView CheckPISecurityServers { get; private set; }

        public bool IsCollective { get; set; }

        public string CollectiveName { get; set; }

        public ConnectionTypes ConnectionType
        {
            get { return _connectionType; }
            set
            {
                if (_connectionType != value)
                {
                    _connectionType = value;
                    OnPropertyChanged("ConnectionType");
                }
            }
        }

        public override string Identity
        {
            get { return _identity; }
            set
            {
                if (_identity != value)
                {
                    _identity = value;
                    OnPropertyChanged("Identity");
                }
            }
        }

        private TrustInformation _trustInformation;

        public override TrustInformation TrustInformation
        {
            get { return _trustInformation; }
        }

        /// <summary>
        /// The status to go back to when an edit of the authentication is reverted.
        /// </summary>
        public ConnectionStatus PreRevertStatus
        {
            get { return _preRevertStatus; }
            set { _preRevertStatus = value; }
        }

        /// <summary>
        /// The entry's status is the worst of its checked members' statuses; editing remembers the
        /// status to revert to.
        /// </summary>
        public override ConnectionStatus Status
        {
            get
            {
                if (base.Status == ConnectionStatus.Edit || !IsCollective || MemberNodes.Count == 0)
                    return base.Status;
                return Worst(MemberNodes.Where(member => member.IsBufferingEnabled && !member.IsUnknownServices).Select(member => member.Status));
            }
            set
            {
                if (value == ConnectionStatus.Edit && base.Status != ConnectionStatus.Edit)
                {
                    _preRevertStatus = base.Status;
                }
                base.Status = value;
                if (value != ConnectionStatus.Edit)
                {
                    foreach (var member in MemberNodes.Where(member => !ReferenceEquals(member, this)))
                    {
                        member.Status = value;
                    }
                }
            }
        }

        /// <summary>
        /// The name shown for the entry: the collective's, or the server's.
        /// </summary>
        public string DisplayName
        {
            get { return IsCollective ? CollectiveName : ServerName; }
        }

        /// <summary>
        /// Whether the wizard can configure security for the entry: something is buffered to it and
        /// it stands for a real server.
        /// </summary>
        public bool GetIsConfigureable()
        {
            return MemberNodes.Count > 0 && MemberNodes.Any(member => member.IsBufferingEnabled && !member.IsUnknownServices);
        }

        /// <summary>
        /// Drops the members' connections, so the next check connects with the current security;
        /// false when the entry has no member to connect to.
        /// </summary>
        public bool ResetConnection()
        {
            if (MemberNodes.Count == 0)
                return false;
            foreach (var member in MemberNodes)
            {
                member.ResetServerChannel();
            }
            return true;
        }

        /// <summary>
        /// The name of the server's built-in administrator identity, as the server reports it.
        /// </summary>
        public string GetPIAdminName(Window owner)
        {
            return GetIdentityName(owner, Properties.NonLocalizable.piadmin);
        }

        /// <summary>
        /// The name of the server's built-in administrators identity.
        /// </summary>
        public string GetPIAdminsName(Window owner)
        {
            return GetIdentityName(owner, Properties.NonLocalizable.piadmins);
        }

        private string GetIdentityName(Window owner, string name)
        {
            MemberNode primary = MemberNodes.FirstOrDefault(member => member.IsPrimary != false);
            if (primary == null || !primary.CheckPIConnection(owner, out string message, false))
                return name;
            try
            {
                PI.Net.Identity identity = PI.Net.Identity.Get(primary.ServerChannel, name);
                return identity == null ? name : identity.Name;
            }
            catch (PIException)
            {
                return name;
            }
        }
    }
}
