/*
 * Holds the computed values of one analysis case as a collection of AFResult items keyed by
 * attribute ID, and keeps the case's input and output counters in step with that collection. A
 * result is created on demand when an input is added or a value is set for an attribute that has
 * none yet. Each creation loads the collection, inserts the item and increments the case count,
 * and resets remove non-adjusted items after decrementing the counts. Every removal or clear first
 * asks the case to refresh all adjustments. Tracing goes to the parent case while it exists and is
 * not deleted, and otherwise to the global AFTrace; path lookups resolve a token by result ID or
 * by an attribute name relative to the case target.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Support;
using OSIsoft.AF.Search;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Properties;


namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// The result collection contains the results of the analysis instance,
    /// that is, the currently computed values. This calculation we will term
    /// a case, if there has already been calculated a result for the analysis.
    /// </summary>
    /// <inheritdoc />
    public sealed class AFResults : AFCollection<AFResult>, IAFTrace
    {
        #region Construction

        // AFResults is created in the constructor of case
        internal AFResults(AFCollectionType collectionType, AFCase parent)
            : base(AFIdentity.Results, collectionType, parent)
        {
        }

        #endregion

        #region Tracing

        /// <summary>
        /// Writes an event trace message at the specified trace level using the case trace if the parent case still exists.
        /// If the case was deleted, then the database trace is used.
        /// </summary>
        public void TraceEvent(AFTraceSwitchLevel level, string message)
        {
            // Trace using the case if it still exists
            if (this.Case != null && !this.Case.IsDeleted)
            {
                // The case trace is used only when the case exists and is not deleted, and the
                // early return keeps the message from also reaching AFTrace.
                this.Case.TraceEvent(level, message);
                return;
            }

            // Otherwise just trace with the default database manager
            // Note this will not allow checkpoints or calling methods. Those are specific to the case.
            AFTrace.TraceEvent(level, message);
        }

        /// <summary>
        /// Writes an event trace message at the specified trace level using the case trace if the parent case still exists.
        /// If the case was deleted, then the database trace is used.
        /// </summary>
        public void TraceEvent(AFTraceSwitchLevel level, string format, params object[] args)
        {
            // Trace using the case if it still exists
            if (this.Case != null && !this.Case.IsDeleted)
            {
                this.Case.TraceEvent(level, format, args);
                return;
            }

            // Otherwise just trace with the default database manager
            // Note this will not allow checkpoints or calling methods. Those are specific to the case.
            AFTrace.TraceEvent(level, format, args);
        }

        /// <summary>
        /// Writes an event trace message at the specified trace level using the case trace if the parent case still exists.
        /// If the case was deleted, then the database trace is used.
        /// </summary>
        public void TraceEvent(AFTraceSwitchLevel level, string message, int durationInMilliseconds)
        {
            // Trace using the case if it still exists
            if (this.Case != null && !this.Case.IsDeleted)
            {
                // The duration is passed unchanged to whichever trace receives the message.
                this.Case.TraceEvent(level, message, durationInMilliseconds);
                return;
            }

            // Otherwise just trace with the default database manager
            // Note this will not allow checkpoints or calling methods. Those are specific to the case.
            AFTrace.TraceEvent(level, message, durationInMilliseconds);
        }

        /// <summary>
        /// Writes an event trace message at the Error level to all configured listeners.  The message is formatted using String.Format with parameters
        /// replaced from the array of args.
        /// </summary>
        public void TraceError(string format, params object[] args)
        {
            // All the per-level helpers funnel into the format overload, so each one inherits its
            // case-or-global fallback.
            TraceEvent(AFTraceSwitchLevel.Error, format, args);
        }

        /// <summary>
        /// Writes an event trace message at the Warning level to all configured listeners.  The message is formatted using String.Format with parameters
        /// replaced from the array of args.
        /// </summary>
        public void TraceWarning(string format, params object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Warning, format, args);
        }

        /// <summary>
        /// Writes an event trace message at the Information level to all configured listeners.  The message is formatted using String.Format with parameters
        /// replaced from the array of args.
        /// </summary>
        public void TraceInformation(string format, params object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Information, format, args);
        }

        /// <summary>
        /// Writes an event trace message at the Summary level to all configured listeners.  The message is formatted using String.Format with parameters
        /// replaced from the array of args.
        /// </summary>
        public void TraceSummary(string format, params object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Summary, format, args);
        }

        /// <summary>
        /// Writes an event trace message at the Detail level to all configured listeners.  The message is formatted using String.Format with parameters
        /// replaced from the array of args.
        /// </summary>
        public void TraceDetail(string format, params object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Detail, format, args);
        }

        /// <summary>
        /// Writes an event trace message at the Data level to all configured listeners.  The message is formatted using String.Format with parameters
        /// replaced from the array of args.
        /// </summary>
        /// <param name="format">The format string. Note that if you need to use a left or right brace character ("{" or "}") as part of the output string,
        /// you need to escape them by doubling them up.  For example, specify "{{" to output one left brace ("{")</param>
        /// <param name="args">A list of variables that map to any format items found in the string.</param>
        public void TraceData(string format, params object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Data, format, args);
        }

        /// <inheritdoc/>
        public bool IsTraced(AFTraceSwitchLevel level)
        {
            // Use the analysis if the case was not deleted
            if (this.Case != null)
                return AFTrace.IsTraced(level, this.Case.Analysis);

            // Case was probably deleted
            return AFTrace.IsTraced(level);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the analysis engine database that contains the case that contains the current results.
        /// </summary>
        /// <value>Returns engine that contains the results.</value>
        public AFDatabase Database
        {
            // Resolved through the parent case on every call; no database reference is stored in
            // the collection.
            get { return this.Case.Database; }
        }

        /// <summary>
        /// Gets the case for the results.
        /// </summary>
        public AFCase Case
        {
            // The as-cast yields null when the parent object is not an AFCase, which is the
            // condition the trace methods and the removal overrides test for.
            get { return this.ParentObject as AFCase; }
        }

        /// <summary>
        /// Gets the number of analysis inputs.
        /// </summary>
        /// <value>The number of analysis inputs.</value>
        public int CountInputs
        {
            // The four count properties only forward to the case, whose counters this collection
            // adjusts through IncrementCount when a result is inserted and DecrementCount when one
            // is removed.
            get { return Case.CountInputs; }
        }

        /// <summary>
        /// Gets the number of analysis inputs that are bad.
        /// </summary>
        /// <value>The number of analysis inputs that are bad.</value>
        public int CountInputsBad
        {
            get { return Case.CountInputsBad; }
        }

        /// <summary>
        /// Gets the number of analysis outputs.
        /// </summary>
        /// <value>The number of analysis outputs.</value>
        public int CountOutputs
        {
            get { return Case.CountOutputs; }
        }

        /// <summary>
        /// Gets the number of analysis outputs that are bad.
        /// </summary>
        /// <value>The number of analysis outputs that are bad.</value>
        public int CountOutputsBad
        {
            get { return Case.CountOutputsBad; }
        }

        /// <summary>
        /// Gets the result by associated attribute
        /// </summary>
        /// <param name="attribute">attribute corresponding to desired result</param>
        /// <returns>matching result or null</returns>
        public AFResult this[AFAttribute attribute]
        {
            get
            {
                // A null or deleted attribute is rejected before the lookup. The result is then
                // found by the attribute's ID, which is the key given to results created here, and
                // a miss returns null.
                AFObject.CheckNullOrDeleted("attribute", attribute);
                return this[attribute.ID];
            }
        }

        #endregion

        #region New Load Item and FindItem

        internal static AFResult CreateLoadItem(AFCollection parentCollection, Service.IdcObjectData data, Service.IdcObjectHeader header, AFCollectionType collType)
        {
            // The item is built from the header's ID and name with a true flag, where additions in
            // this class pass false, and UpdateData then copies the service data into it.
            AFResult item = new AFResult(parentCollection, header.UniqueID, header.Name, true);
            item.UpdateData(data, header, false, true);
            return item;
        }
        internal override AFResult CreateLoadItem(Service.IdcObjectData data, Service.IdcObjectHeader header)
        {
            // Delegates to the static builder with this collection as the parent.
            return AFResults.CreateLoadItem(this, data, header, CollectionType);
        }




        internal override AFResult FindItemInCollection(
                        ref AFPathToken pathToken,
                        AFObject relativeFrom,
                        bool handlePathInName)
        {
            // Lookups are resolved only relative to a case; any other starting object yields null.
            AFCase afCase = relativeFrom as AFCase;
            if (afCase == null)
                return null;

            // check ID
            if (pathToken.ID != Guid.Empty)
            {
                // A match by ID is returned at once. If the ID is set but not found, the search
                // falls through to the name check.
                AFResult result = afCase.Results[pathToken.ID];
                if (result != null)
                    return result;
            }

            // check Name
            if (!String.IsNullOrEmpty(pathToken.Name))
            {
                // The name is resolved as an attribute relative to the case target, or relative to
                // the case database when the target is null or not an AFObject.
                AFObject target = afCase.Target as AFObject;
                if (target == null)
                    target = afCase.Database;

                // Only an attribute match counts, and the case's result for that attribute is
                // returned, which is null when the case has none for it.
                AFAttribute attr = AFObject.FindObject(pathToken.Name, target) as AFAttribute;
                if (attr != null)
                    return afCase.Results[attr];
            }

            // could not be handled
            return null;
        }


        internal override IList<AFResult> FindItemsInCollection(
                                                IList<AFResult> items,
                                                ref AFPathToken pathToken,
                                                AFPathFilter filter,
                                                bool returnFoundItems,
                                                AFObject relativeFrom)
        {
            // A null list is returned as null before the filter is examined.
            if (items == null)
                return null;

            // search None is not supported
            if (filter.Type == AFPathFilterType.None)
            {
                // A None filter is rejected with NotSupportedException, naming the filter type and
                // this collection's identity; every other filter type goes to the base search
                // unchanged.
                throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_UNSUPPORTED_PATH_FILTER, filter.Type, this.Identity));
            }

            return base.FindItemsInCollection(
                             items,
                             ref pathToken,
                             filter,
                             returnFoundItems,
                             relativeFrom);
        }

        #endregion

        #region Add Input or Output

        /// <summary>
        /// Ensures a result exists for the attribute and, unless that result is an output, stores
        /// the given value as its input value. Returns the result either way.
        /// </summary>
        internal AFResult AddInput(
                            AFAttribute attribute,
                            AFValue afValue)
        {
            AFResult result = this[attribute];

            if (result == null)
            {
                // The mode is passed by reference to Load, which may change it, and the mode it
                // leaves behind is the one used for the insert.
                AFCollectionMode mode = AFCollectionMode.RaiseEvents;
                Load(ref mode);

                // A new result takes the attribute's ID as its key and the attribute's name, then
                // is initialized from the attribute before insertion.
                result = new AFResult(this, attribute.ID, attribute.Name, false);
                result.Initialize(attribute);

                // Each insert is followed by IncrementCount(false, true) on the case.
                // DecrementCount later receives the item's IsOutput and Value.IsGood in those same
                // positions.
                InsertItem(null, -1,  result, (int)mode, null);

                // update count
                this.Case.IncrementCount(false, true);
            }

            // An existing output result is left untouched, so supplying an input never overwrites
            // a computed output value.
            if (!result.IsOutput)
            {
                // The value is tagged with its attribute before being stored, and SetValue
                // receives false here, whereas the external SetValue path passes true.
                afValue.Attribute = attribute;
                result.SetValue(afValue, false);
            }

            return result;
        }

        #endregion

        #region Reset

        internal void Reset(AFResult result)
        {
            // Adjusted results cannot be reset, and the exception names the result in its message.
            if (result.IsAdjusted)
                throw (new InvalidOperationException(AFSupport.FormatString(Resources.ERR_CANNOT_RESET_WITH_ADJUSTMENT, result.FriendlyName(true, false))));

            // The counters are decremented before removal, using the item's current output flag
            // and value quality, so they match what is being taken out.
            this.Case.DecrementCount(result.IsOutput, result.Value.IsGood);

            // Full together with RaiseEvents is the mode used by every reset removal in this
            // class.
            AFCollectionMode mode = AFCollectionMode.Full | AFCollectionMode.RaiseEvents;
            RemoveItem(-1, result, (int)mode);
        }

        /// <summary>
        /// With both flags false, nothing is removed. For example, resetOutputs true with
        /// resetInputs false removes only non-adjusted outputs and leaves all inputs and all
        /// adjusted items in place.
        /// </summary>
        internal void Reset(bool resetInputs, bool resetOutputs)
        {
            if (resetInputs || resetOutputs)
            {
                // build the list of objects to delete
                List<AFResult> itemsToDelete = new List<AFResult>();

                // Matching items are gathered first and removed in a second loop, so the
                // collection is not modified while it is being enumerated.
                foreach (AFResult item in this)
                {
                    if (!item.IsAdjusted)
                    {
                        if (resetOutputs && item.IsOutput)
                            itemsToDelete.Add(item);
                        else if (resetInputs && !item.IsOutput)
                            itemsToDelete.Add(item);
                    }
                }

                AFCollectionMode mode = AFCollectionMode.Full | AFCollectionMode.RaiseEvents;

                // remove each item
                foreach (AFResult item in itemsToDelete)
                {
                    this.Case.DecrementCount(item.IsOutput, item.Value.IsGood);
                    RemoveItem(-1, item, (int)mode);
                }
            }
        }

        /// <summary>
        /// Resets transfers, this can only occur when the StatusOnlyCalculateOutputs flag is not set for the analysis.
        /// Purpose of this is to reset the state of the analysis and no longer show transfers after that flag has changed.
        /// </summary>
        internal void ResetTransfers()
        {
            // build the list of objects to delete
            List<AFResult> itemsToDelete = new List<AFResult>();

            foreach (AFResult item in this)
            {
                // Only non-adjusted results whose attribute belongs to an AFTransfer element are
                // removed; results without an attribute are kept.
                if (!item.IsAdjusted && item.Attribute != null && item.Attribute.Element is AFTransfer)
                {
                    itemsToDelete.Add(item);
                }
            }

            AFCollectionMode mode = AFCollectionMode.Full | AFCollectionMode.RaiseEvents;

            // remove each item
            foreach (AFResult item in itemsToDelete)
            {
                this.Case.DecrementCount(item.IsOutput, item.Value.IsGood);
                RemoveItem(-1, item, (int)mode);
            }
        }

        /// <summary>
        /// Every removal, from any reset path, first asks the case to refresh all adjustments and
        /// only then lets the base collection remove the item; the refresh is skipped when the
        /// parent is not a case.
        /// </summary>
        protected override bool RemoveItem(int page, AFResult item, int mode)
        {
            // possibly update transfer outputs in secondaries
            if (this.Case != null)
            {
                this.Case.AllAdjustmentsRefresh();
            }

            return base.RemoveItem(page, item, mode);
        }

        /// <summary>
        /// Clearing gets the same adjustment refresh as single removals, before the base clear
        /// runs.
        /// </summary>
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // possibly update transfer outputs in secondaries
            if (this.Case != null)
            {
                this.Case.AllAdjustmentsRefresh();
            }

            base.ClearItems(page, inUnload, keepNewItems);
        }

        #endregion

        #region SetValue
        // Sets AFValue (by event AFAttribute).
        // If no result exists for the given attribute, create a result,
        // insert it into the collection and increment the counts.
        // 
        // This function does not account for inputs used by outputs.  It
        // sets values from outside on any matched result. For use by
        // AFResults.SetValue(AFAttribute, AFValue).
        internal void SetValue(AFAttribute attribute, AFValue newValue)
        {
            // Holds what InitEventItems returned, so the finally block can hand that state back to
            // RaiseEventItems.
            bool pushedRecalc = false;

            if (Database != null)
            {
                // Initializing event items will cause them to be loaded if not previously loaded.
                // In the case of an expensive analysis with many event items, this could result
                // in heavy IO.  Suppressing event raising before getting the results prevents
                // those event items from being loaded.  In this case we'll re-enable event raising
                // before setting the value.
                pushedRecalc = Database.InitEventItems();
            }

            try
            {
                // A null result means the matched result is adjusted, and in that case the new
                // value is dropped without error.
                AFResult result = SetValueChecks(attribute);
                if (result != null)
                    result.SetValue(newValue, true);
            }
            finally
            {
                // Runs even if setting the value throws, so whenever Database is not null, event
                // raising is restored using the state InitEventItems reported.
                if (Database != null)
                    Database.RaiseEventItems(pushedRecalc);
            }
        }



        // Gets the result for the given AFAttribute.
        // If no result exists for the given attribute, create a result,
        // insert it into the collection and increment the counts.
        // Returns null if the matched result is adjusted.
        // For use by AFResults.SetValue(AFAttribute, AFValue).
        private AFResult SetValueChecks(AFAttribute attribute)
        {
            // Creation here follows the same steps as AddInput: load the collection, build the
            // result by attribute ID, insert it with the mode Load returned, and count it on the
            // case.
            AFResult result = this[attribute];

            if (result == null)
            {
                AFCollectionMode mode = AFCollectionMode.RaiseEvents;
                Load(ref mode);

                result = new AFResult(this, attribute.ID, attribute.Name, false);
                result.Initialize(attribute);

                InsertItem(null, -1,  result, (int)mode, null);

                // update count
                this.Case.IncrementCount(false, true);
            }
            else
            {
                // The adjusted check applies only to results that already existed; a result
                // created in the branch above is returned without that check.
                if (result.IsAdjusted)
                    result = null;
            }

            return result;
        }

        #endregion
    }

}
