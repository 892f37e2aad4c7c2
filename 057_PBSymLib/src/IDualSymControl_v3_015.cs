/*
 * Lets .NET code call a COM symbol control through a dual interface, either through its vtable or
 * through IDispatch by DispId. No member has a managed body: the InternalCall/Runtime attributes
 * make the runtime forward each call to the COM object behind the runtime-callable wrapper. The
 * interface derives from IDualSymControl_v2_3, but it redeclares every member here with new and
 * the same DispIds. COM interop builds the vtable only from this interface's own declarations, in
 * source order. That order sets the slot positions, so adding, removing or reordering members
 * shifts every later slot for early-bound callers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// The Guid is the IID the runtime passes to QueryInterface when a COM object is cast to this
    /// type, so changing it makes the cast throw InvalidCastException. FDual exposes both vtable
    /// and IDispatch access, and FHidden only hides the type from type browsers.
    /// </summary>
    [ComImport]
    [Guid("047F5286-B2CF-4068-B144-A5247FF585AF")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable |
        TypeLibTypeFlags.FDual |
        TypeLibTypeFlags.FHidden)]
    public interface IDualSymControl_v3_015 : IDualSymControl_v2_3
    {
        /// <summary>
        /// Takes the first slot after the IDispatch methods; the int crosses unchanged as a 32-bit
        /// value.
        /// </summary>
        [DispId(0x10001)]
        new int BackgroundColor
        {
            // Each accessor repeats the property's DispId so that late-bound IDispatch calls and
            // early-bound vtable calls reach the same member. In on the setter marks the value as
            // passed into the object only.
            [DispId(0x10001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(0x10001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(0x10002)]
        new int FillColor
        {
            [DispId(0x10002)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(0x10002)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(0x10003)]
        new int LineColor
        {
            [DispId(0x10003)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(0x10003)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Getter only, so the value cannot be replaced from managed code. MarshalAs(Interface)
        /// hands back the returned pointer wrapped as an IDualLineStyle.
        /// </summary>
        [DispId(0x10004)]
        new IDualLineStyle LineStyle
        {
            [DispId(0x10004)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(0x10005)]
        new IDualApplication Application
        {
            [DispId(0x10005)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Returned as a raw IDispatch typed object, so callers must cast it or use late binding to
        /// reach its members.
        /// </summary>
        [DispId(0x10006)]
        new object Container
        {
            [DispId(0x10006)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// The returned BSTR is converted to a managed string, and the marshaler frees the native
        /// copy.
        /// </summary>
        [DispId(0x10007)]
        new string EndTime
        {
            [DispId(0x10007)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(0x10008)]
        new IDualFont Font
        {
            [DispId(0x10008)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Settable both here, through a BSTR setter with no result, and through SetName below,
        /// which reports a bool.
        /// </summary>
        [DispId(0x10009)]
        new string Name
        {
            [DispId(0x10009)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0x10009)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(0x1000a)]
        new object Parent
        {
            [DispId(0x1000a)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(0x1000b)]
        new int PtCount
        {
            [DispId(0x1000b)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(0x1000c)]
        new string StartTime
        {
            [DispId(0x1000c)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(0x1000d)]
        new int Type
        {
            [DispId(0x1000d)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(0x1000e)]
        new bool IsMultiState
        {
            [DispId(0x1000e)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// The bool result uses the COM interop default for interface methods, VARIANT_BOOL, so the
        /// native side returns -1 or 0 rather than 1 or 0.
        /// </summary>
        [DispId(0x1000f)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new bool GetCapability([In] int lCapabilityID);
        [DispId(0x10010)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Hidden from type browsers. Both arguments are In VARIANTs (MarshalAs Struct on object),
        /// so nothing is written back to the caller; GetValue below instead returns its extra
        /// results through out parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0x10011)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        new object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);

        /// <summary>
        /// Sends the name as a BSTR and reports the outcome as a VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x10012)]
        new bool SetName([MarshalAs(UnmanagedType.BStr), In] string lpszName);
        /// <summary>
        /// Sends both times as separate In BSTRs, start first, in a single call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x10013)]
        new bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [MarshalAs(UnmanagedType.BStr), In] string lpszEndTime);
        /// <summary>
        /// A 16-bit short, unlike the int properties above. The accessors carry FHidden, and the
        /// negative DispId belongs to the same range as Selected, Visible and Enabled.
        /// </summary>
        [DispId(-2147397625)]
        new short _xTop
        {
            [DispId(-2147397625)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [DispId(-2147397625)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        /// <summary>
        /// Slot order comes from declaration order, not DispId order: this member's DispId sits
        /// below _xTop's yet it takes the next slot.
        /// </summary>
        [DispId(-2147397624)]
        new short _xLeft
        {
            [DispId(-2147397624)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [DispId(-2147397624)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        /// <summary>
        /// Same hidden 16-bit pattern as _xTop and _xLeft; FHidden on each accessor hides only the
        /// accessor from type browsers.
        /// </summary>
        [DispId(-2147397623)]
        new short _xHeight
        {
            [DispId(-2147397623)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(-2147397623)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Its DispId breaks from the consecutive run above, and that does not affect its vtable
        /// slot, which follows _xHeight.
        /// </summary>
        [DispId(-2147397616)]
        new short _xWidth
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397616)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(-2147397616)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Shares the negative DispId range with the hidden position properties but is not hidden.
        /// </summary>
        [DispId(-2147397628)]
        new bool Selected
        {
            [DispId(-2147397628)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(-2147397628)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Returns the pointer wrapped as IDualMultiState; SetMultiState below takes and returns
        /// untyped IDispatch objects instead.
        /// </summary>
        [DispId(0x10014)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IDualMultiState GetMultiState();
        /// <summary>
        /// Both the argument and the result cross as IDispatch, so any COM object passed in must
        /// expose IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(0x10015)]
        new object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        /// <summary>
        /// Takes no arguments; the outcome comes back only as a VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x10016)]
        new bool MakeStatic();
        /// <summary>
        /// Same shape as MakeStatic: no arguments and a VARIANT_BOOL result.
        /// </summary>
        [DispId(0x10017)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new bool DefineMSProperties();
        /// <summary>
        /// Returns three VARIANTs, the result plus the two out parameters. The marshaler boxes each
        /// one into a managed object, so callers must unbox or cast according to the VARIANT type
        /// that was actually returned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x10018)]
        new object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// A 16-bit short like the hidden position properties, though this one stays visible and
        /// sits in the 0x1xxxx DispId series.
        /// </summary>
        [DispId(0x10019)]
        new short Rotation
        {
            [DispId(0x10019)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(0x10019)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// The bool crosses as VARIANT_BOOL in both directions.
        /// </summary>
        [DispId(-2147397626)]
        new bool Visible
        {
            [DispId(-2147397626)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(-2147397626)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(-2147397627)]
        new bool Enabled
        {
            [DispId(-2147397627)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(-2147397627)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Read and write through the same DispId; the setter's In value is not written back.
        /// </summary>
        [DispId(0x1001a)]
        new bool EnableScript
        {
            [DispId(0x1001a)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(0x1001a)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// The tag name goes in as a BSTR, and the new object comes back typed as IDualMultiState,
        /// not as a raw IDispatch.
        /// </summary>
        [DispId(0x1001b)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IDualMultiState CreateMultiState([MarshalAs(UnmanagedType.BStr), In] string TagName);
        /// <summary>
        /// The pbFlipType argument crosses as its underlying integer value, so the native side sees
        /// only the number.
        /// </summary>
        [DispId(0x1001c)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new bool Flip([In] pbFlipType FlipType);
        /// <summary>
        /// Uses DispId 1, outside the 0x1xxxx series of its neighbours; the result is an untyped
        /// IDispatch object.
        /// </summary>
        [DispId(1)]
        new object Object
        {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// A read/write BSTR property; the setter converts the managed string into a new BSTR for
        /// the call.
        /// </summary>
        [DispId(0x1001d)]
        new string TypeModifier
        {
            [DispId(0x1001d)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0x1001d)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Read-only; it returns the interface pointer wrapped as IDualNamedValues.
        /// </summary>
        [DispId(0x1001e)]
        new IDualNamedValues NamedValues
        {
            [DispId(0x1001e)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Same read-only interface pattern as NamedValues, typed as IDualLayers.
        /// </summary>
        [DispId(0x1001f)]
        new IDualLayers Layers
        {
            [DispId(0x1001f)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Same read-only interface pattern, typed as IDualConnectionPoints.
        /// </summary>
        [DispId(0x10020)]
        new IDualConnectionPoints ConnectionPoints
        {
            [DispId(0x10020)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Read-only VARIANT_BOOL.
        /// </summary>
        [DispId(0x10021)]
        new bool IsAttachedToConnector
        {
            [DispId(0x10021)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// Read-only VARIANT_BOOL, kept separate from IsAttachedToConnector with its own DispId.
        /// </summary>
        [DispId(0x10022)]
        new bool IsConnected
        {
            [DispId(0x10022)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// A method rather than a property, though it also takes no arguments and returns an
        /// interface pointer, here as IDualConnectors.
        /// </summary>
        [DispId(0x10023)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IDualConnectors GetConnectors();
        /// <summary>
        /// Read-only, typed as IDualSymbolAttachments.
        /// </summary>
        [DispId(0x10024)]
        new IDualSymbolAttachments SymbolAttachments
        {
            [DispId(0x10024)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Read-only VARIANT_BOOL, paired with AttachedToSymbol below.
        /// </summary>
        [DispId(0x10025)]
        new bool IsAttachedToSymbol
        {
            [DispId(0x10025)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// Returns the pointer wrapped as IDualSymbol.
        /// </summary>
        [DispId(0x10026)]
        new IDualSymbol AttachedToSymbol
        {
            [DispId(0x10026)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Also typed IDualSymbol, but reached through its own DispId and vtable slot, so it is a
        /// different call from AttachedToSymbol.
        /// </summary>
        [DispId(0x10027)]
        new IDualSymbol AttachedToConnector
        {
            [DispId(0x10027)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// The last slot. The result crosses as a bare IUnknown, not an IDispatch or a typed
        /// interface, so the caller has to cast it to a known imported interface (which runs
        /// QueryInterface) before any member can be used.
        /// </summary>
        [DispId(0x10028)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        new object GetPIValue();
    }
}
