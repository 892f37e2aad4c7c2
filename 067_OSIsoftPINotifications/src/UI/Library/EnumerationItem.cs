using OSIsoft.AF.UI.WPF;

namespace OSIsoft.PINotifications.UI.Library
{
    /// <summary>
    /// An entry of a choice list (e.g. the search operators of an attribute row): the AF UI's enumeration item made
    /// from the text shown and the value it stands for.
    /// </summary>
    public class EnumerationItem : AFEnumerationItem
    {
        public EnumerationItem(string displayName, object listObject)
        {
            DisplayName = displayName;
            ListObject = listObject;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
