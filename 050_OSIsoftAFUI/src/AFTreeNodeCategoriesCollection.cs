/*
 * Shows a categories collection as an expandable tree node whose children, built on first
 * expansion, are one node per categories list in the collection. The constructor sets the label
 * and attaches the node to its parent itself.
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
    /// Tree node of the categories of all kinds; its children are one node per kind.
    /// </summary>
    internal class AFTreeNodeCategoriesCollection : AFTreeNode
    {
        internal AFTreeNodeCategoriesCollection(AFTreeView treeview, TreeNode parentNode, AFCategoriesCollection afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            Text = afobject == null ? string.Empty : AFHelper.GetIdentityString(AFIdentity.CategoriesCollection);
            // The placeholder child shows an expand sign until InternalLoad builds the real
            // children.
            Nodes.Add(new DummyNode());
            // GetNodes supplies the collection this node joins; a null result leaves the node
            // detached.
            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        internal AFCategoriesCollection CategoriesCollection
        {
            get { return mAFObject as AFCategoriesCollection; }
        }

        protected override void InternalLoad()
        {
            // A null collection loads nothing, so the node ends up with no children.
            if (CategoriesCollection != null)
                foreach (AFCategories categories in CategoriesCollection)
                    AFTreeView.Create(this, categories);
        }
    }
}
