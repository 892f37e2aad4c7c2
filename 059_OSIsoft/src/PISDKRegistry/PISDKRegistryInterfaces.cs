/*
 * Declares managed views of COM interfaces exposed by a registry component, so .NET code can list,
 * add, remove and edit server entries along with their collective and member settings. Each
 * interface is ComImport with a fixed Guid, so the runtime binds it to an existing COM object by
 * interface ID instead of generating a managed implementation. Strings cross the boundary as
 * BSTRs, booleans in these COM signatures as VARIANT_BOOL, and object parameters as VARIANTs.
 * ToPIServer reads Name, ServerID, Path, PathOverride, Port, Timeout and ConnectTimeout from an
 * ISDKServer to build a PIServer, so these members feed the client configuration.
 */
namespace PISDKRegistry
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With no InterfaceType attribute this interface is treated as dual, so early-bound calls go
    /// through vtable slots assigned in declaration order after IDispatch; moving, inserting or
    /// deleting a member shifts every later slot and sends calls to the wrong COM method, whatever
    /// DispId it carries. Inheriting IEnumerable lets foreach obtain its enumerator through the
    /// object's IDispatch rather than through a declared method.
    /// </summary>
    [ComImport]
    [Guid("6F410D85-254E-4E7A-AA83-86DBEDA155D2")]
    public interface ISDKServers : IEnumerable
    {
        /// <summary>
        /// Only a getter is declared, so the alias collection can be read but not replaced through
        /// this interface.
        /// </summary>
        [DispId(1)]
        SDKRegCollection ServerAliases { [return: MarshalAs(UnmanagedType.Interface)][DispId(1)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

        /// <summary>
        /// Creates a server entry from nine arguments that must stay in this exact order;
        /// IsConfirmed and IsDefault cross as VARIANT_BOOL, portNo as a plain 32-bit integer, and
        /// the new entry comes back as an sdkServer interface pointer.
        /// </summary>
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        sdkServer AddServer([In, MarshalAs(UnmanagedType.BStr)] string srvName, [In, MarshalAs(UnmanagedType.BStr)] string srvPath, [In, MarshalAs(UnmanagedType.BStr)] string DefaultUser,
            [In, MarshalAs(UnmanagedType.BStr)] string ServerID, [In] bool IsConfirmed, [In] bool IsDefault, [In] int portNo, [In, MarshalAs(UnmanagedType.BStr)] string SrvType,
            [In, MarshalAs(UnmanagedType.BStr)] string ConfigStr);

        [DispId(5)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void RemoveServer([In, MarshalAs(UnmanagedType.BStr)] string srvName);

        /// <summary>
        /// The getter and setter share DispId 7, so late-bound callers reach both through one
        /// property ID while early-bound callers use two separate vtable slots.
        /// </summary>
        [DispId(7)]
        string DefaultServer { [DispId(7)][MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get;
            [DispId(7)][MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: In][param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(8)]
        int DefaultTimeout { [DispId(8)][MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get;
            [DispId(8)][MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: In] set; }

        [DispId(9)]
        int ConnectTimeout { [DispId(9)][MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get;
            [DispId(9)][MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: In] set; }

        /// <summary>
        /// The indexer key is passed by reference as a VARIANT, so whatever object the caller
        /// supplies is converted to a VARIANT for the call; the entry returns as an sdkServer
        /// interface pointer.
        /// </summary>
        [DispId(10)]
        sdkServer this[[In, MarshalAs(UnmanagedType.Struct)] in object Index] { [return: MarshalAs(UnmanagedType.Interface)][DispId(10)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]get; }

        [DispId(11)]
        int Count { [DispId(11)][MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

        /// <summary>
        /// Names, declared right after GetByName, carries no DispId or MethodImpl attributes but
        /// still takes the next vtable slot by position, and its SAFEARRAY of VARIANTs is converted
        /// to a managed Array on return.
        /// </summary>
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        sdkServer GetByName([In, MarshalAs(UnmanagedType.BStr)] string ServerName);

        /// <summary>
        /// The names of the servers, 0-based (a SAFEARRAY of strings).
        /// </summary>
        Array Names { [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] get; }
    }

    /// <summary>
    /// This interface is also dual by default, so its properties and methods occupy vtable slots in
    /// the order written, each accessor in its own slot; the sequence from Name down to
    /// PathOverride must match the COM interface exactly.
    /// </summary>
    [ComImport]
    [Guid("57B721B3-5586-4338-93A0-A4E908B6943E")]
    public interface ISDKServer
    {
        /// <summary>
        /// ToPIServer passes Name to the PIServer constructor and also uses it as the path whenever
        /// Path is null, empty or whitespace.
        /// </summary>
        [DispId(1)]
        string Name
        {
            [DispId(1)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Path is copied to PIServer.Path only when it has non-whitespace text; for example, Name
        /// "srv1" with Path "" yields a PIServer whose Path is "srv1".
        /// </summary>
        [DispId(2)]
        string Path
        {
            [DispId(2)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(2)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// ToPIServer copies Port unchanged, with no range check, so zero or negative values pass
        /// straight through.
        /// </summary>
        [DispId(3)]
        int Port
        {
            [DispId(3)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(3)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// ToPIServer runs ServerID through ToRegularServerID, so a stored "0" becomes an empty
        /// string while any other value, null included, passes through; ToPIServerID goes the other
        /// way, turning a blank or whitespace ID into "0".
        /// </summary>
        [DispId(4)]
        string ServerID
        {
            [DispId(4)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(4)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(5)]
        string ConfigStr
        {
            [DispId(5)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(5)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(6)]
        bool IsDefault
        {
            [DispId(6)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(6)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(7)]
        bool IsConfirmed
        {
            [DispId(7)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(7)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// ToPIServer assigns Timeout to PIServer.CallTimeout only when it is above zero; a value
        /// of 0 or -1 leaves the PIServer default in place.
        /// </summary>
        [DispId(8)]
        int Timeout
        {
            [DispId(8)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(8)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Like Timeout, this is copied to PIServer.ConnectTimeout by ToPIServer only when greater
        /// than zero.
        /// </summary>
        [DispId(9)]
        int ConnectTimeout
        {
            [DispId(9)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(9)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(10)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Confirm([In, MarshalAs(UnmanagedType.BStr)] string ServerID);

        [DispId(11)]
        bool IsCollective
        {
            [DispId(11)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// Because the ref bool is marked [In] and must be converted to VARIANT_BOOL, the flag is
        /// sent to COM by pointer, but any value the callee writes back is not copied into the
        /// caller's variable.
        /// </summary>
        [DispId(12)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        SDKCollective GetCollective([In] ref bool CreateCollective);

        [DispId(13)]
        string SrvType
        {
            [DispId(13)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(13)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(14)]
        string DefaultUser
        {
            [DispId(14)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(14)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Writes collective member settings in one call; ExtArg2 goes by reference as a VARIANT,
        /// so the caller needs an assignable object variable even when it has nothing to pass.
        /// </summary>
        [DispId(15)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetMemberData([In] int NodeType, [In] int Priority, [In] int CommPeriod, [In] int SyncPeriod, [In, MarshalAs(UnmanagedType.BStr)] string Description,
            [In, MarshalAs(UnmanagedType.BStr)] string ExtArg1, [In, MarshalAs(UnmanagedType.Struct)] ref object ExtArg2);

        /// <summary>
        /// Reads member settings back through ref parameters in the same order that SetMemberData
        /// takes them; C# requires every ref variable to be assigned before the call, so callers
        /// must seed each one first.
        /// </summary>
        [DispId(16)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetMemberData([In] ref int NodeType, [In] ref int Priority, [In] ref int CommPeriod,
            ref int SyncPeriod, [MarshalAs(UnmanagedType.BStr)] ref string Description, [MarshalAs(UnmanagedType.BStr)] ref string ExtArg1,
            [MarshalAs(UnmanagedType.Struct)] ref object ExtArg2);

        [DispId(17)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReLoad([In] int depth);

        /// <summary>
        /// The returned VARIANT arrives as a plain object, so the caller has to cast it;
        /// SetSDKServerKey, just below, takes the new value by reference as a VARIANT.
        /// </summary>
        [DispId(18)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetSDKServerKey([In, MarshalAs(UnmanagedType.BStr)] string SDKValueName);

        [DispId(19)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetSDKServerKey([In, MarshalAs(UnmanagedType.BStr)] string SDKValueName, [In, MarshalAs(UnmanagedType.Struct)] ref object SDKKeyValue);

        /// <summary>
        /// DeleteOld carries [In] just as CreateCollective does in GetCollective, so a value the
        /// COM side writes to it is not copied back; LastChangeTime is a plain 32-bit integer.
        /// </summary>
        [DispId(20)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        SDKCollective MakeCollective([In, MarshalAs(UnmanagedType.BStr)] string CollectiveID, [In, MarshalAs(UnmanagedType.BStr)] string Description, [In] int LastChangeTime, [In] ref bool DeleteOld);

        [DispId(21)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void RemoveCollective();

        [DispId(22)]
        int Priority
        {
            [DispId(22)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(22)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// ToPIServer copies PathOverride only when it has non-whitespace text and otherwise sets
        /// an empty string, so a null override never reaches PIServer.
        /// </summary>
        [DispId(23)]
        string PathOverride
        {
            [DispId(23)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(23)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    /// <summary>
    /// Also dual by default, with two read-write properties at DispIds 1 and 2; HasDefaultServer
    /// and DefaultServerName are separate properties, so each is read and written on its own.
    /// </summary>
    [ComImport]
    [Guid("29D4277B-8E8E-417F-922C-589B4851CFDF")]
    public interface ISDKCurrentUser
    {
        [DispId(1)]
        bool HasDefaultServer
        {
            [DispId(1)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(1)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(2)]
        string DefaultServerName
        {
            [DispId(2)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(2)]
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    /// <summary>
    /// InterfaceIsIUnknown means no IDispatch slots precede DeferRegUnload: its vtable slot follows
    /// directly after QueryInterface, AddRef and Release, and late-bound callers cannot reach it.
    /// </summary>
    [ComImport]
    [Guid("10AF2428-8B48-4257-A594-E3B2D59C2B73")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPISDKReg3
    {
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void DeferRegUnload([In] int deferRegUnloadValue);
    }
}
