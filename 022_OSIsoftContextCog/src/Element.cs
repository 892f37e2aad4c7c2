/*
 * Models an element reference identified either by a Path (database reference plus path text) or
 * by inherited datasource content. Equals, GetHashCode and the == operator each pick one identity:
 * the Path when neither side carries datasource content, and the content when both do. A mix of
 * the two is never equal. Copy builds a fresh Element, and CopyTo moves the base state first and
 * then the Path.
 */
using System;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// Represents an AF Element, specified by ID or Path.
    /// </summary>
    [DataContract]
    public class Element : ContextBase
    {

        /// <summary>
        /// Constructor for Element.
        /// </summary>
        public Element()
        {
            // Starting without datasource content makes Path the identity that Equals, GetHashCode
            // and == use.
            DatasourceContent = null;
        }

        /// <summary>
        /// Because EmitDefaultValue is false, a null Path is left out of the serialized data
        /// contract.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Path Path
        {
            get;
            set;
        }


        /// <summary>
        /// Tests if two references are equal. References are equal if elements are equal, or datasources are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null && (object)this != null)
            {
                return false;
            }

            Element typedObj = obj as Element;
            if (typedObj == null)
                return false;

            // Path's == handles null on both sides and compares DbRef and Value, so a Path missing
            // on only one side already makes the elements unequal.
            if (this.Path != typedObj.Path)
                return false;

            if (this.DatasourceContent == null && typedObj.DatasourceContent == null)
            {
                // Without datasource content the Path check above decides, so two elements
                // with no Path are equal.
                return true;
            }

            if (this.DatasourceContent != null && typedObj.DatasourceContent != null)
            {
                // Both sides have content, so the content type's own == decides.
                return this.DatasourceContent == typedObj.DatasourceContent;
            }

            // Only one side has content, for example a Path-only element against a
            // datasource-bound one.
            return false;
        }

        public override int GetHashCode()
        {
            if (DatasourceContent == null)
            {
                if (this.Path == null)
                {
                    return 0;
                }
                else
                {
                    // This is the same XOR of DbRef and Value hashes that Path.GetHashCode uses,
                    // so equal Paths give equal hash codes.
                    return
                        HashCodeUtility.GetHashCodeOrZero(this.Path.DbRef) ^
                        HashCodeUtility.GetHashCodeOrZero(this.Path.Value);
                }
            }
            else
            {
                return HashCodeUtility.GetHashCodeOrZero(DatasourceContent.Ref);
            }
        }

        /// <summary>
        /// Unlike Equals, this operator looks at Path only when neither side has content, and it
        /// matches content by its Ref rather than by the content objects themselves.
        /// </summary>
        public static bool operator ==(Element element1, Element element2)
        {
            if (object.ReferenceEquals(element1, null))
            {
                return object.ReferenceEquals(element2, null);
            }
            if (object.ReferenceEquals(element2, null))
            {
                return false;
            }

            if (element1.DatasourceContent == null && element2.DatasourceContent == null)
            {
                return element1.Path == element2.Path;
            }
        
            if(element1.DatasourceContent != null && element2.DatasourceContent != null)
            {
                return element1.DatasourceContent.Ref == element2.DatasourceContent.Ref;
            }
            return false;
        }

        /// <summary>
        /// Tests if two References are not equal. References are not equal if elements differ, or datasources differ.
        /// </summary>
        public static bool operator !=(Element element1, Element element2)
        {
            return !(element1 == element2);
        }

        public override string ToString()
        {
            string itemsString = base.ToString();
            if (this.Path != null)
                ContextBase.PreppendToStringParameter(ref itemsString, this.Path.ToString());
            return itemsString;
        }

        public override ContextBase Copy()
        {
            Element objCopy = new Element();
            this.CopyTo(objCopy);
            return objCopy;
        }

        public override void CopyTo(ContextBase obj)
        {
            base.CopyTo(obj);

            var typedObj = obj as Element;
            if (typedObj != null)
            {
                // The Path object is assigned, not cloned, so the original and the copy share one
                // Path instance.
                typedObj.Path = this.Path;
            }
        }
    }
}
