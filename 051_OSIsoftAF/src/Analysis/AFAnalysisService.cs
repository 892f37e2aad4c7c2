using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Service;
using OSIsoft.AN.WCF;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Implements the AFAnalysisService object.
    /// </summary>
    /// <remarks>
    /// This object is read only. There are no CRUD methods.
    /// </remarks>
    [Serializable]
    [SuppressMessage("Microsoft.Interoperability", "CA1409:ComVisibleTypesShouldBeCreatable")]
    public sealed class AFAnalysisService :
        AFObject,
        IAFChangedEvent,
        IEquatable<AFAnalysisService>
    {
        /// <summary>
        /// Fixed ID shared by every instance, so Equals in practice compares hosts only.
        /// </summary>
        internal static readonly Guid AnalyisServiceId = new Guid("CABD1425-E08F-4F56-AC6C-74B8BF78E266");

        internal sealed override AFName StorageForName { get; set; }
        internal override AFIdentity StorageForIdentity { get { return AFIdentity.AnalysisService; } }
        internal override bool StorageForIsDeleted { get; set; }
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }
        private string _host;

        private const string AnalysisServiceBasePath = @"\\.\Configuration\OSIsoft\PIANO\AnalysisService";
        private const string AnalysisServiceConfigurationPath = @"\\.\Configuration\OSIsoft\PIANO\AnalysisService\ServiceConfiguration";

        internal AFAnalysisService(PISystem system)
            : base(AnalyisServiceId)
        {
            PISystem = system;
        }

        internal static AFAnalysisService CreateAnalysisService(PISystem system)
        {
            try
            {
                // Only create it, if the configuration item is also created
                if (GetServiceConfigurationElement(system) != null)
                {
                    var service = new AFAnalysisService(system);
                    service.UpdateHeaderImplementation(null, null);
                    return service;
                }
            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled) AFETWTrace.WriteError(ex);
            }

            return null;
        }

        #region IEquatable Implementation

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns>
        /// True if the current object is equal to the obj parameter; otherwise, false.
        /// </returns>
        public bool Equals(AFAnalysisService obj)
        {
            if ((object)obj == null)
                return false;

            if (ID != obj.ID)
                return false;

            // Host names are compared without regard to case, so two services with the same ID on
            // "HOST" and "host" are equal.
            if (!AFSupport.StringCompare(Host, obj.Host, true))
                return false;

            return true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the service host.
        /// </summary>
        public string Host
        {
            get
            {
                // A stored host of "." means the service runs on the same host as the PI system,
                // so the system's host name is returned; that can be null if no system is
                // attached.
                if (AFSupport.StringCompare(_host, @".", true))
                    return PISystem?.Host;
                else
                    return _host;
            }
        }

        /// <summary>
        /// Gets the runtime information fields.
        /// </summary>
        /// <returns>Returns an ICollection of strings of runtime information fields.</returns>
        public ICollection<string> RuntimeInformationFields
        {
            get
            {
                // The client is disposed once the fields are read, so the collection returned is
                // already fully received.
                using (Client client = GetNewClient())
                {
                    if (client == null)
                        throw new InvalidOperationException(Properties.Resources.ERR_ANALYSIS_SERVICE_NOT_AVAILABLE);

                    return client.GetFields();
                }
            }
        }
        #endregion
        #region Queue Recalculation

        /// <summary>
        /// Checks to see if it is possible to queue calculations.
        /// </summary>
        /// <param name="reason">Contains the reason that a calculation can not be queued.</param>
        /// <returns>Returns true if the current context can queue recalculations; otherwise false.</returns>
        /// <remarks>
        /// Queued recalculations are an asynchronous process handled by the AF Analysis Service.
        /// A context might not be able to queue recalculations if it cannot connect to the analysis service
        /// or it doesn't have permission to queue analysis recalculations.
        /// </remarks>
        public bool CanQueueCalculation(out string reason)
        {
            reason = null;
            using (Client client = GetNewClient())
            {
                reason = CheckConnection(client);
            }
            // Null and empty reasons both mean the caller can queue.
            return String.IsNullOrEmpty(reason);
        }

        /// <summary>
        /// Queues a calculation for a set of analysis objects.
        /// </summary>
        /// <param name="analyses">The collection of analyses to queue a calculation for.</param>
        /// <param name="timeRange">The time range to queue calculations for.</param>
        /// <param name="mode">The mode of recalculation.</param>
        /// <returns>An object that is the results of the queue request.</returns>
        /// <remarks>
        /// Queued recalculations are an asynchronous process handled by the AF Analysis Service.
        /// A context might not be able to queue recalculations if it cannot connect to the analysis service
        /// or it doesn't have permission to queue analysis recalculations.
        /// </remarks>
        /// <exception cref="ArgumentNullException">The analyses argument is null.</exception>
        /// <exception cref="ArgumentException">
        /// The startTime parameter is greater than the endTime value for the time range.
        /// </exception>
        /// <exception cref="InvalidCastException">Failed to cast the response to expected type.</exception>
        /// <exception cref="FormatException">The response does not contain a valid GUID value.</exception>
        /// <exception cref="FaultException">The requested operation was cancelled by the remote service.</exception>
        /// <exception cref="ProtocolException">The response was not valid.</exception>
        /// <exception cref="SecurityNegotiationException">Security negotiation with the remote service failed.</exception>
        /// <exception cref="EndpointNotFoundException">The remote server cannot be contacted at this time.</exception>
        /// <exception cref="InvalidOperationException">
        /// The analysis service cannot be contacted, does not support this operation, or the authenticating
        /// identity does not have permission to recalculate analyses GUIDs.
        /// </exception>
        /// <seealso cref="AFAnalysisService.CanQueueCalculation(out string)"/>
        public object QueueCalculation(IEnumerable<AFAnalysis> analyses, AFTimeRange timeRange, CalculationMode mode)
        {
            if (analyses == null)
            {
                throw new ArgumentNullException("analyses");
            }

            // Equal start and end times pass this check; only a start strictly later than the end
            // is rejected.
            if (timeRange.StartTime > timeRange.EndTime)
            {
                throw new ArgumentException(
                    AFSupport.FormatString(Properties.Resources.ERR_TIMERANGE_START_GREATERTHAN_END, timeRange.StartTime, timeRange.EndTime),
                    @"timeRange");
            }

            // An input that is empty or holds only nulls returns an all-zero GUID string without
            // contacting the service, the same value returned when the service sends no job ID.
            if (!analyses.Any(a => a != null))
            {
                return Guid.Empty.ToString();
            }

            using (Client client = GetNewClient())
            {
                // The reachability and permission check happens before the queue call, so a
                // refused request surfaces as InvalidOperationException carrying that reason.
                string reason = CheckConnection(client);
                if (!String.IsNullOrEmpty(reason))
                {
                    throw new InvalidOperationException(reason);
                }

                // Null entries are dropped and duplicate IDs removed, so the service gets each
                // analysis once. Both DeleteExistingData modes map to DeleteArchiveData, and only
                // DeleteExistingDataCalculateDependents sets recalculateDependent.
                QueueAnalysesForRecalculationResponse response = client.QueueAnalysesForRecalculation(
                    analyses
                        .Where(a => a != null)
                        .Select(a => a.ID)
                        .Distinct(),
                    timeRange,
                    mode == CalculationMode.FillDataGaps ? ANRecalculationMode.NoArchiveData : ANRecalculationMode.DeleteArchiveData,
                    recalculateDependent: (mode == CalculationMode.DeleteExistingDataCalculateDependents)
                    );

                // A missing job ID becomes the all-zero GUID string, so callers always get a
                // non-null string and cannot tell this case apart from the empty input case.
                string reqId = response.JobId?.ToString();
                if (reqId == null)
                {
                    reqId = Guid.Empty.ToString();
                }

                return reqId;
            }
        }

        /// <summary>
        /// Represents a single runtime information value.
        /// </summary>
        /// <remarks>
        /// This class is used by <see cref="AFAnalysisService.QueryRuntimeInformation"/> for values
        /// returned from the analysis service. Values returned can be implicitly cast to string using
        /// the <see cref="string"/> operator. They can be explicitly cast to other types using the
        /// following operators: <see cref="Guid"/>, <see cref="AFTime"/>, <see cref="double"/>,
        /// <see cref="int"/>, and <see cref="long"/>. Value types can also be cast using the <see cref="ToObject&lt;T&gt;"/> method.
        /// </remarks>
        /// <seealso cref="AFAnalysisService.QueryRuntimeInformation(string,string)"/>
        public class RuntimeFieldValue : IEquatable<RuntimeFieldValue>
        {
            readonly string _value;

            /// <summary>
            /// Cast to a <see cref="string"/> type.
            /// </summary>
            /// <param name="value">The value to cast from.</param>
            /// <returns>A <see cref="string"/>.</returns>
            public static implicit operator string(RuntimeFieldValue value)
            {
                // A null instance casts to a null string, while the explicit value type casts
                // throw ArgumentException for null.
                if (value == null)
                    return null;

                return value._value;
            }

            /// <summary>
            /// Cast to a <see cref="Guid"/> type.
            /// </summary>
            /// <param name="value">The value to cast from.</param>
            /// <returns>A <see cref="Guid"/>.</returns>
            /// <exception cref="ArgumentException">The underlying value cannot in cast into the specified type.</exception>
            public static explicit operator Guid(RuntimeFieldValue value)
            {
                Guid ret;
                if (!Guid.TryParse(value?._value, out ret))
                {
                    throw new ArgumentException(
                        AFSupport.FormatString(Properties.Resources.ERR_ANALYSIS_SERVICE_CANNOT_CAST_VALUE, value?._value, nameof(Guid)),
                        @"value");
                }

                return ret;
            }

            /// <summary>
            /// Cast to a <see cref="double"/> type.
            /// </summary>
            /// <param name="value">The value to cast from.</param>
            /// <returns>A <see cref="double"/>.</returns>
            /// <exception cref="ArgumentException">The underlying value cannot in cast into the specified type.</exception>
            public static explicit operator double(RuntimeFieldValue value)
            {
                double ret;
                // Parsing uses the invariant culture, so the decimal point sent by the service is
                // read the same way whatever the caller's locale.
                if (!double.TryParse(value?._value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out ret))
                {
                    throw new ArgumentException(
                        AFSupport.FormatString(Properties.Resources.ERR_ANALYSIS_SERVICE_CANNOT_CAST_VALUE, value?._value, typeof(double).Name),
                        @"value");
                }

                return ret;
            }

            /// <summary>
            /// Cast to a <see cref="AFTime"/> type.
            /// </summary>
            /// <param name="value">The value to cast from.</param>
            /// <returns>A <see cref="AFTime"/>.</returns>
            /// <exception cref="ArgumentException">The underlying value cannot in cast into the specified type.</exception>
            public static explicit operator AFTime(RuntimeFieldValue value)
            {
                AFTime ret;
                if (!AFTime.TryParse(value?._value, out ret))
                {
                    throw new ArgumentException(
                        AFSupport.FormatString(Properties.Resources.ERR_ANALYSIS_SERVICE_CANNOT_CAST_VALUE, value?._value, nameof(AFTime)),
                        @"value");
                }

                return ret;
            }

            /// <summary>
            /// Cast to a <see cref="int"/> type.
            /// </summary>
            /// <param name="value">The value to cast from.</param>
            /// <returns>A <see cref="int"/>.</returns>
            /// <exception cref="ArgumentException">The underlying value cannot in cast into the specified type.</exception>
            public static explicit operator int(RuntimeFieldValue value)
            {
                int ret;
                // Whole-number text is parsed directly. Otherwise the value goes through the
                // double cast and Convert.ToInt32, which rounds half to even, so "2.5" gives 2 and
                // "3.5" gives 4.
                if (int.TryParse(value?._value, out ret))
                {
                    return ret;
                }

                try
                {
                    // A value that does not parse as double throws ArgumentException from that
                    // cast, and an out-of-range one throws OverflowException; both end in the
                    // ArgumentException below.
                    return Convert.ToInt32((double)value);
                }
                catch (ArgumentException) { }
                catch (OverflowException) { }

                throw new ArgumentException(
                    AFSupport.FormatString(Properties.Resources.ERR_ANALYSIS_SERVICE_CANNOT_CAST_VALUE, value?._value, typeof(int).Name),
                    @"value");
            }

            /// <summary>
            /// Cast to a <see cref="long"/> type.
            /// </summary>
            /// <param name="value">The value to cast from.</param>
            /// <returns>A <see cref="long"/>.</returns>
            /// <exception cref="ArgumentException">The underlying value cannot in cast into the specified type.</exception>
            public static explicit operator long(RuntimeFieldValue value)
            {
                long ret;
                if (long.TryParse(value?._value, out ret))
                {
                    return ret;
                }

                try
                {
                    // Same path as the int cast: "7.5" gives 8 by rounding half to even, and a
                    // value beyond the long range ends in ArgumentException.
                    return Convert.ToInt64((double)value);
                }
                catch (ArgumentException) { }
                catch (OverflowException) { }
                throw new ArgumentException(
                    AFSupport.FormatString(Properties.Resources.ERR_ANALYSIS_SERVICE_CANNOT_CAST_VALUE, value?._value, typeof(long).Name),
                    @"value");
            }

            /// <summary>
            /// Converts the underlying value into the specified type or returns a specified default value.
            /// </summary>
            /// <typeparam name="T">The type to cast to.</typeparam>
            /// <param name="defaultValue">The default value to use in the event that the cast fails.</param>
            /// <returns>The converted value, or the default value if the conversion fails.</returns>
            public T ToObject<T>(T defaultValue)
            {
                try
                {
                    // Only ArgumentException becomes the default value; a type outside the six
                    // supported ones still throws InvalidOperationException.
                    return (T)ToObject(typeof(T));
                }
                catch (ArgumentException)
                {
                    return defaultValue;
                }
            }

            /// <summary>
            /// Converts the underlying value into the specified type.
            /// </summary>
            /// <typeparam name="T">The type to cast to.</typeparam>
            /// <returns>The converted value.</returns>
            public T ToObject<T>()
            {
                return (T)ToObject(typeof(T));
            }

            private object ToObject(Type t)
            {
                if (t != null)
                {
                    // Supported types are string, int, long, double, Guid and AFTime, matched
                    // exactly; nullable or other numeric types fall through to the exception.
                    if (t == typeof(string))
                        return (string)this;
                    if (t == typeof(int))
                        return (int)this;
                    if (t == typeof(long))
                        return (long)this;
                    if (t == typeof(double))
                        return (double)this;
                    if (t == typeof(Guid))
                        return (Guid)this;
                    if (t == typeof(AFTime))
                        return (AFTime)this;
                }

                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANALYSIS_SERVICE_UNSUPPORTED_TYPE, t.Name));
            }

            /// <summary>
            /// Initializes a new instance <see cref="O:OSIsoft.AF.Analysis.AFAnalysisService.RuntimeFieldValue" /> class.
            /// </summary>
            /// <param name="value">The underlying value for the rumtime field</param>
            public RuntimeFieldValue(string value)
            {
                _value = value;
            }

            /// <summary>
            /// Converts the underlying value into a <see cref="System.String"/>.
            /// </summary>
            [DebuggerStepThrough]
            public override string ToString()
            {
                return _value;
            }

            /// <summary>
            /// Determines if the specified, <see cref="O:OSIsoft.AF.Analysis.AFAnalysisService.RuntimeFieldValue" />, is equal to the current, <see cref="O:OSIsoft.AF.Analysis.AFAnalysisService.RuntimeFieldValue" />.
            /// </summary>
            /// <param name="obj">The <see cref="O:OSIsoft.AF.Analysis.AFAnalysisService.RuntimeFieldValue" /> to compare with the current <see cref="O:OSIsoft.AF.Analysis.AFAnalysisService.RuntimeFieldValue" />.</param>
            /// <returns>
            /// <c>true</c> if the specified <see cref="O:OSIsoft.AF.Analysis.AFAnalysisService.RuntimeFieldValue" /> is equal to the current
            /// <see cref="O:OSIsoft.AF.Analysis.AFAnalysisService.RuntimeFieldValue" />; otherwise, <c>false</c>.
            /// </returns>
            [DebuggerStepThrough]
            public bool Equals(RuntimeFieldValue obj)
            {
                if (obj == null)
                    return false;

                // Values compare by ordinal string equality, and two null values are equal, which
                // matches GetHashCode returning 0 for null.
                if (_value != null && _value.Equals(obj._value))
                    return true;

                if (_value == null && obj._value == null)
                    return true;

                return false;
            }

            /// <summary>
            /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
            /// </summary>
            /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
            /// <returns>
            ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
            /// </returns>
            [DebuggerStepThrough]
            public override bool Equals(object obj)
            {
                return Equals(obj as RuntimeFieldValue);
            }

            /// <summary>
            /// Returns a hash code for this instance.
            /// </summary>
            /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
            [DebuggerStepThrough]
            public override int GetHashCode()
            {
                if (_value != null)
                {
                    return _value.GetHashCode();
                }

                return 0;
            }

        }

        private class Client : ClientBase<IANClientToManagerWCFContract>, IDisposable
        {
            bool _disposed;
            public Client(Binding binding, EndpointAddress remoteAddress)
                : base(binding, remoteAddress)
            { }

            public ANServiceStatusDataContract GetServiceStatus()
            {
                return Channel.GetServiceStatus();
            }

            /// <summary>
            /// Any failure of the permission call, including a communication error, is traced and
            /// reported as no permission, so the caller sees not authorized rather than not
            /// available.
            /// </summary>
            public bool HasRecalculationPermission()
            {
                try
                {
                    return Channel.CheckRecalculationPermission();
                }
                catch (Exception ex)
                {
                    if (AFETWTrace.IsErrorEnabled) AFETWTrace.WriteError(ex);
                    return false;
                }
            }

            public QueueAnalysesForRecalculationResponse QueueAnalysesForRecalculation(
                IEnumerable<Guid> analyses,
                AFTimeRange timeRange,
                ANRecalculationMode mode,
                bool recalculateDependent)
            {
                // The status call is made for every request, even when no dependents are
                // recalculated, which adds one round trip before queueing.
                var status = Channel.GetServiceStatus();
                if (recalculateDependent)
                {
                    // Only the dependents mode is checked against version 8, so Gap and Overwrite
                    // requests still go to services from version 4 up to 7.
                    if ((int)status.EffectiveServiceVersion < 8)
                        throw new InvalidOperationException(
                            AFSupport.FormatString(
                                Properties.Resources.ERR_ANALYSIS_SERVICE_VERSION_NOT_SUPPORTED_2018SP2_CALCULATION_MODE,
                                AFAnalysisService.CalculationMode.DeleteExistingDataCalculateDependents));
                }

                return Channel.QueueRecalculationForTimeRange(
                    analyses,
                    timeRange,
                    mode,
                    recalculateDependent
                    );
            }

            public string GetAnalysesRuntimeInformation(string query, string fields)
            {
                var status = Channel.GetServiceStatus();
                if ((int)status.EffectiveServiceVersion < 8)
                    throw new InvalidOperationException(
                        Properties.Resources.ERR_ANALYSIS_SERVICE_VERSION_NOT_SUPPORTED_2018SP2);

                return Channel.GetAnalysesRuntimeInformation(query, fields);
            }

            public ICollection<string> GetFields()
            {
                var status = Channel.GetServiceStatus();
                if ((int)status.EffectiveServiceVersion < 8)
                    throw new InvalidOperationException(
                        Properties.Resources.ERR_ANALYSIS_SERVICE_VERSION_NOT_SUPPORTED_2018SP2);

                return Channel.GetFields();
            }

            [SuppressMessage("Conrect.CSharp.DesignRules", "CS3040:ImplementDisposeForFields", Justification = "The channel doesn't need to be disposed. The pattern is here just in case we add any additional items to be disposed.")]
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Closing a faulted channel throws, so a faulted channel is aborted instead. The
            /// finally block also aborts whenever Close failed and left the channel open.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (_disposed)
                {
                    return;
                }
                if (disposing)
                {
                    try
                    {
                        if (State != CommunicationState.Faulted)
                        {
                            Close();
                        }
                    }
                    finally
                    {
                        if (State != CommunicationState.Closed)
                        {
                            Abort();
                        }
                    }
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Defines calculation modes for queued requests.
        /// </summary>
        public enum CalculationMode
        {
            /// <summary>
            /// Existing data outside the specified time range is preserved. Queue only computes data gaps.
            /// </summary>
            FillDataGaps = 0,
            /// <summary>
            /// Existing data for the specified time range is deleted. Queue computes any potential data gaps outside the specified time range.
            /// </summary>
            DeleteExistingData = 1,
            /// <summary>
            /// Existing data for the specified time range is deleted. Queue also computes analyses that explicitly reference the queued analysis as input to their expression. Queue computes any potential data gaps outside the specified time range.
            /// </summary>
            DeleteExistingDataCalculateDependents = 2
        }

        static class ClientVersion
        {
            /// <summary>
            /// Versions are packed as major times 1000000 plus minor times 10000 plus patch times
            /// 100; for example 2.10.6 gives 2000000 + 100000 + 600 = 2100600.
            /// </summary>
            internal const int ClientVersion29 = 2090000;
            internal const int ClientVersion295 = 2090500;
            internal const int ClientVersion210 = 2100000;
            internal const int ClientVersion2105 = 2100500;
            internal const int ClientVersion2106 = 2100600;
            internal const int CurrentClientVersion = 2100600;
        }

        static class AFAnalysisClientToHostHeaderHelper
        {
            internal const string ClientVersionHeaderName = @"ClientVersionHeader";
            internal const string ClientVersionKey = @"ClientVersion";
            internal const string ClientVersionHeaderNamespace = @"ClientVersionHeaderNamespace";
        }

        private class AFAnalysisClientEndpointBehavior : IEndpointBehavior
        {

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
                if (clientRuntime == null)
                {
                    throw new ArgumentNullException(@"clientRuntime");
                }

                // Endpoint behaviors can be applied more than once; the check keeps exactly one
                // inspector so the client version header is not added twice to a request.
                foreach (object inspector in clientRuntime.MessageInspectors)
                {
                    if (inspector is AFAnalysisClientMessageInspector)
                    {
                        return;
                    }
                }

                // We add a message inspector.
                clientRuntime.MessageInspectors.Add(new AFAnalysisClientMessageInspector());
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }
        }

        private class AFAnalysisClientMessageInspector : IClientMessageInspector
        {
            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
            }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                if (request != null)
                {
                    // Every outgoing request carries CurrentClientVersion, 2100600, as a header.
                    // Its name and namespace must match what ReadHeader and the service look for.
                    request.Headers.Add(new AFAnalysisWCFRequestClientVersionHeader(ClientVersion.CurrentClientVersion));
                }

                return null;
            }
        }

        /// <summary>
        /// Represents the client version embedded in a WCF header used to make calls to
        /// the analysis service.
        /// </summary>
        private class AFAnalysisWCFRequestClientVersionHeader : MessageHeader
        {
            private int _clientVersion;

            internal AFAnalysisWCFRequestClientVersionHeader(int clientVersion)
            {
                this._clientVersion = clientVersion;
            }

            /// <summary>
            /// Gets the client version number embedded in a WCF message header.
            /// </summary>
            public int ClientVersion
            {
                get { return this._clientVersion; }
            }

            /// <summary>
            /// Gets the name of this <see cref="System.ServiceModel.Channels.MessageHeader"/>.
            /// </summary>
            /// <value>The name of this <see cref="System.ServiceModel.Channels.MessageHeader"/>.</value>
            public override string Name
            {
                get { return @"ClientVersionHeader"; }
            }

            /// <summary>
            /// Gets the namespace of this <see cref="System.ServiceModel.Channels.MessageHeader"/>.
            /// </summary>
            /// <value>The namespace of this <see cref="System.ServiceModel.Channels.MessageHeader"/>.</value>
            public override string Namespace
            {
                get { return @"ClientVersionHeaderNamespace"; }
            }

            internal static AFAnalysisWCFRequestClientVersionHeader ReadHeader(XmlReader reader)
            {
                // A version element that is present but not a whole number yields -1, while a
                // missing element yields null, so callers can tell unparsable apart from absent.
                if (reader.ReadToDescendant(@"ClientVersion", @"ClientVersionHeaderNamespace"))
                {
                    int versionNumber;
                    if (!Int32.TryParse(reader.ReadElementString(), out versionNumber))
                    {
                        versionNumber = -1;
                    }

                    return new AFAnalysisWCFRequestClientVersionHeader(versionNumber);
                }

                return null;
            }

            /// <summary>
            /// When overridden in a derived class, writes the header contents.
            /// </summary>
            /// <param name="writer">An <see cref="System.Xml.XmlDictionaryWriter"/> for writing the contents.</param>
            /// <param name="messageVersion">The <see cref="System.ServiceModel.Channels.MessageVersion"/> in use for this <see cref="System.ServiceModel.Channels.MessageHeader"/>.</param>
            protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
            {
                if (writer != null)
                {
                    // The invariant culture keeps the number free of group separators, for example
                    // 2100600 and never 2,100,600, so Int32.TryParse on the reading side accepts
                    // it.
                    writer.WriteElementString(
                        @"ClientVersion",
                        this.ClientVersion.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        #endregion

        /// <summary>
        /// Refreshes information about the AFAnalysisService.
        /// </summary>
        /// <remarks>
        /// This method refreshes information about the AFAnalysisService.
        /// </remarks>
        /// <exception cref="System.Security.SecurityException">
        /// Failed to load security information for the current user.
        /// </exception>
        /// <exception cref="System.Data.DataException">The refreshed data is invalid or corrupted.</exception>
        /// <exception cref="OSIsoft.AF.AFException">
        /// The AFAnalysisService has been deleted and unloaded.
        /// </exception>
        public void Refresh()
        {
            CheckDeleted();

            bool eventItemsInitialized = InitEventItems();
            try
            {
                bool ignored;
                // Only the header is refreshed from the server, which updates the host, before the
                // Refresh change event is queued.
                RemoteUpdateData(false, true, false, out ignored);

                AddServiceChangedEvent(AFChangeAction.Refresh);
                ClearDirty();
            }
            finally
            {
                // Queued events are raised in the finally block, so handlers run even when the
                // remote update throws.
                RaiseEventItems(eventItemsInitialized);
            }
        }

        #region Implementations

        /// <summary>
        /// Returns the name of the instance of the Analysis Service on this PISystem, i.e. the Host name of this AFAnalysisService object
        /// </summary>
        /// <returns>The name of the Analysis Service Host</returns>
        public override string ToString()
        {
            return Host;
        }

        /// <summary>
        /// The setting ANALYSIS_SERVICE_STANDIN ("host:port") points the client at a stand-in for the
        /// analysis service (stubs/AnalysisService), reached without Windows transport security.
        /// </summary>
        private static string StandInAddress => Environment.GetEnvironmentVariable("ANALYSIS_SERVICE_STANDIN");

        private static string GetAbacusServiceAddress(string hostName)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                StandInAddress == null ? @"net.tcp://{0}:5463/{1}/{2}" : @"net.tcp://{3}/{1}/{2}",
                hostName,
                @"Analysis",
                @"AnalysisService",
                StandInAddress);
        }

        private static Binding GetNewBinding()
        {
            // Transport security uses Windows credentials by default on NetTcpBinding. The five
            // minute timeouts allow for long service calls on large queues.
            NetTcpBinding binding =
                new NetTcpBinding(StandInAddress == null ? SecurityMode.Transport : SecurityMode.None)
                {
                    CloseTimeout = TimeSpan.FromMinutes(5),
                    OpenTimeout = TimeSpan.FromMinutes(5),
                    SendTimeout = TimeSpan.FromMinutes(5),
                    ReceiveTimeout = TimeSpan.FromMinutes(5)
                };

            return binding;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SetCacheAlwaysOn()
        {
            ClientBase<IANClientToManagerWCFContract>.CacheSetting = CacheSetting.AlwaysOn;
        }

        private Client GetNewClient()
        {
            // AlwaysOn caching is a static setting on ClientBase of this contract, so it applies
            // to every client of this contract in the AppDomain, not only the one built here.
            try
            {
                SetCacheAlwaysOn();
            }
            catch (TypeLoadException)
            {
                // Mono's System.ServiceModel has no CacheSetting; its clients are built uncached.
            }
            try
            {
                var binding = GetNewBinding();
                ((NetTcpBinding)binding).MaxReceivedMessageSize = Int32.MaxValue;

                // The empty SPN identity leaves the Windows transport security to choose its own
                // authentication, which falls back from Kerberos when no SPN is given.
                EndpointAddress address = new EndpointAddress(new Uri(GetAbacusServiceAddress(Host)),
                    EndpointIdentity.CreateSpnIdentity(string.Empty));

                Client client = new Client(
                    binding,
                    address);

                // Impersonation level lets the service act as the caller for the permission check
                // and the queued work.
                client.ChannelFactory.Credentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Impersonation;

                client.Endpoint.Behaviors.Add(new AFAnalysisClientEndpointBehavior());

                foreach (OperationDescription operation in client.Endpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior operationBehavior =
                        operation.Behaviors.Find<DataContractSerializerOperationBehavior>()
                        as DataContractSerializerOperationBehavior;
                    if (operationBehavior != null)
                    {
                        operationBehavior.MaxItemsInObjectGraph = Int32.MaxValue;
                    }
                }

                return client;
            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled) AFETWTrace.WriteError(ex);
            }

            return null;
        }


        #region Connections
        private static string CheckConnection(Client client)
        {
            if (client == null)
            {
                return Properties.Resources.ERR_ANALYSIS_SERVICE_NOT_AVAILABLE;
            }

            string reason;
            if (!TryCanConnect(client, out reason))
            {
                return reason;
            }

            if (!IsQueueRecalculationAuthorized(client))
            {
                return Properties.Resources.ERR_ANALYSIS_SERVICE_RECALC_NOT_AUTHORIZED;
            }

            return null;
        }

        private static bool IsQueueRecalculationAuthorized(Client client)
        {
            if (client == null)
            {
                return false;
            }

            return client.HasRecalculationPermission();
        }

        private static bool TryCanConnect(Client client, out string reason)
        {
            reason = null;
            try
            {
                ANServiceStatusDataContract status = client.GetServiceStatus();

                // Effective service version 4 is the lowest this client accepts for connecting at
                // all; recalculating dependents, runtime information and field lists need version
                // 8 in the client methods.
                if ((int)status.EffectiveServiceVersion >= 4)
                {
                    return true;
                }

                reason = Properties.Resources.ERR_ANALYSIS_SERVICE_VERSION_NOT_SUPPORTED;
                return false;
            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled) AFETWTrace.WriteError(ex);

                // Security negotiation failures, security exceptions, and a connection reset
                // raised while the Negotiate handshake runs are grouped as access denied. The last
                // case is recognised only by the inner socket error and a stack trace text match.
                bool isAccessDeniedException =
                    ex is SecurityNegotiationException ||
                    ex is SecurityException ||
                    (
                        ex is CommunicationException &&
                        ex.InnerException is SocketException &&
                        ((SocketException)ex.InnerException).SocketErrorCode == SocketError.ConnectionReset &&
                        ex.StackTrace.Contains(@"System.Net.Security.NegotiateStream.AuthenticateAsClient")
                    );
                // Both branches set the same reason, so an authentication failure is reported to
                // the caller as an unavailable service and looks no different from a host that
                // cannot be reached.
                if (isAccessDeniedException)
                {
                    // for security reasons we intentionally return AnalysisServiceNotAvailable
                    reason = Properties.Resources.ERR_ANALYSIS_SERVICE_NOT_AVAILABLE;
                }
                else
                {
                    reason = Properties.Resources.ERR_ANALYSIS_SERVICE_NOT_AVAILABLE;
                }

                return false;
            }
        } 
        #endregion

        #region IAFChangedEvent Implementation
        private event EventHandler<AFChangedEventArgs> _changed;

        /// <summary>
        /// Occurs when the analysis service is changed.
        /// </summary>
        public event EventHandler<AFChangedEventArgs> Changed
        {
            [DebuggerStepThrough]
            add
            {
                _changed += value;
                if (AFETWTrace.IsEventsEnabled) AFETWTrace.WriteAddEventHandler(OSIsoft.AF.Properties.NonTranslatable.ETW_CHANGED_EVENT, this, _changed, value);
            }
            [DebuggerStepThrough]
            remove
            {
                _changed -= value;
                if (AFETWTrace.IsEventsEnabled) AFETWTrace.WriteRemoveEventHandler(OSIsoft.AF.Properties.NonTranslatable.ETW_CHANGED_EVENT, this, _changed, value);
            }
        }

        private void AddServiceChangedEvent(AFChangeAction action)
        {
            // No events are queued when there is no PISystem or its events are disabled. The
            // system level change is queued even when this object has no handlers of its own.
            if (PISystem == null || !PISystem.EventsEnabled)
                return;

            if (_changed != null)
            {
                AFChangedEventArgs e = new AFChangedEventArgs(action);
                PISystem.EventQueue.AddEvent(this, e);
            }

            PISystem.AddSystemSubObjectChangedEvent(action, Identity, ID);
        }

        internal void RaiseChanged(AFETWTraceBuffer buffer, AFChangedEventArgs e)
        {
            // Copying the delegate first means a handler removed on another thread cannot make the
            // invocation see null.
            EventHandler<AFChangedEventArgs> _event = _changed;
            if (_event != null)
            {
                if (buffer != null)
                {
                    AFETWTrace.WriteEvents(buffer, OSIsoft.AF.Properties.NonTranslatable.ETW_CHANGED_EVENT, _event.GetInvocationList());
                }
                _event(this, e);
            }
        }
        #endregion

        internal override string MyName
        {
            get
            {
                return Host;
            }
        }

        protected override void ValidateNameInParentCollection(string newName)
        {
            throw new NotSupportedException();
        }

        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            // Renaming is allowed only during load, where it does nothing, because the name comes
            // from Host.
            if (!inLoad)
                throw new NotSupportedException();
            // Do nothing
        }

        internal override bool SetDirty(AFObject parentObject = null, bool raiseEvents = true, bool addModifiedObject = true)
        {
            // Always reports not dirty, so this read-only object never joins a pending change set.
            return false;
        }

        private void ClearDirty()
        {
        }

        internal override bool UpdateHeaderImplementation(Service.IdcObjectData data, Service.IdcObjectHeader header)
        {
            var hostHeader = header as Service.dcAnalysisService;

            // Use the old name resolution on 2016 and lower servers or for unconfigured services
            if (!PISystem.SupportsReturningAnalysisServiceConfiguration())
            {
                hostHeader = new Service.dcAnalysisService();
                hostHeader.Host = ReadAnalysisHost(PISystem);
                header = hostHeader;
            }

            bool ret = base.UpdateHeaderImplementation(data, header);
            // The host is replaced, and the change flag set, only when it differs ignoring case,
            // so a change in letter case alone is not counted as an update.
            if (hostHeader != null &&
                !AFSupport.StringCompare(_host, hostHeader.Host, true))
            {
                AFObject.SetBool(ref ret);
                _host = hostHeader.Host;
            }

            return ret;
        }

        internal override bool UpdateData(Service.IdcObjectData data, Service.IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            // When the server supplies the configuration, an update without a header is ignored
            // and reports no change.
            if (header == null && PISystem.SupportsReturningAnalysisServiceConfiguration())
            {
                return false;
            }

            return base.UpdateData(data, header, raiseEvents, inLoad);
        }

        private static AFElement GetServiceConfigurationElement(PISystem system)
        {
            return AFObject.FindObject(AnalysisServiceConfigurationPath, system) as AFElement;
        }

        private static string ReadAnalysisHost(PISystem system)
        {
            var serviceConfiguration = GetServiceConfigurationElement(system);
            // A dirty element holds local edits, so it is refreshed from the server only when
            // clean; refreshing a dirty one would discard those pending changes.
            if (serviceConfiguration?.IsDirty == false)
            {
                serviceConfiguration?.Refresh();
            }

            // Returns an empty host whenever the configuration element is missing or its
            // ServiceConfiguration attribute is null or empty; the caller then stores that empty
            // string as the host rather than failing here.
            string serviceConfigurationXml = serviceConfiguration?.Attributes["ServiceConfiguration"]?.GetValue()?.Value as string;
            if (string.IsNullOrEmpty(serviceConfigurationXml))
            {
                return string.Empty;
            }

            using (TextReader sr = new StringReader(serviceConfigurationXml))
            using (var xmlReader = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
            {
                var xdoc = XDocument.Load(xmlReader);
                // Single throws unless exactly one HostName element exists in that data contract
                // namespace, so a configuration with zero or several host names fails the header
                // update instead of picking one.
                return xdoc.Descendants(@"{http://schemas.datacontract.org/2004/07/OSIsoft.AN.WCF}HostName").Single().Value;
            }
        }
        #endregion

        /// <summary>
        /// Gets the runtime information for analyses that match the specified query.
        /// </summary>
        /// <param name="queryString">The filter query to use in selecting runtime information.</param>
        /// <param name="fields">The list of fields to extract runtime information for.</param>
        /// <returns>
        /// An <see cref="IEnumerable{T}">IEnumerable&lt;IList&lt;RuntimeFieldValue&gt;&gt;</see> that contains the runtime
        /// information specified by the fields parameter.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">The fields argument is null.</exception>
        /// <exception cref="System.InvalidCastException">InvalidCastException.</exception>
        /// <exception cref="System.InvalidOperationException">
        /// The Analysis Service is not available, does not support this request, or the authenticating
        /// identity does not have authorization to access runtime information through the analysis service.
        /// This exception can also occur if the Analysis Service returns an invalid response or no response.
        /// </exception>
        public IEnumerable<IList<RuntimeFieldValue>> QueryRuntimeInformation(string queryString, string fields)
        {
            // A null query is sent as an empty string, while null fields are rejected.
            if (queryString == null)
                queryString = String.Empty;

            if (fields == null)
                throw new ArgumentNullException("fields");

            using (Client client = GetNewClient())
            {
                if (client == null)
                    throw new InvalidOperationException(Properties.Resources.ERR_ANALYSIS_SERVICE_NOT_AVAILABLE);

                // Get the the runtime information.
                // This is returned as XML.
                string xml = client.GetAnalysesRuntimeInformation(queryString, fields);
                if (xml == null)
                    throw new InvalidOperationException(Properties.Resources.ERR_ANALYSIS_SERVICE_RUNTIME_NULL_RESPONSE);

                // The reply is encoded to UTF-8 bytes so the reader parses a byte stream, and DTD
                // processing is prohibited for this text from the service.
                using (var memoryStreamReader = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                using (var xmlReader = XmlReader.Create(memoryStreamReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
                    {
                    XDocument xdoc = XDocument.Load(xmlReader);
                    // The root and child names are matched on local name in upper case, so any
                    // namespace and any letter case of DATA and ANALYSIS are accepted.
                    if ("DATA".Equals(xdoc.Root?.Name?.LocalName?.ToUpperInvariant()))
                    {
                        List<IList<RuntimeFieldValue>> list = new List<IList<RuntimeFieldValue>>();
                        foreach (XElement analysisElement in xdoc.Root.Elements().Where(e => "ANALYSIS".Equals(e.Name?.LocalName?.ToUpperInvariant())))
                        {
                            // each Analysis element will have multiple data elements.
                            list.Add(analysisElement.Elements().Select(element => new RuntimeFieldValue(element.Value)).ToList());
                        }

                        return list;
                    }
                    else
                    {
                        // Error
                        // The format of the XML document makes it easy to lookup the error text.
                        throw new InvalidOperationException(
                            xdoc.Elements().Where(e => "ERROR".Equals(e.Name?.LocalName?.ToUpperInvariant())).FirstOrDefault()?.Value
                            ?? Properties.Resources.ERR_ANALYSIS_SERVICE_INVALID_RESPONSE);
                    }
                }
            }
        }

        /// <summary>
        /// Queries the runtime information for analyses that match the specified query.
        /// </summary>
        /// <param name="queryString">The filter query to use in selecting runtime information.</param>
        /// <param name="fields">The list of fields to extract runtime information for.</param>
        /// <param name="factory">A method that creates the object and assigns its fields.</param>
        /// <returns>
        /// An <see cref="IEnumerable{T}">IEnumerable&lt;TObject&gt;</see> that contains the objects specified by the
        /// factory parameter.
        /// </returns>
        /// <exception cref="InvalidCastException">InvalidCastException</exception>
        /// <exception cref="NullReferenceException">NullReferenceException</exception>
        /// <exception cref="OverflowException">OverflowException</exception>
        /// <exception cref="System.ArgumentNullException">The fields argument is null.</exception>
        /// <exception cref="System.InvalidOperationException">
        /// The Analysis Service is not available, does not support this request, or the authenticating
        /// identity does not have authorization to access runtime information through the analysis service.
        /// This exception can also occur if the Analysis Service returns an invalid response or no response.
        /// </exception>
        public IEnumerable<TObject> QueryRuntimeInformation<TObject>(
            string queryString,
            string fields,
            Func<IList<RuntimeFieldValue>, TObject> factory)
        {
            if (factory == null)
                throw new ArgumentNullException(@"factory");

            // The list is already built, so service errors are thrown here at once, but factory is
            // called lazily each time the result is enumerated.
            return QueryRuntimeInformation(queryString, fields).Select(r => factory(r));
        }
    }
}
