using System;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Service;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Collective
{
	/// <summary>
	/// Contains the status of an AF Collective member.
	/// </summary>
	public sealed class AFCollectiveStatusDetail
	{
		/// <summary>
		/// Unique ID of server member
		/// </summary>
		public Guid MemberID
		{
			get;
			private set;
		}

		/// <summary>
		/// Name of server member
		/// </summary>
		public String Name
		{
			get;
			private set;
		}

		/// <summary>
		/// Replication status of the server
		/// </summary>
		public AFReplicationStatus ReplicationStatus
		{
			get;
			private set;
		}

		/// <summary>
		/// Timestamp value of the last snapshot or last transactional update command.
		/// </summary>
		public AFTime Timestamp
		{
			get;
			private set;
		}

		/// <summary>
		/// Comment
		/// </summary>
		public String Comment
		{
			get;
			private set;
		}

		/// <summary>
		/// Secondary's error code
		/// </summary>
		public String ErrorCode
		{
			get;
			private set;
		}

		/// <summary>
		/// Secondary's error message
		/// </summary>
		public String ErrorMessage
		{
			get;
			private set;
		}

		/// <summary>
		/// Number of undelivered commands
		/// </summary>
		public Int32 NumberUndeliveredCommands
		{
			get;
			private set;
		}

		/// <summary>
		/// Number of delivered commands
		/// </summary>
		public Int32 NumberDeliveredCommands
		{
			get;
			private set;
		}

        /// <summary>
        /// Properties are copied as received; the replication status is cast straight from the
        /// service value with no range check.
        /// </summary>
        internal AFCollectiveStatusDetail(AFCollective collective, dcCollectiveStatusDetail detail)
		{
			MemberID = detail.ServerID;
			ReplicationStatus = (AFReplicationStatus)detail.ReplicationStatus;
			Timestamp = new OSIsoft.AF.Time.AFTime(detail.Timestamp);
			Comment = detail.Comment;
			ErrorCode = detail.ErrorCode;
			ErrorMessage = detail.ErrorMessage;
			NumberUndeliveredCommands = detail.NumUndeliveredCommands;
			NumberDeliveredCommands = detail.NumDeliveredCommands;

			// The name is looked up among the collective's members by MemberID; if there is no
			// collective, no matching member, or the name is empty, the localized unknown message
			// is used, so Name is never null or empty.
			if (collective != null)
			{
				AFCollectiveMember member = collective.Members[MemberID];
				if (member != null)
				{
					Name = member.Name;
				}
			}

			if (String.IsNullOrEmpty(Name))
			{
				Name = Resources.MSG_UNKNOWN;
			}
		}
	}
}
