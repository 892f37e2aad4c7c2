/*
 * Declares a managed view of a native COM button object so .NET code can call it through interop.
 * No member has a managed body: each accessor and method is marked InternalCall and is dispatched
 * by the runtime to the wrapped native object. Callers get an instance by casting a runtime
 * callable wrapper. They can then read or set colors, geometry, name and state, fetch related
 * objects such as the line style, font, application and multi-state, and swap the button's
 * definition. Each member carries a DispId, so the same calls also work when made late-bound
 * through IDispatch.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The GUID must match the native interface identifier, or casting a wrapper to this interface
    /// throws InvalidCastException. Because the interface is dual, early-bound calls use vtable
    /// slots taken from the order of the declarations below. Members must not be reordered,
    /// inserted or removed unless the native layout changes to match.
    /// </summary>
    [ComImport, Guid("1E163A0D-4166-11D4-BDFA-00C04F396A09"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualButton_v2_3 : IDualSymbol_v2_3
    {
        /// <summary>
        /// Colors are plain 32-bit ints passed through as they are; the native object decides how
        /// the value is encoded.
        /// </summary>
        [DispId(0x10001)]
        int BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10001)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10001)] set; }

        [DispId(0x10002)]
        int FillColor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)] set; }

        [DispId(0x10003)]
        int LineColor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10003)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10003)] set; }

        /// <summary>
        /// Read-only. The returned interface pointer is wrapped in a runtime callable wrapper that
        /// keeps a reference on the native line style until the wrapper is released.
        /// </summary>
        [DispId(0x10004)]
        IDualLineStyle LineStyle { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10004)] get; }

        [DispId(0x10005)]
        IDualApplication Application { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10005)] get; }

        /// <summary>
        /// Container and Parent come back as IDispatch typed as object, so callers must cast or use
        /// late binding to reach their members.
        /// </summary>
        [DispId(0x10006)]
        object Container { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10006)] get; }

        /// <summary>
        /// Start and end times are read-only strings here. The only time setter on this interface
        /// is SetTimeRange, which takes both ends as strings.
        /// </summary>
        [DispId(0x10007)]
        string EndTime { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10007)] get; }

        [DispId(0x10008)]
        IDualFont Font { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10008)] get; }

        /// <summary>
        /// Name can be written through this setter or through SetName; only SetName returns a bool
        /// result.
        /// </summary>
        [DispId(0x10009)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10009)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10009)] set; }

        [DispId(0x1000a)]
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000a)] get; }

        [DispId(0x1000b)]
        int PtCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000b)] get; }

        [DispId(0x1000c)]
        string StartTime { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000c)] get; }

        [DispId(0x1000d)]
        int Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000d)] get; }

        [DispId(0x1000e)]
        bool IsMultiState { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000e)] get; }

        /// <summary>
        /// The meaning of each capability id is defined by the native object, not here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
        string GetTagName([In] int lTagNumber);

        /// <summary>
        /// Hidden from type-library browsers. It takes date and status by value as VARIANTs, unlike
        /// GetValue, which hands them back as out parameters.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x10011)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10012)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10013)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// The hidden position and size properties are 16-bit signed values, so only coordinates
        /// from -32768 to 32767 can be represented.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop { [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397625)] get; [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397625)] [param: In, MarshalAs(UnmanagedType.I2)] set; }

        [DispId(-2147397624)]
        short _xLeft { [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397624)] get; [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397624)] [param: In, MarshalAs(UnmanagedType.I2)] set; }

        [DispId(-2147397623)]
        short _xHeight { [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397623)] get; [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397623)] [param: In, MarshalAs(UnmanagedType.I2)] set; }

        [DispId(-2147397616)]
        short _xWidth { [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397616)] get; [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397616)] [param: In, MarshalAs(UnmanagedType.I2)] set; }

        /// <summary>
        /// Selected, Visible and Enabled use negative DispIds and set through VARIANT_BOOL, where
        /// true travels as -1 and false as 0.
        /// </summary>
        [DispId(-2147397628)]
        bool Selected { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397628)] get; [param: In, MarshalAs(UnmanagedType.VariantBool)] [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397628)] set; }

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10014)]
        IDualMultiState GetMultiState();

        /// <summary>
        /// Unlike GetMultiState and CreateMultiState, both the argument and the result are untyped
        /// IDispatch, so callers cast the result themselves.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10015)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
        bool MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10017)]
        bool DefineMSProperties();

        /// <summary>
        /// The native call fills both out parameters as VARIANTs. Callers pass variables and read
        /// the date and status from them alongside the returned value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10018)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Rotation is also a 16-bit signed value, with the same range as the hidden geometry
        /// properties.
        /// </summary>
        [DispId(0x10019)]
        short Rotation { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10019)] get; [param: In, MarshalAs(UnmanagedType.I2)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10019)] set; }

        [DispId(-2147397626)]
        bool Visible { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397626)] get; [param: In, MarshalAs(UnmanagedType.VariantBool)] [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397626)] set; }

        [DispId(-2147397627)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397627)] get; [param: In, MarshalAs(UnmanagedType.VariantBool)] [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397627)] set; }

        [DispId(0x1001a)]
        bool EnableScript { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001a)] get; [param: In, MarshalAs(UnmanagedType.VariantBool)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001a)] set; }

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001b)]
        IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);

        /// <summary>
        /// FlipType crosses the boundary as the underlying integer of the pbFlipType enum value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001c)]
        bool Flip([In] pbFlipType FlipType);

        /// <summary>
        /// SetDefinition and GetDefinition use DispIds 1 and 2, outside the 0x100xx range of the
        /// other members, so late-bound callers must invoke them by these ids.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void SetDefinition([In, MarshalAs(UnmanagedType.Interface)] ButtonDefinition iButtonDefinition);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        ButtonDefinition GetDefinition();
    }
}
