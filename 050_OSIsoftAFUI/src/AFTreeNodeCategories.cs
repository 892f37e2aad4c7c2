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
    /// Tree node of the categories of one kind.
    /// </summary>
    internal class AFTreeNodeCategories : AFTreeNodeCollection
    {
        internal AFTreeNodeCategories(AFTreeView treeview, TreeNode parentNode, AFCategories afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
            // The tree makes no node for a category (AFTreeView.Create): the categories are listed in the viewer, and
            // the node has nothing to expand.
            IsLoaded = true;
            Nodes.Clear();
        }
    }
}
