using OSIsoft.PI.Collections;
using OSIsoft.PI.Net;
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Resources;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Keeps one Stream per stream ID in two collections that must stay in step. Streams maps each
    /// ID to its Stream in order, and _core holds the same IDs in the same order for service calls.
    /// Every add and remove below touches both, Count reads _core, and GetByIndex and the indexer
    /// setter rely on matching positions. Changing one collection without the other puts Count,
    /// positions and the ID list sent to the data archive out of step.
    /// </summary>
    public class StreamList : IDisposable, IEnumerable<KeyValuePair<int, Stream>>
    {
        /// <summary>
        /// Gets a collection of asynchronous tasks that sequentially retrieve attributes for the streams in the streams list. See
        /// <see cref="StreamDirectory.GetStreamsAsync{T}(ClientChannel,IEnumerable{int},IEnumerable{StreamAttributeIdentifier},StreamFactory{T},int)"/>
        /// for more details about how the attributes are sequentially retrieved.
        /// </summary>
        /// <typeparam name="T">The type of data item retrieved by the task.</typeparam>
        /// <param name="attributes">A collection of <see cref="StreamAttributeIdentifier"/> objects that indicate the attributes to retrieve.</param>
        /// <param name="factory">A method to process the raw stream and attributes data and produce a data product of type T.</param>
        /// <param name="blockSize">The maximum number of attributes requested in each service call.</param>
        /// <returns></returns>
        public IEnumerable<Task<IEnumerable<T>>> GetAttributesAsync<T>(
            IEnumerable<StreamAttributeIdentifier> attributes,
            StreamAttributeFactory<T> factory,
            int blockSize = 10000)
        {
            // Checked eagerly, before any task is created.
            if (attributes == null) { throw new ArgumentNullException(nameof(attributes)); }

            return StreamDirectory.GetStreamsAsync(
                Channel,
                Keys,
                attributes,
                (source, attrs) => GetAttribute(source, attrs, factory),
                blockSize);
        }

        /// <summary>
        /// implements a asynchronous task that get all the the stream attributes of the streams in the StreamList.
        /// and produce a IEnumerable output splitated by the blocksize. 
        /// </summary>
        /// <typeparam name="T">The type of data items retrieved by the search. </typeparam>
        /// <param name="factory">A method that takes the stream attributes and an enumerable collection of attribute values and produces the data product.</param>
        /// <param name="blockSize">The maximum number of attributes requested in each service call.</param>
        /// <returns></returns>
        public IEnumerable<Task<IEnumerable<T>>> GetAllAttributesAsync<T>(
            StreamAttributeFactory<T> factory,
            int blockSize = 10000)
        {
            // blockSize is passed on here without the range check that GetAllAttributes makes.
            return StreamDirectory.GetStreamsWithAllAttributesAsync(Channel, Keys, (source, attrs) => GetAttribute(source, attrs, factory), blockSize);
        }

        #region instance fields

        private readonly Int32Array _core = new Int32Array();

        #endregion
        #region instance properties

        /// <summary>
        /// Implements a <see cref="Dictionary{TKey,TValue}"/> that relates each unique stream id to a
        /// <see cref="Stream"/> object. The unique stream ids in each <see cref="StreamList"/> should match the unique
        /// stream ids of PI streams that exist on the PI Data Archive.
        /// </summary>
        internal OrderedSet<Int32, Stream> Streams { get; } = new OrderedSet<Int32, Stream>();

        /// <summary>
        /// Gets a collection of the keys of the StreamList; each key is a stream id for a PI stream.
        /// </summary>
        public IList<Int32> Keys
        {
            get { return Streams.Keys; }
        }

        /// <summary>
        /// Gets a collection of stream objects that are included in this <see cref="StreamList"/>.
        /// </summary>
        public IList<Stream> Values
        {
            get { return Streams.Values; }
        }

        /// <summary>
        /// Gets the number of streams contained in this StreamList.
        /// </summary>
        public Int32 Count
        {
            // Read from _core, which matches Streams.Count only while every mutation updates both
            // collections.
            get { return _core.Count; }
        }

        /// <summary>
        /// Gets the communication channel used by the streams in this software object.
        /// </summary>
        public ClientChannel Channel
        {
            get { return _channel; }
        }

        /// <summary>
        /// Gets the stream ids of this StreamList in the form passed to service calls.
        /// </summary>
        internal Int32Array Core
        {
            // Passed as-is to the service calls, so the service receives the IDs in this list's
            // order.
            get { return _core; }
        }

        #endregion
        #region constructors

        /// <summary>
        /// Instantiates a StreamList object on a connected <see cref="ClientChannel"/>.
        /// </summary>
        /// <param name="channel">A connected <see cref="ClientChannel"/> object that the streams in the
        /// <see cref="StreamList"/> use to communicate with the PI Data Archive.</param>
        public StreamList(ClientChannel channel)
        {
            if (channel == null) { throw new ArgumentNullException(nameof(channel)); }
            _channel = channel;
        }

        /// <summary>
        /// Pre-fetches stream ids for the stream names provided.
        /// </summary>
        /// <param name="channel">A connected <see cref="ClientChannel" /> object that the streams in the
        /// <see cref="StreamList" /> use to communicate with the PI Data Archive.</param>
        /// <param name="names">The collection of PI point names.</param>
        public StreamList(ClientChannel channel, IEnumerable<String> names)
            : this(channel)
        {
            if (names == null) { throw new ArgumentNullException(nameof(names)); }

            // Names are resolved in requests of up to 10000. Unlike the Add overloads, the
            // constructors fill the collections without the same-archive check or the duplicate-ID
            // check.
            var streams = StreamDirectory.GetStreams(channel, names, 10000);

            foreach (var stream in streams)
            {
                Streams.Add(stream.ID, stream);
                _core.Add(stream.ID);
            }
        }

        /// <summary>
        /// Instantiate a StreamList object with a ClientChannel object and a collection of stream names.
        /// </summary>
        /// <param name="channel">A <see cref="ClientChannel" /> object. Queries sent to the PI Server will be 
        /// submitted over this ClientChannel.</param>
        /// <param name="streams">The collection of PI point names.</param>
        public StreamList(ClientChannel channel, IEnumerable<Stream> streams)
            : this(channel)
        {
            if (streams == null) { throw new ArgumentNullException(Nonlocalizable.Streams); }

            foreach (var stream in streams)
            {
                Streams.Add(stream.ID, stream);
                _core.Add(stream.ID);
            }
        }

        /// <summary>
        /// Initializes a new StreamList using the specified channel and key value pairs.
        /// </summary>
        /// <param name="channel">A <see cref="ClientChannel" /> object. Queries sent to the PI Server will be 
        /// submitted over this ClientChannel.</param>
        /// <param name="streams">A collection of key value pairs that represent the stream ids and stream objects
        /// used to create the new StreamList.</param>
        public StreamList(ClientChannel channel, IEnumerable<KeyValuePair<Int32, Stream>> streams)
            : this(channel)
        {
            if (streams == null) { throw new ArgumentNullException(nameof(streams)); }
            foreach (KeyValuePair<int, Stream> item in streams)
            {
                // Key and stream ID must agree, because both collections are filled from item.Key
                // while every later lookup goes by Stream.ID. A null Value fails on the ID read
                // with NullReferenceException.
                if (item.Key != item.Value.ID)
                    throw new ArgumentException(Localizable.StreamList_StreamList_inconsist_stream_ID_and_key, nameof(streams));
                Streams.Add(item.Key, item.Value);
                _core.Add(item.Key);
            }
        }

        #endregion
        #region operators

        /// <summary>
        /// Retrieves or modifies the <see cref="Stream" /> object for the specified streamID value.
        /// </summary>
        /// <param name="streamID">The streamID index.</param>
        /// <returns>The <see cref="Stream" />  object at the specified streamID index.</returns>
        public Stream this[Int32 streamID]
        {
            get { return Streams[streamID]; }
            set
            {
                Streams[streamID] = value;
                // The _core slot is found through the key's position in Streams. That only lands
                // on the right ID while both collections hold the same IDs in the same order. The
                // Streams key stays streamID, and _core takes value.ID.
                _core[Streams.IndexOf(streamID)] = value.ID;
            }
        }

        #endregion
        #region IDisposable

        /// <summary>
        /// <para>Performs tasks associated with freeing, releasing, or resetting
        /// managed resources.</para>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // An explicit Dispose leaves nothing for the finalizer to do.
            GC.SuppressFinalize(this);
        }

        #endregion
        #region IEnumerable<KeyValuePair<Int32,Stream>>

        /// <summary>
        /// Returns an enumerator that iterates through the collection using a foreach loop that uses 
        /// the generic IEnumerator<T> interface; see the .NET Framework software documentation for more 
        /// information.
        /// </summary>
        public IEnumerator<KeyValuePair<Int32, Stream>> GetEnumerator()
        {
            return Streams.GetEnumerator();
        }

        #endregion
        #region IEnumerable

        /// <summary>
        /// Returns an enumerator that iterates through the elements of a sequence using the nongeneric 
        /// IEnumerator interface; see the .NET Framework software documentation for more information.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
        #region instance methods

        /// <summary>
        /// Releases the resources used by this instance.
        /// </summary>
        ~StreamList()
        {
            // OpenDispose pattern: ensure that the managed and unmanaged code are disposed
            Dispose(false);
        }

        /// <summary>
        /// <para>Releases resources before the instance is returned to the memory management system.</para>
        /// </summary>
        /// <param name="disposing">Specifies whether it's a dispose or a finalize call.</param>
        protected virtual void Dispose(Boolean disposing)
        {
            // A second Dispose call returns at once.
            if (_disposed)
            {
                return;
            }
            // The finalizer passes false, so _core, a managed object that may already have been
            // finalized, is disposed only from an explicit Dispose. _channel is neither
            // disconnected nor disposed here.
            if (disposing)
            {
                _core.Dispose();
            }
            _disposed = true;
        }

        /// <summary>
        /// Gets a <see cref="Stream" />  object at the specified streamID index.
        /// </summary>
        /// <param name="streamID">The stream id at which to retrieve the <see cref="Stream" />.</param>
        /// <param name="stream">When this method returns, the <see cref="Stream" /> at the specified streamID index if
        /// it is contained in the list; otherwise, null.</param>
        /// <returns>True if the specified streamID is found in this StreamList, otherwise false.</returns>
        public Boolean TryGetValue(Int32 streamID, out Stream stream)
        {
            return Streams.TryGetValue(streamID, out stream);
        }

        /// <summary>
        /// Determines if the specified streamID value already exists in this <see cref="StreamList" />.
        /// </summary>
        /// <param name="streamID">The streamID attribute to check for.</param>
        /// <returns>Returns true if this <see cref="StreamList" /> already contains the streamID, otherwise it returns false.</returns>
        public Boolean ContainsKey(Int32 streamID)
        {
            return Streams.ContainsKey(streamID);
        }

        /// <summary>
        /// Adds a stream to the streamList only if the server and channel conditions
        /// are met.
        /// </summary>
        /// <param name="stream">The <see cref="Stream" />  to add to this instance.</param>
        public void Add(Stream stream)
        {
            if (stream == null) { throw new ArgumentNullException(nameof(stream)); }
            // Both this list and the stream must report a service UID. CompareChannel then decides
            // whether they reach the same data archive.
            if (!_channel.TryGetServiceUid(out var uid))
            { throw new InvalidOperationException("StreamList is not connected to a data archive"); }
            if (!stream.Channel.TryGetServiceUid(out var streamUid)) { throw new ArgumentException(Localizable.StreamList_Add_object_is_not_connected_to_a_data_archive, nameof(stream)); }
            if (!_channel.CompareChannel(stream.Channel))
            { throw new ArgumentException(Localizable.StreamList_Add_object_is_not_connecting_to_the_data_archive_that_StreamList_connects_to, nameof(stream)); }

            // A duplicate ID is ignored only after the connection and archive checks. A duplicate
            // from another archive therefore still throws.
            if (Streams.ContainsKey(stream.ID)) { return; }
            Streams.Add(stream.ID, stream);
            _core.Add(stream.ID);
        }

        /// <summary>
        /// Adds the specified streams to this instance.
        /// </summary>
        /// <param name="streams">The list of streams to add.</param>
        public void Add(IEnumerable<Stream> streams)
        {
            if (streams == null) { throw new ArgumentNullException(nameof(streams)); }
            foreach (var stream in streams)
            {
                // Here a duplicate ID is skipped before any check, and no connection check is
                // made. The first stream that fails CompareChannel throws, and streams added
                // before it stay in the list.
                if (Streams.ContainsKey(stream.ID)) { continue; }
                if (!_channel.CompareChannel(stream.Channel)) { throw new ArgumentException(Localizable.StreamList_Add_object_is_not_connecting_to_the_data_archive_that_StreamList_connects_to); }
                Streams.Add(stream.ID, stream);
                _core.Add(stream.ID);
            }
        }

        /// <summary>
        /// Adds streams based and populates each stream's metadata upon
        /// on a list of names.
        /// </summary>
        /// <param name="names">The list of names to add.</param>
        public void Add(IEnumerable<String> names)
        {
            if (names == null) { throw new ArgumentNullException(nameof(names)); }

            // Names are resolved in requests of up to 10000, then added through the per-stream
            // checks of Add(IEnumerable<Stream>).
            var streams = StreamDirectory.GetStreams(Channel, names, 10000);
            Add(streams);
        }

        /// <summary>
        /// Adds the specified stream IDs to this StreamList.
        /// </summary>
        /// <param name="streamIDs">The stream ID values to add.</param>
        public void Add(IEnumerable<Int32> streamIDs)
        {
            if (streamIDs == null) { throw new ArgumentNullException(Nonlocalizable.StreamIDs); }
            foreach (var streamID in streamIDs)
            {
                // Each ID becomes a new Stream on this list's channel, so the single-stream Add
                // checks run per ID and IDs already present are skipped. No attributes are fetched
                // here.
                Add(new Stream(_channel, streamID));
            }
        }

        /// <summary>
        /// Removes the specified stream from this instance.
        /// </summary>
        /// <param name="stream">The <see cref="Stream" /> to remove.</param>
        public void Remove(Stream stream)
        {
            if (stream == null) { throw new ArgumentNullException(Nonlocalizable.Stream); }
            if (!_channel.TryGetServiceUid(out var uid)) { throw new InvalidOperationException("StreamList is not connected to a data archive"); }
            if (!stream.Channel.TryGetServiceUid(out var streamUid)) { throw new ArgumentException(Localizable.StreamList_Add_object_is_not_connected_to_a_data_archive, Nonlocalizable.Stream); }
            // Remove compares the two service UIDs directly, whereas Add uses CompareChannel.
            if (!uid.Equals(streamUid)) { throw new ArgumentException(Localizable.StreamList_Add_object_is_not_connecting_to_the_data_archive_that_StreamList_connects_to, Nonlocalizable.Stream); }

            // Removal is by ID, so any Stream object carrying that ID removes the cached one.
            Streams.Remove(stream.ID);
            _core.Remove(stream.ID);
        }

        /// <summary>
        /// Removes the specified streams from this instance.
        /// </summary>
        /// <param name="streams">The list of streams to remove.</param>
        public void Remove(IEnumerable<Stream> streams)
        {
            if (streams == null) { throw new ArgumentNullException(Nonlocalizable.Streams); }
            foreach (var stream in streams)
            {
                Remove(stream);
            }
        }

        /// <summary>
        /// Removes the Streams from this instance by Stream name.
        /// </summary>
        /// <param name="names">The list of stream names to remove.</param>
        public void Remove(IEnumerable<String> names)
        {
            if (names == null) { throw new ArgumentNullException(Nonlocalizable.Names); }

            // The map is built once from the current Values. ToDictionary throws ArgumentException
            // if two streams in the list share a name ignoring case. Names not in the list are
            // skipped.
            var map = Values.ToDictionary(stream => stream.Name, stream => stream, StringComparer.OrdinalIgnoreCase);

            foreach (var name in names)
            {
                Stream stream;
                if (map.TryGetValue(name, out stream))
                {
                    var key = stream.ID;
                    Streams.Remove(key);
                    _core.Remove(key);
                }
            }
        }

        /// <summary>
        /// Removes the specified square-bracketed list of Streams from this instance.
        /// </summary>
        /// <param name="streamIDs">The list of stream IDs to remove.</param>
        public void Remove(IEnumerable<Int32> streamIDs)
        {
            if (streamIDs == null) { throw new ArgumentNullException(Nonlocalizable.StreamIDs); }
            foreach (var streamID in streamIDs)
            {
                Remove(streamID);
            }
        }

        /// <summary>
        /// Removes the specified Stream name from this instance.
        /// </summary>
        /// <param name="name">The stream name to remove.</param>
        public void Remove(String name)
        {
            if (name == null) { throw new ArgumentNullException(Nonlocalizable.Name); }
            // Single throws InvalidOperationException when no stream, or more than one, has this
            // name ignoring case. Remove(IEnumerable<String>) silently skips unknown names
            // instead.
            var streamID = Values.Single(stream => stream.Name.Equals(name, StringComparison.OrdinalIgnoreCase)).ID;
            Remove(streamID);
        }

        /// <summary>
        /// Removes the Stream with the specified streamID from this instance.
        /// </summary>
        /// <param name="streamID">The stream id for the stream to remove from this list.</param>
        public void Remove(Int32 streamID)
        {
            Streams.Remove(streamID);
            _core.Remove(streamID);
        }

        /// <summary>
        /// Gets a stream at the specified index in the stream list.
        /// </summary>
        /// <param name="index">The zero-based index number.</param>
        /// <returns>The stream at the specified index.</returns>
        public Stream GetByIndex(Int32 index)
        {
            // The index is a position in the same order as Keys, Values and Core.
            return Streams.GetAtIndex(index);
        }

        #endregion

        private static VariantTableTable GetCreateStreamsPackage(ClientChannel channel, IDictionary<string, IDictionary<StreamAttributeIdentifier, object>> definitions, out IDictionary<string, object> errors)
        {
            // errors is always a new collection, possibly empty and never null, so callers merge
            // it without a null check.
            errors = new SortedList<string, object>();
            VariantTableTable table = new VariantTableTable();
            foreach (var pair in definitions)
            {
                // Initialize an empty VariantTable per PI point object. Always close a VariantTable once all data has been added.
                // This pair.Value (a Dictionary) contains the keys of which PI point attribute to set and the values provided by
                // the user. This is our internal representation of the PI point objects attributes (and optional future attribute).

                using (VariantTable pair0 = new VariantTable())
                {
                    // errors0 stays null until the first failure, so null here means the point is
                    // clean.
                    IDictionary<string, object> errors0 = null;

                    // Both defaults apply unless the caller supplies that attribute; the switch
                    // below clears these flags.
                    bool addPointSource = true;
                    bool addClassName = true;

                    // Attempts to coerce the user's provided values to the appropriate type if possible. Otherwise an InvalidCastException
                    // is thrown and we continue on to the next input KeyValuePair<StreamAttributeIdentifier, object>. If any errors were
                    // found, we break out of the foreach loop and add the errors to our Dictionary<string, object> collection with the
                    // PI point name as the key and a Dictionary<string, object> with the exception as the value. The Dictionary
                    // key will be the NativeAttributeName when an error is encountered.
                    foreach (var item in pair.Value)
                    {

                        // For each keyvaluepair in the provided dictionary of StreamAttributeIdentifiers and their values, this switch
                        // statement checks to see if the user provided any of the optional attributes (all are currently optional).
                        // If these optional attributes are provided, then no default values will be used when setting the PI point object.

                        switch (item.Key.Attribute)
                        {
                            // This runs before coercion, so a supplied ClassName or PointSource
                            // suppresses its default even if the value then fails to coerce. Such
                            // a point is dropped anyway, since any error keeps it out of table.
                            case StreamAttribute.ClassName:
                                addClassName = false;
                                break;
                            case StreamAttribute.PointSource:
                                addPointSource = false;
                                break;
                        }

                        try
                        {
                            //coerce to required type
                            var value = item.Key.CoerceType(item.Value);

                            pair0.AddStreamSearch(item.Key, value);
                            Version minVersion;
                            // The value has already been added to pair0 here. Recording the
                            // version error makes errors0 non-null, so the whole point is still
                            // left out of table.
                            if (item.Key.Attribute == StreamAttribute.Future && !channel.ServerVersion.SupportFutureData(out minVersion))
                            {
                                if (errors0 == null) { errors0 = new SortedList<string, object>(); }
                                errors0.Add(item.Key.NativeAttributeName, new PIVersionNotSupportedException("Server version does not support future tags", minVersion));
                            }
                        }
                        catch (Exception ex)
                        {
                            // If any errors were found, add them to the errors0 dictionary object. At the end of this for loop,
                            // if errors0 is not null (ie it has been constructed), then this object will be added to the errors
                            // dictionary of type Dictionary<string, object> as the errors for the overall PI point object.

                            if (errors0 == null)
                            {
                                errors0 = new SortedList<string, object>();
                            }
                            errors0.Add(item.Key.NativeAttributeName, new InvalidCastException(Localizable.StreamAttributeTypeCoercionError, ex));
                        }
                    }


                    // A point goes into table only when every attribute coerced and passed the
                    // future-data version check. Otherwise none of its attributes are sent. errors
                    // then gets one entry per point name, holding that point's exceptions keyed by
                    // NativeAttributeName.
                    if (errors0 == null)
                    {
                        //for new streams, point class for default is classic and point source is M

                        if (addClassName)
                        {
                            pair0.Add(BasePointAttribute.PointClassName, Nonlocalizable.DefaultPointClass);
                        }
                        if (addPointSource)
                        {
                            pair0.Add(BasePointAttribute.PointSource, Nonlocalizable.DefaultPointSource);
                        }


                        // Our VariantTable table object is ready to send the data to the service. In this case it contains rows that describe
                        // the name of the PI point that we are trying to create as well as other PI point attributes that are provided here.

                        table.Add(pair.Key, pair0);
                    }
                    else
                    {
                        errors.Add(pair.Key, errors0);
                    }
                }
            }
            // The using above disposes each pair0 on every path, including right after it was
            // handed to table.Add. The returned table goes to the caller, which disposes it in a
            // using.
            return table;
        }
        /// <summary>
        /// error codes:
        /// 0 -> success
        /// 1 -> future tag type is not supported
        /// 2 -> tag type is not valid
        /// 3 -> stream name is not set
        /// 4 -> strem name is not unique
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="definitions"></param>
        /// <param name="errors"></param>
        /// <param name="nameMap"></param>
        /// <returns></returns>
        private static VariantTableTable GetEditStreamsPackage(ClientChannel channel, IDictionary<string, IDictionary<StreamAttributeIdentifier, object>> definitions, out IDictionary<string, object> errors, out IDictionary<string, string> nameMap)
        {
            // Both out collections are always created, even when no definition yields a row.
            errors = new SortedList<string, object>();
            nameMap = new SortedList<string, string>();
            VariantTableTable table = new VariantTableTable();
            foreach (var pair in definitions)
            {
                // Initialize an empty VariantTable per PI point object. Always close a VariantTable once all data has been added.
                // This pair.Value (a Dictionary) contains the keys of which PI point attribute to set and the values provided by
                // the user. This is our internal representation of the PI point objects attributes (and optional future attribute).

                using (VariantTable pair0 = new VariantTable())
                {
                    IDictionary<string, object> errors0 = null;


                    // Attempts to coerce the user's provided values to the appropriate type if possible. Otherwise an InvalidCastException
                    // is thrown and we continue on to the next input KeyValuePair<StreamAttributeIdentifier, object>. If any errors were
                    // found, we break out of the foreach loop and add the errors to our Dictionary<string, object> collection with the
                    // PI point name as the key and a Dictionary<string, object> with the exception as the value. The Dictionary
                    // key will be the NativeAttributeName when an error is encountered.
                    foreach (var item in pair.Value)
                    {
                        try
                        {
                            //coerce to required type

                            var value = item.Key.CoerceType(item.Value);
                            pair0.AddStreamSearch(item.Key, value);
                            Version minVersion;
                            if (item.Key.Attribute == StreamAttribute.Future && !channel.ServerVersion.SupportFutureData(out minVersion))
                            {
                                if (errors0 == null) { errors0 = new SortedList<string, object>(); }
                                errors0.Add(item.Key.NativeAttributeName, new PIVersionNotSupportedException("Server version does not support future tags", minVersion));
                            }
                            if (item.Key.Attribute == StreamAttribute.NewTag)
                            {
                                // Maps the caller's name to the requested new name, using ToString
                                // on the raw value rather than the coerced one. The entry is made
                                // even if another attribute of the same point fails later, though
                                // such a point never reaches table.
                                nameMap.Add(pair.Key, item.Value.ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            // If any errors were found, add them to the errors0 dictionary object. At the end of this for loop,
                            // if errors0 is not null (ie it has been constructed), then this object will be added to the errors
                            // dictionary of type Dictionary<string, object> as the errors for the overall PI point object.

                            if (errors0 == null)
                            {
                                errors0 = new SortedList<string, object>();
                            }
                            errors0.Add(item.Key.NativeAttributeName, new InvalidCastException(Localizable.StreamAttributeTypeCoercionError, ex));
                        }
                    }


                    if (errors0 == null)
                    {
                        // A point with no attributes has nothing to send, so it is reported as an
                        // ArgumentException instead of going to the service. The create package
                        // needs no such check because it always adds the class name and point
                        // source defaults unless the caller supplied them.
                        if (pair0.Count == 0)
                        {
                            errors.Add(pair.Key, new ArgumentException(Localizable.NoAttributesSpecified));
                        }
                        else
                        {
                            // Our VariantTable table object is ready to send the data to the service. In this case it contains rows that describe
                            // the name of the PI point that we are trying to create as well as other PI point attributes that are provided here.

                            table.Add(pair.Key, pair0);
                        }
                    }
                    else
                    {
                        errors.Add(pair.Key, errors0);
                    }
                }
            }
            return table;
        }
        /// <summary>
        /// After a create or edit, copies the future, step and point type values from definitions
        /// onto the matching local Stream objects. The returned list then shows them without
        /// another attribute query.
        /// </summary>
        private void Update(IDictionary<string, IDictionary<StreamAttributeIdentifier, object>> definitions, StreamOperationStatus status)
        {
            var future = StreamAttributes.FutureAttribute;
            var step = StreamAttributes.StepAttribute;
            var pointType = StreamAttributes.PointTypeAttribute;

            Version supportedVersion;
            var serverSupportsFuture = Channel.ServerVersion.SupportFutureData(out supportedVersion);

            // status.Warnings is null when there are none. Otherwise streams whose name has a
            // warning keep their cached attributes.
            foreach (var stream in status.Warnings == null ? Values : Values.Where(s => !status.Warnings.ContainsKey(s.Name)))
            {
                IDictionary<StreamAttributeIdentifier, object> attributes;
                // Only streams whose current Name is a key in definitions are touched.
                if (definitions.TryGetValue(stream.Name, out attributes))
                {
                    //get future
                    object value;
                    // IsFuture is set only when the server supports future data. On other servers
                    // the package step already reported that attribute as an error.
                    if (serverSupportsFuture && attributes.TryGetValue(future, out value))
                    {
                        // definitions still hold the caller's raw objects, so each value is
                        // coerced again before conversion. A coercion failure here is thrown out
                        // of Update.
                        value = future.CoerceType(value);
                        stream.IsFuture = Convert.ToBoolean(value);
                    }
                    //get step
                    if (attributes.TryGetValue(step, out value))
                    {
                        value = step.CoerceType(value);
                        stream.IsStep = Convert.ToBoolean(value);
                    }
                    //get typical
                    if (attributes.TryGetValue(pointType, out value))
                    {
                        value = pointType.CoerceType(value);
                        stream.Type = (PointType)value;
                    }
                }
            }
        }

        /// <summary>
        /// Create a list of streams with specified common literal PI Point attribute values. The PI Points created are named by the names argument.
        /// </summary>
        /// <param name="channel">A <see cref="ClientChannel"/> that will be used by the <see cref="StreamList"/> to make PI Data Archive api calls to the PI Data Archive..</param>
        /// <param name="names">A list of names for the PI Points that will be created. Only the Point.Name literal will be set for each.</param>
        /// <param name="status">A <see cref="StreamOperationStatus"/> that contains the operation status of each Stream</param>
        /// <returns><see cref="StreamList"/> of streams</returns>
        public static StreamList CreateStreams(ClientChannel channel, IEnumerable<String> names, out StreamOperationStatus status)
        {
            if (channel == null) { throw new ArgumentNullException(Nonlocalizable.Channel); }
            if (names == null) { throw new ArgumentNullException(Nonlocalizable.Names); }
            var tempDef = new SortedList<StreamAttributeIdentifier, object>();

            // An empty attribute dictionary means each point is created with only the default
            // class name and point source.
            return CreateStreams(channel, names, tempDef, out status);
        }

        /// <summary>
        /// Create a list of streams with specified literal PI Point attribute values. The PI Points created are named by the names argument.
        /// </summary>
        /// <param name="channel">A <see cref="ClientChannel"/> that will be used by the <see cref="StreamList"/> to make PI Data Archive api calls to the PI Data Archive..</param>
        /// <param name="names">A list of names for the PI Points that will be created. Only the Point.Name literal will be set for each.</param>
        /// <param name="definition">Dictionary containing PI Point <see cref="StreamAttributeIdentifier"/> as the Key and the literal attribute value as the Value</param>
        /// <param name="status">A <see cref="StreamOperationStatus"/> that contains the operation status of each Stream</param>
        /// <returns><see cref="StreamList"/> of streams</returns>
        public static StreamList CreateStreams(ClientChannel channel, IEnumerable<String> names, IDictionary<StreamAttributeIdentifier, object> definition, out StreamOperationStatus status)
        {
            if (channel == null) { throw new ArgumentNullException(Nonlocalizable.Channel); }
            if (names == null) { throw new ArgumentNullException(Nonlocalizable.Names); }
            if (definition == null) { throw new ArgumentNullException(Nonlocalizable.Definition); }

            var tempDef = new SortedList<string, IDictionary<StreamAttributeIdentifier, object>>();
            var tempErr = new Dictionary<string, object>();

            foreach (var name in names)
            {
                try
                {
                    // tempDef.Add throws for a null name or a repeated name. That name is recorded
                    // under FatalError in tempErr and skipped. Every accepted name shares this
                    // same definition dictionary instance.
                    tempDef.Add(name, definition);
                }
                catch (Exception ex)
                {
                    var errors = new Dictionary<string, object> { { Nonlocalizable.FatalError, ex } };
                    tempErr.Add(name, errors);
                    continue;
                }
            }
            var list = CreateStreams(channel, tempDef, out status);
            // Per-name input errors are merged after the service results, so names rejected above
            // still show up in status.
            status.AddOrMerge(tempErr);
            return list;
        }


        private static StreamOperationStatus CreateStreams(OperationHandle handle, IDictionary<string, IDictionary<StreamAttributeIdentifier, object>> definitions)
        {
            IDictionary<string, object> errors;

            // The package method converts a collection of PI points with their mapped values provided by the notation in
            // "streamDefinitions" into a VariantTableTable format that the CreatePoints method understands. The method also returns
            // empty (or null) errors in the case that the package parsed correctly and errors with any errors found parsing the
            // package.
            using (VariantTableTable table = GetCreateStreamsPackage(handle.Channel, definitions, out errors))
            {
                // Every definition failed packaging. No service call is made, and the status
                // carries only the packaging errors.
                if (table.Count == 0) { return new StreamOperationStatus(errors); }

                // package is sent as an array of PointError objects which might contain errors which must be reported.
                IVariantTableTable createPointResults;
                // Per-point outcomes come back in createPointResults. A failure of the whole call
                // is surfaced through handle.Error and thrown before the status is built. The
                // finally below disposes the results whether or not that throw happens.
                ServiceOperationFactory.Operations.CreatePoints(handle, table, false, out createPointResults);
                try
                {
                    if (handle.Error != null)
                    { throw handle.Error; }
                    var status = new StreamOperationStatus(handle.Status.Code, createPointResults);
                    // Packaging errors for points that never reached the service are merged in, so
                    // the status covers every definition.
                    status.AddOrMerge(errors);
                    return status;
                }
                finally
                { createPointResults.Dispose(); }
            }

        }
        /// <summary>
        /// Create a list of streams with specified PI Point attribute values.
        /// </summary>
        /// <param name="channel">A <see cref="ClientChannel"/> that will be used by the <see cref="StreamList"/> to make PI Data Archive api calls to the PI Data Archive..</param>
        /// <param name="definitions">A dictionary<string, Dictionary<<see cref="StreamAttributeIdentifier"/>, object> of PI Point attributes for the PI Points containing custom PI point attribute values</param> that will be created./>
        /// <returns>A <see cref="StreamOperationStatus"/> that contains the operation status of each Stream</returns>
        public static StreamOperationStatus CreateStreams(ClientChannel channel, IDictionary<string, IDictionary<StreamAttributeIdentifier, object>> definitions)
        {
            if (channel == null) { throw new ArgumentNullException(Nonlocalizable.Channel); }
            if (definitions == null) { throw new ArgumentNullException(Nonlocalizable.Definitions); }
            // Empty definitions return an empty status without opening a handle.
            if (definitions.Count == 0) { return new StreamOperationStatus(); }
            using (OperationHandle handle = new OperationHandle(channel, PIObjectType.User, true))
            {
                return CreateStreams(handle, definitions);
            }
        }
        private void UpdateChannel(ClientChannel channel)
        {
            // Change persistent channel used by this software object for other queries later on.
            if (!ReferenceEquals(channel, _channel))
            {
                //Disconnect the old channel when the new one is replacing it
                _channel.Disconnect();
                // The old channel is already disconnected at this point, so only the new one may
                // be used from here on. Each stream in Values is repointed below to match.
                _channel = channel;

                //Update all the streams to use the new channel.
                foreach (var stream in Values)
                {
                    stream.Channel = channel;
                }
            }
        }

        /// <summary>
        /// Create a list of streams with specified PI Point attribute values.
        /// </summary>
        /// <param name="channel">A <see cref="ClientChannel"/> that will be used by the <see cref="StreamList"/> to make PI Data Archive api calls to the PI Data Archive..</param>
        /// <param name="definitions">A dictionary<string, Dictionary<<see cref="StreamAttributeIdentifier"/>, object> of PI Point attributes for the PI Points containing custom PI point attribute values</param> that will be created./>
        /// <param name="status">A <see cref="StreamOperationStatus"/> that contains the operation status of each Stream</param>
        /// <returns><see cref="StreamList"/> of streams</returns>
        public static StreamList CreateStreams(ClientChannel channel, IDictionary<string, IDictionary<StreamAttributeIdentifier, object>> definitions, out StreamOperationStatus status)
        {
            if (channel == null) { throw new ArgumentNullException(Nonlocalizable.Channel); }
            if (definitions == null) { throw new ArgumentNullException(Nonlocalizable.Definitions); }
            // Empty definitions return an empty list on the caller's channel without contacting
            // the server.
            if (definitions.Count == 0)
            {
                status = new StreamOperationStatus();
                return new StreamList(channel);
            }

            // This handle is opened without the PIObjectType.User argument that the status-only
            // overloads pass. Its Channel carries both the create call and the stream lookup
            // below.
            using (OperationHandle handle = new OperationHandle(channel, false))
            {
                status = CreateStreams(handle, definitions);
                // The collection initializer calls Add(IEnumerable<Stream>). Duplicate IDs are
                // therefore skipped, and each stream must compare equal to handle.Channel. Every
                // key in definitions is looked up, including names whose creation failed. Update
                // below skips streams that carry a warning.
                var streams = new StreamList(handle.Channel) { StreamDirectory.GetStreams(handle.Channel, definitions.Keys, 10000) };
                streams.Update(definitions, status);
                // The new list was built on handle.Channel, so the stream lookup ran over the same
                // connection as the create call. UpdateChannel then moves the list and every
                // stream in it to the caller's channel, and disconnects handle.Channel if it is a
                // different object. It runs last because GetStreams and Update above still use
                // handle.Channel.
                streams.UpdateChannel(channel);
                return streams;
            }
        }

        /// <summary>
        /// Updating existing PI Points using specified PI Point attribute values.
        /// </summary>
        /// <param name="channel">A <see cref="ClientChannel"/> that will be used by the <see cref="StreamList"/> to make PI Data Archive api calls to the PI Data Archive..</param>
        /// <param name="definitions">A dictionary<string, Dictionary<<see cref="StreamAttributeIdentifier"/>, object> of PI Point attributes for the PI Points containing custom PI point attribute values</param> that will be created./>
        /// <param name="status">A <see cref="StreamOperationStatus"/> that contains the operation status of each Stream</param>
        /// <returns><see cref="StreamList"/> of streams</returns>
        public static StreamList EditStreams(ClientChannel channel, IDictionary<string, IDictionary<StreamAttributeIdentifier, object>> definitions, out StreamOperationStatus status)
        {

            if (channel == null) { throw new ArgumentNullException(Nonlocalizable.Channel); }
            if (definitions == null) { throw new ArgumentNullException(Nonlocalizable.Definitions); }
            if (definitions.Count == 0)
            {
                status = new StreamOperationStatus();

                return new StreamList(channel);
            }
            using (OperationHandle handle = new OperationHandle(channel, false))
            {


                IEnumerable<string> updatedTags;
                status = EditStreams(handle, definitions, out updatedTags);

                var warnings = status.Warnings;
                // The collection initializer calls Add(IEnumerable<String>), which resolves the
                // names through StreamDirectory.GetStreams. updatedTags already holds the new
                // names of renamed points and leaves out names with warnings.
                var streams = new StreamList(handle.Channel) { updatedTags };
                if (warnings != null)
                {
                    // ToList takes a snapshot first, so that Remove does not change Streams while
                    // Values is still being enumerated.
                    var exclude = streams.Values.Where(stream => warnings.ContainsKey(stream.Name)).ToList();
                    exclude.ForEach(stream => streams.Remove(stream));
                }

                streams.Update(definitions, status);

                streams.UpdateChannel(channel);

                return streams;
            }

        }
        /// <summary>
        /// Updating existing PI Points using specified PI Point attribute values.
        /// </summary>
        /// <param name="channel">A <see cref="ClientChannel"/> that will be used by the <see cref="StreamList"/> to make PI Data Archive api calls to the PI Data Archive..</param>
        /// <param name="definitions">A dictionary<string, Dictionary<<see cref="StreamAttributeIdentifier"/>, object> of PI Point attributes for the PI Points containing custom PI point attribute values</param> that will be created./>
        /// <returns>A <see cref="StreamOperationStatus"/> that contains the operation status of each Stream</returns>
        public static StreamOperationStatus EditStreams(ClientChannel channel, IDictionary<string, IDictionary<StreamAttributeIdentifier, object>> definitions)
        {
            if (channel == null) { throw new ArgumentNullException(Nonlocalizable.Channel); }
            if (definitions == null) { throw new ArgumentNullException(Nonlocalizable.Definitions); }
            if (definitions.Count == 0)
            {
                return new StreamOperationStatus();
            }

            IEnumerable<string> updatedTags;
            using (OperationHandle handle = new OperationHandle(channel, PIObjectType.User, true))
            {
                return EditStreams(handle, definitions, out updatedTags);
            }
        }

        private static StreamOperationStatus EditStreams(OperationHandle handle, IDictionary<string, IDictionary<StreamAttributeIdentifier, object>> definitions, out IEnumerable<string> updatedTagNames)
        {


            IDictionary<string, string> nameMap;
            IDictionary<string, object> errors;

            // The package method converts a collection of PI points with their mapped values provided by the notation in
            // "streamDefinitions" into a VariantTableTable format that the CreatePoints method understands. The method also returns
            // empty (or null) errors in the case that the package parsed correctly and errors with any errors found parsing the
            // package.
            using (VariantTableTable table = GetEditStreamsPackage(handle.Channel, definitions, out errors, out nameMap))
            {
                // No definition produced a row. No service call is made, the caller gets an empty
                // name list, and the status holds only the packaging errors.
                if (table.Count == 0)
                {
                    updatedTagNames = new List<string>();
                    var status = new StreamOperationStatus();
                    status.AddOrMerge(errors);
                    return status;
                }

                // package is sent as an array of PointError objects which might contain errors which must be reported.
                IVariantTableTable createPointResults;
                // Same flow as create: a call-level failure is thrown from handle.Error, per-point
                // outcomes are read from the results, and the results are disposed in the finally.
                ServiceOperationFactory.Operations.EditPoints(handle, table, false, out createPointResults);
                try
                {
                    if (handle.Error != null)
                    { throw handle.Error; }
                    var status = new StreamOperationStatus(handle.Status.Code, createPointResults);
                    status.AddOrMerge(errors);
                    updatedTagNames = definitions.Keys;
                    if (status.Warnings != null)
                        updatedTagNames = updatedTagNames.Where(name => !status.Warnings.ContainsKey(name));
                    // Names are filtered against Warnings before any renaming, because the filter
                    // checks the names as the caller supplied them. Only then is each renamed
                    // point mapped to its NewTag value. Example: with definitions "A" (NewTag =
                    // "B") and "C", and a warning on "C", the result is ["B"].
                    updatedTagNames = updatedTagNames.Select(name =>
                    {
                        string mappedName;
                        return !nameMap.TryGetValue(name, out mappedName) ? name : mappedName;
                    }).ToList();
                    return status;
                }
                finally
                { createPointResults.Dispose(); }
            }


        }

        public static StreamOperationStatus DeleteStreams(ClientChannel channel, IEnumerable<String> names)
        {
            if (channel == null) { throw new ArgumentNullException(Nonlocalizable.Channel); }
            if (names == null) { throw new ArgumentNullException(Nonlocalizable.Names); }
            // Each name is used as both key and value in the table.
            using (VariantTable table = new VariantTable())
            {
                foreach (var name in names)
                {
                    table.Add(name, name);
                }
                // An empty names list returns an empty status without opening a handle.
                if (table.Count == 0) { return new StreamOperationStatus(); }
                using (OperationHandle handle = new OperationHandle(channel, PIObjectType.User, true))
                {
                    IVariantTable result;
                    ServiceOperationFactory.Operations.DeletePoints(handle, table, out result);
                    try
                    {
                        // A call-level failure is thrown from handle.Error. Otherwise per-name
                        // outcomes come from result, which the finally disposes on both paths.
                        if (handle.Error != null)
                        { throw handle.Error; }
                        return new StreamOperationStatus(handle.Status.Code, result);
                    }
                    finally
                    {
                        result.Dispose();
                    }
                }
            }


        }


        /// <summary>
        /// Gets the selected attribute of the specified stream, using the given factory to process the results.
        /// </summary>
        /// <typeparam name="T">The type of data item retrieved by the search.</typeparam>
        /// <param name="stream">The stream to look up</param>
        /// <param name="attributes">A collection of attributes to look up in the specified stream.</param>
        /// <param name="factory">An optional method to transform the attributes into the desired type.</param> 
        /// <returns></returns>
        private T GetAttribute<T>(Stream stream, IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>> attributes, StreamAttributeFactory<T> factory)
        {
            // Every attribute query refreshes the Stream already cached in this list, even when
            // factory is null. The fetched stream's ID has to be one of this list's keys for the
            // indexer to find it.
            this[stream.ID].Update(stream);
            if (factory == null) { return default(T); }
            return factory(attributes);
        }
        /// <summary>
        /// Searches streams and returns selected attributes, sorted by stream ID.
        /// </summary>
        /// <typeparam name="T">The type of data items retrieved by the search. </typeparam>
        /// <param name="factory">The method is run once for each stream matching the specified queries.
        /// The enumerable collection of attribute values is in the order they are specified in the query. The method returns
        /// type T.</param>
        /// <param name="blockSize">The maximum number of attributes requested in each service call.</param>
        /// <returns>An enumerable collection containing type T is returned by the factory you provide. </returns>
        public IEnumerable<T> GetAllAttributes<T>(
            StreamAttributeFactory<T> factory,
            int blockSize = 10000)
        {
            // This method is an iterator, so this check and every service call run only when
            // enumeration starts, not when GetAllAttributes is called.
            if (blockSize <= 0) { throw new ArgumentOutOfRangeException(nameof(blockSize)); }

            foreach (var ids in Keys.Partition(blockSize))
            {
                // Each partition of Keys gets its own StreamQueries. It is disposed before the
                // next partition starts, or when the caller leaves the foreach early, since
                // disposing the iterator runs its pending using blocks.
                using (var queries = new StreamQueries(ids))
                {
                    foreach (var stream in StreamDirectory.FindStreamsWithAllAttributes(Channel, queries, (source, attrs) => GetAttribute(source, attrs, factory), blockSize))
                    {
                        yield return stream;
                    }
                }
            }

        }


        /// <summary>
        /// Searches streams of PI points in this <see cref="StreamList"/> storted by stream ID and returns the specified attributes. 
        /// </summary>
        /// <typeparam name="T">The type of data items retrieved by the search. </typeparam>
        /// <param name="attributes">A collection of the attributes to search for.</param>
        /// <param name="factory">The method is run once for each stream matching the specified queries.
        /// The enumerable collection of attribute values is in the order they are specified in the query. The method returns
        /// type T, and takes Stream and IEnumerable&lt;KeyValuePair&lt;(StreamAttribueIdentifier, object)&gt;&gt; as arguments in that order</param>
        /// <param name="blockSize">The maximum number of attributes requested in each service call.</param>        
        /// <returns>IEnumerable&lt;T&gt;</returns>
        public IEnumerable<T> GetAttributes<T>(
            IEnumerable<StreamAttributeIdentifier> attributes,
            StreamAttributeFactory<T> factory,
            int blockSize = 10000)
        {
            // This method is not an iterator, so a null attributes fails at call time.
            if (attributes == null) { throw new ArgumentNullException(nameof(attributes)); }

            return StreamDirectory.GetStreams(Channel, Keys, attributes, (source, attrs) => GetAttribute(source, attrs, factory), blockSize);
        }


        #region instance methods PIEvent [SE-B]
        private async Task<IReadOnlyList<T>> GetArchivedEventAsync<T>(DateTime timestamp, int archiveMode, IEventFactory<T> factory)
        {
            // An empty list returns at once, before the version check and without opening a
            // handle.
            if (this.Count == 0)
            {
                return new List<T>();
            }

            // Throws PIVersionNotSupportedException when the server lacks events for multiple
            // streams. A server version for which IsDefault is true is let through.
            this.ValidateChannelForBulkPointsQuery();

            using (var handle = new AsyncOperationHandle(Channel))
            {
                MultipleStreamSingleEventQuery result;
                ServiceOperationFactory.Operations.GetPointsEvent(handle, Core, timestamp, archiveMode, out result);
                await handle.AwaitAndThrowIfError(result).ConfigureAwait(false);
                // The marshaled events are copied into a List while the handle is still open.
                return new List<T>(new EventMarshaler<T>(Channel, factory, result));
            }
        }

        /// <summary>
        /// Gets the latest event for the current Streams.
        /// </summary>
        public Task<IReadOnlyList<T>> GetCurrentEventAsync<T>(IEventFactory<T> factory)
        {
            Version minVersion;
            if (Channel.ServerVersion.SupportFutureData(out minVersion))
            {
                // On servers that support future data, the current value is read as an archive
                // event at the present UTC time. The mode is PIConstants.CurrentValueMode offset
                // by the same -2 that the mode-less archive overload passes. Other servers fall
                // back to the snapshot call.
                return GetArchivedEventAsync(DateTime.UtcNow,
                    (int)(-2 + PIConstants.CurrentValueMode), factory);
            }

            // GetEventAsync has no empty-list check, so on this path an empty list still makes a
            // snapshot call.
            return GetEventAsync(factory);
        }

        /// <summary>
        /// Get the stream's end of stream value. There will be an error in the resulting <see cref="PIEvent"/> if there is no data stored for the 
        /// stream.
        /// </summary>
        [Obsolete("Please use GetCurrentEvent with ArchiveMOde.EndOfStream")]
        public async Task<IReadOnlyList<T>> GetEndOfStreamEventAsync<T>(IEventFactory<T> factory)
        {
            if (this.Count == 0)
            {
                return new List<T>();
            }

            IReadOnlyList<T> getEndOfStreamEventResult;
            Version minVersion;
            if (Channel.ServerVersion.SupportFutureData(out minVersion))
            {
                using (var handle = new AsyncOperationHandle(Channel))
                {
                    MultipleStreamSingleEventQuery result;
                    ServiceOperationFactory.Operations.GetEndOfStreamEvents(handle, Core, out result);
                    await handle.AwaitAndThrowIfError(result).ConfigureAwait(false);
                    return new List<T>(new EventMarshaler<T>(Channel, factory, result));
                }
            }
            else
            {
                getEndOfStreamEventResult = await GetEventAsync(factory).ConfigureAwait(false);

            }

            return getEndOfStreamEventResult;
        }

        /// <summary>
        /// Gets the event before the timestamp for each stream.
        /// </summary>
        /// <typeparam name="T">The type of data items supplied by the specified factory.</typeparam>
        /// <param name="timestamp">The timestamp of the event stream to retrieve.</param>
        /// <param name="factory">A method is run once for each event retrieved and the result is added to the 
        /// <see cref="PIEvent{T}.Producers"/> collection contained in each returned <see cref="PIEvent{T}"/> object. The 
        /// method returns type T.</param>
        public Task<IReadOnlyList<T>> GetArchiveEventAsync<T>(DateTime timestamp, IEventFactory<T> factory)
        {
            // -2 is passed as the raw mode. The ArchiveMode overload passes the enum's numeric
            // value unchanged.
            return GetArchivedEventAsync(timestamp, -2, factory);
        }
        /// <summary>
        /// Gets the event before the timestamp for each stream.
        /// </summary>
        /// <typeparam name="T">The type of data items supplied by the specified factory.</typeparam>
        /// <param name="timestamp">The timestamp of the event stream to retrieve.</param>
        /// <param name="mode">Archive mode.</param>
        /// <param name="factory">A method is run once for each event retrieved and the result is added to the 
        /// <see cref="PIEvent{T}.Producers"/> collection contained in each returned <see cref="PIEvent{T}"/> object. The 
        /// method returns type T.</param>
        public Task<IReadOnlyList<T>> GetArchiveEventAsync<T>(DateTime timestamp, ArchiveMode mode, IEventFactory<T> factory)
        {
            return GetArchivedEventAsync(timestamp, (int)mode, factory);
        }

        /// <summary>
        /// Get the stream's current value. There will be an error in the resulting <see cref="IReadOnlyList{PIEvent}"/> 
        /// if there is no data stored for the stream.
        /// </summary>
        public async Task<IReadOnlyList<T>> GetEventAsync<T>(IEventFactory<T> factory)
        {
            using (AsyncOperationHandle handle = new AsyncOperationHandle(Channel))
            {
                MultipleStreamSingleEventQuery result;

                ServiceOperationFactory.Operations.GetSnapshotEvents(handle, Core, out result);

                await handle.AwaitAndThrowIfError(result).ConfigureAwait(false);
                return new List<T>(new EventMarshaler<T>(Channel, factory, result));
            }
        }

        private IReadOnlyCollection<T> GetArchivedEvent<T>(DateTime timestamp, int archiveMode, IEventFactory<T> factory)
        {
            if (this.Count == 0)
            {
                return new List<T>();
            }

            this.ValidateChannelForBulkPointsQuery();

            using (var handle = new OperationHandle(Channel, PIObjectType.User, true))
            {
                MultipleStreamSingleEventQuery result;
                ServiceOperationFactory.Operations.GetPointsEvent(handle, Core, timestamp, archiveMode, out result);
                if (handle.Error != null) { throw handle.Error; }

                // Returns the marshaler itself rather than a copied List. The public callers call
                // ToList on it after this using block has already disposed the handle.
                return new EventMarshaler<T>(Channel, factory, result);
            }
        }

        private void ValidateChannelForBulkPointsQuery()
        {
            Version minVersion;
            var serverVersion = Channel.ServerVersion;
            // The same IsDefault exception applies to every version gate in this class.
            if (!serverVersion.SupportEventForBulkPoints(out minVersion) && !serverVersion.IsDefault())
            {
                throw new PIVersionNotSupportedException($"events for mulitple streams not supported on PI data archive version {serverVersion}", minVersion);
            }
        }

        private void ValidateBulkQueryParameters(BulkQueryConfiguration config)
        {
            if (config == null) { throw new ArgumentNullException(nameof(config)); }

            Version minVersion;
            var serverVersion = Channel.ServerVersion;
            if (!serverVersion.SupportBulkDataAccess(out minVersion) && !serverVersion.IsDefault())
            {
                throw new PIVersionNotSupportedException($"Bulk event retrieval not supported on PI data archive version {serverVersion}", minVersion);
            }
        }
        private void ValidateBulkEventsAtTimesParameters(BulkQueryConfiguration config)
        {
            if (config == null) { throw new ArgumentNullException(nameof(config)); }

            Version minVersion;
            var serverVersion = Channel.ServerVersion;
            if (!serverVersion.SupportBulkArchiveEventsByTimeRetrieval(out minVersion) 
                && !serverVersion.IsDefault())
            {
                throw new PIVersionNotSupportedException($"Events at times call not supported on PI data archive version {serverVersion}", minVersion);
            }
        }

        /// <summary>
        /// Gets the latest event for the current Streams. Will return an empty collection if there are no streams in the streamlist.
        /// </summary>
        /// <param name="factory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <returns>An IReadOnlyCollection that contains items of type T.</returns>
        public IReadOnlyList<T> GetCurrentEvent<T>(IEventFactory<T> factory)
        {
            // The empty check reads Streams.Count here, while the async path relies on the check
            // inside GetArchivedEventAsync.
            if (this.Streams.Count == 0)
            {
                return new List<T>();
            }
            Version minVersion;
            if (Channel.ServerVersion.SupportFutureData(out minVersion))
            {
                return GetArchivedEvent(DateTime.UtcNow,
                    (int)(-2 + PIConstants.CurrentValueMode), factory).ToList();
            }

            // Same snapshot fallback as the async version, reached only for non-empty lists.
            return GetEvent(factory);
        }

        /// <summary>
        /// Get the stream's end of stream value. There will be an error in the resulting <see cref="PIEvent"/> if there is no data stored for the 
        /// stream.
        /// </summary>
        [Obsolete("Please use GetCurrentEvent with ArchiveMOde.EndOfStream")]
        public IReadOnlyList<T> GetEndOfStreamEvent<T>(IEventFactory<T> factory)
        {
            if (this.Streams.Count == 0)
            {
                return new List<T>();
            }

            Version minVersion;
            if (Channel.ServerVersion.SupportFutureData(out minVersion))
            {
                using (OperationHandle handle = new OperationHandle(Channel, PIObjectType.User, true))
                {
                    MultipleStreamSingleEventQuery result;
                    ServiceOperationFactory.Operations.GetEndOfStreamEvents(handle, Core, out result);
                    if (handle.Error != null) { throw handle.Error; }
                    return new List<T>(new EventMarshaler<T>(Channel, factory, result));
                }
            }
            else
            {
                return GetEvent(factory);
            }
        }

        /// <summary>
        /// Gets the event before the specified timestamp.
        /// </summary>
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="timestamp">The timestamp at which to retrieve the event.</param>
        /// <param name="factory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>An IReadOnlyCollection that contains items of type T.</returns>
        public IReadOnlyList<T> GetArchiveEvent<T>(DateTime timestamp, IEventFactory<T> factory)
        {
            return GetArchivedEvent(timestamp, -2, factory).ToList();
        }
        /// <summary>
        /// Gets the event before the specified timestamp.
        /// </summary>
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="timestamp">The timestamp at which to retrieve the event.</param>
        /// <param name="mode">Archive mode.</param>
        /// <param name="factory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>An IReadOnlyCollection that contains items of type T.</returns>
        public IReadOnlyList<T> GetArchiveEvent<T>(DateTime timestamp, ArchiveMode mode, IEventFactory<T> factory)
        {
            return GetArchivedEvent(timestamp, (int)mode, factory).ToList();
        }

        /// <summary>
        /// Gets the event before the specified timestamp.
        /// </summary>
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="timestamp">The timestamp at which to retrieve the event.</param>
        /// <param name="mode">Archive mode.</param>
        /// <param name="config">The bulk query configuration values passed along with the request.</param>
        /// <param name="eventFactory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>A <see cref="BulkArchiveQuery{T}"/> instance which represents a set of parameters used for bulk archive query.</returns>
        public BulkArchiveQuery<T> GetArchiveEvent<T>(DateTime timestamp, ArchiveMode mode, BulkQueryConfiguration config, IEventFactory<T> eventFactory)
        {
            // Validation happens here when the query object is built, including the null config
            // check and the server version. The lambda runs only later, when the query produces
            // results.
            this.ValidateBulkQueryParameters(config);

            var query = new BulkArchiveQuery<T>(this,
                config,
                (results, queryArgs) =>
                {
                    return new EventMarshaler<T>(Channel, eventFactory, new BulkMultipleStreamSingleEventQueryResults(results));
                });

            query.AddSingleEventRequest(timestamp, mode);
            return query;
        }


        /// <summary>
        /// Gets the event corresponding to timestamp indicated in timestamps collection.
        /// </summary>
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="timestamps">The list of timestamps. Every timestamp corresponds to the single event time.</param>
        /// <param name="mode">Archive mode. Mode would be the same for all the timestamps mentioned in the required times collection.</param>
        /// <param name="config">The bulk query configuration values passed along with the request.</param>
        /// <param name="eventFactory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>A <see cref="BulkArchiveQuery{T}"/> instance which represents a set of parameters used for bulk archive query.</returns>
        public BulkArchiveQuery<IReadOnlyCollection<T>> GetArchiveEvents<T>(IReadOnlyList<DateTime> timestamps, ArchiveMode mode, BulkQueryConfiguration config, IEventFactory<T> eventFactory)
        {
            // config is validated before timestamps, so a null config is reported first.
            this.ValidateBulkEventsAtTimesParameters(config);

            if (timestamps == null) { throw new ArgumentNullException(nameof(timestamps)); }
            if (timestamps.Count == 0) { throw new ArgumentException(Localizable.StreamList_GetArchiveEvents_Timestamp_list_cannot_be_empty_, "timestamps"); }

            var query = new BulkArchiveQuery<IReadOnlyCollection<T>>(this,
                config,
                (results, queryArgs) => { return GetEnumerable(results, queryArgs, eventFactory); });

            // The single mode goes in a one-element array, and results come back through
            // GetEnumerable without mode keys.
            query.AddMultipleEventsRequest(timestamps, new ArchiveMode[] { mode });
            return query;
        }

        /// <summary>
        /// Gets the event corresponding to pair of indicated in timestamps and mode in their respective collection.
        /// </summary>
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="timestamps">The list of timestamps. Every timestamp corresponds to the single event time.</param>
        /// <param name="modes">Archive modes. Modes are also specified in a list, one mode for each time stamp.</param>
        /// <param name="config">The bulk query configuration values passed along with the request.</param>
        /// <param name="eventFactory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>A <see cref="BulkArchiveQuery{T}"/> instance which represents a set of parameters used for bulk archive query.</returns>
        public BulkArchiveQuery<KeyValuePair<ArchiveMode, IReadOnlyCollection<T>>> GetArchiveEvents<T>(IReadOnlyList<DateTime> timestamps, IReadOnlyList<ArchiveMode> modes, BulkQueryConfiguration config, IEventFactory<T> eventFactory)
        {
            this.ValidateBulkEventsAtTimesParameters(config);

            if (timestamps == null) { throw new ArgumentNullException(nameof(timestamps)); }
            if (timestamps.Count == 0) { throw new ArgumentException(Localizable.StreamList_GetArchiveEvents_Timestamp_list_cannot_be_empty_, "timestamps"); }
            if (modes == null) { throw new ArgumentNullException(nameof(modes)); }
            if (modes.Count == 0) { throw new ArgumentException(Localizable.StreamList_GetArchiveEvents_Archive_mode_cannot_be_empty_, "modes"); }

            var query = new BulkArchiveQuery<KeyValuePair<ArchiveMode, IReadOnlyCollection<T>>>(this,
                config,
                (results, queryArgs) => { return GetKeyValueEnumerable(results, queryArgs, modes, eventFactory); });

            // Each function result j is paired with modes[j] in GetKeyValueEnumerable.
            query.AddMultipleEventsRequest(timestamps, modes);
            return query;
        }

        private IEnumerable<IReadOnlyCollection<T>> GetEnumerable<T>(BulkArchiveQueryResults results, BulkArchiveQuery query, IEventFactory<T> factory)
        {
            var numberOfStreams = results.StreamCount;
            // Only the first end time is used for every stream and function, so EndTimes must hold
            // at least one entry.
            var endTime = query.EndTimes[0];
            var timestampComparer = new DateTimeComparer(this.Channel);
            // This is a lazy iterator that yields in stream-major order. With 3 streams and 2
            // functions the order is (s0,f0), (s0,f1), (s1,f0), (s1,f1), (s2,f0), (s2,f1): six
            // collections.
            for (int i = 0; i < numberOfStreams; i++)
            {
                for (int j = 0; j < results.FunctionCount; j++)
                {
                    var eventsView = results.CreateEventsView(i,
                        j,
                        query.HasArtificialEvent,
                        query.MaxEventCount,
                        timestampComparer.TimestampEqualityComparer,
                        endTime);

                    yield return new EventMarshaler<T>(this.Channel, factory, eventsView);
                }
            }
        }

        private IEnumerable<KeyValuePair<S, IReadOnlyCollection<T>>> GetKeyValueEnumerable<S, T>(BulkArchiveQueryResults results, BulkArchiveQuery query, IReadOnlyList<S> keys, IEventFactory<T> factory)
        {
            var numberOfStreams = results.StreamCount;
            for (int i = 0; i < numberOfStreams; i++)
            {
                for (int j = 0; j < results.FunctionCount; j++)
                {
                    var timestampComparer = new DateTimeComparer(Channel);
                    // default(DateTime) is passed as the end time here, where GetEnumerable passes
                    // the query's first end time.
                    var eventsView = results.CreateEventsView(i, j, query.HasArtificialEvent, query.MaxEventCount, timestampComparer.TimestampEqualityComparer, default(DateTime));
                    // keys[j] requires at least FunctionCount keys, one per function result.
                    yield return new KeyValuePair<S, IReadOnlyCollection<T>>(keys[j], new EventMarshaler<T>(Channel, factory, eventsView));
                }
            }
        }

        /// <summary>
        /// Gets a filtered subset of PIValues over each specified stream. Events with values that satisfy the filter expression are returned (see the progGuide for further description). NOTE: requires the PI Server supports
        /// bulk queries (version 2.2+ and GetServerCapabilities returns SupportsBulkQueries = true and will execute the query locally otherwise).
        /// </summary>        
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="startTime">The start time of the recordedvalues of the specified streams</param>
        /// <param name="endTime">The end time of the recordedvalues of the specified streams</param>
        /// <param name="maxEvents">The maximum number of recordedvalues for each specified stream</param>
        /// <param name="outside">a boolean indicating if we are searching outside of the specified time range.  The time range is still used, but the search will execute in reverse order of the time interval specified and the start value of the desired interval is dependent on the order of the two parameters (for example the end value is returned if start time before end time</param>
        /// <param name="config">The bulk query configuration values passed along with the request.</param>
        /// <param name="eventFactory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>A <see cref="BulkArchiveQuery{T}"/> instance which represents a set of parameters used for bulk archive query.</returns>
        public BulkArchiveQuery<IReadOnlyCollection<T>> GetCompressedEvents<T>(DateTime startTime, DateTime endTime, Int32 maxEvents, Boolean outside, BulkQueryConfiguration config, IEventFactory<T> eventFactory)
        {
            return GetCompressedEvents<T>(startTime, endTime, maxEvents, outside, config, eventFactory, false);
        }

        private BulkArchiveQuery<IReadOnlyCollection<T>> GetCompressedEvents<T>(DateTime startTime, DateTime endTime, Int32 maxEvents, Boolean outside, BulkQueryConfiguration config, IEventFactory<T> eventFactory, Boolean hasArtificialEvent)
        {
            // Zero is accepted here, while the by-count overloads require at least one.
            if (maxEvents < 0) { throw new ArgumentOutOfRangeException(nameof(maxEvents), Localizable.ValueNonNegative); }
            this.ValidateBulkQueryParameters(config);

            var query = new BulkArchiveQuery<IReadOnlyCollection<T>>(this,
                config,
                (results, queryArgs) => { return GetEnumerable(results, queryArgs, eventFactory); });

            query.AddCompressedEventsRequest(startTime, endTime, maxEvents, outside, hasArtificialEvent);
            return query;
        }


        /// <summary>
        /// Gets a filtered subset of PIValues over each specified stream. Events with values that satisfy the filter expression are returned (see the progGuide for further description). NOTE: requires the PI Server supports
        /// bulk queries (version 2.2+ and GetServerCapabilities returns SupportsBulkQueries = true and will execute the query locally otherwise).
        /// </summary>        
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="startTime">The start time of the recordedvalues of the specified streams</param>
        /// <param name="endTime">The end time of the recordedvalues of the specified streams</param>
        /// <param name="maxEvents">The maximum number of recordedvalues for each specified stream</param>
        /// <param name="outside">a boolean indicating if we are searching outside of the specified time range.  The time range is still used, but the search will execute in reverse order of the time interval specified and the start value of the desired interval is dependent on the order of the two parameters (for example the end value is returned if start time before end time</param>
        /// <param name="filterExpression">A string containing the filter expression.  Filter expressions are strings that specify which values to retrieve (e.g. 1101 &lt; UserInt1). Empty strings are always considered true and will select all events</param>
        /// <param name="showFiltered">A boolean that causes events that do not meet the filter criteria to be returned as excluded events.</param>        
        /// <param name="config">The bulk query configuration values passed along with the request.</param>
        /// <param name="eventFactory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>A <see cref="BulkArchiveQuery{T}"/> instance which represents a set of parameters used for bulk archive query.</returns>
        public BulkArchiveQuery<IReadOnlyCollection<T>> GetCompressedEvents<T>(DateTime startTime, DateTime endTime, Int32 maxEvents, Boolean outside, String filterExpression, Boolean showFiltered, BulkQueryConfiguration config, IEventFactory<T> eventFactory)
        {
            return GetCompressedEvents<T>(startTime, endTime, maxEvents, outside, filterExpression, showFiltered, config, eventFactory, false);
        }

        private BulkArchiveQuery<IReadOnlyCollection<T>> GetCompressedEvents<T>(DateTime startTime, DateTime endTime, Int32 maxEvents, Boolean outside, String filterExpression, Boolean showFiltered, BulkQueryConfiguration config, IEventFactory<T> eventFactory, Boolean hasArtificialEvent)
        {
            if (maxEvents < 0) { throw new ArgumentOutOfRangeException(nameof(maxEvents), Localizable.ValueNonNegative); }
            if (filterExpression == null) { throw new ArgumentNullException(nameof(filterExpression)); }
            // Whitespace-only filters are rejected. Callers wanting every event use the overload
            // without filterExpression.
            if (String.IsNullOrWhiteSpace(filterExpression)) { throw new ArgumentException(Localizable.EmptyString, nameof(filterExpression)); }
            this.ValidateBulkQueryParameters(config);
            var query = new BulkArchiveQuery<IReadOnlyCollection<T>>(this,
                config,
                (results, queryArgs) => { return GetEnumerable(results, queryArgs, eventFactory); });

            query.AddCompressedFilteredEventsRequest(startTime, endTime, maxEvents, outside, hasArtificialEvent, filterExpression, showFiltered);
            return query;
        }

        /// <summary>
        /// Gets maximum number of events, can also be limited by the PI Server. Returns compressed events starting from the specified <paramref name="startTime"/> until the maximum number of events is returned. 
        /// </summary>        
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="startTime">The start time of the desired compressed event values.</param>
        /// <param name="count">The number of events to retrieve from the PI Data Archive.</param>
        /// <param name="reverse">A boolean indicating if the event query is executed in reverse chronological order.</param>
        /// <param name="outside">a boolean indicating if we are searching outside of the specified time range.  The time range is still used, but the search will execute in reverse order of the time interval specified and the start value of the desired interval is dependent on the order of the two parameters (for example the end value is returned if start time before end time</param>  
        /// <param name="config">The bulk query configuration values passed along with the request.</param>
        /// <param name="eventFactory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>A <see cref="BulkArchiveQuery{T}"/> instance which represents a set of parameters used for bulk archive query.</returns>
        public BulkArchiveQuery<IReadOnlyCollection<T>> GetCompressedEventsByCount<T>(DateTime startTime, Int32 count, Boolean reverse, Boolean outside, BulkQueryConfiguration config, IEventFactory<T> eventFactory)
        {
            if (count < 1) { throw new ArgumentOutOfRangeException(nameof(count), Localizable.ValueGreaterThanZero); }
            // For reverse, the end is one day after PITimestamp.MinValue, which lies before
            // startTime, so the range runs backward. Otherwise the end is PITimestamp.MaxValue.
            // count becomes maxEvents with hasArtificialEvent set to true.
            var endTime = reverse ? PITimestamp.MinValue.AddDays(1) : PITimestamp.MaxValue;
            return GetCompressedEvents(startTime, endTime, count, outside, config, eventFactory, true);
        }

        /// <summary>
        /// Gets maximum number of events, can also be limited by the PI Server. Returns compressed events starting from the specified <paramref name="startTime"/> until the maximum number of events is returned. 
        /// </summary>        
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="startTime">The start time of the desired compressed event values.</param>
        /// <param name="count">The number of events to retrieve from the PI Data Archive.</param>
        /// <param name="reverse">A boolean indicating if the event query is executed in reverse chronological order.</param>
        /// <param name="outside">a boolean indicating if we are searching outside of the specified time range.  The time range is still used, but the search will execute in reverse order of the time interval specified and the start value of the desired interval is dependent on the order of the two parameters (for example the end value is returned if start time before end time</param>  
        /// <param name="filterExpression">A string containing the filter expression.  Filter expressions are strings that specify which values to retrieve (e.g. 1101 &lt; UserInt1). Empty strings are always considered true and will select all events</param>        
        /// <param name="showFiltered">A boolean that causes events that do not meet the filter criteria to be returned as excluded events.</param>        
        /// <param name="config">The bulk query configuration values passed along with the request.</param>
        /// <param name="eventFactory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>A <see cref="BulkArchiveQuery{T}"/> instance which represents a set of parameters used for bulk archive query.</returns>
        public BulkArchiveQuery<IReadOnlyCollection<T>> GetCompressedEventsByCount<T>(DateTime startTime, Int32 count, Boolean reverse, Boolean outside, String filterExpression, Boolean showFiltered, BulkQueryConfiguration config, IEventFactory<T> eventFactory)
        {
            if (count < 1) { throw new ArgumentOutOfRangeException(nameof(count), Localizable.ValueGreaterThanZero); }
            var endTime = reverse ? PITimestamp.MinValue.AddDays(1) : PITimestamp.MaxValue;
            return GetCompressedEvents(startTime, endTime, count, outside, filterExpression, showFiltered, config, eventFactory, true);
        }

        /// <summary>
        /// Gets a filtered subset of PIValues over each specified stream. Events with values that satisfy the filter expression are returned (see the progGuide for further description). NOTE: requires the PI Server supports
        /// bulk queries (version 2.2+ and GetServerCapabilities returns SupportsBulkQueries = true and will execute the query locally otherwise).
        /// </summary>        
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="eventTimes">Timestamps for of events to retrieve.</param>
        /// <param name="config">The bulk query configuration values passed along with the request.</param>
        /// <param name="eventFactory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>A <see cref="BulkArchiveQuery{T}"/> instance which represents a set of parameters used for bulk archive query.</returns>
        public BulkArchiveQuery<IReadOnlyCollection<T>> GetTimedEvents<T>(IReadOnlyList<DateTime> eventTimes, BulkQueryConfiguration config, IEventFactory<T> eventFactory)
        {
            // An empty eventTimes list is not rejected here.
            if (eventTimes == null) { throw new ArgumentNullException(nameof(eventTimes)); }
            this.ValidateBulkQueryParameters(config);

            var query = new BulkArchiveQuery<IReadOnlyCollection<T>>(this,
                config,
                (results, queryArgs) => { return GetEnumerable(results, queryArgs, eventFactory); });

            query.AddTimedEventsRequest(eventTimes);
            return query;
        }

        /// <summary>
        /// Gets a filtered subset of PIValues over each specified stream. Events with values that satisfy the filter expression are returned (see the progGuide for further description). NOTE: requires the PI Server supports
        /// bulk queries (version 2.2+ and GetServerCapabilities returns SupportsBulkQueries = true and will execute the query locally otherwise).
        /// </summary>        
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="eventTimes">Timestamps for of events to retrieve.</param>
        /// <param name="filterExpression">A string containing the filter expression.  Filter expressions are strings that specify which values to retrieve (e.g. 1101 &lt; UserInt1). Empty strings are always considered true and will select all events</param>
        /// <param name="showFiltered">A boolean that causes events that do not meet the filter criteria to be returned as excluded events.</param>        
        /// <param name="config">The bulk query configuration values passed along with the request.</param>
        /// <param name="eventFactory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>A <see cref="BulkArchiveQuery{T}"/> instance which represents a set of parameters used for bulk archive query.</returns>
        public BulkArchiveQuery<IReadOnlyCollection<T>> GetTimedEvents<T>(IReadOnlyList<DateTime> eventTimes, String filterExpression, Boolean showFiltered, BulkQueryConfiguration config, IEventFactory<T> eventFactory)
        {
            if (eventTimes == null) { throw new ArgumentNullException(nameof(eventTimes)); }
            if (filterExpression == null) { throw new ArgumentNullException(nameof(filterExpression)); }
            if (String.IsNullOrWhiteSpace(filterExpression)) { throw new ArgumentException(Localizable.EmptyString, nameof(filterExpression)); }
            this.ValidateBulkQueryParameters(config);

            var query = new BulkArchiveQuery<IReadOnlyCollection<T>>(this,
                config,
                (results, queryArgs) => { return GetEnumerable(results, queryArgs, eventFactory); });

            // The number of times is passed alongside the list itself.
            query.AddTimedFilteredEventsRequest(eventTimes, eventTimes.Count, filterExpression, showFiltered);
            return query;
        }

        /// <summary>
        /// Gets the maximum number of linearly interpolated values at the specified times. There will be at most 2000 values interpolated.
        /// If that condition does not apply, it automatically queries the PI Server, reverting to calling PIValue.Record for each timestamp
        /// if the PI Server does not support GetInterpolatedValuesByTimes.
        /// </summary>        
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="startTime">The start time to start the new stream of interpolated values.</param>
        /// <param name="endTime">The end time of all new stream of values.</param>
        /// <param name="eventCount">The number of interpolated event values that will be retrieved.</param>
        /// <param name="config">The bulk query configuration values passed along with the request.</param>
        /// <param name="eventFactory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>A <see cref="BulkArchiveQuery{T}"/> instance which represents a set of parameters used for bulk archive query.</returns>
        public BulkArchiveQuery<IReadOnlyCollection<T>> GetInterpolatedEvents<T>(DateTime startTime, DateTime endTime, Int32 eventCount, BulkQueryConfiguration config, IEventFactory<T> eventFactory)
        {
            // At least one interpolated event per stream is required.
            if (eventCount < 1) { throw new ArgumentOutOfRangeException(nameof(eventCount), Localizable.ValueGreaterThanZero); }
            this.ValidateBulkQueryParameters(config);

            var query = new BulkArchiveQuery<IReadOnlyCollection<T>>(this,
                 config,
                 (results, queryArgs) => { return GetEnumerable(results, queryArgs, eventFactory); });

            query.AddInterpolatedEventsRequest(startTime, endTime, eventCount);
            return query;
        }

        /// <summary>
        /// Gets the maximum number of linearly interpolated values at the specified times. There will be at most 2000 values interpolated.
        /// If that condition does not apply, it automatically queries the PI Server, reverting to calling PIValue.Record for each timestamp
        /// if the PI Server does not support GetInterpolatedValuesByTimes.
        /// </summary>        
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="startTime">The start time to start the new stream of interpolated values.</param>
        /// <param name="endTime">The end time of all new stream of values.</param>
        /// <param name="eventCount">The number of interpolated event values that will be retrieved.</param>
        /// <param name="filterExpression">A string containing the filter expression.  Filter expressions are strings that specify which values to retrieve (e.g. 1101 &lt; UserInt1). Empty strings are always considered true and will select all events.</param>
        /// <param name="showFiltered">A boolean that causes events that do not meet the filter criteria to be returned as excluded events.</param>        
        /// <param name="config">The bulk query configuration values passed along with the request.</param>
        /// <param name="eventFactory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>A <see cref="BulkArchiveQuery{T}"/> instance which represents a set of parameters used for bulk archive query.</returns>
        public BulkArchiveQuery<IReadOnlyCollection<T>> GetInterpolatedEvents<T>(DateTime startTime, DateTime endTime, Int32 eventCount, String filterExpression, Boolean showFiltered, BulkQueryConfiguration config, IEventFactory<T> eventFactory)
        {
            if (eventCount < 1) { throw new ArgumentOutOfRangeException(nameof(eventCount), Localizable.ValueGreaterThanZero); }
            if (filterExpression == null) { throw new ArgumentNullException(nameof(filterExpression)); }
            if (String.IsNullOrWhiteSpace(filterExpression)) { throw new ArgumentException(Localizable.EmptyString, nameof(filterExpression)); }
            this.ValidateBulkQueryParameters(config);

            var query = new BulkArchiveQuery<IReadOnlyCollection<T>>(this,
                config,
                (results, queryArgs) => { return GetEnumerable(results, queryArgs, eventFactory); });

            query.AddInterpolatedFilteredEventsRequest(startTime, endTime, eventCount, filterExpression, showFiltered);
            return query;
        }

        /// <summary>
        /// Gets the maximum number of values as defined by the maximum interval count, 5 times of that value. This method attempts to minimize the
        /// number of values returned while still preserving the max and mins over the time range. Returns in progress values if the time range
        /// includes the present time. The number of values is the interval count times 5 since the values consist of high-low-low-high-end, which
        /// can be reduced when the max/min/end values are duplicates.  NOTE: The max number of events is MaximumEventQueries multiplied by 2000.
        /// </summary>        
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="startTime">The start time to start the new stream of interpolated values.</param>
        /// <param name="endTime">The end time of all new stream of values.</param>
        /// <param name="intervalCount">The number of interpolated event values that will be retrieved.</param>        
        /// <param name="config">The bulk query configuration values passed along with the request.</param>
        /// <param name="eventFactory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>A <see cref="BulkArchiveQuery{T}"/> instance which represents a set of parameters used for bulk archive query.</returns>
        public BulkArchiveQuery<IReadOnlyCollection<T>> GetPlotEvents<T>(DateTime startTime, DateTime endTime, Int32 intervalCount, BulkQueryConfiguration config, IEventFactory<T> eventFactory)
        {
            if (intervalCount < 1) { throw new ArgumentOutOfRangeException(nameof(intervalCount), Localizable.ValueGreaterThanZero); }
            this.ValidateBulkQueryParameters(config);

            var query = new BulkArchiveQuery<IReadOnlyCollection<T>>(this,
                config,
                (results, queryArgs) => { return GetEnumerable(results, queryArgs, eventFactory); });


            // The request asks for intervalCount * 5 events together with intervalCount, so 100
            // intervals ask for 500 events. An intervalCount above 429,496,729 overflows Int32 and
            // wraps in an unchecked context.
            query.AddPlotEventsRequest(startTime, endTime, intervalCount * 5, intervalCount);
            return query;
        }

        public BulkArchiveQuery<IEnumerable<T>> GetSummaries<T>( 
            IReadOnlyList<DateTime> times, 
            IReadOnlyList<Int32> intervals,
            SummariesType summaryType, 
            CalculationBasis calcBasis, 
            Boolean reverse, 
            BulkQueryConfiguration config,
            ISummaryResultFactory<T> factory)
        {
            // Exceptions are thrown here if invalid argument are passed.
            this.ValidateSummaryParameters(times, intervals, config);

            var query = new BulkArchiveQuery<IEnumerable<T>>(this,
                config,
                (results, queryArgs) => { return results.ToSummaries(summaryType, BulkSummaryQueryType.Summary, factory); });

            query.AddSummariesRequest(summaryType, times, intervals, reverse, calcBasis);
            return query;
        }

        public BulkArchiveQuery<T> GetSummaries<T>(
            IReadOnlyList<DateTime> times,
            IReadOnlyList<Int32> intervals,
            SummariesType summaryType,
            CalculationBasis calcBasis,
            Boolean reverse,
            String filterExpression,            
            TimeSpan minSampleInterval,
            BulkQueryConfiguration config,
            ISummaryResultFactory<T> factory)
        {
            throw new NotSupportedException();
        }

        private void ValidateSummaryParameters(IReadOnlyList<DateTime> times, IReadOnlyList<Int32> intervals, BulkQueryConfiguration config)
        {
            if (config == null) { throw new ArgumentNullException(nameof(config)); }
            Version minVersion;
            var serverVersion = Channel.ServerVersion;
            if (!serverVersion.SupportBulkSummary(out minVersion) && !serverVersion.IsDefault())
            {
                throw new PIVersionNotSupportedException($"Summaries call not supported on PI data archive version {serverVersion}", minVersion);
            }

            if (times == null) { throw new ArgumentNullException(nameof(times)); }
            // The checks run in this order: config, then server version, then at least two times,
            // then at least one interval.
            if (times.Count < 2) { throw new ArgumentException(string.Format(Localizable.MinimumItemCountInList, 2), nameof(times)); }
            DateTimeExtensions.ValidateForSummaryQuery(times, nameof(times));
            if (intervals == null) { throw new ArgumentNullException(nameof(intervals)); }
            if (intervals.Count < 1) { throw new ArgumentException(string.Format(Localizable.MinimumItemCountInList, 1), nameof(intervals)); }
        }


        public BulkArchiveQuery<IEnumerable<T>> GetSummaries<T>(
            IReadOnlyList<DateTime> times,
            IReadOnlyList<Int32> intervals,
            SummariesType summaryType,
            CalculationBasis calcBasis,
            Boolean reverse,
            String filterExpression,
            BulkQueryConfiguration config,
            ISummaryResultFactory<T> factory)
        {

            this.ValidateSummaryParameters(times, intervals, config);

            if (filterExpression == null) { throw new ArgumentNullException(nameof(filterExpression)); }
            if (String.IsNullOrWhiteSpace(filterExpression)) { throw new ArgumentException(Localizable.EmptyString, nameof(filterExpression)); }


            var query = new BulkArchiveQuery<IEnumerable<T>>(this,
                config,
                (results, queryArgs) => { return results.ToSummaries(summaryType, BulkSummaryQueryType.FilteredSummary, factory); });

            // The filter window runs from the first to the last of times over recorded values,
            // with an empty interval list. First and Last are safe because validation guaranteed
            // at least two times.
            query.AddFilteredSummariesRequest(summaryType,
                times,
                intervals,
                reverse,
                calcBasis,
                filterExpression,
                SampleType.RecordedValues,
                new DateTime[] { times.First(), times.Last() },
                new List<Int32>());

            return query;
        }

        public BulkArchiveQuery<IEnumerable<T>> GetSummaries<T>(IReadOnlyList<DateTime> times,
            IReadOnlyList<Int32> intervals,
            SummariesType summaryType,
            CalculationBasis calcBasis,
            Boolean reverse,
            String filterExpression,
            IReadOnlyList<DateTime> filterTimes,
            IReadOnlyList<Int32> filterIntervals,
            BulkQueryConfiguration config,
            ISummaryResultFactory<T> factory)
        {

            this.ValidateSummaryParameters(times, intervals, config);
            // filterTimes and filterIntervals are held to the same rules as times and intervals,
            // and the server version check runs again.
            this.ValidateSummaryParameters(filterTimes, filterIntervals, config);

            if (filterExpression == null) { throw new ArgumentNullException(nameof(filterExpression)); }
            if (String.IsNullOrWhiteSpace(filterExpression)) { throw new ArgumentException(Localizable.EmptyString, nameof(filterExpression)); }

            var query = new BulkArchiveQuery<IEnumerable<T>>(this,
                config,
                (results, queryArgs) => { return results.ToSummaries(summaryType, BulkSummaryQueryType.FilteredSummary, factory); });

            query.AddFilteredSummariesRequest(summaryType,
                times,
                intervals,
                reverse,
                calcBasis,
                filterExpression,
                SampleType.Interval,
                filterTimes,
                filterIntervals);

            return query;
        }

        /// <summary>
        /// Gets the stream's current value. There will be an error in the resulting <see cref="IReadOnlyList{T}"/> if there is no data stored for the 
        /// stream.
        /// </summary>
        /// <typeparam name="T">The type returned by the processor.</typeparam>
        /// <param name="factory">The processor for the <see cref="IEventQueryResult"/> event data returned by a service call.</param>
        /// <returns>An <see cref="IReadOnlyList{T}"/> instance.</returns>
        public IReadOnlyList<T> GetEvent<T>(IEventFactory<T> factory)
        {
            using (OperationHandle handle = new OperationHandle(Channel, PIObjectType.User, true))
            {
                MultipleStreamSingleEventQuery result;
                ServiceOperationFactory.Operations.GetSnapshotEvents(handle, Core, out result);
                if (handle.Error != null) { throw handle.Error; }
                return new List<T>(new EventMarshaler<T>(Channel, factory, result));
            }
        }


        #endregion [SE-B]

        #region instance fields
        /// <summary>
        /// Set once in the constructor and replaced only by UpdateChannel.
        /// </summary>
        private ClientChannel _channel;
        private bool _disposed;
        #endregion

    }
}
