/*
 * An immutable pair of a name and a number describing one content property. The five shared
 * instances fix the numbers of the general properties: Name 0, Id 1, Description 2, Path 1000 and
 * FullPath 1001.
 */
namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    public class ContentPropertyData
    {
        /// <summary>
        /// These instances are passed into many type registrations, and nothing outside the
        /// constructor can change their Id or Name.
        /// </summary>
        private static readonly ContentPropertyData _NameProperty = new ContentPropertyData("Name", 0);
        private static readonly ContentPropertyData _IdProperty = new ContentPropertyData("Id", 1);
        private static readonly ContentPropertyData _DescriptionProperty = new ContentPropertyData("Description", 2);
        private static readonly ContentPropertyData _PathProperty = new ContentPropertyData("Path", 1000);
        private static readonly ContentPropertyData _FullPathProperty = new ContentPropertyData("FullPath", 1001);

        public ContentPropertyData(string name, int id)
        {
            this.Id = id;
            this.Name = name;
        }

        public static ContentPropertyData NameProperty => _NameProperty;

        public static ContentPropertyData IdProperty => _IdProperty;

        public static ContentPropertyData DescriptionProperty => _DescriptionProperty;

        public static ContentPropertyData PathProperty => _PathProperty;

        public static ContentPropertyData FullPathProperty => _FullPathProperty;

        public int Id { get; private set; }

        public string Name { get; private set; }
    }
}
