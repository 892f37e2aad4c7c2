/*
 * Summarizes a parsed Performance Equation: how often each token code occurs, whether it has a
 * comment, how many expressions its delimiters imply, and the node count and maximum depth passed
 * in by the caller. Tokens are counted in one pass into an array indexed by token code minus
 * FirstTokenCode. The array is then copied, in ascending code order, into a list of (code, count)
 * pairs that holds only codes which occurred.
 */
using OSIsoft.AN.PerformanceEquation.Parse;

using System.Collections.Generic;

namespace OSIsoft.AN.PerformanceEquation
{
    internal sealed class PEStatistics
    {
        internal const int FirstTokenCode = 52;
        internal const int LastTokenCode = 285;
        /// <summary>
        /// 285 − 52 + 1 = 234 slots; index 0 maps to code 52 and index 233 maps to code 285.
        /// </summary>
        internal const int TokenCodeRange = LastTokenCode - FirstTokenCode + 1;

        private readonly List<KeyValuePair<int, int>> _tokenWithCount;

        public PEStatistics(
            PEParser parser, 
            int nodeCount, 
            int maxNodeDepth)
        {
            int numExpressions = 0;

            int tokenTypes = 0;
            var counts = new int[TokenCodeRange];

            foreach (PEToken t in parser.GetTokens())
            {
                int index = IndexFromToken(t.TokenConstant);
                // A count reaching 1 marks a code seen for the first time, so tokenTypes ends up
                // as the number of distinct codes and is used as the list's capacity.
                if (++counts[index] == 1)
                {
                    tokenTypes++;
                }

                switch (t.TokenConstant)
                {
                    case PELexClass.COMMENT:
                        this.HasComment = true;
                        break;

                    case PELexClass.EXPRESSION_DELIMITER:
                        ++numExpressions;
                        break;
                }
            }

            if (numExpressions == 0)
            {
                // If there were no expression delimiters, the whole input counts as one expression
                numExpressions = 1;
            }
            // Two delimiters give 2; a single delimiter and no delimiter both give 1.
            this.NumExpressions = numExpressions;

            _tokenWithCount = new List<KeyValuePair<int, int>>(tokenTypes);
            for (int i = 0; i < counts.Length; i++)
            {
                if (counts[i] > 0)
                {
                    // Iterating by index yields the pairs in ascending token-code order.
                    _tokenWithCount.Add(new KeyValuePair<int, int>(TokenCodeFromIndex(i), counts[i]));
                }
            }

            this.NodeCount = nodeCount;
            this.MaxNodeDepth = maxNodeDepth;
        }
     
        public bool HasComment { get; private set; }
        public int NumExpressions { get; private set; }

        public int NodeCount { get; private set; }
        public int MaxNodeDepth { get; private set; }

        public IEnumerable<KeyValuePair<int, int>> TokensWithCount
        {
            get { return _tokenWithCount; }
        }

        #region index <-> token convert functions
        public static int IndexFromToken(int tokenCode)
        {
            return tokenCode - FirstTokenCode;
        }

        public static int TokenCodeFromIndex(int index)
        {
            return index + FirstTokenCode;
        }
        #endregion
    }
}
