using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using OSIsoft.AF;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Library
{
    /// <summary>
    /// Finds items by the criteria only a service knows (such as the status in the service): one
    /// page of the service's answer, the items themselves loaded from AF.
    /// </summary>
    /// <typeparam name="T">The service contract.</typeparam>
    /// <typeparam name="TItem">The type of the items found.</typeparam>
    internal abstract class ANCustomFinderBase<T, TItem> : IANCustomFinder<TItem> where TItem : AFObject, IAFNamedObject
    {
        private readonly Func<T> _serviceRetriever;

        protected ANCustomFinderBase(Func<T> serviceRetriever, ISet<ANSearchCriterion.Field> searchFields)
        {
            _serviceRetriever = serviceRetriever ?? throw new ArgumentNullException(nameof(serviceRetriever));
            SupportedSearchFields = searchFields;
        }

        public ISet<ANSearchCriterion.Field> SupportedSearchFields { get; }

        /// <summary>
        /// The error shown when the service cannot be reached.
        /// </summary>
        protected abstract string CannotConnectServiceError { get; }

        /// <summary>
        /// One page (numbered from 0) of the items that meet the criterion.
        /// </summary>
        protected abstract AFNamedCollectionList<TItem> GetResults(AFDatabase database, T client, int pageNumber, int pageSize, ANSearchCriterion criterion, out int count, out int totalCount);

        public IANUniversalFinderResponse<TItem> FindItems(ANSearchCriteria searchCriteria, CancellationToken cancellationToken, AFDatabase database = null)
        {
            if (searchCriteria == null)
            {
                throw new ArgumentNullException(nameof(searchCriteria));
            }

            ANSearchCriterion criterion = searchCriteria.ANCriteria.FirstOrDefault(c => SupportedSearchFields != null && SupportedSearchFields.Contains(c.SearchField));
            if (criterion == null)
            {
                return ANUniversalFinderResponse<TItem>.Empty;
            }

            T client = _serviceRetriever();
            if (client == null)
            {
                return new ANUniversalFinderResponse<TItem>(CannotConnectServiceError);
            }

            int pageSize = searchCriteria.MaxItems > 0 ? searchCriteria.MaxItems : int.MaxValue;
            int pageNumber = searchCriteria.StartIndex / pageSize;
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                var items = GetResults(database, client, pageNumber, pageSize, criterion, out int count, out int totalCount);
                return new ANUniversalFinderResponse<TItem>(items, new ANCountInformation(count, totalCount, false));
            }
            catch (CommunicationException ex)
            {
                ANTrace.TraceError(ex);
                return new ANUniversalFinderResponse<TItem>(CannotConnectServiceError);
            }
            catch (TimeoutException ex)
            {
                ANTrace.TraceError(ex);
                return new ANUniversalFinderResponse<TItem>(CannotConnectServiceError);
            }
        }
    }
}
