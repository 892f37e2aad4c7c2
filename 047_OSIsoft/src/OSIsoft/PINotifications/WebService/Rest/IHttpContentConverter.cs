using System.Collections.Generic;

namespace OSIsoft.PINotifications.WebService.Rest
{
    /// <summary>
    /// Builds the request body of a REST call from the body parameters.
    /// </summary>
    internal interface IHttpContentConverter
    {
        string GetContentString(IDictionary<ParameterPath, object> parameters);
    }
}
