namespace OSIsoft.AF.Properties {
    using System;
    
    
    internal partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to UserName.
        /// </summary>
        internal static string ENUM_AFSessionSortField_UserName {
            get {
                return ResourceManager.GetString("ENUM_AFSessionSortField_UserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Critical.
        /// </summary>
        internal static string ENUM_AFSeverity_Critical {
            get {
                return ResourceManager.GetString("ENUM_AFSeverity_Critical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Information.
        /// </summary>
        internal static string ENUM_AFSeverity_Information {
            get {
                return ResourceManager.GetString("ENUM_AFSeverity_Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Major.
        /// </summary>
        internal static string ENUM_AFSeverity_Major {
            get {
                return ResourceManager.GetString("ENUM_AFSeverity_Major", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minor.
        /// </summary>
        internal static string ENUM_AFSeverity_Minor {
            get {
                return ResourceManager.GetString("ENUM_AFSeverity_Minor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string ENUM_AFSeverity_None {
            get {
                return ResourceManager.GetString("ENUM_AFSeverity_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        internal static string ENUM_AFSeverity_Warning {
            get {
                return ResourceManager.GetString("ENUM_AFSeverity_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EndTime.
        /// </summary>
        internal static string ENUM_AFSortField_EndTime {
            get {
                return ResourceManager.GetString("ENUM_AFSortField_EndTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Id.
        /// </summary>
        internal static string ENUM_AFSortField_ID {
            get {
                return ResourceManager.GetString("ENUM_AFSortField_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string ENUM_AFSortField_Name {
            get {
                return ResourceManager.GetString("ENUM_AFSortField_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to StartTime.
        /// </summary>
        internal static string ENUM_AFSortField_StartTime {
            get {
                return ResourceManager.GetString("ENUM_AFSortField_StartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string ENUM_AFSortField_Type {
            get {
                return ResourceManager.GetString("ENUM_AFSortField_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ascending.
        /// </summary>
        internal static string ENUM_AFSortOrder_Ascending {
            get {
                return ResourceManager.GetString("ENUM_AFSortOrder_Ascending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Descending.
        /// </summary>
        internal static string ENUM_AFSortOrder_Descending {
            get {
                return ResourceManager.GetString("ENUM_AFSortOrder_Descending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabled.
        /// </summary>
        internal static string ENUM_AFStatus_Disabled {
            get {
                return ResourceManager.GetString("ENUM_AFStatus_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        internal static string ENUM_AFStatus_Enabled {
            get {
                return ResourceManager.GetString("ENUM_AFStatus_Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string ENUM_AFStatus_Error {
            get {
                return ResourceManager.GetString("ENUM_AFStatus_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string ENUM_AFStatus_None {
            get {
                return ResourceManager.GetString("ENUM_AFStatus_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NotReady.
        /// </summary>
        internal static string ENUM_AFStatus_NotReady {
            get {
                return ResourceManager.GetString("ENUM_AFStatus_NotReady", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_All {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ALL for non-numeric data, these are Total, Count, PercentGood only.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_AllForNonNumeric {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_AllForNonNumeric", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Average.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_Average {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_Average", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Count.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_Count {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_Count", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_Maximum {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_Maximum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_Minimum {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_Minimum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_None {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PercentGood.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_PercentGood {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_PercentGood", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PopulationStdDev.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_PopulationStdDev {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_PopulationStdDev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Range.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_Range {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_Range", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to StdDev.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_StdDev {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_StdDev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_Total {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_Total", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TotalWithUOM.
        /// </summary>
        internal static string ENUM_AFSummaryTypes_TotalWithUOM {
            get {
                return ResourceManager.GetString("ENUM_AFSummaryTypes_TotalWithUOM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed.
        /// </summary>
        internal static string ENUM_AFSyncStatus_Failed {
            get {
                return ResourceManager.GetString("ENUM_AFSyncStatus_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Good.
        /// </summary>
        internal static string ENUM_AFSyncStatus_Good {
            get {
                return ResourceManager.GetString("ENUM_AFSyncStatus_Good", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NoConfiguredPublisher.
        /// </summary>
        internal static string ENUM_AFSyncStatus_NoConfiguredPublisher {
            get {
                return ResourceManager.GetString("ENUM_AFSyncStatus_NoConfiguredPublisher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NoConfiguredSubscriber.
        /// </summary>
        internal static string ENUM_AFSyncStatus_NoConfiguredSubscriber {
            get {
                return ResourceManager.GetString("ENUM_AFSyncStatus_NoConfiguredSubscriber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NoConfiguredSubscriptions.
        /// </summary>
        internal static string ENUM_AFSyncStatus_NoConfiguredSubscriptions {
            get {
                return ResourceManager.GetString("ENUM_AFSyncStatus_NoConfiguredSubscriptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retrying.
        /// </summary>
        internal static string ENUM_AFSyncStatus_Retrying {
            get {
                return ResourceManager.GetString("ENUM_AFSyncStatus_Retrying", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SnapshotNotReady.
        /// </summary>
        internal static string ENUM_AFSyncStatus_SnapshotNotReady {
            get {
                return ResourceManager.GetString("ENUM_AFSyncStatus_SnapshotNotReady", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        internal static string ENUM_AFSyncStatus_Unknown {
            get {
                return ResourceManager.GetString("ENUM_AFSyncStatus_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AllowUnsigned.
        /// </summary>
        internal static string ENUM_AFVerifySignatureLevel_AllowUnsigned {
            get {
                return ResourceManager.GetString("ENUM_AFVerifySignatureLevel_AllowUnsigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string ENUM_AFVerifySignatureLevel_None {
            get {
                return ResourceManager.GetString("ENUM_AFVerifySignatureLevel_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RequireSigned.
        /// </summary>
        internal static string ENUM_AFVerifySignatureLevel_RequireSigned {
            get {
                return ResourceManager.GetString("ENUM_AFVerifySignatureLevel_RequireSigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RequireSignedTrustedProvider.
        /// </summary>
        internal static string ENUM_AFVerifySignatureLevel_RequireSignedTrustedProvider {
            get {
                return ResourceManager.GetString("ENUM_AFVerifySignatureLevel_RequireSignedTrustedProvider", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AutoCreate.
        /// </summary>
        internal static string ENUM_AutoCreateOption_AutoCreate {
            get {
                return ResourceManager.GetString("ENUM_AutoCreateOption_AutoCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AutoCreateAndStart.
        /// </summary>
        internal static string ENUM_AutoCreateOption_AutoCreateAndStart {
            get {
                return ResourceManager.GetString("ENUM_AutoCreateOption_AutoCreateAndStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DoNotCreate.
        /// </summary>
        internal static string ENUM_AutoCreateOption_DoNotCreate {
            get {
                return ResourceManager.GetString("ENUM_AutoCreateOption_DoNotCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prompt.
        /// </summary>
        internal static string ENUM_AutoCreateOption_Prompt {
            get {
                return ResourceManager.GetString("ENUM_AutoCreateOption_Prompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PIUserAuthentication.
        /// </summary>
        internal static string ENUM_PIAuthenticationMode_PIUserAuthentication {
            get {
                return ResourceManager.GetString("ENUM_PIAuthenticationMode_PIUserAuthentication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WindowsAuthentication.
        /// </summary>
        internal static string ENUM_PIAuthenticationMode_WindowsAuthentication {
            get {
                return ResourceManager.GetString("ENUM_PIAuthenticationMode_WindowsAuthentication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AllowExplicit.
        /// </summary>
        internal static string ENUM_PIAuthenticationOption_AllowExplicit {
            get {
                return ResourceManager.GetString("ENUM_PIAuthenticationOption_AllowExplicit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trust.
        /// </summary>
        internal static string ENUM_PIAuthenticationOption_Trust {
            get {
                return ResourceManager.GetString("ENUM_PIAuthenticationOption_Trust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Windows.
        /// </summary>
        internal static string ENUM_PIAuthenticationOption_Windows {
            get {
                return ResourceManager.GetString("ENUM_PIAuthenticationOption_Windows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Critical.
        /// </summary>
        internal static string ENUM_PIBufferHealthStatus_Critical {
            get {
                return ResourceManager.GetString("ENUM_PIBufferHealthStatus_Critical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabled.
        /// </summary>
        internal static string ENUM_PIBufferHealthStatus_Disabled {
            get {
                return ResourceManager.GetString("ENUM_PIBufferHealthStatus_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string ENUM_PIBufferHealthStatus_Error {
            get {
                return ResourceManager.GetString("ENUM_PIBufferHealthStatus_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FailedToInitialize.
        /// </summary>
        internal static string ENUM_PIBufferHealthStatus_FailedToInitialize {
            get {
                return ResourceManager.GetString("ENUM_PIBufferHealthStatus_FailedToInitialize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NotConfigured.
        /// </summary>
        internal static string ENUM_PIBufferHealthStatus_NotConfigured {
            get {
                return ResourceManager.GetString("ENUM_PIBufferHealthStatus_NotConfigured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NotRunning.
        /// </summary>
        internal static string ENUM_PIBufferHealthStatus_NotRunning {
            get {
                return ResourceManager.GetString("ENUM_PIBufferHealthStatus_NotRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string ENUM_PIBufferHealthStatus_Ok {
            get {
                return ResourceManager.GetString("ENUM_PIBufferHealthStatus_Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        internal static string ENUM_PIBufferHealthStatus_Unknown {
            get {
                return ResourceManager.GetString("ENUM_PIBufferHealthStatus_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        internal static string ENUM_PIBufferHealthStatus_Warning {
            get {
                return ResourceManager.GetString("ENUM_PIBufferHealthStatus_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fail.
        /// </summary>
        internal static string ENUM_PIConnectionResult_Fail {
            get {
                return ResourceManager.GetString("ENUM_PIConnectionResult_Fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NotAllowed.
        /// </summary>
        internal static string ENUM_PIConnectionResult_NotAllowed {
            get {
                return ResourceManager.GetString("ENUM_PIConnectionResult_NotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NotSupported.
        /// </summary>
        internal static string ENUM_PIConnectionResult_NotSupported {
            get {
                return ResourceManager.GetString("ENUM_PIConnectionResult_NotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NotTried.
        /// </summary>
        internal static string ENUM_PIConnectionResult_NotTried {
            get {
                return ResourceManager.GetString("ENUM_PIConnectionResult_NotTried", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success.
        /// </summary>
        internal static string ENUM_PIConnectionResult_Success {
            get {
                return ResourceManager.GetString("ENUM_PIConnectionResult_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EventCount.
        /// </summary>
        internal static string ENUM_PIPageType_EventCount {
            get {
                return ResourceManager.GetString("ENUM_PIPageType_EventCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TagCount.
        /// </summary>
        internal static string ENUM_PIPageType_TagCount {
            get {
                return ResourceManager.GetString("ENUM_PIPageType_TagCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BulkDataAccess.
        /// </summary>
        internal static string ENUM_PIServerFeature_BulkDataAccess {
            get {
                return ResourceManager.GetString("ENUM_PIServerFeature_BulkDataAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BulkRecordedValuesAtTimes.
        /// </summary>
        internal static string ENUM_PIServerFeature_BulkRecordedValuesAtTimes {
            get {
                return ResourceManager.GetString("ENUM_PIServerFeature_BulkRecordedValuesAtTimes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BulkSummary.
        /// </summary>
        internal static string ENUM_PIServerFeature_BulkSummary {
            get {
                return ResourceManager.GetString("ENUM_PIServerFeature_BulkSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DeleteRange.
        /// </summary>
        internal static string ENUM_PIServerFeature_DeleteRange {
            get {
                return ResourceManager.GetString("ENUM_PIServerFeature_DeleteRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FutureData.
        /// </summary>
        internal static string ENUM_PIServerFeature_FutureData {
            get {
                return ResourceManager.GetString("ENUM_PIServerFeature_FutureData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TimeSeriesDataPipe.
        /// </summary>
        internal static string ENUM_PIServerFeature_TimeSeriesDataPipe {
            get {
                return ResourceManager.GetString("ENUM_PIServerFeature_TimeSeriesDataPipe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unspecified.
        /// </summary>
        internal static string ENUM_PIServerFeature_Unspecified {
            get {
                return ResourceManager.GetString("ENUM_PIServerFeature_Unspecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WindowsSecurity.
        /// </summary>
        internal static string ENUM_PIServerFeature_WindowsSecurity {
            get {
                return ResourceManager.GetString("ENUM_PIServerFeature_WindowsSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AdminFunctionality.
        /// </summary>
        internal static string ENUM_PISystemFeatures_AdminFunctionality {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_AdminFunctionality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analysis.
        /// </summary>
        internal static string ENUM_PISystemFeatures_Analysis {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_Analysis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AttributeTrait.
        /// </summary>
        internal static string ENUM_PISystemFeatures_AttributeTrait {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_AttributeTrait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BaseTemplateOnly.
        /// </summary>
        internal static string ENUM_PISystemFeatures_BaseTemplateOnly {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_BaseTemplateOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CollectiveMembersUseCertificates.
        /// </summary>
        internal static string ENUM_PISystemFeatures_CollectiveMembersUseCertificates {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_CollectiveMembersUseCertificates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EFAttributeValueCapture.
        /// </summary>
        internal static string ENUM_PISystemFeatures_EFAttributeValueCapture {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_EFAttributeValueCapture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EnablePropagationOfTargetDeletion.
        /// </summary>
        internal static string ENUM_PISystemFeatures_EnablePropagationOfTargetDeletion {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_EnablePropagationOfTargetDeletion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EndTimeSearch.
        /// </summary>
        internal static string ENUM_PISystemFeatures_EndTimeSearch {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_EndTimeSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EventFrame.
        /// </summary>
        internal static string ENUM_PISystemFeatures_EventFrame {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_EventFrame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EventFrameAcknowledgement.
        /// </summary>
        internal static string ENUM_PISystemFeatures_EventFrameAcknowledgement {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_EventFrameAcknowledgement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ExternallyLinkedTable.
        /// </summary>
        internal static string ENUM_PISystemFeatures_ExternallyLinkedTable {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_ExternallyLinkedTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ExternallyLinkedTableWithNonImpersonatedUser.
        /// </summary>
        internal static string ENUM_PISystemFeatures_ExternallyLinkedTableWithNonImpersonatedUser {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_ExternallyLinkedTableWithNonImpersonatedUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ExternallyLinkedTableWithSecurity.
        /// </summary>
        internal static string ENUM_PISystemFeatures_ExternallyLinkedTableWithSecurity {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_ExternallyLinkedTableWithSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FindElementsByAttribute.
        /// </summary>
        internal static string ENUM_PISystemFeatures_FindElementsByAttribute {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_FindElementsByAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HiddenAndExcludedAttributes.
        /// </summary>
        internal static string ENUM_PISystemFeatures_HiddenAndExcludedAttributes {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_HiddenAndExcludedAttributes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HighAvailability.
        /// </summary>
        internal static string ENUM_PISystemFeatures_HighAvailability {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_HighAvailability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to InProgressSearch.
        /// </summary>
        internal static string ENUM_PISystemFeatures_InProgressSearch {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_InProgressSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Model.
        /// </summary>
        internal static string ENUM_PISystemFeatures_Model {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ModelAnalysis.
        /// </summary>
        internal static string ENUM_PISystemFeatures_ModelAnalysis {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_ModelAnalysis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ModifyAttributeDescription.
        /// </summary>
        internal static string ENUM_PISystemFeatures_ModifyAttributeDescription {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_ModifyAttributeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string ENUM_PISystemFeatures_None {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NoSandbox.
        /// </summary>
        internal static string ENUM_PISystemFeatures_NoSandbox {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_NoSandbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notification.
        /// </summary>
        internal static string ENUM_PISystemFeatures_Notification {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_Notification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NotificationRule.
        /// </summary>
        internal static string ENUM_PISystemFeatures_NotificationRule {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_NotificationRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NotificationTemplate.
        /// </summary>
        internal static string ENUM_PISystemFeatures_NotificationTemplate {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_NotificationTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OwnerSecurity.
        /// </summary>
        internal static string ENUM_PISystemFeatures_OwnerSecurity {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_OwnerSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to QuerySearch.
        /// </summary>
        internal static string ENUM_PISystemFeatures_QuerySearch {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_QuerySearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to QuerySearchAnalysis.
        /// </summary>
        internal static string ENUM_PISystemFeatures_QuerySearchAnalysis {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_QuerySearchAnalysis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to QuerySearchAttribute.
        /// </summary>
        internal static string ENUM_PISystemFeatures_QuerySearchAttribute {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_QuerySearchAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to QuerySearchValueByPath.
        /// </summary>
        internal static string ENUM_PISystemFeatures_QuerySearchValueByPath {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_QuerySearchValueByPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SecurityIdentity.
        /// </summary>
        internal static string ENUM_PISystemFeatures_SecurityIdentity {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_SecurityIdentity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TableConnection.
        /// </summary>
        internal static string ENUM_PISystemFeatures_TableConnection {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_TableConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TableParameters.
        /// </summary>
        internal static string ENUM_PISystemFeatures_TableParameters {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_TableParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TableTimeColumn.
        /// </summary>
        internal static string ENUM_PISystemFeatures_TableTimeColumn {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_TableTimeColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transfer.
        /// </summary>
        internal static string ENUM_PISystemFeatures_Transfer {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_Transfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UomCaseSensitive.
        /// </summary>
        internal static string ENUM_PISystemFeatures_UomCaseSensitive {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_UomCaseSensitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UomGroup.
        /// </summary>
        internal static string ENUM_PISystemFeatures_UomGroup {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_UomGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Versioning.
        /// </summary>
        internal static string ENUM_PISystemFeatures_Versioning {
            get {
                return ResourceManager.GetString("ENUM_PISystemFeatures_Versioning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SystemDefined.
        /// </summary>
        internal static string ENUM_UOMOrigin_SystemDefined {
            get {
                return ResourceManager.GetString("ENUM_UOMOrigin_SystemDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SystemModified.
        /// </summary>
        internal static string ENUM_UOMOrigin_SystemModified {
            get {
                return ResourceManager.GetString("ENUM_UOMOrigin_SystemModified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SystemReplaced.
        /// </summary>
        internal static string ENUM_UOMOrigin_SystemReplaced {
            get {
                return ResourceManager.GetString("ENUM_UOMOrigin_SystemReplaced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        internal static string ENUM_UOMOrigin_Unknown {
            get {
                return ResourceManager.GetString("ENUM_UOMOrigin_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UserDefined.
        /// </summary>
        internal static string ENUM_UOMOrigin_UserDefined {
            get {
                return ResourceManager.GetString("ENUM_UOMOrigin_UserDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Digital State.
        /// </summary>
        internal static string ENUMExtra_AFIdentity_DigitalState {
            get {
                return ResourceManager.GetString("ENUMExtra_AFIdentity_DigitalState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Digital State Set.
        /// </summary>
        internal static string ENUMExtra_AFIdentity_DigitalStateSet {
            get {
                return ResourceManager.GetString("ENUMExtra_AFIdentity_DigitalStateSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extended Property.
        /// </summary>
        internal static string ENUMExtra_AFIdentity_ExtendedProperty {
            get {
                return ResourceManager.GetString("ENUMExtra_AFIdentity_ExtendedProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PI State Set.
        /// </summary>
        internal static string ENUMExtra_AFIdentity_PIStateSet {
            get {
                return ResourceManager.GetString("ENUMExtra_AFIdentity_PIStateSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot set the values as the collection is marked as invalid.  Please re-call UpdateValues or LoadAttributeValues to resolve the invalid values..
        /// </summary>
        internal static string ERR_Aborted_Invalid_Values_ReplaceValues {
            get {
                return ResourceManager.GetString("ERR_Aborted_Invalid_Values_ReplaceValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot update the values as the collection is marked as invalid.  Please re-call UpdateValues or LoadAttributeValues to resolve the invalid values..
        /// </summary>
        internal static string ERR_Aborted_Invalid_Values_UpdateValues {
            get {
                return ResourceManager.GetString("ERR_Aborted_Invalid_Values_UpdateValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type references and categories may only be added to objects in the same Pediagree.
        /// </summary>
        internal static string ERR_ADD_ONLY_ALLOWED_ON_MODEL {
            get {
                return ResourceManager.GetString("ERR_ADD_ONLY_ALLOWED_ON_MODEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search name cannot be null..
        /// </summary>
        internal static string ERR_ADD_SEARCH_NAME_UNDEFINED {
            get {
                return ResourceManager.GetString("ERR_ADD_SEARCH_NAME_UNDEFINED", resourceCulture);
            }
        }
        
        /// <summary>
        ///  The attribute or element cannot be a child of an &apos;Individual&apos; child element.
        /// </summary>
        internal static string ERR_ADDING_CHILD_TO_INDIVIDUAL_CONTACT {
            get {
                return ResourceManager.GetString("ERR_ADDING_CHILD_TO_INDIVIDUAL_CONTACT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot directly add a dynamic attribute to an element.  Instead, create a dynamic element reference for the template, and then add dynamic attributes via that reference..
        /// </summary>
        internal static string ERR_ADDING_DYNATTRIBUTE {
            get {
                return ResourceManager.GetString("ERR_ADDING_DYNATTRIBUTE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An layer cannot be added to a layer from a different model..
        /// </summary>
        internal static string ERR_ADDING_LAYER_FROM_DIFF_MODEL {
            get {
                return ResourceManager.GetString("ERR_ADDING_LAYER_FROM_DIFF_MODEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot add an object that is already named and referenced..
        /// </summary>
        internal static string ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION {
            get {
                return ResourceManager.GetString("ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot add a new object to a reference collection..
        /// </summary>
        internal static string ERR_ADDING_NEWOBJECT_TO_REFCOLLECTION {
            get {
                return ResourceManager.GetString("ERR_ADDING_NEWOBJECT_TO_REFCOLLECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The output attribute is already in use by another rule..
        /// </summary>
        internal static string ERR_AFAnalysisError_DuplicateOutputAttribute {
            get {
                return ResourceManager.GetString("ERR_AFAnalysisError_DuplicateOutputAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specified analysis rule could not be loaded..
        /// </summary>
        internal static string ERR_AFAnalysisError_FailedToLoadAnalysisRule {
            get {
                return ResourceManager.GetString("ERR_AFAnalysisError_FailedToLoadAnalysisRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to lookup data reference..
        /// </summary>
        internal static string ERR_AFAnalysisError_FailedToLoadDataReference {
            get {
                return ResourceManager.GetString("ERR_AFAnalysisError_FailedToLoadDataReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error resolving input variables for rule..
        /// </summary>
        internal static string ERR_AFAnalysisError_FailedToLoadInputDataReferences {
            get {
                return ResourceManager.GetString("ERR_AFAnalysisError_FailedToLoadInputDataReferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to resolve required input variable..
        /// </summary>
        internal static string ERR_AFAnalysisError_FailedToResolveRequiredInputVariable {
            get {
                return ResourceManager.GetString("ERR_AFAnalysisError_FailedToResolveRequiredInputVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The output attribute is time sliced or time period summary and is incompatible with the analysis rule properties..
        /// </summary>
        internal static string ERR_AFAnalysisError_IncompatibleAttribute {
            get {
                return ResourceManager.GetString("ERR_AFAnalysisError_IncompatibleAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The output attribute is excluded and cannot be used.  Unexclude the attribute first if an output is needed..
        /// </summary>
        internal static string ERR_AFAnalysisError_InputIsExcluded {
            get {
                return ResourceManager.GetString("ERR_AFAnalysisError_InputIsExcluded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error evaluating rule.  The selected analysis to backfill rule does not support state passing when continuing computation across backfill intervals..
        /// </summary>
        internal static string ERR_AFANALYSISERROR_REQUIRESSTATEPASSINGSUPPORT {
            get {
                return ResourceManager.GetString("ERR_AFANALYSISERROR_REQUIRESSTATEPASSINGSUPPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error evaluating rule.  The selected analysis to backfill rule does not support recovering state when backfilling starts inside the outputs..
        /// </summary>
        internal static string ERR_AFANALYSISERROR_REQUIRESSTATERECOVERINGSUPPORT {
            get {
                return ResourceManager.GetString("ERR_AFANALYSISERROR_REQUIRESSTATERECOVERINGSUPPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error resolving input variables for rule..
        /// </summary>
        internal static string ERR_AFAnalysisError_VariableResolvedToIncompatibleType {
            get {
                return ResourceManager.GetString("ERR_AFAnalysisError_VariableResolvedToIncompatibleType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AF Data is not cached.
        /// </summary>
        internal static string ERR_AFDATA_NOTCACHED {
            get {
                return ResourceManager.GetString("ERR_AFDATA_NOTCACHED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Query mode is not set to any valid mode.
        /// </summary>
        internal static string ERR_AFQUERYMODE_NONE {
            get {
                return ResourceManager.GetString("ERR_AFQUERYMODE_NONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The AF systems of the objects in the list do not match..
        /// </summary>
        internal static string ERR_AFSYSTEM_DOES_NOT_MATCH {
            get {
                return ResourceManager.GetString("ERR_AFSYSTEM_DOES_NOT_MATCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An AF system is not defined. An AF system must first be defined to resolve the data..
        /// </summary>
        internal static string ERR_AFSYSTEM_NOT_DEFINED {
            get {
                return ResourceManager.GetString("ERR_AFSYSTEM_NOT_DEFINED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;Integer&apos; binning strategy requires at least 2 values to be specified.
        /// </summary>
        internal static string ERR_Aggregate_AtLeastTwoValuesRequiredForBins {
            get {
                return ResourceManager.GetString("ERR_Aggregate_AtLeastTwoValuesRequiredForBins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Values must be specified in ascending order.
        /// </summary>
        internal static string ERR_Aggregate_BinsMustBeSpecifiedInAscendingOrder {
            get {
                return ResourceManager.GetString("ERR_Aggregate_BinsMustBeSpecifiedInAscendingOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bin type does not match the type of the binning field.
        /// </summary>
        internal static string ERR_Aggregate_BinTypeDoesNotMatchField {
            get {
                return ResourceManager.GetString("ERR_Aggregate_BinTypeDoesNotMatchField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comparisons are not supported for type {0}.
        /// </summary>
        internal static string ERR_Aggregate_ComparisonsNotSupportedForType {
            get {
                return ResourceManager.GetString("ERR_Aggregate_ComparisonsNotSupportedForType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot convert a stream to a stream set (contained streams).
        /// </summary>
        internal static string ERR_Aggregate_ConversionNotSupported {
            get {
                return ResourceManager.GetString("ERR_Aggregate_ConversionNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bins of type &apos;DateTime&apos; must be UTC Times.
        /// </summary>
        internal static string ERR_Aggregate_DateTimeBinsMustBeUtcTimes {
            get {
                return ResourceManager.GetString("ERR_Aggregate_DateTimeBinsMustBeUtcTimes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field {0} is not supported for type {1}.
        /// </summary>
        internal static string ERR_Aggregate_FieldNotSupportedForType {
            get {
                return ResourceManager.GetString("ERR_Aggregate_FieldNotSupportedForType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field {0} is not found.
        /// </summary>
        internal static string ERR_Aggregate_FieldUnknown {
            get {
                return ResourceManager.GetString("ERR_Aggregate_FieldUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MinMax is not supported for field {0}.
        /// </summary>
        internal static string ERR_Aggregate_MinMaxNotSupportedForField {
            get {
                return ResourceManager.GetString("ERR_Aggregate_MinMaxNotSupportedForField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No summary is requested.  At least one aggregation request must be requested.
        /// </summary>
        internal static string ERR_Aggregate_NoSummaryRequested {
            get {
                return ResourceManager.GetString("ERR_Aggregate_NoSummaryRequested", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Algorithm &apos;{0}&apos; is not support for field &apos;{1}&apos;..
        /// </summary>
        internal static string ERR_Aggregate_NumericNotSupportedForField {
            get {
                return ResourceManager.GetString("ERR_Aggregate_NumericNotSupportedForField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Request not found in result set.  The request may be unsupported (e.g. percent good summary on a stream that doesn&apos;t have a quality indicator).
        /// </summary>
        internal static string ERR_Aggregate_RequestNotFound {
            get {
                return ResourceManager.GetString("ERR_Aggregate_RequestNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Summary weight cannot be negative.
        /// </summary>
        internal static string Err_Aggregate_SummaryWeightCannotBeNegative {
            get {
                return ResourceManager.GetString("Err_Aggregate_SummaryWeightCannotBeNegative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UomClass {0} is not supported for type {1}.
        /// </summary>
        internal static string ERR_Aggregate_UomNotSupportedForType {
            get {
                return ResourceManager.GetString("ERR_Aggregate_UomNotSupportedForType", resourceCulture);
            }
        }
    }
}
