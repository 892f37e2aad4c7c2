/*
 * Groups a parameter type string, a web service value type and content evaluation info.
 */
namespace OSIsoft.PINotifications.Formatting
{
	class WebServiceContentEvaluationInfo
	{
		public string ParameterType { get; set; }

		public WebServiceContentValueType ValueType { get; set; }

		public ContentEvaluationInfo ContentInfo { get; set; }
	}
}
