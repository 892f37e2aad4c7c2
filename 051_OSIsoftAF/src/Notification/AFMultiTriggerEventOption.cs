namespace OSIsoft.AF.Notification
{
	/// <summary>
	/// Defines how the notification listens to its input attributes.
	/// </summary>
	[System.ComponentModel.TypeConverter( typeof( AFEnumConverter ) )]
	public enum AFMultiTriggerEventOption : short
	{
		/// <summary>
		/// Notification listens to the attribute with the highest value of severity.
		/// </summary>
		HighestSeverity = 0x0000,
		/// <summary>
		/// Notification listens to attributes with a higher severity.
		/// </summary>
		HigherSeverity = 0x0001,
		/// <summary>
		/// Notification triggers whenever any of the attributes fires an event.
		/// </summary>
		Any = 0x0002,

		/// <summary>The option a new notification rule gets: the same value as <see cref="HighestSeverity"/>.</summary>
		ByEvent = HighestSeverity,
		/// <inheritdoc cref="ByEvent"/>
		ResendEveryScanUntilResolved = HighestSeverity,
	}
}