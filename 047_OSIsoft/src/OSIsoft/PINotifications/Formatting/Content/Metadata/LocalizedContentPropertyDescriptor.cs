namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    /// <summary>
    /// Represents localized descriptor for content property/
    /// </summary>
    public class LocalizedContentPropertyDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedContentPropertyDescriptor"/> class.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="description">The description.</param>
        public LocalizedContentPropertyDescriptor(string typeName, string propertyName, string description)
        {
            // Values are stored as given, with no null or empty checks. Private setters keep the
            // descriptor unchanged after construction.
            TypeName = typeName;
            PropertyName = propertyName;
            Description = description;
        }

        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        /// <value>
        /// The name of the type.
        /// </value>
        public string TypeName { get; private set; }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>
        /// The name of the property.
        /// </value>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; private set; }
    }
}
