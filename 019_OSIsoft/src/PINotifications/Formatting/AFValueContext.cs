using OSIsoft.AF.Asset;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// An attribute value together with the display digits of the attribute it was read from; null
    /// DisplayDigits where the value provider does not support them.
    /// </summary>
    public class AFValueContext
    {
        public AFValue Value { get; set; }

        public int? DisplayDigits { get; set; }
    }
}
