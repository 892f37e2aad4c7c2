/*
 * Carries the display texts from ContentPropertyInfo.GetDescriptor. The names fall back to raw
 * names, but Description can be null.
 */
using System.ComponentModel;

namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    public class LocalizedContentPropertyDescriptor
    {
        public LocalizedContentPropertyDescriptor(string typeName, string propertyName, string description)
        {
            TypeName = typeName;
            PropertyName = propertyName;
            Description = description;
        }

        public string TypeName { get; private set; }
        public string PropertyName { get; private set; }
        public string Description { get; private set; }
    }
}
