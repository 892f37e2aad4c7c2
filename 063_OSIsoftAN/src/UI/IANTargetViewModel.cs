using OSIsoft.AF;
using OSIsoft.AF.Asset;
using System.Collections.Generic;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Class abstracting the receiver of the result of a <see cref="PerformanceEquation"/> evaluation.
    /// </summary>
    internal interface IANTargetViewModel : IANObject, IAFNamedObject, IANTransactableObject
    {
        /// <summary>
        /// Target of an evaluation; its Database is the AF database its attributes and children are
        /// resolved in.
        /// </summary>
        AFDatabase Database { get; }
        string Description { get; set; }
        ICollection<IANAttributeViewModel> Attributes { get; }
        /// <summary>
        /// Child elements are typed only as named objects, so a caller cannot assume more than a
        /// name.
        /// </summary>
        ICollection<IAFNamedObject> ChildElements { get; }
    }
}
