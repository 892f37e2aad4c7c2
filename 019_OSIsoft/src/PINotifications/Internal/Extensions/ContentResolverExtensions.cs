using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.PINotifications.Internal.Extensions
{
    internal static class ContentResolverExtensions
    {
        /// <summary>
        /// The resolved object itself (a value, a time, a ContentFile, a ContentLink...).
        /// </summary>
        public static object GetRawResult(this IContentResolver resolver, ContentEvaluationInfo evaluationInfo)
        {
            return resolver.GetResult(evaluationInfo)?.Value;
        }

        /// <summary>
        /// The resolved object as text, rounded to the display digits it came with.
        /// </summary>
        public static string GetFormattedResult(this IContentResolver resolver, ContentEvaluationInfo evaluationInfo, FormatStringSettings formatSettings)
        {
            var result = resolver.GetResult(evaluationInfo);
            return formatSettings.FormatObject(result?.Value, result?.DisplayDigits);
        }
    }
}
