/*
 * Turns JSON evaluation info, either a single item or a list, into values. Items of type Content
 * are resolved through the resolver's GetRawResult, items of type Value return the name carried in
 * their ContentInfo, and any other type is logged and gives null. Deserialization and resolution
 * errors are caught and logged at trace level together with the resolver's context properties,
 * instead of being thrown. So a failed single lookup returns null, and a failed list returns only
 * the items gathered before the failure.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using NLog;
using NLog.Fluent;
using OSIsoft.PINotifications.Internal.Extensions;

namespace OSIsoft.PINotifications.Formatting
{
    public static class WebServiceContentEvaluator
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        public static object GetValue(string serializedEvalInfo, IContentResolver resolver)
        {
            object result = null;
            try
            {
                // JSON "null" deserializes to null, and reading its ValueType then throws inside
                // this try block, so the method returns null.
                result = GetValueFromWebServiceContentEvaluationInfo(JsonConvert.DeserializeObject<WebServiceContentEvaluationInfo>(serializedEvalInfo), resolver);
            }
            catch (Exception ex)
            {
                _Logger.Trace()
                       .Exception(ex)
                       .Message("Error while processing for parameter {0}", serializedEvalInfo)
                       .Properties(resolver.ContextProperties)
                       .Write();
            }
            return result;
        }

        public static ICollection<object> GetValueList(string serializedEvalInfoList, IContentResolver resolver)
        {
            // Created before the try block so that the items added before an exception are still
            // returned; if nothing was added, the result is an empty list.
            var result = new List<object>();
            try
            {
                var deserializeObject = JsonConvert.DeserializeObject<ICollection<WebServiceContentEvaluationInfo>>(serializedEvalInfoList);
                // If the JSON is "null", the collection is null, the loop throws, and the error is
                // logged; the result stays empty.
                foreach (var evalInfo in deserializeObject)
                {
                    result.Add(GetValueFromWebServiceContentEvaluationInfo(evalInfo, resolver));
                }
                
            }
            catch (Exception ex)
            {
                _Logger.Trace()
                       .Exception(ex)
                       .Message("Error while processing for parameter list {0}", serializedEvalInfoList)
                       .Properties(resolver.ContextProperties)
                       .Write();
            }
            return result;
        }

        private static object GetValueFromWebServiceContentEvaluationInfo(WebServiceContentEvaluationInfo info, IContentResolver resolver)
        {
            object result = null;
            if (info.ValueType == WebServiceContentValueType.Content)
            {
                var evaluationInfo = info.ContentInfo;
                result = resolver.GetRawResult(evaluationInfo);
            }
            else if (info.ValueType == WebServiceContentValueType.Value)
            {
                // For Value items, the name carried in ContentInfo is itself the result, and no
                // resolution happens.
                result = info.ContentInfo.Name;
            }
            else
            {
                _Logger.Trace()
                       .Message("Unknown content type: {0}", info.ValueType)
                       .Properties(resolver.ContextProperties)
                       .Write();
            }
            return result;
        }
    }
}
