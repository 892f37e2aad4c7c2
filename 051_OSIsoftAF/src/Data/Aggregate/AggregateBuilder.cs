/*
 * Collects the field summaries and partitionings that a set of aggregate requests need and merges
 * them into one tree of per-field builders. It then turns that tree into observer factories and a
 * single AggregateObserver, which consumes items and yields results. Building happens in two
 * phases: the constructor lets each request register its needs on a root FieldsBuilder, and
 * ToObserver later converts every FieldBuilder into definitions plus an observer factory. Each
 * nested partitioning owns a FieldsBuilder of its own, so the same structure repeats at every
 * partition level. Builders at every level share the outer AggregateBuilder for resolving field
 * names, so all lookups go through one cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using OSIsoft.AF.Support;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// Owns the shared field-name cache and the root builder. Once construction is done it only
    /// reads them, so each ToObserver call builds new factories and a new observer tree.
    /// </summary>
    internal class AggregateBuilder
    {
        /// <summary>
        /// Case-insensitive cache of resolved fields, keyed by canonical name; nested builders
        /// reach it through their fieldsLookup reference.
        /// </summary>
        private Dictionary<string, ObjectField> _fieldsLookup = new Dictionary<string, ObjectField>(StringComparer.OrdinalIgnoreCase);

        private FieldsBuilder _unpartitioned;
        private readonly List<AFAggregateRequest> _requests;

        public AggregateBuilder(IEnumerable<AFAggregateRequest> aggregateRequests)
        {
            // Requests are registered on a local builder and list, which are assigned to the
            // fields only after the loop; a null entry throws ArgumentException partway and the
            // instance is never returned.
            FieldsBuilder unpartitioned = new FieldsBuilder(this);
            List<AFAggregateRequest> requests = new List<AFAggregateRequest>();
            foreach (AFAggregateRequest request in aggregateRequests)
            {
                if (request == null)
                {
                    throw new ArgumentException(AFSupport.FormatString(Resources.ERR_ItemsCannotBeNull, nameof(aggregateRequests)));
                }
                // Each request records the fields, summaries and partitionings it needs; requests
                // naming the same field merge into one FieldBuilder.
                request.AddToBuilder(unpartitioned);
                // The list keeps request order, so ExtractResults returns results index-aligned
                // with the requests.
                requests.Add(request);
            }

            _unpartitioned = unpartitioned;
            _requests = requests;

        }

        /// <summary>
        /// True when no request registered any field at the root level.
        /// </summary>
        public bool IsEmpty
        {
            get 
            {
                return _unpartitioned.IsEmpty;
            }
        }

        /// <summary>
        /// Builds the whole factory tree for the given binding factory and then creates one root
        /// FieldsObserver; the result observer keeps the request list for extraction.
        /// </summary>
        public AggregateObserver<TItem> ToObserver<TItem>(FieldBindingFactory<TItem> bindingFactory)
        {
            IFactory<FieldsObserver<TItem>> factory = _unpartitioned.ToObserverFactory(bindingFactory);
            return new AggregateObserver<TItem>(_requests, factory.Create());
        }

        /// <summary>
        /// A null or empty name means no weight field, which SummaryBuilder treats as an unweighted
        /// summary.
        /// </summary>
        private ObjectField GetFieldOrNull(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName))
            {
                return null;
            }
            else
            {
                return GetField(fieldName);
            }
        }

        private ObjectField GetField(string fieldName)
        {
            if (fieldName == null)
            {
                throw new ArgumentNullException(nameof(fieldName));
            }

            // Lookups ignore case, so once "Value" has been resolved, "VALUE" hits the same entry.
            if (!_fieldsLookup.TryGetValue(fieldName, out ObjectField field))
            {
                field = ObjectField.FindField(fieldName);

                // Ensure we use the canonical field name for future calls.
                _fieldsLookup[field.Name] = field;
            }
            return field;
        }

        #region FieldBuilder

        /// <summary>
        /// Per-field node: it accumulates every summary requested on one field and the
        /// partitionings that group by that field.
        /// </summary>
        private class FieldBuilder : IFieldAggregateBuilder
        {
            private readonly ObjectField _field;
            private readonly SummaryBuilder _summaryBuilder;
            private readonly PartitioningBuilder _partitioningBuilder;

            public FieldBuilder(AggregateBuilder fieldsLookup, ObjectField field)
            {
                _field = field;
                _summaryBuilder = new SummaryBuilder(fieldsLookup);
                _partitioningBuilder = new PartitioningBuilder(fieldsLookup);
            }

            /// <summary>
            /// Returns the nested builder for this partitioning, so the request can register fields
            /// to aggregate inside each partition; an equal partitioning registered earlier returns
            /// the same nested builder.
            /// </summary>
            public IAggregateBuilder RegisterPartitioning(IAggregatePartitioning partitioning)
            {
                return _partitioningBuilder.RegisterPartitioning(partitioning);
            }

            public void RegisterSummary(AFSummaryTypes summaryTypes, string weightField)
            {
                _summaryBuilder.RegisterSummary(summaryTypes, weightField);
            }

            /// <summary>
            /// Freezes the accumulated summary flags and recursively builds factories for each
            /// partitioning's nested fields, then hands both to the field, which creates the typed
            /// observer factory.
            /// </summary>
            public IFactory<FieldObserver<TItem>> ToObserverFactory<TItem>(FieldBindingFactory<TItem> bindingFactory)
            {
                SummaryDefinition summaryDefinition = _summaryBuilder.ToDefinition();
                PartitioningsDefinition<TItem> partitioningDefinition = _partitioningBuilder.ToDefinition(bindingFactory);
                return _field.CreateObserverFactory(bindingFactory, summaryDefinition, partitioningDefinition);
            }
        }

        #endregion

        #region FieldsBuilder

        /// <summary>
        /// One level of the tree, either the root or the contents of one partition, holding one
        /// FieldBuilder per distinct field.
        /// </summary>
        private class FieldsBuilder : IAggregateBuilder
        {
            private readonly AggregateBuilder _fieldsLookup;

            /// <summary>
            /// Keyed by the resolved ObjectField, so different casings that hit the same cache
            /// entry share one builder.
            /// </summary>
            private readonly Dictionary<ObjectField, FieldBuilder> _fieldBuilders
                = new Dictionary<ObjectField, FieldBuilder>();

            public FieldsBuilder(AggregateBuilder fieldsLookup)
            {
                _fieldsLookup = fieldsLookup;
            }

            public bool IsEmpty
            {
                get 
                {
                    return _fieldBuilders.Count == 0;
                }
            }

            /// <summary>
            /// Resolves the name through the shared cache, then returns or creates that field's
            /// builder; repeated calls for one field accumulate on the same builder.
            /// </summary>
            public IFieldAggregateBuilder GetField(string fieldName)
            {
                if (fieldName == null)
                {
                    throw new ArgumentNullException(nameof(fieldName));
                }

                ObjectField field = _fieldsLookup.GetField(fieldName);

                if (!_fieldBuilders.TryGetValue(field, out FieldBuilder builder))
                {
                    builder = new FieldBuilder(_fieldsLookup, field);
                    _fieldBuilders[field] = builder;
                }
                return builder;
            }

            /// <summary>
            /// Each call builds fresh per-field factories; FieldsObserverFactory copies the lazy
            /// Select into an array at once, so it runs only once.
            /// </summary>
            public IFactory<FieldsObserver<TItem>> ToObserverFactory<TItem>(FieldBindingFactory<TItem> bindingFactory)
            {
                return new FieldsObserverFactory<TItem>(_fieldBuilders.Values.Select(b => b.ToObserverFactory(bindingFactory)));
            }
        }

        #endregion

        #region SummaryBuilder

        /// <summary>
        /// Merges the summary requests for one field into flags and a set of weight fields, which
        /// decide which accumulators the field's observer keeps.
        /// </summary>
        private sealed class SummaryBuilder
        {
            private readonly AggregateBuilder _fieldsLookup;

            private bool _needsRange;
            private bool _needsMinMax;
            private bool _needsCountAndPercentGood;
            private bool _needsEventSummaries;
            /// <summary>
            /// Distinct weight fields for weighted summaries. It stays null until the first
            /// weighted summary arrives, and SummaryDefinition turns null into an empty array.
            /// </summary>
            private List<ObjectField> _weightedSummaryFields;

            public SummaryBuilder(AggregateBuilder fieldsLookup)
            {
                _fieldsLookup = fieldsLookup;
            }

            /// <summary>
            /// Folds in each individual flag of summaryTypes. Flags only ever turn on, so
            /// registrations from several requests form a union. Example: (Average | Total, "W")
            /// followed by (Average, null) leaves the weight list as [W] and sets the event-summary
            /// flag.
            /// </summary>
            public void RegisterSummary(AFSummaryTypes summaryTypes, string weightFieldName)
            {
                ObjectField weightField = _fieldsLookup.GetFieldOrNull(weightFieldName);
                bool any = false;
                // If summaryTypes contains no individual summaries, any stays false and the method
                // throws. An unsupported type also throws, after flags from earlier iterations of
                // the same call are already set.
                foreach (AFSummaryTypes summary in AFSummaryTypesHelper.GetIndividualSummaries(summaryTypes))
                {
                    any = true;
                    switch (summary)
                    {
                        case AFSummaryTypes.Range:
                            _needsRange = true;
                            break;
                        case AFSummaryTypes.Minimum:
                        case AFSummaryTypes.Maximum:
                            _needsMinMax = true;
                            break;
                        case AFSummaryTypes.Count:
                        case AFSummaryTypes.PercentGood:
                            _needsCountAndPercentGood = true;
                            break;
                        case AFSummaryTypes.Total:
                        case AFSummaryTypes.Average:
                        case AFSummaryTypes.StdDev:
                        case AFSummaryTypes.PopulationStdDev:
                        case AFSummaryTypes.TotalWithUOM:
                            // Without a weight field these summaries come from plain event data.
                            // With one, the weight field is added only once, so duplicates across
                            // requests share one weighted accumulation.
                            if (weightField == null)
                            {
                                _needsEventSummaries = true;
                            }
                            else if (!LazyCollection.Get(ref _weightedSummaryFields).Contains(weightField))
                            {
                                _weightedSummaryFields.Add(weightField);
                            }
                            break;
                        default:
                            throw new ArgumentException(Resources.ERR_InvalidSummaryType);
                    }
                }

                if (!any)
                {
                    throw new ArgumentException(Resources.ERR_Aggregate_NoSummaryRequested);
                }
            }

            /// <summary>
            /// Snapshots the current state; the weight list is copied into an array, so later
            /// registrations do not change the returned definition.
            /// </summary>
            public SummaryDefinition ToDefinition()
            {
                return new SummaryDefinition(_needsRange,
                                             _needsMinMax, 
                                             _needsCountAndPercentGood,
                                             _needsEventSummaries,
                                             _weightedSummaryFields);
            }
        }

        #endregion

        #region PartitioningBuilder

        /// <summary>
        /// Maps each distinct partitioning, compared by its Equals and GetHashCode, to the builder
        /// for the fields aggregated inside its partitions.
        /// </summary>
        private class PartitioningBuilder
        {
            private readonly AggregateBuilder _fieldsLookup;

            private readonly Dictionary<IAggregatePartitioning, FieldsBuilder> _partitionedBuilders
                = new Dictionary<IAggregatePartitioning, FieldsBuilder>();

            public PartitioningBuilder(AggregateBuilder fieldsLookup)
            {
                _fieldsLookup = fieldsLookup;
            }

            public IAggregateBuilder RegisterPartitioning(IAggregatePartitioning partitioning)
            {
                if (partitioning == null)
                {
                    throw new ArgumentNullException(nameof(partitioning));
                }

                if (!_partitionedBuilders.TryGetValue(partitioning, out FieldsBuilder builder))
                {
                    builder = new FieldsBuilder(_fieldsLookup);
                    _partitionedBuilders[partitioning] = builder;
                }
                return builder;
            }

            /// <summary>
            /// Builds the nested observer factory for each partitioning; PartitioningsDefinition
            /// materializes the sequence, so each factory is created once.
            /// </summary>
            public PartitioningsDefinition<TItem> ToDefinition<TItem>(FieldBindingFactory<TItem> bindingFactory)
            {
                return new PartitioningsDefinition<TItem>(_partitionedBuilders.Select(kv => new KeyValuePair<IAggregatePartitioning, IFactory<FieldsObserver<TItem>>>(kv.Key, kv.Value.ToObserverFactory(bindingFactory))));
            }
        }

        #endregion
    }

    /// <summary>
    /// Immutable description of which accumulators a field observer needs.
    /// </summary>
    internal sealed class SummaryDefinition
    {
        public bool IsEmpty
        {
            get 
            {
                // True only when no summary of any kind was registered, such as for a field that
                // is used solely for partitioning.
                return !NeedsRange &&
                       !NeedsMinMax && 
                       !NeedsEventSummaries && 
                       !NeedsCountAndPercentGood && 
                       WeightedSummaryFields.Length == 0;
            }
        }

        public bool NeedsRange { get; }

        public bool NeedsMinMax { get; }

        public bool NeedsCountAndPercentGood { get; }

        public bool NeedsEventSummaries { get; }

        public ObjectField[] WeightedSummaryFields { get; }

        public SummaryDefinition(bool needsRange, bool needsMinMax, bool needsCountAndPercentGood, bool needsEventSummaries, List<ObjectField> weightedSummaries)
        {
            NeedsRange = needsRange;
            NeedsMinMax = needsMinMax;
            NeedsCountAndPercentGood = needsCountAndPercentGood;
            NeedsEventSummaries = needsEventSummaries;
            // Copies the list so later changes to the builder's list do not leak in; null means
            // there are no weighted summaries.
            WeightedSummaryFields = weightedSummaries == null ? ArrayHelper<ObjectField>.Empty : weightedSummaries.ToArray();
        }
    }

    /// <summary>
    /// Pairs each partitioning with the factory for the observers of the fields inside one of its
    /// partitions.
    /// </summary>
    internal sealed class PartitioningsDefinition<TItem>
    {
        public List<KeyValuePair<IAggregatePartitioning, IFactory<FieldsObserver<TItem>>>> Partitionings { get; }

        public PartitioningsDefinition(IEnumerable<KeyValuePair<IAggregatePartitioning, IFactory<FieldsObserver<TItem>>>> partitionings)
        {
            Partitionings = partitionings.ToList();
        }
    }

    /// <summary>
    /// Runtime entry point: items are pushed in through OnNext, then ExtractResults asks each
    /// request to read its result from the accumulated observer tree.
    /// </summary>
    internal sealed class AggregateObserver<TItem>
    {
        private readonly List<AFAggregateRequest> _requests;
        private readonly FieldsObserver<TItem> _fieldsObserver;

        public AggregateObserver(List<AFAggregateRequest> requests, FieldsObserver<TItem> fieldsObserver)
        {
            _requests = requests;
            _fieldsObserver = fieldsObserver;
        }

        public void OnNext(TItem item)
        {
            _fieldsObserver.OnNext(item);
        }

        /// <summary>
        /// A failure while extracting one request becomes that request's error result, so the other
        /// requests still return values. The collection carries the number of items observed at the
        /// root.
        /// </summary>
        public AFAggregateResultCollection ExtractResults()
        {
            AFAggregateResult[] results = new AFAggregateResult[_requests.Count];
            for (int i = 0; i < results.Length; i++)
            {
                try
                {
                    results[i] = _requests[i].ExtractResult(_fieldsObserver);
                }
                catch (Exception ex)
                {
                    results[i] = _requests[i].CreateErrorResult(ex);
                }
            }

            return new AFAggregateResultCollection(results, null, _fieldsObserver.Count);
        }

        /// <summary>
        /// Return an AggregateResultCollection with all AggregateResults showing an error
        /// </summary>
        public AFAggregateResultCollection CreateErrorResult(Exception error)
        {
            AFAggregateResult[] results = new AFAggregateResult[_requests.Count];
            for (int i = 0; i < results.Length; i++)
            {
                results[i] = _requests[i].CreateErrorResult(error);
            }

            return new AFAggregateResultCollection(results, error, 0);
        }
    }
}
