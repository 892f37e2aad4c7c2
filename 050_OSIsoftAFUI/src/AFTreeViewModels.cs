/*
 * Defines two tree nodes for modeling: a collection node for a list of models and a node for one
 * model. The model node extends the element node. It adds layer nodes when the view's ShowLayers
 * is set, and then lets the element loading run.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Search;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.UI
{
    internal class AFTreeNodeModels : AFTreeNodeCollection
    {
        internal AFTreeNodeModels(AFTreeView treeview, TreeNode parentNode, AFNamedCollection<AFModel> afobject, object afcontext, object affilter, System.String name)
            : base(treeview, parentNode, afobject, afcontext, null, false)
        {
            // A null or empty name keeps whatever caption the base constructor set.
            if (!String.IsNullOrEmpty(name))
                Text = name;

            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        internal AFNamedCollection<AFModel> Models
        {
            get { return mAFObject as AFNamedCollection<AFModel>; }
        }
    }

    internal class AFTreeNodeModel : AFTreeNodeElement
    {
        /// <summary>
        /// When no context is given, the model itself becomes the context passed to the element
        /// base.
        /// </summary>
        internal AFTreeNodeModel(AFTreeView treeview, TreeNode parentNode, AFModel afobject, object afcontext, object affilter)
            : base(treeview, parentNode, afobject, (afcontext == null) ? afobject : afcontext, affilter)
        {
            // Add dummy node
            this.Nodes.Add(new DummyNode());
        }

        internal AFModel Model
        {
            get { return mAFObject as AFModel; }
        }

        protected override void InternalLoad()
        {
            // Layers are created before base.InternalLoad runs, so they are requested ahead of the
            // element children. A null Model loads nothing at all.
            AFModel model = this.Model;
            if (model != null)
            {
                // Add Layers
                if (this.AFTreeView.ShowLayers)
                    this.AFTreeView.CreateLayers(this, model.Layers);

                base.InternalLoad();
            }
        }
    }
}
