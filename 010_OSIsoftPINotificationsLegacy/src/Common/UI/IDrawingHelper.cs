/*
 * Declares an internal contract for showing error, information and question dialogs over a Windows
 * Forms owner window. The question dialog hands the user's choice back as a DialogResult.
 */
using System;
namespace OSIsoft.PINotifications.Legacy.Common.UI {
	using System.Windows.Forms;
	internal interface IDrawingHelper
	{
		/// <summary>
		/// Two overloads let a caller pass either an Exception or a message string it has already
		/// prepared.
		/// </summary>
		void DisplayErrorMessage(IWin32Window owner, string caption, string name, Exception ex);
		void DisplayErrorMessage(IWin32Window owner, string caption, string name, string message);
		void ShowInfoMessage(IWin32Window owner, string caption, string name, string message);
		DialogResult ShowQuestionMessage(IWin32Window owner, string caption, string name, string message);
	}
}
