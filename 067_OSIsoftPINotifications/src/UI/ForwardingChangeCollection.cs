using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// The items of several collections one after the other, as one list for a view; a change in any of them
    /// is forwarded as a reset of the whole list.
    /// </summary>
    public class ForwardingChangeCollection<T> : IEnumerable<T>, INotifyCollectionChanged
    {
        private readonly List<IEnumerable<T>> _sources = new List<IEnumerable<T>>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Appends a collection; when it tells of its changes, they are forwarded.
        /// </summary>
        public void Add(IEnumerable<T> source)
        {
            _sources.Add(source);
            var observable = source as INotifyCollectionChanged;
            if (observable != null)
            {
                observable.CollectionChanged += (sender, e) => OnReset();
            }
            OnReset();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _sources.SelectMany(source => source).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnReset()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
