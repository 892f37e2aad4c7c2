using System;
using System.Windows.Forms;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Drawing helper interface.
    /// </summary>
    internal interface IDrawingHelper
    {
        /// <summary>
        /// Displays a question (Yes/No) message.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="name">Name of the affected asset.</param>
        /// <param name="message">The message.</param>
        /// <returns>The DialogueResult of the message.</returns>
        DialogResult ShowQuestionMessage(IWin32Window owner, string caption, string name,
            string message);

        /// <summary>
        /// Displays an info message.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="name">Name of the affected asset.</param>
        /// <param name="message">The message.</param>
        void ShowInfoMessage(IWin32Window owner, string caption, string name,
            string message);

        /// <summary>
        /// Displays an error message.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="name">Name of the affected asset.</param>
        /// <param name="message">The message.</param>
        void DisplayErrorMessage(IWin32Window owner, string caption, string name,
            string message);

        /// <summary>
        /// Displays an exception message.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="name">Name of the affected asset.</param>
        /// <param name="ex">The exception.</param>
        void DisplayErrorMessage(IWin32Window owner, string caption, string name,
            Exception ex);
    }
}
