using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Globalization;
using System.Threading;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.Service;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Support
{
  internal partial class AFTransactable
  {
    private bool _isLoaded;
    private AFCheckOutInfo _checkOutInfo; // can only be assign'ed when synchronized

    private int _operationInProgress; // 0 = false, 1 = true

    /// <summary>
    /// Constructor
    /// </summary>
    internal AFTransactable(AFObject owner) : this(owner, false, false) { }

    private int _updateInProgress; // 0 = false, 1 = true

    /// <summary>
    /// Holds the last update for the header
    /// </summary>
    private AFUpdateStamp _lastHeaderUpdate = new AFUpdateStamp();

    /// <summary>
    /// Holds the last update
    /// </summary>
    private AFUpdateStamp _lastObjUpdate = new AFUpdateStamp();

    /// <summary>
    /// Constructor
    /// </summary>
    internal AFTransactable(AFObject owner, bool inLoad, bool fullLoad)
    {
      // Owner must be set first, since PISystem, Database and the rest of the state are all read
      // through it.
      this.Owner = owner;

      if (this.PISystem != null)
      {
        this.SupportsSandbox = !this.PISystem.Supports(PISystemFeatures.NoSandbox);
      }

      // This is the same as !inLoad || fullLoad. A client-created object or a fully loaded one
      // counts as loaded, and setting IsLoaded also stamps both update stamps. A partial load only
      // stamps them and leaves IsLoaded false, so a later Load fetches the rest.
      if (!inLoad || (inLoad && fullLoad))
      {
        this.IsLoaded = true;
      }
      else
      {
        this.SetLastUpdate();
      }

      // An object built outside a load is new. It is dated now, marked dirty and registered as
      // modified with its database, or with its system if it has no database.
      if (!inLoad)
      {
        this.IsNew = true;
        this.CreationDate = AFTime.Now;
        this.ModifyDate = this.CreationDate;
        this.SetDirtyFlag(true);
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is operation in progress.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is operation in progress; otherwise, <c>false</c>.
    /// </value>
    private bool IsOperationInProgress
    {
      get { return _operationInProgress != 0; }
    }

    /// <summary>
    /// Starts the operation in progress.
    /// </summary>
    /// <returns></returns>
    private bool StartOperationInProgress()
    {
      // CompareExchange returns the previous value, so only the caller that moved the flag from 0
      // to 1 gets true. A caller that gets false does not own the flag and must not call
      // FinishOperationInProgress.
      return Interlocked.CompareExchange(ref _operationInProgress, 1, 0) == 0;
    }

    /// <summary>
    /// Finishes the operation in progress.
    /// </summary>
    private void FinishOperationInProgress()
    {
      // Exchange publishes the reset to other threads. Delete and Load both skip their work while
      // the flag is set.
      Interlocked.Exchange(ref _operationInProgress, 0);
    }

    public bool StartUpdateInProgress()
    {
      // Same flag pattern as the operation flag. It is set and cleared only by the callers of
      // these two methods.
      return Interlocked.CompareExchange(ref _updateInProgress, 1, 0) == 0;
    }

    public void FinishUpdateInProgress()
    {
      Interlocked.Exchange(ref _updateInProgress, 0);
    }

    /// <summary>
    /// Gets the sync object for this object
    /// </summary>
    public object SyncObject
    {
      // The header stamp instance doubles as the lock object for lock(SyncObject) and every
      // Monitor.TryEnter here. It is assigned only at construction in this class, so all of them
      // lock the same object.
      get { return _lastHeaderUpdate; }
    }

    /// <summary>
    /// Gets the ID.
    /// </summary>
    /// <value>The ID.</value>
    public Guid ID
    {
      get { return this.Owner.ID; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance supports sandbox.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance supports sandbox; otherwise, <c>false</c>.
    /// </value>
    public bool SupportsSandbox { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is system defined.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is system defined; otherwise, <c>false</c>.
    /// </value>
    public bool IsSystemDefined { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance is new.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is new; otherwise, <c>false</c>.
    /// </value>
    public bool IsNew { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance is new in sandbox.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is new in sandbox; otherwise, <c>false</c>.
    /// </value>
    public bool IsNewInSandbox
    {
      // Revision 0 means the object was never checked in. AfterCheckIn always adds one, and
      // AfterApplyChanges adds one only without sandbox support.
      get { return this.RevisionNumber == 0; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is disconnected.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is disconnected; otherwise, <c>false</c>.
    /// </value>
    public bool IsDisconnected
    {
      // With no database the object counts as connected.
      get { return this.Owner.MyDatabase?.IsDisconnected ?? false; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is dirty.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is dirty; otherwise, <c>false</c>.
    /// </value>
    public bool IsDirty { get; private set; }

    /// <summary>
    /// Sets the dirty.
    /// </summary>
    /// <param name="raiseEvents"></param>
    public bool SetDirty(bool raiseEvents, bool addModifiedObject = true)
    {
      // Only the first clean-to-dirty transition registers the owner as modified. The Change event
      // is queued on every call that asks for it, and the return value says whether the flag
      // actually flipped.
      bool changed = !this.IsDirty;
      if (changed)
        this.SetDirtyFlag(addModifiedObject);

      if (raiseEvents)
        this.AddChangedEvent(AFChangeAction.Change);

      return changed;
    }

    public bool SetSubObjectDirty(AFIdentity identity, Guid id, Guid parentID, bool raiseEvents, bool addModifiedObject)
    {
      // On the first transition the owner's Change event is always queued, whatever raiseEvents
      // says. raiseEvents only controls the sub-object event.
      bool changed = !this.IsDirty;
      if (changed)
      {
        this.SetDirtyFlag(addModifiedObject);
        this.AddChangedEvent(AFChangeAction.Change);
      }

      if (raiseEvents)
        this.AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, identity, id, parentID, false);

      return changed;
    }

    public void SetDirtyFlag(bool addModifiedObject)
    {
      // The flag is set even when addModifiedObject is false. Registration prefers the database
      // and falls back to the system; with neither, only the flag changes.
      this.IsDirty = true;
      if (addModifiedObject)
      {
        if (this.Database != null)
          this.Database.AddModifiedObject(this.Owner);
        else if (this.PISystem != null) {
            this.PISystem.AddModifiedObject(this.Owner);
        }
      }
    }

    /// <summary>
    /// Clears the dirty.
    /// </summary>
    /// <param name="raiseEvents"></param>
    public void ClearDirty(bool raiseEvents = true)
    {
      // This does nothing when the object is already clean, so DirtyCleared is queued at most once
      // per dirty period.
      if (this.IsDirty)
      {
        this.IsDirty = false;
        if (this.Database != null)
          this.Database.RemoveModifiedObject(this.Owner);
        else if (this.PISystem != null)
        {
          this.PISystem.RemoveModifiedObject(this.Owner);
        }

        // A deleted owner gets no DirtyCleared event.
        if (raiseEvents && !this.Owner.IsDeleted)
          this.AddChangedEvent(AFChangeAction.DirtyCleared);
      }
    }

    /// <summary>
    /// Gets the last header update.
    /// </summary>
    /// <value>The last header update.</value>
    public AFUpdateStamp LastHeaderUpdate
    {
      get { return _lastHeaderUpdate; }
    }

    /// <summary>
    /// Gets the last update.
    /// </summary>
    /// <value>The last object update.</value>
    public AFUpdateStamp LastObjUpdate
    {
      get { return _lastObjUpdate; }
    }

    /// <summary>
    /// Sets the last header update.
    /// </summary>
    public void SetLastHeaderUpdate()
    {
      if (AFETWTrace.IsCacheDetailEnabled)
        this.LastHeaderUpdate.WriteSet(this.Owner, "LastHeaderUpdate");
      this.LastHeaderUpdate.Set();
    }

    /// <summary>
    /// Sets the last update.
    /// </summary>
    public void SetLastUpdate()
    {
      if (AFETWTrace.IsCacheDetailEnabled)
        this.LastObjUpdate.WriteSet(this.Owner, "LastObjUpdate");
      this.LastObjUpdate.Set();

      // After setting the Last Object Update we have to set the Last Header Update so that it
      // won't be Rest i.e. have a 0 value. Previously the LastHeaderUpdate would have ticks
      // set but this has been changed so we are turning it to a lightweigth class.
      // see NeedToReloadHeader()
      if (AFETWTrace.IsCacheDetailEnabled)
        this.LastHeaderUpdate.WriteSet(this.Owner, "LastHeaderUpdate", this.LastObjUpdate.Current);
      // Giving the header stamp the same value keeps it out of the reset state and not greater
      // than the object stamp. NeedToReload therefore returns false right after this.
      this.LastHeaderUpdate.Set(this.LastObjUpdate.Current);
    }

    /// <summary>
    /// Resets the last header update.
    /// </summary>
    public void ResetLastHeaderUpdate()
    {
      if (AFETWTrace.IsCacheDetailEnabled)
        this.LastHeaderUpdate.WriteReset(this.Owner, AFIdentity.Unknown, "LastHeaderUpdate");
      this.LastHeaderUpdate.Reset();
    }

    /// <summary>
    /// Resets the last update.
    /// </summary>
    public void ResetLastUpdate()
    {
      // Resetting the header stamp makes NeedToReloadHeader true, so the next Load or LoadHeader
      // goes to the server.
      this.ResetLastHeaderUpdate();

      if (AFETWTrace.IsCacheDetailEnabled)
        this.LastObjUpdate.WriteReset(this.Owner, AFIdentity.Unknown, "LastObjUpdate");
      this.LastObjUpdate.Reset();
    }

    /// <summary>
    /// Gets or sets the creation date.
    /// </summary>
    /// <value>The creation date.</value>
    public AFTime CreationDate { get; set; }

    /// <summary>
    /// Gets or sets the modify date.
    /// </summary>
    /// <value>The modify date.</value>
    public AFTime ModifyDate { get; set; }

    /// <summary>
    /// Gets or sets the revision number.
    /// </summary>
    /// <value>The revision number.</value>
    public int RevisionNumber { get; set; }

    #region Check Out

    /// <summary>
    /// Gets the check out info.
    /// </summary>
    /// <value>The check out info.</value>
    public AFCheckOutInfo CheckOutInfo
    {
      get { return this.GetCheckOutInfo(false); }
    }

    /// <summary>
    /// Gets the check out info.
    /// </summary>
    /// <param name="inLoad">if set to <c>true</c> [in load].</param>
    /// <returns></returns>
    internal AFCheckOutInfo GetCheckOutInfo(bool inLoad)
    {
      // Outside a load this can trigger a server header read through LoadHeader. Passing inLoad
      // true skips that, which avoids recursion while loading.
      if (!inLoad)
        this.LoadHeader(false);

      return _checkOutInfo;
    }

    /// <summary>
    /// Automatically checks out the object if has not yet been checkout out.
    /// This method is invoked from setter methods for if autocheckout is enabled.
    /// </summary>
    /// <param name="subObject"></param>
    /// <param name="clientOnly"></param>
    /// <param name="setDirty"></param>
    /// <param name="raiseEvents"></param>
    internal AFCollectionMode AutoCheckOut(AFObject subObject = null, bool clientOnly = false, bool setDirty = false, bool raiseEvents = true)
    {
      // Read-only mode is checked before the lock is taken, so that failure never holds
      // SyncObject.
      this.PISystem?.VerifyNotInReadOnlyMode(nameof(this.AutoCheckOut));

      lock (this.SyncObject)
      {
        // Reading the info here may first reload the header from the server.
        AFCheckOutInfo info = this.GetCheckOutInfo(false);
        AFCollectionMode autoCheckout;

        if (clientOnly)
        {
          autoCheckout = this.AutoCheckOutClientOnly(info);
        }
        else
        {
          autoCheckout = this.AutoCheckOut(info);
        }

        if (setDirty)
        {
          // Dirty is set on the sub-object when one is given, otherwise on the owner.
          bool changed = subObject == null
            ? this.Owner.SetDirty(null, raiseEvents, true)
            : subObject.SetDirty(this.Owner, raiseEvents, true);

          //if set dirty changed this object but did not raise the event, add the AFCollectionMode.RaiseChangeEvent to signal to
          //the caller that it needs to raise the event for this object
          if (changed && !raiseEvents)
          {
            autoCheckout |= AFCollectionMode.RaiseChangeEvent;
          }
        }
        return autoCheckout;
      }
    }

    /// <summary>
    /// Automatically checks out the object by seting the client only flag to true
    /// This method is invoked from setter methods for if autocheckout is enabled.
    /// </summary>
    /// <param name="info"></param>
    private AFCollectionMode AutoCheckOutClientOnly(AFCheckOutInfo info)
    {
      // When already checked out client-only, nothing is done and only RaiseEvents comes back.
      AFCollectionMode loaded = AFCollectionMode.RaiseEvents;
      if (info == null)
      {
        bool eventsDisabled = this.Owner.InitEventItems();
        try
        {
          // A missing write permission fails here, before any check-out info is created.
          this.Owner.CheckWritePermission();

          this.SetNewCheckOutInfo(true, true);
          this.AddCheckedOutItem();

          AFModifiedObjectList.AddCheckOutInfoToObject(this.PISystem, this.Owner);
        }
        finally
        {
          // This sits in finally so queued events are still raised when the permission check
          // throws.
          this.Owner.RaiseEventItems(eventsDisabled);
        }
      }
      // if object is already checked out but NOT as a client only, do normal check out
      else if (!info.CheckedOutClientOnly)
      {
        loaded = this.AutoCheckOut(info);
      }

      return loaded;
    }

    /// <summary>
    /// Automatically checks out the object if has not yet been checkout out
    /// This method is inoked from setter methods for if auto checkout is enabled.
    /// </summary>
    /// <param name="info"></param>
    private AFCollectionMode AutoCheckOut(AFCheckOutInfo info)
    {
      AFCollectionMode loaded = AFCollectionMode.RaiseEvents;

      // New objects and temporary event frames do not exist on the server, so there is nothing to
      // check out. These return without the Loaded flag.
      if (this.IsNew)
        return loaded;

      AFEventFrame ef = this.Owner as AFEventFrame;
      if (ef != null && ef.IsTemporary)
        return loaded;

      //
      // if the object was never checked out or
      // if the object is checked out but NOT by the current user, then check it out again
      // else if the object is checked out in the current session, then simply "load" it
      //
      if (info == null || !info.IsCheckedOutToMe || info.CheckedOutClientOnly)
      {
        // With auto check-out disabled, editing an object that is not checked out to this user
        // fails instead.
        if (AFCheckOutInfo.EnableAutoCheckOut)
          ((IAFTransactable)this.Owner).CheckOut();
        else
          throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_CANNOT_AUTOCHECKOUT, this.Owner.FriendlyName()));
      }
      else
      {
        // Already checked out to this user on the server, so only a refresh is needed. Load
        // returns early while the object is dirty, unless the check-out is client-only.
        this.Load();
      }

      // Loaded is reported after either a server check-out or a load.
      loaded |= AFCollectionMode.Loaded;
      return loaded;
    }

    /// <summary>
    /// Sets the new check out info.
    /// </summary>
    /// <param name="raiseEvent">if set to <c>true</c> [raise event].</param>
    /// <param name="clientOnly">if set to <c>true</c> [client only].</param>
    public void SetNewCheckOutInfo(bool raiseEvent, bool clientOnly)
    {
      //if the user does make the connection with the server until the check in will later it will get an invalid user
      string userName = this.PISystem?.CurrentUserName ?? AFSupport.CurrentUserName;
      // The info is marked checked out to me in this session, on the current thread, and the
      // revision number is left unchanged.
      this.SetCheckOutInfo(raiseEvent, clientOnly, true, true, Thread.CurrentThread.ManagedThreadId, userName, Environment.MachineName, AFTime.Now, this.RevisionNumber);
    }

    /// <summary>
    /// Sets the check out info in a thread-safe manner.
    /// Checking if it is already set should be done externally so raising event is not neccesary.
    /// </summary>
    /// <param name="newCheckOutInfo">The new check out info.</param>
    public void SetCheckOutInfo(AFCheckOutInfo newCheckOutInfo)
    {
      // TryEnter does not wait. If another thread holds SyncObject the assignment is skipped. A
      // thread that already holds the lock, as inside CheckOut, re-enters because Monitor is
      // reentrant.
      if (Monitor.TryEnter(this.SyncObject))
      {
        try
        {
          _checkOutInfo = newCheckOutInfo;
        }
        finally
        {
          Monitor.Exit(this.SyncObject);
        }
      }
    }

    /// <summary>
    /// Sets the check out info in a thread-safe manner.
    /// This version checks is already check out, raises event if it wasn't, and then add to checked out item.
    /// </summary>
    /// <param name="raiseEvent">if set to <c>true</c> [raise event].</param>
    /// <param name="clientOnly">if set to <c>true</c> [client only].</param>
    /// <param name="isCheckedOutToMe">if set to <c>true</c> [is checked out to me].</param>
    /// <param name="isCheckedOutThisSession">if set to <c>true</c> [is checked out this session].</param>
    /// <param name="checkedOutThreadId">The checked out thread id.</param>
    /// <param name="userName">Name of the user.</param>
    /// <param name="machineName">Name of the machine.</param>
    /// <param name="checkOutTime">The check out time.</param>
    /// <param name="revisionNumber">The revision number.</param>
    public void SetCheckOutInfo(bool raiseEvent, bool clientOnly, bool isCheckedOutToMe, bool isCheckedOutThisSession, int checkedOutThreadId, string userName, string machineName, AFTime checkOutTime, int revisionNumber)
    {
      if (Monitor.TryEnter(this.SyncObject))
      {
        try
        {
          // The info object is created lazily and then every field is overwritten.
          if (_checkOutInfo == null)
            _checkOutInfo = new AFCheckOutInfo();

          _checkOutInfo.CheckedOutClientOnly = clientOnly;
          _checkOutInfo.IsCheckedOutToMe = isCheckedOutToMe;
          _checkOutInfo.IsCheckedOutThisSession = isCheckedOutThisSession;
          _checkOutInfo.CheckedOutThreadId = checkedOutThreadId;
          _checkOutInfo.UserName = userName;
          _checkOutInfo.MachineName = machineName;
          _checkOutInfo.CheckOutTime = checkOutTime;

          // The revision is stored under the same lock as the info it belongs to.
          this.RevisionNumber = revisionNumber;
        }
        finally
        {
          Monitor.Exit(this.SyncObject);
        }

        // The event is queued after the lock is released, and only when the lock was obtained.
        if (raiseEvent)
          this.AddChangedEvent(AFChangeAction.CheckOut);
      }
    }

    /// <summary>
    /// Sets the check out info for this thread.
    /// </summary>
    public void SetCheckOutInfoThisThread()
    {
      if (Monitor.TryEnter(this.SyncObject))
      {
        try
        {
          // This is a no-op when nothing is checked out or there is no PI System.
          if (_checkOutInfo != null && this.PISystem != null)
          {
            _checkOutInfo.UserName = this.PISystem.CurrentUserName;
            _checkOutInfo.IsCheckedOutThisSession = true;
            _checkOutInfo.CheckedOutThreadId = Thread.CurrentThread.ManagedThreadId;
          }
        }
        finally
        {
          Monitor.Exit(this.SyncObject);
        }
      }
    }

    /// <summary>
    /// Updates the check out info thread id to the current thread if this object is checked out to me.
    /// This call is made from the SetValue and GetValue methods of the AFCheckOutCollection class.
    /// </summary>
    public void UpdateCheckOutInfoThisThread(bool forceCheckedOutThisThread = true)
    {
      // ThreadId is updated on load from server
      if (Monitor.TryEnter(this.SyncObject))
      {
        try
        {
          // Only a check-out held by this user is moved to this session and thread.
          if (_checkOutInfo?.IsCheckedOutToMe ?? false)
          {
            _checkOutInfo.IsCheckedOutThisSession = true;

            //only forces this thread if there is no thread checked out
            if (forceCheckedOutThisThread || _checkOutInfo.CheckedOutThreadId == 0)
              _checkOutInfo.CheckedOutThreadId = Thread.CurrentThread.ManagedThreadId;

            // Called while SyncObject is held; the owner is re-registered on every call.
            this.AddCheckedOutItem();
          }
        }
        finally
        {
          Monitor.Exit(this.SyncObject);
        }
      }
    }

    /// <summary>
    /// Clears the client only chekc out flag and thus puts the object is full checked out on the server
    /// </summary>
    public void ClearClientOnlyCheckOut()
    {
      if (Monitor.TryEnter(this.SyncObject))
      {
        try
        {
          // Only a client-only check-out is changed. Without a database, only the flag is cleared.
          if (_checkOutInfo?.CheckedOutClientOnly ?? false)
          {
            _checkOutInfo.CheckedOutClientOnly = false;
            if (this.Database != null)
              this.Database.ClearClientOnlyCheckOut(this.Owner);
          }
        }
        finally
        {
          Monitor.Exit(this.SyncObject);
        }
      }
    }

    /// <summary>
    /// Clears the check out info.
    /// </summary>
    public void ClearCheckOutInfo(bool raiseEvent = true)
    {
      if (Monitor.TryEnter(this.SyncObject))
      {
        try
        {
          _checkOutInfo = null;
        }
        finally
        {
          Monitor.Exit(this.SyncObject);
        }

        // The CheckOut event is queued even when no info was set before.
        if (raiseEvent)
          this.AddChangedEvent(AFChangeAction.CheckOut);
      }
    }

    /// <summary>
    /// Check if the item has been added to the collection if its PISystem is null
    /// </summary>
    private void CheckAddedToCollection()
    {
      // A new object that was never added to a collection cannot be saved, unless it is already
      // deleted.
      if (this.IsNew && !this.Owner.IsDeleted && !this.Owner.IsAddedToCollection)
        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_SAVE_WITH_NO_AFSYSTEM, this.Identity, this.Owner));
    }

    /// <summary>
    /// Applies the changes.
    /// This includes BOTH the Save (update) and CheckIn Methods.
    /// </summary>
    public void ApplyChanges()
    {
      bool eventsDisabled = false;
      try
      {
        lock (this.SyncObject)
        {
          eventsDisabled = this.Owner.InitEventItems();
          this.CheckAddedToCollection();

          // When the object is not checked out to this user, nothing is sent and no error is
          // raised.
          if (_checkOutInfo?.IsCheckedOutToMe ?? false)
          {
            // Writes go to the primary server.
            this.PISystem.SwitchToPrimary();
            AFProcessChangesList processChanges = new AFProcessChangesList(this.PISystem, AFProcessChangesList.ProcessMode.ApplyChanges);
            // The list is processed only when Add accepted the owner.
            if (processChanges.Add(this.Owner))
              processChanges.ProcessList(AFProcessChangesList.ProcessMode.None);
          }
        }
      }
      finally
      {
        this.Owner.RaiseEventItems(eventsDisabled);
      }
    }

    /// <summary>
    /// Intel fields in the dcCheckedOutItems are updated after the items were updated on the server.
    /// </summary>
    public void AfterApplyChanges(DateTime modifyDate)
    {
      // Deleted objects are purged from the manager. One that was never checked in (revision 0) is
      // also dropped from the checked-out items.
      if (this.Owner.IsDeleted)
      {
        this.PISystem.Manager.RemoveObject(this.Owner); // purge it
        if (this.IsNewInSandbox)
        {
          this.RemoveCheckedOutItem();
        }
      }

      // DateTime.MaxValue means no modify date came back, and then the revision and dates stay
      // unchanged. Without sandbox a revision of 3 becomes 4.
      if (modifyDate != DateTime.MaxValue)
      {
        if (!this.SupportsSandbox)
          this.RevisionNumber += 1;
        this.UpdateModifyDate(modifyDate);
      }

      // A deleted object keeps IsNew here.
      if (this.IsNew && !this.Owner.IsDeleted)
        this.IsNew = false;
      this.ClearDirty(true);
    }

    /// <summary>
    /// Checks in the item with obtaining a lock on the server.
    /// No load is necessary if object is new.
    /// This method only does the load and processing, does NOT update checkin time for cache or dcItem
    /// This method neither fires the event NOR updates this object's last update number or revision number.
    /// That must still be done by a client callee.
    /// </summary>
    public void CheckIn()
    {
      bool eventsDisabled = false;
      try
      {
        lock (this.SyncObject)
        {
          eventsDisabled = this.Owner.InitEventItems();
          this.CheckAddedToCollection();

          if (_checkOutInfo?.IsCheckedOutToMe ?? false)
          {
            AFProcessChangesList processChanges = new AFProcessChangesList(this.PISystem, AFProcessChangesList.ProcessMode.CheckIn);

            // Just remove from list if new and deleted
            if (this.IsNew && this.Owner.IsDeleted)
            {
              // A new object that is already deleted never reached the server, so only its
              // changed-item entry is updated.
              this.Owner.UpdateChangedItem(AFProcessChangesList.ProcessMode.CheckIn, DateTime.UtcNow);
            }
            else
            {
              //not for new objects
              if (!this.IsNew && !this.Owner.IsDeleted && !this.IsDirty && !this.IsLoaded)
              {
                // A clean object holding only its header is fully loaded before check-in, so the
                // whole object is sent.
                this.Load(false);
              }
              // Writes go to the primary server.
              this.PISystem.SwitchToPrimary();
              processChanges.Add(this.Owner);

              processChanges.ProcessList(AFProcessChangesList.ProcessMode.None);
            }
          }
        }
      }
      finally
      {
        this.Owner.RaiseEventItems(eventsDisabled);
      }
    }

    /// <summary>
    /// Checks the in.
    /// </summary>
    public void AfterCheckIn(bool updateCheckedOutItems, DateTime modifyDate)
    {
      // Check-out info is cleared before the manager is told, so UpdateCheckOutInfo sees the
      // object as checked in.
      this._checkOutInfo = null;
      if (updateCheckedOutItems)
      {
        this.RemoveCheckedOutItem();
      }

      if (this.PISystem != null)
      {
        if (this.Owner.IsDeleted)
          this.PISystem.Manager.RemoveObjectAll(this.Owner); // purge it
        else
          this.PISystem.Manager.UpdateCheckOutInfo(this.Owner);
      }

      if (modifyDate != DateTime.MaxValue)
      {
        // Unlike AfterApplyChanges, the revision is raised here whether or not sandbox is
        // supported.
        this.RevisionNumber += 1;
        this.UpdateModifyDate(modifyDate);
      }

      // IsNew is cleared even for deleted objects.
      this.IsNew = false;
      this.ClearDirty(true);

      // The CheckOut action also signals the change of check-out state at check-in.
      if (!this.Owner.IsDeleted)
        this.AddChangedEvent(AFChangeAction.CheckOut);
    }

    /// <summary>
    /// Checks out the item with obtaining a lock on the server and then retrieving the updated object.
    /// Load is not performed as it is desireable to force the data to be refereshed from the server.
    /// </summary>
    /// <returns>True if successful</returns>
    public bool CheckOut()
    {
      this.PISystem?.VerifyNotInReadOnlyMode("CheckOut");
      // New objects make no server call, so only existing ones switch to the primary server.
      if (this.PISystem != null && !this.IsNew)
      {
        this.PISystem.SwitchToPrimary();
      }

      bool eventsDisabled = false;
      try
      {
        lock (this.SyncObject)
        {
          eventsDisabled = this.Owner.InitEventItems();
          // A client-only check-out is treated as not checked out, so it is upgraded to a server
          // check-out.
          bool checkOut = _checkOutInfo != null;
          if (checkOut && _checkOutInfo.CheckedOutClientOnly)
            checkOut = false;

          // Already checked out to this user on the server: returns false without a server call or
          // events. Queued events are still raised in finally.
          if (checkOut && _checkOutInfo.IsCheckedOutToMe)
            return false;

          string oldUserName = null;
          AFTime oldCheckOutTime = AFTime.MaxValue;
          // Old values are captured so a change made by the server refresh can be detected. With
          // no prior check-out, the old time is AFTime.MaxValue.
          int oldRevisionNumber = this.RevisionNumber;
          bool result = false;

          if (checkOut)
          {
            oldUserName = _checkOutInfo.UserName;
            oldCheckOutTime = _checkOutInfo.CheckOutTime;
          }

          bool setThisThread = false;

          // Check out existing object
          if (!this.IsNew)
          {
            bool wasLoaded = this.IsLoaded;
            this.IsLoaded = true; // needed since checkedin attributes not serialized for a new object

            // Force checkout.  This calls StartWrite() so do not enter a write lock here.
            result = this.Owner.RemoteUpdateData(true, wasLoaded, !wasLoaded, out checkOut);

            // The server refresh may have found the object deleted, and this is checked before any
            // check-out bookkeeping.
            this.Owner.CheckDeleted();
            // The server now holds the check-out, so any client-only flag is dropped.
            this.ClearClientOnlyCheckOut();

            // Set to this thread if not already set
            if (_checkOutInfo != null && !checkOut && (!_checkOutInfo.IsCheckedOutThisSession || _checkOutInfo.CheckedOutThreadId == 0))
            {
              setThisThread = true;
              _checkOutInfo.IsCheckedOutThisSession = true;
              _checkOutInfo.CheckedOutThreadId = Thread.CurrentThread.ManagedThreadId;
            }
          }
          else if (string.IsNullOrEmpty(oldUserName))
          {
            // A new object with no prior server check-out gets fresh info locally. The user name
            // is also null when the earlier check-out was client-only.
            setThisThread = true;
            this.SetNewCheckOutInfo(false, false);
          }

          // Modify ChangedItem Collection with CheckedOut
          if (_checkOutInfo != null)
          {
            // User names are compared case-insensitively, so a change of case alone does not count
            // as a new check-out.
            bool revChanged = oldRevisionNumber != this.RevisionNumber ||
              oldCheckOutTime != _checkOutInfo.CheckOutTime ||
              !AFSupport.StringCompare(oldUserName, _checkOutInfo.UserName, true);

            // Add to checkedout items only if its not already there (since SetCheckOutInfo happens before Refresh)
            if (revChanged || setThisThread)
            {
              this.AddCheckedOutItem();

              if (revChanged)
                this.AddChangedEvent(AFChangeAction.CheckOut);
            }

            if (AFETWTrace.IsCacheEnabled)
              this.PISystem?.Manager.DumpAllTables(true);
          }

          // This is the result of the server refresh, and it is always false for new objects.
          return result;
        }
      }
      finally
      {
        this.Owner.RaiseEventItems(eventsDisabled);
      }
    }

    /// <summary>
    /// Undoes the check out without a context object; see <see cref="UndoCheckOut(bool, object)"/>.
    /// </summary>
    public void UndoCheckOut(bool force)
    {
      UndoCheckOut(force, null);
    }

    /// <summary>
    /// Undoes the check out with obtaining a lock on the server.
    /// If the object was dirty and force was not set, an InvalidOperation exception will result.
    /// </summary>
    /// <param name="force">if set to <c>true</c> [force].</param>
    /// <param name="context">The context.</param>
    public void UndoCheckOut(bool force, object context)
    {
      bool eventsDisabled = false;
      try
      {
        lock (this.SyncObject)
        {
          eventsDisabled = this.Owner.InitEventItems();

          if (!this.IsNew)
          {
            // Make RPC call to force an update
            if (force || _checkOutInfo != null)
            {
              // The server undo runs only when forced or checked out, and new objects never reach
              // it.
              this.PISystem.SwitchToPrimary();
              AFReferenceType refType = this.Owner as AFReferenceType;
              // Reference types are sent by RawID rather than ID.
              Guid id = refType == null ? this.ID : refType.RawID;
              this.PISystem.RemoteUndoCheckOut(this.Identity, id, this.Name, force, false); // Do not throw if not found
            }
          }

          // Reload on client
          this.Owner.AfterUndoCheckOut(false, true, force, context);

          // When the client cannot update check-out info itself, the info of the whole database or
          // system is refreshed instead.
          if (!AFBaseElement.SupportsCheckOutInfoUpdatedByClient(this.PISystem))
          {
            if (this.Database != null)
              this.Database.UpdateCheckOutInfo(AFDatabase.UpdateAction.UndoCheckOut);
            else if (this.PISystem != null)
              this.PISystem.UpdateCheckOutInfo(AFDatabase.UpdateAction.UndoCheckOut);
          }

          if (AFETWTrace.IsCacheEnabled)
            this.PISystem?.Manager.DumpAllTables(true);
        }
      }
      finally
      {
        this.Owner.RaiseEventItems(eventsDisabled);
      }
    }

    /// <summary>
    /// Afters the undo check out.
    /// </summary>
    /// <param name="updateCheckedOutItems">if set to <c>true</c> [update checked out items].</param>
    /// <param name="context">The context.</param>
    public void AfterUndoCheckOut(bool updateCheckedOutItems, object context)
    {
      AFCollectionMode loadOpts = AFCollectionMode.Full | AFCollectionMode.InLoad | AFCollectionMode.Loaded;

      // A new object only ever existed on the client, so undoing its check-out deletes it locally.
      if (this.IsNew)
      {
        this.Owner.DeleteNewObject(loadOpts);
        this.AddChangedEvent(AFChangeAction.Delete);
        return;
      }

      // Info is cleared before the manager is updated so the manager sees it as checked in.
      bool wasCheckedOut = _checkOutInfo != null;
      _checkOutInfo = null;
      if (updateCheckedOutItems)
      {
        this.RemoveCheckedOutItem();
      }
      if (this.PISystem != null)
      {
        this.PISystem.Manager.UpdateCheckOutInfo(this.Owner);
      }

      // Resetting both stamps makes the next access reload from the server, which discards local
      // edits.
      this.ResetLastUpdate();

      if (wasCheckedOut)
      {
        // Only do load if Owner is not new in sandbox (i.e. revision number == 0 => new in database)
        if (!this.IsNewInSandbox)
        {
          this.Owner.IsDeleted = false;  // do not update here

          // Dirty is cleared before IsDeleted is reset, so DirtyCleared is not suppressed by a
          // pending delete.
          this.ClearDirty(true);
          this.AddChangedEvent(AFChangeAction.CheckOut);
          this.AddChangedEvent(AFChangeAction.Refresh);
        }
        else // new item, has already been checked out (e.g. via AFServer.MoveCacheToSandbox)
        {
          this.Owner.DeleteNewObject(loadOpts);
          this.AddChangedEvent(AFChangeAction.Delete);

          if (this.Database != null)
            this.Database.RemoveModifiedObject(this.Owner);
          else if (this.PISystem != null)
            this.PISystem.RemoveModifiedObject(this.Owner);
        }
      }
      else
      {
        // ClearDirty also removes the modified object. Otherwise it is removed directly.
        if (this.IsDirty && !this.Owner.IsDeleted)
        {
          this.ClearDirty(true);
        }
        else if (this.Database != null)
          this.Database.RemoveModifiedObject(this.Owner);
        else if (this.PISystem != null)
          this.PISystem.RemoveModifiedObject(this.Owner);

        this.Owner.IsDeleted = false;
      }

      // Parents are reloaded unless the object was just discarded as new in the sandbox.
      if (!this.Owner.IsDeleted)
        this.Owner.ReloadParents(true, context);
    }

    #endregion

    /// <summary>
    /// Delete the current Owner
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="raiseParentEvent"></param>
    /// <param name="inLoad"></param>
    /// <param name="fullDelete"></param>
    /// <param name="setDirty"></param>
    public void Delete(AFObject parent, bool raiseParentEvent, bool inLoad, bool fullDelete, bool setDirty)
    {
      // in case this is called from two threads on the same object
      if (this.StartOperationInProgress())
      {
        try
        {
          // Without a transacted parent, the Delete event carries Guid.Empty.
          Guid parentUniqueID = Guid.Empty;

          if (parent != null)
          {
            // The event carries the transacted parent's ID, not the immediate parent's.
            AFObject transactedParent = parent.FindTransactedParentObject(false);
            if (transactedParent != null)
              parentUniqueID = transactedParent.ID;

            if (raiseParentEvent && !inLoad)
              parent.AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, this.Identity, this.ID, parent.ID, false);
          }

          // Without fullDelete, only the parent's removal event is queued and the object itself is
          // untouched.
          if (fullDelete)
          {
            // Passing false queues no Change event, because the Delete event follows.
            if (setDirty && !inLoad)
              this.SetDirty(false, true);

            this.Owner.IsDeleted = true;
            // Nothing of a new object exists on the server, so it leaves the checked-out and
            // modified lists now. Existing objects are purged later in AfterApplyChanges or
            // AfterCheckIn.
            if (this.IsNew)
            {
              AFCollectionMode loadOpts = AFCollectionMode.Full | AFCollectionMode.Loaded;
              if (inLoad)
                loadOpts |= AFCollectionMode.InLoad;
              else
                loadOpts |= AFCollectionMode.RaiseEvents;

              this.Owner.DeleteNewObject(loadOpts);
              this.RemoveCheckedOutItem(false, true);
            }

            if (!inLoad)
              this.AddChangedEvent(AFChangeAction.Delete, parentUniqueID);
          }
        }
        finally
        {
          this.FinishOperationInProgress();
        }
      }
    }

    /// <summary>
    /// Refreshes the specified Owner.
    /// </summary>
    /// <param name="deleteIfNew">if set to <c>true</c> [delete if new].</param>
    /// <param name="inLoad">if set to <c>true</c> [in load].</param>
    public void Refresh(bool deleteIfNew, bool inLoad)
    {
      bool eventsDisabled = false;
      try
      {
        lock (this.SyncObject)
        {
          eventsDisabled = this.Owner.InitEventItems();
          bool serverClosed = false;

          if (!this.IsNew)
          {
            // Flags are saved and then forced so the server call does a full update and can mark
            // the object deleted again if it is gone.
            bool isLoaded = this.IsLoaded;
            bool isDeleted = this.Owner.IsDeleted;
            this.IsLoaded = true;
            this.Owner.IsDeleted = false;

            bool undoRefresh;
            // A full reload is done when loading or when the object was not loaded before.
            serverClosed = this.Owner.RemoteUpdateData(false, true, inLoad || !isLoaded, out undoRefresh);

            // A local delete that the server refresh undid is re-added to its parents.
            if (isDeleted && !this.Owner.IsDeleted)
              this.Owner.ReloadParents(true, null);

            this.AddChangedEvent(AFChangeAction.Refresh);
            // A refresh discards local edits.
            this.ClearDirty(true);
          }
          else if (deleteIfNew)
          {
            // A new object has no server state to refresh from, so deleteIfNew discards it.
            AFCollectionMode options = AFCollectionMode.Full | AFCollectionMode.Loaded;
            if (inLoad)
              options |= AFCollectionMode.InLoad;
            else
              options |= AFCollectionMode.RaiseEvents;

            this.Owner.DeleteNewObject(options);
            serverClosed = true;
          }
          else
          {
            // still need to flag refresh date if this is new and in PI SDK database
            this.SetLastUpdate();
          }

          this.Owner.AfterRefresh(serverClosed);
        }
      }
      finally
      {
        this.Owner.RaiseEventItems(eventsDisabled);
      }
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    [DebuggerStepThrough]
    public override string ToString()
    {
      return this.Owner.FriendlyName(false);
    }

    /// <summary>
    /// Gets or sets the owner object.
    /// </summary>
    private AFObject Owner { get; set; }

    /// <summary>
    /// Gets the PI System of the owner.
    /// </summary>
    private PISystem PISystem
    {
      [DebuggerStepThrough]
      get { return this.Owner.PISystem; }
    }

    /// <summary>
    /// Gets the database of the owner.
    /// </summary>
    private AFDatabase Database
    {
      [DebuggerStepThrough]
      get { return this.Owner.MyDatabase; }
    }

    /// <summary>
    /// Gets the identity of the owner.
    /// </summary>
    private AFIdentity Identity
    {
      [DebuggerStepThrough]
      get { return this.Owner.Identity; }
    }

    /// <summary>
    /// Gets the name of the owner.
    /// </summary>
    private string Name
    {
      [DebuggerStepThrough]
      get { return this.Owner.MyName; }
    }

    /// <summary>
    /// Updates the modify date and the version modifier.
    /// </summary>
    /// <param name="modifyDate">The modify date.</param>
    private void UpdateModifyDate(DateTime modifyDate)
    {
      // DateTime.MinValue means no date was given, and the current UTC time is used instead.
      if (modifyDate != DateTime.MinValue)
        this.ModifyDate = (AFTime)modifyDate;
      else
        this.ModifyDate = (AFTime)DateTime.UtcNow;

      if (this.Owner != null && !this.Owner.IsDeleted && this.Owner.AFVersion != null && this.PISystem != null)
        this.Owner.AFVersion.Modifier = this.PISystem.CurrentUserName;
    }

    /// <summary>
    /// Removes the checked out item.
    /// </summary>
    /// <param name="updateCheckOutInfo">if set to <c>true</c> [update check out info].</param>
    /// <param name="removeModifiedObject">if set to <c>true</c> [remove modified object].</param>
    private void RemoveCheckedOutItem(bool updateCheckOutInfo = false, bool removeModifiedObject = false)
    {
      // The database is preferred and the PI System is used only when there is no database, as in
      // every register and unregister call here.
      if (this.Database != null)
      {
        this.Database.RemoveCheckedOutItem(this.Owner);
        if (removeModifiedObject)
          this.Database.RemoveModifiedObject(this.Owner);
      }
      else if (this.PISystem != null)
      {
        this.PISystem.RemoveCheckedOutItem(this.Owner);
        if (removeModifiedObject)
          this.PISystem.RemoveModifiedObject(this.Owner);
      }

      if (updateCheckOutInfo && this.PISystem != null)
        this.PISystem.Manager.UpdateCheckOutInfo(this.Owner);
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is loaded.
    /// </summary>
    internal bool IsLoaded
    {
      [DebuggerStepThrough]
      get { return _isLoaded; }
      set
      {
        _isLoaded = value;
        // Setting true stamps both update stamps. Setting false leaves them unchanged.
        if (_isLoaded)
          this.SetLastUpdate();
      }
    }
  }
}
