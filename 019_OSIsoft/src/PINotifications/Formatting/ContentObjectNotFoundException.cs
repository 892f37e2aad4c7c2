/*
 * Content exception for a missing required object. The single-string constructor takes an object
 * or content type name and builds a fixed sentence around it, so passing a whole message would
 * nest it inside that sentence.
 */
using System;

namespace OSIsoft.PINotifications.Formatting
{
    [Serializable()]
    public class ContentObjectNotFoundException : ContentException
    {
        public ContentObjectNotFoundException() : base("Object needed for content was not found.")
        {
        }

        public ContentObjectNotFoundException(string contentType) : base(string.Format("Object '{0}' needed for content was not found.", contentType))
        {
        }

        public ContentObjectNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
