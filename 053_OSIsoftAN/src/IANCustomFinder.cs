using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN
{
    /// <summary>
    /// Interface for custom find items.
    /// </summary>
    /// <typeparam name="T">The type of product.</typeparam>
    internal interface IANCustomFinder<T>
    {
        /// <summary>
        /// Gets the supported search fields.
        /// </summary>
        ISet<ANSearchCriterion.Field> SupportedSearchFields { get; }

        /// <summary>
        /// Finds items for a given criteria.
        /// </summary>
        /// <param name="searchCriteria">search criteria</param>
        /// <param name="cancellationToken">The cancellation token which should be given for cancelling the call.</param>
        /// <param name="database">The AF Database where the search is to be performed. Optional parameter, only use if search is required in scope of a database.</param>
        /// <returns>Found items and their count.</returns>
        IANUniversalFinderResponse<T> FindItems(ANSearchCriteria searchCriteria, System.Threading.CancellationToken cancellationToken, AFDatabase database = null);
    }
}
