/*
 * Pairs a link content value type with its content evaluation info.
 */
namespace OSIsoft.PINotifications.Formatting
{
	class LinkContentEvaluationInfo
	{
		public LinkContentValueType ValueType { get; set; }
		public ContentEvaluationInfo ContentInfo { get; set; }
	}
}
