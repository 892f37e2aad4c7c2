namespace OSIsoft.AF;

/// <summary>
/// Defines the type of contact when sending a notification.
/// </summary>
public enum AFContactType
{
    /// <summary>
    /// The notification should be sent to a user.
    /// </summary>
    User = 0,

    /// <summary>
    /// The notification should be sent to a AF group. All users in the group
    /// will receive the notification.
    /// </summary>
    Group = 1,

    /// <summary>An ordinary (individual) contact: the same value as <see cref="User"/>.</summary>
    Normal = User,
    /// <inheritdoc cref="Normal"/>
    Individual = User,
}
