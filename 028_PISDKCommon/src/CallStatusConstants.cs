/*
 * Defines the call states an asynchronous status can report, as bit flags: 1 in progress, 2
 * complete, 4 errors, 8 cancel, 16 failed.
 */
namespace PISDKCommon {
    public enum CallStatusConstants : int {
        csInitial = 0,
        csInProgress = 1,
        csComplete = 2,
        csHasErrors = 4,
        csInProgressWithErrors = 5,
        csCompleteWithErrors = 6,
        csCancelFlag = 8,
        csCancelPending = 9,
        csCancelComplete = 10,
        csCancelHasErrors = 12,
        /// <summary>
        /// The cancel, complete and error flags together: 8 | 2 | 4 = 14.
        /// </summary>
        csCancelCompleteWithErrors = 14,
        csFailedToComplete = 16
    }
}
