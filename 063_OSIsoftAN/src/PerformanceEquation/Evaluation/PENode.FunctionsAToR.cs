/*
 * Implements the Performance Equation built-in functions and operators from LE through RangeOp as
 * private calculators on the expression-tree node. Each calculator evaluates its child nodes
 * recursively through Calculate, converts the results with PEValue casts or helpers, and wraps its
 * answer in a new PEValue, so each node's result feeds its parent. List arguments are expanded
 * with GetExpressionList or GetPairList, and data-reference functions fetch archive data through
 * GetInputData and the GetEvent or GetValue helpers. A single PETransientData instance is shared
 * during evaluation: it carries the unit resolver, the current output index and the pending
 * intermediate and evaluation exceptions. Failures surface either as thrown exceptions or as
 * PEValue objects wrapping an exception.
 */
namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using AF;
    using AF.Analysis;
    using AF.Asset;
    using AF.Data;
    using AF.PI;
    using AF.Time;
    using AF.UnitsOfMeasure;

    /// <summary>
    /// Represents a node within an expression tree that is capable of performing a Performance Equation calculation.
    /// </summary>
    internal partial class PENode
    {
        /// <summary>
        /// Less-than-or-equal: evaluates the first child, then the second, and returns the PEValue
        /// &lt;= operator result for first &lt;= second, so type handling and non-boolean results
        /// come from that operator.
        /// </summary>
        private PEValue CalculateLE(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue right = _childNodes[0].Calculate(state, peConstantData, peData);
            PEValue left = _childNodes[1].Calculate(state, peConstantData, peData);

            return right <= left;
        }

        /// <summary>
        /// Less-than: evaluates both children in order and returns first &lt; second through the
        /// PEValue operator.
        /// </summary>
        private PEValue CalculateLT(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue right = _childNodes[0].Calculate(state, peConstantData, peData);
            PEValue left = _childNodes[1].Calculate(state, peConstantData, peData);

            return right < left;
        }

        /// <summary>
        /// Returns the NoOutput sentinel without evaluating any children.
        /// </summary>
        private PEValue CalculateNoOutput(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return PEValue.NoOutput;
        }

        /// <summary>
        /// Aborts the whole evaluation by throwing an ExitPEEvaluation error and never returns a
        /// value.
        /// </summary>
        private PEValue CalculateExit(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // The error's Source names the output being computed: the explicit symbol at the
            // current output index, or "Variable1" when no explicit symbols exist.
            string sourceName = peConstantData.ExplicitSymbolList == null || peConstantData.ExplicitSymbolList.Count == 0 ? "Variable1" : peConstantData.ExplicitSymbolList[peData.CurrentOutputIndex];

            var ex = PEErrorSupport.CreateError(PEError.ExitPEEvaluation, AFAnalysisErrorSeverity.Error);
            ex.Source = sourceName;
            throw ex;
        }

        /// <summary>
        /// Absolute value that keeps the argument's unit and its dirty flag, so for example -5 in a
        /// given unit becomes 5 in that same unit.
        /// </summary>
        private PEValue CalculateAbs(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue value = _childNodes[0].Calculate(state, peConstantData, peData);
            // Casting to double discards the PEValue wrapper, so the unit is copied back
            // explicitly from the evaluated value.
            return new PEValue(Math.Abs((double)value), value.Uom, value.IsUomDirty, null);
        }

        /// <summary>
        /// Arc cosine in radians; unlike Abs the result carries no unit.
        /// </summary>
        private PEValue CalculateAcos(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Acos((double)_childNodes[0].Calculate(state, peConstantData, peData)));
        }

        /// <summary>
        /// Takes the string argument and builds the result from its first character; an empty
        /// string has no element zero to read.
        /// </summary>
        private PEValue CalculateAscii(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(((string)_childNodes[0].Calculate(state, peConstantData, peData)).ToString().ToCharArray()[0]);
        }

        private PEValue CalculateAsin(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Asin((double)_childNodes[0].Calculate(state, peConstantData, peData)));
        }

        private PEValue CalculateAtn(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Atan((double)_childNodes[0].Calculate(state, peConstantData, peData)));
        }

        /// <summary>
        /// Two-argument arc tangent: the first child is y and the second is x, matching
        /// Math.Atan2(y, x), so (1, 1) gives about 0.785 radians.
        /// </summary>
        private PEValue CalculateAtn2(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            double y = (double)_childNodes[0].Calculate(state, peConstantData, peData);
            double x = (double)_childNodes[1].Calculate(state, peConstantData, peData);
            return new PEValue(Math.Atan2(y, x));
        }

        /// <summary>
        /// Returns true when its argument's value is not good, and promotes an error raised while
        /// evaluating that argument.
        /// </summary>
        private PEValue CalculateBadVal(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // The intermediate exception is captured before evaluation so that only an exception
            // first appearing during this child's evaluation is added to the evaluation
            // exceptions.
            var ex = peData.IntermediateException;
            PEValue temp = _childNodes[0].Calculate(state, peConstantData, peData);
            if (ex == null && peData.IntermediateException != null)
            {
                peData.AddEvaluationException(peData.IntermediateException);
            }

            // The result is true for a bad value, the inverse of IsGood.
            return new PEValue(!temp.IsGood);
        }

        /// <summary>
        /// Beginning of day: the Date property keeps the date and sets the time to midnight.
        /// </summary>
        private PEValue CalculateBod(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(((DateTime)_childNodes[0].Calculate(state, peConstantData, peData)).Date);
        }

        /// <summary>
        /// Beginning of month: rebuilds the timestamp on day 1 at midnight and keeps the original
        /// DateTimeKind.
        /// </summary>
        private PEValue CalculateBom(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            DateTime value = (DateTime)_childNodes[0].Calculate(state, peConstantData, peData);
            return new PEValue(new DateTime(value.Year, value.Month, 1, 0, 0, 0, value.Kind));
        }

        /// <summary>
        /// Beginning of next month; AddMonths handles the year rollover, so 15 December gives 1
        /// January of the following year at midnight.
        /// </summary>
        private PEValue CalculateBonm(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            DateTime value = (DateTime)_childNodes[0].Calculate(state, peConstantData, peData);
            // AddMonths(1) is called once for the year and once for the month; both calls use the
            // same input and give the same date.
            return new PEValue(new DateTime(value.AddMonths(1).Year, value.AddMonths(1).Month, 1, 0, 0, 0, value.Kind));
        }

        private PEValue CalculateCos(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Cos((double)_childNodes[0].Calculate(state, peConstantData, peData)));
        }

        private PEValue CalculateCosh(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Cosh((double)_childNodes[0].Calculate(state, peConstantData, peData)));
        }

        /// <summary>
        /// Builds a string from a list of character codes, one character per list item, evaluated
        /// left to right.
        /// </summary>
        private PEValue CalculateChar(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            StringBuilder result = new StringBuilder();
            PENode[] expressionList = _childNodes[0].GetExpressionList();
            PEValue peValue = null;
            for (int i = 0; i < expressionList.Length; i++)
            {
                peValue = expressionList[i].Calculate(state, peConstantData, peData);
                switch (peValue.Type)
                {
                    case (int)PEType.Number:
                        // ToInt turns the number into a code, so items 72 and 105 give "Hi".
                        result.Append(Convert.ToChar(peValue.ToInt()));
                        break;
                    default:
                        // Any non-number item throws, and the parameter name x1, x2 and so on
                        // reports the one-based position of the offending item.
                        throw new ArgumentException(
                            string.Format("Invalid type: {0}. Supported type(s): number.", peValue.ToString()),
                            string.Format("x{0}", i + 1));
                }
            }

            return new PEValue(result.ToString());
        }

        /// <summary>
        /// Wildcard string comparison: the second argument is a pattern where * matches any run and
        /// ? matches one character, and the whole text must match.
        /// </summary>
        private PEValue CalculateCompare(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            RegexOptions options = RegexOptions.IgnoreCase;
            string text = null;
            string pattern = null;
            string target = null;

            // The four-argument form is a different comparison and is delegated wholly to
            // CalculateCompareWithDeadband.
            if (_childNodes.Length == 4)
            {
                return this.CalculateCompareWithDeadband(state, peConstantData, peData);
            }

            // With a third argument the case sensitivity is chosen by IsCaseSensitive; otherwise
            // matching ignores case.
            if (_childNodes.Length > 2)
            {
                PEValue vCaseSensitive = _childNodes[2].Calculate(state, peConstantData, peData);

                if (IsCaseSensitive(vCaseSensitive))
                {
                    options = RegexOptions.None;
                }
                else
                {
                    options = RegexOptions.IgnoreCase;
                }
            }

            // Order matters. We want the 1st token to be considered as the text and the 2nd token to be considered as the match pattern.
            text = (string)_childNodes[0].Calculate(state, peConstantData, peData);
            pattern = (string)_childNodes[1].Calculate(state, peConstantData, peData);
            target = pattern;
            if (text != null && target != null)
            {
                // Newlines in both text and pattern are normalized before matching so that
                // differing line-ending styles still compare equal.
                text = PEValue.NormalizeNewLines(text);
                target = PEValue.NormalizeNewLines(target);
                // Regex metacharacters are escaped so they match literally; the backslash comes
                // first so the backslashes inserted for later characters are not escaped again. *
                // and ? are left out because they become wildcards next.
                foreach (string t in new[] { @"\", "$", "(", ")", ".", "[", "]", "+", @"/", "^", "{", "}", "|" })
                {
                    target = target.Replace(t, @"\" + t);
                }

                // Wildcards are translated into regex after escaping, so "a*b?" becomes "a.*b.".
                target = target.Replace("*", ".*");
                target = target.Replace("?", ".");

                // The regex is unanchored, so the two checks below enforce a whole-text match
                // unless the pattern begins or ends with *.
                Match pattenMatch = new Regex(target, options).Match(text);
                if (pattenMatch.Success)
                {
                    // Test for mid or end match, first char should be a match.
                    if (pattenMatch.Index > 0 && !pattern.StartsWith("*"))
                    {
                        // A match starting after index 0 is rejected unless the pattern begins
                        // with *; text "abcd" with pattern "b*" matches at index 1 and yields
                        // false.
                        return PEValue.False;
                    }

                    // Test for beginning or mid match, last char should be a match.
                    if (pattenMatch.Index + pattenMatch.Length < text.Length && !pattern.EndsWith("*"))
                    {
                        // A match ending before the text ends is rejected unless the pattern ends
                        // with *; text "abcd" with pattern "*c?" matches all four characters and
                        // yields true.
                        return PEValue.False;
                    }

                    return PEValue.True;
                }

                return PEValue.False;
            }

            // Reached only when the text or the pattern converted to null.
            throw new ArgumentException("Text and match pattern cannot be null");
        }

        /// <summary>
        /// Joins the string forms of every list item in order; non-string items are included
        /// through PEValue.ToString.
        /// </summary>
        private PEValue CalculateConcat(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            StringBuilder result = new StringBuilder();
            PENode[] expressionList = _childNodes[0].GetExpressionList();
            PEValue peValue = null;
            for (int i = 0; i < expressionList.Length; i++)
            {
                peValue = expressionList[i].Calculate(state, peConstantData, peData);
                result.Append(peValue.ToString());
            }

            return new PEValue(result.ToString());
        }

        /// <summary>
        /// Substring test; without a third argument, or when it is not case sensitive, both strings
        /// are lowercased before comparing.
        /// </summary>
        private PEValue CalculateContains(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            string text = (string)_childNodes[0].Calculate(state, peConstantData, peData);
            string substring = (string)_childNodes[1].Calculate(state, peConstantData, peData);
            if (_childNodes.Length > 2
                && IsCaseSensitive(_childNodes[2].Calculate(state, peConstantData, peData)))
            {
                return new PEValue(text.Contains(substring));
            }

            return new PEValue(text.ToLower().Contains(substring.ToLower()));
        }

        /// <summary>
        /// Unit conversion: the second argument is either a unit value or something the unit
        /// resolver can turn into one.
        /// </summary>
        private PEValue CalculateConvert(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue value = _childNodes[0].Calculate(state, peConstantData, peData);
            PEValue uomPeValue = _childNodes[1].Calculate(state, peConstantData, peData);

            // A value that is already a Uom is used directly and needs no resolver.
            if (uomPeValue.Type == (int)PEType.Uom)
            {
                return value.ConvertUOM(uomPeValue);
            }

            if (peData.UomResolver != null)
            {
                PEValue localUOM = uomPeValue.ResolveToUomPEValue(peData.UomResolver);
                // If resolution does not give a Uom, the resolved PEValue itself is returned
                // instead of a converted value.
                return localUOM.Type == (int)PEType.Uom
                    ? value.ConvertUOM(localUOM)
                    : localUOM;
            }

            // Without a resolver no unit name can be resolved, so the result is an error value
            // rather than a thrown exception.
            return new PEValue(new InvalidOperationException(Resources.P_MissingUomResolver));
        }

        /// <summary>
        /// Piecewise linear interpolation over (x, y) pairs, which are walked from the start, so x
        /// values are expected in ascending order with at least one pair.
        /// </summary>
        private PEValue CalculateCurve(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            double result;
            double positionRequested = (double)_childNodes[0].Calculate(state, peConstantData, peData);
            List<double[]> pairList = _childNodes[1].GetPairList(state, peConstantData, peData);
            // Positions at or below the first x, or at or above the last x, are clamped to the
            // first or last y; no extrapolation is done.
            if (positionRequested <= pairList[0][0])
            {
                result = pairList[0][1];
            }
            else if (positionRequested >= pairList[pairList.Count - 1][0])
            {
                result = pairList[pairList.Count - 1][1];
            }
            else
            {
                int i = 0;
                // The loop stops at the first pair whose x is not below the position; the clamping
                // above guarantees i is at least 1 and that such a pair exists.
                while (positionRequested > pairList[i][0])
                {
                    i++;
                }

                // Despite their names, distanceAbove is the y difference and distanceBelow is the
                // x difference of the bracketing segment.
                double valueBelow = pairList[i - 1][1];
                double locationBelow = pairList[i - 1][0];
                double distanceAbove = pairList[i][1] - valueBelow;
                double distanceBelow = pairList[i][0] - locationBelow;
                // With pairs (0, 0) and (10, 100) and position 4: i is 1, the slope is 100 / 10 =
                // 10, and the result is 0 + 10 * 4 = 40.
                result = valueBelow + ((distanceAbove / distanceBelow) * (positionRequested - locationBelow));
            }

            return new PEValue(result);
        }

        private PEValue CalculateDay(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(((DateTime)_childNodes[0].Calculate(state, peConstantData, peData)).Day);
        }

        /// <summary>
        /// Seconds since midnight as a number carrying the unit the resolver returns for "s";
        /// 01:00:30 gives 3630.
        /// </summary>
        private PEValue CalculateDaySec(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            DateTime dt = (DateTime)_childNodes[0].Calculate(state, peConstantData, peData);
            // The TryResolveUom result is not checked, so uom is whatever the out parameter holds
            // when "s" cannot be resolved.
            peData.UomResolver.TryResolveUom("s", out UOM uom);
            return new PEValue(dt.TimeOfDay.TotalSeconds, uom);
        }

        /// <summary>
        /// Looks up a digital state by name, either in the system state set or in the set tied to
        /// an attribute.
        /// </summary>
        private PEValue CalculateDigState(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue systemState = _childNodes[0].Calculate(state, peConstantData, peData);
            // With one argument the name is looked up in the system state set; an unknown name
            // throws.
            if (_childNodes.Length == 1)
            {
                AFEnumerationValue es = AFEnumerationSet.SystemStateSet[systemState.ToString()];
                if (es == null)
                {
                    throw new ArgumentException(Resources.P_InvalidDigStateArgument);
                }

                return new PEValue(es);
            }

            // With a second argument that child is resolved as an input attribute, and the state
            // name is looked up through that attribute.
            AFAttribute att = _childNodes[1].GetInputAttribute(state, peConstantData, peData, this);
            return PEValue.GetDigitalState(att, systemState.ToString());
        }

        /// <summary>
        /// Returns the text of a digital state value; the cast requires the argument to be an
        /// enumeration value.
        /// </summary>
        private PEValue CalculateDigText(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(((AFEnumerationValue)_childNodes[0].Calculate(state, peConstantData, peData)).ToString());
        }

        private PEValue CalculateExp(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Exp((double)_childNodes[0].Calculate(state, peConstantData, peData)));
        }

        private PEValue CalculateEventFrame(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return this.GetEventFrameValue(state, peConstantData, peData);
        }

        private PEValue CalculateFloat(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue value = _childNodes[0].Calculate(state, peConstantData, peData);
            return new PEValue(value.ToDouble(), value.Uom, value.IsUomDirty, null);
        }

        /// <summary>
        /// Formats a number from a specifier such as "%8.2f" or "%5d", with an optional culture
        /// name as the third argument.
        /// </summary>
        private PEValue CalculateFormat(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // Invariant culture is the default; the names "I" and "R" keep it, and any other name
            // is resolved as a culture.
            CultureInfo culture = CultureInfo.InvariantCulture;
            string PI = string.Empty;
            string formatQuery = string.Empty;
            string cultureName = string.Empty;

            if (_childNodes.Length > 2) // Optional culture name is provided.
            {
                cultureName = _childNodes[2].Calculate(state, peConstantData, peData).ToString();
                // Culture names are compared without regard to case, so "i" and "r" act like "I"
                // and "R".
                if (string.Compare(cultureName, "I", true) == 0)
                {
                    formatQuery = "D";
                }
                else if (string.Compare(cultureName, "R", true) == 0)
                {
                    formatQuery = "F";
                }
                else
                {
                    try
                    {
                        culture = CultureInfo.GetCultureInfo(cultureName);
                    }
                    catch (CultureNotFoundException)
                    {
                        return new PEValue(new ArgumentException(string.Format("Unsupported culture info [{0}]", cultureName)));
                    }
                    catch (ArgumentException argException)
                    {
                        // ArgumentException with the specifed message if the specified format is invalid.
                        return new PEValue(argException);
                    }
                    catch (AFAnalysisException ex) when (ex.ErrorCode == 35)
                    {
                        throw;
                    }
                }
            }

            // The number and the specifier are evaluated after the culture so that a bad culture
            // name returns an error before these children run.
            PEValue dataTest = this._childNodes[0].Calculate(state, peConstantData, peData);
            string formatString = this._childNodes[1].Calculate(state, peConstantData, peData).ToString();
            int formatLength = 0;
            // The specifier's first character is skipped and its last character selects the type,
            // so for "%8.2f" the dot index is 2, the width 8 and the precision 2.
            int indexOfDot = formatString.IndexOf(".");
            int formatLengthAfterDot = 0;
            int lastStringIndex = formatString.Length - 1;

            // 'F' is not an official valid format string but it takes the place of 'R' if only the culture name is being
            // specified.
            if (string.Compare(formatString.Substring(lastStringIndex, 1), "D", true) == 0)
            {
                // "R" chooses floating-point formatting, so combining it with an integer "D"
                // specifier returns an error value.
                if (string.Compare(formatQuery, "F", true) == 0)
                {
                    return new PEValue(new ArgumentException("Unsupported format specifier [\"D\"] and number type [\"R\"] combination"));
                }

                formatQuery = "D";
            }
            else
            {
                formatQuery = "F";
            }

            // A dot at index 0 or 1 falls to the else branch, which reads the width from
            // everything between the first and last characters.
            if (indexOfDot > 1)
            {
                formatLength = Convert.ToInt32(formatString.Substring(1, indexOfDot - 1));
            }
            else
            {
                formatLength = Convert.ToInt32(formatString.Substring(1, lastStringIndex - 1));
            }

            // Digits after the dot count only if at least one character lies between the dot and
            // the final letter; "%5.d" has none, so its precision is 0.
            if (indexOfDot > -1 && lastStringIndex > indexOfDot + 1)
            {
                formatLengthAfterDot = Convert.ToInt32(formatString.Substring(indexOfDot + 1, lastStringIndex - indexOfDot - 1));
            }

            // The composite format pads to the width and applies the precision: "%8.2f" gives
            // "{0,8:F2}" and "%5d" gives "{0,5:D0}".
            string formatArg = "{0," + formatLength.ToString() + ":" + formatQuery + formatLengthAfterDot.ToString() + "}";

            if (String.Compare(formatQuery, "F", true) == 0)
            {
                double arg = dataTest.ToDouble();
                PI = String.Format(culture, formatArg, arg);
            }
            else
            {
                int arg = dataTest.ToInt();
                // An integer specifier that has a dot but no precision, such as "%5.d", prints
                // zero as blanks of the field width.
                if (arg == 0 && formatLengthAfterDot == 0 && indexOfDot > -1)
                {
                    PI = String.Empty.PadLeft(formatLength);
                }
                else
                {
                    PI = String.Format(culture, formatArg, arg);
                }
            }

            return new PEValue(PI);
        }

        /// <summary>
        /// Fractional part of a number with the unit kept, rounded to the decimals shown in the
        /// number's general string form to remove subtraction noise.
        /// </summary>
        private PEValue CalculateFrac(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue value = _childNodes[0].Calculate(state, peConstantData, peData);
            double result = (double)value;

            /// The process of determining the precision of floating point number is based on converting a floating
            /// point number to a string.  The paragraph below provides description on how the conversion happend.
            /// For more detail, please visit "https://msdn.microsoft.com/en-us/library/dwhawy9k(v=vs.110).aspx"
            ///
            /// When a number is converted to a string, the method returns at most 15 significant digits.
            /// For information about significant digits, see the Remarks section. If the number has fewer than
            /// 15 significant digits, the method returns all of its significant digits as a string; no leading
            /// or trailing zeros are included.  On the other hand, if the number has more than 15 significant
            /// digits, the number is rounded toward the nearest number that has a maximum of 15 significant digits.
            string resultString = result.ToString("G", System.Globalization.CultureInfo.CurrentCulture);

            // Convert.ToChar is used here because it will convert the decimal separator to the correct character if the user selected a culture from the display pane
            const int maxFractionalDigits = 15; // The maximum allowed length of digits in the floating point seconds
            // The separator is the current culture's decimal separator, so the digit count follows
            // the same culture as the string form.
            int indexOfDecimalPoint = resultString.IndexOf(Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));

            int digitsInResultCurrentCulture = 0; // Length of digits in the string before rounding
            // For "3.25" the separator sits at index 1, giving 3 - 1 = 2 decimals; with no
            // separator IndexOf gives -1 and the count is the whole string length.
            if (indexOfDecimalPoint <= resultString.Length - 1)
            {
                digitsInResultCurrentCulture = (resultString.Length - 1) - indexOfDecimalPoint;
            }

            // 3.25 - 3 is rounded to 2 decimals, giving 0.25; the count is capped at 15, the limit
            // Math.Round accepts.
            return new PEValue(Math.Round(result - Math.Truncate(result), Math.Min(digitsInResultCurrentCulture, maxFractionalDigits)), value.Uom, value.IsUomDirty, null);
        }

        private PEValue CalculateHour(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(((DateTime)_childNodes[0].Calculate(state, peConstantData, peData)).Hour);
        }

        /// <summary>
        /// Membership test: the second argument is a list, a range or a single value.
        /// </summary>
        private PEValue CalculateIn(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue temp = _childNodes[0].Calculate(state, peConstantData, peData);
            // List form: items are evaluated in order and evaluation stops at the first equal
            // item.
            if (_childNodes[1]._operationType == PEFunctionOrOperator.ListOp)
            {
                PENode[] expressionList = _childNodes[1].GetExpressionList();
                PEValue peValue = null;
                for (int i = 0; i < expressionList.Length; i++)
                {
                    peValue = expressionList[i].Calculate(state, peConstantData, peData);
                    if (temp.Equals(peValue))
                    {
                        return PEValue.True;
                    }
                }

                return PEValue.False;
            }

            // Range form: the range node is not evaluated itself; its two bounds are read from its
            // children.
            if (_childNodes[1]._operationType == PEFunctionOrOperator.RangeOp)
            {
                PEValue minTemp = _childNodes[1]._childNodes[0].Calculate(state, peConstantData, peData);
                PEValue maxTemp = _childNodes[1]._childNodes[1].Calculate(state, peConstantData, peData);
                // A comparison that does not give a boolean, such as between incompatible types,
                // is returned as the result.
                PEValue isMinGreaterThanMax = minTemp > maxTemp;
                if (!isMinGreaterThanMax.IsBool)
                {
                    return isMinGreaterThanMax;
                }

                // Reversed bounds are swapped, so 5 in 10..1 is tested as 5 in 1..10.
                if ((bool)isMinGreaterThanMax)
                {
                    PEValue tempVal = minTemp;
                    minTemp = maxTemp;
                    maxTemp = tempVal;
                }

                // Both bounds are inclusive; a value below the minimum returns false without
                // comparing to the maximum.
                PEValue isTempGreaterThanMinTemp = temp >= minTemp;
                if (!isTempGreaterThanMinTemp.IsBool)
                {
                    return isTempGreaterThanMinTemp;
                }

                bool isTempInRange = (bool)isTempGreaterThanMinTemp;
                if (isTempInRange)
                {
                    PEValue isValLessThanMaxTemp = temp <= maxTemp;
                    // The upper comparison is also returned as is when it is not boolean.
                    return isValLessThanMaxTemp.IsBool ? new PEValue(isTempInRange && (bool)isValLessThanMaxTemp) : (PEValue)isValLessThanMaxTemp;
                }

                return PEValue.False;
            }

            // Single-value form compares with Equals after evaluating the second child.
            PEValue temp2 = _childNodes[1].Calculate(state, peConstantData, peData);
            return temp.Equals(temp2) ? PEValue.True : PEValue.False;
        }

        /// <summary>
        /// Returns the one-based position of one string inside another, or 0 when it is not found,
        /// with an optional start and case flag.
        /// </summary>
        private PEValue CalculateInStr(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            string haystack = null;
            string needle = null;
            int start = 1;
            bool caseSens = false;

            // inStr(needle, haystack)
            if (_childNodes.Length == 2)
            {
                haystack = (string)_childNodes[0].Calculate(state, peConstantData, peData);
                needle = (string)_childNodes[1].Calculate(state, peConstantData, peData);
            }

            // inStr(start, needle, haystack) or inStr(needle, haystack, caseSensitive)
            else if (_childNodes.Length == 3)
            {
                // With three arguments a number in the first slot means a start position,
                // otherwise a number in the third slot means a case flag.
                PEValue v1 = _childNodes[0].Calculate(state, peConstantData, peData);
                PEValue v3 = _childNodes[2].Calculate(state, peConstantData, peData);

                // inStr(start, needle, haystack)
                if (v1.Type == (int)PEType.Number)
                {
                    // In this form the second argument is searched and the third is what is looked
                    // for.
                    start = v1.ToInt();
                    haystack = (string)_childNodes[1].Calculate(state, peConstantData, peData);
                    needle = (string)v3;
                }

                // inStr (needle, haystack, caseSensitive)
                else if (v3.Type == (int)PEType.Number)
                {
                    // In this form the first argument is searched, the second is what is looked
                    // for, and a nonzero third turns on case sensitivity.
                    haystack = (string)v1;
                    needle = (string)_childNodes[1].Calculate(state, peConstantData, peData);
                    caseSens = Convert.ToBoolean(v3.ToInt());
                }
                else
                {
                    // Neither the first nor the third argument is a number, so the three-argument
                    // call cannot be read either way.
                    throw new ArgumentException(
                        string.Format("Invalid type: {0}.", v3.ToString()),
                        "caseSensitive");
                }
            }

            // inStr(start, needle, haystack, caseSensitive)
            else
            {
                start = (int)_childNodes[0].Calculate(state, peConstantData, peData);
                haystack = (string)_childNodes[1].Calculate(state, peConstantData, peData);
                needle = (string)_childNodes[2].Calculate(state, peConstantData, peData);
                caseSens = Convert.ToBoolean(_childNodes[3].Calculate(state, peConstantData, peData).ToInt());
            }

            // Starts below 1 are treated as 1.
            if (start < 1)
            {
                start = 1;
            }

            // A start beyond the end returns 0 instead of letting IndexOf throw; a start just past
            // the end is still searched.
            if (start - 1 > haystack.Length)
            {
                return new PEValue(0d);
            }

            // IndexOf's -1 for not found becomes 0 after the +1; finding "l" in "hello" gives
            // index 2 and the result 3.
            return new PEValue(haystack.IndexOf(needle, start - 1, caseSens ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase) + 1);
        }

        private PEValue CalculateInt(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(_childNodes[0].Calculate(state, peConstantData, peData).ToInt());
        }

        /// <summary>
        /// Tests the annotated, questionable or substituted flag of a value, chosen by a letter in
        /// either case.
        /// </summary>
        private PEValue CalculateIsSet(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue value = _childNodes[0].Calculate(state, peConstantData, peData);
            string select = (string)_childNodes[1].Calculate(state, peConstantData, peData);
            // The selection is uppercased before matching, so lowercase letters are accepted.
            switch (select.ToUpper())
            {
                case PEIsSetSelection.Annotated:
                    return new PEValue(value.Annotated);
                case PEIsSetSelection.Questionable:
                    return new PEValue(value.Questionable);
                case PEIsSetSelection.Substituted:
                    return new PEValue(value.Substituted);
                default:
                    throw new ArgumentException(
                        string.Format(
                            "Invalid selection: {0}. Selection must be one of the following: \"A\", \"Q\" or \"S\".",
                            select),
                        "select");
            }
        }

        /// <summary>
        /// Lowercases the string argument.
        /// </summary>
        private PEValue CalculateLCase(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(((string)_childNodes[0].Calculate(state, peConstantData, peData)).ToString().ToLower());
        }

        /// <summary>
        /// Returns the first length characters of the string.
        /// </summary>
        private PEValue CalculateLeft(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            string text = (string)_childNodes[0].Calculate(state, peConstantData, peData);
            int length = (int)_childNodes[1].Calculate(state, peConstantData, peData);

            // Unspecified condition. Return whole string if length is greater than characters in the string.
            if (length > text.Length)
            {
                // A length larger than the string is clamped, so "abc" with 5 gives "abc".
                length = text.Length;
            }

            // Exception could have arisen if length is negative, but no method to programmatically determine
            // that exception could happen.
            return new PEValue(text.Substring(0, length));
        }

        /// <summary>
        /// Length in characters of the string argument.
        /// </summary>
        private PEValue CalculateLen(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(((string)_childNodes[0].Calculate(state, peConstantData, peData)).ToString().Length);
        }

        private PEValue CalculateLog(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Log((double)_childNodes[0].Calculate(state, peConstantData, peData)));
        }

        private PEValue CalculateLog10(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Log10((double)_childNodes[0].Calculate(state, peConstantData, peData)));
        }

        /// <summary>
        /// Passing null to TrimStart removes leading whitespace characters.
        /// </summary>
        private PEValue CalculateLTrim(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(((string)_childNodes[0].Calculate(state, peConstantData, peData)).TrimStart((char[])null));
        }

        /// <summary>
        /// Substring with a one-based start and an optional length that defaults to the rest of the
        /// string.
        /// </summary>
        private PEValue CalculateMid(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            string text = (string)_childNodes[0].Calculate(state, peConstantData, peData);
            // The start is converted to zero-based here, so a start of 1 means index 0.
            int start = (int)_childNodes[1].Calculate(state, peConstantData, peData) - 1;

            // Unspecified condition. PI Analysis makes start equal to 1 when the value is
            // less than 1.
            if (start < 0)
            {
                start = 0;
            }

            // The default length runs to the end of the text; "abcdef" from 3 gives "cdef".
            int length = text.Length - start;
            if (_childNodes.Length > 2)
            {
                length = (int)_childNodes[2].Calculate(state, peConstantData, peData);

                // Unspecified condition. If the length value if greater than the remaining characters,
                // set the length to the remaining value.
                if (length > text.Length - start)
                {
                    // A length past the end is clamped to the remaining characters, so "abcdef"
                    // from 3 for 10 gives "cdef".
                    length = text.Length - start;
                }
            }

            return new PEValue(text.Substring(start, length));
        }

        private PEValue CalculateMinute(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(((DateTime)_childNodes[0].Calculate(state, peConstantData, peData)).Minute);
        }

        /// <summary>
        /// Modulo of the first child by the second through the PEValue % operator.
        /// </summary>
        private PEValue CalculateMod(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue right = _childNodes[0].Calculate(state, peConstantData, peData);
            PEValue left = _childNodes[1].Calculate(state, peConstantData, peData);
            return right % left;
        }

        private PEValue CalculateMonth(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(((DateTime)_childNodes[0].Calculate(state, peConstantData, peData)).Month);
        }

        /// <summary>
        /// Finds the next recorded event after the given time for the data reference in the first
        /// argument.
        /// </summary>
        private PEValue CalculateNextEvent(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue offset = _childNodes[1].Calculate(state, peConstantData, peData);
            return GetEvent(
                _childNodes[0].GetInputData(state, peConstantData, peData, this),
                (AFTime)offset,
                AFRetrievalMode.After);
        }

        /// <summary>
        /// Gets the value after the given time for the data reference in the first argument, using
        /// GetValue instead of GetEvent.
        /// </summary>
        private PEValue CalculateNextVal(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue offset = _childNodes[1].Calculate(state, peConstantData, peData);
            return GetValue(
                _childNodes[0].GetInputData(state, peConstantData, peData, this),
                (AFTime)offset,
                AFRetrievalMode.After);
        }

        /// <summary>
        /// Noon of the same day: midnight of the timestamp's date plus 12 hours.
        /// </summary>
        private PEValue CalculateNoon(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            DateTime date = (DateTime)_childNodes[0].Calculate(state, peConstantData, peData);
            return new PEValue(date.Date.AddHours(12));
        }

        /// <summary>
        /// Counts how many times the recorded good values change over a time range.
        /// </summary>
        private PEValue CalculateNumOfChanges(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            AFData input = _childNodes[0].GetInputData(state, peConstantData, peData, this);
            PEValue time1 = _childNodes[1].Calculate(state, peConstantData, peData);
            PEValue time2 = _childNodes[2].Calculate(state, peConstantData, peData);
            // The two time arguments are coerced into a range; the ordering below accepts them in
            // either order.
            AFTimeRange boundingTimes = time1.CoerceToTimeRange(time2);

            AFTime time;
            AFTime time3;
            // The earlier time becomes the start and the other the end, so the query always runs
            // forward.
            time = (boundingTimes.StartTime < boundingTimes.EndTime) ? boundingTimes.StartTime : boundingTimes.EndTime;
            time3 = (time == boundingTimes.StartTime) ? boundingTimes.EndTime : boundingTimes.StartTime;

            // Recorded values inside the range are read in the attribute's default unit with no
            // count limit, retrying up to twice on failure.
            AFValues computedData = ANRetryOperationHelper.RecordedValuesWithRetry(
                input,
                new AFTimeRange(time, time3),
                AFBoundaryType.Inside,
                input.Attribute.DefaultUOM,
                null,
                false,
                maxCount: 0,
                maxRetry: 2);

            PEValue previousValue = null;
            PEValue currentValue = null;

            double numOfChanges = 0;

            bool isFirstValue = true;

            foreach (AFValue value in computedData)
            {
                // An exception in the first returned value means retrieval failed, and it is
                // returned as an error value.
                if (isFirstValue && (value.Value is System.Exception))
                {
                    return new PEValue(value.Value as System.Exception);
                }

                // Null and not-good values are skipped and neither count as changes nor reset the
                // comparison.
                if (!(value == null) && !(value.Value == null) && value.IsGood)
                {
                    currentValue = new PEValue(value, value.Timestamp);

                    if (isFirstValue)
                    {
                        previousValue = currentValue;
                        isFirstValue = false;
                    }
                    else if ((currentValue != previousValue).ToBool())
                    {
                        // Each good value unequal to the last counted one adds one change; the
                        // series 1, 1, 2, 2, 1 gives 2.
                        numOfChanges++;
                        previousValue = currentValue;
                    }
                }
            }

            return new PEValue(numOfChanges);
        }

        /// <summary>
        /// Parses a time string, or each string in an array, relative to the execution time.
        /// </summary>
        private PEValue CalculateParseTime(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            IEnumerable<PEValue> ParseArrayTime(PEValue[] peArray, AFTime execTime)
            {
                List<PEValue> results = new List<PEValue>();
                foreach (var v in peArray)
                {
                    PEValue date;
                    try
                    {
                        date = v.ParseToDateTime(execTime);
                    }
                    catch
                    {
                        // Array parsing does not stop on a bad element: that element becomes
                        // CalcFailed and the rest are still parsed.
                        date = PEValue.CalcFailed;
                    }

                    results.Add(date);
                }

                return results;
            }

            PEValue arg = _childNodes[0].Calculate(state, peConstantData, peData);

            // A single string is parsed directly, and a parse failure propagates to the caller.
            if (arg.Type == (int)PEType.String)
            {
                return arg.ParseToDateTime(state.ExecutionTime);
            }

            if (arg.Type == (int)PEType.Array)
            {
                return new PEValue(ParseArrayTime(arg.ToArray(), state.ExecutionTime));
            }

            // Any type other than string or array throws, naming the argument "s1".
            throw new ArgumentException(string.Format("Invalid type: {0}.", arg.ToString()), "s1");
        }

        /// <summary>
        /// Constant-folding variant: the string is parsed only to check it, and the string itself
        /// is returned unparsed.
        /// </summary>
        private PEValue CalculateParseTimeForConstants(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue arg = _childNodes[0].CalculateConstantString(state, peConstantData, peData);

            if (arg.Type != (int)PEType.String)
            {
                throw new ArgumentException(string.Format("Invalid type: {0}.", arg.ToString()));
            }

            // The parse result is discarded; a string that cannot be parsed is expected to throw
            // here.
            arg.ParseToDateTime(state.ExecutionTime);
            return arg;
        }

        /// <summary>
        /// Evaluates a polynomial whose coefficients are listed in ascending powers of x.
        /// </summary>
        private PEValue CalculatePoly(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            double result = 0;
            double coefficient = 0;
            double x = (double)_childNodes[0].Calculate(state, peConstantData, peData);
            PENode[] expressionList = _childNodes[1].GetExpressionList();
            for (int i = 0; i < expressionList.Length; i++)
            {
                coefficient = (double)expressionList[i].Calculate(state, peConstantData, peData);
                // The list index is the power, so x = 2 with coefficients 1, 3, 5 gives 1 + 6 + 20
                // = 27.
                result += coefficient * Math.Pow(x, i);
            }

            return new PEValue(result);
        }

        /// <summary>
        /// Raises the first argument to the power of the second, both converted to double, with no
        /// unit on the result.
        /// </summary>
        private PEValue CalculatePow(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            double baseValue = (double)_childNodes[0].Calculate(state, peConstantData, peData);
            double exponent = (double)_childNodes[1].Calculate(state, peConstantData, peData);

            return new PEValue(Math.Pow(baseValue, exponent));
        }

        /// <summary>
        /// Finds the previous recorded event before the given time for the data reference in the
        /// first argument.
        /// </summary>
        private PEValue CalculatePrevEvent(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue offset = _childNodes[1].Calculate(state, peConstantData, peData);
            return GetEvent(
                _childNodes[0].GetInputData(state, peConstantData, peData, this),
                (AFTime)offset,
                AFRetrievalMode.Before);
        }

        /// <summary>
        /// Gets the value before the given time for the data reference in the first argument.
        /// </summary>
        private PEValue CalculatePrevVal(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue offset = _childNodes[1].Calculate(state, peConstantData, peData);
            return GetValue(
                _childNodes[0].GetInputData(state, peConstantData, peData, this),
                (AFTime)offset,
                AFRetrievalMode.Before);
        }

        /// <summary>
        /// A range cannot be evaluated alone; In reads a range node's bounds directly from its
        /// children.
        /// </summary>
        private PEValue CalculateRangeOp(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            throw new NotSupportedException();
        }
    }
}
