/*
 * A named category with an editable description.
 */
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    internal interface IANCategory : IANObject, IAFNamedObject
    {
        string Description { get; set; }
    }
}
