/*
 * Evaluates attribute inputs whose int identifiers index a fixed-size _inputs array, batching
 * source reads where the data reference allows it. During the visit, eligible sources are added to
 * a GroupingSet per distinct query and left as InProgress placeholders, other sources are read at
 * once, and calculations are stored as deferred work holding their input indices. PrepareResults
 * runs one bulk query per plug-in grouping and writes each value back to its slot. GetResult then
 * evaluates deferred calculations recursively and caches each result in place. The async path
 * instead starts a task per source and awaits these tasks in PrepareResultsAsync.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Query;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.AF.Data
{
    internal sealed class InputBulkingVisitor<TValue> : InputEvaluatingVisitor<int, TValue>
        where TValue : class
    {
        /// <summary>
        /// Query-to-grouping pairs, kept in a list and searched with Equals in GetGrouping; it
        /// stays null until the first source that can be bulked.
        /// </summary>
        private List<KeyValuePair<IExecutableDataQuery<TValue>, GroupingSet>> _queryAndBulkItems;
        private readonly EvaluationInput<TValue>[] _inputs;
        private readonly AFDataProvider _dataProvider;
        private readonly bool _supportsPaging;
        private readonly bool _supportsAsync;
        /// <summary>
        /// Next free slot. VisitSource passes it to AddBulk before RegisterInput stores the
        /// placeholder and increments it, so each grouping records exactly the slot its placeholder
        /// lands in. Registering more inputs than inputCount throws IndexOutOfRangeException.
        /// </summary>
        private int _nextIndex;

        internal InputBulkingVisitor(int inputCount, AFDataProvider dataProvider, bool supportsPaging, bool supportsAsync)
        {
            _inputs = new EvaluationInput<TValue>[inputCount];
            _dataProvider = dataProvider;
            _supportsPaging = supportsPaging;
            _supportsAsync = supportsAsync;
        }

        protected override EvaluationInput<TValue> VisitSource(
            AFAttribute attribute,
            IExecutableDataQuery<TValue> query,
            AFDataReference dataReference)
        {
            AFEventFrame possibleEventFrame = dataReference.Attribute?.Element as AFEventFrame;
            EventFrameContextQuery contextQuery = query as EventFrameContextQuery;
            // Bulk reads are used only when paging is supported or the query doesn't need paging
            // for bulk, and the data reference can serve multiple attributes at once.
            if (_supportsPaging || !query.BulkRequiresPaging)
            {
                if ((dataReference.SupportedMethods & AFDataReferenceMethod.MultipleAttributes) != 0)
                {
                    // An event frame with captured values, read through an EventFrameContextQuery
                    // whose time context is unspecified, is read singly; any other combination
                    // joins a bulk grouping.
                    if (possibleEventFrame == null || !possibleEventFrame.AreValuesCaptured || contextQuery == null || !contextQuery.IsTimeContextUnspecified)
                    {
                        GroupingSet groupingSet = GetGrouping(query);
                        groupingSet.AddBulk(attribute, dataReference, _nextIndex);
                        // ExecuteBulkQueries later replaces this placeholder with the bulk result
                        // for the slot.
                        return EvaluationInput<TValue>.InProgress;
                    }
                }
            }
            // Sources that can't be bulked are executed immediately, one attribute per call.
            TValue result = query.ExecuteQueryForSource(attribute, dataReference, null);
            return EvaluationInput<TValue>.FromValue(result);
        }

        protected override EvaluationInput<TValue> VisitCalculation(
            ICalculationParameters<TValue> calculationParameters,
            int[] inputIds)
        {
            // Nothing runs yet: the calculation and its input slot indices are evaluated on demand
            // in EvaluateFromList, with no target unit of measure.
            return EvaluationInput<TValue>.FromDeferredCalculation(calculationParameters, inputIds, null);
        }

        protected override int RegisterInput(EvaluationInput<TValue> input)
        {
            // Returns the slot index and then advances it, so identifiers are 0, 1, 2 and so on in
            // registration order.
            _inputs[_nextIndex] = input;
            return _nextIndex++;
        }

        protected override void PrepareResults(object pagingConfiguration)
        {
            ExecuteBulkQueries(pagingConfiguration);
        }

        protected override TValue GetResult(int indexToEvaluate)
        {
            return EvaluateFromList(indexToEvaluate);
        }

        /* Async */
        protected override EvaluationInput<TValue> VisitSourceAsync(
            AFAttribute attribute,
            IAsyncExecutableDataQuery<TValue> query,
            AFDataReference dataReference,
            CancellationToken cancellationToken)
        {
            // Without async support on both this visitor and the data reference, the source is
            // read synchronously and the slot holds a value instead of a task.
            if (_supportsAsync && dataReference.IsSupportedDataMethod(AFDataMethods.Asynchronous, out bool streamed))
            {
                Task<TValue> task = query.ExecuteQueryForSourceAsync(attribute, dataReference, null, cancellationToken);
                return EvaluationInput<TValue>.FromTask(task);
            }
            else
            {
                TValue result = query.ExecuteQueryForSource(attribute, dataReference, null);
                return EvaluationInput<TValue>.FromValue(result);
            }
        }

        protected override async Task PrepareResultsAsync(CancellationToken cancellationToken)
        {
            // Async preparation requires a visitor built with supportsAsync.
            if (!_supportsAsync)
                throw new NotSupportedException();

            // Task slots are awaited one at a time in slot order, each replaced by its value;
            // cancellation is checked before each await.
            for (int i = 0; i < _inputs.Length; i++)
            {
                if (_inputs[i].TryGetValueTask(out Task<TValue> task))
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    TValue result = await task.ConfigureAwait(false);
                    _inputs[i] = EvaluationInput<TValue>.FromValue(result);
                }
            }
        }

        protected override Task<TValue> GetResultAsync(int identifier, CancellationToken cancellationToken)
        {
            return EvaluateFromListAsync(identifier, cancellationToken);
        }

        /* All */
        private void ExecuteBulkQueries(object pagingConfiguration)
        {
            // Null here means no source was grouped, so there is nothing to run.
            if (_queryAndBulkItems == null)
                return;

            foreach (KeyValuePair<IExecutableDataQuery<TValue>, GroupingSet> queryGrouping in _queryAndBulkItems)
            {
                IExecutableDataQuery<TValue> query = queryGrouping.Key;
                GroupingSet bulkGroupingSet = queryGrouping.Value;

                foreach (BulkGrouping grouping in bulkGroupingSet.BulkGroupings)
                {
                    List<int> valueTableIndices = grouping.ValueTableIndices;
                    // One call is made per plug-in grouping, and the results line up by position
                    // with grouping.Attributes and ValueTableIndices.
                    IList<TValue> values = query.ExecuteBulkQueryForSource(grouping.Attributes, pagingConfiguration);

                    // Example: indices 0, 3, 5 with values v0, null, v2 put the updated v0 in slot
                    // 0, null in slot 3 and the updated v2 in slot 5.
                    for (int i = 0; i < valueTableIndices.Count; i++)
                    {
                        TValue value = values[i];
                        int indexToReplace = valueTableIndices[i];

                        // Null results skip UpdateResult and are stored as null.
                        if (value != null)
                        {
                            value = query.UpdateResult(value, grouping.Attributes[i], null, grouping.Attributes[i].DataReference);
                        }

                        _inputs[indexToReplace] = EvaluationInput<TValue>.FromValue(value);
                    }
                }
            }
        }

        private TValue EvaluateFromList(int indexToEvaluate)
        {
            EvaluationInput<TValue> typedIdentifier = _inputs[indexToEvaluate];

            if (typedIdentifier.TryGetDeferredCalculation(out ICalculationParameters<TValue> calcParameters, out int[] inputIds, out UOM desiredUom))
            {
                AFAttributeList inputAttributes = calcParameters.InputAttributes;
                // Select is lazy, so input slots are evaluated recursively only as
                // ExecuteQueryForCalculation enumerates the values.
                IEnumerable<TValue> inputValues = inputIds.Select((id) => EvaluateFromList(id));
                TValue result = calcParameters.Query.ExecuteQueryForCalculation(calcParameters.Attribute, calcParameters.DataReference, inputAttributes, inputValues, _dataProvider, desiredUom);
                // Overwriting the deferred entry with its value means an input shared by several
                // calculations is computed only once.
                _inputs[indexToEvaluate] = EvaluationInput<TValue>.FromValue(result);
                return result;
            }
            else if (typedIdentifier.TryGetValue(out TValue value))
            {
                return value;
            }

            // A slot holding neither a deferred calculation nor a value yields null.
            return default(TValue);
        }

        private async Task<TValue> EvaluateFromListAsync(int indexToEvaluate, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            EvaluationInput<TValue> typedIdentifier = _inputs[indexToEvaluate];

            if (typedIdentifier.TryGetDeferredCalculation(out ICalculationParameters<TValue> calcParameters, out int[] inputIds, out UOM desiredUom))
            {
                AFAttributeList inputAttributes = calcParameters.InputAttributes;
                var inputValues = new List<TValue>(inputAttributes.Count);
                // Inputs are awaited one at a time in order, and each one may recurse into further
                // calculations.
                for (int i = 0; i < inputIds.Length; i++)
                {
                    TValue inputValue = await EvaluateFromListAsync(inputIds[i], cancellationToken).ConfigureAwait(false);
                    inputValues.Add(inputValue);
                }

                cancellationToken.ThrowIfCancellationRequested();

                TValue result;

                // Uses the async calculation when the query offers one and falls back to the
                // synchronous call otherwise; both receive the same inputs, though the unit
                // argument sits in a different position.
                IAsyncExecutableDataQuery<TValue> asyncQuery = calcParameters.Query.GetAsyncExecutableQuery();
                if (asyncQuery != null)
                {
                    result = await asyncQuery.ExecuteQueryForCalculationAsync(
                                calcParameters.Attribute,
                                calcParameters.DataReference,
                                desiredUom,
                                inputAttributes,
                                inputValues,
                                _dataProvider,
                                cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    result = calcParameters.Query.ExecuteQueryForCalculation(
                                calcParameters.Attribute,
                                calcParameters.DataReference,
                                inputAttributes,
                                inputValues,
                                _dataProvider,
                                desiredUom);
                }

                // The result is cached in the slot, as in the synchronous path.
                _inputs[indexToEvaluate] = EvaluationInput<TValue>.FromValue(result);
                return result;
            }
            else if (typedIdentifier.TryGetValue(out TValue value))
            {
                return value;
            }
            else if (typedIdentifier.TryGetValueTask(out Task<TValue> valueTask))
            {
                return await valueTask.ConfigureAwait(false);
            }

            return default(TValue);
        }

        /// <summary>
        /// Returns the GroupingSet of an existing query equal to this one, or else appends a new
        /// pair; the first call creates the list.
        /// </summary>
        private GroupingSet GetGrouping(IExecutableDataQuery<TValue> query)
        {
            if (_queryAndBulkItems == null)
            {
                _queryAndBulkItems = new List<KeyValuePair<IExecutableDataQuery<TValue>, GroupingSet>>(1);
            }
            else
            {
                foreach (KeyValuePair<IExecutableDataQuery<TValue>, GroupingSet> queryGrouping in _queryAndBulkItems)
                {
                    if (query.Equals(queryGrouping.Key))
                        return queryGrouping.Value;
                }
            }

            var groupingSet = new GroupingSet();
            var keyValue = new KeyValuePair<IExecutableDataQuery<TValue>, GroupingSet>(query, groupingSet);
            _queryAndBulkItems.Add(keyValue);

            return groupingSet;
        }

        /// <summary>
        /// Its fields hold list references, so copies of this struct, such as the foreach variable
        /// in AddBulk, share and grow the same lists.
        /// </summary>
        internal struct BulkGrouping
        {
            public readonly string BulkGroupingKey;
            public readonly List<AFAttribute> Attributes;
            public readonly List<int> ValueTableIndices;

            public BulkGrouping(string key)
            {
                this.BulkGroupingKey = key;
                this.Attributes = new List<AFAttribute>();
                this.ValueTableIndices = new List<int>();
            }
        }

        internal class GroupingSet
        {
            public List<BulkGrouping> BulkGroupings = new List<BulkGrouping>();

            /// <summary>
            /// Finds the grouping whose plug-in key matches case-insensitively, or creates one,
            /// then appends the attribute and its slot index together so both lists keep equal
            /// length. It returns true in every case.
            /// </summary>
            public bool AddBulk(AFAttribute attribute, AFDataReference dataReference, int index)
            {
                string dataReferencePlugInKey = AFAttributeList.GetPlugInKey(dataReference);
                List<AFAttribute> attributes = null;
                List<int> valueTableIndices = null;

                foreach (BulkGrouping bulk in LazyCollection.Get(ref BulkGroupings))
                {
                    if (string.Equals(bulk.BulkGroupingKey, dataReferencePlugInKey, StringComparison.OrdinalIgnoreCase))
                    {
                        attributes = bulk.Attributes;
                        valueTableIndices = bulk.ValueTableIndices;
                        break;
                    }
                }

                if (valueTableIndices == null)
                {   // make a new one
                    var grouping = new BulkGrouping(dataReferencePlugInKey);
                    this.BulkGroupings.Add(grouping);

                    attributes = grouping.Attributes;
                    valueTableIndices = grouping.ValueTableIndices;
                }

                attributes.Add(attribute);
                valueTableIndices.Add(index);
                return true;
            }
        }
    }
}
