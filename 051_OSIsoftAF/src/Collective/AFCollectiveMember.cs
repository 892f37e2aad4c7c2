using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Security;
using System.Security.Principal;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Service;
using OSIsoft.AF.Time;
using Properties = OSIsoft.AF.Properties;

namespace OSIsoft.AF.Collective
{
	/// <summary>
	/// Represents a member of an <see cref="AFCollective"/>, e.g. AF Server.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Knows how to check in and check out when persisting to the server.
	/// </para>
	/// </remarks>
	[Serializable]
	[DebuggerDisplay("AFCollectiveMember {ToString()} {ID}")]
	public sealed class AFCollectiveMember : AFObject, IAFNamedObject, IAFObjectDescription, IComparable<AFCollectiveMember>, IEquatable<AFCollectiveMember>
	{
		#region Fields

		private string _description;
		private string _serverVersion;
		private string _databaseVersion;
		private string _host;
		private AFConnectionProtocol _protocol;
		private int _port;
		private string _accountName;
		private AFServerRole _serverRole;
		private bool _isAvailable;
		private int _rawCommunicationStatus;
		private int _rawSyncStatus;
		private int _streamedPort = 5459;
		private TimeSpan _timeout = OSIsoft.AF.PISystem.DefaultConnectionTimeout;
		private int _priority = 1;
		private TimeSpan _communicationsPeriod = OSIsoft.AF.PISystem.DefaultConnectionPeriod;
		private TimeSpan _communicationsGracePeriod = OSIsoft.AF.PISystem.DefaultConnectionGracePeriod;

		#endregion

		#region Construction

		/// <summary>
		/// The name is created before Collective is set, and Collective stays null when there is no
		/// parent collection.
		/// </summary>
		internal AFCollectiveMember(AFCollectiveMembers parentCollection, Guid id, string name, bool inLoad)
			: base(parentCollection, id)
		{
			StorageForName = AFName.Create(this, name, inLoad);

			if (parentCollection != null)
				Collective = parentCollection.Collective;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AFCollectiveMember"/> class.
		/// </summary>
		/// <param name="parentCollection">A parent object.</param>
		/// <param name="id">A unique ID.</param>
		/// <param name="name">An object name.</param>
		/// <param name="host">Host name or IP address of the AF Server follower.</param>
		/// <param name="protocol">Communication protocol to use.</param>
		/// <param name="port">Port to use.</param>
		/// <param name="accountName">The identity of the follower.</param>
		/// <param name="timeout">Connection timeout.</param>
		/// <param name="priority">Connection priority.</param>
		/// <param name="serverRole">Server role.</param>
		/// <param name="isAvailable">Is server available.</param>
		internal AFCollectiveMember(
			AFCollectiveMembers parentCollection,
			Guid id,
			string name,
			string host,
			AFConnectionProtocol protocol,
			int port,
			string accountName,
			TimeSpan timeout,
			int priority,
			AFServerRole serverRole,
			bool isAvailable)
			: this(parentCollection, id, name, false)
		{
			_host = host;
			_protocol = protocol;
			_port = port;
			_accountName = accountName;
			_timeout = timeout;
			_priority = priority;
			_serverRole = serverRole;
			_isAvailable = isAvailable;
		}

		internal AFCollectiveMember(AFCollectiveMembers parentCollection, PISystem system, AFServerRole serverRole)
			: this(parentCollection, system.ID, system.Name, false)
		{
			// The system is loaded first so the description and connection values read below are
			// current.
			system.Load();

			Description = system.Description;

			// The server's own FQDN is preferred, and DNS is used only when it is null or empty.
			_host = !string.IsNullOrEmpty(system.ServerFQDN) ?
				system.ServerFQDN : GetFQDN(system.ConnectionInfo.Host);

			_protocol = system.ConnectionInfo.Protocol;
			_port = system.ConnectionInfo.Port;
			_streamedPort = system.ConnectionInfo.StreamedPort;
			_accountName = system.ConnectionInfo.AccountName;
			_timeout = system.ConnectionInfo.TimeOut;

			SQLInstance = system.SQLInstance;
			ServerRole = serverRole;
			SQLDbName = system.SQLDatabaseName;
		}

		#endregion

		#region IComparable<AFCollectiveMember> Members

		int IComparable<AFCollectiveMember>.CompareTo(AFCollectiveMember other)
		{
			// A null member sorts before any real member.
			if (other == null)
				return 1;

			// Members are ordered by name only, ignoring case under the current culture.
			return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}

		#endregion

		#region IEquatable<AFCollectiveMember> Members

		/// <summary>
		/// Compares two instances of <see cref="AFCollectiveMember"/> to determine if they have identical properties.
		/// </summary>
		/// <param name="obj">An <see cref="AFCollectiveMember"/> instance to compare against.</param>
		/// <returns>Returns true if two instances have identical properties.</returns>
		public bool Equals(AFCollectiveMember obj)
		{
			// The cast to object avoids any operator overload in the null check.
			if ((object)obj == null)
				return false;

			if (ID != obj.ID)
				return false;

			if (!AFSupport.StringCompare(Name, obj.Name, true))
				return false;

			if (!AFSupport.StringCompare(Description, obj.Description, true))
				return false;

			if (!AFSupport.StringCompare(Host, obj.Host, true))
				return false;

			if (Protocol != obj.Protocol)
				return false;

			if (Port != obj.Port)
				return false;

			if (!AFSupport.StringCompare(AccountName, obj.AccountName, true))
				return false;

			if (ServerRole != obj.ServerRole)
				return false;

			if (CommunicationsPeriod != obj.CommunicationsPeriod)
				return false;

			if (CommunicationsGracePeriod != obj.CommunicationsGracePeriod)
				return false;

			if (!AFSupport.StringCompare(SQLInstance, obj.SQLInstance, true))
				return false;

			if (CommunicationStatus != obj.CommunicationStatus)
				return false;

			if (SyncStatus != obj.SyncStatus)
				return false;

			if (IsConnectedToPrimary != obj.IsConnectedToPrimary)
				return false;

			// Times within one second of each other count as equal.
			if (!LastCommunicationTime.Equals(obj.LastCommunicationTime, 1.0))
				return false;

			if (!LastSyncTime.Equals(obj.LastSyncTime, 1.0))
				return false;

			return true;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the name.  Setting the Name value will update the <see cref="AFObject.IsDirty"/>
		/// property.
		/// </summary>
		public string Name
		{
			[DebuggerStepThrough]
			get { return MyName; }
			set
			{
				MyName = value;
				SetModifiedProperty("name");
			}
		}

		/// <summary>
		/// Gets the description. This may be <c>null</c>.
		/// Setting the Description value will update the <see cref="AFObject.IsDirty"/>
		/// property.
		/// </summary>
		public string Description
		{
			[DebuggerStepThrough]
			get { return NonNullString(_description); }
			set
			{
				// Nothing happens, and no events are raised, when the value equals the current
				// Description.
				if (Description != value)
				{
					ValidateDescription(value);

					bool eventItemsCreated = InitEventItems();
					try
					{
						// The object is checked out before the field changes. Event items are
						// raised in finally, so they are still raised if the checkout throws.
						AutoCheckOut(null, false, true, true, true);
						_description = value;
					}
					finally
					{
						RaiseEventItems(eventItemsCreated);
					}
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="AFCollective"/> parent.
		/// </summary>
		public AFCollective Collective { get; private set; }

		/// <summary>
		/// Gets the AF Server version information.
		/// </summary>
		public string ServerVersion
		{
			[DebuggerStepThrough]
			get
			{
				// Loading the system refreshes this member's version fields before they are read.
				if ((PISystem != null) && PISystem.IsConnectedToRemoteServer && !PISystem.IsDeleted)
					PISystem.Load(); // This will cause the AFCollectiveMember flags to be updated
				return NonNullString(_serverVersion);
			}
		}

		/// <summary>
		/// Gets the AF Server database version information.
		/// </summary>
		public string DatabaseVersion
		{
			[DebuggerStepThrough]
			get
			{
				if ((PISystem != null) && PISystem.IsConnectedToRemoteServer && !PISystem.IsDeleted)
					PISystem.Load(); // This will cause the AFCollectiveMember flags to be updated
				return NonNullString(_databaseVersion);
			}
		}

		/// <summary>
		/// Gets or sets the host name or IPaddress of the member server.
		/// </summary>
		public string Host
		{
			[DebuggerStepThrough]
			get { return NonNullString(_host); }
			set
			{
				if (Host != value)
				{
					if (string.IsNullOrEmpty(value))
						throw new ArgumentNullException("host");
					_host = value;
					SetDirty();
				}
				// The property name is recorded even when the value did not change, so
				// IsPropertyModified reports any assignment.
				SetModifiedProperty("host");
			}
		}

		/// <summary>
		/// Gets the connection protocol to be used between the components.
		/// </summary>
		public AFConnectionProtocol Protocol
		{
			[DebuggerStepThrough]
			get
			{
				return _protocol;
			}
			set
			{
				if (Protocol != value)
				{
					_protocol = value;
					SetDirty();
				}
				SetModifiedProperty("protocol");
			}
		}

		/// <summary>
		/// Gets or sets the network port being used by the member server.
		/// </summary>
		/// <remarks>
		/// 5457 is the default client port.
		/// </remarks>
		public int Port
		{
			[DebuggerStepThrough]
			get
			{
				return _port;
			}
			set
			{
				if (Port != value)
				{
					// Port 0 and negative values are rejected, except -1, which is accepted as a
					// special value.
					if ((value <= 0) && (value != -1))
						throw new ArgumentOutOfRangeException("Port", value, Properties.Resources.ERR_INVALID_PORTNUMBER);

					_port = value;
					SetDirty();
				}
				SetModifiedProperty("port");
			}
		}

		/// <summary>
		/// Gets the port used for streamed data to the member server.
		/// </summary>
		/// <remarks>
		/// 5459 is the default streamed port.
		/// </remarks>
		public int StreamedPort
		{
			[DebuggerStepThrough]
			get { return _streamedPort; }
			internal set
			{
				_streamedPort = value;
			}
		}

		/// <summary>
		/// Gets or sets the member AFCollective client identity.
		/// </summary>
		/// <remarks>
		/// <para>Discussion on the AF collective client identity.</para>
		/// <para>
		/// It is a user or a primary group in a domain.
		/// The lookup SID will resolve to a principal,
		/// so the AccountName value is recorded as a fallback mechanism. It
		/// will be a user name or group name and will
		/// be used if the lookup SID does not resolve on the target server.
		/// </para>
		/// </remarks>
		public string AccountName
		{
			[DebuggerStepThrough]
			get { return NonNullString(_accountName); }
			set
			{
				if (AccountName != value)
				{
					_accountName = value;
					SetDirty();
				}
				SetModifiedProperty("accountName");
			}
		}

		/// <summary>
		/// Gets or sets the timeout to be used in making the connection.  <see cref="System.TimeSpan.MaxValue"/> will cause the system to block
		/// until a connection is made.
		/// </summary>
		/// <value>
		/// In milliseconds, using <see cref="System.TimeSpan.MaxValue"/> will make the connection last indefinitely.
		/// </value>
		public TimeSpan TimeOut
		{
			[DebuggerStepThrough]
			get { return _timeout; }
			set
			{
				if (TimeOut != value)
				{
					if ((value < TimeSpan.Zero) && (value.TotalMilliseconds > int.MaxValue))
						throw new ArgumentOutOfRangeException("TimeOut", value.TotalMilliseconds, Properties.Resources.ERR_TIMEOUT_OUTOFRANGE);

					_timeout = value;
					SetDirty();
				}
				SetModifiedProperty("timeout");
			}
		}

		/// <summary>
		/// Gets or sets the priority of the collective member.  A priority of less than
		/// one, all negative values, designates that this collective
		/// member should not be connected to.  In rare cases during
		/// a connection attempt, a member might not be attempted
		/// due to its priority being set at or less than zero.
		/// </summary>
		/// <value>
		/// Priority 0 represents <see cref="AFServerRole.Standby"/> 
		/// while priority less than 0 represents <see cref="AFServerRole.Inactive"/>.
		/// </value>
		public int Priority
		{
			[DebuggerStepThrough]
			get { return _priority; }
			set
			{
				if (Priority != value)
				{
					SetPriority(value);
					// Availability follows the sign of the priority. A priority of 0 stays
					// available, while -1 makes the member unavailable.
					IsAvailable = (_priority >= 0);
					SetDirty();
				}
				SetModifiedProperty("priority");
			}
		}

		internal void SetPriority(int value)
		{
			_priority = value;
		}

		/// <summary>
		/// Gets the server role.
		/// </summary>
		public AFServerRole ServerRole
		{
			[DebuggerStepThrough]
			get { return _serverRole; }
			internal set { _serverRole = value; }
		}

		/// <summary>
		/// Gets or sets how often the server checks in with each collective member.
		/// </summary>
		/// <remarks>
		/// The value is pushed through as second for querying.
		/// </remarks>
		public TimeSpan CommunicationsPeriod
		{
			[DebuggerStepThrough]
			get
			{
				return _communicationsPeriod;
			}
			set
			{
				// Unlike the other setters, the period setters do not record a modified property
				// name.
				if (CommunicationsPeriod != value)
				{
					_communicationsPeriod = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets or sets the longest period the server will tolerate no communications
		/// from a server that is preventing it to be set not available.
		/// </summary>
		/// <remarks>
		/// The value is pushed through as second for querying.
		/// </remarks>
		public TimeSpan CommunicationsGracePeriod
		{
			[DebuggerStepThrough]
			get
			{
				return _communicationsGracePeriod;
			}
			set
			{
				if (CommunicationsGracePeriod != value)
				{
					_communicationsGracePeriod = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the server status.
		/// </summary>
		public AFCommunicationStatus CommunicationStatus { get; private set; }

		/// <summary>
		/// Gets the server status.
		/// </summary>
		public AFSyncStatus SyncStatus { get; private set; }

		/// <summary>
		/// Gets a boolean value indicating whether we are connected directly to an AF Collective member.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return !IsDeleted && (Collective != null) && (PISystem != null) && (Collective.CurrentMember != null) && (Collective.CurrentMember.ID == ID) &&
					PISystem.IsConnectedToRemoteServer;
			}
		}

		/// <summary>
		/// Gets a boolean indicating whether this collective member is available or not.
		/// </summary>
		public bool IsAvailable
		{
			get
			{
				return _isAvailable;
			}
			internal set
			{
				_isAvailable = value;
				SetModifiedProperty("isAvailable");
			}
		}

		/// <summary>
		/// Gets a boolean indicating whether this member has a connection to the Primary member.
		/// </summary>
		public bool IsConnectedToPrimary { get; private set; }

		/// <summary>
		/// Gets the last time this member communicated to the Primary server.
		/// </summary>
		public AFTime LastCommunicationTime { get; private set; }

		/// <summary>
		/// Gets the last time this replica member received a change from the Primary server.
		/// </summary>
		public AFTime LastSyncTime { get; private set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Establish a connection to this collective member using integrated security.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Cannot connect to the member.</exception>
		/// <exception cref="UnauthorizedAccessException">Thrown when sufficient privileges are not present to perform this operation.</exception>
		public void Connect()
		{
			Connect(false, null);
		}

		/// <summary>
		/// Establish a connection to this collective member using the supplied arguments to possibly prompt for credentials.
		/// </summary>
		/// <param name="autoPrompt">
		/// <para>
		/// If false and no custom <see cref="IConnectionPromptExt"/> is registered, the operation aborts by raising an exception.
		/// </para>
		/// <para>
		/// If false and a custom <see cref="IConnectionPromptExt"/> is registered, it will decide whether to prompt for
		/// credentials or to connect using the default credentials. 
		/// </para>
		/// <para>
		/// If true, it will prompt for credentials using the default mechanism or a custom <see cref="IConnectionPromptExt"/> if one has been registered.
		/// </para>
		/// <para>
		/// If <see cref="AFConnectionPromptManager.DisableDefaultPrompting"/> is true, both autoPrompt=true and =false will cause any prompting to be suppressed,
		/// unless the custom prompting mechanism indicates otherwise.
		/// </para>
		/// </param>
		/// <param name="owner">
		/// The owner argument is a 64-bit window handle. You can get an instance of an application's window handle through the calling application's MainWindowHandle property.
		/// This will allow the AFCollective control to automatically become securely parented to the calling application. We recommend passing in the main window of any applications
		/// containing AF components for a smoother user experience.
		/// <para><b>Note:</b> If the CAB, Pipeline, or MVC UI stacks are being used, please do not pass null, nor the application's window handle here. Doing
		/// so will cause the UI to hang and eventually fail.</para>
		/// </param>
		/// <exception cref="System.InvalidOperationException">Cannot connect to the member.</exception>
		/// <exception cref="UnauthorizedAccessException">Thrown when sufficient privileges are not present to perform this operation.</exception>
		public void Connect(bool autoPrompt, IWin32Window owner)
		{
			CheckDeleted();

			if (PISystem != null)
			{
				// Nothing is done when this member is already the current connected member.
				if (!IsConnected)
				{
					// A negative priority marks the member as not to be connected to, so the
					// connection is refused before the current one is dropped.
					if (Priority < 0)
						throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CONNECT_TO_COLLECTIVE_MEMBER, FriendlyName(true, false)));

					bool eventItemsCreated = false;
					try
					{
						// The disconnect and reconnect happen under the proxy manager lock, so
						// another caller locking it cannot run between the two steps.
						lock (PISystem.ProxyManager)
						{
							eventItemsCreated = InitEventItems();
							PISystem.ProxyManager.Disconnect(false, false);
							PISystem.ProxyManager.Connect(this, true, false, autoPrompt, owner, AFConnectionPreference.Any);
						}
					}
					finally
					{
						RaiseEventItems(eventItemsCreated);
					}
				}
			}
		}

		/// <summary>
		/// Establish a connection to this collective member using the supplied credential.
		/// </summary>
		/// <param name="credential">Credentials to present when authenticating against a collective member.</param>
		/// <exception cref="System.InvalidOperationException">Cannot connect to the member.</exception>
		/// <exception cref="UnauthorizedAccessException">Thrown when sufficient privileges are not present to perform this operation.</exception>
		public void Connect(NetworkCredential credential)
		{
			CheckDeleted();

			if (PISystem != null)
			{
				if (!IsConnected)
				{
					if (Priority < 0)
						throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CONNECT_TO_COLLECTIVE_MEMBER, FriendlyName(true, false)));

					bool eventItemsCreated = false;
					try
					{
						lock (PISystem.ProxyManager)
						{
							eventItemsCreated = InitEventItems();
							PISystem.ProxyManager.Disconnect(true, false);
							PISystem.ProxyManager.Connect(this, false, 0, null, credential, AFConnectionPreference.Any);
						}
					}
					finally
					{
						RaiseEventItems(eventItemsCreated);
					}
				}
			}
		}

		/// <summary>
		/// Start replication between this collective member and the collective primary (replication jobs).
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Required SQL connections are incomplete.</exception>
		/// <exception cref="System.Data.SqlClient.SqlException">A SQL error occurred.</exception>
		/// <exception cref="UnauthorizedAccessException">Thrown when sufficient privileges are not present to perform this operation.</exception>
		/// <remarks>
		/// <para>
		/// Replication will be started between all collective members, if called on the collective primary member.
		/// Or, on a member server, replication is started between that member and the collective primary member.
		/// </para>
		/// <para>
		/// This operation requires authentication against the collective member with AF Database Administrator privilege.
		/// </para>
		/// </remarks>
		public void StartReplication()
		{
			CheckDeleted();

			if (PISystem != null)
				PISystem.CheckAdminPermission();

			CheckSqlAdminPermission();

			// Primary and replica members hold a publisher / subscriber (relation) with the primary member
			if (ServerRole != AFServerRole.Secondary)
				RemoteStartPublish();
			else
				RemoteStartSubscribe();
		}

		/// <overloads>
		/// <summary>
		/// Stop replication between this collective member and the collective primary (removes repliation jobs).
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Required SQL connections are incomplete.</exception>
		/// <exception cref="System.Data.SqlClient.SqlException">A SQL error occurred.</exception>
		/// <exception cref="UnauthorizedAccessException">Thrown when sufficient privileges are not present to perform this operation.</exception>
		/// <remarks>
		/// <para>
		/// Replication will be stopped between all collective members, if called on the collective primary member.
		/// Or, on a member server, replication is stopped between that member and the collective primary member.
		/// </para>
		/// <para>
		/// This operation requires authentication against the collective member with AF Database Administrator privilege.
		/// </para>
		/// </remarks>
		/// </overloads>
		[SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
		[DebuggerStepperBoundary]
		public void StopReplication()
		{
			int operationsCompleted = 0;
			int errorCount = 0;
			StopReplication(true, false, null, ref operationsCompleted, ref errorCount);
		}

		[SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
		internal void StopReplication(bool checkDeleted, bool continueOnError, EventHandler<AFProgressEventArgs> eventHandler, ref int operationsCompleted, ref int errorCount)
		{
			// When checkDeleted is false, the deletion check and both permission checks are
			// skipped, so the caller must already have done them.
			if (checkDeleted)
			{
				CheckDeleted();

				if (PISystem != null)
					PISystem.CheckAdminPermission();

				CheckSqlAdminPermission();
			}

			// Primary and replica members hold a publisher / subscriber (relation) with the primary member
			if (ServerRole != AFServerRole.Secondary)
			{
				// Every non-primary member that is not deleted loses its subscription before the
				// publisher is dropped. Members whose status is neither good nor Failed are
				// skipped.
				foreach (AFCollectiveMember m in Collective.Members)
				{
					if (!m.IsDeleted && (m.ServerRole != AFServerRole.Primary))
					{
						if (m.SyncStatus.IsGoodStatus() || (m.SyncStatus == AFSyncStatus.Failed))
						{
							try
							{
								Collective.RaiseProgressEvent(eventHandler, AFProgressStatus.InProgress, operationsCompleted, AFSupport.FormatString(Properties.Resources.MSG_COLLECTIVE_STOPPING_REPLICATION, m.Name));
								m.RemoteStopSubscribe(continueOnError, eventHandler, ref operationsCompleted, ref errorCount);
								operationsCompleted++;
							}
							catch (Exception ex)
							{
								// Do not continue with this subscriber
								if (!continueOnError)
									throw;

								Collective.RaiseProgressEvent(eventHandler, operationsCompleted, ex, true);
								operationsCompleted++;
								errorCount++;
							}
						}
					}
				}

				// The publisher is dropped only after all subscriber removals have been attempted.
				try
				{
					Collective.RaiseProgressEvent(eventHandler, AFProgressStatus.InProgress, operationsCompleted, AFSupport.FormatString(Properties.Resources.MSG_COLLECTIVE_STOPPING_REPLICATION, Name));
					RemoteStopPublish();
					operationsCompleted++;
				}
				catch (OperationCanceledException)
				{
					throw;
				}
				catch (Exception ex)
				{
					if (!continueOnError)
						throw;
					Collective.RaiseProgressEvent(eventHandler, operationsCompleted, ex, true);
					operationsCompleted++;
					errorCount++;
				}
			}
			else
			{
				// A secondary only removes its own subscription, not those of other members.
				RemoteStopSubscribe(continueOnError, eventHandler, ref operationsCompleted, ref errorCount);
			}
		}

		/// <summary>
		/// Reinitialize a replica member, so they may resynchronize with Data and Security tables on the primary collective member over again.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Required SQL connections are incomplete.</exception>
		/// <exception cref="System.Data.SqlClient.SqlException">A SQL error occurred.</exception>
		/// <exception cref="UnauthorizedAccessException">Thrown when sufficient privileges are not present to perform this operation.</exception>
		/// <remarks>
		/// <para>
		/// Reinitializes the subscriber, and the next time the snapshot agent runs, a new snapshot is generated and
		/// delivered to the subscriber.
		/// Replication must already be in place.
		/// Typically, this is done, for example, when a conflict is detected, for example, when using
		/// merge replication. Used with snapshot replication, this method is useful when updates are made to the publisher but the
		/// subscriber needs to reflect the changes before the next scheduled synchronization period.
		/// </para>
		/// <para>
		/// This operation requires authentication against the collective member with AF Database Administrator privilege.
		/// </para>
		/// </remarks>
		public void ReinitializeReplication()
		{
			CheckDeleted();

			if (PISystem != null)
				PISystem.CheckAdminPermission();

			CheckSqlAdminPermission();

			// Primary and replica members hold a publisher / subscriber (relation) with the primary member
			if (ServerRole == AFServerRole.Secondary)
				RemoteReinitializeSubscriber();
		}

		#endregion

		#region Not Supported Public Properties / Methods

		/// <summary>
		/// Gets the account name for the service account.
		/// </summary>
		/// <exception cref="System.UnauthorizedAccessException">UnauthorizedAccess</exception>
		/// <exception cref="System.ServiceProcess.TimeoutException">Time out</exception>
		[Obsolete("PI AF Servers 2.3 or later use certificates for authenticating between collective members.")]
		public string CredentialsAccountName
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Sets the account name and password to be used when logging on to a remote
		/// AF Collective member (replica).  If passwords on the supplied accounts
		/// are to expire, the supplied accounts will need to have their passwords
		/// updated before they expire with this method.
		/// </summary>
		/// <remarks>
		/// Remote replication requires the use of valid Windows accounts that have
		/// local Administrator privileges on the remote replica.  The password needs
		/// to be encrypted and stored in the registry of the remote replica member
		/// machine.  In the current implementation, all replication members share the
		/// same password so only one account and password pair is required.
		/// At this time, no AF API can be used to retrieve the password once it has been set
		/// from one of the AF 2.x clients.
		/// </remarks>
		/// <param name="name">Name of the Windows account</param>
		/// <param name="password">Password of the account</param>
		[Obsolete("PI AF Servers 2.3 or later use certificates for authenticating between collective members.")]
		public void SetCredentialsAccount(string name, SecureString password)
		{
		}

		#endregion

		/// <summary>
		/// Gets or sets an instance name of SQL Server.
		/// </summary>
		/// <remarks>
		/// If the name of the instance is null, then the instance is assumed to be
		/// the default instance installation.
		/// If the instance is not a default instance, then the instance name reference
		/// contained in _sqlInstance data field will be of the form MachineName\InstanceName
		/// Refer to "Specifying Instance Name on the Command Line" topic in SQL Server Tookbox
		/// documentation or SQL Books Online.
		/// </remarks>
		internal string SQLInstance { get; private set; }

		/// <summary>
		/// Stored as Distribution; PIAFLog20; etc.
		/// </summary>
		internal string SQLDbName { get; private set; }

		internal bool AttemptedConnection { get; set; }

		private HashSet<string> _modifiedProperties;
		/// <summary>
		/// {0} is the SQL instance and {1} is the database name. The same format is used for every
		/// connection in this class.
		/// </summary>
		private const string SqlConnectFormat = "Persist Security Info=False;Integrated Security=SSPI;database={1};Application Name=AFSDK;server={0};";
		/// <summary>
		/// The value is in seconds and applies to every stored procedure command built by
		/// CreateCommand.
		/// </summary>
		private const int SqlTimeout = 300;

		private void SetModifiedProperty(string propertyName)
		{
			if (_modifiedProperties == null)
			{
				_modifiedProperties = new HashSet<string>();
			}

			if (!_modifiedProperties.Contains(propertyName))
			{
				_modifiedProperties.Add(propertyName);
			}
		}

		internal void ClearModifiedProperties()
		{
			if (_modifiedProperties != null)
			{
				_modifiedProperties.Clear();
				// The set is cleared and dropped, so IsPropertyModified returns false until the
				// next assignment.
				_modifiedProperties = null;
			}
		}

		internal bool IsPropertyModified(string propertyName)
		{
			if (_modifiedProperties == null)
			{
				return false;
			}

			return _modifiedProperties.Contains(propertyName);
		}

		internal void CheckSqlAdminPermission()
		{
			// Check that user has admin role on distributer of member
			if (!RemoteCheckAdminRole())
				throw new SecurityException(AFSupport.FormatString(Properties.Resources.ERR_NO_SQLADMIN_PERMISSION, FriendlyName(true, false)));
		}

		internal void GenerateSwitchMemberMessage(Exception ex)
		{
			if (IsAvailable && AFETWTrace.IsErrorEnabled)
				AFETWTrace.WriteError(ex, false, Properties.Resources.ERR_SWITCH_COLLECTIVE_MEMBER, Name);
		}

		/// <summary>
		/// Dirtiness is tracked only on the parent collective. With no collective, nothing is
		/// marked and the result is false.
		/// </summary>
		internal override bool SetDirty(AFObject parentObject = null, bool raiseEvents = true, bool addModifiedObject = true)
		{
			// Delegate to parent.
			return (Collective != null) && Collective.SetDirty(null, raiseEvents, addModifiedObject);
		}

		protected override void ValidateNameInParentCollection(string newName)
		{
			ValidateName<AFCollectiveMember>(ParentCollection<AFCollectiveMembers>(), newName, "name");
		}

		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			AFCollectiveMembers members = ParentCollection<AFCollectiveMembers>();

			if (members != null)
				members.ChangeItemName(this, newName);
		}

		private static AFCommunicationStatus ConvertToCommunicationStatus(int rawStatus)
		{
			try
			{
				return (AFCommunicationStatus)rawStatus;
			}
			catch
			{
				return AFCommunicationStatus.UnknownException;
			}
		}

		private static AFSyncStatus ConvertToSyncStatus(int rawStatus)
		{
			try
			{
				// Only the low 8 bits of the raw value are used. For example, 0x0103 becomes 0x03.
				// Any higher flag bits are dropped before the cast.
				return (AFSyncStatus)(byte)(rawStatus & 0xFF);
			}
			catch
			{
				return AFSyncStatus.Unknown;
			}
		}

		private static byte[] GetCurrentUserSID()
		{
			using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
			{
				SecurityIdentifier user = identity.User;
				byte[] result = new byte[user.BinaryLength];
				user.GetBinaryForm(result, 0);
				return result;
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private static string GetFQDN(string hostName)
		{
			try
			{
				IPAddress address;
				// IP addresses are returned unchanged. Only names are resolved through DNS and
				// lowercased.
				if (IPAddress.TryParse(hostName, out address))
					return hostName;

				return Dns.GetHostEntry(hostName).HostName.ToLowerInvariant();
			}
			catch (Exception ex)
			{
				if (AFETWTrace.IsErrorEnabled)
					AFETWTrace.WriteError(ex);
			}

			return hostName;
		}

		[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
		internal bool RemoteCheckAdminRole()
		{
			// Check for null and local server
			if (PISystem == null)
				return false;

			// The system is connected before the SQL instance is checked. A missing instance name
			// throws InvalidOperationException rather than returning false.
			PISystem.Connect();

			if (string.IsNullOrEmpty(SQLInstance))
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATABASE_INSTANCE_NOT_CONFIGURED, Name));

			if (AFETWTrace.IsServerEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_CHECKIN_ADMIN_ROLE, Name);

			bool ret;
			using (SqlConnection sqlConn = new SqlConnection(string.Format(CultureInfo.InvariantCulture, SqlConnectFormat, SQLInstance, SQLDbName)))
			{
				sqlConn.Open();
				using (SqlCommand sqlCmd = CreateCommand(sqlConn, "SELECT IS_SRVROLEMEMBER ('sysadmin')"))
				{
					sqlCmd.CommandType = CommandType.Text;

					if (AFETWTrace.IsServerEnabled)
						AFETWTrace.WriteSQLCommand(sqlCmd);

					// IS_SRVROLEMEMBER returns 1 or 0, and Convert maps these to true or false. A
					// DBNull result throws.
					ret = Convert.ToBoolean(sqlCmd.ExecuteScalar(), CultureInfo.InvariantCulture);
				}
			}

			if (AFETWTrace.IsServerEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_CHECKIN_ADMIN_ROLE_RETURN, Name, ret);

			return ret;
		}

		[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
		private void RemoteStartPublish()
		{
			// Check for null and local server
			if (PISystem == null)
				return;

			PISystem.Connect();

			if (string.IsNullOrEmpty(SQLInstance))
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATABASE_INSTANCE_NOT_CONFIGURED, Name));

			if (AFETWTrace.IsServerEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_START_PUBLISH, Name);

			using (SqlConnection sqlConn = new SqlConnection(string.Format(CultureInfo.InvariantCulture, SqlConnectFormat, SQLInstance, SQLDbName)))
			{
				byte[] currentUserSID = GetCurrentUserSID();
				sqlConn.Open();
				using (SqlCommand sqlCommand = CreateCommand(sqlConn, "dbo.[usp_replicate_primary_createdistributor]"))
				{
					// A binary SID is at most 68 bytes, so this size holds any SID returned by
					// GetCurrentUserSID.
					sqlCommand.Parameters.Add("@UserSID", SqlDbType.VarBinary, 68).Value = currentUserSID;
					sqlCommand.Parameters.Add("@publication_db", SqlDbType.NVarChar).Value = SQLDbName;

					if (AFETWTrace.IsServerEnabled)
						AFETWTrace.WriteSQLCommand(sqlCommand);

					sqlCommand.ExecuteNonQuery();

					// The same command and connection are reused, so the distributor is always
					// created before publishing starts. If the first call fails, the second never
					// runs.
					sqlCommand.CommandText = "dbo.usp_replicate_primary_startpublish";
					// Index 1 is @publication_db, because parameters were added in the order
					// @UserSID then @publication_db. Removing it keeps @UserSID at index 0 for the
					// second procedure. Reordering the Adds above would remove the wrong
					// parameter.
					sqlCommand.Parameters.RemoveAt(1);
					sqlCommand.Parameters.Add("@publication", SqlDbType.NVarChar).Value = "PIAF";

					if (AFETWTrace.IsServerEnabled)
						AFETWTrace.WriteSQLCommand(sqlCommand);

					sqlCommand.ExecuteNonQuery();
				}
			}

			if (AFETWTrace.IsServerEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_START_PUBLISH_RETURN, Name);
		}

		[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
		private void RemoteStopPublish()
		{
			// Check for null and local server
			if (PISystem == null)
				return;

			PISystem.Connect();

			if (string.IsNullOrEmpty(SQLInstance))
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATABASE_INSTANCE_NOT_CONFIGURED, Name));

			if (AFETWTrace.IsServerEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_STOP_PUBLISH, Name);

			using (SqlConnection sqlConn = new SqlConnection(string.Format(CultureInfo.InvariantCulture, SqlConnectFormat, SQLInstance, SQLDbName)))
			{
				byte[] currentUserSID = GetCurrentUserSID();
				sqlConn.Open();
				using (SqlCommand sqlCommand = CreateCommand(sqlConn, "dbo.[usp_replicate_primary_dropdistributor]"))
				{
					sqlCommand.Parameters.Add("@UserSID", SqlDbType.VarBinary, 68).Value = currentUserSID;

					if (AFETWTrace.IsServerEnabled)
						AFETWTrace.WriteSQLCommand(sqlCommand);

					sqlCommand.ExecuteNonQuery();
				}
			}

			if (AFETWTrace.IsServerEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_STOP_PUBLISH_RETURN, Name);
		}

		[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
		private void RemoteStartSubscribe()
		{
			// Check for null and local server
			if ((PISystem == null) || (Collective == null))
				return;

			PISystem.Connect();

			// Check Primary
			AFCollectiveMember primary = Collective.FindPrimary();
			if (primary == null)
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PRIMARY_NOT_CONFIGURED, Name));
			if (string.IsNullOrEmpty(primary.SQLInstance))
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATABASE_INSTANCE_NOT_CONFIGURED, primary.Name));

			// Check Secondary
			if (string.IsNullOrEmpty(SQLInstance))
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATABASE_INSTANCE_NOT_CONFIGURED, Name));

			// At this time we should have a valid Primary and Secondary
			if (!primary.SyncStatus.IsGoodStatus())
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PRIMARY_NOT_READY, primary.Name, primary.SyncStatus));

			if (AFETWTrace.IsServerEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_START_SUBSCRIBE, Name);

			// Create sql connections
			string primaryConnStr = string.Format(CultureInfo.InvariantCulture, SqlConnectFormat, primary.SQLInstance, primary.SQLDbName);
			string secondaryConnStr = string.Format(CultureInfo.InvariantCulture, SqlConnectFormat, SQLInstance, SQLDbName);

			// Use security context of user making call
			byte[] currentUserSID = GetCurrentUserSID();

			// Determine local instance version of AF Server
			bool isSQLExpress = true;
			// The edition is queried on the secondary first, because both later procedures need
			// the @bPull value derived from it.
			using (SqlConnection sqlConn = new SqlConnection(secondaryConnStr))
			{
				sqlConn.Open();
				using (SqlCommand sqlCommand = CreateCommand(sqlConn, "dbo.[usp_replicate_secondary_IsSQLExpress]"))
				{
					sqlCommand.Parameters.Add("@UserSID", SqlDbType.VarBinary, 68).Value = currentUserSID;
					sqlCommand.Parameters.Add("@IsSQLExpress", SqlDbType.Bit).Direction = ParameterDirection.Output;

					if (AFETWTrace.IsServerEnabled)
						AFETWTrace.WriteSQLCommand(sqlCommand);

					sqlCommand.ExecuteNonQuery();

					// Index 1 is the @IsSQLExpress output parameter, which depends on the order of
					// the two Adds above. The value can be read only after ExecuteNonQuery
					// returns.
					isSQLExpress = (bool)sqlCommand.Parameters[1].Value;
				}
			}

			// Create the pull subscription in the pull Publishing database
			using (SqlConnection sqlConn = new SqlConnection(primaryConnStr))
			{
				sqlConn.Open();

				using (SqlCommand sqlCommand = CreateCommand(sqlConn, "dbo.[usp_replicate_primary_startsubscribe]"))
				{
					sqlCommand.Parameters.Add("@UserSID", SqlDbType.VarBinary, 68).Value = currentUserSID;
					sqlCommand.Parameters.Add("@publication", SqlDbType.NVarChar).Value = "PIAF";
					sqlCommand.Parameters.Add("@destination_db", SqlDbType.NVarChar).Value = "PIAF";
					sqlCommand.Parameters.Add("@subscriber", SqlDbType.NVarChar).Value = SQLInstance;
					sqlCommand.Parameters.Add("@subscriber_db", SqlDbType.NVarChar).Value = SQLDbName;
					// An Express subscriber gets 0, anything else gets 1. The same value is sent
					// to the secondary procedure below, and the two calls must agree.
					sqlCommand.Parameters.Add("@bPull", SqlDbType.Bit).Value = isSQLExpress ? 0 : 1;

					if (AFETWTrace.IsServerEnabled)
						AFETWTrace.WriteSQLCommand(sqlCommand);

					sqlCommand.ExecuteNonQuery();
				}
			}

			// Create the pull subscription in the pull Subscription database
			using (SqlConnection sqlConn = new SqlConnection(secondaryConnStr))
			{
				sqlConn.Open();

				using (SqlCommand sqlCommand = CreateCommand(sqlConn, "dbo.[usp_replicate_secondary_startsubscribe]"))
				{
					sqlCommand.Parameters.Add("@UserSID", SqlDbType.VarBinary, 68).Value = currentUserSID;
					sqlCommand.Parameters.Add("@publisher", SqlDbType.NVarChar).Value = primary.SQLInstance;
					sqlCommand.Parameters.Add("@publication", SqlDbType.NVarChar).Value = "PIAF";
					sqlCommand.Parameters.Add("@publisher_db", SqlDbType.NVarChar).Value = primary.SQLDbName;
					sqlCommand.Parameters.Add("@distributor", SqlDbType.NVarChar).Value = primary.SQLInstance;
					sqlCommand.Parameters.Add("@bPull", SqlDbType.Bit).Value = isSQLExpress ? 0 : 1;

					if (AFETWTrace.IsServerEnabled)
						AFETWTrace.WriteSQLCommand(sqlCommand);

					sqlCommand.ExecuteNonQuery();
				}
			}

			if (AFETWTrace.IsServerEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_START_SUBSCRIBE_RETURN, Name);
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
		private void RemoteStopSubscribe(bool continueOnError, EventHandler<AFProgressEventArgs> eventHandler, ref int operationsCompleted, ref int errorCount)
		{
			// Check for null and local server
			if ((PISystem == null) || (Collective == null))
				return;

			PISystem.Connect();

			// Check Primary
			AFCollectiveMember primary = Collective.FindPrimary();
			if (primary == null)
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PRIMARY_NOT_CONFIGURED, Name));
			if (string.IsNullOrEmpty(primary.SQLInstance))
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATABASE_INSTANCE_NOT_CONFIGURED, primary.Name));

			// Check Secondary
			if (string.IsNullOrEmpty(SQLInstance))
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATABASE_INSTANCE_NOT_CONFIGURED, Name));

			if (AFETWTrace.IsServerEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_STOP_SUBSCRIBE, Name);

			// Create sql connections
			string primaryConnStr = string.Format(CultureInfo.InvariantCulture, SqlConnectFormat, primary.SQLInstance, primary.SQLDbName);
			string secondaryConnStr = string.Format(CultureInfo.InvariantCulture, SqlConnectFormat, SQLInstance, SQLDbName);

			// Use security context of user making call
			byte[] currentUserSID = GetCurrentUserSID();

			// Delete from primary
			using (SqlConnection sqlConn = new SqlConnection(primaryConnStr))
			{
				sqlConn.Open();
				using (SqlCommand sqlCommand = CreateCommand(sqlConn, "dbo.[usp_replicate_primary_stopsubscribe]"))
				{
					sqlCommand.Parameters.Add("@UserSID", SqlDbType.VarBinary, 68).Value = currentUserSID;
					sqlCommand.Parameters.Add("@publication", SqlDbType.NVarChar).Value = "PIAF";
					sqlCommand.Parameters.Add("@destination_db", SqlDbType.NVarChar).Value = SQLDbName;
					sqlCommand.Parameters.Add("@subscriber", SqlDbType.NVarChar).Value = SQLInstance;

					if (AFETWTrace.IsServerEnabled)
						AFETWTrace.WriteSQLCommand(sqlCommand);

					// Each procedure call counts as one operation whether or not it succeeds. When
					// continueOnError is true, a failure here still lets the secondary-side
					// removal run.
					try
					{
						Collective.RaiseProgressEvent(eventHandler, AFProgressStatus.InProgress, operationsCompleted, AFSupport.FormatString(Properties.Resources.MSG_COLLECTIVE_REMOVING_SUBSCRIPTION_PRIMARY, Name));
						sqlCommand.ExecuteNonQuery();
						operationsCompleted++;
					}
					catch (Exception ex)
					{
						if (!continueOnError)
							throw;
						Collective.RaiseProgressEvent(eventHandler, operationsCompleted, ex, true);
						operationsCompleted++;
						errorCount++;
					}
				}
			}

			// Delete from secondary
			using (SqlConnection sqlConn = new SqlConnection(secondaryConnStr))
			{
				sqlConn.Open();
				using (SqlCommand sqlCommand = CreateCommand(sqlConn, "dbo.[usp_replicate_secondary_stopsubscribe]"))
				{
					sqlCommand.Parameters.Add("@UserSID", SqlDbType.VarBinary, 68).Value = currentUserSID;
					sqlCommand.Parameters.Add("@publication", SqlDbType.NVarChar).Value = "PIAF";
					sqlCommand.Parameters.Add("@publisher_db", SqlDbType.NVarChar).Value = primary.SQLDbName;
					sqlCommand.Parameters.Add("@publisher", SqlDbType.NVarChar).Value = primary.SQLInstance;

					if (AFETWTrace.IsServerEnabled)
						AFETWTrace.WriteSQLCommand(sqlCommand);

					try
					{
						Collective.RaiseProgressEvent(eventHandler, AFProgressStatus.InProgress, operationsCompleted, AFSupport.FormatString(Properties.Resources.MSG_COLLECTIVE_REMOVING_SUBSCRIPTION_SECONDARY, Name));
						sqlCommand.ExecuteNonQuery();
						operationsCompleted++;
					}
					catch (Exception ex)
					{
						if (!continueOnError)
							throw;
						Collective.RaiseProgressEvent(eventHandler, operationsCompleted, ex, true);
						operationsCompleted++;
						errorCount++;
					}
				}
			}

			if (AFETWTrace.IsServerEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_STOP_SUBSCRIBE_RETURN, Name);
		}

		[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
		private void RemoteReinitializeSubscriber()
		{
			// Check for null and local server
			if ((PISystem == null) || (Collective == null))
				return;

			PISystem.Connect();

			// Check Primary
			AFCollectiveMember primary = Collective.FindPrimary();
			if (primary == null)
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PRIMARY_NOT_CONFIGURED, Name));
			if (string.IsNullOrEmpty(primary.SQLInstance))
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATABASE_INSTANCE_NOT_CONFIGURED, primary.Name));

			// Check Secondary
			if (string.IsNullOrEmpty(SQLInstance))
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATABASE_INSTANCE_NOT_CONFIGURED, Name));

			if (AFETWTrace.IsServerEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_REINITIALIZE_SUBSCRIBER, Name);

			// Create sql connections
			string primaryConnStr = string.Format(CultureInfo.InvariantCulture, SqlConnectFormat, primary.SQLInstance, primary.SQLDbName);

			// Use security context of user making call
			byte[] currentUserSID = GetCurrentUserSID();

			// Reinitializing is done entirely on the primary, so no secondary connection string is
			// built.
			using (SqlConnection sqlConn = new SqlConnection(primaryConnStr))
			{
				sqlConn.Open();
				using (SqlCommand sqlCommand = CreateCommand(sqlConn, "dbo.[usp_replicate_primary_reinitializesubscriber]"))
				{
					sqlCommand.Parameters.Add("@UserSID", SqlDbType.VarBinary, 68).Value = currentUserSID;
					sqlCommand.Parameters.Add("@publication", SqlDbType.NVarChar).Value = "PIAF";
					sqlCommand.Parameters.Add("@subscriber", SqlDbType.NVarChar).Value = SQLInstance;
					sqlCommand.Parameters.Add("@destination_db", SqlDbType.NVarChar).Value = SQLDbName;

					if (AFETWTrace.IsServerEnabled)
						AFETWTrace.WriteSQLCommand(sqlCommand);

					sqlCommand.ExecuteNonQuery();
				}
			}

			if (AFETWTrace.IsServerEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_REINITIALIZE_SUBSCRIBER_RETURN, Name);
		}

		/// <summary>
		/// Every command is a stored procedure unless the caller changes CommandType, as
		/// RemoteCheckAdminRole does for its text query.
		/// </summary>
		private static SqlCommand CreateCommand(SqlConnection sqlConnection, string sprocName)
		{
			return new SqlCommand
			{
				Connection = sqlConnection,
				CommandTimeout = SqlTimeout,
				CommandText = sprocName,
				CommandType = CommandType.StoredProcedure
			};
		}

		internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			dcCollective cData = changes as dcCollective;
			dcCollectiveMember data = new dcCollectiveMember();
			base.GetChanges(changes, data, parentCollection, idx);

			data.Description = Description;
			data.FQDN = Host;
			data.Protocol = Protocol.ToString();
			data.Port = Port;
			data.AccountName = AccountName;
			// Seconds are rounded with Math.Round, which rounds halves to even. For example, 90.4
			// s gives 90, 90.5 s gives 90 and 91.5 s gives 92.
			data.CommunicationsPeriod = (int)Math.Round(CommunicationsPeriod.TotalSeconds);
			data.CommunicationsGracePeriod = (int)Math.Round(CommunicationsGracePeriod.TotalSeconds);
			data.ServerRole = (byte)_serverRole;
			data.DatabaseInstance = SQLInstance;
			data.DatabaseName = SQLDbName;
			data.CredentialsAccount = string.Empty;
			// Credential fields are always sent empty, and the obsolete credential members store
			// nothing.
			data.CredentialsPassword = new byte[0];

			cData.MemberList.Add(data);
		}

		internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
			bool changed = base.UpdateHeaderImplementation(data, header);

			dcCollectiveMember cmData = header as dcCollectiveMember;
			if (cmData != null)
			{
				// Versions and SQL instance and database names are refreshed every time but never
				// mark the header as changed.
				_serverVersion = cmData.ServerVersion;
				_databaseVersion = cmData.DatabaseVersion;
				SQLInstance = cmData.DatabaseInstance;
				SQLDbName = cmData.DatabaseName;

				if (!AFSupport.StringCompare(_description, cmData.Description, true))
				{
					SetBool(ref changed);
					_description = cmData.Description;
				}

				if (!AFSupport.StringCompare(_host, cmData.FQDN, true))
				{
					SetBool(ref changed);
					_host = cmData.FQDN;
				}

				AFConnectionProtocol protocol = AFConnectionInfo.GetConnectionProtocol(cmData.Protocol);
				if (_protocol != protocol)
				{
					SetBool(ref changed);
					_protocol = protocol;
				}

				if (_port != cmData.Port)
				{
					SetBool(ref changed);
					_port = cmData.Port;
				}

				if (_streamedPort != cmData.StreamedPort)
				{
					SetBool(ref changed);
					_streamedPort = cmData.StreamedPort;
				}

				if (!AFSupport.StringCompare(_accountName, cmData.AccountName, true))
				{
					SetBool(ref changed);
					_accountName = cmData.AccountName;
				}

				// A whole-second value from the server is compared with TotalSeconds. A local
				// period with a fractional part, such as 90.4 s, always counts as a change and is
				// replaced by 90 s.
				if (_communicationsPeriod.TotalSeconds != cmData.CommunicationsPeriod)
				{
					SetBool(ref changed);
					_communicationsPeriod = TimeSpan.FromSeconds(cmData.CommunicationsPeriod);
				}

				if (_communicationsGracePeriod.TotalSeconds != cmData.CommunicationsGracePeriod)
				{
					SetBool(ref changed);
					_communicationsGracePeriod = TimeSpan.FromSeconds(cmData.CommunicationsGracePeriod);
				}

				if (_rawCommunicationStatus != cmData.CommunicationStatus)
				{
					SetBool(ref changed);
					_rawCommunicationStatus = cmData.CommunicationStatus;
					CommunicationStatus = ConvertToCommunicationStatus(_rawCommunicationStatus);
				}

				if (_rawSyncStatus != cmData.SyncStatus)
				{
					SetBool(ref changed);
					_rawSyncStatus = cmData.SyncStatus;
					SyncStatus = ConvertToSyncStatus(_rawSyncStatus);
				}

				// The property setter is used here, so the update is also recorded as a modified
				// property.
				if (IsAvailable != cmData.IsAvailable)
				{
					SetBool(ref changed);
					IsAvailable = cmData.IsAvailable;
				}

				if (IsConnectedToPrimary != cmData.IsConnectedToPrimary)
				{
					SetBool(ref changed);
					IsConnectedToPrimary = cmData.IsConnectedToPrimary;
				}

				// The role byte is cast back unchecked, so any byte value from the server is
				// stored as is.
				if ((byte)_serverRole != cmData.ServerRole)
				{
					SetBool(ref changed);
					_serverRole = (AFServerRole)cmData.ServerRole;
				}

				// Times within one second of the current value are ignored. Time updates never set
				// changed.
				AFTime lastCommunicationTime = (AFTime)cmData.LastCommTime;
				if (!LastCommunicationTime.Equals(lastCommunicationTime, 1.0))
					LastCommunicationTime = lastCommunicationTime;

				lastCommunicationTime = (AFTime)cmData.LastSyncTime;
				if (!LastSyncTime.Equals(lastCommunicationTime, 1.0))
					LastSyncTime = lastCommunicationTime;
			}

			return changed;
		}

		internal override AFIdentity StorageForIdentity => AFIdentity.CollectiveMember;

		internal sealed override AFName StorageForName { get; set; }

		internal override bool StorageForIsDeleted { get; set; }

		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }
	}
}
