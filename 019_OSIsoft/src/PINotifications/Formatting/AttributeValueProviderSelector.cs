/*
 * Chooses, once at construction, which attribute value provider to hand out, based on the AF SDK
 * version passed in. Version 2.10.0 or later gets the display-digits provider and anything older
 * gets the legacy one. The choice is logged at debug level and kept, so GetValueProvider returns
 * the same instance on every call.
 */
using System;
using NLog;

namespace OSIsoft.PINotifications.Formatting
{
    public class AttributeValueProviderSelector: IAttributeValueProviderSelector
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Versions compare component by component, with an unset build counting as -1. So 2.10.0
        /// and 2.10.5 select display digits, 2.9.9 selects legacy, and a two-part 2.10 also selects
        /// legacy because its build is lower than 0.
        /// </summary>
        private static readonly Version SupportsDisplayDigits = new Version(2, 10, 0);

        private readonly IAttributeValueProvider _valueProvider;

        public AttributeValueProviderSelector(Version afsdkVersion)
        {
            _valueProvider = GetProviderInstance(afsdkVersion);
        }

        public IAttributeValueProvider GetValueProvider()
        {
            return _valueProvider;
        }

        private static IAttributeValueProvider GetProviderInstance(Version afsdkVersion)
        {
            if (afsdkVersion >= SupportsDisplayDigits)
            {
                _Logger.Debug("Selected value provider with display digit support because AFSDK version was {0}", afsdkVersion);
                return AttributeValueDisplayDigitsProvider.Instance;
            }
            _Logger.Debug("Select legacy value provider because AFSDK version was {0}", afsdkVersion);
            return LegacyAttributeValueProvider.Instance;
        }
    }
}
