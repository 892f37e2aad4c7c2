using System.Collections.Generic;
using System.Text;
using OSIsoft.AF.Time;
using System;
using System.Linq;

namespace OSIsoft.AN.PerformanceEquation.Parse
{
    /// <summary>
    /// This class contains the list of Performance Equation tokens.  
    /// </summary>
    internal class PETokens : List<PEToken>
    {
        #region constructors
        internal PETokens() { }
        #endregion

        #region internal methods

        /// <summary>
        /// Determines if there is any token in the performance equation that is banned for compilation for OnDemand solutions
        /// </summary>
        /// <param name="firstTokenName">Returns the first token that is banned.</param>
        /// <returns>True, if a banned token is found.</returns>
        public bool AnyTokenOnDemandBanned(out string firstTokenName)
        {
            // Only the first matching token in list order is reported, and firstTokenName is null
            // when none matches.
            return AnyTokenMatches(token => token.IsOnDemandBannedToken, out firstTokenName);
        }

        public bool AnyTokenOnDemandRestricted(out string firstTokenName)
        {
            return AnyTokenMatches(token => token.IsOnDemandRestricted, out firstTokenName);
        }

        public bool AnyTokenOnDemandTimeVariant(out string firstTokenName)
        {
            return AnyTokenMatches(token => token.IsOnDemandTimeVariant, out firstTokenName);
        }

        /// <summary>
        /// Overrides the ToString() method of System.Object
        /// </summary>
        /// <returns>string representation of the derived type</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (PEToken token in this)
            {
                // Token values are joined with nothing between them. The string is the equation
                // text only as far as the token values keep its spacing.
                sb.Append(token.Value);
            }
            return sb.ToString();
        }
        #endregion

        #region static methods - internal

        /// <summary>
        /// Returns the token PE constant for the string expression
        /// e.g. *, t(10:00 03-Mar-2010), t(today -2h), 101, t(+10s), t(-5m), t("-5mi"), 
        /// </summary>
        /// <returns>
        ///     Returns the token constant detailing the confirmed string type, 
        ///     or token tag name if unable to determine what the value was. 
        /// </returns>
        internal static int TagTimeOrInterval(string trimmedExpression)
        {
            // Upper-casing happens before the empty check, so a null argument throws from ToUpper
            // and not from the ArgumentException below.
            string expression = trimmedExpression.ToUpper();
            int tokenConstant = (int)Marker.TagName; // use token tag name constant

            if (String.IsNullOrEmpty(expression))
            {
                throw new ArgumentException("Null or empty string for tag/time/time span.", nameof(trimmedExpression));
            }

            // interval (starts with + or - sign)
            if (IsTimeInterval(expression))
            {
                tokenConstant = (int)Marker.TimeInterval;
            }
            // time within date e.g. 9-Jun-2010 08:11:29
            else if (IsTime(expression))
            {
                // performance equation is evaluated at the next deviation time... 
                if (String.Compare(expression, "*", true)==0)
                {
                    tokenConstant = (int)Marker.TimeAsterisk; // * is treated as a time value
                }
                else
                {
                    tokenConstant = (int)Marker.Time;
                }
            }

            // Any text that is neither a signed time span nor a parsable time falls back to
            // TagName.
            return tokenConstant;

        }

        #endregion

        #region static methods - private


        /// <summary>
        /// Determines whether the expression can be parsed as an AF time.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        internal static bool IsTime(string expression)
        {
            // TryParse already reports failure through its result. The catch also turns any
            // exception from parsing into false, so this method never throws.
            try {
                AFTime t;
                return AFTime.TryParse(expression,out t);
            }
            catch { return false; }
        }

        /// <summary>
        /// Determines whether the expression is a signed AF time span.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        internal static bool IsTimeInterval(string expression)
        {
            try
            {
                // Only a leading sign makes a text a time interval. An unsigned span such as "5m"
                // is never classified as an interval here.
                if (expression.StartsWith("+") || expression.StartsWith("-"))
                {
                    AFTimeSpan timeSpan;
                    return AFTimeSpan.TryParse(expression, out timeSpan);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        internal static bool IsTokenTime(int token)
        {
            // TimeAsterisk is not counted as a time token by this check.
            return token == (int)Marker.TimeLiteral || token == (int)Marker.TimeInterval || token == (int)Marker.Time;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// The lexical OSI grammar does not discern between types of quoted strings. 
        /// Tt recognizes quoted string, which could be time or interval
        /// This method gets the type of quoted string from the Token Constant
        ///     representing what the quoted string value is used for
        /// then sets the corresponding token constant for the token tag (now 
        /// that we have identified it is time or interval).
        /// </summary>
        /// <param name="offset">Zero is the most recently added tag.
        ///                      Positive goes back in time through the equation string.</param>
        /// <param name="tokenConstantToChangeTo"></param>
        internal void SetTokenConstant(int offset, int tokenConstantToChangeTo)
        {
            // first find the quote, starting from the end of the equation
            int end = Count - 1;
            // Walks back from the last token until a Quote token is found; if the list holds no
            // Quote, the index runs below zero and the indexer throws.
            for (; this[end].TokenConstant != (int)Marker.Quote; end--)
            {
            }

            // now change the token constant appropriately
            for (int nWords = 0, i = end; i == 0 || nWords <= offset; i--)
            {
                if (this[i].TokenConstant != (int)Marker.Period)
                {
                    if (nWords == offset)
                    {
                        this[i].TokenConstant = tokenConstantToChangeTo;
                        return;
                    }

                    nWords++;

                }
            }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Given a string quoted string lexeme, determine what should be the appropriate
        /// interpretation of the quoted strnig lexeme, i.e, a "Time" a TimeInterval, or a TagName.
        /// And modify the lexeme being recognized to reflect the fact. (because lexeme grammar
        /// doesn't differentiate between a tag name, time, or timespan, and deems them all as strings.
        /// </summary>
        /// <returns>lexeme constant corresponding to the type of quoted string,
        ///      Tag, Time, *, or Interval</returns>
        internal int TagOrTime(SSLexLexeme lexeme)
        {
            // The quotes and surrounding whitespace are removed before classifying, but the match
            // below compares against the lexeme text as written. Every token with that same text
            // gets the new constant, not just the latest one.
            int tokenConstant = TagTimeOrInterval(lexeme.TrimQuotes().Trim());
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Value == lexeme.ToString())
                {
                    this[i].TokenConstant = tokenConstant;
                }
            }
            return tokenConstant;
        }

        /// <summary>
        /// Gets the first erred token offset.
        /// </summary>
        /// <returns>Offset of the first errtoken</returns>
        internal int GetErrorTokenIndex()
        {
            // Returns -1 when no token is an error.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IsError)
                {
                    return i;
                }
            }
            return -1;
        }

        internal List<PEToken> GetErrorTokens()
        {
            var errorTokens = new List<PEToken>();
            foreach (var t in this)
            {
                // List order is kept, so the first entry matches the index from
                // GetErrorTokenIndex.
                if (t.IsError) {
                    errorTokens.Add(t);
                }
            }
            return errorTokens;

        }

        internal int GetIndexOfTokenAtCharOffset(int offset)
        {
            int total = 0;
            for (int i = 0; i < this.Count; i++) {
                // Each token covers the character range from the sum of the earlier value lengths,
                // up to but not including that sum plus its own length. For values "A", "+", "B",
                // offset 1 gives index 1. An offset that is negative or past the end gives -1.
                if (offset >= total && offset < total + this[i].Value.Length) {
                    return i;
                }
                total += this[i].Value.Length;
            }
            return -1;
        }
        #endregion


        #region private methods

        private bool AnyTokenMatches(Func<PEToken, bool> predicate, out string firstTokenName)
        {
            firstTokenName = null;
            // FirstOrDefault stops at the first match, so tokens after it are not tested.
            PEToken firstToken = this.FirstOrDefault(predicate);
            if (firstToken != null) {
                firstTokenName = firstToken.Name;
                return true;
            }
            return false;
        }

        #endregion
    }
}
