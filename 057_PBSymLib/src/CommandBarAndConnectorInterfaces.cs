/*
 * Declares COM interop views of four dual automation interfaces: a command bar collection, a
 * connection point, a collection of connection points and a connector. Each is ComImport, so the
 * runtime supplies a wrapper and forwards every property accessor and method call to the COM
 * object, converting strings, VARIANTs and interface pointers as each parameter's MarshalAs
 * attribute says. The objects are reached through one another's returned interfaces: a connection
 * point reports its owning collection, its symbol and its connectors, and the collection reports
 * its symbol. Both collections expose a standard COM enumerator, so they can be walked with
 * foreach.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// The type library flags mark this interface as hidden, dual and dispatchable. With no
    /// InterfaceType attribute the runtime treats it as dual and binds early calls by vtable slot,
    /// so the members must keep their declared order and the GUID must match the server's
    /// interface.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("AE4F4901-0AF5-11D4-80F6-00C04F556C75")]
    public interface IDualCommandBars : IEnumerable
    {
        [DispId(1)]
        IDualCommandBarControl ActionControl
        {
            // The returned interface pointer is wrapped in a runtime callable wrapper typed as the
            // declared interface.
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)][return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(2)]
        IDualCommandBar ActiveMenuBar
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)][return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(3)]
        IDualApplication Application
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)][return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(4)]
        int Count
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(5)]
        bool DisplayTooltips
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            get;
            // The value only travels into the server; no data comes back through the setter.
            [param: In]
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(6)]
        bool LargeButtons
        {
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(6)][param: In]
            set;
        }

        [DispId(7)]
        IDualApplication Parent
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
            get;
        }

        /// <summary>
        /// Every argument is an optional VARIANT. C# passes Type.Missing for any argument that is
        /// left out, and the server receives that as a missing parameter, so callers can supply
        /// only the arguments they need.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualCommandBar Add([In, MarshalAs(UnmanagedType.Struct), Optional] object Name, [MarshalAs(UnmanagedType.Struct), Optional, In] object Position, [MarshalAs(UnmanagedType.Struct), In, Optional] object ReplaceMenuBar, [Optional, MarshalAs(UnmanagedType.Struct), In] object Temporary);
        /// <summary>
        /// The selector is sent as a VARIANT, so any type can be passed. The server decides what
        /// the selector matches.
        /// </summary>
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IDualCommandBar Item([In, MarshalAs(UnmanagedType.Struct)] object vSelector);
        /// <summary>
        /// All five search criteria are optional VARIANTs. Any criterion that is omitted reaches
        /// the server as a missing parameter, and the server decides how the criteria are combined.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IDualCommandBarControl FindControl([In, Optional, MarshalAs(UnmanagedType.Struct)] object Type, [In, MarshalAs(UnmanagedType.Struct), Optional] object Id, [MarshalAs(UnmanagedType.Struct), In, Optional] object Tag, [In, MarshalAs(UnmanagedType.Struct), Optional] object Visible, [Optional, In, MarshalAs(UnmanagedType.Struct)] object Recursive);
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM. The custom marshaler wraps the server's IEnumVARIANT in an
        /// IEnumerator, and new hides IEnumerable.GetEnumerator so foreach goes through this COM
        /// member.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// This interface follows the same dual and hidden rules, so its member order and dispatch ids
    /// must match the server.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("08D086A6-4B60-4021-8453-F5748EED4D3F")]
    public interface IDualConnectionPoint
    {
        [DispId(1)]
        IDualApplication Application
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            get;
        }
        [DispId(2)]
        IDualConnectionPoints Parent
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            get;
        }
        [DispId(3)]
        IDualConnectors Connectors
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// The doubles pass straight through to the server. No range is enforced on this side, so
        /// any validation happens inside the COM object.
        /// </summary>
        [DispId(4)]
        double WidthRatio
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            set;
        }
        [DispId(5)]
        double HeightRatio
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            set;
        }
        /// <summary>
        /// The enum crosses the boundary as its underlying integer value.
        /// </summary>
        [DispId(6)]
        pbConnectionDirection DrawingFromDirection { [DispId(6)][MethodImpl(MethodImplOptions.InternalCall)] get; [param: In][MethodImpl(MethodImplOptions.InternalCall), DispId(6)] set; }
        [DispId(7)]
        IDualSymbol Symbol
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [DispId(8)]
        string Name
        {
            // The getter hands back a BSTR that the marshaler turns into a managed string. The
            // setter converts the managed string into a BSTR for the duration of the call.
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
            get;
            [param: In, MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
            set;
        }
    }

    /// <summary>
    /// DefaultMember("Item"), together with DispId 0 on Item, makes Item the collection's value
    /// member. Late-bound callers can therefore index the collection without naming Item.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("Item"), Guid("AC03C486-53AB-471E-88E1-2A79CA4CFBC1")]
    public interface IDualConnectionPoints : IEnumerable
    {
        /// <summary>
        /// The dispatch ids for these properties are separate from the ids used by the collection's
        /// methods. Late-bound callers look members up by these numbers, so changing them breaks
        /// dispatch.
        /// </summary>
        [DispId(65537)]
        IDualApplication Application
        {
            [DispId(65537)][return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(65538)]
        int Count
        {
            [DispId(65538)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(65539)]
        IDualSymbol Parent
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65539)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The name is sent as a BSTR and the two ratios as plain doubles. The new point comes back
        /// as an interface wrapper.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        IDualConnectionPoint Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In] double WidthRatio, [In] double HeightRatio);
        /// <summary>
        /// The selector is a VARIANT, like Item's, and the server decides which point it
        /// identifies.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object vSelector);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)][return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectionPoint Item([MarshalAs(UnmanagedType.Struct), In] object vSelector);
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Extends its base interface with further connector operations. Each call is still dispatched
    /// to the COM object by the dispatch id given on the member.
    /// </summary>
    [Guid("4F25682B-D394-4B00-9E7F-BA187C009ACA"), ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualConnector : PBSymLib.IDualConnector_v3_015
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65551)]
        bool GetCapability([In] int lCapabilityID);
        [DispId(65552), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// This hidden variant takes date and status as input VARIANTs and returns the value. The
        /// visible GetValue returns date and status through out parameters instead.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(65553), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([MarshalAs(UnmanagedType.Struct), In] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65554)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(65555), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([MarshalAs(UnmanagedType.BStr), In] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65556)][return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        /// <summary>
        /// The argument and the result are both raw IDispatch pointers typed as object, so callers
        /// must cast the result to whatever interface they expect.
        /// </summary>
        [DispId(65557), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65558)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65559)]
        bool DefineMSProperties();
        /// <summary>
        /// Both out VARIANTs are filled by the server, and their contents on return are whatever
        /// the server wrote. The value itself comes back as the return VARIANT.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65560)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(65563)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65564)]
        bool Flip([In] pbFlipType FlipType);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(65571)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IDualConnectors GetConnectors();
        /// <summary>
        /// The result is an untyped IUnknown wrapped as object, so callers must cast it to the
        /// interface they need.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(65576), MethodImpl(MethodImplOptions.InternalCall)]
        object GetPIValue();
        /// <summary>
        /// Unlike the other members of this interface, this one uses a low dispatch id, and
        /// late-bound callers reach it by that number. It returns nothing, so any failure surfaces
        /// only as a COM exception.
        /// </summary>
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        void CalcPath();
    }
}
