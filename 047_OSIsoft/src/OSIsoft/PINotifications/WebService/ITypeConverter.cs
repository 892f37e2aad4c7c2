using System;

namespace OSIsoft.PINotifications.WebService
{
    /// <summary>
    /// Converts a notification value to the type of the web-service slot it is written to.
    /// </summary>
    internal interface ITypeConverter
    {
        object ConvertValue(Type targetType, object value);
    }
}
