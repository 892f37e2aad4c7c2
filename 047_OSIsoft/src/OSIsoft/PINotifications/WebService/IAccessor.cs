using System;

namespace OSIsoft.PINotifications.WebService
{
    /// <summary>
    /// Reads and writes one storage slot (a parameter, a property or an array element) of the
    /// type CoreType.
    /// </summary>
    internal interface IAccessor
    {
        Type CoreType { get; }

        object GetValue();

        void SetValue(object value);
    }
}
