/*
 * Computes summaries for an attribute on the client by reading its recorded values over the time
 * range and then summarizing them with AFValues.Summaries. The constructor uses the calculation
 * basis to choose which recorded-value boundary to request and whether padding is needed.
 * QueryData and QueryDataAsync differ only in how the recorded values are fetched, and both pass
 * them to GenerateSummariesFromRecordedValues. For time-weighted bases, that method pads the list
 * with NoData values at the range ends so the summary spans the whole range. PackageError turns a
 * failure into bad values for each summary type, stamped at the range start.
 */
namespace OSIsoft.AF.Data.Query
{
  using System;
  using System.Collections.Generic;
  using System.Threading;
  using System.Threading.Tasks;
  using Asset;
  using Time;
  using UnitsOfMeasure;

  internal class SummariesFromRecordedValuesQuery : IAFRedirectedDataQuery<IDictionary<AFSummaryTypes, AFValues>>, IErrorPackager<IDictionary<AFSummaryTypes, AFValues>>
  {
    private readonly AFTimeRange _timeRange;

    private readonly OSIsoft.AF.Time.AFTimeSpan _summaryDuration;

    private readonly AFSummaryTypes _summaryType;

    private readonly AFCalculationBasis _calcBasis;

    private readonly AFTimestampCalculation _timeType;

    private readonly AFBoundaryType _recValsBoundaryType;

    private readonly bool _isTimeWeighted;

    private readonly bool _isTimeReversed;

    public SummariesFromRecordedValuesQuery(
      AFTimeRange timeRange,
      OSIsoft.AF.Time.AFTimeSpan summaryDuration,
      AFSummaryTypes summaryType,
      AFCalculationBasis calcBasis,
      AFTimestampCalculation timeType)
    {
      this._timeRange = timeRange;
      this._summaryDuration = summaryDuration;
      this._summaryType = summaryType;
      this._calcBasis = calcBasis;
      this._timeType = timeType;
      // A start later than the end marks a reversed range, and the padding below then checks the
      // two ends the other way round.
      this._isTimeReversed = timeRange.StartTime > timeRange.EndTime;
      // Event-weighted bases use only the values inside the range and get no padding; every other
      // basis is time-weighted, asks for Outside boundary values so values just past the ends are
      // included, and is padded below.
      switch (calcBasis)
      {
        case AFCalculationBasis.EventWeighted:
        case AFCalculationBasis.EventWeightedExcludeEarliestEvent:
        case AFCalculationBasis.EventWeightedExcludeMostRecentEvent:
        case AFCalculationBasis.EventWeightedIncludeBothEnds:
          this._recValsBoundaryType = AFBoundaryType.Inside;
          this._isTimeWeighted = false;
          break;
        default:
          this._recValsBoundaryType = AFBoundaryType.Outside;
          this._isTimeWeighted = true;
          break;
      }
    }

    public IDictionary<AFSummaryTypes, AFValues> QueryData(
      AFData data,
      AFDataProvider inputProvider,
      UOM desiredUOM)
    {
      if (data == null)
      {
        throw new ArgumentNullException(nameof (data));
      }
      // The recorded values are read with the boundary type chosen in the constructor; desiredUOM
      // is not passed on.
      AFValues srcDataValues = data.RecordedValuesInternal<AFValues>(AFDataCaller<AFValues>.Sync, this._timeRange, this._recValsBoundaryType, null, null, false, inputProvider);
      return this.GenerateSummariesFromRecordedValues(data.Attribute, srcDataValues);
    }

    public async Task<IDictionary<AFSummaryTypes, AFValues>> QueryDataAsync(
      AFData data,
      AFDataProvider inputProvider,
      UOM desiredUOM,
      CancellationToken cancellationToken)
    {
      if (data == null)
      {
        throw new ArgumentNullException(nameof (data));
      }
      AFValues srcDataValues = await data.RecordedValuesInternal<Task<AFValues>>(AFDataCaller<AFValues>.CreateAsync(cancellationToken), this._timeRange, this._recValsBoundaryType, null, null, false, inputProvider).ConfigureAwait(false);
      return this.GenerateSummariesFromRecordedValues(data.Attribute, srcDataValues);
    }

    private IDictionary<AFSummaryTypes, AFValues> GenerateSummariesFromRecordedValues(
      AFAttribute attribute,
      AFValues srcDataValues)
    {
      // A null result is treated as empty, which for a time-weighted basis becomes two NoData
      // values.
      if (srcDataValues == null)
      {
        srcDataValues = new AFValues();
      }
      if (this._isTimeWeighted)
      {
        // Fewer than two values cannot bound a time-weighted interval, so the list is padded to
        // reach both range ends.
        if (srcDataValues.Count < 2)
        {
          if (srcDataValues.Count < 1)
          {
            // Example: an empty read over 10:00 to 11:00 becomes NoData at 10:00 and NoData at
            // 11:00.
            srcDataValues.Add(AFValue.CreateSystemStateValue(attribute, AFSystemStateCode.NoData, this._timeRange.StartTime));
            srcDataValues.Add(AFValue.CreateSystemStateValue(attribute, AFSystemStateCode.NoData, this._timeRange.EndTime));
          }
          else
          {
            // A lone bad value that carries an exception is not summarized; the exception becomes
            // the result for the requested summary types over the range.
            if (srcDataValues.Count == 1 && (!srcDataValues[0].IsGood && srcDataValues[0].IsValueException))
            {
              return attribute.Data.BuildSummaryExceptionValuesCollections(srcDataValues[0].Value as Exception, this._summaryType, this._timeRange);
            }
            // In a reversed range the values run from the later start down to the earlier end, so
            // a value after EndTime gets NoData appended at EndTime, and a value before StartTime
            // gets NoData inserted ahead of it at StartTime.
            if (this._isTimeReversed)
            {
              var time = srcDataValues[0].Timestamp;
              if (time > _timeRange.EndTime)
              {
                srcDataValues.Add(AFValue.CreateSystemStateValue(attribute, AFSystemStateCode.NoData, this._timeRange.EndTime));
              }

              if (time < _timeRange.StartTime)
              {
                srcDataValues.Insert(0, AFValue.CreateSystemStateValue(attribute, AFSystemStateCode.NoData, this._timeRange.StartTime));
              }
            }
            else
            {
              var time = srcDataValues[0].Timestamp;

              // Example: for 10:00 to 11:00 with one value at 10:30, the list becomes NoData at
              // 10:00, the value at 10:30 and NoData at 11:00; a value exactly at 10:00 gets only
              // the end pad.
              if (time > _timeRange.StartTime)
              {
                srcDataValues.Insert(0, AFValue.CreateSystemStateValue(attribute, AFSystemStateCode.NoData, this._timeRange.StartTime));
              }

              if (time < _timeRange.EndTime)
              {
                srcDataValues.Add(AFValue.CreateSystemStateValue(attribute, AFSystemStateCode.NoData, this._timeRange.EndTime));
              }
            }
          }
        }
        else
        {
          // With two or more values, only the first and last timestamps are compared with the
          // range ends, and a pad is added only where the data falls short of an end.
          var start = srcDataValues[0].Timestamp;
          var end = srcDataValues[srcDataValues.Count - 1].Timestamp;
          if (this._isTimeReversed)
          {
            if (start < _timeRange.StartTime)
            {
              srcDataValues.Insert(0, AFValue.CreateSystemStateValue(attribute, AFSystemStateCode.NoData, this._timeRange.StartTime));
            }

            if (end > _timeRange.EndTime)
            {
              srcDataValues.Add(AFValue.CreateSystemStateValue(attribute, AFSystemStateCode.NoData, this._timeRange.EndTime));
            }
          }
          else
          {
            if (start > _timeRange.StartTime)
            {
              srcDataValues.Insert(0, AFValue.CreateSystemStateValue(attribute, AFSystemStateCode.NoData, this._timeRange.StartTime));
            }

            if (end < _timeRange.EndTime)
            {
              srcDataValues.Add(AFValue.CreateSystemStateValue(attribute, AFSystemStateCode.NoData, this._timeRange.EndTime));
            }
          }
        }
      }
      // Summarizes over the full range using the duration, types, basis and timestamp mode fixed
      // in the constructor.
      IDictionary<AFSummaryTypes, AFValues> results = srcDataValues.Summaries(this._timeRange, _summaryDuration, this._summaryType, this._calcBasis, this._timeType);
      foreach (var kvp in results)
      {
        // Ties each returned collection to the attribute.
        kvp.Value.SetAttribute(attribute, true);
      }
      return results;
    }

    public IDictionary<AFSummaryTypes, AFValues> PackageError(AFAttribute attribute, Exception ex)
    {
      // The exception itself is the value, stamped at the range start with Bad status.
      AFValue errorValue = new AFValue(
        attribute,
        ex,
        _timeRange.StartTime,
        null,
        AFValueStatus.Bad);

      return AFSummaryTypesHelper.PackageErrorValues(_summaryType, errorValue);
    }
  }
}
