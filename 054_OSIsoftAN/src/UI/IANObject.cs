/*
 * Base for wrapped AF objects: two images, the underlying AFObject, and a path that is absolute or
 * relative to another IANObject.
 */
using System.Windows.Media;
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    internal interface IANObject
    {
        ImageSource StatelessImage { get; }

        ImageSource StateImage { get; }

        AFObject AFObject { get; }

        string GetPath();

        string GetPath(IANObject relativeTo);
    }
}
