/*
 * Shows the contacts of one PI System in a tree and lets the user select, create, delete, search
 * and secure them. Setting Database or PISystem picks the server, keeps the two consistent and
 * works out write permission. UpdateNow rebuilds the tree and keeps searches, recent contacts and
 * the selected node across the rebuild. A selection change runs in a fixed order: BeforeSelect
 * saves the outgoing contact and cancels the change if saving fails, AfterSelect turns the node's
 * Tag into _contact, SetMenuItems enables the matching commands, and then SelectedContactChanged
 * is raised. The "new" menu items only raise NewContactClicked; a client does the actual creation
 * by calling the public CreateNew* methods, which save to the server before adding and selecting
 * the new node.
 */
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI;
using OSIsoft.PINotifications.Legacy.Common.UI;
using OSIsoft.PINotifications.Legacy.Common;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns
{
    /// <summary>
    /// Control that allows for browsing and editing contacts.
    /// </summary>
    public sealed class ANContactBrowser : ANUserControl
    {
        /// <summary>
        /// The type of new contact that will be created.
        /// </summary>
        public enum NewContactType
        {
            /// <summary>
            /// The context-menu and toolbar create items both raise these values; AFContact is
            /// raised by tsmiNewContact and tsmiAddContact.
            /// </summary>
            AFContact,
            Escalation,
            Group,
            Individual
        }

        /// <summary>
        /// EventArg class used to notify a client that a NewContactType has occurred.
        /// </summary>
        public sealed class NewContactClickedEventArgs : EventArgs
        {
            /// <summary>
            /// Stores the requested type in a get-only property, so handlers cannot change it.
            /// </summary>
            public NewContactClickedEventArgs(NewContactType type)
            {
                NewContactType = type;
            }

            /// <summary>
            /// The new type that should be created.
            /// </summary>
            public NewContactType NewContactType { get; }
        }

        /// <summary>
        /// Used for trace enter/exit markers and for logging exceptions that the handlers below
        /// catch.
        /// </summary>
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Security item checked to decide whether contacts can be created on the server.
        /// </summary>
        private const AFSecurityItem ServerSecurityItem = AFSecurityItem.Contact;

        /// <summary>
        /// Security item checked before creating a notification contact template for a delivery method.
        /// </summary>
        private const AFSecurityItem NotificationContactsSecurityItem = AFSecurityItem.NotificationContactTemplate;

        /// <summary>
        /// Each node's Tag holds what the handlers switch on: an AFContact, an
        /// AFNotificationContactTemplate, a NotificationContactDragObject, a PISystem or null.
        /// </summary>
        private ANTreeView tvContacts;
        /// <summary>
        /// The Database and PISystem setters keep this in step with _piSystem, so its PISystem is
        /// always _piSystem when both are set.
        /// </summary>
        private AFDatabase _legacyDatabase;
        /// <summary>
        /// While this is null, UpdateNow returns at once and the tree is left as it is.
        /// </summary>
        private PISystem _piSystem;
        private ContextMenuStrip cmsContacts;
        private IContainer components;
        private ToolStripMenuItem tsmiNewContact;
        private ToolStripMenuItem tsmiDelete;
        private ToolStripMenuItem tsmiNewGroup;
        private ToolStripMenuItem tsmiNewEscalation;
        private ToolStripSeparator tsmiDeleteSeparator;
        private ToolStripMenuItem tsmiEditSecurity;
        private ToolStripSeparator tsmiSecuritySeparator;
        private ToolStrip toolStrip1;
        private ToolStripContainer toolStripContainer1;
        private ToolStripButton tsbDelete;
        private ToolStripMenuItem tsmiNewIndividual;
        private ToolStripDropDownButton tsbNew;
        private ToolStripMenuItem tsmiAddContact;
        private ToolStripMenuItem tsmiAddEscalation;
        private ToolStripMenuItem tsmiAddGroup;
        private ToolStripMenuItem tsmiAddIndividual;
        private ToolStripButton tsbSearchContacts;
        private ToolStripTextBox tstxtSearchContacts;
        /// <summary>
        /// The object that AfterSelect resolves from the selected node. It can differ from the
        /// node's Tag: a drag object with a delivery plug-in resolves to its contact template.
        /// </summary>
        private object _contact;
        /// <summary>
        /// Node added for the current user in UpdateNow; SetMenuItems keeps "new contact" disabled
        /// while this node is selected.
        /// </summary>
        private TreeNode _myContactNode;
        /// <summary>
        /// When true, UpdateNow loads only the AF contacts and skips the notification contact
        /// templates and the current-user node.
        /// </summary>
        private bool _onlyShowAFContact;
        /// <summary>
        /// Computed once in the PISystem setter from the Contact security item; it gates tsbNew and
        /// every create item that SetMenuItems enables.
        /// </summary>
        private bool _canWrite;
        /// <summary>
        /// Forwarded to the tree view by the CompatibilityHelper setter.
        /// </summary>
        private ICompatibilityHelper _compatibilityHelper;

        /// <summary>
        /// Load a new set of contacts from the pi system.
        /// </summary>
        public override void UpdateNow()
        {
            // With no PI System there is nothing to load.
            if (_piSystem == null)
                return;

            _Logger.TraceEnter();

            // Searches and recent contacts are captured before Clear discards them; the finally
            // block puts them back whether or not the reload succeeds.
            string selectedNodeName = null;
            var searchInfo = tvContacts.PersistContactSearches();
            var recentContacts = tvContacts.PersistRecentContacts();

            try
            {
                // While IsInitializing is set, the BeforeSelect and AfterSelect handlers return
                // without work, so clearing and refilling the tree neither saves contacts nor
                // raises selection events.
                IsInitializing = true;

                // Paired with the EndUpdate in the finally block, so the tree repaints once after
                // the whole rebuild.
                tvContacts.BeginUpdate();

                // The selection is remembered by node Name because Clear replaces every node
                // object.
                if (tvContacts.SelectedNode != null)
                    selectedNodeName = tvContacts.SelectedNode.Name;

                tvContacts.Clear();

                using (new ANWaitCursorHelper(this, LocalizedResources.N_ReadingContacts))
                {
                    // AF contacts are loaded in both modes; templates and the current user are
                    // loaded only when not in AF-only mode.
                    tvContacts.AddContactToTreeview(_piSystem);

                    if (!_onlyShowAFContact)
                    {
                        AFNotificationContactTemplates notificationContactTemplates = _piSystem.NotificationContactTemplates;
                        // The template collection is sorted in place before it is handed to the
                        // tree.
                        notificationContactTemplates.Sort();
                        tvContacts.AddContactsToTreeview(notificationContactTemplates);

                        try
                        {
                            // This lookup has its own try block, so a failure to find the current
                            // user is only logged and the rest of the tree stays loaded.
                            AFContact currentUser = AFContact.GetCurrentUser(_piSystem);

                            if (currentUser != null)
                                _myContactNode = tvContacts.AddContactToTreeview(currentUser, tvContacts.Nodes);
                        }
                        catch (Exception e)
                        {
                            // Debug level only; no message is shown for this failure.
                            _Logger.Debug(e, "Exception in UpdateNow while adding current user");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any other load failure is logged and shown, and the finally block still restores
                // searches and the selection on whatever was loaded.
                _Logger.Debug(e, "Exception in UpdateNow");
                ANDrawingHelper.DisplayErrorMessage(this, null, LocalizedResources.E_WhenRefreshingContactList, e);
            }
            finally
            {
                try
                {
                    // IsInitializing is cleared only after searches and recent contacts are back,
                    // and before reselecting, so the selection handlers run for the restored node.
                    tvContacts.RestoreSearches(searchInfo);
                    recentContacts.Sort();
                    tvContacts.RestoreRecentContacts(recentContacts);
                    IsInitializing = false;

                    if (selectedNodeName != null)
                    {
                        // Searches all levels by Name. When several nodes share the old name, the
                        // first match is selected.
                        TreeNode[] nodes = tvContacts.Nodes.Find(selectedNodeName, true);

                        // If the old node no longer exists, the first root node is selected and
                        // AfterSelect is called for it. If nothing was selected before the reload,
                        // no node is selected.
                        if (nodes.Length >= 1)
                            tvContacts.SelectedNode = nodes[0];
                        else if (tvContacts.Nodes.Count > 0)
                        {
                            tvContacts.SelectedNode = tvContacts.Nodes[0];
                            tvContacts_AfterSelect(this, new TreeViewEventArgs(tvContacts.SelectedNode));
                        }
                    }

                    // The inner try/finally makes sure TraceExit is logged even if restoring or
                    // base.UpdateNow throws.
                    tvContacts.EndUpdate();
                    base.UpdateNow();
                }
                finally
                {
                    _Logger.TraceExit();
                }
            }
        }

        /// <summary>
        /// Load the resource strings used by this control.
        /// </summary>
        protected override void LoadResourceStrings()
        {
            // Gray text marks the search box as showing its placeholder; tstxtSearchContacts_Enter
            // tests for this colour to decide whether to clear it.
            tstxtSearchContacts.ForeColor = SystemColors.GrayText;

            tsbSearchContacts.Image = Resources.SearchIcon.ToBitmap();
        }

        /// <summary>
        /// This control is usually paired with another that provides a way to show additional information
        /// about the selected object.
        /// </summary>
        public event TreeViewCancelEventHandler BeforeSelectedContactChanged;

        /// <summary>
        /// This control is usually paired with another that provides a way to show additional information
        /// about the selected object.
        /// </summary>
        public event EventHandler SelectedContactChanged;

        /// <summary>
        /// Event that gets raised whenever a new contact has been created.
        /// This event gets raised regardless of where it is initiated from,
        /// except for when called from UpdateNow().  Use PropertyGrid.PropertyValueChanged
        /// for more general event notification.
        /// </summary>
        [Browsable(true)]
        public event EventHandler NewContactCreated;

         /// <summary>
        /// Event that gets raised whenever the selected contact object has been refreshed.
        /// This event gets raised regardless of where it is initiated from,
        /// except for when called from UpdateNow().  Use PropertyGrid.PropertyValueChanged
        /// for more general event notification.
        /// </summary>
        [Browsable(true)]
        public event EventHandler SelectedContactRefreshed;

        /// <summary>
        /// Event that gets raised whenever a contact has been renamed.
        /// This event gets raised regardless of where it is initiated from,
        /// except for when called from UpdateNow().  Use PropertyGrid.PropertyValueChanged
        /// for more general event notification.
        /// </summary>
        [Browsable(true)]
        public event EventHandler SelectedContactRenamed;

        /// <summary>
        /// Event raised when a node is double clicked.
        /// </summary>
        public event EventHandler NodeMouseDoubleClicked;

        /// <summary>
        /// Event raised when the user chooses to create a new contact.
        /// </summary>
        public event EventHandler<NewContactClickedEventArgs> NewContactClicked;

        /// <summary>
        /// This event gets raised any time a notification contact is deleted.
        /// </summary>
        [Browsable(true)]
        public event EventHandler ContactDeleted;

        /// <summary>
        /// Creates a default instance of this control.
        /// </summary>
        public ANContactBrowser()
        {
            // Controls must exist before LoadResourceStrings and InitializeMenu set their colours
            // and images.
            InitializeComponent();
            LoadResourceStrings();
            InitializeMenu();

            // Rename and refresh notifications from the tree are raised again as this control's
            // own events.
            tvContacts.SelectedNodeRefreshed += tvContacts_SelectedNodeRefreshed;
            tvContacts.SelectedNodeRenamed += tvContacts_SelectedNodeRenamed;
        }

        /// <summary>
        /// The database associated with this plug-in.
        /// </summary>
        public AFDatabase Database
        {
            // Setting a database also sets PISystem from it, and the PISystem setter then keeps
            // this database because its PISystem matches.
            get { return _legacyDatabase; }
            set
            {
                _legacyDatabase = value;
                // Example: database D on system S sets PISystem to S; the setter finds that
                // D.PISystem equals S and keeps D. A null database sets PISystem to null, which
                // also clears the database.
                PISystem = _legacyDatabase == null ? null : _legacyDatabase.PISystem;
            }
        }

        /// <summary>
        /// Gets or sets the compatibility helper for Notifications 4.0.
        /// </summary>
        /// <remarks>
        /// This provides functionality to return types of data from Notifications 4.0.  This should only be used for
        /// returning data that would have been stored in Notifications 4.0 custom data references which are no longer
        /// present in Notifications 5.0.  An example of this is returning a list of contacts of a template (which was
        /// previously found in AFNotificationContactTemplate.Contacts).
        /// </remarks>
        public ICompatibilityHelper CompatibilityHelper
        {
            get { return _compatibilityHelper; }
            set
            {
                _compatibilityHelper = value;
                // The tree view uses the helper when it builds contact nodes.
                tvContacts.CompatibilityHelper = _compatibilityHelper;
            }
        }

        /// <summary>
        /// Gets or sets the piSystem attribute.
        /// </summary>
        public PISystem PISystem
        {
            get { return _piSystem; }
            set
            {
                _piSystem = value;

                // Permission is read only when PISystem is set. A change on the server is seen
                // only after PISystem is assigned again.
                _canWrite = _piSystem != null && _piSystem.GetSecurity(ServerSecurityItem).CanWrite;

                // A null system clears the database. A database that belongs to another system is
                // replaced by the new system's default database.
                if (_piSystem == null)
                    _legacyDatabase = null;
                else if (_legacyDatabase == null || _legacyDatabase.PISystem != _piSystem)
                    _legacyDatabase = _piSystem.Databases.DefaultDatabase;

                // The toolbar's New drop-down follows server write permission; its sub-items are
                // enabled per selection by SetMenuItems.
                tsbNew.Enabled = _canWrite;
            }
        }

        /// <summary>
        /// The contact that is currently selected in the browser.
        /// </summary>
        public object SelectedContact => _contact;

        /// <summary>
        /// The security option is enabled
        /// </summary>
        internal bool EnableSecurityMenuItem
        {
            get { return tsmiEditSecurity.Enabled; }
            set
            {
                // Assigns only on a change, which avoids redundant Enabled updates.
                if (tsmiEditSecurity.Enabled != value) tsmiEditSecurity.Enabled = value;
            }
        }

        /// <summary>
        /// The delete option is enabled
        /// </summary>
        internal bool EnableDeleteMenuItem
        {
            get { return tsmiDelete.Enabled; }
            set
            {
                // The context-menu and toolbar delete commands are kept in lockstep; the getter
                // reads only the menu item.
                if(tsmiDelete.Enabled != value || tsbDelete.Enabled != value)
                {
                    tsmiDelete.Enabled = value;
                    tsbDelete.Enabled = value;
                }
            }
        }

        /// <summary>
        /// The tool strip is shown along the top of the browser.
        /// </summary>
        internal bool ShowToolStrip
        {
            get { return toolStrip1.Visible; }
            set { toolStrip1.Visible = value; }
        }

        /// <summary>
        /// Right clicking an item pops up a context menu.
        /// </summary>
        internal bool ShowContextMenu
        {
            // True only when the tree uses this control's own menu strip; any other strip counts
            // as off.
            get { return tvContacts.ContextMenuStrip == cmsContacts; }
            set 
            {
                // Turning the menu off removes the tree's strip; turning it on restores
                // cmsContacts.
                if (value != ShowContextMenu)
                    tvContacts.ContextMenuStrip = value ? cmsContacts : null;
            }
        }

        /// <summary>
        /// Only show contacts in AF.
        /// </summary>
        internal bool OnlyShowAFContact
        {
            get { return _onlyShowAFContact; }
            set 
            { 
                _onlyShowAFContact = value;
                // UpdateNow reads this flag the next time it rebuilds the tree.
                tvContacts.ShowDeliveryMethods = !_onlyShowAFContact;
            }
        }

        /// <summary>
        /// Resets the currently selected item, and disables the delete option.
        /// </summary>
        public void SelectNone()
        {
            // _contact is cleared before the event is raised, so SelectedContactChanged handlers
            // see SelectedContact as null.
            _contact = null;
            tvContacts.SelectedNode = null;
            OnSelectedContactChanged();
            // Delete and security stay off until a later selection runs SetMenuItems again.
            EnableDeleteMenuItem = false;
            EnableSecurityMenuItem = false;
        }

        /// <summary>
        /// Gets whether a group can be created.
        /// </summary>
        public bool CanCreateGroup
        {
            // These CanCreate* properties report what SetMenuItems last enabled for the current
            // selection.
            get { return tsmiAddGroup.Enabled; }
        }

        /// <summary>
        /// Gets whether an escalation can be created.
        /// </summary>
        public bool CanCreateEscalation
        {
            get { return tsmiAddEscalation.Enabled; }
        }

        /// <summary>
        /// Gets whether an individual can be created.
        /// </summary>
        public bool CanCreateIndividual
        {
            get { return tsmiAddIndividual.Enabled; }
        }

        /// <summary>
        /// Gets whether an AF contact can be created.
        /// </summary>
        public bool CanCreateContact
        {
            get { return tsmiAddContact.Enabled; }
        }

        /// <summary>
        /// Add a contact to the PI System.
        /// Will not add a group contact.
        /// </summary>
        /// <returns>True if a contact was created</returns>
        public bool CreateNewContact()
        {
            // The wait cursor lasts until the method returns, error dialog included.
            using (new ANWaitCursorHelper(this, LocalizedResources.N_CreatingContact))
            {
                try
                {
                    _Logger.Trace("Entering CreateNewContact");

                    // The new contact gets the localized default name followed by " *".
                    AFContact newContact = new AFContact(_piSystem, LocalizedResources.N_NewContact + " *");
                    // The contact is saved to the server before a node is added, so a failed save
                    // leaves the tree unchanged.
                    newContact.ApplyChanges();
                    TreeNode newNode = tvContacts.AddContactToTreeview(newContact, null);
                    // Selecting the new node runs the selection handlers, which first save the
                    // previously selected contact.
                    tvContacts.SelectedNode = newNode;
                    OnNewContactCreated();
                    return true;
                }
                catch (Exception e)
                {
                    _Logger.Debug(e, "Exception in CreateNewContact");

                    ANDrawingHelper.DisplayErrorMessage(this, null, LocalizedResources.E_CouldNotCreateContact, e);
                    // The user has already seen the error, so callers only need the false result.
                    return false;
                }
                finally
                {
                    _Logger.Trace("Exiting CreateNewContact");
                }
            }
        }

        /// <summary>
        /// Add a contact to the PI System.
        /// </summary>
        /// <returns>True if a contact was created</returns>
        public bool CreateNewGroupContact()
        {
            // Group, escalation and individual creation all go through CreateContact; only the
            // contact type differs.
            return CreateContact(AFNotificationContactType.Group);
        }

        /// <summary>
        /// Add a contact to the PI System.
        /// </summary>
        /// <returns>True if a contact was created</returns>
        public bool CreateNewEscalationContact()
        {
            return CreateContact(AFNotificationContactType.Escalation);
        }

        /// <summary>
        /// Create an individual contact.
        /// </summary>
        /// <returns>True if a contact was created</returns>
        public bool CreateNewIndividualContact()
        {
            return CreateContact(AFNotificationContactType.Individual);
        }

        /// <summary>
        /// Deletes the currently selected contact.
        /// </summary>
        public void DeleteSelectedContact()
        {
            _Logger.TraceEnter();

            try
            {
                // Deletion always applies to the selected node, not to _contact.
                TreeNode node = tvContacts.SelectedNode;

                // With nothing selected there is nothing to delete.
                if(node == null)
                    return;

                // The name for the confirmation prompt comes from the Tag type: the contact's
                // name, the drag object's contact name, or the template name.
                string name = String.Empty;
                AFContact contact = node.Tag as AFContact;

                if (contact != null)
                    name = contact.Name;
                else
                {
                    NotificationContactDragObject dragObject = node.Tag as NotificationContactDragObject;

                    if (dragObject != null)
                    {
                        if (dragObject.Contact != null)
                            name = dragObject.Contact.Name;
                    }
                    else
                    {
                        AFNotificationContactTemplate template = node.Tag as AFNotificationContactTemplate;

                        if(template != null)
                        {
                            name = template.Name;
                        }
                        else if (node.ImageIndex == 26)
                        {
                            node.Remove();
                            return;
                        }
                    }
                }

                // An empty name ends the method quietly, for example a drag object whose Contact
                // is null.
                if (String.IsNullOrEmpty(name))
                    return;

                // The user must answer Yes to a prompt that contains the resolved name.
                if (ANDrawingHelper.ShowQuestionMessage(this, LocalizedResources.N_ConfirmContactDelete, null, 
                    String.Format(LocalizedResources.QP_Delete, name)) == DialogResult.Yes)
                {
                    using (new ANWaitCursorHelper(this, LocalizedResources.N_DeletingContact))
                    {
                        try
                        {
                            // The Tag is checked again in the same order to choose the delete
                            // call; a template is removed through the PI System's template
                            // collection.
                            AFContact afContact = node.Tag as AFContact;

                            if (afContact != null)
                            {
                                afContact.Delete();
                            }
                            else
                            {
                                NotificationContactDragObject dragObject = node.Tag as NotificationContactDragObject;

                                if (dragObject != null)
                                {
                                    if (dragObject.Contact != null)
                                        dragObject.Contact.Delete();

                                }
                                else if (node.Tag is AFNotificationContactTemplate)
                                {
                                    _piSystem.NotificationContactTemplates.Remove(node.Tag as AFNotificationContactTemplate);
                                }
                            }

                            // Raised after each successful branch. Apart from the image-index-26
                            // case, the node itself is not removed in this method.
                            OnContactDeleted();
                        }
                        catch (Exception e)
                        {
                            // A failure during the server delete is logged at Error level and
                            // shown to the user.
                            _Logger.ExceptionWithMethod(LogLevel.Error, e, "DeleteSelectedContact");
                            ANDrawingHelper.DisplayErrorMessage(this, null, LocalizedResources.E_CouldNotDeleteContact, e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The outer catch handles failures while the name is resolved or the prompt is
                // shown.
                _Logger.ExceptionWithMethod(LogLevel.Error, e, "DeleteSelectedContact");
                ANDrawingHelper.DisplayErrorMessage(this, null, LocalizedResources.E_CouldNotDeleteContact, e);
            }
            finally
            {
                _Logger.TraceExit();
            }
        }

        /// <summary>
        /// Creates a contact of the specified type.
        /// </summary>
        /// <param name="contactType">The contact type to create.</param>
        /// <returns>True if the contact was created</returns>
        private bool CreateContact(AFNotificationContactType contactType)
        {
            // The wait cursor also covers the error dialog in the catch block.
            using (new ANWaitCursorHelper(this, LocalizedResources.N_CreatingContact))
            {
                _Logger.Trace("Entering CreateContact:{0}", contactType);

                try
                {
                    AFNotificationContactTemplate template;
                    String name = String.Empty;
                    // The parent defaults to the selected node; the switch below replaces it with
                    // the category node for the type.
                    TreeNode parentNode = tvContacts.SelectedNode;
                    AFContact contact = null;

                    switch (contactType)
                    {
                        case AFNotificationContactType.Escalation:
                            // Example: an escalation gets the localized escalation name plus " *"
                            // and goes under the Escalations node.
                            name = LocalizedResources.N_NewEscalationName + " *";
                            parentNode = tvContacts.EscalationsNode;
                            break;

                        case AFNotificationContactType.Group:
                            name = LocalizedResources.N_NewGroupName + " *";
                            parentNode = tvContacts.GroupsNode;
                            break;

                        case AFNotificationContactType.Individual:
                            name = LocalizedResources.N_NewIndividualName + " *";
                            parentNode = tvContacts.IndividualsNode;
                            break;
                    }

                    // When the selection belongs to a contact, the template is attached to that
                    // contact and placed under the contact's node instead of the category node.
                    if (SelectedContact is AFContact)
                    {
                        contact = (AFContact)SelectedContact;
                        parentNode = tvContacts.SelectedNode;
                    }
                    else if (SelectedContact is NotificationContactDragObject)
                    {
                        NotificationContactDragObject dragObject = (NotificationContactDragObject)SelectedContact;
                        contact = dragObject.Contact;

                        // A drag object with a delivery plug-in is a child of the contact's node,
                        // so its parent is used; without a plug-in the selected node is the
                        // contact node.
                        if (dragObject.DeliveryChannelPlugIn != null)
                            parentNode = tvContacts.SelectedNode.Parent;
                        else
                            parentNode = tvContacts.SelectedNode;
                    }
                    else if (SelectedContact is AFNotificationContactTemplate)
                    {
                        // A template without an owning contact leaves the category parent from the
                        // switch in place and creates a standalone template.
                        if (((AFNotificationContactTemplate)SelectedContact).Contact != null)
                        {
                            contact = ((AFNotificationContactTemplate)SelectedContact).Contact;
                            parentNode = tvContacts.SelectedNode.Parent;
                        }
                    }

                    // A template bound to a contact is built from that contact; a standalone one
                    // is built on Database.PISystem, which the setters keep equal to _piSystem.
                    if (contact != null)
                        template = new AFNotificationContactTemplate(contact, name);
                    else
                        template = new AFNotificationContactTemplate(Database.PISystem, name);

                    // The type is set before ApplyChanges so that it is saved with the template.
                    template.ContactType = contactType;
                    template.ApplyChanges();
                    // The node is added and selected only after the save succeeds, and
                    // NewContactCreated follows.
                    TreeNode node = tvContacts.AddContactToTreeview(template, parentNode.Nodes);
                    tvContacts.SelectedNode = node;
                    OnNewContactCreated();

                    return true;
                }
                catch (Exception e)
                {
                    _Logger.Debug(e, "Exception in CreateContact:{0}", contactType);
                    ANDrawingHelper.DisplayErrorMessage(this, null, LocalizedResources.E_CouldNotCreateContact, e);
                    return false;
                }
                finally
                {
                    _Logger.Trace("Exiting CreateContact:{0}", contactType);
                }
            }
        }
        #region Events

        /// <summary>
        /// Catch the delete key.
        /// </summary>
        private void tvContacts_KeyDown(object sender, KeyEventArgs e)
        {
            // Uses the same gate as the context menu, so the Delete key does nothing when the
            // delete command is disabled.
            if (e.KeyCode == Keys.Delete && tsmiDelete.Enabled)
                DeleteSelectedContact();
        }

        /// <summary>
        /// Apply any outstanding changes before allowing the user select something else.
        /// </summary>
        private void tvContacts_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            try
            {
                // Skipped during an UpdateNow rebuild so that no save is attempted while nodes are
                // cleared.
                if (!IsInitializing)
                    OnBeforeSelectedContactChanged(e);
            }
            catch (Exception exception)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, exception, "tvContacts_BeforeSelect");
                // Errors from the raised event are shown, but the selection change is not
                // cancelled here.
                ANDrawingHelper.DisplayErrorMessage(this, null, null, exception);
            }
        }

        /// <summary>
        /// Handles when a new folder is selected.
        /// </summary>
        private void tvContacts_AfterSelect(object sender, TreeViewEventArgs e)
        {
            _Logger.TraceEnter();

            try
            {
                // During a rebuild, _contact and the menu items keep their previous state.
                if (IsInitializing)
                    return;

                // Category nodes and the PI System node carry no contact, so SelectedContact
                // becomes null for them.
                if (e.Node.Tag == null || e.Node.Tag is PISystem)
                    _contact = null;
                else if (e.Node.Tag is AFContact)
                    _contact = e.Node.Tag as AFContact;
                else if (e.Node.Tag is AFNotificationContactTemplate)
                    _contact = e.Node.Tag as AFNotificationContactTemplate;
                else if (e.Node.Tag is NotificationContactDragObject)
                {
                    NotificationContactDragObject dragObject = (NotificationContactDragObject)e.Node.Tag;
                    AFContact contact = dragObject.Contact;

                    // A delivery-method node resolves to the contact's template for that plug-in's
                    // UniqueID, when one is found.
                    if (dragObject.DeliveryChannelPlugIn != null)
                    {
                        AFNotificationContactTemplate template = null;
                        template = ANTreeView.GetNotificationContactTemplate(dragObject, dragObject.DeliveryChannelPlugIn.UniqueID, false, false);

                        if (template != null)
                        {
                            _contact = template;
                        }
                        else
                        {
                            // With no template found and write permission on templates, a second
                            // lookup with the third argument true supplies the selection, even if
                            // it returns null.
                            if (dragObject.Contact.PISystem.GetSecurity(NotificationContactsSecurityItem).CanWrite)
                            {
                                template = ANTreeView.GetNotificationContactTemplate(dragObject, dragObject.DeliveryChannelPlugIn.UniqueID, true, false);
                                _contact = template;
                            }
                            else
                            {
                                // Without that permission the drag object itself stays selected;
                                // SetMenuItems then takes its delivery-plug-in branch.
                                _contact = dragObject;
                            }
                        }
                    }
                    else
                    {
                        _contact = dragObject;
                    }
                }
                else
                    _contact = null;

                // Menu items are updated before SelectedContactChanged, so listeners reading
                // CanCreate* see values for the new selection.
                SetMenuItems();
                OnSelectedContactChanged();
            }
            catch (Exception exception)
            {
                // Errors here are only logged; the user sees no message.
                _Logger.ExceptionWithMethod(LogLevel.Error, exception, "tvContacts_AfterSelect");
            }
            finally
            {
                _Logger.TraceExit();
            }
        }

        /// <summary>
        /// Handles clicks on the new group contact menu button.
        /// </summary>
        private void tsmiNewGroup_Click(object sender, EventArgs e)
        {
           // Menu and toolbar create commands only raise NewContactClicked; a listener chooses
           // whether to call CreateNew*.
           OnNewContactClicked(NewContactType.Group);
        }

        /// <summary>
        /// Handles clicks on the new escalation contact menu button.
        /// </summary>
        private void tsmiNewEscalation_Click(object sender, EventArgs e)
        {
            OnNewContactClicked(NewContactType.Escalation);
        }

        /// <summary>
        /// Handles clicks on the new contact menu button.
        /// </summary>
        private void tsmiNewContact_Click(object sender, EventArgs e)
        {
            OnNewContactClicked(NewContactType.AFContact);
        }

        /// <summary>
        /// Handles clicks on the delete menu button.
        /// </summary>
        private void tsmiDelete_Click(object sender, EventArgs e)
        {
            // Runs the same prompt and delete path as the Delete key and the toolbar button.
            DeleteSelectedContact();
        }

        /// <summary>
        /// Handles clicks on the security menu button.
        /// </summary>
        private void tsmiEditSecurity_Click(object sender, EventArgs e)
        {
            _Logger.TraceEnter();

            try
            {
                // The security dialog target depends on what AfterSelect resolved: the contact,
                // the template, or the drag object's contact.
                if (SelectedContact is AFContact)
                    ANSecurityHelper.EditSecurity(this, (AFContact)SelectedContact);
                else if (SelectedContact is AFNotificationContactTemplate)
                {
                    ANSecurityHelper.EditSecurity(this,
                        (AFNotificationContactTemplate)SelectedContact);
                }
                else if (SelectedContact is NotificationContactDragObject)
                {
                    NotificationContactDragObject ncDragObject = (NotificationContactDragObject)SelectedContact;

                    // We don't allow setting the security for anything but afnotificationcontacts today 
                    if (ncDragObject.Property == AFContactProperty.None)
                    {
                        ANSecurityHelper.EditSecurity(this, ncDragObject.Contact);
                    }
                }
            }
            catch (Exception exception)
            {
                _Logger.ExceptionWithMethod(LogLevel.Error, exception, "tsmiEditSecurity_Click");
                // Failures in the security dialog are logged at Error level and shown.
                ANDrawingHelper.DisplayErrorMessage(this, null, null, exception);
            }
            finally
            {
                _Logger.TraceExit();
            }
        }

        /// <summary>
        /// Handles clicks on the add contact toolstrip button.
        /// </summary>
        private void tsmiAddContact_Click(object sender, EventArgs e)
        {
            OnNewContactClicked(NewContactType.AFContact);
        }

        /// <summary>
        /// Handles clicks on the add escalation toolstrip button.
        /// </summary>
        private void tsmiAddEscalation_Click(object sender, EventArgs e)
        {
            OnNewContactClicked(NewContactType.Escalation);
        }

        /// <summary>
        /// Handles clicks on the add group toolstrip button.
        /// </summary>
        private void tsmiAddGroup_Click(object sender, EventArgs e)
        {
            OnNewContactClicked(NewContactType.Group);
        }

        /// <summary>
        /// Handles clicks on the delete toolstrip button.
        /// </summary>
        private void tsbDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedContact();
        }

        /// <summary>
        /// Handles clicks on the add individual toolstrip button.
        /// </summary>
        private void tsmiAddIndividual_Click(object sender, EventArgs e)
        {
            OnNewContactClicked(NewContactType.Individual);
        }

        /// <summary>
        /// Handles clicks on the new individual toolstrip button.
        /// </summary>
        private void tsmiNewIndividual_Click(object sender, EventArgs e)
        {
            OnNewContactClicked(NewContactType.Individual);
        }
        
        /// <summary>
        /// Prepares the searchbar for input.
        /// </summary>
        private void tstxtSearchContacts_Enter(object sender, EventArgs e)
        {
            // Only the first focus after a placeholder state switches to normal text and pre-fills
            // "A*"; later focus keeps what the user typed.
            if (tstxtSearchContacts.ForeColor != SystemColors.WindowText)
            {
                tstxtSearchContacts.ForeColor = SystemColors.WindowText;
                tstxtSearchContacts.Text = "A*";
            }
        }

        /// <summary>
        /// Resets the searchbar.
        /// </summary>
        private void tstxtSearchContacts_Leave(object sender, EventArgs e)
        {
            // An empty box on leaving gets the placeholder text and gray colour back, so the next
            // Enter pre-fills it again.
            if (tstxtSearchContacts.Text.Length == 0)
            {
                tstxtSearchContacts.Text = LocalizedResources.N_SearchContacts;
                tstxtSearchContacts.ForeColor = SystemColors.GrayText;
            }
        }

        /// <summary>
        /// Executes the search.
        /// </summary>
        private void tsbSearchContacts_Click(object sender, EventArgs e)
        {
            try
            {
                // Searches on the Name field; the button passes true as the second SearchContacts
                // argument, while the Return key passes false.
                var searchInfo = new ANContactSearchInfo(tstxtSearchContacts.Text, AFSearchField.Name);
                tvContacts.SearchContacts(searchInfo, true);
            }
            catch (Exception exception)
            {
                _Logger.Debug(exception, "Exception in tsbSearchContacts_Click");
                ANDrawingHelper.DisplayErrorMessage(this, null, null, exception);
            }
        }

        /// <summary>
        /// Looks for enter event.
        /// </summary>
        private void tstxtSearchContacts_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only the Return key starts a search; other keys are typed into the box as usual.
            if (e.KeyChar == (char)Keys.Return)
            {
                var searchInfo = new ANContactSearchInfo(tstxtSearchContacts.Text, AFSearchField.Name);
                tvContacts.SearchContacts(searchInfo, false);
            }
        }

        /// <summary>
        /// Shows help.
        /// </summary>
        private void ANContactBrowser_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp(HelpTopic.ContactsBrowser);
            // Handled stops the help request from also reaching parent controls.
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Handles when a contact has been renamed.
        /// </summary>
        private void tvContacts_SelectedNodeRenamed(object sender, EventArgs e)
        {
            // The tree view's rename notification is raised again as SelectedContactRenamed.
            OnSelectedContactRenamed();
        }

        /// <summary>
        /// Handles when a contact has been refreshed.
        /// </summary>
        private void tvContacts_SelectedNodeRefreshed(object sender, EventArgs e)
        {
            // The tree view's refresh notification is raised again as SelectedContactRefreshed.
            OnSelectedContactRefreshed();
        }

        /// <summary>
        /// Handles when a contact has been double clicked.
        /// </summary>
        private void tvContacts_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Raised for any double-clicked node; listeners use SelectedContact to see what it
            // was.
            OnNodeMouseDoubleClicked();
        }

        /// <summary>
        /// Creates and lays out the child controls.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ANContactBrowser));
            toolStripContainer1 = new ToolStripContainer();
            tvContacts = new ANTreeView();
            cmsContacts = new ContextMenuStrip(components);
            tsmiNewContact = new ToolStripMenuItem();
            tsmiNewEscalation = new ToolStripMenuItem();
            tsmiNewGroup = new ToolStripMenuItem();
            tsmiNewIndividual = new ToolStripMenuItem();
            tsmiDeleteSeparator = new ToolStripSeparator();
            tsmiDelete = new ToolStripMenuItem();
            tsmiSecuritySeparator = new ToolStripSeparator();
            tsmiEditSecurity = new ToolStripMenuItem();
            toolStrip1 = new ToolStrip();
            tsbNew = new ToolStripDropDownButton();
            tsmiAddContact = new ToolStripMenuItem();
            tsmiAddEscalation = new ToolStripMenuItem();
            tsmiAddGroup = new ToolStripMenuItem();
            tsmiAddIndividual = new ToolStripMenuItem();
            tsbDelete = new ToolStripButton();
            tstxtSearchContacts = new ToolStripTextBox();
            tsbSearchContacts = new ToolStripButton();
            toolStripContainer1.ContentPanel.SuspendLayout();
            toolStripContainer1.TopToolStripPanel.SuspendLayout();
            toolStripContainer1.SuspendLayout();
            cmsContacts.SuspendLayout();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // toolStripContainer1
            // 
            toolStripContainer1.BottomToolStripPanelVisible = false;
            resources.ApplyResources(toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            toolStripContainer1.ContentPanel.Controls.Add(tvContacts);
            resources.ApplyResources(toolStripContainer1, "toolStripContainer1");
            toolStripContainer1.LeftToolStripPanelVisible = false;
            toolStripContainer1.Name = "toolStripContainer1";
            toolStripContainer1.RightToolStripPanelVisible = false;
            toolStripContainer1.TopToolStripPanel.Controls.Add(toolStrip1);
            // 
            // tvContacts
            // 
            tvContacts.ContextMenuStrip = cmsContacts;
            resources.ApplyResources(tvContacts, "tvContacts");
            tvContacts.GroupItems = true;
            tvContacts.HideSelection = false;
            tvContacts.Name = "tvContacts";
            tvContacts.ShowDeliveryMethods = true;
            tvContacts.ShowLines = false;
            tvContacts.ShowNodeToolTips = true;
            tvContacts.ShowRootLines = false;
            tvContacts.ShowUnconfiguredDeliveryChannelPlugins = true;
            tvContacts.NodeMouseDoubleClick += tvContacts_NodeMouseDoubleClick;
            tvContacts.AfterSelect += tvContacts_AfterSelect;
            tvContacts.BeforeSelect += tvContacts_BeforeSelect;
            tvContacts.KeyDown += tvContacts_KeyDown;
            // 
            // cmsContacts
            // 
            cmsContacts.Items.AddRange(new ToolStripItem[]
            {
                tsmiNewContact,
                tsmiNewEscalation,
                tsmiNewGroup,
                tsmiNewIndividual,
                tsmiDeleteSeparator,
                tsmiDelete,
                tsmiSecuritySeparator,
                tsmiEditSecurity
            });
            cmsContacts.Name = "cmsContacts";
            resources.ApplyResources(cmsContacts, "cmsContacts");
            // 
            // tsmiNewContact
            // 
            resources.ApplyResources(tsmiNewContact, "tsmiNewContact");
            tsmiNewContact.Name = "tsmiNewContact";
            tsmiNewContact.Click += tsmiNewContact_Click;
            // 
            // tsmiNewEscalation
            // 
            resources.ApplyResources(tsmiNewEscalation, "tsmiNewEscalation");
            tsmiNewEscalation.Name = "tsmiNewEscalation";
            tsmiNewEscalation.Click += tsmiNewEscalation_Click;
            // 
            // tsmiNewGroup
            // 
            resources.ApplyResources(tsmiNewGroup, "tsmiNewGroup");
            tsmiNewGroup.Name = "tsmiNewGroup";
            tsmiNewGroup.Click += tsmiNewGroup_Click;
            // 
            // tsmiNewIndividual
            // 
            resources.ApplyResources(tsmiNewIndividual, "tsmiNewIndividual");
            tsmiNewIndividual.Name = "tsmiNewIndividual";
            tsmiNewIndividual.Click += tsmiNewIndividual_Click;
            // 
            // tsmiDeleteSeparator
            // 
            tsmiDeleteSeparator.Name = "tsmiDeleteSeparator";
            resources.ApplyResources(tsmiDeleteSeparator, "tsmiDeleteSeparator");
            // 
            // tsmiDelete
            // 
            tsmiDelete.Name = "tsmiDelete";
            resources.ApplyResources(tsmiDelete, "tsmiDelete");
            tsmiDelete.Click += tsmiDelete_Click;
            // 
            // tsmiSecuritySeparator
            // 
            tsmiSecuritySeparator.Name = "tsmiSecuritySeparator";
            resources.ApplyResources(tsmiSecuritySeparator, "tsmiSecuritySeparator");
            // 
            // tsmiEditSecurity
            // 
            tsmiEditSecurity.Name = "tsmiEditSecurity";
            resources.ApplyResources(tsmiEditSecurity, "tsmiEditSecurity");
            tsmiEditSecurity.Click += tsmiEditSecurity_Click;
            // 
            // toolStrip1
            // 
            resources.ApplyResources(toolStrip1, "toolStrip1");
            toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new ToolStripItem[]
            {
                tsbNew,
                tsbDelete,
                tstxtSearchContacts,
                tsbSearchContacts
            });
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Stretch = true;
            toolStrip1.TabStop = true;
            // 
            // tsbNew
            // 
            tsbNew.DropDownItems.AddRange(new ToolStripItem[]
            {
                tsmiAddContact,
                tsmiAddEscalation,
                tsmiAddGroup,
                tsmiAddIndividual
            });
            resources.ApplyResources(tsbNew, "tsbNew");
            tsbNew.Name = "tsbNew";
            // 
            // tsmiAddContact
            // 
            resources.ApplyResources(tsmiAddContact, "tsmiAddContact");
            tsmiAddContact.Name = "tsmiAddContact";
            tsmiAddContact.Click += tsmiAddContact_Click;
            // 
            // tsmiAddEscalation
            // 
            resources.ApplyResources(tsmiAddEscalation, "tsmiAddEscalation");
            tsmiAddEscalation.Name = "tsmiAddEscalation";
            tsmiAddEscalation.Click += tsmiAddEscalation_Click;
            // 
            // tsmiAddGroup
            // 
            resources.ApplyResources(tsmiAddGroup, "tsmiAddGroup");
            tsmiAddGroup.Name = "tsmiAddGroup";
            tsmiAddGroup.Click += tsmiAddGroup_Click;
            // 
            // tsmiAddIndividual
            // 
            resources.ApplyResources(tsmiAddIndividual, "tsmiAddIndividual");
            tsmiAddIndividual.Name = "tsmiAddIndividual";
            tsmiAddIndividual.Click += tsmiAddIndividual_Click;
            // 
            // tsbDelete
            // 
            tsbDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(tsbDelete, "tsbDelete");
            tsbDelete.Name = "tsbDelete";
            tsbDelete.Click += tsbDelete_Click;
            // 
            // tstxtSearchContacts
            // 
            tstxtSearchContacts.Name = "tstxtSearchContacts";
            resources.ApplyResources(tstxtSearchContacts, "tstxtSearchContacts");
            tstxtSearchContacts.Leave += tstxtSearchContacts_Leave;
            tstxtSearchContacts.Enter += tstxtSearchContacts_Enter;
            tstxtSearchContacts.KeyPress += tstxtSearchContacts_KeyPress;
            // 
            // tsbSearchContacts
            // 
            tsbSearchContacts.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(tsbSearchContacts, "tsbSearchContacts");
            tsbSearchContacts.Name = "tsbSearchContacts";
            tsbSearchContacts.Click += tsbSearchContacts_Click;
            // 
            // ANContactBrowser
            // 
            Controls.Add(toolStripContainer1);
            Name = "ANContactBrowser";
            resources.ApplyResources(this, "$this");
            HelpRequested += ANContactBrowser_HelpRequested;
            toolStripContainer1.ContentPanel.ResumeLayout(false);
            toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            toolStripContainer1.TopToolStripPanel.PerformLayout();
            toolStripContainer1.ResumeLayout(false);
            toolStripContainer1.PerformLayout();
            cmsContacts.ResumeLayout(false);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Turns on/off menu items appropriate for the currently selected item.
        /// </summary>
        private void SetMenuItems()
        {
            // AfterSelect calls this after it has set _contact.
            _Logger.TraceEnter();

            try
            {
                // All eight create items start disabled, so only the ones a branch below turns on
                // stay enabled.
                tsmiAddContact.Enabled = tsmiNewContact.Enabled = false;
                tsmiAddEscalation.Enabled = tsmiNewEscalation.Enabled = false;
                tsmiAddGroup.Enabled = tsmiNewGroup.Enabled = false;
                tsmiAddIndividual.Enabled = tsmiNewIndividual.Enabled = false;
                object tag;

                // A drag object without a delivery plug-in is judged as its contact further down.
                if (SelectedContact is NotificationContactDragObject)
                {
                    NotificationContactDragObject dragObject = (NotificationContactDragObject)SelectedContact;

                    if (dragObject.DeliveryChannelPlugIn == null)
                        tag = dragObject.Contact;
                    else
                    {
                        // A delivery-method node cannot be deleted, allows security, and keeps
                        // every create item off.
                        EnableDeleteMenuItem = false;
                        EnableSecurityMenuItem = true;
                        return;
                    }
                }
                else if (SelectedContact is AFNotificationContactTemplate)
                {
                    AFNotificationContactTemplate template = SelectedContact as AFNotificationContactTemplate;

                    // With write permission, the create items for the template's own type are
                    // enabled. Example: a Group template enables tsmiAddGroup and tsmiNewGroup.
                    if (_canWrite)
                    {
                        switch (template.ContactType)
                        {
                            case AFNotificationContactType.Escalation:
                                tsmiAddEscalation.Enabled = tsmiNewEscalation.Enabled = true;
                                break;

                            case AFNotificationContactType.Group:
                                tsmiAddGroup.Enabled = tsmiNewGroup.Enabled = true;
                                break;

                            case AFNotificationContactType.Individual:
                                tsmiAddIndividual.Enabled = tsmiNewIndividual.Enabled = true;
                                break;
                        }
                    }

                    // An internal template owned by a contact cannot be deleted, allows security,
                    // and skips the checks below.
                    if (template.IsInternal && template.Contact != null)
                    {
                        EnableDeleteMenuItem = false;
                        EnableSecurityMenuItem = true;
                        return;
                    }

                    tag = SelectedContact;
                }
                else
                {
                    tag = SelectedContact;
                }

                // Only securable AF objects take their delete permission from the object's own
                // security.
                AFObject selectedObject = tag as AFObject;

                if (selectedObject != null && selectedObject is IAFSecurable)
                {
                    IAFSecurable securable = selectedObject as IAFSecurable;
                    EnableDeleteMenuItem = securable.Security.CanDelete;
                    AFContact afContact = selectedObject as AFContact;

                    if (afContact != null)
                    {
                        // Contacts defined by Active Directory get no security command.
                        if (afContact.IsDefinedByActiveDirectory)
                            EnableSecurityMenuItem = false;
                        else
                            EnableSecurityMenuItem = true;

                        // Example: with the current user's node selected, "new contact" stays off
                        // while "new individual" still follows _canWrite.
                        if (tvContacts.SelectedNode != _myContactNode)
                            tsmiAddContact.Enabled = tsmiNewContact.Enabled= _canWrite;

                        tsmiAddIndividual.Enabled = tsmiNewIndividual.Enabled = _canWrite;
                    }
                    else
                        EnableSecurityMenuItem = true;
                }
                else
                {
                    // Nodes without a securable object, such as category nodes, never offer
                    // security.
                    EnableSecurityMenuItem = false;

                    // A node with image index 26 offers delete and, with write permission, "new
                    // contact".
                    if (tvContacts.SelectedNode.ImageIndex == 26)
                    {
                        tsmiAddContact.Enabled = tsmiNewContact.Enabled = _canWrite;
                        EnableDeleteMenuItem = true;
                    }
                    else
                    {
                        EnableDeleteMenuItem = false;

                        // A category node, or the search node when it exists, enables only its
                        // matching create item, and only with write permission.
                        if (tvContacts.SelectedNode == tvContacts.AFContactsNode ||
                            (tvContacts.SearchNode != null && tvContacts.SelectedNode == tvContacts.SearchNode))
                        {
                            tsmiAddContact.Enabled = tsmiNewContact.Enabled = _canWrite;
                        }
                        else if (tvContacts.SelectedNode == tvContacts.EscalationsNode)
                        {
                            tsmiAddEscalation.Enabled = tsmiNewEscalation.Enabled = _canWrite;
                        }
                        else if (tvContacts.SelectedNode == tvContacts.GroupsNode)
                        {
                            tsmiAddGroup.Enabled = tsmiNewGroup.Enabled = _canWrite;
                        }
                        else if (tvContacts.SelectedNode == tvContacts.IndividualsNode)
                        {
                            tsmiAddIndividual.Enabled = tsmiNewIndividual.Enabled = _canWrite;
                        }
                    }
                }
            }
            finally
            {
                // The early returns above still pass through this finally, so TraceExit is always
                // logged.
                _Logger.TraceExit();
            }
        }

        /// <summary>
        /// Initializes icons for menu items.  Uses local resource files.
        /// </summary>
        private void InitializeMenu()
        {
            // Icons go through one 32-bit image list with magenta as its transparent colour and
            // are looked up by the key they were added under.
            ImageList images = new ImageList();
            images.ColorDepth = ColorDepth.Depth32Bit;
            images.TransparentColor = Color.Magenta;

            images.Images.Add("Resources.DeleteImage", (Image)Resources.DeleteImage);
            images.Images.Add("Resources.ContactNewIcon", (Image)Resources.ContactNewIcon.ToBitmap());
            images.Images.Add("Resources.GroupNewIcon", (Image)Resources.GroupNewIcon.ToBitmap());
            images.Images.Add("Resources.EscalationNewIcon", (Image)Resources.EscalationNewIcon.ToBitmap());
            images.Images.Add("Resources.IndividualNewIcon", (Image)Resources.IndividualNewIcon.ToBitmap());
            images.Images.Add("Resources.SecurityImage", (Image)Resources.SecurityImage);

            tsmiDelete.Image = (Image)images.Images["Resources.DeleteImage"];
            tsmiNewContact.Image = (Image)images.Images["Resources.ContactNewIcon"];
            tsmiNewGroup.Image = (Image)images.Images["Resources.GroupNewIcon"];
            tsmiNewEscalation.Image = (Image)images.Images["Resources.EscalationNewIcon"];
            tsmiNewIndividual.Image = (Image)images.Images["Resources.IndividualNewIcon"];
            tsmiEditSecurity.Image = (Image)images.Images["Resources.SecurityImage"];

            // The toolbar reuses the context-menu icons, so a matching command looks the same in
            // both places.
            tsbDelete.Image = (Image)images.Images["Resources.DeleteImage"];
            tsbNew.Image = (Image)images.Images["Resources.ContactNewIcon"];

            tsmiAddContact.Image = (Image)images.Images["Resources.ContactNewIcon"];
            tsmiAddGroup.Image = (Image)images.Images["Resources.GroupNewIcon"];
            tsmiAddEscalation.Image = (Image)images.Images["Resources.EscalationNewIcon"];
            tsmiAddIndividual.Image = (Image)images.Images["Resources.IndividualNewIcon"];
        }

        #endregion

        #region Event Raisers

        /// <summary>
        /// Catches when the user is about to change the selected object.
        /// Saves any pending changes.
        /// </summary>
        private void OnBeforeSelectedContactChanged(TreeViewCancelEventArgs e)
        {
            // Pending edits on the outgoing contact or template are saved before the selection
            // moves; drag objects and deleted objects are not saved.
            if (SelectedContact != null)
            {
                try
                {
                    if (SelectedContact is AFContact)
                    {
                        AFContact contact = SelectedContact as AFContact;

                        if (!contact.IsDeleted)
                            contact.ApplyChanges();
                    }
                    else if (SelectedContact is AFNotificationContactTemplate)
                    {
                        AFNotificationContactTemplate template = SelectedContact as AFNotificationContactTemplate;

                        if (!template.IsDeleted)
                            template.ApplyChanges();
                    }
                }
                catch (Exception exception)
                {
                    _Logger.ExceptionWithMethod(LogLevel.Debug, exception, "OnBeforeSelectedContactChanged");
                    ANDrawingHelper.DisplayErrorMessage(this, null, null, exception);
                    // A failed save cancels the change, so the unsaved item stays selected after
                    // the error is shown.
                    e.Cancel = true;
                }
            }

            // Listeners are called even after a cancel and can cancel the change themselves.
            BeforeSelectedContactChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Lets a client(s) know that the user has selected a new contact.
        /// </summary>
        private void OnSelectedContactChanged()
        {
            // Every raiser below uses a null-conditional call, so with no subscribers it does
            // nothing.
            SelectedContactChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Lets a client(s) know that a new contact type has been chosen.
        /// </summary>
        private void OnNewContactClicked(NewContactType type)
        {
            // A new args object carries the requested type to each listener.
            NewContactClicked?.Invoke(this, new NewContactClickedEventArgs(type));
        }

        /// <summary>
        /// Lets a client(s) know that a new contact has been created.
        /// </summary>
        private void OnNewContactCreated()
        {
            // Raised by CreateNewContact and CreateContact only after the server save and node
            // selection succeed.
            NewContactCreated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Lets a client(s) know that a contact has been deleted.
        /// </summary>
        private void OnContactDeleted()
        {
            // Raised only after a confirmed server delete.
            ContactDeleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Lets a client(s) know the selected contact has been refreshed.
        /// </summary>
        private void OnSelectedContactRefreshed()
        {
            SelectedContactRefreshed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Lets the client know that the selected contact has been renamed.
        /// </summary>
        private void OnSelectedContactRenamed()
        {
            SelectedContactRenamed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Lets the client know that a node has been double clicked.
        /// </summary>
        private void OnNodeMouseDoubleClicked()
        {
            NodeMouseDoubleClicked?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
