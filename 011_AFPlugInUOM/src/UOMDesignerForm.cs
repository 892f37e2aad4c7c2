using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;

namespace AFPlugInUOM
{
    internal class UOMDesignerForm : System.Windows.Forms.Form
    {
        private UOMNavigatorPlugIn plugin;
        private bool readOnly;

        public UOMDesignerForm(UOMNavigatorPlugIn plugin)
        {
            // UpdateStatus and Application_Idle check plugin for null before using it.
            this.plugin = plugin;

            InitializeComponent();

            // Set the AF help topic values
            afBrowser.HelpFile = "AF.chm";
            afBrowser.HelpTopic = "GUID-B6ABBFA8-22EE-42E3-84F3-BBAA638EFE58.html";
            afViewer.HelpFile = "AF.chm";
            afViewer.HelpTopic = "GUID-B6ABBFA8-22EE-42E3-84F3-BBAA638EFE58.html";

            AFMenu menu = new AFMenu();
            menuItemImport.Image = menu.GetMenuItem(AFMenu.MenuCommand.Import).Image;
            menuItemExport.Image = menu.GetMenuItem(AFMenu.MenuCommand.Export).Image;
            btnNewUOMClass.Image = menuItemNewUOMClass.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewUOMClass).Image;
            btnNewUOM.Image = menuItemNewUOM.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewUOM).Image;
            btnSecurity.Image = menuItemSecurity.Image = menu.GetMenuItem(AFMenu.MenuCommand.EditSecurity).Image;
            btnUOMGroups.Image = menuItemUOMGroups.Image = AFImageList.ImageListAFObject16.Images[AFImageList.ImageIndex(AFIdentity.UOMDatabase)];
            menu.Dispose();

            // Removed in Dispose. Viewer refills, status refreshes and the security dialog are all
            // run from idle passes.
            Application.Idle += new System.EventHandler(Application_Idle);

            // Saved preferences load before the option-changed handler is attached below, so
            // applying the stored option does not immediately save it back.
            GetSearchPreferences();

            txtSearch.TextCue = Properties.Resources.LABEL_UOMSearch;
            txtSearch.AFSimpleSearchInputCtrl.AddSetMaximumQuerySizeToMenu = false;
            txtSearch.AFSimpleSearchInputCtrl.EnterKeyPressed += new AFSimpleSearchInputCtrl.EnterKeyPressedEventHandler(AFSimpleSearchInputCtrl_EnterKeyPressed);
            txtSearch.AFSimpleSearchInputCtrl.IncludeChildrenChangedEvent += new AFSimpleSearchInputCtrl.IncludeChildrenChangedEventHandler(AFSimpleSearchInputCtrl_IncludeChildrenChangedEvent);
            txtSearch.AFSimpleSearchInputCtrl.AFTextSearchOptionChanged += new AFSimpleSearchInputCtrl.AFTextSearchOptionChangedEventHandler(AFSimpleSearchInputCtrl_AFTextSearchOptionChanged);

            quantityBoxLabel.Text = Properties.Resources.LABEL_QuantityBox;
            uomBoxLabel.Text = Properties.Resources.LABEL_UOMBox;

            // Pull the AFListView from the AFViewControl so that we can use its columns and add it
            // to our own listView that will show conversions
            SetAFViewerListView();

            SetDoubleBuffered(conversionListView);
            conversionListView.ColumnWidthChanged += conversionListView_ColumnWidthChanged;
            // The UOM column width is restored from user settings and defaults to half the list's
            // client width; for example, a client width of 300 gives 150.
            conversionListView.Columns[UOM_COLUMN].Width = UserSettings.GetInt(CONVERSION_L_V_REG_KEY, UOM_COLUMN_STRING, conversionListView.ClientRectangle.Width / 2);
            // A width of -2 makes this last column fill the width left after the UOM column.
            conversionListView.Columns[VALUE_COLUMN_INT].Width = -2;

            // COPY and COPY_ROW index contextMenuStrip1.Items in the order InitializeComponent
            // adds them: Copy, then Copy Row.
            contextMenuStrip1.Items[COPY].Name = Properties.Resources.MENUSTRIP_Copy;
            contextMenuStrip1.Items[COPY_ROW].Name = Properties.Resources.MENUSTRIP_CopyRow;
            abbreviationBox.Text = Properties.Resources.CHKBOX_Abbreviation;
            labelConversionCalculator.Text = Properties.Resources.LABEL_ConversionCalculator;
            conversionListView.Columns[UOM_COLUMN].Text = Properties.Resources.COLUMN_NAME_UOM;
            conversionListView.Columns[VALUE_COLUMN_INT].Text = Properties.Resources.COLUMN_NAME_VALUE;

            // Adjust the position and size of the controls within the "uomConversionPanel" Panel based on the language that
            // is being used when initialized
            AdjustControlsForLocalization();
        }

        /// <summary>
        /// Rearranges and resizes the controls on the Panel (uomConversionPanel) based on the language being displayed
        /// </summary>
        private void AdjustControlsForLocalization()
        {
            // Find the furthest right extent of the controls on the left side to determine where the textboxes/dropdowns should 
            // reside
            int furthestRightExtentOfBoxes = Math.Max(quantityBoxLabel.Right, uomBoxLabel.Right) + quantityBoxLabel.Margin.Right;
            // If the calculated position below exceeds the position of the text boxes, move them appropriately
            if (furthestRightExtentOfBoxes > quantityBox.Left)
            {
                // Example: labels ending at 120 with a right margin of 3 give 123, so a box
                // starting at 100 moves to 123. Boxes only ever move right here.
                quantityBox.Left = furthestRightExtentOfBoxes;
                uomComboBox.Left = furthestRightExtentOfBoxes;
            }

            // Resize the textboxes in the panel to re-establish the panels boundries based on any potential movement due to localization
            quantityBox.Width = conversionListView.Right - quantityBox.Left;
            // Both widths are recomputed so the boxes end at the list view's right edge; e.g. a
            // right edge of 400 with left 123 gives 277.
            uomComboBox.Width = conversionListView.Right - uomComboBox.Left;
        }

        /// <summary>
        /// Save the search preferences when the text search option changes
        /// </summary>
        private void AFSimpleSearchInputCtrl_AFTextSearchOptionChanged(object sender, EventArgs e)
        {
            SaveSearchPreferences();
        }

        /// <summary>
        /// Save the search preferences when the include children option changes
        /// </summary>
        private void AFSimpleSearchInputCtrl_IncludeChildrenChangedEvent(object sender, EventArgs e)
        {
            SaveSearchPreferences();
        }

        /// <summary>
        /// Run the text search when the enter key is pressed in the search box
        /// </summary>
        private void AFSimpleSearchInputCtrl_EnterKeyPressed(object sender, CancelEventArgs e)
        {
            try
            {
                plugin.TextSearch(txtSearch.AFSimpleSearchInputCtrl.Text, SearchOptions);
                // Clearing the flag stops the next idle pass from calling UpdateViewer, which
                // would reset afViewer from the browser selection.
                browserChanged = false;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, txtSearch.AFSimpleSearchInputCtrl.Text, null, ex);
            }
        }

        /// <summary>
        /// Find the first control of the form that is a tab stop
        /// </summary>
        private Control GetFirstTabbedControl()
        {
            Control control = null;
            try
            {
                // Walks tab order from the start, skipping controls that are not tab stops. The
                // result is null when none is found or anything throws.
                control = GetNextControl(null, true);
                while (control != null && !control.TabStop)
                {
                    control = GetNextControl(control, true);
                }
            }
            catch (Exception)
            { }
            return control;
        }

        /// <summary>
        /// Give the focus to the control
        /// </summary>
        private void SetFocus(Control control)
        {
            try
            {
                if (control != null)
                {
                    control.Focus();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// OnLoad of the Form, only use of this is to fit to the screen
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Found before base.OnLoad and focused in finally, so focus is set even if font setup
            // or scaling throws.
            Control firstControl = GetFirstTabbedControl();
            try
            {
                if (!DesignMode)
                {
                    // The dialog font is applied before PerformAutoScale so scaling uses it; this
                    // is skipped in the designer.
                    Font = DrawingHelper.GetDialogFont(this.Font);
                }
                // Use auto-scale to fit to 96 Display Modes
                PerformAutoScale();
                base.OnLoad(e);
            }
            finally
            {
                if (firstControl != null)
                {
                    SetFocus(firstControl);
                }
            }
        }

        private bool DisposedCalled { get; set; }

        /// <summary>
        /// Dispose is called for unwanted/ unused objects.  This way allows the use of the
        /// using statement and improves handling for destroying these objects by allowing for 
        /// unmanaged memory to be disposed of correctly without double releases occurring.  
        /// </summary>
        /// <param name="disposing">Boolean to determine if a release needs to occur.  False means 
        /// the release has already occurred, True means it has not occurred yet</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Application.Idle is a static event and keeps this form referenced until the
                // handler is removed. A new delegate for the same method and target compares
                // equal, so this removes the handler added in the constructor.
                Application.Idle -= new System.EventHandler(Application_Idle);
            }
            catch (Exception)
            { }
            if (disposing)
            {
                if (mDelayedTextChangedTimer != null)
                    mDelayedTextChangedTimer.Dispose();
                if (components != null)
                {
                    components.Dispose();
                }
                // The flag makes the base disposal run only once.
                if (!DisposedCalled)
                {
                    DisposedCalled = true;
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Get/Set the UOM Plugin SearchRegistryName
        /// </summary>
        [Bindable(true), Browsable(true)]
        [Description("Name to use for storing search information in the registry. If the collection is an AF SDK type then string is not needed unless an override is desired.")]
        [Category("AF")]
        public string SearchRegistryName
        {
            get { return mSearchRegistryName; }
            set { mSearchRegistryName = value; }
        }

        /// <summary>
        /// Provide access to the tool strip for the UOM Designer Form
        /// </summary>
        public ToolStrip UOMToolStrip
        {
            get { return toolStrip1; }
        }

        /// <summary>
        /// The UOM Designer Form Browser
        /// </summary>
        public AFViewControl AFBrowser
        {
            get
            {
                return afBrowser;
            }
        }

        /// <summary>
        /// The UOM Designer Form Viewer
        /// </summary>
        public AFViewControl AFViewer
        {
            get { return afViewer; }
        }

        /// <summary>
        /// The UOM Designer Form Panel
        /// </summary>
        public Panel UOMConversionPanel
        {
            get { return uomConversionPanel; }
        }

        /// <summary>
        /// Get/Set the UOM plugin either editable or not
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                // UpdateStatus recomputes the New commands on later passes, also from the checkout
                // state.
                readOnly = value;
                afBrowser.ReadOnly = value;
                afViewer.ReadOnly = value;

                bool menuNewEnabled = !value;

                menuItemNewUOMClass.Enabled = menuNewEnabled;
                menuItemNewUOM.Enabled = menuNewEnabled;
                menuItemImport.Enabled = menuNewEnabled ;

                // The audit trail command needs admin rights on the PI System. Any null along the
                // chain leaves it disabled with an explanatory tooltip.
                menuItemUOMAuditTrailEvents.Enabled = plugin?.UomDatabase?.PISystem?.Security?.HasAdmin == true;
                if (!menuItemUOMAuditTrailEvents.Enabled)
                {
                    menuItemUOMAuditTrailEvents.ToolTipText = Properties.Resources.TT_AuditTrailAdmin;
                }

                btnNewUOMClass.Enabled = menuNewEnabled;
                btnNewUOM.Enabled = menuNewEnabled;
            }
        }

        /// <summary>
        /// Get/Set the UOM New Buttons and Menu Items enabled
        /// </summary>
        public bool NewEnabled
        {
            set
            {
                // Write-only. Export, Security and UOM Groups are not changed here.
                this.btnNewUOM.Enabled = value;
                this.menuItemNewUOM.Enabled = value;

                this.btnNewUOMClass.Enabled = value;
                this.menuItemNewUOMClass.Enabled = value;

                this.menuItemImport.Enabled = value;
            }
        }
        #region Update UI

        /// <summary>
        /// The form to base popups or messages on
        /// </summary>
        Form HostForm
        {
            get
            {
                // Dialogs and messages are parented to the host's form when the plug-in is hosted,
                // otherwise to this form.
                if (plugin != null)
                {
                    if (plugin.HostPlugIn != null)
                    {
                        if (plugin.HostPlugIn.ParentForm != null)
                            return plugin.HostPlugIn.ParentForm;
                    }
                }
                return this;
            }
        }

        /// <summary>
        /// Update the viewer with its proper settings
        /// </summary>
        /// <param name="uom"></param>
        internal void SetViewerSelection(UOM uom)
        {
            UpdateViewer();
            afViewer.AFSelection = uom;
        }

        /// <summary>
        /// Fill in the viewer and update the parts of the form that are sourced from the Viewer
        /// </summary>
        private void UpdateViewer()
        {
            // Cleared first so the idle pass does not run this again for the same selection.
            browserChanged = false;
            object selection = afBrowser.AFSelection;
            UOMClass uomClass = selection as UOMClass;
            if (uomClass != null)
            {
                // A single class shows its units and fills the calculator from that class.
                afViewer.AFSetObject(uomClass.UOMs, null, null);
                FillUOMComboBox(uomClass);
                FillConversionListView(uomClass, _errorShown);
            }
            else
            {
                //If the selection is not a UOM Class, clean up the values in the comboBox and listView.
                uomComboBox.Items.Clear();
                conversionListView.Items.Clear();
                _errorShown = false;
                // A list selection shows the units of all its classes together, skipping items
                // that are not classes. Anything else shows the whole UOM database.
                IList selectionList = selection as IList;
                if (selectionList != null)
                {
                    // Have all of the UOM elements that need to show up in the grid to show in the drop down to select units to convert to
                    AFNamedCollectionList<UOM> uomList = new AFNamedCollectionList<UOM>();
                    foreach (object item in selectionList)
                    {
                        uomClass = item as UOMClass;
                        if (uomClass != null)
                        {
                            foreach (UOM uom in uomClass.UOMs)
                            {
                                uomList.Add(uom);
                            }
                        }
                    }
                    afViewer.AFSetObject(uomList, null, null);
                }
                else
                {
                    // Fill the target viewer with the current UOM database
                    afViewer.AFSetObject(plugin.UomDatabase, null, null);
                }
            }
            plugin.RaiseHistoryAdded();
        }

        /// <summary>
        /// Update Status being displayed the next time App idles
        /// </summary>
        internal void UpdateStatusSoon()
        {
            // DateTime.MinValue is older than any recorded operation time, so the next idle pass
            // runs UpdateStatus.
            statusBarUpdate = DateTime.MinValue;
        }

        /// <summary>
        /// Update Status Bar to show proper message
        /// </summary>
        internal void UpdateStatus()
        {
            if (plugin != null)
            {
                if (plugin.IsActive)
                {
                    // Creating needs write access: not read-only, a database present, and either
                    // no checkout or a checkout held by the current user.
                    NewEnabled = !readOnly && plugin.UomDatabase != null && (plugin.UomDatabase.CheckOutInfo == null || plugin.UomDatabase.CheckOutInfo.IsCheckedOutToMe);
                    // UOM Groups needs server support for PISystemFeatures.UOMGroup.
                    btnUOMGroups.Enabled = ((plugin.UomDatabase != null) && plugin.UomDatabase.PISystem.Supports(PISystemFeatures.UOMGroup));
                    if (btnUOMGroups.Enabled)
                        btnUOMGroups.ToolTipText = Properties.Resources.TT_UOMGroups;
                    else
                        btnUOMGroups.ToolTipText = Properties.Resources.TT_UOMGroups_Disabled;
                    System.Windows.Forms.StatusStrip statusStrip = plugin.HostPlugIn.StatusStrip;
                    if ((statusStrip != null) && (statusStrip.Visible))
                    {
                        plugin.HostPlugIn.StatusStripText = AFHelper.GetStatusText(plugin.UomDatabase);

                        string strTypeID = "";

                        Guid selectedID = Guid.Empty;
                        // The status ID follows the pane that last took focus. The viewer falls
                        // back to the database ID when nothing is selected there.
                        if (focus == FOCUS_ON_TREE)
                        {
                            selectedID = AFHelper.GetID(afBrowser.AFSelection);
                        }
                        else
                        {
                            if (afViewer.AFSelection != null)
                            {
                                selectedID = AFHelper.GetID(afViewer.AFSelection);
                            }
                            else if (plugin.UomDatabase != null)
                            {
                                selectedID = plugin.UomDatabase.ID;
                            }
                        }

                        if (!String.IsNullOrEmpty(strTypeID))
                        {
                            if (selectedID != Guid.Empty)
                                plugin.HostPlugIn.StatusStripID = strTypeID + "  " + selectedID.ToString();
                            else
                                plugin.HostPlugIn.StatusStripID = strTypeID;
                        }
                        else
                        {
                            if (selectedID != Guid.Empty)
                                plugin.HostPlugIn.StatusStripID = (selectedID.ToString());
                            else
                                plugin.HostPlugIn.StatusStripID = String.Empty;
                        }

                        // statusBarUpdate advances only while the status strip is visible. With
                        // the strip hidden, UpdateStatus runs on every idle pass once an operation
                        // is recorded.
                        statusBarUpdate = DateTime.UtcNow;
                    }

                    string strViewerHeaderText;
                    // The header names the selected class. A UOM collection in the viewer gets the
                    // search results title; otherwise the header names the database.
                    if (this.AFBrowser.AFSelection is UOMClass)
                    {
                        strViewerHeaderText = AFHelper.GetName(this.AFBrowser.AFSelection);
                    }
                    else if (this.AFViewer.AFObject is AFNamedCollection<UOM>)
                    {
                        strViewerHeaderText = Properties.Resources.TITLE_SearchResults;
                    }
                    else if (plugin.UomDatabase != null)
                    {
                        strViewerHeaderText = AFHelper.GetName(plugin.UomDatabase.PISystem) + " " + AFHelper.GetIdentityString(AFIdentity.UOMDatabase);
                    }
                    else
                    {
                        strViewerHeaderText = AFHelper.GetIdentityString(AFIdentity.UOMDatabase);
                    }
                    plugin.HostPlugIn.ViewerHeaderText = strViewerHeaderText;
                }
            }
        }


        const int FOCUS_ON_TREE = 0;
        const int FOCUS_ON_VIEW = 1;

        /// <summary>
        /// Tree in the browser takes the focus
        /// </summary>
        private void AFBrowser_FocusEnter(object sender, System.EventArgs e)
        {
            // Only a change of pane schedules a status refresh.
            if (focus != FOCUS_ON_TREE)
            {
                focus = FOCUS_ON_TREE;
                UpdateStatusSoon();
            }
        }

        /// <summary>
        /// Get the next item from the browser
        /// </summary>
        private void AFBrowser_ItemSelected(object sender, SelectionChangeEventArgs e)
        {
            // Selection only sets a flag, and Application_Idle refills the viewer once, so a burst
            // of selection events gives one refill.
            browserChanged = true;			// Have to update the view later
            UpdateStatusSoon();				// the status message
        }

        private int focus = FOCUS_ON_TREE;
        private bool browserChanged = false;

        /// <summary>
        /// Void when the ItemDoubleClicked method is called 
        /// </summary>
        private void AFBrowser_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            try
            {
                this.afBrowser.MenuSelect(AFMenu.MenuCommand.Properties);
                UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.Properties, true), null, ex);
            }
        }

        /// <summary>
        /// Gets the focus to the viewer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AFViewer_GotFocus(object sender, System.EventArgs e)
        {
            if (focus != FOCUS_ON_VIEW)
            {
                focus = FOCUS_ON_VIEW;
                UpdateStatusSoon();
            }
        }

        /// <summary>
        /// Get the next item from the viewer
        /// </summary>
        private void AFViewer_ItemSelected(object sender, SelectionChangeEventArgs e)
        {
            UpdateStatusSoon();
            object selectedItem = AFViewer.AFSelection;
            // Skipped when the combo box text already matches the selected item.
            if ((selectedItem != null) &&
                (uomComboBox.Text != selectedItem.ToString()))
            {
                UOM uom = selectedItem as UOM;
                if (uom != null)
                {
                    UOMClass parentClass = uom.Class;

                    // Forced, because the viewer's unit may belong to a class other than the one
                    // the combo box was filled from.
                    FillUOMComboBox(parentClass, true);

                    uomComboBox.AFSelection = uom;

                    FillConversionListView(parentClass, _errorShown, true);
                }
            }
        }

        /// <summary>
        /// Void when the ItemDoubleClicked method is called 
        /// </summary>
        private void AFViewer_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            try
            {
                this.afViewer.MenuSelect(AFMenu.MenuCommand.Properties);
                UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.Properties, true), null, ex);
            }
        }

        #endregion

        #region File/New

        /// <summary>
        /// Button click or menu item click Void
        /// </summary>
        private void btnNewUOMClass_Click(object sender, System.EventArgs e)
        {
            try
            {
                // With a class selected, the browser's own New UOM Class command runs after
                // focusing the browser. Otherwise the class is created in the database's
                // UOMClasses.
                if (AFBrowser.AFSelection is UOMClass)
                {
                    AFBrowser.Focus();
                    AFBrowser.MenuSelect(AFMenu.MenuCommand.NewUOMClass);
                }
                else
                {
                    UOMClasses parent = plugin.UomDatabase.UOMClasses;
                    AFOperations.NewUOMClass(HostForm, parent, null, null, true);
                }
                UpdateStatusSoon();

            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewUOMClass, true), null, ex);
            }
        }

        /// <summary>
        /// Void when the add new UOM event will fire
        /// </summary>
        private void btnNewUOM_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The new unit gets the selected unit, or else the selected class's canonical
                // unit. With neither, the user is told to select first.
                if (AFViewer.AFSelection is UOM)
                {
                    AFOperations.NewUOM(HostForm, plugin.UomDatabase.UOMs, null, AFViewer.AFSelection as UOM, true);
                }
                else if (AFBrowser.AFSelection is UOMClass)
                {
                    AFOperations.NewUOM(HostForm, plugin.UomDatabase.UOMs, null, (AFBrowser.AFSelection as UOMClass).CanonicalUOM, true);
                }
                else
                {
                    MessageBox.Show(HostForm, 
                        Properties.Resources.MSG_MustSelectBeforeCreate, 
                        AFMenu.GetMenuText(AFMenu.MenuCommand.NewUOM, true));
                }

                // StateImageList for the afViewerListView is built once at the beginning and not
                // rebuilt when a new UOM is added.  This is a best attempt at forcing a new 
                // StateImageList to be created to accomidate the new UOM.
                if (afViewerListView.Items.Count != uomComboBox.Items.Count &&
                    AFBrowser.AFSelection is UOMClass)
                {
                    FillUOMComboBox(AFBrowser.AFSelection as UOMClass);
                }

                afViewer.Focus();
                UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewUOM, true), null, ex);
            }
        }

        private void menuItemUOMAuditTrailEvents_Click(object sender, EventArgs e)
        {
            AFOperations.PerformCommand(HostForm, OSIsoft.AF.UI.AFMenu.MenuCommand.AuditTrailEvents, plugin.UomDatabase, null,
                "", false);
        }

        /// <summary>
        /// Void when the import event will fire
        /// </summary>
        private void btnImport_Click(object sender, System.EventArgs e)
        {
            try
            {
                AFOperations.Import(HostForm, plugin.UomDatabase, null);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.Import, true), null, ex);
            }
        }

        /// <summary>
        /// Void when the export event will fire
        /// </summary>
        private void btnExport_Click(object sender, System.EventArgs e)
        {
            try
            {
                AFOperations.Export(HostForm, plugin.UomDatabase, null);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.Export, true), null, ex);
            }
        }

        #endregion
        #region Search

        /// <summary>
        /// Set the Search box to get focus and show a tool tip
        /// </summary>
        internal void SetSearchFocus()
        {
            try
            {
                if (!plugin.HostPlugIn.StandardToolStrip.Visible)
                {
                    plugin.HostPlugIn.StandardToolStrip.Visible = true;
                }
                txtSearch.FocusAndShowTooltip();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, null, null, ex);
            }
        }

        #endregion

        #region UOM

        /// <summary>
        /// OnClick method for the UOMGroups button and menu item
        /// </summary>
        private void btnUOMGroups_Click(object sender, EventArgs e)
        {
            // Expects the browser's object to be the UOMClasses collection. UpdateStatus disables
            // the button when the server lacks UOM group support.
            AFOperations.ShowUOMGroups(this, (afBrowser.AFObject as UOMClasses).PISystem.UOMDatabase);
        }
        #endregion

        #region Security

        /// <summary>
        /// Allows for the opening of the Edit Security dialog box, gets set to true when the security button is pressed
        /// Reset to Set to false in the Application_Idle Event
        /// </summary>
        private void btnSecurity_Click(object sender, EventArgs e)
        {
            // Only sets a flag; Application_Idle opens the security dialog on its next pass.
            EditSecurity = true;
        }

        /// <summary>
        /// Allows for the checking of UOM security
        /// </summary>
        protected void EditUOMSecurity()
        {
            try
            {
                AFOperations.EditSecurity(HostForm, this.plugin.UomDatabase, ReadOnly);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.EditSecurity, true), null, ex);
            }
        }

        /// <summary>
        /// Alert the UOM Designer Form that security is to be Edited
        /// </summary>
        protected bool EditSecurity
        {
            get { return mEditSecurity; }
            set { mEditSecurity = value; }
        }

        
        #endregion

        #region Timing

        /// <summary>
        /// Contains all of the functions that need to be called at a timed simultanously
        /// </summary>
        private void Application_Idle(object sender, System.EventArgs e)
        {
            // Guard Clause
            if (this.IsDisposed)
            {
                return;
            }
            // Edit Security Guard clause
            if (EditSecurity)
            {
                // Cleared before the dialog opens, so an idle pass while it is open does not open
                // a second one.
                EditSecurity = false;
                EditUOMSecurity();
            }

            try
            {
                if (plugin != null)
                {
                    if (plugin.IsActive)
                    {
                        if (browserChanged)
                        {
                            UpdateViewer();
                        }

                        // UpdateStatus runs only when an AF operation was recorded after the last
                        // status refresh, or after UpdateStatusSoon.
                        if (AFOperations.LastOperation > statusBarUpdate)
                        {
                            UpdateStatus();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure inside a reflected call arrives wrapped, so the inner message is shown
                // on the status strip and nothing is rethrown.
                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                plugin.HostPlugIn.StatusStripText = ex.Message;
            }
        }
        #endregion

        #region Protected-Helper

        /// <summary>
        /// Set the UOM Search for the search strings
        /// </summary>
        protected AFUITextSearchOption AFUITextSearchOption
        {
            // The search control is the source; the field only caches its last value.
            get
            {
                // Store off in the registry.
                mAFTextSearchOption = GetTextSearchOption();
                return mAFTextSearchOption;
            }

            set
            {
                // Persisting to user settings happens in SaveSearchPreferences, not here.
                mAFTextSearchOption = value;
                // Store off in the registry.
                SetTextSearchOption(mAFTextSearchOption);
            }
        }

        /// <summary>
        /// Return the text search option from the textbox
        /// </summary>
        protected AFUITextSearchOption GetTextSearchOption()
        {
            return txtSearch.AFSimpleSearchInputCtrl.AFUITextSearchOption;
        }

        /// <summary>
        /// Set the search options to be used for text searches.
        /// </summary>
        protected void SetTextSearchOption(AFUITextSearchOption searchOption)
        {
            try
            {
                // IgnoreCheckChange is raised around the change and reset in finally even when the
                // change throws; failures are swallowed.
                IgnoreCheckChange = true;
                txtSearch.AFSimpleSearchInputCtrl.AFUITextSearchOption = searchOption;
            }

            catch (Exception)
            {
            }
            finally
            {
                IgnoreCheckChange = false;
            }
        }

        /// <summary>
        /// Get the Search Options when performing the search
        /// </summary>
        protected SearchOptions SearchOptions
        {
            get
            {
                // Built fresh on each call, so a search uses the current text option and maximum
                // query count and matches on names.
                return new SearchOptions(
                    AFSearchField.Name, 
                    AFUITextSearchOption, 
                    true, 
                    UserSettings.MaximumQueryCount);
            }
        }

        /// <summary>
        /// Ignore a check change
        /// </summary>
        protected bool IgnoreCheckChange
        {
            get { return mIgnoreCheckChange; }
            set { mIgnoreCheckChange = value; }
        }

        /// <summary>
        /// Get the search identifier
        /// </summary>
        protected string GetSearchID()
        {
            // An empty SearchRegistryName counts as unset. Example: unset gives
            // "SearchPreferences\UOMNavigatorPlugIn", and "X" gives "SearchPreferences\X". Because
            // of the constant fallback the result is never null or empty.
            string BaseID = null;
            if (!string.IsNullOrEmpty(SearchRegistryName))
            {
                BaseID = SearchRegistryName;
            }

            if (BaseID == null)
            {
                BaseID = ksUOMNavigatorPlugIn;
            }

            if (!string.IsNullOrEmpty(BaseID))
            {
                BaseID =
                    string.Format(CultureInfo.InvariantCulture, 
                    "{0}\\{1}",
                    ksSearchPreferences,
                    BaseID);
            }

            return BaseID;
        }

        protected const string ksAFTextSearchOption = "AFUITextSearchOption";
        protected const string ksUOMNavigatorPlugIn = "UOMNavigatorPlugIn";
        protected const string ksSearchPreferences = "SearchPreferences";

        /// <summary>
        /// Retrieve saved search preferences for this object type. Precedence:
        /// 1) mSearchRegistryName
        /// 2) The type of the collection
        /// </summary>
        protected void GetSearchPreferences()
        {
            try
            {
                // The stored integer is cast back to AFUITextSearchOption, with the control's
                // current option as the default. Failures are ignored.
                string BaseID = GetSearchID();
                if (!string.IsNullOrEmpty(BaseID))
                {
                    AFUITextSearchOption = (AFUITextSearchOption)UserSettings.GetInt(BaseID, 
                        ksAFTextSearchOption, 
                        (int)(txtSearch.AFSimpleSearchInputCtrl.AFUITextSearchOption));
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Save off search preferences.
        /// </summary>
        protected void SaveSearchPreferences()
        {
            try
            {
                // Saved as an integer under the same key GetSearchPreferences reads.
                string BaseID = GetSearchID();
                if (!string.IsNullOrEmpty(BaseID))
                {
                    UserSettings.SaveInt(BaseID, 
                        ksAFTextSearchOption, 
                        (int)(txtSearch.AFSimpleSearchInputCtrl.AFUITextSearchOption));
                }
            }
            catch (Exception)
            { }
        }

        private HybridDictionary CursorList
        {
            get
            {
                // Created on first use.
                if (mCursorList == null)
                {
                    mCursorList = new HybridDictionary();
                }
                return mCursorList;
            }
            set
            {
                mCursorList = value;
            }
        }

        delegate void SetWaitCursorDelegate(Control control, bool bShowWaitCursor);

        /// <summary>
        /// Counts nested wait requests per control in CursorList, so the wait cursor stays until
        /// every show has been matched by a hide. Example: show, show, hide leaves a count of 1 and
        /// the wait cursor; the next hide removes the entry and restores Cursors.Default. Calls
        /// from another thread are re-run on the UI thread through Invoke.
        /// </summary>
        protected virtual void SetWaitCursor(Control control, bool bShowWaitCursor)
        {
            try
            {
                if (InvokeRequired)
                {
                    SetWaitCursorDelegate myDelegate = new SetWaitCursorDelegate(SetWaitCursor);
                    Invoke(myDelegate, control, bShowWaitCursor);
                }
                else if (control != null)
                {
                    if (bShowWaitCursor)
                    {
                        control.Cursor = Cursors.WaitCursor;
                        if (CursorList.Contains(control))
                        {
                            int NumOfWaitCursors = (int)CursorList[control];
                            NumOfWaitCursors++;
                            CursorList[control] = NumOfWaitCursors;
                        }
                        else
                        {
                            CursorList[control] = 1;
                        }
                    }
                    else
                    {
                        if (CursorList.Contains(control))
                        {
                            int NumOfWaitCursors = (int)CursorList[control];
                            NumOfWaitCursors--;
                            if (NumOfWaitCursors > 0)
                            {
                                CursorList[control] = NumOfWaitCursors;
                                return;
                            }
                            else
                            {
                                CursorList.Remove(control);
                            }
                        }
                        // A hide for a control that has no entry still restores the default
                        // cursor.
                        control.Cursor = Cursors.Default;
                    }
                }
            }
            catch (Exception)
            { }
        }

        #endregion

        #region Menu
        /// <summary>
        /// Allows for the setting of maximum query size, probably should not be exposed, keeping for version 3.2.1
        /// </summary>
        private void SetMaximumQuerySize_Click(object sender, EventArgs e)
        {
            AFOperations.SetMaximumQuerySize(null);
        }
        #endregion

        /// <summary>
        /// Set the Help Topic for the user control.
        /// </summary>
        public bool ShowHelp()
        {
            try
            {
                // Returns true only after showing the search help topic while the search box has
                // focus.
                if (txtSearch.ContainsFocus)
                {
                    AFHelp.ShowHelpTopic("AF.chm", "GUID-11D1B8A4-F2A2-488E-9A8E-AF7EEAFDCC70.html");
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        #region Conversion Box Helper
        /// <summary>
        /// Takes the quantity box and extracts an unused char[] from it, then sets the value to a double
        /// Verifies that the char[] can convert to a double and returns true depending on this, if the unused char[]
        /// is empty or null, then it returns the value as -1, so that no future methods with use the bad Quantity.
        /// </summary>
        /// <param name="Value">the quantity box converted into a double if numeric exists, else GARBAGE</param>
        /// <param name="UOMdesigination">the unused char[] from the textbox</param>
        /// <returns>true or false depending on if the quantity textbox has a valid double in it or not</returns>
        private bool ParseTextOfQuantityBox(out double Value, out string UOMdesigination)
        {
            // The text is split at its first space. The part before it is parsed as the number in
            // the current culture, and the rest, trimmed, is the unit text. Example: "  12.5  kg "
            // gives Value 12.5 and "kg"; "12.5" gives 12.5 and a null unit text; "abc kg" returns
            // false with "kg". Blank text returns false with Value -1, and any other failed parse
            // leaves Value at 0, as double.TryParse does.
            string textBoxQuantity = quantityBox.Text.Trim();
            UOMdesigination = null;
            if (String.IsNullOrEmpty(textBoxQuantity))
            {
                Value = -1;
                return false;
            }
            else
            {
                int space = textBoxQuantity.IndexOf(' ');
                if (space == -1)
                {
                    return double.TryParse(textBoxQuantity, out Value);
                }
                else
                {
                    string quantity = textBoxQuantity.Substring(0, space);
                    UOMdesigination = textBoxQuantity.Substring(space).Trim();
                    return double.TryParse(quantity, out Value);
                }

            }
        }

        /// <summary>
        /// Takes the Quantity box and converts it to a double if possible, else, returns -1
        /// </summary>
        /// <param name="Value">A double to be returned if the quantity box contains a valid double</param>
        /// <returns>a boolean depending on whether or not the quantity box can be converted or not </returns>

        private bool ParseTextOfQuantityBox(out double Value)
        {
            string UnusedString;
            return ParseTextOfQuantityBox(out Value, out UnusedString);

        }

        /// <summary>
        /// Takes the textbox and extracts the unused char[]
        /// </summary>
        /// <param name="UOMdesigination">the unused char[] from the quantity textbox </param>
        /// <returns>true or false depending on whether or not the quantity box text can be converted into a char[] or not</returns>
        private bool ParseTextOfQuantityBox(out string UOMdesigination)
        {
            double value;
            return ParseTextOfQuantityBox(out value, out UOMdesigination);
        }

        /// <summary>
        /// Validation method that determines whether or not the quantity box is numeric
        /// </summary>
        /// <returns>boolean depending on whether or not the quantity box has a valid number</returns>
        private bool QuantityCheck()
        {
            // True only when the number part parses; the unit text is ignored.
            double Value;
            string unused;
            return ParseTextOfQuantityBox(out Value, out unused);
        }

        /// <summary>
        /// Whenever the user changes the UOM value in the combobox, the quantity text box must be updated 
        /// to reflect the user 
        /// </summary>
        private void uomComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Guard Clause
            if (QuantityCheck())
                errorProvider1.Clear();

            string value;
            double result;
            // Only with a parsable number: the list is refilled for the new source unit, and unit
            // text in the box is replaced by the selected unit. Example: "5.0 kg" with g selected
            // becomes "5 g", because the number is rewritten with double.ToString; "5" alone is
            // left as typed.
            if (ParseTextOfQuantityBox(out result, out value))
            {
                UOMClass parentClass = AFBrowser.AFSelection as UOMClass;

                FillConversionListView(parentClass, false);

                if (!String.IsNullOrEmpty(value))
                {
                    string UOM;
                    if (abbreviationBox.Checked)
                    {
                        UOM = GetUOMFromComboBox().Abbreviation;
                    }
                    else
                    {
                        UOM = GetUOMFromComboBox().Name;
                    }
                    // Writing Text raises quantityBox_TextChanged, which restarts the delayed
                    // match of the unit text.
                    quantityBox.Text = result.ToString() + " " + UOM;
                }
            }
        }

        /// <summary>
        /// Makes sure that when the quantity text box loses focus it is updated.
        /// </summary>
        private void quantityBox_LostFocus(object sender, EventArgs e)
        {
            // Skipped while _errorShown is set, so leaving the box keeps the invalid-quantity row.
            if (uomComboBox.Items.Count > 0 && !_errorShown)
                FillConversionListView(AFBrowser.AFSelection as UOMClass, false);
        }

        /// <summary>
        /// Updates all parts of the form when the quantity box's text is updated.  
        /// </summary>
        private void quantityBox_TextChanged(object sender, EventArgs e)
        {
            // Checks run in order: no units to convert, unparsable non-empty text, no unit text to
            // match, and otherwise the delayed unit match.
            string previousTextBoxValue = quantityBox.Text;
            string containedText;
            bool valueParsed = ParseTextOfQuantityBox(out containedText);

            UOMClass parentClass = AFBrowser.AFSelection as UOMClass;

            if (uomComboBox.Items.Count == 0)
            {
                errorProvider1.SetError(quantityBox, Properties.Resources.ERR_NoUOM);
                // Negative padding draws the icon inside the box's right edge: icon width plus
                // border width (Bounds width minus client width). Example: icon 16, bounds 200,
                // client 196 gives padding -20.
                int distanceToMoveIcon = errorProvider1.Icon.Width + quantityBox.Bounds.Width - quantityBox.ClientRectangle.Width;
                errorProvider1.SetIconPadding(quantityBox, 0 - distanceToMoveIcon);
            }
            else if ((!valueParsed) && !String.IsNullOrEmpty(previousTextBoxValue))
            {
                errorProvider1.SetError(quantityBox, Properties.Resources.ERR_InvalidQuanity);
                int distanceToMoveIcon = errorProvider1.Icon.Width + quantityBox.Bounds.Width - quantityBox.ClientRectangle.Width;
                errorProvider1.SetIconPadding(quantityBox, 0 - distanceToMoveIcon);
            }
            else if (containedText == null)
            {
                errorProvider1.Clear();
            }
            else
            {
                InitializeDelayedTextChangeTimer();
            }

            // Runs after every branch with showError set, so an unparsable quantity shows its
            // error row at once.
            FillConversionListView(parentClass, true);
        }

        /// <summary>
        /// This method takes what the Quantity Box is at and what the class we currently have and
        /// first checks if it has any text in the quantity box.  if it does not then the UOM dropdown is filled with
        /// all the UOMs in the database and fills the conversion list view with all the UOMs.  If the text in the quantity box is not null then
        /// the method will find a UOM based on the text, if a UOM cannot be found based on the text then it will set an error below the quantity
        /// box.  If the UOM is found in the database then the UOM grid will be highlighted with the UOM and the conversion list view will be filled
        /// with all of the UOMs in the class and the associated conversion with the value in the quantity box.  Note: in this case - when UOM is
        /// found - if an abbreviation is found the conversions will be done based on the abbreviation - NOT the full name.
        /// </summary>
        private void UpdateBasedOnTextBoxEntry()
        {
            // Without a class in the browser, the class comes from the selected combo unit; it is
            // null when the combo box is empty.
            UOMClass parentClass = AFBrowser.AFSelection as UOMClass;
            if (parentClass == null)
            {
                parentClass = GetUOMFromComboBox()?.Class;
            }

            string containedText;
            ParseTextOfQuantityBox(out containedText);
            UOM uomFromTextBox = ReturnUOMFromUOMClassBasedOnString(parentClass, containedText);

            if (uomFromTextBox != null)
            {
                // With abbreviations shown the combo items are strings, so the abbreviation is
                // selected rather than the UOM.
                if (abbreviationBox.Checked)
                {
                    uomComboBox.SelectedItem = uomFromTextBox.Abbreviation;
                }
                else
                {
                    uomComboBox.SelectedItem = uomFromTextBox;
                }
                errorProvider1.Clear();
            }
            else
            {
                // Unit text that matches no name or abbreviation in the class sets the invalid-UOM
                // error, using the same icon padding as quantityBox_TextChanged.
                errorProvider1.SetError(quantityBox, Properties.Resources.ERR_InvalidUOM);
                int distanceToMoveIcon = errorProvider1.Icon.Width + quantityBox.Bounds.Width - quantityBox.ClientRectangle.Width;
                errorProvider1.SetIconPadding(quantityBox, 0 - distanceToMoveIcon);
            }

        }


        /// <summary>
        /// Method to initialize and set the Delayed Text change timer.  If a new instance of the timer is needed a new...
        /// This is necessary as a scenario where the user could change the value of the quantity box without a delay to update the
        /// UOM box, then the event would fire too early to re-enable the UOM box.  If a new timer is required, it first checks to see if the
        /// current time is disabled or not, if it is not it will disable it prior to creating a new timer and starting it
        /// </summary>
        private void InitializeDelayedTextChangeTimer()
        {
            // Each change stops and restarts the timer, so the tick comes mDelayTime (500 ms)
            // after the last change, not the first. A new timer is created only when none exists
            // or the interval differs. mDelayTime is not changed in this form, so one timer is
            // reused.
            if (mDelayedTextChangedTimer != null) mDelayedTextChangedTimer.Stop();
            if (mDelayedTextChangedTimer == null || mDelayedTextChangedTimer.Interval != mDelayTime)
            {
                mDelayedTextChangedTimer = new Timer();
                mDelayedTextChangedTimer.Tick += new EventHandler(HandleDelayedTextChangedTimerTick);
                mDelayedTextChangedTimer.Interval = mDelayTime;
            }
            mDelayedTextChangedTimer.Start();

        }

        /// <summary>
        /// This method is the implementation of the delayed text timer that occurs, it handles the event when the 
        /// timer is tick.  This is when the quantity box is done being updated and will go update the UOM box based on
        /// the text the user information entered, this is to make sure the event does not fire before the quantity box
        /// is changed.
        /// </summary>
        /// <param name="sender">Timer</param>
        /// <param name="e">Event when timer is tick</param>
        private void HandleDelayedTextChangedTimerTick(object sender, EventArgs e)
        {
            (sender as Timer).Stop();
            // The timer is stopped first so one burst of typing gives one match.
            // quantityBox_KeyDown calls this directly on Enter.
            UpdateBasedOnTextBoxEntry();
        }

        /// <summary>
        /// This method searches through the UOMClass of text and searches for a UOM based on if
        /// the text given is in the Abbreviation or the Name, if a UOM is found that contains the 
        /// given text in the Class it will return the UOM.
        /// </summary>
        /// <param name="Class">The UOMClass we are going to search for in</param>
        /// <param name="TextToFind">The text we are going to find the UOM on</param>
        /// <returns>UOM if found, null if not found.</returns>
        private UOM ReturnUOMFromUOMClassBasedOnString(UOMClass Class, string TextToFind)
        {
            // A null class gives null. Each unit's name is tried before its abbreviation, ignoring
            // case in the current culture, and the first match in class order wins.
            if (Class == null)
            {
                return null;
            }
            foreach (UOM uomToCheck in Class.UOMs)
            {
                if (String.Compare(TextToFind, uomToCheck.Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return uomToCheck;
                }
                if (String.Compare(TextToFind, uomToCheck.Abbreviation, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return uomToCheck;
                }
            }
            return null;
        }
        #endregion

        #region Conversion UI Helpers- FillComboBox/QueryListViewUpdate/Resize
        /// <summary>
        /// When the combo box is called on to be filled, if the combo box is filled based
        /// off the class, it will query itself to see if there is a need to update.  If
        /// there is no reason for an update, the combo box will not be updated, if an update
        /// is required, this method will go and update the combo box.
        /// </summary>
        /// <param name="uomclass"></param>
        /// <returns></returns>
        /// 

        private void FillUOMComboBox(UOMClass uomclass, bool force = false, bool annotationChange = false)
        {
            // With no class, the class of the current combo unit is used. An empty combo box has
            // nothing to refill.
            if (uomclass == null)
            {
                if (uomComboBox.Items == null || uomComboBox.Items.Count == 0)
                {
                    return;
                }
                uomclass = GetUOMFromComboBox().Class;
            }
            // Refilled only when forced or when the items differ from the class's units.
            if (force || DetermineIfComboBoxItemsNeedsUpdating(uomComboBox.Items, uomclass.UOMs))
            {
                UOM tempUOM = null;
                if (annotationChange)
                {
                    // Read before Items.Clear, which drops the current selection.
                    tempUOM = GetUOMFromComboBox();
                }
                uomComboBox.Items.Clear();
                UOMLookup.Clear();
                foreach (UOM uomToAdd in uomclass.UOMs)
                {
                    // With abbreviations shown, items are strings and UOMLookup maps each back to
                    // its UOM; otherwise the UOM objects themselves are the items.
                    // HybridDictionary.Add throws when an abbreviation repeats within the class.
                    if (abbreviationBox.Checked)
                    {
                        uomComboBox.Items.Add(uomToAdd.Abbreviation);
                        UOMLookup.Add(uomToAdd.Abbreviation, uomToAdd);
                    }
                    else
                    {
                        uomComboBox.Items.Add(uomToAdd);
                    }
                }
                // After a refill the selection is the previous unit on an abbreviation toggle,
                // else the unit selected in the viewer, else the class's canonical unit.
                if (annotationChange)
                {
                    if (abbreviationBox.Checked)
                    {
                        uomComboBox.AFSelection = tempUOM.Abbreviation;
                    }
                    else
                    {
                        uomComboBox.AFSelection = tempUOM;
                    }
                }
                else if (AFViewer.AFSelection != null)
                {
                    UOM afSelectedUOM = AFViewer.AFSelection as UOM;
                    if (afSelectedUOM != null)
                    {
                        if (abbreviationBox.Checked)
                        {
                            uomComboBox.AFSelection = afSelectedUOM.Abbreviation;
                        }
                        else
                        {
                            uomComboBox.AFSelection = afSelectedUOM;
                        }
                    }
                    else if (uomComboBox.Items.Contains(tempUOM))
                    {
                        uomComboBox.AFSelection = tempUOM;
                    }
                }
                else
                {
                    UOM uomClassCanonicalUOM = uomclass.CanonicalUOM;
                    if (abbreviationBox.Checked)
                    {
                        uomComboBox.AFSelection = uomClassCanonicalUOM.Abbreviation;
                    }
                    else
                    {
                        uomComboBox.AFSelection = uomClassCanonicalUOM;
                    }
                }
            }

        }

        /// <summary>
        /// Returns true or false if the current comboBox needs an update, it does so by first verifying that the count
        /// in the contained in the comboBox is the same as the count contained in uomClass.  If an update is required
        /// (the list being compared does not have the same items, or does not have the same number of elements, it will
        /// return true.
        /// </summary>
        /// <param name="objectCollection"> A predefined objectCollection that is this comboBox.Items</param>
        /// <param name="uomClass">The UOM class that contains UOMs that need to be compared to the ones in the comboBox</param>
        /// <returns></returns>
        private bool DetermineIfComboBoxItemsNeedsUpdating(ComboBox.ObjectCollection objectCollection, UOMs uOMs)
        {
            // True when counts differ, when a unit (or its abbreviation, if shown) is missing, or
            // when the current selection is no longer among the items. Toggling abbreviations
            // changes the item kind, so every unit then counts as missing.
            if (objectCollection.Count != uOMs.Count)
            {
                return true;
            }
            foreach (UOM uomToCheck in uOMs)
            {
                if (abbreviationBox.Checked)
                {
                    if (!objectCollection.Contains(uomToCheck.Abbreviation))
                        return true;
                }
                else
                {
                    if (!objectCollection.Contains(uomToCheck))
                        return true;
                }
            }

            if (!objectCollection.Contains(uomComboBox.AFSelection))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// When the Panel is Resized, it resizes the conversion listView
        /// </summary>
        private void uomConversionPanel_SizeChanged(object sender, EventArgs e)
        {
            // -2 sizes the column once when set, so it is reapplied to keep the value column
            // filling the width.
            conversionListView.Columns[VALUE_COLUMN_INT].Width = -2;
        }

        /// <summary>
        /// The contains the conversions for the value in the quantity box for all UOMs in the class.
        /// </summary>
        private void SetAFViewerListView()
        {
            // Reaches into AFViewControl's children by the names "afListPage", "splitContainer"
            // and "listView". If any of them is absent, the cast or member access throws during
            // construction.
            AFSplitContainer splitContainer = (AFSplitContainer)((afViewer.Controls["afListPage"] as AFListPage).Controls["splitContainer"]);
            afViewerListView = (AFListView)(splitContainer.Panel2.Controls["listView"]);

            // Invalidated fires on every repaint request of the viewer list, which is how the
            // calculator follows changes in the viewer.
            afViewerListView.Invalidated += afViewerListView_Invalidated;

            conversionListView.ContextMenuStrip = contextMenuStrip1;
        }

        /// <summary>
        /// Every time the afViewer gets invalidated, this method is called.  If there is not a UOM class
        /// selected in the Brawser.AFSelection or a UOM is not selected in the afViewer.AFSelection, then the
        /// conversion list view is cleared and set to the total maximum number of UOMs.
        /// </summary>
        private void afViewerListView_Invalidated(object sender, InvalidateEventArgs e)
        {
            try
            {
                // An empty root or an empty viewer clears the calculator. A class or a selected
                // unit refills it, and the update checks skip rebuilds when nothing changed.
                if (AFBrowser.AFSelection is AFNamedCollection<UOMClass> && afViewerListView.Items.Count == 0)
                {
                    uomComboBox.Items.Clear();
                    conversionListView.Items.Clear();
                }
                else if (AFBrowser.AFSelection is UOMClass || AFViewer.AFSelection is UOM)
                {   
                    FillConversionListView(AFBrowser.AFSelection as UOMClass, _errorShown);
                }
                else if (AFBrowser.AFSelection == null && afViewerListView.Items.Count == 0)
                {
                    uomComboBox.Items.Clear();
                    conversionListView.Items.Clear();
                    _errorShown = false;
                }
            }
            catch (System.NullReferenceException)
            { }
        }
        /// <summary>
        /// Have an indication of which method of showing Conversions is being using in FillConversionListView
        /// </summary>
        private bool UseAFViewer
        {
            get
            {
                // False at the root (no selection, or the class collection), where rows come
                // straight from the class. True otherwise, where rows follow the viewer list.
                if (AFBrowser.AFSelection == null || AFBrowser.AFSelection is AFNamedCollection<UOMClass>)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Fills the conversion listview, and depending on certain situations (ie. bad value input), fills
        /// the listview differently.  It uses the UOM Class passed (if it is defined) or the UOM Class
        /// in the uomComboBox.AFSelectio (takes whatever is selected first and uses that). If the class does not need
        /// to be updated, no update is done to it.
        /// </summary>
        /// <param name="uomClass">the current UOM class</param>
        /// <param name="showError">if to show the error in the listview</param>
        private void FillConversionListView(UOMClass uomClass, bool showError, bool force = false)
        {
            // Any call made while a fill is running returns at once. An empty combo box leaves no
            // source unit to convert from.
            if (_fillingInProgress || uomComboBox.Items.Count == 0)
            {
                return;
            }

            _fillingInProgress = true;
            try
            {
                ListViewItem listViewItem;
                UOM selectedUOM = GetUOMFromComboBox();
                UOM uomInAFViewer;
                double resultOfUOM;
                bool noError;
                double conversionResult;
                noError = ParseTextOfQuantityBox(out conversionResult);
              
                // At the root, rows come from the class's own units. Otherwise they mirror the
                // rows of the afViewer list, in its order and with its icons.
                if (!UseAFViewer)
                {
                    // With no class passed, the class of the selected combo unit is used.
                    if (uomClass == null)
                    {
                        uomClass = selectedUOM.Class;
                    }
                    if (force || DetermineIfListViewNeedsUpdating(conversionListView.Items, uomClass.UOMs, abbreviationBox.Checked))
                    {
                        conversionListView.BeginUpdate();
                        conversionListView.Items.Clear();
                        conversionListView.SmallImageList = afViewerListView.SmallImageList;

                        foreach (UOM uomToAdd in uomClass.UOMs)
                        {
                            // this is so we are not trying to convert a bad quantity number
                            if (noError)
                            {
                                if (!abbreviationBox.Checked)
                                {
                                    listViewItem = conversionListView.Items.Add(uomToAdd.Name);
                                }
                                else
                                {
                                    listViewItem = conversionListView.Items.Add(uomToAdd.Abbreviation);
                                }
                                // Each row converts the typed number, taken as a quantity in the
                                // combo box unit, into that row's unit. Example: 1 with km
                                // selected gives 1000 in the m row.
                                resultOfUOM = uomToAdd.Convert(conversionResult, selectedUOM);
                                listViewItem.SubItems.Add(Convert.ToString(resultOfUOM));
                                // _errorShown records whether the last fill showed the error, and
                                // callers pass it back in as showError.
                                _errorShown = false;
                            }
                            else
                            {
                                if (!abbreviationBox.Checked)
                                {
                                    listViewItem = conversionListView.Items.Add(uomToAdd.Name);
                                }
                                else
                                {
                                    listViewItem = conversionListView.Items.Add(uomToAdd.Abbreviation);
                                }
                                // Only the first row carries the red invalid-quantity text,
                                // because showError is cleared after it. The remaining rows get an
                                // empty value.
                                if (showError)
                                {
                                    listViewItem.UseItemStyleForSubItems = false;
                                    listViewItem.SubItems.Add(Properties.Resources.ERR_InvalidQuanity).ForeColor = Color.Red;
                                    showError = false;
                                    _errorShown = true;
                                }
                                else
                                {
                                    listViewItem.SubItems.Add(String.Empty);
                                }
                            }

                            listViewItem.ImageKey = AFImageList.GetStateImageKey(conversionListView.SmallImageList, uomToAdd);
                        }
                    }
                }
                else if (force || DetermineIfListViewNeedsUpdating(conversionListView.Items, afViewerListView.Items, uomClass))
                {
                    conversionListView.BeginUpdate();
                    conversionListView.Items.Clear();
                    conversionListView.SmallImageList = afViewerListView.SmallImageList;

                    foreach (ListViewItem afLvItem in afViewerListView.Items)
                    {
                        // Viewer rows are matched to database units by their displayed text.
                        uomInAFViewer = uomClass.Database.UOMs[afLvItem.Text];
                        if (noError)
                        {
                            if (!abbreviationBox.Checked)
                            {
                                listViewItem = conversionListView.Items.Add(uomInAFViewer.Name);
                            }
                            else
                            {
                                listViewItem = conversionListView.Items.Add(uomInAFViewer.Abbreviation);
                            }
                            resultOfUOM = uomInAFViewer.Convert(conversionResult, selectedUOM);
                            listViewItem.SubItems.Add(Convert.ToString(resultOfUOM));
                            _errorShown = false;
                        }
                        else
                        {
                            if (!abbreviationBox.Checked)
                            {
                                listViewItem = conversionListView.Items.Add(uomInAFViewer.Name);
                            }
                            else
                            {
                                listViewItem = conversionListView.Items.Add(uomInAFViewer.Abbreviation);
                            }
                            if (showError)
                            {
                                listViewItem.UseItemStyleForSubItems = false;
                                listViewItem.SubItems.Add(Properties.Resources.ERR_InvalidQuanity).ForeColor = Color.Red;
                                showError = false;
                                _errorShown = true;
                            }
                            else
                            {
                                listViewItem.SubItems.Add(String.Empty);
                            }
                        }
                        listViewItem.ImageKey = afLvItem.ImageKey;
                    }
                }
            }
            catch (System.NullReferenceException)
            { }
            catch (System.InvalidOperationException)
            {
                // The situation in which this is possible is: 
                // If there are no items in the UOMs Pane (afViewer) - we can skip this entire process and clear everything
                // and not provide any users any help, however this could be useful so we grab and fill the UOM List box..

                uomClass = (AFViewer.AFSelection as UOM)?.Class;
                FillUOMComboBox(uomClass);
                FillConversionListView(uomClass, _errorShown);
            }
            finally
            {
                // EndUpdate runs here so the list repaints even when a conversion throws.
                conversionListView.EndUpdate();
                _fillingInProgress = false;
                // With nothing selected in either pane, the calculator is emptied whatever the
                // fill produced.
                if (AFBrowser.AFSelection == null && AFViewer.AFSelection == null)
                {
                    uomComboBox.Items.Clear();
                    conversionListView.Items.Clear();
                    _errorShown = false;
                }
            }
        }

        /// <summary>
        /// A method that safely returns a UOM from the UOM combo box
        /// </summary>
        /// <returns></returns>
        private UOM GetUOMFromComboBox()
        {
            // Null on an empty combo box or with no selection. String items resolve through
            // UOMLookup, whose indexer gives null for an unknown key.
            if (uomComboBox.Items == null || uomComboBox.Items.Count == 0)
            {
                return null;
            }
            if (uomComboBox.AFSelection is UOM)
            {
                return uomComboBox.AFSelection as UOM;
            }
            else
            {
                string uomName = uomComboBox.AFSelection as string;
                if (string.IsNullOrEmpty(uomName))
                {
                    return null;
                }
                return UOMLookup[uomName] as UOM;
            }
        }

        /// <summary>
        /// Returns true or false if the current viewer needs an update, it does so by first verifying that the count
        /// in the contained in the listview is the same as the count contained in the uomClass's uomCollection.
        /// An update is required (the list does not have the same items, or does not have the same number of elements, it will
        /// return true.
        /// </summary>
        /// <param name="objectCollection"> A predefined objectCollection that is this listView.Items</param>
        /// <param name="uomClass">The UOM class that contains UOMs that need to be compared to the ones in the viewer</param>
        /// <returns></returns>
        private bool DetermineIfListViewNeedsUpdating(ListView.ListViewItemCollection objectCollection, UOMs uOMs, bool abbreviate)
        {
            // Asks for a rebuild when the row count differs from the unit count, when a unit has
            // no row keyed by its name or abbreviation, or when the first unit's converted value
            // differs from its shown text. Only one value is compared because every row derives
            // from the same typed quantity and source unit.
            double result, quantity;
            bool valueCompared = false;
            if (objectCollection.Count != uOMs.Count)
            {
                return true;
            }
            // This is necessary since the quantity the user can enter can create situations where the dialog shows a value where 
            // no items should be, such as a currently bad quantity.

            ParseTextOfQuantityBox(out quantity);
            foreach (UOM uomToCheck in uOMs)
            {
                if (abbreviate)
                {
                    if (!objectCollection.ContainsKey(uomToCheck.Abbreviation.ToString()))
                        return true;
                    else if (!valueCompared)
                    {
                        result = uomToCheck.Convert(quantity, GetUOMFromComboBox());
                        if (objectCollection[uomToCheck.Abbreviation.ToString()].SubItems[1].ToString() != result.ToString())
                            return true;
                        else
                            valueCompared = true;
                    }
                }
                else
                {
                    if (!objectCollection.ContainsKey(uomToCheck.ToString()))
                        return true;
                    else if (!valueCompared)
                    {
                        result = uomToCheck.Convert(quantity, GetUOMFromComboBox());
                        if (objectCollection[uomToCheck.ToString()].SubItems[1].ToString() != result.ToString())
                            return true;
                        valueCompared = true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true or false if the current viewer needs an update, it does so by first verifying that the count
        /// in the contained in the listview is the same as the count contained in the newList.
        /// An update is required (the list does not have the same items, or does not have the same number of elements, it will
        /// return true.
        /// </summary>
        /// <param name="objectCollection"> A predefined objectCollection that is this listView.Items</param>
        /// <param name="uomClass">The UOM class that contains UOMs that need to be compared to the ones in the viewer</param>
        /// <returns></returns>
        private bool DetermineIfListViewNeedsUpdating(ListView.ListViewItemCollection exsitingList,
            ListView.ListViewItemCollection newList,
            UOMClass uomClass)
        {
            // Determine if they are the same as before-  Then determine if the comparisons are the same.
            string foundUOM;
            double conversionValue;
            // An empty viewer list always asks for a rebuild. Otherwise the counts, one sample
            // unit's row and its converted value are compared.
            if (afViewerListView != null && newList.Count > 0)
            {
                if (exsitingList.Count != newList.Count)
                    return true;
                // This is necessary in the scenario in which there is a UOM that is in the database, but is hidden
                // in the AFViewer will FireInvalidate, but because it is hidden, the first element in newList could
                // be a UOM that is hidden in the afViewer and therefore has a null value.
                int position = 0;
                // This first conditional- I should only need to check the first UOM in the list, however, Hidden UOMs could possibly
                // exist at the very top of the list and want to accomidate that.
                string newItem = uomClass.Database.UOMs[newList[position].Text].ToString();
                string newAbb = uomClass.Database.UOMs[newList[position].Text].Abbreviation;
                while (((position + 1) < newList.Count) &&
                    (String.Compare(newItem, newAbb, StringComparison.CurrentCultureIgnoreCase)) == 0)
                {
                    newItem = uomClass.Database.UOMs[newList[position].Text].ToString();
                    newAbb = uomClass.Database.UOMs[newList[position].Text].Abbreviation;
                    position++;
                }
                double.TryParse(quantityBox.Text, out conversionValue);
                conversionValue = uomClass.Database.UOMs[newList[position].Text].Convert(conversionValue, GetUOMFromComboBox());
                if (!abbreviationBox.Checked)
                    foundUOM = newItem;
                else
                    foundUOM = newAbb;
            }
            else
            {
                return true;
            }
            if (!exsitingList.ContainsKey(foundUOM))
                return true;
            if (exsitingList[foundUOM].SubItems[1].ToString() != conversionValue.ToString())
                return true;

            foreach (ListViewItem newItem in newList)
            {
                if (exsitingList.Contains(newItem))
                    return true;
            }
            return false;

        }

        /// <summary>
        /// Resize the conversionListView
        /// </summary>
        private void conversionListView_ColumnWidthChanged(object sender, System.Windows.Forms.ColumnWidthChangedEventArgs e)
        {
            // Every change is saved, including ones made by code.
            UserSettings.SaveInt( CONVERSION_L_V_REG_KEY, UOM_COLUMN_STRING, conversionListView.Columns[UOM_COLUMN].Width);

            // Setting the value column's width raises this event again, and the flag stops that
            // nested call.
            if (_uomColumnWidthSet)
                return;
            _uomColumnWidthSet = true;

            // Example: a list 300 wide with the UOM column at 200 leaves 100, and a value column
            // wider than that is set back to fill.
            int widthRemaining = conversionListView.Width - conversionListView.Columns[UOM_COLUMN].Width;
            if (conversionListView.Columns[VALUE_COLUMN_INT] != null && conversionListView.Columns[VALUE_COLUMN_INT].Width > widthRemaining)
            {
                conversionListView.Columns[VALUE_COLUMN_INT].Width = -2;
            }

            _uomColumnWidthSet = false;
        }
        #endregion

        #region ConversionListView Copy
        /// <summary>
        /// This method tests to see if right clicking on the conversionListView is allowed, with respect to if any
        /// items are selected or not.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // No menu opens without a selection.
            if (conversionListView.SelectedItems.Count == 0)
                e.Cancel = true;
        }

        /// <summary>
        /// This method handles the context menu's Event on Copy click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Copy puts each value on its own line with a trailing space and skips the UOM column.
            // Example: rows (m, 1000) and (cm, 100000) give "1000 " and "100000 " on two lines.
            StringBuilder selectedItemCopyString = new StringBuilder();
            for (int i = 0; i < conversionListView.SelectedItems.Count; i++)
            {
                for (int j = VALUE_COLUMN_INT; j < conversionListView.SelectedItems[i].SubItems.Count; j++)
                {
                    selectedItemCopyString.AppendLine(conversionListView.SelectedItems[i].SubItems[j].Text + " ");
                }

            }

            // Clipboard.SetText throws on an empty string. Every row has a value cell, so a
            // selected row always yields text.
            Clipboard.SetText(selectedItemCopyString.ToString(), TextDataFormat.Text);
        }

        /// <summary>
        /// Method that handles the CopyRow context menu's click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void copyRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Copy Row joins all columns of a row with spaces, one line per row, as in "m 1000 ".
            StringBuilder selectedItemCopyString = new StringBuilder();
            for (int i = 0; i < conversionListView.SelectedItems.Count; i++)
            {
                for (int j = UOM_COLUMN; j < conversionListView.SelectedItems[i].SubItems.Count; j++)
                {
                    selectedItemCopyString.Append(conversionListView.SelectedItems[i].SubItems[j].Text + " ");
                }
                selectedItemCopyString.AppendLine();

            }

            Clipboard.SetText(selectedItemCopyString.ToString(), TextDataFormat.Text);
        }


        /// <summary>
        /// Copies the values of the selected conversions to the clipboard when Ctrl+C is pressed
        /// </summary>

        private void conversionListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (conversionListView.SelectedItems.Count < 1)
            { return; }
            // Produces the same text as the Copy menu item.
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.C)
            {
                StringBuilder selectedItemCopyString = new StringBuilder();
                for (int i = 0; i < conversionListView.SelectedItems.Count; i++)
                {
                    for (int j = VALUE_COLUMN_INT; j < conversionListView.SelectedItems[i].SubItems.Count; j++)
                    {
                        selectedItemCopyString.AppendLine(conversionListView.SelectedItems[i].SubItems[j].Text + " ");
                    }
                }
                Clipboard.SetText(selectedItemCopyString.ToString(), TextDataFormat.Text);
            }
        }

        #endregion
        /// <summary>
        /// Sets a control to be DoubleBuffered for flicker controls
        /// </summary>
        private static void SetDoubleBuffered(Control control)
        {

            // DoubleBuffered is protected on Control, so it can only be set through reflection.
            typeof(Control).InvokeMember("DoubleBuffered",
                BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, control, new object[] { true });
        }

        

        /// <summary>
        /// when the user changes the check box state you need to update the conversionListView as an abbreviation can be used or not, this method handles that
        /// </summary>
        private void abbreviationBox_CheckedChanged(object sender, EventArgs e)
        {
            // Guard Clauses
            if (QuantityCheck() && uomComboBox.Items.Count > 0)
                errorProvider1.Clear();

            // The list is refilled before the combo box is rebuilt. GetUOMFromComboBox reads
            // either item kind, so the old items still give the source unit.
            FillConversionListView(AFBrowser.AFSelection as UOMClass, _errorShown);
            // annotationChange keeps the selected unit across the switch between names and
            // abbreviations.
            FillUOMComboBox(AFBrowser.AFSelection as UOMClass, false, true);
        }

        /// <summary>
        /// set the column width to always be -2 for all resizing of the uomconversionpanel
        /// </summary>
        private void uomConversionPanel_VisibleChanged(object sender, EventArgs e)
        {
            conversionListView.Columns[VALUE_COLUMN_INT].Width = -2;
        }


        private void quantityBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the pending unit match at once instead of waiting out the delay. Before
            // the first unit text there is no timer, so Enter does nothing here.
            if (e.KeyCode == Keys.Return && mDelayedTextChangedTimer != null)
            {
                HandleDelayedTextChangedTimerTick(mDelayedTextChangedTimer, new EventArgs());
            }
        }

        #region Fields

        protected AFUITextSearchOption mAFTextSearchOption = AFUITextSearchOption.StartsWith;
        /// <summary>
        /// Time of the last status refresh, compared against AFOperations.LastOperation.
        /// </summary>
        private DateTime statusBarUpdate = DateTime.MinValue;
        protected bool mEditSecurity;
        protected string mSearchRegistryName;
        /// <summary>
        /// Maps abbreviation strings in the combo box to their UOMs and is rebuilt with every combo
        /// refill.
        /// </summary>
        HybridDictionary UOMLookup = new HybridDictionary();

        AFListView afViewerListView;
        private const string CONVERSION_L_V_REG_KEY = "AFPlugInUOM.ConversionListView";
        private const string UOM_COLUMN_STRING = "UOMColumn";
        /// <summary>
        /// Column indexes follow the order colUOM, colValue in InitializeComponent.
        /// </summary>
        private const int VALUE_COLUMN_INT = 1;
        private const int UOM_COLUMN = 0;
        const int COPY = 0;
        const int COPY_ROW = 1;
        private const char QUANTITYSCRUBBERBYSPACE = ' ';

        private Timer mDelayedTextChangedTimer;
        /// <summary>
        /// Milliseconds between the last edit of the quantity box and matching its unit text.
        /// </summary>
        private int mDelayTime = 500;
        /// <summary>
        /// True while the invalid-quantity text is shown in the list.
        /// </summary>
        private bool _errorShown;
        private bool _uomColumnWidthSet;
        private bool _fillingInProgress;
        private HybridDictionary mCursorList;
        private bool mIgnoreCheckChange;

        #endregion Fields

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnNewUOMClass;
        private System.Windows.Forms.ToolStripButton btnNewUOM;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private OSIsoft.AF.UI.AFViewControl afBrowser;
        private OSIsoft.AF.UI.AFViewControl afViewer;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuItemImport;
        private System.Windows.Forms.ToolStripMenuItem menuItemExport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private OSIsoft.AF.UI.AFToolStripTextBox txtSearch;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewUOMClass;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewUOM;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorOptions;
        private System.Windows.Forms.ToolStripButton btnSecurity;
        private System.Windows.Forms.ToolStripMenuItem menuItemSecurity;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private OSIsoft.AF.UI.AFTextBoxCtrl quantityBox;
        private OSIsoft.AF.UI.AFComboBox uomComboBox;
        private OSIsoft.AF.UI.AFLabel uomBoxLabel;
        private OSIsoft.AF.UI.AFLabel quantityBoxLabel;
        private System.Windows.Forms.Panel uomConversionPanel;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.ColumnHeader colValue;
        private System.Windows.Forms.ColumnHeader colUOM;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.CheckBox abbreviationBox;
        private System.Windows.Forms.ToolStripMenuItem copyRowToolStripMenuItem;
        private OSIsoft.AF.UI.AFLabel labelConversionCalculator;
        private OSIsoft.AF.UI.AFListView conversionListView;
        private System.Windows.Forms.ToolStripButton btnUOMGroups;
        private System.Windows.Forms.ToolStripMenuItem menuItemUOMGroups;
        private System.Windows.Forms.ToolStripMenuItem menuItemUOMAuditTrailEvents;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UOMDesignerForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnNewUOMClass = new System.Windows.Forms.ToolStripButton();
            this.btnNewUOM = new System.Windows.Forms.ToolStripButton();
            this.btnUOMGroups = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.txtSearch = new OSIsoft.AF.UI.AFToolStripTextBox();
            this.btnSecurity = new System.Windows.Forms.ToolStripButton();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewUOMClass = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewUOM = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemUOMGroups = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemUOMAuditTrailEvents = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemImport = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemExport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemSecurity = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparatorOptions = new System.Windows.Forms.ToolStripSeparator();
            this.afBrowser = new OSIsoft.AF.UI.AFViewControl();
            this.afViewer = new OSIsoft.AF.UI.AFViewControl();
            this.quantityBox = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.uomComboBox = new OSIsoft.AF.UI.AFComboBox();
            this.uomBoxLabel = new OSIsoft.AF.UI.AFLabel();
            this.quantityBoxLabel = new OSIsoft.AF.UI.AFLabel();
            this.uomConversionPanel = new System.Windows.Forms.Panel();
            this.labelConversionCalculator = new OSIsoft.AF.UI.AFLabel();
            this.abbreviationBox = new System.Windows.Forms.CheckBox();
            this.conversionListView = new OSIsoft.AF.UI.AFListView();
            this.colUOM = new System.Windows.Forms.ColumnHeader();
            this.colValue = new System.Windows.Forms.ColumnHeader();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.uomConversionPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNewUOMClass,
            this.btnNewUOM,
            this.btnUOMGroups,
            this.toolStripSeparator2,
            this.txtSearch,
            this.btnSecurity});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnNewUOMClass
            // 
            resources.ApplyResources(this.btnNewUOMClass, "btnNewUOMClass");
            this.btnNewUOMClass.Name = "btnNewUOMClass";
            this.btnNewUOMClass.Click += new System.EventHandler(this.btnNewUOMClass_Click);
            // 
            // btnNewUOM
            // 
            resources.ApplyResources(this.btnNewUOM, "btnNewUOM");
            this.btnNewUOM.Name = "btnNewUOM";
            this.btnNewUOM.Click += new System.EventHandler(this.btnNewUOM_Click);
            // 
            // btnUOMGroups
            // 
            resources.ApplyResources(this.btnUOMGroups, "btnUOMGroups");
            this.btnUOMGroups.Name = "btnUOMGroups";
            this.btnUOMGroups.Click += new System.EventHandler(this.btnUOMGroups_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // txtSearch
            // 
            this.txtSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.txtSearch, "txtSearch");
            this.txtSearch.Margin = new System.Windows.Forms.Padding(1, 2, 1, 2);
            this.txtSearch.MergeIndex = 900;
            this.txtSearch.Name = "txtSearch";
            // 
            // btnSecurity
            // 
            resources.ApplyResources(this.btnSecurity, "btnSecurity");
            this.btnSecurity.Name = "btnSecurity";
            this.btnSecurity.Click += new System.EventHandler(this.btnSecurity_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemNewUOMClass,
            this.menuItemNewUOM,
            this.menuItemUOMGroups,
            this.menuItemUOMAuditTrailEvents,
            this.toolStripSeparator1,
            this.menuItemImport,
            this.menuItemExport,
            this.toolStripSeparator6,
            this.menuItemSecurity,
            this.toolStripSeparator3});
            this.fileToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.fileToolStripMenuItem.MergeIndex = 100;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // menuItemNewUOMClass
            // 
            this.menuItemNewUOMClass.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemNewUOMClass.MergeIndex = 140;
            this.menuItemNewUOMClass.Name = "menuItemNewUOMClass";
            resources.ApplyResources(this.menuItemNewUOMClass, "menuItemNewUOMClass");
            this.menuItemNewUOMClass.Click += new System.EventHandler(this.btnNewUOMClass_Click);
            // 
            // menuItemNewUOM
            // 
            this.menuItemNewUOM.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemNewUOM.MergeIndex = 140;
            this.menuItemNewUOM.Name = "menuItemNewUOM";
            resources.ApplyResources(this.menuItemNewUOM, "menuItemNewUOM");
            this.menuItemNewUOM.Click += new System.EventHandler(this.btnNewUOM_Click);
            // 
            // menuItemUOMGroups
            // 
            this.menuItemUOMGroups.MergeIndex = 160;
            this.menuItemUOMGroups.Name = "menuItemUOMGroups";
            resources.ApplyResources(this.menuItemUOMGroups, "menuItemUOMGroups");
            this.menuItemUOMGroups.Click += new System.EventHandler(this.btnUOMGroups_Click);
            // 
            // menuItemUOMAuditTrailEvents
            // 
            this.menuItemUOMAuditTrailEvents.Name = "menuItemUOMAuditTrailEvents";
            resources.ApplyResources(this.menuItemUOMAuditTrailEvents, "menuItemUOMAuditTrailEvents");
            this.menuItemUOMAuditTrailEvents.Click += new System.EventHandler(this.menuItemUOMAuditTrailEvents_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.MergeIndex = 141;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menuItemImport
            // 
            this.menuItemImport.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemImport.MergeIndex = 150;
            this.menuItemImport.Name = "menuItemImport";
            resources.ApplyResources(this.menuItemImport, "menuItemImport");
            this.menuItemImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // menuItemExport
            // 
            this.menuItemExport.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemExport.MergeIndex = 150;
            this.menuItemExport.Name = "menuItemExport";
            resources.ApplyResources(this.menuItemExport, "menuItemExport");
            this.menuItemExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.MergeIndex = 151;
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // menuItemSecurity
            // 
            this.menuItemSecurity.MergeIndex = 160;
            this.menuItemSecurity.Name = "menuItemSecurity";
            resources.ApplyResources(this.menuItemSecurity, "menuItemSecurity");
            this.menuItemSecurity.Click += new System.EventHandler(this.btnSecurity_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.MergeIndex = 160;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripSeparatorOptions
            // 
            this.toolStripSeparatorOptions.Name = "toolStripSeparatorOptions";
            resources.ApplyResources(this.toolStripSeparatorOptions, "toolStripSeparatorOptions");
            // 
            // afBrowser
            // 
            resources.ApplyResources(this.afBrowser, "afBrowser");
            this.afBrowser.BackColor = System.Drawing.SystemColors.Window;
            this.afBrowser.DisplayPathLabel = false;
            this.afBrowser.HelpContext = ((long)(0));
            this.afBrowser.Name = "afBrowser";
            this.afBrowser.ItemSelected += new OSIsoft.AF.UI.ItemSelectedEventHandler(this.AFBrowser_ItemSelected);
            this.afBrowser.ItemDoubleClick += new OSIsoft.AF.UI.ItemDoubleClickEventHandler(this.AFBrowser_ItemDoubleClick);
            this.afBrowser.Enter += new System.EventHandler(this.AFBrowser_FocusEnter);
            // 
            // afViewer
            // 
            resources.ApplyResources(this.afViewer, "afViewer");
            this.afViewer.BackColor = System.Drawing.SystemColors.Window;
            this.afViewer.DisplayPathLabel = false;
            this.afViewer.HelpContext = ((long)(0));
            this.afViewer.Name = "afViewer";
            this.afViewer.ItemSelected += new OSIsoft.AF.UI.ItemSelectedEventHandler(this.AFViewer_ItemSelected);
            this.afViewer.ItemDoubleClick += new OSIsoft.AF.UI.ItemDoubleClickEventHandler(this.AFViewer_ItemDoubleClick);
            this.afViewer.Enter += new System.EventHandler(this.AFViewer_GotFocus);
            // 
            // quantityBox
            // 
            resources.ApplyResources(this.quantityBox, "quantityBox");
            this.quantityBox.Name = "quantityBox";
            this.quantityBox.TextChanged += new System.EventHandler(this.quantityBox_TextChanged);
            this.quantityBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.quantityBox_KeyDown);
            this.quantityBox.LostFocus += new System.EventHandler(this.quantityBox_LostFocus);
            // 
            // uomComboBox
            // 
            resources.ApplyResources(this.uomComboBox, "uomComboBox");
            this.uomComboBox.FormattingEnabled = true;
            this.uomComboBox.Name = "uomComboBox";
            this.uomComboBox.SelectedIndexChanged += new System.EventHandler(this.uomComboBox_SelectedIndexChanged);
            // 
            // uomBoxLabel
            // 
            resources.ApplyResources(this.uomBoxLabel, "uomBoxLabel");
            this.uomBoxLabel.BackColor = System.Drawing.Color.Transparent;
            this.uomBoxLabel.Name = "uomBoxLabel";
            // 
            // quantityBoxLabel
            // 
            resources.ApplyResources(this.quantityBoxLabel, "quantityBoxLabel");
            this.quantityBoxLabel.BackColor = System.Drawing.Color.Transparent;
            this.quantityBoxLabel.Name = "quantityBoxLabel";
            // 
            // uomConversionPanel
            // 
            resources.ApplyResources(this.uomConversionPanel, "uomConversionPanel");
            this.uomConversionPanel.BackColor = System.Drawing.SystemColors.Control;
            this.uomConversionPanel.Controls.Add(this.labelConversionCalculator);
            this.uomConversionPanel.Controls.Add(this.abbreviationBox);
            this.uomConversionPanel.Controls.Add(this.uomComboBox);
            this.uomConversionPanel.Controls.Add(this.uomBoxLabel);
            this.uomConversionPanel.Controls.Add(this.quantityBoxLabel);
            this.uomConversionPanel.Controls.Add(this.quantityBox);
            this.uomConversionPanel.Controls.Add(this.conversionListView);
            this.uomConversionPanel.Name = "uomConversionPanel";
            this.uomConversionPanel.SizeChanged += new System.EventHandler(this.uomConversionPanel_SizeChanged);
            this.uomConversionPanel.VisibleChanged += new System.EventHandler(this.uomConversionPanel_VisibleChanged);
            // 
            // labelConversionCalculator
            // 
            resources.ApplyResources(this.labelConversionCalculator, "labelConversionCalculator");
            this.labelConversionCalculator.BackColor = System.Drawing.Color.Transparent;
            this.labelConversionCalculator.Name = "labelConversionCalculator";
            // 
            // abbreviationBox
            // 
            resources.ApplyResources(this.abbreviationBox, "abbreviationBox");
            this.abbreviationBox.Name = "abbreviationBox";
            this.abbreviationBox.UseVisualStyleBackColor = true;
            this.abbreviationBox.CheckedChanged += new System.EventHandler(this.abbreviationBox_CheckedChanged);
            // 
            // conversionListView
            // 
            resources.ApplyResources(this.conversionListView, "conversionListView");
            this.conversionListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colUOM,
            this.colValue});
            this.conversionListView.HideSelection = false;
            this.conversionListView.Name = "conversionListView";
            this.conversionListView.ShowItemToolTips = true;
            this.conversionListView.UseCompatibleStateImageBehavior = false;
            this.conversionListView.View = System.Windows.Forms.View.Details;
            this.conversionListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.conversionListView_KeyDown);
            // 
            // colUOM
            // 
            resources.ApplyResources(this.colUOM, "colUOM");
            // 
            // colValue
            // 
            resources.ApplyResources(this.colValue, "colValue");
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.copyRowToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // copyRowToolStripMenuItem
            // 
            this.copyRowToolStripMenuItem.Name = "copyRowToolStripMenuItem";
            resources.ApplyResources(this.copyRowToolStripMenuItem, "copyRowToolStripMenuItem");
            this.copyRowToolStripMenuItem.Click += new System.EventHandler(this.copyRowToolStripMenuItem_Click);
            // 
            // UOMDesignerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.afBrowser);
            this.Controls.Add(this.uomConversionPanel);
            this.Controls.Add(this.afViewer);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "UOMDesignerForm";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.uomConversionPanel.ResumeLayout(false);
            this.uomConversionPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
