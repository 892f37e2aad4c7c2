namespace PBSymLib {
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ADODB;
using stdole;
    
    
    /// <summary>
    /// Represents the IDualTrend_v3_3 interface.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("2B5FA4CD-05F8-403A-AD49-8E419D750EE0")]
    public interface IDualTrend_v3_3 : IDualTrend_v3_2 {
        
        /// <summary>
        /// Retrieves or sets the BackgroundColor property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10001)]
        int BackgroundColor {
            // Each accessor repeats the property's DispId, because a dual interface is called both
            // through the vtable and through IDispatch::Invoke. If the accessor and property ids
            // differ, late-bound scripts reach a different member than early-bound code does. The
            // order of members in this interface fixes the vtable slots, so never insert, move or
            // remove a member. Any change must match the type library exactly, or calls land on
            // the wrong slot.
            [DispId(0x10001)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The value travels only inward, which [In] marks. The runtime supplies the body
            // through the COM call stub, because the member is an InternalCall with no managed
            // code.
            [DispId(0x10001)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the FillColor property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10002)]
        int FillColor {
            // This has the same DispId and slot rules as BackgroundColor. The int is passed
            // through unchanged, and its colour encoding is defined by the COM server.
            [DispId(0x10002)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The setter is inbound only. Keep its DispId identical to the getter's.
            [DispId(0x10002)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the LineColor property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10003)]
        int LineColor {
            // The line colour getter has no side effects on the caller's side; it is a plain
            // vtable call.
            [DispId(0x10003)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The setter is inbound only, and the int is passed as given.
            [DispId(0x10003)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves the IDualLineStyle interface of the LineStyle object of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10004)]
        IDualLineStyle LineStyle {
            // The returned object is a COM interface pointer wrapped in a runtime callable
            // wrapper. Style changes go through that object, because this property has no setter.
            [DispId(0x10004)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Retrieves the IDualApplication interface of the Application object of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10005)]
        IDualApplication Application {
            // This returns the owning application as a typed interface, which gives early binding
            // through its vtable.
            [DispId(0x10005)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Retrieves the object of the Container object of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10006)]
        object Container {
            // The result is marshalled as IDispatch and arrives as a plain object. Callers must
            // cast it to a known interface or use late binding, because its concrete type is not
            // fixed here.
            [DispId(0x10006)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// Retrieves the EndTime property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10007)]
        string EndTime {
            // This is a read-only string marshalled as a BSTR. Change the range through
            // SetTimeRange or SetStartAndEndTime, because there is no setter. UTCEndTime gives the
            // same end as an OLE date double.
            [DispId(0x10007)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Retrieves the IDualFont interface of the Font object of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10008)]
        IDualFont Font {
            // The font is exposed only as an object. Change font attributes on that object,
            // because this property has no setter.
            [DispId(0x10008)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Retrieves or sets the Name property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10009)]
        string Name {
            // The name is returned as a BSTR, and the runtime converts it into a managed string.
            [DispId(0x10009)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // A null managed string is marshalled as a null BSTR, so a null name and an empty name
            // reach the server differently. SetName offers the same change with a bool result.
            [DispId(0x10009)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Retrieves the object of the Parent object of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x1000a)]
        object Parent {
            // Like Container, this comes back as IDispatch and needs a cast or late binding to
            // use.
            [DispId(0x1000a)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// Retrieves the PtCount property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x1000b)]
        int PtCount {
            // This is a read-only count with no setter through this interface.
            [DispId(0x1000b)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Retrieves the StartTime property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x1000c)]
        string StartTime {
            // This is the read-only start of the current range as a BSTR. UTCStartTime gives the
            // same start as an OLE date double.
            [DispId(0x1000c)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Retrieves the Type property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x1000d)]
        int Type {
            // This is a read-only int; its values are defined by the server.
            [DispId(0x1000d)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Retrieves the IsMultiState property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x1000e)]
        bool IsMultiState {
            // This is read-only; GetMultiState, SetMultiState, CreateMultiState and MakeStatic
            // change the multi-state configuration.
            [DispId(0x1000e)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Calls the GetCapability method of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x1000f)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In()] int lCapabilityID);
        
        /// <summary>
        /// Calls the GetTagName method of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10010)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In()] int lTagNumber);
        
        /// <summary>
        /// Calls the hidden _xGetValue method of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10011)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In()] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In()] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        
        /// <summary>
        /// Calls the SetName method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="lpszName">Parameter of type BSTR passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(0x10012)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In()] [MarshalAs(UnmanagedType.BStr)] string lpszName);
        
        /// <summary>
        /// Calls the SetTimeRange method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="lpszStartTime">Parameter of type BSTR passed over the interface as an unmanaged type.</param>
        /// <param name="lpszEndTime">Parameter of type BSTR passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(0x10013)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In()] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In()] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// Retrieves or sets the hidden short top position of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop {
            // This short position shares its value with Top but is typed short, so it can carry
            // only -32768 to 32767. A script that reads it for an element placed at 40000 gets a
            // value that does not fit. Use Top for anything that may leave that range. The getter
            // keeps its own DispId and hidden flag because late-bound callers resolve each
            // accessor by its DispId, not by the property name.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397625)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            // The value is marshalled in as a 16-bit short, so a caller with a wider int must
            // narrow it first. For example, (short)40000 becomes -25536 and places the element far
            // off the intended spot. The hidden flag only keeps this setter out of type browsers;
            // late-bound scripts can still call it by DispId.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397625)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the hidden short left position of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(-2147397624)]
        short _xLeft {
            // This is the short counterpart of Left, with the same -32768 to 32767 range. Callers
            // that need the full int range must go through Left instead.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397624)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            // The incoming short is range-limited, so any narrowing cast must happen before the
            // call. This member stays hidden in the type library but is still reachable by DispId.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397624)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the hidden short height of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(-2147397623)]
        short _xHeight {
            // This is the short counterpart of Height. A height above 32767 cannot be read back
            // through it, so use Height for large elements.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397623)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            // The setter takes a short, so heights above 32767 cannot be expressed here. Use
            // Height when the value may be larger.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397623)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the hidden short width of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(-2147397616)]
        short _xWidth {
            // This is the short counterpart of Width. Its DispId is not adjacent to the other
            // three hidden position members, so never derive one of these ids from another. Copy
            // each DispId exactly.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397616)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            // The setter takes a short, so widths above 32767 cannot be expressed here. Use Width
            // for the full int range.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397616)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the Selected property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(-2147397628)]
        bool Selected {
            // Selected uses a negative DispId like the other shared element members. The value
            // must be copied exactly, because a negative int here cannot be rebuilt from the
            // positive ids.
            [DispId(-2147397628)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The flag is a VARIANT_BOOL on the wire, which is the default for bool in COM
            // interface members. True is sent as -1, not as 1.
            [DispId(-2147397628)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the CurrentTrace property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(1)]
        short CurrentTrace {
            // The trace index is a short, so it can hold at most 32767 traces. TraceCount uses the
            // same type.
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The setter takes a short index. Its valid range is bounded by TraceCount on the
            // server side.
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves the ScaleMax property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(2)]
        object ScaleMax {
            // The scale limit comes back as a VARIANT and arrives as object. Its runtime type
            // depends on the server and may be any VARIANT type. Set both limits together through
            // SetTraceScale.
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        
        /// <summary>
        /// Retrieves the ScaleMin property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(3)]
        object ScaleMin {
            // This is the lower scale limit, returned as a VARIANT in the same way as ScaleMax.
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        
        /// <summary>
        /// Retrieves the TraceCount property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(4)]
        short TraceCount {
            // This is a short count that matches the type of CurrentTrace.
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Retrieves the TraceValuesCount property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(5)]
        int TraceValuesCount {
            // This is an int count, wider than TraceCount, because it counts values rather than
            // traces.
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Retrieves or sets the TrendTitle property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(6)]
        string TrendTitle {
            // The title is a BSTR read into a managed string.
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // A null title is marshalled as a null BSTR.
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Calls the AddTrace method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="lpszPointName">Parameter of type BSTR passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool AddTrace([In()] [MarshalAs(UnmanagedType.BStr)] string lpszPointName);
        
        /// <summary>
        /// Calls the hidden _xGetTraceValue method of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetTraceValue([In()] int nValueIndex, [In()] [MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In()] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        
        /// <summary>
        /// Calls the Maximize method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="bDoMaximize">Parameter of type VARIANT_BOOL passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Maximize([In()] bool bDoMaximize);
        
        /// <summary>
        /// Calls the RemoveTrace method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="nTraceNumber">Parameter of type short passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool RemoveTrace([In()] short nTraceNumber);
        
        /// <summary>
        /// Calls the SetTraceScale method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="vrLowerLimit">Parameter of type VARIANT passed over the interface as an unmanaged type.</param>
        /// <param name="vrUpperLimit">Parameter of type VARIANT passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTraceScale([In()] [MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In()] [MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);
        
        /// <summary>
        /// Calls the SetStartAndEndTime method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="lpszStartTime">Parameter of type BSTR passed over the interface as an unmanaged type.</param>
        /// <param name="lpszEndTime">Parameter of type BSTR passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetStartAndEndTime([In()] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In()] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// Retrieves or sets the CurrentCursor property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(13)]
        short CurrentCursor {
            // This is the short index of the active cursor, paired with CursorCount.
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The setter takes a short cursor index.
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the CursorTime property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(14)]
        string CursorTime {
            // This is the cursor time as a BSTR. CursorUTCTime carries the same position as an OLE
            // date double.
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // The time string is passed as a BSTR, and the server defines how it is parsed.
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Retrieves the CursorCount property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(15)]
        short CursorCount {
            // This is a read-only short count; AddCursor and RemoveCursor change it.
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Calls the AddCursor method of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddCursor();
        
        /// <summary>
        /// Calls the RemoveCursor method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="nCursorNumber">Parameter of type short passed over the interface as an unmanaged type.</param>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveCursor([In()] short nCursorNumber);
        
        /// <summary>
        /// Retrieves or sets the MultipleScales property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(18)]
        bool MultipleScales {
            // This is a VARIANT_BOOL flag.
            [DispId(18)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This is an inbound VARIANT_BOOL.
            [DispId(18)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Calls the GetMultiState method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(0x10014)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        
        /// <summary>
        /// Calls the SetMultiState method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="idisp">Parameter of type IDispatch* passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(0x10015)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In()] [MarshalAs(UnmanagedType.IDispatch)] object idisp);
        
        /// <summary>
        /// Calls the MakeStatic method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(0x10016)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool MakeStatic();
        
        /// <summary>
        /// Calls the DefineMSProperties method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(0x10017)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        
        /// <summary>
        /// Calls the GetValue method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="vrDate">Parameter of type VARIANT passed over the interface as an unmanaged type.</param>
        /// <param name="vrStatus">Parameter of type VARIANT passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(0x10018)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([Out()] [MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out()] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// Calls the GetFormat method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TrendFormat GetFormat();
        
        /// <summary>
        /// Calls the SetFormat method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="newFormat">Parameter of type TrendFormat passed over the interface as an unmanaged type.</param>
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFormat([In()] [MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat);
        
        /// <summary>
        /// Calls the GetTraceValue method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="nValueIndex">Parameter of type int passed over the interface as an unmanaged type.</param>
        /// <param name="vrTimeOfValue">Parameter of type VARIANT passed over the interface as an unmanaged type.</param>
        /// <param name="vrStatus">Parameter of type VARIANT passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetTraceValue([In()] int nValueIndex, [Out()] [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [Out()] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// Retrieves or sets the Rotation property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10019)]
        short Rotation {
            // The rotation is a short value.
            [DispId(0x10019)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The setter takes an inbound short.
            [DispId(0x10019)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the Visible property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(-2147397626)]
        bool Visible {
            // Visible is a shared element member with a negative DispId.
            [DispId(-2147397626)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This is an inbound VARIANT_BOOL, sent as -1 when true.
            [DispId(-2147397626)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the Enabled property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(-2147397627)]
        bool Enabled {
            // Enabled is a shared element member with a negative DispId that must stay exact.
            [DispId(-2147397627)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This is an inbound VARIANT_BOOL.
            [DispId(-2147397627)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the EnableScript property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x1001a)]
        bool EnableScript {
            // This is a VARIANT_BOOL flag.
            [DispId(0x1001a)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This is an inbound VARIANT_BOOL.
            [DispId(0x1001a)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Calls the CreateMultiState method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="TagName">Parameter of type BSTR passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(0x1001b)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In()] [MarshalAs(UnmanagedType.BStr)] string TagName);
        
        /// <summary>
        /// Calls the Flip method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="FlipType">Parameter of type pbFlipType passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(0x1001c)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Flip([In()] pbFlipType FlipType);
        
        /// <summary>
        /// Retrieves or sets the ScaleLogarithmic property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(22)]
        bool ScaleLogarithmic {
            // This is a VARIANT_BOOL flag for the scale mode.
            [DispId(22)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This is an inbound VARIANT_BOOL.
            [DispId(22)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves the IsMaximized property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(23)]
        bool IsMaximized {
            // This is read-only; Maximize changes this state.
            [DispId(23)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Retrieves the IDualDataPoint interface of the DataPoint object of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(24)]
        IDualDataPoint DataPoint {
            // The data point is returned as an interface. GetTraceIndex accepts such an object and
            // maps it to a short trace index.
            [DispId(24)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Calls the GetTraceIndex method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="pDualDataPoint">Parameter of type IDualDataPoint passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        short GetTraceIndex([In()] [MarshalAs(UnmanagedType.Interface)] IDualDataPoint pDualDataPoint);
        
        /// <summary>
        /// Retrieves or sets the TypeModifier property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x1001d)]
        string TypeModifier {
            // This is a BSTR string.
            [DispId(0x1001d)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // A null value is sent as a null BSTR.
            [DispId(0x1001d)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Retrieves the IDualNamedValues interface of the NamedValues object of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x1001e)]
        IDualNamedValues NamedValues {
            // This returns an object interface that has no setter.
            [DispId(0x1001e)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Retrieves the IDualLayers interface of the Layers object of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x1001f)]
        IDualLayers Layers {
            // This returns an object interface that has no setter.
            [DispId(0x1001f)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Retrieves the IDualConnectionPoints interface of the ConnectionPoints object of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10020)]
        IDualConnectionPoints ConnectionPoints {
            // This returns an object interface that has no setter.
            [DispId(0x10020)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Retrieves the IsAttachedToConnector property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10021)]
        bool IsAttachedToConnector {
            // This is a read-only flag. AttachedToConnector returns the related symbol.
            [DispId(0x10021)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Retrieves the IsConnected property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10022)]
        bool IsConnected {
            // This is a read-only flag.
            [DispId(0x10022)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Calls the GetConnectors method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(0x10023)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        
        /// <summary>
        /// Retrieves the IDualSymbolAttachments interface of the SymbolAttachments object of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10024)]
        IDualSymbolAttachments SymbolAttachments {
            // This returns an object interface that has no setter.
            [DispId(0x10024)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Retrieves the IsAttachedToSymbol property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10025)]
        bool IsAttachedToSymbol {
            // This is a read-only flag. AttachedToSymbol returns the related symbol.
            [DispId(0x10025)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Retrieves the IDualSymbol interface of the AttachedToSymbol object of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10026)]
        IDualSymbol AttachedToSymbol {
            // The symbol is returned as an interface.
            [DispId(0x10026)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Retrieves the IDualSymbol interface of the AttachedToConnector object of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10027)]
        IDualSymbol AttachedToConnector {
            // The return type is IDualSymbol even though the property refers to a connector.
            [DispId(0x10027)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Calls the GetPIValue method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(0x10028)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
        
        /// <summary>
        /// Retrieves or sets the ScaleFormat property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(26)]
        string ScaleFormat {
            // The format is a BSTR string.
            [DispId(26)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // A null value is sent as a null BSTR.
            [DispId(26)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the PlotTimeStyle property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(27)]
        pbPlotTimeStyle PlotTimeStyle {
            // The enum is marshalled as its underlying integer, so values outside pbPlotTimeStyle
            // still pass through unchecked.
            [DispId(27)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The setter takes an inbound enum value.
            [DispId(27)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves the ConfigStartTime property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(28)]
        string ConfigStartTime {
            // This is a read-only BSTR. It is separate from StartTime, and no setter is exposed
            // for it.
            [DispId(28)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Retrieves the ConfigEndTime property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(29)]
        string ConfigEndTime {
            // This is a read-only BSTR. It is separate from EndTime.
            [DispId(29)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Calls the SetTagName method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="lTagNumber">Parameter of type int passed over the interface as an unmanaged type.</param>
        /// <param name="NewTagName">Parameter of type BSTR passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTagName([In()] int lTagNumber, [In()] [MarshalAs(UnmanagedType.BStr)] string NewTagName);
        
        /// <summary>
        /// Calls the GetTracePIValue method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="lValueIndex">Parameter of type int passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetTracePIValue([In()] int lValueIndex);
        
        /// <summary>
        /// Retrieves or sets the Top property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(-2147397632)]
        int Top {
            // This is the int form of the position, with the full 32-bit range, unlike _xTop.
            [DispId(-2147397632)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This is an inbound int.
            [DispId(-2147397632)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the Left property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(-2147397631)]
        int Left {
            // This is the int form of the position, unlike _xLeft.
            [DispId(-2147397631)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This is an inbound int.
            [DispId(-2147397631)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the Height property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(-2147397630)]
        int Height {
            // This is the int form, unlike _xHeight.
            [DispId(-2147397630)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This is an inbound int.
            [DispId(-2147397630)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the Width property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(-2147397629)]
        int Width {
            // This is the int form, unlike _xWidth.
            [DispId(-2147397629)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This is an inbound int.
            [DispId(-2147397629)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the LinearRegression property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(32)]
        bool LinearRegression {
            // This is a VARIANT_BOOL flag.
            [DispId(32)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This is an inbound VARIANT_BOOL.
            [DispId(32)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the Orientation property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(33)]
        pbTrendORIENTATION Orientation {
            // The enum is marshalled as its underlying integer.
            [DispId(33)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This is an inbound enum value.
            [DispId(33)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the ShowTrace property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(34)]
        bool ShowTrace {
            // This is a VARIANT_BOOL flag.
            [DispId(34)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This is an inbound VARIANT_BOOL.
            [DispId(34)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Calls the AddTraceWithTagInfoType method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="lpszTagName">Parameter of type BSTR passed over the interface as an unmanaged type.</param>
        /// <param name="lType">Parameter of type pbTagInfoType passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool AddTraceWithTagInfoType([In()] [MarshalAs(UnmanagedType.BStr)] string lpszTagName, [In()] pbTagInfoType lType);
        
        /// <summary>
        /// Calls the SetTagNameWithTagInfoType method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="lTagNumber">Parameter of type int passed over the interface as an unmanaged type.</param>
        /// <param name="NewTagName">Parameter of type BSTR passed over the interface as an unmanaged type.</param>
        /// <param name="lType">Parameter of type pbTagInfoType passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTagNameWithTagInfoType([In()] int lTagNumber, [In()] [MarshalAs(UnmanagedType.BStr)] string NewTagName, [In()] pbTagInfoType lType);
        
        /// <summary>
        /// Calls the GetUTCTraceValue method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="nValueIndex">Parameter of type int passed over the interface as an unmanaged type.</param>
        /// <param name="dTimeOfValue">Parameter of type DATE passed over the interface as an unmanaged type.</param>
        /// <param name="vrStatus">Parameter of type VARIANT passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetUTCTraceValue([In()] int nValueIndex, [Out()] out double dTimeOfValue, [Out()] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// Retrieves or sets the CursorUTCTime property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(38)]
        double CursorUTCTime {
            // The value is an OLE Automation date, a double counting days from 30 December 1899.
            // For example, 1.5 is 31 December 1899 at 12:00. Convert it with DateTime.FromOADate.
            [DispId(38)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The setter takes an OLE date double. Build it with DateTime.ToOADate.
            [DispId(38)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Retrieves or sets the CanonicalNumberFormat property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(39)]
        string CanonicalNumberFormat {
            // The format is a BSTR string.
            [DispId(39)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // A null value is sent as a null BSTR.
            [DispId(39)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Retrieves the TagInfoType property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(40)]
        pbTagInfoType TagInfoType {
            // This is a read-only enum. ResolvedTagInfoType is a separate read-only value.
            [DispId(40)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Calls the GetResolvedTagName method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="lTagNumber">Parameter of type int passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(41)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetResolvedTagName([In()] int lTagNumber);
        
        /// <summary>
        /// Retrieves the ResolvedTagInfoType property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(42)]
        pbTagInfoType ResolvedTagInfoType {
            // This is read-only and is paired with GetResolvedTagName.
            [DispId(42)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Retrieves the UTCStartTime property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x10029)]
        double UTCStartTime {
            // This is an OLE date double and the numeric counterpart of StartTime; 2.0 is 1
            // January 1900.
            [DispId(0x10029)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Retrieves the UTCEndTime property of the IDualTrend_v3_3 interface.
        /// </summary>
        [DispId(0x1002a)]
        double UTCEndTime {
            // This is an OLE date double and the numeric counterpart of EndTime. SetUTCTimeRange
            // sets both ends together.
            [DispId(0x1002a)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Calls the SetUTCTimeRange method of the IDualTrend_v3_3 interface.
        /// </summary>
        /// <param name="dStartTime">Parameter of type DATE passed over the interface as an unmanaged type.</param>
        /// <param name="dEndTime">Parameter of type DATE passed over the interface as an unmanaged type.</param>
        /// <returns>Type returned over the interface as an unmanaged type.</returns>
        [DispId(0x1002b)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetUTCTimeRange([In()] double dStartTime, [In()] double dEndTime);
    }
}
