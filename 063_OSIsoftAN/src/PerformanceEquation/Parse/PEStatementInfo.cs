/*
 * Holds one parsed statement of a performance equation: the assigned variable, the expression
 * text, the raw statement text and its expression annotations. Every constructor funnels into the
 * five-argument one, which rejects a null variable, turns a null expression into an empty string
 * and supplies a fresh annotation set when none is given. Properties have private setters, so
 * CloneWithAnnotations is the way to get a copy with other annotations. Equality and hashing look
 * only at Expression, Variable and the annotations' string form, so RawStatement and
 * RawExpressionContainsAssignment never affect whether two instances are equal.
 */
namespace OSIsoft.AN.PerformanceEquation.Parse
{
    /// <summary>
    /// Represents a parsed statement in the PerformanceEquation.
    /// </summary>
    internal class PEStatementInfo
    {
        public PEStatementInfo(string variable, string expression, string rawStatement, bool rawExpressionContainsAssignment, IPEExpressionAnnotations annotations = null)
        {
            if (variable == null) { throw new System.ArgumentNullException("variable"); }

            this.Variable = variable;
            this.Expression = expression ?? string.Empty;
            this.RawStatement = rawStatement;
            this.RawExpressionContainsAssignment = rawExpressionContainsAssignment;
            // Null annotations are replaced here because DisplayVariable, Equals and GetHashCode
            // all dereference ExpressionAnnotations without a null check.
            this.ExpressionAnnotations = annotations ?? PEAnnotations.CreateExpressionAnnotations();
        }

        public PEStatementInfo(string variable, string expression, IPEExpressionAnnotations annotations = null)
            : this(variable, expression, null, false, annotations) { }

        public PEStatementInfo(string variable)
            : this(variable, string.Empty) { }

        public string Variable { get; private set; }

        public string DisplayVariable
        {
            get
            {
                // A "name" annotation, when found, is shown instead of the variable; without one
                // the variable itself is the display name.
                var outputDisplayName = this.ExpressionAnnotations.GetAnnotation("name", false);
                if (outputDisplayName == null)
                {
                    return this.Variable;
                }

                return outputDisplayName;
            }
        }

        public string Expression { get; private set; }

        public string RawStatement { get; private set; }

        public IPEExpressionAnnotations ExpressionAnnotations { get; private set; }

        /// <summary>
        /// Gets whether the expression raw data was being combined with the
        /// expression assignment variable.
        /// </summary>
        public bool RawExpressionContainsAssignment { get; private set; }

        /// <summary>
        /// Gets a clone of this <see cref="PEStatementInfo"/> after changing the assigned <see cref="IPEExpressionAnnotations"/>.
        /// </summary>
        public PEStatementInfo CloneWithAnnotations(IPEExpressionAnnotations annotations)
        {
            return new PEStatementInfo(this.Variable, this.Expression, this.RawStatement, this.RawExpressionContainsAssignment, annotations);
        }

        public override string ToString()
        {
            return string.Format(
                "Variable: {0}, Expression: {1}, RawStatement: {2}",
                this.Variable,
                this.Expression,
                this.RawStatement);
        }

        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so a derived instance never equals a base
            // instance.
            if (obj == null || this.GetType() != obj.GetType()) { return false; }
            var other = (PEStatementInfo)obj;
            // string.Equals is ordinal and case-sensitive, so "x" and "X" make different
            // statements here even though PEParser.StringComparer ignores case.
            return
                string.Equals(this.Expression, other.Expression) &&
                string.Equals(this.Variable, other.Variable) &&
                string.Equals(this.ExpressionAnnotations.ToString(), other.ExpressionAnnotations.ToString());
        }

        public override int GetHashCode()
        {
            // Hashes the same three values Equals compares, keeping equal instances on equal hash
            // codes.
            return GetHash(17, (this.Expression ?? string.Empty).GetHashCode(), (this.Variable ?? string.Empty).GetHashCode(), (this.ExpressionAnnotations.ToString() ?? string.Empty).GetHashCode());
        }

        /// <summary>
        /// Folds each hash into the seed, e.g. GetHash(17, a, b, c) = ((17*23 + a)*23 + b)*23 + c;
        /// in an unchecked context overflow wraps instead of throwing.
        /// </summary>
        private static int GetHash(int hash, params int[] hashes)
        {
            foreach (var curHash in hashes)
            { hash = hash * 23 + curHash; }
            return hash;
        }
    }
}
