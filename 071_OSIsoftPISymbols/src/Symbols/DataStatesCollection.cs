/*
 * Observes its own DataState items and re-raises each item's OnMaximumChanged as a single
 * collection-level OnDataStateChanged event. The item is passed as sender. Items are subscribed
 * when added or when they replace another item. They are unsubscribed when removed, replaced or
 * cleared.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace OSIsoft.PISymbols.Symbols
{
    public class DataStatesCollection : ObservableCollection<DataState>
    {
        public event EventHandler OnDataStateChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e != null)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        AddOnMaximumChanged(e.NewItems);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                    case NotifyCollectionChangedAction.Reset:
                        // Removals carry their items in OldItems. For a Reset, OldItems is null,
                        // so nothing is unwired here; ClearItems handles that case instead.
                        RemoveOnMaximumChanged(e.OldItems);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        AddOnMaximumChanged(e.NewItems);
                        RemoveOnMaximumChanged(e.OldItems);
                        break;
                    default:
                        break;
                }

                // Subscriptions are changed before base.OnCollectionChanged, so collection-change
                // listeners only run once the wiring already matches the new contents.
                base.OnCollectionChanged(e);
            }
        }

        protected override void ClearItems()
        {
            // Reset carries no OldItems, so members are unwired while still present.
            RemoveOnMaximumChanged(this);
            base.ClearItems();
        }

        void AddOnMaximumChanged(IList list)
        {
            if (list != null)
            {
                foreach (object obj in list)
                {
                    // The cast cannot fail, because the collection only accepts DataState items.
                    var dataState = (DataState)obj;
                    dataState.OnMaximumChanged += DataStatePropertyChanged;
                }
            }
        }

        void RemoveOnMaximumChanged(IList list)
        {
            if (list != null)
            {
                foreach (object obj in list)
                {
                    var dataState = (DataState)obj;
                    dataState.OnMaximumChanged -= DataStatePropertyChanged;
                }

            }
        }

        /// <summary>
        /// Forwards the item's own sender and event arguments unchanged, so subscribers can tell
        /// which DataState changed.
        /// </summary>
        void DataStatePropertyChanged(object sender, EventArgs e)
        {
            if (OnDataStateChanged != null)
                OnDataStateChanged(sender, e);
        }
    }
}
