/*
 * Routes error, info and question message boxes and a save-file prompt through a replaceable
 * IDrawingHelper. Each public static method forwards to an instance that is created lazily. The
 * default instance's explicit interface methods delegate to the AF UI DrawingHelper, or open a
 * WinForms SaveFileDialog. SetDrawingHelper installs another implementation for every later static
 * call. ResetDrawingHelper clears it, so the next call builds a new default.
 */
using System;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;
using OSIsoft.AF.UI;

namespace OSIsoft.PINotifications.UI
{
    internal class ANDrawingHelper : IDrawingHelper
    {
        /// <summary>
        /// Shared by every static method. It is null until first use, and null again after
        /// ResetDrawingHelper.
        /// </summary>
        private static IDrawingHelper _drawingHelper;

        /// <summary>
        /// Private, so the default instance is only created through Instance.
        /// </summary>
        private ANDrawingHelper()
        {
        }

        /// <summary>
        /// Creates and stores the default helper when no instance is set. Later calls reuse it
        /// until it is reset or replaced.
        /// </summary>
        private static IDrawingHelper Instance => _drawingHelper ?? (_drawingHelper = new ANDrawingHelper());

        public static void DisplayErrorMessage(IWin32Window owner, string caption, string name, Exception ex)
        {
            Instance.DisplayErrorMessage(owner, caption, name, ex);
        }

        public static void DisplayErrorMessage(IWin32Window owner, string caption, string name, string message)
        {
            Instance.DisplayErrorMessage(owner, caption, name, message);
        }

        public static void ShowInfoMessage(IWin32Window owner, string caption, string name, string message)
        {
            Instance.ShowInfoMessage(owner, caption, name, message);
        }

        public static DialogResult ShowQuestionMessage(IWin32Window owner, string caption, string name, string message)
        {
            return Instance.ShowQuestionMessage(owner, caption, name, message);
        }

        /// <summary>
        /// Returns the dialog's result. The out parameter gets the name the dialog ended with,
        /// whatever that result was.
        /// </summary>
        public static DialogResult ShowSaveDialog(string defaultFileName, string defaultExtension, string filter, out string fileName)
        {
            return Instance.ShowSaveDialog(defaultFileName, defaultExtension, filter, out fileName);
        }

        void IDrawingHelper.DisplayErrorMessage(IWin32Window owner, string caption, string name, Exception ex)
        {
            DrawingHelper.DisplayErrorMessage(owner, caption, name, ex);
        }

        void IDrawingHelper.DisplayErrorMessage(IWin32Window owner, string caption, string name, string message)
        {
            DrawingHelper.DisplayErrorMessage(owner, caption, name, message);
        }

        void IDrawingHelper.ShowInfoMessage(IWin32Window owner, string caption, string name, string message)
        {
            DrawingHelper.ShowInfoMessage(owner, caption, name, message);
        }

        DialogResult IDrawingHelper.ShowQuestionMessage(IWin32Window owner, string caption, string name, string message)
        {
            return DrawingHelper.ShowQuestionMessage(owner, caption, name, message);
        }
        
        DialogResult IDrawingHelper.ShowSaveDialog(string defaultFileName, string defaultExtension, string filter, out string fullPath)
        {
            // The using block disposes the dialog after both its result and its file name have
            // been read.
            using (var dialog = new SaveFileDialog())
            {
                dialog.FileName = defaultFileName;
                dialog.DefaultExt = defaultExtension;
                dialog.Filter = filter;

                var result = dialog.ShowDialog();
                // Assigned on every path, including cancel, so the out parameter always has a
                // value. If the user cancels, it keeps defaultFileName.
                fullPath = dialog.FileName;
                return result;
            }
        }
        
        /// <summary>
        /// Passing null behaves like ResetDrawingHelper, because the next call to Instance creates
        /// a new default.
        /// </summary>
        internal static void SetDrawingHelper(IDrawingHelper anDrawingHelper)
        {
            _drawingHelper = anDrawingHelper;
        }

        internal static void ResetDrawingHelper()
        {
            _drawingHelper = null;
        }
    }
}
