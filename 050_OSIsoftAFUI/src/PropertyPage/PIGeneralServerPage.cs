/*
 * Shows and edits the general settings of a PIServer: name, description, host, port, connection
 * and data timeouts, and its alias list, plus read-only ID, version and server time zone. Setting
 * PIServer or AFObject detaches events from the old object, hands the new one to the base page,
 * copies its values into the controls with FillInFields, and then attaches events again.
 * FillInFields ends by calling ReadOnlyUpdated, which decides which boxes and buttons are usable
 * from the page's read-only flag, whether the server is a collective, and whether it is connected.
 * Save writes back only fields that changed and are editable, disconnecting and reconnecting
 * around host or port changes, while the alias buttons change PIServer.AliasNames at once.
 * Resizing only raises flags, so the layout work is done later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Globalization;

using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// AF property page for PI general server information
    /// </summary>
    class PIGeneralServerPage : AFPropertyPage
    {
        /// <summary>
        /// Tooltip text for the whole alias list, shown only while the list is empty; ClearFields
        /// and AddAliasNames switch between this text and no tooltip depending on the item count.
        /// </summary>
        string mListToolTip;
        /// <summary>
        /// Pending flag for resizing the alias column; listAliases_ClientSizeChanged sets it and
        /// HandlePostProcessEvent clears it after the column is resized.
        /// </summary>
        bool mUpdateColumnWidth;
        /// <summary>
        /// Container that owns toolTip1; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtID;
        private AFLabel labelID;
        /// <summary>
        /// Single-column details view of the server's alias names; its selection decides whether
        /// btnDelete is enabled.
        /// </summary>
        private System.Windows.Forms.ListView listAliases;
        private System.Windows.Forms.ColumnHeader columnHeaderBaseClass;
        /// <summary>
        /// Always read-only; its text changes only through btnRename or by typing into txtHost
        /// while disconnected.
        /// </summary>
        private System.Windows.Forms.TextBox txtName;
        private AFLabel label1;
        private System.Windows.Forms.TextBox txtVersion;
        private AFLabel labelAlias;
        private AFLabel label3;
        /// <summary>
        /// Enabled only while the server is not connected and the host box has text.
        /// </summary>
        private AFButton btnConnect;
        private System.Windows.Forms.TextBox txtServerTimeZone;
        private AFLabel labelServerTimeZone;
        /// <summary>
        /// Single tooltip provider for the page; FillInFields also uses it for clock-drift and
        /// unsupported-version messages.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TextBox txtHost;
        private AFLabel labelHost;
        private System.Windows.Forms.TextBox txtPort;
        private AFLabel labelPort;
        private System.Windows.Forms.TextBox txtConnectTimeout;
        private AFLabel labelConnectTimeout;
        private AFLabel labelConnectTimeoutSeconds;
        private AFLabel labelDataTimeoutSeconds;
        private AFLabel labelDataTimeout;
        private System.Windows.Forms.TextBox txtDataTimeout;
        private System.Windows.Forms.Label label2;
        private AFButton btnRename;
        private TextBox txtDescription;
        protected AFButton btnDelete;
        protected AFButton btnNew;

        /// <summary>
        /// Initializes a new instance of the <see cref="PIGeneralServerPage"/> class. 
        /// </summary>
        public PIGeneralServerPage()
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            //Windows form designer bug
            //http://support.microsoft.com/default.aspx?scid=kb;EN-US;202403
            btnNew.ImageList = AFImageList.ImageListSmallButton;
            btnNew.ImageIndex = (int)AFImageList.SmallButtonIndex.New;

            btnDelete.ImageList = AFImageList.ImageListSmallButton;
            btnDelete.ImageIndex = (int)AFImageList.SmallButtonIndex.Delete;

            // AddAliasNames calls Sort after every refill, so the aliases are ordered by this
            // comparer.
            this.listAliases.ListViewItemSorter = new SimpleSorter();
            // The port box, its label and both seconds labels are placed explicitly in
            // AdjustTheControlsForLocalization.
            Control[] excludedControls = new Control[] {
                labelPort, txtPort, labelConnectTimeoutSeconds, labelDataTimeoutSeconds
            };
            // The base page's automatic layout adjustment leaves these controls alone.
            AddExcludedFromLayoutAdjustmentControl(excludedControls);
        }

        #region Methods

        /// <summary>
        ///  Update the ReadOnly state for the property page
        /// </summary>
        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            // The base call applies the general read-only state first; the lines below then
            // override individual controls, so this call must stay first.
            base.ReadOnlyUpdated(bReadOnly);

            // The name is read-only in every state; Changed still compares it so that a rename
            // from btnRename is saved.
            txtName.ReadOnly = true;
            // Three cases follow. A collective locks all four connection boxes whatever bReadOnly
            // is. A disconnected standalone server keeps them editable even when bReadOnly is
            // true. A connected server follows bReadOnly.
            bool isCollective = AFHelper.IsCollective(this.PIServer);
            bool isConnected = this.IsConnected;

            if (isCollective)
            {
                txtHost.ReadOnly = true;
                txtPort.ReadOnly = true;
                txtConnectTimeout.ReadOnly = true;
                txtDataTimeout.ReadOnly = true;
            }
            else if (!isConnected)
            {
                // isCollective is false in this branch, so host and port are always writable here.
                txtHost.ReadOnly = isCollective;
                txtPort.ReadOnly = isCollective;
                txtConnectTimeout.ReadOnly = false;
                txtDataTimeout.ReadOnly = false;

                // this may not be read only
                this.listAliases.Enabled = true;
            }
            else
            {
                // Example: connected, not a collective, bReadOnly false gives all four boxes
                // editable; with bReadOnly true all four become read-only.
                txtHost.ReadOnly = bReadOnly || isCollective;
                txtPort.ReadOnly = bReadOnly || isCollective;
                txtConnectTimeout.ReadOnly = bReadOnly;
                txtDataTimeout.ReadOnly = bReadOnly;
            }
            // Rename needs a writable page and a live connection. New is allowed when the page is
            // writable or the server is disconnected. Delete also needs a selected alias. Example:
            // disconnected with bReadOnly true gives Rename off, New on, and Delete on only with a
            // selection.
            btnRename.Enabled = !bReadOnly && isConnected;
            btnNew.Enabled = !bReadOnly || !isConnected;
            btnDelete.Enabled = btnNew.Enabled && (listAliases.SelectedIndices.Count > 0);
        }

        /// <summary>
        /// Determine if the data in the textbox has changed  
        /// </summary>
        /// <param name="text">the text from the object</param>
        /// <param name="textBox">the textbox on the screen</param>
        /// <returns>true if changed, false if not</returns>
        protected override bool Changed(String text, TextBox textBox)
        {
            // txtName is always ReadOnly, so it must skip the read-only test below; without this
            // branch a new name from btnRename would never reach the server.
            if (textBox == txtName)
            {
                // The name is read only but can still be changed through rename
                return (base.Changed(text, textBox));
            }
            else if (textBox == null || textBox.ReadOnly)
            {
                // Read-only or missing boxes never count as changed, so Save skips fields the user
                // cannot edit, such as host and port on a collective.
                return false;
            }
            return base.Changed(text, textBox);
        }

        #endregion Methods

        #region Events

        /// <summary>
        /// Event fired when the form is resized
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The base handling runs first; after that, size changes during initialization are
            // ignored.
            base.OnSizeChanged(e);

            // Outside initialization only GeneralWorkRequired is set, and the layout request
            // itself is made in DoGeneralWork.
            if (Initializing)
                return;

            // Since this event can fire a lot, I'll only do the minimum work here
            GeneralWorkRequired = true;
        }

        protected override void DoGeneralWork()
        {
            // When child auto-layout is off, the base work is all that happens and no layout pass
            // is requested.
            base.DoGeneralWork();

            if (!this.AutoLayoutChildren)
                return;

            // Same flag OnLoad sets, so the localization layout is requested again after the page
            // has been resized.
            AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// Write out the fields to the PIServer object
        /// </summary>
        public override bool Save()
        {
            // Nothing is written when the page is not dirty, but base.Save at the end runs either
            // way.
            if (IsDirty)
            {
                try
                {
                    // The page stays in the initializing state for the whole write. Handlers such
                    // as txtHost_TextChanged and OnSizeChanged return early in this state, and
                    // RestoreInitializingState in finally puts back the previous state on every
                    // exit.
                    this.SaveInitializingState(true);

                    // Validate the data
                    if (this.Validate(true) == false)
                    {
                        // A validation failure returns false without writing anything; the finally
                        // block still restores focus and state.
                        return false;
                    }

                    PIServer server = this.PIServer;
                    // For an invalid server object no field is written, and execution falls
                    // through to base.Save.
                    if (AFBaseUserControl.AFValid(server))
                    {
                        // mSetFocusControl is set to each box just before it is written and set to
                        // null only after every write succeeds, so it names the field being
                        // written when an exception leaves this method.
                        this.mSetFocusControl = txtName;
                        if (this.Changed(server.Name, txtName))
                        {
                            server.Name = txtName.Text;
                            AFOperations.SetLastOperationToNow();
                        }

                        // The description is written only while connected; edits to txtDescription
                        // on a disconnected server are not saved.
                        var connectionInfo = server.ConnectionInfo;
                        if (connectionInfo.IsConnected)
                        {
                            if (this.Changed(server.Description, this.txtDescription))
                                server.Description = this.txtDescription.Text;
                        }

                        // Set by the first host or port change found while connected, so the
                        // server is disconnected once and reconnected once. Example: host and port
                        // both changed while connected gives one Disconnect, two property writes
                        // and one Connect. On a disconnected server the new values are stored and
                        // no connect is tried.
                        bool attemptConnect = false;

                        // Connect Stuff first since we need to disconnect before changing connection options
                        // and reconnect after the change
                        this.mSetFocusControl = txtHost;
                        if (this.Changed(connectionInfo.Host, txtHost))
                        {
                            if (attemptConnect == false && connectionInfo.IsConnected)
                            {
                                attemptConnect = true;
                                server.Disconnect();
                            }

                            // Setting this property will invalidate the connection
                            connectionInfo.Host = txtHost.Text;
                        }

                        this.mSetFocusControl = txtPort;
                        // The port is compared and parsed in the invariant culture, the format
                        // FillInFields displays it in. Convert.ToInt32 throws for non-numeric or
                        // out-of-range text, and the exception leaves Save.
                        if (this.Changed(connectionInfo.Port.ToString(CultureInfo.InvariantCulture), txtPort))
                        {
                            if (attemptConnect == false && connectionInfo.IsConnected)
                            {
                                attemptConnect = true;
                                server.Disconnect();
                            }

                            // Setting this property will invalidate the connection
                            connectionInfo.Port = Convert.ToInt32(txtPort.Text, CultureInfo.InvariantCulture);
                        }

                        this.mSetFocusControl = txtConnectTimeout;
                        // Timeouts are shown and parsed as seconds in the current culture, so
                        // untouched text compares equal. Example: "2.5" becomes 2.5 × 10,000,000 =
                        // 25,000,000 ticks, which is 2.5 s. Timeout changes do not trigger a
                        // reconnect.
                        if (this.Changed((connectionInfo.ConnectionTimeOut.TotalSeconds).ToString(CultureInfo.CurrentCulture), txtConnectTimeout))
                        {
                            connectionInfo.ConnectionTimeOut = new TimeSpan((long)(Convert.ToDouble(txtConnectTimeout.Text, CultureInfo.CurrentCulture) * TimeSpan.TicksPerSecond));
                        }

                        this.mSetFocusControl = txtDataTimeout;
                        if (this.Changed((connectionInfo.OperationTimeOut.TotalSeconds).ToString(CultureInfo.CurrentCulture), txtDataTimeout))
                        {
                            connectionInfo.OperationTimeOut = new TimeSpan((long)(Convert.ToDouble(txtDataTimeout.Text, CultureInfo.CurrentCulture) * TimeSpan.TicksPerSecond));
                        }

                        this.mSetFocusControl = null;

                        if (attemptConnect == true)
                        {
                            // Reconnects only when this save disconnected the server, with the
                            // page as the owner window for any dialogs.
                            AFOperations.Connect(this as IWin32Window, server);
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // Runs on every exit, including a validation failure and a rethrown exception.
                    this.ResetControlFocus();
                    this.RestoreInitializingState();
                }
            }
            return (base.Save());
        }

        /// <summary>
        /// Get/Set the current object this page is being shown
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override object AFObject
        {
            get 
            { 
                // Returns the object held by the base page; the setter below passes only PIServer
                // instances on, so null or another type leaves the current object in place.
                return mAFObject; 
            }
            set
            {
                PIServer piServer = value as PIServer;
                if (piServer != null)
                    this.PIServer = piServer;
            }
        }
        /// <summary>
        /// Get/Set the current object this page is being shown
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public PIServer PIServer
        {
            // Null when no object is set or the object is not a PIServer.
            get { return this.AFObject as PIServer; }
            set 
            {
                // Events of the previous object are detached before the switch, and events of the
                // new one are attached only after FillInFields has filled the controls.
                RemoveAllAFEvents();

                // Stays true while the base page takes the new object and FillInFields runs, and
                // is reset afterwards.
                this.IgnoreBaseUpdateLoad = true;

                base.AFObject = value;

                FillInFields();

                AddObjectEvent(mAFObject);
                this.IgnoreBaseUpdateLoad = false;
            }
        }
        private bool IsConnected
        {
            get
            {
                // False when no server is set, so callers do not need their own null check.
                return (this.PIServer != null) && this.PIServer.ConnectionInfo.IsConnected;
            }
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            // With no server the click does nothing; this early return is outside the try, so
            // CallReinitializeAll is not set.
            if (PIServer == null)
                return;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Already connected: the button is only disabled.
                if (PIServer.ConnectionInfo.IsConnected)
                {
                    btnConnect.Enabled = false;
                    return;
                }

                // Unsaved edits are saved before connecting, so the connection uses the host and
                // port typed on the page. For the NewPIServer command the save happens without
                // asking; otherwise answering No cancels the connect.
                if (PageDirtyFlag)
                {
                    if (!object.Equals(AFContext, AFMenu.MenuCommand.NewPIServer))
                    {
                        if (MessageBox.Show(this, Properties.Resources.Q_BeforeConnectingSave, PIServer.Name,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                        {
                            return;
                        }
                    }
                    this.Save();
                }
                // Failures here and in Save are reported through DisplayErrorMessage instead of
                // leaving the handler.
                AFOperations.Connect(this, PIServer);
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
            finally
            {
                // Set on every exit from the try, including the already-connected and declined
                // cases.
                CallReinitializeAll = true;
                this.Cursor = Cursors.Default;
            }
        }
        protected string ListToolTip
        {
            get { return mListToolTip; }
            set { mListToolTip = value; }
        }

        /// <summary>
        /// Clear out the fields and set them to a default state  
        /// </summary>
        protected override void ClearFields()
        {
            txtName.Text = string.Empty;
            txtServerTimeZone.Text = string.Empty;
            txtID.Text = string.Empty;
            txtVersion.Text = string.Empty;
            txtHost.Text = string.Empty;
            txtPort.Text = string.Empty;
            txtConnectTimeout.Text = string.Empty;
            txtDataTimeout.Text = string.Empty;

            // The emptied list gets the ListToolTip text; AddAliasNames removes it again once
            // items exist.
            listAliases.Items.Clear();
            toolTip1.SetToolTip(listAliases, ListToolTip);

            btnConnect.Enabled = false;

            btnDelete.Enabled = false;
            btnConnect.Enabled = false;

            // Marks the controls as freshly cleared for the base page.
            this.FieldCleared = true;

        }// end ClearFields

        protected void AddAliasNames()
        {
            // With no server the list is left as it is.
            if (PIServer != null)
            {
                // The list is rebuilt from PIServer.AliasNames on each call, so the collection is
                // the only source; the add and delete handlers call this after changing it.
                listAliases.Items.Clear();
                foreach (string str in PIServer.AliasNames)
                {
                    listAliases.Items.Add(str);
                }

                listAliases.Sort();
                // With items, the list-wide tooltip is cleared and per-item tooltips are shown; an
                // empty list shows ListToolTip instead.
                if (listAliases.Items.Count > 0)
                {
                    toolTip1.SetToolTip(listAliases, string.Empty);
                    listAliases.ShowItemToolTips = true;
                }
                else
                {
                    listAliases.ShowItemToolTips = false;
                    toolTip1.SetToolTip(listAliases, ListToolTip);
                }
            }// end (PIServer != null)
        }// end AddAliasNames

        /// <summary>
        /// Update the controls with the values stored in the PIServer
        /// </summary>
        protected override void FillInFields()
        {
            // Returns at once while Initializing, so a call made during a save or another fill
            // does nothing.
            if (this.Initializing)
            {
                return;
            }

            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Being in the initializing state stops txtHost_TextChanged from copying the
                // loaded host into txtName.
                this.SaveInitializingState(true);
                PIServer piServer = this.AFObject as PIServer;
                // Clearing comes first, so a null server leaves an empty page; the finally block
                // still applies the read-only state.
                this.ClearFields();

                if (piServer == null)
                {
                    return;
                }
                // True only when AFFilter is the boolean false and the context is the NewPIServer
                // command; then name and host stay empty from ClearFields instead of being copied
                // from the object.
                bool forceDefaultComputerName = this.AFFilter is bool && !(bool)this.AFFilter && this.AFContext is AFMenu.MenuCommand && (AFMenu.MenuCommand)this.AFContext == AFMenu.MenuCommand.NewPIServer;
                if (!forceDefaultComputerName)
                {
                    this.txtName.Text = piServer.Name;
                }

                OSIsoft.AF.PI.PIConnectionInfo connectionInfo = piServer.ConnectionInfo;
                if (connectionInfo != null)
                {
                    this.txtDescription.Text = piServer.Description; // Should be connected to get a good value

                    AFHelper.IsCollective(piServer);
                    if (!forceDefaultComputerName)
                    {
                        this.txtHost.Text = connectionInfo.Host;
                    }

                    // Port uses the invariant culture and the timeouts use the current culture,
                    // the same formats Save compares against, so untouched fields are not seen as
                    // changed.
                    this.txtPort.Text = connectionInfo.Port.ToString(CultureInfo.InvariantCulture);
                    this.txtConnectTimeout.Text = (connectionInfo.ConnectionTimeOut.TotalSeconds).ToString(CultureInfo.CurrentCulture);
                    this.txtDataTimeout.Text = (connectionInfo.OperationTimeOut.TotalSeconds).ToString(CultureInfo.CurrentCulture);

                    if (connectionInfo.IsConnected)
                    {
                        try
                        {
                            this.txtServerTimeZone.Text = piServer.ServerTimeZone.ToString();
                            // Drift is server time minus local UTC. Example: 0.6 s gives the
                            // within-one-second message; +3.4 s gives the future message with 3;
                            // -2.5 s gives the past message with 3, because rounding goes away
                            // from zero.
                            TimeSpan deltaTime = (piServer.ServerTime.UtcTime - DateTime.UtcNow);
                            if ((deltaTime.TotalSeconds < 1) && (deltaTime.TotalSeconds > -1))
                            {
                                toolTip1.SetToolTip(this.txtServerTimeZone, Properties.Resources.MSG_ServerDriftWithinOneSecond);
                            }
                            else if (deltaTime.TotalSeconds > 0)
                            {
                                toolTip1.SetToolTip(this.txtServerTimeZone, String.Format(Properties.Resources.MSG_ServerDriftFuture, (int)Math.Round(deltaTime.TotalSeconds, MidpointRounding.AwayFromZero)));
                            }
                            else
                            {
                                toolTip1.SetToolTip(this.txtServerTimeZone, String.Format(Properties.Resources.MSG_ServerDriftPast, (int)Math.Round(Math.Abs(deltaTime.TotalSeconds), MidpointRounding.AwayFromZero)));
                            }
                        }
                        catch
                        {
                            // Any failure while reading the time zone or the time blanks the box
                            // and its tooltip, and the rest of the fill goes on.
                            this.txtServerTimeZone.Text = string.Empty;
                            toolTip1.SetToolTip(this.txtServerTimeZone, string.Empty);
                        }
                    }
                    else
                    {
                        toolTip1.SetToolTip(this.txtServerTimeZone, string.Empty);
                    }
                    this.txtVersion.Text = piServer.ServerVersion;

                    // An unsupported version is marked with black text on yellow and a warning
                    // tooltip.
                    if (AFHelper.UnsupportedVersion(piServer))
                    {
                        toolTip1.SetToolTip(this.txtVersion, Properties.Resources.TT_PIServerVersionIsUnsupportedWarning);
                        this.txtVersion.ForeColor = Color.Black;
                        this.txtVersion.BackColor = Color.Yellow;
                    }
                    this.txtID.Text = piServer.UniqueID;

                    // Same rule as in txtHost_TextChanged: not connected and a host to connect to.
                    this.btnConnect.Enabled = (false == connectionInfo.IsConnected) && (string.IsNullOrEmpty(this.txtHost.Text) == false);
                    AddAliasNames();

                }
            }
            catch (Exception)
            {
            }
            finally
            {

                // Runs for every outcome, including a null server. The page's read-only and
                // security read-only flags are combined for ReadOnlyUpdated, then btnDelete is set
                // again afterwards from security read-only and the selection alone.
                ReadOnlyUpdated(this.ReadOnly || this.IsSecurityReadOnly);
                this.RestoreInitializingState();
                this.btnDelete.Enabled = !this.IsSecurityReadOnly && (this.listAliases.SelectedIndices.Count > 0);
                this.FieldCleared = true;
                this.Cursor = Cursors.Default;
            }

        }// end FillinFields

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Requests the localization layout pass once the page has loaded.
            this.AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// Adjust the form for localization
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();
            // With child auto-layout off, only the base adjustment is made.
            if (!this.AutoLayoutChildren)
                return;

            try
            {
                // Suppresses OnSizeChanged and txtHost_TextChanged while controls move; finally
                // sets it back to false.
                this.Initializing = true;

                this.SuspendLayout();

                // Lines up the left edges of the value boxes.
                DrawingHelper.AlignLefts(new Control[] { this.txtName, this.txtHost, this.txtConnectTimeout, this.txtDataTimeout, this.txtDataTimeout, this.txtID, this.txtServerTimeZone, this.txtVersion });

                //Ensure bottom-right alignment when toggles are collapsed.
                labelConnectTimeoutSeconds.Left = this.txtPort.Right - this.labelConnectTimeoutSeconds.Width;
                // Both seconds labels end at the port box's right edge. Example: port box Right
                // 300 and label width 50 give Left 250.
                labelDataTimeoutSeconds.Left = this.txtPort.Right - this.labelDataTimeoutSeconds.Width;


                // When the host label, host box, port label and port box overlap horizontally, for
                // example with longer translated text, the port label is moved left of the port
                // box and the host box is cut back to end before it.
                if (DrawingHelper.OverlappingHorizontalControlsExist(new Control[] { labelHost, txtHost, labelPort, txtPort }))
                {
                    AFHelper.SetToTheLeftOf(txtPort, labelPort);
                    AdjustWidth(labelPort, txtHost);
                }

                // Each timeout box is stretched or shrunk to reach its seconds label.
                AdjustWidth(labelConnectTimeoutSeconds, txtConnectTimeout);
                AdjustWidth(labelDataTimeoutSeconds, txtDataTimeout);

                // FindMinimumRight picks the timeout box whose right edge lies further left; when
                // the two edges differ, the other box is adjusted against it with
                // DrawingHelper.AdjustWidth.
                Control minRightControl = DrawingHelper.FindMinimumRight(new Control[] { this.txtConnectTimeout, this.txtDataTimeout });
                if (minRightControl != null)
                {
                    Control otherControl = minRightControl == txtConnectTimeout ? txtDataTimeout : txtConnectTimeout;
                    if (minRightControl.Right != otherControl.Right)
                    {
                        DrawingHelper.AdjustWidth(otherControl, minRightControl);
                    }
                }

                // If the btnRename button is hidden because of localization change the layout so it doesn't look weird.
                txtName.Width = btnRename.Left - btnRename.Margin.Left - txtName.Margin.Right - txtName.Left;

            }
            catch (Exception)
            {
            }
            finally
            {
                // Paired with SuspendLayout above, so it runs even when a step throws.
                this.ResumeLayout();
                this.Initializing = false;
            }
        }


        /// <summary>
        /// Widens or narrows toAdjustWidth so it ends one margin gap before controlOnRight.
        /// Example: controlOnRight.Left 200, both margins 3, toAdjustWidth.Left 100 gives newRight
        /// 194 and width 94. The result never drops below MinimumControlWidth, so the boxes can
        /// still overlap. A null argument does nothing.
        /// </summary>
        internal static void AdjustWidth(Control controlOnRight, Control toAdjustWidth)
        {
            if (controlOnRight == null || toAdjustWidth == null)
                return;
            //Ensures that the toAdjustWidth control's width is increased/decreased so that it properly goes to the control on its right
            int newRight = controlOnRight.Left - controlOnRight.Margin.Left - toAdjustWidth.Margin.Right;
            //Check that we aren't decreasing the width of the control beyond the minimum width
            int adjustedWidth = Math.Max(DrawingHelper.MinimumControlWidth, newRight - toAdjustWidth.Left);
            toAdjustWidth.Width = adjustedWidth;
        }

        #endregion Events

        /// <summary>
        /// Ignored while loading or saving, so only typing reaches the logic below.
        /// </summary>
        private void txtHost_TextChanged(object sender, EventArgs e)
        {
            if (Initializing)
                return;

            // Auto populate the name if we are not yet connected
            if (!this.IsConnected)
            {
                // While disconnected, the name follows the host text after StripSquareBrackets;
                // once connected, the name is left alone.
                txtName.Text = OSIsoft.AF.UI.PropertyPage.AFGeneralSystemPage.StripSquareBrackets(txtHost.Text);
            }

            // Uses the same rule as FillInFields.
            btnConnect.Enabled = !IsConnected && !String.IsNullOrEmpty(txtHost.Text); // Not connected and have host to connect to.
        }

        /// <summary>
        /// Create a new alias entry
        /// This is to handle cunstom paths or maybe VPN scenario 
        /// where the host name used is not the one
        /// configured at install time.
        /// </summary>
        private void btnNew_Click(Object sender, EventArgs e)
        {
            // With no server the click does nothing.
            if (PIServer == null)
                return;

            GetNameDialog dlg = null;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Stays in the initializing state until finally restores it.
                SaveInitializingState(true);
                dlg = new GetNameDialog();
                dlg.Text = Properties.Resources.TITLE_NewAlias;

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    string newName = dlg.NewName;

                    if (!string.IsNullOrEmpty(newName))
                    {
                        // The alias is added to the server's collection at once rather than at the
                        // next Save; a cancelled dialog or an empty name changes nothing, and
                        // failures from Add go to DisplayErrorMessage.
                        PIServer.AliasNames.Add(newName);
                        AddAliasNames();
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                if (dlg != null)
                {
                    // The dialog is disposed on every path, including errors.
                    dlg.Dispose();
                    dlg = null;
                }

                this.RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
        }// end btnNew_Click

        private void btnDelete_Click(Object sender, EventArgs e)
        {
            // With no server the click does nothing.
            if (PIServer == null)
                return;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);
                // One selected alias gets a confirmation naming it and the server; several get one
                // confirmation with their count.
                if (listAliases.SelectedItems.Count == 1)
                {
                    ListViewItem listItem = this.listAliases.SelectedItems[0];

                    if (listItem != null)
                    {
                        string name = listItem.Text;

                        if (name != null)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat(Properties.Resources.Q_DeletePIServerAlias, name, PIServer.Name);
                            DialogResult dr;
                            using (AFMessageBox message = new AFMessageBox())
                            {
                                message.ShowHelp = false;
                                message.Message = sb.ToString();
                                message.Text = Properties.Resources.TITLE_Delete;
                                message.SetStandardIcon(MessageBoxIcon.Question);
                                message.YesNo = true;
                                message.HelpButton = false;
                                dr = message.ShowDialog(this);
                            }

                            if (dr == DialogResult.Yes)
                            {
                                // Removed from the server's collection at once, then the list is
                                // rebuilt from it.
                                PIServer.AliasNames.Remove(name);
                                AddAliasNames();
                            }
                        }
                    }
                }
                else if (listAliases.SelectedItems.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Properties.Resources.Q_DeleteAliases, listAliases.SelectedItems.Count, PIServer.Name);
                    DialogResult dr;
                    using (AFMessageBox message = new AFMessageBox())
                    {
                        message.ShowHelp = false;
                        message.Message = sb.ToString();
                        message.Text = Properties.Resources.TITLE_Delete;
                        message.SetStandardIcon(MessageBoxIcon.Question);
                        message.YesNo = true;
                        message.HelpButton = false;
                        dr = message.ShowDialog(this);
                    }

                    if (dr == DialogResult.Yes)
                    {
                        bool errorDisplayed = false;
                        // The loop works on a copy of the selected items.
                        ArrayList alArray = new ArrayList(listAliases.SelectedItems);
                        string errorFileName = string.Empty;
                        for (int i = 0; i < alArray.Count; i++)
                        {
                            try
                            {
                                ListViewItem listItem = alArray[i] as ListViewItem;

                                if (listItem == null)
                                {
                                    continue;
                                }

                                string name = listItem.Text;
                                if (name != null)
                                {
                                    PIServer.AliasNames.Remove(name);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Only the first failing removal shows an error through
                                // ContinueErrorMessage; if that returns false the loop stops, and
                                // once a message has been shown, later failures are skipped
                                // without a message.
                                if (errorDisplayed == false)
                                {
                                    if (this.ContinueErrorMessage(null, errorFileName, ex, ref errorDisplayed) == false)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // Rebuilds the list from the collection after all removals, whether or not
                        // some failed.
                        AddAliasNames();
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                RestoreInitializingState();
                // Set again after the rebuild; Items.Clear empties the selection, so after a
                // rebuild the button ends disabled.
                this.btnDelete.Enabled = !this.IsSecurityReadOnly && (this.listAliases.SelectedIndices.Count > 0);
                this.Cursor = Cursors.Default;
            }
        }

        private void listAliases_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Uses only security read-only and the selection, not the page's read-only flag or the
            // connection state that ReadOnlyUpdated uses.
            this.btnDelete.Enabled = !this.IsSecurityReadOnly && (this.listAliases.SelectedIndices.Count > 0);
        }

        /// <summary>
        /// Setting true also schedules a post-process event, where HandlePostProcessEvent uses up
        /// the flag.
        /// </summary>
        protected bool UpdateColumnWidth
        {
            get { return mUpdateColumnWidth; }
            set
            {
                mUpdateColumnWidth = value;
                if (value)
                    this.SetPostProcessEvent();
            }
        }

        protected override void HandlePostProcessEvent()
        {
            base.HandlePostProcessEvent();
            // The flag is cleared first; setting it to false does not schedule another event.
            if (this.UpdateColumnWidth)
            {
                this.UpdateColumnWidth = false;
                // Example: client width 250 gives a column width of 248.
                if (this.listAliases.Columns.Count > 0)
                    this.listAliases.Columns[0].Width = this.listAliases.ClientSize.Width - 2;
            }
        }

        private void listAliases_ClientSizeChanged(object sender, EventArgs e)
        {
            // Only raises the flag; the resize happens in HandlePostProcessEvent.
            this.UpdateColumnWidth = true;
        }

        private void btnRename_Click(object sender, EventArgs e)
        {
            // Changes only txtName; Save writes the new name through the txtName case in Changed.
            GetNameDialog dlg = null;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                dlg = new GetNameDialog();
                dlg.NewName = this.txtName.Text;
                dlg.Text = Properties.Resources.TITLE_NewPIServerName;

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    string newName = dlg.NewName;

                    // An empty name, or one equal to the current text under current-culture
                    // comparison, leaves the box unchanged.
                    if (!string.IsNullOrEmpty(newName) && !string.Equals(this.txtName.Text, newName, StringComparison.CurrentCulture))
                    {
                        this.txtName.Text = newName;
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                if (dlg != null)
                {
                    // The dialog is disposed on every path, including errors.
                    dlg.Dispose();
                    dlg = null;
                }
                this.Cursor = Cursors.Default;
            }
        }

        #region Generate Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1, so disposing it releases the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIGeneralServerPage));
            this.txtID = new System.Windows.Forms.TextBox();
            this.labelID = new OSIsoft.AF.UI.AFLabel();
            this.listAliases = new System.Windows.Forms.ListView();
            this.columnHeaderBaseClass = new System.Windows.Forms.ColumnHeader();
            this.txtName = new System.Windows.Forms.TextBox();
            this.label1 = new OSIsoft.AF.UI.AFLabel();
            this.txtVersion = new System.Windows.Forms.TextBox();
            this.labelAlias = new OSIsoft.AF.UI.AFLabel();
            this.label3 = new OSIsoft.AF.UI.AFLabel();
            this.btnConnect = new OSIsoft.AF.UI.AFButton();
            this.txtServerTimeZone = new System.Windows.Forms.TextBox();
            this.labelServerTimeZone = new OSIsoft.AF.UI.AFLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.txtHost = new System.Windows.Forms.TextBox();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.txtConnectTimeout = new System.Windows.Forms.TextBox();
            this.btnDelete = new OSIsoft.AF.UI.AFButton();
            this.btnNew = new OSIsoft.AF.UI.AFButton();
            this.txtDataTimeout = new System.Windows.Forms.TextBox();
            this.btnRename = new OSIsoft.AF.UI.AFButton();
            this.labelHost = new OSIsoft.AF.UI.AFLabel();
            this.labelPort = new OSIsoft.AF.UI.AFLabel();
            this.labelConnectTimeout = new OSIsoft.AF.UI.AFLabel();
            this.labelConnectTimeoutSeconds = new OSIsoft.AF.UI.AFLabel();
            this.labelDataTimeoutSeconds = new OSIsoft.AF.UI.AFLabel();
            this.labelDataTimeout = new OSIsoft.AF.UI.AFLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtID
            // 
            resources.ApplyResources(this.txtID, "txtID");
            this.txtID.Name = "txtID";
            this.txtID.ReadOnly = true;
            // 
            // labelID
            // 
            resources.ApplyResources(this.labelID, "labelID");
            this.labelID.BackColor = System.Drawing.Color.Transparent;
            this.labelID.Name = "labelID";
            // 
            // listAliases
            // 
            this.listAliases.AllowDrop = true;
            resources.ApplyResources(this.listAliases, "listAliases");
            this.listAliases.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderBaseClass});
            this.listAliases.FullRowSelect = true;
            this.listAliases.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listAliases.Name = "listAliases";
            this.listAliases.ShowItemToolTips = true;
            this.listAliases.SelectedIndexChanged += new System.EventHandler(this.listAliases_SelectedIndexChanged);
            this.toolTip1.SetToolTip(this.listAliases, resources.GetString("listAliases.ToolTip"));
            this.listAliases.UseCompatibleStateImageBehavior = false;
            this.listAliases.View = System.Windows.Forms.View.Details;
            this.listAliases.ClientSizeChanged += new System.EventHandler(this.listAliases_ClientSizeChanged);
            // 
            // columnHeaderBaseClass
            // 
            resources.ApplyResources(this.columnHeaderBaseClass, "columnHeaderBaseClass");
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            this.txtName.ReadOnly = true;
            this.toolTip1.SetToolTip(this.txtName, resources.GetString("txtName.ToolTip"));
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // txtVersion
            // 
            resources.ApplyResources(this.txtVersion, "txtVersion");
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.ReadOnly = true;
            // 
            // labelAlias
            // 
            resources.ApplyResources(this.labelAlias, "labelAlias");
            this.labelAlias.BackColor = System.Drawing.Color.Transparent;
            this.labelAlias.Name = "labelAlias";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Name = "label3";
            // 
            // btnConnect
            // 
            resources.ApplyResources(this.btnConnect, "btnConnect");
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // txtServerTimeZone
            // 
            resources.ApplyResources(this.txtServerTimeZone, "txtServerTimeZone");
            this.txtServerTimeZone.Name = "txtServerTimeZone";
            this.txtServerTimeZone.ReadOnly = true;
            // 
            // labelServerTimeZone
            // 
            resources.ApplyResources(this.labelServerTimeZone, "labelServerTimeZone");
            this.labelServerTimeZone.BackColor = System.Drawing.Color.Transparent;
            this.labelServerTimeZone.Name = "labelServerTimeZone";
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // txtHost
            // 
            resources.ApplyResources(this.txtHost, "txtHost");
            this.txtHost.Name = "txtHost";
            this.txtHost.TextChanged += new System.EventHandler(this.txtHost_TextChanged);
            this.toolTip1.SetToolTip(this.txtHost, resources.GetString("txtHost.ToolTip"));
            // 
            // txtPort
            // 
            resources.ApplyResources(this.txtPort, "txtPort");
            this.txtPort.Name = "txtPort";
            this.toolTip1.SetToolTip(this.txtPort, resources.GetString("txtPort.ToolTip"));
            // 
            // txtConnectTimeout
            // 
            resources.ApplyResources(this.txtConnectTimeout, "txtConnectTimeout");
            this.txtConnectTimeout.Name = "txtConnectTimeout";
            this.toolTip1.SetToolTip(this.txtConnectTimeout, resources.GetString("txtConnectTimeout.ToolTip"));
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            this.toolTip1.SetToolTip(this.btnDelete, resources.GetString("btnDelete.ToolTip"));
            // 
            // btnNew
            // 
            resources.ApplyResources(this.btnNew, "btnNew");
            this.btnNew.Name = "btnNew";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            this.toolTip1.SetToolTip(this.btnNew, resources.GetString("btnNew.ToolTip"));
            // 
            // txtDataTimeout
            // 
            resources.ApplyResources(this.txtDataTimeout, "txtDataTimeout");
            this.txtDataTimeout.Name = "txtDataTimeout";
            this.toolTip1.SetToolTip(this.txtDataTimeout, resources.GetString("txtDataTimeout.ToolTip"));
            // 
            // btnRename
            // 
            resources.ApplyResources(this.btnRename, "btnRename");
            this.btnRename.Name = "btnRename";
            this.btnRename.UseVisualStyleBackColor = true;
            this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
            this.toolTip1.SetToolTip(this.btnRename, resources.GetString("btnRename.ToolTip"));
            // 
            // labelHost
            // 
            resources.ApplyResources(this.labelHost, "labelHost");
            this.labelHost.BackColor = System.Drawing.Color.Transparent;
            this.labelHost.Name = "labelHost";
            // 
            // labelPort
            // 
            resources.ApplyResources(this.labelPort, "labelPort");
            this.labelPort.BackColor = System.Drawing.Color.Transparent;
            this.labelPort.Name = "labelPort";
            // 
            // labelConnectTimeout
            // 
            resources.ApplyResources(this.labelConnectTimeout, "labelConnectTimeout");
            this.labelConnectTimeout.BackColor = System.Drawing.Color.Transparent;
            this.labelConnectTimeout.Name = "labelConnectTimeout";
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
            // labelDataTimeout
            // 
            resources.ApplyResources(this.labelDataTimeout, "labelDataTimeout");
            this.labelDataTimeout.BackColor = System.Drawing.Color.Transparent;
            this.labelDataTimeout.Name = "labelDataTimeout";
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
            // 
            // PIGeneralServerPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnRename);
            this.Controls.Add(this.txtDataTimeout);
            this.Controls.Add(this.labelDataTimeoutSeconds);
            this.Controls.Add(this.labelDataTimeout);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.txtConnectTimeout);
            this.Controls.Add(this.txtHost);
            this.Controls.Add(this.labelConnectTimeoutSeconds);
            this.Controls.Add(this.labelConnectTimeout);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.labelHost);
            this.Controls.Add(this.txtServerTimeZone);
            this.Controls.Add(this.labelServerTimeZone);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.txtID);
            this.Controls.Add(this.labelID);
            this.Controls.Add(this.listAliases);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtVersion);
            this.Controls.Add(this.labelAlias);
            this.Controls.Add(this.label3);
            this.Name = "PIGeneralServerPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion
    }
}
