using OSIsoft.AF;
using System.Collections.Generic;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Class abstracting the receiver of the result of a <see cref="PerformanceEquation"/> evaluation.
    /// </summary>
    internal interface IANAttributeViewModel : IANObject, IAFNamedObject
    {
        /// <summary>
        /// Attributes can nest, so each one exposes its own child attributes alongside its owning
        /// target.
        /// </summary>
        string Description { get; }
        AF.UnitsOfMeasure.UOM DefaultUOM { get; set; }
        IANTargetViewModel Parent { get; }
        ICollection<IANAttributeViewModel> Attributes { get; }
        /// <summary>
        /// The path is relative, so it is resolved against Parent rather than standing alone.
        /// </summary>
        string RelativePath { get; }
    }
}
