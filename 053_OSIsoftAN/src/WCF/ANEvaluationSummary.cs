using OSIsoft.AN.Analysis;
using OSIsoft.AN.Analysis.Calculation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace OSIsoft.AN.WCF
{
    // contains statistics for the specified Analysis object. Analysis stats are the number of executions, 
    // the duration of the execution, the trigger times and execution times. Some analysis contain children analysis,
    // these will be labeled ChildrenSummary.
    /// <summary>
    /// Structure to hold information about Analysis Evaluation Statistics
    /// </summary>
    [DataContract]
    internal class ANEvaluationSummary : IEquatable<ANEvaluationSummary>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ANEvaluationSummary"/> class.
        /// </summary>
        /// <param name="id">The analysis id</param>
        /// <param name="name">The analysis name</param>
        public ANEvaluationSummary(Guid id, string name)
        {
            Id = id;
            DisplayName = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANEvaluationSummary"/> class.
        /// </summary>
        /// <param name="id">The analysis id</param>
        /// <param name="name">The analysis name</param>
        /// <param name="count">Number of times the analysis was evaluated.</param>
        /// <param name="duration">Time it took to evaluate the analysis</param>
        /// <param name="firstTrigger">The first trigger time</param>
        /// <param name="lastTrigger">The last trigger time</param>
        /// <param name="elapsed">Average Evaluation time in Milliseconds</param>
        /// <param name="lag">Trigger latency in Milliseconds</param>
        /// <param name="analysisCount">Number of Evaluations impacted by analysis.</param>
        public ANEvaluationSummary(Guid id, string name, int count, TimeSpan duration,
            DateTime firstTrigger, DateTime lastTrigger, ANSummaryValue<double> elapsed,
            ANSummaryValue<double> lag, ANSummaryValue<int> analysisCount)
        {
            Id = id;
            DisplayName = name;
            Count = count;
            Duration = duration;
            FirstTriggerTime = firstTrigger;
            LastTriggerTime = lastTrigger;
            ElapsedMilliSeconds = elapsed;
            EvaluationLagMilliSeconds = lag;
            AnalysisCount = analysisCount;
        }

        /// <summary>
        /// This copies only the values taken by the public constructor. Callers must set the
        /// evaluation counts and last result themselves.
        /// </summary>
        private ANEvaluationSummary(ANEvaluationSummary summary, IEnumerable<ANEvaluationSummary> children) : this(summary.Id, summary.DisplayName, summary.Count, summary.Duration, summary.FirstTriggerTime, summary.LastTriggerTime, summary.ElapsedMilliSeconds, summary.EvaluationLagMilliSeconds, summary.AnalysisCount)
        {
            // Copying into a new list means later changes to the caller's sequence do not reach
            // this summary. A null sequence means no children.
            ChildrenSummary = new List<ANEvaluationSummary>(children ?? Enumerable.Empty<ANEvaluationSummary>()); //Child could be null
        }

        #region public properties

        /// <summary>
        /// Gets the Id of the analysis
        /// </summary>
        [DataMember]
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the name of the analysis.
        /// </summary>
        [DataMember]
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the number of times the analysis was evaluated.
        /// </summary>
        [DataMember]
        public int Count { get; private set; }

        /// <summary>
        /// Gets the first trigger time.
        /// </summary>
        [DataMember]
        public DateTime FirstTriggerTime { get; private set; }

        /// <summary>
        /// Gets the last trigger time.
        /// </summary>
        [DataMember]
        public DateTime LastTriggerTime { get; private set; }

        /// <summary>
        /// Gets the total duration it took to evaluate the analysis.
        /// </summary>
        [DataMember]
        public TimeSpan Duration { get; private set; }

        /// <summary>
        /// String representation of EvaluationStatus of last evaluation
        /// </summary>
        [DataMember]
        public string LastEvaluationStatus { get; private set; }
        /// <summary>
        /// String representation of the last evaluation detail
        /// </summary>
        [DataMember]
        public string LastEvaluationDetail { get; private set; }

        /// <summary>
        /// Gets the average Lag Time in Milliseconds.
        /// </summary>
        public double AverageLagMilliSeconds => EvaluationLagMilliSeconds.Average;

        /// <summary>
        /// Last Lag time in Milliseconds.
        /// </summary>
        public double LastLagMilliSeconds => EvaluationLagMilliSeconds.LastValue;

        /// <summary>
        /// Gets the average time in Milliseconds that the analysis took to evaluate.
        /// </summary>
        public double AverageElapsedMilliSeconds => ElapsedMilliSeconds.Average;


        /// <summary>
        /// Last Elapsed time in Milliseconds.
        /// </summary>
        public double LastElapsedMilliSeconds => ElapsedMilliSeconds.LastValue;

        /// <summary>
        /// AverageTriggerMilliSeconds.
        /// </summary>
        public double AverageTriggerMilliSeconds
        {
            get
            {
                // don't want to throw Divide by 0 exceptions
                if (Count <= 1) //Need two or more to get an average time span. (2nd through nth - 1)
                {
                    return 0;
                }
                else
                {
                    // N triggers span N-1 intervals, so the span is divided by Count - 1. Example:
                    // Count 5, first trigger at 0 s and last at 8 s gives 8000 / 4 = 2000 ms.
                    return (LastTriggerTime.Subtract(FirstTriggerTime).TotalMilliseconds / (Count - 1));
                }
            }
        }

        /// <summary>
        /// AverageEvaluationCount.
        /// </summary>
        public int AverageAnalysisCount => AnalysisCount.Average;

        /// <summary>
        /// SuccessCount. Or the total evaluation count if not exists (e.g. for PA notification delivery metric)
        /// </summary>
        public int SuccessCount
        {
            get
            {
                // Without per-status counts, every evaluation counts as a success, so Error and
                // Skip report 0 and Success reports Count.
                if(_evaluationCounts ==null)
                {
                    return Count;
                }
                // The array is indexed by the numeric EvaluationStatus value, so it must be long
                // enough to hold the Success, Error and Skipped slots, or this throws
                // IndexOutOfRangeException.
                return _evaluationCounts[(int)EvaluationStatus.Success];
            }

        }
        /// <summary>
        /// ErrorCount
        /// </summary>
        public int ErrorCount
        {
            get
            {
                if (_evaluationCounts == null)
                {
                    return 0;
                }
                return _evaluationCounts[(int)EvaluationStatus.Error];
            }
        }

        /// <summary>
        /// SkipCount
        /// </summary>
        public int SkipCount
        {
            get
            {
                if (_evaluationCounts == null)
                {
                    return 0;
                }
                return _evaluationCounts[(int)EvaluationStatus.Skipped];
            }
        }
        /// <summary>
        /// ChildrenSummary
        /// </summary>
        public IList<ANEvaluationSummary> ChildrenSummary
        {
            get
            {
                // A null field falls back to an empty value, so callers can read Count and index
                // children without a null check.
                return _childrenSummary ?? Array<ANEvaluationSummary>.Empty;
            }
            set
            {
                _childrenSummary = value;
            }
        }

        /// <summary>
        /// The backing fields are the serialized members, not the ChildrenSummary property, so
        /// after deserialization this field can be null.
        /// </summary>
        [DataMember]
        IList<ANEvaluationSummary> _childrenSummary;

        [DataMember]
        int[] _evaluationCounts;
        #endregion

        #region private properties

        /// <summary>
        /// Elapsed time in Milliseconds metrics
        /// </summary>
        [DataMember]
        internal ANSummaryValue<double> ElapsedMilliSeconds { get; private set; }

        /// <summary>
        /// Trigger latency data
        /// </summary>
        [DataMember]
        internal ANSummaryValue<double> EvaluationLagMilliSeconds { get; private set; }

        /// <summary>
        /// Analysis impact metrics.
        /// </summary>
        [DataMember]
        internal ANSummaryValue<int> AnalysisCount { get; private set; }
        #endregion

        #region public methods
        /// <summary>
        /// Creates a new ANEvaluationSummary with an updated ChildrenSummary.
        /// </summary>
        /// <param name="childrenSummary"> list of child objects acid.</param>
        /// <returns>Updated ANEvaluationSummary</returns>
        public ANEvaluationSummary WithChildrenSummary(IEnumerable<ANEvaluationSummary> childrenSummary)
        {
            // The object initializer runs after the copy constructor, which does not carry the
            // counts or the last result. The counts array is shared with this instance, not
            // copied.
            return new ANEvaluationSummary(this, childrenSummary)
            {
                _evaluationCounts = _evaluationCounts,
                LastEvaluationStatus = LastEvaluationStatus,
                LastEvaluationDetail = LastEvaluationDetail
            };
        }

        /// <summary>
        /// Updates the ANEvaluationSummary with EvaluationCounts and LastResult
        /// </summary>
        /// <param name="evaluationCounts">total counts per status. indexed by status value</param>
        /// <param name="lastStatus">last evaluation status</param>
        /// <param name="lastDetail">detail of last evaluation. error message or skip reason</param>
        /// <returns>Updated ANEvaluationSummary</returns>
        public ANEvaluationSummary WithEvaluationCounts(Int32[] evaluationCounts,
            EvaluationStatus lastStatus, string lastDetail)
        {
            // This changes this instance and returns it, unlike WithChildrenSummary, which builds
            // a new one. The caller's array is stored by reference, so later writes to that array
            // show up in this summary.
            _evaluationCounts = evaluationCounts;
            LastEvaluationStatus = lastStatus.ToString();
            LastEvaluationDetail = lastDetail;
            return this;
        }
        /// <summary>
        /// Tests if the value of 2 ANEvaluationSummary are equal.
        /// </summary>
        /// <param name="other">Other value to check against.</param>
        /// <returns>true if all values are equal.</returns>
        public bool Equals(ANEvaluationSummary other)
        {
            // A null counts array and an empty one compare as equal. A null DisplayName on this
            // instance throws here.
            if (other == null || !Id.Equals(other.Id) || !DisplayName.Equals(other.DisplayName)
                || Count != other.Count || !Duration.Equals(other.Duration)
                || !FirstTriggerTime.Equals(other.FirstTriggerTime) || !LastTriggerTime.Equals(other.LastTriggerTime)
                || !ElapsedMilliSeconds.Equals(other.ElapsedMilliSeconds) || !EvaluationLagMilliSeconds.Equals(other.EvaluationLagMilliSeconds)
                || !AnalysisCount.Equals(other.AnalysisCount) || ChildrenSummary.Count != other.ChildrenSummary.Count
                || LastEvaluationStatus != other.LastEvaluationStatus ||
                LastEvaluationDetail != other.LastEvaluationDetail || 
                !(_evaluationCounts ?? Array.Empty<int>()).SequenceEqual(other._evaluationCounts ?? Array.Empty<int>()))
            {
                return false;
            }

            // The earlier Count check keeps this index in range for the other list. Children are
            // compared in order, so the same children in a different order are not equal.
            for (int i = 0; i < ChildrenSummary.Count; i++)
            {
                if (!ChildrenSummary[i].Equals(other.ChildrenSummary[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a string with all the values of the summary along with their labels.
        /// </summary>
        /// <returns>the value as a string</returns>
        public override String ToString()
        {
            StringBuilder output = new StringBuilder();
            // Doubled braces print a literal brace. It opens the block here and closes it on the
            // AnalysisCount line.
            output.AppendLine($"{{Name:{DisplayName}");
            output.AppendLine($"Id:{Id}");
            output.AppendLine($"Count:{Count}");
            output.AppendLine($"Duration:{Duration}");
            output.AppendLine($"FirstTrigger:{ANDateTimeHelperFunctions.ToPIFormatString(FirstTriggerTime)}");
            output.AppendLine($"LastTrigger:{ANDateTimeHelperFunctions.ToPIFormatString(LastTriggerTime)}");
            output.AppendLine($"Elapsed:[{ElapsedMilliSeconds}]");
            output.AppendLine($"Lag:[{EvaluationLagMilliSeconds}]");
            // The per-status lines print only when counts were supplied. The array must cover all
            // three status indexes.
            if (_evaluationCounts != null)
            {
                output.AppendLine($"EvaluationCounts:[Success:{_evaluationCounts[(int)EvaluationStatus.Success]} Error:{_evaluationCounts[(int)EvaluationStatus.Error]} Skipped:{_evaluationCounts[(int)EvaluationStatus.Skipped]}]");
                output.AppendLine($"LastEvaluationStatus:{LastEvaluationStatus}");
                output.AppendLine($"LastEvaluationDetail:{LastEvaluationDetail}");
            }
            output.AppendLine($"{nameof(AnalysisCount)}:[{AnalysisCount}]}}");
            return output.ToString();
        }

        /// <summary>
        /// Checks if ANEvaluationSummary is equal to another ANEvaluationSummary.
        /// </summary>
        /// <param name="obj">the other ANEvaluationSummary to check against.</param>
        /// <returns>returns if it is equal.</returns>
        public override Boolean Equals(Object obj)
        {
            // Anything that is not an ANEvaluationSummary becomes null and so compares unequal.
            return Equals(obj as ANEvaluationSummary);
        }

        /// <summary>
        /// Overrides GetHashCode. Returns the Id as the hashcode.
        /// </summary>
        /// <returns>Returns the hashcode of the summary.</returns>
        public override Int32 GetHashCode()
        {
            // guids hashed.
            return Id.GetHashCode();
        }
        #endregion
    }
}
