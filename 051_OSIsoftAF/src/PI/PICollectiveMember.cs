using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Windows.Forms;
using OSIsoft.AF.Collective;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
	/// <summary>
	/// Represents a PI Server that is a tier 1 collective member	
	/// </summary>
	[Serializable]
	[DebuggerDisplay("PICollectiveMember {ToString()} {ID}")]
	public sealed class PICollectiveMember : AFObject, IAFNamedObject, IComparable<PICollectiveMember>, IEquatable<PICollectiveMember>
	{
		private DataArchiveInfo _collectiveMemberInfo;
		/// <summary>
		/// The DataArchiveInfo object for this PI server collective member
		/// </summary>
		internal DataArchiveInfo CollectiveMemberInfo
		{
			get { return _collectiveMemberInfo; }
		}

		/// <summary>
		/// Collective member unique id
		/// </summary>
		internal string ConnectionKey => this.CollectiveMemberInfo.Uid;

		/// <summary>
		/// Gets the identity of this object type
		/// </summary>
		internal override AFIdentity StorageForIdentity
		{
			get { return AFIdentity.PICollectiveMember; }
		}

		/// <summary>
		/// Internal member for AFObject.Name
		/// </summary>
		internal override sealed AFName StorageForName { get; set; }

		internal override bool StorageForIsDeleted { get; set; }

		/// <summary>
		/// Gets or sets this object's BasicSecurityRights for cached use only.
		/// </summary>
		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

		protected override void ValidateNameInParentCollection(string newName)
		{
			ValidateName<PICollectiveMember>(ParentCollection<PICollectiveMembers>(), newName, "name");
		}

		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			ParentCollection<PICollectiveMembers>()?.ChangeItemName(this, newName);
		}

		/// <summary>
		/// Members are built by PICollectiveMembers.Add; the parent may be null, in which case
		/// Collective stays unset and IsConnected reports false.
		/// </summary>
		internal PICollectiveMember(PICollectiveMembers parentCollection, Guid id, string name, DataArchiveInfo collectiveMemberInfo) : base(parentCollection, id)
		{
			this.StorageForName = AFName.Create(name);
			// UpdateRole with default arguments simply takes the passed DataArchiveInfo as this
			// member's record.
			this.UpdateRole(collectiveMemberInfo);
			if (parentCollection != null)
			{
				this.Collective= parentCollection.Collective;
			}
		}

		/// <summary>
		/// UpdateRole
		/// </summary>
		/// <param name="collectiveMemberInfo">DataArchiveInfo collectiveMemberInfo</param>
		/// <param name="inLoad">Whether in load mode.</param>
		/// <param name="updateRoleEntityOnlyNotRoleSettings">Whether to replace the member information while keeping the priority and timeouts.</param>
		internal void UpdateRole(DataArchiveInfo collectiveMemberInfo, bool inLoad = false, bool updateRoleEntityOnlyNotRoleSettings = false)
		{
			if (inLoad)
			{
				// In load mode the existing record is kept and only priority, timeouts and path
				// are copied into it, so other references to that record see the refreshed values.
				this.UpdateRoleOnRefresh(collectiveMemberInfo);
			}
			else if (updateRoleEntityOnlyNotRoleSettings)
			{
				int priority = this.CollectiveMemberInfo.Priority;
				TimeSpan openTimeout = this.CollectiveMemberInfo.OpenTimeout;
				TimeSpan operationTimeout = this.CollectiveMemberInfo.OperationTimeout;
				// The new record replaces the old one, but the priority and timeouts saved above
				// are written back onto it, so only the member's identity data changes.
				_collectiveMemberInfo = collectiveMemberInfo;
				this.CollectiveMemberInfo.Priority = priority;
				this.CollectiveMemberInfo.OpenTimeout = openTimeout;
				this.CollectiveMemberInfo.OperationTimeout = operationTimeout;
			}
			else
			{
				_collectiveMemberInfo = collectiveMemberInfo;
			}
		}

		/// <summary>
		/// Assumes a record already exists; calling it before the constructor has set one would
		/// dereference null.
		/// </summary>
		private void UpdateRoleOnRefresh(DataArchiveInfo collectiveMemberInfo)
		{
			this.CollectiveMemberInfo.Priority = collectiveMemberInfo.Priority;
			this.CollectiveMemberInfo.OpenTimeout = collectiveMemberInfo.OpenTimeout;
			this.CollectiveMemberInfo.OperationTimeout = collectiveMemberInfo.OperationTimeout;
			this.CollectiveMemberInfo.Path = collectiveMemberInfo.Path;
		}

		/// <summary>
		/// Compare for sorting
		/// </summary>
		/// <param name="other">Must be a PICollectiveMember</param>
		/// <returns>The result of the comparison</returns>
		int IComparable<PICollectiveMember>.CompareTo(PICollectiveMember other)
		{
			if (other == null)
				return 1;

			// Sorting is by name only, case-insensitive under the current culture, while Equals
			// also compares ID, host, port and role.
			return string.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Determine sameness of two PICollectiveMember's 
		/// </summary>
		/// <param name="obj">The object to compare</param>
		/// <returns>True if the objects are the same</returns>
		public bool Equals(PICollectiveMember obj)
		{
			if (obj == null)
				return false;

			// ID, name, host, port and role must all match; name and host are compared ignoring
			// case.
			if (this.ID!= obj.ID)
				return false;

			if (!AFSupport.StringCompare(this.Name, obj.Name, true))
				return false;

			if (!AFSupport.StringCompare(this.Host, obj.Host, true))
				return false;

			if (this.Port != obj.Port)
				return false;

			if (this.ServerRole!= obj.ServerRole)
				return false;

			return true;
		}

		/// <summary>
		/// Retrieves the PICollectiveMember's unique identifier
		/// </summary>
		public override string UniqueID => this.CollectiveMemberInfo.Uid;

		/// <summary>
		/// Gets the name of the PICollectiveMember
		/// </summary>
		public string Name
		{
			[DebuggerStepThrough]
			get { return this.MyName; }
			internal set { this.MyName = value; }
		}

		/// <summary>
		/// Gets or sets the description of the PICollectiveMember
		/// </summary>
		public string Description
		{
			[DebuggerStepThrough]
			get
			{
				// While disconnected, a resource message is returned in place of the stored
				// description.
				if (!this.PIServer.IsConnectedToServer)
					return Properties.Resources.MSG_NOT_CONNECTED;
				return AFObject.NonNullString(this.CollectiveMemberInfo.Description);
			}
			set
			{
				// Comparing against the getter means that while disconnected the value is compared
				// with the not-connected message rather than the stored description.
				if (this.Description != value)
				{
					try
					{
						this.Collective.SetMemberDescription(this.CollectiveMemberInfo, value);
					}
					catch (Exception ex)
					{
						// Any failure is rethrown as a PI exception tied to this member's server.
						PIException.ConvertAndThrowException(this.PIServer, ex);
					}
				}
			}
		}

		/// <summary>
		/// Retrieves the PI Server for the PICollectiveMember
		/// </summary>
		public PIServer PIServer => this.ParentCollection<PICollectiveMembers>().Collective.PIServer;

		/// <summary>
		/// The collective this member belongs to
		/// </summary>
		public PICollective Collective { get; private set; }

		/// <summary>
		/// The version of the PI Server
		/// </summary>
		public string ServerVersion
		{
			get { return AFObject.NonNullString(this.CollectiveMemberInfo.Version.ToString()); }
		}

		/// <summary>
		/// The host of this PI server connection
		/// </summary>
		public string Host
		{
			[DebuggerStepThrough]
			get { return AFObject.NonNullString(this.CollectiveMemberInfo.Path); }
			set
			{
				// Trimming happens before the comparison, so a value differing only in surrounding
				// whitespace is treated as unchanged.
				value = AFSupport.TrimString(value);

				if (this.Host!= value)
				{
					if (string.IsNullOrEmpty(value))
						throw new ArgumentNullException("Host");

					if (this.IsConnected)
						throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_CHANGE_CONNECTIONINFO);

					// The old path is kept so the in-memory record can be restored if writing to
					// the directory fails.
					var host = this.CollectiveMemberInfo.Path;
					this.CollectiveMemberInfo.Path = value;
					try
					{
						PIServersGlobal.PIDirectoryProvider.UpdateEntry(this.Collective.Name, new List<DataArchiveInfo> { this.CollectiveMemberInfo });
					}
					catch (Exception)
					{
						// Roll back so the in-memory record matches what the directory still
						// holds.
						this.CollectiveMemberInfo.Path = host;
						throw;
					}
				}
			}
		}

		/// <summary>
		/// The TCP port for the connection
		/// </summary>
		public int Port
		{
			[DebuggerStepThrough]
			get { return CollectiveMemberInfo.Port; }
		}

		/// <summary>
		/// The priority of this PI server connection, only used by PI Server collectives
		/// </summary>
		public int Priority
		{
			[DebuggerStepThrough]
			get { return CollectiveMemberInfo.Priority; }
			set
			{
				// Unlike host and timeouts, priority may be changed while connected.
				if (this.Priority != value)
				{
					var oldValue = CollectiveMemberInfo.Priority;
					CollectiveMemberInfo.Priority = value;
					try
					{
						PIServersGlobal.PIDirectoryProvider.UpdateEntry(this.Collective.Name, new List<DataArchiveInfo> { this.CollectiveMemberInfo });
					}
					catch (Exception)
					{
						// Roll back so the in-memory priority matches the directory entry after a
						// failed save.
						CollectiveMemberInfo.Priority = oldValue;
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the connect timeout after connection to PI Server is attempted
		/// </summary>
        public TimeSpan ConnectionTimeOut
		{
			[DebuggerStepThrough]
			get { return this.CollectiveMemberInfo.OpenTimeout; }
			set
			{
				if (this.ConnectionTimeOut!= value)
				{
					if (this.IsConnected)
						throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_CHANGE_CONNECTIONINFO);
					// Same save-then-roll-back pattern as Host: the change is applied in memory,
					// written to the directory, and undone if the write throws.
					var oldValue = CollectiveMemberInfo.OpenTimeout;
					CollectiveMemberInfo.OpenTimeout = value;
					try
					{
						PIServersGlobal.PIDirectoryProvider.UpdateEntry(this.Collective.Name, new List<DataArchiveInfo> { this.CollectiveMemberInfo });
					}
					catch (Exception)
					{
						CollectiveMemberInfo.OpenTimeout = oldValue;
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the operation timeout after requests are sent to the PI Server
		/// </summary>
		public TimeSpan OperationTimeOut
		{
			[DebuggerStepThrough]
			get { return this.CollectiveMemberInfo.OperationTimeout; }
			set
			{
				if (this.OperationTimeOut!= value)
				{
					if (this.IsConnected)
						throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_CHANGE_CONNECTIONINFO);
					// Same save-then-roll-back pattern as ConnectionTimeOut.
					var oldValue = CollectiveMemberInfo.OperationTimeout;
					CollectiveMemberInfo.OperationTimeout = value;
					try
					{
						PIServersGlobal.PIDirectoryProvider.UpdateEntry(this.Collective.Name, new List<DataArchiveInfo> { this.CollectiveMemberInfo });
					}
					catch (Exception)
					{
						CollectiveMemberInfo.OperationTimeout = oldValue;
						throw;
					}
				}
			}
		}

		/// <summary>
		/// The role of the PI Server within the collective
		/// </summary>
		public AFServerRole ServerRole
		{
			get
			{
				switch (CollectiveMemberInfo.Role)
				{
					case RoleEntityType.Primary:
						return AFServerRole.Primary;
					case RoleEntityType.Secondary:
						return AFServerRole.Secondary;
					case RoleEntityType.None:
					// Any role value not listed, including None, maps to AFServerRole.None.
					default:
						return AFServerRole.None;
				}
			}
		}

		/// <summary>
		/// Indicates whether the applications is connected to this PI Server
		/// </summary>
		public bool IsConnected
		{
			// True only when this member is the collective's current member and its server reports
			// a live connection; the null checks keep a detached or deleted member from throwing.
			get { return !this.IsDeleted && (this.Collective!= null) && (this.PIServer != null) && (this.Collective.CurrentMember!= null) && (this.Collective.CurrentMember.ID == this.ID) && this.PIServer.IsConnectedToServer; }
		}

		/// <summary>
		/// Indicates whether the primary is connected.
		/// </summary>
		public bool IsConnectedToPrimary
		{
			// Despite the property being on a member, this checks the collective's current member,
			// not this one.
			get { return this.PIServer.IsConnectedToServer && (this.Collective.CurrentMember.ServerRole == AFServerRole.Primary); }
		}

		/// <summary>
		/// Connects to this PI Server from its collective
		/// </summary>
		/// <remarks>It is possible to switch connections to another PI Server that has a better Server Role. This method prompts for credentials if they have never been entered.</remarks>
		public void Connect()
		{
			this.Connect(false, null);
		}

		/// <summary>
		/// Connects to this PI Server from its collective
		/// </summary>
		/// <param name="autoPrompt">Should be false unless directly invoked by the source. When true, the system may prompt the user on failed connection attempts</param>
		/// <param name="owner">The owner window, may be null</param>
        /// <remarks>It is possible to switch connections to another PI Server that has a better Server Role. If autoPrompt is false this method prompts for credentials if they have never been entered. Otherwise the credentials are not prompted.</remarks>
		[SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", MessageId = "1", Justification = "The nameparameter is being passed back to the method so it can be fixed")]
		public void Connect(bool autoPrompt, IWin32Window owner)
		{
			this.CheckDeleted();

			if ((this.PIServer != null) && (this.Collective!= null))
			{
				// Reconnects when this member is not the current connection, or whenever the
				// collective is not in direct-connect mode.
				if (!this.IsConnected || !this.Collective.IsDirectConnect)
				{
					// A negative priority marks a member that cannot be connected to through the
					// collective.
					if (this.Priority < 0)
						throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CONNECT_TO_COLLECTIVE_MEMBER, this.FriendlyName(true, false)));

					// Option 2 allows prompting on failed attempts; 0 suppresses it.
					var connectOptions = (autoPrompt ? 2 : 0);
					var hasEvents = false;
					try
					{
						// The server's sync object serialises member switches against other
						// connection attempts on the same PIServer.
						lock (this.PIServer.SyncObject)
						{
							hasEvents = this.InitEventItems();
							this.PIServer.InternalDirectConnect(this, connectOptions, owner, null, PIAuthenticationMode.WindowsAuthentication);
						}
					}
					finally
					{
						// Queued events are raised in the finally block, so listeners are notified
						// even when the connection attempt throws.
						this.RaiseEventItems(hasEvents);
					}
				}
			}
		}

		/// <summary>
		/// Connects to this PI Server from its collective
		/// </summary>
		/// <param name="credential">A NetworkCredential object containing the application's credentials</param>
		/// <remarks>
		/// <para>It is possible to connect to another PI Server within the Collective that has a better Server Role.</para>
		/// <para>Use this method to connect with explicitly specified credential.</para></remarks>
		[SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", MessageId = "1", Justification = "The name parameter is being passed back to the method so it can be fixed")]
		public void Connect(NetworkCredential credential)
		{
			this.Connect(credential, PIAuthenticationMode.PIUserAuthentication);
		}

		/// <summary>
		/// Connects to this PI Server from its collective
		/// </summary>
		/// <param name="credential">A NetworkCredential object containing the application's credentials</param>
        /// <param name="authenticationMode">The Authentication Mode</param>
		/// <remarks>
		/// <para>It is possible to connect to another PI Server within the Collective that has a better Server Role.</para>
		/// <para>Use this method to connect with explicitly specified credential.</para></remarks>
		[SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", MessageId = "1", Justification = "The name parameter is being passed back to the method so it can be fixed")]
		public void Connect(NetworkCredential credential, PIAuthenticationMode authenticationMode)
		{
			this.CheckDeleted();

			if ((this.PIServer != null) && (this.Collective!= null))
			{
				if (!this.IsConnected || !this.Collective.IsDirectConnect)
				{
					if (this.Priority < 0)
						throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CONNECT_TO_COLLECTIVE_MEMBER, this.FriendlyName(true, false)));

					var hasEvents = false;
					try
					{
						lock (this.PIServer.SyncObject)
						{
							hasEvents = this.InitEventItems();
							this.PIServer.InternalDirectConnect(this, 0, null, credential, authenticationMode);
						}
					}
					finally
					{
						this.RaiseEventItems(hasEvents);
					}
				}
			}
		}

        /// <summary>
		/// Connects to this PI Server directly without going through its collective.
		/// A new <see cref="PIServer"/> object will be returned representing this server.
		/// </summary>
		/// <returns>A new <see cref="PIServer"/> object representing this server</returns>
		/// <remarks>
		/// <para>This method will always connect to the PI Server directly by using information contained within
		/// the <see cref="PICollectiveMember"/> identified. The new connection to PI will not attempt to connect
		/// to the primary server of the collective or any of its secondaries.</para>
		/// <para>The use of the method <see cref="PICollectiveMember.ConnectDirect()"/> must result in the
		/// program explicitly disposing of the <see cref="PIServer"/> object that is returned.</para>
		/// <para>This method prompts for credentials if they have never been entered.</para></remarks>
		public PIServer ConnectDirect()
		{
			return this.ConnectDirect(false, null);
		}

		/// <summary>
		/// Connects to this PI Server directly without going through its collective.
		/// A new PIServer object will be returned representing this server.
		/// </summary>
		/// <param name="autoPrompt">Should be false unless directly invoked by the source. When true, the system may prompt the user on failed connection attempts</param>
		/// <param name="owner">The owner window reference</param>
		/// <returns>A new PIServer object representing this server</returns>
        /// <remarks>
		/// <para>This method will always connect to the PI Server directly by using information contained within
		/// the <see cref="PICollectiveMember"/> identified. The new connection to PI will not attempt to connect
		/// to the primary server of the collective or any of its secondaries.</para>
		/// <para>The use of the method <see cref="PICollectiveMember.ConnectDirect(Boolean, IWin32Window)"/> must result in the
		/// program explicitly disposing of the <see cref="PIServer"/> object that is returned.</para>
		/// <para>If autoPrompt is false this method prompts for credentials if they have never been entered. Otherwise the credentials are not prompted.</para></remarks>
		public PIServer ConnectDirect(bool autoPrompt, IWin32Window owner)
		{
			this.CheckDeleted();

			if ((this.PIServer == null) || (this.Collective == null))
				return null;

			if (this.Priority < 0)
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CONNECT_TO_COLLECTIVE_MEMBER, this.FriendlyName(true, false)));

			var connectOptions = (autoPrompt ? 2 : 0);

			var hasEvents = false;
			try
			{
				hasEvents = this.InitEventItems();
				// The new PIServer carries this member's ID, name, host and port, so it is
				// independent of the collective and the caller must dispose of it.
				var connection = new PIServer(DirectConnectServerProvider.Instance, this.ID, this.UniqueID, this.Name, PIServersGlobal.CreateConnectionEntity(this.Name, this.Host, this.Port), null);
				connection.InternalDirectConnect(this, connectOptions, owner, null, PIAuthenticationMode.WindowsAuthentication);
				return connection;
			}
			finally
			{
				this.RaiseEventItems(hasEvents);
			}
		}

		/// <summary>
		/// Connects to this PI Server directly without going through its collective.
		/// A new PIServer object will be returned representing this server.
		/// </summary>
		/// <param name="credential">A NetworkCredential object containing the application's credentials</param>
		/// <returns>A new PIServer object representing this server</returns>
		/// <remarks>
		/// <para>This method will always connect to the PI Server directly by using information contained within
		/// the <see cref="PICollectiveMember"/> identified. The new connection to PI will not attempt to connect
		/// to the primary server of the collective or any of its secondaries.</para>
		/// <para>Use this method to connect directly with explicitly specified credential.</para>
		/// <para>The use of the method <see cref="PICollectiveMember.ConnectDirect()"/> must result in the
		/// program explicitly disposing of the <see cref="PIServer"/> object that is returned.</para></remarks>
		public PIServer ConnectDirect(NetworkCredential credential)
		{
			return this.ConnectDirect(credential, PIAuthenticationMode.PIUserAuthentication);
		}

		/// <summary>
		/// Connects to this PI Server directly without going through its collective.
		/// A new PIServer object will be returned representing this server.
		/// </summary>
		/// <param name="credential">A NetworkCredential object containing the application's credentials</param>
        /// <param name="authenticationMode">The Authentication Mode</param>
		/// <returns>A new PIServer object representing this server</returns>
		/// <remarks>
		/// <para>This method will always connect to the PI Server directly by using information contained within
		/// the <see cref="PICollectiveMember"/> identified. The new connection to PI will not attempt to connect
		/// to the primary server of the collective or any of its secondaries.</para>
		/// <para>Use this method to connect directly with explicitly specified credential.</para>
		/// <para>The use of the method <see cref="PICollectiveMember.ConnectDirect()"/> must result in the
		/// program explicitly disposing of the <see cref="PIServer"/> object that is returned.</para></remarks>
		public PIServer ConnectDirect(NetworkCredential credential, PIAuthenticationMode authenticationMode)
		{
			this.CheckDeleted();
			
			if ((this.PIServer == null) || (this.Collective == null))
				return null;

			if (this.Priority < 0)
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CONNECT_TO_COLLECTIVE_MEMBER, this.FriendlyName(true, false)));

			var hasEvents = false;
			try
			{
				hasEvents = this.InitEventItems();
				// The new PIServer carries this member's ID, name, host and port, so it is
				// independent of the collective and the caller must dispose of it.
				var connection = new PIServer(DirectConnectServerProvider.Instance, this.ID, this.UniqueID, this.Name, PIServersGlobal.CreateConnectionEntity(this.Name, this.Host, this.Port), null);
				connection.InternalDirectConnect(this, 0, null, credential, authenticationMode);
				return connection;
			}
			finally
			{
				this.RaiseEventItems(hasEvents);
			}
		}

		/// <summary>
		/// Always reports not dirty, so edits to a member never mark it for a save of its own.
		/// </summary>
		internal override bool SetDirty(AFObject parentObject = null, bool raiseEvents = true, bool addModifiedObject = true)
		{
			// Since only the collective knows when something is dirty and the members are never saved individually, we can ignore this call.
			return false;
		}

		/// <summary>
		/// Gets the buffer subsistence status.
		/// </summary>
		public PIBufferStatus GetBufferStatus()
		{
			return PIBuffer.GetStatus(this);
		}
	}
}
