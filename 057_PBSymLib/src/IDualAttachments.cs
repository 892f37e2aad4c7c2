/*
 * Declares the COM-imported dual collection of attachments that belongs to a Connector. Managed
 * callers reach the native object either early-bound, where the order of the declarations below
 * sets the vtable slots, or late-bound through the DispIds. Every member is implemented by the COM
 * object. Item is the default member, and GetEnumerator lets foreach walk the collection.
 */
namespace PBSymLib
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("3E7747A7-D128-441A-B642-27C1F7A594A2")]
    public interface IDualAttachments : IEnumerable
    {
        [DispId(0x10001)]
        IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10001)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10002)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)] get; }
        [DispId(0x10003)]
        Connector Parent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x10003)] get; }
        /// <summary>
        /// Symbol crosses as a VARIANT, so the COM side decides what kinds of value it accepts; the
        /// new attachment comes back as an interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: MarshalAs(UnmanagedType.Interface)]
        IDualAttachment Add([In, MarshalAs(UnmanagedType.Struct)] object Symbol, [In] int AttachmentLinePosition, [In] PBSymLib.pbAttachmentPosition AttachmentPlacement);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object vArg);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)]
        IDualAttachment Item([In, MarshalAs(UnmanagedType.Struct)] object vSelector);
        /// <summary>
        /// DispId -4 is the standard new-enum member, and the custom marshaler wraps the returned
        /// IEnumVARIANT as a managed IEnumerator.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        IEnumerator GetEnumerator();
    }
}
