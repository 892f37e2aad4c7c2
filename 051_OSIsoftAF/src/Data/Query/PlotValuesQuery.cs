/*
 * Fetches plot values over a time range that is split into a number of intervals, keeping the
 * range in the caller's direction. Output times for calculations come from the recorded times in
 * the unaligned input data, not from a fixed grid. Calculation inputs come from a forward input
 * query that has scruntch enabled; that query is built on first use and cached. Post-processing
 * reverses the values when the calculation output was reversed, and it scrunches them when the
 * flag is set. The cache path always scrunches.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.AF.Data.Query
{
	internal sealed class PlotValuesQuery : MultipleValuesQuery
	{
		private readonly AFTimeRange _timeRange;

		private readonly int _intervals;

		private readonly bool _isTimeRangeReversed;

		/// <summary>
		/// When this is true, PostProcessValues passes the values through ScrunchWithPlotValues.
		/// </summary>
		private readonly bool _scruntchResult;

		private PlotValuesQuery _inputQuery;

		protected override string MethodName => "PlotValues";

		protected override string BulkMethodName => "ListGetPlotValues";

		protected override int UomParameterIndex => 2;

		public override AFTimeRange TimeRangeToPartition => this._timeRange;

		public override AFDataMethods QueryDataMethod => AFDataMethods.PlotValues;

		public override AFTime ErrorTimeStamp => this._timeRange.StartTime;

		protected override IDataQuery<AFValues> VersionedQuery => new PlotValuesQuery.VersionedPlotValuesQuery(this);

		/// <summary>
		/// intervals must be positive. Equal start and end count as not reversed.
		/// </summary>
		public PlotValuesQuery(AFTimeRange timeRange, int intervals, bool scruntchResult) : base()
		{
			if (intervals <= 0)
			{
				throw new ArgumentOutOfRangeException("intervals");
			}
			this._isTimeRangeReversed = timeRange.StartTime > timeRange.EndTime;
			this._timeRange = timeRange;
			this._intervals = intervals;
			this._scruntchResult = scruntchResult;
		}

		/// <summary>
		/// Takes the output times from the recorded times in unalignedData through
		/// GenerateRecordedTimes, which also fills interpolatedData. It reports whether the range
		/// ran backward.
		/// </summary>
		public override List<AFTime> GenerateOutputTimesAndInterpolatedData(List<AFValues> unalignedData, out AFValues[] interpolatedData, out bool isOrderReversed)
		{
			isOrderReversed = this._isTimeRangeReversed;
			return MultipleValuesQuery.GenerateRecordedTimes(unalignedData, out interpolatedData);
		}

		/// <summary>
		/// Interpolates at the given output times with no UOM, an empty filter and filtered values
		/// excluded.
		/// </summary>
		public override T GetInterpolatedValuesForAttribute<T>(AFDataCaller<AFValues, T> caller, AFAttribute attribute, List<AFTime> outputTimes, AFDataProvider inputProvider) => inputProvider.GetDataForAttribute(attribute).InterpolatedValuesAtTimesInternal<T>(caller, outputTimes, null, "", false, inputProvider);

		/// <summary>
		/// The null at index 2 is the slot that UomParameterIndex points at.
		/// </summary>
		protected override object[] GetMethodParameters() => new object[] { this._timeRange, this._intervals, null };

		protected override object[] GetBulkMethodParameters(IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig) => new object[] { attributes, this._timeRange, this._intervals, pagingConfig, null };

		protected override AFValues ExecuteQueryForSource(AFDataReference dataReference) => dataReference.PlotValues(this._timeRange, this._intervals, null, null, null);

		/// <summary>
		/// Unlike the other query types, the calculation call also passes inputTimes on to
		/// PlotValues.
		/// </summary>
		protected override AFValues ExecuteQueryForCalculation(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, List<AFTime> inputTimes) => dataReference.PlotValues(this._timeRange, this._intervals, inputAttributes, inputValuesArray, inputTimes);

		protected override Task<AFValues> ExecuteQueryForSourceAsync(AFDataReference dataReference, CancellationToken cancellationToken) => dataReference.PlotValuesAsync(this._timeRange, this._intervals, null, null, null, cancellationToken);

		protected override Task<AFValues> ExecuteQueryForCalculationAsync(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, List<AFTime> inputTimes, CancellationToken cancellationToken) => dataReference.PlotValuesAsync(this._timeRange, this._intervals, inputAttributes, inputValuesArray, inputTimes, cancellationToken);

		/// <summary>
		/// The values are reversed first, so the scrunch always sees them in their final order,
		/// checked against the range as given.
		/// </summary>
		protected override void PostProcessValues(AFValues values, bool areCalcOutputTimesReversed)
		{
			if (areCalcOutputTimesReversed)
			{
				values.Reverse();
			}
			if (this._scruntchResult)
			{
				AFData.ScrunchWithPlotValues(this._timeRange, this._intervals, ref values);
			}
		}

		/// <summary>
		/// Static attributes return recorded values over the range with Interpolated boundaries,
		/// converted to desiredUOM.
		/// </summary>
		protected override AFValues ExecuteQueryForStaticAttribute(AFAttribute attribute, UOM desiredUOM) => attribute.GetInternalAFValuesRecorded(this._timeRange, AFBoundaryType.Interpolated, desiredUOM);

		/// <summary>
		/// Reuses this query only when it runs forward and already scrunches. Otherwise it builds a
		/// forward query with scruntch enabled. For example, 10:00→08:00 with 50 intervals and
		/// scruntch off gives an input query over 08:00→10:00 with 50 intervals and scruntch on.
		/// </summary>
		protected override IDataQuery<AFValues> GetQueryForCalculationInputs(AFDataReference calculationDataReference)
		{
			PlotValuesQuery plotValuesQuery;
			if (this._inputQuery == null)
			{
				if (this._isTimeRangeReversed || !this._scruntchResult)
				{
					AFTimeRange aFTimeRange = (this._isTimeRangeReversed ? new AFTimeRange(this._timeRange.EndTime, this._timeRange.StartTime) : this._timeRange);
					plotValuesQuery = new PlotValuesQuery(aFTimeRange, this._intervals, true);
				}
				else
				{
					plotValuesQuery = this;
				}
				this._inputQuery = plotValuesQuery;
				return plotValuesQuery;
			}
			return this._inputQuery;
		}

		/// <summary>
		/// Converts the cached recorded values (Outside boundaries) to desiredUOM before computing
		/// plot values. It always scrunches the result, whatever _scruntchResult holds.
		/// </summary>
		protected override bool TryGetCachedValuesFromData(AFData data, UOM desiredUOM, out AFValues cachedValues)
		{
			AFValues aFValue;
			if (!data.TryGetRecordedValuesFromCache(this._timeRange, AFBoundaryType.Outside, true, out aFValue, false))
			{
				cachedValues = null;
				return false;
			}
			data.ConvertCacheValues(aFValue, desiredUOM, true);
			cachedValues = aFValue.PlotValues(this._timeRange, this._intervals);
			AFData.ScrunchWithPlotValues(this._timeRange, this._intervals, ref cachedValues);
			return true;
		}

		private class VersionedPlotValuesQuery : MultipleValuesQuery.VersionedMultipleValueQuery
		{
			private readonly PlotValuesQuery _query;

			protected override MultipleValuesQuery Query => this._query;

			public VersionedPlotValuesQuery(PlotValuesQuery query) : base()
			{
				this._query = query;
			}

			/// <summary>
			/// The versioned path calls PartitionedPlotValues with the range and intervals, and it
			/// passes no scruntch flag.
			/// </summary>
			protected override AFValues ExcecuteVersionedQuery(AFAttribute attribute, UOM desiredUOM, AFDataProvider dataProvider) => attribute.Data.PartitionedPlotValues(this._query._timeRange, this._query._intervals, desiredUOM, dataProvider);
		}
	}
}
