using System;
using System.Globalization;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// Handles number formatting
    /// </summary>
    public static class NumberFormatter
    {
        /// <summary>
        /// Entry point to format a number based on a given format
        /// </summary>
        /// <param name="number">the number to format</param>
        /// <param name="format">the format to use</param>
        /// <param name="customMask">the custom mask to use if the format is custom</param>
        /// <param name="displayDigits">the amount of fractional digits to use</param>
        /// <returns>the string formatted based on the specified format</returns>
        public static string FormatNumber(double number, FormatType format, string customMask, int displayDigits)
        {
            string formattedNumber;
       
            // An unrecognized format falls back to General.
            switch (format)
            {
                case FormatType.General:
                    formattedNumber = FormatNumberGeneral(number, customMask);
                    break;
                case FormatType.Database:
                    formattedNumber = FormatNumberDatabase(number, displayDigits);
                    break;
                case FormatType.EnhancedDatabase:
                    formattedNumber = FormatNumberEnhancedDatabase(number, displayDigits);
                    break;
                case FormatType.Custom:
                    formattedNumber = FormatNumberFromMask(number, customMask);
                    break;
                default:
                    formattedNumber = FormatNumberGeneral(number, customMask);
                    break;
            }

            return formattedNumber;
        }

        #region --- Format type formatters ---

        /// <summary>
        /// Strips out unnecessary trailing 0's from the string representation of the number
        /// </summary>
        /// <param name="number">The number to convert</param>
        /// <param name="mask">numeric format mask from display settings if the value is specified in the PI Server settings, otherwise, boolean</param>
        /// <returns>a string representation of the number formatted using the strip format</returns>
        private static string FormatNumberGeneral(double number, string mask)
        {
            // See if it's 0, if it is, return "0"
            if (Math.Abs(number) < Double.Epsilon)
            {
                return "0";
            }
            
            // Let's see if it's NaN
            if (double.IsNaN(number))
            {
                // NaN skips the digit logic and prints the culture's NaN symbol.
                return number.ToString(mask, CultureInfo.CurrentCulture);
            }
                        
            // Check to see if we should just return General format right away because it is a large number or very small number
            if (Math.Abs(number) > (Math.Pow(10, 7)) || (number < Math.Pow(10, -4) && number > -(Math.Pow(10, -4))))
            {
                return string.IsNullOrWhiteSpace(mask) ? number.ToString(CultureInfo.CurrentCulture) : FormatNumberFromMask(number, mask);
            }
            
            // The absolute value is formatted here and the sign is added back at the end.
            string tempValueString = Math.Abs(number).ToString(CultureInfo.CurrentCulture);

            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // This is the count of integer digits. For example, "1234.5678" gives 4. A string with
            // no separator uses its full length.
            int decimalSeparatorIndex = tempValueString.IndexOf(decimalSeparator, StringComparison.CurrentCulture) == -1
                                                    ? tempValueString.Length
                                                    : tempValueString.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, StringComparison.CurrentCulture);
            // If the tempValueString is larger than 5
            if (decimalSeparatorIndex > 5)
            {
                // 100000 up to 10^7 is rounded to a whole number with Convert.ToInt64, which
                // rounds halves to even. For example, 123456.7 gives "123457". The signed value is
                // used, so the sign stays.
                return Convert.ToInt64(number).ToString(CultureInfo.CurrentCulture);
            }

            string tempValueStringNoAccuracy = tempValueString;

            // take care not to round off the integer portion (bug 89133)
            if (tempValueStringNoAccuracy.Length > 6)
                tempValueStringNoAccuracy = Math.Round(Convert.ToDouble(tempValueStringNoAccuracy, CultureInfo.CurrentCulture), 6 - decimalSeparatorIndex).ToString(CultureInfo.CurrentCulture);

            // If ends with decimal, get rid of it
            if (tempValueStringNoAccuracy[tempValueStringNoAccuracy.Length - 1] == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray()[0])
            {
                tempValueStringNoAccuracy = tempValueStringNoAccuracy.Substring(0, tempValueStringNoAccuracy.Length - 1);
            }

            // Place the negative sign back on if it was negative
            if (number < 0)
            {
                // An ASCII '-' is added, not the culture's NegativeSign.
                tempValueStringNoAccuracy = '-' + tempValueStringNoAccuracy;
            }

            return tempValueStringNoAccuracy;
        }

        /// <summary>
        /// Formats a number as done by an IOperationalDisplayItem
        /// </summary>
        /// <param name="number">The number to format</param>
        /// <param name="mask">Either: The format string to use if the number should be displayed free form otherwise: The picture aka MASK to format the number with</param>
        /// <returns>a string representation of the number formatted by the picture</returns>
        private static string FormatNumberFromMask(double number, string mask)
        {
            string convertedValue = string.Empty;

            // A null, empty or blank mask returns an empty string.
            if (mask != null && !string.IsNullOrEmpty(mask.Trim()))
            {
                // First, try to find the left parentheses
                int index = mask.IndexOf("(", StringComparison.Ordinal);
                int lastIndex = mask.LastIndexOf(")", StringComparison.Ordinal);
                if (index >= 0 && lastIndex >= 0)
                {
                    // Text between the first '(' and the last ')' becomes the positive section,
                    // and the whole mask becomes the negative section. For example, mask "(0.00)"
                    // gives "0.00;(0.00)", so -3.5 shows as "(3.50)".
                    convertedValue = number.ToString(mask.Substring(index + 1, (lastIndex - index - 1)) + ";" + mask, CultureInfo.CurrentCulture);
                }
                else
                {
                    convertedValue = number.ToString(mask, CultureInfo.CurrentCulture);
                }
            }

            return convertedValue;
        }

        /// <summary>
        /// Extends the standard numeric formatting rules to include support for
        /// limiting the number of displayed digits to the right of the decimal
        /// separator based on the value of the DisplayDigits property.
        /// </summary>
        /// <param name="number">the number to convert</param>
        /// <param name="displayDigits">the number of characters to look at</param>
        /// <returns>a string formatted as defined in the OPTag properties</returns>
        private static string FormatNumberDatabase(double number, int displayDigits)
        {
            // A value whose magnitude does not exceed Double.Epsilon stays "0".
            string convertedValue = "0";
            // Let's see if it's 0, if it is, return "0"
            if (Math.Abs(number) > Double.Epsilon)
            {
                if ( displayDigits < 0)
                {
                    // Negative displayDigits means significant digits. For example, -3 gives "G3",
                    // and 1234.5 shows as "1.23E+03".
                    convertedValue = number.ToString("G" + Math.Abs(displayDigits).ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentCulture);
                }
                else
                {
                    // Zero or positive means fixed decimals. For example, 2 gives "F2", and
                    // 3.14159 shows as "3.14".
                    string mask = "F" + Math.Abs(displayDigits).ToString(CultureInfo.InvariantCulture);
                    convertedValue = number.ToString(mask, CultureInfo.CurrentCulture);
                }
            }

            return convertedValue;
        }

        /// <summary>
        /// Extends the standard numeric formatting rules of the database formatter
        /// to include support for inserting the thousand group separator every
        /// three digits and displaying values greater than or equal to 1000 to
        /// the right of the decimal.  Values less than 1000 will use the standard
        /// database format.   The display digits is how many places will be shown
        /// to the right of the decimal or the significant place.  For example,
        /// with a digits value of 2, 0-100 will be shown as 0 through 100 while
        /// 1023 will be shown as 1,023.02.  
        /// </summary>
        /// <param name="number">the number to convert</param>
        /// <param name="displayDigits">the digits to the right of the decimal or the significant digit</param>
        /// <returns>a string formatted as defined in the OPTag properties</returns>
        private static string FormatNumberEnhancedDatabase(double number, int displayDigits)
        {
            // Values below 1000, and digits from -3 to 0, keep the plain database format.
            if (Math.Abs(number) < 1000.0)
                return FormatNumberDatabase(number, displayDigits);
            else if (displayDigits <= 0 && displayDigits >= -3)
                return FormatNumberDatabase(number, displayDigits);

            string mask = "#,#";
            if (displayDigits > 0)
            {
                // The decimals are optional, so trailing zeros are dropped. For example, 1023.5
                // with 2 digits shows as "1,023.5".
                mask += "." + new string('#', displayDigits); 
            }
            else
            {
                // determine the needed precision
                int wholeNumberDigits = GetWholeNumberDigitCount(number);
                // Significant digits left after the integer part become optional decimals. For
                // example, -6 with 1234.567 leaves 2, giving "1,234.57". For -4 with 123456, the
                // count is negative, so "G4" gives "1.235E+05".
                int remainingAfterWholeNumber = (-displayDigits) - wholeNumberDigits;
                if (remainingAfterWholeNumber < 0)
                    mask = 'G' + (-displayDigits).ToString(CultureInfo.InvariantCulture);
                else
                    mask += "." + new string('#', remainingAfterWholeNumber);
            }

            return number.ToString(mask, CultureInfo.CurrentCulture);
        }
        
        /// <summary>
        /// Determine the number of digits in the whole number part of the value
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        private static int GetWholeNumberDigitCount(double number)
        {
            double numberAbs = Math.Abs(number);

            // Values this large cannot be cast to long, so log10 is used instead. For example,
            // 1e20 gives 21.
            if (numberAbs >= Int64.MaxValue)
            {
                return (int)Math.Log10(numberAbs) + 1;
            }

            // Starts at 1 so values below 10, including fractions, count as one digit. For
            // example, 12345 gives 5.
            int count = 1;
            long rollingNumberAbs = (long)numberAbs;
            while ((rollingNumberAbs /= 10) > 0)
            {
                count++;
            }

            return count;
        }

        #endregion
    }
}
