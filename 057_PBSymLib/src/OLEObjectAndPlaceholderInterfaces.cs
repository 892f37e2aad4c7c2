/*
 * Declares managed views of three COM dual interfaces so .NET code can drive a COM object model:
 * an OLE object, a collection of such objects, and a placeholder holding a name and a typed value.
 * The interfaces contain no code. ComImport and InternalCall send every call through the runtime's
 * COM interop to the underlying object. Navigation runs both ways: the OLE object reports its
 * collection through Parent, the collection reports an IDualDisplay as its parent, and both expose
 * an IDualApplication.
 */
namespace PBSymLib
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;

    /// <summary>
    /// The interface is dual and ComImport, so the order in which its members are declared fixes
    /// the vtable slots the runtime calls through. Reordering, inserting or removing members would
    /// break that binding. The DispIds matter only to late-bound callers.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("00BCECC1-EDEB-11D2-B076-00104B2D6CEE")]
    public interface IDualOLEObject_v3_015
    {
        [DispId(1)]
        IDualApplication Application
        {
            [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(2)]
        IDualOLEObjects Parent
        {
            [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// This property returns IDispatch and surfaces it as object, so its members can only be
        /// reached late bound, for example through dynamic or reflection.
        /// </summary>
        [DispId(3)]
        object Object
        {
            [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        [DispId(4)]
        bool AutoUpdate
        {
            [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// The four position and size properties are hidden from type browsers and typed as 16-bit
        /// short, so values outside -32768 to 32767 cannot be passed.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397625), TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397625)]
            [param: In]
            set;
        }
        [DispId(-2147397624)]
        short _xLeft
        {
            [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397624)]
            get;
            [DispId(-2147397624), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        [DispId(-2147397623)]
        short _xHeight
        {
            [DispId(-2147397623), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397623), TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        [DispId(-2147397616)]
        short _xWidth
        {
            [DispId(-2147397616), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397616)]
            [param: In]
            set;
        }
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void Activate();
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        void Deactivate();
        /// <summary>
        /// The argument is marshalled as a VARIANT and may be omitted, in which case C# passes
        /// Type.Missing.
        /// </summary>
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        void Verb([MarshalAs(UnmanagedType.Struct), In, Optional] object Verb);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void Run();
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        void Close();
    }

    /// <summary>
    /// DefaultMember names Item, which carries DispId 0, so indexing a late-bound collection
    /// resolves to Item.
    /// </summary>
    [ComImport, DefaultMember("Item"), Guid("00BCECC0-EDEB-11D2-B076-00104B2D6CEE"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualOLEObjects : IEnumerable
    {
        [DispId(0x10001)]
        IDualApplication Application
        {
            [DispId(0x10001), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(0x10003)]
        IDualDisplay Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10003)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(0x10002)]
        int Count
        {
            [DispId(0x10002), MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// All eleven arguments are optional VARIANTs. A caller can name just the ones it needs,
        /// such as FileName and Left, and the rest go across as missing. The result is typed
        /// IDualOLEObject, not IDualOLEObject_v3_015.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualOLEObject Add([MarshalAs(UnmanagedType.Struct), Optional, In] object ClassType, [MarshalAs(UnmanagedType.Struct), Optional, In] object FileName, [MarshalAs(UnmanagedType.Struct), In, Optional] object Link, [Optional, In, MarshalAs(UnmanagedType.Struct)] object DisplayAsIcon, [MarshalAs(UnmanagedType.Struct), Optional, In] object IconFileName, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IconIndex, [MarshalAs(UnmanagedType.Struct), Optional, In] object IconLabel, [MarshalAs(UnmanagedType.Struct), In, Optional] object Left, [Optional, MarshalAs(UnmanagedType.Struct), In] object Top, [Optional, MarshalAs(UnmanagedType.Struct), In] object Width, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Height);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object vArg);
        /// <summary>
        /// The selector is sent as a VARIANT, so the COM side decides which kinds of key it
        /// accepts, not this declaration.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualOLEObject Item([In, MarshalAs(UnmanagedType.Struct)] object vSelector);
        /// <summary>
        /// DispId -4 is the standard enumerator slot. The custom marshaler wraps the returned COM
        /// enumerator as an IEnumerator, which lets foreach walk the collection. The new modifier
        /// hides IEnumerable.GetEnumerator behind this marshalled version.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("FB16477C-7236-4B21-B14E-09C5A2FC0089")]
    public interface IDualPlaceholder
    {
        [DispId(1)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Value and Type have no setters here. SetValue, which takes a string and an int type, is
        /// the only member that passes a new value in.
        /// </summary>
        [DispId(2)]
        string Value
        {
            [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(3)]
        int Type
        {
            [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void SetValue([MarshalAs(UnmanagedType.BStr), In] string bstrValue, [In] int lType);
    }
}
