/*
 * Supplies attribute values: the current value, a value at a given time, or a template's value.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.PINotifications.Formatting
{
    public interface IAttributeValueProvider
    {
        AFValue GetValue(AFAttribute attribute);

        AFValue GetValue(AFAttribute attribute, AFTime afTime);

        object GetValue(AFAttributeTemplate attributeTemplate);
    }
}
