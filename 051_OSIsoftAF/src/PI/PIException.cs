using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.ServiceModel;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Configuration.Schema;
using OSIsoft.PI.Net;
using System.Text;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Defines an exception thrown by the PI server.
    /// </summary>
    [Serializable]
    public class PIException : Exception, ISerializable
    {
        #region PI Return Codes

        internal const int STATUS_PI_TABLE_NO_ID_12011 = -12011;
        internal const int STATUS_PI_TABLE_NO_CODE_12002 = -12002;
        internal const int STATUS_NAME_NOT_FOUND_IN_PINT_12001 = -12001;
        internal const int STATUS_INVALID_ARCHIVE_POINTID_11147 = -11147;
        internal const int STATUS_MAXIMUM_CONCURRENT_BULKQUERIES_LIMIT_EXCEEDED_11148 = -11148;
        internal const int STATUS_EVENT_COLLECTION_EXCEEDED_MAXIMUM_ALLOWED_11091 = -11091;
        internal const int STATUS_NO_TARGET_EVENT_FOR_REMOVAL_11073 = -11073;
        internal const int STATUS_NO_DATA_BEFORE_11033 = -11033;
        internal const int STATUS_NO_DATA_11032 = -11032;
        internal const int STATUS_NOT_ENOUGH_VALUES_FOR_CALC_11057 = -11057;
        internal const int STATUS_NO_GOOD_DATA_FOR_CALC_11059 = -11059;
        internal const int STATUS_INVALID_POINT_DATABASE_POINTID_10553 = -10553;
        internal const int STATUS_NO_READ_ACCESS_10400 = -10400;
        internal const int STATUS_NO_WRITE_ACCESS_10401 = -10401;
        internal const int STATUS_TAG_NOT_FOUND_5 = -5;
        internal const int STATUS_EVENT_ALREADY_EXISTS_109 = -109;
        internal const int STATUS_GENERIC_WARNING_30000 = -30000;
        /// <summary>
        /// These two constants share -30200, so a switch cannot list both.
        /// </summary>
        internal const int STATUS_LIST_NO_DATA_30200 = -30200;
        internal const int STATUS_NO_OBJECT_FOUND_30200 = -30200;
        internal const int STATUS_GENERIC_NOT_FOUND_15003 = -15003;
        internal const int STATUS_SESSION_MANAGER_TRANS_LIST_FULL_10735 = -10735;
        internal const int STATUS_NO_POINTS_FOUND_IN_SEARCH_10568 = -10568;
        internal const int STATUS_OK = 0;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref='PIException'/> class.
        /// </summary>
        /// <param name="piServer">The <see cref="PIServer"/> associated with the exception.</param>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="statusCode">The <see cref="PIException"/> status code.</param>
        public PIException(PIServer piServer, string message, Int32 statusCode, Exception innerException = null)
            : base(message, innerException)
        {
            this.Server = piServer;
            this.StatusCode = statusCode;
        }

        internal static PIException Create(PIServer piServer, string message, Int32 statusCode, IDictionary data, Exception innerException = null)
        {
            var exception = new PIException(piServer, message, statusCode, innerException);
            // A null data dictionary is allowed; keys are copied one by one, and a key already
            // present is overwritten.
            if (data != null)
            {
                foreach (var key in data.Keys)
                {
                    exception.Data[key] = data[key];
                }
            }
            return exception;
        }

        /// <summary>
        /// Gets the <see cref='PIServer'/> associated with this exception.
        /// </summary>
        public PIServer Server { get; private set; }

        /// <summary>
        /// Gets the status code of this exception.
        /// </summary>
        public Int32 StatusCode { get; private set; }

        /// <summary>
        /// Sets the <see cref="System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data. </param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [SecurityCritical]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // If the InnerException (which is the underlying error) is a PIException or PIConnectionException 
            // exception then we need to export this exception instead of its InnerException as
            // the inner exception does not have a properly implemented family of constructors which we need to
            // use to serialize and deserialize.
            if (this.InnerException is OSIsoft.PI.Net.PIException /* PIException or PIConnectionException*/)
            {
                // Recursively call the GetObjectData method for a newly initialized exception 
                // not containing the InnerException itself.
                var originalException = new PIException(this.Server, this.Message, this.StatusCode, null);
                originalException.GetObjectData(info, context);
                return;
            }

            // always pass base.GetObjectData even when null as it will throw 
            // ArgumentNullException which is expected.
            base.GetObjectData(info, context);
            if (info != null)
            {
                info.AddValue("StatusCode", this.StatusCode);

                // A null server is written as an empty string because the deserializing
                // constructor always reads this key.
                string server = (this.Server != null) ? this.Server.Persist() : String.Empty;
                info.AddValue("Server", server);
            }
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context of the serialization.</param>
        protected PIException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // required
            StatusCode = info.GetInt32("StatusCode");

            // optional
            string server = info.GetString("Server");
            // An empty string means no server was present when serialized, and the property stays
            // null.
            if (!string.IsNullOrEmpty(server))
            {
                // Restoring can give back a non-server object or null, and the cast then leaves
                // Server null instead of throwing.
                Server = AFGlobalRestorer.RestoreObject(server) as PIServer;
            }
        }

        internal static bool IsNoDataException(Exception ex)
        {
            var piEx = ex as OSIsoft.PI.Net.PIException;

            if (piEx != null)
            {
                // STATUS_NO_OBJECT_FOUND_30200 and STATUS_LIST_NO_DATA_30200 hold the same value,
                // so both mean no data here.
                if (piEx.StatusCode == STATUS_NO_DATA_11032 || piEx.StatusCode == STATUS_NO_DATA_BEFORE_11033 || piEx.StatusCode == STATUS_NO_OBJECT_FOUND_30200 || piEx.StatusCode == STATUS_NOT_ENOUGH_VALUES_FOR_CALC_11057)
                {
                    return true;
                }
            }

            return false;
        }
         
        internal static bool IsDuplicateIDException(Exception ex, out string duplicateName)
        {
            // A duplicate ID is found only when the configuration exception wraps it directly as
            // its inner exception.
            if (ex is OSIsoft.PI.Net.PIConfigurationException)
            {
                PIDuplicateIDException dupIdEx = ex.InnerException as PIDuplicateIDException;

                if (dupIdEx != null)
                {
                    duplicateName = dupIdEx.DuplicateName;
                    return true;
                }
            }

            // The out value is never null on failure, so callers can use it without checking.
            duplicateName = String.Empty;
            return false;
        }

        internal static bool IsDuplicatePathException(Exception ex, out string duplicateName)
        {
            PIDuplicatePathException dupPath = ex as PIDuplicatePathException;
            if (dupPath != null)
            {
                duplicateName = dupPath.DuplicateName;
                return true;
            }

            duplicateName = String.Empty;
            return false;
        }

        internal static void ConvertAndThrowExceptionFromGetAttributeCalls(PIServer piServer, Exception ex, string idOrName = null)
        {
            string errMessage = null;
            if ((ex is OSIsoft.PI.Net.PIObjectNotFoundException) || (ex is OSIsoft.PI.Net.PIInvalidObjectException))
            {
                errMessage = ex.Message;

                // The id or name is appended only for not-found or invalid-object errors; other
                // errors keep a null message so the conversion keeps their original text.
                if (!string.IsNullOrEmpty(idOrName))
                {
                    errMessage = AFSupport.FormatString("{0}: {1}", errMessage, idOrName);
                }
            }
            ConvertAndThrowException(piServer, ex, errMessage);
        }

        internal static void ConvertAndThrowException(PIServer piServer, Exception ex, string message = null)
        {
            // The typed conversion is tried first; if it fails, a caller message turns into an
            // InvalidOperationException, otherwise the original is rethrown unchanged.
            Exception exceptionToThrow = ConvertToPIException(piServer, ex, null, message);
            if (exceptionToThrow != null)
            {
                throw exceptionToThrow;
            }

            if (message != null)
            {
                InvalidOperationException ioe = new InvalidOperationException(message);
                SetIsRetryableWithMDAHelper(ex, ioe);
                throw ioe;
            }

            // Rethrowing with "throw ex" restarts the stack trace at this method.
            throw ex;
        }

        internal static void SetIsRetryableWithMDAHelper(Exception exFromMDA, Exception exToSet, bool forceOverride = false)
        {
            // The retryable flag is copied only when the source has a value, so an unknown state
            // never clears an existing flag.
            bool? isRetryable = exFromMDA.IsRetryable();
            if (isRetryable.HasValue)
            {
                exToSet.SetIsRetryable(isRetryable, forceOverride);
            }
        }

        internal static Exception ConvertToException(PIServer piServer, Exception ex, Exception innerException = null, string message = null)
        {
            Exception exToReturn = ConvertToPIException(piServer, ex, innerException, message);
            if (exToReturn != null)
            {
                return exToReturn;
            }

            // A non-server exception is returned as it is, but still gets its own retryable flag
            // normalized.
            SetIsRetryableWithMDAHelper(ex, ex);
            return ex;
        }

        internal static Exception ConvertToPIException(PIServer piServer, Exception ex, Exception innerException = null, string message = null, bool appendMessage = false)
        {
            Exception exToReturn = ConvertToPIExceptionInternal(piServer, ex, innerException, message, appendMessage);

            // Override is forced so the retryable flag read from the source exception replaces any
            // flag the converted exception already carries; a null from the converter is passed on
            // as well.
            SetIsRetryableWithMDAHelper(ex, exToReturn, true);

            return exToReturn;
        }

        private static Exception ConvertToPIExceptionInternal(PIServer piServer, Exception ex, Exception innerException = null, string message = null, bool appendMessage = false)
        {
            if (ex != null)
            {
                // Exceptions that are already public types pass through unchanged, so converting
                // twice gives the same object back.
                if (ex is PIException || ex is PIConnectionException)
                {
                    return ex;
                }

                // Several inner exceptions are each converted and kept in a new AggregateException
                // that becomes the inner exception of the result, while the type and status code
                // come from the first inner. One inner exception is simply unwrapped one level and
                // converted as if it had been thrown alone.
                var aggregateEx = ex as AggregateException;
                if ((aggregateEx != null) && (aggregateEx.InnerException != null))
                {
                    if ((aggregateEx.InnerExceptions != null) && (aggregateEx.InnerExceptions.Count > 1))
                    {
                        var newInnerExceptions = new List<Exception>(aggregateEx.InnerExceptions.Count);
                        foreach (var innerEx in aggregateEx.InnerExceptions)
                        {
                            newInnerExceptions.Add(ConvertToException(piServer, innerEx));
                        }

                        // An explicit caller message wins over the first inner exception's
                        // message.
                        if (message == null)
                        {
                            message = aggregateEx.InnerException.Message;
                        }

                        var newAggregate = new AggregateException(aggregateEx.Message, newInnerExceptions);

                        // Forward message. Treat as inner AggregateException with a single "inner" exception
                        return ConvertToPIException(piServer, aggregateEx.InnerException, newAggregate, message);
                    }
                    else
                    {
                        // Go one level down
                        ex = aggregateEx.InnerException;
                    }
                }

                // The message is fixed before the typed branches, and a branch that builds its own
                // resource text recomputes it with the same append-or-replace rule.
                var errMessage = AppendOrReplaceExceptionMessage(ex, message, appendMessage);
                // A caller-supplied inner exception takes priority; otherwise the source
                // exception's own inner exception is carried over and the source itself is
                // dropped.
                if (innerException == null)
                {
                    innerException = ex.InnerException;
                }

                var piConfigurationEx = ex as OSIsoft.PI.Net.PIConfigurationException;
                if (piConfigurationEx != null)
                {
                    // A duplicate server ID swaps the server text for a resource message naming
                    // this server and the duplicate.
                    PIDuplicateIDException dupIdEx = piConfigurationEx.InnerException as PIDuplicateIDException;
                    if (dupIdEx != null)
                    {
                        errMessage = AppendOrReplaceMessage(AFObject.CurrentCultureFormat(OSIsoft.AF.Properties.Resources.ERR_DUPLICATE_PISERVER_ID, piServer.Name, dupIdEx.DuplicateName, dupIdEx.Message), message, appendMessage);
                    }

                    return new PIConfigurationException(piServer, errMessage, piConfigurationEx.StatusCode, innerException: innerException);
                }

                var piVersionNotSupportedEx = ex as OSIsoft.PI.Net.PIVersionNotSupportedException;
                if (piVersionNotSupportedEx != null)
                {
                    return new PIVersionNotSupportedException(piServer, errMessage, piVersionNotSupportedEx.StatusCode, piVersionNotSupportedEx.MinimumSupportedVersion, innerException: innerException);
                }

                var piAuthEx = ex as OSIsoft.PI.Net.PIAuthenticationException;
                if (piAuthEx != null)
                {
                    // Counts AllowExplicit only, so when it is the single configured option, or
                    // nothing is configured (0 == 0), the login failure is reported as having no
                    // usable authentication method instead of listing each attempt.
                    int cntExplicitNotAllowed = 0;
                    if (PIServers.AuthenticationOptions.Contains(PIAuthenticationOption.AllowExplicit))
                    {
                        cntExplicitNotAllowed++;
                    }

                    if (PIServers.AuthenticationOptions.Count == cntExplicitNotAllowed)
                    {
                        return new PIAuthenticationException(piServer, Properties.Resources.ERR_NoPIServerAuthenticationMethods, piAuthEx.StatusCode, piAuthEx.Reason.ToDictionary(kvp => kvp.Key, kvp => kvp.Value), innerException: innerException);
                    }

                    return PIAuthenticationException.CreatePIAuthenticationException(piServer, piAuthEx.StatusCode, piAuthEx.Reason.ToDictionary(kvp => kvp.Key, kvp => kvp.Value), innerException: innerException);
                }

                var piTimeoutEx = ex as OSIsoft.PI.Net.PITimeoutException;
                if (piTimeoutEx != null)
                {
                    return new PITimeoutException(piServer, errMessage, piTimeoutEx.StatusCode, piTimeoutEx.OperationName, innerException: innerException);
                }

                var piConnEx = ex as OSIsoft.PI.Net.PIConnectionException;
                if (piConnEx != null)
                {
                    return new PIConnectionException(piServer, errMessage, piConnEx.StatusCode, innerException: innerException);
                }

                var piBufferEx = ex as OSIsoft.PI.Net.PIBufferException;
                if (piBufferEx != null)
                {
                    // An offline buffer is a kind of buffer error; it keeps the PIBufferException
                    // type but gets the subsystem-unavailable message.
                    var bufferOfflineEx = ex as OSIsoft.PI.Net.PIBufferOfflineException;
                    if (bufferOfflineEx != null)
                    {
                        errMessage = AppendOrReplaceMessage(AFObject.CurrentCultureFormat(OSIsoft.AF.Properties.Resources.ERR_PI_SUBSYSTEM_NOT_AVAILABLE, "Buffer", bufferOfflineEx.Message), message, appendMessage);
                    }

                    return new PIBufferException(piServer, errMessage, piBufferEx.StatusCode, innerException: innerException);
                }

                // An invalid object that is not a point, or a not-found object that is not a
                // point, falls through to the generic PIException branch below.
                var piInvalidObjectEx = ex as OSIsoft.PI.Net.PIInvalidObjectException;
                if (piInvalidObjectEx != null)
                {
                    var obj = CreatePIInvalidExceptionFromObjectType(piInvalidObjectEx.ObjectType, piServer, errMessage, piInvalidObjectEx.StatusCode, innerException: innerException);
                    if (obj != null)
                    {
                        return obj;
                    }
                }

                var piObjectNotFoundEx = ex as OSIsoft.PI.Net.PIObjectNotFoundException;
                if (piObjectNotFoundEx != null)
                {
                    errMessage = AppendOrReplaceMessage(AFObject.CurrentCultureFormat(OSIsoft.AF.Properties.Resources.ERR_PI_OBJECT_NOT_FOUND, piObjectNotFoundEx.ObjectType, piObjectNotFoundEx.Message), message, appendMessage);
                    var obj = CreatePIInvalidExceptionFromObjectType(piObjectNotFoundEx.ObjectType, piServer, errMessage, piObjectNotFoundEx.StatusCode, innerException: innerException);
                    if (obj != null)
                    {
                        return obj;
                    }
                }

                // Catch-all for every other server exception; this check must stay last because
                // the typed exceptions above are also of this base type.
                var piex = ex as OSIsoft.PI.Net.PIException;
                if (piex != null)
                {
                    return PIException.Create(piServer, errMessage, piex.StatusCode, piex.Data, innerException);
                }
            }
            // Null means the exception is not a server exception; callers then rethrow or wrap the
            // original themselves.
            return null;
        }

        private static string AppendOrReplaceExceptionMessage(Exception ex, string appendment, bool appendExceptionMessage)
        {
            return AppendOrReplaceMessage(ex.Message, appendment, appendExceptionMessage);
        }

        private static string AppendOrReplaceMessage(string originalMessage, string appendment, bool appendMessage)
        {
            if (appendment != null)
            {
                if (appendMessage)
                {
                    // With appendMessage the caller text goes in front: "Reading tag" + " " + "No
                    // data" gives "Reading tag No data".
                    return appendment + " " + originalMessage; // Append to beginning
                }

                // else overwrite message
                return appendment;
            }

            // A null appendment keeps the original message; an empty string still replaces it.
            return originalMessage;
        }

        private static Exception CreatePIInvalidExceptionFromObjectType(OSIsoft.PI.Net.PIObjectType piExceptionObjType, PIServer piServer, string errMessage, int statusCode, Exception innerException)
        {
            // Only PIPoint maps to a dedicated type; null tells the caller to use the generic
            // conversion.
            if (piExceptionObjType == OSIsoft.PI.Net.PIObjectType.PIPoint)
            {
                return new PIPointInvalidException(piServer, errMessage, statusCode, innerException);
            }

            return null;
        }
    }
    /// <summary>
    /// Defines an exception thrown when a <see cref="PIServer"/> operates on an
    /// invalid <see cref="PIPoint"/> (eg. <see cref="PIServer.CreatePIPoint(string)"/>.
    /// </summary>
    [Serializable]
    public sealed class PIPointInvalidException : PIException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref='PIException'/> class.
        /// </summary>
        /// <param name="piServer">The <see cref="PIServer"/> associated with the exception.</param>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="statusCode">The <see cref="PIException"/> status code.</param>
        public PIPointInvalidException(PIServer piServer, string message, Int32 statusCode, Exception innerException = null)
            : base(piServer, message, statusCode, innerException)
        {
        }

        private PIPointInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Defines an exception thrown when a <see cref="PIServer"/> enounters an
    /// configuration exception.
    /// </summary>
    [Serializable]
    public sealed class PIConfigurationException : PIException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref='PIException'/> class.
        /// </summary>
        /// <param name="piServer">The <see cref="PIServer"/> associated with the exception.</param>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="statusCode">The <see cref="PIException"/> status code.</param>
        public PIConfigurationException(PIServer piServer, string message, Int32 statusCode, Exception innerException = null)
            : base(piServer, message, statusCode, innerException)
        {
        }

        private PIConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Defines an exception thrown when a <see cref="PIServer"/> enounters an
    /// serialization exception.
    /// PISerializationException is not relevant.
    /// </summary>
    [Serializable]
    [Browsable(false)]
    [Obsolete("PISerializationException is not relevant.")]
    public sealed class PISerializationException : PIException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref='PIException'/> class.
        /// </summary>
        /// <param name="piServer">The <see cref="PIServer"/> associated with the exception.</param>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="statusCode">The <see cref="PIException"/> status code.</param>
        [Browsable(false)]
        [Obsolete("PISerializationException is not relevant.")]
        public PISerializationException(PIServer piServer, string message, Int32 statusCode, Exception innerException = null)
            : base(piServer, message, statusCode, innerException)
        {
        }

        private PISerializationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Defines an exception thrown when a <see cref="PIServer"/> enounters an
    /// a version exception.
    /// </summary>
    [Serializable]
    public sealed class PIVersionNotSupportedException : PIException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref='PIException'/> class.
        /// </summary>
        /// <param name="piServer">The <see cref="PIServer"/> associated with the exception.</param>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="statusCode">The <see cref="PIException"/> status code.</param>
        /// <param name="minSupportedVersion">The minimum supported version for the requested operation.</param>
        public PIVersionNotSupportedException(PIServer piServer, string message, Int32 statusCode, Version minSupportedVersion, Exception innerException = null)
            : base(piServer, message, statusCode, innerException)
        {
            MinimumSupportedVersion = minSupportedVersion;
        }

        /// <summary>
        /// Sets the <see cref="System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data. </param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [SecurityCritical]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // always pass base.GetObjectData even when null as it will throw 
            // ArgumentNullException which is expected.
            base.GetObjectData(info, context);
            if (info != null)
            {
                // Version is serializable, and a null value round-trips back as null.
                info.AddValue("MinimumSupportedVersion", MinimumSupportedVersion);
            }
        }

        private PIVersionNotSupportedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // required
#pragma warning disable SYSLIB0050 // Type or member is obsolete
            MinimumSupportedVersion = info.GetValue("MinimumSupportedVersion", typeof(Version)) as Version;
#pragma warning restore SYSLIB0050 // Type or member is obsolete
        }

        /// <summary>
        /// Gets the minimum supported version for the requested operation.
        /// </summary>
        public Version MinimumSupportedVersion { get; private set; }
    }

    /// <summary>
    /// Defines an exception associated with the PI buffer subsystem.  See <see cref="PIBufferSubsystem"/>.
    /// </summary>
    [Serializable]
    public sealed class PIBufferException : PIException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref='PIException'/> class.
        /// </summary>
        /// <param name="piServer">The <see cref="PIServer"/> associated with the exception.</param>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="statusCode">The <see cref="PIException"/> status code.</param>
        public PIBufferException(PIServer piServer, string message, Int32 statusCode, Exception innerException = null)
            : base(piServer, message, statusCode, innerException)
        {
        }

        private PIBufferException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Defines the connection exception.
    /// </summary>
    [Serializable]
    public class PIConnectionException : CommunicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref='PIConnectionException'/> class.
        /// </summary>
        /// <param name="piServer">PI server.</param>
        /// <param name="message">Error message.</param>
        /// <param name="statusCode">Status code.</param>
        public PIConnectionException(PIServer piServer, string message, Int32 statusCode, Exception innerException = null)
            : base(message, innerException)
        {
            Server = piServer;
            StatusCode = statusCode;
        }

        /// <summary>
        /// Sets the <see cref="System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data. </param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [SecurityCritical]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // If the InnerException (which is the underlying error) is a PIException or PIConnectionException 
            // exception then we need to export this exception instead of its InnerException as
            // the inner exception does not have a properly implemented family of constructors which we need to
            // use to serialize and deserialize.
            if (this.InnerException is OSIsoft.PI.Net.PIException /* PIException or PIConnectionException*/)
            {
                // Recursively call the GetObjectData method for a newly initialized exception 
                // not containing the InnerException itself.
                var originalException = new PIConnectionException(Server, this.Message, StatusCode, null);
                originalException.GetObjectData(info, context);
                return;
            }

            // always pass base.GetObjectData even when null as it will throw 
            // ArgumentNullException which is expected.
            base.GetObjectData(info, context);
            if (info != null)
            {
                info.AddValue("StatusCode", StatusCode);

                string server = (Server != null) ? Server.Persist() : String.Empty;
                info.AddValue("Server", server);
            }
        }

        /// <summary>
        /// Constructs <see cref='PIConnectionException'/> object.
        /// </summary>
        /// <param name="info">Serialization core persist properties.</param>
        /// <param name="context">Stream context.</param>
        protected PIConnectionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // required
            StatusCode = info.GetInt32("StatusCode");

            // optional
            string server = info.GetString("Server");
            if (!string.IsNullOrEmpty(server))
            {
                Server = AFGlobalRestorer.RestoreObject(server) as PIServer;
            }
        }

        /// <summary>
        /// Gets the PI server.
        /// </summary>
        public PIServer Server { get; private set; }

        /// <summary>
        /// Gets the StatusCode.
        /// </summary>
        public int StatusCode { get; private set; }

        /// <summary>
        /// Retrieves true if the exception was caused by a security issue.
        /// </summary>
        public bool IsSecurityException
        {
            get
            {
                // Any authentication exception counts as a security error, whatever its status
                // code.
                if (this is PIAuthenticationException)
                {
                    return true;
                }

                return IsSecurityErrorCode(StatusCode);
            }
        }

        private static bool IsSecurityErrorCode(int errCode)
        {
            switch (errCode)
            {
                case PIException.STATUS_NO_READ_ACCESS_10400:        // No read access to PI database
                case PIException.STATUS_NO_WRITE_ACCESS_10401:        // No write access to PI database
                // These unnamed codes are treated as security errors together with the named
                // access and name-lookup codes.
                case -10407:
                case -10412:
                case -10413:
                case -10433:
                case -10008:
                case PIException.STATUS_NAME_NOT_FOUND_IN_PINT_12001:
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Defines an exception for PI server authentication failures.
    /// Please see the <see cref="Reason"/> property for details.
    /// If this exception takes place after a <see cref="PIAuthenticationMode.PIUserAuthentication"/>
    /// connection attempt, the <see cref="PIConnectionException.StatusCode"/>
    /// may be the underlying cause.
    /// </summary>
    [Serializable]
    public sealed class PIAuthenticationException : PIConnectionException
    {
        /// <summary>
        /// Constructs <see cref='PIAuthenticationException'/> object.
        /// </summary>
        /// <param name="piServer">PI Server on which the credentials could not validated by.</param>
        /// <param name="message">Error message.</param>
        /// <param name="statusCode">Reported error code.</param>
        /// <param name="reason">Details about each authentication method attempted.</param>
        /// <param name="innerException">The original exception.</param>
        public PIAuthenticationException(PIServer piServer, string message, Int32 statusCode, IDictionary<PIAuthenticationOption, PIConnectionResult> reason, Exception innerException = null)
            : base(piServer, message, statusCode, innerException)
        {
            // Copies the caller's dictionary, so later changes by the caller do not affect Reason;
            // a null argument throws.
            Reason = new Dictionary<PIAuthenticationOption, PIConnectionResult>(reason);
        }

        internal PIAuthenticationException(PIServer piServer, string message, Int32 statusCode, IDictionary<PISecurityMode, ConnectionResult> reason, Exception innerException = null)
            : base(piServer, message, statusCode, innerException)
        {
            // A null reason gives an empty dictionary and not a null property.
            Reason = new Dictionary<PIAuthenticationOption, PIConnectionResult>();
            if (reason != null)
            {
                foreach (var kvp in reason)
                {
                    // Each server security mode converts implicitly to the public option type; a
                    // duplicate key would throw on Add.
                    PIAuthenticationOption key = (PIAuthenticationOption)kvp.Key;
                    PIConnectionResult value = ToPIConnectionResult(kvp.Value);
                    Reason.Add(key, value);
                }
            }
        }

        private PIAuthenticationException(PIServer piServer, string message, Int32 statusCode, Dictionary<PIAuthenticationOption, PIConnectionResult> reason, Exception innerException = null)
            : base(piServer, message, statusCode, innerException)
        {
            // Takes the already converted dictionary as it is, with no copy.
            Reason = reason;
        }

        internal static PIAuthenticationException CreatePIAuthenticationException(PIServer piServer, Int32 statusCode, IDictionary<PISecurityMode, ConnectionResult> reason, Exception innerException = null)
        {
            string message;
            Dictionary<PIAuthenticationOption, PIConnectionResult> reasonConverted;
            ConvertReason(reason, out reasonConverted, out message);
            return new PIAuthenticationException(piServer, message, statusCode, reasonConverted, innerException: innerException);
        }

        /// <summary>
        /// The data archive's connection results and the public ones carry the same names but
        /// different numbers, so they are matched by name.
        /// </summary>
        private static PIConnectionResult ToPIConnectionResult(ConnectionResult result)
        {
            switch (result)
            {
                case ConnectionResult.Success: return PIConnectionResult.Success;
                case ConnectionResult.NotAllowed: return PIConnectionResult.NotAllowed;
                case ConnectionResult.NotTried: return PIConnectionResult.NotTried;
                case ConnectionResult.NotSupported: return PIConnectionResult.NotSupported;
                default: return PIConnectionResult.Fail;
            }
        }

        private static void ConvertReason(IDictionary<PISecurityMode, ConnectionResult> reason, out Dictionary<PIAuthenticationOption, PIConnectionResult> reasonConverted, out string message)
        {
            reasonConverted = new Dictionary<PIAuthenticationOption, PIConnectionResult>();

            // With a null reason the message is only the plain login error text, with no list of
            // options.
            message = Properties.Resources.ERR_PIServerLogin;

            if (reason != null)
            {
                var sb = new StringBuilder();
                // Built as "<login error> <option> <result text> ..." with one pair per attempt;
                // an unknown result value adds only the option name.
                sb.Append(message).Append(" ");
                foreach (var kvp in reason)
                {
                    PIAuthenticationOption key = (PIAuthenticationOption)kvp.Key;
                    PIConnectionResult value = ToPIConnectionResult(kvp.Value);
                    reasonConverted.Add(key, value);

                    sb.Append(key.ToString()).Append(" ");

                    switch (value)
                    {
                        case PIConnectionResult.NotTried:
                            sb = sb.Append(Properties.Resources.ERR_PIServerLogin_NotTried).Append(" ");
                            break;
                        case PIConnectionResult.NotSupported:
                            sb = sb.Append(Properties.Resources.ERR_PIServerLogin_NotSupported).Append(" ");
                            break;
                        case PIConnectionResult.Fail:
                            sb = sb.Append(Properties.Resources.ERR_PIServerLogin_Fail).Append(" ");
                            break;
                        case PIConnectionResult.NotAllowed:
                            sb = sb.Append(Properties.Resources.ERR_PIServerLogin_NotAllowed).Append(" ");
                            break;
                        default:
                            break;
                    }
                }
                message = sb.ToString();
            }
        }

        /// <summary>
        /// Sets the <see cref="System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data. </param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [SecurityCritical]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // always pass base.GetObjectData even when null as it will throw 
            // ArgumentNullException which is expected.
            base.GetObjectData(info, context);

            if (info != null)
            {
                // The whole dictionary is serialized, so both option and result enum types must be
                // serializable.
                info.AddValue("Reason", Reason);
            }
        }

        private PIAuthenticationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // required
#pragma warning disable SYSLIB0050 // Type or member is obsolete
            Reason = info.GetValue("Reason", typeof(Dictionary<PIAuthenticationOption, PIConnectionResult>)) as Dictionary<PIAuthenticationOption, PIConnectionResult>;
#pragma warning restore SYSLIB0050 // Type or member is obsolete
        }

        /// <summary>
        /// Contains details surrounding which authentication methods have been attempted.
        /// </summary>
        public IDictionary<PIAuthenticationOption, PIConnectionResult> Reason { get; private set; }
    }

    /// <summary>
    /// Defines an exception when a PI server is unreachable or fails a connection attempt.
    /// </summary>
    [Serializable]
    public sealed class PITimeoutException : PIConnectionException
    {
        /// <summary>
        /// Constructs <see cref='PITimeoutException'/> object.
        /// </summary>
        /// <param name="piServer">PI server.</param>
        /// <param name="message">Error message.</param>
        /// <param name="statusCode">Status code.</param>
        /// <param name="operation">PI SDK operation in progress.</param>
        public PITimeoutException(PIServer piServer, string message, Int32 statusCode, string operation, Exception innerException = null)
            : base(piServer, message, statusCode, innerException)
        {
            Operation = operation;
        }

        /// <summary>
        /// Sets the <see cref="System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data. </param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [SecurityCritical]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // always pass base.GetObjectData even when null as it will throw 
            // ArgumentNullException which is expected.
            base.GetObjectData(info, context);
            if (info != null)
            {
                info.AddValue("Operation", Operation);
            }
        }

        private PITimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // required
            Operation = info.GetString("Operation");
        }

        /// <summary>
        /// PI SDK Operation in Progress.
        /// </summary>
        public string Operation { get; private set; }
    }
}
