/*
 * Declares managed views of COM event-pipe interfaces, so .NET code can call an unmanaged PISDK
 * object through runtime interop. IEventPipe2 groups the pipe's settings, the Take, Peek, TakeAll
 * and Put calls that move PIEventObject items, and the sign-up calls. IEventPipe3 repeats every
 * IEventPipe2 member in the same order and adds AddSignUp2. IEventPipeAccess has one property that
 * returns an EventPipe. No member has a managed body, so each call goes to the COM object behind
 * the wrapper, which means declaration order and DispIds must match that object's type library.
 */
namespace PISDK {
    /// <summary>
    /// ComImport means a COM object supplies this interface. Casting its runtime-callable wrapper
    /// to IEventPipe2 calls QueryInterface with the Guid below, and the cast throws
    /// InvalidCastException if the object does not support that IID. DefaultMember("Count") goes
    /// with DispId(0), the COM default-value dispatch ID, so late-bound default access resolves to
    /// Count on both sides.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("E4C14B6D-6F39-4071-BD4D-A366285C0262")]
    [System.Runtime.InteropServices.TypeLibType((short)4288)]
    [System.Reflection.DefaultMember("Count")]
    public interface IEventPipe2 : global::PISDK.EventPipe {
        
        /// <summary>
        /// Count has only a getter, so this view can read it but never assign it. DispId 0 appears
        /// on both the property and its accessor, and it must stay 0 to keep it the default member.
        /// </summary>
        [System.Runtime.InteropServices.DispId(0)]
        int Count {
            // InternalCall with no body means the runtime routes the call through the COM wrapper,
            // so no managed code runs here.
            [System.Runtime.InteropServices.DispId(0)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// MaxCount can be read and written, and it keeps DispId 1 for both accessors. Late-bound
        /// IDispatch callers find members by these numbers, so changing one breaks them.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        int MaxCount {
            [System.Runtime.InteropServices.DispId(1)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter's parameter is marked In, so the value goes to the COM object only and
            // nothing is copied back to the caller.
            [System.Runtime.InteropServices.DispId(1)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// Only the getter of NotifyThreshold carries TypeLibFunc((short)64), and the setter does
        /// not. Both describe the native member as declared, so keep them as they are.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        int NotifyThreshold {
            [System.Runtime.InteropServices.DispId(2)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc((short)64)]
            get;
            [System.Runtime.InteropServices.DispId(2)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// MaxNotifyFrequency is an int with the same getter and setter layout as NotifyThreshold,
        /// including the getter-only TypeLibFunc flag.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        int MaxNotifyFrequency {
            [System.Runtime.InteropServices.DispId(3)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc((short)64)]
            get;
            [System.Runtime.InteropServices.DispId(3)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// A bool on a COM interface is marshalled by default as VARIANT_BOOL. No MarshalAs here
        /// overrides that.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        bool SuppressOutOfOrder {
            [System.Runtime.InteropServices.DispId(4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc((short)64)]
            get;
            [System.Runtime.InteropServices.DispId(4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// Events is read-only, and it returns the EventPipeEvents interface pointer wrapped by the
        /// runtime. Its members are defined outside this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        global::PISDK.EventPipeEvents Events {
            [System.Runtime.InteropServices.DispId(5)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Take takes no arguments and returns one PIEventObject as an interface pointer. TakeAll
        /// returns an array and Peek takes an index, so these three are the pipe's read paths.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        global::PISDK.PIEventObject Take();
        
        /// <summary>
        /// Index is Optional with DefaultParameterValue(1), so a C# caller that leaves it out
        /// passes 1. The value goes in only.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        global::PISDK.PIEventObject Peek([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.DefaultParameterValue(1)] int Index);
        
        /// <summary>
        /// TakeAll returns System.Array with no MarshalAs, so default array marshalling applies.
        /// The signature does not fix the element type, so callers cast each element they read.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        System.Array TakeAll();
        
        /// <summary>
        /// Count is ref with both In and Out, so the caller's value goes in and whatever the COM
        /// object writes replaces the caller's variable. piEvents is ref but marked In only, so the
        /// array goes in and changes are not copied back. TypeLibFunc((short)64) here comes from
        /// the type library.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc((short)64)]
        void Put([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int Count, [System.Runtime.InteropServices.In()] ref System.Array piEvents);
        
        /// <summary>
        /// The NamedValues filter is passed as an interface pointer. The COM object receives a
        /// reference to the caller's object, not a marshalled copy of its values.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetFilter([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.NamedValues pFilter);
        
        /// <summary>
        /// The DispIds jump from 10 to 101 here and must stay as declared, because late-bound
        /// callers find these members by number. LastRetrievalTime is read-only and returns a
        /// PITime interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(101)]
        PITimeServer.PITime LastRetrievalTime {
            [System.Runtime.InteropServices.DispId(101)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// PipeType is read-only and returns the EventPipeTypeConstants enum, which is marshalled
        /// as its underlying integer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(102)]
        global::PISDK.EventPipeTypeConstants PipeType {
            [System.Runtime.InteropServices.DispId(102)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// RetrievalAttributes can be read and written. Both directions use interface-pointer
        /// marshalling.
        /// </summary>
        [System.Runtime.InteropServices.DispId(103)]
        PISDKCommon.NamedValues RetrievalAttributes {
            [System.Runtime.InteropServices.DispId(103)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
            // The setter marks its parameter both In and MarshalAs(Interface), so the assigned
            // NamedValues goes in as an interface pointer.
            [System.Runtime.InteropServices.DispId(103)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            set;
        }
        
        /// <summary>
        /// ListSignUps takes no input. It fills both arrays through out parameters, so their
        /// contents come only from the COM object, and the caller must supply two variables to
        /// receive them.
        /// </summary>
        [System.Runtime.InteropServices.DispId(104)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ListSignUps(out System.Array vtPrimary, out System.Array vtSecondary);
        
        /// <summary>
        /// Both arguments are object marshalled as UnmanagedType.Struct, so each crosses as a
        /// VARIANT. Any value the runtime can convert to a VARIANT may be passed. AddSignUp returns
        /// nothing, unlike AddSignUp2 on IEventPipe3.
        /// </summary>
        [System.Runtime.InteropServices.DispId(105)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AddSignUp([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vtPrimary, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vtSecondary);
        
        /// <summary>
        /// RemoveSignUp takes the same two VARIANT arguments as AddSignUp.
        /// </summary>
        [System.Runtime.InteropServices.DispId(106)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoveSignUp([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vtPrimary, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vtSecondary);
        
        /// <summary>
        /// PollInterval is a read-write int with DispId 107 on both accessors.
        /// </summary>
        [System.Runtime.InteropServices.DispId(107)]
        int PollInterval {
            [System.Runtime.InteropServices.DispId(107)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(107)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// Collecting is a read-write bool, marshalled by default like SuppressOutOfOrder.
        /// </summary>
        [System.Runtime.InteropServices.DispId(108)]
        bool Collecting {
            [System.Runtime.InteropServices.DispId(108)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(108)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// PreventPipeOverflow is a method, not a property, so this view can set the flag but
        /// cannot read it back.
        /// </summary>
        [System.Runtime.InteropServices.DispId(109)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PreventPipeOverflow([System.Runtime.InteropServices.In()] bool bPreventOverflow);
    }
    
    /// <summary>
    /// IEventPipe3 derives from IEventPipe2, but interop builds a ComImport interface's vtable only
    /// from the members it declares itself. For that reason every IEventPipe2 member is declared
    /// again below, with new, in the same order, and AddSignUp2 comes last. Dropping or reordering
    /// any of them would shift AddSignUp2's slot and send calls to the wrong native method. The
    /// separate Guid makes a cast to this type query for a different IID.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Reflection.DefaultMember("Count")]
    [System.Runtime.InteropServices.Guid("30011E3B-E94C-4696-9590-48A9C8356C70")]
    [System.Runtime.InteropServices.TypeLibType((short)4288)]
    public interface IEventPipe3 : global::PISDK.IEventPipe2 {
        
        /// <summary>
        /// new hides the IEventPipe2 member. A call through an IEventPipe3 reference uses this
        /// interface's own slot, while a call through an IEventPipe2 reference uses that
        /// interface's slot. The DispIds match so late-bound calls reach the same member.
        /// </summary>
        [System.Runtime.InteropServices.DispId(0)]
        new int Count {
            [System.Runtime.InteropServices.DispId(0)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// As in IEventPipe2, MaxCount's setter marks its parameter In, so assignments flow only
        /// into the COM object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        new int MaxCount {
            [System.Runtime.InteropServices.DispId(1)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        [System.Runtime.InteropServices.DispId(2)]
        new int NotifyThreshold {
            [System.Runtime.InteropServices.DispId(2)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc((short)64)]
            get;
            [System.Runtime.InteropServices.DispId(2)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// The getter-only TypeLibFunc flags are kept exactly as in IEventPipe2, so the two
        /// declarations describe the same native members.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        new int MaxNotifyFrequency {
            [System.Runtime.InteropServices.DispId(3)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc((short)64)]
            get;
            [System.Runtime.InteropServices.DispId(3)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        [System.Runtime.InteropServices.DispId(4)]
        new bool SuppressOutOfOrder {
            [System.Runtime.InteropServices.DispId(4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.TypeLibFunc((short)64)]
            get;
            [System.Runtime.InteropServices.DispId(4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        [System.Runtime.InteropServices.DispId(5)]
        new global::PISDK.EventPipeEvents Events {
            [System.Runtime.InteropServices.DispId(5)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Take, Peek and TakeAll are declared again with the same return marshalling, so an
        /// IEventPipe3 caller reads events through the same paths.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        new global::PISDK.PIEventObject Take();
        
        /// <summary>
        /// Index keeps the same Optional default of 1, so leaving it out through either interface
        /// passes the same value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        new global::PISDK.PIEventObject Peek([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.DefaultParameterValue(1)] int Index);
        
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new System.Array TakeAll();
        
        /// <summary>
        /// Put keeps In and Out on Count and In only on piEvents, matching IEventPipe2, so values
        /// flow the same way through either interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc((short)64)]
        new void Put([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int Count, [System.Runtime.InteropServices.In()] ref System.Array piEvents);
        
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void SetFilter([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.NamedValues pFilter);
        
        /// <summary>
        /// The jump from DispId 10 to 101 is kept exactly as in IEventPipe2, because late-bound
        /// callers find members by these numbers.
        /// </summary>
        [System.Runtime.InteropServices.DispId(101)]
        new PITimeServer.PITime LastRetrievalTime {
            [System.Runtime.InteropServices.DispId(101)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(102)]
        new global::PISDK.EventPipeTypeConstants PipeType {
            [System.Runtime.InteropServices.DispId(102)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispId(103)]
        new PISDKCommon.NamedValues RetrievalAttributes {
            [System.Runtime.InteropServices.DispId(103)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
            [System.Runtime.InteropServices.DispId(103)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            set;
        }
        
        /// <summary>
        /// The sign-up methods keep their relative order, because their vtable slots come from this
        /// order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(104)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void ListSignUps(out System.Array vtPrimary, out System.Array vtSecondary);
        
        [System.Runtime.InteropServices.DispId(105)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void AddSignUp([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vtPrimary, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vtSecondary);
        
        [System.Runtime.InteropServices.DispId(106)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void RemoveSignUp([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vtPrimary, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vtSecondary);
        
        [System.Runtime.InteropServices.DispId(107)]
        new int PollInterval {
            [System.Runtime.InteropServices.DispId(107)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(107)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        [System.Runtime.InteropServices.DispId(108)]
        new bool Collecting {
            [System.Runtime.InteropServices.DispId(108)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(108)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// PreventPipeOverflow is the last member carried over, so AddSignUp2 comes directly after
        /// it in the vtable.
        /// </summary>
        [System.Runtime.InteropServices.DispId(109)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void PreventPipeOverflow([System.Runtime.InteropServices.In()] bool bPreventOverflow);
        
        /// <summary>
        /// AddSignUp2 takes the same two VARIANT arguments as AddSignUp but returns a PIErrors
        /// interface instead of nothing. Its DispId of 115 is used by no other member in this file.
        /// It is the only member declared here that IEventPipe2 lacks.
        /// </summary>
        [System.Runtime.InteropServices.DispId(115)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        PISDKCommon.PIErrors AddSignUp2([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vtPrimary, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vtSecondary);
    }
    
    /// <summary>
    /// IEventPipeAccess stands alone and derives from neither pipe interface. Its TypeLibType and
    /// InterfaceType values differ from the pipe interfaces, and they must match the native
    /// declaration for calls through it to bind.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("8371E1AB-03EE-4ACC-80FE-90169948F3D3")]
    [System.Runtime.InteropServices.TypeLibType((short)384)]
    [System.Runtime.InteropServices.InterfaceType((short)1)]
    public interface IEventPipeAccess {
        
        /// <summary>
        /// Unlike the other members, the getter carries no DispId of its own, only the
        /// property-level DispId(1). It returns the EventPipe as an interface pointer, and casting
        /// the result to IEventPipe2 or IEventPipe3 succeeds only if the object answers
        /// QueryInterface for that Guid.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        global::PISDK.EventPipe EventPipe {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
    }
}
