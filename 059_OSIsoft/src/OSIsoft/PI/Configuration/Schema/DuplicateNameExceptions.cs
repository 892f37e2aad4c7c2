namespace OSIsoft.PI.Configuration.Schema
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    /// An exception that is thrown when a duplicate object name is written to the parse table.
    /// </summary>
    [Serializable]
    public class PIDuplicateIDException : Exception
    {
        /// <summary>
        /// Gets the object name that caused the exception.
        /// </summary>
        public string DuplicateName { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the PIDuplicateIDException class with info.
        /// </summary>
        /// <param name="message">
        /// A string that describes the exception.
        /// </param>
        /// <param name="duplicateName">
        /// The name that caused the exception.
        /// </param>
        internal PIDuplicateIDException(string message, string duplicateName) : base(message)
        {
            // The name is kept apart from the message so callers can read which entry clashed
            // without parsing text.
            this.DuplicateName = duplicateName;
        }

        /// <summary>
        /// Initializes a new instance of the PIDuplicateIDException class with serialized data.
        /// </summary>
        /// <param name="info">
        /// The object that holds the serialized object data.
        /// </param>
        /// <param name="context">
        /// The contextual information about the source or destination.
        /// </param>
        protected PIDuplicateIDException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The field key must match the one written in GetObjectData, or a deserialized
            // exception fails or loses the name.
            this.DuplicateName = info.GetString("DuplicateName");
        }

        /// <summary>
        /// Sets the SerializationInfo with information about the exception. 
        /// </summary>
        /// <param name="info">
        /// The System.Runtime.Serialization.SerializationInfo that holds the serialized
        /// object data about the exception being thrown.
        /// </param>
        /// <param name="context">
        /// The System.Runtime.Serialization.StreamingContext that contains contextual information
        /// about the source or destination. 
        /// </param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first so the message and stack survive serialization along
            // with the duplicate name.
            base.GetObjectData(info, context);

            // Stored under "DuplicateName"; the serialization constructor reads the same key back.
            info.AddValue("DuplicateName", this.DuplicateName);
        }
    }

    /// <summary>
    /// An exception that is thrown when a duplicate object path is written to the parse table.
    /// </summary>
    [Serializable]
    public class PIDuplicatePathException : Exception
    {
        /// <summary>
        /// Gets the object path that caused the exception.
        /// </summary>
        public string DuplicateName { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the PIDuplicatePathException class with info.
        /// </summary>
        /// <param name="message">
        /// A string that describes the exception.
        /// </param>
        /// <param name="duplicateName">
        /// The name that caused the exception.
        /// </param>
        internal PIDuplicatePathException(string message, string duplicateName)
            : base(message)
        {
            // For this type the property holds the duplicate path, although it shares the
            // DuplicateName property name with PIDuplicateIDException.
            this.DuplicateName = duplicateName;
        }

        /// <summary>
        /// Initializes a new instance of the PIDuplicatePathException class with serialized data.
        /// </summary>
        /// <param name="info">
        /// The object that holds the serialized object data.
        /// </param>
        /// <param name="context">
        /// The contextual information about the source or destination.
        /// </param>
        protected PIDuplicatePathException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads back the value written under "DuplicateName" in GetObjectData; both keys must
            // stay identical.
            this.DuplicateName = info.GetString("DuplicateName");
        }

        /// <summary>
        /// Sets the SerializationInfo with information about the exception. 
        /// </summary>
        /// <param name="info">
        /// The System.Runtime.Serialization.SerializationInfo that holds the serialized
        /// object data about the exception being thrown.
        /// </param>
        /// <param name="context">
        /// The System.Runtime.Serialization.StreamingContext that contains contextual information
        /// about the source or destination. 
        /// </param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Uses the same key as the ID exception, so both types serialize their offending value
            // the same way.
            info.AddValue("DuplicateName", this.DuplicateName);
        }
    }
}
