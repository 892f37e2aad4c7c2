/*
 * Exposes a notification rule template's delivery formats and default delivery formats through
 * INotificationFormatsAdapter. Each member forwards to the wrapped template, mirroring the rule
 * adapter, so both can be handled alike.
 */
using System.Collections.Generic;
using System;
using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Formatting
{
	class NotificationRuleTemplateFormatsAdapter : INotificationFormatsAdapter
	{
		private AFNotificationRuleTemplate _notificationRuleTemplate;

		public NotificationRuleTemplateFormatsAdapter(AFNotificationRuleTemplate notificationRuleTemplate)
		{
			// A null template is rejected here, so the forwarding members can use the field
			// without checks.
			if( notificationRuleTemplate == null )
				throw new ArgumentNullException("notificationRuleTemplate");

			_notificationRuleTemplate = notificationRuleTemplate;
		}
		public AFDeliveryFormats DeliveryFormats { get { return _notificationRuleTemplate.DeliveryFormats; } }

		public AFDefaultDeliveryFormats DefaultDeliveryFormats { get { return _notificationRuleTemplate.DefaultDeliveryFormats; } }

		public AFDefaultDeliveryFormats GetAllDefaultDeliveryFormats()
		{
			return _notificationRuleTemplate.GetAllDefaultDeliveryFormats();
		}

		public IList<AFDeliveryFormat> GetAllDeliveryFormats(AFPlugIn deliveryChannelPlugin = null)
		{
			// A null plugin argument is passed through to the template unchanged.
			return _notificationRuleTemplate.GetAllDeliveryFormats(deliveryChannelPlugin);
		}
	}
}
