namespace OSIsoft.PI.Net.BufferHealth
{
	/// <summary>
	/// Represents health of a single collective server.
	/// </summary>
	public class ServerHealth
	{
		/// <summary>
		/// These fields are internal so that code in the same assembly can fill them directly.
		/// </summary>
		internal System.String _collectiveID;
		internal LogicalServerHealthCollection _logicalServerHealth;
		/// <summary>
		/// Keyed by physical server ID within this collective.
		/// </summary>
		internal System.Collections.Generic.IDictionary<System.String, PhysicalServerHealthCollection> _physicalServersHealth;
		/// <summary>
		/// These issues apply to this server only. The top-level BufferHealth holds its own
		/// separate issue list.
		/// </summary>
		internal System.Collections.Generic.IList<BufferHealthIssue> _issues;

		/// <summary/>
		internal ServerHealth()
		{
		}

		/// <summary>
		/// Returns collective ID or node ID if a collective was not identified.
		/// </summary>
		public System.String CollectiveID
		{
			get
			{
				return this._collectiveID;
			}
		}

		/// <summary>
		/// Represents health of a logical (collective) PI server.
		/// </summary>
		public LogicalServerHealthCollection LogicalServerHealth
		{
			get
			{
				return _logicalServerHealth;
			}
		}

		/// <summary>
		/// Represents a list of server nodes that physically connect the given collectives.
		/// Each entry contains collection of health values for the given server.
		/// </summary>
		public System.Collections.Generic.IDictionary<System.String, PhysicalServerHealthCollection> PhysicalServersHealth
		{
			get
			{
				return _physicalServersHealth;
			}
		}

		/// <summary>
		/// A list of server's configuration issues that are found upon the inspection of the buffer subsystem health, statistics and configuration.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BufferHealthIssue> Issues
		{
			get
			{
				return this._issues;
			}
		}
	}
}
