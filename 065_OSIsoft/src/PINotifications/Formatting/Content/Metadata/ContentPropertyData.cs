/*
 * Pairs a content property name with its integer id. It also supplies shared instances for the
 * general properties that content types list: Name 0, Id 1, Description 2 and Path 1000.
 */
namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    public class ContentPropertyData
    {
        public ContentPropertyData(string name, int id)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Setters are private, so a property's name and id cannot change after construction. This
        /// lets the static instances below be shared safely.
        /// </summary>
        public int Id { get; private set; }
        public string Name { get; private set; }
        
        private static readonly ContentPropertyData _nameProperty = new ContentPropertyData("Name", 0);
        private static readonly ContentPropertyData _idProperty = new ContentPropertyData("Id", 1);
        private static readonly ContentPropertyData _descriptionProperty = new ContentPropertyData("Description", 2);
        /// <summary>
        /// 1000 is the Standard content group base, the same value the legacy Path enum members
        /// use.
        /// </summary>
        private static readonly ContentPropertyData _pathProperty = new ContentPropertyData("Path", 1000);

        public static ContentPropertyData NameProperty
        {
            get
            {
                return _nameProperty;
            }
        }
        public static ContentPropertyData IdProperty
        {
            get
            {
                return _idProperty;
            }
        }
        public static ContentPropertyData DescriptionProperty
        {
            get
            {
                return _descriptionProperty;
            }
        }
        public static ContentPropertyData PathProperty
        {
            get
            {
                return _pathProperty;
            }
        }
    }
}
