/*
 * Declares the managed view of a COM interface, identified by its GUID, that extends
 * _IGenericPIPoint and is called through vtable slots rather than IDispatch. Every member is
 * re-declared with new because a ComImport interface's vtable holds only the members it declares
 * itself, in declaration order. After the three IUnknown slots, FetchAttributes takes slot 3 and
 * Init2 takes slot 18, so reordering, removing or inserting a line sends calls to the wrong native
 * method. Results come back only through out parameters. A failing HRESULT surfaces as a managed
 * exception, since PreserveSig is not set.
 */
namespace PISDK
{
    /// <summary>
    /// ComImport means the runtime supplies no implementation; an object obtained from COM is cast
    /// to this interface, and the cast queries the native object for the GUID below.
    /// InterfaceIsIUnknown places the three IUnknown methods before the declared ones. The
    /// TypeLibType flags copy the type library's markings: fixed members, automation-compatible
    /// parameter types.
    /// </summary>
    [
      System.Runtime.InteropServices.ComImport(),
      System.Runtime.InteropServices.Guid("58FADE51-2D11-11D4-8556-00C04F45D1DA"),
      System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown),
      System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | 
              System.Runtime.InteropServices.TypeLibTypeFlags.FOleAutomation)
    ]
    public interface _IGenericPIPoint2 : _IGenericPIPoint
    {
        /// <summary>
        /// Slot 3, the first after QueryInterface, AddRef and Release. Both results are out
        /// parameters: an interface pointer wrapped as a NamedValues object, and a BSTR that the
        /// marshaller turns into a managed string and frees.
        /// </summary>
        new void FetchAttributes(
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                        System.Runtime.InteropServices.Out()] 
                        out PISDKCommon.NamedValues nvAttributes, 
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                        System.Runtime.InteropServices.Out()] 
                        out string className);
        
        /// <summary>
        /// Slot 4. One BSTR goes in and three values come back; the enum and the int are written by
        /// the native side through pointers and need no conversion beyond copying. Parameter types
        /// and order must match the native method exactly, since nothing checks them at the call.
        /// </summary>
        new void Init([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                  System.Runtime.InteropServices.In()] string Name, 
                  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                  System.Runtime.InteropServices.Out()] out string className, 
                  [System.Runtime.InteropServices.Out()] out PointTypeConstants ptType, 
                  [System.Runtime.InteropServices.Out()] out int ptID);
        
        /// <summary>
        /// Slot 5. UnmanagedType.Struct on an object parameter marshals it as a VARIANT, so vtNew
        /// can carry a boxed number, a string or a COM object, and the marshaller picks the
        /// matching VARIANT type from the runtime type of the value passed.
        /// </summary>
        new void ChangeAttribute([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                                  System.Runtime.InteropServices.In()] PointAttribute attrib, 
                                 [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), 
                                 System.Runtime.InteropServices.In()] object vtNew);
        
        /// <summary>
        /// Slot 6. The input collection is passed in as an interface pointer, and a separate
        /// collection comes back through nvErrors; callers should read the returned object rather
        /// than expect changes in attributeList.
        /// </summary>
        new void ModifyAttributes(
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                        System.Runtime.InteropServices.In()] 
                        PISDKCommon.NamedValues attributeList, 
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                        System.Runtime.InteropServices.Out()] 
                        out PISDKCommon.NamedValues nvErrors);
        
        /// <summary>
        /// Slot 7. The In and MarshalAs attributes appear in the reverse order from the other
        /// declarations; attribute order has no effect on marshalling.
        /// </summary>
        new void FetchSelectedAttributes(
                        [System.Runtime.InteropServices.In(), 
                        System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
                        PISDKCommon.NamedValues nvSelected, 
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                        System.Runtime.InteropServices.Out()] 
                        out PISDKCommon.NamedValues nvAttributes);
        
        /// <summary>
        /// Slot 8. The single result is an enum written through an out pointer.
        /// </summary>
        new void FetchPointType(
                    [System.Runtime.InteropServices.Out()] 
                    out PointTypeConstants ptType);
        
        /// <summary>
        /// Slot 9. Optional with DefaultParameterValue lets C# and late-bound callers omit
        /// lReserved and bReserved, in which case the declared defaults are marshalled as an int
        /// and a BSTR. Only lID must be supplied.
        /// </summary>
        new void LocalInit([System.Runtime.InteropServices.In()] int lID, 
                           [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Optional(), 
                           System.Runtime.InteropServices.DefaultParameterValue(0)] int lReserved, 
                           [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Optional(), 
                           System.Runtime.InteropServices.DefaultParameterValue(""), 
                           System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bReserved); 
        
        /// <summary>
        /// Slot 10. Retrieval settings go in as a NamedValues interface pointer, and the result
        /// comes back as a PIValue interface pointer.
        /// </summary>
        new void GetSnapshot([System.Runtime.InteropServices.In(), 
                             System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
                             PISDKCommon.NamedValues nvRetrievalAttributes, 
                             [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                             System.Runtime.InteropServices.Out()] out PIValue pvSnap);
        
        /// <summary>
        /// Slot 11. Mode is a plain int while the other choices are enums, so the compiler accepts
        /// any integer there. The three System.Array out parameters arrive as SAFEARRAYs converted
        /// to managed arrays; their element types come from the native side, so callers cast each
        /// element as they read it.
        /// </summary>
        new void ArcValues([System.Runtime.InteropServices.In(), 
                           System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
                           PISDKCommon.NamedValues nRetrievalAttributes, 
                           [System.Runtime.InteropServices.In()] int Mode, 
                           [System.Runtime.InteropServices.In()] double dblStart, 
                           [System.Runtime.InteropServices.In()] double dblEnd, 
                           [System.Runtime.InteropServices.In()] BoundaryTypeConstants BoundaryType, 
                           [System.Runtime.InteropServices.In(), 
                           System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string filterExp, 
                           [System.Runtime.InteropServices.In()] 
                           FilteredViewConstants ShowFiltered, 
                           [System.Runtime.InteropServices.Out()] 
                           out System.Array saValues, 
                           [System.Runtime.InteropServices.Out()] out
                           System.Array saTimes, 
                           [System.Runtime.InteropServices.Out()] out 
                           System.Array siFlags);
        
        /// <summary>
        /// Slot 12. Unlike ArcValues, this takes one timestamp and one RetrievalTypeConstants
        /// choice and returns a single PIValue instead of arrays.
        /// </summary>
        new void ArcValue([System.Runtime.InteropServices.In(), 
                          System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
                          PISDKCommon.NamedValues nvRetrievalAttributes, 
                          [System.Runtime.InteropServices.In()] double dblTimeStamp,
                          [System.Runtime.InteropServices.In()] RetrievalTypeConstants RetrievalType, 
                          [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                          System.Runtime.InteropServices.Out()] out PIValue pvArcValue);

        /// <summary>
        /// Slot 13. Unlike ArcValue and GetSnapshot, this takes no NamedValues argument; the time
        /// range and the two enum choices are all its inputs.
        /// </summary>
        new void Summary(
                [System.Runtime.InteropServices.In()] double StartTime,
                [System.Runtime.InteropServices.In()] double EndTime,
                [System.Runtime.InteropServices.In()] ArchiveSummaryTypeConstants SummaryType,
                [System.Runtime.InteropServices.In()] CalculationBasisConstants CalcType,
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface),
                System.Runtime.InteropServices.Out()] out PIValue pvSummary);

        /// <summary>
        /// Slot 14. The array outs carry no MarshalAs, so the default SAFEARRAY marshalling for
        /// System.Array applies, as in ArcValues.
        /// </summary>
        new void MovingSummary(
                [System.Runtime.InteropServices.In()] double StartTime,
                [System.Runtime.InteropServices.In()] double EndTime,
                [System.Runtime.InteropServices.In()] ArchiveSummaryTypeConstants SummaryType,
                [System.Runtime.InteropServices.In()] double Period,
                [System.Runtime.InteropServices.In()] double Frequency,
                [System.Runtime.InteropServices.In()] CalculationBasisConstants CalcType,
                [System.Runtime.InteropServices.Out()] out System.Array saValues,
                [System.Runtime.InteropServices.Out()] out System.Array saTimes,
                [System.Runtime.InteropServices.Out()] out System.Array saPercentGoods);

        /// <summary>
        /// Slot 15. This runs opposite to Init: an int goes in, and the class name, point type and
        /// a name string come back out.
        /// </summary>
        new void InitPt(
                        [System.Runtime.InteropServices.In()] int ptID, 
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                        System.Runtime.InteropServices.Out()] 
                        out string className, 
                        [System.Runtime.InteropServices.Out()] 
                        out PointTypeConstants ptType, 
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                        System.Runtime.InteropServices.Out()] 
                        out string tagname);

        /// <summary>
        /// Slot 16. The only output is a BSTR, returned as a managed string.
        /// </summary>
        new void FetchPointClassName(
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                        System.Runtime.InteropServices.Out()] 
                        out string className);

        /// <summary>
        /// Slot 17. Both names are passed in as BSTRs and nothing is returned, so a rejected rename
        /// shows up only as an exception from a failing HRESULT.
        /// </summary>
        new void RenameTag(
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                        System.Runtime.InteropServices.In()] 
                        string oldName, 
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                        System.Runtime.InteropServices.In()] 
                        string newName);

        /// <summary>
        /// Slot 18, the last one. Its outputs are those of Init plus a fifth, nameFound. Any member
        /// added to this interface has to go below it to keep the earlier slots in place.
        /// </summary>
        new void Init2([System.Runtime.InteropServices.MarshalAs(
                     System.Runtime.InteropServices.UnmanagedType.BStr), 
                     System.Runtime.InteropServices.In()] string Name, 
                     [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                     System.Runtime.InteropServices.Out()] out string className, 
                     [System.Runtime.InteropServices.Out()] out PointTypeConstants ptType, 
                     [System.Runtime.InteropServices.Out()] out int ptID, 
                     [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                     System.Runtime.InteropServices.Out()] out string nameFound);
    }
}
