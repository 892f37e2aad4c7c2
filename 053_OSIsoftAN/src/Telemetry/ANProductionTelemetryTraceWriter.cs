using OSIsoft.AN.WCF;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// This is the AN production telemetry data writer.
    /// </summary>
    class ANProductionTelemetryTraceWriter : ANTelemetryTraceWriterBase, IDisposable
    {
        private ANTelemetryWCFClient _telemetryServiceProxy;

        private static readonly TimeSpan DefaultWaitTime = TimeSpan.FromHours(8);
        private const int DefaultAllowedFailureCount = 5;

        public ANProductionTelemetryTraceWriter()
            : this(DefaultAllowedFailureCount, DefaultWaitTime)
        {
        }

        internal ANProductionTelemetryTraceWriter(
            int allowedFailureCount,
            TimeSpan waitTime)
            : base(allowedFailureCount, waitTime)
        {
            // The channel factory is built here, so a bad service address fails construction of
            // the writer rather than the first trace.
            _telemetryServiceProxy = new ANTelemetryWCFClient();
        }

        /// <summary>
        /// Releases all resources used by this Object.
        /// </summary>
        public void Dispose()
        {
            // Only the WCF client is released; the base class holds no resources.
            if (_telemetryServiceProxy != null)
            {
                _telemetryServiceProxy.Dispose();
            }
        }

        /// <summary>
        /// Handles the trace data.
        /// </summary>
        /// <param name="traceData">The trace data.</param>
        protected override void OnTraceData(ANTelemetryData traceData)
        {
            _telemetryServiceProxy.TraceData(traceData);
        }

        /// <summary>
        /// Object wrapper for calling AN telemetry WCF service.
        /// </summary>
        internal class ANTelemetryWCFClient : IANTelemetryWCFContract, IDisposable
        {
            private ChannelFactory<IANTelemetryWCFContract> _channelFactory;
            private IANTelemetryWCFContract _proxy;
            private bool _isDisposed;

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="ANTelemetryWCFClient"/> class.
            /// </summary>
            public ANTelemetryWCFClient()
            {
                InitializeClient();
            }
            #endregion

            #region Properties

            /// <summary>
            /// The IANTelemetryWCFContract proxy object if exists, if not create it
            /// </summary>
            private IANTelemetryWCFContract Proxy
            {
                get
                {
                    Validate();
                    if (_proxy == null)
                    {
                        // A channel is created only on first use after construction or after the
                        // previous one was aborted.
                        _proxy = _channelFactory.CreateChannel();
                    }
                    return _proxy;
                }
            }

            #endregion

            #region IANTelemetryWCFContract

            /// <summary>
            /// Traces the data.
            /// </summary>
            /// <param name="data">The data.</param>
            public void TraceData(ANTelemetryData data)
            {
                ProxyCallWithRetry(proxy =>
                    {
                        proxy.TraceData(data);
                    });
            }

            #endregion

            #region IDisposable

            /// <summary>
            /// Disposes the client.
            /// </summary>
            public void Dispose()
            {
                _isDisposed = true;
                // Abort rather than Close, so disposing never blocks waiting on the named pipe.
                _channelFactory.Abort();
                InvalidateProxy();
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Gets the channel factory.
            /// </summary>
            /// <returns></returns>
            private static ChannelFactory<IANTelemetryWCFContract> GetChannelFactory()
            {
                // client port 
                Uri clientAddress = ANTelemetryWCFConfigurator.GetTelemetryServiceAddress();
                // Named pipes limit the telemetry service to the local machine.
                Binding binding = new NetNamedPipeBinding();

                return new ChannelFactory<IANTelemetryWCFContract>(binding, new EndpointAddress(clientAddress));
            }

            /// <summary>
            /// Initializes the client.
            /// </summary>
            private void InitializeClient()
            {
                Validate();
                _channelFactory = GetChannelFactory();
            }

            /// <summary>
            /// Attempts to perform the proxy operation, and then invalidates the proxy should any exception be thrown.
            /// </summary>
            /// <param name="proxyMethod">proxyMethod should wrap a call to a WCF proxy.</param>
            private void ProxyCallWithRetry(Action<IANTelemetryWCFContract> proxyMethod)
            {
                // first time we failed, try again
                bool sendSucceeded = TryProxyCall(proxyMethod, true);
                if (sendSucceeded)
                {
                    return;
                }

                sendSucceeded = TryProxyCall(proxyMethod, true);
                if (sendSucceeded)
                {
                    return;
                }
                // try a new proxy
                ReloadProxy();
                TryProxyCall(proxyMethod, false);
            }

            /// <summary>
            /// Attempts to perform the proxy operation and returns the result of the operation.
            /// </summary>
            /// <param name="proxyMethod">proxyMethod should wrap a call to a WCF proxy.</param>
            /// <param name="catchCommonErrors">If true common errors are caught</param>
            /// <returns>Returns true if the operation was attempted.  Returns false if an error was caught.</returns>
            private bool TryProxyCall(Action<IANTelemetryWCFContract> proxyMethod, bool catchCommonErrors)
            {
                Validate();
                try
                {
                    // Reading Proxy creates the channel if the previous call invalidated it.
                    proxyMethod(Proxy);
                    return true;
                }
                catch (TimeoutException)
                {
                    InvalidateProxy();
                    if (catchCommonErrors)
                    {
                        return false;
                    }
                    throw;
                }
                catch (CommunicationException)
                {
                    InvalidateProxy();
                    if (catchCommonErrors)
                    {
                        return false;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    // Unexpected errors are traced and rethrown on every attempt, skipping the
                    // remaining retries.
                    ANTrace.TraceError(ex);
                    InvalidateProxy();
                    throw;
                }
            }

            /// <summary>
            /// Invalidates the proxy channel.
            /// </summary>
            private void InvalidateProxy()
            {
                // Aborting discards a possibly faulted channel without the exceptions Close can
                // raise.
                if (_proxy is ICommunicationObject)
                {
                    ((ICommunicationObject)_proxy).Abort();
                }

                _proxy = null;
            }

            /// <summary>
            /// Invalidates the proxy channel and creates a new proxy channel.
            /// </summary>
            private void ReloadProxy()
            {
                Validate();
                InvalidateProxy();
                // The old factory is replaced without being aborted.
                InitializeClient();
            }

            /// <summary>
            /// Throws if an object has been disposed.
            /// </summary>
            private void Validate()
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException("ANTelemetryWCFClient");
                }
            }
            #endregion
        }

    }
}
