/*
 * Carries the AFHistoryItem given to RaiseHistoryAdded to HistoryAdded subscribers. Only this
 * assembly can construct it, and the item is read-only afterwards.
 */
using System;

#pragma warning disable CS1591

namespace OSIsoft.AF.UI.AFExplorer
{
  public class HistoryEventArgs : EventArgs
  {
    private AFHistoryItem historyItem;

    /// <param name="historyItem">The associated history item for this event.</param>
    internal HistoryEventArgs(AFHistoryItem historyItem)
    {
      this.historyItem = historyItem;
    }

    public AFHistoryItem HistoryItem
    {
      get { return this.historyItem; }
    }
  }
}
