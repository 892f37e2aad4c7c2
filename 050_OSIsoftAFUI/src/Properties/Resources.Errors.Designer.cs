namespace OSIsoft.AF.UI.Properties {
    internal partial class Resources {
        
        /// <summary>
        /// Each property returns the string stored under a key equal to its own name. Renaming the
        /// property without renaming the resource entry still compiles but no longer matches. A
        /// missing key makes GetString return null, not an exception, so the text silently
        /// disappears from the UI. The lookup runs on every get with no caching here, so a change
        /// to resourceCulture takes effect on the next read.
        /// </summary>
        internal static string ENUM_EventFrameSearchType_StartingBefore {
            get {
                // When resourceCulture is null, GetString uses the calling thread's current UI
                // culture. It then falls back through parent cultures to the neutral resources, so
                // a partly translated satellite still yields text for the keys it lacks.
                return ResourceManager.GetString("ENUM_EventFrameSearchType_StartingBefore", resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry and StartingBefore share the ENUM_EventFrameSearchType_ prefix. Code that
        /// builds a key from an enum member's name depends on that prefix and the member name
        /// staying exactly as written.
        /// </summary>
        internal static string ENUM_EventFrameSearchType_StartingBetween {
            get {
                return ResourceManager.GetString("ENUM_EventFrameSearchType_StartingBetween", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ENUM_PreCannedTime_ entries follow the same prefix-plus-member rule. Adding a member
        /// to that set without adding a matching resource key leaves its label null.
        /// </summary>
        internal static string ENUM_PreCannedTime_CurrentSettings {
            get {
                return ResourceManager.GetString("ENUM_PreCannedTime_CurrentSettings", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is display text only. The length of the range it labels is not decided here.
        /// </summary>
        internal static string ENUM_PreCannedTime_PastDay {
            get {
                return ResourceManager.GetString("ENUM_PreCannedTime_PastDay", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key spells out "Eight" rather than a digit, and the lookup must match that spelling
        /// exactly.
        /// </summary>
        internal static string ENUM_PreCannedTime_PastEightHours {
            get {
                return ResourceManager.GetString("ENUM_PreCannedTime_PastEightHours", resourceCulture);
            }
        }
        
        internal static string ENUM_PreCannedTime_PastMonth {
            get {
                return ResourceManager.GetString("ENUM_PreCannedTime_PastMonth", resourceCulture);
            }
        }
        
        internal static string ENUM_PreCannedTime_PastWeek {
            get {
                return ResourceManager.GetString("ENUM_PreCannedTime_PastWeek", resourceCulture);
            }
        }
        
        internal static string ENUM_PreCannedTime_PastYear {
            get {
                return ResourceManager.GetString("ENUM_PreCannedTime_PastYear", resourceCulture);
            }
        }
        
        internal static string ENUM_PreCannedTime_Today {
            get {
                return ResourceManager.GetString("ENUM_PreCannedTime_Today", resourceCulture);
            }
        }
        
        internal static string ENUM_PreCannedTime_Yesterday {
            get {
                return ResourceManager.GetString("ENUM_PreCannedTime_Yesterday", resourceCulture);
            }
        }
        
        /// <summary>
        /// From here the ERR_ entries hold message text. Whether a value is a composite format
        /// string with placeholders is set in the resource data, not in this accessor. Callers
        /// passing it to string.Format must supply as many arguments as it expects, or Format
        /// throws FormatException.
        /// </summary>
        internal static string ERR_AccessUserCannotReadDatabase {
            get {
                return ResourceManager.GetString("ERR_AccessUserCannotReadDatabase", resourceCulture);
            }
        }
        
        internal static string ERR_AccessUserCannotReadSystem {
            get {
                return ResourceManager.GetString("ERR_AccessUserCannotReadSystem", resourceCulture);
            }
        }
        
        internal static string ERR_AccountNameCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_AccountNameCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// A null result from a missing key is still a valid argument to MessageBox.Show, which
        /// shows an empty message. A lost entry can therefore go unnoticed in dialogs.
        /// </summary>
        internal static string ERR_ActionFailed {
            get {
                return ResourceManager.GetString("ERR_ActionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// GetString returns only what is stored under this key. It adds no detail from the COM
        /// error itself, so any detail has to be merged in by the caller.
        /// </summary>
        internal static string ERR_ADPickerCOMError {
            get {
                return ResourceManager.GetString("ERR_ADPickerCOMError", resourceCulture);
            }
        }
        
        internal static string ERR_AFDatabaseNotFound {
            get {
                return ResourceManager.GetString("ERR_AFDatabaseNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every ERR_ entry, this is read afresh on each access, so repeated reads in a loop
        /// pay the lookup cost each time.
        /// </summary>
        internal static string ERR_AFFileNamesNoLongerMatch {
            get {
                return ResourceManager.GetString("ERR_AFFileNamesNoLongerMatch", resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry and the Title entry below form a pair, with the body here and the caption
        /// there. Both keys must exist for the dialog to show both parts.
        /// </summary>
        internal static string ERR_AnnotationsDialogDeletedObjectMSG {
            get {
                return ResourceManager.GetString("ERR_AnnotationsDialogDeletedObjectMSG", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the caption half of the pair begun by ERR_AnnotationsDialogDeletedObjectMSG.
        /// </summary>
        internal static string ERR_AnnotationsDialogDeletedObjectTitle {
            get {
                return ResourceManager.GetString("ERR_AnnotationsDialogDeletedObjectTitle", resourceCulture);
            }
        }
        
        internal static string ERR_AtLeastOneAttributeMustBeDefined {
            get {
                return ResourceManager.GetString("ERR_AtLeastOneAttributeMustBeDefined", resourceCulture);
            }
        }
        
        internal static string ERR_AtLeastOneItemMustBeCheckedInRow {
            get {
                return ResourceManager.GetString("ERR_AtLeastOneItemMustBeCheckedInRow", resourceCulture);
            }
        }
        
        internal static string ERR_AtLeastOneVisibleColumnMustBeChecked {
            get {
                return ResourceManager.GetString("ERR_AtLeastOneVisibleColumnMustBeChecked", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key keeps the spelling "Attibute" as written. Correcting it on only the property or
        /// only the resource entry breaks the match, and the lookup returns null.
        /// </summary>
        internal static string ERR_AttibuteValueQueryIsNotFormedCorrectly {
            get {
                return ResourceManager.GetString("ERR_AttibuteValueQueryIsNotFormedCorrectly", resourceCulture);
            }
        }
        
        internal static string ERR_AttributesAreNotFromTheSameElement {
            get {
                return ResourceManager.GetString("ERR_AttributesAreNotFromTheSameElement", resourceCulture);
            }
        }
        
        internal static string ERR_AttributeValueQueriesNotValidForDatabase {
            get {
                return ResourceManager.GetString("ERR_AttributeValueQueriesNotValidForDatabase", resourceCulture);
            }
        }
        
        internal static string ERR_BelowMinimumResetting {
            get {
                return ResourceManager.GetString("ERR_BelowMinimumResetting", resourceCulture);
            }
        }
        
        internal static string ERR_CannotAddPrimaryServerAsSecondary {
            get {
                return ResourceManager.GetString("ERR_CannotAddPrimaryServerAsSecondary", resourceCulture);
            }
        }
        
        /// <summary>
        /// The "MisMatch" casing is part of the key, and the default lookup is case-sensitive.
        /// </summary>
        internal static string ERR_CannotAddSecondaryVersionMisMatch {
            get {
                return ResourceManager.GetString("ERR_CannotAddSecondaryVersionMisMatch", resourceCulture);
            }
        }
        
        internal static string ERR_CannotCheckoutForEdit {
            get {
                return ResourceManager.GetString("ERR_CannotCheckoutForEdit", resourceCulture);
            }
        }
        
        internal static string ERR_CannotConvertDataCells {
            get {
                return ResourceManager.GetString("ERR_CannotConvertDataCells", resourceCulture);
            }
        }
        
        /// <summary>
        /// The text is fixed per culture. Which unit of measure counts as canonical is decided
        /// outside this class.
        /// </summary>
        internal static string ERR_CannotDeleteCanonicalUOM {
            get {
                return ResourceManager.GetString("ERR_CannotDeleteCanonicalUOM", resourceCulture);
            }
        }
        
        internal static string ERR_CannotDeleteRoot {
            get {
                return ResourceManager.GetString("ERR_CannotDeleteRoot", resourceCulture);
            }
        }
        
        internal static string ERR_CannotFindPastedObject {
            get {
                return ResourceManager.GetString("ERR_CannotFindPastedObject", resourceCulture);
            }
        }
        
        internal static string ERR_CannotOpenFile {
            get {
                return ResourceManager.GetString("ERR_CannotOpenFile", resourceCulture);
            }
        }
        
        internal static string ERR_CannotOverridePICommonList {
            get {
                return ResourceManager.GetString("ERR_CannotOverridePICommonList", resourceCulture);
            }
        }
        
        internal static string ERR_CannotOverridePIServers {
            get {
                return ResourceManager.GetString("ERR_CannotOverridePIServers", resourceCulture);
            }
        }
        
        internal static string ERR_CannotOverridePISystems {
            get {
                return ResourceManager.GetString("ERR_CannotOverridePISystems", resourceCulture);
            }
        }
        
        internal static string ERR_CategoryIsNotValidForDatabase {
            get {
                return ResourceManager.GetString("ERR_CategoryIsNotValidForDatabase", resourceCulture);
            }
        }
        
        internal static string ERR_CellContainsError {
            get {
                return ResourceManager.GetString("ERR_CellContainsError", resourceCulture);
            }
        }
        
        internal static string ERR_CheckOutCausedRowDeletion {
            get {
                return ResourceManager.GetString("ERR_CheckOutCausedRowDeletion", resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry and the next share the ERR_CollectiveApplyChanges prefix but are separate
        /// keys. Neither falls back to the other.
        /// </summary>
        internal static string ERR_CollectiveApplyChangesCanceled {
            get {
                return ResourceManager.GetString("ERR_CollectiveApplyChangesCanceled", resourceCulture);
            }
        }
        
        internal static string ERR_CollectiveApplyChangesFailedWithErrors {
            get {
                return ResourceManager.GetString("ERR_CollectiveApplyChangesFailedWithErrors", resourceCulture);
            }
        }
        
        internal static string ERR_CollectiveCannotBeNull {
            get {
                return ResourceManager.GetString("ERR_CollectiveCannotBeNull", resourceCulture);
            }
        }
        
        internal static string ERR_ColumnNameCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_ColumnNameCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string ERR_CommandIsIncomplete {
            get {
                return ResourceManager.GetString("ERR_CommandIsIncomplete", resourceCulture);
            }
        }
        
        internal static string ERR_ConfirmationPasswordDoesNotMatch {
            get {
                return ResourceManager.GetString("ERR_ConfirmationPasswordDoesNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is a prefix of ERR_CreatingDataReferenceConfigError below. Lookup matches whole
        /// keys only, so each needs its own entry.
        /// </summary>
        internal static string ERR_CreatingDataReferenceConfig {
            get {
                return ResourceManager.GetString("ERR_CreatingDataReferenceConfig", resourceCulture);
            }
        }
        
        internal static string ERR_CreatingDataReferenceConfigError {
            get {
                return ResourceManager.GetString("ERR_CreatingDataReferenceConfigError", resourceCulture);
            }
        }
        
        /// <summary>
        /// The "INType" casing is part of the key and must match the resource entry exactly.
        /// </summary>
        internal static string ERR_CurrentTypeIsNotValidINType {
            get {
                return ResourceManager.GetString("ERR_CurrentTypeIsNotValidINType", resourceCulture);
            }
        }
        
        internal static string ERR_DataPipeError {
            get {
                return ResourceManager.GetString("ERR_DataPipeError", resourceCulture);
            }
        }
        
        internal static string ERR_DefaultUserConnectionNotSupported {
            get {
                return ResourceManager.GetString("ERR_DefaultUserConnectionNotSupported", resourceCulture);
            }
        }
        
        internal static string ERR_DestinationIsNotValidForDatabase {
            get {
                return ResourceManager.GetString("ERR_DestinationIsNotValidForDatabase", resourceCulture);
            }
        }
        
        internal static string ERR_DoesNotSupportChildRule {
            get {
                return ResourceManager.GetString("ERR_DoesNotSupportChildRule", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three Duplicate entries cover plain, localized and tag attributes. They are separate
        /// keys with no shared fallback.
        /// </summary>
        internal static string ERR_DuplicateAttribute {
            get {
                return ResourceManager.GetString("ERR_DuplicateAttribute", resourceCulture);
            }
        }
        
        internal static string ERR_DuplicateLocalizedAttribute {
            get {
                return ResourceManager.GetString("ERR_DuplicateLocalizedAttribute", resourceCulture);
            }
        }
        
        internal static string ERR_DuplicateTagAttribute {
            get {
                return ResourceManager.GetString("ERR_DuplicateTagAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Duration entries each hold text for a different check, empty or negative or a bad
        /// day count. The checks themselves are made by callers, not by this class.
        /// </summary>
        internal static string ERR_DurationCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_DurationCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string ERR_DurationCannotBeNegative {
            get {
                return ResourceManager.GetString("ERR_DurationCannotBeNegative", resourceCulture);
            }
        }
        
        internal static string ERR_DurationNotValidNumberOfDays {
            get {
                return ResourceManager.GetString("ERR_DurationNotValidNumberOfDays", resourceCulture);
            }
        }
        
        internal static string ERR_ElementAlreadyInCollection {
            get {
                return ResourceManager.GetString("ERR_ElementAlreadyInCollection", resourceCulture);
            }
        }
        
        internal static string ERR_ElementCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_ElementCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string ERR_ElementDoesNotBelongToModel {
            get {
                return ResourceManager.GetString("ERR_ElementDoesNotBelongToModel", resourceCulture);
            }
        }
        
        internal static string ERR_ElementsTemplateDoesNotAllowExtensions {
            get {
                return ResourceManager.GetString("ERR_ElementsTemplateDoesNotAllowExtensions", resourceCulture);
            }
        }
        
        internal static string ERR_ElementTemplateIsNotSet {
            get {
                return ResourceManager.GetString("ERR_ElementTemplateIsNotSet", resourceCulture);
            }
        }
        
        internal static string ERR_EndTimeCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_EndTimeCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// "NameEmpty" here differs in wording from the "CannotBeEmpty" keys nearby. Keys are
        /// matched literally, so the pattern cannot be assumed.
        /// </summary>
        internal static string ERR_EnumerationNameEmpty {
            get {
                return ResourceManager.GetString("ERR_EnumerationNameEmpty", resourceCulture);
            }
        }
        
        internal static string ERR_ErrorConvertingRowData {
            get {
                return ResourceManager.GetString("ERR_ErrorConvertingRowData", resourceCulture);
            }
        }
        
        internal static string ERR_EventFrameAlreadyInCollection {
            get {
                return ResourceManager.GetString("ERR_EventFrameAlreadyInCollection", resourceCulture);
            }
        }
        
        internal static string ERR_EventFrameCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_EventFrameCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string ERR_ExcludedAttributeWithSameName {
            get {
                return ResourceManager.GetString("ERR_ExcludedAttributeWithSameName", resourceCulture);
            }
        }
        
        internal static string ERR_ExplicitLoginNotEnabled {
            get {
                return ResourceManager.GetString("ERR_ExplicitLoginNotEnabled", resourceCulture);
            }
        }
        
        internal static string ERR_FailedCellConversion {
            get {
                return ResourceManager.GetString("ERR_FailedCellConversion", resourceCulture);
            }
        }
        
        internal static string ERR_FailedToCheckOutForEdit {
            get {
                return ResourceManager.GetString("ERR_FailedToCheckOutForEdit", resourceCulture);
            }
        }
        
        internal static string ERR_FailedToCreateCollective {
            get {
                return ResourceManager.GetString("ERR_FailedToCreateCollective", resourceCulture);
            }
        }
        
        internal static string ERR_FailedToFindServersMatchingNames {
            get {
                return ResourceManager.GetString("ERR_FailedToFindServersMatchingNames", resourceCulture);
            }
        }
        
        internal static string ERR_FailedToLoadPlugIn {
            get {
                return ResourceManager.GetString("ERR_FailedToLoadPlugIn", resourceCulture);
            }
        }
        
        internal static string ERR_FileNotFound {
            get {
                return ResourceManager.GetString("ERR_FileNotFound", resourceCulture);
            }
        }
        
        internal static string ERR_IncrementCannotBeZero {
            get {
                return ResourceManager.GetString("ERR_IncrementCannotBeZero", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is upper-case with underscores, unlike its neighbours. The lookup uses the
        /// spelling as written.
        /// </summary>
        internal static string ERR_INVALID_PARAMETER_TYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_PARAMETER_TYPE", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidAccountName {
            get {
                return ResourceManager.GetString("ERR_InvalidAccountName", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidAFCollection {
            get {
                return ResourceManager.GetString("ERR_InvalidAFCollection", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidAnnotationParent {
            get {
                return ResourceManager.GetString("ERR_InvalidAnnotationParent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Message text only. This accessor carries no minimum or maximum interval.
        /// </summary>
        internal static string ERR_InvalidCacheInterval {
            get {
                return ResourceManager.GetString("ERR_InvalidCacheInterval", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidCell {
            get {
                return ResourceManager.GetString("ERR_InvalidCell", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidDatabase {
            get {
                return ResourceManager.GetString("ERR_InvalidDatabase", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidDataReferenceReturn {
            get {
                return ResourceManager.GetString("ERR_InvalidDataReferenceReturn", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidDateValue {
            get {
                return ResourceManager.GetString("ERR_InvalidDateValue", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ERR_InvalidDays, Hours, Minutes and Seconds entries are separate keys, one per time
        /// field. A caller picking one by name must spell the field exactly as in the key.
        /// </summary>
        internal static string ERR_InvalidDays {
            get {
                return ResourceManager.GetString("ERR_InvalidDays", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidDurationValue {
            get {
                return ResourceManager.GetString("ERR_InvalidDurationValue", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidElementName {
            get {
                return ResourceManager.GetString("ERR_InvalidElementName", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidEventFrameName {
            get {
                return ResourceManager.GetString("ERR_InvalidEventFrameName", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidExtendedPropertyParent {
            get {
                return ResourceManager.GetString("ERR_InvalidExtendedPropertyParent", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidGridColumnIndex {
            get {
                return ResourceManager.GetString("ERR_InvalidGridColumnIndex", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidGridRowIndex {
            get {
                return ResourceManager.GetString("ERR_InvalidGridRowIndex", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidHours {
            get {
                return ResourceManager.GetString("ERR_InvalidHours", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidInt {
            get {
                return ResourceManager.GetString("ERR_InvalidInt", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidInterval {
            get {
                return ResourceManager.GetString("ERR_InvalidInterval", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidMinutes {
            get {
                return ResourceManager.GetString("ERR_InvalidMinutes", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only the text of the message is stored. The allowed page size range is not kept here.
        /// </summary>
        internal static string ERR_InvalidPageSize {
            get {
                return ResourceManager.GetString("ERR_InvalidPageSize", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidQueryValue {
            get {
                return ResourceManager.GetString("ERR_InvalidQueryValue", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidReferenceUOM {
            get {
                return ResourceManager.GetString("ERR_InvalidReferenceUOM", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidRootElement {
            get {
                return ResourceManager.GetString("ERR_InvalidRootElement", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidSearchName {
            get {
                return ResourceManager.GetString("ERR_InvalidSearchName", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidSeconds {
            get {
                return ResourceManager.GetString("ERR_InvalidSeconds", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidSignedAssemblyOrExecutable {
            get {
                return ResourceManager.GetString("ERR_InvalidSignedAssemblyOrExecutable", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the message text only. Whether a time span parses is decided elsewhere.
        /// </summary>
        internal static string ERR_InvalidTimeSpanSyntax {
            get {
                return ResourceManager.GetString("ERR_InvalidTimeSpanSyntax", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidUOM {
            get {
                return ResourceManager.GetString("ERR_InvalidUOM", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidUOMDatabase {
            get {
                return ResourceManager.GetString("ERR_InvalidUOMDatabase", resourceCulture);
            }
        }
        
        internal static string ERR_InvalidUserName {
            get {
                return ResourceManager.GetString("ERR_InvalidUserName", resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry and ERR_InvalidUserName are separate keys. A culture missing either falls
        /// back to the neutral text for that key alone.
        /// </summary>
        internal static string ERR_InvalidUserNameNoDomain {
            get {
                return ResourceManager.GetString("ERR_InvalidUserNameNoDomain", resourceCulture);
            }
        }
        
        internal static string ERR_ListOfServersHasErrors {
            get {
                return ResourceManager.GetString("ERR_ListOfServersHasErrors", resourceCulture);
            }
        }
        
        internal static string ERR_ListOfServersIsEmpty {
            get {
                return ResourceManager.GetString("ERR_ListOfServersIsEmpty", resourceCulture);
            }
        }
        
        internal static string ERR_MaximumParentCountExceeded {
            get {
                return ResourceManager.GetString("ERR_MaximumParentCountExceeded", resourceCulture);
            }
        }
        
        internal static string ERR_MustBeAFArrayCell {
            get {
                return ResourceManager.GetString("ERR_MustBeAFArrayCell", resourceCulture);
            }
        }
        
        internal static string ERR_MustBeAFDataGridViewValueCell {
            get {
                return ResourceManager.GetString("ERR_MustBeAFDataGridViewValueCell", resourceCulture);
            }
        }
        
        /// <summary>
        /// ERR_MustSelectAnElement and ERR_MustSelectElement are distinct keys despite the close
        /// names. Each resolves only its own entry.
        /// </summary>
        internal static string ERR_MustSelectAnElement {
            get {
                return ResourceManager.GetString("ERR_MustSelectAnElement", resourceCulture);
            }
        }
        
        internal static string ERR_MustSelectElement {
            get {
                return ResourceManager.GetString("ERR_MustSelectElement", resourceCulture);
            }
        }
        
        internal static string ERR_MustSelectEventFrame {
            get {
                return ResourceManager.GetString("ERR_MustSelectEventFrame", resourceCulture);
            }
        }
        
        internal static string ERR_NameCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_NameCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string ERR_NameCannotBeFound {
            get {
                return ResourceManager.GetString("ERR_NameCannotBeFound", resourceCulture);
            }
        }
        
        internal static string ERR_NameIsDuplicate {
            get {
                return ResourceManager.GetString("ERR_NameIsDuplicate", resourceCulture);
            }
        }
        
        internal static string ERR_NoAFDatabases {
            get {
                return ResourceManager.GetString("ERR_NoAFDatabases", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and ERR_NoAFDatabasesAskToCreate extend ERR_NoAFDatabases. Lookups do not fall
        /// back from a longer key to a shorter one.
        /// </summary>
        internal static string ERR_NoAFDatabasesAndNoPrivilege {
            get {
                return ResourceManager.GetString("ERR_NoAFDatabasesAndNoPrivilege", resourceCulture);
            }
        }
        
        internal static string ERR_NoAFDatabasesAskToCreate {
            get {
                return ResourceManager.GetString("ERR_NoAFDatabasesAskToCreate", resourceCulture);
            }
        }
        
        internal static string ERR_NoAvailableElementPortCanConnect {
            get {
                return ResourceManager.GetString("ERR_NoAvailableElementPortCanConnect", resourceCulture);
            }
        }
        
        internal static string ERR_NoAvailableTemplatePortCanConnect {
            get {
                return ResourceManager.GetString("ERR_NoAvailableTemplatePortCanConnect", resourceCulture);
            }
        }
        
        internal static string ERR_NoCurrentCellSelected {
            get {
                return ResourceManager.GetString("ERR_NoCurrentCellSelected", resourceCulture);
            }
        }
        
        internal static string ERR_NoDataMatchingSearchCriteria {
            get {
                return ResourceManager.GetString("ERR_NoDataMatchingSearchCriteria", resourceCulture);
            }
        }
        
        internal static string ERR_NotConnected {
            get {
                return ResourceManager.GetString("ERR_NotConnected", resourceCulture);
            }
        }
        
        internal static string ERR_NotValidOperationForThisControl {
            get {
                return ResourceManager.GetString("ERR_NotValidOperationForThisControl", resourceCulture);
            }
        }
        
        internal static string ERR_NoValidAttributeTemplate {
            get {
                return ResourceManager.GetString("ERR_NoValidAttributeTemplate", resourceCulture);
            }
        }
        
        internal static string ERR_NoValidDurationOperator {
            get {
                return ResourceManager.GetString("ERR_NoValidDurationOperator", resourceCulture);
            }
        }
        
        internal static string ERR_NoValidOperation {
            get {
                return ResourceManager.GetString("ERR_NoValidOperation", resourceCulture);
            }
        }
        
        internal static string ERR_NoValidReferenceTypes {
            get {
                return ResourceManager.GetString("ERR_NoValidReferenceTypes", resourceCulture);
            }
        }
        
        internal static string ERR_NoValidTimeSpan {
            get {
                return ResourceManager.GetString("ERR_NoValidTimeSpan", resourceCulture);
            }
        }
        
        internal static string ERR_NoWritePermission {
            get {
                return ResourceManager.GetString("ERR_NoWritePermission", resourceCulture);
            }
        }
        
        internal static string ERR_ObjectIsDeleted {
            get {
                return ResourceManager.GetString("ERR_ObjectIsDeleted", resourceCulture);
            }
        }
        
        internal static string ERR_OnlyCollectionsAreValid {
            get {
                return ResourceManager.GetString("ERR_OnlyCollectionsAreValid", resourceCulture);
            }
        }
        
        internal static string ERR_OnlySystemDatabasesAskToCreate {
            get {
                return ResourceManager.GetString("ERR_OnlySystemDatabasesAskToCreate", resourceCulture);
            }
        }
        
        internal static string ERR_OverlappingEnumerationValues {
            get {
                return ResourceManager.GetString("ERR_OverlappingEnumerationValues", resourceCulture);
            }
        }
        
        internal static string ERR_OwnerNoLongerHasAnAFFile {
            get {
                return ResourceManager.GetString("ERR_OwnerNoLongerHasAnAFFile", resourceCulture);
            }
        }
        
        internal static string ERR_PasswordMustBeSet {
            get {
                return ResourceManager.GetString("ERR_PasswordMustBeSet", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PICollective timeout and priority entries hold message text only. The valid ranges
        /// they report on are not defined here.
        /// </summary>
        internal static string ERR_PICollectiveConnectionTimeoutIsInvalid {
            get {
                return ResourceManager.GetString("ERR_PICollectiveConnectionTimeoutIsInvalid", resourceCulture);
            }
        }
        
        internal static string ERR_PICollectiveDataTimeoutIsInvalid {
            get {
                return ResourceManager.GetString("ERR_PICollectiveDataTimeoutIsInvalid", resourceCulture);
            }
        }
        
        internal static string ERR_PICollectivePriorityIsInvalid {
            get {
                return ResourceManager.GetString("ERR_PICollectivePriorityIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        /// The upper-case underscore style is part of this key, as with ERR_INVALID_PARAMETER_TYPE.
        /// </summary>
        internal static string ERR_PISDK_NOT_INSTALLED {
            get {
                return ResourceManager.GetString("ERR_PISDK_NOT_INSTALLED", resourceCulture);
            }
        }
        
        internal static string ERR_PISystemNotFound {
            get {
                return ResourceManager.GetString("ERR_PISystemNotFound", resourceCulture);
            }
        }
        
        internal static string ERR_PISystemsDoNotInheritFromAFCollection {
            get {
                return ResourceManager.GetString("ERR_PISystemsDoNotInheritFromAFCollection", resourceCulture);
            }
        }
        
        internal static string ERR_PleaseAddAPIServer {
            get {
                return ResourceManager.GetString("ERR_PleaseAddAPIServer", resourceCulture);
            }
        }
        
        internal static string ERR_PlugInFailedToSave {
            get {
                return ResourceManager.GetString("ERR_PlugInFailedToSave", resourceCulture);
            }
        }
        
        internal static string ERR_PrimaryIsNotAvailable {
            get {
                return ResourceManager.GetString("ERR_PrimaryIsNotAvailable", resourceCulture);
            }
        }
        
        internal static string ERR_ProtocolMustBeSet {
            get {
                return ResourceManager.GetString("ERR_ProtocolMustBeSet", resourceCulture);
            }
        }
        
        internal static string ERR_RootIsNotValidForDatabase {
            get {
                return ResourceManager.GetString("ERR_RootIsNotValidForDatabase", resourceCulture);
            }
        }
        
        internal static string ERR_SearchRootNotFound {
            get {
                return ResourceManager.GetString("ERR_SearchRootNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only a title key is present for the security dialog pair here. The accessor for it
        /// behaves like every other: null when absent.
        /// </summary>
        internal static string ERR_SecurityDialogDeletedObjectTitle {
            get {
                return ResourceManager.GetString("ERR_SecurityDialogDeletedObjectTitle", resourceCulture);
            }
        }
        
        internal static string ERR_SourceIsNotValidForDatabase {
            get {
                return ResourceManager.GetString("ERR_SourceIsNotValidForDatabase", resourceCulture);
            }
        }
        
        internal static string ERR_StartTimeCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_StartTimeCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string ERR_TableConnection {
            get {
                return ResourceManager.GetString("ERR_TableConnection", resourceCulture);
            }
        }
        
        internal static string ERR_TemplateIsNotValidForDatabase {
            get {
                return ResourceManager.GetString("ERR_TemplateIsNotValidForDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        /// ERR_TimeRangeInvalid and ERR_TimeRangeZero are separate messages, each looked up by its
        /// own key.
        /// </summary>
        internal static string ERR_TimeRangeInvalid {
            get {
                return ResourceManager.GetString("ERR_TimeRangeInvalid", resourceCulture);
            }
        }
        
        internal static string ERR_TimeRangeZero {
            get {
                return ResourceManager.GetString("ERR_TimeRangeZero", resourceCulture);
            }
        }
        
        internal static string ERR_TimeTextCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_TimeTextCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// ERR_TITLE_TableConnection is the caption paired with ERR_TableConnection above. The two
        /// are looked up independently.
        /// </summary>
        internal static string ERR_TITLE_TableConnection {
            get {
                return ResourceManager.GetString("ERR_TITLE_TableConnection", resourceCulture);
            }
        }
        
        /// <summary>
        /// "TITLETraitDLG" runs TITLE straight into the rest with no underscore, unlike
        /// ERR_TITLE_TableConnection. It pairs with ERR_TraitDLGUnableToExport below.
        /// </summary>
        internal static string ERR_TITLETraitDLGUnableToExport {
            get {
                return ResourceManager.GetString("ERR_TITLETraitDLGUnableToExport", resourceCulture);
            }
        }
        
        internal static string ERR_TraitDLGUnableToExport {
            get {
                return ResourceManager.GetString("ERR_TraitDLGUnableToExport", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four Transfer entries cover source and destination, each with and without a port.
        /// Each is its own key.
        /// </summary>
        internal static string ERR_TransferDestinationCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_TransferDestinationCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string ERR_TransferDestinationPortCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_TransferDestinationPortCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string ERR_TransferSourceCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_TransferSourceCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string ERR_TransferSourcePortCannotBeEmpty {
            get {
                return ResourceManager.GetString("ERR_TransferSourcePortCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string ERR_UnableToConnectToPIServer {
            get {
                return ResourceManager.GetString("ERR_UnableToConnectToPIServer", resourceCulture);
            }
        }
        
        internal static string ERR_UnableToCreateConvertibleType {
            get {
                return ResourceManager.GetString("ERR_UnableToCreateConvertibleType", resourceCulture);
            }
        }
        
        internal static string ERR_UnableToCreateTemporaryFile {
            get {
                return ResourceManager.GetString("ERR_UnableToCreateTemporaryFile", resourceCulture);
            }
        }
        
        internal static string ERR_UnableToFindBufferingManager {
            get {
                return ResourceManager.GetString("ERR_UnableToFindBufferingManager", resourceCulture);
            }
        }
        
        internal static string ERR_UnableToFindNotificationsMigrationTool {
            get {
                return ResourceManager.GetString("ERR_UnableToFindNotificationsMigrationTool", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only the message is held here. The sort condition it refers to is tested by callers.
        /// </summary>
        internal static string ERR_UnableToZoomDueToSort {
            get {
                return ResourceManager.GetString("ERR_UnableToZoomDueToSort", resourceCulture);
            }
        }
        
        internal static string ERR_UnknownUOM {
            get {
                return ResourceManager.GetString("ERR_UnknownUOM", resourceCulture);
            }
        }
        
        /// <summary>
        /// ERR_UnknownUOM and ERR_UOMNotInClass are different keys for different conditions, not a
        /// general message and a specific one.
        /// </summary>
        internal static string ERR_UOMNotInClass {
            get {
                return ResourceManager.GetString("ERR_UOMNotInClass", resourceCulture);
            }
        }
        
        internal static string ERR_UserDoesNotHaveAdminPrivileges {
            get {
                return ResourceManager.GetString("ERR_UserDoesNotHaveAdminPrivileges", resourceCulture);
            }
        }
        
        internal static string ERR_ValueAndTypeMismatch {
            get {
                return ResourceManager.GetString("ERR_ValueAndTypeMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        /// Images are fetched with GetObject rather than GetString, and the result is cast to
        /// Bitmap. This holds for the two image properties, Failed and Find.
        /// </summary>
        internal static System.Drawing.Bitmap Failed {
            get {
                // GetObject looks up the same key as the property name, with the culture in
                // resourceCulture. If no resource set in the fallback chain holds "Failed", it
                // returns null rather than throwing.
                object obj = ResourceManager.GetObject("Failed", resourceCulture);
                // A cast of null to Bitmap gives null, so a missing image reaches callers as null.
                // A resource stored under this key as a different type throws InvalidCastException
                // here instead. Callers that paint this image should allow for null.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// A FILE_ entry meant for an OpenFileDialog Filter must keep the "description|pattern"
        /// pairs separated by '|'. An odd number of parts, or a null value from a missing key,
        /// makes setting Filter throw ArgumentException, or leaves no filter.
        /// </summary>
        internal static string FILE_ImportFilter {
            get {
                return ResourceManager.GetString("FILE_ImportFilter", resourceCulture);
            }
        }
        
        /// <summary>
        /// The same '|' pairing rule as FILE_ImportFilter applies, and each translated copy must
        /// keep the same number of separators.
        /// </summary>
        internal static string FILE_ImportFilterServerList {
            get {
                return ResourceManager.GetString("FILE_ImportFilterServerList", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the second image resource. Like Failed, it is looked up per access with the
        /// culture in resourceCulture, so a localized satellite may supply a different bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Find {
            get {
                // Same lookup as the "Failed" image. The key is case-sensitive unless the
                // ResourceManager is set to ignore case, so "find" would not match this entry.
                object obj = ResourceManager.GetObject("Find", resourceCulture);
                // Null passes through this cast unchanged, and any non-Bitmap object under "Find"
                // throws InvalidCastException at this point.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
