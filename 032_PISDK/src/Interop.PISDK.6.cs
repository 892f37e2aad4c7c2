namespace PISDK {
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;

    // Interop types the other files of 029 and 032 and the callers use that no file declared,
    // written from their uses. The classes behind them are the stand-in's (stubs/PISDK).

    public enum ArchiveSummaryTypeConstants {
    }

    public enum ArchiveSummariesTypeConstants {
    }

    public enum BoundaryTypeConstants {
    }

    public enum CalculationBasisConstants {
    }

    public enum ConditionalConstants {
    }

    public enum ContainsConstants {
    }

    public enum DataMergeConstants {
    }

    public enum DataRemovalConstants {
    }

    public enum DirectionConstants {
    }

    public enum DuplicateConstants {
    }

    public enum EventPipeTypeConstants {
    }

    public enum FilterSampleTypeConstants {
    }

    public enum FilteredViewConstants {
    }

    public enum ModuleBatchDBAttributeConstants {
    }

    public enum OverflowCauseConstants {
    }

    public enum PointTypeConstants {
    }

    public enum RetrievalTypeConstants {
    }

    public enum SampleTypeConstants {
    }

    public enum EventActionConstants {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    [CoClass(typeof(PISDKClass))]
    public interface PISDK {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    [CoClass(typeof(PointListClass))]
    public interface PointList : _PointList {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    [CoClass(typeof(PIValueClass))]
    public interface PIValue : _PIValue {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    [CoClass(typeof(PIValuesClass))]
    public interface PIValues : _PIValues {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    [CoClass(typeof(PIAnnotationsClass))]
    public interface PIAnnotations {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    [CoClass(typeof(PIModuleListClass))]
    public interface PIModuleList {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    [CoClass(typeof(PI3PIPointClass))]
    public interface PI3PIPoint : _IGenericPIPoint2 {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface IPISDK2 {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface Servers {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface Server {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIServers {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIPoints {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIPoint {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface IPointList2 {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIData {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface IPIData2 {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PointAttribute {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PointAttributes {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PointClass {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PointClasses {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface DigitalState {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface StateSet {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface StateSetsEvents {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface EventPipe {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface EventPipeEvents {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIEventObject {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIModule {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIModules {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIModuleDB {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIModuleTemplate {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIModuleVersionList {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIHeading {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIHeadings {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIHeadingSet {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIHeadingSets {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIProperty {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIProperties {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIAlias {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIAliases {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIAliasList2 {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface Aliases {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIUnitBatch {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIUnitBatchList : _PIUnitBatchList {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIBatch {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIBatchDB {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PICampaign {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PITransferRecord {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PITransferRecordDB {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PITransferRecordList {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIAnnotation {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface IPISecurity {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface IPIVersion {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PointValue {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIConstant {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface PIUser {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface IPICollective {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface CollectiveMember {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface ICollectiveMember2 {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface CollectiveMemberList {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface CollectiveList {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface IPIDispatch {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface IPISDKOptions {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface IServerConnect {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface IServerID {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface IPIAppIdentity {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface IMessageSendNames {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface MessageLog {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface MessageLog2 {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface LogMessagesEx {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface LogMessage2 {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("@GUID@")]
    public interface ITagSearchOption {
    }
}
