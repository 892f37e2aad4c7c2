using System.Windows;
using OSIsoft.AF.Asset;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    /// <summary>
    /// Event data for choosing an attribute or template, with how it was chosen for usage tracing.
    /// </summary>
    internal interface IPEAttributeEventArgs
    {
        /// <summary>
        /// Gets the attribute or template selected 
        /// </summary>
        IAFAttribute AttributeOrTemplate { get; }

        /// <summary>
        /// Tells how the attribute path should be written into the expression.
        /// </summary>
        AttributePathType PathType { get; }

        PETraceActionMethod TraceActionMethod { get; }
    }
}
