/*
 * Call states as bit flags; combined values add them, e.g. 14 = CancelFlag 8 + Complete 2 +
 * HasErrors 4.
 */
namespace PISDKCommon;


public enum CallStatusConstants
{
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
    csCancelCompleteWithErrors = 14,
    csFailedToComplete = 16
}
