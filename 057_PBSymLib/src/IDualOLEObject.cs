/*
 * Declares a COM dual interface for an embedded OLE object: its owning application and collection,
 * the wrapped object itself, position and size, and actions such as Activate, Verb, Run and Close.
 * It extends IDualOLEObject_v3_015, and every member is marked new to hide the inherited member of
 * the same name. COM interop does not carry base interface methods into a derived interface's
 * vtable, so they must be redeclared here. The declaration order fixes the vtable slots, and
 * reordering members would send calls to the wrong methods. Every member is an InternalCall
 * handled by the COM object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    [Guid("CC9D35B4-8B1F-45B4-9F3E-E7425DBAD87E")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IDualOLEObject : IDualOLEObject_v3_015
    {
        [DispId(1)]
        new IDualApplication Application
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(2)]
        new IDualOLEObjects Parent
        {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Object returns the embedded object's own IDispatch, not this wrapper, so its members are
        /// reached late-bound.
        /// </summary>
        [DispId(3)]
        new object Object
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(4)]
        new bool AutoUpdate
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The four _x properties are short-valued and flagged hidden in the type library. They
        /// coexist with the int Top, Left, Height and Width properties further down, which use
        /// different DispIds.
        /// </summary>
        [DispId(-2147397625)]
        new short _xTop
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397625)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397625)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        [DispId(-2147397624)]
        new short _xLeft
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397624)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397624)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(-2147397623)]
        new short _xHeight
        {
            [DispId(-2147397623)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-2147397623)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(-2147397616)]
        new short _xWidth
        {
            [DispId(-2147397616)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397616)]
            [param: In]
            set;
        }

        /// <summary>
        /// These methods return nothing on success. Because PreserveSig is not set, a failing
        /// HRESULT from the COM object surfaces in .NET as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        new void Activate();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        new void Deactivate();

        /// <summary>
        /// Verb is an optional VARIANT with no default value; when a C# caller omits it, the
        /// interop layer passes a missing-argument value rather than null.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Verb([In][Optional][MarshalAs(UnmanagedType.Struct)] object Verb);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        new void Run();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        new void Close();

        /// <summary>
        /// Top, Left, Height and Width are int-valued and both readable and writable, unlike the
        /// read-only Application, Parent, Object and AutoUpdate.
        /// </summary>
        [DispId(-2147397632)]
        new int Top
        {
            [DispId(-2147397632)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397632)]
            [param: In]
            set;
        }

        [DispId(-2147397631)]
        new int Left
        {
            [DispId(-2147397631)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-2147397631)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(-2147397630)]
        new int Height
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397630)]
            get;
            [DispId(-2147397630)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(-2147397629)]
        new int Width
        {
            [DispId(-2147397629)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-2147397629)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
    }
}
