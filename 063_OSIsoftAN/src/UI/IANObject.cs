using System.Windows.Media;
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Common base for tree items; AFObject gives the underlying AF object behind the view.
    /// </summary>
    internal interface IANObject
    {
        /// <summary>
        /// Gets a stateless image to show in the ANTree.
        /// </summary>
        ImageSource StatelessImage { get; }

        /// <summary>
        /// Gets an image for use in ANTree to represent the state of the
        /// object (relevant for audit notifications).
        /// </summary>
        ImageSource StateImage { get; }

        AFObject AFObject { get; }

        string GetPath();

        /// <summary>
        /// Builds the path relative to another object instead of the full path given by the
        /// overload without arguments.
        /// </summary>
        string GetPath(IANObject relativeTo);
    }
}
