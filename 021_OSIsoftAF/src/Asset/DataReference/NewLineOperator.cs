using System;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Class NewLineOperator.
    /// </summary>
    class NewLineOperator : StringOperatorBase
    {
        /// <summary>
        /// The Version2_10_5
        /// </summary>
        private static readonly Version Version2_10_5 = new Version(2, 10, 5);

        /// <summary>
        /// Determines whether [is operator supported] [the specified version].
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns><c>true</c> if [is operator supported] [the specified version]; otherwise, <c>false</c>.</returns>
        public override bool IsOperatorSupported(string version)
        {
            // Versions older than 2.10.5 are unsupported: "2.10.4" gives false and "2.10.5" gives
            // true. A null, empty or unparsable version counts as supported.
            try
            {
                if (string.IsNullOrEmpty(version))
                    return true;
                Version ver = new Version(version);
                if (ver < Version2_10_5)
                    return false;

            }
            catch
            {

            }
            return true;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="NewLineOperator" /> class.
        /// </summary>
        public NewLineOperator()
          : base("NewLine()")
        {
            _menuValues.Add("NewLine()");
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <param name="childrenCount">The children count.</param>
        /// <returns><c>true</c> if the children count is valid, <c>false</c> otherwise.</returns>
        public override bool Validate(int childrenCount)
        {
            // Takes no arguments.
            return childrenCount == 0;
        }

        #region Configuration, validation
        /// <summary>
        /// Gets the config value.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string GetConfigValue()
        {
            // The configuration text is fixed because there is nothing to configure.
            return "NewLine()";
        }

        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            // Returns the platform line break, which is "\r\n" on Windows rather than a bare "\n".
            return Environment.NewLine;
        }
        #endregion

    }
}
