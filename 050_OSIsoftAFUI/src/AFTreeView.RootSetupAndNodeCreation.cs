using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Timers;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace OSIsoft.AF.UI
{
   public partial class AFTreeView : System.Windows.Forms.TreeView
   {
      public AFTreeView()
      {
         // This is set both before and after InitializeComponent, so designer code that runs in
         // between cannot leave the selection hidden when the tree loses focus.
         HideSelection = false;

         InitializeComponent();

         ShowNodeToolTips = true;

         // force hide selection
         HideSelection = false;

         // Passing this control as the synchronizing object lets event manager callbacks be
         // marshalled onto the thread that owns the tree.
         AFOperations.AFControlEventManager.SetSynchronizingObject(this);

         UserSettings.UpdateMaximumPageSize();

         SetupTreeViewAddIns();

         // Painting in WM_PAINT only with a managed double buffer cuts flicker when many nodes
         // redraw on timer updates.
         SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      }

      private void UpdateExtendedStyles()
      {
         try
         {
            // Despite its name, this accumulates the tree view extended style bits; bit 0x4 is the
            // native double-buffer flag, set only while DoubleBuffered is true.
            int LVS_EX_ENABLETAB = 0;

            if (DoubleBuffered)
            {
               LVS_EX_ENABLETAB |= 0x00000004;
            }
            // When DoubleBuffered is false the value stays zero and no message is sent, so a
            // native double-buffer bit already set is not cleared here.
            if (LVS_EX_ENABLETAB != 0)
            {
               // 0x1100 is the tree view message base, so 0x1100 + 44 is TVM_SETEXTENDEDSTYLE; the
               // wParam of 4 is the mask, so only the double-buffer bit is touched and other
               // extended styles stay as they are.
               OSIsoft.AF.UI.Win32.User32.SendMessage(Handle, 0x1100 + 44, (IntPtr)4, (IntPtr)LVS_EX_ENABLETAB);
            }
         }
         catch (Exception ex)
         {
         }
      }

      private void AddControlManagerEvents()
      {
         try
         {
            // This runs from OnHandleCreated, which fires again each time the handle is recreated,
            // so the handlers are removed first and each change reaches them only once.
            AFOperations.AFControlEventManager.RefreshEvent -= AFControlEventManager_RefreshEvent;
            AFOperations.AFControlEventManager.UpdateTimer.Elapsed -= UpdateTimer_Elapsed;
            AFOperations.AFControlEventManager.ImportEvent -= AFControlEventManager_ImportEvent;
            AFOperations.AFControlEventManager.RefreshEvent += AFControlEventManager_RefreshEvent;
            AFOperations.AFControlEventManager.UpdateTimer.Elapsed += UpdateTimer_Elapsed;
            AFOperations.AFControlEventManager.ImportEvent += AFControlEventManager_ImportEvent;
         }
         catch (Exception ex)
         {
         }
      }

      private void AFControlEventManager_ImportEvent(object sender, EventArgs e)
      {
         try
         {
            RefreshAllTopLevelNodes();
         }
         catch (Exception ex)
         {
         }
      }

      private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
      {
         try
         {
            // The timer comes from the shared manager and is a System.Timers timer, so this call
            // relies on the synchronizing object set in the constructor.
            InvalidateAll();
         }
         catch (Exception ex)
         {
         }
      }

      private void AFControlEventManager_RefreshEvent(object sender, ControlEventManagerEventArgs e)
      {
         try
         {
            // The event manager is shared by every control, so a refresh raised by this tree comes
            // back to it; skipping it keeps the tree from reloading a node it has just changed.
            if (sender == (object)this)
            {
               return;                  // don't capture our own events
            }
            // Only the selected node is refreshed, and only when it shows the object that changed;
            // a change to any other object is not applied here.
            AFTreeNode currentImpl = SelectedNode as AFTreeNode;
            if (currentImpl != null && Object.Equals(currentImpl.AFObject, e.EventObject))
            {
               RefreshNode(currentImpl, false);
            }
         }
         catch (Exception ex)
         {
         }
      }

      protected override void Dispose(bool disposing)
      {
         try
         {
            if (disposing)
            {
               RemoveEventAFTransferSearch();
               RemoveEventAFEventFrameSearch();

               // This goes through the new ImageList setter, which also marks the list as owner
               // set, so CreateDefaultImageList does nothing after disposal.
               ImageList = null;

               if (components != null)
               {
                  components.Dispose();
               }
               // The event manager is shared and holds delegates to this tree, so unhooking here
               // lets a disposed tree be collected and keeps it from handling later events.
               AFOperations.AFControlEventManager.RefreshEvent -= AFControlEventManager_RefreshEvent;
               AFOperations.AFControlEventManager.UpdateTimer.Elapsed -= UpdateTimer_Elapsed;
               AFOperations.AFControlEventManager.ImportEvent -= AFControlEventManager_ImportEvent;

               CloseTreeViewAddIns();
            }
         }
         catch (Exception ex)
         {
         }
         // This stays outside the try so base disposal runs even when an earlier cleanup step
         // throws.
         base.Dispose(disposing);
      }

      [Category("AF")]
      [Bindable(false)]
      [Browsable(true)]
      [DefaultValue("")]
      [Description("The help file name.")]
      public virtual string HelpFile
      {
         set { msHelpFile = value; }
         get { return msHelpFile; }
      }

      [Category("AF")]
      [Bindable(false)]
      [Browsable(true)]
      [DefaultValue("")]
      [Description("The help topic in the help file.")]
      public virtual string HelpTopic
      {
         set { mHelpTopic = value; }
         get { return mHelpTopic; }
      }


      /// <summary>Sets the root of the tree with no context or path.</summary>
      public void SetAFRoot(object root)
      {
         SetAFRoot(root, null, null);
      }

      public void SetAFRoot(object root, object rootcontext, string rootpath)
      {
         // The saved root stack is dropped, so a root set from outside starts a new navigation
         // history.
         if (afrootStack != null)
         {
            afrootStack = null;
         }
         InternalSetAFRoot(root, rootcontext, rootpath);
      }

      internal void AddNewPendingObject(object newObject)
      {
         AFIdentity identity = AFHelper.GetIdentity(newObject);

         // Only transfers and event frames are handled; any other kind of pending object is
         // ignored.
         if (identity == AFIdentity.Transfer)
         {
            AddNewTransfer(newObject as AFTransfer, true);
         }
         else if (identity == AFIdentity.EventFrame)
         {
            AddNewEventFrame(newObject as AFEventFrame, true);
         }
      }

      internal bool AllowNewEventFrameUpdate
      {
         get { return AFOperations.AllowNewEventFrameUpdate; }
         set { AFOperations.AllowNewEventFrameUpdate = value; }
      }

      protected bool ContextMenuStripUpdatedByOwner
      {
         get { return mContextMenuStripUpdatedByOwner; }
         set { mContextMenuStripUpdatedByOwner = value; }
      }

      public override ContextMenuStrip ContextMenuStrip
      {
         get { return base.ContextMenuStrip; }
         set
         {
            // Once the owner sets a menu, even null, SetContextMenuStrip leaves the default menu
            // out for good.
            ContextMenuStripUpdatedByOwner = true;
            base.ContextMenuStrip = value;
         }
      }

      protected bool ImageListUpdatedByOwner
      {
         get { return mImageListUpdatedByOwner; }
         set { mImageListUpdatedByOwner = value; }
      }

      new public ImageList ImageList
      {
         get { return base.ImageList; }
         set
         {
            // The flag is set on the owner's path only; CreateDefaultImageList writes
            // base.ImageList directly, so the default list never counts as the owner's and can be
            // swapped later.
            ImageListUpdatedByOwner = true;
            base.ImageList = value;
         }
      }

      /// <summary>
      /// Handles all events in the event buffer for the events we previously blocked.
      /// </summary>
      public void BleedOffPendingEvents()
      {
         // Pending events are handled as soon as this is called, rather than waiting for the next
         // post-process pass.
         HandlePostProcessEvent();
      }

      protected void SetContextMenuStrip()
      {
         // The default menu is attached only outside the designer and only when the owner has not
         // supplied or cleared one.
         if (!DesignMode && !ContextMenuStripUpdatedByOwner && ContextMenuStrip == null)
         {
            afmenu.BeforeOpening += OnMenuBeforeOpening;
            afmenu.Opening += OnMenuOpening;
            afmenu.MenuItemClicked += OnMenuItemClicked;

            // Setting base.ContextMenuStrip here skips the override, so the default menu is not
            // counted as one the owner set.
            base.ContextMenuStrip = (System.Windows.Forms.ContextMenuStrip)afmenu;
         }
      }

      protected override void OnHandleCreated(EventArgs e)
      {
         base.OnHandleCreated(e);

         try
         {
            if (!DesignMode)
            {
               AddControlManagerEvents();

               CreateDefaultImageList();

               SetContextMenuStrip();

               InitializeTreeViewAddIns();

               // This sends a message to Handle, so it belongs here, after the native window
               // exists, rather than in the constructor.
               UpdateExtendedStyles();
            }
         }
         catch (Exception ex)
         {
         }
      }

      internal void CreateDefaultImageList()
      {
         // The default is only filled in when the owner has not set a list, so an owner's list is
         // never replaced.
         if (!DesignMode && !ImageListUpdatedByOwner && ImageList == null)
         {
            // With state shown in the image, the 20-pixel list is used, presumably to leave room
            // for the state glyph; otherwise the 16-pixel list is used.
            if (ShowStateInImage)
            {
               base.ImageList = AFImageList.ImageListAFObject20;
            }
            else
            {
               base.ImageList = AFImageList.ImageListAFObject16;
            }
         }
      }

      /// <summary>
      /// Creates a new AFElementTemplateNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFElementTemplate presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateElementTemplate(TreeNode parentNode, AFElementTemplate afobject)
      {
         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
         object parentFilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
         return new AFTreeNodeElementTemplate(this, parentNode, afobject, parentContext, parentFilter);
      }

      /// <summary>
      /// Creates a new AFEnumerationSetsNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFEnumerationSets presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateEnumerationSets(TreeNode parentNode, AFEnumerationSets afobject)
      {
         return new AFTreeNodeEnumerationSets(this, parentNode, afobject);
      }
      /// <summary>
      /// Creates a new AFEnumerationSetNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFEnumerationSet presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateEnumerationSet(TreeNode parentNode, AFEnumerationSet afobject)
      {
         return new AFTreeNodeEnumerationSet(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFLayersNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFLayers presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateLayers(TreeNode parentNode, AFLayers afobject)
      {
         return new AFTreeNodeLayers(this, parentNode, afobject);
      }
      /// <summary>
      /// Creates a new AFLayerNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFLayer presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateLayer(TreeNode parentNode, AFLayer afobject)
      {
         return new AFTreeNodeLayer(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFModelNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFModel presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateModel(TreeNode parentNode, AFModel afobject)
      {
         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
         object parentFilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
         return new AFTreeNodeModel(this, parentNode, afobject, parentContext, parentFilter);
      }

      /// <summary>
      /// Creates a new AFNotificationNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFNotification presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateNotificationTemplate(TreeNode parentNode, AFNotificationTemplate afobject)
      {
         // No node, at this point only used by the template type
         return null;
      }

      /// <summary>
      /// Creates a new AFNotificationsNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFNotifications presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateNotifications(TreeNode parentNode, AFNotifications afobject)
      {
         return new AFTreeNodeNotifications(this, parentNode, afobject);
      }

      internal AFTreeNode CreateNotifications(TreeNode parentNode, AFNamedCollectionList<AFNotification> afobject)
      {
         return new AFTreeNodeNotifications(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFNotificationsNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFNotifications presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateNotification(TreeNode parentNode, AFNotification afobject)
      {
         return new AFTreeNodeNotification(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFNotificationsNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFNotifications presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateNotificationContacts(TreeNode parentNode, AFNotificationContacts afobject)
      {
         return new AFTreeNodeNotificationContacts(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFNotificationNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFNotificationNode presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateNotificationContact(TreeNode parentNode, AFNotificationContact afobject)
      {
         return new AFTreeNodeNotificationContact(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFNotificationContactTemplatesNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFNotificationContactTemplates collection presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateNotificationContactTemplates(TreeNode parentNode, AFNotificationContactTemplates afobject)
      {
         return new AFTreeNodeNotificationContactTemplates(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFNotificationContactTemplateNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFNotificationContactTemplate object presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateNotificationContactTemplate(TreeNode parentNode, AFNotificationContactTemplate afobject)
      {
         return new AFTreeNodeNotificationContactTemplate(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFNotificationContentsNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFNotificationContents collection presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateNotificationContents(TreeNode parentNode, AFNotificationContents afobject)
      {
         return new AFTreeNodeNotificationContents(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFNotificationContentNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFNotificationContent object presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateNotificationContent(TreeNode parentNode, AFNotificationContent afobject)
      {
         return new AFTreeNodeNotificationContent(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFPlugInsCollectionNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The PISystem presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreatePlugInCollection(TreeNode parentNode, PISystem afobject)
      {
         return CreatePlugInCollection(parentNode, new AFPlugInsCollection(afobject));
      }

      /// <summary>
      /// Creates a new AFPlugInsCollectionNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFPlugInsCollection presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreatePlugInCollection(TreeNode parentNode, AFPlugInsCollection afobject)
      {
         return new AFTreeNodePlugInsCollection(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFPlugInNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFPlugIn presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreatePlugIns(TreeNode parentNode, AFPlugIns afobject)
      {
         return new AFTreeNodePlugIns(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFPortsNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFPorts presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreatePorts(TreeNode parentNode, AFPorts afobject)
      {
         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
         object parentFilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
         return new AFTreeNodePorts(this, parentNode, afobject, parentContext, parentFilter);
      }

      /// <summary>
      /// Creates a new AFPortNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFPort presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreatePort(TreeNode parentNode, AFPort afobject)
      {
         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
         object parentFilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
         return new AFTreeNodePort(this, parentNode, afobject, parentContext, parentFilter);
      }

      /// <summary>
      /// Creates a new AFReferenceTypeNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFReferenceType presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateReferenceType(TreeNode parentNode, AFReferenceType afobject)
      {
         return new AFTreeNodeReferenceType(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFReferenceTypesNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFReferenceTypes presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateReferenceTypes(TreeNode parentNode, AFReferenceTypes afobject)
      {
         return new AFTreeNodeReferenceTypes(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFTablesNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFTables presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateTables(TreeNode parentNode, AFTables afobject)
      {
         return new AFTreeNodeTables(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFTableNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFTable presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateTable(TreeNode parentNode, AFTable afobject)
      {
         return new AFTreeNodeTable(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFTableConnectionsNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFTableConnections presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateTableConnections(TreeNode parentNode, AFTableConnections afobject)
      {
         if (afobject == null)
         {
            return null;
         }

         // A null result means no node: connection nodes appear only on systems at 2.6.0 or later
         // that also support external table values.
         if (!AFHelper.PISystemVersionIsMinimum(afobject.PISystem, new Version(2, 6, 0)))
         {
            return null;
         }
         if (!AFHelper.SupportsFeature(afobject.PISystem, PISystemFeatures.ExternalTableValues))
         {
            return null;
         }

         return new AFTreeNodeTableConnections(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFTableConnectionNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFTableConnection presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateTableConnection(TreeNode parentNode, AFTableConnection afobject)
      {
         // The cast to AFObject forces a reference comparison with null and avoids any equality
         // operator on AFTableConnection.
         if ((AFObject)afobject == null)
         {
            return null;
         }

         if (!AFHelper.PISystemVersionIsMinimum(((AFObject)afobject).PISystem, new Version(2, 6, 0)))
         {
            return null;
         }
         if (!AFHelper.SupportsFeature(((AFObject)afobject).PISystem, PISystemFeatures.ExternalTableValues))
         {
            return null;
         }

         return new AFTreeNodeTableConnection(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFTemplateTypeNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFTemplateType presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateTemplateType(TreeNode parentNode, AFTemplateType afobject)
      {
         AFTreeNode node = null;

         if (null != afobject)
         {
            // Analysis templates get their own collection node; every other kind shares the
            // element template collection filtered by the object type it makes.
            if (afobject.Identity == AFIdentity.AnalysisTemplate)
            {
               node = CreateAnalysisTemplates(parentNode, afobject.Collection as AFAnalysisTemplates);
            }
            else
            {
               Type ObjType = typeof(AFObject);

               switch (afobject.Identity)
               {
                  case AFIdentity.Case:
                     ObjType = typeof(AFCase);
                     break;

                  case AFIdentity.Element:
                     ObjType = typeof(AFElement);
                     break;

                  case AFIdentity.EventFrame:
                     ObjType = typeof(AFEventFrame);
                     break;

                  case AFIdentity.Model:
                     ObjType = typeof(AFModel);
                     break;

                  case AFIdentity.Notification:
                     ObjType = typeof(AFNotification);
                     break;

                  case AFIdentity.Transfer:
                     ObjType = typeof(AFTransfer);
                     break;

                  default:
                     break;
               }

               // A template identity not in the switch leaves the type as AFObject, and the method
               // returns null instead of an unfiltered node.
               if (ObjType != typeof(AFObject))
               {
                  node = CreateElementTemplates(parentNode, afobject.Collection as AFElementTemplates, ObjType);
               }
            }
         }

         return node;
      }

      /// <summary>
      /// Creates a new AFTemplateTypesCollectionNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFDatabase presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateTemplateTypesCollection(TreeNode parentNode, AFDatabase afobject)
      {
         // The constructor never returns null, so the null test below only matters for afobject;
         // for a null database an empty collection node is still made.
         AFTemplateTypesCollection oTemplateTypes = new AFTemplateTypesCollection(afobject);

         if ((null != oTemplateTypes) && (null != afobject))
         {
            if (this.ShowAnalysisTemplates)
            {
               oTemplateTypes.Add(new AFTemplateType(afobject, afobject.AnalysisTemplates, AFIdentity.AnalysisTemplate, null));
            }

            if (this.ShowCaseTemplates)
            {
               // Case, element, event frame, model, notification and transfer groups all read the
               // same ElementTemplates collection; the type passed in is what divides them.
               oTemplateTypes.Add(new AFTemplateType(afobject, afobject.ElementTemplates, AFIdentity.Case, typeof(AFCase)));
            }

            if (this.ShowElementTemplates)
            {
               oTemplateTypes.Add(new AFTemplateType(afobject, afobject.ElementTemplates, AFIdentity.Element, typeof(AFElement)));
            }

            // Event frame and notification template groups are added only when the server supports
            // those features, even if the Show flag is on.
            if (this.ShowEventFrameTemplates)
            {
               if (AFHelper.EventFramesSupported(afobject.PISystem))
               {
                  oTemplateTypes.Add(new AFTemplateType(afobject, afobject.ElementTemplates, AFIdentity.EventFrame, typeof(AFEventFrame)));
               }
            }

            if (this.ShowModelTemplates)
            {
               oTemplateTypes.Add(new AFTemplateType(afobject, afobject.ElementTemplates, AFIdentity.Model, typeof(AFModel)));
            }

            if (this.ShowNotificationTemplates)
            {
               if (AFHelper.NotificationTemplatesSupported(afobject.PISystem))
               {
                  oTemplateTypes.Add(new AFTemplateType(afobject, afobject.ElementTemplates, AFIdentity.Notification, typeof(AFNotification)));
               }
            }

            if (this.ShowTransferTemplates)
            {
               oTemplateTypes.Add(new AFTemplateType(afobject, afobject.ElementTemplates, AFIdentity.Transfer, typeof(AFTransfer)));
            }
         }

         return CreateTemplateTypesCollection(parentNode, oTemplateTypes);
      }

      /// <summary>
      /// Creates a new AFTemplateTypeNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFTemplateType presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateTemplateTypesCollection(TreeNode parentNode, AFTemplateTypesCollection afobject)
      {
         return new AFTreeNodeTemplateTypesCollection(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFTransfersNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFDatabase presented by this node.</param>
      /// <returns>node</returns>
      internal AFTreeNode CreateTransfers(TreeNode parentNode, AFDatabase afobject)
      {
         return new AFTreeNodeTransfers(this, parentNode, null, afobject);
      }

      /// <summary>
      /// Creates a new AFTimeRuleNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The AFTimeRule presented by this node.</param>
      /// <returns getFirstObject="node">The new node</returns>
      internal AFTreeNode CreateTimeRule(TreeNode parentNode, AFTimeRule afobject)
      {
         return new AFTreeNodeTimeRule(this, parentNode, afobject);
      }

      internal AFTreeNode CreateSearchResult(TreeNode parentNode, AFSearchResult afobject)
      {
         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
         object parentFilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;

         AFTreeNode node = new AFTreeNodeSearchResult(this, parentNode, afobject);

         return node;
      }

      internal AFTreeNode CreateAttributeSearch(TreeNode parentNode, AFAttributeSearch afobject)
      {
         return CreateAttributeSearch(parentNode, afobject, true);
      }

      internal AFTreeNode CreateAttributeSearch(TreeNode parentNode, AFAttributeSearch afobject, bool load)
      {
         // Only a top-level search, one with no parent, is registered for events, and only that
         // one is loaded at once; a nested search node is left for its parent to load.
         if (parentNode == null)
         {
            AddEventAFAttributeSearch(afobject);
         }

         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
         object parentFilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;

         AFTreeNode node = new AFTreeNodeAttributeSearch(this, parentNode, afobject);

         // Load runs only for a top-level node; with load false the caller must load it later.
         if (load && parentNode == null && node != null)
         {
            node.Load();
         }

         return node;
      }

      internal AFTreeNode CreatePIPointSearch(TreeNode parentNode, PIPointSearch afobject)
      {
         return CreatePIPointSearch(parentNode, afobject, true);
      }

      internal AFTreeNode CreatePIPointSearch(TreeNode parentNode, PIPointSearch afobject, bool load)
      {
         if (parentNode == null)
         {
            AddEventPIPointSearch(afobject);
         }

         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
         object parentFilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;

         AFTreeNode node = new AFTreeNodePIPointSearch(this, parentNode, afobject);

         if (load && parentNode == null && node != null)
         {
            node.Load();
         }

         return node;
      }

      internal AFTreeNode CreateTransferSearch(TreeNode parentNode, AFTransferSearch afobject)
      {
         return CreateTransferSearch(parentNode, afobject, true);
      }

      internal AFTreeNode CreateTransferSearch(TreeNode parentNode, AFTransferSearch afobject, bool load)
      {
         if (parentNode == null)
         {
            AddEventAFTransferSearch(afobject);
         }

         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
         object parentFilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;

         AFTreeNode node = new AFTreeNodeTransferSearch(this, parentNode, afobject);

         if (load && parentNode == null && node != null)
         {
            node.Load();
         }

         return node;
      }

      internal AFTreeNode CreateTransfers(TreeNode parentNode, AFNamedCollectionList<AFTransfer> afobject)
      {
         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
         object parentFilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;

         AFTreeNode node = new AFTreeNodeTransfers(this, parentNode, afobject, parentContext);

         return node;
      }

      internal AFTreeNode CreateTransfer(TreeNode parentNode, AFTransfer afobject)
      {
         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;

         AFTreeNode node = new AFTreeNodeTransfer(this, parentNode, afobject, parentContext);

         return node;
      }

      /// <summary>
      /// Unlike the other search overloads, event frame and element search nodes are never loaded
      /// here.
      /// </summary>
      internal AFTreeNode CreateEventFrameSearch(TreeNode parentNode, AFEventFrameSearch afobject)
      {
         if (parentNode == null)
         {
            AddEventAFEventFrameSearch(afobject);
         }

         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
         object parentFilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;

         AFTreeNode node = new AFTreeNodeEventFrameSearch(this, parentNode, afobject);

         return node;
      }

      internal AFTreeNode CreateElementSearch(TreeNode parentNode, AFElementSearch afobject)
      {
         if (parentNode == null)
         {
            AddEventAFElementSearch(afobject);
         }

         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
         object parentFilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;

         AFTreeNode node = new AFTreeNodeElementSearch(this, parentNode, afobject);

         return node;
      }

      internal AFTreeNode CreateEventFrames(TreeNode parentNode, AFNamedCollectionList<AFEventFrame> afobject)
      {
         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
         object parentFilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;

         // create tree nodes
         AFTreeNode node = new AFTreeNodeEventFrames(this, parentNode, afobject, parentContext);

         return node;
      }

      internal AFTreeNode CreateEventFrame(TreeNode parentNode, AFEventFrame afobject)
      {
         object parentContext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;

         AFTreeNode node = new AFTreeNodeEventFrame(this, parentNode, afobject, parentContext);

         return node;
      }

      /// <summary>
      /// Create a node that is unknown.
      /// Normally, the node is just an empty node, but
      /// if the object that is being represented is of type
      /// 'string', then the string is treated as the label
      /// of the node, and returned as the node that is created.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">The object that is represented by this node.</param>
      /// <returns>The new node</returns>
      internal TreeNode CreateUnknown(TreeNode parentNode, object afobject)
      {
         // A null or string object gives a plain TreeNode with the string as its text, already
         // added to the parent or to the root; null gives an empty label.
         if (afobject == null || afobject is string)
         {
            TreeNode oNode = new TreeNode(afobject as string);

            if (parentNode != null)
            {
               parentNode.Nodes.Add(oNode);
            }
            else
            {
               this.Nodes.Add(oNode);
            }

            return oNode;
         }
         else
         {
            // Any other object gets an AFTreeNodeUnknown, which is built with this tree and its
            // parent node.
            return new AFTreeNodeUnknown(this, parentNode, afobject);
         }
      }

      /// <summary>
      /// Creates a new AFUOMClassesNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">An object of type UOMClasses presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateUOMClasses(TreeNode parentNode, UOMClasses afobject)
      {
         return new AFTreeNodeUOMClasses(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFUOMClassNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">An object of type UOMClass presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateUOMClass(TreeNode parentNode, UOMClass afobject)
      {
         return new AFTreeNodeUOMClass(this, parentNode, afobject);
      }

      /// <summary>
      /// Creates a new AFUOMsNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">An object of type UOMUOMs presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateUOMs(TreeNode parentNode, UOMs afobject)
      {
         return new AFTreeNodeUOMs(this, parentNode, afobject, null);
      }

      /// <summary>
      /// Creates a new AFUOMNode.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">An object of type UOM presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateUOM(TreeNode parentNode, UOM afobject)
      {
         return new AFTreeNodeUOM(this, parentNode, afobject, null);
      }

      /// <summary>
      /// Creates a new AFTreeNodeCollectionPaging.
      /// </summary>
      /// <param name="parentNode">The parent node of this node.</param>
      /// <param name="afobject">An object of type CollectionPagingNode presented by this node.</param>
      /// <returns>The new node</returns>
      internal AFTreeNode CreateCollectionPagingNode(TreeNode parentNode, CollectionPagingNode afobject)
      {
         return new AFTreeNodeCollectionPaging(this, parentNode, afobject);
      }

      internal AFTreeNode CreateBaseSeachCollection(TreeNode parentNode, AFBaseSearches baseSearches)
      {
         return new AFTreeNodeBaseSearchCollection(this, parentNode, baseSearches, true);
      }

      /// <summary>
      /// This method is depricated. use AFHelper.AFValid instead.
      /// </summary>
      /// <param name="inObj"></param>
      /// <returns></returns>
      protected static bool AFValid(object inObj)
      {
         return AFHelper.AFValid(inObj);
      }

      #region Properties

      private AFMenu afmenu = new AFMenu();
      protected string msHelpFile = String.Empty;
      protected string mHelpTopic = String.Empty;

      /// <summary>
      /// Both lists start unsorted until the owner picks an organization.
      /// </summary>
      private AFTreeOrganization eventFrameOrganization = AFTreeOrganization.ByUnsorted;
      private AFTreeOrganization transferOrganization = AFTreeOrganization.ByUnsorted;

      private bool showStateInImage = true;

      private bool showAnalyses = true;
      private bool showAnalysisTemplates = true;
      private bool showCases = true;
      private bool showCaseTemplates = true;
      private bool showCategories = true;
      private bool showContacts = true;
      private bool showDatabases = true;
      private bool showElements = true;
      private bool showElementTemplates = true;
      private bool showEnumerations = true;
      private bool showEventFrameTemplates = true;
      private bool showLayers = true;
      private bool showModels = true;
      private bool showModelTemplates = true;
      private bool showNotificationTemplates = true;
      private bool showPlugIns = true;
      private bool showTables = true;
      private bool showTableConnections = true;
      private bool showReferenceTypes = true;
      private bool showTransferTemplates = true;

      private bool allowRootToBeChanged = true;

      /// <summary>
      /// Returns the title to display in the continue dialog
      /// </summary>
      protected string mContinueTitle = OSIsoft.AF.UI.Properties.Resources.TITLE_Continue;

      /// <summary>
      /// Gets or sets the text that is displayed in the continue checkbox.
      /// </summary>
      protected string mContinueCheckBoxText = OSIsoft.AF.UI.Properties.Resources.Q_DontShowDialogAgain;

      protected DateTime mDragStart = DateTime.MinValue;
      protected Rectangle mDragBoxFromMouseDown = Rectangle.Empty;

      /// <summary>
      /// These are keyed by native node handle, so a node held here has one entry however often it
      /// is queued between passes.
      /// </summary>
      private System.Collections.Generic.IDictionary<IntPtr, AFTreeNode> redrawNodes = new System.Collections.Generic.Dictionary<IntPtr, AFTreeNode>();
      private System.Collections.Generic.IDictionary<IntPtr, AFTreeNode> refreshNodes = new System.Collections.Generic.Dictionary<IntPtr, AFTreeNode>();

      /// <summary>
      /// This holds elements already on the current path, so a reference that loops back is not
      /// expanded forever.
      /// </summary>
      private AFNamedCollectionList<AFElement> circularCheck = new AFNamedCollectionList<AFElement>();

      #endregion
   }
}
