using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Permissions;

using OSIsoft.AF;

namespace OSIsoft.AF.Search
{
    /// <summary>
    /// Represents value-type search token (marked Obsolete in the constructors). This structure cannot support Or tokens.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("AFSearchToken { ToString() }")]
    [Obsolete("Use the AFSearchTokenBase derived classes. This structure cannot support Or tokens.", false)]
    public struct AFSearchToken : IEquatable<AFSearchToken>
    {
        #region Constructors

        #region Static-Value tokens

        /// <summary>
        /// Initializes a new instance of the <see cref="AFSearchToken"/> struct.
        /// </summary>
        /// <param name="filter">The search filter option.</param>
        /// <param name="value">The search filter value.</param>
        /// <param name="path">The search field selector.</param>
        [Obsolete("Use the AFSearchTokenBase derived classes. This constructor cannot support Or tokens.", false)]
        public AFSearchToken(AFSearchFilter filter, string value, string path = null) : this(filter, AFSearchOperator.Equal, new string[] { value }, String.Empty, path, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFSearchToken"/> struct.
        /// </summary>
        /// <param name="filter">The search filter option.</param>
        /// <param name="searchOperator">The search operator.</param>
        /// <param name="value">The search filter value.</param>
        /// <param name="path">The search field selector.</param>
        [Obsolete("Use the AFSearchTokenBase derived classes. This constructor cannot support Or tokens.", false)]
        public AFSearchToken(AFSearchFilter filter, AFSearchOperator searchOperator, string value, string path = null) : this(filter, searchOperator, new string[] { value }, String.Empty, path, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFSearchToken"/> struct.
        /// </summary>
        /// <param name="searchOperator">The search operator.</param>
        /// <param name="value">The search filter value.</param>
        /// <param name="path">The search field selector.</param>
        /// <param name="valueType">The search field type hint.</param>
        [Obsolete("Use the AFSearchTokenBase derived classes. This constructor cannot support Or tokens.", false)]
        public AFSearchToken(AFSearchOperator searchOperator, string value, string path, string valueType) : this(AFSearchFilter.Value, searchOperator, new string[] { value }, valueType, path, null) { }

        #endregion

        #region Nested tokens

        /// <summary>
        /// Initializes a new instance of the <see cref="AFSearchToken"/> struct.
        /// </summary>
        /// <param name="filter">The search filter option.</param>
        /// <param name="searchOperator">The search operator.</param>
        /// <param name="value">The search filter value.</param>
        /// <param name="nestedTokens">The nested search tokens.</param>
        [Obsolete("Use the AFSearchTokenBase derived classes. This constructor cannot support Or tokens.", false)]
        public AFSearchToken(AFSearchFilter filter, AFSearchOperator searchOperator, string value, IList<AFSearchToken> nestedTokens) : this(filter, searchOperator, new string[] { value }, String.Empty, String.Empty, nestedTokens) { }

        #endregion

        #region Multi-Value tokens

        /// <summary>
        /// Initializes a new instance of the <see cref="AFSearchToken"/> struct.
        /// </summary>
        /// <param name="filter">The search filter option.</param>
        /// <param name="searchOperator">The search operator.</param>
        /// <param name="values">The set of search filter value.</param>
        /// <param name="path">The search field selector.</param>
        [Obsolete("Use the AFSearchTokenBase derived classes. This constructor cannot support Or tokens.", false)]
        public AFSearchToken(AFSearchFilter filter, AFSearchOperator searchOperator, string[] values, string path) : this(filter, searchOperator, values, String.Empty, path, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFSearchToken"/> struct.
        /// </summary>
        /// <param name="values">The set of search filter value.</param>
        /// <param name="path">The search field selector.</param>
        /// <param name="valueType">The search field type hint.</param>
        [Obsolete("Use the AFSearchTokenBase derived classes. This constructor cannot support Or tokens.", false)]
        public AFSearchToken(string[] values, string path, string valueType) : this(AFSearchFilter.Value, AFSearchOperator.In, values, valueType, path, null) { }

        #endregion

        /// <summary>
        /// Copies a base token into the structure: a query token keeps its filter and nested
        /// tokens, a value token its path, operator, values and type, a filter token its filter,
        /// operator and values. An expression token (And/Or) has no such form.
        /// </summary>
        internal AFSearchToken(AFSearchTokenBase token)
        {
            switch (token)
            {
                case AFSearchQueryToken query:
                    this = new AFSearchToken(query.Filter, AFSearchOperator.Equal, null, String.Empty, String.Empty, query.TokenCollection.Select(t => new AFSearchToken(t)).ToList());
                    break;
                case AFSearchValueToken value:
                    string valueType = value.ValueType == AFSearchValueType.EnumerationSet ? value.ValueTypeQualifier
                        : value.ValueType == AFSearchValueType.None ? String.Empty : value.ValueType.ToString();
                    this = new AFSearchToken(AFSearchFilter.Value, value.Operator, value.Values, valueType, value.Path, null);
                    break;
                case AFSearchFilterToken filter:
                    this = new AFSearchToken(filter.Filter, filter.Operator, filter.Values, String.Empty, null, null);
                    break;
                default:
                    throw new NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCH_INVALID_TOKEN_JOIN, token));
            }
        }

        /// <summary>
        /// Every public constructor funnels here. Nested-token constructors pass String.Empty for
        /// the path, and the non-Value constructors pass String.Empty for the type hint.
        /// </summary>
        private AFSearchToken(AFSearchFilter filter, AFSearchOperator searchOperator, string[] values, string valueType, string path, IList<AFSearchToken> tokens)
        {
            Filter = filter;
            Operator = searchOperator;
            // Value always mirrors the first entry of values, so {"a","b"} gives Value "a", and a
            // null or empty array gives String.Empty rather than null. The conversion operator
            // relies on this when Values is null.
            Value = (values != null && values.Length != 0) ? values[0] : String.Empty;
            Values = values;
            ValueType = valueType;
            Path = path;
            Tokens = tokens;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the search filter.
        /// </summary>
        [Obsolete("Use the AFSearchTokenBase derived classes. This assumes default behaviors and cannot support Or tokens.", false)]
        public AFSearchFilter Filter { get; }

        /// <summary>
        /// Gets the search field selector.
        /// </summary>
        [Obsolete("Use the AFSearchTokenBase derived classes. This assumes default behaviors and cannot support Or tokens.", false)]
        public string Path { get; }

        /// <summary>
        /// Gets the search operator.
        /// </summary>
        [Obsolete("Use the AFSearchTokenBase derived classes. This assumes default behaviors and cannot support Or tokens.", false)]
        public AFSearchOperator Operator { get; }

        /// <summary>
        /// Gets the search filter value.
        /// </summary>
        [Obsolete("Use the AFSearchTokenBase derived classes. This assumes default behaviors and cannot support Or tokens.", false)]
        public string Value { get; }

        /// <summary>
        /// Gets the search field type hint.
        /// </summary>
        [Obsolete("Use the AFSearchTokenBase derived classes. This assumes default behaviors and cannot support Or tokens.", false)]
        public string ValueType { get; }

        /// <summary>
        /// Gets the nested tokens.
        /// </summary>
        [Obsolete("Use the AFSearchTokenBase derived classes. This assumes default behaviors and cannot support Or tokens.", false)]
        public IList<AFSearchToken> Tokens { get; }

        /// <summary>
        /// Gets set of search filter values.
        /// </summary>
        [Obsolete("Use the AFSearchTokenBase derived classes. This assumes default behaviors and cannot support Or tokens.", false)]
        public string[] Values { get; }

        #endregion

        /// <summary>
        /// Returns the string representation of the token.
        /// </summary>
        /// <returns>The string representation of the token.</returns>
        [Obsolete("Use the AFSearchTokenBase derived classes. This cannot support Or tokens.", false)]
        public override string ToString()
        {
            // A single token is rendered by the sequence overload as a one-element collection.
            return ToString(new AFSearchToken[] { this });
        }

        /// <summary>
        /// Returns the string representation of the tokens.
        /// </summary>
        /// <returns>The string representation of the token.</returns>
        /// <param name="tokens">The tokens to represent.</param>
        [Obsolete("Use the AFSearchTokenBase derived classes. This cannot support Or tokens.", false)]
        public static string ToString(IEnumerable<AFSearchToken> tokens)
        {
            // A null sequence renders as an empty string instead of throwing.
            if (tokens == null)
            {
                return String.Empty;
            }

            // A wrapper already holds a collection, so that collection is rendered as is. Any
            // other sequence is copied into a new collection first.
            return AFSearchTokenBase.ToString(((tokens as AFSearchTokenCollection.AFSearchTokenCollectionWrapper)?.TokenCollection ?? new AFSearchTokenCollection(tokens.ToList())));
        }

        #region IEquatable<AFSearchToken> Members

        /// <summary>
        /// Determines whether the specified <see cref="OSIsoft.AF.Search.AFSearchToken"/> is equal to the current <see cref="OSIsoft.AF.Search.AFSearchToken"/>.
        /// </summary>
        /// <param name="obj">The <see cref="OSIsoft.AF.Search.AFSearchToken"/> to compare with the current <see cref="OSIsoft.AF.Search.AFSearchToken"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="OSIsoft.AF.Search.AFSearchToken"/> is equal to the current
        /// <see cref="OSIsoft.AF.Search.AFSearchToken"/>; otherwise, <c>false</c>.</returns>
        [Obsolete("Use the AFSearchTokenBase derived classes.", false)]
        public bool Equals(AFSearchToken obj)
        {
            if (Filter != obj.Filter)
            {
                return false;
            }

            if (Operator != obj.Operator)
            {
                return false;
            }

            // Value is compared ordinally, ignoring case, so "Pump" equals "PUMP".
            if (!String.Equals(Value, obj.Value, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Path takes part in equality only for the Value filter. Tokens with other filters and
            // different paths compare equal.
            if (Filter == AFSearchFilter.Value
                && !String.Equals(Path, obj.Path, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Values are compared only for In. For other operators only the first value, held in
            // Value, takes part in equality. Two null arrays count as equal lengths, but a null
            // array and an empty one do not.
            if (Operator == AFSearchOperator.In
                && !(Values?.Length == obj.Values?.Length))
            {
                return false;
            }

            // The lengths matched above, so indexing obj.Values cannot run past its end. A null
            // Values makes the condition false and skips the loop.
            for (int i = 0; (Operator == AFSearchOperator.In && i < Values?.Length); ++i)
            {
                if (!String.Equals(Values[i], obj.Values[i], StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            // Nested tokens are compared for every filter and operator. A null list and an empty
            // list differ, and order matters.
            if (!(Tokens?.Count == obj.Tokens?.Count))
            {
                return false;
            }

            for (int i = 0; i < Tokens?.Count; ++i)
            {
                if (!Tokens[i].Equals(obj.Tokens[i]))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        [System.Diagnostics.DebuggerStepThrough]
        public override bool Equals(System.Object obj)
        {
            // A null or an object of another type is never equal. A boxed token is unboxed and
            // compared by value.
            return (obj is AFSearchToken) && Equals((AFSearchToken)obj);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override int GetHashCode()
        {
            // The hash mixes in Path and Values under the same Filter and Operator conditions as
            // Equals, so fields Equals skips never change it. Nested tokens are left out, which
            // costs only collisions.
            int hashCode = AFSupport.CombineHashCodes(Filter, Operator, StringComparer.OrdinalIgnoreCase.GetHashCode(Value ?? String.Empty));
            if (Filter == AFSearchFilter.Value)
            {
                hashCode = AFSupport.CombineHashCodes(hashCode, StringComparer.OrdinalIgnoreCase.GetHashCode(Path ?? String.Empty));
            }

            if (Operator == AFSearchOperator.In
                && Values?.Length > 0)
            {
                foreach (var val in Values)
                {
                    hashCode = AFSupport.CombineHashCodes(hashCode, StringComparer.OrdinalIgnoreCase.GetHashCode(val ?? String.Empty));
                }
            }

            return hashCode;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator ==(AFSearchToken lhs, AFSearchToken rhs)
        {
            // Both operands are struct values, so no null check is needed.
            return lhs.Equals(rhs);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator !=(AFSearchToken lhs, AFSearchToken rhs)
        {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// An empty AFSearchToken.
        /// </summary>
        [Obsolete("Use the AFSearchTokenBase derived classes.", false)]
        [NonSerialized]
        public static readonly AFSearchToken Empty = new AFSearchToken(AFSearchFilter.None, null, null);

        /// <summary>
        /// Supports conversion from value struct to new base tokens.
        /// </summary>
        [Obsolete("Use the directly implemented base tokens. This assumes default behaviors and cannot support Or tokens.", false)]
        public static implicit operator AFSearchTokenBase(AFSearchToken token)
        {
            // Any token equal to Empty converts to null rather than to a base token. That means
            // Filter None, operator Equal, a null Value and no nested tokens, with Path ignored
            // because the filter is not Value.
            if (token == Empty)
            {
                return null;
            }
            // Nested tokens take precedence over every other field. Only Filter and the nested
            // list carry over, and Operator, Values, Path and ValueType are dropped.
            if (token.Tokens != null)
            {
                return new AFSearchQueryToken(token.Filter, new AFSearchTokenCollection(token.Tokens));
            }
            if (token.Filter != AFSearchFilter.Value)
            {
                // When Values is null, Value was set to String.Empty, so the fallback array is a
                // single empty string.
                return new AFSearchFilterToken(token.Filter, token.Values ?? new string[] { token.Value }, token.Operator);
            }

            AFSearchValueType type = AFSearchValueType.None;
            string custom = String.Empty;
            // A ValueType that does not parse as an AFSearchValueType name is kept verbatim as the
            // enumeration set name. A null or empty ValueType leaves the type as None.
            if (!String.IsNullOrEmpty(token.ValueType) && !AFSupport.EnumTryParse(token.ValueType, out type))
            {
                type = AFSearchValueType.EnumerationSet;
                custom = token.ValueType;
            }
            return new AFSearchValueToken(token.Path, token.Values ?? new string[] { token.Value }, token.Operator, type, custom);
        }
    }
}
