/*
 * Wraps a streamed WCF client for AF server calls, with a factory that builds it from protocol,
 * address, timeout, size and credential settings. The base class creates and caches the channel
 * through CreateServerProxy, and ServerProxy reads that cached channel back. QueryDatabase and
 * QueryDatabaseAsync connect first and turn streamed server faults into AF faults. On other
 * communication errors they abort, reconnect and resend once if the input stream can be rewound.
 * Every call records its elapsed time in the RPC metrics.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Security.Principal;
using System.Threading.Tasks;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.Support
{
    internal class AFStreamedProxy : AFProxy, IDisposable
    {
        public AFStreamedProxy(AFProxyManager proxyManager)
            : base(proxyManager)
        {
        }

        /// <summary>
        /// Disposing hands the proxy back to its manager instead of closing the channel, so a using
        /// block releases it for reuse.
        /// </summary>
        void IDisposable.Dispose()
        {
            ProxyManager.ReturnProxy(this);
            System.GC.SuppressFinalize(this);
        }

        public static AFStreamedServerClient CreateProxy(AFConnectionProtocol protocol, string host, int port,
            string accountName, TimeSpan timeout, int maxSize, NetworkCredential credential)
        {
            // The enum cast maps the protocol by its underlying numeric value.
            var dcProtocol = (AF.Service.dcServerCommon.dcConnectionProtocol)protocol;

            EndpointAddress serverAddress = AF.Service.dcServerCommon.GetProxyAddress(true, dcProtocol, host, port, accountName);
            AFStreamedServerClient proxy = new AFStreamedServerClient(AF.Service.dcServerCommon.GetProxyBinding(true, dcProtocol, timeout, maxSize), serverAddress);
            // The channel factory allows full impersonation by default; an explicit credential
            // lowers the client setting to Identification and supplies that credential instead.
            proxy.ChannelFactory.Credentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Impersonation;
            if (credential != null)
            {
                proxy.ClientCredentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Identification;
                proxy.ClientCredentials.Windows.ClientCredential = credential;
            }
            AF.Service.dcServerCommon.InitEndpointBehaviors(proxy.Endpoint.Contract.Operations);
            return proxy;
        }

        public override bool IsStreamed
        {
            get { return true; }
        }

        /// <summary>
        /// Yields null when the cached channel is not a streamed client, because of the as cast.
        /// </summary>
        private AFStreamedServerClient ServerProxy
        {
            [DebuggerStepThrough]
            get { return GetServerCommunicationProxy() as AFStreamedServerClient; }
        }

        protected override ICommunicationObject CreateServerProxy(AFConnectionProtocol protocol, string host, int port, string accountName, TimeSpan timeout, int maxSize, NetworkCredential credential)
        {
            return CreateProxy(protocol, host, port, accountName, timeout, maxSize, credential);
        }

        protected override bool GetSystemVersions(out int[] compatibilityNumbers, out string[] versionStrings)
        {
            // The finally block logs the elapsed time even when the call throws.
            long startTicks = AFRpcMetrics.QueryPerformanceCounter();
            try
            {
                bool success = false;
                AFStreamedServerClient proxy = ServerProxy;
                if (proxy != null)
                {
                    int systemFlags;
                    bool exists = proxy.GetStreamedSystemVersions(out compatibilityNumbers, out versionStrings, out systemFlags, 210000090);
                    CheckGetSystemVersions(exists, systemFlags, compatibilityNumbers, versionStrings);
                    success = true;
                }
                else
                {
                    // With no streamed channel the outputs are nulled and false is returned, so
                    // callers must check the result before using the arrays.
                    compatibilityNumbers = null;
                    versionStrings = null;
                }
                return success;
            }
            finally
            {
                PISystem.RpcMetrics.LogRpc("GetStreamedSystemVersions", AFRpcMetrics.QueryPerformanceCounter() - startTicks);
            }
        }
                
        internal Stream QueryDatabase(Stream input)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(Properties.NonTranslatable.ETW_QUERYDATABASE);
            }
            long startTicks = AFRpcMetrics.QueryPerformanceCounter();
            Stream queryDatabaseStream = null;
            try
            {
                // The inner catch turns the service's streamed fault into an AF fault through
                // CheckServerError.
                try
                {
                    AutoConnect();
                    queryDatabaseStream = ServerProxy.QueryDatabase(input);
                }
                catch (FaultException<AF.Service.dcStreamedFault> f)
                {
                    PISystem.CheckServerError(f);
                }
            }
            catch (FaultException<PISystem.AFStreamedFault>)
            {
                throw;
            }
            catch (CommunicationException)
            {
                // The broken channel is aborted and rebuilt before a single retry, and exceptions
                // from that retry are not caught here.
                Abort();
                Reconnect();
                // A forward-only input may already be partly consumed and cannot be sent again, so
                // the original exception is rethrown.
                if (!input.CanSeek)
                {
                    throw;
                }
                // A seekable input is rewound so the retry sends the whole request; for example, a
                // stream left at position 512 goes back to 0.
                if (input.Position != 0)
                {
                    input.Seek(0, SeekOrigin.Begin);
                }
                queryDatabaseStream = ServerProxy.QueryDatabase(input);
            }
            catch (AFSqlCommunicationException sqlException)
            {
                throw sqlException.ConvertToCommunicationException();
            }
            finally
            {
                // The logged time covers the retry as well as the first attempt.
                PISystem.RpcMetrics.LogRpc("QueryDatabase", AFRpcMetrics.QueryPerformanceCounter() - startTicks);
            }

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(Properties.NonTranslatable.ETW_QUERYDATABASE_RETURN);
            }
            return queryDatabaseStream;
        }

        internal Task<Stream> QueryDatabaseAsync(Stream input)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(Properties.NonTranslatable.ETW_QUERYDATABASEASYNC);
            }
            AutoConnect();
            // The continuation runs after the first async call completes, and its timer only
            // measures the handling, not the call itself.
            return Task<Stream>.Factory.FromAsync<Stream>(ServerProxy.BeginQueryDatabase, ServerProxy.EndQueryDatabase, input, null).ContinueWith((t) =>
            {
                long startTicks = AFRpcMetrics.QueryPerformanceCounter();
                Task<Stream> queryDatabaseStream = null;
                try
                {
                    try
                    {
                        if (t.IsFaulted)
                        {
                            // Rethrowing the inner exception sends a failed first call through the
                            // same fault and reconnect handlers as the synchronous path.
                            throw t.Exception.InnerException;
                        }

                        // A successful result is wrapped in an already completed task so both
                        // branches yield a Task<Stream> for Unwrap.
                        TaskCompletionSource<Stream> source = new TaskCompletionSource<Stream>();
                        source.SetResult(t.Result);
                        queryDatabaseStream = source.Task;
                    }
                    catch (FaultException<AF.Service.dcStreamedFault> f)
                    {
                        PISystem.CheckServerError(f);
                    }
                }
                catch (FaultException<PISystem.AFStreamedFault>)
                {
                    throw;
                }
                catch (CommunicationException)
                {
                    Abort();
                    Reconnect();
                    if (!input.CanSeek)
                    {
                        throw;
                    }
                    if (input.Position != 0)
                    {
                        input.Seek(0, SeekOrigin.Begin);
                    }
                    // The retry returns a new pending task, which Unwrap awaits; an exception
                    // thrown in this continuation faults the returned task.
                    queryDatabaseStream = Task<Stream>.Factory.FromAsync<Stream>(ServerProxy.BeginQueryDatabase, ServerProxy.EndQueryDatabase, input, null);
                }
                catch (AFSqlCommunicationException sqlException)
                {
                    throw sqlException.ConvertToCommunicationException();
                }
                finally
                {
                    PISystem.RpcMetrics.LogRpc("QueryDatabaseAsync", AFRpcMetrics.QueryPerformanceCounter() - startTicks);
                }

                // This trace is written once the continuation ends, which on the retry path is
                // before the resent call has completed.
                if (AFETWTrace.IsServerEnabled)
                {
                    AFETWTrace.Write(Properties.NonTranslatable.ETW_QUERYDATABASEASYNC_RETURN);
                }
                return queryDatabaseStream;
            }).Unwrap();
        }
    }
}
