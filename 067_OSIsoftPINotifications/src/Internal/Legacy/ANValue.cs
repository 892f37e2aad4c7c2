using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.PINotifications.DuckTypes;

namespace OSIsoft.PINotifications.Internal.Legacy
{
    static internal class ANValue
    {
        public static string GetValueString(AFValue afValue)
        {
            // Analysis will always return a value, if it fails to connect it will have an AFValue of Bad
            if (afValue == null)
                return string.Empty;

            // If this is a timestamp convert it to local time
            if (afValue.Value is DateTime)
            {
                DateTime value = (DateTime)afValue.Value;
                // ToLocalTime treats an Unspecified kind as UTC and leaves a Local kind unchanged,
                // so the shown time depends on the value's Kind.
                value = value.ToLocalTime();
                // Formatting uses the current culture, so the same instant reads differently on
                // machines with different regional settings.
                return value.ToString();
            }

            // Non-timestamp values, including Bad ones, use AFValue's own string form.
            return afValue.ToString();
        }
    }
}
