namespace OSIsoft.AF.UI
{
    /// <summary>
    /// BeforeButtonClickedEventArgs - Special event args with some features that allow the user to cancel the action.
    /// </summary>
    public class BeforeButtonClickedEventArgs : ButtonClickedEventArgs
    {

        /// <summary>
        /// BeforeButtonClickedEventArgs Constructor.
        /// </summary>
        /// <param name="buttonID"></param>
        public BeforeButtonClickedEventArgs(CaseRunnerButton buttonID)
            : base(buttonID)
        {
        }

        /// <summary>
        /// BeforeButtonClickedEventArgs Default Constructor.
        /// </summary>
        /// <remarks>Uses CaseRunnerButton.Unknown in this case.</remarks>
        public BeforeButtonClickedEventArgs()
            : base(CaseRunnerButton.Unknown)
        {
        }

        /// <summary>
        /// Cancel flag
        /// </summary>
        bool mCancel;

        /// <summary>
        ///  Gets or sets a value indicating whether event should be canceled
        /// </summary>
        public bool Cancel
        {
            // Starts false; a handler sets it to stop the action, and the raiser must read it
            // after all handlers run.
            get
            {
                return mCancel;
            }
            set
            {
                mCancel = value;
            }
        } 
    }
}
