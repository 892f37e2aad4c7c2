namespace OSIsoft.AN
{
    /// <summary>
    /// Specify the type of error that can occur during analysis processing.
    /// </summary>
    public enum CalculationError
    {
        /// <summary>
        ///     Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        ///     Configuration cannot be null
        /// </summary>
        AnalysisConfigurationCannotBeNull = 1,

        /// <summary>
        /// Either you are running an analysis that is not fully configured, or you are running an analysis for which the analysis engine could not fully resolve its configuration.   Please review the analysis configuration.
        /// </summary>
        AnalysisRuleNotConfigured = 2,

        /// <summary>
        /// Bad configuration.  A circular dependency chain is defined.
        /// </summary>
        CircularReference = 3,

        /// <summary>
        ///     No analysis rule
        /// </summary>
        NoAnalysisRule = 4,

        /// <summary>
        ///     No output defined
        /// </summary>
        NoOutputDefined = 5,

        /// <summary>
        ///     No valid time rule
        /// </summary>
        NoTimeRule = 6,

        /// <summary>
        ///     No trigger inputs
        /// </summary>
        NoTriggerInputs = 7,

        /// <summary>
        /// There was a problem calling the user method which could be defined in a parsed analysis rule or a user time rule.
        /// </summary>
        TargetInvocationException = 8,

        /// <summary>
        /// A required method is missing.
        /// </summary>
        TriggeringInputsMethodNotSupported = 9,

        /// <summary>
        /// The user method called an AFMethod that is not valid in the current context.
        /// </summary>
        InvalidOperationException = 10,

        /// <summary>
        /// The analysis engine could not retrieve an analysis object from PI AF.
        /// Please make sure the analysis exists and the and that the analysis service user has read permissions on that analysis.
        /// </summary>
        FailedToFindAnalysis = 11,

        /// <summary>
        /// The analysis has one or more inputs or outputs that are not allowed for the given analysis type (or modality).
        /// </summary>
        CalculationIncompatible = 12,

        /// <summary>
        /// The analysis uses an event frame dependency in its configuration.  Auto backfilling is not currently enabled for analysis with event frame dependencies.   Backfilling needs to be invoked manually for those analyses.
        /// </summary>
        AutoBackfillingNotSupportForEventFrames = 13,

        /// <summary>
        /// Either the back-filling start time is set to a later date than the end time or one of the times is outside the allowable time range.
        /// </summary>
        InvalidBackfillTimerange = 14,

        /// <summary>
        /// That AutoBackFillRange was exceeded for the given analysis.  Automated back-filling for the given analysis is being disabled.
        /// </summary>
        AutoBackfillIntervalExceeded = 15,

        /// <summary>
        /// There are existing archive values that are preventing the analysis service from backfilling the analysis.   Per the Calculation Backfilling setting in the analysis service configuration, backfilling for this analysis will be disabled until a user intervenes.
        /// </summary>
        ExistingArchiveData = 16,

        /// <summary>
        /// User aborted backfilling.   Per the Calculation Backfilling setting in the analysis service configuration, backfilling for this analysis will be disabled until a user intervenes.
        /// </summary>
        AbandonBackfilling = 17,

        /// <summary>
        /// The calculation for the the given analysis and time range is already queued for backfilling.
        /// </summary>
        AnalysisAlreadyQueued = 18,

        /// <summary>
        /// The analysis is already being recalculated.   Please check the queued computations page in PI System Explorer or in the Analysis Manager.
        /// </summary>
        AnalysisBeingRecalculated = 19,

        /// <summary>
        /// Something went wrong with the backfilling. Please look at the log file for details
        /// </summary>
        RecalculationError = 20,

        /// <summary>
        /// Something went wrong while prefetching some data needed for the backfilling.
        /// Please look at the log file for details.
        /// </summary>
        FailedToInitializeRuntimeState = 21,

        /// <summary>
        /// The calculation has been rejected due to circular or inconsistent references.
        /// One or more outputs are used more than once in the configuration.
        /// Please review the analysis configuration.
        /// </summary>
        OutputsUsedMoreThanOnceOnThisAnalysis = 22,

        /// <summary>
        /// The calculation has been rejected due to circular or inconsistent references.
        /// One or more outputs are used in differents analyses across the system.
        /// Please review your analysis configurations.
        /// </summary>
        OutputsUsedMoreThanOnceOnOtherAnalyses = 23,

        /// <summary>
        /// One or more analysis outputs do not belong to the analysis target.
        /// </summary>
        OutputNotFromAnalysisTarget = 24,

        /// <summary>
        /// The calculation has been can not be backfilled because one of the outputs is formula data reference and does not support backfilling.  You can specify
        /// that an AnalysisService should not attempt to backfill an analysis by setting its "BackfillingMode" attribute to "DisableBackfilling".
        /// </summary>
        BackfillingNotSupportedForOutputWithNoDataReference = 25,

        /// <summary>
        /// The Analysis service cannot recognize the analysis time rule specified. This could indicate that an expected PI Data Archive may be missing.
        /// </summary>
        UnrecognizedTimeRule = 26,

        /// <summary>
        /// Failed to signup for events on one or more of the analysis inputs.
        /// Analysis calculations will not automatically trigger for the failed inputs.
        /// Use the Refresh command in the Analysis Manager to request renewal of the analysis inputs upon error that can be resolved (e.g. lack of permissions).
        /// For versions of AF SDK 2016 Update 1 or later both errors and warnings may be reported this way.
        /// </summary>
        FailedToSignupInputsError,

        /// <summary>
        /// Failed to signup for events on one or more of the analysis inputs.
        /// Analysis calculations will not automatically trigger for the failed inputs.
        /// Use the Refresh command in the Analysis Manager to request renewal of the analysis inputs upon error that can be resolved (e.g. lack of permissions).
        /// For versions of AF SDK 2016 Update 1 or later both errors and warnings may be reported this way.
        /// </summary>
        FailedToSignupInputsWarning,

        /// <summary>
        /// Analysis was not enabled for backfilling (Event queue size was zero).
        /// </summary>
        CalculationNotEnabledForBackfilling,

        /// <summary>
        /// The Recalculation request validation failed.  Please contact the admin.
        /// </summary>
        FailedToValidateRecalculationRequest,

        /// <summary>
        /// Failed to load a custom time rule.
        /// </summary>
        FailedToLoadTimeRulePlugIn,

        /// <summary>
        /// The analyses recalculation with current mode is not supported.
        /// </summary>
        RecalculationModeNotSupported,

        /// <summary>
        /// The recalculation service failed to retrieve data for a non analysis attribute.  For example, this can happen when a system table schema for event frames is not valid.
        /// </summary>
        FailedToRetrieveDataForAttribute,

        /// <summary>
        /// The recalculate service failed.
        /// </summary>
        BackfillingError,

        /// <summary>
        /// The output time configuration specified for the analysis is not valid.
        /// </summary>
        InvalidOutputTimeConfiguration,

        /// <summary>
        /// The output time override cannot be used with IO.
        /// </summary>
        CannotOverrideOutputTimeForIOCalculations,

        /// <summary>
        /// Cannot calculate differences between start and end time for event frame analysis.
        /// </summary>
        EqualStartTimeEndTimeForEventFrameAnalysis,

        /// <summary>
        /// The time ranges for the inputs and outputs for this analysis are incompatible.
        /// </summary>
        AnalysisIncompatibleOutputs,

        /// <summary>
        /// The output time configuration specified for analysis cannot be recalculated.
        /// </summary>
        NotSupportedWhenOutputTimeOverrideIsExecutionTime,

        /// <summary>
        /// Analysis recalculation/backfilling is not supported for analyses with only on-demand outputs.
        /// </summary>
        BackfillingNotSupportedForAnalysisWithOnlyOnDemandOutputs,

        /// <summary>
        /// The requested time range is not supported for analyses with periodic calculation mode.
        /// </summary>
        RangeNotSupportedForPeriodicAnalysisCalculation,

        /// <summary>
        /// An error occurred while retrieving data for one or more inputs.
        /// </summary>
        ErrorRetrievingDataForInputs,

        /// <summary>
        /// Calculations of event frames that contain gaps is not supported
        /// </summary>
        FillingGapsForEventFramesNotSupported,

        /// <summary>
        /// Analysis writes data or triggers event frames in non-chronological order
        /// </summary>
        OutputTimeIsNotMonotonic,

        /// <summary>
        /// Analysis failed to insert calculation.
        /// </summary>
        FailedToInsertCalculation,

        /// <summary>
        /// User is no longer authorized to run the analysis.
        /// </summary>
        UnauthorizedUser,

        /// <summary>
        /// An error occurred during the reconciliation with the AU. Please contact the admin!
        /// </summary>
        ReconciliationFailed,

        /// <summary>
        /// Calculation for backfilling is not active in processor. Analysis specific message.
        /// </summary>
        CalculationNotActiveInProcessorForBackfilling,

        /// <summary>
        /// Failed to refresh analysis.
        /// </summary>
        FailedToRefreshAnalysis,

        /// <summary>
        /// Analyses which write to event frames emitted empty output time.
        /// This will complete analysis results but the trigger will result in an empty output time with no event frames being triggered.
        /// </summary>
        InvalidOutputTimeValue,

        /// <summary>
        /// UI has outputs that are excluded from the backfilling time range
        /// </summary>
        HasUnhandledExcluded,

        /// <summary>
        /// Analysis recalculation encountered error due to non monotonic time.
        /// </summary>
        RecalculationErrorForNonMonotonicTime,

        /// <summary>
        /// Recalculation of the Analysis is not supported because the Output Time reference points to back in time.
        /// Remove the Output time override or point it to one of the allowed analysis time contexts. Trigger time & Execution time are recommended options.
        /// </summary>
        RecalculationFailureForInvalidOutputTimeOverride,

        /// <summary>
        /// Partial invalid outputs.
        /// </summary>
        PartialInvalidOutputs,

        /// <summary>
        /// All invalid outputs.
        /// </summary>
        AllInvalidOutputs,

        /// <summary>
        /// All invalid PIPoint outputs.
        /// </summary>
        AllInvalidPIPointOutputs,

        /// <summary>
        /// Warning retrieving data for a subset of inputs.
        /// </summary>
        WarningRetrievingDataForInputs,
    }
}
