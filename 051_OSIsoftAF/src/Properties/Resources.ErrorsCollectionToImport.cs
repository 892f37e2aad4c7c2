/*
 * Exposes localized error-message text as read-only static properties of the Resources class, each
 * getter fetching one entry by a fixed string key. Every getter makes the same call,
 * ResourceManager.GetString with the shared resourceCulture value, so all of them resolve text by
 * one set of culture rules and differ only in the key they pass. No property stores anything: each
 * read performs a fresh lookup and returns whatever the compiled resources hold for that key and
 * the culture in force. The properties share no state beyond those two members and may be read in
 * any order.
 */
namespace OSIsoft.AF.Properties
{
    internal partial class Resources
    {
        /// <summary>
        /// The literal passed to GetString is the resource key; it matches the property name only
        /// because both were written the same way. Renaming the property leaves the lookup
        /// untouched, while editing the literal makes the getter read a different entry. A literal
        /// that names no entry makes GetString return null instead of throwing.
        /// </summary>
        internal static string ERR_CollectionChanged_Read
        {
            // GetString receives resourceCulture. When that value is null, the ResourceManager
            // uses the calling thread's CurrentUICulture at the moment of the read, so two threads
            // with different UI cultures can get different text from this same property.
            get { return ResourceManager.GetString("ERR_CollectionChanged_Read", resourceCulture); }
        }

        /// <summary>
        /// ERR_CollectionChanged_Read and this key share a stem but are separate entries. Lookup is
        /// by exact key, so each must exist in the resources on its own, and swapping the two
        /// literals would swap the messages callers see.
        /// </summary>
        internal static string ERR_CollectionChanged_Write
        {
            // Key comparison is case-sensitive unless the ResourceManager has IgnoreCase set, so
            // the mixed-case spelling used here has to agree character for character with the
            // entry; an all-caps form of the same words would not be found.
            get { return ResourceManager.GetString("ERR_CollectionChanged_Write", resourceCulture); }
        }

        /// <summary>
        /// Fallback trace that applies to this and every other key: with a UI culture of fr-CA, the
        /// ResourceManager tries the fr-CA resources, then fr, then the neutral resources, and the
        /// first set that contains this key supplies the text.
        /// </summary>
        internal static string ERR_CollectionInconsistent_LookupTerminated
        {
            get { return ResourceManager.GetString("ERR_CollectionInconsistent_LookupTerminated", resourceCulture); }
        }

        /// <summary>
        /// If no resource set can be located for any culture in that chain, neutral included,
        /// GetString throws MissingManifestResourceException rather than returning null. A
        /// packaging problem therefore surfaces at the first property read instead of as a blank
        /// message.
        /// </summary>
        internal static string ERR_CollectionInconsistent_NodeNotReferenced
        {
            get { return ResourceManager.GetString("ERR_CollectionInconsistent_NodeNotReferenced", resourceCulture); }
        }

        /// <summary>
        /// Reading the property twice performs two lookups. The results are equal as long as the
        /// culture and the deployed resources stay the same between the reads, so a caller may keep
        /// the returned string in a local.
        /// </summary>
        internal static string ERR_CollectionInconsistent_SecondIndexLookupConflicts
        {
            get { return ResourceManager.GetString("ERR_CollectionInconsistent_SecondIndexLookupConflicts", resourceCulture); }
        }

        /// <summary>
        /// The getter does no formatting: if the stored text contains composite-format
        /// placeholders, they come back unfilled. Were the key absent and the result null, passing
        /// it as the format argument of string.Format would throw ArgumentNullException at that
        /// call.
        /// </summary>
        internal static string ERR_CollectionInconsistent_SecondIndexLookupFailed
        {
            get { return ResourceManager.GetString("ERR_CollectionInconsistent_SecondIndexLookupFailed", resourceCulture); }
        }

        /// <summary>
        /// The property is static with no setter. The text can be changed only by editing the
        /// resource entry, not through this class, and the property can be read without any
        /// Resources instance.
        /// </summary>
        internal static string ERR_CollectionIsIncompatibleType
        {
            get { return ResourceManager.GetString("ERR_CollectionIsIncompatibleType", resourceCulture); }
        }

        /// <summary>
        /// The ResourceManager loads a culture's resource set on the first lookup for that culture
        /// and reuses it for later reads, so only the first read per culture pays the loading cost.
        /// </summary>
        internal static string ERR_CollectionItemExists
        {
            get { return ResourceManager.GetString("ERR_CollectionItemExists", resourceCulture); }
        }

        /// <summary>
        /// ERR_COLLECTIVE_ALREADY_DEFINED shares only a prefix with the ERR_Collection keys above.
        /// Its upper-case form is part of the key, and the exact-match lookup treats it as a wholly
        /// different entry.
        /// </summary>
        internal static string ERR_COLLECTIVE_ALREADY_DEFINED
        {
            get { return ResourceManager.GetString("ERR_COLLECTIVE_ALREADY_DEFINED", resourceCulture); }
        }

        internal static string ERR_COLLECTIVE_SAVE_CANCELED
        {
            get { return ResourceManager.GetString("ERR_COLLECTIVE_SAVE_CANCELED", resourceCulture); }
        }

        /// <summary>
        /// Adding a message means adding an entry with the exact key to the neutral resources and,
        /// for translated text, to each satellite. A satellite that lacks the key falls back to the
        /// neutral text rather than failing.
        /// </summary>
        internal static string ERR_COLUMN_CHAR_NOT_ALLOWED
        {
            get { return ResourceManager.GetString("ERR_COLUMN_CHAR_NOT_ALLOWED", resourceCulture); }
        }

        internal static string ERR_COLUMN_NOT_DEFINED
        {
            get { return ResourceManager.GetString("ERR_COLUMN_NOT_DEFINED", resourceCulture); }
        }

        /// <summary>
        /// Naming styles in this class mix all-caps keys with Pascal-style segments, so no rule can
        /// rebuild a key from a pattern. Each accessor carries its own literal, which is the only
        /// link to its entry.
        /// </summary>
        internal static string ERR_CONNECT_AS_DIFFERENT_USER
        {
            get { return ResourceManager.GetString("ERR_CONNECT_AS_DIFFERENT_USER", resourceCulture); }
        }

        internal static string ERR_CONNECT_MESSAGE
        {
            get { return ResourceManager.GetString("ERR_CONNECT_MESSAGE", resourceCulture); }
        }

        /// <summary>
        /// If the resource stored under a key is not a string, for example a binary or image entry,
        /// GetString throws InvalidOperationException rather than converting it. Each key here must
        /// therefore name a string entry.
        /// </summary>
        internal static string ERR_CONNECTINFO_NOT_CONFIGURED
        {
            get { return ResourceManager.GetString("ERR_CONNECTINFO_NOT_CONFIGURED", resourceCulture); }
        }

        internal static string ERR_CONTROL_CHARACTER_NOT_ALLOWED_IN_NAME
        {
            get { return ResourceManager.GetString("ERR_CONTROL_CHARACTER_NOT_ALLOWED_IN_NAME", resourceCulture); }
        }

        /// <summary>
        /// An entry that exists but holds no text returns an empty string, not null. Callers that
        /// test for null to detect an absent key will treat an empty entry as present.
        /// </summary>
        internal static string ERR_CONTROL_CHARACTER_NOT_ALLOWED_IN_STRING
        {
            get { return ResourceManager.GetString("ERR_CONTROL_CHARACTER_NOT_ALLOWED_IN_STRING", resourceCulture); }
        }

        internal static string ERR_CONVERT_TODOUBLE
        {
            get { return ResourceManager.GetString("ERR_CONVERT_TODOUBLE", resourceCulture); }
        }

        internal static string ERR_CONVERT_WITH_NO_AFSYSTEM
        {
            get { return ResourceManager.GetString("ERR_CONVERT_WITH_NO_AFSYSTEM", resourceCulture); }
        }

        /// <summary>
        /// The getter has no try/catch, so a lookup exception propagates to the caller. If the
        /// property is read inside a catch block, such an exception replaces the one being handled.
        /// </summary>
        internal static string ERR_COULD_NOT_CONNECT
        {
            get { return ResourceManager.GetString("ERR_COULD_NOT_CONNECT", resourceCulture); }
        }

        internal static string ERR_CREATE_CONFIG_FAILED
        {
            get { return ResourceManager.GetString("ERR_CREATE_CONFIG_FAILED", resourceCulture); }
        }

        internal static string ERR_CREATEDATAPIPE_METHOD_MISSING
        {
            get { return ResourceManager.GetString("ERR_CREATEDATAPIPE_METHOD_MISSING", resourceCulture); }
        }

        /// <summary>
        /// resourceCulture is shared by every accessor in the class. Assigning it a culture makes
        /// all of them resolve in that culture regardless of the thread's UI culture, and setting
        /// it back to null restores per-thread behavior.
        /// </summary>
        internal static string ERR_CREATING_CACHED_PLUGIN
        {
            get { return ResourceManager.GetString("ERR_CREATING_CACHED_PLUGIN", resourceCulture); }
        }

        internal static string ERR_CREATING_TEMP_CASE
        {
            get { return ResourceManager.GetString("ERR_CREATING_TEMP_CASE", resourceCulture); }
        }

        internal static string ERR_CSV_EXPORT_OF_OBJECT_TYPE_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_CSV_EXPORT_OF_OBJECT_TYPE_NOT_SUPPORTED", resourceCulture); }
        }

        /// <summary>
        /// With CultureInfo.InvariantCulture as the culture, only the neutral resources are
        /// consulted, so the result is the neutral text for the key whatever satellites are
        /// deployed.
        /// </summary>
        internal static string ERR_DATA_METHOD_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_DATA_METHOD_NOT_SUPPORTED", resourceCulture); }
        }

        internal static string ERR_DATABASE_DIRTY_IMPORTLIBRARY
        {
            get { return ResourceManager.GetString("ERR_DATABASE_DIRTY_IMPORTLIBRARY", resourceCulture); }
        }

        internal static string ERR_DATABASE_DISCONNECTED
        {
            get { return ResourceManager.GetString("ERR_DATABASE_DISCONNECTED", resourceCulture); }
        }

        /// <summary>
        /// The key argument is a non-null literal, so the ArgumentNullException that GetString
        /// raises for a null name cannot arise from these getters.
        /// </summary>
        internal static string ERR_DATABASE_DOES_NOT_MATCH
        {
            get { return ResourceManager.GetString("ERR_DATABASE_DOES_NOT_MATCH", resourceCulture); }
        }

        internal static string ERR_DATABASE_INSTANCE_NOT_CONFIGURED
        {
            get { return ResourceManager.GetString("ERR_DATABASE_INSTANCE_NOT_CONFIGURED", resourceCulture); }
        }

        internal static string ERR_DataPipeSourceContextAlreadySet
        {
            get { return ResourceManager.GetString("ERR_DataPipeSourceContextAlreadySet", resourceCulture); }
        }

        /// <summary>
        /// Segments such as DATAREFERENCE and MULTIVALUE are just characters of one opaque key to
        /// the ResourceManager; splitting the key or reordering its parts would point the getter at
        /// a different entry.
        /// </summary>
        internal static string ERR_DATAREFERENCE_MULTIVALUE
        {
            get { return ResourceManager.GetString("ERR_DATAREFERENCE_MULTIVALUE", resourceCulture); }
        }

        internal static string ERR_DATAREFERENCE_NOT_CONFIGURED
        {
            get { return ResourceManager.GetString("ERR_DATAREFERENCE_NOT_CONFIGURED", resourceCulture); }
        }

        internal static string ERR_DATAREFERENCE_NOT_DEFINE
        {
            get { return ResourceManager.GetString("ERR_DATAREFERENCE_NOT_DEFINE", resourceCulture); }
        }

        /// <summary>
        /// This key and the _Updating key below differ only in their final segment. Lookup is
        /// exact, so neither resolves to the other and both entries must be kept.
        /// </summary>
        internal static string ERR_DataReferenceReportsSupportButMethodNotFound_Replacing
        {
            get { return ResourceManager.GetString("ERR_DataReferenceReportsSupportButMethodNotFound_Replacing", resourceCulture); }
        }

        internal static string ERR_DataReferenceReportsSupportButMethodNotFound_Updating
        {
            get { return ResourceManager.GetString("ERR_DataReferenceReportsSupportButMethodNotFound_Updating", resourceCulture); }
        }

        internal static string ERR_DATETIME_FORMAT
        {
            get { return ResourceManager.GetString("ERR_DATETIME_FORMAT", resourceCulture); }
        }

        /// <summary>
        /// Tests that compare the returned text depend on the culture in force, either
        /// resourceCulture or the thread's UI culture, because the same key resolves to different
        /// text per culture. Pinning one of them makes such comparisons repeatable.
        /// </summary>
        internal static string ERR_DateTimeDoesNotSupportUOM
        {
            get { return ResourceManager.GetString("ERR_DateTimeDoesNotSupportUOM", resourceCulture); }
        }

        internal static string ERR_DEFAULT_ATTRIBUTE_INVALID
        {
            get { return ResourceManager.GetString("ERR_DEFAULT_ATTRIBUTE_INVALID", resourceCulture); }
        }

        internal static string ERR_DEFAULT_ATTRIBUTE_TMPL_DEFINED
        {
            get { return ResourceManager.GetString("ERR_DEFAULT_ATTRIBUTE_TMPL_DEFINED", resourceCulture); }
        }

        /// <summary>
        /// internal keeps this accessor out of the assembly's public surface. Code elsewhere in the
        /// assembly reads it by property name, so renaming the property, not the key, is what
        /// breaks callers.
        /// </summary>
        internal static string ERR_DEFAULT_CTOR_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_DEFAULT_CTOR_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_DEFAULT_INPUT_PORT_NOTDEFINED
        {
            get { return ResourceManager.GetString("ERR_DEFAULT_INPUT_PORT_NOTDEFINED", resourceCulture); }
        }

        internal static string ERR_DEFAULT_OUTPUT_PORT_NOTDEFINED
        {
            get { return ResourceManager.GetString("ERR_DEFAULT_OUTPUT_PORT_NOTDEFINED", resourceCulture); }
        }

        /// <summary>
        /// Changing CurrentUICulture after a string has been read does not change that string; only
        /// later reads see the new culture, so text already held in a variable keeps the culture it
        /// was read in.
        /// </summary>
        internal static string ERR_DEFAULT_PISERVER_NOT_SET
        {
            get { return ResourceManager.GetString("ERR_DEFAULT_PISERVER_NOT_SET", resourceCulture); }
        }

        internal static string ERR_DEFAULT_PORT_TMPL_DEFINED
        {
            get { return ResourceManager.GetString("ERR_DEFAULT_PORT_TMPL_DEFINED", resourceCulture); }
        }

        internal static string ERR_DEFAULT_UOM_NOT_SUPPORTED_FOR_TYPE
        {
            get { return ResourceManager.GetString("ERR_DEFAULT_UOM_NOT_SUPPORTED_FOR_TYPE", resourceCulture); }
        }

        /// <summary>
        /// Keys of any length are accepted. This long compound key is looked up the same way as the
        /// short ones, with no truncation or splitting.
        /// </summary>
        internal static string ERR_DEFAULTDELIVERYFORMATS_DELIVERYCHANNELMISMATCH
        {
            get { return ResourceManager.GetString("ERR_DEFAULTDELIVERYFORMATS_DELIVERYCHANNELMISMATCH", resourceCulture); }
        }

        internal static string ERR_DEFINED_BY_AD
        {
            get { return ResourceManager.GetString("ERR_DEFINED_BY_AD", resourceCulture); }
        }

        internal static string ERR_DELIVERYCHANNEL_INCORRECT
        {
            get { return ResourceManager.GetString("ERR_DELIVERYCHANNEL_INCORRECT", resourceCulture); }
        }

        internal static string ERR_DELIVERYCHANNEL_NOT_DEFINE
        {
            get { return ResourceManager.GetString("ERR_DELIVERYCHANNEL_NOT_DEFINE", resourceCulture); }
        }

        /// <summary>
        /// Nothing checks the key at compile time: a wrong literal still builds and shows up only
        /// as a null result at run time, so a new entry should be confirmed by reading its property
        /// once.
        /// </summary>
        internal static string ERR_DEST_CANNOT_BE_TRANSFER
        {
            get { return ResourceManager.GetString("ERR_DEST_CANNOT_BE_TRANSFER", resourceCulture); }
        }

        internal static string ERR_DICTIONARY_READONLY
        {
            get { return ResourceManager.GetString("ERR_DICTIONARY_READONLY", resourceCulture); }
        }

        internal static string ERR_DOESNOT_EXIST
        {
            get { return ResourceManager.GetString("ERR_DOESNOT_EXIST", resourceCulture); }
        }

        internal static string ERR_DR_DOES_NOT_SUPPORT_BULK_METHODS
        {
            get { return ResourceManager.GetString("ERR_DR_DOES_NOT_SUPPORT_BULK_METHODS", resourceCulture); }
        }

        /// <summary>
        /// This key and ERR_Duplicate_PIPoint_In_List_AFValues below share most of their
        /// characters, and only the middle segment tells them apart. Copying one getter to make the
        /// other means editing both the property name and the literal.
        /// </summary>
        internal static string ERR_Duplicate_AFAttribute_In_List_AFValues
        {
            get { return ResourceManager.GetString("ERR_Duplicate_AFAttribute_In_List_AFValues", resourceCulture); }
        }

        internal static string ERR_DUPLICATE_COLLECTIVEMEMBER_ID
        {
            get { return ResourceManager.GetString("ERR_DUPLICATE_COLLECTIVEMEMBER_ID", resourceCulture); }
        }

        internal static string ERR_DUPLICATE_COMPOSITION_REFERENCE
        {
            get { return ResourceManager.GetString("ERR_DUPLICATE_COMPOSITION_REFERENCE", resourceCulture); }
        }

        internal static string ERR_Duplicate_PIPoint_In_List_AFValues
        {
            get { return ResourceManager.GetString("ERR_Duplicate_PIPoint_In_List_AFValues", resourceCulture); }
        }

        /// <summary>
        /// Position among these accessors has no effect on lookup. Entries are grouped by key
        /// prefix, so a new accessor can sit beside its neighbours without changing behavior.
        /// </summary>
        internal static string ERR_DUPLICATE_PISERVER_HOST
        {
            get { return ResourceManager.GetString("ERR_DUPLICATE_PISERVER_HOST", resourceCulture); }
        }

        internal static string ERR_DUPLICATE_PISERVER_ID
        {
            get { return ResourceManager.GetString("ERR_DUPLICATE_PISERVER_ID", resourceCulture); }
        }

        internal static string ERR_DUPLICATE_PRIMARY_DEFINED
        {
            get { return ResourceManager.GetString("ERR_DUPLICATE_PRIMARY_DEFINED", resourceCulture); }
        }

        internal static string ERR_DuplicatePIPointInPipe
        {
            get { return ResourceManager.GetString("ERR_DuplicatePIPointInPipe", resourceCulture); }
        }

        /// <summary>
        /// If the text needs changing for one language only, just that satellite's entry is edited;
        /// the key and this getter stay the same.
        /// </summary>
        internal static string ERR_ELEMENT_ALREADY_ADDED
        {
            get { return ResourceManager.GetString("ERR_ELEMENT_ALREADY_ADDED", resourceCulture); }
        }

        internal static string ERR_ELEMENT_INVALID_FOR_CONNECTION
        {
            get { return ResourceManager.GetString("ERR_ELEMENT_INVALID_FOR_CONNECTION", resourceCulture); }
        }

        internal static string ERR_ELEMENTTYPE_INVALID_FOR_CONNECTION
        {
            get { return ResourceManager.GetString("ERR_ELEMENTTYPE_INVALID_FOR_CONNECTION", resourceCulture); }
        }

        internal static string ERR_EMPTY_ARGUMENT
        {
            get { return ResourceManager.GetString("ERR_EMPTY_ARGUMENT", resourceCulture); }
        }

        /// <summary>
        /// This key, ERR_EMPTY_ARGUMENT and ERR_EmptyString below are three distinct keys. Lookup
        /// does not normalize case or underscores, so a literal of ERR_EMPTY_STRING would not reach
        /// the ERR_EmptyString entry.
        /// </summary>
        internal static string ERR_EMPTY_FILTER_EXPRESSION
        {
            get { return ResourceManager.GetString("ERR_EMPTY_FILTER_EXPRESSION", resourceCulture); }
        }

        internal static string ERR_EMPTY_VARIABLE_ARGUMENT
        {
            get { return ResourceManager.GetString("ERR_EMPTY_VARIABLE_ARGUMENT", resourceCulture); }
        }

        internal static string ERR_EmptyString
        {
            get { return ResourceManager.GetString("ERR_EmptyString", resourceCulture); }
        }

        /// <summary>
        /// If a null result from an absent key reaches the System.Exception constructor, the
        /// exception reports its default message instead of null text, so the absence can look like
        /// a generic error rather than a lookup failure.
        /// </summary>
        internal static string ERR_ENUMERATOR_CANNOT_BE_RESET
        {
            get { return ResourceManager.GetString("ERR_ENUMERATOR_CANNOT_BE_RESET", resourceCulture); }
        }

        internal static string ERR_ENUMSET_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_ENUMSET_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_ENUMVALUE_ALREADY_EXISTS
        {
            get { return ResourceManager.GetString("ERR_ENUMVALUE_ALREADY_EXISTS", resourceCulture); }
        }

        internal static string ERR_ENUMVALUE_DUPLICATE
        {
            get { return ResourceManager.GetString("ERR_ENUMVALUE_DUPLICATE", resourceCulture); }
        }

        internal static string ERR_ENUMVALUE_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_ENUMVALUE_NOT_FOUND", resourceCulture); }
        }

        /// <summary>
        /// Fallback is decided per key, not per resource set. A satellite can supply one key while
        /// the neutral resources supply a neighbouring key during the same sequence of reads.
        /// </summary>
        internal static string ERR_ERROR_IN_FORMULA
        {
            get { return ResourceManager.GetString("ERR_ERROR_IN_FORMULA", resourceCulture); }
        }

        internal static string ERR_EventCountMismatch
        {
            get { return ResourceManager.GetString("ERR_EventCountMismatch", resourceCulture); }
        }

        internal static string ERR_EVENTFRAME_CANBEACKNOWLEDGED_DISABLED
        {
            get { return ResourceManager.GetString("ERR_EVENTFRAME_CANBEACKNOWLEDGED_DISABLED", resourceCulture); }
        }

        internal static string ERR_EVENTFRAME_CHILDREN_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_EVENTFRAME_CHILDREN_NOT_SUPPORTED", resourceCulture); }
        }

        /// <summary>
        /// Reading several properties in a row can mix cultures if resourceCulture changes between
        /// the reads, because each call reads the field afresh.
        /// </summary>
        internal static string ERR_EVENTFRAME_ENDTIME_NOT_SET
        {
            get { return ResourceManager.GetString("ERR_EVENTFRAME_ENDTIME_NOT_SET", resourceCulture); }
        }

        internal static string ERR_EVENTFRAME_LOCK_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_EVENTFRAME_LOCK_NOT_SUPPORTED", resourceCulture); }
        }

        internal static string ERR_EVENTFRAME_SET_ISROOT_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_EVENTFRAME_SET_ISROOT_NOT_SUPPORTED", resourceCulture); }
        }

        internal static string ERR_EVENTHORIZONOFFSET_CANNOT_BE_CHANGED_AFTER_SIGNUP
        {
            get { return ResourceManager.GetString("ERR_EVENTHORIZONOFFSET_CANNOT_BE_CHANGED_AFTER_SIGNUP", resourceCulture); }
        }

        internal static string ERR_EVENTHORIZONOFFSET_CANNOT_BE_NEGATIVE
        {
            get { return ResourceManager.GetString("ERR_EVENTHORIZONOFFSET_CANNOT_BE_NEGATIVE", resourceCulture); }
        }

        /// <summary>
        /// ERR_EVENTS_TRIMMED_AT_END and the _AT_START key below are parallel entries. Because
        /// lookup is exact, each needs its own translation in every satellite, or that culture
        /// falls back to the neutral text for that key alone.
        /// </summary>
        internal static string ERR_EVENTS_TRIMMED_AT_END
        {
            get { return ResourceManager.GetString("ERR_EVENTS_TRIMMED_AT_END", resourceCulture); }
        }

        internal static string ERR_EVENTS_TRIMMED_AT_START
        {
            get { return ResourceManager.GetString("ERR_EVENTS_TRIMMED_AT_START", resourceCulture); }
        }

        internal static string ERR_EVENTSINK_INUSE
        {
            get { return ResourceManager.GetString("ERR_EVENTSINK_INUSE", resourceCulture); }
        }

        internal static string ERR_EXPORT_ATTR_VALUE_GENERAL
        {
            get { return ResourceManager.GetString("ERR_EXPORT_ATTR_VALUE_GENERAL", resourceCulture); }
        }

        /// <summary>
        /// Worked case of the null-culture path: with resourceCulture null, a thread whose UI
        /// culture is ja-JP reads the ja-JP resources first, then ja, then neutral. A thread on
        /// en-US reading the same property walks en-US, en, then neutral.
        /// </summary>
        internal static string ERR_EXPORT_CANCELED
        {
            get { return ResourceManager.GetString("ERR_EXPORT_CANCELED", resourceCulture); }
        }

        internal static string ERR_EXPORT_CHANGE_NOT_IMPLEMENTED
        {
            get { return ResourceManager.GetString("ERR_EXPORT_CHANGE_NOT_IMPLEMENTED", resourceCulture); }
        }

        internal static string ERR_EXPORT_DB_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_EXPORT_DB_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_EXPORT_NO_NAME_OR_ID_SPECIFIED
        {
            get { return ResourceManager.GetString("ERR_EXPORT_NO_NAME_OR_ID_SPECIFIED", resourceCulture); }
        }

        internal static string ERR_EXPORT_NO_OBJECT_TYPE_SPECIFIED
        {
            get { return ResourceManager.GetString("ERR_EXPORT_NO_OBJECT_TYPE_SPECIFIED", resourceCulture); }
        }

        /// <summary>
        /// This key and ERR_EXPORT_ATTR_VALUE_GENERAL above use the same words in a different
        /// order. The ResourceManager sees two unrelated strings, so reordering words in a literal
        /// points the getter at a different entry.
        /// </summary>
        internal static string ERR_EXPORT_OF_ATTR_VALUE
        {
            get { return ResourceManager.GetString("ERR_EXPORT_OF_ATTR_VALUE", resourceCulture); }
        }

        internal static string ERR_EXPORTARRAY_NOT_RECOGNIZED
        {
            get { return ResourceManager.GetString("ERR_EXPORTARRAY_NOT_RECOGNIZED", resourceCulture); }
        }

        internal static string ERR_EXPORTOBJECT_NOT_RECOGNIZED
        {
            get { return ResourceManager.GetString("ERR_EXPORTOBJECT_NOT_RECOGNIZED", resourceCulture); }
        }

        /// <summary>
        /// Each getter is independent of the others. Reading this one does not load or validate the
        /// keys around it, so an absent neighbour goes unnoticed until its own property is read.
        /// </summary>
        internal static string ERR_EXPRESSION_BadValueNotSupported
        {
            get { return ResourceManager.GetString("ERR_EXPRESSION_BadValueNotSupported", resourceCulture); }
        }

        internal static string ERR_EXPRESSION_ComplexPIPointNotSupported
        {
            get { return ResourceManager.GetString("ERR_EXPRESSION_ComplexPIPointNotSupported", resourceCulture); }
        }

        internal static string ERR_EXPRESSION_DataReferenceNotSupported
        {
            get { return ResourceManager.GetString("ERR_EXPRESSION_DataReferenceNotSupported", resourceCulture); }
        }

        internal static string ERR_EXPRESSION_Invalid
        {
            get { return ResourceManager.GetString("ERR_EXPRESSION_Invalid", resourceCulture); }
        }

        internal static string ERR_EXPRESSION_MultiplePIServersNotSupported
        {
            get { return ResourceManager.GetString("ERR_EXPRESSION_MultiplePIServersNotSupported", resourceCulture); }
        }

        internal static string ERR_EXPRESSION_UomNotSupported
        {
            get { return ResourceManager.GetString("ERR_EXPRESSION_UomNotSupported", resourceCulture); }
        }

        internal static string ERR_EXPRESSION_VariableNotRecognized
        {
            get { return ResourceManager.GetString("ERR_EXPRESSION_VariableNotRecognized", resourceCulture); }
        }

        internal static string ERR_EXTERNAL_TABLE_LINK
        {
            get { return ResourceManager.GetString("ERR_EXTERNAL_TABLE_LINK", resourceCulture); }
        }

        internal static string ERR_FAILED_LOADING_PLUGIN
        {
            get { return ResourceManager.GetString("ERR_FAILED_LOADING_PLUGIN", resourceCulture); }
        }

        internal static string ERR_FAILED_LOADING_PLUGINPATH
        {
            get { return ResourceManager.GetString("ERR_FAILED_LOADING_PLUGINPATH", resourceCulture); }
        }

        internal static string ERR_FEATURE_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_FEATURE_NOT_SUPPORTED", resourceCulture); }
        }

        internal static string ERR_FEATURE_OBJECT_DISABLED
        {
            get { return ResourceManager.GetString("ERR_FEATURE_OBJECT_DISABLED", resourceCulture); }
        }

        internal static string ERR_FEATURENAME_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_FEATURENAME_NOT_SUPPORTED", resourceCulture); }
        }

        internal static string ERR_FILEALLOWEDEXT_CHECKFAILED
        {
            get { return ResourceManager.GetString("ERR_FILEALLOWEDEXT_CHECKFAILED", resourceCulture); }
        }

        internal static string ERR_FILEOWNER_NOTSET
        {
            get { return ResourceManager.GetString("ERR_FILEOWNER_NOTSET", resourceCulture); }
        }

        internal static string ERR_FILEOWNER_SET
        {
            get { return ResourceManager.GetString("ERR_FILEOWNER_SET", resourceCulture); }
        }

        internal static string ERR_FILTER_BY_CATEGORY_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_FILTER_BY_CATEGORY_NOT_SUPPORTED", resourceCulture); }
        }

        internal static string ERR_FILTER_BY_DESC_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_FILTER_BY_DESC_NOT_SUPPORTED", resourceCulture); }
        }

        internal static string ERR_FILTER_EXPRESSION_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_FILTER_EXPRESSION_NOT_SUPPORTED", resourceCulture); }
        }

        internal static string ERR_FILTER_INDEX_MUST_BE_SPECIFIED
        {
            get { return ResourceManager.GetString("ERR_FILTER_INDEX_MUST_BE_SPECIFIED", resourceCulture); }
        }

        internal static string ERR_FILTERS_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_FILTERS_NOT_SUPPORTED", resourceCulture); }
        }

        internal static string ERR_FINDNOTIFICATIONSBYCONTACT_TARGET_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_FINDNOTIFICATIONSBYCONTACT_TARGET_NOT_SUPPORTED", resourceCulture); }
        }

        internal static string ERR_FORMULA_UOM_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_FORMULA_UOM_NOT_SUPPORTED", resourceCulture); }
        }

        internal static string ERR_GETCOUNTS_BYSTATUS_NOTSUPPORTED
        {
            get { return ResourceManager.GetString("ERR_GETCOUNTS_BYSTATUS_NOTSUPPORTED", resourceCulture); }
        }

        internal static string ERR_GETCOUNTS_FILTERED_NOTSUPPORTED
        {
            get { return ResourceManager.GetString("ERR_GETCOUNTS_FILTERED_NOTSUPPORTED", resourceCulture); }
        }

        /// <summary>
        /// This key and the next both begin with ERR_GETFIRST. Matching is on the whole string, not
        /// a prefix, so each resolves only to its own entry.
        /// </summary>
        internal static string ERR_GETFIRST_GETNEXT_MUST_BE_CALLED
        {
            get { return ResourceManager.GetString("ERR_GETFIRST_GETNEXT_MUST_BE_CALLED", resourceCulture); }
        }

        internal static string ERR_GETFIRST_MUST_BE_CALLED
        {
            get { return ResourceManager.GetString("ERR_GETFIRST_MUST_BE_CALLED", resourceCulture); }
        }

        internal static string ERR_GETNEXT_NO_NEW_RECORDS
        {
            get { return ResourceManager.GetString("ERR_GETNEXT_NO_NEW_RECORDS", resourceCulture); }
        }

        internal static string ERR_GETPIPOINTS_METHOD_MISSING
        {
            get { return ResourceManager.GetString("ERR_GETPIPOINTS_METHOD_MISSING", resourceCulture); }
        }

        internal static string ERR_GETPREVIOUS_NO_NEW_RECORDS
        {
            get { return ResourceManager.GetString("ERR_GETPREVIOUS_NO_NEW_RECORDS", resourceCulture); }
        }

        internal static string ERR_GETTOTALCOUNT_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_GETTOTALCOUNT_NOT_SUPPORTED", resourceCulture); }
        }

        internal static string ERR_GREATER_THAN_EQUAL_ZERO
        {
            get { return ResourceManager.GetString("ERR_GREATER_THAN_EQUAL_ZERO", resourceCulture); }
        }

        internal static string ERR_GREATERTHAN_AFTIME_MAXVALUE
        {
            get { return ResourceManager.GetString("ERR_GREATERTHAN_AFTIME_MAXVALUE", resourceCulture); }
        }

        internal static string ERR_GROUPID_NOTSUPPORTED
        {
            get { return ResourceManager.GetString("ERR_GROUPID_NOTSUPPORTED", resourceCulture); }
        }

        /// <summary>
        /// Returning the text through a property lookup lets the value follow the culture at read
        /// time. A constant or a copy stored once would keep a single language.
        /// </summary>
        internal static string ERR_Has_IObserver
        {
            get { return ResourceManager.GetString("ERR_Has_IObserver", resourceCulture); }
        }

        internal static string ERR_Historized_Anything_Type
        {
            get { return ResourceManager.GetString("ERR_Historized_Anything_Type", resourceCulture); }
        }

        internal static string ERR_Historized_Invalid_Type
        {
            get { return ResourceManager.GetString("ERR_Historized_Invalid_Type", resourceCulture); }
        }

        /// <summary>
        /// The ERR_IMPORT_ accessors from here on have the same getter shape, and each reads its
        /// own entry on demand, independent of the others.
        /// </summary>
        internal static string ERR_IMPORT_ADD_INDEX_ALREADY_IN_USE
        {
            get { return ResourceManager.GetString("ERR_IMPORT_ADD_INDEX_ALREADY_IN_USE", resourceCulture); }
        }

        internal static string ERR_IMPORT_ADD_INDEX_OUT_OF_RANGE
        {
            get { return ResourceManager.GetString("ERR_IMPORT_ADD_INDEX_OUT_OF_RANGE", resourceCulture); }
        }

        internal static string ERR_IMPORT_ADD_INVALID_INDEX
        {
            get { return ResourceManager.GetString("ERR_IMPORT_ADD_INVALID_INDEX", resourceCulture); }
        }

        internal static string ERR_IMPORT_ALLOWED_CHILD_ELEMENT_TEMPLATE_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_IMPORT_ALLOWED_CHILD_ELEMENT_TEMPLATE_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_IMPORT_ALLOWED_ELEMENT_TEMPLATE_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_IMPORT_ALLOWED_ELEMENT_TEMPLATE_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_IMPORT_ALLOWED_PARENT_ELEMENT_TEMPLATE_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_IMPORT_ALLOWED_PARENT_ELEMENT_TEMPLATE_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_IMPORT_ANALYSIS_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_IMPORT_ANALYSIS_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_IMPORT_ANALYSIS_TEMPLATE_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_IMPORT_ANALYSIS_TEMPLATE_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_IMPORT_ANALYSISRULE_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_IMPORT_ANALYSISRULE_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_IMPORT_ATTR_VALUETYPE_NOT_RECOGNIZED
        {
            get { return ResourceManager.GetString("ERR_IMPORT_ATTR_VALUETYPE_NOT_RECOGNIZED", resourceCulture); }
        }

        internal static string ERR_IMPORT_ATTRIBUTE_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_IMPORT_ATTRIBUTE_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_IMPORT_ATTRIBUTETEMPLATE_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_IMPORT_ATTRIBUTETEMPLATE_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_IMPORT_AUTOCREATE_ENUM_NOT_RECOGNIZED
        {
            get { return ResourceManager.GetString("ERR_IMPORT_AUTOCREATE_ENUM_NOT_RECOGNIZED", resourceCulture); }
        }

        internal static string ERR_IMPORT_BASE_ELEMENT_TEMPLATE_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_IMPORT_BASE_ELEMENT_TEMPLATE_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_IMPORT_BASEUOMCLASS_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_IMPORT_BASEUOMCLASS_NOT_FOUND", resourceCulture); }
        }

        internal static string ERR_IMPORT_CANCELED
        {
            get { return ResourceManager.GetString("ERR_IMPORT_CANCELED", resourceCulture); }
        }

        /// <summary>
        /// As with the accessors above, an absent entry for this key yields null. An entry present
        /// only in the neutral resources yields the neutral text under every culture.
        /// </summary>
        internal static string ERR_IMPORT_CANNOT_ADD_ACTIVEDIRECTORY_CONTACT
        {
            get { return ResourceManager.GetString("ERR_IMPORT_CANNOT_ADD_ACTIVEDIRECTORY_CONTACT", resourceCulture); }
        }
    }
}
