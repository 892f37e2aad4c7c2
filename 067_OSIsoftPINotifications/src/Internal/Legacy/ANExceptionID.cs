using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.PINotifications.Internal.Legacy
{
    /// <summary>
    /// Suppressed because the group prefixes repeat the type's initials and are kept on purpose.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
    [SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName")]
    internal enum ANExceptionID
    {
        // Generic "General Error" reserver as -1, iCore doesn't like none, ie 0
        // Even though only positive numbers are allowed, for this case -1 substitutes for none

        E_GenericError = -1,
        /// <summary>
        /// Zero means no error; genuine codes are negative, and -1 stands in for a general error.
        /// </summary>
        E_None = 0,

        // AFNotificationException grouping
        EN_GenericNotificationError = -2,

        // List out any specific condition "Notification was null"
        EN_NotificationCannotBeNull = -3,
        /// <summary>
        /// Specific notification errors count down from -3, kept above the analysis group at
        /// -10000.
        /// </summary>
        EN_AnalysisCannotBeNull = -4,
        EN_AnalysisNotConfigured = -5,
        EN_ContactCannotBeNull = -6,

        // AFAnalysisException grouping
        EA_GenericAnalysisError = -10000,

        // AFTimeException grouping
        ET_GenericTimeError = -20000,

        // AFException grouping
        EO_GenericError = -60000,

        // NOTE: This is the cutoff.
        //       Any constant declared with a value less than or equal to W_GenericWarningStart
        //       will be considered a warning, not an error
        // A general warning number
        W_GenericWarningStart = -100000,
    }

}
