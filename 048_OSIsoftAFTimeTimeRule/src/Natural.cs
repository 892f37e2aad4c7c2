using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.UI;
using OSIsoft.AN;
using OSIsoft.AN.Telemetry;
using OSIsoft.AN.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// A time rule that computes on every snapshot event of a natural triggering input.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.Guid("D655F414-9655-4ad6-A615-182FA38200C1")]
    [Description("Natural; Signs up for snapshot events for all tags used in the parent analysis.")]
    [Browsable(true)]
    public class Natural : Update
    {
        #region Fields

        internal event EventHandler<EventArgs> NaturalChangedEvent;

        static readonly IAFAttribute[] NoInputs = new IAFAttribute[0];
        static readonly HashSet<string> NoTriggeringPaths = new HashSet<string>();

        const char DelimiterCharacter = ';';
        const string DelimiterCharacterString = ";";
        const char EnclosingCharacter = '"';
        static readonly StringComparer PathComparer = StringComparer.OrdinalIgnoreCase;

        string _configString;
        bool? _triggerOnAny; 
        HashSet<string> _triggerPaths;

        #endregion

        internal enum TriggerQuality
        {
            UnknownInput = 0,
            Good = 1,
            InvalidUsedAsOutput = 2,
            InvalidDataPipeNotSupported = 3
        }

        #region Overrides

        /// <summary>
        /// True indicates that the rule is completely specified and ready for deployment.  False indicates some aspect of the time rule or analysis rule configuration is incomplete or incorrect.
        /// </summary>
        public override bool IsConfigured
        {
            get
            {
                bool isConfigured;
                if (TryCheckStatePassingConfiguration(out isConfigured))
                {
                    return isConfigured;
                }
                else
                {
                    // Reached only when configuration validation is not available; a null rule
                    // list means not configured.
                    return GetTriggerList() == null ? false : true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the configuration string.
        /// </summary>
        public override string ConfigString
        {
            get { return _configString; }
            set
            {
                // Uses ordinal comparison, so a change of case alone still counts as a change and
                // is saved.
                if (!string.Equals(_configString, value))
                {
                    _configString = value;
                    // Clearing both caches makes IsTriggeredOnAnyInput and TriggeringPaths parse
                    // the new string on their next read.
                    _triggerOnAny = null;
                    _triggerPaths = null;
                    SaveConfigChanges();
                }
            }
        }

        

        /// <summary>
        /// Gets or sets the configuration value.
        /// Setting will update the ConfigString property with the configuration resolved to paths 
        /// relative to the given value or parent context if none is specified.
        /// </summary>
        public override string SimplifiedConfigString
        {
            get
            {
                // Triggering on any input is shown as an empty string, which this setter stores as
                // an empty config, so the value survives a round trip.
                if (IsTriggeredOnAnyInput)
                    return string.Empty;

                try
                {
                    var newInputs = GetCurrentTriggeringInputs();
                    if (newInputs == null)
                        return null;

                    var paths = new List<string>();
                    // Distinct stops the same attribute coming from several child configurations
                    // from being listed twice.
                    foreach (var i in newInputs.Distinct())
                    {
                        // Only the attribute name is written here, not its relative path, so
                        // reading this value back resolves each name against the target.
                        paths.Add(WrapDoubleQuotes(i.Name));
                    }

                    return string.Join(DelimiterCharacterString, paths);
                }
                catch (InvalidOperationException)
                {
                    // the analysis configuration may be invalid because inputs/outputs have become unresolvable.
                    // if that's the case then don't try to aggregate the triggering inputs from the configuration.
                    return null;
                }
            }
            set
            {
                // a setter that allows people to set 'simplified' config string input
                // this will do the work of converting the paths to their relative path representations
                // if they already are in that format, it will just simply resolve them and do the comparison

                if (string.IsNullOrEmpty(value))
                {
                    ConfigString = value;
                }
                else
                {
                    ConfigString = ResolveConfigString(value);
                }
            }
        }

        /// <summary>
        /// Gets the type of control provided by GetEditor.
        /// </summary>
        public override Type EditorType
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the paths or expressions from the config string.
        /// </summary>
        public override string DisplayString
        {
            get
            {
                List<string> parsedTriggerList = null;
                AFObject contextObject = null;
                var analysis = Analysis;
                if (analysis != null)
                    contextObject = analysis.Target as AFObject;
                else if (AnalysisTemplate != null)
                    contextObject = AnalysisTemplate.Target;

                if (TriggeringPaths != null && contextObject != null)
                {
                    parsedTriggerList = new List<string>();
                    foreach (string afPath in TriggeringPaths)
                    {
                        var obj = AFObject.FindObject(afPath, contextObject);
                        if (obj != null)
                        {
                            // Unlike ResolveConfiguration, this produces a double-quoted path for
                            // display rather than a relative one.
                            var path = obj.GetPath(AFEncodeType.DoubleQuoted, contextObject);
                            if (path != null)
                                parsedTriggerList.Add(path);
                        }
                        else
                        {
                            // it's not possible to resolve the path
                            var resolvedPath = SanitizeToken(afPath.Trim());
                            parsedTriggerList.Add(resolvedPath);
                        }
                    }
                }
                if (parsedTriggerList == null)
                    return ConfigString;
                // A space follows each separator for readability; this string is for display only
                // and is not meant to be parsed back.
                return string.Join("; ", parsedTriggerList);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The context to use when resolving paths for inputs and upstreams.
        /// </summary>
        public AFObject EffectiveTarget
        {
            get;
            set;
        }

        internal bool IsTriggeredOnAnyInput
        {
            get
            {
                if (!_triggerOnAny.HasValue)
                {
                    _triggerOnAny = GetIsTriggeredOnAnyAndTriggerPaths(ConfigString, out _triggerPaths);
                }
                return _triggerOnAny.Value;
            }
        }

        internal HashSet<string> TriggeringPaths
        {
            get
            {
                if (IsTriggeredOnAnyInput)
                    return null;

                return _triggerPaths;
            }
        }

        #endregion

        #region TimeRule

        /// <summary>
        /// Gets a collection of candidate inputs for the analysis that can serve as time rule trigger.
        /// The candidate inputs will exclude outputs and may exclude inputs that are not qualified to serve as ones.
        /// Note that this is an method that might produce new inputs and therefore need to be invoked sparingly.
        /// </summary>
        /// <param name="timeRule">An instance of the Natural time rule expected to compute on this event.</param>
        /// <param name="analysisRuleConfiguration">Analysis configuration to query the analysis and resolved root analysis for inputs and outputs.</param>
        /// <returns>A collection of candidate inputs, attributes, element templates, and templates that can be triggering this analysis.</returns>
        public static IEnumerable<IAFAttribute> GetTriggeringInputs(AFTimeRule timeRule, AFAnalysisRuleConfiguration analysisRuleConfiguration)
        {
            // The same cast is then checked a second time; a null timeRule fails the check as
            // well, and gets an ArgumentException rather than an ArgumentNullException.
            Natural instance = timeRule as Natural;
            if (instance as Natural == null)
                throw new ArgumentException("timeRule instance must be a Natural time rule");
            if (analysisRuleConfiguration == null)
                throw new ArgumentNullException("analysisRuleConfiguration");

            HashSet<IAFAttribute> outputs = new HashSet<IAFAttribute>(analysisRuleConfiguration.GetOutputs());
            IEnumerable<IAFAttribute> candidateInputs = instance.GetCandidateInputs(analysisRuleConfiguration);
            return instance.FilterValidTriggeringInputs(candidateInputs, outputs, true);
        }

        /// <summary>
        /// Gets a collection of current inputs by filtering inputs for the given outputs.  Throws if none are valid or the list is empty.
        /// </summary>
        /// <param name="timeRule">An instance of the Natural time rule expected to compute on this event.</param>
        /// <param name="target">Analysis target to use for resolving the names of inputs used for trigger.</param>
        /// <param name="inputs">A collection of input elements or their names.</param>
        /// <param name="outputs">A collection of output elements or their names.</param>
        /// <returns>A collection of current inputs: attributes, element templates, templates, or readonly strings that resolve to inputs.</returns>
        public static IEnumerable<IAFAttribute> GetTriggeringInputs(AFTimeRule timeRule, AFObject target, IEnumerable<IAFAttribute> inputs, IEnumerable<IAFAttribute> outputs)
        {
            var instance = timeRule as Natural;
            if (instance as Natural == null)
                throw new ArgumentException("timeRule instance must be a Natural time rule");
            if (inputs == null)
                throw new ArgumentNullException("inputs");
            if (outputs == null)
                throw new ArgumentNullException("outputs");

            // Trigger-path matching runs before validation, so inputs that are not selected never
            // raise output or DataPipe errors.
            var trig = inputs.Where(i => instance.IsTriggeringInput(i, target, null));
            HashSet<IAFAttribute> outputHash = new HashSet<IAFAttribute>(outputs);
            return instance.FilterValidTriggeringInputs(trig, outputHash, true);
        }

        /// <summary>
        /// Gets an object, usually a static instance implementing the IPlugInTelemetryAggregator interface, that is responsible for creating telemetry per time rule.
        /// </summary>
        /// <returns>An object that implements the IPlugInTelemetryAggregator interface.</returns>
        public static object GetTelemetryAggregator()
        {
            return new PlugInStatisticsReporter(new NaturalStatisticsObserver());
        }

        /// <summary>
        /// If the client supports designated editor returns an instance of the editor.
        /// </summary>
        /// <typeparam name="T">The designated editor type requested by the client; i.e. NaturalTimeRuleEditorControl</typeparam>
        /// <returns>A concrete instance of the editor expected; otherwise null.</returns>
        public override T GetEditor<T>()
        {
            // check that the client expects the NaturalTimeRuleEditorControl and
            // return an instance otherwise null
            if (typeof(T).IsAssignableFrom(typeof(NaturalTimeRuleEditorControl)))
            {
                return new NaturalTimeRuleEditorControl() { DataContext = this } as T;
            }
            return null;
        }

        /// <summary>
        /// Gets the string that represents the value of the supplied error code.
        /// </summary>
        /// <param name="errorCode">The error code to be translated into a string.</param>
        /// <param name="info">The culture specific info.</param>
        /// <param name="args">Collection of arguments used in some error messages.</param>
        /// <returns>The error string associated with the specified error code.</returns>
        public override string ErrorToLocalizedString(int errorCode, CultureInfo info, params string[] args)
        {
            string res = Resources.Unknown;
            try
            {
                if (Enum.IsDefined(typeof(NaturalError), errorCode))
                {
                    string fmt = Resources.ResourceManager.GetString(Enum.GetName(typeof(NaturalError), errorCode), info);

                    // A null args array is replaced by an empty one so that format strings without
                    // placeholders still format.
                    if (args != null)
                        res = string.Format(info, fmt, args);
                    else
                        res = string.Format(info, fmt, Array.Empty<object>());
                }
                else
                {
                    res = Resources.ErrorCodeNotInNaturalErrorEnumeration;
                    ANTrace.TraceDetail(res);
                }
            }
            catch (ArgumentException e)
            {
                ANTrace.TraceError(e);
                res = e.Message;
            }
            catch (FormatException fe)
            {
                ANTrace.TraceError(fe);
                res = fe.Message;
            }

            return res;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Formats a collection of paths or expression in canonical format used by natural time rule.  This format is supplied to ConfigString property.
        /// </summary>
        /// <param name="triggeringPaths">Paths or expressions to input attributes relative to parent of the host analysis.</param>
        public void SetTriggeringInputPaths(IEnumerable<string> triggeringPaths)
        {
            if (triggeringPaths == null)
            {
                ConfigString = null;
                return;
            }

            string concatenatedPaths = string.Join(DelimiterCharacterString, triggeringPaths.Select(p => EnclosingCharacter + p + EnclosingCharacter));

            // An empty list would otherwise join to "", which reads as "trigger on any input"; a
            // lone ";" keeps the meaning "no triggering inputs".
            if (string.IsNullOrEmpty(concatenatedPaths))
            {
                ConfigString = DelimiterCharacterString;
            }
            else
            {
                ConfigString = concatenatedPaths;
            }
        }

        #endregion

        #region Internal Methods

        internal static string SanitizeToken(string tokenWithGuid)
        {
            // Removes every "{...};" run, such as an id followed by its delimiter; text with no
            // closing "};" is left unchanged.
            return Regex.Replace(tokenWithGuid.Trim(), @"\{[^}]*\};", string.Empty);
        }

        /// <summary>
        /// Breadth-first walk over this configuration and its children; an input appearing in more
        /// than one configuration is yielded once for each.
        /// </summary>
        internal static IEnumerable<CandidateInput> GetCandidateInputPaths(AFAnalysisRuleConfiguration analysisRuleConfiguration)
        {
            Queue<AFAnalysisRuleConfiguration> configurationsToExamine = null;

            while (analysisRuleConfiguration != null)
            {
                // The outputs are taken from each configuration on its own, so an input counts as
                // an output only when it is an output of that same configuration.
                HashSet<IAFAttribute> outputs = new HashSet<IAFAttribute>(analysisRuleConfiguration.GetOutputs());

                foreach (var ri in analysisRuleConfiguration.ResolvedInputs)
                {
                    if (IsExcludedFromTriggering(ri.Description))
                        continue;

                    switch (ri.InputType)
                    {
                        case AFAnalysisInputType.MultipleValues:
                            // this is the list analyses input

                            if (ri.AttributeList == null)
                                continue;

                            yield return new CandidateInput()
                            {
                                Path = ri.MappedPath,
                                DisplayName = ri.MappedPath,
                                TriggerQuality = TriggerQuality.Good,
                                Attribute = null
                            };                            
                            continue;
                        case AFAnalysisInputType.Attribute:
                        case AFAnalysisInputType.SingleValue:
                        case AFAnalysisInputType.Data:
                            if (ANAttributeHelper.IsIncludedForProcessing(ri.Attribute, true))
                            {
                                var inputAttr = ri.Attribute;
                                var quality = ValidateInput(inputAttr, outputs);

                                if (ri.MappedPath != null)
                                {
                                    yield return new CandidateInput()
                                    {
                                        Path = ri.MappedPath,
                                        DisplayName = GetRelativePath(inputAttr, analysisRuleConfiguration.Target),
                                        TriggerQuality = quality,
                                        Attribute = inputAttr
                                    };
                                }
                                else
                                {
                                    yield return new CandidateInput()
                                    {
                                        Path = (inputAttr as AFObject).GetPath(analysisRuleConfiguration.Target),
                                        DisplayName = GetRelativePath(inputAttr, analysisRuleConfiguration.Target),
                                        TriggerQuality = quality,
                                        Attribute = inputAttr
                                    };
                                }
                            }
                            continue;
                        default:
                            continue;
                    }
                }

                if (analysisRuleConfiguration.ChildAnalysisRuleConfiguration.Count > 0)
                {
                    if (configurationsToExamine == null)
                    {
                        configurationsToExamine = new Queue<AFAnalysisRuleConfiguration>();
                    }
                    foreach (var c in analysisRuleConfiguration.ChildAnalysisRuleConfiguration)
                    {
                        if (c != null)
                            configurationsToExamine.Enqueue(c);
                    }
                }

                if (configurationsToExamine == null || configurationsToExamine.Count == 0)
                    break;
                analysisRuleConfiguration = configurationsToExamine.Dequeue();
            }
        }

        internal static string GetRelativePath(IAFAttribute input, AFObject target)
        {
            if (input as AFAttributeTemplate != null)
            {
                // An attribute template is pathed relative to its own element template, not to the
                // target.
                return (input as AFAttributeTemplate).GetPath(AFEncodeType.DoubleQuoted, (input as AFAttributeTemplate).ElementTemplate);
            }
            else if (input as AFAttribute != null)
            {
                return (input as AFAttribute).GetPath(AFEncodeType.DoubleQuoted, target);
            }
            else
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, Resources.UnsupportedInput, input.Name));
        }

        internal static string GetMessageForTriggerStatus(TriggerQuality triggerStatus, string attributeIdentifier)
        {
            switch (triggerStatus)
            {
                case TriggerQuality.UnknownInput:
                    return Resources.InputUnknown;
                case TriggerQuality.Good:
                    return null;
                case TriggerQuality.InvalidDataPipeNotSupported:
                    return string.Format(Resources.InputDoesNotSupportDataPipe, attributeIdentifier);
                case TriggerQuality.InvalidUsedAsOutput:
                    return string.Format(Resources.InputUsedAsOutput, attributeIdentifier);
                default:
                    return string.Format(Resources.UnsupportedInput, attributeIdentifier);
            }
        }

        internal static TriggerQuality ValidateInput(IAFAttribute input, HashSet<IAFAttribute> outputs)
        {
            // Being an output takes precedence, so an attribute that is both an output and
            // DataPipe-capable is still rejected.
            if (outputs.Contains(input))
            {
                return TriggerQuality.InvalidUsedAsOutput;
            }
            else if (input as AFAttributeTemplate != null || (input as AFAttribute).TryIsSupportedDataMethod(AFDataMethods.DataPipe))
            {
                return TriggerQuality.Good;
            }
            else
            {
                return TriggerQuality.InvalidDataPipeNotSupported;
            }                        
        }

        #endregion

        #region Overridable and private methods

        protected override void ResolveConfiguration(AFObject target)
        {
            // When the rule triggers on any input, or no paths are set, there is nothing to
            // rewrite, and ConfigString is left unchanged.
            if (target == null || TriggeringPaths == null || TriggeringPaths.Count == 0)
                return;

            var updatedTriggerPaths = new HashSet<string>();
            foreach (string afPath in TriggeringPaths)
            {
                var obj = AFObject.FindObject(afPath, target);
                if (obj != null)
                {
                    var path = obj.GetPath(AFEncodeType.DoubleQuotedRelative, target);
                    if (path != null)
                        updatedTriggerPaths.Add(path);
                }
                else
                {
                    // it's not possible to resolve the path
                    var resolvedPath = Natural.SanitizeToken(afPath.Trim());
                    updatedTriggerPaths.Add(resolvedPath);
                }
            }

            // Listeners are raised before the rewritten paths are stored, so during the handler
            // ConfigString still holds the old value.
            if (NaturalChangedEvent != null)
                NaturalChangedEvent(this, new EventArgs());

            // This goes through the ConfigString setter, which clears the caches and saves only
            // when the new string differs.
            SetTriggeringInputPaths(updatedTriggerPaths);
        }

        static string WrapDoubleQuotes(string expression)
        {
            if (expression != null)
                return string.Format("\"{0}\"", expression);
            return expression;
        }

        static bool IsExcludedFromTriggering(string attributeMetadata)
        {
            if (attributeMetadata == null)
                return false;
            return RuntimeFeatures.GetEnumFeature<RuntimeFeatures.Input>(attributeMetadata, "Features").HasFlag(RuntimeFeatures.Input.NoTrigger);
        }

        static bool GetIsTriggeredOnAnyAndTriggerPaths(string configString, out HashSet<string> triggeringInputs)
        {
            // A null or empty config string means every input triggers; TriggeringPaths then
            // returns null, and callers must check IsTriggeredOnAnyInput before reading it.
            if (string.IsNullOrEmpty(configString))
            {
                triggeringInputs = null;
                return true;
            }

            // only honor the paths if they're non empty
            if (configString.Length >= 3)
            {
                triggeringInputs = new HashSet<string>(PathComparer);

                int posBegin = -1, posEnd = -1;

                // Walks the ';' separators; a segment is taken as a path only when it both starts
                // and ends with '"', and the quotes are dropped. Example: "\"a\";\"b\"" (length 9)
                // gives Substring(1,1)="a", then at the end Substring(5,1)="b".
                while (posEnd != configString.Length)
                {
                    // move the end position forward until you find the delimiter or the end of string
                    posEnd = configString.IndexOf(DelimiterCharacter, posEnd + 1);
                    if (posEnd == -1)
                        posEnd = configString.Length;

                    // there's a delimiter or the end of a path to consume
                    // end of the expression is a "
                    if (configString[posEnd - 1] == EnclosingCharacter)
                    {
                        // begin of the expression is a "
                        if (configString[posBegin + 1] == EnclosingCharacter)
                        {
                            string path = configString.Substring(posBegin + 2, posEnd - posBegin - 3);                            
                            triggeringInputs.Add(path);
                        }
                        // next path starts from where the previous one ended
                        posBegin = posEnd;
                    }
                }

                return false;
            }
            else
            {
                // The shared empty set is returned here, so callers must never add to the set they
                // get back.
                triggeringInputs = NoTriggeringPaths;
                return false;
            }
        }

        /// <summary>
        /// Only segments that resolve against the target are kept; segments that do not resolve are
        /// dropped without notice, so the result can be "" even when the input was not empty.
        /// </summary>
        string ResolveConfigString(string configValue)
        {
            var paths = configValue.Split(DelimiterCharacter);
            var upstreamPaths = new List<string>();

            AFObject targetCandidate = Analysis?.Target as AFObject;
            if (targetCandidate == null)
                targetCandidate = AnalysisTemplate?.Target;
            AFObject target = targetCandidate;

            if (target != null)
            {
                foreach (string configPath in paths)
                {
                    var obj = AFObject.FindObject(configPath, target);
                    if (obj != null)
                    {
                        var path = obj.GetPath(AFEncodeType.DoubleQuotedRelative, target);
                        if (path != null)
                            upstreamPaths.Add(WrapDoubleQuotes(path));
                    }
                }
                // A result of "" is stored as an empty config, which means "trigger on any input".
                return string.Join(DelimiterCharacterString, upstreamPaths);
            }
            // cannot really resolve a path to something meaningful if there's no target
            return null;
        } 

        IEnumerable<IAFAttribute> FilterValidTriggeringInputs(IEnumerable<IAFAttribute> inputs, HashSet<IAFAttribute> outputs, bool throwOnTriggerErrors)
        {
            if (inputs == null)
                throw new ArgumentNullException("inputs");
            if (outputs == null)
                throw new ArgumentNullException("outputs");

            // When the rule triggers on any input, a bad input is skipped rather than thrown on,
            // because the rule still has other inputs to choose from.
            bool allTriggering = !IsTriggeredOnAnyInput;

            bool foundDataPipeError = false;
            bool foundOutputError = false;
            List<IAFAttribute> validInputs = null;

            foreach (IAFAttribute input in inputs)
            {
                // Null entries are skipped, so they never count as errors.
                if (input == null)
                    continue;

                switch (ValidateInput(input, outputs))
                {
                    case TriggerQuality.Good:
                        if (validInputs == null)
                        {
                            validInputs = new List<IAFAttribute>();
                        }
                        validInputs.Add(input);
                        break;
                    case TriggerQuality.InvalidDataPipeNotSupported:
                        if (allTriggering && throwOnTriggerErrors)
                        {
                            string msg = ErrorToLocalizedString((int)NaturalError.UsedAsInputNotDataPipe, CultureInfo.InvariantCulture, input.Name);
                            throw new AFAnalysisException((int)AFAnalysisError.InputNotDataPipe, msg, input.Name);
                        }
                        foundDataPipeError = true;
                        break;
                    case TriggerQuality.InvalidUsedAsOutput:
                        if (allTriggering && throwOnTriggerErrors)
                        {
                            string msg = ErrorToLocalizedString((int)NaturalError.UsedAsInputNotDataPipe, CultureInfo.InvariantCulture, input.Name);
                            throw new AFAnalysisException((int)AFAnalysisError.InputIsOutput, msg, input.Name);
                        }
                        foundOutputError = true;
                        break;
                    default:
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, Resources.UnsupportedInput, input.Name));
                }
            }

            // No good input was found; with throwing turned off the caller gets an empty sequence,
            // otherwise the error code says why, with output misuse checked first.
            if (validInputs == null)
            {
                int errorCode = 0;
                if (!throwOnTriggerErrors)
                    return NoInputs;
                else if (foundOutputError)
                    errorCode = (int)NaturalError.UsedAsInputNotDataPipe;
                else if (foundDataPipeError)
                    errorCode = (int)NaturalError.InputNotDataPipe;
                else if (allTriggering)
                    errorCode = (int)NaturalError.InputsNullOrNotFound;
                else
                    errorCode = (int)NaturalError.TriggerInputsEmpty;
                throw new AFAnalysisException(errorCode, ErrorToLocalizedString(errorCode, CultureInfo.InvariantCulture));
            }

            return validInputs;
        }

        #endregion

        #region TimeRule Overrides

        /// <summary>
        /// Falls back to the simple null check in IsConfigured when the loaded AF SDK lacks the
        /// types or methods that the validation check relies on.
        /// </summary>
        bool TryCheckStatePassingConfiguration(out bool isConfigured)
        {
            try
            {
                return TryCheckStatePassingConfigurationWithNewTypes(out isConfigured);
            }
            catch (TypeLoadException)
            {
                isConfigured = false;
                return false;
            }
            catch (MissingMethodException)
            {
                isConfigured = false;
                return false;
            }
        }

        bool TryCheckStatePassingConfigurationWithNewTypes(out bool isConfigured)
        {
            AFAnalysisRule rule;
            if (Analysis != null)
                rule = Analysis.AnalysisRule;
            else if (AnalysisTemplate != null)
                rule = AnalysisTemplate.AnalysisRule;
            else
                rule = null;

            // The C# compiler demands that the type of an outer expression be compatible with the type of its inner expressions.
            // To avoid a type load exception we must wait until runtime to dereference the types with the new enum value.
            if (rule != null && ((AFAnalysisRuleSupportedBehaviors)rule.SupportedBehaviors).HasFlag(AFAnalysisRuleSupportedBehaviors.SupportsConfigurationValidation))
            {
                var config = rule.GetConfiguration();

                try
                {
                    // Any() forces the lazy candidate walk and the filtering to run inside this
                    // try, so errors that come from the configuration are caught here.
                    isConfigured = GetTriggeringInputs(this, config).Any();
                }
                catch (InvalidOperationException)
                {
                    // a certain part of the configuration is wrong making the analysis unable
                    // to determine the candidate triggering inputs; this is likely due to 
                    // output attributes that the analysis writes to.
                    isConfigured = false;
                }

                // Returns true whenever the rule could be checked, even when the answer is "not
                // configured".
                return true;
            }
            else
            {
                isConfigured = false;
                return false;
            }
        }

        IEnumerable<IAFAttribute> GetCurrentTriggeringInputs()
        {
            AFAnalysisRule rule;
            if (Analysis != null)
                rule = Analysis.AnalysisRule;
            else if (AnalysisTemplate != null)
                rule = AnalysisTemplate.AnalysisRule;
            else
                rule = null;

            if (rule != null)
            {
                var config = rule.GetConfiguration();
                return GetTriggeringInputs(this, config);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same breadth-first walk as GetCandidateInputPaths, but it filters by the configured
        /// trigger paths and expands list inputs into their attributes.
        /// </summary>
        IEnumerable<IAFAttribute> GetCandidateInputs(AFAnalysisRuleConfiguration analysisRuleConfiguration)
        {
            Queue<AFAnalysisRuleConfiguration> configurationsToExamine = null;

            while (analysisRuleConfiguration != null)
            {
                foreach (var ri in analysisRuleConfiguration.ResolvedInputs)
                {
                    if (IsExcludedFromTriggering(ri.Description))
                        continue;

                    switch (ri.InputType)
                    {
                        case AFAnalysisInputType.MultipleValues:
                            // this is the list analyses input

                            if (!IsTriggeringInput(ri.AttributeList, analysisRuleConfiguration.Target, ri.Description, ri.MappedPath))
                                continue;

                            foreach (var r in ri.AttributeList)
                            {
                                yield return r;
                            }
                            continue;
                        case AFAnalysisInputType.Attribute:
                        case AFAnalysisInputType.SingleValue:
                        case AFAnalysisInputType.Data:
                            if (IsTriggeringInput(ri.Attribute, analysisRuleConfiguration.Target, ri.Description, ri.MappedPath))
                                yield return ri.Attribute;
                            continue;
                        default:
                            continue;
                    }
                }

                if (analysisRuleConfiguration.ChildAnalysisRuleConfiguration.Count > 0)
                {
                    if (configurationsToExamine == null)
                    {
                        configurationsToExamine = new Queue<AFAnalysisRuleConfiguration>();
                    }
                    foreach (var c in analysisRuleConfiguration.ChildAnalysisRuleConfiguration)
                    {
                        if (c != null)
                            configurationsToExamine.Enqueue(c);
                    }
                }
                if (configurationsToExamine == null || configurationsToExamine.Count == 0)
                    break;
                analysisRuleConfiguration = configurationsToExamine.Dequeue();
            }
        }

        /// <summary>
        /// Metadata that marks an input as no-trigger always wins, even when the rule triggers on
        /// any input.
        /// </summary>
        bool IsTriggeringInput(object input, AFObject target, string metadata, string mappedPath = null)
        {
            if (input == null || IsExcludedFromTriggering(metadata))
                return false;
            if (IsTriggeredOnAnyInput)
                return true;
            // A stored path matches either the mapped path or the attribute path relative to the
            // target, compared without regard to case.
            if (mappedPath != null && TriggeringPaths.Contains(mappedPath))
                return true;
            var attribute = input as AFObject;
            if (attribute != null && TriggeringPaths.Contains(attribute.GetPath(target))) 
                return true;
            return false;
        } 

        #endregion
    }
}
