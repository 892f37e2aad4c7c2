/*
 * Exposes a fixed list of PI Points as one AF attribute whose value is an array, with one slot per
 * point, in the order of the '|'-separated tag names. Configuration is kept as an immutable
 * PIPointListConfiguration in _config and resolved lazily into a PIPointListResolvedConfiguration,
 * which may be cached until the configuration object changes. Reads (snapshot, delta, summary)
 * query each point and fold the per-point outcomes into one array AFValue, with an overall status
 * of Good, Questionable or Bad. Writes split each array value into per-point AFValues, send them
 * to the PI Server in a single call, and map any per-point errors back onto the caller's original
 * array values. CreateConfig fills in server details, creates missing points and pushes point
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Threading;
using System.Runtime.InteropServices;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Data;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Data reference that maps an attribute to an ordered list of PI Points; element i of every
    /// value read or written belongs to point i of the resolved point array.
    /// </summary>
    [Serializable]
    [Guid("FF3CCBC4-BB5F-4E77-8FC8-67E4978CE87F")]
    [Description("PI Point Array;Read and write arrays of values to PI Points.")]
    public class PIPtLstDR : PIBaseDR
    {
        public PIPtLstDR()
        { }

        /// <summary>
        /// Placeholder for a failed slot when the attribute's element type is float or double, so
        /// numeric consumers see NaN rather than a string.
        /// </summary>
        static private readonly object BadDataResultFloat = double.NaN;
        /// <summary>
        /// Placeholder for a failed slot when the array holds a value type other than float or
        /// double.
        /// </summary>
        static private readonly object BadDataResultNonFloat = 0;
        /// <summary>
        /// Placeholder text for a failed slot when the attribute's array is not a value-type array,
        /// for example object[] or string[].
        /// </summary>
        static private readonly string BadDataResultString = OSIsoft.AF.Asset.DataReference.Properties.Resources.TEXT_BadData;

        /// <summary>
        /// Last resolved configuration, reused only while its Configuration is still the same
        /// object as _config; cleared by ClearResolvedConfiguration.
        /// </summary>
        private PIPointListResolvedConfiguration _cachedResolvedConfig;
        /// <summary>
        /// Starts as the blank configuration so getters such as TagName and AutoCreate never see
        /// null before anything is assigned.
        /// </summary>
        private PIPointListConfiguration _config = PIPointListConfiguration.Blank;

        /// <summary>
        /// Converts one point's AFValue into the object stored in its array slot. With isValueType
        /// set, the result starts as the numeric placeholder; otherwise it starts as null, which is
        /// what a null afVal yields. Enumeration values are kept even when not good: they become
        /// the state name for string[] attributes, the integer value for value-type arrays, and the
        /// raw AFEnumerationValue otherwise. Any other non-good value becomes NaN, 0 or the
        /// bad-data text.
        /// </summary>
        private object AFValueToObj(AFValue afVal, bool isValueType)
        {
            object result = null;
            // Pre-seeding the placeholder means a missing afVal still yields a usable number for
            // value-type arrays instead of a null element.
            if (isValueType)
            {
                if (Attribute.Type.GetElementType() == typeof(float) || Attribute.Type.GetElementType() == typeof(double))
                {
                    result = BadDataResultFloat;
                }
                else
                { result = BadDataResultNonFloat; }
            }
            if (afVal != null)
            {
                AFEnumerationValue taggedEnumValue = afVal.Value as AFEnumerationValue;
                // A digital state counts as usable data here even when the value is flagged not
                // good, so system states are passed through instead of being replaced.
                if (afVal.IsGood || taggedEnumValue != null)
                {
                    result = afVal.Value;
                    // The Attribute check guards the type tests below; without an attribute the
                    // raw enumeration value is returned unchanged.
                    if (null != taggedEnumValue && null != Attribute)
                    {
                        if (Attribute.Type == typeof(string[]))
                            result = taggedEnumValue.Name;
                        else if (isValueType)
                            result = taggedEnumValue.Value;
                    }
                }
                else
                {
                    // Bad, non-enumeration values: numeric arrays get NaN for float and double and
                    // 0 for other value types, while other arrays get the bad-data text.
                    if (isValueType)
                    {
                        if (Attribute.Type.GetElementType() == typeof(float) || Attribute.Type.GetElementType() == typeof(double))
                        {
                            result = BadDataResultFloat;
                        }
                        else
                        { result = BadDataResultNonFloat; }
                    }
                    else
                    { result = BadDataResultString; }
                }
            }
            return result;
        }

        #region PIBaseDR
        /// <summary>
        /// Setter stores any assigned configuration as a PIPointListConfiguration and saves it only
        /// when something changed.
        /// </summary>
        internal override PIPointConfiguration Config
        {
            get { return _config; }
            set
            {
                // A value of another configuration type, or null, is replaced by a fresh empty
                // list configuration; the second argument is true only when the reference is
                // attached to an attribute.
                var arrayConfig = value as PIPointListConfiguration ?? PIPointListConfiguration.Create(string.Empty, Attribute != null);

                bool configChanged;
                // The test is by reference against the incoming value, so assigning a new object
                // always counts as a change, even if its content is equal.
                if (!ReferenceEquals(_config, value))
                {
                    _config = arrayConfig;
                    configChanged = true;
                }
                else
                {
                    // Re-assigning the same object still saves if CompareExchangeConfiguration has
                    // already swapped it in and set ConfigurationChanged.
                    configChanged = ConfigurationChanged;
                }

                if (configChanged)
                {
                    SaveConfigChangesWithSuspendCheck();
                }
            }
        }

        /// <summary>
        /// Private property named like its type; inside this class the name refers to this
        /// property, the current _config, not to the static members of the type.
        /// </summary>
        private PIPointListConfiguration PIPointListConfiguration { get { return _config; } }

        /// <summary>
        /// Returns the resolved form of the current configuration. Both fields are read into locals
        /// once, so the cache test and the resolve step use one consistent configuration even if
        /// _config is swapped concurrently. A cache hit needs the cached result's Configuration to
        /// be exactly the current _config. Otherwise the list is resolved against the given
        /// context, or against GetContext() when context is null.
        /// </summary>
        internal PIPointListResolvedConfiguration GetPIPointListResolvedConfiguration(IDataReference context)
        {
            var resolvedConfig = _cachedResolvedConfig;
            var arrayConfig = _config;

            // Any configuration change produces a new configuration object, so this comparison is
            // what invalidates a stale cached point list.
            if (resolvedConfig != null && resolvedConfig.Configuration == arrayConfig)
            {
                return resolvedConfig;
            }

            context = context ?? GetContext();

            resolvedConfig = PIPointListResolvedConfiguration.Resolve(context, arrayConfig);

            // The result is stored for later calls only when the PI System allows caching across
            // security boundaries; otherwise every call resolves again.
            if (CommonDRHelper.CanCacheAcrossSecurityBoundaries(PISystem))
            {
                _cachedResolvedConfig = resolvedConfig;
            }

            return resolvedConfig;
        }

        /// <summary>
        /// Base-class entry point; always yields the list-specific resolved configuration.
        /// </summary>
        internal override PIPointResolvedConfiguration GetResolvedConfiguration(IDataReference context = null)
        {
            return GetPIPointListResolvedConfiguration(context);
        }

        /// <summary>
        /// Acts only on an already cached resolution; when nothing is cached there is nothing to
        /// update.
        /// </summary>
        internal override void GetPIPointValidatedAndUpdateDataType()
        {
            _cachedResolvedConfig?.UpdateDataTypeIfDirty(null);
        }

        /// <summary>
        /// Dropping the cache forces the next GetPIPointListResolvedConfiguration call to resolve
        /// the points again.
        /// </summary>
        internal override void ClearResolvedConfiguration()
        {
            _cachedResolvedConfig = null;
        }

        /// <summary>
        /// Parses a stored configuration string; whether the reference sits on an attribute or on a
        /// template is passed so the parser can treat the two differently.
        /// </summary>
        internal override PIPointConfiguration ReadConfigString(string configString)
        {
            return PIPointListConfiguration.Create(configString, Attribute != null);
        }

        /// <summary>
        /// Lock-free swap of _config used by the base class. It returns false when newConfig is not
        /// a list configuration or when another thread changed _config first. Returning true tells
        /// the caller that the new configuration is in place.
        /// </summary>
        internal override bool CompareExchangeConfiguration(PIPointConfiguration oldConfig, PIPointConfiguration newConfig)
        {
            var newValue = newConfig as PIPointListConfiguration;
            if (newValue == null)
            {
                return false;
            }

            // remember what was here
            var oldValue = oldConfig as PIPointListConfiguration;

            // publish the new value ...only if the value hasn't changed
            if (oldValue == newValue)
            {
                // Nothing to swap when old and new are equal; reporting success keeps the caller
                // from retrying, and ConfigurationChanged is left as it is.
                return true;
            }

            // Replaces _config with newValue only if it still holds oldValue; the returned object
            // is what _config held just before the attempt.
            var valueFound = Interlocked.CompareExchange(ref _config, newValue, oldValue);

            // Success is judged against what the field held, so a concurrent writer that got in
            // first makes this return false and leaves its own value in place.
            if (valueFound == oldConfig)
            {
                // we successfully swapped the value with the new one. Indicate that the configuration needs to be saved
                ConfigurationChanged = true;
                return true;
            }

            return false;
        }
        #endregion

        #region Configuration

        /// <summary>
        /// Tag names joined by '|'; setting this builds a new configuration object, so the resolved
        /// cache is refreshed on the next read.
        /// </summary>
        [Category("Configuration")]
        [Description("The tag names of the PI Point Array, each tag delimited by |")]
        public string TagName
        {
            get => PIPointListConfiguration.TagNames;
            set => Config = PIPointListConfiguration.WithTagNames(value);
        }

        /// <summary>
        /// Setting this goes through Config, so a changed value is saved like any other
        /// configuration change.
        /// </summary>
        [Category("Configuration")]
        [Description("Tag attributes used in auto tag creation")]
        public string AutoCreate
        {
            get => PIPointListConfiguration.AutoCreate;
            set => Config = PIPointListConfiguration.WithAutoCreateOptions(this, value);
        }
        
        /// <summary>
        /// Looks up every '|'-separated, trimmed tag name on the named server and returns the first
        /// point the lookup produced, checked in list order. Every name is still looked up even
        /// after a match is found. A null or empty tag list returns null without a lookup.
        /// </summary>
        internal OSIsoft.AF.PI.PIPoint ResolveTag(string strPIServer, string strTagLst)
        {
            PIPoint oPoint = null;

            PIServer oServ = PIPointHelper.GetPIServer(this, strPIServer);

            if ((strTagLst != null) && (strTagLst.Length > 0))
            {
                string[] tags = strTagLst.Split('|');
                PIPoint point = null;

                foreach (string t in tags)
                {
                    point = PIPoint.FindPIPoint(oServ, t.Trim());
                    // oPoint is only assigned while it is still null, so later lookups never
                    // replace an earlier non-null result.
                    if (oPoint == null)
                    {
                        oPoint = point;
                    }
                }
            }
            return oPoint;
        }
        #endregion

        #region DataServer specifications
        /// <summary>
        /// Reports which data methods this reference offers, based on the extended configuration.
        /// </summary>
        public override AFDataMethods SupportedDataMethods
        {
            get
            {
                var result = AFDataMethods.None;

                var extendedConfig = PIPointListConfiguration.ExtendedConfiguration;

                // A configuration whose time method is NotSupported offers no data methods at all.
                if (extendedConfig.TimeMethod != RetrievalType.NotSupported)
                {
                    // Only the Exception, Matching and Simple bits are kept, so other
                    // configuration flags do not affect the switch; any combination other than
                    // Simple alone falls through with None.
                    var configType = extendedConfig.ConfigurationType & (ConfigurationType.Exception | ConfigurationType.Matching | ConfigurationType.Simple);
                    switch (configType)
                    {
                        // Full configuration support only available when there's a single simple tag
                        case ConfigurationType.Simple:
                            // Only a plain simple configuration advertises general read and write
                            // support.
                            result |= AFDataMethods.AnyType;

                            // if the PI Server supports ReplaceValues and we have a simple scalar data reference,
                            // we support ReplaceVaules
                            try
                            {
                                // Resolving can throw, for example when the server is unreachable;
                                // the empty catch keeps the property usable and simply leaves
                                // ReplaceRange unset.
                                var resolvedConfig = GetPIPointListResolvedConfiguration(this);
                                if (PIPointHelper.IsReplaceRangeSupported(resolvedConfig.PIServer))
                                {
                                    result |= AFDataMethods.ReplaceRange;
                                }
                            }
                            catch
                            { }
                            break;
                    }
                }

                return result;
            }
        }
        #endregion DataServer specifications

        #region PI DR
        /// <summary>
        /// When the owning attribute has no element (a template attribute) and a scalar type, its
        /// type is changed to object[] before it is attached, so the value is always an array.
        /// </summary>
        public override AFAttribute Attribute
        {
            set
            {
                if (value != null &&
                    value.Element == null &&
                    value.Type.IsArray == false)
                {
                    // force array data type if Element is null
                    value.Type = typeof(object[]);
                }

                base.Attribute = value;
            }
        }

        /// <summary>
        /// Snapshot read at one time; the base resolved configuration is cast because this
        /// reference always produces a list resolution.
        /// </summary>
        internal override AFValue GetValueTime(PIPointResolvedConfiguration resolvedConfigBase, AFTime time)
        {
            PIPointListResolvedConfiguration resolvedConfig = (PIPointListResolvedConfiguration)resolvedConfigBase;
            AFValue val = InternalGetValTime(resolvedConfig, time);
            return val;
        }

        /// <summary>
        /// Reads all points at one time with a single bulk call and returns one array AFValue.
        /// Unresolved points or points that cannot be queued get a placeholder first; the bulk
        /// results then fill the remaining empty slots in order. The status is Good when every slot
        /// is good, Questionable when some slot is bad but at least one is good, and Bad when none
        /// is good. An empty point list gives an empty, Good array.
        /// </summary>
        private AFValue InternalGetValTime(PIPointListResolvedConfiguration resolvedConfig, AFTime requestTime)
        {
            // A missing point array means resolution failed as a whole, which is reported as an
            // exception naming this attribute's path rather than as a bad value.
            if (resolvedConfig.PointArray == null)
            {
                throw new System.ApplicationException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_TagArrayNotResolved, Path));
            }

            // Decides whether failed slots receive numeric placeholders (NaN or 0) or text.
            bool isAttributeTypeValueArray = resolvedConfig.CheckIsAttributeTypeValueArray();

            object[] vals = new object[resolvedConfig.PointArray.Count];

            PIPointList tagsToRead = new PIPointList();
            AFListResults<PIPoint, AFValue> rslts;

            // When requestTime is empty, the result takes the timestamp of the first good value
            // read; otherwise the requested time is kept.
            AFTime earliestTime = requestTime;
            bool IsValueGood = true;
            // Stays true until a good value arrives, so after the loop it means no slot was good,
            // which selects Bad status.
            bool IsFirstValue = true;
            bool ReqTimeIsEmpty = requestTime.IsEmpty;

            for (int i = 0; i < vals.Length; i++)
            {
                // Unresolved points are filled with a placeholder here and never sent to the
                // server, which keeps the bulk result list shorter than vals.
                if (resolvedConfig.PointArray[i] != null)
                {
                    try
                    {
                        tagsToRead.Add(resolvedConfig.PointArray[i]);
                    }
                    catch
                    {
                        // If a resolved point cannot be added to the read list, its slot gets the
                        // placeholder now, so the fill loop below skips it.
                        if (isAttributeTypeValueArray)
                        {
                            if (Attribute.Type.GetElementType() == typeof(float) || Attribute.Type.GetElementType() == typeof(double))
                            {
                                vals[i] = BadDataResultFloat;
                            }
                            else
                            { vals[i] = BadDataResultNonFloat; }
                        }
                        else
                        { vals[i] = BadDataResultString; }
                        IsValueGood = false;
                    }
                }
                else
                {
                    // Non-numeric arrays get the cannot-resolve message rather than the generic
                    // bad-data text, which tells an unresolved tag apart from a failed read.
                    if (isAttributeTypeValueArray)
                    {
                        if (Attribute.Type.GetElementType() == typeof(float) || Attribute.Type.GetElementType() == typeof(double))
                        {
                            vals[i] = BadDataResultFloat;
                        }
                        else
                        { vals[i] = BadDataResultNonFloat; }
                    }
                    else
                    { vals[i] = OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_CannotResolveTagName; }
                    IsValueGood = false;
                }
            }

            // One server call for all queued points; the results are expected in the same order as
            // tagsToRead.
            rslts = GetBaseValueTime(tagsToRead, requestTime);

            // j walks vals alongside the results. Example: points [A, null, B] leave vals[1]
            // pre-filled; A's result lands in vals[0], then j skips index 1 and B's result lands
            // in vals[2].
            int j = 0;
            foreach (AFValue pival in rslts)
            {
                try
                {
                    // Skips every slot that already holds a placeholder, so each result lands on
                    // the next slot whose point was actually queued.
                    while (vals[j] != null) { j++; }
                    vals[j] = AFValueToObj(pival, isAttributeTypeValueArray);

                    // Only good values can set the timestamp or clear IsFirstValue; any bad one
                    // downgrades the overall status.
                    if (pival.IsGood)
                    {
                        if (ReqTimeIsEmpty && IsFirstValue)
                        { earliestTime = pival.Timestamp; }
                        IsFirstValue = false;
                    }
                    else
                    {
                        IsValueGood = false;
                    }
                }
                catch
                {
                    if (isAttributeTypeValueArray)
                    {
                        if (Attribute.Type.GetElementType() == typeof(float) || Attribute.Type.GetElementType() == typeof(double))
                        {
                            vals[j] = BadDataResultFloat;
                        }
                        else
                        { vals[j] = BadDataResultNonFloat; }
                    }
                    else
                    { vals[j] = BadDataResultString; }
                    IsValueGood = false;
                }
            }

            // Good is the default, which also covers an empty point list.
            AFValueStatus afSts = AFValueStatus.Good;
            // Some slot failed and at least one succeeded gives Questionable; the else branch
            // gives Bad when no slot succeeded.
            if (vals.Length != 0 && !IsValueGood && !IsFirstValue)
            {
                afSts = AFValueStatus.Questionable;
            }
            else if (vals.Length != 0 && IsFirstValue)
            {
                afSts = AFValueStatus.Bad;
            }


            // The array is returned with the chosen timestamp and status and no unit of measure.
            AFValue val = new AFValue(vals, earliestTime, null, afSts);
            return val;
        }

        /// <summary>
        /// Delta read between two times; the work is done per point in InternalGetValDelta.
        /// </summary>
        internal override AFValue GetValueDelta(PIPointResolvedConfiguration resolvedConfigBase, AFTime startTime, AFTime endTime, bool positiveRelativeTime)
        {
            PIPointListResolvedConfiguration resolvedConfig = (PIPointListResolvedConfiguration)resolvedConfigBase;
            AFValue val = InternalGetValDelta(resolvedConfig, startTime, endTime, positiveRelativeTime);

            return val;
        }

        /// <summary>
        /// Reads each point separately through GetBaseValueDelta and builds one array stamped with
        /// endTime. A slot counts as good when the returned operation status has the Good or
        /// Questionable bit set. Other statuses, exceptions and unresolved points become
        /// placeholders. The overall status follows the same Good, Questionable, Bad rule as the
        /// snapshot read.
        /// </summary>
        private AFValue InternalGetValDelta(PIPointListResolvedConfiguration resolvedConfig, AFTime startTime, AFTime endTime, bool positiveRelativeTime)
        {
            if (resolvedConfig.PointArray == null)
            {
                throw new System.ApplicationException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_TagArrayNotResolved, Path));
            }

            // Decides whether failed slots receive numeric placeholders or text.
            bool isAttributeTypeValueArray = resolvedConfig.CheckIsAttributeTypeValueArray();

            object[] vals = new object[resolvedConfig.PointArray.Count];
            bool[] insertFlags = new bool[vals.Length];
            bool IsValueGood = true;
            bool IsFirstValue = true;

            for (int i = 0; i < vals.Length; i++)
            {
                insertFlags[i] = true;

                if (resolvedConfig.PointArray[i] != null)
                {
                    try
                    {
                        AFValueStatus opStatus;
                        // The value is stored before its status is checked; a bad status then
                        // overwrites it with a placeholder in the catch block.
                        vals[i] = GetBaseValueDelta(resolvedConfig.PointArray[i], startTime, endTime, positiveRelativeTime, out opStatus);

                        // Bit test on the status flags: any status that shares a bit with Good or
                        // Questionable is accepted as a real delta.
                        bool goodSts = (((int)opStatus & ((int)AFValueStatus.Good | (int)AFValueStatus.Questionable)) != 0);
                        insertFlags[i] = goodSts;

                        // A rejected status throws on purpose so that the single catch block below
                        // handles both server errors and bad statuses in the same way.
                        if (goodSts)
                        {
                            IsFirstValue = false;
                        }
                        else
                        {
                            //Force exception handler below
                            throw new System.Exception();
                        }
                    }
                    catch
                    {
                        // Failed slot: NaN for float or double arrays, 0 for other value types,
                        // bad-data text otherwise; the array is marked not fully good.
                        if (isAttributeTypeValueArray)
                        {
                            if (Attribute.Type.GetElementType() == typeof(float) || Attribute.Type.GetElementType() == typeof(double))
                            {
                                vals[i] = BadDataResultFloat;
                            }
                            else
                            { vals[i] = BadDataResultNonFloat; }
                        }
                        else
                        { vals[i] = BadDataResultString; }
                        insertFlags[i] = false;
                        IsValueGood = false;
                    }
                }
                else
                {
                    if (isAttributeTypeValueArray)
                    {
                        if (Attribute.Type.GetElementType() == typeof(float) || Attribute.Type.GetElementType() == typeof(double))
                        {
                            vals[i] = BadDataResultFloat;
                        }
                        else
                        { vals[i] = BadDataResultNonFloat; }
                    }
                    else
                    { vals[i] = OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_CannotResolveTagName; }
                    insertFlags[i] = false;
                    IsValueGood = false;
                }
            }

            // Same status rule as the snapshot read: Questionable when mixed, Bad when no slot
            // succeeded, Good otherwise, including an empty list.
            AFValueStatus afSts = AFValueStatus.Good;
            if (vals.Length != 0 && !IsValueGood && !IsFirstValue)
            {
                afSts = AFValueStatus.Questionable;
            }
            else if (vals.Length != 0 && IsFirstValue)
            {
                afSts = AFValueStatus.Bad;
            }

            // The delta array is stamped with the end of the requested interval.
            AFValue val = new AFValue(vals, endTime, null, afSts);
            return val;
        }

        /// <summary>
        /// Summary read over a time range; one summary per point, combined into one array.
        /// </summary>
        internal override AFValue GetValueSummary(PIPointResolvedConfiguration resolvedConfigBase,
            AFTime startTime, AFTime endTime, AFSummaryTypes sumType, AFCalculationBasis calcBasis, double minPercentGood)
        {
            PIPointListResolvedConfiguration resolvedConfig = (PIPointListResolvedConfiguration)resolvedConfigBase;
            AFValue val = InternalGetValSummary(resolvedConfig, startTime, endTime, sumType, calcBasis, minPercentGood);
            return val;
        }

        /// <summary>
        /// Computes the requested summary for each point separately and returns them as one array
        /// stamped with piEndTime. Unlike the delta read, a summary that comes back not good keeps
        /// its returned value in the slot and only downgrades the overall status. Exceptions and
        /// unresolved points become placeholders.
        /// </summary>
        private AFValue InternalGetValSummary(PIPointListResolvedConfiguration resolvedConfig, AFTime piStartTime, AFTime piEndTime, AFSummaryTypes sumType, AFCalculationBasis calcBasis, double minPercentGood)
        {
            if (resolvedConfig.PointArray == null)
            {
                throw new System.ApplicationException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_TagArrayNotResolved, Path));
            }

            bool isAttributeTypeValueArray = resolvedConfig.CheckIsAttributeTypeValueArray();

            object[] vals = new object[resolvedConfig.PointArray.Count];
            bool[] insertFlags = new bool[vals.Length];

            AFValue newVal;
            bool IsValueGood = true;
            bool IsFirstValue = true;

            for (int i = 0; i < vals.Length; i++)
            {
                insertFlags[i] = true;
                if (resolvedConfig.PointArray[i] != null)
                {
                    try
                    {
                        // Each point is asked for the same summary type, calculation basis and
                        // minimum percent good.
                        newVal = GetBaseValueSummary(resolvedConfig.PointArray[i], piStartTime, piEndTime, sumType, calcBasis, minPercentGood);
                        vals[i] = newVal.Value;

                        // A not-good summary leaves its value in place; it only clears
                        // IsValueGood.
                        if (newVal.IsGood)
                        {
                            IsFirstValue = false;
                        }
                        else
                        {
                            IsValueGood = false;
                        }
                    }
                    catch
                    {
                        // An exception from the summary call replaces the slot with NaN, 0 or
                        // bad-data text, depending on the element type.
                        if (isAttributeTypeValueArray)
                        {
                            if (Attribute.Type.GetElementType() == typeof(float) || Attribute.Type.GetElementType() == typeof(double))
                            {
                                vals[i] = BadDataResultFloat;
                            }
                            else
                            { vals[i] = BadDataResultNonFloat; }
                        }
                        else
                        { vals[i] = BadDataResultString; }
                        insertFlags[i] = false;
                        IsValueGood = false;
                    }
                }
                else
                {
                    if (isAttributeTypeValueArray)
                    {
                        if (Attribute.Type.GetElementType() == typeof(float) || Attribute.Type.GetElementType() == typeof(double))
                        {
                            vals[i] = BadDataResultFloat;
                        }
                        else
                        { vals[i] = BadDataResultNonFloat; }
                    }
                    else
                    { vals[i] = OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_CannotResolveTagName; }
                    insertFlags[i] = false;
                    IsValueGood = false;
                }
            }

            // Overall status: Questionable when some slot failed and at least one was good, Bad
            // when none was good, Good otherwise.
            AFValueStatus afSts = AFValueStatus.Good;
            if (vals.Length != 0 && !IsValueGood && !IsFirstValue)
            {
                afSts = AFValueStatus.Questionable;
            }
            else if (vals.Length != 0 && IsFirstValue)
            {
                afSts = AFValueStatus.Bad;
            }

            // The summary array is stamped with the end of the summary range.
            AFValue val = new AFValue(vals, piEndTime, null, afSts);
            return val;
        }

        /// <summary>
        /// Writes one array value at its own timestamp, replacing existing values on each point.
        /// </summary>
        internal override void SetValueTime(PIPointResolvedConfiguration resolvedConfigBase, AFValue newValue)
        {
            PIPointListResolvedConfiguration resolvedConfig = (PIPointListResolvedConfiguration)resolvedConfigBase;
            InternalSetValTime(resolvedConfig, newValue);
        }

        /// <summary>
        /// Splits an array value into per-point writes, one UpdateValue call per resolved point.
        /// The value must be a non-null, single-dimension array whose length equals the number of
        /// points. Slots whose point did not resolve are skipped, so their elements are not written
        /// anywhere.
        /// </summary>
        private void InternalSetValTime(PIPointListResolvedConfiguration resolvedConfig, AFValue newValue)
        {
            if (resolvedConfig.PointArray == null)
            {
                throw new System.ApplicationException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
                    OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_TagArrayNotResolved, Path));
            }

            // GetType on a null Value throws a NullReferenceException, so Value must be non-null
            // before this check can run.
            if (!newValue.Value.GetType().IsArray)
            {
                throw new System.ApplicationException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
                    OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_ArrayRequiredForSetValue, Path));
            }

            Array rstArr = newValue.Value as Array;

            // Length and rank are both required, so element i always lines up with point i.
            if ((rstArr.Length != resolvedConfig.PointArray.Count) || rstArr.Rank > 1)
            {
                throw new System.ApplicationException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
                    OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_ArraySizeMismatchForSetValue, Path));
            }

            // Every element is written with the array's own timestamp and status.
            AFTime timeStmp = newValue.Timestamp;
            AFValueStatus valSts = newValue.Status;

            for (int i = 0; i < resolvedConfig.PointArray.Count; i++)
            {
                if (resolvedConfig.PointArray[i] != null)
                {
                    object indResult = rstArr.GetValue(i);
                    AFValue indAFVal = new AFValue(indResult, timeStmp, null, valSts);

                    // Replace overwrites any existing event at the same timestamp on that point.
                    resolvedConfig.PointArray[i].UpdateValue(indAFVal, AFUpdateOption.Replace);
                }
            }
        }
        #endregion PI DR

        #region New AF1.1
        /// <summary>
        /// Attribute-bound references get the instance editor; template-level references, which
        /// have no attribute, get the template editor.
        /// </summary>
        public override Type EditorType
        {
            get
            {
                if (Attribute != null)
                {
                    return typeof(PIPtLstDRConfig);
                }
                return typeof(PIPtLstDRConfigTemplate);
            }
        }

        /// <summary>
        /// Brings an instance's configuration up to date and creates what it names. Server name and
        /// ID are filled in from the first point, and parameter substitutions are written back into
        /// the configuration. When AutoCreate is set and points are missing, they are created and
        /// their IDs recorded. Point attributes from the template's AutoCreate are then pushed to
        /// the points. AutoCreate is cleared at the end, so each step runs only once.
        /// </summary>
        public override void CreateConfig()
        {
            // If not a template, there is nothing to do here
            if (Attribute == null)
            {
                return;
            }

            // One context is used for both resolutions in this method, so they evaluate
            // substitutions in the same way.
            var context = GetContext();
            var resolvedConfig = GetPIPointListResolvedConfiguration(context);
            var arrayConfig = resolvedConfig.PIPointListConfiguration;

            // If we have a point list, set the default server name in the config
            if (resolvedConfig.PointArray.Count > 0 && resolvedConfig.IsArrayFullyResolved)
            {
                // The first point's server is taken to stand for the whole list.
                PIServer points_primary_server = null;
                points_primary_server = resolvedConfig.PointArray[0].Server;
                try
                {
                    // Any failure while reading server details is swallowed by the empty catch
                    // below, which leaves the configuration unchanged.
                    var newServerName = arrayConfig.ServerName;

                    // An empty server name, or one produced by substitution (in the case chosen by
                    // TryGetIsDefinedByTemplate), is replaced by the point's actual server name.
                    if (String.IsNullOrEmpty(newServerName) ||
                        arrayConfig.IsServerNameSubstituted(TryGetIsDefinedByTemplate))
                    {
                        newServerName = points_primary_server.Name;
                    }
                    var newServerId = arrayConfig.ServerId;

                    // The server ID is filled in only when IDs are being saved and the stored ID
                    // is empty.
                    if (arrayConfig.SaveIds && string.IsNullOrEmpty(newServerId) && !string.Equals(newServerId, points_primary_server.UniqueID))
                    {
                        newServerId = points_primary_server.UniqueID;
                    }

                    arrayConfig = (PIPointListConfiguration)arrayConfig.WithServerNameAndId(newServerName, newServerId);
                }
                catch
                { }//doesn't matter
            }

            // Check configString
            var remodeledConfigString = arrayConfig.GetConfigString(this, false);
            // Substituting parameters with no context reveals whether the regenerated string still
            // contains substitution tokens.
            var parmSubsConfigString = SubstituteParameters(null, remodeledConfigString);

            var configStringCorrupted = false;
            // When substitution changed the string, the configuration is rebuilt from the
            // substituted text and marked for saving.
            if (remodeledConfigString != parmSubsConfigString)
            {
                arrayConfig = PIPointListConfiguration.Create(parmSubsConfigString, Attribute != null);
                configStringCorrupted = true;
            }

            // Assigning Config saves only on a real change or pending flag, so unchanged
            // configurations are not saved again.
            if (ConfigurationChanged || configStringCorrupted)
            {
                Config = arrayConfig;
            }

            // Handle Create Tags options
            if (resolvedConfig.PointArray.Count <= 0 || resolvedConfig.IsArrayFullyResolved == false) // may have updated, so re-get
            {
                // Point creation runs only when some points are missing or the list is empty, and
                // only when a server, tag names and AutoCreate options are all available.
                var pointServer = resolvedConfig.PIServer;

                if (pointServer != null && !String.IsNullOrEmpty(arrayConfig.TagNames) && !string.IsNullOrEmpty(arrayConfig.AutoCreate))
                {
                    // Create Tags specified
                    ParseAutoCreate((IDataReference)this, arrayConfig.AutoCreate, pointServer.Name, out var createTag, out var createOtherParams);
                    // Missing points default to the point class held in PIBase when AutoCreate
                    // does not name one.
                    if (!createOtherParams.ContainsKey("ptclassname"))
                    {
                        createOtherParams["ptclassname"] = PIBase;
                    }

                    var pns = arrayConfig.TagNames.Split('|');
                    // Each tag name must correspond to one point slot; otherwise the index i below
                    // would pair names with the wrong points, so creation stops with an exception.
                    if ((resolvedConfig.PointArray == null) || (resolvedConfig.PointArray.Count != pns.GetLength(0)))
                    {
                        throw new ApplicationException(OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_PIPoint_Tag_List_Count_Incorrect);
                    }

                    // sidNames collects plain trimmed names; sbPointNames collects the same names,
                    // with "?id" appended for newly created points when IDs are saved.
                    StringBuilder sidNames = null;
                    StringBuilder sbPointNames = null;
                    // Create any PIPoints that do not exist yet
                    for (var i = 0; i < resolvedConfig.PointArray.Count; i++)
                    {
                        var tName = pns[i].Trim();
                        PIPoint newPoint = null;
                        // Only empty slots get a new point; points that already exist are left
                        // untouched, although their names are still rebuilt into the lists.
                        if (resolvedConfig.PointArray[i] == null)
                        {
                            newPoint = pointServer.CreatePIPoint(tName, createOtherParams);
                        }

                        if (sbPointNames == null)
                        {
                            sidNames = new StringBuilder();
                            sbPointNames = new StringBuilder();
                        }
                        else
                        {
                            sidNames.Append("|");
                            sbPointNames.Append("|");
                        }

                        sidNames.Append(tName);
                        // Example: TagNames "a|b" with b missing and SaveIDs on; if b is created
                        // with ID 42, sidNames becomes "a|b" and sbPointNames becomes "a|b?42".
                        if (SaveIDs && newPoint != null)
                        {
                            sbPointNames.Append(tName).Append("?").Append(newPoint.ID.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            sbPointNames.Append(tName);
                        }
                    }

                    // sbPointNames is null only when the point list is empty, in which case the
                    // tag names are left as they were.
                    if (sbPointNames != null)
                    {
                        arrayConfig = arrayConfig.WithTagNamesAndConfig(sidNames.ToString(), sbPointNames.ToString());
                    }

                    // Clearing AutoCreate after creation keeps the same points from being created
                    // again on the next call.
                    var resetCreateTagAttribute = string.Empty;
                    Config = arrayConfig.WithAutoCreateOptions(this, resetCreateTagAttribute);
                }
            }

            // Handle Create Point Attributes options if template and Create Point Attributes options specified
            // Note that this is not intended to copy the individual extended properties, but add the "AutoCreate" option to the tag
            resolvedConfig = GetPIPointListResolvedConfiguration(context); // may have updated, so re-get
            // Point attributes are pushed only when every slot resolved, after re-reading the
            // resolution that creation may have changed.
            if (resolvedConfig.PointArray.Count > 0 && resolvedConfig.IsArrayFullyResolved)
            {
                // Note that this is not intended to copy the individual extended properties, but add the "AutoCreate" option to the tag
                if (Attribute.Template != null)
                {
                    // Attribute options come from the template's data reference; if that is not a
                    // list reference or its AutoCreate is empty, nothing is pushed.
                    var templateDR = Attribute.Template.DataReference as PIPtLstDR;
                    if (resolvedConfig.PointArray != null && templateDR != null && !String.IsNullOrEmpty(templateDR.AutoCreate))
                    {
                        string createPointAttributeConfig;
                        // The instance's own AutoCreate takes precedence over the template's;
                        // either one is parameter-substituted first.
                        if (string.IsNullOrEmpty(arrayConfig.AutoCreate))
                        {
                            createPointAttributeConfig = SubstituteParameters(null, templateDR.AutoCreate);
                        }
                        else
                        {
                            createPointAttributeConfig = SubstituteParameters(null, arrayConfig.AutoCreate);
                        }
                        // The created-tag output is not used here; only the other parameters are
                        // written to the points.
                        ParseAutoCreate((IDataReference)this, createPointAttributeConfig, resolvedConfig.PIServer.Name, out var createTag, out var createOtherParams);

                        PIPoint point;
                        for (var i = 0; i < resolvedConfig.PointArray.Count; i++)
                        {
                            // save the point's attributes
                            // force "Update" if found otherwise "Create"
                            try
                            {
                                // Each point is saved on its own, and a failure on one point is
                                // ignored so the rest are still updated.
                                point = resolvedConfig.PointArray[i];
                                if (point != null)
                                {
                                    point.SaveAttributes(createOtherParams);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            // remove AutoCreate option
            var resetCreateAttribute = string.Empty;
            // Always ends with AutoCreate cleared and saved, whichever branches ran.
            Config = arrayConfig.WithAutoCreateOptions(this, resetCreateAttribute);
        }

        /// <summary>
        /// Server of the current resolution, so time queries follow the configured server.
        /// </summary>
        public override object ServerTimeSource => GetResolvedConfiguration().PIServer;

        /// <summary>
        /// Uses the server's clock when a server is resolved, otherwise the local current time.
        /// </summary>
        public override AFTime ServerTime
        {
            get
            {
                var configServ = GetResolvedConfiguration().PIServer;
                // Resolving may throw here; only a null server falls back to the local values.
                if (configServ != null)
                {
                    return configServ.ServerTime;
                }

                return AFTime.Now;
            }
        }

        /// <summary>
        /// Same fallback rule as ServerTime, using the current AF time zone when no server is
        /// resolved.
        /// </summary>
        public override AFTimeZone ServerTimeZone
        {
            get
            {
                var configServ = GetResolvedConfiguration().PIServer;
                if (configServ != null)
                {
                    return configServ.ServerTimeZone;
                }
                return AFTimeZone.CurrentAFTimeZone;
            }
        }

        /// <summary>
        /// Reads the array at the given time and then forces the timestamp to that time, because
        /// the snapshot path may stamp the value with a point's own timestamp.
        /// </summary>
        public override AFValue InterpolatedValue(AFTime time, AFAttributeList inputAttributes, AFValues inputValues)
        {
            var val = GetValue(null, time, inputAttributes, null);
            val.Timestamp = time;
            return val;
        }
        #endregion New AF1.1

        #region Write

        /// <summary>
        /// Resolves with no context and writes without a buffer option.
        /// </summary>
        public override void UpdateValue(AFValue value, AFUpdateOption updateOption)
        {
            UpdateValueInternal(GetPIPointListResolvedConfiguration(null), value, updateOption, null);
        }

        /// <summary>
        /// Same as the two-argument overload, but forwards the buffer option to the server call.
        /// </summary>
        public override void UpdateValue(AFValue value, AFUpdateOption updateOption, AFBufferOption bufferOption)
        {
            UpdateValueInternal(GetPIPointListResolvedConfiguration(null), value, updateOption, bufferOption);
        }

        /// <summary>
        /// Writes one array value as one bulk server update. It checks the resolution, the point
        /// array, the value and the array's shape, then passes the timestamp through
        /// CheckRelativeConfig. Each element is paired with the PIPoint at the same index. A null
        /// or error-free result means success; any per-point failure is raised as one
        /// ApplicationException.
        /// </summary>
        private void UpdateValueInternal(PIPointListResolvedConfiguration resolvedConfig, AFValue value, AFUpdateOption updateOption, AFBufferOption? bufferOption)
        {
            if (resolvedConfig == null)
            {
                throw new ArgumentNullException("resolvedConfig");
            }

            if (resolvedConfig.PointArray == null)
            {
                throw new System.ApplicationException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
            OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_TagArrayNotResolved, Path));
            }

            // value is checked before Value.GetType, which would otherwise throw on null.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (!value.Value.GetType().IsArray)
            {
                throw new System.ApplicationException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
                    OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_ArrayRequiredForUpdateValue, Path));
            }

            Array rstArr = value.Value as Array;

            // A length or rank mismatch is rejected before anything is sent, so no partial write
            // occurs.
            if ((rstArr.Length != resolvedConfig.PointArray.Count) || rstArr.Rank > 1)
            {
                throw new System.ApplicationException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
                OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_ArraySizeMismatchForUpdateValue, Path));
            }

            AFTime timeStmp;
            bool isFilterable;
            AFTimeSpan offset;
            // CheckRelativeConfig returns the time actually written; the filter flag and offset
            // outputs are not used for writes.
            timeStmp = (AFTime)CheckRelativeConfig(resolvedConfig.Configuration, out isFilterable, out offset, value.Timestamp);

            AFValues multiValue = new AFValues();

            // Every element shares the adjusted timestamp and the caller's status, and is bound to
            // its point through indAFVal.PIPoint.
            for (int i = 0; i < resolvedConfig.PointArray.Count; i++)
            {
                object indResult = rstArr.GetValue(i);
                AFValue indAFVal = new AFValue(indResult, timeStmp, null, value.Status);
                indAFVal.PIPoint = resolvedConfig.PointArray[i];

                multiValue.Add(indAFVal);
            }

            // A null bufferOption selects the server overload without buffering.
            AFErrors<AFValue> rslts = bufferOption == null ?
                resolvedConfig.PIServer.UpdateValues(multiValue, updateOption) :
                resolvedConfig.PIServer.UpdateValues(multiValue, updateOption, bufferOption.Value);

            // A null result is treated as success, the same as a result without errors.
            if (rslts == null)
                return;    //success

            if (!rslts.HasErrors)
            {
                return;
            }

            // Per-point failures are collected into a single exception rather than returned.
            ThrowAppExFromErrors(rslts.Errors);
        }

        /// <summary>
        /// Builds one ApplicationException whose Data maps each failed point's name to that point's
        /// exception, then throws it; it never returns normally.
        /// </summary>
        private static void ThrowAppExFromErrors(IDictionary<AFValue, Exception> errors)
        {
            var iniExc = new System.ApplicationException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
        OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_UpdateValueFailed));
            foreach (var errorKVP in errors)
            {
                iniExc.Data.Add(errorKVP.Key.PIPoint.Name, errorKVP.Value);
            }

            throw iniExc;
        }

        /// <summary>
        /// Resolves with no context and writes without a buffer option, returning errors instead of
        /// throwing for per-value problems.
        /// </summary>
        public override AFErrors<AFValue> UpdateValues(AFValues values, AFUpdateOption updateOption)
        {
            return UpdateValuesInternal(GetPIPointListResolvedConfiguration(null), values, updateOption, null);
        }

        public override AFErrors<AFValue> UpdateValues(AFValues values, AFUpdateOption updateOption, AFBufferOption bufferOption)
        {
            return UpdateValuesInternal(GetPIPointListResolvedConfiguration(null), values, updateOption, bufferOption);
        }

        /// <summary>
        /// Flattens many array values into one bulk update. Empty input returns null. Values with
        /// the wrong shape are recorded as errors and skipped, while the rest are split into
        /// per-point values. Server errors are mapped back onto the caller's array values. Example:
        /// two arrays of length 3 produce six point values in one call.
        /// </summary>
        private AFErrors<AFValue> UpdateValuesInternal(PIPointListResolvedConfiguration resolvedConfig, AFValues values, AFUpdateOption updateOption, AFBufferOption? bufferOption)
        {
            // Null arguments throw; an empty values list returns false, and so null with no server
            // call.
            if (!ValidateUpdateValuesOrReplaceValuesInput(resolvedConfig, values))
            { return null; }

            // form values to remap the results from the server -
            // since the PI Server has no concept of PI Point Arrays, within an Array Data Reference, we create an AFValues of
            // the components and we need to then remap any resulting errors back into AFErrors<AFValue> that the data reference returns
            var remapping = new Dictionary<AFValue, Tuple<AFValue, string>>();
            // One flat list holds the elements of all arrays, each tagged with its point, because
            // the server update takes per-point values.
            AFValues multiValue = new AFValues();

            AFErrors<AFValue> resultErrors = null;
            foreach (AFValue v in values)
            {
                System.Array rstArr;

                // Invalid arrays are recorded in resultErrors and skipped; the valid ones are
                // still written.
                if (!ValidateArrayAFValue(resolvedConfig, v, ref resultErrors, out rstArr))
                { continue; }

                AFTime timeStmp;
                bool isFilterable;
                AFTimeSpan offset;
                // Each array keeps its own timestamp, adjusted by the configuration the same way
                // as in UpdateValue.
                timeStmp = (AFTime)CheckRelativeConfig(resolvedConfig.Configuration, out isFilterable, out offset, v.Timestamp);

                for (int i = 0; i < rstArr.Length; i++)
                {
                    object indResult = rstArr.GetValue(i);
                    AFValue indAFVal = new AFValue(indResult, timeStmp, null, v.Status);
                    indAFVal.PIPoint = resolvedConfig.PointArray[i];

                    multiValue.Add(indAFVal);
                    // The lookup key is the element value object, linking it back to its source
                    // array value and point name for error mapping.
                    remapping[indAFVal] = new Tuple<AFValue, string>(v, indAFVal.PIPoint.Name);
                }
            }

            // One server call for all elements; bufferOption selects the overload.
            var result = bufferOption == null
                ? resolvedConfig.PIServer.UpdateValues(multiValue, updateOption)
                : resolvedConfig.PIServer.UpdateValues(multiValue, updateOption, bufferOption.Value);

            // create a new AFErrors<AFValue> result where the Array AFValues map to their constituent AFValues
            if (result == null || !result.HasErrors)
                return resultErrors;

            // Without server errors, resultErrors holds only validation failures, or null if there
            // were none.
            AddRemappedResultErrors(ref resultErrors, result, remapping, false);

            return resultErrors;
        }

        /// <summary>
        /// Replaces values over a time range, one series per point. Element i of every array value
        /// goes to series i, so the server receives one AFValues per point. Example: values [1,2]
        /// and [3,4] for points P0 and P1 give P0 the series 1,3 and P1 the series 2,4. The range
        /// is adjusted by the configuration like the timestamps, and server errors are remapped to
        /// the original arrays.
        /// </summary>
        private AFErrors<AFValue> ReplaceValuesInternal(PIPointListResolvedConfiguration resolvedConfig, AFValues values, AFTimeRange replaceTimeRange, AFBufferOption? bufferOption)
        {
            if (!ValidateUpdateValuesOrReplaceValuesInput(resolvedConfig, values))
            { return null; }

            // form values to remap the results from the server -
            // since the PI Server has no concept of PI Point Arrays, within an Array Data Reference, we create an AFValues of
            // the components and we need to then remap any resulting errors back into AFErrors<AFValue> that the data reference returns
            var remapping = new Dictionary<AFValue, Tuple<AFValue, string>>();

            // One series per point, each tagged with its PIPoint, so the server knows which point
            // each series replaces.
            AFValues[] multiValue = new AFValues[resolvedConfig.PointArray.Count];

            for (int i = 0; i < resolvedConfig.PointArray.Count; i++)
            {
                multiValue[i] = new AFValues();
                multiValue[i].PIPoint = resolvedConfig.PointArray[i];
            }

            AFErrors<AFValue> resultErrors = null;
            foreach (AFValue v in values)
            {
                System.Array rstArr;

                // Invalid arrays become errors and add nothing to any series.
                if (!ValidateArrayAFValue(resolvedConfig, v, ref resultErrors, out rstArr))
                { continue; }

                AFTime timeStmp;
                bool isFilterable;
                AFTimeSpan offset;
                // The timestamp is adjusted by the configuration, just as in UpdateValuesInternal.
                timeStmp = (AFTime)CheckRelativeConfig(resolvedConfig.Configuration, out isFilterable, out offset, v.Timestamp);

                for (int i = 0; i < rstArr.Length; i++)
                {
                    object indResult = rstArr.GetValue(i);
                    AFValue indAFVal = new AFValue(indResult, timeStmp, null, v.Status);
                    indAFVal.PIPoint = resolvedConfig.PointArray[i];

                    // Element i is appended to series i, so each series keeps the caller's value
                    // order.
                    multiValue[i].Add(indAFVal);
                    remapping[indAFVal] = new Tuple<AFValue, string>(v, multiValue[i].PIPoint.Name);
                }
            }


            bool rangeIsFilterable;
            AFTimeSpan rangeOffset;
            // The replace range is adjusted by the same configuration as the timestamps, which
            // keeps the values inside the range that is sent.
            var timeRange = (AFTimeRange)CheckRelativeConfig(resolvedConfig.Configuration, out rangeIsFilterable, out rangeOffset, replaceTimeRange);

            // bufferOption decides which server ReplaceValues overload is called.
            var result = bufferOption == null
                ? resolvedConfig.PIServer.ReplaceValues(timeRange, multiValue)
                : resolvedConfig.PIServer.ReplaceValues(timeRange, multiValue, bufferOption.Value);

            // create a new AFErrors<AFValue> result where the Array AFValues map to their constituent AFValues
            if (result == null || !result.HasErrors)
                return resultErrors;

            // true selects the replace-values failure message for the grouped exceptions.
            AddRemappedResultErrors(ref resultErrors, result, remapping, true);

            return resultErrors;
        }

        /// <summary>
        /// Checks that one value holds a rank-1 array with exactly one element per point. On
        /// failure it adds an ArgumentException for that value to errors, creating the collection
        /// if needed, and returns false. valArr stays null only when Value is not an array.
        /// </summary>
        private bool ValidateArrayAFValue(PIPointListResolvedConfiguration resolvedConfig, AFValue v, ref AFErrors<AFValue> errors, out System.Array valArr)
        {
            valArr = null;
            // A null Value makes GetType throw instead of being recorded as an error.
            if (!v.Value.GetType().IsArray)
            {
                if (errors == null)
                {
                    errors = new AFErrors<AFValue>();
                }
                errors.AddError(v, new ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
                    OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_Rank1ArrayRequiredForUpdateValuesOrReplaceValues, Path)));
                return false;
            }

            valArr = v.Value as System.Array;

            // Multi-dimensional arrays are rejected because elements are read by a single index.
            if (valArr.Rank != 1)
            {
                if (errors == null)
                {
                    errors = new AFErrors<AFValue>();
                }
                errors.AddError(v, new ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
                    OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_Rank1ArrayRequiredForUpdateValuesOrReplaceValues, Path)));
                return false;
            }

            // Example: three points with a two-element array fail here with the size-mismatch
            // message.
            if (valArr.Length != resolvedConfig.PointArray.Count)
            {
                if (errors == null)
                {
                    errors = new AFErrors<AFValue>();
                }
                errors.AddError(v, new ArgumentException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
                    OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_ArraySizeMismatchForUpdateValuesOrReplaceValues, Path)));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared precondition check for bulk writes and replaces: null arguments and an unresolved
        /// point array throw, and an empty values list returns false so that the caller returns
        /// null.
        /// </summary>
        private bool ValidateUpdateValuesOrReplaceValuesInput(PIPointListResolvedConfiguration resolvedConfig, AFValues values)
        {
            if (resolvedConfig == null)
            {
                throw new ArgumentNullException("resolvedConfig");
            }
            if (resolvedConfig.PointArray == null)
            {
                throw new System.ApplicationException(String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
                    OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_TagArrayNotResolved, Path));
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            return values.Count > 0;
        }

        /// <summary>
        /// Merges server errors from the flattened call into errors. Server-level errors are copied
        /// as they are. Element errors found in lookup are grouped into one ApplicationException
        /// per original array value, with the point name as the Data key. Errors for values not in
        /// lookup are copied unchanged. errors is created only when something must be added.
        /// </summary>
        private static void AddRemappedResultErrors(ref AFErrors<AFValue> errors, AFErrors<AFValue> result, IDictionary<AFValue, Tuple<AFValue, string>> lookup, bool replaceValues)
        {
            // Errors about the server as a whole are kept per server, since they cannot be tied to
            // one array value.
            foreach (var pi_server_error in result.PIServerErrors)
            {
                if (errors == null)
                {
                    errors = new AFErrors<AFValue>();
                }
                errors.AddPIServerError(pi_server_error.Key, pi_server_error.Value);
            }

            foreach (var error in result.Errors)
            {
                Tuple<AFValue, string> mapping;
                // A value missing from the lookup keeps its own error unchanged.
                if (!lookup.TryGetValue(error.Key, out mapping))
                {
                    if (errors == null)
                    {
                        errors = new AFErrors<AFValue>();
                    }

                    errors.AddError(error.Key, error.Value);
                    continue;
                }

                var originalValue = mapping.Item1;
                var tagName = mapping.Item2;

                // group the errors mapping to the original AFValue
                Exception original_exception;

                // lazily create AFErrors and associated AFDictionary for errors
                if (errors == null || !errors.Errors.TryGetValue(originalValue, out original_exception))
                {
                    // The first failing element of an array value creates its summary exception;
                    // later elements of the same array reuse it.
                    var exMsg = String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
                                replaceValues ? OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_ReplaceValuesFailed : OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_UpdateValuesFailed);

                    original_exception = new ApplicationException(exMsg);
                    if (errors == null)
                    {
                        errors = new AFErrors<AFValue>();
                    }
                    errors.AddError(originalValue, original_exception);
                }

                // Example: if array V's elements for P0 and P2 fail, V gets one exception whose
                // Data holds the P0 and P2 errors keyed by name.
                original_exception.Data.Add(tagName, error.Value);
            }
        }

        /// <summary>
        /// Values outside the range are reported and nothing is written; otherwise the replace goes
        /// ahead with the buffer option.
        /// </summary>
        public override AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, AFValues values, AFBufferOption bufferOption)
        {
            // A non-null result means at least one timestamp lies outside the range.
            var result = CheckReplaceValuesTimeRange(timeRange, values);
            if (result != null)
                return result;

            return ReplaceValuesInternal(GetPIPointListResolvedConfiguration(null), values, timeRange, bufferOption);
        }

        /// <summary>
        /// Same range check as the buffered overload, then a replace with no buffer option.
        /// </summary>
        public override AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, AFValues values)
        {
            var result = CheckReplaceValuesTimeRange(timeRange, values);
            if (result != null)
                return result;

            return ReplaceValuesInternal(GetPIPointListResolvedConfiguration(null), values, timeRange, null);
        }

        /// <summary>
        /// Returns an error for each value whose timestamp lies outside the range, or null when all
        /// are inside. The range is put in order first, so a reversed range works too. Both ends
        /// count as inside.
        /// </summary>
        private static AFErrors<AFValue> CheckReplaceValuesTimeRange(AFTimeRange timeRange, AFValues values)
        {
            AFErrors<AFValue> result = null;

            // calculate range for comparison
            var start = timeRange.StartTime < timeRange.EndTime ? timeRange.StartTime : timeRange.EndTime;
            var end = timeRange.StartTime < timeRange.EndTime ? timeRange.EndTime : timeRange.StartTime;
            // Example: a range from 10:00 back to 09:00 is treated as 09:00 to 10:00, and a value
            // at exactly 10:00 is accepted.
            foreach (var value in values)
            {
                if (value.Timestamp >= start && value.Timestamp <= end)
                {
                    continue;
                }

                var exMsg = String.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture,
                    OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_TimestampOutOfRangeForReplaceValues, value.Timestamp, start, end);

                if (result == null)
                {
                    result = new AFErrors<AFValue>();
                }

                // Every out-of-range value gets its own error naming its timestamp and the range
                // bounds.
                result.AddError(value, new ArgumentException(exMsg));
            }

            return result;
        }
        #endregion
    }
}
