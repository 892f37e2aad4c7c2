/*
 * Identifies a content type by Guid and name. Equality and hash code use only the Guid, so two
 * instances with the same Id but different names are equal.
 */
using System;

namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    public class ContentTypeInfo
    {
        public ContentTypeInfo(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; private set; }
        public string Name { get; private set; }

        public override bool Equals(object obj)
        {
            return Equals(this, obj as ContentTypeInfo);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Two null references compare equal, and null compared with an instance is false.
        /// Otherwise only the Guids are compared.
        /// </summary>
        private static bool Equals(ContentTypeInfo x, ContentTypeInfo y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }
            return x.Id == y.Id;
        }
    }
}
