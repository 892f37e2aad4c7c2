using System;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// PI Target Element containing the relevant details for formatting.
    /// </summary>
    public class ContenTargetElement
    {
        /// <summary>
        /// Gets or sets the Name of the target element.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a unique identifier of the target element.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the description of the target element.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the path of the target element.
        /// </summary>
        public string Path { get; set; }
    }
}
