/*
 * Exposes the global buffering parameters as statistics keyed by GlobalBufferConfiguration, each
 * with a display name taken from the native library. The constructor reads all eight values in one
 * native call and adds a statistic only for values other than -1, so a setting that is absent has
 * no entry. The native unknown-entries output is kept in a separate list. Lookups, Contains,
 * enumeration and Count all go through the same PIStatistics store.
 */
namespace OSIsoft.PI.Net.BufferConfiguration
{
    using System.Collections;
    using System.Collections.Generic;

    public class GlobalConfigurationParameterCollection :
        IReadOnlyCollection<PIStatistic<GlobalBufferConfiguration>>,
        IPIStatisticCollection<GlobalBufferConfiguration>
    {
        /// <summary>
        /// This is null when the constructor returned early on an empty table, and
        /// HasUnknownEntries guards against that.
        /// </summary>
        private readonly IReadOnlyList<PIStatistic<GlobalBufferConfiguration>> _unknownEntries;
        /// <summary>
        /// DisplayNames is static, so the type initializer fills it before any instance runs this
        /// initializer, even though it is declared further down.
        /// </summary>
        private readonly PIStatistics<GlobalBufferConfiguration> _stats = new PIStatistics<GlobalBufferConfiguration>(DisplayNames);
        internal GlobalConfigurationParameterCollection(VariantTable table)
        {
            // An empty table skips the native call entirely, leaving no statistics and no unknown
            // entries.
            if (table.Count == 0)
            {
                return;
            }

            var tablePointer = table.Pointer;
            int isBuffering;
            int isApiBuffering;
            long regCheckInterval;
            long flushCycle;
            long queueCapacitySamplePeriod;
            long pauseRate;
            long queueCapacityWarningTrigger;
            long queueCapacityErrorTrigger;
            System.IntPtr ptr;
            UnsafeNativeMethods.BufferConfiguration.GetGlobalConfigParameters(tablePointer, out isBuffering, out isApiBuffering, out regCheckInterval, out flushCycle, out queueCapacitySamplePeriod, out pauseRate, out queueCapacityWarningTrigger, out queueCapacityErrorTrigger, out ptr);
            // A value of -1 marks a setting that is not present. For example, isBuffering = -1
            // adds nothing, 1 adds true and 0 adds false.
            if (isBuffering != -1)
            {
                _stats.Add(GlobalBufferConfiguration.IsBuffering, isBuffering == 1);
            }

            if (isApiBuffering != -1)
            {
                _stats.Add(GlobalBufferConfiguration.IsApiBuffering, isApiBuffering == 1);
            }

            // Numeric settings are stored as the raw long, with no unit conversion.
            if (regCheckInterval != -1)
            {
                _stats.Add(GlobalBufferConfiguration.RegCheckInterval, regCheckInterval);
            }

            if (flushCycle != -1)
            {
                _stats.Add(GlobalBufferConfiguration.FlushCycle, flushCycle);
            }

            if (queueCapacitySamplePeriod != -1)
            {
                _stats.Add(GlobalBufferConfiguration.QueueCapacitySamplePeriod, queueCapacitySamplePeriod);
            }

            if (pauseRate != -1)
            {
                _stats.Add(GlobalBufferConfiguration.PauseRate, pauseRate);
            }

            if (queueCapacityWarningTrigger != -1)
            {
                _stats.Add(GlobalBufferConfiguration.QueueCapacityWarningTrigger, queueCapacityWarningTrigger);
            }

            if (queueCapacityErrorTrigger != -1)
            {
                _stats.Add(GlobalBufferConfiguration.QueueCapacityErrorTrigger, queueCapacityErrorTrigger);
            }

            // The last out argument is read only after the known values have been added;
            // PIStatistics turns it into the unknown-entries list.
            _unknownEntries = PIStatistics<GlobalBufferConfiguration>.GetUnknownEntries(ptr);
        }

        public bool HasUnknownEntries => _unknownEntries != null && _unknownEntries.Count > 0;

        /// <summary>
        /// This returns null, not an empty list, after an empty table.
        /// </summary>
        public IReadOnlyCollection<PIStatistic<GlobalBufferConfiguration>> UnknownEntries => _unknownEntries;

        /// <summary>
        /// Keys whose native value was -1 are absent from the store, so check this before calling
        /// Get or the indexer.
        /// </summary>
        public bool Contains(GlobalBufferConfiguration item)
        {
            return _stats.ContainsKey(item);
        }

        public PIStatistic<GlobalBufferConfiguration> this[GlobalBufferConfiguration index] => Get(index);

        public PIStatistic<GlobalBufferConfiguration> Get(GlobalBufferConfiguration item)
        {
            return _stats[item];
        }

        public IEnumerator<PIStatistic<GlobalBufferConfiguration>> GetEnumerator()
        {
            return _stats.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count => _stats.Count;

        public override string ToString()
        {
            // With three settings present, for example, this gives
            // OSIsoft.PI.Net.BufferConfiguration.GlobalConfigurationParameterCollection. Count: 3,
            // because the base ToString returns the type's full name.
            return $"{base.ToString()}. Count: {Count}";
        }

        /// <summary>
        /// Each key's display name is fetched from the native library once, when the type is
        /// initialized, and is handed to every instance's PIStatistics store.
        /// </summary>
        private static readonly unsafe Dictionary<GlobalBufferConfiguration, string> DisplayNames = new Dictionary<GlobalBufferConfiguration, string>()
        {
            { GlobalBufferConfiguration.IsBuffering, new string(UnsafeNativeMethods.BufferGlobalConfigParameters.BufferGlobalConfigParameters_GetIsBufferingName()) },
            { GlobalBufferConfiguration.IsApiBuffering, new string(UnsafeNativeMethods.BufferGlobalConfigParameters.BufferGlobalConfigParameters_GetApiBufferingName()) },
            { GlobalBufferConfiguration.FlushCycle, new string(UnsafeNativeMethods.BufferGlobalConfigParameters.BufferGlobalConfigParameters_GetFlushCycleName()) },
            { GlobalBufferConfiguration.PauseRate, new string(UnsafeNativeMethods.BufferGlobalConfigParameters.BufferGlobalConfigParameters_GetPauseRateName()) },
            { GlobalBufferConfiguration.QueueCapacitySamplePeriod, new string(UnsafeNativeMethods.BufferGlobalConfigParameters.BufferGlobalConfigParameters_GetQueueCapacitySamplePeriodName()) },
            { GlobalBufferConfiguration.RegCheckInterval, new string(UnsafeNativeMethods.BufferGlobalConfigParameters.BufferGlobalConfigParameters_GetRegCheckIntervalName()) },
            { GlobalBufferConfiguration.QueueCapacityErrorTrigger, new string(UnsafeNativeMethods.BufferGlobalConfigParameters.BufferGlobalConfigParameters_QueueCapacityErrorTriggerName()) },
            { GlobalBufferConfiguration.QueueCapacityWarningTrigger, new string(UnsafeNativeMethods.BufferGlobalConfigParameters.BufferGlobalConfigParameters_QueueCapacityWarningTriggerName()) }
        };
    }
}
