using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Analysis
{
    #region AFCase

    /// <summary>
    /// The AFCase class represents a case, a period of time that has inputs, outputs, and
    /// either a prototype analysis element or asset model. It is optionally based on an analysis frame template.
    /// By default, the lifetime of a case is retained according to the retention policy of the analysis frame
    /// service, but it is possible to mark a case so that this information can be saved and restored when
    /// the analysis frame service is stopped or otherwise becomes unavailable.
    ///
    /// AF users can create cases by defining a time range and, if necessary, selecting the analysis frame
    /// template for cases derived from an asset model belonging to a PI Model database, or selecting
    /// the element template that defines the layout of the analysis element used by this case.
    ///
    /// To collect inputs or run the analysis associated with the case, use CollectInputs and Run.
    /// When running a case, the case first determines which elements and connections must be included in the analysis,
    /// then requests any attribute values required as inputs, and calculates results based on the specified analysis rule.
    /// All intermediate elements are included in the case, preserving transfer values and other metadata.
    /// Based on the analysis rule, the case can publish new values to the analysis outputs. After running the analysis,
    /// all inputs and results are available even after the case is deleted.
    /// </summary>
	[Serializable()]
    public sealed class AFCase : AFEventFrame, IComparable<AFCase>, IAFTrace
    {
        #region Private Instance Variables
        AFTime _collectInputsTime;
        AFTime _collectElementsTime;
        AFTime _collectTransfersTime;
        AFTime _runTime;
        AFTime _publishTime;
        bool _isPublished;

        Guid _targetID;
        AFIdentity _targetType;

        // Lifetime section
        Guid _previousCaseID;

        // The following variables are needed for the event message
        int _countInputs;
        int _countInputsBad;
        int _countOutputs;
        int _countOutputsBad;

        long _lastModelElementUpdate;

        Dictionary<Guid, dcTransferReference> _transfers;
        dcElementReference[] _addedElements;
        dcElementReference[] _removedElements;
        dcConnection[] _addedConnections;
        dcConnection[] _removedConnections;
        #endregion

        #region Constructors

        private static string SafeGetName(Guid id, AFElementTemplate template)
        {
            if (template != null && !String.IsNullOrEmpty(template.NamingPattern))
                return "*";
            // With no naming pattern the new case's ID string becomes its name; with a pattern,
            // "*" is passed as the name.
            return id.ToString();
        }

        private static AFTime SafeGetStartTime(AFTimeRuleEvent timeRuleEvent)
        {
            // Validated here because constructor chaining evaluates this before any constructor
            // body can check the argument.
            if (timeRuleEvent == null)
                throw new ArgumentNullException("timeRuleEvent");
            return timeRuleEvent.StartTime;
        }

        private static AFTime SafeGetEndTime(AFTimeRuleEvent timeRuleEvent)
        {
            if (timeRuleEvent == null)
                throw new ArgumentNullException("timeRuleEvent");
            return timeRuleEvent.EndTime;
        }

        [DebuggerStepThrough]
        private static AFElementTemplate SafeElementTemplate(AFAnalysis analysis, AFElementTemplate template)
        {
            // An explicit template wins; otherwise the analysis's case template is used, and null
            // when both are absent.
            if (template != null)
                return template;
            if (analysis != null)
                return analysis.CaseTemplate;
            return null;
        }

        /// <summary>
        /// Creates a new case for the specified analysis.
        /// </summary>
        /// <param name="analysis">The analysis that owns the case.</param>
        public AFCase(AFAnalysis analysis)
            : this(analysis, AFTime.MinValue)
        {
        }

        /// <summary>
        /// Creates a new case for the specified analysis based on a time rule event.
        /// </summary>
        /// <param name="analysis">The analysis that owns the case.</param>
        /// <param name="timeRuleEvent">The time rule event providing the start and end time.</param>
        public AFCase(AFAnalysis analysis, AFTimeRuleEvent timeRuleEvent)
            : this(analysis, timeRuleEvent, false)
        {
        }

        /// <summary>
        /// Creates a new case for the specified analysis based on a time rule event.
        /// </summary>
        /// <param name="analysis">The analysis that owns the case.</param>
        /// <param name="timeRuleEvent">The time rule event providing the start and end time.</param>
        /// <param name="isTemporary">True if the case is temporary.</param>
        public AFCase(AFAnalysis analysis, AFTimeRuleEvent timeRuleEvent, bool isTemporary)
            : this(analysis, SafeGetStartTime(timeRuleEvent), SafeGetEndTime(timeRuleEvent), null, isTemporary)
        {
            // Start and end were already taken from the event in the chained call, so only
            // AdditionalInfo is copied here.
            if (timeRuleEvent != null)
                AdditionalInfo = timeRuleEvent.AdditionalInfo;
        }

        /// <summary>
        /// Creates a new case for the specified analysis and template.
        /// </summary>
        /// <param name="analysis">The analysis that owns the case.</param>
        /// <param name="template">The template of the case.</param>
        public AFCase(AFAnalysis analysis, AFElementTemplate template)
            : this(analysis, AFTime.MinValue, AFTime.MaxValue, template, false)
        {
        }

        /// <summary>
        /// Creates a new case for the specified analysis starting at the specified time.
        /// </summary>
        /// <param name="analysis">The analysis that owns the case.</param>
        /// <param name="startTime">The start time of the case.</param>
        public AFCase(AFAnalysis analysis, AFTime startTime)
            : this(analysis, startTime, AFTime.MaxValue, null, false)
        {
        }

        /// <summary>
        /// Creates a new case for the specified analysis and template starting at the specified time.
        /// </summary>
        /// <param name="analysis">The analysis that owns the case.</param>
        /// <param name="startTime">The start time of the case.</param>
        /// <param name="template">The template of the case.</param>
        public AFCase(AFAnalysis analysis, AFTime startTime, AFElementTemplate template)
            : this(analysis, startTime, AFTime.MaxValue, template, false)
        {
        }

        /// <summary>
        /// Creates a new case for the specified analysis and time range.
        /// </summary>
        /// <param name="analysis">The analysis that owns the case.</param>
        /// <param name="startTime">The start time of the case.</param>
        /// <param name="endTime">The end time of the case.</param>
        public AFCase(AFAnalysis analysis, AFTime startTime, AFTime endTime)
            : this(analysis, startTime, endTime, null, false)
        {
        }

        /// <summary>
        /// Creates a new case for the specified analysis, time range and template.
        /// </summary>
        /// <param name="analysis">The analysis that owns the case.</param>
        /// <param name="startTime">The start time of the case.</param>
        /// <param name="endTime">The end time of the case.</param>
        /// <param name="template">The template of the case.</param>
        public AFCase(AFAnalysis analysis, AFTime startTime, AFTime endTime, AFElementTemplate template)
            : this(analysis, startTime, endTime, template, false)
        {
        }

        /// <summary>
        /// Creates a new case for the specified analysis, time range and template.
        /// </summary>
        /// <param name="analysis">The analysis that owns the case.</param>
        /// <param name="startTime">The start time of the case.</param>
        /// <param name="endTime">The end time of the case.</param>
        /// <param name="template">The template of the case.</param>
        /// <param name="isTemporary">True if the case is temporary.</param>
        public AFCase(AFAnalysis analysis, AFTime startTime, AFTime endTime, AFElementTemplate template, bool isTemporary)
            : this(AFObject.GetAFDatabase("analysis", analysis), AFObject.GetID("analysis", analysis), AFObject.NewGuid("analysis", (AFObject)analysis, AFIdentity.Analysis), startTime, endTime, SafeElementTemplate(analysis, template), analysis, isTemporary)
        {
        }

        /// <summary>
        /// Main creation path: checks the template, links the new case to the analysis's last case,
        /// sets the time range, and copies layers from the previous case or the model.
        /// </summary>
        internal AFCase(AFDatabase database, Guid parentID, Guid id, AFTime startTime, AFTime endTime, AFElementTemplate template, AFAnalysis analysis, bool isTemporary)
            : base(AFIdentity.Case, database, parentID, id, SafeGetName(id, template), template, analysis, isTemporary, false)
        {
            CheckNullOrDeleted("analysis", analysis);
            if (template != null)
            {
                // The object was cached by the base constructor, so it is removed from the cache
                // before throwing or a half-built case would remain findable.
                if (template.InstanceType != typeof(AFCase))
                {
                    RemoveCachedObject();
                    throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE, template.FriendlyName(true, false), typeof(AFCase), template.InstanceType), "template");
                }
                if (template.BaseTemplateOnly)
                {
                    // Same cache cleanup as above before rejecting a base-only template.
                    RemoveCachedObject();
                    throw new ArgumentException(AFSupport.FormatString(Resources.ERR_OBJECT_FROM_BASE_TEMPLATE_ONLY, template.Name, Name));
                }
            }

            CreateSubCollections();
            // The case is checked out at once so later property changes don't trigger an automatic
            // check-out.
            CheckOut();

            if (!IsTemporary)
            {
                // The last case becomes the predecessor only when it starts at or before this
                // case, or when this case has no start time yet.
                AFCase lastCase = analysis.GetLastCase();
                if (lastCase != null && (lastCase.StartTime <= startTime || startTime.IsEmpty))
                    PreviousCase = lastCase;
            }

            SetStartTime(startTime);
            SetEndTime(endTime);

            // For a model target the element set counts as collected at creation time.
            if (analysis.Target is AFModel)
                CollectElementsTime = AFTime.Now;

            // Called after SetStartTime, which also updates the last case using the old start
            // time; temporary cases never take part in that chain.
            if (!IsTemporary)
                analysis.SetLastCase(this, AFTime.MinValue, startTime);

            // Copy the layers from the previous case or the model.
            AFLayers layers = (PreviousCase != null) ? PreviousCase.Layers : ((Model != null) ? Model.Layers : null);
            if (layers != null)
            {
                // Added in load mode so copying the layers does not mark the case dirty or raise
                // events.
                AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
                foreach (AFLayer layer in layers)
                {
                    Layers.AddItemInternal(layer, mode);
                }
            }

            // Tells the analysis that it has gained a child case.
            analysis.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, Identity, ID, analysis.ID, false);
        }

        /// <summary>
        /// Load-path constructor: no analysis, no check-out and no last-case linking.
        /// </summary>
        internal AFCase(AFDatabase database, Guid parentID, Guid id, string name, AFElementTemplate template, bool inLoad)
            : base(AFIdentity.Case, database, parentID, id, name, template, (AFAnalysis)null, false, inLoad)
        {
            CreateSubCollections();
        }

        internal AFCase(AFCollection parentCollection, Guid id, string name, AFAnalysis analysis, AFTime queryDate, bool inLoad)
            : base(AFIdentity.Case, parentCollection, id, name, analysis, queryDate, false, inLoad)
        {
            // During a load the sub-collections are created later, in Finalize.
            if (!inLoad)
                CreateSubCollections();
        }

        internal AFCase(IdcBaseElementHeader header)
            : base(header)
        {
        }

        internal override void Finalize(AFElementTemplate template, AFObject parent, IdcBaseElement data, AFVersion version, AFBaseElement target, bool inLoad, bool expandName)
        {
            base.Finalize(template, parent, data, version, target, inLoad, expandName);
            // Done after the base has applied the loaded data, which is when the load-path
            // constructors without sub-collections get them.
            CreateSubCollections();
        }

        private void CreateSubCollections()
        {
            // Idempotent, so it can run from several construction and update paths without
            // replacing existing collections.
            if (_results == null)
                _results = new AFResults(AFCollectionType.SubCollection, this);
            if (_layers == null)
                _layers = new AFLayers(AFCollectionType.RefSubCollection, this);
        }
        #endregion

        #region Changed

        /// <summary>
        /// AFChanged event is raised when this object or any of its children has either been saved, deleted or renamed.
        /// </summary>
        // This member is overridden to provide better documentation.
        public new event EventHandler<AFChangedEventArgs> Changed
        {
            [DebuggerStepThrough]
            add { base.Changed += value; }
            [DebuggerStepThrough]
            remove { base.Changed -= value; }
        }
        #endregion

        #region IAFTransactable

        /// <summary>
        /// Returns true if this object is not persisted and therefore newly created; otherwise false.
        /// </summary>
        public new bool IsNew
        {
            [DebuggerStepThrough]
            [DebuggerStepperBoundary]
            get { return base.IsNew; }
        }

        /// <summary>
        /// Returns true if this object has changes that have not been saved; otherwise false.
        /// </summary>
        public new bool IsDirty
        {
            [DebuggerStepThrough]
            [DebuggerStepperBoundary]
            get { return base.IsDirty; }
        }

        /// <summary>
        /// The check out information.
        /// </summary>
        // This member is overridden to provide better documentation.
        public new AFCheckOutInfo CheckOutInfo
        {
            [DebuggerStepThrough]
            get { return base.CheckOutInfo; }
        }

        /// <summary>
        /// Saves this new or changed object back to the PI AF server.
        /// </summary>
        // This member is overridden to provide better documentation.
        public new void CheckIn()
        {
            base.CheckIn();
        }

        /// <summary>
        /// Typically not necessary to call this method. It is usually used if the application wants to be able
        /// to make changes to an object without having to save it back to the server. Marks the object as checked out
        /// so its changes will not be updated from the server (EndTime, for example, will not be updated).
        /// </summary>
        /// <remarks>
        /// Callers that do not have WOW access must call both CheckOut AND CheckIn (or <see cref="ApplyChanges"/>)
        /// in order to save their changes. Some objects that are checked out can be changed by external events.
        /// CheckOut does not guarantee that the object will remain unchanged; CheckOut does not lock.
        /// </remarks>
        /// <returns>True for success (the object was not already checked out).</returns>
        // This member is overridden to provide better documentation.
        public new bool CheckOut()
        {
            return base.CheckOut();
        }

        /// <summary>
        /// Discards the checked-out changes and sets the version back to the one currently in the database.
        /// </summary>
        /// <param name="force">Whether to force the undo regardless of whether the object is checked out by a different user.</param>
        // This member is overridden to provide better documentation.
        public new void UndoCheckOut(bool force)
        {
            base.UndoCheckOut(force);
        }

        /// <summary>
        /// Commits the changes for this new or changed object back to the PI AF server.
        /// For features that support versions, consider using <see cref="CheckIn"/> first.
        /// </summary>
        /// <seealso cref="CheckIn"/>
        // This member is overridden to provide better documentation.
        public new void ApplyChanges()
        {
            base.ApplyChanges();
        }

        internal override void AfterApplyChanges(DateTime modifyDate)
        { 
            base.AfterApplyChanges(modifyDate);
            // Once saved, the adjustments held by loaded results are no longer new.
            ClearAdjustmentsIsNew();
        }

        internal override void AfterCheckIn(bool updateCheckedOutItems, DateTime modifyDate)
        { 
            base.AfterCheckIn(updateCheckedOutItems, modifyDate);
            ClearAdjustmentsIsNew();
        }

        internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
        {
            base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);
            // The cached list of all adjustments is dropped because the results may have been
            // reverted.
            AllAdjustmentsRefresh();
        }

        internal override void AfterRefresh(bool wasUpdated)
        {
            base.AfterRefresh(wasUpdated);
            // The results may have changed, so the cached adjustment list is rebuilt on next use.
            AllAdjustmentsRefresh();
        }

        /// <summary>
        /// Refreshes this instance without updating all instance copies (sponsors).
        /// </summary>
        // This member is overridden to provide better documentation.
        public new void Refresh()
        {
            base.Refresh();
        }

        internal override void DeleteNewObject(AFCollectionMode mode)
        { 
            // Removes a case that was never saved, deleting it from its analysis without the usual
            // permission check.
            DeleteItem(GetAnalysis(true), mode.IsFlagSet(AFCollectionMode.RaiseEvents), mode.IsFlagSet(AFCollectionMode.InLoad), true, true);
        }

        /// <summary>
        /// Left empty on purpose; a case has no parents beyond its analysis.
        /// </summary>
        internal override void ReloadParents(bool removeReference, object context)
        {
            // No extra parents (e.g. Event Frames) for AFCase objects.
        }
        #endregion

        #region IAFSecurity

        /// <summary>
        /// Returns the security information associated with the object.
        /// </summary>
        public new AFSecurity Security
        {
            get { return base.Security; }
        }

        /// <summary>
        /// Gets the security setting for the specified security item.
        /// </summary>
        /// <param name="securityItem">Identifies the security item that 
        /// should be queried.  If null, security rights for the object itself
        /// are returned.</param>
        /// <returns>AFSecurity object.</returns>
        // This member is overridden to provide best engineering experience.
        [DebuggerStepThrough]
        public new AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            return base.GetSecurity(securityItem);
        }
        #endregion

        #region IComparable<AFCase> Members

        int IComparable<AFCase>.CompareTo(AFCase other)
        {
            // Cases are ordered by the event-frame comparison.
            return CompareTo((AFEventFrame)other);
        }

        #endregion

        #region IAFTrace Members

        /// <summary>
        /// Writes an event message to the trace log.
        /// </summary>
        /// <param name="level">AFTrace switch level</param>
        /// <param name="message">Message to write</param>
        public void TraceEvent(AFTraceSwitchLevel level, String message)
        {
            // Uses the analysis's trace settings while the analysis exists; otherwise falls back
            // to the global trace.
            if (Analysis != null && !Analysis.IsDeleted)
                Analysis.TraceEvent(level, message);
            else
                AFTrace.TraceEvent(level, message);
        }

        /// <summary>
        /// Writes an event message to the trace log.
        /// </summary>
        /// <param name="level">AFTrace switch level</param>
        /// <param name="format">Formated message</param>
        /// <param name="args">Args of format</param>
        public void TraceEvent(AFTraceSwitchLevel level, String format, params Object[] args)
        {
            if (Analysis != null && !Analysis.IsDeleted)
                Analysis.TraceEvent(level, format, args);
            else
                AFTrace.TraceEvent(level, format, args);
        }

        /// <summary>
        /// Writes an event message to the trace log.
        /// </summary>
        /// <param name="level">AFTrace switch level</param>
        /// <param name="message">Message to write</param>
        /// <param name="durationInMilliseconds">How long the operation took in milliseconds</param>
        public void TraceEvent(AFTraceSwitchLevel level, String message, int durationInMilliseconds)
        {
            if (Analysis != null && !Analysis.IsDeleted)
                Analysis.TraceEvent(level, message, durationInMilliseconds);
            else
                AFTrace.TraceEvent(level, message, durationInMilliseconds);
        }

        /// <summary>
        /// Writes an error message to the trace log.
        /// </summary>
        public void TraceError(String format, params Object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Error, format, args);
        }

        /// <summary>
        /// Writes a warning message to the trace log.
        /// </summary>
        public void TraceWarning(String format, params Object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Warning, format, args);
        }

        /// <summary>
        /// Writes an information message to the trace log.
        /// </summary>
        public void TraceInformation(String format, params Object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Information, format, args);
        }

        /// <summary>
        /// Writes a summary message to the trace log.
        /// </summary>
        public void TraceSummary(String format, params Object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Summary, format, args);
        }

        /// <summary>
        /// Writes a detail message to the trace log.
        /// </summary>
        public void TraceDetail(String format, params Object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Detail, format, args);
        }

        /// <summary>
        /// Writes a data message to the trace log.
        /// </summary>
        public void TraceData(String format, params Object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Data, format, args);
        }

        /// <summary>
        /// Determines whether a switch level is enabled.
        /// </summary>
        /// <param name="level">AFTrace switch level.</param>
        /// <returns>true if trace level is enabled; otherwise false.</returns>
        public bool IsTraced(AFTraceSwitchLevel level)
        {
            // Whether a level is enabled is decided by the analysis's trace settings.
            return AFTrace.IsTraced(level, Analysis);
        }
        #endregion

        #region Check Out/In

        #region CheckOutCases

        /// <summary>
        /// Checks out the specified cases and returns an AFNamedCollectionList&lt;AFCase&gt;.
        /// </summary>
        /// <param name="system">Indicates which PI system should be searched.</param>
        /// <param name="ids">Unique identifiers.</param>
        /// <param name="queryDate">The query date used to resolve late binding issues with DateTime.Now
        /// and AFTime.Now. If set to null then always late bound to AFTime.Now.
        /// The queryDate can be a non-string, non-DateTime and non-AFTime object. If an AFTime
        /// conversion operator or constructor exists for the inputted object then it will be converted
        /// as expected; otherwise, the queryDate's ToString() method will be used generate a DateTime
        /// or AFTime. This feature is useful when converting from wrapper object. For example, in
        /// COM-C#.NET interop scenarios, a variant wrapper can be passed into the queryDate parameter
        /// and the scripters will assume the variant's value property is the desired queryDate.</param>
        /// <returns>AFNamedCollectionList of AFCase objects.</returns>
        /// <exception cref="AFObjectNotLoadedException">An object was not loaded.</exception>
        public static AFNamedCollectionList<AFCase> CheckOutCases(PISystem system, IList<Guid> ids, Object queryDate = null)
        {
            CheckNullOrDeleted("system", system);
            // Null or empty input gives an empty list and no server call.
            if (ids == null || ids.Count == 0)
                return new AFNamedCollectionList<AFCase>(AFIdentity.Case, system);

            // Change events are buffered until the finally block, so they are raised even when the
            // call fails.
            bool raiseEvents = system.InitEventItems();
            try
            {
                // Servers below this compatibility number have no bulk check-out, so each case is
                // found and checked out one at a time.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFCase> namedColl = FindCases(system, ids.ToArray(), queryDate);
                    foreach (AFCase caseObj in namedColl)
                    {
                        caseObj.CheckOut();
                        // When the lock is held by another session, the local check-out record is
                        // cleared for this thread.
                        if (!(caseObj.CheckOutInfo?.IsCheckedOutThisSession ?? true))
                        {
                            caseObj.AFTransactable?.UpdateCheckOutInfoThisThread(false);
                        }
                    }
                    return namedColl;
                }

                dcCase[] data;
                using (AFSerialProxy proxy = system.GetProxy())
                {
                    // The second argument asks the server to check the cases out as they are
                    // fetched.
                    data = proxy.GetCases(ids.ToArray(), true);
                }
                AFTime time = AFTime.ResolveQueryDate(queryDate);
                AFNamedCollectionList<AFCase> result = new AFNamedCollectionList<AFCase>(AFIdentity.Case, AFCollectionType.NoAutoCheckOutUserDefined, system, data, time);
                // Registers the new objects with the cache so they stay alive while the list is in
                // use.
                AFCache.SponsorCreated(result);
                return result;
            }
            finally
            {
                system.RaiseEventItems(raiseEvents);
            }
        }
        #endregion

        #region DeleteCases

        /// <summary>
        /// Deletes the specified collection of cases.
        /// </summary>
        /// <param name="system">Indicates which PI system should be searched.</param>
        /// <param name="ids">Unique identifiers.</param>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        public static void DeleteCases(PISystem system, IList<Guid> ids)
        {
            CheckNullOrDeleted("system", system);      
            if (ids == null || ids.Count == 0)
                return;

            bool raiseEvents = system.InitEventItems();
            try
            {
                // Older servers: cases are deleted one by one and the deletions are sent in a
                // single check-in.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFCase> caseList = FindCases(system, ids.ToArray(), null);
                    List<IAFTransactable> caseAsTransactableList = new List<IAFTransactable>(caseList.Count);
                    foreach (AFCase c in caseList)
                    {
                        // A check-out held by someone else is force-undone first, otherwise the
                        // delete could not be checked in.
                        if (!(c.CheckOutInfo?.IsCheckedOutToMe ?? true))
                        {
                            c.UndoCheckOut(true);
                        }

                        c.Delete();
                        caseAsTransactableList.Add(c);
                    }

                    system.CheckIn(caseAsTransactableList);
                }
                else
                {
                    using(AFSerialProxy proxy = system.GetProxy())
                    {
                        // Newer servers delete in one call; the cached copies are then marked
                        // deleted without another server trip.
                        proxy.DeleteCases(ids.ToArray());
                    }

                    foreach (var id in ids)
                    {
                        AFCase curCase = system.Manager.Cases.FindObject(id, Guid.Empty, true);

                        // Only cached cases that are not already deleted are touched; IDs that are
                        // not in the cache are skipped.
                        if (!(curCase?.IsDeleted ?? true)) {
                            curCase.AFTransactable.AddChangedEvent(AFChangeAction.Delete, Guid.Empty);
                            // Arguments ask for no events and load mode, since the server has
                            // already applied the delete.
                            curCase.DeleteItem(curCase.GetAnalysis(true), false, true, true, false);
                        }
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(raiseEvents);
            }
        }
        #endregion
        #endregion

        #region Load
        #region FindCase

        /// <summary>
        /// Finds an AFCase object by unique identifier and at the specified query date.
        /// </summary>
        /// <param name="system">Indicates which PI system should be searched.</param>
        /// <param name="id">Unique identifier.</param>
        /// <returns>Returns an AFCase or null if not found.</returns>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        public static AFCase FindCase(PISystem system, Guid id)
        {
            // MaxValue as the query date means the latest version is found.
            return FindCase(system, id, AFTime.MaxValue);
        }

        /// <summary>
        /// Finds an AFCase object by unique identifier and the specified query date.
        /// </summary>
        /// <param name="system">Indicates which PI system should be searched.</param>
        /// <param name="id">Unique identifier.</param>
        /// <param name="queryDate">The query date used to resolve late binding issues with DateTime.Now
        /// and AFTime.Now. If set to null then always late bound to AFTime.Now.
        /// The queryDate can be a non-string, non-DateTime and non-AFTime object. If an AFTime
        /// conversion operator or constructor exists for the inputted object then it will be converted
        /// as expected; otherwise, the queryDate's ToString() method will be used generate a DateTime
        /// or AFTime. This feature is useful when converting from wrapper object. For example, in
        /// COM-C#.NET interop scenarios, a variant wrapper can be passed into the queryDate parameter
        /// and the scripters will assume the variant's value property is the desired queryDate.</param>
        /// <returns>Returns an AFCase or null if not found.</returns>
        public static AFCase FindCase(PISystem system, Guid id, Object queryDate)
        {
            CheckNullOrDeleted("system", system);        
            AFTime time = AFTime.ResolveQueryDate(queryDate);
            // The cache is checked first; the server is asked only on a miss.
            AFCase result = system.Manager.Cases.FindObject(time, id, true);

            // If not found in the cache, go out to the server.
            if (result == null)
            {
                dcCase data;
                using (AFSerialProxy proxy = system.GetProxy())
                {
                    bool alreadyCheckedOut;
                    // Fetches without checking out; the check-out state that comes back is not
                    // used.
                    data = proxy.GetCase(id, null, false, out alreadyCheckedOut);
                }
                if (data != null)
                {
                    result = AFBaseElement.Create<AFCase>(system, null, null, data, data.Header, time, null, true, true);
                    // Registers the new object so the cache keeps it alive.
                    AFCache.SponsorCreated(result);
                }
            }

            // For now, do not return deleted objects.
            if (result == null || result.IsDeleted)
                return null;

            return result;
        }
        #endregion

        #region FindCases

        /// <summary>
        /// Finds multiple AFCase objects by unique identifiers and the specified query date.
        /// </summary>
        /// <param name="system">Indicates which PI system should be searched.</param>
        /// <param name="ids">Unique identifiers.</param>
        /// <param name="queryDate">The query date used to resolve late binding issues with DateTime.Now
        /// and AFTime.Now. If set to null then always late bound to AFTime.Now.
        /// The queryDate can be a non-string, non-DateTime and non-AFTime object. If an AFTime
        /// conversion operator or constructor exists for the inputted object then it will be converted
        /// as expected; otherwise, the queryDate's ToString() method will be used generate a DateTime
        /// or AFTime. This feature is useful when converting from wrapper object. For example, in
        /// COM-C#.NET interop scenarios, a variant wrapper can be passed into the queryDate parameter
        /// and the scripters will assume the variant's value property is the desired queryDate.</param>
        /// <returns>AFNamedCollectionList of AFCase objects.</returns>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        public static AFNamedCollectionList<AFCase> FindCases(PISystem system, Guid[] ids, Object queryDate = null)
        {
            CheckNullOrDeleted("system", system);

            // Older servers do not support fetching case headers, so load each case.
            if (system.ServerCompatibilityNumber < 2600000)
                return LoadCases(system, ids, queryDate);

            var result = new AFNamedCollectionList<AFCase>(AFIdentity.Case, system);

            if (ids == null || ids.Length == 0)
                return result;

            AFTime time = AFTime.ResolveQueryDate(queryDate);

            HashSet<Guid> modifiedMissingObjIds = null;

            foreach (Guid id in ids)
            {
                AFCase obj = system.Manager.Cases.FindObject(time, id, true);
                if (obj == null)
                {
                    // IDs missing from the cache are gathered lazily, so a full cache hit
                    // allocates no set.
                    LazyCollection.Get(ref modifiedMissingObjIds).Add(id);
                }
                else if (!obj.IsDeleted)
                {
                    result.Add(obj);
                }
            }

            if (!LazyCollection.IsNullOrEmpty(modifiedMissingObjIds))
            {
                var missingCaseIds = modifiedMissingObjIds.ToArray();
                dcCaseHeader[] headers = null;

                using (AFSerialProxy proxy = system.GetProxy())
                {
                    // One call fetches headers for every missing ID.
                    headers = proxy.GetCaseHeaders(missingCaseIds);
                }

                if (headers != null)
                {
                    foreach (dcCaseHeader h in headers)
                    {
                        Guid id = (h != null) ? h.ID : Guid.Empty;
                        // Remove stops a header that comes back twice from adding the same case
                        // twice; null headers and empty IDs are skipped.
                        if (id != Guid.Empty && modifiedMissingObjIds.Remove(id))
                        {
                            // Checked again because another thread may have cached the case while
                            // the server was being asked.
                            AFCase obj = system.Manager.Cases.FindObject(time, id, true);
                            if (obj == null)
                            {
                                obj = AFBaseElement.Create<AFCase>(system, null, null, null, h, time, null, true, true);
                            }

                            if (!obj.IsDeleted)
                            {
                                result.Add(obj);
                            }
                        }
                    }
                }
            }

            AFCache.SponsorCreated(result);
            return result;
        }
        #endregion

        #region LoadCases
        /// <summary>
        /// Loads the specified collection of cases, loading their associated immediate information
        /// such as result attributes, descriptions, elements, etc.  Objects will only be loaded if
        /// they are not already loaded.  The objects must have not yet been committed to the server.
        /// UniqueID must be true for each object.  If the cases are created to not be unique, then
        /// you cannot use LoadCases as it cannot properly associate objects with their server
        /// definitions.
        /// </summary>
        /// <param name="cases">Cases to be loaded.</param>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        public static void LoadCases(IList<AFCase> cases)
        {
            AFTime queryDate;
            PISystem system;
            // Returns IDs of the cases that are not yet loaded; only those are fetched from the
            // server.
            IList<Guid> missingIDList = LoadObjects<AFCase>(cases, "cases", out system, out queryDate);
            if (missingIDList.Count > 0)
            {
                LoadReferencedObjects(system, missingIDList, queryDate, null, null, false);
            }
        }

        /// <summary>
        /// Finds multiple AFCase objects by unique identifiers and the specified query date.
        /// </summary>
        /// <param name="system">Indicates which PI system should be searched.</param>
        /// <param name="ids">Unique identifiers.</param>
        /// <param name="queryDate">The query date used to resolve late binding issues with DateTime.Now
        /// and AFTime.Now. If set to null then always late bound to AFTime.Now.
        /// The queryDate can be a non-string, non-DateTime and non-AFTime object. If an AFTime
        /// conversion operator or constructor exists for the inputted object then it will be converted
        /// as expected; otherwise, the queryDate's ToString() method will be used generate a DateTime
        /// or AFTime. This feature is useful when converting from wrapper object. For example, in
        /// COM-C#.NET interop scenarios, a variant wrapper can be passed into the queryDate parameter
        /// and the scripters will assume the variant's value property is the desired queryDate.</param>
        /// <returns>AFNamedCollectionList of AFCase objects.</returns>
        public static AFNamedCollectionList<AFCase> LoadCases(PISystem system, Guid[] ids, Object queryDate)
        {
            AFTime time;
            IList<Guid> missingIDList;
            // The returned list keeps the order of the requested IDs, with null slots that the
            // load fills in.
            IList<AFCase> sortedCases = LoadObjects<AFCase>(system, AFIdentity.Case, ids, queryDate, out time, out missingIDList);
            if (missingIDList != null && missingIDList.Count > 0)
            {
                // Fills the null slots of sortedCases in place.
                LoadReferencedObjects(system, missingIDList, time, null, sortedCases, false);
            }

            AFCache.SponsorCreated(sortedCases);
            // The list does not check out automatically when its items are changed.
            return new AFNamedCollectionList<AFCase>(AFIdentity.Case, AFCollectionType.NoAutoCheckOutUserDefined, sortedCases);
        }
        #endregion
        #endregion

        #region Events
        /// <summary>
        /// Raised before the specified operation begins.
        /// </summary>
        public event EventHandler<AFCaseCancelEventArgs> Before
        {
            [DebuggerStepThrough]
            add
            {
                // Adding a handler is logged when ETW event tracing is on.
                _before += value;
                if (AFETWTrace.IsEventsEnabled)
                {
                    AFETWTrace.WriteAddEventHandler("BEFORE", this, _before, value);
                }
            }
            [DebuggerStepThrough]
            remove
            {
                _before -= value;
                if (AFETWTrace.IsEventsEnabled)
                {
                    AFETWTrace.WriteRemoveEventHandler("BEFORE", this, _before, value);
                }
            }
        }
        EventHandler<AFCaseCancelEventArgs> _before;

        /// <summary>
        /// Raised before the specified operation begins and is executing within a thread.
        /// </summary>
        public event EventHandler<AFCaseCancelEventArgs> Executing
        {
            [DebuggerStepThrough]
            add
            {
                _executing += value;
                if (AFETWTrace.IsEventsEnabled)
                {
                    AFETWTrace.WriteAddEventHandler("EXECUTING", this, _executing, value);
                }
            }
            [DebuggerStepThrough]
            remove
            {
                _executing -= value;
                if (AFETWTrace.IsEventsEnabled)
                {
                    AFETWTrace.WriteRemoveEventHandler("EXECUTING", this, _executing, value);
                }
            }
        }
        EventHandler<AFCaseCancelEventArgs> _executing;

        /// <summary>
        /// Raised after the specified operation has occurred.
        /// </summary>
        public event EventHandler<AFCaseEventArgs> After
        {
            [DebuggerStepThrough]
            add
            {
                _after += value;
                if (AFETWTrace.IsEventsEnabled)
                {
                    AFETWTrace.WriteAddEventHandler("AFTER", this, _after, value);
                }
            }
            [DebuggerStepThrough]
            remove
            {
                _after -= value;
                if (AFETWTrace.IsEventsEnabled)
                {
                    AFETWTrace.WriteRemoveEventHandler("AFTER", this, _after, value);
                }
            }
        }
        EventHandler<AFCaseEventArgs> _after;
        #endregion

        #region Internal & Private Methods

        /// <summary>
        /// Returns false once a handler sets Cancel; returns true when there are no handlers or
        /// events are disabled for the system.
        /// </summary>
        bool RaiseBeforeEvent(AFCaseAction action)
        {
            if (PISystem == null || !PISystem.EventsEnabled)
                return true;

            // Copied to a local so a concurrent unsubscribe cannot null the delegate between the
            // check and the call.
            EventHandler<AFCaseCancelEventArgs> before = _before;
            if (before != null)
            {
                AFCaseCancelEventArgs caseCancelArgs = new AFCaseCancelEventArgs(action);

                if (AFETWTrace.IsEventsEnabled)
                {
                    AFETWTrace.Write(NonTranslatable.ETW_CASECANCELEVENT_BEFOREEVENT, caseCancelArgs);
                }

                Object[] args = { this, caseCancelArgs };
                Delegate[] delegates = before.GetInvocationList();
                // Handlers are called one by one so the first cancel stops the rest from running.
                for (int i = 0; i < delegates.Length; ++i)
                {
                    delegates[i].DynamicInvoke(args);
                    if (caseCancelArgs.Cancel)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when cancelled; with throwException set it throws
        /// OperationCanceledException instead.
        /// </summary>
        internal bool CheckCancel(AFCaseAction action, bool throwException)
        {
            bool result = !RaiseExecutingEvent(action);
            if (result && throwException)
                throw new OperationCanceledException(
                    AFSupport.FormatString(Resources.ERR_OPERATION_CANCELED, action));

            return result;
        }

        /// <summary>
        /// Returns false when a handler cancelled; same rules as the Before event.
        /// </summary>
        internal bool RaiseExecutingEvent(AFCaseAction action)
        {
            if (PISystem == null || !PISystem.EventsEnabled)
                return true;

            EventHandler<AFCaseCancelEventArgs> executing = _executing;
            if (executing != null)
            {
                AFCaseCancelEventArgs caseCancelArgs = new AFCaseCancelEventArgs(action);

                if (AFETWTrace.IsEventsEnabled)
                {
                    AFETWTrace.Write(NonTranslatable.ETW_CASECANCELEVENT_EXECUTINGEVENT, caseCancelArgs);
                }

                Object[] args = { this, caseCancelArgs };
                Delegate[] delegates = executing.GetInvocationList();
                for (int i = 0; i < delegates.Length; ++i)
                {
                    delegates[i].DynamicInvoke(args);
                    if (caseCancelArgs.Cancel)
                        return false;
                }
            }
            return true;
        }

        void AddAfterEvent(AFCaseAction action)
        {
            if (PISystem == null || !PISystem.EventsEnabled)
                return;

            // After-events are queued on the system and sent later through RaiseAfter, not raised
            // inline.
            if (_after != null)
            {
                AFCaseEventArgs e = new AFCaseEventArgs(action);
                PISystem.EventQueue.AddEvent(this, e);
            }
        }

        internal void RaiseAfter(AFETWTraceBuffer buffer, AFCaseEventArgs e)
        {
            // Local copy so the handler cannot change between the null check and the call.
            EventHandler<AFCaseEventArgs> after = _after;
            if (after != null)
            {
                if (buffer != null)
                {
                    AFETWTrace.WriteEvents(buffer, NonTranslatable.ETW_AFTER_EVENT, after.GetInvocationList());
                }
                after(this, e);
            }
        }
        #endregion

        #region Properties
        #region ModelAnalysis
        /// <summary>
        /// Gets the analysis associated with the case.
        /// </summary>
        [Obsolete("This property has been replaced by 'Analysis'.")]
        [Browsable(false)]
        public AFModelAnalysis ModelAnalysis
        {
            [DebuggerStepThrough]
            get { return Analysis as AFModelAnalysis; }
        }

        /// <summary>
        /// Gets the modeling element associated with the analysis object.
        /// </summary>
        public AFModel Model
        {
            [DebuggerStepThrough]
            get { return (Analysis != null) ? (Analysis.Target as AFModel) : null; }
        }
        #endregion

        #region AdditionalInfo
        object _additionalInfo;

        /// <summary>
        /// Gets or sets additional information about the case.
        /// </summary>
        public Object AdditionalInfo
        {
            [DebuggerStepThrough]
            get { return _additionalInfo; }
            set { _additionalInfo = value; }
        }
        #endregion

        #region Target
        /// <summary>
        /// Gets or sets the analysis target object associated with the case.
        /// </summary>
        public Object Target
        {
            [DebuggerStepThrough]
            get { return GetTarget(false); }
            set
            {
                // Nothing is checked out when the value is the same.
                if (!Object.Equals(Target, value))
                {
                    AutoCheckOut(null, false, true, true, true);
                    SetTarget(value);
                }
            }
        }

        object _target;

        AFElements _targetElements;
        #endregion

        #region StartTime
        /// <summary>
        /// Sets the timestamp to be used when mapping a value to a specific context during analysis execution.
        /// </summary>
        /// <param name="startTime">Timestamp of the attribute.<br />
        /// Possible types are AFTime, DateTime or string.
        /// </param>
        /// <exception cref="AFFormatException">The time string is not in a recognized format.</exception>
        /// <exception cref="AFInvalidRelativeTimeException">The relative time is invalid.</exception>
        public override void SetStartTime(Object startTime)
        {
            AFTime original = StartTime;
            // The old start time is needed so the analysis can move this case within its last-case
            // tracking.
            base.SetStartTime(startTime);
            Analysis.SetLastCase(this, original, StartTime);
        }
        #endregion

        #region AnalysisRule
        /// <summary>
        /// Gets the associated AFAnalysisRule object.
        /// </summary>
        public AFAnalysisRule AnalysisRule
        {
            [DebuggerStepThrough]
            get { return (Analysis != null) ? Analysis.AnalysisRule : null; }
        }
        #endregion

        /// <summary>
        /// Gets the AFResults collection. Loads the case.
        /// </summary>
        public AFResults Results
        {
            [DebuggerStepThrough]
            get
            {
                // Load runs first so the results collection is filled before it is returned.
                Load();
                return _results;
            }
        }
        AFResults _results;

        /// <summary>
        /// Gets the AFLayers collection. Loads the case.
        /// </summary>
        public AFLayers Layers
        {
            [DebuggerStepThrough]
            get
            {
                Load();
                return _layers;
            }
        }
        AFLayers _layers;

        /// <summary>
        /// Gets the AFBaseElements collection. Loads the elements belonging to the case.
        /// </summary>
        public AFBaseElements Elements
        {
            [DebuggerStepThrough]
            get
            {
                // Arguments: no forced reload, load mode.
                LoadElements(false, true);
                return _elements;
            }
        }
        AFBaseElements _elements;

        /// <summary>
        /// Gets the AFConnections collection. Loads the connections belonging to the case.
        /// </summary>
        public AFConnections Connections
        {
            [DebuggerStepThrough]
            get
            {
                LoadConnections(false);
                return _connections;
            }
        }
        AFConnections _connections;

        #region CollectInputsTime
        /// <summary>
        /// Gets the time the inputs to the case were last collected. Loads the case.
        /// </summary>
        public AFTime CollectInputsTime
        {
            [DebuggerStepThrough]
            get 
            {
                // Loads only the header, where the collection times are stored.
                LoadHeader(true);
                return _collectInputsTime;
            }
            [DebuggerStepThrough]
            private set { _collectInputsTime = value; }
        }
        #endregion

        #region CollectElementsTime
        /// <summary>
        /// Gets the time the elements of the case were last collected. Loads the case.
        /// </summary>
        public AFTime CollectElementsTime
        {
            [DebuggerStepThrough]
            get 
            {
                LoadHeader(true);
                return _collectElementsTime;
            }
            [DebuggerStepThrough]
            private set { _collectElementsTime = value; }
        }
        #endregion

        #region CollectTransfersTime
        /// <summary>
        /// Gets the time the transfers of the case were last collected. Loads the case.
        /// </summary>
        public AFTime CollectTransfersTime
        {
            [DebuggerStepThrough]
            get 
            {
                LoadHeader(true);
                return _collectTransfersTime;
            }
            [DebuggerStepThrough]
            private set { _collectTransfersTime = value; }
        }
        #endregion

        #region RunTime
        /// <summary>
        /// Gets the time the analysis was last run for the case. Loads the case.
        /// </summary>
        public AFTime RunTime
        {
            [DebuggerStepThrough]
            get 
            {
                LoadHeader(true);
                return _runTime;
            }
            [DebuggerStepThrough]
            private set { _runTime = value; }
        }
        #endregion

        #region PublishTime
        /// <summary>
        /// Gets the time that the outputs of the case were last published. Loads the case.
        /// </summary>
        public AFTime PublishTime
        {
            [DebuggerStepThrough]
            get 
            {
                LoadHeader(true);
                return _publishTime;
            }
            [DebuggerStepThrough]
            private set { _publishTime = value; }
        }
        #endregion

        #region AdjustmentTotal and Count
        /// <summary>
        /// Gets the collection of all adjustments for the case. Loads the case.
        /// </summary>
        public AFCollectionList<AFAdjustment> GetAdjustments()
        {
            Load();
            // The cached list is held by a weak reference, so it is rebuilt when collected or
            // cleared.
            AFCollectionList<AFAdjustment> allAdj = AFWeakReference<AFCollectionList<AFAdjustment>>.GetTarget(_allAdjustments, true);
            if (allAdj == null)
            {
                allAdj = RegetAdjustments();
                _allAdjustments = new AFWeakReference<AFCollectionList<AFAdjustment>>(allAdj, true);
            }
            return allAdj;
        }

		/// <summary>
		/// Gets the collection of all adjustments for the case. Loads the case.
		/// </summary>
        [Obsolete("This property has been replaced by 'GetAdjustments()'.")]
        [Browsable(false)]
        public AFCollectionList<AFAdjustment> Adjustments
        {
            get { return GetAdjustments(); }
        }
        AFWeakReference<AFCollectionList<AFAdjustment>> _allAdjustments;

        /// <summary>
        /// Builds a new flat list of the adjustments of all results.
        /// </summary>
        internal AFCollectionList<AFAdjustment> RegetAdjustments()
        {
            Load();
            AFCollectionList<AFAdjustment> allAdj = new AFCollectionList<AFAdjustment>(AFIdentity.Adjustment, this);
            foreach (AFResult result in Results)
            {
                if (result.HasAdjustments)
                {
                    foreach (AFAdjustment adj in result.Adjustments)
                    {
                        allAdj.Add(adj);
                    }
                }
            }
            return allAdj;
        }

        private void ClearAdjustmentsIsNew()
        {
            // Only results already loaded are walked, so this never triggers a load.
            if (IsLoaded && !IsDeleted)
            {
                IEnumerator<AFResult> enumerator = _results.GetLoadedObjectsEnumerator();
                while (enumerator.MoveNext())
                {
                    AFResult result = enumerator.Current;
                    if (result.HasAdjustments)
                    {
                        foreach (AFAdjustment adj in result.Adjustments)
                        {
                            adj.IsNew = false;
                        }
                    }
                }
            }
        }

        internal void AllAdjustmentsRefresh()
        {
            // Cleared so the next GetAdjustments rebuilds the list.
            _allAdjustments = null;
        }

        internal void AllAdjustmentsAdd(AFAdjustment newItem)
        {
            // When no list is cached there is nothing to update; the next rebuild will include the
            // item.
            AFCollectionList<AFAdjustment> allAdj = AFWeakReference<AFCollectionList<AFAdjustment>>.GetTarget(_allAdjustments, true);
            if (allAdj != null)
                allAdj.Add(newItem);
        }
        #endregion

        #region PreviousCase
        /// <summary>
        /// Gets or sets the immediate predecessor of this case. This is a base-level property that applications only need when creating a new case.
        /// Use the appropriate PISystem, AFModelAnalysis or AFAnalysisTemplate method to get instances of previous cases.
        /// </summary>
        /// <remarks>
        /// This and a number of similar properties purposefully violate normal .NET property syntax and design guidelines.
        /// Each time you call the getter for this property, there is the possibility that the property will forget the case
        /// and seek it out again (e.g. after a time-out, a second call to the getter may decide to try to reconnect).
        /// Use these properties only in cases when you are seeking performance and the intermediate goals will be reset before they are needed.
        /// </remarks>
        public AFCase PreviousCase
        {
            get
            {
                // The weak reference can lose the case; it is then found again by its stored ID.
                AFCase temp = AFWeakReference<AFCase>.GetTarget(_previousCase, true);
                if (temp == null || temp.IsDeleted)
                {
                    if (_previousCaseID != Guid.Empty)
                    {
                        temp = FindCase(PISystem, _previousCaseID, GetQueryDate(false));
                        if (temp == null)
                            _previousCase = null;
                        else
                            _previousCase = new AFWeakReference<AFCase>(temp, true);
                    }
                }

                // A deleted predecessor is reported as null.
                return (temp != null && !temp.IsDeleted) ? temp : null;
            }
            set
            {
                if (PreviousCase != value)
                {
                    // Rejects a case that belongs to another database.
                    AFObject.VerifyDatabaseParameter<AFCase>(XML_PREVIOUSCASE_COL, Database, value, false);
                    AutoCheckOut(null, false, true, true, true);
                    if (value != null)
                    {
                        _previousCase = new AFWeakReference<AFCase>(value, true);
                        _previousCaseID = value.ID;
                    }
                    else
                    {
                        _previousCase = null;
                        _previousCaseID = Guid.Empty;
                    }
                }
            }
        }
        AFWeakReference<AFCase> _previousCase;
        #endregion

        #region Counts
        /// <summary>
        /// Read from the header; the counts are kept up to date by the increment and decrement
        /// helpers below.
        /// </summary>
        internal int CountInputs
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _countInputs;
            }
            set { _countInputs = value; }
        }

        internal int CountInputsBad
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _countInputsBad;
            }
            set { _countInputsBad = value; }
        }

        internal int CountOutputs
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _countOutputs;
            }
            set { _countOutputs = value; }
        }

        internal int CountOutputsBad
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _countOutputsBad;
            }
            set { _countOutputsBad = value; }
        }

        /// <summary>
        /// Bad is a subset of total: each bad value counts in both, e.g. one bad output gives
        /// CountOutputs 1 and CountOutputsBad 1.
        /// </summary>
        internal void IncrementCount(bool isOutput, bool isGood)
        {
            if (isOutput)
            {
                CountOutputs++;
                if (!isGood)
                    CountOutputsBad++;
            }
            else
            {
                CountInputs++;
                if (!isGood)
                    CountInputsBad++;
            }
        }

        internal void DecrementCount(bool isOutput, bool isGood)
        {
            if (isOutput)
            {
                CountOutputs--;
                if (!isGood)
                    CountOutputsBad--;
            }
            else
            {
                CountInputs--;
                if (!isGood)
                    CountInputsBad--;
            }
        }

        /// <summary>
        /// Only the bad count moves; the total stays the same.
        /// </summary>
        internal void ChangeValueIsGood(bool isOutput, bool newIsGood)
        {
            if (isOutput)
            {
                if (newIsGood)
                    CountOutputsBad--;
                else
                    CountOutputsBad++;
            }
            else
            {
                if (newIsGood)
                    CountInputsBad--;
                else
                    CountInputsBad++;
            }
        }

        /// <summary>
        /// Moves one value from the input counts to the output counts, along with its bad count if
        /// it is bad.
        /// </summary>
        internal void ChangeInputToOutput(bool isGood)
        {
            CountInputs--;
            CountOutputs++;
            if (!isGood)
            {
                CountInputsBad--;
                CountOutputsBad++;
            }
        }
        #endregion

        #region Queued Values
        /// <summary>
        /// Exists only while Publish runs; when null, values are written at once.
        /// </summary>
        IList<AFValue> _queuedValues;

        private void CreateQueuedValues()
        {
            if (_queuedValues == null)
                _queuedValues = new List<AFValue>();
        }

        private void ClearQueuedValues()
        {
            _queuedValues = null;
        }

        private void AddQueuedValue(AFAttribute attribute, AFValue newValue)
        {
            attribute.CheckWriteDataPermission();
            // Values are queued only when publishing and when the data reference supports neither
            // time-range nor case context; those that do are written directly below.
            bool queue = (_queuedValues != null);
            if (queue && attribute.DataReference != null)
                queue = (attribute.DataReference.SupportedContexts & (AFDataReferenceContext.TimeRange | AFDataReferenceContext.Case)) == 0;

            // The attribute is set on the value before queueing, since the bulk update takes the
            // attribute from each value.
            newValue.Attribute = attribute;
            if (queue)
            {
                _queuedValues.Add(newValue);
                return;
            }

            if (attribute.DataReference != null)
                attribute.SetDataReferenceValue(this, newValue, true);
            else
                attribute.SetInternalAFValue(newValue, true, false);
        }

        private bool PublishQueuedValues()
        {
            bool success = true;
            if (_queuedValues != null && _queuedValues.Count > 0)
            {
                try
                {
                    // One bulk replace for all queued values; a non-null error set means at least
                    // one write failed.
                    AFErrors<AFValue> errors = AFListData.UpdateValues(_queuedValues, AFUpdateOption.Replace);
                    if (errors != null)
                    {
                        success = false;
                        if (errors.Errors != null && errors.Errors.Count > 0)
                        {
                            foreach (KeyValuePair<AFValue, Exception> error in errors.Errors)
                            {
                                // Cancellation is checked before each error is traced, so a cancel
                                // during error reporting throws.
                                CheckCancel(AFCaseAction.Publish, true);
                                AFTrace.TraceEvent(error.Value);
                            }
                        }
                        if (errors.PIServerErrors != null && errors.PIServerErrors.Count > 0)
                        {
                            foreach (KeyValuePair<PIServer, Exception> error in errors.PIServerErrors)
                            {
                                CheckCancel(AFCaseAction.Publish, true);
                                AFTrace.TraceEvent(error.Value);
                            }
                        }
                        if (errors.PISystemErrors != null && errors.PISystemErrors.Count > 0)
                        {
                            foreach (KeyValuePair<PISystem, Exception> error in errors.PISystemErrors)
                            {
                                CheckCancel(AFCaseAction.Publish, true);
                                AFTrace.TraceEvent(error.Value);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are traced rather than thrown, so Publish can still clear its
                    // queue.
                    success = false;
                    AFTrace.TraceEvent(ex);
                }
            }
            return success;
        }

        /// <summary>
        /// Publish path for a case without an analysis rule: every output result is published, and
        /// one failure does not stop the others.
        /// </summary>
        internal bool PublishWithNoAR()
        {
            bool success = true;
            foreach (AFResult result in Results)
            {
                CheckCancel(AFCaseAction.Publish, true);
                if (result.IsOutput)
                {
                    try
                    {
                        PublishValue(result.Attribute, result.Value);
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        AFTrace.TraceEvent(ex);
                    }
                }
            }
            return success;
        }
        #endregion
        #endregion

        #region Methods
        #region AddInput
        /// <summary>
        /// This method processes one input value.
        /// </summary>
        /// <param name="attribute">The associated attribute.</param>
        /// <returns>The associated result collection.</returns>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public AFResult AddInput(AFAttribute attribute)
        {
            CheckNullOrDeleted("attribute", attribute);
            // The value read for this case is used as the input.
            return AddInput(attribute, attribute.GetValue(this));
        }

        // Not thread safe
        /// <summary>
        /// This method processes one input value.
        /// </summary>
        /// <param name="attribute">The associated attribute.</param>
        /// <param name="value">The new value.</param>
        /// <returns>The associated result collection.</returns>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public AFResult AddInput(AFAttribute attribute, AFValue value)
        {
            CheckNullOrDeleted("attribute", attribute);        
            VerifyDatabaseParameter<AFAttribute>("attribute", Database, attribute, false);
            UOMClass uomClass = (attribute.DefaultUOM != null) ? attribute.DefaultUOM.Class : null;
            UOMClass newUomClass = (value != null && value.UOM != null) ? value.UOM.Class : null;
            // A value in a different unit class from the attribute's default unit is rejected;
            // either being null skips the check.
            if (uomClass != null && newUomClass != null && uomClass != newUomClass)
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_UOMS_SAME_CLASS, newUomClass, uomClass));

            // Load inputs and outputs possibly from a previous case.
            Load();

            bool raiseEvents = InitEventItems();
            try
            {        
                AutoCheckOut(null, false, true, true, true);
                // Any new input makes the published outputs stale.
                IsPublished = false;
                return Results.AddInput(attribute, value);
            }
            finally
            {        
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// This method processes one input value.
        /// </summary>
        /// <param name="attribute">The associated attribute.</param>
        /// <param name="value">The new value.</param>
        /// <param name="uom">New UOM.</param>
        /// <returns>The associated result collection.</returns>
        /// <exception cref="AFInvalidOperationException">Invalid value for an input parameter.</exception>
        public AFResult AddInput(AFAttribute attribute, object value, UOM uom)
        {
            CheckNullOrDeleted("attribute", attribute);
            // With no unit given, the attribute's default unit is used.
            if (uom == null)
                uom = attribute.DefaultUOM;
            AFAttributeTemplate.ConvertStringValue(this.PISystem, attribute.Type, CultureInfo.CurrentCulture, ref value, ref uom);
            AFValue newValue = new AFValue(value, uom);
            return AddInput(attribute, newValue);
        }

        /// <summary>
        /// This method processes one input value.
        /// </summary>
        /// <param name="attribute">The associated attribute.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="specifiedUOM">UOM of the new value.</param>
        /// <returns>The associated result collection.</returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by AddInput(AFAttribute,AFValue).")]
        public AFResult AddInput(AFAttribute attribute, AFValue newValue, UOM specifiedUOM)
        {
            if (newValue != null && specifiedUOM != null)
                newValue.UOM = specifiedUOM;
            return AddInput(attribute, newValue);
        }
        #endregion

        #region IsActiveElement, IsActiveTransfer, CollectInputs, CollectElements, CollectTransfers, Run, Reset, Publish, GetProperty, GetLayersForElement, GetConnectionsForElement, GetConnectedElements

        #region IsActiveElement
        /// <summary>
        /// Gets a Boolean value that indicates whether the specified element is active
        /// within this case. This does not depend on whether the element has been collected
        /// by a prior call to CollectElements.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>True if the element is active; otherwise false.</returns>
        public bool IsActiveElement(AFElement element)
        {        
            if ((Model == null) || (element == null))
                return false;
            // A model with no layers makes every element active.
            if (Model.Layers.Count == 0)
                return true;

            AFNamedCollection<AFLayer> modelLayers = Model.GetLayers(element);
            // An element on none of the model's layers is always active.
            if ((modelLayers == null) || (modelLayers.Count == 0))
                return true;

            // Otherwise it is active only if it lies on at least one of this case's layers.
            modelLayers = GetLayers(element);
            return (modelLayers != null) && (modelLayers.Count > 0);
        }
        #endregion

        #region IsActiveTransfer
        /// <summary>
        /// Indicates if the active status, either or both, of the transfer in respect to its source and destination.
        /// </summary>
        [Flags]
        public enum AFActiveTransferStatus
        {
            /// <summary>
            /// The transfer is not active because neither the source nor the destination element is active.
            /// </summary>
            NotActive = 0,

            /// <summary>
            /// The transfer source is active.
            /// </summary>
            SourceActive = 1,

            /// <summary>
            /// The transfer destination is active.
            /// </summary>
            DestinationActive = 2,

            /// <summary>
            /// Both the transfer source and destinations are active.
            /// </summary>
            BothActive = SourceActive | DestinationActive,
        }

        /// <summary>
        /// Determines if the transfer is active and, if active, which part, source or destination, is active.
        /// </summary>
        /// <param name="transfer">The transfer to check.</param>
        /// <returns>
        /// If the transfer was active return the part of the transfer that was active; otherwise return NotActive.
        /// </returns>
        public AFActiveTransferStatus IsActiveTransfer(OSIsoft.AF.EventFrame.AFTransfer transfer)
        {
            if ((Model == null) || (transfer == null))
                return AFActiveTransferStatus.NotActive;

            AFActiveTransferStatus result = AFActiveTransferStatus.NotActive;
            if (transfer.Source != null)
            {
                // A transfer end inside the model counts through its top parent under the model;
                // otherwise the element itself is checked.
                AFElement elem = Model.ParentUnderModel(transfer.Source as AFElement);
                if (elem != null && Elements.Contains(elem))
                    result |= AFActiveTransferStatus.SourceActive;
                else if (Elements.Contains(transfer.Source))
                    result |= AFActiveTransferStatus.SourceActive;
            }
            if (transfer.Destination != null)
            {
                AFElement elem = Model.ParentUnderModel(transfer.Destination as AFElement);
                if (elem != null && Elements.Contains(elem))
                    result |= AFActiveTransferStatus.DestinationActive;
                else if (Elements.Contains(transfer.Destination))
                    result |= AFActiveTransferStatus.DestinationActive;
            }
            return result;
        }
        #endregion

        #region CollectInputs
        /// <summary>
        /// The collect input pass processes "pull" inputs that identify other attributes as the source for
        /// input values. The append pass gathers point values such as those from EventFrame processing,
        /// which then become inputs to the analysis.
        /// </summary>
        /// <returns>True if all inputs were successfully collected; otherwise false.</returns>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public bool CollectInputs()
        {
            if (!RaiseBeforeEvent(AFCaseAction.CollectInputs))
                return false;

            bool raiseEvents = InitEventItems();
            try
            {
                // Read once into a local; the property goes through the analysis on every access.
                AFAnalysisRule analysisRule = AnalysisRule;

                if (analysisRule == null)
                    throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_ANALYSISRULE_UNDEFINED, FriendlyName(true, false)));
                CheckExecutePermission();

                AutoCheckOut(null, false, true, true, true);

                analysisRule.CurrentCase = this;
                TraceDetail(AFSupport.FormatString(Resources.MSG_CASE_COLLECTINPUTS,
                    (Analysis != null) ? Analysis.Name : Resources.MSG_UNKNOWN,
                    this));

                // Marks the results for refresh so readers load them again after collection.
                AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, AFIdentity.Result, Guid.Empty, ID, false);

                bool rv = analysisRule.CollectInputs();
                // The time is set only on success, so a failed collect leaves the old time.
                if (rv)
                    CollectInputsTime = AFTime.Now;

                AddAfterEvent(AFCaseAction.CollectInputs);
                return rv;
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }
        #endregion

        #region CollectElements
        /// <summary>
        /// Collects elements based on the collection rules of the analysis or event frame template.
        /// </summary>
        /// <returns>True if the elements were successfully collected; otherwise false.</returns>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public bool CollectElements()
        {
            if (!RaiseBeforeEvent(AFCaseAction.CollectElements))
                return false;

            bool raiseEvents = InitEventItems();
            try
            {
                if (AnalysisRule == null)
                    throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_ANALYSISRULE_UNDEFINED, FriendlyName(true, false)));
                CheckExecutePermission();

                AutoCheckOut(null, false, true, true, true);

                // Always set subobjects to change forcing public to reload issuing
                // when first used.
                AFCollectionMode mode = AFCollectionMode.InLoad;
                // Refresh events are sent only when nothing is loaded yet, so a later read fetches
                // again.
                if (_elements == null || _elements.GetCount(ref mode) == 0)
                {
                    AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, AFIdentity.Element, Guid.Empty, ID, false);
                    AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, AFIdentity.Connection, Guid.Empty, ID, false);
                }
                // Both times are cleared first; a failed collect then leaves them empty, and
                // transfers must be collected again.
                CollectElementsTime = AFTime.MinValue;
                CollectTransfersTime = AFTime.MinValue;

                // Not in load mode, so the analysis rule is called and changes raise events.
                bool rv = LoadElements(false, false);
                if (rv)
                    CollectElementsTime = AFTime.Now;

                AddAfterEvent(AFCaseAction.CollectElements);
                return rv;
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }
        #endregion

        #region CollectTransfers
        /// <summary>
        /// Collects transfers based on the analysis rule.
        /// </summary>
        /// <returns>True if the transfers were successfully collected; otherwise false.</returns>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public bool CollectTransfers()
        {
            if (!RaiseBeforeEvent(AFCaseAction.CollectTransfers))
                return false;

            LoadedItemList<AFBaseElement> oldList = null;
            bool raiseEvents = InitEventItems();
            try
            {
                AFAnalysisRule analysisRule = AnalysisRule;

                if (analysisRule == null)
                    throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_ANALYSISRULE_UNDEFINED, FriendlyName(true, false)));
                CheckExecutePermission();

                AutoCheckOut(null, false, true, true, true);

                Results.ResetTransfers();
                CollectTransfersTime = AFTime.MinValue;

                // Snapshot of the loaded connections, used to raise events for the connections
                // that change.
                LoadedItemList<AFConnection> oldConnections = new LoadedItemList<AFConnection>(_connections != null ? _connections.GetLoadedObjectsEnumerator() : null);

                // Sets the in-progress flag, which stops element and connection auto-updates
                // during the rebuild; it is cleared in the finally block.
                StartCollectTransfers();
                // An outer element load may already be recording loaded elements; in that case its
                // list is reused.
                if ((loadedElements == null) && (_elements != null))
                {
                    oldList = new LoadedItemList<AFBaseElement>(_elements.GetLoadedObjectsEnumerator(), AFIdentity.Transfer);
                }

                // Removes the old transfer elements and their connections before the rule collects
                // new ones.
                ClearTransfers();
                if (loadedElements == null)
                    loadedElements = oldList;

                analysisRule.CurrentCase = this;
                LoadConnections(false);

                bool rv = analysisRule.CollectTransfers();

                if (rv)
                {
                    UpdateActiveConnections(true, oldConnections);
                    CollectTransfersTime = AFTime.Now;
                }

                if (oldList != null && loadedElements != null)
                {
                    // Raise events on these loaded elements.
                    loadedElements.RaiseEvents(this);
                }

                AddAfterEvent(AFCaseAction.CollectTransfers);
                return rv;
            }
            finally
            {
                // Only a list created here is cleared; a list from an outer load is left for its
                // owner.
                if (oldList != null)
                    loadedElements = null;
                FinishCollectTransfers();
                RaiseEventItems(raiseEvents);
            }
        }
        #endregion

        #region Run
        /// <summary>
        /// Runs the analysis rule for this case.
        /// This method may throw a NotSupportedException when the case is based
        /// on a template that does not have a defined analysis rule.
        /// </summary>
        /// <returns>True if the analysis rule was successfully executed; otherwise false.</returns>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public bool Run()
        {
            if (!RaiseBeforeEvent(AFCaseAction.Run))
                return false;

            bool raiseEvents = InitEventItems();
            try
            {
                AFAnalysisRule analysisRule = AnalysisRule;

                if (analysisRule == null)
                    throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_ANALYSISRULE_UNDEFINED, FriendlyName(true, false)));
                CheckExecutePermission();

                AutoCheckOut(null, false, true, true, true);

                analysisRule.CurrentCase = this;
                TraceDetail(AFSupport.FormatString(Resources.MSG_CASE_RUN,
                    (Analysis != null) ? Analysis.Name : Resources.MSG_UNKNOWN,
                    this));

                // RunTime is only updated on success.
                bool rv = analysisRule.Run();
                if (rv)
                    RunTime = AFTime.Now;

                AddAfterEvent(AFCaseAction.Run);
                return rv;
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }
        #endregion

        #region Reset
        /// <summary>
        /// Resets case results by removing inputs or outputs, so the next time this case is run,
        /// the specified results will be regenerated.
        /// </summary>
        /// <param name="resetInputs">If true then reset the inputs.</param>
        /// <param name="resetOutputs">If true then reset the outputs.</param>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public void Reset(bool resetInputs, bool resetOutputs)
        {
            // Reset does not raise the Before event, so it cannot be cancelled.
            bool raiseEvents = InitEventItems();
            try
            {
                AutoCheckOut(null, false, true, true, true);
                AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, AFIdentity.Result, Guid.Empty, ID, false);
                Results.Reset(resetInputs, resetOutputs);

                if (resetInputs)
                    CollectInputsTime = AFTime.MinValue;

                if (resetOutputs)
                    RunTime = AFTime.MinValue;
            }        
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Resets an individual attribute result so the next time this case is run,
        /// the specified attribute result will be regenerated.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public void Reset(AFAttribute attribute)
        {
            if (attribute == null)
                return;
            // An attribute with no result gives null, which the next overload ignores.
            Reset(Results[attribute]);
        }

        /// <summary>
        /// Resets an individual result so the next time this case is run,
        /// the specified result will be regenerated.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public void Reset(AFResult result)
        {
            if (result == null)
                return;

            bool raiseEvents = InitEventItems();
            try
            {
                // Taken before the reset, as the result may change once removed.
                bool inputsReset = !result.IsOutput;
                AutoCheckOut(null, false, true, true, true);
                Results.Reset(result);

                if (inputsReset)
                    CollectInputsTime = AFTime.MinValue;
                else
                    RunTime = AFTime.MinValue;
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Resets the case results, or an individual attribute result when an attribute is specified.
        /// </summary>
        /// <param name="resetInputs">If true then reset the inputs.</param>
        /// <param name="resetOutputs">If true then reset the outputs.</param>
        /// <param name="attribute">The attribute, may be null.</param>
        [Browsable(false)]
        [Obsolete("This method has been replaced by Reset(bool,bool) or Reset(AFAttribute).")]
        public void Reset(bool resetInputs, bool resetOutputs, AFAttribute attribute)
        {
            if (attribute != null)
                Reset(attribute);
            else
                Reset(resetInputs, resetOutputs);
        }
        #endregion

        #region Publish
        /// <summary>
        /// Publishes the attribute values held by AFResult objects back to their data references by calling SetValue.
        /// If <see cref="Analysis">Analysis</see> is not null, then this also involves calling <see cref="AFAnalysisRule.Publish">Analysis.AnalysisRule.Publish</see>.
        /// </summary>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public void Publish()
        {
            if (!RaiseBeforeEvent(AFCaseAction.Publish))
                return;

            bool raiseEvents = InitEventItems();
            try
            {
                AFAnalysisRule analysisRule = AnalysisRule;
                // A temporary case may publish without a rule; it then publishes its output
                // results directly.
                if (analysisRule == null && !IsTemporary)
                    throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_ANALYSISRULE_UNDEFINED, FriendlyName(true, false)));
                CheckExecutePermission();

                // Turns on queueing so writes from the rule are gathered and sent in one update.
                CreateQueuedValues();

                // Queue the values, then publish them.
                bool errorOccurred = true;
                if (analysisRule != null)
                {
                    analysisRule.CurrentCase = this;
                    errorOccurred = analysisRule.Publish();
                }
                else
                {
                    errorOccurred = PublishWithNoAR();
                }

                if (!PublishQueuedValues())
                    errorOccurred = false;

                DateTime modifyDate = DateTime.MinValue;
                if (errorOccurred)
                {
                    AFTime publishTime = AFTime.Now;
                    // A case that was never saved has no server record, so the publish is recorded
                    // only locally.
                    if (!IsNew)
                    {
                        using (AFSerialProxy proxy = GetProxy())
                        {
                            proxy.PublishCase(this, (DateTime)publishTime, true, out modifyDate);
                        }
                    }

                    IsPublished = true;
                    PublishTime = publishTime;
                }

                AddChangedEvent(true);
                AddAfterEvent(AFCaseAction.Publish);

                // Uses the server's modify time when it sent one back.
                if (modifyDate != DateTime.MinValue)
                    AFTransactable.ModifyDate = (AFTime)modifyDate;
            }
            finally
            {
                // Always cleared so later PublishValue calls write directly.
                ClearQueuedValues();
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Publish a value for the given attribute to the server.  The case will
        /// not attempt to map the value to the attribute's data reference. If you
        /// wish to save the value associated with the attribute without publishing
        /// it to the server, you will need to directly modify the results variable.
        /// </summary>
        /// <param name="attribute">Attribute to perform the SetValue against.</param>
        /// <param name="newValue">New value of the attribute.</param>
        /// <param name="specifiedUOM">UOM of the new value.</param>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public void PublishValue(AFAttribute attribute, object newValue, UOM specifiedUOM)
        {
            CheckNullOrDeleted("attribute", attribute);
            CheckDeleted();

            AFAttributeTemplate.ConvertStringValue(this.PISystem, attribute.Type, CultureInfo.CurrentCulture, ref newValue, ref specifiedUOM);
            // The value is stamped with the case's end time.
            AFValue newAFValue = new AFValue(attribute, newValue, EndTime, specifiedUOM);
            AFValueConverter.UpdateTypeAndUom(newAFValue, attribute.Type, attribute.TypeQualifier, null, null);
            PublishValue(attribute, newAFValue);
        }

        /// <summary>
        /// Publish a value for the given attribute to the server.
        /// </summary>
        /// <param name="attribute">Attribute to perform the SetValue against.</param>
        /// <param name="newValue">New value of the attribute.</param>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public void PublishValue(AFAttribute attribute, AFValue newValue)
        {
            CheckNullOrDeleted("attribute", attribute);
            CheckDeleted();
            // An attribute whose data reference cannot set values is skipped without error.
            if ((attribute.SupportedMethods & AFDataReferenceMethod.SetValue) != 0)
            {
                CheckExecutePermission();
                AddQueuedValue(attribute, newValue);
            }
        }

        internal void SetValue(AFAttribute attribute, AFValue newValue)
        {
            CheckSetValue(attribute);
            AutoCheckOut(null, false, true, true, true);
            if (IsPublished)
                IsPublished = false;
            if (newValue != null)
                newValue.ClampTimestamp(TimeRange);
            Results.SetValue(attribute, newValue);
        }

        private void CheckSetValue(AFAttribute attribute)
        {
        }
        #endregion

        #region GetResult, AddInput, GetLayers, GetConnections, GetConnectedElements

        #region GetResult
        /// <summary>
        /// Gets the result of the given attribute with the specified UOM.
        /// If this case object is loaded, then result is the value stored in the corresponding AFResult object.
        /// If the case object is not loaded, the value is taken from the database
        /// at that time.  This is not guaranteed to return a value.  For example, the case may have an empty
        /// result value, or the collect inputs rule may not have determined that the specified attribute should be an input.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="desiredUOM">The desired UOM.</param>
        /// <exception cref="AFAttributeNotMemberOfElementException">An attribute was not found within an element.</exception>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        public AFValue GetResult(AFAttribute attribute, UOM desiredUOM)
        {
            CheckNullOrDeleted("attribute", attribute);
            AFValue result = null;
            // A loaded case answers from memory; otherwise the server is asked.
            if (IsLoaded)
            {
                // Attempt in memory retrieval
                AFResult res = Results[attribute];
                if (res != null)
                    result = res.Value;
            }
            else if (attribute.Element != null)
            {
                dcValue data;
                using (AFSerialProxy proxy = GetProxy())
                {
                    data = proxy.GetValue(this, ID, attribute.ID);
                }
                result = AFValue.GetAFValueFromDCValue(this, EndTime, attribute.DefaultUOM, null, data);
            }

            if (desiredUOM == null)
                desiredUOM = attribute.DefaultUOM;
            // Runs even when result is null; the result then stays null.
            AFValueConverter.UpdateTypeAndUom(result, attribute.Type, attribute.TypeQualifier, desiredUOM, null);
            if (result != null)
                result.Attribute = attribute;
            return result;
        }
        #endregion

        #region GetLayersForElement
        /// <summary>
        /// Retrieves the layers for the specified element in context to this case.
        /// </summary>
        /// <param name="element">The element, cannot be null.</param>
        /// <returns>The layers for the element, will be empty if the element does not belong to any layers.  Cannot be null.</returns>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        public AFNamedCollectionList<AFLayer> GetLayers(AFElement element)
        {
            CheckNullOrDeleted("element", element);
            VerifyDatabaseParameter<AFBaseElement>("element", Database, element, false);

            // Load inputs and outputs possibly from a previous case.
            Load();

            // Layers may hold the top parent under the model rather than the element, so both are
            // checked.
            AFElement parent = (Model != null) ? Model.ParentUnderModel(element) : null;
            AFNamedCollectionList<AFLayer> result = new AFNamedCollectionList<AFLayer>(AFIdentity.Layer, element);

            foreach (AFLayer layer in Layers)
            {
                // Check whether the layer contains the element or any of its parents.
                if ((parent != null) && (layer.Elements.Contains(parent)))
                    result.Add(layer);
                else if (layer.Elements.Contains(element))
                    result.Add(layer);
            }
            return result;
        }
        #endregion

        #region GetConnectionsForElement, GetConnectedElements

        #region GetConnections
        /// <summary>
        /// Retrieves the connections for the specified element for this case.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The connections for the element, will be empty if the element is not connected.  Cannot be null.</returns>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        public AFCollectionList<AFConnection> GetConnections(AFBaseElement element)
        {
            CheckNullOrDeleted("element", element);
            VerifyDatabaseParameter<AFBaseElement>("element", Database, element, false);

            // Load inputs and outputs possibly from a previous case.
            Load();
            AFCollectionList<AFConnection> connections = new AFCollectionList<AFConnection>(AFIdentity.Connection, element);

            foreach (AFConnection conn in Connections)
            {
                // Matching through the parent in the model lets connections on an element's top
                // parent count for the element.
                if (element.EqualsParentInModel(conn.Source) || element.EqualsParentInModel(conn.Destination))
                    connections.Add(conn);
            }
            return connections;
        }

        /// <summary>
        /// Retrieves the connections for the specified element and port name for this case.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="portName">The name of the port.</param>
        /// <returns>The connections for the element, will be empty if the element is not connected.  Cannot be null.</returns>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        public AFCollectionList<AFConnection> GetConnections(AFBaseElement element, string portName)
        {
            CheckNullOrDeleted("element", element);
            // Both null and empty port names are rejected.
            if (String.IsNullOrEmpty(portName))   
                throw new ArgumentNullException("portName");

            VerifyDatabaseParameter<AFBaseElement>("element", Database, element, false);

            // Load inputs and outputs possibly from a previous case.
            Load();
            AFCollectionList<AFConnection> connections = new AFCollectionList<AFConnection>(AFIdentity.Connection, element);

            foreach (AFConnection conn in Connections)
            {
                // In the case where we are trying to get the connections to the element, but that connection might
                // not know about the port, we will miss this match...
                if (element.Equals(conn.Source) && conn.SourcePort != null && AFSupport.StringCompare(portName, conn.SourcePort.Name, true) ||
                    element.Equals(conn.Destination) && conn.DestinationPort != null && AFSupport.StringCompare(portName, conn.DestinationPort.Name, true))
                {
                    connections.Add(conn);
                }
            }
            return connections;
        }

        /// <summary>
        /// Retrieves the connections for the specified element and port type for this case.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="portType">The port type.</param>
        /// <returns>The connections for the element, will be empty if the element is not connected.  Cannot be null.</returns>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        public AFCollectionList<AFConnection> GetConnections(AFBaseElement element, AFPortType portType)
        {
            CheckNullOrDeleted("element", element);
            VerifyDatabaseParameter<AFBaseElement>("element", Database, element, false);

            // Load inputs and outputs possibly from a previous case.
            Load();
            AFCollectionList<AFConnection> connections = new AFCollectionList<AFConnection>(AFIdentity.Connection, element);

            foreach (AFConnection conn in Connections)
            {
                // In the case where we are trying to get the connections to the element, but that connection might
                // not know about the port, we will miss this match...
                if ((conn.SourcePort != null && portType == conn.SourcePort.Type && element.EqualsParentInModel(conn.Source)) ||
                    (conn.DestinationPort != null && portType == conn.DestinationPort.Type && element.EqualsParentInModel(conn.Destination)))
                {
                    connections.Add(conn);
                }
            }
            return connections;
        }
        #endregion

        #region GetConnectedElements
        /// <summary>
        /// Retrieves the elements connected to the specified element for this case.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The connected elements for this element, will be empty if the element is not connected.  Cannot be null.</returns>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        public AFNamedCollectionList<AFBaseElement> GetConnectedElements(AFBaseElement element)
        {
            CheckNullOrDeleted("element", element);
            VerifyDatabaseParameter<AFBaseElement>("element", Database, element, false);

            // Load inputs and outputs possibly from a previous case.
            Load();
            AFNamedCollectionList<AFBaseElement> connectedElements = new AFNamedCollectionList<AFBaseElement>(AFIdentity.BaseElement, element);

            foreach (AFConnection conn in Connections)
            {
                if (element.EqualsParentInModel(conn.Source))
                {
                    AFBaseElement otherElement = conn.Destination;
                    // Self-connections are skipped and duplicates are removed by ID.
                    if ((otherElement != null) && !element.Equals(otherElement) && !connectedElements.Contains(otherElement.ID))
                        connectedElements.Add(otherElement);
                }
                if (element.EqualsParentInModel(conn.Destination))
                {
                    AFBaseElement otherElement = conn.Source;
                    if ((otherElement != null) && !element.Equals(otherElement) && !connectedElements.Contains(otherElement.ID))
                        connectedElements.Add(otherElement);
                }
            }
            return connectedElements;
        }

        /// <summary>
        /// Retrieves the elements connected to the specified element and source port name for this case.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="portName">The name of the port.</param>
        /// <returns>The connected elements for this element, will be empty if the element is not connected.  Cannot be null.</returns>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        public AFNamedCollectionList<AFBaseElement> GetConnectedElements(AFBaseElement element, string portName)
        {
            CheckNullOrDeleted("element", element);
            if (String.IsNullOrEmpty(portName))   
                throw new ArgumentNullException("portName");

            VerifyDatabaseParameter<AFBaseElement>("element", Database, element, false);

            // Load inputs and outputs possibly from a previous case.
            Load();
            AFNamedCollectionList<AFBaseElement> connectedElements = new AFNamedCollectionList<AFBaseElement>(AFIdentity.BaseElement, element);

            foreach (AFConnection conn in Connections)
            {
                // Else-if: a connection whose both ends match adds only the destination.
                if (element.Equals(conn.Source) && conn.SourcePort != null && AFSupport.StringCompare(portName, conn.SourcePort.Name, true))
                {
                    AFBaseElement otherElement = conn.Destination;
                    if ((otherElement != null) && !element.Equals(otherElement) && !connectedElements.Contains(otherElement.ID))
                        connectedElements.Add(otherElement);
                }
                else if (element.Equals(conn.Destination) && conn.DestinationPort != null && AFSupport.StringCompare(portName, conn.DestinationPort.Name, true))
                {
                    AFBaseElement otherElement = conn.Source;
                    if ((otherElement != null) && !element.Equals(otherElement) && !connectedElements.Contains(otherElement.ID))
                        connectedElements.Add(otherElement);
                }
            }
            return connectedElements;
        }

        /// <summary>
        /// Retrieves the elements connected to the specified element and port type for this case.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="portType">The port type.</param>
        /// <returns>The connected elements for this element, will be empty if the element is not connected.  Cannot be null.</returns>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        public AFNamedCollectionList<AFBaseElement> GetConnectedElements(AFBaseElement element, AFPortType portType)
        {
            CheckNullOrDeleted("element", element);
            VerifyDatabaseParameter<AFBaseElement>("element", Database, element, false);

            // Load inputs and outputs possibly from a previous case.
            Load();
            AFNamedCollectionList<AFBaseElement> connectedElements = new AFNamedCollectionList<AFBaseElement>(AFIdentity.BaseElement, element);

            foreach (AFConnection conn in Connections)
            {
                if ((conn.SourcePort != null && portType == conn.SourcePort.Type && element.EqualsParentInModel(conn.Source)))
                {
                    AFBaseElement otherElement = conn.Destination;
                    if ((otherElement != null) && !element.Equals(otherElement) && !connectedElements.Contains(otherElement.ID))
                        connectedElements.Add(otherElement);
                }
                if ((conn.DestinationPort != null && portType == conn.DestinationPort.Type && element.EqualsParentInModel(conn.Destination)))
                {
                    AFBaseElement otherElement = conn.Source;
                    if ((otherElement != null) && !element.Equals(otherElement) && !connectedElements.Contains(otherElement.ID))
                        connectedElements.Add(otherElement);
                }
            }
            return connectedElements;
        }
        #endregion
        #endregion
        #endregion
        #endregion

        #region IsPublished

        /// <summary>
        /// Reports whether the case has already been published. Default is false.
        /// </summary>
        public bool IsPublished
        {
            [DebuggerStepThrough]
            get { return _isPublished; }
            private set { _isPublished = value; }
        }
        #endregion

        #region CreateTemporary
        /// <summary>
        /// Creates a temporary copy of this case.
        /// </summary>
        /// <returns>The temporary case.</returns>
        /// <exception cref="InvalidOperationException">The case is already temporary.</exception>
        public AFCase CreateTemporary()
        {
            // A temporary copy cannot be made from another temporary case.
            if (IsTemporary)
                throw new InvalidOperationException(Resources.ERR_CREATING_TEMP_CASE);

            dcCase data = new dcCase();
            data.Header = new dcCaseHeader();
            // The current state, unsaved changes included, is copied into a new data object.
            GetChanges(data, data.Header, null, 0);
            data.Header.Security = (int)Security.SecurityRights;
            // A new ID makes the copy a separate object in the cache.
            data.Header.ID = Guid.NewGuid();

            AFCase tempCase = AFBaseElement.Create<AFCase>(PISystem, Database, null, data, data.Header, GetQueryDate(false), null, true, true);
            tempCase.IsTemporary = true;
            if (tempCase.AFTransactable != null)
            {
                // Marked new and clean, with a fresh check-out.
                tempCase.AFTransactable.SetDirtyFlag(false);
                tempCase.AFTransactable.IsNew = true;
                tempCase.AFTransactable.SetNewCheckOutInfo(false, false);
            }
            return tempCase;
        }
        #endregion

        #region ToString
        /// <summary>
        /// Returns a string describing the time range of the case.
        /// </summary>
        /// <returns>The case name.</returns>
        [DebuggerStepThrough]
        public override string ToString()
        {
            AFTime startTime = GetStartTime(true);
            AFTime endTime = GetEndTime(true);
            // Ends that are MinValue or earlier print as "<undefined>".
            return AFSupport.FormatString(Resources.FMT_CaseName,
                (startTime > AFTime.MinValue) ? startTime.LocalTime.ToString(CultureInfo.CurrentCulture) : "<undefined>",
                (endTime > AFTime.MinValue) ? endTime.LocalTime.ToString(CultureInfo.CurrentCulture) : "<undefined>");
        }
        #endregion

        #region Identity, Name & Collections
        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.Case; }
        }

        internal override string MyName
        {
            set
            {
                // An empty name falls back to the unique ID.
                if (String.IsNullOrEmpty(value))
                    value = UniqueID;
                base.MyName = value;
            }
        }

        private static AFCase FindCaseInCollection(ref AFPathToken pathToken, AFObject relativeFrom)
        {
            if (relativeFrom == null)
                return null;

            AFDatabase database = relativeFrom.MyDatabase;
            AFAnalysis analysis = relativeFrom as AFAnalysis;

            // Lookup by ID is tried first; a case from another database is ignored.
            if (pathToken.ID != Guid.Empty)
            {
                AFCase foundCase = FindCase(relativeFrom.PISystem, pathToken.ID, AFVersion.GetQueryDate(relativeFrom));
                if (foundCase != null && (database == null || foundCase.Database == database))
                    return foundCase;
            }

            if (!String.IsNullOrEmpty(pathToken.Name) && analysis != null)
            {
                AFCase result;
                // Searches the sandbox by name and returns at most one match in name order.
                using (AFCaseSearch search = new AFCaseSearch(database, "", new AFSearchFilterToken[]
                    {
                        new AFSearchFilterToken(AFSearchFilter.Analysis, analysis.GetPath(), AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.Name, pathToken.Name, AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.Sandbox, Boolean.TrueString, AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.SortField, AFSortField.Name.ToString(), AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.SortOrder, AFSortOrder.Ascending.ToString(), AFSearchOperator.Equal)
                    }))
                {
                    result = search.FindObjects(0, false, 1).FirstOrDefault();
                }

                if (result == null)
                {
                    // Look for a case that has not been saved yet.
                    result = database?.FindModifiedObject(typeof(AFCase), pathToken.Name) as AFCase;
                    // A pending case is used only if it belongs to the same analysis.
                    if (result?.Analysis != analysis)
                        result = null;
                }
                return result;
            }

            return null;
        }

        internal static AFObject FindCasesInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool returnFoundItems, out IList<AFObject> foundItems)
        {
            if (relativeFrom == null)
            {
                foundItems = null;
                return null;
            }

            if (pathToken.IsNameOrID)
            {
                foundItems = null;
                AFCase foundCase = FindCaseInCollection(ref pathToken, relativeFrom);
                if (returnFoundItems)
                    AFCollection.AddFoundItem(foundCase, ref foundItems);
                return foundCase;
            }

            AFDatabase database = relativeFrom.MyDatabase;
            AFAnalysis analysis = relativeFrom as AFAnalysis;
            if (database == null || analysis == null)
            {
                foundItems = null;
                return null;
            }

            // The first filter becomes the server search; the rest are applied in memory below.
            AFPathFilter filter = pathToken.Filters[0];
            List<AFSearchTokenBase> tokens = new List<AFSearchTokenBase>(3)
            {
                new AFSearchFilterToken(AFSearchFilter.Analysis, analysis.GetPath(), AFSearchOperator.Equal),
                new AFSearchFilterToken(AFSearchFilter.Sandbox, Boolean.TrueString, AFSearchOperator.Equal),
                new AFSearchFilterToken(AFSearchFilter.SortOrder, pathToken.SortOrder.ToString(), AFSearchOperator.Equal)
            };

            switch (filter.Type)
            {
                case AFPathFilterType.Name:
                    tokens.Add(new AFSearchFilterToken(AFSearchFilter.Name, filter.Expression, AFSearchOperator.Equal));
                    break;
                case AFPathFilterType.Index:
                    // An index filter searches all names; the index is applied after the search.
                    tokens.Add(new AFSearchFilterToken(AFSearchFilter.Name, String.Empty, AFSearchOperator.Equal));
                    break;
                case AFPathFilterType.Description:
                    tokens.Add(new AFSearchFilterToken(AFSearchFilter.Description, filter.Expression, AFSearchOperator.Equal));
                    break;
                case AFPathFilterType.Category:
                    {
                        // An unknown category or template gives no results instead of an error.
                        AFCategory category = database.ElementCategories[filter.Expression];
                        if (category == null)
                        {
                            foundItems = null;
                            return null;
                        }
                        tokens.Add(new AFSearchFilterToken(AFSearchFilter.Category, category.Name, AFSearchOperator.Equal));
                    }
                    break;
                case AFPathFilterType.Template:
                    {
                        AFElementTemplate template = database.ElementTemplates[filter.Expression];
                        if (template == null)
                        {
                            foundItems = null;
                            return null;
                        }
                        tokens.Add(new AFSearchFilterToken(AFSearchFilter.Template, template.GetPath(database), AFSearchOperator.Equal));
                    }
                    break;
                default:
                    throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_UNSUPPORTED_PATH_FILTER, filter.Type, AFIdentity.Case));
            }

            IList<AFCase> items;
            using (AFCaseSearch search = new AFCaseSearch(database, String.Empty, tokens))
            {
                search.CacheTimeout = TimeSpan.FromMinutes(10);
                items = new List<AFCase>();
                // The page size is capped at the collection page size, and the loop stops once
                // SearchCount items are gathered.
                foreach (AFCase item in search.FindObjects(0, false, Math.Min(filter.SearchCount, AFGlobalSettings.CollectionPageSize)))
                {
                    items.Add(item);
                    if (items.Count >= filter.SearchCount)
                        break;
                }
            }

            if (filter.HasIndex)
                items = AFCollection<AFCase>.DefaultFindItemsInCollection(items, ref pathToken, filter.Index);

            for (int i = 1; i < pathToken.Filters.Count; i++)
            {
                filter = pathToken.Filters[i];
                items = FindCasesInCollection(database, items, ref pathToken, filter, returnFoundItems);
            }

            return AFCollection<AFCase>.AddFoundItems(items, returnFoundItems, out foundItems);
        }

        private static IList<AFCase> FindCasesInCollection(AFDatabase database, IList<AFCase> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems)
        {
            switch (filter.Type)
            {
                case AFPathFilterType.Description:
                    return filter.AddFoundItems<AFCase>(items, ref pathToken, returnFoundItems,
                        item => AFSupport.StringCompare(item.Description, filter.Expression, true));

                case AFPathFilterType.Template:
                    if (String.IsNullOrEmpty(filter.Expression))
                    {
                        return filter.AddFoundItems<AFCase>(items, ref pathToken, returnFoundItems,
                            item => item.Template == null);
                    }
                    {
                        AFElementTemplate template = database.ElementTemplates[filter.Expression];
                        if (template != null)
                        {
                            return filter.AddFoundItems<AFCase>(items, ref pathToken, returnFoundItems,
                                item => item.Template?.IsTypeOf(template) ?? false);
                        }
                    }
                    return ArrayHelper<AFCase>.Empty;

                case AFPathFilterType.Category:
                    if (String.IsNullOrEmpty(filter.Expression))
                    {
                        return filter.AddFoundItems<AFCase>(items, ref pathToken, returnFoundItems,
                            item => String.IsNullOrEmpty(item.CategoriesString));
                    }
                    // The in-memory category filter looks up analysis categories, while the server
                    // filter above uses element categories.
                    AFCategory category = database.AnalysisCategories[filter.Expression];
                    if (category != null)
                    {
                        string catName = AFCategory.GetCategoryMatchName(category.Name);
                        return filter.AddFoundItems<AFCase>(items, ref pathToken, returnFoundItems,
                            item => AFCategory.IsMatch(catName, item.CategoriesString, false));
                    }
                    return ArrayHelper<AFCase>.Empty;

                default:
                    return AFCollection<AFCase>.DefaultFindItemsInCollection(AFIdentity.Case, items, ref pathToken, filter, returnFoundItems);
            }
        }

        internal override Guid ParentID
        {
            // A case's parent is its analysis.
            get { return AnalysisID; }
        }

        protected override void ValidateNameInParentCollection(string newName)
        {
            // A null collection makes name checks ignore siblings.
            base.ValidateName<AFCase>((AFCollection)null, newName, "name");
        }

        /// <summary>
        /// Left empty; a case keeps no name index to update on rename.
        /// </summary>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
        }

        internal override bool AddToCollection(AFCollection parentCollection)
        {
            // Names are checked against a case collection or an element collection, whichever
            // holds the case.
            if (parentCollection is AFCollection<AFCase>)
                this.ExpandAndValidateName<AFCase>(parentCollection, Name, true);
            else if (parentCollection is AFCollection<AFBaseElement>)
                this.ExpandAndValidateName<AFBaseElement>(parentCollection, Name, true);
            return base.AddToCollection(parentCollection);
        }

        protected override void DeleteItem(bool checkDeletePermission)
        {
            // A temporary case, or a call that skips permissions, deletes without checking out.
            if (!IsTemporary && checkDeletePermission)
            {
                CheckDeletePermission();
                AutoCheckOut(null, false, true, true, true);
            }
            DeleteItem(Analysis, true, false, true, false);
        }

        internal AFTime GetQueryDate(bool inLoad)
        {
            AFAnalysis analysis = GetAnalysis(inLoad);
            // A versioned target's query date wins, so the case matches the target's version.
            IAFVersionable versionable = (analysis != null) ? analysis.GetTarget(inLoad) as IAFVersionable : null;
            if (versionable != null)
                return versionable.QueryDate;
            return AFVersion.GetQueryDate(this);
        }
        #endregion

        #region Transfers
        /// <summary>
        /// Gets the collection of all transfers that are within the case, not just the collected transfers.
        /// </summary>
        [Browsable(false)]
        [Obsolete("This collection has been combined with the 'Elements' collection.")]
        public AFNamedCollectionList<OSIsoft.AF.EventFrame.AFTransfer> Transfers
        {
            [DebuggerStepThrough]
            get
            {
                AFNamedCollectionList<OSIsoft.AF.EventFrame.AFTransfer> trans = new AFNamedCollectionList<OSIsoft.AF.EventFrame.AFTransfer>(AFIdentity.Transfer, this);

                foreach (AFBaseElement elem in Elements)
                {
                    if (elem.Identity == AFIdentity.Transfer)
                    {
                        trans.Add(elem as OSIsoft.AF.EventFrame.AFTransfer);
                    }
                }
                return trans;
            }
        }
        #endregion

        #region Validate
        /// <summary>
        /// Validate populates the AFCase with data required for the analysis.
        /// The case must have an AFTimeRange to process, and be associated with an AFAnalysis.
        ///
        /// When the template has ValidateOnFirstResultGet set to true, this method will be
        /// called the first time Results are retrieved.  If there are any objects that are
        /// created or updated that we should revalidate when any object is changed.
        ///
        /// Validate will add elements to this case, all intermediate elements are added as well.
        /// The list of required elements for a case is that of the associated analysis template
        /// and or analysis rule.  Filtering is done at time of validation based on the configured
        /// AnalysisRule.  Each element is non-recursive, but when requested, will package all
        /// attribute (name values, static-path, etc.) as well as attribute configurations
        /// (DataReferences, parameters, etc.) if requested.  Output objects can be loaded as well
        /// if they are part of the validation.
        ///
        /// These attribute values/configurations will be available for access in the context of the analysis.
        ///
        /// Elements that in the context of running a case are added/removed, will be
        /// timestamped so that other cases can pickup those changes regardless of
        /// whether the log has been cleared.
        /// </summary>
        /// <param name="caseLog">The case log, may be null.  Controls logging of the case validation.</param>
        /// <returns>True if validation succeeded, false otherwise.</returns>
        /// <exception cref="NotSupportedException">Operation is not supported on the current AFObject, AFAnalysis, AFAnalysisRule or AFCategory.</exception>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        [Obsolete("This method has been combined with the 'Run' method and is no longer needed.")]
        [Browsable(false)]
        public bool Validate(AFCaseLog caseLog)
        {
            return true;
        }

        /// <summary>
        /// The time the case was validated.
        /// The validation occurs on the first result get, or explicit via validate.
        /// </summary>
        [Obsolete("The 'Validate' method has been combined with the 'Run' method so this property is no longer needed.")]
        [Browsable(false)]
        public DateTime ValidateTime
        {
            [DebuggerStepThrough]
            get { return RunTime.UtcTime; }
        }
        #endregion

        #region CheckInTime
        /// <summary>
        /// The time of the last check in.  This property has been replaced by IAFTransactable.ModifyDate.
        /// </summary>
        [Browsable(false)]
        [Obsolete("This property has been replaced by IAFTransactable.ModifyDate.")]
        public DateTime CheckInTime
        {
            [DebuggerStepThrough]
            get { return (DateTime)((IAFTransactable)this).ModifyDate; }
        }
        #endregion

        #region Unload
        /// <summary>
        /// This method is no longer needed.
        /// </summary>
        [Obsolete("This method is no longer needed.")]
        [Browsable(false)]
        public void Unload()
        {
        }
        #endregion

        #region Log
        AFCaseLog _caseLog;

        /// <summary>
        /// The case log, may be null.  Controls logging of case validation, and or case execution.
        /// </summary>
        [Obsolete("Use AFTrace instead of AFCaseLog.")]
        [Browsable(false)]
        public AFCaseLog Log
        {
            get
            {
                if (_caseLog == null)
                    _caseLog = new AFCaseLog();

                return _caseLog;
            }
            set { _caseLog = value; }
        }
        #endregion

        #region CollectInputs & Run

        #region CollectInputs
        /// <summary>
        /// The collect input pass processes "pull" inputs that identity other attributes as the source for
        /// input values.  The append pass gathers point values such as those from event frame processing,
        /// which then become inputs to the analysis.
        /// </summary>
        /// <param name="caseLog">For logging the result of the case execution, may be null.</param>
        /// <returns>True if the case successfully completed processing inputs, false otherwise.</returns>
        /// <exception cref="AFException">General AF exception.</exception>
        /// <exception cref="NotSupportedException">Operation is not supported on the current AFObject, AFAnalysis, AFAnalysisRule or AFCategory.</exception>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        [Browsable(false)]
        [Obsolete("This method has been replaced by 'CollectInputs()'.")]
        public bool CollectInputs(AFCaseLog caseLog)
        {
            AFCaseLog origCaseLog = _caseLog;
            bool addListener = (caseLog != null && !caseLog.HasTraceListener);
            try
            {
                // Default log level for AFCase prior to 2010 was to log everything.
                AFTraceSwitchLevel levelO = AFTraceSwitchLevel.Error | AFTraceSwitchLevel.Warning | AFTraceSwitchLevel.Information | AFTraceSwitchLevel.Detail;
                _caseLog = caseLog;
                AFTrace.SetTraceLevel(Analysis, levelO);
                AFTrace.SetTraceLevel(this, levelO);

                if (addListener)
                {
                    caseLog.AddTraceListener();
                }

                return CollectInputs();
            }
            finally
            {
                if (addListener)
                {
                    caseLog.RemoveTraceListener();
                }
                _caseLog = origCaseLog;
            }
        }
        #endregion

        #region Run
        /// <summary>
        /// Runs the analysis rule for this case.
        /// This method may throw a NotSupportedException when the case is based
        /// on a template that does not have a defined analysis rule.
        /// </summary>
        /// <param name="caseLog">For logging the result of the case execution, may be null.</param>
        /// <returns>True if the rule successfully completed, false otherwise.</returns>
        /// <exception cref="AFException">General AF exception.</exception>
        /// <exception cref="NotSupportedException">Operation is not supported on the current AFObject, AFAnalysis, AFAnalysisRule or AFCategory.</exception>
        /// <exception cref="AFInvalidOperationException">Invalid object state for the current operation.</exception>
        [Browsable(false)]
        [Obsolete("This method has been replaced by 'Run()'.")]
        public bool Run(AFCaseLog caseLog)
        {
            AFCaseLog origCaseLog = _caseLog;
            bool addListener = (caseLog != null && !caseLog.HasTraceListener);
            try
            {
                // Default log level for AFCase prior to 2010 was to log everything.
                AFTraceSwitchLevel levelO = AFTraceSwitchLevel.Error | AFTraceSwitchLevel.Warning | AFTraceSwitchLevel.Information | AFTraceSwitchLevel.Detail;
                _caseLog = caseLog;
                AFTrace.SetTraceLevel(Analysis, levelO);
                AFTrace.SetTraceLevel(this, levelO);

                if (addListener)
                {
                    caseLog.AddTraceListener();
                }

                return Run();
            }
            finally
            {
                if (addListener)
                {
                    caseLog.RemoveTraceListener();
                }
                _caseLog = origCaseLog;
            }
        }
        #endregion
        #endregion

        #region FindCases
        /// <summary>
        /// Query a named collection of cases. Results are limited by the server's cache.
        /// </summary>
        /// <param name="analysis">Analysis object.</param>
        /// <param name="query">Wild card regex is allowed.</param>
        /// <param name="field">Specifies the part of the case that is examined when matching the QUERY. This can be "" (name and category),
        /// "name", "category" or "template".</param>
        /// <param name="sortField">Specifies the fields by which the results should be sorted on.</param>
        /// <param name="sortOrder">Specifies the order in which this field should be evaluated in the sort.</param>
        /// <param name="maxCount">Maximum number of results to return.</param>
        /// <returns>The collection.</returns>
        /// <exception cref="AFAttributeInvalidCategoryTypeException">An attribute cannot have the category type.</exception>
        /// <exception cref="AFDatabaseNotSetException">Database not set when required.</exception>
        /// <exception cref="AFOperationNotSupportedException">Operation is not supported.</exception>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        /// <exception cref="AFObjectNotLoadedException">An object was not loaded.</exception>
        public static AFNamedCollectionList<AFCase> FindCases(AFAnalysis analysis, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            CheckNullOrDeleted("analysis", analysis);        
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            dcCaseHeader[] headers;
            using (AFSerialProxy proxy = analysis.GetProxy())
            {
                headers = proxy.FindCases(analysis, query, field, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<AFCase>(AFIdentity.Case, AFCollectionType.NoAutoCheckOutUserDefined, analysis, headers);            
        }

        /// <summary>
        /// Query a collection of cases for the given optional time range.
        /// </summary>
		/// <remarks>
		/// The number of cases that can be searched for is constrained by the content of the Ring Buffer (cache) on the analysis framework service.
		/// This cache is typically configured to keep cases that would be encompassed by the last few hours (exact number is configurable), and therefore
		/// this search function is only suitable for recent results.
		/// The result object is a lightweight alternative to a <see cref="AFNamedCollectionList">AFNamedCollectionList</see> created based on the <see cref="AFCaseSearch"/> object.
		/// It is lightweight because the resulting list is populated with only the headers and does not need to load remaining properties of the returned cases.
		/// This means the number of records retrieved and the performance of the query is usually dependent on how many cases are in the ring buffer, not on the query parameters you specify.
		/// </remarks>
        /// <param name="analysis">Analysis object.</param>
        /// <param name="startTime">On forward searches, retrieved cases will have start times greater than or equal to this time.
        /// On backward searches, retrieved cases will have start times less than this time. Example values are AFTime, DateTime, or
        /// time strings like "*-1d".</param>
        /// <param name="searchMode">The search mode indicates the direction that is followed from a start time or an end time to find cases.</param>
        /// <param name="maxCount">Maximum number of results to return.</param>
        /// <param name="nameFilter">Name of the attribute by which the elements are to be filtered. Cannot be null or an empty string.</param>
        /// <param name="elemCategory">Element category filter, may be null.</param>
        /// <param name="elemTemplate">Element template filter, may be null.</param>
        /// <returns>The collection.</returns>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        public static AFNamedCollectionList<AFCase> FindCases(AFAnalysis analysis, Object startTime, int maxCount, AFEventFrameSearchMode searchMode, String nameFilter, AFCategory elemCategory, AFElementTemplate elemTemplate)
        {
            CheckNullOrDeleted("analysis", analysis);
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            VerifyDatabaseParameter<AFCategory>("elemCategory", analysis.Database, elemCategory, false);
            VerifyDatabaseParameter<AFElementTemplate>("elemTemplate", analysis.Database, elemTemplate, false);

            AFTime searchStartTime, searchEndTime;
            AFSortField sortField;
            AFSortOrder sortOrder;
            AFSearchMode resolvedSearchMode;
            AFEventFrame.ResolveSearchMode(analysis.PISystem, startTime, searchMode, AFVersion.GetQueryDate(analysis), out searchStartTime, out searchEndTime, out sortField, out sortOrder, out resolvedSearchMode);

            dcCaseHeader[] headers;
            using (AFSerialProxy proxy = analysis.GetProxy())
            {
                headers = proxy.FindCasesByTime(analysis, resolvedSearchMode, searchStartTime.UtcTime, searchEndTime.UtcTime, nameFilter, (elemCategory != null) ? elemCategory.ID : Guid.Empty, (elemTemplate != null) ? elemTemplate.ID : Guid.Empty, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<AFCase>(AFIdentity.Case, AFCollectionType.NoAutoCheckOutUserDefined, analysis, headers);            
        }

        /// <summary>
        /// Query a collection of cases for the given optional time range.
        /// </summary>
        /// <remarks>
        /// The number of cases that can be searched for is constrained by the content of the Ring Buffer (cache) on the analysis framework service.
        /// This cache is typically configured to keep cases that would be encompassed by the last few hours (exact number is configurable), and therefore
        /// this search function is only suitable for recent results.
        /// The result object is a lightweight alternative to a <see cref="AFNamedCollectionList">AFNamedCollectionList</see> created based on the <see cref="AFCaseSearch"/> object.
        /// It is lightweight because the resulting list is populated with only the headers and does not need to load remaining properties of the returned cases.
        /// This means the number of records retrieved and the performance of the query is usually dependent on how many cases are in the ring buffer, not on the query parameters you specify.
        /// </remarks>
        /// <param name="analysis">Analysis object.</param>
        /// <param name="searchMode">The search mode indicates the interpretation of the searchStartTime and searchEndTime parameters.</param>
        /// <param name="startTime">On back, inside, or none searched for cases that start at or after the startTime. On forward, and outside searches for cases that end at or before the startTime.</param>
        /// <param name="endTime">When searchMode is later, before, or inside searches for cases that start at or after the endTime. On forward, and outside searches for cases that end at or before the endTime.</param>
        /// <param name="nameFilter">Name of the attribute by which the elements are to be filtered. Cannot be null or an empty string.</param>
        /// <param name="elemCategory">Element category filter, may be null.</param>
        /// <param name="elemTemplate">Element template filter, may be null.</param>
        /// <param name="sortField">Specifies the parameter by which the results should be sorted.</param>
        /// <param name="sortOrder">Specifies the order of the sort.</param>
        /// <param name="maxCount">Maximum number of results to return.</param>
        /// <returns>The collection.</returns>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFCaseSearch' class using the 'Start', 'End', 'Name', 'Category', and 'Template' filters.")]
        public static AFNamedCollectionList<AFCase> FindCases(AFAnalysis analysis, AFSearchMode searchMode, Object startTime, Object endTime, String nameFilter, AFCategory elemCategory, AFElementTemplate elemTemplate, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            CheckNullOrDeleted("analysis", analysis);
            CheckSearchMode(analysis.PISystem, searchMode);
            if (analysis.Database == null)
            {
                throw new ArgumentException(AFSupport.FormatString(Resources.ERR_MUST_ADD_TO_COLLECTION, analysis.FriendlyName(true, false)), "analysis");
            }
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            VerifyDatabaseParameter<AFCategory>("elemCategory", analysis.Database, elemCategory, false);
            VerifyDatabaseParameter<AFElementTemplate>("elemTemplate", analysis.Database, elemTemplate, false);

            AFTime resolvedStartTime = AFTime.ResolveTime(startTime, AFVersion.GetQueryDate(analysis));
            AFTime resolvedEndTime = AFTime.ResolveTime(endTime, AFVersion.GetQueryDate(analysis));
            if (resolvedStartTime > resolvedEndTime)
            {
                throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_ENDTIME, endTime, startTime), "endTime");
            }

            dcCaseHeader[] headers;
            using (AFSerialProxy proxy = analysis.GetProxy())
            {
                headers = proxy.FindCasesByTime(analysis, searchMode, resolvedStartTime.UtcTime, resolvedEndTime.UtcTime, nameFilter, (elemCategory != null) ? elemCategory.ID : Guid.Empty, (elemTemplate != null) ? elemTemplate.ID : Guid.Empty, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<AFCase>(AFIdentity.Case, AFCollectionType.NoAutoCheckOutUserDefined, analysis, headers);            
        }

        /// <summary>
        /// Query a named collection of cases for the given optional time range.
        /// </summary>
        /// <remarks>
        /// The number of elements that can be searched for is constrained by the content of the Ring Buffer (cache) on the Data Archive that owns the event frames.
        /// This cache is typically configured to keep event frame that would be encompassed by the last few hours (exact number is configurable), and therefore
        /// this search function is only suitable for recent results.
        /// The result object is a lightweight alternative to a <see cref="AFNamedCollectionList">AFNamedCollectionList</see> created based on the <see cref="AFCaseSearch"/> object.
        /// It is lightweight because the resulting list is populated with only the headers and does not need to load remaining properties of the returned cases.
        /// This means the number of records retrieved and the performance of the query is usually dependent on how many cases are in the ring buffer, not on the query parameters you specify.
        /// </remarks>
        /// <param name="analysis">Analysis object.</param>
        /// <param name="startTime">Only case that start on or after this time will be returned.</param>
        /// <param name="maxCount">Maximum number of results to return.</param>
        /// <param name="forward">True if search should be forward; otherwise false.</param>
        /// <param name="nameFilter">Name of the attribute by which the elements are to be filtered. Cannot be null or an empty string.</param>
        /// <param name="elemCategory">Element category filter, may be null.</param>
        /// <param name="elemTemplate">Element template filter, may be null.</param>
        /// <returns>The collection.</returns>
        /// <exception cref="AFInvalidParameterException">Invalid value for an input parameter.</exception>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFCaseSearch' class using the 'Analysis', 'Start', 'End', 'Name', 'Category', and 'Template' filters.")]
        public static AFNamedCollectionList<AFCase> FindCases(AFAnalysis analysis, Object startTime, int maxCount, bool forward, String nameFilter, AFCategory elemCategory, AFElementTemplate elemTemplate)
        {
            AFEventFrameSearchMode searchMode = forward ? AFEventFrameSearchMode.ForwardFromStartTime : AFEventFrameSearchMode.BackwardFromStartTime;
            return FindCases(analysis, startTime, maxCount, searchMode, nameFilter, elemCategory, elemTemplate);
        }
        #endregion

        #region Export/Import

        #region XML Node String Definitions
        // Used for import/export

        internal const string XML_PREVIOUSCASE_COL = "PreviousCase";        
        const string XML_COLLECTELEMENTSTIME_COL = "CollectElementsTime";
        const string XML_COLLECTINPUTSTIME_COL = "CollectInputsTime";
        const string XML_COLLECTTRANSFERSTIME_COL = "CollectTransfersTime";
        const string XML_RUNTIME_COL = "RunTime";
        const string XML_PUBLISHTIME_COL = "PublishTime";
        const string XML_ISPUBLISHED_COL = "IsPublished";
        const string XML_COUNTINPUTS_COL = "CountInputs";
        const string XML_COUNTINPUTSBAD_COL = "CountInputsBad";
        const string XML_COUNTOUTPUTS_COL = "CountOutputs";
        const string XML_COUNTOUTPUTSBAD_COL = "CountOutputsBad";
        const string XML_TARGET_COL = "Target";        
        const string XML_ELEMENTFROMCASEREF_COL = "AFElementFromCaseRef";        
        const string XML_REMOVED_ELEMENT_REF = "AFElementRemovedRef";
        const string XML_REMOVED_CONNECTION_REF = "AFConnectionRemovedRef";
        #endregion

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            // Normally we do not write out the XML file if the value is the default value.
            // If we are writing out an XML document that has the attribute DefaultValues set to true then we write out all values.
            bool defaultValues = exportInfo.DefaultValues;
            // An empty previous-case ID is written only when defaults are asked for.
            if (_previousCaseID != Guid.Empty || defaultValues)
            {
                exportInfo.ExportStringValue(XML_PREVIOUSCASE_COL, XmlConvert.ToString(_previousCaseID));
            }

            // Collect Elements Time
            if (!_collectElementsTime.IsEmpty)
            {
                exportInfo.WriteElementDateTime(XML_COLLECTELEMENTSTIME_COL, (DateTime)_collectElementsTime, PISystem?.ServerTimeZone);
            }
            else if (defaultValues)
            {
                exportInfo.WriteNilElement(XML_COLLECTELEMENTSTIME_COL);
            }

            // Collect Inputs Time
            if (!_collectInputsTime.IsEmpty)
            {
                exportInfo.WriteElementDateTime(XML_COLLECTINPUTSTIME_COL, (DateTime)_collectInputsTime, PISystem?.ServerTimeZone);
            }
            else if (defaultValues)
            {
                exportInfo.WriteNilElement(XML_COLLECTINPUTSTIME_COL);
            }

            // Collect Xfers Time
            if (!_collectTransfersTime.IsEmpty)
            {
                exportInfo.WriteElementDateTime(XML_COLLECTTRANSFERSTIME_COL, (DateTime)_collectTransfersTime, PISystem?.ServerTimeZone);
            }
            else if (defaultValues)
            {
                exportInfo.WriteNilElement(XML_COLLECTTRANSFERSTIME_COL);
            }

            // Run Time
            if (!_runTime.IsEmpty)
            {
                exportInfo.WriteElementDateTime(XML_RUNTIME_COL, (DateTime)_runTime, PISystem?.ServerTimeZone);
            }
            else if (defaultValues)
            {
                exportInfo.WriteNilElement(XML_RUNTIME_COL);
            }

            // Publish Time
            if (!_publishTime.IsEmpty)
            {
                exportInfo.WriteElementDateTime(XML_PUBLISHTIME_COL, (DateTime)_publishTime, PISystem?.ServerTimeZone);
            }
            else if (defaultValues)
            {
                exportInfo.WriteNilElement(XML_PUBLISHTIME_COL);
            }

            exportInfo.WriteElementBoolean(XML_ISPUBLISHED_COL, IsPublished);
            exportInfo.WriteElementInteger(XML_COUNTINPUTS_COL, CountInputs);
            exportInfo.WriteElementInteger(XML_COUNTINPUTSBAD_COL, CountInputsBad);
            exportInfo.WriteElementInteger(XML_COUNTOUTPUTS_COL, CountOutputs);
            exportInfo.WriteElementInteger(XML_COUNTOUTPUTSBAD_COL, CountOutputsBad);

            // The target is written only when it differs from the analysis's own target, since
            // import falls back to that target.
            if ((Target != null && (Analysis == null || Target != Analysis.Target)) || exportInfo.DefaultValues)
            {
                // Normally we do not write out the XML element if the value is the default value.
                // If we are writing out an XML document that has the attribute DefaultValues set to true then we write out all values.
                exportInfo.ExportStartElement(XML_TARGET_COL);

                AFObject obj = Target as AFObject;
                AFElement elem = obj as AFElement;

                if (elem != null)
                    elem.ExportReference(exportInfo, null);  // Export as relative path.
                else if (obj != null)
                    obj.ExportReference(exportInfo);
                
                exportInfo.ExportEndElement();               
            }
        }

        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);

            if (!exportInfo.NoReferences)
            {
                foreach (AFLayer layer in Layers.CopyToSortedArray())
                {
                    layer.ExportReference(exportInfo);
                }

                // A full export writes every element; otherwise only the differences from the
                // model are written.
                if (exportInfo.AllReferences)
                {
                    foreach (AFBaseElement baseEle in Elements.CopyToSortedArray())
                    {
                        baseEle.ExportReference(exportInfo);
                    }
                }
                else
                {
                    ExportAddedElements(exportInfo);
                    ExportTransfers(exportInfo);
                }

                ExportRemovedElements(exportInfo);

                if (exportInfo.AllReferences)
                {
                    // Export all connections (not just the connections that are stored in this case)
                    foreach (AFConnection conn in Connections.CopyToSortedArray())
                    {
                        conn.Export(exportInfo);
                    }                    
                }
                else
                {
                    ExportAddedConnections(exportInfo);
                }

                ExportRemovedConnections(exportInfo);

                foreach (AFResult result in Results.CopyToSortedArray())
                {
                    result.Export(exportInfo);
                }
            }
        }
        #endregion

        #region AFImportProcessingChain

        internal override void ImportNodeUpdate(AFImportInfo importInfo, String newName, IDictionary nodeValues)
        {
            Object value;
            try
            {
                // Locked cases are skipped with a progress message instead of an error.
                if (IsLocked)
                {
                    AFProgressEventArgs progressArgsUpdate = new AFProgressEventArgs(AFProgressStatus.InProgress
                                                           , Identity, ID, AFSupport.FormatString(Resources.MSG_IMPORT_SKIPPING_UPDATE_BECAUSE_LOCKED, IdentityString, this.Name));
                    importInfo.RaiseProgressEvent(this, progressArgsUpdate);
                    return;
                }
                // Cleared before the base update so the base cannot collect elements too early.
                importInfo.NeedCaseCollectElements = false;
                base.ImportNodeUpdate(importInfo, newName, nodeValues);

                value = nodeValues[XML_TARGET_COL];
                if (value is AFBaseElement)
                {
                    Target = value as AFBaseElement;
                }
                else
                {
                    string strValue = value as string;

                    if (strValue != null)
                    {
                        Object target = null;
                        if (!String.IsNullOrEmpty(strValue))
                        {
                            using (System.Xml.XmlTextReader reader = new XmlTextReader(strValue, XmlNodeType.Element, null))
                            {
                                // External entities are not resolved while reading the target
                                // fragment.
                                reader.XmlResolver = null;
                                while (reader.Read())
                                {
                                    // Only the first start element names the target; a name that
                                    // is not found stops the import of this node.
                                    if (target == null && reader.IsStartElement())
                                    {
                                        reader.MoveToContent();
                                        String targetName = reader.ReadString();
                                        target = AFObject.FindObject(targetName, Database);
                                        if (target == null)
                                        {
                                            Exception e = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_TARGET_NOT_FOUND, targetName, FriendlyName(true, false)));
                                            importInfo.RaiseProgressEvent(this, e, true);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                        Target = target;
                    }
                }

                // Layers come from references later in the file, so whatever the template gave is
                // cleared.
                Layers.Clear();  // _layers are exported as references, so clear what came from the template
                if (Analysis != null && Analysis.AnalysisRulePlugIn != null)
                {
                    LoadElements(false, false);
                }
                importInfo.NeedCaseCollectElements = false;

                // Read the time values (avoid setting IsDirty = true).
                value = nodeValues[XML_COLLECTELEMENTSTIME_COL] as String;
                if (value != null)
                {
                    AFTime newValue = importInfo.ReadDateTime((String)value);
                    if (_collectElementsTime != newValue)
                    {
                        // Fields are set directly so the dirty state does not change; check-out
                        // happens only when not already dirty.
                        AutoCheckOut(null, false, !IsDirty, true, true);
                        _collectElementsTime = newValue;
                    }
                }

                value = nodeValues[XML_COLLECTTRANSFERSTIME_COL] as String;
                if (value != null)
                {
                    AFTime newValue = importInfo.ReadDateTime((String)value);
                    if (_collectTransfersTime != newValue)
                    {
                        AutoCheckOut(null, false, !IsDirty, true, true);
                        _collectTransfersTime = newValue;
                    }
                }

                value = nodeValues[XML_COLLECTINPUTSTIME_COL] as String;
                if (value != null)
                {
                    AFTime newValue = importInfo.ReadDateTime((String)value);
                    if (_collectInputsTime != newValue)
                    {
                        AutoCheckOut(null, false, !IsDirty, true, true);
                        _collectInputsTime = newValue;
                    }
                }

                value = nodeValues[XML_RUNTIME_COL] as String;
                if (value != null)
                {
                    AFTime newValue = importInfo.ReadDateTime((String)value);
                    if (_runTime != newValue)
                    {
                        AutoCheckOut(null, false, !IsDirty, true, true);
                        _runTime = newValue;
                    }
                }

                value = nodeValues[XML_PUBLISHTIME_COL] as String;
                if (value != null)
                {
                    AFTime newValue = importInfo.ReadDateTime((String)value);
                    if (_publishTime != newValue)
                    {
                        AutoCheckOut(null, false, !IsDirty, true, true);
                        _publishTime = newValue;
                    }
                }

                value = nodeValues[XML_ISPUBLISHED_COL] as String;
                if (value != null)
                {
                    IsPublished = importInfo.ReadBoolean((String)value);
                }
            }
            catch (Exception ex)
            {
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                        return;
                }
                else
                {
                    throw;
                }
            }
        }

        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
        {
            switch (identity)
            {
            case AFIdentity.Connection:
                // Elements are collected once, the first time a child needs them, after the layers
                // have been imported.
                if (importInfo.NeedCaseCollectElements)
                {
                    if (Analysis != null && Analysis.AnalysisRulePlugIn != null)
                    {
                        LoadElements(false, false);
                    }
                    importInfo.NeedCaseCollectElements = false;
                }
                string source = nodeValues["Source"] as string;
                string sourcePort = nodeValues["SourcePort"] as string;
                string destination = nodeValues["Destination"] as string;
                string destinationPort = nodeValues["DestinationPort"] as string;

                // All four of source, destination and their ports are required.
                if (String.IsNullOrEmpty(source) || String.IsNullOrEmpty(destination)
                    || String.IsNullOrEmpty(sourcePort) || String.IsNullOrEmpty(destinationPort))
                {
                    Exception ex = new System.ArgumentException(
                                        AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_MUST_BE_SPECIFIED, FriendlyName(true, false)));
                    importInfo.RaiseProgressEvent(this, ex, true);
                    return null;
                }
                if (importInfo.IsAF1Schema)
                {
                    // Old-format paths carry an extra segment that is removed before lookup.
                    source = source.Replace("\\AFElement\\", "\\");
                    destination = destination.Replace("\\AFElement\\", "\\");
                }
                AFBaseElement sourceElem = Elements[source];
                if (sourceElem == null)
                {
                    Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_SOURCE_NOT_FOUND, source, FriendlyName(true, false)));
                    importInfo.RaiseProgressEvent(this, ex, true);
                    return null;
                }
                AFPort sourcePortObj = sourceElem.Ports[sourcePort];
                if (sourcePortObj == null)
                {
                    Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_SOURCE_PORT_NOT_FOUND, sourcePort, sourceElem.FriendlyName(true, false)));
                    importInfo.RaiseProgressEvent(this, ex, true);
                    return null;
                }

                AFBaseElement destinationElem = Elements[destination];
                if (destinationElem == null)
                {
                    Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_DESTINATION_NOT_FOUND, destination, FriendlyName(true, false)));
                    importInfo.RaiseProgressEvent(this, ex, true);
                    return null;
                }
                AFPort destinationPortObj = destinationElem.Ports[destinationPort];
                if (destinationPortObj == null)
                {
                    Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_DESTINATION_PORT_NOT_FOUND, destinationPort, destinationElem.FriendlyName(true, false)));
                    importInfo.RaiseProgressEvent(this, ex, true);
                    return null;
                }

                // An existing connection between the same ports is reused, so importing twice adds
                // no duplicate.
                foreach (AFConnection conn in Connections)
                {
                    if (!conn.IsDeleted && conn.SourcePort == sourcePortObj && conn.DestinationPort == destinationPortObj)
                    {
                        return conn;
                    }
                }
                return Connections.Add(sourcePortObj, destinationPortObj);

            case AFIdentity.Result:
                {
                    if (importInfo.NeedCaseCollectElements)
                    {
                        if (Analysis != null && Analysis.AnalysisRulePlugIn != null)
                        {
                            LoadElements(false, false);
                        }
                        importInfo.NeedCaseCollectElements = false;
                    }
                    string attributeFP = nodeValues["Attribute"] as string;
                    if (importInfo.IsAF1Schema)
                    {
                        // EF must contain the Database, Event Frame and element if any
                        // Attribute can start from:
                        //  EF, Element (if any) or element's parent
                        attributeFP = AFImportInfo.FixAF1AttributeRelativePaths(attributeFP);
                    }

                    if (!String.IsNullOrEmpty(attributeFP))
                    {
                        AFAttribute attr;

                        if (importInfo.IsAF1Schema)
                        {
                            attr = AFObject.FindObject(attributeFP, this) as AFAttribute;
                        }
                        else
                        {
                            // Case may not have a target
                            if (Target is AFObject)
                            {
                                attr = AFObject.FindObject(attributeFP, Target as AFObject) as AFAttribute;
                            }
                            else
                            {
                                attr = AFObject.FindObject(attributeFP, Database) as AFAttribute;
                            }
                        }

                        if (attr != null)
                        {
                            // make sure result does not already exists
                            if (Results[attr] != null)
                                return null;

                            // Process the values.
                            AFResult result = new AFResult(Results, attr.ID, attr.Name, false);
                            result.Initialize(attr);
                            Results.Add(result);

                            if (result != null)
                            {
                                result.ImportNodeUpdate(importInfo, result.Name, nodeValues);
                                // Counts are updated from the imported value so the header totals
                                // match the results.
                                IncrementCount(result.IsOutput, result.Value.IsGood);
                            }

                            return result;
                        }
                    }
                }
                break;

            case AFIdentity.Adjustment:
                // Adjustments are imported here only for the old schema.
                if (importInfo.IsAF1Schema)
                {
                    string attributeFP = nodeValues["Attribute"] as string;
                    if (importInfo.IsAF1Schema)
                    {
                        // EF must contain the Database, Event Frame and element if any
                        // Attribute can start from:
                        //  EF, Element (if any) or element's parent
                        attributeFP = AFImportInfo.FixAF1AttributeRelativePaths(attributeFP);
                    }

                    if (!String.IsNullOrEmpty(attributeFP))
                    {
                        AFAttribute attr;
                        if (importInfo.IsAF1Schema)
                        {
                            attr = AFObject.FindObject(attributeFP, this) as AFAttribute;
                        }
                        else
                        {
                            // Case may not have a target
                            if (Target is AFObject)
                            {
                                attr = AFObject.FindObject(attributeFP, Target as AFObject) as AFAttribute;
                            }
                            else
                            {
                                attr = AFObject.FindObject(attributeFP, Database) as AFAttribute;
                            }
                        }

                        if (attr != null)
                        {
                            AFResult result = Results[attr];
                            if (result != null)
                            {
                                return result.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
                            }
                            else
                            {
                                Exception ex = new InvalidOperationException(
                                            AFSupport.FormatString(Resources.ERR_IMPORT_RESULT_NOT_FOUND, attributeFP, FriendlyName(true, false)));
                                importInfo.RaiseProgressEvent(this, ex, false);
                            }
                        }
                    }
                }
                return null;

            default:
                return base.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
            }
            return null;
        }

        internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
        {
            try
            {
                switch (identity)
                {
                case AFIdentity.Layer:
                    if (Target is AFModel)
                    {
                        // Adding layers changes the active elements, so element collection is
                        // asked for.
                        importInfo.NeedCaseCollectElements = true;
                        AFLayer layer = (Target as AFModel).Layers.FindItemInCollection(refName, refID);
                        if (layer != null && !Layers.Contains(layer))
                        {
                            Layers.Add(layer);
                        }
                        return layer;
                    }
                    return null;
                case AFIdentity.Element:
                case AFIdentity.Model:
                    {
                        if (importInfo.NeedCaseCollectElements)
                        {
                            if (Analysis != null && Analysis.AnalysisRulePlugIn != null)
                            {
                                LoadElements(false, false);
                            }
                            importInfo.NeedCaseCollectElements = false;
                        }
                        if (importInfo.IsAF1Schema)
                        {
                            refName = refName.Replace("\\AFElement\\", "\\");
                        }
                        AFElement elem = Database.Elements[refName];
                        if (elem != null && !Elements.Contains(elem))
                        {
                            Elements.Add(elem);
                        }
                        return elem;
                    }
                case AFIdentity.Transfer:
                    {
                        if (importInfo.NeedCaseCollectElements)
                        {
                            if (Analysis != null && Analysis.AnalysisRulePlugIn != null)
                            {
                                LoadElements(false, false);
                            }
                            importInfo.NeedCaseCollectElements = false;
                        }
                        if (importInfo.IsAF1Schema)
                        {
                            // If this is an absolute path reference, locate the relevant part.
                            int idx = refName.LastIndexOf(';');
                            // Keeps only the part after the last ';'; the ID is not trusted for
                            // the old schema.
                            if (idx >= 0)
                            {
                                refName = refName.Substring(idx + 1);  // Move past the ;
                            }
                            refID = Guid.Empty;
                        }
                        OSIsoft.AF.EventFrame.AFTransfer xfer = Database.FindChildObject(AFIdentity.Transfer, refName, refID, true, false, null) as OSIsoft.AF.EventFrame.AFTransfer;
                        if (xfer != null)
                        {
                            Elements.Add(xfer);
                        }
                        return xfer;
                    }
                default:
                    break;
                }
            }
            catch (Exception ex)
            {
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                        return null;
                }
                else
                {
                    throw;
                }
            }

            return base.ImportAddReference(importInfo, identity, refName, refID, refType);
        }

        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            switch (afobject.Identity)
            {
            case AFIdentity.Connection:
                Connections.Remove(afobject as AFConnection);
                break;
            case AFIdentity.Element:
            case AFIdentity.Model:
            case AFIdentity.Transfer:
            case AFIdentity.EventFrame:
                Elements.Remove(afobject as OSIsoft.AF.Asset.AFBaseElement);
                break;
            case AFIdentity.Layer:
                Layers.Remove(afobject as AFLayer);
                break;
            case AFIdentity.Result:
                Results.Remove(afobject as AFResult);
                break;
            default:
                base.ImportRemove(importInfo, afobject);
                break;
            }
        }

        internal void ImportXmlRemoveReference(AFImportInfo importInfo, String identityName, Guid id, String name)
        {
            if (importInfo.NeedCaseCollectElements)
            {
                if (Analysis != null && Analysis.AnalysisRulePlugIn != null)
                {
                    LoadElements(false, false);
                }
                importInfo.NeedCaseCollectElements = false;
            }

            if (identityName == XML_REMOVED_ELEMENT_REF)
            {
                if (id != Guid.Empty && Elements.Contains(id))
                {
                    Elements.Remove(id);
                }
                else
                {
                    AFBaseElement elem = null;
                    if (importInfo.IsAF1Schema)
                    {
                        name = name.Replace("\\AFElement\\", "\\");
                    }
                    elem = Elements[name];
                    if (elem != null && Elements.Contains(elem))
                    {
                        Elements.Remove(elem);
                    }
                }
            }
            else if (identityName == XML_REMOVED_CONNECTION_REF)
            {
                if (id != Guid.Empty && Connections.Contains(id))
                {
                    Connections.Remove(id);
                }
                else
                {
                    // A removed-connection reference is "ID;source;port;destination;port"; ID
                    // match is tried first, then the four names.
                    String[] strConnectionRef = name.Split(';');
                    // Throws FormatException when the first field is not a GUID.
                    id = new Guid(strConnectionRef[0]);
                    if (id != Guid.Empty && Connections.Contains(id))
                    {
                        Connections.Remove(id);
                    }
                    else
                    {
                        // ConnectionID;SourceElementName;SourcePortName;DestinationElementName;DestinationPortName
                        if (strConnectionRef.Length >= 5)
                        {
                            String sourceName = strConnectionRef[1];
                            String sourcePortName = strConnectionRef[2];
                            String destName = strConnectionRef[3];
                            String destPortName = strConnectionRef[4];

                            AFBaseElement sourceElem = Elements[sourceName];
                            if (sourceElem == null)
                            {
                                return;
                            }
                            AFPort sourcePort = sourceElem.Ports[sourcePortName];
                            if (sourcePort == null)
                            {
                                return;
                            }

                            AFBaseElement destElem = Elements[destName];
                            if (destElem == null)
                            {
                                return;
                            }
                            AFPort destPort = destElem.Ports[destPortName];
                            if (destPort == null)
                            {
                                return;
                            }

                            foreach (AFConnection conn in Connections)
                            {
                                if (!conn.IsDeleted && conn.SourcePort == sourcePort && conn.DestinationPort == destPort)
                                {
                                    Connections.Remove(conn);
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            return;
        }

        internal override bool ImportDeferred(AFImportInfo importInfo, Object[] deferredChanges)
        {
            String elemName = deferredChanges[1] as String;
            Guid id = (deferredChanges[2] is Guid ? (Guid)deferredChanges[2] : Guid.Empty);

            // Previous cases are linked after import so both cases exist; a case in another
            // database is not linked.
            if (elemName == AFCase.XML_PREVIOUSCASE_COL && id != Guid.Empty)
            {
                bool inUtil = false;
                AFCase previousCase = FindCase(this.PISystem, id);
                if (previousCase?.Database == Database)
                {
                    PreviousCase = previousCase;
                    inUtil = true;
                }
                return inUtil;
            }

            return base.ImportDeferred(importInfo, deferredChanges);
        }

        internal override void ImportEnd(AFImportInfo importInfo, IDictionary nodeValues)
        {
            base.ImportEnd(importInfo, nodeValues);

            try
            {
                if (importInfo.NeedCaseCollectElements)
                {
                    if (Analysis != null && Analysis.AnalysisRulePlugIn != null)
                    {
                        LoadElements(false, false);
                    }
                    importInfo.NeedCaseCollectElements = false;
                }
                // Saves the imported case, checking in or only applying changes as the import
                // asks.
                if (IsDirty)
                {
                    if (importInfo.AutoCheckIn)
                        CheckIn();
                    else
                        ApplyChanges();
                }
            }
            catch (Exception ex)
            {
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                        return;
                }
                else
                {
                    throw;
                }
            }
        }
        #endregion

        #region Private Methods

        #region Header

        #region SetTargetInHeader
        private void SetTargetInHeader(dcCaseHeader typedHeader)
        {
            AFObject obj = GetTarget(true) as AFObject;
            // A deleted target is saved as no target.
            if (obj != null && obj.IsDeleted)
                obj = null;

            if (obj == null)
            {
                typedHeader.TargetID = Guid.Empty;
                typedHeader.TargetTypeIdentity = AFIdentity.Unknown;
                typedHeader.Target = null;                  
            }
            else
            {
                typedHeader.TargetID = _targetID;
                typedHeader.TargetTypeIdentity = _targetType;
            } 
        }
        #endregion

        #region LoadTargetFromHeader
        private bool LoadTargetFromHeader(dcCaseHeader typedHeader)
        {
            bool rv = false;
            // Returns true and clears the cached target objects only when the ID or type changed.
            if (_targetID != typedHeader.TargetID || _targetType != typedHeader.TargetTypeIdentity)
            {
                rv = true;
                _targetID = typedHeader.TargetID;
                _targetType = typedHeader.TargetTypeIdentity;
                _target = null;
                _targetElements = null;
            }
            return rv;
        }
        #endregion
        #endregion

        #region LoadTarget & SetTarget
        internal object GetTarget(bool inLoad)
        {
            if (!inLoad)
                LoadHeader(true);
            return LoadTarget(true, inLoad);
        }

        private object LoadTarget(bool fullLoad, bool inLoad)
        {
            if (!inLoad)
            {
                AFObject temp = _target as AFObject;
                // A deleted cached target, or one at another query date, is dropped and looked up
                // again.
                if ((temp != null && temp.IsDeleted) || AFVersion.GetQueryDate(temp) != AFVersion.GetQueryDate(this))
                {
                    // If not in load, ensure proper object is loaded
                    _target = null;
                }
            }

            if (_target != null)
                return _target;

            if (_targetID != Guid.Empty)
            {
                AFTime queryDate = AFVersion.GetQueryDate(this);
                _target = FindObjectByID(this, _targetType, _targetID, Guid.Empty, queryDate, fullLoad);
                _targetElements = null;
            }

            if (_target != null)
                return _target;

            // With no target of its own, the case uses the analysis's target.
            if (Analysis != null)
                return Analysis.Target;

            return null;
        }

        private void SetTarget(Object newTarget)
        {
            // If new target and model analysis target are the same, we don't want to create a reference to
            // ourselves so clear the target if that's the case.
            if (newTarget != null && Analysis != null && newTarget.Equals(Analysis.Target))
                newTarget = null;

            if (newTarget != null)
            {
                bool supported = false;
                AFObject newAFTarget = null;

                AFElement element = newTarget as AFElement;
                // Only elements, models included, are accepted as targets.
                if (element != null)
                {
                    supported = true;
                    _target = element;
                    _targetElements = null;
                    _targetID = element.ID;
                    _targetType = element.Identity;
                }

                if (!supported)
                {
                    if (newAFTarget == null)
                        newAFTarget = newTarget as AFObject;
                    throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_UNSUPPORTED_TARGET,
                        (newAFTarget != null) ? newAFTarget.FriendlyName(true, false) : (newTarget.ToString()), FriendlyName(true, false)));
                }
            }
            else
            {
                _target = null;
                _targetElements = null;
                _targetID = Guid.Empty;
                _targetType = AFIdentity.Unknown;
            }
        }
        #endregion

        #region LoadElements & LoadConnections

        #region IsOperationInProgress & Start & Finish & Functions
        internal bool LoadElementsInLoad { get; private set; }

        int operationInProgress;

        bool IsOperationInProgress
        {
            get { return (operationInProgress != 0); }
        }

        bool StartOperationInProgress()
        {
            // Non-reentrant guard: returns false if an element or connection load is already
            // running, on this thread or another.
            return (Interlocked.CompareExchange(ref operationInProgress, 1, 0) == 0);
        }

        void FinishOperationInProgress()
        {
            Interlocked.Exchange(ref operationInProgress, 0);
        }

        internal bool IsCollectElementsInProgress
        {
            [DebuggerStepThrough]
            get { return collectElementsInProgress != 0; }
        }

        internal bool IsCollectTransfersInProgress
        {
            [DebuggerStepThrough]
            get { return collectTransfersInProgress != 0; }
        }

        LoadedItemList<AFBaseElement> loadedElements;
        int collectElementsInProgress;

        int collectTransfersInProgress;

        [DebuggerStepThrough]
        bool StartCollectElements()
        {
            return (Interlocked.CompareExchange(ref collectElementsInProgress, 1, 0) == 0);
        }

        [DebuggerStepThrough]
        bool StartCollectTransfers()
        {   
            return (Interlocked.CompareExchange(ref collectTransfersInProgress, 1, 0) == 0);
        }

        [DebuggerStepThrough]
        void FinishCollectElements()
        {
            Interlocked.Exchange(ref collectElementsInProgress, 0);
        }

        [DebuggerStepThrough]
        void FinishCollectTransfers()
        {
            Interlocked.Exchange(ref collectTransfersInProgress, 0);
        }
        #endregion

        #region ElementsNeedUpdated & ConnectionsNeedUpdated
        bool ElementsNeedUpdated()
        {
            // No reload while a collect is rebuilding the lists.
            if (IsCollectElementsInProgress || IsCollectTransfersInProgress)
                return false;

            // A model changed after the last collect forces a reload.
            if (Model != null && Model.LastModelModification > _lastModelElementUpdate)
                return true;

            if (_elements != null && CheckLastUpdate(_elements.LastCollUpdate))
                return true;
            return false;
        }

        bool ConnectionsNeedUpdated()
        {
            if (IsCollectElementsInProgress || IsCollectTransfersInProgress)
                return false;

            if (_needToUpdateConnections || (_connections != null && CheckLastUpdate(_connections.LastCollUpdate)))
                return true;
            return false;
        }
        #endregion

        private bool _needToUpdateConnections = true;

        internal bool LoadElements(bool needsToReload, bool inLoad)
        {
            bool rv = true;
            // A nested call while a load is running does nothing and returns true.
            if (StartOperationInProgress())
            {
                try
                {
                    LoadElementsInLoad = inLoad;
                    if (!needsToReload)
                        needsToReload = Load();
                    if (!needsToReload && ElementsNeedUpdated())
                        needsToReload = true;
                    // Outside load mode the collection is always rebuilt.
                    if (needsToReload || !inLoad || (_elements == null))
                    {
                        if (Model != null)
                            _lastModelElementUpdate = Model.LastModelModification;
                        // If elements does not exist, create it.
                        if (_elements == null)
                            _elements = new AFBaseElements(AFCollectionType.AllowDuplicateNames | AFCollectionType.SubCollection | AFCollectionType.RefCollection, this);

                        // When not in load, keep the old lists for raising events later.
                        bool clearList = false;
                        LoadedItemList<AFConnection> oldConnections = null;
                        if (!inLoad)
                        {
                            // Outer callers such as CollectTransfers may already own the list;
                            // only a list created here is cleared.
                            if (loadedElements == null)
                            {
                                clearList = true;
                                loadedElements = new LoadedItemList<AFBaseElement>(_elements.GetEnumerator(!inLoad, inLoad));
                            }
                            oldConnections = new LoadedItemList<AFConnection>(_connections != null ? _connections.GetEnumerator(!inLoad, inLoad) : null);
                        }

                        bool callAnalysisRule = (Model != null) && (AnalysisRule != null);
                        try
                        {
                            if (callAnalysisRule)
                            {
                                // Set so AddElement and RemoveElement ignore the rule's own
                                // changes.
                                StartCollectElements();

                                // Clear the lists when not in load.
                                if (!inLoad)
                                {
                                    // Outside load mode the stored differences are dropped so the
                                    // rule's result becomes the new baseline.
                                    _addedElements = null;
                                    _addedConnections = null;
                                    _removedElements = null;
                                    _removedConnections = null;
                                    _transfers = null;
                                }

                                AnalysisRule.CurrentCase = this;
                                _elements.RemoveAll(true);
                                rv = AnalysisRule.CollectElements();
                            }
                            else
                            {
                                _elements.RemoveAll(true);
                            }
                            AFCollectionMode mode = AFCollectionMode.Full;
                            if (inLoad)
                                mode |= AFCollectionMode.InLoad | AFCollectionMode.Loaded;

                            AFTime queryDate = GetQueryDate(true);
                            // Stored differences are replayed on top of the rule's result:
                            // additions first, then removals, then transfers.
                            if (_addedElements != null)
                            {
                                foreach (dcElementReference eleRef in _addedElements)
                                {
                                    if (_elements.GetItemTyped(eleRef.ID, true, false, true) == null)
                                    {
                                        AFElement addedElem = AFElement.FindElement(PISystem, eleRef.ID, queryDate);
                                        if (addedElem != null)
                                            _elements.AddItemInternal(addedElem, mode);
                                    }
                                }
                            }
                            if (_removedElements != null)
                            {
                                foreach (dcElementReference delRef in _removedElements)
                                {
                                    _elements.RemoveItemInternal(_elements[delRef.ID], mode);
                                }
                            }

                            if (_transfers != null)
                            {
                                foreach (dcTransferReference xferRef in _transfers.Values)
                                {
                                    if (_elements.GetItemTyped(xferRef.ID, true, false, true) == null)
                                    {
                                        OSIsoft.AF.EventFrame.AFTransfer newTransfer = OSIsoft.AF.EventFrame.AFTransfer.FindTransfer(PISystem, xferRef.ID, queryDate);
                                        if (newTransfer != null)
                                            _elements.AddItemInternal(newTransfer, mode);
                                    }
                                }
                            }

                            if (rv)
                                UpdateActiveConnections(inLoad, oldConnections);

                            // Called here so events below are raised with the flag cleared; the
                            // finally block calls it again in case of errors.
                            FinishCollectElements();

                            if (clearList && loadedElements != null)
                            {
                                // Issue events for old list which should be loaded at this point.
                                loadedElements.RaiseEvents(this);
                            }
                        }
                        catch
                        {
                            // Errors propagate outside load mode; during a load they only make the
                            // result false.
                            if (!inLoad)
                                throw;
                            rv = false;
                        }
                        finally
                        {
                            FinishCollectElements();
                            if (clearList)
                                loadedElements = null;
                        }
                    }
                }
                finally
                {
                    LoadElementsInLoad = false;
                    FinishOperationInProgress();
                }
            }
            return rv;
        }

        internal void LoadConnections(bool needsToReload)
        {
            if (_connections == null)
                _connections = new AFConnections(AFCollectionType.SubCollection, this);

            // Elements must be current before connections, since active connections depend on
            // them.
            LoadElements(needsToReload, true);

            // Skipped if an element load is still running.
            if (StartOperationInProgress())
            {
                try
                {
                    if (ConnectionsNeedUpdated())
                    {
                        UpdateActiveConnections(true, null);
                    }
                }
                finally
                {
                    FinishOperationInProgress();
                }
            }
        }

        private void UpdateActiveConnections(bool inLoad, LoadedItemList<AFConnection> loadedConnections)
        {
            // Rebuilt from scratch: model connections whose ends are active, then transfer
            // connections, then the stored differences.
            _needToUpdateConnections = false;
            if (_connections == null)
                _connections = new AFConnections(AFCollectionType.SubCollection, this);
            else
                _connections.RemoveAll(true);
            _connections.IsLoaded = true;

            AFCollectionMode mode = AFCollectionMode.Full | AFCollectionMode.Loaded;
            if (inLoad)
                mode |= AFCollectionMode.InLoad;
            // Events are raised per item only when no list is tracking them for raising later.
            if (!inLoad && (loadedConnections == null))
                mode |= AFCollectionMode.RaiseEvents;

            if (Model != null)
            {
                foreach (AFConnection conn in Model.Connections)
                {
                    if (IsActiveElementOrParent(conn.Source) && IsActiveElementOrParent(conn.Destination))
                    {
                        AFConnection loadedConn = _connections.LoadConnection(conn.ID, conn.SourcePort, conn.DestinationPort, mode);
                        if (loadedConnections != null)
                            loadedConnections.Add(loadedConn);
                    }
                }
            }

            if (_transfers != null)
            {
                AFTime queryDate = GetQueryDate(true);
                foreach (dcTransferReference transRef in _transfers.Values)
                {
                    AddTransferConnections(OSIsoft.AF.EventFrame.AFTransfer.FindTransfer(PISystem, transRef.ID, queryDate), loadedConnections, inLoad);
                }
            }

            //  When these are set, we load the entire list so use it because we wish to have the more accurate connections up to date.
            if (_addedConnections != null)
            {
                foreach (dcConnection addRef in _addedConnections)
                {
                    AFConnection newConn = _connections.LoadConnection(addRef.ID, FindPort(addRef.SourceID, addRef.SourcePortID), FindPort(addRef.DestinationID, addRef.DestinationPortID), mode);
                    if (loadedConnections != null)
                        loadedConnections.Add(newConn);
                }
            }
            if (_removedConnections != null)
            {
                // Always need to remove as they are valid even out of load since the 2011 release.
                mode |= AFCollectionMode.InLoad;
                foreach (dcConnection delRef in _removedConnections)
                {
                    _connections.RemoveItemInternal(_connections[delRef.ID], mode);
                    if (loadedConnections != null)
                        loadedConnections.Remove(delRef.ID); // ID is the same between dcConnection and AFConnection
                }
            }

             // If a loaded list was passed in and it was update, raise events
            if (loadedConnections != null)
                loadedConnections.RaiseEvents(this);
        }

        private bool IsActiveElementOrParent(AFBaseElement baseElement)
        {
            // Check for the associated objects
            if (baseElement == null || _elements == null)
                return false;

            // Check if the element is in the case collection.
            if (_elements.ContainsItem(baseElement, true))
                return true;

            // Check if it has a parent that is element, if that parent is active the element is active, so loop recursively
            AFElement elem = baseElement as AFElement;
            if (elem == null)
                return false;

            // Walks up the parents: an element is active when it or any parent is in the case.
            return IsActiveElementOrParent(elem.Parent);
        }

        private AFPort FindPort(Guid elementID, Guid portID)
        {
            AFBaseElement parent = null;
            AFPort port = null;
            if (elementID != Guid.Empty)
                parent = _elements[elementID];
            if (PISystem != null)
            {
                // Element could have been deleted while still being put into a loaded case, in that case, look outside of this case
                AFTime queryDate = AFTime.MaxValue;
                // When the port's owner is not in the case, the cache is searched, then elements,
                // then transfers.
                if (parent == null)
                {
                    queryDate = GetQueryDate(true);
                    parent = PISystem.Manager.FindAFBaseElement(queryDate, elementID);
                }

                // Otherwise make necessary reconnections
                if (parent == null)
                    parent = OSIsoft.AF.Asset.AFElement.FindElement(PISystem, elementID, queryDate);
                if (parent == null)
                    parent = OSIsoft.AF.EventFrame.AFTransfer.FindTransfer(PISystem, elementID, queryDate);
            }

            if (parent != null && portID != Guid.Empty)
            {
                port = parent.Ports[portID];
            }
            return port;
        }

        private void AddTransferConnections(OSIsoft.AF.EventFrame.AFTransfer transfer, LoadedItemList<AFConnection> loadedConnections, bool inLoad)
        {
            if (transfer != null)
            {
                AFActiveTransferStatus activeXfer = IsActiveTransfer(transfer);
                if (activeXfer != AFActiveTransferStatus.NotActive)
                {
                    AFCollectionMode mode = AFCollectionMode.Full;
                    if (inLoad)
                        mode |= AFCollectionMode.InLoad | AFCollectionMode.Loaded;
                    if (!inLoad && (loadedConnections == null))
                        mode |= AFCollectionMode.RaiseEvents;

                    if ((activeXfer & AFActiveTransferStatus.SourceActive) != 0)
                    {
                        // Connection IDs come from the two end IDs, so the same transfer always
                        // gets the same connection IDs.
                        AFConnection sourceConn = _connections.LoadConnection(AFGuid.GenerateConnectionID(transfer.Source.ID, transfer.ID), transfer.SourcePort, transfer.DefaultInputPort, mode);
                        if (loadedConnections != null)
                            loadedConnections.Add(sourceConn);
                    }

                    if ((activeXfer & AFActiveTransferStatus.DestinationActive) != 0)
                    {
                        AFConnection destConn = _connections.LoadConnection(AFGuid.GenerateConnectionID(transfer.ID, transfer.Destination.ID), transfer.DefaultOutputPort, transfer.DestinationPort, mode);
                        if (loadedConnections != null)
                            loadedConnections.Add(destConn);
                    }
                }
            }
        }

        private void RemoveElementConnections(AFBaseElement element, bool raiseEvents, bool inLoad)
        {
            if (element != null && _connections != null)
            {
                // Can't iterate over a collection that's being changed.
                List<AFConnection> elemList = new List<AFConnection>();
                foreach (AFConnection conn in _connections)
                {
                    if (element.Equals(conn.Source) || element.Equals(conn.Destination))
                        elemList.Add(conn);
                }

                AFCollectionMode flags = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
                foreach (AFConnection conn in elemList)
                {
                    _connections.RemoveItemInternal(conn, flags);
                }
            }
        }

        /// <summary>
        /// Returns true when found; the array becomes null when it ends up empty, never a
        /// zero-length array.
        /// </summary>
        private static bool RemoveElementReferenceByID(ref dcElementReference[] elements, Guid id)
        {
            bool removed = false;
            if (elements != null)
            {
                List<dcElementReference> list = new List<dcElementReference>();
                foreach (dcElementReference delRef in elements)
                {
                    if (delRef.ID != id)
                        list.Add(delRef);
                    else
                        removed = true;
                }

                if (removed)
                {
                    if (list.Count > 0)
                        elements = list.ToArray();
                    else
                        elements = null;
                }
            }
            return removed;
        }

        private static bool RemoveConnectionByID(ref dcConnection[] connections, Guid id)
        {
            bool removed = false;
            if (connections != null)
            {
                List<dcConnection> list = new List<dcConnection>();
                foreach (dcConnection delRef in connections)
                {
                    if (delRef.ID != id)
                        list.Add(delRef);
                    else
                        removed = true;
                }

                if (removed)
                {
                    if (list.Count > 0)
                        connections = list.ToArray();
                    else
                        connections = null;
                }
            }
            return removed;
        }

        /// <summary>
        /// Records the element for later events, then updates either the transfer set or the
        /// element differences.
        /// </summary>
        internal void AddBaseElement(AFBaseElement newElement, bool inLoad)
        {
            // Need to raise events even in inLoad, but not on the server.
            if (newElement != null)
            {
                if (loadedElements != null)
                {
                    loadedElements.Add(newElement);
                }

                if (newElement.Identity == AFIdentity.Transfer)
                {
                    AddTransfer(newElement as OSIsoft.AF.EventFrame.AFTransfer, inLoad);
                }
                else
                {
                    AddElement(newElement as AFElement, inLoad);
                }
            }
        }

        internal void RemoveBaseElement(AFBaseElement delElement, bool inLoad)
        {
            // Need to raise events even in inLoad, but not on the server.
            if (delElement != null)
            {
                if (loadedElements != null)
                {
                    loadedElements.Remove(delElement.ID);
                }

                if (delElement.Identity == AFIdentity.Transfer)
                    RemoveTransfer(delElement as OSIsoft.AF.EventFrame.AFTransfer, inLoad);
                else
                    RemoveElement(delElement as AFElement, inLoad);
            }
        }

        private void AddTransfer(OSIsoft.AF.EventFrame.AFTransfer newTransfer, bool inLoad)
        {
            if (newTransfer == null)
                return;

            bool raiseEvents = InitEventItems();
            try
            {
                if (!inLoad)
                {
                    // Better do it here in case there was only a new transfer added, hence element does not have anything for subobjectadd, but the case transfers changed.
                    AutoCheckOut(null, false, !IsDirty, true, true);
                }

                dcTransferReference newRef = new dcTransferReference();
                newRef.ID = newTransfer.ID;

                // Add the new transfer reference to the active transfers.
                if (_transfers == null)
                    _transfers = new Dictionary<Guid, dcTransferReference>();
                // A transfer already present is not added twice.
                if (!_transfers.ContainsKey(newRef.ID))
                    _transfers.Add(newRef.ID, newRef);

                // Add the transfer connections.
                if (!inLoad)
                {
                    AddTransferConnections(newTransfer, null, false);
                }
                // A rebuild is forced next time connections are read, which also covers load mode,
                // where connections are not added here.
                _needToUpdateConnections = true;
            }        
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        private void RemoveTransfer(OSIsoft.AF.EventFrame.AFTransfer delTransfer, bool inLoad)
        {
            if (_transfers != null && delTransfer != null)
            {
                bool raiseEvents = InitEventItems();
                try
                {
                    AutoCheckOut(null, false, (inLoad == false && IsDirty == false), true, true);

                    _transfers.Remove(delTransfer.ID);

                    RemoveElementConnections(delTransfer, !inLoad, true);
                }
                finally
                {
                    RaiseEventItems(raiseEvents);
                }
            }
        }

        private void ClearTransfers()
        {
            // Iterate through the current list of transfers, and clear out any stale data,
            // the list is not removed as there are many places of code that will clear the old list up when collecting transfers
            // however there are some objections that have to be cleaned up before that Collect logic.
            if (_transfers != null  && _elements != null)
            {
                // Clear all changes as a set of elements has changed, therefore all changes become outdated.
                if (_addedElements != null)
                {
                    List<dcElementReference> addList = new List<dcElementReference>();
                    foreach (dcElementReference eleRef in _addedElements)
                    {
                        if (eleRef.Type != (int)AFIdentity.Transfer)
                            addList.Add(eleRef);
                    }
                    _addedElements = (addList.Count > 0) ? addList.ToArray() : null;
                }
                if (_removedElements != null)
                {
                    List<dcElementReference> removedList = new List<dcElementReference>();
                    foreach (dcElementReference eleRef in _removedElements)
                    {
                        if (eleRef.Type != (int)AFIdentity.Transfer)
                            removedList.Add(eleRef);
                    }
                    _removedElements = (removedList.Count > 0) ? removedList.ToArray() : null;
                }

                // Build a list of the old references to clean up the collections.
                List<Guid> oldList = new List<Guid>();
                foreach (dcTransferReference xferRef in _transfers.Values)
                {
                    oldList.Add(xferRef.ID);
                }

                // Each old transfer's connections and its element entry are removed before the
                // list is cleared.
                foreach (Guid id in oldList)
                {
                    // Remove the connections and eventually the elements if the transfer by that element is removed.
                    AFBaseElement delElem = _elements.GetItemTyped(id, true, false, true);
                    RemoveElementConnections(delElem, false, true);

                    // Run this not just for connections and transfers, but for all elements since ClearTransfers is being performed.
                    _elements.RemoveItemInternal(delElem, AFCollectionMode.Full | AFCollectionMode.InLoad);
                }
            }

            if (_transfers != null)
                _transfers.Clear();
        }

        private void AddElement(AFElement newElement, bool inLoad)
        {
            // During a collect, changes come from the rule and are not recorded as differences.
            if (inLoad || newElement == null || IsCollectElementsInProgress)
            {
                // Do nothing, there is no need to remove/add when collect elements is being done.
                return;
            }

            bool raiseEvents = InitEventItems();
            try
            {
                AutoCheckOut(null, false, !IsDirty, true, true);

                // Adding back an element that was removed cancels the removal instead of recording
                // an addition.
                if (!RemoveElementReferenceByID(ref _removedElements, newElement.ID))
                {
                    dcElementReference newRef = new dcElementReference();
                    newRef.RowID = AFGuid.NewReferenceGuid(newElement); // Main ID based off of EleID-CaseID
                    newRef.ID = newElement.ID;

                    if (_addedElements == null)
                    {
                        _addedElements = new dcElementReference[1];
                        _addedElements[0] = newRef;
                    }
                    else
                    {
                        // The array grows by one per addition; this is linear per add, fine for
                        // short lists.
                        int lastIndex = _addedElements.Length;
                        dcElementReference[] tempList = new dcElementReference[lastIndex + 1];

                        _addedElements.CopyTo(tempList, 0);
                        _addedElements = tempList;
                        _addedElements[lastIndex] = newRef;
                    }
                }

                // Force a reload of the entire connections list
                _needToUpdateConnections = true;
                LoadedItemList<AFConnection> oldConnections = new LoadedItemList<AFConnection>(_connections != null ? _connections.GetLoadedObjectsEnumerator() : null);
                UpdateActiveConnections(inLoad, oldConnections);
            }        
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        private void RemoveElement(AFElement delElement, bool inLoad)
        {
            if (delElement == null || IsCollectElementsInProgress)
                return;

            bool raiseEvents = InitEventItems();
            try
            {
                AutoCheckOut(null, false, (inLoad == false && IsDirty == false), true, true);
                // Removing an element that was added only cancels the addition.
                if (!RemoveElementReferenceByID(ref _addedElements, delElement.ID))
                {
                    dcElementReference newRef = new dcElementReference();
                    newRef.RowID = AFGuid.NewReferenceGuid(delElement); // Main ID based off of EleID-CaseID
                    newRef.ID = delElement.ID;

                    if (_removedElements == null)
                    {
                        _removedElements = new dcElementReference[1];
                        _removedElements[0] = newRef;
                    }
                    else
                    {
                        int lastIndex = _removedElements.Length;
                        dcElementReference[] tempList = new dcElementReference[lastIndex + 1];

                        _removedElements.CopyTo(tempList, 0);
                        _removedElements = tempList;
                        _removedElements[lastIndex] = newRef;
                    }
                }

                RemoveElementConnections(delElement, !inLoad, true);
            }        
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        internal void AddConnection(AFConnection newConnection)
        {
            if (newConnection == null)
                return;

            bool raiseEvents = InitEventItems();
            try
            {
                AutoCheckOut(null, false, (IsDirty == false), true, true);
                // A connection that was removed and is added back just cancels the removal.
                if (!RemoveConnectionByID(ref _removedConnections, newConnection.ID))
                {
                    dcConnection newRef = new dcConnection();
                    newRef.ID = newConnection.ID;
                    if (newConnection.Source != null)
                        newRef.SourceID = newConnection.Source.ID;
                    if (newConnection.SourcePort != null)
                        newRef.SourcePortID = newConnection.SourcePort.ID;
                    if (newConnection.Destination != null)
                        newRef.DestinationID = newConnection.Destination.ID;
                    if (newConnection.DestinationPort != null)
                        newRef.DestinationPortID = newConnection.DestinationPort.ID;

                    if (_addedConnections == null)
                    {
                        _addedConnections = new dcConnection[1];
                        _addedConnections[0] = newRef;
                    }
                    else
                    {
                        int lastIndex = _addedConnections.Length;
                        dcConnection[] tempList = new dcConnection[lastIndex + 1];

                        _addedConnections.CopyTo(tempList, 0);
                        _addedConnections = tempList;
                        _addedConnections[lastIndex] = newRef;
                    }
                }
            }        
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        internal void RemoveConnection(AFConnection delConnection)
        {
            if (delConnection == null)
                return;

            bool raiseEvents = InitEventItems();
            try
            {
                AutoCheckOut(null, false, (IsDirty == false), true, true);

                // Removing a connection that was added only cancels the addition.
                if (!RemoveConnectionByID(ref _addedConnections, delConnection.ID))
                {
                    dcConnection newRef = new dcConnection();
                    newRef.ID = delConnection.ID;

                    if (_removedConnections == null)
                    {
                        _removedConnections = new dcConnection[1];
                        _removedConnections[0] = newRef;
                    }
                    else
                    {
                        int lastIndex = _removedConnections.Length;
                        dcConnection[] tempList = new dcConnection[lastIndex + 1];

                        _removedConnections.CopyTo(tempList, 0);
                        _removedConnections = tempList;
                        _removedConnections[lastIndex] = newRef;
                    }
                }
            }        
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }
        #endregion

        #region ExportXXXX

        internal void ExportAddedElements(AFExportInfo exportInfo)
        {
            // this XML is only useful if the case was based on a template or model
            // otherwise it would have all of its parts
            if (_addedElements == null || _addedElements.Length == 0)
                return;

            List<AFBaseElement> exportList = new List<AFBaseElement>();
            foreach (dcElementReference eleRef in _addedElements)
            {
                // Elements no longer in the case are not exported.
                AFBaseElement elem = Elements[eleRef.ID];
                if (elem != null)
                {
                    exportList.Add(elem);                      
                }
            }
            // Sort elements to make sure that elements are exported in order
            exportList.Sort();

            foreach (AFBaseElement elem in exportList)
            {
                if (elem != null)
                {
                    // export start element and the name of the element
                    elem.ExportReference(exportInfo);
                }
            }
        }

        internal void ExportTransfers(AFExportInfo exportInfo)
        {
            if (_transfers != null && _transfers.Count > 0)
            {
                List<OSIsoft.AF.EventFrame.AFTransfer> exportList = new List<OSIsoft.AF.EventFrame.AFTransfer>();
                foreach (dcTransferReference transferRef in _transfers.Values)
                {
                    OSIsoft.AF.EventFrame.AFTransfer transfer = Elements[transferRef.ID] as OSIsoft.AF.EventFrame.AFTransfer;
                    if (transfer != null)
                    {
                        exportList.Add(transfer);
                    }
                }
                // Sort transfers to make sure that elements are exported in order
                exportList.Sort();

                foreach (OSIsoft.AF.EventFrame.AFTransfer transfer in exportList)
                {
                    if (transfer != null)
                    {
                        transfer.ExportReference(exportInfo);
                    }
                }
            }
        }

        internal void ExportRemovedElements(AFExportInfo exportInfo)
        {
            // this XML is only useful if the case was based on a template or model
            // otherwise it would have all of its parts
            if (_removedElements == null || _removedElements.Length == 0)
                return;

            AFTime queryDate = GetQueryDate(false);
            List<AFBaseElement> exportList = new List<AFBaseElement>();
            foreach (dcElementReference eleRef in _removedElements)
            {
                AFBaseElement elem = OSIsoft.AF.Asset.AFElement.FindElement(PISystem, eleRef.ID, queryDate);
                if (elem != null)
                {
                    exportList.Add(elem);
                }
            }
            // Sort elements to make sure that elements are exported in order
            exportList.Sort();

            foreach (AFBaseElement elem in exportList)
            {
                if (elem != null)
                {
                    // export start element and the name of the element
                    if (exportInfo.UniqueID)
                    {
                        exportInfo.ExportStartElement(XML_REMOVED_ELEMENT_REF);
                        exportInfo.WriteAttributeID(elem.ID);
                        exportInfo.ExportValue(elem.Name);
                        exportInfo.ExportEndElement();
                    }
                    else
                    {
                        exportInfo.ExportStringValue(XML_REMOVED_ELEMENT_REF, elem.Name);
                    }
                }
            }
        }

        internal void ExportAddedConnections(AFExportInfo exportInfo)
        {
            // this XML is only useful if the case was based on a template or model
            // otherwise it would have all of its parts
            if (_addedConnections == null || _addedConnections.Length == 0)
                return;

            List<AFConnection> exportList = new List<AFConnection>();
            foreach (dcConnection conn in _addedConnections)
            {
                AFConnection connection = Connections[conn.ID];
                // Looks in the model when the connection is not in the case; Model must be set
                // here.
                if (connection == null)
                    connection = Model.Connections[conn.ID];
                if (connection != null)
                {
                    exportList.Add(connection);
                }
            }
            // Sort connections to make sure that connections are exported in order
            exportList.Sort();

            foreach (AFConnection conn in exportList)
            {
                if (conn != null)
                {
                    conn.Export(exportInfo);
                }
            }
        }

        internal void ExportRemovedConnections(AFExportInfo exportInfo)
        {
            // this XML is only useful if the case was based on a template or model
            // otherwise it would have all of its parts
            if (_removedConnections == null || _removedConnections.Length == 0 || Model == null)
                return;

            List<AFConnection> exportList = new List<AFConnection>();
            foreach (dcConnection conn in _removedConnections)
            {
                AFConnection connection = Model.Connections[conn.ID];
                if (connection != null)
                {
                    exportList.Add(connection);
                }
            }
            // Sort connections to make sure that connections are exported in order
            exportList.Sort();

            foreach (AFConnection conn in exportList)
            {
                if (conn != null)
                {
                    if (conn.Source != null && conn.SourcePort != null && conn.Destination != null && conn.DestinationPort != null)
                    {
                        String sourceName = conn.Source.FullPathName(AFEncodeType.Name, Model, false, false);  //Format path without Case and Model.
                        String destName = conn.Destination.FullPathName(AFEncodeType.Name, Model, false, false); 
                        // Written in the form ImportXmlRemoveReference reads:
                        // "ID;source;port;destination;port".
                        String outputStr = String.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4}", conn.ID, sourceName, conn.SourcePort.Name, destName, conn.DestinationPort.Name);
                        exportInfo.ExportStringValue(XML_REMOVED_CONNECTION_REF, outputStr);
                    }
                    else
                    {
                        // Without full endpoint details only the ID is written; import then
                        // matches by ID alone.
                        exportInfo.ExportStringValue(XML_REMOVED_CONNECTION_REF, conn.ID.ToString());
                    }
                }
            }
        }
        #endregion

        #region Data

        #region RemoteUpdateData
        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            dcCase typedData;
            using (AFSerialProxy proxy = GetProxy())
            {
                typedData = proxy.GetCase(ID, GetMyName(), checkOut, out alreadyCheckedOut);
            }
            // A null response means the case is gone on the server, so it is marked deleted
            // locally.
            if (typedData != null)
            {
                return UpdateData(typedData, typedData.Header, raiseEvents, inLoad);
            }

            // Otherwise deleted
            if (AFETWTrace.IsCacheVerboseEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
            }
            IsDeleted = true;
            PISystem.Manager.Cases.RemoveObject(this);
            AddChangedEvent(AFChangeAction.Delete);
            return true;
        }
        #endregion

        #region RemoteAddReferencedObjects
        internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
        {
            base.RemoteAddReferencedObjects(changesList);
            changesList.AddReferenceIfNew(Analysis);
            changesList.AddReferenceIfNew(Target as AFObject);
            changesList.AddReferenceIfNew(PreviousCase);

            AFTime queryDate = AFVersion.GetQueryDate(this);
            if (_addedElements != null && _addedElements.Length != 0)
            {
                List<dcElementReference> tempList = new List<dcElementReference>();
                foreach (dcElementReference refData in _addedElements)
                {
                    bool removeFromChanges = false;
                    AFBaseElement elem = PISystem.Manager.Elements.FindObject(queryDate, refData.ID, true);
                    if (elem != null)
                    {
                        changesList.AddReferenceIfNew(elem);
                        if (elem.IsDeleted)
                        {
                            removeFromChanges = true;
                        }
                    }
                    if (!removeFromChanges)
                        tempList.Add(refData);
                }
                // Added elements that were deleted are dropped before saving.
                _addedElements = tempList.ToArray();
            }
            if (_transfers != null && _transfers.Count > 0)
            {
                List<Guid> garbage = new List<Guid>();
                foreach (dcTransferReference xferRef in _transfers.Values)
                {
                    OSIsoft.AF.EventFrame.AFTransfer xfer = PISystem.Manager.Transfers.FindObject(queryDate, xferRef.ID, true);
                    if (xfer != null)
                    {
                        changesList.AddReferenceIfNew(xfer);
                        if (xfer.IsDeleted)
                        {
                            garbage.Add(xferRef.ID);
                        }
                    }
                }

                // Deleted transfers are removed after the loop, since the dictionary cannot change
                // while enumerated.
                foreach (Guid id in garbage)
                {
                    // Clean up deleted items
                    _transfers.Remove(id);
                }
            }
        }
        #endregion

        #region RemoteCheckIn
        internal override void RemoteCheckIn()
        {
            // Temporary cases cannot be saved.
            if (IsTemporary)
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_CANNOT_CHECKIN_TEMPOBJECT, FriendlyName(true, false)));

            if (IsDeleted)
            {
                dcObjectIdentity deletedIdentity = new OSIsoft.AF.Service.dcObjectIdentity(this);
                RemoteCheckInCase(Database, null, new dcObjectIdentity[] { deletedIdentity });
            }
            else
            {
                // now make changes
                dcCase typedData = new dcCase();
                typedData.Header = new dcCaseHeader();
                GetChanges(typedData, typedData.Header);
                RemoteCheckInCase(Database, new dcCase[] { typedData }, null);
            }            
        }

        internal static void RemoteApplyChangesCase(AFDatabase database, dcCase[] changes, dcObjectIdentity[] deletedIdentities)
        {
            int[] sequenceNumbers;
            long[] version;
            DateTime modifyDate;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                sequenceNumbers = proxy.ApplyChangesCase(changes, deletedIdentities, out version, out modifyDate);
            }
            UpdateChangedObjects(database.PISystem, false, false, changes, deletedIdentities, sequenceNumbers, version, modifyDate);
        }

        internal static void RemoteCheckInCase(AFDatabase database, dcCase[] changes, dcObjectIdentity[] deletedIdentities)
        {
            bool alreadyCheckedIn;
            int[] sequenceNumbers;
            long[] version;
            DateTime modifyDate;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                sequenceNumbers = proxy.CheckInCase(changes, deletedIdentities, out alreadyCheckedIn, out version, out modifyDate);
            }
            UpdateChangedObjects(database.PISystem, true, alreadyCheckedIn, changes, deletedIdentities, sequenceNumbers, version, modifyDate);
        }
        #endregion

        #region CreateLoadItem
        internal static AFCase CreateLoadItem(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
        {
            // A reference collection without a case header is resolved with a normal lookup.
            if (!(header is dcCaseHeader) && collType.IsFlagSet(AFCollectionType.RefCollection))
            {
                // Otherwise, try to find item
                return FindCase(system, header.UniqueID, queryDate);
            }

            AFCase result = system.Manager.Cases.FindObject(queryDate, header.UniqueID, true);
            if (result != null)
            {
                // A cached case is updated from the header only if the header is newer.
                result.UpdateHeaderIfNewer(data, header);
                return result;
            }

            result = AFBaseElement.Create<AFCase>(system, database, parentCollection, data, header, queryDate, null, true, true);
            return result;
        }
        #endregion

        #region AFVersionable Impl

        internal override IdcBaseElement CreateDataObject()
        {
            return new dcCase();
        }

        internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
        {
            base.UpdateObjectAndChildren(action, newValue);
            if (_results != null)
                _results.UpdateObjectAndChildren(action, newValue);
        }
        #endregion

        #region GetChanges
        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            base.GetChanges(changes, header, parentCollection, idx);

            dcCaseHeader typedHeader = header as dcCaseHeader;
            // Requires Database to be set; a case that is not in a database would throw here.
            typedHeader.DatabaseID = Database.ID;

            typedHeader.CollectInputsTime = _collectInputsTime.UtcTime;
            typedHeader.CollectElementsTime = _collectElementsTime.UtcTime;
            typedHeader.CollectTransfersTime = _collectTransfersTime.UtcTime;
            typedHeader.RunTime = _runTime.UtcTime;
            typedHeader.PublishTime = _publishTime.UtcTime;
            typedHeader.IsPublished = _isPublished;
            SetTargetInHeader(typedHeader);

            typedHeader.PreviousCaseID = _previousCaseID;
            typedHeader.CountInputs = _countInputs;
            typedHeader.CountInputsBad = _countInputsBad; 
            typedHeader.CountOutputs = _countOutputs;
            typedHeader.CountOutputsBad = _countOutputsBad; 
            // A deleted case sends only its header.
            if (!IsDeleted)
            {
                _results.GetChanges(changes, header);
                _layers.GetChanges(changes, header);

                dcCase typedData = changes as dcCase;

                if (_transfers != null)
                {
                    typedData.Transfers = new dcTransferReference[_transfers.Count];
                    // Transfers are copied into a new array so the server data does not share the
                    // dictionary.
                    _transfers.Values.CopyTo(((dcCase)changes).Transfers, 0);
                }
                typedData.AddedElements = _addedElements;
                typedData.RemovedElements = _removedElements;
                typedData.AddedConnections = _addedConnections;
                typedData.RemovedConnections = _removedConnections;
                typedData.Layers = typedData.LayerList.ToArray();
                typedData.Results = typedData.ResultList.ToArray();
            }
        }
        #endregion

        #region UpdateHeaderImplementation
        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            bool rv = base.UpdateHeaderImplementation(data, header);

            dcCaseHeader typedHeader = header as dcCaseHeader;
            if (typedHeader != null)
            {
                // Avoid comparing against MaxValue, because older servers may actually send other Utc values.
                AFTime change = typedHeader.CollectInputsTime;
                // Compared within one second, so small server rounding does not count as a change.
                if (!_collectInputsTime.Equals(change, 1.0))
                {
                    AFObject.SetBool(ref rv);
                    _collectInputsTime = change;
                }
                change = typedHeader.CollectElementsTime;
                if (!_collectElementsTime.Equals(change, 1.0))
                {
                    AFObject.SetBool(ref rv);
                    _collectElementsTime = change;
                }
                change = typedHeader.CollectTransfersTime;
                if (!_collectTransfersTime.Equals(change, 1.0))
                {
                    AFObject.SetBool(ref rv);
                    _collectTransfersTime = change;
                }
                change = typedHeader.RunTime;
                if (!_runTime.Equals(change, 1.0)) 
                {
                    AFObject.SetBool(ref rv);
                    _runTime = change;
                }
                change = typedHeader.PublishTime;
                if (!_publishTime.Equals(change, 1.0))
                {
                    AFObject.SetBool(ref rv);
                    _publishTime = change;
                }
                if (_isPublished != typedHeader.IsPublished)
                {
                    AFObject.SetBool(ref rv);
                    _isPublished = typedHeader.IsPublished;
                }
                
                if (LoadTargetFromHeader(typedHeader))
                    AFObject.SetBool(ref rv);
                if (_previousCaseID != typedHeader.PreviousCaseID)
                {
                    AFObject.SetBool(ref rv);
                    _previousCaseID = typedHeader.PreviousCaseID;
                }
                if (_countInputs != typedHeader.CountInputs)
                {
                    AFObject.SetBool(ref rv);
                    _countInputs = typedHeader.CountInputs;
                }
                if (_countInputsBad != typedHeader.CountInputsBad)
                {
                    AFObject.SetBool(ref rv);
                    _countInputsBad = typedHeader.CountInputsBad;
                }
                if (_countOutputs != typedHeader.CountOutputs)
                {
                    AFObject.SetBool(ref rv);
                    _countOutputs = typedHeader.CountOutputs;
                }
                if (_countOutputsBad != typedHeader.CountOutputsBad)
                {
                    AFObject.SetBool(ref rv);
                    _countOutputsBad = typedHeader.CountOutputsBad;
                }
            }

            return rv;
        }
        #endregion

        #region UpdateData
        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool rv = false;
            // A reentrant update is skipped and returns false.
            if (AFTransactable.StartUpdateInProgress())
            {
                try 
	            {	        
                    dcCase typedData = data as dcCase;
                    // Referenced objects are loaded first so the base update can resolve them.
                    if (inLoad)
                        LoadReferencedObjects(typedData);

                    // Update the stuff shared with elements.
                    rv = base.UpdateData(data, header, raiseEvents, inLoad);

                    // Create event frame specific data.
                    // base.Update must always be called before we can touch
                    // event frame specific data to make sure data structures are setup
                    CreateSubCollections();

                    // Update Transfers
                    if (typedData.Transfers != null && typedData.Transfers.Length > 0)
                    {
                        // Outside load mode a changed transfer count marks the case changed; in
                        // load mode it does not.
                        if (!inLoad && (_transfers == null || _transfers.Count != typedData.Transfers.Length))
                            AFObject.SetBool(ref rv);

                        Dictionary<Guid, dcTransferReference> oldList = _transfers;

                        // Type of dictionary will always be Dictionary<Guid,dcTransferReference>
                        _transfers = new Dictionary<Guid,dcTransferReference>(typedData.Transfers.Length);
                        foreach (dcTransferReference iterXferRef in typedData.Transfers)
                        {
                            if (!rv && oldList != null && !oldList.ContainsKey(iterXferRef.ID))
                                AFObject.SetBool(ref rv);

                            _transfers[iterXferRef.ID] = iterXferRef;
                        }
                    }
                    else if (_transfers != null)
                    {
                        // Clear list from server side representation being null.
                        if (!inLoad)
                            AFObject.SetBool(ref rv);
                        
                        _transfers = null;
                    }

                    // Update Added Elements
                    if (!AFSupport.ArrayCompare<dcElementReference>(_addedElements, typedData.AddedElements))
                    {
                        if (!inLoad)
                            AFObject.SetBool(ref rv);
                        _addedElements = typedData.AddedElements;
                    }

                    // Update Removed Elements
                    if (!AFSupport.ArrayCompare<dcElementReference>(_removedElements, typedData.RemovedElements))
                    {
                        if (!inLoad)
                            AFObject.SetBool(ref rv);
                        _removedElements = typedData.RemovedElements;
                    }

                    // Update Added Connections
                    if (!AFSupport.ArrayCompare<dcConnection>(_addedConnections, typedData.AddedConnections))
                    {
                        if (!inLoad)
                            AFObject.SetBool(ref rv);
                        _addedConnections = typedData.AddedConnections;                    
                    }

                    // Update Removed Connections
                    if (!AFSupport.ArrayCompare<dcConnection>(_removedConnections, typedData.RemovedConnections))
                    {
                        if (!inLoad)
                            AFObject.SetBool(ref rv);
                        _removedConnections = typedData.RemovedConnections;                    
                    }

                    AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);

                    // Update Results
                    if (_results.Load(data, typedData.Results, mode))
                    {
                        AllAdjustmentsRefresh();
                        if (!inLoad)
                            AFObject.SetBool(ref rv);
                    }
                    else if (inLoad)
                    {
                        AllAdjustmentsRefresh();
                    }

                    // Update Layers
                    if (_layers.Load(data, typedData.Layers, mode))
                    {
                        AFObject.SetBool(ref rv);
                    }
                }
                finally 
	            {
                    AFTransactable.FinishUpdateInProgress();
	            }
            }

            return rv;
        }
        #endregion
   
        #region LoadReferencedObjects (Static)
        // This routine is used to prepare for collection loading so the children objects being loaded inline
        // with the collection are ready to be loaded via RemoteUpdateData
        // Input the PISystem, case IDs, queryDate of the collection
        // Output an Object List of all objects that were loaded or previously loaded.
        internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFTime queryDate, List<AFObject> objList = null, IList<AFCase> sortedList = null, bool refreshOnly = false)
        {
            // Check that there are Guids otherwise just return
            if (ids != null && ids.Count > 0)
            {
                int idsRemaining = ids.Count;
                // IDs are fetched in pages of at most the collection page size; the last page is
                // smaller.
                Guid[] curIDs = new Guid[Math.Min(idsRemaining, AFGlobalSettings.CollectionPageSize)];
                IEnumerator<Guid> idEnum = ids.GetEnumerator();
                int idxOfSortedList = 0;
                do
                {
                    // Loading is done in pages of cases
                    if (idsRemaining < curIDs.Length)
                        curIDs = new Guid[idsRemaining];
                    // Stops early if the enumerator runs out before the count says.
                    if (!AFSupport.GetNextIDChunck(idEnum, curIDs))
                        break;
                    idsRemaining -= curIDs.Length;
                    
                    dcCase[] typedData;
                    using (AFSerialProxy proxy = system.GetProxy())
                    {
                        typedData = proxy.GetCases(curIDs, false);
                    }
                    if (typedData != null && typedData.Length > 0)
                    {
                        if (!refreshOnly)
                        {
                            // When this load routine is called from a case in the analysis it will not have a list,
                            // It does not work on the AFCase.LoadCases code path.
                            bool sponsor = false;
                            // Only a list made here is sponsored, so a caller's list is not
                            // sponsored twice.
                            if (objList == null)
                            {
                                sponsor = true;
                                objList = new List<AFObject>();
                            }

                            // List of inserted referenced objects into case
                            AFElement.LoadReferencedTemplates(system, typedData, queryDate, objList);

                            // Referenced Analyses and to load
                            HashSet<Guid> analysesToLoad       = new HashSet<Guid>();
                            HashSet<Guid> modeledElementsToLoad = new HashSet<Guid>(); // Added to be less chatter on batch calls
                            HashSet<Guid> transfersToLoad      = new HashSet<Guid>();  // Added to be less chatter on batch calls
                            // Shared across all lookups so each referenced object is checked in
                            // the cache only once per page.
                            HashSet<Guid> referencedObjectIDs  = new HashSet<Guid>();  // Prevent multiple true database lookups
                            Guid lastAnalysisID = Guid.Empty;

                            // Go through and Load the Inputs and Outputs
                            foreach (dcCase typedCase in typedData)
                            {
                                // Skip null data objects (return errors)
                                if (typedCase == null || typedCase.Header == null || typedCase.Header.ID == Guid.Empty)
                                    continue;

                                dcCaseHeader typedHeader = typedCase.Header;

                                // If this is a different analysisID
                                if (typedHeader.AnalysisID != lastAnalysisID && typedHeader.AnalysisID != Guid.Empty)
                                {
                                    lastAnalysisID = typedHeader.AnalysisID;
                                    if (!referencedObjectIDs.Contains(lastAnalysisID))
                                    {
                                        // Get the analysis for the case
                                        AFAnalysis analysis = system.Manager.Analyses.FindObject(queryDate, lastAnalysisID, true);
                                        referencedObjectIDs.Add(lastAnalysisID);

                                        // Update or Schedule the load
                                        if (analysis == null || !analysis.IsLoaded)
                                        {
                                            analysesToLoad.Add(lastAnalysisID);
                                        }
                                        else if(!analysis.IsDeleted)
                                            objList.Add(analysis);

                                        // Look up the analysis for any inputs that are referenced
                                        if (analysis != null && !analysis.IsDeleted && analysis.TargetID != Guid.Empty)
                                        {
                                            if ((analysis.TargetType == AFIdentity.Element || analysis.TargetType == AFIdentity.Model) && !referencedObjectIDs.Contains(analysis.TargetID))
                                            {
                                                AFElement analysisElem = system.Manager.Elements.FindObject(queryDate, analysis.TargetID, true);
                                                referencedObjectIDs.Add(analysis.TargetID);
                                                if (analysisElem == null || !analysisElem.IsLoaded)
                                                {
                                                    modeledElementsToLoad.Add(analysis.TargetID);
                                                }
                                                else
                                                {
                                                    objList.Add(analysisElem);
                                                }
                                            }
                                        }
                                    }
                                }

                                if (typedCase.AddedElements != null)
                                {
                                    // Get the added elements
                                    foreach (var added in typedCase.AddedElements)
                                    {
                                        if (!referencedObjectIDs.Contains(added.ID))
                                        {
                                            // Update or add to the list of items to load
                                            AFElement addedElem = system.Manager.Elements.FindObject(queryDate, added.ID, true);
                                            referencedObjectIDs.Add(added.ID);
                                            if (addedElem == null || !addedElem.IsLoaded)
                                            {
                                                modeledElementsToLoad.Add(added.ID);
                                            }
                                            else if (!addedElem.IsDeleted)
                                                objList.Add(addedElem);
                                        }
                                    }
                                }

                                if (typedCase.Transfers != null)
                                {
                                    // Get the transfers
                                    foreach (var transfer in typedCase.Transfers)
                                    {
                                        if (!referencedObjectIDs.Contains(transfer.ID))
                                        {
                                            // Update or add to the list of collection items to load
                                            OSIsoft.AF.EventFrame.AFTransfer transferObj = system.Manager.Transfers.FindObject(queryDate, transfer.ID, true);
                                            referencedObjectIDs.Add(transfer.ID);
                                            if (transferObj == null || !transferObj.IsLoaded)
                                            {
                                                transfersToLoad.Add(transfer.ID);
                                            }
                                            else if (!transferObj.IsDeleted)
                                                objList.Add(transferObj);
                                        }
                                    }
                                }

                                if (typedCase.Results != null)
                                {
                                    Guid  lastElemID = Guid.Empty;
                                    // Get the related objects for the inputs
                                    foreach (dcResult result in typedCase.Results)
                                    {
                                        if (result.ElementID != lastElemID && !referencedObjectIDs.Contains(result.ElementID))
                                        {
                                            lastElemID = result.ElementID;

                                            AFBaseElement curObj = system.Manager.FindAFBaseElement(queryDate, result.ElementID);
                                            referencedObjectIDs.Add(result.ElementID);
                                            AFElement curElem = curObj as AFElement;

                                            if (curElem == null || !curElem.IsLoaded)
                                                modeledElementsToLoad.Add(result.ElementID);
                                            else if (!curObj.IsDeleted)
                                                objList.Add(curObj);
                                        }
                                    }
                                }                                
                            }

                            // Load the referenced analyses
                            if (analysesToLoad.Count > 0) 
                                AFAnalysis.LoadReferencedObjects(system, analysesToLoad, queryDate, objList, referencedObjectIDs, modeledElementsToLoad, null, false);

                            // Load all Transfers
                            if (transfersToLoad.Count > 0)
                                 OSIsoft.AF.EventFrame.AFTransfer.LoadReferencedObjects(system, transfersToLoad, queryDate, objList);
                            
                            // load in any modeled elements
                            if (modeledElementsToLoad.Count > 0)
                                AFElement.LoadReferencedObjects(system, modeledElementsToLoad, queryDate, objList);

                            // Bulk sponsor anything that was added
                            if (sponsor && objList.Count > 0)
                                AFCache.SponsorCreated(objList);
                        }

                        for(int i = 0; i < curIDs.Length; i++)
                        {
                            // The server may return fewer entries than requested; the rest count
                            // as not found.
                            if (i >= typedData.Length)
                            {   
                                // The rest not found
                                break;
                            }

                            // Sorted list, search in list for null to load in next
                            if (sortedList != null)
                            {
                                // Advance to the next null entry of the sorted list.
                                while (idxOfSortedList < sortedList.Count)
                                {
                                    if (sortedList[idxOfSortedList] == null)
                                        break;   
                                    idxOfSortedList++;
                                }
                            }

                            // An entry with no ID means the case was deleted on the server.
                            if ((typedData[i]?.Header?.ID ?? Guid.Empty) == Guid.Empty)
                            {   
                                // Deleted
                                AFCase curCase = system.Manager.Cases.FindObject(queryDate, curIDs[i], true);
                                if (curCase != null && !curCase.IsDeleted)
                                {
                                    // Delete
                                    if (AFETWTrace.IsCacheVerboseEnabled)
                                    {
                                        AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, curCase);
                                    }
                                    curCase.IsDeleted = true;
                                    system.Manager.Cases.RemoveObject(curCase);
                                    curCase.AddChangedEvent(AFChangeAction.Delete);

                                    // Remove from sorted list
                                    if (sortedList != null)
                                        sortedList.RemoveAt(idxOfSortedList);
                                }
                            }
                            else
                            {
                                AFCase curCase = system.Manager.Cases.FindObject(queryDate, typedData[i].Header.ID, true);
                                if (curCase != null)
                                {
                                    // update in place
                                    curCase.AFTransactable.Load(typedData[i]);
                                    if (refreshOnly)
                                        curCase.AfterRefresh(true);
                                }
                                else
                                {
                                    // Create the object
                                    curCase = AFBaseElement.Create<AFCase>(system, null, null, typedData[i], typedData[i].Header, queryDate, null, true, true);
                                    // Create returns null when the case was deleted during the
                                    // load.
                                    if (curCase == null)
                                    {   
                                        // Deleted while loading asyncronously
                                        if (AFETWTrace.IsCacheVerboseEnabled)
                                        {
                                            AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, curCase);
                                        }
                                        continue;
                                    }
                                }

                                // In either updated case if it is a named collection place it back into the list
                                if (sortedList != null)
                                    sortedList[idxOfSortedList++] = curCase;
                                else if (objList != null)
                                    objList.Add(curCase);
                            }
                        }
                    }
                } while (idsRemaining > 0);
            }
        }
        #endregion

        #region LoadReferencedObjects (Instance)
        /// <summary>
        /// Loads the analysis target, added elements, transfers and result elements in bulk, so
        /// updating the case does not fetch them one at a time.
        /// </summary>
        IList<AFObject> LoadReferencedObjects(dcCase typedData)
        {
            AFTime queryDate = GetQueryDate(true);

            if (PISystem == null)
                return null;

            AFAnalysis ana = PISystem.Manager.Analyses.FindObject(queryDate, typedData.Header.AnalysisID, true);
            AFElement elem = (ana != null) ? (ana.Target as AFElement) : null;
            _targetElements = null;
            if (elem != null)
            {
                elem.Load(false);
                AFModel model = elem as AFModel;
                if (model != null)
                {
                    _targetElements = model.Elements;
                }
            }

            List<AFObject> result = new List<AFObject>();

            // Load added elements.
            if (typedData.AddedElements != null)
            {
                HashSet<Guid> elemsToLoad = new HashSet<Guid>();
                foreach (dcElementReference eleRef in typedData.AddedElements)
                {
                    AFElement addedElem = PISystem.Manager.Elements.FindObject(queryDate, eleRef.ID, true);
                    if (addedElem == null || !addedElem.IsLoaded)
                    {
                        elemsToLoad.Add(eleRef.ID);
                    }
                    else
                    {
                        result.Add(addedElem);
                    }
                }

                if (elemsToLoad.Count > 0)
                {
                    AFElement.LoadReferencedObjects(PISystem, elemsToLoad, queryDate, result, null);
                }
            }

            if (typedData.Transfers != null)
            {
                HashSet<Guid> xferToLoad = new HashSet<Guid>();
                foreach (dcTransferReference xferRef in typedData.Transfers)
                {
                    OSIsoft.AF.EventFrame.AFTransfer xfer = PISystem.Manager.Transfers.FindObject(queryDate, xferRef.ID, true);
                    if (xfer == null || !xfer.IsLoaded)
                    {
                        xferToLoad.Add(xferRef.ID);
                    }
                    else
                    {
                        result.Add(xfer);
                    }
                }

                if (xferToLoad.Count > 0)
                {
                    OSIsoft.AF.EventFrame.AFTransfer.LoadReferencedObjects(PISystem, xferToLoad, queryDate, result);
                }
            }

            // Load the elements of the results.
            Dictionary<Guid, Object> objCache = new Dictionary<Guid, Object>();
            if (typedData.Results != null)
            {
                HashSet<Guid> elemsToLoad = new HashSet<Guid>();
                Guid lastElemID = Guid.Empty;
                foreach (dcResult res in typedData.Results)
                {
                    // Results grouped by element are checked once per run; the cache prevents
                    // lookups across runs.
                    if (res.ElementID != lastElemID)
                    {
                        lastElemID = res.ElementID;
                        if (!objCache.ContainsKey(res.ElementID))
                        {
                            AFBaseElement baseElem = PISystem.Manager.FindAFBaseElement(queryDate, res.ElementID);
                            objCache[res.ElementID] = baseElem;
                            AFElement curElem = baseElem as AFElement;
                            if (curElem == null || !curElem.IsLoaded)
                                elemsToLoad.Add(res.ElementID);
                            else
                                result.Add(baseElem);
                        }
                    }
                }

                if (elemsToLoad.Count > 0)
                {
                    AFElement.LoadReferencedObjects(PISystem, elemsToLoad, queryDate, result);
                }
            }

            // Sponsor the loaded objects in the cache.
            if (result.Count > 0)
                AFCache.SponsorCreated(result);
            return result;
        }
        #endregion

        #endregion

        #endregion

        #endregion
    }
    #endregion
}
