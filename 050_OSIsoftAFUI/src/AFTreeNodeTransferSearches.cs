/*
 * Defines the transfer-searches tree node. Its constructor sets the caption, adds a placeholder
 * child so the node is drawn as expandable, and appends the node to the parent's collection from
 * GetNodes, skipping that step when GetNodes returns null. AFPath is the WinForms FullPath, and
 * InternalLoad adds no children.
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
    /// <summary>
    /// Tree node for transfer searches, captioned with the TransferSearches identity.
    /// </summary>
    internal class AFTreeNodeTransferSearches : AFTreeNode
    {
        internal AFTreeNodeTransferSearches(AFTreeView treeview, TreeNode parentNode, AFTransferSearches afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            this.Text = AFHelper.GetIdentityString(AFIdentity.TransferSearches);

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
                return FullPath;
            }
        }

        internal AFTransferSearches TransferSearches
        {
            // Returns null if the wrapped object is not an AFTransferSearches.
            get { return mAFObject as AFTransferSearches; }
        }

        /// <summary>
        /// Left empty, so expanding this node creates no children from here.
        /// </summary>
        protected override void InternalLoad()
        {
        }
    }
}
