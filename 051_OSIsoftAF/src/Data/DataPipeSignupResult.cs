/*
 * Carries the outcome of signing an attribute up to a data pipe as an immutable value: either an
 * error, or success with optional lists of referenced and subscribed attributes. Callers create it
 * only through the static factories and read it back through the Try methods, each of which
 * reports whether its field was set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// The outcome of signing an attribute up to a data pipe: success, or the error; for a
    /// calculated attribute, the attributes it reads, and those of its inputs that were signed up
    /// because their own values cannot be cached.
    /// </summary>
    internal struct DataPipeSignupResult
    {
        private readonly Exception _error;
        private readonly List<AFAttribute> _referencedItems;
        private readonly List<AFAttribute> _subscribedInputsForNotCachableOutput;

        private DataPipeSignupResult(Exception error, List<AFAttribute> referencedItems, List<AFAttribute> subscribedInputs)
        {
            _error = error;
            _referencedItems = referencedItems;
            _subscribedInputsForNotCachableOutput = subscribedInputs;
        }

        /// <summary>
        /// The default struct has every field null, so IsSuccess is true and all three Try methods
        /// return false.
        /// </summary>
        public static DataPipeSignupResult Success => default(DataPipeSignupResult);

        public static DataPipeSignupResult WithError(Exception error)
        {
            // Rejects a null error, so a result built here never reads as success.
            return new DataPipeSignupResult(error ?? throw new ArgumentNullException(nameof(error)), null, null);
        }

        public static DataPipeSignupResult SuccessWithReferencedItems(IEnumerable<AFAttribute> referencedItems)
        {
            // The items are copied into a new list; a null sequence stays null, and
            // TryGetReferencedItems then returns false.
            return new DataPipeSignupResult(null, referencedItems?.ToList(), null);
        }

        public static DataPipeSignupResult PartialSuccessWithReferencedItems(IEnumerable<AFAttribute> referencedItems, List<AFAttribute> subscribedInputsForNotCachableOutput)
        {
            // The subscribed inputs list is stored as given, not copied, while the referenced
            // items are copied.
            return new DataPipeSignupResult(null, referencedItems?.ToList(), subscribedInputsForNotCachableOutput);
        }

        /// <summary>
        /// Partial success also counts as success, because only a stored error makes this false.
        /// </summary>
        public bool IsSuccess => _error == null;

        public bool TryGetError(out Exception error)
        {
            error = _error;
            return error != null;
        }

        public bool TryGetReferencedItems(out List<AFAttribute> referencedItems)
        {
            referencedItems = _referencedItems;
            return referencedItems != null;
        }

        public bool TryGetSubscribedInputsForNotCachableOutput(out List<AFAttribute> subscribedInputs)
        {
            subscribedInputs = _subscribedInputsForNotCachableOutput;
            return subscribedInputs != null;
        }
    }
}
