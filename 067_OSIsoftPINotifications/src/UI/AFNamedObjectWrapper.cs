using OSIsoft.AF;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Base of the notification UI's wrappers of a named AF object (ANDatabase): the object, its name and paths.
    /// </summary>
    internal abstract class AFNamedObjectWrapper<T> : ViewModelBase, IANObject
        where T : AFObject, IAFNamedObject
    {
        private readonly T _afObject;

        protected AFNamedObjectWrapper(T afObject)
        {
            _afObject = afObject;
        }

        /// <summary>The wrapped object.</summary>
        public T AFObject
        {
            get { return _afObject; }
        }

        AFObject IANObject.AFObject
        {
            get { return _afObject; }
        }

        public virtual string Name
        {
            get { return _afObject == null ? string.Empty : _afObject.Name; }
        }

        public string GetPath()
        {
            return _afObject == null ? string.Empty : _afObject.GetPath();
        }

        /// <summary>The path relative to another object (the full path without one).</summary>
        public string GetPath(IANObject relativeTo)
        {
            return _afObject == null ? string.Empty : _afObject.GetPath(relativeTo == null ? null : relativeTo.AFObject);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
