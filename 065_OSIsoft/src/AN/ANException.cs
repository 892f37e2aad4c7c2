using System;

namespace OSIsoft.AN
{
    /// <summary>
    /// This class is an exception class for use by the Alert Notifications system Notification Formatter.
    /// </summary>
    [Serializable()]
    public class ANException : System.Exception
    {
        /// <summary>
        /// Every constructor except the ID one leaves this at zero, which IsError reports as an
        /// error.
        /// </summary>
        private ANExceptionID _exceptionID;
        // Constructors
        /// <summary>
        /// A default constructor for ANException.
        /// </summary>
        public ANException() : base() { }
        
        /// <summary>
        /// Construct an exception with a specified ID.
        /// </summary>
        public ANException(ANExceptionID id) : base() { _exceptionID = id; }

        /// <summary>
        /// Constructs an ANException with a custom message.
        /// </summary>
        public ANException(string message) : base(message) { }

        /// <summary>
        /// Constructs an ANException with a supplied message and an inner exception.
        /// </summary>
        public ANException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Constructs an ANException with a supplies serialization information and context.
        /// </summary>
        protected ANException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Checks if this instance is just a warning.
        /// </summary>
        public bool IsWarning
        {
            get
            {
                // IDs of -100000 and below are warnings and all others are errors, so each
                // instance is exactly one of the two.
                if ((int)_exceptionID <= -100000)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Checks if this instance is an error.
        /// </summary>
        public bool IsError
        {
            get
            {
                if ((int)_exceptionID > -100000)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns the exceptionID for this instance.
        /// </summary>
        public ANExceptionID ID
        {
            get
            {
                return _exceptionID;
            }
        }

        /// <summary>
        /// Returns a string value of an error code.
        /// </summary>
        public static string GetString(ANExceptionID id)
        {
            return "ANException: " + id.ToString();
        }

        /// <summary>
        /// Gets a message representing this object.
        /// </summary>
        public override string Message
        {
            get
            {
                // With an ID other than E_None, the ID's name replaces any text message, matching
                // GetString for the same ID.
                if(_exceptionID == ANExceptionID.E_None)
                    return base.Message;
                else
                    return "ANException: " + this._exceptionID.ToString();
            }
        }

        /// <summary>
        /// Gets a string representation of this instance.
        /// </summary>
        public override string ToString()
        {
            // Only the message is returned, so the stack trace and inner exception do not appear
            // in ToString output.
            return this.Message;
        }

        /// <summary>
        /// Gets the object data for this exception.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
