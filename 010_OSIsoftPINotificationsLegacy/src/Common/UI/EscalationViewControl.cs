/*
 * Edits one escalation contact template: its name, description, escalation timeout, retry setting
 * and ordered list of child notification contact templates, shown in a tree. Setting
 * SelectedContactTemplate calls UpdateUI, which copies the template into the controls while
 * IsInitializing is true, so the change handlers do not write back. Edits go back through
 * ScrapeUI, which runs when the text boxes or timeout validate and when the retry buttons or count
 * change. It writes only values that differ and restores the control when the template rejects a
 * value. Toolbar and context-menu commands act on the selected tree node, and
 * tvxContacts_AfterSelect keeps their enabled state in step with the selection and ReadOnly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NLog;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    public sealed partial class EscalationViewControl : ANUserControl
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The template being edited. UpdateUI hides the control outside design mode when this is
        /// null, and ScrapeUI does nothing while it is null or deleted.
        /// </summary>
        private AFNotificationContactTemplate _contactTemplate;
        /// <summary>
        /// Starts false, so the constructor's ReadOnly = false meets the equality check in the
        /// setter and leaves the controls as the designer set them.
        /// </summary>
        private bool _readonly;

        #region constructor/destructors

        public EscalationViewControl()
        {
            // Must run first, because the block below assigns images to toolbar and menu items
            // that it creates.
            InitializeComponent();
            try
            {
                // The indices used below depend on this insertion order: 0 up, 1 down, 2 delete, 3
                // gear, 4 new contact. Indices 2 and 3 are shared by a toolbar button and a
                // context-menu item.
                var imgList = new ImageList();
                imgList.TransparentColor = Color.Magenta;
                imgList.ColorDepth = ColorDepth.Depth32Bit;
                imgList.Images.Add((Image) Resources.UpImage);
                imgList.Images.Add((Image) Resources.DownImage);
                imgList.Images.Add((Image) Resources.DeleteImage);
                imgList.Images.Add((Image) Resources.Gear16px);
                imgList.Images.Add(Resources.ContactNewIcon);

                tsbUp.Image = imgList.Images[0];
                tsbDown.Image = imgList.Images[1];
                tsbDelete.Image = imgList.Images[2];
                tsbContactOptions.Image = imgList.Images[3];
                tsbContactOptions.ToolTipText = LocalizedResources.N_SelectDeliveryOptionsTooltip;
                tsbAddContact.Image = imgList.Images[4];

                tsmiContactDelete.Image = imgList.Images[2];
                tsmiContactOptions.Image = imgList.Images[3];

                tvxContacts.HideInternalObjects = false;
                tlpOptions.SetColumnSpan(optActionNone, 3);
                tlpOptions.SetColumnSpan(optActionCycle, 3);
            }
            catch (Exception ex)
            {
                // A failure while loading images is logged and shown, but construction goes on, so
                // strings are still loaded and ReadOnly is still applied.
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }

            LoadResourceStrings();
            ReadOnly = false;
        }

        #endregion

        #region Properties

        [Browsable(true)]
        [Category("Behavior")]
        public bool ReadOnly
        {
            get => _readonly;
            set
            {
                // The controls are updated only when the value actually changes, so assigning the
                // current value again has no effect.
                if (_readonly != value)
                {
                    _readonly = value;

                    // tsbContactOptions is not disabled here. SetContactOptions instead passes
                    // _readonly to the options editor, so options can still be viewed on a
                    // read-only template.
                    tsbDelete.Enabled = !_readonly;
                    tsbDown.Enabled = !_readonly;
                    tsbUp.Enabled = !_readonly;
                    tsbAddContact.Enabled = !_readonly;

                    // numericUpDown1 is not touched here. Its Enabled state follows
                    // optActionSpecify in rbAction_CheckedChanged.
                    tvxContacts.ReadOnly = _readonly;
                    txtDescription.ReadOnly = _readonly;
                    txtName.ReadOnly = _readonly;
                    tscTimeOut.ReadOnly = _readonly;
                    optActionCycle.Enabled = !_readonly;
                    optActionNone.Enabled = !_readonly;
                    optActionSpecify.Enabled = !_readonly;
                }
            }
        }

        public AFNotificationContactTemplate SelectedContactTemplate
        {
            get => _contactTemplate;
            // Every assignment reloads all controls through UpdateUI, even when the same template
            // is assigned again.
            set
            {
                _contactTemplate = value;
                UpdateUI();
            }
        }

        public ICompatibilityHelper CompatibilityHelper { get; set; }

        /// <summary>
        /// Turns the three radio buttons into a single retry count. None gives 0, Cycle gives
        /// int.MaxValue, and Specify gives the numeric value. The designer limits that value to 1
        /// through 2147483646, so int.MaxValue can only mean Cycle.
        /// </summary>
        internal int MaximumRetries
        {
            get
            {
                if (optActionNone.Checked)
                    return 0;
                
                if (optActionCycle.Checked)
                    return int.MaxValue;
                
                if (optActionSpecify.Checked)
                    return Convert.ToInt32(numericUpDown1.Value);

                // Reached only when no radio button is checked.
                return 0;
            }
            set
            {
                // Example: -3 or 0 selects None, int.MaxValue selects Cycle, and 5 selects Specify
                // with 5 in the box. Changing Checked raises rbAction_CheckedChanged, which calls
                // ScrapeUI unless IsInitializing is set.
                if (value <= 0)
                    optActionNone.Checked = true;
                else if (value == int.MaxValue)
                    optActionCycle.Checked = true;
                else
                {
                    optActionSpecify.Checked = true;
                    numericUpDown1.Value = value;
                }
            }
        }

        #endregion

        #region Methods

        public void SelectNameField()
        {
            txtName.SelectAll();
        }

        /// <summary>
        /// Copies each control value onto the template only when it differs. The surrounding checks
        /// skip writes when no template is loaded or it is deleted. Exceptions from the name or
        /// timeout write are rethrown after the control is restored, and the callers catch them.
        /// </summary>
        public void ScrapeUI()
        {
            if (_contactTemplate != null && !_contactTemplate.IsDeleted)
            {
                if (_contactTemplate.Name != txtName.Text)
                {
                    try
                    {
                        // Assigning a name can throw. The text box is then reset to the template's
                        // current name and selected, and the exception is rethrown so
                        // textBox_Validating can cancel the focus change.
                        _contactTemplate.Name = txtName.Text;
                    }
                    catch (Exception)
                    {
                        txtName.Text = _contactTemplate.Name;
                        txtName.SelectAll();
                        throw;
                    }
                }
                // Description and retries have no local catch, so a rejected value leaves the
                // control unchanged and the exception goes to the caller.
                if (_contactTemplate.Description != txtDescription.Text)
                    _contactTemplate.Description = txtDescription.Text;
                if (_contactTemplate.MaximumRetries != MaximumRetries)
                    _contactTemplate.MaximumRetries = MaximumRetries;

                try
                {
                    var timeOut = tscTimeOut.Value;
                    if (_contactTemplate.EscalationTimeout != timeOut)
                        _contactTemplate.EscalationTimeout = timeOut;
                }
                catch (Exception)
                {
                    // Resets the timeout control to the template's stored timeout before
                    // rethrowing, so the display matches the template.
                    tscTimeOut.Value = _contactTemplate.EscalationTimeout;
                    throw;
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Shared by the name box, the description box and the timeout control. Setting e.Cancel
        /// keeps focus in the field until its value is accepted.
        /// </summary>
        private void textBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Skipped while UpdateUI is filling the controls, so loading a template never writes
            // back to it.
            if (!IsInitializing)
            {
                try
                {
                    ScrapeUI();
                }
                catch (Exception ex)
                {
                    e.Cancel = true;
                    _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                    ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
                }
            }
        }

        void tvxContacts_DragDrop(object sender, DragEventArgs e)
        {
            // The dropped data is handed to the tree together with _contactTemplate as the
            // template that receives it.
            tvxContacts.ContactDragDrop(e.Data, _contactTemplate);
        }

        void tvxContacts_DragOver(object sender, DragEventArgs e)
        {
            tvxContacts.ContactDragOver(e);
        }

        /// <summary>
        /// Also called directly by UpdateUI and DeleteSelectedContactTemplate, so it reads only the
        /// tree's current selection and never its event arguments.
        /// </summary>
        private void tvxContacts_AfterSelect(object sender, TreeViewEventArgs e)
        {
            var direction = tvxContacts.CanMoveSelectedNode();
            if (tvxContacts.SelectedNode == null)
            {
                tsbDelete.Enabled = false;
                tsbDown.Enabled = false;
                tsbUp.Enabled = false;

                tsbContactOptions.Enabled = false;
                tsbContactOptions.ToolTipText = string.Empty;
                tsmiContactOptions.Enabled = false;

                tsmiContactDelete.Enabled = false;
            }
            else
            {
                var optionsEnabled = true;
                var treeTemp = tvxContacts.SelectedNode.Tag as AFNotificationContactTemplate;
                // Contacts of type YesNo have no delivery options, so both options commands are
                // disabled for them and the tooltip is cleared.
                if (treeTemp != null && treeTemp.ContactType == AFNotificationContactType.YesNo)
                {
                    optionsEnabled = false;
                }
                tsmiContactOptions.Enabled = optionsEnabled;
                tsbContactOptions.Enabled = optionsEnabled;
                if (!optionsEnabled)
                {
                    tsbContactOptions.ToolTipText = string.Empty;
                }
                else
                {
                    tsbContactOptions.ToolTipText = LocalizedResources.N_SelectDeliveryOptionsTooltip;
                }

                // A node with a parent is nested under a top-level entry. Only top-level entries
                // can be moved or deleted here, which matches MoveNCTemplate searching only the
                // template's own list.
                if (tvxContacts.SelectedNode.Parent != null)
                {
                    tsmiContactDelete.Enabled = false;

                    tsbDelete.Enabled = false;
                    tsbDown.Enabled = false;
                    tsbUp.Enabled = false;
                    return;
                }

                // Example: CanMoveSelectedNode returns Up for the last entry, so Up is enabled and
                // Down is disabled. All enables both, and any other value enables neither. A
                // read-only control disables both in every case.
                tsbDown.Enabled = (!ReadOnly) && ((direction == ANTreeView.Direction.All) || (direction == ANTreeView.Direction.Down));
                tsbUp.Enabled = (!ReadOnly) && ((direction == ANTreeView.Direction.All) || (direction == ANTreeView.Direction.Up));

                tsmiContactDelete.Enabled = (!ReadOnly);
                tsbDelete.Enabled = (!ReadOnly);
            }
        }

        private void tvxContacts_KeyDown(object sender, KeyEventArgs e)
        {
            // Uses the delete button's enabled state, so the key follows the same selection and
            // read-only rules.
            if ((e.KeyCode == Keys.Delete) && tsbDelete.Enabled)
            {
                DeleteSelectedContactTemplate();
            }
        }
        private void textbox_TextChanged(object sender, EventArgs e)
        {
        }

        private void tsbAddContact_Click(object sender, EventArgs e)
        {
            AddContact();
        }

        private void tsmiContactDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedContactTemplate();
        }
        private void tsmiContactOptions_Click(object sender, EventArgs e)
        {
            SetContactOptions();
        }

        private void tsbUp_Click(object sender, EventArgs e)
        {
            // The cast assumes a top-level template node is selected. The button is only enabled
            // in that case.
            MoveNCTemplate((AFNotificationContactTemplate) tvxContacts.SelectedNode.Tag, true);
        }

        private void tsbDown_Click(object sender, EventArgs e)
        {
            MoveNCTemplate((AFNotificationContactTemplate) tvxContacts.SelectedNode.Tag, false);
        }

        private void tsbContactOptions_Click(object sender, EventArgs e)
        {
            SetContactOptions();
        }

        private void tsbDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedContactTemplate();
        }

        /// <summary>
        /// Shared by all three retry buttons. Switching options raises this handler for both the
        /// button that clears and the one that becomes checked, so ScrapeUI can run twice. Only the
        /// checked state of Specify enables the count box.
        /// </summary>
        private void rbAction_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDown1.Enabled = optActionSpecify.Checked;
            if (!IsInitializing)
            {
                try
                {
                    ScrapeUI();
                }
                catch (Exception ex)
                {
                    _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                    ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
                }
            }
        }

        /// <summary>
        /// A changed count is written to the template at once, outside initialization. Errors are
        /// shown but not rethrown.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            if (!IsInitializing)
            {
                try
                {
                    ScrapeUI();
                }
                catch (Exception ex)
                {
                    _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                    ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
                }
            }
        }

        private void EscalationViewControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            try
            {
                // Marks the request handled only when the help topic opened without throwing.
                ShowHelp(HelpTopic.ConfigureanEscalationContact);
                hlpevent.Handled = true;
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Moves a child template one visible step in the template's list and the tree. It finds
        /// the template's index with ==, then skips neighbours marked deleted. Example: list [A,
        /// B(deleted), C] and C moves up: i=2, up goes from 1 to 0, C is removed and inserted at 0,
        /// giving [C, A, B].
        /// </summary>
        void MoveNCTemplate(AFNotificationContactTemplate templateToMove, bool moveUp)
        {
            try
            {
                var i = 0;
                foreach (var nt in _contactTemplate.NotificationContactTemplates)
                {
                    if (nt == templateToMove)
                        break;
                    i++;
                }
                // The loop leaves i equal to Count when the template is not in the list.
                if (i >= _contactTemplate.NotificationContactTemplates.Count)
                {
                    ANDrawingHelper.DisplayErrorMessage(this, null, null, LocalizedResources.N_UnableToFindNCT);
                    return;
                }

                var up = i - 1;
                while (up >= 0 && _contactTemplate.NotificationContactTemplates[up].IsDeleted)
                    up--;
                // Moving down, the removal at i shifts later items left by one, so inserting at
                // down puts the item after its former neighbour. Example: A moves down in [A,
                // B(deleted), C]: down=2, the list becomes [B, C, A].
                var down = i + 1;
                while (down < _contactTemplate.NotificationContactTemplates.Count && _contactTemplate.NotificationContactTemplates[down].IsDeleted)
                    down++;
                if ((up >= 0) & moveUp)
                {
                    _contactTemplate.NotificationContactTemplates.RemoveAt(i);
                    _contactTemplate.NotificationContactTemplates.Insert(up, templateToMove);
                    // UpdateUI leaves deleted entries out of the tree, so one step in the tree
                    // matches the skip over deleted entries in the list.
                    tvxContacts.MoveSelectedNode(ANTreeView.Direction.Up);
                }
                else if ((down < _contactTemplate.NotificationContactTemplates.Count) && !moveUp)
                {
                    _contactTemplate.NotificationContactTemplates.RemoveAt(i);
                    _contactTemplate.NotificationContactTemplates.Insert(down, templateToMove);
                    tvxContacts.MoveSelectedNode(ANTreeView.Direction.Down);
                }
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
            finally
            {
                // Focus returns to the tree after each toolbar click so keyboard use, including
                // the Delete key, goes on working.
                tvxContacts.Focus();
            }
        }

        /// <summary>
        /// Reloads every control from _contactTemplate, or hides the control when there is none.
        /// IsInitializing stays true throughout, so handlers fired by the assignments below do not
        /// call ScrapeUI.
        /// </summary>
        void UpdateUI()
        {
            try
            {
                IsInitializing = true;

                if (_contactTemplate == null)
                {
                    if (!DesignMode)
                        Visible = false;
                    return;
                }

                txtName.Text = _contactTemplate.Name;
                txtDescription.Text = _contactTemplate.Description;

                tscTimeOut.Value = _contactTemplate.EscalationTimeout;
                // Goes through the MaximumRetries setter to choose the radio button and fill the
                // count box.
                MaximumRetries = _contactTemplate.MaximumRetries;
                tvxContacts.Nodes.Clear();
                if ((_contactTemplate.NotificationContactTemplates != null) &&
                    (_contactTemplate.NotificationContactTemplates.Count > 0))
                {
                    foreach (var contact in _contactTemplate.NotificationContactTemplates)
                    {
                        if (!contact.IsDeleted)
                            tvxContacts.AddContactToTreeview(contact);
                    }
                }

                tvxContacts.SelectedNode = null;
                // The handler is called directly so the delete, move and options commands start
                // disabled with nothing selected.
                tvxContacts_AfterSelect(tvxContacts, new TreeViewEventArgs(null));

                ReadOnly = !CanWrite(_contactTemplate);
                Visible = true;
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
            finally
            {
                // Runs even on the early return or an error. It re-enables scraping, clears
                // IsDirty because the controls now match the template, and applies ReadOnly again.
                IsInitializing = false;
                IsDirty = false;
                ReadOnly = !CanWrite(_contactTemplate);
            }

        }

        /// <summary>
        /// Opens the modal options editor for the selected node's template. After OK, the template
        /// goes back to AddContactToTreeview, either into the parent's node collection for a nested
        /// node or at the top level, and the control is marked dirty. Nodes whose Tag is not a
        /// template are ignored.
        /// </summary>
        private void SetContactOptions()
        {
            var treeNode = tvxContacts.SelectedNode;
            if (treeNode == null)
                return;

            try
            {
                using (var editor = new ContactOptionsContainer())
                {
                    if (treeNode.Tag is AFNotificationContactTemplate)
                    {
                        var tempContact = treeNode.Tag as AFNotificationContactTemplate;
                        editor.Template = tempContact;
                        editor.ReadOnly = _readonly;

                        if (editor.ShowDialog(this) == DialogResult.OK)
                        {
                            if (treeNode.Parent != null)
                            {
                                tvxContacts.AddContactToTreeview(tempContact, treeNode.Parent.Nodes);
                            }
                            else
                            {
                                tvxContacts.AddContactToTreeview(tempContact);
                            }
                            IsDirty = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        /// <summary>
        /// Lets the user pick a contact for the template's PISystem. The choice is wrapped in a
        /// DataObject and passed to ContactDragDrop, so adding by button and adding by drag and
        /// drop take the same route.
        /// </summary>
        private void AddContact()
        {
            if (_contactTemplate == null)
                return;

            try
            {
                var tempContact = new NotificationContactSelectionForm(_contactTemplate.PISystem);
                tempContact.CompatibilityHelper = CompatibilityHelper;
                if (tempContact.ShowDialog(tvxContacts) == DialogResult.OK)
                {
                    if (tempContact.Contact != null)
                        tvxContacts.ContactDragDrop(new DataObject(tempContact.Contact), _contactTemplate);
                }
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        /// <summary>
        /// Removes the selected contact through the tree against _contactTemplate. It then runs the
        /// selection handler again so the buttons match whatever node is selected afterwards.
        /// </summary>
        private void DeleteSelectedContactTemplate()
        {
            try
            {
                tvxContacts.DeleteSelectedContactFromParent(_contactTemplate);

                tvxContacts_AfterSelect(this, null);
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        #endregion
    }
}
