using System;

namespace OSIsoft.AF.Data
{
   /// <summary>
   /// Options that describe several ways of retrieving values with the recorded, interpolated, plot, and analysis data methods.
   /// </summary>
   [Flags]
   public enum AFDataMethods : Int64
   {
      /// <summary>
      /// None of the methods are supported.
      /// </summary>
      None = 0,
      // Access methods
      /// <summary>
      /// Interpolated value at a specific timestamp.
      /// </summary>
      InterpolatedValue = 0x00000001,
      /// <summary>
      /// Supports generating values applying the traditional interpolation at a specific interval.
      /// </summary>
      InterpolatedValues = 0x00000002,
      /// <summary>
      /// Supports generating values applying the traditional interpolation at a set of specified timestamps.
      /// </summary>
      InterpolatedValuesAtTimes = 0x00000004,
      /// <summary>
      /// Recorded value at a specific timestamp.
      /// </summary>
      RecordedValue = 0x00000010,
      /// <summary>
      /// Recorded values over a time range.
      /// </summary>
      RecordedValues = 0x00000020,
      /// <summary>
      /// Recorded Values with maximum count to be retrieved.
      /// </summary>
      RecordedValuesByCount = 0x00000040,
      /// <summary>
      /// Values suitable for plotting over a number of intervals.
      /// </summary>
      PlotValues = 0x00000080,
      /// <summary>
      /// Supports the retrieval of annotation values.  
      /// </summary>
      Annotations = 0x00000100,
      /// <summary>
      /// Recorded values at the requested timestamps.
      /// </summary>
      RecordedValuesAtTimes = 0x00000200,
      /// <summary>
      /// A summary with a single summary type.
      /// </summary>
      Summary = 0x00001000,
      /// <summary>
      /// A summary with multiple summary types (such as the average, minimum, maximum, etc.).
      /// </summary>
      Summaries = 0x00002000,
      /// <summary>
      /// A FilteredSummaries method for a single attribute.
      /// </summary>
      Filters = 0x00010000,
      /// <summary>
      /// A FilteredSummaries method for multiple attributes.
      /// </summary>
      FilteredSummaries = 0x00020000,
      /// <summary>
      /// Updating a single value.
      /// </summary>
      UpdateValue = 0x00100000,
      /// <summary>
      /// Updating multiple values (used for buffering).
      /// </summary>
      UpdateValues = 0x00200000,
      /// <summary>
      /// Enables buffering on this attribute.
      /// </summary>
      Buffering = 0x00400000,
      /// <summary>
      /// Support Subscribe/Unsubscribe as a DataPipe.
      /// </summary>
      DataPipe = 0x01000000,
      /// <summary>
      /// Retrieving future values.
      /// </summary>
      Future = 0x02000000,
      /// <summary>
      /// Supports asynchronous calls.
      /// </summary>
      Asynchronous = 0x04000000,
      /// <summary>
      /// Replaces a range.
      /// </summary>
      ReplaceRange = 0x08000000,
      /// <summary>
      /// Replaces the values of a time range with new values (delete and write in one call).
      /// </summary>
      ReplaceValues = 0x10000000,
      /// <summary>
      /// Supports values of any type, not only numeric ones.
      /// </summary>
      AnyType = 0x20000000,
      // Methods the PI Point data reference (044) reports that have no counterpart above (new
      // flags), and the names it gives to methods above.
      /// <summary>
      /// Recorded values of a time range that is not aligned to the data (ad hoc).
      /// </summary>
      RecordedValuesAdHoc = 0x0000000100000000,
      /// <summary>
      /// A summary over an ad hoc time range.
      /// </summary>
      SummaryAdHoc = 0x0000000200000000,
      /// <summary>
      /// Deletes a value.
      /// </summary>
      DeleteValue = 0x0000000400000000,
      /// <summary>
      /// Deletes values.
      /// </summary>
      DeleteValues = 0x0000000800000000,
      /// <summary>
      /// Deletes the values of an ad hoc time range.
      /// </summary>
      DeleteValuesAdHoc = 0x0000001000000000,
      /// <summary>
      /// Deletes the values of a range and replaces them.
      /// </summary>
      DeleteReplaceValues = 0x0000002000000000,
      /// <summary>
      /// Methods of the data reference's own kind.
      /// </summary>
      Custom = 0x0000004000000000,
      FutureData = Future,
      GetRecordedValue = RecordedValue,
      GetRecordedValues = RecordedValues,
      GetPlotValues = PlotValues
   }
}
