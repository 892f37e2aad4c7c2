using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Properties;
using AFException = System.Exception;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Multi-select PI Server control.
    /// Displays the list of PI Servers and list of selected PI Servers.
    /// The selections are written as semicolon separated text for easy modification.
    /// </summary>
    public class MultiSelectPIServerCtrl : AFBaseUserControl
    {
        /// <summary>
        /// Create MultiSelectPIServerCtrl control.
        /// </summary>
        public MultiSelectPIServerCtrl()
        {
            // this gets set by each control.
            MultiSelectDropDownCtrl.DelimiterString = NonTranslatable.LABEL_SemicolonFollowedBySpace;

            // Required for Windows.Forms Class Composition Designer support

            this.InitializeComponent();

            // set the icon used by the PIServer dropdown button.
            this.btnPIServerList.SmallButtonImageIndex = (int)AFImageList.SmallButtonIndex.ManageServers;

            // retrieve from registry the list of servers that were checked in the past.
            StringList allCheckedFromTheRegistry = new StringList(UserSettings.GetRegistryEntries(MultiPIServerCtrlKey, true));
            // Servers saved for this user win over the default. The setter's checkmark pass finds
            // no menu yet and changes nothing, because InitializePIServerList creates the menu
            // later. The checks and text are applied when that method attaches the menu.
            if (allCheckedFromTheRegistry != null && allCheckedFromTheRegistry.Count > 0)
            {
                this.InitiallyCheckedServerNames = MultiSelectDropDownCtrl.GetDelimiterSeparatedText(
                        allCheckedFromTheRegistry, NonTranslatable.LABEL_SemicolonFollowedBySpace);
            }
            else
            {
                // Only the field is filled here; the menu built next applies it.
                this.SetToDefaultPIServer();
            }

            // initialize the dropdown menu list and initial selection list.
            this.InitializePIServerList();

            // If the user edits the text, see if the texbox description matches any of the checkmark items.
            // Update the checkmarks.
            this.multiSelectDropDownCtrl.UpdateChecks = true;

            // hook up to the textbox events. We need these events for updating and getting values from the inner textbox.
            this.multiSelectDropDownCtrl.TextChanged += new EventHandler(this.multiSelectDropDownCtrl_TextChanged);

            AFTextBoxCtrl textbox = this.multiSelectDropDownCtrl.TextField;
            if (textbox != null)
            {
                // Validating checks typed names and may cancel. Validated runs only when it was
                // not cancelled and then records the accepted text.
                textbox.Validating += new CancelEventHandler(this.textField_Validating);
                textbox.Validated += new EventHandler(this.textField_Validated);
            }

            // hook up to the button events.
            this.btnPIServerList.Click += new EventHandler(this.btnPIServerList_Click);
        }

        /// <summary>
        /// Gets or sets the last known list of valid PI server names.
        /// If a the user trys to enter a bad server name we can reset to the previous valid server name string.
        /// </summary>
        protected string LastValidServerNames
        {
            get
            {
                // Until a list has been accepted, or if the accepted one was empty, the revert
                // target is InitiallyCheckedServerNames.
                if (string.IsNullOrEmpty(this.mLastValidServerNames))
                {
                    return InitiallyCheckedServerNames;
                }

                return this.mLastValidServerNames;
            }
            set { this.mLastValidServerNames = value; }
        }

        /// <summary>
        /// Set the LastValidServerNames to the textbox value, so if the next validation fails we can revert back to this.
        /// </summary>
        private void textField_Validated(object sender, EventArgs e)
        {
            // This also runs after the user cancels the retry prompt, by which point the text has
            // been reset. The restored list is what gets recorded.
            this.LastValidServerNames = this.multiSelectDropDownCtrl.Text;
        }

        /// <summary>
        /// Validate the server names given.  If they are invalid, lookup the last known valide set of servers.
        /// </summary>
        private void textField_Validating(object sender, CancelEventArgs e)
        {
            AFTextBoxCtrl textbox = this.multiSelectDropDownCtrl.TextField;
            // Only text the user is editing is checked, so text set by code passes without a
            // lookup. If the textbox is missing, the check runs anyway.
            if (textbox != null && !textbox.Editing)
            {
                return;
            }

            string serverNames = this.multiSelectDropDownCtrl.Text;
            string message = null;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Each early return still runs the finally block, which is where the retry prompt
                // for the message appears.
                if (string.IsNullOrEmpty(serverNames))
                {
                    message = Resources.ERR_ListOfServersIsEmpty;
                    return;
                }
                // Parsed with the semicolon delimiter directly, not with the static
                // DelimiterString. Text made only of separators or spaces gives no names and is
                // reported as having errors.
                StringList allGivenServerNames = MultiSelectDropDownCtrl.GetStringList(serverNames, NonTranslatable.LABEL_SemicolonFollowedBySpace);
                if (allGivenServerNames == null || allGivenServerNames.Count <= 0)
                {
                    message = Resources.ERR_ListOfServersHasErrors;
                    return;
                }

                List<PIServer> serversFound = this.Servers;
                if (serversFound == null)
                {
                    message = Resources.ERR_FailedToFindServersMatchingNames;
                    return;
                }
                // Only the counts are compared, so when they agree no name is checked one by one.
                // When they differ, each typed name is looked up case-insensitively among the
                // found servers. Typed "A; B; C" with A and C found lists "B".
                if (allGivenServerNames.Count != serversFound.Count)
                {
                    StringList invalidServers = new StringList();

                    // gather a unique list of server names to seed the hash set.
                    // do a case insensitive comparison so we don't add dupes of different case.
                    HashSet<string> allPIServerNames = this.GetListOfPIServerNames(serversFound);

                    foreach (string givenServerName in allGivenServerNames)
                    {
                        if (!allPIServerNames.Contains(givenServerName))
                        {
                            invalidServers.Add(givenServerName);
                        }
                    }

                    string invalidServerNames = MultiSelectDropDownCtrl.GetDelimiterSeparatedText(invalidServers, NonTranslatable.LABEL_SemicolonFollowedBySpace);
                    message = string.Format(Resources.FMT_TheFollowingServersAreNotValid, invalidServerNames);
                }
            }
            catch (Exception ex)
            {
                // An exception shows its own error. The retry prompt then appears only if a
                // message was already set before the exception.
                this.DisplayErrorMessage(ex);
            }
            finally
            {
                this.CheckNeedToRetry(e, message);
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Check for possible invalid PIServer names.  If there are invalid ones, show a message box to allow the user to retry.
        /// If the user can not fix the incorrect servers, the control resets to what it was previoulsy.
        /// </summary>
        private void CheckNeedToRetry(CancelEventArgs e, string message)
        {
            try
            {
                if (!string.IsNullOrEmpty(message))
                {
                    if (this.RetryServerNames(message))
                    {
                        // Cancelling keeps focus in the textbox so the user can correct the names.
                        // Validated does not run, so the last valid list stays as it was.
                        e.Cancel = true;
                    }
                    else
                    {
                        // something bad happen, reset it.
                        this.multiSelectDropDownCtrl.Text = this.LastValidServerNames;
                    }
                }
            }
            catch (Exception ex)
            {
                this.DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Bring up UI to tell the user about the incorrect PIServer names, give two action button: 'Retry' and 'Cancel'.
        /// </summary>
        /// <param name="message">The list of incorrect PIServer names.</param>
        /// <returns><b>true</b> to retry, or <b>false</b> to cancel.</returns>
        private bool RetryServerNames(string message)
        {
            // Only the Retry button counts as a retry; any other result reverts the text.
            return this.DisplayRetryCancel(
                this.multiSelectDropDownCtrl.TextField,
                Resources.CAPTION_InvalidServerNames,
                string.Empty,
                message,
                false) == DialogResult.Retry;
        }

        /// <summary>
        /// Create a caseinsentive HashSet of PI Server names from the given server list.
        /// </summary>
        private HashSet<string> GetListOfPIServerNames(List<PIServer> servers)
        {
            // OrdinalIgnoreCase, so a typed "piserver1" matches a server named "PIServer1";
            // duplicate names collapse to one.
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // if there tre are no PIServers found, skip this.
            if (servers == null || servers.Count <= 0)
            {
                return names;
            }

            foreach (PIServer eachServer in servers)
            {
                if (eachServer == null)
                {
                    continue;
                }
                names.Add(eachServer.Name);
            }

            return names;
        }

        /// <summary>
        /// Retrieve the name of the PI Server.  This is used as a default PI Server.
        /// </summary>
        private void SetToDefaultPIServer()
        {
            PIServer piServer = AFHelper.DefaultPIServer;
            if (piServer != null)
            {
                // Writes the field rather than the property, so no checkmarks are applied and the
                // property setter, which calls this method, is not re-entered. With no default
                // server, the field keeps its previous value.
                this.mInitiallyCheckedServerNames = piServer.Name;
            }
        }

        /// <summary>
        /// Get the PI Servers.
        /// The text in the control is saved as a list of the servers.
        /// </summary>
        public List<PIServer> Servers
        {
            get
            {
                string serverNames = this.multiSelectDropDownCtrl.Text;
                // Null when the text is empty or holds no names, so callers must handle null as
                // well as an empty list.
                if (string.IsNullOrEmpty(serverNames))
                {
                    return null;
                }
                StringList allGivenServerNames = MultiSelectDropDownCtrl.GetStringList(serverNames, NonTranslatable.LABEL_SemicolonFollowedBySpace);
                if (allGivenServerNames == null || allGivenServerNames.Count <= 0)
                {
                    return null;
                }

                return AFHelper.GetPIServers(allGivenServerNames);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.mAFContextMenuStrip != null)
                {
                    if (!this.mAFContextMenuStrip.IsDisposed)
                    {
                        this.mAFContextMenuStrip.Dispose();
                    }
                    this.mAFContextMenuStrip = null;
                }
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// User clicked on the choose piservers button.
        /// </summary>
        private void btnPIServerList_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                // The collection is read before and after the dialog. The menu is rebuilt only
                // when the count changed or the dialog returned a server.
                PIServers piServers = AFHelper.PIServers;
                PIServer newServer = AFOperations.ShowPIServers(this, AFHelper.DefaultPIServer, this.ReadOnly) as PIServer;
                PIServers newServers = AFHelper.PIServers;

                StringList listOfNewlyAddedServers = new StringList();

                if (newServer != null)
                {
                    // A server returned by the dialog joins the checked set alongside the existing
                    // checks.
                    listOfNewlyAddedServers.Add(newServer.Name);
                }
                if (newServers.Count != piServers.Count || newServer != null)
                {
                    this.MergePIServerList(newServers, listOfNewlyAddedServers);
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// We do not want this control created with dirtycontrols.
        /// </summary>
        /// <param name="control"></param>
        protected override void AddControlDirtyEvent(Control control)
        {
        }

        /// <summary>
        /// Overriden to set the height of the control.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            height = this.GetHeight();
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Gets the height of the control.
        /// </summary>
        private int GetHeight()
        {
            // The taller child sets the height, plus 2 with visual styles. Button 25 and dropdown
            // 23 give 25, or 27 with visual styles.
            Control control = null;
            if (this.btnPIServerList.Height > this.multiSelectDropDownCtrl.Height)
            {
                control = this.btnPIServerList;
            }
            else
            {
                control = this.multiSelectDropDownCtrl;
            }

            int height = control.Height;

            if (this.RenderWithVisualStyles)
            {
                height = control.Height + 2;
            }

            return height;
        }

        /// <summary>
        /// Flag to indicate that the control needs to update the registry.
        /// </summary>
        protected bool UpdateRegistry
        {
            get
            {
                return this.mUpdateRegistry;
            }
            set
            {
                this.mUpdateRegistry = value;
                // Saving waits for the post-process pass, so several text changes in one cycle
                // cause one registry write.
                if (value)
                {
                    this.SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Text has changed, set a flag to let the control save the values in the registry.
        /// </summary>
        private void multiSelectDropDownCtrl_TextChanged(object sender, EventArgs e)
        {
            // Re-raises the inner TextChanged on this control before flagging the save.
            this.OnTextChanged(e);
            this.UpdateRegistry = true;
        }

        #region Implementation

        #region PIServerHelpers

        /// <summary>
        /// The list of servers which are initially checked.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public string InitiallyCheckedServerNames
        {
            get { return this.mInitiallyCheckedServerNames; }
            set
            {
                // Null is stored as empty. An empty list is replaced by the default server's name,
                // so the getter can return a name that was never assigned.
                if (value == null)
                {
                    value = string.Empty;
                }
                this.mInitiallyCheckedServerNames = value;

                // if the given list of server names is empty, just use the default PIServer
                if (string.IsNullOrEmpty(value))
                {
                    this.SetToDefaultPIServer();
                }

                // The text is rewritten from the menu: names missing from the menu are dropped,
                // and the rest follow menu order and spelling.
                this.InitializeCheckmarks(this.mInitiallyCheckedServerNames, true);
            }
        }

        /// <summary>
        /// Load PIServers after the control has been loaded enough.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only an empty box is filled, so names restored from the registry or set by a caller
            // are kept.
            if (string.IsNullOrEmpty(this.Text))
            {
                // if the given list of server names is empty, just use the default PIServer
                if (string.IsNullOrEmpty(this.mInitiallyCheckedServerNames))
                {
                    this.SetToDefaultPIServer();
                }

                this.InitializeCheckmarks(this.mInitiallyCheckedServerNames, true);
            }
        }

        /// <summary>
        /// Set the given checkmarks on the context menus, and updates the text field if necessary.
        /// </summary>
        /// <param name="initiallyChecked">
        /// The given list of checked servers.
        /// </param>
        /// <param name="updateText"><b>true</b> to update the textbox.</param>
        public void InitializeCheckmarks(string initiallyChecked, bool updateText)
        {
            // Parsed with the semicolon delimiter explicitly, independent of the static
            // DelimiterString.
            StringList list = MultiSelectDropDownCtrl.GetStringList(initiallyChecked, NonTranslatable.LABEL_SemicolonFollowedBySpace);
            this.InitializeCheckmarks(list, updateText);
        }

        /// <summary>
        /// Set the given checkmarks on the context menus, and updates the text field if necessary.
        /// </summary>
        /// <param name="checkedList">The given list of checked servers.</param>
        /// <param name="updateText"><b>true</b> to update the textbox.</param>
        public void InitializeCheckmarks(StringList checkedList, bool updateText)
        {
            this.multiSelectDropDownCtrl.InitializeCheckmarks(checkedList, updateText);
        }
        #endregion PIServerHelpers

        /// <summary>
        /// Flag to indicate that the control should update the checkmarks.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool UpdateChecks
        {
            get {return this.mUpdateChecks;}
            set 
            {
                this.mUpdateChecks = value;
                // The getter reports this control's own field. The constructor leaves that field
                // false while it enables the inner control directly.
                this.multiSelectDropDownCtrl.UpdateChecks = value;
            }
        }

        /// <summary>
        /// Get or set the text in the textfield.
        /// </summary>
        [Localizable(true)]
        public override string Text
        {
            get { return this.multiSelectDropDownCtrl.Text; }
            set
            {
                this.multiSelectDropDownCtrl.Text = value;
            }
        }

        /// <summary>
        /// Create context menu and get the PIServer list.
        /// </summary>
        private void InitializePIServerList()
        {
            // Dispose of the current menu, if there is one.
            if (this.mAFContextMenuStrip != null)
            {
                // The old menu is disposed before a new one replaces it.
                this.mAFContextMenuStrip.Dispose();
                this.mAFContextMenuStrip = null;
            }

            // refresh list by getting a net list.
            StringList allServerNames = AFHelper.PIServersList;

            this.mAFContextMenuStrip = this.multiSelectDropDownCtrl.CreateContextMenuStrip(allServerNames, true);

            if (this.mAFContextMenuStrip != null)
            {
                // Applies the initial names and rewrites the text from the new menu's checked
                // items.
                this.multiSelectDropDownCtrl.SetContextMenu(this.mAFContextMenuStrip, this.InitiallyCheckedServerNames);
            }
        }

        /// <summary>
        /// Get a list of allCheckedValues items.
        /// from the context menu strip.
        /// </summary>
        private StringList GetCheckedServers()
        {
            // Never null: an empty list when there is no menu or nothing is checked.
            StringList checkmarkedItems = new StringList();

            if (this.mAFContextMenuStrip == null)
            {
                return checkmarkedItems;
            }

            // get the allCheckedValues from the menu.
            foreach (ToolStripItem item in this.mAFContextMenuStrip.Items)
            {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                if (menuItem != null && menuItem.Checked)
                {
                    checkmarkedItems.Add(menuItem.Text);
                }
            }

            return checkmarkedItems;
        }

        /// <summary>
        /// Accepts a set of servers, and a set of servers that should be checked.
        /// tries to merge it into the existing menu items so that we don't lose the checkmarks.
        /// </summary>
        private void MergePIServerList(PIServers servers, StringList selectedServers)
        {
            if (servers == null)
            {
                return;
            }
            if (this.mAFContextMenuStrip == null)
            {
                return;
            }
            if (selectedServers == null)
            {
                selectedServers = new StringList();
            }

            try
            {
                // Checks are read from the current menu before CreateContextMenuStrip replaces the
                // field.
                StringList currentChecked = this.GetCheckedServers();

                // refresh list by getting a net list.
                StringList allServerNames = AFHelper.PIServersList;

                this.mAFContextMenuStrip = this.multiSelectDropDownCtrl.CreateContextMenuStrip(allServerNames, true);

                if (this.mAFContextMenuStrip != null)
                {
                    string checkedString = MultiSelectDropDownCtrl.GetDelimiterSeparatedText(currentChecked, NonTranslatable.LABEL_SemicolonFollowedBySpace);
                    // Carries the earlier checks onto the new menu; names that no longer have an
                    // item are dropped.
                    this.multiSelectDropDownCtrl.SetContextMenu(this.mAFContextMenuStrip, checkedString);
                }

                HashSet<string> itemsInMenu = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                foreach (ToolStripItem item in this.mAFContextMenuStrip.Items)
                {
                    ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                    if (menuItem != null)
                    {
                        string itemInMenu = menuItem.Text;
                        itemsInMenu.Add(itemInMenu);
                        // Each item still checked is merged into selectedServers unless already
                        // present ignoring case. This way the dialog's new server and the earlier
                        // checks end up together.
                        if (menuItem.Checked && !selectedServers.Contains(itemInMenu, StringComparison.CurrentCultureIgnoreCase))
                        {
                            selectedServers.Add(itemInMenu);
                        }
                    }
                }
                // The merged set is applied, and the text is rewritten in menu order.
                this.multiSelectDropDownCtrl.InitializeCheckmarks(selectedServers, true);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Flag to indicate that the control that the controls needs to relaout.
        /// </summary>
        protected bool RelayOutTheControls
        {
            [DebuggerStepThrough]
            get
            {
                return this.mRelayOutTheControls;
            }
            set
            {
                this.mRelayOutTheControls = value;
                if (value)
                {
                    this.SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Get called when the font changes.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.RelayOutTheControls = true;
        }

        /// <summary>
        /// Position the dropdown control and the server list button.
        /// </summary>
        protected void RelayoutControls()
        {
            if (!this.Visible)
            {
                this.RelayOutTheControls = true;
                return;
            }

            Control alignVertically = null;
            Control alignHorizontally = null;

            // The taller child keeps its place, and the shorter is offset by half the difference:
            // button 25 and dropdown 21 give topY 2.
            if (this.btnPIServerList.Height > this.multiSelectDropDownCtrl.Height)
            {
                alignVertically = this.btnPIServerList;
                alignHorizontally = this.multiSelectDropDownCtrl;
            }
            else
            {
                alignVertically = this.multiSelectDropDownCtrl;
                alignHorizontally = this.btnPIServerList;
            }

            // always horizontally reposition the multiselect control.
            this.multiSelectDropDownCtrl.Location = new System.Drawing.Point(0, this.multiSelectDropDownCtrl.Location.Y);

            // always vertically reposition the align horizontally control.
            int buttonHeight = alignVertically.Height;
            int topY = Math.Max(0, (buttonHeight - alignHorizontally.Height) / 2);
            alignHorizontally.Location = new System.Drawing.Point(0, topY);

            // Client width 300 with a 24-wide button gives 276 for the dropdown, clamped at zero.
            int workingWidth = Math.Max(0, (this.ClientSize.Width - this.btnPIServerList.Width));

            // align the button to the right.
            topY = ((Control)alignHorizontally == (Control)this.btnPIServerList) ? topY : 0;
            this.btnPIServerList.Location = new System.Drawing.Point(workingWidth, topY);
            this.multiSelectDropDownCtrl.Width = workingWidth;

            // vertically center the brn w/ respect to our control.
            DrawingHelper.CenterInVertical(this.btnPIServerList, this.ClientRectangle);
            DrawingHelper.CenterInVertical(this.multiSelectDropDownCtrl, this.ClientRectangle);
        }

        /// <summary>
        /// Resized, need to relayout to match.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.RelayoutControls();
        }

        /// <summary>
        /// Gets or sets the text cue.
        /// </summary>
        [DefaultValue(null)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the text used as the text cue for the control.")]
        [Category("AF")]
        [Localizable(true)]
        public string TextCue
        {
            get { return this.mTextCue; }
            set
            {
                this.mTextCue = value;
                this.multiSelectDropDownCtrl.TextCue = value;
            }
        }

        /// <summary>
        /// Gets or sets the text cue color.
        /// </summary>
        [DefaultValue(typeof(Color), "InactiveCaptionText")]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the text color of the text cue.")]
        [Category("AF")]
        public Color TextCueColor
        {
            get
            {
                return this.mTextCueColor;
            }
            set
            {
                this.mTextCueColor = value;
                this.multiSelectDropDownCtrl.TextCueColor = value;
            }
        }
        
        /// <summary>
        /// Post process event happen at interval in the event cycle.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();

            try
            {
                // Each flag is cleared before its work, since RelayoutControls may raise its flag
                // again while hidden. An exception in the relayout skips the registry save in the
                // same pass and leaves UpdateRegistry set.
                if (this.RelayOutTheControls)
                {
                    this.RelayOutTheControls = false;
                    this.RelayoutControls();
                }
                if (this.UpdateRegistry)
                {
                    this.UpdateRegistry = false;
                    this.UpdateTheRegistry();
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Get the checked servers and save them to the registry.
        /// </summary>
        private void UpdateTheRegistry()
        {
            // Saves the checked menu items, not the raw text, so typed names with no menu item are
            // not remembered. GetCheckedServers never returns null, so an empty list is saved too.
            StringList allCheckedServers = this.GetCheckedServers();
            if (allCheckedServers != null)
            {
                UserSettings.SaveEntries(MultiPIServerCtrlKey, allCheckedServers, true);
            }
        }

        #region IAdvancedSearchControl Members

        /// <summary>
        /// Gets or sets the SearchString (Query) to be parsed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public string SearchString
        {
            // Forwarded to the inner control, which keeps it in its textbox's EditedObjectString.
            get { return this.multiSelectDropDownCtrl.SearchString; }
            set { this.multiSelectDropDownCtrl.SearchString = value; }
        }

        /// <summary>
        /// Gets or sets the length of the selection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public int SelectionLength
        {
            get { return this.mSelectionLength; }
            set { this.mSelectionLength = value; }
        }

        /// <summary>
        /// Gets or sets the start of the selection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public int SelectionStart
        {
            get { return this.mSelectionStart; }
            set { this.mSelectionStart = value; }
        }
        #endregion IAdvancedSearchControl Members

    #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiSelectPIServerCtrl));
            this.multiSelectDropDownCtrl = new OSIsoft.AF.UI.MultiSelectDropDownCtrl();
            this.btnPIServerList = new OSIsoft.AF.UI.AFButton();
            this.SuspendLayout();
            // 
            // multiSelectDropDownCtrl
            // 
            this.multiSelectDropDownCtrl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.multiSelectDropDownCtrl, "multiSelectDropDownCtrl");
            this.multiSelectDropDownCtrl.Name = "multiSelectDropDownCtrl";
            // 
            // btnPIServerList
            // 
            resources.ApplyResources(this.btnPIServerList, "btnPIServerList");
            this.btnPIServerList.Name = "btnPIServerList";
            this.btnPIServerList.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnPIServerList);
            this.Controls.Add(this.multiSelectDropDownCtrl);
            this.Name = "MultiSelectPIServerCtrl";
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code

        #region Data
        /// <summary>
        /// The last valid set of pi servers.
        /// </summary>
        private string mLastValidServerNames;

        /// <summary>
        /// Flag to update the registry.
        /// </summary>
        private bool mUpdateRegistry;

        /// <summary>
        /// The set of checkmarked PIServer names.
        /// </summary>
        private string mInitiallyCheckedServerNames;

        /// <summary>
        /// Indicates whether the control should update the checkmarks.
        /// </summary>
        private bool mUpdateChecks;

        /// <summary>
        /// Windows form context menu.
        /// </summary>
        private AFContextMenuStrip mAFContextMenuStrip;

        /// <summary>
        /// Flag to indicate that the control that the controls needs to relaout.
        /// </summary>
        private bool mRelayOutTheControls;

        /// <summary>
        /// The current text cue string.
        /// </summary>
        private string mTextCue;

        /// <summary>
        /// The current text cue color.
        /// </summary>
        private Color mTextCueColor = SystemColors.InactiveCaptionText;

        /// <summary>
        /// The registry key.
        /// </summary>
        private const string MultiPIServerCtrlKey = "MultiPIServerKeyCtrl";

        /// <summary>
        /// The explicitly specified selection length.
        /// </summary>
        private int mSelectionLength;

        /// <summary>
        /// The explicitly specified selection start.
        /// </summary>
        private int mSelectionStart;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The dropdown holding the selected servers.
        /// </summary>
        private MultiSelectDropDownCtrl multiSelectDropDownCtrl;

        /// <summary>
        /// The button bringing up the PI Servers dialog.
        /// </summary>
        private AFButton btnPIServerList;
        #endregion Data
    #endregion Implementation
    }
}
