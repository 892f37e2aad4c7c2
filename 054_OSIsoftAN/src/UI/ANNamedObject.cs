using OSIsoft.AF;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Represents a generic item in an AF hierarchy that has a name
    /// </summary>
    public class ANNamedObject : IAFNamedObject
    {
        /// <summary>
        /// Cached NotAvailablePropertyInstance.
        /// </summary>
        private static readonly ANNamedObject NotAvailableItem =
            new ANNamedObject(CommonResources.MENUITEM_NotAvailable);

        /// <summary>
        /// Set once in the constructor and never changed, so the shared NotAvailable instance is
        /// safe to hand out to every caller.
        /// </summary>
        private string _name;

        /// <summary>
        /// Initializes a new instance of the <see cref="ANNamedObject"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public ANNamedObject(string name)
        {
            // A null name is stored as given, so Name and ToString then return null.
            _name = name;
        }

        /// <summary>
        /// Gets an empty item.
        /// </summary>
        public static ANNamedObject NotAvailable => NotAvailableItem;

        /// <summary>
        /// Gets the element name.
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </returns>
        public override string ToString() => _name;
    }
}
