/*
 * Shows an event frame, together with the context it was reached through, as an expandable tree
 * node. On first expansion it adds one child through the tree view for each child event frame that
 * AFValid accepts.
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
    /// Tree node of an event frame; its children are its child event frames.
    /// </summary>
    internal class AFTreeNodeEventFrame : AFTreeNodeAFObject
    {
        internal AFTreeNodeEventFrame(AFTreeView treeview, TreeNode parentNode, AFEventFrame afobject, object afcontext)
            : base(treeview, parentNode, afobject, afcontext, null, true)
        {
            // Placeholder so the node can be expanded before its child event frames are read.
            Nodes.Add(new DummyNode());
        }

        internal AFEventFrame EventFrame
        {
            get { return mAFObject as AFEventFrame; }
        }

        protected override void InternalLoad()
        {
            // A null event frame loads nothing.
            if (EventFrame != null)
                foreach (AFEventFrame child in EventFrame.EventFrames)
                    if (AFValid(child))
                        AFTreeView.Create(this, child);
        }
    }
}
