namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The known point attributes. The numbers are the 1-based positions in the list of
    /// <see cref="StreamAttributes"/>, which the native attribute tables use too.
    /// </summary>
    public enum StreamAttribute
    {
        /// <summary>A custom attribute, known by name only.</summary>
        Custom = 0,
        /// <summary>"pointid"</summary>
        ID = 1,
        /// <summary>"recno"</summary>
        RecordNumber = 2,
        /// <summary>"ptclassid"</summary>
        ClassID = 3,
        /// <summary>"ptclassrev"</summary>
        ClassRevision = 4,
        /// <summary>"ptclassname"</summary>
        ClassName = 5,
        /// <summary>"tag"</summary>
        Tag = 6,
        /// <summary>"newtag"</summary>
        NewTag = 7,
        /// <summary>"ptowner"</summary>
        Owner = 8,
        /// <summary>"ptgroup"</summary>
        Group = 9,
        /// <summary>"ptaccess"</summary>
        Access = 10,
        /// <summary>"ptsecurity"</summary>
        Security = 11,
        /// <summary>"dataowner"</summary>
        DataOwner = 12,
        /// <summary>"datagroup"</summary>
        DataGroup = 13,
        /// <summary>"dataaccess"</summary>
        DataAccess = 14,
        /// <summary>"datasecurity"</summary>
        DataSecurity = 15,
        /// <summary>"digitalset"</summary>
        DigitalSetName = 16,
        /// <summary>"excdevpercent"</summary>
        ExceptionPercentage = 17,
        /// <summary>"compdevpercent"</summary>
        CompressionPercentage = 18,
        /// <summary>"sourcetag"</summary>
        SourceTag = 19,
        /// <summary>"descriptor"</summary>
        Descriptor = 20,
        /// <summary>"exdesc"</summary>
        ExtendedDescriptor = 21,
        /// <summary>"typicalvalue"</summary>
        TypicalValue = 22,
        /// <summary>"engunits"</summary>
        EngineeringUnits = 23,
        /// <summary>"zero"</summary>
        Zero = 24,
        /// <summary>"span"</summary>
        Span = 25,
        /// <summary>"pointtype"</summary>
        PointType = 26,
        /// <summary>"pointsource"</summary>
        PointSource = 27,
        /// <summary>"scan"</summary>
        Scan = 28,
        /// <summary>"excmin"</summary>
        ExceptionMinimum = 29,
        /// <summary>"excmax"</summary>
        ExceptionMaximum = 30,
        /// <summary>"excdev"</summary>
        ExceptionDeviation = 31,
        /// <summary>"shutdown"</summary>
        Shutdown = 32,
        /// <summary>"archiving"</summary>
        Archiving = 33,
        /// <summary>"compressing"</summary>
        Compressing = 34,
        /// <summary>"step"</summary>
        Step = 35,
        /// <summary>"compmin"</summary>
        CompressionMinimum = 36,
        /// <summary>"compmax"</summary>
        CompressionMaximum = 37,
        /// <summary>"compdev"</summary>
        CompressionDeviation = 38,
        /// <summary>"creationdate"</summary>
        CreationDate = 39,
        /// <summary>"creator"</summary>
        Creator = 40,
        /// <summary>"changedate"</summary>
        ChangeDate = 41,
        /// <summary>"changer"</summary>
        Changer = 42,
        /// <summary>"displaydigits"</summary>
        DisplayDigits = 43,
        /// <summary>"location1"</summary>
        Location1 = 44,
        /// <summary>"location2"</summary>
        Location2 = 45,
        /// <summary>"location3"</summary>
        Location3 = 46,
        /// <summary>"location4"</summary>
        Location4 = 47,
        /// <summary>"location5"</summary>
        Location5 = 48,
        /// <summary>"filtercode"</summary>
        FilterCode = 49,
        /// <summary>"squareroot"</summary>
        SquareRoot = 50,
        /// <summary>"totalcode"</summary>
        TotalCode = 51,
        /// <summary>"convers"</summary>
        Conversion = 52,
        /// <summary>"srcptid"</summary>
        SourcePointID = 53,
        /// <summary>"instrumenttag"</summary>
        InstrumentTag = 54,
        /// <summary>"userint1"</summary>
        UserInt1 = 55,
        /// <summary>"userint2"</summary>
        UserInt2 = 56,
        /// <summary>"userreal1"</summary>
        UserReal1 = 57,
        /// <summary>"userreal2"</summary>
        UserReal2 = 58,
        /// <summary>"future"</summary>
        Future = 59,
        /// <summary>The name older callers use for <see cref="ClassID"/>.</summary>
        PointClassID = ClassID,

        /// <summary>The name the buffering manager uses for <see cref="ID"/>.</summary>
        Id = ID,
        /// <summary>The name older callers use for <see cref="ClassRevision"/>.</summary>
        PointClassRev = ClassRevision,
        /// <summary>The name older callers use for <see cref="ClassName"/>.</summary>
        PointClassName = ClassName
    }
}
