/*
 * Wraps native PI structures for three jobs: querying a message log, editing a stream query, and
 * walking a batch of event updates one entry at a time. MessageReader is built only by its static
 * Query methods, against a ClientChannel or locally, and hands the work to QueryInternal; its
 * query definition, result set and bookmark are released together by DisposeEnumerator.
 * StreamQuery guards edits on a native query pointer and frees that pointer on dispose.
 * EventUpdateCollection keeps a cursor index and one reusable native event buffer; MoveNext fills
 * the buffer through SetCurrentEvent and the CurrentEventAs methods read it, and the buffer is
 * freed when the cursor runs past the last entry or on dispose. PISecurityException carries an
 * optional Identity string.
 */
namespace OSIsoft.PI.Net
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using OSIsoft.PI.Configuration;
    using OSIsoft.PI.Resources;

    /// <summary>
    /// Reads the contents of a PI Message Log.
    /// </summary>
    public partial class MessageReader : IDisposable
    {
        #region constructors
        /// <summary>
        /// Takes the version reported by the channel's server. The three native handles start null,
        /// so DisposeEnumerator skips any that are never assigned.
        /// </summary>
        private  MessageReader (ClientChannel channel)
        {
            _channel = channel;
            _version = channel.ServerVersion;
            _queryDefinition = null;
            _results = null;
            _bookmark = null;
        }
        /// <summary>
        /// With no channel, the version comes from the SessionManager singleton's local lookup
        /// instead of a server.
        /// </summary>
        private  MessageReader ()
        {
            _channel = null;
            _version = SessionManager.Instance.GetLocalPIMsgSSVersion();
            _queryDefinition = null;
            _results = null;
            _bookmark = null;
        }
        #endregion

        #region constants
        /// <summary>
        /// A mutable static, so any change is seen by every reader in the process.
        /// </summary>
        private  static int _targetRequestCount = 100;
        /// <summary>
        /// Built once per type and shared by every reader.
        /// </summary>
        private  static Version  ExtendedSearchVersion = new Version (3, 4, 380);
        #endregion

        #region Methods
        /// <summary>
        /// Query is not an iterator, so the null check throws at call time, not on first
        /// enumeration.
        /// </summary>
        public static IEnumerable<MessageEntry>  Query (MessageQuery messageQuery)
        {
            if (messageQuery == null)
                throw new ArgumentNullException ("messageQuery");
            return new MessageReader ().QueryInternal (messageQuery);
        }
        /// <summary>
        /// The channel is checked before the query, so when both are null the exception names the
        /// channel.
        /// </summary>
        public static IEnumerable<MessageEntry>  Query (ClientChannel channel, MessageQuery messageQuery)
        {
            if (channel == null)
                throw new ArgumentNullException (Nonlocalizable.Channel);
            if (messageQuery == null)
                throw new ArgumentNullException ("messageQuery");
            return new MessageReader (channel).QueryInternal (messageQuery);
        }
        /// <summary>
        /// Sets _continue back to true and rewinds the native bookmark. Needs _bookmark to be
        /// non-null, or the call throws NullReferenceException.
        /// </summary>
        private unsafe void  Reset ()
        {
            _continue = true;
            NativeMethods.ResetBookmark (_bookmark.GetPointer ());
        }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Disposes each of the query definition, result set and bookmark that is present. With
        /// false it does nothing, so a finalizer-style path never touches these managed wrappers.
        /// </summary>
        private  void  DisposeEnumerator ([MarshalAs (UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                if (_queryDefinition != null)
                    _queryDefinition.Dispose ();
                if (_results != null)
                    _results.Dispose ();
                if (_bookmark != null)
                    _bookmark.Dispose ();
            }
        }
        /// <summary>
        /// Only the disposing path does any work.
        /// </summary>
        protected virtual void  Dispose ([MarshalAs (UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                DisposeEnumerator (true);
        }
        /// <summary>
        /// Runs the full release and then tells the GC no finalization is needed.
        /// </summary>
        public  void  Dispose ()
        {
            Dispose (true);
            GC.SuppressFinalize (this);
        }
        #endregion
        private  ClientChannel _channel;
        private  MessageBookmark _bookmark;
        private  MessageQueryDefinition _queryDefinition;
        private  MessageResultSet _results;
        /// <summary>
        /// Set to true by Reset.
        /// </summary>
        private  bool _continue;
        /// <summary>
        /// Holds the server version or the local version, depending on which constructor ran.
        /// </summary>
        private  Version _version;

        /// <summary>
        /// Same effect as DisposeEnumerator(true).
        /// </summary>
        private  void  ReleaseEnumerator ()
        {
            DisposeEnumerator (true);
        }

    }
    public partial class StreamQuery : IDisposable
    {
        #region Methods
        /// <summary>
        /// A null _query pointer is treated as disposed. Any existing entry for the attribute is
        /// removed first, so after the call the attribute appears once with the new value and
        /// operator. For example, replacing a value-equals-5 condition with value-greater-than-10
        /// leaves only the second.
        /// </summary>
        public unsafe void  AddOrReplace (StreamAttributeIdentifier attribute, Object value, PIRelationalOperator relationalOperator)
        {
            if (_query == null)
                throw new ObjectDisposedException (GetType().Name);
            if (ContainsAttribute(attribute))
                Remove(attribute);
            Add(attribute, value, relationalOperator);
        }

        #endregion

        #region IDisposable implementation
        [HandleProcessCorruptedStateExceptions]
        protected virtual void  Dispose ([MarshalAs (UnmanagedType.U1)] bool disposing)
        {
            // Both branches call ReleaseQuery, so explicit disposal and the finalizer path free
            // the native query the same way.
            if (disposing)
                ReleaseQuery ();
            else
                ReleaseQuery ();
        }
        public  void  Dispose ()
        {
            Dispose (true);
            GC.SuppressFinalize (this);
        }
        #endregion
        /// <summary>
        /// Native query handle; null makes AddOrReplace throw ObjectDisposedException.
        /// </summary>
        private unsafe PIquery* _query;

        private  void  ReleaseQuery ()
        {
            FreeQuery ();
        }
    }
    /// <summary>
    /// The PISecurityException class represents the exception that is thrown
    /// when an error occurs within the security services.
    /// </summary>
    [Serializable]
    public class PISecurityException : PIException
    {
        #region constructors
        /// <summary>
        /// Neither this constructor nor GetObjectData carries _identity, so Identity is null after
        /// a round trip through serialization.
        /// </summary>
        protected  PISecurityException (SerializationInfo info, StreamingContext context) : base(info, context)
        {}

        /// <summary>
        /// Identity starts null and is filled only through the internal setter.
        /// </summary>
        internal  PISecurityException (String message, Exception innerEx) : base(message, innerEx)
        {
            _identity = null;
        }
        internal  PISecurityException (String message) : base(message)
        {
            _identity = null;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The LinkDemand requires the immediate caller to hold SerializationFormatter permission.
        /// Only base data is written.
        /// </summary>
        [SecurityPermission (SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void  GetObjectData (SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Readable by anyone; settable only inside the assembly.
        /// </summary>
        public  String  Identity
        {
            get
            {
                return _identity;
            }
            internal set
            {
                _identity = value;
            }
        }
        #endregion
        private String _identity;
    }
    internal partial class EventUpdateCollection : IDisposable
    {
        #region constructors
        /// <summary>
        /// Stores the native event data, the per-event stream IDs, the per-event mode IDs and the
        /// mapping from mode to EventUpdateType. The cursor starts at -1 so the first MoveNext
        /// lands on index 0, and no event buffer exists until then.
        /// </summary>
        public unsafe EventUpdateCollection (RptrPtrDbPvRef_t data, RptrPtrValueID_t primaryIDs, RptrPtrValueID_t secondaryIDs, Func<Int32, EventUpdateType> getEventUpdateType)
        {
            _data = data;
            _primaryIDs = primaryIDs;
            _secondaryIDs = secondaryIDs;
            _getEventUpdateType = getEventUpdateType;
            _currentIndex = -1;
            _currentEvent = (PIevent *)IntPtr.Zero.ToPointer ();
        }
        /// <summary>
        /// With every source null, GetCount returns 0, so MoveNext compares -1 with 0 - 1, finds
        /// them equal, and returns false at once.
        /// </summary>
        public unsafe EventUpdateCollection ()
        {
            _data = null;
            _primaryIDs = null;
            _secondaryIDs = null;
            _getEventUpdateType = null;
            _currentIndex = -1;
            _currentEvent = (PIevent *)IntPtr.Zero.ToPointer ();
        }
        #endregion

        #region Properties
        protected  Int32  CurrentIndex
        {
            get
            {
                return _currentIndex;
            }
        }
        /// <summary>
        /// Throws NullReferenceException once ReleaseNativeData has cleared _data.
        /// </summary>
        protected unsafe DbPvRef_t*  Data
        {
            get
            {
                return _data.GetReference ();
            }
        }
        /// <summary>
        /// Exposes the mode IDs that UpdateTypeOfCurrentEvent reads.
        /// </summary>
        protected unsafe ValueID_t*  Modes
        {
            get
            {
                return _secondaryIDs.GetReference ();
            }
        }
        public virtual Int32  Count
        {
            get
            {
                return GetCount ();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Copies the field to a local before testing it; returns 0 for the empty constructor or
        /// after release.
        /// </summary>
        protected unsafe Int32  GetCount ()
        {
            RptrPtrDbPvRef_t data = _data;
            return (data != null ? (Int32)NativeMethods.GetDbPvRefCount (data.GetReference ()) : 0);
        }
        /// <summary>
        /// Trace for 3 entries: calls one to three move the index to 0, 1 and 2 and return true;
        /// call four sees 2 == 3 - 1, frees the buffer and returns false. A later call returns
        /// false again without a double free, because the pointer was cleared. The 24-byte buffer
        /// is allocated and initialized once and reused for every index. If allocation returns
        /// null, SetCurrentEvent still runs with a null buffer.
        /// </summary>
        [return: MarshalAs (UnmanagedType.U1)]
        public virtual unsafe Boolean  MoveNext ()
        {
            Int32 count;
            PIevent *finished;
            PIevent *initialized;
            PIevent *allocated;
            count = GetCount ();
            if (_currentIndex == (count - 1))
            {
                finished = _currentEvent;
                if (finished != null)
                {
                    NativeMethods.FreeEvent (finished);
                    NativeMethods.Delete ((void *)finished);
                }
                _currentEvent = (PIevent *)IntPtr.Zero.ToPointer ();
                return false;
            }
            if (_currentEvent == null)
            {
                allocated = (PIevent *)NativeMethods.New (24UL);
                if (allocated != null)
                    initialized = NativeMethods.InitEvent (allocated);
                else
                    initialized = (PIevent *)IntPtr.Zero.ToPointer ();
                _currentEvent = initialized;
            }
            _currentIndex++;
            SetCurrentEvent ();
            return true;
        }
        /// <summary>
        /// Valid only after MoveNext returned true. Reads the mode ID at the cursor and maps it
        /// through the supplied delegate.
        /// </summary>
        public unsafe EventUpdateType  UpdateTypeOfCurrentEvent ()
        {
            Int32 mode;
            mode = *NativeMethods.GetValueIdAt (_secondaryIDs.GetReference (), (UInt64)_currentIndex);
            return _getEventUpdateType.Invoke (mode);
        }
        public unsafe PointType  TypeOfCurrentEvent ()
        {
            return ReadEvents.GetDataType (_currentEvent);
        }
        /// <summary>
        /// Each CurrentEventAs method follows the same steps: the primary ID at the cursor becomes
        /// streamID, Unpack fills timestamp, state and annotation from the buffer, and the value is
        /// pulled from the same buffer read as a PIvalue. Call only after MoveNext returned true.
        /// </summary>
        public unsafe Byte []  CurrentEventAsBlob (out Int32 streamID, out DateTime timestamp, out EventState state, out ReadEvent annotation)
        {
            Int32 sid;
            sid = *NativeMethods.GetValueIdAt (_primaryIDs.GetReference (), (UInt64)_currentIndex);
            streamID = sid;
            ReadEvents.Unpack (_currentEvent, sid, out timestamp, out state, out annotation);
            return NativeMethods.ExtractBlob ((PIvalue *)_currentEvent);
        }
        public unsafe EventState  CurrentEventAsDigital (out Int32 streamID, out DateTime timestamp, out EventState state, out ReadEvent annotation)
        {
            Int32 sid;
            sid = *NativeMethods.GetValueIdAt (_primaryIDs.GetReference (), (UInt64)_currentIndex);
            streamID = sid;
            ReadEvents.Unpack (_currentEvent, sid, out timestamp, out state, out annotation);
            return NativeMethods.ExtractDigitalState ((PIvalue *)_currentEvent);
        }
        public unsafe Single  CurrentEventAsFloat32 (out Int32 streamID, out DateTime timestamp, out EventState state, out ReadEvent annotation)
        {
            Int32 sid;
            sid = *NativeMethods.GetValueIdAt (_primaryIDs.GetReference (), (UInt64)_currentIndex);
            streamID = sid;
            ReadEvents.Unpack (_currentEvent, sid, out timestamp, out state, out annotation);
            // The value is read as a double and narrowed to float.
            return (Single)NativeMethods.ExtractFloat64 ((PIvalue *)_currentEvent);
        }
        public unsafe Double  CurrentEventAsFloat64 (out Int32 streamID, out DateTime timestamp, out EventState state, out ReadEvent annotation)
        {
            Int32 sid;
            sid = *NativeMethods.GetValueIdAt (_primaryIDs.GetReference (), (UInt64)_currentIndex);
            streamID = sid;
            ReadEvents.Unpack (_currentEvent, sid, out timestamp, out state, out annotation);
            return NativeMethods.ExtractFloat64 ((PIvalue *)_currentEvent);
        }
        public unsafe Int16  CurrentEventAsInt16 (out Int32 streamID, out DateTime timestamp, out EventState state, out ReadEvent annotation)
        {
            Int32 sid;
            sid = *NativeMethods.GetValueIdAt (_primaryIDs.GetReference (), (UInt64)_currentIndex);
            streamID = sid;
            ReadEvents.Unpack (_currentEvent, sid, out timestamp, out state, out annotation);
            // The value is cast double to int (truncating) and then to short. In an unchecked
            // context 70000.0 becomes 70000 and then wraps to 4464.
            return (Int16)(Int32)NativeMethods.ExtractFloat64 ((PIvalue *)_currentEvent);
        }
        public unsafe Int32  CurrentEventAsInt32 (out Int32 streamID, out DateTime timestamp, out EventState state, out ReadEvent annotation)
        {
            Int32 sid;
            sid = *NativeMethods.GetValueIdAt (_primaryIDs.GetReference (), (UInt64)_currentIndex);
            streamID = sid;
            ReadEvents.Unpack (_currentEvent, sid, out timestamp, out state, out annotation);
            // The value is truncated toward zero, so -2.9 gives -2.
            return (Int32)NativeMethods.ExtractFloat64 ((PIvalue *)_currentEvent);
        }
        public unsafe String  CurrentEventAsString (out Int32 streamID, out DateTime timestamp, out EventState state, out ReadEvent annotation)
        {
            Int32 sid;
            sid = *NativeMethods.GetValueIdAt (_primaryIDs.GetReference (), (UInt64)_currentIndex);
            streamID = sid;
            ReadEvents.Unpack (_currentEvent, sid, out timestamp, out state, out annotation);
            return NativeMethods.ExtractString ((PIvalue *)_currentEvent);
        }
        public unsafe DateTime  CurrentEventAsDateTime (out Int32 streamID, out DateTime timestamp, out EventState state, out ReadEvent annotation)
        {
            Int32 sid;
            sid = *NativeMethods.GetValueIdAt (_primaryIDs.GetReference (), (UInt64)_currentIndex);
            streamID = sid;
            ReadEvents.Unpack (_currentEvent, sid, out timestamp, out state, out annotation);
            return NativeMethods.ExtractDateTime ((PIvalue *)_currentEvent);
        }

        #endregion

        #region IDisposable implementation
        [HandleProcessCorruptedStateExceptions]
        protected virtual void  Dispose ([MarshalAs (UnmanagedType.U1)] bool disposing)
        {
            // Disposing releases the three wrappers and the buffer. The other path frees only the
            // native buffer and leaves the managed wrapper objects alone.
            if (disposing)
                ReleaseNativeData ();
            else
                FreeCurrentEvent ();
        }
        public  void  Dispose ()
        {
            Dispose (true);
            GC.SuppressFinalize (this);
        }
        #endregion
        private unsafe RptrPtrDbPvRef_t _data;
        /// <summary>
        /// Stream ID for each event, read at the cursor index.
        /// </summary>
        private unsafe RptrPtrValueID_t _primaryIDs;
        /// <summary>
        /// Mode ID for each event, turned into an EventUpdateType by _getEventUpdateType.
        /// </summary>
        private unsafe RptrPtrValueID_t _secondaryIDs;
        private Func<Int32, EventUpdateType> _getEventUpdateType;
        private Int32 _currentIndex;
        /// <summary>
        /// Reusable native event buffer, visible to subclasses; null means nothing is allocated.
        /// </summary>
        protected unsafe PIevent *_currentEvent;

        /// <summary>
        /// Each wrapper is disposed and its field nulled, so a repeated call skips it and GetCount
        /// then reports 0.
        /// </summary>
        private  void  ReleaseNativeData ()
        {
            RptrPtrDbPvRef_t data;
            RptrPtrValueID_t primaryIDs;
            RptrPtrValueID_t secondaryIDs;
            data = _data;
            if (data != null)
            {
                ((IDisposable)data).Dispose ();
                _data = null;
            }
            primaryIDs = _primaryIDs;
            if (primaryIDs != null)
            {
                ((IDisposable)primaryIDs).Dispose ();
                _primaryIDs = null;
            }
            secondaryIDs = _secondaryIDs;
            if (secondaryIDs != null)
            {
                ((IDisposable)secondaryIDs).Dispose ();
                _secondaryIDs = null;
            }
            FreeCurrentEvent ();
        }
        /// <summary>
        /// Uses the same FreeEvent-then-Delete order as MoveNext. Clearing the pointer makes a
        /// second call a no-op and lets MoveNext allocate a fresh buffer.
        /// </summary>
        private unsafe void  FreeCurrentEvent ()
        {
            PIevent *currentEvent;
            currentEvent = _currentEvent;
            if (currentEvent != null)
            {
                NativeMethods.FreeEvent (currentEvent);
                NativeMethods.Delete ((void *)currentEvent);
                _currentEvent = (PIevent *)IntPtr.Zero.ToPointer ();
            }
        }
    }
}
