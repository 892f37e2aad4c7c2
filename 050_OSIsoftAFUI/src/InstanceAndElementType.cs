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

        /// <summary>
        /// The name of the kind of object that a template with the instance type
        /// <paramref name="instanceType"/> makes ("Element", "Event Frame", "Transfer", "Case",
        /// "Model", "Notification"); null and unknown types name elements.
        /// </summary>
        public static string GetAFTypeString(Type instanceType)
        {
            if (instanceType == typeof(OSIsoft.AF.Analysis.AFCase))
                return OSIsoft.AF.UI.Properties.Resources.IDENTITY_Case;
            if (instanceType == typeof(OSIsoft.AF.EventFrame.AFTransfer))
                return OSIsoft.AF.UI.Properties.Resources.IDENTITY_Transfer;
            if (instanceType == typeof(OSIsoft.AF.EventFrame.AFEventFrame))
                return OSIsoft.AF.UI.Properties.Resources.IDENTITY_EventFrame;
            if (instanceType == typeof(OSIsoft.AF.Modeling.AFModel))
                return OSIsoft.AF.UI.Properties.Resources.IDENTITY_Model;
            if (instanceType == typeof(OSIsoft.AF.Notification.AFNotification))
                return OSIsoft.AF.UI.Properties.Resources.IDENTITY_Notification;
            return OSIsoft.AF.UI.Properties.Resources.IDENTITY_Element;
        }
    }
}
