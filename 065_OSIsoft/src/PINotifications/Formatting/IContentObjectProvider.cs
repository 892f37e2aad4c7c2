using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;

namespace OSIsoft.PINotifications.Formatting
{
    public interface IContentObjectProvider
    {
        /// <summary>
        /// These return objects for the current evaluation context.
        /// </summary>
        ContentSystem GetSystem();
        ContentDatabase GetDatabase();
        ContentEventFrame GetEventFrame();

        /// <summary>
        /// Returns information about an IAF.Asset.AFAttribute relative to the EventFrame.  
        /// </summary>
        /// <param name="path">Path to the AF.Asset.AFAttribute. AF.Asset.AFAttribute can be any relative path to event frame or a full path starting with \</param>
        /// <returns>The AF.Asset.AFAttribute or null if not found</returns>
        ContentAttribute GetEventFrameAttribute(string path);

        /// <summary>
        /// Uses information contained in evaluation context to add observed event. 
        /// Returns the observed event value.
        /// As a general rule evaluation context data is only 
        /// available when called directly relative to the event frame trigger(i.e. EventFramePath).  
        /// This method will function for nested event frame triggers, 
        /// but the event frame information is only available for that specified event frame, not the root.
        /// </summary>
        /// <param name="path">Path of the observed event attribute on the AFEventFrameSearch</param>
        /// <returns></returns>
        ContentValue GetEventFrameAttributeValue(string path);

        /// <summary>
        /// Uses information contained in evaluation context to add the observed event attribute trait.
        /// Returns the observed event value.
        /// As a general rule evaluation context data is only 
        /// available when called directly relative to the event frame trigger(i.e. EventFramePath).  
        /// This method will function for nested event frame triggers, 
        /// but the event frame information is only available for that specified event frame, not the root.
        /// </summary>
        /// <param name="trait"></param>
        /// <returns></returns>
        ContentValue GetEventFrameAttributeValueByTrait(AFAttributeTrait trait);

        /// <summary>
        /// Uses information contained in the evaluation context to add observed event at start time. 
        /// Returns the observed event value.EvaluationContext is only
        /// available when called directly relative to the event frame trigger(i.e. EventFramePath)
        /// This method will function for nested event frame triggers, 
        /// but the event frame information is only available for that specified event frame, not the root.
        /// </summary>
        /// <param name="path">path of the observed event attribute on the AFEventFrameSearch</param>
        /// <returns></returns>
        ContentValue GetEventFrameAttributeValueAtStartTime(string path);

        /// <summary>
        /// Uses information contained in the evaluation context to add observed event file.
        /// Returns the observed event value. EvaluationContext is only 
        /// available when called directly relative to the event frame trigger(i.e. EventFramePath).  
        /// This method will function for nested event frame triggers, but
        /// the event frame information is only available for that specified event frame, not the root.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        ContentFile GetEventFrameAttributeFile(string path);

        /// <summary>
        /// These overloads load only the default properties; the array overloads below load extra
        /// ones by name.
        /// </summary>
        ContentNotificationRule GetNotificationRule();
        ContenTargetElement GetTarget();

        /// <summary>
        /// Gets the event frame additionally loading additional properties specified in the string array
        /// </summary>
        /// <param name="additionalProperties"></param>
        /// <returns></returns>
        ContentEventFrame GetEventFrame(string[] additionalProperties);

        /// <summary>
        /// Gets the notification rule additionally loading additional properties specified in the string array
        /// </summary>
        /// <param name="additionalProperties"></param>
        /// <returns></returns>
        ContentNotificationRule GetNotificationRule(string[] additionalProperties);

        /// <summary>
        /// Gets the target additionally loading additional properties specified in the string array
        /// </summary>
        /// <param name="additionalProperties"></param>
        /// <returns></returns>
        ContenTargetElement GetTarget(string[] additionalProperties);

        /// <summary>
        /// Uses information contained in evaluation context to add observed target element attribute(EvaluationType.EventFrame).
        /// Note that the target is dependant on the event frame's resolved target which can vary within the event frame's time span.
        /// In other words, the target used for resolving the element "observed at event frame start" may differ from the one
        /// used for resolving "element observed at event frame end".
        /// For this reason the target content is not be persisted when evaluating the event frame.The target will be resolved dynamically
        /// based on the event frame's start/end time.
        /// </summary>
        /// <param name="contentName"></param>
        /// <returns></returns>
        ContentAttribute GetTargetElementAttribute(string contentName);

        /// <summary>
        /// Uses information contained in evaluation context to add observed target element attribute value (EvaluationType.EventFrame).
        /// Note that the target is dependant on the event frame's resolved target which can vary within the event frame's time span.
        /// In other words, the target used for resolving the element "observed at event frame start" may differ from the one
        /// used for resolving "element observed at event frame end".
        /// For this reason the target content is not be persisted when evaluating the event frame.The target will be resolved dynamically
        /// based on the event frame's start/end time.
        /// This method will not search for target element if it does not exist in the event frame context.
        /// Use GetTargetElementAttributeValue(string contentName, AFTime time) method instead.
        /// </summary>
        /// <param name="contentName"></param>
        /// <returns></returns>
        ContentValue GetTargetElementAttributeValue(string contentName);

        /// <summary>
        /// Uses information contained in evaluation context to add observed target element attribute value at start time(EvaluationType.EventFrame).
        /// Note that the target is dependant on the event frame's resolved target which can vary within the event frame's time span.
        /// In other words, the target used for resolving the element "observed at event frame start" may differ from the one
        /// used for resolving "element observed at event frame end".
        /// For this reason the target content is not be persisted when evaluating the event frame.The target will be resolved dynamically
        /// based on the event frame's start / end time.
        /// </summary>
        /// <param name="contentName"></param>
        /// <returns></returns>
        ContentValue GetTargetElementAttributeValueAtStartTime(string contentName);

        /// <summary>
        /// Uses information contained in evaluation context to add observed target element attribute file(EvaluationType.EventFrame).
        /// Note that the target is dependant on the event frame's resolved target which can vary within the event frame's time span.
        /// In other words, the target used for resolving the element "observed at event frame start" may differ from the one
        /// used for resolving "element observed at event frame end".
        /// For this reason the target content is not be persisted when evaluating the event frame.The target will be resolved dynamically
        /// based on the event frame's start / end time.
        /// </summary>
        /// /// <param name="contentName"></param>
        /// <returns></returns>
        ContentFile GetTargetElementAttributeFile(string contentName);
    }
}
