/*
 * Records the outcome of a data pipe update as two lists: attributes that were updated and
 * attributes that were removed. A removed attribute carries its exception, and an updated one may
 * carry the inputs that support a partial signup; each item also holds caller metadata. Both lists
 * stay null until their first add, and the read properties return an empty sequence until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Data
{
    internal class AFDataPipeUpdateResult
    {
        /// <summary>
        /// Both fields are passed by ref to LazyCollection.Get before each add, so they may still
        /// be null when read.
        /// </summary>
        private List<UpdatedItem> _updatedItems;
        private List<RemovedItem> _removedItems;

        public AFDataPipeUpdateResult()
        {
        }

        /// <summary>
        /// Returns every removed item in the order it was added; Error is stored as given, without
        /// a null check.
        /// </summary>
        public IEnumerable<RemovedItem> RemovedItemsWithErrors => this._removedItems ?? Enumerable.Empty<RemovedItem>();

        public IEnumerable<UpdatedItem> UpdatedItems => this._updatedItems ?? Enumerable.Empty<UpdatedItem>();

        public void AddUpdatedItem(AFAttribute updatedItem, List<AFAttribute> pipeSupportingInputsForPartialSignup, object metadata)
        {
            LazyCollection.Get<List<UpdatedItem>>(ref this._updatedItems).Add(new UpdatedItem(updatedItem, pipeSupportingInputsForPartialSignup, metadata));
        }

        public void AddRemovedItem(AFAttribute attribute, Exception error, object metadata)
        {
            LazyCollection.Get<List<RemovedItem>>(ref this._removedItems).Add(new RemovedItem(attribute, error, metadata));
        }

        public struct RemovedItem
        {
            public readonly AFAttribute Stream;
            public readonly Exception Error;
            public readonly Object Metadata;

            public RemovedItem(AFAttribute stream, Exception error, object metadata)
            {
                Stream = stream;
                Error = error;
                Metadata = metadata;
            }
        }

        public struct UpdatedItem
        {
            private readonly List<AFAttribute> _pipeSupportingInputsForPartialSignup;

            public readonly AFAttribute Stream;
            public readonly Object Metadata;

            public UpdatedItem(AFAttribute stream, List<AFAttribute> pipeSupportingInputsForPartialSignup, object metadata)
            {
                Stream = stream;
                _pipeSupportingInputsForPartialSignup = pipeSupportingInputsForPartialSignup;
                Metadata = metadata;
            }

            /// <summary>
            /// Returns true only for a non-null list with at least one element. The out value is
            /// always the stored list, so an empty list comes back with false.
            /// </summary>
            public bool TryGetSubscribedInputsForPartialSuccess(out List<AFAttribute> subscribedInputsForPartialSuccess)
            {
                subscribedInputsForPartialSuccess = this._pipeSupportingInputsForPartialSignup;
                return subscribedInputsForPartialSuccess != null && subscribedInputsForPartialSuccess.Count > 0;
            }
        }
    }
}
