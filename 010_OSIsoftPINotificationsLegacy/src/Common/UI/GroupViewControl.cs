/*
 * Edits a group contact template: its name, its description and the member contacts listed in the
 * tree. Setting DisplayedContactTemplate calls UpdateUI. UpdateUI fills the text boxes and tree
 * under IsInitializing, selects a node, refreshes toolbar state through the AfterSelect handler
 * and finally recomputes ReadOnly from CanWrite. Text-box validation writes name and description
 * back through ScrapeUI and cancels the focus change when the template rejects a value. Toolbar
 * buttons, context-menu items, the Delete key and drag-and-drop route to AddContact,
 * DeleteSelectedContact, SetContactOptions or the tree's ContactDragDrop; drops, deletions and
 * confirmed option edits mark the control dirty.
 */
using NLog;
using OSIsoft.AF.Notification;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    /// <summary>
    /// This control is intended for editing the contacts contained within a group.
    /// </summary>
    public partial class GroupViewControl : ANUserControl
    {
        #region Fields

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Group being edited; when UpdateUI runs with null, the control is hidden outside design
        /// mode.
        /// </summary>
        private AFNotificationContactTemplate _contactTemplate;
        /// <summary>
        /// Backing flag for ReadOnly; the setter pushes it to the controls only when it changes.
        /// </summary>
        private bool _readonly;
        /// <summary>
        /// Chooses the tree layout. True lists each undeleted member as a root node; false shows
        /// the template itself as a single root labelled Subscriptions. It also picks the Remove or
        /// Unsubscribe menu text.
        /// </summary>
        private bool _showName = true;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public GroupViewControl()
        {
            InitializeComponent();
            this.LoadResourceStrings();

            try
            {
                // Images are added in a fixed order, so indices 0, 1 and 2 are delete, gear and
                // new-contact; the assignments below depend on that order.
                ImageList imageList = new ImageList();
                imageList.TransparentColor = Color.Magenta;
                imageList.ColorDepth = ColorDepth.Depth32Bit;
                imageList.Images.Add(Properties.Resources.DeleteImage);
                imageList.Images.Add(Properties.Resources.Gear16px);
                imageList.Images.Add(Properties.Resources.ContactNewIcon);

                tsbDelete.Image = imageList.Images[0];
                tsbContactOptions.Image = imageList.Images[1];
                tsbContactOptions.ToolTipText = LocalizedResources.N_SelectDeliveryOptionsTooltip;

                tsbAddContact.Image = imageList.Images[2];

                tsmiContactDelete.Image = imageList.Images[0];
                tsmiContactOptions.Image = imageList.Images[1];

                // Lets the name box span two table columns, matching the span the designer gives
                // the description box.
                tlpName.SetColumnSpan(txtName, 2);
                tvxContacts.HideInternalObjects = false;
            }
            catch (Exception e)
            {
                // Failures in image or layout setup are logged and shown, but construction
                // continues.
                _Logger.ExceptionWithMethod(LogLevel.Debug, e);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, e);
            }

            // _readonly already starts false, so this assignment fails the change check and
            // updates no control; the designer states remain.
            ReadOnly = false;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Set/Get read only flag
        /// </summary>
        [Browsable(true), Category("Behavior")]
        public bool ReadOnly
        {
            get { return _readonly; }
            set
            {
                // Only a real change updates the controls. The options buttons are not touched
                // here, because SetContactOptions hands the read-only flag to the options dialog
                // instead.
                if (_readonly != value)
                {
                    _readonly = value;

                    this.txtDescription.ReadOnly = _readonly;
                    this.txtName.ReadOnly = _readonly;
                    tvxContacts.ReadOnly = _readonly;

                    this.tsbAddContact.Enabled = !_readonly;
                    // Delete enablement set here can be narrowed again by tvxContacts_AfterSelect,
                    // which also depends on the selected node's depth.
                    tsbDelete.Enabled = tsmiContactDelete.Enabled = !_readonly;
                }
            }
        }

        /// <summary>
        /// Get or set the contact template displayed by this control.
        /// </summary>
        [Browsable(false)]
        [DefaultValue((string)null)]
        public AFNotificationContactTemplate DisplayedContactTemplate
        {
            get
            {
                return _contactTemplate;
            }
            set
            {
                // Every assignment, even of the same template, rebuilds the UI.
                _contactTemplate = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// Gets or sets the compatibility helper passed to the contact selection form.
        /// </summary>
        public ICompatibilityHelper CompatibilityHelper { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Sets the contact name located on the UI to the contact template.
        /// </summary>
        public void ScrapeUI()
        {
            // Nothing is written for a missing or deleted template.
            if ((_contactTemplate != null) && !_contactTemplate.IsDeleted)
            {
                if (_contactTemplate.Name != this.txtName.Text)
                {
                    // Setting Name may throw when the template rejects the value. The box is then
                    // reset to the current name and selected for retyping, and the exception is
                    // rethrown so textBox_Validating can cancel the focus change.
                    try
                    {
                        _contactTemplate.Name = this.txtName.Text;
                    }
                    catch (Exception)
                    {
                        this.txtName.Text = _contactTemplate.Name;
                        this.txtName.SelectAll();
                        throw;
                    }
                }

                // Description is written without a local handler, so its exceptions go straight to
                // the caller.
                if (_contactTemplate.Description != this.txtDescription.Text)
                {
                    _contactTemplate.Description = this.txtDescription.Text;
                }
            }
        }

        /// <summary>
        /// Selects the text in the name text box.
        /// </summary>
        public void SelectNameField()
        {
            txtName.SelectAll();
        }

        #endregion Methods

        #region ANControl Implementation

        /// <summary>
        /// Updates the resources strings.
        /// </summary>
        protected override void LoadResourceStrings()
        {
            try
            {
                // The menu text follows _showName as it stands when resources load: Remove when
                // members are roots, Unsubscribe in the single Subscriptions-root layout.
                if (_showName)
                {
                    tsmiContactDelete.Text = LocalizedResources.N_Remove;
                }
                else
                {
                    tsmiContactDelete.Text = LocalizedResources.N_Unsubscribe;
                }
            }
            catch (Exception e)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, e);
            }
        }

        #endregion ANControl Implementation

        #region Event Handlers

        //****************************************
        //*
        //* Edit controls
        //*
        //**************************************

        /// <summary>
        /// Event: Text Box Validating
        /// </summary>
        private void textBox_Validating(object sender, CancelEventArgs e)
        {
            // Skipped while UpdateUI is filling the boxes, so loading a template never writes back
            // into it.
            if (!IsInitializing)
            {
                try
                {
                    ScrapeUI();
                }
                catch (Exception ex)
                {
                    // Cancelling keeps focus in the box so the user can correct the rejected
                    // value.
                    e.Cancel = true;
                    _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                    ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
                }
            }
        }

        //**************************************
        //*
        //* Tree View Events
        //*
        //**************************************

        /// <summary>
        /// Event: Control dropped
        /// </summary>
        private void tvxContacts_DragDrop(object sender, DragEventArgs e)
        {
            // The tree applies the dropped data to the group; the control is then flagged dirty
            // whatever the drop added.
            tvxContacts.ContactDragDrop(e.Data, _contactTemplate);
            IsDirty = true;
        }

        /// <summary>
        /// Event: Item dragged over the treeview
        /// </summary>
        private void tvxContacts_DragOver(object sender, DragEventArgs e)
        {
            tvxContacts.ContactDragOver(e);
        }

        /// <summary>
        /// Recomputes which actions apply to the current selection; UpdateUI also calls it directly
        /// after rebuilding the tree.
        /// </summary>
        private void tvxContacts_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode selected = tvxContacts.SelectedNode;

            // With no selection, every action except adding is disabled and the options tooltip is
            // cleared.
            if (selected == null)
            {
                tsbDelete.Enabled = false;
                tsmiContactOptions.Enabled = false;

                tsbContactOptions.Enabled = false;
                tsbContactOptions.ToolTipText = string.Empty;

                tsmiContactDelete.Enabled = false;
                return;
            }

            bool enabled = true;
            // Options stay enabled for any node except one whose tag is a Group template; nodes
            // with other tags or no tag count as enabled.
            AFNotificationContactTemplate template = selected.Tag as AFNotificationContactTemplate;

            if (template != null)
            {
                if (template.ContactType == AFNotificationContactType.Group)
                {
                    enabled = false;
                }
            }

            tsmiContactOptions.Enabled = enabled;

            tsbContactOptions.Enabled = enabled;
            if (!enabled)
            {
                tsbContactOptions.ToolTipText = string.Empty;
            }
            else
            {
                tsbContactOptions.ToolTipText = LocalizedResources.N_SelectDeliveryOptionsTooltip;
            }

            // In the Subscriptions layout only nodes directly under the root are removable; the
            // root itself (no parent) and anything two or more levels deep are blocked. For
            // example, in root → member → nested, only member may be removed.
            if (!_showName)
            {
                // only allow removing items from the subscriptions top level node
                if ((tvxContacts.SelectedNode.Parent == null) || (tvxContacts.SelectedNode.Parent.Parent != null))
                {
                    tsmiContactDelete.Enabled = false;
                    tsbDelete.Enabled = false;
                }
                else
                {
                    tsmiContactDelete.Enabled = !ReadOnly;
                    tsbDelete.Enabled = !ReadOnly;
                }
            }
            else
            {
                // In the member layout only root nodes, which are the group's direct members, are
                // removable; nodes nested under a member are not.
                if (tvxContacts.SelectedNode.Parent == null)
                {
                    tsmiContactDelete.Enabled = !ReadOnly;
                    tsbDelete.Enabled = !ReadOnly;
                }
                else
                {
                    tsmiContactDelete.Enabled = false;
                    tsbDelete.Enabled = false;
                }
            }
        }

        private void tvxContacts_KeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key follows the same enablement as the toolbar button, so it cannot
            // remove what the selection rules disallow.
            if (e.KeyCode == Keys.Delete)
            {
                if (tsbDelete.Enabled)
                {
                    DeleteSelectedContact();
                }
            }
        }

        //**************************************
        //*
        //* Tool Strip
        //*
        //**************************************

        /// <summary>
        /// Event: Tool Strip button clicked (Add)
        /// </summary>
        private void tsbAddContact_Click(object sender, EventArgs e)
        {
            AddContact();
        }

        /// <summary>
        /// Event: Tool Strip button clicked (Delete)
        /// </summary>
        private void tsmiContactDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedContact();
        }

        /// <summary>
        /// Event: Tool Strip button clicked (Contact Options)
        /// </summary>
        private void tsmiContactOptions_Click(object sender, EventArgs e)
        {
            SetContactOptions();
        }

        /// <summary>
        /// Event: Tool Strip button clicked (Contact Options)
        /// </summary>
        private void tsbContactOptions_Click(object sender, EventArgs e)
        {
            SetContactOptions();
        }

        private void tsbDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedContact();
        }

        //**************************************
        //*
        //* Context menu
        //*
        //**************************************

        private void cmsContact_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                // The first opening removes the copy-settings item from the menu; later openings
                // find it absent and take the else branch.
                if (cmsContact.Items.Contains(tsmiCopySettingsToOtherSubscribers))
                {
                    cmsContact.Items.Remove(tsmiCopySettingsToOtherSubscribers);
                }
                else
                {
                    tsmiCopySettingsToOtherSubscribers.Enabled = false;
                    tsmiCopySettingsToOtherSubscribers.ToolTipText = LocalizedResources.N_CantCopyToolTip;
                }
            }
            catch
            {
                tsmiCopySettingsToOtherSubscribers.Enabled = false;
                tsmiCopySettingsToOtherSubscribers.ToolTipText = string.Empty;
            }
        }

        #endregion Event Handlers

        #region Private Methods

        private void GroupViewControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            try
            {
                // Marking the event handled stops it from passing on to parent controls.
                this.ShowHelp(HelpTopic.ConfigureaGroup);
                hlpevent.Handled = true;
            }
            catch (Exception e)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, e);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, e);
            }
        }

        private void UpdateUI()
        {
            try
            {
                // IsInitializing stays true while text and nodes are set, so textBox_Validating
                // does not scrape half-loaded values.
                IsInitializing = true;

                // This early return still passes through finally, so the flags are reset and
                // ReadOnly is recomputed on every path.
                if (_contactTemplate == null)
                {
                    if (!this.DesignMode)
                    {
                        this.Visible = false;
                    }

                    return;
                }

                this.txtName.Text = _contactTemplate.Name;
                this.txtDescription.Text = _contactTemplate.Description;

                // The tree is rebuilt from scratch on each call.
                tvxContacts.Nodes.Clear();

                if (_showName)
                {
                    foreach (AFNotificationContactTemplate subTemplate in _contactTemplate.NotificationContactTemplates)
                    {
                        if (!subTemplate.IsDeleted)
                        {
                            tvxContacts.AddContactToTreeview(subTemplate);
                        }
                    }
                }
                else
                {
                    // Here the template itself becomes the single root, relabelled and expanded so
                    // its members show. DisplayedContactTemplate returns this same template, so
                    // the Find below looks for a direct child keyed by the group's own ID.
                    TreeNode node = tvxContacts.AddContactToTreeview(_contactTemplate);
                    node.Text = LocalizedResources.N_Subscriptions;
                    node.Expand();

                    if (DisplayedContactTemplate != null)
                    {
                        TreeNode[] tnDisplayed = node.Nodes.Find(DisplayedContactTemplate.ID.ToString(), false);
                        if (tnDisplayed.Length > 0)
                        {
                            tvxContacts.SelectedNode = tnDisplayed[0];
                        }
                        else
                        {
                            tvxContacts.SelectedNode = node;
                        }
                    }
                    else
                    {
                        tvxContacts.SelectedNode = node;
                    }
                }

                // Whatever was selected above, if any root node exists the first root ends up
                // selected.
                if (tvxContacts.Nodes.Count > 0)
                {
                    tvxContacts.SelectedNode = tvxContacts.Nodes[0];
                }
                // The handler is called directly so button states match the selection even when no
                // select event fires, including an empty tree where SelectedNode is null.
                tvxContacts_AfterSelect(tvxContacts, new TreeViewEventArgs(tvxContacts.SelectedNode));

                Visible = true;
            }
            catch (Exception e)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, e);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, e);
            }
            finally
            {
                IsInitializing = false;
                IsDirty = false;
                // CanWrite decides the final read-only state after every load, overriding any
                // value set before.
                ReadOnly = !CanWrite(_contactTemplate);
            }
        }

        private void AddContact()
        {
            // Without a group there is nothing to add to.
            if (_contactTemplate == null)
            {
                return;
            }

            try
            {
                using (NotificationContactSelectionForm contactSelectionForm = new NotificationContactSelectionForm(_contactTemplate.PISystem)
                {
                    CompatibilityHelper = this.CompatibilityHelper
                })
                {
                    // A cancelled dialog or no chosen contact adds nothing.
                    if ((contactSelectionForm.ShowDialog(tvxContacts) == DialogResult.OK) && (contactSelectionForm.Contact != null))
                    {
                        // The chosen contact is wrapped in a DataObject so it follows the same
                        // ContactDragDrop path as a contact dropped onto the tree.
                        DataObject data = new DataObject(contactSelectionForm.Contact);
                        tvxContacts.ContactDragDrop(data, _contactTemplate);
                    }
                }
            }
            catch (Exception e)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, e);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, e);
            }
        }

        private void DeleteSelectedContact()
        {
            try
            {
                // Dirty is set only when the removal returns without an exception.
                tvxContacts.DeleteSelectedContactFromParent(_contactTemplate);
                IsDirty = true;
            }
            catch (Exception e)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, e);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, e);
            }
        }

        private void SetContactOptions()
        {
            try
            {
                TreeNode tn = tvxContacts.SelectedNode;

                if (tn == null)
                {
                    return;
                }

                // The options dialog receives the current read-only flag, so a read-only group
                // opens it for viewing only.
                using (ContactOptionsContainer optionsContainer = new ContactOptionsContainer() { ReadOnly = _readonly })
                {
                    AFNotificationContactTemplate template;
                    template = tn.Tag as AFNotificationContactTemplate;

                    // Nodes whose tag is not a contact template are ignored.
                    if (template != null)
                    {
                        optionsContainer.ContactName = tn.Text;
                        optionsContainer.Template = template;

                        if (optionsContainer.ShowDialog(this) == DialogResult.OK)
                        {
                            // After OK, the template goes back to AddContactToTreeview with the
                            // node collection the selected node sits in: its parent's children, or
                            // the roots when it has no parent.
                            if (tn.Parent != null)
                            {
                                tvxContacts.AddContactToTreeview(template, tn.Parent.Nodes);
                            }
                            else
                            {
                                tvxContacts.AddContactToTreeview(template);
                            }

                            IsDirty = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, e);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, e);
            }
        }

        #endregion Private Methods
    }
}
