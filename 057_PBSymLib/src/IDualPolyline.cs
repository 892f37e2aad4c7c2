/*
 * Declares the polyline interface the runtime uses to call a COM polyline symbol; every method is
 * carried out by the COM server. Only methods are declared here, and each uses the same DispId
 * number as the same-named method on IDualPolygon_v3_015, written in decimal instead of hex. A
 * late-bound call by name therefore reaches a method with the same numbering on either symbol.
 * Properties are not declared in this interface, so a caller reaches them through the members
 * inherited from IDualPolyline_v3_015. These declarations hide the inherited methods of the same
 * names, so a call through an IDualPolyline reference uses the slots given here.
 */
namespace PBSymLib
{
    /// <summary>
    /// The newest polyline interface, shaped as IDualPolygon is over its v3_015 base. The type
    /// library's identifier of this interface is not in these files; this GUID is new.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("737F3B35-0205-4E32-BB18-103D2875514F")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IDualPolyline : IDualPolyline_v3_015
    {
        /// <summary>
        /// 65551 is 0x1000F in decimal, the DispId of GetCapability on IDualPolygon_v3_015. Name
        /// and DispId must stay paired for late binding. A failing HRESULT is thrown as an
        /// exception, since PreserveSig is not set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65551)]
        bool GetCapability([System.Runtime.InteropServices.In] int lCapabilityID);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65552)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetTagName([System.Runtime.InteropServices.In] int lTagNumber);

        /// <summary>
        /// Hidden from type browsers like its polygon counterpart. Both VARIANT arguments are
        /// in-only, so nothing is returned through them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispId(65553)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object _xGetValue([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrDate, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrStatus);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65554)]
        bool SetName([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszName);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65555)]
        bool SetTimeRange([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszStartTime, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// 65556 through 65560 equal 0x10014 through 0x10018, matching GetMultiState,
        /// SetMultiState, MakeStatic, DefineMSProperties and GetValue on IDualPolygon_v3_015.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65556)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        
        /// <summary>
        /// Takes and returns untyped IDispatch objects, so the caller must cast the result to
        /// IDualMultiState or call it late-bound.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65557)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object SetMultiState([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object idisp);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65558)]
        bool MakeStatic();
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65559)]
        bool DefineMSProperties();
        
        /// <summary>
        /// The two out VARIANTs and the returned VARIANT all arrive as object, and the caller
        /// checks each one's runtime type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65560)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrDate, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// 65563 is 0x1001B. The skip from 65560 passes over 0x10019 and 0x1001A, which
        /// IDualPolygon_v3_015 gives to its Rotation and EnableScript properties.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65563)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string TagName);

        /// <summary>
        /// 65564 is 0x1001C. The pbFlipType value is passed to the server as its underlying
        /// integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65564)]
        bool Flip([System.Runtime.InteropServices.In] pbFlipType FlipType);

        /// <summary>
        /// 65571 is 0x10023, the DispId of GetConnectors on IDualPolygon_v3_015. Its neighbours
        /// from 0x1001D to 0x10022 are all properties there, so none of them appear in this list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65571)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IDualConnectors GetConnectors();

        /// <summary>
        /// 65576 is 0x10028. The result is a raw IUnknown in an object, so the caller casts it to
        /// the interface it needs, and the runtime queries for it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65576)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
