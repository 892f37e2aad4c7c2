using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Creates stream attribute lists without status values.
    /// </summary>
    public static class BackwardCompatibleObjectFactory
    {
        public static Tuples<StreamAttributeIdentifier, object> CreateStreamAttributes(IEnumerable<KeyValuePair<StreamAttributeIdentifier,object>> attributes)
        {
            // Any entry whose value is a PIStatus is dropped. Order and duplicate keys are kept as
            // given. The query is deferred and runs once, when the list below is built.
            var newAttributes = from attr in attributes
                                where !(attr.Value is PIStatus)
                                select Tuple.Create(attr.Key, attr.Value);

            // Copying into the list enumerates the source now, so later changes to attributes do
            // not affect the result.
            return new Tuples<StreamAttributeIdentifier,object>(newAttributes);
        }

        public static Tuple<Stream, Tuples<StreamAttributeIdentifier, object>> CreateStreamAndStreamAttributes(
            Stream stream, 
            IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>> attributes)
        {	
			// The stream is passed through unchanged, and only the attributes are filtered.
			var newAttributes = CreateStreamAttributes(attributes);
				
	        return Tuple.Create(stream, newAttributes);
        }
    }

    /// <summary>
    /// Provides extensions for streams.
    /// </summary>
    public static class StreamListExtensions
    {
        /// <summary>
        /// Gets the events for the specified streams.
        /// </summary>
        /// <param name="streams">Streams to return events for.</param>
        /// <param name="connection">The connection.</param>
        /// <returns>Returns the events for the specified streams.</returns>
        [Obsolete] 
        public static IReadOnlyList<Event> GetEvent(this IList<Stream> streams, ClientChannel connection)
        {
            // The StreamList is disposed after GetEvent returns, so the result must not depend on
            // the list staying open.
            using (var s = new StreamList(connection, streams))
            {
                return s.GetEvent(new DefaultEventFactory(connection));
            }
        }

        /// <summary>
        /// Gets the events for the specified streams.
        /// </summary>
        /// <param name="streams">Streams to return events for.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="contextType">Context Type.</param>
        /// <returns>
        /// Returns the events for the specified streams.
        /// </returns>
        public static DataUpdateContext<Event> GetDataUpdateContext(
            this IList<Stream> streams, 
            ClientChannel connection, 
            DataUpdateContextType contextType = DataUpdateContextType.Stream)
        {
            // The caller owns the returned context and is responsible for its lifetime. It is not
            // disposed here.
            DataUpdateContext<Event> updateContext = UpdateProvider.GetDataUpdateContext(connection, contextType, new DefaultEventFactory(connection));
            
            // Streams are registered before the context is returned, so it already covers them
            // when the caller gets it.
            updateContext.Add(streams);
            
            return updateContext;
        }

        /// <summary>
        /// Gets the streams' archived events.
        /// </summary>
        /// <param name="streams">The streams.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="mode">The mode.</param>
        /// <returns>Returns the streams' archived events.</returns>
        public static IReadOnlyList<Event> GetArchiveEvent(this IList<Stream> streams, ClientChannel connection, DateTime timestamp, ArchiveMode mode = ArchiveMode.Out)
        {
            // The StreamList is disposed after the archive call returns. The mode defaults to Out
            // when not given.
            using (var s = new StreamList(connection, streams))
            {
                return s.GetArchiveEvent(timestamp, mode, new DefaultEventFactory(connection));
            }
        }
    }

    /// <summary>
    /// A list of pairs that keeps insertion order and allows duplicate keys, unlike a dictionary.
    /// </summary>
    public class Tuples<T1,T2> : List<Tuple<T1,T2>>
    {
        public Tuples() {}
        public Tuples(IEnumerable<Tuple<T1,T2>> source) : base(source) {}

        /// <summary>
        /// This builds the tuple from the two values and appends it to the end.
        /// </summary>
        public void Add( T1 item1, T2 item2)
        {
            Add(new Tuple<T1, T2>(item1, item2));
        }
    }
}
