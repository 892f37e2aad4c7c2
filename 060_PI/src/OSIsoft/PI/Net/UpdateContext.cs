using System.Collections.Generic;
using System.Linq;

using System.Runtime.CompilerServices;
using System.Security;


namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents a table that an UpdateContext handles.
    /// </summary>
    /// <seealso cref="OSIsoft.PI.Net.UpdateContext"/>
    public abstract class BaseTableUpdate
    {
        internal int _recordID;
        internal string _recordName;
        internal TableUpdateType _updateType;

        /// <summary>
        /// Represents the ID of the record.
        /// </summary>
        /// <seealso cref="OSIsoft.PI.Net.UpdateContext"/>
        public int RecordID { get { return _recordID; } set { _recordID = value; } }

        /// <summary>
        /// Represents the name of the record.
        /// </summary>
        /// <seealso cref="OSIsoft.PI.Net.UpdateContext"/>
        public string RecordName { get { return _recordName; } set { _recordName = value; } }

        /// <summary>
        /// Represents the subsystem operation value for the record.
        /// </summary>
        /// <seealso cref="OSIsoft.PI.Net.UpdateContext"/>
        public TableUpdateType UpdateType { get { return _updateType; } set { _updateType = value; } }
    }

    /// <summary>
    /// Provides extension methods that add streams to and remove streams from the context under which
    /// events are grouped and accumulated prior to sending them to the collective in a single request.
    /// </summary>
    /// <seealso cref="OSIsoft.PI.Net.UpdateContext"/>
    public static class UpdateContextExtensions
    {
        /// <summary>
        /// Adds streams to the context.
        /// </summary>
        /// <param name="context">
        /// The context of the RPC.
        /// </param>
        /// <param name="streams">
        /// A <see cref="IEnumerable{Stream}"/> collection of streams.
        /// </param>
        /// <returns>
        /// A <see cref="OSIsoft.PI.Net.EventOperationStatus"/> value that indicates the status of the event in
        /// the context.
        /// </returns>
        /// <seealso cref="OSIsoft.PI.Net.UpdateContext"/>
        /// <seealso cref="OSIsoft.PI.Net.Stream"/>
        /// <preliminary/>
        public static EventOperationStatus Add(this UpdateContext<ICollection<Event>> context, IEnumerable<Stream> streams)
        {
            // Throws InvalidCastException if the context is not a DataUpdateContext. The other
            // extensions here cast the same way.
            return ((DataUpdateContext)context).Add(streams);
        }

        /// <summary>
        /// Adds a stream to the context.
        /// </summary>
        /// <param name="context">
        /// The context of a remote procedure call.
        /// </param>
        /// <param name="stream">
        /// A PI stream.
        /// </param>
        /// <seealso cref="OSIsoft.PI.Net.UpdateContext"/>
        /// <seealso cref="OSIsoft.PI.Net.Stream"/>
        /// <preliminary/>
        public static void Add(this UpdateContext<ICollection<Event>> context, Stream stream)
        {
            ((DataUpdateContext)context).Add(stream);
        }

        /// <summary>
        /// Removes PI streams from the context.
        /// </summary>
        /// <param name="context">
        /// The context of a RPC.
        /// </param>
        /// <param name="streams">
        /// A <see cref="IEnumerable{Stream}"/> collection of streams.
        /// </param>
        /// <returns>
        /// The status of the event in the context.
        /// </returns>
        /// <seealso cref="OSIsoft.PI.Net.Stream"/>
        /// <seealso cref="OSIsoft.PI.Net.UpdateContext"/>
        public static EventOperationStatus Remove(this UpdateContext<ICollection<Event>> context, IEnumerable<Stream> streams)
        {
            return ((DataUpdateContext)context).Remove(streams);
        }

        /// <summary>
        /// Removes a stream from the context.
        /// </summary>
        /// <param name="context">
        /// The context of a RPC.
        /// </param>
        /// <param name="stream">
        /// A PI stream.
        /// </param>
        /// <seealso cref="OSIsoft.PI.Net.Stream"/>
        /// <seealso cref="OSIsoft.PI.Net.UpdateContext"/>
        /// <preliminary/>
        public static void Remove(this UpdateContext<ICollection<Event>> context, Stream stream)
        {
            ((DataUpdateContext)context).Remove(stream);
        }
    }
}
