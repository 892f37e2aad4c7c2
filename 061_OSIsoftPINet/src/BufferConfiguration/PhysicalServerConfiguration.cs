namespace OSIsoft.PI.Net.BufferConfiguration
{
	/// <summary>
	/// Contains physical server configuration parameters of PI BUffer Subsystem.
	/// </summary>
	public class PhysicalServerConfiguration
	{
		/// <summary>
		/// When the collective ID is not known, this holds the physical node ID instead.
		/// </summary>
		private System.String _serverID;
		private PhysicalServerConfigurationParameterCollection _parameters;
		/// <summary>
		/// This returns the stored list itself, so a caller holding it sees the same instance.
		/// </summary>
		private System.Collections.Generic.IList<System.String> _bufferedServerList;

		/// <summary/>
		internal PhysicalServerConfiguration()
		{
		}

		/// <summary>
		/// If the PI Collective ID is not known, ID of the physical node is set instead.
		/// </summary>
		public System.String ServerID
		{
			get
			{
				return this._serverID;
			}
		}

		/// <summary>
		/// Represents parameters associated with physical server configuration. All the parameters associated with physical configuration of PI BSS.
		/// </summary>
		public PhysicalServerConfigurationParameterCollection Parameters
		{
			get
			{
				return _parameters;
			}
		}

		/// <summary>
		/// List that contains a buffered server information for a specific server.
		/// </summary>
		public System.Collections.Generic.IList<System.String> BufferedServerList
		{
			get
			{
				return this._bufferedServerList;
			}
		}
	}
}
