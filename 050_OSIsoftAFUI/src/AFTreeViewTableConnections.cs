/*
 * Defines a collection node for table connections and a leaf node for one connection. Loading
 * follows the view's TableOrganization. ByName defers to the base collection load. Every other
 * setting creates one node per valid connection in collection order, with no category folders.
 */
namespace OSIsoft.AF.UI
{
    using System;
    using System.Windows.Forms;
    using OSIsoft.AF.Asset;

    internal class AFTreeNodeTableConnections : AFTreeNodeCollection
    {        
        internal AFTreeNodeTableConnections(AFTreeView treeview, TreeNode parentNode, AFTableConnections afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {                       
        }

        internal AFTableConnections TableConnections
        {
            get { return mAFObject as AFTableConnections; }
        }

        protected override void InternalLoad()
        {
            // This is the same TableOrganization setting that the tables node reads, so both nodes
            // change mode together.
            if (this.AFTreeView.TableOrganization == AFTreeOrganization.ByName)
            {
                base.InternalLoad();
                return;
            }
            
            // Add AF items to the tree
            AFTableConnections afObject = this.TableConnections;
            for (Int32 i = 0; i < afObject.Count; i++)
            {
                AFTableConnection item = afObject[i];
                if (AFValid(item))
                {
                    // Connections failing AFValid get no node.
                    this.AFTreeView.CreateTableConnection(this, item);
                }
            }
        }
    }

    internal class AFTreeNodeTableConnection : AFTreeNodeAFObject
    {        
        internal AFTreeNodeTableConnection(AFTreeView treeview, TreeNode parentNode, AFTableConnection afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {                 
        }

        internal AFTableConnection TableConnection
        {
            get { return mAFObject as AFTableConnection; }
        }

        /// <summary>
        /// Empty: a table connection node creates no children.
        /// </summary>
        protected override void InternalLoad()
        {
        }
    }
}
