/*
 * Hands out a new WebServiceFormatEditor on each GetEditor call.
 */
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
	internal class WebServiceEditorFactory : IEditorFactory
	{
		public object GetEditor()
		{
			return new WebServiceFormatEditor();
		}
	}
}
