using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// The base class of every data reference plug-in. A data reference tells an
    /// <see cref="AFAttribute"/> where its value comes from: a PI Point, a table, a formula over
    /// other attributes, and so on.
    /// </summary>
    /// <remarks>
    /// <para>A plug-in overrides <see cref="ConfigString"/>, <see cref="SupportedMethods"/> and
    /// <see cref="GetValue(object, object, AFAttributeList, AFValues)"/>, and, when it can do better than
    /// one call per time, the other data methods. The base class implements every data method
    /// from <see cref="GetValue(object, object, AFAttributeList, AFValues)"/> and
    /// <see cref="GetValues"/>, so a plug-in that only knows a single value still answers
    /// interpolated, recorded and summary requests.</para>
    /// <para>When the plug-in changes its configuration it calls <see cref="SaveConfigChanges"/>,
    /// which stores the new config string on the attribute or attribute template it belongs to.</para>
    /// </remarks>
    [Serializable]
    [DebuggerDisplay("{GetType().Name}: '{ConfigString}'")]
    public abstract class AFDataReference : AFObject, IAFNamedObject, IComparable<AFDataReference>
    {
        #region Nested Types

        /// <summary>
        /// Marks a data reference plug-in whose values depend on the attribute's own stored value,
        /// so that value is loaded and exported with the attribute.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
        public sealed class UsesInternalAFValueAttribute : Attribute
        {
            /// <summary>
            /// Creates the attribute.
            /// </summary>
            /// <param name="value">True when the plug-in uses the attribute's own value.</param>
            public UsesInternalAFValueAttribute(bool value)
            {
                Value = value;
            }

            /// <summary>
            /// True when the plug-in uses the attribute's own value.
            /// </summary>
            public bool Value { get; }
        }

        /// <summary>
        /// The contexts worked out for one call of <see cref="GetValue(object, bool?)"/>: the case
        /// or analysis, and the time or time range the data reference supports.
        /// </summary>
        private sealed class CallContext
        {
            public CallContext(object context, object timeContext)
            {
                Context = context;
                TimeContext = timeContext;
            }

            public object Context { get; }
            public object TimeContext { get; }
        }

        #endregion

        #region Static Members

        /// <summary>
        /// The lookup of data reference plug-ins used by storage that has no PI System yet. It finds
        /// nothing by ID; a plug-in object is kept as given.
        /// </summary>
        internal static readonly AFDeferredObjectLookup<AFPlugIn> NoSystemDeferredDataReferenceLookup =
            new AFDeferredObjectLookup<AFPlugIn>(id => null, plugIn => false);

        /// <summary>
        /// The lookup of units of measure used by storage that has no PI System.
        /// </summary>
        internal static readonly AFDeferredObjectLookup<UOM> NoSystemDeferredUOMLookup =
            new AFDeferredObjectLookup<UOM>(id => null, uom => false);

        /// <summary>
        /// Returns true when the plug-in is marked with <see cref="UsesInternalAFValueAttribute"/>.
        /// </summary>
        public static bool UsesInternalAFValue(AFPlugIn plugIn)
        {
            return plugIn != null && plugIn.UsesInternalAFValue;
        }

        /// <summary>
        /// Returns the PI Point data reference plug-in of the PI System, or of the default PI
        /// System when none is given.
        /// </summary>
        public static AFPlugIn GetPIPointDataReference(PISystem system = null)
        {
            system = system ?? new PISystems().DefaultPISystem;
            if (system == null)
                return null;
            return AFPlugIn.FindDRPlugIn(system, AFConstants.PIPOINT_DR_PLUGIN_ID);
        }

        /// <summary>
        /// Replaces the substitution parameters (such as %Element% or %Attribute%) of a
        /// configuration string, relative to the attribute or template of the data reference.
        /// </summary>
        /// <param name="input">The text with substitution parameters.</param>
        /// <param name="dataReference">The data reference whose attribute or template is the reference point.</param>
        /// <param name="context">The case or event frame context, if any.</param>
        /// <param name="timeContext">The time or time range context, if any.</param>
        /// <returns>The text with the parameters replaced.</returns>
        public static string SubstituteParameters(string input, AFDataReference dataReference, object context, object timeContext)
        {
            if (string.IsNullOrEmpty(input) || input.IndexOf('%') < 0)
                return input;

            AFObject item = (AFObject)dataReference?.Attribute ?? dataReference?.Template;
            return AFNameSubstitution.ResolveNameInternal(input, null,
                provider: CultureInfo.InvariantCulture,
                owner: dataReference?.Database,
                item: item,
                dr: dataReference,
                dataReferenceDefinedByTemplate: dataReference != null && dataReference.Attribute == null && dataReference.Template != null,
                timeContextWasNull: timeContext == null,
                context: context,
                timeContext: timeContext,
                needToTrim: false,
                replaceBlockedChars: false);
        }

        /// <summary>
        /// Evenly spaced timestamps over the range: the start, the end, and numberOfIntervals - 1
        /// times between them.
        /// </summary>
        protected internal static IList<AFTime> GenerateEvenTimestamps(AFTimeRange timeRange, int numberOfIntervals)
        {
            return AFData.GenerateEvenTimestamps(timeRange, numberOfIntervals);
        }

        /// <summary>
        /// The recorded values at the times in Auto mode, for a data reference that does not
        /// implement <see cref="RecordedValuesAtTimes"/> itself.
        /// </summary>
        internal static AFValues AutoValuesAtTimesInternal(AFAttribute attribute, IList<AFTime> times, AFAttributeList inputAttributes, AFValues[] inputValues, UOM desiredUOM)
        {
            AFDataReference dataReference = attribute?.DataReference;
            if (dataReference == null)
                throw new ArgumentNullException(nameof(attribute));

            AFValues values = dataReference.DefaultRecordedValuesAtTimes(times, AFRetrievalMode.Auto, inputAttributes, inputValues);
            foreach (AFValue value in values)
                AFValueConverter.UpdateForAttribute(value, attribute, desiredUOM, true, true);
            values.SetAttribute(attribute, false);
            return values;
        }

        #endregion

        #region Construction

        /// <summary>
        /// Counts from 1, so an instance is initializing until <see cref="Initialize"/> has set it up.
        /// </summary>
        private int _isInitializing = 1;
        private AFAttribute _attribute;
        private AFAttributeTemplate _template;
        private AFPlugIn _plugIn;
        private string _configString;
        private readonly string _description;

        /// <summary>
        /// Creates a data reference. The plug-in host sets it up for its attribute.
        /// </summary>
        protected AFDataReference()
            : base(Guid.Empty)
        {
            StorageForName = AFName.GenerateUniqueName;
        }

        /// <summary>
        /// Creates a data reference with a name and a description, for a data reference that does
        /// not come from a registered plug-in.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        protected AFDataReference(string name, string description)
            : base(Guid.Empty)
        {
            StorageForName = AFName.Create(name ?? string.Empty);
            _description = description;
        }

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.DataReference; }
        }

        internal sealed override AFName StorageForName { get; set; }
        internal override bool StorageForIsDeleted { get; set; }
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        /// <summary>
        /// Sets the data reference up for its attribute or attribute template and applies the
        /// configuration string. A failure of the plug-in to take the configuration is traced and
        /// leaves it unconfigured.
        /// </summary>
        internal void Initialize(AFAttributeTemplate template, AFAttribute attribute, AFPlugIn plugIn, Guid id, string configString)
        {
            ID = id;
            if (attribute != null)
            {
                if (attribute.Database != null)
                    MyDatabase = attribute.Database;
                else
                    PISystem = attribute.PISystem;
            }
            else if (template != null)
            {
                if (template.Database != null)
                    MyDatabase = template.Database;
                else
                    PISystem = template.PISystem;
            }

            if (plugIn != null)
            {
                _plugIn = plugIn;
                if (PISystem == null)
                    PISystem = plugIn.PISystem;
                if (AFSupport.StringCompare(MyName, "*", true))
                    StorageForName = AFName.Create(plugIn.Name);
            }

            // The overridable setters run, so a plug-in resets what it derived from them.
            Template = template;
            Attribute = attribute;

            try
            {
                ConfigString = string.IsNullOrEmpty(configString) ? ConfigStringStored : configString;
            }
            catch (MissingMethodException) { throw; }
            catch (MissingMemberException) { throw; }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled)
                    AFETWTrace.WriteError(ex);
            }

            FinishInitializing();
        }

        /// <summary>
        /// True while the data reference is being set up, or while its configuration is being
        /// saved. Config changes made meanwhile are not written back to the attribute.
        /// </summary>
        public bool IsInitializing
        {
            [DebuggerStepThrough]
            get { return _isInitializing != 0; }
        }

        /// <summary>
        /// Marks the data reference as initializing.
        /// </summary>
        /// <returns>True if it was not initializing already.</returns>
        internal bool StartInitializing()
        {
            return Interlocked.CompareExchange(ref _isInitializing, 1, 0) == 0;
        }

        internal void FinishInitializing()
        {
            Interlocked.Exchange(ref _isInitializing, 0);
        }

        #endregion

        #region Context

        /// <summary>
        /// Gets or sets the attribute this data reference provides values for. Null for the data
        /// reference of an attribute template.
        /// </summary>
        public virtual AFAttribute Attribute
        {
            get { return _attribute; }
            set { _attribute = value; }
        }

        /// <summary>
        /// Gets or sets the attribute template this data reference is defined on. Null for the
        /// data reference of an attribute.
        /// </summary>
        public virtual AFAttributeTemplate Template
        {
            get { return _template; }
            set { _template = value; }
        }

        /// <summary>
        /// Gets the plug-in this data reference was created from.
        /// </summary>
        public AFPlugIn PlugIn
        {
            get { return _plugIn; }
        }

        /// <summary>
        /// Gets the name of the data reference, which is the plug-in name.
        /// </summary>
        public virtual string Name
        {
            [DebuggerStepThrough]
            get { return MyName; }
        }

        /// <summary>
        /// Gets the description of the data reference.
        /// </summary>
        public virtual string Description
        {
            get { return _plugIn?.Description ?? _description ?? string.Empty; }
        }

        /// <summary>
        /// Gets the database of the attribute or template.
        /// </summary>
        public AFDatabase Database
        {
            get { return _attribute?.Database ?? _template?.Database ?? MyDatabase; }
        }

        /// <summary>
        /// Gets the PI System of the attribute or template, or null when there is none. Unlike
        /// <see cref="AFObject.PISystem"/> this never throws.
        /// </summary>
        protected PISystem SafeGetPISystem
        {
            get
            {
                try
                {
                    return _attribute?.PISystem ?? _template?.PISystem ?? PISystem;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the path of the attribute or template, used in messages.
        /// </summary>
        public string Path
        {
            get
            {
                if (_attribute != null)
                    return _attribute.GetPath();
                if (_template != null)
                    return _template.GetPath();
                return Name;
            }
        }

        /// <summary>
        /// Finds an attribute by a path relative to this data reference's attribute, as used in
        /// configuration strings: "|Child", ".." or "\\Element|Attribute".
        /// </summary>
        protected internal AFAttribute GetAttribute(string path)
        {
            if (string.IsNullOrEmpty(path) || _attribute == null)
                return null;
            return _attribute.GetAttributeUsingDataReferencePathEvaluation(path)
                ?? AFAttribute.FindAttribute(path, _attribute);
        }

        /// <summary>
        /// Finds an attribute template by a path relative to this data reference's template.
        /// </summary>
        protected internal AFAttributeTemplate GetAttributeTemplate(string path)
        {
            if (string.IsNullOrEmpty(path) || _template == null)
                return null;
            return AFObject.FindObject(path, _template) as AFAttributeTemplate;
        }

        #endregion

        #region Configuration

        /// <summary>
        /// Gets or sets the configuration string of the data reference.
        /// </summary>
        public virtual string ConfigString
        {
            get { return _configString; }
            set { _configString = value; }
        }

        /// <summary>
        /// Gets the configuration string as stored on the attribute, or inherited from its template,
        /// before the plug-in read it.
        /// </summary>
        public string ConfigStringStored
        {
            get
            {
                if (_attribute != null)
                {
                    string stored = _attribute.PlugInConfigString;
                    if (stored == null)
                    {
                        AFAttributeTemplate template = _attribute.Template;
                        if (template != null && !template.IsDeleted && Equals(template.DataReferencePlugIn, _plugIn))
                            return AFObject.NonNullString(template.PlugInConfigString);
                    }
                    return AFObject.NonNullString(stored);
                }
                if (_template != null)
                    return AFObject.NonNullString(_template.PlugInConfigString);
                return AFObject.NonNullString(_configString);
            }
        }

        /// <summary>
        /// Stores the current <see cref="ConfigString"/> on the attribute or attribute template, checking
        /// it out first. A plug-in calls this whenever its configuration changes. Nothing is written
        /// while the data reference is initializing.
        /// </summary>
        protected void SaveConfigChanges()
        {
            string configString = ConfigString;
            if (string.Equals(configString, ConfigStringStored, StringComparison.Ordinal))
                return;
            if (!StartInitializing())
                return;

            bool raiseEvents = InitEventItems();
            try
            {
                if (_attribute != null)
                {
                    AFAttributeTemplate template = _attribute.Template;
                    // The same text as the template's leaves the attribute inheriting it.
                    string newValue = (template != null && Equals(template.DataReferencePlugIn, _plugIn)
                        && string.Equals(configString, template.PlugInConfigString, StringComparison.Ordinal)) ? null : configString;
                    if (!string.Equals(_attribute.PlugInConfigString, newValue, StringComparison.Ordinal))
                    {
                        _attribute.AutoCheckOut(null, false, true, true, true);
                        _attribute.PlugInConfigString = newValue;
                        _attribute.AddValueChangedEvent();
                    }
                }
                else if (_template != null)
                {
                    _template.AutoCheckOut(null, false, true, true, true);
                    _template.PlugInConfigString = configString;
                }
                else
                {
                    _configString = configString;
                }
            }
            finally
            {
                FinishInitializing();
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Gets the type of the editor the user interface shows for the configuration, or null.
        /// </summary>
        public virtual Type EditorType
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the type of the editor the user interface shows for the attribute's value, or null
        /// when the value has no editor of its own.
        /// </summary>
        public virtual Type ValueEditorType
        {
            get { return null; }
        }

        /// <summary>
        /// Gets whether the data reference is configured well enough to give values.
        /// </summary>
        public virtual bool IsConfigured
        {
            get { return !string.IsNullOrEmpty(ConfigString); }
        }

        /// <summary>
        /// Gets a short text about the data reference for the user interface.
        /// </summary>
        public virtual string GetToolTip()
        {
            return AFObject.NonNullString(ConfigString);
        }

        /// <summary>
        /// Creates or repairs what the configuration refers to, such as a PI Point. The base class
        /// has nothing to create.
        /// </summary>
        public virtual void CreateConfig()
        {
        }

        /// <summary>
        /// Returns the configuration string.
        /// </summary>
        public override string ToString()
        {
            return ConfigString;
        }

        #endregion

        #region Capabilities

        /// <summary>
        /// Gets the contexts in which the data reference can give values.
        /// </summary>
        public virtual AFDataReferenceContext SupportedContexts
        {
            get { return AFDataReferenceContext.Time; }
        }

        /// <summary>
        /// Gets the kinds of access the data reference provides.
        /// </summary>
        public virtual AFDataReferenceMethod SupportedMethods
        {
            get { return AFDataReferenceMethod.GetValue; }
        }

        /// <summary>
        /// Gets the data methods the data reference supports; by default those that follow from
        /// <see cref="SupportedMethods"/>.
        /// </summary>
        public virtual AFDataMethods SupportedDataMethods
        {
            get { return DefaultSupportedDataMethods; }
        }

        /// <summary>
        /// Gets the data methods that the base class implements on top of the methods in
        /// <see cref="SupportedMethods"/>.
        /// </summary>
        protected AFDataMethods DefaultSupportedDataMethods
        {
            get { return GetDefaultSupportedDataMethods(SupportedMethods); }
        }

        private static AFDataMethods GetDefaultSupportedDataMethods(AFDataReferenceMethod methods)
        {
            AFDataMethods dataMethods = AFDataMethods.None;
            if ((methods & (AFDataReferenceMethod.GetValue | AFDataReferenceMethod.GetValues)) != 0)
            {
                dataMethods |= AFDataMethods.InterpolatedValue | AFDataMethods.InterpolatedValues | AFDataMethods.InterpolatedValuesAtTimes
                    | AFDataMethods.RecordedValue | AFDataMethods.RecordedValuesAtTimes
                    | AFDataMethods.Summary | AFDataMethods.Summaries | AFDataMethods.Asynchronous;
            }
            if ((methods & AFDataReferenceMethod.GetValues) != 0)
                dataMethods |= AFDataMethods.RecordedValues | AFDataMethods.RecordedValuesByCount | AFDataMethods.PlotValues;
            if ((methods & AFDataReferenceMethod.SetValue) != 0)
                dataMethods |= AFDataMethods.UpdateValue;
            return dataMethods;
        }

        /// <summary>
        /// Tells whether the base class implements the data method(s) for this data reference.
        /// </summary>
        protected bool IsDefaultSupportedDataMethod(AFDataMethods dataMethod)
        {
            AFDataMethods defaults = DefaultSupportedDataMethods;
            return (defaults & dataMethod) == dataMethod;
        }

        /// <summary>
        /// Lets a plug-in decide whether a data method is supported in its current configuration.
        /// Null leaves the decision to <see cref="SupportedDataMethods"/>.
        /// </summary>
        protected virtual bool? IsSupportedDataMethod(AFDataMethods dataMethod)
        {
            return null;
        }

        /// <summary>
        /// Tells whether all of the data methods are supported.
        /// </summary>
        /// <param name="dataMethods">The data methods.</param>
        /// <param name="isRdaSupported">Set to whether the data reference supports any data method.</param>
        internal bool IsSupportedDataMethod(AFDataMethods dataMethods, out bool isRdaSupported)
        {
            AFDataMethods supported = SupportedDataMethods;
            isRdaSupported = supported != AFDataMethods.None;
            bool? answer = IsSupportedDataMethod(dataMethods);
            if (answer.HasValue)
                return answer.Value;
            return (supported & dataMethods) == dataMethods;
        }

        /// <summary>
        /// Throws when a data method is not supported.
        /// </summary>
        internal void CheckDataMethodSupport(AFDataMethods dataMethods)
        {
            if (!IsSupportedDataMethod(dataMethods, out bool _))
            {
                AFDataMethods missing = dataMethods & ~SupportedDataMethods;
                throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_DATA_METHOD_NOT_SUPPORTED,
                    missing == AFDataMethods.None ? dataMethods : missing, Path));
            }
        }

        /// <summary>
        /// Whether values of this data reference must not be cached. True for a data reference whose
        /// values change without an event that would refresh a cache.
        /// </summary>
        protected virtual bool IsCacheNotSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Whether values of this data reference, or of any of its inputs, cannot be cached.
        /// </summary>
        internal bool CheckCacheNotSupported(AttributeDependencies inputs)
        {
            if (IsCacheNotSupported)
                return true;
            // Any source among the inputs, however deep, that cannot be cached makes the
            // calculation uncachable too.
            return inputs?.SourceInputs?.Any(input => input?.DataReference?.IsCacheNotSupported ?? false) ?? false;
        }

        /// <summary>
        /// Gets how the data reference is reached for bulk calls of its plug-in.
        /// </summary>
        internal DataReferenceSource DataSource
        {
            get { return _plugIn?.DataSource ?? DataReferenceSource.NoBulkCalls; }
        }

        #endregion

        #region Value Properties

        /// <summary>
        /// Gets the unit of measure of the values as the data reference reads them, or null when they
        /// are in the attribute's default unit.
        /// </summary>
        public virtual UOM UOM
        {
            get { return null; }
            set
            {
                // A data reference whose unit can be configured overrides the setter.
                throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_SET_TO_NULL, nameof(UOM)));
            }
        }

        /// <summary>
        /// Gets whether the values are step values (held until the next value) rather than
        /// interpolated between events.
        /// </summary>
        public virtual bool Step
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the bottom of the range of the values, for display.
        /// </summary>
        public virtual double Zero
        {
            get { return 0.0; }
        }

        /// <summary>
        /// Gets the size of the range of the values, for display.
        /// </summary>
        public virtual double Span
        {
            get { return 100.0; }
        }

        /// <summary>
        /// Gets the number of digits to display, or null to use the attribute's setting.
        /// </summary>
        public virtual int? DisplayDigits
        {
            get { return null; }
        }

        /// <summary>
        /// Gets or sets the PI Point the data reference reads. The base class reads no PI Point.
        /// </summary>
        public virtual PIPoint PIPoint
        {
            get { return null; }
            set { throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_DATA_METHOD_NOT_SUPPORTED, nameof(PIPoint), Path)); }
        }

        /// <summary>
        /// Gets the time source of the data, by default the PI System.
        /// </summary>
        public virtual object ServerTimeSource
        {
            get { return SafeGetPISystem; }
        }

        /// <summary>
        /// Gets the current time of the data source.
        /// </summary>
        public virtual AFTime ServerTime
        {
            get { return SafeGetPISystem?.ServerTime ?? AFTime.Now; }
        }

        /// <summary>
        /// Gets the time zone of the data source.
        /// </summary>
        public virtual AFTimeZone ServerTimeZone
        {
            get { return SafeGetPISystem?.ServerTimeZone ?? AFTimeZone.CurrentAFTimeZone; }
        }

        /// <summary>
        /// Gets the attributes whose values the data reference computes its value from, or null
        /// when it reads a source directly.
        /// </summary>
        /// <param name="context">The case or analysis context, if any.</param>
        public virtual AFAttributeList GetInputs(object context)
        {
            return null;
        }

        #endregion

        #region Reading Values

        /// <summary>
        /// Gets the value at the time context.
        /// </summary>
        /// <param name="context">The case or analysis context, or null.</param>
        /// <param name="timeContext">An <see cref="AFTime"/>, an <see cref="AFTimeRange"/>, or null for the current value.</param>
        /// <param name="inputAttributes">The inputs of <see cref="GetInputs"/>, or null.</param>
        /// <param name="inputValues">The values of the inputs, in the same order.</param>
        public virtual AFValue GetValue(object context, object timeContext, AFAttributeList inputAttributes, AFValues inputValues = null)
        {
            throw CreateNotSupportedError(AFDataReferenceMethod.GetValue);
        }

        /// <summary>
        /// Gets the value for a call context from <see cref="DetermineTimeContext(AFAnalysis, object)"/>.
        /// </summary>
        internal AFValue GetValue(object context, bool? usePlugInTimeout)
        {
            CallContext callContext = context as CallContext ?? new CallContext(null, context);
            return GetValue(callContext.Context, callContext.TimeContext, null, null);
        }

        /// <summary>
        /// Works out what this data reference is called with for a query: the time context it
        /// supports, and the case.
        /// </summary>
        internal object DetermineTimeContext(AFAttribute attribute, AFAnalysis analysis, Data.Query.SingleValueQuery query)
        {
            object timeContext = query?.GetTimeContextForCall(SupportedContexts, true);
            return DetermineTimeContext(analysis, timeContext);
        }

        /// <summary>
        /// Fits the time context to the contexts this data reference supports: a time range is
        /// reduced to its end time for one that supports times only, and a time is dropped for one
        /// that supports neither.
        /// </summary>
        internal object DetermineTimeContext(AFAnalysis analysis, object timeContext)
        {
            AFDataReferenceContext contexts = SupportedContexts;
            if (timeContext is AFTimeRange range && !contexts.HasFlag(AFDataReferenceContext.TimeRange))
                timeContext = contexts.HasFlag(AFDataReferenceContext.Time) ? (object)range.EndTime : null;
            else if (timeContext is AFTime && !contexts.HasFlag(AFDataReferenceContext.Time))
                timeContext = null;

            object context = (analysis != null && contexts.HasFlag(AFDataReferenceContext.Analysis)) ? analysis : null;
            return new CallContext(context, timeContext);
        }

        /// <summary>
        /// Lets a data reference answer from the values a data provider holds, such as the snapshot
        /// of a PI Point in a data cache.
        /// </summary>
        /// <returns>True if the value was found.</returns>
        protected virtual bool TryGetValue(object context, object timeContextArg, IAFDataProvider dataProvider, out AFValue value)
        {
            value = null;
            return false;
        }

        internal bool TryGetValueFromDataProvider(object context, object timeContext, IAFDataProvider dataProvider, out AFValue value)
        {
            if (dataProvider == null)
            {
                value = null;
                return false;
            }
            return TryGetValue(context, timeContext, dataProvider, out value);
        }

        /// <summary>
        /// Gets values over a time range. A positive numberOfValues asks for that many evenly spaced
        /// values, a negative one for that many interpolated values, and zero for the values the
        /// source has in the range. The base class evaluates <see cref="GetValue(object, object, AFAttributeList, AFValues)"/>
        /// at the start and end times, or at evenly spaced times.
        /// </summary>
        public virtual AFValues GetValues(object context, AFTimeRange timeRange, int numberOfValues, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            int count = Math.Abs(numberOfValues);
            IList<AFTime> times;
            if (count == 1)
                times = new[] { timeRange.StartTime };
            else if (count > 1)
                times = GenerateEvenTimestamps(timeRange, count - 1);
            else
                times = InputTimes(timeRange, inputValues) ?? GenerateEvenTimestamps(timeRange, 1);

            AFValues values = new AFValues(times.Count);
            foreach (AFTime time in times)
                values.Add(GetValue(context, time, inputAttributes, InputValuesAt(inputValues, time, AFRetrievalMode.Auto)));
            values.SetAttribute(Attribute, false);
            return values;
        }

        /// <summary>
        /// Gets the interpolated value at the time.
        /// </summary>
        public virtual AFValue InterpolatedValue(AFTime time, AFAttributeList inputAttributes, AFValues inputValues)
        {
            return GetValue(null, time, inputAttributes, inputValues);
        }

        /// <summary>
        /// Gets the recorded value at, before or after the time.
        /// </summary>
        public virtual AFValue RecordedValue(AFTime time, AFRetrievalMode mode, AFAttributeList inputAttributes, AFValues inputValues)
        {
            return GetValue(null, time, inputAttributes, inputValues);
        }

        /// <summary>
        /// Gets interpolated values at the times.
        /// </summary>
        public virtual AFValues InterpolatedValuesAtTimes(IList<AFTime> times, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            CheckNoFilter(filterExpression);
            if (times == null)
                throw new ArgumentNullException(nameof(times));

            AFValues values = new AFValues(times.Count);
            for (int i = 0; i < times.Count; i++)
                values.Add(InterpolatedValue(times[i], inputAttributes, InputValuesAt(inputValues, i, times[i], AFRetrievalMode.Auto)));
            values.SetAttribute(Attribute, false);
            return values;
        }

        /// <summary>
        /// Gets numberOfValues evenly spaced interpolated values over the range.
        /// </summary>
        public virtual AFValues InterpolatedValuesByCount(AFTimeRange timeRange, int numberOfValues, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            if (numberOfValues < 1)
                throw new ArgumentOutOfRangeException(nameof(numberOfValues));
            IList<AFTime> times = numberOfValues == 1 ? new[] { timeRange.StartTime } : GenerateEvenTimestamps(timeRange, numberOfValues - 1);
            return InterpolatedValuesAtTimes(times, filterExpression, includeFilteredValues, inputAttributes, inputValues);
        }

        /// <summary>
        /// Gets the recorded values at the times.
        /// </summary>
        public virtual AFValues RecordedValuesAtTimes(IList<AFTime> times, AFRetrievalMode mode, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            return DefaultRecordedValuesAtTimes(times, mode, inputAttributes, inputValues);
        }

        private AFValues DefaultRecordedValuesAtTimes(IList<AFTime> times, AFRetrievalMode mode, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            if (times == null)
                throw new ArgumentNullException(nameof(times));

            AFValues values = new AFValues(times.Count);
            for (int i = 0; i < times.Count; i++)
                values.Add(RecordedValue(times[i], mode, inputAttributes, InputValuesAt(inputValues, i, times[i], mode)));
            values.SetAttribute(Attribute, false);
            return values;
        }

        /// <summary>
        /// Gets the recorded values in the range. The base class uses the event times of the inputs,
        /// or <see cref="GetValues"/> when there are none.
        /// </summary>
        public virtual AFValues RecordedValues(AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues, List<AFTime> inputTimes, int maxCount = 0)
        {
            CheckNoFilter(filterExpression);

            AFValues values;
            IList<AFTime> times = inputTimes ?? InputTimes(timeRange, inputValues);
            if (times != null && times.Count > 0)
            {
                AFTime start = timeRange.StartTime <= timeRange.EndTime ? timeRange.StartTime : timeRange.EndTime;
                AFTime end = timeRange.StartTime <= timeRange.EndTime ? timeRange.EndTime : timeRange.StartTime;
                List<AFTime> inRange = times.Where(t => t >= start && t <= end).Distinct().OrderBy(t => t).ToList();
                if (timeRange.StartTime > timeRange.EndTime)
                    inRange.Reverse();
                values = new AFValues(inRange.Count);
                foreach (AFTime time in inRange)
                    values.Add(GetValue(null, time, inputAttributes, InputValuesAt(inputValues, time, AFRetrievalMode.AtOrBefore)));
                values.SetAttribute(Attribute, false);
            }
            else
            {
                values = GetValues(null, timeRange, 0, inputAttributes, inputValues);
            }

            if (maxCount > 0 && values.Count > maxCount)
                values.RemoveRange(maxCount, values.Count - maxCount);
            return values;
        }

        /// <summary>
        /// Gets count recorded values from the start time, going forward or backward.
        /// </summary>
        public virtual AFValues RecordedValuesByCount(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues, List<AFTime> inputTimes)
        {
            CheckNoFilter(filterExpression);
            if (count < 1)
                throw new ArgumentOutOfRangeException(nameof(count));

            IEnumerable<AFTime> times = (IEnumerable<AFTime>)inputTimes ?? InputTimes(new AFTimeRange(AFTime.MinValue, AFTime.MaxValue), inputValues) ?? new[] { startTime };
            List<AFTime> selected = forward
                ? times.Where(t => t >= startTime).Distinct().OrderBy(t => t).Take(count).ToList()
                : times.Where(t => t <= startTime).Distinct().OrderByDescending(t => t).Take(count).ToList();
            if (selected.Count == 0)
                selected.Add(startTime);

            AFValues values = new AFValues(selected.Count);
            foreach (AFTime time in selected)
                values.Add(GetValue(null, time, inputAttributes, InputValuesAt(inputValues, time, AFRetrievalMode.AtOrBefore)));
            values.SetAttribute(Attribute, false);
            return values;
        }

        /// <summary>
        /// Gets values for plotting the range in a number of intervals.
        /// </summary>
        public virtual AFValues PlotValues(AFTimeRange timeRange, int intervals, AFAttributeList inputAttributes, AFValues[] inputValues, List<AFTime> inputTimes)
        {
            if ((inputTimes != null && inputTimes.Count > 0) || InputTimes(timeRange, inputValues) != null)
                return RecordedValues(timeRange, AFBoundaryType.Interpolated, null, false, inputAttributes, inputValues, inputTimes);
            return InterpolatedValuesByCount(timeRange, Math.Max(intervals, 1) + 1, null, false, inputAttributes, inputValues);
        }

        /// <summary>
        /// Gets a summary over the range, computed from <see cref="RecordedValues"/>.
        /// </summary>
        public virtual IDictionary<AFSummaryTypes, AFValue> Summary(AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
        {
            AFValues values = RecordedValues(timeRange, AFBoundaryType.Outside, null, false, null, null, null);
            values.SetAttribute(Attribute, false);
            return values.RawSummary(timeRange, summaryType, calcBasis, timeType);
        }

        /// <summary>
        /// Gets summaries for each interval of summaryDuration in the range, computed from
        /// <see cref="RecordedValues"/>.
        /// </summary>
        public virtual IDictionary<AFSummaryTypes, AFValues> Summaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
        {
            AFValues values = RecordedValues(timeRange, AFBoundaryType.Outside, null, false, null, null, null);
            values.SetAttribute(Attribute, false);
            return values.RawSummaries(timeRange, summaryDuration, summaryType, calcBasis, timeType);
        }

        /// <summary>
        /// Gets summaries of the values that pass a filter. Needs a data reference that supports
        /// filters.
        /// </summary>
        public virtual IDictionary<AFSummaryTypes, AFValues> FilteredSummaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, string filterExpression, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, AFTimestampCalculation timeType)
        {
            throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_DATA_METHOD_NOT_SUPPORTED, AFDataMethods.FilteredSummaries, Path));
        }

        #endregion

        #region Writing Values

        /// <summary>
        /// Writes a value to the source.
        /// </summary>
        /// <param name="context">The case context, or null.</param>
        /// <param name="newValue">The value.</param>
        public virtual void SetValue(object context, AFValue newValue)
        {
            throw CreateNotSupportedError(AFDataReferenceMethod.SetValue);
        }

        /// <summary>
        /// Writes a value to the source. The base class calls <see cref="SetValue"/>.
        /// </summary>
        public virtual void UpdateValue(AFValue value, AFUpdateOption updateOption)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            SetValue(null, value);
        }

        /// <summary>
        /// Writes a value to the source, buffered or not.
        /// </summary>
        public virtual void UpdateValue(AFValue value, AFUpdateOption updateOption, AFBufferOption bufferOption)
        {
            UpdateValue(value, updateOption);
        }

        /// <summary>
        /// Writes values to the source one by one. The errors are returned by value.
        /// </summary>
        public virtual AFErrors<AFValue> UpdateValues(AFValues values, AFUpdateOption updateOption)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));

            AFErrors<AFValue> errors = new AFErrors<AFValue>();
            foreach (AFValue value in values)
            {
                try
                {
                    UpdateValue(value, updateOption);
                }
                catch (Exception ex)
                {
                    errors.AddError(value, ex);
                }
            }
            return errors.HasErrors ? errors : null;
        }

        /// <summary>
        /// Writes values to the source, buffered or not.
        /// </summary>
        public virtual AFErrors<AFValue> UpdateValues(AFValues values, AFUpdateOption updateOption, AFBufferOption bufferOption)
        {
            return UpdateValues(values, updateOption);
        }

        /// <summary>
        /// Replaces the values of a range. Needs a data reference that supports it.
        /// </summary>
        public virtual AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, AFValues values)
        {
            throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_DATA_METHOD_NOT_SUPPORTED, AFDataMethods.ReplaceRange, Path));
        }

        /// <summary>
        /// Replaces the values of a range, buffered or not.
        /// </summary>
        public virtual AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, AFValues values, AFBufferOption bufferOption)
        {
            return ReplaceValues(timeRange, values);
        }

        /// <summary>
        /// Gets the annotation of a value. Needs a data reference that supports annotations.
        /// </summary>
        public virtual object GetAnnotation(AFValue value)
        {
            throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_DATA_METHOD_NOT_SUPPORTED, AFDataMethods.Annotations, Path));
        }

        /// <summary>
        /// Sets the annotation of a value. Needs a data reference that supports annotations.
        /// </summary>
        public virtual void SetAnnotation(AFValue value, object annotation)
        {
            throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_DATA_METHOD_NOT_SUPPORTED, AFDataMethods.Annotations, Path));
        }

        #endregion

        #region Asynchronous Methods

        /// <summary>
        /// Runs a synchronous data method as a task, on the scheduler set for async emulation.
        /// </summary>
        private static Task<T> RunAsync<T>(Func<T> method, CancellationToken cancellationToken)
        {
            return Task.Factory.StartNew(method, cancellationToken, TaskCreationOptions.None,
                AFGlobalSettings.TaskSchedulerForAsyncEmulation ?? TaskScheduler.Default);
        }

        /// <summary>Asynchronous <see cref="InterpolatedValue"/>.</summary>
        public virtual Task<AFValue> InterpolatedValueAsync(AFTime time, AFAttributeList inputAttributes, AFValues inputValues, CancellationToken cancellationToken)
        {
            return RunAsync(() => InterpolatedValue(time, inputAttributes, inputValues), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="RecordedValue"/>.</summary>
        public virtual Task<AFValue> RecordedValueAsync(AFTime time, AFRetrievalMode mode, AFAttributeList inputAttributes, AFValues inputValues, CancellationToken cancellationToken)
        {
            return RunAsync(() => RecordedValue(time, mode, inputAttributes, inputValues), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="InterpolatedValuesAtTimes"/>.</summary>
        public virtual Task<AFValues> InterpolatedValuesAtTimesAsync(IList<AFTime> times, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues, CancellationToken cancellationToken)
        {
            return RunAsync(() => InterpolatedValuesAtTimes(times, filterExpression, includeFilteredValues, inputAttributes, inputValues), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="InterpolatedValuesByCount"/>.</summary>
        public virtual Task<AFValues> InterpolatedValuesByCountAsync(AFTimeRange timeRange, int numberOfValues, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues, CancellationToken cancellationToken)
        {
            return RunAsync(() => InterpolatedValuesByCount(timeRange, numberOfValues, filterExpression, includeFilteredValues, inputAttributes, inputValues), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="RecordedValuesAtTimes"/>.</summary>
        public virtual Task<AFValues> RecordedValuesAtTimesAsync(IList<AFTime> times, AFRetrievalMode mode, AFAttributeList inputAttributes, AFValues[] inputValues, CancellationToken cancellationToken)
        {
            return RunAsync(() => RecordedValuesAtTimes(times, mode, inputAttributes, inputValues), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="RecordedValues"/>.</summary>
        public virtual Task<AFValues> RecordedValuesAsync(AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues, List<AFTime> inputTimes, int maxCount, CancellationToken cancellationToken)
        {
            return RunAsync(() => RecordedValues(timeRange, boundaryType, filterExpression, includeFilteredValues, inputAttributes, inputValues, inputTimes, maxCount), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="RecordedValuesByCount"/>.</summary>
        public virtual Task<AFValues> RecordedValuesByCountAsync(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues, List<AFTime> inputTimes, CancellationToken cancellationToken)
        {
            return RunAsync(() => RecordedValuesByCount(startTime, count, forward, boundaryType, filterExpression, includeFilteredValues, inputAttributes, inputValues, inputTimes), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="PlotValues"/>.</summary>
        public virtual Task<AFValues> PlotValuesAsync(AFTimeRange timeRange, int intervals, AFAttributeList inputAttributes, AFValues[] inputValues, List<AFTime> inputTimes, CancellationToken cancellationToken)
        {
            return RunAsync(() => PlotValues(timeRange, intervals, inputAttributes, inputValues, inputTimes), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="Summary"/>.</summary>
        public virtual Task<IDictionary<AFSummaryTypes, AFValue>> SummaryAsync(AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFTimestampCalculation timeType, CancellationToken cancellationToken)
        {
            return RunAsync(() => Summary(timeRange, summaryType, calculationBasis, timeType), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="Summaries"/>.</summary>
        public virtual Task<IDictionary<AFSummaryTypes, AFValues>> SummariesAsync(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFTimestampCalculation timeType, CancellationToken cancellationToken)
        {
            return RunAsync(() => Summaries(timeRange, summaryDuration, summaryType, calculationBasis, timeType), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="FilteredSummaries"/>.</summary>
        public virtual Task<IDictionary<AFSummaryTypes, AFValues>> FilteredSummariesAsync(AFTimeRange timeRange, AFTimeSpan summaryDuration, string filterExpression, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, AFTimestampCalculation timeType, CancellationToken cancellationToken)
        {
            return RunAsync(() => FilteredSummaries(timeRange, summaryDuration, filterExpression, summaryType, calculationBasis, sampleType, sampleInterval, timeType), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="UpdateValues(AFValues, AFUpdateOption)"/>.</summary>
        public virtual Task<AFErrors<AFValue>> UpdateValuesAsync(AFValues values, AFUpdateOption updateOption, CancellationToken cancellationToken)
        {
            return RunAsync(() => UpdateValues(values, updateOption), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="ReplaceValues(AFTimeRange, AFValues)"/>.</summary>
        public virtual Task<AFErrors<AFValue>> ReplaceValuesAsync(AFTimeRange timeRange, AFValues values, CancellationToken cancellationToken)
        {
            return RunAsync(() => ReplaceValues(timeRange, values), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="UpdateValues(AFValues, AFUpdateOption, AFBufferOption)"/>.</summary>
        public virtual Task<AFErrors<AFValue>> UpdateValuesAsync(AFValues values, AFUpdateOption updateOption, AFBufferOption bufferOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            return RunAsync(() => UpdateValues(values, updateOption, bufferOption), cancellationToken);
        }

        /// <summary>Asynchronous <see cref="ReplaceValues(AFTimeRange, AFValues, AFBufferOption)"/>.</summary>
        public virtual Task<AFErrors<AFValue>> ReplaceValuesAsync(AFTimeRange timeRange, AFValues values, AFBufferOption bufferOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            return RunAsync(() => ReplaceValues(timeRange, values, bufferOption), cancellationToken);
        }

        #endregion

        #region Input Helpers

        private Exception CreateNotSupportedError(AFDataReferenceMethod method)
        {
            return new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_DATA_METHOD_NOT_SUPPORTED, method, Path));
        }

        private void CheckNoFilter(string filterExpression)
        {
            if (!string.IsNullOrEmpty(filterExpression))
                throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_DATA_METHOD_NOT_SUPPORTED, AFDataMethods.Filters, Path));
        }

        /// <summary>
        /// The event times of the inputs within the range, or null when the inputs have none.
        /// </summary>
        private static IList<AFTime> InputTimes(AFTimeRange timeRange, AFValues[] inputValues)
        {
            if (inputValues == null)
                return null;

            AFTime start = timeRange.StartTime <= timeRange.EndTime ? timeRange.StartTime : timeRange.EndTime;
            AFTime end = timeRange.StartTime <= timeRange.EndTime ? timeRange.EndTime : timeRange.StartTime;
            List<AFTime> times = inputValues.Where(values => values != null)
                .SelectMany(values => values)
                .Where(value => value != null && value.Timestamp >= start && value.Timestamp <= end)
                .Select(value => value.Timestamp)
                .Distinct()
                .OrderBy(time => time)
                .ToList();
            return times.Count > 0 ? times : null;
        }

        /// <summary>
        /// The value of each input at the time: the series' own value at that index when the series
        /// is aligned with the times, else the value at or before the time (the first value when
        /// the series starts later).
        /// </summary>
        private static AFValues InputValuesAt(AFValues[] inputValues, int index, AFTime time, AFRetrievalMode mode)
        {
            if (inputValues == null)
                return null;

            AFValues result = new AFValues(inputValues.Length);
            foreach (AFValues series in inputValues)
            {
                if (series != null && index < series.Count && series[index] != null && series[index].Timestamp == time)
                    result.Add(series[index]);
                else
                    result.Add(ValueAt(series, time, mode));
            }
            return result;
        }

        private static AFValues InputValuesAt(AFValues[] inputValues, AFTime time, AFRetrievalMode mode)
        {
            if (inputValues == null)
                return null;

            AFValues result = new AFValues(inputValues.Length);
            foreach (AFValues series in inputValues)
                result.Add(ValueAt(series, time, mode));
            return result;
        }

        private static AFValue ValueAt(AFValues series, AFTime time, AFRetrievalMode mode)
        {
            if (series == null || series.Count == 0)
                return null;

            AFValue before = null;
            AFValue after = null;
            foreach (AFValue value in series)
            {
                if (value == null)
                    continue;
                if (value.Timestamp <= time && (before == null || value.Timestamp >= before.Timestamp))
                    before = value;
                if (value.Timestamp >= time && (after == null || value.Timestamp < after.Timestamp))
                    after = value;
            }

            if (mode == AFRetrievalMode.After || mode == AFRetrievalMode.AtOrAfter)
                return after ?? before;
            return before ?? after;
        }

        #endregion

        #region Bulk Configuration

        /// <summary>
        /// Runs CreateConfig of the data references of the attribute, and of its child attributes.
        /// </summary>
        public static void CreateConfig(AFAttribute attribute, bool includeChildAttributes, EventHandler<AFProgressEventArgs> eventHandler)
        {
            CreateConfig(attribute, includeChildAttributes, eventHandler, null);
        }

        internal static void CreateConfig(AFAttribute attribute, bool includeChildAttributes, EventHandler<AFProgressEventArgs> eventHandler, AFImportInfo importInfo)
        {
            if (attribute == null)
                throw new ArgumentNullException(nameof(attribute));

            List<AFAttribute> attributes = new List<AFAttribute>();
            CollectAttributes(attribute, includeChildAttributes, attributes);
            RunOperation(attribute, attributes, eventHandler, importInfo, dr => dr.CreateConfig());
        }

        /// <summary>
        /// Runs CreateConfig of the data references of the element's attributes, and of its child
        /// elements' attributes.
        /// </summary>
        public static void CreateConfig(AFBaseElement element, bool includeChildElements, EventHandler<AFProgressEventArgs> eventHandler)
        {
            CreateConfig(element, includeChildElements, eventHandler, null);
        }

        internal static void CreateConfig(AFBaseElement element, bool includeChildElements, EventHandler<AFProgressEventArgs> eventHandler, AFImportInfo importInfo)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            List<AFAttribute> attributes = new List<AFAttribute>();
            CollectAttributes(element, includeChildElements, attributes, new HashSet<Guid>());
            RunOperation(element, attributes, eventHandler, importInfo, dr => dr.CreateConfig());
        }

        /// <summary>
        /// Runs CreateConfig for the elements or attributes of a list.
        /// </summary>
        public static void CreateConfig(IList list, bool includeChildren, EventHandler<AFProgressEventArgs> eventHandler)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            List<AFAttribute> attributes = new List<AFAttribute>();
            HashSet<Guid> visited = new HashSet<Guid>();
            foreach (object item in list)
            {
                if (item is AFAttribute attribute)
                    CollectAttributes(attribute, includeChildren, attributes);
                else if (item is AFBaseElement element)
                    CollectAttributes(element, includeChildren, attributes, visited);
            }
            RunOperation(list, attributes, eventHandler, null, dr => dr.CreateConfig());
        }

        /// <summary>
        /// Runs CreateConfig for every attribute of the elements of every database of the PI System.
        /// </summary>
        public static void CreateConfig(PISystem system, EventHandler<AFProgressEventArgs> eventHandler)
        {
            ForEachDatabase(system, database => CreateConfig(database, eventHandler));
        }

        /// <summary>
        /// Runs CreateConfig for every attribute of the elements of the database.
        /// </summary>
        public static void CreateConfig(AFDatabase database, EventHandler<AFProgressEventArgs> eventHandler)
        {
            RunOperation(database, DatabaseAttributes(database), eventHandler, null, dr => dr.CreateConfig());
        }

        /// <summary>
        /// Runs CreateConfig for the attributes of the event frames of the PI System in the range.
        /// </summary>
        public static void CreateConfigEventFrames(PISystem system, DateTime startTime, DateTime endTime, EventHandler<AFProgressEventArgs> eventHandler)
        {
            ForEachDatabase(system, database => CreateConfigEventFrames(database, startTime, endTime, eventHandler));
        }

        /// <summary>
        /// Runs CreateConfig for the attributes of the event frames of the database in the range.
        /// </summary>
        public static void CreateConfigEventFrames(AFDatabase database, DateTime startTime, DateTime endTime, EventHandler<AFProgressEventArgs> eventHandler)
        {
            RunOperation(database, EventFrameAttributes(database, startTime, endTime), eventHandler, null, dr => dr.CreateConfig());
        }

        /// <summary>
        /// Repairs the configuration of the attributes whose data reference can no longer resolve
        /// its source, in every database of the PI System.
        /// </summary>
        public static void Repair(PISystem system, EventHandler<AFProgressEventArgs> eventHandler)
        {
            ForEachDatabase(system, database => Repair(database, eventHandler));
        }

        /// <summary>
        /// Repairs the configuration of the attributes of the database whose data reference can no
        /// longer resolve its source.
        /// </summary>
        public static void Repair(AFDatabase database, EventHandler<AFProgressEventArgs> eventHandler)
        {
            RunOperation(database, DatabaseAttributes(database).Where(IsRepairSupported).ToList(), eventHandler, null, dr => dr.CreateConfig());
        }

        /// <summary>
        /// Repairs the event frame attributes of the PI System in the range.
        /// </summary>
        public static void RepairEventFrames(PISystem system, DateTime startTime, DateTime endTime, EventHandler<AFProgressEventArgs> eventHandler)
        {
            ForEachDatabase(system, database => RepairEventFrames(database, startTime, endTime, eventHandler));
        }

        /// <summary>
        /// Repairs the event frame attributes of the database in the range.
        /// </summary>
        public static void RepairEventFrames(AFDatabase database, DateTime startTime, DateTime endTime, EventHandler<AFProgressEventArgs> eventHandler)
        {
            RunOperation(database, EventFrameAttributes(database, startTime, endTime).Where(IsRepairSupported).ToList(), eventHandler, null, dr => dr.CreateConfig());
        }

        /// <summary>
        /// Points the data references that name the PI Data Archive oldServer at newServer, in every
        /// database of the PI System.
        /// </summary>
        public static void ReplacePIServer(PISystem system, string oldServer, string newServer, EventHandler<AFProgressEventArgs> eventHandler)
        {
            ForEachDatabase(system, database => ReplacePIServer(database, oldServer, newServer, eventHandler));
        }

        /// <summary>
        /// Points the data references of the database, and of its attribute templates, that name
        /// the PI Data Archive oldServer at newServer.
        /// </summary>
        public static void ReplacePIServer(AFDatabase database, string oldServer, string newServer, EventHandler<AFProgressEventArgs> eventHandler)
        {
            CheckServerNames(oldServer, newServer);
            if (database == null)
                throw new ArgumentNullException(nameof(database));

            foreach (AFElementTemplate elementTemplate in database.ElementTemplates)
                ReplacePIServer(elementTemplate.AttributeTemplates, oldServer, newServer, database, eventHandler);

            RunOperation(database, DatabaseAttributes(database), eventHandler, null, dr => dr.ReplacePIServer(oldServer, newServer));
        }

        /// <summary>
        /// Points the event frame data references of the PI System in the range at newServer.
        /// </summary>
        public static void ReplacePIServerEventFrames(PISystem system, string oldServer, string newServer, DateTime startTime, DateTime endTime, EventHandler<AFProgressEventArgs> eventHandler)
        {
            ForEachDatabase(system, database => ReplacePIServerEventFrames(database, oldServer, newServer, startTime, endTime, eventHandler));
        }

        /// <summary>
        /// Points the event frame data references of the database in the range at newServer.
        /// </summary>
        public static void ReplacePIServerEventFrames(AFDatabase database, string oldServer, string newServer, DateTime startTime, DateTime endTime, EventHandler<AFProgressEventArgs> eventHandler)
        {
            CheckServerNames(oldServer, newServer);
            RunOperation(database, EventFrameAttributes(database, startTime, endTime), eventHandler, null, dr => dr.ReplacePIServer(oldServer, newServer));
        }

        /// <summary>
        /// The attributes of the list whose data reference supports CreateConfig.
        /// </summary>
        public static AFAttributeList FilterCreateConfigSupportedAttributes(AFAttributeList attributes)
        {
            AFAttributeList result = new AFAttributeList();
            if (attributes == null)
                return result;
            foreach (AFAttribute attribute in attributes)
            {
                AFDataReference dataReference = attribute?.DataReference;
                if (dataReference != null && (dataReference.SupportedMethods & AFDataReferenceMethod.CreateConfig) != 0)
                    result.Add(attribute);
            }
            return result;
        }

        /// <summary>
        /// Whether the attribute's data reference supports CreateConfig and can no longer resolve
        /// its source: it gives no PI Point, or an error value.
        /// </summary>
        public static bool IsRepairSupported(AFAttribute attribute)
        {
            AFDataReference dataReference = attribute?.DataReference;
            if (dataReference == null || (dataReference.SupportedMethods & AFDataReferenceMethod.CreateConfig) == 0)
                return false;

            try
            {
                if (dataReference.PIPoint == null)
                    return true;
                AFValue value = attribute.GetValue();
                return value == null || !value.IsGood;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Whether the attribute's data reference names a PI Data Archive in its configuration.
        /// </summary>
        public static bool IsReplacePIServerSupported(AFAttribute attribute)
        {
            return NamesPIServer(attribute?.DataReference);
        }

        /// <summary>
        /// Whether the attribute template's data reference names a PI Data Archive in its
        /// configuration.
        /// </summary>
        public static bool IsReplacePIServerSupported(AFAttributeTemplate attributeTemplate)
        {
            return NamesPIServer(attributeTemplate?.DataReference);
        }

        private static bool NamesPIServer(AFDataReference dataReference)
        {
            if (dataReference?.PlugIn == null || dataReference.PlugIn.ID != AFConstants.PIPOINT_DR_PLUGIN_ID)
                return false;
            return GetPIServerName(dataReference.ConfigStringStored) != null;
        }

        /// <summary>
        /// The PI Data Archive a configuration string names: "\\Server\Tag" or "\\Server?ID\Tag".
        /// </summary>
        private static string GetPIServerName(string configString)
        {
            if (string.IsNullOrEmpty(configString) || !configString.StartsWith(@"\\", StringComparison.Ordinal))
                return null;
            string[] parts = configString.Split('\\');
            if (parts.Length < 3 || parts[2].Length == 0)
                return null;
            return parts[2].Split('?')[0];
        }

        /// <summary>
        /// Replaces the server of the configuration string when it names oldServer. The ID of the
        /// old server is dropped, since it means nothing on the new one.
        /// </summary>
        private void ReplacePIServer(string oldServer, string newServer)
        {
            string configString = ConfigStringStored;
            string server = GetPIServerName(configString);
            if (server == null || !string.Equals(server, oldServer, StringComparison.OrdinalIgnoreCase))
                return;

            int end = configString.IndexOf('\\', 2);
            string rest = end < 0 ? string.Empty : configString.Substring(end);
            ConfigString = @"\\" + newServer + rest;
            SaveConfigChanges();
        }

        private static void ReplacePIServer(AFAttributeTemplates templates, string oldServer, string newServer, object sender, EventHandler<AFProgressEventArgs> eventHandler)
        {
            foreach (AFAttributeTemplate template in templates)
            {
                if (IsReplacePIServerSupported(template))
                {
                    try
                    {
                        template.DataReference.ReplacePIServer(oldServer, newServer);
                    }
                    catch (Exception ex)
                    {
                        eventHandler?.Invoke(sender, new AFProgressEventArgs(AFProgressStatus.HasError, template.Identity, template.ID, ex.Message));
                    }
                }
                if (template.AttributeTemplates.Count > 0)
                    ReplacePIServer(template.AttributeTemplates, oldServer, newServer, sender, eventHandler);
            }
        }

        private static void CheckServerNames(string oldServer, string newServer)
        {
            if (string.IsNullOrEmpty(oldServer))
                throw new ArgumentNullException(nameof(oldServer));
            if (string.IsNullOrEmpty(newServer))
                throw new ArgumentNullException(nameof(newServer));
        }

        private static void ForEachDatabase(PISystem system, Action<AFDatabase> action)
        {
            if (system == null)
                throw new ArgumentNullException(nameof(system));
            foreach (AFDatabase database in system.Databases)
                action(database);
        }

        private static void CollectAttributes(AFAttribute attribute, bool includeChildren, List<AFAttribute> attributes)
        {
            attributes.Add(attribute);
            if (includeChildren && attribute.HasChildren)
            {
                foreach (AFAttribute child in attribute.Attributes)
                    CollectAttributes(child, true, attributes);
            }
        }

        private static void CollectAttributes(AFBaseElement element, bool includeChildElements, List<AFAttribute> attributes, HashSet<Guid> visited)
        {
            if (!visited.Add(element.ID))
                return;
            foreach (AFAttribute attribute in element.Attributes)
                CollectAttributes(attribute, true, attributes);
            if (includeChildElements && element is AFElement parent && parent.HasChildren)
            {
                foreach (AFElement child in parent.Elements)
                    CollectAttributes(child, true, attributes, visited);
            }
        }

        private static List<AFAttribute> DatabaseAttributes(AFDatabase database)
        {
            if (database == null)
                throw new ArgumentNullException(nameof(database));

            List<AFAttribute> attributes = new List<AFAttribute>();
            HashSet<Guid> visited = new HashSet<Guid>();
            foreach (AFElement element in database.Elements)
                CollectAttributes(element, true, attributes, visited);
            return attributes;
        }

        private static List<AFAttribute> EventFrameAttributes(AFDatabase database, DateTime startTime, DateTime endTime)
        {
            if (database == null)
                throw new ArgumentNullException(nameof(database));
            if (startTime > endTime)
                throw new ArgumentOutOfRangeException(nameof(startTime));

            List<AFAttribute> attributes = new List<AFAttribute>();
            HashSet<Guid> visited = new HashSet<Guid>();
            using (Search.AFEventFrameSearch search = new Search.AFEventFrameSearch(database, string.Empty, AFSearchMode.Overlapped, new AFTime(startTime), new AFTime(endTime), "AllDescendants:true"))
            {
                foreach (AFEventFrame eventFrame in search.FindObjects())
                    CollectAttributes(eventFrame, false, attributes, visited);
            }
            return attributes;
        }

        /// <summary>
        /// Applies the operation to the data reference of each attribute, checking out the element.
        /// Progress and errors are reported to the handler (and to the import, when one runs) with
        /// the root as sender.
        /// </summary>
        private static void RunOperation(object root, IList<AFAttribute> attributes, EventHandler<AFProgressEventArgs> eventHandler, AFImportInfo importInfo, Action<AFDataReference> operation)
        {
            int errors = 0;
            foreach (AFAttribute attribute in attributes)
            {
                AFDataReference dataReference = attribute?.DataReference;
                if (dataReference == null)
                    continue;

                try
                {
                    operation(dataReference);
                    Report(root, eventHandler, importInfo, new AFProgressEventArgs(AFProgressStatus.InProgress, attribute.Identity, attribute.ID, attribute.GetPath()));
                }
                catch (Exception ex)
                {
                    errors++;
                    Report(root, eventHandler, importInfo, new AFProgressEventArgs(AFProgressStatus.HasError, attribute.Identity, attribute.ID,
                        AFSupport.FormatString("{0}: {1}", attribute.GetPath(), ex.Message)));
                }
            }

            // What the operations changed is checked in, database by database.
            foreach (AFDatabase database in attributes.Where(a => a?.DataReference != null).Select(a => a.Database).Where(d => d != null).Distinct())
            {
                try
                {
                    database.CheckIn();
                }
                catch (Exception ex)
                {
                    errors++;
                    Report(root, eventHandler, importInfo, new AFProgressEventArgs(AFProgressStatus.HasError, AFIdentity.Database, database.ID, ex.Message));
                }
            }

            AFProgressStatus status = errors == 0 ? AFProgressStatus.Complete : AFProgressStatus.CompleteWithErrors;
            Report(root, eventHandler, importInfo, new AFProgressEventArgs(status, AFIdentity.Attribute, Guid.Empty, Properties.Resources.MSG_ACTION_COMPLETE));
        }

        private static void Report(object sender, EventHandler<AFProgressEventArgs> eventHandler, AFImportInfo importInfo, AFProgressEventArgs args)
        {
            eventHandler?.Invoke(sender, args);
            importInfo?.RaiseProgressEvent(sender, args);
        }

        #endregion

        #region AFObject Members

        /// <summary>
        /// A data reference is not part of a named collection.
        /// </summary>
        protected override void ValidateNameInParentCollection(string newName)
        {
        }

        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
        }

        int IComparable<AFDataReference>.CompareTo(AFDataReference other)
        {
            if (other == null)
                return 1;
            return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion
    }
}
