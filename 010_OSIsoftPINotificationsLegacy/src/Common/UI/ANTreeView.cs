/*
 * Shows notification contacts, contact templates (individuals, groups, escalations) and contact
 * searches in a Windows Forms tree, and turns drops onto a parent template into additions to that
 * template's member list. Each node is keyed by its object's UniqueID through TreeNode.Name and
 * carries the object in TreeNode.Tag, so lookups, refreshes and drops all go through those two
 * fields. Folder nodes are created lazily by their getters and reinserted whenever they have left
 * the tree. Contacts and templates placed in the tree are signed up for their Changed event, and
 * AddContactsToTreeview also listens to the PISystem; both handlers route back into UpdateNode or
 * AddContactToTreeview to keep text, icons and placement current. A drop is resolved to a
 * template, either by creating an internal per-channel template or by showing a delivery-method
 * menu whose choice completes the drop later.
 */
using OSIsoft.AF;
using OSIsoft.AN;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Internal;
using OSIsoft.PINotifications.Internal.Legacy;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
  /// <summary>
  /// Tree view for contacts and templates whose behavior is set by the boolean properties below;
  /// the add methods read them while building nodes, and changing them later does not rebuild nodes
  /// already added.
  /// </summary>
  public sealed class ANTreeView : TreeView
  {
    private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Root folder at position 0 that holds the new-search node, the search result nodes and the
    /// recent contacts folder; its Tag holds the PISystem set by AddContactToTreeview(PISystem).
    /// </summary>
    private TreeNode _aFContactsNode;
    /// <summary>
    /// Recent contacts folder, a child of the contacts root rather than of the tree root.
    /// </summary>
    private TreeNode _recentContactsNode;
    /// <summary>
    /// Category folders used when GroupItems is true; their getters put them at root positions 2
    /// (groups), 1 (escalations) and 3 (individuals).
    /// </summary>
    private TreeNode _groupsNode;
    private TreeNode _escalationsNode;
    private TreeNode _individualsNode;
    /// <summary>
    /// Clickable new-search node; it stays null until AddContactToTreeview(PISystem) runs, so the
    /// click and hover overrides check it for null before comparing.
    /// </summary>
    private TreeNode _afContactsSearchNode;
    /// <summary>
    /// Objects whose Changed event is wired to contact_Changed; the list keeps SignUpContact from
    /// subscribing twice and lets RemoveContactSignUp unsubscribe only what was subscribed.
    /// </summary>
    private List<IAFChangedEvent> _signedupContats;

    /// <summary>
    /// Result of CanMoveSelectedNode and input to MoveSelectedNode: None means no move is possible,
    /// All means both Up and Down are; MoveSelectedNode itself accepts only Up or Down.
    /// </summary>
    public enum Direction
    {
      Up,
      Down,
      None,
      All
    }

    /// <summary>
    /// The order here must match the order of images added in InitializeImageList, because each
    /// value is used directly as an image index.
    /// </summary>
    public enum ImageIndices
    {
      Contact,
      ContactCheckedOutSelf,
      ContactCheckedOutOther,
      FaxImage,
      HomeImage,
      PhoneImage,
      SendMessageImage,
      SendMessageImageCheckedOutSelf,
      SendMessageImageCheckedOutOther,
      WebGlobeImage,
      Envelope,
      Group,
      GroupCheckedOutSelf,
      GroupCheckedOutOther,
      GroupNew,
      Escalation,
      EscalationCheckedOutSelf,
      EscalationCheckedOutOther,
      EscalationNew,
      Notification,
      NotificationCheckedOutSelf,
      NotificationCheckedOutOther,
      ADContact,
      Individual,
      IndividualCheckedOutSelf,
      IndividualCheckedOutOther,
      SearchIcon,
      NewSearchIcon,
      FolderOpenIcon,
      CategoryFolderImage,
      NotificationTemplate,
      NotificationTemplateCheckedOutSelf,
      NotificationTemplateCheckedOutOther,
      OcsNotificationUnassigned,
      OcsNotificationMe,
      OcsNotificationOther,
    }

    public ANTreeView()
    {
      try
      {
        // A failure here is only logged, so the tree still works but nodes may show no images.
        this.InitializeImageList();
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Debug(ex, "Error calling InitializeImageList");
      }
      this.HideInternalObjects = true;
      this.ShowCheckOuts = true;
      this.ShowNodeToolTips = true;
      this.ShowRootLines = false;
      // Right-clicks select the clicked node before any context menu acts on the selection.
      this.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.ANTreeView_NodeMouseClick);
    }

    /// <summary>
    /// Hides internal templates (those with a Contact); read by AddContactsToTreeview,
    /// system_Changed and UpdateNode.
    /// </summary>
    [DefaultValue(true)]
    public bool HideInternalObjects { get; set; }

    /// <summary>
    /// Blocks drag-and-drop: ContactDragOver reports no effect and ContactDragDrop returns without
    /// changing anything.
    /// </summary>
    [DefaultValue(false)]
    public bool ReadOnly { get; set; }

    /// <summary>
    /// When false, both GetImageIndex overloads ignore check-out state and pick the plain icon.
    /// </summary>
    [DefaultValue(true)]
    public bool ShowCheckOuts { get; set; }

    /// <summary>
    /// When true, templates are placed in the Groups, Escalations or Individuals folder by contact
    /// type, and contacts added without a target collection go under the recent contacts folder;
    /// when false, both go to the root.
    /// </summary>
    [DefaultValue(false)]
    public bool GroupItems { get; set; }

    /// <summary>
    /// When true, template text carries type-specific detail and each newly created template node
    /// is filled with its member templates.
    /// </summary>
    [DefaultValue(false)]
    public bool ShowChildren { get; set; }

    /// <summary>
    /// When true, each contact node gets one child per usable delivery channel plus the contact's
    /// non-internal templates.
    /// </summary>
    [DefaultValue(false)]
    public bool ShowDeliveryMethods { get; set; }

    /// <summary>
    /// When false, GetDragObjects skips delivery channel plug-ins that are not globally configured.
    /// </summary>
    [DefaultValue(false)]
    public bool ShowUnconfiguredDeliveryChannelPlugins { get; set; }

    /// <summary>
    /// Created on first access and inserted at root position 0; the getter reinserts it if it was
    /// removed from the tree.
    /// </summary>
    public TreeNode AFContactsNode => this.InitializeTreeNode(ref this._aFContactsNode, ANTreeView.ImageIndices.FolderOpenIcon, LocalizedResources.N_Contacts, 0);

    /// <summary>
    /// Used only when SearchContacts shows its dialog, to tell the form whether email searches are
    /// supported, so it must be set before that path runs.
    /// </summary>
    public ICompatibilityHelper CompatibilityHelper { get; set; }

    internal TreeNode SearchNode => this._afContactsSearchNode;

    /// <summary>
    /// Unlike the folder getters, this one appends its node under AFContactsNode, so touching it
    /// also creates the contacts root. Errors are logged and shown, and the field is returned even
    /// if it is still null.
    /// </summary>
    internal TreeNode RecentContactsNode
    {
      get
      {
        try
        {
          if (this._recentContactsNode == null)
          {
            int imageIndex = (int) ANTreeView.ImageIndices.SearchIcon;
            this._recentContactsNode = new TreeNode(LocalizedResources.N_RecentContacts, imageIndex, imageIndex);
          }
          // Reattaches the folder as the last child of the contacts root when it is in no tree,
          // for example right after creation or after it has been removed.
          if (this._recentContactsNode.TreeView == null)
            this.AFContactsNode.Nodes.Add(this._recentContactsNode);
        }
        catch (Exception ex)
        {
          ANTreeView._Logger.Debug(ex, "Error initializing RecentContactsNode");
          ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
        }
        return this._recentContactsNode;
      }
    }

    /// <summary>
    /// Folder getters use fixed root positions: Escalations 1, Groups 2, Individuals 3, after the
    /// contacts root at 0.
    /// </summary>
    internal TreeNode GroupsNode => this.InitializeTreeNode(ref this._groupsNode, ANTreeView.ImageIndices.FolderOpenIcon, LocalizedResources.N_Groups, 2);

    internal TreeNode EscalationsNode => this.InitializeTreeNode(ref this._escalationsNode, ANTreeView.ImageIndices.FolderOpenIcon, LocalizedResources.N_Escalations, 1);

    internal TreeNode IndividualsNode => this.InitializeTreeNode(ref this._individualsNode, ANTreeView.ImageIndices.FolderOpenIcon, LocalizedResources.N_Individuals, 3);

    /// <summary>
    /// Raised by UpdateNode when the selected node's text is rewritten after a change.
    /// </summary>
    [Browsable(true)]
    public event EventHandler SelectedNodeRenamed;

    /// <summary>
    /// Raised by contact_Changed after each Rename action, whether or not a matching node was
    /// found.
    /// </summary>
    [Browsable(true)]
    public event EventHandler SelectedNodeRefreshed;

    /// <summary>
    /// Finds the internal template that links a contact to one delivery channel, or creates it when
    /// asked. dcGUID must parse as a Guid, and the plug-in must be registered on the contact's
    /// PISystem or an ANException is thrown.
    /// </summary>
    public static AFNotificationContactTemplate GetNotificationContactTemplate(
      NotificationContactDragObject obj,
      string dcGUID,
      bool createIfNotFound,
      bool promptOnCreation)
    {
      AFContact contact = obj.Contact;
      AFPlugIn dcPlugIn = contact.PISystem.DeliveryChannelPlugIns[new Guid(dcGUID)];
      if (dcPlugIn == null)
        throw new ANException(Resources.E_DeliveryChannelNotRegistered);
      // Searches templates belonging to this contact, sorted by name; the contact ID is wrapped in
      // braces for the filter value.
      List<AFSearchTokenBase> afSearchTokenBaseList = new List<AFSearchTokenBase>()
      {
        new AFSearchFilterToken(AFSearchFilter.Contact, "{" + contact.UniqueID + "}", AFSearchOperator.Equal),
        new AFSearchFilterToken(AFSearchFilter.SortField, AFSortField.Name.ToString(), AFSearchOperator.Equal),
        new AFSearchFilterToken(AFSearchFilter.SortOrder, AFSortOrder.Ascending.ToString(), AFSearchOperator.Equal)
      };
      using (AFNotificationContactTemplateSearch contactTemplateSearch = new AFNotificationContactTemplateSearch(contact.PISystem, "SearchSortedByNameAscending", (IList<AFSearchTokenBase>) afSearchTokenBaseList)
      {
        ThrowOnError = false
      })
      {
        // ThrowOnError is off and a null result becomes an empty list, so a failed search behaves
        // like finding no match.
        IEnumerable<AFNotificationContactTemplate> notificationContactTemplateList = contactTemplateSearch.FindObjects(0, false, 0) ?? new List<AFNotificationContactTemplate>();
        // Only the first 100 matches are checked, and a match needs both the same plug-in and
        // IsInternal, so templates made by users for the same channel are not reused here.
        foreach (AFNotificationContactTemplate contactTemplate in notificationContactTemplateList.Take<AFNotificationContactTemplate>(100).ToList<AFNotificationContactTemplate>())
        {
          if (contactTemplate.DeliveryChannelPlugIn == dcPlugIn && contactTemplate.IsInternal)
            return contactTemplate;
        }
        if (!createIfNotFound)
          return null;
        // The new template is named '<contact> - <plug-in>*'; for example, contact 'Ops' and
        // plug-in 'Email' give 'Ops - Email*'.
        AFNotificationContactTemplate newTemplate = contact.PISystem.NotificationContactTemplates.Add(contact, string.Format("{0} - {1}*", contact.Name, dcPlugIn.Name));
        newTemplate.IsInternal = true;
        newTemplate.ContactType = AFNotificationContactType.Individual;
        newTemplate.DeliveryChannelPlugIn = dcPlugIn;
        // With promptOnCreation the options dialog may edit and apply the template first;
        // cancelling the dialog still keeps the new template.
        if (promptOnCreation)
          ANTreeView.SetContactOptions(newTemplate);
        // The contact's changes are applied, then the template is checked in before it is
        // returned.
        contact.ApplyChanges();
        newTemplate.CheckIn();
        return newTemplate;
      }
    }

    /// <summary>
    /// Removes all nodes and forgets the cached folder and search nodes so their getters rebuild
    /// them on next access. The subscriptions in _signedupContats are kept, so objects added again
    /// are not subscribed a second time.
    /// </summary>
    public void Clear()
    {
      try
      {
        this.Nodes.Clear();
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Debug(ex, "Error clearing nodes");
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
      this._aFContactsNode = null;
      this._recentContactsNode = null;
      this._groupsNode = null;
      this._escalationsNode = null;
      this._afContactsSearchNode = null;
      this._individualsNode = null;
    }

    /// <summary>
    /// Returns the contacts under the recent contacts folder in display order. Reading
    /// RecentContactsNode creates that folder if it does not exist yet.
    /// </summary>
    public List<AFContact> PersistRecentContacts()
    {
      List<AFContact> afContactList = new List<AFContact>();
      foreach (TreeNode node in this.RecentContactsNode.Nodes)
      {
        try
        {
          // A failed cast (a Tag of another type) is caught per node and traced, so one such node
          // does not stop the rest.
          NotificationContactDragObject tag = (NotificationContactDragObject) node.Tag;
          afContactList.Add(tag.Contact);
        }
        catch (Exception ex)
        {
          ANTreeView._Logger.Trace(ex, string.Format("Exception adding node in PersistRecentContacts, {0}", node.Tag));
        }
      }
      return afContactList;
    }

    /// <summary>
    /// Adds each contact under the recent contacts folder; null entries are ignored by
    /// AddContactToTreeview.
    /// </summary>
    public void RestoreRecentContacts(List<AFContact> contacts)
    {
      foreach (AFContact contact in contacts)
        this.AddContactToTreeview(contact, this.RecentContactsNode.Nodes);
    }

    /// <summary>
    /// Collects the search definitions shown directly under the contacts root and writes each
    /// node's expanded state into its ANContactSearchInfo, so RestoreSearches can expand it again.
    /// </summary>
    public List<ANContactSearchInfo> PersistContactSearches()
    {
      List<ANContactSearchInfo> contactSearchInfoList = new List<ANContactSearchInfo>();
      foreach (TreeNode node in this.AFContactsNode.Nodes)
      {
        if (node.Tag is ANContactSearchInfo tag)
        {
          tag.IsExpanded = node.IsExpanded;
          contactSearchInfoList.Add(tag);
        }
      }
      return contactSearchInfoList;
    }

    /// <summary>
    /// Replays each saved search without the dialog, so CompatibilityHelper is not needed here;
    /// searches saved as expanded are expanded and selected again.
    /// </summary>
    public void RestoreSearches(List<ANContactSearchInfo> searches)
    {
      foreach (ANContactSearchInfo search in searches)
        this.SearchContacts(search, false);
    }

    /// <summary>
    /// Adds or refreshes a template in the default place chosen by GroupItems.
    /// </summary>
    public TreeNode AddContactToTreeview(AFNotificationContactTemplate template) => this.AddContactToTreeview(template, (TreeNodeCollection) null);

    public TreeNode AddContactToTreeview(
      AFNotificationContactTemplate template,
      TreeNodeCollection nodes)
    {
      return template == null ? null : this.AddContactToTreeviewInternal(template, nodes);
    }

    /// <summary>
    /// Adds every non-deleted template of the collection, skipping internal ones (those with a
    /// Contact) while HideInternalObjects is true, then listens to the collection's PISystem for
    /// later changes.
    /// </summary>
    public void AddContactsToTreeview(AFNotificationContactTemplates templates)
    {
      if (templates == null)
        return;
      // Touching the three folder getters creates all three folders in the order escalations,
      // groups, individuals, even when GroupItems is false or no template of a type exists.
      TreeNode escalationsNode = this.EscalationsNode;
      TreeNode groupsNode = this.GroupsNode;
      TreeNode individualsNode = this.IndividualsNode;
      foreach (AFNotificationContactTemplate notificationContactTemplate in (AFCollection<AFNotificationContactTemplate>) templates)
      {
        if (!notificationContactTemplate.IsDeleted && (notificationContactTemplate.Contact == null || !this.HideInternalObjects))
          this.AddContactToTreeview(notificationContactTemplate);
      }
      PISystem piSystem = ((AFCollection) templates).PISystem;
      // Removing before adding keeps a single system_Changed subscription when this method runs
      // more than once for the same PISystem.
      piSystem.Changed -= new EventHandler<AFChangedEventArgs>(this.system_Changed);
      piSystem.Changed += new EventHandler<AFChangedEventArgs>(this.system_Changed);
    }

    /// <summary>
    /// Prepares the contacts root for a PISystem: stores the system in AFContactsNode.Tag, where
    /// SearchContacts reads it, and adds the clickable new-search node that opens the search
    /// dialog.
    /// </summary>
    public TreeNode AddContactToTreeview(PISystem system)
    {
      try
      {
        this.AFContactsNode.Tag = system;
        string text = LocalizedResources.N_AFContactsNewSearch;
        int imageIndex = (int) ANTreeView.ImageIndices.NewSearchIcon;
        this._afContactsSearchNode = new TreeNode(text, imageIndex, imageIndex)
        {
          ToolTipText = LocalizedResources.N_SearchContatctsTooltip
        };
        this.AFContactsNode.Nodes.Add(this._afContactsSearchNode);
        this.ShowRootLines = true;
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Debug(ex, string.Format("Could not PISystem '{0}' contacts to treeview", system));
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
      return this.AFContactsNode;
    }

    /// <summary>
    /// Adds or refreshes a contact node keyed by the contact's UniqueID in the given collection, or
    /// in a default one when nodes is null. Returns the node, or null for a null or deleted
    /// contact; errors are logged and shown, and whatever node was reached is returned.
    /// </summary>
    public TreeNode AddContactToTreeview(AFContact contact, TreeNodeCollection nodes)
    {
      if (contact == null)
        return null;
      TreeNode contactNode = null;
      try
      {
        // Default target: the root nodes, or the recent contacts folder when GroupItems is true.
        if (nodes == null)
          nodes = !this.GroupItems ? this.Nodes : this.RecentContactsNode.Nodes;
        // A deleted contact that is already shown loses its node; one that is not shown only has
        // its change subscription dropped.
        if (nodes.ContainsKey(contact.UniqueID))
        {
          contactNode = nodes[contact.UniqueID];
          if (contact.IsDeleted)
          {
            contactNode.Remove();
            return null;
          }
          contactNode.Text = contact.Name;
        }
        else
        {
          if (contact.IsDeleted)
          {
            this.RemoveContactSignUp(contact);
            return null;
          }
          // A new node starts with the name as its text; the key, Tag, tooltip and image are set
          // below for new and existing nodes alike.
          contactNode = new TreeNode(contact.Name);
          nodes.Add(contactNode);
        }
        // Runs on every refresh, but SignUpContact ignores objects already in its list.
        this.SignUpContact(contact);
        contactNode.Name = contact.UniqueID;
        // The Tag wraps the contact with no delivery channel, so a drop of this node goes through
        // the delivery-method menu.
        contactNode.Tag = new NotificationContactDragObject(contact, null);
        contactNode.ToolTipText = contact.Description;
        int imageIndex;
        contactNode.ImageIndex = imageIndex = this.GetImageIndex(contact, false);
        contactNode.SelectedImageIndex = imageIndex;
        // Children are rebuilt from scratch: one node per delivery channel from GetDragObjects,
        // each named after its plug-in so UpdateNode can find it, then the contact's non-internal
        // templates.
        if (this.ShowDeliveryMethods)
        {
          contactNode.Nodes.Clear();
          foreach (NotificationContactDragObject dragObject in this.GetDragObjects(contact))
          {
            if (!(dragObject.DeliveryChannelPlugIn == null))
            {
              string text = dragObject.Contact.Name + " - " + dragObject.DeliveryChannelPlugIn.Name;
              ANTreeView.ImageIndices channelImageIndex = ANTreeView.GetImageIndex(dragObject.DeliveryChannelPlugIn, null);
              TreeNode channelNode = contactNode.Nodes.Add(text);
              channelNode.Name = dragObject.DeliveryChannelPlugIn.Name;
              channelNode.ImageIndex = (int) channelImageIndex;
              channelNode.Tag = dragObject;
              channelNode.SelectedImageIndex = (int) channelImageIndex;
            }
          }
          // Same contact-filtered, name-sorted search as GetNotificationContactTemplate; internal
          // templates are skipped because OnBeforeExpand links the channel nodes above to them
          // instead.
          List<AFSearchTokenBase> afSearchTokenBaseList = new List<AFSearchTokenBase>()
          {
            new AFSearchFilterToken(AFSearchFilter.Contact, "{" + contact.UniqueID + "}", AFSearchOperator.Equal),
            new AFSearchFilterToken(AFSearchFilter.SortField, AFSortField.Name.ToString(), AFSearchOperator.Equal),
            new AFSearchFilterToken(AFSearchFilter.SortOrder, AFSortOrder.Ascending.ToString(), AFSearchOperator.Equal)
          };
          using (AFNotificationContactTemplateSearch contactTemplateSearch = new AFNotificationContactTemplateSearch(contact.PISystem, "SearchSortedByNameAscending", (IList<AFSearchTokenBase>) afSearchTokenBaseList)
          {
            ThrowOnError = false
          })
          {
            foreach (AFNotificationContactTemplate template in contactTemplateSearch.FindObjects(0, false, 0) ?? new List<AFNotificationContactTemplate>())
            {
              if (!template.IsInternal)
                this.AddContactToTreeview(template, contactNode.Nodes);
            }
          }
        }
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Debug(ex, "Error in AddContactToTreeview");
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
      return contactNode;
    }

    /// <summary>
    /// Adds the dropped item to parentTemplate's member list. GetTemplateFromDraggedObject resolves
    /// the item; when it shows a delivery-method menu it returns null, and the menu's click handler
    /// later calls this method again with the chosen item. Every failure, including the circular
    /// and nested-escalation checks, ends in a logged error message instead of a thrown exception.
    /// </summary>
    public void ContactDragDrop(
      IDataObject dataObject,
      AFNotificationContactTemplate parentTemplate)
    {
      try
      {
        if (this.ReadOnly)
          return;
        AFNotificationContactTemplate fromDraggedObject = this.GetTemplateFromDraggedObject(dataObject, parentTemplate);
        if (fromDraggedObject == null)
          return;
        // A template cannot be added to itself; the IDs are compared.
        if (parentTemplate.ID == fromDraggedObject.ID)
          throw new ANException(Resources.N_CircularReferenceNotAllowed);
        // An individual without a configured delivery channel cannot become a member; the user is
        // told and nothing is added.
        if (fromDraggedObject.ContactType == AFNotificationContactType.Individual && (fromDraggedObject.DeliveryChannel == null || !fromDraggedObject.DeliveryChannel.IsConfigured))
        {
          ANDrawingHelper.DisplayErrorMessage(this, null, null, string.Format(LocalizedResources.P_ContactNotConfigured, this.GetNameToDisplay(fromDraggedObject)));
        }
        else
        {
          // Duplicates are rejected with a message; HasNestedEscalation puts the reason into
          // logBuffer, which becomes the exception text.
          if (!parentTemplate.NotificationContactTemplates.Contains(fromDraggedObject))
          {
            string logBuffer;
            if (ANNotificationContactTemplateHelper.HasNestedEscalation(parentTemplate, fromDraggedObject, out logBuffer))
              throw new ANException(logBuffer);
            parentTemplate.NotificationContactTemplates.Add(fromDraggedObject);
            // The member is shown through the default placement, not under the parent's node.
            this.AddContactToTreeview(fromDraggedObject);
          }
          else
          {
            ANDrawingHelper.DisplayErrorMessage(this, null, null, LocalizedResources.E_ContactAlreadyExists);
          }
        }
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Debug(ex, "Error in ContactDragDrop");
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
    }

    /// <summary>
    /// BeginUpdate runs before the checks and EndUpdate in finally, so the early return still pairs
    /// them. Only a parent whose Identity is NotificationContactTemplate, together with a selected
    /// node, is accepted.
    /// </summary>
    public void DeleteSelectedContactFromParent(
      AFNotificationContactTemplate parentItem)
    {
      try
      {
        this.BeginUpdate();
        if (parentItem == null || this.SelectedNode == null || parentItem.Identity != AFIdentity.NotificationContactTemplate)
          return;
        this.DeleteSelectedContact(parentItem);
      }
      finally
      {
        this.EndUpdate();
      }
    }

    /// <summary>
    /// Works against the root collection: for example, with three root nodes index 0 gives Down,
    /// index 2 gives Up and index 1 gives All; no selection or a single root node gives None.
    /// </summary>
    public ANTreeView.Direction CanMoveSelectedNode()
    {
      if (this.SelectedNode == null)
        return ANTreeView.Direction.None;
      if (this.Nodes.Count == 1)
        return ANTreeView.Direction.None;
      if (this.SelectedNode.Index == 0)
        return ANTreeView.Direction.Down;
      return this.SelectedNode.Index == this.Nodes.Count - 1 ? ANTreeView.Direction.Up : ANTreeView.Direction.All;
    }

    /// <summary>
    /// Sets the drag effect from the dragged TreeNode: Copy for a contact, for a template unless it
    /// is an individual with no delivery channel, and for a contact drag object whose Property is
    /// None or Email. Everything else, including data that is not a TreeNode and any caught
    /// exception, ends in None.
    /// </summary>
    public void ContactDragOver(DragEventArgs e)
    {
      try
      {
        if (e == null)
          return;
        if (this.ReadOnly)
        {
          e.Effect = DragDropEffects.None;
          return;
        }
        if (e.Data.GetDataPresent(typeof (TreeNode)))
        {
          TreeNode data = e.Data.GetData(typeof (TreeNode)) as TreeNode;
          if (data.Tag is NotificationContactDragObject)
          {
            AFContactProperty property = ((NotificationContactDragObject) data.Tag).Property;
            if (property == AFContactProperty.None || property == AFContactProperty.Email)
            {
              e.Effect = DragDropEffects.Copy;
              return;
            }
          }
          else if (data.Tag is AFNotificationContactTemplate)
          {
            AFNotificationContactTemplate tag = (AFNotificationContactTemplate) data.Tag;
            if (tag.ContactType == AFNotificationContactType.Individual && tag.DeliveryChannel == null)
              e.Effect = DragDropEffects.None;
            else
              e.Effect = DragDropEffects.Copy;
            return;
          }
          else if (data.Tag is AFContact)
          {
            e.Effect = DragDropEffects.Copy;
            return;
          }
        }
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Debug(ex, "Error in ContactDragOver");
      }
      // Reached by every case that did not return above, so unrecognized payloads are refused.
      e.Effect = DragDropEffects.None;
    }

    /// <summary>
    /// Moves the selected root node one place. Only Up and Down are accepted and any other value
    /// throws ANException; a move in a direction CanMoveSelectedNode does not allow is ignored.
    /// </summary>
    public void MoveSelectedNode(ANTreeView.Direction direction)
    {
      if (direction != ANTreeView.Direction.Up && direction != ANTreeView.Direction.Down)
        throw new ANException();
      ANTreeView.Direction allowedDirection = this.CanMoveSelectedNode();
      if (allowedDirection != ANTreeView.Direction.All && allowedDirection != direction)
        return;
      try
      {
        this.BeginUpdate();
        TreeNode selectedNode = this.SelectedNode;
        // Example: moving index 1 Down in three nodes removes the node, leaving two, and reinserts
        // it at index 2, the end.
        int index = selectedNode.Index;
        switch (direction)
        {
          case ANTreeView.Direction.Up:
            --index;
            break;
          case ANTreeView.Direction.Down:
            ++index;
            break;
        }
        this.Nodes.Remove(selectedNode);
        this.Nodes.Insert(index, selectedNode);
        // The moved node is selected again so that repeated moves keep acting on it.
        this.SelectedNode = selectedNode;
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Debug(ex, string.Format("Error in MoveSelectedNode {0}", direction));
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
      finally
      {
        this.EndUpdate();
      }
    }

    /// <summary>
    /// Runs a contact search and shows its results under the contacts root as a new search node.
    /// With showDialog the QuickSearchForm edits the filter and field first, and Cancel leaves the
    /// tree unchanged; without it the saved values are used as they stand.
    /// </summary>
    public void SearchContacts(ANContactSearchInfo search, bool showDialog)
    {
      try
      {
        if (showDialog)
        {
          QuickSearchOptions options = new QuickSearchOptions()
          {
            IsEmailSearchSupported = this.CompatibilityHelper.IsEmailSearchSupported
          };
          using (QuickSearchForm quickSearchForm = new QuickSearchForm(options))
          {
            // Places the dialog at x 5 and y equal to the contacts root's row times ItemHeight, in
            // screen coordinates; row 0 gives y 0, the top of the tree.
            int contactsRow = this.Nodes.IndexOf(this.AFContactsNode);
            int itemHeight = this.ItemHeight;
            int left = 5;
            quickSearchForm.Location = this.PointToScreen(new Point(left, contactsRow * itemHeight));
            quickSearchForm.Filter = search.Filter;
            quickSearchForm.SearchField = search.Field;
            if (quickSearchForm.ShowDialog(this) != DialogResult.OK)
              return;
            search.Filter = quickSearchForm.Filter;
            search.Field = quickSearchForm.SearchField;
          }
        }
        // A filter with no wildcard gets a trailing one, so 'smi' becomes 'smi*' while 'sm*th' is
        // kept. The change is written back into the search object, so persisting it keeps the
        // wildcard.
        if (!search.Filter.Contains("*"))
          search.Filter = string.Format("{0}*", search.Filter);
        // The node text shows the field and filter, such as <field> = "smi*", and the Tag keeps
        // the search for PersistContactSearches.
        TreeNode treeNode = new TreeNode(string.Format("{0} = \"{1}\"", search.Field, search.Filter), (int) ANTreeView.ImageIndices.SearchIcon, (int) ANTreeView.ImageIndices.SearchIcon);
        treeNode.Tag = search;
        this.AFContactsNode.Nodes.Add(treeNode);
        // The PISystem comes from the contacts root's Tag set by AddContactToTreeview(PISystem);
        // results are sorted by name with int.MaxValue as the count limit.
        AFNamedCollection<AFContact> afNamedCollection = AFContact.FindContacts(this.AFContactsNode.Tag as PISystem, search.Filter, search.Field, AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);
        if (afNamedCollection != null && afNamedCollection.Count > 0)
        {
          foreach (AFContact contact in (AFCollection<AFContact>) afNamedCollection)
            this.AddContactToTreeview(contact, treeNode.Nodes);
        }
        // Only searches marked as expanded are expanded, scrolled into view and selected.
        if (!search.IsExpanded)
          return;
        treeNode.Expand();
        treeNode.EnsureVisible();
        this.SelectedNode = treeNode;
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Debug(ex, "Error in SearchContacts");
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise,
    /// false.</param>
    protected override void Dispose(bool disposing)
    {
      // Detaches the image list from the control when managed resources are disposed; the base
      // class handles the rest.
      if (disposing)
        this.ImageList = (ImageList) null;
      base.Dispose(disposing);
    }

    /// <summary>
    /// Before a contact node opens, replaces each channel child's drag object with the contact's
    /// existing internal template for that channel when one is found, so the child is then dragged,
    /// updated and tracked as that template. Only nodes tagged with an AFContact or with a drag
    /// object whose Property is None are handled; base.OnBeforeExpand runs in finally on every
    /// path.
    /// </summary>
    protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
    {
      try
      {
        if (e.Node.Tag is NotificationContactDragObject)
        {
          if (((NotificationContactDragObject) e.Node.Tag).Property != AFContactProperty.None)
            return;
        }
        else if (!(e.Node.Tag is AFContact))
          return;
        foreach (TreeNode node in e.Node.Nodes)
        {
          if (node.Tag is NotificationContactDragObject)
          {
            NotificationContactDragObject tag = (NotificationContactDragObject) node.Tag;
            AFNotificationContactTemplate template = null;
            int imageIndex = 0;
            if (tag.DeliveryChannelPlugIn != null)
              template = ANTreeView.GetNotificationContactTemplate(tag, tag.DeliveryChannelPlugIn.UniqueID, false, false);
            if (template != null)
            {
              node.Tag = template;
              node.SelectedImageIndex = imageIndex;
              // Keying the node by the template's UniqueID lets UpdateNode(template) find it;
              // UpdateNode(contact) no longer matches it by plug-in name.
              node.Name = template.UniqueID.ToString();
              imageIndex = (int) ANTreeView.GetImageIndex(template.DeliveryChannelPlugIn, template.CheckOutInfo);
              this.SignUpContact(template);
            }
            else
              imageIndex = (int) ANTreeView.GetImageIndex(tag.DeliveryChannelPlugIn, null);
            node.ImageIndex = imageIndex;
            node.SelectedImageIndex = imageIndex;
          }
        }
      }
      catch (Exception ex)
      {
        // A failed lookup is only traced, and the children not yet visited stay as they were.
        ANTreeView._Logger.Trace(ex, "Exception in OnBeforeExpand");
      }
      finally
      {
        base.OnBeforeExpand(e);
      }
    }

    /// <summary>
    /// A left click on the new-search node opens the search dialog with an empty search.
    /// </summary>
    protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
    {
      if (e.Button == MouseButtons.Left && this._afContactsSearchNode != null && e.Node == this._afContactsSearchNode)
      {
        ANContactSearchInfo contactSearchInfo = new ANContactSearchInfo();
        this.SearchContacts(contactSearchInfo, true);
      }
      base.OnNodeMouseClick(e);
    }

    protected override void OnNodeMouseHover(TreeNodeMouseHoverEventArgs e)
    {
      // Hand cursor over the clickable new-search node, default cursor elsewhere.
      Cursor.Current = this._afContactsSearchNode == null || e.Node != this._afContactsSearchNode ? Cursors.Default : Cursors.Hand;
      base.OnNodeMouseHover(e);
    }

    /// <summary>
    /// Picks a channel icon from the plug-in ID and check-out state. Email and OCS plug-ins have
    /// their own icon sets, and any other plug-in or a null one falls back to the individual icons.
    /// Without check-out info the plain icon is used, otherwise the self or other variant by
    /// IsCheckedOutToMe; for example, an email plug-in checked out to another user gives
    /// SendMessageImageCheckedOutOther.
    /// </summary>
    private static ANTreeView.ImageIndices GetImageIndex(
      AFPlugIn plugin,
      AFCheckOutInfo checkoutInfo)
    {
      if (plugin != null)
      {
        if (plugin.ID == DeliveryChannelIDs.Email)
        {
          if (checkoutInfo == null)
            return ANTreeView.ImageIndices.SendMessageImage;
          return checkoutInfo.IsCheckedOutToMe ? ANTreeView.ImageIndices.SendMessageImageCheckedOutSelf : ANTreeView.ImageIndices.SendMessageImageCheckedOutOther;
        }
        if (plugin.ID == DeliveryChannelIDs.OCS)
        {
          if (checkoutInfo == null)
            return ANTreeView.ImageIndices.OcsNotificationUnassigned;
          return checkoutInfo.IsCheckedOutToMe ? ANTreeView.ImageIndices.OcsNotificationMe : ANTreeView.ImageIndices.OcsNotificationOther;
        }
      }
      if (checkoutInfo == null)
        return ANTreeView.ImageIndices.Individual;
      return checkoutInfo.IsCheckedOutToMe ? ANTreeView.ImageIndices.IndividualCheckedOutSelf : ANTreeView.ImageIndices.IndividualCheckedOutOther;
    }

    /// <summary>
    /// Shows the options dialog for a template that is being created; only OK applies the
    /// template's changes.
    /// </summary>
    private static void SetContactOptions(AFNotificationContactTemplate template)
    {
      using (ContactOptionsContainer contactOptionsContainer = new ContactOptionsContainer())
      {
        contactOptionsContainer.CreatingTemplate = true;
        contactOptionsContainer.Template = template;
        if (contactOptionsContainer.ShowDialog() != DialogResult.OK)
          return;
        template.ApplyChanges();
      }
    }

    /// <summary>
    /// Selecting on right-click makes a context menu or command act on the clicked node rather than
    /// on the previous selection.
    /// </summary>
    private void ANTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      try
      {
        if (e.Button != MouseButtons.Right)
          return;
        this.SelectedNode = e.Node;
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Warn(ex, "Error in ANTreeView_NodeMouseClick");
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
    }

    /// <summary>
    /// Completes a drop that ShowDeliveryMethodMenu deferred: the chosen item's Tag, a channel drag
    /// object or a template, is wrapped in a DataObject and passed to ContactDragDrop with the
    /// parent template kept in the menu's Tag. Since the item already has a channel or is a
    /// template, the second pass resolves it without another menu.
    /// </summary>
    private void deliveryMethodMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      try
      {
        object tag = e.ClickedItem.Tag;
        if (!(e.ClickedItem.Owner.Tag is AFNotificationContactTemplate))
          return;
        AFNotificationContactTemplate targetTemplate = e.ClickedItem.Owner.Tag as AFNotificationContactTemplate;
        DataObject dataObject = new DataObject(tag);
        this.ContactDragDrop(dataObject, targetTemplate);
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Warn(ex, "Error in deliveryMethodMenu_ItemClicked");
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
    }

    /// <summary>
    /// Handles PISystem changes, counting only sub-object events about contact templates. While
    /// hidden, internal templates that have a contact are only refreshed or removed where they are
    /// already shown; every other template is added or refreshed through AddContactToTreeview.
    /// Exceptions are only logged because this runs from a library event.
    /// </summary>
    private void system_Changed(object sender, AFChangedEventArgs e)
    {
      try
      {
        // FindObject resolves which object the event is about.
        AFObject afObject = e.FindObject(sender);
        if (!e.IsSubObjectEvent || !(afObject is AFNotificationContactTemplate contactTemplate))
          return;
        if (contactTemplate.Contact != null && this.HideInternalObjects)
          this.UpdateNode(contactTemplate);
        else
          this.AddContactToTreeview(contactTemplate);
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Debug(ex, "Error in system_Changed event handler");
      }
    }

    /// <summary>
    /// Handler that SignUpContact attaches to each shown contact and template; the sender is
    /// resolved to the changed object through FindObject, and failures are only logged.
    /// </summary>
    private void contact_Changed(object sender, AFChangedEventArgs e)
    {
      try
      {
        // Content and checkout changes refresh the node's text and icon (and move or remove it). A rename also
        // raises SelectedNodeRefreshed. Other actions are ignored. The library raises a change, a check-out or
        // check-in and a deletion as Change, CheckOut, DirtyCleared and Delete.
        switch (e.Action)
        {
          case AFChangeAction.Update:
          case AFChangeAction.CheckInSubObject:
          case AFChangeAction.CheckOutSubObject:
          case AFChangeAction.UndoCheckOutSubObject:
          case AFChangeAction.Change:
          case AFChangeAction.CheckOut:
          case AFChangeAction.DirtyCleared:
          case AFChangeAction.Delete:
            AFObject afObject = e.FindObject(sender);
            if (afObject is AFContact)
            {
              this.UpdateNode((AFContact) afObject);
              break;
            }
            if (!(afObject is AFNotificationContactTemplate))
              break;
            this.UpdateNode((AFNotificationContactTemplate) afObject);
            break;
          case AFChangeAction.Rename:
            AFObject renamedObject = e.FindObject(sender);
            if (renamedObject is AFContact)
              this.UpdateNode((AFContact) renamedObject);
            else if (renamedObject is AFNotificationContactTemplate)
              this.UpdateNode((AFNotificationContactTemplate) renamedObject);
            this.OnSelectedNodeRefreshed();
            break;
        }
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Debug(ex, "Error in contact_Changed event handler");
      }
    }

    /// <summary>
    /// Builds the shared image list once; GetDeliveryMethodMenu also reads images from it by
    /// ImageIndices value, so it relies on the same order. Magenta pixels are drawn transparent.
    /// </summary>
    private void InitializeImageList()
    {
      if (this.ImageList != null)
        return;
      this.ImageList = new ImageList()
      {
        ColorDepth = ColorDepth.Depth32Bit,
        TransparentColor = Color.Magenta,
        Images = {
          Resources.ContactIcon,
          Resources.ContactCheckedOutSelfIcon,
          Resources.ContactCheckedOutOtherIcon,
          Resources.FaxImage,
          Resources.HomeImage,
          Resources.PhoneImage,
          Resources.SendMessageImage,
          Resources.SendMessageImageCheckedOutSelf,
          Resources.SendMessageImageCheckedOutOther,
          Resources.WebGlobeImage,
          Resources.EnvelopeImage,
          Resources.GroupIcon,
          Resources.GroupCheckedOutSelfIcon,
          Resources.GroupCheckedOutOtherIcon,
          Resources.GroupNewIcon,
          Resources.EscalationIcon,
          Resources.EscalationCheckedOutSelfIcon,
          Resources.EscalationCheckedOutOtherIcon,
          Resources.EscalationNewIcon,
          Resources.Notification,
          Resources.NotificationCheckedOutSelf,
          Resources.NotificationCheckedOutOther,
          Resources.ADContactIcon,
          Resources.IndividualIcon,
          Resources.IndividualCheckedOutSelfIcon,
          Resources.IndividualCheckedOutOtherIcon,
          Resources.SearchIcon,
          Resources.NewSearchIcon,
          Resources.FolderOpenIcon,
          Resources.CategoryFolderImage,
          Resources.NotificationTemplate,
          Resources.NotificationTemplateCheckedOutSelf,
          Resources.NotificationTemplateCheckedOutOther,
          Resources.OcsNotificationUnassigned,
          Resources.OcsNotificationMe,
          Resources.OcsNotificationOther
        }
      };
    }

    /// <summary>
    /// Turns drop data into a template. A dragged TreeNode supplies its Tag; other data is tried as
    /// a drag object, then a template, then a contact, and a failed cast returns null. A drag
    /// object with a channel yields its internal template, which is created and prompted for if
    /// missing; a contact or a channel-less drag object shows the delivery-method menu and yields
    /// null; a template is used directly; anything else gives null.
    /// </summary>
    private AFNotificationContactTemplate GetTemplateFromDraggedObject(
      IDataObject dataObject,
      object parent)
    {
      AFNotificationContactTemplate fromDraggedObject = null;
      object data = null;
      TreeNode draggedNode = dataObject.GetData(typeof (TreeNode)) as TreeNode;
      if (draggedNode != null)
      {
        data = draggedNode.Tag;
      }
      else
      {
        try
        {
          data = (NotificationContactDragObject) dataObject.GetData(typeof (NotificationContactDragObject));
          if (data == null)
          {
            data = (AFNotificationContactTemplate) dataObject.GetData(typeof (AFNotificationContactTemplate));
            if (data == null)
              data = (AFContact) dataObject.GetData(typeof (AFContact));
          }
        }
        catch
        {
          return null;
        }
      }
      if (data is NotificationContactDragObject dragObject)
      {
        AFContact contact = dragObject.Contact;
        if (contact == null)
          return null;
        if (dragObject.DeliveryChannelPlugIn != null)
          fromDraggedObject = ANTreeView.GetNotificationContactTemplate(dragObject, dragObject.DeliveryChannelPlugIn.UniqueID, true, true);
        else
          return this.ShowDeliveryMethodMenu(parent, contact);
      }
      else if (data is AFNotificationContactTemplate notificationContactTemplate)
      {
        fromDraggedObject = notificationContactTemplate;
      }
      else if (data is AFContact afContact)
      {
        return this.ShowDeliveryMethodMenu(parent, afContact);
      }
      return fromDraggedObject;
    }

    /// <summary>
    /// Pops up the delivery-method menu at the cursor with the parent kept in its Tag and returns
    /// null, so the caller stops; the choice arrives later through deliveryMethodMenu_ItemClicked.
    /// </summary>
    private AFNotificationContactTemplate ShowDeliveryMethodMenu(
      object parent,
      AFContact contact)
    {
      ContextMenuStrip deliveryMethodMenu = this.GetDeliveryMethodMenu(contact);
      if (deliveryMethodMenu == null)
        return null;
      deliveryMethodMenu.Tag = parent;
      deliveryMethodMenu.ItemClicked += new ToolStripItemClickedEventHandler(this.deliveryMethodMenu_ItemClicked);
      deliveryMethodMenu.Show(Cursor.Position);
      return null;
    }

    /// <summary>
    /// Only a node tagged with a template is handled, and only after a Yes answer. The template is
    /// removed from the parent's member list when present and the node is removed either way; only
    /// the membership is dropped, not the template itself.
    /// </summary>
    private void DeleteSelectedContact(AFNotificationContactTemplate parentTemplate)
    {
      if (!(this.SelectedNode.Tag is AFNotificationContactTemplate tag) || ANDrawingHelper.ShowQuestionMessage(this, LocalizedResources.N_ConfirmContactDelete, null, string.Format(LocalizedResources.QP_Delete, tag.Name)) != DialogResult.Yes)
        return;
      using (new ANWaitCursorHelper())
      {
        try
        {
          if (parentTemplate.NotificationContactTemplates.Contains(tag))
            parentTemplate.NotificationContactTemplates.Remove(tag);
          this.SelectedNode.Remove();
        }
        catch (Exception ex)
        {
          ANDrawingHelper.DisplayErrorMessage(this, null, LocalizedResources.E_CouldNotDeleteContact, ex);
        }
      }
    }

    /// <summary>
    /// Adds, refreshes or removes the node for a template and gives null for any other object. The
    /// target collection comes from nodes, or else from GroupItems and the contact type, and all
    /// updates run between BeginUpdate and EndUpdate.
    /// </summary>
    private TreeNode AddContactToTreeviewInternal(
      AFObject droppedObject,
      TreeNodeCollection nodes)
    {
      AFNotificationContactTemplate contactTemplate = droppedObject as AFNotificationContactTemplate;
      if (contactTemplate == null)
        return null;
      TreeNode templateNode = null;
      this.BeginUpdate();
      try
      {
        if (nodes == null)
        {
          if (this.GroupItems)
          {
            switch (contactTemplate.ContactType)
            {
              case AFNotificationContactType.Group:
                nodes = this.GroupsNode.Nodes;
                break;
              case AFNotificationContactType.Escalation:
                nodes = this.EscalationsNode.Nodes;
                break;
              case AFNotificationContactType.Individual:
                nodes = this.IndividualsNode.Nodes;
                break;
              default:
                nodes = this.Nodes;
                break;
            }
          }
          else
            nodes = this.Nodes;
        }
        // The lookup is not recursive, so the same template may also appear elsewhere, for example
        // as a member under another template's node.
        TreeNode[] source = nodes.Find(contactTemplate.UniqueID, false);
        string text = string.Empty;
        if (!contactTemplate.IsDeleted)
        {
          // With ShowChildren, escalations show their timeout as '<name> (<period label>:
          // <timeout>)' and individuals use GetNameToDisplay; otherwise the plain name is used.
          if (this.ShowChildren)
          {
            switch (contactTemplate.ContactType)
            {
              case AFNotificationContactType.Group:
                text = string.Format("{0}", contactTemplate.Name);
                break;
              case AFNotificationContactType.Escalation:
                text = string.Format("{0} ({1}: {2})", contactTemplate.Name, LocalizedResources.N_EscalationPeriod, contactTemplate.EscalationTimeout);
                break;
              case AFNotificationContactType.Individual:
                text = this.GetNameToDisplay(contactTemplate);
                break;
              default:
                text = contactTemplate.Name;
                break;
            }
          }
          else
            text = contactTemplate.Name;
        }
        // Two nodes with the same key in one collection throw ANException, which reaches the
        // caller after EndUpdate runs.
        if (source.Length > 1)
          throw new ANException("More than one node found with this name: " + contactTemplate.Name);
        if (source.Length == 1)
        {
          templateNode = source[0];
          if (contactTemplate.IsDeleted)
          {
            templateNode.Remove();
            return null;
          }
          templateNode.Text = text;
        }
        else
        {
          // A deleted template that is not shown is simply skipped.
          if (contactTemplate.IsDeleted)
            return null;
          templateNode = new TreeNode(text);
          // Only new nodes are signed up and, with ShowChildren, filled with member templates;
          // refreshing an existing node leaves its children alone.
          this.SignUpContact(contactTemplate);
          nodes.Add(templateNode);
          if (this.ShowChildren)
          {
            foreach (AFNotificationContactTemplate template in (AFCollection<AFNotificationContactTemplate>) contactTemplate.NotificationContactTemplates)
              this.AddContactToTreeview(template, templateNode.Nodes);
          }
        }
        templateNode.Name = contactTemplate.UniqueID;
        templateNode.Tag = contactTemplate;
        templateNode.ToolTipText = contactTemplate.Description;
        int imageIndex;
        templateNode.SelectedImageIndex = imageIndex = this.GetImageIndex(contactTemplate, true);
        templateNode.ImageIndex = imageIndex;
        // Root lines are turned on once any template is shown.
        this.ShowRootLines = true;
      }
      finally
      {
        this.EndUpdate();
      }
      return templateNode;
    }

    /// <summary>
    /// Internal templates with a contact and channel are shown as '&lt;contact&gt; -
    /// &lt;channel&gt;', such as 'Ops - Email', instead of their stored name, which ends in '*'
    /// when GetNotificationContactTemplate made it.
    /// </summary>
    private string GetNameToDisplay(AFNotificationContactTemplate template)
    {
      return template.IsInternal && template.Contact != null && template.DeliveryChannel != null ? string.Format("{0} - {1}", template.Contact.Name, template.DeliveryChannel.Name) : template.Name;
    }

    /// <summary>
    /// Icon index for a template (isTemplate true) or a contact. For templates, no check-out or
    /// ShowCheckOuts off gives the plain icon per type, a check-out to the current user the self
    /// variant, and otherwise the other variant; individuals use the channel-specific icon except
    /// when checked out to someone else. Contacts defined by Active Directory get ADContact for
    /// users and Group otherwise, whatever their check-out state. Anything unmatched gives 0, the
    /// Contact icon.
    /// </summary>
    private int GetImageIndex(AFObject obj, bool isTemplate)
    {
      AFContact afContact = obj is AFContact ? (AFContact) obj : null;
      AFNotificationContactTemplate contactTemplate = obj is AFNotificationContactTemplate ? (AFNotificationContactTemplate) obj : null;
      if (isTemplate)
      {
        if (contactTemplate.CheckOutInfo == null || !this.ShowCheckOuts)
        {
          switch (contactTemplate.ContactType)
          {
            case AFNotificationContactType.Individual:
              return (int) ANTreeView.GetImageIndex(contactTemplate.DeliveryChannelPlugIn, null);
            case AFNotificationContactType.Group:
              return (int) ANTreeView.ImageIndices.Group;
            case AFNotificationContactType.Escalation:
              return (int) ANTreeView.ImageIndices.Escalation;
          }
        }
        else if (contactTemplate.CheckOutInfo.IsCheckedOutToMe)
        {
          switch (contactTemplate.ContactType)
          {
            case AFNotificationContactType.Individual:
              return (int) ANTreeView.GetImageIndex(contactTemplate.DeliveryChannelPlugIn, contactTemplate.CheckOutInfo);
            case AFNotificationContactType.Group:
              return (int) ANTreeView.ImageIndices.GroupCheckedOutSelf;
            case AFNotificationContactType.Escalation:
              return (int) ANTreeView.ImageIndices.EscalationCheckedOutSelf;
          }
        }
        else
        {
          switch (contactTemplate.ContactType)
          {
            case AFNotificationContactType.Individual:
              return (int) ANTreeView.ImageIndices.IndividualCheckedOutOther;
            case AFNotificationContactType.Group:
              return (int) ANTreeView.ImageIndices.GroupCheckedOutOther;
            case AFNotificationContactType.Escalation:
              return (int) ANTreeView.ImageIndices.EscalationCheckedOutOther;
          }
        }
      }
      else if (afContact != null)
      {
        if (afContact.IsDefinedByActiveDirectory)
          return afContact.ContactType == AFContactType.User ? (int) ANTreeView.ImageIndices.ADContact : (int) ANTreeView.ImageIndices.Group;
        if (afContact.CheckOutInfo == null || !this.ShowCheckOuts)
          return (int) ANTreeView.ImageIndices.Contact;
        return afContact.CheckOutInfo.IsCheckedOutToMe ? (int) ANTreeView.ImageIndices.ContactCheckedOutSelf : (int) ANTreeView.ImageIndices.ContactCheckedOutOther;
      }
      return 0;
    }

    /// <summary>
    /// Refreshes every node anywhere in the tree keyed by the contact's UniqueID, since one contact
    /// can appear under the recent contacts folder, search results and the root. A deleted contact
    /// loses all its nodes and its change subscription.
    /// </summary>
    private void UpdateNode(AFContact contact)
    {
      if (contact == null)
        return;
      foreach (TreeNode node in this.Nodes.Find(contact.UniqueID, true))
      {
        if (contact.IsDeleted)
        {
          node.Remove();
        }
        else
        {
          int imageIndex = this.GetImageIndex(contact, false);
          if (node.Text != contact.Name)
          {
            node.Text = contact.Name;
            // SelectedNodeRenamed is raised only when the text actually changed on the selected
            // node.
            if (node.IsSelected)
              this.OnSelectedNodeRenamed();
          }
          node.ToolTipText = contact.Description;
          node.ImageIndex = imageIndex;
          node.SelectedImageIndex = imageIndex;
          if (this.ShowDeliveryMethods)
          {
            // Channel children are refreshed by blank-and-sweep: channel and internal-template
            // children are blanked, channels still offered get their text back or a new node, and
            // whatever stays blank is removed. For example, if the contact's email is cleared and
            // GetDragObjects stops offering the email channel, its node stays blank and is
            // removed. Children tagged with non-internal templates keep their text.
            try
            {
              this.BeginUpdate();
              foreach (TreeNode treeNode in node.Nodes)
              {
                if (treeNode.Tag is AFNotificationContactTemplate)
                {
                  if ((treeNode.Tag as AFNotificationContactTemplate).IsInternal)
                    treeNode.Text = string.Empty;
                }
                else
                  treeNode.Text = string.Empty;
              }
              foreach (NotificationContactDragObject dragObject in this.GetDragObjects(contact))
              {
                if (dragObject.DeliveryChannelPlugIn != null)
                {
                  string text = string.Format("{0} - {1}", dragObject.Contact.Name, dragObject.DeliveryChannelPlugIn.Name);
                  // Channel nodes are matched by Name, which is the plug-in name; a child renamed
                  // to a template's UniqueID by OnBeforeExpand does not match and is replaced by a
                  // new channel node.
                  TreeNode[] treeNodeArray = node.Nodes.Find(dragObject.DeliveryChannelPlugIn.Name, false);
                  TreeNode channelNode;
                  if (treeNodeArray.Count<TreeNode>() != 0)
                  {
                    channelNode = treeNodeArray.First<TreeNode>();
                    channelNode.Text = text;
                  }
                  else
                  {
                    channelNode = node.Nodes.Add(text);
                    channelNode.Tag = dragObject;
                  }
                  ANTreeView.ImageIndices channelImageIndex = ANTreeView.GetImageIndex(dragObject.DeliveryChannelPlugIn, null);
                  channelNode.Name = dragObject.DeliveryChannelPlugIn.Name;
                  channelNode.ImageIndex = (int) channelImageIndex;
                  channelNode.SelectedImageIndex = (int) channelImageIndex;
                }
              }
              // Blank nodes are collected first and removed afterwards, so the collection is not
              // changed while it is being enumerated.
              List<TreeNode> treeNodeList = new List<TreeNode>();
              foreach (TreeNode childNode in node.Nodes)
              {
                if (childNode.Text.Length == 0)
                  treeNodeList.Add(childNode);
              }
              foreach (TreeNode blankNode in treeNodeList)
                blankNode.Remove();
            }
            finally
            {
              this.EndUpdate();
            }
          }
        }
      }
      if (!contact.IsDeleted)
        return;
      this.RemoveContactSignUp(contact);
    }

    /// <summary>
    /// Refreshes every node keyed by the template's UniqueID. A node is removed when the template
    /// is deleted, or when HideInternalObjects hides it as internal (it has a Contact), unless its
    /// parent is a contact node whose drag object Property is None, where such channel templates
    /// belong. With GroupItems, a node whose type has changed is moved to the matching folder.
    /// </summary>
    private void UpdateNode(AFNotificationContactTemplate contact)
    {
      if (contact == null)
        return;
      foreach (TreeNode node in this.Nodes.Find(contact.UniqueID, true))
      {
        bool hideInternal = false;
        if (this.HideInternalObjects && !contact.IsDeleted)
        {
          hideInternal = contact.Contact != null;
          if (hideInternal && node.Parent != null && node.Parent.Tag is NotificationContactDragObject && ((NotificationContactDragObject) node.Parent.Tag).Property == AFContactProperty.None)
            hideInternal = false;
        }
        if (contact.IsDeleted | hideInternal)
        {
          node.Remove();
        }
        else
        {
          int imageIndex = this.GetImageIndex(contact, true);
          // Non-internal templates always have their text rewritten and, when selected, raise
          // SelectedNodeRenamed, even if the name is the same.
          if (node.Text != contact.Name || !contact.IsInternal)
          {
            node.Text = contact.Name;
            if (node.IsSelected)
              this.OnSelectedNodeRenamed();
          }
          node.ToolTipText = contact.Description;
          node.ImageIndex = imageIndex;
          node.SelectedImageIndex = imageIndex;
          // Moves happen only between the three folders; a node under any other parent, such as a
          // member under another template, stays where it is. Example: a node under GroupsNode
          // whose template is now an escalation moves to EscalationsNode.
          if (this.GroupItems)
          {
            switch (contact.ContactType)
            {
              case AFNotificationContactType.Escalation:
                if (node.Parent != this.GroupsNode && node.Parent != this.IndividualsNode)
                  break;
                node.Remove();
                this.EscalationsNode.Nodes.Add(node);
                break;
              case AFNotificationContactType.Group:
                if (node.Parent != this.EscalationsNode && node.Parent != this.IndividualsNode)
                  break;
                node.Remove();
                this.GroupsNode.Nodes.Add(node);
                break;
              case AFNotificationContactType.Individual:
                if (node.Parent != this.GroupsNode && node.Parent != this.EscalationsNode)
                  break;
                node.Remove();
                this.IndividualsNode.Nodes.Add(node);
                break;
            }
          }
        }
      }
      if (!contact.IsDeleted)
        return;
      this.RemoveContactSignUp(contact);
    }

    /// <summary>
    /// Shared lazy getter for the root folders: creates the node once with the folder image and
    /// inserts it at the given root position whenever it is in no tree. Errors are logged and
    /// shown, and the node is returned even if it is still null.
    /// </summary>
    private TreeNode InitializeTreeNode(
      ref TreeNode node,
      ANTreeView.ImageIndices image,
      string label,
      int position)
    {
      try
      {
        if (node == null)
        {
          int imageIndex = (int) image;
          node = new TreeNode(label, imageIndex, imageIndex);
        }
        if (node.TreeView == null)
          this.Nodes.Insert(position, node);
      }
      catch (Exception ex)
      {
        ANTreeView._Logger.Debug(string.Format("Could not initialize tree node, {0}, position={1}", label, position));
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
      return node;
    }

    /// <summary>
    /// Subscribes contact_Changed once per object; null is ignored and the tracking list is created
    /// on first use.
    /// </summary>
    private void SignUpContact(IAFChangedEvent contact)
    {
      if (contact == null)
        return;
      if (this._signedupContats == null)
        this._signedupContats = new List<IAFChangedEvent>();
      if (this._signedupContats.Contains(contact))
        return;
      // Removing before adding keeps at most one contact_Changed handler on the object.
      contact.Changed -= new EventHandler<AFChangedEventArgs>(this.contact_Changed);
      contact.Changed += new EventHandler<AFChangedEventArgs>(this.contact_Changed);
      this._signedupContats.Add(contact);
    }

    /// <summary>
    /// Unsubscribes only objects recorded by SignUpContact; any other object is ignored.
    /// </summary>
    private void RemoveContactSignUp(IAFChangedEvent contact)
    {
      if (contact == null)
        return;
      if (this._signedupContats != null && this._signedupContats.Contains(contact))
      {
        this._signedupContats.Remove(contact);
        contact.Changed -= new EventHandler<AFChangedEventArgs>(this.contact_Changed);
      }
    }

    /// <summary>
    /// Builds the menu offered when a contact is dropped: one item per usable delivery channel,
    /// labelled '&lt;contact&gt; - &lt;plug-in&gt;' and tagged with its drag object, then one per
    /// non-internal template of the contact, tagged with the template. Images come from ImageList
    /// by index. On failure the menu is disposed and the exception rethrown; otherwise the caller
    /// owns the menu.
    /// </summary>
    private ContextMenuStrip GetDeliveryMethodMenu(AFContact contact)
    {
      ContextMenuStrip deliveryMethodMenu = new ContextMenuStrip();
      try
      {
        NotificationContactDragObject[] dragObjects = this.GetDragObjects(contact);
        if (dragObjects.Count<NotificationContactDragObject>() != 0)
        {
          foreach (NotificationContactDragObject dragObject in dragObjects)
          {
            if (dragObject.DeliveryChannelPlugIn != null)
            {
              string text = string.Format("{0} - {1}", dragObject.Contact.Name, dragObject.DeliveryChannelPlugIn.Name);
              ANTreeView.ImageIndices imageIndex = ANTreeView.GetImageIndex(dragObject.DeliveryChannelPlugIn, null);
              ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(text);
              toolStripMenuItem.Image = this.ImageList.Images[(int) imageIndex];
              toolStripMenuItem.Tag = dragObject;
              deliveryMethodMenu.Items.Add(toolStripMenuItem);
            }
          }
        }
        List<AFSearchTokenBase> afSearchTokenBaseList = new List<AFSearchTokenBase>()
        {
          new AFSearchFilterToken(AFSearchFilter.Contact, "{" + contact.UniqueID + "}", AFSearchOperator.Equal),
          new AFSearchFilterToken(AFSearchFilter.SortField, AFSortField.Name.ToString(), AFSearchOperator.Equal),
          new AFSearchFilterToken(AFSearchFilter.SortOrder, AFSortOrder.Ascending.ToString(), AFSearchOperator.Equal)
        };
        using (AFNotificationContactTemplateSearch contactTemplateSearch = new AFNotificationContactTemplateSearch(contact.PISystem, "SearchSortedByNameAscending", (IList<AFSearchTokenBase>) afSearchTokenBaseList)
        {
          ThrowOnError = false
        })
        {
          foreach (AFNotificationContactTemplate template in contactTemplateSearch.FindObjects(0, false, 0) ?? new List<AFNotificationContactTemplate>())
          {
            if (!template.IsInternal)
            {
              // Template items use the same icon rule as template nodes.
              int templateImageIndex = this.GetImageIndex(template, true);
              ToolStripMenuItem templateMenuItem = new ToolStripMenuItem(template.Name);
              templateMenuItem.Image = this.ImageList.Images[templateImageIndex];
              templateMenuItem.Tag = template;
              deliveryMethodMenu.Items.Add(templateMenuItem);
            }
          }
          if (deliveryMethodMenu.Items != null && deliveryMethodMenu.Items.Count == 1)
            deliveryMethodMenu.Items.RemoveAt(deliveryMethodMenu.Items.Add(new ToolStripSeparator()));
        }
      }
      catch (Exception)
      {
        deliveryMethodMenu.Dispose();
        throw;
      }
      return deliveryMethodMenu;
    }

    /// <summary>
    /// Lists the delivery channels usable for a contact, one drag object per plug-in. Email needs a
    /// non-empty EMail; OCS needs a canonical name plus a SIP address from the lookup, and a failed
    /// lookup is logged and the plug-in skipped. Other plug-ins, an email plug-in with no EMail and
    /// an OCS plug-in with no canonical name are checked through the ContactPropertyAttribute on
    /// the plug-in's type.
    /// </summary>
    private NotificationContactDragObject[] GetDragObjects(AFContact contact)
    {
      AFPlugIns deliveryChannelPlugIns = contact.PISystem.DeliveryChannelPlugIns;
      // A missing plug-in collection gives an empty array.
      if (deliveryChannelPlugIns == null)
        return new NotificationContactDragObject[] { };
      List<NotificationContactDragObject> contactDragObjectList = new List<NotificationContactDragObject>(((AFCollection<AFPlugIn>) deliveryChannelPlugIns).Count);
      foreach (AFPlugIn plugIn in (AFCollection<AFPlugIn>) deliveryChannelPlugIns)
      {
        if (!this.ShowUnconfiguredDeliveryChannelPlugins && !DeliveryChannelHelper.IsGloballyConfigured(plugIn))
          continue;
        Type plugInType = plugIn.GetPlugInType();
        if (plugIn.ID == DeliveryChannelIDs.Email)
        {
          if (!string.IsNullOrEmpty(contact.EMail))
          {
            contactDragObjectList.Add(new NotificationContactDragObject(contact, plugIn));
            continue;
          }
        }
        else if (plugIn.ID == DeliveryChannelIDs.OCS && !string.IsNullOrEmpty(contact.CanonicalName))
        {
          try
          {
            if (!string.IsNullOrEmpty(NotificationConfigurationHelper.LookupSipAddressForContact(contact)))
              contactDragObjectList.Add(new NotificationContactDragObject(contact, plugIn));
          }
          catch (Exception ex)
          {
            ANTreeView._Logger.Debug(ex, "Could not look up SIP address for " + contact.CanonicalName);
          }
          continue;
        }
        // Only the first attribute is used: its trimmed Value is compared to AFContact property
        // names ignoring case, and the first match decides. A string property must be non-empty
        // and any other type non-null; with no attribute or no matching property the plug-in is
        // skipped.
        object[] customAttributes = plugInType.GetCustomAttributes(typeof (AFDeliveryChannel.ContactPropertyAttribute), true);
        if (customAttributes == null || customAttributes.Length == 0)
          continue;
        string propertyName = ((AFDeliveryChannel.ContactPropertyAttribute) customAttributes[0]).Value.Trim();
        if (string.IsNullOrEmpty(propertyName))
          continue;
        foreach (PropertyInfo property in typeof (AFContact).GetProperties())
        {
          if (string.Compare(propertyName, property.Name, true) == 0)
          {
            object value = property.GetValue(contact, (object[]) null);
            if (property.PropertyType == typeof (string))
            {
              if (!string.IsNullOrEmpty((string) value))
                contactDragObjectList.Add(new NotificationContactDragObject(contact, plugIn));
            }
            else if (value != null)
              contactDragObjectList.Add(new NotificationContactDragObject(contact, plugIn));
            break;
          }
        }
      }
      return contactDragObjectList.ToArray();
    }

    /// <summary>
    /// The delegate is copied before the null check so that a handler removed in between cannot
    /// lead to a call on null.
    /// </summary>
    private void OnSelectedNodeRenamed()
    {
      EventHandler selectedNodeRenamed = this.SelectedNodeRenamed;
      if (selectedNodeRenamed == null)
        return;
      selectedNodeRenamed(this, EventArgs.Empty);
    }

    /// <summary>
    /// Same copy-then-invoke pattern for SelectedNodeRefreshed.
    /// </summary>
    private void OnSelectedNodeRefreshed()
    {
      EventHandler selectedNodeRefreshed = this.SelectedNodeRefreshed;
      if (selectedNodeRefreshed == null)
        return;
      selectedNodeRefreshed(this, EventArgs.Empty);
    }
  }
}
