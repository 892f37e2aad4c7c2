/*
 * Represents a quoted attribute reference in a parsed expression. The constructor trims the text
 * and strips one pair of enclosing single quotes. AppendConfiguration writes the path back either
 * re-quoted or bare. Evaluate looks the path up in the evaluation state, and GetInputs reports it
 * as the node's only input.
 */
namespace OSIsoft.AF.Asset.DataReference
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;

    [DebuggerDisplay("Attribute: {AttributePath}")]
    internal class AttributeNode : Node
    {
        public string AttributePath { get; }

        public AttributeNode(string attributeValue)
        {
            string attributePath = attributeValue.Trim();

            // The quotes are stripped only when both ends carry one, so " 'Temp' " becomes Temp
            // while 'Temp stays unchanged.
            if (attributePath.StartsWith("'", StringComparison.Ordinal) && attributePath.EndsWith("'", StringComparison.Ordinal))
            {
                attributePath = attributePath.Substring(1, attributePath.Length - 2);
            }

            this.AttributePath = attributePath;
        }

        public override void AppendConfiguration(StringBuilder sb, bool writeConfiguration)
        {
            if (writeConfiguration)
            {
                sb.Append('\'');
                // Each embedded single quote is doubled, so the path O'Brien is written as
                // 'O''Brien'.
                for (int i = 0; i < this.AttributePath.Length; i++)
                {
                    if (this.AttributePath[i] == '\'')
                    {
                        sb.Append('\'');
                    }

                    sb.Append(this.AttributePath[i]);
                }

                sb.Append('\'');
            }
            else
            {
                sb.Append(this.AttributePath);
            }
        }

        public override object Evaluate(EvaluationState evalState, out bool hasError)
        {
            hasError = false;
            // This node never reports an error itself; the result is whatever the state returns
            // for the path.
            return evalState.GetValue(this.AttributePath);
        }

        public override IEnumerable<string> GetInputs()
        {
            yield return this.AttributePath;
        }
    }
}
