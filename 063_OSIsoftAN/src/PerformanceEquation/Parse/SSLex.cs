using System;
using System.Text;

namespace OSIsoft.AN.PerformanceEquation.Parse
{
    /// <summary>
    /// One piece of the source text as the lexer read it, with its token code.
    /// </summary>
    internal class SSLexLexeme
    {
        private readonly string _text;
        private int _token;

        /// <summary>
        /// Index of the PEToken that PELexClass.complete recorded for this lexeme, or -1.
        /// </summary>
        internal int m_tokensIndex = -1;

        internal SSLexLexeme(string text, int token, int offset = -1)
        {
            _text = text ?? string.Empty;
            _token = token;
            Offset = offset;
        }

        /// <summary>Position of the lexeme in the source, or -1 for lexemes the parser made.</summary>
        internal int Offset { get; private set; }

        internal int token()
        {
            return _token;
        }

        internal void token(int token)
        {
            _token = token;
        }

        /// <summary>
        /// The text without one pair of enclosing single or double quotes.
        /// </summary>
        internal string TrimQuotes()
        {
            if (_text.Length >= 2 && (_text[0] == '\'' || _text[0] == '"') && _text[_text.Length - 1] == _text[0])
            {
                return _text.Substring(1, _text.Length - 2);
            }
            return _text;
        }

        public override string ToString()
        {
            return _text;
        }
    }

    /// <summary>
    /// Holds the source text and the position the lexer has reached in it.
    /// </summary>
    internal class SSLexConsumer
    {
        private readonly string _source;

        internal SSLexConsumer(string source)
        {
            _source = source ?? string.Empty;
        }

        internal string Source => _source;

        /// <summary>Position of the next character to read.</summary>
        internal int Position { get; set; }

        /// <summary>Start of the lexeme being read.</summary>
        internal int LexemeStart { get; set; }

        internal bool AtEnd => Position >= _source.Length;

        internal char Peek(int ahead = 0)
        {
            int i = Position + ahead;
            return i < _source.Length ? _source[i] : '\0';
        }

        /// <summary>
        /// Drops the lexeme being read: lexing goes on after it.
        /// </summary>
        internal void flushLexeme()
        {
            LexemeStart = Position;
        }

        public override string ToString()
        {
            return _source;
        }
    }

    /// <summary>
    /// The rules that cut the source into lexemes.
    /// </summary>
    internal abstract class SSLexTable
    {
        /// <summary>Code of a lexeme that no rule accepts.</summary>
        internal const int ErrorToken = -2;

        /// <summary>
        /// Reads the next lexeme at the consumer's position, or returns null at the end of the text.
        /// </summary>
        internal abstract SSLexLexeme Scan(SSLexConsumer consumer);
    }

    /// <summary>
    /// The lexer of the expression language. Whitespace and comments come out with code
    /// ExprMain; PELexClass.complete names them. Quoted text ('...') comes out as TokenTagOrTime and
    /// the parser decides whether it is an attribute, a time or a time span.
    /// </summary>
    internal sealed class PELexTable : SSLexTable
    {
        internal override SSLexLexeme Scan(SSLexConsumer c)
        {
            c.LexemeStart = c.Position;
            if (c.AtEnd)
            {
                return null;
            }

            char ch = c.Peek();
            int token;
            if (char.IsWhiteSpace(ch))
            {
                while (!c.AtEnd && char.IsWhiteSpace(c.Peek())) c.Position++;
                token = PELexClass.ExprMain;
            }
            else if (ch == '/' && c.Peek(1) == '/')
            {
                while (!c.AtEnd && c.Peek() != '\r' && c.Peek() != '\n') c.Position++;
                token = PELexClass.ExprMain;
            }
            else if (ch == '/' && c.Peek(1) == '*')
            {
                int end = c.Source.IndexOf("*/", c.Position + 2, StringComparison.Ordinal);
                c.Position = end < 0 ? c.Source.Length : end + 2;
                token = PELexClass.ExprMain;
            }
            else if (ch == '"' || ch == '\'')
            {
                token = ScanQuoted(c, ch);
            }
            else if (char.IsDigit(ch) || (ch == '.' && char.IsDigit(c.Peek(1))))
            {
                ScanNumber(c);
                token = PELexClass.TokenNum;
            }
            else if (char.IsLetter(ch) || ch == '_')
            {
                token = ScanWord(c);
            }
            else if (ch == '$' && (char.IsLetter(c.Peek(1)) || c.Peek(1) == '_'))
            {
                c.Position++;
                while (!c.AtEnd && (char.IsLetterOrDigit(c.Peek()) || c.Peek() == '_')) c.Position++;
                token = PELexClass.TokenArrayLambda;
            }
            else if (ch == '@' && (char.IsLetter(c.Peek(1)) || c.Peek(1) == '_'))
            {
                token = ScanAnnotation(c);
            }
            else
            {
                token = ScanPunctuation(c);
            }

            return new SSLexLexeme(c.Source.Substring(c.LexemeStart, c.Position - c.LexemeStart), token, c.LexemeStart);
        }

        private static int ScanQuoted(SSLexConsumer c, char quote)
        {
            c.Position++;
            while (!c.AtEnd)
            {
                if (c.Peek() == quote)
                {
                    // A doubled quote stands for one quote inside the text.
                    if (c.Peek(1) == quote)
                    {
                        c.Position += 2;
                        continue;
                    }
                    c.Position++;
                    return quote == '"' ? PELexClass.TokenStringLiteral : PELexClass.TokenTagOrTime;
                }
                c.Position++;
            }
            // Unterminated text
            return ErrorToken;
        }

        private static void ScanNumber(SSLexConsumer c)
        {
            while (char.IsDigit(c.Peek())) c.Position++;
            // "1..5" is a range: a point followed by a point is not a decimal point.
            if (c.Peek() == '.' && c.Peek(1) != '.')
            {
                c.Position++;
                while (char.IsDigit(c.Peek())) c.Position++;
            }
            if ((c.Peek() == 'e' || c.Peek() == 'E')
                && (char.IsDigit(c.Peek(1)) || ((c.Peek(1) == '+' || c.Peek(1) == '-') && char.IsDigit(c.Peek(2)))))
            {
                c.Position += 2;
                while (char.IsDigit(c.Peek())) c.Position++;
            }
        }

        private static int ScanWord(SSLexConsumer c)
        {
            while (!c.AtEnd && (char.IsLetterOrDigit(c.Peek()) || c.Peek() == '_')) c.Position++;
            string word = c.Source.Substring(c.LexemeStart, c.Position - c.LexemeStart);

            // "namespace:function(" names a function of another system.
            if (c.Peek() == ':' && (char.IsLetter(c.Peek(1)) || c.Peek(1) == '_'))
            {
                int save = c.Position;
                c.Position++;
                while (!c.AtEnd && (char.IsLetterOrDigit(c.Peek()) || c.Peek() == '_')) c.Position++;
                if (NextNonSpace(c) == '(')
                {
                    return PELexClass.TokenExternalFunction;
                }
                c.Position = save;
            }

            if (string.Equals(word, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(word, "false", StringComparison.OrdinalIgnoreCase))
            {
                return PELexClass.TokenBool;
            }

            int code = PELexClass.stringToToken(word, true);
            if (PEToken.IsOperatorCode(code))
            {
                // Keywords: And, Or, Not, If, Then, Else, In, Mod
                return code;
            }
            // A function name is a function only where it is called.
            if (PEToken.IsBuiltinFunctionCode(code) && NextNonSpace(c) == '(')
            {
                return code;
            }
            return PELexClass.TokenSymbol;
        }

        private static char NextNonSpace(SSLexConsumer c)
        {
            int i = 0;
            while (char.IsWhiteSpace(c.Peek(i))) i++;
            return c.Peek(i);
        }

        /// <summary>
        /// @name or @name("value") or @name(value)
        /// </summary>
        private static int ScanAnnotation(SSLexConsumer c)
        {
            c.Position++;
            while (!c.AtEnd && (char.IsLetterOrDigit(c.Peek()) || c.Peek() == '_')) c.Position++;
            if (c.Peek() == '(')
            {
                c.Position++;
                bool inString = false;
                while (!c.AtEnd)
                {
                    char ch = c.Peek();
                    c.Position++;
                    if (ch == '"') inString = !inString;
                    else if (ch == ')' && !inString) return PELexClass.TokenAnnotation;
                }
                return ErrorToken;
            }
            return PELexClass.TokenAnnotation;
        }

        private static int ScanPunctuation(SSLexConsumer c)
        {
            char ch = c.Peek();
            char next = c.Peek(1);
            c.Position++;
            switch (ch)
            {
                case ':':
                    if (next == '=') { c.Position++; return PELexClass.TokenAssign; }
                    return PELexClass.TokenColon;
                case '.':
                    if (next == '.')
                    {
                        c.Position++;
                        if (c.Peek() == '.') { c.Position++; return PELexClass.TokenEllipsis; }
                        return PELexClass.TokenRangeOp;
                    }
                    return PELexClass.TokenPoint;
                case '<':
                    if (next == '>') { c.Position++; return PELexClass.TokenNE; }
                    if (next == '=') { c.Position++; return PELexClass.TokenLE; }
                    return PELexClass.TokenLT;
                case '>':
                    if (next == '=') { c.Position++; return PELexClass.TokenGE; }
                    return PELexClass.TokenGT;
                case '=': return PELexClass.TokenEQ;
                case '+': return PELexClass.TokenPlus;
                case '-': return PELexClass.TokenMinus;
                case '*': return PELexClass.TokenMult;
                case '/': return PELexClass.TokenDiv;
                case '^': return PELexClass.TokenPow;
                case '(': return PELexClass.TokenOParen;
                case ')': return PELexClass.TokenCParen;
                case '[': return PELexClass.TokenOpenSqrBrkt;
                case ']': return PELexClass.TokenClosedSqrBrkt;
                case ',': return PELexClass.TokenComma;
                case ';': return PELexClass.TokenExprDelimiter;
                default: return ErrorToken;
            }
        }
    }

    /// <summary>
    /// Hands out the lexemes of a consumer one by one. Each lexeme goes through complete (or error,
    /// when no rule accepts it); lexemes for which complete returns false (whitespace, comments) are
    /// recorded but not handed out.
    /// </summary>
    internal class SSLex
    {
        private readonly SSLexTable m_table;
        protected internal SSLexConsumer m_consumer;

        internal SSLex(SSLexTable table, SSLexConsumer consumer)
        {
            m_table = table;
            m_consumer = consumer;
        }

        internal SSLexConsumer consumer()
        {
            return m_consumer;
        }

        /// <summary>
        /// The next lexeme for the parser, or null at the end of the text.
        /// </summary>
        internal SSLexLexeme next()
        {
            for (;;)
            {
                SSLexLexeme lexeme = m_table.Scan(m_consumer);
                if (lexeme == null)
                {
                    return null;
                }
                if (lexeme.token() == SSLexTable.ErrorToken)
                {
                    if (!error(lexeme))
                    {
                        return lexeme;
                    }
                    continue;
                }
                if (complete(lexeme))
                {
                    return lexeme;
                }
            }
        }

        internal virtual bool complete(SSLexLexeme q_lexeme)
        {
            return true;
        }

        internal virtual bool error(SSLexLexeme q_lexeme)
        {
            return false;
        }
    }
}
