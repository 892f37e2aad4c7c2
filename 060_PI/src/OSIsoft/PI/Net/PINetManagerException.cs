using System;
using System.Runtime.Serialization;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The <see cref="PINetManagerException"/> class represents an runtime error that
    /// occurred during the operation of any OSIsoft.PI subsystem type such as repository,
    /// archive, etc.
    /// </summary>
    [Serializable] // http://msdn2.microsoft.com/en-us/library/ms229064.aspx
    public class PINetManagerException : PIException
    {
        #region Constructors

        /// <summary>
        /// Constructors are internal, so only this assembly can raise this exception; other code
        /// can catch it but not create it. It chains through the message overload so the default
        /// text comes from Localizable.PINetManagerException.
        /// </summary>
        internal PINetManagerException()
            : this(Localizable.PINetManagerException)
        {
        }

        internal PINetManagerException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Pairs a cause with that same default text, because no overload takes both a message and
        /// a cause.
        /// </summary>
        internal PINetManagerException(Exception innerEx)
            : base(Localizable.PINetManagerException, innerEx)
        {
        }

        // Deserialization constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PINetManagerException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected PINetManagerException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        #endregion
    }
}
