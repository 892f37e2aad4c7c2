namespace OSIsoft.AF.Notification.DeliveryChannel
{
    using OSIsoft.AF.Notification;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A helper class for displaying dialogs inside of the Email PIDeliveryChannelEditor
    /// </summary>
    public class EmailDialogHelper : IDialogHelper
    {
        /// <summary>
        /// Null when the owner given does not implement IWin32Window; dialogs are then shown
        /// without an owner.
        /// </summary>
        private IWin32Window _owner;

        /// <summary>
        /// Sets the owning control of any showing dialogs
        /// </summary>
        /// <param name="owner">The parent control</param>
        public void SetOwner(Object owner)
        {
            // May be passed a form that implements IWin32Window
           _owner = owner as IWin32Window;
        }

        /// <summary>
        /// Pops a dialog for a single string input.
        /// </summary>
        /// <param name="initialEmail">The email string to initially apply to the dialog.</param>
        /// <returns>A SingleParameterDialogResult containing bool Ok for if the operation succeeded and
        /// string Address for the address that was entered
        /// </returns>
        public SingleParameterDialogResult ShowAddressDialog(string initialEmail)
        {
            // The prompt and the OK button both use the test wording, since this dialog collects a
            // test address.
            SingleParameterDialog dialog = new SingleParameterDialog(UIResources.N_EnterTestEmail, UIResources.N_Test)
            {
                OkButtonText = UIResources.N_Test,
                ParameterText = initialEmail
            };

            // The result is read inside the using block, before the dialog is disposed.
            using (dialog)
            {
                // Only OK counts as success; on Cancel or close ParameterValue still carries
                // whatever text was in the box.
                bool success = dialog.ShowDialog(_owner) == System.Windows.Forms.DialogResult.OK;
                return new SingleParameterDialogResult()
                {
                    Ok = success,
                    ParameterValue = dialog.ParameterText
                };
            }
        }

        /// <summary>
        /// Dislays a generic info message
        /// </summary>
        /// <param name="caption">The window caption</param>
        /// <param name="name">The "name" of the operation that was a success</param>
        /// <param name="message"> The info message to display </param>
        public void ShowInfoMessage(string caption, string name, string message)
        {
            OSIsoft.AF.UI.DrawingHelper.ShowInfoMessage(_owner, caption, name, message);
        }

        /// <summary>
        /// Displays the error message for the exception.
        /// </summary>
        /// <param name="exception">The exception whose properties will be displayed</param>
        public void DisplayErrorMessage(Exception exception)
        {
            // Caption and name are passed as null, so only the exception is supplied.
            OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(_owner, null, null, exception);
        }

        /// <summary>
        /// Displays the error message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void DisplayErrorMessage(String message)
        {
            OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(_owner, null, null, message);
        }
    }
}
