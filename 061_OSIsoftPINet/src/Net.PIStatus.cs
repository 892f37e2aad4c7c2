using System;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;

using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
    /// <summary>
	/// Specifies the result of calls made to PI Server
	/// </summary>
	public partial class PIStatus : IStatus, IEquatable<PIStatus>
	{
		/// <summary>
		/// Shared instance with code 0; Code has a public setter, so changing it here would change
		/// it for every user.
		/// </summary>
		public static readonly PIStatus NormalStatus = new PIStatus();

		// Private storage
		PIStatusType _type = PIStatusType.Unknown;
		int _code = 0;
		PIObjectType _objectType = PIObjectType.Unknown;
		string _description;

        /// <summary>
        /// Server status codes: zero is normal, and errors and warnings are negative.
        /// </summary>
        internal static int InvalidStreamID=-12002;
        internal static int InvalidStreamName=-12011;
        internal static int PointOperationFailed = -30101;
        internal static int Normal = 0;
        internal static int NotSupported = -10008;
        internal static int NoData = -30200;
        internal static int EventExists = -109;
        internal static int NoMatchingPoints = -10568;
        internal static int NoConnection = -10723;
        internal static int NotFound = -15003;
        internal static int TableNoName = -12001;
        internal static int Error = -1;
        internal static int Warning = -30000;
        internal static int TagExisted = -10550;


		#region IStatus Members
		TraceSeverity OSIsoft.PI.Diagnostics.IStatus.Severity
		{
			get
			{
				switch (Type)
				{
					case PIStatusType.Information:
						return TraceSeverity.Information;
					case PIStatusType.Warning:
						return TraceSeverity.Warning;
					default:
						return TraceSeverity.Error;
				}
			}
		}
		#endregion
		/// <summary>
		/// The PI error code
		/// </summary>
		public int Code
		{
            get
            {
                return _code;
            }
            // Setting a new code clears the cached type and description so they are worked out
            // again from the new code.
            set
            {
                _code = value;
                _type = PIStatusType.Unknown;
                _description = null;
            }
		}

     
		/// <summary>Gets a value indicating whether this status is considered an error.</summary>
		public bool IsError
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
                // Relies on the PIStatusType order: every value after Warning counts as an error.
                return Type > PIStatusType.Warning;
			}
		}

		#region Object overrides

		public override string ToString()
		{
			return Description;
		}

		#endregion

		/// <summary>
		/// Equality compares only the code, so two statuses with different object types are still
		/// equal.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Equals(PIStatus other)
		{
            if (other == null)
            {
                return false;
            }
            if(object.ReferenceEquals(this, other))
            {
                return true;
            }
			return (_code == other._code);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object obj)
		{
            if(obj == null)
            {
                return false;
            }

            if(object.ReferenceEquals(this,obj))
            {
                return true;
            }


			PIStatus that = obj as PIStatus;
            if (that == null)
            {
                return false;
            }
			return Equals(that);
		}

		/// <summary>
		/// Hashes the code alone, to stay consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return ((int)_code).GetHashCode();
		}

		#region Constructors

		internal PIStatus(PIObjectType objectType)
		{
			_type = PIStatusType.Unknown;
			_code = 0;
			_objectType = objectType;
			_description = null;
		}

#if NATIVE_STATUS // C++/CLI build only: PIstatus and PInvoke are native types of that generation
		unsafe internal PIStatus(PIstatus* status)
		{
			_type = PIStatusType.Unknown;
			_code = PInvoke.acam(status);
			_objectType = PIObjectType.Unknown;
			_description = null;
		}
#endif


		/// <summary>Constructs a status from a PI error code.</summary>
		public PIStatus(int code)
		{
			_type = PIStatusType.Unknown;
			_code = code;
			_objectType = PIObjectType.Unknown;
			_description = null;
		}

		/// <summary>Constructor.</summary>
		public PIStatus()
		{
			_type = PIStatusType.Unknown;
			_code = 0;
			_objectType = PIObjectType.Unknown;
			_description = null;
		}

		#endregion


		/// <summary>
		/// Returns an exception for this PIStatus instance.
		/// </summary>
		/// <returns>
		/// An exception representing this status, or <see langword="null"/>
		/// when this status is not an error.
		/// </returns>
		/// <seealso cref="IsError"/>
		public virtual PIException ToException()
		{
            PIException exception;
            if (Type > PIStatusType.Warning)
            {
                string message = ToString();
                // The offset from Disconnected picks the exception, so this switch relies on
                // the order of PIStatusType; for example Disconnected+3 gives an
                // object-not-found exception.
                switch (((int)Type) - (int)PIStatusType.Disconnected)
                {
                    case 0:
                        {
                            exception = (new PIConnectionException((message)));
                            break;
                        }
                    case 1:
                        {
                            exception = (new PITimeoutException((message)));
                            break;
                        }
                    case 2:
                        {
                            exception = new PIException((message));
                            break;
                        }
                    case 3:
                        {
                            exception = (new PIObjectNotFoundException(message, _objectType));
                            break;
                        }
                    case 4:
                        {
                            exception = (new PISecurityException((message)));
                            break;
                        }
                    case 5:
                        {
                            exception = (new PIArgumentException((message)));
                            break;
                        }
                    case 6:
                        {
                            exception = (new PIInvalidObjectException(message, PIObjectType.Stream));
                            break;
                        }
                    case 7:
                        {
                            exception = (new PIInvalidObjectException(message, PIObjectType.Event));
                            break;
                        }
                    case 8:
                        {
                            exception = (new PISubsystemNotAvailableException((message)));
                            break;
                        }
                    case 9:
                        {
                            exception = (new PINetManagerException((message)));
                            break;
                        }
                    case 10:
                        {
                            exception = (new PIBufferOfflineException((message)));
                            break;
                        }
                    case 11:
                        {
                            exception = (new PIOperationFailedException((message)));
                            break;
                        }
                    case 12:
                        {
                            exception = (new PIOutOfMemoryException(message, _objectType));
                            break;
                        }
                    default:
                        {
                            exception = new PIException((message));
                            break;
                        }
                }
                // Every exception carries the original code so callers can tell apart codes that
                // share a type.
                exception.StatusCode = (_code);
                return exception;
            }
            // Information and warning statuses give no exception.
            return null;
		}

		/// <summary>Traces an assertion that combines the given message with this status.</summary>
		/// <returns>The combined message.</returns>
		internal string Assert(string methodName, string message)
		{
			// Joins as "message: status", for example "Open failed: <description>".
			string _messageMerged = string.Join(": ", message, ToString());
			ExecutionTrace.TraceAssert(methodName, _messageMerged);
			
			return _messageMerged;
		}
        /// <summary>
        /// -15003 matches NotFound; any code not listed maps to Other.
        /// </summary>
        internal UpdateConsumerState GetUpdateConsumerState()
		{
            switch (_code)
 			{
				case 0:
					return UpdateConsumerState.Created;

				case -15003:
					return UpdateConsumerState.Destroyed;

				case -12152:
				case -12151:
				case -12150:
					return UpdateConsumerState.Invalid;

				case -10754:
				case -10748:
				case -10743:
				case -10733:
				case -10727:
					return UpdateConsumerState.Disconnected;

				case -30250:
					return UpdateConsumerState.ApplyFailureStatus;

                default:
					return UpdateConsumerState.Other;
			}
		}

		internal PIObjectType ObjectType
		{
			get { return _objectType; }
			set { _objectType = value; }
		}

		/// <summary>
		/// Copies type, object type and code; the target's description is left as it was.
		/// </summary>
		internal void CopyTo(PIStatus status)
		{
            unsafe
            {
                status._type = _type;
                status._objectType = _objectType;
                status._code = _code;
            }
		}

		/// <summary>
		/// -10727 is also a Disconnected code for update consumers.
		/// </summary>
		static internal bool RedirectToLegacyCall(int statusCode)
		{
			switch (statusCode)
			{
				case -10756:
				case -10727:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Determines the exception for this status with respect to the PI Buffer Subsystem.
		/// </summary>
		/// <returns>
		/// A buffer exception for buffer related codes, null for codes that need no exception,
		/// the result of <see cref="ToException"/> otherwise.
		/// </returns>
		internal PIException GetBufferException()
		{
			// Success and the listed buffer codes are treated as needing no exception.
			switch (_code)
			{
				case -30701:
				case -30700:
				case -11464:
				case -11444:
				case -11441:
				case -11435:
				case -11417:
				case 0:
					return null;

				case -11448:
					{
						PIBufferException bufferException = new PIBufferException(ToString());
						bufferException.StatusCode = _code;
						return bufferException;
					}

				// -10727 and -10733 also count as Disconnected in GetUpdateConsumerState, so here
				// they become offline errors, not generic ones.
				case -11404:
				case -10733:
				case -10727:
				case -10009:
					{
						PIBufferOfflineException offlineException = new PIBufferOfflineException(ToString());
						offlineException.StatusCode = _code;
						return offlineException;
					}

				default:
					return ToException();
			}
		}

	}
    
}
