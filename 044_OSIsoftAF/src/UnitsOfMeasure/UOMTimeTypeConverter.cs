using System;
using System.ComponentModel;
using System.Globalization;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UnitsOfMeasure
{
    /// <summary>
    /// Like UOMTypeConverter, but it always offers the UOMs of the class containing the "s" UOM,
    /// and it requires a non-null context.
    /// </summary>
    public class UOMTimeTypeConverter : TypeConverter
    {
        /// <summary>
        /// Abbreviation used to find the time class in the UOM database. If no UOM has this
        /// abbreviation, no standard values are offered.
        /// </summary>
        private const string ksUOMTTCSecondAbbreviation = "s";

        /// <summary>
        /// Initializes a new instance of the <see cref="UOMTimeTypeConverter"/> class.
        /// </summary>
        public UOMTimeTypeConverter() : base()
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

            // Unlike UOMTypeConverter, a null context is an error here rather than a fall-through
            // to the base converter.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (value is string)
            {
                // Convert data code to real AFUOM.
                AFObject af = context.Instance as AFObject;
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
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            AFObject af = context.Instance as AFObject;
            UOMDatabase uomDb = (af == null || af.PISystem == null) ? null : af.PISystem.UOMDatabase;

            if (uomDb != null)
            {
                // Time underlying phenomena is Second.
                UOM uomTimeSecond = uomDb.UOMs[ksUOMTTCSecondAbbreviation];
                if (uomTimeSecond != null)
                {
                    UOMClass uomClass = uomTimeSecond.Class;

                    if (uomClass != null)
                    {
                        return new TypeConverter.StandardValuesCollection(uomClass.UOMs);
                    }
                }
            }
            // Reached when there is no PISystem, no "s" UOM or no class; the base returns null, so
            // the drop-down is empty.
            return base.GetStandardValues(context);
        }

        /// <summary>
        /// Returns whether the collection of standard values returned from GetStandardValues is an exclusive list.
        /// </summary>
        /// <param name="context">The context information.</param>
        /// <returns><value>True</value> if the collection returned from GetStandardValues is an exhaustive list of possible values, otherwise <value>false</value>.</returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive, so only units from the time class can be chosen.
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
}
