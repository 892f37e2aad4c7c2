/*
 * Declares the COM enums and interfaces through which the rest of the program reaches this object
 * model: the root object leads to Servers, each Server to its points, module database, users and
 * message log, and each point to its data and values. Every interface is a ComImport type bound to
 * its GUID, so when a COM object stands behind a reference, a cast between these interfaces is a
 * QueryInterface for that GUID. Member declaration order fixes the vtable slot early-bound calls
 * use, while DispId serves late-bound calls. Interfaces with a CoClass can be created with new.
 */
namespace PISDK {
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;

    // Interop types the other files of 029 and 032 and the callers use that no file declared,
    // written from their uses. The classes behind them are the stand-in's (stubs/PISDK).

    public enum ArchiveSummaryTypeConstants {
    }

    /// <summary>
    /// Has no members, like the other empty enums here: a value comes only from a cast or from
    /// default, default is 0, and because 0 has no name ToString gives "0". Any int can be cast in
    /// without a check.
    /// </summary>
    public enum ArchiveSummariesTypeConstants {
    }

    /// <summary>
    /// btInside is 0, so it is both what default(BoundaryTypeConstants) yields and what
    /// RecordedValues, RecordedValuesByCount and IPIVersion.Values pass when a caller leaves
    /// BoundaryType out.
    /// </summary>
    public enum BoundaryTypeConstants {
        btInside = 0,
        btOutside = 1,
        btInterpolated = 2,
    }

    /// <summary>
    /// cbTimeWeighted is 0, so a field or variable of this type that was never set reads as
    /// time-weighted.
    /// </summary>
    public enum CalculationBasisConstants {
        cbTimeWeighted = 0,
        cbEventWeighted = 1,
    }

    public enum ConditionalConstants {
    }

    public enum ContainsConstants {
    }

    /// <summary>
    /// Two families of names share this enum, and dmNone and mcNoMerge both equal 0, so ToString of
    /// 0 may give either name and writing both as case labels in one switch is a compile error.
    /// </summary>
    public enum DataMergeConstants {
        dmNone = 0,
        dmInsertNoReplace = 1,
        mcNoMerge = 0,
        /// <summary>
        /// mcEnableOverwriteEvents (2) and mcEnableReplaceDuplicates (4) are separate bits that
        /// don't overlap dmInsertNoReplace (1); OR-ing 2 and 4 gives 6, which has no name and,
        /// without a Flags attribute, prints as 6.
        /// </summary>
        mcEnableOverwriteEvents = 2,
        mcEnableReplaceDuplicates = 4,
    }

    /// <summary>
    /// Its only member is 0, the same value default gives.
    /// </summary>
    public enum DataRemovalConstants {
        drNormal = 0,
    }

    /// <summary>
    /// The sign carries the direction: dForward is 1 and dBackward is -1. No member is 0, so
    /// default(DirectionConstants) has no name; RecordedValuesByCount and PIValues.Direction take
    /// this type.
    /// </summary>
    public enum DirectionConstants {
        dForward = 1,
        dBackward = -1,
    }

    /// <summary>
    /// dcDupsOK is 0, so it is also what an unset field of this type holds.
    /// </summary>
    public enum DuplicateConstants {
        dcDupsOK = 0,
    }

    public enum EventPipeTypeConstants {
    }

    public enum FilterSampleTypeConstants {
    }

    /// <summary>
    /// fvRemoveFiltered is 0 and is the ShowFiltered value RecordedValues and RecordedValuesByCount
    /// use when the caller leaves it out.
    /// </summary>
    public enum FilteredViewConstants {
        fvRemoveFiltered = 0,
        fvHideFiltered = 1,
        fvAll = 2,
        /// <summary>
        /// Shares the value 2 with fvAll, so the two can't be told apart at run time, Enum.GetName
        /// may return either, and they can't both be case labels in one switch.
        /// </summary>
        ecFilterIncludeRemovedChanged = 2,
    }

    public enum ModuleBatchDBAttributeConstants {
    }

    public enum OverflowCauseConstants {
    }

    /// <summary>
    /// Numbering starts at 1, so 0, the default, names no point type; PIPoints.Add takes this type
    /// and PIPoint.PointType returns it.
    /// </summary>
    public enum PointTypeConstants {
        pttypDigital = 1,
        pttypFloat16 = 2,
        pttypFloat32 = 3,
        pttypFloat64 = 4,
        pttypString = 5,
        pttypBlob = 6,
    }

    /// <summary>
    /// rtAtOrBefore is 0 and is what IPIVersion.Value passes when its RetrievalType is left out.
    /// </summary>
    public enum RetrievalTypeConstants {
        rtAtOrBefore = 0,
    }

    public enum SampleTypeConstants {
    }

    public enum EventActionConstants {
    }

    /// <summary>
    /// Root of the object model: Servers leads to each Server, and GetPoint goes from a path name
    /// straight to a point. The CoClass attribute lets C# write new PISDK(), which creates a
    /// PISDKClass; since the interface shares its namespace's name, code outside the namespace
    /// writes PISDK.PISDK.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("5924B2C4-6F05-40FD-AC9A-EF5CD0AEC85E")]
    [CoClass(typeof(PISDKClass))]
    public interface PISDK {
        [DispId(1)]
        Servers Servers {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        MessageLog MessageLog {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        PIConstants PIConstants {
            [DispId(3)]
            get;
        }
        [DispId(4)]
        string SDKVersion {
            [DispId(4)]
            get;
        }
        /// <summary>
        /// Timeout and ConnectTimeout are plain ints, readable and settable, each under a single
        /// dispatch id for both accessors.
        /// </summary>
        [DispId(5)]
        int Timeout {
            [DispId(5)]
            get;
            [DispId(5)]
            [param: In]
            set;
        }
        [DispId(6)]
        int ConnectTimeout {
            [DispId(6)]
            get;
            [DispId(6)]
            [param: In]
            set;
        }
        /// <summary>
        /// Takes the whole path as one BStr and returns the point itself, without the caller first
        /// going through Servers and PIPoints.
        /// </summary>
        [DispId(7)]
        PIPoint GetPoint([In, MarshalAs(UnmanagedType.BStr)] string PathName);
    }

    /// <summary>
    /// Adds GetMDBObject to PISDK. A caller gets it by casting a PISDK reference, which for a COM
    /// object is a QueryInterface for this GUID and throws InvalidCastException when the object
    /// lacks it.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("1FEE2C30-0468-4102-AE99-1AF56954EFD6")]
    public interface IPISDK2 : PISDK {
        /// <summary>
        /// The result is marshalled as IUnknown into a plain object, so callers cast it to the
        /// interface they expect. QueryDate is an optional VARIANT, and when C# leaves it out
        /// Type.Missing is passed.
        /// </summary>
        [DispId(21)]
        [return: MarshalAs(UnmanagedType.IUnknown)] object GetMDBObject([In, MarshalAs(UnmanagedType.BStr)] string PathName, [In, Optional, MarshalAs(UnmanagedType.Struct)] object QueryDate);
    }

    /// <summary>
    /// Holds the Server objects with a settable DefaultServer and two alias tables. foreach works
    /// over it because GetEnumerator is declared under dispatch id -4, the COM enumerator id, and
    /// is converted by EnumeratorToEnumVariantMarshaler.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("0C2433CE-90A7-435D-8298-915A5C33415A")]
    public interface Servers : IEnumerable {
        [DispId(1)]
        Server DefaultServer {
            [DispId(1)]
            get;
            [DispId(1)]
            [param: In]
            set;
        }
        /// <summary>
        /// The index is an object marshalled as a VARIANT, so one indexer accepts a number or a
        /// string at compile time.
        /// </summary>
        [DispId(0)]
        Server this[[In] object Index] {
            [DispId(0)]
            get;
        }
        [DispId(2)]
        int Count {
            [DispId(2)]
            get;
        }
        /// <summary>
        /// Only ConnectionString has a stated default, an empty string. ConnectionType and
        /// Confirmed are optional without one, so when C# leaves them out it passes null and false.
        /// </summary>
        [DispId(3)]
        Server Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string ConnectionString, [In, Optional, MarshalAs(UnmanagedType.BStr)] string ConnectionType, [In, Optional] bool Confirmed);
        [DispId(4)]
        void Remove([In, MarshalAs(UnmanagedType.BStr)] string Name);
        /// <summary>
        /// Aliases and PathAliases share the Aliases type, which maps an alias string to a server
        /// name through its indexer and Add.
        /// </summary>
        [DispId(5)]
        Aliases Aliases {
            [DispId(5)]
            get;
        }
        [DispId(6)]
        Aliases PathAliases {
            [DispId(6)]
            get;
        }
        /// <summary>
        /// Declared new to hide IEnumerable.GetEnumerator, so calls through this interface go out
        /// under the COM enumerator id and come back wrapped as an IEnumerator; every collection
        /// below repeats this pattern.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("A5194783-DE91-4F97-873C-4086185BB878")]
    public interface Aliases : IEnumerable {
        /// <summary>
        /// Keyed only by alias string, and returns the server name as a string, not a Server
        /// object.
        /// </summary>
        [DispId(0)]
        string this[[In, MarshalAs(UnmanagedType.BStr)] string Alias] {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(1)]
        void Add([In, MarshalAs(UnmanagedType.BStr)] string Alias, [In, MarshalAs(UnmanagedType.BStr)] string ServerName);
        [DispId(2)]
        void Remove([In, MarshalAs(UnmanagedType.BStr)] string Name);
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>What Server.ServerVersion tells of a server.</summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("1B5D69B3-4863-4C04-877C-B8A418BE05DD")]
    public interface ServerVersion {
        /// <summary>
        /// Every member is a read-only string, so the version arrives as text and comparing
        /// versions means parsing it.
        /// </summary>
        [DispId(1)]
        string Version {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        string FileLocation {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        string OSName {
            [DispId(3)]
            get;
        }
        [DispId(4)]
        string OSVersion {
            [DispId(4)]
            get;
        }
        [DispId(5)]
        string Protocol {
            [DispId(5)]
            get;
        }
    }

    /// <summary>
    /// One connection target: Open and Close drive the connection and Connected reports on it,
    /// while the other getters lead to this server's points, module database, users, point classes,
    /// state sets and collective members. DefaultMember names Name, which also carries dispatch id
    /// 0, so late-bound reads of the object itself return its name.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("D68A8C91-06BE-4AFA-9B82-0321E57AC213")]
    [DefaultMember("Name")]
    public interface Server {
        [DispId(0)]
        string Name {
            [DispId(0)]
            get;
        }
        [DispId(1)]
        Servers Parent {
            [DispId(1)]
            get;
        }
        /// <summary>
        /// ConnectionString defaults to an empty string, so Open() with no argument compiles;
        /// Connected, CurrentUser and LastConnectedTime can be read back afterwards.
        /// </summary>
        [DispId(2)]
        void Open([In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string ConnectionString);
        [DispId(3)]
        void Close();
        [DispId(4)]
        bool Connected {
            [DispId(4)]
            get;
        }
        [DispId(5)]
        string ConnectionType {
            [DispId(5)]
            get;
        }
        [DispId(6)]
        string CurrentUser {
            [DispId(6)]
            get;
        }
        [DispId(7)]
        string DefaultUser {
            [DispId(7)]
            get;
            [DispId(7)]
            [param: In]
            set;
        }
        /// <summary>
        /// LastConnectedTime is a .NET DateTime, while ServerTime returns a PITime from
        /// PITimeServer, so this interface hands out times in two different types.
        /// </summary>
        [DispId(8)]
        DateTime LastConnectedTime {
            [DispId(8)]
            get;
        }
        [DispId(9)]
        MessageLog MessageLog {
            [DispId(9)]
            get;
        }
        [DispId(10)]
        PIModuleDB PIModuleDB {
            [DispId(10)]
            get;
        }
        [DispId(11)]
        PIPoints PIPoints {
            [DispId(11)]
            get;
        }
        [DispId(12)]
        PITimeServer.PITimeZoneInfo PITimeZoneInfo {
            [DispId(12)]
            get;
        }
        [DispId(13)]
        PIUsers PIUsers {
            [DispId(13)]
            get;
        }
        /// <summary>
        /// Path and Port can be set, unlike Name, which is read-only.
        /// </summary>
        [DispId(14)]
        string Path {
            [DispId(14)]
            get;
            [DispId(14)]
            [param: In]
            set;
        }
        [DispId(15)]
        PointClasses PointClasses {
            [DispId(15)]
            get;
        }
        [DispId(16)]
        int Port {
            [DispId(16)]
            get;
            [DispId(16)]
            [param: In]
            set;
        }
        [DispId(17)]
        string ServerID {
            [DispId(17)]
            get;
        }
        /// <summary>
        /// A method rather than a property, so every read is a separate call and two reads can
        /// differ.
        /// </summary>
        [DispId(18)]
        PITimeServer.PITime ServerTime();
        [DispId(19)]
        ServerVersion ServerVersion {
            [DispId(19)]
            get;
        }
        [DispId(20)]
        int Timeout {
            [DispId(20)]
            get;
            [DispId(20)]
            [param: In]
            set;
        }
        [DispId(21)]
        int ConnectTimeout {
            [DispId(21)]
            get;
            [DispId(21)]
            [param: In]
            set;
        }
        /// <summary>
        /// Declared before Collectives although its dispatch id is higher. Declaration order, not
        /// DispId, fixes the vtable slot early-bound calls use, so reordering members here breaks
        /// those calls while late-bound calls by id keep working.
        /// </summary>
        [DispId(23)]
        StateSets StateSets {
            [DispId(23)]
            get;
        }
        [DispId(22)]
        Collectives Collectives {
            [DispId(22)]
            get;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("2A42289C-4485-4120-BCA2-D8CB0E3D06B3")]
    public interface Collectives : IEnumerable {
        /// <summary>
        /// Items are typed CollectiveMember, whose members all come from ICollectiveMember2.
        /// </summary>
        [DispId(0)]
        CollectiveMember this[[In] object Index] {
            [DispId(0)]
            get;
        }
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Has Count and an enumerator but no indexer, so foreach is the only way through it, and each
    /// item arrives as object and must be cast, for example to PIUser.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("FCE30121-EDF6-4E21-9ABA-2C306C19E39F")]
    public interface PIUsers : IEnumerable {
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("99DEB6FB-93DC-48D9-8B88-C641984F0D17")]
    public interface PIUser {
        /// <summary>
        /// Name is the only member and carries dispatch id 0.
        /// </summary>
        [DispId(0)]
        string Name {
            [DispId(0)]
            get;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("637B142B-DF9D-48E4-B2DE-F850229BBE16")]
    public interface PIPoints : IEnumerable {
        /// <summary>
        /// Unlike most indexers here, this one takes only a string, so a point is reached by name,
        /// never by position.
        /// </summary>
        [DispId(0)]
        PIPoint this[[In] string Index] {
            [DispId(0)]
            get;
        }
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        /// <summary>
        /// PointType takes a PointTypeConstants value from 1 to 6. Attributes is an optional
        /// PISDKCommon.NamedValues with no stated default.
        /// </summary>
        [DispId(2)]
        PIPoint Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.BStr)] string PointClass, [In] PointTypeConstants PointType, [In, Optional, MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues Attributes);
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("07894553-37DD-47D3-8B13-64106EA977BA")]
    [DefaultMember("Name")]
    public interface PIPoint {
        /// <summary>
        /// A point's name, data access, attributes, type and owning Server; Data leads to PIData
        /// for reading and writing values.
        /// </summary>
        [DispId(0)]
        string Name {
            [DispId(0)]
            get;
        }
        [DispId(1)]
        PIData Data {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        PointAttributes PointAttributes {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        PointTypeConstants PointType {
            [DispId(3)]
            get;
        }
        [DispId(4)]
        Server Server {
            [DispId(4)]
            get;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("5D18B007-CAC1-41A0-AA6F-0C10DAA1994E")]
    public interface PointAttributes : IEnumerable {
        /// <summary>
        /// Index is an object, so the same indexer compiles with a number or an attribute name.
        /// </summary>
        [DispId(0)]
        PointAttribute this[[In] object Index] {
            [DispId(0)]
            get;
        }
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("39BD7114-548A-4246-8B25-1452D2E6D266")]
    [DefaultMember("Value")]
    public interface PointAttribute {
        /// <summary>
        /// Here Value, not Name, holds dispatch id 0 and is the DefaultMember, so late-bound reads
        /// of the attribute itself return its value.
        /// </summary>
        [DispId(1)]
        string Name {
            [DispId(1)]
            get;
        }
        [DispId(0)]
        object Value {
            [DispId(0)]
            get;
        }
    }

    /// <summary>
    /// Pairs a class name with an attribute set of the same PointAttributes type a point exposes.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("3E8014AA-3759-4CE0-A951-82F2CD569475")]
    public interface PointClass {
        [DispId(0)]
        string Name {
            [DispId(0)]
            get;
        }
        [DispId(1)]
        PointAttributes PointAttributes {
            [DispId(1)]
            get;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("F64A4EC5-072F-43F1-8238-D3A9FA3F1236")]
    public interface PointClasses : IEnumerable {
        [DispId(0)]
        PointClass this[[In] object Index] {
            [DispId(0)]
            get;
        }
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Reads and writes a point's values: Snapshot gives one PIValue, the two Recorded calls return
    /// PIValues, and UpdateValues writes a PIValues and returns PIErrors.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("6EAD867B-5309-4E5A-932D-689ED79BF9EC")]
    public interface PIData {
        [DispId(1)]
        PIValue Snapshot {
            [DispId(1)]
            get;
        }
        /// <summary>
        /// StartTime and EndTime are VARIANTs, so any value that marshals to one compiles. When
        /// left out, BoundaryType is btInside, FilterExp is empty, ShowFiltered is fvRemoveFiltered
        /// and asynchStatus is null.
        /// </summary>
        [DispId(2)]
        PIValues RecordedValues([In, MarshalAs(UnmanagedType.Struct)] object StartTime, [In, MarshalAs(UnmanagedType.Struct)] object EndTime, [In, Optional, DefaultParameterValue(BoundaryTypeConstants.btInside)] BoundaryTypeConstants BoundaryType, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string FilterExp, [In, Optional, DefaultParameterValue(FilteredViewConstants.fvRemoveFiltered)] FilteredViewConstants ShowFiltered, [In, Optional, DefaultParameterValue(null), MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
        /// <summary>
        /// Starts at StartTime and takes Count and a Direction, dForward (1) or dBackward (-1); the
        /// trailing optional parameters default as in RecordedValues.
        /// </summary>
        [DispId(3)]
        PIValues RecordedValuesByCount([In, MarshalAs(UnmanagedType.Struct)] object StartTime, [In] int Count, [In] DirectionConstants Direction, [In, Optional, DefaultParameterValue(BoundaryTypeConstants.btInside)] BoundaryTypeConstants BoundaryType, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string FilterExp, [In, Optional, DefaultParameterValue(FilteredViewConstants.fvRemoveFiltered)] FilteredViewConstants ShowFiltered, [In, Optional, DefaultParameterValue(null), MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
        /// <summary>
        /// A NamedValues that can be read and replaced as a whole through its setter.
        /// </summary>
        [DispId(4)]
        PISDKCommon.NamedValues RetrievalAttributes {
            [DispId(4)]
            get;
            [DispId(4)]
            [param: In]
            set;
        }
        /// <summary>
        /// MergeType defaults to dmNone (0); since dmNone and mcNoMerge share 0, passing either
        /// sends the same value.
        /// </summary>
        [DispId(5)]
        PISDKCommon.PIErrors UpdateValues([In, MarshalAs(UnmanagedType.Interface)] PIValues Values, [In, Optional, DefaultParameterValue(DataMergeConstants.dmNone)] DataMergeConstants MergeType, [In, Optional, DefaultParameterValue(null), MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("954D6463-DB83-495E-9F27-0E6D0C326357")]
    public interface IPIData2 : PIData {
        /// <summary>
        /// NewValue comes before OldValue and both are PIValue, so swapping the two arguments
        /// compiles without any warning.
        /// </summary>
        [DispId(21)]
        void ReplaceValue([In, MarshalAs(UnmanagedType.Interface)] PIValue NewValue, [In, MarshalAs(UnmanagedType.Interface)] PIValue OldValue, [In, Optional, DefaultParameterValue(null), MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
        /// <summary>
        /// Takes a PIValues and returns PIErrors, the same shape as UpdateValues.
        /// </summary>
        [DispId(22)]
        PISDKCommon.PIErrors RemoveSpecifiedValues([In, MarshalAs(UnmanagedType.Interface)] PIValues Values, [In, Optional, DefaultParameterValue(null), MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
    }

    /// <summary>
    /// One value with its timestamp and attributes. The CoClass attribute makes new PIValue()
    /// create a PIValueClass, so values for UpdateValues or ReplaceValue can be built in code;
    /// Value carries dispatch id 0 and is the DefaultMember.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("1D383A3E-44A5-4088-9C52-0B1AFD6AA444")]
    [CoClass(typeof(PIValueClass))]
    [DefaultMember("Value")]
    public interface PIValue : _PIValue {
        /// <summary>
        /// An object marshalled as a VARIANT, so its run-time type follows whatever was stored,
        /// such as a number or a string.
        /// </summary>
        [DispId(0)]
        object Value {
            [DispId(0)]
            get;
            [DispId(0)]
            [param: In]
            set;
        }
        /// <summary>
        /// TimeStamp and ValueAttributes are both settable, so a value built with new can be filled
        /// in before it is written.
        /// </summary>
        [DispId(1)]
        PITimeServer.PITime TimeStamp {
            [DispId(1)]
            get;
            [DispId(1)]
            [param: In]
            set;
        }
        [DispId(2)]
        PISDKCommon.NamedValues ValueAttributes {
            [DispId(2)]
            get;
            [DispId(2)]
            [param: In]
            set;
        }
    }

    /// <summary>
    /// new PIValues() creates a PIValuesClass. Count and the int indexer give positional access,
    /// and Direction and ReadOnly are settable on the collection itself. UpdateValues and
    /// RemoveSpecifiedValues take this type, and the Recorded calls return it.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("92232D8B-3B48-4C7E-B51D-ACB4477799E1")]
    [CoClass(typeof(PIValuesClass))]
    public interface PIValues : _PIValues {
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(0)]
        PIValue this[[In] int Index] {
            [DispId(0)]
            get;
        }
        [DispId(2)]
        DirectionConstants Direction {
            [DispId(2)]
            get;
            [DispId(2)]
            [param: In]
            set;
        }
        [DispId(3)]
        bool ReadOnly {
            [DispId(3)]
            get;
            [DispId(3)]
            [param: In]
            set;
        }
    }

    /// <summary>
    /// new PointList() creates a PointListClass; the indexer takes an object, so a position or a
    /// name both compile.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("8F56FB58-4BE5-4259-96E3-ADB215BFCFAE")]
    [CoClass(typeof(PointListClass))]
    public interface PointList : _PointList {
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(0)]
        PIPoint this[[In] object Index] {
            [DispId(0)]
            get;
        }
    }

    /// <summary>
    /// Pairs one PIPoint with one PIValue, both read-only.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("30003553-B1A5-4C10-994E-ECDCEF3EF8F5")]
    public interface PointValue {
        [DispId(1)]
        PIPoint PIPoint {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        PIValue PIValue {
            [DispId(2)]
            get;
        }
    }

    /// <summary>
    /// Pairs a state name with its integer Code; DefaultMember and dispatch id 0 both point at
    /// Name.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("15FDC870-D362-4B29-9783-F5B692A25201")]
    [DefaultMember("Name")]
    public interface DigitalState {
        [DispId(0)]
        string Name {
            [DispId(0)]
            get;
        }
        [DispId(1)]
        int Code {
            [DispId(1)]
            get;
        }
    }

    /// <summary>
    /// A named set of DigitalState items; its object indexer lets a position or a state name
    /// compile, and Count gives the number of items.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("DA3C4D7C-95DA-4038-8E47-29BCD26C8248")]
    public interface StateSet : IEnumerable {
        [DispId(1)]
        string Name {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        int Count {
            [DispId(2)]
            get;
        }
        [DispId(0)]
        DigitalState this[[In] object Index] {
            [DispId(0)]
            get;
        }
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Has no members; it only gives a managed name to its GUID, as the other empty interfaces here
    /// do.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("36A7DFBC-5438-4D52-9771-2D185298C421")]
    public interface StateSetsEvents {
    }

    /// <summary>The names of one enum of this library, in the order of their values.</summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("674B4FF8-5B17-4AEC-B764-54027CF10A90")]
    public interface PIConstant : IEnumerable {
        [DispId(1)]
        string Name {
            [DispId(1)]
            get;
        }
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Reached from PISDK.PIConstants, and each item is a PIConstant.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("D3B6569C-7544-4427-9C40-28CC6CB1793C")]
    public interface PIConstants : IEnumerable {
        [DispId(0)]
        PIConstant this[[In] object Index] {
            [DispId(0)]
            get;
        }
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// PIModuleDB.EventPipe returns this type. Take returns a PIEventObject whose EventData is an
    /// untyped object the caller must cast, and MaxNotifyFrequency is settable.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("C969DCB0-A0E2-467B-8869-A544B159A0C7")]
    public interface EventPipe {
        [DispId(0)]
        int Count {
            [DispId(0)]
            get;
        }
        [DispId(3)]
        int MaxNotifyFrequency {
            [DispId(3)]
            get;
            [DispId(3)]
            [param: In]
            set;
        }
        [DispId(6)]
        PIEventObject Take();
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("5DCD9159-C494-44E2-BEA1-D070C21A3430")]
    public interface EventPipeEvents {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("56AEADB1-8FC3-4FA5-B5E4-D5383C7F2EC4")]
    public interface PIEventObject {
        [DispId(1)]
        object EventData {
            [DispId(1)]
            get;
        }
    }

    /// <summary>
    /// IsWriteable is a method, so the answer comes from a fresh call each time. PIModule and
    /// PIModuleDB inherit it, and several types also hand out a separate IPISecurity through a
    /// Security property.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("4AA15DC1-BDDF-4885-A42A-A99C34A4953F")]
    public interface IPISecurity {
        [DispId(1)]
        bool IsWriteable();
    }

    /// <summary>
    /// Effective-date access to a module: Value, CurrentValue, NextValue, PrevValue, AddValue and
    /// Copy each return a PIModule, Values returns a PIModuleVersionList, and EffectiveDate and
    /// VersionString are read-only while Comment can be set.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("21D40089-3B28-4A8F-B745-CC157508E82C")]
    public interface IPIVersion {
        [DispId(1)]
        PITimeServer.PITime EffectiveDate {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        string VersionString {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        string Comment {
            [DispId(3)]
            get;
            [DispId(3)]
            [param: In]
            set;
        }
        /// <summary>
        /// EffectiveDate is a VARIANT, and RetrievalType is rtAtOrBefore (0) when left out.
        /// </summary>
        [DispId(4)]
        PIModule Value([In, MarshalAs(UnmanagedType.Struct)] object EffectiveDate, [In, Optional, DefaultParameterValue(RetrievalTypeConstants.rtAtOrBefore)] RetrievalTypeConstants RetrievalType);
        /// <summary>
        /// BoundaryType defaults to btInside, the same as in PIData.RecordedValues.
        /// </summary>
        [DispId(5)]
        PIModuleVersionList Values([In, MarshalAs(UnmanagedType.Struct)] object StartTime, [In, MarshalAs(UnmanagedType.Struct)] object EndTime, [In, Optional, DefaultParameterValue(BoundaryTypeConstants.btInside)] BoundaryTypeConstants BoundaryType);
        [DispId(6)]
        PIModule CurrentValue();
        [DispId(7)]
        PIModule NextValue();
        [DispId(8)]
        PIModule PrevValue();
        [DispId(9)]
        PIModule AddValue([In, MarshalAs(UnmanagedType.Struct)] object EffectiveDate);
        [DispId(10)]
        PIModule Copy([In, MarshalAs(UnmanagedType.Struct)] object EffectiveDate);
        [DispId(11)]
        void RemoveValue();
        /// <summary>
        /// Returns IUnknown as a plain object; the caller casts it to the collection interface it
        /// expects.
        /// </summary>
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object ChildCollection();
    }

    /// <summary>
    /// PIHeading can only be read here; a change goes through SetPIHeading. Version gives the
    /// IPIVersion of this module, ParentList returns a PIModuleList and PIModules returns this
    /// module's PIModules. Name carries dispatch id 0 and is the DefaultMember.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("D9CAA6BB-11DF-4C3E-9970-591C095656B6")]
    [DefaultMember("Name")]
    public interface PIModule : IPISecurity {
        [DispId(0)]
        string Name {
            [DispId(0)]
            get;
            [DispId(0)]
            [param: In]
            set;
        }
        [DispId(1)]
        string Description {
            [DispId(1)]
            get;
            [DispId(1)]
            [param: In]
            set;
        }
        [DispId(2)]
        PIHeading PIHeading {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        void SetPIHeading([In, MarshalAs(UnmanagedType.Interface)] PIHeading pHeading);
        [DispId(4)]
        string UniqueID {
            [DispId(4)]
            get;
        }
        /// <summary>
        /// SetQueryDate takes a PITime, and PIModuleDB declares a method with the same signature.
        /// </summary>
        [DispId(6)]
        void SetQueryDate([In, MarshalAs(UnmanagedType.Interface)] PITimeServer.PITime pQueryDate);
        [DispId(7)]
        PIAliases PIAliases {
            [DispId(7)]
            get;
        }
        /// <summary>
        /// IsPIUnit is a settable bool, unlike UniqueID, which is read-only.
        /// </summary>
        [DispId(9)]
        bool IsPIUnit {
            [DispId(9)]
            get;
            [DispId(9)]
            [param: In]
            set;
        }
        [DispId(11)]
        PIProperties PIProperties {
            [DispId(11)]
            get;
        }
        [DispId(16)]
        Server Server {
            [DispId(16)]
            get;
        }
        [DispId(17)]
        PIModuleList ParentList {
            [DispId(17)]
            get;
        }
        [DispId(18)]
        PIModules PIModules {
            [DispId(18)]
            get;
        }
        [DispId(20)]
        IPISecurity Security {
            [DispId(20)]
            get;
        }
        [DispId(21)]
        IPIVersion Version {
            [DispId(21)]
            get;
        }
    }

    /// <summary>
    /// Add takes a name and an optional EffectiveDate VARIANT, Insert takes an existing PIModule,
    /// and Remove takes an object, so a name string or a PIModule both compile.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("99F6FBEF-5595-40FB-86ED-F184EA6EC45D")]
    public interface PIModules : IEnumerable {
        [DispId(0)]
        PIModule this[[In] object Index] {
            [DispId(0)]
            get;
        }
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        PIModule Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional, MarshalAs(UnmanagedType.Struct)] object EffectiveDate);
        [DispId(3)]
        void Insert([In, MarshalAs(UnmanagedType.Interface)] PIModule Module);
        [DispId(4)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object NameOrModule);
        [DispId(5)]
        IPISecurity Security {
            [DispId(5)]
            get;
        }
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// SetQueryDate is declared first although its dispatch id is 4; that order, not the id, sets
    /// the vtable layout, so keep the members in this order.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("7BEB0946-288C-4797-81A5-30260B080D1F")]
    public interface PIModuleDB : IPISecurity {
        [DispId(4)]
        void SetQueryDate([In, MarshalAs(UnmanagedType.Interface)] PITimeServer.PITime pQueryDate);
        [DispId(1)]
        PIModules PIModules {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        PIHeadingSets PIHeadingSets {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        Server Server {
            [DispId(3)]
            get;
        }
        [DispId(5)]
        EventPipe EventPipe {
            [DispId(5)]
            get;
        }
    }

    /// <summary>
    /// new PIModuleList() creates a PIModuleListClass; Insert adds an existing PIModule, and there
    /// is no Remove on this interface.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("0F71234E-4120-4665-A43E-8F0840EFAA1E")]
    [CoClass(typeof(PIModuleListClass))]
    public interface PIModuleList : IEnumerable {
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(0)]
        PIModule this[[In] object Index] {
            [DispId(0)]
            get;
        }
        [DispId(2)]
        void Insert([In, MarshalAs(UnmanagedType.Interface)] PIModule Module);
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("B139491F-D4F7-441F-93DE-DFA489FDFA4B")]
    public interface PIModuleVersionList : IEnumerable {
        /// <summary>
        /// IPIVersion.Values returns this type; unlike PIModules, its indexer takes only an int.
        /// </summary>
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(0)]
        PIModule this[[In] int Index] {
            [DispId(0)]
            get;
        }
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("B680DF6D-97EB-41E5-9177-4BCD7E2A2F42")]
    public interface PIModuleTemplate {
    }

    /// <summary>
    /// A heading's name, description and int Level are all settable; PIHeadingSet returns the set
    /// it belongs to.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("F9DC5F9D-F61D-4BFB-BBF1-FA6349F917CB")]
    [DefaultMember("Name")]
    public interface PIHeading {
        [DispId(0)]
        string Name {
            [DispId(0)]
            get;
            [DispId(0)]
            [param: In]
            set;
        }
        [DispId(1)]
        string Description {
            [DispId(1)]
            get;
            [DispId(1)]
            [param: In]
            set;
        }
        [DispId(2)]
        int Level {
            [DispId(2)]
            get;
            [DispId(2)]
            [param: In]
            set;
        }
        [DispId(3)]
        PIHeadingSet PIHeadingSet {
            [DispId(3)]
            get;
        }
        [DispId(4)]
        IPISecurity Security {
            [DispId(4)]
            get;
        }
        [DispId(5)]
        Server Server {
            [DispId(5)]
            get;
        }
        [DispId(6)]
        string UniqueID {
            [DispId(6)]
            get;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("94C6EC7B-1097-4D8D-9397-AB562BEBD9CE")]
    public interface PIHeadings : IEnumerable {
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(0)]
        PIHeading this[[In] object Index] {
            [DispId(0)]
            get;
        }
        /// <summary>
        /// Description defaults to an empty string and Level to 0 when left out.
        /// </summary>
        [DispId(2)]
        PIHeading Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Description, [In, Optional, DefaultParameterValue(0)] int Level);
        /// <summary>
        /// Remove takes an object, so a heading name or a PIHeading both compile.
        /// </summary>
        [DispId(3)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object NameOrHeading);
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("02701319-0D34-4203-9317-C6EF5181A009")]
    [DefaultMember("Name")]
    public interface PIHeadingSet {
        [DispId(0)]
        string Name {
            [DispId(0)]
            get;
            [DispId(0)]
            [param: In]
            set;
        }
        [DispId(1)]
        string Description {
            [DispId(1)]
            get;
            [DispId(1)]
            [param: In]
            set;
        }
        [DispId(2)]
        PIHeadings PIHeadings {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        IPISecurity Security {
            [DispId(3)]
            get;
        }
        [DispId(4)]
        Server Server {
            [DispId(4)]
            get;
        }
        [DispId(5)]
        string UniqueID {
            [DispId(5)]
            get;
        }
    }

    /// <summary>
    /// Count, Security and the indexer are declared in that order, which fixes their vtable slots
    /// whatever their dispatch ids.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("F80387E4-EA39-4F18-9F04-77694752D241")]
    public interface PIHeadingSets : IEnumerable {
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(4)]
        IPISecurity Security {
            [DispId(4)]
            get;
        }
        [DispId(0)]
        PIHeadingSet this[[In] object Index] {
            [DispId(0)]
            get;
        }
        [DispId(2)]
        PIHeadingSet Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Description);
        [DispId(3)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object NameOrHeadingSet);
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// PIProperties holds a property's children and Parent returns the PIProperty above it, so
    /// properties form a tree; Value is an object marshalled as a VARIANT.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("FAA3F71B-43EF-4977-BEB5-A6E4FF36D798")]
    [DefaultMember("Value")]
    public interface PIProperty {
        [DispId(0)]
        string Name {
            [DispId(0)]
            get;
            [DispId(0)]
            [param: In]
            set;
        }
        [DispId(1)]
        object Value {
            [DispId(1)]
            get;
            [DispId(1)]
            [param: In]
            set;
        }
        [DispId(2)]
        PIProperties PIProperties {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        PIProperty Parent {
            [DispId(3)]
            get;
        }
        [DispId(4)]
        Server Server {
            [DispId(4)]
            get;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("F788ADAB-BA20-495F-9E19-9C904C3FF73C")]
    public interface PIProperties : IEnumerable {
        [DispId(0)]
        PIProperty this[[In] object Index] {
            [DispId(0)]
            get;
        }
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        /// <summary>
        /// Value is a VARIANT, so any type that marshals to one compiles; Remove takes an object,
        /// so a name or a PIProperty both work at compile time.
        /// </summary>
        [DispId(2)]
        PIProperty Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] object Value);
        [DispId(3)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object NameOrProperty);
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// DataSource can be replaced after creation, but IsBatchAnchored is read-only here, so among
    /// these interfaces it is chosen only through PIAliases.Add.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("BD6D844E-1445-420E-9E8A-FA975ABC6D60")]
    [DefaultMember("Name")]
    public interface PIAlias {
        [DispId(0)]
        string Name {
            [DispId(0)]
            get;
            [DispId(0)]
            [param: In]
            set;
        }
        [DispId(1)]
        PIPoint DataSource {
            [DispId(1)]
            get;
            [DispId(1)]
            [param: In]
            set;
        }
        [DispId(2)]
        bool IsBatchAnchored {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        PIModule Parent {
            [DispId(3)]
            get;
        }
        [DispId(4)]
        Server Server {
            [DispId(4)]
            get;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("871B7261-AE7D-4DCC-BF02-BBBA99640679")]
    public interface PIAliases : IEnumerable {
        [DispId(0)]
        PIAlias this[[In] object Index] {
            [DispId(0)]
            get;
        }
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        /// <summary>
        /// IsBatchAnchored is false when left out.
        /// </summary>
        [DispId(2)]
        PIAlias Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Interface)] PIPoint DataSource, [In, Optional, DefaultParameterValue(false)] bool IsBatchAnchored);
        [DispId(3)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object NameOrAlias);
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("AAEB419E-E44E-498D-A8D9-E19025634324")]
    public interface PIAliasList2 : IEnumerable {
        /// <summary>
        /// Count and an int indexer only, so items are reached by position, not by name.
        /// </summary>
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(0)]
        PIAlias this[[In] int Index] {
            [DispId(0)]
            get;
        }
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Creator, CreationDate, Modifier, ModifyDate and IsFile are read-only, while Name, Value and
    /// Description are settable; Export and Import each take a file path string.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("70BE01BC-1F74-4636-965B-0B370F2E6734")]
    [DefaultMember("Value")]
    public interface PIAnnotation {
        [DispId(0)]
        string Name {
            [DispId(0)]
            get;
            [DispId(0)]
            [param: In]
            set;
        }
        [DispId(1)]
        object Value {
            [DispId(1)]
            get;
            [DispId(1)]
            [param: In]
            set;
        }
        [DispId(2)]
        string Description {
            [DispId(2)]
            get;
            [DispId(2)]
            [param: In]
            set;
        }
        [DispId(3)]
        bool IsFile {
            [DispId(3)]
            get;
        }
        [DispId(4)]
        string Creator {
            [DispId(4)]
            get;
        }
        [DispId(5)]
        PITimeServer.PITime CreationDate {
            [DispId(5)]
            get;
        }
        [DispId(6)]
        string Modifier {
            [DispId(6)]
            get;
        }
        [DispId(7)]
        PITimeServer.PITime ModifyDate {
            [DispId(7)]
            get;
        }
        [DispId(8)]
        void Export([In, MarshalAs(UnmanagedType.BStr)] string FilePath);
        [DispId(9)]
        void Import([In, MarshalAs(UnmanagedType.BStr)] string FilePath);
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("C7DD1E52-251C-4C2B-9077-8778C5DEF1A5")]
    [CoClass(typeof(PIAnnotationsClass))]
    public interface PIAnnotations : IEnumerable {
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(0)]
        PIAnnotation this[[In] int Index] {
            [DispId(0)]
            get;
        }
        /// <summary>
        /// new PIAnnotations() creates a PIAnnotationsClass. IsFile defaults to false and Filename
        /// to an empty string, and Value is a VARIANT.
        /// </summary>
        [DispId(2)]
        PIAnnotation Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.BStr)] string Description, [In, MarshalAs(UnmanagedType.Struct)] object Value, [In, Optional, DefaultParameterValue(false)] bool IsFile, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string Filename);
        /// <summary>
        /// Remove takes an object, so an int index or a PIAnnotation both compile.
        /// </summary>
        [DispId(3)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object IndexOrAnnotation);
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("A77A1843-3051-4A47-952D-8D5DF8951ABF")]
    public interface PIUnitBatch {
        /// <summary>
        /// PIUnitBatch, PIBatch and PICampaign each expose EndTime as a PITime.
        /// </summary>
        [DispId(1)]
        PITimeServer.PITime EndTime {
            [DispId(1)]
            get;
        }
    }

    /// <summary>
    /// Adds nothing to _PIUnitBatchList; it only binds its GUID.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("1A90BD8D-AC01-4B2F-84FA-E5AA9613D93D")]
    public interface PIUnitBatchList : _PIUnitBatchList {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("A8074970-8C2B-494A-8755-31A6A7C26AA4")]
    public interface PIBatch {
        [DispId(1)]
        string BatchID {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        PITimeServer.PITime EndTime {
            [DispId(2)]
            get;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("1BAD3CCB-40B5-46CE-ABB2-075A1D087848")]
    public interface PIBatchDB {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("F66D6A59-84F1-440A-90FB-61A0ABBE9637")]
    public interface PICampaign {
        [DispId(1)]
        string UniqueID {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        PITimeServer.PITime EndTime {
            [DispId(2)]
            get;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("F0C193E8-4C46-4466-A220-27430217EE0E")]
    public interface PITransferRecord {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("4A2E3D3F-2F62-44E4-A22C-8D6EE08E9927")]
    public interface PITransferRecordDB {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("F8330176-9C2F-4182-BD06-DA0F92625D03")]
    public interface PITransferRecordList {
    }

    /// <summary>
    /// Has no members of its own; the CoClass attribute makes new PI3PIPoint() create a
    /// PI3PIPointClass.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("5E82E133-8BCF-4BBB-A214-951BA352E683")]
    [CoClass(typeof(PI3PIPointClass))]
    public interface PI3PIPoint : _IGenericPIPoint2 {
    }

    /// <summary>
    /// ListMembers is a method returning a CollectiveMemberList, while OpenServers is a property
    /// returning a CollectiveList. MemberOpen takes the member as a VARIANT, with a connection
    /// string that is empty by default, and returns a Server.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("E23646CE-241B-4649-803F-08B9FD80A0A4")]
    public interface IPICollective {
        [DispId(1)]
        bool IsCollectiveMember {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        string CollectiveName {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        string CollectiveDescription {
            [DispId(3)]
            get;
        }
        [DispId(4)]
        pisdkCollectiveConnectionType CollectiveConnectionType {
            [DispId(4)]
            get;
        }
        [DispId(5)]
        pisdkCollectiveNodeType ConnectedMemberType {
            [DispId(5)]
            get;
        }
        [DispId(6)]
        CollectiveMemberList ListMembers();
        [DispId(7)]
        CollectiveList OpenServers {
            [DispId(7)]
            get;
        }
        [DispId(8)]
        Server MemberOpen([In, MarshalAs(UnmanagedType.Struct)] object Member, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string ConnectionString);
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("D74B1442-D456-4022-89D8-A6A810EF7B08")]
    public interface CollectiveList : IEnumerable {
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Derives from CollectiveList without adding members, so it offers only Count and enumeration.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("53EB06F5-6F7B-47BE-8D1A-0530986B198C")]
    public interface CollectiveMemberList : CollectiveList {
    }

    /// <summary>
    /// Path is read-only, while PathOverride, Port, Priority, Timeout and ConnectTimeout can be
    /// set; Name carries dispatch id 0 and is the DefaultMember.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("2B5BBE84-0E08-45FD-89FA-D1C4F5A63320")]
    [DefaultMember("Name")]
    public interface ICollectiveMember2 {
        [DispId(0)]
        string Name {
            [DispId(0)]
            get;
        }
        [DispId(1)]
        string Description {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        pisdkCollectiveNodeType NodeType {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        string Path {
            [DispId(3)]
            get;
        }
        [DispId(4)]
        int Priority {
            [DispId(4)]
            get;
            [DispId(4)]
            [param: In]
            set;
        }
        [DispId(5)]
        string ServerID {
            [DispId(5)]
            get;
        }
        [DispId(6)]
        string DefaultUser {
            [DispId(6)]
            get;
        }
        [DispId(7)]
        int Timeout {
            [DispId(7)]
            get;
            [DispId(7)]
            [param: In]
            set;
        }
        [DispId(8)]
        int ConnectTimeout {
            [DispId(8)]
            get;
            [DispId(8)]
            [param: In]
            set;
        }
        [DispId(21)]
        string PathOverride {
            [DispId(21)]
            get;
            [DispId(21)]
            [param: In]
            set;
        }
        [DispId(22)]
        int Port {
            [DispId(22)]
            get;
            [DispId(22)]
            [param: In]
            set;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("ACBF7C54-23D9-424B-8352-199C7DC9ED69")]
    public interface CollectiveMember : ICollectiveMember2 {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("52D71C00-87DA-4C4C-882C-7B035CC1DFFE")]
    public interface IPIDispatch {
        /// <summary>
        /// ioArray is passed by ref in both directions, so after the call the caller's variable may
        /// hold a different array; ResultErrors is out and is always assigned by the callee;
        /// asynchStatus is null when left out.
        /// </summary>
        [DispId(1)]
        void RPCInvoke([In, MarshalAs(UnmanagedType.BStr)] string DispatchKey, [In] int ioCount, [In] int Reserved, [In, MarshalAs(UnmanagedType.BStr)] string Command, [In, Out] ref Array ioArray, out Array ResultErrors, [In, Optional, DefaultParameterValue(null), MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
    }

    /// <summary>
    /// Three getters return NamedValues, and only the environment options have a setter. That
    /// setter returns PIErrors and takes Persist, which is false when left out.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("87A9D7A9-3EEC-4E84-8EB2-27B6DA39ED3C")]
    public interface IPISDKOptions {
        [DispId(1)]
        PISDKCommon.NamedValues GetAuthenticationOptions();
        [DispId(2)]
        PISDKCommon.NamedValues GetDirectoryOptions();
        [DispId(3)]
        PISDKCommon.NamedValues GetEnvironmentOptions();
        [DispId(4)]
        PISDKCommon.PIErrors SetEnvironmentOptions([In, MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues Options, [In, Optional, DefaultParameterValue(false)] bool Persist);
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("5B606B4C-F17A-43ED-8E4F-F6A02458550E")]
    public interface IServerConnect {
        /// <summary>
        /// ConnectionBytes is passed by ref, so the array the caller holds after the call may not
        /// be the one it passed in.
        /// </summary>
        [DispId(1)]
        void Open_s([In, Out] ref Array ConnectionBytes);
        [DispId(2)]
        string DisplayUser {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        string CurrentAuthenticationProtocol {
            [DispId(3)]
            get;
        }
        [DispId(4)]
        int SecurityBehavior {
            [DispId(4)]
            get;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("72749CD2-E1A9-44D6-8B60-CFDCEE11F966")]
    public interface IServerID {
        [DispId(1)]
        string IDFromServer {
            [DispId(1)]
            get;
        }
        /// <summary>
        /// IDFromServer is read-only, and ResetKSTServerID takes no arguments and returns nothing.
        /// </summary>
        [DispId(2)]
        void ResetKSTServerID();
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("64C86111-2ABA-451C-86AD-4D1271F333A7")]
    public interface IPIAppIdentity {
        /// <summary>
        /// Identifier is the only member and can be both read and set.
        /// </summary>
        [DispId(1)]
        string Identifier {
            [DispId(1)]
            get;
            [DispId(1)]
            [param: In]
            set;
        }
    }

    /// <summary>The option names SendLogMessage reads.</summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("2A9ACDF0-8BDD-433A-A347-35451352FA47")]
    public interface IMessageSendNames {
        [DispId(1)]
        string SeverityOverride {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        string Category {
            [DispId(2)]
            get;
        }
    }

    /// <summary>The option names List2 reads.</summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("905CD02C-B5AE-4C65-8286-41B85F8A4611")]
    public interface IMessageFilterNames {
        [DispId(1)]
        string Source1_Filter {
            [DispId(1)]
            get;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("99753926-9E55-4484-A5A2-CAA758CD9635")]
    public interface MessageLog {
        /// <summary>
        /// Takes one message as a BStr; MessageLog2 builds on this interface.
        /// </summary>
        [DispId(1)]
        void PutString([In, MarshalAs(UnmanagedType.BStr)] string Message);
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("FB92F5BE-44C1-4864-8CB6-0F48F8386C46")]
    public interface MessageLog2 : MessageLog {
        /// <summary>
        /// MessageSendNames and MessageFilterNames return objects whose string properties give
        /// option names, not option values.
        /// </summary>
        [DispId(1)]
        IMessageSendNames MessageSendNames {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        IMessageFilterNames MessageFilterNames {
            [DispId(2)]
            get;
        }
        /// <summary>
        /// Messages is required, while Options is optional and null when left out.
        /// </summary>
        [DispId(3)]
        void SendLogMessage([In] int Reserved, [In, MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues Messages, [In, Optional, DefaultParameterValue(null), MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues Options);
        /// <summary>
        /// None of the ten parameters is optional, so every call passes all of them, including
        /// asynchStatus and Reserved; the result is a LogMessagesEx.
        /// </summary>
        [DispId(4)]
        LogMessagesEx List2([In] DateTime StartTime, [In] DateTime EndTime, [In] int MaxCount, [In, MarshalAs(UnmanagedType.BStr)] string ProgramName, [In, MarshalAs(UnmanagedType.BStr)] string MessageMask, [In] int ID, [In] pisdkSeverityLevel Severity, [In, MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues Filters, [In, MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus, [In] int Reserved);
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("3AA0CFC7-B155-48D4-8312-A2DCC6C94BE5")]
    public interface LogMessagesEx : IEnumerable {
        /// <summary>
        /// Count and an int indexer give positional access to LogMessage2 entries.
        /// </summary>
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(0)]
        LogMessage2 this[[In] int Index] {
            [DispId(0)]
            get;
        }
        [DispId(-4)]
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// LogTime is a DateTime and LoggedPITime a PITime on the same entry. The Process fields and
    /// the Originating fields are two separate triples of host, OS user and PI user.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("00FF9189-B393-4EC6-9DC2-22BB809C8879")]
    public interface LogMessage2 {
        [DispId(1)]
        int ID {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        string message {
            [DispId(2)]
            get;
        }
        [DispId(3)]
        DateTime LogTime {
            [DispId(3)]
            get;
        }
        [DispId(4)]
        PITimeServer.PITime LoggedPITime {
            [DispId(4)]
            get;
        }
        [DispId(5)]
        pisdkSeverityLevel Severity {
            [DispId(5)]
            get;
        }
        [DispId(6)]
        string Category {
            [DispId(6)]
            get;
        }
        [DispId(7)]
        int Priority {
            [DispId(7)]
            get;
        }
        [DispId(8)]
        string ProgramName {
            [DispId(8)]
            get;
        }
        [DispId(9)]
        int PID {
            [DispId(9)]
            get;
        }
        [DispId(10)]
        string Source1 {
            [DispId(10)]
            get;
        }
        [DispId(11)]
        string Source2 {
            [DispId(11)]
            get;
        }
        [DispId(12)]
        string ProcessHost {
            [DispId(12)]
            get;
        }
        [DispId(13)]
        string ProcessOSUser {
            [DispId(13)]
            get;
        }
        [DispId(14)]
        string ProcessPIUser {
            [DispId(14)]
            get;
        }
        [DispId(15)]
        string OriginatingHost {
            [DispId(15)]
            get;
        }
        [DispId(16)]
        string OriginatingOSUser {
            [DispId(16)]
            get;
        }
        [DispId(17)]
        string OriginatingPIUser {
            [DispId(17)]
            get;
        }
    }
}
