namespace PISDKRegistry
{
    using System;
    using System.Runtime.InteropServices;

    // The registry library's root object and the collections 059 reaches through it, declared
    // with the members 059 calls (the rest of the library's interop declarations is in
    // PISDKRegistryInterfaces.cs). No type library is in the tree: the GUIDs are this tree's own.
    // PISDKRegClass is the [ComImport] shell behind "new PISDKReg()"; the stand-in class of that
    // name (stubs/PISDKReg) takes its place where there is no COM.

    /// <summary>
    /// The registry: its server list, the current user's settings and the library's own keys.
    /// </summary>
    [ComImport]
    [Guid("4B9E1FAC-EBBF-4521-9DAA-34171A406D5A")]
    public interface IPISDKReg
    {
        ISDKServers Servers { [return: MarshalAs(UnmanagedType.Interface)] get; }

        ISDKCurrentUser CurrentUser { [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// The value is a VARIANT; a missing key throws.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetSDKVersionKey([In, MarshalAs(UnmanagedType.BStr)] string SDKValueName);

        void SetSDKVersionKey([In, MarshalAs(UnmanagedType.BStr)] string SDKValueName, [In, MarshalAs(UnmanagedType.Struct)] ref object SDKKeyValue);

        /// <summary>
        /// Reads the registry again.
        /// </summary>
        void Load();
    }

    [ComImport]
    [Guid("062B1596-4931-40A4-8ABC-8C73856C17D5")]
    [CoClass(typeof(PISDKRegClass))]
    public interface PISDKReg : IPISDKReg
    {
    }

#if !PISDKREG_STANDIN // the stand-in's PISDKRegClass (stubs/PISDKReg) is built in place of this [ComImport] shell
    [ComImport]
    [Guid("EC9709AE-9B43-4A25-B51F-39B1A385C799")]
    [ClassInterface(ClassInterfaceType.None)]
    public class PISDKRegClass
    {
    }
#endif

    /// <summary>
    /// A collection of named string values, such as the server aliases.
    /// </summary>
    [ComImport]
    [Guid("724EBCE2-4CA4-4CB6-8BEF-C0A39CF77A9C")]
    public interface ISDKRegCollection
    {
        int Count { get; }

        void Add([In, MarshalAs(UnmanagedType.BStr)] string key, [In, MarshalAs(UnmanagedType.Struct)] ref object value);

        /// <summary>
        /// Throws when the key is not in the collection.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string FindStringItem([In, MarshalAs(UnmanagedType.BStr)] string key);

        void Remove([In, MarshalAs(UnmanagedType.BStr)] string key);

        /// <summary>
        /// The key and value at a 0-based position.
        /// </summary>
        void GItem([In] int index, [MarshalAs(UnmanagedType.BStr)] out string key, [MarshalAs(UnmanagedType.Struct)] out object value);

        void EditValue([In, MarshalAs(UnmanagedType.BStr)] string key, [In, MarshalAs(UnmanagedType.Struct)] ref object value, [In] bool create);
    }

    [ComImport]
    [Guid("AF73CE0B-62BE-4CC9-B26E-19BE7BED2878")]
    public interface SDKRegCollection : ISDKRegCollection
    {
    }

    /// <summary>
    /// A server entry as the server list hands it out.
    /// </summary>
    [ComImport]
    [Guid("F554139D-C096-4B19-BCE1-67EF2FAEA24B")]
    public interface sdkServer : ISDKServer
    {
    }

    /// <summary>
    /// The collective a server entry stands for.
    /// </summary>
    [ComImport]
    [Guid("38DD3A54-4428-4A03-AC31-64B4BA068347")]
    public interface SDKCollective
    {
    }
}

namespace PISDKRegistryLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The registry object that counts changes to the registry (see PISDKRegistryInterfaces.cs
    /// for the GUIDs).
    /// </summary>
    [ComImport]
    [Guid("B632D78E-3AEE-42A1-A2DE-944D8A46B0C7")]
    public interface IPISDKReg
    {
        PISDKRegistry.ISDKServers Servers { [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// The change count when the registry was last read.
        /// </summary>
        int RegChangedCtr { get; }

        /// <summary>
        /// The current change count.
        /// </summary>
        void GetRegDirtyStatus(out int eventCount);

        void Refresh([In] HiveTypeConstants hives);
    }

    [ComImport]
    [Guid("039711FE-D95E-4112-9064-EFF37B9C6BCE")]
    [CoClass(typeof(PISDKRegistry.PISDKRegClass))]
    public interface PISDKReg : IPISDKReg
    {
    }
}
