namespace OSIsoft.AF.Search
{
	using OSIsoft.AF.Analysis;
	using OSIsoft.AF.EventFrame;
	using OSIsoft.AF.Time;
	using OSIsoft.AF.UnitsOfMeasure;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Linq;
	using System.Text;

	/// <summary>
	/// Implement the query parser.
	/// </summary>
	internal class AFSearchQueryInfo
	{
		private const int TokenListCapacity = 20;
		/// <summary>
		/// The root query uses '\0' as its terminator, so it ends only at the end of the text
		/// unless the text itself contains a NUL character.
		/// </summary>
		private const char DefaultQueryTerminator = '\0';
		#region Private Fields
		private char QueryTerminator = DefaultQueryTerminator;

		private static readonly char[] FilterEndChars = new char[] { ':' };
		private static readonly char[] InOperEndChars = new char[] { ';' };

		/// <summary>
		/// Maps every AFSearchFilter name to its value, case-insensitively, so "name:", "NAME:" and
		/// "Name:" all resolve to the same filter.
		/// </summary>
		private static readonly Dictionary<string, AFSearchFilter> _filterNames =
			Enum.GetNames(typeof(AFSearchFilter))
			.ToDictionary(k => k, v => (AFSearchFilter)Enum.Parse(typeof(AFSearchFilter), v), StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// A null entry stands for any whitespace character; Peek(char?) tests Char.IsWhiteSpace
		/// when given this value instead of comparing characters.
		/// </summary>
		private static readonly char? WhitespaceChar = null;
		/// <summary>
		/// A keyword such as OR or AND only counts when followed by whitespace or '(', so a name
		/// like "ORDER" or "Andover" is read as a value, not an operator.
		/// </summary>
		private static readonly char?[] DefaultMatchWholeWord = { WhitespaceChar, '(' };

		private bool _isTerminated;
		private bool _isRoot;
		private int _index;
		#endregion

		#region Construction
		/// <summary>
		/// Initializes a new instance of the <see cref="AFSearchQueryInfo" /> class.
		/// </summary>
		/// <param name="query">The search query.</param>
		/// <param name="index">The starting zero-based character index within the search query string.</param>
		/// <param name="terminator">Specifies the terminating character for this Query or subquery.</param>
		/// <param name="isRoot">Denotes the root level query that contains ConfigurationTokens.</param>
		private AFSearchQueryInfo(in string query, in int index = 0, in char terminator = DefaultQueryTerminator, bool isRoot = true)
		{
			_index = index;
			_isRoot = isRoot;
			Query = query;
			QueryTerminator = terminator;

			Tokens = new List<AFSearchTokenBase>(TokenListCapacity);
			ConfigurationTokens = new List<AFSearchTokenBase>(TokenListCapacity);
		}
		#endregion

		#region Parse
		internal static IList<AFSearchTokenBase> ParseInternal(string query)
		{
			query = AFSupport.TrimString(query);

			AFSearchQueryInfo queryInfo = new AFSearchQueryInfo(query);

			queryInfo.Parse();

			return queryInfo.Tokens;
		}
		#endregion

		#region Properties
		private string Query { get; }

		private IList<AFSearchTokenBase> Tokens { get; }

		private IList<AFSearchTokenBase> ConfigurationTokens { get; }
		#endregion

		#region Helper Methods
		/// <summary>
		/// Check if EOF reached.
		/// </summary>
		/// <param name="offset">Offset from the current index</param>
		/// <returns>EOF reached</returns>
		private bool IsEOF(int offset = 0)
		{
			// Once a terminator has been consumed, the query counts as ended even when text
			// remains; the caller then resumes from the returned index.
			return _isTerminated || (_index + offset >= Query.Length);
		}

		/// <summary>
		/// Check if the current character matches the match characters.
		/// </summary>
		/// <param name="matchChars">List of match characters</param>
		/// <returns></returns>
		private bool MoveNextIfMatch(params char[] matchChars)
		{
			if (MatchAny(Current, matchChars))
			{
				MoveNext();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Check if the query matches the match string.
		/// </summary>
		/// <param name="s">String to match</param>
		/// <param name="ignoreCase">Flag to match ignoring cast</param>
		/// <param name="mustBeFollowedBy">If not null, the character must follow the matching string</param>
		/// <returns>Flag indicating whether the string was found</returns>
		private bool MoveNextIfMatch(string s, bool ignoreCase = false, char?[] mustBeFollowedBy = null)
		{
			if (Peek(s, 0, ignoreCase, mustBeFollowedBy))
			{
				_index += s.Length;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Check if the character at the index matches the given character.
		/// </summary>
		/// <param name="c">Character to match</param>
		/// <param name="offset">Offset from the current index</param>
		/// <param name="ignoreCase">Flag to match ignoring cast</param>
		/// <returns></returns>
		private bool Peek(char? c, int offset = 0, bool ignoreCase = false)
		{
			offset += _index;
			if (offset >= 0 && offset < Query.Length)
			{
				if (c != WhitespaceChar)
				{
					// An ignoreCase match compares upper-invariant forms; without it the match is
					// ordinal.
					return ignoreCase ? Char.ToUpperInvariant(Query[offset]) == Char.ToUpperInvariant(c.Value) : Query[offset] == c;
				}

				return Char.IsWhiteSpace(Query[offset]);
			}

			return false;
		}

		/// <summary>
		/// Check if the query matches the match string.
		/// </summary>
		/// <param name="s">String to match</param>
		/// <param name="offset">Offset of the start to match</param>
		/// <param name="ignoreCase">Flag to match ignoring cast</param>
		/// <param name="mustBeFollowedBy">If not null, the character must follow the matching string</param>
		/// <returns>Flag indicating whether the string was found</returns>
		private bool Peek(string s, int offset = 0, bool ignoreCase = false, char?[] mustBeFollowedBy = null)
		{
			for (int i = 0; i < s.Length; i++)
			{
				if (!Peek(s[i], offset + i, ignoreCase))
				{
					return false;
				}
			}

			// With follow characters given, the match must be followed by one of them; a match at
			// the very end of the text fails, because Peek is false past the end.
			if (mustBeFollowedBy != null && mustBeFollowedBy.Length > 0)
			{
				for (int i = 0; i < mustBeFollowedBy.Length; i++)
				{
					if (Peek(mustBeFollowedBy[i], offset + s.Length, ignoreCase))
					{
						return true;
					}
				}

				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Skip whitespace.
		/// </summary>
		private void SkipWhitespace()
		{
			while (Char.IsWhiteSpace(Current))
			{
				if (!MoveNext())
				{
					break;
				}
			}

			CheckForTerminator();
		}

		/// <summary>
		/// Check if the current character is the terminator.
		/// </summary>
		/// <returns></returns>
		private bool CheckForTerminator()
		{
			if (Peek(QueryTerminator))
			{
				MoveNext();
				_isTerminated = true;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Move to the next character.
		/// </summary>
		/// <returns>Flag indicating whether we've reached the end of the string</returns>
		private bool MoveNext()
		{
			// After termination the index is frozen, so an extra MoveNext cannot step past the
			// terminator into the parent's text.
			if (!_isTerminated)
			{
				_index++;
			}

			return !IsEOF();
		}

		/// <summary>
		/// Get the current character at the index.
		/// </summary>
		private char Current => IsEOF() || _index < 0 ? DefaultQueryTerminator : Query[_index];
		#endregion

		/***
		 * 
				< search string > = < or-query > ?< configuration filter >

				< or-query > = < and-query0 > { " OR " < and-query > }

				< and-query > = < paren-grouped-query0 > { " AND " < paren-grouped-query > }

				< paren-grouped-query > = { "(" < and-query > ")" } < filteredquery >

				< filtered-query > = < filter > "=" < filtervalue > | < filter > "=" < search string > | < filtervalue >

				< filter > = < subquery filter name > | < standard filter > | < configuration filter > | < inner filter >

				< filtervalue > = < quotedstring > | < integer >

				< subquery filter name > = < name >

				< quoted string > = < quote >< nonquote >< quote >

				< inner filter > = < empty >

				< standard filter > = "AllDescendants"
										| "InProgress"
										| "Root"
										| "Name"
										| "Description"
										| "Template" | "TemplateName"
										| "Category" | "CategoryName"
										| "Start" | "End" | "Duration" | "CreationDate" | "ModifyDate" | "TimeContext" | "TimeContextEnd"
										| "ElementName"
										| "Element" | "ElementReferenceTemplate"
										| "Type" | "ReferenceType"
										| "Severity" | "Status"
										| "Analysis" | "AnalysisName" | "Source"
										| "Target" | "TargetName" | "Destination"
										| "Sandbox"
										| "Value"
										| "IsAcknowledged" | "CanBeAcknowledged" | "IsAnnotated"
										| "Contact" | "ContactName"
										| "SortField" | "SortOrder"
										| "GroupID"
										| "IsInternal"
										| "Event Frame" | "EventFrame"
										| "PlugIn"
										| "PlugInName"
										| "Parent"
										| "ID"
										| "OwnerName"

				< configuration filter > = "Contact:" < search string >
		*/
		#region Parse

		/// <summary>
		/// Parse the search string into OR parts.
		/// </summary>
		/// <param name="copyToRoot">Flag to indicate whether to copy to Root token</param>
		/// <returns>Index where parsing completed</returns>
		private int Parse(bool copyToRoot = true)
		{
			// Parses the text from _index and returns the index just after what it consumed, so a
			// parent parser can carry on from there.
			AFSearchTokenBase token = null;

			if (!String.IsNullOrEmpty(this.Query))
			{
				SkipWhitespace();
				while (!IsEOF())
				{
					token = ParseOrQuery();
					if (token != null)
					{
						AFSearchExpressionToken expressionToken = token as AFSearchExpressionToken;
						// The root should contain a list of AND filters that are not grouped with parenthesis.
						// External COM typically does not parse the tokens into tree structures.
						// We copy tokens from subqueries in the current query to its Root list.
						if (copyToRoot && expressionToken != null && expressionToken.LogicalOperator == AFSearchLogicalOperator.And)
						{
							foreach (AFSearchTokenBase t in expressionToken.TokenCollection)
							{
								this.Tokens.Add(t);
							}
						}
						else
						{
							this.Tokens.Add(token);
						}
					}

					SkipWhitespace();
				}

				// Configuration filters are stored during parsing, and are added after.
				for (int i = 0; i < this.ConfigurationTokens.Count; i++)
				{
					token = this.ConfigurationTokens[i];
					this.Tokens.Add(token);
				}

				// A subquery opened by '(', '{' or "IN(" must reach its terminator; running off
				// the end of the text is a FormatException.
				if (QueryTerminator != DefaultQueryTerminator && !_isTerminated)
				{
					throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_MISSING_CLOSING, this.QueryTerminator, this.Tokens.Count > 0 ? this.Tokens[this.Tokens.Count - 1].ToString() : String.Empty));
				}
			}

			return _index;
		}

		/// <summary>
		/// Parse the search string into strings that are separated by ";" unless quoted
		/// </summary>
		/// <param name="values">Parsed string values</param>
		/// <param name="addDefaultIfEmpty">True if adding default string value if none</param>
		/// <returns>Index where parsing completed</returns>
		private int ParseStrings(out string[] values, bool addDefaultIfEmpty)
		{
			// Splits an IN list on ';' up to the terminator, e.g. "a; 'b;c'; d)" gives "a", "b;c"
			// and "d".
			List<string> strings = new List<string>();
			this.SkipWhitespace();
			String current = String.Empty;

			while (!IsEOF())
			{
				this.SkipWhitespace();
				bool isQuoted;
				current = ParseStringValue(out isQuoted, InOperEndChars);
				// An empty quoted entry such as '' is dropped, while an empty unquoted entry is
				// kept.
				if (!String.IsNullOrEmpty(current) || !isQuoted)
				{
					strings.Add(current);
				}

				this.SkipWhitespace();

				if (!MoveNextIfMatch(InOperEndChars))
				{
					break;
				}
			}

			// Reaching the end of the loop without the closing terminator means the list was never
			// closed.
			if (!_isTerminated)
			{
				throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_MISSING_CLOSING, this.QueryTerminator, current));
			}

			// An empty list becomes a single empty string when addDefaultIfEmpty is set, so
			// callers always get at least one value.
			if (strings.Count > 0 || !addDefaultIfEmpty)
			{
				values = strings.ToArray();
			}
			else
			{
				values = new[] { String.Empty };
			}

			return _index;
		}

		/// <summary>
		/// Parse the search query for OR statements.
		/// </summary>
		/// <returns>A search argument token</returns>
		private AFSearchTokenBase ParseOrQuery()
		{
			// Once any OR block yields no usable token and was not a configuration filter, the
			// blocks collected so far are dropped and later blocks are no longer collected.
			bool prependedIgnored = false;
			List<AFSearchTokenBase> childList = new List<AFSearchTokenBase>(TokenListCapacity);
			AFSearchTokenBase token = null;
			bool hasParsed = false;
			bool isAndConfigurationFilter = false;

			while (!IsEOF())
			{
				// Only the first block may start without OR; after that, any block not introduced
				// by OR ends this level and returns to the caller.
				if (MoveNextIfMatch("OR", true, DefaultMatchWholeWord))
				{
					// A block holding only a configuration filter cannot be joined with OR.
					if (isAndConfigurationFilter)
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_INVALID_LOGICAL_OPERATOR, "OR", this.Query));
					}
					this.SkipWhitespace();
				}
				else if (hasParsed)
				{
					break;
				}

				// Only the first OR block may start with a configuration filter; in later blocks
				// one as the first operand is a FormatException.
				token = ParseAndQuery(!hasParsed, out isAndConfigurationFilter);
				this.SkipWhitespace();

				// There could be multiple "OR" blocks like " (A AND B) or (C) OR (D AND E OR F) "
				// Once an ignored block is found, the blocks collected so far are dropped.
				if (!prependedIgnored)
				{
					if (token != null && !token.IsIgnored)
					{
						AFSearchExpressionToken expressionToken = token as AFSearchExpressionToken;
						// A nested OR expression is flattened into this one, since OR is
						// associative.
						if (expressionToken?.LogicalOperator == AFSearchLogicalOperator.Or && expressionToken.TokenCollection.Count > 0)
						{
							foreach (AFSearchTokenBase t in expressionToken.TokenCollection)
							{
								childList.Add(t);
							}
						}
						else
						{
							childList.Add(token);
						}

						isAndConfigurationFilter = false;
					}
					else if (!isAndConfigurationFilter)
					{
						prependedIgnored = true;
						childList.Clear();
					}
				}

				if (!hasParsed)
				{
					hasParsed = true;
				}
			}

			if (childList.Count > 1)
			{
				return new AFSearchExpressionToken(AFSearchLogicalOperator.Or, childList);
			}

			if (childList.Count == 1)
			{
				return childList[0];
			}

			return null;
		}

		/// <summary>
		/// Parse the search query for AND statements.
		/// </summary>
		/// <param name="allowConfigFilter">Flag to allow configuration filter</param>
		/// <param name="wasConfigFilter">Out flag to denote if a ConfigurationFilter was ignored</param>
		/// <returns>A search argument token</returns>
		private AFSearchTokenBase ParseAndQuery(bool allowConfigFilter, out bool wasConfigFilter)
		{
			List<AFSearchTokenBase> childList = new List<AFSearchTokenBase>(TokenListCapacity);
			AFSearchTokenBase token = null;
			wasConfigFilter = false;
			bool hasParsed = false;

			// After the first operand an OR ends the AND chain and is left in place for
			// ParseOrQuery.
			while (!IsEOF() && (!hasParsed || !Peek("OR", 0, true, DefaultMatchWholeWord)))
			{
				if (MoveNextIfMatch("AND", true, DefaultMatchWholeWord))
				{
					this.SkipWhitespace();
				}

				token = ParseParenQuery();
				this.SkipWhitespace();

				if (token != null && !token.IsIgnored)
				{
					if (token.IsConfigurationFilter)
					{
						// Confiuration filters can only occur at the top-level under an AND
						if (!allowConfigFilter)
						{
							throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_INVALID_LOGICAL_OPERATOR, "OR", this.Query));
						}

						// Configuration filters are rejected inside parentheses, because those
						// subqueries are created with isRoot false.
						if (!_isRoot)
						{
							throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_INVALID_FILTER_SUBEXPRESSION, token.Filter, this.Query));
						}

						this.ConfigurationTokens.Add(token);
						wasConfigFilter = true;
					}
					else
					{
						wasConfigFilter = false;
						AFSearchExpressionToken expressionToken = token as AFSearchExpressionToken;

						// Add tokens of subexpression under the current query with order separated by "AND"
						// This is so the current query is normalized and easier for external clients to read.
						// Otherwise there would be sequence of subqueries involving "AND" with 2 children each
						if (expressionToken != null && expressionToken.LogicalOperator == AFSearchLogicalOperator.And && expressionToken.TokenCollection.Count > 0)
						{
							foreach (AFSearchTokenBase t in expressionToken.TokenCollection)
							{
								childList.Add(t);
							}
						}
						else
						{
							childList.Add(token);
						}
					}
				}

				// Every operand after the first may be a configuration filter.
				allowConfigFilter = true;

				if (!hasParsed)
				{
					hasParsed = true;
				}
			}

			if (childList.Count > 1)
			{
				return new AFSearchExpressionToken(AFSearchLogicalOperator.And, childList);
			}

			if (childList.Count == 1)
			{
				return childList[0];
			}

			return null;
		}

		/// <summary>
		/// Parse query filter.
		/// </summary>
		/// <returns>A search argument token</returns>
		private AFSearchTokenBase ParseParenQuery()
		{
			if (MoveNextIfMatch('('))
			{
				this.SkipWhitespace();
				// Saves the position just after '(' and any whitespace, so an empty "()" can be
				// detected below.
				int startingIndex = _index;

				// The subquery reads the same text from the current index with ')' as its
				// terminator; this parser then resumes where the subquery stopped.
				AFSearchQueryInfo newQuery = new AFSearchQueryInfo(Query, in _index, ')', isRoot: false);
				_index = newQuery.Parse(copyToRoot: false);

				// Move tokens of subquery out of a "AND" expression list.
				// This is so the current query is normalized and easier for external clients to read.
				// Otherwise there would be sequence of subqueries involving "AND" with 2 children each
				if (newQuery.Tokens.Count > 0)
				{
					// Only the first token is kept; without copyToRoot a parenthesised group
					// normally yields a single AND or OR token.
					return newQuery.Tokens[0];
				}
				else if (newQuery.Tokens.Count == 0 && _index - startingIndex == 1)
				{
					// If the query was in a parentheses then the parser should return a NULL token. If the query
					// parsed an empty string (i.e. the parser index has not been moved) then a FormatException
					// should be thrown and the query ignored    
					throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_FILTER_BEFORE_CLOSEPAREN, Query));
				}

				return null;
			}

			return ParseQueryFilter();
		}

		/// <summary>
		/// Parse query filter.
		/// </summary>
		/// <returns>A search argument token</returns>
		private AFSearchTokenBase ParseQueryFilter()
		{
			AFSearchTokenBase token = null;
			string value;
			bool filterIsNameValueType;
			// Reads the filter name up to ':'; a quoted name sets filterIsNameValueType, which
			// skips both the OR/AND check and the GUID test below.
			value = this.ParseStringValue(out filterIsNameValueType, FilterEndChars);

			// Error if filter is "OR" or "AND". We check this error at ParseOrQuery and ParseAndQuery respectively
			// I.e. "tpl=tt AND OR tpl=tt2"
			if (!filterIsNameValueType && (value.Equals("OR", StringComparison.OrdinalIgnoreCase) || value.Equals("AND", StringComparison.OrdinalIgnoreCase)))
			{
				throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_INVALID_LOGICAL_OPERATOR, value, AFSearchTokenBase.ToString(Tokens)));
			}

			AFSearchFilter filter = AFSearchFilter.None;
			AFSearchOperator op = AFSearchOperator.Equal;
			string[] values = null;
			string valueTypeQualifier = String.Empty;
			bool IsValueTypeQuoted = false;
			string valueFilter = String.Empty;

			if (MoveNextIfMatch(FilterEndChars))
			{
				filter = GetFilter(value);
				if (filter == AFSearchFilter.None)
				{
					throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_FILTER, value));
				}

				// Two forms are accepted, "|Attr:>5" and "Value:|Attr:>5"; in the second form the
				// '=' after "Value:" is optional and the closing ':' is required.
				if (filter == AFSearchFilter.Value)
				{
					if (!value.StartsWith("|", StringComparison.OrdinalIgnoreCase))
					{
						op = ParseOperator();
						if (op != AFSearchOperator.Equal)
						{
							throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_OPERATOR, AFSearchTokenBase.SearchOperatorToText(op, false), filter));
						}

						this.SkipWhitespace();
						value = ParseStringValue(FilterEndChars);
						if (!MoveNextIfMatch(FilterEndChars))
						{
							throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUEFILTER_END, value, filter));
						}
					}

					// In both forms the attribute path must begin with '|'.
					if (!value.StartsWith("|", StringComparison.OrdinalIgnoreCase))
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_FILTER, value));
					}

					valueFilter = value;
				}

				op = ParseOperator();
				// Whitespace is skipped only for other filters, so a Value filter's operand must
				// follow its operator directly.
				if (filter != AFSearchFilter.Value)
				{
					this.SkipWhitespace();
				}

				CheckFilterOperation(filter, op);

				// IN values are read by a child parser with ')' as terminator; because values is
				// then set, the single value read below is not used as the token's value.
				if (op == AFSearchOperator.In)
				{
					AFSearchQueryInfo newQuery = new AFSearchQueryInfo(Query, in _index, ')', isRoot: true);
					_index = newQuery.ParseStrings(out values, true);
				}

				// A value opening with '{' is parsed as a nested query; if none is found, the
				// plain value is read next.
				token = ParseNestedQuery(filter, op, out value);
				if (token == null && String.IsNullOrEmpty(value))
				{
					// Value filters read their value with no end characters, so ':' may appear in
					// it; other filters stop at ':'.
					value = ParseStringValue(filter == AFSearchFilter.Value ? null : FilterEndChars);
				}

				ValidateFilterValue(filter, value);

				this.SkipWhitespace();
				// An optional "AS type" after the value sets the value type for Value filters,
				// e.g. "|Attr:=5 AS Int32".
				valueTypeQualifier = ParseValueTypeCast(out IsValueTypeQuoted);
			}
			else if (filter == AFSearchFilter.None)
			{
				Guid id;
				// Without a "name:" prefix, an unquoted GUID keeps filter None and any other text
				// becomes a Name filter, so "abc" means Name:abc.
				if (filterIsNameValueType || !AFSupport.GuidTryParse(value, out id))
				{
					// If no filter is specified and the value is quoted or is not a GUID,
					// then we default to AFSearchFilter.Name
					filter = AFSearchFilter.Name;
				}
			}

			if (token == null)
			{
				if (values == null)
				{
					values = new[] { value };
				}

				if (filter == AFSearchFilter.Value)
				{
					string typeValue;
					token = new AFSearchValueToken(valueFilter, values, op, GetValueType(IsValueTypeQuoted, valueTypeQualifier, out typeValue), typeValue);
				}
				else
				{
					token = new AFSearchFilterToken(filter, values, op, true, false);
				}
			}

			return token;
		}

		/// <summary>
		/// Parse query filter.
		/// </summary>
		/// <param name="filter">The current filter token supplied to check subquery filter is valid</param>
		/// <param name="oper">The query operator</param>
		/// <param name="filterValue">The string reference</param>
		/// <returns>A search argument token</returns>
		private AFSearchQueryToken ParseNestedQuery(AFSearchFilter filter, AFSearchOperator oper, out string filterValue)
		{
			filterValue = string.Empty;
			AFSearchQueryToken token = null;
			if (MoveNextIfMatch('{'))
			{
				AFSearchQueryInfo newQuery = new AFSearchQueryInfo(Query, in _index, '}');
				_index = newQuery.Parse();

				// If query is empty, return the raw string surrounded by curly braces as type string.
				if (newQuery.Tokens.Count == 1 && newQuery.Tokens[0].TokenType == AFSearchTokenType.Filter && newQuery.Tokens[0].Filter == AFSearchFilter.None && newQuery._isTerminated)
				{
					filterValue = String.Concat("{", (newQuery.Tokens[0] as AFSearchFilterToken).Value, "}");
				}
				else
				{
					// A real nested query can only be compared with '='.
					if (oper != AFSearchOperator.Equal)
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_OPERATOR, AFSearchTokenBase.SearchOperatorToText(oper, false), filter));
					}

					token = new AFSearchQueryToken(filter, newQuery.Tokens);
				}
			}

			return token;
		}

		private static AFSearchFilter GetFilter(string name)
		{
			if (_filterNames.TryGetValue(name, out AFSearchFilter filter))
			{
				return filter;
			}

			// Any unrecognised name beginning with '|' is an attribute path and maps to the Value
			// filter.
			if (name.StartsWith("|", StringComparison.OrdinalIgnoreCase))
			{
				return AFSearchFilter.Value;
			}

			// No filters match.
			return AFSearchFilter.None;
		}

		private AFSearchOperator ParseOperator()
		{
			if (MoveNextIfMatch('='))
			{
				return AFSearchOperator.Equal;
			}

			// "<>" and "<=" are tried before "<", so the longer operators are not cut short.
			if (MoveNextIfMatch('<'))
			{
				if (MoveNextIfMatch('>'))
				{
					return AFSearchOperator.NotEqual;
				}

				if (MoveNextIfMatch('='))
				{
					return AFSearchOperator.LessThanOrEqual;
				}

				return AFSearchOperator.LessThan;
			}

			if (MoveNextIfMatch('>'))
			{
				if (MoveNextIfMatch('='))
				{
					return AFSearchOperator.GreaterThanOrEqual;
				}

				return AFSearchOperator.GreaterThan;
			}

			// "IN(" must be written with no space before the parenthesis; the match ignores case
			// and also consumes the '('.
			if (MoveNextIfMatch("IN(", true))
			{
				return AFSearchOperator.In;
			}

			// With no operator present nothing is consumed and Equal is assumed, so "Name:abc"
			// means Name:=abc.
			return AFSearchOperator.Equal;
		}

		private static void CheckFilterOperation(AFSearchFilter filter, AFSearchOperator oper)
		{
			switch (filter)
			{
				case AFSearchFilter.None:
				case AFSearchFilter.Value:
					break;
				case AFSearchFilter.AllDescendants:
				case AFSearchFilter.InProgress:
				case AFSearchFilter.Root:
				case AFSearchFilter.Name:
				case AFSearchFilter.Description:
				case AFSearchFilter.Template:
				case AFSearchFilter.Category:
				case AFSearchFilter.ElementName:
				case AFSearchFilter.Type:
				case AFSearchFilter.IsAcknowledged:
				case AFSearchFilter.CanBeAcknowledged:
				case AFSearchFilter.IsAnnotated:
				case AFSearchFilter.ElementReferenceTemplate:
				case AFSearchFilter.Analysis:
				case AFSearchFilter.TemplateName:
				case AFSearchFilter.CategoryName:
				case AFSearchFilter.ReferenceType:
				case AFSearchFilter.Sandbox:
				case AFSearchFilter.Target:
				case AFSearchFilter.Contact:
				case AFSearchFilter.ContactName:
				case AFSearchFilter.Status:
				case AFSearchFilter.SortField:
				case AFSearchFilter.SortOrder:
				case AFSearchFilter.GroupID:
				case AFSearchFilter.Source:
				case AFSearchFilter.Destination:
				case AFSearchFilter.AnalysisName:
				case AFSearchFilter.TargetName:
				case AFSearchFilter.TimeContext:
				case AFSearchFilter.TimeContextEnd:
				case AFSearchFilter.IsInternal:
				case AFSearchFilter.EventFrame:
				case AFSearchFilter.PlugIn:
				case AFSearchFilter.PlugInName:
				case AFSearchFilter.Parent:
				case AFSearchFilter.OwnerName:
					// only equal is allowed
					if (oper != AFSearchOperator.Equal)
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_OPERATOR, AFSearchTokenBase.SearchOperatorToText(oper, false), filter));
					}
					break;
				// operator applied for date/time/timespan only
				case AFSearchFilter.Start:
				case AFSearchFilter.End:
				case AFSearchFilter.Duration:
				case AFSearchFilter.CreationDate:
				case AFSearchFilter.ModifyDate:
				case AFSearchFilter.Severity:
					if (oper == AFSearchOperator.In)
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_OPERATOR, AFSearchTokenBase.SearchOperatorToText(oper, false), filter));
					}
					break;
				// operator applied for type, guid and int32 only
				case AFSearchFilter.Element:
				case AFSearchFilter.ID:
					// allow only equal, or IN()
					if (oper != AFSearchOperator.Equal && oper != AFSearchOperator.In)
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_OPERATOR, AFSearchTokenBase.SearchOperatorToText(oper, false), filter));
					}
					break;
				// A filter not listed here is rejected whatever its operator.
				default:
					throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_OPERATOR, AFSearchTokenBase.SearchOperatorToText(oper, false), filter));
			}
		}

		private static string ValidateFilterValue(AFSearchFilter filter, string filterValue)
		{
			switch (filter)
			{
				case AFSearchFilter.None:
					break;
				// filter applied for string compare only
				case AFSearchFilter.Root:
				case AFSearchFilter.Name:
				case AFSearchFilter.Description:
				case AFSearchFilter.Template:
				case AFSearchFilter.Category:
				case AFSearchFilter.ElementName:
				case AFSearchFilter.Type:
				case AFSearchFilter.ElementReferenceTemplate:
				case AFSearchFilter.Analysis:
				case AFSearchFilter.Element:
				case AFSearchFilter.TemplateName:
				case AFSearchFilter.CategoryName:
				case AFSearchFilter.ReferenceType:
				case AFSearchFilter.Target:
				case AFSearchFilter.Contact:
				case AFSearchFilter.ContactName:
				case AFSearchFilter.Source:
				case AFSearchFilter.Destination:
				case AFSearchFilter.AnalysisName:
				case AFSearchFilter.TargetName:
				case AFSearchFilter.EventFrame:
				case AFSearchFilter.PlugIn:
				case AFSearchFilter.PlugInName:
				case AFSearchFilter.Parent:
				case AFSearchFilter.ID:
				case AFSearchFilter.OwnerName:
				case AFSearchFilter.Value: // Name-value type
					break;
				// AFTime
				case AFSearchFilter.Start:
				case AFSearchFilter.End:
				case AFSearchFilter.CreationDate:
				case AFSearchFilter.ModifyDate:
				case AFSearchFilter.TimeContext:
				case AFSearchFilter.TimeContextEnd:
					Time.AFTime afTime;
					// Times are parsed with the invariant culture, so the result does not depend
					// on the machine's regional settings.
					if (!Time.AFTime.TryParse(filterValue, CultureInfo.InvariantCulture, out afTime))
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, filterValue, filter));
					}
					break;
				// AFTimeSpan
				case AFSearchFilter.Duration:
					Time.AFTimeSpan afTimeSpan;
					if (!Time.AFTimeSpan.TryParse(filterValue, CultureInfo.InvariantCulture, out afTimeSpan))
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, filterValue, filter));
					}
					break;
				// Enumerations
				case AFSearchFilter.Severity:
					AFSeverity sev;
					if (!AFSupport.EnumTryParse(filterValue, out sev))
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, filterValue, filter));
					}
					break;
				case AFSearchFilter.SortField:
					AFSortField field;
					if (!AFSupport.EnumTryParse(filterValue, out field))
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, filterValue, filter));
					}
					break;
				case AFSearchFilter.SortOrder:
					AFSortOrder order;
					// ASC and DESC are accepted as well as the AFSortOrder names, ignoring case.
					if (!AFSupport.StringCompare(filterValue, "ASC", ignoreCase: true) &&
						!AFSupport.StringCompare(filterValue, "DESC", ignoreCase: true) &&
						!AFSupport.EnumTryParse(filterValue, out order))
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, filterValue, filter));
					}
					break;
				case AFSearchFilter.Status:
					AFStatus status;
					if (!AFSupport.EnumTryParse(filterValue, out status))
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, filterValue, filter));
					}
					break;
				// int16
				case AFSearchFilter.GroupID:
					short groupID;
					// GroupID must fit in Int16, -32768 to 32767; "40000" fails.
					if (!Int16.TryParse(filterValue, out groupID))
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, filterValue, filter));
					}
					break;
				// Conversion
				case AFSearchFilter.AllDescendants:
				case AFSearchFilter.InProgress:
				case AFSearchFilter.IsAcknowledged:
				case AFSearchFilter.CanBeAcknowledged:
				case AFSearchFilter.IsAnnotated:
				case AFSearchFilter.Sandbox:
				case AFSearchFilter.IsInternal:
					bool value;
					if (!AFSupport.BoolTryParse(filterValue, out value))
					{
						throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, filterValue, filter));
					}
					break;
				default:
					throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, filterValue, filter));
			}

			return filterValue;
		}
		#endregion

		#region Filter Value

		private string ParseStringValue(char[] endChars = null)
		{
			bool isQuoted;
			return ParseStringValue(out isQuoted, endChars);
		}

		private string ParseStringValue(out bool isQuoted, char[] endChars)
		{
			char quoteChar = '\0';
			if (MoveNextIfMatch('\''))
			{
				quoteChar = '\'';
			}
			else if (MoveNextIfMatch('\"'))
			{
				quoteChar = '\"';
			}

			// An opening ' or " makes the value quoted, allowing whitespace, ':', ';' and the
			// terminator inside it.
			isQuoted = (quoteChar != '\0');

			StringBuilder sb = new StringBuilder();
			while (!IsEOF())
			{
				// If the text is quoted, escape can be used.
				// If the text is quoted, any delimiter can be used.
				if (isQuoted)
				{
					if (!MoveNextInQuote(quoteChar))
					{
						break;
					}
				}
				else
				{
					// Unquoted, a backslash takes the next character literally, so "a\ b" reads as
					// "a b" and "\:" as ":".
					if (Current == '\\')
					{
						if (!MoveNext())
						{
							break;
						}
					}
					else if (Current == QueryTerminator)
					{
						_isTerminated = true;
						MoveNext();
						break;
					}
					else if (Char.IsWhiteSpace(Current) || MatchAny(Current, endChars))
					{
						break;
					}
				}

				sb.Append(Current);
				MoveNext();
				if (!isQuoted)
				{
					// Marks termination as soon as the terminator follows the appended character.
					CheckForTerminator();
				}
			}

			return sb.ToString();
		}

		private string ParseValueTypeCast(out bool isQuoted)
		{
			isQuoted = false;
			if (MoveNextIfMatch("AS", ignoreCase: true, mustBeFollowedBy: new char?[] { WhitespaceChar, '\'', '\"' }))
			{
				this.SkipWhitespace();
				return ParseStringValue(out isQuoted, null);
			}

			return string.Empty;
		}

		private static AFSearchValueType GetValueType(bool isQuoted, string parsedValueType, out string valueTypeQualifier)
		{
			valueTypeQualifier = string.Empty;
			AFSearchValueType valueType = AFSearchValueType.None;
			// A quoted type name, or one that is not an AFSearchValueType name, is taken as an
			// enumeration set whose name is the qualifier; no "AS" gives None.
			if (isQuoted || (!string.IsNullOrEmpty(parsedValueType) && !AFSupport.EnumTryParse(parsedValueType, out valueType)))
			{
				valueType = AFSearchValueType.EnumerationSet;
				valueTypeQualifier = parsedValueType;
			}

			return valueType;
		}

		/// <summary>
		/// Move to the next character.
		/// </summary>
		/// <param name="endQuoteChar">Clossing quote character</param>
		/// <returns>Flag indicating whether we've reached the end of the string</returns>
		private bool MoveNextInQuote(char endQuoteChar)
		{
			// A doubled closing quote stands for one literal quote, as in 'it''s', read as it's.
			if (MoveNextIfMatch(endQuoteChar))
			{
				// True only when the quote is doubled, so the second quote is appended; a single
				// quote ends the value.
				return Current == endQuoteChar;
			}

			// Inside quotes a backslash escapes either kind of quote.
			if (Current == '\\' && (Peek('\'', 1) || Peek('\"', 1)))
			{
				MoveNext();
			}

			return true;
		}
		#endregion

		#region Helper Methods

		/// <summary>
		/// Check if a character matches any match characters
		/// </summary>
		/// <param name="c">Character to match</param>
		/// <param name="matchChars">Match characters</param>
		/// <returns></returns>
		private static bool MatchAny(char c, char[] matchChars)
		{
			if (matchChars != null && matchChars.Length > 0)
			{
				foreach (char m in matchChars)
				{
					if (c == m)
					{
						return true;
					}
				}
			}

			return false;
		}
		#endregion
	}
}
