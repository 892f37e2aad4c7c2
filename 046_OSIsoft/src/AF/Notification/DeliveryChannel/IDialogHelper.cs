using System;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// The messages and prompts the e-mail settings form shows, so that they can be answered
    /// without a user.
    /// </summary>
    public interface IDialogHelper
    {
        void SetOwner(Object owner);

        SingleParameterDialogResult ShowAddressDialog(string initialEmail);

        void ShowInfoMessage(string caption, string name, string message);

        void DisplayErrorMessage(Exception exception);

        void DisplayErrorMessage(String message);
    }
}
