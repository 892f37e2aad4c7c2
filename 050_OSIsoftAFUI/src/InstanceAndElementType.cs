using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A choice of template type: the kind of object a template makes (element, model, event frame,
    /// transfer) together with the element type. It is shown by its element type for element
    /// templates, by the kind of object otherwise.
    /// </summary>
    public class InstanceAndElementType
    {
        public InstanceAndElementType(AFElementType elementType)
            : this(elementType, typeof(AFElement))
        {
        }

        public InstanceAndElementType(AFElementType elementType, Type instanceType)
        {
            AFElementType = elementType;
            InstanceType = instanceType ?? typeof(AFElement);
        }

        /// <summary>The element type of the objects the template makes.</summary>
        public AFElementType AFElementType { get; private set; }

        /// <summary>The kind of object the template makes.</summary>
        public Type InstanceType { get; private set; }

        /// <summary>The name of the kind of object a template of this instance type makes.</summary>
        public static string GetAFTypeString(Type instanceType)
        {
            if (instanceType == typeof(OSIsoft.AF.Modeling.AFModel))
                return Properties.Resources.IDENTITY_Model;
            if (instanceType == typeof(AFEventFrame))
                return Properties.Resources.IDENTITY_EventFrame;
            if (instanceType == typeof(AFTransfer))
                return Properties.Resources.IDENTITY_Transfer;
            return Properties.Resources.IDENTITY_Element;
        }

        public override string ToString()
        {
            string elementType = AFHelper.GetElementTypeString(AFElementType);
            if (InstanceType == typeof(AFElement))
                return elementType;
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} ({1})", GetAFTypeString(InstanceType), elementType);
        }

        public override bool Equals(object obj)
        {
            InstanceAndElementType other = obj as InstanceAndElementType;
            return other != null && other.AFElementType == AFElementType && other.InstanceType == InstanceType;
        }

        public override int GetHashCode()
        {
            return AFElementType.GetHashCode() ^ InstanceType.GetHashCode();
        }
    }
}
