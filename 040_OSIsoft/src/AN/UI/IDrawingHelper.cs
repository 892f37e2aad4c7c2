/*
 * Declares the message-box operations the UI uses, each taking an owner window, caption and name.
 * Errors come from either an exception or a message string, and questions return their
 * DialogResult.
 */
using System;
using System.Windows.Forms;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Shows error, information and question messages to the user.
    /// </summary>
    internal interface IDrawingHelper
    {
        void DisplayErrorMessage(IWin32Window owner, string caption, string name, Exception ex);

        void DisplayErrorMessage(IWin32Window owner, string caption, string name, string message);

        void ShowInfoMessage(IWin32Window owner, string caption, string name, string message);

        DialogResult ShowQuestionMessage(IWin32Window owner, string caption, string name, string message);
    }
}
