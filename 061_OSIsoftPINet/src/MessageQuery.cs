using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Holds the search criteria for a query against the message log.
    /// </summary>
    public class MessageQuery
    {
        /// <summary>
        /// Either a count or an end time bounds the search, depending on which public constructor
        /// was used; the other stays null.
        /// </summary>
        private DateTime _startTime;
        private DateTime? _endTime;
        private int? _count;
        private MessageSeverity? _severity;
        private int? _id;
        private string _message;
        private string _program;
        private string _sourceAny;
        private string _source1;
        private string _source2;
        private string _source3;
        private string _processHost;
        private uint? _processID;
        private string _processOSUser;
        private string _processPIUser;
        private string _originatingHost;
        private string _originatingOSUser;
        private string _originatingPIUser;
        private string _category;
        private int? _priority;
        /// <summary>
        /// Every constructor sets this to Message, so a query never starts with the enum default.
        /// </summary>
        private MessageMode _messageMode;

        /// <summary>
        /// Creates a query that returns up to the given number of messages starting at the given time.
        /// </summary>
        /// <param name="startTime">Time to start searching from</param>
        /// <param name="count">Number of messages to return</param>
        public MessageQuery(DateTime startTime, int count)
        {
            // Count-bounded query: the end time is left null.
            _messageMode = MessageMode.Message;
            _startTime = startTime;
            _count = count;
        }

        /// <summary>
        /// Creates a query that returns the messages between the given times.
        /// </summary>
        /// <param name="startTime">Time to start searching from</param>
        /// <param name="endTime">Time to stop searching at</param>
        public MessageQuery(DateTime startTime, DateTime endTime)
        {
            // Time-bounded query: the count is left null.
            _messageMode = MessageMode.Message;
            _startTime = startTime;
            _endTime = endTime;
        }

        /// <summary>
        /// Leaves the start time at DateTime.MinValue and all filters null.
        /// </summary>
        private MessageQuery()
        {
            _messageMode = MessageMode.Message;
        }

        /// <summary>
        /// Gets or sets the time to start searching from.
        /// </summary>
        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        /// <summary>
        /// Gets or sets the time to stop searching at.
        /// </summary>
        public DateTime? EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        /// <summary>
        /// Gets or sets the number of messages to return.
        /// </summary>
        public int? Count
        {
            // Null means no count limit was set; the value is not checked for zero or negatives
            // here.
            get { return _count; }
            set { _count = value; }
        }

        /// <summary>
        /// Gets or sets the severity filter.
        /// </summary>
        public MessageSeverity? Severity
        {
            // Null on any filter property means that criterion is not applied.
            get { return _severity; }
            set { _severity = value; }
        }

        /// <summary>
        /// Gets or sets the message ID filter.
        /// </summary>
        public int? ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the message text filter.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// Gets or sets the program filter.
        /// </summary>
        public string Program
        {
            get { return _program; }
            set { _program = value; }
        }

        /// <summary>
        /// Gets or sets a filter that matches any of the sources.
        /// </summary>
        public string SourceAny
        {
            get { return _sourceAny; }
            set { _sourceAny = value; }
        }

        /// <summary>
        /// Gets or sets the first source filter.
        /// </summary>
        public string Source1
        {
            get { return _source1; }
            set { _source1 = value; }
        }

        /// <summary>
        /// Gets or sets the second source filter.
        /// </summary>
        public string Source2
        {
            get { return _source2; }
            set { _source2 = value; }
        }

        /// <summary>
        /// Gets or sets the third source filter.
        /// </summary>
        public string Source3
        {
            get { return _source3; }
            set { _source3 = value; }
        }

        /// <summary>
        /// Gets or sets the process host filter.
        /// </summary>
        public string ProcessHost
        {
            get { return _processHost; }
            set { _processHost = value; }
        }

        /// <summary>
        /// Gets or sets the process ID filter.
        /// </summary>
        public uint? ProcessID
        {
            get { return _processID; }
            set { _processID = value; }
        }

        /// <summary>
        /// Gets or sets the process OS user filter.
        /// </summary>
        public string ProcessOSUser
        {
            get { return _processOSUser; }
            set { _processOSUser = value; }
        }

        /// <summary>
        /// Gets or sets the process PI user filter.
        /// </summary>
        public string ProcessPIUser
        {
            get { return _processPIUser; }
            set { _processPIUser = value; }
        }

        /// <summary>
        /// Gets or sets the originating host filter.
        /// </summary>
        public string OriginatingHost
        {
            get { return _originatingHost; }
            set { _originatingHost = value; }
        }

        /// <summary>
        /// Gets or sets the originating OS user filter.
        /// </summary>
        public string OriginatingOSUser
        {
            get { return _originatingOSUser; }
            set { _originatingOSUser = value; }
        }

        /// <summary>
        /// Gets or sets the originating PI user filter.
        /// </summary>
        public string OriginatingPIUser
        {
            get { return _originatingPIUser; }
            set { _originatingPIUser = value; }
        }

        /// <summary>
        /// Gets or sets the category filter.
        /// </summary>
        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        /// <summary>
        /// Gets or sets the priority filter.
        /// </summary>
        public int? Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        /// <summary>
        /// Gets or sets the mode in which messages are returned.
        /// </summary>
        public MessageMode MessageMode
        {
            get { return _messageMode; }
            set { _messageMode = value; }
        }
    }
}
