/*
 * Exposes a COM-created connector object to .NET as a runtime-callable wrapper. No member has a
 * managed body, so the runtime forwards each call, property access and event subscription to the
 * COM object named by the class GUID. The public virtual methods carry DispIds and form the
 * class's own surface. The same operations, plus the properties, are repeated as explicit
 * IDualConnector_v3_015 members, which a caller reaches only after casting to that interface.
 * Strings cross as BSTR and object parameters as VARIANT, dispatch or unknown pointers, while the
 * events at the end arrive through the EConnector source interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace PBSymLib
{
    /// <summary>
    /// Creating this class with new makes the runtime create the COM object for this GUID instead
    /// of running managed code, so the GUID must match the registered class.
    /// ClassInterfaceType.None generates no class interface, leaving the listed interfaces as the
    /// way in. The source-interface string is a null-separated list ended by two nulls, and it
    /// names the interface the event members below bind to.
    /// </summary>
    [ComImport()]
    [Guid("0E14A7BE-32B6-4348-8394-B28BA3A4B65F")]
    [ComSourceInterfaces("PBSymLib.EConnector\0\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ConnectorClass : IDualConnector, Connector, EConnector_Event, IDualConnector_v3_015
    {
        /// <summary>
        /// A late-bound IDispatch caller reaches these public members by their DispIds, so each id
        /// must stay equal to the one the COM object publishes. Renaming a method leaves such calls
        /// working, but changing its id breaks them. The bool comes straight back from the COM call
        /// for the given capability id.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65551)]
        virtual public extern bool GetCapability([In] int lCapabilityID);

        /// <summary>
        /// The tag name comes back as a BSTR, which the marshaler turns into a managed string. The
        /// tag number is passed by value with no managed-side range check, so any validation
        /// happens in the COM object.
        /// </summary>
        [DispId(65552)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        virtual public extern string GetTagName([In] int lTagNumber);

        /// <summary>
        /// Hidden from type-library browsers by FHidden. Unlike GetValue, both VARIANT arguments
        /// here are input-only, so nothing the COM side writes into them reaches the caller. The
        /// result returns as a VARIANT boxed into object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(65553)]
        virtual public extern object _xGetValue([MarshalAs(UnmanagedType.Struct)][In] object vrDate, [MarshalAs(UnmanagedType.Struct)][In] object vrStatus);

        /// <summary>
        /// The name is marshaled one way as a BSTR, and the bool result is all the caller gets
        /// back. Nothing here turns a false result into an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65554)]
        virtual public extern bool SetName([MarshalAs(UnmanagedType.BStr)][In] string lpszName);

        /// <summary>
        /// Both times are passed as strings, not DateTime values, so any parsing or format rule
        /// belongs to the COM object. The arguments are positional, start first, and swapping them
        /// is not caught on the managed side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65555)]
        virtual public extern bool SetTimeRange([MarshalAs(UnmanagedType.BStr)][In] string lpszStartTime, [MarshalAs(UnmanagedType.BStr)][In] string lpszEndTime);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65556)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern IDualMultiState GetMultiState();

        /// <summary>
        /// Takes and returns raw IDispatch pointers typed as object. The argument is therefore not
        /// checked against IDualMultiState at compile time, unlike the typed results of
        /// GetMultiState and CreateMultiState.
        /// </summary>
        [DispId(65557)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        virtual public extern object SetMultiState([MarshalAs(UnmanagedType.IDispatch)][In] object idisp);

        [DispId(65558)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern bool MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65559)]
        virtual public extern bool DefineMSProperties();

        /// <summary>
        /// Both out parameters are VARIANTs filled by the COM call and handed back boxed as object,
        /// alongside the VARIANT result. Because they are declared out they need no initial values,
        /// which separates this method from the hidden _xGetValue.
        /// </summary>
        [DispId(65560)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        virtual public extern object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Returns a typed IDualMultiState interface for the given tag name string, whereas
        /// SetMultiState works with untyped dispatch pointers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65563)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern IDualMultiState CreateMultiState([MarshalAs(UnmanagedType.BStr)][In] string TagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65564)]
        virtual public extern bool Flip([In] pbFlipType FlipType);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65571)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern IDualConnectors GetConnectors();

        /// <summary>
        /// Marshaled as IUnknown, so the caller receives an untyped COM object and must cast it to
        /// a specific interface before use.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(65576)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern object GetPIValue();

        /// <summary>
        /// Takes and returns nothing, so any effect shows only in later reads of the object's
        /// state. Its DispId is much lower than the others here and must stay as the COM object
        /// defines it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        virtual public extern void CalcPath();

        /// <summary>
        /// The explicit IDualConnector_v3_015 implementations start here. None of these properties
        /// is visible on a ConnectorClass reference, so code must cast to reach them, for example
        /// ((IDualConnector_v3_015)c).BackgroundColor. Colors cross as plain int.
        /// </summary>
        extern int IDualConnector_v3_015.BackgroundColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern int IDualConnector_v3_015.FillColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern int IDualConnector_v3_015.LineColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Only a getter exists, so a different line style cannot be assigned through this
        /// property.
        /// </summary>
        extern IDualLineStyle IDualConnector_v3_015.LineStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualApplication IDualConnector_v3_015.Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern object IDualConnector_v3_015.Container
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern string IDualConnector_v3_015.EndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern IDualFont IDualConnector_v3_015.Font
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Read-write as a BSTR in both directions. SetName reports a bool result, while this
        /// setter returns nothing.
        /// </summary>
        extern string IDualConnector_v3_015.Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern object IDualConnector_v3_015.Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern int IDualConnector_v3_015.PtCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualConnector_v3_015.StartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern int IDualConnector_v3_015.Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualConnector_v3_015.IsMultiState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Each operation the class also exposes publicly is declared again here as an explicit
        /// interface member with its own extern binding. Changing one signature without the other
        /// lets the class and interface surfaces drift apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualConnector_v3_015.GetCapability([In] int lCapabilityID);

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern string IDualConnector_v3_015.GetTagName([In] int lTagNumber);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualConnector_v3_015._xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualConnector_v3_015.SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualConnector_v3_015.SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Top, left, height and width are hidden 16-bit short properties, so they cannot represent
        /// values outside -32768 to 32767. The order of get and set inside each block does not
        /// matter.
        /// </summary>
        extern short IDualConnector_v3_015._xTop
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern short IDualConnector_v3_015._xLeft
        {
            [param: In]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
        }

        extern short IDualConnector_v3_015._xHeight
        {
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
        }

        extern short IDualConnector_v3_015._xWidth
        {
            [param: In]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualConnector_v3_015.Selected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern IDualMultiState IDualConnector_v3_015.GetMultiState();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualConnector_v3_015.SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualConnector_v3_015.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualConnector_v3_015.DefineMSProperties();

        /// <summary>
        /// Follows the same out-VARIANT contract as the public GetValue, but is reachable only
        /// through the interface cast.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IDualConnector_v3_015.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Rotation is also a short and has the same 16-bit range as the hidden geometry
        /// properties.
        /// </summary>
        extern short IDualConnector_v3_015.Rotation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualConnector_v3_015.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualConnector_v3_015.Enabled
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern bool IDualConnector_v3_015.EnableScript
        {
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualConnector_v3_015.CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualConnector_v3_015.Flip([In] pbFlipType FlipType);

        extern string IDualConnector_v3_015.TypeModifier
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern IDualNamedValues IDualConnector_v3_015.NamedValues
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualLayers IDualConnector_v3_015.Layers
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualConnectionPoints IDualConnector_v3_015.ConnectionPoints
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern bool IDualConnector_v3_015.IsAttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualConnector_v3_015.IsConnected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualConnector_v3_015.GetConnectors();

        extern IDualSymbolAttachments IDualConnector_v3_015.SymbolAttachments
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualConnector_v3_015.IsAttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualSymbol IDualConnector_v3_015.AttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualSymbol IDualConnector_v3_015.AttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IDualConnector_v3_015.GetPIValue();

        /// <summary>
        /// FromConnection and ToConnection take and return connection-point interfaces.
        /// FromConnectionName and ToConnectionName further down are BSTR strings instead, and all
        /// four are settable.
        /// </summary>
        extern IDualConnectionPoint IDualConnector_v3_015.FromConnection
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern IDualConnectionPoint IDualConnector_v3_015.ToConnection
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The pbFlowDirection enum is marshaled as its integer value, so its members must keep the
        /// numbers the COM object expects.
        /// </summary>
        extern pbFlowDirection IDualConnector_v3_015.FlowDirection
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualConnector_v3_015.UserCalculate
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern Endpoints IDualConnector_v3_015.Endpoints
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualAttachments IDualConnector_v3_015.Attachments
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualConnector_v3_015.CalcPath();

        extern string IDualConnector_v3_015.FromConnectionName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern string IDualConnector_v3_015.ToConnectionName
        {
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Each event is extern, with no managed delegate field behind it. Adding or removing a
        /// handler is forwarded by the runtime to the COM connection point for the EConnector
        /// source interface, and the delegate type fixes the arguments the handler receives.
        /// </summary>
        public virtual extern event EConnector_ClickEventHandler Click;
        public virtual extern event EConnector_BeforeRightClickEventHandler BeforeRightClick;
        public virtual extern event EConnector_BeforeDoubleClickEventHandler BeforeDoubleClick;
        public virtual extern event EConnector_MoveEventHandler Move;
        public virtual extern event EConnector_BeforeDeleteEventHandler BeforeDelete;
        public virtual extern event EConnector_StateChangedEventHandler StateChanged;
        public virtual extern event EConnector_MouseOverEventHandler MouseOver;
        public virtual extern event EConnector_MouseOutEventHandler MouseOut;
        public virtual extern event EConnector_ToolTipTextEventHandler ToolTipText;
        /// <summary>
        /// TimeRangeChange shares part of its name with SetTimeRange, but nothing in this class
        /// links them, so whether that call raises the event is up to the COM object.
        /// </summary>
        public virtual extern event EConnector_TimeRangeChangeEventHandler TimeRangeChange;
    }
}
