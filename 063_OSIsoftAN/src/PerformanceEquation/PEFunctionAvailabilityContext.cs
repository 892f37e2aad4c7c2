using System.ServiceModel;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System.Windows.Controls;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.PerformanceEquation
{
    /// <summary>
    /// Default Availability of Functions in Availability Manager.
    /// </summary>
    public enum PEFunctionAvailabilityContext
    {
        /// <summary>
        /// All supported and available functions.
        /// </summary>
        All,
        /// <summary>
        /// On-Demand analysis supported functions.
        /// </summary>
        OnDemandAllowedFunctions,

        Default = All,
        AnalysisRules = All,
        /// <summary>
        /// Outputs written through the analysis data reference: functions banned on demand are not offered.
        /// </summary>
        HistData = OnDemandAllowedFunctions
    }
}
