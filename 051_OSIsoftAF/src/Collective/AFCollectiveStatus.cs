using System;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Collective
{
	/// <summary>
	/// AFCollectiveStatus is used to cache the status of the primary and all secondaries.
	/// </summary>
	public sealed class AFCollectiveStatus
	{
		/// <summary>
		/// Snapshot status
		/// </summary>
		public AFCollectiveStatusDetail Snapshot
		{
			get;
			private set;
		}

		/// <summary>
		/// Primary status
		/// </summary>
		public AFCollectiveStatusDetail Primary
		{
			get;
			private set;
		}

		/// <summary>
		/// Array of secondary statuses
		/// </summary>
		public AFCollectiveStatusDetail[] Secondary
		{
			get;
			private set;
		}

		/// <summary>
		/// Snapshot and Primary are always wrapped, but Secondary stays null when the service sends
		/// no secondary array, so callers must null-check it.
		/// </summary>
		internal AFCollectiveStatus(AFCollective collective, dcCollectiveStatus status)
		{
			Snapshot = new AFCollectiveStatusDetail(collective, status.Snapshot);
			Primary = new AFCollectiveStatusDetail(collective, status.Primary);

			if (status.Secondary != null)
			{
				Secondary = new AFCollectiveStatusDetail[status.Secondary.Length];
				for (int i = 0; i < status.Secondary.Length; ++i)
				{
					Secondary[i] = new AFCollectiveStatusDetail(collective, status.Secondary[i]);
				}
			}
		}
	}
}
