using System;

namespace OSIsoft.AF.UnitsOfMeasure
{

    /// <summary>
    /// Specifies a UOMClass to restrict displayed UOMs with a UOMTypeConverter.
    /// </summary>
    /// <remarks>The UOM property editor replaces the UOM with the unknown UOM if that is
    /// what is configured for that attribute, so this attribute has no effect with that custom
    /// UOM property editor.</remarks>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UOMClassAttribute : Attribute
    {
        /// <summary>
        /// Constructor to specify the UOM class.
        /// </summary>
        /// <param name="uomClassName">The UOM class name.</param>
        public UOMClassAttribute(string uomClassName)
        {
            // Stored as given. UOMTypeConverter looks the name up among the UOM classes and lists
            // all UOMs when no class matches.
            this._uomClassName = uomClassName;
        }

        /// <summary>
        /// Gets the UOM class name for display.
        /// </summary>
        public string UOMClassName
        {
            get { return this._uomClassName; }
        }

        string _uomClassName;
    }
}
