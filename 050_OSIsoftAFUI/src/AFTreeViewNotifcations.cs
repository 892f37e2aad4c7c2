/*
 * Defines the tree nodes for notifications and their parts. There are collection nodes for
 * notifications, contacts, contact templates and contents, and leaf nodes for a single contact,
 * contact template or content. All of them pass null context and filter to their bases. The
 * notification node is the only one here that adds its own placeholder child and inserts itself
 * into the parent's collection. On load it creates the contacts node and, when the notification's
 * analysis targets an AF object, a node for that target.
 */
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.UI
{
    internal class AFTreeNodeNotifications : AFTreeNodeCollection
    {
        /// <summary>
        /// The two constructors let the same node wrap either the notifications collection or a
        /// named list of notifications, and both forward to the base identically.
        /// </summary>
        internal AFTreeNodeNotifications(AFTreeView treeview, TreeNode parentNode, AFNotifications afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
        }

        internal AFTreeNodeNotifications(AFTreeView treeview, TreeNode parentNode, AFNamedCollectionList<AFNotification> afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
        }

        /// <summary>
        /// Typed as IAFList so that it serves both constructor inputs. It yields null if the
        /// wrapped object is not an IAFList.
        /// </summary>
        internal IAFList Notifications
        {
            get { return mAFObject as IAFList; }
        }
    }

    internal class AFTreeNodeNotification : AFTreeNodeAFObject
    {
        /// <summary>
        /// Unlike the collection and leaf nodes in this file, this constructor passes false as the
        /// last base argument and attaches the node itself through GetNodes.
        /// </summary>
        internal AFTreeNodeNotification(AFTreeView treeview, TreeNode parentNode, AFNotification afobject)
            : base(treeview, parentNode, afobject, null, null, false)
        {
            // Add dummy node
            this.Nodes.Add(new DummyNode());

            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        internal AFNotification Notification
        {
            get { return mAFObject as AFNotification; }
        }

        /// <summary>
        /// Creates the contacts child first, then a child for the analysis target. The target step
        /// is skipped when there is no analysis or when its Target is not an AFObject, which
        /// includes a null Target.
        /// </summary>
        protected override void InternalLoad()
        {
            this.AFTreeView.Create(this, this.Notification.NotificationContacts);
            if (this.Notification.Analysis != null && this.Notification.Analysis.Target is AFObject)
                this.AFTreeView.Create(this, this.Notification.Analysis.Target);
        }
    }

    internal class AFTreeNodeNotificationContacts : AFTreeNodeCollection
    {
        internal AFTreeNodeNotificationContacts(AFTreeView treeview, TreeNode parentNode, AFNotificationContacts afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
        }

        internal AFNotificationContacts NotificationContacts
        {
            get { return mAFObject as AFNotificationContacts; }
        }
    }

    internal class AFTreeNodeNotificationContact : AFTreeNodeAFObject
    {
        internal AFTreeNodeNotificationContact(AFTreeView treeview, TreeNode parentNode, AFNotificationContact afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
        }

        internal AFNotificationContact NotificationContact
        {
            get { return mAFObject as AFNotificationContact; }
        }

        /// <summary>
        /// Empty, so a contact node creates no children of its own.
        /// </summary>
        protected override void InternalLoad()
        {
        }
    }
    
    internal class AFTreeNodeNotificationContactTemplates : AFTreeNodeCollection
    {
        internal AFTreeNodeNotificationContactTemplates(AFTreeView treeview, TreeNode parentNode, AFNotificationContactTemplates afobject)
            : base(treeview, parentNode, afobject, null, null, true)              
        {               
        }

        internal AFNotificationContactTemplates NotificationContactTemplates
        {
            get { return mAFObject as AFNotificationContactTemplates; }
        }
    }

    internal class AFTreeNodeNotificationContactTemplate : AFTreeNodeAFObject
    {
        internal AFTreeNodeNotificationContactTemplate(AFTreeView treeview, TreeNode parentNode, AFNotificationContactTemplate afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
        }

        internal AFNotificationContactTemplate NotificationContactTemplate
        {
            get { return mAFObject as AFNotificationContactTemplate; }
        }

        /// <summary>
        /// Empty: a contact template node creates no children.
        /// </summary>
        protected override void InternalLoad()
        {
        }
    }

    internal class AFTreeNodeNotificationContents : AFTreeNodeCollection
    {
        internal AFTreeNodeNotificationContents(AFTreeView treeview, TreeNode parentNode, AFNotificationContents afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
        }

        internal AFNotificationContents NotificationContents
        {
            get { return mAFObject as AFNotificationContents; }
        }
    }

    internal class AFTreeNodeNotificationContent : AFTreeNodeAFObject
    {
        internal AFTreeNodeNotificationContent(AFTreeView treeview, TreeNode parentNode, AFNotificationContent afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
        }

        internal AFNotificationContent NotificationContent
        {
            get { return mAFObject as AFNotificationContent; }
        }

        /// <summary>
        /// Empty: a content node creates no children.
        /// </summary>
        protected override void InternalLoad()
        {
        }
    }
}
