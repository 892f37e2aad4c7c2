/*
 * Defines two serializable exceptions for schema configuration errors, each carrying a fixed
 * localized message from resources. The message constructors are internal, so only this assembly
 * raises them, while the protected constructors rebuild them from serialized data.
 */
namespace OSIsoft.PI.Configuration.Schema
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class PIOrphanedAliasException : Exception
    {
        internal PIOrphanedAliasException()
            : base(Resources.Localizable.OrphanedAlias)
        {
        }

        /// <summary>
        /// Restores the message and other base exception state from the serialization data.
        /// </summary>
        protected PIOrphanedAliasException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception thrown when the entity specified in the connection name could not be found. 
    /// </summary>
    [Serializable]
    public class PIDefaultConnectionEntityNotFoundException : Exception
    {
        internal PIDefaultConnectionEntityNotFoundException()
            : base(Resources.Localizable.DefaultConnectionEntityNotFound)
        {
        }

        /// <summary>
        /// Same deserialization path as the orphaned alias exception.
        /// </summary>
        protected PIDefaultConnectionEntityNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
