/*
 * Binds a COM class by its CLSID so .NET can create it and call it through several interfaces at
 * once. These are the MT calls, NamedValue, INamedValue2, IRefresh and ISlimFast. Every member is
 * extern and InternalCall, so each call goes straight to the COM object, and no state is kept on
 * the .NET side. ClassInterfaceType.None means no class interface is generated, and callers reach
 * members only through the listed interfaces.
 */
namespace PISDKCommon
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;


    [ComImport]
    [Guid("720D4195-D484-4140-B2DD-3BB083B34188")]
    [ClassInterface(ClassInterfaceType.None)]
    public class MTNVClass : _MTNV, MTNV, INamedValue2, IRefresh, ISlimFast
    {
        /// <summary>
        /// Value is passed both ways as a VARIANT, so any COM-compatible value can be read or
        /// assigned as object.
        /// </summary>
        [DispId(200)]
        public virtual extern object Value { [MethodImpl(MethodImplOptions.InternalCall)][return:MarshalAs(UnmanagedType.Struct)]get; [MethodImpl(MethodImplOptions.InternalCall)][param:MarshalAs(UnmanagedType.Struct)]set; }
    
        [DispId(100)]
        public virtual extern string Name { [MethodImpl(MethodImplOptions.InternalCall)]get; [MethodImpl(MethodImplOptions.InternalCall)][param:MarshalAs(UnmanagedType.BStr)]set; }
    
        [DispId(300)]
        public virtual extern string Description { [MethodImpl(MethodImplOptions.InternalCall)]get; [MethodImpl(MethodImplOptions.InternalCall)][param:MarshalAs(UnmanagedType.BStr)]set; }
    
        /// <summary>
        /// The MT calls get, set and rename the value, return the entry or its parent MTNVS
        /// collection, and detach the entry, each under its own DispId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(200)]
        [return:MarshalAs(UnmanagedType.Struct)]
        public virtual extern object MTGetV();
    
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(201)]
        public virtual extern void MTSetV([In, MarshalAs(UnmanagedType.Struct)] object Val);
    
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(202)]
        public virtual extern NamedValue MTGetNV();
    
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(203)]
        [return:MarshalAs(UnmanagedType.Interface)]
        public virtual extern MTNVS MTGetParent();
    
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(204)]
        public virtual extern void MTRename([In, MarshalAs(UnmanagedType.BStr)] string NewName);
    
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(205)]
        public virtual extern void MTDetach();
    
        /// <summary>
        /// These carry no DispId because they implement INamedValue2, IRefresh and ISlimFast, which
        /// supply the dispatch IDs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Rename([In, MarshalAs(UnmanagedType.BStr)] string NewName);
    
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Detach();
    
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Refresh();
    
        /// <summary>
        /// Reserved defaults to 0 when omitted, matching ISlimFast.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SlimFast([In] int Reserved = default(System.Int32));
    }
    
}
