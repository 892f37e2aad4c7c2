namespace OSIsoft.AN.PerformanceEquation.Parse
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using OSIsoft.AF.Analysis;

    /// <summary>
    /// Public facing interface for class <see cref="OSIsoft.AN.PerformanceEquation.Parse.PEParser"/>.
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <listheader>Features:</listheader>
    /// <item>Parses expressions into a PE tree.</item>
    /// <item>Provides lists of inputs/outputs/symbols.</item>
    /// <item>Detects errors when parsing text.</item>
    /// </list>
    /// </remarks>
    internal sealed partial class PEParser
        : PEYaccClass
    {
        /// <summary>
        /// Regular expression construct for a variable name.
        /// </summary>
        private const string VariableNameRegexPattern = "[a-zA-Z][a-zA-Z0-9_]*";

        /// <summary>
        /// Token codes used by this parser. They must agree with the codes that the lexer assigns;
        /// a mismatch silently changes how whitespace, comments and names are recognised.
        /// </summary>
        private const int VariableNameToken = 52;
        private const int WhiteSpaceToken = 59;
        private const int CommentToken = 60;
        private const int MultiExpressionToken = 69;
        private const int VariableToken = 74;
        private const int DelimiterToken = 82;
        private const int VariableAssignmentToken = 92;
        /// <summary>
        /// Negative code for the name node on the right of a MULTIEXPR that assigns a variable. It
        /// is compared against tree lexemes and never against lexer tokens.
        /// </summary>
        private const int AssignedNameToken = -2;

        /// <summary>
        /// Regular expression for variable names.
        /// </summary>
        public static readonly System.Text.RegularExpressions.Regex VariableNameRegex
            = new System.Text.RegularExpressions.Regex(
                VariableNameRegexPattern, 
                System.Text.RegularExpressions.RegexOptions.Compiled);


        /// <summary>
        /// The string comparer used for expression tokens.
        /// </summary>
        public static readonly System.StringComparer StringComparer = System.StringComparer.OrdinalIgnoreCase;
        /// <summary>
        /// The first error found by the last Parse or ClearSymbolErrors call, or null when there
        /// was none. GetError returns it.
        /// </summary>
        private AFAnalysisException _error;

        /// <summary>
        /// Initializes a new instance of the PEParser class.
        /// </summary>
        /// <param name="source">
        /// The PE to Parse. The source expression.
        /// </param>
        internal PEParser(string source) : base(source)
        {
        }

        /// <summary>
        /// Reference to the list of inputs from the expression.
        /// </summary>
        internal List<AFAnalysisRuleInputDefinition> InputAndTypeList
        {
            get { return _inputs; }
        }

        /// <summary>
        /// Reference to the list of inputs from the expression.
        /// </summary>
        internal List<string> Symbols
        {
            get { return _namedSymbols; }
        }

        /// <summary>
        ///  The collection of rule inputs and their associated metadata.
        /// </summary>
        internal Dictionary<InputNameType, ANAnalysisInputMetadata> InputAndMetadata
        {
            get { return _inputsAndMetadata; }
        }

        /// <summary>
        /// Gets the statement-level annotations for the expression set in the source.
        /// </summary>
        internal IPEAnnotations Annotations => this._annotations;

        /// <summary>
        /// Parses the trimmed text and drops trailing whitespace and comment tokens, so a match
        /// against other tokens is not thrown off by trailing trivia. For "a + b // c", the comment
        /// is removed first and then the space in front of it.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<PEToken> GetCommentAndTrailingWhiteSpaceTrimmedTokens(string text)
        {
            var parser = new PEParser(text.Trim());
            parser.Parse();
            var tokens = parser.GetTokens();
            while (tokens.Count > 0)
            {
                if (tokens[tokens.Count - 1].TokenConstant == WhiteSpaceToken)
                { tokens.RemoveAt(tokens.Count - 1); }
                else if (tokens[tokens.Count - 1].TokenConstant == CommentToken)
                { tokens.RemoveAt(tokens.Count - 1); }
                else
                { break; }
            }
            return tokens;
        }

        /// <summary>
        /// Finds and replaces the first instances of searchTokens in the target expression with the variable name.
        /// </summary>
        /// <param name="targetString">The expression to perform replacements on.</param>
        /// <param name="searchTokens">The tokens to find and replace with the variable name.</param>
        /// <param name="variableName">New variable name to replace any found tokens with.</param>
        /// <param name="replacedString">The expression resulting from the replacements performed.</param>
        /// <returns>Number of replacements.</returns>
        internal static int FindAndReplace(
            string targetString,
            IEnumerable<PEToken> searchTokens,
            string variableName,
            out string replacedString)
        {
            // If nothing matches, the caller gets the input back unchanged.
            replacedString = targetString;
            var parser = new PEParser(targetString);
            parser.Parse();
            var expressionTokens = parser.GetTokens();
            var editedTokens = new PETokens();
            var matchCount = 0;
            // This is the index of the last token consumed by a match. The value -1 means that
            // copying starts from token 0.
            var lastMatchEnd = -1;

            for (int i = 0; i < expressionTokens.Count; i++)
            {
                var token = expressionTokens[i];
                // A match may only start on a meaningful token. Whitespace and comments in the
                // middle of a run are skipped by CurrentRunEquivalent.
                if (token.TokenConstant == WhiteSpaceToken || token.TokenConstant == CommentToken)
                { continue; }

                int matchStart;
                int matchEnd;
                // A lone variable directly after a function token is a function argument, so it is
                // left in place.
                if (CurrentRunEquivalent(searchTokens, expressionTokens,
                    i, out matchStart, out matchEnd)
                    && !MatchIsFunctionArgument(searchTokens, expressionTokens, i))
                {
                    // Leading trivia is copied as it is, but trivia inside the match is dropped
                    // along with the matched tokens.
                    matchCount++;
                    // Add tokens that were missed from the last match
                    editedTokens.AddRange(Enumerable.Range(lastMatchEnd + 1, matchStart - (lastMatchEnd + 1))
                        .Select(j => expressionTokens[j]));
                    // Add variable name
                    editedTokens.Add(new PEToken(variableName, VariableNameToken));
                    // Update last match end to be the previous token within the match
                    lastMatchEnd = matchEnd;
                    // Update outer loop index to the token after the current (which should be the 
                    //   last token within the match)
                    i = matchEnd + 1;
                }
            }

            // Finish copying tokens that follow the last match
            editedTokens.AddRange(
                Enumerable.Range(lastMatchEnd + 1, expressionTokens.Count - (lastMatchEnd + 1))
                    .Select(j => expressionTokens[j]));

            // The string is rebuilt from tokens only when something was replaced, so an unchanged
            // expression keeps its exact text.
            if(matchCount > 0)
            {
                replacedString = editedTokens.ToString();
            }
            else
            {
                // A plain substring test, so a longer name that contains variableName also counts.
                // If the variable is already present, a count of 1 is returned even though no
                // replacement happened.
                if (replacedString.Contains(variableName))
                {
                    matchCount += 1;
                }
            }


            return matchCount;
        }

        /// <summary>
        /// Indicates whether the string text contains tokenConstant
        /// </summary>
        internal static bool ContainsToken(string text, int tokenConstant)
        {
            var parser = new PEParser(text);
            parser.Parse();
            return parser.GetTokens().Where(t => t.TokenConstant == tokenConstant).Any();
        }

        /// <summary>
        /// Returns the expression.
        /// </summary>
        /// <returns>
        /// The source expression.
        /// </returns>
        internal string GetExpression()
        {
            // The lexer consumer holds the source text. Null means no source was set.
            return m_lex.consumer() == null ? null : m_lex.consumer().ToString();
        }

        /// <summary>
        /// Validates a given string of tokens and creates a list of valid token symbols.
        /// </summary>
        /// <param name="validSymbols">List of Tokens to Validate.</param>
        internal void ClearSymbolErrors(ICollection<string> validSymbols)
        {
            // Clears errors on name tokens that the caller accepts as valid symbols. The first
            // error that is left becomes the parser error.
            if (validSymbols == null)
            {
                throw new System.ArgumentNullException("validSymbols");
            }

            PETokens tokens = ((PELexClass)m_lex).GetTokens();
            _error = null;
            foreach (PEToken t in tokens)
            {
                if (t.IsError)
                {
                    // Only unknown-name errors can be cleared this way. Syntax errors on other
                    // tokens are kept.
                    if (t.TokenConstant == VariableNameToken && validSymbols.Contains(t.Value))
                    {
                        t.Error = null;
                        t.ToolTipText = null;
                    }
                    else if (_error == null)
                    {
                        _error = t.Error;
                    }
                }
            }
        }

        /// <summary>
        /// Parses the PE and provides validation feedback on the validy of PE syntax.
        ///
        /// If the validSymbols list is empty or null then only PE syntax validation will be performed,
        /// otherwise a validation of offending variables will also be performed to assert they are
        /// contained in the validSymbols list.
        /// </summary>
        /// <param name="validateSymbols">
        /// Optional boolean argument to control if we should validate 
        /// symbols used in the expression.
        /// </param>
        /// <returns>
        /// If the parsing was successful and the rule inputs and output are valid, true is returned;
        /// otherwise false is returned.
        /// </returns>
        internal bool Parse(bool validateSymbols = true)
        {
            // The error is reset first, so a parse that succeeds never reports a stale error.
            _error = null;

            // Validate Expression is set
            if (String.IsNullOrEmpty(GetExpression()))
            {
                _error = PEErrorSupport.CreateError(PEError.SourceExpressionNotSet);
                return false;
            }

            try
            {
                generateParseTree();

                // Removes duplicate inputs.
                _inputs = _inputs
                    .Distinct(new AnalysisInputDefinitionComparer())
                    .ToList();

                // Output variables are added here, so calling Parse twice on the same instance
                // lists them twice.
                _namedSymbols.AddRange(((PELexClass)m_lex).OutputVariables);

                List<PEToken> errorTokens = ((PELexClass)m_lex).GetTokens().GetErrorTokens();
                if (errorTokens.Count > 0)
                {
                    foreach (PEToken error in errorTokens)
                    {
                        // When validateSymbols is false, unknown-name errors are tolerated. Any
                        // other error token fails the parse, and only the first such error is
                        // reported.
                        if ((validateSymbols || error.TokenConstant != VariableNameToken))
                        {
                            m_error = true;
                            _error = error.Error;
                            return false;
                        }
                    }
                    return true;
                }
                else
                {
                    int numOutputVariables = ((PELexClass)m_lex).OutputVariables.Count;
                    // If every output variable is only partly assigned, the expression is treated
                    // as having no source set.
                    if (numOutputVariables > 0 && ((PELexClass)m_lex).IncompletelyAssignedVariables.Count == numOutputVariables)
                    {
                        m_error = true;
                        _error = PEErrorSupport.CreateError(PEError.SourceExpressionNotSet);
                        return false;
                    }
                }
            }
            catch (AFAnalysisException e)
            {
                _error = e;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks that the whole expression can be wrapped as a single assignment. Symbols are not
        /// validated, so unknown names do not block it. Structural errors are set even when the
        /// parse itself succeeded.
        /// </summary>
        internal bool CanConvertToIntermediateVariable()
        {
            var successfulParse = this.Parse(false);
            if (m_treeRoot != null)
            {
                // The root tree node decides the case. If there is no tree, only the parse result
                // counts.
                switch (m_treeRoot.lexeme().token())
                {
                    // If it is a MULTIEXPR we need to make sure it's a valid intermediate VariableAssignment,
                    // which is a MULTIEXPR with two child nodes, the second of which is a VA_NAME.
                    // Something with more than two child nodes or whose second child is not a VA_NAME would
                    // be semantically invalid.
                    case MultiExpressionToken:
                        // Index 1 is the second child. Only a two-child node whose second child is
                        // an assigned name counts as one assignment.
                        if (this.m_treeRoot.getSubTreeSize() == 2 && this.m_treeRoot.getSubTree(1).lexeme().token() == AssignedNameToken)
                        {
                            return successfulParse;
                        }
                        else
                        {
                            this.m_error = true;
                            this._error = PEErrorSupport.CreateError(PEError.CannotAssignMultiExpressionsToSingleVariable);
                            return false;
                        }
                    // If it is already a VariableAssignment, it can't be converted.
                    case VariableAssignmentToken:
                        this.m_error = true;
                        this._error = PEErrorSupport.CreateError(PEError.AlreadyAssignedAVariable);
                        return false;
                    default:
                        // Now ensure there isn't a trailing semicolon.
                        if (successfulParse)
                        {
                            var tokens = ((PELexClass)this.m_lex).GetTokens();
                            // Tokens are not trimmed here, so trailing whitespace or a comment
                            // after a ';' hides the delimiter from this check.
                            if (tokens[tokens.Count - 1].TokenConstant == DelimiterToken)
                            {
                                this.m_error = true;
                                this._error = PEErrorSupport.CreateError(PEError.ShouldNotIncludeDelimiter);
                                return false;
                            }
                        }

                        break;
                }
            }

            return successfulParse;
        }

        /// <summary>
        /// Returns the error class instance
        /// </summary>
        internal AFAnalysisException GetError()
        {
            return _error;
        }

        /// <summary>
        /// Returns the collection of tokens parsed from the _lex expression.
        /// </summary>
        internal PETokens GetTokens()
        {
            return ((PELexClass)m_lex).GetTokens();
        }

        /// <summary>
        /// Determines if the potential token match is an argument to a function
        /// and therefore should not be replaced.
        /// </summary>
        /// <param name="searchTokens">
        /// The sequence of tokens we are looking for.
        /// </param>
        /// <param name="expressionTokens">
        /// The sequence of tokens in the parsed expression.
        /// </param>
        /// <param name="currentSearchStart">
        /// The current index ih the expression to test for a match with the search tokens.
        /// </param>
        /// <returns>
        /// True if the match token is a function argument, otherwise false.
        /// </returns>
        private static bool MatchIsFunctionArgument(IEnumerable<PEToken> searchTokens,
            PETokens expressionTokens, int currentSearchStart)
        {
            // The match variable must directly follow a function token.
            if (searchTokens.ElementAt(0).TokenConstant == VariableToken &&
                currentSearchStart > 0)
            {
                var previousToken = expressionTokens[currentSearchStart - 1];
                // At most one whitespace token is skipped when looking back for the function.
                if (previousToken.TokenConstant == WhiteSpaceToken && currentSearchStart - 1 > 0)
                { previousToken = expressionTokens[currentSearchStart - 2]; }
                if (previousToken.IsFunction)
                { return true; }
            }
            return false;
        }

        /// <summary>
        /// Moves index to the first non-whitespace token at or after startIndex. It returns false
        /// if it runs off the end, and in that case index may be left pointing past a run of
        /// whitespace.
        /// </summary>
        private static bool TryGetNextNonWhitespaceToken(PETokens tokens,
            int startIndex, ref int index)
        {
            if(startIndex >= tokens.Count)
            { return false; }
            index = startIndex;
            while(tokens[index].TokenConstant == WhiteSpaceToken)
            {
                index += 1;
                if (index == tokens.Count)
                { return false; }
            }
            return true;
        }

        /// <summary>
        /// Finds the longest contiguous run of tokens beginning from the
        /// currentSearchStart that are equivalent to and in the same order
        /// as the token values in parentTokensOnParseTree
        /// </summary>
        /// <param name="searchTokens">
        /// The sequence of tokens we are looking for.
        /// </param>
        /// <param name="expressionTokens">
        /// The sequence of tokens in the parsed expression.
        /// </param>
        /// <param name="expressionSearchStartIndex">
        /// The current index in the expression tokens we are matching searchTokens against.
        /// </param>
        /// <param name="matchStart">
        /// The index at which the current match starts.
        /// </param>
        /// <param name="matchEnd">
        /// The index at which the current match ends.
        /// </param>
        /// <returns>
        /// True if a match between search tokens and expression tokens was found; otherwise false.
        /// </returns>
        private static bool CurrentRunEquivalent(
            IEnumerable<PEToken> searchTokens, 
            PETokens expressionTokens, 
            int expressionSearchStartIndex,
            out int matchStart,
            out int matchEnd)
        {
            matchStart = -1;
            matchEnd = -1;
            // Whitespace is ignored on both sides, so "a+b" matches "a + b". Comments are not
            // filtered and must match exactly.
            var filteredSearchTokens = searchTokens.Where(t => t.TokenConstant != WhiteSpaceToken);
            // Starting one before the start index makes the first lookup begin at the start index
            // itself.
            int index = expressionSearchStartIndex - 1;
            foreach (var searchToken in filteredSearchTokens)
            {
                if(!TryGetNextNonWhitespaceToken(expressionTokens, index + 1, ref index))
                { return false; }
                var expressionToken = expressionTokens[index];
                if (!searchToken.Equals(expressionToken))
                { return false; }
                if (matchStart < 0) // Start of the match
                { matchStart = index; }
            }
            // If the search sequence is empty or all whitespace, this returns true with matchStart
            // still -1, which the caller cannot use as a range.
            matchEnd = index;
            return true;
        }
    }
}
