using System;
using System.Collections.Generic;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A native annotation query: the events whose annotations are asked for, in order; after the
    /// call each position holds the annotation of its event.
    /// </summary>
    internal sealed class Annotations : NativeHandle
    {
        public Annotations()
            : base(PIevent.ConstructAnnotationQuery())
        {
        }

        public void Add(DateTime timestamp, object value, EventState state, uint annotationHandle)
        {
            using (var nativeValue = PIValue.FromEvent(value, state, annotationHandle))
            {
                PIevent.AddEventToAnnotationQuery(Pointer, timestamp.ToValidPITicks(), nativeValue.Pointer);
            }
        }

        /// <summary>
        /// The annotation of the event at the position; the caller owns the variant.
        /// </summary>
        public PIVariant this[int index]
        {
            get
            {
                var annotation = PIevent.GetAnnotationAt(Pointer, index, out byte type);
                return new PIVariant(annotation, (PIVariantType)type);
            }
        }

        protected override void Destruct(IntPtr pointer) => PIevent.DestructAnnotationQuery(pointer);
    }

    /// <summary>
    /// Converts annotations between what the server stores and what callers see.
    /// </summary>
    internal static class AnnotationExtensions
    {
        /// <summary>
        /// The managed value of an annotation read from the server; other values pass unchanged.
        /// </summary>
        public static object AsAnnotationFromServer(this object annotation)
        {
            var variant = annotation as PIVariant;
            return variant != null ? variant.AsObject() : annotation;
        }

        /// <summary>
        /// The value to store for an annotation a caller gives: a text annotation stays text, an
        /// empty one is stored as no annotation.
        /// </summary>
        public static object AsAnnotationFromClient(object annotation)
        {
            var text = annotation as string;
            return text != null && text.Length == 0 ? null : annotation;
        }
    }
}
