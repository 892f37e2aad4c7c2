/*
 * Tree node for a list of event frames, kept with the context object it belongs to; showing the
 * members is left to the collection base class.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Tree node of a list of event frames.
    /// </summary>
    internal class AFTreeNodeEventFrames : AFTreeNodeCollection
    {
        internal AFTreeNodeEventFrames(AFTreeView treeview, TreeNode parentNode, AFNamedCollectionList<AFEventFrame> afobject, object afcontext)
            : base(treeview, parentNode, afobject, afcontext, null, true)
        {
        }
    }
}
