using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Turns the indexed entries of a summary result into typed summaries, handing each one to the
	/// factory.
	/// </summary>
	internal static class SummaryMarshaler
	{
		/// <summary>Converts a summary result into an enumerable generic summary data set.</summary>
		/// <typeparam name="T">The type of the summary data that the caller wants to be returned.</typeparam>
		/// <param name="result">The summary result from the PI Network Service.</param>
		/// <param name="streamId">The stream id of the data that was summarized.</param>
		/// <param name="summaryType">The type of summaries to generated.</param>
		/// <param name="count">The number of summaries that have been calculated.</param>
		/// <param name="factory">An object that can create specific result set.</param>
		/// <returns>An enumerable generic summary collection.</returns>
		public static IEnumerable<T> ToSummaries<T>(this ISummaryResult result, int streamId, SummariesType summaryType, int count, ISummaryResultFactory<T> factory)
		{
			// The result is read lazily, so it must remain valid until the caller finishes
			// enumerating. A count of zero or less yields nothing.
			for (var i = 0; i < count; i++)
			{
				result.GetTimeRangeAt(i, out var startTime, out var endTime);

				// Start and end times come as ticks and are read as UTC.
				var startTimeUtc = new DateTime(startTime, DateTimeKind.Utc);
				var endTimeUtc = new DateTime(endTime, DateTimeKind.Utc);

				// A failed interval still yields an item with its time range, and its percent-good
				// value is -1.0 so that enumeration carries on past it.
				if (result.IsErrorAt(i, out var statusCode))
				{
					yield return factory.CreateError(streamId, summaryType, startTimeUtc, endTimeUtc, new PIStatus(statusCode, PIObjectType.Unknown), -1.0);
					continue;
				}

				result.GetSummaryAt(i, out var value, out var percentGoodData, out var valueOneTimestamp, out var valueTwoTimestamp);

				switch (summaryType)
				{
					// Minimum and maximum use only the first timestamp, which is the time of that
					// value.
					case SummariesType.Minimum:
					case SummariesType.Maximum:
						{
							var timestamp = new DateTime(valueOneTimestamp, DateTimeKind.Utc);
							yield return factory.CreateMinOrMax(streamId, summaryType, startTimeUtc, endTimeUtc, value, timestamp, percentGoodData);
							break;
						}

					case SummariesType.Range:
						{
							// A range uses both timestamps: the first for the minimum and the
							// second for the maximum.
							var minimumTimestamp = new DateTime(valueOneTimestamp, DateTimeKind.Utc);
							var maximumTimestamp = new DateTime(valueTwoTimestamp, DateTimeKind.Utc);
							yield return factory.CreateRange(streamId, startTimeUtc, endTimeUtc, value, minimumTimestamp, maximumTimestamp, percentGoodData);
							break;
						}

					default:
						{
							yield return factory.CreateResult(streamId, summaryType, startTimeUtc, endTimeUtc, value, percentGoodData);
							break;
						}
				}
			}
		}
	}
}
