using System.Collections.Generic;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AN.PerformanceEquation.Parse
{
    /// <summary>
    /// Base of the parser's grammar tables. The parser is written by hand (PEYaccClass), so it
    /// holds no tables.
    /// </summary>
    internal class SSYaccTable
    {
    }

    /// <summary>
    /// A node of the parse tree: the lexeme whose token code names the operation, the operands as
    /// sub trees, and the data the tree builder reads for literals and inputs.
    /// </summary>
    internal class SSYaccStackElement
    {
        private readonly SSLexLexeme m_lexeme;

        /// <summary>The node this one is an operand of; null for the root and for top-level statements.</summary>
        internal SSYaccStackElement m_parent;

        /// <summary>The operands; null for a leaf.</summary>
        internal List<SSYaccStackElement> m_subTree;

        /// <summary>The value of a numeric literal.</summary>
        internal double m_value;

        /// <summary>The input an attribute reference stands for.</summary>
        internal AFAnalysisRuleInputDefinition m_inputDefinition;

        internal SSYaccStackElement(SSLexLexeme lexeme)
        {
            m_lexeme = lexeme;
        }

        internal SSYaccStackElement(int token, string text)
            : this(new SSLexLexeme(text, token))
        {
        }

        internal SSLexLexeme lexeme()
        {
            return m_lexeme;
        }

        internal int token()
        {
            return m_lexeme.token();
        }

        internal int getSubTreeSize()
        {
            return m_subTree == null ? 0 : m_subTree.Count;
        }

        internal SSYaccStackElement getSubTree(int index)
        {
            return m_subTree[index];
        }

        internal SSYaccStackElement getParent()
        {
            return m_parent;
        }

        internal SSYaccStackElement addSubTree(SSYaccStackElement child, bool linkParent = true)
        {
            if (m_subTree == null)
            {
                m_subTree = new List<SSYaccStackElement>();
            }
            m_subTree.Add(child);
            if (linkParent)
            {
                child.m_parent = this;
            }
            return this;
        }
    }
}
