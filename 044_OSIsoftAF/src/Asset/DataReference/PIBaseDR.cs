 using System;
using System.Collections;
 using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Text;
 using OSIsoft.AF.Asset.DataReference.Properties;
 using OSIsoft.AF.Analysis;
 using OSIsoft.AF.Data;
 using OSIsoft.AF.EventFrame;
 using OSIsoft.AF.PI;
 using OSIsoft.AF.Time;
 using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Base class that handles some common data reference functionality.
    /// </summary>
    [Serializable]
    public abstract class PIBaseDR : AFDataReference, IDataReference
    {
        private const char FieldDelimiter = ';';
        private static char[] SpecialDelimitersForPointAttributes = new char[] { '"', '\'' };
        private static char[] AssignSeparators = new char[] { '=' };


        #region Common AF SDK version variables
        /// <summary>
        /// Special variable (cached after getting it the first time)
        /// used to test if you are using AFSDK 2.4 or greater
        /// </summary>
        internal static int isAF24SDKOrGreater = -1;
        /// <summary>
        /// Special variable (cached af after getting it the first time)
        /// used to test if you are using AFSDK 2.10 or greater
        /// </summary>
        internal static bool isAF210SDKOrGreater = false;

        /// <summary>
        /// Special variable (cached af after getting it the first time)
        /// used to test if you are using AFSDK 2.9.5 or greater
        /// </summary>
        internal static bool isAF295SDKOrGreater = false;

        /// <summary>
        /// Special variable (cached af after getting it the first time)
        /// used to test if you are using AFSDK 2.8.5 or greater
        /// </summary>
        internal static bool isAF285SDKOrGreater = false;

        /// <summary>
        /// Special variable (cached af after getting it the first time)
        /// used to test if you are using AFSDK 2.7.5 or greater
        /// </summary>
        internal static bool isAF275SDKOrGreater = false;

        /// <summary>
        /// Special variable (cached af after getting it the first time)
        /// used to test if you are using AFSDK 2.7 or greater
        /// </summary>
        internal static bool isAF27SDKOrGreater = false;

        /// <summary>
        /// Special variable (cached af after getting it the first time)
        /// used to test if you are using AFSDK 2.6 or greater
        /// </summary>
        internal static bool isAF26SDKOrGreater = false;

        /// <summary>
        /// Special variable (cached af after getting it the first time)
        /// used to test if you are using AFSDK 2.3 or greater
        /// </summary>
        internal static bool isAF23SDKOrGreater = false;

        /// <summary>
        /// Special variable (cached af after getting it the first time)
        /// used to test if you are using AFSDK 2.2 or greater
        /// </summary>
        internal static bool isAF22SDKOrGreater = false;
        #endregion

        /// <summary>
        /// The abbreviation for day type data.
        /// </summary>
        public const string DayAbbreviation = "d";


        /// <summary>A value state code for no data.</summary>
        protected const int NoDataStateCode = 248;


#pragma warning disable 1591     // we don't want warnings for the values below, as they are internal and all the datareferences assume NLS access
        internal static System.Tuple<string, PIPointType>[] PITypes =
        {
            new System.Tuple<string, PIPointType>("Blob", PIPointType.Blob),
            new System.Tuple<string, PIPointType>("Digital",PIPointType.Digital),
            new System.Tuple<string, PIPointType>("Float16",PIPointType.Float16),
            new System.Tuple<string, PIPointType>("Float32",PIPointType.Float32),
            new System.Tuple<string, PIPointType>("Float64",PIPointType.Float64),
            new System.Tuple<string, PIPointType>("Int16",PIPointType.Int16),
            new System.Tuple<string, PIPointType>("Int32",PIPointType.Int32),
            new System.Tuple<string, PIPointType>("String",PIPointType.String),
            new System.Tuple<string, PIPointType>("Timestamp",PIPointType.Timestamp),
        };
        internal const string PIQuestionable = "Questionable";
        internal const string PISubstituted = "Substituted";
        internal const string PIAnnotated = "Annotated";
        internal const string PIBase = "base";
        internal const string MinTime = "TimeOfMinVal";
        internal const string MaxTime = "TimeOfMaxVal";
        internal const string StartTime = "EarliestTime";
        internal const string EndTime = "MostRecentTime";
        internal const string PercentGood = "PercentGood";
        internal const string ErrDescription = "ErrDescription";
        
#pragma warning restore 1591     // end of disabling warnings for undocumented constants

        private static bool gDontTryConfigStringStored = false;
        private static bool gDontTryIsDefinedByTemplate = false;
        private static bool gDontTryGetEOSValue = false;
        private static bool gDontTryAddPIServerErrorWithItems = false;

        static PIBaseDR()
        {
            // The version flags are read once from the file version of the assembly that holds
            // AFObject; if the attribute is missing, every flag keeps its default of false or -1.
            if (isAF24SDKOrGreater == -1)
            {
                Assembly sdkAssembly = typeof(AFObject).Assembly;
                AssemblyFileVersionAttribute fileVersion = System.Attribute.GetCustomAttribute(sdkAssembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
                if (fileVersion != null)
                {
                    Version sdkVersion = new Version(fileVersion.Version);
                    isAF210SDKOrGreater = sdkVersion >= new Version(2, 10, 0);
                    isAF295SDKOrGreater = sdkVersion >= new Version(2, 9, 5);
                    isAF285SDKOrGreater = sdkVersion >= new Version(2, 8, 5);
                    isAF275SDKOrGreater = sdkVersion >= new Version(2, 7, 5);
                    isAF27SDKOrGreater = sdkVersion >= new Version(2, 7);
                    isAF26SDKOrGreater = sdkVersion >= new Version(2, 6);
                    isAF24SDKOrGreater = sdkVersion >= new Version(2, 4) ? 1 : 0;
                    isAF23SDKOrGreater = sdkVersion >= new Version(2, 3);
                    isAF22SDKOrGreater = sdkVersion >= new Version(2, 2);
                }
            }
        }

        internal abstract PIPointConfiguration Config
        {
            get;
            set;
        }

        internal abstract void ClearResolvedConfiguration();
        internal abstract PIPointResolvedConfiguration GetResolvedConfiguration(IDataReference context = null);

        internal abstract void GetPIPointValidatedAndUpdateDataType();
        internal abstract PIPointConfiguration ReadConfigString(string configString);
        internal abstract bool CompareExchangeConfiguration(PIPointConfiguration oldConfig, PIPointConfiguration newConfig);

        internal abstract AFValue GetValueTime(PIPointResolvedConfiguration resolvedConfig, AFTime time);
        internal abstract AFValue GetValueDelta(PIPointResolvedConfiguration resolvedConfig, AFTime startTime, AFTime endTime, bool positiveRelativeTime);
        internal abstract AFValue GetValueSummary(PIPointResolvedConfiguration resolvedConfig, AFTime startTime, AFTime endTime, AFSummaryTypes sumType, AFCalculationBasis calcBasis, double minPercentGood);
        internal abstract void SetValueTime(PIPointResolvedConfiguration resolvedConfig, AFValue newValue);

        //called by other data references that contain other PIBaseDRs to get a context (if one exists)
        internal IDataReference GetContext()
        {
            // If the PI System is null, this is probably a Data Reference used by a PE Enumeration Set
            // Wrap it so the PI System and default PI Server are looked up only once
            if (PISystem == null)
                return new PISystemCachingContextWrapper(this);
            return this;
        }

        /// <summary>
        /// Gets or sets a value indicating that the configuration string has changed.
        /// When this value is set to true, the configuration string will be saved to persistent storage.
        /// </summary>
        protected bool ConfigurationChanged
        {
            get { return _configurationChanged; }
            set { _configurationChanged = value; }
        }

        private bool _configurationChanged = false;
        private bool _configEventsAreSuspended = false;
        private bool _configEventsHaveBeenSuspended = false;

        private const string kAppID = "0A012139-041F-45F7-9EF3-3E873B53B55A";
        private static bool gIsAppIDSet = false;

        internal PIBaseDR()
        {
            // The application identity is set process-wide the first time any instance is built;
            // the static flag is not locked, so concurrent first instances may set it more than
            // once.
            if (gIsAppIDSet)
                return;
            PISystems psList = new PISystems();
            psList.SetApplicationIdentity(kAppID);
            gIsAppIDSet = true;
        }

        /// <summary>
        /// Sets the attribute. This will reset the cached configuration.
        /// </summary>
        public override AFAttribute Attribute
        {
            set
            {
                base.Attribute = value;
                Initialize();
            }
        }

        /// <summary>
        /// Sets the template. This will reset the cached configuration.
        /// </summary>
        public override AFAttributeTemplate Template
        {
            set
            {
                base.Template = value;
                Initialize();
            }
        }

        //generic initialization called from Attribute and Template setters
        private void Initialize()
        {
            ClearResolvedConfiguration();
        }


        /// <summary>
        /// Gets or sets the PIServer name of the PI Point.
        /// </summary>
        [Category("Configuration")]
        [Description("The PI Data Archive where the PI Point is located.")]
        public string PIServer
        {
            get
            {
                String serverName = Config.ServerName;

                // An empty server name falls back to the database's default server, but only when
                // the reference is bound to an attribute.
                if (string.IsNullOrEmpty(serverName) && (Attribute != null))
                    return PIPointHelper.GetDefaultPIServerName(Database);

                return serverName;
            }
            set
            {
                // Changing the server clears the stored server ID, so the point is resolved again
                // by name.
                Config = Config.WithServerNameAndId(value, string.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the timestamp calculation method
        /// </summary>
        [Category("Context")]
        [Description("Indicates the value to return when retrieving values by time.")]
        [DefaultValue(RetrievalType.Automatic)]
        public RetrievalType TimeMethod
        {
            get { return Config.TimeMethod; }
            set
            {
                Config = Config.WithTimeMethod(value);
            }
        }

        /// <summary>
        /// Gets or sets the relative time
        /// </summary>
        [Category("Context")]
        [Description("The relative time used when retrieving values by time.")]
        public string RelativeTime
        {
            get { return Config.RelativeTimeConfigString; }
            set
            {
                Config = Config.WithRelativeTimeConfigString(value);
            }
        }

        /// <summary>
        /// Gets or sets the summary method
        /// </summary>
        [Category("Context")]
        [Description("Indicates the summary type to use when when retrieving values by time range.")]
        [DefaultValue(RangeRetrievalType.NotSupported)]
        public RangeRetrievalType TimeRangeMethod
        {
            get { return Config.TimeRangeMethod; }
            set
            {
                Config = Config.WithTimeRangeMethod(value);
            }
        }

        /// <summary>
        /// Gets or sets the calculation basis
        /// </summary>
        [Category("Context")]
        [Description("Indicates the calculation basis to use when when retrieving values by time range.")]
        [DefaultValue(CalculationBasis.TimeWeighted)]
        public CalculationBasis TimeRangeBasis
        {
            get { return Config.TimeRangeBasis; }
            set
            {
                Config = Config.WithTimeRangeBasis(value);
            }
        }

        /// <summary>
        /// Gets or sets the minimum percent good
        /// </summary>
        [Category("Context")]
        [Description("Indicates the minimum required percent good for a value over the time range.")]
        [DefaultValue("80")]
        public double TimeRangeMinPercentGood
        {
            get { return Config.TimeRangeMinPercentGood; }
            set
            {
                Config = Config.WithTimeRangeMinPercentGood(value);
            }
        }


        /// <summary>
        /// Gets or sets the case retrieval method
        /// </summary>
        [Category("Context")]
        [Description("Indicates the summary method to use when when retrieving values in a case.  If set to Automatic, they PI-AF will call the TimeRange method if available, otherwise, it will use the end time of the case")]
        [DefaultValue(CaseRetrievalType.Automatic)]
        public CaseRetrievalType CaseMethod
        {
            get { return Config.CaseMethod; }
            set
            {
                Config = Config.WithCaseMethod(this,value);
            }
        }

        /// <summary>
        /// Gets or sets whether the point is read-only.
        /// </summary>
        [Category("Configuration")]
        [Description("Controls whether the PI Point can be written to from this Data Reference")]
        [DefaultValue(true)]
        public bool ReadOnly
        {
            get { return Config.ReadOnly; }
            set
            {
                Config = Config.WithReadOnly(value);
            }
        }

        /// <summary>
        /// Gets or sets whether to save the ServerID and PointID in the config string.
        /// </summary>
        [Category("Configuration")]
        [Description("Controls whether the PI Point server ID and Point ID are saved into the configuration string")]
        [DefaultValue(true)]
        public bool SaveIDs
        {
            get { return Config.SaveIds; }
            set
            {
                Config = Config.WithSaveIds(value);
            }
        }

        /// <summary>
        /// Set to true to enable rate conversion.
        /// </summary>
        [Category("Configuration")]
        [Description("Controls whether the PI Point needs to do a rate conversion")]
        [DefaultValue(false)]
        public bool RateConversion
        {
            get { return !string.IsNullOrEmpty(Config.RateUomName); }
            // The setter is empty; rate conversion is turned on or off only through RateUOM.
            set
            {
             }
        }

        /// <summary>
        /// Gets or sets the UOM to use for the rate conversion.
        /// </summary>
        [Category("Configuration")]
        [Description("Unit-of-Measure to use in the rate conversion")]
        [DefaultValue(null)]
        [TypeConverter(typeof(UOMTimeTypeConverter))]
        public UOM RateUOM
        {
            get 
            {
                // If resolution fails, the UOM is looked up by its stored name instead; this
                // fallback can return null.
                try
                {
                    PIPointResolvedConfiguration resolvedConfig = GetResolvedConfiguration();

                    return resolvedConfig.RateUOM;
                }
                catch
                { }

                return SafeGetPISystem.UOMDatabase.UOMs[Config.RateUomName];
            }
            set
            {
                Config = Config.WithRateUomName(value != null ? value.Abbreviation : string.Empty);          
            }
        }

        /// <summary>
        /// Checks the data type of the attribute. 
        /// Otherwise, the data type of the attribute is checked the first time
        /// a value is retrieved.
        /// </summary>
        /// <param name="piPoint">The associated PI Point.</param>
        public void CheckDataType(PIPoint piPoint)
        {
            GetResolvedConfiguration().UpdateDataTypeIfDirty(piPoint);
        }

        internal virtual AFValue GetValueTimeFromAttributeData(PIPointResolvedConfiguration resolvedConfig, AFData attributeData, UOM piPointUom, AFTime time)
        {
            throw new NotSupportedException();
        }

        internal virtual AFValue GetValueDeltaFromAttributeData(PIPointResolvedConfiguration resolvedConfig, AFData attributeData, UOM piPointUom, AFTime startTime, AFTime endTime, bool positiveRelativeTime)
        {
            throw new NotSupportedException();
        }

        internal virtual AFValue GetValueSummaryFromAttributeData(PIPointResolvedConfiguration resolvedConfig, AFData attributeData, UOM piPointUom, AFTimeRange timeRange, bool positiveRelativeTime)
        {
            throw new NotSupportedException();
        }

        internal PISystem SafeGetPISystem { get { return base.SafeGetPISystem; } }
        internal AFDatabase AFDatabase { get { return base.Database; } }

        internal static bool ValidRateConversion(RangeRetrievalType type, CalculationBasis basis)
        {
            // Only a time-weighted Total can become a rate; event-weighted totals have no time
            // span to divide by.
            if (type == RangeRetrievalType.Total)
            {
                switch (basis)
                {
                    case CalculationBasis.TimeWeighted:
                    case CalculationBasis.TimeWeightedContinuous:
                    case CalculationBasis.TimeWeightedDiscrete:
                        return true;
                }
            }
            return false;
        }

        internal static bool ValidRateConversion(string type, string basis)
        {
            if (type != null && basis != null)
            {
                // Spaces are removed so display names such as "Time Weighted" match the enum
                // names.
                type = type.Replace(" ", "");
                basis = basis.Replace(" ", "");

                if (type == RangeRetrievalType.Total.ToString())
                {
                    if (basis == CalculationBasis.TimeWeighted.ToString() || basis == CalculationBasis.TimeWeightedContinuous.ToString() ||
                       basis == CalculationBasis.TimeWeightedDiscrete.ToString())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal UOM GetTimeUOM(string name)
        {
            UOM uom = null;
            if (!string.IsNullOrEmpty(name))
            {
                // The time class is found through the seconds unit "s"; null is returned if that
                // unit or its class is missing.
                UOM secUOM = SafeGetPISystem.UOMDatabase.UOMs["s"];
                if (secUOM != null)
                {
                    UOMClass classTime = secUOM.Class;
                    if (classTime != null)
                    {
                        uom = classTime.UOMs[name];
                    }
                }
            }
            return uom;
        }

        internal void SuspendConfigEvents()
        {
            _configEventsAreSuspended = true;
        }

        internal void ResumeConfigEvents()
        {
            if (!_configEventsAreSuspended)
                return;

            _configEventsAreSuspended = false;
            // The deferred save is only replayed if a save was requested while suspended; the
            // config is resolved again first so the saved string reflects it, and any resolve
            // error is ignored.
            if (_configEventsHaveBeenSuspended)
            {
                _configEventsHaveBeenSuspended = false;
                try
                {
                    GetResolvedConfiguration();
                }
                catch
                { }

                base.SaveConfigChanges();
            }
        }

        internal void SaveConfigChangesWithSuspendCheck()
        {
            if (_configEventsAreSuspended)
            {
                _configEventsHaveBeenSuspended = true;
                return;
            }

            base.SaveConfigChanges();
            // The changed flag is only cleared on a real save, never on a deferred one.
            ConfigurationChanged = false;
        }

        internal AFTime ApplyRelativeTime(PIPointConfiguration config, AFTime time, AFTimeSpan offset)
        {
            return ApplyRelativeTime(config, time, offset, null);
        }

        internal AFTime ApplyRelativeTime(PIPointConfiguration config, AFTime time, AFTimeSpan offset, AFCase caseContext)
        {
            AFTime result = time + offset;
            // If adding and then removing the offset does not give back the original time, the
            // offset is calendar based (for example months across differing month lengths), so the
            // relative string is parsed against the base time and that parse result is returned
            // instead of the simple sum.
            if (result + offset.Negate() != time)
            {
                result = AFTime.Parse(config.GetWorkingRelativeTime(this, caseContext, time), time, null);
            }
            return result;
        }

        internal object CheckRelativeConfig(PIPointConfiguration config, out bool relativeConfig, out AFTimeSpan negatedOffset, object timeContext)
        {
            return CheckRelativeConfig(config, out relativeConfig, out negatedOffset, timeContext, null, false);
        }

        internal object CheckRelativeConfig(PIPointConfiguration config, out bool relativeConfig, out AFTimeSpan negatedOffset, object timeContext, AFCase caseContext, bool allowAbsoluteRelativeTime)
        {
            object result = null;
            // Non-relative configs return the time context unchanged and leave negatedOffset at
            // zero.
            relativeConfig = (config.ConfigurationType & ConfigurationType.Relative) != 0;
            negatedOffset = AFTimeSpan.Zero;

            if (!relativeConfig)
                return timeContext;

            bool isTimeRange = false;
            AFTime? time = null;
            AFTimeRange? timeRange = null;
            string relativeTime;

            if (timeContext is AFTime)
            {
                time = (AFTime)timeContext;
                relativeTime = config.GetWorkingRelativeTime(this, caseContext, time);
            }
            else
            {
                timeRange = (AFTimeRange)timeContext;
                isTimeRange = true;
                relativeTime = config.GetWorkingRelativeTime(this, caseContext, timeRange.Value.StartTime);
            }

            // An empty working relative time leaves the result null even though the config is
            // marked relative.
            if (!string.IsNullOrEmpty(relativeTime))
            {
                // A relative time must start with a sign, otherwise it is an absolute time
                bool isOffset = true;
                NumberFormatInfo numberFormat = NumberFormatInfo.InvariantInfo;
                string positiveSign = numberFormat.PositiveSign;
                string negativeSign = numberFormat.NegativeSign;
                // The invariant signs are tried first, then the current culture's, so a string
                // like "-1h" is an offset in any locale; anything without a leading sign is an
                // absolute time.
                if (!relativeTime.StartsWith(positiveSign, StringComparison.Ordinal) && !relativeTime.StartsWith(negativeSign, StringComparison.Ordinal))
                {
                    numberFormat = NumberFormatInfo.CurrentInfo;
                    positiveSign = numberFormat.PositiveSign;
                    negativeSign = numberFormat.NegativeSign;
                    if (!relativeTime.StartsWith(positiveSign, StringComparison.Ordinal) && !relativeTime.StartsWith(negativeSign, StringComparison.Ordinal))
                    {
                        isOffset = false;
                    }
                }

                // Absolute times are only allowed for a single time and only when the caller
                // permits it; a range cannot be mapped to one absolute time.
                if ((!isOffset && !allowAbsoluteRelativeTime) || (isTimeRange && !isOffset))
                {
                    throw new NotSupportedException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_Absolute_Time_Not_Allowed, Path));
                }

                if (isOffset)
                {
                    AFTimeSpan offset = AFTimeSpan.Parse(relativeTime, numberFormat);
                    negatedOffset = offset.Negate();
                    if (!isTimeRange)
                        result = ApplyRelativeTime(config, time.Value, offset, caseContext);
                    else
                        result = new AFTimeRange(ApplyRelativeTime(config, timeRange.Value.StartTime, offset, caseContext), ApplyRelativeTime(config, timeRange.Value.EndTime, offset, caseContext));
                }
                else if (!isTimeRange && time.HasValue)
                {
                    AFTime absoluteTime;
                    // Absolute times are parsed invariant first and then with the current culture,
                    // relative to the request time so strings like "y" or "t" resolve against it.
                    if (!AFTime.TryParse(relativeTime, time.Value, CultureInfo.InvariantCulture, out absoluteTime))
                    {
                        absoluteTime = AFTime.Parse(relativeTime, time.Value, CultureInfo.CurrentCulture);
                    }
                    result = absoluteTime;
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }

            return result;
        }

        internal static Type GetTypeFromPointType(PIPointType pointType, Type currentType)
        {
            switch (pointType)
            {
                case PIPointType.Blob:
                    return typeof(byte[]);
                case PIPointType.Digital:
                    // A digital point only changes the type when the current type cannot hold a
                    // digital state; null means keep the current type.
                    if (currentType == typeof(double) || currentType == typeof(float) || currentType == typeof(Guid) || currentType == typeof(decimal) ||
                        currentType == typeof(DateTime) || currentType == typeof(long) || currentType.IsArray)
                    {
                        // Note that an unset currentType would throw here.
                        return typeof(object);
                    }
                    return null;
                case PIPointType.Float16:
                case PIPointType.Float32:
                    return typeof(float);
                case PIPointType.Float64:
                    return typeof(double);
                case PIPointType.Int16:
                    return typeof(short);
                case PIPointType.Int32:
                    return typeof(int);
                case PIPointType.String:
                    return typeof(string);
                case PIPointType.Timestamp:
                    return typeof(DateTime);
                default:
                    return null;
            }
        }

        internal static Type GetTypeArrayFromPointType(PIPointType pointType)
        {
            switch (pointType)
            {
                case PIPointType.Blob:
                    return null;
                case PIPointType.Digital:
                    return null;
                case PIPointType.Float16:
                case PIPointType.Float32:
                    return typeof(float[]);
                case PIPointType.Float64:
                    return typeof(double[]);
                case PIPointType.Int16:
                    return typeof(short[]);
                case PIPointType.Int32:
                    return typeof(int[]);
                case PIPointType.String:
                    return typeof(string[]);
                case PIPointType.Timestamp:
                    return typeof(DateTime[]);
                default:
                    return null;
            }
        }

        internal static PIPointType GetPointType(ref IDictionary<string, string> attributesDictionary)
        {
            // A missing or unknown point type defaults to Float64.
            PIPointType pointType = PIPointType.Float64;
            if (attributesDictionary.ContainsKey("pointtype"))
            {
                string strPointType = attributesDictionary["pointtype"];
                pointType = GetPointType(strPointType);
            }
            return pointType;
        }

        internal static PIPointType GetPointType(string strPointType)
        {
            for (int i = 0; i < PITypes.Length; i++)
            {
                if (string.Compare(PITypes[i].Item1, strPointType, StringComparison.OrdinalIgnoreCase) == 0)
                    return PITypes[i].Item2;
            }
            return PIPointType.Float64;
        }

        internal static string GetPointTypeString(PIPointType pointType)
        {
            for (int i = 0; i < PITypes.Length; i++)
            {
                if (pointType.Equals(PITypes[i].Item2))
                    return PITypes[i].Item1;
            }
            return string.Empty;
        }

        internal static string GetPointClass(ref IDictionary<string, string> attributesDictionary)
        {
            string pointClass = PIBase;
            if (attributesDictionary.ContainsKey("ptclassname"))
            {
                pointClass = attributesDictionary["ptclassname"];
                // The class name is removed so it is not checked as a point attribute by
                // ValidPiPtAttributes.
                attributesDictionary.Remove("ptclassname");
            }
            return pointClass;
        }

        internal bool ValidPiPtAttributes(string strAutoCreate, PIServer piserver, ref string sAttributeErrors, ref string sPtClass)
        {
            sAttributeErrors = string.Empty;
            sPtClass = PIBase;

            if (piserver == null)
                return false;

            bool valid = true;
            try
            {
                bool doAutoCreate;
                IDictionary<string, string> attributesDictionary;
                ParseAutoCreate(this, strAutoCreate, piserver.Name, out doAutoCreate, out attributesDictionary);
                sPtClass = GetPointClass(ref attributesDictionary);

                // An unknown point class is not an error; with no class, attributes are not
                // checked.
                PIPointClass pointClass = piserver.PointClasses[sPtClass];
                if (pointClass != null)
                {
                    IDictionary<string, object> classAttributes = pointClass.GetAttributes();
                    foreach (KeyValuePair<string, string> attribute in attributesDictionary)
                    {
                        string attributeName = attribute.Key.ToString();
                        if (!classAttributes.ContainsKey(attributeName))
                        {
                            valid = false;
                            if (!string.IsNullOrEmpty(sAttributeErrors))
                                sAttributeErrors = sAttributeErrors + "\n";
                            sAttributeErrors = sAttributeErrors + AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_InvalidPointAttributeName, attributeName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                valid = false;
                // The exception text is only used when no attribute errors were collected before
                // it.
                if (sAttributeErrors.Length <= 0)
                    sAttributeErrors = AFBackwardCompatibility.Format(Resources.Culture, ex.Message);
            }
            return valid;
        }



        internal abstract class GetValueQuery
        {
            public abstract AFValue GetValue(PIBaseDR dr, PIPointResolvedConfiguration resolvedConfig);
            public abstract AFValue GetValueFromAttributeData(PIBaseDR dr, PIPointResolvedConfiguration resolvedConfig, AFData attributeData, UOM piPointUom);
        }

        private class GetValueTimeQuery : GetValueQuery
        {
            public GetValueTimeQuery(AFTime time)
            {
                Time = time;
            }

            public override AFValue GetValue(PIBaseDR dr, PIPointResolvedConfiguration resolvedConfig)
            {
                return dr.GetValueTime(resolvedConfig, Time);
            }

            public override AFValue GetValueFromAttributeData(PIBaseDR dr, PIPointResolvedConfiguration resolvedConfig, AFData attributeData, UOM piPointUom)
            {
                return dr.GetValueTimeFromAttributeData(resolvedConfig, attributeData, piPointUom, Time);
            }

            /// <summary>
            /// AFTime.MinValue makes the time read return the snapshot.
            /// </summary>
            public static readonly GetValueTimeQuery Snapshot = new GetValueTimeQuery(AFTime.MinValue);

            private AFTime Time
            {
                get;
            }
        }

        private class GetValueRelativeTimeQuery : GetValueTimeQuery
        {
            public GetValueRelativeTimeQuery(AFTime relativeTime, AFTimeSpan negatedOffset)
                : base(relativeTime)
            {
                NegatedOffset = negatedOffset;
            }

            public override AFValue GetValue(PIBaseDR dr, PIPointResolvedConfiguration resolvedConfig)
            {
                AFValue value = base.GetValue(dr, resolvedConfig);
                // Adding the negated offset moves the timestamp back to the caller's time.
                // Example: with a config of -1h, a read at 09:00 for a request at 10:00 is stamped
                // 10:00.
                value.Timestamp += NegatedOffset;
                return value;
            }

            public override AFValue GetValueFromAttributeData(PIBaseDR dr, PIPointResolvedConfiguration resolvedConfig, AFData attributeData, UOM piPointUom)
            {
                AFValue value = base.GetValueFromAttributeData(dr, resolvedConfig, attributeData, piPointUom);
                value.Timestamp += NegatedOffset;
                return value;
            }

            private AFTimeSpan NegatedOffset
            {
                get;
            }
        }

        private class GetValueFixedTimeQuery : GetValueTimeQuery
        {
            public GetValueFixedTimeQuery(AFTime queryTime, AFTime returnTimestamp)
                : base(queryTime)
            {
                FixedTimestamp = returnTimestamp;
            }

            public override AFValue GetValue(PIBaseDR dr, PIPointResolvedConfiguration resolvedConfig)
            {
                AFValue value = base.GetValue(dr, resolvedConfig);
                value.Timestamp = FixedTimestamp;
                return value;
            }

            public override AFValue GetValueFromAttributeData(PIBaseDR dr, PIPointResolvedConfiguration resolvedConfig, AFData attributeData, UOM piPointUom)
            {
                AFValue value = base.GetValueFromAttributeData(dr, resolvedConfig, attributeData, piPointUom);
                value.Timestamp = FixedTimestamp;
                return value;
            }

            private AFTime FixedTimestamp
            {
                get;
            }
        }

        private class GetValueDeltaQuery : GetValueQuery
        {
            public GetValueDeltaQuery(AFTimeRange timeRange, bool positiveRelativeTime)
            {
                TimeRange = timeRange;
                PositiveRelativeTime = positiveRelativeTime;
            }

            public override AFValue GetValue(PIBaseDR dr, PIPointResolvedConfiguration resolvedConfig)
            {
                AFValue value =dr.GetValueDelta(resolvedConfig, TimeRange.StartTime, TimeRange.EndTime, PositiveRelativeTime);
                // For a forward relative range the delta is reported at the range start, the time
                // the caller asked about.
                if (PositiveRelativeTime)
                {
                    value.Timestamp = TimeRange.StartTime;
                }
                return value;
            }

            public override AFValue GetValueFromAttributeData(PIBaseDR dr, PIPointResolvedConfiguration resolvedConfig, AFData attributeData, UOM piPointUom)
            {
                return dr.GetValueDeltaFromAttributeData(resolvedConfig, attributeData, piPointUom, TimeRange.StartTime, TimeRange.EndTime, PositiveRelativeTime);
            }

            private AFTimeRange TimeRange
            {
                get;
            }

            private bool PositiveRelativeTime
            {
                get;
            }
        }

        private sealed class GetValueSummaryQuery : GetValueQuery
        {
            public GetValueSummaryQuery(AFTimeRange timeRange, bool positiveRelativeTime)
            {
                TimeRange = timeRange;
                PositiveRelativeTime = positiveRelativeTime;
            }

            public override AFValue GetValue(PIBaseDR dr, PIPointResolvedConfiguration resolvedConfig)
            {
                PIPointConfiguration config = resolvedConfig.Configuration;
                RangeRetrievalType timeRangeMethod = config.TimeRangeMethod;

                AFSummaryTypes sumType = ConvertToSummaryType(timeRangeMethod);
                // Rate conversion always sums a Total, no matter which range method is configured.
                if (resolvedConfig.UseRateConversion && resolvedConfig.RateUOM != null)
                {
                    sumType = AFSummaryTypes.Total;
                }

                AFValue value =  dr.GetValueSummary(resolvedConfig, TimeRange.StartTime, TimeRange.EndTime, sumType, (AFCalculationBasis)config.TimeRangeBasis, config.TimeRangeMinPercentGood);
                if (resolvedConfig.UseRateConversion && resolvedConfig.RateUOM != null)
                {
                    if (value.IsGood)
                    {
                        UOM secUOM = resolvedConfig.RateUOM.Database.UOMs["s"];
                        if (secUOM == null)
                        {
                            throw new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_UOMSecondNotFound, dr.Path));
                        }
                        // Worked example: for a one hour range and a RateUOM of hours, seconds is
                        // 3600 and converting 3600 s to hours gives 1.0. The total is multiplied
                        // by that factor, so a rate integrated in per-hour units becomes the
                        // amount over the range.
                        double seconds = TimeRange.Span.TotalSeconds;

                        //convert seconds to the second  UOM there-by cancelling it out - the value is now a rate
                        double rateValue = resolvedConfig.RateUOM.Convert(seconds, secUOM);

                        if (!value.Value.GetType().IsArray)
                        {
                            value.Value = rateValue * Convert.ToDouble(value.Value, CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            Array valArray = value.Value as Array;
                            for (int i = 0; i < valArray.Length; i++)
                            {
                                object tmpVal = valArray.GetValue(i);
                                // Each array element is scaled and converted back to its own
                                // element type, so integer arrays are rounded by
                                // Convert.ChangeType.
                                valArray.SetValue(Convert.ChangeType(rateValue * Convert.ToDouble(tmpVal, CultureInfo.CurrentCulture), tmpVal.GetType(), CultureInfo.CurrentCulture), i);
                            }
                        }
                    }
                }
                // Max, Min and StartTime keep the timestamp the summary returned, because it marks
                // where that value was found; other summaries are stamped at the range start when
                // the range was built forward.
                if (PositiveRelativeTime && timeRangeMethod != RangeRetrievalType.StartTime && timeRangeMethod != RangeRetrievalType.Maximum && timeRangeMethod != RangeRetrievalType.Minimum)
                {
                    value.Timestamp = TimeRange.StartTime;
                }
                return value;
            }

            public override AFValue GetValueFromAttributeData(PIBaseDR dr, PIPointResolvedConfiguration resolvedConfig, AFData attributeData, UOM piPointUom)
            {
                return dr.GetValueSummaryFromAttributeData(resolvedConfig, attributeData, piPointUom, TimeRange, PositiveRelativeTime);
            }

            private AFTimeRange TimeRange
            {
                get;
            }

            private bool PositiveRelativeTime
            {
                get;
            }
        }

        internal GetValueQuery DetermineQuery(object context, object timeContextArg, PIPointConfiguration config)
        {
            AFCase contextAFCase = context as AFCase;
            object timeContext = timeContextArg;

            bool positiveRelativeTime = false;

            //if there is a case affecting this value, adjust local time according to method specified in case
            if ((config.CaseMethod != CaseRetrievalType.Automatic))
            {
                AFCase caseOrContextCase = contextAFCase ?? timeContext as AFCase;
                if (caseOrContextCase != null)
                {
                    CaseRetrievalType method = config.CaseMethod;
                    if (method == CaseRetrievalType.StartTime)
                    {
                        timeContext = caseOrContextCase.StartTime;
                    }
                    else if (method == CaseRetrievalType.EndTime)
                    {
                        timeContext = caseOrContextCase.EndTime;
                    }
                    else if (method == CaseRetrievalType.TimeRange)
                    {
                        timeContext = new AFTimeRange(caseOrContextCase.StartTime, caseOrContextCase.EndTime);
                    }
                }
            }

            if (timeContext is DateTime)
            {
                timeContext = new AFTime((DateTime)timeContext);
            }

            RetrievalType GetValueTimeType = config.TimeMethod;
            RangeRetrievalType GetValueRangeType = config.TimeRangeMethod;

            //if the configuration string is relative
            //then calculate a new range over which to perform the query
            if ((config.ConfigurationType & ConfigurationType.Relative) != 0)
            {
                bool dumbVar = true;
                // With TimeRangeOverride and a real summary method, a range context is collapsed
                // to its end time, so the relative offset then builds a new range that ends at
                // that time rather than shifting both ends.
                if (timeContext is AFTimeRange && GetValueTimeType == RetrievalType.TimeRangeOverride && GetValueRangeType != RangeRetrievalType.NotSupported && GetValueRangeType != RangeRetrievalType.StartTime)
                {
                    timeContext = ((AFTimeRange)timeContext).EndTime;
                }
                AFTimeSpan negatedOffset;
                try
                {
                    if ((timeContext == null) || (timeContext is AFTime))
                    {
                        if (GetValueTimeType != RetrievalType.NotSupported)
                        {
                            AFTime baseTime = timeContext == null ? AFTime.Now : (AFTime)timeContext;
                            AFTime relativeTime = (AFTime)CheckRelativeConfig(config, out dumbVar, out negatedOffset, baseTime, contextAFCase, true);

                            // Only TimeRange and TimeRangeOverride turn a single time into a
                            // range; the range always runs from the earlier of base and shifted
                            // time to the later. When the shifted time lies after the base time
                            // the range is built forward and positiveRelativeTime is set, so
                            // deltas are negated and timestamps reported at the range start.
                            if ((GetValueTimeType == RetrievalType.TimeRange) || (GetValueTimeType == RetrievalType.TimeRangeOverride))
                            {
                                // We need to make sure that the time range is valid. If we can convert the BaseTime
                                // into a relative time we don't quite know whether the BaseTime was actually
                                // greater than the relative time. Meaning say the BaseTime was yesterday, and the
                                // converted relative time was in the future.
                                // In that case we need to flip the range to ensure we have a valid time range.

                                if (baseTime >= relativeTime)
                                {
                                    timeContext = new AFTimeRange(relativeTime, baseTime);
                                }
                                else // Need to flip the range to form a valid time range
                                {
                                    timeContext = new AFTimeRange(baseTime, relativeTime);
                                    positiveRelativeTime = true;
                                }
                            }
                            else
                                return new GetValueRelativeTimeQuery(relativeTime, negatedOffset);
                        }
                    }
                    else if (timeContext is AFTimeRange && GetValueTimeType != RetrievalType.TimeRange)
                    {
                        AFTime startTime = ((AFTimeRange)timeContext).StartTime;
                        AFTime endTime = ((AFTimeRange)timeContext).EndTime;

                        // Root Config:  {T}-3d
                        // DR Config: N/A
                        // Final Config {T}-3d
                        AFTime startRelativeTime = (AFTime)CheckRelativeConfig(config, out dumbVar, out negatedOffset, startTime, contextAFCase, true);

                        // Case Where AFTime.MaxValue passed in.  It shouldn't be translated into the Origin plus the relative time, as it should still be positive infinity.
                        AFTime endRelativeTime = endTime; // default       

                        // AFTime.MaxValue means end of stream; shifting it by the offset would
                        // turn it into a finite time, so it is kept as is and handled later as a
                        // snapshot or as now.
                        if (endTime != AFTime.MaxValue)
                        {
                            // Root Config:  {T}-3d
                            // DR Config: N/A
                            // Final Config {T}-3d
                            endRelativeTime = (AFTime)CheckRelativeConfig(config, out dumbVar, out negatedOffset, endTime, contextAFCase, true);
                        }

                        // A forward offset is detected by the shifted start or end landing at or
                        // before the original; positiveRelativeTime then makes later steps stamp
                        // the value at the range start.
                        if ((GetValueRangeType == RangeRetrievalType.StartTime && startTime >= startRelativeTime) ||
                            (GetValueRangeType == RangeRetrievalType.NotSupported && endTime >= endRelativeTime))
                        {
                            positiveRelativeTime = true;
                        }

                        timeContext = new AFTimeRange(startRelativeTime, endRelativeTime);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while applying the relative time is rethrown with the attribute
                    // path appended, so a bad relative time string can be traced to its attribute.
                    throw new System.ApplicationException(string.Format(CultureInfo.InvariantCulture, "{0} in '{1}'.", ex.Message, Path));
                }
            }

            // At this point timeContext is no longer relative

            if (timeContext is AFTime)
            {
                // A single time falls back to a time read when no range method is set, even if the
                // time method is NotSupported.
                if (GetValueTimeType != RetrievalType.NotSupported || GetValueRangeType == RangeRetrievalType.NotSupported)
                {
                    return new GetValueTimeQuery((AFTime)timeContext);
                }
            }

            if (timeContext is AFTimeRange)
            {
                AFTimeRange timeRange = (AFTimeRange)timeContext;
                // An open-ended range has no summary span, so without a range method the
                // end-of-stream value is read, and otherwise the range is cut off at the current
                // time.
                if (timeRange.EndTime >= AFTime.MaxValue)
                {
                    // End-of-Stream
                    if (GetValueRangeType == RangeRetrievalType.NotSupported)
                        return GetValueTimeQuery.Snapshot;
                    else
                        timeRange.EndTime = AFTime.Now;
                }

                if (GetValueRangeType == RangeRetrievalType.Delta)
                    return new GetValueDeltaQuery(timeRange, positiveRelativeTime);

                if (GetValueRangeType == RangeRetrievalType.StartTime)
                {
                    // When the caller passed a range and the config is relative, the value is read
                    // at the shifted start but stamped with the caller's own start, so the result
                    // lines up with the requested window.
                    if (timeContextArg is AFTimeRange && (config.ConfigurationType & ConfigurationType.Relative) != 0)
                        return new GetValueFixedTimeQuery(timeRange.StartTime, ((AFTimeRange)timeContextArg).StartTime);
                    else
                        return new GetValueTimeQuery(timeRange.StartTime);
                }

                if (GetValueRangeType == RangeRetrievalType.NotSupported)
                {
                    // Same as the start time case, but for the end of the range.
                    if (timeContextArg is AFTimeRange && (config.ConfigurationType & ConfigurationType.Relative) != 0)
                        return new GetValueFixedTimeQuery(timeRange.EndTime, ((AFTimeRange)timeContextArg).EndTime);
                    else
                        return new GetValueTimeQuery(timeRange.EndTime);
                }
                

                return new GetValueSummaryQuery(timeRange, positiveRelativeTime);
            }

            if (timeContext == null)
            {
                // A config that only supports ranges cannot answer a null (current value) request.
                if (GetValueTimeType == RetrievalType.NotSupported && GetValueRangeType != RangeRetrievalType.NotSupported)
                {
                    throw new ArgumentException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_TimeRangeRequired, Path));
                }

                return GetValueTimeQuery.Snapshot;
            }

            throw new ArgumentException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_InvalidTimeContext, Name, Path));
        }

        /// <summary>
        /// Gets the value(s) from a PI point.
        /// </summary>
        /// <param name="context">
        /// The context object of the request. The context will be interpreted in the following ways:
        /// </param>
        /// <param name="timeContextArg">The time context of the request.</param>
        /// <param name="inputAttributes">Input values of the attributes referenced in the element's template.</param>
        /// <param name="inputValues">The returned result values</param>
        /// <returns>The calculated value.</returns>
        /// <remarks>
        /// If context is null, the current value is used.<br/>
        /// If context is of type AFCase the case start time or end time is used to query the historical archive (depending upon the configuration of the PI Point).<br/>
        /// If context is of type DateTime then this DateTime object is used to query the historical archive.<br/>
        /// If context is any other type (such as AFEvent) and the time method is set to AFTimeRange, then the Start time (or end time if based upon retrieval method) is used to query the historical archive.<br/>
        /// In all cases, relative timestamps are adjusted relative to the timestamp.
        /// </remarks>
        public override AFValue GetValue(object context, object timeContextArg, AFAttributeList inputAttributes, AFValues inputValues)
        {
            if (Attribute == null)
            {
                throw new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_AttributeNotSet, Name));
            }

            PIPointResolvedConfiguration resolvedConfig = GetResolvedConfiguration();
            return GetValueInternal(context, timeContextArg, resolvedConfig);
        }

        internal AFValue GetValueInternal(object context, object timeContextArg, PIPointResolvedConfiguration resolvedConfig)
        {
            GetValueQuery query = DetermineQuery(context, timeContextArg, resolvedConfig.Configuration);
            return query.GetValue(this, resolvedConfig);
        }

        /// <summary>
        /// Method to write a value to a PI point.
        /// </summary>
        /// <param name="context">An AFCase context.</param>
        /// <param name="newValue">The value to write to the PI point.</param>
        public override void SetValue(object context, AFValue newValue)
        {
            if (newValue == null)
            {
                throw new ArgumentNullException("newValue");
            }
            if (Attribute == null)
            {
                throw new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_AttributeNotSet, Name));
            }

            PIPointResolvedConfiguration resolvedConfig = GetResolvedConfiguration();
            PIPointConfiguration config = resolvedConfig.Configuration;
            if (resolvedConfig.Configuration.ReadOnly)
            {
                throw new ArgumentException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_ReadOnly, Name, Path));
            }

            // This extra logic is here because an "Event" is passed into the dr as a timerange
            // So we need to first detect it as a timerange, then treat it as a case if it is one
            AFCase caseContext = context as AFCase;
            // An event comes in as a range, not a case, so both forms are checked.
            AFTimeRange? timeRangeContext = context as AFTimeRange?;

            RetrievalType GetValueTimeType = config.TimeMethod;
            // This condition is true whenever the context is not a case; for rate-converted range
            // writes without a case, the relative time builds the target range around the value's
            // timestamp.
            if (context == null || caseContext == null)
            {
                if (GetValueTimeType == RetrievalType.TimeRange || GetValueTimeType == RetrievalType.TimeRangeOverride)
                {
                    if (resolvedConfig.UseRateConversion && resolvedConfig.RateUOM != null)
                    {
                        // Try to get the timestamp from the new value
                        AFTime basetime = newValue.Timestamp > AFTime.MinValue ? newValue.Timestamp : AFTime.Now;

                        // Evaluate the timerange from the basetime subtract the relative time
                        string baseRelativeTime = resolvedConfig.GetWorkingRelativeTime(null, basetime);
                        AFTime timeResult = AFTime.Parse(baseRelativeTime, basetime, null);

                        if (basetime > timeResult)
                            context = new AFTimeRange(timeResult, basetime);
                        else
                            context = new AFTimeRange(basetime, timeResult);
                        timeRangeContext = timeRangeContext ?? (AFTimeRange)context;
                    }
                }
            }

            if (caseContext != null || timeRangeContext.HasValue)
            {
                if (resolvedConfig.UseRateConversion && resolvedConfig.RateUOM != null)
                {
                    UOM secUOM = resolvedConfig.RateUOM.Database.UOMs["s"];
                    if (secUOM == null)
                    {
                        throw new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_UOMSecondNotFound, Path));
                    }
                    double seconds;
                    AFTimeRange tr;
                    if (caseContext != null)
                    {
                        tr = caseContext.TimeRange;
                    }
                    else
                    {
                        tr = timeRangeContext.Value;
                    }

                    // If the endTime is MaxValue, we want the timespan to be from startTime to server time
                    if (tr.EndTime < AFTime.MaxValue)
                    {
                        seconds = tr.Span.TotalSeconds;
                    }
                    else
                    {
                        // For an open-ended range the span is measured from the start to the
                        // current time instead of to AFTime.MaxValue.
                        seconds = new TimeSpan(AFTime.Now.UtcTime.Ticks - tr.StartTime.UtcTime.Ticks).TotalSeconds;
                    }

                    // Need to convert <unit/sec> into <unit/timerange> and then solve for <unit>
                    double rateValue = resolvedConfig.RateUOM.Convert(seconds, secUOM);
                    if (!newValue.Value.GetType().IsArray)
                    {
                        newValue.Value = Convert.ToDouble(newValue.Value, CultureInfo.CurrentCulture) / rateValue;
                    }
                    else
                    {
                        Array valArray = newValue.Value as Array;
                        for (int i = 0; i < valArray.Length; i++)
                        {
                            object tmpVal = valArray.GetValue(i);
                            valArray.SetValue(Convert.ChangeType(Convert.ToDouble(tmpVal, CultureInfo.CurrentCulture) / rateValue, tmpVal.GetType(), CultureInfo.CurrentCulture), i);
                        }
                    }
                    // Ranges of one second or less are not split, since the start+1 s write would
                    // land at or after the end.
                    if (seconds > 1)
                    {
                        if (caseContext != null)
                        {
                            // After we've converted the value, we want to write it to a time slightly after the start of the event
                            // Otherwise if we write it to the start of the event, and we're writing a 0 to the IT, in order to connect the two values
                            // we'd be saving the event before it started.
                            newValue.Timestamp = caseContext.StartTime + new TimeSpan(0, 0, 1);

                            // The first write at start + 1 s opens the interval; the value then
                            // continues with the end timestamp for the final write further down.
                            this.SetValueTime(resolvedConfig, newValue);

                            // Then to connect the two values, just write the last value at the end of the event, which would effectively be saving a point back in time.
                            newValue.Timestamp = caseContext.EndTime;
                        }
                        else
                        {
                            // After we've converted the value, we want to write it to a time slightly after the start of the event
                            // Otherwise if we write it to the start of the event, and we're writing a 0 to the IT, in order to connect the two values
                            // we'd be saving the event before it started.
                            newValue.Timestamp = tr.StartTime + new TimeSpan(0, 0, 1);

                            this.SetValueTime(resolvedConfig, newValue);

                            // Then to connect the two values, just write the last value at the end of the event, which would effectively be saving a point back in time.
                            newValue.Timestamp = tr.EndTime;
                        }
                    }
                }
            }

            if (caseContext != null && config.CaseMethod == CaseRetrievalType.StartTime)
            {
                // If were writing to the case start time we need to make sure the start time is the same as the start time of the event in all llocales.
                newValue.Timestamp = caseContext.StartTime;
            }
            else if (caseContext != null && config.CaseMethod == CaseRetrievalType.TimeRange && config.TimeRangeMethod == RangeRetrievalType.StartTime)
            {
                newValue.Timestamp = caseContext.StartTime;
            }
            else if (timeRangeContext.HasValue && config.TimeRangeMethod == RangeRetrievalType.StartTime)
            {
                newValue.Timestamp = timeRangeContext.Value.StartTime;
            }
            
            // If the timestamp of the new value is valid, update it as normal
            if (newValue.Timestamp > AFTime.MinValue)
            {
                if (!string.IsNullOrEmpty(config.RelativeTimeConfigString))
                {
                    // Apply the relative time unless the value was already placed in an event by the rate conversion.
                    if (caseContext == null && !timeRangeContext.HasValue || (!(resolvedConfig.UseRateConversion && resolvedConfig.RateUOM != null)))
                    {
                        // Evaluate the adjusted time from the relative
                        AFTime baseTime = newValue.Timestamp;
                        string baseRelativeTime = resolvedConfig.GetWorkingRelativeTime(caseContext, baseTime);
                        AFTime timeResult = AFTime.Parse(baseRelativeTime, baseTime, null);

                        AFValue castedValue = new AFValue(newValue);
                        // The shifted copy is written so that the caller's AFValue keeps its own
                        // timestamp.
                        castedValue.Timestamp = new AFTime((DateTime)timeResult);

                        this.SetValueTime(resolvedConfig, castedValue);

                        return;
                    }

                }

                this.SetValueTime(resolvedConfig, newValue);
            }

            // Otherwise use the current server time (they passed AFValue with AFTime.MinValue
            else
            {
                // A copy is stamped with the current time so the caller's value is not changed.
                AFValue castedValue = new AFValue(newValue);
                castedValue.Timestamp = AFTime.Now;

                this.SetValueTime(resolvedConfig, castedValue);
            }
        }

        /// <summary>
        /// Method to parse a configuration string.
        /// </summary>
        /// <value>The config string.</value>
        /// <remarks>
        /// Note this is a string like 
        /// "\pi2\|SINUSOID tag=\pi1\SINUSOID interface=PLOT Type=Step"
        /// Please refer to the AF SDK's help file for all valid configuration strings
        /// as well as the configuration string format.
        /// </remarks>
        public override string ConfigString
        {
            get
            {
                return Config.GetConfigString(GetContext());
            }
            set
            {
                string oldConfig = string.Empty;
                IDataReference context = GetContext();

                // We should only get the current config if we're not initializing.
                // If we are initializing it's irrelevent and the serviceitem.Database
                // will throw an exception.
                if (!IsInitializing)
                {
                    oldConfig = Config.GetConfigString(context);
                }
                // An unchanged string is still reparsed if it holds '%', since substitutions in it
                // may now resolve differently.
                if (IsInitializing || oldConfig != value || oldConfig.IndexOf('%') >= 0)
                {
                    PIPointConfiguration newConfig = ReadConfigString(value);
                    Config = newConfig;

                    if (!IsInitializing)
                    {
                        try
                        {
                            // Resolving here validates the point and updates the data type; errors
                            // are ignored so a string that does not resolve yet can still be
                            // stored.
                            PIPointResolvedConfiguration resolvedConfig = GetResolvedConfiguration(context);
                            GetPIPointValidatedAndUpdateDataType();
                        }
                        catch
                        {
                        }
                    }

                    // The config is only saved when resolution marked it changed; while config
                    // events are suspended the save is deferred.
                    if (ConfigurationChanged)
                    {
                        //save config if we need to
                        SaveConfigChangesWithSuspendCheck();
                    }
                }
            }
        }

        protected AFTime GetTimestampFromContext(object context, object timeContextArg)
        {
            PIPointConfiguration config = Config;
            // A case in either argument wins over a plain time context; only a StartTime method
            // picks the start, everything else the end.
            AFCase caseContext = context as AFCase ?? timeContextArg as AFCase;

            if (caseContext != null)
            {
                if (config.CaseMethod == CaseRetrievalType.StartTime)
                    return caseContext.StartTime;
                return caseContext.EndTime;
            }

            if (timeContextArg is AFTimeRange)
            {
                if (config.TimeRangeMethod == RangeRetrievalType.StartTime)
                    return ((AFTimeRange)timeContextArg).StartTime;
                return ((AFTimeRange)timeContextArg).EndTime;
            }

            if (timeContextArg is DateTime)
                return new AFTime((DateTime)timeContextArg);

            if (timeContextArg is AFTime)
                return (AFTime)timeContextArg;

            return AFTime.Now;
        }

        protected AFValue GetValueHandleException(object context, object timeContextArg, AFAttributeList inputAttributes = null, AFValues inputValues = null)
        {
            try
            {
                AFValue value = GetValue(context, timeContextArg, inputAttributes, inputValues);
                return value;
            }
            catch (Exception ex)
            {
                // Any failure is turned into a bad value carrying the exception, stamped with the
                // time the request would have used.
                AFValue value = new AFValue(ex, GetTimestampFromContext(context, timeContextArg));
                value.IsGood = false;
                return value;
            }
        }

        /// <summary>
        /// Gets the list of supported analysis contexts for this particular data reference.
        /// </summary>
        public override AFDataReferenceContext SupportedContexts
        {
            get
            {
                return PIPointHelper.GetSupportedContexts(Config);
            }
        }
        
        /// <summary>
        /// Gets the list of supported write methods for this particular data reference based upon the configuration string.
        /// </summary>
        public override AFDataReferenceMethod SupportedMethods{ get { if (ConfigurationChanged) return (Config.GetSupportedMethods(this) | AFDataReferenceMethod.LogOnly); return Config.GetSupportedMethods(this); }}
        
        /// <summary>
        /// Gets a value indicating whether the data reference configuration is valid
        /// </summary>
        public override bool IsConfigured { get { return Config.IsConfigured; } }
        
        /// <summary>
        /// Gets or sets the UOM.
        /// Used when calculating Delta values. 
        /// </summary>
        /// <value>The UOM associated with the PI Point.</value>
        [TypeConverter(typeof(UOMTypeConverter))]
        public override UOM UOM
        {
            get 
            {
                // As with RateUOM, a failed resolution falls back to the UOM name stored in the
                // config.
                try
                {
                    PIPointResolvedConfiguration resolvedConfig = GetResolvedConfiguration();

                    return resolvedConfig.UOM;
                }
                catch
                { }

                return SafeGetPISystem.UOMDatabase.UOMs[Config.UomName];
            }
            set
            {
                Config = Config.WithUom(value);
            }
        }

        /// <summary>
        /// Get a tool tip that can be set to show
        /// the saved configuration string.
        /// </summary>
        /// <returns>A string that can be used as a tool tip</returns>

        public override string GetToolTip()
        {
            return Config.GetToolTipString(TryGetIsDefinedByTemplate);
        }

        /// <summary>
        /// Returns a configuration string based on what is currently saved in persistent store
        /// </summary>
        /// <returns>The configuration string</returns>
        public override string ToString()
        {
            try
            {
                // The stored string is preferred; if it cannot be built, the live ConfigString is
                // returned.
                return Config.GetConfigString(this, true);
            }
            catch
            {
                return ConfigString;
            }
        }

        /// <summary>
        /// Internal function used to breakup and validate elements of the configuration
        /// </summary>
        /// <param name="configString">Configuration string to parse</param>
        /// <param name="doAutoCreate">Set to true if point should be created if it does not exist</param>
        /// <param name="attributeValues">Hash table of point attribute values</param>
        /// <returns>Blank if all goes well.  Otherwise an error message describing what is wrong with the configuration string</returns>
        internal static string ParseAutoCreate(IDataReference dataReference, string configString, string piserver, out bool doAutoCreate, out IDictionary<string, object> attributeValues)
        {
            doAutoCreate = false;
            attributeValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            if (string.IsNullOrEmpty(configString))
            {
                return string.Empty;
            }

            ArrayList list = StringParser.BreakApart(configString, FieldDelimiter, SpecialDelimitersForPointAttributes);

            string[] keys = new string[list.Count];
            for (int i1 = 0; i1 < list.Count; i1++)
            {

                // Keys are gathered first so the security check can see every attribute before any
                // is dropped.
                keys[i1] = list[i1].ToString().Split(AssignSeparators, 2)[0];
            }

            //old logic to check for tags dataaccess and datagroup to remove security from ptattributes if not using AF/NLS
            //if the six attributes above are present and we are going to 3.4.380 or above, then that is indeed the desired behavior
            bool bothSecurityAttributesPresent = AreBothVersionsSecurityAttributesPresent(keys);

            for (int i = 0; i < list.Count; i++)
            {
                string[] tuple = list[i].ToString().Split(AssignSeparators, 2);

                try
                {
                    if (tuple.Length == 2)
                    {
                        string tuple0 = tuple[0].Trim();


                        PIServers dataObtainer = new PIServers();
                        PIServer piServer = dataObtainer[piserver];

                        // Security attributes are only filtered when the server is known and
                        // reports a version.
                        if (piServer != null && !(string.IsNullOrEmpty(piServer.ServerVersion)))
                            switch (tuple0)
                            {
                                case "dataaccess":
                                case "datagroup":
                                case "dataowner":
                                case "ptaccess":
                                case "ptgroup":
                                case "ptowner":
                                    // On 3.4.380 or later with both styles given, the older
                                    // per-field security entries are dropped in favour of
                                    // datasecurity and ptsecurity.
                                    if (IsVersionGE(piServer.ServerVersion, 3, 4, 380) && bothSecurityAttributesPresent) continue;
                                    break;
                                case "datasecurity":
                                case "ptsecurity":
                                    // Servers older than 3.4.380 only use the older fields, so the
                                    // newer security attributes are dropped for them.
                                    if (IsVersionLT(piServer.ServerVersion, 3, 4, 380)) continue;
                                    break;
                            }

                        string value;
                      // A lone '"' starts and ends with a quote, so Substring(1, -1) throws and
                      // the entry is reported as a parse error; the single-quote branch guards
                      // against this with a length check.
                      if(tuple[1].StartsWith("\"",StringComparison.Ordinal) && tuple[1].EndsWith("\"",StringComparison.Ordinal))
                            value = (FixQuotes((tuple[1].Substring(1, tuple[1].Length - 2))));
                            
                      else if ( tuple[1].Length>1 && tuple[1].StartsWith("'",StringComparison.Ordinal) && tuple[1].EndsWith("'",StringComparison.Ordinal))
                          value = (tuple[1].Substring(1, tuple[1].Length - 2));
                       else
                        {
                          value=( tuple[1].Trim());
                        }
                        // A repeated key throws in Add and ends parsing with an error message.
                        attributeValues.Add(tuple0, value);
                        
                    }
                    else
                    {
                        throw new ApplicationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_MissingParameterValue, dataReference.Path));
                    }
                }
                catch (Exception ex)
                {
                    // The first bad entry stops parsing; doAutoCreate stays false and the message
                    // names the entry.
                    return AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_ParsingSetting, list[i].ToString(), ex.Message);
                }
            }
            // doAutoCreate is only set once every entry parses; an empty string returns early with
            // it left false.
            doAutoCreate = true;

            return string.Empty;
        }

        private static bool AreBothVersionsSecurityAttributesPresent(string[] attributesDictionary)
        {
            bool dataOnlyPresent = false;
            bool ptOnlyPresent = false;

            foreach (string key in attributesDictionary)
            {
                string key1 = key.ToString().ToLowerInvariant();
                switch (key1)
                {
                    case "dataaccess":
                    case "datagroup":
                    case "dataowner":
                    case "ptaccess":
                    case "ptgroup":
                    case "ptowner":
                        dataOnlyPresent = true;
                        break;
                    case "datasecurity":
                    case "ptsecurity":
                        ptOnlyPresent = true;
                        break;
                }
            }
            return dataOnlyPresent && ptOnlyPresent;
        }

        internal static bool IsVersionLT(string version, int major, int minor, int build)
        {
            Version serverVersion;
            try
            {
                string[] strings = version.Split('.');
                // Fewer than three version parts throws IndexOutOfRangeException, which is not
                // caught here.
                serverVersion = new Version(Convert.ToInt32(strings[0], CultureInfo.InvariantCulture), Convert.ToInt32(strings[1], CultureInfo.InvariantCulture), Convert.ToInt32(strings[2], CultureInfo.InvariantCulture));
            }
            catch (FormatException)
            {
                // An unparsable version counts as not older, so nothing is dropped.
                return false;
            }

            Version ServerVersionToTest = new Version(major, minor, build);
            return serverVersion < ServerVersionToTest;
        }

        internal static bool IsVersionGE(string version, int major, int minor, int build)
        {
            Version serverVersion;
            try
            {
                string[] strings = version.Split('.');
                serverVersion = new Version(Convert.ToInt32(strings[0], CultureInfo.InvariantCulture), Convert.ToInt32(strings[1], CultureInfo.InvariantCulture), Convert.ToInt32(strings[2], CultureInfo.InvariantCulture));
            }
            catch (FormatException)
            {
                return false;
            }

            Version ServerVersionToTest = new Version(major, minor, build);
            return serverVersion >= ServerVersionToTest;
        }

        internal static string ParseAutoCreate(PIBaseDR dataReference, string strConfig, string piserver, out bool bAutoCreate, out IDictionary<string, string> attributesDictionary)
        {
            string sStatus = string.Empty;
            bAutoCreate = false;
            // Unlike the object overload, keys here compare by invariant culture, ignoring case.
            attributesDictionary = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

            if (string.IsNullOrEmpty(strConfig))
                return sStatus;

            // breaks up the strConfig with a field delimiter not between double/single quotes
            // if there are double/single quotes, does not look for a field delimiter until it finds a closing quote
            ArrayList alTuples = StringParser.BreakApart(strConfig, FieldDelimiter, SpecialDelimitersForPointAttributes);
            string[] keys = new string[alTuples.Count];
            for (int i1 = 0; i1 < alTuples.Count; i1++)
            {

                keys[i1] = alTuples[i1].ToString().Split(AssignSeparators, 2)[0];
            }

            //old logic to check for tags dataaccess and datagroup to remove security from ptattributes if not using AF/NLS
            //if the six attributes above are present and we are going to 3.4.380 or above, then that is indeed the desired behavior
            bool bothSecurityAttributesPresent = AreBothVersionsSecurityAttributesPresent(keys);

            for (int i = 0; i < alTuples.Count; i++)
            {
                // breaks up the strConfig with a field delimiter not between double/single quotes
                // if there are double/single quotes, does not look for a field delimiter until it finds a closing quote
                string[] arrTuple = alTuples[i].ToString().Split(AssignSeparators, 2);

                try
                {
                    if (arrTuple.Length == 2)
                    {
                        string tuple0 = arrTuple[0].Trim();

                        PIServers dataObtainer = new PIServers();
                        PIServer piServer = dataObtainer[piserver];

                        if (piServer != null && !(string.IsNullOrEmpty(piServer.ServerVersion)))
                            switch (tuple0)
                            {
                                case "dataaccess":
                                case "datagroup":
                                case "dataowner":
                                case "ptaccess":
                                case "ptgroup":
                                case "ptowner":
                                    if (IsVersionGE(piServer.ServerVersion, 3, 4, 380) && bothSecurityAttributesPresent) continue;
                                    break;
                                case "datasecurity":
                                case "ptsecurity":
                                    if (IsVersionLT(piServer.ServerVersion, 3, 4, 380)) continue;
                                    break;
                            }

                        // removes double quotes
                        if (arrTuple[1].StartsWith("\"", StringComparison.Ordinal) && arrTuple[1].EndsWith("\"", StringComparison.Ordinal))
                            attributesDictionary.Add(arrTuple[0].Trim(), FixQuotes(arrTuple[1].Substring(1, arrTuple[1].Length - 2)));

                        // removes single quotes
                        else if (arrTuple[1].Length > 1 && arrTuple[1].StartsWith("'", StringComparison.Ordinal) && arrTuple[1].EndsWith("'", StringComparison.Ordinal))
                            attributesDictionary.Add(arrTuple[0].Trim(), arrTuple[1].Substring(1, arrTuple[1].Length - 2));

                        // leaves string as is
                        else
                            attributesDictionary.Add(arrTuple[0].Trim(), arrTuple[1].Trim());
                    }

                    // found a parameter without a value in the strConfig
                    else
                    {
                        throw new ApplicationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_MissingParameterValue, dataReference.Path));
                    }
                }

                catch (Exception ex)
                {
                    sStatus = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_ParsingSetting, alTuples[i].ToString(), ex.Message);
                    return sStatus;
                }
            }

            bAutoCreate = true;
            return sStatus;
        }

        internal static AFRetrievalMode ConvertRetrievalTypeToAFRetrievalMode(RetrievalType type)
        {
            switch (type)
            {
                case RetrievalType.After:
                    return AFRetrievalMode.After;
                case RetrievalType.AtOrAfter:
                    return AFRetrievalMode.AtOrAfter;
                case RetrievalType.AtOrBefore:
                    return AFRetrievalMode.AtOrBefore;
                case RetrievalType.Before:
                    return AFRetrievalMode.Before;
                case RetrievalType.ExactTime:
                    return AFRetrievalMode.Exact;
                default:
                    return AFRetrievalMode.Auto;
            }
        }

        // **** Common 
        /// <summary>
        /// Convert RangeRetrievalType to AFSummaryTypes
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected static AFSummaryTypes ConvertToSummaryType(RangeRetrievalType type)
        {
            AFSummaryTypes summaryType;
            switch (type)
            {
                case RangeRetrievalType.Total:
                    summaryType = AFSummaryTypes.Total;
                    break;
                case RangeRetrievalType.Average:
                    summaryType = AFSummaryTypes.Average;
                    break;
                case RangeRetrievalType.Maximum:
                    summaryType = AFSummaryTypes.Maximum;
                    break;
                case RangeRetrievalType.Minimum:
                    summaryType = AFSummaryTypes.Minimum;
                    break;
                case RangeRetrievalType.Range:
                    summaryType = AFSummaryTypes.Range;
                    break;
                case RangeRetrievalType.StandardDeviation:
                    summaryType = AFSummaryTypes.StdDev;
                    break;
                case RangeRetrievalType.PopulationStandardDeviation:
                    summaryType = AFSummaryTypes.PopulationStdDev;
                    break;
                case RangeRetrievalType.Count:
                    summaryType = AFSummaryTypes.Count;
                    break;
                default:
                    throw new ArgumentException("invalid summary type");
            }
            return summaryType;
        }

        protected static AFListResults<PIPoint, AFValue> GetBaseValueTime(PIPointList inputPointList, AFTime startTime)
        {
            if (inputPointList == null)
                return null;

            AFListResults<PIPoint, AFValue> results;
            Dictionary<PIServer, AFTime> serverTimes = null;
            bool beyondServerTime = false;

            // AFTime.MinValue is the snapshot marker, as with GetValueTimeQuery.Snapshot.
            if (startTime <= AFTime.MinValue)
            {
                results = inputPointList.Snapshot();
            }
            else if (startTime >= AFTime.MaxValue)
            {
                results = TryGetEOSValues(inputPointList);
            }
            else
            {
                results = inputPointList.RecordedValue(startTime, AFRetrievalMode.Auto);
                // Server times are only collected for past requests, since only then can a time be
                // ahead of a lagging server clock.
                if (startTime < AFTime.Now)
                {
                    // Remember the server times so that requests ahead of a server's clock can be retried at its time
                    serverTimes = new Dictionary<PIServer, AFTime>();
                    IList<PIServer> servers = inputPointList.GetServers();
                    foreach (PIServer server in servers)
                    {
                        AFTime serverTime = server.ServerTime;
                        serverTimes.Add(server, serverTime);
                        if (startTime > serverTime)
                            beyondServerTime = true;
                    }
                }
            }

            IList<AFValue> values = results.Results;
            if (beyondServerTime && values != null)
            {
                AFListResults<PIPoint, AFValue> serverTimeResults = null;
                IList<PIPoint> points = inputPointList;
                for (int i = 0; i < values.Count; i++)
                {
                    AFValue value = values[i];
                    // Values flagged with NoDataStateCode are the only ones retried; bad values
                    // that do not hold an enumeration value are left as they are.
                    if (!value.IsGood && (value.Value as AFEnumerationValue)?.Value == NoDataStateCode)
                    {
                        AFTime serverTime;
                        if (serverTimes.TryGetValue(points[i].Server, out serverTime) && startTime > serverTime)
                        {
                            // A single retry is made at the first lagging server's time; its
                            // results are then used only for points on servers whose clock is
                            // behind the request.
                            serverTimeResults = inputPointList.RecordedValue(serverTime, AFRetrievalMode.Auto);
                            break;
                        }
                    }
                }

                if (serverTimeResults != null)
                {
                    IList<AFValue> serverTimeValues = serverTimeResults.Results;
                    for (int i = 0; i < values.Count; i++)
                    {
                        AFValue value = values[i];
                        if (!value.IsGood && (value.Value as AFEnumerationValue)?.Value == NoDataStateCode)
                        {
                            AFTime serverTime;
                            if (serverTimes.TryGetValue(points[i].Server, out serverTime) && startTime > serverTime)
                                values[i] = serverTimeValues[i];
                        }
                    }
                }
            }

            return results;
        }

        protected object GetBaseValueDelta(PIPoint piPoint, AFTime startTime, AFTime endTime, bool positiveRelativeTime, out AFValueStatus status)
        {
            if (piPoint == null)
            {
                status = AFValueStatus.Bad;
                return null;
            }

            List<AFTime> times = new List<AFTime>(2);
            times.Add(startTime);
            times.Add(endTime);
            AFValues values = piPoint.InterpolatedValuesAtTimes(times, null, false);

            // If the end time is ahead of the server clock, use the value at the server time instead
            AFValue endValue = values[1];
            // An end time that is before the local clock but after the server clock returns no
            // data; it is read again at the server time so clock skew does not lose the end value.
            if (!endValue.IsGood && (endValue.Value as AFEnumerationValue)?.Value == NoDataStateCode && endTime <= AFTime.Now && endTime > piPoint.Server.ServerTime)
            {
                endValue = piPoint.InterpolatedValue(piPoint.Server.ServerTime);
            }

            return GetBaseValDeltaInternal(values[0], endValue, positiveRelativeTime, out status);
        }

        internal object GetBaseValDeltaInternal(AFValue pistartvalue, AFValue piendvalue, bool positiveRelativeTime, out AFValueStatus status)
        {
            try
            {
                if (piendvalue.IsGood && pistartvalue.IsGood)
                {
                    double endValue = Convert.ToDouble(piendvalue.Value, CultureInfo.CurrentCulture);
                    double startValue = Convert.ToDouble(pistartvalue.Value, CultureInfo.CurrentCulture);
                    double delta;
                    // A forward relative range has the request time as its end point, so the sign
                    // is flipped to keep the delta measured from the request time.
                    if (positiveRelativeTime)
                        delta = startValue - endValue;
                    else
                        delta = endValue - startValue;

                    object result = delta;
                    if (pistartvalue.Questionable || piendvalue.Questionable)
                        status = AFValueStatus.Questionable;
                    else
                        status = AFValueStatus.Good;
                    return result;
                }

                status = AFValueStatus.Bad;
                // An exception is returned rather than thrown, so the caller can wrap it as a bad
                // value.
                return new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_CannotCalculateDelta, Path));
            }
            catch (Exception)
            {
                status = AFValueStatus.Bad;
                // Values that are not value types (such as strings or digital states) cannot be
                // converted and yield a returned error; conversion failures on numeric types are
                // rethrown.
                if (!pistartvalue.Value.GetType().IsValueType || !piendvalue.Value.GetType().IsValueType)
                {
                    return new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_CannotCalculateDelta, Path));
                }
                throw;
            }
        }

        protected AFValue GetBaseValueSummary(PIPoint piPoint, AFTime startTime, AFTime endTime, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, double minPercentGood)
        {
            if (piPoint == null)
                return null;

            AFSummaryTypes requestedTypes = summaryType;
            // PercentGood is only requested when a minimum applies, which saves a calculation
            // otherwise.
            if (minPercentGood > 0)
                requestedTypes = summaryType | AFSummaryTypes.PercentGood;

            AFTimeRange timeRange = new AFTimeRange(startTime, endTime);
            // Max and Min take the timestamp of the extreme value; every other summary is stamped
            // at the most recent time of the range.
            AFTimestampCalculation timestampCalculation = (summaryType == AFSummaryTypes.Maximum || summaryType == AFSummaryTypes.Minimum) ? AFTimestampCalculation.Auto : AFTimestampCalculation.MostRecentTime;
            IDictionary<AFSummaryTypes, AFValue> summaries = piPoint.Summary(timeRange, requestedTypes, calculationBasis, timestampCalculation);

            if (minPercentGood > 0)
            {
                AFValue percentGoodValue;
                if (summaries.TryGetValue(AFSummaryTypes.PercentGood, out percentGoodValue))
                {
                    if (percentGoodValue.IsGood)
                    {
                        double percentGood = Convert.ToDouble(percentGoodValue.Value, CultureInfo.CurrentCulture);
                        // A PercentGood of exactly 0 is not rejected, so a range with no good data
                        // still returns the summary's own bad value rather than this error.
                        // Example: with a minimum of 80, a result of 75 throws and a result of 0
                        // passes.
                        if (percentGood > 0 && percentGood < minPercentGood)
                        {
                            throw new ArgumentOutOfRangeException("minPercentGood", percentGood, AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_PercentGoodInsufficient, minPercentGood, Path));
                        }
                    }
                }
                else
                {
                    throw new InvalidOperationException(Resources.ERR_Unable_To_Retrieve_PercentGood);
                }
            }

            AFValue value;
            // If the summary type is missing from the result, null is returned.
            summaries.TryGetValue(summaryType, out value);
            return value;
        }


        // Common for PIPoint and PIAF
        protected static bool IsPointInvalidInListCall(AFValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value.IsGood)
                return false;

            // Check the PIServer method
            PIPointInvalidException pipointex = value.Value as PIPointInvalidException;
            if(pipointex != null)
                return true;

            return false;
        }

        // End of Common

        /// <summary>
        /// Method to substitute parameters given a case
        /// </summary>
        /// <param name="caseContext">The analysis case context</param>
        /// <param name="input">The input string to substitute</param>
        /// <returns>The input string with substitution strings substituted.</returns>
        /// <remarks>
        /// See the AFDataSourceManager.Substitute for more information.
        /// </remarks>
        protected string SubstituteParameters(AFCase caseContext, string input)
        {
            if (input == null)
            {
                return string.Empty;
            }

            if (Attribute == null)
            {
                // This function will fail in cases with AF and NLS
                // because GetAttribute returns null
                // Therefore, we need to test for these first
                return input;
            }

            string output = AFDataReference.SubstituteParameters(input, this, null, null);
            output = PIPointHelper.SubstituteAttributeValues(this, caseContext, null, output);
            return output;
        }

        internal static string FixQuotes(string strInput)
        {
            int initindex = strInput.IndexOf('\"');
            if (initindex < 0)
                return strInput;

            StringBuilder resultcopy = new StringBuilder(strInput.Length);
            bool NeedValueSkip = false;
            // Each '"' is dropped and the next character is kept as is, so a doubled quote ""
            // becomes one ". Example: a""b gives a"b.
            foreach (char c in strInput.ToCharArray())
            {
                if (NeedValueSkip || (c != '\"'))
                {
                    resultcopy.Append(c);
                    NeedValueSkip = false;
                }
                else
                {
                    NeedValueSkip = true;
                }
            }
            return resultcopy.ToString();
        }

        /// <summary>
        /// Gets the stored configuration string, falling back to the current one when it is not available.
        /// </summary>
        protected string TryGetConfigStringStored
        {
            get
            {
                try
                {
                    if (gDontTryConfigStringStored)
                        return ConfigString;
                    else
                        return GetConfigStringStored;
                }
                catch
                {
                    // The first failure disables the stored-string path for the whole process.
                    gDontTryConfigStringStored = true;
                    return ConfigString;
                }
            }
        }

        protected string GetConfigStringStored
        {
            get
            {
                return base.ConfigStringStored;
            }
        }

        /// <summary>
        /// Used to cache the value of Attribute.IsDefinedByTemplate.
        /// </summary>
        protected bool TryGetIsDefinedByTemplate
        {
            get
            {
                try
                {
                    if (gDontTryIsDefinedByTemplate)
                        return ComputeIsDefinedByTemplate;
                    else
                        return GetIsDefinedByTemplate;
                }
                catch
                {
                    gDontTryIsDefinedByTemplate = true;
                    return ComputeIsDefinedByTemplate;
                }
            }
        }

        protected bool GetIsDefinedByTemplate
        {
            get 
            { 
                return Template != null || (Attribute != null && Attribute.IsDataReferenceDefinedByTemplate);
            }
        }

        private bool ComputeIsDefinedByTemplate
        {
            get 
            { 
                // Without the template flag, a shared config string (ignoring case) counts as
                // defined by the template.
                return Template != null || (Attribute != null && Attribute.Template != null && string.Equals(TryGetConfigStringStored, Attribute.Template.ConfigString, StringComparison.OrdinalIgnoreCase));
            }
        }


        protected static AFValue TryGetEOSValue(PIPoint pt)
        {
            if (gDontTryGetEOSValue)
                return GetSnapshotValue(pt);

            try
            {
                return GetEOSValue(pt);
            }
            catch (MissingMethodException)
            {
                gDontTryGetEOSValue = true;
                return GetSnapshotValue(pt);
            }
        }
        
        private static AFValue GetEOSValue(PIPoint pt)
        {
            return pt.EndOfStream();
        }

        internal static AFListResults<PIPoint, AFValue> TryGetEOSValues(PIPointList ptlist)
        {
            if (gDontTryGetEOSValue)
                return GetSnapshotValues(ptlist);

            try
            {
                return GetEOSValues(ptlist);
            }
            catch (MissingMethodException)
            {
                gDontTryGetEOSValue = true;
                return GetSnapshotValues(ptlist);
            }
        }

        private static AFListResults<PIPoint, AFValue> GetEOSValues(PIPointList ptlist)
        {
            return ptlist.EndOfStream();
        }

        private static AFValue GetSnapshotValue(PIPoint pt)
        {
            return pt.Snapshot();
        }

        private static AFListResults<PIPoint, AFValue> GetSnapshotValues(PIPointList ptlist)
        {
            return ptlist.Snapshot();
        }


        protected static void TryAddPIServerErrorsWithAFValues(PIServer server, Exception ex, ICollection<AFValue> vals, ref AFErrors<AFValue> errors)
        {
            if (gDontTryAddPIServerErrorWithItems)
            {
                errors.AddPIServerError(server, ex);
                return;
            }

            try
            {
                // The for_testing adds this in AFCore.dll, but removes it before shipping
                // So we use this hack to check if its there, and use it if it is.

                MethodInfo AddPIServerErrorAFValuesMethod = errors.GetType().GetMethod("AddPIServerError", BindingFlags.Instance | BindingFlags.NonPublic);

                if (AddPIServerErrorAFValuesMethod != null)
                {
                    AddPIServerErrorAFValuesMethod.Invoke(errors, new object[] { server, ex, vals });
                }
                else
                {
                    gDontTryAddPIServerErrorWithItems = true;
                    errors.AddPIServerError(server, ex);
                }
            }
            catch (Exception)
            {
                gDontTryAddPIServerErrorWithItems = true;
                errors.AddPIServerError(server, ex);
            }
        }

        protected static ICollection<AFValue> TryGetItemsWithErrorForAFValues(PIServer server, AFErrors<AFValue> errors)
        {
            ICollection<AFValue> items = null;

            if (gDontTryAddPIServerErrorWithItems)
                return items;

            try
            {
                // If this method is missing, the item lists are skipped from then on, and null is
                // returned.
                MethodInfo GetItemsWithErrorServerMethod = errors.GetType().GetMethod("GetItemsWithError", BindingFlags.Instance | BindingFlags.NonPublic, System.Type.DefaultBinder, new System.Type[] { typeof(PIServer) }, null);

                if (GetItemsWithErrorServerMethod != null)
                {
                    items = GetItemsWithErrorServerMethod.Invoke(errors, new object[] { server }) as ICollection<AFValue>;
                }
                else
                {
                    gDontTryAddPIServerErrorWithItems = true;
                    return items;
                }
            }
            catch (Exception)
            {
                gDontTryAddPIServerErrorWithItems = true;
                return items;
            }

            return items;
        }

        protected static void TryMergePIServerErrorsWithAFValues(AFErrors<AFValue> errorsToMerge, ref AFErrors<AFValue> errors)
        {
            // Avoid errors if nothing to merge from
            if (errorsToMerge == null)
                return;

            // Add Server Errors
            if (errorsToMerge.PIServerErrors != null)
            {
                foreach (var serverError in errorsToMerge.PIServerErrors)
                {
                    ICollection<AFValue> vals = TryGetItemsWithErrorForAFValues(serverError.Key, errorsToMerge);
                    TryAddPIServerErrorsWithAFValues(serverError.Key, serverError.Value, vals, ref errors);
                }
            }

            // Only PIPoint level conversions in PIPoint DR, AFAttribute level conversions in PIAF, so no need for PIPoint Errors
        }

        // for IDataReference
        PISystem IDataReference.PISystem { get { return this.SafeGetPISystem; } }

        PIServer IDataReference.DefaultPIServer { get { return CommonDRHelper.GetDefaultPIServer(Database); } }

        string IDataReference.DefaultPIServerName { get { return PIPointHelper.GetDefaultPIServerName(Database); } }

        string IDataReference.Path { get { return base.Path; } }

        bool IDataReference.IsDefinedByTemplate { get { return this.TryGetIsDefinedByTemplate; } }

        string IDataReference.SubstituteParameters(AFCase caseContext, string input)
        {
            return SubstituteParameters(caseContext, input);
        }

        AFAttribute IDataReference.GetAttribute(string name)
        {
            return base.GetAttribute(name);
        }

        string IDataReference.GetSubstitutedUnquotedString(string input)
        {
            return GetSubstitutedUnquotedString(input);
        }

        bool IDataReference.CompareExchangeConfiguration(PIPointConfiguration oldConfig, PIPointConfiguration newConfig)
        {
            return CompareExchangeConfiguration(oldConfig, newConfig);
        }

        protected string GetSubstitutedUnquotedString(string input)
        {
            return FixQuotes(this.SubstituteParameters(null, input));
        }

        IDataReference IDataReference.GetUnderlyingDataReference()
        {
            return this;
        }

        AFPlugIn IDataReference.PlugIn { get { return base.PlugIn; } }


        private class PISystemCachingContextWrapper : IDataReference
        {
            private readonly IDataReference _dataReference;

            private PISystem _cachedPISystem;
            private PIServer _cachedDefaultPIServer;

            public PISystemCachingContextWrapper(IDataReference dataReference)
            {
                _dataReference = dataReference;
            }

            public PISystem PISystem
            {
                get
                {
                    if (_cachedPISystem == null)
                        _cachedPISystem = _dataReference.PISystem;

                    return _cachedPISystem;
                }
            }

            public PIServer DefaultPIServer
            {
                get
                {
                    if (_cachedDefaultPIServer == null)
                        _cachedDefaultPIServer = CommonDRHelper.GetDefaultPIServerFromKST(PISystem);

                    return _cachedDefaultPIServer;
                }
            }

            public string DefaultPIServerName
            {
                get
                {
                    var piServer = DefaultPIServer;
                    return piServer != null ? piServer.Name : string.Empty;
                }
            }

            public AFAttribute Attribute
            {
                get
                {
                    return _dataReference.Attribute;
                }
            }

            public bool IsDefinedByTemplate
            {
                get
                {
                    return _dataReference.IsDefinedByTemplate;
                }
            }

            public string Path
            {
                get
                {
                    return _dataReference.Path;
                }
            }

            public AFAttributeTemplate Template
            {
                get
                {
                    return _dataReference.Template;
                }
            }

            public AFPlugIn PlugIn
            {
                get
                {
                    return _dataReference.PlugIn;
                }
            }

            public bool CompareExchangeConfiguration(PIPointConfiguration oldConfiguration, PIPointConfiguration newConfiguration)
            {
                return _dataReference.CompareExchangeConfiguration(oldConfiguration, newConfiguration);
            }

            public AFAttribute GetAttribute(string name)
            {
                return _dataReference.GetAttribute(name);
            }

            public string GetSubstitutedUnquotedString(string input)
            {
                return _dataReference.GetSubstitutedUnquotedString(input);
            }

            public string SubstituteParameters(AFCase caseContext, string input)
            {
                return _dataReference.SubstituteParameters(caseContext, input);
            }

            public IDataReference GetUnderlyingDataReference()
            {
                return _dataReference;
            }
        }
    }
}
