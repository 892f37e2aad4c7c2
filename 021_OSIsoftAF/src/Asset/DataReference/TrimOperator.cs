using System;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// class TrimOperator
    /// </summary>
    class TrimOperator : StringOperatorBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="TrimOperator" /> class.
        /// </summary>
        public TrimOperator()
          : base("Trim(string)")
        {
            _menuValues.Add("Trim(string)");
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <param name="childrenCount">The children count.</param>
        /// <returns><c>true</c> if the children count is valid, <c>false</c> otherwise.</returns>
        public override bool Validate(int childrenCount)
        {
            // Exactly one child: the string to trim.
            return childrenCount == 1;
        }

        /// <summary>
        /// StatelessEvaluate.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Object.</returns>
        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            // Removes leading and trailing white space, including tabs and line breaks, from the
            // value's ToString text. Unlike the case operators, it does not go through
            // GetOutputString.
            return parameters[0].ToString().Trim();
        }
    }

    /// <summary>
    /// class LTrimOperator
    /// </summary>
    class LTrimOperator : StringOperatorBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="LTrimOperator" /> class.
        /// </summary>
        public LTrimOperator()
          : base("LTrim(string)")
        {
            _menuValues.Add("LTrim(string)");
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <param name="childrenCount">The children count.</param>
        /// <returns><c>true</c> if the children count is valid, <c>false</c> otherwise.</returns>
        public override bool Validate(int childrenCount)
        {
            // Exactly one child: the string to trim.
            return childrenCount == 1;
        }

        /// <summary>
        /// StatelessEvaluate.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Object.</returns>
        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            // Only leading white space is removed, so "  a  " becomes "a  ".
            return parameters[0].ToString().TrimStart();
        }
    }

    /// <summary>
    /// class RTrimOperator
    /// </summary>
    class RTrimOperator : StringOperatorBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="RTrimOperator" /> class.
        /// </summary>
        public RTrimOperator()
          : base("RTrim(string)")
        {
            _menuValues.Add("RTrim(string)");
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <param name="childrenCount">The children count.</param>
        /// <returns><c>true</c> if the children count is valid, <c>false</c> otherwise.</returns>
        public override bool Validate(int childrenCount)
        {
            // Exactly one child: the string to trim.
            return childrenCount == 1;
        }

        /// <summary>
        /// StatelessEvaluate.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Object.</returns>
        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            // Only trailing white space is removed, so "  a  " becomes "  a".
            return parameters[0].ToString().TrimEnd();
        }
    }
}
