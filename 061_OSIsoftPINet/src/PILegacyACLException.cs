namespace OSIsoft.PI.Net
{
	using System;
	using System.Runtime.Serialization;
 	using System.Security.Permissions;

	/// <summary>
	/// Thrown if server parses a legacy PI File ACL editing request, which was not implemented until PI Connector 2.3
	/// </summary>
	[Serializable]
    public class PILegacyACLException : PIException
    {
		/// <summary>
        /// This constructor is required for serialization when an exception propagates
        /// from a remoting server to the client.
        /// </summary>
        protected PILegacyACLException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

		internal PILegacyACLException(string message, System.Exception innerEx)
			: base(message, innerEx)
		{
		}

		internal PILegacyACLException(string message)
			: base(message)
        {
        }

        /// <summary cref="System.Exception.GetObjectData">
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The class adds no fields, so the base data is all that needs serializing.
            base.GetObjectData(info, context);
        }
    }
}
