using System;
using System.Collections.Generic;
using System.Text;

namespace AFPerformance
{
    #region MyPerformance Class
    /// <summary>
    /// Simplifies measuring the duration of a method or function by providing Difference,
    /// which calculates the time elapsed between calls to it.
    /// </summary>
    internal class MyPerformance
    {
        #region Constructors

        /// <summary>
        /// Primarily responsible for differencing the time required by a method
        /// and any methods called within that method.
        /// </summary>
        public MyPerformance()
        {
            // Environment.TickCount is in milliseconds and wraps after about 24.9 days, so the
            // first Difference measures from construction.
            this.miStartTime = Environment.TickCount;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Whether WriteDifference should store its messages in a list for later processing.
        /// </summary>
        internal bool DelayDifferences
        {
            get
            {
                return this.mbDelayDifferences;
            }
            set
            {
                this.mbDelayDifferences = value;
            }
        }



        /// <summary>
        /// Returns the milliseconds elapsed since the last differencing and restarts the measurement.
        /// </summary>
        internal string Difference
        {
            get
            {
                // Subtracting two Int32 tick counts stays correct across a single wrap, e.g. 5 -
                // (Int32.MaxValue - 4) overflows back to 10 in unchecked arithmetic.
                int iEndTime = Environment.TickCount;
                string difference = (iEndTime - this.miStartTime).ToString(System.Globalization.CultureInfo.CurrentCulture);
                // Reading Difference resets the start time, so every read restarts the
                // measurement; reading it twice in a row gives about zero the second time.
                this.miStartTime = iEndTime;
                return difference;
            }
        }



        /// <summary>
        /// Record the time since the last differencing in milliseconds.
        /// </summary>
        /// <param name="iID">An ID used to identify the differencing for comparison purposes.</param>
        internal void WriteDifference(int iID)
        {
            WriteDifference(iID, null);
        }



        /// <summary>
        /// Record the time since the last differencing in milliseconds.
        /// </summary>
        /// <param name="iID">An ID used to identify the differencing for comparison purposes.</param>
        /// <param name="text">A description of the subject you are comparing the differencing of.</param>
        internal void WriteDifference(int iID, string text)
        {
            // The elapsed time is taken before any formatting work, so building the message is not
            // counted in this measurement.
            string sDifference = Difference;
            // When DisplayDebugText is false the call only restarts the timer and records nothing.
            if (this.mbDisplayDebugText)
            {
                System.Text.StringBuilder myBuilder = new System.Text.StringBuilder();
                // A null or empty text omits the "text:" prefix, giving just "Difference(7):15"
                // for an ID of 7 and 15 ms.
                if ((text != null) && (text.Length > 0))
                    myBuilder.AppendFormat("{0}:", text);
                myBuilder.AppendFormat("Difference({0}):{1}", iID, sDifference);
                // Messages are kept only while DelayDifferences is true, which is its initial
                // value; with it false the message is built and dropped.
                if (this.DelayDifferences)
                    this.mDifferences.Add(myBuilder.ToString());

            }
            // Difference already restarted the timer, so this restart also excludes the time spent
            // building and storing the message from the next measurement.
            this.miStartTime = Environment.TickCount;
        }

        /// <summary>
        /// Record the time since the last differencing in milliseconds.
        /// </summary>
        /// <param name="text">A description of the subject you are comparing the differencing of.</param>
        internal void WriteDifference(string text)
        {
            // Unlike the overload with an ID, this one does not restart the timer again after
            // building the message, so that work counts toward the next difference.
            string sDifference = Difference;
            if (this.mbDisplayDebugText)
            {
                System.Text.StringBuilder myBuilder = new System.Text.StringBuilder();
                if ((text != null) && (text.Length > 0))
                    myBuilder.AppendFormat("{0}:", text);
                myBuilder.AppendFormat("Difference:{0}", sDifference);
                if (this.DelayDifferences)
                    this.mDifferences.Add(myBuilder.ToString());
            }
        }

        /// <summary>
        /// Mark the instant a method starts running in order to pair this with the running task.
        /// </summary>
        /// <param name="text">A description of the subject you are comparing the differencing of.</param>
        /// <param name="bShowStartMessage"></param>
        internal void MarkStart(string text, bool bShowStartMessage)
        {
            // A null text keeps the previous start text, while an empty string replaces it.
            if (text != null)
                this.msStartText = text;
            // The start instant uses UtcNow, which is independent of the TickCount timer used by
            // Difference.
            this.mdtStartTime = System.DateTime.UtcNow;
        }

        /// <summary>
        /// Mark the instant a method starts running in order to pair this with the running task.
        /// </summary>
        /// <param name="text">A description of the subject you are comparing the differencing of.</param>
        internal void MarkStart(string text)
        {
            MarkStart(text, true);
        }

        /// <summary>
        /// Mark the instant a method stops running.
        /// </summary>
        internal void MarkEnd()
        {
        }



        /// <summary>
        /// Flag whether differences are recorded.
        /// </summary>
        internal bool DisplayDebugText
        {
            get
            {
                return this.mbDisplayDebugText;
            }
            set
            {
                this.mbDisplayDebugText = value;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Differencing how long a method takes to run with multiple calls
        /// can be made easier with the time stored here.
        /// </summary>
        protected Int32 miStartTime = 0;
        /// <summary>
        /// Flag that indicates whether to record differences.
        /// </summary>
        protected bool mbDisplayDebugText = false;



        /// <summary>
        /// Flag whether WriteDifference should store its messages in a
        /// list for retrieval at a later time.
        /// </summary>
        protected bool mbDelayDifferences = true;

        /// <summary>
        /// When code execution begins within a method, this records a text identifier for that code block.
        /// </summary>
        protected String msStartText = String.Empty;



        /// <summary>
        /// When code execution begins within a method, this records the time.
        /// </summary>
        protected DateTime mdtStartTime = System.DateTime.UtcNow;

        /// <summary>
        /// The list of times calculated by calls to Difference.
        /// </summary>
        protected List<string> mDifferences = new List<string>();
        #endregion
    }
    #endregion
}
