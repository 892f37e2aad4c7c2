namespace OSIsoft.AF.UI.Properties {

    internal partial class Resources {

        internal static string MSG_NoExistingPISystemsToAdd {
            get {
                return ResourceManager.GetString("MSG_NoExistingPISystemsToAdd", resourceCulture);
            }
        }

        internal static string MSG_NoLibraries {
            get {
                return ResourceManager.GetString("MSG_NoLibraries", resourceCulture);
            }
        }

        internal static string MSG_NoModelsFound {
            get {
                return ResourceManager.GetString("MSG_NoModelsFound", resourceCulture);
            }
        }

        internal static string MSG_NoNotificationsFound {
            get {
                return ResourceManager.GetString("MSG_NoNotificationsFound", resourceCulture);
            }
        }

        internal static string MSG_NoObjectsFound {
            get {
                return ResourceManager.GetString("MSG_NoObjectsFound", resourceCulture);
            }
        }

        internal static string MSG_NoParentsFound {
            get {
                return ResourceManager.GetString("MSG_NoParentsFound", resourceCulture);
            }
        }

        internal static string MSG_NoPlugInTypeEditor {
            get {
                return ResourceManager.GetString("MSG_NoPlugInTypeEditor", resourceCulture);
            }
        }

        internal static string MSG_NoReadPermissionOnSecurityItem {
            get {
                return ResourceManager.GetString("MSG_NoReadPermissionOnSecurityItem", resourceCulture);
            }
        }

        internal static string MSG_NoReferenceTypesFound {
            get {
                return ResourceManager.GetString("MSG_NoReferenceTypesFound", resourceCulture);
            }
        }

        internal static string MSG_NoSecondariesToReplicate {
            get {
                return ResourceManager.GetString("MSG_NoSecondariesToReplicate", resourceCulture);
            }
        }

        internal static string MSG_NoSupportAssembliesExist {
            get {
                return ResourceManager.GetString("MSG_NoSupportAssembliesExist", resourceCulture);
            }
        }

        internal static string MSG_NotAcknowledgable {
            get {
                return ResourceManager.GetString("MSG_NotAcknowledgable", resourceCulture);
            }
        }

        internal static string MSG_NotAdjusted {
            get {
                return ResourceManager.GetString("MSG_NotAdjusted", resourceCulture);
            }
        }

        internal static string MSG_NoTemplatesFound {
            get {
                return ResourceManager.GetString("MSG_NoTemplatesFound", resourceCulture);
            }
        }

        internal static string MSG_NothingToDelete {
            get {
                return ResourceManager.GetString("MSG_NothingToDelete", resourceCulture);
            }
        }

        internal static string MSG_NotInAnyModels {
            get {
                return ResourceManager.GetString("MSG_NotInAnyModels", resourceCulture);
            }
        }

        internal static string MSG_NoValidPIServersToSearch {
            get {
                return ResourceManager.GetString("MSG_NoValidPIServersToSearch", resourceCulture);
            }
        }

        internal static string MSG_NoValueForUpdate {
            get {
                return ResourceManager.GetString("MSG_NoValueForUpdate", resourceCulture);
            }
        }

        internal static string MSG_ObjectHasNoSecurityInformation {
            get {
                return ResourceManager.GetString("MSG_ObjectHasNoSecurityInformation", resourceCulture);
            }
        }

        internal static string MSG_Objects {
            get {
                return ResourceManager.GetString("MSG_Objects", resourceCulture);
            }
        }

        internal static string MSG_OffsetNegative {
            get {
                return ResourceManager.GetString("MSG_OffsetNegative", resourceCulture);
            }
        }

        internal static string MSG_OffsetUnparsable {
            get {
                return ResourceManager.GetString("MSG_OffsetUnparsable", resourceCulture);
            }
        }

        internal static string MSG_OnlyTransferTemplatesAllowed {
            get {
                return ResourceManager.GetString("MSG_OnlyTransferTemplatesAllowed", resourceCulture);
            }
        }

        internal static string MSG_Other {
            get {
                return ResourceManager.GetString("MSG_Other", resourceCulture);
            }
        }

        internal static string MSG_OutputResult {
            get {
                return ResourceManager.GetString("MSG_OutputResult", resourceCulture);
            }
        }

        internal static string MSG_OutputsGenerated {
            get {
                return ResourceManager.GetString("MSG_OutputsGenerated", resourceCulture);
            }
        }

        internal static string MSG_Owner {
            get {
                return ResourceManager.GetString("MSG_Owner", resourceCulture);
            }
        }

        internal static string MSG_PageChangesWillBeApplied {
            get {
                return ResourceManager.GetString("MSG_PageChangesWillBeApplied", resourceCulture);
            }
        }

        internal static string MSG_Pending {
            get {
                return ResourceManager.GetString("MSG_Pending", resourceCulture);
            }
        }

        internal static string MSG_PendingPreviouslyPublished {
            get {
                return ResourceManager.GetString("MSG_PendingPreviouslyPublished", resourceCulture);
            }
        }

        internal static string MSG_PIPointReloadComplete {
            get {
                return ResourceManager.GetString("MSG_PIPointReloadComplete", resourceCulture);
            }
        }

        internal static string MSG_PISystem_DuplicateID {
            get {
                return ResourceManager.GetString("MSG_PISystem_DuplicateID", resourceCulture);
            }
        }

        internal static string MSG_PISystem_DuplicateIDHost {
            get {
                return ResourceManager.GetString("MSG_PISystem_DuplicateIDHost", resourceCulture);
            }
        }

        internal static string MSG_PISystem_DuplicateName {
            get {
                return ResourceManager.GetString("MSG_PISystem_DuplicateName", resourceCulture);
            }
        }

        internal static string MSG_PISystem_DuplicateNameHost {
            get {
                return ResourceManager.GetString("MSG_PISystem_DuplicateNameHost", resourceCulture);
            }
        }

        internal static string MSG_PISystem_MovedToCollective {
            get {
                return ResourceManager.GetString("MSG_PISystem_MovedToCollective", resourceCulture);
            }
        }

        internal static string MSG_PISystem_Renamed {
            get {
                return ResourceManager.GetString("MSG_PISystem_Renamed", resourceCulture);
            }
        }

        internal static string MSG_PISystem_Renamed_Simple {
            get {
                return ResourceManager.GetString("MSG_PISystem_Renamed_Simple", resourceCulture);
            }
        }

        internal static string MSG_PISystem_RenamedSinceConnected {
            get {
                return ResourceManager.GetString("MSG_PISystem_RenamedSinceConnected", resourceCulture);
            }
        }

        internal static string MSG_PleaseWaitAddingSecondaries {
            get {
                return ResourceManager.GetString("MSG_PleaseWaitAddingSecondaries", resourceCulture);
            }
        }

        internal static string MSG_PleaseWaitCreatingCollective {
            get {
                return ResourceManager.GetString("MSG_PleaseWaitCreatingCollective", resourceCulture);
            }
        }

        internal static string MSG_PleaseWaitReloadingPIPoints {
            get {
                return ResourceManager.GetString("MSG_PleaseWaitReloadingPIPoints", resourceCulture);
            }
        }

        internal static string MSG_PleaseWaitWhileAttributesAreUpdateFromServers {
            get {
                return ResourceManager.GetString("MSG_PleaseWaitWhileAttributesAreUpdateFromServers", resourceCulture);
            }
        }

        internal static string MSG_PrimaryReplicationHasNotStarted {
            get {
                return ResourceManager.GetString("MSG_PrimaryReplicationHasNotStarted", resourceCulture);
            }
        }

        internal static string MSG_PrimaryReplicationIsNotComplete {
            get {
                return ResourceManager.GetString("MSG_PrimaryReplicationIsNotComplete", resourceCulture);
            }
        }

        internal static string MSG_ProgressErrorOccurred {
            get {
                return ResourceManager.GetString("MSG_ProgressErrorOccurred", resourceCulture);
            }
        }

        internal static string MSG_QuestionableQuality {
            get {
                return ResourceManager.GetString("MSG_QuestionableQuality", resourceCulture);
            }
        }

        internal static string MSG_ReevaluateNamePatternsCompleted {
            get {
                return ResourceManager.GetString("MSG_ReevaluateNamePatternsCompleted", resourceCulture);
            }
        }

        internal static string MSG_ReevaluateNamePatternsCompletedUserCancelled {
            get {
                return ResourceManager.GetString("MSG_ReevaluateNamePatternsCompletedUserCancelled", resourceCulture);
            }
        }

        internal static string MSG_ReevaluateNamePatternsCompletedUserCancelledWithErrors {
            get {
                return ResourceManager.GetString("MSG_ReevaluateNamePatternsCompletedUserCancelledWithErrors", resourceCulture);
            }
        }

        internal static string MSG_ReevaluateNamePatternsCompletedWithErrors {
            get {
                return ResourceManager.GetString("MSG_ReevaluateNamePatternsCompletedWithErrors", resourceCulture);
            }
        }

        internal static string MSG_ReevaluateNamePatternsSucceeded {
            get {
                return ResourceManager.GetString("MSG_ReevaluateNamePatternsSucceeded", resourceCulture);
            }
        }

        internal static string MSG_ReImportMissingConnectionInfo {
            get {
                return ResourceManager.GetString("MSG_ReImportMissingConnectionInfo", resourceCulture);
            }
        }

        internal static string MSG_ReImportOfLinkedTable {
            get {
                return ResourceManager.GetString("MSG_ReImportOfLinkedTable", resourceCulture);
            }
        }

        internal static string MSG_ReplaceExistingDataReferenceWithPIPoint {
            get {
                return ResourceManager.GetString("MSG_ReplaceExistingDataReferenceWithPIPoint", resourceCulture);
            }
        }

        internal static string MSG_ReplaceLibrary {
            get {
                return ResourceManager.GetString("MSG_ReplaceLibrary", resourceCulture);
            }
        }

        internal static string MSG_ReplicationHasBegunOnCollective {
            get {
                return ResourceManager.GetString("MSG_ReplicationHasBegunOnCollective", resourceCulture);
            }
        }

        internal static string MSG_ReplicationHasFinished {
            get {
                return ResourceManager.GetString("MSG_ReplicationHasFinished", resourceCulture);
            }
        }

        internal static string MSG_ReplicationStatusHasCompleted {
            get {
                return ResourceManager.GetString("MSG_ReplicationStatusHasCompleted", resourceCulture);
            }
        }

        internal static string MSG_ReservedEnumerationSet {
            get {
                return ResourceManager.GetString("MSG_ReservedEnumerationSet", resourceCulture);
            }
        }

        internal static string MSG_ResetAdjustments {
            get {
                return ResourceManager.GetString("MSG_ResetAdjustments", resourceCulture);
            }
        }

        internal static string MSG_ResetInputs {
            get {
                return ResourceManager.GetString("MSG_ResetInputs", resourceCulture);
            }
        }

        internal static string MSG_ResetOutputAdjustments {
            get {
                return ResourceManager.GetString("MSG_ResetOutputAdjustments", resourceCulture);
            }
        }

        internal static string MSG_RetievingDataReferenceValues {
            get {
                return ResourceManager.GetString("MSG_RetievingDataReferenceValues", resourceCulture);
            }
        }

        internal static string MSG_Run {
            get {
                return ResourceManager.GetString("MSG_Run", resourceCulture);
            }
        }

        internal static string MSG_SearchingPleaseWait {
            get {
                return ResourceManager.GetString("MSG_SearchingPleaseWait", resourceCulture);
            }
        }

        internal static string MSG_SecondaryReplicationComplete {
            get {
                return ResourceManager.GetString("MSG_SecondaryReplicationComplete", resourceCulture);
            }
        }

        internal static string MSG_SecondaryReplicationIsNotComplete {
            get {
                return ResourceManager.GetString("MSG_SecondaryReplicationIsNotComplete", resourceCulture);
            }
        }

        internal static string MSG_SeeLogForDetail {
            get {
                return ResourceManager.GetString("MSG_SeeLogForDetail", resourceCulture);
            }
        }

        internal static string MSG_ServerDriftFuture {
            get {
                return ResourceManager.GetString("MSG_ServerDriftFuture", resourceCulture);
            }
        }

        internal static string MSG_ServerDriftPast {
            get {
                return ResourceManager.GetString("MSG_ServerDriftPast", resourceCulture);
            }
        }

        internal static string MSG_ServerDriftWithinOneSecond {
            get {
                return ResourceManager.GetString("MSG_ServerDriftWithinOneSecond", resourceCulture);
            }
        }

        internal static string MSG_ShowedTheColumn {
            get {
                return ResourceManager.GetString("MSG_ShowedTheColumn", resourceCulture);
            }
        }

        internal static string MSG_StartTimeCannotBeEmpty {
            get {
                return ResourceManager.GetString("MSG_StartTimeCannotBeEmpty", resourceCulture);
            }
        }

        internal static string MSG_StateDifferent {
            get {
                return ResourceManager.GetString("MSG_StateDifferent", resourceCulture);
            }
        }

        internal static string MSG_StatesDifferent {
            get {
                return ResourceManager.GetString("MSG_StatesDifferent", resourceCulture);
            }
        }

        internal static string MSG_StatusUOMDatabase {
            get {
                return ResourceManager.GetString("MSG_StatusUOMDatabase", resourceCulture);
            }
        }

        internal static string MSG_SubstitutedQuality {
            get {
                return ResourceManager.GetString("MSG_SubstitutedQuality", resourceCulture);
            }
        }

        internal static string MSG_SynchronizeMultipleStateSets {
            get {
                return ResourceManager.GetString("MSG_SynchronizeMultipleStateSets", resourceCulture);
            }
        }

        internal static string MSG_SynchronizeStateSet {
            get {
                return ResourceManager.GetString("MSG_SynchronizeStateSet", resourceCulture);
            }
        }

        internal static string MSG_SystemStateQuality {
            get {
                return ResourceManager.GetString("MSG_SystemStateQuality", resourceCulture);
            }
        }

        internal static string MSG_TableConnectionTestSucceeded {
            get {
                return ResourceManager.GetString("MSG_TableConnectionTestSucceeded", resourceCulture);
            }
        }

        internal static string MSG_TagAlreadyUsed {
            get {
                return ResourceManager.GetString("MSG_TagAlreadyUsed", resourceCulture);
            }
        }

        internal static string MSG_ThreadUpdateBeginning {
            get {
                return ResourceManager.GetString("MSG_ThreadUpdateBeginning", resourceCulture);
            }
        }

        internal static string MSG_TransfersCollected {
            get {
                return ResourceManager.GetString("MSG_TransfersCollected", resourceCulture);
            }
        }

        internal static string MSG_UnitOfMeasureNotSpecified {
            get {
                return ResourceManager.GetString("MSG_UnitOfMeasureNotSpecified", resourceCulture);
            }
        }

        internal static string MSG_Unlocked {
            get {
                return ResourceManager.GetString("MSG_Unlocked", resourceCulture);
            }
        }

        internal static string MSG_UOMUseSimpleConversion {
            get {
                return ResourceManager.GetString("MSG_UOMUseSimpleConversion", resourceCulture);
            }
        }

        internal static string MSG_UsedInAnotherAnalysis {
            get {
                return ResourceManager.GetString("MSG_UsedInAnotherAnalysis", resourceCulture);
            }
        }

        internal static string MSG_UsedInAnotherAnalysisTemplate {
            get {
                return ResourceManager.GetString("MSG_UsedInAnotherAnalysisTemplate", resourceCulture);
            }
        }

        internal static string MSG_UsedInAnotherVariable {
            get {
                return ResourceManager.GetString("MSG_UsedInAnotherVariable", resourceCulture);
            }
        }

        internal static string MSG_UserCanceledCaseOperation {
            get {
                return ResourceManager.GetString("MSG_UserCanceledCaseOperation", resourceCulture);
            }
        }

        internal static string MSG_UserCancelInProgress {
            get {
                return ResourceManager.GetString("MSG_UserCancelInProgress", resourceCulture);
            }
        }

        internal static string MSG_UserCancelledCreateConfig {
            get {
                return ResourceManager.GetString("MSG_UserCancelledCreateConfig", resourceCulture);
            }
        }

        internal static string MSG_UserCancelledSearch {
            get {
                return ResourceManager.GetString("MSG_UserCancelledSearch", resourceCulture);
            }
        }

        internal static string MSG_ValidatingUser {
            get {
                return ResourceManager.GetString("MSG_ValidatingUser", resourceCulture);
            }
        }

        internal static string MSG_ValuesReturned {
            get {
                return ResourceManager.GetString("MSG_ValuesReturned", resourceCulture);
            }
        }

        internal static string MSG_ValuesReturnedUsingGetValues {
            get {
                return ResourceManager.GetString("MSG_ValuesReturnedUsingGetValues", resourceCulture);
            }
        }

        internal static string MSG_Version {
            get {
                return ResourceManager.GetString("MSG_Version", resourceCulture);
            }
        }

        internal static string MSG_VersionAndComment {
            get {
                return ResourceManager.GetString("MSG_VersionAndComment", resourceCulture);
            }
        }

        internal static string MSG_WantToStop {
            get {
                return ResourceManager.GetString("MSG_WantToStop", resourceCulture);
            }
        }

        internal static string NODE_Attribute {
            get {
                return ResourceManager.GetString("NODE_Attribute", resourceCulture);
            }
        }

        internal static string NODE_AttributeValue {
            get {
                return ResourceManager.GetString("NODE_AttributeValue", resourceCulture);
            }
        }

        internal static string NODE_Changed {
            get {
                return ResourceManager.GetString("NODE_Changed", resourceCulture);
            }
        }

        internal static string NODE_CollectionChanged {
            get {
                return ResourceManager.GetString("NODE_CollectionChanged", resourceCulture);
            }
        }

        internal static string NODE_Empty {
            get {
                return ResourceManager.GetString("NODE_Empty", resourceCulture);
            }
        }

        internal static string NODE_SubElement {
            get {
                return ResourceManager.GetString("NODE_SubElement", resourceCulture);
            }
        }

        internal static string NODE_ValueChanged {
            get {
                return ResourceManager.GetString("NODE_ValueChanged", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap NullValue {
            get {
                object obj = ResourceManager.GetObject("NullValue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string NUM_Maximum {
            get {
                return ResourceManager.GetString("NUM_Maximum", resourceCulture);
            }
        }

        internal static string NUM_Minimum {
            get {
                return ResourceManager.GetString("NUM_Minimum", resourceCulture);
            }
        }

        internal static string NUM_Unlimited {
            get {
                return ResourceManager.GetString("NUM_Unlimited", resourceCulture);
            }
        }

        internal static string OPERATION_And {
            get {
                return ResourceManager.GetString("OPERATION_And", resourceCulture);
            }
        }

        internal static string OPERATION_Equal {
            get {
                return ResourceManager.GetString("OPERATION_Equal", resourceCulture);
            }
        }

        internal static string OPERATION_GreaterThan {
            get {
                return ResourceManager.GetString("OPERATION_GreaterThan", resourceCulture);
            }
        }

        internal static string OPERATION_GreaterThanOrEqual {
            get {
                return ResourceManager.GetString("OPERATION_GreaterThanOrEqual", resourceCulture);
            }
        }

        internal static string OPERATION_In {
            get {
                return ResourceManager.GetString("OPERATION_In", resourceCulture);
            }
        }

        internal static string OPERATION_LessThan {
            get {
                return ResourceManager.GetString("OPERATION_LessThan", resourceCulture);
            }
        }

        internal static string OPERATION_LessThanOrEqual {
            get {
                return ResourceManager.GetString("OPERATION_LessThanOrEqual", resourceCulture);
            }
        }

        internal static string OPERATION_Like {
            get {
                return ResourceManager.GetString("OPERATION_Like", resourceCulture);
            }
        }

        internal static string OPERATION_NotEqual {
            get {
                return ResourceManager.GetString("OPERATION_NotEqual", resourceCulture);
            }
        }

        internal static string OPERATION_NotLike {
            get {
                return ResourceManager.GetString("OPERATION_NotLike", resourceCulture);
            }
        }

        internal static string OPERATION_Or {
            get {
                return ResourceManager.GetString("OPERATION_Or", resourceCulture);
            }
        }

        internal static string Q_AddCategories {
            get {
                return ResourceManager.GetString("Q_AddCategories", resourceCulture);
            }
        }

        internal static string Q_AddCategory {
            get {
                return ResourceManager.GetString("Q_AddCategory", resourceCulture);
            }
        }

        internal static string Q_BeforeActiveDirectorySave {
            get {
                return ResourceManager.GetString("Q_BeforeActiveDirectorySave", resourceCulture);
            }
        }

        internal static string Q_BeforeConnectingSave {
            get {
                return ResourceManager.GetString("Q_BeforeConnectingSave", resourceCulture);
            }
        }

        internal static string Q_ChangingPISystemToCollective {
            get {
                return ResourceManager.GetString("Q_ChangingPISystemToCollective", resourceCulture);
            }
        }

        internal static string Q_ConvertToElement {
            get {
                return ResourceManager.GetString("Q_ConvertToElement", resourceCulture);
            }
        }

        internal static string Q_ConvertToElements {
            get {
                return ResourceManager.GetString("Q_ConvertToElements", resourceCulture);
            }
        }

        internal static string Q_ConvertToModel {
            get {
                return ResourceManager.GetString("Q_ConvertToModel", resourceCulture);
            }
        }

        internal static string Q_ConvertToModels {
            get {
                return ResourceManager.GetString("Q_ConvertToModels", resourceCulture);
            }
        }

        internal static string Q_CreateCollectionWithoutSecondaries {
            get {
                return ResourceManager.GetString("Q_CreateCollectionWithoutSecondaries", resourceCulture);
            }
        }

        internal static string Q_Delete {
            get {
                return ResourceManager.GetString("Q_Delete", resourceCulture);
            }
        }

        internal static string Q_DeleteAlias {
            get {
                return ResourceManager.GetString("Q_DeleteAlias", resourceCulture);
            }
        }

        internal static string Q_DeleteAliases {
            get {
                return ResourceManager.GetString("Q_DeleteAliases", resourceCulture);
            }
        }

        internal static string Q_DeleteAll {
            get {
                return ResourceManager.GetString("Q_DeleteAll", resourceCulture);
            }
        }

        internal static string Q_DeleteAllMethod {
            get {
                return ResourceManager.GetString("Q_DeleteAllMethod", resourceCulture);
            }
        }

        internal static string Q_DeleteDatabase {
            get {
                return ResourceManager.GetString("Q_DeleteDatabase", resourceCulture);
            }
        }

        internal static string Q_DeleteDatabases {
            get {
                return ResourceManager.GetString("Q_DeleteDatabases", resourceCulture);
            }
        }

        internal static string Q_DeleteElement {
            get {
                return ResourceManager.GetString("Q_DeleteElement", resourceCulture);
            }
        }

        internal static string Q_DeleteLink {
            get {
                return ResourceManager.GetString("Q_DeleteLink", resourceCulture);
            }
        }

        internal static string Q_DeleteLinks {
            get {
                return ResourceManager.GetString("Q_DeleteLinks", resourceCulture);
            }
        }

        internal static string Q_DeleteMethod {
            get {
                return ResourceManager.GetString("Q_DeleteMethod", resourceCulture);
            }
        }

        internal static string Q_DeletePIServerAlias {
            get {
                return ResourceManager.GetString("Q_DeletePIServerAlias", resourceCulture);
            }
        }

        internal static string Q_DeleteSearch {
            get {
                return ResourceManager.GetString("Q_DeleteSearch", resourceCulture);
            }
        }

        internal static string Q_DeleteUOM {
            get {
                return ResourceManager.GetString("Q_DeleteUOM", resourceCulture);
            }
        }

        internal static string Q_DeleteUOMClass {
            get {
                return ResourceManager.GetString("Q_DeleteUOMClass", resourceCulture);
            }
        }

        internal static string Q_DeleteUOMGroup {
            get {
                return ResourceManager.GetString("Q_DeleteUOMGroup", resourceCulture);
            }
        }

        internal static string Q_DiscardUOMChanges {
            get {
                return ResourceManager.GetString("Q_DiscardUOMChanges", resourceCulture);
            }
        }

        internal static string Q_Disconnect {
            get {
                return ResourceManager.GetString("Q_Disconnect", resourceCulture);
            }
        }

        internal static string Q_DontShowDialogAgain {
            get {
                return ResourceManager.GetString("Q_DontShowDialogAgain", resourceCulture);
            }
        }

        internal static string Q_DoYouWantToCancel {
            get {
                return ResourceManager.GetString("Q_DoYouWantToCancel", resourceCulture);
            }
        }

        internal static string Q_ExplicitLogin {
            get {
                return ResourceManager.GetString("Q_ExplicitLogin", resourceCulture);
            }
        }

        internal static string Q_ForceUndoCheckOut {
            get {
                return ResourceManager.GetString("Q_ForceUndoCheckOut", resourceCulture);
            }
        }

        internal static string Q_ReImportSelectedTables {
            get {
                return ResourceManager.GetString("Q_ReImportSelectedTables", resourceCulture);
            }
        }

        internal static string Q_ReImportTable {
            get {
                return ResourceManager.GetString("Q_ReImportTable", resourceCulture);
            }
        }

        internal static string Q_ReImportTables {
            get {
                return ResourceManager.GetString("Q_ReImportTables", resourceCulture);
            }
        }

        internal static string Q_ReinitializeMember {
            get {
                return ResourceManager.GetString("Q_ReinitializeMember", resourceCulture);
            }
        }

        internal static string Q_Remove {
            get {
                return ResourceManager.GetString("Q_Remove", resourceCulture);
            }
        }

        internal static string Q_RemoveAll {
            get {
                return ResourceManager.GetString("Q_RemoveAll", resourceCulture);
            }
        }

        internal static string Q_RemoveCollectiveMember {
            get {
                return ResourceManager.GetString("Q_RemoveCollectiveMember", resourceCulture);
            }
        }

        internal static string Q_RemoveCollectiveMemberUnavailablePrimary {
            get {
                return ResourceManager.GetString("Q_RemoveCollectiveMemberUnavailablePrimary", resourceCulture);
            }
        }

        internal static string Q_RemoveCollectivePrimary {
            get {
                return ResourceManager.GetString("Q_RemoveCollectivePrimary", resourceCulture);
            }
        }

        internal static string Q_RemoveCollectivePrimaryUnavailable {
            get {
                return ResourceManager.GetString("Q_RemoveCollectivePrimaryUnavailable", resourceCulture);
            }
        }

        internal static string Q_RemoveFrom {
            get {
                return ResourceManager.GetString("Q_RemoveFrom", resourceCulture);
            }
        }

        internal static string Q_StopMemberReplication {
            get {
                return ResourceManager.GetString("Q_StopMemberReplication", resourceCulture);
            }
        }

        internal static string Q_UAC_Elevate {
            get {
                return ResourceManager.GetString("Q_UAC_Elevate", resourceCulture);
            }
        }

        internal static string Q_UndoCheckOut {
            get {
                return ResourceManager.GetString("Q_UndoCheckOut", resourceCulture);
            }
        }

        internal static string RADIO_AddToAttributeTemplate {
            get {
                return ResourceManager.GetString("RADIO_AddToAttributeTemplate", resourceCulture);
            }
        }

        internal static string RADIO_AddToElementTemplate {
            get {
                return ResourceManager.GetString("RADIO_AddToElementTemplate", resourceCulture);
            }
        }

        internal static string RADIO_DeleteAllReference {
            get {
                return ResourceManager.GetString("RADIO_DeleteAllReference", resourceCulture);
            }
        }

        internal static string RADIO_DeleteAllReferenceNoCheckIn {
            get {
                return ResourceManager.GetString("RADIO_DeleteAllReferenceNoCheckIn", resourceCulture);
            }
        }

        internal static string RADIO_DeleteAllReferences {
            get {
                return ResourceManager.GetString("RADIO_DeleteAllReferences", resourceCulture);
            }
        }

        internal static string RADIO_DeleteAllReferencesNoCheckIn {
            get {
                return ResourceManager.GetString("RADIO_DeleteAllReferencesNoCheckIn", resourceCulture);
            }
        }

        internal static string RADIO_DeleteObject {
            get {
                return ResourceManager.GetString("RADIO_DeleteObject", resourceCulture);
            }
        }

        internal static string RADIO_DeleteObjectNoCheckIn {
            get {
                return ResourceManager.GetString("RADIO_DeleteObjectNoCheckIn", resourceCulture);
            }
        }

        internal static string RADIO_DeleteObjects {
            get {
                return ResourceManager.GetString("RADIO_DeleteObjects", resourceCulture);
            }
        }

        internal static string RADIO_DeleteObjectsNoCheckIn {
            get {
                return ResourceManager.GetString("RADIO_DeleteObjectsNoCheckIn", resourceCulture);
            }
        }

        internal static string RADIO_DeleteReference {
            get {
                return ResourceManager.GetString("RADIO_DeleteReference", resourceCulture);
            }
        }

        internal static string RADIO_DeleteReferenceNoCheckIn {
            get {
                return ResourceManager.GetString("RADIO_DeleteReferenceNoCheckIn", resourceCulture);
            }
        }

        internal static string RADIO_DeleteReferences {
            get {
                return ResourceManager.GetString("RADIO_DeleteReferences", resourceCulture);
            }
        }

        internal static string RADIO_DeleteReferencesNoCheckIn {
            get {
                return ResourceManager.GetString("RADIO_DeleteReferencesNoCheckIn", resourceCulture);
            }
        }

        internal static string RADIO_DoNotAddCategory {
            get {
                return ResourceManager.GetString("RADIO_DoNotAddCategory", resourceCulture);
            }
        }

        internal static string RADIO_ModifyTemplateAllowExtensions {
            get {
                return ResourceManager.GetString("RADIO_ModifyTemplateAllowExtensions", resourceCulture);
            }
        }

        internal static string RADIO_No {
            get {
                return ResourceManager.GetString("RADIO_No", resourceCulture);
            }
        }

        internal static string RADIO_PermanentlyDelete {
            get {
                return ResourceManager.GetString("RADIO_PermanentlyDelete", resourceCulture);
            }
        }

        internal static string RADIO_Yes {
            get {
                return ResourceManager.GetString("RADIO_Yes", resourceCulture);
            }
        }

        internal static string RADIODisabledNoAnalysisDR_ToolTip {
            get {
                return ResourceManager.GetString("RADIODisabledNoAnalysisDR_ToolTip", resourceCulture);
            }
        }

        internal static string RADIODisabledOnlyExpression_ToolTip {
            get {
                return ResourceManager.GetString("RADIODisabledOnlyExpression_ToolTip", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap refresh {
            get {
                object obj = ResourceManager.GetObject("refresh", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string SEARCHCHOICE_Equal {
            get {
                return ResourceManager.GetString("SEARCHCHOICE_Equal", resourceCulture);
            }
        }

        internal static string SEARCHCHOICE_ExactMatch {
            get {
                return ResourceManager.GetString("SEARCHCHOICE_ExactMatch", resourceCulture);
            }
        }

        internal static string SEARCHCHOICE_GreaterThan {
            get {
                return ResourceManager.GetString("SEARCHCHOICE_GreaterThan", resourceCulture);
            }
        }

        internal static string SEARCHCHOICE_GreaterThanOrEqual {
            get {
                return ResourceManager.GetString("SEARCHCHOICE_GreaterThanOrEqual", resourceCulture);
            }
        }

        internal static string SEARCHCHOICE_In {
            get {
                return ResourceManager.GetString("SEARCHCHOICE_In", resourceCulture);
            }
        }

        internal static string SEARCHCHOICE_LessThan {
            get {
                return ResourceManager.GetString("SEARCHCHOICE_LessThan", resourceCulture);
            }
        }
    }
}
