using OSIsoft.PINotifications.Internal;
using System;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Transfer object for new Analyses and Analysis Templates
    /// </summary>
    public class NewAnalysisViewModel
    {
        /// <summary>
        /// The name of the new Analysis or AnalysisTemplate
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The type of Analysis or AnalysisTemplate e.g. SQC or Event Frame
        /// </summary>
        public AnalysisType Type { get; set; }

        /// <summary>
        /// Description of the Analysis or AnalaysisTemplate
        /// </summary>
        public String Description { get; set; }

        /// <summary>
        /// Returns the PluginId being used given the AnalysisType
        /// </summary>
        public Guid PluginId
        {
            get
            {
                // Every type other than EventFrame maps to the SQC analysis rule.
                return Type == AnalysisType.EventFrameGeneration ? AnalysisRuleIDs.EventFrame : AnalysisRuleIDs.AnalysisSQC;
            }
        }
    }
}
