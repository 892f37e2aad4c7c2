/*
 * Wraps WinForms message boxes and the save-file dialog, so callers can show errors, information,
 * questions and save prompts against an owner window.
 */
using System.Windows.Forms;

namespace OSIsoft.PINotifications.UI
{
    interface IDrawingHelper
    {
        void DisplayErrorMessage(IWin32Window owner, string caption, string name, System.Exception ex);
        void DisplayErrorMessage(IWin32Window owner, string caption, string name, string message);
        void ShowInfoMessage(IWin32Window owner, string caption, string name, string message);
        DialogResult ShowQuestionMessage(IWin32Window owner, string caption, string name, string message);

        /// <summary>
        /// The chosen path comes back through fileName alongside the DialogResult.
        /// </summary>
        DialogResult ShowSaveDialog(string defaultFileName, string defaultExtension, string filter,
            out string fileName);
    }
}
