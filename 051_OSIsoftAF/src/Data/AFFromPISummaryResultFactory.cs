/*
 * Turns PI summary results into wrappers that expose an AF summary type, a value and a
 * percent-good value. The shared factory maps each PI summary kind to an AF summary type and
 * builds one of two wrappers. A good wrapper stores the raw number, the percent good and a time,
 * and creates AFValues when asked. An error wrapper holds AFValues built up front from a PIStatus.
 * An error wrapper with summary type None and no percent-good value reports itself as a tag-level
 * error, which is exactly what CreateTagLevelError builds.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// Class responsible for creating PISummaryResultWrapper from pi data
    /// </summary>
    internal sealed class AFFromPISummaryResultFactory : ISummaryResultFactory<PISummaryResultWrapper>
    {
        #region Factory

        /// <summary>
        /// The factory holds no state, so this one shared instance serves every caller, and the
        /// private constructor prevents any other instance.
        /// </summary>
        public static AFFromPISummaryResultFactory Instance { get; } = new AFFromPISummaryResultFactory();

        private AFFromPISummaryResultFactory()
        {
        }

        #endregion Factory

        /// <summary>
        /// Minimum and maximum results are stamped at the time the extreme occurred, while the
        /// other result kinds are stamped at the interval end.
        /// </summary>
        public PISummaryResultWrapper CreateMinOrMax(int streamID,
                                   SummariesType type,
                                   System.DateTime startTime,
                                   System.DateTime endTime,
                                   double value,
                                   System.DateTime timestamp,
                                   double percentGood)
        {
            return new PISummaryGoodResultWrapper(GetSummaryType(type), value, percentGood, timestamp);
        }

        public PISummaryResultWrapper CreateRange(int streamID,
                                System.DateTime startTime,
                                System.DateTime endTime,
                                double value,
                                System.DateTime minTime,
                                System.DateTime maxTime,
                                double percentGood)
        {
            // Always labelled Range, independent of GetSummaryType, and stamped at the interval
            // end.
            return new PISummaryGoodResultWrapper(AFSummaryTypes.Range, value, percentGood, endTime);
        }

        public PISummaryResultWrapper CreateResult(int streamID,
                                 SummariesType type,
                                 System.DateTime startTime,
                                 System.DateTime endTime,
                                 double value,
                                 double percentGood)
        {
            return new PISummaryGoodResultWrapper(GetSummaryType(type), value, percentGood, endTime);
        }

        /// <summary>
        /// Maps the eight PI summary kinds one to one onto AF summary types; any other kind becomes
        /// None. An error wrapper typed None still does not count as a tag-level error while its
        /// percent-good value is non-null, so an unmapped kind in CreateError is not taken for one.
        /// </summary>
        private static AFSummaryTypes GetSummaryType(SummariesType type)
        {
            switch (type)
            {
                case SummariesType.Total:
                    return AFSummaryTypes.Total;
                case SummariesType.Average:
                    return AFSummaryTypes.Average;
                case SummariesType.Minimum:
                    return AFSummaryTypes.Minimum;
                case SummariesType.Maximum:
                    return AFSummaryTypes.Maximum;
                case SummariesType.Range:
                    return AFSummaryTypes.Range;
                case SummariesType.Stdev:
                    return AFSummaryTypes.StdDev;
                case SummariesType.PopulationStdev:
                    return AFSummaryTypes.PopulationStdDev;
                case SummariesType.Count:
                    return AFSummaryTypes.Count;
                default:
                    return AFSummaryTypes.None;
            }
        }

        /// <summary>
        /// Both values are stamped at endTime. When percent good could not be read, the
        /// percent-good slot gets its own AFValue built from the same status.
        /// </summary>
        public PISummaryResultWrapper CreateError(int streamID,
                                SummariesType type,
                                System.DateTime startTime,
                                System.DateTime endTime,
                                PIStatus status,
                                double percentGood)
        {
            AFValue errorValue = CreateErrorAFValue(status, endTime);
            AFValue percentGoodValue;
            // A negative percent good signals that it could not be fetched. For example, -1 makes
            // the percent-good slot carry the same error as the main value, while 75.0 gives a
            // good value of 75.0 at endTime.
            if (percentGood < 0.0) // there was a problem fetching percentgood
            {
                percentGoodValue = CreateErrorAFValue(status, endTime);
            }
            else
            {
                percentGoodValue = new AFValue(null, percentGood, endTime, null, AFValueStatus.Good);
            }
            return new PISummaryErrorResultWrapper(GetSummaryType(type), errorValue, percentGoodValue);
        }

        /// <summary>
        /// A tag-level error carries no summary type and no percent good, which are the two
        /// conditions IsTagLevelError tests.
        /// </summary>
        public PISummaryResultWrapper CreateTagLevelError(int streamID, PIStatus status)
        {
            // The error belongs to no interval, so it is stamped at AFTime.MinValue converted to a
            // DateTime.
            AFValue tagLevelError = CreateErrorAFValue(status, (System.DateTime)AFTime.MinValue);
            return new PISummaryErrorResultWrapper(AFSummaryTypes.None, tagLevelError, null);
        }

        /// <summary>
        /// Builds the value reported for a failed summary. For a non-null status, the no-data code
        /// becomes AF's NoData system state, and every other code is converted without a server
        /// being passed.
        /// </summary>
        private static AFValue CreateErrorAFValue(PIStatus status, System.DateTime time)
        {
            AFValue errorValue = null;
            if (status != null)
            {
                // no data found
                if (status.Code == -11032)
                {
                    errorValue = AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, time);
                }
                else
                {
                    // Other error codes become an exception value stamped at the given time.
                    errorValue = new AFValue(PIServer.ConvertPIStatusToException(null, status), time, null, AFValueStatus.Bad);
                }
            }
            else
            {
                errorValue = new AFValue(status, time, null, AFValueStatus.Bad);
            }
            return errorValue;
        }
    }

    /// <summary>
    /// A common view of one summary result, success or failure, so consumers can read the type, the
    /// value and the percent good without knowing which wrapper they hold.
    /// </summary>
    internal abstract class PISummaryResultWrapper
    {
        public abstract AFSummaryTypes SummaryType { get; }
        public abstract bool IsTagLevelError { get; }

        public abstract AFValue GetValue();

        public abstract AFValue GetPercentGoodValue();
    }

    internal class PISummaryGoodResultWrapper : PISummaryResultWrapper
    {
        public override AFSummaryTypes SummaryType { get; }
        public override bool IsTagLevelError => false;

        private readonly double _value;
        private readonly double _percentGood;
        private readonly AFTime _endTime;
        /// <summary>
        /// Keeps only the raw numbers and the time. The DateTime arguments passed by the factory
        /// convert implicitly to AFTime here.
        /// </summary>
        public PISummaryGoodResultWrapper(AFSummaryTypes summaryType, double value, double percentGood, AFTime endTime)
        {
            SummaryType = summaryType;
            _value = value;
            _percentGood = percentGood;
            _endTime = endTime;
        }

        /// <summary>
        /// Creates a new good AFValue at the stored time on every call, so two callers never
        /// receive the same instance.
        /// </summary>
        public override AFValue GetValue()
        {
            return AFValue.Create(null, _value, _endTime, null, AFValueStatus.Good, null);
        }

        public override AFValue GetPercentGoodValue()
        {
            return AFValue.Create(null, _percentGood, _endTime, null, AFValueStatus.Good, null);
        }
    }

    internal class PISummaryErrorResultWrapper : PISummaryResultWrapper
    {
        public override AFSummaryTypes SummaryType { get;}

        /// <summary>
        /// True only for the combination CreateTagLevelError builds: summary type None together
        /// with a null percent-good value.
        /// </summary>
        public override bool IsTagLevelError => SummaryType == AFSummaryTypes.None && _percentGoodValue == null;

        private readonly AFValue _value;
        private readonly AFValue _percentGoodValue;

        public PISummaryErrorResultWrapper(AFSummaryTypes summaryType, AFValue value, AFValue percentGood)
        {
            SummaryType = summaryType;
            _value = value;
            _percentGoodValue = percentGood;
        }

        public override AFValue GetValue()
        {
            return _value;
        }

        public override AFValue GetPercentGoodValue()
        {
            return _percentGoodValue;
        }
    }
}
