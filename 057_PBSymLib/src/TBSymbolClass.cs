/*
 * Wraps a COM symbol object so managed code can drive it, either through late-bound dispatch IDs
 * or through several interfaces that list overlapping sets of members. Every member is extern, so
 * no logic runs in C#; the runtime forwards each call to the COM object and converts strings,
 * VARIANTs and interface pointers on the way in and out. The public methods carry DispIds for
 * IDispatch callers, while the explicit blocks let callers use IDualToolBox_v3_015,
 * IDualToolBox_v2_3 or IDualSymbol_v2_3. Events declared at the end reach managed handlers through
 * the ETBSymbol_Event interface.
 */
using System;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// ComImport with this Guid makes `new TBSymbolClass()` create the COM object registered under
    /// that class ID, so construction fails with a COMException when no such class is registered.
    /// ComSourceInterfaces names ETBSymbol as the outgoing event interface; the string is a
    /// null-separated list that ends in a double null. ClassInterfaceType.None means no class
    /// interface is generated, so only the listed interfaces describe the object.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    [Guid("CD45FF4E-AF48-4704-9DC0-A663CFAEEBD3")]
    [ComSourceInterfaces("PBSymLib.ETBSymbol\0\0")]
    [ClassInterface(ClassInterfaceType.None)]
    public class TBSymbolClass : IDualToolBox, TBSymbol, ETBSymbol_Event, IDualToolBox_v3_015, IDualToolBox_v2_3, IDualSymbol_v2_3
    {
        /// <summary>
        /// The DispId is what late-bound callers resolve, so it must match the ID the COM object
        /// assigns; changing it breaks dispatch without any compile error. The same call is also
        /// reachable through the explicit GetCapability members of all three interfaces below.
        /// </summary>
        [DispId(65551)]
        public virtual extern bool GetCapability([In] int lCapabilityID);
        /// <summary>
        /// The returned BSTR is converted to a managed string and freed by the interop marshaler,
        /// so callers own only the managed copy.
        /// </summary>
        [DispId(65552)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Hidden from type-library browsers. Unlike GetValue, it takes vrDate and vrStatus by
        /// value as VARIANTs, so nothing written to them comes back to the caller.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(65553)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object _xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);
        /// <summary>
        /// The bool is the method's own result. A failing HRESULT is not folded into false; it is
        /// raised as a COMException, so callers must handle both outcomes.
        /// </summary>
        [DispId(65554)]
        public virtual extern bool SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);
        /// <summary>
        /// Both times cross as BSTRs. A null string becomes a null BSTR, so how an empty range is
        /// treated is left to the COM object.
        /// </summary>
        [DispId(65555)]
        public virtual extern bool SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// A null interface pointer comes back as null, so callers should check the result before
        /// using it.
        /// </summary>
        [DispId(65556)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualMultiState GetMultiState();
        /// <summary>
        /// Both the argument and the result travel as IDispatch pointers but are typed object here,
        /// so callers cast the result to the interface they expect.
        /// </summary>
        [DispId(65557)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);
        /// <summary>
        /// Like SetName, the bool return reports the object's own outcome, while a failed HRESULT
        /// raises an exception.
        /// </summary>
        [DispId(65558)]
        public virtual extern bool MakeStatic();
        [DispId(65559)]
        public virtual extern bool DefineMSProperties();
        /// <summary>
        /// Both out parameters and the return value are VARIANTs turned into managed objects; an
        /// empty VARIANT arrives as null, so callers must not assume any of the three is set.
        /// </summary>
        [DispId(65560)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// TagName is passed as a BSTR, and the new object comes back as an IDualMultiState
        /// interface pointer.
        /// </summary>
        [DispId(65563)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualMultiState CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The pbFlipType value is passed as its underlying integer, so a value outside the enum's
        /// members still reaches the COM object unchecked.
        /// </summary>
        [DispId(65564)]
        public virtual extern bool Flip([In] pbFlipType FlipType);
        /// <summary>
        /// Returns the connectors as an interface pointer; a null pointer arrives as null.
        /// </summary>
        [DispId(65571)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualConnectors GetConnectors();
        /// <summary>
        /// Marshalled as a bare IUnknown typed object; casting it to a specific interface performs
        /// QueryInterface and throws InvalidCastException if the object does not support that
        /// interface.
        /// </summary>
        [DispId(65576)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetPIValue();

        /// <summary>
        /// These members carry no DispId; a call made through an IDualToolBox_v3_015 reference uses
        /// that interface's own layout on the COM object, so the declaration order here must match
        /// the interface.
        /// </summary>
        extern int IDualToolBox_v3_015.BackgroundColor { get; [param: In] set; }
        extern int IDualToolBox_v3_015.FillColor { get; [param: In] set; }
        extern int IDualToolBox_v3_015.LineColor { get; [param: In] set; }
        extern IDualLineStyle IDualToolBox_v3_015.LineStyle { [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualApplication IDualToolBox_v3_015.Application { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Container and Parent come back as IDispatch pointers typed object, so callers must cast
        /// them or use late binding.
        /// </summary>
        extern object IDualToolBox_v3_015.Container { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern string IDualToolBox_v3_015.EndTime { [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern IDualFont IDualToolBox_v3_015.Font { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Name is a read-write BSTR property on the same object that SetName acts on; unlike
        /// SetName, its setter returns no result.
        /// </summary>
        extern string IDualToolBox_v3_015.Name
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        extern object IDualToolBox_v3_015.Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// Read-only integer counts and flags; they have no setters here, so attempts to assign
        /// them do not compile.
        /// </summary>
        extern int IDualToolBox_v3_015.PtCount { get; }
        extern string IDualToolBox_v3_015.StartTime { [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern int IDualToolBox_v3_015.Type { get; }
        extern bool IDualToolBox_v3_015.IsMultiState { get; }
        extern bool IDualToolBox_v3_015.GetCapability([In] int lCapabilityID);
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualToolBox_v3_015.GetTagName([In] int lTagNumber);
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualToolBox_v3_015._xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);
        extern bool IDualToolBox_v3_015.SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);
        extern bool IDualToolBox_v3_015.SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// The hidden placement properties (_xTop, _xLeft, _xHeight, _xWidth) are 16-bit, so only
        /// values from -32768 to 32767 can be read or written.
        /// </summary>
        extern short IDualToolBox_v3_015._xTop
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualToolBox_v3_015._xLeft
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualToolBox_v3_015._xHeight
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualToolBox_v3_015._xWidth
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        /// <summary>
        /// Selected, Visible, Enabled and EnableScript all cross as COM booleans and are converted
        /// to bool in both directions.
        /// </summary>
        extern bool IDualToolBox_v3_015.Selected { get; [param: In] set; }
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualToolBox_v3_015.GetMultiState();
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualToolBox_v3_015.SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);
        extern bool IDualToolBox_v3_015.MakeStatic();
        extern bool IDualToolBox_v3_015.DefineMSProperties();
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualToolBox_v3_015.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// Rotation is also 16-bit; the units it uses are not stated in this file.
        /// </summary>
        extern short IDualToolBox_v3_015.Rotation { get; [param: In] set; }
        extern bool IDualToolBox_v3_015.Visible { get; [param: In] set; }
        extern bool IDualToolBox_v3_015.Enabled { get; [param: In] set; }
        extern bool IDualToolBox_v3_015.EnableScript { get; [param: In] set; }
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualToolBox_v3_015.CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);
        extern bool IDualToolBox_v3_015.Flip([In] pbFlipType FlipType);
        extern pbTBFillStyle IDualToolBox_v3_015.FillStyle { get; [param: In] set; }
        /// <summary>
        /// Hidden string property with both accessors; its setter passes a BSTR like the Name
        /// setter.
        /// </summary>
        extern string IDualToolBox_v3_015.TBSymbolName
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        extern string IDualToolBox_v3_015.CategoryName { [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Hidden like TBSymbolName, and unlike the read-only CategoryName it can also be written.
        /// </summary>
        extern string IDualToolBox_v3_015.CategoryFile
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// TBHandle is a plain 32-bit integer in both directions; this file gives it no further
        /// meaning.
        /// </summary>
        extern int IDualToolBox_v3_015.TBHandle { get; [param: In] set; }
        extern pbFlipType IDualToolBox_v3_015.SVGFlip { [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; }
        /// <summary>
        /// From here to GetPIValue are the members that IDualToolBox_v3_015 has and
        /// IDualToolBox_v2_3 does not; the v2_3 list stops at SVGFlip.
        /// </summary>
        extern string IDualToolBox_v3_015.TypeModifier
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// NamedValues, Layers and ConnectionPoints each return an interface pointer that may be
        /// null.
        /// </summary>
        extern IDualNamedValues IDualToolBox_v3_015.NamedValues { [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualLayers IDualToolBox_v3_015.Layers { [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualConnectionPoints IDualToolBox_v3_015.ConnectionPoints { [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern bool IDualToolBox_v3_015.IsAttachedToConnector { get; }
        extern bool IDualToolBox_v3_015.IsConnected { get; }
        /// <summary>
        /// Mirrors the public GetConnectors and makes the same call through this interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualToolBox_v3_015.GetConnectors();
        extern IDualSymbolAttachments IDualToolBox_v3_015.SymbolAttachments { [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern bool IDualToolBox_v3_015.IsAttachedToSymbol { get; }
        /// <summary>
        /// AttachedToSymbol and AttachedToConnector both return IDualSymbol pointers; when the
        /// object is not attached they may be null.
        /// </summary>
        extern IDualSymbol IDualToolBox_v3_015.AttachedToSymbol { [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualSymbol IDualToolBox_v3_015.AttachedToConnector { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Same IUnknown marshaling as the public GetPIValue: the caller casts the result to the
        /// interface it needs.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualToolBox_v3_015.GetPIValue();

        /// <summary>
        /// IDualToolBox_v2_3 repeats the toolbox members in the same order up to SVGFlip;
        /// reordering them would send calls to the wrong slot on the COM interface.
        /// </summary>
        extern int IDualToolBox_v2_3.BackgroundColor { get; [param: In] set; }
        extern int IDualToolBox_v2_3.FillColor { get; [param: In] set; }
        extern int IDualToolBox_v2_3.LineColor { get; [param: In] set; }
        extern IDualLineStyle IDualToolBox_v2_3.LineStyle { [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualApplication IDualToolBox_v2_3.Application { [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern object IDualToolBox_v2_3.Container { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern string IDualToolBox_v2_3.EndTime { [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern IDualFont IDualToolBox_v2_3.Font { [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern string IDualToolBox_v2_3.Name
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        extern object IDualToolBox_v2_3.Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern int IDualToolBox_v2_3.PtCount { get; }
        extern string IDualToolBox_v2_3.StartTime { [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern int IDualToolBox_v2_3.Type { get; }
        extern bool IDualToolBox_v2_3.IsMultiState { get; }
        extern bool IDualToolBox_v2_3.GetCapability([In] int lCapabilityID);
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualToolBox_v2_3.GetTagName([In] int lTagNumber);
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualToolBox_v2_3._xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);
        extern bool IDualToolBox_v2_3.SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);
        extern bool IDualToolBox_v2_3.SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// Same 16-bit hidden placement properties as in the IDualToolBox_v3_015 block.
        /// </summary>
        extern short IDualToolBox_v2_3._xTop
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualToolBox_v2_3._xLeft
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualToolBox_v2_3._xHeight
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualToolBox_v2_3._xWidth
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern bool IDualToolBox_v2_3.Selected { get; [param: In] set; }
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualToolBox_v2_3.GetMultiState();
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualToolBox_v2_3.SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);
        extern bool IDualToolBox_v2_3.MakeStatic();
        extern bool IDualToolBox_v2_3.DefineMSProperties();
        /// <summary>
        /// Same VARIANT out parameters as the public GetValue; an empty VARIANT again arrives as
        /// null.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualToolBox_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        extern short IDualToolBox_v2_3.Rotation { get; [param: In] set; }
        extern bool IDualToolBox_v2_3.Visible { get; [param: In] set; }
        extern bool IDualToolBox_v2_3.Enabled { get; [param: In] set; }
        extern bool IDualToolBox_v2_3.EnableScript { get; [param: In] set; }
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualToolBox_v2_3.CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);
        extern bool IDualToolBox_v2_3.Flip([In] pbFlipType FlipType);
        extern pbTBFillStyle IDualToolBox_v2_3.FillStyle { get; [param: In] set; }
        extern string IDualToolBox_v2_3.TBSymbolName
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        extern string IDualToolBox_v2_3.CategoryName { [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern string IDualToolBox_v2_3.CategoryFile
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        extern int IDualToolBox_v2_3.TBHandle { get; [param: In] set; }
        extern pbFlipType IDualToolBox_v2_3.SVGFlip { [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; }

        /// <summary>
        /// IDualSymbol_v2_3 lists only methods, with no properties, in the order its own layout
        /// needs.
        /// </summary>
        extern bool IDualSymbol_v2_3.GetCapability([In] int lCapabilityID);
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualSymbol_v2_3.GetTagName([In] int lTagNumber);
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymbol_v2_3._xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);
        extern bool IDualSymbol_v2_3.SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);
        extern bool IDualSymbol_v2_3.SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymbol_v2_3.GetMultiState();
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualSymbol_v2_3.SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);
        extern bool IDualSymbol_v2_3.MakeStatic();
        extern bool IDualSymbol_v2_3.DefineMSProperties();
        /// <summary>
        /// Out VARIANTs behave as in the other GetValue declarations.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymbol_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymbol_v2_3.CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);
        extern bool IDualSymbol_v2_3.Flip([In] pbFlipType FlipType);

        /// <summary>
        /// Adding or removing a handler on these extern events goes through the ETBSymbol_Event
        /// interface, which connects the handler to the COM object's outgoing ETBSymbol interface.
        /// </summary>
        public virtual extern event ETBSymbol_ClickEventHandler Click;
        public virtual extern event ETBSymbol_BeforeRightClickEventHandler BeforeRightClick;
        public virtual extern event ETBSymbol_BeforeDoubleClickEventHandler BeforeDoubleClick;
        public virtual extern event ETBSymbol_MoveEventHandler Move;
        public virtual extern event ETBSymbol_BeforeDeleteEventHandler BeforeDelete;
        /// <summary>
        /// StateChanged is raised by the COM object; no code in this class raises it.
        /// </summary>
        public virtual extern event ETBSymbol_StateChangedEventHandler StateChanged;
        public virtual extern event ETBSymbol_MouseOverEventHandler MouseOver;
        public virtual extern event ETBSymbol_MouseOutEventHandler MouseOut;
        public virtual extern event ETBSymbol_ToolTipTextEventHandler ToolTipText;
        /// <summary>
        /// TimeRangeChange is a separate subscription from SetTimeRange; handlers attached here are
        /// invoked only when the COM object raises the event.
        /// </summary>
        public virtual extern event ETBSymbol_TimeRangeChangeEventHandler TimeRangeChange;
    }

}
