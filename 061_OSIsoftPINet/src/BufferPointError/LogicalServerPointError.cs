namespace OSIsoft.PI.Net.BufferPointError
{

	/// <summary>
	/// Contains a list of point error collections of the collective (logical) PI server.
	/// </summary>
	public class LogicalServerPointError
	{
		/// <summary>
		/// When the collective ID is not known, this holds the node ID instead.
		/// </summary>
		private System.String _collectiveID;
		/// <summary>
		/// Keyed by physical server ID.
		/// </summary>
		private System.Collections.Generic.IDictionary<System.String, PhysicalServerPointError> _physicalServersPointErrors;

		/// <summary/>
		internal LogicalServerPointError()
		{
		}

		/// <summary>
		/// Information about a point error.
		/// If the Collective ID is not known, ID of the node is set instead.
		/// </summary>
		public System.String CollectiveID
		{
			get
			{
				return this._collectiveID;
			}
		}

		/// <summary>
		/// Represents point error collection in a form of points per server.
		/// </summary>
		public System.Collections.Generic.IDictionary<System.String, PhysicalServerPointError> PhysicalServersPointErrors
		{
			get
			{
				return this._physicalServersPointErrors;
			}
		}
	}
}
