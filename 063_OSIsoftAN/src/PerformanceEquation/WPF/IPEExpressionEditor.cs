/*
 * Exposes an expression editor's equation text, target and function availability, and raises
 * events when the equation is parsed or its configuration changes.
 */
using OSIsoft.AN.UI;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    internal interface IPEExpressionEditor
    {
        ANPerformanceEquation PerformanceEquation { get; }
        PEFunctionAvailabilityContext FunctionAvailabilityContext { get; set; }
        IANTargetViewModel Target { get; set; }
        string EquationText { get; set; }
        void InsertText(string text);
        event System.Windows.RoutedEventHandler EquationParsed;
        event System.Windows.RoutedEventHandler ConfigurationChanged;
    }
}
