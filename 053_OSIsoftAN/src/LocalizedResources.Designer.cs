namespace OSIsoft.AN {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class LocalizedResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizedResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.AN.LocalizedResources", typeof(LocalizedResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AbandonBackfilling {
            get {
                return ResourceManager.GetString("AbandonBackfilling", resourceCulture);
            }
        }
        
        internal static string AllInvalidOutputs {
            get {
                return ResourceManager.GetString("AllInvalidOutputs", resourceCulture);
            }
        }
        
        internal static string AllInvalidPIPointOutputs {
            get {
                return ResourceManager.GetString("AllInvalidPIPointOutputs", resourceCulture);
            }
        }
        
        internal static string AnalysesLowerCase {
            get {
                return ResourceManager.GetString("AnalysesLowerCase", resourceCulture);
            }
        }
        
        internal static string AnalysisAlreadyQueued {
            get {
                return ResourceManager.GetString("AnalysisAlreadyQueued", resourceCulture);
            }
        }
        
        internal static string AnalysisBeingRecalculated {
            get {
                return ResourceManager.GetString("AnalysisBeingRecalculated", resourceCulture);
            }
        }
        
        internal static string AnalysisCategory {
            get {
                return ResourceManager.GetString("AnalysisCategory", resourceCulture);
            }
        }
        
        internal static string AnalysisConfigurationCannotBeNull {
            get {
                return ResourceManager.GetString("AnalysisConfigurationCannotBeNull", resourceCulture);
            }
        }
        
        internal static string AnalysisIncompatibleOutputs {
            get {
                return ResourceManager.GetString("AnalysisIncompatibleOutputs", resourceCulture);
            }
        }
        
        internal static string AnalysisRuleNotConfigured {
            get {
                return ResourceManager.GetString("AnalysisRuleNotConfigured", resourceCulture);
            }
        }
        
        internal static string AnalysisServiceAuthenticationFailedDescription {
            get {
                return ResourceManager.GetString("AnalysisServiceAuthenticationFailedDescription", resourceCulture);
            }
        }
        
        internal static string AnalysisServicePromptDescription {
            get {
                return ResourceManager.GetString("AnalysisServicePromptDescription", resourceCulture);
            }
        }
        
        internal static string AnalysisServicePromptTitle {
            get {
                return ResourceManager.GetString("AnalysisServicePromptTitle", resourceCulture);
            }
        }
        
        internal static string AnalysisTemplateTargetsBaseElementTemplate {
            get {
                return ResourceManager.GetString("AnalysisTemplateTargetsBaseElementTemplate", resourceCulture);
            }
        }
        
        internal static string AnalysisTemplateUpperCase {
            get {
                return ResourceManager.GetString("AnalysisTemplateUpperCase", resourceCulture);
            }
        }
        
        internal static string ApproximateCount {
            get {
                return ResourceManager.GetString("ApproximateCount", resourceCulture);
            }
        }
        
        internal static string AuthenticationFailedTitle {
            get {
                return ResourceManager.GetString("AuthenticationFailedTitle", resourceCulture);
            }
        }
        
        internal static string AutoBackfillingNotSupportForEventFrames {
            get {
                return ResourceManager.GetString("AutoBackfillingNotSupportForEventFrames", resourceCulture);
            }
        }
        
        internal static string AutoBackfillIntervalExceeded {
            get {
                return ResourceManager.GetString("AutoBackfillIntervalExceeded", resourceCulture);
            }
        }
        
        internal static string AutomaticBackfilling {
            get {
                return ResourceManager.GetString("AutomaticBackfilling", resourceCulture);
            }
        }
        
        internal static string AutomaticRecalculation {
            get {
                return ResourceManager.GetString("AutomaticRecalculation", resourceCulture);
            }
        }
        
        internal static string AutoRecalculationAnalysisDetail {
            get {
                return ResourceManager.GetString("AutoRecalculationAnalysisDetail", resourceCulture);
            }
        }
        
        internal static string AutoRecalculationAttributeDetail {
            get {
                return ResourceManager.GetString("AutoRecalculationAttributeDetail", resourceCulture);
            }
        }
        
        internal static string AutoRecalculationAttributeTruncated {
            get {
                return ResourceManager.GetString("AutoRecalculationAttributeTruncated", resourceCulture);
            }
        }
        
        internal static string AutoRecalculationFeatureDisabledWarning {
            get {
                return ResourceManager.GetString("AutoRecalculationFeatureDisabledWarning", resourceCulture);
            }
        }
        
        internal static string AutoRecalculationInformationText {
            get {
                return ResourceManager.GetString("AutoRecalculationInformationText", resourceCulture);
            }
        }
        
        internal static string AutoRecalculationLatestTriggerDetail {
            get {
                return ResourceManager.GetString("AutoRecalculationLatestTriggerDetail", resourceCulture);
            }
        }
        
        internal static string AutoRecalculationNotSupportedForEFOutputs {
            get {
                return ResourceManager.GetString("AutoRecalculationNotSupportedForEFOutputs", resourceCulture);
            }
        }
        
        internal static string AutoRecalculationOptionEnabledText {
            get {
                return ResourceManager.GetString("AutoRecalculationOptionEnabledText", resourceCulture);
            }
        }
        
        internal static string AutoRecalculationOptionFeatureDisabledText {
            get {
                return ResourceManager.GetString("AutoRecalculationOptionFeatureDisabledText", resourceCulture);
            }
        }
        
        internal static string AutoRecalculationTooltipText {
            get {
                return ResourceManager.GetString("AutoRecalculationTooltipText", resourceCulture);
            }
        }
        
        internal static string BackfillDeleteExistingEventFrames {
            get {
                return ResourceManager.GetString("BackfillDeleteExistingEventFrames", resourceCulture);
            }
        }
        
        internal static string BackfillDeleteExistingEventFramesFor2015Version {
            get {
                return ResourceManager.GetString("BackfillDeleteExistingEventFramesFor2015Version", resourceCulture);
            }
        }
        
        internal static string BackfillGapsNotSupported {
            get {
                return ResourceManager.GetString("BackfillGapsNotSupported", resourceCulture);
            }
        }
        
        internal static string BackfillGapsSupportedWillNotReplaceData {
            get {
                return ResourceManager.GetString("BackfillGapsSupportedWillNotReplaceData", resourceCulture);
            }
        }
        
        internal static string BackfillGapsSupportedWillReplaceData {
            get {
                return ResourceManager.GetString("BackfillGapsSupportedWillReplaceData", resourceCulture);
            }
        }
        
        internal static string BackfillingError {
            get {
                return ResourceManager.GetString("BackfillingError", resourceCulture);
            }
        }
        
        internal static string BackfillingNotSupportedForAnalysisWithOnlyOnDemandOutputs {
            get {
                return ResourceManager.GetString("BackfillingNotSupportedForAnalysisWithOnlyOnDemandOutputs", resourceCulture);
            }
        }
        
        internal static string BackfillingNotSupportedForOutputWithNoDataReference {
            get {
                return ResourceManager.GetString("BackfillingNotSupportedForOutputWithNoDataReference", resourceCulture);
            }
        }
        
        internal static string BackfillingOnlySupportedForEnabledAnalyses {
            get {
                return ResourceManager.GetString("BackfillingOnlySupportedForEnabledAnalyses", resourceCulture);
            }
        }
        
        internal static string BackfillingorRecalculationListisEmpty {
            get {
                return ResourceManager.GetString("BackfillingorRecalculationListisEmpty", resourceCulture);
            }
        }
        
        internal static string CalculationIncompatible {
            get {
                return ResourceManager.GetString("CalculationIncompatible", resourceCulture);
            }
        }
        
        internal static string CalculationNotActiveInProcessorForBackfilling {
            get {
                return ResourceManager.GetString("CalculationNotActiveInProcessorForBackfilling", resourceCulture);
            }
        }
        
        internal static string CalculationNotEnabledForBackfilling {
            get {
                return ResourceManager.GetString("CalculationNotEnabledForBackfilling", resourceCulture);
            }
        }
        
        internal static string CalculationNotEnabledForRecalculation {
            get {
                return ResourceManager.GetString("CalculationNotEnabledForRecalculation", resourceCulture);
            }
        }
        
        internal static string CancelRecalculationRequests {
            get {
                return ResourceManager.GetString("CancelRecalculationRequests", resourceCulture);
            }
        }
        
        internal static string CannotConnectAnalysisService {
            get {
                return ResourceManager.GetString("CannotConnectAnalysisService", resourceCulture);
            }
        }
        
        internal static string CannotConnectNotificationService {
            get {
                return ResourceManager.GetString("CannotConnectNotificationService", resourceCulture);
            }
        }
        
        internal static string CanNotEditRecalculationOptionAtAnalysisLevel {
            get {
                return ResourceManager.GetString("CanNotEditRecalculationOptionAtAnalysisLevel", resourceCulture);
            }
        }
        
        internal static string CannotOverrideOutputTimeForIOCalculations {
            get {
                return ResourceManager.GetString("CannotOverrideOutputTimeForIOCalculations", resourceCulture);
            }
        }
        
        internal static string CannotSeeOrCreateAnalysesInConfigurationDatabase {
            get {
                return ResourceManager.GetString("CannotSeeOrCreateAnalysesInConfigurationDatabase", resourceCulture);
            }
        }
        
        internal static string CannotSeeOrCrreateAnalysisTemplateInConfigurationDatabase {
            get {
                return ResourceManager.GetString("CannotSeeOrCrreateAnalysisTemplateInConfigurationDatabase", resourceCulture);
            }
        }
        
        internal static string CircularReference {
            get {
                return ResourceManager.GetString("CircularReference", resourceCulture);
            }
        }
        
        internal static string ConnectingToAnalysisService {
            get {
                return ResourceManager.GetString("ConnectingToAnalysisService", resourceCulture);
            }
        }
        
        internal static string ConnectingToSystem {
            get {
                return ResourceManager.GetString("ConnectingToSystem", resourceCulture);
            }
        }
        
        internal static string ConnectionSuccessfulWithInvalidJson {
            get {
                return ResourceManager.GetString("ConnectionSuccessfulWithInvalidJson", resourceCulture);
            }
        }
        
        internal static string ConnectionSuccessfulWithNoPackages {
            get {
                return ResourceManager.GetString("ConnectionSuccessfulWithNoPackages", resourceCulture);
            }
        }
        
        internal static string CouldNotDisableSomeNotifications {
            get {
                return ResourceManager.GetString("CouldNotDisableSomeNotifications", resourceCulture);
            }
        }
        
        internal static string CouldNotEnableSomeNotifications {
            get {
                return ResourceManager.GetString("CouldNotEnableSomeNotifications", resourceCulture);
            }
        }
        
        internal static string CouldNotLoadAnalyses {
            get {
                return ResourceManager.GetString("CouldNotLoadAnalyses", resourceCulture);
            }
        }
        
        internal static string CouldNotLoadNotifications {
            get {
                return ResourceManager.GetString("CouldNotLoadNotifications", resourceCulture);
            }
        }
        
        internal static string E_AnalysisAlreadyDerivesFromTemplate {
            get {
                return ResourceManager.GetString("E_AnalysisAlreadyDerivesFromTemplate", resourceCulture);
            }
        }
        
        internal static string E_AnalysisIsInError {
            get {
                return ResourceManager.GetString("E_AnalysisIsInError", resourceCulture);
            }
        }
        
        internal static string E_AnalysisIsNotEnabled {
            get {
                return ResourceManager.GetString("E_AnalysisIsNotEnabled", resourceCulture);
            }
        }
        
        internal static string E_AnalysisTargetMustDeriveFromAnElementTemplate {
            get {
                return ResourceManager.GetString("E_AnalysisTargetMustDeriveFromAnElementTemplate", resourceCulture);
            }
        }
        
        internal static string E_AnalysisTemplatePreviewRequiresExampleElement {
            get {
                return ResourceManager.GetString("E_AnalysisTemplatePreviewRequiresExampleElement", resourceCulture);
            }
        }
        
        internal static string E_ArchiveDataExistsAtStartTime {
            get {
                return ResourceManager.GetString("E_ArchiveDataExistsAtStartTime", resourceCulture);
            }
        }
        
        internal static string E_BackfillingRequestNotCompletedDueToError {
            get {
                return ResourceManager.GetString("E_BackfillingRequestNotCompletedDueToError", resourceCulture);
            }
        }
        
        internal static string E_BackfillingRequiresMappedOutput {
            get {
                return ResourceManager.GetString("E_BackfillingRequiresMappedOutput", resourceCulture);
            }
        }
        
        internal static string E_CannotPaste {
            get {
                return ResourceManager.GetString("E_CannotPaste", resourceCulture);
            }
        }
        
        internal static string E_ConnectionError {
            get {
                return ResourceManager.GetString("E_ConnectionError", resourceCulture);
            }
        }
        
        internal static string E_EndTimeAfterCurrentTime {
            get {
                return ResourceManager.GetString("E_EndTimeAfterCurrentTime", resourceCulture);
            }
        }
        
        internal static string E_EndTimeMustBeSet {
            get {
                return ResourceManager.GetString("E_EndTimeMustBeSet", resourceCulture);
            }
        }
        
        internal static string E_EqualStartTimeEndTimeForEventFrameAnalysis {
            get {
                return ResourceManager.GetString("E_EqualStartTimeEndTimeForEventFrameAnalysis", resourceCulture);
            }
        }
        
        internal static string E_ErrorGeneratingPreviewResults {
            get {
                return ResourceManager.GetString("E_ErrorGeneratingPreviewResults", resourceCulture);
            }
        }
        
        internal static string E_FailedAnalysisServiceContact {
            get {
                return ResourceManager.GetString("E_FailedAnalysisServiceContact", resourceCulture);
            }
        }
        
        internal static string E_FailedToAddIncompatiblePreviewResult {
            get {
                return ResourceManager.GetString("E_FailedToAddIncompatiblePreviewResult", resourceCulture);
            }
        }
        
        internal static string E_FailedToConnectToService {
            get {
                return ResourceManager.GetString("E_FailedToConnectToService", resourceCulture);
            }
        }
        
        internal static string E_IncompatibleOutputs {
            get {
                return ResourceManager.GetString("E_IncompatibleOutputs", resourceCulture);
            }
        }
        
        internal static string E_InputsNotMapped {
            get {
                return ResourceManager.GetString("E_InputsNotMapped", resourceCulture);
            }
        }
        
        internal static string E_InvalidCharacterUsed {
            get {
                return ResourceManager.GetString("E_InvalidCharacterUsed", resourceCulture);
            }
        }
        
        internal static string E_InvalidEndTime {
            get {
                return ResourceManager.GetString("E_InvalidEndTime", resourceCulture);
            }
        }
        
        internal static string E_InvalidStartTime {
            get {
                return ResourceManager.GetString("E_InvalidStartTime", resourceCulture);
            }
        }
        
        internal static string E_NameCannotBeEmpty {
            get {
                return ResourceManager.GetString("E_NameCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string E_NoAnalysesSelected {
            get {
                return ResourceManager.GetString("E_NoAnalysesSelected", resourceCulture);
            }
        }
        
        internal static string E_NoneOfTheSelectedAnalysesCanBeBackfilled {
            get {
                return ResourceManager.GetString("E_NoneOfTheSelectedAnalysesCanBeBackfilled", resourceCulture);
            }
        }
        
        internal static string E_NoneOfTheSelectedAnalysesCanBeRecalculated {
            get {
                return ResourceManager.GetString("E_NoneOfTheSelectedAnalysesCanBeRecalculated", resourceCulture);
            }
        }
        
        internal static string E_OutputsNotMapped {
            get {
                return ResourceManager.GetString("E_OutputsNotMapped", resourceCulture);
            }
        }
        
        internal static string E_OutputTypeDoesNotSupportPreview {
            get {
                return ResourceManager.GetString("E_OutputTypeDoesNotSupportPreview", resourceCulture);
            }
        }
        
        internal static string E_StartTimeAfterCurrentTime {
            get {
                return ResourceManager.GetString("E_StartTimeAfterCurrentTime", resourceCulture);
            }
        }
        
        internal static string E_StartTimeGreaterThanEndTime {
            get {
                return ResourceManager.GetString("E_StartTimeGreaterThanEndTime", resourceCulture);
            }
        }
        
        internal static string E_StartTimeMustBeBeforeEndTime {
            get {
                return ResourceManager.GetString("E_StartTimeMustBeBeforeEndTime", resourceCulture);
            }
        }
        
        internal static string E_StartTimeMustBeSet {
            get {
                return ResourceManager.GetString("E_StartTimeMustBeSet", resourceCulture);
            }
        }
        
        internal static string E_Testing {
            get {
                return ResourceManager.GetString("E_Testing", resourceCulture);
            }
        }
        
        internal static string E_TimeOverrideEnabledOnlyForScalar {
            get {
                return ResourceManager.GetString("E_TimeOverrideEnabledOnlyForScalar", resourceCulture);
            }
        }
        
        internal static string E_TimeRuleConfigurationError {
            get {
                return ResourceManager.GetString("E_TimeRuleConfigurationError", resourceCulture);
            }
        }
        
        internal static string E_UnableToBackfillWhileStatusesAreBeingUpdated {
            get {
                return ResourceManager.GetString("E_UnableToBackfillWhileStatusesAreBeingUpdated", resourceCulture);
            }
        }
        
        internal static string E_UnableToRecalculateWhileStatusesAreBeingUpdated {
            get {
                return ResourceManager.GetString("E_UnableToRecalculateWhileStatusesAreBeingUpdated", resourceCulture);
            }
        }
        
        internal static string EF_AnalysisNotConfiguredWithReason {
            get {
                return ResourceManager.GetString("EF_AnalysisNotConfiguredWithReason", resourceCulture);
            }
        }
        
        internal static string EF_AnalysisTemplateNotConfiguredWithReason {
            get {
                return ResourceManager.GetString("EF_AnalysisTemplateNotConfiguredWithReason", resourceCulture);
            }
        }
        
        internal static string EF_PulseAndPeriodicNotSupported {
            get {
                return ResourceManager.GetString("EF_PulseAndPeriodicNotSupported", resourceCulture);
            }
        }
        
        internal static string ElementIsDeleted {
            get {
                return ResourceManager.GetString("ElementIsDeleted", resourceCulture);
            }
        }
        
        internal static string EmptyTextForInput {
            get {
                return ResourceManager.GetString("EmptyTextForInput", resourceCulture);
            }
        }
        
        internal static string EqualStartTimeEndTimeForEventFrameAnalysis {
            get {
                return ResourceManager.GetString("EqualStartTimeEndTimeForEventFrameAnalysis", resourceCulture);
            }
        }
        
        internal static string Err_AF_Not_Supported {
            get {
                return ResourceManager.GetString("Err_AF_Not_Supported", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_GET_ACCOUNT_TYPE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_GET_ACCOUNT_TYPE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_GET_DISTINGUISHED_NAME {
            get {
                return ResourceManager.GetString("ERR_CANNOT_GET_DISTINGUISHED_NAME", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_GET_DISTINGUISHED_NAME_EX {
            get {
                return ResourceManager.GetString("ERR_CANNOT_GET_DISTINGUISHED_NAME_EX", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_REGISTER_SPN {
            get {
                return ResourceManager.GetString("ERR_CANNOT_REGISTER_SPN", resourceCulture);
            }
        }
        
        internal static string ERR_GETCOUNTS_FILTERED_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("ERR_GETCOUNTS_FILTERED_NOTSUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_NOT_AUTHORIZED_TO_BACKFILL {
            get {
                return ResourceManager.GetString("ERR_NOT_AUTHORIZED_TO_BACKFILL", resourceCulture);
            }
        }
        
        internal static string ERR_NOT_AUTHORIZED_TO_CANCEL_BACKFILL {
            get {
                return ResourceManager.GetString("ERR_NOT_AUTHORIZED_TO_CANCEL_BACKFILL", resourceCulture);
            }
        }
        
        internal static string ERR_SPN_OPERATION_FAILED {
            get {
                return ResourceManager.GetString("ERR_SPN_OPERATION_FAILED", resourceCulture);
            }
        }
        
        internal static string Err_Supplement_DifferentFilter {
            get {
                return ResourceManager.GetString("Err_Supplement_DifferentFilter", resourceCulture);
            }
        }
        
        internal static string Err_Supplement_UpgradeServer {
            get {
                return ResourceManager.GetString("Err_Supplement_UpgradeServer", resourceCulture);
            }
        }
        
        internal static string ErrorCodeNotInCalculationErrorEnumeration {
            get {
                return ResourceManager.GetString("ErrorCodeNotInCalculationErrorEnumeration", resourceCulture);
            }
        }
        
        internal static string ErrorRetrievingDataForInputs {
            get {
                return ResourceManager.GetString("ErrorRetrievingDataForInputs", resourceCulture);
            }
        }
        
        internal static string ExecutionTimeOutputString {
            get {
                return ResourceManager.GetString("ExecutionTimeOutputString", resourceCulture);
            }
        }
        
        internal static string ExecutionTimeOverrideDescription {
            get {
                return ResourceManager.GetString("ExecutionTimeOverrideDescription", resourceCulture);
            }
        }
        
        internal static string ExistingArchiveData {
            get {
                return ResourceManager.GetString("ExistingArchiveData", resourceCulture);
            }
        }
        
        internal static string ExternalSystemsNotSupported {
            get {
                return ResourceManager.GetString("ExternalSystemsNotSupported", resourceCulture);
            }
        }
        
        internal static string FailedToFindAnalysis {
            get {
                return ResourceManager.GetString("FailedToFindAnalysis", resourceCulture);
            }
        }
        
        internal static string FailedToInitializeRuntimeState {
            get {
                return ResourceManager.GetString("FailedToInitializeRuntimeState", resourceCulture);
            }
        }
        
        internal static string FailedToInsertCalculation {
            get {
                return ResourceManager.GetString("FailedToInsertCalculation", resourceCulture);
            }
        }
        
        internal static string FailedToLoadAnalyses {
            get {
                return ResourceManager.GetString("FailedToLoadAnalyses", resourceCulture);
            }
        }
        
        internal static string FailedToLoadNotifications {
            get {
                return ResourceManager.GetString("FailedToLoadNotifications", resourceCulture);
            }
        }
        
        internal static string FailedToLoadTimeRulePlugIn {
            get {
                return ResourceManager.GetString("FailedToLoadTimeRulePlugIn", resourceCulture);
            }
        }
        
        internal static string FailedToOpenRecalculationLogFolder {
            get {
                return ResourceManager.GetString("FailedToOpenRecalculationLogFolder", resourceCulture);
            }
        }
        
        internal static string FailedToRefreshAnalysis {
            get {
                return ResourceManager.GetString("FailedToRefreshAnalysis", resourceCulture);
            }
        }
        
        internal static string FailedToRetrieveDataForAttribute {
            get {
                return ResourceManager.GetString("FailedToRetrieveDataForAttribute", resourceCulture);
            }
        }
        
        internal static string FailedToSignupInputsError {
            get {
                return ResourceManager.GetString("FailedToSignupInputsError", resourceCulture);
            }
        }
        
        internal static string FailedToSignupInputsWarning {
            get {
                return ResourceManager.GetString("FailedToSignupInputsWarning", resourceCulture);
            }
        }
        
        internal static string FailedToValidateRecalculationRequest {
            get {
                return ResourceManager.GetString("FailedToValidateRecalculationRequest", resourceCulture);
            }
        }
        
        internal static string False {
            get {
                return ResourceManager.GetString("False", resourceCulture);
            }
        }
        
        internal static string FillingGapsForEventFramesNotSupported {
            get {
                return ResourceManager.GetString("FillingGapsForEventFramesNotSupported", resourceCulture);
            }
        }
        
        internal static string FuturePiPointCreatingAmbiguousCase {
            get {
                return ResourceManager.GetString("FuturePiPointCreatingAmbiguousCase", resourceCulture);
            }
        }
        
        internal static string FuturePiPointMightBeNeededForOutputTime {
            get {
                return ResourceManager.GetString("FuturePiPointMightBeNeededForOutputTime", resourceCulture);
            }
        }
        
        internal static string FuturePiPointNeededForOutputTime {
            get {
                return ResourceManager.GetString("FuturePiPointNeededForOutputTime", resourceCulture);
            }
        }
        
        internal static string HasUnhandledExcluded {
            get {
                return ResourceManager.GetString("HasUnhandledExcluded", resourceCulture);
            }
        }
        
        internal static string HostName {
            get {
                return ResourceManager.GetString("HostName", resourceCulture);
            }
        }
        
        internal static string InvalidAFServerVersionForAutoRecalculation {
            get {
                return ResourceManager.GetString("InvalidAFServerVersionForAutoRecalculation", resourceCulture);
            }
        }
        
        internal static string InvalidAFServerVersionForOutputTimeOverride {
            get {
                return ResourceManager.GetString("InvalidAFServerVersionForOutputTimeOverride", resourceCulture);
            }
        }
        
        internal static string InvalidAnalysisServiceVersionForAutoRecalculation {
            get {
                return ResourceManager.GetString("InvalidAnalysisServiceVersionForAutoRecalculation", resourceCulture);
            }
        }
        
        internal static string InvalidAnalysisServiceVersionForBulkRecalculationCancellation {
            get {
                return ResourceManager.GetString("InvalidAnalysisServiceVersionForBulkRecalculationCancellation", resourceCulture);
            }
        }
        
        internal static string InvalidAnalysisServiceVersionForRecalculationLog {
            get {
                return ResourceManager.GetString("InvalidAnalysisServiceVersionForRecalculationLog", resourceCulture);
            }
        }
        
        internal static string InvalidBackfillTimerange {
            get {
                return ResourceManager.GetString("InvalidBackfillTimerange", resourceCulture);
            }
        }
        
        internal static string InvalidEndPoint {
            get {
                return ResourceManager.GetString("InvalidEndPoint", resourceCulture);
            }
        }
        
        internal static string InvalidOperationException {
            get {
                return ResourceManager.GetString("InvalidOperationException", resourceCulture);
            }
        }
        
        internal static string InvalidOutputTime {
            get {
                return ResourceManager.GetString("InvalidOutputTime", resourceCulture);
            }
        }
        
        internal static string InvalidOutputTimeConfiguration {
            get {
                return ResourceManager.GetString("InvalidOutputTimeConfiguration", resourceCulture);
            }
        }
        
        internal static string InvalidOutputTimeValue {
            get {
                return ResourceManager.GetString("InvalidOutputTimeValue", resourceCulture);
            }
        }
        
        internal static string InvalidPIPoint {
            get {
                return ResourceManager.GetString("InvalidPIPoint", resourceCulture);
            }
        }
        
        internal static string InvalidSearchCriteriaForNotifications {
            get {
                return ResourceManager.GetString("InvalidSearchCriteriaForNotifications", resourceCulture);
            }
        }
        
        internal static string InvalidTextForInput {
            get {
                return ResourceManager.GetString("InvalidTextForInput", resourceCulture);
            }
        }
        
        internal static string ListofAttributesByAnalysis {
            get {
                return ResourceManager.GetString("ListofAttributesByAnalysis", resourceCulture);
            }
        }
        
        internal static string M_CloseWindow {
            get {
                return ResourceManager.GetString("M_CloseWindow", resourceCulture);
            }
        }
        
        internal static string ManagementItemsLowerCase {
            get {
                return ResourceManager.GetString("ManagementItemsLowerCase", resourceCulture);
            }
        }
        
        internal static string ManualBackfillOrRecalculation {
            get {
                return ResourceManager.GetString("ManualBackfillOrRecalculation", resourceCulture);
            }
        }
        
        internal static string MSG_backfill_recalculate_status_tooltip {
            get {
                return ResourceManager.GetString("MSG_backfill_recalculate_status_tooltip", resourceCulture);
            }
        }

        internal static string Msg_ReconcilingEventFrame {
            get {
                return ResourceManager.GetString("Msg_ReconcilingEventFrame", resourceCulture);
            }
        }
        
        internal static string N_AFServerDoesNotSupportAnalyses {
            get {
                return ResourceManager.GetString("N_AFServerDoesNotSupportAnalyses", resourceCulture);
            }
        }
        
        internal static string N_AllFilter {
            get {
                return ResourceManager.GetString("N_AllFilter", resourceCulture);
            }
        }
        
        internal static string N_AlreadyCheckedOut {
            get {
                return ResourceManager.GetString("N_AlreadyCheckedOut", resourceCulture);
            }
        }
        
        internal static string N_Analyses {
            get {
                return ResourceManager.GetString("N_Analyses", resourceCulture);
            }
        }
        
        internal static string N_Analyses_String {
            get {
                return ResourceManager.GetString("N_Analyses_String", resourceCulture);
            }
        }
        
        internal static string N_AnalysesLowerCase {
            get {
                return ResourceManager.GetString("N_AnalysesLowerCase", resourceCulture);
            }
        }
        
        internal static string N_AnalysisFromTemplateCannotEditAnalysisRule {
            get {
                return ResourceManager.GetString("N_AnalysisFromTemplateCannotEditAnalysisRule", resourceCulture);
            }
        }
        
        internal static string N_AnalysisLowerCase {
            get {
                return ResourceManager.GetString("N_AnalysisLowerCase", resourceCulture);
            }
        }
        
        internal static string N_AnalysisServiceIsNotInstalled {
            get {
                return ResourceManager.GetString("N_AnalysisServiceIsNotInstalled", resourceCulture);
            }
        }
        
        internal static string N_AnalysisTemplateLowerCase1 {
            get {
                return ResourceManager.GetString("N_AnalysisTemplateLowerCase1", resourceCulture);
            }
        }
        
        internal static string N_AnalysisTemplates {
            get {
                return ResourceManager.GetString("N_AnalysisTemplates", resourceCulture);
            }
        }
        
        internal static string N_AnalysisTemplatesLowerCase {
            get {
                return ResourceManager.GetString("N_AnalysisTemplatesLowerCase", resourceCulture);
            }
        }
        
        internal static string N_AuditTrailAdminPermission {
            get {
                return ResourceManager.GetString("N_AuditTrailAdminPermission", resourceCulture);
            }
        }
        
        internal static string N_AuditTrailDotDotDot {
            get {
                return ResourceManager.GetString("N_AuditTrailDotDotDot", resourceCulture);
            }
        }
        
        internal static string N_BackFillAnalysis {
            get {
                return ResourceManager.GetString("N_BackFillAnalysis", resourceCulture);
            }
        }
        
        internal static string N_BackfillingAnalyses {
            get {
                return ResourceManager.GetString("N_BackfillingAnalyses", resourceCulture);
            }
        }
        
        internal static string N_BackfillingAnalysis {
            get {
                return ResourceManager.GetString("N_BackfillingAnalysis", resourceCulture);
            }
        }
        
        internal static string N_BackFillStatus {
            get {
                return ResourceManager.GetString("N_BackFillStatus", resourceCulture);
            }
        }
        
        internal static string N_CancellationInProgress {
            get {
                return ResourceManager.GetString("N_CancellationInProgress", resourceCulture);
            }
        }
        
        internal static string N_CancelledRecalculation {
            get {
                return ResourceManager.GetString("N_CancelledRecalculation", resourceCulture);
            }
        }
        
        internal static string N_CancellingRecalculation {
            get {
                return ResourceManager.GetString("N_CancellingRecalculation", resourceCulture);
            }
        }
        
        internal static string N_CannotEnableCheckedOut {
            get {
                return ResourceManager.GetString("N_CannotEnableCheckedOut", resourceCulture);
            }
        }
        
        internal static string N_CannotRunBackfillCheckout {
            get {
                return ResourceManager.GetString("N_CannotRunBackfillCheckout", resourceCulture);
            }
        }
        
        internal static string N_Categories {
            get {
                return ResourceManager.GetString("N_Categories", resourceCulture);
            }
        }
        
        internal static string N_ChangeStatusAction_Disabled {
            get {
                return ResourceManager.GetString("N_ChangeStatusAction_Disabled", resourceCulture);
            }
        }
        
        internal static string N_ChangeStatusAction_Enabled {
            get {
                return ResourceManager.GetString("N_ChangeStatusAction_Enabled", resourceCulture);
            }
        }
        
        internal static string N_ChangeStatusActionComplete_Disabled {
            get {
                return ResourceManager.GetString("N_ChangeStatusActionComplete_Disabled", resourceCulture);
            }
        }
        
        internal static string N_ChangeStatusActionComplete_Enabled {
            get {
                return ResourceManager.GetString("N_ChangeStatusActionComplete_Enabled", resourceCulture);
            }
        }
        
        internal static string N_CheckIn {
            get {
                return ResourceManager.GetString("N_CheckIn", resourceCulture);
            }
        }
        
        internal static string N_ConvertToTemplate_ContextMenuOnly {
            get {
                return ResourceManager.GetString("N_ConvertToTemplate_ContextMenuOnly", resourceCulture);
            }
        }
        
        internal static string N_CouldNotCreateNotification {
            get {
                return ResourceManager.GetString("N_CouldNotCreateNotification", resourceCulture);
            }
        }
        
        internal static string N_CouldNotCreateNotificationTemplate {
            get {
                return ResourceManager.GetString("N_CouldNotCreateNotificationTemplate", resourceCulture);
            }
        }
        
        internal static string N_CreateANewAnalysis {
            get {
                return ResourceManager.GetString("N_CreateANewAnalysis", resourceCulture);
            }
        }
        
        internal static string N_CreateANewAnalysisTemplate {
            get {
                return ResourceManager.GetString("N_CreateANewAnalysisTemplate", resourceCulture);
            }
        }
        
        internal static string N_DefaultAnalysisName {
            get {
                return ResourceManager.GetString("N_DefaultAnalysisName", resourceCulture);
            }
        }
        
        internal static string N_DefaultAnalysisTemplateName {
            get {
                return ResourceManager.GetString("N_DefaultAnalysisTemplateName", resourceCulture);
            }
        }
        
        internal static string N_DeleteAnalysis {
            get {
                return ResourceManager.GetString("N_DeleteAnalysis", resourceCulture);
            }
        }
        
        internal static string N_DeleteAnalysisTemplate {
            get {
                return ResourceManager.GetString("N_DeleteAnalysisTemplate", resourceCulture);
            }
        }

        internal static string N_DeleteInstance_ContextMenuOnly {
            get {
                return ResourceManager.GetString("N_DeleteInstance_ContextMenuOnly", resourceCulture);
            }
        }

        internal static string N_Duration {
            get {
                return ResourceManager.GetString("N_Duration", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_Disabled {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_Disabled", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_Enabled {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_Enabled", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_EnabledToRun {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_EnabledToRun", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_Error {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_Error", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_New {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_New", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_None {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_None", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_NotReady {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_NotReady", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_Running {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_Running", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_Starting {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_Starting", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_Stopped {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_Stopped", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_Stopping {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_Stopping", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_Suspended {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_Suspended", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_Unknown {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_Unknown", resourceCulture);
            }
        }
        
        internal static string N_EffectiveRuntimeStatus_Warning {
            get {
                return ResourceManager.GetString("N_EffectiveRuntimeStatus_Warning", resourceCulture);
            }
        }
        
        internal static string N_ElementLowerCase {
            get {
                return ResourceManager.GetString("N_ElementLowerCase", resourceCulture);
            }
        }
        
        internal static string N_ElementTemplateLowerCase {
            get {
                return ResourceManager.GetString("N_ElementTemplateLowerCase", resourceCulture);
            }
        }
        
        internal static string N_EnableAnalysis {
            get {
                return ResourceManager.GetString("N_EnableAnalysis", resourceCulture);
            }
        }
        
        internal static string N_EndTime {
            get {
                return ResourceManager.GetString("N_EndTime", resourceCulture);
            }
        }
        
        internal static string N_FailedToCancelRecalculation {
            get {
                return ResourceManager.GetString("N_FailedToCancelRecalculation", resourceCulture);
            }
        }
        
        internal static string N_FailedToQueueForBackfilling {
            get {
                return ResourceManager.GetString("N_FailedToQueueForBackfilling", resourceCulture);
            }
        }
        
        internal static string N_FailedToQueueForRecalculation {
            get {
                return ResourceManager.GetString("N_FailedToQueueForRecalculation", resourceCulture);
            }
        }
        
        internal static string N_FromTemplateNew {
            get {
                return ResourceManager.GetString("N_FromTemplateNew", resourceCulture);
            }
        }
        
        internal static string N_GoToAnalysis {
            get {
                return ResourceManager.GetString("N_GoToAnalysis", resourceCulture);
            }
        }
        
        internal static string N_GoToAnalysisTemplate {
            get {
                return ResourceManager.GetString("N_GoToAnalysisTemplate", resourceCulture);
            }
        }
        
        internal static string N_GoToTemplate_AnalysisIsNotFromTemplate {
            get {
                return ResourceManager.GetString("N_GoToTemplate_AnalysisIsNotFromTemplate", resourceCulture);
            }
        }
        
        internal static string N_GoToTemplate_ContextMenuOnly {
            get {
                return ResourceManager.GetString("N_GoToTemplate_ContextMenuOnly", resourceCulture);
            }
        }
        
        internal static string N_GoToTemplate_NotSupportedForAnalysisTemplate {
            get {
                return ResourceManager.GetString("N_GoToTemplate_NotSupportedForAnalysisTemplate", resourceCulture);
            }
        }
        
        internal static string N_Loading {
            get {
                return ResourceManager.GetString("N_Loading", resourceCulture);
            }
        }
        
        internal static string N_LoadingAnalyses {
            get {
                return ResourceManager.GetString("N_LoadingAnalyses", resourceCulture);
            }
        }
        
        internal static string N_Management {
            get {
                return ResourceManager.GetString("N_Management", resourceCulture);
            }
        }
        
        internal static string N_MultipleValues {
            get {
                return ResourceManager.GetString("N_MultipleValues", resourceCulture);
            }
        }
        
        internal static string N_NAForPreview {
            get {
                return ResourceManager.GetString("N_NAForPreview", resourceCulture);
            }
        }
        
        internal static string N_Name {
            get {
                return ResourceManager.GetString("N_Name", resourceCulture);
            }
        }
        
        internal static string N_NewAnalysis {
            get {
                return ResourceManager.GetString("N_NewAnalysis", resourceCulture);
            }
        }
        
        internal static string N_NewAnalysis_AnalysesViewContextMenu {
            get {
                return ResourceManager.GetString("N_NewAnalysis_AnalysesViewContextMenu", resourceCulture);
            }
        }
        
        internal static string N_NewAnalysisTemplate {
            get {
                return ResourceManager.GetString("N_NewAnalysisTemplate", resourceCulture);
            }
        }
        
        internal static string N_NewCategory {
            get {
                return ResourceManager.GetString("N_NewCategory", resourceCulture);
            }
        }

        internal static string N_NewInstance_ContextMenuOnly {
            get {
                return ResourceManager.GetString("N_NewInstance_ContextMenuOnly", resourceCulture);
            }
        }
        
        internal static string N_NewNotification {
            get {
                return ResourceManager.GetString("N_NewNotification", resourceCulture);
            }
        }
        
        internal static string N_NewNotificationTemplate {
            get {
                return ResourceManager.GetString("N_NewNotificationTemplate", resourceCulture);
            }
        }
        
        internal static string N_NoAnalsisTemplatesConfigured {
            get {
                return ResourceManager.GetString("N_NoAnalsisTemplatesConfigured", resourceCulture);
            }
        }
        
        internal static string N_NoAnalysesConfigured {
            get {
                return ResourceManager.GetString("N_NoAnalysesConfigured", resourceCulture);
            }
        }
        
        internal static string N_NoCategory {
            get {
                return ResourceManager.GetString("N_NoCategory", resourceCulture);
            }
        }
        
        internal static string N_NoEventFrameTemplateSelected {
            get {
                return ResourceManager.GetString("N_NoEventFrameTemplateSelected", resourceCulture);
            }
        }
        
        internal static string N_None {
            get {
                return ResourceManager.GetString("N_None", resourceCulture);
            }
        }
        
        internal static string N_NoOutput {
            get {
                return ResourceManager.GetString("N_NoOutput", resourceCulture);
            }
        }

        internal static string N_NotCheckedOutToYou {
            get {
                return ResourceManager.GetString("N_NotCheckedOutToYou", resourceCulture);
            }
        }

        internal static string N_NoTemplate {
            get {
                return ResourceManager.GetString("N_NoTemplate", resourceCulture);
            }
        }
        
        internal static string N_NotificationClientNotInstalled {
            get {
                return ResourceManager.GetString("N_NotificationClientNotInstalled", resourceCulture);
            }
        }
        
        internal static string N_Notifications {
            get {
                return ResourceManager.GetString("N_Notifications", resourceCulture);
            }
        }
        
        internal static string N_NotificationTemplates {
            get {
                return ResourceManager.GetString("N_NotificationTemplates", resourceCulture);
            }
        }
        
        internal static string N_OutputEnum_EventFrame {
            get {
                return ResourceManager.GetString("N_OutputEnum_EventFrame", resourceCulture);
            }
        }
        
        internal static string N_OutputEnum_EventFrame_ToolTip {
            get {
                return ResourceManager.GetString("N_OutputEnum_EventFrame_ToolTip", resourceCulture);
            }
        }
        
        internal static string N_OutputEnum_SingleValue {
            get {
                return ResourceManager.GetString("N_OutputEnum_SingleValue", resourceCulture);
            }
        }
        
        internal static string N_OutputEnum_SingleValue_ToolTip {
            get {
                return ResourceManager.GetString("N_OutputEnum_SingleValue_ToolTip", resourceCulture);
            }
        }
        
        internal static string N_OverrideTime {
            get {
                return ResourceManager.GetString("N_OverrideTime", resourceCulture);
            }
        }
        
        internal static string N_PlugInDisplayName_AnalysisSQC {
            get {
                return ResourceManager.GetString("N_PlugInDisplayName_AnalysisSQC", resourceCulture);
            }
        }
        
        internal static string N_PlugInDisplayName_EventFrame {
            get {
                return ResourceManager.GetString("N_PlugInDisplayName_EventFrame", resourceCulture);
            }
        }
        
        internal static string N_PlugInDisplayName_Natural {
            get {
                return ResourceManager.GetString("N_PlugInDisplayName_Natural", resourceCulture);
            }
        }
        
        internal static string N_PlugInDisplayName_PerformanceEquation {
            get {
                return ResourceManager.GetString("N_PlugInDisplayName_PerformanceEquation", resourceCulture);
            }
        }
        
        internal static string N_PlugInDisplayName_Periodic {
            get {
                return ResourceManager.GetString("N_PlugInDisplayName_Periodic", resourceCulture);
            }
        }
        
        internal static string N_PlugInDisplayName_Rollup {
            get {
                return ResourceManager.GetString("N_PlugInDisplayName_Rollup", resourceCulture);
            }
        }
        
        internal static string N_PlugInDisplayName_Unknown {
            get {
                return ResourceManager.GetString("N_PlugInDisplayName_Unknown", resourceCulture);
            }
        }
        
        internal static string N_PlugInToolTip_AnalysisSQC {
            get {
                return ResourceManager.GetString("N_PlugInToolTip_AnalysisSQC", resourceCulture);
            }
        }
        
        internal static string N_PlugInToolTip_EventFrame {
            get {
                return ResourceManager.GetString("N_PlugInToolTip_EventFrame", resourceCulture);
            }
        }
        
        internal static string N_PlugInToolTip_Natural {
            get {
                return ResourceManager.GetString("N_PlugInToolTip_Natural", resourceCulture);
            }
        }
        
        internal static string N_PlugInToolTip_PerformanceEquation {
            get {
                return ResourceManager.GetString("N_PlugInToolTip_PerformanceEquation", resourceCulture);
            }
        }
        
        internal static string N_PlugInToolTip_Periodic {
            get {
                return ResourceManager.GetString("N_PlugInToolTip_Periodic", resourceCulture);
            }
        }
        
        internal static string N_PlugInToolTip_Rollup {
            get {
                return ResourceManager.GetString("N_PlugInToolTip_Rollup", resourceCulture);
            }
        }
        
        internal static string N_PreviewAnalysisResults {
            get {
                return ResourceManager.GetString("N_PreviewAnalysisResults", resourceCulture);
            }
        }
        
        internal static string N_QueueForBackfillingError {
            get {
                return ResourceManager.GetString("N_QueueForBackfillingError", resourceCulture);
            }
        }
        
        internal static string N_QueueForBackfillingWarning {
            get {
                return ResourceManager.GetString("N_QueueForBackfillingWarning", resourceCulture);
            }
        }
        
        internal static string N_RecalculatingAnalyses {
            get {
                return ResourceManager.GetString("N_RecalculatingAnalyses", resourceCulture);
            }
        }
        
        internal static string N_RecalculatingAnalysis {
            get {
                return ResourceManager.GetString("N_RecalculatingAnalysis", resourceCulture);
            }
        }
        
        internal static string N_RecalculationCancelling {
            get {
                return ResourceManager.GetString("N_RecalculationCancelling", resourceCulture);
            }
        }
        
        internal static string N_RecalculationCompleted {
            get {
                return ResourceManager.GetString("N_RecalculationCompleted", resourceCulture);
            }
        }
        
        internal static string N_RecalculationInError {
            get {
                return ResourceManager.GetString("N_RecalculationInError", resourceCulture);
            }
        }
        
        internal static string N_RecalculationInProgress {
            get {
                return ResourceManager.GetString("N_RecalculationInProgress", resourceCulture);
            }
        }
        
        internal static string N_RecalculationQueued {
            get {
                return ResourceManager.GetString("N_RecalculationQueued", resourceCulture);
            }
        }
        
        internal static string N_RelatedItemsCheckedOut {
            get {
                return ResourceManager.GetString("N_RelatedItemsCheckedOut", resourceCulture);
            }
        }
        
        internal static string N_ReportPartialErrorCount {
            get {
                return ResourceManager.GetString("N_ReportPartialErrorCount", resourceCulture);
            }
        }
        
        internal static string N_ResetToTemplate_ContextMenuOnly {
            get {
                return ResourceManager.GetString("N_ResetToTemplate_ContextMenuOnly", resourceCulture);
            }
        }
        
        internal static string N_ResetToTemplate_NotFromTemplate {
            get {
                return ResourceManager.GetString("N_ResetToTemplate_NotFromTemplate", resourceCulture);
            }
        }
        
        internal static string N_ResetToTemplate_NotSupportedForAnalysisTemplate {
            get {
                return ResourceManager.GetString("N_ResetToTemplate_NotSupportedForAnalysisTemplate", resourceCulture);
            }
        }
        
        internal static string N_ResetToTemplate_TimeRuleDefinedByTemplate {
            get {
                return ResourceManager.GetString("N_ResetToTemplate_TimeRuleDefinedByTemplate", resourceCulture);
            }
        }
        
        internal static string N_RetrievingStatusFromService {
            get {
                return ResourceManager.GetString("N_RetrievingStatusFromService", resourceCulture);
            }
        }
        
        internal static string N_SecurityDotDotDot {
            get {
                return ResourceManager.GetString("N_SecurityDotDotDot", resourceCulture);
            }
        }
        
        internal static string N_SemiColonDelimiter {
            get {
                return ResourceManager.GetString("N_SemiColonDelimiter", resourceCulture);
            }
        }
        
        internal static string N_Severity {
            get {
                return ResourceManager.GetString("N_Severity", resourceCulture);
            }
        }
        
        internal static string N_StartTime {
            get {
                return ResourceManager.GetString("N_StartTime", resourceCulture);
            }
        }
        
        internal static string N_StartTriggerName {
            get {
                return ResourceManager.GetString("N_StartTriggerName", resourceCulture);
            }
        }
        
        internal static string N_Status {
            get {
                return ResourceManager.GetString("N_Status", resourceCulture);
            }
        }
        
        internal static string N_Time {
            get {
                return ResourceManager.GetString("N_Time", resourceCulture);
            }
        }
        
        internal static string N_UnableCreateCategory {
            get {
                return ResourceManager.GetString("N_UnableCreateCategory", resourceCulture);
            }
        }
        
        internal static string N_UseGenerateResultsButton {
            get {
                return ResourceManager.GetString("N_UseGenerateResultsButton", resourceCulture);
            }
        }
        
        internal static string NoAnalysesOrNotificationsForConfigDB {
            get {
                return ResourceManager.GetString("NoAnalysesOrNotificationsForConfigDB", resourceCulture);
            }
        }
        
        internal static string NoAnalysesToLoadForThisFilter {
            get {
                return ResourceManager.GetString("NoAnalysesToLoadForThisFilter", resourceCulture);
            }
        }
        
        internal static string NoAnalysesToLoadForThisSearch {
            get {
                return ResourceManager.GetString("NoAnalysesToLoadForThisSearch", resourceCulture);
            }
        }
        
        internal static string NoAnalysisRule {
            get {
                return ResourceManager.GetString("NoAnalysisRule", resourceCulture);
            }
        }
        
        internal static string NoNotificationRulesToLoadForThisFilter {
            get {
                return ResourceManager.GetString("NoNotificationRulesToLoadForThisFilter", resourceCulture);
            }
        }
        
        internal static string NoNotificationRulesToLoadForThisSearch {
            get {
                return ResourceManager.GetString("NoNotificationRulesToLoadForThisSearch", resourceCulture);
            }
        }
        
        internal static string NoOutputDefined {
            get {
                return ResourceManager.GetString("NoOutputDefined", resourceCulture);
            }
        }
        
        internal static string NoResultsForSpecifiedTimeRange {
            get {
                return ResourceManager.GetString("NoResultsForSpecifiedTimeRange", resourceCulture);
            }
        }
        
        internal static string NotificationCategory {
            get {
                return ResourceManager.GetString("NotificationCategory", resourceCulture);
            }
        }
        
        internal static string NotificationServiceAuthenticationFailedDescription {
            get {
                return ResourceManager.GetString("NotificationServiceAuthenticationFailedDescription", resourceCulture);
            }
        }
        
        internal static string NotificationServicePromptDescription {
            get {
                return ResourceManager.GetString("NotificationServicePromptDescription", resourceCulture);
            }
        }
        
        internal static string NotificationServicePromptTitle {
            get {
                return ResourceManager.GetString("NotificationServicePromptTitle", resourceCulture);
            }
        }
        
        internal static string NotificationsLowerCase {
            get {
                return ResourceManager.GetString("NotificationsLowerCase", resourceCulture);
            }
        }
        
        internal static string NotificationStatusesNotRuntime {
            get {
                return ResourceManager.GetString("NotificationStatusesNotRuntime", resourceCulture);
            }
        }
        
        internal static string NotificationTemplate {
            get {
                return ResourceManager.GetString("NotificationTemplate", resourceCulture);
            }
        }
        
        internal static string NotificationTemplateUpperCase {
            get {
                return ResourceManager.GetString("NotificationTemplateUpperCase", resourceCulture);
            }
        }
        
        internal static string NoTimeRule {
            get {
                return ResourceManager.GetString("NoTimeRule", resourceCulture);
            }
        }
        
        internal static string NoTriggerInputs {
            get {
                return ResourceManager.GetString("NoTriggerInputs", resourceCulture);
            }
        }
        
        internal static string NotSupportedWhenOutputTimeOverrideIsExecutionTime {
            get {
                return ResourceManager.GetString("NotSupportedWhenOutputTimeOverrideIsExecutionTime", resourceCulture);
            }
        }
        
        internal static string OnlyNotificationsWithEventFramesSupported {
            get {
                return ResourceManager.GetString("OnlyNotificationsWithEventFramesSupported", resourceCulture);
            }
        }
        
        internal static string OpenRecalculationLogFolderCaption {
            get {
                return ResourceManager.GetString("OpenRecalculationLogFolderCaption", resourceCulture);
            }
        }
        
        internal static string OutputNotFromAnalysisTarget {
            get {
                return ResourceManager.GetString("OutputNotFromAnalysisTarget", resourceCulture);
            }
        }
        
        internal static string OutputsUsedMoreThanOnceOnOtherAnalyses {
            get {
                return ResourceManager.GetString("OutputsUsedMoreThanOnceOnOtherAnalyses", resourceCulture);
            }
        }
        
        internal static string OutputsUsedMoreThanOnceOnThisAnalysis {
            get {
                return ResourceManager.GetString("OutputsUsedMoreThanOnceOnThisAnalysis", resourceCulture);
            }
        }
        
        internal static string OutputTimeIsNotMonotonic {
            get {
                return ResourceManager.GetString("OutputTimeIsNotMonotonic", resourceCulture);
            }
        }
        
        internal static string P_AnalysisIsRunningWithWarnings {
            get {
                return ResourceManager.GetString("P_AnalysisIsRunningWithWarnings", resourceCulture);
            }
        }
        
        internal static string P_AnalysisIsSuspendedWithReasons {
            get {
                return ResourceManager.GetString("P_AnalysisIsSuspendedWithReasons", resourceCulture);
            }
        }
        
        internal static string P_AnalysisTimeRuleIsSameAsTemplateTimeRule {
            get {
                return ResourceManager.GetString("P_AnalysisTimeRuleIsSameAsTemplateTimeRule", resourceCulture);
            }
        }
        
        internal static string P_ArchiveReprocessingWarningForBackfilling {
            get {
                return ResourceManager.GetString("P_ArchiveReprocessingWarningForBackfilling", resourceCulture);
            }
        }
        
        internal static string P_AttributeUsedAsInput {
            get {
                return ResourceManager.GetString("P_AttributeUsedAsInput", resourceCulture);
            }
        }
        
        internal static string P_AttributeUsedAsOutput {
            get {
                return ResourceManager.GetString("P_AttributeUsedAsOutput", resourceCulture);
            }
        }
        
        internal static string P_AutoRecAllEFWarningMessage {
            get {
                return ResourceManager.GetString("P_AutoRecAllEFWarningMessage", resourceCulture);
            }
        }
        
        internal static string P_AutoRecEFErrorMessage {
            get {
                return ResourceManager.GetString("P_AutoRecEFErrorMessage", resourceCulture);
            }
        }
        
        internal static string P_AutoRecEFWarningMessage {
            get {
                return ResourceManager.GetString("P_AutoRecEFWarningMessage", resourceCulture);
            }
        }
        
        internal static string P_BackfillAnalysis {
            get {
                return ResourceManager.GetString("P_BackfillAnalysis", resourceCulture);
            }
        }
        
        internal static string P_BackfillingNAnalyses {
            get {
                return ResourceManager.GetString("P_BackfillingNAnalyses", resourceCulture);
            }
        }
        
        internal static string P_BackfillingStatus {
            get {
                return ResourceManager.GetString("P_BackfillingStatus", resourceCulture);
            }
        }
        
        internal static string P_BackfillStatus_Number_Of_Items {
            get {
                return ResourceManager.GetString("P_BackfillStatus_Number_Of_Items", resourceCulture);
            }
        }

        internal static string P_BackfillStatusForAnalysis {
            get {
                return ResourceManager.GetString("P_BackfillStatusForAnalysis", resourceCulture);
            }
        }

        internal static string P_CanReadWriteDatabase {
            get {
                return ResourceManager.GetString("P_CanReadWriteDatabase", resourceCulture);
            }
        }
        
        internal static string P_ConfigurationDatabaseIsUsed {
            get {
                return ResourceManager.GetString("P_ConfigurationDatabaseIsUsed", resourceCulture);
            }
        }
        
        internal static string P_ConfigurationDatabaseIsUsed_Analysis {
            get {
                return ResourceManager.GetString("P_ConfigurationDatabaseIsUsed_Analysis", resourceCulture);
            }
        }
        
        internal static string P_ConfigurationDatabaseIsUsed_AnalysisTemplate {
            get {
                return ResourceManager.GetString("P_ConfigurationDatabaseIsUsed_AnalysisTemplate", resourceCulture);
            }
        }
        
        internal static string P_DatabaseIsNotConfigurationDatabase {
            get {
                return ResourceManager.GetString("P_DatabaseIsNotConfigurationDatabase", resourceCulture);
            }
        }
        
        internal static string P_DatabaseIsNotSet {
            get {
                return ResourceManager.GetString("P_DatabaseIsNotSet", resourceCulture);
            }
        }
        
        internal static string P_DisableAnalysis {
            get {
                return ResourceManager.GetString("P_DisableAnalysis", resourceCulture);
            }
        }
        
        internal static string P_DisablingAnalyses {
            get {
                return ResourceManager.GetString("P_DisablingAnalyses", resourceCulture);
            }
        }
        
        internal static string P_DisablingAutoRecalcManagementItems {
            get {
                return ResourceManager.GetString("P_DisablingAutoRecalcManagementItems", resourceCulture);
            }
        }
        
        internal static string P_DisablingManagementItems {
            get {
                return ResourceManager.GetString("P_DisablingManagementItems", resourceCulture);
            }
        }
        
        internal static string P_EFWarningMessage {
            get {
                return ResourceManager.GetString("P_EFWarningMessage", resourceCulture);
            }
        }
        
        internal static string P_EnablingAnalyses {
            get {
                return ResourceManager.GetString("P_EnablingAnalyses", resourceCulture);
            }
        }
        
        internal static string P_EnablingAutoRecalcManagementItems {
            get {
                return ResourceManager.GetString("P_EnablingAutoRecalcManagementItems", resourceCulture);
            }
        }
        
        internal static string P_EnablingManagementItems {
            get {
                return ResourceManager.GetString("P_EnablingManagementItems", resourceCulture);
            }
        }
        
        internal static string P_EventFrameClosedIfNotRecovered {
            get {
                return ResourceManager.GetString("P_EventFrameClosedIfNotRecovered", resourceCulture);
            }
        }
        
        internal static string P_EventFrameEdited {
            get {
                return ResourceManager.GetString("P_EventFrameEdited", resourceCulture);
            }
        }
        
        internal static string P_EventFrameEndedByAnalysisService_AnalysisDeleted {
            get {
                return ResourceManager.GetString("P_EventFrameEndedByAnalysisService_AnalysisDeleted", resourceCulture);
            }
        }
        
        internal static string P_EventFrameEndedByAnalysisService_AnalysisError {
            get {
                return ResourceManager.GetString("P_EventFrameEndedByAnalysisService_AnalysisError", resourceCulture);
            }
        }
        
        internal static string P_EventFrameEndedByAnalysisService_AnalysisStopped {
            get {
                return ResourceManager.GetString("P_EventFrameEndedByAnalysisService_AnalysisStopped", resourceCulture);
            }
        }
        
        internal static string P_EventFrameEndedByAnalysisService_AnalysisSuspended {
            get {
                return ResourceManager.GetString("P_EventFrameEndedByAnalysisService_AnalysisSuspended", resourceCulture);
            }
        }
        
        internal static string P_EventFrameEndedByAnalysisService_AnalysisUpdated {
            get {
                return ResourceManager.GetString("P_EventFrameEndedByAnalysisService_AnalysisUpdated", resourceCulture);
            }
        }
        
        internal static string P_EventFrameEndedByAnalysisService_BackfillCancelled {
            get {
                return ResourceManager.GetString("P_EventFrameEndedByAnalysisService_BackfillCancelled", resourceCulture);
            }
        }
        
        internal static string P_EventFrameEndedByAnalysisService_BackfillCompletionFailed {
            get {
                return ResourceManager.GetString("P_EventFrameEndedByAnalysisService_BackfillCompletionFailed", resourceCulture);
            }
        }
        
        internal static string P_EventFrameEndedByAnalysisService_BackfillError {
            get {
                return ResourceManager.GetString("P_EventFrameEndedByAnalysisService_BackfillError", resourceCulture);
            }
        }
        
        internal static string P_EventFrameEndedByAnalysisService_EndCondition {
            get {
                return ResourceManager.GetString("P_EventFrameEndedByAnalysisService_EndCondition", resourceCulture);
            }
        }
        
        internal static string P_EventFrameEndedByAutoBackFilling {
            get {
                return ResourceManager.GetString("P_EventFrameEndedByAutoBackFilling", resourceCulture);
            }
        }
        
        internal static string P_EventFrameNameResolvedToEmpty {
            get {
                return ResourceManager.GetString("P_EventFrameNameResolvedToEmpty", resourceCulture);
            }
        }
        
        internal static string P_EventsProcessed {
            get {
                return ResourceManager.GetString("P_EventsProcessed", resourceCulture);
            }
        }
        
        internal static string P_ExportResults {
            get {
                return ResourceManager.GetString("P_ExportResults", resourceCulture);
            }
        }
        
        internal static string P_GeneralEFWarningMessage {
            get {
                return ResourceManager.GetString("P_GeneralEFWarningMessage", resourceCulture);
            }
        }
        
        internal static string P_InputAttributeUsesTag {
            get {
                return ResourceManager.GetString("P_InputAttributeUsesTag", resourceCulture);
            }
        }
        
        internal static string P_LoadingAnalysesForDisabling {
            get {
                return ResourceManager.GetString("P_LoadingAnalysesForDisabling", resourceCulture);
            }
        }
        
        internal static string P_LoadingAnalysesForEnabling {
            get {
                return ResourceManager.GetString("P_LoadingAnalysesForEnabling", resourceCulture);
            }
        }
        
        internal static string P_LoadingManagementImtesForDisabling {
            get {
                return ResourceManager.GetString("P_LoadingManagementImtesForDisabling", resourceCulture);
            }
        }
        
        internal static string P_LoadingManagementItemsForDisablingAutoRecalc {
            get {
                return ResourceManager.GetString("P_LoadingManagementItemsForDisablingAutoRecalc", resourceCulture);
            }
        }
        
        internal static string P_LoadingManagementItemsForEnabling {
            get {
                return ResourceManager.GetString("P_LoadingManagementItemsForEnabling", resourceCulture);
            }
        }
        
        internal static string P_LoadingManagementItemsForEnablingAutoRecalc {
            get {
                return ResourceManager.GetString("P_LoadingManagementItemsForEnablingAutoRecalc", resourceCulture);
            }
        }
        
        internal static string P_NewerThan26ServiceRequiredAnalysis {
            get {
                return ResourceManager.GetString("P_NewerThan26ServiceRequiredAnalysis", resourceCulture);
            }
        }
        
        internal static string P_NewerThan26ServiceRequiredAnalysisTemplate {
            get {
                return ResourceManager.GetString("P_NewerThan26ServiceRequiredAnalysisTemplate", resourceCulture);
            }
        }
        
        internal static string P_NoDeletePermission {
            get {
                return ResourceManager.GetString("P_NoDeletePermission", resourceCulture);
            }
        }
        
        internal static string P_NotEnoughSecurityLevel {
            get {
                return ResourceManager.GetString("P_NotEnoughSecurityLevel", resourceCulture);
            }
        }
        
        internal static string P_NotExecutableType {
            get {
                return ResourceManager.GetString("P_NotExecutableType", resourceCulture);
            }
        }

        internal static string P_NoWriteAccess {
            get {
                return ResourceManager.GetString("P_NoWriteAccess", resourceCulture);
            }
        }
        
        internal static string P_ObjectCheckedOutTo {
            get {
                return ResourceManager.GetString("P_ObjectCheckedOutTo", resourceCulture);
            }
        }
        
        internal static string P_ObjectDeleted {
            get {
                return ResourceManager.GetString("P_ObjectDeleted", resourceCulture);
            }
        }
        
        internal static string P_OperationCancellationInProgress {
            get {
                return ResourceManager.GetString("P_OperationCancellationInProgress", resourceCulture);
            }
        }
        
        internal static string P_OperationCancelled {
            get {
                return ResourceManager.GetString("P_OperationCancelled", resourceCulture);
            }
        }
        
        internal static string P_OperationCancelledByUser {
            get {
                return ResourceManager.GetString("P_OperationCancelledByUser", resourceCulture);
            }
        }
        
        internal static string P_OperationComplete {
            get {
                return ResourceManager.GetString("P_OperationComplete", resourceCulture);
            }
        }
        
        internal static string P_PreBackfillWarning {
            get {
                return ResourceManager.GetString("P_PreBackfillWarning", resourceCulture);
            }
        }
        
        internal static string P_PreviewAnalysisResultsFor {
            get {
                return ResourceManager.GetString("P_PreviewAnalysisResultsFor", resourceCulture);
            }
        }
        
        internal static string P_QueuedForDisabling {
            get {
                return ResourceManager.GetString("P_QueuedForDisabling", resourceCulture);
            }
        }
        
        internal static string P_QueuedForDisablingAutoRecalculation {
            get {
                return ResourceManager.GetString("P_QueuedForDisablingAutoRecalculation", resourceCulture);
            }
        }
        
        internal static string P_QueuedForEnabling {
            get {
                return ResourceManager.GetString("P_QueuedForEnabling", resourceCulture);
            }
        }
        
        internal static string P_QueuedForEnablingAutoRecalculation {
            get {
                return ResourceManager.GetString("P_QueuedForEnablingAutoRecalculation", resourceCulture);
            }
        }
        
        internal static string P_ReadyForBackfilling {
            get {
                return ResourceManager.GetString("P_ReadyForBackfilling", resourceCulture);
            }
        }
        
        internal static string P_ReadyForRecalculating {
            get {
                return ResourceManager.GetString("P_ReadyForRecalculating", resourceCulture);
            }
        }
        
        internal static string P_RecalculatingNAnalyses {
            get {
                return ResourceManager.GetString("P_RecalculatingNAnalyses", resourceCulture);
            }
        }
        
        internal static string P_RecalulationNotSupportedError {
            get {
                return ResourceManager.GetString("P_RecalulationNotSupportedError", resourceCulture);
            }
        }
        
        internal static string P_StatusUpdatedAt {
            get {
                return ResourceManager.GetString("P_StatusUpdatedAt", resourceCulture);
            }
        }
        
        internal static string P_TemplateWarningMessage {
            get {
                return ResourceManager.GetString("P_TemplateWarningMessage", resourceCulture);
            }
        }
        
        internal static string P_VerifyingForBackfilling {
            get {
                return ResourceManager.GetString("P_VerifyingForBackfilling", resourceCulture);
            }
        }
        
        internal static string P_VerifyingForRecalculating {
            get {
                return ResourceManager.GetString("P_VerifyingForRecalculating", resourceCulture);
            }
        }
        
        internal static string P_VerifyingNewTimeRangeForBackfilling {
            get {
                return ResourceManager.GetString("P_VerifyingNewTimeRangeForBackfilling", resourceCulture);
            }
        }
        
        internal static string PartialCountMessage {
            get {
                return ResourceManager.GetString("PartialCountMessage", resourceCulture);
            }
        }
        
        internal static string PartialInvalidOutputs {
            get {
                return ResourceManager.GetString("PartialInvalidOutputs", resourceCulture);
            }
        }
        
        internal static string PIAnalysisService {
            get {
                return ResourceManager.GetString("PIAnalysisService", resourceCulture);
            }
        }
        
        internal static string PlugIn_Name_Library {
            get {
                return ResourceManager.GetString("PlugIn_Name_Library", resourceCulture);
            }
        }
        
        internal static string PointNotFound {
            get {
                return ResourceManager.GetString("PointNotFound", resourceCulture);
            }
        }
        
        internal static string Port {
            get {
                return ResourceManager.GetString("Port", resourceCulture);
            }
        }
        
        internal static string Q_CheckAllIn {
            get {
                return ResourceManager.GetString("Q_CheckAllIn", resourceCulture);
            }
        }
        
        internal static string Q_WouldYouLikeToCheckInAndEnable {
            get {
                return ResourceManager.GetString("Q_WouldYouLikeToCheckInAndEnable", resourceCulture);
            }
        }
        
        internal static string Q_WuoldYouLikeToCheckInAndStartBackfill {
            get {
                return ResourceManager.GetString("Q_WuoldYouLikeToCheckInAndStartBackfill", resourceCulture);
            }
        }
        
        internal static string RangeNotSupportedForPeriodicAnalysisCalculation {
            get {
                return ResourceManager.GetString("RangeNotSupportedForPeriodicAnalysisCalculation", resourceCulture);
            }
        }
        
        internal static string RecalculateNotSupportedMode {
            get {
                return ResourceManager.GetString("RecalculateNotSupportedMode", resourceCulture);
            }
        }
        
        internal static string RecalculationDeleteMessage {
            get {
                return ResourceManager.GetString("RecalculationDeleteMessage", resourceCulture);
            }
        }
        
        internal static string RecalculationError {
            get {
                return ResourceManager.GetString("RecalculationError", resourceCulture);
            }
        }
        
        internal static string RecalculationErrorForNonMonotonicTime {
            get {
                return ResourceManager.GetString("RecalculationErrorForNonMonotonicTime", resourceCulture);
            }
        }
        
        internal static string RecalculationFailureForInvalidOutputTimeOverride {
            get {
                return ResourceManager.GetString("RecalculationFailureForInvalidOutputTimeOverride", resourceCulture);
            }
        }
        
        internal static string RecalculationLogFolderDoesNotExist {
            get {
                return ResourceManager.GetString("RecalculationLogFolderDoesNotExist", resourceCulture);
            }
        }
        
        internal static string RecalculationModeNotSupported {
            get {
                return ResourceManager.GetString("RecalculationModeNotSupported", resourceCulture);
            }
        }
        
        internal static string ReconciliationFailed {
            get {
                return ResourceManager.GetString("ReconciliationFailed", resourceCulture);
            }
        }
        
        internal static string RelativeToTimeOverrideDescription {
            get {
                return ResourceManager.GetString("RelativeToTimeOverrideDescription", resourceCulture);
            }
        }
        
        internal static string Search_All {
            get {
                return ResourceManager.GetString("Search_All", resourceCulture);
            }
        }
        
        internal static string Search_Analysis_Searches {
            get {
                return ResourceManager.GetString("Search_Analysis_Searches", resourceCulture);
            }
        }
        
        internal static string Search_AtLeastOneSearchTokenIsRequired {
            get {
                return ResourceManager.GetString("Search_AtLeastOneSearchTokenIsRequired", resourceCulture);
            }
        }
        
        internal static string Search_CannotCombineOtherCriteriaWithStatus {
            get {
                return ResourceManager.GetString("Search_CannotCombineOtherCriteriaWithStatus", resourceCulture);
            }
        }
        
        internal static string Search_CannotEditDefaultSearch {
            get {
                return ResourceManager.GetString("Search_CannotEditDefaultSearch", resourceCulture);
            }
        }
        
        internal static string Search_CategoryTokenName {
            get {
                return ResourceManager.GetString("Search_CategoryTokenName", resourceCulture);
            }
        }
        
        internal static string Search_DescriptionTokenName {
            get {
                return ResourceManager.GetString("Search_DescriptionTokenName", resourceCulture);
            }
        }
        
        internal static string Search_Disabled {
            get {
                return ResourceManager.GetString("Search_Disabled", resourceCulture);
            }
        }
        
        internal static string Search_ElementNameTokenName {
            get {
                return ResourceManager.GetString("Search_ElementNameTokenName", resourceCulture);
            }
        }
        
        internal static string Search_Enabled {
            get {
                return ResourceManager.GetString("Search_Enabled", resourceCulture);
            }
        }
        
        internal static string Search_Enabled_DisabledTokenName {
            get {
                return ResourceManager.GetString("Search_Enabled_DisabledTokenName", resourceCulture);
            }
        }
        
        internal static string Search_Error {
            get {
                return ResourceManager.GetString("Search_Error", resourceCulture);
            }
        }
        
        internal static string Search_NameInUse {
            get {
                return ResourceManager.GetString("Search_NameInUse", resourceCulture);
            }
        }
        
        internal static string Search_NameTokenName {
            get {
                return ResourceManager.GetString("Search_NameTokenName", resourceCulture);
            }
        }
        
        internal static string Search_None {
            get {
                return ResourceManager.GetString("Search_None", resourceCulture);
            }
        }
        
        internal static string Search_NotificationRule_Searches {
            get {
                return ResourceManager.GetString("Search_NotificationRule_Searches", resourceCulture);
            }
        }
        
        internal static string Search_RuntimeStatusTokenName {
            get {
                return ResourceManager.GetString("Search_RuntimeStatusTokenName", resourceCulture);
            }
        }
        
        internal static string Search_SearchBaseName {
            get {
                return ResourceManager.GetString("Search_SearchBaseName", resourceCulture);
            }
        }
        
        internal static string Search_SearchNameAlreadyExists {
            get {
                return ResourceManager.GetString("Search_SearchNameAlreadyExists", resourceCulture);
            }
        }
        
        internal static string Search_SearchNameCannotBeEmpty {
            get {
                return ResourceManager.GetString("Search_SearchNameCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string Search_SearchNameContainsInvalidCharacter {
            get {
                return ResourceManager.GetString("Search_SearchNameContainsInvalidCharacter", resourceCulture);
            }
        }
        
        internal static string Search_TemplateTokenName {
            get {
                return ResourceManager.GetString("Search_TemplateTokenName", resourceCulture);
            }
        }
        
        internal static string ShowAll {
            get {
                return ResourceManager.GetString("ShowAll", resourceCulture);
            }
        }
        
        internal static string StaleOperationWarning {
            get {
                return ResourceManager.GetString("StaleOperationWarning", resourceCulture);
            }
        }
        
        internal static string TargetInvocationException {
            get {
                return ResourceManager.GetString("TargetInvocationException", resourceCulture);
            }
        }
        
        internal static string ThereAreNAnalysesOnTheElement {
            get {
                return ResourceManager.GetString("ThereAreNAnalysesOnTheElement", resourceCulture);
            }
        }
        
        internal static string ThereAreNAnalysisTemplateOnTheElementTemplate {
            get {
                return ResourceManager.GetString("ThereAreNAnalysisTemplateOnTheElementTemplate", resourceCulture);
            }
        }
        
        internal static string ThereIsNAnalysisTemplateOnTheElementTemplate {
            get {
                return ResourceManager.GetString("ThereIsNAnalysisTemplateOnTheElementTemplate", resourceCulture);
            }
        }
        
        internal static string ThereIsOneAnalysisOnTheElement {
            get {
                return ResourceManager.GetString("ThereIsOneAnalysisOnTheElement", resourceCulture);
            }
        }
        
        internal static string TriggeringInputsMethodNotSupported {
            get {
                return ResourceManager.GetString("TriggeringInputsMethodNotSupported", resourceCulture);
            }
        }
        
        internal static string TriggerTimeOverrideDescription {
            get {
                return ResourceManager.GetString("TriggerTimeOverrideDescription", resourceCulture);
            }
        }
        
        internal static string True {
            get {
                return ResourceManager.GetString("True", resourceCulture);
            }
        }
        
        internal static string TT_AnalysisServiceLessThan2015 {
            get {
                return ResourceManager.GetString("TT_AnalysisServiceLessThan2015", resourceCulture);
            }
        }
        
        internal static string TT_AnalysisServiceLessThan2018 {
            get {
                return ResourceManager.GetString("TT_AnalysisServiceLessThan2018", resourceCulture);
            }
        }
        
        internal static string UnauthorizedUser {
            get {
                return ResourceManager.GetString("UnauthorizedUser", resourceCulture);
            }
        }
        
        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        internal static string UnrecognizedTimeRule {
            get {
                return ResourceManager.GetString("UnrecognizedTimeRule", resourceCulture);
            }
        }
        
        internal static string ValidStartEndTime {
            get {
                return ResourceManager.GetString("ValidStartEndTime", resourceCulture);
            }
        }
        
        internal static string VariableTimeOverrideDescription {
            get {
                return ResourceManager.GetString("VariableTimeOverrideDescription", resourceCulture);
            }
        }
        
        internal static string WARNING_PreviewResults_Trend_MoreTrendDataExistThanThreshold_General {
            get {
                return ResourceManager.GetString("WARNING_PreviewResults_Trend_MoreTrendDataExistThanThreshold_General", resourceCulture);
            }
        }
        
        internal static string WARNING_PreviewResults_Trend_MoreTrendDataThanThreshold_ForInputAndOutput {
            get {
                return ResourceManager.GetString("WARNING_PreviewResults_Trend_MoreTrendDataThanThreshold_ForInputAndOutput", resourceCulture);
            }
        }
        
        internal static string WarningRetrievingDataForInputs {
            get {
                return ResourceManager.GetString("WarningRetrievingDataForInputs", resourceCulture);
            }
        }

        internal static string WORD_Lowercase_Input {
            get {
                return ResourceManager.GetString("WORD_Lowercase_Input", resourceCulture);
            }
        }

        internal static string WORD_Lowercase_Notification {
            get {
                return ResourceManager.GetString("WORD_Lowercase_Notification", resourceCulture);
            }
        }

        internal static string WORD_Lowercase_NotificationTemplate {
            get {
                return ResourceManager.GetString("WORD_Lowercase_NotificationTemplate", resourceCulture);
            }
        }

        internal static string WORD_Lowercase_Output {
            get {
                return ResourceManager.GetString("WORD_Lowercase_Output", resourceCulture);
            }
        }
    }
}
