using System;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// PI System containing the relevant details for formatting.
    /// </summary>
    public class ContentSystem
    {
        /// <summary>
        /// Gets or sets the name of the system.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a unique identifier of the system.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the description of the system.
        /// </summary>
        public string Description { get; set; }
    }
}
