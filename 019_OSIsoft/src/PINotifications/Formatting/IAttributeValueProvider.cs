using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// An interface for AttributeValueProvider 
    /// This can provide a feature to extend new value providers, which can be plugged into the UI/Services
    /// This interface consists of API to get Value and Evaluated time of the target content attributes
    /// </summary>
    public interface IAttributeValueProvider
    {
        /// <summary>
        /// Gets the attribute value with the context information.
        /// The context would have information on how to get the value. The modifier which is used to get the value. Contextual Value of the attribute
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        AFValueContext GetValue(OSIsoft.AF.Asset.AFAttribute attribute);

        /// <summary>
        /// Gets the attribute value with the context information.
        /// The context would have information on how to get the value. The modifier which is used to get the value. Contextual Value of the attribute
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="afTime"></param>
        /// <returns></returns>
        AFValueContext GetValue(AFAttribute attribute, AFTime afTime);

        /// <summary>
        /// Gets the attribute template value with the context information.
        /// The context would have information on how to get the value. The modifier which is used to get the value. Contextual Value of the attribute template
        /// </summary>
        /// <param name="attributeTemplate"></param>
        /// <returns></returns>
        AFValueContext GetValue(OSIsoft.AF.Asset.AFAttributeTemplate attributeTemplate);
    }

}
