/*
 * Identifies a unit-of-measure class by ClassName, with optional default units and a flag for
 * whether they were specified. When neither side carries datasource content, Equals, == and
 * GetHashCode all compare ClassName alone; otherwise the inherited ContextBase comparison decides.
 * DefaultUnits and DefaultSpecified do not affect equality, but CopyTo carries them over.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace OSIsoft.Context.Cog
{
    [DataContract]
    public class Uom : ContextBase
    {
        /// <summary>
        /// XmlIgnore keeps this flag out of XML, and because it has no DataMember it is also absent
        /// from the data contract.
        /// </summary>
        [XmlIgnore]
        public bool DefaultSpecified { get; set; }

        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string ClassName { get; set; }

        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string DefaultUnits { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                // this != null runs Uom's != operator, which is true for any live instance, so a
                // null argument gives false.
                if (this != null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            // This is an exact type match, so a subclass instance never equals a Uom.
            if (obj.GetType() == typeof(Uom))
            {
                Uom typedObj = obj as Uom;
                if (typedObj == null)
                    return false;

                if (this.DatasourceContent == null && typedObj.DatasourceContent == null)
                {
                    // The class name comparison is ordinal and case-sensitive, and the units are
                    // ignored.
                    return this.ClassName == typedObj.ClassName;
                }

                return base.Equals(obj);
            }

            return false;
        }

        public override int GetHashCode()
        {
            if (DatasourceContent == null)
            {
                // Hashes only the field that Equals reads in this branch.
                return HashCodeUtility.GetHashCodeOrZero(ClassName);
            }
            else
                return base.GetHashCode();
        }

        public static bool operator ==(Uom uom1, Uom uom2)
        {
            if (object.ReferenceEquals(uom1, null))
            {
                return object.ReferenceEquals(uom2, null);
            }
            if (object.ReferenceEquals(uom2, null))
            {
                return false;
            }

            if (uom1.DatasourceContent == null && uom2.DatasourceContent == null)
            {
                return uom1.ClassName == uom2.ClassName;
            }

            // When either side has content, Equals defers to the inherited comparison.
            return uom1.Equals(uom2);
        }

        /// <summary>
        /// Tests if two AF UOMs are not equal. AF UOMs are not equal if UOM class names differ, or datasources differ.
        /// </summary>
        public static bool operator !=(Uom uom1, Uom uom2)
        {
            return !(uom1 == uom2);
        }

        public override string ToString()
        {

            string itemsString = base.ToString();

            ContextBase.PreppendToStringParameter(ref itemsString, this.ClassName);

            return itemsString;
        }

        public override ContextBase Copy()
        {
            Uom objCopy = new Uom();
            this.CopyTo(objCopy);
            return objCopy;
        }

        public override void CopyTo(ContextBase obj)
        {
            base.CopyTo(obj);
            var typedObj = obj as Uom;
            if (typedObj != null)
            {
                // Strings are shared by reference; they are immutable, so the copy stays
                // independent.
                typedObj.ClassName = this.ClassName;
                typedObj.DefaultSpecified = this.DefaultSpecified;
                typedObj.DefaultUnits = this.DefaultUnits;
            }
        }
    }
}
