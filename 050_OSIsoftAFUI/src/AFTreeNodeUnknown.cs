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
    /// Tree node of an object the tree has no node of its own for; it shows the object text.
    /// </summary>
    internal class AFTreeNodeUnknown : AFTreeNode
    {
        internal AFTreeNodeUnknown(AFTreeView treeview, TreeNode parentNode, object afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            Text = afobject == null ? string.Empty : AFHelper.GetName(afobject);
            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        protected override void InternalLoad()
        {
        }
    }
}
