using System;
using System.Text;
using OSIsoft.AF;

namespace OSIsoft.AF.Search
{
    /// <summary>
    /// Represents a generic filter token used to construct <see cref="AFSearchQuery"/> objects that can be used for searching of AF objects
    /// </summary>
    [Serializable]
    public class AFSearchFilterToken : AFSearchTokenBase, IEquatable<AFSearchFilterToken>
    {

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="AFSearchFilterToken"/> class.
        /// </summary>
        /// <param name="filter">The <see cref="AFSearchFilter">filter</see> type of the token.</param>
        /// <param name="value">The search value.</param>
        /// <param name="searchOperator">The <see cref="AFSearchOperator"/> that specifies the type of the search.</param>
        public AFSearchFilterToken(AFSearchFilter filter, string value, AFSearchOperator searchOperator = AFSearchOperator.Equal)
            : this(filter, new string[] { value }, searchOperator, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFSearchFilterToken"/> class.
        /// </summary>
        /// <param name="filter">The <see cref="AFSearchFilter">filter</see> type of the token.</param>
        /// <param name="values">The search values.</param>
        public AFSearchFilterToken(AFSearchFilter filter, string[] values)
            : this(filter, values, AFSearchOperator.In, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFSearchFilterToken"/> class.
        /// </summary>
        /// <param name="filter">The <see cref="AFSearchFilter">filter</see> type of the token.</param>
        /// <param name="values">The search value or values.</param>
        /// <param name="searchOperator">The <see cref="AFSearchOperator"/> that specifies the type of the search.</param>
        /// <param name="validateValues">if set to <c>true</c> validate the search values.</param>
        /// <param name="allowValueFilter">Allow value filter when creating this search filter</param>
        /// <summary>
        /// A filter token without values, for a token that holds nested tokens instead.
        /// </summary>
        public AFSearchFilterToken(AFSearchFilter filter)
            : base(filter)
        {
            Operator = AFSearchOperator.Equal;
        }

        internal AFSearchFilterToken(AFSearchFilter filter, string[] values, AFSearchOperator searchOperator,
                                    bool validateValues = true, bool allowValueFilter = false)
            : base(filter)
        {
            // Validation runs unless a caller passes false. Without it, values and operator are
            // stored exactly as given, even when null or mismatched.
            if (validateValues)
            {
                if (values == null)
                {
                    // A null array becomes a one-element array holding null, with the operator
                    // forced to Equal. Value then returns that null entry, and the query text
                    // renders it as "".
                    values = new string[1];
                    searchOperator = AFSearchOperator.Equal;
                }
                else
                {
                    // In needs at least one value. An empty array would otherwise render as an
                    // empty list "()".
                    if (searchOperator == AFSearchOperator.In && (values.Length == 0))
                        throw new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCH_OPERATOR_MUSTBE_ARRAY, searchOperator),
                                                    nameof(values));

                    // Every operator other than In takes a single value. For example, {"a","b"}
                    // with Equal is rejected, but a one-element array with In is accepted.
                    if (searchOperator != AFSearchOperator.In && (values.Length > 1))
                        throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_VALUEQUERY_INVALID_OPERATOR_FOR_ARRAY);
                }
            }

            // The Value filter is accepted only from callers passing allowValueFilter, as
            // AFSearchValueToken does. Plain filter tokens cannot use it.
            if (!allowValueFilter && filter == AFSearchFilter.Value)
                throw new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_INVALID_FILTER_TOKENTYPE, filter, GetType().Name),
                                                   nameof(filter));

            Values = values;
            Operator = searchOperator;
        }

        #endregion

        #region Properties

        internal override AFSearchTokenType TokenType => AFSearchTokenType.Filter;

        /// <summary>
        /// Specifies the type of the search.
        /// </summary>
        /// 
        /// <remarks>You may search using [ = , > , &lt; , >= , &lt;= , in ] search operators.
        /// </remarks>
        ///
        /// <value>
        /// The search operator.
        /// </value>
        public AFSearchOperator Operator { get; }

        /// <summary>
        /// Gets the search value.
        /// </summary>
        /// <value>
        /// The search value.
        /// </value>
        public string Value => Values?.Length == 1 ? Values[0] : String.Empty;

        /// <summary>
        /// Gets the search values.
        /// </summary>
        /// <value>
        /// The search values.
        /// </value>
        public string[] Values { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>
        /// A string that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Filter, operator text and the rendered value go through one shared format. For
            // example, an In token over {"a b","c"} ends in ("a b";c).
            return AFSupport.FormatString(OSIsoft.AF.Properties.NonTranslatable.FMT_SearchToken, Filter, AFSearchTokenBase.SearchOperatorToText(Operator, true), GetSearchValue());
        }

        /// <summary>
        /// Indicates whether the current search attribute token is equal to another search attribute token.
        /// </summary>
        /// <param name="obj">A search attribute token to compare with this search attribute token.</param>
        /// <returns>True if the current object is equal to the <paramref name="obj"/> parameter; otherwise, false.</returns>
        public virtual Boolean Equals(AFSearchFilterToken obj)
        {
            if (!base.Equals(obj))
                return false;

            if (Filter != obj.Filter)
                return false;

            if (Operator != obj.Operator)
                return false;

            // Value is empty whenever Values does not hold exactly one element. For In tokens with
            // several values this check therefore passes, and the element loop below decides.
            if (!String.Equals(Value, obj.Value, StringComparison.OrdinalIgnoreCase))
                return false;

            // Only In tokens compare every element, case-insensitively and by position, so
            // {"a","b"} differs from {"b","a"}. For other operators the single Value already
            // covered it.
            if (Operator == AFSearchOperator.In)
            {
                // A null Values on one side and a non-null one on the other also count as unequal
                // here.
                if (Values?.Length != obj.Values?.Length)
                    return false;

                // When Values is null the bound compares against null, which is false, so the loop
                // does not run.
                for (int i = 0; i < Values?.Length; ++i)
                {
                    if (!String.Equals(Values[i], obj.Values[i], StringComparison.OrdinalIgnoreCase))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Indicates whether the current search attribute token is equal to another search attribute token.
        /// </summary>
        /// <param name="obj">A search attribute token to compare with this search attribute token.</param>
        /// <returns>True if the current object is equal to the <paramref name="obj"/> parameter; otherwise, false.</returns>
        public override Boolean Equals(AFSearchTokenBase obj)
        {
            return this.Equals(obj as AFSearchFilterToken);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            // Any object that is not a filter token casts to null and is passed on as null.
            return this.Equals(obj as AFSearchFilterToken);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance.
        /// </returns>
        public override Int32 GetHashCode()
        {
            var hashcode = base.GetHashCode();
            AFSupport.CombineHashCodes(hashcode, Operator);
            
            // Null or empty Values add nothing to the hash. Null elements hash as the empty
            // string.
            if ( Values?.Length > 0 )
            {
                foreach (var value in Values)
                {
                    hashcode = AFSupport.CombineHashCodes(hashcode, StringComparer.OrdinalIgnoreCase.GetHashCode(value ?? String.Empty));
                }
            }

            return hashcode;
        }

        /// <summary>
        /// Indicates whether two search attribute tokens are equal.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns>True if the objects are equal; otherwise, false.</returns>
        public static Boolean operator ==(AFSearchFilterToken lhs, AFSearchFilterToken rhs)
        {
            // Two nulls are equal, and a null left side is never dereferenced.
            if (Object.ReferenceEquals(lhs, null))
                return Object.ReferenceEquals(rhs, null);

            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Indicates whether two search attribute tokens are not equal.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns>True if the objects are not equal; otherwise, false.</returns>
        public static Boolean operator !=(AFSearchFilterToken lhs, AFSearchFilterToken rhs)
        {
            if (Object.ReferenceEquals(lhs, null))
                return !Object.ReferenceEquals(rhs, null);

            return !(lhs.Equals(rhs));
        }

        /// <summary>
        /// The search query value.
        /// </summary>
        internal Object QueryValue => Operator == AFSearchOperator.In ? (Object)Values : Value;

        /// <summary>
        /// Converts the search value to the AF Core Filter Query compliant terminal element.
        /// </summary>
        private protected String GetSearchValue()
        {
            // In renders as a parenthesized, semicolon-separated list with each element quoted on
            // its own. For example, {"x","y z"} gives (x;"y z"), and a null Values gives ().
            if (Operator == AFSearchOperator.In)
            {
                var valueStr = new StringBuilder("(");
                if (Values != null)
                {
                    var first = true;
                    foreach (var value in Values)
                    {
                        if (!first)
                        {
                            valueStr.Append(";");
                        }
                        else
                        {
                            first = false;
                        }

                        valueStr.Append(QuoteAndEscapeIfRequired(value));
                    }
                }

                valueStr.Append(")");
                return valueStr.ToString();
            }
            else
            {
                // Every other operator renders only the single Value, quoted if needed.
                return QuoteAndEscapeIfRequired(Value);
            }
        }

        /// <summary>
        /// Any one of these characters in a value forces it to be quoted.
        /// </summary>
        [NonSerialized]
        private static readonly Char[] CharsNeedToQuote = new Char[] { ' ', '"', '\'', '\\', ':', '{', '}', '(', ')' };
        /// <summary>
        /// Quote and escape the input string if required.
        /// </summary>
        private protected static String QuoteAndEscapeIfRequired(String input)
        {
            // Quote the empty string
            if (String.IsNullOrEmpty(input))
                return "\"\"";

            // First check to see if this is something that doesn't need quoting
            if (input[0] != '=' &&
                input[0] != '<' &&
                input[0] != '>' &&
                !input.StartsWith("IN(", StringComparison.OrdinalIgnoreCase) &&
                input.IndexOfAny(CharsNeedToQuote) < 0)
                return input;
                            
            // if no quote character in input string, -> Quote it with "
            if (!input.Contains("\""))
                return "\"" + input + "\"";

            // if no single quote character in input string, -> Quote it with '
            if (!input.Contains("\'"))
                return "\'" + input + "\'";

            // Otherwise,
            // Escape special character double quotes within the string
            // and quote it with "
            return "\"" + input.Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Only name filters can be ignored, and only when their value is empty or exactly "*". The
        /// "*" check is ordinal and case-sensitive.
        /// </summary>
        internal override Boolean IsIgnored =>
            (AFSearch.IsNameFilter(Filter) && (String.IsNullOrEmpty(Value) || String.Equals(Value, "*")));

        #endregion
    }
}
