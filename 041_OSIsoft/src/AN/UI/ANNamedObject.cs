namespace OSIsoft.AN.UI
{
    using OSIsoft.AF;
    using OSIsoft.AF.Analysis;

    /// <summary>
    /// Represents a generic object that has a name but no additional properties or methods.  This class
    /// exists to stop all of our views from crashing since they expect some kind of AF Named object to display.
    /// </summary>
    public class ANNamedObject : IAFNamedObject
    {
      #region Constructors
        /// <summary>
        /// One shared instance, so the placeholder can be recognized by reference in every list.
        /// </summary>
        private static readonly ANNamedObject NotAvailableItem = new ANNamedObject(CommonResources.MENUITEM_NotAvailable);

        /// <summary>
        /// Initializes a new instance of the <see cref="ANNamedObject" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public ANNamedObject(string name)
        {
            // The name is never changed after construction.
            _name = name;
        }
      #endregion Constructors

        #region  Properties and Methods

        /// <summary>
        /// Gets the not available placeholder item.
        /// </summary>
        public static ANNamedObject NotAvailable { get { return ANNamedObject.NotAvailableItem; } }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Returns string representation name.
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            return _name;
        }

        #endregion Properties and Methods

        string _name;
    }
}
