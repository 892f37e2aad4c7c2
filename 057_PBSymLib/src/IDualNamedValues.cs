/*
 * Declares a COM dual interface for a collection of named values. Because it is marked ComImport,
 * every call passes through to a COM object and is matched by its DispId. Item is the default
 * member, so late-bound indexer access reaches it, and GetEnumerator lets C# code walk the
 * collection with foreach. Entries come in through Add, Copy, Merge, LoadFromString and
 * LoadFromRegistry, and DumpToString returns the contents as a single string.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;

namespace PBSymLib
{
    [Guid("41EFB3F8-1AED-4D4F-B727-B239B98FD71E")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    [DefaultMember("Item")]
    public interface IDualNamedValues : IEnumerable
    {
        [DispId(65537)]
        IDualApplication Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65537)]
            get;
        }

        [DispId(65538)]
        int Count
        {
            [DispId(65538)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Parent is marshaled as a plain IDispatch pointer typed object, so callers must cast it
        /// or use late binding to reach its members.
        /// </summary>
        [DispId(65539)]
        object Parent
        {
            [DispId(65539)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(10)]
        bool ReadOnly
        {
            [DispId(10)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Sorted is the only property in this interface with a setter; Application, Count, Parent
        /// and ReadOnly can only be read.
        /// </summary>
        [DispId(11)]
        bool Sorted
        {
            [DispId(11)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(11)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Selector is marshaled as a VARIANT, so the COM side receives whatever type the caller
        /// passes, whether a name or a position.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualNamedValue Item([In][MarshalAs(UnmanagedType.Struct)] object Selector);

        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IDualNamedValue Add([In][MarshalAs(UnmanagedType.BStr)] string Name, [In][MarshalAs(UnmanagedType.Struct)] object Value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void Clear();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void Remove([In][MarshalAs(UnmanagedType.Struct)] object Selector);

        /// <summary>
        /// Copy takes a single value, while Merge below takes a whole collection; in both, an
        /// omitted vtbReplace becomes true at the C# call site.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualNamedValue Copy([In][MarshalAs(UnmanagedType.Interface)] IDualNamedValue dnvSource, [In] bool vtbReplace = true);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(5)]
        string DumpToString();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void LoadFromString([In][MarshalAs(UnmanagedType.BStr)] string bstrDump);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void LoadFromRegistry([In] PBpinvRegistryKeyConstants rootKey, [In][MarshalAs(UnmanagedType.BStr)] string bstrSubKey, [In] PBpinvRegistryOptions Options = PBpinvRegistryOptions.PBpinvNoOptions);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        void Merge([In][MarshalAs(UnmanagedType.Interface)] IDualNamedValues dnvSource, [In] bool vtbReplace = true);

        /// <summary>
        /// DispId -4 is the standard COM enumeration id, and the custom marshaler wraps the
        /// returned COM enumerator so that it appears as an IEnumerator; new hides
        /// IEnumerable.GetEnumerator so that this COM slot is the one bound.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(EnumeratorToEnumVariantMarshaler))]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();
    }
}
