using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Class ReplaceOperator.
    /// </summary>
    class ReplaceOperator : StringOperatorBase
    {
        /// <summary>
        /// The parameter types
        /// </summary>

        StringOperatorParameterType[] _parameterTypes = new StringOperatorParameterType[] { StringOperatorParameterType.String,
                                                                                             StringOperatorParameterType.String,
                                                                                             StringOperatorParameterType.String,
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="ReplaceOperator" /> class.
        /// </summary>
        public ReplaceOperator()
            : base("Replace(string, string, string)")
        {
            _menuValues.Add("Replace(string, string, string)");
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <param name="childrenCount">The children count.</param>
        /// <returns><c>true</c> if the children count is valid, <c>false</c> otherwise.</returns>
        public override bool Validate(int childrenCount)
        {
            // Exactly three children: the source, the text to find and the replacement.
            return childrenCount == 3;
        }

        /// <summary>
        /// Gets the method argument types.
        /// </summary>
        /// <returns>StringOperatorParameterType[].</returns>
        public override StringOperatorParameterType[] GetParameterTypes()
        {
            // Every call returns the same array instance.
            return _parameterTypes;
        }
        /// <summary>
        /// The chosen menu option is ignored. Any selection resets the search and replacement texts
        /// to these quoted defaults.
        /// </summary>
        public override void SetMenuOption(string menuOption)
        {
                _param2 = "\"ring\"";
                _param3 = "\"and\"";
        }

        #region Configuration, validation
        /// <summary>
        /// Gets the config value.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string GetConfigValue()
        {
            // The search text is wrapped in double quotes unless it is already quoted, so ring
            // becomes "ring".
            string searchText = _param2 == null ? string.Empty : _param2.Trim();
            if (!searchText.StartsWith("\""))
            {
                searchText = "\"" + searchText;
            }
            if (!searchText.EndsWith("\""))
            {
                searchText += "\"";
            }
            string source = Source;
            if (string.IsNullOrEmpty(source) && _embeddedOperator != null)
            {
                source = _embeddedOperator.GetConfigValue();
                // The embedded operator's text is stored in Source only when Source was null. An
                // empty, non-null Source is not overwritten.
                if (Source == null && source != null)
                {
                    Source = source;
                }
            }
            if (string.IsNullOrEmpty(source))
                return null;

            // The replacement text gets the same quoting as the search text.
            string replacementText = _param3 == null ? string.Empty : _param3.Trim();
            if (!replacementText.StartsWith("\""))
            {
                replacementText = "\"" + replacementText;
            }
            if (!replacementText.EndsWith("\""))
            {
                replacementText += "\"";
            }

            // Only the two text arguments are quoted. The source text is inserted as it is.
            return String.Format("Replace({0},{1},{2})", source, searchText, replacementText);
        }

        /// <summary>
        /// Gets the configuration value.
        /// </summary>
        /// <param name="Children">The children.</param>
        /// <returns>string.</returns>
        public override string GetConfigValue(List<Node> Children)
        {
            // The children are not read; the text comes from the fields, as in the
            // parameterless overload.
            return GetConfigValue();
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
        public override bool IsValid()
        {
            // A source, typed or embedded, and a non-empty search text are required. The
            // replacement only has to be non-null, so replacing with nothing is allowed.
            bool result = (!string.IsNullOrEmpty(Source) || _embeddedOperator != null);

            if (result)
                result = !string.IsNullOrEmpty(_param2);

            if (result)
                result = _param3 != null;

            return result;
        }

        #endregion
        /// <summary>
        /// StatelessEvaluate.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Object.</returns>
        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            string source = parameters[0].ToString();
            string oldstr = parameters[1].ToString();
            string newstr = parameters[2].ToString();


            // String.Replace is ordinal and case-sensitive, and it replaces every occurrence. An
            // empty search string throws ArgumentException.
            return source.Replace(oldstr, newstr);
        }
    }
}
