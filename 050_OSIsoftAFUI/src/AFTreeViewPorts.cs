/*
 * Defines a collection node for ports and a leaf node for a single port. Both pass their context
 * and filter through to their bases.
 */
namespace OSIsoft.AF.UI
{
    using System;
    using System.Windows.Forms;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Modeling;

    internal class AFTreeNodePorts : AFTreeNodeCollection
    {                       
        internal AFTreeNodePorts(AFTreeView treeview, TreeNode parentNode, AFPorts afobject, object afcontext, object affilter)
            : base(treeview, parentNode, afobject, afcontext, affilter, true)
        {                        
        }

        internal AFPorts Ports
        {
            get { return mAFObject as AFPorts; }
        }

        protected override void InternalLoad()
        {
            // Sorting happens before base.InternalLoad, so the port children are built from the
            // sorted collection. A null Ports skips the sort but still runs the base load.
            if (this.Ports != null)
                this.Ports.Sort();

            base.InternalLoad();
        }
    }

    internal class AFTreeNodePort : AFTreeNodeAFObject
    {
        internal AFTreeNodePort(AFTreeView treeview, TreeNode parentNode, AFPort afobject, object context, object filter)
            : base(treeview, parentNode, afobject, context, filter, true)
        {
        }

        internal AFPort Port
        {
            get { return mAFObject as AFPort; }
        }

        /// <summary>
        /// Empty: a port node creates no children.
        /// </summary>
        protected override void InternalLoad()
        {
        }
    }
}
