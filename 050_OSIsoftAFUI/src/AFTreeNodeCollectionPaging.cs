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
    /// Tree node that pages a long collection backward or forward when it is chosen.
    /// </summary>
    internal class AFTreeNodeCollectionPaging : AFTreeNode
    {
        internal AFTreeNodeCollectionPaging(AFTreeView treeview, TreeNode parentNode, CollectionPagingNode afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            Text = afobject == null ? string.Empty : AFHelper.GetName(afobject);
            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        internal CollectionPagingNode PagingNode
        {
            get { return mAFObject as CollectionPagingNode; }
        }

        /// <summary>True for the node before the page (shows the previous page), false for the one after.</summary>
        internal bool DirectionPrevious
        {
            get { return PagingNode != null && PagingNode.DirectionPrevious; }
        }

        /// <summary>
        /// Shows another page of the parent's children: with <paramref name="movePage"/> the page
        /// before (or after) the shown one, otherwise the shown page again (after the page size
        /// changed).
        /// </summary>
        internal void PerformPaging(bool movePage)
        {
            AFTreeNode parent = Parent as AFTreeNode;
            if (parent == null)
            {
                return;
            }
            if (movePage)
            {
                parent.ShowNewPage(DirectionPrevious);
                return;
            }
            IAFList pageList = parent.GetPageList();
            int count = pageList != null ? pageList.Count : 0;
            parent.StartingDisplayIndex = AdjustStartingIndex(parent.StartingDisplayIndex, count, UserSettings.MaximumTreeBranchPageSize);
            parent.DisplayPage();
        }

        /// <summary>Asks the user for the page of the parent's children to show.</summary>
        internal void PerformSelectPage()
        {
            AFTreeNode parent = Parent as AFTreeNode;
            if (parent != null)
            {
                parent.SelectPage();
            }
        }

        protected override void InternalLoad()
        {
            // A paging node has no children.
        }
    }
}
