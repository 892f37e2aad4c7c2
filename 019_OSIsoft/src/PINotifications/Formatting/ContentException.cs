/*
 * Exception type for content errors, marked [Serializable], with empty, message, and
 * message-plus-inner constructors.
 */
using System;

namespace OSIsoft.PINotifications.Formatting
{
    [Serializable()]
    public class ContentException : Exception
    {
        public ContentException()
        {
        }

        public ContentException(string message) : base(message)
        {
        }

        public ContentException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
