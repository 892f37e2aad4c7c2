/*
 * Wraps a native PI value handle: it builds one from a float or from an event's value with its
 * questionable and substituted flags and annotation handle, reads it back as a double, and
 * destroys it on disposal.
 */
using System;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A native value (a typed value or a digital state, with the event flags), as the server
    /// reads and writes single values.
    /// </summary>
    internal sealed class PIValue : NativeHandle
    {
        public PIValue()
            : base(PIvalue.Construct())
        {
        }

        public PIValue(IntPtr pointer)
            : base(pointer)
        {
        }

        public static PIValue FromSingle(float value)
        {
            return new PIValue(PIvalue.ConstructFromFloat32(value));
        }

        /// <summary>
        /// The native value of an event: its value (or state) with the questionable and substituted
        /// flags and the annotation handle.
        /// </summary>
        public static PIValue FromEvent(object value, EventState state, uint annotationHandle)
        {
            int questionable = state.IsQuestionable ? 1 : 0;
            int substituted = state.IsSubstituted ? 1 : 0;
            IntPtr pointer;
            int status;
            // The value's runtime type picks the native constructor; a bool, null or any other
            // unlisted type falls to the default branch and is sent as the digital state held in
            // state, so the value itself is ignored.
            switch (value)
            {
                case short v: status = PIvalue.ConstructFromInt16Event(v, questionable, substituted, annotationHandle, out pointer); break;
                case int v: status = PIvalue.ConstructFromInt32Event(v, questionable, substituted, annotationHandle, out pointer); break;
                case float v: status = PIvalue.ConstructFromFloat32Event(v, questionable, substituted, annotationHandle, out pointer); break;
                case double v: status = PIvalue.ConstructFromFloat64Event(v, questionable, substituted, annotationHandle, out pointer); break;
                // A DateTime is sent through ToValidPITicks rather than as its raw Ticks.
                case DateTime v: status = PIvalue.ConstructFromTimeStampEvent(v.ToValidPITicks(), questionable, substituted, annotationHandle, out pointer); break;
                case string v:
                {
                    var bytes = v.ToByteArray();
                    status = PIvalue.ConstructFromStringEvent(bytes, bytes.Length, questionable, substituted, annotationHandle, out pointer);
                    break;
                }
                case byte[] v: status = PIvalue.ConstructFromBlobEvent(v, v.Length, questionable, substituted, annotationHandle, out pointer); break;
                // An EventState value sends its own set and state, while the flags still come from
                // the state argument.
                case EventState v: status = PIvalue.ConstructFromEventState(v.StateSet, v.State, questionable, substituted, annotationHandle, out pointer); break;
                default: status = PIvalue.ConstructFromEventState(state.StateSet, state.State, questionable, substituted, annotationHandle, out pointer); break;
            }
            // A failing constructor throws here before any wrapper exists, so no wrapper takes
            // ownership of a failed value.
            PIStatus.ThrowIfBad(status);
            return new PIValue(pointer);
        }

        public double AsDouble() => PIvalue.GetValueAsFloat64(Pointer);

        protected override void Destruct(IntPtr pointer) => PIvalue.Destruct(pointer);
    }
}
