/*
 * Holds the grid control's starting layout, style and interaction state, and the constructor that
 * wires child editors, shared events and default styles. It also handles trait rows, where an
 * Apply checkbox creates or clears AF attributes and attribute templates, and looks up units of
 * measure. AfCheckBox_CheckedChanged passes the checkbox state to ApplyChanged. ApplyChanged picks
 * a branch by the kind of AFListOwningObject and ends in UpdateTraitRow, which hiding the
 * text-button editor also calls. The constructor records each style's font as a baseline, and
 * CheckRowHeight and CheckHeaderHeight only raise heights, by font height plus 10, when a font
 * needs more room.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.PropertyPage;

using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Class to inherit off of for AFGridView. Uses AFValueCell and AFValueTypedCell.
    /// </summary>
    public partial class AFGridViewBase :
        AFPropertyPage,
        IAFControlSecurity,
        IGridViewCellParent,
        IRawElementProviderFragmentRoot,
        ISelectionProvider,
        ITableProvider,
        IGridProvider
    {
        #region Protected member variables
        #region HandleDatabase
        /// <summary>
        /// Data rows, group rows and columns start as empty collections owned by this control.
        /// </summary>
        protected AFGridViewRows mRows = new AFGridViewRows();
        protected AFGridViewRows mGroupRows = new AFGridViewRows();
        protected AFGridViewColumns mColumns = new AFGridViewColumns();

        // Header height
        protected int mHeaderHeight = 23;

        // Row header width
        protected int mRowHeaderWidth = 20;

        // Indent width for grouped rows
        protected int mShiftWidth = 20;

        // Row height
        protected int mRowHeight = 24;

        /// <summary>
        /// Highlight, resize, sort and hit-test indexes start at -1, below any valid row or column
        /// index.
        /// </summary>
        protected int mHighlightedRow = -1;
        protected int mHighlightedColumn = -1;

        protected int mResizeColumnIndex = -1;

        protected int mInitialSortIndex = -1;

        /// <summary>
        /// Starts at the origin until a mouse position is recorded.
        /// </summary>
        protected System.Drawing.Point mLastMousePosition = new System.Drawing.Point(0, 0);

        protected int mHitTestDownHighlightedRow = -1;

        protected int mVisibilityExemptColumnIndex = -1;
        protected int mQualityColumnIndex = -1;

        /// <summary>
        /// Header visibility, showing all columns, moving off screen and sorting all start enabled.
        /// </summary>
        protected bool mbHeaderVisible = true;
        protected bool mbShowAllColumns = true;
        protected bool mbMoveOffScreen = true;
        protected bool mbSorted = true;

        /// <summary>
        /// The read-only background and word-ellipsis display both start on.
        /// </summary>
        protected bool mShowReadOnlyBackground = true;
        private bool mShowWordEllipsis = true;

        /// <summary>
        /// Selecting a whole group row starts enabled.
        /// </summary>
        protected bool mFullGroupRowSelection = true;

        #endregion

        #region GridProperties
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        protected string mStartingText = string.Empty;
        #endregion

        #region HandleDataBase
        #endregion

        #region Overridees
        #endregion

        #region GridMethods

        /// <summary>
        /// Starts empty, and the constructor assigns UniqueID a new Guid, so each instance gets its
        /// own value.
        /// </summary>
        protected Guid mUniqueID = Guid.Empty;
        /// <summary>
        /// Row filter and registry location start as empty strings.
        /// </summary>
        protected string mRowFilter = string.Empty;
        protected string mRegistryLocation = string.Empty;
        #endregion

        #region Drag a row
        /// <summary>
        /// Together these hold the cell under the mouse-down, the drag threshold box and the drag
        /// start time. (-1, -1), Rectangle.Empty and DateTime.MinValue are the starting values
        /// before any mouse-down.
        /// </summary>
        protected Point mHitTestDownCell = new Point(-1, -1);
        protected Rectangle mDragBoxFromMouseDown = Rectangle.Empty;
        protected DateTime mDragStart = DateTime.MinValue;
        #endregion

        /// <summary>
        /// Grid lines are dark gray and category rows wheat by default.
        /// </summary>
        protected Color mGridLineColor = Color.DarkGray;
        protected Color mCategoryColor = Color.Wheat;

        /// <summary>
        /// Both lists are filled in the constructor from AFHelper, the first with element types and
        /// the second with element and instance template types.
        /// </summary>
        private List<InstanceAndElementType> mElementTypes = new List<InstanceAndElementType>();
        private List<InstanceAndElementType> mInstanceAndElementTypes = new List<InstanceAndElementType>();

        /// <summary>
        /// Column, row and cell styles start as empty instances. The constructor copies these
        /// references into the default-style fields and records their fonts as the baselines for
        /// StyleFontChanged.
        /// </summary>
        protected DataGridViewCellStyle mDataGridViewColumnStyle = new DataGridViewCellStyle();
        protected DataGridViewCellStyle mDataGridViewRowStyle = new DataGridViewCellStyle();
        protected DataGridViewCellStyle mDataGridViewCellStyle = new DataGridViewCellStyle();

        /// <summary>
        /// Group-row and page-row styles also get font baselines and are checked by
        /// StyleFontChanged.
        /// </summary>
        protected DataGridViewCellStyle mDataGridViewGroupRowStyle = new DataGridViewCellStyle();
        protected DataGridViewCellStyle mDataGridViewPageRowStyle = new DataGridViewCellStyle();

        /// <summary>
        /// HybridDictionary keeps a small list for few entries and switches to a hashtable as it
        /// grows, which suits these lookups whose size varies.
        /// </summary>
        protected HybridDictionary mViewableColumns = new HybridDictionary();

        // Stores the highlighted rows
        protected HybridDictionary mHighlightedRows = new HybridDictionary();

        // key = column name, value = Image to use in the column
        protected HybridDictionary GridImages = new HybridDictionary();

        /// <summary>
        /// Column widths and changed data-table column names are keyed lookups that start empty.
        /// </summary>
        protected HybridDictionary mColumnWidths = new HybridDictionary();
        protected HybridDictionary mChangedDataTableChangedColumnNames = new HybridDictionary();

        /// <summary>
        /// Starts empty and holds the table's extended properties.
        /// </summary>
        protected HybridDictionary mTableExtendedProperties = new HybridDictionary();

        // Used to determine what rows are expanded
        protected HybridDictionary mExpandedRows = new HybridDictionary();

        /// <summary>
        /// Read-only cells use a backward-diagonal hatch and uninitialized cells a 90 percent
        /// hatch.
        /// </summary>
        protected HatchStyle mReadOnlyHatchStyle = HatchStyle.BackwardDiagonal;
        protected HatchStyle mUninitializedCellHatchStyle = HatchStyle.Percent90;
        #endregion

        #region Private member variables
        /// <summary>
        /// Both the attribute-value-columns dropdown and the select-attribute menu items start
        /// shown.
        /// </summary>
        private bool mShowDropDownAttributeValueColumns = true;
        private bool mShowSelectAttributeMenuItems = true;

        /// <summary>
        /// -1, below any valid column index.
        /// </summary>
        private int mSecondarySortColumn = -1;

        /// <summary>
        /// These two lists start empty and pair initial trait attributes with their traits.
        /// </summary>
        private List<IAFAttribute> mInitialTraitAttributes = new List<IAFAttribute>();
        private List<AFAttributeTrait> mInitialTraitAttributesTraits = new List<AFAttributeTrait>();

        /// <summary>
        /// Group-row image and identity are shown by default, and expressions are combined with AND
        /// by default.
        /// </summary>
        private bool mShowGroupRowImage = true;
        private bool mShowGroupRowIdentity = true;
        private bool mAndOperationOnExpressions = true;

        /// <summary>
        /// ApplyChanged appends each attribute or attribute template it adds below a '|' path, so
        /// this list holds objects made while editing traits.
        /// </summary>
        internal List<IAFAttribute> TempTraitAttributesCreated = new List<IAFAttribute>();

        /// <summary>
        /// Private object used only for locking around the wait icon.
        /// </summary>
        private object mWaitIconLockObject = new object();
        private Cursor mResizeCursor = Cursors.SizeWE;
        /// <summary>
        /// -1 is the starting value, before any tooltip scrollbar font height is stored.
        /// </summary>
        private int mToolTipScrollbarFontHeight = -1;
        private Cursor mPreviousCursor = Cursors.Default;
        /// <summary>
        /// -1 is the starting value, before any sort limit is set.
        /// </summary>
        private int mCollectionSortLimit = -1;
        #endregion

        #region Constructor and methods related to construction
        /// <summary>
        /// Creates an instance of this control
        /// </summary>
        public AFGridViewBase()
        {
            // Default colors
            DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
            // One template style is mutated in stages. Each stage is wrapped in the copy
            // constructor, so later edits to the template don't change a style already assigned.
            dataGridViewCellStyle.BackColor = SystemColors.Window;
            dataGridViewCellStyle.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle.SelectionBackColor = SystemColors.ActiveCaption;
            dataGridViewCellStyle.SelectionForeColor = SystemColors.ActiveCaptionText;
            CellStyle = new DataGridViewCellStyle(dataGridViewCellStyle);

            // Entire row highlighted
            dataGridViewCellStyle.SelectionBackColor = SystemColors.GradientInactiveCaption;
            // Row selection keeps the Window back and fore colours from the cell stage and changes
            // only the selection colours.
            dataGridViewCellStyle.SelectionForeColor = Color.Black;
            RowStyle = new DataGridViewCellStyle(dataGridViewCellStyle);


            // Header
            dataGridViewCellStyle.BackColor = SystemColors.Control;
            // The header keeps the row stage's selection colours (GradientInactiveCaption on
            // black) and replaces back and fore colours with Control and ControlText.
            dataGridViewCellStyle.ForeColor = SystemColors.ControlText;

            HeaderStyle = new DataGridViewCellStyle(dataGridViewCellStyle);
            // The three styles are assigned before InitializeComponent, and every child control
            // referenced below exists only after this call.
            InitializeComponent();

            // The context menus' image sizes are scaled with AFOperations.ScaleSize so menu icons
            // match the display scaling.
            contextMenuStripDataTable.ImageScalingSize = AFOperations.ScaleSize(contextMenuStripDataTable.ImageScalingSize);
            contextMenuStripAnalysis.ImageScalingSize = AFOperations.ScaleSize(contextMenuStripAnalysis.ImageScalingSize);

            linkMore.LinkClicked += new LinkLabelLinkClickedEventHandler(link_Click);

            // The grid's image list is replaced with the one GetGridImageList returns.
            imageList = GetGridImageList();

            // An editable dropdown that auto-completes from its own items, so a unit can be typed
            // as well as picked.
            afUOMDropDown.DropDownStyle = ComboBoxStyle.DropDown;
            afUOMDropDown.AutoCompleteSource = AutoCompleteSource.ListItems;
            afUOMDropDown.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

            // The date-time editor converts between local and universal time.
            afDateTimePicker.ConvertBetweenLocalAndUniversalTime = true;

            // Dialog-button, text, validation and visibility events of the text-button editor are
            // routed here. When it hides, AfTextButtonCtrl_VisibleChanged refreshes the trait row.
            afTextButtonCtrl.DialogButtonClick += new AFBaseUserControl.DialogButtonClickEventHandler(afTextButtonCtrl_DialogButtonClick);
            afTextButtonCtrl.TextChanged += new EventHandler(afTextButtonCtrl_TextChanged);
            afTextButtonCtrl.Validating += new System.ComponentModel.CancelEventHandler(afTextButtonCtrl_Validating);
            afTextButtonCtrl.VisibleChanged += new EventHandler(AfTextButtonCtrl_VisibleChanged);

            afValueTypedCell.TypeSelected += new TypeSelectedHandler(afValueTypedCell_TypeSelected);
            afValueTypedCell.DataTableUpdated += new AFValueTypedCell.DataTableUpdatedEventHandler(afValueTypedCell_DataTableUpdated);
            afValueTypedCell.DialogButtonPressed += new AFBaseUserControl.DialogButtonPressedEventHandler(afValueTypedCell_DialogButtonPressed);

            afElementTypeCtrl.AFElementTypeUpdated += new AFElementTypeCtrl.AFElementTypeUpdatedEventHandler(afElementTypeCtrl_AFElementTypeUpdated);
            afElementTypeCtrl.TextReadOnly = true;

            // The numeric editor runs from 0 to int.MaxValue and shows the Unlimited text at both
            // ends.
            afNumericUpDown.MinimumText = Resources.NUM_Unlimited;
            afNumericUpDown.MaximumText = Resources.NUM_Unlimited;
            afNumericUpDown.ShowMinimumText = true;
            afNumericUpDown.ShowMaximumText = true;
            afNumericUpDown.Maximum = int.MaxValue;
            afNumericUpDown.Minimum = 0;

            // The combo box lists items sorted and does not return resource items.
            afComboBoxCtrl.Sorted = true;
            afComboBoxCtrl.ReturnComboResourceItem = false;

            // One types dropdown offers only basic and array types and the other only enumeration
            // sets, neither including Object.
            afTypesDropDown.ShowBasicAndArrayTypesOnly = true;
            afTypesDropDown.IncludeObject = false;

            afEnumOnlyTypesDropDown.ShowEnumerationSetsOnly = true;
            afEnumOnlyTypesDropDown.IncludeObject = false;

            // Only direct children that exist at this point get these handlers, so controls added
            // after construction are not hooked by this loop.
            for (int i = 0; i < Controls.Count; ++i)
            {
                Control ctrl = Controls[i];

                if (ctrl != null)
                {
                    ctrl.Validating += new System.ComponentModel.CancelEventHandler(control_Validating);
                    ctrl.Validated += new EventHandler(control_Validated);
                    ctrl.SizeChanged += new EventHandler(control_SizeChanged);

                    // Same test as ctrl is IGridControl. Grid editors also get commit and cancel
                    // handlers, and are set to run inside the grid and to honour the cancel key.
                    if (ctrl as IGridControl is IGridControl)
                    {
                        IGridControl gridControl = (IGridControl)ctrl;
                        gridControl.CancelEdit += new CancelEditEventHandler(control_CancelEdit);
                        gridControl.Commit += new CommitEventHandler(control_Commit);
                        gridControl.GridViewBase = true;
                        gridControl.IgnoreCancelKey = false;
                    }
                }
            }

            // Wired after the loop, so the checkbox gets both the common handlers and this
            // trait-apply handler.
            afCheckBox.CheckedChanged += new EventHandler(AfCheckBox_CheckedChanged);

            // The default appearance is applied before CaptureInitialStyleFonts below, so the font
            // baselines reflect the styles after this step.
            SetDefaultGridAppearance();
            toolTip.SetToolTip(this, string.Empty);
            SetRowIndexes();
            UpdateScrollBars(false);
            // Element and instance template types are loaded once per instance when the control is
            // created.
            ElementTypes = AFHelper.GetElementTypes();
            InstanceAndElementTypes = AFHelper.GetElementAndInstanceTemplateTypes();
            UniqueID = Guid.NewGuid();

            // These handlers are attached to shared, application-wide event managers, not to one
            // grid.
            AFOperations.AFControlEventManager.RefreshEvent += new AFControlEventManager.RefreshEventHandler(AFControlEventManager_RefreshEvent);
            AFOperations.AFControlEventManager.ImportEvent += new AFControlEventManager.ImportEventHandler(AFControlEventManager_ImportEvent);

            // Both value editors leave passing characters to this parent control.
            afValueCell.ParentHandlesPassingCharacters = true;
            afValueTypedCell.ParentHandlesPassingCharacters = true;

            AllowDrop = true;
            UserSettings.UpdateMaximumQueryCount();
            // Records the baseline fonts that StyleFontChanged compares against. Calling it before
            // the styles are finalized would give a wrong baseline.
            CaptureInitialStyleFonts();

            NoLayoutAdjustmentRequired = true;

            refreshTimer.Tick += new EventHandler(refreshTimer_Tick);

            // The attribute-value-columns dropdown toggles open and closed and shows the
            // contextMenuStripShowAttributes menu.
            afDropDownAttributeValueColumns.ToggleOpenClose = true;
            afDropDownAttributeValueColumns.DropDownContextMenuStrip = contextMenuStripShowAttributes;
            attributeColumnsToolStripMenuItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(attributeColumnsToolStripMenuItem_DropDownItemClicked);

            // Stop these buttons from closing, since they're no-ops.
            toolStripMenuItemShowAttributes.CheckedChanged += new EventHandler(toolStripMenuItemShowAttributes_CheckedChanged);
            // These two items are marked so that clicking them doesn't close the menu.
            AFMenu.MarkAsDoNotPerformClick(toolStripMenuItemShowAttributes);
            AFMenu.MarkAsDoNotPerformClick(toolStripMenuItemSelectAttributes);

            // Placed at the top-right of the client area, using the client width at construction.
            afDropDownAttributeValueColumns.Location = new Point(ClientSize.Width - afDropDownAttributeValueColumns.Width, 0);
            afDropDownAttributeValueColumns.TabStop = false;

            // set current style
            mDefaultDataGridViewColumnStyle = mDataGridViewColumnStyle;
            mDefaultDataGridViewRowStyle = mDataGridViewRowStyle;
            mDefaultDataGridViewCellStyle = mDataGridViewCellStyle;
            mDefaultDataGridViewGroupRowStyle = mDataGridViewGroupRowStyle;
            mDefaultDataGridViewPageRowStyle = mDataGridViewPageRowStyle;

            // subscribe to event when history options are changed
            AFGetValueTimeOptions.TimesUpdated += new AFGetValueTimeOptions.TimesUpdatedHandler(AFGetValueTimeOptions_TimesUpdated);
            AFOperations.OptionsUpdated += new AFOperations.OptionsUpdatedHandler(AFOperations_OptionsUpdated);

            afDropDownAttributeValueColumns.UseSettingsIconWithDropdown = true;
            // Duration changes only set UpdateAllTheRows; see changeDuration_DurationChanged.
            changeDuration = new ChangeDuration();
            changeDuration.DurationChanged += new System.EventHandler<System.EventArgs>(changeDuration_DurationChanged);

            // Keeps the help label's original colours so they can be restored later.
            mHelpForeColor = labelHelp.ForeColor;
            mHelpBackColor = labelHelp.BackColor;
        }

        /// <summary>
        /// When the text-button editor hides while traits are displayed, refreshes the trait row of
        /// the cell it was editing. Each guard returns silently when there is no cell, no attribute
        /// in the cell's Tag, no owning row or no trait, so nothing is refreshed in those cases.
        /// </summary>
        private void AfTextButtonCtrl_VisibleChanged(object sender, EventArgs e)
        {
            if (afTextButtonCtrl.Visible == false)
            {
                if (!DisplayingTraits)
                {
                    return;
                }
                AFGridViewCell cellToUse = afTextButtonCtrl.Cell;
                if (cellToUse == null)
                {
                    return;
                }
                IAFAttribute attribute = cellToUse.Tag as IAFAttribute;
                if (attribute == null || cellToUse.OwningRow == null)
                {
                    return;
                }
                AFAttributeTrait attributeTrait = attribute.Trait;
                if (attributeTrait == null)
                {
                    return;
                }
                UpdateTraitRow(cellToUse.OwningRow, attributeTrait, attribute, false, false);
            }
        }

        /// <summary>
        /// Creates, reuses or clears a trait attribute when a row's Apply checkbox changes. The
        /// branch is chosen by the type of AFListOwningObject, checked in order: attribute,
        /// attribute template, element, then element template. An owner of any other type does
        /// nothing. Every branch that gets through its lookup ends in UpdateTraitRow, with a
        /// created flag telling whether a new object was added.
        /// </summary>
        private void ApplyChanged(AFGridViewRow rowToUse, bool nowChecked)
        {
            AFAttribute attribute = null;
            AFAttribute parentAttribute = AFListOwningObject as AFAttribute;
            AFAttributeTemplate parentAttributeTemplate = AFListOwningObject as AFAttributeTemplate;
            AFBaseElement parentElement = AFListOwningObject as AFBaseElement;
            AFElementTemplate parentElementTemplate = AFListOwningObject as AFElementTemplate;
            AFAttributeTemplate attributeTemplate = null;
            // Same cast as parentAttributeTemplate, and this one is used inside that branch.
            AFAttributeTemplate parentAttributeTemplateCast = AFListOwningObject as AFAttributeTemplate;
            AFGridViewCell applyCell = rowToUse.Cells[FindColumnIndex(GridViewColumnNameIDs.Apply)];
            // A read-only Apply cell, or one whose value already matches the new state, ends the
            // call with no change.
            if (applyCell.ReadOnly)
            {
                return;
            }
            // The Apply cell's Value must be a boxed bool, because the unboxing cast throws on
            // null or on any other type.
            if ((bool)applyCell.Value == nowChecked)
            {
                return;
            }
            if (nowChecked)
            {
                // The name may be a '|' path. For example, "Parent|Child|Leaf" splits into 3
                // parts, and the element and element-template branches walk Parent, then Child,
                // before handling Leaf.
                string name = rowToUse.Cells[FindColumnIndex(GridViewColumnNameIDs.AFAttribute)].Value.ToString();
                bool created = false;
                string[] split = name.Split(new[] { '|' });
                if (parentAttribute != null)
                {
                    // An existing attribute with no trait is reused. One that already has a trait
                    // gets a new sibling whose name has the wildcard ending appended, so the
                    // existing trait is kept.
                    attribute = parentAttribute.Attributes[name];
                    // Don't overwrite existing attributes
                    if (attribute == null)
                    {
                        attribute = parentAttribute.Attributes.Add(name);
                        created = true;
                    }
                    else if (attribute.Trait != null)
                    {
                        attribute = parentAttribute.Attributes.Add(name + Properties.NonTranslatable.FMT_WildcardNoNumberEnding);
                        created = true;
                    }
                    // On the checked path, the row's Tag holds the trait to apply.
                    attribute.Trait = rowToUse.Tag as AFAttributeTrait;
                    if (created)
                    {
                        object value = rowToUse.Cells[FindColumnIndex(GridViewColumnNameIDs.Value)].Value;
                        // A Reason trait becomes an enumeration attribute only when the value is a
                        // non-empty string, the value type wraps an enumeration set in the
                        // attribute's database, and that set contains the string. Because this is
                        // an if/else-if, a Reason trait never takes the default value below.
                        if (attribute.Trait == AFAttributeTrait.Reason)
                        {
                            string valueString = value as string;
                            AFType type = rowToUse.Cells[FindColumnIndex(GridViewColumnNameIDs.ValueType)].Value as AFType;
                            if (!string.IsNullOrEmpty(valueString) && type != null)
                            {
                                AFEnumerationSet set = type.OriginalObject as AFEnumerationSet;
                                if (attribute.Database.EnumerationSets.Contains(set))
                                {
                                    if (set.Contains(valueString))
                                    {
                                        attribute.Type = typeof(AFEnumerationValue);
                                        attribute.TypeQualifier = set;
                                    }
                                }
                            }
                        }

                        else if (value == null && Nullable.GetUnderlyingType(attribute.Type) == null)
                        {
                            // A null value is replaced only when the attribute's type is not
                            // nullable, using the trait's default value.
                            value = LookupDefaultTraitValue(attribute.Trait, true);
                        }

                        // Only newly created attributes get a value, so reusing an existing
                        // attribute keeps its value.
                        attribute.SetValue(value, attribute.DefaultUOM);
                    }
                    UpdateTraitRow(rowToUse, attribute.Trait, attribute, false, created);
                }
                else if (parentAttributeTemplate != null)
                {
                    // Same reuse-or-add rule as the attribute branch, applied to child attribute
                    // templates.
                    attributeTemplate = parentAttributeTemplateCast.AttributeTemplates[name];
                    // Don't overwrite existing attributes
                    if (attributeTemplate == null)
                    {
                        attributeTemplate = parentAttributeTemplateCast.AttributeTemplates.Add(name);
                        created = true;
                    }
                    else if (attributeTemplate.Trait != null)
                    {
                        attributeTemplate = parentAttributeTemplateCast.AttributeTemplates.Add(name + Properties.NonTranslatable.FMT_WildcardNoNumberEnding);
                        created = true;
                    }
                    attributeTemplate.Trait = rowToUse.Tag as AFAttributeTrait;
                    if (created)
                    {
                        object value = rowToUse.Cells[FindColumnIndex(GridViewColumnNameIDs.Value)].Value;
                        // For attribute templates under an attribute template, a missing value
                        // becomes 0, whatever the trait.
                        if (value == null)
                        {
                            value = 0;
                        }
                        attributeTemplate.SetValue(value, attributeTemplate.DefaultUOM);
                    }
                    UpdateTraitRow(rowToUse, attributeTemplate.Trait, attributeTemplate, false, created);
                }

                else if (parentElement != null)
                {
                    // A name without '|' is a direct child of the element.
                    if (split.Length == 1)
                    {
                        attribute = parentElement.Attributes[name];
                        // Don't overwrite existing attributes
                        if (attribute == null)
                        {
                            attribute = parentElement.Attributes.Add(name);
                            created = true;
                        }
                        else if (attribute.Trait != null)
                        {
                            attribute = parentElement.Attributes.Add(name + Properties.NonTranslatable.FMT_WildcardNoNumberEnding);
                            created = true;
                        }
                    }
                    else
                    {
                        // Walks every path part except the last. With "Parent|Child|Leaf", i runs
                        // only at 1. A missing Parent stops with an error naming split[0], and a
                        // missing Child fails the check after the loop, which names split[1], that
                        // is split[Length - 2]. With a two-part path the loop never runs.
                        AFAttribute tempAFAttribute = parentElement.Attributes[split[0]];
                        for (int i = 1; i < split.Length - 1; ++i)
                        {
                            if (tempAFAttribute == null)
                            {
                                DisplayErrorMessage(Resources.CAPTION_LocationAttribute, string.Format(Resources.MSG_LocationAttribute, name, split[i - 1]));
                                return;
                            }
                            tempAFAttribute = tempAFAttribute.Attributes[split[i]];
                        }
                        if (tempAFAttribute == null)
                        {
                            DisplayErrorMessage(Resources.CAPTION_LocationAttribute, string.Format(Resources.MSG_LocationAttribute, name, split[split.Length - 2]));
                            return;
                        }
                        // An existing leaf is reused as it is, and created stays false, so no
                        // value is set on it.
                        if (tempAFAttribute.Attributes.Contains(split.Last()))
                        {
                            attribute = tempAFAttribute.Attributes[split.Last()];
                        }
                        else
                        {
                            int indexOfTempTraitAttributes = TempTraitAttributesCreated.IndexOf(attribute);
                            if (indexOfTempTraitAttributes < 0)
                            {
                                // A leaf added below a path is recorded in
                                // TempTraitAttributesCreated.
                                attribute = tempAFAttribute.Attributes.Add(split.Last());
                                TempTraitAttributesCreated.Add(attribute);
                            }
                            else
                            {
                                AFAttribute instancedAttribute = TempTraitAttributesCreated[indexOfTempTraitAttributes] as AFAttribute;
                                if (instancedAttribute != null)
                                {
                                    instancedAttribute.Name = split.Last();
                                }
                                if (attribute != null)
                                {
                                    attribute.Name = split.Last();
                                }
                            }
                        }
                    }
                    // Reached with attribute set by one of the paths above and the trait taken
                    // from the row's Tag.
                    attribute.Trait = rowToUse.Tag as AFAttributeTrait;
                    if (created)
                    {
                        object value = rowToUse.Cells[FindColumnIndex(GridViewColumnNameIDs.Value)].Value;
                        // Same enumeration rule as the attribute branch, checked against the
                        // attribute's database.
                        if (attribute.Trait == AFAttributeTrait.Reason)
                        {
                            string valueString = value as string;
                            AFType type = rowToUse.Cells[FindColumnIndex(GridViewColumnNameIDs.ValueType)].Value as AFType;
                            if (!string.IsNullOrEmpty(valueString) && type != null)
                            {
                                AFEnumerationSet set = type.OriginalObject as AFEnumerationSet;
                                if (attribute.Database.EnumerationSets.Contains(set))
                                {
                                    if (set.Contains(valueString))
                                    {
                                        attribute.Type = typeof(AFEnumerationValue);
                                        attribute.TypeQualifier = set;
                                    }
                                }
                            }
                        }
                        // Here this is a separate if, so a Reason trait with a null value on a
                        // non-nullable type also gets the trait's default.
                        if (value == null && Nullable.GetUnderlyingType(attribute.Type) == null)
                        {
                            value = LookupDefaultTraitValue(attribute.Trait, true);
                        }
                        attribute.SetValue(value, attribute.DefaultUOM);
                    }
                    UpdateTraitRow(rowToUse, attribute.Trait, attribute, false, created);
                }
                else if (parentElementTemplate != null)
                {
                    // A name without '|' is a direct child of the element template.
                    if (split.Length == 1)
                    {
                        attributeTemplate = parentElementTemplate.AttributeTemplates[name];
                        // Don't overwrite existing attributes
                        if (attributeTemplate == null)
                        {
                            attributeTemplate = parentElementTemplate.AttributeTemplates.Add(name);
                            created = true;
                        }
                        else if (attributeTemplate.Trait != null)
                        {
                            attributeTemplate = parentElementTemplate.AttributeTemplates.Add(name + Properties.NonTranslatable.FMT_WildcardNoNumberEnding);
                            created = true;
                        }
                    }
                    else
                    {
                        // Same path walk as the element branch, over attribute templates, with the
                        // same error messages for a missing intermediate part.
                        AFAttributeTemplate tempAFAttribute = parentElementTemplate.AttributeTemplates[split[0]];
                        for (int i = 1; i < split.Length - 1; ++i)
                        {
                            if (tempAFAttribute == null)
                            {
                                DisplayErrorMessage(Resources.CAPTION_LocationAttribute, string.Format(Resources.MSG_LocationAttribute, name, split[i - 1]));
                                return;
                            }
                            tempAFAttribute = tempAFAttribute.AttributeTemplates[split[i]];
                        }
                        if (tempAFAttribute == null)
                        {
                            DisplayErrorMessage(Resources.CAPTION_LocationAttribute, string.Format(Resources.MSG_LocationAttribute, name, split[split.Length - 2]));
                            return;
                        }
                        // An existing leaf template is reused without setting a value.
                        if (tempAFAttribute.AttributeTemplates.Contains(split.Last()))
                        {
                            attributeTemplate = tempAFAttribute.AttributeTemplates[split.Last()];
                        }
                        else
                        {
                            int indexOfTempTraitAttributes = TempTraitAttributesCreated.IndexOf(attributeTemplate);
                            if (indexOfTempTraitAttributes < 0)
                            {
                                // A newly added leaf template is also recorded in
                                // TempTraitAttributesCreated.
                                attributeTemplate = tempAFAttribute.AttributeTemplates.Add(split.Last());
                                TempTraitAttributesCreated.Add(attributeTemplate);
                            }
                            else
                            {
                                AFAttributeTemplate instancedAttribute = TempTraitAttributesCreated[indexOfTempTraitAttributes] as AFAttributeTemplate;
                                if (instancedAttribute != null)
                                {
                                    instancedAttribute.Name = split.Last();
                                }
                                if (attributeTemplate != null)
                                {
                                    attributeTemplate.Name = split.Last();
                                }
                            }
                        }
                    }
                    // The trait again comes from the row's Tag.
                    attributeTemplate.Trait = rowToUse.Tag as AFAttributeTrait;
                    if (created)
                    {
                        object value = rowToUse.Cells[FindColumnIndex(GridViewColumnNameIDs.Value)].Value;
                        if (value == null)
                        {
                            // We only need to pass in a value for system types, the reason trait doesn't need a value.
                            if (attributeTemplate.Trait != AFAttributeTrait.Reason)
                            {
                                value = 0;
                            }
                        }
                        else if (attributeTemplate.Trait == AFAttributeTrait.Reason)
                        {
                            // Unlike the element branch, any enumeration set on the value type is
                            // applied here, with no check of the string or the database.
                            AFType type = rowToUse.Cells[FindColumnIndex(GridViewColumnNameIDs.ValueType)].Value as AFType;
                            if (type != null)
                            {
                                AFEnumerationSet set = type.OriginalObject as AFEnumerationSet;
                                if (set != null)
                                {
                                    attributeTemplate.Type = typeof(AFEnumerationValue);
                                    attributeTemplate.TypeQualifier = set;
                                }
                            }
                        }
                        // Reached only for newly created templates. Under a Reason trait a null
                        // value stays null.
                        attributeTemplate.SetValue(value, attributeTemplate.DefaultUOM);
                    }
                    UpdateTraitRow(rowToUse, attributeTemplate.Trait, attributeTemplate, false, created);
                }
            }
            else
            {
                // On the unchecked path, the row's Tag is read as the attribute carrying the
                // trait. The old trait is saved before it is cleared so UpdateTraitRow can rebuild
                // the row for it.
                IAFAttribute removeAttribute = rowToUse.Tag as IAFAttribute;
                AFAttributeTrait oldTrait = removeAttribute.Trait;
                removeAttribute.Trait = null;
                UpdateTraitRow(rowToUse, oldTrait, null, true, true);
            }
        }
        /// <summary>
        /// Reacts to the trait-row Apply checkbox. It returns while mChangingCells is set, so
        /// checkbox changes made during that time don't create or remove attributes. Any exception
        /// is shown by DrawingHelper rather than passed to the caller.
        /// </summary>
        void AfCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (mChangingCells)
                {
                    return;
                }
                AFCheckBox checkBox = (AFCheckBox)sender;
                bool nowChecked = checkBox.Checked;
                AFGridViewRow rowToUse = checkBox.Cell.OwningRow;
                ApplyChanged(rowToUse, nowChecked);
                // Set after ApplyChanged has updated the trait row, then the select-all column
                // state is recomputed from the rows.
                disableChangingTraitRowBecauseItIsDoneAlready = true;
                SetSelectAllColumnState();
            }
            catch (Exception exception)
            {
                DrawingHelper.ShowErrorMessage(this, exception, true);
            }
        }
        /// <summary>
        /// Returns the UOM selected in the dropdown. It returns null when the list is empty,
        /// nothing is selected (SelectedIndex -1), or the selection is not a valid UOM.
        /// </summary>
        internal UOM GetCurrentUOM()
        {
            if (afUOMDropDown.Items.Count > 0 && afUOMDropDown.SelectedIndex >= 0)
            {
                UOM uom = afUOMDropDown.AFSelection as UOM;

                if (!AFValid(uom))
                {
                    uom = null;
                }

                return uom;
            }

            return null;
        }
        #endregion
        #region Static methods
        /// <summary>
        /// Looks up a UOM by text in the database's PI System UOM database. It returns null when
        /// the database, its PI System or the UOM database is missing, or when the lookup result is
        /// not valid.
        /// </summary>
        internal static UOM ValidUOM(AFDatabase database, string text)
        {
            UOM uom = null;
            if (database != null && database.PISystem != null && database.PISystem.UOMDatabase != null)
            {
                uom = database.PISystem.UOMDatabase.UOMs[text];

                if (AFValid(uom))
                {
                    return uom;
                }
            }
            return null;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Checks the current text in the afUOMDropDown. If it is a valid UOM will return the UOM
        /// </summary>
        /// <returns>
        /// The current UOM
        /// </returns>
        private UOM CheckUOM()
        {
            UOM uom;

            if (!afUOMDropDown.TextIsValidUOM(out uom))
            {
                throw new Exception(string.Format(Resources.ERR_InvalidUOM, afUOMDropDown.Text));
            }

            return uom;
        }

        /// <summary>
        /// Only sets a flag for all rows to be updated. No rows are touched here.
        /// </summary>
        private void changeDuration_DurationChanged(object sender, System.EventArgs e)
        {
            UpdateAllTheRows = true;
        }

        /// <summary>
        /// Remembers the initial fonts
        /// </summary>
        private void CaptureInitialStyleFonts()
        {
            mDataGridViewColumnStyleFont = mDataGridViewColumnStyle.Font;
            mDataGridViewRowStyleFont = mDataGridViewRowStyle.Font;
            mDataGridViewCellStyleFont = mDataGridViewCellStyle.Font;
            mDataGridViewGroupRowStyleFont = mDataGridViewGroupRowStyle.Font;
            mDataGridViewPageRowStyleFont = mDataGridViewPageRowStyle.Font;
        }

        /// <summary>
        /// Compares the header font with the initial one
        /// </summary>
        /// <returns>true if the header style font equals the initial one</returns>
        private bool HeaderFontChanged()
        {
            return object.Equals(mDataGridViewColumnStyleFont, mDataGridViewColumnStyle.Font);
        }

        /// <summary>
        /// Determines if a style font has changed
        /// </summary>
        /// <param name="style">The style to check</param>
        /// <returns>true of the style font has changed from the initial one</returns>
        public virtual bool StyleFontChanged(DataGridViewCellStyle style)
        {
            if (object.Equals(style, mDataGridViewColumnStyle))
            {
                return !object.Equals(mDataGridViewColumnStyleFont, style.Font);
            }
            else if (object.Equals(style, mDataGridViewRowStyle))
            {
                return !object.Equals(mDataGridViewRowStyleFont, style.Font);
            }
            else if (object.Equals(style, mDataGridViewCellStyle))
            {
                return !object.Equals(mDataGridViewCellStyleFont, style.Font);
            }
            else if (object.Equals(style, mDataGridViewGroupRowStyle))
            {
                return !object.Equals(mDataGridViewGroupRowStyleFont, style.Font);
            }
            else if (object.Equals(style, mDataGridViewPageRowStyle))
            {
                return !object.Equals(mDataGridViewPageRowStyleFont, style.Font);
            }
            return (style != null && style.Font != null);
        }
        /// <summary>
        /// Check the row height against a font height, and raises RowHeight if the row height will be clipped
        /// </summary>
        /// <param name="fontHeight">Height of the font to check against the row height</param>
        private void CheckRowHeight(int fontHeight)
        {
            // Adds 10 pixels of padding to the font height and only ever raises RowHeight. With
            // the starting height 24, a font height of 18 gives 28 and raises it, while 12 gives
            // 22 and leaves it at 24.
            int paddingValue = fontHeight + 10;
            if (paddingValue > RowHeight)
            {
                RowHeight = paddingValue;
            }
        }

        /// <summary>
        /// Checks the header height against a font height, and raises HeaderHeight if the header height will be clipped
        /// </summary>
        /// <param name="fontHeight">Height of the font to check against the header height</param>
        private void CheckHeaderHeight(int fontHeight)
        {
            // Same rule for the header. With the starting height 23, a font height of 14 gives 24
            // and raises HeaderHeight by one pixel.
            int paddingValue = fontHeight + 10;
            if (paddingValue > HeaderHeight)
            {
                HeaderHeight = paddingValue;
            }
        }

        /// <summary>
        /// Raises RowHeight if a changed style font needs more height
        /// </summary>
        /// <param name="style">The style to check</param>
        private void CheckRowHeight(DataGridViewCellStyle style)
        {
            if (style == null || style.Font == null)
            {
                return;
            }
            if (StyleFontChanged(style))
            {
                CheckRowHeight(style.Font.Height);
            }
        }

        /// <summary>
        /// Method to get the font height of a style
        /// </summary>
        /// <param name="style">The style to use for getting the height</param>
        /// <returns>The height of the font</returns>
        private int GetFontHeight(DataGridViewCellStyle style)
        {
            if (style == null || style.Font == null)
            {
                return 0;
            }

            return style.Font.Height;
        }
        #endregion
    }
}
