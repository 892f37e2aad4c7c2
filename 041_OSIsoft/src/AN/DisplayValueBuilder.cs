/*
 * Formats AFValue data, including arrays of values, into short display strings and into
 * DisplayValue trees. Scalars pass through GetConvertedValue, which asks AF for display-digit
 * formatting, and then through GetDisplayString, which appends the unit abbreviation. Arrays are
 * summarized in brackets and abbreviated beyond three items. The compatibility region catches
 * MissingMethodException so that, when the AF members it calls are absent, values keep their raw
 * formatting.
 */
using System;
using System.Globalization;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AN
{
    internal class DisplayValueBuilder
    {
        internal const int DefaultDisplayDigits = -5;

        public static string ListSeparator
        {
            get
            {
                // Uses the culture's list separator unless it equals the decimal separator, where
                // a number such as 1,5 could not be told apart from two items, so ";" is used
                // instead.
                if (!CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(CultureInfo.CurrentCulture.TextInfo.ListSeparator))
                {
                    return CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                }
                else
                {
                    // If conflict, just default to semi-colon
                    return ";";
                }
            }
        }

        public static DisplayValue GetNestedDisplayValue(AFValue value, string noValue = "-", bool includeUom = true, int? displayDigits = null)
        {
            if (value == null)
            {
                return new DisplayValue { Value = noValue };
            }

            AFValue convertedValue = value;
            bool isArray = value.IsArray();
            // Arrays of plain objects are wrapped so each element becomes an AFValue sharing the
            // parent's timestamp and unit; OfType<object> drops null elements, so a three-element
            // array holding one null yields two items.
            if (isArray && !value.IsAFValueArray())
            {
                convertedValue = new AFValue(((System.Array)value.Value).OfType<object>().Select((object o) => new AFValue(o, value.Timestamp, value.UOM)).ToArray(), value.Timestamp, value.UOM);
            }

            // The array summary is built without displayDigits, and Items is a deferred Select, so
            // child DisplayValues are rebuilt each time the sequence is enumerated. A MinValue
            // timestamp is treated as absent.
            return new DisplayValue
            {
                Value = isArray ? GetDisplayString(convertedValue.Value as AFValue[], noValue, includeUom) : GetDisplayString(convertedValue, noValue, includeUom, displayDigits),
                Timestamp = convertedValue.Timestamp == AFTime.MinValue ? (AFTime?)null : convertedValue.Timestamp,
                Items = isArray ? (convertedValue.Value as AFValue[]).Select(val => GetNestedDisplayValue(val, noValue, includeUom, displayDigits)) : Enumerable.Empty<DisplayValue>(),
            };
        }

        public static string GetDisplayString(AFValue[] values, string noValue = "-", bool includeUom = true)
        {
            if (values == null || values.Length == 0)
            {
                return $"[]";
            }

            // Nested arrays are not expanded; any inner array collapses the whole summary to
            // "[...]".
            if (values.Any(v => v.IsArray()))
            {
                return $"[...]";
            }

            string displayValue;
            // With a comma separator, five values displaying as a through e give "[a, ..., e]",
            // while three give "[a, b, c]".
            if (values.Length > 3)
            {
                displayValue = $"{GetDisplayString(values[0], noValue, includeUom)}{ListSeparator} ...{ListSeparator} {GetDisplayString(values[values.Length - 1], noValue, includeUom)}";
            }
            else
            {
                displayValue = $"{string.Join($"{ListSeparator} ", values.Select(v => GetDisplayString(v, noValue, includeUom)))}";
            }

            return $"[{displayValue}]";
        }

        public static string GetDisplayString(AFValue value, string noValue = "-", bool includeUom = true, int? displayDigits = null)
        {
            if (value == null)
            {
                return noValue;
            }

            string displayValue;
            //Calculate UOM if value will be displayed
            string uom;
            // The unit is read before conversion because GetDisplayValueSafe returns a value with
            // no UOM.
            if (value.UOM == null || !includeUom)
            {
                uom = string.Empty;
            }
            else
            {
                uom = $" {value.UOM.Abbreviation}";
            }

            value = GetConvertedValue(value, displayDigits);

            if (value.Value == null)
            {
                displayValue = noValue;
            }
            else if (value.Value is double || value.Value is float) //Round doubles and floats for output
            {
                // Reached when conversion left a double or float untouched, such as for a non-good
                // status; G5 keeps five significant digits, so 3.14159265 shows as 3.1416.
                displayValue = Convert.ToDouble(value.Value).ToString("G5"); //Round floats/doubles to 5 significant digits
            }
            else if (value.Value is System.Exception)
            {
                displayValue = (value.Value as Exception).Message;
            }
            else if (value.Value is AFValue[])
            {
                // An AFValue[] payload is shown through the array overload, and no unit is
                // appended.
                return GetDisplayString(value.Value as AFValue[], noValue, includeUom);
            }
            else
            {
                displayValue = $"{value.Value}";
            }

            return $"{displayValue}{uom}";
        }

        public static string Escape(string text)
        {
            string wrapQuotes(string str)
            {
                if (!str.Contains("\""))
                {
                    return str;
                }

                return str.Replace("\"", "\"\"");
            }

            string cleanse(string str)
            {
                // Null passes through; text containing the list separator, a carriage return, a
                // line feed or a quote is wrapped in quotes with inner quotes doubled, so a"b
                // becomes "a""b".
                if (str == null || (!str.Contains(ListSeparator) && str.IndexOfAny(new char[] { '\r', '\n', '"' }) == -1))
                {
                    return str;
                }

                return $"\"{wrapQuotes(str)}\"";
            }

            return cleanse(text);
        }

        public static AFValue GetConvertedValue(AFValue value, int? displayDigits)
        {
            // Only good, non-null, non-exception, non-array values are reformatted; all others are
            // returned as given.
            if (value != null && value.IsGood && value.Value != null && !(value.Value is System.Exception) && !value.IsArray())
            {
                return GetDisplayValueSafe(value, displayDigits);
            }

            return value;
        }

        #region AF server compatibility methods

        public static int? GetDisplayDigitsSafe(IAFAttribute attributeOrTemplate)
        {
            int? displayDigits = null;
            if (attributeOrTemplate is AFAttributeTemplate)
            {
                // A MissingMethodException from the DisplayDigits lookup leaves the result null,
                // as does any other IAFAttribute type.
                try
                {
                    displayDigits = GetDisplayDigitsUnSafe((AFAttributeTemplate)attributeOrTemplate);
                }
                catch (MissingMethodException)
                {
                }
            }
            else if (attributeOrTemplate is AFAttribute)
            {
                try
                {
                    displayDigits = GetDisplayDigitsUnSafe((AFAttribute)attributeOrTemplate);
                }
                catch (MissingMethodException)
                {
                }
            }

            return displayDigits;
        }

        private static int? GetDisplayDigitsUnSafe(IAFAttribute attributeOrTemplate)
        {
            if (attributeOrTemplate is AFAttributeTemplate)
            {
                return ((AFAttributeTemplate)attributeOrTemplate).DisplayDigits;
            }

            if (attributeOrTemplate is AFAttribute)
            {
                return ((AFAttribute)attributeOrTemplate).DisplayDigits;
            }

            return null;
        }

        private static AFValue GetDisplayValueSafe(AFValue value, int? displayDigits)
        {
            AFValue displayValue = value;
            try
            {
                // The new value keeps timestamp and status but holds the display string with no
                // unit; if the DisplayValue call is missing, the original value is kept.
                displayValue = new AFValue(GetDisplayValueUnSafe(value, displayDigits), value.Timestamp, null, value.Status);
            }
            catch (MissingMethodException)
            {
            }

            return displayValue;
        }

        private static string GetDisplayValueUnSafe(AFValue value, int? displayDigits)
        {
            int? displayDigitsMin = null;

            if (value.Attribute != null)
            {
                displayDigitsMin = GetDisplayDigitsSafe(value.Attribute);
            }

            // An explicit displayDigits argument wins; otherwise the attribute's digits are used,
            // or -5 when there are none. The attribute lookup still runs when the argument is
            // given.
            displayDigitsMin = displayDigitsMin ?? DefaultDisplayDigits;

            if (displayDigits != null)
            {
                return value.DisplayValue(displayDigits.Value, null, false);
            }
            else
            {
                return value.DisplayValue(displayDigitsMin.Value, null, false);
            }
        }
        #endregion
    }
}
