using System;
using System.Collections.Generic;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
	/// <summary>Represents a PI Update Manager.</summary>
	public static class PIUpdateManager
	{
		/// <summary>
		/// Rejects a null channel, a channel with no server version, and a server version that does
		/// not support Update Manager statistics.
		/// </summary>
		private static void ValidateChannel(ClientChannel clientChannel)
		{
			if (clientChannel == null)
			{
				throw new ArgumentNullException("clientChannel");
			}

			Version serverVersion = clientChannel.ServerVersion;
			if (serverVersion == null)
			{
				// A null ServerVersion is reported as a PI status error instead of a version
				// error.
				throw new PIStatus(-10723, PIObjectType.Unknown).ToException();
			}

			if (!serverVersion.SupportPIUpdateManagerStatistics(out var thresholdVersion))
			{
				throw new PIVersionNotSupportedException("PIUpdateManagerConsumerStatistics is not supported", thresholdVersion);
			}
		}

		/// <summary>Gets list of statistics that describes the current state of the Update Manager.</summary>
		/// <param name="clientChannel">The ClientChannel instance to operate upon.</param>
		/// <returns>
		/// A list of statistics that describes the current state of the Update Manager. If the Update Manager does not
		/// exist, this function will return an empty list.
		/// </returns>
		public static PIUpdateManagerStatistics GetStatistics(ClientChannel clientChannel)
		{
			ValidateChannel(clientChannel);
			return PIUpdateManagerStatistics.Get(clientChannel);
		}

		/// <summary>Gets a list of statistics that describes the error state of the Update Manager.</summary>
		/// <param name="clientChannel">The ClientChannel instance to operate upon.</param>
		/// <param name="consumerFilter">Provide a consumer name to filter the callback for a given consumer name.</param>
		/// <param name="producerFilter">Provide a producer name to filter the callback for a given producer name.</param>
		/// <returns>
		/// A list of statistics that describes the error state of the Update Manager. If the Update Manager does not exist,
		/// this function will return an empty list.
		/// </returns>
		public static IEnumerable<PIUpdateManagerSignupStatistic> GetSignupStatistics(ClientChannel clientChannel, string consumerFilter = "*", string producerFilter = "*")
		{
			ValidateChannel(clientChannel);

			// Null or empty filters become "*", which is also the default value.
			if (string.IsNullOrEmpty(consumerFilter))
			{
				consumerFilter = "*";
			}

			if (string.IsNullOrEmpty(producerFilter))
			{
				producerFilter = "*";
			}

			return PIUpdateManagerSignupStatistic.Get(clientChannel, consumerFilter, producerFilter);
		}

		/// <summary>Gets a list of statistics that contains consumer statistics.</summary>
		/// <param name="clientChannel">The ClientChannel instance to operate upon.</param>
		/// <param name="filter">Provide a filter to get statistics for a given consumer name.</param>
		/// <returns>A list of consumer statistics.</returns>
		public static IEnumerable<PIUpdateManagerConsumerStatistic> GetConsumerStatistics(ClientChannel clientChannel, string filter = "*")
		{
			// The checks here run before the statistics are enumerated, because this method is not
			// an iterator.
			ValidateChannel(clientChannel);

			if (string.IsNullOrEmpty(filter))
			{
				filter = "*";
			}

			return PIUpdateManagerConsumerStatistic.Get(clientChannel, filter);
		}

		/// <summary>Gets a list of statistics that contains producer statistics.</summary>
		/// <param name="clientChannel">The ClientChannel instance to operate upon.</param>
		/// <param name="filter">Provide a filter to get statistics for a given producer name.</param>
		/// <returns>A list of producer statistics.</returns>
		public static IEnumerable<PIUpdateManagerProducerStatistic> GetProducerStatistics(ClientChannel clientChannel, string filter = "*")
		{
			ValidateChannel(clientChannel);

			if (string.IsNullOrEmpty(filter))
			{
				filter = "*";
			}

			return PIUpdateManagerProducerStatistic.Get(clientChannel, filter);
		}
	}
}
