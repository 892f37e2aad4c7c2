/*
 * Pairs the events of two data sets by time and fits a least-squares line through them. Initialize
 * gathers times according to the join type, reads both sets at each time into a pair, and keeps
 * the pairs whose events are both good. It passes their values to FiniteCalculationResult, which
 * drops non-finite points and computes slope, intercept and correlation. Only Initialize fills the
 * pair list, so the collection does not change after it returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OSIsoft.PIDataServices.DataAccess;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// The events of an x set and a y set paired by time, in time order (see <see cref="JoinType"/>),
    /// with the regression line through the good pairs.
    /// </summary>
    public class PairDataSetCollection<TEventData, TEventDataSet> : IEnumerable<PairData<TEventData>>
        where TEventData : class, IEventData
        where TEventDataSet : EventDataSetBase<TEventData>
    {
        private readonly List<PairData<TEventData>> _pairs = new List<PairData<TEventData>>();

        public TEventDataSet XEventDataSet { get; private set; }

        public TEventDataSet YEventDataSet { get; private set; }

        public JoinType JoinType { get; private set; }

        public PairCalculationResults CalculationResult { get; private set; }

        public int Count
        {
            get { return _pairs.Count; }
        }

        public PairData<TEventData> this[int index]
        {
            get { return _pairs[index]; }
        }

        /// <summary>
        /// Pairs the two sets. Inner keeps the times at which both have an event (within the sets'
        /// time tolerance); Outer takes every time of either set and interpolates the other set
        /// there. Null sets give no pairs.
        /// </summary>
        public static PairDataSetCollection<TEventData, TEventDataSet> Initialize(TEventDataSet xEventDataSet, TEventDataSet yEventDataSet, JoinType joinType)
        {
            var result = new PairDataSetCollection<TEventData, TEventDataSet>
            {
                XEventDataSet = xEventDataSet,
                YEventDataSet = yEventDataSet,
                JoinType = joinType
            };

            // With a null set no pairs are made, but CalculationResult is still set further down
            // (Count 0, NaN values).
            if (xEventDataSet != null && yEventDataSet != null)
            {
                // The SortedSet drops duplicate times and keeps them ascending, so each time
                // yields one pair and pairs come out in time order.
                var times = new SortedSet<double>();
                foreach (TEventData x in xEventDataSet)
                {
                    // For Inner, an x time is kept only when y has an event near it; for Outer,
                    // every x time is kept.
                    if (joinType == JoinType.Outer || HasEventAt(yEventDataSet, x.Time))
                    {
                        times.Add(x.Time);
                    }
                }

                if (joinType == JoinType.Outer)
                {
                    foreach (TEventData y in yEventDataSet)
                    {
                        times.Add(y.Time);
                    }
                }

                foreach (double time in times)
                {
                    // Both sets are read at the same time through Interpolate, so under Outer a
                    // time taken from one set still gets an event from the other.
                    result._pairs.Add(new PairData<TEventData>(
                        xEventDataSet.Interpolate(time, InterpolateModes.None),
                        yEventDataSet.Interpolate(time, InterpolateModes.None)));
                }
            }

            var points = new List<DoublePair>();
            foreach (PairData<TEventData> pair in result._pairs)
            {
                // Only pairs whose events are both good feed the regression; the pair list itself
                // keeps the bad ones.
                if (pair.First.IsGood && pair.Second.IsGood)
                {
                    points.Add(new DoublePair { First = pair.First.Value, Second = pair.Second.Value });
                }
            }

            DoublePair[] array = points.ToArray();
            result.CalculationResult = FiniteCalculationResult(ref array, array.Length);
            return result;
        }

        private static bool HasEventAt(TEventDataSet set, double time)
        {
            int index = set.FindEventDataIndex(time);
            // A negative index counts as no event; otherwise the found event must lie strictly
            // within TimeTolerance of the time.
            return index >= 0 && Math.Abs(set[index].Time - time) < EventDataSetBase<TEventData>.TimeTolerance;
        }

        /// <summary>
        /// The least-squares line through the first count points whose coordinates are finite;
        /// the array is cut down to those points.
        /// </summary>
        public static PairCalculationResults FiniteCalculationResult(ref DoublePair[] points, int count)
        {
            var finite = new List<DoublePair>();
            if (points != null)
            {
                // The loop stops at count or at the array's end, whichever comes first, so a count
                // larger than the array does not overrun it.
                for (int i = 0; i < count && i < points.Length; i++)
                {
                    if (IsFinite(points[i].First) && IsFinite(points[i].Second))
                    {
                        finite.Add(points[i]);
                    }
                }
            }

            // The caller's array is replaced by the filtered one, so it sees only the finite
            // points.
            points = finite.ToArray();

            var result = new PairCalculationResults
            {
                Count = points.Length,
                Slope = double.NaN,
                Intercept = double.NaN,
                CorrelationCoefficient = double.NaN
            };
            // With fewer than two points, Count is set and the line values stay NaN.
            if (points.Length < 2)
            {
                return result;
            }

            // Two passes: the means first, then the sums of squared and cross deviations from
            // them.
            double meanX = 0, meanY = 0;
            foreach (DoublePair p in points)
            {
                meanX += p.First;
                meanY += p.Second;
            }

            meanX /= points.Length;
            meanY /= points.Length;

            double sxx = 0, syy = 0, sxy = 0;
            foreach (DoublePair p in points)
            {
                double dx = p.First - meanX;
                double dy = p.Second - meanY;
                sxx += dx * dx;
                syy += dy * dy;
                sxy += dx * dy;
            }

            // When sxx is zero (all x equal), everything stays NaN. When all y are equal, the
            // slope is 0 and the correlation NaN. Example: (1,2), (2,4), (3,6) give means 2 and 4,
            // sxx 2, sxy 4, syy 8, so slope 2, intercept 0 and correlation 4/√16 = 1.
            if (sxx > 0)
            {
                result.Slope = sxy / sxx;
                result.Intercept = meanY - result.Slope * meanX;
                result.CorrelationCoefficient = syy > 0 ? sxy / Math.Sqrt(sxx * syy) : double.NaN;
            }

            return result;
        }

        /// <summary>
        /// Both NaN and either infinity count as not finite.
        /// </summary>
        private static bool IsFinite(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        public IEnumerator<PairData<TEventData>> GetEnumerator()
        {
            return _pairs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
