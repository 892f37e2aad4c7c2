/*
 * Holds the state of one PISystem server connection and turns failed server results into thrown
 * exceptions. Each CheckServerError overload and CheckServerConnectError takes an error result,
 * builds an exception, writes it to an ETW trace buffer when server tracing is on, and then throws
 * it, so callers continue only when there was no error. CheckAlreadyCheckedOut differs: it reports
 * one specific error number as a boolean and never throws. FormatConnectException picks the
 * message, the exception type and the retryable flag for errors raised while connecting.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.ServiceModel;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;

namespace OSIsoft.AF
{
    [Serializable]
    public sealed partial class PISystem : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFTimeSource, IAFChangedEvent, IComparable<PISystem>, IEquatable<PISystem>, IDisposable, IAFObjectContext
    {
        #region Private Fields

        private string _description;
        private string _currentUserIdentityString;
        private Guid _defaultDatabaseID;
        private string _domainController;
        private string _activeDirectoryAccountName;
        private string _userFolder;
        private bool _impersonateUser;
        private bool _returnPersons;
        private bool _useGlobalCatalog;
        private long _lastModifyID;
        private bool _isDirtyFlag;
        private DateTime _lastModifyDate;
        private AFContact _currentContact;
        private DateTime _lastRemoteRefreshTime;
        private long _lastRemoteRefreshID;
        private long _lastRemoteSandboxRefreshID;
        private object[] _lastRemoteUncommittedChanges;
        private string _fileAllowedExtensions;
        private int _fileMaxLength;
        private Guid[] _currentSecurityIdentities;
        private int _updateInProgress;
        private Dictionary<long, string> _sddlTable;

        internal const AFConnectionProtocol DefaultConnectionProtocol = AFConnectionProtocol.Tcp;
        internal const int DefaultConnectionPort = 5457;
        internal const int DefaultStreamedConnectionPort = 5459;
        private const string SCHEMAVERSION_XMLNAME = "SchemaVersion";
        private const string SOFTWAREVERSION_XMLNAME = "SoftwareVersion";
        private const string CURRENT_SCHEMA_VERSION = "2.0";
        private const string UNIQUEID_XMLNAME = "id";
        private const string PARENTKEY_XMLNAME = "ParentKey";
        private const string DATABASENAME_XMLNAME = "Database";
        private const string DATABASEDESC_XMLNAME = "Description";
        private const string CREATED_XMLNAME = "Created";
        private const string IDENTITY_XMLNAME = "Identity";
        private const string PISYSTEM_XMLNAME = "PISystem";
        private const string EXPORTMODE_XMLNAME = "ExportMode";
        private const string EXPORTEDOBJECT_XMLNAME = "ExportedObject";
        private const string EXPORTEDTYPE_XMLNAME = "ExportedType";
        private const string PIPERSIST_XMLNAME = "PIPersist";
        /// <summary>
        /// Byte codes for the load state. The in-progress value is 255, so it cannot be confused
        /// with 0 for not loaded or 1 for loaded.
        /// </summary>
        private const byte LoadInProgress = 255;
        private const byte NotLoaded = 0;
        private const byte Loaded = 1;
        /// <summary>
        /// A numeric XML character reference pattern: formatting it with 65 gives "&amp;#65;".
        /// </summary>
        private const string XML_CHAR_ENCODING_FORMAT = "&#{0};";
        private const string XML_DESCRIPTION_COL = "Description";

        private byte _loadStatus;
        private bool _isAnalysisServiceLoaded;
        private AFAnalysisService _analysisService;
        private AFDatabase _defaultDatabase;
        private AFDatabase _configurationDatabase;
        private AFConnectionInfo _connectionInfo;
        private PISystemsManager.PISystemSettings _settings;
        /// <summary>
        /// These readonly fields can only be assigned in a declaration or a constructor, so each
        /// instance keeps the same securable and deferred lookups for its whole life.
        /// </summary>
        private readonly AFSecurable _securable;
        private UOMDatabase _uomDatabase;
        private readonly AFDeferredObjectLookup<AFPlugIn> _deferredDataReferenceLookup;
        private readonly AFDeferredObjectLookup<UOM> _deferredUOMLookup;
        private AFWeakReferenceWrapper<AFDatabases> _databases;
        private AFWeakReference<AFNotificationContactTemplates> _notificationContactTemplates;
        private AFWeakReference<AFSecurityIdentities> _securityIdentities;
        private AFWeakReference<AFSecurityMappings> _securityMappings;
        private AFWeakReference<AFLibraries> _libraries;
        private AFExtendedProperties _extendedProperties;
        private AFPlugIns _analysisRulePlugIns;
        private AFPlugIns _dataReferencePlugIns;
        private AFPlugIns _timeRulePlugIns;
        private AFPlugIns _deliveryChannelPlugIns;
        private AFDeliveryFormats _deliveryFormats;
        private bool _defaultDeliveryFormatsLoaded;
        private IDictionary<string, AFSecurityRights> _securityRightsCache;
        #endregion

        /// <summary>
        /// Add a check by server error method
        /// </summary>
        internal void CheckServerError(OSIsoft.AF.Service.dcServerError err, bool firstAttempt = false)
        {
            // A null result counts as success and returns without throwing. Only results that
            // dcServerCommon.IsError flags are formatted, traced and thrown.
            if ((err != null) && (dcServerCommon.IsError(err)))
            {
                // format the exception
                Exception ex = FormatException(err, firstAttempt);

                // log the server error if tracing ...
                if (AFETWTrace.IsServerEnabled)
                {
                    // The prefix shows the raw number next to its dcErrorNumber name. A number
                    // with no matching enum member prints as plain digits.
                    string prefix = AFSupport.FormatString("ERROR({0}) {1}", err.ErrorNumber, (dcErrorNumber)err.ErrorNumber);

                    AFETWTraceBuffer etwb = new AFETWTraceBuffer();
                    etwb.Indent();
                    etwb.AppendError(ex);
                    AFETWTrace.AddObject(etwb, err, prefix);
                    etwb.Flush();
                }

                // Tracing happens before the throw, so the trace records the exception even if a
                // caller catches it later.
                throw ex;
            }

        }

        /// <summary>
        /// Always throws. A streamed fault is never handed back to the caller as a value.
        /// </summary>
        internal void CheckServerError(FaultException<dcStreamedFault> dcEx)
        {
            Exception ex;
            //If this is a streamed fault for a member need to let the caller know to re-throw the exception 
            // under a non-fault exception so HA Failover works correctly.
            if (dcEx.Detail != null && dcEx.Detail.Id == -1 && this.CollectiveMember != null)
            {
                this.CollectiveMember.GenerateSwitchMemberMessage(dcEx);
                // The member is marked unavailable before the CommunicationException is built, so
                // the flag is already set when the caller sees the exception.
                CollectiveMember.IsAvailable = false;
                ex = new System.ServiceModel.CommunicationException(Resources.DCERR_CANNOT_CONNECT, dcEx);
            }
            else
            {
                // format the exception
                ex = new FaultException<AFStreamedFault>(new AFStreamedFault(dcEx.Detail), dcEx.Reason, dcEx.Code, dcEx.Action)
                {
                    Source = Resources.MSG_AFServer
                };
            }

            // log the server error if tracing ...
            if (AFETWTrace.IsServerEnabled)
            {
                // Stream faults label the trace with the fault code and reason rather than a
                // server error number.
                string prefix = AFSupport.FormatString("STREAM FAULT ERROR({0}) {1}", dcEx.Code, dcEx.Reason);

                AFETWTraceBuffer etwb = new AFETWTraceBuffer();
                etwb.Indent();
                etwb.AppendError(ex);
                // Unlike the dcServerError overload, this passes the original fault object to the
                // trace, not the new exception.
                AFETWTrace.AddObject(etwb, dcEx, prefix);
                etwb.Flush();
            }

            throw ex;
        }

        internal static bool CheckAlreadyCheckedOut(OSIsoft.AF.Service.dcServerError err)
        {
            // Returns true only for error number 70000, and writes a trace line when tracing is
            // on. A null result or any other number returns false, so the caller goes on to its
            // usual error handling.
            if ((err != null) && (err.ErrorNumber == 70000))
            {
                // log the server error if tracing ...
                if (AFETWTrace.IsServerEnabled)
                {
                    AFETWTraceBuffer etwb = new AFETWTraceBuffer();
                    etwb.Indent();
                    etwb.AppendLine("ALREADY CHECKED OUT TO ME");
                    etwb.Flush();
                }
                return true;
            }

            return false;
        }

        internal static void CheckServerConnectError(PISystem system, int errNumber)
        {
            // Takes a bare error number rather than a result object, so there is no null case
            // here. Any value that IsError rejects throws.
            if (dcServerCommon.IsError(errNumber))
            {
                // format the exception
                Exception ex = FormatConnectException(system, errNumber);

                // log the server error if tracing ...
                if (AFETWTrace.IsServerEnabled)
                {
                    string prefix = AFSupport.FormatString("CONNECT ERROR({0}) {1}", errNumber, (dcErrorNumber)errNumber);

                    AFETWTraceBuffer etwb = new AFETWTraceBuffer();
                    etwb.Indent();
                    etwb.AppendLine(prefix);
                    etwb.AppendError(ex);
                    etwb.Flush();
                }

                throw ex;
            }
        }

        /// <summary>
        /// Example: SqlServerLoginFailed falls into the second group and becomes an
        /// InvalidOperationException with the cannot-connect message, marked retryable.
        /// UserDoesNotHaveReadRights becomes a SecurityException that is not retryable.
        /// </summary>
        private static Exception FormatConnectException(PISystem system, int errNumber)
        {
            string message;
            bool security = false;
            Exception ex = null;

            // Starts as false, so only the SQL service and connection cases below mark the
            // exception retryable. Every other case keeps false, and no path here leaves it null.
            bool? isRetryable = false;

            switch ((dcErrorNumber)errNumber)
            {
                case dcErrorNumber.SqlExpressServiceNotStarted:
                case dcErrorNumber.SqlServerServiceNotStarted:
                    message = Resources.DCERR_CANNOT_CONNECT;
                    isRetryable = true;
                    break;
                case dcErrorNumber.SqlServerLoginFailed:
                case dcErrorNumber.SqlExpressCannotConnect:
                case dcErrorNumber.SqlServerCannotConnect:
                case dcErrorNumber.SqlServerConnectionRefused:
                case dcErrorNumber.SqlServerTransportError:
                    message = Resources.DCERR_CANNOT_CONNECT;
                    isRetryable = true;
                    break;
                case dcErrorNumber.DatabaseNotFound:
                    // The database-not-found message is filled with the fixed text "SQL" and stays
                    // non-retryable.
                    message = AFSupport.FormatString(Resources.DCERR_DATABASE, "SQL");
                    break;
                case dcErrorNumber.UserDoesNotHaveReadRights:
                    security = true;
                    // Without a system, the message falls back to AFIdentity.System and the
                    // unknown placeholders in place of identity, name and ID.
                    if (system != null)
                    {
                        message = AFSupport.FormatString(Resources.DCERR_USER_DOES_NOT_HAVE_READ_RIGHTS, system.Identity, system.Name, system.ID);
                    }
                    else    // this should not happen, but just in case ...
                    {
                        message = AFSupport.FormatString(Resources.DCERR_USER_DOES_NOT_HAVE_READ_RIGHTS, AFIdentity.System, Resources.MSG_UNKNOWN, Resources.MSG_UNKNOWN);
                    }
                    break;
                default:
                    // Unlisted numbers get a generic message that includes the number, so the code
                    // still appears in the text.
                    message = AFSupport.FormatString(Resources.DCERR_CANNOT_CONNECT_PISYSTEM, errNumber);
                    break;
            }

            // Only the read-rights case sets this flag. Every other case yields an
            // InvalidOperationException.
            if (security)
            {
                ex = new SecurityException(message);
            }
            else
            {
                ex = new InvalidOperationException(message);
            }

            // The retryable flag is attached to the exception before it is returned, so callers of
            // CheckServerConnectError can read it from the thrown exception.
            AFSDKExtension.SetIsRetryable(ex, isRetryable, false);
            return ex;
        }
    }
}
