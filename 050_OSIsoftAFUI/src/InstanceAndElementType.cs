using System;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A choice of element type (and, for templates, of the kind of object the template makes), shown
    /// by its localized name in the type lists of elements and element templates.
    /// </summary>
    public class InstanceAndElementType
    {
        public InstanceAndElementType(AFElementType elementType)
            : this(elementType, null)
        {
        }

        public InstanceAndElementType(AFElementType elementType, Type instanceType)
        {
            AFElementType = elementType;
            InstanceType = instanceType;
        }

        public AFElementType AFElementType { get; private set; }

        /// <summary>The kind of object a template of this choice makes (null for elements).</summary>
        public Type InstanceType { get; private set; }

        public override string ToString()
        {
            return AFHelper.GetElementTypeString(AFElementType);
        }

        public override bool Equals(object obj)
        {
            InstanceAndElementType other = obj as InstanceAndElementType;
            return other != null && other.AFElementType == AFElementType && other.InstanceType == InstanceType;
        }

        public override int GetHashCode()
        {
            return AFElementType.GetHashCode() ^ (InstanceType != null ? InstanceType.GetHashCode() : 0);
        }
    }
}
