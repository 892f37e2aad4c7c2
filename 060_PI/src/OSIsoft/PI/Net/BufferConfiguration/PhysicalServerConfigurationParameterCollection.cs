/*
 * Turns a native table of physical-server buffering parameters into a read-only, enum-keyed
 * collection of typed statistics. The constructor has the native layer split the table into one
 * out-value per known parameter plus a set of unrecognized entries. Each known value is added to
 * the PIStatistics store only when the native side reported it: numbers use -1 for "not set" and
 * strings use a null pointer. The display names of the known parameters are read once from the
 * native layer into a static dictionary and handed to that store. Lookup, membership, counting and
 * enumeration all read the one store, while unknown entries are kept apart and exposed on their
 * own.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BufferConfiguration
{
	/// <summary>
	/// Provides API-typed access to the physical server parameters
	/// </summary>
	public class PhysicalServerConfigurationParameterCollection : IReadOnlyCollection<PIStatistic<PhysicalServerBufferConfiguration>>, IPIStatisticCollection<PhysicalServerBufferConfiguration>
	{
		/// <summary>
		/// Human-readable names
		/// </summary>
		// ReSharper disable once PrivateFieldCanBeConvertedToLocalVariable
		private static readonly unsafe Dictionary<PhysicalServerBufferConfiguration, string> DisplayNames = new Dictionary<PhysicalServerBufferConfiguration, string>()
																										{
																											[PhysicalServerBufferConfiguration.AuthenticationOptions] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetAuthenticationOptionsName()),
																											[PhysicalServerBufferConfiguration.AutoTune] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetAutoTuneName()),
																											[PhysicalServerBufferConfiguration.ConfiguredQueuePath] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetConfiguredQueuePathName()),
																											[PhysicalServerBufferConfiguration.IsBuffered] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetBufferedName()),
																											[PhysicalServerBufferConfiguration.ConnectionTimeout] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetConnectionTimeoutName()),
																											[PhysicalServerBufferConfiguration.MaxPostRate] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetMaxPostRateName()),
																											[PhysicalServerBufferConfiguration.OptimizationTriggerEventsPending] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetOptimizationTriggerEventsPendingName()),
																											[PhysicalServerBufferConfiguration.OptimizationTriggerQueueNotEmptyTime] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetOptimizationTriggerQueueNotEmptyTimeName()),
																											[PhysicalServerBufferConfiguration.Path] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetPathName()),
																											[PhysicalServerBufferConfiguration.Port] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetPortName()),
																											[PhysicalServerBufferConfiguration.PostRateSmoothTime] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetPostRateSmoothTimeName()),
																											[PhysicalServerBufferConfiguration.PostTimeout] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetPostTimeoutName()),
																											[PhysicalServerBufferConfiguration.QueueSize] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetQueueSizeName()),
																											[PhysicalServerBufferConfiguration.RegistrationTimeout] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetRegTimeoutName()),
																											[PhysicalServerBufferConfiguration.RetryRate] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetRetryRateName()),
																											[PhysicalServerBufferConfiguration.SendRate] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetSendRateName()),
																											[PhysicalServerBufferConfiguration.EventsPerSendTolerance] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetEventsPerSendToleranceName()),
																											[PhysicalServerBufferConfiguration.QueuePageSize] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetMaxQueuePageSizeName()),
																											[PhysicalServerBufferConfiguration.PointErrorIgnoreList] = PIString.FromSBytePointer(UnsafeNativeMethods.BufferPhysicalServerConfigParameters.GetPointErrorIgnoreListName())
																										};

		/// <summary>
		/// Holds all known and unknown parameters
		/// </summary>
		private readonly PIStatistics<PhysicalServerBufferConfiguration> _stats = new PIStatistics<PhysicalServerBufferConfiguration>(DisplayNames);

		/// <summary>
		/// Holds all unknown parameters
		/// </summary>
		private readonly IReadOnlyList<PIStatistic<PhysicalServerBufferConfiguration>> _unknowns;

		/// <summary>
		/// Creates physical server parameter collection from a pointer to parameters of the unmanaged API
		/// </summary>
		/// <param name="table">VariantTable representing the physical server parameters</param>
		internal unsafe PhysicalServerConfigurationParameterCollection(VariantTable table)
		{
			// An empty table skips the native call, so the store stays empty and the unknown list
			// stays null; Count is then 0 and HasUnknownEntries reports false.
			if (table.Count == 0)
			{
				return;
			}

			// Out arguments are matched by position, so each local here must line up with the
			// native declaration. Every known parameter comes back through its own out-value, and
			// anything unrecognized comes back through the final handle.
			UnsafeNativeMethods.BufferConfiguration.GetPhysicalServerConfigParameters(table.Pointer, out var isBuffered, out var connectionTimeoutUnchecked, out var regTimeoutUnchecked, out var postTimeutUnchecked,
				out var retryRateUnchecked, out var sendRateUnchecked, out var srMaxPostRateUnchecked, out var postRateSmoothTimeUnchecked, out var autoTuneUnchecked, out var optimTrigQueueU, out var optimTrigEventsU, out var eventsPerSendTolU, out var path,
				out var portUnchecked, out var authenticationOptions, out var configuredQueuePath, out var queueSizeUnchecked, out var maxQueuePageSizeUnchecked, out var pointErrorIgnoreList, out var unknowns);

			// String parameters use a null pointer for "not reported". Only non-null ones are
			// converted to managed strings and stored.
			if (authenticationOptions != null)
			{
				_stats.Add(PhysicalServerBufferConfiguration.AuthenticationOptions, PIString.FromSBytePointer(authenticationOptions));
			}

			// Flag values use -1 for "not set". Any other value becomes a bool that is true only
			// for 1, so 0 and 2 both give false.
			if (autoTuneUnchecked != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.AutoTune, autoTuneUnchecked == 1);
			}

			if (configuredQueuePath != null)
			{
				_stats.Add(PhysicalServerBufferConfiguration.ConfiguredQueuePath, PIString.FromSBytePointer(configuredQueuePath));
			}

			// Timeouts arrive as whole seconds and are compared as long against the -1 marker
			// before conversion. For example, 30 becomes a TimeSpan of 30 seconds.
			if ((long) connectionTimeoutUnchecked != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.ConnectionTimeout, TimeSpan.FromSeconds(connectionTimeoutUnchecked));
			}

			if (isBuffered != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.IsBuffered, isBuffered == 1);
			}

			// Rates and counts are stored as the raw number, with no unit conversion.
			if (srMaxPostRateUnchecked != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.MaxPostRate, srMaxPostRateUnchecked);
			}

			if (optimTrigEventsU != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.OptimizationTriggerEventsPending, optimTrigEventsU);
			}

			// This trigger time is in seconds, the same as the timeouts above.
			if ((long) optimTrigQueueU != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.OptimizationTriggerQueueNotEmptyTime, TimeSpan.FromSeconds(optimTrigQueueU));
			}

			if (path != null)
			{
				_stats.Add(PhysicalServerBufferConfiguration.Path, PIString.FromSBytePointer(path));
			}

			// The port is kept as a plain number rather than a time or a string.
			if (portUnchecked != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.Port, portUnchecked);
			}

			if ((long) postRateSmoothTimeUnchecked != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.PostRateSmoothTime, TimeSpan.FromSeconds(postRateSmoothTimeUnchecked));
			}

			// The post timeout is also seconds-based. The -1 check comes before conversion, so an
			// unset value never turns into a negative TimeSpan.
			if ((long) postTimeutUnchecked != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.PostTimeout, TimeSpan.FromSeconds(postTimeutUnchecked));
			}

			if (queueSizeUnchecked != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.QueueSize, queueSizeUnchecked);
			}

			if ((long) regTimeoutUnchecked != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.RegistrationTimeout, TimeSpan.FromSeconds(regTimeoutUnchecked));
			}

			if ((long) retryRateUnchecked != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.RetryRate, TimeSpan.FromSeconds(retryRateUnchecked));
			}

			// Unlike the other time parameters, the send rate is read as milliseconds. For
			// example, 100 becomes a tenth of a second, not 100 seconds.
			if ((long) sendRateUnchecked != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.SendRate, TimeSpan.FromMilliseconds(sendRateUnchecked));
			}
			
			// The tolerance and the page size below are stored as raw numbers.
			if (eventsPerSendTolU != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.EventsPerSendTolerance, eventsPerSendTolU);
			}

			if (maxQueuePageSizeUnchecked != -1)
			{
				_stats.Add(PhysicalServerBufferConfiguration.QueuePageSize, maxQueuePageSizeUnchecked);
			}

			// The ignore list is stored as one string, exactly as the native side supplies it; it
			// is not split here.
			if (pointErrorIgnoreList != null)
			{
				_stats.Add(PhysicalServerBufferConfiguration.PointErrorIgnoreList, PIString.FromSBytePointer(pointErrorIgnoreList));
			}

			// Unknown entries are gathered last and kept outside _stats, so they never affect
			// Count, Contains or enumeration.
			_unknowns = PIStatistics<PhysicalServerBufferConfiguration>.GetUnknownEntries(unknowns);
		}

		/// <summary>
		/// Does this collection contain an item it doesn't recognize?
		/// </summary>
		public bool HasUnknownEntries => _unknowns != null && _unknowns.Count > 0;

		/// <summary>
		/// The entries which are unknown, namely, they are not part of the API
		/// </summary>
		public IReadOnlyCollection<PIStatistic<PhysicalServerBufferConfiguration>> UnknownEntries => _unknowns;

		/// <summary>
		/// Does the collection contain this item?
		/// </summary>
		/// <param name="item">The item to search form</param>
		/// <returns>True if the item is found; false otherwise</returns>
		public bool Contains(PhysicalServerBufferConfiguration item)
		{
			// Returns true only for parameters the server actually reported. A valid enum member
			// can therefore be absent.
			return _stats.ContainsKey(item);
		}

		/// <summary>
		/// Gets the statistic at the given index
		/// </summary>
		/// <param name="index">Index to look for</param>
		/// <returns>Returns a statistic, if it exists; otherwise throws a KeyNotFoundException</returns>
		public PIStatistic<PhysicalServerBufferConfiguration> this[PhysicalServerBufferConfiguration index] => _stats[index];

		/// <summary>
		/// Gets the statistic at the given index
		/// </summary>
		/// <param name="item">Index to look for</param>
		/// <returns>Returns a statistic, if it exists; otherwise throws a KeyNotFoundException</returns>
		public PIStatistic<PhysicalServerBufferConfiguration> Get(PhysicalServerBufferConfiguration item)
		{
			// Check Contains first for optional parameters, because a parameter that was not
			// reported has no entry in the store.
			return _stats[item];
		}

		/// <summary>
		/// Gets an enumerator for iterating through the list
		/// </summary>
		/// <returns>An enumerator</returns>
		public IEnumerator<PIStatistic<PhysicalServerBufferConfiguration>> GetEnumerator()
		{
			// Yields only the known parameters that were stored; use UnknownEntries for the rest.
			return _stats.Values.GetEnumerator();
		}

		/// <summary>
		/// Gets an enumerator for iterating through the list
		/// </summary>
		/// <returns>An enumerator</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Gets the count of items in the collection
		/// </summary>
		public int Count => _stats.Count;

		/// <inheritdoc />
		public override string ToString()
		{
			// Count here covers only the known parameters that were stored.
			return $"{base.ToString()}. Count: {Count}";
		}
	}
}
