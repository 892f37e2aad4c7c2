using OSIsoft.AF;
using OSIsoft.AN.Constants;
using System;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// Define the available options for which outputs can be produced via the SQC analysis.
    /// </summary>
    internal enum SQCOutputType
    {
        /// <summary>
        /// Generate an event frame using this SQC analysis.
        /// </summary>
        EventFrame,
        
        /// <summary>
        /// Generate an attribute value using this SQC analysis.
        /// </summary>
        Attribute
    }
}
