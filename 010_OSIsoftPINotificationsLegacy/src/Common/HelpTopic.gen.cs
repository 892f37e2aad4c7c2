/*
 * Declares HelpTopic, an enum that names help topics and gives each one a fixed integer value. The
 * members are not in numeric order, so code should refer to them by name and not by position.
 */
namespace OSIsoft.PINotifications.Legacy.Common
{
	/// <summary>
	/// Every value is set explicitly and the values are not contiguous, so casting an arbitrary
	/// integer can produce an undefined member; Enum.IsDefined can check such casts.
	/// </summary>
	public enum HelpTopic
	{
		ServerInstallation = 36442,
		IntroductiontoPINotifications = 32008,
		BuildaNotification = 41037,
		ConfigureConditions = 41041,
		ConfigureContent = 41042,
		AddSubscribers = 41043,
		BuildMultipleNotificationsUsingaTemplate = 41038,
		ConfigureanEscalationContact = 41039,
		ConfigureaWebServiceDeliveryEndpoint = 41040,
		IntroductiontoMyPI = 32385,
		ContactsPalette = 32529,
		NotificationsView = 32462,
		NotificationsBrowser = 35740,
		ViewtheHistoryofaNotification = 32591,
		ContactsView = 32463,
		ContactsBrowser = 35739,
		ConfigureaGroup = 32266,
		ConfigureaDeliveryEndpoint = 35552,
		IntroToDesktopAlert = 35553,
		ConfigureMessage = 35554,
	}
}
