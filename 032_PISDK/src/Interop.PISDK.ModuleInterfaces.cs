/*
 * Declares two COM interfaces, PIModule2 and PIModule3, through which managed code calls the PISDK
 * module object: its name and description, its related SDK objects, and searches that yield
 * PIUnitBatchList results, batches created with AddPIUnitBatch and batches passed back to Remove.
 * The runtime's COM interop carries each call. Strings cross as BSTR, object parameters and
 * results as VARIANT, and SDK types as interface pointers. A ComImport interface's vtable holds
 * only the members it declares, in declaration order. So PIModule2 redeclares the inherited
 * members with `new`, and PIModule3 repeats every PIModule2 member in the same order before adding
 * its own.
 */
namespace PISDK
{
    #pragma warning disable 108
    #pragma warning disable 114

    /// <summary>
    /// ComImport and the Guid tie PIModule2 to a native interface, so no managed class implements
    /// it here. DefaultMember("Name") makes Name, the DispId 0 member, what late-bound and
    /// reflection callers get when they use the object without naming a member. Warnings 108 and
    /// 114, disabled above and restored at the end, concern members hiding inherited ones, which
    /// each `new` redeclaration here does. No member uses PreserveSig, so a failing HRESULT from
    /// any call is thrown as an exception instead of being returned.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType((System.Int16)(4288))]
    [System.Runtime.InteropServices.Guid("00F25DC8-ACE9-4C1E-ACA4-5DA46C63C49C")]
    [System.Reflection.DefaultMember("Name")]
    public interface PIModule2 : PIModule
    {
        /// <summary>
        /// Name is the first declared member and DispId 0, the default-value id for IDispatch
        /// callers. Because of `new`, this declaration, not the inherited one, binds when code
        /// calls through a PIModule2 reference.
        /// </summary>
        [System.Runtime.InteropServices.DispId(0)]
        new string Name
        {
            // Each accessor occupies its own vtable slot in declaration order. The marshaler turns
            // the returned BSTR into a managed string and frees the native copy.
            [System.Runtime.InteropServices.DispId(0)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The marshaler allocates a BSTR from the managed string for the duration of the call.
            // In marks it as input only, so nothing is copied back.
            [System.Runtime.InteropServices.DispId(0)]
            [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Description follows the same pattern as Name: a readable and writable string at DispId
        /// 1, marshaled as BSTR in both directions.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        new string Description
        {
            [System.Runtime.InteropServices.DispId(1)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // Assigning null passes a null BSTR. How the native side treats that compared with an
            // empty string is not decided by this declaration.
            [System.Runtime.InteropServices.DispId(1)]
            [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// PIHeading has a getter but no setter. Code cannot write module.PIHeading = h and must
        /// call SetPIHeading (DispId 3) instead.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        new PIHeading PIHeading
        {
            // The interface pointer comes back wrapped in a runtime callable wrapper. A null
            // pointer from the native side arrives as null.
            [System.Runtime.InteropServices.DispId(2)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Takes the heading as an interface pointer in one direction only. This is the write half
        /// of the PIHeading pair and sits in the slot right after its getter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void SetPIHeading([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] PIHeading pHeading);
        
        /// <summary>
        /// UniqueID returns a VARIANT unpacked into a boxed object, so callers must test its
        /// runtime type before casting. There is no setter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        new object UniqueID
        {
            // UnmanagedType.Struct on an object return is the VARIANT marshaling, so the CLR type
            // depends on the VARIANT type the native side fills in.
            [System.Runtime.InteropServices.DispId(4)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// QueryDate returns an interface from the PITimeServer library. Like PIHeading, it is read
        /// through this property and written through a separate method, SetQueryDate.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        new PITimeServer.PITime QueryDate
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Write counterpart of QueryDate at DispId 6. It passes the PITime interface pointer in
        /// only.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void SetQueryDate([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] PITimeServer.PITime pQueryDate);
        
        /// <summary>
        /// Read-only. It returns the aliases collection as an interface, which callers can work
        /// through but not replace here.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        new PIAliases PIAliases
        {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only. It returns a PIModuleTemplate interface pointer, or null if the native side
        /// returns none.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        new PIModuleTemplate Template
        {
            [System.Runtime.InteropServices.DispId(8)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// IsPIUnit has no MarshalAs. On a COM interface a bool defaults to VARIANT_BOOL, so the
        /// native side sees -1 for true and 0 for false.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        new bool IsPIUnit
        {
            [System.Runtime.InteropServices.DispId(9)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter sends the flag in the same VARIANT_BOOL form. In marks it as input only.
            [System.Runtime.InteropServices.DispId(9)]
            [param: System.Runtime.InteropServices.In]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Read-only. Database, Server, ParentList and PIModules each hand back another SDK object
        /// as an interface pointer rather than plain data.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        new PIModuleDB Database
        {
            [System.Runtime.InteropServices.DispId(10)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only. It returns a PIProperties collection interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(11)]
        new PIProperties PIProperties
        {
            [System.Runtime.InteropServices.DispId(11)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Search sends the query text as a BSTR and returns a PIUnitBatchList. The C# default of
        /// null for pAsynchStatus lets callers write Search(q), which passes a null interface
        /// pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new PIUnitBatchList Search([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrQuery, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus pAsynchStatus = null);

        /// <summary>
        /// Example: PIUnitBatchSearch(start, end) with nothing else fills bstrBatchIDMask,
        /// bstrProductMask, bstrProcedureMask and bstrSubBatchMask with "*" each from
        /// DefaultParameterValue. It also sends a null PIAsynchStatus and passes
        /// varUnitBatchUniqueID as Type.Missing, since that parameter is Optional with no default.
        /// The start and end times are VARIANTs, so the native side, not this signature, decides
        /// which value types it accepts.
        /// </summary>
        [System.Runtime.InteropServices.DispId(13)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new PIUnitBatchList PIUnitBatchSearch([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varSearchStartTime, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varSearchEndTime, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.DefaultParameterValueAttribute("*")] string bstrBatchIDMask, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.DefaultParameterValueAttribute("*")] string bstrProductMask, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.DefaultParameterValueAttribute("*")] string bstrProcedureMask, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.DefaultParameterValueAttribute("*")] string bstrSubBatchMask, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] PISDKCommon.PIAsynchStatus pAsynchStatus, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varUnitBatchUniqueID);

        /// <summary>
        /// AddPIUnitBatch sends the batch ID as a BSTR and the product and start time as VARIANTs,
        /// and returns a PIUnitBatch interface. Example: AddPIUnitBatch("B1", product, start)
        /// leaves varEndTime omitted, so it is passed as Type.Missing.
        /// </summary>
        [System.Runtime.InteropServices.DispId(14)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new PIUnitBatch AddPIUnitBatch([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrBatchID, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varProduct, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varStartTime, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varEndTime);

        /// <summary>
        /// Takes a PIUnitBatch interface pointer, such as one returned by Search, PIUnitBatchSearch
        /// or AddPIUnitBatch. With a void result, a failure shows up only as a thrown exception.
        /// </summary>
        [System.Runtime.InteropServices.DispId(15)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void Remove([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] PIUnitBatch pUnitBatch);
        
        /// <summary>
        /// Read-only. It returns a Server interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(16)]
        new Server Server
        {
            [System.Runtime.InteropServices.DispId(16)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Returns a PIModuleList, while PIModules at DispId 18 returns a different type,
        /// PIModules. The two results are not interchangeable.
        /// </summary>
        [System.Runtime.InteropServices.DispId(17)]
        new PIModuleList ParentList
        {
            [System.Runtime.InteropServices.DispId(17)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(18)]
        new PIModules PIModules
        {
            // Read-only. The returned PIModules interface is used through its own members, not
            // replaced here.
            [System.Runtime.InteropServices.DispId(18)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// ModifyAttributes sends a NamedValues interface in and receives a second NamedValues
        /// through the out parameter. The marshaler assigns the out argument from the pointer the
        /// native call writes back, so callers must supply a variable for it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(19)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void ModifyAttributes([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.NamedValues pnvsAttributeList, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out PISDKCommon.NamedValues hnvsErrors);
        
        /// <summary>
        /// Read-only. It returns an IPISecurity interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(20)]
        new IPISecurity Security
        {
            [System.Runtime.InteropServices.DispId(20)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Version returns an IPIVersion interface, not a string or number, so callers read version
        /// details through that object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(21)]
        new IPIVersion Version
        {
            [System.Runtime.InteropServices.DispId(21)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only. It returns an EventPipe interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(22)]
        new EventPipe EventPipe
        {
            [System.Runtime.InteropServices.DispId(22)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// IsRootModule has DispId 101 instead of continuing at 23, so late-bound callers must use
        /// 101. Its vtable slot still follows EventPipe, because slot order comes from declaration
        /// order, not DispId. The bool result is marshaled as VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispId(101)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new bool IsRootModule();
    }

    /// <summary>
    /// PIModule3 repeats all 24 members of PIModule2 with the same order, DispIds and marshaling,
    /// then appends one method. Code needs a PIModule3 reference to reach AddPIUnitBatchWithGUID,
    /// and the repeated declarations keep the earlier slots lined up beneath it.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType((System.Int16)(4288))]
    [System.Runtime.InteropServices.Guid("AF694C5E-AA09-4EF1-B1A5-5437E0591D13")]
    [System.Reflection.DefaultMember("Name")]
    public interface PIModule3 : PIModule2
    {
        /// <summary>
        /// Must match the PIModule2 declaration in position, DispId and marshaling. This copy is
        /// the one bound when code holds a PIModule3 reference.
        /// </summary>
        [System.Runtime.InteropServices.DispId(0)]
        new string Name
        {
            [System.Runtime.InteropServices.DispId(0)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(0)]
            [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        [System.Runtime.InteropServices.DispId(1)]
        new string Description
        {
            [System.Runtime.InteropServices.DispId(1)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1)]
            [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// As in PIModule2, the heading is read here and written only through SetPIHeading,
        /// declared right after.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        new PIHeading PIHeading
        {
            [System.Runtime.InteropServices.DispId(2)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void SetPIHeading([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] PIHeading pHeading);
        
        /// <summary>
        /// Same VARIANT-to-object result as in PIModule2, so callers still test the runtime type.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        new object UniqueID
        {
            [System.Runtime.InteropServices.DispId(4)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(5)]
        new PITimeServer.PITime QueryDate
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void SetQueryDate([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] PITimeServer.PITime pQueryDate);
        
        [System.Runtime.InteropServices.DispId(7)]
        new PIAliases PIAliases
        {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(8)]
        new PIModuleTemplate Template
        {
            [System.Runtime.InteropServices.DispId(8)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Same VARIANT_BOOL marshaling as the PIModule2 copy, for both get and set.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        new bool IsPIUnit
        {
            [System.Runtime.InteropServices.DispId(9)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(9)]
            [param: System.Runtime.InteropServices.In]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        [System.Runtime.InteropServices.DispId(10)]
        new PIModuleDB Database
        {
            [System.Runtime.InteropServices.DispId(10)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(11)]
        new PIProperties PIProperties
        {
            [System.Runtime.InteropServices.DispId(11)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Same C# null default for pAsynchStatus as in PIModule2, so Search(q) works through
        /// either interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new PIUnitBatchList Search([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrQuery, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus pAsynchStatus = null);

        /// <summary>
        /// Defaults are the same as in PIModule2: each of the four masks is "*", the status is
        /// null, and the unique ID is passed as Type.Missing when left out.
        /// </summary>
        [System.Runtime.InteropServices.DispId(13)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new PIUnitBatchList PIUnitBatchSearch([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varSearchStartTime, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varSearchEndTime, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.DefaultParameterValueAttribute("*")] string bstrBatchIDMask, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.DefaultParameterValueAttribute("*")] string bstrProductMask, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.DefaultParameterValueAttribute("*")] string bstrProcedureMask, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.DefaultParameterValueAttribute("*")] string bstrSubBatchMask, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] PISDKCommon.PIAsynchStatus pAsynchStatus, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varUnitBatchUniqueID);

        /// <summary>
        /// AddPIUnitBatch keeps its slot even though AddPIUnitBatchWithGUID takes the same first
        /// four parameters, so calls without a GUID can go through either interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(14)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new PIUnitBatch AddPIUnitBatch([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrBatchID, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varProduct, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varStartTime, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varEndTime);

        [System.Runtime.InteropServices.DispId(15)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void Remove([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] PIUnitBatch pUnitBatch);
        
        [System.Runtime.InteropServices.DispId(16)]
        new Server Server
        {
            [System.Runtime.InteropServices.DispId(16)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(17)]
        new PIModuleList ParentList
        {
            [System.Runtime.InteropServices.DispId(17)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(18)]
        new PIModules PIModules
        {
            [System.Runtime.InteropServices.DispId(18)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Same in-and-out NamedValues pair as in PIModule2, with the error collection returned
        /// through the out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(19)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void ModifyAttributes([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.NamedValues pnvsAttributeList, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out PISDKCommon.NamedValues hnvsErrors);
        
        [System.Runtime.InteropServices.DispId(20)]
        new IPISecurity Security
        {
            [System.Runtime.InteropServices.DispId(20)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(21)]
        new IPIVersion Version
        {
            [System.Runtime.InteropServices.DispId(21)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(22)]
        new EventPipe EventPipe
        {
            [System.Runtime.InteropServices.DispId(22)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// IsRootModule is the last repeated slot, so the new member below must come after it for
        /// the earlier slots to keep their positions.
        /// </summary>
        [System.Runtime.InteropServices.DispId(101)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new bool IsRootModule();

        /// <summary>
        /// AddPIUnitBatchWithGUID, DispId 201, is the one member PIModule3 adds and the one
        /// declared without `new`. It takes AddPIUnitBatch's four parameters plus an optional
        /// varGUID VARIANT. Example: AddPIUnitBatchWithGUID("B1", product, start) passes
        /// Type.Missing for both varEndTime and varGUID.
        /// </summary>
        [System.Runtime.InteropServices.DispId(201)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        PIUnitBatch AddPIUnitBatchWithGUID([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrBatchID, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varProduct, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varStartTime, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varEndTime, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varGUID);
    }
}
#pragma warning restore 108
#pragma warning restore 114
