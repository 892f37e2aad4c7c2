using System;
using System.Runtime.Serialization;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
	public abstract partial class AFObject : IComparable<AFObject>, IComparable, IEquatable<AFObject>, ISerializable, IPIPersist
	{
		internal virtual bool UpdateHeader(IdcObjectData data, IdcObjectHeader header)
		{
			// there was a problem if the object was added to cache and not to the server
			// its ID had GUID Empty, which caused exceptions later on
			if (ID == Guid.Empty)
			{
				ID = header.UniqueID;
			}

			AFTransactable trans = this.AFTransactable;
			if (trans != null)
			{
				// An object that was marked deleted but has no pending local edits is evidently
				// back on the server, so the flag is cleared; a dirty object keeps its local
				// deletion.
				if (IsDeleted && !trans.IsDirty)
				{
					IsDeleted = false;
				}
			}

			// This should have no effect other than dumping security info out of the permission cache.
			ClearCachedPermissions(false);

			bool fReload = UpdateHeaderImplementation(data, header);

			if (trans != null)
			{
				IdcTransactableHeader tHeader = header as IdcTransactableHeader;

				if (tHeader != null)
				{
					trans.CreationDate = tHeader.CreationDate;
					trans.IsSystemDefined = tHeader.IsSystemDefined;
				}

				IdcCheckOutInfoHeader chkOutHeader = header as IdcCheckOutInfoHeader;
				// Computed from the implementation's fReload before the check-out branch can set
				// fReload to true, so a reload caused by a newer modify date does not by itself
				// make this true.
				bool doLastHeaderUpdate = fReload && trans.IsLoaded;  // This only happens if the object being updated has been calling LoadAttributes() or some other full Load().  In that case, the object is loaded but the data has just been updated, meaning that headers have changed but NOT the data.

				if (chkOutHeader != null)
				{
					// Update ModifyDate only if it has changed. Changes in modifydate while
					// revision number stays the same signifies a touch of the object
					AFTime modifyDate = chkOutHeader.ModifyDate;

					// Servers at or above this compatibility number can update data without
					// updating headers, so any strictly newer modify date (whole UTC seconds
					// compared) forces a reload; below it, only a jump beyond the half-second
					// threshold counts.
					if (PISystem.ServerCompatibilityNumber >= 210000050)
					{
						// On newer servers there are places where data in a data cache update section is updated,
						// but the headers are not. This means that at that point, you will have a newer data in the LastObjUpdate than in LastHeaderUpdate.
						// The solution is to use time stamp for all the data received from the server. If modify date is newer then what we have - let's use it
						bool modifyDateChanged = (modifyDate.UtcSeconds > trans.ModifyDate.UtcSeconds);
						if ((!doLastHeaderUpdate) && ((trans.LastObjUpdate.IsReset) || modifyDateChanged))
						{
							// This case is needed when an object is not loaded, but _LastObjUpdate has been set.
							// This typically happens when a CheckOut header places a new object in the Cache, and then we do a full Update.
							doLastHeaderUpdate = true;
						}
						if (modifyDateChanged)
						{
							fReload = true;
						}
					}
					else
					{
						if (!doLastHeaderUpdate)
						{
							if ((trans.LastObjUpdate.IsReset) ||
								/* The following logic is needed to handle the tricky case where an object is checked into a PI AFServer, and then the new
								* check-in date from the PI AFServer is recorded locally.  Due to time drift, the object might look like it has a modification
								* time on the local machine that appears to be newer than the one that was recorded on the PI AFServer.  
								*
								* AFTime.Now corrects for server/client time skew on the server machine and times are stored in UTC all the time, so we should
								* only check the UTC timestamps, which should be directly comparable.
								*
								* In the case where there is just a revision and no modification changes, the dates should generally be the same, but there are cases
								* where the times might be off by a few milliseconds due to rounding in the check-in sort process.
								* We therefore use a seemingly safe threshold of 500 ms since rounding errors should not degrade across a full order of magnitude of precision.
								* 
								* A SetLastUpdate() causes a full load, but is skipped when NeedToReload() == false.
								*/
								(modifyDate.UtcSeconds > trans.ModifyDate.UtcSeconds + _halfSecond.TotalSeconds))
							{
								doLastHeaderUpdate = true;
							}
						}
					}
					// Always stored, even when older or equal, so the next comparison runs against
					// the latest header value.
					trans.ModifyDate = modifyDate;
				}

				if (doLastHeaderUpdate)
				{
					// If fReload==True, the reload in the implementation routine needed to request new data to get the data updated.
					// That new data has not yet been copied to the "live" data structure that you'd get if you called GetParameters or whatever.
					// Hence, the LastHeaderUpdate will get cleared out, but thinking we've got data we don't really have.
					// The present solution is to also set _LastHeaderUpdate in this scenario.
					// In general, you can't ever tell what the right timeStamp is for LastHeaderUpdate for sure, but it's safe to say it should be at least as new
					// as the LastObjUpdate for any instance of AFTransactable.
					if ((fReload) || (trans.LastHeaderUpdate.IsReset))
					{
						trans.SetLastHeaderUpdate();
					}
				}
				else
				{
					// Reached only when no header-update stamp is taken; SetLastUpdate is skipped
					// unless a reload was signalled or the object reports it needs one.
					if ((fReload) || trans.NeedToReload())
					{
						trans.SetLastUpdate(); // this causes a full load, but is first checked to see if it's actually needed.
					}
				}
			}

			return fReload;
		}

		internal virtual bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
			// The boolean result of SetMyName is what UpdateHeader treats as the need to reload.
			return this.SetMyName(header?.Name, false, false, true);
		}

		/// <summary>
		/// Tolerance for older servers: a modify date must exceed the cached one by more than 0.5
		/// s, e.g. 10.3 s against 10.0 s is ignored, 10.6 s is not.
		/// </summary>
		private static TimeSpan _halfSecond = new TimeSpan(0, 0, 0, 0, 500);

		/// <summary>
		/// Applies an update only when nothing is pending locally and the incoming revision is not
		/// older; equal revisions still pass, so a touch with a new modify date is seen.
		/// </summary>
		internal bool
			UpdateDataIfNewer(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			if (this.AFTransactable != null)
			{
				// Holding the sync object keeps the dirty and revision check and the update atomic
				// against other writers.
				lock (this.AFTransactable.SyncObject)
				{
					// If we got a check-out header and it's newer, then we need to update
					IdcCheckOutInfoHeader checkOutH = header as IdcCheckOutInfoHeader;

					if (!this.AFTransactable.IsDirty
						&& ((checkOutH == null) || (this.AFTransactable.RevisionNumber <= checkOutH.RevisionNumber)))
					{
						return this.UpdateData(data, header, raiseEvents, inLoad);
					}
				}

				return false;
			}
			else
			{
				return this.UpdateData(data, header, raiseEvents, inLoad);
			}
		}

		internal virtual bool
			UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool ret = false;

			if (this.UpdateHeader(data, header))
			{
				ret = true;
				if (raiseEvents)
				{
					this.AddChangedEvent(!inLoad);
				}
			}

			if (this.AFTransactable != null)
			{
				// Marked loaded even when the header reported no change, since the cached state
				// now matches the server.
				this.AFTransactable.IsLoaded = true;
			}

			return ret;
		}
	}
}
