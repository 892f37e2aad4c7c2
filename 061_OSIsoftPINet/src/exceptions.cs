using System;
using System.Runtime.Serialization;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// An exception relating to bad parameters
    /// </summary>
    [Serializable()]
    public class PIArgumentException : PIException
    {
        /// <summary>
        /// Initailizes a new instance of a PIArgumentException.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected PIArgumentException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Constructor that takes an exception message and the inner exception
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="innerEx">Inner exception</param>
        internal PIArgumentException(string message, Exception innerEx)
            : base(message, innerEx)
        {
        }

        /// <summary>
        /// Constructor that takes an exception message
        /// </summary>
        /// <param name="message">Message</param>
        internal PIArgumentException(string message)
            : base(message)
        {
        }

		/// <summary>
		/// Sets the SerializationInfo with information about the exception. 
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown. </param>
		/// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is a null reference (Nothing in Visual Basic). </exception>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// No extra state is added, so only the base data is serialized; the protected
			// constructor restores it.
			base.GetObjectData(info, context);
		}
    }

    /// <summary>
    /// An exception thrown when there is an error with net manager in the NMC
    /// </summary>
    [Serializable()]
    public class PINetManagerException : PIException
    {
        /// <summary>
        /// Initailizes a new instance of a PINetManagerException.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected PINetManagerException(SerializationInfo info, StreamingContext context)
            : base(info, context) 
        {
        }

        /// <summary>
        /// Constructor that specifies the inner exception
        /// </summary>
        /// <param name="innerEx">The inner exception that this exception wraps</param>
        internal PINetManagerException(Exception innerEx)
            : base(Localizable.PINetManagerException, innerEx)
        {
        }

        /// <summary>
        /// Constructor that specifies a message only
        /// </summary>
        internal PINetManagerException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Uses the localized default message when the caller has no specific text.
        /// </summary>
        internal PINetManagerException()
            : base(Localizable.PINetManagerException)
        {
        }

		/// <summary>
		/// Sets the SerializationInfo with information about the exception. 
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown. </param>
		/// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is a null reference (Nothing in Visual Basic). </exception>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Adds no fields of its own, so the base serialization is enough.
			base.GetObjectData(info, context);
		}
    }

}
