using System;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;

namespace OSIsoft.PINotifications.UI
{
	using System.Windows.Forms;
	using System.Windows.Media;

	/// <summary>
	/// An inteface that provides access to other message culture specific strings that would
	/// normally be resource files.  Since some code is sharable between the UI and the addin/window,
	/// this class provides a Proxy for something in this library or the calling module.
	/// </summary>
	interface INotificationUIResources
	{
		/// <summary>Gets the Invalid AF Server Version message</summary>
		string InvalidAFServerVersion { get; }

		/// <summary>Gets the Notification Service Is Not Installed message</summary>
		string NotificationServiceIsNotInstalled { get; }

		/// <summary>Create Message</summary>
		string CreateNewNotificationOrTemplate { get; }

		/// <summary>If there are no notification then this string</summary>
		string NoNotificationsOrTemplatesConfigured { get; }

		/// <summary>text that describes that the config database is being used</summary>
		string ConfigurationDatabaseIsUsedText { get; }

		/// <summary>
		/// A message indicating that the server does not support NotificationRule objects.
		/// </summary>
		string AFServerNotSupportNotificationRule { get; }
		
		/// <summary>
		/// Get ImageSource of "new" icon 
		/// </summary>
		ImageSource NewIconSource { get; }

		/// <summary>
		/// Localiziation for the count string
		/// </summary>
		/// <param name="count">the count</param>
		/// <returns>the localized count string</returns>
		string GetCountText(int count);
	}
}
