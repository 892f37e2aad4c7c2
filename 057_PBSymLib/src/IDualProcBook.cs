/*
 * Declares a dual COM interface for a saveable document that is opened in an application and holds
 * displays, entries and datasets as collections. The COM server implements every member, reached
 * through the runtime's interop layer. Failing HRESULTs become exceptions, and bool results come
 * back as VARIANT_BOOLs. Member order fixes the vtable layout used by early-bound calls, while
 * DispIds serve late-bound ones, so neither may change.
 */
namespace PBSymLib {
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// IDualProcBook Interface
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification="COM Interface")]
    [SuppressMessage("Microsoft.Maintainability", "CA1806:DoNotIgnoreMethodResults", Justification="COM Interface")]
    [SuppressMessage("Microsoft.Maintainability", "CA1901:PInvokeDeclarationsShouldBePortable", Justification="COM Interface")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1405:DebugAssertMustProvideMessageText", Justification="COM Interface")]
    [ComImport()]
    [Guid("0590B287-40F4-4B82-A905-3037D7EA27B8")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualProcBook : IDualProcBook_v2_1 {
        
        [DispId(1)]
        IDualApplication Application {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Parent returns the same interface type as Application, but under its own DispId.
        /// </summary>
        [DispId(2)]
        IDualApplication Parent {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(3)]
        string Title {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Both arguments are optional VARIANTs. When a C# caller leaves them out, Type.Missing is
        /// passed, which interop sends as a missing-parameter VARIANT, and the server decides how
        /// to treat it.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Close([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object bSave, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object szFileName);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Delete();
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Refresh();
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Save();
        
        /// <summary>
        /// Save takes no path, while SaveAs passes the target file name as a BSTR. Both report
        /// their outcome as a bool, and HRESULT failures are thrown instead.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SaveAs([In()] [MarshalAs(UnmanagedType.BStr)] string szFileName);
        
        /// <summary>
        /// C# requires every indexer in a type to share one name. So this hidden parameterized
        /// property is exposed as the indexer named _xDisplays, and the matching entries accessor
        /// below has to be a plain method. Each takes an optional VARIANT argument and returns an
        /// untyped IDispatch object.
        /// </summary>
        [IndexerName("_xDisplays")]
        [DispId(1610809350)]
        object this[[In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object vArg] {
            [DispId(1610809350)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// SpecialName marks this as a property accessor in metadata, but C# callers invoke it as
        /// an ordinary method, passing the optional argument or leaving it out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName()]
        [DispId(1610809351)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        object get__xEntries([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object vArg);
        
        [DispId(11)]
        bool ReadOnly {
            [DispId(11)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(12)]
        string Path {
            [DispId(12)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Unlike ReadOnly and Path, Modified has a setter as well as a getter, so callers can
        /// change the flag directly.
        /// </summary>
        [DispId(13)]
        bool Modified {
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Activate();
        
        /// <summary>
        /// Displays, Entries and Datasets return typed collection interfaces, unlike the hidden
        /// accessors above, which return untyped objects that must be cast.
        /// </summary>
        [DispId(9)]
        IDualDisplays Displays {
            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(10)]
        IDualEntries Entries {
            [DispId(10)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(15)]
        IDualDatasets Datasets {
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
