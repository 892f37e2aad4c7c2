using System;

namespace OSIsoft.AF.Notification
{

	/// <summary>
	///  Enum to represent each of the public COG parameter collections.
	/// </summary>
	public enum AFNotificationContentCOGParameter
	{
		/// <summary>
		/// AFNotificationContentCOGParameter.DataSources
		/// </summary>
		DataSources = 0,
		/// <summary>
		/// AFNotificationContentCOGParameter.DataSource
		/// </summary>
		DataSource = 1,
		/// <summary>
		/// AFNotificationContentCOGParameter.Attriubte
		/// </summary>
		Attriubte = 2,
		/// <summary>
		/// AFNotificationContentCOGParameter.Contexts
		/// </summary>
		Contexts = 3,
		/// <summary>
		/// AFNotificationContentCOGParameter.Context
		/// </summary>
		Context = 4,
		/// <summary>
		/// AFNotificationContentCOGParameter.Databases
		/// </summary>
		Databases = 5,
		/// <summary>
		/// AFNotificationContentCOGParameter.Database
		/// </summary>
		Database = 6,
		/// <summary>
		/// AFNotificationContentCOGParameter.Groups
		/// </summary>
		Groups = 7,
		/// <summary>
		/// AFNotificationContentCOGParameter.Group
		/// </summary>
		Group = 8,
		/// <summary>
		/// AFNotificationContentCOGParameter.Application
		/// </summary>
		Application = 9,
		/// <summary>
		/// AFNotificationContentCOGParameter.Asset
		/// </summary>
		Asset = 10,
		/// <summary>
		/// AFNotificationContentCOGParameter.Attribute
		/// </summary>
		Attribute = 11,
		/// <summary>
		/// AFNotificationContentCOGParameter.Element
		/// </summary>
		Element = 12,
		/// <summary>
		/// AFNotificationContentCOGParameter.Type
		/// </summary>
		Type = 13,
		/// <summary>
		/// AFNotificationContentCOGParameter.Id
		/// </summary>
		Id = 14,
		/// <summary>
		/// AFNotificationContentCOGParameter.DbRef
		/// </summary>
		DbRef = 15,
		/// <summary>
		/// AFNotificationContentCOGParameter.Version
		/// </summary>
		Version = 16,
		/// <summary>
		/// AFNotificationContentCOGParameter.AFServer
		/// </summary>
		AFServer = 17,
		/// <summary>
		/// AFNotificationContentCOGParameter.db
		/// </summary>
		db = 18,
		/// <summary>
		/// AFNotificationContentCOGParameter.Range
		/// </summary>
		Range = 19,
		/// <summary>
		/// AFNotificationContentCOGParameter.Notification
		/// </summary>
		Notification = 20,
		/// <summary>
		/// AFNotificationContentCOGParameter.Display
		/// </summary>
		Display = 21,
		/// <summary>
		/// AFNotificationContentCOGParameter.Files
		/// </summary>
		Files = 22,
		/// <summary>
		/// AFNotificationContentCOGParameter.Manifest
		/// </summary>
		Manifest = 23
	}

}
