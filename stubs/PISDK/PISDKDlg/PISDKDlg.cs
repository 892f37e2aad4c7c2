// Stand-in for the COM client library's dialogs (PISDKDlg): the interop declarations its callers
// use (026), written from their uses. The classes behind them are in Dialogs.cs.
namespace PISDKDlg
{
    using System;
    using System.Runtime.InteropServices;
    using PISDK;
    using PISDKCommon;

    [Flags]
    public enum TagSearchOptions
    {
        TSO_SINGLE = 1,
        TSO_NOCOMBO = 2,
    }

    [ComImport]
    [TypeLibType(4288)]
    [Guid("4728E523-C6D4-4A2E-A49B-94D7FF325EB1")]
    public interface _Connections
    {
        [DispId(1)]
        Server Login([In, Out] ref Server PIServer, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string PIUser, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Password, [In] bool Override, [In] bool ForceShow);
        [DispId(2)]
        Server Login2([In, Out] ref Server PIServer, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string PIUser, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Password, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string MemberType, [In] bool Override, [In] bool ForceShow);
        [DispId(3)]
        Server MemberLogin([In, Out] ref Server PIServer, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object Member, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string PIUser, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Password, [In] bool Override, [In] bool ForceShow);
        [DispId(4)]
        void ShowConnectionDialog([In] bool ReadOnly, [In] short Modal);
        [DispId(5)]
        bool SwitchMember([In, Out] ref Server Collective, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string ConnectionPreference, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string MemberName);
        [DispId(6)]
        void AllowCollectiveMemberOpen([In] bool AllowOpen);
        [DispId(7)]
        Server OpenPrimary([In, Out] ref Server Collective, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string UserName, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string Password);
    }

    [ComImport]
    [Guid("BC9F60AD-F670-4573-A9A4-535C7A43D2F5")]
    [CoClass(typeof(ConnectionsClass))]
    public interface Connections : _Connections
    {
    }

    [ComImport]
    [TypeLibType(4288)]
    [Guid("FD91CD43-AA7C-4844-8473-A647A32704A2")]
    public interface _TagSearch
    {
        [DispId(1)]
        PointList Show([In, MarshalAs(UnmanagedType.Interface)] NamedValues Servers, [In] TagSearchOptions Options);
        [DispId(2)]
        NamedValues ExtraAttributes { [DispId(2)] get; }
        [DispId(3)]
        NamedValues SearchParameters { [DispId(3)] get; }
    }

    [ComImport]
    [Guid("1220B8EA-27FC-41C3-A29D-4FAA034AF095")]
    [CoClass(typeof(TagSearchClass))]
    public interface TagSearch : _TagSearch
    {
    }

    [ComImport]
    [TypeLibType(4288)]
    [Guid("EC17FE57-6C4A-4C7C-B951-6B0D6A27B40B")]
    public interface _AliasSearch
    {
        [DispId(1)]
        PIAliasList2 Show([In, MarshalAs(UnmanagedType.Struct)] object SearchContext, [In] TagSearchOptions Options);
    }

    [ComImport]
    [Guid("43F2BAE6-4B8B-4C6C-A715-A3272F153F24")]
    [CoClass(typeof(AliasSearchClass))]
    public interface AliasSearch : _AliasSearch
    {
    }
}
