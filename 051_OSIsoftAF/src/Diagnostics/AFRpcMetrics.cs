using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// The client's count and total time of each remote procedure call made to one PI System.
    /// </summary>
    internal sealed class AFRpcMetrics
    {
        private readonly Dictionary<string, AFRpcMetric> _metrics = new Dictionary<string, AFRpcMetric>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The high-resolution counter (in <see cref="Stopwatch.Frequency"/> ticks per second)
        /// that the elapsed times given to <see cref="LogRpc"/> are measured with.
        /// </summary>
        internal static long QueryPerformanceCounter()
        {
            return Stopwatch.GetTimestamp();
        }

        /// <summary>
        /// Adds one call of <paramref name="rpcName"/> that took <paramref name="elapsedTicks"/>.
        /// </summary>
        internal void LogRpc(string rpcName, long elapsedTicks)
        {
            if (rpcName == null)
            {
                return;
            }
            AFRpcMetric call = new AFRpcMetric(rpcName, 1, elapsedTicks * 1000.0 / Stopwatch.Frequency);
            lock (_metrics)
            {
                _metrics[rpcName] = _metrics.TryGetValue(rpcName, out AFRpcMetric metric) ? metric.Add(call) : call;
            }
        }

        /// <summary>
        /// A copy of the metrics logged so far.
        /// </summary>
        internal AFRpcMetric[] GetRpcMetrics()
        {
            lock (_metrics)
            {
                AFRpcMetric[] result = new AFRpcMetric[_metrics.Count];
                _metrics.Values.CopyTo(result, 0);
                return result;
            }
        }
    }
}
