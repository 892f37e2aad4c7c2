using System;
using System.Windows.Forms;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Sends message boxes through a replaceable IDrawingHelper so another implementation can stand
    /// in for the real dialogs.
    /// </summary>
    internal partial class ANDrawingHelper:IDrawingHelper
    {
        private static IDrawingHelper _drawingHelper;

        #region Ctor and Dtor
        private ANDrawingHelper() 
        {
        }
        #endregion Ctor and Dtor

        #region Public Static Method
        /// <summary>
        /// Displays a message box with an error message, using the supplied exception's message text.
        /// </summary>
        /// <param name="owner">The owner window to be used by the message box.</param>
        /// <param name="caption">The caption of the message box.</param>
        /// <param name="name">The name of the UI element to be identified in the message.</param>
        /// <param name="ex">The exception thrown in the program.</param>
        public static void DisplayErrorMessage(IWin32Window owner, string caption, string name, Exception ex)
        {
             ANDrawingHelper.Instance.DisplayErrorMessage(owner, caption, name, ex);
        }

        /// <summary>
        /// Displays a message box with the specified error message.
        /// </summary>
        /// <param name="owner">The owner window to be used by the message box.</param>
        /// <param name="caption">The caption of the message box.</param>
        /// <param name="name">The name of the UI element to be identified in the message.</param>
        /// <param name="message">The message describing the error.</param>
        public static void DisplayErrorMessage(IWin32Window owner, string caption, string name, string message)
        {
            ANDrawingHelper.Instance.DisplayErrorMessage(owner, caption, name, message);   
        }

        /// <summary>
        /// Displays a message box with the specified informational message.
        /// </summary>
        /// <param name="owner">The owner window to be used by the message box.</param>
        /// <param name="caption">The caption of the message box.</param>
        /// <param name="name">The name of the UI element to be identified in the message.</param>
        /// <param name="message">The informational message to appear.</param>
        public static void ShowInfoMessage(IWin32Window owner, string caption, string name, string message)
        {
             ANDrawingHelper.Instance.ShowInfoMessage(owner, caption, name, message);
        }


        /// <summary>
        /// Displays a message box with the specified question message.
        /// </summary>
        /// <param name="owner">The owner window to be used by the message box.</param>
        /// <param name="caption">The caption of the message box.</param>
        /// <param name="name">The name of the UI element to be identified in the message.</param>
        /// <param name="message">The question message to appear.</param>
        /// <returns>One of the <see cref="DialogResult.Yes"/>, <see cref="DialogResult.No"/> or <see cref="DialogResult.Cancel"/> values.</returns>
        public static DialogResult ShowQuestionMessage(IWin32Window owner, string caption, string name, string message)
        {
            return ANDrawingHelper.Instance.ShowQuestionMessage(owner, caption, name, message);
        }
        #endregion Method

        /// <summary>
        /// Replaces the helper used by every static method until ResetDrawingHelper runs.
        /// </summary>
        internal static void SetDrawingHelper(IDrawingHelper ANDrawingHelper)
        {
            _drawingHelper = ANDrawingHelper;
        }

        internal static void ResetDrawingHelper()
        {
            _drawingHelper = null;
        }

        #region Private Data Member
        /// <summary>
        /// Created lazily; after a reset the next call goes back to a default instance that
        /// forwards to DrawingHelper.
        /// </summary>
        private static IDrawingHelper Instance
        {
            get
            {
                if (_drawingHelper == null)
                    _drawingHelper = new ANDrawingHelper();
                return _drawingHelper;
            }
        }
        #endregion Private Data Members

        #region IDrawingHelper Methods
        /// <summary>
        /// The default implementation forwards each call to the AF SDK DrawingHelper.
        /// </summary>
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
        #endregion
    }
}
