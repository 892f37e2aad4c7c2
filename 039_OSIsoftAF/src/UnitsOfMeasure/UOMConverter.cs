using System;
using System.ComponentModel;
using System.Globalization;

namespace OSIsoft.AF.UnitsOfMeasure
{
	#region UOM TypeConverter

	/// <summary>
	/// <para>
	/// UOMTypeConverter is a default TypeConverter for UOM type properties. This class can be inherited
	/// if you want to customize the UI for UOM properties with your own type converter.
	/// </para>
	/// <para>
	/// If UOMTypeConverter encounters a property of type UOM that declares a UOMClassAttribute attribute,
	/// and the UOMClassAttribute declares a UOM class, GetStandardValues will only return standard UOM values
	/// within the specified UOM class. If the UOMClassAttribute has no UOM class, GetStandardValues will
	/// return all standard UOM values.
	/// </para>
	/// <para>
	/// If UOMTypeConverter does not find any UOMClassAttribute, GetStandardValues will return the standard
	/// UOM list for all UOMs.
	/// </para>
	/// <para>
	/// Note that UOMTypeConverter disregards class of the UOM value being edited. If you want to only return
	/// compatible UOMs, you should create a new type converter that inherits from UOMTypeConverter and override
	/// the GetStandardValues function to filter the UOM values.
	/// </para>
	/// </summary>
	public class UOMTypeConverter : TypeConverter
	{
		/// <summary>Creates a new <see cref="UOMTypeConverter"/> type converter instance.</summary>
		public UOMTypeConverter() : base()
		{
		}
		
		/// <summary>
		/// Determines if type converter can perform conversion from from another type.
		/// </summary>
		/// <param name="context">
		/// A collection of additional contextual information, about the environment
		/// from which we are being called.
		/// </param>
		/// <param name="sourceType">
		/// Type we are being called to convert from. 
		/// </param>
		/// <returns>
		/// true if the converter can convert from this type to UOM; otherwise, false.
		/// </returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Only strings are accepted. A UOM is looked up by its text, so the converter has
			// nothing to work from for any other source type.
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Convert value (string) to UOM type.
		/// </summary>
		/// <param name="context">
		/// A collection of additional contextual information, including access to the
		/// actual PISystem that contains the UOM objects.
		/// </param>
		/// <param name="culture">Current culture</param>
		/// <param name="value">object value to convert</param>
		/// <exception cref="System.ArgumentException">
		/// When the input value is a string, but the value is not a valid
		/// UOM value.
		/// </exception>
		/// <returns>UOM value</returns>
		public override Object ConvertFrom(ITypeDescriptorContext context,
											CultureInfo culture,
											Object value)
		{
			string strValue = value as string;
			if (strValue != null)
			{
				// context can be null when the converter is called outside a property grid. The
				// edited object must be an AFObject, because that is the only route to a PISystem.
				AFObject af = context != null ? context.Instance as AFObject : null;
				if (af != null && af.PISystem != null)
					return af.PISystem.UOMDatabase.UOMs[strValue];
			}
			// This is reached for non-strings or when no PISystem is available. The base
			// TypeConverter throws NotSupportedException here, rather than returning null.
			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Overrides GetStandardValues to get the list of UOM objects from the database.
		/// </summary>
		/// <param name="context">For certain scenarios, this parameter must contain additional
		/// information, such as the UOMClass property.
		/// </param>
		/// <returns>
		/// A <see cref="StandardValuesCollection"/> that holds a standard set
		/// of valid values.
		/// </returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			AFObject af = context != null ? context.Instance as AFObject : null;
			PISystem pisys = af != null ? af.PISystem : null;
			if (pisys != null)
			{
				UOMClassAttribute uomClassAttribute = context != null ? context.PropertyDescriptor.Attributes
							[typeof(UOMClassAttribute)] as UOMClassAttribute : null;
				// If the property has no UOMClassAttribute, the full list is offered.
				if (uomClassAttribute != null)
				{
					// get default UOM's for the UOM class specified by the attribute. 
					UOMClass	uomClass = pisys.UOMDatabase.UOMClasses[uomClassAttribute.UOMClassName];
					// If the named class is not found, the code does not return an empty list. It
					// falls through and offers every UOM.
					if (uomClass != null)
						return new StandardValuesCollection(uomClass.UOMs);
				}
				// no UOM class specified: return all UOMs.
				return new StandardValuesCollection(pisys.UOMDatabase.UOMs);
			}
			// Without a PISystem there is no list to build. The base implementation returns null,
			// so the grid shows no drop-down values.
			return base.GetStandardValues(context);
		}

		/// <summary>
		/// This type converter returns standard values collection. Drop down box will
		/// not allow the user to enter custom values.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Returning true limits the grid to a drop-down list with no free text. This means
			// ConvertFrom only ever receives names taken from GetStandardValues.
			return true;
		}

		/// <summary>
		/// GetStandardValuesSupported implementation returns true. PropertyGrid will call
		/// GetStandardValues to get a list of supported values and will display the list in
		/// in a drop down box.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
	#endregion

	#region UOM Class Attribute
	/// <summary>
	/// The UOMClassAttribute can be used to identify the class of UOM expected for a UOM property.
	/// UOMTypeConverter uses the UOMClassAttribute to filter the UOM standard values list.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class UOMClassAttribute : Attribute
	{
		string _uomClassName;

		/// <summary>
		/// Specify the UOM class for UOMTypeConverter to use when generating standard UOM list.
		/// </summary>
		/// <param name="uomClassName">UOM class name</param>
		public UOMClassAttribute(string uomClassName)
		{
			// This name is matched against the PISystem's UOMClasses. If the lookup yields null,
			// the converter falls back to listing all UOMs.
			_uomClassName = uomClassName;
		}
		
		/// <summary>The UOM class name.</summary>
		public string UOMClassName { get { return _uomClassName; } }
	}
	#endregion
}
