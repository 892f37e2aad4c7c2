/*
 * Immutable tally of an operation's call count and total elapsed time; each Add returns a new
 * value, e.g. Count 2, Elapsed 3s plus 1s gives Count 3, Elapsed 4s.
 */
using System;

namespace OSIsoft.PI.Net
{
    public struct OperationMetric
    {
		public int Count { get; private set; }
	    public TimeSpan Elapsed { get; private set; }

	    internal OperationMetric Add(TimeSpan elapsedTime)
	    {
		    return new OperationMetric
		    {
			    Count = this.Count + 1,
			    Elapsed = this.Elapsed + elapsedTime
		    };
	    }

	    public OperationMetric Add(OperationMetric metric)
	    {
		    return new OperationMetric
		    {
			    Count = this.Count + metric.Count,
			    Elapsed = this.Elapsed + metric.Elapsed
		    };
	    }

	    public override string ToString()
	    {
		    return $"Count: {Count}; Elapsed: {Elapsed}";
	    }
    }
}
