using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.Aggregation
{
    /// <summary>
    /// Loads attribute list items from a source collection in increments
    /// </summary>
    internal class AttributeLoader : INotifyPropertyChanged
    {
        #region private members
        private int _requestIncrement;
        private int _desiredCollectionSize;
        private IEnumerable<IANAttributeViewModel> _sourceCollection;
        private AttributeCollection _attributes = new AttributeCollection();
        private ICommand _loadMoreAttributesCommand;
        private int _numOfSelectedAttributes;
        #endregion

        #region constructors
        /// <summary>
        /// requestIncrement is the batch size. Each request raises the cap by one batch. With 1200
        /// source items and 500, the loaded list grows 500, then 1000, then 1200.
        /// </summary>
        public AttributeLoader(IEnumerable<IANAttributeViewModel> sourceCollection, int requestIncrement = 500)
        {
            // The loader depends on CollectionChanged to keep Attributes in step with the source,
            // so a source without it is rejected.
            if (!(sourceCollection is INotifyCollectionChanged))
            {
                throw new ArgumentException("sourceCollection must also implement INotifyCollectionChanged");
            }

            this._sourceCollection = sourceCollection;
            this._requestIncrement = requestIncrement;
            this._desiredCollectionSize = this._requestIncrement;
            NumOfSelectedAttributes = 0;

            this._loadMoreAttributesCommand = new ANCommand(
                command: unused => this.RequestMoreItems(),
                canExecuteCommand: unused => this.CanRequestMoreItems,
                callingObj: this,
                name: "Load more attributes",
                callingObjPropertyNames: new[] { "CanRequestMoreItems" });

            (this._sourceCollection as INotifyCollectionChanged).CollectionChanged += SourceCollection_CollectionChanged;

            // The first batch loads here, after the subscription, so Attributes is filled as soon
            // as the loader is constructed.
            UpdateAttributes();
        }
        #endregion

        #region public events
        /// <summary>
        /// An event raised from the notify property changed interface.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised when the attributes are updated.
        /// This event is raised after the attributes have been replaced, ensuring
        /// that the set of attributes has already been updated.
        /// </summary>
        public event EventHandler AttributesUpdated;
        #endregion

        #region public properties
        public int NumOfSelectedAttributes
        {
            get
            {
                return _numOfSelectedAttributes;
            }
            internal set
            {
                if (_numOfSelectedAttributes != value)
                {
                    _numOfSelectedAttributes = value;
                    OnPropertyChanged("NumOfSelectedAttributes");
                }
            }
        }

        /// <summary>
        /// Gets a command that sets the desired size of the collection then causes an update to see if more items can be loaded.
        /// </summary>
        public ICommand LoadMoreAttributesCommand
        {
            get { return this._loadMoreAttributesCommand; }
        }

        /// <summary>
        /// Gets a boolean indicating whether more attributes can be requested from the source collection (ie- _sourceCollection.Count > past requests)
        /// </summary>
        public bool CanRequestMoreItems
        {
            get
            {
                // This compares against the live source count, so items added to the source make
                // the command available again.
                return _attributes.Count < _sourceCollection.Count();
            }
        }

        /// <summary>
        /// Count of the source collection
        /// </summary>
        public int SourceCount
        {
            get
            {
                return _sourceCollection.Count();
            }
        }

        /// <summary>
        /// Gets the attributes
        /// </summary>
        public AttributeCollection Attributes
        {
            get
            {
                return _attributes;
            }
            private set
            {
                // The whole collection is replaced rather than edited. AttributesUpdated fires
                // before PropertyChanged, so its handlers already see the new set.
                _attributes = value;

                OnAttributesUpdated();

                OnPropertyChanged("Attributes");
                OnPropertyChanged("CanRequestMoreItems");
            }
        }
        #endregion

        #region private functions
        private void RequestMoreItems()
        {
            // The desired size only ever grows, by one increment per request.
            this._desiredCollectionSize += this._requestIncrement;
            UpdateAttributes();
        }

        private void SourceCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Once the loaded count reaches the desired size, added source items no longer rebuild
            // the list and only the counts are re-announced. For example, with 500 loaded and a
            // desired size of 500, new source items stay hidden until more are requested.
            if (this._attributes.Count < this._desiredCollectionSize || e.Action != NotifyCollectionChangedAction.Add)
            {
                // Any properties that could update as a result of this refresh will not be updated until after the entire refresh.
                // This causes a problem with the LoadMoreAttributesCommand because it's CanExecute is observing a property and would not be updated.
                // To work around this, instead of waiting for the refresh to finish, the loader updates after a refresh if more data is needed (its not at the desired collection size yet).
                UpdateAttributes();
            }

            // These two properties directly expose the number of items in the _sourceCollection.
            OnPropertyChanged("SourceCount");
            OnPropertyChanged("CanRequestMoreItems");
        }

        private void UpdateAttributes()
        {
            // Take caps the list at the desired size, and a smaller source yields all of its
            // items. Each call wraps every item in a new ANAttributeListItem, so state held on
            // earlier wrappers is not carried over.
            this.Attributes = new AttributeCollection(
                this._sourceCollection
                .Take(this._desiredCollectionSize)
                .Select(a => new ANAttributeListItem(a)));
        }
        #endregion

        #region event invokers
        private void OnAttributesUpdated()
        {
            // The handler is copied to a local so a subscriber detaching between the null check
            // and the call cannot cause a null invocation.
            EventHandler attributesUpdated = AttributesUpdated;
            if (attributesUpdated != null)
            {
                attributesUpdated(this, EventArgs.Empty);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local for the same reason as in OnAttributesUpdated.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
