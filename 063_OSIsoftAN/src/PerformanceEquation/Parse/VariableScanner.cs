namespace OSIsoft.AN.PerformanceEquation.Parse
{
    /// <summary>
    /// Finds, token by token, the variable a statement assigns ("name := ...").
    /// </summary>
    internal sealed class VariableScanner
    {
        private PEToken _lastToken;

        /// <summary>
        /// The assigned variable, or null while no assignment was seen.
        /// </summary>
        public string Variable { get; private set; }

        public void Scan(PEToken token)
        {
            if (token == null || token.IsTrivia)
            {
                return;
            }
            if (Variable == null && token.TokenConstant == PELexClass.TokenAssign
                && _lastToken != null && _lastToken.TokenConstant == PELexClass.TokenSymbol)
            {
                Variable = _lastToken.Value.Trim();
            }
            _lastToken = token;
        }
    }

    /// <summary>
    /// Helpers for pieces of expressions being edited.
    /// </summary>
    internal static class LocalParse
    {
        /// <summary>
        /// Closes what an expression leaves open (a quote, parentheses, brackets), so that it can be
        /// combined with other statements. For example "Abs('a" becomes "Abs('a')".
        /// </summary>
        public static string GetClosedContext(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                return expression;
            }
            var open = new System.Collections.Generic.Stack<char>();
            char quote = '\0';
            bool lineComment = false;
            bool blockComment = false;
            for (int i = 0; i < expression.Length; i++)
            {
                char c = expression[i];
                char next = i + 1 < expression.Length ? expression[i + 1] : '\0';
                if (lineComment)
                {
                    if (c == '\n') lineComment = false;
                }
                else if (blockComment)
                {
                    if (c == '*' && next == '/') { blockComment = false; i++; }
                }
                else if (quote != '\0')
                {
                    if (c == quote) quote = '\0';
                }
                else if (c == '/' && next == '/') { lineComment = true; i++; }
                else if (c == '/' && next == '*') { blockComment = true; i++; }
                else if (c == '\'' || c == '"') quote = c;
                else if (c == '(') open.Push(')');
                else if (c == '[') open.Push(']');
                else if ((c == ')' || c == ']') && open.Count > 0 && open.Peek() == c) open.Pop();
            }

            var closed = new System.Text.StringBuilder(expression);
            if (blockComment) closed.Append("*/");
            if (lineComment && open.Count + (quote != '\0' ? 1 : 0) > 0) closed.AppendLine();
            if (quote != '\0') closed.Append(quote);
            while (open.Count > 0) closed.Append(open.Pop());
            return closed.ToString();
        }
    }
}
