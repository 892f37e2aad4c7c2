/*
 * Shared logic for the PI Point and PI Point List data references: it works out which retrieval
 * contexts and configuration kind a setup has, resolves the PI Data Archive server from a name, an
 * ID or substitution text, and turns attributes into PI points. Attribute-to-attribute reference
 * chains are followed recursively in several methods. Each of these records the data reference it
 * is visiting in a per-thread set and removes it in a finally block. If a visit hits the same
 * reference again, the loop is reported as a circular-reference error, or, for value substitution,
 * the text is left as it is. It also replaces `%@name%` tokens with the values of the named
 * attributes.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace OSIsoft.AF.Asset.DataReference
{
    //Contains the methods shared by PI Point and PI Point List.
    internal static class PIPointHelper
    {
        public const string PIPointDRName = "PI Point";
        public const string Substitute = "%";
        public const char SubstituteCharacter = '%';
        /// <summary>
        /// Evaluates to "%Server%"; this exact text, compared case-insensitively, stands for the
        /// data reference's default PI server.
        /// </summary>
        public const string ServerSubstitute = Substitute + "Server" + Substitute;
        public const string CountAbbreviation = "count";
        public const string SecondAbbreviation = "s";

        internal static readonly char[] PathDelimiters = new char[] {'|', '\\'};

        //used to track attribute references to detect circular references
        private static readonly ThreadLocal<HashSet<IDataReference>> _attributeReentrancyTracker =
            new ThreadLocal<HashSet<IDataReference>>(() => new HashSet<IDataReference>(), false);

        /// <summary>
        /// Static for the whole process and never reset: once one server check throws
        /// MissingMemberException, every later call to IsReplaceRangeSupported returns false
        /// without asking any server.
        /// </summary>
        private static bool gDontTryGetReplaceRangeSupport;

        /// <summary>
        /// Picks the check that the loaded AF SDK supports: the newest SDKs use
        /// IsLoadedForDataAccess, an intermediate range uses IsResolved, and any older SDK always
        /// reports the point as loaded.
        /// </summary>
        internal static bool IsLoadedForDataAccess(this PI.PIPoint piPoint)
        {
            //This method is a helper to access IPPoint.IsLoadedForDataAccess in 2.10.2, while avoiding compile issue for 230 SDK.
            if (PIBaseDR.isAF210SDKOrGreater)
            {
                return UnsafeIsLoadedForDataAccess(piPoint);
            }
            else if (PIBaseDR.isAF275SDKOrGreater)
            {
                return piPoint.IsResolved;
            }
            else
            {
                //we're on SDK 230
                return true;
            }
        }

        /// <summary>
        /// The property access sits in its own method so it is referenced only when this branch
        /// runs. A member that is missing from an older SDK assembly then never affects the caller.
        /// </summary>
        private static bool UnsafeIsLoadedForDataAccess(PI.PIPoint piPoint)
        {
            return piPoint.IsLoadedForDataAccess;
        }

        /// <summary>
        /// Reports whether the server supports the replace-range archive feature, with a null
        /// server giving false.
        /// </summary>
        public static bool IsReplaceRangeSupported(this PI.PIServer piServer)
        {
            if (gDontTryGetReplaceRangeSupport)
            {
                return false;
            }

            try
            {
                // The feature lookup lives in a separate method, so a member that is missing from
                // the loaded SDK makes the runtime throw at this call, inside the try block.
                return IsDeleteRangeSupportedInternal(piServer);
            }
            catch (MissingMemberException)
            {
                // we're running on an older SDK that the PI Data Archive supports -> just swallow the exception
                // throws from the PI SDK for MissingMemberException and it is not obvious 
                gDontTryGetReplaceRangeSupport = true;
                return false;
            }
        }

        private static bool IsDeleteRangeSupportedInternal(PI.PIServer piServer)
        {
            return piServer?.Supports(PI.PIServerFeature.DataArchive_ReplaceRange) ?? false;
        }

        //Return all AFDataReferenceContext flags supported by this DR instance
        public static AFDataReferenceContext GetSupportedContexts(PIPointConfiguration config)
        {
            // Asset context is always supported; Time and TimeRange are added only when the
            // matching retrieval method is configured. For example, TimeMethod NotSupported with a
            // supported TimeRangeMethod yields Asset | TimeRange.
            AFDataReferenceContext contexts = AFDataReferenceContext.Asset;
            if (config.TimeMethod != RetrievalType.NotSupported)
            {
                contexts |= AFDataReferenceContext.Time;
            }

            if (config.TimeRangeMethod != RangeRetrievalType.NotSupported)
            {
                contexts |= AFDataReferenceContext.TimeRange;
            }
            return contexts;
        }

        // the unit of a difference of two values in this unit (delta K for K); null stays null
        public static UOM GetDeltaUOM(UOM uom)
        {
            return uom == null ? null : GetDeltaUOMUnsafe(uom);
        }

        private static UOM GetDeltaUOMUnsafe(UOM uom)
        {
            return uom.DeltaUOM;
        }

        /// <summary>
        /// Finds the time unit named by rateUomName within the unit class that contains the seconds
        /// unit. It returns null when the name is empty, when "s" is not in the UOM database, when
        /// that unit has no class, or when the class has no unit of that name.
        /// </summary>
        public static UOM GetTimeUOM(PISystem piSystem, string rateUomName)
        {
            UOM timeUom = null;
            if (!String.IsNullOrEmpty(rateUomName))
            {
                UOM secondUom = piSystem.UOMDatabase.UOMs[PIPointHelper.SecondAbbreviation];
                if (secondUom != null)
                {
                    UOMClass timeClass = secondUom.Class;
                    if (timeClass != null)
                    {
                        timeUom = timeClass.UOMs[rateUomName];
                    }
                }
            }
            return timeUom;
        }

        /// <summary>
        /// Builds a flag value. Relative is added whenever a relative-time string is present, and
        /// at most one retrieval-kind flag is added, chosen by the first branch that matches. For
        /// example, Interpolated with "-1h" gives Relative | Simple, and TimeRange with a
        /// non-StartTime range method and "-1h" gives Relative | TimeRangeWithRelativeTime.
        /// </summary>
        public static ConfigurationType DetermineConfigurationType(RetrievalType timeMethod, RangeRetrievalType timeRangeMethod, string relativeTimeConfigString)
        {
            ConfigurationType configType = ConfigurationType.Unknown;

            if (!String.IsNullOrEmpty(relativeTimeConfigString))
            {
                configType |= ConfigurationType.Relative;
            }

            if (timeMethod == RetrievalType.Automatic || timeMethod == RetrievalType.Interpolated || timeMethod == RetrievalType.AtOrBefore)
            {
                configType |= ConfigurationType.Simple;
            }
            else if (timeMethod == RetrievalType.After ||
                timeMethod == RetrievalType.AtOrAfter ||
                timeMethod == RetrievalType.Before ||
                timeMethod == RetrievalType.ExactTime)
            {
                configType |= ConfigurationType.Archive;
            }
            else if ((timeMethod == RetrievalType.NotSupported) && (timeRangeMethod != RangeRetrievalType.NotSupported))
            {
                configType |= ConfigurationType.TimeRangeOnly;
            }
            else if (timeMethod == RetrievalType.TimeRange &&
                     timeRangeMethod != RangeRetrievalType.StartTime &&
                     (configType & ConfigurationType.Relative) != 0)
            {
                configType |= ConfigurationType.TimeRangeWithRelativeTime;
            }
            else if (timeMethod == RetrievalType.TimeRangeOverride &&
                     timeRangeMethod != RangeRetrievalType.StartTime &&
                     (configType & ConfigurationType.Relative) != 0)
            {
                configType |= ConfigurationType.TimeRangeOverrideWithRelativeTime;
            }
            else
            {
                configType |= ConfigurationType.Unknown;
            }

            return configType;
        }



        /// <summary>
        /// Results and errors are passed by ref so that callers can accumulate into value types as
        /// well as into collections.
        /// </summary>
        internal delegate void PartitioningPointAction<TItem, TResult>(TItem item, PI.PIPoint piPoint, ref TResult results);
        internal delegate void PartitioningErrorAction<TItem, TErrors>(TItem item, Exception error, ref TErrors errors);
        /// <summary>
        /// Maps each item to a PI point in two passes and reports every item exactly once, either
        /// to resultAction or to errorAction. The first pass uses points that are cached or
        /// available without a connection, and defers the rest. The second pass resolves the
        /// deferred items in one bulk GetAFPoints call. Items resolved in the first pass are
        /// reported before any deferred item. Each pass keeps input order.
        /// </summary>
        internal static void PartitionItems<T, TResult, TErrors>(IEnumerable<T> items,
                                                        Func<T, AFAttribute> attributeSelector,
                                                        PartitioningPointAction<T, TResult> resultAction, ref TResult results,
                                                        PartitioningErrorAction<T, TErrors> errorAction, ref TErrors errors)
        {
            List<T> getByIdAttributes = null;
            foreach (T item in items)
            {
                try
                {
                    // An item whose attribute is missing or is not a PI Point data reference is
                    // reported as a server-not-defined error, and the loop moves on.
                    PIPointDR dr = GetPIPointDataReferenceFromAttribute(attributeSelector(item));
                    if (dr == null)
                    {
                        errorAction(item, new ArgumentException(Resources.ERR_PIServerNotDefined), ref errors);
                        continue;
                    }

                    // Follows attribute-to-attribute references to the configuration that actually
                    // names a PI point before looking for a cached point.
                    SinglePIPointResolvedConfiguration resolvedConfig = dr.GetResolvedConfigurationReferencingPIPoint();
                    PI.PIPoint pt;
                    if (resolvedConfig.TryGetCachedOrDisconnectedPIPoint(out pt))
                    {
                        resultAction(item, pt, ref results);
                        continue;
                    }

                    //we cannot get by ID
                    if(getByIdAttributes == null)
                        getByIdAttributes = new List<T>();
                    getByIdAttributes.Add(item);
                }
                catch (Exception ex)
                {
                    // Any failure while resolving one item is reported for that item alone, so the
                    // remaining items are still processed.
                    errorAction(item, ex, ref errors);
                }
            }

            if (getByIdAttributes != null)
            {
                // The attribute list is built in the same order as the deferred items, so position
                // j in the bulk results maps back to getByIdAttributes[j].
                var attributes = new List<AFAttribute>(getByIdAttributes.Count);
                attributes.AddRange(getByIdAttributes.Select(attributeSelector));

                List<int> indices;
                Dictionary<int, Exception> errValues;
                List<PI.PIPoint> pipts = PIPointDR.GetAFPoints(attributes, out indices, out errValues, false);

                // A null index list means the bulk call reported no per-item failures, and points
                // line up one-to-one with the inputs. If the counts still differ, positions cannot
                // be trusted, so every deferred item is reported as unresolved.
                if (indices == null)
                {
                    //Everything worked
                    if (pipts.Count == attributes.Count)
                    {
                        for (int i = 0; i < getByIdAttributes.Count; i++)
                        {
                            resultAction(getByIdAttributes[i], pipts[i], ref results);
                        }
                    }
                    else
                    {
                        foreach (T item in getByIdAttributes)
                        {
                            errorAction(item, new InvalidOperationException(Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points), ref errors);
                        }
                    }
                }
                else
                {
                    //We had some failures
                    for (int j = 0; j < attributes.Count; j++)
                    {
                        // A negative index marks a failed item and is turned into that item's
                        // exception. Otherwise the index points into the returned point list,
                        // which may be shorter than the input list. For example, indices [0, -1,
                        // 1] map items 0 and 2 to points 0 and 1, and item 1 gets an error.
                        if (indices[j] < 0)
                        {
                            Exception ex = PIPointDR.GetExceptionForListCalls(indices[j], j, errValues);
                            errorAction(getByIdAttributes[j], ex, ref errors);
                        }
                        else
                        {
                            resultAction(getByIdAttributes[j], pipts[indices[j]], ref results);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recognizes a PI Point data reference by its plug-in name, compared case-sensitively. It
        /// returns null for a null attribute, for any other plug-in, or when the data reference
        /// object is not a PIPointDR.
        /// </summary>
        internal static PIPointDR GetPIPointDataReferenceFromAttribute(AFAttribute attribute)
        {
            if (attribute == null || attribute.DataReferencePlugIn == null ||
                attribute.DataReferencePlugIn.Name != PIPointDRName)
            {
                return null;
            }

            return attribute.DataReference as PIPointDR;
        }

        /// <summary>
        /// Returns the configuration at the end of an attribute-reference chain. The given
        /// configuration is returned as is when it references no attribute, or when the referenced
        /// attribute is not a PI Point data reference. Otherwise the work is handed to the
        /// referenced data reference's own method.
        /// </summary>
        internal static SinglePIPointResolvedConfiguration GetResolvedConfigurationReferencingPIPoint(SinglePIPointResolvedConfiguration resolvedConfig)
        {
            AFAttribute attrib = resolvedConfig.GetReferencedAttribute();
            if (attrib == null)
            {
                return resolvedConfig;
            }

            IDataReference attrIDataReference = resolvedConfig.DataReferenceContext.GetUnderlyingDataReference();
            // The underlying data reference stays in the tracker for the whole nested call, so a
            // chain that loops back to it throws instead of recursing without end.
            bool reentered = !_attributeReentrancyTracker.Value.Add(attrIDataReference);
            if (reentered)
            {
                throw new InvalidOperationException(
                    AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_CircularReference, resolvedConfig.DataReferenceContext.Path));
            }
            try
            {
                PIPointDR attribDataReference = GetPIPointDataReferenceFromAttribute(attrib);
                if (attribDataReference == null)
                {
                    return resolvedConfig;
                }

                return attribDataReference.GetResolvedConfigurationReferencingPIPoint();
            }
            finally
            {
                // impossible to reach here without at least one nested call
                _attributeReentrancyTracker.Value.Remove(attrIDataReference);
            }
        }

        /// <summary>
        /// Walks the attribute-reference chain looking for data that has already been retrieved and
        /// cached for a referenced attribute. It returns null when the chain ends without such
        /// data. On success it also reports the unit of measure of the configuration that supplied
        /// the data.
        /// </summary>
        internal static AFData FindCachedData(SinglePIPointResolvedConfiguration resolvedConfig, IAFDataProvider dataProvider, out UOM piPointUom)
        {
            IDataReference attrIDataReference = resolvedConfig.DataReferenceContext.GetUnderlyingDataReference();
            bool reentered = !_attributeReentrancyTracker.Value.Add(attrIDataReference);
            if (reentered)
            {
                throw new InvalidOperationException(
                    AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_CircularReference, resolvedConfig.DataReferenceContext.Path));
            }

            // Assigned after the reentrancy check, because the throw path needs no value for the
            // out parameter.
            piPointUom = null;
            try
            {
                AFAttribute attribute = resolvedConfig.GetReferencedAttribute();
                if (attribute == null)
                {
                    return null;
                }

                PIPointDR attribDataReference = GetPIPointDataReferenceFromAttribute(attribute);
                if (attribDataReference == null)
                {
                    return null;
                }

                SinglePIPointResolvedConfiguration attrConfig = attribDataReference.GetSinglePIPointResolvedConfiguration(null);
                // if my recursively referenced PI point is simple, 
                // maybe there is data from my recursively referenced PI point that has been retrieved for the attribute's DR context
                AFData data;
                // The equality test accepts only a configuration type of exactly Simple. A simple
                // configuration that also carries the Relative flag (see
                // DetermineConfigurationType) does not match and continues down the chain.
                if (attrConfig.Configuration.ConfigurationType == ConfigurationType.Simple &&
                    dataProvider.TryGetItem(attribute, out data) &&
                    data.CacheEnabled)
                {
                    piPointUom = attrConfig.UOM;
                    return data;
                }

                // Recurses with the referenced attribute's configuration, so each hop of the chain
                // gets the same cache test.
                return FindCachedData(attrConfig, dataProvider, out piPointUom);
            }
            finally
            {
                // impossible to reach here without at least one nested call
                _attributeReentrancyTracker.Value.Remove(attrIDataReference);
            }
        }

        //given an attribute, ensure we should update its value, and if so, return it
        //we check to make sure that the attribute has a simple PI Point DR
        //and that we're not in some deep recursion
        internal static AFAttribute GetAttributeReferencingSimplePIPoint(AFAttribute attribute)
        {
            // Returns the deepest attribute in the reference chain whose PI Point configuration is
            // simple and has no time-range method. For example, with A referencing B referencing
            // C, the result is C if C qualifies, otherwise B if B qualifies, otherwise A if A
            // qualifies, and null if none does.
            PIPointDR attribDataReference = GetPIPointDataReferenceFromAttribute(attribute);
            if (attribDataReference == null)
            {
                return null;
            }

            // Unlike the methods above, this one tracks the PIPointDR instance itself rather than
            // the context's underlying data reference.
            bool reentered = !_attributeReentrancyTracker.Value.Add(attribDataReference);
            if (reentered)
            {
                throw new InvalidOperationException(
                    AFBackwardCompatibility.Format(Resources.Culture,
                        Resources.ERR_CircularReference, attribDataReference.Path));
            }

            try
            {
                SinglePIPointResolvedConfiguration resolvedConfig = attribDataReference.GetSinglePIPointResolvedConfiguration(null);
                AFAttribute recursivelyReferencedAttribute = resolvedConfig.GetReferencedAttribute();
                // A null referenced attribute makes the nested call return null immediately, which
                // ends the recursion at the last attribute in the chain.
                AFAttribute referenced = GetAttributeReferencingSimplePIPoint(recursivelyReferencedAttribute);
                // if it's blank, the recursive call described above returned no attribute
                // if the attribute is blank, but we have a simple PI Point, then use "attribute" here
                // else we exit without updating the value
                return referenced ?? (resolvedConfig.IsSimple && resolvedConfig.Configuration.ExtendedConfiguration.TimeRangeMethod == RangeRetrievalType.NotSupported ? attribute : null);
            }
            finally
            {
                _attributeReentrancyTracker.Value.Remove(attribDataReference);
            }
        }

        /// <summary>
        /// Returns the last PI Point data reference along an attribute-reference chain. The given
        /// reference is returned when it is not an attribute reference, has no resolvable
        /// referenced attribute, or references an attribute with a different kind of data
        /// reference.
        /// </summary>
        internal static PIPointDR GetDataReferenceReferencingPIPoint(PIPointDR piPointDR)
        {
            PIPointConfiguration config = piPointDR.Config;
            if (!config.IsAttributeReference)
            {
                return piPointDR;
            }

            SinglePIPointResolvedConfiguration resolvedConfig = piPointDR.GetSinglePIPointResolvedConfiguration(null);
            AFAttribute attrib = resolvedConfig.GetReferencedAttribute();
            if (attrib == null)
            {
                return piPointDR;
            }

            // The add happens only after the early returns, so references that end the chain never
            // enter the tracker.
            bool reentered = !_attributeReentrancyTracker.Value.Add(piPointDR);
            if (reentered)
            {
                throw new InvalidOperationException(
                    AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_CircularReference, resolvedConfig.DataReferenceContext.Path));
            }

            try
            {
                PIPointDR attribDataReference = GetPIPointDataReferenceFromAttribute(attrib);
                // If the referenced attribute is not a PI Point DR, the current reference is returned.
                if (attribDataReference == null)
                {
                    return piPointDR;
                }

                return GetDataReferenceReferencingPIPoint(attribDataReference);
            }
            finally
            {
                _attributeReentrancyTracker.Value.Remove(piPointDR);
            }
        }

        internal const string SubstituteStart = "%@";
        internal const string SubstituteEnd = Substitute;

        internal static bool IsAttributeSubstitute(string sValue, int index)
        {
            if (sValue== null)
                return false;

            int indexSub1 = sValue.IndexOf(SubstituteStart, index, StringComparison.Ordinal);
            if (indexSub1 >= 0)
            {
                indexSub1 += SubstituteStart.Length;
                int indexSub2 = sValue.IndexOf(Substitute, indexSub1, StringComparison.Ordinal);
                if (indexSub2 >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static string SubstituteAttributeValues(IDataReference dataReference, Analysis.AFCase caseContext,
                                                       object timeContext, string value)
        {
            //If we're reentrant on this particular substitution call,
            //bail out before we try to substitute
            //this may be legitimate (if you have multiple substitutions going on at once),
            //or a sign that the user has done something illegal
            //whatever the case happens to be, the user will hopefully notice that no substitution is happening
            //and investigate something is wrong
            bool reentered = !_attributeReentrancyTracker.Value.Add(dataReference);
            if (reentered)
            {
                // A nested substitution for the same data reference returns the text unchanged,
                // with no error.
                return value;
            }

            try
            {
                int index = 0;
                // Holds the unmodified input, so hitting the attempt limit returns the text with
                // no substitutions applied.
                string itemThatCausedTheFailure = value;
                int numberOfFailures = 0;

                // Format is ...%@attributename1% ... %@attributename2%
                while (dataReference.Attribute != null && index < value.Length && IsAttributeSubstitute(value, index))
                {
                    // Stop infinite recursion which can be caused by posting a string that includes what's being trying to be substituted
                    if (numberOfFailures == MaxSubstitutionAttempts)
                        return itemThatCausedTheFailure;

                    // Moves index to the start of the token's "%@". The successful path does not
                    // advance index, so the next pass searches again from the same point in the
                    // updated text.
                    string attributeName = GetAttributeSubstitute(value, ref index);
                    numberOfFailures++;
                    try
                    {
                        //check previous characters to see if it's part of some particular string commands
                        if (index > 0 )
                        {
                            // Searches backward from the token for the nearest "=". If the 12
                            // characters just before it read RELATIVETIME, ignoring case, the
                            // token belongs to a relative-time expression and is skipped without
                            // substitution.
                            int test = value.LastIndexOf("=", index, StringComparison.Ordinal);
                            //Check to make sure we're not part of a relative time expression
                            // we want to skip over it if we are, and allow the expression to be recursive
                            // ex: *+%*-1h%
                            if (test > 12 && value.Substring(test-12, 12).Equals("RELATIVETIME", StringComparison.OrdinalIgnoreCase))
                            {
                                index++;
                                continue;
                            }
                        } 

                        AFAttribute attribute = dataReference.GetAttribute(attributeName);
                        if (attribute != null)
                        {
                            AFValue attribValue = null;
                            //Call the appropriate GetValue method on the attribute for the trait we're in
                            if(caseContext != null)
                            {
                                attribValue = attribute.GetValue(caseContext);
                            }
                            else if(timeContext is AFTime)
                            {
                                attribValue = attribute.GetValue((AFTime)timeContext);
                            }
                            else if(timeContext is AFTimeRange)
                            {
                                attribValue = attribute.GetValue((AFTimeRange)timeContext);
                            }
                            else
                            {
                                attribValue = attribute.GetValue();
                            }
                            
                            // Bad or null values are not substituted. index is advanced past the
                            // "%" of "%@", so the next search finds the following token instead of
                            // this one.
                            if (attribValue.Value != null && attribValue.IsGood)
                            {
                                string replacementValue;
                                if (attribValue.Value is DateTime)
                                {
                                    //Use local time and ISO 8601 for the format, as this is object is explicitly being substituted (not indirectly via a timestamp)
                                    DateTime dt = (DateTime)attribValue.Value;
                                    // Dates are converted to local time and formatted with
                                    // invariant culture, for example "2020/01/02
                                    // 03:04:05.0000000". The space in that text causes it to be
                                    // quoted below.
                                    dt = dt.ToLocalTime();
                                    replacementValue = dt.ToString("yyyy/MM/dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    //Convert value to its string representation, and format it
                                    //(if converted value string has spaces or quotes, it must be enclosed within quotes)
                                    replacementValue = Convert.ToString(attribValue.Value, CultureInfo.InvariantCulture);
                                }
                                // Values containing a space, a quote or a semicolon are made into
                                // one quoted item. Inner quotes are doubled, so a value of a "b"
                                // becomes "a ""b""". The outer quotes are added only if the text
                                // does not already wrap this exact token in quotes.
                                if (replacementValue.Contains(" ") 
                                    || replacementValue.Contains("\"") 
                                    || replacementValue.Contains(";"))
                                {
                                    //Check that user hasn't enclosed the attribute substitution with quotes (we look for an exact match)
                                    //escape inner quotes with a second quote
                                    replacementValue = replacementValue.Replace("\"", "\"\"");
                                    if (!value.Contains("\"" + SubstituteStart + attributeName + SubstituteEnd + "\""))
                                    {
                                        replacementValue = "\"" + replacementValue + "\"";
                                    }
                                }
                                // Replaces every occurrence of this token at once, not only the
                                // one at index.
                                value = value.Replace(SubstituteStart + attributeName + SubstituteEnd, replacementValue);
                            }
                            else
                            {
                                index++;
                                if (AFETWTraceWrapper.IsTraceEnabled(ETWTraceLevel.Error, ETWTraceKeywords.Data))
                                {
                                    AFETWTraceWrapper.WriteError("PIPointDR on '{0}': Could not substitute bad value '{1}' from attribute '{2}'", dataReference.Path, attribValue.Value, attribute);
                                }
                            }
                        }
                        else
                        {
                            index++;
                            if (AFETWTraceWrapper.IsTraceEnabled(ETWTraceLevel.Error, ETWTraceKeywords.Data))
                            {
                                AFETWTraceWrapper.WriteError("PIPointDR on '{0}': Could not find attribute '{1}' for substitution", dataReference.Path, attributeName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception while reading or formatting the value is traced when error
                        // tracing is on. The token is then stepped over like other failures.
                        index++;
                        if (AFETWTraceWrapper.IsTraceEnabled(ETWTraceLevel.Error, ETWTraceKeywords.Data))
                        {
                            AFETWTraceWrapper.WriteError("PIPointDR on '{0}': Substitution failed with error '{1}'", dataReference.Path, ex.Message);
                        }
                    }
                }
            }
            finally
            {
                // safe to always execute because we must have added dataReference a second ago
                _attributeReentrancyTracker.Value.Remove(dataReference);
            }

            return value;
        }

        /// <summary>
        /// Returns the name between "%@" and the next "%", and moves index to the "%@". When no
        /// closing "%" exists, it returns an empty name but still moves index.
        /// </summary>
        private static string GetAttributeSubstitute(string sValue, ref int index)
        {
            string attributeName = String.Empty;
            int indexSub1 = sValue.IndexOf(SubstituteStart, index, StringComparison.Ordinal);
            if (indexSub1 >= 0)
            {
                index = indexSub1;
                indexSub1 += SubstituteStart.Length;
                int indexSub2 = sValue.IndexOf(Substitute, indexSub1, StringComparison.Ordinal);
                if (indexSub2 >= 0)
                {
                    attributeName = sValue.Substring(indexSub1, indexSub2 - indexSub1);
                }
            }
            return attributeName;
        }

        public static string WorkingRelativeTime(IDataReference dataReference, string relativeTimeConfigString,
                                                 Analysis.AFCase caseContext, object timeContext)
        {
            string relative = string.Empty;
            if (!string.IsNullOrEmpty(relativeTimeConfigString))
            {
                // ignore leading * if present
                if (relativeTimeConfigString.StartsWith("*", StringComparison.OrdinalIgnoreCase))
                {
                    relative = relativeTimeConfigString.Substring(1);
                }
                else
                {
                    relative = relativeTimeConfigString;
                }

                if (IsAttributeSubstitute(relative, 0))
                {
                    relative = SubstituteAttributeValues(dataReference, caseContext, timeContext, relative);
                }
            }
            return relative;
        }

        private const int MaxSubstitutionAttempts = 100;

        /// <summary>
        /// A non-empty name counts as substituted when it holds at least two "%" characters. For
        /// example, "%Server%" and "a%b%c" give true, while "%" and "a%b" give false. An empty name
        /// is treated as substituted only when the data reference is defined by a template.
        /// </summary>
        public static bool CheckIsServerNameSubstituted(string serverName, bool isDefinedByTemplate)
        {
            if (String.IsNullOrEmpty(serverName))
            {
                return isDefinedByTemplate;
            }

            //Verify you have the "%" chacter and it is not the only character and that it doesn't occour only once
            int serverNameSubstituteStartIndex = serverName.IndexOf(Substitute, StringComparison.Ordinal);
            return serverNameSubstituteStartIndex >= 0 && serverName.Length > serverNameSubstituteStartIndex + 1 &&
                (serverName.IndexOf(Substitute, serverNameSubstituteStartIndex + 1, StringComparison.Ordinal) >= 0);
        }

        // check for and update the PI Server ref if it has the $TAGHOST default
        // we must not apply direct substitution checks here as we need lookups
        public static PI.PIServer ResolvePIServer(IDataReference dataReference, string serverName, string serverId, out string resolvedServerName, out string resolvedServerId,
            out bool nameSubstituted, out bool configuredServerIdInvalid)
        {

            PISystem piSystem = dataReference.PISystem;

            PI.PIServer piServerByName;

            // The name lookup is skipped only when an ID is given and the name is empty. In that
            // case only the ID can find the server.
            if (String.IsNullOrEmpty(serverId) || !String.IsNullOrEmpty(serverName))
            {
                serverName = GetSubstitutedServerName(dataReference, serverName, out nameSubstituted);
                piServerByName = PI.PIServer.FindPIServer(dataReference.PISystem, serverName);
            }
            else
            {
                piServerByName = null;
                nameSubstituted = false;
            }
            var piServerById = GetPIServerById(piSystem, piServerByName, serverId);

            PI.PIServer piServer;
            if (piServerById != null)
            {
                // An ID match clears nameSubstituted, so the resolved name and ID are not taken
                // from the server when the ID matches the by-name server.
                piServer = piServerById;
                configuredServerIdInvalid = false;
                nameSubstituted = false;
            }
            else
            {
                piServer = piServerByName;
                // Set to true whenever the ID did not select the server, including when no ID was
                // configured at all.
                configuredServerIdInvalid = true;
            }

            if (piServer == null)
            {
                throw new InvalidOperationException(
                    AFBackwardCompatibility.Format(Resources.Culture,
                        Resources.ERR_PIServerNotFound, serverName));
            }

            // After substitution, or when the ID chose a different server than the name, the
            // server's own name is reported and the configured ID is kept. Otherwise the typed
            // name is normalized and the server's current unique ID is adopted.
            if (nameSubstituted || piServer != piServerByName)
            {
                resolvedServerName = piServer.Name;
                resolvedServerId = serverId;
            }
            else
            {
                resolvedServerName = GetUpdatedName(piServer, serverName);
                resolvedServerId = piServer.UniqueID;
            }

            return piServer;
        }

        /// <summary>
        /// Returns null for an empty or unparsable ID. It returns the by-name server when its ID
        /// matches, so a second lookup is avoided. Otherwise it looks the server up by the ID.
        /// </summary>
        private static PI.PIServer GetPIServerById(PISystem system, PI.PIServer piServerByName, string serverId)
        {
            if (String.IsNullOrEmpty(serverId))
            {
                return null;
            }

            Guid serverIdGuid;
            if(!PI.PIServer.TryConvertToServerID(serverId, out serverIdGuid))
            {
                return null;
            }

            if (piServerByName != null)
            {
                // An empty UniqueID means the server's details are not available yet, so it
                // connects once to read them. A configuration error gives no ID match at all. Any
                // other failure is ignored, and the comparison below uses whatever ID the server
                // has.
                if (String.IsNullOrEmpty(piServerByName.UniqueID))
                {
                    //piServerByName may not be load; force load if necessary just for the ID
                    try
                    {
                        piServerByName.Connect(false);
                    }
                    catch (OSIsoft.AF.PI.PIConfigurationException)
                    {
                        return null;
                    }
                    catch
                    {
                        /* ignore for now and let the rest of the logic deal with the situation */
                    }
                }

                if (piServerByName.ID == serverIdGuid)
                    return piServerByName;
            }

            return PI.PIServer.FindPIServer(system, serverIdGuid);
        }

        internal static AF.PI.PIServer GetPIServer(IDataReference dataReference, string piServerName)
        {
            bool nameSubstituted;
            piServerName = GetSubstitutedServerName(dataReference, piServerName, out nameSubstituted);
            return PI.PIServer.FindPIServer(dataReference.PISystem, piServerName);
        }

        /// <summary>
        /// Maps a configured server name to the name to look up. Empty text, "%Server%" in any
        /// case, or text that substitutes to "%Server%" all map to the default PI server name. Any
        /// other text is returned after parameter substitution. The flag is true when substitution
        /// changed the text, with the empty-name case following CheckIsServerNameSubstituted.
        /// </summary>
        internal static string GetSubstitutedServerName(IDataReference dataReference, string piServerName, out bool isNameSubstituted)
        {
            if (String.IsNullOrEmpty(piServerName))
            {
                //  This check is needed to make sure "UsePIPath" and "isDefinedByTemplate" doesn't fail compliance test
                isNameSubstituted = CheckIsServerNameSubstituted(piServerName, dataReference.IsDefinedByTemplate);
                return dataReference.DefaultPIServerName;
            }
            else if (String.Equals(piServerName, ServerSubstitute, StringComparison.OrdinalIgnoreCase))
            {
                isNameSubstituted = true;
                return dataReference.DefaultPIServerName;
            }
            else
            {
                string testPss = dataReference.SubstituteParameters(null, piServerName);
                isNameSubstituted = !String.Equals(testPss, piServerName, StringComparison.Ordinal);
                if (String.Equals(testPss, ServerSubstitute, StringComparison.OrdinalIgnoreCase))
                {
                    isNameSubstituted = true;
                    return dataReference.DefaultPIServerName;
                }
                else
                {
                    return testPss;
                }
            }
        }

        // get the PI Server collective
        internal static string GetDefaultPIServerName(AFDatabase db)
        {
            // Returns an empty string, never null, when the database has no default PI server.
            PI.PIServer defPiServer = CommonDRHelper.GetDefaultPIServer(db);
            if (defPiServer != null)
            {
                return defPiServer.Name;
            }
            return String.Empty;
        }

        /// <summary>
        /// Turns a typed server name into the form to save. An empty name, or a case-insensitive
        /// match on the server's name or connection host, gives the server's own name. A match on
        /// an alias gives that alias as stored. Any other text is returned unchanged.
        /// </summary>
        private static string GetUpdatedName(PI.PIServer piServer, string serverName)
        {
            if (String.IsNullOrEmpty(serverName))
            {
                return piServer.Name;
            }
            else if (string.Equals(piServer.Name, serverName, StringComparison.OrdinalIgnoreCase))
            {
                return piServer.Name;
            }
            else if (string.Equals(piServer.ConnectionInfo.Host, serverName, StringComparison.OrdinalIgnoreCase))
            {
                return piServer.Name;
            }
            else
            {
                foreach (string alias in piServer.AliasNames)
                {
                    if (string.Equals(alias, serverName, StringComparison.OrdinalIgnoreCase))
                    {
                        return alias;
                    }
                }
            }
            return serverName;
        }
    }
}
