using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// Interfaces the other declarations name as parameter, return or base types. Their members
    /// are not in these files, and nothing here calls any, so they are declared without members;
    /// the type library's identifiers are not in these files either, so their GUIDs are new.
    /// </summary>
    [ComImport, Guid("D7B42300-C6C9-47F5-8822-13B34EF0CCF7"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualDataPoint
    {
    }

    [ComImport, Guid("5340BE23-6FC3-46FC-AD47-AE9F47D19D60"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualDataPoints
    {
    }

    [ComImport, Guid("D7F89C8E-B38C-4D0B-9BC9-EC617D489BF3"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualDataset : IDualDataset_v3_6
    {
    }

    [ComImport, Guid("0292E390-6E78-415C-865E-442607703881"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface TrendFormat : IDualTrendFormat_v30
    {
    }

    [ComImport, Guid("BA5A2BB2-9584-4787-824D-07C78E4DA593"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualContextHandlers
    {
    }

    [ComImport, Guid("0E38F08B-858B-420A-A200-0022DE36332F"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualApplication_v3_2 : IDualApplication_v2_1
    {
    }

    [ComImport, Guid("731C1E21-CB88-4AF9-AF1C-B1979CA8CB66"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualCommandBar
    {
    }

    [ComImport, Guid("C507E96B-22FA-4460-A515-FC232435D744"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualCommandBarControl
    {
    }

    [ComImport, Guid("1878B51C-6EF6-445A-BB62-6B69A5FEB7C7"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ButtonDefinition
    {
    }

    [ComImport, Guid("8C1830B8-C91C-4103-9CD3-9316B9D3F561"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface Endpoint
    {
    }

    [ComImport, Guid("4FF79813-33C5-4146-9895-CFD3402E3AB4"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface TrendElement
    {
    }

    /// <summary>
    /// The point list behind Endpoints, with the members EndpointsClass implements.
    /// </summary>
    [ComImport, Guid("515FB5B3-D707-4162-BBC1-4E4A0448B0F9"), DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualEndpoints
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Endpoint Add([In] int x, [In] int y);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Remove([In][MarshalAs(UnmanagedType.Struct)] object vArg);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Endpoint Insert([In] int wBeforeItem, [In] int x, [In] int y);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void AddArray([In][MarshalAs(UnmanagedType.Struct)] object vArg);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Endpoint Item([In][MarshalAs(UnmanagedType.Struct)] object vSelector);
    }

    /// <summary>
    /// Event source of PBControlClass. Its identifier is the one ESymControl_EventProvider asks
    /// the connection point container for; no event of it is known, so it has no members.
    /// </summary>
    [ComImport, Guid("58942B01-D2B3-11D0-8E33-00AA00423554"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface ESymControl
    {
    }
}
