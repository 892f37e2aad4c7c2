/*
 * Event data for the Accepted event of the completion-aid edit control: the submitted text (null
 * stored as empty), whether Tab raised it, and an Accepted flag that handlers set to end editing.
 */
using System;

namespace OSIsoft.AF.UI
{
    internal class AcceptedEventArgs : EventArgs
    {
        private bool mbAccepted;
        private bool mTabbing;

        public AcceptedEventArgs(string text)
        {
            mText = text != null ? text : String.Empty;
        }

        public AcceptedEventArgs(string text, bool tabbing)
        {
            mText = text != null ? text : String.Empty;
            this.Tabbing = tabbing;
        }

        private string mText = String.Empty;

        public string Text
        {
            get { return mText; }
        }

        public bool Accepted
        {
            get { return mbAccepted; }
            set { mbAccepted = value; }
        }

        public bool Tabbing
        {
            get { return mTabbing; }
            set { mTabbing = value; }
        }
    }
}
