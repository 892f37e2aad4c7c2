using System.Collections.Generic;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Request header names offered while a header parameter is typed.
    /// </summary>
    internal static class HttpHeaderConstants
    {
        public static IReadOnlyList<string> HttpHeaderSuggestions { get; } = new[]
        {
            "Accept", "Accept-Charset", "Accept-Encoding", "Accept-Language", "Authorization",
            "Cache-Control", "Content-Type", "Cookie", "Date", "Expect", "From", "If-Match",
            "If-Modified-Since", "If-None-Match", "Origin", "Pragma", "Referer", "User-Agent"
        };
    }
}
