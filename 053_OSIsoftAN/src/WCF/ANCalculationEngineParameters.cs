/*
 * Holds the calculation engine's tuning values as a serializable contract whose fields start from
 * the Default constants. SetDefaults runs in the constructor and, through OnDeserializing, before
 * a stream is read, so any member absent from incoming data keeps its default rather than zero or
 * null. Setters drop out-of-range or null input without throwing. Getters substitute the default
 * when a stored value is out of range, which covers values that arrive by deserialization and
 * never pass a setter. Equals compares what the getters return, and ToString lists those values
 * one per line.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Holds a set of parameters which affect the calculation behaviour
    /// </summary>
    [DataContract]
    internal class ANCalculationEngineParameters : IExtensibleDataObject, IEquatable<ANCalculationEngineParameters>
    {
        /// <summary>
        /// Initialises a new instance of ANCalculationEngineParameters with default values
        /// </summary>
        public ANCalculationEngineParameters()
        {
            // DefaultEvaluationThreadCount is max(2, processor count): 8 on an 8-core machine, 2
            // on a single-core one.
            SetDefaults();
        }

        /// <summary>
        /// Default Calculation Engine parameters
        /// </summary>
        public static readonly int DefaultEvaluationThreadCount = Math.Max(2, Environment.ProcessorCount);

        /// <summary>
        /// Default Calculation Wait time
        /// </summary>
        public static readonly double DefaultCalculationWaitTimeInSeconds = 5.0;

        /// <summary>
        /// Default Evaluation Partition Size
        /// </summary>
        public static readonly int DefaultEvaluationPartitionSize = 10000;

        /// <summary>
        /// Default AutoBackfilling state
        /// </summary>
        public static readonly bool DefaultAutoBackfillingEnabled = true;

        /// <summary>
        /// Default AutoRecalculation state
        /// </summary>
        public static readonly bool DefaultAutoRecalculationEnabled = true;

        /// <summary>
        /// Default CreateFuturePIPointsForAmbiguousOutputTimes state
        /// </summary>
        public static readonly bool DefaultCreateFuturePIPointsForAmbiguousOutputTimes = true;
        /// <summary>
        /// Default Max Allowed AutoRecalculation Span in Days
        /// </summary>
        public static readonly int DefaultMaxAllowedAutoRecalculationSpanInDays = 180;

        /// <summary>
        /// Default AutoRecalculation Min-WaitTime
        /// </summary>
        public static readonly double DefaultAutoRecalculationMinWaitTimeInSeconds = 60.0;

        /// <summary>
        /// Default AutoRecalculation Ignore-Time
        /// </summary>
        public static readonly double DefaultAutoRecalculationIgnoreTimeInSeconds = 30.0;

        /// <summary>
        /// AutoRecalculation Min-WaitTime Lower Limit
        /// </summary>
        public static readonly double AutoRecalculationMinWaitTimeLowerLimitInSeconds = 0.0;

        /// <summary>
        /// AutoRecalculation Min-WaitTime Upper Limit
        /// </summary>
        public static readonly double AutoRecalculationMinWaitTimeUpperLimitInSeconds = 900.0;

        /// <summary>
        /// AutoRecalculation Ignore-Time Lower Limit
        /// </summary>
        public static readonly double AutoRecalculationIgnoreTimeLowerLimitInSeconds = 0.0;

        /// <summary>
        /// Default parameters
        /// </summary>
        public static ANCalculationEngineParameters Default
        {
            get
            {
                // Each read builds a new instance, so changing the returned object does not affect
                // later reads of Default.
                return new ANCalculationEngineParameters();
            }

        }

        /// <summary>
        /// Auto Backfilling: on / off
        /// </summary>
        public bool AutoBackfillingEnabled
        {
            get { return _autoBackfillEnabled; }
            set { _autoBackfillEnabled = value; }
        }

        /// <summary>
        /// Auto Recalculation: on / off
        /// </summary>
        public bool AutoRecalculationEnabled
        {
            get { return _autoRecalculationEnabled; }
            set { _autoRecalculationEnabled = value; }
        }

        /// <summary>
        /// Max Allowed Auto Recalculation Span In Days
        /// It can't be exceed the range of [1, int(Timespan.MaxValue.Days)]
        /// </summary>
        public int MaxAllowedAutoRecalculationSpanInDays
        {
            get
            {
                // Example: a stored 0 or -5 reads as 180; TimeSpan.MaxValue.Days is 10675199, so
                // anything above that also reads as 180.
                if (_maxAllowedAutoRecalculationSpanInDays <= 0 ||
                    (_maxAllowedAutoRecalculationSpanInDays > TimeSpan.MaxValue.Days))
                {
                    return DefaultMaxAllowedAutoRecalculationSpanInDays;
                }
                return _maxAllowedAutoRecalculationSpanInDays;
            }

            set
            {
                // Out-of-range assignments are dropped without an exception, keeping the previous
                // value.
                if (value > 0 &&
                    value <= TimeSpan.MaxValue.Days)
                {
                    _maxAllowedAutoRecalculationSpanInDays = value;
                }
            }
        }

        /// <summary>
        /// Auto Recalculation: Min Waiting Time
        /// Its range is restricted to be [AutoRecalculationMinWaitTimeLowerLimitInSeconds, AutoRecalculationMinWaitTimeUpperLimitInSeconds]
        /// </summary>
        public double AutoRecalculationMinWaitTimeInSeconds
        {
            get
            {
                // Negated comparisons make NaN, which fails every comparison, fall back too; a
                // stored 1000 exceeds the 900 upper limit and reads as 60.
                if (!(_autoRecalculationMinWaitTime >= AutoRecalculationMinWaitTimeLowerLimitInSeconds) ||
                    !(_autoRecalculationMinWaitTime <= AutoRecalculationMinWaitTimeUpperLimitInSeconds))
                {
                    return DefaultAutoRecalculationMinWaitTimeInSeconds;
                }
                return _autoRecalculationMinWaitTime;
            }

            set
            {
                // NaN and values outside [0, 900] are ignored and the field keeps its earlier
                // value.
                if (value >= AutoRecalculationMinWaitTimeLowerLimitInSeconds &&
                    value <= AutoRecalculationMinWaitTimeUpperLimitInSeconds)
                {
                    _autoRecalculationMinWaitTime = value;
                }
            }
        }

        /// <summary>
        /// Auto Recalculation: Ignore Time
        /// min >= 0
        /// </summary>
        public double AutoRecalculationIgnoreTimeInSeconds
        {
            get
            {
                // There is no upper limit; a negative or NaN stored value reads as the 30-second
                // default.
                if (!(_autoRecalculationIgnoreTime >= AutoRecalculationIgnoreTimeLowerLimitInSeconds))
                {
                    return DefaultAutoRecalculationIgnoreTimeInSeconds;
                }
                return _autoRecalculationIgnoreTime;
            }

            set
            {
                // Negative and NaN assignments are ignored.
                if (value >= AutoRecalculationIgnoreTimeLowerLimitInSeconds)
                {
                    _autoRecalculationIgnoreTime = value;
                }
            }
        }

        /// <summary>
        /// FuturePIPointCreation: CreateFuturePIPointsForAmbiguousOutputTimes
        /// </summary>
        public bool CreateFuturePIPointsForAmbiguousOutputTimes
        {
            get { return _createFuturePIPointsForAmbiguousOutputTimes; }
            set { _createFuturePIPointsForAmbiguousOutputTimes = value; }
        }

        /// <summary>
        /// CalculationWaitTime.
        /// min >= 0
        /// max is implementation detail and depends on the implementation
        /// </summary>
        public double CalculationWaitTimeInSeconds
        {
            get
            {
                // The negation catches NaN as well as negatives; both read as the 5-second
                // default.
                if (!(_waitTime >= 0.0))
                {
                    return DefaultCalculationWaitTimeInSeconds;
                }

                return _waitTime;
            }
            set
            {
                // Negative and NaN assignments are ignored.
                if (value >= 0.0)
                {
                    _waitTime = value;
                }
            }
        }

        /// <summary>
        /// DataCacheConfiguration
        /// </summary>
        public ANDataCacheConfiguration DataCacheConfiguration
        {
            get
            {
                // A null field, which deserialization can produce, is replaced with the default
                // and stored, so later reads return that stored object.
                if (_dataCacheConfiguration == null)
                {
                    _dataCacheConfiguration = ANDataCacheConfiguration.Default;
                }

                return _dataCacheConfiguration;
            }
            set
            {
                // Null assignments are ignored and the current configuration stays.
                if (value != null)
                {
                    _dataCacheConfiguration = value;
                }
            }
        }

        /// <summary>
        /// LoadShedding Parameters
        /// </summary>
        public ANLoadSheddingParameters LoadSheddingParameters
        {
            get
            {
                if (_loadSheddingParameters == null)
                {
                    // Same stored fallback as DataCacheConfiguration.
                    _loadSheddingParameters = ANLoadSheddingParameters.Default;
                }

                return _loadSheddingParameters;
            }
            set
            {
                if (value != null)
                {
                    _loadSheddingParameters = value;
                }
            }
        }

        /// <summary>
        /// The configuration of writing parameters
        /// </summary>
        public ANDataWriterConfiguration DataWriterConfiguration
        {
            get
            {
                // Unlike the two properties above, the fallback is not stored: a null field stays
                // null and each read returns ANDataWriterConfiguration.Default.
                return _dataWriterConfiguration ?? ANDataWriterConfiguration.Default;
            }
            set
            {
                if (value != null)
                {
                    _dataWriterConfiguration = value;
                }
            }
        }

        /// <summary>
        /// EvaluationPartitionSize.
        /// max is implementation detail and depends on the implementation.
        /// From command line option we can only write values from [10, 5,000]
        /// when ApplyDataChangesFromArchive is used.
        /// </summary>
        public int EvaluationPartitionSize
        {
            get
            {
                // Only non-positive values fall back to 10000; with no upper bound, a configured
                // 50000 reads back unchanged.
                if (_evaluationPartitionSize <= 0)
                {
                    return DefaultEvaluationPartitionSize;
                }
                return _evaluationPartitionSize;
            }
            set
            {
                //no upper bound here.
                if (value > 0)
                {
                    _evaluationPartitionSize = value;
                }
            }
        }

        /// <summary>
        /// EvaluationThreadCount.
        /// </summary>
        public int NumberEvaluationThreads
        {
            get
            {
                if (_numberEvaluationThreads <= 0)
                {
                    // Zero or negative counts read as max(2, processor count).
                    return DefaultEvaluationThreadCount;
                }
                return _numberEvaluationThreads;
            }
            set
            {
                // Zero and negative assignments are ignored.
                if (value > 0)
                {
                    _numberEvaluationThreads = value;
                }
            }
        }

        /// <summary>
        /// Extension data
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // Same reference short-circuits before the type check.
            if (ReferenceEquals(this, obj))
                return true;
            // as yields null for any other type, so such objects compare unequal.
            ANCalculationEngineParameters other = obj as ANCalculationEngineParameters;
            if (other == null)
                return false;
            return Equals(other);
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Only the wait time feeds the hash; equal objects share the getter's wait time, so
            // this agrees with Equals, though many unequal objects share a hash.
            return CalculationWaitTimeInSeconds.GetHashCode();
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Values are read through the getters, so out-of-range stored values are printed as
            // their defaults.
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(String.Format("AutoBackfillingEnabled:{0}", AutoBackfillingEnabled));
            builder.AppendLine(String.Format("AutoRecalculationEnabled:{0}", AutoRecalculationEnabled));
            builder.AppendLine(String.Format("Auto-Recalculation Min WaitTime:{0} s", AutoRecalculationMinWaitTimeInSeconds));
            builder.AppendLine(String.Format("Auto-Recalculation Ignore Time:{0} s", AutoRecalculationIgnoreTimeInSeconds));
            builder.AppendLine(String.Format("Max Allowed Auto-Recalculation Span In Days:{0}", MaxAllowedAutoRecalculationSpanInDays));
            builder.AppendLine(String.Format("CreateFuturePIPointsForAmbiguousOutputTimes:{0}", CreateFuturePIPointsForAmbiguousOutputTimes));
            builder.AppendLine(String.Format("Calculation WaitTime:{0} s", CalculationWaitTimeInSeconds));
            builder.AppendLine(String.Format("Evaluation Thread Count:{0}", NumberEvaluationThreads));
            builder.AppendLine(String.Format("Evaluation Partition Count:{0}", EvaluationPartitionSize));
            builder.AppendLine(String.Format("DataCache Configuration:{0}", DataCacheConfiguration.ToString()));
            builder.AppendLine(String.Format("LoadShedding Parameters:{0}", LoadSheddingParameters.ToString()));
            builder.AppendLine(String.Format("DataWriter Configuration:{0}", DataWriterConfiguration.ToString()));
            return builder.ToString();
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ANCalculationEngineParameters other)
        {
            // Compares getter results rather than raw fields: stored minimum wait times of 1000
            // and 60 are equal because both read as 60. Doubles are compared exactly, nested
            // configurations use their own Equals, and ExtensionData is not compared.
            if (other == null ||
                CalculationWaitTimeInSeconds != other.CalculationWaitTimeInSeconds ||
                EvaluationPartitionSize != other.EvaluationPartitionSize ||
                NumberEvaluationThreads != other.NumberEvaluationThreads ||
                !DataCacheConfiguration.Equals(other.DataCacheConfiguration) ||
                AutoBackfillingEnabled != other.AutoBackfillingEnabled ||
                AutoRecalculationEnabled != other.AutoRecalculationEnabled ||
                MaxAllowedAutoRecalculationSpanInDays != other.MaxAllowedAutoRecalculationSpanInDays ||
                AutoRecalculationMinWaitTimeInSeconds != other.AutoRecalculationMinWaitTimeInSeconds ||
                AutoRecalculationIgnoreTimeInSeconds != other.AutoRecalculationIgnoreTimeInSeconds ||
                CreateFuturePIPointsForAmbiguousOutputTimes != other.CreateFuturePIPointsForAmbiguousOutputTimes ||
                !LoadSheddingParameters.Equals(other.LoadSheddingParameters) ||
                !DataWriterConfiguration.Equals(other.DataWriterConfiguration))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so this hook restores defaults before
        /// the fields are read; members missing from the stream keep them.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            SetDefaults();
        }

        /// <summary>
        /// Each data field needs a line here, otherwise it deserializes as zero or null when absent
        /// from the stream and depends on its getter's fallback.
        /// </summary>
        private void SetDefaults()
        {
            _autoBackfillEnabled = DefaultAutoBackfillingEnabled;
            _autoRecalculationEnabled = DefaultAutoRecalculationEnabled;
            _maxAllowedAutoRecalculationSpanInDays = DefaultMaxAllowedAutoRecalculationSpanInDays;
            _autoRecalculationMinWaitTime = DefaultAutoRecalculationMinWaitTimeInSeconds;
            _autoRecalculationIgnoreTime = DefaultAutoRecalculationIgnoreTimeInSeconds;
            _createFuturePIPointsForAmbiguousOutputTimes = DefaultCreateFuturePIPointsForAmbiguousOutputTimes;
            _dataCacheConfiguration = ANDataCacheConfiguration.Default;
            _waitTime = DefaultCalculationWaitTimeInSeconds;
            _loadSheddingParameters = ANLoadSheddingParameters.Default;
            _evaluationPartitionSize = DefaultEvaluationPartitionSize;
            _numberEvaluationThreads = DefaultEvaluationThreadCount;
            _dataWriterConfiguration = ANDataWriterConfiguration.Default;
        }

        /// <summary>
        /// The explicit Name values fix each wire name to the public property's name, so renaming a
        /// private field does not change the contract.
        /// </summary>
        [DataMember(Name = "AutoBackfillingEnabled")]
        private bool _autoBackfillEnabled;

        [DataMember(Name = "AutoRecalculationEnabled")]
        private bool _autoRecalculationEnabled;

        [DataMember(Name = "MaxAllowedAutoRecalculationSpanInDays")]
        private int _maxAllowedAutoRecalculationSpanInDays;

        [DataMember(Name = "AutoRecalculationMinWaitTimeInSeconds")]
        private double _autoRecalculationMinWaitTime;

        [DataMember(Name = "AutoRecalculationIgnoreTimeInSeconds")]
        private double _autoRecalculationIgnoreTime;

        [DataMember(Name = "CalculationWaitTimeInSeconds")]
        private double _waitTime;
        /// <summary>
        /// From command line option we can only write values from [10, 5,000]
        /// when ApplyDataChangesFromArchive is used.
        /// But it could be larger since the limit can be removed manually
        /// by changing abacus.exe.config file.
        /// </summary>
        [DataMember(Name = "EvaluationPartitionSize")]
        private int _evaluationPartitionSize;

        [DataMember(Name = "DataCacheConfiguration")]
        private ANDataCacheConfiguration _dataCacheConfiguration;

        [DataMember(Name = "LoadSheddingParameters")]
        private ANLoadSheddingParameters _loadSheddingParameters;

        [DataMember(Name = "DataWriterConfiguration")]
        private ANDataWriterConfiguration _dataWriterConfiguration;

        [DataMember(Name = "CreateFuturePIPointsForAmbiguousOutputTimes")]
        private bool _createFuturePIPointsForAmbiguousOutputTimes;

        [DataMember(Name = "NumberEvaluationThreads")]
        private int _numberEvaluationThreads;
    }
}
