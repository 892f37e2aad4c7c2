using System;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// The configuration of a performance equation calculation (PerformanceEquation.PEConfigurationDataType).
    /// </summary>
    [Serializable]
    public class PEConfigurationData
    {
        /// <summary>The performance equation.</summary>
        public string Expression { get; set; }
    }
}
