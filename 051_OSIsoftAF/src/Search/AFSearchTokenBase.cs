using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace OSIsoft.AF.Search
{
    /// <summary>
    /// Base class for types required on an AFSearchToken. These are the types that yield to building 
    /// searches using the object model.
    /// </summary>
    [Serializable, DebuggerDisplay("{ TokenType }Token { ToString() }")]
    public abstract class AFSearchTokenBase : IEquatable<AFSearchTokenBase>
    {
        /// <summary>
        /// The field is not serialized, so a deserialized token has TokenID equal to Guid.Empty,
        /// the same as a token built with AFSearchFilter.None.
        /// </summary>
        [NonSerialized] private readonly Guid _tokenID;

        /// <summary>
        /// Indicator of the search token type; usually filter or query. Other types are internal
        /// </summary>
        /// <remarks>
        /// This property must be explicitly defined in each derived class to ensure the property matches
        /// the defined types.
        /// </remarks>
        internal abstract AFSearchTokenType TokenType { get; }

        /// <summary>
        /// Returns a unique identifier for this token.
        /// </summary>
        internal Guid TokenID => _tokenID;

        #region Constructors

        /// <summary>
        /// Initializes the left token that is required on the search for all subsequent operations.
        /// </summary>
        /// <param name="filter">AFSearchFilter for this token</param>
        internal AFSearchTokenBase(AFSearchFilter filter)
        {
            Filter = filter;
            // Only the None filter shares the empty ID. Every other token gets a fresh ID, so two
            // otherwise equal tokens still have different TokenIDs.
            _tokenID = filter == AFSearchFilter.None ? Guid.Empty : Guid.NewGuid();
        }

        #endregion Constructors

        /// <summary>
        /// This search token's filter type.
        /// </summary>
        /// <seealso cref="AFSearchFilter"/>
        /// <seealso cref="AFSearchOperator"/>
        public AFSearchFilter Filter { get; }

        /// <summary>
        /// Joins the tokens using <see href="AFSearchOperator.And">And</see> which is the default.
        /// </summary>
        /// <param name="tokens">The tokens to be and'ed together</param>
        /// <returns>Returns a string comprising the tokens with an And operator</returns>
        public static string ToString(IList<AFSearchTokenBase> tokens)
        {
            StringBuilder strOut = new StringBuilder();
            if (tokens != null)
            {
                bool isFirstInList = true;
                foreach (AFSearchTokenBase token in tokens)
                {
                    if ((object)token != null && token.IsIgnored)
                        continue;

                    // Tokens are separated by a single space with no operator text, so tokens "A"
                    // and "B" give "A B". A null or empty list gives an empty string.
                    if (!isFirstInList)
                        strOut.Append(" ");

                    // Append(object) uses the token's ToString. A null entry adds no text, but its
                    // separator space is still written.
                    strOut.Append(token);
                    isFirstInList = false;
                }
            }
            return strOut.ToString();
        }

        /// <summary>
        /// Only these six filters count as configuration criteria. Every other filter, including
        /// None, returns false.
        /// </summary>
        internal bool IsConfigurationFilter
        {
            get
            {
                switch (Filter)
                {
                    case AFSearchFilter.AllAttributeTemplates:
                    case AFSearchFilter.AllDescendants:
                    case AFSearchFilter.ElementTemplate:
                    case AFSearchFilter.EnumeratedSet:
                    case AFSearchFilter.Sandbox:
                    case AFSearchFilter.UnitClass:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Indicates whether this token is a filter based on the token's type
        /// </summary>
        internal bool IsFilter => TokenType == AFSearchTokenType.Filter || TokenType == AFSearchTokenType.Query;

        #region Internal Methods

        /// <summary>
        /// Returns a string representation of the operator for use by attribute and element search filters
        /// </summary>
        /// <param name="oper">search operator to convert to string</param>
        /// <param name="emptyForEqual">don't display string "=" return empty string instead</param>
        /// <returns>translation of the search operator to a valid search expression</returns>
        internal static string SearchOperatorToText(AFSearchOperator oper, bool emptyForEqual = false)
        {
            switch (oper)
            {
                // With emptyForEqual set, Equal yields no text, so the caller's expression carries
                // no explicit "=".
                case AFSearchOperator.Equal: if (emptyForEqual) return string.Empty; else return "=";
                case AFSearchOperator.NotEqual: return "<>";
                case AFSearchOperator.LessThan: return "<";
                case AFSearchOperator.GreaterThan: return ">";
                case AFSearchOperator.LessThanOrEqual: return "<=";
                case AFSearchOperator.GreaterThanOrEqual: return ">=";
                case AFSearchOperator.In: return "IN";
            }
            // Any operator not listed above is rendered as Equal would be, so "=" is returned, or
            // an empty string when emptyForEqual is set.
            return emptyForEqual ? string.Empty : "=";
        }

        /// <summary>
        /// Indicates the token should be ignored by the ToString method.
        /// </summary>
        internal virtual bool IsIgnored => false;

        #endregion Internal Methods

        #region Equality and Comparison

        /// <summary>
        /// Compares the two AFSearchTokenBase objects to verify that the values which were passed in to create each are equal.
        /// </summary>
        /// <param name="obj">Object against which to compare this instance of <c>AFSearchTokenBase</c>.</param>
        /// <returns>Returns true if all arguments passed in to create each <c>AFSearchTokenBase</c> object are equal</returns>
        public virtual bool Equals(AFSearchTokenBase obj)
        {
            // The cast to object makes this a reference null check and avoids calling the
            // overloaded == operator.
            if ((object)obj == null)
                return false;

            // Only TokenType and Filter are compared. TokenID is left out so that separately built
            // tokens with the same values compare equal. Derived classes extend this for their own
            // values.
            if (TokenType != obj.TokenType)
                return false;

            if (Filter != obj.Filter)
                return false;

            return true;
        }

        /// <summary>
        /// Compares the two AFSearchTokenBase objects to verify that the values which were passed in to create each are equal.
        /// </summary>
        /// <param name="obj">Object against which to compare this instance of <c>AFSearchTokenBase</c>.</param>
        /// <returns>Returns true if all arguments passed in to create each <c>AFSearchTokenBase</c> object are equal</returns>
        [DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            return Equals(obj as AFSearchTokenBase);
        }

        /// <summary>
        /// Generates a hashcode based on the values passed in to create this instance of AFSearchTokenBase
        /// </summary>
        /// <returns>Hashcode</returns>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            // The hash uses the same two fields that Equals compares, so equal tokens always hash
            // alike.
            return AFSupport.CombineHashCodes(Filter, TokenType);
        }

        /// <summary>
        /// Determines whether or not the two AFSearchTokenBase objects are equal.
        /// </summary>
        /// <param name="lhs">Left side comparison</param>
        /// <param name="rhs">Right side comparison</param>
        /// <returns>True if values that created the two objects are equal</returns>
        [DebuggerStepThrough]
        public static bool operator ==(AFSearchTokenBase lhs, AFSearchTokenBase rhs)
        {
            // The cast to object avoids recursing into this operator. Two null references count as
            // equal.
            if ((object)lhs == null)
            {
                return ((object)rhs == null);
            }
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Determines whether or not the two AFSearchTokenBase objects are not equal.
        /// </summary>
        /// <param name="lhs">Left side comparison</param>
        /// <param name="rhs">Right side comparison</param>
        /// <returns>True if values that created the two objects are not equal</returns>
        [DebuggerStepThrough]
        public static bool operator !=(AFSearchTokenBase lhs, AFSearchTokenBase rhs)
        {
            // This gives the exact negation of ==, including the case where both sides are null.
            return !(((object)lhs) != null ? lhs.Equals(rhs) : ((object)rhs == null));
        }

        #endregion Equality and Comparison

        #region Conversion Operators

        /// <summary>
        /// Converts tokens to the base structure
        /// </summary>
        /// <param name="token">Derived token type to convert to base AFSearchToken</param>
        [Obsolete("Use the AFSearchTokenBase derived classes. AFSearchToken structure cannot support Or tokens.")]
        public static implicit operator AFSearchToken(AFSearchTokenBase token)
        {
            // A null token converts to AFSearchToken.Empty instead of throwing.
            return (object)token == null ? AFSearchToken.Empty : new AFSearchToken(token);
        }

        #endregion Conversion Operators
    }
}
