/*
 * Declares a COM interface through which managed code drives a rectangle object that lives in an
 * unmanaged component. No member has a managed body: the runtime-callable wrapper forwards each
 * call to the COM object. Early-bound calls go through a vtable slot, whose position comes from
 * declaration order. Late-bound callers go through IDispatch, using the DispId on each member.
 * Strings cross as BSTR and objects as VARIANT, IDispatch or IUnknown according to their
 * MarshalAs. A failing HRESULT from the component surfaces as a managed exception, and interface
 * pointers handed back stay alive until their wrappers are collected or released with
 * Marshal.ReleaseComObject.
 */
namespace PBSymLib
{
    /// <summary>
    /// ComImport tells the runtime that the Guid below names an existing COM interface. Casting a
    /// COM object to this type therefore performs a QueryInterface for that IID, and a changed Guid
    /// makes the cast throw InvalidCastException. With no InterfaceType attribute the runtime
    /// treats the interface as dual, which agrees with the FDual flag. The TypeLibType flags only
    /// describe the interface when a type library is produced from this assembly; they do not
    /// change how calls run.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.Guid("50C07CF9-23E3-491A-B435-A8C0FB70B0E3")]
    public interface IDualRectangle_v3_015 : IDualRectangle_v2_3
    {
        
        /// <summary>
        /// Slots are assigned from the members declared in this interface, in order; under .NET COM
        /// interop rules, members of IDualRectangle_v2_3 add no slots ahead of them. Reordering,
        /// inserting or removing members, or changing a DispId, therefore breaks calls against the
        /// component. Getter and setter share one DispId because IDispatch tells property get from
        /// put by invoke kind, not by id.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65537)]
        int BackgroundColor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65537)]
            get;
            // In on a by-value int is already the default and changes nothing here; the value
            // reaches the component as a plain 32-bit integer with no conversion of its colour
            // encoding.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65537)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// FillColor and LineColor repeat the same get/put pair as BackgroundColor, with DispIds
        /// 65538 and 65539 continuing the 65537-based sequence that most members of this interface
        /// follow.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65538)]
        int FillColor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65538)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65538)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        [System.Runtime.InteropServices.DispId(65539)]
        int LineColor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65539)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65539)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// Only a getter is declared, so managed code can read the IDualLineStyle pointer but
        /// cannot assign a different one. MarshalAs Interface asks for that exact interface type
        /// rather than a bare IDispatch.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65540)]
        IDualLineStyle LineStyle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65540)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Read-only as well; the component hands back an IDualApplication interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65541)]
        IDualApplication Application
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65541)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Container is typed as object because the component returns a bare IDispatch. Callers
        /// must cast it or use late binding, such as dynamic or InvokeMember, to reach its members.
        /// A cast to a specific interface performs a QueryInterface that can throw
        /// InvalidCastException.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65542)]
        object Container
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65542)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// EndTime and StartTime are read-only BSTRs on this interface; the only member here that
        /// writes them is SetTimeRange, which takes both strings in one call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65543)]
        string EndTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65543)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(65544)]
        IDualFont Font
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65544)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Name can be written two ways: through this setter or through SetName at DispId 65554.
        /// The setter returns nothing, so a rejection by the component arrives only as an
        /// exception. SetName also hands back a bool from the component.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65545)]
        string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65545)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            // With In and BStr on the value, the marshaller copies the managed string into a newly
            // allocated BSTR for the call and frees it afterwards. The component never holds the
            // managed string itself.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65545)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Parent gets the same bare IDispatch treatment as Container and needs the same cast or
        /// late binding before use.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65546)]
        object Parent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65546)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// PtCount, Type and IsMultiState have getters only, so the managed side can query them but
        /// never set them.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65547)]
        int PtCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65547)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(65548)]
        string StartTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65548)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(65549)]
        int Type
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65549)]
            get;
        }
        
        /// <summary>
        /// By default a bool in a COM signature is marshalled as VARIANT_BOOL, where true is -1 and
        /// false is 0. Any non-zero value coming back reads as true.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65550)]
        bool IsMultiState
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65550)]
            get;
        }
        
        /// <summary>
        /// Without PreserveSig, the native method returns an HRESULT and writes the bool through a
        /// hidden retval pointer. The runtime turns a failing HRESULT into an exception, so a false
        /// result means the call succeeded and the component answered false. lCapabilityID is
        /// passed by value as a 32-bit integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65551)]
        bool GetCapability(
                    [System.Runtime.InteropServices.In()] int lCapabilityID);
        
        /// <summary>
        /// The returned BSTR is converted to a managed string and the native copy freed by the
        /// marshaller. lTagNumber is passed through unchanged, and the component alone decides
        /// which numbers are valid.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65552)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetTagName(
                    [System.Runtime.InteropServices.In()] int lTagNumber);
        
        /// <summary>
        /// FHidden keeps _xGetValue out of type-library browsers. It takes vrDate and vrStatus as
        /// input VARIANTs passed by value, so nothing is copied back into them. Only GetValue at
        /// DispId 65560 hands those two values back to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispId(65553)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object _xGetValue(
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrDate, 
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrStatus);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65554)]
        bool SetName(
                    [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszName);
        
        /// <summary>
        /// Each string goes across as its own BSTR in a single call. Any parsing or checking of the
        /// time text happens inside the component, not in this declaration.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65555)]
        bool SetTimeRange(
                    [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszStartTime, 
                    [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// The four hidden shorts _xTop, _xLeft, _xHeight and _xWidth use negative DispIds outside
        /// the 65537-based range. Their values are 16-bit, so a number beyond -32768..32767 needs
        /// an explicit cast. An unchecked cast then wraps: 40000 becomes 40000 - 65536 = -25536.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-2147397625)]
        short _xTop
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispId(-2147397625)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispId(-2147397625)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        [System.Runtime.InteropServices.DispId(-2147397624)]
        short _xLeft
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispId(-2147397624)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispId(-2147397624)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// The negative DispIds are not consecutive: _xHeight uses -2147397623 and the next member,
        /// _xWidth, uses -2147397616. A late-bound caller must copy each id exactly rather than
        /// derive it from its neighbours.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-2147397623)]
        short _xHeight
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispId(-2147397623)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispId(-2147397623)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        [System.Runtime.InteropServices.DispId(-2147397616)]
        short _xWidth
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispId(-2147397616)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispId(-2147397616)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// Selected, Visible and Enabled are VARIANT_BOOL get/put pairs that also sit in the
        /// negative DispId range. After them, EnableScript returns to the 65537-based sequence at
        /// 65562.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-2147397628)]
        bool Selected
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(-2147397628)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(-2147397628)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// GetMultiState returns an IDualMultiState pointer. Nothing in this declaration ties the
        /// call to IsMultiState, so any null test is left to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65556)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        
        /// <summary>
        /// SetMultiState passes an untyped IDispatch in and gets another back as object. A managed
        /// object passed as idisp reaches the component through a COM-callable wrapper, and the
        /// result needs a cast or late binding before use.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65557)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object SetMultiState(
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object idisp);
        
        /// <summary>
        /// MakeStatic and DefineMSProperties take no arguments and return the component's bool. As
        /// with every member here, failing HRESULTs still turn into exceptions instead of false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65558)]
        bool MakeStatic();
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65559)]
        bool DefineMSProperties();
        
        /// <summary>
        /// GetValue returns one VARIANT and fills two more through out parameters. Each arrives as
        /// a boxed managed value: VT_R8 becomes a boxed double, VT_DATE a DateTime, VT_BSTR a
        /// string and VT_EMPTY null. Callers should test the runtime type of each before casting.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65560)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetValue(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrDate, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// Rotation is a 16-bit get/put pair with a positive DispId, unlike the hidden position and
        /// size shorts. Values written here face the same -32768..32767 limit.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65561)]
        short Rotation
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65561)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65561)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        [System.Runtime.InteropServices.DispId(-2147397626)]
        bool Visible
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(-2147397626)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(-2147397626)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        [System.Runtime.InteropServices.DispId(-2147397627)]
        bool Enabled
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(-2147397627)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(-2147397627)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        [System.Runtime.InteropServices.DispId(65562)]
        bool EnableScript
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65562)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65562)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// CreateMultiState sends the tag name as a BSTR and returns a typed IDualMultiState
        /// pointer, whereas SetMultiState exchanges untyped IDispatch objects.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65563)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IDualMultiState CreateMultiState(
                    [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string TagName);
        
        /// <summary>
        /// The pbFlipType argument is passed by value as its underlying integer. A value cast from
        /// an integer that the enum does not define is sent to the component unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65564)]
        bool Flip(
                [System.Runtime.InteropServices.In()] pbFlipType FlipType);
        
        /// <summary>
        /// DispId 1 is the only small positive id in this interface; late-bound callers must use
        /// exactly 1 for Endpoints. The result is marshalled as an Endpoints interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        Endpoints Endpoints
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(1)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// TypeModifier is a BSTR get/put pair with the same string marshalling as Name, and
        /// without a separate setter method.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65565)]
        string TypeModifier
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65565)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65565)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// NamedValues, Layers, ConnectionPoints and SymbolAttachments are getter-only interface
        /// pointers. Each read is a fresh call into the component, so code that uses one repeatedly
        /// can keep the reference instead of reading the property again.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65566)]
        IDualNamedValues NamedValues
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65566)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(65567)]
        IDualLayers Layers
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65567)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(65568)]
        IDualConnectionPoints ConnectionPoints
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65568)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// IsAttachedToConnector, IsConnected and IsAttachedToSymbol are read-only VARIANT_BOOL
        /// flags that the component computes on each read.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65569)]
        bool IsAttachedToConnector
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65569)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(65570)]
        bool IsConnected
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65570)]
            get;
        }
        
        /// <summary>
        /// GetConnectors is declared as a method rather than a property. It returns an
        /// IDualConnectors pointer from the component on every call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65571)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        
        [System.Runtime.InteropServices.DispId(65572)]
        IDualSymbolAttachments SymbolAttachments
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65572)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(65573)]
        bool IsAttachedToSymbol
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65573)]
            get;
        }
        
        /// <summary>
        /// AttachedToSymbol and AttachedToConnector both declare IDualSymbol as their return type,
        /// so a caller that needs another interface from either result must cast it, which performs
        /// a QueryInterface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65574)]
        IDualSymbol AttachedToSymbol
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65574)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(65575)]
        IDualSymbol AttachedToConnector
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(65575)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// GetPIValue is the only member that returns a raw IUnknown, surfaced as object. A cast to
        /// a known interface makes the runtime call QueryInterface and throws InvalidCastException
        /// if the component does not support it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65576)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
