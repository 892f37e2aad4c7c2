/*
 * Interpolates attribute values at a caller-given list of timestamps, which the constructor
 * requires to be monotonic in either direction. Direct source reads and static attributes get the
 * times exactly as given. Calculations and the cache path work from an input query whose times are
 * in forward order and unfiltered, and they reverse the results afterwards when the request ran
 * backward. The input query is built on first use and kept in _inputQuery. The nested versioned
 * query passes the same times, filter and flag to AFData's internal method.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Res = OSIsoft.AF.Properties.Resources;

namespace OSIsoft.AF.Data.Query
{
	internal sealed class InterpolatedValuesAtTimesQuery : MultipleValuesQuery
	{
		private readonly IList<AFTime> _times;

		private readonly string _filterExpression;

		private readonly bool _includeFilteredValues;

		private readonly bool _isForward;

		private InterpolatedValuesAtTimesQuery _inputQuery;

		protected override string MethodName => "InterpolatedValuesAtTimes";

		protected override string BulkMethodName => "ListGetInterpolatedValuesAtTimes";

		protected override int UomParameterIndex => 1;

		/// <summary>
		/// Spans the first and last entries as given, so for backward times StartTime is later than
		/// EndTime.
		/// </summary>
		public override AFTimeRange TimeRangeToPartition => new AFTimeRange(this._times[0], this._times[this._times.Count - 1]);

		public override AFDataMethods QueryDataMethod => AFDataMethods.InterpolatedValuesAtTimes;

		public IList<AFTime> Times => this._times;

		public override AFTime ErrorTimeStamp => this._times[0];

		/// <summary>
		/// Built lazily. When there is no filter and the times run forward, this query is reused.
		/// Otherwise a new query gets forward-ordered times, no filter and includeFilteredValues
		/// false. For example, times [10:00, 09:00, 08:00] produce an input query over [08:00,
		/// 09:00, 10:00].
		/// </summary>
		private InterpolatedValuesAtTimesQuery InputQuery
		{
			get
			{
				if (this._inputQuery == null)
				{
					if (string.IsNullOrEmpty(this._filterExpression) && this._isForward)
					{
						this._inputQuery = this;
					}
					else
					{
						IList<AFTime> aFTimes;
						if (this._isForward)
						{
							aFTimes = this._times;
						}
						else
						{
							List<AFTime> reversedTimes = new List<AFTime>(this._times);
							reversedTimes.Reverse();
							aFTimes = reversedTimes;
						}
						this._inputQuery = new InterpolatedValuesAtTimesQuery(aFTimes, null, false);
					}
				}
				return this._inputQuery;
			}
		}

		protected override IDataQuery<AFValues> VersionedQuery => new InterpolatedValuesAtTimesQuery.VersionedInterpolatedValuesAtTimesQuery(this);

		public InterpolatedValuesAtTimesQuery(IList<AFTime> times, string filterExpression, bool includeFilteredValues) : base()
		{
			if (times == null)
			{
				throw new ArgumentNullException("times");
			}
			// Checks the order and sets _isForward through the out parameter in the same call, so
			// direction is known before any other field is set.
			if (!AFData.IsTimeArrayMonotonic(times, out this._isForward))
			{
				throw new ArgumentException(Res.ERR_TIMES_NOT_MONOTONIC, "times");
			}
			this._times = times;
			this._filterExpression = filterExpression;
			this._includeFilteredValues = includeFilteredValues;
		}

		/// <summary>
		/// Always yields an empty AFValues wrapped by the caller, whatever attribute and times are
		/// passed.
		/// </summary>
		public override T GetInterpolatedValuesForAttribute<T>(AFDataCaller<AFValues, T> caller, AFAttribute attribute, List<AFTime> outputTimes, AFDataProvider inputProvider) => caller.Wrap(new AFValues());

		/// <summary>
		/// Copies the input query's forward-ordered times and interpolates each unaligned series
		/// onto them through InterpolateCallError. isOrderReversed tells the caller that these
		/// times run opposite to the request.
		/// </summary>
		public override List<AFTime> GenerateOutputTimesAndInterpolatedData(List<AFValues> unalignedData, out AFValues[] interpolatedData, out bool isOrderReversed)
		{
			List<AFTime> aFTimes = new List<AFTime>(this.InputQuery.Times);
			interpolatedData = new AFValues[unalignedData.Count];
			for (int i = 0; i < interpolatedData.Length; i++)
			{
				interpolatedData[i] = MultipleValuesQuery.InterpolateCallError(unalignedData[i], aFTimes);
			}
			isOrderReversed = !this._isForward;
			return aFTimes;
		}

		/// <summary>
		/// The null in slot 1 is the slot that UomParameterIndex points at.
		/// </summary>
		protected override object[] GetMethodParameters() => new object[] { this._times, null, this._filterExpression, this._includeFilteredValues };

		protected override object[] GetBulkMethodParameters(IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig) => new object[] { attributes, this._times, this._filterExpression, this._includeFilteredValues, pagingConfig, null };

		protected override IDataQuery<AFValues> GetQueryForCalculationInputs(AFDataReference calculationDataReference) => this.InputQuery;

		/// <summary>
		/// Reverses only when the request ran backward and the caller reports that the calculation
		/// output came out reversed.
		/// </summary>
		protected override void PostProcessValues(AFValues values, bool areCalcOutputTimesReversed)
		{
			if (!this._isForward && areCalcOutputTimesReversed)
			{
				values.Reverse();
			}
		}

		/// <summary>
		/// Reads recorded values with Outside boundaries between the first and last times,
		/// interpolates them at the forward-ordered input times and converts them to desiredUOM. A
		/// backward request then has its result flipped so it matches the caller's order.
		/// </summary>
		protected override bool TryGetCachedValuesFromData(AFData data, UOM desiredUOM, out AFValues cachedValues)
		{
			AFValues recordedValues;
			if (!data.TryGetRecordedValuesFromCache(new AFTimeRange(this._times[0], this._times[this._times.Count - 1]), AFBoundaryType.Outside, true, out recordedValues, false))
			{
				cachedValues = null;
				return false;
			}
			AFValues interpolatedValues = recordedValues.InterpolatedValuesAtTimes(this.InputQuery.Times);
			data.ConvertCacheValues(interpolatedValues, desiredUOM, true);
			if (!this._isForward)
			{
				interpolatedValues.Reverse();
			}
			cachedValues = interpolatedValues;
			return true;
		}

		/// <summary>
		/// The static attribute and source paths below receive _times in the caller's original
		/// order.
		/// </summary>
		protected override AFValues ExecuteQueryForStaticAttribute(AFAttribute attribute, UOM desiredUOM) => attribute.GetInternalAFValuesAtTimes(this._times, desiredUOM);

		protected override AFValues ExecuteQueryForSource(AFDataReference dataReference) => dataReference.InterpolatedValuesAtTimes(this._times, this._filterExpression, this._includeFilteredValues, null, null);

		protected override Task<AFValues> ExecuteQueryForSourceAsync(AFDataReference dataReference, CancellationToken cancellationToken) => dataReference.InterpolatedValuesAtTimesAsync(this._times, this._filterExpression, this._includeFilteredValues, null, null, cancellationToken);

		/// <summary>
		/// Calculations use the inputTimes handed in rather than _times, together with the filter
		/// and flag.
		/// </summary>
		protected override AFValues ExecuteQueryForCalculation(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, List<AFTime> inputTimes) => dataReference.InterpolatedValuesAtTimes(inputTimes, this._filterExpression, this._includeFilteredValues, inputAttributes, inputValuesArray);

		protected override Task<AFValues> ExecuteQueryForCalculationAsync(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, List<AFTime> inputTimes, CancellationToken cancellationToken) => dataReference.InterpolatedValuesAtTimesAsync(inputTimes, this._filterExpression, this._includeFilteredValues, inputAttributes, inputValuesArray, cancellationToken);

		/// <summary>
		/// Runs the versioned variant through AFData with the same times, filter and flag as the
		/// owning query.
		/// </summary>
		private class VersionedInterpolatedValuesAtTimesQuery : MultipleValuesQuery.VersionedMultipleValueQuery
		{
			private readonly InterpolatedValuesAtTimesQuery _query;

			protected override MultipleValuesQuery Query => this._query;

			public VersionedInterpolatedValuesAtTimesQuery(InterpolatedValuesAtTimesQuery query) : base()
			{
				this._query = query;
			}

			protected override AFValues ExcecuteVersionedQuery(AFAttribute attribute, UOM desiredUOM, AFDataProvider dataProvider) => attribute.Data.InterpolatedValuesAtTimesInternal<AFValues>(AFDataCaller<AFValues>.Sync, this._query._times, desiredUOM, this._query._filterExpression, this._query._includeFilteredValues, dataProvider);
		}
	}
}
