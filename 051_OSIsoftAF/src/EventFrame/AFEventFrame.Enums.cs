namespace OSIsoft.AF.EventFrame
{
	/// <summary>
	/// Specifies options performed when searching for event frames.
	/// </summary>
	[System.ComponentModel.TypeConverter( typeof( AFEnumConverter ) )]
	public enum AFEventFrameSearchMode
	{
		/// <summary>
		/// Do not check time.
		/// </summary>
		None,
		/// <summary>
		/// Select all event frames where event frame StartTime is less than specified StartTime.
		/// </summary>
		BackwardFromStartTime,
		/// <summary>
		/// Select all event frames where event frame StartTime is greater than specified StartTime.
		/// </summary>
		ForwardFromStartTime,
		/// <summary>
		/// Select all event frames where event frame EndTime is less than specified EndTime.
		/// </summary>
		BackwardFromEndTime,
		/// <summary>
		/// Select all event frames where event frame EndTime is greater than specified EndTime.
		/// </summary>
		ForwardFromEndTime,
		/// <summary>
		/// Select all event frames where event frame StartTime is less than specified UTC_Time and EndTime is greater than the UTC_Time.
		/// </summary>
		BackwardInProgress,
		/// <summary>
		/// Select all event frames where event frame StartTime is greater than the UTC_Time.
		/// </summary>
		ForwardInProgress
	}

	/// <summary>
	/// Severities of event frame.
	/// </summary>
	[System.ComponentModel.TypeConverter( typeof( AFEnumConverter ) )]
	public enum AFSeverity
	{
		/// <summary>
		/// Unassigned
		/// </summary>
		None,
		/// <summary>
		/// Informational
		/// </summary>
		Information,
		/// <summary>
		/// Warning
		/// </summary>
		Warning,
		/// <summary>
		/// Minor
		/// </summary>
		Minor,
		/// <summary>
		/// Major
		/// </summary>
		Major,
		/// <summary>
		/// Critical
		/// </summary>
		Critical
	}
}
