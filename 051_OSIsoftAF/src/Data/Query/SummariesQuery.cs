/*
 * Supplies summary values for attributes in three ways: directly from a data reference, through a
 * single attribute's AFData.Summaries call, or in bulk for a list of attributes. The requested
 * summary types are held in an AFSummaryTypesHelper, which gives the types to ask of the data
 * reference and converts its results back to the requested ones. Results from a data reference are
 * then post-processed for units and attribute ownership. The bulk path looks up a public static
 * ListGetSummaries method on the data reference's type by reflection and falls back to one call
 * per attribute when that method is not there.
 */
namespace OSIsoft.AF.Data.Query
{
  using System;
  using System.Collections.Generic;
  using System.Reflection;
  using System.Threading;
  using System.Threading.Tasks;
  using Asset;
  using Measurement;
  using PI;
  using Time;
  using UnitsOfMeasure;

  internal class SummariesQuery : BulkableSummariesQuery, IAFDataReferenceQuery<IDictionary<AFSummaryTypes, AFValues>>, IErrorPackager<IDictionary<AFSummaryTypes, AFValues>>
  {
    private readonly AFTimeRange _timeRange;
    private readonly OSIsoft.AF.Time.AFTimeSpan _summaryDuration;
    private readonly AFSummaryTypesHelper _summaryHelper;
    private readonly AFCalculationBasis _calcBasis;
    private readonly AFTimestampCalculation _timeType;

    public SummariesQuery(AFTimeRange timeRange, OSIsoft.AF.Time.AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
    {
      // A zero value means no summary type was requested, so it is rejected up front.
      if (summaryType == 0)
      {
        throw new ArgumentOutOfRangeException(nameof(summaryType));
      }
      this._timeRange = timeRange;

      _summaryDuration = summaryDuration;
      _summaryHelper = new AFSummaryTypesHelper(summaryType);
      _calcBasis = calcBasis;
      _timeType = timeType;
    }

    public IDictionary<AFSummaryTypes, AFValues> QuerySourceDataReference(
      AFAttribute attribute,
      AFDataReference dataReference,
      AFDataProvider inputProvider,
      UOM desiredUOM)
    {
      if (attribute == null)
      {
        throw new ArgumentNullException(nameof (attribute));
      }
      if (dataReference == null)
      {
        throw new ArgumentNullException(nameof (dataReference));
      }
      IDictionary<AFSummaryTypes, AFValues> results;
      // The thread data provider is set only for the duration of the call and is restored when the
      // using block ends.
      using (AFDataProvider.SetThreadDataProvider(inputProvider))
      {
        results = dataReference.Summaries(this._timeRange, this._summaryDuration, this._summaryHelper.DataReferenceSummaries, this._calcBasis, this._timeType);
      }
      this.PostProcessResults(attribute, dataReference, results);
      return results;
    }

    public async Task<IDictionary<AFSummaryTypes, AFValues>> QuerySourceDataReferenceAsync(
      AFAttribute attribute,
      AFDataReference dataReference,
      AFDataProvider inputProvider,
      UOM desiredUOM,
      CancellationToken cancellationToken)
    {
      if (attribute == null)
      {
        throw new ArgumentNullException(nameof (attribute));
      }
      if (dataReference == null)
      {
        throw new ArgumentNullException(nameof (dataReference));
      }
      IDictionary<AFSummaryTypes, AFValues> results;
      Task<IDictionary<AFSummaryTypes, AFValues>> sourceTask;
      using (AFDataProvider.SetThreadDataProvider(inputProvider))
      {
        // Only the start of SummariesAsync runs while the provider is set; the await comes after
        // the using block has ended.
        sourceTask = dataReference.SummariesAsync(this._timeRange, this._summaryDuration, this._summaryHelper.DataReferenceSummaries, this._calcBasis, this._timeType, cancellationToken);
      }
      results = await sourceTask.ConfigureAwait(false);
      this.PostProcessResults(attribute, dataReference, results);
      return results;
    }

    private void PostProcessResults(
      AFAttribute attribute,
      AFDataReference dataReference,
      IDictionary<AFSummaryTypes, AFValues> results)
    {
      // Converts the data reference's summary types back to the requested ones first, so the
      // checks below see the requested keys such as TotalWithUOM.
      _summaryHelper.ConvertDataReferenceSummariesResults(results);

      // When a client-side summary has already converted results to the attribute's unit, only
      // TotalWithUOM is adjusted, into the time-integrated unit of the attribute's default UOM or,
      // failing that, the data reference's UOM; otherwise the attribute is set on each collection
      // and ConvertSummaryValues is applied.
      if ((results as ClientSideSummary<AFValues>)?.IsAttributeUomConverted ?? false)
      {
        // This is the result of the unit conversion after executing dataReference.Summaries
        if (_summaryHelper.IsSet(AFSummaryTypes.TotalWithUOM))
        {
          IUomMapping timeIntegratedUomConv = (attribute.DefaultUOM ?? dataReference.UOM)?.UomMapping;
          if (timeIntegratedUomConv != null)
          {
            foreach (AFValue afValue in results[AFSummaryTypes.TotalWithUOM])
            {
              // Null values and values without unit support keep their measurement unchanged.
              if (!afValue.IsValueNull && afValue.SupportsUOM)
              {
                AFMeasurement measurement = afValue.Measurement;
                afValue.Measurement = timeIntegratedUomConv.GetTimeIntegratedUom(measurement.GetDoubleValue(), measurement.Status, measurement.AdditionalInfo);
              }
            }
          }
        }
      }
      else
      {
        foreach (var kvp in results)
        {
          kvp.Value.SetAttribute(attribute, true);
        }
        AFData.ConvertSummaryValues(results, this._calcBasis, attribute, false);
      }
    }

    public override IDictionary<AFSummaryTypes, AFValues> MakeSingleCall(AFAttribute attribute)
    {
      if (attribute == null)
      {
        throw new ArgumentNullException(nameof (attribute));
      }
      return attribute.Data.Summaries(_timeRange, _summaryDuration, _summaryHelper.RequestedSummaries, _calcBasis, _timeType);
    }

    public override IEnumerable<IDictionary<AFSummaryTypes, AFValues>> MakeBulkCall(
      IList<AFAttribute> attributes,
      PIPagingConfiguration pagingConfig)
    {
      // A null or empty list returns null rather than an empty sequence, and a single attribute
      // skips the bulk lookup.
      int count = attributes != null ? attributes.Count : 0;
      if (count == 0)
      {
        return null;
      }
      if (count == 1)
      {
        return new IDictionary<AFSummaryTypes, AFValues>[1]
        {
          this.MakeSingleCall(attributes[0])
        };
      }
      IEnumerable<IDictionary<AFSummaryTypes, AFValues>> results = null;
      // The first attribute's data reference decides the path for the whole list; if it is null,
      // results stay null and null is returned.
      AFDataReference dataReference = attributes[0].DataReference;
      if (dataReference != null)
      {
        MethodInfo method = null;
        // Bulk is tried only when the data reference supports multiple attributes and Summaries;
        // if no public static ListGetSummaries is found, this is traced and one call is made per
        // attribute.
        if ((dataReference.SupportedMethods & AFDataReferenceMethod.MultipleAttributes) != 0 && dataReference.IsSupportedDataMethod(AFDataMethods.Summaries, out bool _))
        {
          method = dataReference.GetType().GetMethod("ListGetSummaries", BindingFlags.Static|BindingFlags.Public);
          if (method == null)
          {
            AFAttributeList.TraceBulkMethodNotSupported(dataReference.Name);
          }
        }

        if (method == null)
        {
          List<IDictionary<AFSummaryTypes, AFValues>> resultSet = new List<IDictionary<AFSummaryTypes, AFValues>>();
          foreach (AFAttribute attribute in attributes)
          {
            resultSet.Add(this.MakeSingleCall(attribute));
          }
          results = resultSet;
        }
        else
        {
          try
          {
            // The order must match ListGetSummaries' parameters; the last slot is left null for
            // the method to fill with a flag that is read back after the call.
            object[] parameters = new object[8]
            {
              attributes,
              _timeRange,
              _summaryDuration,
              _summaryHelper.DataReferenceSummaries,
              _calcBasis,
              _timeType,
              pagingConfig,
              null
            };
            results = (method.Invoke(null, parameters) as IEnumerable<IDictionary<AFSummaryTypes, AFValues>>);
            // A false flag means the results are keyed by point and are wrapped to map them onto
            // the attributes; true means they already match the attributes and are converted in
            // place.
            bool needAttributeTransform = !(bool) parameters[parameters.Length - 1];
            if (results != null)
            {
              if (needAttributeTransform)
              {
                results = new PointToAttributeTransformEnumerable<IDictionary<AFSummaryTypes, AFValues>>(attributes, results, this);
              }
              else
              {
                int index = 0;
                foreach (IDictionary<AFSummaryTypes, AFValues> resultSet in results)
                {
                  this._summaryHelper.ConvertDataReferenceSummariesResults(resultSet);
                  // The index pairs each result set with the attribute at the same position, so
                  // the results must follow the attribute list's order.
                  AFData.ConvertSummaryValues(resultSet, this._calcBasis, attributes[index++], false);
                }
              }
            }
            return results;
          }
          catch (TargetInvocationException ex)
          {
            // Reflection wraps exceptions thrown by the invoked method, so the inner exception is
            // rethrown to give callers the method's own exception type.
            if (ex.InnerException != null)
            {
              throw ex.InnerException;
            }
            throw;
          }
        }
      }
      return results;
    }

    /// <summary>
    /// Errors from this query are stamped at the start of the range.
    /// </summary>
    public override AFTime ErrorTimeStamp => _timeRange.StartTime;

    public override AFSummaryTypesHelper SummaryHelper => _summaryHelper;

    public override AFDataMethods QueryDataMethod => AFDataMethods.Summaries;

    public override AFTimeRange TimeRangeToPartition => this._timeRange;

    protected override AFCalculationBasis CalculationBasis => this._calcBasis;
  }
}
