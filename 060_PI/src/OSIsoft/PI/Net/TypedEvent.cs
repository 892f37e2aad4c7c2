using System;
using System.Linq;
using System.Text;
 
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.Base;

namespace OSIsoft.PI.Net
{
    // <summary>
    // A typed event extends from an event and adds a generic Value parameter that can represent the payload
    // associated with a PI Point. The size of the payload is dependent upon the type of the parameter.
    // </summary>
    // <typeparam name="T">
    // The type of the payload represented by this event.
    // </typeparam>
    // <seealso cref="OSIsoft.PI.Net.Base.EventBase"/>
    // <seealso cref="OSIsoft.PI.Net.Base.IEvent"/>
    public partial class TypedEvent<T> : EventBase, IEvent<T>
    {
        /// <summary>
        /// Internal storage for the value
        /// </summary>
        private T _value;

        // <summary>
        // static Size of this TypedEvent
        // </summary>
        private static int __fixedSize = -1;

        // <summary>
        // typeCode for T
        // </summary>
        internal static TypeCode __typeCode;

        // <summary>
        // flag to indicate when T is type Status
        // </summary>
        internal static Boolean __isStatus = false;

        // <summary>
        // Create a new typed event
        // </summary>
        public TypedEvent()
        { if (TypedEvent<T>.__fixedSize < 0) Initialize(); }

        #region Public Properties
        /// <summary>
        /// Size of 'blob' storage for this event. In practice this is only set when T is of type System.String.
        /// The assumption is that non-string values can be stored in 
        /// the fixed size buffer of this event of size 'fixedSize'
        /// </summary>
        public virtual int BlobStorage
        {
            get
            {
                // Only string events use blob storage, and only when the state is good. The size
                // is the ASCII byte count plus a 4-byte length prefix, so "abc" gives 7.
                if (TypedEvent<T>.__typeCode == TypeCode.String)
                {
                    // A null value converts to null, and GetByteCount then throws.
                    if (_state.IsGood())
                        return System.Text.Encoding.ASCII.GetByteCount(Modify.ToType<String>(_value)) + sizeof(Int32);
                }

                return 0;
            }
        }

        /// <summary>
        /// Maximum size of this event in bytes
        /// </summary>
        public virtual int FixedSize
        {
            get { return __fixedSize; }
        }

        /// <summary>
        /// Value of the event. This is the payload associated with the PI Point
        /// </summary>
        public virtual T Value
        {
            get
            {
                //
                // Convert some types more appropriately to our internal framework type
                //
                if (__isStatus)
                {
                    // For status-typed events the value is the state itself, and no separate value
                    // is stored.
                    return (T)Convert.ChangeType(this._state, typeof(T));
                }

                return _value;
            }
            set
            {
                //
                // convert some types more appropriately
                //
                if (__isStatus)
                {
                    this._state = (EventState)Convert.ChangeType(value, typeof(EventState));
                }
                else
                {
                    _value = value;
                }
            }
        }
        #endregion

        #region Public Methods

        public override void Read(byte[] readBuffer, ref int position)
        {
            base.Read(readBuffer, ref position);

            // Bad states and status types carry no payload bytes, so the position stops right
            // after the header.
            if (!__isStatus && _state.IsGood())
            {
                switch (TypedEvent<T>.__typeCode)
                {
                    case TypeCode.Int16:
                        _value = Modify.ToType<T>(Modify.ReadInt16(readBuffer, ref position));
                        break;

                    case TypeCode.Int32:
                        _value = Modify.ToType<T>(Modify.ReadInt32(readBuffer, ref position));
                        break;

                    case TypeCode.UInt32:
                        _value = Modify.ToType<T>(Modify.ReadUInt32(readBuffer, ref position));
                        break;

                    case TypeCode.Int64:
                        _value = Modify.ToType<T>(Modify.ReadInt64(readBuffer, ref position));
                        break;

                    // UInt64 payloads use the same 8 bytes as Int64, reinterpreted as unsigned.
                    case TypeCode.UInt64:
                        _value = Modify.ToType<T>(unchecked((UInt64)Modify.ReadInt64(readBuffer, ref position)));
                        break;

                    case TypeCode.Single:
                        _value = Modify.ToType<T>(Modify.ReadSingle(readBuffer, ref position));
                        break;

                    case TypeCode.Double:
                        _value = Modify.ToType<T>(Modify.ReadDouble(readBuffer, ref position));
                        break;

                    // String payloads are read through ReadBlob, not here.
                    case TypeCode.String:
                        break;

                    case TypeCode.DateTime:
                        _value = Modify.ToType<T>(new DateTime(Modify.ReadInt64(readBuffer, ref position), DateTimeKind.Utc));
                        break;

                    default:
                        break;
                }
            }
        }

        public override void ReadBlob(byte[] readBuffer, ref int position)
        {
            if (TypedEvent<T>.__typeCode == TypeCode.String)
            {
                // The blob layout is a 4-byte length followed by that many ASCII bytes. A negative
                // or oversized length throws.
                int len = (int)Modify.ReadInt32(readBuffer, ref position);
                byte[] buffer = new byte[len];
                Buffer.BlockCopy(readBuffer, position, buffer, 0, len);
                // Non-ASCII bytes decode as '?'.
                _value = Modify.ToType<T>(System.Text.Encoding.ASCII.GetString(buffer));
                position += len;
            }
        }

        public override void WriteBlob(byte[] writeBuffer, ref int position)
        {
            if (TypedEvent<T>.__typeCode == TypeCode.String)
            {
                int len;
                byte[] buffer;
                // Characters outside ASCII are written as '?'. The buffer must have room for
                // BlobStorage bytes.
                buffer = System.Text.Encoding.ASCII.GetBytes(Modify.ToType<String>(_value));
                len = buffer.Length;
                Modify.Write(len, writeBuffer, ref position);
                Buffer.BlockCopy(buffer, 0, writeBuffer, position, len);
                position += len;
            }
        }

        #endregion

        /// <summary>
        /// Creates a new archive event.
        /// </summary>
        /// <param name="pointID">
        /// The ID of the Point to which this Event belongs.
        /// </param>
        /// <param name="timeStamp">
        /// DateTime value of the event.
        /// </param>
        /// <param name="value">
        /// The payload that represents the status of the event.
        /// </param>
        /// <returns>
        /// A new archive event with a specified value.
        /// </returns>
        /// <seealso cref="OSIsoft.PI.Net.Ordinals"/>
        public static TypedEvent<T> New(int pointID, DateTime timeStamp, T value)
        {
            var evt = new TypedEvent<T>();
            evt.PointID = pointID;
            // New events default to NoReplace, so they do not overwrite an existing archive value.
            evt.Mode = EventUpdateMode.NoReplace;
            evt.TimeStamp = timeStamp;
            evt.Value = value;
            return evt;
        }

        /// <summary>
        /// Creates a new archive event.
        /// </summary>
        /// <param name="pointID">
        /// The ID of the Point to which this Event belongs.
        /// </param>
        /// <param name="timeStamp">
        /// DateTime value of the event.
        /// </param>
        /// <param name="badDigital">
        /// An enumerated value that represents the status of the event.
        /// </param>
        /// <returns>
        /// A new event with a specified status value.
        /// </returns>
        /// <remarks>
        /// A 
        /// <see cref="OSIsoft.PI.Net.TypedEvent"/> 
        /// event has both a value and a status associated with it the status value has a default value of 
        /// <see cref="OSIsoft.PI.Net.Ordinals.System"/>.
        /// </remarks>
        /// <seealso cref="OSIsoft.PI.Net.Ordinals"/>
        public static TypedEvent<T> New(int pointID, DateTime timeStamp, EventState badDigital)
        {
            var evt = new TypedEvent<T>();
            evt.PointID = pointID;
            evt.Mode = EventUpdateMode.NoReplace;
            evt.TimeStamp = timeStamp;
            evt.State = badDigital;
            return evt;
        }

        /// <summary>
        /// Creates a new archive event with a specified state value.
        /// </summary>
        /// <param name="pointID">
        /// The ID of the Point to which this Event belongs.
        /// </param>
        /// <param name="timeStamp">
        /// DateTime value of the event.
        /// </param>
        /// <param name="badState">
        /// An integer value defined in the digital states archive subsystem (PIGroupSS) that represents the status of the event.
        /// </param>
        /// <returns>
        /// An archive event object.
        /// </returns>
        /// <seealso cref="OSIsoft.PI.Net.Ordinals"/>
        public static TypedEvent<T> New(int pointID, DateTime timeStamp, int badState)
        {
            var evt = new TypedEvent<T>();
            evt.PointID = pointID;
            evt.Mode = EventUpdateMode.NoReplace;
            evt.TimeStamp = timeStamp;

            // The first argument of the state is fixed at 0, and only the given bad-state code
            // varies.
            var badDigital = new EventState(0, badState);
            evt.State = badDigital;
            return evt;
        }
    }
}
