/*
 * Answers a filtered-summaries request for one attribute or a list of attributes and returns one
 * dictionary of summary values per attribute. The constructor checks and stores every request
 * parameter, and the query methods pass them unchanged to a data reference. A single attribute
 * goes through the attribute's own data object, which can call QuerySourceDataReference. A list of
 * attributes either goes to a static bulk method found by reflection on the first attribute's data
 * reference, or falls back to one call per attribute. The shared summary helper translates the
 * requested summary types to and from the types the data reference computes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Holds the parameters of one filtered-summaries request and runs it for a single attribute or
    /// a list of attributes.
    /// </summary>
    internal class FilteredSummariesQuery : BulkableSummariesQuery, IAFDataReferenceQuery<IDictionary<AFSummaryTypes, AFValues>>, IErrorPackager<IDictionary<AFSummaryTypes, AFValues>>
    {
        private readonly AFTimeRange _timeRange;
        private readonly AFTimeSpan _summaryDuration;
        private readonly string _filterExpression;
        private readonly AFSummaryTypesHelper _summaryHelper;
        private readonly AFCalculationBasis _calcBasis;
        private readonly AFSampleType _sampleType;
        private readonly AFTimeSpan _sampleInterval;
        private readonly AFTimestampCalculation _timeType;

        /// <summary>
        /// Rejects an empty set of summary types and a null or empty filter expression, so every
        /// instance carries a usable filter.
        /// </summary>
        public FilteredSummariesQuery(AFTimeRange timeRange, AFTimeSpan summaryDuration, string filterExpression, AFSummaryTypes summaryTypes, AFCalculationBasis calcBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, AFTimestampCalculation timeType)
        {
            if (summaryTypes == AFSummaryTypes.None)
            {
                throw new ArgumentOutOfRangeException("summaryTypes");
            }

            if (String.IsNullOrEmpty(filterExpression))
            {
                throw new ArgumentException(Properties.Resources.ERR_EMPTY_FILTER_EXPRESSION, "filterExpression");
            }

            _timeRange = timeRange;
            _summaryDuration = summaryDuration;
            _filterExpression = filterExpression;
            // The helper keeps the requested summary types and derives DataReferenceSummaries, the
            // set actually asked of the data reference.
            _summaryHelper = new AFSummaryTypesHelper(summaryTypes);
            _calcBasis = calcBasis;
            _sampleType = sampleType;
            _sampleInterval = sampleInterval;
            _timeType = timeType;
        }

        /// <summary>
        /// Passes RequestedSummaries rather than the helper, so the copy goes through the same
        /// checks and builds its own helper.
        /// </summary>
        public FilteredSummariesQuery WithTimeRange(AFTimeRange timeRange)
        {
            return new FilteredSummariesQuery(timeRange, _summaryDuration, _filterExpression, _summaryHelper.RequestedSummaries, _calcBasis, _sampleType, _sampleInterval, _timeType);
        }

        /// <summary>
        /// Element order must match the parameter list of the reflected ListGetFilteredSummaries.
        /// The trailing null slot is read back by MakeBulkCall as the paginated flag.
        /// </summary>
        public object[] GetBulkMethodParameters(IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig)
        {
            return new object[] { attributes, this._timeRange, this._summaryDuration, this._filterExpression, SummaryHelper.DataReferenceSummaries, this._calcBasis, this._sampleType, this._sampleInterval, this._timeType, pagingConfig, null };
        }

        /// <summary>
        /// Gets results from the data reference and rewrites them into the requested summary types.
        /// It then marks each AFValues with the attribute and applies AFData's summary value
        /// conversion for the calculation basis.
        /// </summary>
        public IDictionary<AFSummaryTypes, AFValues> QuerySourceDataReference(AFAttribute attribute, AFDataReference dataReference, AFDataProvider inputProvider, UOM desiredUOM)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            if (dataReference == null)
            {
                throw new ArgumentNullException("dataReference");
            }
        
            // The data reference is asked for DataReferenceSummaries, not the requested types, and
            // the next line converts the results back.
            IDictionary<AFSummaryTypes, AFValues> summaryResultDictionary = dataReference.FilteredSummaries(this._timeRange, this._summaryDuration, this._filterExpression, this._summaryHelper.DataReferenceSummaries, this._calcBasis, this._sampleType, this._sampleInterval, this._timeType);
        
            this._summaryHelper.ConvertDataReferenceSummariesResults(summaryResultDictionary);
            foreach (var value in summaryResultDictionary)
            {
                // Every value series is tied to the source attribute before the unit and value
                // conversion that follows.
                value.Value.SetAttribute(attribute, true);
            }
            AFData.ConvertSummaryValues(summaryResultDictionary, _calcBasis, attribute, false);
            return summaryResultDictionary;
        }

        /// <summary>
        /// Async twin of QuerySourceDataReference with the same checks and post-processing;
        /// ConfigureAwait(false) keeps the continuation off the caller's context.
        /// </summary>
        public async Task<IDictionary<AFSummaryTypes, AFValues>> QuerySourceDataReferenceAsync(AFAttribute attribute, AFDataReference dataReference, AFDataProvider inputProvider, UOM desiredUOM, CancellationToken cancellationToken)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            if (dataReference == null)
            {
                throw new ArgumentNullException("dataReference");
            }
        
            IDictionary<AFSummaryTypes, AFValues> summaryResultDictionary = await dataReference.FilteredSummariesAsync(this._timeRange, this._summaryDuration, this._filterExpression, this._summaryHelper.DataReferenceSummaries, this._calcBasis, this._sampleType, this._sampleInterval, this._timeType, cancellationToken).ConfigureAwait(false);
        
            this._summaryHelper.ConvertDataReferenceSummariesResults(summaryResultDictionary);
            foreach (var value in summaryResultDictionary)
            {
                value.Value.SetAttribute(attribute, true);
            }
            AFData.ConvertSummaryValues(summaryResultDictionary, _calcBasis, attribute, false);
            return summaryResultDictionary;
        }

        /// <summary>
        /// Routes one attribute through its AFData object and passes this query as the request to
        /// run synchronously.
        /// </summary>
        public override IDictionary<AFSummaryTypes, AFValues> MakeSingleCall(AFAttribute attribute)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

           return attribute.Data.FilteredSummaries<IDictionary<AFSummaryTypes, AFValues>>(AFDataCaller<IDictionary<AFSummaryTypes, AFValues>>.Sync, this);
        }

        /// <summary>
        /// Returns null for a null or empty list and wraps a single result in a one-element array.
        /// For two or more attributes it inspects only the first attribute's data reference. If
        /// that reference is null, the method returns null.
        /// </summary>
        public override IEnumerable<IDictionary<AFSummaryTypes, AFValues>> MakeBulkCall(IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig)
        {
            int numObjects = attributes == null ? 0 : attributes.Count;

            if (numObjects == 0)
            {
                return null;
            }

            IEnumerable<IDictionary<AFSummaryTypes, AFValues>> summaryDictionaries = null;
            if (numObjects == 1)
            {
                IDictionary<AFSummaryTypes, AFValues> dict;

                dict = MakeSingleCall(attributes[0]);
                return new[] { dict };
            }

            AFDataReference dataReference = attributes[0].DataReference;
            if (dataReference != null)
            {
                bool supported;
                MethodInfo method = null;
        
                // Bulk reflection is tried only when the data reference advertises
                // multiple-attribute support and reports FilteredSummaries as a supported data
                // method.
                if (((dataReference.SupportedMethods & AFDataReferenceMethod.MultipleAttributes) != 0) &&
                    dataReference.IsSupportedDataMethod(AFDataMethods.FilteredSummaries, out supported))
                {
                    method = dataReference.GetType().GetMethod("ListGetFilteredSummaries", BindingFlags.Static | BindingFlags.Public);
                    if (method == null)
                    {
                        // A missing bulk method is only traced; method stays null and the
                        // per-attribute loop below handles the list.
                        AFAttributeList.TraceBulkMethodNotSupported(dataReference.Name);
                    }
                }

                if (method == null)
                {
                    List<IDictionary<AFSummaryTypes, AFValues>> summaryDictionaryCollection = new List<IDictionary<AFSummaryTypes, AFValues>>();
                    foreach (AFAttribute attribute in attributes)
                    {
                        summaryDictionaryCollection.Add(MakeSingleCall(attribute));
                    }

                    summaryDictionaries = summaryDictionaryCollection;
                }
                else
                {
                    try
                    {
                        object[] parameters = this.GetBulkMethodParameters(attributes, pagingConfig);

                        summaryDictionaries = method.Invoke(null, parameters) as IEnumerable<IDictionary<AFSummaryTypes, AFValues>>;
                        // Reflection copies out and ref arguments back into the parameters array,
                        // so the last slot now holds whether the call was paginated.
                        bool isPaginatedCall = (bool)parameters[parameters.Length - 1];
                        if (summaryDictionaries != null)
                        {
                            if (!isPaginatedCall)
                            {
                                // Non-paginated results are wrapped so each dictionary is matched
                                // to its attribute as the sequence is enumerated.
                                summaryDictionaries = new PointToAttributeTransformEnumerable<IDictionary<AFSummaryTypes, AFValues>>(attributes, summaryDictionaries, this);
                            }
                            else
                            {
                                // Paginated results are walked at once, pairing the nth dictionary
                                // with attributes[n] for conversion.
                                int totalObjectIndex = 0;
                                foreach (IDictionary<AFSummaryTypes, AFValues> summaryDictionary in summaryDictionaries)
                                {
                                    this.ConvertResultFromPI(summaryDictionary, attributes[totalObjectIndex++]);
                                }
                            }
                        }
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        // Invoke wraps anything the bulk method throws, so the inner exception is
                        // rethrown to callers in its place.
                        if (ex.InnerException != null)
                        {
                            throw ex.InnerException;
                        }
                        throw;
                    }
                }
            }
            return summaryDictionaries;
        }

        /// <summary>
        /// The start of the requested range, even when the range runs backwards.
        /// </summary>
        public override AFTime ErrorTimeStamp
        {
            get { return this._timeRange.StartTime; }
        }

        public override AFSummaryTypesHelper SummaryHelper
        {
            get { return this._summaryHelper; }
        }

        public override AFDataMethods QueryDataMethod
        {
            get { return AFDataMethods.FilteredSummaries; }
        }

        public override AFTimeRange TimeRangeToPartition
        {
            get { return this._timeRange; }
        }

        protected override AFCalculationBasis CalculationBasis
        {
            get { return this._calcBasis; }
        }

        public AFTimestampCalculation TimeType
        {
            get { return this._timeType; }
        }

        public AFTimeSpan SummaryDuration
        {
            get { return this._summaryDuration; }
        }
    }
}
