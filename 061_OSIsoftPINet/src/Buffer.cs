using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.BufferConfiguration;
using Resources = OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Class used to wrap the unmanaged PI buffer subsystem.
	/// </summary>
	public partial class Buffer : IDisposable
	{
            private BufferDataType _type;
            private BufferMode _mode;
            private ClientChannel _connection;
            private IntPtr _bufferID;
            private string _applicationID;
            private Lazy<Func<OperationHandle, PIException>> _errorHandler;
            private TimeSpan _operationTimeout;

            /// <summary>
            /// Registration always takes the connection's current role, principal and identity,
            /// read at call time, together with this buffer's application ID, data type and mode.
            /// </summary>
#if NATIVE_BUFFER
            unsafe void CreateRegistrationParameters(BufferRegistrationInfo* bufferInfo, ba* supportParameters)
            {
                CreateRegistrationParameters(_connection.CurrentRole, _connection.Principal, _connection.Identity, _applicationID,
                                             _type, _mode, bufferInfo, supportParameters);
            }
#endif

            /// <summary>
            /// Maps an operation's status to the exception to raise. A null result means that
            /// status is not treated as an error.
            /// </summary>
            PIException GetException(OperationHandle handle)
            {
                PIException ex;
                PIStatus status = handle.Status;
                switch (status.Code)
                {
                    // Zero and these codes all return null, so none of them raises an error.
                    // Removing a code from this list makes it throw.
                    case 0:
                    case -11417:
                    case -11435:
                    case -11441:
                    case -11444:
                    case -11464:
                    case -30700:
                    case -30701:
                        return null;
                    // These codes become PIBufferOfflineException, a distinct type that callers
                    // can catch apart from other buffer failures.
                    case -11404:
                    case -10733:
                    case -10727:
                    case -10009:
                        ex = new PIBufferOfflineException(status.ToString());
                        break;
                    // Only this code maps to the general PIBufferException.
                    case -11448:
                        ex = new PIBufferException(status.ToString());
                        break;
                    // Any other code is converted by the status itself. That exception is returned
                    // as built and skips the StatusCode assignment below.
                    default:
                        return status.ToException(handle);
                }

                // Only the two explicit branches reach this line. Copying the code keeps the
                // numeric status next to the message text.
                ex.StatusCode = status.Code;
                return ex;

            }

            /// <summary>
            /// This is the factory for the Lazy set up in the constructor, so the delegate is
            /// created only on the first read of _errorHandler.Value.
            /// </summary>
            Func<OperationHandle, PIException> GetErrorHandler()
            {
                return GetException;
            }

            internal Connection Connection { get { return _connection.Connection; } }

            /// <summary>
            /// This is the primary constructor. The other overloads default the application ID to
            /// an empty string and the data type to TimeHistory. All fields are assigned before
            /// Initialize is called, so they already hold the given values while it runs.
            /// </summary>
            public unsafe Buffer(ClientChannel connection, BufferMode mode, string applicationID, BufferDataType type)
            {
                _type = type;
                _mode = mode;
                // A null buffer ID means no native buffer is held. DestroyBuffer and ToString both
                // test for it.
                _bufferID = IntPtr.Zero;
                _applicationID = applicationID;
                // The delegate is not built here, only on first access to Value.
                _errorHandler = new Lazy<Func<OperationHandle, PIException>>(GetErrorHandler);
                Initialize(connection);
            }

            public Buffer(ClientChannel connection, BufferMode mode, BufferDataType type)
                : this(connection, mode, string.Empty, type)
            {
            }

            public Buffer(ClientChannel connection, BufferMode mode, string applicationID)
                : this(connection, mode, applicationID, BufferDataType.TimeHistory)
            {
            }

            public Buffer(ClientChannel connection, BufferMode mode)
                : this(connection, mode, string.Empty, BufferDataType.TimeHistory)
            {
            }

            public ClientChannel Channel { get { return _connection; } }

            public BufferDataType Type { get { return _type; } }
            public BufferMode Mode { get { return _mode; } }
            /// <summary>
            /// Nothing assigns this field until the setter is called, so it starts as
            /// TimeSpan.Zero.
            /// </summary>
            public TimeSpan OperationTimeout { get { return _operationTimeout; } set { _operationTimeout = value; } }
        /// <summary>
        /// Retrieves the configuration information for the current PI buffer subsystem.
        /// </summary>
        /// <param name="logicalServerName">Identifies the PI buffer subsystem</param>
        /// <param name="physicalServerName">Identifies the physical hardware on which the PI buffer subsystem is running</param>
        /// <param name="includeAllValues">
        /// Whether or not to include values for string settings, known server settings, expensive settings, and advanced settings.
        /// In most cases, the values of these settings are irrelevant and can be omitted for better performance.
        /// </param>
        /// <returns>Configuration information retrieved from the identified buffer servers</returns>
		public static BufferConfiguration.BufferConfiguration GetConfiguration(string logicalServerName, string physicalServerName, bool includeAllValues)
		{
                // Each overload rejects null for a name the caller supplies.
                // GetConfigurationInternal receives null only from the overloads that leave a name
                // out.
                if (logicalServerName == null)
                    throw new ArgumentNullException("logicalServerName");

                if (physicalServerName == null)
                    throw new ArgumentNullException("physicalServerName");
                return GetConfigurationInternal(logicalServerName, physicalServerName, includeAllValues);

		}

        /// <summary>
        /// Retrieves the configuration information for the current PI buffer subsystem. Values for
        /// string settings, known server settings, expensive settings, and advanced settings are omitted.
        /// </summary>
        /// <param name="logicalServerName">Identifies the PI buffer subsystem</param>
        /// <param name="physicalServerName">Identifies the physical hardware on which the PI buffer subsystem is running</param>
        /// <returns>Configuration information retrieved from the identified buffer servers</returns>
        public static BufferConfiguration.BufferConfiguration GetConfiguration(string logicalServerName, string physicalServerName)
        {
            if (logicalServerName == null)
                throw new ArgumentNullException("logicalServerName");

            if (physicalServerName == null)
                throw new ArgumentNullException("physicalServerName");

            return GetConfigurationInternal(logicalServerName, physicalServerName, false);

        }
        /// <summary>
        /// Retrieves all the configuration information for all PI buffer subsystem interfaces managed by the PI buffer subsystem
        /// </summary>
        /// <param name="logicalServerName">Identifies the PI buffer subsystem</param>
        /// <param name="includeAllValues">
        /// Whether or not to include values for string settings, known server settings, expensive settings, and advanced settings.
        /// In most cases, the values of these settings are irrelevant and can be omitted for better performance.
        /// </param>
        /// <returns>Configuration information retrieved from the identified buffer servers</returns>
		public static BufferConfiguration.BufferConfiguration GetConfiguration(string logicalServerName, bool includeAllValues)
		{
            if (logicalServerName == null)
                throw new ArgumentNullException("logicalServerName");

            // A null physical name covers every interface managed by the named logical subsystem.
            return GetConfigurationInternal(logicalServerName, null, includeAllValues);

		}
        /// <summary>
        /// Retrieves all the configuration information for all PI buffer subsystem interfaces managed by the PI buffer subsystem. Values for
        /// string settings, known server settings, expensive settings, and advanced settings are omitted.
        /// </summary>
        /// <param name="logicalServerName">Identifies the PI buffer subsystem</param>
        /// <returns>Configuration information retrieved from the identified buffer servers</returns>
		public static BufferConfiguration.BufferConfiguration GetConfiguration(string logicalServerName)
		{
            if (logicalServerName == null)
                throw new ArgumentNullException("logicalServerName");

            return GetConfigurationInternal(logicalServerName, null, false);
		}
        /// <summary>
        /// Retrieves all the configuration information for all PI buffer subsystem interfaces on the local PI buffer subsystem
        /// </summary>
        /// <param name="includeAllValues">
        /// Whether or not to include values for string settings, known server settings, expensive settings, and advanced settings.
        /// In most cases, the values of these settings are irrelevant and can be omitted for better performance.
        /// </param>
        /// <returns>Configuration information retrieved from the identified buffer servers</returns>
		public static BufferConfiguration.BufferConfiguration GetConfiguration(bool includeAllValues)
		{
            // With both names null, the local buffer subsystem is queried.
            return GetConfigurationInternal(null, null, includeAllValues);

		}
        /// <summary>
        /// Retrieves all the configuration information for all buffer subsystem interfaces on the local buffer subsystem.
        /// Values for string settings, known server settings, expensive settings, and advanced settings are omitted.
        /// </summary>
        /// <returns>Configuration information retrieved from the identified buffer servers</returns>
		public static BufferConfiguration.BufferConfiguration GetConfiguration()
		{
                return GetConfigurationInternal(null, null, false);
		}

        /// <summary>
        /// Silences specified health issues on the current PI buffer subsystem.
        /// </summary>
        /// <param name="ids">A collection of health issue IDs</param>
        public static void SilenceHealthIssues(IEnumerable<BufferHealthIssueID> ids)
        {
            // With both server names null, the local buffer subsystem is targeted.
            SilenceHealthIssuesInternal(ids, null, null);
        }
        /// <summary>
        /// Silences specified health issues on the identified PI buffer subsystem.
        /// </summary>
        /// <param name="ids">A collection of health issue IDs</param>
        /// <param name="logicalServerName">Identifies the PI buffer subsystem</param>
        public static void SilenceHealthIssues(IEnumerable<BufferHealthIssueID> ids, string logicalServerName)
        {
            if (logicalServerName == null)
                throw new ArgumentNullException("logicalServerName");

            SilenceHealthIssuesInternal(ids, logicalServerName, null);
        }
        /// <summary>
        /// Silences specified health issues on the identified PI buffer subsystem.
        /// </summary>
        /// <param name="ids">A collection of health issue IDs</param>
        /// <param name="logicalServerName">Identifies the PI buffer subsystem</param>
        /// <param name="physicalServerName">Identifies the physical hardware on which the PI buffer subsystem is running</param>
        public static void SilenceHealthIssues(IEnumerable<BufferHealthIssueID> ids, string logicalServerName, string physicalServerName)
        {
            if (logicalServerName == null)
                throw new ArgumentNullException("logicalServerName");

            if (physicalServerName == null)
                throw new ArgumentNullException("physicalServerName");

            SilenceHealthIssuesInternal(ids, logicalServerName, physicalServerName);
        }

        /// <summary>
        /// Clears specified points' buffer global errors on the specified PI buffer subsystem.
        /// Requires a PI buffer subsystem of version 4.3 or higher.
        /// </summary>
        /// <param name="pointIds">A collection of PI Point IDs</param>
        /// <param name="logicalServerName">Logical name of the PI buffer subsystem</param>
        /// <param name="physicalServerName">Physical hardware name on which the PI buffer subsystem is running</param>
        public static void ClearPointErrors(IEnumerable<long> pointIds, string logicalServerName, string physicalServerName)
        {
            // The version check runs before argument validation. On a pre-4.3 subsystem, null
            // arguments therefore raise PIVersionNotSupportedException rather than
            // ArgumentNullException. The same order holds in every ClearPointErrors overload.
            if (!Is43Plus())
            {
                throw new PIVersionNotSupportedException("ClearPointErrors is not supported on pre-4.3 PI buffer subsystems.", Minimum43Version);
            }

            if (pointIds == null)
                throw new ArgumentNullException("pointIds");

            if (logicalServerName == null)
                throw new ArgumentNullException("logicalServerName");

            if (physicalServerName == null)
                throw new ArgumentNullException("physicalServerName");
            // physiblongerid is always null in every ClearPointErrors overload.
            int? physiblongerid = null;
            ClearPointErrorsInternal(pointIds, logicalServerName, physicalServerName, physiblongerid);
        }
        /// <summary>
        /// Clears specified points' buffer global errors on the specified PI buffer subsystem.
        /// Requires a PI buffer subsystem of version 4.3 or higher.
        /// </summary>
        /// <param name="pointIds">A collection of PI Point IDs</param>
        /// <param name="logicalServerName">Logical name of the PI buffer subsystem</param>
        public static void ClearPointErrors(IEnumerable<long> pointIds, string logicalServerName)
        {
            if (!Is43Plus())
            {
                throw new PIVersionNotSupportedException("ClearPointErrors is not supported on pre-4.3 PI buffer subsystems.", Minimum43Version);
            }

            if (pointIds == null)
                throw new ArgumentNullException("pointIds");

            if (logicalServerName == null)
                throw new ArgumentNullException("logicalServerName");

            int? physiblongerid = null;
            ClearPointErrorsInternal(pointIds, logicalServerName, null, physiblongerid);
        }
        /// <summary>
        /// Clears specified points' buffer global errors on the local PI buffer subsystem.
        /// Requires a PI buffer subsystem of version 4.3 or higher.
        /// </summary>
        /// <param name="pointIds">A collection of PI Point IDs</param>
        public static void ClearPointErrors(IEnumerable<long> pointIds)
        {
            if (!Is43Plus())
            {
                throw new PIVersionNotSupportedException("ClearPointErrors is not supported on pre-4.3 PI buffer subsystems.", Minimum43Version);
            }

            if (pointIds == null)
                throw new ArgumentNullException("pointIds");

            int? physiblongerid = null;
            // A non-null point collection with both names null targets the listed points on the
            // local subsystem.
            ClearPointErrorsInternal(pointIds, null, null, physiblongerid);
        }
        /// <summary>
        /// Clears all points' buffer global errors on the specified PI buffer subsystem.
        /// Requires a PI buffer subsystem of version 4.3 or higher.
        /// </summary>
        /// <param name="logicalServerName">Logical name of the PI buffer subsystem</param>
        /// <param name="physicalServerName">Physical hardware name on which the PI buffer subsystem is running</param>
        public static void ClearPointErrors(string logicalServerName, string physicalServerName)
        {
            if (!Is43Plus())
            {
                throw new PIVersionNotSupportedException("ClearPointErrors is not supported on pre-4.3 PI buffer subsystems.", Minimum43Version);
            }

            if (logicalServerName == null)
                throw new ArgumentNullException("logicalServerName");

            if (physicalServerName == null)
                throw new ArgumentNullException("physicalServerName");
            int? physiblongerid = null;
            // Passing null point IDs selects all points, matching the summary's "all points".
            ClearPointErrorsInternal(null, logicalServerName, physicalServerName, physiblongerid);
        }
        /// <summary>
        /// Clears all points' buffer global errors on the specified PI buffer subsystem.
        /// Requires a PI buffer subsystem of version 4.3 or higher.
        /// </summary>
        /// <param name="logicalServerName">Logical name of the PI buffer subsystem</param>
        public static void ClearPointErrors(string logicalServerName)
        {
            if (!Is43Plus())
            {
                throw new PIVersionNotSupportedException("ClearPointErrors is not supported on pre-4.3 PI buffer subsystems.", Minimum43Version);
            }

            if (logicalServerName == null)
                throw new ArgumentNullException("logicalServerName");

            int? physiblongerid = null;
            ClearPointErrorsInternal(null, logicalServerName, null, physiblongerid);
        }
        /// <summary>
        /// Clears all points' buffer global errors on the local PI buffer subsystem.
        /// Requires a PI buffer subsystem of version 4.3 or higher.
        /// </summary>
        public static void ClearPointErrors()
        {
            if (!Is43Plus())
            {
                throw new PIVersionNotSupportedException("ClearPointErrors is not supported on pre-4.3 PI buffer subsystems.", Minimum43Version);
            }

            int? physiblongerid = null;
            // With every argument null, errors are cleared for all points on the local subsystem.
            ClearPointErrorsInternal(null, null, null, physiblongerid);
        }

	unsafe void DestroyBuffer()
		{
                // Tracing and release happen only while a buffer ID is held, so destroying an
                // unregistered buffer does nothing.
                if (_bufferID != IntPtr.Zero)
                {
                    // Formatting with this calls ToString, which reads the native buffer ID. The
                    // ID is still non-null at this point.
                    ExecutionTrace.Trace(Resources.TracingResource.PINet, Resources.TracingResource.BufferDestructor, string.Format(Resources.TracingResource.BufferDestructorMsg, this));

                    gii();
                }
		}
		public unsafe override string ToString()
		{
                    // Returns null rather than an empty string when no buffer ID is held.
                    IntPtr nativeString = _bufferID;

                    if (nativeString == IntPtr.Zero)
                    {
                        return null;
                    }

                    return PIString.FromSBytePointer(UnsafeNativeMethods.PIstring.marshal_as_string(nativeString));
		}

            /// <summary>
            /// The flag is marshalled as a one-byte value. With the attribute, corrupted-state
            /// exceptions from native code are visible to handlers in this method.
            /// </summary>
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
            {
                // Only the disposing path goes through DestroyBuffer's null check and trace. The
                // other path calls gii directly.
                if (disposing)
                    DestroyBuffer();
                else
                {
                    gii();
                }
            }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to finalize this object, since Dispose(true) has already done
            // the cleanup.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This is the version reported by PIVersionNotSupportedException when ClearPointErrors is
        /// rejected.
        /// </summary>
        private static Version Minimum43Version = new Version(4, 3);
        private static Version Minimum44Version = new Version(4, 4);
	}
}
