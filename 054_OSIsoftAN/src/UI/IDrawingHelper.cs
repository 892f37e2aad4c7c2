/*
 * Windows Forms message boxes behind an interface: error messages from an Exception or from text,
 * plus info and question messages shown against an owner window. A save dialog returns the chosen
 * file name through an out parameter.
 */
using System;
using System.Windows.Forms;

namespace OSIsoft.AN.UI
{
    internal interface IDrawingHelper
    {
        void DisplayErrorMessage(IWin32Window owner, string caption, string name, Exception ex);

        void DisplayErrorMessage(IWin32Window owner, string caption, string name, string message);

        void ShowInfoMessage(IWin32Window owner, string caption, string name, string message);

        DialogResult ShowQuestionMessage(IWin32Window owner, string caption, string name, string message);

        DialogResult ShowSaveDialog(string defaultFileName, string defaultExtension, string filter, out string fileName);
    }
}
