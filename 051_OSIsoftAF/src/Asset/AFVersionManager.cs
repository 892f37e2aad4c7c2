/*
 * Caches one AFVersionItem per Guid, holding each through an AFWeakReference and treating a null
 * target as gone. Both Add overloads first run a time-gated sweep of dead entries, then store or
 * look up under the dictionary lock.
 */
using System;
using System.Collections.Generic;

using OSIsoft.AF.Support;

namespace OSIsoft.AF.Asset
{
  internal class AFVersionManager
  {
    private Dictionary<Guid, AFWeakReference<AFVersionItem>> _items = new Dictionary<Guid, AFWeakReference<AFVersionItem>>();
    private DateTime _lastCleanUpTime = DateTime.UtcNow;

    public void Add(Guid key, AFVersionItem item)
    {
      CleanUp(false);
      lock (_items)
      {
        _items[key] = new AFWeakReference<AFVersionItem>(item, false);
      }
    }

    public AFVersionItem Add(Guid key)
    {
      CleanUp(false);
      lock (_items)
      {
        AFVersionItem item = null;
        AFWeakReference<AFVersionItem> itemRef;
        if (_items.TryGetValue(key, out itemRef))
        {
          // A null target here falls through to creating a fresh item and storing it under the
          // same key, so callers never get null.
          item = AFWeakReference<AFVersionItem>.GetTarget(itemRef, false);
        }
        if (item == null)
        {
          item = new AFVersionItem();
          _items[key] = new AFWeakReference<AFVersionItem>(item, false);
        }
        return item;
      }
    }

    public void Clear()
    {
      lock (_items)
      {
        _items.Clear();
      }
    }

    private void CleanUp(bool force)
    {
      // Sweeps only once CacheObjectCleanUpTimeout has passed since the last sweep, unless forced.
      if (force || ((DateTime.UtcNow - _lastCleanUpTime) > AFGlobalSettings.CacheObjectCleanUpTimeout))
      {
        lock (_items)
        {
          // Keys are gathered first and removed after the loop because the dictionary cannot be
          // changed while it is enumerated.
          List<Guid> deleteList = new List<Guid>();
          foreach (KeyValuePair<Guid, AFWeakReference<AFVersionItem>> kvp in _items)
          {
            if (AFWeakReference<AFVersionItem>.GetTarget(kvp.Value, false) == null)
            {
              deleteList.Add(kvp.Key);
            }
          }
          foreach (Guid key in deleteList)
          {
            _items.Remove(key);
          }
          _lastCleanUpTime = DateTime.UtcNow;
        }
      }
    }
  }
}
