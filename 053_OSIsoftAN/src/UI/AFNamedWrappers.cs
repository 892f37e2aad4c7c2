using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Base of the analytics view models of a named AF object: the object, its name, its path and
    /// its icons, with change notification for views.
    /// </summary>
    internal abstract class AFNamedObjectWrapper<T> : ANNotifyPropertyChanged, IANObject, IAFNamedObject
        where T : AFObject, IAFNamedObject
    {
        private readonly T _afObject;

        protected AFNamedObjectWrapper(T afObject)
        {
            _afObject = afObject;
        }

        /// <summary>The wrapped object (null for a placeholder).</summary>
        public T AFObject => _afObject;

        AFObject IANObject.AFObject => _afObject;

        /// <summary>
        /// The object's name; setting it renames the object where the object can be renamed.
        /// </summary>
        public virtual string Name
        {
            get { return _afObject == null ? string.Empty : _afObject.Name; }
            set
            {
                var property = _afObject?.GetType().GetProperty(nameof(Name));
                if (property != null && property.CanWrite)
                {
                    property.SetValue(_afObject, value);
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>The path shown for the object.</summary>
        public virtual string DisplayPath => _afObject == null ? string.Empty : _afObject.GetPath();

        public virtual ImageSource StatelessImage => _afObject == null ? null : OSIsoft.AF.UI.WPF.AFImageSourceList.GetStatelessImageSource(OSIsoft.AF.UI.AFImageList.ImageListAFObject16, _afObject);

        public virtual ImageSource StateImage => _afObject == null ? null : OSIsoft.AF.UI.WPF.AFImageSourceList.GetStateImageSource(OSIsoft.AF.UI.AFImageList.ImageListAFObject16, _afObject);

        public string GetPath()
        {
            return _afObject?.GetPath();
        }

        /// <summary>The path relative to another object (the full path without one).</summary>
        public string GetPath(IANObject relativeTo)
        {
            return _afObject?.GetPath(relativeTo?.AFObject);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A wrapper of an object that is changed through check out and check in.
    /// </summary>
    internal abstract class AFNamedTransactableWrapper<T> : AFNamedObjectWrapper<T>, IANTransactableObject
        where T : AFObject, IAFNamedObject, IAFTransactable
    {
        protected AFNamedTransactableWrapper(T afObject)
            : base(afObject)
        {
        }

        public bool IsCheckedOutToMe => AFObject?.CheckOutInfo != null && AFObject.CheckOutInfo.IsCheckedOutToMe;

        public void CheckIn()
        {
            AFObject?.CheckIn();
            OnPropertyChanged(nameof(IsCheckedOutToMe));
        }
    }

    /// <summary>
    /// A live view of an AF collection as view models: each item is wrapped when it is first read,
    /// and views are told to refresh when the monitored object changes.
    /// </summary>
    internal class PassThroughToAFNamedCollection<TIn, TOut> : ICollection<TOut>, INotifyCollectionChanged, INotifyPropertyChanged
        where TIn : AFObject, IAFNamedObject
        where TOut : class
    {
        private readonly AFNamedCollection<TIn> _collection;
        private readonly Func<TIn, TOut> _wrap;
        private readonly Dictionary<TIn, TOut> _wrappers = new Dictionary<TIn, TOut>();

        public PassThroughToAFNamedCollection(AFNamedCollection<TIn> collection, Func<TIn, TOut> wrap, IAFChangedEvent objectToMonitor = null)
        {
            _collection = collection ?? throw new ArgumentNullException(nameof(collection));
            _wrap = wrap ?? throw new ArgumentNullException(nameof(wrap));
            if (objectToMonitor != null)
            {
                objectToMonitor.Changed += (sender, change) => OnCollectionChanged(change);
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The items of the AF collection that the view shows.</summary>
        protected virtual IEnumerable<TIn> Items => _collection.Cast<TIn>();

        public int Count => Items.Count();

        public virtual bool IsReadOnly => true;

        public virtual void Add(TOut item)
        {
            throw new NotSupportedException();
        }

        public virtual bool Remove(TOut item)
        {
            throw new NotSupportedException();
        }

        public virtual void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(TOut item)
        {
            return this.Any(wrapper => ReferenceEquals(wrapper, item));
        }

        public void CopyTo(TOut[] array, int arrayIndex)
        {
            foreach (var wrapper in this)
            {
                array[arrayIndex++] = wrapper;
            }
        }

        public IEnumerator<TOut> GetEnumerator()
        {
            foreach (TIn item in Items.ToList())
            {
                TOut wrapper;
                if (!_wrappers.TryGetValue(item, out wrapper))
                {
                    wrapper = _wrap(item);
                    _wrappers[item] = wrapper;
                }
                yield return wrapper;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Called when the monitored object changes: views reread the whole list.
        /// </summary>
        protected virtual void OnCollectionChanged(AFChangedEventArgs change)
        {
            RaiseReset();
        }

        protected void RaiseReset()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(nameof(Count));
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A pass-through view that shows only the items a filter accepts.
    /// </summary>
    internal class FilteredPassThroughAFNamedCollection<TIn, TOut> : PassThroughToAFNamedCollection<TIn, TOut>
        where TIn : AFObject, IAFNamedObject
        where TOut : class
    {
        private readonly AFNamedCollection<TIn> _source;
        private readonly Func<TIn, bool, bool> _filter;
        private readonly bool _exceptionChecking;

        /// <param name="filter">Whether an item is shown; the flag says whether a missing member counts as passing.</param>
        public FilteredPassThroughAFNamedCollection(AFNamedCollection<TIn> collection, Func<TIn, TOut> wrap, Func<TIn, bool, bool> filter, bool exceptionChecking, IAFChangedEvent objectToMonitor = null)
            : base(collection, wrap, objectToMonitor)
        {
            _source = collection;
            _filter = filter;
            _exceptionChecking = exceptionChecking;
        }

        protected override IEnumerable<TIn> Items => _source.Cast<TIn>().Where(item => _filter == null || _filter(item, _exceptionChecking));
    }
}
