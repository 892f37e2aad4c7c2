using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.AFExplorer
{
  /// <summary>
  /// The host control that holds the navigator buttons (the explorer's browser spine). The navigator
  /// plug-ins place their buttons through it, ordered by MergeIndex.
  /// </summary>
  public interface NavigatorParent
  {
    /// <summary>Gets the navigator buttons in their order.</summary>
    List<ToolStripItem> ToolStripItems { get; }

    /// <summary>Appends a navigator button.</summary>
    void Add(ToolStripItem item);

    /// <summary>Inserts a navigator button at the index.</summary>
    void Insert(int index, ToolStripItem item);

    /// <summary>Removes a navigator button.</summary>
    void Remove(ToolStripItem item);

    /// <summary>Removes the navigator button at the index.</summary>
    void RemoveAt(int index);
  }
}
