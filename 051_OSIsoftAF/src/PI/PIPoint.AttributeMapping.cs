/*
 * Finds PI points whose attributes and latest values match a set of queries, and converts point
 * attribute data between a name-keyed form and a compact array form. The async search asks the
 * stream directory for batches of stream ids. Each batch is turned into points, filtered by value
 * queries grouped by the server call they need, and the survivors then have their attributes
 * loaded. MasterDictionary sends each attribute either onto the point itself, when it is one of
 * the stream attributes, or into a PIPointAttributeValues array. That array's name-to-index map is
 * cached by its tab-joined name list and shared by every point that uses the same list. Nested
 * helpers also check annotation handles against a point and attach the owning point to values
 * built from PI events.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

using Resources = OSIsoft.AF.Properties.Resources;
using StreamCurrentValue = OSIsoft.PI.Net.CurrentValueWithQuality;
using StreamEvent = OSIsoft.PI.Net.Event;
using StreamQuery = OSIsoft.PI.Net.StreamQuery;
using StreamAttributeIdentifier = OSIsoft.PI.Net.StreamAttributeIdentifier;
using PIRelationalOperator = OSIsoft.PI.Net.PIRelationalOperator;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Object that represents a PI Point.
    /// </summary>
    /// <remarks>
    /// <para>The PIPoint class represents a PI point or tag. A <A href="EN/html/T_OSIsoft_AF_PI_PIPoint.htm">PIPoint</A> 
    /// object, also can be used to represent an
    /// attribute configured to be associated with a PI point or tag. With a <A href="EN/html/T_OSIsoft_AF_PI_PIPoint.htm">PIPoint</A>
    /// object, you can:
    /// </para>
    /// <list type="bullet">
    /// <item>
    /// <description> 
    /// Retrieve the latest archived, recorded, snapshot, current, or interpolated values for the PI point represented 
    /// by the <A href="EN/html/T_OSIsoft_AF_PI_PIPoint.htm">PIPoint</A> object.
    /// </description>
    /// </item>
    /// <item>
    /// <description> 
    /// Retrieve and modify the attribute values that define the PI point
    /// </description></item>
    /// </list>
    /// <note type="tip"><para>You cannot explicitly instantiate a PIPoint object.</para></note>
    /// <note><para>In order to read or write PI data from the data archive the current respective 
    /// operation must be listed in the <A href="EN/html/T_OSIsoft_AF_PI_PISecurity.htm">PISecurity</A> of the connecting account" to PI Tags listed on the access list of the connecting account.</para></note>
    /// </remarks>
    [DebuggerDisplay("PIPoint '{ToString()}' {ID}")]
    public sealed partial class PIPoint: IAFNamedObject, IComparable, IComparable<PIPoint>, IEquatable<PIPoint>
    {
        #region GetMatchesFromIds

        /// <summary>
        /// Resolves each id to a point on piServer, keeps only the points that pass the value
        /// queries, and then loads the requested attributes for all survivors with a single list
        /// call rather than one call per point.
        /// </summary>
        private static PIPointList GetMatchesFromIds(PIServer piServer, List<PIPointQuery> queryValue, IEnumerable<int> tagIds, IEnumerable<string> attributeNames = null)
        {
            PIPointList piPointList = new PIPointList();
            foreach (int id in tagIds) { piPointList.Add(PIPoint.FindPIPoint(piServer, id, false)); }

            // The filter result is wrapped in a new PIPointList because the filter may return a
            // plain list when nothing matched, and LoadAttributes is called on the list type.
            PIPointList matches = new PIPointList(FilterPIPointsByValue(piPointList, queryValue));
            matches.LoadAttributes(attributeNames.ToArray<string>());
            return matches;
        }

        /// <summary>
        /// Applies the value queries one RPC group at a time, narrowing the point list after each
        /// group. Each later group's server call therefore covers only the points that survived the
        /// earlier groups.
        /// </summary>
        private static IList<PIPoint> FilterPIPointsByValue(PIPointList pts, List<PIPointQuery> queryValue)
        {
            var queryValueGroups = PIPointQuery.GroupValueQueryTypeByRPC(queryValue);
            PIPointList result = new PIPointList(pts);
            foreach (var queryValueGroup in queryValueGroups)
            {
                IList<AFValue> rpcResult = null;
                // Only an EndOfStream group fetches values here: the latest value of every point
                // still in the result.
                if (queryValueGroup.Key == PIPointValueQueryRPCType.EndOfStream)
                {
                    rpcResult = result.EndOfStream().Results;
                }

                IList<PIPoint> rpcValue = FilterPIPointsByValueProcess(queryValueGroup.Value, rpcResult);
                // FilterPIPointsByValueProcess returns a non-PIPointList only when no point is
                // left. The failed cast is the signal to stop and return that empty list without
                // running the remaining groups.
                if ((result = rpcValue as PIPointList) == null)
                {
                    return rpcValue;
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the directory search given by mdaQuery, or one that matches every tag name when it
        /// is null. Each batch of stream ids goes through GetMatchesFromIdsAsync, and all matches
        /// are gathered into one list.
        /// </summary>
        private static async Task<IEnumerable<PIPoint>> FilterPIPointsByAttributeAndValueAsync(PIServer piServer, StreamQuery mdaQuery, List<PIPointQuery> queryValue, IEnumerable<string> attributeNames = null, CancellationToken ct = default(CancellationToken))
        {
            List<StreamQuery> queries = new List<StreamQuery>();
            if (mdaQuery != null) { queries.Add(mdaQuery); }
            else
            {
                   StreamQuery query = new StreamQuery();
                   // A Like comparison against "*" on the tag attribute matches any tag name, so
                   // the value queries then decide the whole result.
                   query.Add(piServer.GetStreamAttributeIdentifier("tag"), "*", PIRelationalOperator.Like);
                   queries.Add(query);
            }

            List<PIPoint> matches = new List<PIPoint>();
            // Yields one task per batch of stream ids. The loop below handles the batches in the
            // order they are enumerated.
            IEnumerable<Task<IEnumerable<int>>> mdaTasks = PIMDAHelper.StreamDirectoryFindStreamIds(piServer.Channel, queries);
            IEnumerable<int> streamIds = null;
            foreach (Task<IEnumerable<int>> mdaTask in mdaTasks)
            {
                ct.ThrowIfCancellationRequested();
                // The ids from the previous batch are matched only after the loop has moved on to
                // the next task. So each batch is held for one step and then processed, and at
                // most one unprocessed batch is kept at a time.
                if (streamIds != null)
                {
                    foreach (var pt in await GetMatchesFromIdsAsync(piServer, queryValue, streamIds, attributeNames).ConfigureAwait(false))
                    {
                        matches.Add(pt);
                    }
                    streamIds = null;
                }

                // Result blocks until this batch's ids arrive. The ids are kept for the next pass,
                // or for the step after the loop.
                streamIds = mdaTask.Result;
            }

            // Handles the last batch, which the loop stored but never processed. It is null only
            // when there were no tasks at all.
            if (streamIds != null)
            {
                foreach (var pt in await GetMatchesFromIdsAsync(piServer, queryValue, streamIds, attributeNames).ConfigureAwait(false))
                {
                    matches.Add(pt);
                }
            }

            return matches;
        }

        /// <summary>
        /// Async form of GetMatchesFromIds. It resolves ids to points one by one, awaits the value
        /// filter with ct, and loads the requested attributes for the surviving points.
        /// </summary>
        private static async Task<PIPointList> GetMatchesFromIdsAsync(PIServer piServer, List<PIPointQuery> queryValue, IEnumerable<int> tagIds, IEnumerable<string> attributeNames = null, CancellationToken ct = default(CancellationToken))
        {
            PIPointList piPointList = new PIPointList();
            foreach (int id in tagIds) { piPointList.Add(PIPoint.FindPIPoint(piServer, id, false)); }

            PIPointList matches = new PIPointList(await FilterPIPointsByValueAsync(piPointList, queryValue, ct).ConfigureAwait(false));
            matches.LoadAttributes(attributeNames.ToArray<string>());
            return matches;
        }

        /// <summary>
        /// Async form of FilterPIPointsByValue, with the same group-by-group narrowing and the same
        /// early stop once no point is left.
        /// </summary>
        private static async Task<IList<PIPoint>> FilterPIPointsByValueAsync(PIPointList pts, List<PIPointQuery> queryValue, CancellationToken ct = default(CancellationToken))
        {
            var queryValueGroups = PIPointQuery.GroupValueQueryTypeByRPC(queryValue);
            PIPointList result = new PIPointList(pts);
            foreach (var queryValueGroup in queryValueGroups)
            {
                // Cancellation is checked only between groups. The value fetch below is started
                // with CancellationToken.None, so it is not cut short once it has begun.
                ct.ThrowIfCancellationRequested();
                IList<AFValue> rpcResult = null;
                if (queryValueGroup.Key == PIPointValueQueryRPCType.EndOfStream)
                {
                    rpcResult = await result.EndOfStreamAsync(CancellationToken.None).ConfigureAwait(false);
                }

                IList<PIPoint> rpcValue = FilterPIPointsByValueProcess(queryValueGroup.Value, rpcResult);
                if ((result = rpcValue as PIPointList) == null)
                {
                    return rpcValue;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Combines the queries in a group with AND. The first query adds every point whose value
        /// satisfies it, and each later query removes points whose value fails. For example, with
        /// values for points A, B and C, if query 0 passes A and B and query 1 fails B, the result
        /// is {A}.
        /// </summary>
        private static IList<PIPoint> FilterPIPointsByValueProcess(List<PIPointQuery> queries, IList<AFValue> rpcResult)
        {
            // A set is used so a point is counted once even if several of its values pass.
            HashSet<PIPoint> tags = new HashSet<PIPoint>();

            for (int i = 0; i < queries.Count; i++)
            {
                if (i == 0)
                {
                    foreach (var value in rpcResult)
                    {
                        if (queries[i].Evaluate(value))
                        {
                            tags.Add(value.PIPoint);
                        }
                    }
                }
                else
                {
                    foreach (var value in rpcResult)
                    {
                        if (!queries[i].Evaluate(value))
                        {
                            tags.Remove(value.PIPoint);
                        }
                    }
                }

                // Once the set is empty no later query can add to it. A plain List is returned,
                // which the callers read as the signal to stop.
                if (tags.Count == 0)
                {
                    return tags.ToList();
                }
            }

            return new PIPointList(tags);
        }

        #endregion

        /// <summary>
        /// A single shared instance for the whole process, so the name-list to index-map cache
        /// below is reused across all points.
        /// </summary>
        private static MasterDictionary _tblMasterMappings = new MasterDictionary();

        /// <summary>
        /// Decides where each point attribute lives. The stream attributes listed below are set on
        /// the point itself, and every other attribute is packed into a PIPointAttributeValues
        /// array. That array is indexed through a map that is cached per tab-joined list of names.
        /// </summary>
        internal class MasterDictionary
        {
            /// <summary>
            /// These names are read directly from the stream rather than stored in the packed
            /// array. The "future" name counts only when the server supports it.
            /// </summary>
            static readonly internal string[] STREAM_ATTRIBUTES =  new string[] { "tag", "pointtype", "pointid", "step", "future" };
            /// <summary>
            /// The separator used to join attribute names into the list strings that key the
            /// mapping cache. It is also trimmed from their ends.
            /// </summary>
            internal const char ATTR_NAME_DELIM = '\t';

            private static object _pointAttributesLock = new object();
            //This loads default properties
            private static string[] _allPointAttributesToLoadByDefault = STREAM_ATTRIBUTES;

            /// <summary>
            /// Holds only the names most recently configured, while the field above accumulates the
            /// union of the stream attributes and every configured set.
            /// </summary>
            private static IEnumerable<string> _configuredPointAttributesToLoadByDefault;

            internal static string[] LoadByDefaultAttributes
            {
                get { return _allPointAttributesToLoadByDefault; }
            }

            internal static IEnumerable<string> ConfiguredPointAttributesToLoadByDefault
            {
                get
                {
                    return _configuredPointAttributesToLoadByDefault == null ? Enumerable.Empty<string>() : _configuredPointAttributesToLoadByDefault;
                }
                set
                {
                    // The names are copied into a read-only collection, so later changes to the
                    // caller's sequence do not affect the stored set.
                    IEnumerable<string> configuredAttributes = value == null ? null : new System.Collections.ObjectModel.ReadOnlyCollection<string>(value.ToList());
                    lock (_pointAttributesLock)
                    {
                        // A union never removes names, so setting a smaller set or null leaves
                        // earlier names in the default load list. For example, configuring
                        // {"descriptor", "tag"} adds one name and keeps five stream attributes
                        // plus descriptor. The union uses the default case-sensitive string
                        // comparison.
                        _allPointAttributesToLoadByDefault = _allPointAttributesToLoadByDefault.Union(configuredAttributes ?? Enumerable.Empty<string>()).ToArray();
                        _configuredPointAttributesToLoadByDefault = configuredAttributes;
                    }
                }
            }

            /// <summary>
            /// Cache keyed by a whole tab-joined name list, ignoring case, so points loaded with
            /// the same list share one mapping dictionary.
            /// </summary>
            private Dictionary<string, Dictionary<string, int>> _tblAttrValueMaps = new Dictionary<string, Dictionary<string, int>>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Returns the name-to-index map for a tab-joined list, building and caching it on
            /// first use. For example, "descriptor\tengunits" maps descriptor to 0 and engunits to
            /// 1, matching the positions of the values in the array. It returns null for a null or
            /// empty list.
            /// </summary>
            private Dictionary<string, int> GetValueMapping(string attributeList)
            {
                Dictionary<string, int> mapping = null;
                lock (_tblAttrValueMaps)
                {
                    if (!String.IsNullOrEmpty(attributeList))
                    {
                        if (_tblAttrValueMaps.TryGetValue(attributeList, out mapping) == false)
                        {
                            string[] names = attributeList.Split(ATTR_NAME_DELIM);
                            mapping = new Dictionary<string, int>(names.Length, StringComparer.OrdinalIgnoreCase);
                            int nameIdx = 0;
                            foreach (string name in names)
                            {
                                // A list naming the same attribute twice, even with different
                                // case, makes Dictionary.Add throw ArgumentException, and that
                                // list is then not cached.
                                mapping.Add(name, nameIdx++);
                            }
                            _tblAttrValueMaps.Add(attributeList, mapping);
                        }
                    }
                }
                return mapping;
            }

            /// <summary>
            /// True for any of the five stream attribute names, compared without regard to case,
            /// except "future" on a server without future support.
            /// </summary>
            public static bool IsStreamAttributeAndInPIServer(string name, PIServer server)
            {
                foreach (string x in STREAM_ATTRIBUTES)
                {
                    if (x.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        // The names are distinct, so once "future" is found unsupported no other
                        // entry can match, and the method returns false.
                        if (IsFutureAttributeAndNotInPIServer(x, server)) { break; }
                        return true;
                    }
                }

                return false;
            }

            public static bool IsFutureAttributeAndNotInPIServer(string attr, PIServer server)
            {
                if (attr.Equals("future", StringComparison.OrdinalIgnoreCase) && !server.SupportsFuture()) { return true; }

                return false;
            }

            public static bool IsCachedAttribute(string name)
            {
                return false;
            }

            /// <summary>
            /// Returns null when no packed attribute was collected. Otherwise the values are paired
            /// with the shared cached map, so value i belongs to the name at position i in
            /// attrNames.
            /// </summary>
            private PIPointAttributeValues CreatePIPointAttributeValues(string attrNames, List<Object> lstAttrValues)
            {
                if (!String.IsNullOrEmpty(attrNames))
                {
                    return new PIPointAttributeValues
                    {
                        NameValueMappings = GetValueMapping(attrNames),
                        AttributeValues = lstAttrValues.ToArray()
                    };
                }
                return null;
            }

            /// <summary>
            /// Sends one attribute to the point when it is a stream attribute. Otherwise it appends
            /// the value and its name in the same step, which keeps list positions and name
            /// positions aligned for GetValueMapping.
            /// </summary>
            private static void ConvertAttributeValue(PIPoint pt, string attrName, object attrValue, bool setOnStream, List<Object> lstAttrValues, StringBuilder attrNamesBuilder)
            {
                if (IsStreamAttributeAndInPIServer(attrName, pt.Server))
                {
                    pt.SetStreamAttributeValue(attrName, attrValue, setOnStream);
                }
                else if (IsCachedAttribute(attrName))
                {
                    pt.SetCachedAttributeValue(attrName, attrValue);
                }
                else
                {
                    lstAttrValues.Add(attrValue);
                    attrNamesBuilder.Append(attrName);
                    attrNamesBuilder.Append(ATTR_NAME_DELIM);
                }
            }

            /// <summary>
            /// Converts attributes returned from the stream, skipping entries with no native name.
            /// Each value is converted by PICommonPointAttributes and applied with setOnStream
            /// true. The trailing separator is trimmed before the packed result is built.
            /// </summary>
            public void ConvertAttributeValues(PIPoint pt, IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>> attrList, out PIPointAttributeValues attributeValues)
            {
                List<Object> lstAttrValues = new List<object>();
                attributeValues = null;
                StringBuilder sbldAttrNames = new StringBuilder();
                string attrNames = string.Empty;
                foreach (KeyValuePair<StreamAttributeIdentifier, object> kvp in attrList)
                {
                    string attr = kvp.Key.NativeAttributeName;
                    if (!String.IsNullOrEmpty(attr))
                    {
                        ConvertAttributeValue(pt, attr, PICommonPointAttributes.ConvertFromStreamAttributeValue(kvp.Key, kvp.Value), true, lstAttrValues, sbldAttrNames);
                    }
                }

                attrNames = sbldAttrNames.ToString().TrimEnd(ATTR_NAME_DELIM);
                attributeValues = CreatePIPointAttributeValues(attrNames, lstAttrValues);
            }

            /// <summary>
            /// Converts a name-keyed dictionary. With isSaving true, stream attributes are applied
            /// without setting them onto the stream. A failure on one attribute is recorded and the
            /// loop moves on to the next.
            /// </summary>
            public void ConvertAttributeValues(PIPoint pt, IDictionary<string, object> attrList, out PIPointAttributeValues attributeValues, out List<Exception> errorList, bool isSaving = false, bool doResetDirtyAttribute = false)
            {
                List<Object> lstAttrValues = new List<object>();
                attributeValues = null;
                StringBuilder sbldAttrNames = new StringBuilder();
                string attrNames = string.Empty;
                errorList = null;

                foreach (KeyValuePair<string, object> kvp in attrList)
                {
                    if (doResetDirtyAttribute) { pt.ResetDirtyAttribute(kvp); }
                    string attr = kvp.Key;
                    if (!String.IsNullOrEmpty(attr))
                    {
                        try
                        {   // If Saving we dont need to set server value onto the attribute. We can just get it on read.
                            ConvertAttributeValue(pt, attr, kvp.Value, !isSaving, lstAttrValues, sbldAttrNames);
                        }
                        catch (Exception ex)
                        {
                            // errorList is created only on the first failure and stays null when
                            // every attribute converts. Each entry is an ArgumentException named
                            // after the failing attribute.
                            LazyCollection.Get(ref errorList).Add(new ArgumentException(ex.Message, attr, ex));
                            if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
                        }
                    }
                }

                attrNames = sbldAttrNames.ToString().TrimEnd(ATTR_NAME_DELIM);
                attributeValues = CreatePIPointAttributeValues(attrNames, lstAttrValues);
            }

            /// <summary>
            /// Applies updates on top of values that are already packed. loadedAttrsList must name
            /// the existing values in their array order, because new names are appended after it
            /// and their indexes are taken to follow the existing ones.
            /// </summary>
            public void MergeAttributeValues(PIPoint pt, IDictionary<string, object> attrList, string loadedAttrsList, ref PIPointAttributeValues attributeValues, out List<Exception> errorList)
            {
                errorList = null;
                // With nothing packed yet, this falls back to a full conversion that also clears
                // dirty flags.
                if (attributeValues == null)
                {
                    PIPointAttributeValues tmpAttrValues = null;
                    ConvertAttributeValues(pt, attrList, out tmpAttrValues, out errorList, false, true);
                    attributeValues = tmpAttrValues;
                    return;
                }

                List<Object> lstAttrValues = null;
                StringBuilder sbldAttrNames = new StringBuilder(loadedAttrsList);
                string attrNames = string.Empty;
                Dictionary<string, object> newAttributes = new Dictionary<string, object>();
                sbldAttrNames.Append(ATTR_NAME_DELIM);
                foreach (KeyValuePair<string, object> kvp in attrList)
                {
                    pt.ResetDirtyAttribute(kvp);
                    string attr = kvp.Key;
                    try
                    {
                        if (!String.IsNullOrEmpty(attr))
                        {
                            if (IsStreamAttributeAndInPIServer(attr, pt.Server))
                            {
                                pt.SetStreamAttributeValue(attr, kvp.Value, true);
                            }
                            else if (IsCachedAttribute(attr))
                            {
                                pt.SetCachedAttributeValue(attr, kvp.Value);
                            }
                            else
                            {
                                if (attributeValues.NameValueMappings.ContainsKey(attr))
                                {
                                    // An attribute that is already packed is overwritten in place
                                    // in the existing array. It keeps its index and the cached map
                                    // stays valid.
                                    attributeValues.AttributeValues[attributeValues.NameValueMappings[attr]] = kvp.Value;
                                }
                                else { newAttributes[attr] = kvp.Value; }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LazyCollection.Get(ref errorList).Add(new ArgumentException(ex.Message, attr, ex));
                        if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
                    }
                }

                //Now add updated attributes which are not cached in attributeValues dictionary
                if (newAttributes.Count > 0)
                {
                    // Rebuilds the array only when new names appeared. For example, loaded "a\tb"
                    // with values [1,2], given updates b=5 and c=7, becomes [1,5] in place and
                    // then [1,5,7] with names "a\tb\tc". If no name is new, the same object is
                    // kept with its values updated.
                    lstAttrValues = new List<object>(attributeValues.AttributeValues.Length + newAttributes.Count);
                    foreach (object o in attributeValues.AttributeValues) { lstAttrValues.Add(o); }
                    foreach (KeyValuePair<string, object> kvp in newAttributes)
                    {
                        string attr = kvp.Key;
                        if (!String.IsNullOrEmpty(attr))
                        {
                            try
                            {
                                lstAttrValues.Add(kvp.Value);
                                sbldAttrNames.Append(attr);
                                sbldAttrNames.Append(ATTR_NAME_DELIM);
                            }
                            catch (Exception ex)
                            {
                                LazyCollection.Get(ref errorList).Add(new ArgumentException(ex.Message, attr, ex));
                                if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
                            }
                        }
                    }
                    attrNames = sbldAttrNames.ToString().TrimEnd(ATTR_NAME_DELIM);
                    attributeValues = CreatePIPointAttributeValues(attrNames, lstAttrValues);
                }
            }

            /// <summary>
            /// Reads only the named attributes from the point's stream. If none of the names
            /// resolve to stream identifiers, the dictionary stays null and attributeValues is left
            /// unchanged.
            /// </summary>
            public void LoadAttributes(PIPoint pt, string[] names, ref PIPointAttributeValues attributeValues)
            {
                IList<StreamAttributeIdentifier> stdAttrs = pt.Server.GetStreamAttributeIdentifiers(names);
                IDictionary<string, object> attrDict = null;
                if (stdAttrs != null)
                {
                    attrDict = PIMDAHelper.StreamGetAttributes(pt.Stream, stdAttrs, PIPointStreamAttributeFactory);
                }

                LoadAttributes(pt, attrDict, ref attributeValues);
            }

            /// <summary>
            /// Reads every attribute of the point's stream. attributeValues is cleared first, so
            /// the shared step below builds a fresh array instead of merging.
            /// </summary>
            public void LoadAttributes(PIPoint pt, out PIPointAttributeValues attributeValues)
            {
                attributeValues = null;
                IDictionary<string, object> attrDict = null;
                attrDict = PIMDAHelper.StreamGetAttributes(pt.Stream, PIPointStreamAttributeFactory);

                LoadAttributes(pt, attrDict, ref attributeValues);
            }

            /// <summary>
            /// Merges freshly read attributes into the packed form. If values already exist, it
            /// starts from a copy of them and from pt.CurrentAttributeNames, which must list names
            /// in the same order as the values.
            /// </summary>
            private void LoadAttributes(PIPoint pt, IDictionary<string, object> attrDict, ref PIPointAttributeValues attributeValues)
            {
                if (attrDict != null)
                {
                    StringBuilder sbldAttrNames = null;
                    List<Object> lstAttrValues = null;
                    if (attributeValues == null || attributeValues.AttributeValues.Length == 0)
                    {
                        lstAttrValues = new List<object>(attrDict.Count);
                        sbldAttrNames = new StringBuilder();
                    }
                    else
                    {
                        lstAttrValues = new List<object>(attributeValues.AttributeValues);
                        sbldAttrNames = new StringBuilder(pt.CurrentAttributeNames).Append(ATTR_NAME_DELIM);
                    }

                    foreach (KeyValuePair<string, object> kvp in attrDict)
                    {
                        // Dirty flags are cleared for each attribute that was read, since its
                        // value now comes from the server.
                        pt.ResetDirtyAttribute(kvp);
                        ConvertAttributeValue(pt, kvp.Key, kvp.Value, lstAttrValues, sbldAttrNames, attributeValues);
                    }

                    string attrNames = sbldAttrNames.ToString().TrimEnd(ATTR_NAME_DELIM);
                    attributeValues = CreatePIPointAttributeValues(attrNames, lstAttrValues);
                }

            }

            /// <summary>
            /// Stream attributes are neither packed nor set by this method. A name already in the
            /// existing map overwrites its slot in the copied list, and an unknown name is appended
            /// with its name, extending the map on rebuild.
            /// </summary>
            private static void ConvertAttributeValue(PIPoint pt, string attrName, object attrValue, List<Object> lstAttrValues, StringBuilder attrNamesBuilder, PIPointAttributeValues attributeValues = null)
            {
                if (!IsStreamAttributeAndInPIServer(attrName, pt.Server))
                {
                    if (IsCachedAttribute(attrName))
                    {
                        pt.SetCachedAttributeValue(attrName, attrValue);
                    }
                    else if (attributeValues == null || attributeValues.NameValueMappings.ContainsKey(attrName) == false)
                    {
                        lstAttrValues.Add(attrValue);
                        attrNamesBuilder.Append(attrName);
                        attrNamesBuilder.Append(ATTR_NAME_DELIM);
                    }
                    else
                    {
                        lstAttrValues[attributeValues.NameValueMappings[attrName]] = attrValue;
                    }
                }
            }
        }

        /// <summary>
        /// A packed attribute set: NameValueMappings gives the index into AttributeValues for each
        /// name. The map may be shared with other points, so it should not be changed through one
        /// instance.
        /// </summary>
        internal class PIPointAttributeValues
        {
            public Dictionary<string, int> NameValueMappings { get; set; }
            public object[] AttributeValues { get; set; }
        }

        /// <summary>
        /// Holds either the PI event an annotation belongs to or the annotation once it has been
        /// loaded, together with the id of the server it came from.
        /// </summary>
        internal class PIAnnotationHandle
        {
            private Guid _piServerID;
            private object _eventOrAnnotation;

            public PIAnnotationHandle(Guid piServerID, StreamEvent piEvent)
            {
                _piServerID = piServerID;
                _eventOrAnnotation = piEvent as object;
            }

            /// <summary>
            /// Throws when piPoint is null. While an event is still held, it also throws unless the
            /// point is on the same server and has the same stream id as the event. After
            /// UpdateLoadedAnnotation replaces the event with some other object, only the null
            /// check applies.
            /// </summary>
            public object ValidateAndGetEventOrAnnotation(PIPoint piPoint)
            {
                if (piPoint == null)
                {
                    throw (new InvalidOperationException(Resources.ERR_INVALID_PIPOINT_FOR_GET_ANNOTATION)).SetNotRetryable(false);
                }
                else if (_eventOrAnnotation is StreamEvent)
                {
                    StreamEvent evnt = _eventOrAnnotation as StreamEvent;
                    if (_piServerID != piPoint.Server.ID || evnt.StreamId != piPoint.ID)
                    {
                        throw (new InvalidOperationException(Resources.ERR_INVALID_PIEVENT_FOR_GET_ANNOTATION)).SetNotRetryable(false);
                    }
                }
                return _eventOrAnnotation;
            }

            public void UpdateLoadedAnnotation(object annotation)
            {
                _eventOrAnnotation = annotation;
            }
        }

        /// <summary>
        /// Builds values from PI events for one point. The point's server is supplied to the base
        /// factory, and the point is attached to each value produced.
        /// </summary>
        private sealed class PIPointEventFactory : AFFromPIEventFactory
        {
            public PIPointEventFactory(PIPoint piPoint)
            {
                if (piPoint == null)
                {
                    throw new ArgumentNullException(nameof(piPoint));
                }

                _piPoint = piPoint;
            }

            private readonly PIPoint _piPoint;

            protected override PIServer Server
            {
                get { return _piPoint.Server; }
            }

            protected override AFValue PostProcessValue(int streamID, AFValue value, bool isEventStateServerError)
            {
                // The value is changed in place and returned, so callers can reach the originating
                // point from each AFValue.
                value.PIPoint = _piPoint;
                return value;
            }
        }
    }
}
