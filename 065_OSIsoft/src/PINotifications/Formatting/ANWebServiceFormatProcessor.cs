/*
 * Turns a JSON parameter from the PI Notifications Web Service into a content value.
 * ProcessContent deserializes the string into WebServiceContentEvaluationInfo. A Path entry hands
 * its ContentEvaluationInfo to the caller's IANContentResolver, and a Value entry is answered
 * directly from its Name field. Any failure is logged at trace level and yields null rather than
 * propagating.
 */
using Newtonsoft.Json;
using NLog;
using NLog.Fluent;
using OSIsoft.AN.Notification;
using System;


namespace OSIsoft.PINotifications.Formatting
{
    // Processes the content when retrived from PI Notifications Web Service. 
    // Replaces string formatting as its data has its own proprietary format.
    public static class ANWebServiceFormatProcessor
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Returns null for unknown value types and for any exception, including malformed JSON or
        /// a JSON literal null that leaves json null, so callers must treat null as no result.
        /// </summary>
        public static object ProcessContent(string parameterName, IANContentResolver contentResolver)
        {
            object res = null;
            try
            {
                WebServiceContentEvaluationInfo json = JsonConvert.DeserializeObject<WebServiceContentEvaluationInfo>(parameterName);
                if (json.ValueType == WebServiceContentValueType.Path)
                {
                    ContentEvaluationInfo culpritInfo = json.ContentInfo;
                    res = contentResolver.GetRawResult(culpritInfo);
                }
                else if (json.ValueType == WebServiceContentValueType.Value)
                {
                    // For Value entries the literal value travels in Name, so no resolver lookup
                    // happens.
                    res = json.ContentInfo.Name;
                }
                else
                {
                    _Logger.Trace("Unknown content type: {0}", json.ValueType);
                }
            }
            catch (Exception ex)
            {
                _Logger.Trace().Exception(ex).
                    Message("Error while processing for parameter {0}", parameterName).
                    Properties(contentResolver.ContextProperties).
                    Write();
            }

            return res;
        }
    }

    // This mirror what will be sent by PI Notification Web Services as Json content.
    public class ContentEvaluationInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int PropertyId { get; set; }
        /// <summary>
        /// Omits the Name part when it is null or empty, so an unnamed entry reads like
        /// Id:&lt;guid&gt;, Property:5.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Name))
                return $"Id:{Id}, Property:{PropertyId}";
            return $"Id:{Id}, Name:'{Name}', Property:{PropertyId}";
        }
    }

    public class WebServiceContentEvaluationInfo
    { 
        public string ParameterType { get; set; }
        public WebServiceContentValueType ValueType { get; set; }
        public ContentEvaluationInfo ContentInfo { get; set; }
    }

    // linked content
    public class LinkContentEvaluationInfo
    {
        public LinkContentValueType ValueType { get; set; }
        public ContentEvaluationInfo ContentInfo { get; set; }
    }
}
