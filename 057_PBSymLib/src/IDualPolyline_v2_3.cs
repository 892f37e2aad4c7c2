/*
 * Declares how .NET code talks to a native polyline symbol object through COM, so callers can read
 * and set its colors, line style, name, time range, tag and multi-state settings and its on-screen
 * geometry. No managed code implements any member: each call goes through the runtime wrapper to
 * the native object. Strings cross as BSTR, plain objects as IDispatch or VARIANT, and interface
 * results come back as wrapped COM pointers. DispIds fall into a sequential block from 65537, a
 * group of negative ids and a lone id of 1 on Endpoints. Because this is a ComImport interface,
 * the order of members fixes the vtable slots used by early-bound calls, so members must not be
 * reordered, removed or inserted.
 */
namespace PBSymLib
{
    /// <summary>
    /// ComImport means the runtime never expects a managed implementation. Casting a COM object to
    /// this type makes the runtime query the object for the Guid below, and the cast throws
    /// InvalidCastException when the object does not support that interface.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.Guid("1E163A0B-4166-11D4-BDFA-00C04F396A09")]
    public interface IDualPolyline_v2_3 : IDualSymbol_v2_3
    {
        /// <summary>
        /// The property and both accessors carry the same DispId so late-bound and early-bound
        /// callers reach the same native property. The colors are plain 32-bit ints passed through
        /// unchanged, with no range check on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65537)]
        int BackgroundColor
        {
            // InternalCall means the runtime supplies the body and forwards the call to the native
            // object.
            [System.Runtime.InteropServices.DispId(65537)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            // The In attribute marks the value as flowing only to the native side; nothing is
            // copied back after the call.
            [System.Runtime.InteropServices.DispId(65537)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Fill color, also a raw int passed through as is; any value the caller supplies reaches
        /// the native object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65538)]
        int FillColor
        {
            [System.Runtime.InteropServices.DispId(65538)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            [System.Runtime.InteropServices.DispId(65538)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Same shape as the other color properties: a read/write int that uses the next DispId in
        /// the sequence.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65539)]
        int LineColor
        {
            [System.Runtime.InteropServices.DispId(65539)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            [System.Runtime.InteropServices.DispId(65539)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Read-only. The result is an interface pointer wrapped for managed use, so changing the
        /// line style means working on the returned object rather than assigning a new one here.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65540)]
        IDualLineStyle LineStyle
        {
            [System.Runtime.InteropServices.DispId(65540)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only interface pointer to the owning application object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65541)]
        IDualApplication Application
        {
            [System.Runtime.InteropServices.DispId(65541)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Marshaled as IDispatch, so the caller gets a late-bound object whose members can only be
        /// reached through dynamic or reflection calls.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65542)]
        object Container
        {
            [System.Runtime.InteropServices.DispId(65542)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only BSTR. The only setter shown for it is SetTimeRange, which sets it together
        /// with StartTime.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65543)]
        string EndTime
        {
            [System.Runtime.InteropServices.DispId(65543)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only. As with LineStyle, font changes go through the returned interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65544)]
        IDualFont Font
        {
            [System.Runtime.InteropServices.DispId(65544)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read/write BSTR, marshaled as BSTR in both directions. SetName below also sets the name
        /// but reports success as a bool, while this setter returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65545)]
        string Name
        {
            [System.Runtime.InteropServices.DispId(65545)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            // The value is marshaled as an input-only BSTR.
            [System.Runtime.InteropServices.DispId(65545)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Like Container, this comes back as a late-bound IDispatch object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65546)]
        object Parent
        {
            [System.Runtime.InteropServices.DispId(65546)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only point count. No setter exists, so the count can't be changed through this
        /// property.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65547)]
        int PtCount
        {
            [System.Runtime.InteropServices.DispId(65547)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only BSTR that pairs with EndTime; both are written together through SetTimeRange.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65548)]
        string StartTime
        {
            [System.Runtime.InteropServices.DispId(65548)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only int that the native object reports; nothing shown here gives meaning to its
        /// values.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65549)]
        int Type
        {
            [System.Runtime.InteropServices.DispId(65549)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only flag that sits beside the multi-state calls further down: GetMultiState,
        /// SetMultiState, CreateMultiState and DefineMSProperties.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65550)]
        bool IsMultiState
        {
            [System.Runtime.InteropServices.DispId(65550)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Takes an int capability id and returns a bool answer; the managed side does not check
        /// the id.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65551)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetCapability([System.Runtime.InteropServices.In()] int lCapabilityID);

        /// <summary>
        /// Takes an int tag number and returns the tag name as a BSTR converted to a managed
        /// string.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65552)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetTagName([System.Runtime.InteropServices.In()] int lTagNumber);

        /// <summary>
        /// Hidden from type library browsers by TypeLibFunc FHidden. Unlike GetValue, it takes the
        /// date and status as input VARIANTs (UnmanagedType.Struct means VARIANT) and returns the
        /// value as a VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65553)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object _xGetValue(
                    [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrDate,
                    [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrStatus);

        /// <summary>
        /// Sets the name through a method call rather than the Name setter, and returns a bool.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65554)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetName([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszName);

        /// <summary>
        /// Sets the start and end times in one call, each passed as an input-only BSTR. StartTime
        /// and EndTime are read-only, so this is the only way shown here to change them.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65555)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetTimeRange(
                    [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszStartTime,
                    [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// A hidden short property. Its negative DispId lies outside the sequential block, and each
        /// accessor repeats both the DispId and FHidden so that both stay hidden.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-2147397625)]
        short _xTop
        {
            [System.Runtime.InteropServices.DispId(-2147397625)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            [System.Runtime.InteropServices.DispId(-2147397625)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Same pattern as _xTop: a hidden short with a negative DispId that each accessor repeats.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-2147397624)]
        short _xLeft
        {
            [System.Runtime.InteropServices.DispId(-2147397624)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            [System.Runtime.InteropServices.DispId(-2147397624)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Same pattern as _xTop and _xLeft: a short value with a hidden getter and setter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-2147397623)]
        short _xHeight
        {
            [System.Runtime.InteropServices.DispId(-2147397623)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            [System.Runtime.InteropServices.DispId(-2147397623)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// The last of the four hidden short geometry properties. Its negative DispId does not
        /// follow straight on from _xHeight's.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-2147397616)]
        short _xWidth
        {
            [System.Runtime.InteropServices.DispId(-2147397616)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            [System.Runtime.InteropServices.DispId(-2147397616)]
            [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Shares the negative DispId range with the hidden geometry properties but has no FHidden
        /// flag, so browsers still show it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-2147397628)]
        bool Selected
        {
            [System.Runtime.InteropServices.DispId(-2147397628)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            [System.Runtime.InteropServices.DispId(-2147397628)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Returns the multi-state object as a wrapped interface pointer, typed as IDualMultiState.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65556)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IDualMultiState GetMultiState();

        /// <summary>
        /// Both the argument and the result cross as IDispatch, so the caller passes and receives
        /// late-bound objects instead of the typed IDualMultiState.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65557)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object SetMultiState([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object idisp);

        /// <summary>
        /// Takes no arguments and returns a bool from the native object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65558)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool MakeStatic();

        /// <summary>
        /// Takes no arguments and returns a bool. Its name ties it to the multi-state members
        /// around it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65559)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool DefineMSProperties();

        /// <summary>
        /// The date and status are out parameters, so the native side writes both VARIANTs and the
        /// runtime converts them to managed objects after the call. The value itself comes back as
        /// the return VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65560)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetValue(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrDate,
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Read/write short, so only values in the 16-bit signed range, -32768 to 32767, can be
        /// passed.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65561)]
        short Rotation
        {
            [System.Runtime.InteropServices.DispId(65561)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            [System.Runtime.InteropServices.DispId(65561)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Uses a negative DispId like Selected and Enabled, and is not hidden.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-2147397626)]
        bool Visible
        {
            [System.Runtime.InteropServices.DispId(-2147397626)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            [System.Runtime.InteropServices.DispId(-2147397626)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Read/write bool in the same negative DispId group as Visible and Selected.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-2147397627)]
        bool Enabled
        {
            [System.Runtime.InteropServices.DispId(-2147397627)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            [System.Runtime.InteropServices.DispId(-2147397627)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Read/write bool in the sequential DispId block.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65562)]
        bool EnableScript
        {
            [System.Runtime.InteropServices.DispId(65562)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            [System.Runtime.InteropServices.DispId(65562)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Takes the tag name as a BSTR and returns the new multi-state object typed as
        /// IDualMultiState, unlike SetMultiState, which works in IDispatch.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65563)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string TagName);

        /// <summary>
        /// The pbFlipType enum is passed as its underlying integer value, and the native side
        /// reports the outcome as a bool.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65564)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Flip([System.Runtime.InteropServices.In()] pbFlipType FlipType);

        /// <summary>
        /// The only member with DispId 1, separate from both other groups. It is read-only and
        /// returns an Endpoints interface pointer. As the last declared member, it takes the final
        /// vtable slot.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        Endpoints Endpoints
        {
            [System.Runtime.InteropServices.DispId(1)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}
