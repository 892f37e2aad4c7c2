/*
 * Queues change notifications and replays them later to the objects that sent them. Each
 * AFEventItem pairs a sender with its event arguments and derives a Guid key from them.
 * AFEventItemList keeps one head item per key in a keyed collection and chains further items with
 * the same key through Next. Add merges a new item into its chain, dropping exact duplicates and
 * unlinking items that the event arguments say to replace. CopyAndClear returns the heads and
 * empties the list under the same lock, and RaiseEvent dispatches on the sender's runtime type.
 */
using System;
using System.Diagnostics;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Support;

namespace OSIsoft.AF
{
  [Serializable()]
  sealed internal class AFEventItem : IEquatable<AFEventItem>
  {
    private Object sender;
    private AFEventArgs eventArgs;
    /// <summary>
    /// Cached key. It stays Guid.Empty, and is recomputed on every read, when neither the arguments
    /// nor the sender supply a non-empty ID.
    /// </summary>
    private Guid id;

    internal AFEventItem(Object sender, AFEventArgs e)
    {
      this.sender = sender;
      eventArgs = e;
    }

    /// <summary>
    /// Database and PISystem senders take the event arguments' ID, so two events from the same
    /// database with different argument IDs get separate keys. Other senders, and those two when
    /// the argument ID is empty, fall back to the sender's own ID.
    /// </summary>
    internal Guid ID
    {
      get
      {
        if (id == Guid.Empty)
        {
          if (eventArgs != null)
          {
            if ((sender is AFDatabase) ||
                (sender is PISystem))
            {
              id = eventArgs.ID;
            }
          }

          if (id == Guid.Empty)
          {
            if (sender is AFObject)
              id = (sender as AFObject).ID;
            else if (sender is AFTransactable)
              id = (sender as AFTransactable).ID;
          }
        }
        return id;
      }
    }

    /// <summary>
    /// Links to the next queued item with the same ID; Add rewrites these links when it merges or
    /// replaces items.
    /// </summary>
    internal AFEventItem Next { get; set; }

    /// <summary>
    /// With matching senders, two items that both lack arguments are Equal; otherwise the arguments
    /// decide. That is the only path that can return Replace.
    /// </summary>
    internal AFEventItemCompareAction Compare(AFEventItem other)
    {
      if (other == null)
        return AFEventItemCompareAction.NotEqual;
      if (!sender.Equals(other.sender))
        return AFEventItemCompareAction.NotEqual;
      if ((eventArgs == null) && (other.eventArgs != null))
        return AFEventItemCompareAction.NotEqual;
      else if ((eventArgs == null) && (other.eventArgs == null))
        return AFEventItemCompareAction.Equal;
      return eventArgs.Compare(other.eventArgs);
    }

    /// <summary>
    /// The order of type tests matters: AFCase with case arguments is tried before the general
    /// AFTransactable branch. PISystem, PIServer and PIServersGlobal first check for a specific
    /// argument type before falling back to a connect or change event. Exceptions from handlers are
    /// swallowed, so they never reach the caller.
    /// </summary>
    internal void RaiseEvent()
    {
      try
      {
        if (sender is AFCase && eventArgs is AFCaseEventArgs)
          (sender as AFCase).RaiseAfter(null, eventArgs as AFCaseEventArgs);
        else if (sender is AFTransactable)
          (sender as AFTransactable).RaiseChanged(null, eventArgs as AFChangedEventArgs);
        else if (sender is AFDatabase)
          (sender as AFDatabase).RaiseChanged(null, eventArgs as AFChangedEventArgs);
        else if (sender is PISystem && eventArgs is AFChangedEventArgs)
          (sender as PISystem).RaiseChanged(null, eventArgs as AFChangedEventArgs);
        else if (sender is PISystem)
          (sender as PISystem).RaiseConnectChanged(null);
        else if (sender is AFCollective)
          (sender as AFCollective).RaiseChanged(null, eventArgs as AFChangedEventArgs);
        else if (sender is OSIsoft.AF.PI.PIServer && eventArgs is AFChangedEventArgs)
          (sender as OSIsoft.AF.PI.PIServer).RaiseChanged(null, eventArgs as AFChangedEventArgs);
        else if (sender is OSIsoft.AF.PI.PIServer)
          (sender as OSIsoft.AF.PI.PIServer).RaiseConnectChanged(null);
        else if (sender is OSIsoft.AF.PI.PIServersGlobal && eventArgs is OSIsoft.AF.PI.PIConnectFailedEventArgs)
          (sender as OSIsoft.AF.PI.PIServersGlobal).RaiseConnectFailed(null, eventArgs as OSIsoft.AF.PI.PIConnectFailedEventArgs);
        else if (sender is OSIsoft.AF.PI.PIServersGlobal)
          (sender as OSIsoft.AF.PI.PIServersGlobal).RaiseChanged(null, eventArgs as AFChangedEventArgs);
        else if (sender is OSIsoft.AF.PI.PICollective)
          (sender as OSIsoft.AF.PI.PICollective).RaiseChanged(null, eventArgs as AFChangedEventArgs);
        else if (sender is AFAnalysisService)
          (sender as AFAnalysisService).RaiseChanged(null, eventArgs as AFChangedEventArgs);
      }
      catch
      {
        // Ignore any event exceptions
      }
    }

    [DebuggerStepThrough()]
    public override string ToString()
    {
      if (sender is AFObject)
        return AFSupport.FormatString(Properties.Resources.FMT_Event, eventArgs, (sender as AFObject).FriendlyName(false));
      else
        return AFSupport.FormatString(Properties.Resources.FMT_Event, eventArgs, sender);
    }

    #region IEquatable<AFEventItem> Members

    /// <summary>
    /// Equality uses the key only, so two items with the same ID are equal even when their senders
    /// or arguments differ. Any exception while computing an ID yields false.
    /// </summary>
    public bool Equals(AFEventItem obj)
    {
      try
      {
        if (obj == null)
          return false;
        if (ReferenceEquals(this, obj))
          return true;

        return ID.Equals(obj.ID);
      }
      catch
      {
        return false;
      }
    }

    #endregion

    public override bool Equals(object obj)
    {
      return Equals(obj as AFEventItem);
    }

    public override int GetHashCode()
    {
      return AFSupport.CombineHashCodes(sender, eventArgs);
    }

  }

  internal enum AFEventItemCompareAction { NotEqual, Equal, Replace }

  internal class AFEventItemList
  {
    #region ItemList class
    /// <summary>
    /// Keyed by AFEventItem.ID. The null comparer selects the default Guid comparer, and the lookup
    /// dictionary is created only once more than 10 items are held.
    /// </summary>
    private class ItemList : System.Collections.ObjectModel.KeyedCollection<Guid, AFEventItem>
    {
      internal ItemList()
        : base(null, 10)
      {
      }

      /// <summary>
      /// A null item maps to Guid.Empty.
      /// </summary>
      protected override Guid GetKeyForItem(AFEventItem item)
      {
        if (item == null)
          return Guid.Empty;
        else
          return item.ID;
      }
    }
    #endregion

    public AFEventItemList()
    {
    }

    private ItemList items = new ItemList();

    public bool HasEvents
    {
      get { return items.Count > 0; }
    }

    /// <summary>
    /// A new key makes the item a chain head. Otherwise the chain is walked: an Equal item ends the
    /// walk and the new item is dropped, and a Replace item is unlinked. If the walk ends without
    /// an Equal match, the new item ends up at the tail.
    /// </summary>
    public void Add(AFEventItem newItem)
    {
      lock (this)
      {
        if (!items.Contains(newItem.ID))
          items.Add(newItem);
        else
        {
          AFEventItem prev = null;
          AFEventItem next = null;
          // next is captured before the switch, so appending at the tail, which sets item.Next to
          // the new item, ends the loop through the captured null instead of visiting the new
          // item.
          for (AFEventItem item = items[newItem.ID]; item != null; item = next)
          {
            next = item.Next;
            switch (item.Compare(newItem))
            {
              case AFEventItemCompareAction.NotEqual:
                // Continue scanning until we find the end of the list, then add the new item
                if (next == null)
                  item.Next = newItem;
                break;
              case AFEventItemCompareAction.Equal:
                // The identical newItem event is already in the list
                next = null;
                break;
              case AFEventItemCompareAction.Replace:
                // If item is the head of the list, then next could be null (so we choose: next = newItem)
                // If item is NOT the head of the list, then prev has a value
                item = next;
                // For a chain A→B where A returns Replace for N, B becomes the head under the same
                // key and the walk continues at B; if B returns NotEqual, the chain becomes B→N.
                // If A stood alone, N would take its place as head.
                if (item == null)
                  item = newItem;
                if (prev != null)
                  prev.Next = item;
                else
                {
                  // item is the head of this list, promote newItem to head of the list.
                  items.Remove(newItem.ID);
                  items.Add(item);
                }
                // Setting item back to prev makes the following prev = item keep the last
                // surviving item, because the replaced item is no longer in the chain.
                item = prev;
                break;
            }
            prev = item;
          }
        }
      }
    }

    public void Clear()
    {
      lock(this)
        items.Clear();
    }

    /// <summary>
    /// Only chain heads are copied; the items behind them stay reachable through Next. The copy and
    /// the clear run under one lock, so no Add can slip in between them and be lost.
    /// </summary>
    public AFEventItem[] CopyAndClear()
    {
      lock (this)
      {
        AFEventItem[] copy = new AFEventItem[items.Count];
        items.CopyTo(copy, 0);
        items.Clear();
        return copy;
      }
    }
  }
}
