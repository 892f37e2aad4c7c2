/*
 * Declares two COM interop interfaces through which managed code drives objects of a native symbol
 * library: one for a drawable symbol with colors, line style, text times, position, size and
 * attachments, and one for the collection of currently selected symbols. Neither interface has a
 * managed body. ComImport and the InternalCall accessors make the runtime forward each call
 * through a runtime callable wrapper to the native object. Early-bound calls are matched by vtable
 * slot and late-bound IDispatch calls by DispId. Strings cross as BSTRs, object parameters marked
 * Struct as VARIANTs, and interface results as wrapped COM pointers, so most results can be fed
 * straight into further calls on the related interfaces.
 */
namespace PBSymLib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Because the interface is ComImport and flagged FDual, the runtime lays out its vtable as
    /// IDispatch's methods followed by this interface's own members in declaration order.
    /// Inserting, removing or reordering members shifts every later slot, and early-bound calls
    /// then land on the wrong native function. The Guid must equal the native interface ID, or the
    /// QueryInterface made when casting a wrapper to this type fails with InvalidCastException.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("47625A1E-3F31-4BFB-8F85-D250442E2A85")]
    public interface IDualRectangle_v3_7 : PBSymLib.IDualRectangle_v3_015 {
        
        /// <summary>
        /// The getter and setter share DispId 65537 because IDispatch tells a property get from a
        /// put by its invoke flags, not by separate identifiers. Changing the number on only one
        /// accessor would split the property for late-bound callers.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65537)]
        int BackgroundColor {
            // InternalCall marks the accessor as having no managed body: the runtime supplies the
            // stub that forwards to the native slot. Without PreserveSig, a failing HRESULT from
            // that call is raised as an exception instead of being returned.
            [System.Runtime.InteropServices.DispIdAttribute(65537)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The In attribute applies to the implicit value parameter; the int travels by value,
            // so nothing flows back to the caller through it.
            [System.Runtime.InteropServices.DispIdAttribute(65537)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// Colors cross as plain 32-bit integers with no conversion, so whatever packing the native
        /// side uses passes through untouched. A System.Drawing.Color cannot be assigned directly
        /// and needs an explicit conversion to int first.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65538)]
        int FillColor {
            [System.Runtime.InteropServices.DispIdAttribute(65538)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65538)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(65539)]
        int LineColor {
            [System.Runtime.InteropServices.DispIdAttribute(65539)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65539)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// No setter is declared, so C# code cannot assign a different line style object through
        /// this interface. MarshalAs Interface makes the returned pointer arrive already wrapped
        /// and typed as IDualLineStyle.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65540)]
        PBSymLib.IDualLineStyle LineStyle {
            [System.Runtime.InteropServices.DispIdAttribute(65540)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// The returned pointer is wrapped as IDualApplication. The wrapper keeps its native
        /// reference until it is garbage collected or released with Marshal.ReleaseComObject.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65541)]
        PBSymLib.IDualApplication Application {
            [System.Runtime.InteropServices.DispIdAttribute(65541)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Marshaled as IDispatch into a plain object, so the static type exposes no members.
        /// Callers either cast to a known interface, which performs QueryInterface and can throw
        /// InvalidCastException, or use dynamic for late binding.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65542)]
        object Container {
            [System.Runtime.InteropServices.DispIdAttribute(65542)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// Times come back as BSTR text, not DateTime, so any parsing and culture handling falls on
        /// the caller. No setter is declared here or on StartTime; SetTimeRange is the member that
        /// accepts start and end strings.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65543)]
        string EndTime {
            [System.Runtime.InteropServices.DispIdAttribute(65543)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(65544)]
        PBSymLib.IDualFont Font {
            [System.Runtime.InteropServices.DispIdAttribute(65544)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Both this setter and SetName accept a BSTR name. The setter reports no outcome, while
        /// SetName returns a bool the caller can check.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65545)]
        string Name {
            [System.Runtime.InteropServices.DispIdAttribute(65545)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65545)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Same IDispatch-as-object shape as Container, under DispId 65546; cast it or bind it late
        /// before use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65546)]
        object Parent {
            [System.Runtime.InteropServices.DispIdAttribute(65546)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// Read-only 32-bit count obtained from the native object on each access; nothing is cached
        /// on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65547)]
        int PtCount {
            [System.Runtime.InteropServices.DispIdAttribute(65547)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(65548)]
        string StartTime {
            [System.Runtime.InteropServices.DispIdAttribute(65548)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// A read-only integer code. The values are defined natively and are not mapped to an enum
        /// here, so compare against known numbers with care.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65549)]
        int Type {
            [System.Runtime.InteropServices.DispIdAttribute(65549)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(65550)]
        bool IsMultiState {
            [System.Runtime.InteropServices.DispIdAttribute(65550)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// lCapabilityID is passed by value as a 32-bit integer. The result crosses as
        /// VARIANT_BOOL, the default for bool in COM interop: true is -1 and false is 0, and the
        /// runtime turns it into a C# bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65551)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetCapability(
                    [System.Runtime.InteropServices.InAttribute()]
                    int lCapabilityID);
        
        /// <summary>
        /// Takes a tag number by value and returns the native BSTR converted to a managed string.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65552)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetTagName(
                    [System.Runtime.InteropServices.InAttribute()]
                    int lTagNumber);
        
        /// <summary>
        /// Hidden from type-library browsers by FHidden but still callable. Both arguments go into
        /// the call as VARIANTs, so the runtime converts managed values by its variant rules: an
        /// int becomes VT_I4 and a DateTime becomes VT_DATE. In GetValue, by contrast, the date and
        /// status come back through out parameters.
        /// </summary>
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispIdAttribute(65553)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object _xGetValue(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    object vrDate, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    object vrStatus);
        
        /// <summary>
        /// The bool result is the native success flag; a failing HRESULT still surfaces as an
        /// exception rather than as false.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65554)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetName(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
                    string lpszName);
        
        /// <summary>
        /// Both bounds travel as separate BSTRs in one call, so the native object receives start
        /// and end together. A false result and a thrown exception are two distinct failure paths
        /// the caller has to handle.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65555)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetTimeRange(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
                    string lpszStartTime, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
                    string lpszEndTime);
        
        /// <summary>
        /// A hidden 16-bit position property that sits beside the int Top under a different DispId.
        /// A value outside -32768..32767 cannot be stored: an int like 40000 fails to compile
        /// without a cast, and an unchecked (short)40000 wraps to -25536 before it reaches native
        /// code.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397625)]
        short _xTop {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397625)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397625)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// Same 16-bit limits and hidden flag as _xTop; its DispId follows _xTop's by one.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397624)]
        short _xLeft {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397624)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397624)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// Same 16-bit limits as the other hidden _x position properties.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397623)]
        short _xHeight {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397623)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397623)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// This DispId does not continue the sequence after _xHeight's, so the identifiers cannot
        /// be extended by counting. Each must be copied exactly as the native type library defines
        /// it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397616)]
        short _xWidth {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397616)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397616)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// A read-write flag marshaled as VARIANT_BOOL in both directions, living in the same
        /// negative DispId range as the position properties.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397628)]
        bool Selected {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397628)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147397628)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// GetMultiState takes no arguments and returns a typed IDualMultiState wrapper.
        /// CreateMultiState also returns that type, while SetMultiState takes and returns untyped
        /// IDispatch objects, so only the first two give compile-time member access.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65556)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        PBSymLib.IDualMultiState GetMultiState();
        
        /// <summary>
        /// The argument is passed as an IDispatch pointer, and the result comes back the same way
        /// as a plain object that must be cast before its members can be used.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65557)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object SetMultiState(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
                    object idisp);
        
        /// <summary>
        /// Takes no arguments and reports its outcome as a VARIANT_BOOL converted to bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65558)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool MakeStatic();
        
        [System.Runtime.InteropServices.DispIdAttribute(65559)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        
        /// <summary>
        /// The return value and both out parameters are VARIANTs that the runtime converts to
        /// managed objects. An empty VARIANT arrives as null and VT_DATE as DateTime, so test the
        /// runtime type before casting any of the three.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65560)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetValue(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    [System.Runtime.InteropServices.OutAttribute()]
                    out object vrDate, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    [System.Runtime.InteropServices.OutAttribute()]
                    out object vrStatus);
        
        /// <summary>
        /// A 16-bit short, so assigned values must fit -32768..32767; the unit and the accepted
        /// range are decided natively.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65561)]
        short Rotation {
            [System.Runtime.InteropServices.DispIdAttribute(65561)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65561)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// Visible and Enabled share the negative DispId range with Top, Left, Height, Width and
        /// Selected, apart from the 65537-onward numbers of most members. Late-bound callers reach
        /// them only through these exact values.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397626)]
        bool Visible {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397626)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147397626)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(-2147397627)]
        bool Enabled {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397627)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147397627)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// Another read-write VARIANT_BOOL property, using the 65537-onward DispId range.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65562)]
        bool EnableScript {
            [System.Runtime.InteropServices.DispIdAttribute(65562)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65562)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// TagName is sent as a BSTR, and the result comes back typed as IDualMultiState, unlike
        /// SetMultiState's untyped IDispatch.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65563)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        PBSymLib.IDualMultiState CreateMultiState(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
                    string TagName);
        
        /// <summary>
        /// pbFlipType is an enum, so it crosses as its underlying integer. C# does not reject an
        /// undefined value cast into an enum, so such a value reaches native code unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65564)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Flip(
                    [System.Runtime.InteropServices.InAttribute()]
                    pbFlipType FlipType);
        
        /// <summary>
        /// Endpoints uses DispId 1, far below the numbers of its neighbours. Its declared type
        /// PBSymLib.Endpoints is still received as an interface pointer wrapped by the runtime.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        PBSymLib.Endpoints Endpoints {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Read-write string marshaled as BSTR both ways; the getter and setter share DispId 65565.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65565)]
        string TypeModifier {
            [System.Runtime.InteropServices.DispIdAttribute(65565)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65565)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Read-only getter returning a wrapped IDualNamedValues pointer; the property itself
        /// cannot be replaced from managed code.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65566)]
        PBSymLib.IDualNamedValues NamedValues {
            [System.Runtime.InteropServices.DispIdAttribute(65566)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Read-only getter returning a wrapped IDualLayers pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65567)]
        PBSymLib.IDualLayers Layers {
            [System.Runtime.InteropServices.DispIdAttribute(65567)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// A property returning IDualConnectionPoints; GetConnectors is a separate method that
        /// returns IDualConnectors.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65568)]
        PBSymLib.IDualConnectionPoints ConnectionPoints {
            [System.Runtime.InteropServices.DispIdAttribute(65568)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Read-only flags like this one and IsConnected are computed natively on each read and
        /// marshaled as VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65569)]
        bool IsAttachedToConnector {
            [System.Runtime.InteropServices.DispIdAttribute(65569)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(65570)]
        bool IsConnected {
            [System.Runtime.InteropServices.DispIdAttribute(65570)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Declared as a method rather than a property, so late-bound callers invoke it with the
        /// method flag under DispId 65571.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65571)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        PBSymLib.IDualConnectors GetConnectors();
        
        /// <summary>
        /// Read-only getter returning a wrapped IDualSymbolAttachments pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65572)]
        PBSymLib.IDualSymbolAttachments SymbolAttachments {
            [System.Runtime.InteropServices.DispIdAttribute(65572)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(65573)]
        bool IsAttachedToSymbol {
            [System.Runtime.InteropServices.DispIdAttribute(65573)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// A null interface pointer from native code arrives as null, so test the result before
        /// use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65574)]
        PBSymLib.IDualSymbol AttachedToSymbol {
            [System.Runtime.InteropServices.DispIdAttribute(65574)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Typed IDualSymbol like AttachedToSymbol, even though it is read through its own DispId
        /// 65575. Null checks apply the same way.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65575)]
        PBSymLib.IDualSymbol AttachedToConnector {
            [System.Runtime.InteropServices.DispIdAttribute(65575)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Marshaled as IUnknown, so the object may not support IDispatch. Late binding through
        /// dynamic can fail, and callers should cast to a known interface instead.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65576)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        object GetPIValue();
        
        /// <summary>
        /// The int Top, Left, Height and Width carry the full 32-bit range beside the hidden short
        /// _x versions. Each has its own DispId, so late-bound code selects between them by number.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397632)]
        int Top {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397632)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147397632)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(-2147397631)]
        int Left {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397631)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147397631)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(-2147397630)]
        int Height {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397630)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147397630)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(-2147397629)]
        int Width {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397629)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147397629)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }
    
    /// <summary>
    /// DefaultMember "Item" lets late binders and reflection treat Item as the default member, but
    /// C# still calls it as a method, Item(selector). Inheriting IEnumerable makes foreach work
    /// through GetEnumerator. The same vtable-order and Guid rules as the rectangle interface
    /// apply.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Reflection.DefaultMemberAttribute("Item")]
    [System.Runtime.InteropServices.GuidAttribute("3B810F74-F689-11CF-9E3D-00AA003DE8D7")]
    public interface IDualSelectedSymbols : System.Collections.IEnumerable {
        
        /// <summary>
        /// The returned pointer is wrapped as IDualApplication, reached here through DispId 196609.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(196609)]
        PBSymLib.IDualApplication Application {
            [System.Runtime.InteropServices.DispIdAttribute(196609)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Read from native code on every access, so the value can change between reads if the
        /// selection changes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(196610)]
        int Count {
            [System.Runtime.InteropServices.DispIdAttribute(196610)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Unlike the rectangle's Parent, this one is typed: it arrives as an IDualDisplay wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(196611)]
        PBSymLib.IDualDisplay Parent {
            [System.Runtime.InteropServices.DispIdAttribute(196611)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Takes a symbol name as a BSTR and returns an untyped IDispatch object, whereas Item
        /// returns a typed IDualSymbol.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object Add(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
                    string szSymName);
        
        /// <summary>
        /// vArg is a VARIANT, so a string, a number or an object can be passed. The runtime picks
        /// the VARIANT type from the managed type, and the native collection decides which kinds it
        /// accepts.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Remove(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    object vArg);
        
        /// <summary>
        /// No arguments; the bool result reports the native outcome.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool RemoveAll();
        
        /// <summary>
        /// Group and Regroup both return untyped IDispatch objects that need casting before use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object Group();
        
        /// <summary>
        /// Returns void, so the only way a native failure shows is as an exception from a failing
        /// HRESULT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Ungroup();
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object Regroup();
        
        /// <summary>
        /// DispId 0 is DISPID_VALUE, the default member for late binders, matching the
        /// DefaultMember attribute. vSelector becomes a VARIANT: an int 1 goes as VT_I4 and a
        /// string as VT_BSTR, and the native collection chooses how to interpret it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        PBSymLib.IDualSymbol Item(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    object vSelector);
        
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM. Calling it fetches the native IEnumVARIANT, which
        /// EnumeratorToEnumVariantMarshaler wraps as a managed IEnumerator so foreach can run.
        /// Items arrive as object and must be cast. The marshaler's assembly-qualified name is
        /// split across two literals joined with +, and it must stay intact or the marshaler cannot
        /// be loaded.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Custo" +
            "mMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
    }
}
