namespace OSIsoft.AN.UI
{
    using OSIsoft.AF;
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Time;
    using OSIsoft.AN.Library;
    using OSIsoft.AN.Management;
    using OSIsoft.AN.WCF;
    using OSIsoft.AN.Constants;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using OSIsoft.AN.Service;

    /// <summary>
    /// The object class that is viewable by the user.
    /// </summary>
    internal class ANAnalysisViewable : ANAnalysisBase<AFAnalysis>
    {
        /// <summary>
        /// The runtime information of the analysis.
        /// </summary>
        private IANAnalysisRuntimeInformation _runtimeInformation;

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="database"> An instance of the ANDatabase class.</param>
        /// <param name="analysis"> An instance of the AFAnalysis class.</param>
        public ANAnalysisViewable(ANDatabase database, AFAnalysis analysis)
            : base(database, analysis)
        {
        }

        #endregion

        #region Runtime Information Set Flag

        /// <summary>
        /// Gets a value indicating whether analysis's runtime information been set.
        /// </summary>
        public bool IsRuntimeInformationSet
        {
            get
            {
                if (this._runtimeInformation == null)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        #region Implement the Abstract Properties

        /// <summary>
        /// Gets or sets the description of associated Analysis object.
        /// </summary>
        public override string Description
        {
            get
            {
                return this.AFObject.Description;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the status of associated Analysis object.
        /// </summary>
        public override AFStatus Status
        {
            get
            {
                return this.AFObject.Status;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets the ANAnalysisRuntimeInformation object.
        /// </summary>
        public override IANAnalysisRuntimeInformation RuntimeInformation
        {
            // Created on first access and kept; IsRuntimeInformationSet and IsSuspended rely on
            // this, reporting false until something has read this property.
            get
            {
                if (this._runtimeInformation == null)
                {
                    this._runtimeInformation = new ANAnalysisRuntimeInformation(this);
                }

                return this._runtimeInformation;
            }
        }

        /// <summary>
        /// Gets or sets the suspended state of associated Analysis object.
        /// </summary>
        public override bool IsSuspended
        {
            get
            {
                // Reading suspension never creates runtime information, so an analysis not yet
                // queried reports not suspended.
                return this.IsRuntimeInformationSet && this._runtimeInformation.IsSuspended;
            }

            set
            {
                // Setting suspension before the runtime information exists is silently dropped.
                if (this.IsRuntimeInformationSet)
                {
                    this._runtimeInformation.SetSuspended(value);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether Status is supported.
        /// </summary>
        public override bool SupportsStatus
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the analysis template from which the associated Analysis object is created.
        /// </summary>
        public override IANAnalysisViewable Template
        {
            get
            {
                if (this.IsFromTemplate)
                {
                    return this.Database.GetAnalysisTemplate(this.AFObject.Template);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Analysis is rooted to a template.
        /// </summary>
        public override bool IsFromTemplate
        {
            get
            {
                return this.AFObject.Template != null;
            }
        }

        public bool IsAutoRecalculationEnabled => ANExtendedPropertiesHelper.GetAutoRecalculationSetting(this.AFObject);
        #endregion

        #region Implementation of Helper methods

        /// <summary>
        /// Gets the OutputTime property of associated Analysis.
        /// </summary>
        protected override string OutputTimeOverrideImpl
        {
            get
            {
                return this.AFObject.OutputTime;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets the underlying AFAnalysisRule object of associated Analysis object.
        /// May return null if no AFAnalysisRule object exist.
        /// </summary>
        protected override AFAnalysisRule RawAnalysisRule
        {
            get
            {
                // A deleted analysis yields null here instead of reading its rule.
                if (this.AFObject.IsDeleted)
                {
                    return null;
                }

                return this.AFObject.AnalysisRule;
            }
        }

        /// <summary>
        /// Gets or sets the underlying AFPlugIn object that is the definition of the Analysis
        /// object's AFAnalysisRule object.
        /// </summary>
        protected override AFPlugIn RawAnalysisRulePlugIn
        {
            get
            {
                return this.AFObject.AnalysisRulePlugIn;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the underlying AFTimeRule object of Analysis object.
        /// </summary>
        protected override AFTimeRule RawTimeRule
        {
            get
            {
                if (this.AFObject.IsDeleted)
                {
                    return null;
                }

                return this.AFObject.TimeRule;
            }
        }

        /// <summary>
        /// Gets or sets the underlying AFPlugIn object of the AFTimeRule object of Analysis object.
        /// </summary>
        protected override AFPlugIn RawTimeRulePlugIn
        {
            get
            {
                return this.AFObject.TimeRulePlugIn;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets or sets the underlying AFObject that is the raw representation of the target for Analysis object.
        /// </summary>
        protected override AFObject RawTargetAsAFObject
        {
            get
            {
                return this.AFObject.Target as AFElement;
            }

            set
            {
                throw new NotSupportedException();
            }
        }
        #endregion

        #region Public Implementations

        /// <summary>
        /// Sets AppliedStatus as enum AppliedStatus on the analyses.
        /// </summary>
        /// <param name="analyses">The Analysis objects to enable or disable.</param>
        /// <param name="statusToSet">The statusToSet of the Analysis.</param>
        /// <param name="progress">Used to report async operation progress.</param>
        /// <param name="reportTemplate">A report template instance with no details. The details will be filled based on the async sets being done.</param>     
        public static Task<ICollection<AFAnalysis>> SetStatusInBackground(IList<AFAnalysis> analyses, AFStatus statusToSet, ANProgressReportTemplate reportTemplate, IProgress<ANProgressReport> progress)
        {
            return SetStatusInBackground(analyses, statusToSet, reportTemplate, progress, 1000);
        }

        /// <summary>
        /// Sets SetAutoRecalcStatusInBackground as enum AppliedStatus on the analyses.
        /// </summary>
        /// <param name="analyses">The Analysis objects to enable or disable.</param>
        /// <param name="statusToSet">The statusToSet of the Analysis.</param>
        /// <param name="reportTemplate">A report template instance with no details. The details will be filled based on the async sets being done.</param>     
        public static Task<ICollection<AFAnalysis>> SetAutoRecalcStatusInBackground(IList<AFAnalysis> analyses, bool statusToSet, ANProgressReportTemplate reportTemplate, ANOperationStatusesViewModel progress)
        {
            return SetAutoRecalcStatusInBackground(analyses, statusToSet, reportTemplate, progress, 1000);
        }

        /// <summary>
        /// Update the EffectiveStatus and AppliedStatus for the given ANAnalysisViewable objects.
        /// </summary>
        /// <param name="viewableAnalyses">The ANAnalysisViewable objects to update the AppliedStatus for.</param>
        /// <param name="invalidateServiceStatus">Whether or not to invalidate the AppliedStatus in service.</param>
        /// <param name="updatedAnalyses">A collection of underlying AFAnalysis object changed on the server side related to this change.  Only update objects in this collection.</param>
        public static void UpdateStatusinBulk(IEnumerable<ANAnalysisViewable> viewableAnalyses, bool invalidateServiceStatus, ICollection<AFAnalysis> updatedAnalyses = null)
        {
            var current = SynchronizationContext.Current;

            if (current != null)
            {
                // The refresh is posted to the UI context so property changes are raised on the
                // thread that owns the bound views, even when the caller runs on a worker thread.
                current.SafePost(() => UpdateStatus(viewableAnalyses, invalidateServiceStatus, updatedAnalyses));
            }
            else
            {
                // if there is no UI just update it, this should only happen in test.
                UpdateStatus(viewableAnalyses, invalidateServiceStatus, updatedAnalyses);
            }
        }

        public static void UpdateAutoRecalcStatusinBulk(IEnumerable<ANAnalysisViewable> viewableAnalyses, ICollection<AFAnalysis> updatedAnalyses = null)
        {
            var current = SynchronizationContext.Current;

            if (current != null)
            {
                current.SafePost(() => UpdateAutoRecalcStatus(viewableAnalyses, updatedAnalyses));
            }
            else
            {
                // if there is no UI just update it, this should only happen in test.
                UpdateAutoRecalcStatus(viewableAnalyses, updatedAnalyses);
            }
        }

        /// <summary>
        /// Gets concatenated string representation of the error running the Analysis .
        /// </summary>
        /// <param name="errorInfos"> Collection of analysis error information.</param>
        /// <returns> A string of all the errors.</returns>
        public override string GetErrorString(IEnumerable<ANAnalysisErrorInfo> errorInfos)
        {
            return CalculationErrorSupport.ANAnalysisErrorInfoCollectionString(errorInfos.ToList(), System.Globalization.CultureInfo.CurrentUICulture, this.AFObject);
        }
        #endregion

        #region internal implementations
        /// <summary>
        /// Sets AppliedStatus as enum AppliedStatus on the analyses.
        /// </summary>
        /// <param name="analyses">The Analysis objects to enable or disable.</param>
        /// <param name="statusToSet">The statusToSet of the Analysis.</param>
        /// <param name="progress">Used to report async operation progress.</param>
        /// <param name="reportTemplate">A report template instance with no details. The details will be filled based on the async sets being done.</param>        
        /// <param name="chunkSize">The chunk size.</param>
        internal static Task<ICollection<AFAnalysis>> SetStatusInBackground(IList<AFAnalysis> analyses, AFStatus statusToSet, ANProgressReportTemplate reportTemplate, IProgress<ANProgressReport> progress, int chunkSize)
        {
            return Task.Run<ICollection<AFAnalysis>>(
            () =>
            {
                int remained;
                // The chunk count is rounded up so a partial last chunk counts as a step; 2500
                // analyses with a chunk size of 1000 give 2 and a remainder of 500, so total
                // becomes 3.
                double total = Math.DivRem(analyses.Count, chunkSize, out remained);
                if (remained > 0)
                {
                    ++total;
                }

                int current = 0;
                // A zero report is sent before any chunk runs so the operation appears at once,
                // even when the first chunk takes a while.
                progress.Report(new ANProgressReport(reportTemplate, 0, true));

                var updatedAnayses = new HashSet<AFAnalysis>();
                foreach (var toEnable in analyses.ChunkBy(chunkSize))
                {
                    AFKeyedResults<AFAnalysis, bool> results = ANAnalysisStatusHelper.SetStatus(toEnable, statusToSet);
                    
                    // Dividing by a double keeps the fraction, so with 3 chunks the reports are
                    // about 33.3, 66.7 and 100 rather than integer-truncated values.
                    var percent = ++current * 100 / total;
                    progress.Report(new ANProgressReport(reportTemplate, percent, true));
                    // Only analyses keyed in the results are collected, so the count in the final
                    // message and the returned set cover what the server reported, not everything
                    // requested.
                    if (results.Results != null)
                    {
                        foreach (var updatedAnaysis in results.Results.Keys)
                        {
                            updatedAnayses.Add(updatedAnaysis);
                        }
                    }
                }

                // done
                var report = new ANProgressReportTemplate(
                    statusToSet == AFStatus.Enabled
                        ? string.Format(CultureInfo.CurrentCulture, LocalizedResources.P_QueuedForEnabling, updatedAnayses.Count, LocalizedResources.AnalysesLowerCase)
                        : string.Format(CultureInfo.CurrentCulture, LocalizedResources.P_QueuedForDisabling, updatedAnayses.Count, LocalizedResources.AnalysesLowerCase),
                    reportTemplate.OperationID,
                    reportTemplate.OperationSubmitTime,
                    reportTemplate.RequestedBy);
                // The final report reuses the operation ID, submit time and requester of the
                // template, so it replaces the running entry for the same operation instead of
                // adding a new one.
                progress.Report(new ANProgressReport(report, 100, true));

                return updatedAnayses;
            });
        }

        /// <summary>
        /// Sets SetAutoRecalcStatusInBackground as enum AppliedStatus on the analyses.
        /// </summary>
        /// <param name="analyses">The Analysis objects to enable or disable.</param>
        /// <param name="statusToSet">The statusToSet of the Analysis.</param>
        /// <param name="reportTemplate">A report template instance with no details. The details will be filled based on the async sets being done.</param>
        /// <param name="operations">Progress Message Collection.</param>
        /// <param name="chunkSize">The chunk size.</param>
        internal static Task<ICollection<AFAnalysis>> SetAutoRecalcStatusInBackground(IList<AFAnalysis> analyses, bool statusToSet, ANProgressReportTemplate reportTemplate, ANOperationStatusesViewModel operations, int chunkSize)
        {
            // An empty or null list returns a null task rather than a completed one, so callers
            // awaiting the result must check for null first.
            if (analyses == null || analyses?.Count == 0) { return null; }

            // Save the instance of PISystem
            var db = analyses.FirstOrDefault().PISystem;

            // This list is filled inside the background task and read only after the loop, so it
            // holds each object that this operation checked out and must check in.
            var itemsToCheckIn = new List<IAFTransactable>();
            var totalItemsToSetAutoRecalcStatus = analyses.Count;

            return System.Threading.Tasks.Task.Run<ICollection<AFAnalysis>>(() =>
            {
                int remained;
                double total = Math.DivRem(totalItemsToSetAutoRecalcStatus, chunkSize, out remained);
                if (remained > 0)
                {
                    ++total;
                }

                int current = 0;
                operations.Update(new ANProgressReport(reportTemplate, 0, true));

                var updatedAnalysisTemplates = new HashSet<AFAnalysisTemplate>();
                var updatedAnalyses = new HashSet<AFAnalysis>();

                foreach (var analysesChunk in analyses.ChunkBy(chunkSize))
                {
                    // Update AutoRecalc status bit
                    foreach (var analysis in analysesChunk)
                    {
                        IAFTransactable transactableObject;
                        // check if backing template exists and add it to our set.
                        if (analysis.Template != null)
                        {
                            var template = analysis.Template;
                            // Analyses sharing a template are handled once per template; the first
                            // analysis seen for a template decides whether the template is
                            // changed, and the later ones are skipped.
                            if (!updatedAnalysisTemplates.Add(template))
                            {
                                continue; //this template was already processed
                            }

                            // skip if this template is not eligible for auto recalculation
                            if (!IsAutoRecalculationEligible(template)) { continue; }

                            // For a templated analysis the template is what gets checked out and
                            // checked in, since the setting on it covers every analysis built from
                            // it.
                            transactableObject = template;
                        }
                        else
                        {
                            if (!IsAutoRecalculationEligible(analysis)) { continue; }

                            transactableObject = analysis;
                        }
                        // process the analysis either way.
                        bool isCheckedOut = transactableObject.CheckOutInfo != null;

                        // The comparison reads the setting from the analysis, not the template, so
                        // an analysis whose value already matches leaves its template untouched.
                        if (ANExtendedPropertiesHelper.GetAutoRecalculationSetting(analysis) != statusToSet)
                        {
                            // Objects that were already checked out before this call are not
                            // added, so an existing checkout is never checked in by this
                            // operation.
                            if (!isCheckedOut)
                            {
                                // Object is not checked out yet, so it has to be checked in afterwards
                                itemsToCheckIn.Add(transactableObject);
                            }

                            // When someone else holds the checkout the setting is not written, yet
                            // the analysis is still added to the updated set below and the UI is
                            // refreshed for it.
                            if (!isCheckedOut || transactableObject.CheckOutInfo.IsCheckedOutToMe)
                            {
                                // Update AFBindAutoRecalc in AFVariant
                                ANExtendedPropertiesHelper.SetAutoRecalculationSetting(analysis, statusToSet);                            
                            }
                        }                     
                    }

                    // calculate and update the process
                    var percent = ++current * 100 / total;
                    operations.Update(new ANProgressReport(reportTemplate, percent, true));
                    // Every analysis in the chunk is reported as updated, including skipped or
                    // ineligible ones, so the UI refresh covers the whole selection.
                    if (analysesChunk.Count > 0)
                    {
                        foreach (var updatedAnaysis in analysesChunk)
                        {
                            updatedAnalyses.Add(updatedAnaysis);
                        }
                    }
                }

                // Update all the AFAnalyses/Templates on PISystem
                if (itemsToCheckIn.Count > 0)
                {
                    // Check-in happens once after all chunks, so a failure here leaves every
                    // change of this call checked out and the task faults before the final report
                    // is sent.
                    db.CheckIn(itemsToCheckIn);
                }

                // done
                var report = new ANProgressReportTemplate(
                    statusToSet
                        ? string.Format(CultureInfo.CurrentCulture, LocalizedResources.P_QueuedForEnablingAutoRecalculation, LocalizedResources.AnalysesLowerCase)
                        : string.Format(CultureInfo.CurrentCulture, LocalizedResources.P_QueuedForDisablingAutoRecalculation, LocalizedResources.AnalysesLowerCase),
                    reportTemplate.OperationID,
                    reportTemplate.OperationSubmitTime,
                    reportTemplate.RequestedBy);
                operations.Update(new ANProgressReport(report, 100, true));
                return updatedAnalyses;
            });
        }
        #endregion

        #region ABSTRACT IMPLEMENTATION
        /// <summary>
        /// Gets the ANTarget object for this class.
        /// </summary>
        /// <returns>IANTargetViewModel</returns>
        protected override IANTargetViewModel GetTarget()
        {
            // Only element targets get a view model; any other target kind yields null.
            return this.AFObject.Target is AFElement ? new ANElementTargetViewModel(this.AFObject.Target as AFElement) : null;
        }

        /// <summary>
        /// Gets or sets ANAnalysisVerifier of the Analysis.
        /// </summary>
        /// <returns>IANAnalysisVerifier</returns>
        protected override ANAnalysisVerifier GetAnalysisVerifier()
        {
            return ANAnalysisVerifier.Create(this.AFObject);
        }

        /// <summary>
        /// On Analysis Configuration Changed.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnAnalysisConfigurationChanged(AFChangedEventArgs e)
        {
        }

        /// <summary>
        /// Event frame analyses never qualify. SQC analyses qualify unless their rule exposes a
        /// boolean HasEventFrameOutput property that is true; the property is found by reflection,
        /// so a rule type without it counts as eligible.
        /// </summary>
        private static bool IsAutoRecalculationEligible(AFObject analysisOrTemplate)
        {
            AFAnalysisRule rule;
            AFPlugIn plugIn;

            if (analysisOrTemplate is AFAnalysisTemplate template)
            {
                plugIn = template.AnalysisRulePlugIn;
                rule = template.AnalysisRule;
            }
            else
            {
                // Any object that is not a template is assumed to be an analysis; another type
                // would make this cast yield null and the next line throw.
                var analysis = analysisOrTemplate as AFAnalysis;
                plugIn = analysis.AnalysisRulePlugIn;
                rule = analysis.AnalysisRule;
            }

            // A missing rule or plug-in, as on a partly configured object, makes the object
            // ineligible rather than throwing.
            if (rule == null || plugIn == null)
            {
                return false;
            }

            if (plugIn.ID == AnalysisRuleIDs.EventFrame)
            {
                return false;
            }
            else if (plugIn.ID == AnalysisRuleIDs.AnalysisSQC)
            {
                PropertyInfo propertyInfo = rule.GetType().GetProperty("HasEventFrameOutput", typeof(bool));
                if (propertyInfo != null && propertyInfo.GetValue(rule) is bool isEventTriggered && isEventTriggered == true) { return false; }
            }

            return true;
        }

        private static void UpdateAutoRecalcStatus(IEnumerable<ANAnalysisViewable> viewableAnalyses, ICollection<AFAnalysis> updatedAnalyses)
        {
            // A null collection means refresh everything; an empty collection means refresh
            // nothing.
            var checkIfObjectIsUpdated = updatedAnalyses != null;

            foreach (var viewableAnalysis in viewableAnalyses)
            {
                if (!checkIfObjectIsUpdated || updatedAnalyses.Contains(viewableAnalysis.AFObject))
                {
                    viewableAnalysis.UpdateAutoRecalcStatus();
                }
            }
        }

        private static void UpdateStatus(IEnumerable<ANAnalysisViewable> viewableAnalyses, bool invalidateServiceStatus, ICollection<AFAnalysis> updatedAnalyses)
        {
            var checkIfObjectIsUpdated = updatedAnalyses != null;

            foreach (var viewableAnalysis in viewableAnalyses)
            {
                if (!checkIfObjectIsUpdated || updatedAnalyses.Contains(viewableAnalysis.AFObject))
                {
                    viewableAnalysis.UpdateStatus(invalidateServiceStatus);
                }
            }
        }

        /// <summary>
        /// Update the underlying ANAnalysisRuntimeInformation with information from the view-able Analysis data properties.
        /// </summary>
        /// <param name="invalidateServiceStatus">Whether or not to invalidate the AppliedStatus in service.</param>
        private void UpdateStatus(bool invalidateServiceStatus)
        {
            // Analyses whose runtime information was never created are skipped, so this refresh
            // never creates it as a side effect through the lazy getter.
            if (!this.IsRuntimeInformationSet)
            {
                return;
            }
            if (invalidateServiceStatus)
            {
                this.RuntimeInformation.InvalidateAnalysisStatusInService();
            }

            this.RuntimeInformation.UpdateAnalysisState();
        }

        private void UpdateAutoRecalcStatus()
        {
            // Only a change notification is raised; the value itself is reread from the extended
            // properties of the analysis when the binding asks for it.
            this.OnPropertyChanged(nameof(IsAutoRecalculationEnabled));
        }

        #endregion
    }
}
