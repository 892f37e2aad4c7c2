using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// A list of PI points, possibly of several PI Data Archives, with data and attribute methods
    /// that read all the points of one server in one call.
    /// </summary>
    /// <remarks>
    /// <para>The points are grouped by server for each call; each group is read with a bulk call
    /// of that server (or point by point on a server without bulk calls).</para>
    /// <para>The methods returning one value per point (<see cref="RecordedValue"/>,
    /// <see cref="EndOfStream"/>, ...) return one result per entry of the list, in list order,
    /// duplicates included. The methods returning a series per point return them in list order
    /// too, read page by page as they are enumerated.</para>
    /// </remarks>
    public sealed class PIPointList : List<PIPoint>
    {
        #region Construction

        /// <summary>Creates an empty list.</summary>
        public PIPointList()
        {
        }

        /// <summary>Creates a list of points.</summary>
        /// <param name="points">The points.</param>
        public PIPointList(IEnumerable<PIPoint> points)
            : base(points ?? throw new ArgumentNullException(nameof(points)))
        {
        }

        /// <summary>
        /// Splits the list into lists of at most <paramref name="size"/> points, in order.
        /// </summary>
        /// <param name="size">The largest size of a part.</param>
        /// <returns>The parts; none for an empty list.</returns>
        public PIPointList[] Chunkify(int size)
        {
            if (size <= 0)
                throw new ArgumentOutOfRangeException(nameof(size));

            var chunks = new PIPointList[(Count + size - 1) / size];
            for (int i = 0; i < chunks.Length; i++)
                chunks[i] = new PIPointList(GetRange(i * size, Math.Min(size, Count - i * size)));
            return chunks;
        }

        /// <summary>The servers of the points, each once, in order of first appearance.</summary>
        public IList<PIServer> GetServers()
        {
            var servers = new List<PIServer>();
            foreach (PIPoint point in this)
            {
                if (point?.Server != null && !servers.Contains(point.Server))
                    servers.Add(point.Server);
            }
            return servers;
        }

        #endregion

        #region Grouping by Server

        /// <summary>
        /// The points of one server: their positions in the list and their bulk list, in which
        /// a point listed twice has one entry.
        /// </summary>
        private sealed class ServerGroup : IDisposable
        {
            internal readonly PIServer Server;
            internal readonly List<int> Positions = new List<int>();
            internal readonly List<int> ListIndexes = new List<int>();
            internal PIServerPointList List;

            internal ServerGroup(PIServer server)
            {
                Server = server;
            }

            internal IList<PIPoint> Points(PIPointList owner) => Positions.Select(p => owner[p]).ToList();

            public void Dispose()
            {
                List?.Dispose();
                List = null;
            }
        }

        /// <summary>
        /// Groups the points by server, connecting each server and building its bulk list.
        /// </summary>
        private List<ServerGroup> GroupByServer()
        {
            var groups = new List<ServerGroup>();
            try
            {
                for (int i = 0; i < Count; i++)
                {
                    PIPoint point = this[i];
                    if (point == null)
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_SET_TO_NULL, "PIPointList[" + i + "]"));

                    ServerGroup group = groups.FirstOrDefault(g => ReferenceEquals(g.Server, point.Server) || g.Server.Equals(point.Server));
                    if (group == null)
                    {
                        group = new ServerGroup(point.Server);
                        point.Server.AutoConnect(true);
                        group.List = new PIServerPointList(point.Server);
                        groups.Add(group);
                    }

                    int index = group.List.Add(point, out _);
                    group.Positions.Add(i);
                    group.ListIndexes.Add(index);
                }
            }
            catch
            {
                foreach (ServerGroup group in groups)
                    group.Dispose();
                throw;
            }
            return groups;
        }

        /// <summary>
        /// Runs a one-value-per-point call on every server and places the values and errors by
        /// list position. A server whose call fails gives each of its points a bad value with the
        /// error, and the error is also reported for the server.
        /// </summary>
        private AFListResults<PIPoint, AFValue> GetValues(AFTime errorTime, Func<PIServerPointList, Tuple<IReadOnlyList<AFValue>, IDictionary<int, Exception>>> read)
        {
            var results = new AFListResults<PIPoint, AFValue>(Count);
            var values = new AFValue[Count];
            List<ServerGroup> groups = GroupByServer();
            try
            {
                foreach (ServerGroup group in groups)
                {
                    IReadOnlyList<AFValue> serverValues;
                    IDictionary<int, Exception> errors = null;
                    try
                    {
                        Tuple<IReadOnlyList<AFValue>, IDictionary<int, Exception>> read1 = read(group.List);
                        serverValues = read1.Item1;
                        errors = read1.Item2;
                    }
                    catch (Exception ex)
                    {
                        Exception converted = PIException.ConvertToException(group.Server, ex);
                        serverValues = group.List.ConvertServerException(errorTime, converted);
                        results.AddPIServerError(group.Server, converted, group.Points(this));
                    }

                    Place(group, serverValues, errors, values, results);
                }
            }
            finally
            {
                foreach (ServerGroup group in groups)
                    group.Dispose();
            }

            foreach (AFValue value in values)
                results.AddResult(value);
            return results;
        }

        private async Task<AFListResults<PIPoint, AFValue>> GetValuesAsync(AFTime requestedTime, ArchiveMode mode, bool endOfStream, CancellationToken cancellationToken)
        {
            var results = new AFListResults<PIPoint, AFValue>(Count);
            var values = new AFValue[Count];
            List<ServerGroup> groups = GroupByServer();
            try
            {
                var reads = groups.Select(g => ReadAsync(g, requestedTime, mode, endOfStream, cancellationToken)).ToList();
                await Task.WhenAll(reads).ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();

                for (int i = 0; i < groups.Count; i++)
                {
                    ServerGroup group = groups[i];
                    Tuple<IReadOnlyList<AFValue>, IDictionary<int, Exception>, Exception> read = reads[i].Result;
                    if (read.Item3 != null)
                        results.AddPIServerError(group.Server, read.Item3, group.Points(this));
                    Place(group, read.Item1, read.Item2, values, results);
                }
            }
            finally
            {
                foreach (ServerGroup group in groups)
                    group.Dispose();
            }

            foreach (AFValue value in values)
                results.AddResult(value);
            return results;
        }

        private static async Task<Tuple<IReadOnlyList<AFValue>, IDictionary<int, Exception>, Exception>> ReadAsync(ServerGroup group, AFTime requestedTime, ArchiveMode mode, bool endOfStream, CancellationToken cancellationToken)
        {
            try
            {
                Tuple<IReadOnlyList<AFValue>, IDictionary<int, Exception>> read;
                try
                {
                    read = await group.List.GetValueListByServerAsync(requestedTime, mode, endOfStream, cancellationToken).ConfigureAwait(false);
                }
                catch (NotSupportedException)
                {
                    // An older server has no asynchronous list call; it is read synchronously.
                    read = await Task.Run(() =>
                    {
                        IDictionary<int, Exception> errors;
                        IReadOnlyList<AFValue> values = endOfStream
                            ? group.List.GetEndOfStream(out errors)
                            : group.List.GetRecordedValue(requestedTime, mode, out errors);
                        return Tuple.Create(values, errors);
                    }, cancellationToken).ConfigureAwait(false);
                }
                return Tuple.Create(read.Item1, read.Item2, (Exception)null);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Exception converted = PIException.ConvertToException(group.Server, ex);
                return Tuple.Create(group.List.ConvertServerException(requestedTime, converted), (IDictionary<int, Exception>)null, converted);
            }
        }

        private void Place(ServerGroup group, IReadOnlyList<AFValue> serverValues, IDictionary<int, Exception> errors, AFValue[] values, AFListResults<PIPoint, AFValue> results)
        {
            for (int j = 0; j < group.Positions.Count; j++)
            {
                int position = group.Positions[j];
                int index = group.ListIndexes[j];
                AFValue value = (serverValues != null && index >= 0 && index < serverValues.Count) ? serverValues[index] : null;
                PIPoint point = this[position];

                if (value == null)
                {
                    value = AFValue.CreateSystemNoDataFound(null, AFTime.Now);
                }
                else if (j > 0 && group.ListIndexes.IndexOf(index) < j)
                {
                    // A point listed twice gets its own copy of the value.
                    value = new AFValue(value);
                }
                value.PIPoint = point;
                values[position] = value;

                if (errors != null && index >= 0 && errors.TryGetValue(index, out Exception error) && error != null)
                {
                    if (!results.Errors.ContainsKey(point))
                        results.AddError(point, error);
                }
            }
        }

        /// <summary>
        /// Runs a series-per-point call on every server and gives the series in list order, pulling
        /// each server's pages as they are needed. The bulk lists stay open until the enumeration
        /// ends.
        /// </summary>
        private IEnumerable<TResult> GetSeries<TResult>(Func<PIServerPointList, IEnumerable<TResult>> read)
        {
            List<ServerGroup> groups = GroupByServer();
            var enumerables = new List<IEnumerable<TResult>>(groups.Count);
            try
            {
                foreach (ServerGroup group in groups)
                    enumerables.Add(read(group.List));
            }
            catch (Exception ex)
            {
                foreach (ServerGroup group in groups)
                    group.Dispose();
                if (groups.Count > 0)
                    throw PIException.ConvertToException(groups[enumerables.Count < groups.Count ? enumerables.Count : 0].Server, ex);
                throw;
            }

            return InListOrder(groups, enumerables);
        }

        private IEnumerable<TResult> InListOrder<TResult>(List<ServerGroup> groups, List<IEnumerable<TResult>> enumerables)
        {
            var enumerators = new IEnumerator<TResult>[groups.Count];
            var seen = new Dictionary<int, TResult>[groups.Count];
            var groupOfPosition = new int[Count];
            var slotOfPosition = new int[Count];
            for (int g = 0; g < groups.Count; g++)
            {
                for (int j = 0; j < groups[g].Positions.Count; j++)
                {
                    groupOfPosition[groups[g].Positions[j]] = g;
                    slotOfPosition[groups[g].Positions[j]] = j;
                }
            }

            try
            {
                for (int position = 0; position < groupOfPosition.Length; position++)
                {
                    int g = groupOfPosition[position];
                    ServerGroup group = groups[g];
                    int index = group.ListIndexes[slotOfPosition[position]];
                    if (seen[g] == null)
                        seen[g] = new Dictionary<int, TResult>();

                    if (!seen[g].TryGetValue(index, out TResult result))
                    {
                        if (enumerators[g] == null)
                            enumerators[g] = enumerables[g].GetEnumerator();

                        // The server gives its series in the order of its bulk list, where a point
                        // listed twice has one entry; series are kept until the later entry.
                        while (seen[g].Count <= index && enumerators[g].MoveNext())
                            seen[g][seen[g].Count] = enumerators[g].Current;

                        if (!seen[g].TryGetValue(index, out result))
                            continue;
                    }
                    yield return result;
                }
            }
            finally
            {
                foreach (IEnumerator<TResult> enumerator in enumerators)
                    enumerator?.Dispose();
                foreach (ServerGroup group in groups)
                    group.Dispose();
            }
        }

        private static void CheckPaging(PIPagingConfiguration pagingConfig)
        {
            if (pagingConfig == null)
                throw new ArgumentNullException(nameof(pagingConfig));
        }

        #endregion

        #region Single Value Methods

        /// <summary>Gets the current value of each point.</summary>
        public AFListResults<PIPoint, AFValue> CurrentValue()
        {
            return GetValues(AFTime.Now, list =>
            {
                IReadOnlyList<AFValue> values = list.GetCurrentValue(out IDictionary<int, Exception> errors);
                return Tuple.Create(values, errors);
            });
        }

        /// <summary>Gets the snapshot (current value) of each point.</summary>
        public AFListResults<PIPoint, AFValue> Snapshot()
        {
            return CurrentValue();
        }

        /// <summary>Gets the last value of each point, future values included.</summary>
        public AFListResults<PIPoint, AFValue> EndOfStream()
        {
            return GetValues(AFTime.Now, list =>
            {
                IReadOnlyList<AFValue> values = list.GetEndOfStream(out IDictionary<int, Exception> errors);
                return Tuple.Create(values, errors);
            });
        }

        /// <summary>Gets the recorded value of each point at a time.</summary>
        /// <param name="time">The time.</param>
        /// <param name="mode">Which value to take when none is recorded at the time.</param>
        public AFListResults<PIPoint, AFValue> RecordedValue(AFTime time, AFRetrievalMode mode = AFRetrievalMode.Auto)
        {
            ArchiveMode archiveMode = PIServer.ConvertAFRetrievalMode(mode);
            AFListResults<PIPoint, AFValue> results = GetValues(time, list =>
            {
                IReadOnlyList<AFValue> values = list.GetRecordedValue(time, archiveMode, out IDictionary<int, Exception> errors);
                return Tuple.Create(values, errors);
            });
            ApplyExactMode(results, time, mode);
            return results;
        }

        /// <summary>Gets the interpolated value of each point at a time.</summary>
        /// <param name="time">The time.</param>
        public AFListResults<PIPoint, AFValue> InterpolatedValue(AFTime time)
        {
            return GetValues(time, list =>
            {
                IReadOnlyList<AFValue> values = list.GetRecordedValue(time, ArchiveMode.Interpolated, out IDictionary<int, Exception> errors);
                return Tuple.Create(values, errors);
            });
        }

        /// <summary>Gets the last value of each point, future values included.</summary>
        public Task<AFListResults<PIPoint, AFValue>> EndOfStreamAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return GetValuesAsync(AFTime.Now, ArchiveMode.Previous, true, cancellationToken);
        }

        /// <summary>Gets the recorded value of each point at a time.</summary>
        public async Task<AFListResults<PIPoint, AFValue>> RecordedValueAsync(AFTime time, AFRetrievalMode mode = AFRetrievalMode.Auto, CancellationToken cancellationToken = default(CancellationToken))
        {
            AFListResults<PIPoint, AFValue> results = await GetValuesAsync(time, PIServer.ConvertAFRetrievalMode(mode), false, cancellationToken).ConfigureAwait(false);
            ApplyExactMode(results, time, mode);
            return results;
        }

        /// <summary>Gets the interpolated value of each point at a time.</summary>
        public Task<AFListResults<PIPoint, AFValue>> InterpolatedValueAsync(AFTime time, CancellationToken cancellationToken = default(CancellationToken))
        {
            return GetValuesAsync(time, ArchiveMode.Interpolated, false, cancellationToken);
        }

        /// <summary>
        /// Exact and AtOrBefore are read as the value at or before the time; the values that do not
        /// answer the mode become "No Data" at the time.
        /// </summary>
        private static void ApplyExactMode(AFListResults<PIPoint, AFValue> results, AFTime time, AFRetrievalMode mode)
        {
            if (mode != AFRetrievalMode.Exact && mode != AFRetrievalMode.AtOrBefore)
                return;

            IList<AFValue> values = results.Results;
            for (int i = 0; i < values.Count; i++)
            {
                AFValue value = values[i];
                if (value == null || value.IsValueException)
                    continue;
                if (!AnswersMode(value, time, mode == AFRetrievalMode.Exact))
                {
                    AFValue noData = AFValue.CreateSystemNoDataFound(null, time);
                    noData.PIPoint = value.PIPoint;
                    values[i] = noData;
                }
            }
        }

        private static bool AnswersMode(AFValue value, AFTime time, bool exactOnly)
        {
            return exactOnly ? value.Timestamp == time : value.Timestamp <= time;
        }

        /// <summary>
        /// Makes recorded values read at or before a list of times answer the Exact mode (values at
        /// other times become "No Data" at the time) or the AtOrBefore mode (values after the time
        /// become "No Data"). Value i answers times[i].
        /// </summary>
        internal static void ProcessAFValuesForExactTime(AFValues values, IList<AFTime> times, bool exactOnly)
        {
            if (values == null || times == null)
                return;

            int count = Math.Min(values.Count, times.Count);
            for (int i = 0; i < count; i++)
            {
                AFValue value = values[i];
                if (value != null && (value.IsValueException || AnswersMode(value, times[i], exactOnly)))
                    continue;

                AFValue noData = AFValue.CreateSystemNoDataFound(null, times[i]);
                if (value != null)
                    noData.PIPoint = value.PIPoint;
                values[i] = noData;
            }
        }

        #endregion

        #region Series Methods

        /// <summary>Gets the recorded values of each point in a time range.</summary>
        public IEnumerable<AFValues> RecordedValues(AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig, int maxCount = 0)
        {
            CheckPaging(pagingConfig);
            return GetSeries(list => list.RecordedValues(timeRange, boundaryType, filterExpression, includeFilteredValues, pagingConfig, maxCount));
        }

        /// <summary>Gets a number of recorded values of each point from a time on.</summary>
        public IEnumerable<AFValues> RecordedValuesByCount(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig)
        {
            CheckPaging(pagingConfig);
            return GetSeries(list => list.RecordedValuesByCount(startTime, count, forward, boundaryType, filterExpression, includeFilteredValues, pagingConfig));
        }

        /// <summary>Gets the recorded value of each point at each of a list of times.</summary>
        public IEnumerable<AFValues> RecordedValuesAtTimes(IList<AFTime> times, AFRetrievalMode mode, PIPagingConfiguration pagingConfig)
        {
            if (times == null)
                throw new ArgumentNullException(nameof(times));
            CheckPaging(pagingConfig);
            return GetSeries(list => list.RecordedValuesAtTimes(times, mode, pagingConfig));
        }

        /// <summary>Gets a number of evenly spaced interpolated values of each point in a time range.</summary>
        public IEnumerable<AFValues> InterpolatedValuesByCount(AFTimeRange timeRange, int numberOfValues, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig)
        {
            CheckPaging(pagingConfig);
            return GetSeries(list => list.InterpolatedValuesByCount(timeRange, numberOfValues, filterExpression, includeFilteredValues, pagingConfig));
        }

        /// <summary>Gets the interpolated value of each point at each of a list of times.</summary>
        public IEnumerable<AFValues> InterpolatedValuesAtTimes(IList<AFTime> times, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig)
        {
            if (times == null)
                throw new ArgumentNullException(nameof(times));
            CheckPaging(pagingConfig);
            return GetSeries(list => list.InterpolatedValuesAtTimes(times, filterExpression, includeFilteredValues, pagingConfig));
        }

        /// <summary>Gets the values of each point for plotting a time range in a number of intervals.</summary>
        public IEnumerable<AFValues> PlotValues(AFTimeRange timeRange, int intervals, PIPagingConfiguration pagingConfig)
        {
            CheckPaging(pagingConfig);
            return GetSeries(list => list.PlotValues(timeRange, intervals, pagingConfig));
        }

        /// <summary>Gets a summary of each point over a time range.</summary>
        public IEnumerable<IDictionary<AFSummaryTypes, AFValue>> Summary(AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFTimestampCalculation timeType, PIPagingConfiguration pagingConfig)
        {
            if (summaryType == AFSummaryTypes.None)
                throw new ArgumentOutOfRangeException(nameof(summaryType));

            // One summary is a list of summaries with one interval over the whole range.
            IEnumerable<IDictionary<AFSummaryTypes, AFValues>> summaries = Summaries(timeRange, new AFTimeSpan(timeRange.Span), summaryType, calculationBasis, timeType, pagingConfig);
            return summaries.Select(FirstValues);
        }

        private static IDictionary<AFSummaryTypes, AFValue> FirstValues(IDictionary<AFSummaryTypes, AFValues> summaries)
        {
            if (summaries == null)
                return null;
            var result = new Dictionary<AFSummaryTypes, AFValue>();
            foreach (KeyValuePair<AFSummaryTypes, AFValues> pair in summaries)
            {
                if (pair.Value != null && pair.Value.Count > 0)
                    result.Add(pair.Key, pair.Value[0]);
            }
            return result;
        }

        /// <summary>Gets summaries of each point over the intervals of a time range.</summary>
        public IEnumerable<IDictionary<AFSummaryTypes, AFValues>> Summaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFTimestampCalculation timeType, PIPagingConfiguration pagingConfig)
        {
            if (summaryType == AFSummaryTypes.None)
                throw new ArgumentOutOfRangeException(nameof(summaryType));
            CheckPaging(pagingConfig);

            bool reverseTime = timeRange.StartTime > timeRange.EndTime;
            IList<AFTimeIntervalDefinition> intervals = summaryDuration.GetEvenTimeIntervalDefinitions(timeRange);
            return GetSeries(list => list.Summaries(intervals, reverseTime, summaryType, calculationBasis, timeType, pagingConfig));
        }

        /// <summary>Gets summaries of each point over the intervals of a time range, of the values that pass a filter.</summary>
        public IEnumerable<IDictionary<AFSummaryTypes, AFValues>> FilteredSummaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, string filterExpression, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis,
            AFSampleType sampleType, AFTimeSpan sampleInterval, AFTimestampCalculation timeType, PIPagingConfiguration pagingConfig)
        {
            if (summaryType == AFSummaryTypes.None)
                throw new ArgumentOutOfRangeException(nameof(summaryType));
            if (string.IsNullOrEmpty(filterExpression))
                throw new ArgumentException(Properties.Resources.ERR_EMPTY_FILTER_EXPRESSION, nameof(filterExpression));
            CheckPaging(pagingConfig);

            bool reverseTime = timeRange.StartTime > timeRange.EndTime;
            IList<AFTimeIntervalDefinition> intervals = summaryDuration.GetEvenTimeIntervalDefinitions(timeRange);
            return GetSeries(list => list.FilteredSummaries(intervals, reverseTime, filterExpression, summaryType, calculationBasis, sampleType, sampleInterval, timeType, pagingConfig));
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Loads attributes of all the points, in one call per server; no names loads every
        /// attribute.
        /// </summary>
        /// <param name="names">The attribute names.</param>
        /// <returns>The points whose attributes could not be loaded, with the errors; null when none.</returns>
        public AFErrors<PIPoint> LoadAttributes(params string[] names)
        {
            var errors = new AFErrors<PIPoint>();
            List<ServerGroup> groups = GroupByServer();
            try
            {
                foreach (ServerGroup group in groups)
                {
                    try
                    {
                        IDictionary<string, object>[] attributes = ReadAttributes(group, names);
                        Apply(group, attributes, names, errors);
                    }
                    catch (Exception ex)
                    {
                        errors.AddPIServerError(group.Server, PIException.ConvertToException(group.Server, ex), group.Points(this));
                    }
                }
            }
            finally
            {
                foreach (ServerGroup group in groups)
                    group.Dispose();
            }
            return errors.HasErrors ? errors : null;
        }

        /// <summary>
        /// Loads attributes of all the points, in one call per server; no names loads every
        /// attribute.
        /// </summary>
        public async Task<AFErrors<PIPoint>> LoadAttributesAsync(string[] names, CancellationToken cancellationToken = default(CancellationToken))
        {
            var errors = new AFErrors<PIPoint>();
            List<ServerGroup> groups = GroupByServer();
            try
            {
                foreach (ServerGroup group in groups)
                {
                    try
                    {
                        IList<StreamAttributeIdentifier> identifiers = Identifiers(group, names);
                        IDictionary<string, object>[] attributes = identifiers == null
                            ? await group.List.GetAttributesAsync(cancellationToken).ConfigureAwait(false)
                            : await group.List.GetAttributesAsync(identifiers, cancellationToken).ConfigureAwait(false);
                        Apply(group, attributes, names, errors);
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        errors.AddPIServerError(group.Server, PIException.ConvertToException(group.Server, ex), group.Points(this));
                    }
                }
            }
            finally
            {
                foreach (ServerGroup group in groups)
                    group.Dispose();
            }
            return errors.HasErrors ? errors : null;
        }

        /// <summary>
        /// Releases attribute values of all the points from memory.
        /// </summary>
        /// <param name="names">The attribute names.</param>
        public void UnloadAttributes(params string[] names)
        {
            foreach (PIPoint point in this)
                point?.UnloadAttributes(names);
        }

        private static IList<StreamAttributeIdentifier> Identifiers(ServerGroup group, string[] names)
        {
            if (names == null || names.Length == 0)
                return null;
            return group.Server.GetStreamAttributeIdentifiers(names.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes, StringComparer.OrdinalIgnoreCase))
                ?? throw new ArgumentException(string.Join(", ", names), nameof(names));
        }

        private static IDictionary<string, object>[] ReadAttributes(ServerGroup group, string[] names)
        {
            IList<StreamAttributeIdentifier> identifiers = Identifiers(group, names);
            return identifiers == null ? group.List.GetAttributes() : group.List.GetAttributes(identifiers);
        }

        private void Apply(ServerGroup group, IDictionary<string, object>[] attributes, string[] names, AFErrors<PIPoint> errors)
        {
            bool all = names == null || names.Length == 0;
            for (int j = 0; j < group.Positions.Count; j++)
            {
                PIPoint point = this[group.Positions[j]];
                int index = group.ListIndexes[j];
                IDictionary<string, object> values = (attributes != null && index >= 0 && index < attributes.Length) ? attributes[index] : null;
                if (values == null)
                {
                    if (!errors.Errors.ContainsKey(point))
                        errors.AddError(point, new PIPointInvalidException(group.Server, AFSupport.FormatString(Properties.Resources.ERR_PIPOINT_NOT_FOUND2, group.Server, point.Name), 0));
                    continue;
                }

                point.LoadAttributesFromList(values, all, out List<Exception> pointErrors);
                if (pointErrors != null && pointErrors.Count > 0 && !errors.Errors.ContainsKey(point))
                    errors.AddError(point, pointErrors.Count == 1 ? pointErrors[0] : new AggregateException(pointErrors));
            }
        }

        /// <summary>
        /// Keeps in <paramref name="ids"/> the point IDs the server does not know and returns the
        /// ones it knows.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="ids">The point IDs; the known ones are removed.</param>
        /// <returns>The IDs of the points that exist.</returns>
        internal static IList<int> ValidateIDs(PIServer server, ICollection<int> ids)
        {
            if (server == null)
                throw new ArgumentNullException(nameof(server));
            if (ids == null || ids.Count == 0)
                return new List<int>();

            IList<PIPoint> points = PIPoint.FindPIPoints(server, ids.Distinct().ToList());
            var found = new List<int>(points?.Count ?? 0);
            if (points != null)
            {
                foreach (PIPoint point in points)
                {
                    if (point == null || found.Contains(point.ID))
                        continue;
                    found.Add(point.ID);
                }
            }

            foreach (int id in found)
            {
                while (ids.Remove(id))
                {
                }
            }
            return found;
        }

        #endregion
    }
}
