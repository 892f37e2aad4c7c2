using System;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    public partial class AFTreeView : TreeView
    {
        /// <summary>
        /// Finds the node of an object at any depth below <paramref name="startingNode"/> (the
        /// whole tree when null), loading branches on the way.
        /// </summary>
        internal AFTreeNode FindNode(object afobject, AFTreeNode startingNode)
        {
            return FindNode(afobject, startingNode, null, null, false);
        }
    }
}
