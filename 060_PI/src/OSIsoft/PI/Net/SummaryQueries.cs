using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OSIsoft.PI.Net.Core;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A summaries query of a stream's recorded values: the summaries of <see cref="Type"/> over
    /// the intervals that <see cref="Times"/> and <see cref="Intervals"/> describe.
    /// </summary>
    public class SummaryQuery
    {
        public IReadOnlyList<DateTime> Times { get; set; }

        public IReadOnlyList<int> Intervals { get; set; }

        public bool ReverseOrder { get; set; }

        public SummariesType Type { get; set; }

        public CalculationBasis Calculation { get; set; }

        public IEnumerable<Summary> GetSummary(Stream stream) => EventProvider.GetSummaries(stream, this).ToSummaries();

        public IEnumerable<T> GetSummary<T>(Stream stream, ISummaryResultFactory<T> factory) => new Summaries<T>(EventProvider.GetSummaries(stream, this), factory);

        public async Task<IEnumerable<Summary>> GetSummaryAsync(Stream stream) => (await EventProvider.GetSummariesAsync(stream, this).ConfigureAwait(false)).ToSummaries();

        public async Task<IEnumerable<T>> GetSummaryAsync<T>(Stream stream, ISummaryResultFactory<T> factory)
            => new Summaries<T>(await EventProvider.GetSummariesAsync(stream, this).ConfigureAwait(false), factory);
    }

    /// <summary>
    /// A summaries query of the values that pass a filter expression, or of an expression; the
    /// kinds differ in how the expression is sampled.
    /// </summary>
    public abstract class SampleSummaryQuery : SummaryQuery, ISampleSummaryQuery
    {
        internal abstract Summaries GetFiltered(Stream stream, string filter);

        internal abstract Task<Summaries> GetFilteredAsync(Stream stream, string filter);

        internal abstract Summaries GetExpression(ClientChannel connection, string expression);

        public IEnumerable<Summary> GetExpressionSummary(ClientChannel connection, string expression) => GetExpression(connection, expression).ToSummaries();

        public IEnumerable<T> GetExpressionSummary<T>(ClientChannel connection, string expression, ISummaryResultFactory<T> factory) => new Summaries<T>(GetExpression(connection, expression), factory);

        public IEnumerable<Summary> GetFilteredSummary(Stream stream, string filter) => GetFiltered(stream, filter).ToSummaries();

        public IEnumerable<T> GetFilteredSummary<T>(Stream stream, string filter, ISummaryResultFactory<T> factory) => new Summaries<T>(GetFiltered(stream, filter), factory);

        public async Task<IEnumerable<Summary>> GetFilteredSummaryAsync(Stream stream, string filter) => (await GetFilteredAsync(stream, filter).ConfigureAwait(false)).ToSummaries();

        public async Task<IEnumerable<T>> GetFilteredSummaryAsync<T>(Stream stream, string filter, ISummaryResultFactory<T> factory)
            => new Summaries<T>(await GetFilteredAsync(stream, filter).ConfigureAwait(false), factory);
    }

    /// <summary>
    /// The expression is evaluated at the recorded values.
    /// </summary>
    public class RecordedValuesSummaryQuery : SampleSummaryQuery
    {
        internal override Summaries GetFiltered(Stream stream, string filter) => EventProvider.GetFilteredSummaries(stream, this, filter);

        internal override Task<Summaries> GetFilteredAsync(Stream stream, string filter) => EventProvider.GetFilteredSummariesAsync(stream, this, filter);

        internal override Summaries GetExpression(ClientChannel connection, string expression) => EventProvider.GetExpressionSummaries(connection, this, expression);
    }

    /// <summary>
    /// The expression is evaluated at the recorded values, but no more often than
    /// <see cref="MinSampleTime"/>. Only filtered summaries of a stream can be sampled this way.
    /// </summary>
    public class MinSampleTimeSummaryQuery : SampleSummaryQuery
    {
        public TimeSpan MinSampleTime { get; set; }

        internal override Summaries GetFiltered(Stream stream, string filter) => EventProvider.GetFilteredSummaries(stream, this, filter);

        internal override Task<Summaries> GetFilteredAsync(Stream stream, string filter) => EventProvider.GetFilteredSummariesAsync(stream, this, filter);

        internal override Summaries GetExpression(ClientChannel connection, string expression)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The expression is evaluated at the sample intervals that <see cref="SampleTimes"/> and
    /// <see cref="SampleIntervals"/> describe.
    /// </summary>
    public class IntervalSummaryQuery : SampleSummaryQuery
    {
        public IReadOnlyList<DateTime> SampleTimes { get; set; }

        public IReadOnlyList<int> SampleIntervals { get; set; }

        internal override Summaries GetFiltered(Stream stream, string filter) => EventProvider.GetFilteredSummaries(stream, this, filter);

        internal override Task<Summaries> GetFilteredAsync(Stream stream, string filter) => EventProvider.GetFilteredSummariesAsync(stream, this, filter);

        internal override Summaries GetExpression(ClientChannel connection, string expression) => EventProvider.GetExpressionSummaries(connection, this, expression);
    }

    /// <summary>
    /// Identifies one summary result: a stream and an interval.
    /// </summary>
    internal struct SummaryKey : IEquatable<SummaryKey>
    {
        public SummaryKey(int streamId, DateTime startTime, DateTime endTime)
        {
            StreamId = streamId;
            StartTime = startTime;
            EndTime = endTime;
        }

        public int StreamId { get; }

        public DateTime StartTime { get; }

        public DateTime EndTime { get; }

        public bool Equals(SummaryKey other) => StreamId == other.StreamId && StartTime == other.StartTime && EndTime == other.EndTime;

        public override bool Equals(object obj) => obj is SummaryKey && Equals((SummaryKey)obj);

        public override int GetHashCode() => (StreamId * 397) ^ StartTime.GetHashCode() ^ EndTime.GetHashCode();
    }
}
