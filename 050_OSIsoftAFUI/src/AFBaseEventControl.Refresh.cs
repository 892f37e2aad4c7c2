using System;
using System.Collections.Generic;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// The queue of change notices an event control works off on the UI thread, and the full refresh
	/// it falls back to when too many notices arrive (see RefreshAllObjects).
	/// </summary>
	public partial class AFBaseEventControl
	{
		/// <summary>
		/// Change notices waiting to be handled by the post processing. Locked while read or changed,
		/// since the notices arrive from the SDK's event threads.
		/// </summary>
		internal readonly List<ObjectChanges> mRefreshEvents = new List<ObjectChanges>();

		private bool mRefreshAll;
		private object mRefreshAllObject;

		/// <summary>
		/// True while a full refresh of the shown collection is pending. Clearing it drops the
		/// object the refresh was asked for.
		/// </summary>
		protected virtual bool RefreshAll
		{
			get { return mRefreshAll; }
			set
			{
				mRefreshAll = value;
				if (!value)
				{
					mRefreshAllObject = null;
				}
			}
		}

		/// <summary>
		/// The collection (or object) to rebuild in full. Setting an object asks for the full refresh
		/// and schedules the post processing that performs it.
		/// </summary>
		protected object RefreshAllObject
		{
			get { return mRefreshAllObject; }
			set
			{
				mRefreshAllObject = value;
				if (value != null)
				{
					RefreshAll = true;
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Drops the queued change notices. Derived controls may keep some of them unless
		/// <paramref name="dumpAllEvents"/> is set.
		/// </summary>
		protected virtual void ClearRefreshEvents(bool dumpAllEvents)
		{
			lock (mRefreshEvents)
			{
				mRefreshEvents.Clear();
			}
		}

		/// <summary>
		/// Checks the shown object out before an edit is written. Pages that edit objects override
		/// this; a control that only shows objects has nothing to check out.
		/// </summary>
		protected virtual void CallTheCheckOutNoInitializingCheck(object sender)
		{
		}
	}
}
