/*
 * Converts between a token stream and a list of statements, and back to expression text.
 * GetStatements has SplitTokensByStatements cut the tokens at delimiters, then for each piece it
 * filters out annotations, lets a VariableScanner find any assigned variable and an
 * ExpressionBuilder rebuild the expression, and names unassigned pieces itself. Combine goes the
 * other way, either reusing a statement's RawStatement or writing "name := expression;" with
 * annotations in front. It tracks how many line breaks ended the previous output so blank lines
 * are neither lost nor doubled. Static helpers map between the "Output" and "Variable1" names and
 * pick a free "VariableN" name.
 */
namespace OSIsoft.AN.PerformanceEquation.Parse
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using OSIsoft.AN.PerformanceEquation.WPF;

    internal class PEStatementInfoFactory
    {
        /// <summary>
        /// With n distinct existing names, at most n candidates can be taken, so trying 1..n+1
        /// finds a free one whenever each number formats to a different name; e.g. existing
        /// {"Variable1", "variable2"} and no base gives Variable3.
        /// </summary>
        public static string GetNextVariableName(IEnumerable<string> existingVariableNames, string variableNameBase = null, bool preferNoSuffix = false)
        {
            // Blank names are ignored and lookups ignore case, matching how the parser compares
            // tokens.
            var existingNames = new HashSet<string>(
                existingVariableNames.Where(n => !string.IsNullOrWhiteSpace(n)),
                PEParser.StringComparer);
            if (string.IsNullOrWhiteSpace(variableNameBase))
            { variableNameBase = null; }
            // With preferNoSuffix the bare base name is returned as is when it is free.
            if (variableNameBase != null &&
                preferNoSuffix &&
                !existingNames.Contains(variableNameBase))
            { return variableNameBase; }
            // A base without a "{0}" placeholder gets one appended, so "Flow" yields "Flow1",
            // "Flow2" and so on.
            if (variableNameBase != null &&
                !variableNameBase.Contains("{0}"))
            { variableNameBase += "{0}"; }
			
            var maxValue = existingNames.Count + 1;
            for (int i = 1; i <= maxValue; i++)
            {
                var candidate = string.Format(variableNameBase ?? "Variable{0}", i);
                if (!existingNames.Contains(candidate))
                { return candidate; }
            }
            return "Variable1";
        }
		
        /// <summary>
        /// Converts an output name from the analysis rule into a
        /// display name that's appropriate for the PE UI.
        /// </summary>
        /// <param name="outputName">The output name from the analysis rule.</param>
        /// <param name="isMultiexpression">Whether the analysis rule is a multiexpression.</param>
        /// <returns>
        /// Output display name that is "Variable1" for a standard, single expression analysis rule.
        /// </returns>
        /// <remarks>If the analyses rule is a multiexpression then the output name is the display name.</remarks>
        public static string GetOutputDisplayNameFromName(string outputName, bool isMultiexpression)
        {
            // Only single-expression rules map an empty name or "Output" (any case) to
            // "Variable1"; multi-expression names pass through unchanged.
            if (!isMultiexpression)
            {
                if (string.IsNullOrEmpty(outputName) || PEParser.StringComparer.Equals(outputName, "Output"))
                { return "Variable1"; }
            }

            return outputName;
        }

        /// <summary>
        /// Converts an output display name from the PE UI into the
        /// correct output name for the analysis rule.
        /// </summary>
        /// <param name="outputDisplayName">The output display name from the PE UI.</param>
        /// <param name="isMultiexpression">Whether the analysis rule is a multiexpression.</param>
        /// <returns>
        /// Output name that is "Output" for a standard, single expression analysis rule.
        /// </returns>
        /// <remarks>If the analyses rule is a multiexpression then the output name is the display name.</remarks>
        public static string GetOutputNameFromDisplayName(string outputDisplayName, bool isMultiexpression)
        {
            // Inverse of GetOutputDisplayNameFromName: an empty name or "Variable1" (any case)
            // becomes "Output" for single-expression rules.
            if (!isMultiexpression)
            {
                if (string.IsNullOrEmpty(outputDisplayName) || PEParser.StringComparer.Equals(outputDisplayName, "Variable1"))
                { return "Output"; }
            }

            return outputDisplayName;
        }

        public IEnumerable<PEStatementInfo> GetStatements(PETokens tokens)
        {
            return GetStatements(tokens, true);
        }

        public IEnumerable<PEStatementInfo> GetStatements(PETokens tokens, IPEAnnotations annotations)
        {
            return GetStatements(tokens, true, annotations);
        }

        public IEnumerable<PEStatementInfo> GetStatements(PETokens tokens, bool addDefaultEquation)
        {
            return this.GetStatements(tokens, addDefaultEquation, null);
        }

        public IEnumerable<PEStatementInfo> GetStatements(PETokens tokens, bool addDefaultEquation, IPEAnnotations annotations, bool parserError = false)
        {
            if (tokens == null) { throw new ArgumentNullException("tokens"); }
            if (annotations == null) { annotations = PEAnnotations.Empty; }

            var statements = new List<PEStatementInfo>();

            // Materialized once so the count and per-index access below don't re-run the splitter.
            var statementTokens = SplitTokensByStatements(tokens).ToList();
            bool multiStatement = statementTokens.Count > 1;
            for (int curStatementIndex = 0; curStatementIndex < statementTokens.Count; curStatementIndex++)
            {
                var curTokens = statementTokens[curStatementIndex];

                // Want to keep for display, but not for expression.
                var expressionTokens = ANPerformanceEquation.FilterAnnotations(curTokens, false);
                var varExtractor = new VariableScanner();
                var eb = new ExpressionBuilder();

                var curRawExpression = new StringBuilder();
                // Each kept token goes to the scanner, the builder and the raw text, so
                // RawStatement is the statement's token values with annotations removed.
                foreach (var curToken in expressionTokens)
                {
                    varExtractor.Scan(curToken);
                    eb.Append(curToken);
                    curRawExpression.Append(curToken.Value);
                }

                var variable = varExtractor.Variable;
                // A statement counts as an assignment only when the scanner found a non-empty
                // variable.
                var rawExpressionContainsAssignment = !string.IsNullOrEmpty(variable);

                // In a multi-statement list the generated name avoids only the statements before
                // this one; e.g. "a := 1;" then "b + 1;" gives the second one Variable1, since the
                // existing set is {a}.
                if (!rawExpressionContainsAssignment)
                { variable = multiStatement ? GetNextVariableName(statements.Select(info => info.Variable)) : "Variable1"; }

                var exprAnnotations = (IPEExpressionAnnotations)null;
                // On a parser error the shared annotations can't be indexed by position, so this
                // statement's own tokens, annotations included, are re-parsed and their first
                // expression annotations used.
                if (parserError)
                {
                    var atParser = new PEParser(string.Join(string.Empty, statementTokens[curStatementIndex].ToList().Select(a => a.Value)));
                    atParser.Parse();
                    exprAnnotations = atParser.Annotations.GetExpressionAnnotations(0);
                }
                else
                {
                    exprAnnotations = annotations.GetExpressionAnnotations(curStatementIndex);
                }

                statements.Add(new PEStatementInfo(variable, eb.ToString(), curRawExpression.ToString(), rawExpressionContainsAssignment, exprAnnotations));
            }
            // Empty tokens produce no pieces; addDefaultEquation then returns a single empty
            // Variable1 statement.
            if (statements.Count == 0 && addDefaultEquation)
            { statements.Add(new PEStatementInfo("Variable1")); }

            return statements;
        }

        public string Combine(IEnumerable<PEStatementInfo> infos)
        {
            if (infos == null) { throw new ArgumentNullException("infos"); }

            // Checks for a second item without counting the whole sequence.
            bool hadMultipleStatements = infos.Skip(1).Any();

            int lastOutputNewLines = 1;
            var combined = new StringBuilder();
            foreach (var rawInfo in infos)
            {
                var info = rawInfo;
                var expression = info.Expression;
                if (expression != null && expression.Length > 0)
                { expression = LocalParse.GetClosedContext(expression); }

                // Rebuilding with the three-argument constructor drops RawStatement, so an
                // unassigned statement in a multi-statement list goes through the branch that
                // writes "name := expression;".
                if (!info.RawExpressionContainsAssignment && hadMultipleStatements)
                { info = new PEStatementInfo(info.Variable, expression, info.ExpressionAnnotations); }

                // Only a lone statement named Variable1 (any case) or with no name is default; its
                // name is never written out.
                var defaultVariable = !hadMultipleStatements &&
                    (string.IsNullOrEmpty(info.Variable) ||
                    PEParser.StringComparer.Equals(info.Variable, "Variable1"));
                // A lone assignment to Variable1 is likewise rebuilt without raw text, so only its
                // expression is written and the assignment disappears.
                if (info.RawExpressionContainsAssignment && defaultVariable)
                { info = new PEStatementInfo(info.Variable, expression, info.ExpressionAnnotations); }

                var annotations = info.ExpressionAnnotations.ToString();
                if (info.RawStatement != null)
                {
                    // isSingleLine is true only when the raw statement's first line break sits at
                    // index 0 or 1.
                    var delim = info.RawStatement.IndexOf(Environment.NewLine);
                    var isSingleLine = delim >= 0 && delim <= 1;
                    // When the previous output ended without a line break, a multi-line raw
                    // statement starts on a new line.
                    if (!isSingleLine & lastOutputNewLines == 0)
                    { combined.AppendLine(); }

                    if (!string.IsNullOrEmpty(annotations))
                    {
                        // Annotations get a line break in front unless the text is empty or
                        // already ends in a blank line.
                        if (combined.Length > 0 && lastOutputNewLines < 2)
                        { combined.AppendLine(); }
                        if (isSingleLine)
                        { combined.Append(annotations); }
                        else
                        { combined.AppendLine(annotations); }
                    }

                    combined.Append(info.RawStatement);
                    lastOutputNewLines = 0;
                    // Records whether the written text now ends in zero, one or two line breaks
                    // for the next statement's spacing.
                    if (info.RawStatement.EndsWith(Environment.NewLine + Environment.NewLine))
                    { lastOutputNewLines = 2; }
                    else if (info.RawStatement.EndsWith(Environment.NewLine))
                    { lastOutputNewLines = 1; }
                }
                else
                {
                    if (lastOutputNewLines == 0)
                    { combined.AppendLine(); }

                    if (!string.IsNullOrEmpty(annotations))
                    {
                        // For the default variable, annotations are written only when there is a
                        // non-blank expression to attach them to.
                        if (!defaultVariable || (defaultVariable && !string.IsNullOrWhiteSpace(expression)))
                        {
                            if (combined.Length > 0 && lastOutputNewLines < 2)
                            { combined.AppendLine(); }
                            combined.AppendLine(annotations);
                        }
                    }

                    if (!defaultVariable)
                    {
                        var varName = info.Variable;
                        // An unnamed non-default statement gets the next free name among all the
                        // infos.
                        if (string.IsNullOrEmpty(varName))
                        { varName = GetNextVariableName(infos.Select(i => i.Variable)); }
                        combined.Append(varName).Append(" := ");
                    }

                    // Re-tokenizes the expression so trailing comments and whitespace can be told
                    // apart from meaningful tokens; the parse result itself is not used.
                    var parser = new PEParser(expression);
                    parser.Parse(validateSymbols: false);
                    var tokens = parser.GetTokens();
                    // The ';' goes after the last non-trivia token, e.g. "a + b // note" becomes
                    // "a + b; // note"; with no such token the index is -1 and the ';' comes
                    // first.
                    var tokensThroughLastMeaningfulToken =
                        tokens.FindLastIndex(t => !t.IsTrivia);

                    // Since we trim annotations and comments, we can intersperse them throughout
                    // the expression.  The *only* items being able to split a single semicolon
                    // delimited statement over multiple lines are these annotations and comments.
                    // We check to see if the variable is default or not, as combining comments into
                    // default expression annotations are a cosmetic activity,but not something that
                    // should affect the raw expression.
                    for (int curToken = 0; curToken <= tokensThroughLastMeaningfulToken; curToken++)
                    { combined.Append(tokens[curToken].Value); }
                    if (!defaultVariable)
                    { combined.Append(";"); } // Keep the ; immediately after the expression.
                    for (int curToken = tokensThroughLastMeaningfulToken + 1; curToken < tokens.Count; curToken++)
                    { combined.Append(tokens[curToken].Value); }
                    lastOutputNewLines = 0;
                }
            }

            return combined.ToString();
        }

        internal PEStatementInfo GetStatementInfo(string variable, IEnumerable<PEToken> expressionTokens)
        {
            // A null variable is not checked here; the PEStatementInfo constructor throws for it.
            if (expressionTokens == null) { throw new ArgumentNullException("expressionTokens"); }

            var eb = new ExpressionBuilder();
            foreach (var token in expressionTokens)
            { eb.Append(token); }
            return new PEStatementInfo(variable, eb.ToString(), annotations: null);
        }

        /// <summary>
        /// Splits after each delimiter: the next non-trivia token closes the piece just before
        /// itself, while a line break among following trivia closes it including the break. E.g. "a
        /// := 1; // c" newline "b := 2" yields everything through the line break, then "b := 2".
        /// </summary>
        private static IEnumerable<IEnumerable<PEToken>> SplitTokensByStatements(PETokens tokens)
        {
            int curTokenStart = 0;
            int? delim = null;
            for (int curToken = 0; curToken < tokens.Count; curToken++)
            {
                if (delim != null)
                {
                    // Also include trivia that follows the delimiter up to a line break.
                    var endSpot = -1;
                    if (!tokens[curToken].IsTrivia)
                    { endSpot = curToken - 1; }
                    else if (tokens[curToken].IsNewLine)
                    { endSpot = curToken; }

                    // The piece is emitted only for a positive end index; otherwise scanning
                    // continues with the delimiter still pending.
                    if (endSpot > 0)
                    {
                        var toSend = new PEToken[endSpot - curTokenStart + 1];
                        tokens.CopyTo(curTokenStart, toSend, 0, toSend.Length);
                        yield return toSend;
                        delim = null;
                        curTokenStart = endSpot + 1;
                    }
                }
                else if (tokens[curToken].IsDelimiter)
                { delim = curToken; }
            }
            // Whatever follows the last emitted piece, such as a statement without a closing
            // delimiter, becomes the final piece; empty tokens yield nothing.
            if (curTokenStart < tokens.Count)
            {
                // Length works out to Count - curTokenStart, i.e. every remaining token.
                var toSend = new PEToken[tokens.Count - 1 - curTokenStart + 1];
                tokens.CopyTo(curTokenStart, toSend, 0, toSend.Length);
                yield return toSend;
            }
        }
    }
}
