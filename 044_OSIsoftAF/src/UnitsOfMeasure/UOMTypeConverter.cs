using System;
using System.ComponentModel;
using System.Globalization;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UnitsOfMeasure
{
    /// <summary>
    /// Property-grid converter for UOM values. Strings resolve to UOMs through the PI System of the
    /// object being edited, and the drop-down lists that system's UOMs.
    /// </summary>
    public class UOMTypeConverter : TypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UOMTypeConverter"/> class.
        /// </summary>
        public UOMTypeConverter() : base()
        {
        }

        /// <summary>
        /// Returns whether conversion from the specified type is supported.
        /// </summary>
        /// <param name="context">The context information.</param>
        /// <param name="sourceType">The data type.</param>
        /// <returns><value>True</value> if the conversion is supported, otherwise <value>false</value>.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts from a data type to a <see cref="UOM"/> object.
        /// </summary>
        /// <param name="context">The context information.</param>
        /// <param name="culture">The culture info.</param>
        /// <param name="value">The object to convert from.</param>
        /// <returns>A <see cref="UOM"/> object.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Only a string whose context instance is an AFObject with a PISystem is looked up.
            // Anything else goes to the base converter, which throws NotSupportedException for a
            // string.
            if (value is string)
            {
                // Convert data code to real AFUOM.
                AFObject af = (context == null ? null : context.Instance) as AFObject;
                if (af != null && af.PISystem != null)
                {
                    UOM uom = af.PISystem.UOMDatabase.UOMs[(string)value];
                    return uom;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Creates a collection of standard values for the data type this type converter is designed for.
        /// </summary>
        /// <param name="context">The context information.</param>
        /// <returns>The collection that holds the standard values.</returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            AFObject af = (context == null ? null : context.Instance) as AFObject;
            PISystem piSystem = (af == null ? null : af.PISystem);

            if (piSystem != null)
            {
                // A UOMClassAttribute on the edited property narrows the list to that class. An
                // unknown class name falls through to the full list below.
                UOMClassAttribute uomClassAttribute = (context == null ? null : context.PropertyDescriptor.Attributes[typeof(UOMClassAttribute)]) as UOMClassAttribute;
                if (uomClassAttribute != null)
                {
                    // Only add uoms from the specified class.
                    UOMClass uomClass = piSystem.UOMDatabase.UOMClasses[uomClassAttribute.UOMClassName];
                    if (uomClass != null)
                    {
                        return new TypeConverter.StandardValuesCollection(uomClass.UOMs);
                    }
                }
                // Return all standard uoms that the attribute can have.
                return new TypeConverter.StandardValuesCollection(piSystem.UOMDatabase.UOMs);
            }
            // Without a PISystem the base result, null, is returned, so no drop-down values are
            // offered.
            return base.GetStandardValues(context);
        }

        /// <summary>
        /// Returns whether the collection of standard values returned from GetStandardValues is an exclusive list.
        /// </summary>
        /// <param name="context">The context information.</param>
        /// <returns><value>True</value> if the collection returned from GetStandardValues is an exhaustive list of possible values, otherwise <value>false</value>.</returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive, so the editor accepts only entries from the standard list, not free text.
            return true;
        }

        /// <summary>
        /// Returns whether this object supports a standard set of values that can be picked from a list.
        /// </summary>
        /// <param name="context">The context information.</param>
        /// <returns><value>True</value> if GetStandardValues should be called to find a common set of values the object supports, otherwise <value>false</value>.</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    /// <summary>
    /// Used to describe the UOMClass of the UOM that will be shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    sealed public class UOMClassAttribute : Attribute
    {

        // The property settings for this attribute.
        private string _uomClassName;

        // Constructor.
        public UOMClassAttribute(string uomClassName)
        {
            // Name of the UOMClass whose UOMs UOMTypeConverter offers for the marked property.
            _uomClassName = uomClassName;
        }

        // Accessor for the UOMClassName property.
        public string UOMClassName
        {
            get
            {
                return _uomClassName;
            }
        }
    }
}
