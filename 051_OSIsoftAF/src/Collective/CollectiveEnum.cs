using System.ComponentModel;

namespace OSIsoft.AF.Collective
{
   /// <summary>
   /// See description in <see cref="AFReplicationStatus"/>.
   /// </summary>
   [TypeConverter( typeof( AFEnumConverter ) )]
   public enum AFCommunicationStatus
   {
      /// <summary>
      /// Communication between the primary and secondary is good.
      /// </summary>
      Good = 0,
      /// <summary>
      /// The primary timed out trying to contact the secondary.
      /// </summary>
      TimedOutOnPrimary = 1,
      /// <summary>
      /// The expected host name does not match the actual host name — certificate problem.
      /// </summary>
      PrimaryHostMismatch = 2,
      /// <summary>
      /// The primary failed to connect to the secondary.
      /// </summary>
      FailedToConnect = 3,
      /// <summary>
      /// The primary encountered a generic exception.
      /// </summary>
      UnknownException = 4,
      /// <summary>
      /// The primary failed to connect to the secondary because it is shut down.
      /// </summary>
      Shutdown = 5,
      /// <summary>
      /// The certificate that was provided is invalid.
      /// </summary>
      InvalidCertificate = 6
   }

   /// <summary>
   /// Assess the data synchronization status of each secondary.
   /// </summary>
   [TypeConverter( typeof( AFEnumConverter ) )]
   public enum AFReplicationStatus
   {
      /// <summary>
      /// The state of the secondary server could not be determined.
      /// </summary>
      Unknown = 0,
      /// <summary>
      /// Data synchronization has started.
      /// </summary>
      Started = 1,
      /// <summary>
      /// Data synchronization has finished successfully; the last queue element has been sent and
      /// received.
      /// </summary>
      Succeeded = 2,
      /// <summary>
      /// More data is being synchronized from the primary server.
      /// </summary>
      InProgress = 3,
      /// <summary>
      /// No data is in the queue. All data is synchronized.
      /// </summary>
      Idle = 4,
      /// <summary>
      /// An item in the queue is being resent.
      /// </summary>
      Retrying = 5,
      /// <summary>
      /// An item in the queue failed. Data synchronization of this and the following items could not
      /// continue with the current primary (source) and secondary (target)configuration.
      /// </summary>
      Failed = 6
   }

   /// <summary>
   /// Specifies the role of the secondary server.
   /// </summary>
   [TypeConverter( typeof( AFEnumConverter ) )]
   public enum AFServerRole : byte
   {
      /// <summary>
      /// The server is neither primary nor secondary.
      /// </summary>
      None = 0,
      /// <summary>
      /// The server is primary.
      /// </summary>
      Primary = 1,
      /// <summary>
      /// The server is secondary.
      /// </summary>
      Secondary = 2
   }

   /// <summary>
   /// See description in <see cref="AFReplicationStatus"/>.
   /// </summary>
   [TypeConverter( typeof( AFEnumConverter ) )]
   public enum AFSyncStatus : byte
   {
      /// <summary>
      /// Data synchronization succeeded and is no longer pending.
      /// </summary>
      Good = 0,

      /// <summary>
      /// Data synchronization failed: the primary could not complete data synchronization with the secondary.
      /// It has retried the maximum number of times. Data synchronization cannot continue until the problem is resolved.
      /// </summary>
      Failed = 3,

      /// <summary>
      /// Data synchronization is being retried.
      /// </summary>
      Retrying = 1,

      /// <summary>
      /// Data synchronization could not continue because no publisher is configured for this server.
      /// </summary>
      NoConfiguredPublisher = 4,

      /// <summary>
      /// Data synchronization could not continue because no subscriptions are configured.
      /// </summary>
      NoConfiguredSubscriptions = 2,

      /// <summary>
      /// Data synchronization could not continue because no subscriber is configured for this server.
      /// </summary>
      NoConfiguredSubscriber = 5,

      /// <summary>
      /// The snapshot server is still processing some files
      /// </summary>
      SnapshotNotReady = 6,
      /// <summary>
      /// The synchronization status is not known.
      /// </summary>
      Unknown = 255,
      // Names the UI (050) tells apart that this library has no counterpart for (new values, never aliases; the library ignores them).
      Disabled = 7,
      Idle = 8,
      None = 9,
   }
}
