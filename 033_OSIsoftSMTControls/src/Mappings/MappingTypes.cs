/*
 * Holds the data types for trusts and identity mappings as they pass through XmlSerializer, plus
 * one exception type for each failing operation on each. Trust and IdentityMapping build on
 * PINameDescription and add their own elements. A property with a bare XmlElement is written under
 * its own name, and IdentityMapping's ID is written as an attribute of its root element. Trust
 * records its disabled state as a bool rather than through Flags, and IdentityMapping records its
 * account kind through Type.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace OSIsoft.SMT.Controls.Mappings
{
    /// <summary>
    /// The kind of account an identity mapping maps, as its server type code: -1 not specified,
    /// 1 a Windows account; other codes read as Unknown.
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// Unknown is the zero value, so a new IdentityMapping, or one read from XML without a Type
        /// element, has this kind until it is set.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Members stand for server codes by their numeric value, so changing a number changes
        /// which code the member stands for.
        /// </summary>
        NotSpecified = -1,
        Windows = 1
    }

    /// <summary>
    /// The flags the server keeps for a trust or an identity mapping.
    /// </summary>
    [Flags]
    public enum Flags
    {
        /// <summary>
        /// A [Flags] member combines bitwise, so test it with (flags &amp; Flags.Disabled) != 0; no
        /// named member stands for the zero value, which means no flag is set.
        /// </summary>
        Disabled = 0x1
    }

    /// <summary>
    /// A trust of a PI Server: the connection details (application, domain, address, host, OS user)
    /// a client must match to be given the PI user or identity of the trust.
    /// </summary>
    [XmlRoot("Trust")]
    [DebuggerDisplay("Name = {Name}")]
    public class Trust : PINameDescription
    {
        /// <summary>
        /// With a bare XmlElement, XmlSerializer writes each string under its property name and
        /// leaves out any that is null, so an unset field and a missing element both read back as
        /// null.
        /// </summary>
        [XmlElement]
        public string AppName { get; set; }

        [XmlElement]
        public string Domain { get; set; }

        [XmlElement]
        public string IPAddr { get; set; }

        [XmlElement]
        public string IPHost { get; set; }

        [XmlElement]
        public string NetMask { get; set; }

        [XmlElement]
        public string OSUser { get; set; }

        [XmlElement]
        public string PIUser { get; set; }

        /// <summary>
        /// A bool is always written as true or false, so unlike the strings this element is present
        /// in every serialized Trust; if it is missing on reading, the value stays false.
        /// </summary>
        [XmlElement]
        public bool Disabled { get; set; }
    }

    /// <summary>
    /// An identity mapping of a PI Server: a Windows account (principal, by SID or name) mapped to
    /// a PI identity.
    /// </summary>
    [XmlRoot("IdentityMapping")]
    [DebuggerDisplay("Name = {Name}")]
    public class IdentityMapping : PINameDescription
    {
        /// <summary>
        /// Written as an attribute of the IdentityMapping element rather than as a child element;
        /// being a uint, it never holds a negative value.
        /// </summary>
        [XmlAttribute]
        public uint ID { get; set; }

        [XmlElement]
        public string Identity { get; set; }

        [XmlElement]
        public string PrincipalName { get; set; }

        /// <summary>
        /// SID and PrincipalName are separate elements; nothing here requires one to match the
        /// other or either to be present.
        /// </summary>
        [XmlElement]
        public string SID { get; set; }

        /// <summary>
        /// Serialized as the member's name, such as Windows or NotSpecified, rather than its
        /// number; the property has the same name as the enum it holds.
        /// </summary>
        [XmlElement]
        public Type Type { get; set; }

        /// <summary>
        /// Written in every serialized mapping as true or false; if the element is missing on
        /// reading, the value stays false.
        /// </summary>
        [XmlElement]
        public bool Disabled { get; set; }
    }

    #region Exceptions
    /// <summary>
    /// Each exception below follows the standard pattern: the parameterless, message and
    /// message-with-inner constructors pass straight to Exception, and a distinct type lets a catch
    /// block single out one operation's failure.
    /// </summary>
    [Serializable]
    public class TrustRetrievalException : Exception
    {
        public TrustRetrievalException() { }
        public TrustRetrievalException(string message) : base(message) { }
        public TrustRetrievalException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Together with [Serializable], this lets the exception be rebuilt from SerializationInfo
        /// when it crosses a serialization boundary; it adds no fields of its own.
        /// </summary>
        protected TrustRetrievalException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class TrustNotFoundException : Exception
    {
        public TrustNotFoundException() { }
        public TrustNotFoundException(string message) : base(message) { }
        public TrustNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected TrustNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class TrustAddException : Exception
    {
        public TrustAddException() { }
        public TrustAddException(string message) : base(message) { }
        public TrustAddException(string message, Exception inner) : base(message, inner) { }
        protected TrustAddException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class TrustEditException : Exception
    {
        public TrustEditException() { }
        public TrustEditException(string message) : base(message) { }
        public TrustEditException(string message, Exception inner) : base(message, inner) { }
        protected TrustEditException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class TrustRenameException : Exception
    {
        public TrustRenameException() { }
        public TrustRenameException(string message) : base(message) { }
        public TrustRenameException(string message, Exception inner) : base(message, inner) { }
        protected TrustRenameException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class TrustDeleteException : Exception
    {
        public TrustDeleteException() { }
        public TrustDeleteException(string message) : base(message) { }
        public TrustDeleteException(string message, Exception inner) : base(message, inner) { }
        protected TrustDeleteException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// The mapping exceptions repeat the trust set one for one and share no base type but
    /// Exception, so code handling both kinds of failure must catch each type.
    /// </summary>
    [Serializable]
    public class MappingRetrievalException : Exception
    {
        public MappingRetrievalException() { }
        public MappingRetrievalException(string message) : base(message) { }
        public MappingRetrievalException(string message, Exception inner) : base(message, inner) { }
        protected MappingRetrievalException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MappingNotFoundException : Exception
    {
        public MappingNotFoundException() { }
        public MappingNotFoundException(string message) : base(message) { }
        public MappingNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected MappingNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MappingCreateException : Exception
    {
        public MappingCreateException() { }
        public MappingCreateException(string message) : base(message) { }
        public MappingCreateException(string message, Exception inner) : base(message, inner) { }
        protected MappingCreateException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MappingEditException : Exception
    {
        public MappingEditException() { }
        public MappingEditException(string message) : base(message) { }
        public MappingEditException(string message, Exception inner) : base(message, inner) { }
        protected MappingEditException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MappingRenameException : Exception
    {
        public MappingRenameException() { }
        public MappingRenameException(string message) : base(message) { }
        public MappingRenameException(string message, Exception inner) : base(message, inner) { }
        protected MappingRenameException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MappingDeleteException : Exception
    {
        public MappingDeleteException() { }
        public MappingDeleteException(string message) : base(message) { }
        public MappingDeleteException(string message, Exception inner) : base(message, inner) { }
        protected MappingDeleteException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
    #endregion
}
