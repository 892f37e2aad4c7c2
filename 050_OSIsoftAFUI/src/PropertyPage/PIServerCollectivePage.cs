/*
 * Shows and edits the members of a PI collective on a property page. A list view holds the
 * collective's members, and the text boxes show the fields of whichever member is selected.
 * Assigning Collective (or AFObject) rebuilds the list through ResetMembersList, which picks a
 * member with SetLastSelectedMember; FillInFields then copies that member into the controls. When
 * the user picks another member, or Save runs, SaveFields checks the edited host, description,
 * priority and timeouts and writes them back to lastSelectedMember, disconnecting the server
 * around a host change and reconnecting afterwards. The list's context menu is passed on to the
 * list view, and its Refresh item schedules a list reload through the post-process event.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using OSIsoft.AF;
using OSIsoft.AF.PI;

using OSIsoft.AF.UI.Properties;



namespace OSIsoft.AF.UI.PropertyPage
{
    internal class PIServerCollectivePage : AFPropertyPage
    {
        #region Class Data Members

        /// <summary>
        /// The member whose values are shown in the fields and to which SaveFields writes. It is
        /// set by SetLastSelectedMember or by a successful selection change, and stays null until a
        /// member is first chosen.
        /// </summary>
        PICollectiveMember     lastSelectedMember;
        /// <summary>
        /// Set to true when SaveFields starts and cleared by Save after a successful save; within
        /// this class it is only read by Save.
        /// </summary>
        bool                   unappliedChanges = false;
        AFTextBoxCtrl txtNetworkNode;
        AFLabel labelNetworkNode;
		System.ComponentModel.IContainer components;
		System.Windows.Forms.ToolTip toolTip1;
        AFListView afListView1;
        AFIntegerTextBoxCtrl txtPortNumber;
        AFLabel labelPortNumber;
        AFIntegerTextBoxCtrl txtConnectTimeout;
        AFLabel labelConnectionTimeout;
        AFIntegerTextBoxCtrl txtDataTimeout;
        AFLabel labelDataTimeout;
        AFIntegerTextBoxCtrl txtPriority;
        AFLabel labelPriority;
        AFTextBoxCtrl txtServerID;
        AFLabel labelServerID;
        AFTextBoxCtrl txtPIVersion;
        AFLabel labelPIVersion;

        /// <summary>
        /// Makes afListView1_ItemSelectionChanged ignore selection events while that handler puts
        /// the previous member back after a failed save, so restoring the selection does not start
        /// another save.
        /// </summary>
        bool ignoreSelectionChange = false;
        AFLabel labelConnectTimeoutSeconds;
        AFLabel labelDataTimeoutSeconds;
        AFTextBoxCtrl txtName;
        AFLabel labelName;
        System.Windows.Forms.Label label2;
        TextBox txtDescription;

        /// <summary>
        /// Context menu attached to the member list in SetContextMenuStrip; its BeforeOpening,
        /// Opening and MenuItemClicked events are passed on to afListView1.
        /// </summary>
        protected AFMenu afmenu = new AFMenu();

        #endregion

        #region Constructors, Initialization


        public PIServerCollectivePage() : base()
        {
			// This call is required by the Windows Form Designer.
			InitializeComponent();

            // Help
            this.HelpFile = "AF.chm";
            this.HelpTopic = "GUID-8CE2545D-E797-4015-9D93-C3C472E10ECE.html";

            // The two seconds labels are placed by DoGeneralWork relative to the port number box,
            // so they are kept out of the base class layout adjustment.
            Control[] excludedControlArray = new Control[] { this.labelConnectTimeoutSeconds, this.labelDataTimeoutSeconds };
            this.AddExcludedFromLayoutAdjustmentControl(excludedControlArray);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip created in InitializeComponent; it is disposed only on
            // an explicit Dispose call, not during finalization.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Only requests a layout pass; the alignment itself is done in DoGeneralWork.
            this.GeneralWorkRequired = true;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            this.GeneralWorkRequired = true;
        }

        /// <summary>
        /// Lines up the left edges of all value boxes. It then moves each seconds label so its
        /// right edge meets the port box's right edge, and gives the two timeout boxes the same
        /// right edge when they differ.
        /// </summary>
        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();

            // When automatic layout is off, the designer positions are kept unchanged.
            if (!this.AutoLayoutChildren)
                return;

            // Layout errors are ignored so that a failure in alignment does not leave this layout
            // pass with an exception.
            try
            {
                DrawingHelper.AlignLefts(new Control[] { this.txtName, this.txtNetworkNode, this.txtPortNumber, this.txtConnectTimeout, this.txtDataTimeout, this.txtPriority, this.txtServerID, this.txtPIVersion });
            }
            catch (Exception)
            {
            }

            // The seconds labels are positioned relative to the port number field rather than
            // anchored to the connect/data timeout fields.
            try
            {
                this.labelConnectTimeoutSeconds.Left = this.txtPortNumber.Right - this.labelConnectTimeoutSeconds.Width;
                this.labelDataTimeoutSeconds.Left = this.txtPortNumber.Right - this.labelDataTimeoutSeconds.Width;
                PIGeneralServerPage.AdjustWidth(this.labelConnectTimeoutSeconds, this.txtConnectTimeout);
                PIGeneralServerPage.AdjustWidth(this.labelDataTimeoutSeconds, this.txtDataTimeout);

                // The box returned by FindMinimumRight is the reference; the other timeout box is
                // adjusted against it only when their Right values differ.
                Control control = DrawingHelper.FindMinimumRight(new Control[] { txtConnectTimeout, txtDataTimeout} );
                if (control != null)
                {
                    Control otherControl = control == this.txtConnectTimeout ? this.txtDataTimeout : this.txtConnectTimeout;
                    if (control.Right != otherControl.Right)
                        DrawingHelper.AdjustWidth(otherControl, control);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// When edits are not applied immediately, a check-out sets PageDirtyFlag to mark the page
        /// as having pending changes.
        /// </summary>
        protected override void CallTheCheckOut(object sender)
        {
            base.CallTheCheckOut(sender);
            if (!UpdateImmediately)
                this.PageDirtyFlag = true;
        }

        /// <summary>
        /// Empties every text field. Used when there is no valid collective, the collective has no
        /// members, or no member is selected.
        /// </summary>
        protected override void ClearFields()
        {
            this.txtName.Text = String.Empty;
            this.txtDescription.Text = String.Empty;
            this.txtNetworkNode.Text = String.Empty;
            this.txtPortNumber.Text = String.Empty;
            this.txtConnectTimeout.Text = String.Empty;
            this.txtDataTimeout.Text = String.Empty;
            this.txtPriority.Text = String.Empty;
            this.txtServerID.Text = String.Empty;
            this.txtPIVersion.Text = String.Empty;
        }

        /// <summary>
        /// Copies lastSelectedMember into the controls. It returns at once while the page is
        /// initializing. Otherwise it runs between SaveInitializingState(true) and
        /// RestoreInitializingState, so the text changes it makes happen while the page is marked
        /// as initializing.
        /// </summary>
        protected override void FillInFields()
        {
            if (this.Initializing == true)
                return;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);
                PICollective collective = this.AFObject as PICollective;
                // An invalid collective, or null or empty Members, clears all fields and returns
                // early. The finally block still recomputes the read-only state, restores the
                // initializing flag and resets the cursor.
                if (!AFBaseUserControl.AFValid(collective) || collective.Members == null || collective.Members.Count <= 0)
                {
                    ClearFields();
                    return;
                }

                if (lastSelectedMember != null)
                {
                    // General
                    this.txtName.Text = lastSelectedMember.Name;
                    this.txtDescription.Text = lastSelectedMember.Description;
                    // ReadOnlyUpdated in the finally block later sets txtDescription.ReadOnly from
                    // the page and server state alone. For a disconnected member it is therefore
                    // Enabled = false that keeps the description from being edited.
                    this.txtDescription.Enabled = (lastSelectedMember.IsConnected);
                    this.txtDescription.ReadOnly = (!lastSelectedMember.IsConnected || this.ReadOnly);
                    this.txtNetworkNode.Text = lastSelectedMember.Host;
                    this.txtPortNumber.Value = lastSelectedMember.Port;
                    // Timeouts are shown as TotalSeconds in the current culture, so a 10-second
                    // TimeSpan shows as "10". SaveFields reads them back as whole seconds.
                    this.txtConnectTimeout.Text = lastSelectedMember.ConnectionTimeOut.TotalSeconds.ToString(CultureInfo.CurrentCulture);
                    this.txtDataTimeout.Text = lastSelectedMember.OperationTimeOut.TotalSeconds.ToString(CultureInfo.CurrentCulture);
                    this.txtPriority.Value = lastSelectedMember.Priority;
                    this.txtPIVersion.Text = lastSelectedMember.ServerVersion;
                    this.txtServerID.Text = lastSelectedMember.UniqueID;
                }
                else
                {
                    ClearFields();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every path, including the early return for an empty collective, so
                // whether the fields can be edited is always recomputed.
                ReadOnlyUpdated(this.ReadOnly || this.IsSecurityReadOnly);
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Sets which fields can be edited. A collective with no PIServer forces every field
        /// read-only, and priority is also read-only when the server has no ConnectionInfo. Name,
        /// port, server ID and version are not touched here and stay read-only from the designer.
        /// </summary>
        protected override void ReadOnlyUpdated(bool readOnly)
        {
            base.ReadOnlyUpdated(readOnly);

            PICollective collective = this.Collective;
            PIServer server = collective != null ? collective.PIServer : null;
            PIConnectionInfo connectionInfo = server != null ? server.ConnectionInfo : null;

            if (!readOnly && server == null)
            {
                readOnly = true;
            }

            this.txtPriority.ReadOnly = connectionInfo == null || readOnly;
            this.txtDescription.ReadOnly = readOnly;
            this.txtConnectTimeout.ReadOnly = readOnly;
            this.txtDataTimeout.ReadOnly = readOnly;
            this.txtNetworkNode.ReadOnly = readOnly;
        }

        /// <summary>
        /// Pending edits go through SaveFields first. If validation or the save fails, the method
        /// returns false without calling base.Save.
        /// </summary>
        public override Boolean Save()
        {
            // Always save any changes not saved.
            Boolean success = true;

            if (this.IsDirty == true)
            {
                success = SaveFields();
                if (!success)
                    return false;
            }

            // unappliedChanges is cleared only after SaveFields succeeded or when nothing was
            // dirty.
            if (success && this.unappliedChanges)
                this.unappliedChanges = false;

            return base.Save();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override object AFObject
        {
            get
            {
                return this.mAFObject;
            }
            // Values that are not a PICollective, including null, are ignored and the current
            // object is kept; a collective goes through the Collective setter.
            set
            {
                PICollective collective = value as PICollective;
                if (collective != null)
                    this.Collective = collective;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        new public PICollective Collective
        {
            get
            {
                return this.AFObject as PICollective;
            }
            // The order matters. Old event subscriptions are removed first; then the base object
            // is set, the member list rebuilt and the fields filled. Only after that are events
            // attached to the collective and its server. IgnoreBaseUpdateLoad stays true
            // throughout, and the page ends with PageDirtyFlag cleared.
            set
            {
	            RemoveAllAFEvents();

                this.IgnoreBaseUpdateLoad = true;
                // When the same collective is assigned again, newCollective is false, and
                // ResetMembersList keeps the member that is currently selected in the list.
                bool newCollective = !Object.Equals(base.AFObject, value);
                base.AFObject = value;
                ResetMembersList(value, newCollective);
                FillInFields();
		        AddObjectEvent(this.mAFObject);
                if (value != null)
                    AddObjectEvent(value.PIServer);
                this.IgnoreBaseUpdateLoad = false;
                this.PageDirtyFlag = false;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Chooses the member to show. It takes the given member if it still belongs to the
        /// collective, otherwise the collective's CurrentMember, otherwise the first member. If
        /// none of these applies, lastSelectedMember keeps its old value. For example, when a
        /// refresh drops the previously selected member, CurrentMember is shown instead. The chosen
        /// member is then selected in the list view.
        /// </summary>
        protected void SetLastSelectedMember(PICollective collective, PICollectiveMember member)
        {
            if (!AFBaseUserControl.AFValid(collective))
                return;

            try
            {
                if (member != null && collective.Members.Contains(member) == true)
                    this.lastSelectedMember = member;
                else if (collective != null && collective.CurrentMember != null)
                    this.lastSelectedMember = collective.CurrentMember;
                else if (collective != null && collective.Members.Count > 0)
                    this.lastSelectedMember = collective.Members[0];

                // If setting the list selection throws, the exception is swallowed and
                // lastSelectedMember still holds the chosen member.
                this.afListView1.AFSelection = lastSelectedMember;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebinds the list view to the collective's Members. For the same collective, the
        /// selection from before the rebind is captured and passed on, so it is restored if that
        /// member still exists. For a new collective, null is passed and the choice falls back to
        /// CurrentMember or the first member.
        /// </summary>
        protected void ResetMembersList(PICollective collective, bool newCollective)
        {
            if (!AFBaseUserControl.AFValid(collective))
                return;

            PICollectiveMember oldSelectedMember = null;
            try
            {
                if (newCollective == false)
                    oldSelectedMember = this.afListView1.AFSelection as PICollectiveMember;

                this.afListView1.SetAFCollection(collective.Members);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs in finally so that a member is still chosen even when binding the list
                // throws.
                SetLastSelectedMember(collective, oldSelectedMember);
            }
        }

        /// <summary>
        /// For sub-object change events about collective members, reloads the list (keeping the
        /// selection where possible) and refreshes the fields. Other events go only to the base
        /// handler.
        /// </summary>
        protected override void object_Changed(object sender, AFChangedEventArgs e)
        {
            base.object_Changed(sender, e);

            if (this.Collective == null)
                return;

            if (e.IsSubObjectEvent)
            {
                if (e.Identity == AFIdentity.CollectiveMember || e.Identity == AFIdentity.CollectiveMember)
                {
                    this.ResetMembersList(this.Collective, false);
                    FillInFields();
                }
            }
        }

        /// <summary>
        /// After a connection change, the list is rebuilt before the base handler runs, keeping the
        /// same selected member where it still exists.
        /// </summary>
        protected override void connect_Changed(object sender, EventArgs e)
        {
            ResetMembersList(this.Collective, false);
            base.connect_Changed(sender, e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            try
            {
                // The menu events are connected here so that the context menu is only attached
                // once the handle has been created.
                SetContextMenuStrip();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Wires the menu handlers only when the list has no context menu yet, so creating the
        /// handle again does not add duplicate subscriptions. Nothing is wired in design mode.
        /// </summary>
        protected void SetContextMenuStrip()
        {
            if ((!this.DesignMode) && (afListView1.ContextMenuStrip == null))
            {
                // set up our events
                this.afmenu.BeforeOpening += new CancelEventHandler(OnMenuBeforeOpening);
                this.afmenu.Opening += new CancelEventHandler(OnMenuOpening);
                this.afmenu.MenuItemClicked += new MenuItemClickedEventHandler(OnMenuItemClicked);

                // set our context menu for use
                this.afListView1.ContextMenuStrip = (ContextMenuStrip)this.afmenu;
            }
        }

        /// <summary>
        /// Checks the edits and writes them to lastSelectedMember. It returns false on invalid
        /// input or any exception, and true otherwise, including when nothing is dirty or the
        /// collective is invalid. mSetFocusControl names the field being processed, for
        /// ResetControlFocus in the finally block.
        /// </summary>
        private Boolean SaveFields()
        {
            if (this.IsDirty)
            {
                PICollectiveMember member = null;
                Boolean connectionChanged = false;
                try
                {
                    this.unappliedChanges = true;
                    SaveInitializingState(true);

                    // First validate all appropriate fields, including the generic property validation.
                    if (this.Validate(true) == false)
                        return false;

                    // Get collective/server.
                    PICollective collective = this.Collective;
                    // With no valid collective there is nothing to write, so this counts as
                    // success.
                    if (!AFBaseUserControl.AFValid(collective))
                        return true;

                    PIServer server = collective.PIServer;
                    PIConnectionInfo connectionInfo = server.ConnectionInfo;

                    // Get member.
                    member = lastSelectedMember;
                    if (AFBaseUserControl.AFValid(member))
                    {

                        // Host
                        this.mSetFocusControl = this.txtNetworkNode;
                        // Changing the host of a connected member disconnects the whole server
                        // first. connectionChanged records this, so the member is reconnected
                        // after the other fields, or in the finally block if a later step fails.
                        if (this.Changed(member.Host, this.txtNetworkNode))
                        {
                            // If connected disconnect now and reconnect later.
                            if (!connectionChanged && member.IsConnected)
                            {
                                connectionChanged = true;
                                server.Disconnect();
                            }
                            member.Host = this.txtNetworkNode.Text;
                        }

                        // Description
                        this.mSetFocusControl = this.txtDescription;
                        // Description is written only for a connected member, matching
                        // FillInFields, which disables the box otherwise.
                        if (member.IsConnected && this.Changed(member.Description, this.txtDescription))
                            member.Description = this.txtDescription.Text;

                        // Timeout and Priority
                        this.mSetFocusControl = this.txtPriority;
                        // Priority must be -1 or a positive integer. For example, -1 and 1 are
                        // accepted, while 0 and -2 show an error and return false before any
                        // timeout is saved.
                        if (this.Changed(member.Priority.ToString(CultureInfo.CurrentCulture), this.txtPriority))
                        {
                            int timeOut = Convert.ToInt32(this.txtPriority.Text, CultureInfo.CurrentCulture);
                            if (timeOut < -1 || timeOut == 0)
                            {
                                this.DisplayErrorMessage(null, Resources.ERR_PICollectivePriorityIsInvalid);
                                return false;
                            }
                            member.Priority = timeOut;
                        }

                        // Timeouts are saved only when the server has ConnectionInfo.
                        if (connectionInfo != null)
                        {
                            this.mSetFocusControl = this.txtConnectTimeout;
                            // If the text differs from the stored TotalSeconds, it is parsed as
                            // whole seconds and a value of 0 or less is rejected. For example,
                            // entering 30 stores a TimeSpan of 0:00:30.
                            if (this.Changed(member.ConnectionTimeOut.TotalSeconds.ToString(), this.txtConnectTimeout))
                            {
                                int timeOut = Convert.ToInt32(this.txtConnectTimeout.Text, CultureInfo.CurrentCulture);
                                if (timeOut <= 0)
                                {
                                    this.DisplayErrorMessage(null, Resources.ERR_PICollectiveConnectionTimeoutIsInvalid);
                                    return false;
                                }
                                member.ConnectionTimeOut = new TimeSpan(0, 0, timeOut);
                            }

                            this.mSetFocusControl = this.txtDataTimeout;
                            // The data timeout follows the same rule: whole seconds, greater than
                            // zero.
                            if (this.Changed(member.OperationTimeOut.TotalSeconds.ToString(), this.txtDataTimeout))
                            {
                                int timeOut = Convert.ToInt32(this.txtDataTimeout.Text, CultureInfo.CurrentCulture);
                                if (timeOut <= 0)
                                {
                                    this.DisplayErrorMessage(null, Resources.ERR_PICollectiveDataTimeoutIsInvalid);
                                    return false;
                                }
                                member.OperationTimeOut = new TimeSpan(0, 0, timeOut);
                            }
                        }

                        this.mSetFocusControl = null;

                        // Reconnect if needed.
                        if (connectionChanged)
                        {
                            // Cleared before connecting so the finally block does not reconnect a
                            // second time.
                            connectionChanged = false;
                            member.Connect(true, this);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including the one Convert.ToInt32 throws for non-numeric
                    // text, is shown to the user and reported as a failed save.
                    this.DisplayErrorMessage(ex);
                    return false;
                }

                finally
                {
                    // Reconnect if an early return or exception left the server disconnected.
                    if (connectionChanged)
                    {
                        // A reconnect error here is shown, but the return value already chosen is
                        // unchanged.
                        try { member.Connect(true, this); }
                        catch (Exception ex) { this.DisplayErrorMessage(ex); }
                    }
                    ResetControlFocus();
                    RestoreInitializingState();
                }
            }

            return true;    // Just because we didn't try to do anything
        }

        #endregion

        #region Context Menu Event Handling

        /// <summary>
        /// When a different member is selected, the previous member's edits are saved first. The
        /// new member becomes lastSelectedMember and is shown only if that save succeeds.
        /// Deselection events and events raised while ignoreSelectionChange is set are ignored.
        /// </summary>
        private void afListView1_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected && !this.ignoreSelectionChange)
            {
                PICollectiveMember currentMember = this.afListView1.AFSelection as PICollectiveMember;

                // While lastSelectedMember is null, or the same member is selected again, nothing
                // is saved and the selection is not adopted here.
                if (lastSelectedMember != null && !lastSelectedMember.Equals(currentMember))
                {
                    // note that save fields will validate fields.
                    if (SaveFields())
                    {
                        lastSelectedMember = currentMember;
                        FillInFields();
                    }
                    else
                    {
                        // The apply was cancelled, so re-highlight the last object without reacting to the change.
                        ignoreSelectionChange = true;
                        this.afListView1.AFSelection = this.lastSelectedMember;
                        ignoreSelectionChange = false;
                    }
                }
            }
        }

        /// <summary>
        /// Whenever our afmenu is getting ready to show itself (e.g. the user right clicked), we need to establish
        /// what to get the menu for, and what the path to that object is.  For this case, make sure we have all the
        /// select stuff, and then hand off control to the query chain
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMenuBeforeOpening(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // An exception from the list view's handler cancels the menu instead of propagating.
            try
            {
                this.afListView1.OnMenuBeforeOpening(sender, e);
            }
            catch
            {
                e.Cancel = true;
            }

            // Only set the object and path if not already cancelled.  We can get cancelled in our afListView
            // due to read-only states and what not.
            if (!e.Cancel)
            {
                // AFListView will handle anything that we put in, just need to AFObject and AFContext.  We need to do this
                // here so that the AFListView menu properly maps the object.
                if (this.Collective == null)
                {
                    e.Cancel = true;
                    return;
                }
                
                // The menu acts on the selected member, or on the collective when nothing is
                // selected, and its context is always the collective's PIServer.
                object selection = this.afListView1.AFSelection;
                if (selection != null)
                    afmenu.AFObject = selection;
                else
                    afmenu.AFObject = this.Collective;
                afmenu.AFContext = this.Collective.PIServer;

                string afSelectedPath = this.afListView1.AFSelectedPath;
                if (!String.IsNullOrEmpty(afSelectedPath))
                {
                    afmenu.AFPath = afSelectedPath;
                }
                else
                {
                    afmenu.AFPath = String.Empty;
                }
            }
        }

        /// <summary>
        /// Whenever our AFMenu is getting ready to show itself, we need to prepare the AFMenu
        /// with the right display manager, then set the menu settings, and all of the menu actions
        /// handled by the menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMenuOpening(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // These are the items that we want for this case
                this.afListView1.OnMenuOpening(sender, e);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.ParentForm, null, null, ex);
            }
        }

        /// <summary>
        /// Whenever someone clicks on anything on the context menu (our AFMenu), we need to disable whatever List
        /// / Tree view has focus to prevent them from clicking on stuff while processing.  Once started, just
        /// hand off control to the handler in the query chain for processing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMenuItemClicked(System.Object sender, MenuItemClickedEventArgs e)
        {
            try
            {
                // Both the page and the list show the wait cursor while the click is handled; the
                // finally block restores both, even after an error.
                this.Cursor = Cursors.WaitCursor;
                this.afListView1.Cursor = Cursors.WaitCursor;

                this.afListView1.OnMenuItemClicked(sender, e);

                // View > Refresh View
                if (e.ClickedItem.MergeIndex == 51)
                    this.ResetTheMembersList = true;	

                // The fields are refreshed after every menu command so the display matches any
                // change the command made.
                this.FillInFields(); 
            }
            catch (Exception ex)
            {
                // On failure the event is marked as handled and the error is shown against the
                // parent form.
                e.Handled = true;
                DrawingHelper.DisplayErrorMessage(this.ParentForm, null, null, ex);
            }
            finally
            {
                this.afListView1.Cursor = Cursors.Default;
                this.Cursor = Cursors.Default;
            }
        }

        #endregion

        #region Post Process Events

        /// <summary>
        /// Setting this to true also schedules a post-process event; HandlePostProcessEvent then
        /// reloads the member list and clears the flag. Setting it to false only clears the flag.
        /// </summary>
        protected bool ResetTheMembersList
        {
            get
            {
                return this.mResetTheMembersList;
            }
            set
            {
                this.mResetTheMembersList = value;
                if (value == true)
                    SetPostProcessEvent();
            }
        }

        /// <summary>
        /// Runs the base post-processing first, then rebuilds the member list if a refresh was
        /// requested, keeping the current selection where possible.
        /// </summary>
        protected override void HandlePostProcessEvent()
        {
            // If we are the target here, then go ahead and repost (reset) our current display.
            base.HandlePostProcessEvent();

            // Now if we need to reset our members list, go ahead and do that.
            if (this.ResetTheMembersList)
            {
                // Cleared before reloading; setting false does not schedule another event.
                this.ResetTheMembersList = false;
                this.ResetMembersList(this.Collective, false);
            }
        }

        /// <summary>
        /// Backing field for ResetTheMembersList.
        /// </summary>
        private bool mResetTheMembersList = false;

        #endregion

#region Windows Forms Designer generated code

        /// <summary>
        /// Builds the controls from resources. The port, name, server ID and version boxes and the
        /// list view start read-only. The list allows a single selection, and its
        /// ItemSelectionChanged event drives switching between members.
        /// </summary>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIServerCollectivePage));
            this.txtNetworkNode = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.labelNetworkNode = new OSIsoft.AF.UI.AFLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.txtPortNumber = new OSIsoft.AF.UI.AFIntegerTextBoxCtrl();
            this.txtConnectTimeout = new OSIsoft.AF.UI.AFIntegerTextBoxCtrl();
            this.txtDataTimeout = new OSIsoft.AF.UI.AFIntegerTextBoxCtrl();
            this.txtPriority = new OSIsoft.AF.UI.AFIntegerTextBoxCtrl();
            this.txtName = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtServerID = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtPIVersion = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.afListView1 = new OSIsoft.AF.UI.AFListView();
            this.labelPortNumber = new OSIsoft.AF.UI.AFLabel();
            this.labelConnectionTimeout = new OSIsoft.AF.UI.AFLabel();
            this.labelDataTimeout = new OSIsoft.AF.UI.AFLabel();
            this.labelPriority = new OSIsoft.AF.UI.AFLabel();
            this.labelServerID = new OSIsoft.AF.UI.AFLabel();
            this.labelPIVersion = new OSIsoft.AF.UI.AFLabel();
            this.labelConnectTimeoutSeconds = new OSIsoft.AF.UI.AFLabel();
            this.labelDataTimeoutSeconds = new OSIsoft.AF.UI.AFLabel();
            this.labelName = new OSIsoft.AF.UI.AFLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtNetworkNode
            // 
            resources.ApplyResources(this.txtNetworkNode, "txtNetworkNode");
            this.txtNetworkNode.Name = "txtNetworkNode";
            this.toolTip1.SetToolTip(this.txtNetworkNode, resources.GetString("txtNetworkNode.ToolTip"));
            // 
            // labelNetworkNode
            // 
            resources.ApplyResources(this.labelNetworkNode, "labelNetworkNode");
            this.labelNetworkNode.BackColor = System.Drawing.Color.Transparent;
            this.labelNetworkNode.Name = "labelNetworkNode";
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // txtPortNumber
            // 
            resources.ApplyResources(this.txtPortNumber, "txtPortNumber");
            this.txtPortNumber.DefaultInteger = 0;
            this.txtPortNumber.Name = "txtPortNumber";
            this.txtPortNumber.ReadOnly = true;
            this.toolTip1.SetToolTip(this.txtPortNumber, resources.GetString("txtPortNumber.ToolTip"));
            this.txtPortNumber.Value = 0;
            // 
            // txtConnectTimeout
            // 
            resources.ApplyResources(this.txtConnectTimeout, "txtConnectTimeout");
            this.txtConnectTimeout.DefaultInteger = 0;
            this.txtConnectTimeout.Name = "txtConnectTimeout";
            this.toolTip1.SetToolTip(this.txtConnectTimeout, resources.GetString("txtConnectTimeout.ToolTip"));
            this.txtConnectTimeout.Value = 0;
            // 
            // txtDataTimeout
            // 
            resources.ApplyResources(this.txtDataTimeout, "txtDataTimeout");
            this.txtDataTimeout.DefaultInteger = 0;
            this.txtDataTimeout.Name = "txtDataTimeout";
            this.toolTip1.SetToolTip(this.txtDataTimeout, resources.GetString("txtDataTimeout.ToolTip"));
            this.txtDataTimeout.Value = 0;
            // 
            // txtPriority
            // 
            resources.ApplyResources(this.txtPriority, "txtPriority");
            this.txtPriority.DefaultInteger = 0;
            this.txtPriority.Name = "txtPriority";
            this.toolTip1.SetToolTip(this.txtPriority, resources.GetString("txtPriority.ToolTip"));
            this.txtPriority.Value = 0;
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            this.txtName.ReadOnly = true;
            this.toolTip1.SetToolTip(this.txtName, resources.GetString("txtName.ToolTip"));
            // 
            // txtServerID
            // 
            resources.ApplyResources(this.txtServerID, "txtServerID");
            this.txtServerID.Name = "txtServerID";
            this.txtServerID.ReadOnly = true;
            // 
            // txtPIVersion
            // 
            resources.ApplyResources(this.txtPIVersion, "txtPIVersion");
            this.txtPIVersion.Name = "txtPIVersion";
            this.txtPIVersion.ReadOnly = true;
            // 
            // afListView1
            // 
            resources.ApplyResources(this.afListView1, "afListView1");
            this.afListView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.afListView1.HideSelection = false;
            this.afListView1.LabelEdit = false;
            this.afListView1.MultiSelect = false;
            this.afListView1.Name = "afListView1";
            this.afListView1.ReadOnly = true;
            this.afListView1.ShowItemToolTips = true;
            this.afListView1.ShowNameOnly = true;
            this.afListView1.UseCompatibleStateImageBehavior = false;
            this.afListView1.View = System.Windows.Forms.View.Details;
            this.afListView1.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.afListView1_ItemSelectionChanged);
            // 
            // labelPortNumber
            // 
            resources.ApplyResources(this.labelPortNumber, "labelPortNumber");
            this.labelPortNumber.BackColor = System.Drawing.Color.Transparent;
            this.labelPortNumber.Name = "labelPortNumber";
            // 
            // labelConnectionTimeout
            // 
            resources.ApplyResources(this.labelConnectionTimeout, "labelConnectionTimeout");
            this.labelConnectionTimeout.BackColor = System.Drawing.Color.Transparent;
            this.labelConnectionTimeout.Name = "labelConnectionTimeout";
            // 
            // labelDataTimeout
            // 
            resources.ApplyResources(this.labelDataTimeout, "labelDataTimeout");
            this.labelDataTimeout.BackColor = System.Drawing.Color.Transparent;
            this.labelDataTimeout.Name = "labelDataTimeout";
            // 
            // labelPriority
            // 
            resources.ApplyResources(this.labelPriority, "labelPriority");
            this.labelPriority.BackColor = System.Drawing.Color.Transparent;
            this.labelPriority.Name = "labelPriority";
            // 
            // labelServerID
            // 
            resources.ApplyResources(this.labelServerID, "labelServerID");
            this.labelServerID.BackColor = System.Drawing.Color.Transparent;
            this.labelServerID.Name = "labelServerID";
            // 
            // labelPIVersion
            // 
            resources.ApplyResources(this.labelPIVersion, "labelPIVersion");
            this.labelPIVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelPIVersion.Name = "labelPIVersion";
            // 
            // labelConnectTimeoutSeconds
            // 
            resources.ApplyResources(this.labelConnectTimeoutSeconds, "labelConnectTimeoutSeconds");
            this.labelConnectTimeoutSeconds.BackColor = System.Drawing.Color.Transparent;
            this.labelConnectTimeoutSeconds.Name = "labelConnectTimeoutSeconds";
            // 
            // labelDataTimeoutSeconds
            // 
            resources.ApplyResources(this.labelDataTimeoutSeconds, "labelDataTimeoutSeconds");
            this.labelDataTimeoutSeconds.BackColor = System.Drawing.Color.Transparent;
            this.labelDataTimeoutSeconds.Name = "labelDataTimeoutSeconds";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.BackColor = System.Drawing.Color.Transparent;
            this.labelName.Name = "labelName";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            this.toolTip1.SetToolTip(this.txtDescription, resources.GetString("txtDescription.ToolTip"));
            // 
            // PIServerCollectivePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelDataTimeoutSeconds);
            this.Controls.Add(this.labelConnectTimeoutSeconds);
            this.Controls.Add(this.txtPIVersion);
            this.Controls.Add(this.labelPIVersion);
            this.Controls.Add(this.txtServerID);
            this.Controls.Add(this.labelServerID);
            this.Controls.Add(this.txtPriority);
            this.Controls.Add(this.labelPriority);
            this.Controls.Add(this.txtDataTimeout);
            this.Controls.Add(this.labelDataTimeout);
            this.Controls.Add(this.txtConnectTimeout);
            this.Controls.Add(this.labelConnectionTimeout);
            this.Controls.Add(this.txtPortNumber);
            this.Controls.Add(this.labelPortNumber);
            this.Controls.Add(this.afListView1);
            this.Controls.Add(this.txtNetworkNode);
            this.Controls.Add(this.labelNetworkNode);
            this.MultiSelect = false;
            this.Name = "PIServerCollectivePage";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
#endregion
    }
}
