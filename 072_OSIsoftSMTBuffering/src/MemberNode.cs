using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;
using OSIsoft.PI.Net.BufferSession;
using OSIsoft.SMT.Buffering.Properties;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// One data archive server the wizard configures buffering for: a single server, or one member
    /// of a collective (its <see cref="Parent"/> holds the settings the members share).
    /// </summary>
    public class MemberNode : INotifyPropertyChanged
    {
        /// <summary>
        /// How the buffer subsystem is let into the server: through a mapping of its Windows
        /// account, through a trust, or not at all (a member that needs no authentication entry).
        /// </summary>
        public enum ConnectionTypes
        {
            Unknown,
            Trust,
            Mapping,
            MEMBER_WITH_NO_AUTH
        }

        /// <summary>
        /// The result of checking whether the buffer subsystem may write to the server.
        /// </summary>
        public enum ConnectionStatus
        {
            Unchecked,
            Testing,
            Success,
            Warning,
            Failure,
            Unsupported,
            Edit
        }

        /// <summary>
        /// The steps of verifying that events written to the server are buffered.
        /// </summary>
        public enum BufferingVerificationStatus
        {
            Unknown,
            Starting,
            Queuing,
            Stopping,
            Emptying,
            Finished
        }

        private ConnectionStatus _status = ConnectionStatus.Unchecked;
        private ConnectionStatus _piBufssConnectionStatus = ConnectionStatus.Unchecked;
        private BufferingVerificationStatus _verificationStatus;
        private string _statusMessage;
        private bool _isBufferingEnabled = true;

        public MemberNode(BufferedServerSettings parent)
        {
            Parent = parent;
            Services = new List<ServiceToRestart>();
            WriteConfig = true;
        }

        /// <summary>
        /// The server or collective this member belongs to; a single server is its own parent.
        /// </summary>
        public BufferedServerSettings Parent { get; protected set; }

        public string ServerName { get; set; }

        public int Port { get; set; } = 5450;

        /// <summary>
        /// The server's ID (the collective member's ID for a member).
        /// </summary>
        public string ServerID { get; set; }

        /// <summary>
        /// True for the collective's primary, false for a secondary, null when the role is not known.
        /// </summary>
        public bool? IsPrimary { get; set; }

        public bool IsLocalMachine
        {
            get { return !string.IsNullOrEmpty(ServerName) && Globals.IsLocalMachine(ServerName); }
        }

        /// <summary>
        /// The connection to the server, once <see cref="CheckPIConnection"/> has made one.
        /// </summary>
        public ClientChannel ServerChannel { get; protected set; }

        /// <summary>
        /// The identity the buffer subsystem is let in as (shared by the members).
        /// </summary>
        public virtual string Identity
        {
            get { return Parent == null ? null : Parent.Identity; }
            set
            {
                if (Parent != null)
                    Parent.Identity = value;
            }
        }

        public virtual TrustInformation TrustInformation
        {
            get { return Parent == null ? null : Parent.TrustInformation; }
        }

        /// <summary>
        /// Whether buffering to this server is on in the buffer configuration.
        /// </summary>
        public bool IsBufferingEnabled
        {
            get { return _isBufferingEnabled; }
            set
            {
                if (_isBufferingEnabled != value)
                {
                    _isBufferingEnabled = value;
                    OnPropertyChanged("IsBufferingEnabled");
                }
            }
        }

        /// <summary>
        /// Whether the server is written to the buffer configuration.
        /// </summary>
        public bool WriteConfig { get; set; }

        /// <summary>
        /// Whether the server came from the buffered server list of the client configuration (piclient.ini).
        /// </summary>
        public bool FromBSL { get; set; }

        /// <summary>
        /// True for the entry that collects the services whose server could not be found out.
        /// </summary>
        public bool IsUnknownServices { get; set; }

        /// <summary>
        /// The services that write to this server and are restarted when buffering is configured.
        /// </summary>
        public List<ServiceToRestart> Services { get; set; }

        public virtual ConnectionStatus Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    OnPropertyChanged("Status");
                    if (Parent != null && !ReferenceEquals(Parent, this))
                        Parent.OnPropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// The status that sums several up: one still being tested or not yet tested first, then
        /// the worst result; Success for none.
        /// </summary>
        internal static ConnectionStatus Worst(IEnumerable<ConnectionStatus> statuses)
        {
            var all = statuses.ToList();
            foreach (var status in new[] { ConnectionStatus.Testing, ConnectionStatus.Edit, ConnectionStatus.Unchecked,
                ConnectionStatus.Failure, ConnectionStatus.Unsupported, ConnectionStatus.Warning })
            {
                if (all.Contains(status))
                    return status;
            }
            return ConnectionStatus.Success;
        }

        /// <summary>
        /// The result of checking the buffer subsystem's own connection to the server.
        /// </summary>
        public ConnectionStatus PIBufssConnectionStatus
        {
            get { return _piBufssConnectionStatus; }
            set
            {
                if (_piBufssConnectionStatus != value)
                {
                    _piBufssConnectionStatus = value;
                    OnPropertyChanged("PIBufssConnectionStatus");
                }
            }
        }

        public BufferingVerificationStatus VerificationStatus
        {
            get { return _verificationStatus; }
            set
            {
                if (_verificationStatus != value)
                {
                    _verificationStatus = value;
                    OnPropertyChanged("VerificationStatus");
                }
            }
        }

        /// <summary>
        /// What the last check found, for the user.
        /// </summary>
        public string StatusMessage
        {
            get { return _statusMessage; }
            set
            {
                _statusMessage = value;
                OnPropertyChanged("StatusMessage");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Connects to the server through the known servers table, as the user running the
        /// program. Returns false with the reason when no connection can be made.
        /// </summary>
        public bool CheckPIConnection(Window owner, out string message, bool showLogon)
        {
            message = null;
            if (ServerChannel != null)
                return true;
            try
            {
                ServerChannel = ClientChannel.Create(ServerName, Globals.PISDKRegDP);
                return true;
            }
            catch (Exception ex)
            {
                message = string.Format(Resources.Error_connecting_to_server___0___to_confirm_connection___1_, ServerName, ex.Message);
                Globals.WriteMessage(message, 150);
                return false;
            }
        }

        /// <summary>
        /// Drops the connection, so the next check connects again.
        /// </summary>
        public void ResetServerChannel()
        {
            if (ServerChannel != null)
            {
                ServerChannel.Dispose();
                ServerChannel = null;
            }
        }

        /// <summary>
        /// Checks whether the buffer subsystem may write to the server with the configured
        /// authentication and sets <see cref="Status"/>.
        /// </summary>
        public void CheckConnection(Window owner, DomainTable domainTable)
        {
            CheckConnectionOnline(owner, domainTable, out string message, false);
        }

        /// <summary>
        /// As <see cref="CheckConnection"/>; the reason of a failure comes back in the message.
        /// The buffer subsystem is asked (CanCreateBuffer) whether it can open a buffer to the
        /// server's service as found in the domain table.
        /// </summary>
        public bool CheckConnectionOnline(Window owner, DomainTable domainTable, out string message, bool forceShowLogonIfNeeded)
        {
            Status = ConnectionStatus.Testing;
            if (Parent != null && Parent.ConnectionType == ConnectionTypes.MEMBER_WITH_NO_AUTH)
            {
                message = null;
                Status = ConnectionStatus.Unsupported;
                return false;
            }
            if (!CheckPIConnection(owner, out message, forceShowLogonIfNeeded))
            {
                StatusMessage = message;
                Status = ConnectionStatus.Failure;
                return false;
            }
            try
            {
                ServiceEntity service = FindService(domainTable);
                if (service == null)
                {
                    message = string.Format(Resources.Unable_to_retrieve_entry_details_for_connection___0__, ServerName);
                    StatusMessage = message;
                    Status = ConnectionStatus.Warning;
                    return false;
                }
                bool canCreate = PI.Net.Buffer.CanCreateBuffer(service, out PIStatus status, out message);
                StatusMessage = message;
                Status = canCreate ? ConnectionStatus.Success : ConnectionStatus.Failure;
                return canCreate;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                StatusMessage = message;
                Globals.WriteMessage(string.Format(Resources.Error_checking_PI_security___0_, ex.Message), 151);
                Status = ConnectionStatus.Failure;
                return false;
            }
        }

        /// <summary>
        /// Once buffering is configured: waits until the buffer subsystem has a session to the
        /// server and sets <see cref="PIBufssConnectionStatus"/> from the session's state.
        /// </summary>
        public Task VerifyPIBufssConnection(Window owner)
        {
            return Task.Factory.StartNew(() =>
            {
                I18N.LanguageRegistry.SetMyCurrentThreadUICulture();
                VerificationStatus = BufferingVerificationStatus.Starting;
                if (!IsBufferingEnabled || !WriteConfig)
                {
                    VerificationStatus = BufferingVerificationStatus.Unknown;
                    return;
                }
                string logicalName = Parent != null && Parent.IsCollective ? Parent.CollectiveName : ServerName;
                DateTime giveUp = DateTime.Now + TimeSpan.FromMinutes(2);
                while (DateTime.Now < giveUp)
                {
                    Dictionary<string, LogicalServerSession> sessions = null;
                    try
                    {
                        sessions = PI.Net.Buffer.GetSession();
                    }
                    catch (Exception ex)
                    {
                        Globals.WriteMessage(string.Format(Resources.Error_retrieving_buffer_session_information_from_PI_Buffer_Subsystem____0_, ex.Message), 152);
                    }
                    PhysicalServerSessionCollection session;
                    if (sessions != null && sessions.TryGetValue(logicalName, out LogicalServerSession logical) &&
                        logical.PhysicalServersSessions != null && logical.PhysicalServersSessions.TryGetValue(ServerName, out session) &&
                        session.Contains(PhysicalServerBufferSession.State))
                    {
                        var state = (BufferSessionState)Convert.ToInt32(session[PhysicalServerBufferSession.State].Value);
                        switch (state)
                        {
                            case BufferSessionState.Registered:
                            case BufferSessionState.SendingData:
                            case BufferSessionState.Connected:
                                VerificationStatus = BufferingVerificationStatus.Finished;
                                PIBufssConnectionStatus = ConnectionStatus.Success;
                                return;
                            case BufferSessionState.SendError:
                            case BufferSessionState.QueueError:
                                VerificationStatus = BufferingVerificationStatus.Unknown;
                                PIBufssConnectionStatus = ConnectionStatus.Failure;
                                return;
                            default:
                                VerificationStatus = BufferingVerificationStatus.Queuing;
                                break;
                        }
                    }
                    Thread.Sleep(1000);
                }
                PIBufssConnectionStatus = ConnectionStatus.Failure;
            });
        }

        /// <summary>
        /// The domain table's service for this server: the collective's, or the server's own.
        /// </summary>
        protected ServiceEntity FindService(DomainTable domainTable)
        {
            ConnectionEntity connection = Globals.PISDKRegDP.GetConnection(Parent != null && Parent.IsCollective ? Parent.CollectiveName : ServerName);
            if (connection == null)
                return null;
            ServiceEntity service = null;
            if (domainTable != null && !string.IsNullOrEmpty(connection.ServiceUid))
                service = connection.GetService(domainTable);
            return service ?? Globals.PISDKRegDP.GetService(connection);
        }

        protected internal void OnPropertyChanged(string name)
        {
            Globals.RunOnUIThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)));
        }
    }
}
