using System.Collections.Generic;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// A String Builder operator (UCase, Mid, Format...): what the configuration parser, the evaluation and
    /// the editor ask of each one (StringOperatorBase implements it).
    /// </summary>
    internal interface IStringOperator
    {
        bool Validate(int childrenCount);
        bool IsOperatorSupported(string version);
        string GetConfigValue();
        string GetConfigValue(List<Node> Children);
        void SetSource(string source);
        object StatelessEvaluate(object[] parameters, EvaluationState evaluationState);
        string GetPrefix();
        string GetDisplayValue();
        string GetSource(bool raw = false);
        StringOperatorParameterType[] GetParameterTypes();
        void SetParameter(int number, string value);
        bool IsValid();
        string GetParameter(int number);
        IStringOperator GetEmbeddedOperator();
        string[] GetMenuValues();
        void SetMenuOption(string menuOption);
    }
}
