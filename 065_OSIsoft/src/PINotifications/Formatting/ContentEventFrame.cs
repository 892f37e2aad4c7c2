using System;
using OSIsoft.AF.Time;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// PI Event Frame containing the relevant details for formatting.
    /// </summary>
    public class ContentEventFrame
    {
        /// <summary>
        /// Gets or sets the Name of the event frame.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a unique identifier of the event frame.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the description of the event frame.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the path of the event frame.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the start time of the event frame.
        /// </summary>
        public AFTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time of the event frame.
        /// </summary>
        public AFTime EndTime { get; set; }

        /// <summary>
        /// Gets or sets the severity of the event frame.
        /// </summary>
        public string Severity { get; set; }
    }
}
