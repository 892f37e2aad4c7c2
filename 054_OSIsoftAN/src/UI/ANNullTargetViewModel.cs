using System.Collections.Generic;
using System.Windows.Media;
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// This class represents a missing target, such as a deleted element, in a UI binding environment.
    /// It has no AF object, no images and empty collections, so that it can be bound to UI elements
    /// like element trees and grids as-is.
    /// </summary>
    internal class ANNullTargetViewModel : IANTargetViewModel
    {
        /// <summary>
        /// The attributes
        /// </summary>
        private IList<IANAttributeViewModel> _attributes;

        /// <summary>
        /// The attributes of selected child element
        /// </summary>
        private IList<IANAttributeViewModel> _attributesOfSelectedChildElement;

        /// <summary>
        /// The child elements.
        /// </summary>
        private IList<IAFNamedObject> _childElements;

        /// <summary>
        /// Starts empty instead of null so that bound text fields show nothing for a missing
        /// target.
        /// </summary>
        private string _description = string.Empty;

        /// <summary>
        /// Element name cache
        /// </summary>
        private string _name = LocalizedResources.ElementIsDeleted;

        /// <summary>
        /// Return the Element Template
        /// </summary>
        public static IANTargetViewModel Template => null;

        /// <summary>
        /// Gets the name of the element with path.
        /// </summary>
        public string DisplayPath => _name;

        /// <summary>
        /// Gets the name of the element.
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// Gets the stateless image.
        /// </summary>
        public ImageSource StatelessImage => null;

        /// <summary>
        /// Gets the state image.
        /// </summary>
        public ImageSource StateImage => null;

        /// <summary>
        /// Gets the wrapped AF object.
        /// </summary>
        public AFObject AFObject => null;

        /// <summary>
        /// Gets a value indicating whether wrapped object is checked out to the current user.
        /// </summary>
        public bool IsCheckedOutToMe => false;

        /// <summary>
        /// Gets the database that contains the target.
        /// </summary>
        public AFDatabase Database => null;

        /// <summary>
        /// Gets or sets the element description cache.
        /// </summary>
        public string Description
        {
            // Only a local value is stored, since there is no AF object to update.
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets the collection of child target view models.
        /// </summary>
        public ICollection<IAFNamedObject> ChildElements
        {
            get
            {
                if (_childElements == null)
                {
                    // Always empty; it is created lazily so that bindings get a non-null
                    // collection.
                    _childElements = new List<IAFNamedObject>();
                }

                return _childElements;
            }
        }

        /// <summary>
        /// Gets the collection of attribute view models.
        /// </summary>
        public ICollection<IANAttributeViewModel> Attributes
        {
            get
            {
                if (_attributes == null)
                {
                    // Always empty, so attribute grids bound to a missing target show no rows.
                    _attributes = new List<IANAttributeViewModel>();
                }

                return _attributes;
            }
        }

        /// <summary>
        /// Gets the collection of attributes of selected child element.
        /// </summary>
        public ICollection<IANAttributeViewModel> AttributesOfFirstChildElement
        {
            get
            {
                if (_attributesOfSelectedChildElement == null)
                {
                    // Always empty for the same reason; a missing target has no child elements to
                    // select.
                    _attributesOfSelectedChildElement = new List<IANAttributeViewModel>();
                }

                return _attributesOfSelectedChildElement;
            }
        }

        /// <summary>
        /// Gets the string representing the path, using PathResolveMode.Internal.
        /// </summary>
        /// <returns>The path of specified object.</returns>
        public string GetPath()
        {
            // Both GetPath overloads return the deleted-element name, so paths displayed for a
            // missing target match its Name.
            return _name;
        }

        /// <summary>
        /// Gets the string representing the relative path, using PathResolveMode.Internal.
        /// </summary>
        /// <param name="relativeTo">The path relative to.</param>
        /// <returns>The path of specified object.</returns>
        public string GetPath(IANObject relativeTo)
        {
            return _name;
        }

        /// <summary>
        /// Checks in object
        /// </summary>
        public void CheckIn()
        {
        }
    }
}
