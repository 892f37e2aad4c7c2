/*
 * Declares managed views of native COM interfaces for a transfer-record database, a single
 * timestamped value, a value's attribute flags and a collection of values, so managed code can
 * call objects the native SDK creates. No member has a managed body: each is an InternalCall stub.
 * The runtime turns every call either into a vtable call, whose slot comes from declaration order,
 * or into a late-bound IDispatch call by DispId. A derived interface gets none of its base's slots
 * automatically, so inherited members are listed again in full before any added member. The types
 * connect only through their signatures: the collection returns PIValue items, PIValue returns
 * NamedValues and PITime objects, and the database returns record lists. No state lives on the
 * managed side, and every value is held by the native object behind the runtime callable wrapper.
 */
namespace PISDK {


    /// <summary>
    /// Member order in a ComImport interface fixes the vtable slot order. Every inherited member is
    /// declared again with 'new' so that the derived interface lays out the base slots first.
    /// Reordering, removing or inserting a member here shifts later slots and calls the wrong
    /// native method. TypeLibType 4288 is FDual, FNonExtensible and FDispatchable together.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4288)))]
    [System.Runtime.InteropServices.GuidAttribute("0E68CF0D-B9DC-4846-9CA9-DDD1667D8CAD")]
    public interface IPITransferRecordDB2 : PITransferRecordDB {
        
        /// <summary>
        /// The DispIds 1 to 9 match the base interface's dispatch ids. Late-bound callers resolve
        /// by these numbers, so they must stay unchanged when members are redeclared.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::PISDK.PITransferRecord Add(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pSource, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pDestination, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varStartTime, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varEndTime);
        
        /// <summary>
        /// The record passed here must be a COM object the SDK handed out. A managed implementation
        /// of the interface is marshalled as a COM-callable wrapper instead.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void Remove(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::PISDK.PITransferRecord pTransferRecord);
        
        /// <summary>
        /// PITransferRecordSearch takes zero-based slot 9, after IUnknown's slots 0 to 2,
        /// IDispatch's slots 3 to 6, Add in 7 and Remove in 8. When a mask string is left out, the
        /// C# compiler writes its default "*" into the call, so the native side receives that
        /// string and not a missing VARIANT. The three trailing unique-ID VARIANTs have no default
        /// and arrive as missing VARIANTs when omitted. Because pAsynchStatus sits between the
        /// masks and the IDs, passing only an ID needs a named argument.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::PISDK.PITransferRecordList PITransferRecordSearch(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varSearchStartTime, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varSearchEndTime, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.DefaultParameterValueAttribute("*")]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrSourceBatchIDMask, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.DefaultParameterValueAttribute("*")]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrSourceProductMask, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.DefaultParameterValueAttribute("*")]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrDestinationBatchIDMask, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.DefaultParameterValueAttribute("*")]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrDestinationProductMask, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus pAsynchStatus, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varTransferRecordUniqueID, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varSourceUniqueID, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varDestinationUniqueID);
        
        /// <summary>
        /// GetTransferRecordsByItemUID returns nothing and hands back two lists, one for source and
        /// one for destination, through Out-only parameters. Whatever the caller's variables held
        /// beforehand is therefore never sent. Both search times are required VARIANTs. The item ID
        /// comes last, after the optional pAsynchStatus, so a caller who filters by ID without a
        /// status object must name varItemUniqueID or pass null in the status position. This member
        /// takes zero-based slot 10.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void GetTransferRecordsByItemUID(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varSearchStartTime, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varSearchEndTime, 
                        [System.Runtime.InteropServices.OutAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out global::PISDK.PITransferRecordList hSourceList, 
                        [System.Runtime.InteropServices.OutAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out global::PISDK.PITransferRecordList hDestinationList, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus pAsynchStatus, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varItemUniqueID);
        
        /// <summary>
        /// This property has no 'new' modifier, although its DispId lies in the base range. It
        /// still has to keep this position, because slot order is what native calls use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        global::PISDK.PIBatchDB Database {
            // The getter repeats DispId 5 from the property, and the two should be kept equal when
            // edited. With only a getter, Database is read-only from managed code and fills a
            // single slot, zero-based 11, between GetTransferRecordsByItemUID and Server.
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Server is read-only, like Database, and its one getter fills zero-based slot 12. It must
        /// stay between Database and Search, or Search and every later member would answer from the
        /// wrong native method.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        global::PISDK.Server Server {
            // MarshalAs Interface makes the returned pointer come back as the declared Server
            // interface inside a runtime callable wrapper. A null pointer from the native side
            // gives a null reference.
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// bstrQuery is passed to the server as a BSTR. The pAsynchStatus default of null makes the
        /// call synchronous.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::PISDK.PITransferRecordList Search(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrQuery, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus pAsynchStatus);
        
        /// <summary>
        /// EventPipe is declared without 'new', yet its single getter still fills zero-based slot
        /// 14. Moving it would shift AttributeName and AddWithGUID by one slot each.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        global::PISDK.EventPipe EventPipe {
            // Each read is a fresh native call that returns an EventPipe interface pointer, and
            // nothing in this declaration caches the result between reads.
            [System.Runtime.InteropServices.DispIdAttribute(8)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// AttributeName takes a ModuleBatchDBAttributeConstants value, which reaches native code
        /// as its underlying integer. It returns a BSTR that the marshaller turns into a managed
        /// string and frees. As the last inherited member it takes zero-based slot 15, so
        /// AddWithGUID follows in slot 16.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new string AttributeName(
                        [System.Runtime.InteropServices.InAttribute()] global::PISDK.ModuleBatchDBAttributeConstants mbaType);
        
        /// <summary>
        /// DispId 101 starts the members that are not in the base interface, so they occupy the
        /// vtable slots after all the inherited ones. varGUID is optional, and when it is omitted
        /// it is marshalled as a missing VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(101)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        global::PISDK.PITransferRecord AddWithGUID(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pSource, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pDestination, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varStartTime, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varEndTime, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varGUID);
    }


    /// <summary>
    /// DefaultMember "Value" marks DispId 0 as the default member. Late-bound code that reads or
    /// assigns the object itself therefore reaches Value.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4288)))]
    [System.Runtime.InteropServices.GuidAttribute("1E899B3B-2CC3-4729-A34F-E824A649450D")]
    [System.Reflection.DefaultMemberAttribute("Value")]
    public interface IPIValue2 : _PIValue {
        
        /// <summary>
        /// Value is a VARIANT, so the stored type comes from whatever the caller assigns.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        new object Value {
            // Reading Value turns the returned VARIANT into a managed object according to its type
            // tag. For example, VT_R8 comes back as double, VT_I4 as int, VT_BSTR as string and
            // VT_EMPTY as null, so callers must test or convert the result instead of casting to
            // one fixed type.
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // Assigning Value packs the managed object into a VARIANT by its runtime type: an int
            // 5 goes as VT_I4, 5.0 as VT_R8 and null as VT_EMPTY. Getter and setter take
            // zero-based slots 7 and 8 in IPIValue2.
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            set;
        }
        
        /// <summary>
        /// The setter takes a PITime interface, not a VARIANT. To set the timestamp, the caller
        /// needs a PITime object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        new PITimeServer.PITime TimeStamp {
            // The getter returns a PITime interface pointer wrapped for managed use, or null when
            // the native side returns a null pointer. It fills zero-based slot 9.
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter sends the interface pointer of the PITime passed in, so assigning null
            // sends a null pointer. It fills zero-based slot 10.
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            set;
        }
        
        /// <summary>
        /// ValueAttributes is a read-write NamedValues reference at DispId 2. Its getter and setter
        /// fill zero-based slots 11 and 12.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        new PISDKCommon.NamedValues ValueAttributes {
            // The getter returns the NamedValues interface through a runtime callable wrapper, so
            // calls made on it reach the native collection the pointer refers to, not a managed
            // copy.
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter passes a whole NamedValues pointer as an In parameter. Through this
            // property a caller can only swap the collection reference; it cannot replace a single
            // entry.
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            set;
        }
        
        /// <summary>
        /// IsGood takes no arguments and fills zero-based slot 13. Its bool return has no
        /// MarshalAs, so the interop default for COM interface methods, VARIANT_BOOL, applies.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new bool IsGood();
        
        /// <summary>
        /// The return type is the coclass interface PIValue, not IPIValue2. A cast is needed to
        /// reach the members of this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::PISDK.PIValue Clone();
        
        /// <summary>
        /// DispId 10 leaves a gap after 4 in the dispatch ids. The vtable still follows declaration
        /// order, whatever the ids are.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::PISDK.PointValue MakePointValue(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::PISDK.PIPoint pPIPoint);
    }


    /// <summary>
    /// IPIValue3 must repeat all the IPIValue2 members in the same order before its own member.
    /// Otherwise SetSystemState would take the wrong vtable slot.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("9DC2D931-16ED-4475-BC4B-528AA1ACEE52")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4288)))]
    [System.Reflection.DefaultMemberAttribute("Value")]
    public interface IPIValue3 : IPIValue2 {
        
        /// <summary>
        /// Value is the first member IPIValue3 redeclares. It keeps zero-based slots 7 and 8 as in
        /// IPIValue2, and its DispId 0 matches the DefaultMember named on this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        new object Value {
            // The getter converts the VARIANT to a managed object in the same way as IPIValue2's
            // getter, because the declaration and marshalling are identical.
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter has to keep the same In and Struct marshalling as IPIValue2's setter. A
            // different MarshalAs would send a different native type into the same slot position.
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            set;
        }
        
        /// <summary>
        /// TimeStamp is redeclared in the same place, zero-based slots 9 and 10, so every slot
        /// after it stays aligned with IPIValue2.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        new PITimeServer.PITime TimeStamp {
            // The getter returns a wrapped PITime pointer, matching IPIValue2's declaration member
            // for member.
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter takes a PITime pointer, and passing null sends a null pointer, as in
            // IPIValue2.
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            set;
        }
        
        /// <summary>
        /// ValueAttributes keeps zero-based slots 11 and 12 here as well.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        new PISDKCommon.NamedValues ValueAttributes {
            // The getter returns the NamedValues pointer wrapped for managed calls.
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter passes the NamedValues pointer In only, so nothing is copied back to the
            // caller.
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            set;
        }
        
        /// <summary>
        /// IsGood stays at zero-based slot 13, with the same default bool marshalling as in
        /// IPIValue2.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new bool IsGood();
        
        /// <summary>
        /// Clone stays at slot 14 and still returns the PIValue interface. Reaching SetSystemState
        /// on the clone therefore needs a cast to IPIValue3.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::PISDK.PIValue Clone();
        
        /// <summary>
        /// MakePointValue is the last inherited member, at zero-based slot 15. The full count runs
        /// IUnknown 0 to 2, IDispatch 3 to 6, Value 7 and 8, TimeStamp 9 and 10, ValueAttributes 11
        /// and 12, IsGood 13, Clone 14 and MakePointValue 15, so SetSystemState lands in slot 16.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::PISDK.PointValue MakePointValue(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::PISDK.PIPoint pPIPoint);
        
        /// <summary>
        /// DispId 20 is the only member added beyond IPIValue2. When Name is omitted it is passed
        /// as an empty BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetSystemState(
                        [System.Runtime.InteropServices.InAttribute()] int lCode, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute("")]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
    }


    /// <summary>
    /// InterfaceType 1 makes this an IUnknown-only interface, so the order of members alone decides
    /// the native calls. The DispIds do not affect early-bound calls here.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(1)))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(384)))]
    [System.Runtime.InteropServices.GuidAttribute("FE2168C5-06DE-4B72-8974-34E378209DD9")]
    [System.Reflection.DefaultMemberAttribute("Flags")]
    public interface IPIValueAttribute {
        
        /// <summary>
        /// Flags has only a getter. The individual quality bits are read through the bool
        /// properties below.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        int Flags {
            // Flags is the DefaultMember of this interface, at DispId 0. With no IDispatch slots,
            // counting starts at 3: Flags get 3, Questionable get 4 and set 5, Annotated 6,
            // Substituted 7, and Annotations get 8 and set 9. The int comes back as a plain 32-bit
            // value.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Questionable is the only flag with a setter. Annotated and Substituted can only be read.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        bool Questionable {
            // The Questionable getter returns bool under the default interop rule, because no
            // MarshalAs is given.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter fills zero-based slot 5. Adding a setter to Annotated or Substituted
            // would insert a slot and move every later one, including both Annotations accessors.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// Annotated is read-only and fills zero-based slot 6, directly after the Questionable
        /// setter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        bool Annotated {
            // The getter returns a bool under the default interop rule, and no MarshalAs overrides
            // it.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Substituted is read-only and fills zero-based slot 7, between Annotated and the
        /// Annotations getter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        bool Substituted {
            // As with the other flag getters, every read is a native call, and nothing in this
            // declaration caches it.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Annotations is a VARIANT. Its contents are whatever the native side stores, so callers
        /// should check the runtime type before use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        object Annotations {
            // The getter's Struct marshalling converts the VARIANT by its type tag, so an empty
            // annotation reads as null and a BSTR annotation reads as string.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter packs the managed object into a VARIANT by runtime type: a string goes as
            // VT_BSTR and null as VT_EMPTY. It is the last slot in this interface, zero-based 9.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            set;
        }
    }


    /// <summary>
    /// TypeLibType 4160 is FDual and FDispatchable without FNonExtensible. Late-bound callers may
    /// therefore reach dispatch members that are not listed here.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    [System.Runtime.InteropServices.GuidAttribute("085630C9-8AD6-44A0-AD05-FC0DFD7944B9")]
    public interface IPIValues2 : _PIValues {
        
        /// <summary>
        /// Count and the indexer carry no 'new' modifier, even though they sit in the base id
        /// range. They still hold their slots by position.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        int Count {
            // Count is declared before the indexer, so it takes zero-based slot 7 even though its
            // DispId 1 is higher than the indexer's 0. Throughout this interface, slot order and
            // DispId order differ.
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The index is an int passed straight to the native collection. Its base and the behaviour
        /// out of range are decided by the server, not by this binding.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        global::PISDK.PIValue this[
                    [System.Runtime.InteropServices.InAttribute()] int key] {
            // The indexer getter fills zero-based slot 8 and returns a wrapped PIValue pointer.
            // With DispId 0, the standard value id, late-bound code that indexes the collection
            // object reaches this member.
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// DispId -4 is the standard COM new-enum id. The custom marshaler wraps the returned
        /// IEnumVARIANT as a managed IEnumerator, so foreach works. TypeLibFunc 1 marks the member
        /// restricted, which hides it from late-bound browsers.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(1)))]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cus" +
            "tomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" +
            "")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Direction is read-write with an enum type, which crosses to and from native code as its
        /// underlying integer. Its getter and setter fill zero-based slots 10 and 11, after
        /// GetEnumerator in slot 9.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        global::PISDK.DirectionConstants Direction {
            // The getter returns whatever integer the native side holds. A number that matches no
            // named DirectionConstants member still comes back unchanged, because a C# enum
            // accepts any value of its underlying type.
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter passes any DirectionConstants value without a check, including a cast
            // integer that names no member.
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// ReadOnly has both a getter and a setter, in zero-based slots 12 and 13, so managed code
        /// can change the flag as well as read it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        bool ReadOnly {
            // The getter returns bool under the default interop marshalling, with no MarshalAs.
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter passes the bool In only. This declaration enforces nothing, so any effect
            // on later writes comes from the native object.
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// get_RecordSet is declared as a SpecialName method instead of a property, because the
        /// getter takes an argument. It returns a raw IUnknown that the caller must cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.CompilerServices.SpecialName()]
        new object get_RecordSet(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
        
        /// <summary>
        /// Add fills zero-based slot 15. TimeStamp and Value are VARIANTs, so any managed object
        /// the marshaller can pack may be passed. nvAttrs has no Optional attribute, so callers
        /// must supply it, and passing null sends a null pointer. The new item comes back as a
        /// PIValue.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::PISDK.PIValue Add(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object TimeStamp, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Value, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.NamedValues nvAttrs);
        
        /// <summary>
        /// ApplyFilter fills slot 16 and needs condition, Value, SampleType and FilterFlag. When
        /// omitted, Duplicates defaults to dcDupsOK and asynchStatus to null. The result is a
        /// PIValues reference, so the call yields a collection object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::PISDK.PIValues ApplyFilter(
                        [System.Runtime.InteropServices.InAttribute()] global::PISDK.ConditionalConstants condition, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Value, 
                        [System.Runtime.InteropServices.InAttribute()] global::PISDK.SampleTypeConstants SampleType, 
                        [System.Runtime.InteropServices.InAttribute()] global::PISDK.FilteredViewConstants FilterFlag, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute(global::PISDK.DuplicateConstants.dcDupsOK)] global::PISDK.DuplicateConstants Duplicates, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
        
        /// <summary>
        /// Copy fills slot 17 and requires bReplaceDuplicates, unlike Merge, whose
        /// ReplaceDuplicates defaults to true. Code moved from Merge to Copy must pass the flag
        /// explicitly. pvSource is sent as an interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::PISDK.PIValue Copy(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::PISDK.PIValue pvSource, 
                        [System.Runtime.InteropServices.InAttribute()] bool bReplaceDuplicates);
        
        /// <summary>
        /// CountInCondition takes the value before the condition, which is the reverse of the order
        /// in ApplyFilter and TimeInCondition. Swapping the arguments does not compile, because of
        /// their types.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int CountInCondition(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Value, 
                        [System.Runtime.InteropServices.InAttribute()] global::PISDK.ConditionalConstants ccCond, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
        
        /// <summary>
        /// Find fills zero-based slot 19. It takes one required VARIANT, OnOrAfter, and returns an
        /// int; it has no default and no out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new int Find(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object OnOrAfter);
        
        /// <summary>
        /// Merge fills slot 20 and takes another PIValues and a ReplaceDuplicates flag. When the
        /// flag is omitted, the compiler passes true.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void Merge(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::PISDK.PIValues pvsSource, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute(true)] bool ReplaceDuplicates);
        
        /// <summary>
        /// Summary fills slot 21 and returns one PIValue for the range from StartTime to EndTime,
        /// using the given SummaryType. CalcType defaults to cbTimeWeighted when omitted. Both
        /// times are VARIANTs, so their native type comes from the runtime type of the managed
        /// object passed.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::PISDK.PIValue Summary(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object StartTime, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object EndTime, 
                        [System.Runtime.InteropServices.InAttribute()] global::PISDK.ArchiveSummaryTypeConstants SummaryType, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute(global::PISDK.CalculationBasisConstants.cbTimeWeighted)] global::PISDK.CalculationBasisConstants CalcType, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
        
        /// <summary>
        /// TimeInCondition fills slot 22 and returns a double instead of an interface. Here
        /// condition comes before Value, as in ApplyFilter. SampleType is required, and only
        /// asynchStatus is optional.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new double TimeInCondition(
                        [System.Runtime.InteropServices.InAttribute()] global::PISDK.ConditionalConstants condition, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Value, 
                        [System.Runtime.InteropServices.InAttribute()] global::PISDK.SampleTypeConstants SampleType, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
        
        /// <summary>
        /// Load fills slot 23. Count travels separately from the three arrays, which are passed by
        /// reference, and this declaration makes no check that the array lengths agree with Count.
        /// The order is Values, Times, nvAttribs, while GetValueArrays returns Values, Times,
        /// Flags, so the third arrays of the two calls are not the same kind.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void Load(
                        [System.Runtime.InteropServices.InAttribute()] int Count, 
                        [System.Runtime.InteropServices.InAttribute()] ref System.Array Values, 
                        [System.Runtime.InteropServices.InAttribute()] ref System.Array Times, 
                        [System.Runtime.InteropServices.InAttribute()] ref System.Array nvAttribs);
        
        /// <summary>
        /// Insert fills slot 24 and adds one existing PIValue given as an interface pointer,
        /// returning nothing. Add, by contrast, builds the value from a time and a VARIANT and
        /// returns it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void Insert(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::PISDK.PIValue newValue);
        
        /// <summary>
        /// DispId 51 starts the members added beyond _PIValues. All three arrays are allocated by
        /// the native side and come back through out parameters.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(51)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetValueArrays(
                        [System.Runtime.InteropServices.OutAttribute()] out System.Array Values, 
                        [System.Runtime.InteropServices.OutAttribute()] out System.Array Times, 
                        [System.Runtime.InteropServices.OutAttribute()] out System.Array Flags);
        
        /// <summary>
        /// key uses the same indexing as the indexer. The annotation comes back as a VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(52)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetItemAnnotation(
                        [System.Runtime.InteropServices.InAttribute()] int key);
        
        /// <summary>
        /// Summaries is the last member, at zero-based slot 27. Compared with Summary it adds a
        /// SummaryDuration VARIANT and takes ArchiveSummariesTypeConstants instead of
        /// ArchiveSummaryTypeConstants, so a value of one enum does not compile in place of the
        /// other. It returns a NamedValues instead of a PIValue, and CalcType again defaults to
        /// cbTimeWeighted.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(53)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        PISDKCommon.NamedValues Summaries(
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object StartTime, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object EndTime, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object SummaryDuration, 
                        [System.Runtime.InteropServices.InAttribute()] global::PISDK.ArchiveSummariesTypeConstants SummaryType, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute(global::PISDK.CalculationBasisConstants.cbTimeWeighted)] global::PISDK.CalculationBasisConstants CalcType, 
                        [System.Runtime.InteropServices.InAttribute()]
                        [System.Runtime.InteropServices.OptionalAttribute()]
                        [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)]
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
    }
}
