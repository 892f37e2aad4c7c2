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
    /// Tree node of a folder of saved searches; its children are the searches.
    /// </summary>
    internal class AFTreeNodeBaseSearchCollection : AFTreeNode
    {
        internal AFTreeNodeBaseSearchCollection(AFTreeView treeview, TreeNode parentNode, AFBaseSearches afobject, bool addToTree)
            : base(treeview, parentNode, afobject, null, null)
        {
            Text = afobject == null ? string.Empty : afobject.Name;
            Nodes.Add(new DummyNode());
            if (addToTree)
            {
                TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
                if (nodes != null)
                    nodes.Add(this);
            }
            if (afobject != null)
                afobject.Updated += BaseSearches_Updated;
        }

        /// <summary>A search saved into (or taken out of) the folder: the folder's nodes are loaded again.</summary>
        private void BaseSearches_Updated(object sender, AFBaseSearches.UpdatedEventArgs e)
        {
            if (AFTreeView != null)
                AFTreeView.AddRefreshNode(this);
        }

        protected override void InternalClear()
        {
            if (BaseSearches != null)
                BaseSearches.Updated -= BaseSearches_Updated;
            base.InternalClear();
        }

        internal AFBaseSearches BaseSearches
        {
            get { return mAFObject as AFBaseSearches; }
        }

        /// <summary>The database of the saved searches.</summary>
        internal AFDatabase Database
        {
            get { return BaseSearches != null ? BaseSearches.Database : null; }
        }

        /// <summary>The kind of searches the folder holds (e.g. the event frame searches).</summary>
        internal AFIdentity CollectionIdentity
        {
            get { return BaseSearches != null ? BaseSearches.Identity : AFIdentity.Unknown; }
        }

        protected override void InternalLoad()
        {
            if (BaseSearches != null)
                foreach (object search in BaseSearches)
                    AFTreeView.Create(this, search);
        }
    }
}
