namespace OSIsoft.PI.Net.BufferHealth
{
	// Ignore Spelling: API

	/// <summary>
	/// Represents the health of the buffer subsystem.
	/// </summary>
	public class BufferHealth
	{
		/// <summary>
		/// The fields are only ever read here. The private constructor means instances are built
		/// outside normal construction.
		/// </summary>
		private LogicalServerHealthCollection _globalHealth;
		/// <summary>
		/// Keyed by logical (collective) server ID.
		/// </summary>
		private System.Collections.Generic.IDictionary<System.String, ServerHealth> _serversHealth;
		/// <summary>
		/// Keyed by server ID. This covers only the last start of the buffer subsystem.
		/// </summary>
		private System.Collections.Generic.IDictionary<System.String, FailedServerStatusCollection> _failedToInitializeBufferServers;
		private System.Collections.Generic.IList<BufferHealthIssue> _issues;

		/// <summary/>
		private BufferHealth()
		{
		}

		/// <summary>
		/// Represents the global health of the buffer subsystem.
		/// </summary>
		public LogicalServerHealthCollection GlobalHealth
		{
			get
			{
				return this._globalHealth;
			}
		}

		/// <summary>
		/// Represents a list of buffer subsystem component health. Each entry contains health for each logical (collective) server.
		/// </summary>
		public System.Collections.Generic.IDictionary<System.String, ServerHealth> ServerHealthCollection
		{
			get
			{
				return this._serversHealth;
			}
		}

		/// <summary>
		/// Returns buffer servers that failed to initialize during last buffer subsystem start.
		/// </summary>
		public System.Collections.Generic.IDictionary<System.String, FailedServerStatusCollection> FailedToInitializeBufferServers
		{
			get
			{
				return this._failedToInitializeBufferServers;
			}
		}

		/// <summary>
		/// A list of various configuration issues that are found upon the inspection of the
		/// buffer subsystem health, statistics and configuration.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BufferHealthIssue> Issues
		{
			// This exposes the list as IEnumerable. It may be null if no list was assigned.
			get
			{
				return this._issues;
			}
		}
	}
}
