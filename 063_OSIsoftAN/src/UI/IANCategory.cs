/*
 * A named category with an editable description and the common object members.
 */
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    internal interface IANCategory : IANObject, IAFNamedObject
    {
        string Description { get; set; }
    }
}
