/*
 * A tree node for an AFCase of an analysis, built by the base class with no filter. It never adds
 * a placeholder or loads anything, so it stays a leaf.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Tree node of a case of an analysis.
    /// </summary>
    internal class AFTreeNodeCase : AFTreeNodeAFObject
    {
        internal AFTreeNodeCase(AFTreeView treeview, TreeNode parentNode, AFCase afobject, object afcontext)
            : base(treeview, parentNode, afobject, afcontext, null, true)
        {
        }

        internal AFCase Case
        {
            get { return mAFObject as AFCase; }
        }

        protected override void InternalLoad()
        {
        }
    }
}
