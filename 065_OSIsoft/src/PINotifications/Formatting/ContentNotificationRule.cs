using System;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// PI Notification rule containing the relevant details for formatting.
    /// </summary>
    public class ContentNotificationRule
    {
        /// <summary>
        /// Gets or sets the Name of the Notification rule.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a unique identifier of the Notification rule.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the description of the Notification rule.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the path of the Notification rule.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this rule is from a template.
        /// </summary>
        public bool IsFromTemplate { get; set; }
    }
}
