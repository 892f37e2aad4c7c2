/*
 * Kinds of task a recalculation worker runs; LoadAnalyses is the zero default.
 */
namespace OSIsoft.AN.UI
{
    internal enum RecalculationAsyncWorkerTaskType
    {
        LoadAnalyses,
        VerifyTimeRange,
        QueueAnalyses,
        CancelAnalyses
    }
}
