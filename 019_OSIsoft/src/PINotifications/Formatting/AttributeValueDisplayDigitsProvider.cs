/*
 * Reads attribute values from AF and pairs each with the attribute's or template's DisplayDigits
 * setting in an AFValueContext, so later formatting can honour the configured precision. One
 * shared instance is exposed through Instance, and the private constructor keeps it the only one.
 * There are three lookups: the current value, the value at a given time, and a template's default
 * value.
 */
using OSIsoft.AF.Asset;

namespace OSIsoft.PINotifications.Formatting
{
    public class AttributeValueDisplayDigitsProvider: IAttributeValueProvider
    {
        public static AttributeValueDisplayDigitsProvider Instance { get; } = new AttributeValueDisplayDigitsProvider();

        private AttributeValueDisplayDigitsProvider()
        {
            
        }

        public AFValueContext GetValue(AFAttribute attribute)
        {
            var valueFromSystem = attribute.GetValue();
            var valueContext = new AFValueContext
            {
                Value = valueFromSystem,
                DisplayDigits = attribute.DisplayDigits
            };
            return valueContext;
        }

        public AFValueContext GetValue(AFAttribute attribute, AF.Time.AFTime time)
        {
            var valueFromSystem = attribute.GetValue(time);
            var valueContext = new AFValueContext
            {
                Value = valueFromSystem,
                DisplayDigits = attribute.DisplayDigits
            };
            return valueContext;
        }

        public AFValueContext GetValue(AFAttributeTemplate attributeTemplate)
        {
            // A template's raw value is read with a null argument and wrapped in a new AFValue
            // carrying the template's default unit of measure, so callers get the same value type
            // as from a real attribute.
            var valueFromSystem = new AFValue(attributeTemplate.GetValue(null), attributeTemplate.DefaultUOM);
            var valueContext = new AFValueContext
            {
                Value = valueFromSystem,
                DisplayDigits = attributeTemplate.DisplayDigits
            };
            return valueContext;
        }
    }
}
