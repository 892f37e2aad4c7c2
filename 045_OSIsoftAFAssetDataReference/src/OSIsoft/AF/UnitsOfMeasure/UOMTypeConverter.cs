using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.ComponentModel;
using System.Globalization;

namespace OSIsoft.AF.UnitsOfMeasure
{
    /// <summary>
    /// Provides a type converter to display UOM abbreviations and select UOM objects.
    /// </summary>
    /// <remarks>If used with the PISystem property editor, the property editor will not restrict displayed UOMs
    /// with the UOM class configured on the attribute configuration. This restriction is easily done in the attribute
    /// configuration property editor. However, this type converter and the UOMClass attribute may be useful with
    /// other custom objects that do not use the attribute configuration property editor. </remarks>
    public class UOMTypeConverter : TypeConverter
    {
        /// <summary>
        /// Constructor to create the UOMTypeConverter.
        /// </summary>
        public UOMTypeConverter() : base()
        {}

        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Strings are accepted so that a typed or picked abbreviation can become a UOM. Other
            // types go to the base.
            if (sourceType == typeof(string)) {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Attempts to return a UOM when converting a UOM abbreviation. All other types defer to the base.
        /// </summary>
        /// <param name="context">The type converter context.</param>
        /// <param name="culture">The culture information.</param>
        /// <param name="value">The value to convert.</param>
        /// <returns>A UOM if the value being converted is the UOM abbreviation.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A string is converted only when the context instance is an AFObject with a PISystem.
            // Otherwise it falls through to the base, which throws NotSupportedException for
            // strings.
            if (value is string valueString)
            {
                // Currently a only able to get UOM object in this context from the instance context object.
                if (context?.Instance is AFObject instance && instance.PISystem != null)
                {
                    // Use index lookups. Unit lookups by ID are faster but unit IDs are unstable.
                    return instance.PISystem.UOMDatabase.UOMs[valueString];

                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Provides a collection of UOMs which can be applied to the property represented by the descriptor.
        /// </summary>
        /// <param name="context">Type descriptor context information.</param>
        /// <returns>A collection of UOMs.</returns>
        /// <remarks>If there is a UOMClassAttribute defined, the values are limited to that class.</remarks>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Currently a only able to get UOM object in this context from the instance context object.
            AFObject parent = context?.Instance as AFObject;
            PISystem piSystem = parent?.PISystem;

            // Without a PISystem there is nothing to list, and the base returns null.
            if (piSystem != null)
            {
                // Whenever null is returned, the base is called.
                UOMClassAttribute uomClassAttr = context != null ? context.PropertyDescriptor.Attributes[typeof(UOMClassAttribute)] as UOMClassAttribute : null;

                if (uomClassAttr != null)
                {
                    // An unknown class name falls through to the full UOM list below.
                    UOMClass uomClass = piSystem.UOMDatabase.UOMClasses[uomClassAttr.UOMClassName];
                    if (uomClass != null)
                    {
                        return new TypeConverter.StandardValuesCollection(uomClass.UOMs);
                    }
                }

                return new TypeConverter.StandardValuesCollection(piSystem.UOMDatabase.UOMs);
            }

            return base.GetStandardValues(context);
        }

        /// <summary>
        /// Returns whether the collection of standard values returned from GetStandardValues is an exclusive list.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // The list is exclusive, so in a property grid only listed UOMs can be chosen.
            return true;
        }

        /// <summary>
        /// Returns whether this object supports a standard set of values that can be picked from a list.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Reported true even when no PISystem is reachable, in which case the list is null.
            return true;
        }
    }
}
