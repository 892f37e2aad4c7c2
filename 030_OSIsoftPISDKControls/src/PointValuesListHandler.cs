using System;
using System.Collections;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
  internal class PointValuesListHandler
  {
    /// <summary>
    /// Entry 0 is always 1; each later entry is the combined index where an appended result set
    /// starts, so entries are expected in ascending order.
    /// </summary>
    ArrayList startIndices;

    public PointValuesListHandler()
    {
      this.startIndices = new ArrayList();
      this.startIndices.Add(1);
    }

    public int AddIndex(int idx)
    {
      this.startIndices.Add(idx);

      // The count includes the leading 1, so the first AddIndex returns 2.
      return this.startIndices.Count;
    }

    /// <summary>
    /// Returns the set number and, through listIndex, the 1-based position inside that set. With
    /// starts [1, 11, 21], 15 gives set 1, position 5; 25 gives set 2, position 5.
    /// </summary>
    public int GetIndicesForItem(int combinedIndex, out int listIndex)
    {
      listIndex = combinedIndex;

      // at the beginning or after a clear of the data
      if (startIndices.Count <= 1 || (int)startIndices[1] > combinedIndex)
      {
        // Before the second set starts, the combined index is already the position in set 0,
        // because set 0 starts at 1.
        return 0;
      }

      // index 0 contains just "1"
      listIndex = 1;
      int i = 1;
      for (; i < startIndices.Count; i++)
      {
        int start = (int)startIndices[i];

        // first of new new set
        if (combinedIndex == start)
        {
          listIndex = 1;
          break;
        }

        // found it
        if (combinedIndex < start)
        {
          // The index lies inside the previous set, so the position counts from that set's start
          // and the set number steps back one.
          listIndex = combinedIndex - (int)startIndices[i - 1] + 1;
          i--;
          break;
        }

        // last one
        if (i >= startIndices.Count - 1)
        {
          listIndex = combinedIndex - (int)startIndices[i] + 1;
          break;
        }
      }

      return i;
    }
  }

  #region TagSearchStatusChangedArgs
  /// <summary>
  /// Provides the current tag search status so that the status can be updated
  /// by another class or thread.
  /// </summary>
  public sealed class TagSearchStatusChangedArgs
  {
    TagSearchCurrentStatus status;

    /// <summary>
    /// Supports proper EventHandler mechanism.
    /// </summary>
    /// <param name="searchStatus">the current search status for the event</param>
    public TagSearchStatusChangedArgs(TagSearchCurrentStatus searchStatus)
    {
      status = searchStatus;
    }

    /// <summary>
    /// Get / set the current status of the search.
    /// </summary>
    public TagSearchCurrentStatus SearchStatus
    {
      get { return this.status; }
      set { this.status = value; }
    }
  }
  
  #endregion
}
