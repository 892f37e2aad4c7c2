namespace OSIsoft.PI.Net.BufferPointError
{
	/// <summary>
	/// Represents the point error collection of a physical server.
	/// </summary>
	public class PhysicalServerPointError
	{
		private System.String _serverID;
		/// <summary>
		/// Keyed by string. The shown code does not establish what the key identifies.
		/// </summary>
		private System.Collections.Generic.IDictionary<System.String, PointErrorCollection> _pointErrors;

		/// <summary/>
		internal PhysicalServerPointError()
		{
		}

		/// <summary>
		/// Information about a point error.
		/// </summary>
		public System.String ServerID
		{
			get
			{
				return this._serverID;
			}
		}

		/// <summary>
		/// Represents a point error collection.
		/// </summary>
		public System.Collections.Generic.IDictionary<System.String, PointErrorCollection> PointErrors
		{
			get
			{
				return this._pointErrors;
			}
		}
	}
}
