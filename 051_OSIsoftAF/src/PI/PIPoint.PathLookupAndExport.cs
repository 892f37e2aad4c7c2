/*
 * Converts AF values into point events, resolves AF paths to PI points, exports points to XML or
 * CSV, and supplies small helpers used by data and search calls. Value writes go through
 * CoerceAFValueThenAddToMDAEvents, which chooses a representation from the value's type and the
 * point's stream type and appends it to a caller-owned Events batch. FindParsedPIPoints groups
 * paths by PI server and resolves each group in up to three batched passes: preferred names, then
 * point IDs, then other names. Export and the CSV column builders share AFExportInfo state such as
 * headings and ExportedCount. FilterPIPointsByAttributeAndValue streams matching points page by
 * page, lazily.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;


namespace OSIsoft.AF.PI
{
    public sealed partial class PIPoint :
        IAFNamedObject,
        IComparable,
        IComparable<PIPoint>,
        IEquatable<PIPoint>
    {
        /// <summary>
        /// Coerces the specified AFValue to the type of this PIPoint and adds it to the events collection.
        /// </summary>
        /// <param name="afVal">
        /// AFValue that will be analyzed and added to events collection
        /// </param>
        /// <param name="updateMode">
        /// The value to use for event_write_mode when adding the specified event to the server.
        /// </param>
        /// <param name="events">
        /// The Events collection.
        /// </param>
        private void CoerceAFValueThenAddToMDAEvents(AFValue afVal, OSIsoft.PI.Net.EventWriteMode updateMode, OSIsoft.PI.Net.Events events)
        {

            // Any failure in the coercion below, such as a bad cast, a parse error or an overflow,
            // reaches the catch, which routes it through PIException with this point's stream ID.
            try
            {
                if (!afVal.IsGood) // Events with invalid status are just built using the SystemState
                {
                    // The return skips the type switch, so a bad value is never converted by its
                    // value type; only its timestamp, questionable flag and annotation are kept
                    // alongside the state.
                    events.Add(Stream.ID, afVal.Timestamp, ConvertAFValueToSystemEventState(afVal), updateMode, afVal.Questionable, CoerceAnnotation(afVal));
                    return;
                }

                // If we have a good event, then create one of the correct type
                TypeCode afValTypeCode = afVal.ValueTypeCode;
                // Every branch adds exactly one event with the same timestamp, update mode,
                // questionable flag and annotation; only the value passed differs, chosen by the
                // value's TypeCode first and the point's stream type second.
                switch (afValTypeCode)
                {
                    case TypeCode.Boolean:
                        // A String point receives the text from bool.ToString; any other point
                        // type, Timestamp included, receives 1 for true and 0 for false.
                        if (Stream.Type == OSIsoft.PI.Net.PointType.String)
                        { events.Add(Stream.ID, afVal.Timestamp, afVal.Value.ToString(), updateMode, afVal.Questionable, CoerceAnnotation(afVal)); }
                        else
                        { events.Add(Stream.ID, afVal.Timestamp, ((bool)afVal.Value) ? 1 : 0, updateMode, afVal.Questionable, CoerceAnnotation(afVal)); }
                        break;

                    case TypeCode.Int64:
                        // Int64 values have a target for each listed stream type; an unlisted
                        // point type throws rather than passing the raw 64-bit value.
                        switch (Stream.Type)
                        {
                            case OSIsoft.PI.Net.PointType.Int16: // fall onto the next case
                            case OSIsoft.PI.Net.PointType.Int32:
                                events.Add(Stream.ID, afVal.Timestamp, afVal.ValueAsInt32(), updateMode, afVal.Questionable, CoerceAnnotation(afVal));
                                break;

                            case OSIsoft.PI.Net.PointType.Float16: // fall onto the next case
                            case OSIsoft.PI.Net.PointType.Float32:
                            case OSIsoft.PI.Net.PointType.Float64:
                                events.Add(Stream.ID, afVal.Timestamp, afVal.ValueAsDouble(), updateMode, afVal.Questionable, CoerceAnnotation(afVal));
                                break;

                            case OSIsoft.PI.Net.PointType.Timestamp:
                                // For a Timestamp point the integer is wrapped in an AFTime and
                                // the event carries that time's UtcSeconds, not the raw integer.
                                events.Add(Stream.ID, afVal.Timestamp, new AFTime((Int64)afVal.Value).UtcSeconds, updateMode, afVal.Questionable, CoerceAnnotation(afVal));
                                break;

                            case OSIsoft.PI.Net.PointType.String:
                                // Invariant culture keeps the digits and the minus sign
                                // independent of the current thread culture.
                                events.Add(Stream.ID, afVal.Timestamp, Convert.ToString((Int64)afVal.Value, CultureInfo.InvariantCulture), updateMode, afVal.Questionable, CoerceAnnotation(afVal));
                                break;
                            default:
                                // The exception thrown here is caught below and converted through
                                // PIException like any other failure.
                                throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_CONVERT_TO_PI_TYPE);
                        }
                        break;

                    case TypeCode.UInt64:
                        switch (Stream.Type)
                        {
                            case OSIsoft.PI.Net.PointType.Int16: // fall onto the next case
                            case OSIsoft.PI.Net.PointType.Int32:
                                // Convert.ToUInt32 throws OverflowException for values above
                                // 4294967295, so for example 5000000000 fails here, reaches the
                                // catch, and no event is added.
                                events.Add(Stream.ID, afVal.Timestamp, Convert.ToUInt32((UInt64)afVal.Value), updateMode, afVal.Questionable, CoerceAnnotation(afVal));
                                break;

                            case OSIsoft.PI.Net.PointType.Float16: // fall onto the next case
                            case OSIsoft.PI.Net.PointType.Float32:
                            case OSIsoft.PI.Net.PointType.Float64:
                                events.Add(Stream.ID, afVal.Timestamp, Convert.ToDouble((UInt64)afVal.Value), updateMode, afVal.Questionable, CoerceAnnotation(afVal));
                                break;

                            case OSIsoft.PI.Net.PointType.Timestamp:
                                // The unsigned value goes through double to build the AFTime,
                                // since only the Int64 case uses the integer AFTime constructor.
                                events.Add(Stream.ID, afVal.Timestamp, new AFTime(Convert.ToDouble((UInt64)afVal.Value)).UtcSeconds, updateMode, afVal.Questionable, CoerceAnnotation(afVal));
                                break;

                            case OSIsoft.PI.Net.PointType.String:
                                events.Add(Stream.ID, afVal.Timestamp, Convert.ToString((UInt64)afVal.Value, CultureInfo.InvariantCulture), updateMode, afVal.Questionable, CoerceAnnotation(afVal));
                                break;
                            default:
                                throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_CONVERT_TO_PI_TYPE);
                        }
                        break;

                    case TypeCode.Int32:
                        // Int32 values go to every non-String point type unchanged, so a Float64
                        // point receives an integer; only String points receive invariant-culture
                        // text.
                        if (Stream.Type == OSIsoft.PI.Net.PointType.String)
                        { events.Add(Stream.ID, afVal.Timestamp, (afVal.ValueAsInt32()).ToString(CultureInfo.InvariantCulture), updateMode, afVal.Questionable, CoerceAnnotation(afVal)); }
                        else
                        { events.Add(Stream.ID, afVal.Timestamp, afVal.ValueAsInt32(), updateMode, afVal.Questionable, CoerceAnnotation(afVal)); }
                        break;
                    case TypeCode.Single:
                        // Single values follow the same rule as Int32: invariant text for String
                        // points and the float itself for every other point type.
                        if (Stream.Type == OSIsoft.PI.Net.PointType.String)
                        { events.Add(Stream.ID, afVal.Timestamp, (afVal.ValueAsSingle()).ToString(CultureInfo.InvariantCulture), updateMode, afVal.Questionable, CoerceAnnotation(afVal)); }
                        else
                        { events.Add(Stream.ID, afVal.Timestamp, afVal.ValueAsSingle(), updateMode, afVal.Questionable, CoerceAnnotation(afVal)); }
                        break;
                    case TypeCode.Double:
                        // Double values follow the same rule: invariant text for String points and
                        // the double itself for every other point type.
                        if (Stream.Type == OSIsoft.PI.Net.PointType.String)
                        { events.Add(Stream.ID, afVal.Timestamp, (afVal.ValueAsDouble()).ToString(CultureInfo.InvariantCulture), updateMode, afVal.Questionable, CoerceAnnotation(afVal)); }
                        else
                        { events.Add(Stream.ID, afVal.Timestamp, afVal.ValueAsDouble(), updateMode, afVal.Questionable, CoerceAnnotation(afVal)); }
                        break;
                    default:
                        // The default case covers every TypeCode not handled above, including the
                        // other primitives (Byte, Int16, UInt32, Char and so on) and the String,
                        // DateTime, Decimal and Object codes.
                        Type vt = afVal.ValueType;
                        // Primitive types not handled above pass through as their boxed value, or
                        // as culture-sensitive text from ToString for String points; Decimal is
                        // not primitive and ends up in the final throw.
                        if (vt.IsPrimitive)
                        {
                            if (Stream.Type == OSIsoft.PI.Net.PointType.String)
                            { events.Add(Stream.ID, afVal.Timestamp, afVal.Value.ToString(), updateMode, afVal.Questionable, CoerceAnnotation(afVal)); }
                            else
                            { events.Add(Stream.ID, afVal.Timestamp, afVal.Value, updateMode, afVal.Questionable, CoerceAnnotation(afVal)); }
                            // This break leaves the whole type switch, so the shared Add at the
                            // end of the default case is not reached for primitives.
                            break;
                        }

                        // Each branch below either assigns val or throws, so the shared Add after
                        // the chain always receives a converted object.
                        Object val = null;
                        Object objectValue = afVal.Value;
                        if (vt == typeof(string))
                        {
                            // Strings are parsed as times only for Timestamp points; a string that
                            // AFTime.Parse rejects throws into the catch. Every other point type
                            // receives the string unchanged.
                            if (Stream.Type == OSIsoft.PI.Net.PointType.Timestamp)
                            { val = AFTime.Parse((string)objectValue).UtcSeconds; } // use default parser.
                            else
                            { val = objectValue; }
                        }
                        else if (vt == typeof(AFEnumerationValue))
                        {
                            AFEnumerationValue ev = (AFEnumerationValue)objectValue;
                            AFEnumerationSet enumSet = ev.EnumerationSet;
                            // A value belongs to the system state set if its set is the static
                            // SystemStateSet or equals the server's copy; the null check lets an
                            // enumeration value with no set fall through to the name or code
                            // branches.
                            if (null != enumSet &&
                                (AFEnumerationSet.SystemStateSet == enumSet || enumSet.Equals(Server.StateSets.GetSystemStateSet())))
                            {
                                // System states become an EventState built from 0 and the state's
                                // code, rather than a plain integer or name.
                                val = new OSIsoft.PI.Net.EventState(0, ev.Value);
                            }
                            else if (Stream.Type == OSIsoft.PI.Net.PointType.String)
                            {
                                // For other enumeration sets, String points receive the state name
                                // and other point types its integer code.
                                val = ev.Name;
                            }
                            else
                            {
                                val = ev.Value;
                            }
                        }
                        else if (vt == typeof(AFTime))
                        {
                            // String points receive the AFTime's own text form; every other point
                            // type receives UtcSeconds.
                            if (Stream.Type == OSIsoft.PI.Net.PointType.String)
                            { val = ((AFTime)objectValue).ToString(); }
                            else //default conversion, or if point is Timestamp
                            {
                                val = ((AFTime)objectValue).UtcSeconds;
                            }
                        }
                        else if (vt == typeof(DateTime))
                        {
                            DateTime dt = (DateTime)objectValue;
                            // An Unspecified DateTime is read as local time before conversion; for
                            // example an unspecified 08:00 converts as 08:00 local, not 08:00 UTC.
                            if (dt.Kind == DateTimeKind.Unspecified)
                            { dt = DateTime.SpecifyKind(dt, DateTimeKind.Local); }
                            // For String points the text comes from DateTime.ToString, which
                            // follows the current culture, unlike the invariant numeric cases
                            // above.
                            if (Stream.Type == OSIsoft.PI.Net.PointType.String)
                            { val = dt.ToString(); }
                            else //default conversion, or if point is Timestamp
                            {
                                val = new AFTime(dt).UtcSeconds;
                            }
                        }
                        else if (vt == typeof(byte[]))
                        {
                            // Byte arrays are passed through as is, whatever the point type.
                            val = objectValue;
                        }
                        else
                        {
                            // Any type not matched above, such as Decimal, ends here and is
                            // converted through PIException by the catch.
                            throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_CONVERT_TO_PI_TYPE);
                        }
                        // This single Add serves every non-primitive branch of the default case.
                        events.Add(Stream.ID, afVal.Timestamp, val, updateMode, afVal.Questionable, CoerceAnnotation(afVal));
                        break;
                }
            }
            catch (Exception ex)
            {
                // If the conversion helper returns instead of throwing, the bare throw rethrows
                // the original exception with its stack trace intact.
                PIException.ConvertAndThrowExceptionFromGetAttributeCalls(Server, ex, Stream.ID.ToString(CultureInfo.CurrentCulture));
                throw;
            }
            // Reached only when exactly one event was added.
            return;
        }

        /// <summary>
        /// Gets the event factory.
        /// </summary>
        /// <returns>The event fatory.</returns>
        private PIPointEventFactory GetEventFactory()
        {
            // Each call creates a new factory bound to this point; nothing is cached.
            return new PIPointEventFactory(this);
        }

        /// <summary>
        /// Gets the summary result factory.
        /// </summary>
        /// <returns>The summary result factory.</returns>
        private static OSIsoft.PI.Net.ISummaryResultFactory<PISummaryResultWrapper> GetSummaryResultFactory()
        {
            // Every call returns the same shared factory instance.
            return AFFromPISummaryResultFactory.Instance;
        }

        /// <summary>
        /// Convert the specified enumerable to a list. Return an empty list if the input is <see cref="Object"/>.Null reference.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="items">The enumerable to convert.</param>
        /// <returns>The converted list.</returns>
        private static IList<T> ToNonNullList<T>(IEnumerable<T> items)
        {
            // A null input yields the shared ArrayHelper empty list instead of a new one, so
            // callers never have to test for null.
            if (items == null)
            {
                return ArrayHelper<T>.EmptyList;
            }
            // Non-null input is copied into a new List, so later changes to the source sequence do
            // not show through the returned list.
            List<T> list = new List<T>();
            list.AddRange(items);
            return list;
        }

        /// <summary>
        /// Given a collection of paths, find corresponding PI Point objects
        /// </summary>
        /// <param name="paths">Collection of paths to convert to the corresponding PI Point objects.</param>
        /// <returns>The returned point objects</returns>
        internal static AFKeyedResults<string, PIPoint> FindParsedPIPoints(IEnumerable<AFPath> paths)
        {
            // Track the results
            var results = new AFKeyedResults<String, PIPoint>();

            // Assemble paths by identity
            var assembledPaths = new Dictionary<PIServer, Dictionary<string, AFPath>>();
            // The first phase only groups paths by server; no point lookups happen here. Paths
            // without tokens are skipped and produce neither a result nor an error.
            foreach (var path in paths)
            {
                PIServer ps = null;
                if (path.HasTokens)
                {
                    var firstToken = path.GetNextToken(true);
                    // A first token that names a PI server or the server collection means the path
                    // itself names its server, so the server is resolved from the path.
                    if (firstToken.Identity == AFIdentity.PIServer ||
                        firstToken.Identity == AFIdentity.PIServers)
                    {
                        // This is the "\\PIServer\PIPointName" case, probably not used a lot...
                        // But, the path is somebody put in a PIServer, so use that. Trust...
                        ps = AFPath.FindPIServer(path);
                        // An unresolved server is recorded as a KeyNotFound error keyed by the
                        // path string; that path is then left out of grouping because ps stays
                        // null.
                        if (ps == null)
                        {
                            // If the token has no name, its GUID is used in "B" format, which
                            // wraps the digits in braces.
                            string firstTokenDesc =
                                String.IsNullOrEmpty(firstToken.Name)
                                ? firstToken.ID.ToString("B")
                                : firstToken.Name;
                            var e = AFPath.CreateKeyNotFoundException(
                                AFSupport.FormatString(
                                    Properties.Resources.ERR_OBJECT_NOTFOUND,
                                    AFIdentity.PIServer,
                                    firstTokenDesc
                                    ),
                                null,
                                firstTokenDesc,
                                AFIdentity.PIServers.ToString()
                                );
                            results.AddError(path.Path, e);
                        }
                    }
                    else
                    {
                        // see if path has the PIServer object it was found from
                        ps = path.RelativeFrom as PIServer;
                        if (ps == null)
                        {
                            // assume default PIServer
                            ps = AF.PI.PIServers.GetPIServers().DefaultPIServer;
                        }
                    }

                    // Only paths with a server and exactly one token are grouped; other paths get
                    // no result and, unless the server lookup failed, no error either.
                    if (ps != null && path.TokenCount == 1)
                    {
                        // Now you have the path and the server, perform the search.
                        // Set the relative path of the first token to the found PIServer.
                        path.RelativeFrom = ps;
                        Dictionary<string, AFPath> pathList = null;
                        if (!assembledPaths.TryGetValue(ps, out pathList))
                        {
                            // Keys are full path strings compared without case, so two paths
                            // differing only in case collapse into one entry and the later one is
                            // kept.
                            pathList = new Dictionary<string, AFPath>(StringComparer.OrdinalIgnoreCase);
                            assembledPaths.Add(ps, pathList);
                        }
                        pathList[path.Path] = path;

                    }
                }
            }

            // The second phase works one server at a time. An exception in one server's block is
            // recorded against that server's paths only, and the remaining servers still run.
            foreach (var apXX in assembledPaths)
            {
                var ps = apXX.Key;
                if (ps != null)
                {
                    var pathList = apXX.Value;

                    // Try the PIPointNames first, the preferred way
                    try
                    {
                        // pathList shrinks as paths are resolved, so each later pass only sees
                        // what earlier passes left. pointsByName keeps the first path per point
                        // name, and listDupes collects further paths that name the same point.
                        var pointsByName = new Dictionary<string, AFPath>(pathList.Count, StringComparer.OrdinalIgnoreCase);
                        List<AFPath> listDupes = null;
                        List<string> listPointNames = new List<string>(pathList.Count);
                        foreach (AFPath path in pathList.Values)
                        {
                            var firstToken = path.GetNextToken(true);
                            // Pass one uses only first tokens whose name is marked preferred and
                            // is not empty.
                            if (firstToken.NameIsPreferred && !String.IsNullOrEmpty(firstToken.Name))
                            {
                                // Because the dictionary ignores case, paths naming "Tag1" and
                                // "TAG1" share one lookup; the second path goes to listDupes and
                                // gets the same point afterwards.
                                if (pointsByName.ContainsKey(firstToken.Name))
                                {
                                    if (listDupes == null)
                                    {
                                        listDupes = new List<AFPath>();
                                    }
                                    listDupes.Add(path);
                                }
                                else
                                {
                                    pointsByName.Add(firstToken.Name, path);
                                    listPointNames.Add(firstToken.Name);
                                }
                            }
                        }
                        if (listPointNames.Count > 0)
                        {
                            // All the names for this server are looked up in one batched
                            // FindPIPoints call.
                            var foundPoints = PIPoint.FindPIPoints(ps, listPointNames);
                            if (foundPoints != null)
                            {
                                foreach (var pt in foundPoints)
                                {
                                    AFPath path = null;
                                    // Matching is by the returned point's name, ignoring case;
                                    // removing the entry means a point returned twice is only
                                    // assigned once.
                                    if (pointsByName.TryGetValue(pt.Name, out path))
                                    {
                                        pointsByName.Remove(pt.Name);
                                        results.AddResult(path.Path, pt);
                                        pathList.Remove(path.Path);
                                        if (listDupes != null && listDupes.Count > 0)
                                        {
                                            // The loop runs over a copy because removing from
                                            // listDupes while enumerating it would make the List
                                            // enumerator throw InvalidOperationException.
                                            var tempList = new List<AFPath>(listDupes);
                                            foreach (AFPath d in tempList)
                                            {
                                                if (String.Equals(d.GetNextToken(true).Name, pt.Name, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    listDupes.Remove(d);
                                                    results.AddResult(d.Path, pt);
                                                    pathList.Remove(d.Path);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Pass two tries point IDs only for paths that pass one did not resolve,
                        // with the same duplicate handling keyed by ID.
                        if (pathList.Count > 0)
                        {
                            // Try the PointIDs next 
                            listDupes = null;
                            var pointsByID = new Dictionary<int, AFPath>(pathList.Count);
                            var listIDs = new HashSet<int>();
                            foreach (AFPath path in pathList.Values)
                            {
                                var firstToken = path.GetNextToken(true);
                                if (firstToken.HasPointID)
                                {
                                    if (pointsByID.ContainsKey(firstToken.PointID))
                                    {
                                        if (listDupes == null)
                                        {
                                            listDupes = new List<AFPath>();
                                        }
                                        listDupes.Add(path);
                                    }
                                    else
                                    {
                                        pointsByID.Add(firstToken.PointID, path);
                                        listIDs.Add(firstToken.PointID);
                                    }
                                }
                            }
                            if (listIDs.Count > 0)
                            {
                                // ValidateIDs is called once with the whole ID set; each returned
                                // ID is treated as an existing point.
                                var foundIDs = PIPointList.ValidateIDs(ps, listIDs);
                                if (foundIDs != null)
                                {
                                    foreach (var pt in foundIDs)
                                    {
                                        AFPath path = null;
                                        if (pointsByID.TryGetValue(pt, out path))
                                        {
                                            pointsByID.Remove(pt);
                                            // A PIPoint is built directly from a stream on the
                                            // server's channel with that ID, and the same instance
                                            // is shared with any duplicate paths.
                                            var pipt = new PIPoint(ps, new OSIsoft.PI.Net.Stream(ps.Channel, unchecked((int)(pt))), null);
                                            results.AddResult(path.Path, pipt);
                                            pathList.Remove(path.Path);
                                            if (listDupes != null)
                                            {
                                                var tempList = new List<AFPath>(listDupes);
                                                foreach (AFPath d in tempList)
                                                {
                                                    // Duplicates are matched by comparing their token's
                                                    // point ID, cast to int, with the validated ID.
                                                    if (unchecked((int)d.GetNextToken(true).PointID) == pt)
                                                    {
                                                        listDupes.Remove(d);
                                                        results.AddResult(d.Path, pipt);
                                                        pathList.Remove(d.Path);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Pass three retries the remaining paths by names not marked preferred,
                        // reusing the cleared name dictionary and list.
                        if (pathList.Count > 0)
                        {
                            // Try any other names
                            listDupes = null;
                            pointsByName.Clear();
                            listPointNames.Clear();
                            foreach (AFPath path in pathList.Values)
                            {
                                var firstToken = path.GetNextToken(true);
                                if (!firstToken.NameIsPreferred && !String.IsNullOrEmpty(firstToken.Name))
                                {
                                    if (pointsByName.ContainsKey(firstToken.Name))
                                    {
                                        if (listDupes == null)
                                        {
                                            listDupes = new List<AFPath>();
                                        }
                                        listDupes.Add(path);
                                    }
                                    else
                                    {
                                        pointsByName.Add(firstToken.Name, path);
                                        listPointNames.Add(firstToken.Name);
                                    }
                                }
                            }
                            if (listPointNames.Count > 0)
                            {
                                var foundPoints = PIPoint.FindPIPoints(ps, listPointNames);
                                if (foundPoints != null)
                                {
                                    foreach (var pt in foundPoints)
                                    {
                                        AFPath path = null;
                                        if (pointsByName.TryGetValue(pt.Name, out path))
                                        {
                                            pointsByName.Remove(pt.Name);
                                            results.AddResult(path.Path, pt);
                                            pathList.Remove(path.Path);
                                            if (listDupes != null)
                                            {
                                                var tempList = new List<AFPath>(listDupes);
                                                foreach (AFPath d in tempList)
                                                {
                                                    if (String.Equals(d.GetNextToken(true).Name, pt.Name, StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        listDupes.Remove(d);
                                                        results.AddResult(d.Path, pt);
                                                        pathList.Remove(d.Path);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Paths still in pathList after all three passes get a not-found error,
                        // unless an error was already recorded for them.
                        foreach (var path in pathList.Values)
                        {
                            // Any that we did not find...
                            if (!results.Errors.ContainsKey(path.Path))
                            {
                                var firstToken = path.GetNextToken(true);
                                var e = AFPath.CreateKeyNotFoundException(
                                    AFSupport.FormatString(
                                        Properties.Resources.ERR_OBJECT_PATH_NOT_FOUND,
                                        path.Path
                                        ),
                                    null,
                                    // Since previous block of code in this method put PIServer here,
                                    // set the obj name to the first token
                                    firstToken.Name,
                                    "PIPoint"
                                    );
                                results.AddError(path.Path, e);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The server error is added once per server and lists the path keys still
                        // unresolved when the exception happened.
                        if (!results.PIServerErrorsWithItems.ContainsKey(ps))
                        {
                            results.AddPIServerError(ps, ex, pathList.Keys);
                        }
                        // Paths already resolved before the exception keep their results because
                        // they were removed from pathList; only the remainder get the exception as
                        // their error.
                        foreach (var path in pathList.Values)
                        {
                            if (!results.Errors.ContainsKey(path.Path))
                            {
                                results.AddError(path.Path, ex);
                            }
                        }
                    }
                }
            }
            // Every grouped path ends with either a result or an error, except when two path
            // strings differ only in case, since only one of those is grouped.
            return results;
        }

        /// <summary>
        /// Get the Required Columns needed for this type to be placed into an <see cref="AFCsvFile"/>.
        /// </summary>
        /// <returns>The <see cref="AFCsvColumns"/> that need to be placed in an <see cref="AFCsvFile"/>.</returns>
        internal static AFCsvColumns GetCsvColumns(bool useLegacyColumns)
        {
            // The legacy flag picks the base column set: legacy uses the alternate selection
            // column and "tag", otherwise the selection, "Name" and identity columns.
            AFCsvColumns columns = (useLegacyColumns ? GetLegacyRequiredCsvColumns() : GetRequiredCsvColumns());

            if (columns != null)
            {
                // Error and rename columns are appended after the base set and are created with
                // false as the first argument, unlike the base columns.
                columns.Add(new AFCsvColumn(
                    false,
                    String.Empty,
                    "Error",
                    Properties.Resources.CSVCOL_DESC_ERRORS,
                    typeof(Exception),
                    typeof(String)
                    ));
                // The rename heading follows the same legacy choice: "newtag" for legacy layouts,
                // "NewName" otherwise.
                String renamePointParam = useLegacyColumns ? "newtag" : "NewName";
                columns.Add(new AFCsvColumn(
                    false,
                    String.Empty,
                    renamePointParam,
                    Properties.Resources.CSVCOL_DESC_NEWNAME,
                    typeof(PIPoint),
                    typeof(String)
                    ));
                // SetType marks the finished column set as describing PIPoint objects.
                columns.SetType(typeof(PIPoint));
            }
            return columns;
        }


        /// <summary>
        /// Legacy layout: the alternate selection column followed by a "tag" name column, both
        /// created with true as the first argument.
        /// </summary>
        internal static AFCsvColumns GetLegacyRequiredCsvColumns()
        {
            AFCsvColumns columns = new AFCsvColumns();

            if (columns != null)
            {
                columns.Add(new AFCsvColumn(
                    true,
                    String.Empty,
                    PIPoint.CSV_ALTERNATE_SELECT_COL,
                    Properties.Resources.CSVCOL_DESC_SELECTED,
                    typeof(AFObject),
                    typeof(Boolean)
                    ));

                columns.Add(new AFCsvColumn(
                    true,
                    String.Empty,
                    "tag",
                    Properties.Resources.CSVCOL_DESC_NAME,
                    typeof(AFObject),
                    typeof(String)
                    ));
            }
            return columns;
        }

        /// <summary>
        /// Current layout: the selection column, a "Name" column and an identity column, in that
        /// order.
        /// </summary>
        internal static AFCsvColumns GetRequiredCsvColumns()
        {
            AFCsvColumns columns = new AFCsvColumns();

            if (columns != null)
            {
                columns.Add(new AFCsvColumn(
                    true,
                    String.Empty,
                    PIPoint.CSV_SELECTED_COL,
                    Properties.Resources.CSVCOL_DESC_SELECTED,
                    typeof(AFObject),
                    typeof(Boolean)
                    ));

                columns.Add(new AFCsvColumn(
                    true,
                    String.Empty,
                    "Name",
                    Properties.Resources.CSVCOL_DESC_NAME,
                    typeof(AFObject),
                    typeof(String)
                    ));

                columns.Add(new AFCsvColumn(
                    true,
                    String.Empty,
                    PIPoint.CSV_IDENTITY_COL,
                    Properties.Resources.CSVCOL_DESC_IDENTITY,
                    typeof(AFObject),
                    typeof(AFIdentity)
                    ));
            }
            return columns;
        }

        internal static void ExportBuildList(AFExportInfo exportInfo, IEnumerable<PIPoint> ptList)
        {
            // A null export info or a null point list is ignored, so nothing is queued.
            if (exportInfo != null && ptList != null)
            {
                exportInfo.AddToPIPointExportList(ptList);
            }
        }

        internal bool ExportBuildList(AFExportInfo exportInfo)
        {
            // Returns whatever AddToPIPointExportList reports for this point, and false when there
            // is no export info.
            if (exportInfo != null && exportInfo.AddToPIPointExportList(this))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exports out the specified point.
        /// </summary>
        /// <param name="exportInfo">The export information.</param>
        /// <returns>Exported point.</returns>
        internal int Export(AFExportInfo exportInfo)
        {
            // Returns 1 when the point was written and 0 when there is no export info or progress
            // cancelled it.
            if (exportInfo != null)
            {
                if (exportInfo.UseXML)
                {
                    // Build the AFProgressEventArgs and raise the event AFProgress for PIPoint objects.
                    if (exportInfo.HasEventHandler)
                    {
                        // Progress is raised once per point, before any output for it is written.
                        AFProgressEventArgs pe = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.PIPoint, Guid.Empty,
                            AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, "PIPoint", Name));
                        exportInfo.RaiseProgressEvent(this, pe);
                        // On cancellation the point still counts toward ExportedCount but nothing
                        // is written, and no element is started, so no end element is needed.
                        if (pe.CancelNext)
                        {
                            ++exportInfo.ExportedCount;
                            return 0;
                        }
                    }
                    // The XML element is named after the runtime type, which for this sealed class
                    // is always "PIPoint".
                    exportInfo.ExportStartElement(GetType().Name);
                }
                if (!String.IsNullOrEmpty(Name))
                {
                    // Name is written for both XML and CSV, and skipped when empty.
                    exportInfo.ExportStringValue("Name", Name);
                }
                if (exportInfo.UseCSV)
                {
                    if (exportInfo.IncludeCSVSelected)
                    {
                        // If the first heading is a variant spelling of the selection column, that
                        // spelling is reused so the mark lands in the caller's own column;
                        // otherwise the standard selection column name is used.
                        if (exportInfo.ExportHeadings != null && exportInfo.ExportHeadings[0] != null
                            && AFCsvColumn.StringIsVariantOfSelectedX(exportInfo.ExportHeadings[0]))
                        {
                            exportInfo.ExportStringValue(exportInfo.ExportHeadings[0], "x");
                        }
                        else
                        {
                            exportInfo.ExportStringValue(PIPoint.CSV_SELECTED_COL, "x");
                        }
                    }
                    // The identity column always carries "PIPoint" in CSV output.
                    exportInfo.ExportStringValue(PIPoint.CSV_IDENTITY_COL, "PIPoint");
                }
                // Write additional attributes
                String[] headings = exportInfo.MappedExportHeadings;
                // Only mapped headings are written, and the attributes are loaded, read and
                // unloaded around that write.
                if (headings != null && headings.Length > 0)
                {
                    LoadAttributes(headings); // For Import, load items before writing
                    IDictionary<String, Object> attrs = GetAttributes(headings);
                    if (attrs != null)
                    {
                        // Description could be Descriptor in PI
                        bool descriptorWritten = false;
                        // The first non-empty string attribute named "descriptor" is written as
                        // "Description" when that heading exists; after that, every later string
                        // is written under its own key.
                        foreach (KeyValuePair<String, Object> kvp in attrs)
                        {
                            Object val = kvp.Value;
                            // Empty strings fail this test and fall through to the last branch,
                            // where ToString writes them as an empty value.
                            if (val is String && !String.IsNullOrEmpty((string)val))
                            {
                                if (descriptorWritten)
                                {
                                    exportInfo.ExportStringValue(kvp.Key, (string)val);
                                }
                                else if (kvp.Key.Equals("descriptor", StringComparison.OrdinalIgnoreCase) &&
                                    exportInfo.ContainsExportHeading("Description"))
                                {
                                    descriptorWritten = true;
                                    exportInfo.ExportStringValue("Description", (string)val);
                                }
                                else
                                {
                                    exportInfo.ExportStringValue(kvp.Key, (string)val);
                                }
                            }
                            else if (val is Int32)
                            {
                                exportInfo.WriteElementInteger(kvp.Key, (Int32)val);
                            }
                            else if (val is Single)
                            {
                                exportInfo.WriteElementFloat(kvp.Key, (Single)val);
                            }
                            else if (val is Double)
                            {
                                exportInfo.WriteElementDouble(kvp.Key, (Double)val);
                            }
                            else if (val is Boolean)
                            {
                                exportInfo.WriteElementBoolean(kvp.Key, (Boolean)val);
                            }
                            else if (val is DateTime)
                            {
                                // DateTime attributes are formatted by the export info with the
                                // server's time zone, or with null when the point has no server.
                                String sVal = exportInfo.PersistDateTimeToString((DateTime)val, Server?.ServerTimeZone);
                                exportInfo.ExportStringValue(kvp.Key, sVal);
                            }
                            else
                            {
                                exportInfo.ExportStringValue(kvp.Key, val.ToString());
                            }
                        }
                    }
                    UnloadAttributes(headings); // For Import, make sure to unload attributes we had to load with LoadAttributes
                }

                if (exportInfo.UseXML)
                {
                    // XML output closes the element started earlier; ExportedCount is not
                    // incremented on this path.
                    exportInfo.ExportEndElement();
                }
                else if (exportInfo.UseCSV)
                {
                    // In CSV output each written point increments ExportedCount and ends its line
                    // with the point class name, or an empty string when there is no class.
                    ++exportInfo.ExportedCount;
                    String className = String.Empty;
                    PIPointClass pClass = PointClass;
                    if (pClass != null)
                    {
                        className = pClass.Name;
                    }
                    exportInfo.ExportFinishCurrentLine(AFIdentity.PIPoint, className, Guid.Empty, Name);
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Indicates whether the query time range is sub-second.
        /// The goal is to return true in much more cases than we
        /// keep this method very quick.
        /// </summary>
        /// <param name="requestRange">The AFTimeRange for the query</param>
        /// <param name="numEvents">The number of interpolated events (&lt;= 2 are not considered sub-second)</param>
        /// <returns>True to tell caller to use UseUTC=false</returns>
        internal static bool IsSubSecondInterpolatedQuery(AFTimeRange requestRange, int numEvents)
        {
            Int64 start = requestRange.StartTime.UtcTime.Ticks;
            // A start time with a fractional second, for example 10:00:00.5, makes the query
            // sub-second regardless of the event count.
            if ((start % TimeSpan.TicksPerSecond) > 0)
            {
                return true;
            }
            // The end time gets the same fractional-second test as the start.
            Int64 end = requestRange.EndTime.UtcTime.Ticks;
            if ((end % TimeSpan.TicksPerSecond) > 0)
            {
                return true;
            }
            // With fewer than 3 events only the whole-second start and end matter, so the answer
            // is false.
            if (numEvents < 3)  // Interpolated with < 3 events uses Time Range times
            {
                return false;
            }
            // Example: a 10:00:00 to 10:00:01 range with 3 events gives 10,000,000 / 2 = 5,000,000
            // ticks, which is not a whole second, so the result is true; 10 s with 4 events gives
            // a truncated 33,333,333 ticks and is also true.
            Int64 interval = (end - start) / (numEvents - 1);
            // The interval is made positive so a reversed range, with end before start, gives the
            // same answer as the forward range.
            if (interval < 0)
                interval = -interval;
            // Whole-second intervals, such as 60 s over 61 events, leave no remainder, so the
            // result is false.
            if ((interval % TimeSpan.TicksPerSecond) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used to compare the request time by the client to the time returned by PI.
        /// </summary>
        /// <param name="clientRequestTime">Time as specified by the client in the request, converted to AFTime.</param>
        /// <param name="pievTime">Time in the PIEventObject returned by PI.</param>
        /// <returns>-1 if the pievTime is before clientRequestTime; 0 if the times are "close enough", 1 if piev time is after clientRequestTime.</returns>
        private static int CompareRequestTimetoPITime(AFTime clientRequestTime, AFTime pievTime)
        {
            // Only compare the second fraction portion for subsecond results.
            // we only need second frac since we use AtOrBefore/After
            //   This method relates only to PIEventObjects.

            Int64 ticks = (pievTime - clientRequestTime).Ticks;
            // Any PI time earlier than the request gives -1, even by one tick; later times within
            // 155 ticks (15.5 microseconds) give 0; for example a PI time 10 microseconds (100
            // ticks) after the request counts as equal.
            int retVal = 0;        // equal
            if (ticks < 0)
            {
                retVal = -1;
            }
            else if (ticks > 155)
            {
                retVal = 1;
            }
            return retVal;
        }

        /// <summary>
        /// Determines whether the "FilteredValues=Filtered" or "Bad input passed to integrator"
        /// events exist in collection, which would indicate that PI data is not available
        /// for calculation.
        /// </summary>
        /// <param name="afVal">The specified AFValue to determine if is a filtered event.</param>
        /// <returns>True if code is 244 (filtered) or specified event.</returns>
        private static bool IsFilterEvent(AFValue afVal)
        {
            // RawAnalog and RawDiscrete will return these Event Status codes
            //  So will summary types
            if (afVal.IsGood)
            {
                // Good values are never filter events, whatever their type.
                return false;
            }

            // Only bad values carrying an enumeration value with code 244 count; a bad value of
            // any other type returns false.
            AFEnumerationValue enumVal = afVal.Value as AFEnumerationValue;
            if (enumVal != null && enumVal.Value == 244)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Indicates whether this PIPoint query meets the criteria to be include
        /// as part of a bulk query.  The isSimpleQuery query signature does very minimal
        /// validation so it is fast (no PIPoint.FindPIPoint(name) call), and only
        /// relies on the configString.
        ///
        /// For example, "Value"  "*"  "configString=RelativeTime=-1d"  is simple (returns true)
        /// </summary>
        /// <param name="configString">The config string for this query</param>
        /// <returns>True if this is a simple query</returns>
        internal static bool IsSimplePIPoint(string configString)
        {
            // A null or empty config string is never simple.
            if (String.IsNullOrEmpty(configString))
            {
                return false;
            }
            // With no semicolon there are no options, so for example "sinusoid" is simple.
            var semiIndex = configString.IndexOf(';');
            if (semiIndex < 0)
            {
                return true;
            }
            // Only text after the first semicolon is searched; any RelativeTime= option there, for
            // example "sinusoid;RelativeTime=-1d", makes the query not simple.
            if (configString.IndexOf("RelativeTime=", semiIndex, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return false;
            }
            var timeMethodIndex = configString.IndexOf("TimeMethod=", semiIndex, StringComparison.OrdinalIgnoreCase);
            // No TimeMethod option, or Interpolated or AtOrBefore at or after the first
            // TimeMethod= occurrence, is simple; "sinusoid;TimeMethod=After" is not.
            if (timeMethodIndex < 0 ||
                configString.IndexOf("TimeMethod=Interpolated", timeMethodIndex, StringComparison.OrdinalIgnoreCase) >= 0 ||
                configString.IndexOf("TimeMethod=AtOrBefore", timeMethodIndex, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a dictionary from PI SDK attributes to AF PIPoint common attribute names.
        /// </summary>
        /// <param name="attributes">The PI SDK attributes.</param>
        /// <returns>A dictionary that contains the attributes for this object.</returns>
        internal static Dictionary<String, Object> PIPointStreamAttributeFactory(IEnumerable<KeyValuePair<OSIsoft.PI.Net.StreamAttributeIdentifier, Object>> attributes)
        {
            // Keys ignore case, so callers can look attributes up by native name in any casing.
            var strDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            if (attributes != null)
            {
                foreach (KeyValuePair<OSIsoft.PI.Net.StreamAttributeIdentifier, Object> sa in attributes)
                {
                    var nativeAttributeName = sa.Key.NativeAttributeName;

                    // test is just in case GetStreamAttributeIdentifier specifies an unknown
                    // we have tested, and server just gives an empty name in that case
                    if (!string.IsNullOrEmpty(nativeAttributeName) && sa.Value.GetType() != typeof(OSIsoft.PI.Net.PIStatus))
                    {
                        // Add is used instead of the indexer, so two attributes whose native names
                        // differ only in case raise ArgumentException.
                        strDict.Add(nativeAttributeName, PICommonPointAttributes.ConvertFromStreamAttributeValue(sa.Key, sa.Value));
                    }
                }
            }

            return strDict;
        }

        /// <summary>
        /// Filters a MDA query result by the values of the attributes specified
        /// </summary>
        /// <param name="piServer">PI server hosting the point</param>
        /// <param name="mdaQuery">The MDA stream attribute filter. This argument takes precedence over <paramref name="queryValue"/>.</param>
        /// <param name="queryValue">The AF stream attribute filter.</param>
        /// <param name="attributeNames">List of attribute names to return.</param>
        /// <returns>The queried matched to points.</returns>
        static private IEnumerable<PIPoint> FilterPIPointsByAttributeAndValue(PIServer piServer, OSIsoft.PI.Net.StreamQuery mdaQuery, List<PIPointQuery> queryValue, IEnumerable<string> attributeNames = null)
        {
            // The method is an iterator, so no query is sent to the server until the caller starts
            // enumerating.
            var queriesToIssue = new List<OSIsoft.PI.Net.StreamQuery>();
            if (null != mdaQuery)
            {
                // A supplied MDA query wins; queryValue is then used only when matching the
                // fetched IDs.
                queriesToIssue.Add(mdaQuery);
            }
            else
            {
                var query = new OSIsoft.PI.Net.StreamQuery();
                // Without an MDA query, a tag equal to "*" query is issued, which asks the
                // directory for every point on the server.
                query.Add(piServer.GetStreamAttributeIdentifier("tag"), "*", OSIsoft.PI.Net.PIRelationalOperator.Equal);
                queriesToIssue.Add(query);
            }
            var t_ids = PIMDAHelper.StreamDirectoryFindStreamIds(piServer.Channel, queriesToIssue);

            // At this point we have an enumerable that we can iterate over to get all the PIStream objects
            //   PIO code will fetch next page while we are getting matches

            // Next, we convert the Ids to PIPoints, and act as expected
            // Keep in mind that the MDA results may be very large and that 
            // our implementation of GetMatchesFromIds will try to fetch all of
            // them from PI.
            IEnumerable<Int32> lastIdResult = null;
            // Each page is matched only after the next page has been obtained from the directory
            // enumeration, so one page of IDs is always held back while paging continues.
            foreach (var t in t_ids)
            {
                if (null != lastIdResult)
                {
                    foreach (var pt in GetMatchesFromIds(piServer, queryValue, lastIdResult, attributeNames))
                    {
                        yield return pt;
                    }
                    lastIdResult = null;
                }
                lastIdResult = t.Result;
            }
            // The last held page is matched after the loop ends; if the directory returned no
            // pages, nothing is yielded.
            if (null != lastIdResult)
            {
                foreach (var pt in GetMatchesFromIds(piServer, queryValue, lastIdResult, attributeNames))
                {
                    yield return pt;
                }
            }
        }
    }
}
