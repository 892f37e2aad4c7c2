/*
 * Holds the name/value settings attached to a signal definition in a shape that XmlSerializer and
 * XAML content loading can read. Parameter is a string pair compared by exact Name and Value.
 * Parameters keeps an ordered collection of them, created once in the constructor, and adds list
 * comparison, hashing and deep copying on top of the inherited ContextBase state. Property is a
 * separate attribute-only record holding a name, a qualified type, a unit and a value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.Windows.Markup;
using System.Xml.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// Each member is serialized as an XML attribute, and the class carries no logic of its own.
    /// </summary>
    public class Property
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public XmlQualifiedName Type { get; set; }

        [XmlAttribute]
        public string Uom { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the parameters associated with a signal definition. Only
    /// used for CoG integration.
    /// </summary>
    public class Parameter
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        public Parameter(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances before it
        /// fills in the attributes.
        /// </summary>
        public Parameter(){}

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
            {
                return false;
            }

            Parameter typedParam = obj as Parameter;
            if (typedParam == null)
            {
                return false;
            }

            // String != is ordinal and case-sensitive, so "Rate" and "rate" differ, while two null
            // Names match.
            if (this.Name != typedParam.Name || this.Value != typedParam.Value)
            {
                return false;
            }

            return true;
        }

        public static bool operator ==(Parameter parameter1, Parameter parameter2)
        {
            if (object.ReferenceEquals(parameter1, null))
            {
                return object.ReferenceEquals(parameter2, null);
            }

            // The left side is non-null here, and Equals returns false for a null right side.
            return parameter1.Equals(parameter2);
        }

        public static bool operator !=(Parameter parameter1, Parameter parameter2)
        {
            return !(parameter1 == parameter2);
        }

        public override int GetHashCode()
        {
            // Name and value hashes are combined by XOR, so equal pairs give equal hashes as
            // Equals requires.
            return HashCodeUtility.GetHashCodeOrZero(this.Name) ^ HashCodeUtility.GetHashCodeOrZero(this.Value);
        }

        /// <summary>
        /// Makes a deep copy of this parameter and all member objects in the object
        /// graph.
        /// </summary>
        /// <returns>The deep copy of this parameter object.</returns>
        public Parameter Copy()
        {
            // Strings are immutable, so passing the same references is enough for an independent
            // copy.
            Parameter copy = new Parameter(this.Name, this.Value);
            return copy;
        }
    }

    /// <summary>
    /// ContentProperty lets XAML place child Parameter elements straight into Items.
    /// </summary>
    [ContentProperty("Items")]
    public class Parameters : ContextBase
    {
        /// <summary>
        /// The collection is readonly and created in the constructor, so Items is never reassigned
        /// and callers change it in place.
        /// </summary>
        readonly Collection<Parameter> itemsCollection;

        /// <summary>
        /// Contains the parameters associated with the signal definition.
        /// </summary>
        [XmlElement("Parameter")]
        public Collection<Parameter> Items
        {
            get
            {
                return this.itemsCollection;
            }
        }

        public Parameters()
        {
            this.itemsCollection = new Collection<Parameter>();
        }

        /// <summary>
        /// Determines whether two CoG "Parameters" objects are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
            {
                return false;
            }

            Parameters typedParameters = obj as Parameters;
            if (typedParameters == null)
            {
                return false;
            }

            // The comparison is positional: [(a,1),(b,2)] and [(b,2),(a,1)] have equal counts but
            // differ at index 0, so they are unequal.
            if (typedParameters.Items != null && typedParameters.Items.Count >= 0)
            {
                // Item count mismatch
                if (typedParameters.Items.Count != Items.Count)
                {
                    return false;
                }

                // Compare items
                for (int i = 0; i < Items.Count; i++)
                {
                    // One item fails
                    if (Items[i] != typedParameters.Items[i])
                    {
                        return false;
                    }
                }
            }
            else if (typedParameters.Items != Items) // Both null?
            {
                return false;
            }

            // Matching lists are not enough on their own; the inherited ContextBase state must
            // also match.
            return base.Equals(obj);
        }

        public static bool operator ==(Parameters first, Parameters second)
        {
            if (object.ReferenceEquals(first, null))
            {
                return object.ReferenceEquals(second, null);
            }

            return first.Equals(second);
        }

        public static bool operator !=(Parameters first, Parameters second)
        {
            return !(first == second);
        }

        public override int GetHashCode()
        {
            int hashCode = 0;

            if (this.Items != null)
            {
                // The hash starts from the count and XORs in each non-null entry, which makes it
                // independent of order. Two identical entries cancel out, so [(a,1),(a,1)] hashes
                // to the count's hash alone.
                hashCode = HashCodeUtility.GetHashCodeOrZero(this.Items.Count);
                foreach (var param in this.Items)
                {
                    if (param != null)
                    {
                        hashCode ^= param.GetHashCode();
                    }
                }
            }

            return hashCode ^ base.GetHashCode();
        }

        public override ContextBase Copy()
        {
            Parameters objCopy = new Parameters();
            this.CopyTo(objCopy);
            return objCopy;
        }

        public override void CopyTo(ContextBase obj)
        {
            // The base state is copied first. Entries are then appended to the target's existing
            // Items, so a target that already holds parameters keeps them ahead of the copies.
            base.CopyTo(obj);
            var typedObj = obj as Parameters;
            if (typedObj != null)
            {
                foreach (Parameter param in this.Items)
                {
                    // Null entries are kept as null so that positions line up with the source.
                    Parameter newParam = null;
                    if (param != null)
                    {
                        newParam = param.Copy();
                    }
                    typedObj.Items.Add(newParam);
                }
            }
        }
    }
}
