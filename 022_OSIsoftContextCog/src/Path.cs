/*
 * Describes a path by its text value and an optional database reference, serialized as an XML
 * attribute for DbRef and as element text for Value. Equality, the operators and the hash all rest
 * on the same two strings, and only an exact Path instance can compare equal.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Windows.Markup;
using System.Xml.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// Represents an AF Path. The Path is of the form NamePath or UniquePath.
    /// </summary>
    [ContentProperty("Items")]
    [DataContract]
    public class Path
    {
        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string DbRef { get; set; }

        [XmlText]
        [DataMember(EmitDefaultValue = false)]
        public string Value { get; set; }

        public override string ToString()
        {
            string itemsString = string.Empty;
            ContextBase.PreppendToStringParameter(ref itemsString, this.Value);
            ContextBase.PreppendToStringParameter(ref itemsString, this.DbRef);
            // The returned text is Value alone: DbRef never shows up, and a null Value yields
            // null.
            return this.Value;
        }

        public override bool Equals(object obj)
        {
            if (obj == null && (object)this != null)
            {
                return false;
            }

            if (obj == null && (object)this == null)
            {
                return true;
            }

            // This is an exact type match, so a subclass instance is never equal to a Path.
            if (obj.GetType() != typeof(Path))
                return false;

            Path typedObj = obj as Path;
            if (typedObj == null)
                return false;

            // The comparison is ordinal and case-sensitive, and two nulls count as equal.
            if (this.DbRef != typedObj.DbRef)
                return false;

            if (this.Value != typedObj.Value)
                return false;

            return true;
        }

        public static bool operator ==(Path path1, Path path2)
        {
            // Two null Paths are equal, while a null left side against a non-null right side is
            // not.
            if (object.ReferenceEquals(path1, null))
            {
                return object.ReferenceEquals(path2, null);
            }
            return path1.Equals(path2);
        }

        /// <summary>
        /// Tests if two Path are not equal. Path are not equal if the database references or values differ.
        /// </summary>
        public static bool operator !=(Path path1, Path path2)
        {
            return !(path1 == path2);
        }

        public override int GetHashCode()
        {
            // XORs the hashes of the same two strings that Equals checks.
            return
                HashCodeUtility.GetHashCodeOrZero(this.DbRef) ^
                HashCodeUtility.GetHashCodeOrZero(this.Value);
        }
    }
}
