/*
 * Stages of a preview run, ending in Completed, Error or Cancelled; Unknown is the zero default.
 */
namespace OSIsoft.AN.UI
{
    internal enum ANPreviewProgressStatus
    {
        Unknown,
        RetrievingEvents,
        Calculating,
        Completed,
        Error,
        Cancelled
    }
}
