using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The result the recalculation worker hands back when one of its tasks is done: the task, its
    /// error text (if any) and what the analysis service answered.
    /// </summary>
    internal class RecalculationAsyncWorkerArguments
    {
        public RecalculationAsyncWorkerTaskType TaskType { get; set; }

        public string Error { get; set; }

        public bool HasError => !string.IsNullOrEmpty(Error);

        public ANValidatedRecalculationSetList RecalculationSetList { get; set; }

        public int QueueCount { get; set; }

        public QueueAnalysesForRecalculationResponse QueueResponse { get; set; }

        public CancelRecalculationResponse CancelResponse { get; set; }
    }
}
