namespace OSIsoft.AF;

/// <summary>
/// Represents the status of a long running operation that may also
/// accepts user feedback. Commonly used with IAFProgress.
/// </summary>
public enum AFProgressStatus
{
    /// <summary>
    /// The operation is in progress.
    /// </summary>
    InProgress,

    /// <summary>
    /// Some operations failed, and the failure may be fatal
    /// to the entire operation.
    /// </summary>
    HasError,

    /// <summary>
    /// The operation is complete.
    /// </summary>
    Complete,

    /// <summary>
    /// Some operations failed, but failures are not
    /// fatal to the entire operation.
    /// </summary>
    CompleteWithErrors,

    /// <summary>
    /// The operation was cancelled.
    /// </summary>
    Canceled,

    /// <summary>
    /// The operation failed, and continuing with the operation
    /// could leave the system errors.
    /// </summary>
    PromptForContinue,

    /// <summary>The operation is starting.</summary>
    Starting,
    // Names callers written against other SDK versions use.
    Done = Complete,
    Success = Complete,
    Error = HasError,
    ErrorOccurred = HasError,
    Fail = HasError,
    Fatal = HasError,
    Warning = HasError,
    Cancelled = Canceled,
    ConfirmContinue = PromptForContinue,
    RetryNeeded = PromptForContinue,
}
