using NLog;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN;
using OSIsoft.AN.Notification;
using System;
using System.Windows;

namespace OSIsoft.PINotifications.Formatting
{
    [Serializable]
    public class ContentException : Exception
    {      
        public ContentException(string message = null) : base(message) { }
    }

    [Serializable]
    public class ContentObjectNotFoundException : ContentException
    {
        /// <summary>
        /// Callers catch ContentException to handle every content error in one place.
        /// </summary>
        public ContentObjectNotFoundException() : base("Object needed for content was not found.") { }
        public ContentObjectNotFoundException(string contentType) : base(string.Format("Object '{0}' needed for content was not found.", contentType)) { }
    }

    /// <summary>
    /// This is the basic class that does all the heavy lifting during
    /// notification formatting
    /// </summary>
    /// <typeparam name="T">Type of content to handle. The content is now in terms of string that allows
    /// all to work with the proper type info that went in before the call.</typeparam>
    public abstract class ContentHandler<T> : IContentHandler
    {
        public abstract object GetResult(T property, string contentName);

        // common elements used/needed by all content handler
        // they are always available during the evaluation
        public IContentObjectProvider Provider { get; set; }
        public IContentConfigurationStore ConfigStore {get; set;}
        public NotificationRuntimeInfo RuntimeInfo {get; set;}

        object IContentHandler.GetResult(int property, string contentName)
        {
            // Boxing and then unboxing to T only works when T is int or an int-based enum; any
            // other T throws InvalidCastException.
            return GetResult((T)(object)property, contentName);
        }
    }
}
