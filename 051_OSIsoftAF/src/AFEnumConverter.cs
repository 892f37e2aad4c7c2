using System;
using System.ComponentModel;
using System.Globalization;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF;

/// <summary>
/// Shows the members of an AF enumeration by their localized text, read from the resource
/// "ENUM_&lt;type&gt;_&lt;member&gt;"; a member without such a resource shows its own name. Text is
/// converted back to the member it shows, and member names are always accepted as well.
/// </summary>
public class AFEnumConverter : EnumConverter
{
    /// <summary>
    /// Creates a converter for the enumeration <paramref name="type"/>.
    /// </summary>
    public AFEnumConverter(Type type)
        : base(type)
    {
    }

    /// <summary>
    /// Converts an enumeration value to its text when a string is asked for.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string) && value is Enum enumValue && enumValue.GetType() == EnumType)
        {
            return ConvertToString(enumValue, culture);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Converts the text of a member (or of several flag members joined with commas) back to
    /// the enumeration value; anything else is parsed by <see cref="EnumConverter"/>.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value is string text)
        {
            bool isFlags = EnumType.IsDefined(typeof(FlagsAttribute), false);
            string[] parts = isFlags ? text.Split(',') : new[] { text };
            ulong bits = 0;
            bool allFound = true;
            foreach (string part in parts)
            {
                object found = FindByText(part.Trim(), culture);
                if (found == null)
                {
                    allFound = false;
                    break;
                }
                bits |= ToUInt64(found);
            }
            if (allFound)
            {
                return Enum.ToObject(EnumType, bits);
            }
        }
        return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Returns the text of <paramref name="value"/> in the resources' culture.
    /// </summary>
    internal static string ConvertToString(Enum value)
    {
        return ConvertToString(value, null);
    }

    private static string ConvertToString(Enum value, CultureInfo culture)
    {
        if (value == null)
        {
            return string.Empty;
        }
        Type type = value.GetType();
        if (Enum.IsDefined(type, value) || !type.IsDefined(typeof(FlagsAttribute), false))
        {
            return GetText(type, DeclaredName(value), culture);
        }

        // An undefined combination of flags is spelled out member by member.
        ulong bits = ToUInt64(value);
        string text = null;
        foreach (object member in Enum.GetValues(type))
        {
            ulong memberBits = ToUInt64(member);
            if (memberBits != 0 && (memberBits & (memberBits - 1)) == 0 && (bits & memberBits) == memberBits)
            {
                string memberText = GetText(type, DeclaredName((Enum)member), culture);
                text = text == null ? memberText : text + ", " + memberText;
                bits &= ~memberBits; // aliases of the same flag are named once
            }
        }
        return text ?? value.ToString();
    }

    /// <summary>
    /// The first declared name of the member, so a value that later aliases share (names other SDK
    /// versions use) keeps the name and the text it had before the aliases were added.
    /// </summary>
    internal static string DeclaredName(Enum value)
    {
        Type type = value.GetType();
        foreach (System.Reflection.FieldInfo field in type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
        {
            if (value.Equals(field.GetValue(null)))
            {
                return field.Name;
            }
        }
        return value.ToString();
    }

    private static string GetText(Type type, string name, CultureInfo culture)
    {
        string key = string.Format(CultureInfo.InvariantCulture, "ENUM_{0}_{1}", type.Name, name);
        return Resources.ResourceManager.GetString(key, culture ?? Resources.Culture) ?? name;
    }

    private object FindByText(string text, CultureInfo culture)
    {
        foreach (object member in Enum.GetValues(EnumType))
        {
            string name = DeclaredName((Enum)member);
            if (string.Equals(GetText(EnumType, name, culture), text, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(name, text, StringComparison.OrdinalIgnoreCase))
            {
                return member;
            }
        }
        return null;
    }

    private static ulong ToUInt64(object value)
    {
        // Negative underlying values keep their bits.
        return Type.GetTypeCode(Enum.GetUnderlyingType(value.GetType())) switch
        {
            TypeCode.Int64 or TypeCode.Int32 or TypeCode.Int16 or TypeCode.SByte => (ulong)Convert.ToInt64(value, CultureInfo.InvariantCulture),
            _ => Convert.ToUInt64(value, CultureInfo.InvariantCulture),
        };
    }
}
