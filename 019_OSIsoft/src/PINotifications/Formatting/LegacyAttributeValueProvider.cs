using OSIsoft.AF.Asset;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Used below asset SDK 2.10.0; DisplayDigits is never set, so it stays unset for formatting.
    /// </summary>
    public class LegacyAttributeValueProvider: IAttributeValueProvider
    {
        public static LegacyAttributeValueProvider Instance { get; } = new LegacyAttributeValueProvider();

        private LegacyAttributeValueProvider()
        {
        }

        public AFValueContext GetValue(AFAttribute attribute)
        {
            var valueFromSystem = attribute.GetValue();
            var valueContext = new AFValueContext
            {
                Value = valueFromSystem
            };
            return valueContext;
        }

        public AFValueContext GetValue(AFAttribute attribute, AF.Time.AFTime time)
        {
            var valueFromSystem = attribute.GetValue(time);
            var valueContext = new AFValueContext
            {
                Value = valueFromSystem
            };
            return valueContext;
        }

        public AFValueContext GetValue(AFAttributeTemplate attributeTemplate)
        {
            // Template default value wrapped with its default unit, as in the display-digits
            // provider.
            var valueFromSystem = new AFValue(attributeTemplate.GetValue(null), attributeTemplate.DefaultUOM);
            var valueContext = new AFValueContext
            {
                Value = valueFromSystem
            };
            return valueContext;
        }
    }
}
