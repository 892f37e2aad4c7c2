using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Notification {
  /// <summary>
  /// Represents results returned from the execution of a Notification
  /// </summary>
  [Serializable]
  public class AFNotificationContentResults : Collection<AFNotificationContentResult>, IAFTrace {
    /// <summary>
    /// Initializes a new <c>AFNotificationContentResults</c> based on an <c>AFNotification</c>.
    /// </summary>
    /// <param name="notification">The notification for which to build the results.</param>
    public AFNotificationContentResults( AFNotification notification ) {
      // A null notification gives an empty collection with Guid.Empty IDs; the name, description
      // and target getters then return empty strings.
      if ( notification != null ) {
        Notification = notification;
        // A non-null notification must have a Database and a PISystem; both are read without a
        // null check.
        DatabaseID = notification.Database.ID;
        SystemID = notification.PISystem.ID;
        // create a result for every content of the notification
        foreach ( var content in notification.Contents ) {
          // One result per content, in the order of notification.Contents. Each starts with a null
          // Value and IsUpdated false, so the first UpdateResults evaluates every one.
          Add( new AFNotificationContentResult( content ) );
        }
      }

      // Both constructors set the comparer; the indexer and Contains(Guid) depend on it.
      _comparer = EqualityComparer<Guid>.Default;
    }

    // copy constructor
    internal AFNotificationContentResults( AFNotificationContentResults results ) {
      // Copies the header fields only, not the items; FilterResults adds the results it keeps.
      DatabaseID = results.DatabaseID;
      SystemID = results.SystemID;
      EscalationLevel = results.EscalationLevel;
      NotificationInstanceID = results.NotificationInstanceID;
      _notificationState = results.NotificationState;
      ContactID = results.ContactID;
      StartTime = results.StartTime;
      EndTime = results.EndTime;
      TriggerTime = results.TriggerTime;
      Notification = results.Notification;
      Priority = results.Priority;
      _comparer = EqualityComparer<Guid>.Default;
    }

    #region Trace

    /// <summary>
    /// Logs a message with the indicated trace level to the PI Notification Trace
    /// </summary>
    /// <param name="level">Trace level.</param>
    /// <param name="message">Trace message.</param>
    public void TraceEvent( AFTraceSwitchLevel level, string message ) {
      if ( Notification != null && !Notification.IsDeleted ) {
        Notification.TraceEvent( level, message );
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
      if ( Notification != null && !Notification.IsDeleted ) {
        Notification.TraceEvent( level, format, args );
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
      if ( Notification != null && !Notification.IsDeleted ) {
        Notification.TraceEvent( level, message, durationInMilliseconds );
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
    /// Returns if the PINotificationTrace level is set.
    /// </summary>
    /// <param name="level">PINotificationTrace level wanted to check.</param>
    /// <returns>Returns a bool wheter the level is on.</returns>
    public bool IsTraced( AFTraceSwitchLevel level ) {
      return AFTrace.IsTraced( level, Notification );
    }

    #endregion

    /// <summary>
    /// The contact for which this AFNotificationContentResults is for.
    /// </summary>
    public Guid ContactID { get; set; }

    /// <summary>
    /// The internal database identifier for the cached notification instance state.
    /// </summary>
    public int NotificationInstanceID { get; set; }

    /// <summary>
    /// The escalation level for the calculated results.
    /// </summary>
    public int EscalationLevel { get; set; }

    /// <summary>
    /// Storage for the notification state.
    /// </summary>
    private string _notificationState;

    /// <summary>
    /// The state of the notification.
    /// </summary>
    public string NotificationState {
      get { return AFObject.NonNullString( _notificationState ); }
      set { _notificationState = value; }
    }

    /// <summary>
    /// Gets the name of the notification.
    /// </summary>
    public string NotificationName {
      get {
        if ( Notification == null ) {
          return string.Empty;
        }
        return Notification.Name;
      }
    }

    /// <summary>
    /// Gets the description of the notification.
    /// </summary>
    /// <value>The description.</value>
    public string NotificationDescription {
      get {
        if ( Notification == null ) {
          return string.Empty;
        }
        return Notification.Description;
      }
    }

    /// <summary>
    /// Gets the unique ID of the notification.
    /// </summary>
    public Guid NotificationUniqueID {
      get {
        if ( Notification == null ) {
          return Guid.Empty;
        }
        return Notification.ID;
      }
    }

    /// <summary>
    /// The start time of the notification.
    /// </summary>
    public AFTime StartTime { get; set; }

    /// <summary>
    /// The ending time of the notification.
    /// </summary>
    public AFTime EndTime { get; set; }

    /// <summary>
    /// The trigger time of the notification.
    /// </summary>
    public AFTime TriggerTime { get; set; }

    /// <summary>
    /// The System ID for which these results correspond to.
    /// </summary>
    public Guid SystemID { get; set; }

    /// <summary>
    /// The Database ID for which these results correspond to.
    /// </summary>
    public Guid DatabaseID { get; set; }

    /// <summary>
    /// Indicates which element or attribute has triggered this notification.
    /// This property will be empty for notifications without an analysis or target.
    /// </summary>
    public string Target {
      get {
        // A target is reported only when the notification has both an Analysis and a Target. An
        // element target gives its path, any other target its ToString text.
        if ( Notification != null && ( Notification.Analysis != null ) && ( Notification.Target != null ) ) {
          var targetElement = Notification.Target as AFElement;

          if ( targetElement != null ) {
            return targetElement.GetPath();
          }
          return Notification.Target.ToString();
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Gets or sets the priority of the notification that triggered these results.  May be null if notification has no priority.
    /// </summary>
    public string Priority { get; set; }

    /// <summary>
    /// Filters out the results for a particualar contact.
    /// </summary>
    /// <param name="contact">the contact for which to filter results.</param>
    /// <returns>an <see cref="AFNotificationContentResults"/> object filtered for the specified contact.</returns>
    public AFNotificationContentResults FilterResults( AFNotificationContact contact ) {
      // Starts with the same header data and no results.
      var newResults = new AFNotificationContentResults( this );

      // Go through each result
      foreach ( var result in this ) {
        // For all content results, see if it's contacts list matches ours
        var contacts = result.Content.NotificationContacts;
        // A content with a null or empty contact list is left out of every filtered set, so it
        // reaches no contact. Each result's Content must be non-null.
        if ( ( contacts != null ) && ( contacts.Count > 0 ) ) {
          if ( contacts.Contains( contact ) ) {
            // The same result instance is added, not a copy, so a Value set through the filtered
            // set also shows in this one.
            newResults.Add( result );
          }
        }
      }
      return newResults;
    }

    /// <summary>
    /// Adds results from an <see cref="AFCase"/> to the <c>AFNotificationContentResults"/> based on matching the 
    /// attribute on the notification content with the <c>AFCaseResult</c> of the <c>AFCase</c>.
    /// </summary>
    /// <param name="afcase">The <see cref="AFCase"/> from which to add the results.</param>
    public void AddResults( AFCase afcase ) {
      if ( afcase == null ) {
        return;
      }

      foreach ( AFNotificationContentResult result in Items ) {
        // Only attribute-type contents take values from the case; the rest are left to
        // UpdateResults.
        if ( result.Content.ContentType == AFNotificationContentType.AFAttribute ) {
          // The content's attribute holds a reference to another attribute, and that attribute's
          // ID is the key into the case results. A value that is not an AFAttribute is skipped.
          var attribute = result.Content.Attribute.GetValue().Value as AFAttribute;
          if ( ( attribute != null ) && afcase.Results.Contains( attribute.ID ) ) {
            result.Value = afcase.Results[attribute].Value;
            // Marked as updated so a later UpdateResults keeps the case value instead of
            // evaluating the content again.
            result.IsUpdated = true;
          }
        }
      }
    }

    /// <summary>
    /// Updates the results if there if any results contain stale Eventframe search results.
    /// </summary>
    public void UpdateResults() {
      foreach ( AFNotificationContentResult result in Items ) {
        // Each result gets this collection as context for its evaluation.
        result.Update( this );
      }
    }

    /// <summary>
    /// Retrieves the <c>AFNotificationContentResult</c> for a particular <see cref="AFNotificationContent"/>.
    /// </summary>
    /// <param name="id">The uniqueID of the <c>AFNotificationContent</c> for which to lookup the result.</param>
    public AFNotificationContentResult this[Guid id] {
      get {
        // Linear scan. The first result whose content ID matches wins, and null is returned when
        // none matches. Each result's Content must be non-null.
        foreach ( AFNotificationContentResult result in Items ) {
          if ( _comparer.Equals( result.Content.ID, id ) ) {
            return result;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Searches for a <see cref="AFNotificationContentResult"/> this collection by its <see cref="AFNotificationContent.ID"/>.
    /// </summary>
    /// <param name="id">The id of the <c>AFNotificationContentResult</c> to be found.</param>
    /// <returns><c>true</c> if a result with the specified id is found in the collection; otherwise, <c>false</c>.</returns>
    public bool Contains( Guid id ) {
      // Same match rule as the indexer, so this returns true when this[id] would return a result.
      foreach ( AFNotificationContentResult result in Items ) {
        if ( _comparer.Equals( result.Content.ID, id ) ) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Gets and sets the <c>AFNotification</c> corresponding to these results.
    /// </summary>
    internal AFNotification Notification { get; set; }

    IEqualityComparer<Guid> _comparer;
  }
}
