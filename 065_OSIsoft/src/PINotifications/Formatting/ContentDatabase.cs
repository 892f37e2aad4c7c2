using System;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// PI AF Database containing the relevant details for formatting.
    /// </summary>
    public class ContentDatabase
    {
        /// <summary>
        /// Gets or sets the Name of the Database.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a unique identifier of the Database.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the description of the Database.
        /// </summary>
        public string Description { get; set; }
    }
}
