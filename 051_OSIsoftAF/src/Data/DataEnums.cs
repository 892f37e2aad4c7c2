using System;
using System.ComponentModel;

namespace OSIsoft.AF.Data
{
   /// <summary>
   /// Specifies how the boundaries of a time range are treated.
   /// </summary>
   [TypeConverter( typeof( AFEnumConverter ) )]
   public enum AFBoundaryType
   {
      /// <summary>
      /// Values inside the time range.
      /// </summary>
      Inside = 0,
      /// <summary>
      /// Values outside the time range.
      /// </summary>
      Outside = 1,
      /// <summary>
      /// Interpolated values at the boundaries.
      /// </summary>
      Interpolated = 2
   }

   /// <summary>
   /// Specifies whether updates are buffered.
   /// </summary>
   public enum AFBufferOption
   {
      /// <summary>
      /// Do not buffer.
      /// </summary>
      DoNotBuffer = 0,
      /// <summary>
      /// Buffer if possible.
      /// </summary>
      BufferIfPossible = 1,
      /// <summary>
      /// Buffer.
      /// </summary>
      Buffer = 2
   }

   /// <summary>
   /// Specifies the basis of a summary calculation.
   /// </summary>
   [TypeConverter( typeof( AFEnumConverter ) )]
   public enum AFCalculationBasis
   {
      /// <summary>
      /// Time weighted.
      /// </summary>
      TimeWeighted = 0,
      /// <summary>
      /// Event weighted.
      /// </summary>
      EventWeighted = 1,
      /// <summary>
      /// Time weighted, continuous.
      /// </summary>
      TimeWeightedContinuous = 2,
      /// <summary>
      /// Time weighted, discrete.
      /// </summary>
      TimeWeightedDiscrete = 3,
      /// <summary>
      /// Event weighted, excluding the most recent event.
      /// </summary>
      EventWeightedExcludeMostRecentEvent = 4,
      /// <summary>
      /// Event weighted, excluding the earliest event.
      /// </summary>
      EventWeightedExcludeEarliestEvent = 5,
      /// <summary>
      /// Event weighted, including both ends.
      /// </summary>
      EventWeightedIncludeBothEnds = 6
   }

   /// <summary>
   /// Specifies how a data cache is updated.
   /// </summary>
   public enum AFDataCacheUpdateOption
   {
      /// <summary>
      /// Updated by a data pipe.
      /// </summary>
      DataPipe = 0,
      /// <summary>
      /// Updated manually.
      /// </summary>
      Manual = 1,
      /// <summary>
      /// Updated manually by range.
      /// </summary>
      ManualRange = 2,
      /// <summary>
      /// Updated manually, the values of a range replacing those cached (as ManualRange).
      /// </summary>
      Replace = ManualRange
   }

   /// <summary>
   /// Specifies the event horizon mode.
   /// </summary>
   [TypeConverter( typeof( AFEnumConverter ) )]
   public enum AFEventHorizonMode
   {
      /// <summary>
      /// Time offset.
      /// </summary>
      TimeOffset = 0,
      /// <summary>
      /// Time offset with an outside event.
      /// </summary>
      TimeOffsetWithOutsideEvent = 1,
      /// <summary>
      /// End of stream.
      /// </summary>
      EndOfStream = 2,
      /// <summary>
      /// Events are delivered in time order only: an event at or before the end of the last
      /// retrieval is dropped, so no event arrives out of order.
      /// </summary>
      ForwardOnly = 3,
      /// <summary>
      /// Events up to the newest one of the data (next newer recorded value).
      /// </summary>
      NNR = 4,
      /// <summary>
      /// Events as they change.
      /// </summary>
      OnChange = 5,
      /// <summary>
      /// Events at the pipe's heartbeat.
      /// </summary>
      Heartbeat = 6,
      /// <summary>
      /// Events up to the current time.
      /// </summary>
      Now = 7
   }

   /// <summary>
   /// Specifies how a value is retrieved relative to a time.
   /// </summary>
   [TypeConverter( typeof( AFEnumConverter ) )]
   public enum AFRetrievalMode
   {
      /// <summary>
      /// Automatic.
      /// </summary>
      Auto = 0,
      /// <summary>
      /// At or before the time.
      /// </summary>
      AtOrBefore = 1,
      /// <summary>
      /// Before the time.
      /// </summary>
      Before = 6,
      /// <summary>
      /// At or after the time.
      /// </summary>
      AtOrAfter = 2,
      /// <summary>
      /// After the time.
      /// </summary>
      After = 7,
      /// <summary>
      /// Interpolated at the time.
      /// </summary>
      Interpolated = 3,
      /// <summary>
      /// Exactly at the time.
      /// </summary>
      Exact = 4,
      /// <summary>
      /// The current value, whatever the time.
      /// </summary>
      Current = 5,
      /// <summary>
      /// The value the data reference's own retrieval settings give for the time.
      /// </summary>
      ByTime = 8
   }

   /// <summary>
   /// Specifies the sample type.
   /// </summary>
   [TypeConverter( typeof( AFEnumConverter ) )]
   public enum AFSampleType
   {
      /// <summary>
      /// Recorded values of an expression.
      /// </summary>
      ExpressionRecordedValues = 0,
      /// <summary>
      /// Interval.
      /// </summary>
      Interval = 1
   }

   /// <summary>
   /// Specifies the summary types.
   /// </summary>
   [Flags]
   [TypeConverter( typeof( AFEnumConverter ) )]
   public enum AFSummaryTypes
   {
      /// <summary>
      /// No summary.
      /// </summary>
      None = 0,
      /// <summary>
      /// Total.
      /// </summary>
      Total = 0x0001,
      /// <summary>
      /// Average.
      /// </summary>
      Average = 0x0002,
      /// <summary>
      /// Minimum.
      /// </summary>
      Minimum = 0x0004,
      /// <summary>
      /// Maximum.
      /// </summary>
      Maximum = 0x0008,
      /// <summary>
      /// Range.
      /// </summary>
      Range = 0x0010,
      /// <summary>
      /// Standard deviation.
      /// </summary>
      StdDev = 0x0020,
      /// <summary>
      /// Population standard deviation.
      /// </summary>
      PopulationStdDev = 0x0040,
      /// <summary>
      /// Count.
      /// </summary>
      Count = 0x0080,
      /// <summary>
      /// Percent good.
      /// </summary>
      PercentGood = 0x2000,
      /// <summary>
      /// Total with units of measure.
      /// </summary>
      TotalWithUOM = 0x4000,
      /// <summary>
      /// All summary types.
      /// </summary>
      All = 0x60FF,
      /// <summary>
      /// All summary types for non-numeric values.
      /// </summary>
      AllForNonNumeric = Count | PercentGood
   }

   /// <summary>
   /// Specifies how the timestamp of a summary is calculated.
   /// </summary>
   public enum AFTimestampCalculation
   {
      /// <summary>
      /// Automatic.
      /// </summary>
      Auto = 0,
      /// <summary>
      /// Earliest time.
      /// </summary>
      EarliestTime = 1,
      /// <summary>
      /// Most recent time.
      /// </summary>
      MostRecentTime = 2
   }

   /// <summary>
   /// Specifies how values are updated.
   /// </summary>
   public enum AFUpdateOption
   {
      /// <summary>
      /// Replace.
      /// </summary>
      Replace = 0,
      /// <summary>
      /// Insert.
      /// </summary>
      Insert = 1,
      /// <summary>
      /// Do not replace.
      /// </summary>
      NoReplace = 2,
      /// <summary>
      /// Replace only.
      /// </summary>
      ReplaceOnly = 3,
      /// <summary>
      /// Insert without compression.
      /// </summary>
      InsertNoCompression = 5,
      /// <summary>
      /// Remove.
      /// </summary>
      Remove = 6
   }
}
