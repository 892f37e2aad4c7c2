using System;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Class MidOperator.
    /// </summary>
    class MidOperator : StringOperatorBase
    {
        /// <summary>
        /// The _menu option1
        /// </summary>
        string _menuOption1 = "Mid(string, start)";
        /// <summary>
        /// The _menu option2
        /// </summary>
        string _menuOption2 = "Mid(string, start, length)";

        /// <summary>
        /// Initializes a new instance of the <see cref="MidOperator" /> class.
        /// </summary>
        public MidOperator()
            : base("Mid(string, integer, (integer))")
        {
            // The menu offers the two- and three-argument forms. With these defaults a new
            // operator reads Mid(source,1,5).
            _menuValues.Add(_menuOption1);
            _menuValues.Add(_menuOption2);
            _param2 = "1";
            _param3 = "5";
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <param name="childrenCount">The children count.</param>
        /// <returns><c>true</c> if the children count is valid, <c>false</c> otherwise.</returns>
        public override bool Validate(int childrenCount)
        {
            // Two children are the string and the start. A third child is the length.
            return childrenCount == 2 || childrenCount == 3;
        }

        /// <summary>
        /// StatelessEvaluate.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Object.</returns>
        /// <exception cref="System.InvalidOperationException">invalid arguments passed to Mid Operation</exception>
        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            int start = -1;
            var tempString = GetOutputString(evaluationState, parameters[0]);

            if(Int32.TryParse(parameters[1].ToString(), out start))
            {
                // Start is 1-based and is clamped into the string. A start of 0 or below reads
                // from the first character, and a start past the end yields an empty string.
                int finalstart = start - 1;
                if (finalstart < 0 ) 
                {
                    finalstart = 0;
                }
                if (finalstart > tempString.Length)
                {
                    finalstart = tempString.Length;
                }
                // Without a length, the rest of the string from start is returned.
                int finallength = tempString.Length - finalstart;
                int length;
                if (parameters.Length > 2  && int.TryParse(parameters[2].ToString(), out length))
                {
                    finallength = length;
                    // A length that runs past the end is cut to what remains. Example: "Hello"
                    // with start 2 and length 10 gives "ello".
                    if (finallength > tempString.Length-finalstart)
                    {
                        finallength = tempString.Length - finalstart;
                    }
                }
                return tempString.Substring(finalstart, finallength);
            }
            else
            {
                // Only a non-integer start throws. A non-integer length is ignored and the rest of
                // the string is used.
                throw new InvalidOperationException("invalid arguments passed to Mid Operation");
            }
        }

        #region Configuration, validation

        /// <summary>
        /// Gets the config value.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string GetConfigValue()
        {
            // Typed source text takes precedence over the embedded operator's text.
            string source = Source;
            if (string.IsNullOrEmpty(source) && _embeddedOperator != null)
            {
                source = _embeddedOperator.GetConfigValue();
            }
            if (string.IsNullOrEmpty(source))
                return null;

            // An empty length drops the third argument. SetMenuOption clears it for the
            // two-argument form.
            if (string.IsNullOrEmpty(_param3)) //Mid(src, start, (length))
            {
                return String.Format("Mid({0},{1})", source.Trim(), _param2.Trim());
            }
            else if (string.IsNullOrEmpty(_param4)) //Mid(src, start, param3)
            {
                return String.Format("Mid({0},{1},{2})", source.Trim(), _param2.Trim(), _param3.Trim());
            }
            else //Mid(src, start, param3, param4);
            {
                return String.Format("Mid({0},{1},{2},{3})", source.Trim(), _param2.Trim(), _param3.Trim(), _param4.Trim());
            }
        }

        /// <summary>
        /// Gets the parameter types.
        /// </summary>
        /// <returns>StringOperatorParameterType[].</returns>
        public override StringOperatorParameterType[] GetParameterTypes()
        {
            return new StringOperatorParameterType[] { 
                StringOperatorParameterType.String,
                StringOperatorParameterType.Integer,
                StringOperatorParameterType.Integer | StringOperatorParameterType.Optional};
        }

        #endregion

        /// <summary>
        /// Sets the menu option.
        /// </summary>
        /// <param name="menuOption">The menu option.</param>
        public override void SetMenuOption(string menuOption)
        {
            // Only the two-argument option changes anything here. Choosing the three-argument form
            // leaves the current length as it is.
            if (menuOption == _menuOption1)
            {
                _param3 = String.Empty;
            }
       }
    }
}
