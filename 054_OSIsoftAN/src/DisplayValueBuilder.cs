using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace OSIsoft.AN
{
  /// <summary>
  /// Helper class for building the Value DisplayValue class for templates and elements
  /// Retrieves values and builds the right class structure
  /// </summary>
  internal class DisplayValueBuilder
    {
        /// <summary>
        /// Constant default number of Displaydigigts
        /// </summary>
        internal const int DefaultDisplayDigits = -5;

        #region [ TOP LEVEL PROPERTIES ]

        /// <summary>
        /// Platform specific ListSeparator also considering current culture
        /// </summary>
        public static string ListSeparator
      {
            // When the culture uses the same character for decimals and lists (for example a
            // comma), values like 1,5 would be ambiguous, so a semicolon is used instead.
            get
            {
                // Setting list separator null results in exception.
                if (!CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(CultureInfo.CurrentCulture.TextInfo.ListSeparator))
                {
                    return CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                }
                // Fallback separator for cultures whose decimal and list separators collide.
                return ";";
            }
        }
        #endregion

        /// <summary>
        /// Recursive method to build up Hierarchical Display Values. 
        /// Data in System Values will be available for both templates  (as definition) and elements (as a value retrieved from the analysis)
        /// Any nested arrays will precent the recusion to go down
        /// </summary>
        /// <param name="value">A Value (can nested)</param>
        /// <param name="noValue">Implementation choice</param>
        /// <param name="includeUom">Append Unit of Measure</param>
        /// <param name="displayDigits">number of digits to convert the value to, -5 for original. Null = the absence of displaydigits</param>
        /// <returns></returns>
        public static DisplayValue GetNestedDisplayValue(AFValue value,
                        string noValue = "-", bool includeUom = true, int? displayDigits = null)
        {
            // A missing value yields a leaf showing the noValue text, with no timestamp and no
            // items.
            if (value == null)
            {
                return new DisplayValue { Value = noValue };
            }

            // in case a value is a simple array we take the individual values to generate arrays of strings
            AFValue arrayValue = value;
            // Arrays of AFValue are used as they are; arrays of plain objects are wrapped first so
            // both kinds go through the same path.
            bool isArray = DisplayValueHelper.IsArray(value);
            // Each element of a primitive array gets the parent's timestamp and unit, because the
            // raw elements carry neither.
            if (isArray && !DisplayValueHelper.IsAFValueArray(value))
            {
                // Iterate over value to create a new array of AFValues
                var values = from o in ((Array)value.Value).OfType<object>() select new AFValue(o, value.Timestamp, value.UOM);
                arrayValue = new AFValue(values.ToArray(), value.Timestamp, value.UOM);
            }

            // Arrays get a shortened summary string in Value plus one child per element in Items;
            // scalars get only Value and an empty Items.
            var displayValue = new DisplayValue
            {
                // Set the value and optional Values (only in case of a primitive array)                
                Value = isArray ? GetDisplayString(arrayValue.Value as AFValue[], noValue, includeUom)
                                      : GetDisplayString(arrayValue, noValue, includeUom, displayDigits),
                Timestamp = arrayValue.Timestamp == AFTime.MinValue ? new AFTime?() : arrayValue.Timestamp,

                // Retrieve the values to generate child display values
                Items = isArray ? GetValueContents(arrayValue.Value as AFValue[], noValue, includeUom, displayDigits)
                                        : Enumerable.Empty<DisplayValue>(),
            };

            return displayValue;
        }

        /// <summary>
        /// Helper method to retrieve individual Values
        /// Should only be called if a value is determined to be of type array
        /// </summary>
        /// <param name="values">An array of Values</param>
        /// <param name="noValue">Implementation choice</param>
        /// <param name="includeUom">Append Unit of Measure</param>
        /// <param name="displayDigits">number of digits to convert the value to, -5 for original. Null = the absence of displaydigits</param>
        /// <returns>an enumeration of display values per item in the Values array</returns>
        private static IEnumerable<DisplayValue> GetValueContents(AFValue[] values, String noValue,
                                                     bool includeUom, int? displayDigits)
        {
            // The recursion is lazy, so child display values are built only when Items is
            // enumerated, and they are rebuilt each time it is.
            return from val in values
                   select GetNestedDisplayValue(val, noValue, includeUom, displayDigits);

        }

        /// <summary>
        /// Retrieve the Value. Use a shortened version in the event of multiple values.
        /// Unit of Measure will on appended in the case a single value
        /// Should only be called if a value is determined to be of type array
        /// </summary>
        /// <param name="values">An array of Values</param>
        /// <param name="noValue">Implementation choice</param>
        /// <param name="includeUom">Append Unit of Measure</param>
        /// <returns>shortened string</returns>
        public static string GetDisplayString(AFValue[] values, string noValue = "-", bool includeUom = true)
        {
            // Null and empty arrays both display as "[]".
            if (values == null || !values.Any())
            {
                return "[]";
            }

            string displayString;
            // If any element is itself an array the summary gives up and shows "[...]" rather than
            // expanding nested levels.
            if (values.Any(v => DisplayValueHelper.IsArray(v)))
            {
                displayString = "...";
            }
            else if (values.Length > 3)
            {
                displayString = string.Format("{0}{1} ...{2} {3}",
                                                GetDisplayString(values[0], noValue, includeUom),
                                                ListSeparator, ListSeparator,
                                                GetDisplayString(values[values.Length - 1], noValue, includeUom));
            }
            else
            {
                // Up to three elements are all listed, e.g. "[1; 2; 3]".
                displayString = string.Format("{0}",
                                                string.Join(string.Format("{0} ", ListSeparator),
                                                            from v in values
                                                            select GetDisplayString(v, noValue, includeUom)));
            }

            return string.Format("[{0}]", displayString);
        }

        /// <summary>
        /// Retrieve the formatted value to strng. Append Unit of Measure.
        /// </summary>
        /// <param name="value">A value</param>
        /// <param name="noValue">Implementation choice</param>
        /// <param name="includeUom">Append Unit of Measure</param>
        /// <param name="displayDigits">number of digits to convert the value to, -5 for original. Null = the absence of displaydigits</param>
        /// <returns></returns>
        public static string GetDisplayString(AFValue value, string noValue = "-", bool includeUom = true,
                                              int? displayDigits = null)
    {
      string displayValue;
      if (value != null)
      {
        string displayUom;
        // The unit is read before conversion because GetConvertedValue returns a new AFValue built
        // with no unit.
        if (value.UOM != null && includeUom)
        {
          displayUom = $" {value.UOM.Abbreviation}";
        }
        else
        {
          displayUom = string.Empty;
        }

        // After conversion the value may be a string already formatted to the display digits, so
        // the double branch below only applies when no conversion happened.
        value = GetConvertedValue(value, displayDigits);

                if (value.Value == null)
                {
                    displayValue = noValue;
                }
                else if (value.Value is double || value.Value is float)
                {
                    // G5 keeps at most five significant digits, e.g. 3.14159265 shows as 3.1416.
                    displayValue = Convert.ToDouble(value.Value).ToString("G5");
                }
                else if(value.Value is Exception e)
                {
                    displayValue = e.Message;
                }
                else if(value.Value is AFValue[] a)
                {
                    // A nested AFValue array returns its bracketed summary without the unit of the
                    // outer value.
                    return GetDisplayString(a, noValue, includeUom);
                }
                else
                {
                    displayValue = $"{value.Value}";
                }

                return $"{displayValue}{displayUom}";
            }
            return noValue;
        }

        /// <summary>
        /// Escape a String so it behaves properly if it'd supposed to be part of an export format.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string Escape(string text)
    {
      // A field is quoted only if it contains the list separator, CR, LF or a double quote; null
      // is returned as null.
      return cleanse(text);

            // quotes ListSeparator CR LF
            string cleanse(string str) => str == null || (!str.Contains(ListSeparator) &&
                                                                    str.IndexOfAny(new[] { '\r', '\n', '"' }) == -1)
                                                            ? str
                                                            : $"\"{wrapQuotes(str)}\"";

            // Embedded quotes are doubled, so a"b becomes "a""b" once wrapped.
            string wrapQuotes(string str) => str.Contains("\"") ? str.Replace("\"", "\"\"") : str;
        }

        /// <summary>
        /// Retrieves the new AFValue after attempting to convert the number of Digits to be displayed.
        /// </summary>
        /// <param name="value">AFValue</param>
        /// <param name="displayDigits">number of digits to convert the value to, -5 for original. Null = the absence of displaydigits</param>
        /// <returns></returns>
        public static AFValue GetConvertedValue(AFValue value, int? displayDigits)
        {
            // Only good, non-null, non-exception scalar values are reformatted; everything else is
            // passed through unchanged.
            if (value != null && value.IsGood && value.Value != null &&
                !(value.Value is Exception) && !DisplayValueHelper.IsArray(value))
            {
                return GetDisplayValueSafe(value, displayDigits);
            }

            return value;
        }

        /// <summary>
        /// Get number of digits from the corresponding attribute template
        /// Only for AF 2.10.8 and newer
        /// </summary>
        /// <param name="attributeOrTemplate">attribute or element </param>
        /// <returns></returns>
        public static int? GetDisplayDigitsSafe(IAFAttribute attributeOrTemplate)
        {
            int? displayDigits = null;

            // The catch blocks keep the call working on an AF SDK where the DisplayDigits members
            // do not exist, returning null there.
            if (attributeOrTemplate is AFAttributeTemplate template)
            {
                try
                {
                    // A MissingMethodException is thrown when this method is compiled, which is
                    // why the members are touched only inside a separate method.
                    displayDigits = GetDisplayDigitsUnSafe(template);
                }
                catch (MissingMethodException) { }
            }
            else if (attributeOrTemplate is AFAttribute attribute)
            {
                try
                {
                    displayDigits = GetDisplayDigitsUnSafe(attribute);
                }
                catch (MissingMethodException) { }
            }

            return displayDigits;
        }

        /// <summary>
        /// The function should only be called when we are sure that the AF SDK supports GetDisplayDigits for a template
        /// </summary>
        /// <param name="attributeOrTemplate">attribute or element </param>
        /// <returns></returns>
        private static int? GetDisplayDigitsUnSafe(IAFAttribute attributeOrTemplate)
        {
            if (attributeOrTemplate is AFAttributeTemplate template)
            {
                return template.DisplayDigits;
            }
            else if (attributeOrTemplate is AFAttribute attribute)
            {
                return attribute.DisplayDigits;
            }

            return null;
        }

        /// <summary>
        /// Safe wrapper around the GetDisplayValueUnSafe function;
        ///     Checks if the current version of the SDK supports value.GetDisplayValue(int)
        /// </summary>
        /// <param name="value">AFValue</param>
        /// <param name="displayDigits">number of digits to convert the value to, -5 for original. Null = the absence of displaydigits</param>
        /// <returns></returns>
        private static AFValue GetDisplayValueSafe(AFValue value, int? displayDigits)
        {
            var convertedValue = value;
            try
            {
                // The converted value keeps the timestamp and status but drops the unit, and its
                // Value becomes the formatted string.
                convertedValue = new AFValue(GetDisplayValueUnSafe(value, displayDigits),
                                             value.Timestamp, null, value.Status);
            }
            // If the function is not present, it will throw MissingMethod
            //  If that is the case then the original value will be used, and no conversion will be done
            catch (MissingMethodException) { }

            return convertedValue;
        }

        /// <summary>
        /// The function should only be called when we are sure that the AF SDK supports GetDisplayValue for a value
        ///     method GetDisplayDigits is used for templates
        /// </summary>
        /// <param name="value"></param>
        /// <param name="displayDigits">number of digits to convert the value to, -5 for original. Null = the absence of displaydigits</param>
        /// <returns></returns>
        private static string GetDisplayValueUnSafe(AFValue value, int? displayDigits)
        {
            int? numOfDigits = null;
            if (value.Attribute != null)
            {
                // An explicit displayDigits argument takes precedence; the attribute's setting is
                // used only when displayDigits is null.
                numOfDigits = GetDisplayDigitsSafe(value.Attribute);
            }

            // With neither an attribute setting nor an argument, -5 is used, which the parameter
            // docs describe as the original value.
            numOfDigits = numOfDigits ?? DefaultDisplayDigits;
            if (!displayDigits.HasValue) // AF 2.10.8 handling of default -5 also
            {
                return value.DisplayValue(numOfDigits.Value, null, false);
            }
            else
            {
                return value.DisplayValue(displayDigits.Value, null, false);
            }
        }
    }
}
