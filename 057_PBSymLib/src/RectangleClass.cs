/*
 * Wraps a COM rectangle drawing symbol so .NET code can use it. Every member is extern, so each
 * call, property access and event subscription goes to the native object, and none of it runs in
 * managed code. Constructing the class asks COM to create the object registered under the GUID
 * below. The public methods serve callers that hold a RectangleClass reference or bind late by
 * DispId. The explicit implementations route calls made through each versioned IDualRectangle or
 * IDualSymbol interface to that interface's own slots, and properties exist only there, so reading
 * one needs a cast first.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport makes the runtime treat this type as a wrapper with no managed body. The Guid is
    /// the class identifier handed to COM when an instance is created; if no class is registered
    /// under it, construction fails with a COMException. ClassInterface None stops the runtime from
    /// generating a class interface, so only the listed interfaces are visible to COM. The
    /// ComSourceInterfaces string is a null-separated list ended by a double null, and it names
    /// ERectangle as the interface whose callbacks surface as the events at the end of the class.
    /// </summary>
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("5C18D861-BCB0-11D0-BB41-00AA00BFB45A")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    [ComSourceInterfaces("PBSymLib.ERectangle\0\0")]
    public class RectangleClass : IDualRectangle, Rectangle, ERectangle_Event, IDualRectangle_v3_7, IDualRectangle_v3_015, IDualRectangle_v2_3, IDualSymbol_v2_3
    {
        /// <summary>
        /// Asks the native object whether it supports the capability identified by lCapabilityID,
        /// passing the int by value. DispId 0x1000f is the id a late-bound IDispatch caller uses to
        /// reach this same method, so it has to stay in step with the native type library.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x1000f)]
        public virtual extern bool GetCapability([In] int lCapabilityID);
        /// <summary>
        /// The native side allocates the returned BSTR, and the marshaler copies it into a managed
        /// string and frees it, so the caller has nothing to release. A failure HRESULT for an
        /// unusable lTagNumber is thrown as an exception rather than returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetTagName([In] int lTagNumber);
        /// <summary>
        /// UnmanagedType.Struct on an object parameter marshals it as a VARIANT, so date and status
        /// go in as VARIANTs and the value comes back as one. GetValue below differs in that it
        /// returns date and status through out parameters. FHidden only hides the method from
        /// type-library browsers; it stays callable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10011)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        /// <summary>
        /// The managed string becomes a BSTR for the duration of the call only. The bool is
        /// whatever the native object returns, and an error HRESULT is thrown instead, so callers
        /// may need to handle both a false result and an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10012)]
        public virtual extern bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        /// <summary>
        /// Both times travel as BSTR text, and the wrapper does no parsing or checking. A malformed
        /// string is therefore first seen, and accepted or rejected, by the native object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10013)]
        public virtual extern bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// MarshalAs Interface wraps the returned native pointer in a runtime-callable wrapper. A
        /// null interface pointer arrives as null, so callers should check the result before using
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10014)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualMultiState GetMultiState();
        /// <summary>
        /// Both the argument and the result are late-bound IDispatch objects, so nothing is
        /// type-checked at compile time. Casting the result to a typed interface queries the native
        /// object and throws InvalidCastException if that interface is not supported.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10015)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        /// <summary>
        /// Takes no arguments; the only outcomes a caller sees are the returned bool or a thrown
        /// COM error.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10016)]
        public virtual extern bool MakeStatic();
        /// <summary>
        /// Like MakeStatic, this reports only through its bool result or an exception, and the
        /// wrapper adds no checks of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10017)]
        public virtual extern bool DefineMSProperties();
        /// <summary>
        /// The value is the returned VARIANT, and vrDate and vrStatus are out VARIANTs filled by
        /// the native side. The marshaler converts each to a managed object; for example, VT_BSTR
        /// becomes a string and VT_EMPTY becomes null. Test the runtime type before casting any of
        /// the three.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// TagName is passed as a BSTR, and the result is wrapped the same way as in GetMultiState,
        /// so a null return has to be handled.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x1001b)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The pbFlipType value goes across as its underlying integer. An integer cast to the enum
        /// that names no member is passed through unchecked.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x1001c)]
        public virtual extern bool Flip([In] pbFlipType FlipType);
        /// <summary>
        /// Returns the native IDualConnectors object wrapped for managed use, or null if the native
        /// side returns a null pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10023)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualConnectors GetConnectors();
        /// <summary>
        /// Typed as IUnknown, so the result is a bare object. Reaching any of its members needs a
        /// cast to an interface the native object supports, and each such cast performs a
        /// QueryInterface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10028)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetPIValue();

        /// <summary>
        /// The members from here down are explicit implementations for IDualRectangle_v3_7, so they
        /// run only when called through a reference of that interface type. The colours are plain
        /// ints passed without any conversion.
        /// </summary>
        extern int IDualRectangle_v3_7.BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualRectangle_v3_7.FillColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualRectangle_v3_7.LineColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// Only a getter is declared, so the returned IDualLineStyle object is the only handle this
        /// interface gives on line style.
        /// </summary>
        extern IDualLineStyle IDualRectangle_v3_7.LineStyle { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualApplication IDualRectangle_v3_7.Application { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Container and Parent come back as IDispatch objects, so using either one needs late
        /// binding or a cast to a known interface.
        /// </summary>
        extern object IDualRectangle_v3_7.Container { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// StartTime and EndTime are read-only here, so SetTimeRange is the only member of this
        /// interface that accepts new start and end values.
        /// </summary>
        extern string IDualRectangle_v3_7.EndTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern IDualFont IDualRectangle_v3_7.Font { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Name can also be set, in addition to SetName. The setter returns nothing, so a rejected
        /// name shows up only as an exception, whereas SetName also reports a bool.
        /// </summary>
        extern string IDualRectangle_v3_7.Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        extern object IDualRectangle_v3_7.Parent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// PtCount and Type are read-only ints; each read is a separate native call.
        /// </summary>
        extern int IDualRectangle_v3_7.PtCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern string IDualRectangle_v3_7.StartTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern int IDualRectangle_v3_7.Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualRectangle_v3_7.IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The methods of this interface have the same signatures as the public ones above but are
        /// bound to IDualRectangle_v3_7's slots. Changing one copy without the others breaks only
        /// the calls made through that path.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v3_7.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualRectangle_v3_7.GetTagName([In] int lTagNumber);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualRectangle_v3_7._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v3_7.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v3_7.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// _xTop, _xLeft, _xHeight and _xWidth are short-typed and hidden, while the int-typed Top,
        /// Left, Height and Width near the end of this interface are visible. Assigning an int to
        /// one of these needs an explicit cast, which wraps silently in unchecked code, so 40000
        /// becomes -25536.
        /// </summary>
        extern short IDualRectangle_v3_7._xTop { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualRectangle_v3_7._xLeft { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualRectangle_v3_7._xHeight { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualRectangle_v3_7._xWidth { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        /// <summary>
        /// Selected can be read and written; each set is forwarded at once to the native object.
        /// </summary>
        extern bool IDualRectangle_v3_7.Selected { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualRectangle_v3_7.GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualRectangle_v3_7.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v3_7.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v3_7.DefineMSProperties();
        /// <summary>
        /// This has the same out-parameter VARIANT behaviour as the public GetValue, reached
        /// through this interface's slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualRectangle_v3_7.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// Rotation is a short, so any value assigned from an int is subject to the same
        /// wrap-around as the hidden geometry properties.
        /// </summary>
        extern short IDualRectangle_v3_7.Rotation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// Visible, Enabled and EnableScript are independent read-write bools, and each access is
        /// its own native call.
        /// </summary>
        extern bool IDualRectangle_v3_7.Visible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualRectangle_v3_7.Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualRectangle_v3_7.EnableScript { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualRectangle_v3_7.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v3_7.Flip([In] pbFlipType FlipType);
        /// <summary>
        /// Returns the native Endpoints object through interface marshalling; no setter is
        /// declared.
        /// </summary>
        extern Endpoints IDualRectangle_v3_7.Endpoints { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// TypeModifier round-trips as a BSTR in both directions, and the marshaler frees the
        /// native string after copying it on the get.
        /// </summary>
        extern string IDualRectangle_v3_7.TypeModifier { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// NamedValues, Layers and ConnectionPoints are read-only getters, and each returns a
        /// wrapper around a native object.
        /// </summary>
        extern IDualNamedValues IDualRectangle_v3_7.NamedValues { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualLayers IDualRectangle_v3_7.Layers { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualConnectionPoints IDualRectangle_v3_7.ConnectionPoints { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// IsAttachedToConnector and IsConnected are separate reads, so two calls made one after
        /// the other are not a single snapshot of the object's state.
        /// </summary>
        extern bool IDualRectangle_v3_7.IsAttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualRectangle_v3_7.IsConnected { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualRectangle_v3_7.GetConnectors();
        /// <summary>
        /// Each of these getters is its own native call, so reading IsAttachedToSymbol and then
        /// AttachedToSymbol takes two calls rather than one consistent read.
        /// </summary>
        extern IDualSymbolAttachments IDualRectangle_v3_7.SymbolAttachments { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern bool IDualRectangle_v3_7.IsAttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern IDualSymbol IDualRectangle_v3_7.AttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualSymbol IDualRectangle_v3_7.AttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// This is the same untyped IUnknown result as the public GetPIValue, so it needs a cast
        /// before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualRectangle_v3_7.GetPIValue();
        /// <summary>
        /// Of the interfaces here, only v3_7 declares int-typed Top, Left, Height and Width
        /// alongside the hidden short versions. Callers holding a v3_015 or v2_3 reference see only
        /// the short forms.
        /// </summary>
        extern int IDualRectangle_v3_7.Top { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualRectangle_v3_7.Left { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualRectangle_v3_7.Height { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualRectangle_v3_7.Width { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        /// <summary>
        /// IDualRectangle_v3_015 repeats every v3_7 member except the int-typed Top, Left, Height
        /// and Width, and each one is bound to this interface's own slots.
        /// </summary>
        extern int IDualRectangle_v3_015.BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualRectangle_v3_015.FillColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualRectangle_v3_015.LineColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern IDualLineStyle IDualRectangle_v3_015.LineStyle { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualApplication IDualRectangle_v3_015.Application { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern object IDualRectangle_v3_015.Container { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// As in v3_7, StartTime and EndTime are getters only, and changes go through SetTimeRange.
        /// </summary>
        extern string IDualRectangle_v3_015.EndTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern IDualFont IDualRectangle_v3_015.Font { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern string IDualRectangle_v3_015.Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        extern object IDualRectangle_v3_015.Parent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern int IDualRectangle_v3_015.PtCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern string IDualRectangle_v3_015.StartTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern int IDualRectangle_v3_015.Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualRectangle_v3_015.IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// These methods mirror the public ones in signature, but calls made through a v3_015
        /// reference land here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v3_015.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualRectangle_v3_015.GetTagName([In] int lTagNumber);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualRectangle_v3_015._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v3_015.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v3_015.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// These are the only geometry properties this interface exposes, so values outside the
        /// short range of -32768 to 32767 cannot be expressed through them.
        /// </summary>
        extern short IDualRectangle_v3_015._xTop { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualRectangle_v3_015._xLeft { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualRectangle_v3_015._xHeight { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualRectangle_v3_015._xWidth { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern bool IDualRectangle_v3_015.Selected { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualRectangle_v3_015.GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualRectangle_v3_015.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v3_015.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v3_015.DefineMSProperties();
        /// <summary>
        /// Date and status come back as out VARIANTs, as in the public GetValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualRectangle_v3_015.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// Rotation, Visible, Enabled and EnableScript behave as in v3_7, forwarding each get and
        /// set directly.
        /// </summary>
        extern short IDualRectangle_v3_015.Rotation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualRectangle_v3_015.Visible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualRectangle_v3_015.Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualRectangle_v3_015.EnableScript { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualRectangle_v3_015.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v3_015.Flip([In] pbFlipType FlipType);
        /// <summary>
        /// From Endpoints to GetPIValue, the members match v3_7 one for one.
        /// </summary>
        extern Endpoints IDualRectangle_v3_015.Endpoints { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern string IDualRectangle_v3_015.TypeModifier { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        extern IDualNamedValues IDualRectangle_v3_015.NamedValues { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualLayers IDualRectangle_v3_015.Layers { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualConnectionPoints IDualRectangle_v3_015.ConnectionPoints { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern bool IDualRectangle_v3_015.IsAttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualRectangle_v3_015.IsConnected { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualRectangle_v3_015.GetConnectors();
        extern IDualSymbolAttachments IDualRectangle_v3_015.SymbolAttachments { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern bool IDualRectangle_v3_015.IsAttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern IDualSymbol IDualRectangle_v3_015.AttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualSymbol IDualRectangle_v3_015.AttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The untyped IUnknown result needs a cast to a supported interface before any member can
        /// be used.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualRectangle_v3_015.GetPIValue();

        /// <summary>
        /// IDualRectangle_v2_3 stops at Endpoints. It lacks TypeModifier, NamedValues, Layers, the
        /// connection and attachment members, GetConnectors and GetPIValue, so code written against
        /// it cannot reach those.
        /// </summary>
        extern int IDualRectangle_v2_3.BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualRectangle_v2_3.FillColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualRectangle_v2_3.LineColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern IDualLineStyle IDualRectangle_v2_3.LineStyle { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualApplication IDualRectangle_v2_3.Application { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern object IDualRectangle_v2_3.Container { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern string IDualRectangle_v2_3.EndTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern IDualFont IDualRectangle_v2_3.Font { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern string IDualRectangle_v2_3.Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        extern object IDualRectangle_v2_3.Parent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern int IDualRectangle_v2_3.PtCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern string IDualRectangle_v2_3.StartTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern int IDualRectangle_v2_3.Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualRectangle_v2_3.IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v2_3.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualRectangle_v2_3.GetTagName([In] int lTagNumber);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualRectangle_v2_3._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v2_3.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v2_3.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// As in the later interfaces, the hidden geometry properties are short-typed, and v2_3
        /// offers no int-typed alternative.
        /// </summary>
        extern short IDualRectangle_v2_3._xTop { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualRectangle_v2_3._xLeft { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualRectangle_v2_3._xHeight { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualRectangle_v2_3._xWidth { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern bool IDualRectangle_v2_3.Selected { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualRectangle_v2_3.GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualRectangle_v2_3.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v2_3.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v2_3.DefineMSProperties();
        /// <summary>
        /// The same out-parameter VARIANT rules as in the public GetValue apply here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualRectangle_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        extern short IDualRectangle_v2_3.Rotation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualRectangle_v2_3.Visible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualRectangle_v2_3.Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualRectangle_v2_3.EnableScript { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualRectangle_v2_3.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualRectangle_v2_3.Flip([In] pbFlipType FlipType);
        /// <summary>
        /// Endpoints is the last member this interface exposes.
        /// </summary>
        extern Endpoints IDualRectangle_v2_3.Endpoints { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Only methods are listed for IDualSymbol_v2_3. A caller holding that interface reaches
        /// none of the properties and must cast to a rectangle interface to read the name, geometry
        /// or colours.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualSymbol_v2_3.GetTagName([In] int lTagNumber);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymbol_v2_3._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// The returned IDualMultiState may be null, as in the public GetMultiState.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymbol_v2_3.GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualSymbol_v2_3.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.DefineMSProperties();
        /// <summary>
        /// The value is the return VARIANT, and date and status are out VARIANTs filled by the
        /// native side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymbol_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymbol_v2_3.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The enum is passed as its integer value, unchecked, as in the other Flip declarations.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.Flip([In] pbFlipType FlipType);

        /// <summary>
        /// Adding a handler subscribes through the ERectangle connection point named in
        /// ComSourceInterfaces, and removing it unsubscribes. Each handler runs when the native
        /// object fires the matching callback.
        /// </summary>
        public virtual extern event ERectangle_ClickEventHandler Click;
        public virtual extern event ERectangle_BeforeRightClickEventHandler BeforeRightClick;
        /// <summary>
        /// The argument lists for this and the other events come from their delegate types, and
        /// those types fix what a handler receives from the native object.
        /// </summary>
        public virtual extern event ERectangle_BeforeDoubleClickEventHandler BeforeDoubleClick;
        public virtual extern event ERectangle_MoveEventHandler Move;
        /// <summary>
        /// BeforeDelete is subscribed and unsubscribed like the other events, through the same
        /// source interface.
        /// </summary>
        public virtual extern event ERectangle_BeforeDeleteEventHandler BeforeDelete;
        public virtual extern event ERectangle_StateChangedEventHandler StateChanged;
        /// <summary>
        /// MouseOver and MouseOut are separate subscriptions, so a handler attached to one does not
        /// receive the other.
        /// </summary>
        public virtual extern event ERectangle_MouseOverEventHandler MouseOver;
        public virtual extern event ERectangle_MouseOutEventHandler MouseOut;
        /// <summary>
        /// ToolTipText is delivered through the ERectangle source like every other event here.
        /// </summary>
        public virtual extern event ERectangle_ToolTipTextEventHandler ToolTipText;
        /// <summary>
        /// TimeRangeChange is another event from the same ERectangle source, subscribed and removed
        /// like the others.
        /// </summary>
        public virtual extern event ERectangle_TimeRangeChangeEventHandler TimeRangeChange;
    }
}
