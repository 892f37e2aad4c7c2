/*
 * Lets property editors turn typed text into a unit of measure and offer a drop-down of units to
 * choose from. Both are resolved against the UOM database of the PISystem that owns the AFObject
 * being edited. A property can carry UOMClassAttribute to narrow the list to a single UOM class.
 * When the context holds no such object, or the object has no PISystem, calls fall back to the
 * base TypeConverter.
 */
namespace OSIsoft.AF.UnitsOfMeasure
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    public class UOMTypeConverter : TypeConverter
    {
        public UOMTypeConverter()
            : base()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                var targetObject = context != null ? context.Instance as AFObject : null;
                if (targetObject != null && targetObject.PISystem != null)
                {
                    // The text is resolved by name through the UOMs collection of the edited
                    // object's PISystem.
                    return targetObject.PISystem.UOMDatabase.UOMs[text];
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var targetObject = context != null ? context.Instance as AFObject : null;
            var piSystem = targetObject != null ? targetObject.PISystem : null;
            if (piSystem != null)
            {
                var uomAttribute = context != null ? context.PropertyDescriptor.Attributes[typeof(UOMClassAttribute)] as UOMClassAttribute : null;
                if (uomAttribute != null)
                {
                    var uomClass = piSystem.UOMDatabase.UOMClasses[uomAttribute.UOMClassName];
                    // If the named class is not found, the full UOM list below is offered instead
                    // of an empty one.
                    if (uomClass != null)
                    {
                        return new StandardValuesCollection(uomClass.UOMs);
                    }
                }

                return new StandardValuesCollection(piSystem.UOMDatabase.UOMs);
            }

            return base.GetStandardValues(context);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive means editors offer only the listed units and no free text.
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    /// <summary>
    /// Names the UOM class that GetStandardValues uses to narrow the offered units for the property
    /// carrying this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UOMClassAttribute : Attribute
    {
        private string _uomClassName;

        public UOMClassAttribute(string uomClassName)
        {
            _uomClassName = uomClassName;
        }

        public string UOMClassName
        {
            get
            {
                return _uomClassName;
            }
        }
    }
}
