using System;
using System.Collections;
using System.Globalization;
using System.Text;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset.DataReference
{
    //
    // Summary:
    //     Represents a abstract baes class for for PI Point based data references
    internal abstract class PIPointConfiguration : ImmutableConfiguration
    {
        #region Constants

        /// <summary>
        /// The abbreviation used for a second.
        /// </summary>
        public const string SecondAbbreviation = "s";
        /// <summary>
        /// The abbreviation used for a day.
        /// </summary>
        public const string DayAbbreviation = "d";
        /// <summary>
        /// The abbreviation used for count.
        /// </summary>
        public const string CountAbbreviation = "count";

        public const string SubstituteStart = "%@";
        public const string SubstituteEnd = "%";
        private static readonly char[] SpecialDelimiters = new char[] { '\"', '\'', '%' };
        private static readonly char[] AssignSeparators = new char[] { '=' };
        private const char FieldDelimiter = ';';
        

        #endregion

        #region Private Fields

        private bool _isValid = false;
        private bool? _supportsCreateConfig;
        private AFDataReferenceMethod? _supportedMethods;

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets a value indicating whether the point is a configured or not.
        /// </summary>
        public abstract bool IsConfigured { get; }

        /// <summary>
        /// Gets a value indicating whether the point is an attribute reference or an elements point reference.
        /// </summary>
        public abstract bool IsAttributeReference { get; }
        #endregion

        #region Constructors

        /// <summary>
        /// Called whenever a direct modification has been done to the configuration.
        /// This gives sub-classes a chance to reset constructed objects if needed.
        /// NOTE: it isn't just caching of derived information that generally warrants resetting of stuff.
        /// </summary>
        protected override void InvalidateCachedProperties()
        {
            // The base class is reset first, then the three caches here, so the next Validate,
            // SupportsCreateConfig or GetSupportedMethods call recomputes against the new values.
            base.InvalidateCachedProperties();

            _isValid = false;

            _supportsCreateConfig = null;

            _supportedMethods = null;
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Dependent classes should override this method to indicate whether they support the createconfig method
        /// </summary>
        protected abstract bool ComputeSupportsCreateConfig(IDataReference dataReference);
        /// <summary>
        /// Dependent classes should override this method to return the tooltip of their tag configuration
        /// </summary>
        protected abstract string GetTagToolTip(bool isDefinedByTemplate);
        /// <summary>
        /// Dependent classes should override this method to append their configuration (DataServer + Tag)
        /// </summary>
        protected abstract void AppendTagConfig(StringBuilder configBuilder, IDataReference dataReference, bool forDisplay);
        /// <summary>
        /// Dependent classes should override this method to return their configuration without the DataServer and Tag configuration
        /// </summary>
        protected abstract string GetSpecializedConfig(bool forDisplay);
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the PI Server name
        /// </summary>
        public string ServerName { get; protected set; }

        /// <summary>
        /// Gets the PI Server identifier
        /// </summary>
        public string ServerId { get; protected set; }


        /// <summary>
        /// Gets a value indicating whether the PI Server name is defaulting or if it is using substitution parameters.
        /// </summary>
        /// <param name="isDefinedByTemplate">
        /// true to test the value as template defined (does not support the %ELEMENT% system-defined parameter).
        /// false to test the value as element assigned.
        /// </param>
        /// <returns>
        /// true if substitution parameter is used.
        /// </returns>
        public bool IsServerNameSubstituted(bool isDefinedByTemplate)
        {
            return PIPointHelper.CheckIsServerNameSubstituted(ServerName, isDefinedByTemplate);
        }

        /// <summary>
        /// Gets a value indicating whether the PI Point should be ReadOnly.
        /// </summary>
        /// If this value is set to <value>true</value> the method flag <value>
        /// AFDataReferenceMethod.SetValue </value> will be removed from the list
        /// of supported methods ( <see cref="GetSupportedMethods"/> returned value
        /// will not have the flag set)
        public bool ReadOnly { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the PI Server ID should be saved.
        /// </summary>
        public bool SaveIds { get; private set; }


        #region Extended Configuration Wrappers

        /// <summary>
        /// Gets the extended configuration.
        /// </summary>
        public ExtendedDRConfiguration ExtendedConfiguration { get; private set; }

        /// <summary>
        /// Gets the unit of measure name to use for a value.
        /// </summary>
        public string UomName { get { return ExtendedConfiguration.UomName; } }

        /// <summary>
        /// Gets the unit of measure name to use for a rate count value.
        /// </summary>
        public string RateUomName { get { return ExtendedConfiguration.RateUomName; } }

        /// <summary>
        /// Gets the retrieval type to be used by the data reference.
        /// </summary>
        public RetrievalType TimeMethod { get { return ExtendedConfiguration.TimeMethod; } }

        /// <summary>
        /// Gets the retrieval type to use for a time span.
        /// </summary>
        public RangeRetrievalType TimeRangeMethod { get { return ExtendedConfiguration.TimeRangeMethod; } }

        /// <summary>
        /// Gets the basis by which to calculate an aggregated value.
        /// </summary>
        public CalculationBasis TimeRangeBasis { get { return ExtendedConfiguration.TimeRangeBasis; } }

        /// <summary>
        /// Gets the minimum percentage of good values to consider when calculating an aggregate value.
        /// </summary>
        public double TimeRangeMinPercentGood { get { return ExtendedConfiguration.TimeRangeMinPercentGood; } }

        /// <summary>
        /// Gets the case retrieval type to use.
        /// </summary>
        public CaseRetrievalType CaseMethod { get { return ExtendedConfiguration.CaseMethod; } }

        /// <summary>
        /// Gets the relative time configuration string.
        /// </summary>
        public string RelativeTimeConfigString { get { return ExtendedConfiguration.RelativeTimeConfigString; } }

        /// <summary>
        /// Gets the type of the configuration.
        /// </summary>
        public ConfigurationType ConfigurationType { get { return ExtendedConfiguration.ConfigurationType; } }

        #endregion
        #endregion

        #region Public Methods

        /// <summary>
        /// Indicates if create config should be available for this data reference.
        /// </summary>
        /// <param name="dataReference"></param>
        /// <returns></returns>
        public bool SupportsCreateConfig(IDataReference dataReference)
        {
            // The result is cached after the first call. Later calls ignore the dataReference
            // argument until InvalidateCachedProperties resets the cache.
            if (_supportsCreateConfig != null)
            {
                return (bool)_supportsCreateConfig;
            }
            bool supportsCreateConfig = ComputeSupportsCreateConfig(dataReference);
            _supportsCreateConfig = supportsCreateConfig;
            return supportsCreateConfig;
        }

        /// <summary>
        /// Gets the supported methods.
        /// </summary>
        /// <param name="dataReference">The data reference.</param>
        public AFDataReferenceMethod GetSupportedMethods(IDataReference dataReference)
        {
            // This is cached like SupportsCreateConfig. It reflects ReadOnly and the create-config
            // answer from the first call.
            if (_supportedMethods != null)
            {
                return (AFDataReferenceMethod)_supportedMethods;
            }
            // GetValue is always present. CreateConfig, SetValue and subclass flags are only ever
            // added to it.
            AFDataReferenceMethod supportedMethods = AFDataReferenceMethod.GetValue;
            if (SupportsCreateConfig(dataReference))
            {
                supportedMethods |= AFDataReferenceMethod.CreateConfig;
            }
            if (!ReadOnly)
            {
                supportedMethods |= AFDataReferenceMethod.SetValue;
            }
            supportedMethods |= GetSpecializedSupportedMethods();
            _supportedMethods = supportedMethods;
            return supportedMethods;
        }

        /// <summary>
        /// Gets the specialized supported methods.
        /// </summary>
        protected virtual AFDataReferenceMethod GetSpecializedSupportedMethods()
        {
            return AFDataReferenceMethod.None;
        }
        /// <summary>
        /// Gets the working relative time.
        /// </summary>
        public string GetWorkingRelativeTime(IDataReference dataReference, AFCase caseContext, object timeContext)
        {
            // A null or empty relative time is returned unchanged, without substitution.
            var relTime = RelativeTimeConfigString;
            if (string.IsNullOrEmpty(relTime))
            {
                return relTime;
            }
            return PIPointHelper.WorkingRelativeTime(dataReference, relTime, caseContext, timeContext);
        }

        /// <summary>
        /// Validates the DataReference object
        /// </summary>
        /// <param name="dataReference">The dataReference object to validate.</param>
        public void Validate(IDataReference dataReference)
        {
            // The outcome is cached until InvalidateCachedProperties clears _isValid. A
            // configuration that passed once is not checked again, even for another data
            // reference.
            if (_isValid)
                return;


            string msg;
            var timeMethod = TimeMethod;
            var timeRangeMethod = TimeRangeMethod;
            var caseMethod = CaseMethod;
            var workingRelTime = RelativeTimeConfigString;

            // A case method of StartTime or EndTime needs a time method, so it is rejected when
            // the time method is NotSupported.
            if (timeMethod == RetrievalType.NotSupported)
            {
                if (caseMethod == CaseRetrievalType.StartTime ||
                    caseMethod == CaseRetrievalType.EndTime)
                {
                    msg = AFBackwardCompatibility.Format(
                        Properties.Resources.Culture, Properties.Resources.ERR_TimeMethodNeededForCaseMethodWithName,
                        dataReference.Path, caseMethod.ToString());
                    throw new ApplicationException(msg);
                }
            }
            // Both time-range time methods need a relative time. TimeRangeOverride also cannot be
            // used with a TimeRange case method.
            if (timeMethod == RetrievalType.TimeRange || timeMethod == RetrievalType.TimeRangeOverride)
            {
                if (string.IsNullOrEmpty(workingRelTime))
                {
                    msg = AFBackwardCompatibility.Format(
                        Properties.Resources.Culture, Properties.Resources.ERR_RelativeTimeCannotBeBlankWithName,
                        dataReference.Path);
                    throw new ApplicationException(msg);
                }
                if (caseMethod == CaseRetrievalType.TimeRange && timeMethod == RetrievalType.TimeRangeOverride)
                {
                    msg = AFBackwardCompatibility.Format(
                        Properties.Resources.Culture, Properties.Resources.ERR_CaseMethodNotValidWithTimeMethodWithName,
                        caseMethod.ToString(), dataReference.Path, timeMethod.ToString());
                    throw new ApplicationException(msg);
                }
            }

            // The relative time is parsed only when an attribute exists, since templates cannot
            // resolve the %ELEMENT% parameter. Any failure from substitution or parsing is
            // reported as an invalid relative time format.
            try
            {
                //templates do not support the %ELEMENT% sys param
                if (dataReference.Attribute != null)
                {
                    var wrt = GetWorkingRelativeTime(dataReference, null, null);
                    // The relative time is parsed against the current time in whole seconds. Only
                    // success or failure matters, and the parsed result is discarded.
                    AFTime.Parse(wrt, AFTime.NowInWholeSeconds, null);
                }
            }
            catch (Exception)
            {
                msg = AFBackwardCompatibility.Format(
                    Properties.Resources.Culture, Properties.Resources.ERR_RelativeTimeFormatInvalidWithName,
                        workingRelTime, dataReference.Path);
                throw new ApplicationException(msg);
            }
            if (timeRangeMethod == RangeRetrievalType.NotSupported && caseMethod == CaseRetrievalType.TimeRange)
            {
                msg = AFBackwardCompatibility.Format(
                    Properties.Resources.Culture, Properties.Resources.ERR_TimeRangeMethodNeededForCaseMethodWithName,
                        dataReference.Path, caseMethod.ToString());
                throw new ApplicationException(msg);
            }
            // Sustained and Count can only be paired with no time method or a time-range time
            // method. The message text gives unit-of-measure reasons for this.
            if (timeRangeMethod == RangeRetrievalType.Sustained || timeRangeMethod == RangeRetrievalType.Count)
            {
                if (
                    (timeMethod != RetrievalType.NotSupported) &&
                    (timeMethod != RetrievalType.TimeRange) &&
                    (timeMethod != RetrievalType.TimeRangeOverride)
                    )
                {
                    msg = AFBackwardCompatibility.Format(
                        Properties.Resources.Culture, Properties.Resources.ERR_TimeRangeCannotBeCombinedWithTimeBecauseOfUOMWithName,
                        timeRangeMethod.ToString(), dataReference.Path);
                    throw new ApplicationException(msg);
                }
            }
            // Percent good is checked only for aggregating range methods, not for NotSupported,
            // Delta or StartTime. Both 0 and 100 are accepted.
            if (timeRangeMethod != RangeRetrievalType.NotSupported &&
                timeRangeMethod != RangeRetrievalType.Delta &&
                timeRangeMethod != RangeRetrievalType.StartTime)
            {
                double minpercentgood = TimeRangeMinPercentGood;
                if (minpercentgood < 0.0 || minpercentgood > 100.0)
                {
                    throw new ArgumentOutOfRangeException("MinPercentGood",
                        minpercentgood,
                        AFBackwardCompatibility.Format(
                            Properties.Resources.Culture, Properties.Resources.ERR_MinPercentGoodWithName,
                            dataReference.Path));
                }

            }

            // This is set only after every check has passed. Any exception above leaves the
            // configuration unvalidated.
            _isValid = true;
        }

        /// <summary>
        /// Gets the configuration string.
        /// (This is used by the AF DataReference interface and is stored in the configString of the DataReference)
        /// </summary>
        /// <param name="dataReference">The dataReference object that is querying for this property.</param>
        /// <param name="forDisplay">
        /// true to get a display version 
        /// false to get the actual value.
        /// </param>
        public string GetConfigString(IDataReference dataReference, bool forDisplay = false)
        {
            //Note: The order that these get assembled in is important!
            StringBuilder buff = new StringBuilder();

            //Get the Point query config, Server and Tag
            AppendTagConfig(buff, dataReference, forDisplay);

            //AppendExtendedConfig does not return a string because extented DR does not
            //know about "IDataReference dataReference" object used
            AppendExtendedConfig(buff);

            // The specialized part is added last, after the tag and extended parts. The stored
            // string depends on this order.
            string posAttCfgString = GetSpecializedConfig(forDisplay);
            if (!string.IsNullOrEmpty(posAttCfgString))
            {
                if (buff.Length > 0)
                    buff.Append(FieldDelimiter);
                buff.Append(posAttCfgString);
            }

            // The extended part starts with ';'. If the tag part was empty, the string would begin
            // with a delimiter, so one leading ';' is removed.
            if (buff.Length > 0 && buff[0] == FieldDelimiter)
            {
                buff.Remove(0, 1);
            }

            string strConfig = buff.ToString();

            //not for display just use the raw string
            //for display substitute the parameters when an attribute is available
            if (forDisplay && dataReference.Attribute != null)
            {
                // Parameters are substituted only for display and only when an attribute exists.
                // The stored string keeps its substitution tokens.
                strConfig = dataReference.SubstituteParameters(null, strConfig);
            }

            return strConfig;
        }

        /// <summary>
        /// Gets the attribute tooltip string.
        /// </summary>
        /// <param name="isDefinedByTemplate">true if attribute is a template attribute.</param>
        public string GetToolTipString(bool isDefinedByTemplate)
        {
            string strPIServerTooltip = GetPIServerToolTip();
            string strTagTooltip = GetTagToolTip(isDefinedByTemplate);

            // The leading ';' is trimmed so that tooltip lines do not start with a separator.
            string posAttCfgString = GetSpecializedConfig(forDisplay: true).TrimStart(FieldDelimiter);
            StringBuilder sb = new StringBuilder();

            //AppendExtendedConfig does not return a string because extended DR does not
            //know about "IDataReference dataReference" object used
            AppendExtendedConfig(sb);

            // The same trim is applied to the extended part. The builder is then cleared and
            // reused for the tooltip.
            var extCfgString = sb.ToString().TrimStart(FieldDelimiter);
            sb.Clear();

            // Server and tag lines are joined with a line break only when both are present. Config
            // and extended lines always start on a new line.
            if (!string.IsNullOrEmpty(strPIServerTooltip))
            {
                sb.Append(strPIServerTooltip);
                if (!string.IsNullOrEmpty(strTagTooltip))
                {
                    sb.AppendLine();
                    sb.Append(strTagTooltip);
                }
            }
            else if (!string.IsNullOrEmpty(strTagTooltip))
            {
                sb.Append(strTagTooltip);
            }

            if (!string.IsNullOrEmpty(posAttCfgString))
            {
                sb.AppendLine();
                sb.Append(Properties.Resources.TT_Config);
                sb.Append(posAttCfgString);
            }
            if (!string.IsNullOrEmpty(extCfgString))
            {
                sb.AppendLine();
                sb.Append(Properties.Resources.TT_AutoCreate);
                sb.Append(extCfgString);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Clones this instance and updates the ServerName property.
        /// </summary>
        public PIPointConfiguration WithServerName(string serverName)
        {
            // Server names are compared case-insensitively, so a change in letter case alone does
            // not create a clone.
            return this.CloneImmutable((c, v) => string.Equals(v, c.ServerName, StringComparison.OrdinalIgnoreCase),
                                  (c, v) => c.ServerName = v, serverName);
        }

        /// <summary>
        /// Clones this instance and updates the ReadOnly property.
        /// </summary>
        public PIPointConfiguration WithReadOnly(bool readOnly)
        {
            return this.CloneImmutable(ReadOnly, (c, v) => c.ReadOnly = v, readOnly);
        }

        /// <summary>
        /// Clones this instance and updates the SaveIds property.
        /// </summary>
        public PIPointConfiguration WithSaveIds(bool saveIds)
        {
            return this.CloneImmutable(SaveIds, (c, v) => c.SaveIds = v, saveIds);
        }


        /// <summary>
        /// Clones this instance and updates the ServerName and ServerId properties.
        /// </summary>
        public PIPointConfiguration WithServerNameAndId(string serverName, string serverId)
        {
            // This uses ordinal equality for both values. When nothing changed, the same instance
            // is returned rather than a clone.
            if (serverName == ServerName && serverId == ServerId)
                return this;

            var clone = this.CloneImmutable();
            clone.ServerName = serverName;
            clone.ServerId = serverId;
            return clone;
        }

        /// <summary>
        /// Clones this instance and updates the ExtendedConfiguration property.
        /// </summary>
        public PIPointConfiguration WithExtendedConfiguration(ExtendedDRConfiguration extendedConfig)
        {
            return this.CloneImmutable(ExtendedConfiguration, (c, v) => c.ExtendedConfiguration = v, extendedConfig);
        }

        /// <summary>
        /// Clones this instance and updates the Uom property.
        /// </summary>
        public PIPointConfiguration WithUom(UOM uom)
        {
            return WithExtendedConfiguration(ExtendedConfiguration.WithUom(uom));
        }

        /// <summary>
        /// Clones this instance and updates the RateUomName property.
        /// </summary>
        public PIPointConfiguration WithRateUomName(string rateUomName)
        {
            return WithExtendedConfiguration(ExtendedConfiguration.WithRateUomName(rateUomName));
        }

        /// <summary>
        /// Clones this instance and updates the TimeMethod property.
        /// </summary>
        public PIPointConfiguration WithTimeMethod(RetrievalType timeMethod)
        {
            return WithExtendedConfiguration(ExtendedConfiguration.WithTimeMethod(timeMethod));
        }

        /// <summary>
        /// Clones this instance updating the TimeRangeMethod property.
        /// </summary>
        public PIPointConfiguration WithTimeRangeMethod(RangeRetrievalType timeRangeMethod)
        {
            return WithExtendedConfiguration(ExtendedConfiguration.WithTimeRangeMethod(timeRangeMethod));
        }

        /// <summary>
        /// Clones this instance updating the TimeRangeBasis property.
        /// </summary>
        public PIPointConfiguration WithTimeRangeBasis(CalculationBasis timeRangeBasis)
        {
            return WithExtendedConfiguration(ExtendedConfiguration.WithTimeRangeBasis(timeRangeBasis));
        }

        /// <summary>
        /// Clones this instance updating the RelativeTimeConfigString property.
        /// </summary>
        public PIPointConfiguration WithRelativeTimeConfigString(string relativeTimeConfigString)
        {
            return WithExtendedConfiguration(ExtendedConfiguration.WithRelativeTimeConfigString(relativeTimeConfigString));
        }

        /// <summary>
        /// Clones this instance updating the TimeRangeMinPercentGood property.
        /// </summary>
        public PIPointConfiguration WithTimeRangeMinPercentGood(double timeRangeMinPercentGood)
        {
            return WithExtendedConfiguration(ExtendedConfiguration.WithTimeRangeMinPercentGood(timeRangeMinPercentGood));
        }

        /// <summary>
        /// Clones this instance updating the CaseMethod property.
        /// </summary>
        public PIPointConfiguration WithCaseMethod(IDataReference dataReference, CaseRetrievalType caseMethod)
        {
            return WithExtendedConfiguration(ExtendedConfiguration.WithCaseMethod(dataReference, caseMethod));
        }


        #endregion

        #region Protected/Internal Methods

        //Builds the PI Server part of the tag in the format \\server?id
        protected string BuildPIServer(IDataReference dataReference, string serverName, string serverId, bool forDisplay, bool hasTagName)
        {
            //only substitute and set a default serverName for display or when no tag name is available
            if (forDisplay || !hasTagName)
            {
                // An empty or "%Server%" name with no id falls back to the database's default
                // server. When there is no default, the name stays as given, and the empty case
                // ends below with an empty result.
                if ((string.IsNullOrEmpty(serverName) || string.Equals(serverName, "%Server%", StringComparison.OrdinalIgnoreCase))
                    && string.IsNullOrEmpty(serverId)
                    && (dataReference.Attribute != null))
                {
                    var serverDefault = PIPointHelper.GetDefaultPIServerName(dataReference.Attribute.Database);
                    if (serverDefault != null)
                        serverName = serverDefault;
                }
                else
                {
                    // Any other name has its substitution parameters resolved before it is used.
                    serverName = dataReference.SubstituteParameters(null, serverName);
                }
            }

            //no server, no server/tag string
            if (string.IsNullOrEmpty(serverName))
            {
                return string.Empty;
            }

            StringBuilder buff = new StringBuilder();

            //first append the PIServer name
            buff.AppendFormat("\\\\{0}", serverName);

            // first test if we should append the PIServerId
            if (SaveIds && !forDisplay && !string.IsNullOrEmpty(serverId))
            {
                // The id is never shown in display text, only stored.
                buff.AppendFormat("?{0}", serverId);
            }

            return buff.ToString();
        }

        protected static void Initialize(PIPointConfiguration initializingInstance, string configString, out string strExtConfig)
        {
            // ReadOnly and SaveIds default to true when absent. AppendExtendedConfig writes them
            // only when false, so a parsed string and a rebuilt one agree.
            bool readOnly = true;
            bool saveIds = true;
            strExtConfig = string.Empty;      // Extended configuration parameters (non-1.3.x)
            ExtendedDRConfiguration extendedConfig;

            if (!string.IsNullOrEmpty(configString))
            {
                // special cases for fields
                configString = configString.Replace("UOM=%;", "UOM=\"%\";");

                ArrayList fields = StringParser.BreakApart(configString, FieldDelimiter, SpecialDelimiters);
                string uomName = ExtendedDRConfiguration.Default.UomName;
                string rateUomName = ExtendedDRConfiguration.Default.RateUomName;
                RetrievalType timeMethod = ExtendedDRConfiguration.Default.TimeMethod;
                RangeRetrievalType timeRangeMethod = ExtendedDRConfiguration.Default.TimeRangeMethod;
                CalculationBasis timeRangeBasis = ExtendedDRConfiguration.Default.TimeRangeBasis;
                string relativeTimeConfigString = ExtendedDRConfiguration.Default.RelativeTimeConfigString;
                double timeRangeMinPercentGood = ExtendedDRConfiguration.Default.TimeRangeMinPercentGood;
                CaseRetrievalType caseMethod = ExtendedDRConfiguration.Default.CaseMethod;


                // separate out param name from value
                for (int i = 0; i < fields.Count; i++)
                {
                    // The split is limited to two parts, so a value that itself contains '=' is
                    // kept whole. For example, "RelativeTime=a=b" gives the name "RelativeTime"
                    // and the value "a=b".
                    string[] nameValuePair = fields[i].ToString().Split(AssignSeparators, 2);
                    string paramName = nameValuePair[0].Trim();
                    // Fields with a blank name, such as the empty field in "a=1;;b=2", are
                    // skipped.
                    if (!string.IsNullOrEmpty(paramName))
                    {
                        string strParamValue = string.Empty;
                        if (nameValuePair.Length > 1)
                        {
                            strParamValue = nameValuePair[1].Trim();
                        }
                        // Each field is parsed inside its own try. A value that fails to convert
                        // is dropped by the catch below, the earlier default or value stays, and
                        // parsing goes on with the next field.
                        try
                        {
                            // Names are matched case-insensitively. Enum values are also parsed
                            // ignoring case, so "timemethod=timerange" is accepted.
                            switch (paramName.ToUpperInvariant())
                            {
                                case "TIMEMETHOD":
                                    if (!string.IsNullOrEmpty(strParamValue))
                                    {
                                        timeMethod = (RetrievalType)Enum.Parse(typeof(RetrievalType), strParamValue, true);
                                    }
                                    break;
                                case "RELATIVETIME":
                                    if (!string.IsNullOrEmpty(strParamValue))
                                    {
                                        relativeTimeConfigString = strParamValue;
                                    }
                                    break;
                                case "TIMERANGEMETHOD":
                                    if (!string.IsNullOrEmpty(strParamValue))
                                    {
                                        // "EndTime" is not parsed as an enum name here. It always
                                        // becomes RangeRetrievalType.NotSupported, which keeps
                                        // older stored strings loadable.
                                        if (string.Equals(strParamValue, "EndTime", StringComparison.OrdinalIgnoreCase))
                                        {
                                            // api 1.3.0.x does not have the time range param for direct archive reference so we upgrade to the 1.3.1.x behavior
                                            timeRangeMethod = RangeRetrievalType.NotSupported;
                                        }
                                        else
                                        {
                                            timeRangeMethod = (RangeRetrievalType)Enum.Parse(typeof(RangeRetrievalType), strParamValue, true);
                                        }
                                    }
                                    break;
                                case "TIMERANGEBASIS":
                                    if (!string.IsNullOrEmpty(strParamValue))
                                    {
                                        timeRangeBasis = (CalculationBasis)Enum.Parse(typeof(CalculationBasis), strParamValue, true);
                                    }
                                    break;
                                case "TIMERANGEMINPERCENTGOOD":
                                    if (!string.IsNullOrEmpty(strParamValue))
                                    {
                                        // The invariant culture is used, so "12.5" parses the same
                                        // on every machine and "12,5" does not parse. A value
                                        // outside 0..100 is still accepted here and is only
                                        // rejected later by Validate.
                                        timeRangeMinPercentGood = Convert.ToDouble(strParamValue, CultureInfo.InvariantCulture);
                                    }
                                    break;
                                case "CASEMETHOD":
                                    if (!string.IsNullOrEmpty(strParamValue))
                                    {
                                        caseMethod = (CaseRetrievalType)Enum.Parse(typeof(CaseRetrievalType), strParamValue, true);
                                    }
                                    break;
                                case "READONLY":
                                    if (!string.IsNullOrEmpty(strParamValue))
                                    {
                                        // Only "True" or "False" (any case) convert. Anything else
                                        // throws, is swallowed, and leaves the default of true.
                                        readOnly = Convert.ToBoolean(strParamValue, CultureInfo.InvariantCulture);
                                        break;
                                    }
                                    break;
                                case "SAVEIDS":
                                    if (!string.IsNullOrEmpty(strParamValue))
                                    {
                                        saveIds = Convert.ToBoolean(strParamValue, CultureInfo.InvariantCulture);
                                        break;
                                    }
                                    break;
                                case "UOM":
                                    if (!string.IsNullOrEmpty(strParamValue))
                                    {
                                        uomName = strParamValue;
                                    }
                                    break;
                                case "RATECONVERSION":
                                    // This field is assigned even when its value is empty, so
                                    // "RateConversion=" clears the default rate unit.
                                    rateUomName = strParamValue;                         // empty or null OK
                                    break;
                                // Unrecognised fields are rebuilt as trimmed "name=value" pairs
                                // joined by ';' and handed back through strExtConfig. A field with
                                // no '=' comes back as "name=".
                                default:
                                    if (strExtConfig.Length > 0)
                                    {
                                        strExtConfig = strExtConfig + ";" + paramName + "=" + strParamValue;
                                    }
                                    else
                                    {
                                        strExtConfig = paramName + "=" + strParamValue;
                                    }
                                    break;
                            }
                        }
                        catch { }
                    }
                }

                // This is only reached for a non-empty string. An empty or null string takes the
                // shared default configuration below, and unknown fields stay empty.
                extendedConfig = ExtendedDRConfiguration.Create(uomName, rateUomName, timeMethod, timeRangeMethod,
                                    timeRangeBasis, relativeTimeConfigString, timeRangeMinPercentGood, caseMethod);
            }
            else
            {
                // no parameters were defined, use default
                extendedConfig = ExtendedDRConfiguration.Default;
            }

            // The instance is filled in only after all fields are read, so a failed field never
            // leaves a half-set configuration.
            initializingInstance.ReadOnly = readOnly;
            initializingInstance.SaveIds = saveIds;
            initializingInstance.ExtendedConfiguration = extendedConfig;
        }

        private void AppendExtendedConfig(StringBuilder configBuilder)
        {
            ExtendedConfiguration.AppendConfiguration(configBuilder);

            //these parameters are added by name
            if (!ReadOnly)
            {
                // Only the false case is written, as ";ReadOnly=False", which matches the parse
                // default of true.
                configBuilder.AppendFormat(CultureInfo.InvariantCulture, ";ReadOnly={0}", ReadOnly);
            }

            if (!SaveIds)
            {
                configBuilder.AppendFormat(CultureInfo.InvariantCulture, ";SaveIDs={0}", SaveIds);
            }

            // A rate unit is written only when the range method and basis allow rate conversion.
            // Otherwise it is left out of the stored string.
            if (!string.IsNullOrEmpty(ExtendedConfiguration.RateUomName) &&
                PIBaseDR.ValidRateConversion(TimeRangeMethod, TimeRangeBasis))
            {
                configBuilder.AppendFormat(";RateConversion={0}", ExtendedConfiguration.RateUomName);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the tooltip string for the PI Server.
        /// </summary>
        private string GetPIServerToolTip()
        {
            // Attribute references get no server line, and neither do configurations with neither
            // a name nor an id.
            if (IsAttributeReference || (String.IsNullOrEmpty(ServerName) && String.IsNullOrEmpty(ServerId)))
            {
                return String.Empty;
            }
            //SaveIds is true AND serverId is NOT blank
            if (SaveIds && !String.IsNullOrEmpty(ServerId))
            {
                return Properties.Resources.TT_Server + ServerName + " " + Properties.Resources.TT_ID + ServerId;
            }
            else
            {
                return Properties.Resources.TT_Server + ServerName;
            }
        }

        #endregion
    }
}
