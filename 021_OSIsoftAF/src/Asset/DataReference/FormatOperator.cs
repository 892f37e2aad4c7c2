/*
 * Implements the Format string operator: it builds the Format(...) configuration text from its
 * source and up to three further parameters, and at run time turns a value, or each element of an
 * array, into text with a printf-like numeric specifier or a .NET date format. SetMenuOption fills
 * the parameter fields and the first slot of the parameter-type array from a menu choice.
 * GetConfigValue quotes those fields into the configuration text. StatelessEvaluate picks the
 * culture, reads the format, culture and separator from the evaluated parameters, and hands each
 * value to GetRuntimeValueInternal. The type-keyword array serves both as the Separators override
 * and as a list of raw strings that format to empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OSIsoft.AF.Data;
using System.Globalization;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Class FormatOperator.
    /// </summary>
    class FormatOperator : StringOperatorBase
    {
        /// <summary>
        /// The _default separators
        /// </summary>
        private static readonly string[] FormatSeparators = new string[] { "Integer", "Real", "DateTime"};

        /// <summary>
        /// The _menu option1
        /// </summary>
        string _menuOption1 = "Format(Integer, \"%3d\")";
        /// <summary>
        /// The _menu option2
        /// </summary>
        string _menuOption2 = "Format(Real, \"%3.3f\")";
        /// <summary>
        /// The _menu option3
        /// </summary>
        string _menuOption3 = "Format(Real, \"%3.3f\", \"en-US\")";
        /// <summary>
        /// The _menu option4
        /// </summary>
        string _menuOption4 = "Format(DateTime, \"yyyy-MM-dd HH:mm:ss\")";
        /// <summary>
        /// The _menu option5
        /// </summary>
        string _menuOption5 = "Format(DateTime, \"yyyy-MM-dd HH:mm:ss\", \"en-US\")";
        /// <summary>
        /// The _menu option6
        /// </summary>
        string _menuOption6 = "Format(Array, Separator)";
        /// <summary>
        /// There is one array per operator instance. SetMenuOption rewrites only slot 0, and
        /// GetParameterTypes hands out this same array, so a caller holding it sees later menu
        /// changes; slots 2 and 3 stay Optional.
        /// </summary>
        StringOperatorParameterType[] _parameterTypes = new StringOperatorParameterType[] { 
            StringOperatorParameterType.String,
            StringOperatorParameterType.String,
            StringOperatorParameterType.Optional,
            StringOperatorParameterType.Optional
            };

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatOperator" /> class.
        /// </summary>
        public FormatOperator()
            : base("Format(attribute, format)")
        {
            // The menu receives options two through six. The default format below matches the Real
            // option, so the format check in IsValid passes before any menu choice is made.
            _menuValues.Add(_menuOption2);
            _menuValues.Add(_menuOption3);
            _menuValues.Add(_menuOption4);
            _menuValues.Add(_menuOption5);
            _menuValues.Add(_menuOption6);
            _param2 = "\"%3.3f\"";
        }

        /// <summary>
        /// Gets the separators.
        /// </summary>
        /// <value>The separators.</value>
        protected override string[] Separators
        {
            // Returns the shared static keyword array itself, not a copy.
            get { return FormatSeparators; }
        }

        /// <summary>
        /// Sets the menu option.
        /// </summary>
        /// <param name="menuOption">The menu option.</param>
        public override void SetMenuOption(string menuOption)
        {
            // Each recognized option sets the value type of the first parameter and resets the
            // format, culture and fourth parameter together, so nothing from an earlier choice
            // remains. An unrecognized string changes nothing.
            if (menuOption == _menuOption1)
            {
                _parameterTypes[0] = StringOperatorParameterType.Integer;
                _param2 = "\"%3d\"";
                _param3 = null;
                _param4 = null;
            }
            else if (menuOption == _menuOption2)
            {
                _parameterTypes[0] = StringOperatorParameterType.Float;
                _param2 = "\"%3.3f\"";
                _param3 = null;
                _param4 = null;
            }
            else if (menuOption == _menuOption3)
            {
                _parameterTypes[0] = StringOperatorParameterType.Float;
                _param2 = "\"%3.3f\"";
                _param3 = "\"en-US\"";
                _param4 = null;
            }
            else if (menuOption == _menuOption4)
            {
                _parameterTypes[0] = StringOperatorParameterType.DateTime;
                _param2 = "\"yyyy-MM-dd HH:mm:ss\"";
                _param3 = null;
                _param4 = null;
            }
            else if (menuOption == _menuOption5)
            {
                _parameterTypes[0] = StringOperatorParameterType.DateTime;
                _param2 = "\"yyyy-MM-dd HH:mm:ss\"";
                _param3 = "\"en-US\"";
                _param4 = null;
            }
            else if (menuOption == _menuOption6)
            {
                // For arrays the second parameter is a separator instead of a format, and it
                // defaults to a single quoted space.
                _parameterTypes[0] = StringOperatorParameterType.Array;;
                _param2 = "\" \"";
                _param3 = null;
                _param4 = null;
            }
        }

        /// <summary>
        /// Gets the parameter types.
        /// </summary>
        /// <returns>StringOperatorParameterType[].</returns>
        public override StringOperatorParameterType[] GetParameterTypes()
        {
            return _parameterTypes;
        }

        #region Configuration, validation

        /// <summary>
        /// Gets the config value.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string GetConfigValue()
        {
            // A double quote is added at either end only where one is missing, so %3d and "%3d"
            // both become "%3d". The culture and fourth parameter below follow the same rule.
            string quotedParam2 = _param2.Trim();
            if (!quotedParam2.StartsWith("\""))
            {
                quotedParam2 = "\"" + quotedParam2;
            }
            if (!quotedParam2.EndsWith("\""))
            {
                quotedParam2 += "\"";
            }
            // With no source text, the embedded operator's own configuration is used and stored in
            // Source, so later calls and IsValid see it. With neither, there is nothing to format
            // and null is returned.
            if (string.IsNullOrEmpty(this.Source) && _embeddedOperator != null)
            {
                this.Source = _embeddedOperator.GetConfigValue();
            }
            if (string.IsNullOrEmpty(this.Source))
                return null;

            // The first empty parameter fixes the argument count. For example, source X, format
            // %3.3f and culture en-US with no fourth value give Format(X,"%3.3f","en-US").
            if (string.IsNullOrEmpty(_param2))
            {
                return String.Format("Format({0})", Source);
            }
            else if (string.IsNullOrEmpty(_param3))
            {
                return String.Format("Format({0},{1})", Source, quotedParam2);
            }
            else
            {
                string quotedParam3 = _param3.Trim();
                if (!quotedParam3.StartsWith("\""))
                {
                    quotedParam3 = "\"" + quotedParam3;
                }
                if (!quotedParam3.EndsWith("\""))
                {
                    quotedParam3 += "\"";
                }

                if (string.IsNullOrEmpty(_param4))
                {
                    return String.Format("Format({0},{1},{2})", Source, quotedParam2, quotedParam3);
                }
                else
                {
                    string quotedParam4 = _param4.Trim();
                    if (!quotedParam4.StartsWith("\""))
                    {
                        quotedParam4 = "\"" + quotedParam4;
                    }
                    if (!quotedParam4.EndsWith("\""))
                    {
                        quotedParam4 += "\"";
                    }
                    return String.Format("Format({0},{1},{2},{3})", Source, quotedParam2, quotedParam3, quotedParam4);
                }
            }
        }
        /// <summary>
        /// Gets the config value.
        /// </summary>
        /// <param name="Children">The children.</param>
        /// <returns>System.String.</returns>
        public override string GetConfigValue(List<Node> Children)
        {
            // The children supply the format and the culture. With more than two children, the
            // fourth argument comes from the third child.
            string quotedParam2;
            // Source is used as stored, with no fallback to the embedded operator as in the
            // parameterless overload. One child gives Format(Source,format), and two children add
            // the culture.
            if (Children.Count == 1)
            {
                quotedParam2 = Children[0].ToString().Trim();
                if (!quotedParam2.StartsWith("\""))
                {
                    quotedParam2 = "\"" + quotedParam2;
                }
                if (!quotedParam2.EndsWith("\""))
                {
                    quotedParam2 += "\"";
                }
                return String.Format("Format({0},{1})", Source, quotedParam2);
            }
            else if (Children.Count == 2)
            {
                quotedParam2 = Children[0].ToString().Trim();
                if (!quotedParam2.StartsWith("\""))
                {
                    quotedParam2 = "\"" + quotedParam2;
                }
                if (!quotedParam2.EndsWith("\""))
                {
                    quotedParam2 += "\"";
                }


                string quotedParam3 = Children[1].ToString().Trim();
                if (!quotedParam3.StartsWith("\""))
                {
                    quotedParam3 = "\"" + quotedParam3;
                }
                if (!quotedParam3.EndsWith("\""))
                {
                    quotedParam3 += "\"";
                }
                return String.Format("Format({0},{1},{2})", Source, quotedParam2, quotedParam3);
            }
            else
            {
                quotedParam2 = Children[0].ToString().Trim();
                if (!quotedParam2.StartsWith("\""))
                {
                    quotedParam2 = "\"" + quotedParam2;
                }
                if (!quotedParam2.EndsWith("\""))
                {
                    quotedParam2 += "\"";
                }

                string quotedParam3 = Children[1].ToString().Trim();
                if (!quotedParam3.StartsWith("\""))
                {
                    quotedParam3 = "\"" + quotedParam3;
                }
                if (!quotedParam3.EndsWith("\""))
                {
                    quotedParam3 += "\"";
                }

                string quotedParam4 = Children[2].ToString().Trim();
                if (!quotedParam4.StartsWith("\""))
                {
                    quotedParam4 = "\"" + quotedParam4;
                }
                if (!quotedParam4.EndsWith("\""))
                {
                    quotedParam4 += "\"";
                }
                return String.Format("Format({0},{1},{2},{3})", Source, quotedParam2, quotedParam3, quotedParam4);
            }
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
        public override bool IsValid()
        {
            // Validity needs a source, either text or an embedded operator, and a non-empty
            // format. The culture and fourth parameter are optional.
            bool result = (!string.IsNullOrEmpty(Source) || _embeddedOperator != null);

            if (result)
                result = !string.IsNullOrEmpty(_param2);

            return result;
        }

        #endregion
        /// <summary>
        /// Gets the runtime value internal.
        /// </summary>
        /// <param name="rawValue">The raw value.</param>
        /// <param name="formatSpecifier">The format specifier.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>System.String.</returns>
        private static string GetRuntimeValueInternal(EvaluationState evaluationState, object rawValue, string formatSpecifier, CultureInfo culture)
        {

            // Pad width and decimal places are parsed by hand from the characters between the
            // leading % and the last character, split at the first dot.
            int padlength = 0;
            int decimalposition = formatSpecifier.IndexOf(".");
            int decimalplace = 0;
            int endpos = formatSpecifier.Length - 1;
            string str = String.Empty;

            string datatype = "DATE";
            // Only a leading % together with a final d or f, in either case, selects integer or
            // real formatting. Any other specifier, including an empty one, is used as a .NET date
            // format.
            if (formatSpecifier.StartsWith("%", StringComparison.Ordinal) && formatSpecifier.Substring(endpos, 1).ToUpper(CultureInfo.InvariantCulture) == "D")
            {
                datatype = "I";
            }
            if (formatSpecifier.StartsWith("%", StringComparison.Ordinal) && formatSpecifier.Substring(endpos, 1).ToUpper(CultureInfo.InvariantCulture) == "F")
            {
                datatype = "R";
            }
            if (datatype == "I" || datatype == "R")
            {
                // Pad

                if (decimalposition > 0)
                {
                    // Width is read from the digits between % and the dot, or between % and the
                    // final letter when there is no dot. So %3.3f gives width 3 and %d gives width
                    // 0.
                    padlength = decimalposition > 1 ? Convert.ToInt32(formatSpecifier.Substring(1, decimalposition - 1)) : 0;
                }
                else
                {
                    padlength = endpos > 1 ? Convert.ToInt32(formatSpecifier.Substring(1, endpos - 1)) : 0;
                }


                // Decimal Place

                if (decimalposition > -1 && endpos > decimalposition)
                {
                    // The digits after the dot, up to the final letter, give the decimal places.
                    // For %3.3f the dot is at 2 and the letter at 4, so the single digit 3 is
                    // read.
                    decimalplace = Convert.ToInt32(formatSpecifier.Substring(decimalposition + 1, endpos - decimalposition - 1));
                }

            }
            if (datatype == "R")
            {
                // do float test
                double dbl = Convert.ToDouble(rawValue, CultureInfo.InvariantCulture);
                decimalposition = formatSpecifier.IndexOf(culture.NumberFormat.NumberDecimalSeparator);
                string myFormat = "F" + decimalplace.ToString();
                // Real values use fixed-point notation with the parsed decimals in the chosen
                // culture, then get left-padded with spaces to the width. Under en-US, 1.5 with
                // %8.2f becomes "1.50" padded to eight characters.
                str = dbl.ToString(myFormat, culture);

                if (str.Length < padlength)
                    for (; str.Length < padlength; str = " " + str);
            }
            if (datatype == "I")
            {
                int intval = Convert.ToInt32(rawValue, CultureInfo.InvariantCulture);
                // Integers use composite formatting, where the width right-aligns the value and
                // the D precision adds leading zeros. So 7 with %3d becomes "  7", and with %5.3d
                // becomes "  007".
                str = string.Format("{0," + padlength.ToString() +  ":D" + decimalplace.ToString()  + "}", intval);

                // Zero is rebuilt by hand. With no decimal places and no dot it is "0" padded to
                // the width. With an explicit .0 it is spaces only, so %3.0d gives three spaces.
                // Otherwise it is decimalplace zeros padded to the width, so %5.3d gives "  000".
                if (intval == 0)  // Zero need to be treated specially on the leading space...
                {
                    if(decimalplace == 0)
                    {
                        if(decimalposition>-1)
                            str = string.Empty.PadLeft(padlength);
                        else
                            str = "0".PadLeft(padlength);
                    }
                    else
                    {
                        str = string.Empty.PadRight(decimalplace, '0');
                        if (padlength > decimalplace)
                            str = str.PadLeft(padlength);
                    }
                }

            }
            // A null value counts as an empty string, and a string equal to Integer, Real or
            // DateTime returns empty. For date formats this test runs before any conversion.
            string tempstring = rawValue == null ? "" : rawValue as string;
            if (tempstring != null)
            {
                foreach (string s in FormatSeparators)
                {
                    if (tempstring == s)
                        return string.Empty;
                }
            }
            if (datatype == "R")
                return str;
            else if (datatype == "I")
                return str;
            else
            {
                DateTime date;

                // Values that are not DateTime are turned into text by GetOutputString and parsed
                // with the invariant culture. The date is then written with the specifier as a
                // custom format in the chosen culture; an empty specifier gives the general
                // date-time pattern.
                if (rawValue is DateTime)
                    date = (DateTime)rawValue;
                else
                    date = Convert.ToDateTime(GetOutputString(evaluationState, rawValue), CultureInfo.InvariantCulture);

                return date.ToString(formatSpecifier, culture);
            }
        }

        public override bool Validate(int childrenCount)
        {
            // Accepts the value plus up to three further arguments.
            return (childrenCount > 0 && childrenCount <= 4);
        }

        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            StringBuilder sb = new StringBuilder("");
            CultureInfo culture;

            // UseInvariant selects the invariant culture, otherwise the thread's current culture
            // is used. An explicit culture argument below overrides either one.
            if(evaluationState.UseInvariant)
            {
                culture = CultureInfo.InvariantCulture;
            }
            else
            {
                //Get the Current Culture
                culture = CultureInfo.CurrentCulture;
            }

            // For a single value, only two or three parameters are read: parameter 1 is the format
            // with quotes removed, and parameter 2 is a culture name. Any other count leaves the
            // format empty, which GetRuntimeValueInternal treats as a date format.
            if (!(parameters[0] is Array))
            {
                string formatstring;
                switch (parameters.Length)
                {
                    default:
                        formatstring = "";
                        break;
                    case 2:
                        formatstring = parameters[1].ToString().Replace("\"", "").Trim();
                        break;
                    case 3:
                        formatstring = parameters[1].ToString().Replace("\"", "").Trim();
                        culture = CultureInfo.CreateSpecificCulture(parameters[2].ToString().Replace("\"", ""));
                        break;
                }

                return GetRuntimeValueInternal(evaluationState, parameters[0], formatstring, culture);
            }
            int length = parameters.Length;
            string formatValue = string.Empty;
            // For an array the parameter order is separator, then format, then culture. Quotes are
            // stripped, but the separator is not trimmed, and an empty separator keeps the default
            // single space.
            Array parms = (Array)parameters[0];
            string sep = " ";
            switch (length)
            {
                case 2:
                    string temp = parameters[1].ToString().Replace("\"", "");
                    if (temp != "")
                    {
                        sep = temp;
                    }

                    break;
                case 3:
                    string temp2 = parameters[1].ToString().Replace("\"", "");
                    if (temp2 != "")
                    {
                        sep = temp2;
                    }
                    formatValue = parameters[2].ToString().Replace("\"", "").Trim();
                    break;
                case 4:
                    string temp3 = parameters[1].ToString().Replace("\"", "");
                    if (temp3 != "")
                    {
                        sep = temp3;
                    }
                    formatValue = parameters[2].ToString().Replace("\"", "").Trim();
                    culture = CultureInfo.CreateSpecificCulture(parameters[3].ToString().Replace("\"", ""));
                    break;
            }
            // The separator goes before every element except the first. Elements 1, 2, 3 with
            // separator "," give "1,2,3", and with format %2d they give " 1, 2, 3".
            bool first = true;
            foreach (object o in parms)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    sb.Append(sep);
                }
                string temp;
                // Without a format and with fewer than four parameters, each element gets its
                // plain output text. With four parameters, GetRuntimeValueInternal runs even on an
                // empty format, so the element is treated as a date.
                if (string.IsNullOrEmpty(formatValue) && length < 4)
                {
                    temp = GetOutputString(evaluationState, o);

                }
                else
                {
                    temp = GetRuntimeValueInternal(evaluationState, o, formatValue, culture);
                }
                sb.Append(temp);
            }
            return sb.ToString();
        }
    }
}
