/*
 * Shows a saved element search as an expandable tree node labelled with the search's name. On
 * first expansion it adds one child for each object in the search's results, skipping any entry
 * that IsValidAFObject rejects.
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
    /// Tree node of a saved element search; its children are the elements it found.
    /// </summary>
    internal class AFTreeNodeElementSearch : AFTreeNode
    {
        internal AFTreeNodeElementSearch(AFTreeView treeview, TreeNode parentNode, AFElementSearch afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            Text = afobject == null ? string.Empty : AFHelper.GetName(afobject);
            // Placeholder child keeps the node expandable until the results load.
            Nodes.Add(new DummyNode());
            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        internal AFElementSearch ElementSearch
        {
            get { return mAFObject as AFElementSearch; }
        }

        protected override void InternalLoad()
        {
            // A null search, or a search with no results list, leaves the node with no children.
            IAFList results = ElementSearch != null ? ElementSearch.SearchResults : null;
            if (results != null)
                foreach (object element in results)
                    if (IsValidAFObject(element))
                        AFTreeView.Create(this, element);
        }
    }
}
