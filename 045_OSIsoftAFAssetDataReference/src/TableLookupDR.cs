/*
 * Implements a table-lookup data reference: it reads and changes its lookup configuration, decides
 * whether results may be cached, and checks which features the connected server and client library
 * support. The ParseStringFor... helpers each find one token in a configuration string, return its
 * value through an out parameter, and return the string with that token cut out, so their results
 * can be chained. The substitution helpers replace '@Name' or '@[Name]' attribute references with
 * those attributes' values, or with numbered placeholders. The time zone helpers read per-column
 * extended properties of an AFTable and fall back to the table's own zone. ToDBString,
 * FromDBString and the bracket helpers quote and unquote column names for the table query text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters;
using System.Text;
using System.Threading;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System.Data;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// This data reference is used to lookup values in a table.
    /// </summary>
    [System.Serializable]
    [Guid("A8331D8F-FF3F-496F-A01B-3A4E4A6F4AD8")]
    [Description("Table Lookup;Lookup values in a table.")]
    public partial class TableLookupDR : AFDataReference, ITableLookupContext
    {
        #region Constructors...
        /// <summary>
        /// Parameterless constructor; the configuration starts as TableLookupConfiguration.Default
        /// through the _config field initializer.
        /// </summary>
        public TableLookupDR()
        {
        }
        #endregion

        #region Private members...


        private TableLookupResolvedConfiguration _contextFreeResolvedConfig;
        /// <summary>
        /// When true, SaveConfigChangesWithSuspendCheck returns without calling the base
        /// SaveConfigChanges.
        /// </summary>
        private bool bConfigEventsAreSuspended = false;
        #endregion

        #region Methods...

        internal const string kNoData = "No Data";
        internal const string kDBNull = "DBNull";
        internal const string kEmptyString = "Empty String";
        static bool gDontTry27Pipe = false;
        private const string steppedDefinition = "stepped=";
        /// <summary>
        /// RWM= and RWN= are already upper case, so they are searched for directly in the
        /// upper-cased copy of the configuration, which makes the match case-insensitive.
        /// </summary>
        internal const string replaceWhenMissingDefinition = "RWM=";
        internal const string replaceWhenNullDefinition = "RWN=";

        private static bool _cannotSpecifyCultureAFTimeConstructor;

        /// <summary>
        /// Gives the base class the same answer as the public CacheNotSupported property.
        /// </summary>
        protected override bool IsCacheNotSupported => CacheNotSupported;

        /// <summary>
        /// Check if cache is not supported
        /// </summary>
        public bool CacheNotSupported
        {
            // Caching is refused only when no time column is configured and the table has a
            // positive CacheInterval, there are table parameters, or the filter holds a time
            // substitution; any configured time column returns false at once.
            get
            {
                
                // Resolves the configuration with no context and no time, so the answer does not
                // depend on any particular element or timestamp.
                TableLookupResolvedConfiguration resolvedConfig = GetResolvedConfig(null, null);
                if (string.IsNullOrEmpty(resolvedConfig.Config.TimeColumn))
                {
                    // Example: with no time column and a table whose CacheInterval is five
                    // minutes, the method returns true; with an interval of zero it goes on to the
                    // next checks.
                    if (resolvedConfig.Table != null && resolvedConfig.Table.CacheInterval > TimeSpan.Zero)
                    {
                        return true;
                    }

                    // Even one table parameter is enough, because a parameter value can change
                    // between reads.
                    if (resolvedConfig.Config.TableParameters != null &&
                        resolvedConfig.Config.TableParameters.Count > 0)
                    {
                        return true;
                    }

                    // A time substitution in the filter makes the query text change with the
                    // requested time, so one cached result cannot stand for every time.
                    if (SubstitutionHelper.StringIncludesTimeSubstitution(resolvedConfig.Config.Filter))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Check if TimeColumn is either defined on the Attribute or Table
        /// </summary>
        internal bool IsTimeColumnConfigured => !string.IsNullOrEmpty(Config.TimeColumn);

        /// <summary>
        /// Is time zone available for this value type
        /// </summary>
        /// <param name="dataReference"></param>
        internal static bool IsTimeZoneSupported(ITableLookupContext dataReference)
        {
            // Uses the attribute's value type when the data reference is bound to an attribute;
            // otherwise it uses the attribute template's type.
            Type valueType = dataReference.Attribute != null
                ? dataReference.Attribute.Type
                : dataReference.Template.Type;
            return IsTimeZoneSupported(valueType);
        }

        /// <summary>
        /// Is time zone available for the type
        /// </summary>
        /// <param name="valueType"></param>
        internal static bool IsTimeZoneSupported(Type valueType)
        {
            // Only DateTime, String and Object type codes count as supporting a time zone; Double,
            // for example, yields TypeCode.Double and returns false, and a null type yields
            // TypeCode.Empty and also returns false.
            TypeCode typeCode = Type.GetTypeCode(valueType);
            return typeCode == TypeCode.DateTime || typeCode == TypeCode.String || typeCode == TypeCode.Object;
        }

        /// <summary>
        /// Save config changes if events are not suspended
        /// </summary>
        internal void SaveConfigChangesWithSuspendCheck()
        {
            // While the flag is set, the call returns without saving anything.
            if (!bConfigEventsAreSuspended)
                base.SaveConfigChanges();
        }

        /// <summary>
        /// Check if table parameters are supported or not
        /// </summary>
        private bool PISystemSupportsTableParameters()
        {
            try
            {
                // Older SDKs without Supports throw MissingMethodException, which means the
                // feature is unsupported.
                return PISystem.PISystem.Supports(PISystemFeatures.TableParameters);
            }
            catch (MissingMethodException)
            {
                return false;
            }
        }

        /// <summary>
        /// Decides from the client library's version string whether table parameters are supported,
        /// so no server call is needed here.
        /// </summary>
        private static bool SDKSupportsTableParameters()
        {
            // The version is read only once by creating a PISystems object, then kept in the
            // static SDKVersion for later calls.
            if (String.IsNullOrEmpty(SDKVersion))
            {
                OSIsoft.AF.PISystems pisystems = new PISystems();
                SDKVersion = pisystems.Version;
            }
            // Empty parts are dropped, so "2..6" splits the same as "2.6"; a non-numeric part
            // makes int.Parse throw, and TableParametersSupported turns that into false.
            string[] ver = SDKVersion.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (ver.Length > 1)
            {
                int majorVer = int.Parse(ver[0], CultureInfo.InvariantCulture);
                int minorVer = int.Parse(ver[1], CultureInfo.InvariantCulture);
                // Example traces: "3.0" returns true here; "2.6" passes the next check; "2.5" and
                // "1.9" fall through to false; a version with only one part, such as "2", is also
                // false.
                if (majorVer >= 3) return true;
                if (majorVer >= 2 && minorVer >= 6) return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the PISystem supports the table lookup wrapper or not
        /// </summary>
        private bool PISystemSupportsWrapper()
        {
            try
            {
                // MissingMethodException is caught below, so a library without Supports reports
                // the wrapper as unavailable instead of failing.
                if (PISystem.PISystem.Supports(PISystemFeatures.TableTimeColumn)) return true;
                else return false;
            }
            catch (MissingMethodException)
            {
                return false;
            }
        }

        /// <summary>
        /// Check if table parameters are supported by both the PISystem and the SDK
        /// </summary>
        internal bool TableParametersSupported
        {
            get
            {
                try
                {
                    // The && short-circuits: the server is asked first, and the version string is
                    // only parsed when the server says yes; both must agree for the answer to be
                    // true.
                    if (PISystemSupportsTableParameters() && SDKSupportsTableParameters()) return true;
                    return false;
                }
                catch
                {
                    // Any exception from either check, such as a FormatException from parsing the
                    // version, counts as not supported.
                    return false;
                }
            }
        }

        /// <summary>
        /// Check if the TimeColumn is available or not - by checking if the PISystem supports the wrapper or the PlugIn version
        /// </summary>
        internal bool TimeColumnSupported
        {
            get
            {
                try
                {
                    // Support for the wrapper on the server is enough by itself; the plug-in
                    // version is only checked when the server does not report it.
                    if (this.PISystemSupportsWrapper()) return true;

                    // the PlugIn version should be at least 2.5
                    string strVersion = PlugIn.Version;
                    // The same dotted parsing as SDKSupportsTableParameters, but applied to the
                    // plug-in's Version instead of the client library's.
                    string[] ver = strVersion.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (ver.Length > 1)
                    {
                        int majorVer = int.Parse(ver[0], CultureInfo.InvariantCulture);
                        int minorVer = int.Parse(ver[1], CultureInfo.InvariantCulture);
                        // Example: "2.5" and "3.0" return true, while "2.4" and a single-part "2"
                        // return false.
                        if (majorVer > 2 || (majorVer == 2 && minorVer >= 5)) return true;
                    }
                    return false;
                }
                catch
                {
                    // A null version string or a non-numeric part throws inside the try and ends
                    // up here as false.
                    return false;
                }
            }
        }
        #endregion

        #region Properties.

        /// <summary>
        /// Gets the configuration information.
        /// </summary>
        [Category("Configuration"), Description("Indicates if plotted values should be stepped"), DefaultValue(false)]
        public bool Stepped
        {
            // Reads straight from the current configuration object.
            get { return Config.Stepped; }
            // Changes the setting by assigning Config the object returned by WithStepped, rather
            // than editing a field of the current configuration.
            set { Config = Config.WithStepped(value); }
        }

        /// <summary>
        /// Gets or sets the table parameters.
        /// </summary>
        [Category("Configuration"), Description("Indicates if the data reference will connect directly to the data source"), DefaultValue(false)]
        public Dictionary<string, object> TableParameters
        {
            get { return Config.TableParameters; }
            // Same pattern as Stepped: Config is replaced with the result of WithTableParameters.
            set { Config = Config.WithTableParameters(value); }
        }

#pragma warning disable IDE0051
        /// <summary>
        /// Looks a unit of measure up by name in the UOM database of the PISystem returned by
        /// SafeGetPISystem.
        /// </summary>
        private UOM FindUOM(string name)
        {
            return GetPISystemSafe().UOMDatabase.UOMs[name];
        }
#pragma warning restore IDE0051

        private PISystem GetPISystemSafe()
        {
            return this.SafeGetPISystem;
        }
        #endregion

        #region ParseConfigString Private Functions
        /// <summary>
        /// Cuts a "UOM=name" token out of the configuration and returns the name; the search starts
        /// at the first unescaped semicolon, so the text before it is never taken as a UOM token.
        /// With no such semicolon the string comes back unchanged and uomName is null.
        /// </summary>
        private static string ParseStringForUOM(string strConfig, out string uomName)
        {
            int firstSemicolon = IndexOfFirstUnescapedSemicolon(strConfig);
            if (firstSemicolon < 0)
            {
                uomName = null;
                return strConfig;
            }
            string strTemp = strConfig.ToUpper(CultureInfo.InvariantCulture);
            // The search runs on an upper-cased copy while the cuts use the same indices on the
            // original; this works because invariant upper-casing changes each character without
            // changing the string's length.
            int iNext = strTemp.IndexOf("UOM=", firstSemicolon, StringComparison.Ordinal);
            string strResult = strConfig;

            //  Check to see if our string wasn't a real definition    
            while (iNext > 0 && Char.IsLetterOrDigit(strConfig, iNext - 1))
                iNext = strTemp.IndexOf("UOM=", iNext + 1, StringComparison.Ordinal);

            // The skip loop above has already passed over matches that follow a letter or digit,
            // such as the UOM= inside "MYUOM="; -1 means no token was found.
            if (iNext >= 0)
            {
                int iEnd = strConfig.IndexOf(';', iNext);
                // Example: "Q;UOM=m;TZ=UTC" gives uomName "m" and returns "Q;TZ=UTC", because the
                // token is removed together with its trailing semicolon.
                if (iEnd > 0)
                {
                    uomName = strConfig.Substring(iNext + 4, iEnd - (iNext + 4));
                    strResult = strConfig.Substring(0, iNext) + strConfig.Substring(iEnd + 1);
                }
                else
                {
                    // The token is the last segment, so it is removed together with the semicolon
                    // before it: "Q;UOM=m" gives "m" and returns "Q".
                    uomName = strConfig.Substring(iNext + 4);
                    strResult = strConfig.Substring(0, iNext - 1);
                }
            }
            else
                uomName = null;

            return strResult;
        }

        /// <summary>
        /// Cuts a "stepped=value" token out of the configuration; unlike the UOM and TZ parsers,
        /// the search starts at the beginning of the string.
        /// </summary>
        private static string ParseStringForStep(string strConfig, out bool bStepped)
        {
            bStepped = false;

            string strTemp = strConfig.ToUpperInvariant();
            string strSteppedDef = steppedDefinition.ToUpperInvariant();
            int iNext = strTemp.IndexOf(strSteppedDef, 0, StringComparison.Ordinal);
            string strResult = strConfig;

            //  Check to see if our string wasn't a real definition    
            while (iNext > 0 && Char.IsLetterOrDigit(strConfig, iNext - 1))
                iNext = strTemp.IndexOf(strSteppedDef, iNext + 1, StringComparison.Ordinal);

            if (iNext >= 0)
            {
                string strValue;
                int iEnd = strConfig.IndexOf(';', iNext);
                if (iEnd > 0)
                {
                    strValue = strConfig.Substring(iNext + strSteppedDef.Length, iEnd - (iNext + strSteppedDef.Length));
                    strResult = strConfig.Substring(0, iNext) + strConfig.Substring(iEnd + 1);
                }
                else
                {
                    strValue = strConfig.Substring(iNext + strSteppedDef.Length);
                    strResult = strConfig.Substring(0, iNext - 1);
                }


                // Only "true", in any case and with surrounding spaces, turns stepping on; any
                // other value leaves it false, but the token is still removed. Example:
                // "Q;Stepped= True " gives true and returns "Q".
                if (strValue.ToUpperInvariant().Trim() == "TRUE")
                    bStepped = true;
            }
            return strResult;
        }


        /// <summary>
        /// Splits the configuration on semicolons and moves every segment that starts with '@' into
        /// a dictionary of table parameters; all other segments are joined again with single
        /// semicolons, so empty segments such as those in ";;" disappear.
        /// </summary>
        private static string ParseStringForTableParameters(string strConfig, out Dictionary<string, object> tableParameters)
        {
            tableParameters = null;

            // Null or empty input returns an empty string, and tableParameters stays null.
            if (string.IsNullOrEmpty(strConfig))
            {
                return string.Empty;
            }

            // Any '@' at all, even one inside the query text, sends the string down the split
            // path; if no segment then starts with '@', the caller gets an empty dictionary rather
            // than null.
            if (!strConfig.Contains("@"))
            {
                return strConfig;
            }

            StringBuilder sb = new StringBuilder();
            string[] strConfigList = strConfig.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            tableParameters = new Dictionary<string, object>();
            foreach (string config in strConfigList)
            {
                // The test trims the segment, but the key is cut from the untrimmed segment, so
                // leading spaces stay in the key.
                if (config.Trim().StartsWith("@", StringComparison.Ordinal))
                {
                    if (config.Contains("="))
                    {
                        string[] temp = config.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        // Example: "@Plant=A" adds key "@Plant" with the string value "A"; a
                        // second segment with the same key makes Dictionary.Add throw
                        // ArgumentException.
                        tableParameters.Add(temp[0], temp[1]);
                    }
                    else
                    {
                        // A parameter with no '=' uses its own text as both key and value, so
                        // "@Plant" maps to "@Plant".
                        tableParameters.Add(config, config);
                    }
                }
                else
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(";");
                    }
                    sb.Append(config);
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// Strips the missing-value token first and then the null-value token from what is left.
        /// Example: "Q;RWM=0;RWN=-1" first becomes "Q;RWN=-1" with replaceWhenMissing "0", then "Q"
        /// with replaceWhenNull "-1".
        /// </summary>
        private static string ParseStringForReplacementValues(string strConfig, out string replaceWhenMissing, out string replaceWhenNull)
        {
            string newConfig = ParseStringForMissingReplacementValue(strConfig, out replaceWhenMissing);
            newConfig = ParseStringForNullReplacementValue(newConfig, out replaceWhenNull);

            return newConfig;
        }


        /// <summary>
        /// The value keeps its original case because it is cut from strConfig, not from the
        /// upper-cased copy.
        /// </summary>
        private static string ParseStringForMissingReplacementValue(string strConfig, out string replaceWhenMissing)
        {

            string strTemp = strConfig.ToUpper(CultureInfo.InvariantCulture);
            int iNext = strTemp.IndexOf(replaceWhenMissingDefinition, 0, StringComparison.Ordinal);
            string strResult = strConfig;
            replaceWhenMissing = null; // default value - NOTE:  this effectively means not defined either... have to check the return value too
            int replaceWhenMissingDefinitionLength = replaceWhenMissingDefinition.Length;
            //  Check to see if our string wasn't a real definition    
            while (iNext > 0 && Char.IsLetterOrDigit(strConfig, iNext - 1))
                iNext = strTemp.IndexOf(replaceWhenMissingDefinition, iNext + 1, StringComparison.Ordinal);

            if (iNext >= 0)
            {
                int iEnd = strConfig.IndexOf(';', iNext);
                if (iEnd > 0)
                {
                    // An empty value such as "RWM=;" returns an empty string rather than null, so
                    // null means the token was absent while "" means it was given with no value.
                    replaceWhenMissing = strConfig.Substring(iNext + replaceWhenMissingDefinitionLength, iEnd - (iNext + replaceWhenMissingDefinitionLength));
                    strResult = strConfig.Substring(0, iNext) + strConfig.Substring(iEnd + 1);
                }
                else
                {
                    replaceWhenMissing = strConfig.Substring(iNext + replaceWhenMissingDefinitionLength);
                    strResult = strConfig.Substring(0, iNext - 1);
                }
            }
            return strResult;
        }

        /// <summary>
        /// Works the same way as ParseStringForMissingReplacementValue, but for the RWN= token.
        /// </summary>
        private static string ParseStringForNullReplacementValue(string strConfig, out string replaceWhenNull)
        {

            string strTemp = strConfig.ToUpper(CultureInfo.InvariantCulture);
            int iNext = strTemp.IndexOf(replaceWhenNullDefinition, 0, StringComparison.Ordinal);
            string strResult = strConfig;
            replaceWhenNull = null; // default value - NOTE:  this effectively means not defined either... have to check the return value too
            int replaceWhenNullDefinitionLength = replaceWhenNullDefinition.Length;
            //  Check to see if our string wasn't a real definition    
            while (iNext > 0 && Char.IsLetterOrDigit(strConfig, iNext - 1))
                iNext = strTemp.IndexOf(replaceWhenNullDefinition, iNext + 1, StringComparison.Ordinal);

            if (iNext >= 0)
            {
                int iEnd = strConfig.IndexOf(';', iNext);
                if (iEnd > 0)
                {
                    replaceWhenNull = strConfig.Substring(iNext + replaceWhenNullDefinitionLength, iEnd - (iNext + replaceWhenNullDefinitionLength));
                    strResult = strConfig.Substring(0, iNext) + strConfig.Substring(iEnd + 1);
                }
                else
                {
                    replaceWhenNull = strConfig.Substring(iNext + replaceWhenNullDefinitionLength);
                    strResult = strConfig.Substring(0, iNext - 1);
                }
            }
            return strResult;
        }

        /// <summary>
        /// Pull out time column & reassemble the config
        /// </summary>
        private static string ParseStringForTimeColumn(string strConfig, out string TimeColumn)
        {
            // TC= is searched for from the start of the string; the value is stored untrimmed, and
            // TimeColumn stays null when the token is absent.
            string strTemp = strConfig.ToUpper(CultureInfo.InvariantCulture);
            int iNext = strTemp.IndexOf("TC=", 0, StringComparison.Ordinal);
            string strResult = strConfig;
            TimeColumn = null;
            //  Check to see if our string wasn't a real definition    
            while (iNext > 0 && Char.IsLetterOrDigit(strConfig, iNext - 1))
                iNext = strTemp.IndexOf("TC=", iNext + 1, StringComparison.Ordinal);

            if (iNext >= 0)
            {
                string strValue;
                int iEnd = strConfig.IndexOf(';', iNext);
                if (iEnd > 0)
                {
                    strValue = strConfig.Substring(iNext + 3, iEnd - (iNext + 3));
                    strResult = strConfig.Substring(0, iNext) + strConfig.Substring(iEnd + 1);
                }
                else
                {
                    strValue = strConfig.Substring(iNext + 3);
                    strResult = strConfig.Substring(0, iNext - 1);
                }
                TimeColumn = strValue;
            }

            return strResult;
        }

        /// <summary>
        /// Cuts a "TZ=name" token out of the text after the first unescaped semicolon; a purely
        /// numeric value is treated as an index and replaced by the name it resolves to, if it
        /// resolves to one.
        /// </summary>
        private static string ParseStringForTimeZone(string strConfig, out string timeZoneName)
        {
            int firstSemicolon = IndexOfFirstUnescapedSemicolon(strConfig);
            if (firstSemicolon < 0)
            {
                timeZoneName = null;
                return strConfig;
            }
            string strTemp = strConfig.ToUpper(CultureInfo.InvariantCulture);
            int iNext = strTemp.IndexOf("TZ=", firstSemicolon, StringComparison.Ordinal);
            string strResult = strConfig;

            //  Check to see if our string wasn't a real definition    
            while (iNext > 0 && Char.IsLetterOrDigit(strConfig, iNext - 1))
                iNext = strTemp.IndexOf("TZ=", iNext + 1, StringComparison.Ordinal);

            if (iNext >= 0)
            {
                int iEnd = strConfig.IndexOf(';', iNext);
                if (iEnd > 0)
                {
                    timeZoneName = strConfig.Substring(iNext + 3, iEnd - (iNext + 3));
                    strResult = strConfig.Substring(0, iNext) + strConfig.Substring(iEnd + 1);
                }
                else
                {
                    timeZoneName = strConfig.Substring(iNext + 3);
                    strResult = strConfig.Substring(0, iNext - 1);
                }

                // The starting value is overwritten by TryParse; a negative, non-numeric or
                // too-large value fails to parse and leaves the text as it was given.
                UInt32 index = UInt32.MaxValue;
                if (UInt32.TryParse(timeZoneName, out index))
                {
                    string tzn = GetTimeZoneNameByIndex(index);
                    // If the index lookup returns null or an empty string, the numeric text itself
                    // is kept as the time zone name.
                    if (!String.IsNullOrEmpty(tzn))
                    {
                        timeZoneName = tzn;
                    }
                }
            }
            else
                timeZoneName = null;
            return strResult;
        }

        /// <summary>
        /// Calls a non-public static or instance method by name through reflection and returns its
        /// result; a null type, an empty name, a method that cannot be found, or any exception
        /// thrown during the call yields null.
        /// </summary>
        private static object InvokeAFTimeZoneMethod(Type type, string methodName, object inObj)
        {
            if ((type == null) || String.IsNullOrEmpty(methodName))
            {
                return null;
            }
            try
            {
                // BindingFlags.Public is not included, so only non-public methods are found.
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
                if (method != null)
                {
                    object[] args = new object[] { inObj };
                    // The Type object is passed as the target, which reflection ignores when the
                    // method is static.
                    return method.Invoke(type, args);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        private static String GetTimeZoneNameByIndex(UInt32 index)
        {
            // A default AFTimeZone is created only so that its runtime type can be read.
            AFTimeZone tz = new AFTimeZone();
            // The "as string" cast turns any result that is not a string into null.
            return InvokeAFTimeZoneMethod(tz.GetType(), "GetTimeZoneNameByUnsignedIndex", index) as string;
        }

        /// <summary>
        /// Reads the field's "UOM" extended property from the table and looks it up in the table's
        /// UOM database; the result is true only for a UOM that was found and has a non-empty
        /// abbreviation.
        /// </summary>
        internal static bool TryGetUOMDefinedOnTable(AFTable table, string fieldName, out UOM fieldUOM)
        {
            if (table != null)
            {
                string uomName = table.GetExtendedProperty(fieldName, "UOM") as string;
                if (!String.IsNullOrEmpty(uomName))
                {
                    fieldUOM = table.PISystem.UOMDatabase.UOMs[uomName];

                    // When the UOM is found but its abbreviation is empty, fieldUOM is left set
                    // even though the method returns false.
                    return fieldUOM != null && !String.IsNullOrEmpty(fieldUOM.Abbreviation);
                }
            }

            fieldUOM = null;
            return false;
        }

        /// <summary>
        /// Uses the field's "TimeZone" extended property first; the table's own zone is used only
        /// when checkTableTimeZone is true and the property is null or empty.
        /// </summary>
        internal static string ResolveTimeZoneName(AFTable table, string fieldName, bool checkTableTimeZone)
        {
            if (table == null)
            {
                return null;
            }
            string timeZoneName = table.GetExtendedProperty(fieldName, "TimeZone") as string;
            if (checkTableTimeZone && String.IsNullOrEmpty(timeZoneName))
            {
                // force is true, so the table's zone is returned even when the table converts to
                // local time.
                AFTimeZone tz = TableTimeZone(table, true);
                if (tz != null)
                {
                    timeZoneName = tz.Name;
                }
            }
            return timeZoneName;
        }

        internal static AFTimeZone ResolveTimeZone(AFTable table, string fieldName)
        {
            AFTimeZone result = null;
            // false is passed so that only the field property is tried here; the table fallback is
            // done below as an AFTimeZone object instead of going through a name.
            string timeZoneName = ResolveTimeZoneName(table, fieldName, false);
            if (!String.IsNullOrEmpty(timeZoneName))
            {
                result = AFTimeZone.FromName(timeZoneName);
            }

            // Used both when the field has no zone name and when FromName yields null.
            if (result == null) result = TableTimeZone(table, true);

            return result;
        }

        /// <summary>
        /// Any exception thrown while reading the table's zone is swallowed and becomes null, as
        /// does a null table.
        /// </summary>
        private static AFTimeZone TableTimeZone(AFTable table, bool force = false)
        {
            if (table != null)
            {
                try
                {
                    return InternalTableTimeZone(table, force);
                }
                catch
                {
                }
            }
            return null;
        }

        private static AFTimeZone InternalTableTimeZone(AFTable table, bool force = false)
        {
            // Without force, a table set to convert to local time reports no zone of its own, and
            // the caller gets null.
            if (!force && table.ConvertToLocalTime)
            {
                return null;
            }
            return table.TimeZone;
        }

        /// <summary>
        /// Returns the table's ConvertToLocalTime flag; a null table or a failed read gives true.
        /// </summary>
        private static bool TableConvertToLocal(AFTable table)
        {
            if (table != null)
            {
                try
                {
                    return InternalTableConvertToLocal(table);
                }
                catch
                {
                }
            }
            return true;
        }

        private static bool InternalTableConvertToLocal(AFTable table)
        {
            return table.ConvertToLocalTime;
        }

        /// <summary>
        /// Resolves '@' attribute references in input by reading attribute values at the given
        /// time, then passes the result through SubstituteParameters with this data reference and
        /// the resolved context.
        /// </summary>
        private object SubstituteValue(TableLookupResolvedConfiguration resolvedConfig, string input, object timeContext)
        {
            string strResult = input;
            try
            {
                #region rewrite
                StringCollection objParameters = new StringCollection();
                int iPos = 0;
                // Each pass reads the name after the first '@' and then sets the whole working
                // string to that attribute's value, so the loop goes on only while the new text
                // still contains '@'.
                while ((iPos = strResult.IndexOf('@')) >= 0)
                {

                    int iStart = iPos++;
                    StringBuilder strParam = new StringBuilder(strResult.Length - iStart);
                    // "@[Tank A]" reads up to the first ']' that is not preceded by a backslash,
                    // so spaces are allowed and an escaped "\]" stays in the name with its
                    // backslash; the plain form "@Flow" reads only letters, digits and
                    // backslashes.
                    if (strResult[iPos] == '[')
                    {
                        iPos++;
                        while (iPos < strResult.Length && (strResult[iPos] != ']' || strResult[iPos - 1] == '\\'))
                            strParam.Append(strResult[iPos++]);
                        if (iPos < strResult.Length)
                            iPos++;
                    }
                    else
                    {
                        while (iPos < strResult.Length && (Char.IsLetterOrDigit(strResult[iPos]) || strResult[iPos] == '\\'))
                            strParam.Append(strResult[iPos++]);
                    }
                    //  Look for objparam
                    string strParamName = strParam.ToString();
                    int i = objParameters.IndexOf(strParamName);
                    if (i < 0)
                        i = objParameters.Add(strParamName);

                    // Both errors are thrown inside the try, and the bare catch below takes them,
                    // so this method keeps the text it had reached and goes on to
                    // SubstituteParameters instead of failing.
                    AFAttribute objAttr = GetAttribute(strParamName);
                    if (objAttr == null)
                        throw new InvalidOperationException(AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_AttributeNotFound, strParamName, this.Name));

                    if (objAttr == Attribute)
                        throw new InvalidOperationException(AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_CircularReference1, strParamName, this.Name));

                    //pick up the time context from argument #1
                    AFTime time = AFTime.MinValue;
                    if (timeContext != null && timeContext is AFTime)
                        time = (AFTime)timeContext;

                    AFValue objval = objAttr.GetValue(time);
                    bool bQuote = false;
                    if (objval.Value is string)
                    {
                        if (bQuote == true)
                            strResult = AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, "'{0}'", objval.Value);
                        else
                            strResult = AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, "{0}", objval.Value);
                    }
                    else if (objval.Value is DateTime)
                    {
                        // A DateTime value is converted to the table's time zone when it has one,
                        // and otherwise to the machine's local zone, then formatted with the
                        // current culture.
                        AFTable tbl = resolvedConfig.Table;
                        if (tbl == null || tbl.TimeZone == null)
                            strResult = AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, "{0}", System.TimeZone.CurrentTimeZone.ToLocalTime((DateTime)objval.Value));
                        else
                            strResult = AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, "{0}", tbl.TimeZone.ToLocalTime((DateTime)objval.Value));
                    }
                    else
                    {
                        strResult = objval.ToString();
                    }
                }
                #endregion
            }
            catch
            {
            }

            // Runs even when the loop above failed, using whatever text the loop had built.
            return SubstituteParameters(strResult, this, resolvedConfig.Context, timeContext);
        }

        /// <summary>
        /// Same reference-resolving loop as SubstituteValue, but errors are not caught, strings are
        /// formatted with the invariant culture, and without an AFTime context the attribute's
        /// current value is read.
        /// </summary>
        internal object SubstituteTableParameters(AFTable table, string filter, object timeContext, object context)
        {
            if (string.IsNullOrEmpty(filter))
            {
                // A null or empty filter is returned unchanged, without going through
                // SubstituteParameters.
                return filter;
            }

            string result = filter;
            int iPos = 0;

            StringCollection objParameters = new StringCollection();

            while ((iPos = result.IndexOf('@')) >= 0)
            {
                int iStart = iPos++;
                StringBuilder strParam = new StringBuilder(result.Length - iStart);
                if (result[iPos] == '[')
                {
                    iPos++;
                    while (iPos < result.Length && (result[iPos] != ']' || result[iPos - 1] == '\\'))
                        strParam.Append(result[iPos++]);
                    if (iPos < result.Length)
                        iPos++;
                }
                else
                {
                    while (iPos < result.Length && (Char.IsLetterOrDigit(result[iPos]) || result[iPos] == '\\'))
                        strParam.Append(result[iPos++]);
                }
                //  Look for objparam
                string strParamName = strParam.ToString();
                int i = objParameters.IndexOf(strParamName);
                if (i < 0)
                    i = objParameters.Add(strParamName);

                AFAttribute objAttr = GetAttribute(strParamName);
                if (objAttr == null)
                    throw new InvalidOperationException(AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_AttributeNotFound, strParamName, this.Name));

                if (objAttr == Attribute)
                    throw new InvalidOperationException(AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_CircularReference1, strParamName, this.Name));

                //  If a time context is given, get the value at that time
                AFValue objval;
                AFTime time = AFTime.MinValue;
                if (timeContext != null && timeContext is AFTime)
                {
                    time = (AFTime)timeContext;
                    objval = objAttr.GetValue(time);
                }
                else
                    objval = objAttr.GetValue();

                bool bQuote = false;
                if (objval == null || objval.Value == null)
                    result = null;
                else if (objval.Value is string)
                {
                    if (bQuote == true)
                        result = AFBackwardCompatibility.Format(CultureInfo.InvariantCulture, "'{0}'", objval.Value);
                    else
                        result = AFBackwardCompatibility.Format(CultureInfo.InvariantCulture, "{0}", objval.Value);
                }
                else
                {
                    // A DateTime value ends the method at once and returns a DateTime converted to
                    // the table's zone or the local zone, not a string, so SubstituteParameters is
                    // skipped in this case.
                    if (objval.Value is DateTime)
                    {
                        if (table == null || table.TimeZone == null)
                            return System.TimeZone.CurrentTimeZone.ToLocalTime((DateTime)objval.Value);
                        else
                            return table.TimeZone.ToLocalTime((DateTime)objval.Value);
                    }
                    else
                        result = objval.ToString();
                }
            }

            return SubstituteParameters(result, this, context, timeContext);
        }

        private static string ParseFilterForAttributes(string strResult, ref StringCollection paramList)
        {
            //  we're splitting into an array of [Property Name, Attribute-string] pairs

            string result;


            int iPos = 0;
            StringBuilder strB = new StringBuilder();
            int len = strResult.Length;

            while (iPos < len)
            {

                char c = strResult[iPos];

                if (c == '@')
                {
                    // An '@' that follows a letter, digit or single quote is copied as ordinary
                    // text, so "a@b" or a quoted "'@x'" is not treated as a reference.
                    if (iPos > 0)
                    {
                        if (Char.IsLetterOrDigit(strResult[iPos - 1]) || strResult[iPos - 1] == '\'')
                        {
                            strB.Append(c);
                            iPos++;
                            continue;
                        }
                    }

                    int iStart = iPos++;
                    StringBuilder strParam = new StringBuilder(strResult.Length - iStart);
                    if (strResult[iPos] == '[')
                    {
                        //  '@[Attribute Name]'  (in square brackets, can include spaces)
                        iPos++;
                        while (iPos < strResult.Length && (strResult[iPos] != ']' || strResult[iPos - 1] == '\\'))
                            strParam.Append(strResult[iPos++]);
                        if (iPos < strResult.Length)
                            iPos++;
                    }
                    else
                    {
                        while (iPos < strResult.Length && (Char.IsLetterOrDigit(strResult[iPos]) || strResult[iPos] == '\\'))
                            strParam.Append(strResult[iPos++]);
                    }

                    //  Look for attribute name string in list of Attributes already parsed in this filter...
                    string strParamName = strParam.ToString();
                    int i = paramList.IndexOf(strParamName);
                    if (i < 0)
                    {
                        //  ... didn't find it, so parse it and add to the list
                        i = paramList.Add(strParamName);
                    }

                    // Example: with an empty list, "Site = @Site OR Alt = @[Line A] OR S2 = @Site"
                    // becomes "Site = {0} OR Alt = {1} OR S2 = {0}" and the list becomes Site,
                    // Line A.
                    strB.Append("{" + i.ToString(CultureInfo.InvariantCulture) + "}");
                }
                else
                {
                    iPos++;
                    strB.Append(c);
                }
            }

            result = strB.ToString();
            return result;
        }

        /// <summary>
        /// Set while SubstituteFilterParameters runs for this instance, so that a nested call on
        /// the same instance can be detected.
        /// </summary>
        private bool bInSubstituteFilterParameters = false;

        /// <summary>
        /// For thread-safety, need to make this method serial... primarily to guarantee that the array lengths don't get out of sync with indices
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private string SubstituteFilterParametersInstance(string filter, out AFAttributeList paramAttributes, out Object[] paramUOMs)
        {
            // Synchronized locks this instance for the whole call, so another thread waits instead
            // of seeing the flag; only a re-entrant call on the same thread, which the monitor
            // lets back in, reaches this check and throws a circular reference error.
            if (bInSubstituteFilterParameters)
            {
                throw new InvalidOperationException(OSIsoft.AF.AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_CircularReference, Name));
            }
            bInSubstituteFilterParameters = true;
            try
            {
                return SubstituteFilterParameters(filter, out paramAttributes, out paramUOMs);
            }
            catch
            {
                // The out parameters must be assigned before the exception is rethrown; the caller
                // gets them as null.
                paramAttributes = null;
                paramUOMs = null;
                throw;
            }
            finally
            {
                // Clearing the flag in finally means a failed call does not block later calls on
                // this instance.
                bInSubstituteFilterParameters = false;
            }
        }

        /// <summary>
        /// Templates for time conditions in a query: {0} is the bracketed column, and {1} and {2}
        /// are times formatted with timeFormatTemplate (seven fractional-second digits) inside '#'
        /// delimiters.
        /// </summary>
        private const string timeInterpolateTemplate = " TIMESERIES({0}, #{1}#)";
        private const string timeMatchTemplate = "{0} = #{1}#";
        private const string timeForwardTemplate = "{0} > #{1}#";
        private const string timeForwardAtTemplate = "{0} >= #{1}#";
        private const string timeBackwardTemplate = "{0} < #{1}#";
        private const string timeBackwardAtTemplate = "{0} <= #{1}#";
        private const string timeRangeTemplate = " ({0} >= #{1}# AND {0} <= #{2}#)";
        private const string timeFormatTemplate = "yyyy/MM/dd HH:mm:ss.fffffff";

        private const AFDataMethods AlwaysSupported = (AFDataMethods)13047;

        private const string zeroValueLabel = "zeroValue";
        private const string spanValueLabel = "spanValue";
        #endregion

        Thread inGetValueThread = null;
        Thread inGetValuesThread = null;

        /// <summary>
        /// Removes any brackets first, then adds them back only where ToDBString needs them.
        /// Example: "[Flow]" becomes "Flow", while "[Tank A]" becomes "Tank A" and then "[Tank A]".
        /// </summary>
        internal static String SafeBracketColumn(String column)
        {
            string strTemp = SafeRemoveBrackets(column);
            return ToDBString(strTemp);
        }

        /// <summary>
        /// Remove brackets from the column name -- because we're putting in brackets for database
        /// compatibility, we need to get rid of any brackets already on the parameter that could lead to
        /// compilation error
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        internal static string SafeRemoveBrackets(string column)
        {
            // Every '[' and ']' is removed, including inner ones, so "a]b" becomes "ab".
            string result = column.Trim();
            result = result.Replace("]", string.Empty);
            result = result.Replace("[", string.Empty);
            return result;
        }


        /// <summary>
        /// Brackets a name that starts with a digit, matches a keyword in any case, or contains any
        /// character that is not a letter or digit, such as a space or underscore; any ']' inside
        /// is escaped as "\]". Example: "Flow_Rate" becomes "[Flow_Rate]".
        /// </summary>
        internal static String ToDBString(String strSource)
        {
            // An empty name makes this first check throw ArgumentOutOfRangeException.
            if (Char.IsDigit(strSource, 0))        // names that start with a number, must be bracketed
            {
                return "[" + strSource.Replace("]", "\\]") + "]";

            }

            // names that are SQL keywords must be enclosed in brackets.  

            if (keywords.Contains(strSource, StringComparer.OrdinalIgnoreCase))
            {
                return "[" + strSource.Replace("]", "\\]") + "]";
            }

            // if the name contains anything that is not a letter or a number we need brackets
            for (int i = 0; i < strSource.Length; i++)
            {
                if (Char.IsLetterOrDigit(strSource, i) == false)
                {
                    return "[" + strSource.Replace("]", "\\]") + "]";
                }
            }
            return strSource;

        }
        /// <summary>
        /// Reads one column name starting at startIndex and sets nextIndex to where reading
        /// stopped; the source is trimmed first, so startIndex counts from the first non-space
        /// character.
        /// </summary>
        internal static string FromDBString(string strSource, int startIndex, out int nextIndex)
        {
            System.Text.StringBuilder strB = new System.Text.StringBuilder(strSource.Length);

            strSource = strSource.Trim();
            nextIndex = startIndex;

            //  Remove Brackets
            if (strSource.Length >= 1 && strSource[nextIndex] == '[')
            {
                // In the bracketed form nextIndex stops on the closing ']', not after it, and
                // escaping backslashes stay in the result. Example: "[Tank A] = 5" from 0 gives
                // "Tank A" with nextIndex 7.
                nextIndex += 1;
                while (nextIndex < strSource.Length && (strSource[nextIndex] != ']' || strSource[nextIndex - 1] == '\\'))
                {
                    strB.Append(strSource[nextIndex++]);
                }
            }
            else
            {
                // The plain form reads letters, digits and '%': "Flow%>3" gives "Flow%" with
                // nextIndex 5.
                while (nextIndex < strSource.Length && (Char.IsLetterOrDigit(strSource[nextIndex]) || strSource[nextIndex] == '%'))
                {
                    strB.Append(strSource[nextIndex++]);
                }
            }
            return strB.ToString();
        }


		/// <summary>
		/// Backing field for the configuration; it starts as the default configuration, and the
		/// property setters above replace it through Config.
		/// </summary>
		private TableLookupConfiguration _config = TableLookupConfiguration.Default;
    }
}
