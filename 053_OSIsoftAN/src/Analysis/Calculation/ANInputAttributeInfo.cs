/*
 * Holds an input attribute with the time ranges that analyses request for it. Its equality comes
 * from the base class and compares the attribute alone.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using System.Collections.Generic;

namespace OSIsoft.AN.Analysis.Calculation
{
    class ANInputAttributeInfo : ANAttributeInfo
    {
        /// <summary>
        /// A null list becomes an empty list, so InputTimeRanges is never null.
        /// </summary>
        public ANInputAttributeInfo(AFAttribute attribute, IList<AFAnalysisInputRange> inputTimeRanges = null) : base(attribute)
        {
            InputTimeRanges = inputTimeRanges;

            if (InputTimeRanges == null)
            {
                InputTimeRanges = new List<AFAnalysisInputRange>();
            }
        }

        /// <summary>
        /// Getter for list of input time ranges for this attribute.
        /// </summary>
        public IList<AFAnalysisInputRange> InputTimeRanges { get; private set; }

    }
}
