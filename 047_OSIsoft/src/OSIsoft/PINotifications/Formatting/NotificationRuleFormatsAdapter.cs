/*
 * Exposes a notification rule's delivery formats and default delivery formats through
 * INotificationFormatsAdapter. Each member forwards to the wrapped rule, so callers can handle
 * rules and templates through one interface.
 */
using OSIsoft.AF.Notification;
using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Search;

namespace OSIsoft.PINotifications.Formatting
{
	class NotificationRuleFormatsAdapter : INotificationFormatsAdapter
	{
		private AFNotificationRule _notificationRule;

		public NotificationRuleFormatsAdapter(AFNotificationRule notificationRule)
		{
			// A null rule is rejected here, so the forwarding members can use the field without
			// checks.
			if( notificationRule == null )
				throw new ArgumentNullException("notificationRule");

			_notificationRule = notificationRule;
		}

		public AFDeliveryFormats DeliveryFormats { get { return _notificationRule.DeliveryFormats; } }

		public AFDefaultDeliveryFormats DefaultDeliveryFormats { get { return _notificationRule.DefaultDeliveryFormats; } }

		public AFDefaultDeliveryFormats GetAllDefaultDeliveryFormats()
		{
			return _notificationRule.GetAllDefaultDeliveryFormats();
		}

		public IList<AFDeliveryFormat> GetAllDeliveryFormats(AFPlugIn deliveryChannelPlugin = null)
		{
			// A null plugin argument is passed through to the rule unchanged.
			return _notificationRule.GetAllDeliveryFormats(deliveryChannelPlugin);
		}
	}
}
