using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// This struct represents an attribute name, search operator, and value used
    /// to query for PI Points.
    /// </summary>
    [Serializable()]
    public struct PIPointQuery : IEquatable<PIPointQuery>
    {
        /// <summary>
        /// Field names always end at ':', and inside parentheses ')' also ends names and values.
        /// Outside parentheses a value ends only at whitespace, which is why ValueEndChars is null.
        /// </summary>
        private static char[] InParensEndChars = new char[] { ':', ')' };
        private static char[] EndChars = new char[] { ':' };
        private static char[] InParensValueEndChars = new char[] { ':', ')' };
        private static char[] ValueEndChars = null;

        /// <summary>
        /// Set only when AttributeName names a value query type. It is null otherwise, which makes
        /// ValueQueryType None and Evaluate false. It is built once in the constructor, so setting
        /// AttributeName or AttributeValue later does not change it.
        /// </summary>
        private PIPointQueryByValues _queryValues;

        /// <summary>
        /// Parses a query into a list of list of PIPointQuery objects.  The query item are "ored" together.
        /// For example, (A AND B) OR (C AND D) will parse to "A AND B" OR "C AND D".
        /// </summary>
        /// <param name="piServer">The PI Server from which to retrieve PI Point objects.</param>
        /// <param name="query">The query string to parse.  This is a free form query.  For example "tag:=A* OR pointtype:=Float".</param>
        /// <param name="searchNameAndDescriptor">
        /// Optional flag, if true the name and descriptor will be searched for a match and the query is not common point attributes 
        /// and queryontext is free text, this is defaulted to False.  If False, only point names are searched.
        /// NOTE!  This flag will increase the possibility of search results, and might cause performance issues when true.
        /// </param>
        /// <param name="searchOption">
        /// Optional specifies how matches are found for the value, this is defaulted to ExactMatch.
        /// </param>
        /// <returns>A list of list of PIPointQuery objects.  The list items are OR'd together.  The list items may have an AND
        /// with the other items in the list.  May return a null if no items found</returns>
        public static IList<IEnumerable<PIPointQuery>> ParseQuery(PIServer piServer, string query, bool searchNameAndDescriptor = false,
            AFSearchTextOption searchOption = AFSearchTextOption.ExactMatch)
        {
            // Blank text returns null, whereas a parse that adds no filter yields the default
            // all-points filter.
            if (string.IsNullOrWhiteSpace(query))
                return null;    // Not a valid query.

            PIParseQueryInfo parseInfo = new PIParseQueryInfo(piServer, query, searchNameAndDescriptor, searchOption);

            ParseAndCondition(parseInfo); // parse the first query.
            // Groups are separated only by OR. Any other text between filters is read as AND
            // within the current group.
            while (parseInfo.IsOR())    // subsequent queries are must start with "OR".
            {
                ParseAndCondition(parseInfo);
            }

            // Text that neither IsAND nor IsOR accepts ends the loop and lands here. For example,
            // the second ')' in "(a))".
            if (!parseInfo.IsEOF())
            {
                // The query contains a syntax that is not valid and could be a misspelled "AND" keyword.  For example: "f=10 AMD BF=10".
                throw new FormatException(
                    AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_FILTER, parseInfo.NextWord()));
            }

            return parseInfo.Finish();
        }

        /// <summary>
        /// Create a <see cref="PIPointQuery" /> instance
        /// </summary>
        /// <param name="attributeName">The name of the attribute on which to query</param>
        /// <param name="searchOperator">The operator to use in the query</param>
        /// <param name="value">The value to compare the attribute to using the operator</param>
        public PIPointQuery(string attributeName, AFSearchOperator searchOperator, string value)
            : this()
        {
            this.AttributeName = attributeName;
            this.Operator = searchOperator;
            this.AttributeValue = value;

            PIPointValueQueryType type = PIPointQueryByValues.GetPIPointValueQueryType(AttributeName);
            if (type != PIPointValueQueryType.None)
            {
                this._queryValues = new PIPointQueryByValues(type, searchOperator, AttributeValue);
            }
        }

        #region Public properties

        /// <summary>
        /// The name of the attribute on which to query
        /// </summary>
        public string AttributeName { get; set; }

        /// <summary>
        /// The operator to use in the query
        /// </summary>
        public AFSearchOperator Operator { get; set; }

        /// <summary>
        /// The value to compare the attribute to using the operator
        /// </summary>
        public string AttributeValue { get; set; }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Get the string representation of this instance
        /// </summary>
        /// <returns>A string for the query</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            string safeValue = (AttributeValue == null) ? Properties.Resources.MSG_NULL : AttributeValue;
            return AFSupport.FormatString(Properties.Resources.FMT_AttributeValueQuery, AttributeName, Operator, safeValue);
        }

        /// <summary>
        /// Compares this instance to a specified object and returns an indication of their relative values.
        /// </summary>
        /// <returns>
        /// Returns true if obj is an instance of <see cref="PIPointQuery"/> and equals the value of this instance; otherwise, false.
        /// </returns>
        /// <param name="obj">
        /// An object to compare, or null.
        /// </param>
        [System.Diagnostics.DebuggerStepThrough]
        public override bool Equals(object obj) { return obj is PIPointQuery && Equals((PIPointQuery)obj); }

        /// <summary>
        /// Compares this instance to a specified object and returns an indication of their relative values.
        /// </summary>
        /// <returns>
        /// Returns true if obj is an instance of <see cref="PIPointQuery"/> and equals the value of this instance; otherwise, false.
        /// </returns>
        /// <param name="obj">
        /// An object to compare, or null.
        /// </param>
        public bool Equals(PIPointQuery obj) { return (Operator == obj.Operator && Object.Equals(AttributeName, obj.AttributeName) && Object.Equals(AttributeValue, obj.AttributeValue)); }

        /// <summary>
        /// Get the hash code for this instance
        /// </summary>
        /// <returns>A 32-bit signed integer hash code</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public override int GetHashCode()
        {
            int hash = Operator.GetHashCode();

            if (!string.IsNullOrEmpty(AttributeName))
                hash = AFSupport.CombineHashCodes(hash, AttributeName.GetHashCode());

            if (AttributeValue != null)
                hash = AFSupport.CombineHashCodes(hash, AttributeValue.GetHashCode());

            return hash;
        }

        #endregion

        #region Overrides of ValueType

        /// <summary>
        /// Indicates whether two specified instances are equal.
        /// </summary>
        /// <returns>
        /// Returns true if the lhs parameter equals the rhs parameter; otherwise, false.
        /// </returns>
        /// <param name="lhs">The first value to compare.</param>
        /// <param name="rhs">The second value to compare.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator ==(PIPointQuery lhs, PIPointQuery rhs)
        {
            if ((object)lhs == null)
                return null == (object)rhs;
            else
                return lhs.Equals(rhs);
        }

        /// <summary>
        /// Indicates whether two specified instances are not equal.
        /// </summary>
        /// <returns>
        /// Returns true if the lhs parameter does not equal the rhs parameter; otherwise, false.
        /// </returns>
        /// <param name="lhs">The first value to compare.</param>
        /// <param name="rhs">The second value to compare.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator !=(PIPointQuery lhs, PIPointQuery rhs)
        {
            if ((object)lhs == null)
                return null != (object)rhs;
            else
                return !lhs.Equals(rhs);
        }

        #endregion

        #region class internals

        /// <summary>
        /// Converts a AF query to an analog pt query used for fast analog pt searches.
        /// </summary>
        /// <param name="piServer">An instance of the PIServer</param>
        /// <param name="queries">The query to be converted.</param>
        /// <returns>A StreamQuery to be used for the analog pt query.
        /// This may return null of query cannot be converted to a pt stream query.</returns>
        internal static List<StreamQuery> ConvertToStreamQuery(PIServer piServer, IList<IEnumerable<PIPointQuery>> queries)
        {
            List<StreamQuery> ptQueryList = new List<StreamQuery>(queries.Count);
            foreach (IEnumerable<PIPointQuery> query in queries)
            {
                List<PIPointQuery> valueQuery;
                StreamQuery ptQuery = ConvertToStreamQuery(piServer, query, out valueQuery);
                if (valueQuery != null)
                {
                    string queryString = ConvertQueriesToString(queries);
                    throw new ArgumentException(
                        AFSupport.FormatString(Properties.Resources.ERR_SearchQuery_PIPoint_Value_Not_Support_OR, queryString));
                }
                ptQueryList.Add(ptQuery);
            }
            return ptQueryList;
        }

        /// <summary>
        /// Converts a AF query to an analog pt query used for fast analog pt searches.
        /// </summary>
        /// <param name="piServer">An instance of the PIServer</param>
        /// <param name="query">The query to be converted.</param>
        /// <param name="valueQuery">The list of value queries, these
        /// are not converted to a StreaQuery.</param>
        /// <returns>A StreamQuery to be used for the analog pt query.
        /// This may return null of query cannot be converted to a pt stream query.</returns>
        internal static StreamQuery ConvertToStreamQuery(PIServer piServer, IEnumerable<PIPointQuery> query, out List<PIPointQuery> valueQuery)
        {
            StreamQuery sityQuery = null;
            valueQuery = null;

            foreach (PIPointQuery filter in query)
            {
                // Check for value queries first, these are not added to the StreamQuery and processed separately.
                if (filter.ValueQueryType != PIPointValueQueryType.None)
                {
                    if (valueQuery == null)
                        valueQuery = new List<PIPointQuery>();

                    // Each value query type may appear only once per group; for example, two
                    // AtTime filters throw.
                    if (valueQuery.Exists(f => f.ValueQueryType == filter.ValueQueryType))
                    {
                        throw new ArgumentException(
                            AFSupport.FormatString(Properties.Resources.ERR_SearchQuery_PIPoint_Value_Duplicate_Name,
                                PIPointQueryByValues.GetPIPointValueQueryName(filter.ValueQueryType)));
                    }
                    // The value queries need to be processed at the client side.
                    valueQuery.Add(filter);
                }
                else // Process the sity query
                {
                    if (sityQuery == null)
                        sityQuery = new StreamQuery();

                    filter.CheckForEmtpyTagQuery();

                    // With no server, ConvertAttributeName returns null, so every non-value filter
                    // fails here.
                    StreamAttributeIdentifier streamAttribute = filter.ConvertAttributeName(piServer);
                    if (streamAttribute != null)
                    {
                        // Convert to new value
                        object newAttributeValue = ConvertStreamQueryAttributeValue(streamAttribute, filter.AttributeValue);
                        sityQuery.Add(streamAttribute, newAttributeValue, filter.ConvertSearchOperator());
                    }
                    else
                    {
                        // The attribute name is not valid, fail the search.
                        throw AF.Support.AFPath.CreateKeyNotFoundException(
                            AFSupport.FormatString(Properties.Resources.ERR_INVALID_PIPOINT_ATTRNAME, filter.AttributeName),
                            null, // ParentObject
                            filter.AttributeName, // RelativeName
                            "PIPointAttribute");    // TargetType Name
                    }
                }
            }

            if (sityQuery == null && valueQuery == null)
                throw new ArgumentException(Properties.Resources.ERR_Query_Cannot_Be_Empty);

            return sityQuery;
        }

        // We need to perform string substitution for certain attribute values.
        //   For example, if the query is something like "TAG=BASETIME", we need to update the point attribute
        //   value to the equivalent timestamp before executing the actual pipoint query.
        // Note that we need to take this step because the PIPoint layer doesn't know anything about the AF Time structure
        //   and hence cannot resolve the "BASETIME" value into something it understands - a timestamp (i.e. UTCTime).
        private static object ConvertStreamQueryAttributeValue(StreamAttributeIdentifier streamAttribute, string attributeValue)
        {
            object newAttributeValue = attributeValue;

            AFTime parsedTime;
            if (streamAttribute.AttributeType == typeof(DateTime)
                 && (AFTime.TryParse(attributeValue, out parsedTime))
               )
            {
                newAttributeValue = parsedTime.UtcTime;
            }

            return newAttributeValue;
        }

        /// <summary>
        /// Only the six relational operators map to the server, and any other operator throws.
        /// ParseOperator only produces these six.
        /// </summary>
        internal PIRelationalOperator ConvertSearchOperator()
        {
            switch (Operator)
            {
                case AFSearchOperator.Equal:
                    return PIRelationalOperator.EQ;
                case AFSearchOperator.NotEqual:
                    return PIRelationalOperator.NE;
                case AFSearchOperator.LessThan:
                    return PIRelationalOperator.LT;
                case AFSearchOperator.GreaterThan:
                    return PIRelationalOperator.GT;
                case AFSearchOperator.LessThanOrEqual:
                    return PIRelationalOperator.LE;
                case AFSearchOperator.GreaterThanOrEqual:
                    return PIRelationalOperator.GE;
                default:
                    throw new NotSupportedException(
                        AFSupport.FormatString(
                            Properties.Resources.ERR_OPERATOR_NOT_SUPPORTED,
                            Operator)
                        );
            }

        }

        /// <summary>
        /// An empty tag value is taken as "*", matching all names.
        /// </summary>
        internal void CheckForEmtpyTagQuery()
        {
            if (!string.IsNullOrEmpty(AttributeName) && AttributeName.Equals("tag", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(AttributeValue))
            {
                AttributeValue = "*";
            }
        }

        internal StreamAttributeIdentifier ConvertAttributeName(PIServer server)
        {
            if (server != null)
            {
                return server.GetStreamAttributeIdentifier(this.AttributeName);
            }
            return null;
        }

        /// <summary>
        /// Produces text such as "(A AND B) OR (C)" from each filter's ToString, for error
        /// messages.
        /// </summary>
        internal static string ConvertQueriesToString(IList<IEnumerable<PIPointQuery>> queries)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < queries.Count; i++)
            {
                List<PIPointQuery> queryList = queries[i].ToList();
                text.Append("(");
                int count = 0;
                foreach (PIPointQuery query in queryList)
                {
                    if (count != 0)
                        text.Append(" AND ");
                    text.Append(query);
                    count++;
                }
                text.Append(")");
                if (i < queries.Count - 1)
                    text.Append(" OR ");
            }
            return text.ToString();
        }

        /// <summary>
        /// Parses one AND group, optionally in parentheses. The group is stored before the closing
        /// parenthesis is checked.
        /// </summary>
        private static void ParseAndCondition(PIParseQueryInfo parseInfo)
        {
            parseInfo.SkipWhitespace();

            bool inParens = parseInfo.IsNext('(');
            if (inParens)
            {
                parseInfo.SkipWhitespace();
            }

            ParseQueryFilter(parseInfo, inParens);     // parse the first query.
            while (parseInfo.IsAND())       // subsequent queries must start with "AND".
            {
                ParseQueryFilter(parseInfo, inParens);
            }

            parseInfo.FinishAndQuery();

            // trailing " OR (A=1)" will not contain a closing parens.
            if (inParens && !parseInfo.IsNext(')'))
            {
                if (string.IsNullOrEmpty(parseInfo.NextWord()))
                {
                    throw new FormatException(
                        Properties.Resources.ERR_SEARCHQUERY_FORMAT_CLOSEPAREN
                        );
                }
                else
                {
                    throw new FormatException(
                        AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_CLOSEPAREN_BEFORE_VALUE, parseInfo.NextWord())
                        );
                }
            }
        }

        private static void ParseQueryFilter(PIParseQueryInfo parseInfo, bool inParens)
        {
            char[] endChars = (inParens ? InParensEndChars : EndChars);
            string businessObjectName = null;
            AFSearchOperator oper = AFSearchOperator.Equal;

            string word = ParseStringValue(parseInfo, endChars);
            // Each ':' after a word starts a point attribute filter, a value filter, or another
            // colon-separated piece of a naked value. The loop repeats only for the last case.
            while (parseInfo.IsNext(':'))
            {
                oper = ParseOperator(parseInfo);

                string ptAttrName = parseInfo.PointAttributeName(word);
                if (String.IsNullOrEmpty(ptAttrName))
                {
                    var queryItem = ParsePIPointValueFilter(oper, inParens, parseInfo, ref endChars, ref businessObjectName, ref word);

                    if (queryItem != PIPointValueQueryType.None)
                    {
                        // We found the additional value query item.
                        // Break out of the loop and add the and filter item.
                        break;
                    }

                    // When ParseOperator found no operator it consumed nothing, so the last
                    // character is still ':'. In that case the colon belongs to a naked value and
                    // the pieces are joined: "a:b" becomes the single value "a:b". An unknown name
                    // followed by ":=" or by any other operator is a format error.
                    if (oper == AFSearchOperator.Equal && parseInfo.Previous() != '=')
                    {
                        string portion = ParseStringValue(parseInfo, endChars);
                        word = word + ":" + portion;
                    }
                    else
                    {
                        throw new FormatException(
                            AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_FILTER, word)
                            );
                    }
                }
                else
                {
                    // Remember the explicit tag field so that Finish does not widen the search to
                    // descriptors.
                    if (string.Equals(ptAttrName, "tag", StringComparison.OrdinalIgnoreCase))
                    {
                        parseInfo.HasTagQueryField = true;
                    }

                    // From here the value is read. Outside parentheses only whitespace ends it, so
                    // a value may contain ':' or ')'.
                    endChars = (inParens ? InParensValueEndChars : ValueEndChars);
                    businessObjectName = ptAttrName;
                    word = ParseStringValue(parseInfo, endChars);
                    if (String.CompareOrdinal(word, "*") == 0)
                    {
                        // The value is not valid.  The user may have something like "tag:=20 * 2".  This will cause
                        // parse to split into 2 items, "tag", and "=20", and "*",  The "*" will cause an exception.
                        return;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // A null businessObjectName marks a naked value, which AddAndQueryItem turns into a
            // tag filter.
            parseInfo.AddAndQueryItem(businessObjectName, oper, word);
        }

        /// <summary>
        /// Returns None without reading anything when the word is not a value query type. Otherwise
        /// it reads the value and sets endChars, businessObjectName and word for the caller.
        /// </summary>
        private static PIPointValueQueryType ParsePIPointValueFilter(AFSearchOperator oper, bool inParens, PIParseQueryInfo parseInfo, ref char[] endChars, ref string businessObjectName, ref string word)
        {
            PIPointValueQueryType queryItem = PIPointQueryByValues.GetPIPointValueQueryType(word);
            if (queryItem != PIPointValueQueryType.None)
            {
                endChars = inParens ? InParensValueEndChars : ValueEndChars;
                businessObjectName = word;
                word = ParseStringValue(parseInfo, endChars);

                // Validate the operations, most operators allowed.
                switch (queryItem)
                {
                    // Summary types accept every operator.
                    case PIPointValueQueryType.FilteredSummary:
                    case PIPointValueQueryType.Summary:
                        break;
                    case PIPointValueQueryType.RecordedValue:
                    case PIPointValueQueryType.RecordedValues:
                    case PIPointValueQueryType.InterpolatedValues:
                    case PIPointValueQueryType.AtTime:
                        if ((oper != AFSearchOperator.Equal) && (oper != AFSearchOperator.NotEqual))
                        {
                            // "AtTime:<=22-May-09 01:02:03" is not valid.
                            throw new FormatException(
                                AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_OPERATOR,
                                    AFSearchTokenBase.SearchOperatorToText(oper, false), businessObjectName)
                                );
                        }
                        break;
                }
            }

            return queryItem;
        }

        /// <summary>
        /// Reads the operator after ':'. Recognized forms are =, &lt;&gt;, &lt;=, &lt;, &gt;= and
        /// &gt;. Anything else consumes nothing and yields Equal, which is how a colon inside a
        /// naked value is detected.
        /// </summary>
        private static AFSearchOperator ParseOperator(PIParseQueryInfo parseInfo)
        {
            if (parseInfo.IsNext('='))
            {
                return AFSearchOperator.Equal;
            }
            if (parseInfo.IsNext('<'))
            {
                if (parseInfo.IsNext('>'))
                {
                    return AFSearchOperator.NotEqual;
                }
                if (parseInfo.IsNext('='))
                {
                    return AFSearchOperator.LessThanOrEqual;
                }
                return AFSearchOperator.LessThan;
            }
            if (parseInfo.IsNext('>'))
            {
                if (parseInfo.IsNext('='))
                {
                    return AFSearchOperator.GreaterThanOrEqual;
                }
                return AFSearchOperator.GreaterThan;
            }

            // Unknown name-value pair operator
            return AFSearchOperator.Equal;
        }

        /// <summary>
        /// A leading ' or " starts quoted text, which ends only at the matching quote, so
        /// whitespace and end characters are kept. An unclosed quote runs to the end of the query.
        /// Unquoted text ends at whitespace or an end character, which is put back. A backslash
        /// takes the next character literally, and a backslash at the very end is dropped.
        /// </summary>
        private static string ParseStringValue(PIParseQueryInfo parseInfo, char[] endChars = null)
        {
            bool matchSingleQuote = false;
            bool matchDoubleQuote = false;
            if (parseInfo.IsNext('\''))
            {
                matchSingleQuote = true;
            }
            else if (parseInfo.IsNext('"'))
            {
                matchDoubleQuote = true;
            }

            StringBuilder value = new StringBuilder();
            while (!parseInfo.IsEOF())
            {
                char c = parseInfo.Next();
                if (matchSingleQuote)
                {
                    c = GetQuotedEscapedChar(parseInfo, c, '\'');
                    if (c == '\0')
                        break;
                }
                else if (matchDoubleQuote)
                {
                    c = GetQuotedEscapedChar(parseInfo, c, '"');
                    if (c == '\0')
                        break;
                }
                else
                {
                    if (c == '\\')
                    {
                        if (parseInfo.IsEOF())
                            break;

                        c = parseInfo.Next();
                    }
                    else if (char.IsWhiteSpace(c) || ((endChars != null) && MatchAny(c, endChars)))
                    {
                        parseInfo.Push();
                        break;
                    }
                }

                value.Append(c);
            }

            return value.ToString();
        }

        /// <summary>
        /// Returns '\0' to signal the closing quote. Inside quotes, a doubled quote or a backslash
        /// before either quote character gives that quote. A backslash before anything else is kept
        /// as is.
        /// </summary>
        private static char GetQuotedEscapedChar(PIParseQueryInfo parseInfo, char c, char endQuoteChar)
        {
            if (c == endQuoteChar)
            {
                if (parseInfo.IsNext(endQuoteChar))
                {
                    // Doubled-up quote means print one quote, like 'AB''CD' means AB'CD
                    return endQuoteChar;
                }

                return '\0';
            }

            if (c == '\\')
            {
                if (parseInfo.IsNext('\'')) // '
                {
                    return '\'';
                }

                if (parseInfo.IsNext('"')) // "
                {
                    return '"';
                }
            }

            return c;
        }

        private static bool MatchAny(char c, char[] matchChars)
        {
            foreach (char match in matchChars)
            {
                if (c == match)
                    return true;
            }
            return false;
        }

        internal PIPointValueQueryType ValueQueryType
        {
            get
            {
                return _queryValues?.ValueQueryType ?? PIPointValueQueryType.None;
            }
        }

        /// <summary>
        /// Filters that are not value filters always evaluate to false.
        /// </summary>
        internal bool Evaluate(AFValue value)
        {
            return   _queryValues?.Evaluate(value) ?? false;
        }

        internal static Dictionary<PIPointValueQueryRPCType, List<PIPointQuery>> GroupValueQueryTypeByRPC(List<PIPointQuery> queryValue)
        {
            return PIPointQueryByValues.GroupValueQueryTypeByRPC(queryValue);
        }
        #endregion

        private class PIParseQueryInfo
        {
            private HashSet<string> _pointAttrNames;
            private Dictionary<string, string> _commonPointAttrNames;
            private StringBuilder _tagNameBuffer;

            private int _index;
            private List<IEnumerable<PIPointQuery>> _orList = new List<IEnumerable<PIPointQuery>>();
            private List<PIPointQuery> _andList = new List<PIPointQuery>();

            /// <summary>
            /// The four aliases map display names to server point attribute names.
            /// </summary>
            public PIParseQueryInfo(PIServer piServer, string query, bool searchNameAndDescriptor, AFSearchTextOption searchOption)
            {
                Query = query;
                SearchNameAndDescriptor = searchNameAndDescriptor;
                SearchOption = searchOption;

                if (piServer != null)
                {
                    _pointAttrNames = new HashSet<string>(piServer.GetPointAttributeNames(), StringComparer.OrdinalIgnoreCase);
                }
                else
                {
                    _pointAttrNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                }

                _commonPointAttrNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                _commonPointAttrNames.Add("Name", "tag");
                _commonPointAttrNames.Add("DataType", "pointtype");
                _commonPointAttrNames.Add("Description", "descriptor");
                _commonPointAttrNames.Add("PointClass", "ptclassname");
            }

            public string Query { get; private set; }

            public bool SearchNameAndDescriptor { get; private set; }

            public AFSearchTextOption SearchOption { get; private set; }

            public bool HasTagQueryField { get; internal set; }

            public bool HasTagName { get; private set; }

            public bool HasDescriptor { get; private set; }

            public bool HasAnyInt { get; private set; }

            public bool HasAnyFloat { get; private set; }

            /// <summary>
            /// A naked value (one with no field name) becomes a "tag" filter. Naked values that
            /// follow each other in one AND group, with the same operator, are merged into a single
            /// tag filter instead of being ANDed. The merged value is the raw text consumed since
            /// the first of them: _tagNameBuffer records every character read by Next and IsNext
            /// and drops every character undone by Push. For example "ab cd" with Contains yields
            /// one filter tag = "*ab cd*" rather than tag = "*ab*" AND tag = "*cd*".
            /// </summary>
            public void AddAndQueryItem(string ptAttrName, AFSearchOperator oper, string queryValue)
            {
                if (String.IsNullOrEmpty(ptAttrName))
                {
                    // Because this method reads values from the query to assemble an unnamed tag name filter such as
                    //   "WHERE (Tag:= "108-PT-11" OR Tag:="108-TG-1*")" we need to append the value of the accumulated
                    //   query to StringBuilder as we go so we can used it later when naming the point attribute
                    ptAttrName = "tag";
                    if (_tagNameBuffer == null)
                    {
                        _tagNameBuffer = new StringBuilder(queryValue);
                    }
                    else if (_andList.Count > 0) // Is there a previous element in the AND clause or do we at the beginning? If not, skip the first "OR" and add a new naked filter to the list
                    {
                        PIPointQuery prevQuery = _andList[_andList.Count - 1];

                        // Check if there was a previous naked filter in the list and make sure that its not a complex query such as "(MYVAL>10.0 And MYVAL<20.0)" or a field/value query such as "BasedOnModel=BOM_ACME_50"...
                        if (oper == prevQuery.Operator && string.Equals(ptAttrName, prevQuery.AttributeName, StringComparison.OrdinalIgnoreCase))
                        {
                            // AddSearchOptions runs on the raw buffer, not on the earlier stored
                            // value, so wildcards added to the first piece are not repeated inside
                            // the merged text.
                            prevQuery.AttributeValue = AddSearchOptions(oper, _tagNameBuffer.ToString()); // If so we simply update its value so we avoid generating multiple filters for the same name
                            // PIPointQuery is a struct, so the changed copy must be written back
                            // into the list for the merge to take effect.
                            _andList[_andList.Count - 1] = prevQuery;
                            return;
                        }
                        else
                        {
                            _tagNameBuffer = new StringBuilder(queryValue); // Reset the buffer to build another name filter for that or clause
                        }
                    }
                }
                else
                {
                    // Reset the value stored in the buffer any time we find a tag field/value pair instead of a naked value.
                    //  This avoids the problem associated with queries such as textual query("\\??*:=ACME*"), followed by a wary of specific field/value filters ("AND BasedOnModel = Specific_Model_01"), followed by (maybe) another textual query.
                    _tagNameBuffer = null;
                }

                _andList.Add(CreatePIPointQuery(ptAttrName, oper, queryValue));
            }

            public void FinishAndQuery()
            {
                if (_andList.Count > 0)
                {
                    _orList.Add(_andList);
                    _andList = new List<PIPointQuery>();
                }
            }

            public IList<IEnumerable<PIPointQuery>> Finish()
            {
                // Nothing was added, for example because every filter was skipped, so fall back to
                // all points. A value of "*" is left unchanged by every search option.
                if (_orList.Count == 0)
                {
                    // default filter
                    _andList.Add(CreatePIPointQuery("tag", AFSearchOperator.Equal, "*"));
                    FinishAndQuery();
                }

                // Descriptors are searched only for naked values. An explicit tag field, or any
                // descriptor filter, turns this off.
                bool searchDescription = (SearchNameAndDescriptor && HasTagName && !HasTagQueryField && !HasDescriptor);

                // Generic types were stored as Float16 and Int16. The other concrete types are
                // added as extra OR groups, copied from the first group only. For example
                // "pointtype:=Float OR pointtype:=Int" yields five groups: Float16, Int16,
                // Float32, Float64 and Int32.
                if (HasAnyFloat && HasAnyInt)
                {
                    IEnumerable<PIPointQuery> firstAndList = _orList[0]; // first "or" condition

                    // There are not enough information to know, add 3 options to the query.
                    List<PIPointQuery> queryList1 = new List<PIPointQuery>();
                    List<PIPointQuery> queryList2 = new List<PIPointQuery>();
                    List<PIPointQuery> queryList3 = new List<PIPointQuery>();
                    foreach (PIPointQuery query in firstAndList)
                    {
                        if (string.Equals(query.AttributeName, "pointtype", StringComparison.OrdinalIgnoreCase))
                        {
                            queryList1.Add(new PIPointQuery(query.AttributeName, query.Operator, "Float32"));
                            queryList2.Add(new PIPointQuery(query.AttributeName, query.Operator, "Float64"));
                            queryList3.Add(new PIPointQuery(query.AttributeName, query.Operator, "Int32"));
                        }
                        else
                        {
                            queryList1.Add(query);
                            queryList2.Add(query);
                            queryList3.Add(query);
                        }
                    }
                    _orList.Add(queryList1);
                    _orList.Add(queryList2);
                    _orList.Add(queryList3);
                    // Descriptor variants are built from the first group and from each of its type
                    // copies.
                    if (searchDescription)
                    {
                        _orList.Add(DescriptorQuery(firstAndList));
                        _orList.Add(DescriptorQuery(queryList1));
                        _orList.Add(DescriptorQuery(queryList2));
                        _orList.Add(DescriptorQuery(queryList3));
                    }
                }
                else if (HasAnyFloat)
                {
                    IEnumerable<PIPointQuery> firstAndList = _orList[0]; // first "or" condition

                    // There are not enough information to know, add 2 options to the query.
                    List<PIPointQuery> queryList1 = new List<PIPointQuery>();
                    List<PIPointQuery> queryList2 = new List<PIPointQuery>();
                    foreach (PIPointQuery query in firstAndList)
                    {
                        if (string.Equals(query.AttributeName, "pointtype", StringComparison.OrdinalIgnoreCase))
                        {
                            queryList1.Add(new PIPointQuery(query.AttributeName, query.Operator, "Float32"));
                            queryList2.Add(new PIPointQuery(query.AttributeName, query.Operator, "Float64"));
                        }
                        else
                        {
                            queryList1.Add(query);
                            queryList2.Add(query);
                        }
                    }
                    _orList.Add(queryList1);
                    _orList.Add(queryList2);
                    if (searchDescription)
                    {
                        _orList.Add(DescriptorQuery(firstAndList));
                        _orList.Add(DescriptorQuery(queryList1));
                        _orList.Add(DescriptorQuery(queryList2));
                    }
                }
                else if (HasAnyInt)
                {
                    IEnumerable<PIPointQuery> firstAndList = _orList[0]; // first "or" condition

                    // There are not enough information to know, add 2 options to the query.
                    List<PIPointQuery> queryList1 = new List<PIPointQuery>();
                    foreach (PIPointQuery query in firstAndList)
                    {
                        if (string.Equals(query.AttributeName, "pointtype", StringComparison.OrdinalIgnoreCase))
                        {
                            queryList1.Add(new PIPointQuery(query.AttributeName, query.Operator, "Int32"));
                        }
                        else
                        {
                            queryList1.Add(query);
                        }
                    }
                    _orList.Add(queryList1);
                    if (searchDescription)
                    {
                        _orList.Add(DescriptorQuery(firstAndList));
                        _orList.Add(DescriptorQuery(queryList1));
                    }
                }
                else if (searchDescription)
                {
                    // description is checked first, in find search, only a simple one "OR" is support, (or "AND" cause this)
                    if (_orList.Count != 1)
                    {
                        throw new FormatException(Properties.Resources.ERR_SEARCHQUERY_TOO_COMPLEX_OR);
                    }
                    IEnumerable<PIPointQuery> firstAndList = _orList[0]; // first "or" condition
                    _orList.Add(DescriptorQuery(firstAndList));
                }

                return _orList;
            }

            /// <summary>
            /// Copies the group, turning every tag filter into a descriptor filter with the same
            /// operator and value, including wildcards already added by AddSearchOptions.
            /// </summary>
            private static IEnumerable<PIPointQuery> DescriptorQuery(IEnumerable<PIPointQuery> andList)
            {
                List<PIPointQuery> queryList = new List<PIPointQuery>();

                foreach (PIPointQuery query in andList)
                {
                    // description is check first, use the value to query description.
                    if (string.Equals(query.AttributeName, "tag", StringComparison.OrdinalIgnoreCase))
                    {
                        queryList.Add(new PIPointQuery("descriptor", query.Operator, query.AttributeValue));
                    }
                    else
                    {
                        queryList.Add(query);
                    }
                }

                return queryList;
            }

            /// <summary>
            /// Records for Finish what the query contains. "Float" is stored as Float16, and "Int"
            /// or "Integer" as Int16, compared case-insensitively. Other type names pass through
            /// unchanged.
            /// </summary>
            private PIPointQuery CreatePIPointQuery(string ptAttrName, AFSearchOperator oper, string queryValue)
            {
                if (String.Equals(ptAttrName, "tag", StringComparison.OrdinalIgnoreCase))
                {
                    HasTagName = true;
                    // Search options apply to tag values only.
                    queryValue = AddSearchOptions(oper, queryValue);
                }
                else if (String.Equals(ptAttrName, "descriptor", StringComparison.OrdinalIgnoreCase))
                {
                    HasDescriptor = true;
                }
                else if (String.Equals(ptAttrName, "pointtype", StringComparison.OrdinalIgnoreCase))
                {
                    if (queryValue.Equals("Float", StringComparison.OrdinalIgnoreCase))
                    {
                        HasAnyFloat = true;
                        queryValue = "Float16";
                    }
                    else if (queryValue.Equals("Int", StringComparison.OrdinalIgnoreCase) || queryValue.Equals("Integer", StringComparison.OrdinalIgnoreCase))
                    {
                        HasAnyInt = true;
                        queryValue = "Int16";
                    }
                }

                return new PIPointQuery(ptAttrName, oper, queryValue);
            }

            /// <summary>
            /// Only Equal is widened. StartsWith appends '*', EndsWith prepends it, and Contains
            /// does both; an existing '*' is not doubled. For example "ab" with Contains gives
            /// "*ab*". ExactMatch, and every other operator, leave the value unchanged.
            /// </summary>
            private string AddSearchOptions(AFSearchOperator oper, string queryValue)
            {
                // In AF, only the "TAG" point attribute is filtered using additional search options such as : exact match, starts with, ends with, and contains.
                // If we're doing an exact match search, we dont have to modify the query value in any way.
                if (oper == AFSearchOperator.Equal)
                {
                    // If we're not doing an exact match search, we have to perform some PI name query string masaging:
                    //    1) if were not doing an exact match search ad if the value of the query does not end with an "*" add one to the end of it
                    //    2) if were not doing an exact match search ad if the value of the query does not begin with an "*" add one to the beggining of it

                    if (SearchOption == AFSearchTextOption.StartsWith || SearchOption == AFSearchTextOption.Contains)
                    {
                        if (!queryValue.EndsWith("*", StringComparison.OrdinalIgnoreCase))
                            queryValue = queryValue + "*";
                    }
                    if (SearchOption == AFSearchTextOption.EndsWith || SearchOption == AFSearchTextOption.Contains)
                    {
                        if (!queryValue.StartsWith("*", StringComparison.OrdinalIgnoreCase))
                            queryValue = "*" + queryValue;
                    }
                }

                return queryValue;
            }

            /// <summary>
            /// Common aliases win over server names. Server names are matched case-insensitively
            /// and returned as typed. Returns null for an unknown name; without a server only the
            /// aliases are known.
            /// </summary>
            public string PointAttributeName(string name)
            {
                string serverAttrName = null;
                if (_commonPointAttrNames.TryGetValue(name, out serverAttrName))
                {
                    return serverAttrName;
                }
                if (_pointAttrNames.Contains(name))
                {
                    return name;
                }
                return null;
            }

            public bool IsEOF()
            {
                return _index >= Query.Length;
            }

            private bool IsWordEnd()
            {
                return IsEOF() || Char.IsWhiteSpace(Query[_index]) || Query[_index] == '(';
            }

            /// <summary>
            /// Consumes the character only when it matches, and then records it in the name buffer
            /// if one is active.
            /// </summary>
            public bool IsNext(char c)
            {
                if (_index < Query.Length && Query[_index] == c)
                {
                    ++_index;
                    if (null != _tagNameBuffer)
                    {
                        _tagNameBuffer.Append(c);
                    }
                    return true;
                }
                return false;
            }

            // This method detects OR by "or" word followed by white space, "(" or the end.
            //  For example "OR" and "OR(A=1)" return true, but "ORFI=A" returns false.
            public bool IsOR()
            {
                char c = SkipWhitespace(returnNextChar: true);
                if (c == '\0')
                    return false;

                if ((c == 'O') || (c == 'o'))
                {
                    c = Next();
                    if (((c == 'R') || (c == 'r')) && IsWordEnd())
                    {
                        // Clearing the buffer ends any naked-value merge, so values on the two
                        // sides of an OR are never joined.
                        _tagNameBuffer = null;
                        SkipWhitespace(returnNextChar: false);
                        return true;
                    }
                    else if (c != '\0')
                    {
                        Push(); //Unget c
                    }
                }

                Push(); // Unget the OR test case member
                return false;
            }

            public bool IsAND()
            {
                char c = SkipWhitespace(returnNextChar: true);
                if (c == '\0')
                    return false;

                if ((c == 'A') || (c == 'a'))
                {
                    c = Next();
                    if ((c == 'N') || (c == 'n'))
                    {
                        c = Next();
                        if (((c == 'D') || (c == 'd')) && IsWordEnd())
                        {
                            _tagNameBuffer = null;
                            SkipWhitespace(returnNextChar: false);
                            return true;
                        }
                        else if (c != '\0')
                        {
                            Push(); // Unget c
                        }
                        Push(); // Unget n
                    }
                    else if (c != '\0')
                    {
                        Push(); // Unget c
                    }
                }

                // OR found, return AND false, without push() below.
                else if ((c == 'O') || (c == 'o'))
                {
                    c = Next();
                    if ((c == 'R' || c == 'r') && IsWordEnd())
                    {
                        // The buffer is cleared before the two Push calls so they only rewind the
                        // index and trim nothing. The "OR" is then read again by IsOR.
                        _tagNameBuffer = null;
                        Push();
                        Push();
                        return false;
                    }
                    if (c != '\0')
                        Push(); // Unget c
                }

                // Not AND not OR, maybe it is the end ")"?
                else if (c == ')')
                {
                    Push();
                    return false;
                }

                // Any other non-blank text counts as an implicit AND. The character is put back
                // and the next filter is parsed, so "a b" is read like "a AND b". Naked values are
                // then merged by AddAndQueryItem.
                Push(); // Unget the AND test case member
                return true;
            }

            /// <summary>
            /// This must mirror Next and IsNext exactly. Each call rewinds one character and trims
            /// the last character from _tagNameBuffer, so the buffer stays equal to the text
            /// consumed since it was started.
            /// </summary>
            public void Push()
            {
                _index--;

                if (_tagNameBuffer != null)
                {
                    _tagNameBuffer.Remove(_tagNameBuffer.Length - 1, 1);
                }
            }

            /// <summary>
            /// Returns the last consumed character. ParseQueryFilter uses it to tell whether
            /// ParseOperator actually consumed '='. Query is never empty here, because ParseQuery
            /// rejects blank text before building this object.
            /// </summary>
            public char Previous()
            {
                if (_index == 0)
                    return Query[0];
                if (_index <= Query.Length)
                    return Query[_index - 1];
                return '\0';
            }

            /// <summary>
            /// At the end this returns '\0' without advancing, so callers treat '\0' as the end of
            /// input.
            /// </summary>
            public char Next()
            {
                if (_index >= Query.Length)
                {
                    return '\0';
                }
                char c = Query[_index++];

                if (null != _tagNameBuffer)
                {
                    _tagNameBuffer.Append(c);
                }
                return c;
            }

            /// <summary>
            /// Peeks only: the index does not move, so this can be called to build error messages.
            /// </summary>
            public string NextWord()
            {
                StringBuilder word = new StringBuilder();
                for (int i = this._index; i < this.Query.Length; ++i)
                {
                    char c = Query[i];
                    if (Char.IsWhiteSpace(c))
                    {
                        break;
                    }
                    word.Append(c);
                }
                return word.ToString();
            }

            /// <summary>
            /// With returnNextChar true, the first non-blank character stays consumed and is
            /// returned, and the caller must Push it. With false it is put back. Returns '\0' at
            /// the end of the text.
            /// </summary>
            public char SkipWhitespace(bool returnNextChar = false)
            {
                char c = Next();
                while (c != '\0')
                {
                    if (!Char.IsWhiteSpace(c))
                    {
                        if (returnNextChar)
                        {
                            break;
                        }

                        Push();
                        break;
                    }
                    c = Next();
                }
                return c;
            }
        }
    }
}
