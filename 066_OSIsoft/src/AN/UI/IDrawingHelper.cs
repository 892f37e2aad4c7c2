/*
 * Contract for showing error, information and question messages over a Windows Forms owner window;
 * only the question variant returns the user's DialogResult.
 */
using System.Windows.Forms;

namespace OSIsoft.AN.UI
{
    internal interface IDrawingHelper
    {
        void DisplayErrorMessage(IWin32Window owner, string caption, string name, System.Exception ex);

        void DisplayErrorMessage(IWin32Window owner, string caption, string name, string message);

        void ShowInfoMessage(IWin32Window owner, string caption, string name, string message);

        DialogResult ShowQuestionMessage(IWin32Window owner, string caption, string name, string message);
    }
}
