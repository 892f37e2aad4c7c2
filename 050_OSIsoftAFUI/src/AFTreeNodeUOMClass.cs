/*
 * Shows a unit-of-measure class as an expandable node. On first expansion the tree view builds one
 * child from the class's unit list, and a null class loads nothing.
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
    /// Tree node of a unit-of-measure class; its children are its units.
    /// </summary>
    internal class AFTreeNodeUOMClass : AFTreeNodeAFObject
    {
        internal AFTreeNodeUOMClass(AFTreeView treeview, TreeNode parentNode, UOMClass afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
            // Placeholder child lets the class be expanded before its units are loaded.
            Nodes.Add(new DummyNode());
        }

        internal UOMClass UOMClass
        {
            get { return mAFObject as UOMClass; }
        }

        protected override void InternalLoad()
        {
            if (UOMClass != null)
                AFTreeView.Create(this, UOMClass.UOMs);
        }
    }
}
