/*
 * Declares managed views of COM dual interfaces so .NET code can call a native multi-state object
 * and a name/value object through either vtable slots or IDispatch. The three multi-state
 * interfaces form a version chain: each one inherits the previous one, repeats all of its members,
 * and then appends new ones. Callers get one of these by casting a COM object, which makes the
 * runtime run QueryInterface with the interface's Guid. Because none of the methods sets
 * PreserveSig, a failing HRESULT from the native side surfaces as a .NET exception, and each
 * declared return value is the native [out, retval] parameter.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Earliest multi-state contract. FDual means each member is reachable both through its vtable
    /// slot and through IDispatch::Invoke with the DispId shown. Slot order follows declaration
    /// order, so members must not be reordered.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("ddb823d4-0254-11d3-9e5e-00c04f53ff0d")]
    [ComImport()]
    public interface IDualMultiState_v2_3
    {
        
        /// <summary>
        /// The getter carries the same DispId as the property. MarshalAs(Interface) returns a COM
        /// interface pointer that the runtime wraps in a runtime callable wrapper.
        /// </summary>
        [DispId(1)]
        IDualApplication Application
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(2)]
        IDualSymbol Parent
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The getter and setter share DispId 3, which becomes a property get and a property put
        /// under IDispatch.
        /// </summary>
        [DispId(3)]
        int StateCount
        {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(3)]
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// With no MarshalAs, bool crosses as a VARIANT_BOOL under COM interop defaults, so true is
        /// -1 natively rather than 1.
        /// </summary>
        [DispId(4)]
        bool BlinkBadData
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(4)]
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// The shown code gives no encoding for this int; it is passed through unchanged.
        /// </summary>
        [DispId(5)]
        int ColorBadData
        {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(5)]
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Read-only: it has a getter and no setter, so assigning to it does not compile.
        /// </summary>
        [DispId(7)]
        int CurrentState
        {
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The index goes to the native side unchecked, so any range check happens there. An
        /// invalid index surfaces as an exception rather than as a null return.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualState GetState([In()] int iState);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetPtTagName();
        
        /// <summary>
        /// The string is converted to a BSTR for the call. The bool result is the native method's
        /// own success value, separate from the HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        bool SetPtTagName([In()] [MarshalAs(UnmanagedType.BStr)] string lpszTagName);
        
        /// <summary>
        /// UnmanagedType.Struct on an object parameter marshals it as a VARIANT. A boxed double,
        /// int or string can therefore be passed as a bound, and the runtime picks the VARIANT type
        /// from the boxed value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        bool DefineState([In()] int nState, [In()] [MarshalAs(UnmanagedType.Struct)] object vLower, [In()] [MarshalAs(UnmanagedType.Struct)] object vUpper);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetPtServerName();
    }
    
    /// <summary>
    /// Adds DataPoint and SetTimeRange. A ComImport interface's vtable holds only the members it
    /// declares itself, so every base member is repeated with new, in base order and with the same
    /// DispIds. Dropping or reordering one would shift every later slot and call the wrong native
    /// method.
    /// </summary>
    [Guid("ab084b45-eefb-4091-8f1f-7a3d2dfa5881")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface IDualMultiState_v3_015 : IDualMultiState_v2_3
    {
        
        /// <summary>
        /// Hides the inherited declaration so this interface's vtable starts with the same slots as
        /// the base.
        /// </summary>
        [DispId(1)]
        new IDualApplication Application
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(2)]
        new IDualSymbol Parent
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(3)]
        new int StateCount
        {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(3)]
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        [DispId(4)]
        new bool BlinkBadData
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(4)]
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        [DispId(5)]
        new int ColorBadData
        {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(5)]
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        [DispId(7)]
        new int CurrentState
        {
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IDualState GetState([In()] int iState);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetPtTagName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        new bool SetPtTagName([In()] [MarshalAs(UnmanagedType.BStr)] string lpszTagName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        new bool DefineState([In()] int nState, [In()] [MarshalAs(UnmanagedType.Struct)] object vLower, [In()] [MarshalAs(UnmanagedType.Struct)] object vUpper);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetPtServerName();
        
        /// <summary>
        /// Appended after the repeated base members, so its slot comes right after GetPtServerName.
        /// DispId 13 continues the base numbering.
        /// </summary>
        [DispId(13)]
        IDualDataPoint DataPoint
        {
            [DispId(13)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Both times are passed as BSTR strings. The shown code fixes no time format; the native
        /// side parses them, and the bool result reports its outcome.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        bool SetTimeRange([In()] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In()] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
    }
    
    /// <summary>
    /// The newest multi-state version. It repeats all 14 members of the previous interface in the
    /// same order before adding GetPIValue and GetValue, so slots already in use keep their
    /// positions.
    /// </summary>
    [Guid("3318a169-c16a-44d1-8c4c-adec83c3b77b")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface IDualMultiState_v3_2 : IDualMultiState_v3_015
    {
        
        [DispId(1)]
        new IDualApplication Application
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(2)]
        new IDualSymbol Parent
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(3)]
        new int StateCount
        {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(3)]
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        [DispId(4)]
        new bool BlinkBadData
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(4)]
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        [DispId(5)]
        new int ColorBadData
        {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(5)]
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        [DispId(7)]
        new int CurrentState
        {
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IDualState GetState([In()] int iState);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetPtTagName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        new bool SetPtTagName([In()] [MarshalAs(UnmanagedType.BStr)] string lpszTagName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        new bool DefineState([In()] int nState, [In()] [MarshalAs(UnmanagedType.Struct)] object vLower, [In()] [MarshalAs(UnmanagedType.Struct)] object vUpper);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetPtServerName();
        
        /// <summary>
        /// Still redeclared here even though it was new one level up, because each level must list
        /// the whole inherited slot sequence.
        /// </summary>
        [DispId(13)]
        new IDualDataPoint DataPoint
        {
            [DispId(13)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        new bool SetTimeRange([In()] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In()] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// Returned as a raw IUnknown, so the caller receives an untyped object and must cast it to
        /// a specific interface, which runs QueryInterface, before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
        
        /// <summary>
        /// The return value and both out parameters are VARIANTs. The callee fills vrDate and
        /// vrStatus, and they reach .NET as boxed values whose types depend on the VARIANT type set
        /// natively. Callers should test a value's type before unboxing it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
    }
    
    /// <summary>
    /// A standalone dual interface that does not inherit the multi-state chain. It holds one name
    /// and one value.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("f6ec7b7f-085f-410d-ad92-808f453b5071")]
    [ComImport()]
    public interface IDualNamedValue
    {
        
        /// <summary>
        /// Get and set share DispId 1, and the string crosses as a BSTR in both directions.
        /// </summary>
        [DispId(1)]
        string Name
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// The value is marshaled as a VARIANT both ways, so any VARIANT-compatible boxed type can
        /// be stored and read back.
        /// </summary>
        [DispId(2)]
        object Value
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(2)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
    }
}
