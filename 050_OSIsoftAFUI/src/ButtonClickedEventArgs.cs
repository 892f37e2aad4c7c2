using System;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Button clicked event handler
    /// </summary>
    /// <remarks>When a button is clicked, this will fire</remarks>
    public class ButtonClickedEventArgs : System.EventArgs
    {
        /// <summary>
        /// ButtonClickedEventArgs Constructor
        /// </summary>
        /// <param name="buttonID"></param>
        public ButtonClickedEventArgs(CaseRunnerButton buttonID)
        {
            // Set through the property, so a derived type sees the same value.
            ButtonID = buttonID;
        }

        /// <summary>
        /// CaseRunnerButtons Type
        /// </summary>
        CaseRunnerButton mButtonID;

        /// <summary>
        /// CaseRunnerButton Type
        /// </summary>
        public CaseRunnerButton ButtonID
        {
            // Settable, so a handler can change which button the event refers to after it is
            // raised.
            get
            {
                return mButtonID;
            }
            set
            {
                mButtonID = value;
            }
        }
    }
}
