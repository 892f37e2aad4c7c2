/*
 * Exposes a native COM line object to managed code. The runtime creates or wraps that object and
 * forwards each call to it, so no member here has a managed body and the class declares no fields.
 * Every read and write therefore crosses to the COM object. The same operations appear up to four
 * times: as public virtual methods, and again as explicit implementations of IDualLine_v3_015,
 * IDualLine_v2_3 and IDualSymbol_v2_3. Which one runs depends on the static type of the reference
 * the caller holds. Properties are reachable only after casting to one of the explicit interfaces,
 * and the events at the end deliver notifications raised through the ELine source interface.
 */
namespace PBSymLib {
    /// <summary>
    /// ComImport means `new LineClass()` asks COM to create the object registered under the Guid
    /// below, and the instance is then a runtime callable wrapper around it. ClassInterface(None)
    /// keeps the runtime from inventing a class interface, so COM sees only the listed interfaces.
    /// ComSourceInterfaces names ELine as the interface whose calls become the managed events
    /// declared at the end. The TypeLibType flags mark the class as creatable and as a control in
    /// its type library. Do not reinterpret or change the Guid, since creation depends on it
    /// matching the registration exactly.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComSourceInterfaces("PBSymLib.ELine")]
    [System.Runtime.InteropServices.Guid("3B810F7B-F689-11CF-9E3D-00AA003DE8D7")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | System.Runtime.InteropServices.TypeLibTypeFlags.FControl)]
    public class LineClass : IDualLine, Line, ELine_Event, IDualLine_v3_015, IDualLine_v2_3, IDualSymbol_v2_3 {
        /// <summary>
        /// Passes lCapabilityID to the COM object and returns the bool it reports. Nothing on the
        /// managed side checks the number, so any int, including zero or a negative, reaches the
        /// native code unchanged. DispId 65551 is the identifier late-bound IDispatch callers use
        /// to find this member, so renumbering any DispId in this class breaks scripts that bind by
        /// number.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65551)]
        public virtual extern bool GetCapability([System.Runtime.InteropServices.In] int lCapabilityID);
        /// <summary>
        /// Sends lTagNumber in one direction only ([In]) and returns the native BSTR converted to a
        /// managed string. Neither the starting index nor the upper bound is checked here. A null
        /// BSTR from the native side arrives as a null string, so callers should test before using
        /// the result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65552)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetTagName([System.Runtime.InteropServices.In] int lTagNumber);
        /// <summary>
        /// Hidden from type-library browsers by FHidden but still callable. Both VARIANT parameters
        /// are [In] and passed by value, so nothing the native side writes to them comes back to
        /// the caller; only the returned VARIANT carries a result. Compare GetValue, which returns
        /// the same two names as out parameters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispId(65553)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object _xGetValue([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrDate, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrStatus);
        /// <summary>
        /// Marshals lpszName as a BSTR and returns the native bool without acting on it, so a false
        /// result is left for the caller to handle. Unlike the Name setter on the explicit
        /// interfaces, this form reports an outcome, while the setter can only report a failure by
        /// throwing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65554)]
        public virtual extern bool SetName([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszName);
        /// <summary>
        /// Both times are passed as BSTR text; no parsing or ordering check happens in managed
        /// code, so a start later than the end, or an unparseable string, is judged only by the
        /// native object. The bool result is returned unchanged. StartTime and EndTime, read back
        /// on the explicit interfaces, have getters only.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65555)]
        public virtual extern bool SetTimeRange([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszStartTime, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// Returns the native multistate object wrapped as IDualMultiState. If the native side
        /// hands back a null interface pointer, the caller receives null, so check before calling
        /// members on the result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65556)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern IDualMultiState GetMultiState();
        /// <summary>
        /// Takes and returns plain IDispatch-typed objects, so the compiler does not check that the
        /// argument is an IDualMultiState. The native object decides whether it accepts what it
        /// gets, and the caller must cast the returned object before using typed members.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65557)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object SetMultiState([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object idisp);
        /// <summary>
        /// Takes no arguments and returns the native bool unchanged. Any change it makes is held by
        /// the COM object, since this class keeps no state of its own.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65558)]
        public virtual extern bool MakeStatic();
        /// <summary>
        /// No arguments; the bool result is passed straight back from the native object with no
        /// managed interpretation.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65559)]
        public virtual extern bool DefineMSProperties();
        /// <summary>
        /// Both VARIANT parameters are out, so the native side fills them and the caller gets three
        /// values: the returned VARIANT plus vrDate and vrStatus. If the native call returns a
        /// failing HRESULT, the runtime throws a COMException, and the out values should not be
        /// relied on.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65560)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object GetValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrDate, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// Sends TagName as a BSTR and returns the resulting IDualMultiState wrapper, or null if
        /// the native side returns no interface. Nothing here links the result to GetMultiState;
        /// any such link lives in the native object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65563)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern IDualMultiState CreateMultiState([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The enum value is passed by value as an [In] argument. An int cast to pbFlipType that
        /// names no defined member still compiles and reaches the native side unchanged, where it
        /// is accepted or rejected.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65564)]
        public virtual extern bool Flip([System.Runtime.InteropServices.In] pbFlipType FlipType);
        /// <summary>
        /// Returns a wrapped IDualConnectors interface. It is the same native call that
        /// IDualLine_v3_015.GetConnectors reaches through its own slot.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65571)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern IDualConnectors GetConnectors();
        /// <summary>
        /// The result is marshaled as a raw IUnknown in an object with no typed interface. Callers
        /// must cast it to an interface the native object implements; a cast it does not support
        /// throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65576)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        public virtual extern object GetPIValue();
        /// <summary>
        /// Properties have no public form on LineClass, so this one is reached only through a cast,
        /// for example ((IDualLine_v3_015)line).BackgroundColor = c. The int is passed to the
        /// native object without any range or format check.
        /// </summary>
        extern int IDualLine_v3_015.BackgroundColor { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// Same access rule as BackgroundColor: reached only through an IDualLine_v3_015 reference.
        /// The int is passed through unchanged in both directions.
        /// </summary>
        extern int IDualLine_v3_015.FillColor { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// Read and written as a raw int through the IDualLine_v3_015 slot; no conversion happens
        /// in managed code.
        /// </summary>
        extern int IDualLine_v3_015.LineColor { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// Getter only. It returns a wrapped IDualLineStyle object, so any changes are made through
        /// that object rather than through a setter here.
        /// </summary>
        extern IDualLineStyle IDualLine_v3_015.LineStyle { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// Getter only. It returns the IDualApplication wrapper the native object supplies, or null
        /// if it supplies none.
        /// </summary>
        extern IDualApplication IDualLine_v3_015.Application { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// Typed as an IDispatch object, so callers either bind late or cast to a known interface
        /// before use.
        /// </summary>
        extern object IDualLine_v3_015.Container { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// Getter only, returned as a managed string converted from a BSTR; SetTimeRange is the
        /// method that takes time strings in.
        /// </summary>
        extern string IDualLine_v3_015.EndTime { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }
        /// <summary>
        /// Getter only. It returns a wrapped IDualFont, and changes to the font go through that
        /// object.
        /// </summary>
        extern IDualFont IDualLine_v3_015.Font { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// Read and written as a BSTR. The setter returns nothing, so unlike SetName, a native
        /// refusal can surface only as a COMException from a failing HRESULT.
        /// </summary>
        extern string IDualLine_v3_015.Name { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In][param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]set; }
        /// <summary>
        /// IDispatch-typed, like Container; callers cast or bind late to use it.
        /// </summary>
        extern object IDualLine_v3_015.Parent { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// Read-only int with no range guarantee enforced here, so a caller indexing by it should
        /// still check for zero.
        /// </summary>
        extern int IDualLine_v3_015.PtCount { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Getter only, returned as a string; the text format is whatever the native object
        /// produces.
        /// </summary>
        extern string IDualLine_v3_015.StartTime { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }
        /// <summary>
        /// An int read from the native object, not a System.Type. Callers compare it as a number.
        /// </summary>
        extern int IDualLine_v3_015.Type { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Read-only bool reported by the native object; there is no managed cache, so each read
        /// crosses to COM.
        /// </summary>
        extern bool IDualLine_v3_015.IsMultiState { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Same signature as the public GetCapability, but bound to IDualLine_v3_015's slot. A call
        /// through that interface lands here, so overriding the public virtual method in a subclass
        /// does not change what this path does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualLine_v3_015.GetCapability([System.Runtime.InteropServices.In] int lCapabilityID);
        /// <summary>
        /// The IDualLine_v3_015 path for GetTagName, with the same BSTR return and unchecked index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        extern string IDualLine_v3_015.GetTagName([System.Runtime.InteropServices.In] int lTagNumber);
        /// <summary>
        /// Hidden IDualLine_v3_015 entry for _xGetValue. Its by-value [In] VARIANTs still return
        /// nothing to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        extern object IDualLine_v3_015._xGetValue([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrDate, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrStatus);
        /// <summary>
        /// IDualLine_v3_015 slot for SetName, reached only through a reference of that interface
        /// type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualLine_v3_015.SetName([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszName);
        /// <summary>
        /// IDualLine_v3_015 slot for SetTimeRange; both strings still go to native code unparsed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualLine_v3_015.SetTimeRange([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszStartTime, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// A hidden short property, so values are limited to -32768..32767. A larger int must be
        /// cast, and in an unchecked context (short)40000 wraps to 40000 - 65536 = -25536 before it
        /// is sent.
        /// </summary>
        extern short IDualLine_v3_015._xTop { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// Same short range and wrap rule as _xTop, and also hidden by FHidden.
        /// </summary>
        extern short IDualLine_v3_015._xLeft { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// Hidden short property. An int above 32767 wraps when cast, so convert with care before
        /// assigning.
        /// </summary>
        extern short IDualLine_v3_015._xHeight { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// Hidden short property with the same 16-bit range; a checked cast throws
        /// OverflowException instead of wrapping.
        /// </summary>
        extern short IDualLine_v3_015._xWidth { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// A bool read and written straight through to the native object with no managed
        /// bookkeeping.
        /// </summary>
        extern bool IDualLine_v3_015.Selected { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v3_015 slot for GetMultiState, returning the wrapper or null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        extern IDualMultiState IDualLine_v3_015.GetMultiState();
        /// <summary>
        /// The IDualLine_v3_015 slot for SetMultiState; its IDispatch-typed argument is still not
        /// type-checked by the compiler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        extern object IDualLine_v3_015.SetMultiState([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object idisp);
        /// <summary>
        /// The IDualLine_v3_015 slot for MakeStatic, returning the native bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualLine_v3_015.MakeStatic();
        /// <summary>
        /// The IDualLine_v3_015 slot for DefineMSProperties.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualLine_v3_015.DefineMSProperties();
        /// <summary>
        /// The IDualLine_v3_015 slot for GetValue; the two out VARIANTs are filled by the native
        /// side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        extern object IDualLine_v3_015.GetValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrDate, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// A short property, so the same -32768..32767 range and cast wrap as _xTop apply; the
        /// units are defined by the native object.
        /// </summary>
        extern short IDualLine_v3_015.Rotation { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// A bool read and written directly on the native object.
        /// </summary>
        extern bool IDualLine_v3_015.Visible { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// A bool property passed through with no managed check.
        /// </summary>
        extern bool IDualLine_v3_015.Enabled { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// A bool property passed through unchanged.
        /// </summary>
        extern bool IDualLine_v3_015.EnableScript { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v3_015 slot for CreateMultiState; TagName goes across as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        extern IDualMultiState IDualLine_v3_015.CreateMultiState([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The IDualLine_v3_015 slot for Flip; undefined enum values are passed through.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualLine_v3_015.Flip([System.Runtime.InteropServices.In] pbFlipType FlipType);
        /// <summary>
        /// Getter only, typed Endpoints and marshaled as an interface pointer. The members from
        /// here on are shown only for IDualLine_v3_015 and not for IDualLine_v2_3.
        /// </summary>
        extern Endpoints IDualLine_v3_015.Endpoints { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// A string property read and written as a BSTR. IDualLine_v2_3 shows no such member, so a
        /// reference of that type cannot reach it.
        /// </summary>
        extern string IDualLine_v3_015.TypeModifier { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In][param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]set; }
        /// <summary>
        /// Getter only, returning a wrapped IDualNamedValues collection.
        /// </summary>
        extern IDualNamedValues IDualLine_v3_015.NamedValues { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// Getter only, returning a wrapped IDualLayers object.
        /// </summary>
        extern IDualLayers IDualLine_v3_015.Layers { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// A property returning IDualConnectionPoints. It is a separate member from the COM event
        /// connection points the runtime uses to deliver the events below.
        /// </summary>
        extern IDualConnectionPoints IDualLine_v3_015.ConnectionPoints { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// Read-only bool evaluated by the native object on each access.
        /// </summary>
        extern bool IDualLine_v3_015.IsAttachedToConnector { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Read-only bool; nothing here relates its value to IsAttachedToConnector, so test each
        /// one on its own.
        /// </summary>
        extern bool IDualLine_v3_015.IsConnected { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The IDualLine_v3_015 slot for GetConnectors, returning the wrapped IDualConnectors.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        extern IDualConnectors IDualLine_v3_015.GetConnectors();
        /// <summary>
        /// Getter only, returning a wrapped IDualSymbolAttachments object.
        /// </summary>
        extern IDualSymbolAttachments IDualLine_v3_015.SymbolAttachments { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// Read-only bool from the native object.
        /// </summary>
        extern bool IDualLine_v3_015.IsAttachedToSymbol { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Returns an IDualSymbol wrapper, or null when the native side returns no interface
        /// pointer.
        /// </summary>
        extern IDualSymbol IDualLine_v3_015.AttachedToSymbol { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// Typed IDualSymbol like AttachedToSymbol, so callers null-check before use.
        /// </summary>
        extern IDualSymbol IDualLine_v3_015.AttachedToConnector { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// The IDualLine_v3_015 slot for GetPIValue; the IUnknown result still needs a cast before
        /// use.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        extern object IDualLine_v3_015.GetPIValue();
        /// <summary>
        /// The IDualLine_v2_3 members repeat names from IDualLine_v3_015 but occupy their own
        /// explicit slots. A reference of this interface type reaches only the members listed for
        /// it, ending at Endpoints.
        /// </summary>
        extern int IDualLine_v2_3.BackgroundColor { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for FillColor; the int passes through unchanged.
        /// </summary>
        extern int IDualLine_v2_3.FillColor { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for LineColor.
        /// </summary>
        extern int IDualLine_v2_3.LineColor { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for LineStyle; getter only.
        /// </summary>
        extern IDualLineStyle IDualLine_v2_3.LineStyle { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// The IDualLine_v2_3 slot for Application.
        /// </summary>
        extern IDualApplication IDualLine_v2_3.Application { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// The IDualLine_v2_3 slot for Container, IDispatch-typed.
        /// </summary>
        extern object IDualLine_v2_3.Container { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// The IDualLine_v2_3 slot for EndTime; getter only.
        /// </summary>
        extern string IDualLine_v2_3.EndTime { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }
        /// <summary>
        /// The IDualLine_v2_3 slot for Font.
        /// </summary>
        extern IDualFont IDualLine_v2_3.Font { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// The IDualLine_v2_3 slot for Name; the setter returns nothing, unlike SetName.
        /// </summary>
        extern string IDualLine_v2_3.Name { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In][param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for Parent, IDispatch-typed.
        /// </summary>
        extern object IDualLine_v2_3.Parent { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// The IDualLine_v2_3 slot for PtCount; read-only int.
        /// </summary>
        extern int IDualLine_v2_3.PtCount { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The IDualLine_v2_3 slot for StartTime.
        /// </summary>
        extern string IDualLine_v2_3.StartTime { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }
        /// <summary>
        /// The IDualLine_v2_3 slot for Type, an int rather than a System.Type.
        /// </summary>
        extern int IDualLine_v2_3.Type { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The IDualLine_v2_3 slot for IsMultiState.
        /// </summary>
        extern bool IDualLine_v2_3.IsMultiState { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The IDualLine_v2_3 slot for GetCapability; any int is passed through unchecked.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualLine_v2_3.GetCapability([System.Runtime.InteropServices.In] int lCapabilityID);
        /// <summary>
        /// The IDualLine_v2_3 slot for GetTagName.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        extern string IDualLine_v2_3.GetTagName([System.Runtime.InteropServices.In] int lTagNumber);
        /// <summary>
        /// The hidden IDualLine_v2_3 slot for _xGetValue, whose [In] VARIANTs return nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        extern object IDualLine_v2_3._xGetValue([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrDate, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrStatus);
        /// <summary>
        /// The IDualLine_v2_3 slot for SetName.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualLine_v2_3.SetName([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszName);
        /// <summary>
        /// The IDualLine_v2_3 slot for SetTimeRange.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualLine_v2_3.SetTimeRange([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszStartTime, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// The IDualLine_v2_3 slot for _xTop, with the same short range and wrap on cast.
        /// </summary>
        extern short IDualLine_v2_3._xTop { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for _xLeft; short range applies.
        /// </summary>
        extern short IDualLine_v2_3._xLeft { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for _xHeight; short range applies.
        /// </summary>
        extern short IDualLine_v2_3._xHeight { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for _xWidth; short range applies.
        /// </summary>
        extern short IDualLine_v2_3._xWidth { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for Selected.
        /// </summary>
        extern bool IDualLine_v2_3.Selected { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for GetMultiState.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        extern IDualMultiState IDualLine_v2_3.GetMultiState();
        /// <summary>
        /// The IDualLine_v2_3 slot for SetMultiState.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        extern object IDualLine_v2_3.SetMultiState([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object idisp);
        /// <summary>
        /// The IDualLine_v2_3 slot for MakeStatic.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualLine_v2_3.MakeStatic();
        /// <summary>
        /// The IDualLine_v2_3 slot for DefineMSProperties.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualLine_v2_3.DefineMSProperties();
        /// <summary>
        /// The IDualLine_v2_3 slot for GetValue with its two out VARIANTs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        extern object IDualLine_v2_3.GetValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrDate, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// The IDualLine_v2_3 slot for Rotation, limited to the short range.
        /// </summary>
        extern short IDualLine_v2_3.Rotation { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for Visible.
        /// </summary>
        extern bool IDualLine_v2_3.Visible { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for Enabled.
        /// </summary>
        extern bool IDualLine_v2_3.Enabled { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for EnableScript.
        /// </summary>
        extern bool IDualLine_v2_3.EnableScript { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In]set; }
        /// <summary>
        /// The IDualLine_v2_3 slot for CreateMultiState.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        extern IDualMultiState IDualLine_v2_3.CreateMultiState([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The IDualLine_v2_3 slot for Flip.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualLine_v2_3.Flip([System.Runtime.InteropServices.In] pbFlipType FlipType);
        /// <summary>
        /// The last IDualLine_v2_3 member shown; TypeModifier and the attachment members after it
        /// exist here only for IDualLine_v3_015.
        /// </summary>
        extern Endpoints IDualLine_v2_3.Endpoints { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        /// <summary>
        /// Only methods are explicitly implemented for IDualSymbol_v2_3, so a reference of that
        /// type reaches no properties through these slots. This call still goes to the same native
        /// object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.GetCapability([System.Runtime.InteropServices.In] int lCapabilityID);
        /// <summary>
        /// The IDualSymbol_v2_3 slot for GetTagName.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        extern string IDualSymbol_v2_3.GetTagName([System.Runtime.InteropServices.In] int lTagNumber);
        /// <summary>
        /// The hidden IDualSymbol_v2_3 slot for _xGetValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        extern object IDualSymbol_v2_3._xGetValue([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrDate, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrStatus);
        /// <summary>
        /// The IDualSymbol_v2_3 slot for SetName.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.SetName([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszName);
        /// <summary>
        /// The IDualSymbol_v2_3 slot for SetTimeRange.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.SetTimeRange([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszStartTime, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// The IDualSymbol_v2_3 slot for GetMultiState.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        extern IDualMultiState IDualSymbol_v2_3.GetMultiState();
        /// <summary>
        /// The IDualSymbol_v2_3 slot for SetMultiState.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        extern object IDualSymbol_v2_3.SetMultiState([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object idisp);
        /// <summary>
        /// The IDualSymbol_v2_3 slot for MakeStatic.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.MakeStatic();
        /// <summary>
        /// The IDualSymbol_v2_3 slot for DefineMSProperties.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.DefineMSProperties();
        /// <summary>
        /// The IDualSymbol_v2_3 slot for GetValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        extern object IDualSymbol_v2_3.GetValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrDate, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// The IDualSymbol_v2_3 slot for CreateMultiState.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        extern IDualMultiState IDualSymbol_v2_3.CreateMultiState([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The IDualSymbol_v2_3 slot for Flip; undefined enum values still pass through.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.Flip([System.Runtime.InteropServices.In] pbFlipType FlipType);

        /// <summary>
        /// Unlike every method and accessor above, the events carry no InternalCall attribute.
        /// Subscribing with += connects a handler to the object's ELine source, so the native
        /// object fires it. Unsubscribe with -= when done, because while connected the native
        /// object keeps a reference to the sink and the handler's target stays alive.
        /// </summary>
        public virtual extern event ELine_ClickEventHandler Click;
        /// <summary>
        /// Delivered through ELine like Click; the handler signature comes from
        /// ELine_BeforeRightClickEventHandler.
        /// </summary>
        public virtual extern event ELine_BeforeRightClickEventHandler BeforeRightClick;
        /// <summary>
        /// Another ELine notification; subscribing and unsubscribing follow the same rules as
        /// Click.
        /// </summary>
        public virtual extern event ELine_BeforeDoubleClickEventHandler BeforeDoubleClick;
        /// <summary>
        /// Fired by the native object through ELine and routed to this event's handlers.
        /// </summary>
        public virtual extern event ELine_MoveEventHandler Move;
        /// <summary>
        /// An ELine notification; the arguments depend on ELine_BeforeDeleteEventHandler.
        /// </summary>
        public virtual extern event ELine_BeforeDeleteEventHandler BeforeDelete;
        /// <summary>
        /// Raised by the native object; handlers subscribe and unsubscribe as with Click.
        /// </summary>
        public virtual extern event ELine_StateChangedEventHandler StateChanged;
        /// <summary>
        /// An ELine notification delivered to subscribed handlers.
        /// </summary>
        public virtual extern event ELine_MouseOverEventHandler MouseOver;
        /// <summary>
        /// An ELine notification delivered to subscribed handlers.
        /// </summary>
        public virtual extern event ELine_MouseOutEventHandler MouseOut;
        /// <summary>
        /// An ELine notification; its arguments are whatever ELine_ToolTipTextEventHandler
        /// declares.
        /// </summary>
        public virtual extern event ELine_ToolTipTextEventHandler ToolTipText;
        /// <summary>
        /// The last event of the ELine source; remove its handler with -= so the native object
        /// drops its reference to the sink.
        /// </summary>
        public virtual extern event ELine_TimeRangeChangeEventHandler TimeRangeChange;
    }
}
