/*
 * Adapts IAttributeValueProvider to the AF SDK by forwarding each request straight to the
 * attribute or template: the current value, the value at a given AFTime, or a template's value.
 */
using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AN.Notification;

namespace OSIsoft.PINotifications.Formatting
{
    public class AttributeValueProvider : IAttributeValueProvider
        {
            public AFValue GetValue(AFAttribute attribute)
            {
            return attribute.GetValue();
            }

            public AFValue GetValue(AFAttribute attribute, AFTime afTime)
            {
                return attribute.GetValue(afTime);
            }

            public object GetValue(AFAttributeTemplate attributeTemplate)
            {
                // The cast picks the GetValue overload that takes a UOM.
                return attributeTemplate.GetValue((UOM)null);
            }
        }

}
