namespace OSIsoft.AF.Notification
{
	/// <summary>
	/// Defines the notification behavior for event frames.
	/// </summary>
	[System.ComponentModel.TypeConverter( typeof( AFEnumConverter ) )]
	public enum AFNotifyOption : short
	{
		/// <summary>
		/// Notify when event frames start.
		/// </summary>
		EventStart = 0x0000,
		/// <summary>
		/// Notify when an event frame ends.
		/// </summary>
		EventEnd = 0x0001,
		/// <summary>
		/// Notify when an event frame starts and ends.
		/// </summary>
		EventStartAndEnd = 0x0002,

		/// <summary>The option a new subscriber gets: the same value as <see cref="EventStart"/>.</summary>
		Default = EventStart,
	}
}