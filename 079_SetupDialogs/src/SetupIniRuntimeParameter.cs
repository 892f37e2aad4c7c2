/*
 * Holds one name/value pair and a flag saying whether a blank value is acceptable; the constructor
 * sets the fields, and getters read them back.
 */
using System.Linq;

namespace SetupDialogs
{
    /// <summary>
    /// Contain a single runtime variable from the setup.ini file [Runtime] section
    /// </summary>
    public struct SetupIniRuntimeParameter
    {
        public SetupIniRuntimeParameter(string variablename, string variablevalue, bool allownullvalue = false)
        {
            m_VariableName = variablename;
            m_VariableValue = variablevalue;
            // The allownullvalue argument, false unless given, becomes the blank-value flag.
            m_AllowBlankValue = allownullvalue;
        }

        public string GetVariableName() { return m_VariableName; }
        public string GetVariableValue() { return m_VariableValue; }
        public bool AreBlankValuesAllowed() { return m_AllowBlankValue; }
        private string m_VariableName;
        private string m_VariableValue;
        private bool m_AllowBlankValue;
    }
}
