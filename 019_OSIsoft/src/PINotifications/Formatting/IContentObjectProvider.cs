using OSIsoft.AF.Asset;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// IContentObjectProvider is an interface that provides a feature to get Content objects using API's without a template
    /// </summary>
    public interface IContentObjectProvider
    {
        /// <summary>
        /// Gets an instance of ContentSystem which is a wrapper on PISystem that consists of all the content attributes and Values
        /// </summary>
        /// <returns></returns>
        ContentSystem GetSystem();

        /// <summary>
        /// Gets an instance of ContentDatabase which is a wrapper on AFDatabase that consists of all the content attributes and Values
        /// </summary>
        /// <returns></returns>
        ContentDatabase GetDatabase();

        /// <summary>
        /// Gets an instance of ContentEventFrame which is a wrapper on AFEventFrame that consists of all the content attributes and Values
        /// </summary>
        /// <returns></returns>
        ContentEventFrame GetEventFrame();
        /// <summary>
        /// Gets an instance of ContentAttribute. This API can get content for all the child attributes and elements at any level in the event frame hierarchy
        /// </summary>
        /// <param name="path">Get Attribute Content using relative path of the attribute instance from event frame. If you are trying to access child element, then you should use '|' as a separator (Example: .|Temperature or .|Child1|Child2|Attribute1 )</param>
        /// <returns></returns>
        ContentAttribute GetEventFrameAttribute(string path);
        /// <summary>
        /// Gets an instance of Content Value. This API can get value for all the child attributes and elements at any level in the event frame hierarchy
        /// </summary>
        /// <param name="path">Get Attribute Content using relative path of the attribute instance from event frame.  If you are trying to access child element, then you should use '|' as a separator (Example: .|Temperature or .|Child1|Child2|Attribute1 )</param>
        /// <returns></returns>
        ContentValue GetEventFrameAttributeValue(string path);
        /// <summary>
        /// Gets an instance of ContentValue by evaluating the trait
        /// </summary>
        /// <param name="trait"></param>
        /// <returns></returns>
        ContentValue GetEventFrameAttributeValueByTrait(AFAttributeTrait trait);
        /// <summary>
        /// Gets an instance of ContentValue, which has evaluated value at the event frame start time
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        ContentValue GetEventFrameAttributeValueAtStartTime(string path);
        /// <summary>
        /// Gets an instance of ContentFile, by looking into the referenced PIFile at the event frame level
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        ContentFile GetEventFrameAttributeFile(string path);
        /// <summary>
        /// Gets an instance of ContentNotificationRule
        /// </summary>
        /// <returns></returns>
        ContentNotificationRule GetNotificationRule();
        /// <summary>
        /// Gets an instance of ContenTargetElement
        /// </summary>
        /// <returns></returns>
        ContenTargetElement GetTarget();

        /// <summary>
        /// Gets an instance of ContentEventFrame which is a wrapper on AFEventFrame that consists of all the content attributes and Values for properties passed as additional properties
        /// </summary>
        /// <returns></returns>
        ContentEventFrame GetEventFrame(string[] additionalProperties);
        /// <summary>
        /// Gets an instance of ContentNotificationRule for properties passed as additional properties
        /// </summary>
        /// <returns></returns>
        ContentNotificationRule GetNotificationRule(string[] additionalProperties);
        /// <summary>
        /// Gets an instance of ContenTargetElement for properties passed as additional properties
        /// </summary>
        /// <returns></returns>
        ContenTargetElement GetTarget(string[] additionalProperties);
        /// <summary>
        /// Gets an instance of ContentAttribute. This API can get content for all the child attributes and elements at any level in the target element's hierarchy
        /// </summary>
        /// <param name="contentName">Get Attribute Content using relative path of the attribute instance from target element</param>
        /// <returns></returns>
        ContentAttribute GetTargetElementAttribute(string contentName);
        /// <summary>
        /// /// Gets an instance of Content Value. This API can get value for all the child attributes and elements at any level in the target element's hierarchy
        /// </summary>
        /// <param name="contentName">Get Attribute Content using relative path of the attribute instance from target element</param>
        /// <returns></returns>
        ContentValue GetTargetElementAttributeValue(string contentName);
        /// <summary>
        /// Gets an instance of ContentValue, which has evaluated value at the event frame start time
        /// </summary>
        /// <param name="contentName"></param>
        /// <returns></returns>
        ContentValue GetTargetElementAttributeValueAtStartTime(string contentName);
        /// <summary>
        /// Gets an instance of ContentFile, by looking into the referenced PIFile at the target element level
        /// </summary>
        /// <param name="contentName"></param>
        /// <returns></returns>
        ContentFile GetTargetElementAttributeFile(string contentName);
    }
}
