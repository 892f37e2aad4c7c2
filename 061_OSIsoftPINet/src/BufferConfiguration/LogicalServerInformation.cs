namespace OSIsoft.PI.Net.BufferConfiguration
{
	/// <summary>
	/// Contains configuration parameters of a logical PI server. Each logical server may have any number of physical servers.
	/// </summary>
	public class LogicalServerInformation
	{
		private System.String _collectiveID;
		/// <summary>
		/// This is null when the change time is not known.
		/// </summary>
		private System.Nullable<System.DateTime> _lastCollectiveChangeTime;
		/// <summary>
		/// This is null when no update time is known.
		/// </summary>
		private System.Nullable<System.DateTime> _lastUpdateTime;
		private System.String _filePath;
		/// <summary>
		/// The documented keys are case-sensitive. For example, "default" selects the default
		/// physical server, but "DEFAULT" does not.
		/// </summary>
		private System.Collections.Generic.IDictionary<System.String, PhysicalServerInformation> _physicalServersBufferConfiguration;
		private LogicalServerConfigurationParameterCollection _parameters;
		/// <summary>
		/// These are the defaults for physical servers under this logical server, separate from
		/// BufferedServerInformation's global default.
		/// </summary>
		private PhysicalServerConfigurationParameterCollection _defaultPhysicalServerConfiguration;

		/// <summary/>
		internal LogicalServerInformation()
		{
		}

		/// <summary>
		/// Represents PI Collective ID.
		/// </summary>
		public System.String CollectiveID
		{
			get
			{
				return this._collectiveID;
			}
		}

		/// <summary>
		/// Represents last time when configuration of the collective has been changed.
		/// </summary>
		public System.Nullable<System.DateTime> LastCollectiveChangeTime
		{
			get
			{
				return this._lastCollectiveChangeTime;
			}
		}

		/// <summary>
		/// Returns last updated time.
		/// </summary>
		public System.Nullable<System.DateTime> LastUpdateTime
		{
			get
			{
				return this._lastUpdateTime;
			}
		}

		/// <summary>
		/// Represents the file path where *.bufconfig resides on this physical server.
		/// </summary>
		public System.String FilePath
		{
			get
			{
				return this._filePath;
			}
		}

		/// <summary>
		/// Represents configuration parameters of all underlying PI Recipient servers.
		/// The long identifiers ARE case-sensitive; for example, if the configuration of the default physical server is intended, the "default" key can be used;
		/// however as an example the "DEFAULT" will not be a valid identifier.
		/// </summary>
		public System.Collections.Generic.IDictionary<System.String, PhysicalServerInformation> PhysicalServersBufferConfiguration
		{
			get
			{
				return _physicalServersBufferConfiguration;
			}
		}

		/// <summary>
		/// Represents parameters associated with logical server confguration. All the parameters associated with logical configuration of PI BSS.
		/// </summary>
		public LogicalServerConfigurationParameterCollection Parameters
		{
			get
			{
				return this._parameters;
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
	}
}
