/*
 * A tree node for an attribute that fills its children lazily. A DummyNode placeholder makes the
 * node show as expandable before any children exist. InternalLoad builds child attribute nodes
 * through AFTreeView.Create only when the attribute reports children.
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
    /// Tree node of an attribute; its children are its child attributes.
    /// </summary>
    internal class AFTreeNodeAttribute : AFTreeNodeAFObject
    {
        internal AFTreeNodeAttribute(AFTreeView treeview, TreeNode parentNode, AFAttribute afobject, object afcontext, object affilter)
            : base(treeview, parentNode, afobject, afcontext, affilter, true)
        {
            Nodes.Add(new DummyNode());
        }

        internal AFAttribute Attribute
        {
            get { return mAFObject as AFAttribute; }
        }

        protected override void InternalLoad()
        {
            if (Attribute != null && Attribute.HasChildren)
                AFTreeView.Create(this, Attribute.Attributes);
        }
    }
}
