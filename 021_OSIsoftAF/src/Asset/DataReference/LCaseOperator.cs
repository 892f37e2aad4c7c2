using System;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// LCase
    /// </summary>
    class LCaseOperator: StringOperatorBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LCaseOperator" /> class.
        /// </summary>
        public LCaseOperator()
          : base("LCase(string)")
        {
            _menuValues.Add("LCase(string)");
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <param name="childrenCount">The children count.</param>
        /// <returns><c>true</c> if the children count is valid, <c>false</c> otherwise.</returns>
        public override bool Validate(int childrenCount)
        {
            // Exactly one child: the string to convert.
            return childrenCount == 1;
        }

        /// <summary>
        /// StatelessEvaluate.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Object.</returns>
        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            // UseInvariant makes the result independent of the machine's locale. Culture-sensitive
            // casing differs for some letters, such as the Turkish dotted and dotless i.
            if (evaluationState.UseInvariant)
                return GetOutputString(evaluationState, parameters[0].ToString()).ToLower(System.Globalization.CultureInfo.InvariantCulture);
            else
                return GetOutputString(evaluationState, parameters[0].ToString()).ToLower(System.Globalization.CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// UCaseOperator
    /// </summary>
    class UCaseOperator : StringOperatorBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="UCaseOperator" /> class.
        /// </summary>
        public UCaseOperator()
          : base("UCase(string)")
        {
            _menuValues.Add("UCase(string)");
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <param name="childrenCount">The children count.</param>
        /// <returns><c>true</c> if the children count is valid, <c>false</c> otherwise.</returns>
        public override bool Validate(int childrenCount)
        {
            // Exactly one child: the string to convert.
            return childrenCount == 1;
        }

        /// <summary>
        /// StatelessEvaluate.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Object.</returns>
        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            // This uses the same culture choice as LCase, so both operators apply the same casing
            // rules.
            if (evaluationState.UseInvariant)
                return GetOutputString(evaluationState, parameters[0]).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            else
                return GetOutputString(evaluationState, parameters[0]).ToUpper(System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
