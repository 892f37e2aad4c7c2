/*
 * Typed managed declarations of COM dual interfaces for a dataset object and the collection that
 * holds it. The runtime supplies every member body, so these declarations fix only the call shape:
 * interface identity, slot order, dispatch IDs and how each argument is marshaled. A caller gets a
 * dataset from a collection through Item, GetDataset or Add. It then reads or sets the dataset's
 * properties and calls Refresh or its update methods.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


///
/// PBSymLib.cs
///
/// Positional representation of the "raw" types in the Builders library.
/// These types are taken from the Builders type library via TlbImp.
///
/// Care should be taken in using these raw types in other libraries; i.e. they should never
/// leak out into the details of other libraries. These provide all of the methods that can be used
/// on the dispinterfaces, but are typed.


namespace PBSymLib
{
    /// <summary>
    /// The GUID is the interface ID the runtime requests from the COM object when a reference is
    /// cast to this type. The dual and dispatchable flags let members be reached both through
    /// vtable slots and through IDispatch by their DispId values.
    /// </summary>
    [TypeLibType((short)((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual) | TypeLibTypeFlags.FDispatchable))]
    [ComImport()]
    [Guid("469E9236-0F15-4EAA-A296-35D692D0979A")]
    public interface IDualDataset_v3_6 : IDualDataset_v3_2
    {
        /// <summary>
        /// Vtable calls go by member position, so the order of these declarations is part of the
        /// contract. Reordering or inserting members would send calls to the wrong slots.
        /// </summary>
        [DispId(131073)]
        IDualApplication Application { [DispId(131073)] [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        [DispId(131074)]
        IDualDatasets Parent { [DispId(131074)] [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        [DispId(131075)]
        string Name {
            [DispId(131075)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The hidden flag keeps this setter out of type-library browsers but leaves it
            // callable. The new name crosses as a BSTR.
            [DispId(131075)]
            [TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(131076)]
        string Description {
            [DispId(131076)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(131076)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(131077)]
        bool Stepped {
            [DispId(131077)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(131077)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(131078)]
        int RefreshInterval {
            [DispId(131078)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(131078)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(131079)]
        bool Visible {
            [DispId(131079)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(131079)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Comes back as a raw IDispatch object, not a typed interface, so callers must cast it or
        /// late-bind it themselves.
        /// </summary>
        [DispId(1)]
        object DatasetProvider { [DispId(1)] [TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))] [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        [DispId(2)]
        IDualDataPoints DataPoints { [DispId(2)] [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// None of these members opt out of HRESULT translation, so a failing HRESULT from the COM
        /// object surfaces here as a COMException.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Refresh();
        
        /// <summary>
        /// A hidden member that hands the object an ADO recordset together with the data point the
        /// record belongs to.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
        void UpdateData([In(), MarshalAs(UnmanagedType.Interface)] ADODB.Recordset RecordData, [In(), MarshalAs(UnmanagedType.Interface)] IDualDataPoint DataPoint);
        
        [DispId(131080)]
        int Type { [DispId(131080)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        [DispId(131081)]
        IDualPlaceholders Placeholders { [DispId(131081)] [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        [DispId(131082)]
        IDualColumns Columns { [DispId(131082)] [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Produces two results: the boolean return value, and an error string sent back as a BSTR
        /// through the out parameter.
        /// </summary>
        [DispId(131084)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool get_Valid([MarshalAs(UnmanagedType.BStr)] out string bstrError);
        
        /// <summary>
        /// The name crosses as a BSTR; the meaning of the returned int is decided by the COM
        /// object.
        /// </summary>
        [DispId(131083)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Copy([In(), MarshalAs(UnmanagedType.BStr)] string Name);
        
        /// <summary>
        /// The reference is passed in and out, so after the call the caller's variable may hold a
        /// different object set by the COM side.
        /// </summary>
        [DispId(131085)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UsedBy([In(), Out(), MarshalAs(UnmanagedType.Interface)] ref IDualSymbols UsedBy);
        
        /// <summary>
        /// The values argument travels as a plain IUnknown pointer, so the declaration accepts any
        /// COM object; the expected shape is set by the implementation.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PISDKUpdateData([In(), MarshalAs(UnmanagedType.IUnknown)] object values, [In(), MarshalAs(UnmanagedType.Interface)] IDualDataPoint DataPoint);
        
        /// <summary>
        /// Like DatasetProvider, this comes back untyped, here as IUnknown, and needs a cast to a
        /// known interface before use.
        /// </summary>
        [DispId(131086)]
        object ClockSource { [DispId(131086)] [return: MarshalAs(UnmanagedType.IUnknown)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }
    
    /// <summary>
    /// Item is the default member, matching its DispId 0, so late-bound code that indexes the
    /// collection without a member name reaches Item.
    /// </summary>
    [TypeLibType((short)((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual) | TypeLibTypeFlags.FDispatchable))]
    [ComImport()]
    [Guid("C98C5E50-0028-4678-9187-966D56F7FBB1")]
    [DefaultMember("Item")]
    public interface IDualDatasets : IDualDatasets_v2_1
    {
        /// <summary>
        /// These members repeat IDualDatasets_v2_1 in the same order and with the same DispIds. The
        /// runtime does not place an inherited ComImport interface's members into a derived vtable,
        /// and this repetition puts Add, GetDataset and SetDataset in the slots after them.
        /// </summary>
        [DispId(65537)]
        IDualApplication Application { [DispId(65537)] [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        [DispId(65538)]
        int Count { [DispId(65538)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        [DispId(65539)]
        object Parent { [DispId(65539)] [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Default values apply only where a caller omits arguments. For example, a C# call with
        /// just a name and a provider sends Step true, Interval 0 and Visible true.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualDataset _xAdd([In(), MarshalAs(UnmanagedType.BStr)] string Name, [In(), MarshalAs(UnmanagedType.IUnknown)] object DataProvider, [In()] bool Step = true, [In()] int Interval = 0, [In()] bool Visible = true);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In(), MarshalAs(UnmanagedType.Struct)] object vArg);
        
        /// <summary>
        /// The selector is marshaled as a VARIANT, so the caller's object chooses the variant type
        /// and the COM side decides which types it accepts.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualDataset Item([In(), MarshalAs(UnmanagedType.Struct)] object vSelector);
        
        /// <summary>
        /// DispId -4 is the standard enumerator ID. The custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, which lets foreach walk the collection.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Differs from _xAdd by a trailing Type argument that defaults to 3. Each optional
        /// argument is filled in on its own, so named arguments can set any subset.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualDataset Add([In(), MarshalAs(UnmanagedType.BStr)] string Name, [In(), MarshalAs(UnmanagedType.IUnknown)] object DataProvider, [In()] bool Step = true, [In()] int Interval = 0, [In()] bool Visible = true, [In()] int Type = 3);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualDataset GetDataset([In(), MarshalAs(UnmanagedType.Struct)] object vSelector);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDataset([In(), MarshalAs(UnmanagedType.Interface)] IDualDataset Dataset);
    }
    
    /// <summary>
    /// Deriving from IEnumerable lets managed code treat the collection as enumerable; the
    /// GetEnumerator declared below supplies that member.
    /// </summary>
    [TypeLibType((short)((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual) | TypeLibTypeFlags.FDispatchable))]
    [ComImport()]
    [DefaultMember("Item")]
    [Guid("A9B387F0-120B-11D3-B094-00104B2D6CEE")]
    public interface IDualDatasets_v2_1 : System.Collections.IEnumerable
    {
        [DispId(65537)]
        IDualApplication Application { [DispId(65537)] [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        [DispId(65538)]
        int Count { [DispId(65538)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        [DispId(65539)]
        object Parent { [DispId(65539)] [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualDataset _xAdd([In(), MarshalAs(UnmanagedType.BStr)] string Name, [In(), MarshalAs(UnmanagedType.IUnknown)] object DataProvider, [In()] bool Step = true, [In()] int Interval = 0, [In()] bool Visible = true);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In(), MarshalAs(UnmanagedType.Struct)] object vArg);
        
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualDataset Item([In(), MarshalAs(UnmanagedType.Struct)] object vSelector);
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
    }
}
