/*
 * Runs statistical quality control pattern tests on a single source input and writes the result
 * either to an output attribute or as event frames. Configuration comes from a config string
 * parsed into an SQCSettings object; property setters change those settings and then call
 * SaveConfigChanges. The analysis engine drives the lifecycle: DefineVariables declares inputs,
 * outputs and private data, Initialize checks the configuration and primes the buffer, unit of
 * measure and control limits, RecoverState restores the last output, and Run executes once per
 * evaluation. Per-evaluation state lives in PrivateData, which holds the sample buffer, control
 * limits and last written result.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// Object to implement SQC based Analysis Rules.
    /// </summary>
    [Serializable]
    [Guid("7C80146A-B54E-4BE4-8071-988DE99AF14C")]
    [Description("AnalysisSQC;Runs the Analysis SQC pattern tests.")]
    public class AnalysisSQC : AFAnalysisRule, IEventFrameConfiguration
    {
        #region Private Members

        /// <summary>
        /// Parsed configuration. It is built lazily by the Settings property and replaced whenever
        /// ConfigString is set to a different string.
        /// </summary>
        private SQCSettings _settings;

        /// <summary>
        /// Only these two behaviors are advertised: the rule chooses its own output timestamp and
        /// its own input retrieval.
        /// </summary>
        private static readonly AFAnalysisRuleBehaviors SQCSupportedBehaviors =
            AFAnalysisRuleBehaviors.UserDefinedOutputTimestamp | AFAnalysisRuleBehaviors.UserDefinedInputRetrieval;

        /// <summary>
        /// The CalcFailed system state value, written by WriteErrorOutput when the source value or
        /// the control limits are unusable.
        /// </summary>
        private static readonly AFEnumerationValue CalcFailedStatus =
            AFEnumerationSet.GetBySystemStateCode(AFSystemStateCode.CalcFailed);

        #endregion

        #region Public Members

        /// <summary>
        /// The config string associated with the analysis rule. This string represents the outputType and the patterns associated with this analysisRule
        /// </summary>
        public override string ConfigString
        {
            // Returns null until settings have been built.
            get { return _settings?.ConfigString; }
            set
            {
                // Settings are rebuilt and saved only when the new string differs by
                // ANConfigStringParser.StringCompare, so assigning an equivalent string leaves the
                // current settings object in place.
                if (_settings == null || !ANConfigStringParser.StringCompare(_settings.ConfigString, value))
                {
                    _settings = new SQCSettings(Database, value);
                    SaveConfigChanges();
                }
            }
        }

        /// <summary>
        /// The event frame root cause name.
        /// </summary>
        public string RootCauseName
        {
            get { return Settings.EventFrameSettings.RootCauseName; }
            set
            {
                string message;
                // Null or empty clears the name without validation; any other value must pass
                // AFObject.ValidateName or the setter throws with the validation message and
                // nothing is saved.
                if (!string.IsNullOrEmpty(value) && !AFObject.ValidateName(value, out message))
                {
                    throw new InvalidOperationException(message);
                }

                Settings.EventFrameSettings.RootCauseName = value;
                SaveConfigChanges();
            }
        }

        /// <summary>
        /// The event frame root cause time value.
        /// </summary>
        public double RootCauseTimeValue
        {
            get { return Settings.EventFrameSettings.RootCauseTimeValueInSeconds; }
            set
            {
                // Negative values are clamped, so assigning -5 stores 0 rather than throwing.
                if (value < 0)
                {
                    // Note that the UI does take care of this as well, so we need to silently fail
                    value = 0;
                }

                Settings.EventFrameSettings.RootCauseTimeValueInSeconds = value;
                SaveConfigChanges();
            }
        }

        /// <summary>
        /// The event frame root cause category.
        /// </summary>
        public AFCategory RootCauseCategory
        {
            get { return Settings.EventFrameSettings.RootCauseCategory; }
            set
            {
                // Null is allowed and clears the category; a non-null category must carry the
                // element category identity.
                if (value != null && value.Identity != AFIdentity.CategoryElement)
                {
                    throw new InvalidOperationException("Category identity is not of the element categories.");
                }

                Settings.EventFrameSettings.RootCauseCategory = value;
                SaveConfigChanges();
            }
        }

        /// <summary>
        /// The event&#32;frame template for the analysis rule.
        /// </summary>
        public AFElementTemplate EventFrameTemplate
        {
            get { return Settings.EventFrameSettings.EventFrameTemplate; }
            set
            {
                // Null clears the template; a non-null template must create AFEventFrame
                // instances.
                if (value != null && value.InstanceType != typeof(AFEventFrame))
                {
                    throw new InvalidOperationException("Template is not of type AFEventFrame");
                }

                Settings.EventFrameSettings.EventFrameTemplate = value;
                SaveConfigChanges();
            }
        }

        /// <summary>
        /// Indicates whether the settings are ready and every SQC input is defined in the configuration.
        /// This property would be accessed by the UI and the API consumers.
        /// </summary>
        public override bool IsConfigured
        {
            get
            {
                if (Settings.IsReady)
                {
                    var analysisRuleConfiguration = GetConfiguration();
                    // Settings must be ready and the number of configured inputs must equal the
                    // number of names in SQCInputIndex, so a configuration missing any one input
                    // reports false.
                    if (analysisRuleConfiguration != null && analysisRuleConfiguration.GetInputs() != null &&
                        analysisRuleConfiguration.GetInputs().Count ==
                        Enum.GetNames(typeof(SQCInputs.SQCInputIndex)).Length)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Indicates whether to clear the buffer and close the EF if one is currently open when there is a change to the control limit attributes.
        /// </summary>
        public bool ClearOnControlLimitChange
        {
            get { return Settings.ClearOnControlLimitChange; }
            set
            {
                // When true, Run clears the sample buffer and writes the Normal pattern as soon as
                // the control limits change.
                Settings.ClearOnControlLimitChange = value;
                SaveConfigChanges();
            }
        }

        /// <summary>
        /// Indicates whether to save the name of the pattern test in the trigger custom data field for event frames created by this analysis.
        /// </summary>
        public bool SaveTriggerName
        {
            get { return Settings.EventFrameSettings.SaveTriggerName; }
            set
            {
                Settings.EventFrameSettings.SaveTriggerName = value;
                SaveConfigChanges();
            }
        }

        /// <summary>
        /// Indicates whether to save the trigger expression for event frames created by this analysis.
        /// </summary>
        public bool SaveTriggerExpression
        {
            get { return Settings.EventFrameSettings.SaveTriggerExpression; }
            set
            {
                Settings.EventFrameSettings.SaveTriggerExpression = value;
                SaveConfigChanges();
            }
        }

        /// <summary>
        /// Indicates the selected generation mode
        /// </summary>
        public EventFrameGenerationMode GenerationMode
        {
            // Read-only here; the mode comes from the parsed event frame settings. BackToBack
            // makes DefineVariables declare a second event frame output.
            get { return Settings.EventFrameSettings.GenerationMode; }
        }

        /// <summary>
        /// Returns true if the configured triggers are specified explicitly (e.g. #Pattern1 and Mixture) as opposed to implicitly (e.g. Pattern1).
        /// </summary>
        public bool TriggersExplicitlyNamed
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true if the configured triggers are evaluated explicitly by the analysis code (e.g. #trigger and Pattern1) as opposed to treated implicitly (e.g. "Pattern1 and #trigger or #trigger2).
        /// </summary>
        public bool IsExplicitTrigger
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true if the analysis rule has EventFrame output configured as the OutputType
        /// </summary>
        public bool HasEventFrameOutput
        {
            get { return OutputType == SQCOutputType.EventFrame; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The behaviors supported by this analysis rule.
        /// </summary>
        public override AFAnalysisRuleBehaviors SupportedBehaviors
        {
            get { return SQCSupportedBehaviors; }
        }

        #endregion

        #region Internal Members / Properties

        /// <summary>
        /// List of all of the possible outputTypes for this analysis rule
        /// </summary>
        internal static List<string> AnalysisSQCOutputTypes
        {
            // Builds a new list from the SQCOutputType names on each call.
            get { return Enum.GetNames(typeof(SQCOutputType)).ToList(); }
        }

        /// <summary>
        /// When true, Run evaluates every pattern test and keeps all results in
        /// FullPatternTestResults instead of writing one output.
        /// </summary>
        internal bool InUIMode { get; set; }

        internal IDictionary<string, bool> FullPatternTestResults { get; set; }

        internal SQCOutputType OutputType
        {
            get { return Settings.OutputType; }
            set
            {
                Settings.OutputType = value;
                SaveConfigChanges();
            }
        }

        internal SQCSettings Settings
        {
            // Reading any setting-backed property goes through here, so settings are built from
            // the current ConfigString on first use.
            get
            {
                if (_settings == null)
                {
                    ReloadSettings();
                }

                return _settings;
            }
        }

        public override T GetEditor<T>()
        {
            // Returns an editor bound to this rule when T can hold an SQCEditor, for example
            // SQCEditor itself or one of its base types; any other T gives null.
            if (typeof(T).IsAssignableFrom(typeof(SQCEditor)))
            {
                return new SQCEditor { AnalysisRule = this } as T;
            }

            return null;
        }

        public bool IsPatternTestEnabled(string patternName)
        {
            PatternTest patternTest;

            // An unknown pattern name reports false, not an exception.
            return (Settings.GetPatternTests.TryGetValue(patternName, out patternTest)) && patternTest.IsEnabled;
        }

        /// <summary>
        /// Changes the enabled flag on the PatternTest held in Settings. Unknown names are ignored,
        /// and no SaveConfigChanges call follows the change.
        /// </summary>
        public void TogglePatternTest(string patternName, bool state)
        {
            PatternTest patternTest;
            if (Settings.GetPatternTests.TryGetValue(patternName, out patternTest))
            {
                patternTest.IsEnabled = state;
            }
        }

        public int GetXForPattern(string testName)
        {
            return Settings.GetXForPattern(testName);
        }

        public void SetXForPattern(string testName, int valueX)
        {
            Settings.SetXForPattern(testName, valueX);
            SaveConfigChanges();
        }

        public int GetYForPattern(string testName)
        {
            return Settings.GetYForPattern(testName);
        }

        public void SetYForPattern(string testName, int valueY)
        {
            Settings.SetYForPattern(testName, valueY);
            SaveConfigChanges();
        }

        /// <summary>
        /// Evaluation order: validate the state, take in the source value, react to control limit
        /// changes, reject bad limits, then run the pattern tests. The checks before the try block
        /// throw to the caller. Any exception inside the try block is stored in
        /// state.EvaluationError instead of being thrown.
        /// </summary>
        public override void Run(IAFAnalysisRuleState state)
        {
            var stopwatch = new AFStopwatch();
            ANTrace.TraceDetail("Entering");
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            // The AFAnalysisException instances thrown here and below are raised outside the try
            // block, so they reach the engine rather than being stored in EvaluationError.
            if (state.Outputs == null || state.Outputs.Count == 0)
            {
                // Trace and throw a specific calc failed exception to get status properly passed to pi point
                throw new AFAnalysisException(2, this);
            }

            if (state.Inputs == null || state.Inputs.Count != SQCInputs.NumberOfInputs)
            {
                throw new AFAnalysisException(3, this);
            }

            if (state.PrivateData == null)
            {
                throw new AFAnalysisException(1, this);
            }

            try
            {
                var privateData = (PrivateData)state.PrivateData;
                var isBadVal = false;
                // Returns true only when a good numeric source value was added to the buffer.
                // isBadVal is set when the source exists but is bad or not numeric.
                var isSourceHeld = CheckSourceTriggerEvent(state, out isBadVal);
                var controlLimitsAreBad = false;
                if (isBadVal)
                {
                    // Only the attribute output gets the CalcFailed value; for event frame output
                    // only the warning is recorded.
                    if (OutputType == SQCOutputType.Attribute)
                    {
                        WriteErrorOutput(state);
                    }

                    state.EvaluationError =
                        SQCErrorSupport.CreateError(SQCError.SourceValueNotValid, AFAnalysisErrorSeverity.Warning);
                    return;
                }

                // Returns whether new control limits were written. controlLimitsAreBad is set when
                // they could not be applied.
                var isUpdated = CheckAndUpdateControlLimits(state, out controlLimitsAreBad);
                if (isUpdated)
                {
                    // If the limits changed but this flag is false, evaluation continues and the
                    // tests run against the new limits with the existing buffer.
                    if (Settings.ClearOnControlLimitChange)
                    {
                        // Clearing the buffer keeps samples taken under the old limits out of the
                        // tests. The Normal output then closes any open event frame, with a
                        // message giving the reason.
                        Reset(state);

                        if (OutputType == SQCOutputType.EventFrame)
                        {
                            WriteOutput(state, new object[] { Patterns.Normal, UIResources.EventFrameClosedDueToControlLimitChanges }, OutputType);
                        }
                        else
                        {
                            WriteOutput(state, Patterns.Normal, OutputType);
                        }

                        ANTrace.TraceDetail("On Clear On Control Limit Change, Output Value: {0}; Timestamp = {1}",
                            Patterns.Normal, state.ExecutionTime);
                        return;
                    }
                }

                if (controlLimitsAreBad)
                {
                    if (OutputType == SQCOutputType.Attribute)
                    {
                        WriteErrorOutput(state);
                    }

                    state.EvaluationError =
                        SQCErrorSupport.CreateError(SQCError.ControlLimitsNotValid, AFAnalysisErrorSeverity.Warning);
                    return;
                }

                // No new sample was buffered, for example because the source was missing, so the
                // last result is written again instead of rerunning the tests.
                if (isSourceHeld == false)
                {
                    WriteOutput(state, privateData.PatternTestsData.LastPatternTestsResult, OutputType);
                    return;
                }

                // In UI mode the result of every pattern test is kept in FullPatternTestResults so the UI can retrieve them.
                if (InUIMode == true)
                {
                    FullPatternTestResults = Settings.GetPatternTests.RunAll(state);
                }
                else
                {
                    var patternTests = Settings.GetPatternTests;

                    // With no tests enabled, nothing can be evaluated, so the status becomes
                    // NoResult and an error is recorded.
                    if (!patternTests.Values.Any(apt => apt.IsEnabled))
                    {
                        state.Status = AFAnalysisRuleStatus.NoResult;
                        state.EvaluationError =
                            SQCErrorSupport.CreateError(SQCError.NoPatternTestsSelected, AFAnalysisErrorSeverity.Error);
                        return;
                    }

                    // An empty or null result writes nothing at this timestamp.
                    var outputResult = patternTests.Run(state);
                    if (!string.IsNullOrEmpty(outputResult))
                    {
                        WriteOutput(state, new AFValue(outputResult, state.ExecutionTime), OutputType);
                    }
                }

                return;
            }
            catch (Exception e)
            {
                state.EvaluationError = e;
            }
            finally
            {
                ANTrace.TraceDetailWithDuration("Exiting", stopwatch.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Gets which side of the center line the named test watches.
        /// </summary>
        internal PatternTest.SideOfCenterLine GetSideForPattern(string testName)
        {
            return Settings.GetSideForPattern(testName);
        }

        internal void SetSideForPattern(string testName, PatternTest.SideOfCenterLine side)
        {
            // The setters below save the configuration after each change, like SetXForPattern and
            // SetYForPattern.
            Settings.SetSideForPattern(testName, side);
            SaveConfigChanges();
        }

        internal void SetPatternTests(PatternTests patterns)
        {
            Settings.SetPatternTests(patterns);
            SaveConfigChanges();
        }

        internal PatternTests GetPatternTests()
        {
            return Settings.GetPatternTests;
        }

        internal void ReloadSettings()
        {
            _settings = new SQCSettings(Database, ConfigString);
        }

        /// <summary>
        /// Only clears the buffer by default. With reinitialize set, the buffer is also marked
        /// uninitialized. A null state or null private data does nothing.
        /// </summary>
        internal void Reset(IAFAnalysisRuleState state, bool reinitialize = false)
        {
            if (state != null && state.PrivateData != null)
            {
                var privateData = (PrivateData)state.PrivateData;
                PatternTests.ClearBuffer(privateData.PatternTestsData);

                if (reinitialize)
                {
                    privateData.PatternTestsData.IsBufferInitialized = false;
                }
            }
        }

        /// <summary>
        /// This method is called when analysis engine is loading. Analysis-Rule specific private data, if any, should be created.
        /// </summary>
        /// <param name="analysisRuleVariableDefinitions">The analysis rule variable definitions.</param>
        protected override void DefineVariables(AFAnalysisRuleVariableDefinitions analysisRuleVariableDefinitions)
        {
            if (analysisRuleVariableDefinitions == null)
            {
                throw new ArgumentNullException("analysisRuleVariableDefinitions");
            }

            AFAnalysisException exception = null;
            // The buffer size comes from the largest requirement of the pattern tests; 0 is used
            // while settings are not ready.
            int maxBufferSize = !Settings.IsReady ? 0 : Settings.GetPatternTests.BufferMax;

            // Input definition failures are recorded as configuration exceptions and do not stop
            // output and private data definition.
            if (!SQCSettings.TryDefineInputs(analysisRuleVariableDefinitions, VariableMap, maxBufferSize, out exception))
            {
                analysisRuleVariableDefinitions.ConfigurationExceptions.Add(exception);
            }

            if (OutputType == SQCOutputType.Attribute)
            {
                analysisRuleVariableDefinitions.Outputs.Add(new AFAnalysisRuleOutputDefinition("Output",
                    AFAnalysisOutputType.AFValue));
            }
            else if (OutputType == SQCOutputType.EventFrame)
            {
                analysisRuleVariableDefinitions.Outputs.Add(new AFAnalysisRuleOutputDefinition("Output",
                    AFAnalysisOutputType.EventFrame));
                //we want to create a second template if BackToBack EF's are requested (in order to create the "end" EF)
                if (Settings?.EventFrameSettings?.GenerationMode == EventFrameGenerationMode.BackToBack)
                {
                    analysisRuleVariableDefinitions.Outputs.Add(new AFAnalysisRuleOutputDefinition(
                        string.Format("{0}2", "Output"), AFAnalysisOutputType.EventFrame));
                }
            }

            // Event frame settings are passed only for event frame output with ready settings;
            // otherwise the private data gets null.
            var pd = new PrivateData(OutputType == SQCOutputType.EventFrame && Settings.IsReady ? Settings.EventFrameSettings : null);
            analysisRuleVariableDefinitions.PrivateData = pd;
        }

        /// <summary>
        /// Part of the analysis life cycle. Method is called when analysis engine is doing load/reload time configuration checks.
        /// </summary>
        /// <param name="analysisRuleConfiguration"></param>
        protected override void Initialize(AFAnalysisRuleConfiguration analysisRuleConfiguration)
        {
            if (analysisRuleConfiguration == null)
            {
                throw new ArgumentNullException("analysisRuleConfiguration");
            }

            if (Settings.IsReady)
            {
                // event frame, so Analysis EF Settings
                if (OutputType == SQCOutputType.EventFrame)
                {
                    // A valid template is registered as a referenced object; a missing or invalid
                    // one is a configuration error.
                    if (Settings.EventFrameSettings.IsEventFrameTemplateValid())
                    {
                        analysisRuleConfiguration.ReferencedObjects.Add(EventFrameTemplate);
                    }
                    else
                    {
                        analysisRuleConfiguration.ConfigurationExceptions.Add(SQCErrorSupport.CreateError(
                            SQCError.NoEventFrameTemplate, AFAnalysisErrorSeverity.Error));
                    }

                    if (RootCauseTimeValue < 0)
                    {
                        analysisRuleConfiguration.ConfigurationExceptions.Add(SQCErrorSupport.CreateError(
                            SQCError.RootCauseTimeValue, AFAnalysisErrorSeverity.Error));
                    }
                }
                else if (OutputType == SQCOutputType.Attribute)
                {
                    // Any output attribute that is also an input gives one
                    // InputOutputMappingNotValid error; the loop stops after the first match, so
                    // several overlaps still add a single error.
                    foreach (var attr in
                        analysisRuleConfiguration.ResolvedOutputs.Select(i => i.Attribute)
                            .Where(o => o != null))
                    {
                        if (analysisRuleConfiguration.ResolvedInputs.Select(i => i.Attribute).Contains(attr))
                        {
                            analysisRuleConfiguration.ConfigurationExceptions.Add(SQCErrorSupport.CreateError(
                                SQCError.InputOutputMappingNotValid, AFAnalysisErrorSeverity.Error));
                            break;
                        }
                    }
                }

                CheckForExcludedAttributes(analysisRuleConfiguration);

                // Priming runs only when private data exists and no configuration exception has
                // been recorded so far, including those added just above.
                if (analysisRuleConfiguration.PrivateData != null && !analysisRuleConfiguration.HasExceptions)
                {
                    var pd = (PrivateData)analysisRuleConfiguration.PrivateData;

                    PatternTests.ClearBuffer(pd.PatternTestsData);

                    UOM uomForEvaluation;
                    // The unit of measure is set only when the input units are consistent;
                    // otherwise ConvertToUom keeps its prior value.
                    if (TryGetInputUomForEvaluation(analysisRuleConfiguration, out uomForEvaluation))
                    {
                        pd.ConvertToUom = uomForEvaluation;
                    }

                    // Get initial control limits so we have something to start from
                    PatternTests.InitializeControlLimits(analysisRuleConfiguration);
                }

                // This check runs even after earlier errors, so a configuration can report both
                // the earlier errors and the missing test selection.
                if (!Settings.GetPatternTests.Values.Any(apt => apt.IsEnabled))
                {
                    analysisRuleConfiguration.ConfigurationExceptions.Add(
                        SQCErrorSupport.CreateError(SQCError.NoPatternTestsSelected, AFAnalysisErrorSeverity.Error));
                    return;
                }
            }
            else if (Settings.SQCConfigurationErrors != null)
            {
                // Add the SQC errors related to configuration
                foreach (var configurationException in Settings.SQCConfigurationErrors)
                {
                    analysisRuleConfiguration.ConfigurationExceptions.Add(configurationException);
                }

                return;
            }
        }

        /// <summary>
        /// Method is called when analysis engine is recovering state. Restores the last output value or the event frames of the outputs.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="state">The state.</param>
        protected override void RecoverState(AFAnalysisRuleConfiguration configuration, IAFAnalysisRuleState state)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            var privateData = state.PrivateData as PrivateData;
            if (privateData == null)
            {
                return;
            }

            if (configuration.ResolvedOutputs == null || !configuration.ResolvedOutputs.Any())
            {
                return;
            }

            var eventFrames = new List<AFEventFrame>();
            // An attribute output restores only the last pattern result and ends the loop. Event
            // frame outputs are gathered by their index and handed to WithRecoverState together.
            for (var i = 0; i < configuration.ResolvedOutputs.Count; i++)
            {
                var rsvOutput = configuration.ResolvedOutputs[i];
                if (rsvOutput.OutputType == AFAnalysisOutputType.AFValue)
                {
                    // The recovered value is always read from the first output slot, whatever
                    // index the attribute output has; a non-AFValue there skips to the next
                    // output.
                    var afVal = state.Outputs[0] as AFValue;
                    if (afVal == null)
                    {
                        continue;
                    }

                    // Replaces the PatternTestsData object with a new one whose
                    // LastPatternTestsResult is the recovered value, so Run can write it again
                    // when no new sample arrives.
                    privateData.PatternTestsData = new PatternTestsData
                    {
                        LastPatternTestsResult = afVal
                    };
                    break;
                }

                if (rsvOutput.OutputType == AFAnalysisOutputType.EventFrame)
                {
                    eventFrames.Add(state.Outputs[i] as AFEventFrame);
                }
            }

            if (eventFrames.Count > 0)
            {
                privateData.WithRecoverState(eventFrames);
            }
        }

        /// <summary>
        /// Formats an error with its corresponding metadata into a localized string.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="isSdkError">Indicates whether it is an AF SDK error as opposed to an OLEDB error.</param>
        /// <param name="culture">Culture used to retrieve the localized string.</param>
        /// <param name="args">Error arguments as an array of objects.</param>
        /// <returns>Localized error string.</returns>
        protected override string ErrorToLocalizedString(int errorCode, bool isSdkError,
            CultureInfo culture, params object[] args)
        {
            // Falls back to the Unknown text if neither formatter returns a value.
            var localizedError = UIResources.Unknown;
            try
            {
                // AF SDK codes go to the base formatter, and all others go to SQCErrorSupport.
                localizedError = isSdkError
                    ? base.ErrorToLocalizedString(errorCode, isSdkError, culture, args)
                    : SQCErrorSupport.ErrorToLocalizedString(errorCode, culture, args);
            }
            catch (ArgumentException e)
            {
                // A bad argument or format string gives the exception message as the error text
                // instead of throwing.
                localizedError = e.Message;
            }
            catch (FormatException fe)
            {
                localizedError = fe.Message;
            }

            return localizedError;
        }

        #endregion

        #region Private Members / Properties

        /// <summary>
        /// Per-analysis runtime state. The event frame base starts from the Normal pattern and the
        /// given settings, which are null for attribute output.
        /// </summary>
        internal class PrivateData : EventFramePrivateDataBase<string>
        {
            public PrivateData(EventFrameSettings settings)
                : base(Patterns.Normal, settings)
            {
                PatternTestsData = new PatternTestsData();
                // MinValue marks that no event frame end time has been published yet.
                EventFrameLastPublishedEndTime = AFTime.MinValue;
            }

            public PatternTestsData PatternTestsData { get; set; }

            public UOM ConvertToUom { get; set; }

            /// <summary>
            /// Returns null for every event frame and trigger.
            /// </summary>
            public override bool? TestEventFrameAgainstTrigger(AFEventFrame eventFrame, string trigger)
            {
                return null;
            }
        }

        private static void CheckForExcludedAttributes(AFAnalysisRuleConfiguration analysisRuleConfiguration)
        {
            // Inputs with no resolved attribute are ignored; only resolved attributes flagged as
            // excluded are reported.
            var excludedAttributes = analysisRuleConfiguration.ResolvedInputs.Where(
                i => i.Attribute != null && i.Attribute.IsExcluded);

            if (excludedAttributes.Any())
            {
                // Reported at Information severity with the names quoted and comma-separated, for
                // example 'Temp', 'Flow'.
                analysisRuleConfiguration.ConfigurationExceptions.Add(SQCErrorSupport.CreateError(
                    SQCError.HasUnhandledExcluded, AFAnalysisErrorSeverity.Information,
                    string.Join(", ", excludedAttributes.Select(ex => $"'{ex.Attribute.Name}'"))));
            }
        }

        private static bool CheckAndUpdateControlLimits(IAFAnalysisRuleState state, out bool controlLimitsAreBad)
        {
            var isWritten = false;
            controlLimitsAreBad = false;
            // A false result from TrySetControlLimits is treated as bad limits. isWritten reports
            // whether new limits were stored.
            var anyControlLimitsWereBad = PatternTests.TrySetControlLimits(state, out isWritten);
            if (anyControlLimitsWereBad == false)
            {
                ANTrace.TraceError("Control limits are bad.");
                controlLimitsAreBad = true;
                // With bad limits the method reports no update, so Run skips the clear path and
                // goes to the bad-limits branch.
                return false;
            }

            return isWritten;
        }

        private static bool TryGetInputUomForEvaluation(AFAnalysisRuleConfiguration configuration,
            out UOM convertToSourceUom)
        {
            convertToSourceUom = null;
            if (configuration != null && configuration.ResolvedInputs.Count > 0)
            {
                // Only inputs that have a resolved attribute with a default UOM are considered.
                var uoms =
                    configuration.ResolvedInputs.Select(a => a.Attribute?.DefaultUOM)
                        .Where(u => u != null);

                var uomClasses = uoms.Select(u => u.Class).Distinct().ToList();
                // Mixing classes, such as temperature and length, is an error that names the first
                // two classes found.
                if (uomClasses.Count > 1)
                {
                    configuration.ConfigurationExceptions.Add(SQCErrorSupport.CreateError(SQCError.InconsistentUOMClasses,
                        AFAnalysisErrorSeverity.Error,
                        uomClasses[0].Name, uomClasses[1].Name));
                    return false;
                }

                var uomCnt = uoms.Count();

                // Example: inputs in °C, °F and one with no UOM give 2 UOMs for 3 inputs with 2
                // distinct values, so a warning is added. Inputs in °C, none and none pass because
                // only one distinct UOM is set.
                if (uomCnt < configuration.ResolvedInputs.Count && uoms.Distinct().Count() > 1)
                {
                    configuration.ConfigurationExceptions.Add(SQCErrorSupport.CreateError(SQCError.UnsetUOMs,
                        AFAnalysisErrorSeverity.Warning));
                    return false;
                }

                // The evaluation unit is always the first input's default UOM. If the first input
                // has none, the method returns false even when other inputs have one.
                convertToSourceUom = configuration.ResolvedInputs[0].Attribute?.DefaultUOM;
                if (convertToSourceUom != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// value may be an AFValue, a pattern string, or an object array of pattern and message for
        /// event frames. Whatever the writer returns is stored as LastPatternTestsResult. Output
        /// types other than Attribute and EventFrame write nothing.
        /// </summary>
        private void WriteOutput(IAFAnalysisRuleState state, object value, SQCOutputType outputType)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            if (outputType == SQCOutputType.Attribute)
            {
                (state.PrivateData as PrivateData).PatternTestsData.LastPatternTestsResult =
                    SQCOutput.WriteOutput(state, value);
            }
            else if (outputType == SQCOutputType.EventFrame)
            {
                (state.PrivateData as PrivateData).PatternTestsData.LastPatternTestsResult =
                    SQCOutput.WriteEventFrame(state, value, Settings);
            }
        }

        private void WriteErrorOutput(IAFAnalysisRuleState state)
        {
            // The CalcFailed state is stamped with the current execution time.
            var failedStatus = new AFValue(CalcFailedStatus, state.ExecutionTime);
            WriteOutput(state, failedStatus, OutputType);
        }

        private bool CheckSourceTriggerEvent(IAFAnalysisRuleState state, out bool isBadVal)
        {
            var isWritten = false;
            isBadVal = false;
            var source = SQCInputs.GetInputValue(state, SQCInputs.SQCInputIndex.Source);
            // A good value that cannot convert to double, such as a digital state, is marked bad
            // on the AFValue itself, so it takes the bad-value path below.
            if (source != null && source.IsGood)
            {
                try
                {
                    Convert.ToDouble(source.Value);
                }
                catch (Exception)
                {
                    source.IsGood = false;
                }
            }

            // A missing source sets neither flag, so Run goes on to the control limit checks and
            // then writes the last result again.
            if (source != null)
            {
                if (!source.IsGood)
                {
                    isBadVal = true;
                    return isWritten;
                }
                else if (Settings.GetPatternTests.AddToBuffer(state, source))
                {
                    isWritten = true;
                }
            }

            return isWritten;
        }

        #endregion

        #region IEventFrameConfiguration Members / Properties

        /// <summary>
        /// Explicit interface member that exposes the rule's Database to the event frame
        /// configuration.
        /// </summary>
        AFDatabase IEventFrameConfiguration.Database
        {
            get { return Database; }
        }

        #endregion
    }
}
