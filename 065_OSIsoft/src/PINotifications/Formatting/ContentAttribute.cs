using System;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Asset Framework Element Attribute containing the relevant details for formatting.
    /// </summary>
    public class ContentAttribute
    {
        /// <summary>
        /// Gets or sets the Name of the Attribute.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of the attribute.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the Abbreviated UOM for the value, if any.
        /// </summary>
        public string UomAbbrevation { get; set; }

        /// <summary>
        /// Gets or sets a unique identifier of the attribute.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the path of the attribute.
        /// </summary>
        public string Path { get; set; }
    }
}
