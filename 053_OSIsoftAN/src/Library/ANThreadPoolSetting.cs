using System;

namespace OSIsoft.AN.Library
{
    /// <summary>
    /// Wrapper around thread pool initialization settings, part of the interface of the ThreadPool.
    /// </summary>
    internal class ANThreadPoolSetting
    {
        /// <summary>
        /// Constructor, use CreateFixed or CreateDynamic for the common cases
        /// </summary>
        public ANThreadPoolSetting(string name, int limit, int concurrency, bool autoScale, TimeSpan autoScaleWaitTime, IANComputerInfo info)
        {
            Name = string.IsNullOrEmpty(name) ? DefaultName : name;
            ConcurrencyLimit = limit;
            // The value is clamped to [1, limit]. Example: concurrency 10 with limit 4 gives 4,
            // and 0 gives 1. If limit is below 1, the result is still 1, which exceeds the limit.
            MaxConcurrency = Math.Max(1, Math.Min(concurrency, ConcurrencyLimit));
            IsAutoScaleAllowed = autoScale;
            AutoScaleWaitTime = autoScaleWaitTime;
            ComputerInfo = info;
        }

        /// <summary>
        /// Max no. of concurrent threads allowed for this thread pool.
        /// </summary>
        public int MaxConcurrency { get; private set; }

        /// <summary>
        /// The max limit user has specifed.
        /// </summary>
        public int ConcurrencyLimit { get; private set; }

        /// <summary>
        /// Boolean to check if scaling for this thread pool is being allowed
        /// </summary>
        public bool IsAutoScaleAllowed { get; private set; }

        /// <summary>
        /// How much should the computer info wait before making calls to to get CPU Stats.
        /// </summary>
        public TimeSpan AutoScaleWaitTime { get; private set; }

        /// <summary>
        /// Name of threadpool instance.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// In case consumer wants to swap out memory/CPU monitoring
        /// </summary>
        public IANComputerInfo ComputerInfo { get; private set; }

        /// <summary>
        /// Default wait for computerinfo, in seconds
        /// </summary>
        private static readonly TimeSpan DefaultAutoScaleWaitTime = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Default threadpool name.
        /// </summary>
        private static readonly string DefaultName = "Analysis Worker Thread Pool";

        /// <summary>
        /// Create instance of ThreadPoolSetting for Fixed Scale
        /// </summary>
        /// <param name="name">name for threadpool</param>
        /// <param name="concurrency">MaxConcurrency</param>
        /// <param name="maxConcurrencyLimit"> Limit to be used by threadpool</param>
        public static ANThreadPoolSetting CreateFixed(string name, int concurrency, int maxConcurrencyLimit)
        {
            return new ANThreadPoolSetting(name, maxConcurrencyLimit, concurrency, false, DefaultAutoScaleWaitTime, null);
        }

        /// <summary>
        /// Create instance of ThreadPoolSetting for Dynamic Scale
        /// </summary>
        /// <param name="name">name for threadpool</param>
        /// <param name="concurrency">MaxConcurrency</param>
        /// <param name="maxConcurrencyLimit"> Limit to be used by threadpool</param>
        /// <param name="computerInfo">Any implementation that can supply CPU/Memory dynamically.</param>
        public static ANThreadPoolSetting CreateDynamic(string name, int concurrency, int maxConcurrencyLimit, IANComputerInfo computerInfo = null)
        {
            // Sending in null is handled in constructor.
            return new ANThreadPoolSetting(name, maxConcurrencyLimit, concurrency, true, DefaultAutoScaleWaitTime, computerInfo);
        }

        /// <summary>
        /// Sets max concurrency to new value
        /// </summary>
        /// <param name="newMaxConcurrency"></param>
        /// <returns>True if updated successful</returns>
        public bool TrySetMaxConcurrency(int newMaxConcurrency)
        {
            // Only the upper bound is checked here, so zero or negative values are accepted,
            // unlike in the constructor.
            if (newMaxConcurrency <= ConcurrencyLimit)
            {
                MaxConcurrency = newMaxConcurrency;
                return true;
            }
            return false;
        }
    }
}
