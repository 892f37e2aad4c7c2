namespace OSIsoft.PINotifications.UI.Library
{
    /// <summary>
    /// An entry of a choice list (e.g. the search operators of an attribute row): the text shown and the value it stands for.
    /// </summary>
    public class EnumerationItem
    {
        public EnumerationItem(string displayName, object listObject)
        {
            DisplayName = displayName;
            ListObject = listObject;
        }

        /// <summary>The text shown in the list.</summary>
        public string DisplayName { get; private set; }

        /// <summary>The value (e.g. an AFSearchOperator) the entry stands for.</summary>
        public object ListObject { get; private set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
