/*
 * A tree node for a saved case search that has no children. Unlike the object nodes, it sets its
 * own text from AFHelper.GetName, or leaves the text empty for a null search. It also adds itself
 * to the collection AFTreeNode.GetNodes returns for the tree or the parent node.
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
    /// Tree node of a saved case search; its results are shown in the list.
    /// </summary>
    internal class AFTreeNodeCaseSearch : AFTreeNode
    {
        internal AFTreeNodeCaseSearch(AFTreeView treeview, TreeNode parentNode, AFCaseSearch afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            Text = afobject == null ? string.Empty : AFHelper.GetName(afobject);
            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            // When no collection is found, the node is created but not placed in the tree.
            if (nodes != null)
                nodes.Add(this);
        }

        internal AFCaseSearch CaseSearch
        {
            get { return mAFObject as AFCaseSearch; }
        }

        protected override void InternalLoad()
        {
        }
    }
}
