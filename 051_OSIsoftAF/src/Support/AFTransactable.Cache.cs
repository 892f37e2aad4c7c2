using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Support
{
  internal partial class AFTransactable
  {
    /// <summary>
    /// Needs to reload header (used internally by Database)
    /// </summary>
    /// <returns>true if reload is needed</returns>
    private bool NeedToReloadHeader()
    {
      if (AFETWTrace.IsCacheDetailEnabled)
        this.LastHeaderUpdate.WriteIfIsReset("NEEDTORELOADHEADER", this.Owner, AFIdentity.Unknown, "LastHeaderUpdate");
      // A reset header stamp means the header must be read from the server.
      return this.LastHeaderUpdate.IsReset;
    }

    /// <summary>
    /// Determines whether this instance needs to reload.
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if this instance needs to reload.; otherwise, <c>false</c>.
    /// </returns>
    internal bool NeedToReload()
    {
      if (!this.IsLoaded)
        return false; // special case: set it to false here, so that Load gets called

      // Reload when the header stamp is reset, or when it was set after the last object load and
      // is therefore greater than the object stamp.
      bool result = this.NeedToReloadHeader() || this.LastHeaderUpdate.IsGreater(this.LastObjUpdate);
      if (result && AFETWTrace.IsCacheDetailEnabled)
        this.LastHeaderUpdate.WriteIsGreater("NEEDSTORELOAD", this.Owner, "LastHeaderUpdate", "LastObjUpdate", this.LastObjUpdate);
      return result;
    }

    /// <summary>
    /// Needs to load collection
    /// </summary>
    /// <param name="lastUpdate">The last update of the collection</param>
    /// <returns></returns>
    internal bool NeedsToLoadCollection(AFUpdateStamp lastUpdate)
    {
      AFUpdateStamp lastObjUpdate = this.LastObjUpdate;
      // New objects never need a collection load. A reset object stamp always does, otherwise the
      // stamp is compared with the collection's.
      bool result = !this.IsNew && (lastObjUpdate.IsReset || lastObjUpdate.IsGreater(lastUpdate));
      if (result && AFETWTrace.IsCacheDetailEnabled)
        lastObjUpdate.WriteIsGreater("NEEDTOLOADCOLLECTION", this.Owner, "LastObjUpdate", null, lastUpdate);
      return result;
    }

    /// <summary>
    /// Loads the header of the current Owner.
    /// </summary>
    /// <param name="checkDeleted">if set to <c>true</c> [check deleted].</param>
    /// <returns>True if successful</returns>
    internal bool LoadHeader(bool checkDeleted)
    {
      if (checkDeleted)
        this.Owner.CheckDeleted();
      else if (this.Owner.IsDeleted)
        return false;

      // Disconnected, dirty or new objects skip the server read, so local edits are not
      // overwritten.
      if (this.IsDisconnected || this.IsDirty || this.IsNew)
        return false;

      // The header is loaded only when its stamp is reset, and the checks inside Load are skipped.
      return this.NeedToReloadHeader() && this.Load(checkDeleted, false);
    }

    /// <summary>
    /// Loads the current transaction object.
    /// </summary>
    /// <returns>True if successful</returns>
    [DebuggerStepThrough]
    internal bool Load()
    {
      // Same as Load(true, true): deletion is checked and all checks apply.
      return this.Load(true, true);
    }

    /// <summary>
    /// Loads the the current transaction object from the specified dcObjectData.  
    /// This assumes the dcObjectData is not the same as this object.
    /// </summary>
    /// <param name="dcData">The dc data.</param>
    /// <returns>True if successful</returns>
    internal bool Load(IdcObjectData dcData)
    {
      if (dcData == null)
        return false;

      // RelativePath elements are structured such that child elements are cached continuously.
      // Since the cache isn't necessarily updated with locks, we need to synchronize updates of the
      // cache in each transactable to avoid inconsistent state
      lock (this)
      {
        // A full update is applied only when the object was not loaded before. This lock is on
        // this instance, not SyncObject.
        bool isLoaded = this.IsLoaded;
        this.IsLoaded = true;
        this.Owner.UpdateData(dcData, dcData.Header, false, !isLoaded);
      }

      return true;
    }

    /// <summary>
    /// Loads the current transaction object.
    /// </summary>
    /// <returns>True if successful</returns>
    [DebuggerStepThrough]
    internal bool Load(bool checkDeleted)
    {
      return this.Load(checkDeleted, true);
    }

    private bool Load(bool checkDeleted, bool doChecks)
    {
      bool result = false;

      //if we aren't doing checks then always load the header
      lock(this)
      {
        // We should not attempt to load this if we are calling this while in the middle of applying changes.
        // Calling this when in the middle of a save or check in can result in unexpected  and undesired results.
        if (this.IsOperationInProgress)
          return result;
        // When checks are skipped, the reload always happens.
        bool needToReload = !doChecks;

        if (doChecks)
        {
          if (checkDeleted)
            this.Owner.CheckDeleted();
          else if (this.Owner.IsDeleted)
            return result;

          // if this object is new, then there is nothing to get from the server, so return immediately
          if (this.IsNew)
            return result;

          // if this object is dirty and the checked out info does not exist, don't reload
          // the header since by definition its checked out to me
          if (this.IsDirty)
          {
            // A client-only check-out is still reloaded, since nothing is held on the server.
            AFCheckOutInfo checkOutInfo = this.GetCheckOutInfo(true);
            if (checkOutInfo == null || !checkOutInfo.CheckedOutClientOnly)
              return result;
          }

          // Check if it is OK to load, according to the timestamp
          if (this.NeedToReload())
            needToReload = true;
        }

        // Do actual Load call if not loaded already
        if (needToReload || !this.IsLoaded)
        {
          // While Delete or another Load holds the flag, nothing is loaded and false is returned.
          if (this.StartOperationInProgress())
          {
            try
            {
              if (AFETWTrace.IsCacheDetailEnabled) // Optimization: Prepend does not get called if not enabled
                AFETWTrace.Write(NonTranslatable.ETW_LOADING_OBJECT, this.IsLoaded, this.Owner.EncodeName(AFEncodeType.FriendlyName));

              this.IsLoaded = true; // need to set this to true or LoadHeader will not get called recursively

              // A dirty object that is reloaded is cleaned below without a DirtyCleared event.
              this.Owner.RemoteUpdateData(false, false, true, out _);

              // Undo all flags after loading. (There shouldn't be any dirty flags for reload, if this object is not dirty)
              if (needToReload && this.IsDirty)
                this.ClearDirty(false);

              result = true;
            }
            catch (System.ServiceModel.CommunicationException)
            {
              // On a communication failure IsLoaded is reset so a later call retries.
              this.IsLoaded = false; // reset flag if exception was thrown
              throw;
            }
            finally
            {
              this.FinishOperationInProgress();
            }
          }
        }
      }
	  
      return result;
    }

    /// <summary>
    /// Updates the Check In Time.
    /// This method updates the checkInTime IN the server Object with the current time.
    /// This is typicall done withing ToNetered (WCF) of an Object Data for check-ins
    /// that do not use the Sandbox directly, e.g. dcPISystem and dcDatabase.
    /// </summary>
    /// <param name="header">The check out info header.</param>
    internal void UpdateCheckOutInfo(IdcCheckOutInfoHeader header)
    {
      if (header == null) return;
      bool raiseEvent = false;

      if (Monitor.TryEnter(this.SyncObject))
      {
        try
        {
          // An empty user name means the server reports the object as not checked out.
          if (String.IsNullOrEmpty(header.CheckOutUserName))
          {
            // if checked out client only, don't clear it
            if (!(this.GetCheckOutInfo(true)?.CheckedOutClientOnly ?? true))
            {
              this.ClearCheckOutInfo(false);
              this.RemoveCheckedOutItem(true);
            }
          }
          else
          {
            // Info from another copy of the same object in the manager, matched by identity, ID
            // and version, is reused. That instance is then shared between both copies.
            if (_checkOutInfo == null)
            {
              Guid versionID = this.Owner.AFVersion?.VersionID ?? Guid.Empty;
              AFObject obj = this.PISystem.Manager.FindCheckedOutObject(this.Identity, this.ID, versionID);
              if (obj?.AFTransactable?.CheckOutInfo != null)
              {
                _checkOutInfo = obj.AFTransactable.CheckOutInfo;
                raiseEvent = true;
              }
              else
              {
                _checkOutInfo = new AFCheckOutInfo();

                // Only a dcCheckOutInfo carries the session, thread and version fields. A plain
                // header gets defaults and a raised event.
                dcCheckOutInfo dcCheckOutInfo = header as dcCheckOutInfo;
                if (dcCheckOutInfo != null)
                {
                  _checkOutInfo.CheckedOutClientOnly = dcCheckOutInfo.CheckedOutClientOnly;
                  _checkOutInfo.CheckedOutThreadId = dcCheckOutInfo.CheckedOutThreadId;
                  _checkOutInfo.IsCheckedOutThisSession = dcCheckOutInfo.IsCheckedOutThisSession;
                  this.Owner.AFVersion?.UpdateVersionID(dcCheckOutInfo.VersionID);
                }
                else
                {
                  raiseEvent = true;
                }
              }
            }

            _checkOutInfo.IsCheckedOutToMe = header.IsCheckedOutToMe;
            _checkOutInfo.UserName = header.CheckOutUserName;
            _checkOutInfo.MachineName = header.CheckOutMachineName;

            // DateTime.MinValue maps to AFTime.MinValue instead of going through a cast.
            if (header.CheckOutTime == DateTime.MinValue)
              _checkOutInfo.CheckOutTime = AFTime.MinValue;
            else
              _checkOutInfo.CheckOutTime = (AFTime)header.CheckOutTime;
          }

          // The revision is taken from the header in both branches, but only when the lock was
          // obtained.
          this.RevisionNumber = header.RevisionNumber;
        }
        finally
        {
          Monitor.Exit(this.SyncObject);
        }
      }

      // Registration and the manager update run after the lock is released.
      if (raiseEvent)
      {
        AddCheckedOutItem();
        this.PISystem?.Manager.UpdateCheckOutInfo(this.Owner);
      }
    }

    /// <summary>
    /// Adds the checked out item.
    /// </summary>
    private void AddCheckedOutItem()
    {
      if (this.Database != null)
        this.Database.AddCheckedOutItem(this.Owner);
      else if (this.PISystem != null)
        this.PISystem.AddCheckedOutItem(this.Owner);
    }
  }
}
