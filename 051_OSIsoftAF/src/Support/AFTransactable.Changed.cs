using System;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Support
{
  internal partial class AFTransactable
  {
    /// <summary>
    /// The client tries to invoke the event on the server using OnAddChangedEvent.
    /// But, it will only work if the "action" AFChange is in ServerEvents.
    /// </summary>
    public event EventHandler<AFChangedEventArgs> Changed;

    #region Internal Methods

    /// <summary>
    /// Adds the changed event. This version is analugous to AddChanedEvent, but applicable to AFChildDataCollection.OnChange
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="piServer">The PI server.</param>
    internal void AddChangedEventOnPIServer(AFChangeAction action, PIServer piServer, AFIdentity identity, Guid id, Guid parentID, object sender = null)
    {
      // event subscription is expensive so we only queue one when there is a subscriber
      if (piServer == null || !piServer.EventsEnabled) 
        return;

      // Queued whenever events are enabled on the server, without checking for Changed
      // subscribers. The sender defaults to this transactable.
      AFChangedEventArgs args = new AFChangedEventArgs(action, identity, id, parentID);
      piServer.EventQueue.AddEvent(sender ?? this, args);
    }

    /// <summary>
    /// Adds the changed event. This version is analugous to AddChanedEvent, but applicable to AFChildDataCollection.OnChange
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="piServer">The PI server.</param>
    internal void AddChangedEventOnPIServer(AFChangeAction action, PIServer piServer)
    {
      // event subscription is expensive so we only queue one when there is a subscriber
      if (piServer == null || !piServer.EventsEnabled) 
        return;

      // Only queued when Changed has subscribers.
      if (this.Changed != null)
      {
        AFChangedEventArgs args = new AFChangedEventArgs(action);
        piServer.EventQueue.AddEvent(this, args);
      }
    }

    /// <summary>
    /// Adds the changed event.
    /// </summary>
    internal void AddChangedEvent(AFChangeAction action)
    {
      this.AddChangedEvent(action, Guid.Empty);
    }

    /// <summary>
    /// Adds the changed event.
    /// </summary>
    internal void AddChangedEvent(AFChangeAction action, Guid parentID)
    {
      // With events disabled, neither the owner event nor the container event is queued.
      if (this.PISystem == null || !this.PISystem.EventsEnabled)
        return;

      if (this.Changed != null)
      {
        AFChangedEventArgs args = new AFChangedEventArgs(action);
        this.PISystem.EventQueue.AddEvent(this, args);
      }

      // The container event is queued even when the owner has no subscribers.
      AddDatabaseOrSystemSubObjectChangedEvent(action, parentID);
    }

    /// <summary>
    /// Adds the sub object changed event.
    /// Properly handle sub object check outs.
    /// </summary>
    /// <param name="parentID">The parent unique ID.</param>
    internal void AddSubObjectChangedEvent(AFChangeAction action, AFIdentity identity, Guid id, Guid parentID, bool setDirty = false)
    {
      // !IsDirty is evaluated before SetDirty runs, so the Change event is queued only on the
      // first transition to dirty.
      if (setDirty)
        this.SetDirty(!this.IsDirty, true);

      if (this.PISystem == null || !this.PISystem.EventsEnabled)
        return;

      // Events are expensive, so only create event if there is a handler (this similarly prunes out events for Element Tables)
      if (this.Changed == null) 
        return;

      // A parent equal to this object is sent as Guid.Empty.
      if (parentID == this.ID) 
        parentID = Guid.Empty;

      AFChangedEventArgs args = new AFChangedEventArgs(action, identity, id, parentID);
      this.PISystem.EventQueue.AddEvent(this, args);

      // The container event gets Guid.Empty, so the owner's own parent is derived below. This is
      // skipped when the owner has no subscribers.
      AddDatabaseOrSystemSubObjectChangedEvent(action, Guid.Empty);
    }

    /// <summary>
    /// Adds the database or system sub object changed event.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="parentID">The parent ID.</param>
    private void AddDatabaseOrSystemSubObjectChangedEvent(AFChangeAction action, Guid parentID)
    {
      //adds to database if setting event on it
      if (this.Owner != null && (this.PISystem != null || this.Database != null))
      {
      	AFChangeAction subObjectChangeAction;
        // The owner's action maps to a sub-object action on the container. CheckOut and any
        // unlisted action become SubObjectChange.
        switch (action)
        {
          case AFChangeAction.CheckOut:            
            // Checking out a new object queues no container event.
            if (this.IsNew)
              return;
            subObjectChangeAction = AFChangeAction.SubObjectChange;
            break;
          case AFChangeAction.Delete:
            subObjectChangeAction = AFChangeAction.SubObjectRemove;
            break;
          case AFChangeAction.Refresh:
            subObjectChangeAction = AFChangeAction.SubObjectRefresh;
            break;
          default:
            subObjectChangeAction = AFChangeAction.SubObjectChange;
            break;
        }

        // Fix ParentID if event was from Owner and there is no parentID set
        if (parentID == Guid.Empty)
        {
          AFElement element = this.Owner as AFElement;
          AFEventFrame ef = this.Owner as AFEventFrame;
          if (element != null)
          {
            parentID = element.ParentID;
          }
          else if (ef != null)
          {
            // Root event frames keep Guid.Empty as their parent.
            if (ef.GetIsRoot(true) == false)
              parentID = ef.ParentID;
          }
          else
          {
            // Other objects use the object that owns their parent collection, if any.
            AFObject p = this.Owner.MyParentCollection != null ? this.Owner.MyParentCollection.ParentObject : null;
            if (p != null)
              parentID = p.ID;
          }
        }

        if (this.Database != null)
          this.Database.AddSubObjectChangedEvent(subObjectChangeAction, this.Identity, this.Owner.ID, parentID, false);
        else
          this.PISystem.AddSubObjectChangedEvent(subObjectChangeAction, this.Identity, this.Owner.ID, parentID, false);
      }
    }

    /// <summary>
    /// Raises the changed event.
    /// </summary>
    /// <param name="e">The <see cref="OSIsoft.AF.AFChangedEventArgs"/> instance containing the event data.</param>
    internal void RaiseChanged(AFETWTraceBuffer buffer, AFChangedEventArgs e)
    {
      // A local copy keeps a handler removed on another thread from nulling the delegate between
      // the check and the call.
      EventHandler<AFChangedEventArgs> ehAFChanged = this.Changed;
      if (ehAFChanged != null)
      {
        if (buffer != null)
          AFETWTrace.WriteEvents(buffer, NonTranslatable.ETW_CHANGED_EVENT, ehAFChanged.GetInvocationList());

        // Subscribers receive the owner as sender, not this transactable.
        ehAFChanged(this.Owner, e);
      }
    }

    internal void WriteAddChangedEventHandler(EventHandler<AFChangedEventArgs> newHandler)
    {
      AFETWTrace.WriteAddEventHandler(NonTranslatable.ETW_CHANGED_EVENT, this.Owner, this.Changed, newHandler);
    }

    internal void WriteRemoveChangedEventHandler(EventHandler<AFChangedEventArgs> newHandler)
    {
      AFETWTrace.WriteRemoveEventHandler(NonTranslatable.ETW_CHANGED_EVENT, this.Owner, this.Changed, newHandler);
    }
    #endregion
  }
}
