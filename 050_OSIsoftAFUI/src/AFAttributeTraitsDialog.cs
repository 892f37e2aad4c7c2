/*
 * Hosts an attribute-trait editor page in a dialog whose title, help topic and toolbar depend on
 * the trait class given to the constructor. It undoes edits on Cancel by restoring an XML
 * snapshot. The caller constructs the dialog, then sets TraitParent or AFObject; these feed the
 * page and rebuild the title. On Load the edited attribute, element or template is exported to XML
 * and its check-out state is recorded. OK only discards unused temporary trait attributes, while
 * Cancel also reimports the snapshot into the object's container and checks the object back in if
 * it was not checked out at launch; a static flag in AFOperations is true from Load until
 * FormClosing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.PropertyPage;
using System.ComponentModel;
using System.Drawing;

namespace OSIsoft.AF.UI 
{
    internal class AFAttributeTraitsDialog : AFFormBase
    {
        /// <summary>
        /// Context menu attached to the trait page; its events pass through this dialog's handlers,
        /// and its image list also supplies the toolbar icons.
        /// </summary>
        protected AFMenu afmenu = new AFMenu();
        /// <summary>
        /// Object whose traits are edited; both the AFObject and TraitParent setters write it, so
        /// it holds the attribute itself when a trait parent is set.
        /// </summary>
        object mAFObject;
        /// <summary>
        /// Non-null only when the edited object is an attribute or attribute template; it selects
        /// the attribute branches in the title, snapshot and revert code.
        /// </summary>
        IAFAttribute mTraitParent;
        /// <summary>
        /// Read by InitializeDialog once, so help topic, title rules and the New button follow the
        /// constructor's class even if TraitClass is assigned later.
        /// </summary>
        AFAttributeTraitClass mTraitClass;
        /// <summary>
        /// XML export taken on Load and reimported on Cancel; whether it holds the attribute, its
        /// element or its element template depends on trait class and parent kind.
        /// </summary>
        private string parentElementOriginalExport = string.Empty;
        /// <summary>
        /// Check-out state recorded on Load; Cancel checks the object in only when this is false,
        /// leaving a check-out that existed before launch in place.
        /// </summary>
        private bool wasCheckedOutWhenLaunched;
        /// <summary>
        /// Kept here and forwarded to the page through TraitContext.
        /// </summary>
        string mTraitContext = string.Empty;


        System.ComponentModel.IContainer components;
        private AFAttributeTraitsPage afTraitCtrl;
        private Button btnCancel;
        private Button btnOK;
        private ToolStrip toolStrip1;
        private ToolStripButton btnNewTrait;
        private ToolStripButton btnRefresh;

        // Default constructor
        public AFAttributeTraitsDialog()
        {
            InitializeComponent();
            // Without an argument the dialog edits limit traits.
            InitializeDialog(OSIsoft.AF.UI.AFAttributeTraitClass.Limit);
        }

        // Overloaded constructor
        public AFAttributeTraitsDialog(AFAttributeTraitClass traitClass)
        {
            // InitializeComponent must run first because InitializeDialog touches the controls it
            // creates; reversing the order would dereference null fields.
            InitializeComponent();
            InitializeDialog(traitClass);
        }

        /// <summary>
        /// Configures the chrome for one trait class, then wires the shared menu and closing
        /// handler; a class outside the five handled branches keeps the designer title and toolbar
        /// state.
        /// </summary>
        private void InitializeDialog(AFAttributeTraitClass traitClass)
        {
            TraitClass = traitClass;

            SetDefaultRegistryKey();

            // The refresh button reuses an icon from the context menu's image list.
            this.btnRefresh.Image = this.afmenu.ImageList.Images[51];

            if (traitClass == AFAttributeTraitClass.Limit)
            {
                HelpFile = "AF.chm";
                HelpTopic = "GUID-836E3E97-2D42-4449-8694-474BA43CB863.html";
                // Limit dialogs show the toolbar only for Refresh; the title is fixed and never
                // includes an element name.
                btnNewTrait.Visible = false;
                this.toolStrip1.Visible = true;
                this.Text = OSIsoft.AF.UI.Properties.Resources.TITLE_Limits;
            }


            else if (traitClass == AFAttributeTraitClass.Forecast)
            {
                HelpFile = "AF.chm";
                HelpTopic = "GUID-01B2D05D-2A89-457F-B926-39F562963B88.html";
                // Forecast is the only class that shows the New button.
                this.toolStrip1.Visible = true;

                this.Text = OSIsoft.AF.UI.Properties.Resources.TITLE_Forecasts;
                this.btnNewTrait.Text = OSIsoft.AF.UI.Properties.Resources.MENU_NewForecast;
                this.btnNewTrait.ToolTipText = OSIsoft.AF.UI.Properties.Resources.TT_NewForecast;
                this.btnNewTrait.Visible = true;
                // The ReadOnly setter changes Enabled again whenever the flag is assigned later.
                this.btnNewTrait.Enabled = !(this.ReadOnly);
                this.btnNewTrait.Image = this.afmenu.ImageList.Images[5];
            }

            else if (traitClass == AFAttributeTraitClass.Location)
            {
                HelpFile = "AF.chm";
                HelpTopic = "GUID-4B0A41F8-67E1-4838-874D-12DA87D4E4C9.html";
                btnNewTrait.Visible = false;
                this.toolStrip1.Visible = true;
                // No parent is set during construction, so this yields the no-element title; the
                // AFObject and TraitParent setters call it again once a parent exists.
                SetLocationText();
            }

            else if (traitClass == AFAttributeTraitClass.Reason)
            {
                HelpFile = "AF.chm";
                HelpTopic = "GUID-A79EDD90-13D7-405E-A766-7CDBCBA23D6B.html";
                btnNewTrait.Visible = false;
                this.toolStrip1.Visible = true;
                SetReasonText();
            }
            else if (traitClass == AFAttributeTraitClass.Health)
            {
                HelpFile = "AF.chm";
                HelpTopic = "GUID-11453D6F-3FDC-4A47-B081-9A7BF173CD0A.html";
                btnNewTrait.Visible = false;
                this.toolStrip1.Visible = true;
                SetHealthText();
            }


            // The page uses the same help topic and receives the trait class as its context.
            this.afTraitCtrl.HelpTopic = HelpTopic;
            this.afTraitCtrl.AFContext = traitClass;
            this.afmenu.BeforeOpening += new CancelEventHandler(this.OnMenuBeforeOpening);
            this.afmenu.Opening += new CancelEventHandler(this.OnMenuOpening);
            this.afmenu.MenuItemClicked += new MenuItemClickedEventHandler(OnMenuItemClicked);
            // The menu opens from the page, but OnMenuBeforeOpening cancels it unless the page
            // holds focus.
            this.afTraitCtrl.ContextMenuStrip = this.afmenu;

            // Pairs with Load, which sets the static flag that this handler clears.
            this.FormClosing+=new FormClosingEventHandler(this.AFAttributeTraitsDialog_FormClosing);
        }


        /// <summary>
        /// Builds the Location title from the owning element's or element template's name,
        /// preferring TraitParent over AFObject. It returns at once for other classes, which lets
        /// the setters call all three title methods without checking the class.
        /// </summary>
        private void SetLocationText()
        {
            if (this.TraitClass != AFAttributeTraitClass.Location)
                return;

            if ((this.AFObject == null) && (this.TraitParent == null))
            {
                this.Text = OSIsoft.AF.UI.Properties.Resources.TITLE_AttributeTraitLocationNoElement;
                return;
            }


            string elementName = string.Empty;

            // Any trait parent that is not an AFAttribute is treated as an AFAttributeTemplate and
            // named by its element template.
            if (this.TraitParent != null)
        {
                if (this.TraitParent is AFAttribute)
                    elementName = (this.TraitParent as AFAttribute).Element.Name;
                else
                    elementName = (this.TraitParent as AFAttributeTemplate).ElementTemplate.Name;
        }

            else if (this.AFObject is AFBaseElement)
                elementName = (this.AFObject as AFBaseElement).Name;
            else
                elementName = (this.AFObject as AFElementTemplate).Name;

            // For example, an attribute on an element named Pump1 formats the element title
            // resource with "Pump1".
            this.Text = string.Format(OSIsoft.AF.UI.Properties.Resources.TITLE_AttributeTraitLocationElement, elementName);
       } 

    /// <summary>
    /// Same lookup as SetLocationText but with the Reason title resources, and a no-op unless the
    /// class is Reason.
    /// </summary>
    private void SetReasonText()
    {
            if (this.TraitClass != AFAttributeTraitClass.Reason)
                return;

            if ((this.AFObject == null) && (this.TraitParent == null))
            {
                this.Text = OSIsoft.AF.UI.Properties.Resources.TITLE_AttributeTraitReasonNoElement;
                return;
        }

            string elementName = string.Empty;

            if (this.TraitParent != null)
        {
                if (this.TraitParent is AFAttribute)
                    elementName = (this.TraitParent as AFAttribute).Element.Name;
                else
                    elementName = (this.TraitParent as AFAttributeTemplate).ElementTemplate.Name;
            }

            else if (this.AFObject is AFBaseElement)
                elementName = (this.AFObject as AFBaseElement).Name;
            else
                elementName = (this.AFObject as AFElementTemplate).Name;

            this.Text = string.Format(OSIsoft.AF.UI.Properties.Resources.TITLE_AttributeTraitReasonElement, elementName);
    } 
    
    /// <summary>
    /// Same lookup as SetLocationText but with the Health title resources, and a no-op unless the
    /// class is Health.
    /// </summary>
    private void SetHealthText()
    {
            if (this.TraitClass != AFAttributeTraitClass.Health)
                return;

            if ((this.AFObject == null) && (this.TraitParent == null))
            {
                this.Text = OSIsoft.AF.UI.Properties.Resources.TITLE_AttributeTraitHealthNoElement;
                return;
        }

            string elementName = string.Empty;

            if (this.TraitParent != null)
        {
                if (this.TraitParent is AFAttribute)
                    elementName = (this.TraitParent as AFAttribute).Element.Name;
                else
                    elementName = (this.TraitParent as AFAttributeTemplate).ElementTemplate.Name;
            }

            else if (this.AFObject is AFBaseElement)
                elementName = (this.AFObject as AFBaseElement).Name;
            else
                elementName = (this.AFObject as AFElementTemplate).Name;

            this.Text = string.Format(OSIsoft.AF.UI.Properties.Resources.TITLE_AttributeTraitHealthElement, elementName);
    } 

        private void AFAttributeTraitsDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
            // Reset on every close, including OK, Cancel and the Close call made by Load when the
            // snapshot fails.
            AFOperations.UpdateGridViewBaseRowSelectOnlyInTraitsDialog = false;
    }

        private void AFGridpage_SelectionChange(object sender, EventArgs e)
        {
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Marking the event handled stops it bubbling to the owner, so only this dialog's
            // topic is shown.
            hevent.Handled = true;
            AFHelp.ShowHelpTopic(this.HelpFile, this.HelpTopic);
        }

        [DefaultValue((string) null)]
        [Bindable(false)]
        [Browsable(true)]
        [Description("The parent of the traits.")]
        [Category("AF")]
        public IAFAttribute TraitParent
        {
            get
            {
                return mTraitParent;
            }

            set
            {
                try
                {
                    // Also stores the attribute as the AFObject, so both properties return the
                    // same instance and the element and template casts elsewhere find nothing.
                    mAFObject = value;
                    this.afTraitCtrl.AFObject = value;
                    this.afTraitCtrl.Refresh();
                }
                catch (System.Exception exc)
                {
                    this.DisplayErrorMessage(exc);
                }

                // Assigned after the try, so the parent is kept and used for the title even if
                // loading it into the page failed.
                mTraitParent = value;
                SetLocationText();
                SetReasonText();
                SetHealthText();
            }
        }


        [DefaultValue((string)null)]
        [Bindable(false)]
        [Browsable(true)]
        [Description("The parent of the traits.")]
        [Category("AF")]
        public object AFObject
        {
            get
            {
                return mAFObject;
            }
            set
            {
                try
                {
                    // Cleared first so a previous trait parent does not survive when a
                    // non-attribute object is assigned; an attribute assigned here behaves as if
                    // set through TraitParent.
                    mTraitParent = null;
                    if (value is IAFAttribute)
                        mTraitParent = value as IAFAttribute;
                    mAFObject = value;
                    this.afTraitCtrl.AFObject = value;
                    this.afTraitCtrl.Refresh();
                }
                catch (System.Exception exc)
                {
                    this.DisplayErrorMessage(exc);
                }

                // Titles are rebuilt even when the page failed to load the object.
                SetLocationText();
                SetReasonText();
                SetHealthText();
            }
        }


        [DefaultValue((string)null)]
        [Bindable(false)]
        [Browsable(true)]
        [Description("The trait class.")]
        [Category("AF")]
       public AFAttributeTraitClass TraitClass
       { 
            get
            {
                return mTraitClass;
            }
            set
            {
                // Only stores the value; nothing already configured from the class is redone.
                mTraitClass = value;
            }
        }
 

        [DefaultValue(false)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the read-only flag.")]
        [Category("AF")]
        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
                // Read-only state is pushed to the page and disables the New button, which is
                // visible only for Forecast.
                afTraitCtrl.ReadOnly = value;
                btnNewTrait.Enabled = !value;
            }
        }
        [DefaultValue("")]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the TraitContext.")]
        [Category("AF")]
        internal string TraitContext
        {
            get
            {
                return mTraitContext;
            }
            set
            {
                mTraitContext = value;
                // The page receives every new value directly.
                afTraitCtrl.TraitContext = value;
            }
        }


        #region Context Menu
        /// <summary>
        /// Lets the shared menu open only while the trait page holds focus, leaving the decision to
        /// the page; with focus elsewhere the opening is cancelled.
        /// </summary>
        public void OnMenuBeforeOpening(object sender, CancelEventArgs e)
        {
            if (this.afTraitCtrl.ContainsFocus)
            {
                this.afTraitCtrl.OnMenuBeforeOpening(sender, e);
                return;
            }

            e.Cancel = true;
        }

        public void OnMenuOpening(object sender, CancelEventArgs e)
        {
            // Only the focused page adjusts the menu items; otherwise the menu opens unchanged.
            if (this.afTraitCtrl.ContainsFocus)
            {
                this.afTraitCtrl.OnMenuOpening(sender, e);
            }
        }

        public void OnMenuItemClicked(object sender, MenuItemClickedEventArgs e)
        {
            // The item with MergeIndex 147 adds a Forecast trait via AddTrait whatever the
            // dialog's class; 51 reloads the page; every other item is handled by the page.
            if (e.ClickedItem.MergeIndex == 147)
            {
                this.AddTrait();
                e.Handled = true;
            }
            else if(e.ClickedItem.MergeIndex == 51)
            {
                this.afTraitCtrl.Refresh();
                e.Handled = true;
            }
            else
                this.afTraitCtrl.OnMenuItemClicked(sender, e);
        }
        #endregion
        #region Events

        /// <summary>
        /// Removes unused temporary trait attributes and keeps the edits; a failure is shown, and
        /// the button's DialogResult still closes the modal dialog.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                afTraitCtrl.DeleteUnusedTempTraitAttributes(false);
            }
            catch (Exception Ex)
            {
                DrawingHelper.ShowErrorMessage(this, Ex, true);
            }
        }



        /// <summary>
        /// Deletes unused temporary attributes, then restores the snapshot; if the deletion throws,
        /// the revert is skipped, and any error is swallowed without a message.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                afTraitCtrl.DeleteUnusedTempTraitAttributes(true);
                this.RevertToSnapShot();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Reimports the Load snapshot with AllowUpdate into the container the exported object
        /// lives in, then checks the object in if it was not checked out at launch. Exactly one of
        /// the three branches runs: attribute parent, element, or element template. Every exception
        /// is swallowed, so a failed revert leaves the edits in place silently.
        /// </summary>
        private void RevertToSnapShot()
        {
            try
            {
                AFAttribute afAttribute = this.TraitParent as AFAttribute;
                AFAttributeTemplate afAttributeTemplate = this.TraitParent as AFAttributeTemplate;

                AFBaseElement afBaseElement = this.AFObject as AFBaseElement;
                AFElementTemplate afElementTemplate = this.AFObject as AFElementTemplate;

                if (this.TraitParent != null)
                {
                    #region Audit : Make sure that the attribute has not Data Reference template
                    if (afAttribute != null)
                    //Audit : if this is a template attribute then do not allow editing any trait.
                    {
                        // An attribute built from a template returns here, skipping both the
                        // reimport and the check-in below.
                        if (afAttribute.Template != null)
                        {
                            return;
                        }
                    }
                    #endregion

                    // Attribute's Trait in an Element (AFAttribute is in an Element) OR Element Template (AFAttribute is in an Element Template)
                    if (this.TraitClass != AFAttributeTraitClass.Location && this.TraitClass != AFAttributeTraitClass.Reason)
                    {
                            // These classes snapshot the attribute itself, so it is reimported
                            // into its owner: the element or element template for a top-level
                            // attribute, or the parent attribute for a child attribute.
                            if (this.TraitParent.Parent == null)
                            {
                                if (afAttribute == null)
                                {
                                    this.TraitParent.PISystem.ImportXml(
                                   afAttributeTemplate.ElementTemplate,
                                   PIImportMode.AllowUpdate,
                                   this.parentElementOriginalExport);
                                }
                                else
                                {
                                    this.TraitParent.PISystem.ImportXml(
                                     afAttribute.Element,
                                     PIImportMode.AllowUpdate,
                                     this.parentElementOriginalExport);
                                }
                            }
                            else
                            {
                            this.TraitParent.PISystem.ImportXml(
                                this.TraitParent.Parent,
                                PIImportMode.AllowUpdate,
                                this.parentElementOriginalExport);
                    }
                    }
                        //Attribute's Location or Reason in an Element (AFAttribute is in an Element) OR Element Template (AFAttribute is in an Element Template)
                    else
                    {
                        // Location and Reason snapshot the whole element or element template; an
                        // element goes back into its parent element, or into the database when it
                        // has none, and a template goes back into the database.
                        if (afAttribute != null)
                        {
                        AFElement afElement = afAttribute.Element as AFElement;

                        if (afElement.Parent != null)
                        {
                            afElement.PISystem.ImportXml(
                                afElement.Parent,
                                PIImportMode.AllowUpdate,
                                this.parentElementOriginalExport);
                        }
                        else
                        {
                            afElement.PISystem.ImportXml(
                                afElement.Database,
                                PIImportMode.AllowUpdate,
                                this.parentElementOriginalExport);
                        }
                        }
                        else
                        {
                            afAttributeTemplate.PISystem.ImportXml(
                                afAttributeTemplate.Database,
                                PIImportMode.AllowUpdate,
                                this.parentElementOriginalExport);
                        }
                    }

                    // The check-in target is the attribute's element, or the attribute template
                    // for a template attribute.
                    if (!this.wasCheckedOutWhenLaunched)
                    {
                        // recheck it in again (whether we edited it or not!)
                        if (afAttribute != null)
                        {
                            AFOperations.CheckIn(afAttribute.Element);
                        }
                        else
                        {
                            AFOperations.CheckIn(this.TraitParent as AFAttributeTemplate);
                        }
                    }
                }

                // Element's Location or Reason Trait
                else if (afBaseElement != null)
                {

                    // The element snapshot is imported into its parent element, or into the
                    // database for a root element.
                    if ((afBaseElement as AFElement).Parent != null)
                    {
                        afBaseElement.PISystem.ImportXml(
                            (afBaseElement as AFElement).Parent,
                            PIImportMode.AllowUpdate,
                            this.parentElementOriginalExport);
                    }
                    else
                    {
                        afBaseElement.PISystem.ImportXml(
                            afBaseElement.Database,
                            PIImportMode.AllowUpdate,
                            this.parentElementOriginalExport);
                    }

                    if (!this.wasCheckedOutWhenLaunched)
                    {
                        // recheck it in again (whether we edited it or not!)
                        AFOperations.CheckIn(afBaseElement);
                    }
                }

                // Element Template's Location or Reason Trait
                else
                {
                    // An element template snapshot is always imported into its database.
                    afElementTemplate.PISystem.ImportXml(
                                afElementTemplate.Database,
                                PIImportMode.AllowUpdate,
                                this.parentElementOriginalExport);

                    if (!this.wasCheckedOutWhenLaunched)
                    {
                        // recheck it in again (whether we edited it or not!)
                        AFOperations.CheckIn(afElementTemplate);
                    }
                }
            }
            catch (Exception)
            { }
        }
  
        private void AFAttributeTraitsDialog_Load(object sender, EventArgs e)
        {
            // Taken on Load, so TraitParent or AFObject must be set before the dialog is shown; a
            // failed export closes the dialog at once.
            if (!(CreateSnapShotToRevertToOnClose()))
            {
                this.Close();
            }
            // Marks the traits dialog as open for AFOperations until FormClosing clears it.
            AFOperations.UpdateGridViewBaseRowSelectOnlyInTraitsDialog = true;
        }


        /// <summary>
        /// Exports the object that RevertToSnapShot will reimport and records its check-out state;
        /// returns false only when the export throws InvalidOperationException.
        /// </summary>
        private bool CreateSnapShotToRevertToOnClose()
        {
            if (this.TraitParent != null)
            {
                AFAttribute afAttribute = this.TraitParent as AFAttribute;
                AFAttributeTemplate afAttributeTemplate = this.TraitParent as AFAttributeTemplate;

                // Attribute's Trait
                if (this.TraitClass != AFAttributeTraitClass.Location && this.TraitClass != AFAttributeTraitClass.Reason)
                {
                    try
                    {
                        // Non-Location/Reason traits export only the attribute or attribute
                        // template, leaving child elements out of the XML.
                        this.parentElementOriginalExport = this.TraitParent.PISystem.ExportXml(this.TraitParent, PIExportMode.ExcludeChildElements);
                        
                    }
                    catch (System.InvalidOperationException exc)
                    {
                        exc.ToString();

                        DisplayErrorMessage(
                                                string.Format(OSIsoft.AF.UI.Properties.Resources.ERR_TITLETraitDLGUnableToExport, this.Text),
                                                string.Format(OSIsoft.AF.UI.Properties.Resources.ERR_TraitDLGUnableToExport, this.Text));

                            // False makes Load close the dialog after the error, naming the
                            // dialog's title, is shown.
                            return false;
                    }
                    catch (Exception exc)
                    {
                        // Any other export error is shown, but the method goes on and returns
                        // true, so the dialog stays open without a fresh snapshot.
                        this.DisplayErrorMessage(null, exc);
                    }
                }

                // Attribute's location or reason
                else
                {
                    try
                    {
                        // Location and Reason export the owning element or element template
                        // instead, which revert imports into the parent or database.
                        if (afAttribute != null)
                        {
                            this.parentElementOriginalExport = afAttribute.PISystem.ExportXml(
                                                    afAttribute.Element, PIExportMode.ExcludeChildElements);
                        }
                        else
                        {
                            this.parentElementOriginalExport = afAttributeTemplate.PISystem.ExportXml(
                                                    afAttributeTemplate.ElementTemplate, PIExportMode.ExcludeChildElements);
                        }
                        
                    }
                    catch (System.InvalidOperationException exc)
                    {
                        exc.ToString();

                        DisplayErrorMessage(
                                                string.Format(OSIsoft.AF.UI.Properties.Resources.ERR_TITLETraitDLGUnableToExport, this.Text),
                                                string.Format(OSIsoft.AF.UI.Properties.Resources.ERR_TraitDLGUnableToExport, this.Text));

                            return false;
                    }
                    catch (Exception exc)
                    {
                        this.DisplayErrorMessage(null, exc);
                    }
                }

                if (afAttribute != null)
                {
                    // Check-out state is read from the owning element or element template, not the
                    // attribute.
                    this.wasCheckedOutWhenLaunched = AFHelper.IsCheckedOut(afAttribute.Element);
                }
                else
                {
                    this.wasCheckedOutWhenLaunched = AFHelper.IsCheckedOut(afAttributeTemplate.ElementTemplate);
                }

            }

            // Element's and Element Template's Trait
            else
            {

                AFBaseElement afBaseElement = this.AFObject as AFBaseElement;
                AFElementTemplate afElementTemplate = this.AFObject as AFElementTemplate;

                if ((afBaseElement != null) && (afElementTemplate != null))
                    return false;

                try
                {
                    if (afBaseElement != null)
                    {
                        this.parentElementOriginalExport = afBaseElement.PISystem.ExportXml(
                                                afBaseElement, PIExportMode.ExcludeChildElements);
                    }
                    else
                    {
                        this.parentElementOriginalExport = afElementTemplate.PISystem.ExportXml(
                                                afElementTemplate, PIExportMode.ExcludeChildElements);
                    }

                }
                catch (System.InvalidOperationException exc)
                {
                    exc.ToString();

                    // Same handling as the attribute branches: the message uses the title and the
                    // dialog closes.
                    DisplayErrorMessage(
                                            string.Format(OSIsoft.AF.UI.Properties.Resources.ERR_TITLETraitDLGUnableToExport, this.Text),
                                            string.Format(OSIsoft.AF.UI.Properties.Resources.ERR_TraitDLGUnableToExport, this.Text));

                    return false;
                }
                catch (Exception exc)
                {
                    // Other errors are shown, and the check-out state is still recorded below.
                    this.DisplayErrorMessage(null, exc);
                }

                if (afBaseElement != null)
                {
                    this.wasCheckedOutWhenLaunched = AFHelper.IsCheckedOut(afBaseElement);
                }
                else
                {
                    this.wasCheckedOutWhenLaunched = AFHelper.IsCheckedOut(afElementTemplate);
                }
            }

            return true;
        }

        private void btnNewTrait_Click(object sender, EventArgs e)
        {
            // The button is visible only in Forecast dialogs.
            this.AddTrait();
        }

        private void AddTrait()
        {
            // Always adds a Forecast trait; the page decides where it goes.
            AFAttributeTrait traitToAdd = AFAttributeTrait.Forecast;
            this.afTraitCtrl.AddTrait(traitToAdd);
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            this.RefreshDialog();
        }

        private void RefreshDialog()
        {
            // Reloads the page from its current AFObject.
            this.afTraitCtrl.Refresh();
        }


        #endregion Events

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are disposed only on explicit disposal; the base form
            // handles its own controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFAttributeTraitsDialog));
            this.afTraitCtrl = new OSIsoft.AF.UI.PropertyPage.AFAttributeTraitsPage();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnNewTrait = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // afTraitCtrl
            // 
            resources.ApplyResources(this.afTraitCtrl, "afTraitCtrl");
            this.afTraitCtrl.HelpContext = 0;
            this.afTraitCtrl.Name = "afTraitCtrl";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNewTrait,
            this.btnRefresh});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnNewTrait
            // 
            resources.ApplyResources(this.btnNewTrait, "btnNewTrait");
            this.btnNewTrait.Name = "btnNewTrait";
            this.btnNewTrait.Click += new System.EventHandler(this.btnNewTrait_Click);
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // AFAttributeTraitsDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.afTraitCtrl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AFAttributeTraitsDialog";
            this.Load += new System.EventHandler(this.AFAttributeTraitsDialog_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
