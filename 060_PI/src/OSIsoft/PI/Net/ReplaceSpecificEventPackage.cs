/*
 * Builds a native replace-specific-event package from an old and a new event and owns its pointer
 * through NativeHandle. The constructor turns each event into a temporary native event with
 * CreateEvent, passes both to the native Create call, then destroys both temporaries, even if a
 * step throws. The pointer properties expose parts of the package for later native calls, and
 * Destruct deletes the package when the handle is released.
 */
using System;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The arguments of a replace-specific-event request: the stream, the stored event to replace
    /// (time, value, state and annotation as the client read them) and the new event.
    /// </summary>
    internal sealed class ReplaceSpecificEventPackage : NativeHandle
    {
        public ReplaceSpecificEventPackage(int streamId,
            DateTime oldTime, object oldValue, EventState oldState, uint oldAnnotationHandle, object oldAnnotation,
            DateTime newTime, object newValue, EventState newState, uint newAnnotationHandle, object newAnnotation)
            : base(IntPtr.Zero)
        {
            // Built before the try, so if this throws there is nothing to free; once it succeeds,
            // the finally block always destroys it.
            IntPtr oldEvent = CreateEvent(oldTime, oldValue, oldState, oldAnnotationHandle, oldAnnotation);
            // Starts at zero so the finally block can tell whether the new event was ever built.
            IntPtr newEvent = IntPtr.Zero;
            try
            {
                newEvent = CreateEvent(newTime, newValue, newState, newAnnotationHandle, newAnnotation);
                Pointer = UnsafeNativeMethods.ReplaceSpecificEventPackage.Create(streamId, oldEvent, newEvent);
            }
            finally
            {
                PIevent.Destruct(oldEvent);
                // The new event stays zero if its CreateEvent throws, and only a built event is
                // destroyed.
                if (newEvent != IntPtr.Zero)
                {
                    PIevent.Destruct(newEvent);
                }
            }
        }

        public IntPtr ModePointer => UnsafeNativeMethods.ReplaceSpecificEventPackage.GetModePointer(Pointer);

        public IntPtr StreamIdPointer => UnsafeNativeMethods.ReplaceSpecificEventPackage.GetStreamIdPointer(Pointer);

        public IntPtr EventsPointer => UnsafeNativeMethods.ReplaceSpecificEventPackage.GetEventsPointer(Pointer);

        protected override void Destruct(IntPtr pointer) => UnsafeNativeMethods.ReplaceSpecificEventPackage.Delete(pointer);

        private static IntPtr CreateEvent(DateTime time, object value, EventState state, uint annotationHandle, object annotation)
        {
            using (var piValue = PIValue.FromEvent(value, state, annotationHandle))
            {
                annotation = AnnotationExtensions.AsAnnotationFromClient(annotation);
                // The annotation is set only when a normalized annotation exists, so a null
                // annotation leaves the value unannotated.
                if (annotation != null)
                {
                    using (var variant = PIVariant.FromObject(annotation))
                    {
                        // A bad status throws here, and the using blocks still dispose the variant
                        // and the value.
                        PIStatus.ThrowIfBad(PIvalue.SetAnnotation(piValue.Pointer, variant.Pointer));
                    }
                }
                return PIevent.ConstructFromTimestampAndValue(time.ToValidPITicks(), piValue.Pointer);
            }
        }
    }
}
