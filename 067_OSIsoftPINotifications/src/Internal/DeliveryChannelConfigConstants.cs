/*
 * Key names used to read and write delivery channel settings in config strings handled by
 * ConfigStringBuilder. Because that builder compares keys ignoring case, these names also match
 * stored keys written in other casings. IsToEmailAttribute is the key that IsAttributeBasedEmail
 * reads to decide whether an email template is attribute based.
 */
namespace OSIsoft.PINotifications.Internal
{
  internal static class DeliveryChannelConfigConstants
  {
    public static readonly string ToEmail = "ToEmail";
    public static readonly string FromEmail = "FromEmail";
    public static readonly string Subject = "Subject";
    public static readonly string Body = "Body";
    public static readonly string BodyImages = "BodyImages";
    public static readonly string Attachments = "Attachments";
    public static readonly string Importance = "Importance";

    /// <summary>
    /// The field name differs from its key text: TestMode reads and writes "InTestMode", so search
    /// for that text when tracing stored settings.
    /// </summary>
    public static readonly string TestMode = "InTestMode";
    public static readonly string SMTPServerOverride = "SMTPServerOverride";
    public static readonly string SMTPServerPortOverride = "SMTPServerPortOverride";
    public static readonly string SMTPServerSSLOverride = "SMTPServerSSLOverride";
    public static readonly string UseGlobalFromEmail = "UseGlobalFromEmail";
    public static readonly string UseHtml = "UseHtml";
    public static readonly string IncludeAcknowledgmentLink = "IncludeAcknowledgmentLink";
    public static readonly string IsToEmailAttribute = "IsToEmailAttribute";
    public static readonly string SMTPHostOverride = "SMTPHostOverride";

    public static readonly string URL = "URL";
    public static readonly string HttpMethod = "HttpMethod";

    public static readonly string WebServiceURL = "WebServiceURL";
    public static readonly string WebServiceName = "WebServiceName";
    public static readonly string WebServiceMethod = "WebServiceMethod";
    public static readonly string WebServiceMethodParameters = "WebServiceMethodParameters";

    public static readonly string AuthenticationOption = "AuthenticationOption";
  }
}
