/*
 * Navigator that shows unit-of-measure classes in a browser and their units in a viewer, hosted
 * inside a UOMGridView next to a conversion panel. Assigning Database only flags a reload. Load
 * runs the reload on selection or history restore, or at once if the navigator is active: it
 * fetches the PI System's UOM database, derives read-only mode from its security, and fills the
 * browser. A lazily created designer form supplies the browser, viewer, conversion panel, menu and
 * tool strip. The conversion panel's width and collapsed state are saved as the user changes them
 * and restored after each load, while the apply, cancel and commit handlers save or refresh the
 * UOM database.
 */
#region Using
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.AF.UI.PropertyPage;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.UnitsOfMeasure;
using AFPlugInUOM.Properties;
#endregion

namespace AFPlugInUOM
{
    /// <summary>
    /// UOM and UOMClass are listed, separated by a semicolon, as the types this navigator displays.
    /// </summary>
    [AFDisplaysType("OSIsoft.AF.UnitsOfMeasure.UOM;OSIsoft.AF.UnitsOfMeasure.UOMClass")]
    class UOMNavigatorPlugIn : AFNavigatorPlugIn
    {
        /// <summary>
        /// Created on first use through DesignerForm and disposed with this navigator.
        /// </summary>
        UOMDesignerForm designerForm;
        /// <summary>
        /// Set only by Load and null until then; search, apply, cancel and commit check for null
        /// before using it.
        /// </summary>
        UOMDatabase uomDatabase;
        /// <summary>
        /// True when the UOM database has no security object or its security denies write.
        /// </summary>
        bool readOnly;
        /// <summary>
        /// Set whenever Database is assigned and cleared at the start of Load, so Load does its
        /// work once per database change.
        /// </summary>
        bool resetDatabase;
        UOMGridView afGridView = new UOMGridView();
        private SplitContainer splitter;
        /// <summary>
        /// Saved width of the conversion panel (splitter Panel2); 0 when none was saved.
        /// </summary>
        private int intialSplitterDistance;
        private bool intialSplitterStateHidden;

        private const string CONVERSION_PANEL_HIDDEN = "Hidden";
        private const string CONVERSION_PANEL_SIZE = "PanelSize";

        /// <summary>
        /// Ctrl+F, handled in WantsKeyUp to move focus to the search box.
        /// </summary>
        private const Keys kFocusOnTextSearch = Keys.F | Keys.Control;

        public UOMNavigatorPlugIn(AFExplorerPlugIn parent) :
            base(parent, "UnitOfMeasure", Resources.TITLE_UnitOfMeasure, Resources.IMAGE_UOMs, 400)
        {
            // Opaque light-yellow header: alpha 255, RGB 255, 255, 166.
            base.HeaderColor = Color.FromArgb(255, 255, 255, 166);
        }

        internal UOMGridView GridView
        {
            get { return afGridView; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (designerForm != null)
                {
                    designerForm.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs any pending reload before handing out the database, so callers never get the
        /// previous database after Database changed.
        /// </summary>
        internal UOMDatabase UomDatabase
        {
            get
            {
                if (resetDatabase)
                {
                    Load();
                }
                return uomDatabase;
            }
        }
        /// <summary>
        /// Does nothing unless a reload is pending.
        /// </summary>
        internal void Load()
        {
            if (resetDatabase)
            {
                try
                {
                    // The wait cursor stays until the finally block restores the default, even if
                    // loading throws.
                    HostPlugIn.ParentForm.Cursor = Cursors.WaitCursor;

                    // Cleared before the work below, so a load that throws is not retried until
                    // Database is assigned again.
                    resetDatabase = false;
                    if (Database != null)
                    {
                        uomDatabase = Database.PISystem.UOMDatabase;

                        if (uomDatabase == null)
                        {
                            throw new Exception(Resources.ERR_InvalidUOMDatabase);
                        }
                        // Read-only is pushed to the designer form before the browser is filled.
                        readOnly = uomDatabase.Security == null || !uomDatabase.Security.CanWrite;
                        DesignerForm.ReadOnly = readOnly;

                        UOMClasses klasses = uomDatabase.UOMClasses;

                        // Paged collections are left in server order; only a fully loaded
                        // collection is sorted here.
                        if (!AFHelper.PagedCollection(klasses))
                        {
                            klasses.Sort();
                        }

                        DesignerForm.AFBrowser.AFSetObject(klasses, null, null, null);
                        // With at least one class, the first is selected in the browser; with
                        // none, the viewer gets the whole UOM collection directly so it is not
                        // left empty.
                        if (klasses.Count > 0)
                        {
                            DesignerForm.AFBrowser.AFSelection = klasses[0];
                        }
                        else
                        {
                            DesignerForm.AFViewer.AFSetObject(uomDatabase.UOMs, null, null, null);
                        }

                    }
                    else
                    {
                        // Without a database both panes are cleared.
                        DesignerForm.AFBrowser.AFSetObject(null, null, null, null);
                        DesignerForm.AFViewer.AFSetObject(null, null, null, null);
                    }
                }
                finally
                {
                    // The saved splitter layout is reapplied after every load attempt, whether it
                    // succeeded or threw.
                    setIntialSplitterDistance();
                    HostPlugIn.ParentForm.Cursor = Cursors.Default;
                }
            }
        }
        private UOMDesignerForm DesignerForm
        {
            get
            {
                if (designerForm == null)
                {
                    designerForm = new UOMDesignerForm(this);
                }
                return designerForm;

            }
        }

        /// <summary>
        /// Searches only once a database has been loaded; matches come back sorted by name
        /// ascending and capped at the options' MaxCount.
        /// </summary>
        public void TextSearch(string simpleQueryString, SearchOptions searchOptions)
        {
            UOMs uoms = null;
            if (uomDatabase != null)
            {
                uoms = uomDatabase.UOMs;
            }
            if (uoms != null)
            {
                AFNamedCollection<UOM> afUOMS = UOM.FindUOMs(uomDatabase, searchOptions.ApplySearchOption(simpleQueryString), searchOptions.AFSearchField, AFSortField.Name, AFSortOrder.Ascending, searchOptions.MaxCount);
                // No match shows a message box and leaves the current view unchanged.
                if (afUOMS == null || afUOMS.Count <= 0)
                {
                    MessageBox.Show(Resources.MSG_NoUomsFound, Resources.TITLE_SearchUOMs);
                }
                else
                {
                    // Clearing the browser selection first lets the viewer show the search results
                    // instead of a class's units.
                    DesignerForm.AFBrowser.AFSelection = null;
                    DesignerForm.AFViewer.AFSetObject(afUOMS, uomDatabase, null, simpleQueryString);
                    HostPlugIn.ViewerHeaderText = Resources.TITLE_SearchResults;
                }
            }
        }

        public override AFHistoryItem AFCurrentState
        {
            get
            {
                // Captures the browser selection and context plus the viewer's path and selection,
                // so the state can be restored later.
                return new AFHistoryItem(this, DesignerForm.AFBrowser.AFSelection, DesignerForm.AFBrowser.AFContext, DesignerForm.AFViewer.AFSelectedPath, DesignerForm.AFViewer.AFSelection);
            }
            set
            {
                // Loads first so the lookups below run against the current database.
                Load();

                // A history item may hold only a path; the object is looked up from it.
                if (value.Object == null && !string.IsNullOrEmpty(value.Path))
                {
                    value.Object = AFObject.FindObject(value.Path, UomDatabase);
                }

                // A path that is not absolute is taken as a class name: path "Temperature" is
                // retried as "UOMClasses[Temperature]".
                if (value.Object == null && !string.IsNullOrEmpty(value.Path) && !value.Path.StartsWith(@"\", StringComparison.Ordinal))
                {
                    value.Object = AFObject.FindObject("UOMClasses[" + value.Path + "]", UomDatabase);
                }

                // A non-empty string selection is replaced by the unit with that name in the
                // selected class.
                if (value.Selection is string && value.Object is UOMClass && ((string)value.Selection).Length > 0)
                {
                    value.Selection = ((UOMClass)value.Object).UOMs[(string)value.Selection];
                }

                base.AFCurrentState = value;
                DesignerForm.AFBrowser.AFSelection = value.Object;

                // Only a unit inside a class is selected and focused in the viewer.
                if (value.Object is UOMClass && value.Selection is UOM)
                {
                    DesignerForm.SetViewerSelection(value.Selection as UOM);
                    DesignerForm.AFViewer.Focus();
                }
            }
        }

        public override AFDatabase Database
        {
            set
            {
                // Only marks the reload; the load itself waits until the navigator is active.
                base.Database = value;
                resetDatabase = true;
                if (IsActive)
                {
                    Load();
                }
            }
        }

        public override Control GetBrowserControl()
        {
            return DesignerForm.AFBrowser;
        }

        public override Control GetViewerControl()
        {
            // Each call redoes the grid setup before returning the grid.
            setUpGridView(afGridView);
            return afGridView;
        }
        /// <summary>
        /// Reads the saved width and collapsed state, then uses child controls found by name to
        /// place the viewer in the left sub-splitter and the conversion panel in the right panel.
        /// </summary>
        private void setUpGridView(UOMGridView afGridView)
        {

            intialSplitterDistance = afGridView.GetInt(CONVERSION_PANEL_SIZE);
            intialSplitterStateHidden = afGridView.getPropertyState(CONVERSION_PANEL_HIDDEN, false);
            splitter = (SplitContainer)afGridView.Controls["splitContainer"];

            if (splitter != null)
            {
                Panel calculatorPanel = (Panel)splitter.Panel2.Controls["propertyPanel"];
                AFSplitContainer srcContainer = (AFSplitContainer)splitter.Panel1.Controls["splitSubGrid"];
                DesignerForm.AFViewer.Dock = DockStyle.Fill;
                srcContainer.Panel2.Controls.Add((Control)DesignerForm.AFViewer);


                AFAttributesPage calcPlaceHolder = new AFAttributesPage();
                Button btnShow = (Button)((Panel)afGridView.Controls["panelShow"]).Controls["btnShow"];
                // Panel2 cannot shrink below the attributes-page minimum plus the button, 2 pixels
                // and a scroll bar: widths 300, 20 and 17 give 339.
                splitter.Panel2MinSize = calcPlaceHolder.MinimumSize.Width +
                                         btnShow.MinimumSize.Width +
                                         2 +
                                         SystemInformation.VerticalScrollBarWidth;

                DesignerForm.UOMConversionPanel.Dock = DockStyle.Fill;
                calculatorPanel.Controls.Add(DesignerForm.UOMConversionPanel);
                // The conversion panel scrolls rather than squeezing its contents below the
                // attributes-page minimum size.
                calculatorPanel.AutoScrollMinSize = new Size(calcPlaceHolder.MinimumSize.Width, calcPlaceHolder.MinimumSize.Height);

                // These handlers save the layout whenever the user resizes or collapses the panel.
                splitter.Panel2.SizeChanged += new EventHandler(Panel2_SizeChanged);
                splitter.Panel2Collapsed = intialSplitterStateHidden;

                splitter.Panel1.ClientSizeChanged += new EventHandler(Panel1_ClientSizeChanged);
            }
            
        }

        private void Panel1_ClientSizeChanged(object sender, EventArgs e)
        {
            // Collapsing or expanding Panel2 resizes Panel1, so the collapsed state is saved from
            // Panel1's size event.
            afGridView.savePropertyState(CONVERSION_PANEL_HIDDEN, splitter.Panel2Collapsed);
        }

        private void Panel2_SizeChanged(object sender, EventArgs e)
        {
            // The width is saved on every size change, so the last width is the one restored.
            afGridView.SaveInt(CONVERSION_PANEL_SIZE, splitter.Panel2.Width);
        }

        /// <summary>
        /// SplitterDistance counts from the left, so the saved Panel2 width is subtracted: a grid
        /// 1000 wide with 300 saved puts the splitter at 700.
        /// </summary>
        private void setIntialSplitterDistance()
        {
            // Skipped when no width has been saved (the 0 default) or the grid is not wider than
            // the saved width.
            if(intialSplitterDistance > 0 && afGridView.Width > intialSplitterDistance)
                splitter.SplitterDistance = afGridView.Width - intialSplitterDistance;
            
            splitter.Panel2Collapsed = intialSplitterStateHidden;
        }
        public override System.Windows.Forms.MenuStrip GetMergeMenu()
        {
            // Null when the designer form has no control of that name or it is not a MenuStrip.
            return DesignerForm.Controls["menuStrip1"] as MenuStrip;
        }

        public override System.Windows.Forms.ToolStrip GetMergeToolStrip()
        {
            return DesignerForm.Controls["toolStrip1"] as ToolStrip;
        }

        /// <summary>
        /// Saves in order: viewer, then browser, then the database; a failed viewer save cancels
        /// the apply and skips the rest.
        /// </summary>
        public override void OnApplyChanges(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DesignerForm.AFViewer.IsDirty)
            {
                if (!DesignerForm.AFViewer.SaveAndApply())
                {
                    e.Cancel = true;
                    return;
                }
            }

            if (DesignerForm.AFBrowser.IsDirty)
            {
                designerForm.AFBrowser.Save();
            }

            if (uomDatabase != null)
            {
                if (uomDatabase.IsDirty)
                {
                    uomDatabase.ApplyChanges();
                }
            }
        }

        public override void OnCancelChanges(object sender, EventArgs e)
        {
            // Validation is cancelled before the refresh so pending edits in the viewer are
            // dropped.
            DesignerForm.AFViewer.CancelValidation();

            if (uomDatabase != null)
            {
                uomDatabase.Refresh();
            }

            AFViewControl viewer = DesignerForm.AFViewer;

            // Rebinding the viewer to its own object, context, path and filter makes it show the
            // refreshed data.
            viewer.AFSetObject(viewer.AFObject, viewer.AFContext, viewer.AFPath, viewer.AFFilter);
            DesignerForm.UpdateStatusSoon();
        }

        public override void OnSelected(object sender, EventArgs e)
        {
            // The palette is hidden, and load errors are shown in a dialog rather than thrown out
            // of the event.
            base.OnSelected(sender, e);
            HostPlugIn.ShowPalette(false);
            try
            {
                Load();
                DesignerForm.UpdateStatus();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostPlugIn.ParentForm, null, null, ex.Message);
            }
        }

        public override void OnCommit(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Refreshing after a commit picks up the saved state of the database.
            if (uomDatabase != null)
            {
                uomDatabase.Refresh();
            }
            DesignerForm.UpdateStatusSoon();
        }

        public override void ShowProperties(Object afobject, object afcontext, string afpath, object afselection, bool readOnly)
        {
            // The readOnly argument passed in is used here, not the navigator's field.
            AFOperations.ShowPropertiesWithSelection(HostPlugIn.ParentForm, afobject, afcontext, afpath, null, afselection, readOnly);
        }

        public override void WantsKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            base.WantsKeyUp(e);
            if (DesignerForm == null)
                return;

            // Keys already handled by the base or other handlers are left alone.
            if (e.Handled)
                return;

            if (e.KeyData == kFocusOnTextSearch)
            {
                DesignerForm.SetSearchFocus();
                e.Handled = true;
            }
        }

        public override bool ShowHelp()
        {
            // Uses the field directly, so it relies on the designer form having been created
            // already.
            return designerForm.ShowHelp();
        }
    }
}
