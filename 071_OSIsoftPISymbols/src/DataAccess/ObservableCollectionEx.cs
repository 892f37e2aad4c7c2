using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
#if WPF_BUILD
using System.Windows;
#endif

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// Observable collection supporting batched and transactional updates.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>, IObservableCollectionEx
    {
        private IResultShaper _parent;
        private TransactionList<T> Transactions;
        private bool BatchTransaction;
        private Collection<T> CollectionWithTransactions;

        public ObservableCollectionEx()
                  : this(null)
        {
        }

        public ObservableCollectionEx(IResultShaper parent)
        {
            this._parent = parent;
            this.Transactions = new TransactionList<T>(this);
        }

        #region Eventing

        /// <summary>
        /// Event to signal when an event bucket is updated
        /// </summary>
        public event EventHandler OnUpdatesComplete;

        public void FireUpdatesCompleteEvent()
        {
            if (this.OnUpdatesComplete != null)
            {
                // Are we on a non-UI thread (e.g. from the cache wait timer)? 
                if (Parent != null && !Parent.IsValidThread())
                    Parent.EventList.AddEventItem(this, OnUpdatesComplete);
                else
                    OnUpdatesComplete(this, null);
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (BatchTransaction)
                return;
            base.OnCollectionChanged(e);
        }

        protected void OnCustomCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (BatchTransaction)
                return;
            base.OnPropertyChanged(e);
        }

        protected void OnCustomPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        #endregion

        internal IResultShaper Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        public void AddAsTransaction(T item)
        {
            if (this.Transactions.Add(new TransactionAdd<T>(this, item)))
            {
                this.InitCollectionsWithTransactions();
                this.CollectionWithTransactions.Add(item);
            }
        }

        private void InitCollectionsWithTransactions()
        {
            // Copy over the collection to a 'with transactions' collection.
            if (CollectionWithTransactions == null)
            {
                CollectionWithTransactions = new Collection<T>();
                foreach (T item in this)
                {
                    CollectionWithTransactions.Add(item);
                }
            }
        }

        public void RemoveAtAsTransaction(int index)
        {
            if (this.Transactions.Add(new TransactionRemoveAt<T>(this, index)))
            {
                this.InitCollectionsWithTransactions();
                CollectionWithTransactions.RemoveAt(index);
            }
        }

        public void ClearAsTransaction()
        {
            if (this.Transactions.Add(new TransactionClear<T>(this)))
            {
                this.InitCollectionsWithTransactions();
                CollectionWithTransactions.Clear();
            }
        }

        private void FinalizeTransactions()
        {
            if (BatchTransaction) throw new NotSupportedException("re-entry problem with ObservableCollectionEx transaction");

            try
            {
                BatchTransaction = (Transactions.Count > 1);
                Transactions.ExecuteAll();
                CollectionWithTransactions = null;
                if (BatchTransaction)
                {
                    BatchTransaction = false;
                    base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
            catch (Exception)
            {
                BatchTransaction = false;
                throw;
            }
        }

        /// <summary>
        /// Count
        /// </summary>
        public new int Count
        {
            get
            {
                if ((CollectionWithTransactions != null) && (this.Transactions.IsTransactionThread))
                    return CollectionWithTransactions.Count;
                else
                    return base.Count;
            }
        }

        /// <summary>
        /// Indexer
        /// </summary>
        public new T this[int index]
        {

            get
            {
                if ((CollectionWithTransactions != null) && (this.Transactions.IsTransactionThread))
                    return CollectionWithTransactions[index];
                else
                    return base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Add or Remove a list of items at once.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="action">The action to take for the bulk action, 'Reset' for clear before processing items</param>
        public void BulkAdd(IList items, NotifyCollectionChangedAction action)
        {
            if (items == null)
                return;

            try
            {
                BatchTransaction = (items.Count > 1) || action == NotifyCollectionChangedAction.Reset;

                if (action == NotifyCollectionChangedAction.Reset)
                    this.Clear();

                foreach (T item in items)
                {
                    base.Add(item);
                }

                if (BatchTransaction)
                {
                    BatchTransaction = false;
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
            catch (Exception)
            {
                BatchTransaction = false;
                throw;
            }
        }

        abstract class Transaction<U>
        {
            public abstract void Execute();

            protected ObservableCollectionEx<U> Collection { get; private set; }

            protected Transaction(ObservableCollectionEx<U> collection)
            {
                this.Collection = collection;
            }
        }

        class TransactionAdd<U> : Transaction<U>
        {
            public U Item { get; private set; }

            public TransactionAdd(ObservableCollectionEx<U> collection, U item)
                : base(collection)
            {
                this.Item = item;
            }

            public override void Execute()
            {
                this.Collection.Add(this.Item);
            }
        }

        class TransactionRemoveAt<U> : Transaction<U>
        {
            int Index;

            public TransactionRemoveAt(ObservableCollectionEx<U> collection, int index)
                : base(collection)
            {
                this.Index = index;
            }

            public override void Execute()
            {
                this.Collection.RemoveAt(Index);
            }
        }

        class TransactionClear<U> : Transaction<U>
        {
            public TransactionClear(ObservableCollectionEx<U> collection)
                : base(collection)
            {
            }

            public override void Execute()
            {
                this.Collection.Clear();
            }
        }

        class TransactionList<U> : System.Collections.Generic.List<Transaction<U>>
        {
            private ObservableCollectionEx<U> Collection;

            private Thread TransactionThread;

            public TransactionList(ObservableCollectionEx<U> collection)
            {
                this.Collection = collection;
            }

            public bool Add(Transaction<U> transaction)
            {
                var isOpening = (this.Count == 0);

                base.Add(transaction);

                if (isOpening)
                {
                    EventItemList.AddEventItem(Collection.Parent, Collection.FinalizeTransactions);
                    this.TransactionThread = Thread.CurrentThread;
                }

                return (this.Count != 0);
            }

            public void ExecuteAll()
            {
                foreach (Transaction<U> transaction in this)
                {
                    transaction.Execute();
                }
                this.Clear();
            }

            public bool IsTransactionThread
            {
                get { return Thread.CurrentThread == TransactionThread; }
            }
        }
    }
}
