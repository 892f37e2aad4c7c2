/*
 * A named, transactable target in an AF database, with an editable description, its attributes and
 * its child elements.
 */
using System.Collections.Generic;
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    internal interface IANTargetViewModel : IANObject, IAFNamedObject, IANTransactableObject
    {
        AFDatabase Database { get; }

        string Description { get; set; }

        ICollection<IANAttributeViewModel> Attributes { get; }

        ICollection<IAFNamedObject> ChildElements { get; }
    }
}
