using System;
using System.Collections.Generic;
using System.Text;

namespace OSIsoft.AF.Search
{
	/// <summary>
	/// A filtering token that is composed of multiple filtering tokens.
	/// </summary>
	[Serializable]
	public class AFSearchQueryToken : AFSearchFilterToken, IAFSearchTokenWithTokens
	{
		/// <summary>
		/// The interface member forwards to the internal override so that code holding only the
		/// interface can tell query tokens from expression tokens.
		/// </summary>
		AFSearchTokenType IAFSearchTokenWithTokens.TokenType => TokenType;

		internal override AFSearchTokenType TokenType => AFSearchTokenType.Query;

		/// <summary>
		/// Initializes a new instance of the AFSearchQueryToken class.
		/// </summary>
		/// <param name="filter">Specifies the <see cref="AFSearchFilter"/> filter that all subtokens will use.</param>
		/// <param name="tokens">Specifies the subtokens to be used.</param>
		public AFSearchQueryToken(AFSearchFilter filter, IList<AFSearchTokenBase> tokens = null)
			: base(filter)
		{
			// A null token list gives an empty collection, and the query token is still built;
			// expression tokens reject that.
			TokenCollection = new AFSearchTokenCollection(tokens);
		}

		internal AFSearchQueryToken(IList<AFSearchTokenBase> tokens = null)
			: this(AFSearchFilter.None, tokens)
		{
			// NOOP
		}

		/// <summary>
		/// Gets the token collection.
		/// </summary>
		public AFSearchTokenCollection TokenCollection { get; }

		/// <summary>
		/// Returns a string representing an instance of AFSearchQueryToken.
		/// </summary>
		/// <remarks>
		/// Note that
		/// <list type="number">
		/// <item>
		/// <description>
		/// This method does not return a text rendering of the query specified by the token. Instead, it returns a string that
		/// indicates the filter type, operator, and subtokens present in the query string.
		/// </description>
		/// </item>
		/// <item>
		/// <description>
		/// Currently, the number of constraints in this AFSearchQueryToken is hardcoded into the string being returned. Do
		/// not assume that the ToString method will always return a string in the given format - a change in number of
		/// constraints may break your application.
		/// </description>
		/// </item>
		/// </list>
		/// </remarks>
		/// <returns>
		/// A string that represents the current AFSearchQueryToken.
		/// </returns>
		public override string ToString()
		{
			string str = string.Empty;

			// An empty collection is shown as "{ }" so the output keeps its braces either way.
			if (TokenCollection.Count > 0)
				str = "{ " + AFSearchTokenBase.ToString(TokenCollection) + " }";
			else
				str = "{ }";

			return AFSupport.FormatString(
				Properties.NonTranslatable.FMT_SearchToken,
				new object[] {
					Filter,
					AFSearchTokenBase.SearchOperatorToText(Operator, true),
					str
				}
			);
		}

		/// <summary>
		/// Determines if the specified query token is equal to this query token.
		/// </summary>
		/// <param name="obj">The query token to which to compare to this query token.</param>
		/// <returns>True if the specified query token is equal to this token, false otherwise</returns>
		public bool Equals(AFSearchQueryToken obj)
		{
			// No instance equality, defer to base implementation
			if (!base.Equals(obj))
			{
				return false;
			}

			// Filter and Operator are checked again after the base check because the base may not
			// compare them.
			if (Filter != obj.Filter)
			{
				return false;
			}

			if (Operator != obj.Operator)
			{
				return false;
			}

			if (TokenCollection.Count != obj.TokenCollection.Count)
			{
				return false;
			}

			for (int i = 0; i < TokenCollection.Count; i++)
			{
				// A null entry equals only a null entry in the same slot; otherwise the token's
				// own Equals decides, so order matters.
				if (!(TokenCollection[i]?.Equals(obj.TokenCollection[i]) ?? obj.TokenCollection[i] is null))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Determines if the specified filter token is equal to this query token.
		/// </summary>
		/// <param name="obj">The filter token to which to compare to this query token.</param>
		/// <returns>True if the specified filter token is equal to this token, false otherwise</returns>
		public override bool Equals(AFSearchFilterToken obj) => Equals(obj as AFSearchQueryToken);

		/// <summary>
		/// Determines if the specified token is equal to this query token.
		/// </summary>
		/// <param name="obj">The token to which to compare to this query token.</param>
		/// <returns>True if the specified token is equal to this token, false otherwise</returns>
		public override bool Equals(AFSearchTokenBase obj) => Equals(obj as AFSearchQueryToken);

		/// <summary>
		/// Returns the hash code for this instance of the AFSearchQueryToken class.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer hash code.
		/// </returns>
		[System.Diagnostics.DebuggerStepThrough]
		public override int GetHashCode()
		{
			int hashCode = base.GetHashCode();

			// The null check matters only for a partly deserialized object, since the constructor
			// always sets the collection.
			if (TokenCollection?.Count > 0)
			{
				foreach (AFSearchTokenBase token in TokenCollection)
				{
					// Tokens are combined in order, so the same tokens in a different order
					// usually give a different hash, as Equals would also see them as different.
					hashCode = AFSupport.CombineHashCodes(hashCode, token);
				}
			}

			return hashCode;
		}
	}
	/// <summary>
	/// A list of filtering search tokens.
	/// </summary>
	[Serializable]
	public class AFSearchExpressionToken : AFSearchTokenBase, IAFSearchTokenWithTokens, IEquatable<AFSearchExpressionToken>
	{
		AFSearchTokenType IAFSearchTokenWithTokens.TokenType => TokenType;

		internal override AFSearchTokenType TokenType => AFSearchTokenType.Expression;

		internal AFSearchLogicalOperator LogicalOperator { get; }

		/// <summary>
		/// Initializes a new instance of the AFSearchExpressionToken class.
		/// </summary>
		/// <param name="logicalOperator">Specifies the <see cref="AFSearchLogicalOperator"/> operator that all subtokens will use.</param>
		/// <param name="tokens">Specifies the subtokens to be used.</param>
		public AFSearchExpressionToken(AFSearchLogicalOperator logicalOperator, IList<AFSearchTokenBase> tokens = null) : this(logicalOperator, tokens, false)
		{
		}

		internal AFSearchExpressionToken(AFSearchLogicalOperator logicalOperator, IList<AFSearchTokenBase> tokens, bool allowEmpty) : base(AFSearchFilter.None)
		{
			LogicalOperator = logicalOperator;
			// Public callers must pass at least one token; only internal callers may pass
			// allowEmpty to build an empty expression.
			if (allowEmpty || (tokens != null && tokens.Count > 0))
			{
				TokenCollection = new AFSearchTokenCollection(tokens);
			}
			else
			{
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_SEARCH_TOKEN_EMPTY_TOKEN_LIST_NOT_ALLOWED, nameof(AFSearchExpressionToken)), nameof(tokens));
			}
		}

		/// <summary>
		/// Gets the token collection.
		/// </summary>
		public AFSearchTokenCollection TokenCollection { get; }

		/// <summary>
		/// Returns a string representing an instance of AFSearchExpressionToken.
		/// </summary>
		/// <returns>
		/// A string that represents the current AFSearchExpressionToken.
		/// </returns>
		public override string ToString()
		{
			string str = string.Empty;

			if (TokenCollection.Count > 0)
			{
				StringBuilder sb = new StringBuilder();

				// Only OR lists get parentheses; AND entries are joined by a single space, with no
				// operator word.
				if (LogicalOperator == AFSearchLogicalOperator.Or)
					sb.Append("( ");

				for (int i = 0; i < TokenCollection.Count; i++)
				{
					if (i > 0)
					{
						if (LogicalOperator == AFSearchLogicalOperator.Or)
							sb.Append(" OR ");
						else
							sb.Append(" ");
					}
					sb.Append(TokenCollection[i].ToString());
				}

				if (LogicalOperator == AFSearchLogicalOperator.Or)
					sb.Append(" )");

				str = sb.ToString();
			}

			// An empty expression gives an empty string rather than "( )".
			return str;
		}

		/// <summary>
		/// An expression without tokens adds nothing to the query, so it is marked to be skipped.
		/// </summary>
		internal override bool IsIgnored
			=> !(TokenCollection?.Count > 0);

		/// <summary>
		/// Determines if the specified expression token is equal to this expression token.
		/// </summary>
		/// <param name="obj">The expression token to which to compare to this expression token.</param>
		/// <returns>True if the specified expression token is equal to this token, false otherwise</returns>
		public bool Equals(AFSearchExpressionToken obj)
		{
			// No instance equality, defer to base implementation
			if (!base.Equals(obj))
			{
				return false;
			}

			if (LogicalOperator != obj.LogicalOperator)
			{
				return false;
			}

			if (TokenCollection.Count != obj.TokenCollection.Count)
			{
				return false;
			}

			for (int i = 0; i < TokenCollection.Count; i++)
			{
				// Not using !=, since it will only check reference equality
				// We will use Equals( AFSearchTokenBase ) to check actual value equality.
				// Need to cover case when tokens <- null as well
				if (!(TokenCollection[i]?.Equals(obj.TokenCollection[i]) ?? obj.TokenCollection[i] is null))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Determines if the specified token is equal to this expression token.
		/// </summary>
		/// <param name="obj">The token to which to compare to this expression token.</param>
		/// <returns>True if the specified token is equal to this token, false otherwise</returns>
		public override bool Equals(AFSearchTokenBase obj) => Equals(obj as AFSearchExpressionToken);

		/// <summary>
		/// Returns the hash code for this instance of the AFSearchExpressionToken class.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer hash code.
		/// </returns>
		[System.Diagnostics.DebuggerStepThrough]
		public override int GetHashCode()
		{
			int hashCode = base.GetHashCode();

			// The operator goes into the hash so an AND list and an OR list with the same tokens
			// usually hash apart, matching Equals.
			hashCode = AFSupport.CombineHashCodes(hashCode, LogicalOperator);

			if (TokenCollection?.Count > 0)
			{
				foreach (AFSearchTokenBase token in TokenCollection)
				{
					hashCode = AFSupport.CombineHashCodes(hashCode, token);
				}
			}

			return hashCode;
		}
	}
}
