using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.Notification {
  /// <summary>
  /// Represents the results associated with a particular AFNotificationContent
  /// </summary>
  public class AFNotificationContentResult : IAFTrace {
    /// <summary>
    /// Initializes a new <c>AFNotificationContentResult</c> for a particular AFNotificationContent.
    /// </summary>
    /// <param name="content">The content for which to create a result.</param>
    public AFNotificationContentResult( AFNotificationContent content ) {
      // Content may be null; DisplayName then returns an empty string and tracing goes to the
      // global AFTrace.
      Content = content;
    }

    #region Trace

    /// <summary>
    /// Logs a message with the indicated trace level to the PI Notification Trace
    /// </summary>
    /// <param name="level">Trace level.</param>
    /// <param name="message">Trace message.</param>
    public void TraceEvent( AFTraceSwitchLevel level, string message ) {
      // Output goes through the content only while it exists and is not deleted; otherwise it goes
      // to the global AFTrace.
      if ( Content != null && !Content.IsDeleted ) {
        Content.TraceEvent( level, message );
      } else {
        AFTrace.TraceEvent( level, message );
      }
    }

    /// <summary>
    /// Logs a message with the indicated trace level to the PI Notification Trace
    /// </summary>
    /// <param name="level">Trace level.</param>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceEvent( AFTraceSwitchLevel level, string format, params object[] args ) {
      // Same routing rule as the overload above.
      if ( Content != null && !Content.IsDeleted ) {
        Content.TraceEvent( level, format, args );
      } else {
        AFTrace.TraceEvent( level, format, args );
      }
    }

    /// <summary>
    /// Logs a message and duration with the indicated trace level to the PI Notification Trace
    /// </summary>
    /// <param name="level">Trace level.</param>
    /// <param name="message">Trace message.</param>
    /// <param name="durationInMilliseconds">Duration in milliseconds.</param>
    public void TraceEvent( AFTraceSwitchLevel level, string message, int durationInMilliseconds ) {
      // Same routing rule as the overload above.
      if ( Content != null && !Content.IsDeleted ) {
        Content.TraceEvent( level, message, durationInMilliseconds );
      } else {
        AFTrace.TraceEvent( level, message, durationInMilliseconds );
      }
    }

    /// <summary>
    /// Logs a message with Error level to the Notification Trace.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceError( string format, params object[] args ) {
      TraceEvent( AFTraceSwitchLevel.Error, format, args );
    }

    /// <summary>
    /// Logs a message with Warning level to the Notification Trace.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceWarning( string format, params object[] args ) {
      TraceEvent( AFTraceSwitchLevel.Warning, format, args );
    }

    /// <summary>
    /// Logs a message with Information level to the Notification Trace.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceInformation( string format, params object[] args ) {
      TraceEvent( AFTraceSwitchLevel.Information, format, args );
    }

    /// <summary>
    /// Logs a message with Summary level to the Notification Trace.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceSummary( string format, params object[] args ) {
      TraceEvent( AFTraceSwitchLevel.Summary, format, args );
    }

    /// <summary>
    /// Logs a message with Detail level to the Notification Trace.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceDetail( string format, params object[] args ) {
      TraceEvent( AFTraceSwitchLevel.Detail, format, args );
    }

    /// <summary>
    /// Logs a message with Data level to the Notification Trace.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceData( string format, params object[] args ) {
      TraceEvent( AFTraceSwitchLevel.Data, format, args );
    }

    /// <summary>
    /// Returns if the AFTraceSwitch level is set.
    /// </summary>
    /// <param name="level">AFTraceSwitch level wanted to check.</param>
    /// <returns>Returns a bool wheter the level is on.</returns>
    public bool IsTraced( AFTraceSwitchLevel level ) {
      // The notification's trace setting decides only when the content has a notification;
      // otherwise the global level applies.
      if ( Content != null && Content.Notification != null ) {
        return AFTrace.IsTraced( level, Content.Notification );
      }

      return AFTrace.IsTraced( level );
    }

    #endregion

    ///<summary>
    /// Gets or sets the <c>AFValue</c> associated with this result.
    ///</summary>
    public AFValue Value { get; set; }

    ///<summary>
    /// Gets or sets the <c>AFNotificationContent</c> with this result.
    ///</summary>
    public AFNotificationContent Content { get; set; }

    ///<summary>
    /// Retrieves the displayname associated with this content.
    ///</summary>
    public string DisplayName {
      get {
        // Empty rather than null, so callers can build messages without a null check.
        if ( Content == null ) {
          return string.Empty;
        }

        return Content.DisplayName;
      }
    }

    /// <summary>
    /// Indicates if the value of this content has been updated since its original creation.
    /// </summary>
    public bool IsUpdated { get; set; }

    /// <summary>
    /// Refreshes the outdated value of a result when its <see cref="Content"/> contains a search
    /// </summary>
    /// <param name="results">An <see cref="AFNotificationContentResults"/> that will provide context for reevaluating 
    /// the <see cref="Content"/> if its <see cref="AFNotificationContent.ContentType"/> is <see cref="AFNotificationContentType.AFEventFrameSearch"/>.</param>
    internal void Update( AFNotificationContentResults results ) {
      // The value is evaluated once and then kept while IsUpdated stays true, whether it came from
      // GetValue or from AFNotificationContentResults.AddResults. A null Value is always evaluated
      // again, so a GetValue that returns null is retried on every UpdateResults call. Content
      // must be non-null here.
      if ( Value == null || !IsUpdated ) // we do not want to re-evaluate a message if it was set by an AFCase action.
      {
        // The whole results collection is passed so the content can be evaluated against the
        // results it belongs to.
        Value = Content.GetValue( results );
        // Setting the flag makes the next Update keep this value.
        IsUpdated = true;
      }
    }
  }
}
