/*
 * Answers single-value input requests made while an analysis case is evaluated, tying every input
 * to that case and to an evaluation time range that is either the case's own range or an override.
 * Values come first from the case's stored results, then from captured event frame values that fit
 * inside the range, and otherwise from the input provider. Inputs on event frames get a query
 * narrowed to the overlap of the frame's range and the evaluation range.
 */
namespace OSIsoft.AF.Data.Query
{
  using System;
  using Analysis;
  using Asset;
  using EventFrame;
  using Time;
  using UnitsOfMeasure;

  internal sealed class CaseContextQuery : SingleValueQuery
  {
    private readonly OSIsoft.AF.Analysis.AFCase _case;
    /// <summary>
    /// Governs every time decision here; its EndTime is both the query time and the error
    /// timestamp.
    /// </summary>
    private readonly OSIsoft.AF.Time.AFTimeRange _evaluationTimeRange;

    public CaseContextQuery(AFCase caseContext)
    {
      if (caseContext == null)
      {
        throw new ArgumentNullException(nameof(caseContext));
      }
      _case = caseContext;
      _evaluationTimeRange = _case.TimeRange;
    }

    /// <summary>
    /// GetQueryForAttribute uses this to build a narrower query over the same case; the override is
    /// stored unchecked, so it need not lie inside the case's own range.
    /// </summary>
    public CaseContextQuery(AFCase caseContext, AFTimeRange evaluationRangeOverride)
    {
      if (caseContext == null)
      {
        throw new ArgumentNullException(nameof(caseContext));
      }
      _case = caseContext;
      _evaluationTimeRange = evaluationRangeOverride;
    }

    public override bool IsTimeContextUnspecified => false;

    public override bool IsTimeRange => true;

    public override AFTime? ExplicitTimeStamp => null;

    public override AFTime ErrorTimeStamp => _evaluationTimeRange.EndTime;

    public override AFTime QueryTime => _evaluationTimeRange.EndTime;

    public override bool TryGetCachedValueForAttribute(
      AFAttribute attribute,
      UOM desiredUOM,
      AFDataProvider inputProvider,
      out AFValue value)
    {
      value = _case.GetResult(attribute, desiredUOM);
      if (value != null)
      {
        return true;
      }

      // Captured values are used only when the attribute is on an event frame whose values are
      // captured, the attribute holds a cached value, and the frame lies wholly inside the
      // evaluation range; if any test fails, the provider is asked instead.
      if (!(attribute?.Element is AFEventFrame ef) || !(ef.AreValuesCaptured && attribute.HasCachedValue) ||
          (ef.StartTime < _evaluationTimeRange.StartTime || ef.EndTime > _evaluationTimeRange.EndTime))
      {
        return inputProvider.TryGetCachedValueForAttribute(attribute, _evaluationTimeRange, out value);
      }
      value = attribute.GetInternalAFValue(desiredUOM);
      return true;

    }

    public override AFValues GetValueForInputAttributes(AFAttributeList attributes) =>
      attributes.GetValue(this._case);

    public override IDataQuery<AFValue> GetQueryForAttribute(AFAttribute attributeRequestingInput)
    {
      if (attributeRequestingInput?.Element is AFEventFrame ef)
      {
        AFTimeRange incomingContext = ef.TimeRange;
        AFTimeRange thisQueryTimeContext = _evaluationTimeRange;
        AFTimeRange intersection = thisQueryTimeContext.Intersect(incomingContext);
        // If the event frame range covers the whole evaluation range, the intersection equals the
        // evaluation range and this query can be reused unchanged.
        if (intersection == thisQueryTimeContext)
        {
          // The desired time context nests this time context so return the same instance as it's valid for the input
          return this;
        }

        // With no overlap there can be no data, so a NoDataQuery stamped at the empty range's end
        // is returned; otherwise a new query over the same case covers just the overlap.
        return intersection == AFTimeRange.Empty
          ? new NoDataQuery(intersection.EndTime)
          : new CaseContextQuery(_case, intersection);
      }

      return this;
    }

    protected override OSIsoft.AF.Analysis.AFCase GetCaseContextForCall() => _case;

    public override object GetTimeContextForCall(
      AFDataReferenceContext dataReferenceContexts,
      bool allowTimeRange)
    {
      // A whole range is returned only when the caller allows it and the data reference accepts
      // time-range context; otherwise a single time or null.
      if (allowTimeRange && (dataReferenceContexts & AFDataReferenceContext.TimeRange) != 0)
      {
        return _evaluationTimeRange;
      }
      if ((dataReferenceContexts & AFDataReferenceContext.Time) == 0)
      {
        return null;
      }
      // An evaluation range ending at AFTime.MaxValue gives null instead of a usable timestamp.
      return _evaluationTimeRange.EndTime < AFTime.MaxValue ? _evaluationTimeRange.EndTime : (object) null;
    }

    public override bool Equals(SingleValueQuery other)
    {
      CaseContextQuery ccQuery = other as CaseContextQuery;
      // Equal only when both queries use the same case and an identical evaluation range.
      return ccQuery != null && ccQuery._case == _case && ccQuery._evaluationTimeRange == _evaluationTimeRange;
    }
  }
}
