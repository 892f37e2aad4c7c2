namespace OSIsoft.PISymbols.LogManager {
    using System;

    /// <summary>
    /// Event arguments for logging
    /// </summary>
    public class LogEntry : ILogEntry {
        /// <summary>
        /// Gets or sets the (brief) date and time string.
        /// </summary>
        public string DateTimeStringToDisplay { get; set; }

        /// <summary>
        /// Gets or sets the error number.
        /// </summary>
        /// <remarks>Name come from the IMsgError intent, to separate this logging from other activities.</remarks>
        /// <value>The error number.</value>
        public long ErrorNumber { get; set; }

        /// <summary>
        /// Gets or sets the message number of this description.
        /// Smaller numbers are considered more important messages than larger numbers
        /// </summary>
        /// <value>The message number.</value>
        public int MsgGrade { get; set; }

        /// <summary>
        /// Gets or sets the formatted message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the name of the object with the reported issue.
        /// </summary>
        public string ObjectName { get; set; }

        /// <summary>
        /// Gets or sets the time of the message event.
        /// The message event time is used in the text of the messgae, often defined to achieve fixed character count per section of the output log message.
        /// </summary>
        public string TimeString { get; set; }

        /// <summary>
        /// Gets or sets the detailed message context.
        /// This detail information is usually in a sub-area on an HMI display for the user.
        /// </summary>
        public string DetailMessageText { get; set; }

        /// <summary>
        /// Gets or sets the user alarm text.
        /// </summary>
        /// <value>The log text.</value>
        public string LogText { get; set; }
        
        /// <summary>
        /// Gets or sets the inner exception.
        /// </summary>
        public Exception InnerException { get; set; }
    }
}
