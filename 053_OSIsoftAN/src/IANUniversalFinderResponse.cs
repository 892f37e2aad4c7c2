using System.Collections.Generic;
using OSIsoft.AN.Library;

namespace OSIsoft.AN
{
    /// <summary>
    /// Response from universal findreader call.
    /// </summary>
    /// <typeparam name="T">The type of the output.</typeparam>
    internal interface IANUniversalFinderResponse<T>
    {
        /// <summary>
        /// Gets the items.
        /// </summary>
        IEnumerable<T> Items { get; }

        /// <summary>
        /// Gets the count information.
        /// </summary>
        ANCountInformation CountInformation { get; }

        /// <summary>
        /// The error.
        /// </summary>
        string Error { get; }
    }
}
