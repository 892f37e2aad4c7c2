using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Provides utilities for converting native events to Event objects.
    /// </summary>
    internal static class EventMarshaler
    {
        /// <summary>Reads the common event elements from native memory.</summary>
        /// <param name="ticks">- Event timestamp</param>
        /// <param name="stateSet">- The state set index.</param>
        /// <param name="stateValue">- The state value index.</param>
        /// <param name="annotated">- Zero when not annotated, non-zero when annotated.</param>
        /// <param name="questionable">- Zero when not questionable, non-zero when questionable.</param>
        /// <param name="substituted">- Zero when not substituted, non-zero when substituted.</param>
        /// <param name="annotationPtr">- Pointer to annotation data.</param>
        /// <param name="annotationType">- The annotation type (same as PIVariantType).</param>
        /// <param name="timestamp">- The timestamp as a DateTime</param>
        /// <param name="state">- The event state object.</param>
        /// <param name="annotation">- The annotation object.</param>
        private static void CreateEventElements(Int64 ticks, UInt32 stateSet, UInt32 stateValue, Int32 annotated,
            Int32 questionable, Int32 substituted, IntPtr annotationPtr, Byte annotationType,
            out DateTime timestamp, out EventState state, out PIVariant annotation)
        {
            // Native ticks are taken as UTC.
            timestamp = new DateTime(ticks, DateTimeKind.Utc);
            // Only a flag equal to exactly 1 counts as set; other non-zero values read as false.
            state = new EventState(Convert.ToInt32(stateSet), Convert.ToInt32(stateValue),
                annotated == 1, substituted == 1, questionable == 1);
            // A zero pointer means no inline annotation.
            annotation = annotationPtr != IntPtr.Zero ? new PIVariant(annotationPtr, (PIVariantType)annotationType) : null;
        }

        private static Event GetAnnotation<T>(ClientChannel connection, Int32 streamId, DateTime timestamp, T value,
            EventState state, UInt32 annotationHandle, PIVariant annotation)
        {
            // An annotation event is made only when the state says annotated; its value is
            // converted from the server form.
            return state.IsAnnotated ?
                new Event(connection, streamId, timestamp, value, state, annotationHandle, annotation.AsAnnotationFromServer()) :
                null;
        }
        /// <summary>
        /// Helper method abstracting away the operations needed to create an event
        /// </summary>
        /// <param name="connection">Client PIConnection the event originated from</param>
        /// <param name="streamID">Id of the stream</param>
        /// <param name="eventPtr">pointer to native event buffer</param>
        /// <param name="updateType">Type of update on the event</param>
        /// <param name="marshaler">factory to make event objects</param>
        /// <returns>PIEvent created from the native buffer</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "marshaler", Justification = "This is an internal class and is already stream-checked.")]
        private static T GetBlobEvent<T>(ClientChannel connection, Int32 streamID, IntPtr eventPtr, EventUpdateType updateType,
            IEventFactory<T> marshaler)
        {
            Int64 originalTimestamp;
            UInt32 stateSet, stateValue, blobLength;
            Int32 annotated, questionable, substituted;
            Byte annotationType;
            IntPtr blobBuf, annotationBuf;
            var retVal = UnsafeNativeMethods.PIevent.GetBlobEvent(eventPtr, out blobBuf, out blobLength, out originalTimestamp,
                out stateSet, out stateValue, out annotated, out questionable, out substituted, out annotationBuf, out annotationType,
                out var annotationHandle);
            DateTime timeStamp;
            EventState eventState;
            PIVariant annotation;
            CreateEventElements(originalTimestamp, stateSet, stateValue, annotated, questionable, substituted,
                annotationBuf, annotationType, out timeStamp, out eventState, out annotation);
            try
            {
                // A zero return means the native event holds a digital state instead of the typed
                // value, so a digital event is built from the state.
                if (retVal == 0)
                {
                    var temp = GetAnnotation(connection, streamID, timeStamp, eventState, eventState, annotationHandle, annotation);
                    return marshaler.CreateDigitalEvent(timeStamp, eventState, eventState, streamID, temp, updateType);
                }
                else
                {
                    // An empty blob yields a shared empty array instead of copying from the native
                    // buffer.
                    var data = Array.Empty<Byte>();
                    if (blobLength > 0u)
                    {
                        // The native bytes are copied into managed memory so the event stays
                        // readable after the native buffer is freed.
                        data = new byte[(int)blobLength];
                        Marshal.Copy(blobBuf, data, 0, data.Length);
                    }
                    var temp = GetAnnotation(connection, streamID, timeStamp, data, eventState, annotationHandle, annotation);
                    return marshaler.CreateBlobEvent(timeStamp, eventState, data, streamID, temp, updateType);
                }
            }
            finally
            {
                // The native annotation variant is disposed in every path; GetAnnotation converts
                // it before this runs.
                annotation?.Dispose();
            }
        }

        /// <summary>
        /// Helper method to turn a native int16 event into an Event object
        /// </summary>
        /// <param name="connection">Connection the event came from</param>
        /// <param name="streamID">ID of the stream</param>
        /// <param name="eventPtr">pointer to event buffer</param>
        /// <param name="updateType">Update type of the event</param>
        /// <param name="marshaler">the factory to make event objects from the read data</param>
        /// <returns>PIEvent from native buffer</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "marshaler", Justification = "This is an internal class and is already stream-checked.")]
        private static T GetInt16Event<T>(ClientChannel connection, Int32 streamID, IntPtr eventPtr, EventUpdateType updateType,
            IEventFactory<T> marshaler)
        {
            Int16 value;
            Int64 originalTimestamp;
            UInt32 stateSet, stateValue;
            Int32 annotated, questionable, substituted;
            Byte annotationType;
            IntPtr annotationBuf;
            var retVal = UnsafeNativeMethods.PIevent.GetInt16Event(eventPtr, out value, out originalTimestamp, out stateSet, out stateValue,
                out annotated, out questionable, out substituted, out annotationBuf, out annotationType, out var annotationHandle);
            DateTime timeStamp;
            EventState eventState;
            PIVariant annotation;
            CreateEventElements(originalTimestamp, stateSet, stateValue, annotated, questionable, substituted,
                annotationBuf, annotationType, out timeStamp, out eventState, out annotation);
            try
            {
                // Zero return signals a digital state in place of the Int16 value.
                if (retVal == 0)
                {
                    var temp = GetAnnotation(connection, streamID, timeStamp, eventState, eventState, annotationHandle, annotation);
                    return marshaler.CreateDigitalEvent(timeStamp, eventState, eventState, streamID, temp, updateType);
                }
                else
                {
                    var temp = GetAnnotation(connection, streamID, timeStamp, value, eventState, annotationHandle, annotation);
                    return marshaler.CreateInt16Event(timeStamp, eventState, value, streamID, temp, updateType);
                }
            }
            finally
            {
                annotation?.Dispose();
            }
        }

        /// <summary>
        /// Helper method to turn a native int32 event into an Event object
        /// </summary>
        /// <param name="connection">Connection the event came from</param>
        /// <param name="streamID">ID of the stream</param>
        /// <param name="eventPtr">pointer to event buffer</param>
        /// <param name="updateType">Update type of the event</param>
        /// <param name="marshaler">the factory to make event objects from the read data</param>
        /// <returns>PIEvent from native buffer</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "marshaler", Justification = "This is an internal class and is already stream-checked.")]
        private static T GetInt32Event<T>(ClientChannel connection, Int32 streamID, IntPtr eventPtr, EventUpdateType updateType,
            IEventFactory<T> marshaler)
        {
            Int32 value;
            Int64 originalTimestamp;
            UInt32 stateSet, stateValue;
            Int32 annotated, questionable, substituted;
            Byte annotationType;
            IntPtr annotationBuf;
            var retVal = UnsafeNativeMethods.PIevent.GetInt32Event(eventPtr, out value, out originalTimestamp, out stateSet, out stateValue,
                out annotated, out questionable, out substituted, out annotationBuf, out annotationType, out var annotationHandle);

            DateTime timeStamp;
            EventState eventState;
            PIVariant annotation;
            CreateEventElements(originalTimestamp, stateSet, stateValue, annotated, questionable, substituted,
                annotationBuf, annotationType, out timeStamp, out eventState, out annotation);
            try
            {
                // Zero return signals a digital state in place of the Int32 value.
                if (retVal == 0)
                {
                    var temp = GetAnnotation(connection, streamID, timeStamp, eventState, eventState, annotationHandle, annotation);
                    return marshaler.CreateDigitalEvent(timeStamp, eventState, eventState, streamID, temp, updateType);
                }
                else
                {
                    var temp = GetAnnotation(connection, streamID, timeStamp, value, eventState, annotationHandle, annotation);
                    return marshaler.CreateInt32Event(timeStamp, eventState, value, streamID, temp, updateType);
                }
            }
            finally
            {
                annotation?.Dispose();
            }
        }

        /// <summary>
        /// Helper method to turn a native float32 event into an Event object
        /// </summary>
        /// <param name="connection">Connection the event came from</param>
        /// <param name="streamID">ID of the stream</param>
        /// <param name="eventPtr">pointer to event buffer</param>
        /// <param name="updateType">Update type of the event</param>
        /// <param name="marshaler">the factory to make event objects from the read data</param>
        /// <returns>PIEvent from native buffer</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "marshaler", Justification = "This is an internal class and is already stream-checked.")]
        private static T GetFloat32Event<T>(ClientChannel connection, Int32 streamID, IntPtr eventPtr, EventUpdateType updateType,
            IEventFactory<T> marshaler)
        {
            Single value;
            Int64 originalTimestamp;
            UInt32 stateSet, stateValue;
            Int32 annotated, questionable, substituted;
            Byte annotationType;
            IntPtr annotationBuf;
            var retVal = UnsafeNativeMethods.PIevent.GetFloat32Event(eventPtr, out value, out originalTimestamp, out stateSet, out stateValue,
                out annotated, out questionable, out substituted, out annotationBuf, out annotationType, out var annotationHandle);
            DateTime timeStamp;
            EventState eventState;
            PIVariant annotation;
            CreateEventElements(originalTimestamp, stateSet, stateValue, annotated, questionable, substituted,
                annotationBuf, annotationType, out timeStamp, out eventState, out annotation);
            try
            {
                // Zero return signals a digital state in place of the Float32 value.
                if (retVal == 0)
                {
                    var temp = GetAnnotation(connection, streamID, timeStamp, eventState, eventState, annotationHandle, annotation);

                    return marshaler.CreateDigitalEvent(timeStamp, eventState, eventState, streamID, temp, updateType);
                }
                else
                {
                    var temp = GetAnnotation(connection, streamID, timeStamp, value, eventState, annotationHandle, annotation);
                    return marshaler.CreateFloat32Event(timeStamp, eventState, value, streamID, temp, updateType);
                }
            }
            finally
            {
                annotation?.Dispose();
            }
        }

        /// <summary>
        /// Helper method to turn a native float64 event into an Event object
        /// </summary>
        /// <param name="connection">Connection the event came from</param>
        /// <param name="streamID">ID of the stream</param>
        /// <param name="eventPtr">pointer to event buffer</param>
        /// <param name="updateType">Update type of the event</param>
        /// <param name="marshaler">the factory to make event objects from the read data</param>
        /// <returns>PIEvent from native buffer</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "marshaler", Justification = "This is an internal class and is already stream-checked.")]
        private static T GetFloat64Event<T>(ClientChannel connection, Int32 streamID, IntPtr eventPtr, EventUpdateType updateType,
            IEventFactory<T> marshaler)
        {
            Double value;
            Int64 originalTimestamp;
            UInt32 stateSet, stateValue;
            Int32 annotated, questionable, substituted;
            Byte annotationType;
            IntPtr annotationBuf;
            var retVal = UnsafeNativeMethods.PIevent.GetFloat64Event(eventPtr, out value, out originalTimestamp, out stateSet, out stateValue, out annotated,
                out questionable, out substituted, out annotationBuf, out annotationType, out var annotationHandle);
            DateTime timeStamp;
            EventState eventState;
            PIVariant annotation;
            CreateEventElements(originalTimestamp, stateSet, stateValue, annotated, questionable, substituted,
                annotationBuf, annotationType, out timeStamp, out eventState, out annotation);
            try
            {
                // Zero return signals a digital state in place of the Float64 value.
                if (retVal == 0)
                {
                    var temp = GetAnnotation(connection, streamID, timeStamp, eventState, eventState, annotationHandle, annotation);
                    return marshaler.CreateDigitalEvent(timeStamp, eventState, eventState, streamID, temp, updateType);
                }
                else
                {
                    var temp = GetAnnotation(connection, streamID, timeStamp, value, eventState, annotationHandle, annotation);
                    return marshaler.CreateFloat64Event(timeStamp, eventState, value, streamID, temp, updateType);
                }
            }
            finally
            {
                annotation?.Dispose();
            }
        }

        /// <summary>
        /// Helper method to turn a native string event into an Event object
        /// </summary>
        /// <param name="connection">Connection the event came from</param>
        /// <param name="streamID">ID of the stream</param>
        /// <param name="eventPtr">pointer to event buffer</param>
        /// <param name="updateType">Update type of the event</param>
        /// <param name="marshaler">the factory to make event objects from the read data</param>
        /// <returns>PIEvent from native buffer</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "marshaler", Justification = "This is an internal class and is already stream-checked.")]
        private static unsafe T GetStringEvent<T>(ClientChannel connection, Int32 streamID, IntPtr eventPtr, EventUpdateType updateType,
            IEventFactory<T> marshaler)
        {
            sbyte* value;
            Int64 originalTimestamp;
            UInt32 stateSet, stateValue;
            Int32 annotated, questionable, substituted;
            Byte annotationType;
            IntPtr annotationBuf;
            var retVal = UnsafeNativeMethods.PIevent.GetStringEvent(eventPtr, out value, out originalTimestamp, out stateSet, out stateValue,
                out annotated, out questionable, out substituted, out annotationBuf, out annotationType,
                out var annotationHandle);
            DateTime timeStamp;
            EventState eventState;
            PIVariant annotation;
            CreateEventElements(originalTimestamp, stateSet, stateValue, annotated, questionable, substituted,
                annotationBuf, annotationType, out timeStamp, out eventState, out annotation);
            try
            {
                // Zero return signals a digital state in place of the string value.
                if (retVal == 0)
                {
                    var temp = GetAnnotation(connection, streamID, timeStamp, eventState, eventState, annotationHandle, annotation);
                    return marshaler.CreateDigitalEvent(timeStamp, eventState, eventState, streamID, temp, updateType);
                }
                else
                {
                    // A null native string becomes an empty string, never null.
                    var str = new IntPtr(value) != IntPtr.Zero ? PIString.FromSBytePointer(value) : string.Empty;
                    var temp = GetAnnotation(connection, streamID, timeStamp, str, eventState, annotationHandle, annotation);
                    return marshaler.CreateStringEvent(timeStamp, eventState, str, streamID, temp, updateType);
                }
            }
            finally
            {
                annotation?.Dispose();
            }
        }

        /// <summary>
        /// Helper method to turn a native timestamp event into an Event object
        /// </summary>
        /// <param name="connection">Connection the event came from</param>
        /// <param name="streamID">ID of the stream</param>
        /// <param name="eventPtr">pointer to event buffer</param>
        /// <param name="updateType">Update type of the event</param>
        /// <param name="marshaler">the factory to make event objects from the read data</param>
        /// <returns>PIEvent from native buffer</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "marshaler", Justification = "This is an internal class and is already stream-checked.")]
        private static T GetTimestampEvent<T>(ClientChannel connection, Int32 streamID, IntPtr eventPtr, EventUpdateType updateType,
            IEventFactory<T> marshaler)
        {
            Int64 value, originalTimestamp;
            UInt32 stateSet, stateValue;
            Int32 annotated, questionable, substituted;
            Byte annotationType;
            IntPtr annotationBuf;
            var retVal = UnsafeNativeMethods.PIevent.GetTimestampEvent(eventPtr, out value, out originalTimestamp, out stateSet, out stateValue,
                out annotated, out questionable, out substituted, out annotationBuf, out annotationType,
                out var annotationHandle);

            DateTime timeStamp;
            EventState eventState;
            PIVariant annotation;
            CreateEventElements(originalTimestamp, stateSet, stateValue, annotated, questionable, substituted,
                annotationBuf, annotationType, out timeStamp, out eventState, out annotation);
            try
            {
                // Zero return signals a digital state in place of the timestamp value.
                if (retVal == 0)
                {
                    var temp = GetAnnotation(connection, streamID, timeStamp, eventState, eventState, annotationHandle, annotation);
                    return marshaler.CreateDigitalEvent(timeStamp, eventState, eventState, streamID, temp, updateType);
                }
                else
                {
                    // The stored value is taken as UTC ticks, the same as the event timestamp.
                    var time = new DateTime(value, DateTimeKind.Utc);
                    var temp = GetAnnotation(connection, streamID, timeStamp, time, eventState, annotationHandle, annotation);
                    return marshaler.CreateTimestampEvent(timeStamp, eventState, time, streamID, temp, updateType);
                }
            }
            finally
            {
                annotation?.Dispose();
            }
        }

        /// <summary>
        /// Helper method to turn a native digital event into an Event object
        /// </summary>
        /// <param name="connection">Connection the event came from</param>
        /// <param name="streamID">ID of the stream</param>
        /// <param name="eventPtr">pointer to event buffer</param>
        /// <param name="updateType">Update type of the event</param>
        /// <param name="marshaler">the factory to make event objects from the read data</param>
        /// <returns>PIEvent from native buffer</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "marshaler", Justification = "This is an internal class and is already stream-checked.")]
        private static T GetDigitalEvent<T>(ClientChannel connection, Int32 streamID, IntPtr eventPtr, EventUpdateType updateType,
            IEventFactory<T> marshaler)
        {
            Int64 originalTimestamp;
            UInt32 stateSet, stateValue;
            Int32 annotated, questionable, substituted;
            Byte annotationType;
            IntPtr annotationBuf;
            // The return value is not checked; a digital event always holds its value in the
            // state.
            UnsafeNativeMethods.PIevent.GetDigitalEvent(eventPtr, out originalTimestamp, out stateSet, out stateValue, out annotated, out questionable,
                out substituted, out annotationBuf, out annotationType, out var annotationHandle);
            DateTime timeStamp;
            EventState eventState;
            PIVariant annotation;
            CreateEventElements(originalTimestamp, stateSet, stateValue, annotated, questionable, substituted,
                annotationBuf, annotationType, out timeStamp, out eventState, out annotation);
            try
            {
                var temp = GetAnnotation(connection, streamID, timeStamp, eventState, eventState, annotationHandle, annotation);
                return marshaler.CreateDigitalEvent(timeStamp, eventState, eventState, streamID, temp, updateType);
            }
            finally
            {
                annotation?.Dispose();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "marshaler", Justification = "This is an internal class and is already stream-checked.")]
        private static T GetErrorEvent<T>(Int32 streamID, IntPtr eventPtr, EventUpdateType updateType, IEventFactory<T> marshaler)
        {
            // Without an event buffer the timestamp falls back to the minimum value.
            var timestamp = eventPtr == IntPtr.Zero ? PITimestamp.MinValue :
                new DateTime(UnsafeNativeMethods.PIevent.GetTimestamp(eventPtr), DateTimeKind.Utc);

            // Error events carry no value, state or annotation.
            return marshaler.CreateErrorEvent(timestamp, default(EventState), null, streamID, null, updateType);
        }

        /// <summary>
        /// Switch on valueType to read a native buffer as the appropriate type then 
        /// construct an event from it using the marshaler
        /// </summary>
        /// <param name="connection">Connection the event came from.</param>
        /// <param name="streamID">ID of the stream.</param>
        /// <param name="eventPtr">pointer to buffer containing the event data.</param>
        /// <param name="valueType">PIValueType indicating the type of the value.</param>
        /// <param name="updateType">Type of update for the event.</param>
        /// <param name="marshaler">Factory to make events from data in the buffer.</param>
        public static T GetEvent<T>(ClientChannel connection, Int32 streamID, IntPtr eventPtr, PIValueType valueType, EventUpdateType updateType,
            IEventFactory<T> marshaler)
        {
            switch (valueType)
            {
                case PIValueType.Blob:
                    return GetBlobEvent(connection, streamID, eventPtr, updateType, marshaler);

                case PIValueType.Int16:
                    return GetInt16Event(connection, streamID, eventPtr, updateType, marshaler);

                case PIValueType.Int32:
                    return GetInt32Event(connection, streamID, eventPtr, updateType, marshaler);

                // Float16 values are read through the Float32 path.
                case PIValueType.Float16:
                case PIValueType.Float32:
                    return GetFloat32Event(connection, streamID, eventPtr, updateType, marshaler);

                case PIValueType.Float64:
                    return GetFloat64Event(connection, streamID, eventPtr, updateType, marshaler);

                case PIValueType.String:
                    return GetStringEvent(connection, streamID, eventPtr, updateType, marshaler);

                case PIValueType.Timestamp:
                    return GetTimestampEvent(connection, streamID, eventPtr, updateType, marshaler);

                case PIValueType.Digital:
                    return GetDigitalEvent(connection, streamID, eventPtr, updateType, marshaler);

                case PIValueType.Null:
                    return GetErrorEvent(streamID, eventPtr, updateType, marshaler);

                // Unknown value types give default(T), null for reference types, and no exception.
                default:
                    return default(T);
            }
        }
    }
}
