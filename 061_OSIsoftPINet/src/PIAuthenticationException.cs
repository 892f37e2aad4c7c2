/*
 * A connection exception that carries a Reason map from security mode to connection result, and
 * writes and reads that map under the key "reason" when serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net
{
    [Serializable]
    public class PIAuthenticationException : PIConnectionException
    {
        // Fields
        private IDictionary<PISecurityMode, ConnectionResult> _reason;

        // Methods
        protected PIAuthenticationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The as cast leaves _reason null when the stored value is null or of another type, so
            // Reason can be null after deserializing.
            this._reason = info.GetValue("reason", typeof(IDictionary<PISecurityMode, ConnectionResult>)) as IDictionary<PISecurityMode, ConnectionResult>;
        }

        internal PIAuthenticationException(string message, Exception innerEx) : base(message, innerEx)
        {
            this._reason = null;
        }

        internal PIAuthenticationException(string message) : base(message)
        {
            this._reason = null;
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // When the map is null, its declared interface type is given, so AddValue still has a
            // type to record.
            info.AddValue("reason", this._reason, this._reason != null ? this._reason.GetType() : typeof(IDictionary<PISecurityMode, ConnectionResult>));
        }

        public IDictionary<PISecurityMode, ConnectionResult> Reason { get {
                return this._reason;
            } internal set {
                this._reason = value;
            }}
    }
}
