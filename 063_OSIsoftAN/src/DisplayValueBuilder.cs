using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using System;
using System.Globalization;
using System.Linq;

namespace OSIsoft.AN
{
    internal class DisplayValueBuilder
    {
        internal const int DefaultDisplayDigits = -5;

        /// <summary>
        /// Uses the list separator for the current culture to define the separator for items lists. If the
        /// list separator equals the current decimal separator, the ';' character will be used as a fallback.
        /// </summary>
        public static string ListSeparator =>
            CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(CultureInfo.CurrentCulture.TextInfo.ListSeparator)
                ? ";" // fallback
                : CultureInfo.CurrentCulture.TextInfo.ListSeparator;

        /// <summary>
        /// A null value yields only the noValue text with no timestamp and no items.
        /// </summary>
        public static DisplayValue GetNestedDisplayValue(AFValue value, string noValue = "-", bool includeUom = true, int? displayDigits = null)
        {
            if (value == null) { return new DisplayValue { Value = noValue }; }

            // when receiving timestamps from analytics, it's common that we have an arrays of tiemstamps instead of a single one
            // we need to get and iterate through the array in that case
            var workingValue = value;
            var isArray = value.IsArray();

            if (isArray && !value.IsAFValueArray())
            {
                // Primitive arrays are wrapped so every element becomes an AFValue with the
                // parent's timestamp and UOM, which lets both branches below treat items the same
                // way.
                workingValue = new AFValue(((Array)value.Value).OfType<object>().Select(o => new AFValue(o, value.Timestamp, value.UOM)).ToArray(), value.Timestamp, value.UOM);
            }

            var nestedValue = new DisplayValue
            {
                Value = isArray
                    ? GetDisplayString(workingValue.Value as AFValue[], noValue, includeUom)
                    : GetDisplayString(workingValue, noValue, includeUom, displayDigits),
                Timestamp = workingValue.Timestamp != AFTime.MinValue ? workingValue.Timestamp : (AFTime?)null, // If the timestamp isn't set, it will have the MinValue
                Items = isArray
                    ? ((AFValue[])workingValue.Value).Select(val => GetNestedDisplayValue(val, noValue, includeUom, displayDigits))
                    : Enumerable.Empty<DisplayValue>()
            };            

            return nestedValue;
        }

        public static string GetDisplayString(AFValue[] values, string noValue = "-", bool includeUom = true)
        {
            // Null and empty arrays both render as "[]".
            if (values == null || values.Length == 0) { return "[]"; }
            
            string strVal;
            // When any element is itself an array, nesting is not expanded and the result is
            // "[...]".
            if (values.Any(v => v.IsArray()))
            {
                // when the value is an array of (arrays of ...), show [...]
                strVal = "...";
            }
            else if (values.Length > 3)
            {
                // when the value is an array of 4 or more values, show [first, ..., last]
                strVal = $"{GetDisplayString(values[0], noValue, includeUom)}{ListSeparator} ...{ListSeparator} {GetDisplayString(values[values.Length - 1], noValue, includeUom)}";
            }
            else
            {
                // when the value is and array of 3 or less values, show [value, value, value]
                strVal = $"{string.Join($"{ListSeparator} ", values.Select(v => GetDisplayString(v, noValue, includeUom)))}";
            }

            return $"[{strVal}]";            
        }

        public static string GetDisplayString(AFValue value, string noValue = "-", bool includeUom = true, int? displayDigits = null)
        {               
            if (value != null)
            {
                // The unit comes from the original value, because GetConvertedValue returns a copy
                // with no UOM.
                var uom = (value.UOM != null && includeUom) ? $" {value.UOM.Abbreviation}" : string.Empty;

                // round it for a better UI display
                value = GetConvertedValue(value, displayDigits);

                string valueString;
                if (value.Value == null)
                {
                    // null values are treated as "-"
                    valueString = noValue;
                }
                else if (value.Value is double || value.Value is float)
                {
                    // G5 caps the output at five significant digits; 123456.7 becomes
                    // "1.2346E+05".
                    valueString = Convert.ToDouble(value.Value).ToString("G5");
                }
                else if (value.Value is Exception e)
                {
                    // when the value is an error, show the error message
                    valueString = e.Message;
                }
                else if (value.Value is AFValue[] values)
                {
                    // when the value is an array, nest it
                    return GetDisplayString(values, noValue, includeUom); // This is equivalent to iterating nested items
                }
                else
                {
                    // any other value is displayed as a string
                    valueString = $"{value.Value}";
                }

                return $"{valueString}{uom}";
            }
            // when value is null, "-" is used
            return noValue;
        }

        /// <summary>
        /// Escapes the specified text for the purpose of searializing it to a human-readable, delimited format.
        /// </summary>
        public static string Escape(string text)
        {
            string wrapQuotes(string str)
            {
                if (!str.Contains('"')) { return str; }
                return str.Replace("\"", "\"\""); // wrap existing double quotes with quotes
            }

            string cleanse(string str)
            {
                // Null input stays null instead of becoming an empty field.
                if (str == null) { return null; }
                // Quote if there is a formatting
                if (!str.Contains(ListSeparator) && str.IndexOfAny(new[] { '\r', '\n', '"' }) == -1) { return str; }
                // Quotes are doubled before wrapping; a"b becomes "a""b".
                return $"\"{wrapQuotes(str)}\""; // wrap existing double quotes with quotes and then wrap everything with quotes            
            }

            return cleanse(text);
        }

        /// <summary>
        /// Return a safe display value. Accessing display digits may throw an exception if it fails to convert a value
        /// to a string format. When we get a Min or Max value, it might be a struct, or it might be a single value,
        /// and we need to handle both cases.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="displayDigits"></param>
        /// <returns></returns>
        public static AFValue GetConvertedValue(AFValue value, int? displayDigits)
        {
            // Bad, null, error and array values are passed through untouched, since DisplayValue
            // would fail or lose their meaning.
            if (value != null && value.IsGood && value.Value != null && !(value.Value is Exception) && !value.IsArray())
            {
                return GetDisplayValueSafe(value, displayDigits);
            }
            else
            {
                return value;
            }
        }

        public static int? GetDisplayDigitsSafe(IAFAttribute attributeOrTemplate)
        {
            int? displayDigits = null;
            if (attributeOrTemplate is AFAttributeTemplate aft)
            {
                try
                {
                    // Calls go through a separate method so a missing member surfaces as a
                    // catchable exception here rather than failing this method.
                    displayDigits = GetDisplayDigitsUnSafe(aft);
                }
                catch (MissingMethodException) { }
            }
            else if (attributeOrTemplate is AFAttribute af)
            {
                try
                {
                    displayDigits = GetDisplayDigitsUnSafe(af);
                }
                catch (MissingMethodException) { }
            }

            return displayDigits;
        }

        private static int? GetDisplayDigitsUnSafe(IAFAttribute attributeOrTemplate)
        {
            if (attributeOrTemplate is AFAttributeTemplate aft)
            {
                return aft.DisplayDigits;
            }
            else if (attributeOrTemplate is AFAttribute af)
            {
                return af.DisplayDigits;
            }
            return null;
        }

        private static AFValue GetDisplayValueSafe(AFValue value, int? displayDigits)
        {
            var result = value;
            try
            {
                // this forces a copy of the AFvalue, just in case any undesired cast ends up preventing from re-calculating the AFValue
                result = new AFValue(GetDisplayValueUnSafe(value, displayDigits), value.Timestamp, null, value.Status);
            }
            catch (MissingMethodException) { }

            return result;
        }

        /// <summary>
        /// Get the display value. This function also catches the scenario in which
        /// display digits for PI points is too large.
        /// </summary>
        /// <param name="value">The AFValue input</param>
        /// <param name="displayDigits">The number of display digits.</param>
        /// <returns></returns>
        private static string GetDisplayValueUnSafe(AFValue value, int? displayDigits)
        {
            int? configuredDisplayDigits = null;
            var attribute = value.Attribute;
            if (attribute != null)
            {
                configuredDisplayDigits = GetDisplayDigitsSafe(value.Attribute);
            }

            // Get the effective display digits =>
            // 1. Use the display digits specified if its null then
            // 2. Use the display digits from the PI Point config if its null then
            // 3. Use the DefaultDisplayDigits
            configuredDisplayDigits = configuredDisplayDigits ?? DefaultDisplayDigits;

            return displayDigits == null ? value.DisplayValue(configuredDisplayDigits.Value) : value.DisplayValue(displayDigits.Value);
        }
    }
}
