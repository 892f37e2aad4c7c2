using System;
using System.Collections.Generic;
using OSIsoft.AF;

namespace OSIsoft.AN.Notification
{
	/// <summary>
	/// Helper methods to get the message configuration managers of the delivery channels.
	/// </summary>
	public static class ANDeliveryFormatHelper
	{
		/// <summary>
		/// Get's the type that should be used to supply an editor for the delivery channel plug-in specified by <paramref name="deliveryChannelPluginID"/>.
		/// </summary>
		public static Type GetDeliveryChannelEditorType(PISystem piSystem, Guid deliveryChannelPluginID)
		{
			// Null when the plug-in has no manager or its manager does not implement
			// IANMessageConfigurationManager, which is always the case for the default manager.
			var configMgr = GetFormatConfigurationManager(piSystem, deliveryChannelPluginID);

			if (configMgr == null)
			{
				return null;
			}

			return configMgr.GetEditorType();
		}

		internal static IANMessageConfigurationManager GetFormatConfigurationManager(PISystem piSystem, Guid deliveryChannelPluginId)
		{
			return ANDeliveryChannelConfigurationHelper.GetDeliveryChannelConfigurationManager<IANMessageConfigurationManager>(piSystem, deliveryChannelPluginId);
		}

		/// <summary>
		/// Lists only the managers that implement IANMessageConfigurationManager; returns null for
		/// a null PI System.
		/// </summary>
		internal static IList<IANMessageConfigurationManager> GetFormatConfigurationManagers(PISystem piSystem)
		{
			return ANDeliveryChannelConfigurationHelper.GetDeliveryChannelConfigurationManagers<IANMessageConfigurationManager>(piSystem);
		}
	}
}
