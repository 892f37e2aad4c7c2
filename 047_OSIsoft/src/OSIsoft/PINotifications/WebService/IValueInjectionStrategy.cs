using System.Collections.Generic;

namespace OSIsoft.PINotifications.WebService
{
    /// <summary>
    /// Writes values into the slots that their parameter paths name.
    /// </summary>
    internal interface IValueInjectionStrategy
    {
        void InjectValues(IStorageAccessProvider obj, IDictionary<ParameterPath, object> values);
    }
}
