/*
 * Orders values by their ToString text so that embedded numbers compare by value rather than
 * character by character, putting "item9" before "item10". Compare handles nulls and sort
 * direction. NumericSort then walks both strings in step, comparing letters case-insensitively and
 * other characters by code. It hands runs that start with a digit, sign or separator to
 * CompareNum. CompareNum uses ScanNumEnd to find where each run ends, parses both runs as doubles
 * and, when they are equal, moves both cursors past them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace OSIsoft.AF
{
    /// <summary>
    /// Class NumericStringComparer, for comparing and sorting numeric terms embedded in strings 
    /// </summary>
    public sealed class NumericStringComparer<T> : Comparer<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NumericStringComparer{T}"/> class.
        /// </summary>
        public NumericStringComparer() : this(true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericStringComparer{T}"/> class.
        /// </summary>
        /// <param name="ascendingSort">if set to <c>true</c> [ascending sort].</param>
        public NumericStringComparer(bool ascendingSort)
        {
            // The direction is fixed for the comparer's lifetime; false reverses every non-null
            // comparison and also moves nulls to the end.
            _ascendingSort = ascendingSort;
        }

        /// <summary>
        /// Perform a numeric comparison based strings that may contain embedded numbers
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public override int Compare(T x, T y)
        {
            // x and/or y can be null
            if (x == null && y == null)
            {
                return 0;
            }
            // Nulls sort before any value when ascending and after every value when descending.
            if (x == null)
            {
                return _ascendingSort ? -1 : 1;
            }
            if (y == null)
            {
                return _ascendingSort ? 1 : -1;
            }

            // Any T works because only its ToString text is compared.
            int result = NumericSort(x.ToString(), y.ToString());

            // Descending order is the negated ascending result; zero stays zero.
            if (_ascendingSort || result == 0)
            {
                return result;
            }
            return -result;
        }

        private static int NumericSort(string strX, string strY)
        {
            if (strX == null && strY == null)
            {
                return 0;
            }
            if (strX == null)
            {
                return -1;
            }
            if (strY == null)
            {
                return 1;
            }
            // The trimmed copies only decide whether a side is blank, so whitespace-only text
            // counts as empty and sorts first; the walk below uses the untrimmed strings.
            string strX2 = strX.Trim();
            string strY2 = strY.Trim();
            if (string.IsNullOrEmpty(strX2) && string.IsNullOrEmpty(strY2))
            {
                return 0;
            }

            if (string.IsNullOrEmpty(strX2))
            {
                return -1;
            }

            if (string.IsNullOrEmpty(strY2))
            {
                return 1;
            }

            // A string whose first character is neither letter nor digit, such as "#1" or " a",
            // sorts before one starting with a letter or digit, whatever follows.
            bool isAlphaNumericX = char.IsLetterOrDigit(strX, 0);
            bool isAlphaNumericY = char.IsLetterOrDigit(strY, 0);
            if (isAlphaNumericX && !isAlphaNumericY)
            {
                return 1;
            }
            if (!isAlphaNumericX && isAlphaNumericY)
            {
                return -1;
            }

            // Both cursors advance by one per pass; CompareNum can move them further to skip a
            // matched number, so they may differ afterwards.
            int ix = 0;
            int iy = 0;
            int result = 0;
            CultureInfo info = CultureInfo.CurrentCulture;

            while (true)
            {
                bool xDigit = IsNumberCharacter(strX, ix);
                bool yDigit = IsNumberCharacter(strY, iy);
                if (!xDigit && !yDigit)
                {
                    // if both are not digits compare letters
                    bool xIsLetter = char.IsLetter(strX, ix);
                    bool yIsLetter = char.IsLetter(strY, iy);
                    // Two letters compare case-insensitively under the current culture, two
                    // non-letters by raw char code, and a non-letter sorts before a letter.
                    if ((xIsLetter && yIsLetter) || (!xIsLetter && !yIsLetter))
                    {
                        if (xIsLetter && yIsLetter)
                        {
                            result = char.ToLower(strX[ix], info).CompareTo(char.ToLower(strY[iy], info));
                        }
                        else
                        {
                            result = strX[ix].CompareTo(strY[iy]);
                        }
                        if (result != 0)
                        {
                            return result;
                        }
                    }
                    else if (!xIsLetter && yIsLetter)
                    {
                        return -1;
                    }
                    else if (xIsLetter && !yIsLetter)
                    {
                        return 1;
                    }
                }
                else if (xDigit && yDigit)
                {
                    // A different numeric value decides the order; equal values, or runs that fail
                    // to parse, give 0 and the walk continues.
                    result = CompareNum(strX, ref ix, strY, ref iy);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else if (xDigit)
                {
                    // put number before other character
                    return -1;
                }
                else if (yDigit)
                {
                    // put number before other character
                    return 1;
                }

                ix++;
                iy++;

                // Ending both strings together means equal; otherwise the shorter remainder sorts
                // first, so "ab" comes before "abc".
                if (ix >= strX.Length && iy >= strY.Length)
                {
                    return 0;
                }
                if (ix >= strX.Length)
                {
                    return -1;
                }
                if (iy >= strY.Length)
                {
                    return 1;
                }
            }
        }

        private static bool IsNumberCharacter(string str, int index)
        {
            if (string.IsNullOrEmpty(str) || index < 0 || index >= str.Length)
            {
                return false;
            }
            return IsNumberCharacter(str[index]);
        }

        private static bool IsNumberCharacter(char c)
        {
            // Besides digits, the first character of the current culture's decimal separator,
            // positive sign, negative sign and group separator all count as numeric.
            return (char.IsDigit(c) ||
                    c == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0] ||
                    c == NumberFormatInfo.CurrentInfo.PositiveSign[0] ||
                    c == NumberFormatInfo.CurrentInfo.NegativeSign[0] ||
                    c == NumberFormatInfo.CurrentInfo.NumberGroupSeparator[0]);
        }

        private static bool PotentialNumber(string str, int index)
        {
            if (string.IsNullOrEmpty(str) || index < 0 || index >= str.Length)
            {
                return false;
            }
            return PotentialNumber(str[index]);
        }

        private static bool PotentialNumber(char c)
        {
            // Adds 'e' and 'E' so ScanNumEnd can take in exponents such as "1e5"; they cannot
            // start a number because IsNumberCharacter excludes them.
            return c == 'e' || c == 'E' ||
                   IsNumberCharacter(c);
        }

        private static int CompareNum(string s1, ref int i1, string s2, ref int i2)
        {
            // Each run spans from start up to but not including end; a run beginning with '-' is
            // empty and fails to parse.
            int start1 = i1;
            int start2 = i2;
            int end1 = i1;
            int end2 = i2;

            ScanNumEnd(s1, i1, ref end1);
            ScanNumEnd(s2, i2, ref end2);

            int substr1Length = end1 - start1;
            int substr2Length = end2 - start2;
            double dblVal1 = 0;
            double dblVal2 = 0;

            string str1 = s1.Substring(start1, substr1Length);
            string str2 = s2.Substring(start2, substr2Length);

            bool canConvertVal1 = double.TryParse(str1, out dblVal1);
            bool canConvertVal2 = double.TryParse(str2, out dblVal2);

            // An unparsable run decides nothing and leaves the cursors in place, so the caller
            // steps over it one character at a time.
            if (!canConvertVal1 || !canConvertVal2)
            {
                return 0;
            }
            else
            {
                if (dblVal1 < dblVal2)
                {
                    return -1;
                }
                if (dblVal1 > dblVal2)
                {
                    return 1;
                }
                // Each cursor lands on its run's last character so the caller's increment moves
                // just past it. For "a01b" vs "a1b", both runs parse to 1 and the cursors go to 2
                // and 1, then on to the matching 'b's.
                i1 = end1 - 1;
                i2 = end2 - 1;
                return 0;
            }
        }

        private static void ScanNumEnd(string s, int start, ref int end)
        {
            // Afterwards end is one past the run: for "1e+5x" it stops at 'x', for "3+4" at '+'.
            end = start;
            bool previousWasDigit = false;

            while (end < s.Length && PotentialNumber(s, end))
            {
                // A '-' signals the end of the number
                if (s[end] == '-')
                {
                    break;
                }

                // A '+' directly after a digit signals the end of the number
                if (s[end] == '+' &&
                    previousWasDigit)
                {
                    break;
                }

                previousWasDigit = char.IsDigit(s, end);
                end++;
            }
        }

        /// <summary>
        /// Set once by the constructor and read only by Compare.
        /// </summary>
        private readonly bool _ascendingSort;
    }
}
