/*
 * A leaf tree node for a unit of measure, kept with the context it was shown under. It has no
 * placeholder child and an empty InternalLoad, so it never expands.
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
    /// Tree node of a unit of measure.
    /// </summary>
    internal class AFTreeNodeUOM : AFTreeNodeAFObject
    {
        internal AFTreeNodeUOM(AFTreeView treeview, TreeNode parentNode, UOM afobject, object afcontext)
            : base(treeview, parentNode, afobject, afcontext, null, true)
        {
        }

        internal UOM UOM
        {
            get { return mAFObject as UOM; }
        }

        protected override void InternalLoad()
        {
        }
    }
}
