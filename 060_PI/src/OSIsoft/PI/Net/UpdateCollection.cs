#pragma warning disable 1591

namespace OSIsoft.PI.Net
{
    using System;
    using OSIsoft.PI.Net.UnsafeNativeMethods;

    /// <summary>
    /// Represents the container of updated events from the server.
    /// </summary>
    internal sealed class UpdateCollection : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateCollection"/> class for the specified producer and consumer.
        /// </summary>
        /// <param name="producer">The server side producer.</param>
        /// <param name="consumer">The consumer pointer.</param>
        /// <param name="clear">Indicates if the events should be removed from the back end.</param>
        /// <param name="maxCount">The max number of events this update may contain.</param>
        public UpdateCollection(UpdateProducerInfo producer, IntPtr consumer, bool clear, int maxCount)
        {
            // The native query now belongs to this instance and is freed by Dispose or the
            // finalizer; a true clear flag is passed as 1 and false as 0.
            this.Query = Update.ConstructQuery(producer.Pointer, consumer, clear ? 1 : 0, maxCount);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateCollection"/> class for the specified producer and consumer.
        /// </summary>
        /// <param name="producer">The server side producer.</param>
        /// <param name="consumer">The consumer pointer.</param>
        /// <param name="clear">Indicates if the events should be removed from the back end.</param>
        /// <param name="maxCount">The max number of events this update may contain.</param>
        /// <param name="maxRemove">The maximum number of events to remove.</param>
        public UpdateCollection(UpdateProducerInfo producer, IntPtr consumer, bool clear, int maxCount, int maxRemove)
        {
            // Same ownership as the first constructor; maxRemove caps how many events the server
            // removes, separately from how many it returns.
            this.Query = Update.ConstructQuery2(producer.Pointer, consumer, clear ? 1 : 0, maxCount, maxRemove);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateCollection"/> class for the specified producer and consumer.
        /// </summary>
        /// <param name="producer">The server side producer.</param>
        /// <param name="consumer">The consumer pointer.</param>
        /// <param name="clear">Indicates if the events should be removed from the back end.</param>
        /// <param name="qualifier">Additional data to describe the update type.</param>
        /// <param name="databaseFlag">Additional events to update in the result.</param>
        /// <param name="pending">If pending, how many pending events this update may contain (MSMQ only).</param>
        public UpdateCollection(UpdateProducerInfo producer, IntPtr consumer, bool clear, int qualifier, int databaseFlag, int pending)
        {
            // Same ownership as the first constructor; this form describes the update by qualifier
            // and database flag instead of a count.
            this.Query = Update.ConstructQuery3(producer.Pointer, consumer, clear ? 1 : 0, qualifier, databaseFlag, pending);
        }

        /// <summary>
        /// Gets the native pointer to the query result.
        /// </summary>
        public IntPtr Query { get; private set; }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="UpdateCollection"/>.
        /// </summary>
        private void ReleaseUnmanagedResource()
        {
            // Zeroing the pointer after destruction makes a second call a no-op, so Dispose
            // followed by the finalizer, or a repeated Dispose, frees the query only once.
            if (this.Query != IntPtr.Zero)
            {
                Update.DestructQuery(this.Query);
                this.Query = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Releases all the resources used by the <see cref="UpdateCollection"/>.
        /// </summary>
        public void Dispose()
        {
            // The query is released before finalization is suppressed, so if the native call
            // throws, the finalizer still remains as a fallback.
            this.ReleaseUnmanagedResource();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged resources before an instance of this class is reclaimed by garbage collection.
        /// </summary>
        ~UpdateCollection()
        {
            // The finalizer runs only when Dispose was never called, because Dispose suppresses
            // it.
            this.ReleaseUnmanagedResource();
        }

        /// <summary>
        /// Queries the operation package for this update.
        /// </summary>
        /// <returns>The operation package pointer</returns>
        /// <remarks>
        /// The operation package pointer will be freed when this update result is freed.
        /// </remarks>
        public IntPtr GetOperationPackage()
        {
            // The returned pointer is owned by the query and becomes invalid once this collection
            // is disposed, so callers must not keep it longer or free it.
            return Update.GetOperationPackage(this.Query);
        }

        /// <summary>
        /// Queries the number of events contained in this update.
        /// </summary>
        public int Count
        {
            // After disposal Query is zero, and this value comes from a native call made with a
            // zero handle.
            get { return Update.GetResultCount(this.Query); }
        }

        /// <summary>
        /// Queries the event database flag.
        /// </summary>
        /// <param name="index">The index into the event query result.</param>
        /// <returns>The event database flag.</returns>
        public int GetEventUpdateTypeAt(int index)
        {
            // Valid indexes are expected to run from 0 to Count - 1; the index is passed to the
            // native call without any check here.
            return Update.GetDatabaseFlagAt(this.Query, index);
        }

        /// <summary>
        /// Queries the deleted time range event at the specified index.
        /// </summary>
        /// <param name="index">The index into the event query result.</param>
        /// <param name="streamId">The source of the event.</param>
        /// <param name="startTime">The start time of the time range deletion.</param>
        /// <param name="endTime">The end of the time range deletion.</param>
        public void GetRangeDeleteEventAt(int index, out int streamId, out DateTime startTime, out DateTime endTime)
        {
            long rawStart;
            long rawEnd;
            // The raw times are read as .NET tick counts, 100 ns units from year 1, not as Unix
            // seconds.
            Update.GetRangeDeleteEventAt(this.Query, index, out streamId, out rawStart, out rawEnd);
            // DateTime throws ArgumentOutOfRangeException if a raw value is negative or beyond
            // DateTime.MaxValue.Ticks.
            startTime = new DateTime(rawStart, DateTimeKind.Utc);
            endTime = new DateTime(rawEnd, DateTimeKind.Utc);
        }

        /// <summary>
        /// Queries the specified update event at the specified index.
        /// </summary>
        /// <param name="index">The index into the event query result.</param>
        /// <param name="streamId">The source of the event.</param>
        /// <param name="oldEventPtr">The pointer to the old event.</param>
        /// <param name="oldValueType">The type of old value.</param>
        /// <param name="newEventPtr">The pointer to the new event.</param>
        /// <param name="newValueType">The type of new value.</param>
        public void GetUpdateSpecifiedEventsAt(int index, out int streamId, out IntPtr oldEventPtr, out PIValueType oldValueType, out IntPtr newEventPtr, out PIValueType newValueType)
        {
            byte rawOldValueType;
            byte rawNewValueType;
            Update.GetUpdateSpecifiedEventsAt(this.Query, index, out streamId, out oldEventPtr, out rawOldValueType, out newEventPtr, out rawNewValueType);
            // The byte is cast directly to the enum, so a value with no named member passes
            // through as an unnamed PIValueType.
            oldValueType = (PIValueType)rawOldValueType;
            newValueType = (PIValueType)rawNewValueType;
        }

        /// <summary>
        /// Queries the event at the specified index.
        /// </summary>
        /// <param name="index">The index into the event query result.</param>
        /// <param name="streamId">The source of the event.</param>
        /// <param name="eventPtr">The pointer to the event.</param>
        /// <param name="valueType">The type of the event value.</param>
        public void GetEventAt(int index, out int streamId, out IntPtr eventPtr, out PIValueType valueType)
        {
            byte rawType;
            Update.GetEventAt(this.Query, index, out streamId, out eventPtr, out rawType);
            // The returned event pointer is not copied, so it is only valid while this collection
            // holds its query.
            valueType = (PIValueType)rawType;
        }

        /// <summary>
        /// Queries the stream update at the specified index.
        /// </summary>
        /// <param name="index">The index to the stream update.</param>
        /// <param name="streamId">The source of the event.</param>
        /// <param name="streamName">The name of the stream.</param>
        /// <param name="updateType">The update type associated with this stream instance.</param>
        public void GetStreamUpdateAt(int index, out int streamId, out string streamName, out TableUpdateType updateType)
        {
            IntPtr rawStreamName;
            int rawUpdateType;
            Update.GetStreamUpdateAt(this.Query, index, out streamId, out rawStreamName, out rawUpdateType);
            // The native string is wrapped and disposed right after its text is read, so it is
            // released here and not by the caller.
            using (PIString temporaryString = new PIString(rawStreamName))
            {
                streamName = temporaryString.ToString();
            }

            // The server may return PI_STREAMUPDATE_NOUPDATE (0) for new stream update
            updateType = (TableUpdateType)(rawUpdateType == 0 ? (int)TableUpdateType.New : rawUpdateType);
        }

        /// <summary>
        /// Queries the digital set update at the specified index.
        /// </summary>
        /// <param name="index">The index to the stream update.</param>
        /// <param name="setId">The source of the event.</param>
        /// <param name="setName">The name of the set.</param>
        /// <param name="oldSetName">The old set name, only valid if the set was renamed.</param>
        /// <param name="updateType">The type of update.</param>
        public void GetDigitalUpdateAt(int index, out int setId, out string setName, out string oldSetName, out TableUpdateType updateType)
        {
            IntPtr rawSetName;
            IntPtr rawOldSetName;
            int rawUpdateType;
            Update.GetDigitalUpdateAt(this.Query, index, out setId, out rawSetName, out rawOldSetName, out rawUpdateType);
            using (PIString temporaryString = new PIString(rawSetName))
            {
                setName = temporaryString.ToString();
            }

            // The update type is decoded first because only a rename makes the old name
            // meaningful.
            updateType = (TableUpdateType)rawUpdateType;
            if (updateType == TableUpdateType.Rename)
            {
                // rawOldSetName is read and released only for a rename; for other update types its
                // contents are never touched.
                using (PIString temporaryString = new PIString(rawOldSetName))
                {
                    oldSetName = temporaryString.ToString();
                }
            }
            else
            {
                // Callers get null, not an empty string, when the set was not renamed.
                oldSetName = null;
            }
        }

        /// <summary>
        /// Gets the blob at the specified index.
        /// </summary>
        /// <param name="index">The index to the blob update.</param>
        /// <param name="sourceId">The source of the blob.</param>
        /// <param name="databaseFlag">The type of the blob update stored using <see cref="PIRawDataType"/>.</param>
        /// <param name="blob">The blob content.</param>
        public void GetBlobAt(int index, out int sourceId, out int databaseFlag, out byte[] blob)
        {
            IntPtr rawBlob;
            uint blobSize;
            Update.GetRawDataAt(this.Query, index, out sourceId, out databaseFlag, out rawBlob, out blobSize);
            // The size is cast from uint to int; a size of zero yields an empty array.
            blob = new byte[(int)blobSize];
            // The bytes are copied into managed memory, so the returned array stays valid after
            // this collection is disposed.
            System.Runtime.InteropServices.Marshal.Copy(rawBlob, blob, 0, blob.Length);
        }

        /// <summary>
        /// Gets the variant table pointer at the specified index.
        /// </summary>
        /// <param name="index">The index to the blob update.</param>
        /// <param name="sourceId">The source of the blob.</param>
        /// <param name="databaseFlag">The type of the blob update stored using <see cref="PIRawDataType"/>.</param>
        /// <param name="table">The variant table.</param>
        public void GetVariantTableAt(int index, out int sourceId, out int databaseFlag, out VariantTable table)
        {
            IntPtr nativeTable;
            Update.GetVariantTableAt(this.Query, index, out sourceId, out databaseFlag, out nativeTable);
            // The true flag hands the native table to the VariantTable wrapper, so the caller
            // disposes the returned table.
            table = new VariantTable(nativeTable, true);
        }
    }
}
