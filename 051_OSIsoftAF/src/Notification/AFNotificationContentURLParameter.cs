using System;

namespace OSIsoft.AF.Notification
{

	/// <summary>
	///  Enum to represent each of the public dynamic query strings available to a URL content type
	/// </summary>
	public enum AFNotificationContentURLParameter
	{
		/// <summary>
		/// AFNotificationContentURLParameter.Name,
		/// </summary>
		Name = 0,
		/// <summary>
		/// AFNotificationContentURLParameter.Description,
		/// </summary>
		Description = 1,
		/// <summary>
		/// AFNotificationContentURLParameter.StartTime,
		/// </summary>
		StartTime = 2,
		/// <summary>
		/// AFNotificationContentURLParameter.EndTime,
		/// </summary>
		EndTime = 3,
		/// <summary>
		/// AFNotificationContentURLParameter.TriggerTime,
		/// </summary>
		TriggerTime = 4,
		/// <summary>
		/// AFNotificationContentURLParameter.TriggerValue,
		/// </summary>
		TriggerValue = 5,
		/// <summary>
		/// AFNotificationContentURLParameter.EscalationLevel,
		/// </summary>
		EscalationLevel = 6,
		/// <summary>
		/// AFNotificationContentURLParameter.Target,
		/// </summary>
		Target = 7,
		/// <summary>
		/// AFNotificationContentURLParameter.NotificationID,
		/// </summary>
		NotificationID = 8,
		/// <summary>
		/// AFNotificationContentURLParameter.InstanceID,
		/// </summary>
		InstanceID = 9,
		/// <summary>
		/// AFNotificationContentURLParameter.Data,
		/// </summary>
		Data = 10,
		/// <summary>
		/// AFNotificationContentURLParameter.InputAttributes,
		/// </summary>
		InputAttributes = 11,
		/// <summary>
		/// AFNotificationContentURLParameter.OutputAttributes,
		/// </summary>
		OutputAttributes = 12,
		/// <summary>
		/// AFNotificationContentURLParameter.Priority
		/// </summary>
		Priority = 13,
	}

}
