/*
 * Describes one lexed token by its text and integer token code, and answers classification
 * questions by testing that code against fixed sets, switch lists and numeric ranges. A PEToken is
 * built from a lexeme's text and code, and its properties such as IsKeyword, IsTrivia,
 * IsBuiltinFunction and the on-demand checks then tell the caller how to treat it. Error,
 * ToolTipText and ArgIndex are mutable annotations set later on the same instance. Equals compares
 * by code and, for some kinds, by value, while GetHashCode hashes the code alone so that the two
 * agree.
 */
namespace OSIsoft.AN.PerformanceEquation.Parse
{
    /// <summary>
    /// Represents a single token
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("PEToken {Value} : {Name}")]
    internal class PEToken
    {
        /// <summary>
        /// Tokens restricted for on-demand evaluation.
        /// </summary>
        static readonly System.Collections.Generic.HashSet<int> OnDemandRestrictedTokens =
            new System.Collections.Generic.HashSet<int>
            {
                147, 193, 202, 222, 249, 254, 255, 256, 261
            };

        /// <summary>
        /// Tokens banned for on-demand evaluation.
        /// </summary>
        static readonly System.Collections.Generic.HashSet<int> OnDemandBannedTokens =
            new System.Collections.Generic.HashSet<int>
            {
                143, 152, 153, 154, 155, 156, 157, 164, 191, 203,
                269, 270, 271, 272, 273, 274, 204, 205, 168
            };

        /// <summary>
        /// Token codes reported by IsOnDemandTimeVariant. This set and the two above are looked up
        /// independently, so a caller that needs every on-demand limit must query each property.
        /// </summary>
        private static readonly System.Collections.Generic.HashSet<int> OnDemandTimeVariantTokens =
            new System.Collections.Generic.HashSet<int>
            {
                213, 184, 165, 141, 142, 124, 188, 281, 185, 125, 126, 282, 283, 192
            };


        /// <summary>
        /// Raw token text, which stays null for a token made with the parameterless constructor.
        /// </summary>
        private string _value;
        /// <summary>
        /// A non-null value marks the token as erroneous; IsError tests only this field, never the
        /// token code.
        /// </summary>
        private OSIsoft.AF.Analysis.AFAnalysisException _error;
        private string _toolTipText;

        /// <summary>
        /// -1 is the value for a token made with the parameterless constructor. It lies outside
        /// every code list and range in this class, so each classification property returns false
        /// for it.
        /// </summary>
        private int _tokenConstant = -1;
        /// <summary>
        /// Stays -1 until a caller assigns an argument position through ArgIndex.
        /// </summary>
        private int _argIndex = -1;

        internal PEToken()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PEToken class.
        /// </summary>
        /// <param name="token">Value of the token.</param>
        /// <param name="tokenConstant">Constant value of the token.</param>
        internal PEToken(string token, int tokenConstant)
        {
            // No check is made here, so any code is accepted, including codes that none of the
            // properties recognise.
            _value        = token;
            _tokenConstant     = tokenConstant;
        }

        /// <summary>
        /// Indicates if the token is a keyword.
        /// </summary>
        internal bool IsKeyword
        {
            get
            {
                var typeCode = this._tokenConstant;
                // Keyword codes form a hand-picked list, not a range. Most lie in the operator
                // range 92 to 112 that IsOperatorCode checks, but 84 lies outside it, and 92, 95,
                // 97, 104 and 112 inside it are not keywords.
                switch (typeCode)
                {
                    case 84:
                    case 93:
                    case 94:
                    case 96:
                    case 98:
                    case 99:
                    case 100:
                    case 101:
                    case 102:
                    case 103:
                    case 105:
                    case 106:
                    case 107:
                    case 108:
                    case 109:
                    case 110:
                    case 111:
                        return true;

                    default:
                        return false;
                }
            }
        }

        internal bool IsTextKeyword
        {
            get
            {
                var typeCode = this._tokenConstant;
                // Every code in this list is also in the IsKeyword list, so IsTextKeyword being
                // true implies IsKeyword is true.
                switch (typeCode)
                {
                    case 106:
                    case 107:
                    case 108:
                    case 109:
                    case 110:
                    case 111:
                        return true;
                    
                    default:
                        return false;
                }
            }
        }

        internal bool IsStringType
        {
            get
            {
                // Exactly two codes count as string types; any other code returns false.
                return this._tokenConstant == 86 ||
                    this._tokenConstant == 65;
            }
        }

        internal bool IsTrivia
        {
            get
            {
                // Covers only the whitespace and comment codes, so a newline token, being
                // whitespace, is also trivia.
                return this.IsComment || this.IsWhiteSpace;
            }
        }

        internal bool IsWhiteSpace
        {
            get { return this._tokenConstant == 59; }
        }

        internal bool IsComment
        {
            get { return this._tokenConstant == 60; }
        }

        internal bool IsTime
        {
            get
            {
                // Delegates to the static check so that callers holding only a code use the same
                // three time codes.
                return PEToken.IsTimeTypeCode(this._tokenConstant);
            }
        }

        internal bool IsNewLine
        {
            get
            {
                // A CRLF or a bare LF counts as a line break and ends a statement in
                // SplitTokensByStatements.
                return this.IsWhiteSpace && this.Value != null && this.Value.Contains("\n");
            }
        }

        internal bool IsDelimiter
        {
            get
            {
                return this._tokenConstant == 82;
            }
        }

        internal bool IsAnnotation
        {
            get
            {
                return this._tokenConstant == 53;
            }
        }

        internal bool IsError
        {
            get { return this._error != null; }
        }

        internal OSIsoft.AF.Analysis.AFAnalysisException Error
        {
            get { return this._error; }
            set { this._error = value; }
        }

        internal bool IsInput
        {
            get
            {
                // The input codes overlap the time codes 63, 89 and 90, and also the
                // whitespace-insensitive group 63, 88, 89 and 90 in Equals.
                switch (this._tokenConstant)
                {
                    case 63:
                    case 67:
                    case 87:
                    case 88:
                    case 89:
                    case 90:
                        return true;
                    default:
                        return false;
                }
            }
        }

        internal bool IsOnDemandBannedToken
        {
            get
            {
                // Delegates to the static IsOnDemandBanned so that the same set serves callers
                // that hold only a code.
                return IsOnDemandBanned(this._tokenConstant); 
            }
        }

        internal bool IsOnDemandRestricted
        {
            get
            {
                return OnDemandRestrictedTokens.Contains(this._tokenConstant);
            }
        }

        internal bool IsOnDemandTimeVariant
        {
            get
            {
                return OnDemandTimeVariantTokens.Contains(this._tokenConstant);
            }
        }

        internal bool IsFunction
        {
            get { return this.IsBuiltinFunction; }
        }

        internal bool IsBuiltinFunction
        {
            // IsFunction returns this same value, so the two properties cannot differ.
            get { return IsBuiltinFunctionCode(this._tokenConstant); }
        }

        internal string Value
        {
            get { return this._value; }
            set
            {
                if (this._value != value)
                {
                    this._value = value;
                }
            }
        }

        internal int TokenConstant
        {
            get { return this._tokenConstant; }
            set
            {
                if (this._tokenConstant != value)
                {
                    this._tokenConstant = value;
                }
            }
        }

        internal string Name
        {
            // Computed from the code on every read, so assigning TokenConstant also changes Name.
            get { return PELexClass.tokenToString(this._tokenConstant); }
        }

        internal string ToolTipText
        {
            get { return this._toolTipText; }
            set { this._toolTipText = value; }
        }

        internal int ArgIndex
        {
            get { return this._argIndex; }
            set
            {
                if (this._argIndex != value)
                {
                    this._argIndex = value;
                }
            }
        }

        public override bool Equals(object obj)
        {
            try
            {
                // The null test is on obj, not on other. A non-token argument makes
                // other.TokenConstant throw, and the catch below then returns false.
                var other = obj as PEToken;
                if (obj == null)
                    return false;

                // Case insensitive check for names and strings.
                // Ignore white spaces for literal values.

                switch (this.TokenConstant)
                {
                    // Tokens of these kinds match when their values agree ignoring case. Any other
                    // kind matches on its code alone, whatever the value.
                    case 67:
                        {
                            // When this token is kind 67 but other is not, control leaves the
                            // block and the case returns false.
                            if (other.TokenConstant == 67)
                                return string.Compare(this.Value, other.Value, true) == 0;
                        }
                        return false;

                    // Example: two tokens of one of these kinds with values "Abc" and "aBC" are
                    // equal, because string.Compare with true ignores case.
                    case 52:
                    case 84:
                    case 85:
                    case 86:
                        if (this.TokenConstant == other.TokenConstant)
                            return string.Compare(this.Value, other.Value, true) == 0;
                        return false;

                    case 63:
                    case 88:
                    case 89:
                    case 90:
                        if (this.TokenConstant == other.TokenConstant)
                        {
                            // These kinds are compared with all whitespace removed, so values that
                            // differ only in spacing are equal.
                            var thisValue = System.Text.RegularExpressions.Regex.Replace(Value, @"\s", string.Empty);
                            // Example: "1 + 2" and "1+2" both become "1+2" and compare equal. A
                            // null Value makes Regex.Replace throw, and the catch then returns
                            // false.
                            var otherValue = System.Text.RegularExpressions.Regex.Replace(other.Value, @"\s", string.Empty);
                            return string.Compare(thisValue, otherValue, true) == 0;
                        }
                        return false;

                    default:
                        // Example: two tokens of a kind not listed above, with values "x" and "y",
                        // are equal because only their codes are compared.
                        if (this.TokenConstant != other.TokenConstant)
                            return false;
                        return true;
                }
            }
            catch
            {
                // Any exception raised during the comparison is swallowed here and reported as
                // inequality instead of reaching the caller.
                return false;
            }
        }

        // We should override GetHashCode() since we override Equals()
        public override int GetHashCode()
        {
            // Equal tokens always share a token constant, so hashing on it keeps equal tokens
            // together in hashed collections.
            return this._tokenConstant.GetHashCode();
        }

        internal static bool IsTimeTypeCode(int tokenTypeCode)
        {
            // The time codes are a subset of the input codes that IsInput checks.
            switch (tokenTypeCode)
            {
                case 63:
                case 89:
                case 90:
                    return true;
            }

            return false;
        }

        internal static bool IsBuiltinFunctionCode(int tokenTypeCode)
        {
            // Builtin functions use the codes 115 to 283, both ends included. New function codes
            // must stay inside this range.
            return ((tokenTypeCode > 114) && (tokenTypeCode < 284));
        }

        internal static bool IsOperatorCode(int tokenTypeCode)
        {
            // Operators use the codes 92 to 112, both ends included.
            return ((tokenTypeCode > 91) && (tokenTypeCode < 113));
        }

        /// <summary>
        /// Check function to see in a function takes parameters
        /// </summary>
        /// <param name="functionCode">AFNumeric function token values</param>
        internal static bool IsParamListFunction(int functionCode)
        {
            // The list mixes ranges: 111 falls in the operator range and is also a text keyword,
            // while the other codes fall in the builtin-function range 115 to 283.
            switch(functionCode)
            {
                case 111:
                case 122:
                case 128:
                case 130:
                case 140:
                case 180:
                case 181:
                case 183:
                case 196:
                case 200:
                case 220:
                case 277:
                    return true;
            }

            return false;
        }

        internal static bool IsOnDemandBanned(int token)
        {
            // HashSet lookup makes this a constant-time test, so it can be called once per token
            // while scanning a whole expression.
            return OnDemandBannedTokens.Contains(token);
        }
    }
}
