namespace OSIsoft.AF.Asset.DataReference
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;

    [DebuggerDisplay("String: {Value}")]
    internal class StringNode : Node
    {
        bool _isUnambiguousString;

        public string RawString { get; }

        public string Value { get; }

        public StringNode(string value)
        {
            // Enable double quoted string literal for more unambiguous string parsing. "When in doubt, use double quoted string literal".
            if (value.Length > 0 && value[0] == '"')
            {
                value = value.Substring(1);
                this._isUnambiguousString = true;
            }

            if (value.Length > 0 && value[value.Length - 1] == '"')
            {
                value = value.Substring(0, value.Length - 1);
                this._isUnambiguousString = true;
            }

            // RawString keeps surrounding spaces and brackets so the written configuration matches
            // the input.
            this.RawString = value;

            // Only unquoted text is trimmed and loses a surrounding bracket pair or a leading @;
            // quoted text is kept exactly.
            if (!this._isUnambiguousString)
            {
                value = value.Trim();
                if (value.StartsWith("[", StringComparison.Ordinal) && value.EndsWith("]", StringComparison.Ordinal))
                {
                    value = value.Substring(1, value.Length - 2);
                }
                else if (value.StartsWith("@", StringComparison.Ordinal))
                {
                    value = value.Substring(1);
                }
            }

            this.Value = value;
        }

        public override void AppendConfiguration(StringBuilder sb, bool writeConfiguration)
        {
            // Quoted literals are written back with both quotes and embedded double quotes
            // doubled; everything else is written as RawString.
            if (this._isUnambiguousString && writeConfiguration)
            {
                sb.Append('"');
                for (int i = 0; i < this.RawString.Length; i++)
                {
                    if (this.RawString[i] == '"')
                    {
                        sb.Append('"');
                    }

                    sb.Append(this.RawString[i]);
                }

                sb.Append('"');
            }
            else
            {
                sb.Append(this.RawString);
            }
        }

        public override object Evaluate(EvaluationState evalState, out bool hasError)
        {
            hasError = false;

            // Quoted text is a literal passed through keyword substitution, while unquoted text is
            // looked up as a point name.
            if (this._isUnambiguousString)
            {
                // If the string is a string literal we want to retrieve the value of the keyword, but leave out constants as they are
                return evalState.SubstitutedValue(this.Value);
            }
            else
            {
                // The string is a point name, so we want to retrieve the value of the point
                return evalState.GetValue(this.Value);
            }
        }

        public override IEnumerable<string> GetInputs()
        {
            // Only unquoted, non-empty names count as inputs; literals and empty names need no
            // lookup.
            if (this.Value.Length > 0 && !this._isUnambiguousString)
            {
                yield return this.Value;
            }
        }
    }
}
