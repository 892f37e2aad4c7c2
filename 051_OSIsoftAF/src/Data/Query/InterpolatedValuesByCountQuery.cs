/*
 * Fetches a fixed count of evenly spaced interpolated values over a time range that may run in
 * either direction. The constructor stores the range in forward order and records the direction.
 * Method and bulk parameters and the versioned query rebuild the original direction through
 * RequestTimeRange. The cache, static, source and calculation paths work on the forward range, and
 * the results are reversed afterwards for backward requests. The even timestamps and the
 * calculation input query are each built on first use and then reused.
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
	internal sealed class InterpolatedValuesByCountQuery : MultipleValuesQuery
	{
		private readonly AFTimeRange _forwardTimeRange;

		private readonly int _numValues;

		private readonly string _filterExpression;

		private readonly bool _includeFilteredValues;

		private readonly bool _isForward;

		private InterpolatedValuesByCountQuery _inputQuery;

		private IList<AFTime> _evenTimestamps;

		/// <summary>
		/// Swaps the stored forward range back, so a request for 10:00→08:00 yields 10:00→08:00
		/// again.
		/// </summary>
		private AFTimeRange RequestTimeRange
		{
			get
			{
				if (!this._isForward)
				{
					return new AFTimeRange(this._forwardTimeRange.EndTime, this._forwardTimeRange.StartTime);
				}
				return this._forwardTimeRange;
			}
		}

		/// <summary>
		/// Reports the start of the original request. For a request of 10:00→08:00, the stored
		/// forward EndTime, 10:00, is returned.
		/// </summary>
		public override AFTime ErrorTimeStamp
		{
			get
			{
				if (!this._isForward)
				{
					return this._forwardTimeRange.EndTime;
				}
				return this._forwardTimeRange.StartTime;
			}
		}

		public override AFDataMethods QueryDataMethod => AFDataMethods.InterpolatedValues;

		protected override string MethodName => "InterpolatedValuesByCountForReflection";

		protected override string BulkMethodName => "ListGetInterpolatedValuesByCount";

		/// <summary>
		/// Index 2 matches the null that follows the range and the count in GetMethodParameters.
		/// </summary>
		protected override int UomParameterIndex => 2;

		public override AFTimeRange TimeRangeToPartition => this._forwardTimeRange;

		protected override IDataQuery<AFValues> VersionedQuery => new InterpolatedValuesByCountQuery.VersionedInterpolatedValuesByCountQuery(this);

		/// <summary>
		/// Generated once from the forward range and cached. The cache, static and output-time
		/// paths all read it. The call passes one less than the requested count, for example 4 when
		/// _numValues is 5.
		/// </summary>
		private IList<AFTime> EvenTimestamps
		{
			get
			{
				if (this._evenTimestamps == null)
				{
					this._evenTimestamps = AFData.GenerateEvenTimestamps(this._forwardTimeRange, this._numValues - 1);
				}
				return this._evenTimestamps;
			}
		}

		/// <summary>
		/// Equal start and end count as forward. A reversed range is swapped and _isForward is set
		/// to false. numValues is stored without any check here.
		/// </summary>
		public InterpolatedValuesByCountQuery(AFTimeRange timeRange, int numValues, string filterExpression, bool includeFilteredValues) : base()
		{
			if (timeRange.StartTime <= timeRange.EndTime)
			{
				this._forwardTimeRange = timeRange;
				this._isForward = true;
			}
			else
			{
				this._forwardTimeRange = new AFTimeRange(timeRange.EndTime, timeRange.StartTime);
				this._isForward = false;
			}
			this._numValues = numValues;
			this._filterExpression = filterExpression;
			this._includeFilteredValues = includeFilteredValues;
		}

		/// <summary>
		/// Interpolates each attribute at the given output times through its provider's data, with
		/// no UOM, an empty filter and the query's own include flag.
		/// </summary>
		public override T GetInterpolatedValuesForAttribute<T>(AFDataCaller<AFValues, T> caller, AFAttribute attribute, List<AFTime> outputTimes, AFDataProvider inputProvider) => inputProvider.GetDataForAttribute(attribute).InterpolatedValuesAtTimesInternal<T>(caller, outputTimes, null, "", this._includeFilteredValues, inputProvider);

		/// <summary>
		/// The output times are a copy of the forward even timestamps, so the cached list is not
		/// exposed to changes by the caller.
		/// </summary>
		public override List<AFTime> GenerateOutputTimesAndInterpolatedData(List<AFValues> unalignedData, out AFValues[] interpolatedData, out bool isOrderReversed)
		{
			List<AFTime> aFTimes = new List<AFTime>(this.EvenTimestamps);
			interpolatedData = new AFValues[unalignedData.Count];
			for (int i = 0; i < interpolatedData.Length; i++)
			{
				interpolatedData[i] = MultipleValuesQuery.InterpolateCallError(unalignedData[i], aFTimes);
			}
			isOrderReversed = !this._isForward;
			return aFTimes;
		}

		protected override object[] GetMethodParameters() => new object[] { this.RequestTimeRange, this._numValues, null, this._filterExpression, this._includeFilteredValues };

		protected override object[] GetBulkMethodParameters(IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig) => new object[] { attributes, this.RequestTimeRange, this._numValues, this._filterExpression, this._includeFilteredValues, pagingConfig, null };

		/// <summary>
		/// Cached after first use. The query reuses itself only when it is unfiltered and forward.
		/// Otherwise the input query uses the forward range with the same count, no filter and
		/// includeFilteredValues false.
		/// </summary>
		protected override IDataQuery<AFValues> GetQueryForCalculationInputs(AFDataReference calculationDataReference)
		{
			if (this._inputQuery == null)
			{
				this._inputQuery = (string.IsNullOrEmpty(this._filterExpression) && this._isForward ? this : new InterpolatedValuesByCountQuery(this._forwardTimeRange, this._numValues, null, false));
			}
			return this._inputQuery;
		}

		/// <summary>
		/// Reads recorded values with Outside boundaries over the forward range, interpolates them
		/// at the even timestamps and converts them to desiredUOM. For a backward request it then
		/// reverses them so they match the request's order.
		/// </summary>
		protected override bool TryGetCachedValuesFromData(AFData data, UOM desiredUOM, out AFValues cachedValues)
		{
			AFValues recordedValues;
			if (!data.TryGetRecordedValuesFromCache(this._forwardTimeRange, AFBoundaryType.Outside, true, out recordedValues, false))
			{
				cachedValues = null;
				return false;
			}
			AFValues interpolatedValues = recordedValues.InterpolatedValuesAtTimes(this.EvenTimestamps);
			data.ConvertCacheValues(interpolatedValues, desiredUOM, true);
			if (!this._isForward)
			{
				interpolatedValues.Reverse();
			}
			cachedValues = interpolatedValues;
			return true;
		}

		/// <summary>
		/// Reads the static values at the forward even timestamps and flips them for a backward
		/// request.
		/// </summary>
		protected override AFValues ExecuteQueryForStaticAttribute(AFAttribute attribute, UOM desiredUOM)
		{
			AFValues internalAFValuesAtTimes = attribute.GetInternalAFValuesAtTimes(this.EvenTimestamps, desiredUOM);
			if (!this._isForward)
			{
				internalAFValuesAtTimes.Reverse();
			}
			return internalAFValuesAtTimes;
		}

		/// <summary>
		/// Unlike the at-times query, this reverses on every backward request and ignores
		/// areCalcOutputTimesReversed, because every path here produces forward results.
		/// </summary>
		protected override void PostProcessValues(AFValues values, bool areCalcOutputTimesReversed)
		{
			if (!this._isForward)
			{
				values.Reverse();
			}
		}

		/// <summary>
		/// Sources receive the forward range and not RequestTimeRange, so their output is forward
		/// and PostProcessValues reverses it.
		/// </summary>
		protected override AFValues ExecuteQueryForSource(AFDataReference dataReference) => dataReference.InterpolatedValuesByCount(this._forwardTimeRange, this._numValues, this._filterExpression, this._includeFilteredValues, null, null);

		protected override Task<AFValues> ExecuteQueryForSourceAsync(AFDataReference dataReference, CancellationToken cancellationToken) => dataReference.InterpolatedValuesByCountAsync(this._forwardTimeRange, this._numValues, this._filterExpression, this._includeFilteredValues, null, null, cancellationToken);

		/// <summary>
		/// inputTimes is not used here. The calculation gets the forward range and the count
		/// instead.
		/// </summary>
		protected override AFValues ExecuteQueryForCalculation(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, List<AFTime> inputTimes) => dataReference.InterpolatedValuesByCount(this._forwardTimeRange, this._numValues, this._filterExpression, this._includeFilteredValues, inputAttributes, inputValuesArray);

		protected override Task<AFValues> ExecuteQueryForCalculationAsync(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, List<AFTime> inputTimes, CancellationToken cancellationToken) => dataReference.InterpolatedValuesByCountAsync(this._forwardTimeRange, this._numValues, this._filterExpression, this._includeFilteredValues, inputAttributes, inputValuesArray, cancellationToken);

		private class VersionedInterpolatedValuesByCountQuery : MultipleValuesQuery.VersionedMultipleValueQuery
		{
			private readonly InterpolatedValuesByCountQuery _query;

			protected override MultipleValuesQuery Query => this._query;

			public VersionedInterpolatedValuesByCountQuery(InterpolatedValuesByCountQuery query) : base()
			{
				this._query = query;
			}

			/// <summary>
			/// The versioned path passes RequestTimeRange in the original direction, together with
			/// the count, filter and flag.
			/// </summary>
			protected override AFValues ExcecuteVersionedQuery(AFAttribute attribute, UOM desiredUOM, AFDataProvider dataProvider) => attribute.Data.InterpolatedValuesByCount<AFValues>(AFDataCaller<AFValues>.Sync, this._query.RequestTimeRange, this._query._numValues, desiredUOM, this._query._filterExpression, this._query._includeFilteredValues, dataProvider);
		}
	}
}
