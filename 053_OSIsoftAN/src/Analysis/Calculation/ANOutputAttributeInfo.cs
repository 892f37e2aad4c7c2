/*
 * Marks an output attribute and whether it is an event frame output. Equality compares the
 * attribute alone.
 */
using OSIsoft.AF.Asset;

namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Class for output attributes.
    /// </summary>
    class ANOutputAttributeInfo : ANAttributeInfo
    {
        public ANOutputAttributeInfo(AFAttribute attribute, bool isEFOutput = false) : base(attribute)
        {
            IsEventFrameOutput = isEFOutput;
        }

        public bool IsEventFrameOutput { get; private set; }
    }
}
