using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AN.Library;

namespace OSIsoft.AN
{
    /// <summary>
    /// A class to return the result of a UniversalFinder execution. This class acts
    /// as a container to hold both the result and possible error.
    /// </summary>
    /// <typeparam name="T">The iteme that is being searched for.</typeparam>
    class ANUniversalFinderResponse<T> : IANUniversalFinderResponse<T>
    {
        /// <summary>
        /// A static entity representing an empty result.
        /// </summary>
        public static readonly ANUniversalFinderResponse<T> Empty = new ANUniversalFinderResponse<T>(Enumerable.Empty<T>());

        /// <summary>
        /// Constructor for an ANUniversalFinderResponse.
        /// </summary>
        /// <param name="items">The item(s) returned by the search.</param>
        /// <param name="countInformation">Any additional information about the search that occurred.</param>
        /// <param name="itemsMayRequireFiltering">Whether the returned items may need to be filtered client-side by object type.</param>
        public ANUniversalFinderResponse(IEnumerable<T> items, ANCountInformation countInformation = null, bool itemsMayRequireFiltering = false)
        {
            // Null is stored as given; Items and CountInformation are not replaced with empty
            // values.
            Items = items;
            CountInformation = countInformation;
            ItemsMayRequireFiltering = itemsMayRequireFiltering;
        }

        /// <summary>
        /// Constructor for an ANUniversalFinderResponse for an error.
        /// </summary>
        /// <param name="error">The reason for the error.</param>
        /// <param name="errorSupplement">An additional error response that may provide additional context, if provided.</param>
        public ANUniversalFinderResponse(string error, string errorSupplement = null)
        {
            Items = Enumerable.Empty<T>();
            // An error response always has empty Items, zero counts and no filtering flag, so
            // callers can tell it apart by Error alone.
            CountInformation = new ANCountInformation(0, 0, false);
            ItemsMayRequireFiltering = false;
            // With no supplement, the standard "different filter" hint is appended. The message is
            // always two lines joined by " \n".
            if (!String.IsNullOrEmpty(errorSupplement))
            {
                Error = String.Format("{0} \n{1}", error, errorSupplement);
            }
            else
            {
                Error = String.Format("{0} \n{1}", error, LocalizedResources.Err_Supplement_DifferentFilter);
            }
        }

        /// <summary>
        /// Gets the items returned by the search.
        /// </summary>
        public IEnumerable<T> Items { get; private set; }

        /// <summary>
        /// Gets the error message, if an error occurred in the execution.
        /// </summary>
        public string Error { get; private set; }
        
        /// <summary>
        /// Gets any additional information about the search.
        /// </summary>
        public ANCountInformation CountInformation { get; private set; }

        /// <summary>
        /// The returned items may require filtering to match the search request.
        /// </summary>
        public bool ItemsMayRequireFiltering { get; private set; }
    }
}
