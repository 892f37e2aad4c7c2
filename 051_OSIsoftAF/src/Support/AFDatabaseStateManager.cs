/*
 * Keeps one shared state item per database Guid, held through weak references so the map does not
 * keep items alive. Add returns the live item for a key or creates one, Find looks one up, and
 * Clear flags live items disconnected and then empties the map; all synchronize on this instance.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Support
{
   internal class AFDatabaseStateManager
   {
      /// <summary>
      /// Created lazily by the first Add; Find and Clear treat null as holding no entries.
      /// </summary>
      Dictionary<Guid, AFWeakReference<AFDatabaseStateItem>> _items;

      public AFDatabaseStateItem Add(Guid key)
      {
         lock (this)
         {
            if (_items == null)
            {
               _items = new Dictionary<Guid, AFWeakReference<AFDatabaseStateItem>>();
            }

            AFDatabaseStateItem item = null;

            AFWeakReference<AFDatabaseStateItem> refExisting = null;

            if (_items.TryGetValue(key, out refExisting))
            {
               item = AFWeakReference<AFDatabaseStateItem>.GetTarget(refExisting, false);
            }

            // A missing key or a reference with no target leaves item null, so a new item replaces
            // the stale entry.
            if (item == null)
            {
               item = new AFDatabaseStateItem(key);

               _items[key] = new AFWeakReference<AFDatabaseStateItem>(item, false);
            }

            return item;
         }
      }

      public AFDatabaseStateItem Find(Guid key)
      {
         if (_items == null)
         {
            return AFDatabaseStateItem.Empty;
         }

         lock (this)
         {
            AFWeakReference<AFDatabaseStateItem> refItem = null;

            if (!_items.TryGetValue(key, out refItem))
            {
               // An unknown key gives the Empty item rather than null.
               return AFDatabaseStateItem.Empty;
            }

            return AFWeakReference<AFDatabaseStateItem>.GetTarget(refItem, false);
         }
      }

      public void Clear()
      {
         if (_items != null)
         {
            lock (this)
            {
               foreach (AFWeakReference<AFDatabaseStateItem> wr in _items.Values)
               {
                  AFDatabaseStateItem item = AFWeakReference<AFDatabaseStateItem>.GetTarget(wr, false);

                  if (item != null)
                  {
                     // Items still held elsewhere are flagged before the map drops them.
                     item.IsDisconnected = true;
                  }
               }

               _items.Clear();
            }
         }
      }
   }

}
