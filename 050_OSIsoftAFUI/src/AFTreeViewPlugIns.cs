/*
 * Defines the node that groups a PI system's plug-in lists, and the node for one such list. The
 * grouping node starts with a placeholder child. When loaded, it creates four plug-in list nodes
 * from its collection's PISystem. Each list node takes its caption from its own Identity and gets
 * no children from this class.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using System.ComponentModel;
using OSIsoft.AF.Time;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Tree node grouping the plug-in lists of a PI system. The caption comes from the PlugInsCollection
    /// identity that the collection reports.
    /// </summary>
    internal class AFTreeNodePlugInsCollection : AFTreeNode
    {
        internal AFTreeNodePlugInsCollection(AFTreeView treeview, TreeNode parentNode, AFPlugInsCollection afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            System.String name = AFHelper.GetIdentityString(AFIdentity.PlugInsCollection);
            this.Text = name;

            // Add dummy node
            this.Nodes.Add(new DummyNode());            
            
            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        internal AFPlugInsCollection PlugInsCollection
        {
            get { return mAFObject as AFPlugInsCollection; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.String AFPath
        {
            get
            {
                // Returns the parent's path unchanged, or the view's AFRootPath for a root node,
                // so this grouping node adds no segment. With neither a parent nor a view, the
                // result is empty.
                String path = String.Empty;
                if (this.Parent != null)
                {
                    if (this.Parent is AFTreeNode)
                        path = ((AFTreeNode)this.Parent).AFPath;
                    else
                        path = this.Parent.FullPath;
                }
                else if (this.AFTreeView != null)
                    path = this.AFTreeView.AFRootPath;
                
                return path;
            }
        }

        /// <summary>
        /// The four lists are created in a fixed order: analysis rules, data references, delivery
        /// channels, then time rules. Nothing is created when the collection or its PISystem is
        /// null.
        /// </summary>
        protected override void InternalLoad()
        {
            AFPlugInsCollection plugInsCollection = this.PlugInsCollection;
            if (plugInsCollection != null && plugInsCollection.PISystem != null)
            {
                this.AFTreeView.CreatePlugIns(this, plugInsCollection.PISystem.AnalysisRulePlugIns);
                this.AFTreeView.CreatePlugIns(this, plugInsCollection.PISystem.DataReferencePlugIns);
                this.AFTreeView.CreatePlugIns(this, plugInsCollection.PISystem.DeliveryChannelPlugIns);
                this.AFTreeView.CreatePlugIns(this, plugInsCollection.PISystem.TimeRulePlugIns);
            }
        }
    }

    internal class AFTreeNodePlugIns : AFTreeNode
    {
        /// <summary>
        /// No placeholder child is added here and InternalLoad is empty, so this class gives a
        /// plug-in list node no children.
        /// </summary>
        internal AFTreeNodePlugIns(AFTreeView treeview, TreeNode parentNode, AFPlugIns afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            // The caption comes from the node's own Identity rather than a fixed identity, so each
            // of the four lists can carry its own text.
            this.Text = AFHelper.GetIdentityString(this.Identity);

            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        internal AFPlugIns PlugIns
        {
            get { return mAFObject as AFPlugIns; }
        }

        protected override void InternalLoad()
        {
        }
    }
}
