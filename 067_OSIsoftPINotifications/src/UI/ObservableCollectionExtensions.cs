/*
 * Adds each item of a sequence to an observable collection one at a time, after rejecting a null
 * collection or a null sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace OSIsoft.PINotifications.UI {
    internal static class ObservableCollectionExtensions {
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items) {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            // Each Add raises its own collection-changed notification, so observers see one event
            // per item.
            foreach (var item in items) {
                collection.Add(item);
            }
        }
    }
}
