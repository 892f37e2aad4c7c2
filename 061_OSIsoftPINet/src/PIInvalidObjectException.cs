/*
 * Exception that records which kind of PI object was found invalid. ObjectType is Unknown when the
 * exception wraps an inner exception, and is the given type when built from a message and a type.
 * Only code inside the assembly can create it or change ObjectType.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// An PIInvalidObject exception
    /// </summary>
    [Serializable]
    public class PIInvalidObjectException : PIException
    {
        private PIObjectType _type;

        protected PIInvalidObjectException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            
        }

        /// <summary>
        /// Used when another exception is the cause; the object kind is then not known, so it is
        /// set to Unknown.
        /// </summary>
        internal PIInvalidObjectException(string message, Exception innerEx) : base(message, innerEx)
        {
            this._type = PIObjectType.Unknown;
        }

        internal PIInvalidObjectException(string message, PIObjectType type) : base(message)
        {
            this._type = type;
        }

        /// <summary>
        /// Serialization writes only what the base class writes. The link demand restricts direct
        /// callers to code holding serialization-formatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Gets or sets the type of object that was invalid.
        /// </summary>
        public PIObjectType ObjectType 
        {
            get
            {
                return _type;
            }
            internal set
            {
                _type = value;
            }
        }
    }
}
