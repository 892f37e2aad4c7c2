/*
 * Exposes the native value object used for event data. Values are created either plainly from one
 * typed input, with the handle returned directly, or as events carrying questionable, substituted
 * and annotation-handle attributes, where an Int32 result is returned and the handle is passed
 * out. Existing values are read with GetValueType and the typed getters, adjusted with the flag
 * and annotation setters, and released with Destruct. A separate value array is built with
 * ConstructArray, filled with the Add...ToArray calls, read with GetArraySize, GetValueFromArray
 * or GetFromArray, and released with DestructArray.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class PIvalue
    {
        #region PIvalue

        /// <summary>
        /// Construct takes no input and returns a new handle; Destruct is its release counterpart.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_Construct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Construct();

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Destruct(IntPtr pointer);

        /// <summary>
        /// The type comes back as one byte, the same width as valueType from GetValueFromArray and
        /// GetFromArray.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_GetValueType", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Byte GetValueType(IntPtr pointer);

        /// <summary>
        /// GetValueAsFloat64 returns the number directly with no status, while the other getters
        /// return an Int32 result and hand the value through out parameters.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_GetValueAsFloat64", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Double GetValueAsFloat64(IntPtr pointer);

        /// <summary>
        /// The time is returned as Int64 ticks, the same unit that ConstructFromTimeTicks accepts.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_GetValueAsTimeTicks", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetValueAsTimeTicks(
            IntPtr pointer,
            out Int64 value);

        /// <summary>
        /// value receives an unmarshalled pointer to 8-bit characters, so the caller builds the
        /// managed string itself.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_GetValueAsString", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe Int32 GetValueAsString(
            IntPtr pointer,
            out SByte* value);

        /// <summary>
        /// The bytes stay in native memory: value points at them and length gives their count, and
        /// copying them into a managed array, for example with Marshal.Copy, is up to the caller.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_GetValueAsByteArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetValueAsByteArray(
            IntPtr pointer,
            out IntPtr value,
            out UInt32 length);

        /// <summary>
        /// A digital value comes back as two UInt32 numbers, the state set and the state within it.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_GetValueAsDigital", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetValueAsDigital(
            IntPtr pointer,
            out UInt32 stateSet,
            out UInt32 state);

        /// <summary>
        /// The annotation comes back as a native pointer together with a one-byte type and a UInt32
        /// handle; interpreting them is left to the caller.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_GetAnnotation", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetAnnotation(
            IntPtr pointer,
            out IntPtr annotation,
            out Byte annotationType,
            out UInt32 uannotationHandle);

        /// <summary>
        /// Each event constructor takes the questionable and substituted flags as Int32 rather than
        /// bool, plus an annotation handle, and passes the new value out through piValue.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromInt16Event", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 ConstructFromInt16Event(
            Int16 value,
            Int32 questionable,
            Int32 subsituted,
            UInt32 annotationHandle,
            out IntPtr piValue);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromInt32Event", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 ConstructFromInt32Event(
            Int32 value,
            Int32 questionable,
            Int32 subsituted,
            UInt32 annotationHandle,
            out IntPtr piValue);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromFloat32Event", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 ConstructFromFloat32Event(
            Single value,
            Int32 questionable,
            Int32 subsituted,
            UInt32 annotationHandle,
            out IntPtr piValue);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromFloat64Event", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 ConstructFromFloat64Event(
            Double value,
            Int32 questionable,
            Int32 subsituted,
            UInt32 annotationHandle,
            out IntPtr piValue);

        /// <summary>
        /// The timestamp event takes the time as Int64 ticks rather than as a DateTime.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromTimeStampEvent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 ConstructFromTimeStampEvent(
            Int64 value,
            Int32 questionable,
            Int32 subsituted,
            UInt32 annotationHandle,
            out IntPtr piValue);

        /// <summary>
        /// The string is sent as a byte buffer with valueLength giving its byte count, since the
        /// array reaches native code as a bare pointer.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromStringEvent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 ConstructFromStringEvent(
            byte[] value,
            Int32 valueLength,
            Int32 questionable,
            Int32 subsituted,
            UInt32 annotationHandle,
            out IntPtr piValue);

        /// <summary>
        /// Blob events use the same buffer-plus-length form as string events.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromBlobEvent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 ConstructFromBlobEvent(
            Byte[] value,
            Int32 valueLength,
            Int32 questionable,
            Int32 subsituted,
            UInt32 annotationHandle,
            out IntPtr piValue);

        /// <summary>
        /// A state event is given as an Int32 state-set and state pair, signed here although
        /// GetValueAsDigital reads them back as UInt32.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromEventState", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 ConstructFromEventState(
            Int32 valStateSet,
            Int32 valState,
            Int32 questionable,
            Int32 substituted,
            UInt32 annotationHandle,
            out IntPtr pointer);

        /// <summary>
        /// The array handle from ConstructArray is a separate object and is released with
        /// DestructArray, not Destruct.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructArray();

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_DestructArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructArray(IntPtr pointer);

        /// <summary>
        /// Each Add...ToArray call appends one value of its type to the array and returns an Int32
        /// result.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_AddInt16ToArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AddInt16ToArray(
            IntPtr pointer,
            Int16 val);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_AddInt32ToArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AddInt32ToArray(
            IntPtr pointer,
            Int32 val);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_AddFloat32ToArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AddFloat32ToArray(
            IntPtr pointer,
            Single val);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_AddFloat64ToArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AddFloat64ToArray(
            IntPtr pointer,
            Double val);

        /// <summary>
        /// This is the only add call that takes a managed DateTime instead of ticks, so the
        /// marshaller, not the caller, decides how the date crosses into native code.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_AddTimestampToArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AddTimestampToArray(
            IntPtr pointer,
            DateTime val);

        /// <summary>
        /// String and blob adds send a byte buffer plus its byte count, since the array arrives as
        /// a bare pointer.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_AddStringToArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AddStringToArray(
            IntPtr pointer,
            byte[] value,
            Int32 valueLength);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_AddBlobToArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AddBlobToArray(
            IntPtr pointer,
            Byte[] value,
            Int32 valueLength);

        /// <summary>
        /// A digital state is appended as a state-set and state pair.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_AddDigitalStateToArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AddDigitalStateToArray(
            IntPtr pointer,
            Int32 stateSet,
            Int32 state);

        /// <summary>
        /// Returns both the element handle and its type byte through out parameters, with no status
        /// result.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_GetValueFromArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetValueFromArray(
            IntPtr pointer,
            Int32 index,
            [Out] out IntPtr value,
            [Out] out Byte valueType);

        /// <summary>
        /// The size comes back as UInt32 while GetValueFromArray takes an Int32 index, so a cast is
        /// needed when looping.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_GetArraySize", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 GetArraySize(IntPtr pointer);

        /// <summary>
        /// The plain constructors return the handle directly, with no status code and no
        /// questionable, substituted or annotation attributes; SetQuestionable, SetSubstituted and
        /// SetAnnotationHandle take such a handle afterwards.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromInt16", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructFromInt16(short value);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromInt32", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructFromInt32(int value);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromFloat32", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructFromFloat32(float value);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromFloat64", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructFromFloat64(double value);

        /// <summary>
        /// The time travels as Int64 ticks, matching GetValueAsTimeTicks.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromTimeTicks", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructFromTimeTicks(long value);

        /// <summary>
        /// valueLength gives the number of bytes to read from the buffer, which native code sees
        /// only as a pointer.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromString", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructFromString(
            byte[] value,
            int valueLength);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromBlob", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructFromBlob(
            byte[] value,
            int valueLength);

        /// <summary>
        /// Builds a digital-state value from a state-set and state pair without the event
        /// attributes.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_ConstructFromEventStateNoAttribute", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructFromEventStateNoAttribute(
            int valStateSet,
            int valState);

        /// <summary>
        /// questionable and substituted are int flags here, matching the Int32 form the event
        /// constructors take; these two setters return nothing.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_SetQuestionable", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetQuestionable(
            IntPtr value,
            int questionable);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_SetSubstituted", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetSubstituted(
            IntPtr value,
            int substituted);

        /// <summary>
        /// Unlike the two flag setters, the annotation calls return an Int32 result.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_SetAnnotationHandle", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 SetAnnotationHandle(
            IntPtr value,
            UInt32 annotationHandle);

        /// <summary>
        /// EditAnnotation and SetAnnotation take the same pair of handles; what separates them is
        /// decided on the native side.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_EditAnnotation", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 EditAnnotation(
            IntPtr value,
            IntPtr annotation);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_SetAnnotation", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 SetAnnotation(
            IntPtr value,
            IntPtr annotation);
        #endregion

        #region PIvalueArray

        /// <summary>
        /// Takes a UInt32 index and returns the element handle directly with its type in valueType,
        /// whereas GetValueFromArray takes an Int32 index and returns both through out parameters.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIvalue_GetFromArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetFromArray(
            IntPtr valueArray,
            UInt32 index,
            out Byte valueType);
        #endregion
    }
}
