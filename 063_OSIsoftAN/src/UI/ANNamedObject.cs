namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Named object
    /// </summary>
    public class ANNamedObject : AF.IAFNamedObject
    {
        private string _name;

        /// <summary>
        /// ANNamedObject constructor
        /// </summary>
        /// <param name="name">string</param>
        public ANNamedObject(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Built once at type initialization, so NotAvailable always returns this same instance,
        /// with its text read from resources only then.
        /// </summary>
        private static readonly ANNamedObject NotAvailableItem = new ANNamedObject(AF.Analysis.CommonResources.MENUITEM_NotAvailable);

        /// <summary>
        /// NotAvailable
        /// </summary>
        public static ANNamedObject NotAvailable
        {
            get { return NotAvailableItem; }
        }

        /// <summary>
        /// Name of object
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            // Lists and menus display items via ToString, so this returns the name.
            return _name;
        }
    }
}
