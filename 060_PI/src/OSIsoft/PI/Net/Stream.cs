using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    /// <summary>The most generic object that contains PI Data.</summary>
    public class Stream
    {
        /// <summary>
        /// Each cached attribute uses "unknown" as its lazy-resolve marker: null for the nullable
        /// booleans, empty or whitespace for _name, and PointType.Undefined for _type. The getters
        /// fetch from the server only while the marker is present.
        /// </summary>
        private bool?       _future;
        private String      _name;
        private bool?       _step;
        private PointType   _type;

        /// <summary>Initializes an instance of the <see cref="Stream" /> class from the specified stream identification attributes</summary>
        /// <param name="channel">The connection</param>
        /// <param name="id">The stream ID.  id == -1 if we are doing a lazy resolve of the name.</param>
        public Stream(ClientChannel channel, Int32 id)
        {
            // No validation is done. The channel is dereferenced by almost every member, and an ID
            // of -1 sends later resolves down the lookup-by-name path with an empty name.
            ID = id;
            Channel = channel;
        }

        /// <summary>Initializes an instance of the <see cref="Stream" /> class from the specified stream name.  Stream ID will be resolved from server.</summary>
        /// <param name="channel">The connection</param>
        /// <param name="name">The stream name</param>
        public Stream(ClientChannel channel, String name)
        {
            // Name validation happens before any server call, so null or blank names fail fast
            // without touching the channel.
            if(name == null)
                throw new ArgumentNullException(Resources.Nonlocalizable.Name);
            else if(String.IsNullOrWhiteSpace(name))
                throw new ArgumentException(Resources.Localizable.EmptyString, Resources.Nonlocalizable.Name);

            Channel = channel;
            // -1 is the marker Update checks to choose a directory lookup by _name instead of an
            // attribute fetch by ID. This constructor does not keep -1: the resolve below
            // overwrites ID with the server's value or throws.
            ID = -1;            // ID is a lazy resolve on demand for this case: user only passed us a name and no ID
            _name = name;

            // Do a "lazy" resolve on name
            Update(CreateException);
            // Update replaces _name with the name the server returned, so this check compares the
            // caller's name with the server's spelling under current-culture, case-insensitive
            // rules. A mismatch is reported with the same -12011 status as a failed lookup, so
            // callers see one error for "not found" and "resolved to a different name".
            if(!name.Equals(_name, StringComparison.CurrentCultureIgnoreCase))
                throw CreateException(-12011);
        }

        /// <summary>Initializes an instance of the <see cref="Stream" /> class from the specified information</summary>
        /// <param name="channel">The connection</param>
        /// <param name="id">The stream ID</param>
        /// <param name="name">The stream name</param>
        /// <param name="isFuture">Indicates whether the stream contains future data</param>
        public Stream(ClientChannel channel, Int32 id, String name, Boolean? isFuture = null) : this(channel, id)
        {
            // The this(channel, id) constructor has already stored the ID and channel. No server
            // call is made here. A null isFuture leaves the future attribute to be resolved
            // lazily, while step and type are always resolved lazily.
            if(name == null)
                throw new ArgumentNullException("name");
            else if(String.IsNullOrWhiteSpace(name))
                throw new ArgumentException(Resources.Localizable.EmptyString, "name");

            _name    = name;
            _future  = isFuture;
        }

        /// <summary>The connection</summary>
        public ClientChannel    Channel { get; internal set; }
        /// <summary>A unique identifier that exists for the lifetime of the stream</summary>
        public Int32            ID      { get; internal set; }
        /// <summary>The identifier in plain text</summary>
        public String           Name
        {
            get
            {
                // An empty or whitespace name counts as unknown. This happens only for streams
                // built from an ID alone. Reading Name then costs a server round trip and can
                // throw PIInvalidObjectException.
                if(String.IsNullOrWhiteSpace(_name))
                {
                    Update(status => new PIInvalidObjectException(new PIStatus(status, PIObjectType.Unknown).ToString(), PIObjectType.Stream)
                    {
                        StatusCode = status
                    });
                }
                return _name;
            }
            internal set
            {
                _name   = value;
            }
        }
        /// <summary>The recording method for the stream</summary>
        public PointType        Type
        {
            get
            {
                // PointType.Undefined is the "not yet resolved" marker. A stream whose server type
                // really is Undefined triggers a round trip on every read.
                if(_type == PointType.Undefined)
                {
                    Update(status => new PIInvalidObjectException(new PIStatus(status, PIObjectType.Unknown).ToString(), PIObjectType.Stream)
                    {
                        StatusCode = status
                    });
                }
                return _type;
            }
            set
            {
                _type   = value;
            }
        }
        /// <summary>Gets the .NET <see cref="System.Type"/> that corresponds to the <see cref="PointType"/></summary>
        public Type DataType
        {
            get
            {
                // Unlike Type, this reads _type directly and never resolves. Call Type first on a
                // stream created from ID alone, or an Undefined type lands here and throws. Any
                // point type missing from _dataTypes also throws.
                if(!_dataTypes.TryGetValue(_type, out Type result))
                {
                    throw new InvalidOperationException("Unknown stream data type");
                }
                return result;
            }
        }
        /// <summary>Indicates whether the stream contains future data</summary>
        public Boolean IsFuture
        {
            get
            {
                if(!_future.HasValue)
                {
                    // On servers without future-data support the answer is fixed at false with no
                    // round trip. Otherwise the attributes are resolved from the server. If the
                    // resolve leaves _future null, reading .Value throws
                    // InvalidOperationException.
                    if(!Channel.ServerVersion.SupportFutureData(out Version minimum))
                        _future = false;
                    else
                        Update(status => new PIInvalidObjectException(new PIStatus(status, PIObjectType.Unknown).ToString(), PIObjectType.Stream)
                        {
                            StatusCode = status
                        });
                }
                return _future.Value;
            }
            internal set
            {
                // Setting the flag on a server without future-data support throws, so the cached
                // value can never claim future data the server cannot hold. The minimum version
                // reported by the check goes into the exception.
                if(!Channel.ServerVersion.SupportFutureData(out Version minimum))
                    throw new PIVersionNotSupportedException("Future attribute not supported", minimum);
                _future  = value;
            }
        }
        /// <summary>Indicates whether the stream uses a step recording method</summary>
        public Boolean IsStep
        {
            get
            {
                // Null means the step attribute has not been resolved yet. After Update, .Value
                // throws InvalidOperationException if the server still gave no step value.
                if(!_step.HasValue)
                {
                    Update(status => new PIInvalidObjectException(new PIStatus(status, PIObjectType.Unknown).ToString(), PIObjectType.Stream)
                    {
                        StatusCode = status
                    });
                }
                return _step.Value;
            }
            set
            {
                _step   = value;
            }
        }
        /// <summary>The table update type, i.e. read only, insert only, etc.</summary>
        public TableUpdateType  UpdateType  { get; internal set; }

        /// <summary>Returns a <see cref="System.String" /> that represents this stream.</summary>
        /// <returns>A <see cref="System.String" /> that represents this stream.</returns>
        public override String ToString()
        {
            // Uses the Name property rather than _name, so formatting an unresolved stream
            // contacts the server and can throw.
            return (String.Format("Name: {0}; Id: {1}; Server: {2}", Name, ID, Channel.Address));
        }

        /// <summary>
        /// Fetches ID, name, point type, step and, when the server supports it, future, then merges
        /// them into this instance. createException builds the exception raised when a name lookup
        /// does not yield exactly one stream.
        /// </summary>
        private void Update(Func<Int32, PIException> createException)
        {
            var attributes = new List<StreamAttribute>
            {
                StreamAttribute.ID,
                StreamAttribute.Tag,
                StreamAttribute.PointType,
                StreamAttribute.Step
            };
            // Add Future attribute only if the server it is attached to supports future data
            if (Channel.ServerVersion.SupportFutureData(out Version minimum))
            {
                attributes.Add(StreamAttribute.Future);
            }
            var identifiers = attributes.Select(attr => StreamAttributes.GetAttributeIdentifier(attr));

            // When the ID is known, attributes are fetched by ID through GetAttributes with no
            // factory, and the returned value is not used here. The name lookup below runs only in
            // the name-only case.
            if (ID != -1)
                GetAttributes<Object>(identifiers, null);
            else
            {
                // The factory lambda returns each directory result unchanged, so streams[0] is a
                // Stream whose fields carry only the attributes asked for in identifiers. 10000 is
                // passed as the same limit argument used by GetAttributes and GetAllAttributes.
                var streams = StreamDirectory.GetStreams<Stream>(Channel, new List<String> { _name }, identifiers, (stream, attrs) => stream, 10000).ToList();

                // Anything other than exactly one match, either no stream or several streams for
                // the name, is raised through the caller's exception factory. The constructor
                // passes CreateException here, and the property getters pass a
                // PIInvalidObjectException builder.
                if(streams.Count != 1)
                    throw createException(-12011);

                Update(streams[0]);
            }
        }
        /// <summary>
        /// Merges another Stream's cached attributes into this one. ID is always overwritten. Name,
        /// step, type and future are copied only when the source actually knows them, so unresolved
        /// values in the source never erase values already cached here.
        /// </summary>
        internal void Update(Stream stream)
        {
            ID              = stream.ID;

            if(!String.IsNullOrWhiteSpace(stream._name))
                _name       = stream._name;
            if(stream._step.HasValue)
                _step       = stream._step;
            if(stream._type != PointType.Undefined)
                _type       = stream._type;
            // Set Future attribute only if the server it is attached to supports future data
            if (Channel.ServerVersion.SupportFutureData(out Version minimum))
            {
                if (stream._future.HasValue)
                    _future = stream._future;
            }
        }
        /// <summary>
        /// Wraps a server status code as a stream-typed exception. It is passed to Update as the
        /// factory for failed name lookups during construction.
        /// </summary>
        private static PIException CreateException(Int32 status)
        {
            return new PIStatus(status, PIObjectType.Stream).ToException();
        }
        /// <summary>Creates a stream in the specified PI Server with the specified attributes.</summary>
        /// <param name="channel">The PI connection in which to create the stream.</param>
        /// <param name="name">The name of the stream.</param>
        /// <param name="definition">A dictionary that contains the stream attributes.  Unspecified attributes will have the server provide defaults.</param>
        /// <returns>The <see cref="Stream" /> reference</returns>
        public static Stream CreateStream(ClientChannel channel, String name, IDictionary<StreamAttributeIdentifier, Object> definition = null)
        {
            if(channel    == null)
                throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
            if(name       == null)
                throw new ArgumentNullException(Resources.Nonlocalizable.Name);
            if(String.IsNullOrWhiteSpace(name))
                throw new ArgumentException(Resources.Localizable.StringEmptyOrWhiteSpace, Resources.Nonlocalizable.Name);

            // A null definition becomes an empty map. Every attribute is then left to server
            // defaults.
            if(definition == null)
                definition = definition ?? new SortedList<StreamAttributeIdentifier, Object>();

            // The bulk create API takes a name-to-definition map. This call always sends a single
            // entry keyed by name, and the warning lookup below relies on that same key.
            var list                    = new SortedList<String, IDictionary<StreamAttributeIdentifier, Object>>
            {
                { name, definition }
            };

            // The created list is disposed when this block exits, including after the single
            // element is returned.
            using (var stream = StreamList.CreateStreams(channel, list, out var result))
            {
                // Only an Information result counts as success. Any other status type is treated
                // as a failure whose details sit in Warnings under the requested name.
                if(result.Type == PIStatusType.Information)
                {
                    // One name was sent, so exactly one stream must come back. Any other count is
                    // traced as an assertion and raised as InvalidOperationException.
                    if(stream.Count == 1)
                        return stream.GetByIndex(0);
                    else
                    {
                        String msg = String.Format("Unexpected behavior. Expected Stream object count of 1. Actual object count ({0}) was returned", stream.Count);

                        Diagnostics.ExecutionTrace.TraceAssert(nameof(Stream) + "." + nameof(CreateStream), msg);

                        throw new InvalidOperationException(msg);
                    }
                }
                else
                {
                    // Warning details are a string-keyed map for this name. A fatal-error entry
                    // takes priority, then a "tag" entry, and only then are all entries copied
                    // into the Data of a generic argument exception.
                    var status = result.Warnings[name] as IDictionary<String, Object>;

                    if(status.TryGetValue(Resources.Nonlocalizable.FatalError, out Object err))
                    {
                        Exception ex = err as Exception;

                        throw ex;
                    }
                    else if(status.TryGetValue("tag", out Object val))
                    {
                        Exception ex = val as Exception;

                        throw ex;
                    }
                    else
                    {
                        var ex  = new PIArgumentException(String.Format(Resources.Localizable.PIArgumentExceptionDetail, result));

                        foreach(var pair in status)
                        {
                            ex.Data.Add(pair.Key, pair.Value);
                        }
                        throw ex;
                    }
                }
            }
        }
        /// <summary>Deletes a stream with the specified name in the specified PI Server.</summary>
        /// <param name="channel">The PI connection in which to create the stream.</param>
        /// <param name="name">The name of the stream to delete.</param>
        public static void DeleteStream(ClientChannel channel, String name)
        {
            // No argument checks are made here. Validation of channel and name is left to
            // StreamList.DeleteStreams.
            var result      = StreamList.DeleteStreams(channel, new List<String> { name });

            // Any non-null Warnings means failure, and the entry stored under this name is thrown
            // as the exception.
            if(result.Warnings != null)
                throw (Exception)result.Warnings[name];
        }
        /// <summary>Gets the specified stream attributes from the specified PI server</summary>
        /// <typeparam name="T">The data type that the caller wants returned.</typeparam>
        /// <param name="attributes">The stream attributes to retrieve</param>
        /// <param name="factory">The factory that creates the <typeparamref name="T" /> object.  Use the correct factory for the specified attributes.</param>
        /// <returns>The retrieved attributes.</returns>
        public T GetAttributes<T>(IEnumerable<StreamAttributeIdentifier> attributes, StreamAttributeFactory<T> factory) where T : class
        {
            // Builds a one-stream list so the bulk attribute API can serve a single stream. The
            // list is disposed on every exit path.
            using(var streams = new StreamList(Channel))
            {
                streams.Add(this);

                var t = streams.GetAttributes(attributes, factory, 10000).ToList();

                // Zero results means the server did not recognise the stream and is raised with
                // status -12002. More than one result is only traced as an assertion and yields
                // null instead of an exception.
                switch(t.Count)
                {
                    case 0:
                    {
                        var status  = new PIStatus(-12002, PIObjectType.Unknown);

                        throw new PIInvalidObjectException(status.ToString(), PIObjectType.Stream)
                        {
                            StatusCode = status.Code
                        };
                    }
                    case 1:
                    {
                        var point   = t[0];

                        return (point);
                    }
                    default:
                        Diagnostics.ExecutionTrace.TraceAssert(nameof(Stream) + "." + nameof(GetAttributes) + "<T>", String.Format("Unkown point count: {0}", t.Count));
                        return (null);
                }
            }
        }
        /// <inheritdoc cref="GetAttributes{T}(IEnumerable{StreamAttributeIdentifier}, StreamAttributeFactory{T})" />
        public T GetAllAttributes<T>(StreamAttributeFactory<T> factory) where T : class
        {
            using(var pointList = new StreamList(Channel))
            {
                pointList.Add(this);

                // SingleOrDefault gives null for no result, which is then reported with the same
                // -12002 status as GetAttributes. More than one result throws
                // InvalidOperationException from LINQ instead.
                var t   = pointList.GetAllAttributes(factory, 10000).SingleOrDefault();

                if(t == null)
                {
                    var status  = new PIStatus(-12002, PIObjectType.Unknown);

                    throw new PIInvalidObjectException(status.ToString(), PIObjectType.Stream){StatusCode = status.Code};
                }
                else
                    return (t);
            }
        }
        /// <summary>Modifies the specified stream attributes.</summary>
        /// <param name="definition">A dictionary that maps stream attributes to stream attribute values.</param>
        /// <returns>The result</returns>
        public StreamOperationStatus SetAttributes(IDictionary<StreamAttributeIdentifier, Object> definition)
        {
            // A null or empty definition is rejected before any server call, so an edit request
            // always carries at least one attribute.
            if(definition == null)
                throw new ArgumentNullException(nameof(definition));
            if(definition.Count == 0)
                throw new ArgumentException(Resources.Localizable.NoAttributesSpecified, nameof(definition));

            // The edit request is keyed by Name, not _name, so an unresolved stream is resolved
            // first. The warning lookup later uses _name, which holds the same value by then.
            var list                    = new SortedList<String, IDictionary<StreamAttributeIdentifier, Object>>
            {
                { Name, definition }
            };
            var result                  = StreamList.EditStreams(Channel, list);

            switch(result.Type)
            {
                // On success only the rename, point type and step edits are mirrored into the
                // local cache. Every other edited attribute is reported by the server but not
                // cached here.
                case PIStatusType.Information:
                {
                    // After a rename, later requests keyed by Name use the new name.
                    if(definition.TryGetValue(StreamAttributes.NewTagNameAttribute, out Object val))
                        _name   = (String)val;

                    // CoerceType converts the supplied value to the attribute's type before the
                    // cast, so callers may pass a compatible non-enum representation.
                    if(definition.TryGetValue(StreamAttributes.PointTypeAttribute, out val))
                        _type   = (PointType)StreamAttributes.PointTypeAttribute.CoerceType(val);

                    if(definition.TryGetValue(StreamAttributes.StepAttribute, out val))
                    {
                        val = StreamAttributes.StepAttribute.CoerceType(val);

                        _step   = Convert.ToBoolean(val);
                    }
                }
                break;
                // Warnings are examined only for a fatal error. Warnings without one fall through,
                // and the result is returned for the caller to inspect.
                case PIStatusType.Warning:
                {
                    var status  = (IDictionary<String, Object>)result.Warnings[_name];

                    if(status.TryGetValue(Resources.Nonlocalizable.FatalError, out Object error))
                    {
                        // An object-not-found error is rethrown as PIInvalidObjectException with
                        // the same message, object type and status code. Every other fatal error
                        // is rethrown unchanged.
                        var objOld  = error as PIObjectNotFoundException;

                        if(objOld != null)
                            throw new PIInvalidObjectException(objOld.Message, objOld.ObjectType)
                            {
                                StatusCode  = objOld.StatusCode
                            };
                        else
                        {
                            var ex  = (Exception)error;

                            throw ex;
                        }
                    }
                }
                break;
            }
            // Any result type other than Information or Warning is returned unchanged with no
            // cache update.
            return (result);
        }
        /// <summary>Copies this msRID object's attributes to target msRID object.</summary>
        /// <param name="target">The target object to receive the CopyTo attributes.</param>
        public void CopyTo(Stream target)
        {
            // The target must be the same stream: same ID, and either the same channel object or a
            // channel whose service identifier matches under ordinal, case-insensitive comparison.
            // If either identifier cannot be obtained, the copy is refused.
            if(target == null)
                throw new ArgumentNullException(nameof(target));
            else if(target.ID != ID)
                throw new ArgumentException(Resources.Localizable.Stream_CopyTo_stream_ID_is_inconsistent_with_ID_of_the_caller_object, nameof(target));
            else if(!ReferenceEquals(target.Channel, Channel))
            {
                if(!Channel.TryGetServiceUid(out String serviceUid) || !target.Channel.TryGetServiceUid(out String targetServiceUid))
                    throw new ArgumentException(Resources.Localizable.Stream_CopyTo_cannot_validate_the_connection_that_the_stream_is_assoiciated_with, nameof(target));
                else if(!serviceUid.Equals(targetServiceUid, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException(Resources.Localizable.Stream_CopyTo_stream_is_associated_with_a_different_server, nameof(target));
            }

            // The cached values, unresolved markers included, overwrite the target's, so the
            // target can go back to needing a server resolve. ID, Channel and UpdateType are not
            // copied.
            target._future  = this._future;
            target._name    = this._name;
            target._step    = this._step;
            target._type    = this._type;
        }

        /// <summary>Returns a value indicating whether the stream has a name.</summary>
        /// <returns>Returns true if the stream's name is known; Returns false if the stream's name is not known.</returns>
        [Obsolete("This method is a temporary method for AFSDK 2.7.5. The intention is to change the behavior of Stream properties to make this method unnecessary.")]
        public Boolean IsNameResolved()
        {
            if(String.IsNullOrWhiteSpace(_name))
                return false;
            else
                return true;
        }

        /// <summary>Returns a value indicating whether the stream is fully resolved by the local cache.</summary>
        /// <returns>Returns true if the stream's all known properties are resolved locally; Returns false if the stream's some properties have not been resolved.</returns>
        [Obsolete("This method is a temporary method for AFSDK 2.10. The intention is to change the behavior of Stream properties to no auto resolve.")]
        public Boolean IsFullyResolved()
        {
            // The future attribute counts toward full resolution only on servers that support
            // future data, matching the rule used by Update.
            if(String.IsNullOrWhiteSpace(_name) || !_step.HasValue || _type == PointType.Undefined ||
               Channel.ServerVersion.SupportFutureData(out Version minimum) && !_future.HasValue)
                return false;
            else
                return true;
        }

        #region Asynchronous Event Retrieval Methods

        /// <summary>Gets the current event for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>An instance of <typeparamref name="T" />.</returns>
        public async Task<T> GetEventAsync<T>(IEventFactory<T> factory)
        {
            // The server version chooses the path. Bulk-capable servers get a single-ID array
            // request, and older servers get the legacy single-point call. Both paths return the
            // same factory-built type.
            Version version         = Channel.ServerVersion;

            using(AsyncOperationHandle handle = new AsyncOperationHandle(Channel))
            {
                if(version.SupportEventForBulkPoints(out var minimumSupportVersion))
                {
                    using(Int32Array streams = new Int32Array())
                    {
                        streams.Add(ID);

                        // The array holds exactly this stream's ID, so the event is read at index
                        // 0.
                        ServiceOperationFactory.Operations.GetSnapshotEvents(handle, streams, out MultipleStreamSingleEventQuery results);

                        // Errors reported on the handle surface here as exceptions. A per-event
                        // status can still carry an error, which is checked separately below.
                        await handle.AwaitAndThrowIfError(results).ConfigureAwait(false);

                        var status = results.TryGetEventAt(0, out Int32 pointId, out IntPtr ptr, out PIValueType type, out EventUpdateType updateType);

                        if(status.IsError)
                        {
                            throw status.ToException();
                        }
                        return (EventMarshaler.GetEvent(Channel, ID, ptr, type, updateType, factory));
                    }
                }
                else
                {
                    ServiceOperationFactory.Operations.GetSnapshotEvent(handle, ID, out LegacyEventQuery legacyQuery);

                    await handle.AwaitAndThrowIfError(legacyQuery).ConfigureAwait(false);

                    return (legacyQuery.GetResult(Channel, factory));
                }
            }
        }

        /// <summary>Gets the current event for the specified <see cref="Stream" />.</summary>
        /// <param name="timestamp">The requested timestamp.</param>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>An instance of <typeparamref name="T" />.</returns>
        public Task<T> GetEventAsync<T>(DateTime timestamp, IEventFactory<T> factory) 
            => 
            GetEventAsync(timestamp, ArchiveMode.Auto, factory);

        /// <summary>Gets the current event for the specified <see cref="Stream" />.</summary>
        /// <param name="timestamp">The requested timestamp.</param>
        /// <param name="mode">Indicates which value should be returned.</param>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>An instance of <typeparamref name="T" />.</returns>
        public async Task<T> GetEventAsync<T>(DateTime timestamp, ArchiveMode mode, IEventFactory<T> factory)
        {
            Version version         = Channel.ServerVersion;

            // The handle is disposed only after the awaited result has been turned into T. The
            // result must not be used after this using block ends.
            using(AsyncOperationHandle handle = new AsyncOperationHandle(Channel))
            {
                if(version.SupportEventForBulkPoints(out var minimumSupportVersion))
                {
                    using(Int32Array streams = new Int32Array())
                    {
                        streams.Add(ID);

                        // ArchiveMode is sent as its integer value on the bulk path, while the
                        // legacy call takes the enum itself.
                        ServiceOperationFactory.Operations.GetPointsEvent(handle, streams, timestamp, (Int32)mode, out MultipleStreamSingleEventQuery results);

                        await handle.AwaitAndThrowIfError(results).ConfigureAwait(false);

                        return (GetSingleEvent(results, factory));
                    }
                }
                else
                {
                    ServiceOperationFactory.Operations.GetPointEvent(handle, ID, timestamp, mode, out LegacyEventQuery legacyQuery);

                    await handle.AwaitAndThrowIfError(legacyQuery).ConfigureAwait(false);

                    return (legacyQuery.GetResult(Channel, factory));
                }
            }
        }

        /// <summary>Gets an <see cref="AFValue" /> object representing the value for a <see cref="Stream" /> at the EOS.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>An instance of <typeparamref name="T" />.</returns>
        public async Task<T> GetEndOfStreamEventAsync<T>(IEventFactory<T> factory)
        {
            // Without future-data support there is no separate end of stream, so the snapshot
            // event is returned instead.
            if(!Channel.ServerVersion.SupportFutureData(out Version minimum))
            {
                return await GetEventAsync(factory).ConfigureAwait(false);
            }

            using(AsyncOperationHandle handle = new AsyncOperationHandle(Channel))
            {
                using(Int32Array streams = new Int32Array())
                {
                    streams.Add(ID);

                    ServiceOperationFactory.Operations.GetEndOfStreamEvents(handle, streams, out MultipleStreamSingleEventQuery results);

                    await handle.AwaitAndThrowIfError(results).ConfigureAwait(false);

                    return (GetSingleEvent(results, factory));
                }
            }
        }

        /// <summary>Gets an <see cref="AFValue" /> object representing the most recently recorded value for a <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>An instance of <typeparamref name="T" />.</returns>
        public async Task<T> GetCurrentEventAsync<T>(IEventFactory<T> factory)
        {
            // On servers without future-data support this falls back to the snapshot event, the
            // same as GetEndOfStreamEventAsync.
            if(!Channel.ServerVersion.SupportFutureData(out Version minimum))
            {
                return await GetEventAsync(factory).ConfigureAwait(false);
            }

            using(AsyncOperationHandle handle = new AsyncOperationHandle(Channel))
            {
                using(Int32Array streams = new Int32Array())
                {
                    streams.Add(ID);

                    // The current value is requested as a point read at the present UTC time. The
                    // mode is computed from PIConstants.CurrentValueMode minus 2 and is not one of
                    // the ArchiveMode values.
                    ServiceOperationFactory.Operations.GetPointsEvent(handle, streams, DateTime.UtcNow, 
						-2 + PIConstants.CurrentValueMode, out MultipleStreamSingleEventQuery results);
                    
                    await handle.AwaitAndThrowIfError(results).ConfigureAwait(false);

                    return (GetSingleEvent(results, factory));
                }
            }
        }

        #region Archive Events

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <param name="times">A collection of timestamps.</param>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public Task<IReadOnlyCollection<T>> GetEventsAsync<T>(IReadOnlyList<DateTime> times, IEventFactory<T> factory) 
        {
            // Only times is checked. A null factory is passed on to TimedEventQuery unchecked.
            if(times == null)
                throw new ArgumentNullException(nameof(times));

            var query           = new TimedEventQuery<T>(factory, times);

            return (query.GetEventsAsync(this));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <param name="times">A collection of timestamps.</param>
        /// <param name="mode">Indicates how to retrieve the event if the exact timestamp was not found in the archive.</param>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public async Task<IReadOnlyCollection<T>> GetEventsAsync<T>(IReadOnlyList<DateTime> times, ArchiveMode mode, IEventFactory<T> factory)
        {
            if(times == null)
                throw new ArgumentNullException(nameof(times));

            // The chunking is by tag count with a size of 1. Since the list holds only this
            // stream, the first chunk already contains its whole result.
            var config  = new BulkQueryConfiguration(BulkChunkMode.TagCount, 1, false);

            using(var streams = new StreamList(Channel, new[] { this }))
            using(var query = streams.GetArchiveEvents(times, new [] { mode }, config, new SingleStreamEventFactory<T>(factory)))
            {
                // Retrieve data
                var enm = await query.GetChunkAsync().ConfigureAwait(false);

                // If we aren't expecting more than one result, return a collection with just the one element.
                var result = enm.Single().Value;

                // With one event or fewer, the result is rebuilt as a new one-element array.
                // Single throws InvalidOperationException when the collection is empty, so an
                // empty result is raised rather than returned.
                if(result.Count > 1)
                    return result;
                else
                    return new[] { result.Single() };
            }
        }

		/// <summary>Gets values for the specified <see cref="Stream" />.</summary>
		/// <param name="times">A collection of timestamps.</param>
		/// <param name="modes">Collection of values indicating how to retrieve the events in the argument list.  
		/// This list must either be the same count as the <paramref name="times"/> parameter or contain one value 
		/// (in which case it will be applied to all shapshots to be retrieved).</param>
		/// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
		/// <param name="factory">The event factory to create the event.</param>
		/// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
		public async Task<IEnumerable<KeyValuePair<ArchiveMode, IReadOnlyCollection<T>>>> GetEventsAsync<T>(IReadOnlyList<DateTime> times, 
            IReadOnlyList<ArchiveMode> modes, IEventFactory<T> factory)
        {
            // Modes must either match times in count or hold one value applied to every timestamp.
            // That rule is checked by the archive query, not here.
            if(times == null)
                throw new ArgumentNullException(nameof(times));

            var config  = new BulkQueryConfiguration(BulkChunkMode.TagCount, 1, false);

            using(var streams = new StreamList(Channel, new[] { this }))
            using(var query = streams.GetArchiveEvents(times, modes, config, new SingleStreamEventFactory<T>(factory)))
            {
                // Retrieve data
                return (await query.GetChunkAsync().ConfigureAwait(false));
            }
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time of the range.</param>
        /// <param name="endTime">The end time of the range.</param>
        /// <param name="maxCount">The maximum number of events of the range.</param>
        /// <param name="outside">Indicates whether or not there is an extra sample outside of the time boundary</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public Task<IReadOnlyCollection<T>> GetEventsAsync<T>(DateTime startTime, DateTime endTime, Int32 maxCount, Boolean outside, IEventFactory<T> factory) 
        {
            // The parameters are copied into a time-range query object, which does the server call
            // against this stream.
            var query = new TimeRangeEventQuery<T>(factory)
            {
                StartTime              = startTime,
                EndTime                = endTime,
                Count                  = maxCount,
                OneEventOutsideBoundary = outside
            };
            return (query.GetEventsAsync(this));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time of the range.</param>
        /// <param name="count">The number of events to return.</param>
        /// <param name="reverse">Indicates whether the events are returned in reverse order.</param>
        /// <param name="outside">Indicates whether we need one event outside of the start/search time boundary</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public Task<IReadOnlyCollection<T>> GetEventsAsync<T>(DateTime startTime, Int32 count, Boolean reverse, Boolean outside, IEventFactory<T> factory) 
        {
            var query = new EventsByCountQuery<T>(factory)
            {
                StartTime              = startTime,
                Count                  = count,
                ReverseOrder           = reverse,
                OneEventOutsideBoundary = outside
            };
            return (query.GetEventsAsync(this));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time of the range</param>
        /// <param name="endTime">The end time for the range</param>
        /// <param name="count">The number of events to return</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public Task<IReadOnlyCollection<T>> GetInterpolatedEventsAsync<T>(DateTime startTime, DateTime endTime, Int32 count, IEventFactory<T> factory) 
        {
            var query = new InterpolatedEventQuery<T>(factory)
            {
                StartTime = startTime,
                EndTime   = endTime,
                Count     = count
            };
            return (query.GetEventsAsync(this));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time of the range.</param>
        /// <param name="endTime">The end time of the range.</param>
        /// <param name="maxCount">The maximum number of events of the range.</param>
        /// <param name="outside">Indicates whether or not there is an extra sample outside of the time boundary</param>
        /// <param name="filterExpression">The filter expression</param>
        /// <param name="returnFiltered">Indicates whether or not to include the events resulting from the filter expression</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public Task<IReadOnlyCollection<T>> GetFilteredEventsAsync<T>(DateTime startTime, DateTime endTime, Int32 maxCount, Boolean outside, 
            String filterExpression, Boolean returnFiltered, IEventFactory<T> factory) 
        {
            // Only the filter expression is checked here. The range and count are passed through
            // for the query to validate.
            if(filterExpression == null)
                throw new ArgumentNullException(nameof(filterExpression));

            var query = new TimeRangeEventQuery<T>(factory)
            {
                StartTime = startTime,
                EndTime = endTime,
                Count = maxCount,
                OneEventOutsideBoundary = outside
            };
            Filter<TimeRangeEventQuery<T>, T> filter;

            // Servers at or above the version Is390OrGreater tests for use the generic filter.
            // Older servers use LegacyFilteredTimeRangeEventQuery, which derives from the same
            // filter type, so ReturnFilteredEvents is set the same way on both.
            if (Channel.ServerVersion.Is390OrGreater())
                filter = new Filter<TimeRangeEventQuery<T>, T>(query, filterExpression);
            else
                filter = new LegacyFilteredTimeRangeEventQuery<T>(query, filterExpression);

            filter.ReturnFilteredEvents = returnFiltered;

            return (filter.GetEventsAsync(this));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time of the range.</param>
        /// <param name="count">The number of events to return.</param>
        /// <param name="reverse">Indicates whether the events are returned in reverse order.</param>
		/// <param name="outside">Indicates whether we need one event outside of the start/search time boundary</param>
        /// <param name="filterExpression">The filter expression</param>
        /// <param name="returnFiltered">Indicates whether or not to include the events resulting from the filter expression</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public Task<IReadOnlyCollection<T>> GetFilteredEventsAsync<T>(DateTime startTime, Int32 count, Boolean reverse, Boolean outside, 
            String filterExpression, Boolean returnFiltered, IEventFactory<T> factory) 
        {
            if(filterExpression == null)
                throw new ArgumentNullException(nameof(filterExpression));

            var query = new EventsByCountQuery<T>(factory)
            {
                StartTime = startTime,
                Count = count,
                ReverseOrder = reverse,
                OneEventOutsideBoundary = outside
            };
            // Count-based filtering has no legacy branch: the generic filter is used on every
            // server version.
            var filter = new Filter<EventsByCountQuery<T>, T>(query, filterExpression)
            {
                ReturnFilteredEvents = returnFiltered
            };

            return (filter.GetEventsAsync(this));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="times">A collection of timestamps.</param>
        /// <param name="filterExpression">The filter expression</param>
        /// <param name="returnFiltered">Indicates whether or not to include the events resulting from the filter expression</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public Task<IReadOnlyCollection<T>> GetFilteredEventsAsync<T>(IReadOnlyList<DateTime> times, String filterExpression, 
            Boolean returnFiltered, IEventFactory<T> factory) 
        {
            if(filterExpression == null)
                throw new ArgumentNullException(nameof(filterExpression));
            if(times == null)
                throw new ArgumentNullException(nameof(times));

            var timedQuery= new TimedEventQuery<T>(factory, times);
            var filter = new Filter<TimedEventQuery<T>, T>(timedQuery, filterExpression)
            {
                ReturnFilteredEvents = returnFiltered
            };
            // Timed filtered reads go through EventProvider with the filter, whereas the other
            // filtered reads call the filter directly.
            return (EventProvider.GetEventsAsync(this, filter));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time for the range</param>
        /// <param name="endTime">The end time for the range</param>
        /// <param name="count">The number of events to return</param>
        /// <param name="filterExpression">The filter expression</param>
        /// <param name="returnFiltered">Indicates whether or not to include the events resulting from the filter expression</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public Task<IReadOnlyCollection<T>> GetFilteredInterpolatedEventsAsync<T>(DateTime startTime, DateTime endTime, Int32 count, String filterExpression, 
            Boolean returnFiltered, IEventFactory<T> factory) 
        {
            if(filterExpression == null)
                throw new ArgumentNullException(nameof(filterExpression));

            var query = new InterpolatedEventQuery<T>(factory)
            {
                StartTime = startTime,
                EndTime = endTime,
                Count = count
            };
            var filter = new Filter<InterpolatedEventQuery<T>, T>(query, filterExpression)
            {
                ReturnFilteredEvents = returnFiltered
            };
            return (filter.GetEventsAsync(this));
        }

        /// <summary>Gets the plot values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time for the range/></param>
        /// <param name="endTime">The end time for the range</param>
        /// <param name="intervalCount">The number of pixels, or intervals, the caller wants calculated.</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public Task<IReadOnlyCollection<T>> GetPlotEventsAsync<T>(DateTime startTime, DateTime endTime, Int32 intervalCount, IEventFactory<T> factory) 
        {
            // The asynchronous plot read is delegated to EventProvider, while the synchronous
            // version calls the plot service directly.
            return EventProvider.GetPlotEventsAsync(this, startTime, endTime, intervalCount, factory);
        }
        #endregion
        #endregion

        #region Helper Methods for Async

        /// <remarks>This method is used to extract a single event from IEventQueryResult object. IEventQueryResult object
        ///          has methods to return much more than one event. This method is specifically used by GetEventAsync APIs on 
        ///          streams.</remarks>
        private T GetSingleEvent<T>(IEventQueryResult results, IEventFactory<T> factory)
        {
            // Always reads index 0. Callers must have queried exactly one stream, and every caller
            // here builds a one-element ID array.
            var status  = results.TryGetEventAt(0, out Int32 pointId, out IntPtr ptr, out PIValueType type, out EventUpdateType updateType);

            // A per-event error status is converted to an exception, so a stream-level failure is
            // not returned as a value.
            if(status.IsError)
            {
                throw status.ToException();
            }

            return (EventMarshaler.GetEvent(Channel, ID, ptr, type, updateType, factory));
        }

        #endregion

        #region Event Retrieval Methods

        /// <summary>Gets the current event for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>An instance of <typeparamref name="T" />.</returns>
        public T GetEvent<T>(IEventFactory<T> factory)
        {
            Version version     = Channel.ServerVersion;

            // Synchronous calls report failure through handle.Error after the operation returns
            // rather than by throwing, so each call is followed by an explicit check.
            using(OperationHandle handle = new OperationHandle(Channel, PIObjectType.User, true))
            {
                if(version.SupportEventForBulkPoints(out var minimumSupportVersion))
                {
                    using(Int32Array streams = new Int32Array())
                    {
                        streams.Add(ID);
                        ServiceOperationFactory.Operations.GetSnapshotEvents(handle, streams, out MultipleStreamSingleEventQuery results);

                        if (handle.Error != null)
                        {
                            throw handle.Error;
                        }

                        return GetSingleEvent(results, factory);
                    }
                }
                else
                {
                    ServiceOperationFactory.Operations.GetSnapshotEvent(handle, ID, out LegacyEventQuery legacyQuery);

                    if (handle.Error != null)
                    {
                        throw handle.Error;
                    }

                    return legacyQuery.GetResult(Channel, factory);
                }
            }
        }

        /// <summary>Gets the current event for the specified <see cref="Stream" />.</summary>
        /// <param name="timestamp">The requested timestamp.</param>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>An instance of <typeparamref name="T" />.</returns>
        public T GetEvent<T>(DateTime timestamp, IEventFactory<T> factory) 
            => 
            GetEvent(timestamp, ArchiveMode.Auto, factory);

        /// <summary>Gets the current event for the specified <see cref="Stream" />.</summary>
        /// <param name="timestamp">The requested timestamp.</param>
        /// <param name="mode">Indicates which value should be returned.</param>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>An instance of <typeparamref name="T" />.</returns>
        public T GetEvent<T>(DateTime timestamp, ArchiveMode mode, IEventFactory<T> factory)
        {
            Version version     = Channel.ServerVersion;

            using(OperationHandle handle = new OperationHandle(Channel, PIObjectType.User, true))
            {
                if(version.SupportEventForBulkPoints(out var minimumSupportVersion))
                {
                    using(Int32Array streams = new Int32Array())
                    {
                        streams.Add(ID);

                        ServiceOperationFactory.Operations.GetPointsEvent(handle, streams, timestamp, (Int32)mode, out MultipleStreamSingleEventQuery results);

                        if (handle.Error != null)
                        {
                            throw handle.Error;
                        }

                        return GetSingleEvent(results, factory);
                    }
                }
                else
                {
                    ServiceOperationFactory.Operations.GetPointEvent(handle, ID, timestamp, mode, out LegacyEventQuery legacyQuery);

                    if (handle.Error != null)
                    {
                        throw handle.Error;
                    }

                    return legacyQuery.GetResult(Channel, factory);
                }
            }
        }

        /// <summary>Gets an <see cref="AFValue" /> object representing the value for a <see cref="Stream" /> at the EOS.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>An instance of <typeparamref name="T" />.</returns>
        public T GetEndOfStreamEvent<T>(IEventFactory<T> factory)
        {
            // Same fallback as the asynchronous version: on servers without future-data support
            // the snapshot event stands in for the end-of-stream event.
            if(!Channel.ServerVersion.SupportFutureData(out Version minimum))
            {
                return GetEvent(factory);
            }

            using(OperationHandle handle = new OperationHandle(Channel, PIObjectType.User, true))
            {
                using(Int32Array streams = new Int32Array())
                {
                    streams.Add(ID);

                    ServiceOperationFactory.Operations.GetEndOfStreamEvents(handle, streams, out MultipleStreamSingleEventQuery results);

                    if (handle.Error != null)
                    {
                        throw handle.Error;
                    }

                    return GetSingleEvent(results, factory);
                }
            }
        }

        /// <summary>Gets an <see cref="AFValue" /> object representing the most recently recorded value for a <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>An instance of <typeparamref name="T" />.</returns>
        public T GetCurrentEvent<T>(IEventFactory<T> factory)
        {
            if(!Channel.ServerVersion.SupportFutureData(out Version minimum))
            {
                return GetEvent(factory);
            }

            using(OperationHandle handle = new OperationHandle(Channel, PIObjectType.User, true))
            {
                using(Int32Array streams = new Int32Array())
                {
                    streams.Add(ID);

                    // Same current-value request as GetCurrentEventAsync: the present UTC time
                    // with the mode computed from PIConstants.CurrentValueMode minus 2.
                    ServiceOperationFactory.Operations.GetPointsEvent(handle, streams, DateTime.UtcNow, 
                        -2 + PIConstants.CurrentValueMode, out MultipleStreamSingleEventQuery results);

                    if (handle.Error != null)
                    {
                        throw handle.Error;
                    }

                    return GetSingleEvent<T>(results, factory);
                }
            }
        }

        #region Archive Events

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <param name="times">A collection of timestamps.</param>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public IReadOnlyCollection<T> GetEvents<T>(IReadOnlyList<DateTime> times, IEventFactory<T> factory)
        {
            if(times == null)
                throw new ArgumentNullException(nameof(times));

            var query           = new TimedEventQuery<T>(factory, times);

            return (query.GetEvents(this));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <param name="times">A collection of timestamps.</param>
        /// <param name="mode">Indicates how to retrieve the event if the exact timestamp was not found in the archive.</param>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public IReadOnlyCollection<T> GetEvents<T>(IReadOnlyList<DateTime> times, ArchiveMode mode, IEventFactory<T> factory)
        {
            if(times == null)
                throw new ArgumentNullException(nameof(times));

            // A single-stream list with tag-count chunks of 1 means one GetChunk call returns all
            // the data.
            var config  = new BulkQueryConfiguration(BulkChunkMode.TagCount, 1, false);

            using(var streams = new StreamList(Channel, new [] { this }))
            using(var query = streams.GetArchiveEvents(times, new [] { mode }, config, new SingleStreamEventFactory<T>(factory)))
            {
                // Retrieve data
                var enm = query.GetChunk();

                // If we aren't expecting more than one result, return a collection with just the one element.
                var result = enm.Single().Value;

                // As in the asynchronous version, an empty result makes Single throw rather than
                // return an empty collection.
                if(result.Count > 1)
                    return result;
                else
                    return new[] { result.Single() };
            }
        }

		/// <summary>Gets values for the specified <see cref="Stream" />.</summary>
		/// <param name="times">A collection of timestamps.</param>
		/// <param name="modes">Collection of values indicating how to retrieve the events in the argument list.  
		/// This list must either be the same count as the <paramref name="times"/> parameter or contain one value 
		/// (in which case it will be applied to all shapshots to be retrieved).</param>
		/// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
		/// <param name="factory">The event factory to create the event.</param>
		/// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
		public IEnumerable<KeyValuePair<ArchiveMode, IReadOnlyCollection<T>>> GetEvents<T>(IReadOnlyList<DateTime> times,
			IReadOnlyList<ArchiveMode> modes, IEventFactory<T> factory)
        {
            if(times == null)
                throw new ArgumentNullException(nameof(times));

            var config  = new BulkQueryConfiguration(BulkChunkMode.TagCount, 1, false);

            using(var streams = new StreamList(Channel, new [] { this }))
            using(var query = streams.GetArchiveEvents(times, modes, config, new SingleStreamEventFactory<T>(factory)))
            {
                // Retrieve data
                return (query.GetChunk());
            }
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time of the range.</param>
        /// <param name="endTime">The end time of the range.</param>
        /// <param name="maxCount">The maximum number of events of the range.</param>
        /// <param name="outside">Indicates whether or not there is an extra sample outside of the time boundary</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public IReadOnlyCollection<T> GetEvents<T>(DateTime startTime, DateTime endTime, Int32 maxCount, Boolean outside, IEventFactory<T> factory) 
        {
            var query = new TimeRangeEventQuery<T>(factory)
            {
                StartTime              = startTime,
                EndTime                = endTime,
                Count                  = maxCount,
                OneEventOutsideBoundary = outside
            };
            return (query.GetEvents(this));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time of the range</param>
        /// <param name="count">The number of events to return</param>
        /// <param name="reverse">Indicates whether the events are returned in reverse order.</param>
        /// <param name="outside">Indicates whether we need one event outside of the start/search time boundary</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public IReadOnlyCollection<T> GetEvents<T>(DateTime startTime, Int32 count, Boolean reverse, Boolean outside, IEventFactory<T> factory) 
        {
            var query = new EventsByCountQuery<T>(factory)
            {
                StartTime              = startTime,
                Count                  = count,
                ReverseOrder           = reverse,
                OneEventOutsideBoundary = outside
            };
            return (query.GetEvents(this));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time of the range.</param>
        /// <param name="endTime">The end time of the range.</param>
        /// <param name="count">The number of events to return.</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public IReadOnlyCollection<T> GetInterpolatedEvents<T>(DateTime startTime, DateTime endTime, Int32 count, IEventFactory<T> factory) 
        {
            var query = new InterpolatedEventQuery<T>(factory)
            {
                StartTime = startTime,
                EndTime   = endTime,
                Count     = count
            };
            return (query.GetEvents(this));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time of the range.</param>
        /// <param name="endTime">The end time of the range.</param>
        /// <param name="maxCount">The maximum number of events of the range.</param>
        /// <param name="outside">Indicates whether or not there is an extra sample outside of the time boundary</param>
        /// <param name="filterExpression">The filter expression</param>
        /// <param name="returnFiltered">Indicates whether or not to include the events resulting from the filter expression</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public IReadOnlyCollection<T> GetFilteredEvents<T>(DateTime startTime, DateTime endTime, Int32 maxCount, Boolean outside, 
            String filterExpression, Boolean returnFiltered, IEventFactory<T> factory) 
        {
            if(filterExpression == null)
                throw new ArgumentNullException(nameof(filterExpression));

            var query = new TimeRangeEventQuery<T>(factory)
            {
                StartTime = startTime,
                EndTime = endTime,
                Count = maxCount,
                OneEventOutsideBoundary = outside
            };
            Filter<TimeRangeEventQuery<T>, T> filter;

            // Same version switch as GetFilteredEventsAsync: the generic filter on newer servers,
            // the legacy time-range filter otherwise.
            if (Channel.ServerVersion.Is390OrGreater())
                filter = new Filter<TimeRangeEventQuery<T>, T>(query, filterExpression);
            else
                filter = new LegacyFilteredTimeRangeEventQuery<T>(query, filterExpression);

            filter.ReturnFilteredEvents = returnFiltered;

            return (filter.GetEvents(this));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time of the range</param>
        /// <param name="count">The number of events to return.</param>
        /// <param name="reverse">Indicates whether the events are returned in reverse order.</param>
        /// <param name="outside">Indicates whether we need one event outside of the start/search time boundary</param>
        /// <param name="filterExpression">The filter expression</param>
        /// <param name="returnFiltered">Indicates whether or not to include the events resulting from the filter expression</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public IReadOnlyCollection<T> GetFilteredEvents<T>(DateTime startTime, Int32 count, Boolean reverse, Boolean outside, 
            String filterExpression, Boolean returnFiltered, IEventFactory<T> factory) 
        {
            if(filterExpression == null)
                throw new ArgumentNullException(nameof(filterExpression));

            var query = new EventsByCountQuery<T>(factory)
            {
                StartTime = startTime,
                Count = count,
                ReverseOrder = reverse,
                OneEventOutsideBoundary = outside
            };
            var filter = new Filter<EventsByCountQuery<T>, T>(query, filterExpression)
            {
                ReturnFilteredEvents = returnFiltered
            };

            return (filter.GetEvents(this));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="times">A collection of timestamps.</param>
        /// <param name="filterExpression">The filter expression</param>
        /// <param name="returnFiltered">Indicates whether or not to include the events resulting from the filter expression</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public IReadOnlyCollection<T> GetFilteredEvents<T>(IReadOnlyList<DateTime> times, String filterExpression, 
            Boolean returnFiltered, IEventFactory<T> factory) 
        {
            if(filterExpression == null)
                throw new ArgumentNullException(nameof(filterExpression));
            if(times == null)
                throw new ArgumentNullException(nameof(times));

            var timedQuery = new TimedEventQuery<T>(factory, times);
            var filter = new Filter<TimedEventQuery<T>, T>(timedQuery, filterExpression)
            {
                ReturnFilteredEvents = returnFiltered
            };
            return (EventProvider.GetEvents(this, filter));
        }

        /// <summary>Gets values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time for the range</param>
        /// <param name="endTime">The end time for the range</param>
        /// <param name="count">The number of events to return</param>
        /// <param name="filterExpression">The filter expression</param>
        /// <param name="returnFiltered">Indicates whether or not to include the events resulting from the filter expression</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public IReadOnlyCollection<T> GetFilteredInterpolatedEvents<T>(DateTime startTime, DateTime endTime, Int32 count, String filterExpression, 
            Boolean returnFiltered, IEventFactory<T> factory) 
        {
            if(filterExpression == null)
                throw new ArgumentNullException(nameof(filterExpression));

            var query = new InterpolatedEventQuery<T>(factory)
            {
                StartTime = startTime,
                EndTime = endTime,
                Count = count
            };
            var filter = new Filter<InterpolatedEventQuery<T>, T>(query, filterExpression)
            {
                ReturnFilteredEvents = returnFiltered
            };
            return (filter.GetEvents(this));
        }

        /// <summary>Gets the plot values for the specified <see cref="Stream" />.</summary>
        /// <typeparam name="T">The <see cref="System.Type" /> of the data to be retrieved.</typeparam>
        /// <param name="startTime">The start time for the range/></param>
        /// <param name="endTime">The end time for the range</param>
        /// <param name="intervalCount">The number of pixels, or intervals, the caller wants calculated.</param>
        /// <param name="factory">The event factory to create the event.</param>
        /// <returns>A generic <see cref="IReadOnlyCollection{T}" />.</returns>
        public IReadOnlyCollection<T> GetPlotEvents<T>(DateTime startTime, DateTime endTime, Int32 intervalCount, IEventFactory<T> factory) 
        {
            using(OperationHandle handle = new OperationHandle(Channel, PIObjectType.User, true))
            {
                #pragma warning disable 612
                ServiceOperationFactory.Operations.GetPlotValues(handle, ID, intervalCount, intervalCount * 5,
                    startTime, endTime, out ArchiveEventQuery results);
                #pragma warning restore 612

                if(handle.Error != null)
                    throw handle.Error;

                // The marshaler wraps the query results for the factory. It is built before the
                // handle is disposed.
                return (new EventMarshaler<T>(Channel, factory, results));
            }
        }
        #endregion
        #endregion

        #region Summary Retrieval Methods
        /// <summary>Gets an empty query, one that produces one summary result the exact length of time between start time and end time of the query.</summary>
        /// <param name="query">The query</param>
        /// <returns>Summary</returns>
        public IEnumerable<Summary> GetSummary(SummaryQuery query)
        {
            // A null query is rejected before delegating to EventProvider.
            if(query == null)
                throw new ArgumentNullException(nameof(query));
            return EventProvider.GetSummaries(this, query);
        }

        /// <summary>Gets the summaries.</summary>
        /// <typeparam name="T">The summary type</typeparam>
        /// <param name="query">The query</param>
        /// <param name="factory">The summary factory</param>
        /// <returns>Typed <see cref="IEnumerable{T}" /></returns>
        public IEnumerable<T> GetSummary<T>(SummaryQuery query, ISummaryResultFactory<T> factory)
        {
            if (query is null)
                throw new ArgumentNullException(nameof(query));
            return query.GetSummary<T>(this, factory);
        }

        /// <summary>See the get stream summaries method on the PIStream object for a complete description.</summary>
        /// <param name="times">See other method for a description.</param>
        /// <param name="intervals">See other method for a description.</param>
        /// <param name="reverse">See other method for a description.</param>
        /// <param name="summariesType">See other method for a description.</param>
        /// <param name="calculationBasis">See other method for a description.</param>
        /// <typeparam name="T">Summary data type.</typeparam>
        /// <param name="factory">The factory.</param>
        /// <returns>Typed <see cref="IEnumerable{T}" /></returns>
        /// <exception cref="System.ArgumentNullException">times\intervals</exception>
        public IEnumerable<T> GetSummary<T>(IReadOnlyList<DateTime> times, IReadOnlyList<Int32> intervals, Boolean reverse,
            SummariesType summariesType, CalculationBasis calculationBasis, ISummaryResultFactory<T> factory)
        {
            // Both times and intervals must be non-null. Their contents and relative lengths are
            // left to the summary query.
            ThrowIfInputValidationFails(times, intervals);

            var query = new SummaryQuery
            {
                Times = times,
                Intervals = intervals,
                ReverseOrder = reverse,
                Type = summariesType,
                Calculation = calculationBasis
            };
            return query.GetSummary<T>(this, factory);
        }

        /// <summary>Gets filtered summaries.</summary>
        /// <param name="query">The query</param>
        /// <param name="expression">The filter expression with lower case event time stamp(ts) on the left side of the operator space separated 
        /// from the right side of the expression containing time stamps, for example, ts>='1-JAN-16' (or using any valid AF Time string as seen above)</param>
        /// <returns>Summary</returns>
        /// <exception cref="System.ArgumentNullException">query\standardFilterExpression</exception>
        public IEnumerable<Summary> GetFilteredSummary(ISampleSummaryQuery query, String expression)
        {
            if(query == null)
                throw new ArgumentNullException(nameof(query));
            if(expression == null)
                throw new ArgumentNullException(nameof(expression));
            return query.GetFilteredSummary(this, expression);
        }

        /// <summary>Gets filtered summaries.</summary>
        /// <typeparam name="T">The summary type</typeparam>
        /// <param name="query">The query</param>
        /// <param name="expression">The filter expression with lower case event time stamp(ts) on the left side of the operator space separated 
        /// from the right side of the expression containing time stamps, for example, ts>='1-JAN-16' (or using any valid AF Time string as seen above)</param>
        /// <param name="factory">The summary factory</param>
        /// <returns>Typed <see cref="IEnumerable{T}" /></returns>
        /// <exception cref="System.ArgumentNullException">query\standardFilterExpression</exception>
        public IEnumerable<T> GetFilteredSummary<T>(ISampleSummaryQuery query, String expression, ISummaryResultFactory<T> factory)
        {
            if(query == null)
                throw new ArgumentNullException(nameof(query));
            if(expression == null)
                throw new ArgumentNullException(nameof(expression));
            return query.GetFilteredSummary(this, expression, factory);
        }

        /// <summary>
        /// Shared null checks for the summary overloads, so every overload reports the same
        /// parameter names.
        /// </summary>
        private void ThrowIfInputValidationFails(IReadOnlyList<DateTime> times, IReadOnlyList<Int32> intervals)
        {
            if(times == null)
                throw new ArgumentNullException(nameof(times));
            if(intervals == null)
                throw new ArgumentNullException(nameof(intervals));
        }

        /// <summary>
        /// Extends the times and intervals checks with a non-null filter expression. An empty
        /// expression passes.
        /// </summary>
        private void ThrowIfInputValidationFails(IReadOnlyList<DateTime> times, IReadOnlyList<Int32> intervals, String expression)
        {
            ThrowIfInputValidationFails(times, intervals);
            if (expression == null)
                throw new ArgumentNullException(nameof(expression));
        }

        /// <summary>See the get stream summaries method on the PIStream object for a complete description.</summary>
        /// <param name="times">See other method for a description.</param>
        /// <param name="intervals">See other method for a description.</param>
        /// <param name="reverse">See other method for a description.</param>
        /// <param name="summariesType">See other method for a description.</param>
        /// <param name="calculationBasis">See other method for a description.</param>
        /// <param name="expression">The filter expression with lower case event time stamp(ts) on the left side of the operator space separated 
        /// from the right side of the expression containing time stamps, for example, ts>='1-JAN-16' (or using any valid AF Time string as seen above)</param>
        /// <typeparam name="T">Summary data type.</typeparam>
        /// <param name="factory">The factory.</param>
        /// <returns>Typed <see cref="IEnumerable{T}" /></returns>
        /// <exception cref="System.ArgumentNullException">times\intervals</exception>
        public IEnumerable<T> GetFilteredSummary<T>(IReadOnlyList<DateTime> times, IReadOnlyList<Int32> intervals, Boolean reverse, 
            SummariesType summariesType, CalculationBasis calculationBasis, String expression, ISummaryResultFactory<T> factory)
        {
            ThrowIfInputValidationFails(times, intervals, expression);

            // RecordedValuesSummaryQuery is the filtered variant with no sampling parameters. The
            // MinSampleTimeSummaryQuery and IntervalSummaryQuery overloads below add a minimum
            // sample time or sample times and intervals.
            var query = new RecordedValuesSummaryQuery
            {
                Times = times,
                Intervals = intervals,
                ReverseOrder = reverse,
                Type = summariesType,
                Calculation = calculationBasis
            };

            return query.GetFilteredSummary(this, expression, factory);
        }

        /// <summary>See other method for a description.</summary>
        /// <param name="times">See other method for a description.</param>
        /// <param name="intervals">See other method for a description.</param>
        /// <param name="reverse">See other method for a description.</param>
        /// <param name="summariesType">See other method for a description.</param>
        /// <param name="calculationBasis">See other method for a description.</param>
        /// <param name="expression">The filter expression with lower case event time stamp(ts) on the left side of the operator space separated 
        /// from the right side of the expression containing time stamps, for example, ts>='1-JAN-16' (or using any valid AF Time string as seen above)</param>
        /// <param name="minSampleInterval">The minimum sample interval.</param>
        /// <typeparam name="T">Summary data type.</typeparam>
        /// <param name="factory">The factory.</param>
        /// <returns>Typed <see cref="IEnumerable{T}" /></returns>
        /// <exception cref="System.ArgumentNullException">times\intervals</exception>
        public IEnumerable<T> GetFilteredSummary<T>(IReadOnlyList<DateTime> times, IReadOnlyList<Int32> intervals, Boolean reverse, SummariesType summariesType, 
            CalculationBasis calculationBasis, String expression, TimeSpan minSampleInterval, ISummaryResultFactory<T> factory)
        {
            ThrowIfInputValidationFails(times, intervals, expression);

            var query = new MinSampleTimeSummaryQuery
            {
                Times = times,
                Intervals = intervals,
                ReverseOrder = reverse,
                Type = summariesType,
                Calculation = calculationBasis,
                MinSampleTime = minSampleInterval
            };

            return query.GetFilteredSummary(this, expression, factory);
        }

        /// <summary>See other method for a description.</summary>
        /// <param name="times">See other method for a description.</param>
        /// <param name="intervals">See other method for a description.</param>
        /// <param name="reverse">See other method for a description.</param>
        /// <param name="summariesType">See other method for a description.</param>
        /// <param name="calculationBasis">See other method for a description.</param>
        /// <param name="expression">The filter expression with lower case event time stamp(ts) on the left side of the operator space separated 
        /// from the right side of the expression containing time stamps, for example, ts>='1-JAN-16' (or using any valid AF Time string as seen above)</param>
        /// <param name="filterTimes">The filter times.</param>
        /// <param name="filterIntervals">The filter intervals.</param>
        /// <typeparam name="T">Summary data type.</typeparam>
        /// <param name="factory">The factory.</param>
        /// <returns>Typed <see cref="IEnumerable{T}" /></returns>
        /// <exception cref="System.ArgumentNullException">times\intervals\sampleTimes\sampleIntervals</exception>
        public IEnumerable<T> GetFilteredSummary<T>(IReadOnlyList<DateTime> times, IReadOnlyList<Int32> intervals, Boolean reverse, SummariesType summariesType, 
            CalculationBasis calculationBasis, String expression, IReadOnlyList<DateTime> filterTimes, IReadOnlyList<Int32> filterIntervals, 
            ISummaryResultFactory<T> factory)
        {
            ThrowIfInputValidationFails(times, intervals, expression);
            // The sample times and intervals for the interval-based filter are checked separately
            // because the shared helper does not know about them.
            if(filterTimes == null)
                throw new ArgumentNullException(nameof(filterTimes));
            if(filterIntervals == null)
                throw new ArgumentNullException(nameof(filterIntervals));

            var query = new IntervalSummaryQuery
            {
                Times = times,
                Intervals = intervals,
                ReverseOrder = reverse,
                Type = summariesType,
                Calculation = calculationBasis,
                SampleTimes = filterTimes,
                SampleIntervals = filterIntervals
            };
            return query.GetFilteredSummary(this, expression, factory);
        }
        #endregion

        #region Asynchronous Summary Retrieval Methods

        // just like above but async...

        /// <summary>Gets an empty query, one that produces one summary result the exact length of time between start time and end time of the query.</summary>
        /// <param name="query">The query</param>
        /// <returns>Summary</returns>
        public async Task<IEnumerable<Summary>> GetSummaryAsync(SummaryQuery query)
        {
            if(query == null)
                throw new ArgumentNullException(nameof(query));

            return await query.GetSummaryAsync(this).ConfigureAwait(false);
        }

        /// <summary>Gets the summaries.</summary>
        /// <typeparam name="T">The summary type</typeparam>
        /// <param name="query">The query</param>
        /// <param name="factory">The summary factory</param>
        /// <returns>Typed <see cref="IEnumerable{T}" /></returns>
        public async Task<IEnumerable<T>> GetSummaryAsync<T>(SummaryQuery query, ISummaryResultFactory<T> factory)
        {
            if (query is null)
                throw new ArgumentNullException(nameof(query));

            return await query.GetSummaryAsync<T>(this, factory).ConfigureAwait(false);
        }

        /// <summary>See the get stream summaries method on the PIStream object for a complete description.</summary>
        /// <param name="times">See other method for a description.</param>
        /// <param name="intervals">See other method for a description.</param>
        /// <param name="reverse">See other method for a description.</param>
        /// <param name="summariesType">See other method for a description.</param>
        /// <param name="calculationBasis">See other method for a description.</param>
        /// <typeparam name="T">Summary data type.</typeparam>
        /// <param name="factory">The factory.</param>
        /// <returns>Typed <see cref="IEnumerable{T}" /></returns>
        /// <exception cref="System.ArgumentNullException">times\intervals</exception>
        public async Task<IEnumerable<T>> GetSummaryAsync<T>(IReadOnlyList<DateTime> times, IReadOnlyList<Int32> intervals, Boolean reverse,
            SummariesType summariesType, CalculationBasis calculationBasis, ISummaryResultFactory<T> factory)
        {
            ThrowIfInputValidationFails(times, intervals);

            var query = new SummaryQuery
            {
                Times = times,
                Intervals = intervals,
                ReverseOrder = reverse,
                Type = summariesType,
                Calculation = calculationBasis
            };
            return await query.GetSummaryAsync<T>(this, factory).ConfigureAwait(false);
        }

        /// <summary>Gets filtered summaries.</summary>
        /// <param name="query">The query</param>
        /// <param name="expression">The filter expression with lower case event time stamp(ts) on the left side of the operator space separated 
        /// from the right side of the expression containing time stamps, for example, ts>='1-JAN-16' (or using any valid AF Time string as seen above)</param>
        /// <returns>Summary</returns>
        /// <exception cref="System.ArgumentNullException">query\standardFilterExpression</exception>
        public async Task<IEnumerable<Summary>> GetFilteredSummaryAsync(ISampleSummaryQuery query, String expression)
        {
            // Only the query is checked here. The expression is passed to the query as given.
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            return await query.GetFilteredSummaryAsync(this, expression).ConfigureAwait(false);
        }

        /// <summary>Gets filtered summaries.</summary>
        /// <typeparam name="T">The summary type</typeparam>
        /// <param name="query">The query</param>
        /// <param name="expression">The filter expression with lower case event time stamp(ts) on the left side of the operator space separated 
        /// from the right side of the expression containing time stamps, for example, ts>='1-JAN-16' (or using any valid AF Time string as seen above)</param>
        /// <param name="factory">The summary factory</param>
        /// <returns>Typed <see cref="IEnumerable{T}" /></returns>
        /// <exception cref="System.ArgumentNullException">query\standardFilterExpression</exception>
        public async Task<IEnumerable<T>> GetFilteredSummaryAsync<T>(ISampleSummaryQuery query, String expression, ISummaryResultFactory<T> factory)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            return await query.GetFilteredSummaryAsync<T>(this, expression, factory).ConfigureAwait(false);
        }

        /// <summary>See the get stream summaries method on the PIStream object for a complete description.</summary>
        /// <param name="times">See other method for a description.</param>
        /// <param name="intervals">See other method for a description.</param>
        /// <param name="reverse">See other method for a description.</param>
        /// <param name="summariesType">See other method for a description.</param>
        /// <param name="calculationBasis">See other method for a description.</param>
        /// <param name="expression">The filter expression with lower case event time stamp(ts) on the left side of the operator space separated 
        /// from the right side of the expression containing time stamps, for example, ts>='1-JAN-16' (or using any valid AF Time string as seen above)</param>
        /// <typeparam name="T">Summary data type.</typeparam>
        /// <param name="factory">The factory.</param>
        /// <returns>Typed <see cref="IEnumerable{T}" /></returns>
        /// <exception cref="System.ArgumentNullException">times\intervals</exception>
        public async Task<IEnumerable<T>> GetFilteredSummaryAsync<T>(IReadOnlyList<DateTime> times, IReadOnlyList<Int32> intervals, Boolean reverse, 
            SummariesType summariesType, CalculationBasis calculationBasis, String expression, ISummaryResultFactory<T> factory)
        {
            ThrowIfInputValidationFails(times, intervals, expression);

            var query = new RecordedValuesSummaryQuery
            {
                Times = times,
                Intervals = intervals,
                ReverseOrder = reverse,
                Type = summariesType,
                Calculation = calculationBasis
            };
            return await query.GetFilteredSummaryAsync(this, expression, factory).ConfigureAwait(false);
        }

        /// <summary>See other method for a description.</summary>
        /// <param name="times">See other method for a description.</param>
        /// <param name="intervals">See other method for a description.</param>
        /// <param name="reverse">See other method for a description.</param>
        /// <param name="summariesType">See other method for a description.</param>
        /// <param name="calculationBasis">See other method for a description.</param>
        /// <param name="expression">The filter expression with lower case event time stamp(ts) on the left side of the operator space separated 
        /// from the right side of the expression containing time stamps, for example, ts>='1-JAN-16' (or using any valid AF Time string as seen above)</param>
        /// <param name="minSampleInterval">The minimum sample interval.</param>
        /// <typeparam name="T">Summary data type.</typeparam>
        /// <param name="factory">The factory.</param>
        /// <returns>Typed <see cref="IEnumerable{T}" /></returns>
        /// <exception cref="System.ArgumentNullException">times\intervals</exception>
        public async Task<IEnumerable<T>> GetFilteredSummaryAsync<T>(IReadOnlyList<DateTime> times, IReadOnlyList<Int32> intervals, Boolean reverse,
            SummariesType summariesType, CalculationBasis calculationBasis, String expression, TimeSpan minSampleInterval, ISummaryResultFactory<T> factory)
        {
            ThrowIfInputValidationFails(times, intervals, expression);

            var query = new MinSampleTimeSummaryQuery
            {
                Times = times,
                Intervals = intervals,
                ReverseOrder = reverse,
                Type = summariesType,
                Calculation = calculationBasis,
                MinSampleTime = minSampleInterval
            };
            return await query.GetFilteredSummaryAsync(this, expression, factory).ConfigureAwait(false);
        }

        /// <summary>See other method for a description.</summary>
        /// <param name="times">See other method for a description.</param>
        /// <param name="intervals">See other method for a description.</param>
        /// <param name="reverse">See other method for a description.</param>
        /// <param name="summariesType">See other method for a description.</param>
        /// <param name="calculationBasis">See other method for a description.</param>
        /// <param name="expression">The filter expression with lower case event time stamp(ts) on the left side of the operator space separated 
        /// from the right side of the expression containing time stamps, for example, ts>='1-JAN-16' (or using any valid AF Time string as seen above)</param>
        /// <param name="filterTimes">The filter times.</param>
        /// <param name="filterIntervals">The filter intervals.</param>
        /// <typeparam name="T">Summary data type.</typeparam>
        /// <param name="factory">The factory.</param>
        /// <returns>Typed <see cref="IEnumerable{T}" /></returns>
        /// <exception cref="System.ArgumentNullException">times\intervals\sampleTimes\sampleIntervals</exception>
        public async Task<IEnumerable<T>> GetFilteredSummaryAsync<T>(IReadOnlyList<DateTime> times, IReadOnlyList<Int32> intervals, Boolean reverse, 
            SummariesType summariesType, CalculationBasis calculationBasis, String expression, IReadOnlyList<DateTime> filterTimes, 
            IReadOnlyList<Int32> filterIntervals, ISummaryResultFactory<T> factory)
        {
            ThrowIfInputValidationFails(times, intervals, expression);
            if(filterTimes == null)
                throw new ArgumentNullException(nameof(filterTimes));
            if(filterIntervals == null)
                throw new ArgumentNullException(nameof(filterIntervals));

            var query = new IntervalSummaryQuery
            {
                Times = times,
                Intervals = intervals,
                ReverseOrder = reverse,
                Type = summariesType,
                Calculation = calculationBasis,
                SampleTimes = filterTimes,
                SampleIntervals = filterIntervals
            };
            return await query.GetFilteredSummaryAsync<T>(this, expression, factory).ConfigureAwait(false);
        }
        #endregion

        /// <summary>
        /// Maps each point type to the CLR type DataType reports. Float16 widens to Single. Any
        /// type not listed, Undefined included, makes DataType throw.
        /// </summary>
        private static readonly IDictionary<PointType, Type> _dataTypes = new Dictionary<PointType, Type>
        {
            { PointType.Blob, typeof(Byte[]) },
            { PointType.Digital, typeof(EventState) },
            { PointType.Float16, typeof(Single) },
            { PointType.Float32, typeof(Single) },
            { PointType.Float64, typeof(Double) },
            { PointType.Int16, typeof(Int16) },
            { PointType.Int32, typeof(Int32) },
            { PointType.String, typeof(String) },
            { PointType.Timestamp, typeof(DateTime) }
        };
    }
}
