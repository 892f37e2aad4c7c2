/*
 * A named attribute view with a description, a settable default unit of measure, a parent target,
 * a relative path and child attributes of the same type, so attributes nest as a tree.
 */
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AN.UI
{
    internal interface IANAttributeViewModel : IANObject, IAFNamedObject
    {
        string Description { get; }

        UOM DefaultUOM { get; set; }

        IANTargetViewModel Parent { get; }

        ICollection<IANAttributeViewModel> Attributes { get; }

        string RelativePath { get; }
    }
}
