using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.EventFrame;

using OSIsoft.AF.Modeling;
using System.ComponentModel;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Collection of AFCase objects. Inherits from AFNamedCollectionList.
    /// </summary>
    [Browsable(false)]
    [Obsolete("Replace with AFCase.FindCases.")]
    public sealed class AFCases : AFNamedCollectionList<AFCase>
    {
        /// <summary>
        /// Wraps a list of cases under one analysis. Add and remove calls are also passed to that
        /// analysis, and the collection never checks out its parent on its own.
        /// </summary>
        internal AFCases(AFAnalysis analysis, AFNamedCollectionList<AFCase> items)
            : base(AFIdentity.NamedCollectionList, AFIdentity.Case, AFCollectionType.UserDefined | AFCollectionType.NoAutoCheckOut | AFCollectionType.AutoAddObjectManager, analysis)
        {
            // A null source list gives an empty collection and is not an error.
            if (items != null)
            {
                foreach (AFCase c in items)
                {
                    // Null entries and cases already marked deleted are skipped, so the collection
                    // only starts with live cases.
                    if (c != null && !c.IsDeleted)
                        Add(c);
                }
            }
        }

        #region Properties

        /// <summary>
        /// Retrieve the parent database of this collection.
        /// </summary>
        public AFDatabase Database
        {
            get { return MyDatabase; }
        }

        /// <summary>
        /// Retrieve the parent analysis of this collection.
        /// </summary>
        public AFAnalysis Analysis
        {
            // This is null when the parent object is not an AFAnalysis. ModelAnalysis below checks
            // the same parent for the other type.
            get { return ParentObject as AFAnalysis; }
        }

        /// <summary>
        /// Retrieve the parent AFModelAnalysis of this collection.
        /// </summary>
        public AFModelAnalysis ModelAnalysis
        {
            get { return ParentObject as AFModelAnalysis; }
        }

        #endregion Properties

        #region Special Object Operations

        /// <summary>
        /// Removes the specified item from the collection.
        /// </summary>
        /// <param name="page">Collection Page containing the item.</param>
        /// <param name="item">Item to remove from the collection.</param>
        /// <param name="mode">Bit field indicating what operations should be performed on the collection.</param>
        /// <returns>true if successful, false otherwise.</returns>
        protected override bool RemoveItem(int page, AFCase item, int mode)
        {
            //Code below is different from that in AFCollection, because we don't want to attempt checkout on the analysis instance.
            //It'll cause a problem loading the event details later.
            bool ownsEventInit = (AFCollection.IsInLoadMode(mode) == false) ? InitEventItems() : false;

            // The case is removed from the analysis before the base list drops it. If RemoveCase
            // throws, the list keeps the item, so the two stay consistent.
            try
            {
                (Analysis as AFAnalysis).RemoveCase(item);
                // The base result is returned even when the analysis already lacked the case.
                return base.RemoveItem(page, item, mode);
            }
            finally
            {
                // Change events are only raised here when InitEventItems was called above, which
                // it is not in load mode. In load mode the flag stays false.
                RaiseEventItems(ownsEventInit);
            }
        }

        /// <summary>
        /// Clears the items currently in the collection.
        /// </summary>
        /// <param name="page">Collection Page to clear.</param>
        /// <param name="inUnload">If true the operation is being performed as part of an unload.</param>
        /// <param name="keepNewItems">If true new items, not sync'ed to the server, will be kept in the collection.</param>
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            //Code below is different from that in AFCollection, because we don't want to attempt checkout on the analysis instance.
            //It'll cause a problem loading the event details later.
            bool ownsEventInit = (inUnload == false) ? InitEventItems() : false;

            // Cases the caller may not delete stay attached to the analysis, but the base clear
            // still removes them from this list.
            try
            {
                // This loop only changes the analysis. The list itself is not touched until the
                // base clear runs, so the enumeration is not disturbed.
                foreach (AFCase item in this)
                {
                    if (item.Security.CanDelete == true)
                    {
                        (Analysis as AFAnalysis).RemoveCase(item);
                    }
                }

                // Clear the list
                base.ClearItems(page, inUnload, keepNewItems);
            }
            finally
            {
                // Runs even if a RemoveCase call throws, so any event batch opened above is always
                // closed.
                RaiseEventItems(ownsEventInit);
            }
        }

        #endregion Special Object Operations
    }

    /// <summary>
    /// Model analysis class. Extends AFAnalysis.
    /// </summary>
    [Serializable]
    public sealed class AFModelAnalysis : AFAnalysis, IComparable<AFModelAnalysis>
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        [Browsable(false)]
        [Obsolete("This constructor has been replaced by 'AFModelAnalysis(AFDatabase)'.")]
        public AFModelAnalysis()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the analysis.</param>
        [Browsable(false)]
        [Obsolete("This constructor has been replaced by 'AFModelAnalysis(AFDatabase,string)'.")]
        public AFModelAnalysis(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the analysis.</param>
        /// <param name="template">Template object to use for this instance.</param>
        [Browsable(false)]
        [Obsolete("This constructor has been replaced by 'AFModelAnalysis(AFDatabase,string,AFAnalysisTemplate)'.")]
        public AFModelAnalysis(string name, AFAnalysisTemplate template)
            : base(name, template)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="database">Database this analysis belongs to.</param>
        public AFModelAnalysis(AFDatabase database) : base(database)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="database">Database this analysis belongs to.</param>
        /// <param name="name">Name of the analysis.</param>
        public AFModelAnalysis(AFDatabase database, string name) : base(database, name)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="database">Database this analysis belongs to.</param>
        /// <param name="name">Name of the analysis.</param>
        /// <param name="template">Template object to use for this instance.</param>
        public AFModelAnalysis(AFDatabase database, string name, AFAnalysisTemplate template)
            : base(database, name, template)
        {
        }

        /// <summary>
        /// The final false is passed to the base constructor as an in-load flag for a new object.
        /// </summary>
        internal AFModelAnalysis(AFDatabase database, Guid id, string name, AFAnalysisTemplate template)
            : base(database, id, name, template,  false)
        {
        }

        internal AFModelAnalysis(AFCollection parentCollection, Guid id, string name, bool inLoad)
            : base(parentCollection, id, name, inLoad)
        {
        }

        internal AFModelAnalysis(PISystem system, OSIsoft.AF.Service.dcAnalysisHeader header, OSIsoft.AF.Time.AFTime queryDate, bool fullLoad)
            : base(system, header, queryDate, fullLoad)
        {
        }

        #endregion Construction

        #region IComparable implementation Members

        /// <overloads>
        /// Returns an indication of whether two AFModelAnalysis objects are equal, or compares two objects.</overloads>  
        /// <summary>
        /// Compares two AFModelAnalysis objects.
        /// </summary>
        /// <param name="other">The other AFModelAnalysis object to compare with.</param>
        /// <returns>Returns a value of 0 if the initial entry is the same as the
        /// following entry.  Returns a value of -1 if the initial entry
        /// precedes the following entry.  Returns a value of 1
        /// if the initial entry follows the following entry.  The
        /// entries are first compared for name type, then name
        /// values.</returns>
        /// <remarks>Sorting is executed in a case-insensitive manner.</remarks>
        int IComparable<AFModelAnalysis>.CompareTo(AFModelAnalysis other)
        {
            // A null other sorts before this instance.
            if (other == null)
            {
                return 1;
            }
            else
            {
                // Names are compared with the current culture, ignoring case, so the order can
                // differ between cultures.
                return String.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the model this analysis instance is targeted for.
        /// </summary>
        public AFModel Model
        {
            // This is null when the target is not an AFModel.
            get { return Target as AFModel; }
        }

        /// <summary>
        /// Limit in days on the duration of the data transferred to this analysis.
        /// </summary>
        /// <remarks>
        /// No longer supported.
        /// </remarks>
        [Browsable(false)]
        [Obsolete("No longer relevant.")]
        public double MaxTransferDuration
        {
            get
            {
                // Always reports one day. The setter ignores any value it is given.
                return 1.0;
            }
            set
            {
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates a case log.  Returns false if the log is completely invalid and
        /// cannot be made valid.  Items in the log are corrected if possible.
        /// This version simply returns true.
        /// </summary>
        /// <param name="caseLog">Case log to validate.</param>
        /// <returns>True if the log is valid.</returns>
        [Browsable(false)]
        [Obsolete("This method is no longer needed.")]
        public bool Validate(AFCaseLog caseLog)
        {
            //Nothing to do for model analysis.  Always return true.
            return true;
        }

        /// <summary>
        /// Use AFCase.FindCases instead.
        /// </summary>
        [Browsable(false)]
        [Obsolete("Replace with AFCase.FindCases.")]
        public AFCases GetCases(object startTime, int maxCount, bool forward)
        {
            // Passes an empty name filter and no category or template filter, so only the
            // analysis, the start time, the count and the direction narrow the search.
            AFNamedCollectionList<AFCase> list = AFCase.FindCases(this, startTime, maxCount, forward, "", (AFCategory)null, (AFElementTemplate)null);
            // A null search result gives null rather than an empty collection.
            return list == null ? null : new AFCases(this, list);
        }

        /// <summary>
        /// Use AFCase.FindCases instead.
        /// </summary>
        [Browsable(false)]
        [Obsolete("Replace with AFCase.FindCases.")]
        public AFCases GetCases(AFSearchMode searchMode, object startTime, object endTime, double transferDuration)
        {
            // transferDuration is not used. Results are sorted by start time, ascending, with
            // Int32.MaxValue as the count limit.
            AFNamedCollectionList<AFCase> list = AFCase.FindCases(this, searchMode, startTime, endTime, "", (AFCategory)null, (AFElementTemplate)null, AFSortField.StartTime, AFSortOrder.Ascending, Int32.MaxValue);
            return list == null ? null : new AFCases(this, list);
        }

        #endregion
    }

    /// <summary>
    /// Collection of model AFAnalysis objects. Inherits from AFCollection.
    /// </summary>
    [Browsable(false)]
    [Obsolete("Replace with AFAnalysis.FindAnalyses.")]
    public sealed class AFModelAnalyses : AFNamedCollectionList<AFModelAnalysis>
    {
        /// <summary>
        /// Loads every analysis that targets the model, sorted by name, in one unpaged request.
        /// </summary>
        internal AFModelAnalyses(AFModel model)
            : base(AFIdentity.NamedCollectionList, AFIdentity.Analysis, AFCollectionType.UserDefined | AFCollectionType.NoAutoCheckOut | AFCollectionType.AutoAddObjectManager, model)
        {
            // The search can return plain AFAnalysis objects. Only those that are AFModelAnalysis
            // are kept.
            AFNamedCollectionList<AFAnalysis> objs = AFAnalysis.FindAnalyses(model, AFSortField.Name, AFSortOrder.Ascending, NotPagedPageSize);

            if (objs != null)
            {
                foreach (AFObject item in objs)
                {
                    AFModelAnalysis ma = item as AFModelAnalysis;
                    // Inserting in Loaded mode skips the database registration step in InsertItem,
                    // because these analyses already exist.
                    if (ma != null && !ma.IsDeleted)
                        InsertItem(null, -1, ma, (int)AFCollectionMode.Loaded);
                }
            }
        }

        #region Properties

        /// <summary>
        /// Retrieve the associated database
        /// </summary>
        public AFDatabase Database
        {
            get { return MyDatabase; }
        }

        /// <summary>
        /// Retrieve the parent model.
        /// </summary>
        public AFModel Model
        {
            get { return ParentObject as AFModel; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Add a model analysis to the collection.
        /// </summary>
        /// <param name="name">The name of the analysis</param>
        /// <returns>The new analysis object.</returns>
        [Browsable(false)]
        [Obsolete("Replace with AFDatabase.Analyses.Add.")]
        public AFModelAnalysis Add(string name)
        {
            // Opens an event batch so the insert raises its events together.
            bool ownsEventInit = InitEventItems();

            try
            {
                // The analysis is built with no database. InsertItem then sets its target and adds
                // it to Database.Analyses.
                AFModelAnalysis ma = new AFModelAnalysis(name);
                // The collection is checked out before the insert so the target and database
                // changes can be applied.
                this.AutoCheckOut(true, false);
                AFCollectionMode mode = AFCollectionMode.RaiseEvents | AFCollectionMode.Loaded;
                // This is not load mode, so InsertItem registers the analysis with the database
                // and applies the changes.
                InsertItem(null, -1, ma, (int)mode);
                return ma;
            }
            finally
            {
                RaiseEventItems(ownsEventInit);
            }
        }

        /// <summary>
        /// Null or deleted items are ignored without a sign. No exception is thrown and nothing is
        /// inserted.
        /// </summary>
        internal override void InsertItem(IAFCollectionPage<AFModelAnalysis> list, int index, AFModelAnalysis item, int mode, AFReferenceType refType = null)
        {
            if (item == null || item.IsDeleted == true)
                return;

            bool ownsEventInit = InitEventItems();
            try
            {
                // Only inserts outside load mode bind the item to the model and the database.
                // Loaded items are assumed to be registered already.
                if (AFCollection.IsInLoadMode(mode) == false)
                {
                    // The target is set before adding to the database, so the analysis is stored
                    // against this model.
                    item.Target = Model;
                    Database.Analyses.Add(item);
                    // The changes are applied before the item enters the list, so the list only
                    // holds analyses the database has accepted.
                    item.ApplyChanges();
                }
                base.InsertItem(list, index, item, mode, refType);
            }
            finally
            {
                // Closes the batch even when Add or ApplyChanges throws, and the item is then not
                // inserted.
                RaiseEventItems(ownsEventInit);
            }
        }

        /// <summary>
        /// Removes the specified item from the collection.
        /// </summary>
        /// <param name="page">Collection Page containing the item.</param>
        /// <param name="item">Item to remove from the collection.</param>
        /// <param name="mode">Bit field indicating what operations should be performed on the collection.</param>
        /// <returns>true if successful, false otherwise.</returns>
        protected override bool RemoveItem(int page, AFModelAnalysis item, int mode)
        {
            // Load mode removes without opening an event batch.
            bool ownsEventInit = (AFCollection.IsInLoadMode(mode) == false) ? InitEventItems() : false;

            try
            {
                // If the database refuses the removal, the item stays in this list and false is
                // returned.
                if (Database.Analyses.Remove(item) == false)
                    return false;

                return base.RemoveItem(page, item, mode);
            }
            finally
            {
                RaiseEventItems(ownsEventInit);
            }
        }

        /// <summary>
        /// Clears the items currently in the collection.
        /// </summary>
        /// <param name="page">Collection Page to clear.</param>
        /// <param name="inUnload">If true the operation is being performed as part of an unload.</param>
        /// <param name="keepNewItems">If true new items, not sync'ed to the server, will be kept in the collection.</param>
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // Unloading skips the event batch.
            bool ownsEventInit = (inUnload == false) ? InitEventItems() : false;

            try
            {
                // Only analyses the caller may delete are removed from the database. The base
                // clear then drops every entry from the list, including the ones kept in the
                // database.
                foreach (AFAnalysis item in this)
                {
                    if (item.Security.CanDelete == true)
                         Database.Analyses.Remove(item);
                }

                // Clear the list
                base.ClearItems(page, inUnload, keepNewItems);
            }
            finally
            {
                // Always runs, so the batch is closed even if a database removal throws.
                RaiseEventItems(ownsEventInit);
            }
        }

        #endregion Methods
    }
}
