using System;

namespace OSISoft.PISDKDiagnostics
{
  /// <summary>
  /// The state shown by a task dialog's progress bar.
  /// </summary>
  public enum ProgressBarState : int
  {
    /// <summary>
    /// Numbering starts at 1; 0 is not a named state.
    /// </summary>
    Normal = 1,
    Error = 2,
    Paused = 3,
  }

  /// <summary>
  /// Callback invoked for task dialog notifications.
  /// </summary>
  public delegate bool TaskDialogCallback(ActiveTaskDialog taskDialog, TaskDialogNotificationArgs args, object callbackData);

  /// <summary>
  /// The common buttons a task dialog can display.
  /// </summary>
  [Flags]
  public enum TaskDialogCommonButtons : int
  {
    /// <summary>
    /// Each button is a separate bit, so buttons combine, e.g. Ok | Cancel is 9.
    /// </summary>
    None = 0,
    Ok = 1,
    Yes = 2,
    No = 4,
    Cancel = 8,
    Retry = 16,
    Close = 32,
  }

  /// <summary>
  /// The standard icons a task dialog can display.
  /// </summary>
  public enum TaskDialogIcon : uint
  {
    /// <summary>
    /// The icon values count downward from 65535. None is 0.
    /// </summary>
    None = 0u,
    Warning = 65535u,
    Error = 65534u,
    Information = 65533u,
    Shield = 65532u,
  }

  /// <summary>
  /// The notifications a task dialog sends to its callback.
  /// </summary>
  public enum TaskDialogNotification : int
  {
    /// <summary>
    /// No notification uses the value 1.
    /// </summary>
    Created = 0,
    ButtonClicked = 2,
    HyperlinkClicked = 3,
    Timer = 4,
    Destroyed = 5,
    RadioButtonClicked = 6,
    DialogConstructed = 7,
    VerificationClicked = 8,
    Help = 9,
    ExpandoButtonClicked = 10,
  }
}
