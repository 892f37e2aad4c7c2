/*
 * Loads the grid in one of several modes (annotations, attribute traits, a single analysis rule or
 * time rule, a table definition, or search results) and saves and restores per-user column widths
 * and visibility. Each Set method follows the same pattern: show the wait cursor, reset or keep
 * the current state, store the source object in shared fields such as CollectionParent, AFList,
 * mAFContext and the Displaying flags, fill the rows, then restore layout. Most of them put the
 * cleanup in a finally block, so LoadComplete, the cursor and FinishLoad still run on an early
 * return or an exception. Column settings are stored under a key taken from RegistryLocation, the
 * list's identity string or a fixed data-columns key. Restoring widths and restoring visibility
 * each end by stretching the last visible column to fill the client area.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UI;
using System.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Custom-built grid view control derived from the UserControl class.
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage, System.Windows.Automation.Provider.IGridProvider
    {
        /// <summary>
        /// Set the Annotation collection.
        /// </summary>
        /// <param name="parent"></param>
        public void SetAnnotations(AFObject parent)
        {
            // The finally block below runs even when parent is null or the exception below is
            // thrown, so LoadComplete, the cursor and FinishLoad are always handled.
            try
            {
                SetToWaitCursor();

                // Resetting first clears the previous mode before the null check, so passing null
                // leaves the grid empty rather than showing stale rows.
                StandardReset();

                if (parent == null)
                {
                    return;
                }

                // IncludeNull lets the type drop-down offer an empty choice while annotations are
                // shown.
                afTypesDropDown.IncludeNull = true;

                CollectionParent = parent;

                // Only these five identities get a list of annotations; for any other identity the
                // switch assigns nothing and Annotations keeps its prior value.
                AFIdentity ident = AFHelper.GetIdentity(CollectionParent);
                switch (ident)
                {
                    case AFIdentity.Case:
                        {
                            Annotations = ((AFCase)parent).GetAnnotations().ToList();
                            break;
                        }
                    case AFIdentity.EventFrame:
                        {
                            Annotations = ((AFEventFrame)parent).GetAnnotations().ToList();
                            break;
                        }
                    case AFIdentity.Element:
                        {
                            Annotations = ((AFElement)parent).GetAnnotations().ToList();
                            break;
                        }
                    case AFIdentity.Model:
                        {
                            Annotations = ((AFModel)parent).GetAnnotations().ToList();
                            break;
                        }
                    case AFIdentity.Transfer:
                        {
                            Annotations = ((AFTransfer)parent).GetAnnotations().ToList();
                            break;
                        }
                }

                // Checks the backing field rather than the property: if no case produced a list
                // and the field is still null, the parent cannot hold annotations and an
                // ArgumentException is raised (the finally block still runs).
                if (mAnnotations == null)
                {
                    throw new ArgumentException(Properties.Resources.ERR_InvalidAnnotationParent);
                }

                // The owning object and its identity are cached together so later code can tell
                // which parent the displayed list belongs to.
                mAFListOwningObject = CollectionParent;
                mAFListOwningIdentity = AFHelper.GetIdentity(CollectionParent);

                // Setting this flag also turns off text-change dirty marking on value cells and
                // enables the column filter gear, through the property setter.
                DisplayingAnnotations = true;
                afValueTypedCell.ConvertEditedObject = true;

                // Rows are filled before sorting and selection, because SortColumn and
                // SelectNewCell act on the rows that already exist.
                DisplayAnnotations(Annotations);

                SortColumn(InitialSortIndex);

                // Selects the first cell only when at least one row exists; an empty annotation
                // list leaves nothing selected.
                if (Rows != null && Rows.Count > 0)
                {
                    SelectNewCell(0, 0);
                }

                // Widths are restored last, after the columns for this mode exist, so the saved
                // widths can be matched to them by name.
                RestoreColumnWidths();
            }
            finally
            {
                // LoadComplete is set in the finally block so the grid leaves its loading state
                // even when the load failed partway.
                LoadComplete = true;
                ResetToDefaultCursor();
                FinishLoad();
            }
        }

        //For setting Traits
        public void SetTraits(AFObject parent, AFAttributeTraitClass traitClass)
        {
            // As in SetAnnotations, the finally block covers the early returns below, so
            // LoadComplete and FinishLoad run even when nothing is loaded.
            try
            {
                // The load goes ahead only when parent is an attribute or traitClass is Location,
                // Reason or Health. For example, an element with the Limit class returns at once,
                // while an element with the Health class continues.
                if (!(parent is IAFAttribute) && traitClass != AFAttributeTraitClass.Location && traitClass != AFAttributeTraitClass.Reason && traitClass != AFAttributeTraitClass.Health)
                {
                    return;
                }

                // The wait cursor is set only after the class check, so a rejected call returns
                // without showing it.
                SetToWaitCursor();

                StandardReset();

                // Reached by a null parent only when traitClass is Location, Reason or Health,
                // because the first check rejects null for other classes; StandardReset has
                // already cleared the grid by then.
                if (parent == null)
                {
                    return;
                }

                // Both type drop-downs are limited to enumeration sets from the parent's database,
                // so trait value cells can only pick enumeration types.
                afTypesDropDown.ShowBasicAndArrayTypesOnly = false;
                afTypesDropDown.ShowEnumerationSetsOnly = true;
                afTypesDropDown.InitializeObject(GetDatabase(parent));
                afTypesDropDown.RebuildDropDown(false);

                afEnumOnlyTypesDropDown.ShowBasicAndArrayTypesOnly = false;
                afEnumOnlyTypesDropDown.ShowEnumerationSetsOnly = true;
                afEnumOnlyTypesDropDown.InitializeObject(GetDatabase(parent));
                afEnumOnlyTypesDropDown.RebuildDropDown(false);

                CollectionParent = parent;
                // The trait list comes from the trait class alone, not from the parent; the parent
                // only decides which attributes are matched against these traits.
                Traits = AFOperations.GetTraitClassTraits(traitClass);

                // The owning object and identity are recorded after the traits are chosen and
                // before the rows are built from them.
                mAFListOwningObject = CollectionParent;
                mAFListOwningIdentity = AFHelper.GetIdentity(CollectionParent);

                DisplayingTraits = true;
                afValueTypedCell.ConvertEditedObject = true;

                // Both parent and traitClass are passed because the rows depend on the parent's
                // kind (attribute or element) as well as the class.
                DisplayTraitsAttAndEle(parent, Traits, traitClass);

                // The Forecast class skips the snapshot, so for it the two initial lists remain
                // empty after SaveInitialTraitAtts would have cleared them; they keep whatever
                // they held before.
                if (traitClass != AFAttributeTraitClass.Forecast)
                {
                    SaveInitialTraitAtts();
                }

                // Sorting and selecting the first cell follow the same order as in SetAnnotations,
                // after the rows exist.
                SortColumn(InitialSortIndex);

                if (Rows != null && Rows.Count > 0)
                {
                    SelectNewCell(0, 0);
                }

                // Restores saved widths once the trait columns are in place.
                RestoreColumnWidths();
            }
            finally
            {
                // The same cleanup as SetAnnotations, run whether or not the traits loaded.
                LoadComplete = true;
                ResetToDefaultCursor();
                FinishLoad();
            }
        }

        /// <summary>
        /// Takes a snapshot of the attributes that already carry one of the displayed traits, and
        /// of each one's trait at load time.
        /// </summary>
        private void SaveInitialTraitAtts()
        {
            // Both lists are cleared first, so a call while traits are not displayed leaves them
            // empty instead of keeping a stale snapshot.
            mInitialTraitAttributes.Clear();
            mInitialTraitAttributesTraits.Clear();

            if (!DisplayingTraits)
            {
                return;
            }

            // At most one of these casts is used, in order of precedence: attribute, then element,
            // then element template; any other parent yields an empty snapshot.
            IAFAttribute attParent = CollectionParent as IAFAttribute;
            AFElement eleParent = CollectionParent as AFElement;
            AFElementTemplate tmpParent = CollectionParent as AFElementTemplate;

            if (attParent != null)
            {
                // An attribute parent returns its matching child attributes as a collection, which
                // is added in one call.
                mInitialTraitAttributes.AddRange(attParent.GetAttributesByTrait(Traits));
            }
            else if (eleParent != null)
            {
                // Elements and templates are enumerated one by one; template parents add attribute
                // templates, which the list holds through the shared IAFAttribute view.
                foreach (AFAttribute att in eleParent.GetAttributesByTrait(Traits))
                {
                    mInitialTraitAttributes.Add(att);
                }
            }
            else if (tmpParent != null)
            {
                foreach (AFAttributeTemplate att in tmpParent.GetAttributeTemplatesByTrait(Traits))
                {
                    mInitialTraitAttributes.Add(att);
                }
            }

            // Builds a parallel list: entry i of mInitialTraitAttributesTraits is the Trait of
            // entry i of mInitialTraitAttributes as it was at load time.
            foreach (IAFAttribute a in mInitialTraitAttributes)
            {
                mInitialTraitAttributesTraits.Add(a.Trait);
            }
        }


        /// <summary>
        /// The Traits for this Attribute by Trait
        /// </summary>
        protected List<AFAttributeTrait> Traits
        {
            // Holds the traits of the class chosen in SetTraits; it is replaced on each SetTraits
            // call.
            get { return mTraits; }
            set { mTraits = value; }
        }

        /// <summary>
        /// True if the grid view is displaying Traits.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public bool DisplayingTraits
        {
            get
            {
                // Set by SetTraits; SaveInitialTraitAtts checks it before taking its snapshot.
                return mDisplayingTraits;
            }
            set
            {
                mDisplayingTraits = value;
            }
        }

        /// <summary>
        /// The list of extended properties.
        /// </summary>
        protected IDictionary<string, object> ExtendedProperties
        {
            // A plain accessor over mExtendedProperties with no side effects.
            get { return mExtendedProperties; }
            set { mExtendedProperties = value; }
        }

        /// <summary>
        /// The list of Annotations.
        /// </summary>
        protected List<AFAnnotation> Annotations
        {
            // Filled by SetAnnotations from the parent's GetAnnotations call, converted into a
            // List.
            get { return mAnnotations; }
            set { mAnnotations = value; }
        }

        /// <summary>
        /// True if the grid view is displaying Annotations.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public bool DisplayingAnnotations
        {
            get
            {
                // Read-only view of the flag set through the setter below.
                return mDisplayingAnnotations;
            }
            set
            {
                mDisplayingAnnotations = value;
                // While annotations are shown, typing in value cells does not mark the grid dirty;
                // when the flag is cleared, dirty marking is turned back on.
                afValueCell.TextChangesMarkAsDirty = !value;
                // The filter gear on column headers is enabled only in annotation mode and
                // disabled otherwise.
                EnableColumnFilterGear(value);
            }
        }

        /// <summary>
        /// True if the grid view is displaying extended properties.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public bool DisplayingExtendedProperties
        {
            get
            {
                return mDisplayingExtendedProperties;
            }
            set
            {
                // Only stores the flag; unlike DisplayingAnnotations it changes no cell or column
                // behavior.
                mDisplayingExtendedProperties = value;
            }
        }

        /// <summary>
        /// True if the grid view is displaying analysis rules.
        /// </summary>
        protected bool TreatAsAnalysisRule
        {
            get
            {
                // A plain flag; SetAnalysisRule sets it to true when it is given a null rule and
                // shows empty analysis rule columns.
                return mTreatAsAnalysisRule;
            }
            set
            {
                mTreatAsAnalysisRule = value;
            }
        }

        /// <summary>
        /// The analysis rule parent object.
        /// </summary>
        protected AFAnalysisRule AnalysisRuleParent
        {
            // Set by SetAnalysisRule for a non-null rule; PlugInParentIdentity checks it before
            // TimeRuleParent.
            get { return mAnalysisRuleParent; }
            set { mAnalysisRuleParent = value; }
        }

        /// <summary>
        /// True if the grid view is displaying time rules.
        /// </summary>
        protected bool TreatAsTimeRule
        {
            // A plain flag; SetTimeRule sets it to true when it is given a null rule.
            get
            {
                return mTreatAsTimeRule;
            }
            set
            {
                mTreatAsTimeRule = value;
            }
        }

        /// <summary>
        /// The time rule parent object.
        /// </summary>
        protected AFTimeRule TimeRuleParent
        {
            // Set by SetTimeRule for a non-null rule.
            get { return mAFTimeRuleParent; }
            set { mAFTimeRuleParent = value; }
        }

        /// <summary>
        /// PlugInParentIdentity
        /// </summary>
        protected AFIdentity PlugInParentIdentity
        {
            get
            {
                // The analysis rule takes precedence: if both parents are set, the result is
                // AnalysisRule.
                if (AnalysisRuleParent != null)
                {
                    return AFIdentity.AnalysisRule;
                }
                else if (TimeRuleParent != null)
                {
                    return AFIdentity.TimeRule;
                }

                // With neither rule parent set, no plug-in parent identity applies.
                return AFIdentity.None;
            }
        }

        /// <summary>
        /// Method for setting an AnalysisRule in a AFGridView.
        /// </summary>
        /// <param name="analysisRule">Analysis rule</param>
        /// <param name="allowedRuleType">AFUIRuleType allowed</param>
        /// <param name="afcontext">Context object that underlies the elements in this drop down</param>
        /// <param name="afpath">Initial path within the context</param>
        /// <param name="affilter">Filter parameter(s)</param>
        public void SetAnalysisRule(AFAnalysisRule analysisRule, AFUIRuleType allowedRuleType, object afcontext, string afpath, object affilter)
        {
            // The finally block below restores layout and selection whether or not the rule
            // displayed.
            try
            {
                SetToWaitCursor();

                // Reloading the same rule keeps the user's place: the contents-changed flag is
                // cleared and the selection is saved so RestoreSelectedState can bring it back in
                // the finally block. A different rule starts from a full reset instead.
                if (analysisRule == AnalysisRuleParent)
                {
                    ContentsChanged = false;
                    SaveSelectedState(true);
                }
                else
                {
                    StandardReset();
                }

                // The analysis context menu is swapped in only once; the old menu is remembered so
                // it can be put back below.
                if (ContextMenuStrip != contextMenuStripAnalysis)
                {
                    OldContextMenuStrip = ContextMenuStrip;
                    ContextMenuStrip = contextMenuStripAnalysis;
                }

                // The allowed rule type is stored before the rule itself, so it is in place for
                // any code the AFObject assignment triggers.
                mRuleType = allowedRuleType;
                AFObject = analysisRule;

                if (analysisRule != null)
                {
                    // Subscribes to events of the rule's owning analysis, so changes there reach
                    // the grid.
                    AddObjectEvent(analysisRule.Analysis);
                    AnalysisRuleParent = analysisRule;

                    // The single rule is wrapped in a one-item named list so it can go through the
                    // same AFList and display path as any collection.
                    AFNamedCollectionList<AFAnalysisRule> rules = new AFNamedCollectionList<AFAnalysisRule>(analysisRule.Database);
                    rules.Add(analysisRule);
                    AFList = rules;
                    if (rules != null)
                    {
                        // A change of item identity since the last load clears the remembered
                        // selected item, so a name from another kind of list is not reselected.
                        AFIdentity newCollIdent = AFListIdentity;
                        if (newCollIdent != LastCollectionIdentity)
                        {
                            LastSelectedItem = String.Empty;
                        }
                        LastCollectionIdentity = newCollIdent;
                    }

                    // Restores the menu that was active before the swap above.
                    ContextMenuStrip = OldContextMenuStrip;

                    afComboBoxCtrl.Sorted = true;
                    // The context, path and filter are stored as given; events are added only for
                    // a non-null context.
                    mAFContext = afcontext;
                    if (mAFContext != null)
                    {
                        AddObjectEvent(mAFContext);
                    }
                    mAFPath = afpath;
                    mAFFilter = affilter;

                    // Throws when the wrapped list is not recognized as an AF collection; the
                    // finally block still restores layout.
                    if (!AFHelper.IsAFCollection(rules) && rules != null)
                    {
                        throw new ArgumentException(Properties.Resources.ERR_InvalidAFCollection);
                    }

                    // Rows are built only when AFList is valid; DoInitialSort asks for the first
                    // display to be sorted.
                    if (AFValid(AFList))
                    {
                        DoInitialSort = true;
                        DisplayAFAnalysisRules(rules);
                    }
                }
                else
                {
                    // A null rule still leaves an empty grid with analysis rule columns, so the
                    // page shows headers with no rows.
                    StandardReset();
                    TreatAsAnalysisRule = true;
                    AddAnalysisRuleColumns();
                }
            }
            finally
            {

                // Sets the Order column as the secondary sort key when that column exists; it
                // looks for the Order column even though the variable is named nameColumn.
                AFGridViewColumn nameColumn = Columns.FindColumn(FindColumnString(GridViewColumnNameIDs.Order));
                if (nameColumn != null)
                {
                    SecondarySortColumn = nameColumn.Index;
                }

                // LoadComplete is set before ExpandAll and the restore calls, so they run with the
                // grid marked as loaded.
                LoadComplete = true;

                ExpandAll(true);
                // Brings back the selection saved above when the same rule was reloaded.
                RestoreSelectedState();

                ResetToDefaultCursor();
                // Widths are restored before visibility; each call also refits the last visible
                // column.
                RestoreColumnWidths();
                RestoreColumnVisibility();

                // Asks for the scroll bars to be recomputed now that the rows and column widths
                // are final.
                UpdateScrollbars = true;
                FinishLoad();
            }
        }

        /// <summary>
        /// Method for setting a TimeRule in a AFGridView.
        /// </summary>
        /// <param name="timeRule">Time rule</param>
        /// <param name="afcontext">Context object that underlies the elements in this drop down</param>
        /// <param name="afpath">Initial path within the context</param>
        /// <param name="affilter">Filter parameter(s)</param>
        public void SetTimeRule(AFTimeRule timeRule, object afcontext, string afpath, object affilter)
        {
            // Mirrors SetAnalysisRule for time rules; the finally block always restores layout and
            // selection.
            try
            {
                SetToWaitCursor();

                // The same rule keeps its selection and clears the change flag; a different rule
                // resets the grid.
                if (timeRule == TimeRuleParent)
                {
                    ContentsChanged = false;
                    SaveSelectedState(true);
                }
                else
                {
                    StandardReset();
                }

                // Time rules use the analysis context menu too, swapped in once and remembered.
                if (ContextMenuStrip != contextMenuStripAnalysis)
                {
                    OldContextMenuStrip = ContextMenuStrip;
                    ContextMenuStrip = contextMenuStripAnalysis;
                }

                // Unlike SetAnalysisRule, the rule type is set later, and only for a non-null
                // rule.
                AFObject = timeRule;
                if (timeRule != null)
                {
                    // Subscribes to the owning analysis's events, as for analysis rules.
                    AddObjectEvent(timeRule.Analysis);
                    TimeRuleParent = timeRule;

                    // The time rule is wrapped in a one-item list so the shared collection display
                    // path can handle it.
                    AFNamedCollectionList<AFTimeRule> rules = new AFNamedCollectionList<AFTimeRule>(timeRule.Database);
                    rules.Add(timeRule);
                    AFList = rules;
                    if (rules != null)
                    {
                        // A new item identity clears the remembered selected item.
                        AFIdentity newCollIdent = AFListIdentity;
                        if (newCollIdent != LastCollectionIdentity)
                        {
                            LastSelectedItem = String.Empty;
                        }
                        LastCollectionIdentity = newCollIdent;
                    }

                    // Restores the menu that was active before the swap.
                    ContextMenuStrip = OldContextMenuStrip;

                    afComboBoxCtrl.Sorted = true;
                    mAFContext = afcontext;
                    if (mAFContext != null)
                    {
                        AddObjectEvent(mAFContext);
                    }
                    mAFPath = afpath;
                    mAFFilter = affilter;
                    // Time rules always allow every time rule type; no caller choice applies here.
                    mRuleType = AFUIRuleType.AllTimeRules;

                    // Throws when the wrapped list is not an AF collection; the finally block
                    // still runs.
                    if (!AFHelper.IsAFCollection(rules) && rules != null)
                    {
                        throw new ArgumentException(Properties.Resources.ERR_InvalidAFCollection);
                    }

                    // Builds rows only for a valid list and requests the first sort.
                    if (AFValid(AFList))
                    {
                        DoInitialSort = true;
                        DisplayAFTimeRules(rules);
                    }
                }
                else
                {
                    // A null time rule shows empty time rule columns, marked by TreatAsTimeRule.
                    StandardReset();
                    TreatAsTimeRule = true;
                    AddTimeRuleColumns();
                }
            }
            finally
            {
                // Unlike SetAnalysisRule, no secondary sort column is set here.
                LoadComplete = true;

                ExpandAll(true);
                RestoreSelectedState();

                ResetToDefaultCursor();
                RestoreColumnWidths();
                RestoreColumnVisibility();

                // Scroll bars are recomputed after widths and visibility settle.
                UpdateScrollbars = true;
                FinishLoad();
            }
        }

        /// <summary>
        /// Method for setting a table page.
        /// </summary>
        /// <param name="afTable">AFTable in this grid view.</param>
        public void SetDefineTablePage(AFTable afTable)
        {
            // The previous DataTable is disposed before the reset; later it is set to null and
            // replaced by a fresh clone.
            if (DataTable != null)
            {
                DataTable.Dispose();
            }

            StandardReset();

            // When the control is hidden, the load is deferred: UpdateOnLoad is set, and
            // LoadUpdate below is skipped.
            if (!Visible)
            {
                UpdateOnLoad = true;
            }

            // Table columns may only use basic and array types, with no object or anything type,
            // so column types map onto DataTable column types.
            afTypesDropDown.ShowBasicAndArrayTypesOnly = true;
            afTypesDropDown.IncludeObject = false;
            afTypesDropDown.UseAnythingForObject = false;
            // Uses the table's database for type lookup only when the table is valid; the
            // drop-down is rebuilt in either case.
            if (AFValid(afTable))
            {
                afTypesDropDown.InitializeObject(afTable.Database);
            }
            afTypesDropDown.RebuildDropDown(false);

            // Swaps in the data table context menu once, remembering the previous one.
            if (ContextMenuStrip != contextMenuStripDataTable)
            {
                OldContextMenuStrip = ContextMenuStrip;
                ContextMenuStrip = contextMenuStripDataTable;
            }

            // Leaves the combo box unsorted, unlike the rule modes, which turn sorting on.
            afComboBoxCtrl.Sorted = false;

            // Clears the per-table tracking of renamed columns and extended properties so edits
            // from a previous table do not carry over.
            ChangedDataTableChangedColumnNames.Clear();

            mTableExtendedProperties.Clear();
            ExtendedPropertiesChanged = false;
            DataTable = null;
            // Table pages show flat rows: grouping is removed, tree mode is turned off and scroll
            // bars are recomputed without a full refresh.
            RemoveGrouping();
            UseLikeATree = false;
            UpdateScrollBars(false);

            // An invalid table stops here and leaves an empty grid; unlike the other modes, this
            // method has no finally block, so FinishLoad is not reached on this path.
            if (!AFValid(afTable))
            {
                return;
            }

            AFTable = afTable;
            // The table is also the object that is checked out for editing.
            CheckOutObject = afTable;

            if (AFValid(AFTable.Table))
            {
                // DataTable.Clone copies only the schema (columns and constraints), not the rows,
                // so the grid edits the column definitions of a copy while the table's own
                // DataTable stays unchanged.
                DataTable = AFTable.Table.Clone();
            }

            // Subscribes to the table's events after it is stored and its schema copied.
            AddObjectEvent(AFTable);

            if (AFValid(AFTable))
            {
                DoInitialSort = true;
                // Loads now only when visible; otherwise the deferred update handles the load
                // later.
                if (!UpdateOnLoad)
                {
                    LoadUpdate();
                }
            }

            FinishLoad();
        }

        /// <summary>
        /// Method for setting an AF Search in a AFGridView.
        /// </summary>
        /// <param name="search">AFSearch</param>
        /// <param name="afcontext">Context object that underlies the elements in this drop down</param>
        /// <param name="afpath">Initial path within the context</param>
        /// <param name="affilter">Filter parameter(s)</param>
        public void SetAFSearchBase(AFSearchBase search, object afcontext, string afpath, object affilter)
        {
            // The finally block always ends the batched update, resumes layout and leaves the
            // initializing state, so an error during the search cannot leave the grid frozen.
            try
            {
                SetToWaitCursor();
                SuspendLayout();
                // Layout and painting are suspended for the whole load, and the initializing state
                // is saved, so rebuilding the rows causes no repeated redraws; pending events are
                // cleared before the reset.
                BeginUpdate();
                SaveInitializingState(true);
                ClearAllPendingEvents();

                StandardReset();
                // The search is stored before it runs, so AFSearchBase_SearchUpdated can match
                // later updates against it.
                AFSearchBase = search;

                // A null search or one without a results collection leaves the grid empty after
                // the reset.
                if (AFSearchBase != null && AFSearchBase.SearchResults != null)
                {
                    // Runs the search only if it has not already run, passing this grid as the
                    // source of the update.
                    if (!search.SearchExecuted)
                    {
                        search.DoSearch(true, new SearchUpdatedEventArgs(this));
                    }

                    // Records any error status from the search criteria in mErrorStatus.
                    CheckErrorStatus(search, this, ref mErrorStatus);

                    // The results become the displayed list, and the security check runs on them
                    // before anything else uses them.
                    AFList = AFSearchBase.SearchResults;
                    DoTheSecurityCheck(AFList);

                    // The search's database is treated as the collection parent and supplies the
                    // type drop-downs.
                    CollectionParent = AFSearchBase.Database;

                    afTypesDropDown.InitializeObject(AFSearchBase.Database);
                    afTypesDropDown.RebuildDropDown(false);

                    afEnumOnlyTypesDropDown.InitializeObject(AFSearchBase.Database);
                    afEnumOnlyTypesDropDown.RebuildDropDown(false);

                    // A change of result item type clears the remembered selected item.
                    AFIdentity newCollIdent = AFListIdentity;
                    if (newCollIdent != LastCollectionIdentity)
                    {
                        LastSelectedItem = String.Empty;
                    }
                    LastCollectionIdentity = newCollIdent;

                    // Watches the results for unit-of-measure database changes.
                    AddUOMDatabaseEventHandler(AFSearchBase.SearchResults);

                    ContextMenuStrip = OldContextMenuStrip;
                    AddObjectEvent(CollectionParent);

                    // Subscribes to updates of this search only; AddEventAFSearch first drops the
                    // subscription to any previous search.
                    AddEventAFSearch(AFSearchBase);
                    mAFContext = afcontext;
                    mAFPath = afpath;
                    mAFFilter = affilter;

                    // Attribute values are set up before the results are handed to SetAFCollection
                    // to build the rows.
                    InitializeAttributeValues();
                    SetAFCollection(AFSearchBase.SearchResults);
                }
            }
            finally
            {
                EndUpdate();
                ResumeLayout();

                // The initial sort is turned on for valid lists except those of transfers and
                // event frames. For example, element results get sorted, while event frame results
                // keep their order as returned.
                DoInitialSort = AFValid(AFList) && AFList.ItemIdentity != AFIdentity.Transfer && AFList.ItemIdentity != AFIdentity.EventFrame;

                RestoreSelectedState();
                RestoreColumnWidths();
                RestoreColumnVisibility();
                UpdateScrollbars = true;
                // Leaves the initializing state only after layout, selection and scroll state are
                // restored, so search updates are handled again only once the grid is ready.
                RestoreInitializingState();
                ResetToDefaultCursor();
                FinishLoad();
            }
        }

        /// <summary>
        /// Check the search's BaseSearchCriteria for error status.
        /// </summary>
        /// <param name="search"></param>
        /// <param name="control"></param>
        /// <param name="errorStatus"></param>
        private static void CheckErrorStatus(AFSearchBase search, Control control, ref string errorStatus)
        {
            // A null control returns without touching errorStatus, so the caller's value stays as
            // it was.
            if (control == null)
            {
                return;
            }

            // Without search criteria, errorStatus is left unchanged rather than cleared.
            if (search.BaseSearchCriteria != null)
            {
                errorStatus = search.BaseSearchCriteria.GetErrorStatus();
            }
        }

        /// <summary>
        /// The current search object.
        /// </summary>
        protected AFSearchBase AFSearchBase
        {
            // The search whose results are displayed; search updates from any other search are
            // ignored.
            get { return mAFSearchBase; }
            set { mAFSearchBase = value; }
        }

        private AFSearchBase EventAFSearch
        {
            // The search this grid currently subscribes to, kept apart so the handler can be
            // removed from exactly that object.
            get { return mEventAFSearch; }
            set { mEventAFSearch = value; }
        }

        private void AddEventAFSearch(AFSearchBase newSearch)
        {
            // Does nothing when asked to subscribe to the current search again, which keeps the
            // handler from being attached twice.
            if (EventAFSearch != newSearch)
            {
                RemoveEventAFSearch();

                EventAFSearch = newSearch;

                if (EventAFSearch != null)
                {
                    // A null newSearch leaves the grid with no subscription.
                    EventAFSearch.SearchUpdated += AFSearchBase_SearchUpdated;
                }
            }
        }

        private void RemoveEventAFSearch()
        {
            // Unsubscribes from the tracked search and forgets it; any exception raised while
            // doing so is caught and ignored, so the caller goes on.
            try
            {
                if (EventAFSearch != null)
                {
                    EventAFSearch.SearchUpdated -= AFSearchBase_SearchUpdated;
                    EventAFSearch = null;
                }
            }
            catch (Exception) { }
        }


        private void AFSearchBase_SearchUpdated(object sender, SearchUpdatedEventArgs e)
        {
            // Updates raised while the grid is initializing are ignored; SetAFSearchBase reads the
            // results itself during that time.
            if (Initializing)
            {
                return;
            }

            // The error status is cleared before the sender is checked, so it is emptied even when
            // the update is then ignored.
            mErrorStatus = string.Empty;

            AFSearchBase searchObj = sender as AFSearchBase;

            // Only handles updates from the search being shown; updates from any other search are
            // dropped.
            if (!Object.Equals(AFSearchBase, searchObj))
            {
                return;
            }

            if (searchObj != null)
            {
                // Takes the new results as the displayed list and refreshes the error status.
                AFList = searchObj.SearchResults;
                if (searchObj.BaseSearchCriteria != null)
                {
                    CheckErrorStatus(searchObj, this, ref mErrorStatus);
                }

                CheckTheLinksButtons = true;
            }

            // The new results are not treated as a paged collection when they are redrawn.
            mTreatAsPagedCollection = false;

            RedrawCollection();
        }

        /// <summary>
        /// Attributes that have been changed are checked in.
        /// </summary>
        protected void ApplyChangesOnList()
        {
            // Walks the displayed list and applies changes only to valid items that are dirty;
            // clean items and an invalid list are skipped.
            if (AFValid(AFList))
            {
                foreach (object o in AFList)
                {
                    if (AFValid(o) && AFHelper.IsDirty(o))
                    {
                        AFOperations.ApplyChanges(o);
                    }
                }
            }
        }

        /// <summary>
        /// DoInitialSort
        /// </summary>
        protected bool DoInitialSort
        {
            get
            {
                // Set by the load methods to ask for a sort on first display; SetAFSearchBase sets
                // it false for transfers and event frames.
                return mDoInitialSort;
            }
            set
            {
                mDoInitialSort = value;
            }
        }

        /// <summary>
        /// The AFTable object that is displayed in this grid view, if any.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public AFTable AFTable
        {
            get
            {
                // Set by SetDefineTablePage for a valid table.
                return mAFTable;
            }
            set
            {
                mAFTable = value;
            }
        }

        /// <summary>
        /// The AFTableConnection object for an Excel connection.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public AFTableConnection AFTableConnection
        {
            get
            {
                return mAFTableConnection;
            }
            set
            {
                // A plain accessor over mAFTableConnection.
                mAFTableConnection = value;
            }
        }

        /// <summary>
        /// A reference to the DataTable that contains the results of the query.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public DataTable DataTable
        {
            get
            {
                // In table mode this holds a schema-only clone of the table's DataTable;
                // SetDefineTablePage disposes the previous one.
                return mDataTable;
            }
            set
            {
                mDataTable = value;
            }
        }

        /// <summary>
        /// Number of rows currently selected
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public int SelectedRowCount
        {
            get
            {
                // Counts the highlighted rows, or 0 when that collection is null.
                if (mHighlightedRows != null)
                {
                    return mHighlightedRows.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Finds cell by column name
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        protected AFGridViewCell FindCell(AFGridViewRow row, string columnName)
        {
            // Returns null for a null row, a null or empty name, or a row without cells.
            if (row == null || string.IsNullOrEmpty(columnName) || row.Cells == null)
            {
                return null;
            }

            for (int i = 0; i < row.Cells.Count; i++)
            {
                AFGridViewCell cell = row.Cells[i];
                // Names are compared ignoring case under the current culture, and the first match
                // wins. For example, "name" finds a column named "Name".
                if (cell != null && string.Equals(Columns[cell.ColumnIndex].Name, columnName, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return cell;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds cell by column name then return its value
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        protected object FindCellValue(AFGridViewRow row, string columnName)
        {
            // Returns null both when no cell matches and when the matching cell's value is null,
            // so callers cannot tell those cases apart.
            AFGridViewCell cell = FindCell(row, columnName);
            if (cell != null)
            {
                return cell.Value;
            }

            return null;
        }

        /// <summary>
        /// Save/restore the column widths of this grid.
        /// </summary>
        protected HybridDictionary RegistryColumnWidths
        {
            get
            {
                // Builds a map from column name to width, stopping before the last visible column,
                // whose width AdjustLastColumn sets to fit the control instead.
                HybridDictionary userSettings = new HybridDictionary();
                // With no visible column, all columns are included.
                int lastColumnIndex = Columns.Count;

                AFGridViewColumn column = LastVisibleColumn();
                if (column != null)
                {
                    lastColumnIndex = column.ColumnIndex;
                }

                // For example, with five columns and the last visible column at index 3, the
                // widths of columns 0, 1 and 2 are stored.
                for (int i = 0; i < lastColumnIndex; i++)
                {
                    AFGridViewColumn col = Columns[i];
                    if (col != null)
                    {
                        userSettings[col.Name] = col.Width;
                    }
                }

                return userSettings;
            }

            set
            {
                // Applies saved widths by column name; a null or empty map changes nothing.
                if (value != null && value.Count > 0)
                {
                    foreach (DictionaryEntry entry in value)
                    {
                        string name = entry.Key as string;
                        if (!Empty(name))
                        {
                            try
                            {
                                // Names that match no column are skipped, as are fixed-size
                                // columns, and any error while applying one entry is ignored so
                                // the other entries still apply.
                                int columnIndex = Columns.FindColumnIndex(name);
                                if (columnIndex >= 0)
                                {
                                    AFGridViewColumn col = Columns[columnIndex];

                                    if (col != null && !col.FixedSizeColumn)
                                    {
                                        col.Width = (int)entry.Value;
                                    }
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Save/Restore the column visibility of this grid.
        /// </summary>
        protected HybridDictionary RegistryColumnVisibility
        {
            get
            {
                // Records every column's Visible flag by name, including the last column, unlike
                // the width map.
                HybridDictionary myUserSettings = new HybridDictionary();
                int columnCount = Columns.Count;

                for (int i = 0; i < columnCount; i++)
                {
                    AFGridViewColumn column = Columns[i];
                    if (column != null)
                    {
                        myUserSettings[column.Name] = column.Visible;
                    }
                }
                return myUserSettings;
            }

            set
            {
                // A null or empty map changes nothing, so the Category and Template adjustments
                // below run only when settings exist.
                if (value != null && value.Count > 0)
                {
                    int visibleColumnCount = 0;
                    foreach (DictionaryEntry entry in value)
                    {
                        string name = entry.Key as string;
                        if (!Empty(name))
                        {
                            try
                            {
                                int columnIndex = Columns.FindColumnIndex(name);
                                // The exempt column is handled in its own branch; every other
                                // named column gets its visibility from the saved map or from the
                                // valid-columns list.
                                if (columnIndex >= 0 && VisibilityExemptColumnIndex != columnIndex)
                                {
                                    AFGridViewColumn column = Columns[columnIndex];

                                    // When a list of valid columns is set, it overrides the saved
                                    // value, and each column's visibility comes from
                                    // ValidColumnToDisplay instead.
                                    if (mValidColumnsToDisplay != null && mValidColumnsToDisplay.Count > 0)
                                    {
                                        column.Visible = ValidColumnToDisplay(column);
                                    }
                                    else
                                    {
                                        column.Visible = (bool)entry.Value;
                                    }

                                    if (column.Visible)
                                    {
                                        visibleColumnCount++;
                                    }
                                }
                                else if (columnIndex >= 0 && VisibilityExemptColumnIndex == columnIndex)
                                {
                                    //make sure this column is always visible
                                    AFGridViewColumn visibleColumn = Columns[columnIndex];
                                    if (visibleColumn != null)
                                    {
                                        visibleColumn.Visible = true;
                                        visibleColumnCount++;
                                    }
                                }
                            }
                            catch (Exception) { }
                        }
                    }

                    // If no column ended up visible, one is forced visible so the grid never shows
                    // zero columns: first the exempt column, if its index is in range, then the
                    // Name column, then column 0.
                    if (visibleColumnCount <= 0)
                    {
                        AFGridViewColumn col = null;
                        if (VisibilityExemptColumnIndex >= 0 && VisibilityExemptColumnIndex < Columns.Count)
                        {
                            col = Columns[VisibilityExemptColumnIndex];
                        }
                        if (col == null)
                        {
                            col = FindColumn(GridViewColumnNameIDs.Name);
                        }
                        if (col == null)
                        {
                            col = Columns[0];
                        }
                        if (col != null)
                        {
                            col.Visible = true;
                        }
                    }

                    //update hidden columns
                    if (ColumnVisible(FindColumnString(GridViewColumnNameIDs.Category)))
                    {
                        SetCategoryColumnVisibility(!ShowCategories);
                    }
                    if (ColumnVisible(FindColumnString(GridViewColumnNameIDs.Template)))
                    {
                        SetTemplateColumnVisibility(!ShowTemplates);
                    }
                }
            }
        }

        /// <summary>
        /// Based on the ID, this method finds the corresponding column string and calls the
        /// regular FindColumn method to return the AFGridViewColumn.
        /// </summary>
        /// <param name="columnID"></param>
        /// <returns></returns>
        private AFGridViewColumn FindColumn(GridViewColumnNameIDs columnID)
        {
            // Returns null when the ID has no column string; otherwise looks the column up by that
            // string.
            string columnString = FindColumnString(columnID);

            if (string.IsNullOrEmpty(columnString))
            {
                return null;
            }
            return FindColumn(columnString);
        }

        /// <summary>
        /// Saves the column widths of this grid.
        /// </summary>
        protected virtual void SaveColumnWidths()
        {
            // The key comes from RegistryLocation when it is set. Otherwise it is the list's
            // identity string, or the fixed data-columns key on a table definition page.
            string settingsKey = null;

            if (string.IsNullOrEmpty(RegistryLocation))
            {
                // Without a RegistryLocation, a list with no identity is not saved unless this is
                // a table definition page.
                if (AFHelper.GetIdentity(AFList) == AFIdentity.None && !IsDefineTablePage)
                {
                    return;
                }

                settingsKey = string.Empty;
                if (!IsDefineTablePage)
                {
                    settingsKey = AFHelper.GetIdentityString(AFList);
                }
                else
                {
                    settingsKey = ksDataColumnsIdentityString;
                }
            }
            else
            {
                settingsKey = RegistryLocation;
            }

            // An empty key skips the save, so widths are never stored under an empty name.
            if (!Empty(settingsKey))
            {
                UserSettings.SaveColumnWidths(BaseRegistryString, settingsKey, RegistryColumnWidths);
            }
        }

        /// <summary>
        /// Restores the column widths of this grid.
        /// </summary>
        protected virtual void RestoreColumnWidths()
        {
            // Uses the same key rules as SaveColumnWidths, so widths restore under the key they
            // were saved under.
            string settingsKey = null;
            if (string.IsNullOrEmpty(RegistryLocation))
            {
                if (AFHelper.GetIdentity(AFList) == AFIdentity.None && !IsDefineTablePage)
                {
                    return;
                }

                settingsKey = string.Empty;
                if (!IsDefineTablePage)
                {
                    settingsKey = AFHelper.GetIdentityString(AFList);
                }
                else
                {
                    settingsKey = ksDataColumnsIdentityString;
                }
            }
            else
            {
                settingsKey = RegistryLocation;
            }

            if (!Empty(settingsKey))
            {
                // The current widths are passed as defaults; UserSettings may replace them by ref
                // with the stored values, which are then applied by column name.
                HybridDictionary settings = RegistryColumnWidths;
                UserSettings.RestoreColumnWidths(BaseRegistryString, settingsKey, ref settings);
                RegistryColumnWidths = settings;

                // AdjustLastColumn with no arguments also restores column visibility and updates
                // scroll bars, so this call refreshes both widths and visibility.
                AdjustLastColumn();
            }
        }

        /// <summary>
        /// Saves the column visibility of this grid.
        /// </summary>
        protected void SaveColumnVisibility()
        {
            // Differs from the width key: a list with no identity is never saved, even on a table
            // definition page, and the data-columns key is used only when the identity string is
            // empty on such a page.
            string settingsKey = null;
            if (string.IsNullOrEmpty(RegistryLocation))
            {
                if (AFHelper.GetIdentity(AFList) == AFIdentity.None)
                {
                    return;
                }
                settingsKey = AFHelper.GetIdentityString(AFList);
                if (Empty(settingsKey) && IsDefineTablePage)
                {
                    settingsKey = ksDataColumnsIdentityString;
                }
            }
            else
            {
                settingsKey = RegistryLocation;
            }

            // Skips the save when the key comes out empty.
            if (!Empty(settingsKey))
            {
                UserSettings.SaveColumnVisibility(BaseRegistryString, settingsKey, RegistryColumnVisibility);
            }
        }

        /// <summary>
        /// Restores the column visibility of this grid.
        /// </summary>
        protected void RestoreColumnVisibility()
        {
            // Restores visibility and then refits the last visible column.
            RestoreColumnVisibility(true);
        }

        /// <summary>
        /// Restores the column visibility of this grid.
        /// </summary>
        /// <param name="bAdjustLastColumn"></param>
        protected void RestoreColumnVisibility(bool bAdjustLastColumn)
        {
            // Uses the same key rules as SaveColumnVisibility.
            string settingsKey = null;
            if (string.IsNullOrEmpty(RegistryLocation))
            {
                if (AFHelper.GetIdentity(AFList) == AFIdentity.None)
                {
                    return;
                }
                settingsKey = AFHelper.GetIdentityString(AFList);
                if (Empty(settingsKey) && IsDefineTablePage)
                {
                    settingsKey = ksDataColumnsIdentityString;
                }
            }
            else
            {
                settingsKey = RegistryLocation;
            }

            if (!Empty(settingsKey))
            {
                // The current visibility map is passed as the default, possibly replaced with
                // stored values, then applied through the setter, which keeps at least one column
                // visible.
                HybridDictionary settings = RegistryColumnVisibility;
                UserSettings.RestoreColumnVisibility(BaseRegistryString, settingsKey, ref settings);
                RegistryColumnVisibility = settings;

                // The refit is called with visibility restoring turned off, because
                // AdjustLastColumn can itself call back here; the flags keep the two methods from
                // calling each other in a loop.
                if (bAdjustLastColumn)
                {
                    AdjustLastColumn(true, false);
                }
            }
        }

        /// <summary>
        /// Returns the last column's index
        /// </summary>
        /// <returns></returns>
        protected int LastVisibleColumnIndex()
        {
            // Returns -1 when no column is visible.
            AFGridViewColumn col = LastVisibleColumn();
            if (col != null)
            {
                return col.ColumnIndex;
            }

            return -1;
        }

        /// <summary>
        /// Returns the last column
        /// </summary>
        /// <returns></returns>
        protected AFGridViewColumn LastVisibleColumn()
        {
            AFGridViewColumn column = null;

            // Scans from the right end, so the rightmost visible column is returned; hidden and
            // null columns are skipped.
            for (int i = Columns.Count - 1; i >= 0; i--)
            {
                column = Columns[i];
                if (column != null && column.Visible)
                {
                    return column;
                }
            }

            return null;
        }

        /// <summary>
        /// Adjusts the last column to the visible size of this control.  This is necessary
        /// because if the width of grid view is 120 px, but the user has stored that the last
        /// column's width should be 130 px, the grid view will create a horizontal scroll bar
        /// just to hold this last column(which is not really needed).  This method adjusts the
        /// column to 120 px wide thus eliminating the need for the horizontal scroll bar.  In
        /// the case of the input name, we try to size this column once so a resize of the window
        /// works.
        /// </summary>
        protected void AdjustLastColumn()
        {
            // Refits the last column, updating scroll bars and restoring column visibility first.
            AdjustLastColumn(true, true);
        }

        /// <summary>
        /// Adjusts the last visible column to fit this control's view area, thus eliminating
        /// the need for the horizontal scroll bar.
        /// </summary>
        protected void AdjustLastColumn(bool bUpdateScrollBars, bool bRestoreColumnVisibility)
        {
            // Does nothing while the column collection does not exist.
            if (Columns == null)
            {
                return;
            }

            if (bRestoreColumnVisibility)
            {
                // Visibility is restored first so the refit uses the final set of visible columns;
                // false here keeps RestoreColumnVisibility from calling back into this method.
                RestoreColumnVisibility(false);
            }

            AFGridViewColumn lastColumn = LastVisibleColumn();
            // Only a last visible column that sits after the bitmap columns is resized; otherwise
            // nothing is resized or invalidated.
            if (lastColumn != null && lastColumn.ColumnIndex > Columns.LastBitmapColumnIndex)
            {
                // The space left for the last column is the client width minus the shift width,
                // the widths of the visible columns before it, and the vertical scroll bar if it
                // is showing.
                int clientWidth = ClientRectangle.Width;
                clientWidth -= ShiftWidth;

                int lastColumnIndex = lastColumn.Index;
                for (int i = 0; i < lastColumnIndex; i++)
                {
                    AFGridViewColumn column = Columns[i];
                    if (column != null && column.Visible)
                    {
                        clientWidth -= column.Width;
                    }
                }

                // For example, a client width of 500, a shift width of 20, earlier columns of 100
                // and 150, and a 17-pixel scroll bar leave 213, so the last column gets width 212.
                if (VerticalScrollVisible)
                {
                    clientWidth -= VerticalScrollWidth;
                }

                // When 10 pixels or less remain, the last column keeps its width and may extend
                // past the view.
                if (clientWidth > 10 && Columns.Count > 0)
                {
                    int inputWidth = lastColumn.Width;
                    lastColumn.Width = clientWidth - 1;

                    // Scroll bars are recomputed only when the width really changed and the caller
                    // asked for it.
                    if (!(lastColumn.Width == inputWidth) && bUpdateScrollBars)
                    {
                        UpdateScrollBars(true);
                    }
                }

                // Repaints whenever a resize was attempted, whether or not the width changed.
                MyInvalidate();
            }
        }

        /// <summary>
        /// Control IAccessible overrides
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The accessible name is set after the base load, so assistive tools see the grid
            // under this resource name.
            AccessibilityObject.Name = Properties.Resources.AC_AFGridViewBaseName;
        }
    }
}
