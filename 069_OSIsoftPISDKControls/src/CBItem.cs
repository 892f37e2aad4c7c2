namespace OSIsoft.PISDK.Controls
{
    /// <summary>
    /// The Combo Box Item used in this control
    /// </summary>
    struct CBItem
    {
        private string shortName;
        private string longName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="shortName">The short name of the item</param>
        public CBItem(string shortName)
        {
            // LongName starts equal to ShortName. Only LongName can change later. A default CBItem
            // has both names null.
            this.shortName = shortName;
            this.longName = shortName;
        }

        /// <summary>
        /// The short name of the item
        /// </summary>
        public string ShortName
        {
            get
            {
                return this.shortName;
            }
        }

        /// <summary>
        /// The lonbg name of the item
        /// </summary>
        public string LongName
        {
            get
            {
                return this.longName;
            }
#pragma warning disable 108,114
            set
            {
                // CBItem is a struct, so setting LongName on a copy, such as one taken from a
                // list, leaves the stored item unchanged.
                this.longName = value;
            }
#pragma warning restore 108,114
        }

        /// <summary>
        /// Get the string to display for the item.
        /// </summary>
        /// <returns>The string to represent the object</returns>
        public override string ToString()
        {
            return this.LongName;
        }

        /// <summary>
        /// A short name conversion method.
        /// </summary>
        /// <param name="m">The item number to convert to a string</param>
        /// <returns>The short name of the item</returns>
        public static implicit operator string(CBItem m)
        {
            // The display text is LongName, but the conversion gives ShortName. For example,
            // CBItem("abc") with LongName "Abc long" shows "Abc long" but converts to "abc".
            return m.ShortName;
        }
    }
}
