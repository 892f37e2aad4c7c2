namespace OSIsoft.PI.Net.BufferConfiguration
{
	using System;

	/// <summary>
	/// Contains configuration parameters of a physical PI server.
	/// </summary>
	public class PhysicalServerInformation
	{
		/// <summary>
		/// This is typically the FQDN of the recipient system, but it is not guaranteed to equal
		/// ServerFqdn.
		/// </summary>
		private String _serverID;
		private String _serverFqdn;
		private System.Collections.Generic.IList<String> _ipAddresses;
		/// <summary>
		/// This is described as a subset of IPAddresses. Nothing here enforces that.
		/// </summary>
		private System.Collections.Generic.IList<String> _bufferedServerList;
		/// <summary>
		/// The documentation states this path is unique per physical server.
		/// </summary>
		private String _queuePath;
		/// <summary>
		/// This is null when no queue GUID is known.
		/// </summary>
		private Nullable<Guid> _guid;
		private PhysicalServerConfigurationParameterCollection _parameters;

		/// <remarks/>
		internal PhysicalServerInformation()
		{
		}

		/// <summary>
		/// Represents a unique identifier for the PI Recipient configured on this system. Typically
		/// it will be the FQDN of the system you configured the receipient on.
		/// </summary>
		public System.String ServerID
		{
			get
			{
				return this._serverID;
			}
		}

		/// <summary>
		/// Represents the fully qualified domain name of the PI recipient.
		/// </summary>
		public String ServerFqdn
		{
			get
			{
				return this._serverFqdn;
			}
		}

		/// <summary>
		/// Represents a list of IP Addresses configured to buffer data to this system.
		/// </summary>
		public System.Collections.Generic.IList<string> IPAddresses
		{
			get
			{
				return this._ipAddresses;
			}
		}

		/// <summary>
		/// Participating servers are sources (or can consider to be), destinations (or can consider to be),
		/// or buffering relationship between two logical servers. This collection contains a subset of
		/// IP addresses configured in the IPAddresses list that are considered to be part of this logical
		/// server's Buffered Server List.
		/// </summary>
		public System.Collections.Generic.IList<string> BufferedServerList
		{
			get
			{
				return this._bufferedServerList;
			}
		}

		/// <summary>
		/// Represents the file path to the directory that this servers events/snapshots are queued to.
		/// This path is unique for each PhysicalServerInformation object.
		/// </summary>
		public String QueuePath
		{
			get
			{
				return this._queuePath;
			}
		}

		/// <summary>
		/// Represents the GUID for this physical servers events/snapshots queue.
		/// </summary>
		public Guid? Guid
		{
			get
			{
				return this._guid;
			}
		}

		/// <summary>
		/// Represents parameters associated with physical server confguration. All
		/// the parameters associated with physical connection of PI BSS.
		/// </summary>
		public PhysicalServerConfigurationParameterCollection Parameters
		{
			get
			{
				return this._parameters;
			}
		}
	}
}
