/*
 * Holds the settings for one web service endpoint and decides whether they are complete enough to
 * use. Whether the endpoint is REST is read from the contact template configuration string, and
 * that choice sets which fields IsValid requires.
 */
using System;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public class EndpointConfigurationInfo
    {
        public String                   Name                  { get; set; }
        public Guid                     ContactTemplateId     { get; set; }
        public String                   ContactTemplateConfigString { get; set; }
        public Guid                     NotificationRuleOrTemplateID { get; set; }
        public String                   WebServiceAddress     { get; set; }
        public String                   WebServiceName        { get; set; }
        public String                   WebMethodName         { get; set; }
        public WebServiceAuthenticationMode AuthenticationOption { get; set; }

        public Boolean IsRest
        {
            // True only when the configuration string contains "=REST;" in any letter case, so
            // "x=rest;" matches; a null or empty string gives false.
            get { return !String.IsNullOrEmpty(ContactTemplateConfigString) && ContactTemplateConfigString.IndexOf("=REST;", StringComparison.InvariantCultureIgnoreCase) >= 0; }
        }

        /// <summary>
        /// The address is always required; the service and method names are required only for
        /// non-REST endpoints.
        /// </summary>
        public Boolean IsValid()
        {
            if (String.IsNullOrEmpty(WebServiceAddress))
                return false;

            if (!IsRest)
            {
                if (String.IsNullOrEmpty(WebServiceName))
                    return false;

                if (String.IsNullOrEmpty(WebMethodName))
                    return false;
            }

            return true;
        }

        public override String ToString()
        {
            return String.Format("Name={0}, Id={1}, Url={2}", new Object[] { Name, ContactTemplateId, WebServiceAddress });
        }
    }
}
