namespace OSIsoft.PI.Net.BufferSession
{
	/// <summary>
	/// Represents a single collective server session statistics.
	/// </summary>
	public class LogicalServerSession
	{
		/// <summary>
		/// When no collective was identified, this holds the node ID instead.
		/// </summary>
		private System.String _collectiveID;
		private System.Collections.Generic.IDictionary<System.String, PhysicalServerSessionCollection> _physicalServersSessions;

		/// <summary/>
		internal LogicalServerSession()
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
		/// Represents a list of session statistic collections of all buffered servers for this collective.
		/// </summary>
		public System.Collections.Generic.IDictionary<System.String, PhysicalServerSessionCollection> PhysicalServersSessions
		{
			get
			{
				return this._physicalServersSessions;
			}
		}
	}
}
