namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// An element category offered as a search criterion (IANDatabase.GetElementCategories).
    /// </summary>
    public class CategoryViewModel
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
