namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    using System;

    /// <summary>
    /// Represents a lightweight identifier for a PINotifications Content Type
    /// </summary>
    public class ContentTypeInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentTypeInfo" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        public ContentTypeInfo(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; private set; }

        public override bool Equals(object obj)
        {
            // Equality depends only on Id. Name is ignored, and a ContentType equals a plain
            // ContentTypeInfo with the same Guid. A non-ContentTypeInfo argument becomes null and
            // so compares unequal.
            return Equals(this, obj as ContentTypeInfo);
        }

        public override int GetHashCode()
        {
            // The hash comes from Id alone so it stays consistent with Equals, which lets
            // instances serve as dictionary or set keys.
            return Id.GetHashCode();
        }

        private static bool Equals(ContentTypeInfo x, ContentTypeInfo y)
        {
            // Covers both the same instance and the case where both arguments are null.
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (ReferenceEquals(x, null))
            {
                return false;
            }

            if (ReferenceEquals(y, null))
            {
                return false;
            }

            return x.Id == y.Id;
        }
    }
}
