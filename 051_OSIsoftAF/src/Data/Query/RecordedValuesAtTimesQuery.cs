using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Query
{
    // Note: No endpoints included so that this query does not trigger automatic multi-queries.
    // This is undesirable as it will return improperly aligned data.
    internal sealed class RecordedValuesAtTimesQuery : BulkableValuesQuery, IAFDataReferenceQuery<AFValues>, IErrorPackager<AFValues>
    {
        /// <summary>
        /// Kept by reference, not copied, and checked monotonic at construction; every index into
        /// it assumes that order stays intact for the life of the query.
        /// </summary>
        readonly IList<AFTime> _times;
        readonly AFRetrievalMode _mode;

        public RecordedValuesAtTimesQuery(IList<AFTime> times, AFRetrievalMode mode)
        {
            // Null is rejected here, but an empty list passes, so _times[0] in
            // TimeRangeToPartition and ErrorTimeStamp would then throw.
            if (times == null)
            {
                throw new ArgumentNullException("times");
            }

            bool containsDuplicates;
            // Duplicates are allowed; only a break in time order is rejected. The duplicate flag
            // is read but not acted on.
            if (!AFData.IsTimeArrayMonotonic(times, out containsDuplicates))
            {
                throw new ArgumentException(Properties.Resources.ERR_TIMES_NOT_MONOTONIC, "times");
            }

            _times = times;
            _mode = mode;
        }

        protected override string MethodName
        {
            get { return "RecordedValuesAtTimes"; }
        }

        protected override object[] GetMethodParameters()
        {
            // The null is the unit-of-measure slot that UomParameterIndex points at; keep both in
            // step if the order changes.
            return new object[] { _times, _mode, null };
        }

        protected override string BulkMethodName
        {
            get { return "ListGetRecordedValuesAtTimes"; }
        }

        protected override object[] GetBulkMethodParameters(IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig)
        {
            return new object[] { attributes, _times, _mode, pagingConfig, null };
        }

        /// <summary>
        /// Index 2 in GetMethodParameters is the trailing null after times and mode.
        /// </summary>
        protected override int UomParameterIndex
        {
            get { return 2; }
        }

        public override AFTimeRange TimeRangeToPartition
        {
            // Partitioning covers first to last requested time, which is valid only because the
            // list is monotonic; times [t1, t5, t9] give [t1, t9].
            get { return new AFTimeRange(_times[0], _times[_times.Count - 1]); }
        }

        public override AFDataMethods QueryDataMethod
        {
            get { return AFDataMethods.RecordedValuesAtTimes; }
        }

        public override AFTime ErrorTimeStamp
        {
            get { return _times[0]; }
        }

        public T GetValuesForInputAttribute<T>(AFDataCaller<AFValues, T> caller, AFAttribute attribute,
                                               AFDataProvider inputProvider, out bool reverseValues)
        {
            AFData data = inputProvider.GetDataForAttribute(attribute);
            reverseValues = false;
            return data.RecordedValuesAtTimesInternal(caller, _times, _mode, null, inputProvider);
        }

        // Note that this code path is used only for aligned calcs that do not interpolate results, such as InterpolatedAtTimes, RecordedValues,
        // PIValues, TotalAtInterval, AverageAtInterval, MinimumAtInterval, and MaximumAtInterval.
        public List<AFTime> GenerateOutputTimesAndInterpolatedData(List<AFValues> unalignedData,
                                                                   out AFValues[] interpolatedData,
                                                                   out bool isOrderReversed)
        {
            // We know that Times are not reversed for this query type.
            isOrderReversed = false;

            // Get rid of bad status nodata results because we already know the alignment.
            for (int i = 0; i < unalignedData.Count; i++)
            {
                // A single bad value is taken as a no-data marker and expanded to one copy per
                // requested time, so every input has _times.Count entries, e.g. three times give
                // three copies of the bad value.
                if (unalignedData[i].Count == 1 && !unalignedData[i][0].IsGood)
                {
                    AFValues alignedResult = new AFValues(_times.Count);
                    AFValue templateValue = unalignedData[i][0];

                    for (int j = 0; j < _times.Count; j++)
                    {
                        // Each copy is a new AFValue, so changing one timestamp does not alter the
                        // shared template.
                        AFValue nodataValue = new AFValue(templateValue);
                        nodataValue.Timestamp = _times[j];
                        alignedResult.Add(nodataValue);
                    }

                    // Replaced in place, so the caller's list is changed as well as the returned
                    // array.
                    unalignedData[i] = alignedResult;
                }
            }

            // This just packages up the results in the form we need.
            interpolatedData = unalignedData.ToArray();

            // From this, you can deduce that all AFValues will already be trimmed and in the proper time range.
            return _times.ToList();
        }

        public T GetInterpolatedValuesForAttribute<T>(AFDataCaller<AFValues, T> caller, AFAttribute attribute,
                                                      List<AFTime> outputTimes, AFDataProvider inputProvider)
        {
            // We don't need the unreversed values as inputs for anything else, so we don't bother storing it.

            // filter expression isn't applied to calcs.
            return inputProvider.GetDataForAttribute(attribute)
                .InterpolatedValuesAtTimesInternal(caller, outputTimes, null, "", false, inputProvider);
        }

        // Source query
        public AFValues QuerySourceDataReference(AFAttribute attribute, AFDataReference dataReference,
                                                  AFDataProvider inputProvider, UOM desiredUOM)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }
            if (dataReference == null)
            {
                throw new ArgumentNullException("dataReference");
            }
            if (inputProvider == null)
            {
                throw new ArgumentNullException("inputProvider");
            }

            bool syncOverridden, asyncOverridden;
            // Must run before the input query is built, because Exact is remapped and the inputs
            // need the remapped mode.
            AFRetrievalMode queryMode = QuerySourceDataReferencePreProcess(dataReference, out syncOverridden, out asyncOverridden);

            // Dummy RecordedValuesAtTimesQuery query with the new retrieval mode for getting inputs.
            RecordedValuesAtTimesQuery calcQuery = new RecordedValuesAtTimesQuery(_times, queryMode);

            InputsAndValuesArrayAndOutputTimes inputData = AFDataReferenceInputCalculator.GetInputValues(attribute, calcQuery, inputProvider);
            AFValues[] inputValuesArray = inputData.InputValuesArray;
            AFAttributeList inputAttributes = inputData.InputAttributes;

            // If we're in auto-mode and there's no source override, just call RecordedValuesAtTimes on the math context.
            if (queryMode == AFRetrievalMode.Auto && !syncOverridden)
            {
                // Auto with no sync override goes to the built-in path, which takes desiredUOM
                // directly and skips the post-process below.
                return AFDataReference.AutoValuesAtTimesInternal(attribute, _times, inputAttributes, inputValuesArray, desiredUOM);
            }

            // Else, pass values to overriden function.

            // This means there are no inputs, but this is a calculation. Just call valuesAtTimes with the original retrieval mode.
            if (inputValuesArray == null)
            {
                // With no inputs the data reference gets the caller's own mode, so Exact reaches
                // it unchanged rather than as AtOrBefore.
                queryMode = _mode;
            }

            AFValues rawResults = dataReference.RecordedValuesAtTimes(_times, queryMode, inputAttributes, inputValuesArray);

            // Post process for exact mode
            return QuerySourceDataReferencePostProcess(attribute, desiredUOM, rawResults);
        }

        public async Task<AFValues> QuerySourceDataReferenceAsync(AFAttribute attribute, AFDataReference dataReference,
                                                                   AFDataProvider inputProvider, UOM desiredUOM,
                                                                   CancellationToken cancellationToken)
        {
            bool syncOverridden, asyncOverridden;
            AFRetrievalMode queryMode = QuerySourceDataReferencePreProcess(dataReference, out syncOverridden, out asyncOverridden);

            // Dummy RecordedValuesAtTimesQuery query with the new retrieval mode for getting inputs.
            RecordedValuesAtTimesQuery calcQuery = new RecordedValuesAtTimesQuery(_times, queryMode);

            // Async Version
            InputsAndValuesArrayAndOutputTimes inputData =
                await
                    AFDataReferenceInputCalculator.GetInputValuesAsync(attribute, calcQuery, inputProvider,
                                                                        cancellationToken).ConfigureAwait(false);
            AFValues[] inputValuesArray = inputData.InputValuesArray;
            AFAttributeList inputAttributes = inputData.InputAttributes;

            // If we're in auto-mode and there's no async source override, just call RecordedValuesAtTimes on the math context.
            if (queryMode == AFRetrievalMode.Auto && !asyncOverridden)
            {
                return AFDataReference.AutoValuesAtTimesInternal(attribute, _times, inputAttributes, inputValuesArray, desiredUOM);
            }

            // Else, pass values to overriden function.

            // This means there are no inputs, but this is a calculation. Just call valuesAtTimes with the original retrieval mode.
            if (inputValuesArray == null)
            {
                queryMode = _mode;
            }

            AFValues rawResults =
                await dataReference.RecordedValuesAtTimesAsync(_times, queryMode, inputAttributes, inputValuesArray, cancellationToken).ConfigureAwait(false);

            // Post process for exact mode
            return QuerySourceDataReferencePostProcess(attribute, desiredUOM, rawResults);
        }

        AFRetrievalMode QuerySourceDataReferencePreProcess(AFDataReference dataReference, out bool syncOverridden, out bool asyncOverridden)
        {
            DataReferenceSource dataSource = dataReference.DataSource;
            syncOverridden = dataSource.IsRecordedValuesAtTimesImplemented;
            asyncOverridden = dataSource.IsRecordedValuesAtTimesAsyncImplemented;

            // Remap exact to AtOrBefore for math context.
            switch (_mode)
            {
                case AFRetrievalMode.Exact:
                    // Convert exact to atOrBefore for getting inputs.
                    return AFRetrievalMode.AtOrBefore;
                default:
                    return _mode;
            }
        }

        AFValues QuerySourceDataReferencePostProcess(AFAttribute attribute, UOM desiredUOM, AFValues results)
        {
            // Check for exact times
            switch (_mode)
            {
                case AFRetrievalMode.Exact:
                    // Check for exact times
                    AFData.CheckAndReplaceExactTimes(results, _times);
                    break;
            }

            // Conversion runs last so that it applies to values already corrected for exact times.
            AFValueConverter.UpdateForAttribute(results, attribute, desiredUOM, true);
            return results;
        }
    }
}
