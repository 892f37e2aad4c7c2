/*
 * A WinForms control that collects element search criteria: name, description, category, template,
 * element type, search root, a sub-element flag and up to three attribute value queries. Each
 * value lives in a trimmed backing field that both the property setters and the child controls'
 * event handlers write. Callers set Database and the string properties, then call UpdateContents
 * to push those values into the text boxes and fill the category, template and type combo boxes.
 * User edits update the matching property and raise FieldUpdated. Attribute mode, toggled by
 * FindElementsByAttribute, hides the category and type combos and stacks three
 * AFSearchOperationCtrl instances under the template combo, and relayout is deferred through a
 * flag that two overrides consume once. Settings round-trip through UserSettings, and static
 * helpers run a search from an AFElementCriteria.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI
{
    internal partial class AFElementCriteriaCtrl : AFBaseUserControl
    {

        /// <summary>
        /// Sub-key appended to the caller's registry name in SaveToRegistry and
        /// RestoreFromRegistry; for a caller name of Search the settings are read and written under
        /// Search\AFElementCriteria.
        /// </summary>
        protected const string kRegistryPath = "AFElementCriteria";

        #region Private Variables

        protected AFElementType mAFElementType = AFElementType.Any;
        protected bool mbEnableElementName = true;
        protected string mElementName = String.Empty;
        protected string mElementDescription = String.Empty;
        /// <summary>
        /// Category and template start at the localized all entry, so the fill methods select that
        /// entry until a specific name is stored.
        /// </summary>
        protected string mCategory = OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry;
        protected string mElementTemplate = OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry;
        protected string mRootElementString = String.Empty;

        protected AFElement mRootElement;
        /// <summary>
        /// Backing field for IncludeSubElements; UpdateContents copies it into the check box, and
        /// the check box handler writes it back.
        /// </summary>
        protected bool bIncludeSubElements = false;

        protected AFDatabase mDatabase;
        /// <summary>
        /// Backing field for FindElementsByAttribute; true switches the control into attribute
        /// mode, with the operation controls shown and the category and type combos hidden.
        /// </summary>
        bool mFindElementsByAttributesOnly = false;
        /// <summary>
        /// Overwritten by every read of AttributeValueQueries, so it holds the last array read or
        /// assigned rather than a live view of the operation controls.
        /// </summary>
        private AFAttributeValueQuery[] mAttributeValueQueries;

        private Size mOriginalMinimumSize;
        private Point mComboTemplateOriginalLocation;
        private Point mTemplateLabelOriginalLocation;

        /// <summary>
        /// Stored even in design mode; the check box visibility it controls is applied by the
        /// setter at run time and again in OnLoad.
        /// </summary>
        private bool mAllowFindElementByAttributes = false;

        /// <summary>
        /// Starts true so the first post-process or pre-relayout pass arranges the search controls
        /// for the current mode.
        /// </summary>
        private bool mRelayOutTheSearchControls = true;

        #endregion

        /// <summary>
        /// InitializeComponent must run first, because every later statement touches controls it
        /// creates.
        /// </summary>
        public AFElementCriteriaCtrl()
        {
            InitializeComponent();

            txtSearchRoot.IgnoreCancelKey = true;
            // Snapshots of the designer-assigned minimum size and template combo and label
            // positions, taken before any relayout moves them.
            OriginalMinimumSize = this.MinimumSize;
            ComboTemplateOriginalLocation = comboTemplate.Location;
            TemplateLabelOriginalLocation = labelTemplate.Location;

            txtSearchRoot.TextCue = OSIsoft.AF.UI.Properties.Resources.LABEL_AdvancedFindSearchRootTextCue;

            NoLayoutAdjustmentRequired = false;

            // All three operation controls share one handler, so an edit in any of them surfaces
            // as this control's FieldUpdated.
            afSearchOperationCtrl1.FieldUpdated += new AFSearchOperationCtrl.FieldUpdatedEventHandler(afSearchOperationCtrl_FieldUpdated);
            afSearchOperationCtrl2.FieldUpdated += new AFSearchOperationCtrl.FieldUpdatedEventHandler(afSearchOperationCtrl_FieldUpdated);
            afSearchOperationCtrl3.FieldUpdated += new AFSearchOperationCtrl.FieldUpdatedEventHandler(afSearchOperationCtrl_FieldUpdated);

            txtSearchRoot.InvalidElementFormat = Properties.Resources.ERR_SearchRootNotFound;
        }

        /// <summary>
        /// Passes the operation control's EventArgs through unchanged; OnFieldUpdated still
        /// suppresses the event until this control's handle exists.
        /// </summary>
        void afSearchOperationCtrl_FieldUpdated(object sender, EventArgs e)
        {
            OnFieldUpdated(e);
        }

        /// <summary>
        /// Builds a fresh array in control order from each operation control's current query, so
        /// the result always has length 3, whatever was assigned earlier.
        /// </summary>
        AFAttributeValueQuery[] GetAttributeValueQueries()
        {
            List<AFAttributeValueQuery> queries = new List<AFAttributeValueQuery>();
            queries.Add(this.afSearchOperationCtrl1.AttributeValueQuery);
            queries.Add(this.afSearchOperationCtrl2.AttributeValueQuery);
            queries.Add(this.afSearchOperationCtrl3.AttributeValueQuery);

            return queries.ToArray();
        }

        /// <summary>
        /// An array of up to three <see cref="AFAttributeValueQuery"/> objects containing logic to define 
        /// the query criteria.
        /// </summary>
        [Category("AF")]
        [Description("Gets or sets the array of attribute value queries. Currently the maximum length accepted is 3.")]
        [System.ComponentModel.DefaultValue(null)]
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public AFAttributeValueQuery[] AttributeValueQueries
        {
            get
            {
                // Reading rebuilds the array from the controls, so it reflects the user's edits
                // rather than the array last assigned.
                mAttributeValueQueries = GetAttributeValueQueries();
                return mAttributeValueQueries;
            }
            set
            {
                this.mAttributeValueQueries = value;

                // One blank query instance fills every slot the input leaves empty. Slots map by
                // position: a one-element array sets control 1 and blanks controls 2 and 3, a null
                // array blanks all three, and elements past index 2 are ignored.
                AFAttributeValueQuery noFilter = new AFAttributeValueQuery(); //unassigned AFAttributeValueQuery
                if (value != null && value.Length >= 1)
                {
                    this.afSearchOperationCtrl1.AttributeValueQuery = value[0];
                }
                else
                {
                    this.afSearchOperationCtrl1.AttributeValueQuery = noFilter;
                }
                if (value != null && value.Length >= 2)
                {
                    this.afSearchOperationCtrl2.AttributeValueQuery = value[1];
                }
                else
                {
                    this.afSearchOperationCtrl2.AttributeValueQuery = noFilter;
                }
                if (value != null && value.Length >= 3)
                {
                    this.afSearchOperationCtrl3.AttributeValueQuery = value[2];
                }
                else
                {
                    this.afSearchOperationCtrl3.AttributeValueQuery = noFilter;
                }
            }
        }

        /// <summary>
        /// Get the AF Element Template used in the AFSearchOperationCtrl's to specify the attribute used in the query.
        /// </summary>
        private AFElementTemplate GetOperationControlsTemplate()
        {
            // Controls are checked in order 1, 2, 3, and the first with a valid query supplies the
            // template, so later controls are ignored once an earlier one qualifies; null means
            // none has a valid query.
            if (this.afSearchOperationCtrl1.IsValidAttributeValueQuery)
            {
                return this.afSearchOperationCtrl1.ElementTemplate;
            }
            if (this.afSearchOperationCtrl2.IsValidAttributeValueQuery)
            {
                return this.afSearchOperationCtrl2.ElementTemplate;
            }
            if (this.afSearchOperationCtrl3.IsValidAttributeValueQuery)
            {
                return this.afSearchOperationCtrl3.ElementTemplate;
            }
            return null;
        }

        /// <summary>
        /// Check the AFSearchOperationCtrl's to see if their AF Element Templates are uninitialized,
        /// and there is no AFAttributeValueQuery defined.
        /// </summary>
        /// <returns>True if no AFAttributeValueQuery nor AFElementTemplate defined.</returns>
        private bool OperationControlsUninitialized()
        {
            // True when no operation control holds a valid query, or when the first valid one
            // reports a null template.
            AFElementTemplate template = GetOperationControlsTemplate();
            if (template == null)
            {
                return true;
            }
            return false;
        }

        #region General Work Required
        /// <summary>
        /// Flags general work after every resize; DoGeneralWork lays the rows out against
        /// ClientSize.Width, which a resize changes.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            GeneralWorkRequired = true;
        }

        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();

            // With automatic child layout turned off, the designer positions are left untouched.
            if (!this.AutoLayoutChildren)
            {
                return;
            }

            try
            {
                // Set the element search root drop down control and their labels
                Control[] controls1 = new Control[3];
                // The first row is the search-root label, picker and sub-element check box; the
                // same sequence of calls follows for the name row, so both rows are fitted to the
                // same client width.
                controls1[0] = label3;
                controls1[1] = txtSearchRoot;
                controls1[2] = chkSearchSubElements;

                DrawingHelper.EnsureHorizontalOrder(controls1);
                DrawingHelper.LayoutControlsHorizontal(controls1,
                                                        txtSearchRoot,
                                                        -1,
                                                        false,
                                                        this.ClientSize.Width);


                // Set the element name controls
                Control[] controls2 = new Control[3];
                controls2[0] = label1;
                controls2[1] = txtName;
                controls2[2] = chkSearchByAttributes;

                DrawingHelper.EnsureHorizontalOrder(controls2);
                // Once both rows are placed, the check box lying further right is passed first to
                // DrawingHelper.AdjustLeft, together with the other check box and the text box
                // from its own row.
                DrawingHelper.LayoutControlsHorizontal(controls2,
                                                        txtName,
                                                        -1,
                                                        false,
                                                        this.ClientSize.Width);


                // Make sure the second column of items lines up
                if (this.chkSearchSubElements.Left < this.chkSearchByAttributes.Left)
                {
                    // Check box under
                    DrawingHelper.AdjustLeft(chkSearchByAttributes,
                                                chkSearchSubElements,
                                                txtName);
                }
                else
                {
                    // Check box above
                    DrawingHelper.AdjustLeft(chkSearchSubElements,
                                                chkSearchByAttributes,
                                                txtSearchRoot);
                }
            }
            catch (Exception eX)
            {
                // Layout failures are only written to debug output, so a resize never throws out
                // of this method.
                System.Diagnostics.Debug.WriteLine(eX);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Plain accessors over the snapshot fields; in this file each is set only in the
        /// constructor.
        /// </summary>
        private Size OriginalMinimumSize
        {
            get { return this.mOriginalMinimumSize; }
            set { this.mOriginalMinimumSize = value; }
        }

        private Point ComboTemplateOriginalLocation
        {
            get { return this.mComboTemplateOriginalLocation; }
            set { this.mComboTemplateOriginalLocation = value; }
        }

        private Point TemplateLabelOriginalLocation
        {
            get { return this.mTemplateLabelOriginalLocation; }
            set { this.mTemplateLabelOriginalLocation = value; }
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Returns an empty list rather than null when the criteria or its database is missing. A
        /// negative StartingIndex is clamped, so -5 searches from 0. The as cast yields null if
        /// Find returns any other collection type.
        /// </summary>
        static public AFNamedCollectionList<AFElement> FindElements(AFElementCriteria criteria)
        {
            AFNamedCollectionList<AFElement> col = new AFNamedCollectionList<AFElement>();

            if ((criteria == null) || (criteria.Database == null))
            {
                return col;
            }

            col = criteria.Find(criteria.StartingIndex >= 0 ? criteria.StartingIndex : 0) as AFNamedCollectionList<AFElement>;
            return col;
        }

        /// <summary>
        /// Unlike FindElements, this yields null rather than an empty object when the criteria or
        /// its database is missing; otherwise it returns the criteria's own ElementSearchObject.
        /// </summary>
        static public OSIsoft.AF.Search.AFElementSearch SearchElements(AFElementCriteria criteria)
        {
            OSIsoft.AF.Search.AFElementSearch afElementSearch = null;

            if ((criteria == null) || (criteria.Database == null))
            {
                return afElementSearch;
            }

            afElementSearch = criteria.ElementSearchObject;
            return afElementSearch;
        }
        #endregion

        #region Public Interface
        #region AF Values

        /// <summary>
        /// Flag to show or hide the FindByAttributes checkbox.
        /// </summary>
        [Category("AF")]
        [Description("Gets or sets the flag enable or disable the controls support find by attributes.")]
        [System.ComponentModel.DefaultValue(false)]
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool AllowFindElementByAttributes
        {
            get
            {
                return this.mAllowFindElementByAttributes;
            }
            set
            {
                // The flag is always stored, but the check box visibility is applied only outside
                // design mode; OnLoad reapplies it, so a value set before loading still takes
                // effect.
                this.mAllowFindElementByAttributes = value;
                if (this.DesignMode)
                {
                    return;
                }
                chkSearchByAttributes.Visible = value;
            }
        }

        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool FindElementsByAttribute
        {
            get { return mFindElementsByAttributesOnly; }
            set
            {
                // The refill runs only on a real change, because attribute mode drops the all
                // entry from the template combo and changes how its selection is chosen.
                bool bFillTemplate = !(this.mFindElementsByAttributesOnly == value);
                try
                {
                    // While Initializing is set, chkSearchByAttributes_CheckedChanged returns
                    // early, so setting Checked here does not re-enter this setter; the finally
                    // block clears the flag even if the refill throws.
                    this.Initializing = true;
                    chkSearchByAttributes.Checked = value;
                    this.mFindElementsByAttributesOnly = value;

                    if (bFillTemplate)
                    {
                        FillTemplateCombo(this.Database);
                        // Schedules a relayout so that either the category and type combos or the
                        // operation controls are shown, to match the new mode.
                        this.RelayOutTheSearchControls = true;
                    }
                }
                finally
                {
                    this.Initializing = false;
                }
            }
        }
        #endregion
        #region Events

        public delegate void FieldUpdatedEventHandler(object sender, EventArgs e);
        [Category("AF"), Description("Event Handler for when one of the fields is updated by the user.")]
        public event FieldUpdatedEventHandler FieldUpdated;
        /// <summary>
        /// Raised only once the window handle exists, so changes made during construction or before
        /// the control is shown notify no one.
        /// </summary>
        protected virtual void OnFieldUpdated(EventArgs e)
        {
            if (this.IsHandleCreated)
            {
                if (FieldUpdated != null)
                {
                    FieldUpdated(this, e);
                }
            }
        }
        #endregion
        #region Database
        [Bindable(false), Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public AFDatabase Database
        {
            get
            {
                return mDatabase;
            }
            set
            {
                // Only the field and the search-root picker are updated; the combo boxes keep
                // their old contents until UpdateContents or a FindElementsByAttribute change
                // refills them.
                this.mDatabase = value;
                txtSearchRoot.Database = value;
            }
        }
        #endregion
        #region Element Name
        [Category("AF"), Description("The elements name or mask to use in the query."), Bindable(false), Browsable(true)]
        [Localizable(true)]
        [System.ComponentModel.DefaultValue("")]
        public string ElementName
        {
            get
            {
                return mElementName;
            }
            set
            {
                // A null value becomes empty and surrounding spaces are dropped, so "  Pump 1 " is
                // stored as "Pump 1"; the description, category, template and root string setters
                // follow the same rule.
                if (value == null)
                {
                    value = string.Empty;
                }
                this.mElementName = value.Trim();
            }
        }
        #endregion
        #region Element Description
        [Category("AF"), Description("The elements description to use in the query."), Bindable(false), Browsable(true)]
        [Localizable(true)]
        [System.ComponentModel.DefaultValue("")]
        public string ElementDescription
        {
            get
            {
                return mElementDescription;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                this.mElementDescription = value.Trim();
            }
        }
        #endregion
        #region Element Type
        [Bindable(false), Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public AFElementType AFElementType
        {
            get
            {
                return mAFElementType;
            }
            set
            {
                // Stored only; the type combo is synchronized from this value when FillTypeCombo
                // runs.
                this.mAFElementType = value;
            }
        }
        #endregion
        #region Include Sub Elements

        /// <summary>
        /// Used to set wether the search should only be performed on the root elements or if it should include any sub elements
        /// </summary>
        [Category("AF"), Description("Used to limit elements search to root elements only."), Bindable(false), Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        public bool IncludeSubElements
        {
            get
            {
                return bIncludeSubElements;
            }
            set
            {
                // Stored only; UpdateContents copies it into chkSearchSubElements.
                bIncludeSubElements = value;
            }
        }
        #endregion
        #region Category
        [Category("AF"), Description("The elements category to use in the query."), Bindable(false), Browsable(true)]
        [Localizable(true)]
        [System.ComponentModel.DefaultValue("<All>")]
        public string Category
        {
            get
            {
                return mCategory;
            }
            set
            {
                if (value == null)
                {
                    // An empty value stored here makes FillCategoryCombo fall back to selecting
                    // the all entry.
                    value = string.Empty;
                }
                this.mCategory = value.Trim();
            }
        }
        #endregion
        #region Template Name/AFElementTemplate
        [Bindable(false), Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public string ElementTemplate
        {
            get
            {
                return mElementTemplate;
            }
            set
            {
                // FillTemplateCombo selects this name when it is non-empty, unless a valid
                // operation query in attribute mode supplies another template.
                if (value == null)
                {
                    value = string.Empty;
                }
                mElementTemplate = value.Trim();
            }
        }
        #endregion
        #region Root Element
        [Bindable(false), Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public AFElement RootElement
        {
            get
            {
                // Read from the picker each time, so it gives the element the picker holds,
                // independent of RootElementString.
                return txtSearchRoot.AFElement;
            }
        }
        [Category("AF"), Description("The root element to use as a starting place for the search."), Bindable(false), Browsable(true)]
        [Localizable(true)]
        [System.ComponentModel.DefaultValue("")]
        public string RootElementString
        {
            get
            {
                return mRootElementString;
            }
            set
            {
                // Only the text is kept here; UpdateContents copies it into the picker, and
                // RootElement reads the picker's element.
                if (value == null)
                {
                    value = string.Empty;
                }
                this.mRootElementString = value.Trim();
            }
        }
        #endregion
        #region Save/Restore
        /// <summary>
        /// Save the current settings to the registry
        /// </summary>
        /// <param name="registryName">The registry key to use.</param>
        public void SaveToRegistry(string registryName)
        {
            // A null or empty name skips saving entirely.
            if (string.IsNullOrEmpty(registryName))
            {
                return;
            }

            string fullName = registryName + "\\" + kRegistryPath;

            UserSettings.SaveInt(fullName, "ElementType", (int)this.AFElementType);
            UserSettings.SaveBool(fullName, "IncludeSubElements", IncludeSubElements);
            UserSettings.SaveBool(fullName, "FindElementsByAttributes", this.FindElementsByAttribute);
            UserSettings.SaveRegistryString(fullName, "RootElementString", RootElementString);
            UserSettings.SaveRegistryString(fullName, "ElementName", ElementName);
            UserSettings.SaveRegistryString(fullName, "Category", Category);
            UserSettings.SaveRegistryString(fullName, "ElementTemplate", ElementTemplate);
            // Reading AttributeValueQueries rebuilds the array from the controls, so the three
            // queries are saved as currently edited.
            UserSettings.SaveAttributeValueQueries(fullName, "AFAttributeValueQuery", this.AttributeValueQueries);
        }
       /// <summary>
        /// Restore the current settings from the registry
        /// </summary>
        /// <param name="registryName">The registry key to use.</param>
        public void RestoreFromRegistry(string registryName)
        {
            // A null or empty name skips restoring, leaving every property as it is.
            if (string.IsNullOrEmpty(registryName))
            {
                return;
            }

            string keyName = registryName + "\\" + kRegistryPath;

            // Each current value is passed as the default, so a missing registry entry leaves that
            // property unchanged.
            AFElementType = (AFElementType)UserSettings.GetInt(keyName, "ElementType", (int)AFElementType);
            IncludeSubElements = UserSettings.GetBool(keyName, "IncludeSubElements", IncludeSubElements);
            // FindElementsByAttribute is restored before the queries. If its value changes, the
            // template combo is refilled from the operation controls as they stand, before the
            // restored queries reach them on the last line.
            FindElementsByAttribute = UserSettings.GetBool(keyName, "FindElementsByAttributes", FindElementsByAttribute);
            RootElementString = UserSettings.GetRegistryString(keyName, "RootElementString", RootElementString);
            ElementName = UserSettings.GetRegistryString(keyName, "ElementName", ElementName);
            Category = UserSettings.GetRegistryString(keyName, "Category", Category);
            ElementTemplate = UserSettings.GetRegistryString(keyName, "ElementTemplate", ElementTemplate);
            // Unlike the other settings this one has no fallback: whatever
            // RestoreAttributeValueQueries returns is assigned, and a null return blanks all three
            // operation controls.
            this.AttributeValueQueries = UserSettings.RestoreAttributeValueQueries(keyName, "AFAttributeValueQuery");
        }
        #endregion
        #region Update Context
        /// <summary>
        /// Manually load up the displayed values from the current settings
        /// </summary>
        public void UpdateContents()
        {
            // Currently RootElement is read only, RootElementString must be set for it to get set to show up
            txtName.Enabled = EnableElementName;
            // Setting Text raises TextChanged, whose handler stores the trimmed text back into
            // ElementName and raises FieldUpdated once the handle exists.
            txtName.Text = ElementName == null ? String.Empty : ElementName.Trim();

            this.txtSearchRoot.Text = RootElementString == null ? String.Empty : RootElementString.Trim();
            // Assigning Checked raises CheckedChanged only when the value differs; the handler
            // writes IncludeSubElements back and raises FieldUpdated.
            chkSearchSubElements.Checked = IncludeSubElements;

            EnableDescription();
            // FillCombos reads Database, Category, ElementTemplate and AFElementType, so those
            // must be set before UpdateContents is called.
            FillCombos();
        }

        private void EnableDescription()
        {
            // The description box is enabled only when a database exists and
            // AFHelper.PISystemVersionIsMinimum accepts its PI System for version 2.7; otherwise
            // any stored description is cleared.
            if (Database == null || !AFHelper.PISystemVersionIsMinimum(Database.PISystem, new Version(2, 7)))
            {
                ElementDescription = String.Empty;
                txtDescription.Enabled = false;
            }
            else
                txtDescription.Enabled = true;

            // Setting Text fires txtDescription_TextChanged, which writes the trimmed text back to
            // ElementDescription.
            txtDescription.Text = ElementDescription;
        }
        #endregion

        #region Element Name Enable

        /// <summary>
        /// Used to enable/disable the entry of the element name.
        /// </summary>
        [Category("AF"), Description("Enable baseElements name."), Bindable(false), Browsable(true)]
        [System.ComponentModel.DefaultValue(true)]
        public bool EnableElementName
        {
            get
            {
                return this.mbEnableElementName;
            }

            set
            {
                // Takes effect only when UpdateContents next assigns txtName.Enabled.
                this.mbEnableElementName = value;
            }
        }
        #endregion

        #region Combo Element Template

        /// <summary>
        /// Element Template Selection value from comboTemplate.
        /// </summary>
        [Bindable(false), Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public AFElementTemplate ComboElementTemplate
        {
            get
            {
                // Yields null when the selection is not an AFElementTemplate, such as the all
                // entry string that FillTemplateCombo adds outside attribute mode.
                return (comboTemplate == null) ? null : comboTemplate.AFSelection as AFElementTemplate;
            }
            set
            {
                comboTemplate.AFSelection = value;
            }
        }

        #endregion Combo Element Template

        #region Current root element string in the autocomplete box

        /// <summary>
        /// Current root element string in the autocomplete box, whether or not it's long enough to qualify as a search root.
        /// This will be the same as RootElementString if the search text is longer than three characters.
        /// If the search text is only one or two characters, RootElementString will be empty, but this property will have a value.
        /// </summary>
        [Bindable(false), Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public string CurrentRootElementString
        {
            get
            {
                // Reads the picker's text directly, whereas RootElementString changes only when
                // the picker raises AFElementUpdated.
                return this.txtSearchRoot.Text.Trim();
            }
        }
        #endregion
        #endregion

        #region Private Methods
        private void FillTypeCombo()
        {
            // Eight type labels are added in a fixed order, and then the current AFElementType is
            // selected; GetElementType later maps a selected index back through the label text.
            comboType.Items.Clear();
            comboType.Items.Add(AFHelper.GetElementTypeString(AFElementType.Any));
            comboType.Items.Add(AFHelper.GetElementTypeString(AFElementType.Boundary));
            comboType.Items.Add(AFHelper.GetElementTypeString(AFElementType.Flow));
            comboType.Items.Add(AFHelper.GetElementTypeString(AFElementType.Measurement));
            comboType.Items.Add(AFHelper.GetElementTypeString(AFElementType.Node));
            comboType.Items.Add(AFHelper.GetElementTypeString(AFElementType.None));
            comboType.Items.Add(AFHelper.GetElementTypeString(AFElementType.Other));
            comboType.Items.Add(AFHelper.GetElementTypeString(AFElementType.Transfer));
            SetElementType(this.AFElementType);
        }

        protected void SetElementType(AFElementType type)
        {
            // The type's resource label is looked up among the combo items. If the label is
            // missing or the type matches no case, the index stays -1 and the current selection is
            // left unchanged.
            int nIndex = -1;
            switch (type)
            {
                case AFElementType.Any:
                    nIndex = comboType.Items.IndexOf(Properties.Resources.LABEL_ElementTypeAny);
                    break;
                case AFElementType.Boundary:
                    nIndex = comboType.Items.IndexOf(Properties.Resources.LABEL_ElementTypeBoundary);
                    break;
                case AFElementType.Flow:
                    nIndex = comboType.Items.IndexOf(Properties.Resources.LABEL_ElementTypeFlow);
                    break;
                case AFElementType.Measurement:
                    nIndex = comboType.Items.IndexOf(Properties.Resources.LABEL_ElementTypeMeasurement);
                    break;
                case AFElementType.Node:
                    nIndex = comboType.Items.IndexOf(Properties.Resources.LABEL_ElementTypeNode);
                    break;
                case AFElementType.None:
                    nIndex = comboType.Items.IndexOf(Properties.Resources.LABEL_ElementTypeNone);
                    break;
                case AFElementType.Other:
                    nIndex = comboType.Items.IndexOf(Properties.Resources.LABEL_ElementTypeOther);
                    break;
                case AFElementType.Transfer:
                    nIndex = comboType.Items.IndexOf(Properties.Resources.LABEL_ElementTypeTransfer);
                    break;
            }
            if (nIndex >= 0)
            {
                comboType.SelectedIndex = nIndex;
            }
        }

        private void FillCombos()
        {
            // Categories are filled first, then templates, then types; the template fill also
            // pushes its selection into the operation controls when attribute mode is on.
            FillCategoryCombo(Database);
            FillTemplateCombo(Database);
            FillTypeCombo();
        }

        private void FillCategoryCombo(AFDatabase database)
        {
            // The whole rebuild runs under mLockObject, including the early return for a missing
            // database.
            lock (mLockObject)
            {
                comboCategory.Items.Clear();

                // With no database the combo is left empty, without even the all entry.
                if (database == null)
                {
                    return;
                }

                // Index 0 holds the all entry and is selected before the category names are
                // appended after it.
                comboCategory.Items.Add(OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry);
                comboCategory.SelectedIndex = 0;

                if (database != null)
                {
                    comboCategory.PrepareSort(database.ElementCategories);
                    foreach (AFCategory category in database.ElementCategories)
                    {
                        comboCategory.Items.Add(category.Name);
                    }
                }

                // An empty Category selects the all entry; otherwise the stored name is passed to
                // SelectIndex.
                string sCategory = string.Empty;
                if ((Category != null) && (Category.Length > 0))
                {
                    sCategory = Category;
                }
                else
                {
                    sCategory = OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry;
                }
                SelectIndex(comboCategory, sCategory);
            }
        }

        private void FillTemplateCombo(AFDatabase database)
        {
            lock (mLockObject)
            {
                comboTemplate.Items.Clear();

                if (database == null)
                {
                    //default, in case the search root gets reset.   Without this it would ignore the combo change that
                    //may be attempted.   
                    SetSearchElementTemplate();
                    return;
                }

                // Outside attribute mode the all entry is placed first at index 0; in attribute
                // mode the list holds only templates.
                if (!this.FindElementsByAttribute)
                {
                    comboTemplate.Items.Add(OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry);
                    comboTemplate.SelectedIndex = 0;
                }

                if (database != null)
                {
                    comboTemplate.PrepareSort(database.ElementTemplates);
                    foreach (AFElementTemplate temp in database.ElementTemplates)
                    {
                        if (temp != null)
                        {
                            // Only templates whose InstanceType is AFElement or AFModel are
                            // listed; templates for any other instance type, and null entries, are
                            // skipped.
                            if ((temp.InstanceType == typeof(AFElement))
                                || (temp.InstanceType == typeof(OSIsoft.AF.Modeling.AFModel)))
                            {
                                comboTemplate.Items.Add(temp);
                            }
                        }
                    }
                }

                // Set select the proper element for the template combo box
                string strSelected = String.Empty;
                // Order of priority: a stored ElementTemplate name, or else the all entry outside
                // attribute mode; in attribute mode a template from a valid operation query
                // overrides both.
                if (!String.IsNullOrEmpty(this.mElementTemplate))
                {
                    strSelected = ElementTemplate;
                }
                else if(!this.FindElementsByAttribute)
                {
                    strSelected = OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry;
                }

                // For example, in attribute mode with operation control 2 holding a valid query on
                // template Pump, Pump is selected whatever ElementTemplate says. With no valid
                // query and no stored name, the first listed template at index 0 is selected.
                if (this.FindElementsByAttribute && comboTemplate.Items.Count > 0)
                {
                    AFElementTemplate operationTemplate = GetOperationControlsTemplate();
                    if (operationTemplate != null)
                    {
                        strSelected = operationTemplate.Name;
                    }
                    else if (String.IsNullOrEmpty(strSelected))
                    {
                        comboTemplate.SelectedIndex = 0;
                    }
                }

                if (!String.IsNullOrEmpty(strSelected))
                {
                    SelectIndex(comboTemplate, strSelected);
                }

                // Pushes the final selection into the three operation controls; outside attribute
                // mode this does nothing.
                SetSearchElementTemplate();
            }
        }

        /// <summary>
        /// Get the AFElementType that corresponds to the given item from the Entity Type combo box.
        /// </summary>
        protected AFElementType GetElementType(int index)
        {
            // Any is returned for an out-of-range index, such as -1 when nothing is selected, and
            // for an item that is not a string or is empty.
            AFElementType nType = AFElementType.Any; // default

            if ((index >= 0) && (index < this.comboType.Items.Count))
            {
                string type = this.comboType.Items[index] as string;

                if (!string.IsNullOrEmpty(type))
                {
                    nType = AFHelper.GetElementType(type);
                }
            }

            return nType;
        }

        #region Event Handlers
        private void txtSearchRoot_AFElementUpdated(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Copies the picker's trimmed text into RootElementString on each AFElementUpdated,
            // then notifies listeners.
            this.RootElementString = this.txtSearchRoot.Text.Trim();
            OnFieldUpdated(EventArgs.Empty);
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke and on programmatic Text assignment, including the one in
            // UpdateContents.
            ElementName = txtName.Text.Trim();
            OnFieldUpdated(EventArgs.Empty);
        }

        private void txtDescription_TextChanged(object sender, EventArgs e)
        {
            ElementDescription = txtDescription.Text.Trim();
            OnFieldUpdated(EventArgs.Empty);
        }

        private void comboCategory_SelectionChangeCommitted(object sender, EventArgs e)
        {
            int index = comboCategory.SelectedIndex;
            // A commit with no selection (-1) is ignored and raises no FieldUpdated.
            if (0 <= index)
            {
                Category = comboCategory.Items[index].ToString();
                OnFieldUpdated(EventArgs.Empty);
            }
        }

        private void SetSearchElementTemplate()
        {
            // Outside attribute mode the operation controls are left untouched.
            if (!this.FindElementsByAttribute)
            {
                return;
            }

            AFElementTemplate template = comboTemplate.AFSelection as AFElementTemplate;
            //we don't have to handle the case where the element template is null, because the OperationalControl
            //knows how to respond to it.
            if (IsHandleCreated || (template != null))
            {
                // Before the handle exists, a null selection is not pushed, so templates already
                // in the operation controls survive early fills; once the handle exists, null is
                // passed through as well.
                this.afSearchOperationCtrl1.ElementTemplate = template;
                this.afSearchOperationCtrl2.ElementTemplate = template;
                this.afSearchOperationCtrl3.ElementTemplate = template;
            }
        }

        private void comboTemplate_SelectionChangeCommitted(object sender, EventArgs e)
        {
            try
            {
                // In attribute mode a new choice only retargets the operation controls;
                // ElementTemplate is not updated.
                if (this.AllowFindElementByAttributes && this.FindElementsByAttribute)
                {
                    SetSearchElementTemplate();
                    return;
                }

                int index = comboTemplate.SelectedIndex;
                if (0 <= index)
                {
                    // Written to the field directly, bypassing the trimming setter; the item text
                    // is either a template name or the all entry.
                    mElementTemplate = comboTemplate.Items[index].ToString();
                }

            }
            finally
            {
                // The finally block raises FieldUpdated on both paths, including the early return
                // in attribute mode.
                OnFieldUpdated(EventArgs.Empty);
            }
        }

        private void comboType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The index is mapped through the item text, so an unknown or missing selection falls
            // back to Any.
            this.AFElementType = GetElementType(this.comboType.SelectedIndex);

            OnFieldUpdated(EventArgs.Empty);
        }

        private void chkSearchSubElements_CheckedChanged(object sender, EventArgs e)
        {
            IncludeSubElements = chkSearchSubElements.Checked;

            OnFieldUpdated(EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Stacks toAdjust directly below adjustFrom. It moves right to adjustFrom's left edge but
        /// never left, copies the width unless AutoSize is set, and sets Top to adjustFrom.Bottom
        /// plus its own top margin; for example, Bottom 120 and margin 3 give Top 123.
        /// </summary>
        private void AdjustPositionAndWidth(Control toAdjust, Control adjustFrom, bool visible)
        {
            if (toAdjust == null || adjustFrom == null)
            {
                return;
            }

            if (toAdjust.Left < adjustFrom.Left)
            {
                toAdjust.Left = adjustFrom.Left;
            }
            if (!toAdjust.AutoSize)
            {
                toAdjust.Width = adjustFrom.Width;
            }

            toAdjust.Top = adjustFrom.Bottom + toAdjust.Margin.Top;

            toAdjust.Visible = visible;
        }

        /// <summary>
        /// Aligns only the left edge, again moving right but never left; the vertical position is
        /// left to the CenterInVertical calls.
        /// </summary>
        private void AdjustLabelPosition(Control toAdjust, Control adjustFrom, bool visible)
        {
            if (toAdjust == null || adjustFrom == null)
            {
                return;
            }

            if (toAdjust.Left < adjustFrom.Left)
            {
                toAdjust.Left = adjustFrom.Left;
            }

            toAdjust.Visible = visible;
        }
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // A font change alters control sizes, so the search controls are scheduled for
            // relayout.
            RelayOutTheSearchControls = true;
        }

        protected bool RelayOutTheSearchControls
        {
            get
            {
                return this.mRelayOutTheSearchControls;
            }
            set
            {
                this.mRelayOutTheSearchControls = value;
                // Only setting true requests a post-process event; setting false just clears the
                // pending flag, which is how the two consumers mark the work as done.
                if (value == true)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Update the layout and visibility of labels and controls
        /// </summary>
        private void RelayOutSearchControls()
        {
            // Skipped in the designer and when automatic child layout is off, leaving designer
            // positions as they are.
            if (this.DesignMode || !this.AutoLayoutChildren)
            {
                return;
            }

            try
            {
                // Layout is suspended for the batch of moves and resumed in the finally block even
                // if a step throws; exceptions are only written to debug output.
                this.SuspendLayout();

                // Normal mode applies when the feature is not allowed or the check box is
                // unchecked, so a checked but disallowed check box still yields the normal layout.
                if (!this.AllowFindElementByAttributes || !this.chkSearchByAttributes.Checked)
                {
                    //hide the operational controls
                    labelQueryValues.Visible = false;
                    this.afSearchOperationCtrl1.Visible = false;
                    this.afSearchOperationCtrl2.Visible = false;
                    this.afSearchOperationCtrl3.Visible = false;

                    this.AdjustLabelPosition(labelCategory, this.label1, true);
                    this.AdjustLabelPosition(labelTemplate, this.label1, true);
                    this.AdjustLabelPosition(labelType, this.label1, true);

                    // This call copies the left edge and width from the template combo; its Top is
                    // then replaced by stacking it under the description box.
                    this.AdjustPositionAndWidth(comboCategory, comboTemplate, true);
                    this.txtDescription.Top = this.txtName.Bottom + this.txtDescription.Margin.Top;
                    // The vertical chain runs name, description, category, template, type, each
                    // placed below the previous one using its own top margin, with each label
                    // centered on its combo.
                    comboCategory.Top = txtDescription.Bottom + this.comboCategory.Margin.Top;

                    DrawingHelper.CenterInVertical(labelCategory, comboCategory);
                    this.AdjustPositionAndWidth(comboTemplate, comboCategory, true);
                    DrawingHelper.CenterInVertical(this.labelTemplate, this.comboTemplate);
                    this.AdjustPositionAndWidth(comboType, comboTemplate, true);
                    DrawingHelper.CenterInVertical(this.labelType, this.comboType);
                }
                else
                {
                    //hide the combo lists for category and type
                    labelCategory.Visible = false;
                    labelType.Visible = false;
                    comboCategory.Visible = false;
                    comboType.Visible = false;

                    //set the labels and controls that are always visible on the left
                    labelQueryValues.Left = labelCategory.Left;
                    // labelQueryValues takes the hidden category label's left edge, and each
                    // operation control starts one pixel past the query label's right edge.
                    labelQueryValues.Visible = true;
                    this.afSearchOperationCtrl1.Left = labelQueryValues.Right + 1;
                    this.afSearchOperationCtrl2.Left = labelQueryValues.Right + 1;
                    this.afSearchOperationCtrl3.Left = labelQueryValues.Right + 1;

                    this.AdjustLabelPosition(labelTemplate, this.label1, true);
                    this.txtDescription.Top = this.txtName.Bottom + this.txtDescription.Margin.Top;
                    // In this mode the template combo sits directly under the description box, in
                    // the place the category combo holds in normal mode.
                    this.comboTemplate.Top = this.txtDescription.Bottom + this.comboTemplate.Margin.Top;
                    DrawingHelper.CenterInVertical(this.labelTemplate, this.comboTemplate);

                    //setup the tab order for the operands
                    this.afSearchOperationCtrl1.TabIndex = comboType.TabIndex;
                    // The three operation controls take comboType's tab index and the next two, so
                    // tabbing reaches them where the hidden type combo would be.
                    this.afSearchOperationCtrl2.TabIndex = comboType.TabIndex + 1;
                    this.afSearchOperationCtrl3.TabIndex = comboType.TabIndex + 2;

                    // The operation controls stack under the template combo, each below the
                    // previous one, taking its width unless they auto-size.
                    this.AdjustPositionAndWidth(afSearchOperationCtrl1, comboTemplate, true);
                    DrawingHelper.CenterInVertical(this.labelQueryValues, this.afSearchOperationCtrl1);
                    this.AdjustPositionAndWidth(afSearchOperationCtrl2, afSearchOperationCtrl1, true);
                    this.AdjustPositionAndWidth(afSearchOperationCtrl3, afSearchOperationCtrl2, true);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e);
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        protected override void PriorToRelayOutLabelsAndControls()
        {
            base.PriorToRelayOutLabelsAndControls();

            // The flag is cleared before relaying out, so between this method and
            // HandlePostProcessEvent the work runs once per request, in whichever runs first.
            if (this.RelayOutTheSearchControls)
            {
                this.RelayOutTheSearchControls = false;
                RelayOutSearchControls();
            }
        }

        private void chkSearchByAttributes_CheckedChanged(object sender, EventArgs e)
        {
            // Returns early while the FindElementsByAttribute setter assigns Checked, which
            // prevents re-entry into that setter.
            if (this.Initializing)
            {
                return;
            }

            this.RelayOutTheSearchControls = true;

            // Routing through the property refills the template combo whenever the mode actually
            // changes.
            this.FindElementsByAttribute = chkSearchByAttributes.Checked;
            this.OnFieldUpdated(EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Handles search UI initialization when needed after other updates such as show/hide
        /// </summary>
        protected override void HandlePostProcessEvent()
        {
            base.HandlePostProcessEvent();

            // Consumes the same flag as PriorToRelayOutLabelsAndControls, clearing it first so the
            // relayout is not repeated.
            if (RelayOutTheSearchControls)
            {
                RelayOutTheSearchControls = false;
                this.RelayOutSearchControls();
            }
        }

        /// <summary>
        /// Layout search controls.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Reapplies the visibility that the setter skips in design mode; then the current
            // template is pushed to the operation controls and a relayout is scheduled.
            this.chkSearchByAttributes.Visible = this.AllowFindElementByAttributes;

            this.SetSearchElementTemplate();

            this.RelayOutTheSearchControls = true;
        }

        /// <summary>
        /// internal method to get the value entry Control for a given AFAttributeValueQuery.
        /// </summary>
        /// <param name="query">AFAttributeValueQuery used to match the value entry Control.</param>
        /// <returns>The value entry Control that matches the given query.</returns>
        internal System.Windows.Forms.Control GetValueControl(AFAttributeValueQuery query)
        {
            // When called off the UI thread, the call is marshalled with Invoke and rerun on the
            // thread that owns the control.
            if (this.InvokeRequired)
            {
                GetValueControlDelegate control = new GetValueControlDelegate(GetValueControl);
                return this.Invoke(control, query) as Control;
            }
            else
            {
                Control control = null;
                try
                {
                    // The first control, in order 1, 2, 3, whose query matches supplies its value
                    // control; the result is null when none matches.
                    if (this.afSearchOperationCtrl1.MatchesAttributeValueQuery(query))
                    {
                        control = this.afSearchOperationCtrl1.GetValueControl();
                    }
                    else if (this.afSearchOperationCtrl2.MatchesAttributeValueQuery(query))
                    {
                        control = this.afSearchOperationCtrl2.GetValueControl();
                    }
                    else if (this.afSearchOperationCtrl3.MatchesAttributeValueQuery(query))
                    {
                        control = this.afSearchOperationCtrl3.GetValueControl();
                    }
                }
                catch (Exception)
                {
                    //allow the rest of the code to run.  The search by attribute code may break, but the rest may work.
                }
                // Any exception from the operation controls leaves control null instead of
                // propagating to the caller.
                return control;
            }
        }

        /// <summary>
        /// delegate associated with the GetValueControl to to support the ability to make thread safe calls
        /// when necessary.
        /// </summary>
        /// <param name="query">AFAttributeValueQuery used to match the value entry Control.</param>
        /// <returns>The value entry Control that matches the given query.</returns>
        private delegate Control GetValueControlDelegate(AFAttributeValueQuery query);
    }
}
