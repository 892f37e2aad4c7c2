using System;
using System.Collections.Generic;
using OSIsoft.PI.Net.Diagnostics;
using OSIsoft.PI.Net.Interop;
using OSIsoft.PI.Net.Base;
using System.Collections;
using System.Linq.Expressions;

namespace OSIsoft.PI.Net
{
    #region Summaries
    /// <summary>
    /// Calculation basis for summaries
    /// </summary>
    public enum CalculationBasis
    {
        /// <summary>
        /// Time Weighted calculation
        /// </summary>
        TimeWeighted = (int)PICalculationType.TimeWeighted,
        //
        // Recorded Data with PIUnits_type, Convert
        // method should be used on a scalar output 
        // with multiple UOMs (e.g drop count could 
        // mean drops per second or drop per minute)
        //
        /// <summary>
        /// Arithmetic calculation
        /// </summary>
        EventWeighted = (int)PICalculationType.EventWeighted,
        /// <summary> 
        /// Computes the integral of the time-weighted values:
        /// (TimeWeighted * time span covered by the interval).
        /// This calculation is to find an estimate of the total
        /// amount of what was measured or accumulated since the
        /// beginning of an interval.
        /// </summary>
        AccumulatedWeight = (int)PICalculationType.AccumulatedWeight,
        //
        // Recorded data summing or accumulate PIUnits_type, 
        // gives TimeWeighted * time_span covered by the interval
        //
        /// <summary>
        /// Computes the TimeWeighted Average over 
        /// the interval ignoring the MissingVal and 
        /// ConstantVal and returns 0.0.
        /// </summary>
        IntegratedSampling = (int)PICalculationType.IntegratedSampling,
        /// <summary>
        /// Computes the PctFilter value over the specified
        /// Interval. Interpolates from
        /// FromRAW to PctFilter. Remainder of interval gets
        /// PctFilter value. The Filter value is as defined in
        /// the current filter context.
        /// </summary>
        PctFilter = (int)PICalculationType.PctFilter,
        /// <summary>
        /// Computes PctFilter over the specified
        /// Interval. Interpolates from FromRAW to
        /// PctFilter. Remainder of interval gets PctFilter
        /// value. This differs from PctFilter, because
        /// Rel_PctFilter_val uses the Filter value that is
        /// stored in prop_Filter_value table.
        /// </summary>
        RelPctFilter = (int)PICalculationType.RelPctFilter,
        /// <summary>
        /// Computes the TimeWeighted StdDev over the
        /// specified Interval. Interpolates from
        /// FromRAW to PctFilter. Remainder of interval gets
        /// PctFilter value. The Filter value is as defined in
        /// the current filter context.
        /// </summary>
        TimeStd = (int)PICalculationType.TimeStd,
        /// <summary> 
        /// Computes the TimeWeighted PopStdDev over the
        /// specified Interval. Interpolates from
        /// FromRAW to PctFilter. Remainder of interval gets
        /// PctFilter value. The Filter value is as defined in
        /// the current filter context.
        /// </summary>
        TimePopStd = (int)PICalculationType.TimePopStd,
        /// <summary> 
        /// Computes the Simple Average over the specified
        /// interval, ignoring the MissingVal and ConstantVal
        /// and returns 0.0.
        /// </summary>
        TimeTotal = (int)PICalculationType.TimeTotal,
        /// <summary> 
        /// Computes the TimeWeighted Average Percent over
        /// the specified Interval from FromRAW to
        /// Pct_Of_Interval. Remainder of interval returns 0.0.
        /// </summary>
        PctGood = (int)PICalculationType.PctGood,
        /// <summary> 
        /// Computes the TimeWeighted Screened Average over
        /// the specified Interval using the specified
        /// Screen value (The Filter value is as defined in the
        /// current filter context), ignoring the MissingVal
        /// and ConstantVal and returns 0.0.
        /// </summary>
        ScreenedSampling = (int)PICalculationType.ScreenedSampling,
        /// <summary> 
        /// Computes the TimeWeighted Squared Mean over
        /// the specified Interval, ignoring the MissingVal and
        /// ConstantVal and returns 0.0.
        /// </summary>
        SquareMean = (int)PICalculationType.SquareMean,
        /// <summary> 
        /// Calculation cannot be performed due to
        /// insufficient data.
        /// </summary>
        InsufficientData = (int)PICalculationType.InsufficientData,
        /// <summary>
        /// Arithmetic Summary Calculations
        ///
        /// Computes the Arithmetic (Simple) Average over
        /// the specified Interval.
        /// </summary>
        Average = (int)PICalculationType.Average,
        /// <summary> 
        /// Computes the Arthmetic (Simple) Minimum over
        /// the specified Interval.
        /// </summary>
        Minimum = (int)PICalculationType.Minimum,
        /// <summary> 
        /// Computes the Arthmetic (Simple) Maximum over
        /// the specified Interval.
        /// </summary>
        Maximum = (int)PICalculationType.Maximum,
        /// <summary> 
        /// Computes the Arithmetic (Simple) Range over
        /// the specified Interval.
        /// </summary>
        Range = (int)PICalculationType.Range,
        /// <summary> 
        /// Computes the Arithmetic (Simple) StdDev over
        /// the specified Interval.
        /// </summary>
        Std = (int)PICalculationType.Std,
        /// <summary> 
        /// Computes the Arithmetic (Simple) PopStdDev
        /// over the specified Interval.
        /// </summary>
        PopStd = (int)PICalculationType.PopStd,
        /// <summary> 
        /// Computes the Arithmetic (Total) Total over the
        /// specified Interval.
        /// </summary>
        Total = (int)PICalculationType.Total,
        /// <summary> 
        /// Computes the Arithmetic (Simple) Count over the
        /// specified Interval
        /// </summary>
        Count = (int)PICalculationType.Count,
        /// <summary> 
        /// Computes the Arithmetic (Simple) Percent of
        /// Good over the specified Interval.
        /// </summary>
        DurationGood = (int)PICalculationType.DurationGood,
        /// <summary> 
        /// Computes the Arithmetic (Simple) Percent of
        /// Bad over the specified Interval.
        /// </summary>
        DurationBad = (int)PICalculationType.DurationBad,
        /// <summary> 
        /// Computes the Percent of Total over the specified
        /// Interval.
        /// </summary>
        PctGoodValue = (int)PICalculationType.PctGoodValue,
        /// <summary> 
        /// Computes the TimeWeighted Mominal O/C over the
        /// specified Interval.
        /// NOTE: Not supported yet.
        /// </summary>
        NominalOC = (int)PICalculationType.NominalOC,
        /// <summary> 
        /// Computes the TimeWeighted Mominal C/O over the
        /// specified Interval.
        /// NOTE: Not supported yet.
        /// </summary>
        NominalCO = (int)PICalculationType.NominalCO,
        /// <summary> 
        /// Computes the TimeWeighted Mominal CHANGED over
        /// the specified Interval.
        /// NOTE: Not supported yet.
        /// </summary>
        NominalChange = (int)PICalculationType.NominalChange,
        /// <summary>
        /// Computes the ArithMominal O/C over the
        /// specified Interval.
        /// NOTE: Not supported yet.
        /// </summary>
        ArithNominalOC = (int)PICalculationType.ArithNominalOC,
        /// <summary> 
        /// Computes the ArithMominal C/O over the
        /// specified Interval.
        /// NOTE: Not supported yet.
        /// </summary>
        ArithNominalCO = (int)PICalculationType.ArithNominalCO,
        /// <summary> 
        /// Computes the Arith Mominal CHANGED over the
        /// specified Interval.
        /// NOTE: Not supported yet.
        /// </summary>
        ArithNominalChange = (int)PICalculationType.ArithNominalChange,
        /// <summary>
        /// Delta has no XML summary, unlike the other members.
        /// </summary>
        Delta = (int)PICalculationType.Delta
    }
    /// <summary>
    /// Interface abstracting functions common to sampled and other types of summaries.
    /// </summary>
    public partial class SummaryBehavior
    {
        #region events to retrieve summaries on
        IList<DateTime> _dateTimes;
        IList<int> _intervals;
        bool _reverseOrder = false;
        SummariesType _type;
        CalculationBasis _calculation;
        #endregion
        
        #region Public Members

        /// <summary>
        /// Gets or sets the associated timestamps since start of boundary to cover interval.
        /// </summary>
        public IList<DateTime> Times
        {
            get { return _dateTimes; }
            set { _dateTimes = value; }
        }

        /// <summary>
        /// Gets or sets the associated timestamps since start of boundary to cover interval.
        /// </summary>
        public IList<int> Intervals
        {
            get { return _intervals; }
            set { _intervals = value; }
        }

        /// <summary>
        /// Reverses the order.
        /// </summary>
        public bool ReverseOrder
        {
            get { return _reverseOrder; }
            set { _reverseOrder = value; }
        }

        /// <summary>
        /// Gets or sets the summaries type.
        /// </summary>
        public SummariesType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Gets or sets the summaries calculation basis.
        /// </summary>
        public CalculationBasis Calculation
        {
            get { return _calculation; }
            set { _calculation = value; }
        }
        #endregion

        #region Internal Members
        /// <summary>
        /// Converts the managed Intervals list to a native buffer; the caller must dispose the
        /// result.
        /// </summary>
        internal unsafe IntervalBuffer GetIntervals()
        {
            return GetNativeIntervals(_intervals);
        }
        #endregion
    }

    /// <summary>
    /// Represents abstract behavioral aspect of summaries calculation
    /// </summary>
    public abstract class SampleSummaryBehavior : SummaryBehavior
    {
        /// <summary>
        /// Gets the mode of the sampling call.
        /// </summary>
        public abstract int CallMode { get;}
        #region Internal Members
        internal abstract TimeBuffer GetSampleTimes();
        /// <summary>
        /// By default this returns an empty buffer, for behaviours that have no sample intervals.
        /// </summary>
        internal virtual IntervalBuffer GetSampleIntervals()
        {
            return new IntervalBuffer();
        }
        #endregion
    }

    /// <summary>
    /// Computes summaries sampled on the recorded values.
    /// </summary>
    public partial class RecordedValuesSampleSummaryBehavior : SampleSummaryBehavior
    {
        /// <summary>
        /// Gets the mode of the sampling call.
        /// </summary>
        public override int CallMode { get { return 0; } }
    }

    /// <summary>
    /// Computes summaries sampled on time intervals.
    /// </summary>
    public partial class IntervalSampleSummaryBehavior : SampleSummaryBehavior
    {
        /// <summary>
        /// Gets the mode of the sampling call.
        /// </summary>
        public override int CallMode { get { return 1; } }

        /// <summary>
        /// According to the summary, these values are in hundredths of a second.
        /// </summary>
        IList<int> _sampleIntervals;
        /// <summary> 
        /// Performs summary calculations based a sampled time interval
        /// and will return a summary object for each sample. Raw and 
        /// Interpolated events are the underlying basis for the calculations.    
        ///                 
        /// The Time Intervals to sample over. Calculations occur on time boundaries
        ///  with SampleIntervals giving the values in Time Seconds (0.01's of a second).
        /// For each pair of sampled times, an entry will be returned containg the summary for that interval.
        /// </summary>        
        public IList<int> SampleIntervals
        {
            get { return _sampleIntervals; }
            set { this._sampleIntervals = value; }
        }

        IList<DateTime> _sampleTimes = null;
        /// <summary>
        /// Performs summary calculations based a sampled time interval
        /// and will return a summary object for each sample. Raw and 
        /// Interpolated events are the underlying basis for the calculations.    
        ///                 
        /// The Time Intervals to sample over. Calculations occur on time boundaries
        /// with SampleIntervals giving the values in Time Seconds (0.01's of a second).
        /// For each pair of sampled times, an entry will be returned containg the summary for that interval.
        /// </summary>
        public IList<DateTime> SampleTimes
        {
            get { return _sampleTimes; }
            set { this._sampleTimes = value; }
        }
        internal override IntervalBuffer GetSampleIntervals()
        {
            // Only this subclass sends real sample intervals; the others send the empty default
            // buffer.
            return SummaryBehavior.GetNativeIntervals(this._sampleIntervals);
        }
    }

    /// <summary>
    /// Computes summaries sampled with a minimum sample time.
    /// </summary>
    public partial class MinSampleTimeSampleSummaryBehavior : SampleSummaryBehavior
    {
        /// <summary>
        /// Gets the mode of the sampling call.
        /// </summary>
        public override int CallMode { get { return 2; } }

        TimeSpan _minSampleTime;
        /// <summary>
        /// Performs summary calculations based a sampled time interval
        /// and will return a summary object for each sample. Raw and 
        /// Interpolated events are the underlying basis for the calculations.    
        ///                 
        /// The Time Intervals to sample over. Calculations occur on time boundaries
        ///  with SampleIntervals giving the values in Time Seconds (0.01's of a second).
        /// For each pair of sampled times, an entry will be returned containg the summary for that interval.
        /// </summary>        
        public TimeSpan MinSampleTime
        {
            get { return _minSampleTime; }
            set { this._minSampleTime = value; }
        }
    }
    #endregion
}
