using System;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Tree node for a single transfer; it has no children to load.
    /// </summary>
    internal class AFTreeNodeTransfer : AFTreeNodeAFObject
    {
        /// <summary>
        /// Constructor of a AFTreeNode for an AFTransfer object.
        /// </summary>
        /// <param name="treeview">AFTreeView control</param>
        /// <param name="parentNode">Parent of the AFTreeNode if any; null if there is no parent</param>
        /// <param name="afobject">Object for this node to represent</param>
        internal AFTreeNodeTransfer(AFTreeView treeview, TreeNode parentNode, AFTransfer afobject, object afcontext)
            : base(treeview, parentNode, afobject, afcontext, null, true)
        { }

        internal AFTransfer Transfer
        { get { return mAFObject as AFTransfer; } }

        /// <summary>
        /// A transfer node loads no children, so this has nothing to do.
        /// </summary>
        protected override void InternalLoad()
        {
        }
    }
}
