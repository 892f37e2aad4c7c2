using System;

namespace OSIsoft.AN 
{
    /// <summary>
    /// Error codes are negative and grouped by range; zero means no error. Keep new codes inside
    /// their group's band.
    /// </summary>
    public enum ANExceptionID : int
    {
        /// <summary>
        /// Generic AN Error.  Non - specific.
        /// </summary>
        E_GenericError = -1,
        E_None = 0,

        /// <summary>
        /// Notification exception codes
        /// </summary>
        EN_GenericNotificationError = -2,
        EN_NotificationCannotBeNull	= -3,
        EN_AnalysisCannotBeNull	= -4,
        EN_AnalysisNotConfigured = -5,
        EN_ContactCannotBeNull	= -6,

        /// <summary>
        /// Analysis exception codes -1xxxx
        /// </summary>
        EA_GenericAnalysisError = -10000,


        /// <summary>
        /// Time exception codes -2xxxx
        /// </summary>
        ET_GenericTimeError = -20000,


        /// <summary>
        /// Object exception codes -6xxxx
        /// </summary>
        EO_GenericError = -60000,

        /// <summary>
        /// Warning range exception codes -10xxxx
        /// </summary>
        W_GenericWarningStart = -100000,
    }
}
