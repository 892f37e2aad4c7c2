using System;
using System.Runtime.CompilerServices;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines the update manager notification state for a stream.
    /// </summary>
    public enum EventUpdateType
    {
        /// <summary>
        /// No data was received for this update.
        /// </summary>
        None = 0,

        /// <summary>
        /// This is a snapshot value.
        /// </summary>
        Snapshot = 1,

        /// <summary>
        /// This is an archive value which was added with the <see cref="EventWriteMode.NoReplace"/> argument.
        /// </summary>
        /// <remarks>
        /// Archive_NoReplace indicates this update corresponds to an archive row which was written to the archive
        /// with an updateOption of <see cref="EventWriteMode.NoReplace"/>.
        /// </remarks>
        Archive_NoReplace = 2,

        /// <summary>
        /// This is an archive value which was added with a flag other than <see cref="EventWriteMode.NoReplace"/> or <see cref="EventWriteMode.Remove"/>.
        /// </summary>
        /// <remarks>
        /// Archive_Replace indicates this update corresponds to an archive row which was written to the archive with a updateOption different from
        /// <see cref="EventWriteMode.NoReplace"/> and <see cref="EventWriteMode.Remove"/>.
        /// The updateOption can be <see cref="EventWriteMode.Replace"/>, <see cref="EventWriteMode.ReplaceX"/> or <see cref="EventWriteMode.AppendX"/>, and <see cref="EventWriteMode.Append"/> if in a sub event
        /// and the current event matches the last event of last the update batch.
        /// 
        /// Archive_Replace means the update corresponds to an existing archive event in the archive that is replaced.
        /// The event written via the API might be  time-based compressed, so the data might be different
        /// if uncompressed events were actually inserted.
        /// </remarks>
        Archive_Replace = 3,

        /// <summary>
        /// This is an archive value which was added with the <see cref="EventWriteMode.Append"/> option.
        /// </summary>
        /// <remarks>
        /// Archive_Append indicates this update corresponds to an event at the end of the archive.
        /// </remarks>
        Archive_Append = 4,

        /// <summary>
        /// This is an archive value which was added with the <see cref="EventWriteMode.Remove"/> option.
        /// </summary>
        /// <remarks>
        /// Archive_Remove indicates this update corresponds to an archive row which was written to the archive with an 
        /// updateOption of <see cref="EventWriteMode.Remove"/>.
        /// </remarks>
        Archive_Remove = 5,

        /// <summary>
        /// This is a buffered archive value which is written via database storeAllEvents.
        /// </summary>
        /// <remarks>
        /// This value type only appears only if the client reading the update is a PI Buffer Subsystem, which ages off events from memory
        /// when they are successfully stored to the archive and the storeAllEvents DB configuration setting is enabled.
        /// Archive_StoreRecord events are ageed of when received by any other application.
        /// </remarks>
        Archive_StoreRecord = 6,

        /// <summary>
        /// This is an archive value which was caused by a pi_ArchiveShift() operation.
        /// </summary>
        /// <remarks>
        /// Archive_Shift events are activity caused by pi_ArchiveShift{Multiple}(Service)ed.
        /// The system shifts events written at the specified time to an earlier time, or if the event cannot preserve the order, it shifts the data forward.
        /// This event type is the beginning state of a three-phase operation (Archive_Shift, Archive_Append and Archive_Remove).
        /// Applications that are listening for archive changes can receive Archive_Shift, Archive_Append and Archive_Remove for individual streams.
        /// PI Analysis Service only listens for new events, so it processes only the Archive_Append events, ignoring the Archive_Shift and Archive_Remove events.
        /// </remarks>
        Archive_Shift = 7,

        /// <summary>
        /// This is a time-series data value which was added with the <see cref="EventWriteMode.AppendX"/> option.
        /// </summary>
        /// <remarks>
        /// TimeSeries_AppendDiscardEOS events indicates this update corresponds to an event at the end of the time-series data archive.
        /// </remarks>
        TimeSeries_AppendDiscardEOS = 8,

        /// <summary>
        /// This is a time-series data value which was added with the <see cref="EventWriteMode.AppendX"/> option;
        /// the end-of-stream marker is appended at the end of the table immediately thereafter this event.
        /// </summary>
        TimeSeries_AppendPersistEOS = 9,

        /// <summary>
        /// This is a time-series data value which was added with the <see cref="EventWriteMode.Append"/> option.
        /// </summary>
        /// <remarks>
        /// TimeSeries_Insert indicates this update corresponds to an event that was inserted into the time-series data archive.
        /// If the event inserted is between two other events in the time series archive, the end-of-stream marker
        /// for that event type is adjusted to be after the inserted event.
        /// The end-of-stream marker will always be the last event type for a given value type.
        /// For example, for a numeric input you might have: 105, 110, 115, EOS for 101, and numeric end-of-stream value for a string input,
        /// you would have: 105, 110, 115, EOS for 101, empty-string end-of-stream value.
        /// </remarks>
        TimeSeries_Insert = 10,

        /// <summary>
        /// This is a time-series data value which was added with the <see cref="EventWriteMode.Replace"/> option.
        /// </summary>
        /// <remarks>
        /// TimeSeries_Update events indicates this update of an event in the time-series data archive.
        /// </remarks>
        TimeSeries_Update = 11,

        /// <summary>
        /// This is a time-series data value which was deleted via the <see cref="EventWriteMode.Remove"/> option.
        /// </summary>
        /// <remarks>
        /// Finally, TimeSeries_Delete events indicates this update is a delete of an event from the time-series data archive.
        /// </remarks>
        TimeSeries_Delete = 12,

        /// <summary>
        /// This is a time-series data value which was replaced with the <see cref="EventWriteMode.ReplaceX"/> option.
        /// </summary>
        /// <remarks>
        /// Each Update consists of an older value Update (TimeSeries_UpdateSpecifiedOld) and a new value Update (TimeSeries_UpdateSpecifiedNew).
        /// The older value will see TimeSeries_UpdateSpecifiedOld updates and the newer value will see TimeSeries_UpdateSpecifiedNew updates.
        ///
        /// This update type is specifically used to indicate the update using the older value stream, which would correspond to the PI Analysis Service writing
        /// belatedEventCorrection of updateBelatedAnalyses.
        /// </remarks>
        TimeSeries_UpdateSpecifiedOld = 13,

        /// <summary>
        /// This is a stream of time-series data values which was replaced with the <see cref="EventWriteMode.ReplaceX"/> option.
        /// </summary>
        /// <remarks>
        /// Each Update consists of an older value Update (TimeSeries_UpdateSpecifiedOld) and a new value Update (TimeSeries_UpdateSpecifiedNew).
        /// The older value will see TimeSeries_UpdateSpecifiedOld updates and the newer value will see TimeSeries_UpdateSpecifiedNew updates.
        /// 
        /// This update type is specifically used to indicate the update using the newer value stream, which would correspond to the PI Analysis Service writing
        /// belatedEventCorrection of updateBelatedAnalyses.
        /// </remarks>
        TimeSeries_UpdateSpecifiedNew = 14,

        /// <summary>
        /// This is a time-series data value stream which has had events deleted via the <see cref="EventWriteMode.Remove"/> option.
        /// </summary>
        /// <remarks>
        /// TimeSeries_RangeDelete events indicates this update is a delete of more than one event from the time-series data archive.
        /// </remarks>
        TimeSeries_RangeDelete = 15,

        /// <summary>
        /// This is an invalid value update which indicates an unknown value type was encountered or an unknown update type was specified.
        /// </summary>
        Unknown = 16,

        /// <summary>
        /// The names the AF SDK's data pipes use. Archive and snapshot pipes: Update (a snapshot
        /// event), NoDataEvent (added without replacing), Replace (replaced), Autoarchive (appended
        /// to the archive), Delete (removed).
        /// </summary>
        Update = Snapshot,

        NoDataEvent = Archive_NoReplace,

        Replace = Archive_Replace,

        Autoarchive = Archive_Append,

        Delete = Archive_Remove,

        /// <summary>
        /// Time-series pipes: an append that discards (Insert) or keeps (Rollover) the previous
        /// end of stream, the old (Update) and new (Replace) event of an update of a given
        /// event, a deletion, and the insert, update and range deletion of archived events.
        /// </summary>
        PreviousTimeInsert = TimeSeries_AppendDiscardEOS,

        PreviousTimeRollover = TimeSeries_AppendPersistEOS,

        PreviousTimeUpdate = TimeSeries_UpdateSpecifiedOld,

        PreviousTimeReplace = TimeSeries_UpdateSpecifiedNew,

        PreviousTimeDelete = TimeSeries_Delete,

        AutoTimeStampArchive = TimeSeries_Insert,

        AutoTimeStampUpdate = TimeSeries_Update,

        AutoTimeStampRange = TimeSeries_RangeDelete,
    }

    /// <summary>
    /// Defines the options for sending event values to the data archive.
    /// </summary>
    public enum EventWriteMode
    {
        /// <summary>
        /// An unknown option; the mode may not exist in the current version of the API.
        /// </summary>
        /// <remarks>
        /// Attempts to pass this value to override event mode setting will fail with PI_SDK_UNKNOWN_UPDATE_OPTION.
        /// </remarks>
        Unknown = -1,

        /// <summary>
        /// Insert new events, keeping any existing events at the same time.
        /// </summary>
        NoReplace = 0,

        /// <summary>
        /// Any event at the same time as an event to be inserted (written) is not replaced, but
        /// the timestamp is adjusted forward by one second.
        /// </summary>
        Append = 1,

        /// <summary>
        /// Update or insert events, replacing existing events with the same timestamp.
        /// </summary>
        Replace = 2,

        /// <summary>
        /// Replace all existing archive events between the earliest and latest events being written.
        /// </summary>
        ReplaceX = 3,
       
        /// <summary>
        /// Remove (delete) events between the earliest and latest events being written, inclusive. 
        /// The value sent is ignored.
        /// </summary>
        /// <remarks>
        /// At PI Data Archive 3.2 and above, it is recommended to use pi_DeleteRange().
        /// </remarks>
        Remove = 4,

        /// <summary>
        /// If the first event timestamp is not the same as any existing events in the data archive,
        /// append all the events after that point in the archive, removing any existing events in the path.
        /// </summary>
        /// <remarks>
        /// If the first event timestamp is not found in the data archive, it is treated as with EventWriteMode.ReplaceX.
        /// If the first event timestamp exists in the data archive, then any archive event values that already exist
        /// for that timestamp are ignored and are not replaced; they are atomically removed and rewritten after the first
        /// event timestamp. Preceding events, if any, are never removed. This mode is the only mode that can append to
        /// the end of the time-series data archive if the PI Data Archive determines that it is possible and can avoid synchronizing the archive.
        /// </remarks>
        AppendX = 5,

        /// <summary>
        /// The names the AF SDK uses for these modes: Insert adds even where an event exists at
        /// the time (Append), InsertWithoutCompression skips compression (AppendX), ReplaceOnly
        /// replaces only an existing event (ReplaceX).
        /// </summary>
        Insert = Append,

        InsertWithoutCompression = AppendX,

        ReplaceOnly = ReplaceX,
    }
}
