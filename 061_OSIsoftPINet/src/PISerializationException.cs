/*
 * A PIException subtype for serialization, with no state of its own; its only message comes from
 * the localized resources, and it round-trips through standard runtime serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Native;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
	[Serializable]
	public class PISerializationException : PIException
	{
            /// <summary>
            /// The formatter calls this to rebuild the exception; the base restores all state.
            /// </summary>
            protected PISerializationException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Being internal, only this assembly can raise it.
            /// </summary>
            internal PISerializationException()
                : base(Localizable.PISerializationException)
            {

            }

            /// <summary>
            /// LinkDemand requires the immediate caller to hold the serialization-formatter
            /// permission.
            /// </summary>
            [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
            public override void GetObjectData(SerializationInfo info, StreamingContext context)
            {
		    base.GetObjectData(info, context);
            }
	}
}
