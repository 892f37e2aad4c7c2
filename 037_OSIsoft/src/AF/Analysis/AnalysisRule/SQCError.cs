using PISystem = OSIsoft.AF.PISystem;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// Error codes associated with the SQC analysis
    /// </summary>
    public enum SQCError
    {
        /// <summary>
        /// This should not happen.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The configuration for the item is corrupted. This error implies a 
        /// serious programming error, since the analysis rule was set to an 
        /// impossible state.
        /// </summary>
        CorruptedState,

        /// <summary>
        /// The collection for the output variable is incompatible with the
        /// collection required by the analysis.
        /// </summary>
        IncompatibleOutputsCollection,

        /// <summary>
        /// The internal inputs are incompatible with the ANInputsCollection.
        /// This indicates a big programming error, since they should always
        /// be compatible.
        /// </summary>
        IncompatibleInputsCollection,

        /// <summary>
        /// The source variable is not configured.
        /// </summary>
        SourceInputIsNotConfigured,

        /// <summary>
        /// The UCL variable is not configured
        /// </summary>
        UCLInputIsNotConfigured,

        /// <summary>
        /// The CL variable is not configured
        /// </summary>
        CLInputIsNotConfigured,

        /// <summary>
        /// The LCL variable is not configured
        /// </summary>
        LCLInputIsNotConfigured,

        /// <summary>
        /// Unable to intialize a pattern test
        /// </summary>
        CouldNotInitializePatternTest,

        /// <summary>
        /// Somehow the PatternTest Initialize with no side looked for both sides, but couldn't find
        /// one on either side
        /// </summary>
        CouldNotFindAnyValidPatternTest,

        /// <summary>
        /// Initializing a pattern test failed because of x greater than y
        /// </summary>
        CouldNotInitializePatternTestXIsGreaterThanY,

        /// <summary>
        /// Initializing a pattern test failed because x is less than 0
        /// </summary>
        CouldNotInitializePatternTestXIsLessThan0,

        /// <summary>
        /// Initializing a pattern test failed because the side wasn't sensible
        /// </summary>
        CouldNotInitializePatternTestSideIsIncompatible,

        /// <summary>
        /// Initializing a pattern test failed because X wasn't valid
        /// </summary>
        CouldNotInitializePatternTestXIsIncompatible,

        /// <summary>
        /// Initializing a pattern test failed because Y wasn't valid
        /// </summary>
        CouldNotInitializePatternTestYIsIncompatible,


        /// <summary>
        /// The end time of an event frame was earlier than the start time
        /// </summary>
        EndEventPrecedesStartTime,

        /// <summary>
        /// We had a warning about no event frame template; should never see this in the SQC package
        /// </summary>
        NoEventFrameTemplate,

        /// <summary>
        /// We had a warning about rootcausetime going on further than a limit; but the user has elected
        /// to allow this behavior
        /// </summary>
        RootCauseTimeValue,
        
        /// <summary>
        /// Some or all of the control limits were not valid
        /// </summary>
        ControlLimitsNotValid,

        /// <summary>
        /// Source value (the one being tested / this variable is not valid (i.e. a number type, not errors or no data)
        /// </summary>
        SourceValueNotValid,

        /// <summary>
        /// The user deliberately did not select any pattern tests, this is an interesting global error
        /// </summary>
        NoPatternTestsSelected,

        /// <summary>
        /// The underlying UOM classes are not consistent: the source has one class, and another class is used for another variable; this makes the operaton undefined
        /// </summary>
        InconsistentUOMClasses,

        /// <summary>
        /// A UOM is not set, but the operation requires one; for example: source is dimensionless, virtually everything requires it to be UCL/LCL/CL, etc.
        /// </summary>
        UnsetUOMs,

        /// <summary>
        /// The source input and pattern outputs have the wrong correspondence
        /// </summary>
        InputOutputMappingNotValid,

        /// <summary>
        /// Has no description; the order of members sets their integer codes, so new codes go at
        /// the end.
        /// </summary>
        HasUnhandledExcluded,
    }
}
