using System.Collections.Generic;
using System.Collections.ObjectModel;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// View model for a notification content object
    /// </summary>
    public class ContentObjectViewModel : ViewModelBase
    {
        private string _name;
        private bool _isExpanded;
        /// <summary>
        /// The composite list holds the two child collections in order, properties first and then
        /// child objects, so both show under one node.
        /// </summary>
        private ForwardingChangeCollection<object> _compositeChildren = new ForwardingChangeCollection<object>();

        /// <summary>
        /// Constructor
        /// </summary>
        public ContentObjectViewModel()
        {
            ContentProperties = CreateMonitoredCollection<ContentPropertyViewModel>();
            ChildObjects = CreateMonitoredCollection<ContentObjectViewModel>();
        }

        /// <summary>
        /// Constructor that specifies the properties to start with
        /// </summary>
        public ContentObjectViewModel(IEnumerable<ContentPropertyViewModel> properties)
        {
            // The items are copied into a new collection, so a deferred sequence is enumerated
            // here.
            ContentProperties = CreateMonitoredCollection(properties);
            ChildObjects = CreateMonitoredCollection<ContentObjectViewModel>();
        }

        /// <summary>
        /// Name for the context object
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                SetAndRaise(ref _name, value, nameof(Name));
            }
        }

        /// <summary>
        /// Whether or not this context is expanded by default
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                SetAndRaise(ref _isExpanded, value, nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Collection of content properties
        /// </summary>
        public IList<ContentPropertyViewModel> ContentProperties { get; private set; }

        /// <summary>
        /// Collection of objects owned by this object
        /// </summary>
        public IList<ContentObjectViewModel> ChildObjects { get; private set; }

        /// <summary>
        /// Collection of ContentProperties and any CollectionObject
        /// </summary>
        public IEnumerable<object> CompositeChildren { get { return _compositeChildren; } }

        private ObservableCollection<T> CreateMonitoredCollection<T>() where T : class
        {
            var collection = new ObservableCollection<T>();
            // Each collection is registered with the composite as it is created, and the
            // constructors create them in the same order.
            _compositeChildren.Add(collection);
            return collection;
        }

        private ObservableCollection<T> CreateMonitoredCollection<T>(IEnumerable<T> items) where T : class
        {
            var collection = new ObservableCollection<T>(items);
            _compositeChildren.Add(collection);
            return collection;
        }
    }
}
