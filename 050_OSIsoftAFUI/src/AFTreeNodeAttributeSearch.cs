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
    /// Tree node of a saved attribute search; its results are shown in the list, not as children.
    /// </summary>
    internal class AFTreeNodeAttributeSearch : AFTreeNode
    {
        internal AFTreeNodeAttributeSearch(AFTreeView treeview, TreeNode parentNode, AFAttributeSearch afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            Text = afobject == null ? string.Empty : AFHelper.GetName(afobject);
            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        internal AFAttributeSearch AttributeSearch
        {
            get { return mAFObject as AFAttributeSearch; }
        }

        protected override void InternalLoad()
        {
        }
    }
}
