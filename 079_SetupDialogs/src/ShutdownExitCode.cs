namespace SetupDialogs
{
    /********************************************************************
     * NOTE - THIS ENUMERATION MUST STAY IN SYNC WITH THE NUMBERING INTENT OF THE SUCH
     *     NAMED ENUMERATION C++ HEADER FILE ...\Setup\Dialogs\SharedEnums.h
     *
     *********************************************************************/

    //Indicates error status in exit code from setup dialogs application
    public enum ShutdownExitCode
    {
        /// <summary>
        /// Error codes are negative and grow downward; add new ones below -12 so the native header
        /// values stay unchanged.
        /// </summary>
        ErrorCollectiveManagerUpgradeFailed = -12,
        ErrorPrimaryArchiveCannotBeFound = -11,
        ErrorUpgradesFrom370NotSupported = -10,
        ErrorInvalidInstallationDirectory = -9,
        ErrorExitingWizardWhenCancelButtonNotEnabled_SuppressDialog = -8, //This indicates something very bad happened - it's normal that the cancel button should have enabled when checkpoints were reached
        ErrorFailedToStopOneOrMoreServices = -7,
        ErrorInvalidMSIVariableSpecifiedInIniFile = -6,
        ErrorFailedToStartOneOrMoreServices_SuppressDialog = -5,
        ErrorFailedToDetermineListOfServicesToStop = -4,
        ErrorUnexpectedException = -3, //Most recent exit reason - expected to only occur rarely
        ErrorInvalidArg = -2,
        ErrorUninitialized = -1,

        /// <summary>
        /// Zero is success; the SuppressDialog suffix marks codes for which no dialog is shown.
        /// </summary>
        SuccessfullyCompletedWizard_SuppressDialog = 0, //Normal shutdown reason if you go through the whole wizard


        /************************************************************************
            * All exit codes greater than or equal to 1602 indicate that user canceled
            * wizard
            ***********************************************************************/
        CancelButtonClicked_SuppressDialog = 1602 //Normal shutdown reason if you cancel midway through
    }
}
