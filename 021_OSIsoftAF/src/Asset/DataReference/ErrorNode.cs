/*
 * Keeps a token that failed to parse so the tree can still be evaluated and written back.
 * Evaluation always flags an error and returns the message, no inputs are reported, and
 * configuration output gives the raw token text or the message.
 */
namespace OSIsoft.AF.Asset.DataReference
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    internal class ErrorNode : Node
    {
        private string RawConfiguration;
        private string ErrorMessage;
        public ErrorNode(StringOperatorToken t)
        {
            RawConfiguration = t.Value;
            // When AdditionalInfo is set it is used as a format string whose {0} receives the
            // token position; otherwise the raw token text doubles as the message.
            ErrorMessage = t.AdditionalInfo == null ? t.Value : string.Format(t.AdditionalInfo, t.Position.ToString());
        }
        public override object Evaluate(EvaluationState evalState, out bool hasError)
        {
            hasError = true;
            return ErrorMessage;
        }
        public override IEnumerable<string> GetInputs()
        {
            return Enumerable.Empty<string>();
        }
        public override void AppendConfiguration(StringBuilder sb, bool writeConfiguration)
        {
            if (writeConfiguration)
            {
                sb.Append(RawConfiguration);
            }
            else
            {
                sb.Append(ErrorMessage);
            }
        }
    }
}
