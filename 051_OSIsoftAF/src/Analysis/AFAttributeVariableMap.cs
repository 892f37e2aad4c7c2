using System;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Class contains values for mapping analysis rule method parameters to AF variables.
    /// </summary>
    [Serializable]
    public sealed class AFAttributeVariableMap
    {
        #region Definitions
        /// <summary>
        /// Set once in the constructor and never reassigned, so an instance does not change after
        /// it is built.
        /// </summary>
        string _name;
        AFAttributeVariableType _variableType;
        AFAnalysisRule _analysisRule;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="AFAttributeVariableMap"/> class.
        /// </summary>
        /// <param name="name">Alias, relative AF path, or absolute AF path of the variable.</param>
        /// <param name="variableType">The type of AF variable that is associated with an analysis rule method parameter.</param>
        /// <param name="analysisRule">The analysis rule that this variable applies to.</param>
        public AFAttributeVariableMap(string name, AFAttributeVariableType variableType, AFAnalysisRule analysisRule)
        {
            _name = name;
            _variableType = variableType;
            _analysisRule = analysisRule;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The alias, relative AF path or absolute AF path passed to the constructor, returned as
        /// given.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the type of AF variable that is associated with an analysis rule method parameter.
        /// </summary>
        public AFAttributeVariableType VariableType
        {
            get { return _variableType; }
        }

        /// <summary>
        /// The analysis rule this variable belongs to, as passed to the constructor; it may be
        /// null.
        /// </summary>
        public AFAnalysisRule AnalysisRule
        {
            get { return _analysisRule; }
        }
        #endregion
    }
}
