using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	// AFUIEnumConverter controls how AF enums are displayed in UI. It looks up enum strings
	// in the AF UI resource files.

	// We use a custom converter rather than a custom type converter attribute because our
	// conversion depends on the current culture (i.e., language), which is known only at
	// runtime. The TypeConverterAttribute at runtime only support one converter
	// per enum type.

	internal class AFUIEnumConverter : EnumConverter
	{
		/// <summary>
		/// Maps displayed text to enum value for one culture.
		/// </summary>
		private class LookupTable : Dictionary<string, object>
		{
		}

		public AFUIEnumConverter(Type type) :
			base(type)
		{
			// Determine if this is a flag enum.
			object[] attrs = type.GetCustomAttributes(typeof(FlagsAttribute), /*inherit*/true);
			_isFlagEnum = attrs.Length > 0;
			if (_isFlagEnum)
				_flagValues = Enum.GetValues(EnumType);
		}

		private LookupTable GetLookupTable(CultureInfo culture)
		{
			LookupTable table = null;
			if (culture == null)
				culture = CultureInfo.CurrentCulture;
			culture = GetCulture(culture);
			// Tables are built once per culture and cached; two values with the same text would
			// make Add throw.
			if (!_languageTables.TryGetValue(culture, out table))
			{
				table = new LookupTable();
				foreach (object value in GetStandardValues())
				{
					string text = GetValueText(culture, value);
					if (text != null)
						table.Add(text, value);
				}
				_languageTables.Add(culture, table);
			}
			return table;
		}

		private static string GetValueText(CultureInfo culture, object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			Type type = value.GetType();
			// Resource key has the form ENUM_<type>_<value>, for example ENUM_Color_Red; without a
			// resource the plain enum name is used.
			string key = String.Format(CultureInfo.InvariantCulture, "ENUM_{0}_{1}", type.Name, value.ToString());
			culture = GetCulture(culture);
			string text = Resources.ResourceManager.GetString(key, culture);
			if (text == null)
				text = value.ToString();
			return text;
		}

		private static CultureInfo GetCulture(CultureInfo culture)
		{
			// The language may have changed. Clear these values so AFUIEnumConverter will look for the new language.
			if (mUICultureChecked)
			{
				CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentUICulture;
				if (!String.Equals(ci == null ? null : ci.Name, mLastUICulture, StringComparison.Ordinal))
				{
					mUICultureChecked = false;
					mUICulture = null;
				}
			}

			if (mUICultureChecked && mUICulture != null)
			{
				return mUICulture;
			}

			if (mUICultureChecked)
			{
				return culture;
			}

			try
			{
				CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentUICulture;
				mLastUICulture = (ci == null ? null : ci.Name);

				// The culture prop on converter is the culture the converter was CONSTRUCTED with.
				// Since we create our enum converters at XAML markup compile time every enum will
				// be formatted with the same culture which may be different from what is set up for the app.
				// Try to check the UICulture info and use it. We only have to check the first time, if
				// the current culture is equal to the Thread.CurrentThread.UICulture then negligible perf
				// hit because no extra lookups. Things get a little more complicated if the user happens
				// to change the language in between.
				CultureInfo threadCurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				// The UI culture is cloned and used only when it differs from the thread culture;
				// otherwise the caller's culture is kept.
				if (ci != null && !object.Equals(ci, threadCurrentCulture))
				{
					mUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture.Clone() as CultureInfo;
					return mUICulture;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// Set even after an exception, so detection runs once per UI culture change.
				mUICultureChecked = true;
			}

			return culture;
		}

		private static bool IsSingleBitValue(UInt64 value)
		{
			if (value == 0)
				return false;
			if (value == 1)
				return true;
			// Power-of-two test: 8 & 7 is 0, so 8 is one bit; 6 & 5 is 4, so 6 is not.
			return (value & (value - 1)) == 0;
		}

		private static UInt64 ConvertFlagValue(object flagValue)
		{
			try
			{
				return Convert.ToUInt64(flagValue, CultureInfo.CurrentCulture);
			}
			catch
			{
			}
			try
			{
				// Negative underlying values fail the unsigned conversion and are reinterpreted
				// bit for bit, so -1 becomes all bits set.
				return (UInt64)Convert.ToInt64(flagValue, CultureInfo.CurrentCulture);
			}
			catch
			{
			}
			return 0;
		}

		private string GetFlagValueText(CultureInfo culture, object value)
		{
			// Defined values, including named combinations, use their own text; other values are
			// spelled out as single-bit names.
			if (Enum.IsDefined(value.GetType(), value))
				return GetValueText(culture, value);

			UInt64 u64Value = ConvertFlagValue(value);
			string text = null;
			foreach (object flagValue in _flagValues)
			{
				UInt64 u64FlagValue = ConvertFlagValue(flagValue);
				if (IsSingleBitValue(u64FlagValue) && (u64FlagValue & u64Value) == u64FlagValue)
				{
					string flagText = GetValueText(culture, flagValue);
					if (text == null)
					{
						text = flagText;
					}
					else
					{
						text = AFUISupport.FormatString("{0}, {1}", text, flagText);
					}
				}
			}
			return text;
		}

		private object GetValue(CultureInfo culture, string text)
		{
			LookupTable table = GetLookupTable(culture);
			object value = null;
			table.TryGetValue(text, out value);
			return value;
		}

		private object GetFlagValue(CultureInfo culture, string text)
		{
			LookupTable table = GetLookupTable(culture);
			string[] flagNames = text.Split(new char[] { ',' });
			UInt64 u64FlagValue = 0;
			for (int i = 0; i < flagNames.Length; i++)
			{
				object flagValue = null;
				string flagName = flagNames[i].Trim();
				// Any unknown name makes the whole text unmatched, so ConvertFrom falls back to
				// the base parser.
				if (!table.TryGetValue(flagName, out flagValue))
					return null;
				u64FlagValue |= ConvertFlagValue(flagValue);
			}
			return Enum.ToObject(EnumType, u64FlagValue);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string s = value as string;
			if (s != null)
			{
				object v = _isFlagEnum ? GetFlagValue(culture, s) : GetValue(culture, s);
				if (v == null)
				{
					v = base.ConvertFrom(context, culture, value);
				}
				return v;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value != null && destinationType == typeof(string))
			{
				if (!_isFlagEnum)
					return GetValueText(culture, value);
				else
					return GetFlagValueText(culture, value);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		private Dictionary<CultureInfo, LookupTable> _languageTables = new Dictionary<CultureInfo, LookupTable>();
		private bool _isFlagEnum;
		private Array _flagValues;
		private static CultureInfo mUICulture;
		//CultureInfo does not implement IEquatable, so we need to use string here.
		private static string mLastUICulture;
		private static bool mUICultureChecked;

		public static string ConvertToString(Enum value)
		{
			return TypeDescriptor.GetConverter(value.GetType()).ConvertToString(value);
		}
	}
}
