using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation
{
    /// <summary>
    /// An expression whose attribute references are resolved against a target, written back with
    /// names or with IDs and names.
    /// </summary>
    internal interface IPEResolvedExpression
    {
        PEParser ParsedExpression { get; }

        string ExpressionWithIDNameInputs { get; }

        string ExpressionWithNameInputs { get; }

        void UpdateExpression(string peExpression);
    }
}
