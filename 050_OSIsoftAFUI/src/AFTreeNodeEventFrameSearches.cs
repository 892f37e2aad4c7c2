/*
 * Defines the tree node for an event-frame-searches collection, built the same way as the
 * element-searches node. Its caption comes from the EventFrameSearch identity string, it gets one
 * placeholder child so it is drawn as expandable, and it inserts itself into the parent's node
 * collection from GetNodes. AFPath returns the WinForms FullPath, and InternalLoad adds nothing.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using System.ComponentModel;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI
{
    internal class AFTreeNodeEventFrameSearches : AFTreeNode
    {
        internal AFTreeNodeEventFrameSearches(AFTreeView treeview, TreeNode parentNode, AFEventFrameSearches afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            this.Text = AFHelper.GetIdentityString(AFIdentity.EventFrameSearch);

            // Add dummy node
            this.Nodes.Add(new DummyNode());

            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.String AFPath
        {
            get
            {
                // FullPath joins the displayed captions of this node and its ancestors, so the
                // identity string set in the constructor is the last segment.
                return FullPath;
            }
        }

        internal AFEventFrameSearches EventFrameSearches
        {
            get { return mAFObject as AFEventFrameSearches; }
        }

        protected override void InternalLoad()
        {
        }
    }
}
