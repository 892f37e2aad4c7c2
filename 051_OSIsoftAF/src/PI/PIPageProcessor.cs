using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    // This class is used to wrap the preprocessed CollectionValue returned by PI SDK data method
    // This class encapsulates the processing of a CollectionValue based on a Collection of PIPoint
    internal abstract class PIPageProcessor<TChunk, TValue> : IEnumerable<TValue>, IDisposable
    {
        #region Protected Properties
        protected BulkArchiveQuery<TChunk> ArchiveQuery { get; private set; }
        protected BlockingCollection<TValue> ResultQueue { get; private set; }
        protected CancellationTokenSource CancellationTokenSource { get; private set; }
        protected IList<PIPoint> PointList { get; private set; }
        protected PIPagingConfiguration PagingConfig { get; private set; }
        #endregion

        #region Constructor
        internal PIPageProcessor(BulkArchiveQuery<TChunk> archiveQuery,
            List<PIPoint> pointList, 
            PIPagingConfiguration config)
        {
            PointList           = pointList;
            CancellationTokenSource = new CancellationTokenSource();
            ArchiveQuery        = archiveQuery;
            PagingConfig        = config;
            // Unbounded handoff from the background producer to the consumer. The ConcurrentQueue
            // keeps point results in the order they were added.
            ResultQueue         = new BlockingCollection<TValue>(new ConcurrentQueue<TValue>());
        }

        #endregion

        #region Destructor
        // Invoked when this object is not Disposed explicitly
        ~PIPageProcessor()
        {
            // Do not make any calls to other objects here
            Dispose(false);
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Derived constructors call this last, after setting their own fields, because
        /// ProcessPages starts on another thread at once and reads them.
        /// </summary>
        internal void InitializeProcessPagesTask()
        {
            using (AFETWTraceRegion trace = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
            {
                if (trace.IsTraced)
                {
                    trace.Write("PIPageProcessor InitializeProcessPagesTask");
                }

                InitializeProcessPagesTaskInternal();
            }
        }

        private void InitializeProcessPagesTaskInternal()
        {
            // The stored task is the OnlyOnFaulted continuation, not the producer. It ends
            // canceled when the producer finishes without a fault, which is why Dispose ignores
            // TaskCanceledException. If the token is already canceled before the producer starts,
            // the producer is canceled rather than faulted, and no error is recorded.
            _backgroundTask = Task.Factory.StartNew(ProcessPagesInternal, null, CancellationTokenSource.Token)
                .ContinueWith(task =>
                {
                    var aggregateException = task.Exception;
                    // A single inner exception is stored unwrapped, so callers see the exception
                    // that ProcessPagesInternal set, not an AggregateException around it.
                    if (aggregateException != null && aggregateException.InnerExceptions.Count == 1)
                    {
                        AFETWTrace.WriteError(aggregateException.InnerExceptions[0]);
                        PagingConfig.Error = aggregateException.InnerExceptions[0];
                    }
                    else
                    {
                        AFETWTrace.WriteError(task.Exception);
                        PagingConfig.Error = task.Exception;
                    }
                }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private void ProcessPagesInternal(object objectParameters)
        {
            using (AFETWTraceRegion trace = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
            {
                if (trace.IsTraced)
                {
                    trace.Write("PIPageProcessor ProcessPagesInternal");
                }

                ProcessPagesInternal();
            }
        }

        // Code executed on a background thread.  
        // The PI SDK data call methods get a page of data based from the PI Server. 
        // It will then process each PI 2 point's values to converts them into a form that will be 
        // consumed by the Analysis code, when it's done it will add it to the ResultQueue
        // based on the state of the PIPageProcessor it may handle filter, interpolation,
        // return type cast etc.
        private void ProcessPagesInternal()
        {
            try
            {
                ProcessPages();
            }
            catch (Exception error)
            {
                // Errors are converted to PIException where possible and stored for the consumer.
                // CompleteAdding is never reached on this path, so cancelling the token is what
                // releases a consumer blocked in GetConsumingEnumerable; that consumer then gets
                // OperationCanceledException.
                Exception piException = PIException.ConvertToPIException(null, error);
                if (piException == null)
                {
                    PagingConfig.Error = error;
                }
                else
                {
                    PagingConfig.Error = piException;
                }

                CancellationTokenSource.Cancel();
                // Rethrowing faults the producer task so that the continuation runs.
                throw PagingConfig.Error;
            }
        }

        internal abstract void ProcessPages();
        #endregion

        #region IEnumerable<AFValues> Members

        /// <summary>
        /// The consuming enumerator removes items as it reads them, and disposing it disposes this
        /// processor. Results can therefore be read only once; after that, this method throws
        /// ObjectDisposedException.
        /// </summary>
        public IEnumerator<TValue> GetEnumerator()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(Resources.ERR_OBJECT_DISPOSED);
            }
            return new PageDisposer<TValue>(ResultQueue.GetConsumingEnumerable(CancellationTokenSource.Token).GetEnumerator(), this);
        }

        #endregion

        #region IEnumerable Members
       
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            using (AFETWTraceRegion trace = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
            {
                if (trace.IsTraced)
                {
                    trace.Write("PIPageProcessor Dispose. Disposing: {0}", disposing);
                }

                DisposeInternal(disposing);
            }
        }

        private void DisposeInternal(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!_disposed)
            {
                // Cancel and wait so the producer has stopped adding before ResultQueue and
                // ArchiveQuery are disposed below. The producer checks cancellation only between
                // chunk batches, so Wait can last until the current batch is finished. This also
                // runs from the finalizer.
                Task background = _backgroundTask;
                if (background != null && !background.IsCompleted)
                {
                    try
                    {
                        CancellationTokenSource.Cancel();
                        background.Wait();
                    }
                    catch (AggregateException ae)
                    {
                        // ignore TaskCanceledException(s)
                        if (!(ae.InnerException is TaskCanceledException))
                        {
                            // Any other exception from the continuation escapes Dispose.
                            throw;
                        }
                    }
                }

                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    if (ArchiveQuery != null)
                    {
                        ArchiveQuery.Dispose();
                    }
                    if (ResultQueue != null)
                    {
                        ResultQueue.Dispose();
                    }
                }

                // Call the appropriate methods to clean up  
                // unmanaged resources here. 
                // If disposing is false,  
                // only the following code is executed.
                CancellationTokenSource = null;
                ArchiveQuery = null;
                ResultQueue = null;

                // Note that this is not thread safe.
                // Another thread could start disposing the object
                // after the managed resources are disposed,
                // but before the disposed flag is set to true.
                // If thread safety is necessary, it must be
                // implemented by the client.
                _disposed = true;
            }
        }

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            Dispose(true);

            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue 
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Inner Class

        // This is a workaround to invoke Dispose on held resource
        // on reaching the disposal of the enumerator
        private class PageDisposer<TEnumerable> : IEnumerator<TEnumerable>
        {
            private IDisposable _disposable;
            private IEnumerator<TEnumerable> _enumerator;

            public PageDisposer(IEnumerator<TEnumerable> enumerator, IDisposable disposable)
            {
                _disposable = disposable;
                _enumerator = enumerator;
            }

            public TEnumerable Current
            {
                get { return _enumerator.Current; }
            }

            /// <summary>
            /// Disposes the processor, which stops the background task, before the inner
            /// enumerator.
            /// </summary>
            public void Dispose()
            {
                if (_disposable != null)
                {
                    _disposable.Dispose();
                }

                _enumerator.Dispose();
            }

            object IEnumerator.Current
            {
                get { return _enumerator.Current; }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                _enumerator.Reset();
            }
        }
        #endregion
        private bool _disposed;
        private Task _backgroundTask;
    }
}
