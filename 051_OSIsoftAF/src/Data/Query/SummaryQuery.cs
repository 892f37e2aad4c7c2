/*
 * Queries summaries over one time range for attributes, either through a data reference directly
 * or through the attribute data path, one attribute at a time or in bulk. The constructor fixes
 * the range, summary types, calculation basis and timestamp choice, and every query method reuses
 * them. Values fetched straight from a data reference are post-processed into the requested
 * summary types and the attribute's units. Bulk results from a static ListGetSummary are wrapped
 * so each is tied to its attribute, unless the data reference reports that it already did this.
 */
namespace OSIsoft.AF.Data.Query
{
  using System;
  using System.Collections.Generic;
  using System.Reflection;
  using System.Threading;
  using System.Threading.Tasks;
  using Asset;
  using PI;
  using Time;
  using UnitsOfMeasure;

  /// <summary>
  /// Gets the summaries over one time range straight from an attribute's data reference, one
  /// attribute at a time or in bulk when the reference provides a static ListGetSummary method.
  /// The single-range counterpart of <see cref="SummariesQuery"/>.
  /// </summary>
  internal class SummaryQuery : BulkableSummaryQuery, IAFDataReferenceQuery<IDictionary<AFSummaryTypes, AFValue>>, IErrorPackager<IDictionary<AFSummaryTypes, AFValue>>
  {
    private readonly AFTimeRange _timeRange;
    private readonly AFSummaryTypesHelper _summaryHelper;
    private readonly AFCalculationBasis _calcBasis;
    private readonly AFTimestampCalculation _timeType;

    public SummaryQuery(AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
    {
      // A zero summaryType requests no summary at all, so it is rejected when the query is built
      // rather than when it runs.
      if (summaryType == 0)
      {
        throw new ArgumentOutOfRangeException(nameof(summaryType));
      }
      _timeRange = timeRange;
      _summaryHelper = new AFSummaryTypesHelper(summaryType);
      _calcBasis = calcBasis;
      _timeType = timeType;
    }

    public IDictionary<AFSummaryTypes, AFValue> QuerySourceDataReference(
      AFAttribute attribute,
      AFDataReference dataReference,
      AFDataProvider inputProvider,
      UOM desiredUOM)
    {
      if (attribute == null)
      {
        throw new ArgumentNullException(nameof(attribute));
      }
      if (dataReference == null)
      {
        throw new ArgumentNullException(nameof(dataReference));
      }
      IDictionary<AFSummaryTypes, AFValue> results;
      // The input provider is set on the thread only while the Summary call runs, and the scope is
      // disposed as soon as it returns.
      using (AFDataProvider.SetThreadDataProvider(inputProvider))
      {
        results = dataReference.Summary(_timeRange, _summaryHelper.DataReferenceSummaries, _calcBasis, _timeType);
      }
      PostProcessResults(attribute, results);
      return results;
    }

    public async Task<IDictionary<AFSummaryTypes, AFValue>> QuerySourceDataReferenceAsync(
      AFAttribute attribute,
      AFDataReference dataReference,
      AFDataProvider inputProvider,
      UOM desiredUOM,
      CancellationToken cancellationToken)
    {
      if (attribute == null)
      {
        throw new ArgumentNullException(nameof(attribute));
      }
      if (dataReference == null)
      {
        throw new ArgumentNullException(nameof(dataReference));
      }
      IDictionary<AFSummaryTypes, AFValue> results;
      Task<IDictionary<AFSummaryTypes, AFValue>> sourceTask;
      // Only the synchronous start of SummaryAsync runs with the provider set; the scope is
      // disposed before the task is awaited.
      using (AFDataProvider.SetThreadDataProvider(inputProvider))
      {
        sourceTask = dataReference.SummaryAsync(_timeRange, _summaryHelper.DataReferenceSummaries, _calcBasis, _timeType, cancellationToken);
      }
      results = await sourceTask.ConfigureAwait(false);
      PostProcessResults(attribute, results);
      return results;
    }

    /// <summary>
    /// The data reference answers in its own units: the values are tied to the attribute and
    /// converted to its units, Total also to TotalWithUOM when that was asked for.
    /// </summary>
    private void PostProcessResults(AFAttribute attribute, IDictionary<AFSummaryTypes, AFValue> results)
    {
      if (results == null)
        return;

      // Runs before the loop below, so that every entry left in the dictionary after conversion
      // gets the attribute assigned.
      _summaryHelper.ConvertDataReferenceSummaryResults(results);
      foreach (KeyValuePair<AFSummaryTypes, AFValue> pair in results)
      {
        pair.Value.Attribute = attribute;
      }
      // Unit conversion comes last, after each value already carries its attribute.
      AFData.ConvertSummaryValues(results, _calcBasis, attribute, false);
    }

    public override IDictionary<AFSummaryTypes, AFValue> MakeSingleCall(AFAttribute attribute)
    {
      if (attribute == null)
      {
        throw new ArgumentNullException(nameof(attribute));
      }
      // Goes through the attribute's data path with the requested summary types rather than the
      // data reference types, so PostProcessResults is not applied here.
      return attribute.Data.Summary(_timeRange, _summaryHelper.RequestedSummaries, _calcBasis, _timeType);
    }

    public override IEnumerable<IDictionary<AFSummaryTypes, AFValue>> MakeBulkCall(IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig)
    {
      // A null or empty list returns null, not an empty sequence; a single attribute skips the
      // reflection lookup entirely.
      int count = attributes != null ? attributes.Count : 0;
      if (count == 0)
      {
        return null;
      }
      if (count == 1)
      {
        return new IDictionary<AFSummaryTypes, AFValue>[1] { MakeSingleCall(attributes[0]) };
      }

      // The first attribute's data reference decides the bulk path for the whole list.
      AFDataReference dataReference = attributes[0]?.DataReference;
      MethodInfo method = null;
      // The bulk path needs the MultipleAttributes flag, Summary support and a public static
      // ListGetSummary found by reflection. If any of these is missing, the attributes are queried
      // one by one.
      if (dataReference != null &&
          (dataReference.SupportedMethods & AFDataReferenceMethod.MultipleAttributes) != 0 &&
          dataReference.IsSupportedDataMethod(AFDataMethods.Summary, out bool _))
      {
        method = dataReference.GetType().GetMethod("ListGetSummary", BindingFlags.Static | BindingFlags.Public);
        if (method == null)
        {
          AFAttributeList.TraceBulkMethodNotSupported(dataReference.Name);
        }
      }

      if (method == null)
      {
        List<IDictionary<AFSummaryTypes, AFValue>> resultSet = new List<IDictionary<AFSummaryTypes, AFValue>>(count);
        foreach (AFAttribute attribute in attributes)
        {
          // A null attribute yields a null entry, which keeps each result at the same index as its
          // attribute.
          resultSet.Add(attribute == null ? null : MakeSingleCall(attribute));
        }
        return resultSet;
      }

      try
      {
        // The last slot is the out parameter that tells whether the results already came from
        // per-attribute calls (and so are converted to the attributes).
        object[] parameters = new object[7]
        {
          attributes,
          _timeRange,
          _summaryHelper.DataReferenceSummaries,
          _calcBasis,
          _timeType,
          pagingConfig,
          null
        };
        // The slots in parameters must match ListGetSummary's parameter order. The method is
        // static, so it is invoked with no instance; a return of any other type becomes null
        // through the as cast.
        IEnumerable<IDictionary<AFSummaryTypes, AFValue>> results = method.Invoke(null, parameters) as IEnumerable<IDictionary<AFSummaryTypes, AFValue>>;
        // The out slot is read after the call; anything other than a true bool means the results
        // still have to be tied to their attributes.
        bool alreadyConverted = parameters[parameters.Length - 1] is bool converted && converted;
        if (results != null && !alreadyConverted)
        {
          // This query is passed in as the error packager for the wrapping enumerable.
          results = new PointToAttributeTransformEnumerable<IDictionary<AFSummaryTypes, AFValue>>(attributes, results, this);
        }
        return results;
      }
      catch (TargetInvocationException ex)
      {
        // Unwraps the reflection wrapper so callers see the exception the data reference threw; a
        // wrapper without an inner exception is rethrown as it is.
        if (ex.InnerException != null)
        {
          throw ex.InnerException;
        }
        throw;
      }
    }

    /// <summary>
    /// Error values produced for this query are stamped at the start of the range.
    /// </summary>
    public override AFTime ErrorTimeStamp => _timeRange.StartTime;

    public override AFSummaryTypesHelper SummaryHelper => _summaryHelper;

    public override AFDataMethods QueryDataMethod => AFDataMethods.Summary;

    public override AFTimeRange TimeRangeToPartition => _timeRange;

    protected override AFCalculationBasis CalculationBasis => _calcBasis;
  }
}
