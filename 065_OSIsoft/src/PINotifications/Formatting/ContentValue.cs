using OSIsoft.AF.Time;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Value of PI System resource.
    /// </summary>
    public class ContentValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the value.
        /// </summary>
        public AFTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the value is bad.
        /// </summary>
        public bool IsBad { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the value is questionable.
        /// </summary>
        public bool IsQuestionable { get; set; }
    }
}
