using System.Windows;
using System.Windows.Input;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Provides the commands to run and stop notifications.
    /// </summary>
    public interface IRunStopNotificationsCommands
    {
        /// <summary>
        /// Command for running the notification
        /// </summary>
        ICommand RunNotifications { get; }

        /// <summary>
        /// Command for stoping a the notification
        /// </summary>
        ICommand StopNotifications { get; }
    }
}
