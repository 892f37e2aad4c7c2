namespace OSIsoft.PI.Net.BufferConfiguration
{
	/// <summary>
	/// Contains the buffer configuration of all logical server(s) (i.e. default,
	/// combinations of buffered/buffering/source/destination servers), and their
	/// respective physical server(s) if the server is buffered server.
	/// </summary>
	public class BufferedServerInformation
	{
		/// <summary>
		/// Keyed by server identifier, with the status of each buffered or buffering server.
		/// </summary>
		internal System.Collections.Generic.IDictionary<System.String, PIStatus> _bufferedServerList;
		internal LogicalServerConfigurationParameterCollection _defaultLogicalServerConfiguration;
		internal PhysicalServerConfigurationParameterCollection _defaultPhysicalServerConfiguration;
		/// <summary>
		/// The documented keys are case-sensitive. For example, "default" selects the default
		/// logical server, while "DEFAULT" does not.
		/// </summary>
		internal System.Collections.Generic.IDictionary<System.String, LogicalServerInformation> _logicalServers;
		/// <summary>
		/// These are the same kind of entries as BufferHealth.FailedToInitializeBufferServers and
		/// cover only the last start of the subsystem.
		/// </summary>
		internal System.Collections.Generic.IDictionary<System.String, BufferHealth.FailedServerStatusCollection> _failedToInitializeBufferServers;

		/// <summary/>
		internal BufferedServerInformation()
		{
		}

		/// <summary>
		/// Represents a list of servers being actively buffered or actively buffering.
		/// </summary>
		public System.Collections.Generic.IDictionary<System.String, PIStatus> BufferedServerList
		{
			get
			{
				return this._bufferedServerList;
			}
		}

		/// <summary>
		/// Represents configuration parameters of the default logical server.
		/// </summary>
		public LogicalServerConfigurationParameterCollection DefaultLogicalServerConfiguration
		{
			get
			{
				return this._defaultLogicalServerConfiguration;
			}
		}

		/// <summary>
		/// Represents configuration parameters of the default physical server.
		/// </summary>
		public PhysicalServerConfigurationParameterCollection DefaultPhysicalServerConfiguration
		{
			get
			{
				return this._defaultPhysicalServerConfiguration;
			}
		}

		/// <summary>
		/// Represents configuration parameters of all logical servers.
		/// The long identifiers ARE case-sensitive; for example, if the configuration of the default logical server is intended, the "default" key can be used;
		/// however as an example the "DEFAULT" will not be a valid identifier.
		/// </summary>
		public System.Collections.Generic.IDictionary<System.String, LogicalServerInformation> LogicalServers
		{
			get
			{
				return this._logicalServers;
			}
		}

		/// <summary>
		/// Returns buffer servers that failed to initialize during last buffer subsystem start.
		/// </summary>
		public System.Collections.Generic.IDictionary<System.String, PI.Net.BufferHealth.FailedServerStatusCollection> FailedToInitializeBufferServers
		{
			get
			{
				return this._failedToInitializeBufferServers;
			}
		}
	}
}
