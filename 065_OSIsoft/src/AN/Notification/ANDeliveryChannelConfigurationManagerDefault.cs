namespace OSIsoft.AN.Notification
{
	/// <summary>
	/// Default implementation of <see cref="ANDeliveryChannelConfigurationManagerBase"/>, which
	/// is used if no custom configuration manager is found for a delivery channel.
	/// </summary>
	internal class ANDeliveryChannelConfigurationManagerDefault : ANDeliveryChannelConfigurationManagerBase
	{
	}
}
