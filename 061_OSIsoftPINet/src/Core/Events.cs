/*
 * Wraps one native event array allocated through Module1 and keeps a managed event count beside
 * it. The constructors allocate the native block and build the array, either with a caller
 * capacity or with a default capacity of zero, and both pass the same growth value. GetAt and the
 * write-mode setters reach individual entries through Module1 accessors, limited to the first
 * _count entries. Pointer shrinks the native array to _count before handing out its address.
 * Dispose destroys the contents and frees the block, leaving _piEvents null so later releases do
 * nothing.
 */
using OSIsoft.PI.Resources;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Permissions;
using Microsoft.Win32;

namespace OSIsoft.PI.Net.Core
{
    internal class Events : IDisposable
    {
        /// <summary>
        /// Shrinks the native array only when it holds more entries than _count. For example, 5000
        /// native entries with _count 1200 are resized to 1200, while a native count equal to
        /// _count leaves the array alone.
        /// </summary>
        unsafe private void Trim()
        {
            int count = this._count;
            if (global::Module1.GetEventArrayCount(this._piEvents) > (uint)count)
            {
                global::Module1.ResizeEventArray(this._piEvents, (uint)count);
            }
        }

        /// <summary>
        /// The capacity is checked before any allocation, so a negative value throws without
        /// allocating. The flag checked in finally frees the raw block if ConstructEventArray
        /// throws. If new returns null, _piEvents stays null instead of throwing.
        /// </summary>
        unsafe public Events(int capacity)
        {
            this._count = 0;
            if (capacity < 0)
            {
                string illegalArraySize = Localizable.IllegalArraySize;
                string count = Nonlocalizable.Count;
                throw new ArgumentOutOfRangeException(count, illegalArraySize);
            }
            PIeventArray_t* piEventPtr = (PIeventArray_t*)global::Module1.@new(36u);
            bool constructed = false;
            PIeventArray_t* array;
            try
            {
                if (piEventPtr != null)
                {
                    array = global::Module1.ConstructEventArray(piEventPtr, (uint)capacity, Events.DefaultArrayGrowth);
                }
                else
                {
                    array = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    global::Module1.delete((void*)piEventPtr, 36u);
                }
            }
            this._piEvents = array;
        }

        /// <summary>
        /// Follows the same allocation and rollback pattern as the capacity constructor, but uses
        /// DefaultInitialCapacity and DefaultArrayGrowth.
        /// </summary>
        unsafe public Events()
        {
            this._count = 0;
            PIeventArray_t* piEventPtr = (PIeventArray_t*)global::Module1.@new(36u);
            bool constructed = false;
            PIeventArray_t* array;
            try
            {
                if (piEventPtr != null)
                {
                    array = global::Module1.ConstructEventArray(piEventPtr, Events.DefaultInitialCapacity, Events.DefaultArrayGrowth);
                }
                else
                {
                    array = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    global::Module1.delete((void*)piEventPtr, 36u);
                }
            }
            this._piEvents = array;
        }

        unsafe void Cleanup()
        {
            if (this._piEvents != null)
            {
                this.ReleaseNative();
            }
        }

        /// <summary>
        /// Destroys the array contents before freeing the block, using the same byte size that was
        /// passed to new. Nulling the field makes a second call a no-op.
        /// </summary>
        unsafe private void ReleaseNative()
        {
            PIeventArray_t* piEvents = this._piEvents;
            if (piEvents != null)
            {
                global::Module1.DestroyEventArray(piEvents);
                global::Module1.delete((void*)piEvents, 36u);
            }
            this._piEvents = null;
        }

        public int Count
        {
            get
            {
                return this._count;
            }
        }

        /// <summary>
        /// Resets only the managed count. The native entries and capacity stay until Pointer calls
        /// Trim and shrinks the array to zero.
        /// </summary>
        public void Clear()
        {
            this._count = 0;
        }

        /// <summary>
        /// Applies the mode to entries 0 through _count-1. With _count 0 the do-while body never
        /// runs. The value is cast straight to PIevent.mode, so both enums must share numeric
        /// values.
        /// </summary>
        unsafe public void SetWriteModeForAll(EventWriteMode mode)
        {
            int index = 0;
            if (0 < this._count)
            {
                do
                {
                    global::Module1.EventMode(global::Module1.GetEventArrayRef(this._piEvents, (uint)index), (PIevent.mode)mode);
                    index = index + 1;
                }
                while (index < this._count);
            }
        }

        /// <summary>
        /// Unlike GetAt, this makes no range check against Count. The index is cast to uint and
        /// passed directly to the native accessor, so the caller must keep it within 0..Count-1.
        /// </summary>
        unsafe public void SetWriteModeAt(int index, EventWriteMode mode)
        {
            global::Module1.EventMode(global::Module1.GetEventArrayRef(this._piEvents, (uint)index), (PIevent.mode)mode);
        }

        /// <summary>
        /// Reads entry index into managed values and throws ArgumentOutOfRangeException when index
        /// is outside 0..Count-1. The write mode is returned as an int and also chooses how the
        /// rest of the event is unpacked.
        /// </summary>
        unsafe public void GetAt(int index, out int streamId, out DateTime timestamp,
            out object eventValue, out EventState state, out object annotation, out int writeMode)
        {
            if (index >= 0 && index < this._count)
            {
                PIeventwid* piEventPtr = global::Module1.GetEventArrayAt(this._piEvents, (uint)index);
                streamId = (int)global::Module1.GetEventStreamId(piEventPtr);
                PIevent* evt = global::Module1.GetEvent(piEventPtr);
                PIevent.mode eventMode = global::Module1.EventMode(piEventPtr);
                writeMode = (int)(eventMode);
                // For an ordinary event, Event.Unpack supplies the timestamp, state and
                // annotation. The value is then read from the same event pointer, treated as a
                // PIvalue.
                if (eventMode != PIevent.mode.timeRange)
                {
                    uint annotationHandle;
                    Event.Unpack(evt, out timestamp, out state, out annotationHandle, out annotation);
                    eventValue = global::Module1.ReadValue((PIvalue*)evt);
                }
                else
                {
                    // For a time-range event, the second DateTime unpacked becomes eventValue,
                    // state is set to its default and annotation is set to null.
                    DateTime dateTime = new DateTime();
                    Event.UnpackAsTimeRange(evt, out timestamp, out dateTime);
                    eventValue = dateTime;
                    state = default(EventState);
                    annotation = null;
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException(Nonlocalizable.Index);
            }
        }

        /// <summary>
        /// Reading this property has a side effect: it trims the native array to _count first, so
        /// native consumers see exactly Count entries.
        /// </summary>
        unsafe public int Pointer
        {
            get
            {
                this.Trim();
                return (int)this._piEvents;
            }
        }

        /// <summary>
        /// When disposing is true, release goes through Cleanup, which checks for null first. When
        /// it is false, ReleaseNative is called directly. Both paths end in the same release.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.Cleanup();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        unsafe public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private int _count;
        private unsafe PIeventArray_t* _piEvents;
        /// <summary>
        /// The parameterless constructor passes this as the initial capacity and DefaultArrayGrowth
        /// as the growth argument to ConstructEventArray.
        /// </summary>
        private static readonly uint DefaultInitialCapacity = 0;
        private static readonly uint DefaultArrayGrowth = 2000;
    }
}
