/*
 * Extends _IGenericPIPoint2 with two more members, PlotValues and InvalidateConnection, behind a
 * GUID of its own. As in the base declaration, all sixteen inherited members are re-declared with
 * new, in the same order, because a ComImport interface's vtable contains only what it declares.
 * The new pair follows them, so after the three IUnknown slots and sixteen inherited ones,
 * PlotValues takes slot 19 and InvalidateConnection slot 20. Casting a COM object to this
 * interface queries for the GUID, and an object without it makes the cast throw
 * InvalidCastException.
 */
namespace PISDK
{
    /// <summary>
    /// Same attributes as the base declaration except the GUID, so callers reach this interface
    /// through a separate QueryInterface.
    /// </summary>
    [
    System.Runtime.InteropServices.ComImport(),
    System.Runtime.InteropServices.Guid("1C98A274-3FCF-4583-A7B6-8E1F750590FB"),
    System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown),
    System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FOleAutomation)
    ]
    public interface _IGenericPIPoint3 : _IGenericPIPoint2
    {
        /// <summary>
        /// Slot 3. System.String is the same type as string, so this matches the base declaration
        /// for marshalling.
        /// </summary>
        new void FetchAttributes(
                            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                            System.Runtime.InteropServices.Out()] 
                            out PISDKCommon.NamedValues nvAttributes, 
                            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                            System.Runtime.InteropServices.Out()] 
                            out System.String className);
        
        /// <summary>
        /// Slot 4. Parameter types and their order must match _IGenericPIPoint2.Init, because this
        /// line and the base line describe the same native method.
        /// </summary>
        new void Init([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                  System.Runtime.InteropServices.In()] string Name, 
                  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                  System.Runtime.InteropServices.Out()] out string className, 
                  [System.Runtime.InteropServices.Out()] out PointTypeConstants ptType, 
                  [System.Runtime.InteropServices.Out()] out int ptID);
        
        /// <summary>
        /// Slot 5. vtNew is again marshalled as a VARIANT through UnmanagedType.Struct.
        /// </summary>
        new void ChangeAttribute(
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                        System.Runtime.InteropServices.In()] 
                        PointAttribute attrib, 
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), 
                        System.Runtime.InteropServices.In()] 
                        object vtNew);
        
        /// <summary>
        /// Slot 6. One collection goes in and a separate one comes back through nvErrors.
        /// </summary>
        new void ModifyAttributes(
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                        System.Runtime.InteropServices.In()] 
                        PISDKCommon.NamedValues attributeList, 
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                        System.Runtime.InteropServices.Out()] 
                        out PISDKCommon.NamedValues nvErrors);
        
        /// <summary>
        /// Slot 7. Here MarshalAs precedes In, the opposite of the base file; the order does not
        /// matter.
        /// </summary>
        new void FetchSelectedAttributes(
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface),
                        System.Runtime.InteropServices.In()]
                        PISDKCommon.NamedValues nvSelected, 
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                        System.Runtime.InteropServices.Out()] 
                        out PISDKCommon.NamedValues nvAttributes);
        
        /// <summary>
        /// Slot 8, with a single enum out parameter.
        /// </summary>
        new void FetchPointType(
                        [System.Runtime.InteropServices.Out()] 
                        out PointTypeConstants ptType);
        
        /// <summary>
        /// Slot 9. The two trailing parameters can be omitted, and the declared defaults are then
        /// passed.
        /// </summary>
        new void LocalInit([System.Runtime.InteropServices.In()] int lID, 
                        [System.Runtime.InteropServices.In(), 
                        System.Runtime.InteropServices.Optional(), 
                        System.Runtime.InteropServices.DefaultParameterValue(0)] int lReserved, 
                        [System.Runtime.InteropServices.In(), 
                        System.Runtime.InteropServices.Optional(),
                        System.Runtime.InteropServices.DefaultParameterValue(""),
                        System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bReserved);
        
        /// <summary>
        /// Slot 10. The attribute lists are only reformatted from the base declaration; the
        /// signature is the same.
        /// </summary>
        new void GetSnapshot([System.Runtime.InteropServices.MarshalAs(
                           System.Runtime.InteropServices.UnmanagedType.Interface), 
                           System.Runtime.InteropServices.In()] 
                           PISDKCommon.NamedValues nvRetrievalAttributes, 
                           [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                           System.Runtime.InteropServices.Out()] 
                           out PIValue pvSnap);
        
        /// <summary>
        /// Slot 11. The global::PISDK prefixes resolve to the same enums as the unqualified names
        /// in the base file, so the layout is unchanged. A different type here would still compile
        /// under new but would pass data the native slot does not expect.
        /// </summary>
        new void ArcValues(
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                        System.Runtime.InteropServices.In()] 
                        PISDKCommon.NamedValues nRetrievalAttributes, 
                        [System.Runtime.InteropServices.In()] 
                        int Mode, 
                        [System.Runtime.InteropServices.In()] 
                        double dblStart, 
                        [System.Runtime.InteropServices.In()] 
                        double dblEnd, 
                        [System.Runtime.InteropServices.In()] 
                        global::PISDK.BoundaryTypeConstants BoundaryType, 
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                        System.Runtime.InteropServices.In()] 
                        string filterExp, 
                        [System.Runtime.InteropServices.In()] 
                        global::PISDK.FilteredViewConstants ShowFiltered, 
                        [System.Runtime.InteropServices.Out()] 
                        out System.Array saValues, 
                        [System.Runtime.InteropServices.Out()] 
                        out System.Array saTimes, 
                        [System.Runtime.InteropServices.Out()] 
                        out System.Array siFlags);
        
        /// <summary>
        /// Slot 12. The same inputs and single PIValue output as the base declaration.
        /// </summary>
        new void ArcValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                        System.Runtime.InteropServices.In()] 
                        PISDKCommon.NamedValues nvRetrievalAttributes, 
                        [System.Runtime.InteropServices.In()] 
                        double dblTimeStamp, 
                        [System.Runtime.InteropServices.In()] 
                        global::PISDK.RetrievalTypeConstants RetrievalType, 
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                        System.Runtime.InteropServices.Out()] 
                        out PIValue pvArcValue);
        
        /// <summary>
        /// Slot 13. Two doubles and two enums go in, and one PIValue comes out.
        /// </summary>
        new void Summary(
                    [System.Runtime.InteropServices.In()] 
                    double StartTime, 
                    [System.Runtime.InteropServices.In()] 
                    double EndTime, 
                    [System.Runtime.InteropServices.In()] 
                    global::PISDK.ArchiveSummaryTypeConstants SummaryType, 
                    [System.Runtime.InteropServices.In()] 
                    global::PISDK.CalculationBasisConstants CalcType, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), 
                    System.Runtime.InteropServices.Out()] 
                    out PIValue pvSummary);
        
        /// <summary>
        /// Slot 14. CalcType is unqualified while the other enums use global::PISDK; both forms
        /// name the same type.
        /// </summary>
        new void MovingSummary(
                    [System.Runtime.InteropServices.In()] 
                    double StartTime, 
                    [System.Runtime.InteropServices.In()] 
                    double EndTime, 
                    [System.Runtime.InteropServices.In()] 
                    global::PISDK.ArchiveSummaryTypeConstants SummaryType, 
                    [System.Runtime.InteropServices.In()] 
                    double Period, 
                    [System.Runtime.InteropServices.In()] 
                    double Frequency, 
                    [System.Runtime.InteropServices.In()] 
                    CalculationBasisConstants CalcType, 
                    [System.Runtime.InteropServices.Out()] 
                    out System.Array saValues, 
                    [System.Runtime.InteropServices.Out()] 
                    out System.Array saTimes, 
                    [System.Runtime.InteropServices.Out()] 
                    out System.Array saPercentGoods);
        
        /// <summary>
        /// Slot 15. An int id goes in, and two BSTRs and an enum come out.
        /// </summary>
        new void InitPt(
                    [System.Runtime.InteropServices.In()] 
                    int ptID, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                    System.Runtime.InteropServices.Out()] 
                    out string className, 
                    [System.Runtime.InteropServices.Out()] 
                    out global::PISDK.PointTypeConstants ptType, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                    System.Runtime.InteropServices.Out()] 
                    out string tagname);
        
        /// <summary>
        /// Slot 16, returning one BSTR.
        /// </summary>
        new void FetchPointClassName(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                    System.Runtime.InteropServices.Out()] 
                    out string className);

        /// <summary>
        /// Slot 17. Two BSTRs go in and nothing comes back.
        /// </summary>
        new void RenameTag([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                        System.Runtime.InteropServices.In()] string oldName, 
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                        System.Runtime.InteropServices.In()] string newName);

        /// <summary>
        /// Slot 18, the last inherited member. It must stay directly above PlotValues so that the
        /// new members keep slots 19 and 20.
        /// </summary>
        new void Init2([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                    System.Runtime.InteropServices.In()] string Name, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                    System.Runtime.InteropServices.Out()] out string className, 
                    [System.Runtime.InteropServices.Out()] out PointTypeConstants ptType, 
                    [System.Runtime.InteropServices.Out()] out int ptID, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), 
                    System.Runtime.InteropServices.Out()] out string nameFound);
        
        /// <summary>
        /// Slot 19, the first member without new because the base interfaces lack it. Its inputs
        /// are a NamedValues interface, a time range and an int interval count; the three
        /// System.Array outs come back as SAFEARRAY-backed managed arrays, as in ArcValues.
        /// asynchStatus is marked Optional but has no DefaultParameterValue, so callers may leave
        /// it out.
        /// </summary>
        void PlotValues(
                [System.Runtime.InteropServices.MarshalAs(
                System.Runtime.InteropServices.UnmanagedType.Interface), 
                System.Runtime.InteropServices.In()] 
                PISDKCommon.NamedValues nRetrievalAttributes, 
                [System.Runtime.InteropServices.In()] 
                double StartTime, 
                [System.Runtime.InteropServices.In()] 
                double EndTime, 
                [System.Runtime.InteropServices.In()] 
                int nIntervals, 
                [System.Runtime.InteropServices.Out()] 
                out System.Array saValues, 
                [System.Runtime.InteropServices.Out()] 
                out System.Array saTimes, 
                [System.Runtime.InteropServices.Out()] 
                out System.Array siFlags, 
                [System.Runtime.InteropServices.MarshalAs(
                System.Runtime.InteropServices.UnmanagedType.Interface), 
                System.Runtime.InteropServices.In(), 
                System.Runtime.InteropServices.Optional()] 
                PISDKCommon.PIAsynchStatus asynchStatus);

        /// <summary>
        /// Slot 20, taking and returning nothing. Its only way to report failure is an HRESULT,
        /// which the runtime turns into an exception because PreserveSig is not set.
        /// </summary>
        void InvalidateConnection();
    }
}
