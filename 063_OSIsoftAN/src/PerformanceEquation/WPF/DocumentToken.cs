/*
 * Pairs a parsed PEToken with the TextRange it occupies in the WPF document, and exposes the
 * token's Value and Name as TokenText and TokenType, which the debugger display also shows.
 */
using System.Diagnostics;
using System.Windows.Documents;
using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    [DebuggerDisplay("DocumentToken {TokenText} : {TokenType}")]
    internal class DocumentToken
    {
        public DocumentToken(PEToken token, TextRange range)
        {
            this.Token = token;
            this.Range = range;
        }

        public PEToken Token { get; private set; }

        public TextRange Range { get; private set; }

        /// <summary>
        /// Text of the token.
        /// </summary>
        public string TokenText => this.Token.Value;

        /// <summary>
        /// Token type of the Token.
        /// </summary>
        public string TokenType => this.Token.Name;
    }
}
