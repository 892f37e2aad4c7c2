/*
 * Applies a string operator to a list of child nodes. The constructor rejects child counts the
 * operator does not accept. Evaluate computes the parameters and calls StatelessEvaluate, but if
 * any child reported an error it instead returns a rebuilt call text. GetInputs gathers the
 * children's inputs in order, and AppendConfiguration writes the prefix, comma-separated children
 * and an optional closing parenthesis.
 */
namespace OSIsoft.AF.Asset.DataReference
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using OSIsoft.AF.Asset.DataReference.Properties;

    [DebuggerDisplay("Op: {Op.GetType().Name}, Count: {Children.Count}")]
    internal class OperatorNode : Node
    {
        /// <summary>
        /// Records whether the call had a closing parenthesis; both Evaluate's error text and
        /// AppendConfiguration append ')' only when this is set.
        /// </summary>
        private bool IsTerminated { get; }

        public List<Node> Children { get; }

        public IStringOperator Op { get; }

        public OperatorNode(
            IStringOperator op, 
            List<Node> children, 
            bool isTerminated)
        {
            this.IsTerminated = isTerminated;

            this.Op = op;
            this.Children = children;

            if (!op.Validate(children.Count))
            {
                // The operator name in the message is the prefix with trailing '(' characters
                // removed.
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resources.ERR_ParameterCountInvalid, this.Op.GetPrefix().TrimEnd('('), children.Count));
            }
        }

        public override object Evaluate(EvaluationState evalState, out bool hasError)
        {
            hasError = false;

            object[] parameters = new object[Children.Count];

            for (int i = 0; i < Children.Count; i++)
            {
                bool hasInnerError = false;
                // The first child is always evaluated; later children are evaluated only when the
                // state permits it, otherwise their configuration text is passed as a literal.
                if (i == 0 || evalState.PermitDynamicParametersAfterFirst)
                {
                    parameters[i] = Children[i].Evaluate(evalState, out hasInnerError);
                }
                else
                {
                    // Keep the literal value
                    // E.g., don't evaluate the string literal "Asia/Shanghai"
                    parameters[i] = Children[i].ToConfigurationValueString();
                }

                // The error flag is sticky, and the remaining children are still evaluated so
                // every parameter slot is filled for the error text.
                if (hasInnerError)
                {
                    hasError = true;
                }
            }

            if (!hasError)
            {
                return this.Op.StatelessEvaluate(parameters, evalState);
            }

            // For example, prefix "F(", parameters "x" and an error message "Bad", and a
            // terminated call give "F(x, Bad)".
            StringBuilder sb = new StringBuilder();
            sb.Append(Op.GetPrefix());

            for (int j = 0; j < Children.Count; j++)
            {
                if (j != 0)
                {
                    sb.Append(", ");
                }

                sb.Append(parameters[j]);
            }

            if (IsTerminated)
            {
                sb.Append(')');
            }

            return sb.ToString();
        }

        public override IEnumerable<string> GetInputs()
        {
            // SelectMany is lazy, so the children are walked only when the caller enumerates the
            // result.
            return this.Children.SelectMany(child => child.GetInputs());
        }

        public override void AppendConfiguration(StringBuilder sb, bool writeConfiguration)
        {
            sb.Append(Op.GetPrefix());

            for (int i = 0; i < Children.Count; i++)
            {
                if (i != 0)
                {
                    sb.Append(", ");
                }

                Children[i].AppendConfiguration(sb, writeConfiguration);
            }

            if (this.IsTerminated)
            {
                sb.Append(')');
            }
        }
    }
}
