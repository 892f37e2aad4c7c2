/*
 * Holds per-call totals for one named remote procedure call: call count, total milliseconds and
 * retry count. Add and Subtract combine two metrics field by field and keep the left operand's
 * name. SubtractList uses Subtract to turn two snapshots of a metric list into the activity
 * between them, matching entries by name without regard to case.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Remote procedure call (RPC) metrics
    /// </summary>
    public struct AFRpcMetric : System.IEquatable<AFRpcMetric>
    {
        /// <summary>
        /// An empty RPC metric with a count of 0 and milliseconds of 0.
        /// </summary>
        public static readonly AFRpcMetric Empty = new AFRpcMetric();

        /// <summary>
        /// Chaining to this() zero-initializes the struct so its auto-properties can be assigned in
        /// the constructor.
        /// </summary>
        internal AFRpcMetric(string name = null, long count = 0, double milliseconds = 0, long retryCount = 0) : this()
        {
            Name = name;
            Count = count;
            Milliseconds = milliseconds;
            RetryCount = retryCount;
        }

        /// <summary>
        /// The name of the remote procedure call
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The amount of calls.
        /// </summary>
        public long Count { get; private set; }

        /// <summary>
        /// Total duration (all calls combined) of the remote procedure call in milliseconds.
        /// </summary>
        /// <remarks>The duration includes retry attempts.</remarks>
        public double Milliseconds { get; private set; }

        /// <summary>
        /// The average duration of the remote procedure call.
        /// </summary>
        public double MillisecondsPerCall
        {
            get 
            {
                // A zero count returns 0 rather than dividing; otherwise, for example, 30 ms over
                // 6 calls gives 5.
                if (Count == 0)
                {
                    return 0;    
                }

                return Milliseconds / (double)Count;
            }
        }

        /// <summary>
        /// The number of retry attempts.
        /// </summary>
        public long RetryCount { get; private set; }

        /// <summary>
        /// The other metric's name is ignored, so adding metrics with different names keeps this
        /// one's name.
        /// </summary>
        public AFRpcMetric Add(AFRpcMetric other)
        {
            return new AFRpcMetric()
            {
                Name = this.Name,
                Count = this.Count + other.Count,
                Milliseconds = this.Milliseconds + other.Milliseconds,
                RetryCount = this.RetryCount + other.RetryCount
            };
        }

        public AFRpcMetric Subtract(AFRpcMetric other)
        {
            return new AFRpcMetric()
            {
                Name = this.Name,
                Count = this.Count - other.Count,
                Milliseconds = this.Milliseconds - other.Milliseconds,
                RetryCount = this.RetryCount - other.RetryCount
            };
        }

        /// <summary>
        /// For each left entry, returns its value minus the right entry of the same name, or the
        /// left entry unchanged when the right list has no such name, keeping only results with a
        /// positive count. For example, left Get with 10 calls and 50 ms minus right get with 4
        /// calls and 20 ms gives Get with 6 calls and 30 ms. A null right list returns the left
        /// list itself, unfiltered; a null left list returns null.
        /// </summary>
        public static IList<AFRpcMetric> SubtractList(IList<AFRpcMetric> lhs, IList<AFRpcMetric> rhs)
        {
            if (rhs == null)
            {
                return lhs;
            }

            if (lhs == null)
            {
                return null;
            }

            // Dictionary.Add throws if the right list has two names that are equal ignoring case,
            // or a null name.
            IDictionary<string, AFRpcMetric> rhsDict = new Dictionary<string, AFRpcMetric>(rhs.Count, System.StringComparer.OrdinalIgnoreCase);
            foreach (AFRpcMetric rhsItem in rhs)
            {
                rhsDict.Add(rhsItem.Name, rhsItem);   
            }

            List<AFRpcMetric> result = new List<AFRpcMetric>();
            foreach (AFRpcMetric lhsItem in lhs)
            {
                AFRpcMetric rhsItem;
                if (!rhsDict.TryGetValue(lhsItem.Name, out rhsItem))
                {
                    rhsItem = AFRpcMetric.Empty;
                }

                AFRpcMetric metric = lhsItem - rhsItem;
                if (metric.Count > 0)
                {
                    result.Add(metric);   
                }
            }

            return result;
        }

        /// <summary>
        /// Keys are case-insensitive, and duplicate or null names throw, as in SubtractList.
        /// </summary>
        public static IDictionary<string, AFRpcMetric> ToDictionary(IList<AFRpcMetric> metrics)
        {
            if (metrics == null)
            {
                throw new System.ArgumentNullException("metrics");
            }

            Dictionary<string, AFRpcMetric> result = new Dictionary<string, AFRpcMetric>(metrics.Count, System.StringComparer.OrdinalIgnoreCase);
            foreach (AFRpcMetric metric in metrics)
            {
                result.Add(metric.Name, metric);    
            }

            return result;
        }

        /// <summary>
        /// Checks for equality between this instance and the given instance
        /// </summary>
        [DebuggerStepThrough]
        public bool Equals(AFRpcMetric obj)
        {
            return AFSupport.StringCompare(obj.Name, Name, true) &&
                obj.Count == this.Count &&
                obj.Milliseconds == this.Milliseconds &&
                obj.RetryCount == this.RetryCount;
        }

        /// <summary>
        /// Checks for equality between this instance and the given instance
        /// </summary>
        [DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            return obj is AFRpcMetric && Equals((AFRpcMetric)obj);
        }

        /// <summary>
        /// Computes hash code for this instance
        /// </summary>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            // The name is upper-cased so names that differ only in letter case hash alike; a null
            // or empty name is left out of the hash.
            if (!string.IsNullOrEmpty(Name))
            {
                return AFSupport.CombineHashCodes(Name.ToUpperInvariant(), Count, Milliseconds, RetryCount);   
            }

            return AFSupport.CombineHashCodes(Count, Milliseconds, RetryCount);
        }

        public static AFRpcMetric operator -(AFRpcMetric lhs, AFRpcMetric rhs)
        {
            return lhs.Subtract(rhs);   
        }

        public static AFRpcMetric operator +(AFRpcMetric lhs, AFRpcMetric rhs)
        {
            return lhs.Add(rhs);   
        }

        [DebuggerStepThrough]
        public static bool operator ==(AFRpcMetric lhs, AFRpcMetric rhs)
        {
            return lhs.Equals(rhs);
        }

        [DebuggerStepThrough]
        public static bool operator !=(AFRpcMetric lhs, AFRpcMetric rhs)
        {
            return !lhs.Equals(rhs);
        }
    }
}
