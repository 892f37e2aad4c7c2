using System;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Diagnostics
{
	/// <summary>
	///     Encapsulates an active client session attachment to the PI Asset Framework server
	/// </summary>
	public struct AFSession
	{
		#region Constructors

		/// <summary>
		/// Copies a server session record into this value. Only EndTime is converted conditionally,
		/// because the server leaves it unset while the session is still running.
		/// </summary>
		internal AFSession(Service.dcAFSessionInfo session)
		{
			ClientHost = session.ClientHost;
			ClientPort = session.ClientPort;
			UserName = session.UserName;
			AuthenticationType = session.AuthenticationType;
			StartTime = new AFTime(session.StartTime);

			// A missing server end time maps to a null EndTime. Callers treat null as "session
			// still attached", so do not substitute a default time here.
			if (session.EndTime.HasValue)
				EndTime = new AFTime(session.EndTime.Value);
			else
				EndTime = null;

			// Stays null while the session is running, since graceful termination only has a
			// meaning once the session has ended.
			GracefulTermination = session.GracefulTermination;
		}

		#endregion Constructors

		#region AFSession Members

		/// <summary>
		///     The name of the client computer that has this session...
		/// </summary>
		public String ClientHost { get; private set; }


		/// <summary>
		///     The port of the client computer that has this session...
		/// </summary>
		public int? ClientPort { get; private set; }


		/// <summary>
		///     The user of the client application that has this session attached...
		/// </summary>
		public String UserName { get; private set; }


		/// <summary>
		///     The NT authentication type used...
		///     Values are : NTLM, Kerberos,Basic
		/// </summary>
		public String AuthenticationType { get; private set; }


		/// <summary>
		///     Time stamp of when the session started...
		/// </summary>
		public AFTime StartTime { get; private set; }


		/// <summary>
		///     Time stamp of when this session finished... if this is null then the session is still running...
		/// </summary>
		public AFTime? EndTime { get; private set; }


		/// <summary>
		///     If this session has finished, did it finish gracefully...
		/// </summary>
		public bool? GracefulTermination { get; private set; }

		#endregion AFSession Members

		/// <summary>
		/// Returns a Human readable representation of the session.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public override String ToString()
		{
			// A null ClientPort or EndTime formats as an empty field, so a running session's text
			// ends with the start time followed by a blank.
			return AFSupport.FormatString("{0} {1}:{2}:{3} {4} {5}",
				                            UserName,
				                            ClientHost,
				                            ClientPort,
				                            AuthenticationType,
				                            StartTime,
				                            EndTime);
		}
	}
}
