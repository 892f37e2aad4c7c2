namespace OSIsoft.PI.Net.BufferHealth
{
	/// <summary>
	/// Represents information about possible buffer issues that can be detected by
	/// examining health of the buffer subsystem.
	/// </summary>
	public class BufferHealthIssue
	{

		private BufferHealthIssueID _id;
		private BufferHealthStatus _severity;
		/// <summary>
		/// Per its documented meaning, this is a UTC time. Convert it before showing a local time.
		/// </summary>
		private System.DateTime _firstOccured;
		private System.String _message;

		/// <summary/>
		internal BufferHealthIssue()
		{
		}

		/// <summary>
		/// Represents the ID of the issue detected by the buffer subsystem diagnostics mechanism.
		/// </summary>
		public BufferHealthIssueID ID
		{
			get
			{
				return this._id;
			}
		}

		/// <summary>
		/// Represents the severity of the issue (critical errors met, etc.).
		/// </summary>
		public BufferHealthStatus Severity
		{
			get
			{
				return this._severity;
			}
		}

		/// <summary>
		/// Represents the time (UTC) when the issue was first reported.
		/// </summary>
		public System.DateTime FirstOccured
		{
			get
			{
				return this._firstOccured;
			}
		}

		/// <summary>
		/// Represents details about the issue. It is read only and can be used for diagnostids and error analysys.
		/// </summary>
		public System.String Message
		{
			get
			{
				return this._message;
			}
		}
	}
}
