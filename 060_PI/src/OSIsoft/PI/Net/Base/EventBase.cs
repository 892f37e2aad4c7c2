using System;
using System.Linq;
 
using System.Runtime.CompilerServices;
using System.Security;

namespace OSIsoft.PI.Net.Base
{
    // <summary>
    // This is an abstract class by which actual Event classes can be derived
    // </summary>
    public abstract class EventBase : IPersist
    {
        #region Protected Members
        /// <summary>
        /// Internal value for the ID of the Point to which this Event belongs
        /// </summary>
        protected int _pointID;

        /// <summary>
        /// Internal value for the TimeStamp of this Event;
        /// </summary>
        protected DateTime _timeStamp;

        /// <summary>
        /// Internal value for the State of this Event;
        /// </summary>
        protected EventState _state;

        /// <summary>
        /// Internal value for the EventUpdateMode of this event which denotes how this event should be added
        /// to the archive storage
        /// </summary>
        protected EventUpdateMode _mode;
        #endregion

        // <summary>
        // Size of an Event
        // </summary>
        private static int _size = 20;

        #region Public Properties
        /// <summary>
        /// Size of this event's implementation
        /// </summary>
        public virtual int Size
        {
            // The fixed header size is 20 bytes, made of 8 for the timestamp, 4 for the point ID,
            // 4 for the mode, and 4 that are presumably taken by the state.
            get { return _size; }
        }

        /// <summary>
        /// ID of the Point to which this Event belongs
        /// </summary>
        public virtual int PointID
        {
            get { return _pointID; }
            set { _pointID = value; }
        }

        /// <summary>
        /// TimeStamp of this Event
        /// </summary>
        public virtual DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        /// <summary>
        /// State of this Event
        /// </summary>
        public virtual EventState State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// EventUpdateMode of this Event which denotes how this event should be added to the archive storage
        /// </summary>
        public virtual EventUpdateMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads the data from the internal byte array at 'readBuffer' starting at 'position'
        /// and is implemented by classes that need to serialize their payload.
        /// </summary>
        /// <param name="readBuffer">
        /// Internal byte array containing a serialized form of this event
        /// </param>
        /// <param name="position">
        /// Starting offset where this event is stored in the internal array
        /// </param>
        /// <seealso cref="OSIsoft.PI.Net.Base.IPersist"/>
        public virtual void Read(byte[] readBuffer, ref int position)
        {
            // Fields are read in the same order Write puts them: state, ticks, point ID, mode.
            // Changing one side breaks the other.
            _state.Read(readBuffer, ref position);
            // Stored ticks are treated as UTC.
            _timeStamp = new DateTime(Modify.ReadInt64(readBuffer, ref position), DateTimeKind.Utc);
            _pointID = Modify.ReadInt32(readBuffer, ref position);
            _mode = (EventUpdateMode)Modify.ReadInt32(readBuffer, ref position);
        }

        /// <summary>
        /// Writes the data to the internal byte array at 'writeBuffer' starting at 'position'
        /// and is implemented by classes that need to serialize their payload.
        /// </summary>
        /// <param name="writeBuffer">
        /// Internal byte array to hold a serialized form of this event
        /// </param>
        /// <param name="position">
        /// Starting offset where this event is to be stored in the internal array
        /// </param>
        /// <seealso cref="OSIsoft.PI.Net.Base.IPersist"/>
        public virtual void Write(byte[] writeBuffer, ref int position)
        {
            _state.Write(writeBuffer, ref position);
            // Local times are converted to UTC before writing, while Unspecified times are written
            // as they are and will be read back as UTC.
            Modify.Write(_timeStamp.Kind == System.DateTimeKind.Local ? _timeStamp.ToUniversalTime().Ticks : _timeStamp.Ticks, writeBuffer, ref position);
            Modify.Write(_pointID, writeBuffer, ref position);
            Modify.Write((int)_mode, writeBuffer, ref position);
        }

        /// <summary>
        /// Reads the data from the internal byte array at 'readbuffer' starting at 'position'. When the size of the payload exceeds what can be
        /// efficiently stored with the fixed size buffer, a 'blob' format is used to store a reference
        /// to a larger buffer.
        /// </summary>
        /// <param name="readBuffer">
        /// Internal byte array containing a serialized form of this event
        /// </param>
        /// <param name="position">
        /// Starting offset where this event is stored in the internal array
        /// </param>
        /// <seealso cref="OSIsoft.PI.Net.Base.IPersist"/>
        public virtual void ReadBlob(byte[] readBuffer, ref int position)
        {
            // no-op
        }

        /// <summary>
        /// Writes the data to the internal byte array at 'writeBuffer' starting at 'position'. When the size of the payload exceeds what can be
        /// efficiently stored with the fixed size buffer, a 'blob' format is used to store a reference to 
        /// a larger buffer
        /// </summary>
        /// <param name="writeBuffer">
        /// Internal byte array to hold a serialized form of this event
        /// </param>
        /// <param name="position">
        /// Starting offset where this event is to be stored in the internal array
        /// </param>
        /// <seealso cref="OSIsoft.PI.Net.Base.IPersist"/>
        public virtual void WriteBlob(byte[] writeBuffer, ref int position)
        {
            // no-op
        }

        #endregion
    }
}
