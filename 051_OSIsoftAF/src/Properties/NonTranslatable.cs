/*
 * Serves string resources from the embedded resource set named
 * OSIsoft.AF.Properties.NonTranslatable as static read-only properties. One lazily created
 * ResourceManager, bound to this assembly, handles every lookup. One static culture field,
 * settable through Culture, is passed to each GetString call, so changing it changes what every
 * property returns for all callers in the application domain. Each getter does a fresh keyed
 * lookup whose key is the property name spelled exactly, and it returns null when the key is
 * absent from the resolved resource set. No call order is needed: the first read of any property,
 * or of ResourceManager, creates the manager.
 */
namespace OSIsoft.AF.Properties
{

    /// <summary>
    /// Holds no instance state: every member is static, so an instance gives access to nothing
    /// extra. DebuggerNonUserCode makes the debugger step over these getters by default, so
    /// stepping into a property returns to the caller instead of entering the lookup.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class NonTranslatable
    {

        /// <summary>
        /// The cached manager shared by every property. It stays null until the first read of
        /// ResourceManager and is then kept for the life of the application domain. This class
        /// assigns it in only one place and never resets it, so the base name and assembly fixed at
        /// first use stay in force.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// The culture passed to every GetString call. It starts as null, which makes
        /// ResourceManager resolve against the calling thread's CurrentUICulture on each lookup, so
        /// two threads with different UI cultures can get different text from the same property.
        /// Once it is set through Culture, that one culture applies to all threads.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Construction does nothing, because all state and members are static. The attribute only
        /// suppresses the CA1811 analysis rule for this constructor.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal NonTranslatable()
        {
        }

        /// <summary>
        /// The lazily built manager used by all property getters. EditorBrowsable(Advanced) can
        /// hide it from code completion in editors that honour that setting, but it stays callable.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The read, test and assign are not locked. Two threads that read this for the
                // first time at once may each build a manager, and the later assignment replaces
                // the earlier one. Both are bound to the same base name and assembly, so lookups
                // give the same answers either way.
                if ((resourceMan == null))
                {
                    // The base name must equal the manifest name of the embedded .resources data,
                    // and typeof(NonTranslatable).Assembly selects the assembly that holds it. If
                    // the names disagree, construction still succeeds. The mismatch only shows up
                    // at the first GetString, which throws MissingManifestResourceException when
                    // no resource set is found for the culture or any of its fallbacks.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.AF.Properties.NonTranslatable", typeof(NonTranslatable).Assembly);
                    resourceMan = temp;
                }
                // Every call after the first returns the cached instance. Lookups therefore reuse
                // one manager and its per-culture resource-set cache instead of reopening the
                // embedded resources each time.
                return resourceMan;
            }
        }

        /// <summary>
        /// An application-wide override for the lookup culture of every property in this class.
        /// Setting it affects all later reads from any thread. Setting it back to null restores
        /// per-thread resolution through CurrentUICulture.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                // The value is stored as given, with no check and no lock. A culture that has no
                // satellite resources is still accepted, and lookups then fall back through its
                // parent cultures to the neutral resources embedded in this assembly.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Every getter below has this shape: the key string is the property name spelled the same
        /// way, and it goes to GetString together with the shared culture. A key missing from the
        /// resource set gives null rather than an exception, so a caller that formats or joins the
        /// result must handle null. Renaming the property without the key, or the reverse, still
        /// compiles and fails only at run time.
        /// </summary>
        internal static string ACTION1_PTATTR_STR
        {
            get
            {
                // GetString walks the culture fallback chain. For a specific culture such as fr-CA
                // it tries fr-CA, then fr, then the neutral resources in this assembly, and
                // returns the first entry found under the key. With resourceCulture null, the
                // chain starts from the current thread's UI culture.
                return ResourceManager.GetString("ACTION1_PTATTR_STR", resourceCulture);
            }
        }

        /// <summary>
        /// ACTION1 through ACTION5 are five separate lookups. Nothing here maps a number to a key,
        /// so adding another number needs its own property and its own resource entry.
        /// </summary>
        internal static string ACTION2_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("ACTION2_PTATTR_STR", resourceCulture);
            }
        }

        internal static string ACTION3_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("ACTION3_PTATTR_STR", resourceCulture);
            }
        }

        internal static string ACTION4_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("ACTION4_PTATTR_STR", resourceCulture);
            }
        }

        internal static string ACTION5_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("ACTION5_PTATTR_STR", resourceCulture);
            }
        }

        /// <summary>
        /// The text comes straight from the resource entry and is not trimmed or case-folded here.
        /// Any comparison a caller makes against it uses exactly the text held for the resolved
        /// culture.
        /// </summary>
        internal static string ADMINISTRATORS_IDENTITY_NAME
        {
            get
            {
                return ResourceManager.GetString("ADMINISTRATORS_IDENTITY_NAME", resourceCulture);
            }
        }

        internal static string ANALYSIS_EXTENDED_PROPERTY
        {
            get
            {
                return ResourceManager.GetString("ANALYSIS_EXTENDED_PROPERTY", resourceCulture);
            }
        }

        /// <summary>
        /// A key distinct from ANALYSIS_EXTENDED_PROPERTY above. Neither value is built from the
        /// other, so editing one resource entry leaves the other unchanged.
        /// </summary>
        internal static string ANALYSIS_TEMPLATE_EXTENDED_PROPERTY
        {
            get
            {
                return ResourceManager.GetString("ANALYSIS_TEMPLATE_EXTENDED_PROPERTY", resourceCulture);
            }
        }

        internal static string ATTRIBUTE_TEMPLATE_TYPE
        {
            get
            {
                return ResourceManager.GetString("ATTRIBUTE_TEMPLATE_TYPE", resourceCulture);
            }
        }

        /// <summary>
        /// The AUDITTRAIL_ keys from here through AUDITTRAIL_UTC_DATE_COLUMN are fetched one at a
        /// time. The class offers no collection of them, so code that needs all of them must name
        /// each property, and a new one needs both a new property and a new resource entry.
        /// </summary>
        internal static string AUDITTRAIL_ACTION_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_ACTION_COLUMN", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_DATABASE_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_DATABASE_COLUMN", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_DATE_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_DATE_COLUMN", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_ID_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_ID_COLUMN", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_NAME_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_NAME_COLUMN", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_NEWVALUE_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_NEWVALUE_COLUMN", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_OLDVALUE_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_OLDVALUE_COLUMN", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_PATH_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_PATH_COLUMN", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_PROPERTYNAME_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_PROPERTYNAME_COLUMN", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_SEQVAL_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_SEQVAL_COLUMN", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_TYPE_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_TYPE_COLUMN", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_USER_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_USER_COLUMN", resourceCulture);
            }
        }

        /// <summary>
        /// This key is separate from AUDITTRAIL_DATE_COLUMN above. Neither is computed from the
        /// other, so the two can hold unrelated text.
        /// </summary>
        internal static string AUDITTRAIL_UTC_DATE_COLUMN
        {
            get
            {
                return ResourceManager.GetString("AUDITTRAIL_UTC_DATE_COLUMN", resourceCulture);
            }
        }

        /// <summary>
        /// The keys ending in _PTATTR_STR are spread through the alphabetical order of this class
        /// rather than grouped together. Each is an independent lookup, so searching by that suffix
        /// is the way to find all of them.
        /// </summary>
        internal static string AUTOACK_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("AUTOACK_PTATTR_STR", resourceCulture);
            }
        }

        internal static string CALCMODE_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("CALCMODE_PTATTR_STR", resourceCulture);
            }
        }

        internal static string CHARTTYPE_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("CHARTTYPE_PTATTR_STR", resourceCulture);
            }
        }

        internal static string CLEARONLIMITCHANGE_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("CLEARONLIMITCHANGE_PTATTR_STR", resourceCulture);
            }
        }

        internal static string CLEARONSTART_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("CLEARONSTART_PTATTR_STR", resourceCulture);
            }
        }

        internal static string CLTAG_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("CLTAG_PTATTR_STR", resourceCulture);
            }
        }

        internal static string COMMENTTAG_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("COMMENTTAG_PTATTR_STR", resourceCulture);
            }
        }

        /// <summary>
        /// This is one of three keys ending in REFERENCE_TYPE_NAME; PARENT_CHILD_ and WEAK_ come
        /// further down. Each is fetched on its own, and nothing here checks that their texts
        /// differ.
        /// </summary>
        internal static string COMPOSITION_REFERENCE_TYPE_NAME
        {
            get
            {
                return ResourceManager.GetString("COMPOSITION_REFERENCE_TYPE_NAME", resourceCulture);
            }
        }

        internal static string COMPVALUE_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("COMPVALUE_PTATTR_STR", resourceCulture);
            }
        }

        internal static string CONTROLALG_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("CONTROLALG_PTATTR_STR", resourceCulture);
            }
        }

        internal static string CONTROLTAG_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("CONTROLTAG_PTATTR_STR", resourceCulture);
            }
        }

        internal static string CONVERSION_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("CONVERSION_PTATTR_STR", resourceCulture);
            }
        }

        /// <summary>
        /// The CSV_ keys return raw text. GetString does no formatting, so any placeholders in
        /// these entries are left for the caller to fill.
        /// </summary>
        internal static string CSV_ELEMENT_REFERENCE
        {
            get
            {
                return ResourceManager.GetString("CSV_ELEMENT_REFERENCE", resourceCulture);
            }
        }

        internal static string CSV_EVENTFRAME_REFERENCE
        {
            get
            {
                return ResourceManager.GetString("CSV_EVENTFRAME_REFERENCE", resourceCulture);
            }
        }

        internal static string CSV_IMPORT_EXPORT_DEFINED_BY_TEMPLATE
        {
            get
            {
                return ResourceManager.GetString("CSV_IMPORT_EXPORT_DEFINED_BY_TEMPLATE", resourceCulture);
            }
        }

        /// <summary>
        /// These DataPipeStats_ keys are mixed case. ResourceManager matches names case-sensitively
        /// unless IgnoreCase is set, and this class never sets it, so the resource entry must keep
        /// this exact casing.
        /// </summary>
        internal static string DataPipeStats_AddSubscriptions
        {
            get
            {
                return ResourceManager.GetString("DataPipeStats_AddSubscriptions", resourceCulture);
            }
        }

        internal static string DataPipeStats_Calculations
        {
            get
            {
                return ResourceManager.GetString("DataPipeStats_Calculations", resourceCulture);
            }
        }

        internal static string DataPipeStats_DirectSource
        {
            get
            {
                return ResourceManager.GetString("DataPipeStats_DirectSource", resourceCulture);
            }
        }

        internal static string DataPipeStats_GetEvents
        {
            get
            {
                return ResourceManager.GetString("DataPipeStats_GetEvents", resourceCulture);
            }
        }

        internal static string DataPipeStats_RemoveSubscriptions
        {
            get
            {
                return ResourceManager.GetString("DataPipeStats_RemoveSubscriptions", resourceCulture);
            }
        }

        internal static string DEADBAND_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("DEADBAND_PTATTR_STR", resourceCulture);
            }
        }

        internal static string ENGINEERS_IDENTITY_NAME
        {
            get
            {
                return ResourceManager.GetString("ENGINEERS_IDENTITY_NAME", resourceCulture);
            }
        }

        /// <summary>
        /// From here on, ETW_ keys make up most of the class. Many come in pairs: a key and the
        /// same key with _RETURN appended. Each half is a separate GetString call, and reading one
        /// neither loads nor checks the other, so a missing _RETURN entry shows up only when that
        /// property itself is read.
        /// </summary>
        internal static string ETW_ADD_CHECKEDOUTITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_ADD_CHECKEDOUTITEM", resourceCulture);
            }
        }

        internal static string ETW_ADD_CHECKOUTINFO
        {
            get
            {
                return ResourceManager.GetString("ETW_ADD_CHECKOUTINFO", resourceCulture);
            }
        }

        internal static string ETW_ADD_MODIFIED_ANNOTATION
        {
            get
            {
                return ResourceManager.GetString("ETW_ADD_MODIFIED_ANNOTATION", resourceCulture);
            }
        }

        internal static string ETW_ADD_MODIFIED_OBJECT
        {
            get
            {
                return ResourceManager.GetString("ETW_ADD_MODIFIED_OBJECT", resourceCulture);
            }
        }

        internal static string ETW_ADD_TRUSTEDPROVIDER
        {
            get
            {
                return ResourceManager.GetString("ETW_ADD_TRUSTEDPROVIDER", resourceCulture);
            }
        }

        internal static string ETW_ADD_TRUSTEDPROVIDER_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_ADD_TRUSTEDPROVIDER_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// This key is close in spelling to ETW_ADDITIONAL_EVENTITEM and ETW_ADDNEW_EVENTITEM
        /// below, but all three are different keys. Picking the wrong property returns a different
        /// resource, not an error.
        /// </summary>
        internal static string ETW_ADDADDITIONAL_EVENTITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_ADDADDITIONAL_EVENTITEM", resourceCulture);
            }
        }

        internal static string ETW_ADDDATABASE
        {
            get
            {
                return ResourceManager.GetString("ETW_ADDDATABASE", resourceCulture);
            }
        }

        internal static string ETW_ADDED_TOPAGE
        {
            get
            {
                return ResourceManager.GetString("ETW_ADDED_TOPAGE", resourceCulture);
            }
        }

        internal static string ETW_ADDITIONAL_EVENTITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_ADDITIONAL_EVENTITEM", resourceCulture);
            }
        }

        internal static string ETW_ADDLIBRARY
        {
            get
            {
                return ResourceManager.GetString("ETW_ADDLIBRARY", resourceCulture);
            }
        }

        internal static string ETW_ADDNEW_EVENTITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_ADDNEW_EVENTITEM", resourceCulture);
            }
        }

        internal static string ETW_ADVANCEDFINDANALYSES
        {
            get
            {
                return ResourceManager.GetString("ETW_ADVANCEDFINDANALYSES", resourceCulture);
            }
        }

        internal static string ETW_ADVANCEDFINDANALYSES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_ADVANCEDFINDANALYSES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_ADVANCEDFINDELEMENTS
        {
            get
            {
                return ResourceManager.GetString("ETW_ADVANCEDFINDELEMENTS", resourceCulture);
            }
        }

        internal static string ETW_ADVANCEDFINDELEMENTS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_ADVANCEDFINDELEMENTS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_ADVANCEDFINDNOTIFICATIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_ADVANCEDFINDNOTIFICATIONS", resourceCulture);
            }
        }

        internal static string ETW_ADVANCEDFINDNOTIFICATIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_ADVANCEDFINDNOTIFICATIONS_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// The trailing 2 is part of the key string, not an overload or selector. This lookup
        /// shares nothing with ETW_ADVANCEDFINDNOTIFICATIONS apart from spelling.
        /// </summary>
        internal static string ETW_ADVANCEDFINDNOTIFICATIONS2
        {
            get
            {
                return ResourceManager.GetString("ETW_ADVANCEDFINDNOTIFICATIONS2", resourceCulture);
            }
        }

        internal static string ETW_ADVANCEDFINDNOTIFICATIONS2_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_ADVANCEDFINDNOTIFICATIONS2_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// This is a mixed-case key. Because IgnoreCase stays false on the manager here, the entry
        /// must match it character for character, including case.
        /// </summary>
        internal static string ETW_AFSearch_EvaluateString_OperatorsNotSupported
        {
            get
            {
                return ResourceManager.GetString("ETW_AFSearch_EvaluateString_OperatorsNotSupported", resourceCulture);
            }
        }

        internal static string ETW_AFTER_CREATE_VERSIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_AFTER_CREATE_VERSIONS", resourceCulture);
            }
        }

        internal static string ETW_AFTER_EVENT
        {
            get
            {
                return ResourceManager.GetString("ETW_AFTER_EVENT", resourceCulture);
            }
        }

        internal static string ETW_ALLOCATE_PAGE
        {
            get
            {
                return ResourceManager.GetString("ETW_ALLOCATE_PAGE", resourceCulture);
            }
        }

        internal static string ETW_ALLOCATE_PROXY
        {
            get
            {
                return ResourceManager.GetString("ETW_ALLOCATE_PROXY", resourceCulture);
            }
        }

        /// <summary>
        /// The ETW_APPLYCHANGES_ keys run from here through ETW_APPLYCHANGES_VIEW_RETURN, and most
        /// of them have a _RETURN partner. The three exceptions are noted below.
        /// </summary>
        internal static string ETW_APPLYCHANGES_ANALYSIS
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_ANALYSIS", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_ANALYSIS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_ANALYSIS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_ANALYSISTEMPLATE
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_ANALYSISTEMPLATE", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_ANALYSISTEMPLATE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_ANALYSISTEMPLATE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_CASE
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_CASE", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_CASE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_CASE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_CATEGORY
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_CATEGORY", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_CATEGORY_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_CATEGORY_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_CONTACT
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_CONTACT", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_CONTACT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_CONTACT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_DATABASE
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_DATABASE", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_DATABASE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_DATABASE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_ELEMENT
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_ELEMENT", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_ELEMENT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_ELEMENT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_ELEMENTTEMPLATE
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_ELEMENTTEMPLATE", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_ELEMENTTEMPLATE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_ELEMENTTEMPLATE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_ENUMERATIONSET
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_ENUMERATIONSET", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_ENUMERATIONSET_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_ENUMERATIONSET_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_EVENTFRAME
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_EVENTFRAME", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_EVENTFRAME_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_EVENTFRAME_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// ETW_APPLYCHANGES_FILE, ETW_APPLYCHANGES_LIBRARY and ETW_APPLYCHANGES_SYSTEM have no
        /// _RETURN partner in this class. Code that expects a pair for every APPLYCHANGES key has
        /// no property to call for these three.
        /// </summary>
        internal static string ETW_APPLYCHANGES_FILE
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_FILE", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_LIBRARY
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_LIBRARY", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_MODEL
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_MODEL", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_MODEL_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_MODEL_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_NOTIFICATION
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_NOTIFICATION", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_NOTIFICATION_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_NOTIFICATION_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_NOTIFICATIONCONTACTTEMPLATE
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_NOTIFICATIONCONTACTTEMPLATE", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_NOTIFICATIONCONTACTTEMPLATE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_NOTIFICATIONCONTACTTEMPLATE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_REFERENCETYPE
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_REFERENCETYPE", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_REFERENCETYPE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_REFERENCETYPE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_SECURITYIDENTITY
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_SECURITYIDENTITY", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_SECURITYIDENTITY_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_SECURITYIDENTITY_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_SECURITYMAPPING
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_SECURITYMAPPING", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_SECURITYMAPPING_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_SECURITYMAPPING_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_SYSTEM
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_SYSTEM", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_TABLE
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_TABLE", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_TABLE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_TABLE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_TABLECONNECTION
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_TABLECONNECTION", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_TABLECONNECTION_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_TABLECONNECTION_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_TRANSFER
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_TRANSFER", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_TRANSFER_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_TRANSFER_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_UOMDATABASE
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_UOMDATABASE", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_UOMDATABASE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_UOMDATABASE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_VIEW
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_VIEW", resourceCulture);
            }
        }

        internal static string ETW_APPLYCHANGES_VIEW_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_APPLYCHANGES_VIEW_RETURN", resourceCulture);
            }
        }

        internal static string ETW_ATTEMPT_LOAD_DELETED_OBJECT
        {
            get
            {
                return ResourceManager.GetString("ETW_ATTEMPT_LOAD_DELETED_OBJECT", resourceCulture);
            }
        }

        internal static string ETW_ATTRIBUTETEMPLATEIDS
        {
            get
            {
                return ResourceManager.GetString("ETW_ATTRIBUTETEMPLATEIDS", resourceCulture);
            }
        }

        /// <summary>
        /// This mixed-case key pairs by name with ETW_EndWithCallId further down, but the two are
        /// separate lookups. A resource file that has one and not the other returns null only for
        /// the missing one.
        /// </summary>
        internal static string ETW_BeginWithCallId
        {
            get
            {
                return ResourceManager.GetString("ETW_BeginWithCallId", resourceCulture);
            }
        }

        internal static string ETW_CACHEMANAGEREVENTSINK_ERROR
        {
            get
            {
                return ResourceManager.GetString("ETW_CACHEMANAGEREVENTSINK_ERROR", resourceCulture);
            }
        }

        internal static string ETW_CASECANCELEVENT_BEFOREEVENT
        {
            get
            {
                return ResourceManager.GetString("ETW_CASECANCELEVENT_BEFOREEVENT", resourceCulture);
            }
        }

        internal static string ETW_CASECANCELEVENT_EXECUTINGEVENT
        {
            get
            {
                return ResourceManager.GetString("ETW_CASECANCELEVENT_EXECUTINGEVENT", resourceCulture);
            }
        }

        internal static string ETW_CHANGED_EVENT
        {
            get
            {
                return ResourceManager.GetString("ETW_CHANGED_EVENT", resourceCulture);
            }
        }

        internal static string ETW_CHANGING_TENANT
        {
            get
            {
                return ResourceManager.GetString("ETW_CHANGING_TENANT", resourceCulture);
            }
        }

        internal static string ETW_CHANGING_USER
        {
            get
            {
                return ResourceManager.GetString("ETW_CHANGING_USER", resourceCulture);
            }
        }

        internal static string ETW_CHECKEDIN_OBJECTS
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKEDIN_OBJECTS", resourceCulture);
            }
        }

        internal static string ETW_CHECKEDOUT_OBJECTS
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKEDOUT_OBJECTS", resourceCulture);
            }
        }

        /// <summary>
        /// ETW_CHECKIN and its partner ETW_CHECKIN_RETURN are not next to each other. The plain key
        /// sorts here, while the _RETURN key sorts after ETW_CHECKIN_REFERENCETYPE_RETURN.
        /// </summary>
        internal static string ETW_CHECKIN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_ADMIN_ROLE
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_ADMIN_ROLE", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_ADMIN_ROLE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_ADMIN_ROLE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_ANALYSIS
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_ANALYSIS", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_ANALYSIS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_ANALYSIS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_ANALYSISTEMPLATE
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_ANALYSISTEMPLATE", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_ANALYSISTEMPLATE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_ANALYSISTEMPLATE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_CASE
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_CASE", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_CASE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_CASE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_CATEGORY
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_CATEGORY", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_CATEGORY_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_CATEGORY_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_CONTACT
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_CONTACT", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_CONTACT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_CONTACT_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// Unlike most CHECKIN keys, ETW_CHECKIN_DATABASE has no _RETURN partner here;
        /// ETW_CHECKIN_SYSTEM further down is the same.
        /// </summary>
        internal static string ETW_CHECKIN_DATABASE
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_DATABASE", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_ELEMENT
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_ELEMENT", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_ELEMENT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_ELEMENT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_ELEMENTTEMPLATE
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_ELEMENTTEMPLATE", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_ELEMENTTEMPLATE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_ELEMENTTEMPLATE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_ENUMERATIONSET
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_ENUMERATIONSET", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_ENUMERATIONSET_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_ENUMERATIONSET_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_EVENTFRAME
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_EVENTFRAME", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_EVENTFRAME_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_EVENTFRAME_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_MODEL
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_MODEL", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_MODEL_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_MODEL_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_NOTIFICATION
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_NOTIFICATION", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_NOTIFICATION_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_NOTIFICATION_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_NOTIFICATIONCONTACTTEMPLATE
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_NOTIFICATIONCONTACTTEMPLATE", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_NOTIFICATIONCONTACTTEMPLATE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_NOTIFICATIONCONTACTTEMPLATE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_REFERENCETYPE
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_REFERENCETYPE", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_REFERENCETYPE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_REFERENCETYPE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_SECURITYIDENTITY
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_SECURITYIDENTITY", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_SECURITYIDENTITY_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_SECURITYIDENTITY_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_SECURITYMAPPING
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_SECURITYMAPPING", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_SECURITYMAPPING_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_SECURITYMAPPING_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_SYSTEM
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_SYSTEM", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_TABLE
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_TABLE", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_TABLE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_TABLE_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// This key is plural, while the matching APPLYCHANGES and CREATEVERSION keys use the
        /// singular TABLECONNECTION. Each property hard-codes its own spelling, so both forms
        /// cannot be built from one stem.
        /// </summary>
        internal static string ETW_CHECKIN_TABLECONNECTIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_TABLECONNECTIONS", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_TABLECONNECTIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_TABLECONNECTIONS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_TRANSFER
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_TRANSFER", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_TRANSFER_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_TRANSFER_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_UOMDATABASE
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_UOMDATABASE", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_UOMDATABASE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_UOMDATABASE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_VIEW
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_VIEW", resourceCulture);
            }
        }

        internal static string ETW_CHECKIN_VIEW_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CHECKIN_VIEW_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CLEAR_CLIENTONLY_CHECKOUT
        {
            get
            {
                return ResourceManager.GetString("ETW_CLEAR_CLIENTONLY_CHECKOUT", resourceCulture);
            }
        }

        internal static string ETW_CLEAR_PROXY
        {
            get
            {
                return ResourceManager.GetString("ETW_CLEAR_PROXY", resourceCulture);
            }
        }

        internal static string ETW_CLEARANNOTATIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_CLEARANNOTATIONS", resourceCulture);
            }
        }

        internal static string ETW_CLEARANNOTATIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CLEARANNOTATIONS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CLEARCHANGESTABLE
        {
            get
            {
                return ResourceManager.GetString("ETW_CLEARCHANGESTABLE", resourceCulture);
            }
        }

        internal static string ETW_CLEARCHANGESTABLE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CLEARCHANGESTABLE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CLEARED_MODIFIED_LIST
        {
            get
            {
                return ResourceManager.GetString("ETW_CLEARED_MODIFIED_LIST", resourceCulture);
            }
        }

        /// <summary>
        /// ETW_COLLECTION_ADDPAGE, its _ITEM form and its _NULL form are three separate entries.
        /// Fetching one does not fetch the others.
        /// </summary>
        internal static string ETW_COLLECTION_ADDPAGE
        {
            get
            {
                return ResourceManager.GetString("ETW_COLLECTION_ADDPAGE", resourceCulture);
            }
        }

        internal static string ETW_COLLECTION_ADDPAGE_ITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_COLLECTION_ADDPAGE_ITEM", resourceCulture);
            }
        }

        internal static string ETW_COLLECTION_ADDPAGE_NULL
        {
            get
            {
                return ResourceManager.GetString("ETW_COLLECTION_ADDPAGE_NULL", resourceCulture);
            }
        }

        internal static string ETW_COLLECTIVE_PROGRESS_EVENT
        {
            get
            {
                return ResourceManager.GetString("ETW_COLLECTIVE_PROGRESS_EVENT", resourceCulture);
            }
        }

        internal static string ETW_CONNECTCHANGED_EVENT
        {
            get
            {
                return ResourceManager.GetString("ETW_CONNECTCHANGED_EVENT", resourceCulture);
            }
        }

        internal static string ETW_CONNECTION_ATTEMPT
        {
            get
            {
                return ResourceManager.GetString("ETW_CONNECTION_ATTEMPT", resourceCulture);
            }
        }

        internal static string ETW_CREATEVERSION_ELEMENT
        {
            get
            {
                return ResourceManager.GetString("ETW_CREATEVERSION_ELEMENT", resourceCulture);
            }
        }

        internal static string ETW_CREATEVERSION_ELEMENT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CREATEVERSION_ELEMENT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CREATEVERSION_MODEL
        {
            get
            {
                return ResourceManager.GetString("ETW_CREATEVERSION_MODEL", resourceCulture);
            }
        }

        internal static string ETW_CREATEVERSION_MODEL_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CREATEVERSION_MODEL_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CREATEVERSION_TABLE
        {
            get
            {
                return ResourceManager.GetString("ETW_CREATEVERSION_TABLE", resourceCulture);
            }
        }

        internal static string ETW_CREATEVERSION_TABLE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CREATEVERSION_TABLE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_CREATEVERSION_TABLECONNECTION
        {
            get
            {
                return ResourceManager.GetString("ETW_CREATEVERSION_TABLECONNECTION", resourceCulture);
            }
        }

        internal static string ETW_CREATEVERSION_TABLECONNECTION_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_CREATEVERSION_TABLECONNECTION_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// Each Creating...Stub key has a _Description partner with its own property. The four
        /// pairs, for AnalysisRule, DataReference, DeliveryChannel and TimeRule, all follow that
        /// shape through ETW_CreatingTimeRuleStub_Description.
        /// </summary>
        internal static string ETW_CreatingAnalysisRuleStub
        {
            get
            {
                return ResourceManager.GetString("ETW_CreatingAnalysisRuleStub", resourceCulture);
            }
        }

        internal static string ETW_CreatingAnalysisRuleStub_Description
        {
            get
            {
                return ResourceManager.GetString("ETW_CreatingAnalysisRuleStub_Description", resourceCulture);
            }
        }

        internal static string ETW_CreatingDataReferenceStub
        {
            get
            {
                return ResourceManager.GetString("ETW_CreatingDataReferenceStub", resourceCulture);
            }
        }

        internal static string ETW_CreatingDataReferenceStub_Description
        {
            get
            {
                return ResourceManager.GetString("ETW_CreatingDataReferenceStub_Description", resourceCulture);
            }
        }

        internal static string ETW_CreatingDeliveryChannelStub
        {
            get
            {
                return ResourceManager.GetString("ETW_CreatingDeliveryChannelStub", resourceCulture);
            }
        }

        internal static string ETW_CreatingDeliveryChannelStub_Description
        {
            get
            {
                return ResourceManager.GetString("ETW_CreatingDeliveryChannelStub_Description", resourceCulture);
            }
        }

        internal static string ETW_CreatingTimeRuleStub
        {
            get
            {
                return ResourceManager.GetString("ETW_CreatingTimeRuleStub", resourceCulture);
            }
        }

        internal static string ETW_CreatingTimeRuleStub_Description
        {
            get
            {
                return ResourceManager.GetString("ETW_CreatingTimeRuleStub_Description", resourceCulture);
            }
        }

        internal static string ETW_DATABASE_DISCONNECTED
        {
            get
            {
                return ResourceManager.GetString("ETW_DATABASE_DISCONNECTED", resourceCulture);
            }
        }

        /// <summary>
        /// The lowercase dc is part of the key, and matching is case-sensitive. ETW_dcDURATIONQUERY
        /// and ETW_DURATIONQUERY are likewise different keys, so mixing them up returns the other
        /// entry or null.
        /// </summary>
        internal static string ETW_dcATTRIBUTEVALUEQUERY
        {
            get
            {
                return ResourceManager.GetString("ETW_dcATTRIBUTEVALUEQUERY", resourceCulture);
            }
        }

        internal static string ETW_dcDURATIONQUERY
        {
            get
            {
                return ResourceManager.GetString("ETW_dcDURATIONQUERY", resourceCulture);
            }
        }

        internal static string ETW_DELETE_ORPHANS
        {
            get
            {
                return ResourceManager.GetString("ETW_DELETE_ORPHANS", resourceCulture);
            }
        }

        internal static string ETW_DELETE_ORPHANS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_DELETE_ORPHANS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_DELETEANNOTATIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_DELETEANNOTATIONS", resourceCulture);
            }
        }

        internal static string ETW_DELETEANNOTATIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_DELETEANNOTATIONS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_DELETEVERSION
        {
            get
            {
                return ResourceManager.GetString("ETW_DELETEVERSION", resourceCulture);
            }
        }

        internal static string ETW_DELETEVERSION_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_DELETEVERSION_RETURN", resourceCulture);
            }
        }

        internal static string ETW_DISCARD_FULL_PROXY
        {
            get
            {
                return ResourceManager.GetString("ETW_DISCARD_FULL_PROXY", resourceCulture);
            }
        }

        internal static string ETW_DISCARD_OLD_PROXY
        {
            get
            {
                return ResourceManager.GetString("ETW_DISCARD_OLD_PROXY", resourceCulture);
            }
        }

        internal static string ETW_DISCONNECT
        {
            get
            {
                return ResourceManager.GetString("ETW_DISCONNECT", resourceCulture);
            }
        }

        internal static string ETW_DOWNLOADASSEMBLIES
        {
            get
            {
                return ResourceManager.GetString("ETW_DOWNLOADASSEMBLIES", resourceCulture);
            }
        }

        internal static string ETW_DOWNLOADASSEMBLIES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_DOWNLOADASSEMBLIES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_DRVALUEQUERY
        {
            get
            {
                return ResourceManager.GetString("ETW_DRVALUEQUERY", resourceCulture);
            }
        }

        internal static string ETW_DUMP_CHECKOUTINFO
        {
            get
            {
                return ResourceManager.GetString("ETW_DUMP_CHECKOUTINFO", resourceCulture);
            }
        }

        internal static string ETW_DUMP_MODIFIED_OBJECT
        {
            get
            {
                return ResourceManager.GetString("ETW_DUMP_MODIFIED_OBJECT", resourceCulture);
            }
        }

        internal static string ETW_DUMP_MODIFIED_OBJECTLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_DUMP_MODIFIED_OBJECTLIST", resourceCulture);
            }
        }

        internal static string ETW_DURATIONQUERY
        {
            get
            {
                return ResourceManager.GetString("ETW_DURATIONQUERY", resourceCulture);
            }
        }

        internal static string ETW_ELEMENTIDS
        {
            get
            {
                return ResourceManager.GetString("ETW_ELEMENTIDS", resourceCulture);
            }
        }

        internal static string ETW_ENABLE_EXTERNALDATATABLES
        {
            get
            {
                return ResourceManager.GetString("ETW_ENABLE_EXTERNALDATATABLES", resourceCulture);
            }
        }

        /// <summary>
        /// The pairs interleave here. ETW_ENABLE_EXTERNALDATATABLES_RETURN sorts after this longer
        /// key's own _RETURN, but each property still names its key in full.
        /// </summary>
        internal static string ETW_ENABLE_EXTERNALDATATABLES_ALLOWNONIMPERSONATEDUSERS
        {
            get
            {
                return ResourceManager.GetString("ETW_ENABLE_EXTERNALDATATABLES_ALLOWNONIMPERSONATEDUSERS", resourceCulture);
            }
        }

        internal static string ETW_ENABLE_EXTERNALDATATABLES_ALLOWNONIMPERSONATEDUSERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_ENABLE_EXTERNALDATATABLES_ALLOWNONIMPERSONATEDUSERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_ENABLE_EXTERNALDATATABLES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_ENABLE_EXTERNALDATATABLES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_ENABLE_PROPAGATIONOFTARGETDELETION
        {
            get
            {
                return ResourceManager.GetString("ETW_ENABLE_PROPAGATIONOFTARGETDELETION", resourceCulture);
            }
        }

        internal static string ETW_ENABLE_PROPAGATIONOFTARGETDELETION_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_ENABLE_PROPAGATIONOFTARGETDELETION_RETURN", resourceCulture);
            }
        }

        internal static string ETW_ENABLE_UOMCASESENSITIVITY
        {
            get
            {
                return ResourceManager.GetString("ETW_ENABLE_UOMCASESENSITIVITY", resourceCulture);
            }
        }

        internal static string ETW_ENABLE_UOMCASESENSITIVITY_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_ENABLE_UOMCASESENSITIVITY_RETURN", resourceCulture);
            }
        }

        internal static string ETW_EndWithCallId
        {
            get
            {
                return ResourceManager.GetString("ETW_EndWithCallId", resourceCulture);
            }
        }

        internal static string ETW_ERROR_PROCESSING_PLUGIN
        {
            get
            {
                return ResourceManager.GetString("ETW_ERROR_PROCESSING_PLUGIN", resourceCulture);
            }
        }

        internal static string ETW_EXECUTECOMMAND
        {
            get
            {
                return ResourceManager.GetString("ETW_EXECUTECOMMAND", resourceCulture);
            }
        }

        internal static string ETW_EXECUTECOMMAND_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_EXECUTECOMMAND_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// This key ends in _RETURNED, not _RETURN, and the class has no plain ETW_FILLDATASET key.
        /// ETW_GETSYSTEMVERSIONS_RETURNED further down has the same form, so a search for _RETURN
        /// partners should not assume one suffix.
        /// </summary>
        internal static string ETW_FILLDATASET_RETURNED
        {
            get
            {
                return ResourceManager.GetString("ETW_FILLDATASET_RETURNED", resourceCulture);
            }
        }

        internal static string ETW_FILLDATASETWITHCOLUMNDEFS
        {
            get
            {
                return ResourceManager.GetString("ETW_FILLDATASETWITHCOLUMNDEFS", resourceCulture);
            }
        }

        internal static string ETW_FILLDATASETWITHCOLUMNDEFS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FILLDATASETWITHCOLUMNDEFS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSES", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSES_BYGROUPID
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSES_BYGROUPID", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSES_BYGROUPID_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSES_BYGROUPID_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSES_BYTARGET
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSES_BYTARGET", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSES_BYTARGET_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSES_BYTARGET_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSES_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// Here the BEFORE_ part comes after _RETURN. The FIND keys for cases, elements, event
        /// frames and others below put BEFORE_ straight after the item name, and each property
        /// hard-codes its own form.
        /// </summary>
        internal static string ETW_FINDANALYSES_RETURN_BEFORE_CAT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSES_RETURN_BEFORE_CAT", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSES_RETURN_BEFORE_TMPL
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSES_RETURN_BEFORE_TMPL", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSIS_GROUPIDS
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSIS_GROUPIDS", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSIS_GROUPIDS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSIS_GROUPIDS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSISTEMPLATES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSISTEMPLATES", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSISTEMPLATES_BEFORE_CAT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSISTEMPLATES_BEFORE_CAT", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSISTEMPLATES_BYTARGET
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSISTEMPLATES_BYTARGET", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSISTEMPLATES_BYTARGET_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSISTEMPLATES_BYTARGET_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDANALYSISTEMPLATES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDANALYSISTEMPLATES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDCASEATTRIBUTES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCASEATTRIBUTES", resourceCulture);
            }
        }

        internal static string ETW_FINDCASEATTRIBUTES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCASEATTRIBUTES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDCASES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCASES", resourceCulture);
            }
        }

        internal static string ETW_FINDCASES_BEFORE_CAT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCASES_BEFORE_CAT", resourceCulture);
            }
        }

        internal static string ETW_FINDCASES_BEFORE_TMPL
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCASES_BEFORE_TMPL", resourceCulture);
            }
        }

        internal static string ETW_FINDCASES_BYTIME
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCASES_BYTIME", resourceCulture);
            }
        }

        internal static string ETW_FINDCASES_BYTIME_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCASES_BYTIME_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDCASES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCASES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDCHANGES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCHANGES", resourceCulture);
            }
        }

        internal static string ETW_FINDCHANGES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCHANGES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDCHANGESRID
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCHANGESRID", resourceCulture);
            }
        }

        internal static string ETW_FINDCHANGESRID_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCHANGESRID_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDCONTACTS
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCONTACTS", resourceCulture);
            }
        }

        internal static string ETW_FINDCONTACTS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDCONTACTS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDDATABASE
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDDATABASE", resourceCulture);
            }
        }

        internal static string ETW_FINDDATABASE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDDATABASE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDELEMENTATTRIBUTES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDELEMENTATTRIBUTES", resourceCulture);
            }
        }

        internal static string ETW_FINDELEMENTATTRIBUTES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDELEMENTATTRIBUTES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDELEMENTS
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDELEMENTS", resourceCulture);
            }
        }

        internal static string ETW_FINDELEMENTS_BEFORE_CAT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDELEMENTS_BEFORE_CAT", resourceCulture);
            }
        }

        internal static string ETW_FINDELEMENTS_BEFORE_TMPL
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDELEMENTS_BEFORE_TMPL", resourceCulture);
            }
        }

        internal static string ETW_FINDELEMENTS_BYATTRIBUTEVALUE
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDELEMENTS_BYATTRIBUTEVALUE", resourceCulture);
            }
        }

        internal static string ETW_FINDELEMENTS_BYATTRIBUTEVALUE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDELEMENTS_BYATTRIBUTEVALUE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDELEMENTS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDELEMENTS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDELEMENTTEMPLATES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDELEMENTTEMPLATES", resourceCulture);
            }
        }

        internal static string ETW_FINDELEMENTTEMPLATES_BEFORE_CAT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDELEMENTTEMPLATES_BEFORE_CAT", resourceCulture);
            }
        }

        internal static string ETW_FINDELEMENTTEMPLATES_BEFORE_TMPL
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDELEMENTTEMPLATES_BEFORE_TMPL", resourceCulture);
            }
        }

        internal static string ETW_FINDELEMENTTEMPLATES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDELEMENTTEMPLATES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDENUMERATIONSETS
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDENUMERATIONSETS", resourceCulture);
            }
        }

        internal static string ETW_FINDENUMERATIONSETS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDENUMERATIONSETS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDEVENTFRAMEATTRIBUTES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDEVENTFRAMEATTRIBUTES", resourceCulture);
            }
        }

        internal static string ETW_FINDEVENTFRAMEATTRIBUTES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDEVENTFRAMEATTRIBUTES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDEVENTFRAMES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDEVENTFRAMES", resourceCulture);
            }
        }

        internal static string ETW_FINDEVENTFRAMES_BEFORE_CAT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDEVENTFRAMES_BEFORE_CAT", resourceCulture);
            }
        }

        internal static string ETW_FINDEVENTFRAMES_BEFORE_TMPL
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDEVENTFRAMES_BEFORE_TMPL", resourceCulture);
            }
        }

        internal static string ETW_FINDEVENTFRAMES_BYATTRIBUTEVALUE
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDEVENTFRAMES_BYATTRIBUTEVALUE", resourceCulture);
            }
        }

        internal static string ETW_FINDEVENTFRAMES_BYATTRIBUTEVALUE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDEVENTFRAMES_BYATTRIBUTEVALUE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDEVENTFRAMES_BYTIME
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDEVENTFRAMES_BYTIME", resourceCulture);
            }
        }

        internal static string ETW_FINDEVENTFRAMES_BYTIME_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDEVENTFRAMES_BYTIME_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDEVENTFRAMES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDEVENTFRAMES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONATTRIBUTES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONATTRIBUTES", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONATTRIBUTES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONATTRIBUTES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONCONTACTTEMPLATES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONCONTACTTEMPLATES", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONCONTACTTEMPLATES_BYCONTACT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONCONTACTTEMPLATES_BYCONTACT", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONCONTACTTEMPLATES_BYCONTACT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONCONTACTTEMPLATES_BYCONTACT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONCONTACTTEMPLATES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONCONTACTTEMPLATES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONS", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONS_BEFORE_CAT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONS_BEFORE_CAT", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONS_BEFORE_TMPL
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONS_BEFORE_TMPL", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONS_BYCONTACT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONS_BYCONTACT", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONS_BYCONTACT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONS_BYCONTACT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONS_BYELEMENT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONS_BYELEMENT", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONS_BYELEMENT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONS_BYELEMENT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDNOTIFICATIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDNOTIFICATIONS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDREFERENCETYPES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDREFERENCETYPES", resourceCulture);
            }
        }

        internal static string ETW_FINDREFERENCETYPES_BEFORE_CAT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDREFERENCETYPES_BEFORE_CAT", resourceCulture);
            }
        }

        internal static string ETW_FINDREFERENCETYPES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDREFERENCETYPES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDRELATEDCONTACTS
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDRELATEDCONTACTS", resourceCulture);
            }
        }

        internal static string ETW_FINDRELATEDCONTACTS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDRELATEDCONTACTS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDSECURITYIDENTITIES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDSECURITYIDENTITIES", resourceCulture);
            }
        }

        internal static string ETW_FINDSECURITYIDENTITIES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDSECURITYIDENTITIES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDSECURITYMAPPINGS
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDSECURITYMAPPINGS", resourceCulture);
            }
        }

        internal static string ETW_FINDSECURITYMAPPINGS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDSECURITYMAPPINGS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDTABLECONNECTIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTABLECONNECTIONS", resourceCulture);
            }
        }

        internal static string ETW_FINDTABLECONNECTIONS_BEFORE_CAT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTABLECONNECTIONS_BEFORE_CAT", resourceCulture);
            }
        }

        internal static string ETW_FINDTABLECONNECTIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTABLECONNECTIONS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDTABLES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTABLES", resourceCulture);
            }
        }

        internal static string ETW_FINDTABLES_BEFORE_CAT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTABLES_BEFORE_CAT", resourceCulture);
            }
        }

        internal static string ETW_FINDTABLES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTABLES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDTRANSFERATTRIBUTES
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTRANSFERATTRIBUTES", resourceCulture);
            }
        }

        internal static string ETW_FINDTRANSFERATTRIBUTES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTRANSFERATTRIBUTES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDTRANSFERS
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTRANSFERS", resourceCulture);
            }
        }

        internal static string ETW_FINDTRANSFERS_BEFORE_CAT
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTRANSFERS_BEFORE_CAT", resourceCulture);
            }
        }

        internal static string ETW_FINDTRANSFERS_BEFORE_TMPL
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTRANSFERS_BEFORE_TMPL", resourceCulture);
            }
        }

        internal static string ETW_FINDTRANSFERS_BYTIME
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTRANSFERS_BYTIME", resourceCulture);
            }
        }

        internal static string ETW_FINDTRANSFERS_BYTIME_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTRANSFERS_BYTIME_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDTRANSFERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDTRANSFERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINDUOMS
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDUOMS", resourceCulture);
            }
        }

        internal static string ETW_FINDUOMS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FINDUOMS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_FINISH_PROCESSLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_FINISH_PROCESSLIST", resourceCulture);
            }
        }

        internal static string ETW_FINISH_RAISING_EVENTITEMS
        {
            get
            {
                return ResourceManager.GetString("ETW_FINISH_RAISING_EVENTITEMS", resourceCulture);
            }
        }

        /// <summary>
        /// Short keys such as this one, ETW_STRONG and ETW_WEAK are fetched the same way as the
        /// long ones. The result is whatever text the entry holds, and nothing here checks that it
        /// is not empty.
        /// </summary>
        internal static string ETW_FORCE
        {
            get
            {
                return ResourceManager.GetString("ETW_FORCE", resourceCulture);
            }
        }

        internal static string ETW_FULLCRAWL
        {
            get
            {
                return ResourceManager.GetString("ETW_FULLCRAWL", resourceCulture);
            }
        }

        internal static string ETW_FULLCRAWL_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_FULLCRAWL_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GET_PROXY
        {
            get
            {
                return ResourceManager.GetString("ETW_GET_PROXY", resourceCulture);
            }
        }

        internal static string ETW_GETACL
        {
            get
            {
                return ResourceManager.GetString("ETW_GETACL", resourceCulture);
            }
        }

        internal static string ETW_GETACL_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETACL_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETACLCOLLECTION
        {
            get
            {
                return ResourceManager.GetString("ETW_GETACLCOLLECTION", resourceCulture);
            }
        }

        internal static string ETW_GETACLCOLLECTION_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETACLCOLLECTION_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSES", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSESCOUNT
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSESCOUNT", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSESCOUNT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSESCOUNT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSIS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSIS", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSIS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSIS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSIS_VALUERANGE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSIS_VALUERANGE", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSIS_VALUERANGE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSIS_VALUERANGE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSIS_VALUERANGEMODE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSIS_VALUERANGEMODE", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSIS_VALUERANGEMODE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSIS_VALUERANGEMODE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSISHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSISHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSISHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSISHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSISLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSISLIST", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSISLIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSISLIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSISTEMPLATE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSISTEMPLATE", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSISTEMPLATE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSISTEMPLATE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSISTEMPLATEHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSISTEMPLATEHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSISTEMPLATEHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSISTEMPLATEHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSISTEMPLATELIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSISTEMPLATELIST", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSISTEMPLATELIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSISTEMPLATELIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSISTEMPLATES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSISTEMPLATES", resourceCulture);
            }
        }

        internal static string ETW_GETANALYSISTEMPLATES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANALYSISTEMPLATES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETANNOTATIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANNOTATIONS", resourceCulture);
            }
        }

        internal static string ETW_GETANNOTATIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETANNOTATIONS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETATTRIBUTEVALUES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETATTRIBUTEVALUES", resourceCulture);
            }
        }

        internal static string ETW_GETATTRIBUTEVALUES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETATTRIBUTEVALUES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETAUDITTRAIL
        {
            get
            {
                return ResourceManager.GetString("ETW_GETAUDITTRAIL", resourceCulture);
            }
        }

        internal static string ETW_GETAUDITTRAIL_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETAUDITTRAIL_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETAUDITTRAILDETAIL
        {
            get
            {
                return ResourceManager.GetString("ETW_GETAUDITTRAILDETAIL", resourceCulture);
            }
        }

        internal static string ETW_GETAUDITTRAILDETAIL_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETAUDITTRAILDETAIL_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETAUDITTRAILHIERARCHY
        {
            get
            {
                return ResourceManager.GetString("ETW_GETAUDITTRAILHIERARCHY", resourceCulture);
            }
        }

        internal static string ETW_GETAUDITTRAILHIERARCHY_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETAUDITTRAILHIERARCHY_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETCASE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCASE", resourceCulture);
            }
        }

        internal static string ETW_GETCASE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCASE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETCASEHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCASEHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETCASEHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCASEHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETCASELIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCASELIST", resourceCulture);
            }
        }

        internal static string ETW_GETCASELIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCASELIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETCASES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCASES", resourceCulture);
            }
        }

        internal static string ETW_GETCASES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCASES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETCATEGORIES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCATEGORIES", resourceCulture);
            }
        }

        internal static string ETW_GETCATEGORIES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCATEGORIES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETCATEGORY
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCATEGORY", resourceCulture);
            }
        }

        internal static string ETW_GETCATEGORY_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCATEGORY_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETCATEGORYLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCATEGORYLIST", resourceCulture);
            }
        }

        internal static string ETW_GETCATEGORYLIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCATEGORYLIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETCHECKOUTINFO
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCHECKOUTINFO", resourceCulture);
            }
        }

        internal static string ETW_GETCHECKOUTINFO_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCHECKOUTINFO_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// This key has a trailing 2 and no _RETURN partner. It does not share a resource entry
        /// with ETW_GETCHECKOUTINFO.
        /// </summary>
        internal static string ETW_GETCHECKOUTINFO2
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCHECKOUTINFO2", resourceCulture);
            }
        }

        internal static string ETW_GETCONTACT
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCONTACT", resourceCulture);
            }
        }

        internal static string ETW_GETCONTACT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCONTACT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETCONTACTS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCONTACTS", resourceCulture);
            }
        }

        internal static string ETW_GETCONTACTS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETCONTACTS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETDATABASE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETDATABASE", resourceCulture);
            }
        }

        internal static string ETW_GETDATABASE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETDATABASE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETDATABASELIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETDATABASELIST", resourceCulture);
            }
        }

        internal static string ETW_GETDATABASELIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETDATABASELIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETDIAGNOSTICS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETDIAGNOSTICS", resourceCulture);
            }
        }

        internal static string ETW_GETDIAGNOSTICS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETDIAGNOSTICS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENT
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENT", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTHEADERS_BYEXTPROPGUIDS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTHEADERS_BYEXTPROPGUIDS", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTHEADERS_BYEXTPROPGUIDS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTHEADERS_BYEXTPROPGUIDS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTHEADERS_BYEXTPROPSTRINGS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTHEADERS_BYEXTPROPSTRINGS", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTHEADERS_BYEXTPROPSTRINGS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTHEADERS_BYEXTPROPSTRINGS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTHEADERS_BYPATH
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTHEADERS_BYPATH", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTHEADERS_BYPATH_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTHEADERS_BYPATH_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTLIST", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTLIST_BEFORE_PARENTS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTLIST_BEFORE_PARENTS", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTLIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTLIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTPAGE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTPAGE", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTPAGE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTPAGE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTPATHS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTPATHS", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTPATHS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTPATHS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTREFERENCES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTREFERENCES", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTREFERENCES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTREFERENCES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTREFERENCETYPEIDS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTREFERENCETYPEIDS", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTREFERENCETYPEIDS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTREFERENCETYPEIDS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTREFERENCETYPEIDSHIERARCHY
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTREFERENCETYPEIDSHIERARCHY", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTREFERENCETYPEIDSHIERARCHY_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTREFERENCETYPEIDSHIERARCHY_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTS", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTTEMPLATE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTTEMPLATE", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTTEMPLATE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTTEMPLATE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTTEMPLATEHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTTEMPLATEHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTTEMPLATEHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTTEMPLATEHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTTEMPLATELIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTTEMPLATELIST", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTTEMPLATELIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTTEMPLATELIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTTEMPLATES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTTEMPLATES", resourceCulture);
            }
        }

        internal static string ETW_GETELEMENTTEMPLATES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETELEMENTTEMPLATES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETENUMERATIONSET
        {
            get
            {
                return ResourceManager.GetString("ETW_GETENUMERATIONSET", resourceCulture);
            }
        }

        internal static string ETW_GETENUMERATIONSET_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETENUMERATIONSET_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETENUMERATIONSETHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETENUMERATIONSETHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETENUMERATIONSETHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETENUMERATIONSETHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETENUMERATIONSETLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETENUMERATIONSETLIST", resourceCulture);
            }
        }

        internal static string ETW_GETENUMERATIONSETLIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETENUMERATIONSETLIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETENUMERATIONSETS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETENUMERATIONSETS", resourceCulture);
            }
        }

        internal static string ETW_GETENUMERATIONSETS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETENUMERATIONSETS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAME
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAME", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAME_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAME_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAMEHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAMEHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAMEHEADERS_BYEXTPROPGUIDS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAMEHEADERS_BYEXTPROPGUIDS", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAMEHEADERS_BYEXTPROPGUIDS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAMEHEADERS_BYEXTPROPGUIDS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAMEHEADERS_BYEXTPROPSTRINGS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAMEHEADERS_BYEXTPROPSTRINGS", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAMEHEADERS_BYEXTPROPSTRINGS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAMEHEADERS_BYEXTPROPSTRINGS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAMEHEADERS_BYPATH
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAMEHEADERS_BYPATH", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAMEHEADERS_BYPATH_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAMEHEADERS_BYPATH_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAMEHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAMEHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAMELIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAMELIST", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAMELIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAMELIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAMES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAMES", resourceCulture);
            }
        }

        internal static string ETW_GETEVENTFRAMES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETEVENTFRAMES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETFILE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETFILE", resourceCulture);
            }
        }

        internal static string ETW_GETFILE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETFILE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETFILES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETFILES", resourceCulture);
            }
        }

        internal static string ETW_GETFILES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETFILES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETLIBRARY
        {
            get
            {
                return ResourceManager.GetString("ETW_GETLIBRARY", resourceCulture);
            }
        }

        internal static string ETW_GETLIBRARY_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETLIBRARY_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETLIBRARYLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETLIBRARYLIST", resourceCulture);
            }
        }

        internal static string ETW_GETLIBRARYLIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETLIBRARYLIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETMODEL
        {
            get
            {
                return ResourceManager.GetString("ETW_GETMODEL", resourceCulture);
            }
        }

        internal static string ETW_GETMODEL_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETMODEL_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETMODELS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETMODELS", resourceCulture);
            }
        }

        internal static string ETW_GETMODELS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETMODELS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATION
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATION", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATION_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATION_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONCONTACTTEMPLATE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONCONTACTTEMPLATE", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONCONTACTTEMPLATE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONCONTACTTEMPLATE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONCONTACTTEMPLATEHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONCONTACTTEMPLATEHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONCONTACTTEMPLATEHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONCONTACTTEMPLATEHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONCONTACTTEMPLATELIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONCONTACTTEMPLATELIST", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONCONTACTTEMPLATELIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONCONTACTTEMPLATELIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONCONTACTTEMPLATES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONCONTACTTEMPLATES", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONCONTACTTEMPLATES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONCONTACTTEMPLATES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONLIST", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONLIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONLIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULE", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULEHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULEHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULEHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULEHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULES", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULESCOUNT
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULESCOUNT", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULESCOUNT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULESCOUNT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULETEMPLATE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULETEMPLATE", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULETEMPLATE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULETEMPLATE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULETEMPLATEHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULETEMPLATEHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULETEMPLATEHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULETEMPLATEHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULETEMPLATES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULETEMPLATES", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONRULETEMPLATES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONRULETEMPLATES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONS", resourceCulture);
            }
        }

        internal static string ETW_GETNOTIFICATIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETNOTIFICATIONS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETOBJECTCOUNTS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETOBJECTCOUNTS", resourceCulture);
            }
        }

        internal static string ETW_GETOBJECTCOUNTS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETOBJECTCOUNTS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETPASSWORDENCRYPTIONKEY
        {
            get
            {
                return ResourceManager.GetString("ETW_GETPASSWORDENCRYPTIONKEY", resourceCulture);
            }
        }

        internal static string ETW_GETPASSWORDENCRYPTIONKEY_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETPASSWORDENCRYPTIONKEY_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETREFERENCETYPE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETREFERENCETYPE", resourceCulture);
            }
        }

        internal static string ETW_GETREFERENCETYPE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETREFERENCETYPE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETREFERENCETYPEHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETREFERENCETYPEHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETREFERENCETYPEHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETREFERENCETYPEHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETREFERENCETYPELIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETREFERENCETYPELIST", resourceCulture);
            }
        }

        internal static string ETW_GETREFERENCETYPELIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETREFERENCETYPELIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETREFERENCETYPES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETREFERENCETYPES", resourceCulture);
            }
        }

        internal static string ETW_GETREFERENCETYPES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETREFERENCETYPES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETRESERVEDKEYS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETRESERVEDKEYS", resourceCulture);
            }
        }

        internal static string ETW_GETRESERVEDKEYS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETRESERVEDKEYS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETRPCMETRICS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETRPCMETRICS", resourceCulture);
            }
        }

        internal static string ETW_GETRPCMETRICS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETRPCMETRICS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSD
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSD", resourceCulture);
            }
        }

        internal static string ETW_GETSD_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSD_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// The trailing 2 belongs to the key, and this one has its own partner, ETW_GETSD2_RETURN,
        /// separate from ETW_GETSD_RETURN.
        /// </summary>
        internal static string ETW_GETSD2
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSD2", resourceCulture);
            }
        }

        internal static string ETW_GETSD2_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSD2_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSDCOLLECTION
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSDCOLLECTION", resourceCulture);
            }
        }

        internal static string ETW_GETSDCOLLECTION_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSDCOLLECTION_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSEARCHSOURCES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSEARCHSOURCES", resourceCulture);
            }
        }

        internal static string ETW_GETSEARCHSOURCES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSEARCHSOURCES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSEARCHSOURCESTATISTICS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSEARCHSOURCESTATISTICS", resourceCulture);
            }
        }

        internal static string ETW_GETSEARCHSOURCESTATISTICS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSEARCHSOURCESTATISTICS_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// The property name and the key string must keep this exact spelling together. Changing
        /// either one alone makes this getter return null.
        /// </summary>
        internal static string ETW_GETSEARCHSTATICTICS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSEARCHSTATICTICS", resourceCulture);
            }
        }

        internal static string ETW_GETSEARCHSTATICTICS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSEARCHSTATICTICS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYIDENTITIES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYIDENTITIES", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYIDENTITIES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYIDENTITIES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYIDENTITY
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYIDENTITY", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYIDENTITY_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYIDENTITY_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYIDENTITYLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYIDENTITYLIST", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYIDENTITYLIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYIDENTITYLIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYMAPPING
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYMAPPING", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYMAPPING_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYMAPPING_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYMAPPINGLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYMAPPINGLIST", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYMAPPINGLIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYMAPPINGLIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYMAPPINGS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYMAPPINGS", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYMAPPINGS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYMAPPINGS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYRIGHTSANDIDENTITIES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYRIGHTSANDIDENTITIES", resourceCulture);
            }
        }

        internal static string ETW_GETSECURITYRIGHTSANDIDENTITIES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSECURITYRIGHTSANDIDENTITIES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSESSIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSESSIONS", resourceCulture);
            }
        }

        internal static string ETW_GETSESSIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSESSIONS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSTATUSES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSTATUSES", resourceCulture);
            }
        }

        internal static string ETW_GETSTATUSES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSTATUSES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETSYSTEM
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSYSTEM", resourceCulture);
            }
        }

        internal static string ETW_GETSYSTEM_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSYSTEM_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// The singular and plural keys here, COMPATNUMBER and COMPATNUMBERS, and likewise
        /// VERSIONSTRING and VERSIONSTRINGS, are four separate entries.
        /// </summary>
        internal static string ETW_GETSYSTEMVERSIONS_COMPATNUMBER
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSYSTEMVERSIONS_COMPATNUMBER", resourceCulture);
            }
        }

        internal static string ETW_GETSYSTEMVERSIONS_COMPATNUMBERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSYSTEMVERSIONS_COMPATNUMBERS", resourceCulture);
            }
        }

        internal static string ETW_GETSYSTEMVERSIONS_RETURNED
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSYSTEMVERSIONS_RETURNED", resourceCulture);
            }
        }

        internal static string ETW_GETSYSTEMVERSIONS_VERSIONSTRING
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSYSTEMVERSIONS_VERSIONSTRING", resourceCulture);
            }
        }

        internal static string ETW_GETSYSTEMVERSIONS_VERSIONSTRINGS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETSYSTEMVERSIONS_VERSIONSTRINGS", resourceCulture);
            }
        }

        internal static string ETW_GETTABLE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLE", resourceCulture);
            }
        }

        internal static string ETW_GETTABLE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETTABLECONNECTION
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLECONNECTION", resourceCulture);
            }
        }

        internal static string ETW_GETTABLECONNECTION_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLECONNECTION_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETTABLECONNECTIONHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLECONNECTIONHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETTABLECONNECTIONHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLECONNECTIONHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETTABLECONNECTIONLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLECONNECTIONLIST", resourceCulture);
            }
        }

        internal static string ETW_GETTABLECONNECTIONLIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLECONNECTIONLIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETTABLECONNECTIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLECONNECTIONS", resourceCulture);
            }
        }

        internal static string ETW_GETTABLECONNECTIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLECONNECTIONS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETTABLEHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLEHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETTABLEHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLEHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETTABLELIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLELIST", resourceCulture);
            }
        }

        internal static string ETW_GETTABLELIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLELIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETTABLES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLES", resourceCulture);
            }
        }

        internal static string ETW_GETTABLES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTABLES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETTRANSFER
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTRANSFER", resourceCulture);
            }
        }

        internal static string ETW_GETTRANSFER_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTRANSFER_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETTRANSFERHEADERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTRANSFERHEADERS", resourceCulture);
            }
        }

        internal static string ETW_GETTRANSFERHEADERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTRANSFERHEADERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETTRANSFERLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTRANSFERLIST", resourceCulture);
            }
        }

        internal static string ETW_GETTRANSFERLIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTRANSFERLIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETTRANSFERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTRANSFERS", resourceCulture);
            }
        }

        internal static string ETW_GETTRANSFERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTRANSFERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETTRUSTEDPROVIDERS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTRUSTEDPROVIDERS", resourceCulture);
            }
        }

        internal static string ETW_GETTRUSTEDPROVIDERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETTRUSTEDPROVIDERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETUOMDATABASE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETUOMDATABASE", resourceCulture);
            }
        }

        internal static string ETW_GETUOMDATABASE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETUOMDATABASE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETUSERTABLE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETUSERTABLE", resourceCulture);
            }
        }

        internal static string ETW_GETUSERTABLE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETUSERTABLE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETVALUE
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVALUE", resourceCulture);
            }
        }

        internal static string ETW_GETVALUE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVALUE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETVALUES
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVALUES", resourceCulture);
            }
        }

        internal static string ETW_GETVALUES_ITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVALUES_ITEM", resourceCulture);
            }
        }

        internal static string ETW_GETVALUES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVALUES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETVERSIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVERSIONS", resourceCulture);
            }
        }

        internal static string ETW_GETVERSIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVERSIONS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETVIEW
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVIEW", resourceCulture);
            }
        }

        internal static string ETW_GETVIEW_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVIEW_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETVIEWLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVIEWLIST", resourceCulture);
            }
        }

        internal static string ETW_GETVIEWLIST_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVIEWLIST_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GETVIEWS
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVIEWS", resourceCulture);
            }
        }

        internal static string ETW_GETVIEWS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_GETVIEWS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_GROUPS
        {
            get
            {
                return ResourceManager.GetString("ETW_GROUPS", resourceCulture);
            }
        }

        internal static string ETW_INNEREXCEPTION
        {
            get
            {
                return ResourceManager.GetString("ETW_INNEREXCEPTION", resourceCulture);
            }
        }

        internal static string ETW_INVALID_PLUGINVERIFY
        {
            get
            {
                return ResourceManager.GetString("ETW_INVALID_PLUGINVERIFY", resourceCulture);
            }
        }

        internal static string ETW_ISAUDITTRAILENABLED
        {
            get
            {
                return ResourceManager.GetString("ETW_ISAUDITTRAILENABLED", resourceCulture);
            }
        }

        internal static string ETW_ISAUDITTRAILENABLED_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_ISAUDITTRAILENABLED_RETURN", resourceCulture);
            }
        }

        /// <summary>
        /// The singular ETW_LOAD_TIMEZONEADJMENT differs from the three ETW_LOAD_TIMEZONEADJMENTS_
        /// keys below by the S before the underscore. The numbered FINISH1 and FINISH2 keys are
        /// also distinct from each other.
        /// </summary>
        internal static string ETW_LOAD_TIMEZONEADJMENT
        {
            get
            {
                return ResourceManager.GetString("ETW_LOAD_TIMEZONEADJMENT", resourceCulture);
            }
        }

        internal static string ETW_LOAD_TIMEZONEADJMENTS_FINISH1
        {
            get
            {
                return ResourceManager.GetString("ETW_LOAD_TIMEZONEADJMENTS_FINISH1", resourceCulture);
            }
        }

        internal static string ETW_LOAD_TIMEZONEADJMENTS_FINISH2
        {
            get
            {
                return ResourceManager.GetString("ETW_LOAD_TIMEZONEADJMENTS_FINISH2", resourceCulture);
            }
        }

        internal static string ETW_LOAD_TIMEZONEADJMENTS_START
        {
            get
            {
                return ResourceManager.GetString("ETW_LOAD_TIMEZONEADJMENTS_START", resourceCulture);
            }
        }

        internal static string ETW_LOADED_VERSIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_LOADED_VERSIONS", resourceCulture);
            }
        }

        internal static string ETW_LOADELEMENTATTRIBUTES
        {
            get
            {
                return ResourceManager.GetString("ETW_LOADELEMENTATTRIBUTES", resourceCulture);
            }
        }

        internal static string ETW_LOADELEMENTATTRIBUTES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_LOADELEMENTATTRIBUTES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_LOADELEMENTREFERENCES
        {
            get
            {
                return ResourceManager.GetString("ETW_LOADELEMENTREFERENCES", resourceCulture);
            }
        }

        internal static string ETW_LOADELEMENTREFERENCES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_LOADELEMENTREFERENCES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_LOADEVENTFRAMEREFERENCES
        {
            get
            {
                return ResourceManager.GetString("ETW_LOADEVENTFRAMEREFERENCES", resourceCulture);
            }
        }

        internal static string ETW_LOADEVENTFRAMEREFERENCES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_LOADEVENTFRAMEREFERENCES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_LOADING_COLLECTION
        {
            get
            {
                return ResourceManager.GetString("ETW_LOADING_COLLECTION", resourceCulture);
            }
        }

        internal static string ETW_LOADING_OBJECT
        {
            get
            {
                return ResourceManager.GetString("ETW_LOADING_OBJECT", resourceCulture);
            }
        }

        /// <summary>
        /// The ETW_MDA_ keys use mixed case with underscores between their parts. The match is
        /// exact and case-sensitive, and each variant suffix, such as _WithAttrList, _Async or
        /// _ByCount, names a separate entry.
        /// </summary>
        internal static string ETW_MDA_Event_GetAnnotation
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Event_GetAnnotation", resourceCulture);
            }
        }

        internal static string ETW_MDA_Event_Write
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Event_Write", resourceCulture);
            }
        }

        internal static string ETW_MDA_Events_GetAnnotation
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Events_GetAnnotation", resourceCulture);
            }
        }

        internal static string ETW_MDA_Events_Write
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Events_Write", resourceCulture);
            }
        }

        internal static string ETW_MDA_Events_Write_Async
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Events_Write_Async", resourceCulture);
            }
        }

        internal static string ETW_MDA_Events_WriteBuffer
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Events_WriteBuffer", resourceCulture);
            }
        }

        internal static string ETW_MDA_Events_WriteBuffer_Async
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Events_WriteBuffer_Async", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_CreateStream
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_CreateStream", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_CreateStream_WithAttrList
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_CreateStream_WithAttrList", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_DeleteStream
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_DeleteStream", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetAllAttributes
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetAllAttributes", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetAttributes_WithAttrList
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetAttributes_WithAttrList", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetCurrentEvent
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetCurrentEvent", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetEndOfStreamEvent
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetEndOfStreamEvent", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetEvent
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetEvent", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetEvents
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetEvents", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetEvents_AtTimes_WithMode
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetEvents_AtTimes_WithMode", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetEvents_ByCount
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetEvents_ByCount", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetEvents_ByTimes
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetEvents_ByTimes", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetFilteredEvents
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetFilteredEvents", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetFilteredEvents_ByCount
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetFilteredEvents_ByCount", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetFilteredEvents_ByTimes
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetFilteredEvents_ByTimes", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetFilteredInterpolatedEvents
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetFilteredInterpolatedEvents", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetFilteredSummary
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetFilteredSummary", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetFilteredSummary_WithFilterTimesAndIntervals
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetFilteredSummary_WithFilterTimesAndIntervals", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetInterpolatedEvents
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetInterpolatedEvents", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetPlotEvents
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetPlotEvents", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_GetSummary
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_GetSummary", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_NewStream_WithId
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_NewStream_WithId", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_NewStream_WithName
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_NewStream_WithName", resourceCulture);
            }
        }

        internal static string ETW_MDA_Stream_SetAttributes
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_Stream_SetAttributes", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamDirectory_FindStreamIds_WithStreamQueryList
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamDirectory_FindStreamIds_WithStreamQueryList", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamDirectory_FindStreams_WithNameFilter
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamDirectory_FindStreams_WithNameFilter", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamDirectory_FindStreams_WithNameFilterAndSourceFilter
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamDirectory_FindStreams_WithNameFilterAndSourceFilter", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamDirectory_FindStreams_WithStreamQuery
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamDirectory_FindStreams_WithStreamQuery", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamDirectory_FindStreams_WithStreamQueryList
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamDirectory_FindStreams_WithStreamQueryList", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamDirectory_GetStreams
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamDirectory_GetStreams", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_CreateStreams
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_CreateStreams", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_CreateStreams_WithAttrList
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_CreateStreams_WithAttrList", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_CreateStreams_WithNamesAndAttrList
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_CreateStreams_WithNamesAndAttrList", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_DeleteStreams
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_DeleteStreams", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_EditStreams
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_EditStreams", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetArchiveEvent
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetArchiveEvent", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetArchiveEvents_AtTimes_WithMode
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetArchiveEvents_AtTimes_WithMode", resourceCulture);
            }
        }

        /// <summary>
        /// This key differs from ETW_MDA_StreamList_GetArchiveEvents_AtTimes_WithMode above only by
        /// the final s. The two are separate entries.
        /// </summary>
        internal static string ETW_MDA_StreamList_GetArchiveEvents_AtTimes_WithModes
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetArchiveEvents_AtTimes_WithModes", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetAttributes
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetAttributes", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetAttributes_WithAttrList
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetAttributes_WithAttrList", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetCompressedEvents
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetCompressedEvents", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetCompressedEventsByCount
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetCompressedEventsByCount", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetCurrentEvent
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetCurrentEvent", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetEndOfStreamEvent
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetEndOfStreamEvent", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetFilteredCompressedEvents
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetFilteredCompressedEvents", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetFilteredCompressedEventsByCount
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetFilteredCompressedEventsByCount", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetFilteredInterpolatedEvents
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetFilteredInterpolatedEvents", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetFilteredSummaries
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetFilteredSummaries", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetFilteredSummaries_WithFilterTimesAndIntervals
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetFilteredSummaries_WithFilterTimesAndIntervals", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetFilteredTimedEvents
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetFilteredTimedEvents", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetInterpolatedEvents
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetInterpolatedEvents", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetPlotEvents
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetPlotEvents", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetSummaries
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetSummaries", resourceCulture);
            }
        }

        internal static string ETW_MDA_StreamList_GetTimedEvents
        {
            get
            {
                return ResourceManager.GetString("ETW_MDA_StreamList_GetTimedEvents", resourceCulture);
            }
        }

        internal static string ETW_MOVED_PAGE
        {
            get
            {
                return ResourceManager.GetString("ETW_MOVED_PAGE", resourceCulture);
            }
        }

        internal static string ETW_MOVEDALL_PAGE
        {
            get
            {
                return ResourceManager.GetString("ETW_MOVEDALL_PAGE", resourceCulture);
            }
        }

        internal static string ETW_OM_CLEARED
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_CLEARED", resourceCulture);
            }
        }

        internal static string ETW_OM_DUMP_ALL_TABLES
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_DUMP_ALL_TABLES", resourceCulture);
            }
        }

        internal static string ETW_OM_DUMP_TABLE
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_DUMP_TABLE", resourceCulture);
            }
        }

        internal static string ETW_OM_END_UPDATE_CHECKOUTINFO
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_END_UPDATE_CHECKOUTINFO", resourceCulture);
            }
        }

        internal static string ETW_OM_END_UPDATE_VERSIONABLE
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_END_UPDATE_VERSIONABLE", resourceCulture);
            }
        }

        internal static string ETW_OM_FINISH_CLEANUP
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_FINISH_CLEANUP", resourceCulture);
            }
        }

        internal static string ETW_OM_OBJECT_DELETED
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_OBJECT_DELETED", resourceCulture);
            }
        }

        /// <summary>
        /// ETW_OM_OBJECT_MSG and ETW_OM_OBJECT_PREFIX are separate strings. Nothing here joins
        /// them, so any combining is done by the caller.
        /// </summary>
        internal static string ETW_OM_OBJECT_MSG
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_OBJECT_MSG", resourceCulture);
            }
        }

        internal static string ETW_OM_OBJECT_PREFIX
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_OBJECT_PREFIX", resourceCulture);
            }
        }

        internal static string ETW_OM_START_CLEANUP
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_START_CLEANUP", resourceCulture);
            }
        }

        internal static string ETW_OM_START_UPDATE_CHECKOUTINFO
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_START_UPDATE_CHECKOUTINFO", resourceCulture);
            }
        }

        internal static string ETW_OM_START_UPDATE_VERSIONABLE
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_START_UPDATE_VERSIONABLE", resourceCulture);
            }
        }

        internal static string ETW_OM_UPDATEID
        {
            get
            {
                return ResourceManager.GetString("ETW_OM_UPDATEID", resourceCulture);
            }
        }

        internal static string ETW_OVERRIDE_VERSIONID
        {
            get
            {
                return ResourceManager.GetString("ETW_OVERRIDE_VERSIONID", resourceCulture);
            }
        }

        internal static string ETW_PICONNECTFAILED_EVENT
        {
            get
            {
                return ResourceManager.GetString("ETW_PICONNECTFAILED_EVENT", resourceCulture);
            }
        }

        /// <summary>
        /// The ETW_PIDirectory_ keys are mixed case and are matched exactly like the others. Each
        /// operation name after the second underscore is its own entry.
        /// </summary>
        internal static string ETW_PIDirectory_AddAlias
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_AddAlias", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_AddConnection
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_AddConnection", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_DowngradeFromCollective
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_DowngradeFromCollective", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_GetAliases
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_GetAliases", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_GetConnection
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_GetConnection", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_GetService
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_GetService", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_OverridePath
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_OverridePath", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_RemoveAlias
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_RemoveAlias", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_RemoveConnection
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_RemoveConnection", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_UpdateAlias
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_UpdateAlias", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_UpdateCollective
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_UpdateCollective", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_UpdateConnection
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_UpdateConnection", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_UpdateDefaultServer
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_UpdateDefaultServer", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_UpdateService
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_UpdateService", resourceCulture);
            }
        }

        internal static string ETW_PIDirectory_UpgradeToCollective
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectory_UpgradeToCollective", resourceCulture);
            }
        }

        internal static string ETW_PIDirectoryProvider_GetConnectionTable
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectoryProvider_GetConnectionTable", resourceCulture);
            }
        }

        internal static string ETW_PIDirectoryProvider_GetDomainTable
        {
            get
            {
                return ResourceManager.GetString("ETW_PIDirectoryProvider_GetDomainTable", resourceCulture);
            }
        }

        internal static string ETW_PIPointQuery_EvaluateObject_TypeNotSupported
        {
            get
            {
                return ResourceManager.GetString("ETW_PIPointQuery_EvaluateObject_TypeNotSupported", resourceCulture);
            }
        }

        /// <summary>
        /// These ETW_PISYSTEM_CACHE_ keys parallel the ETW_OM_ names above (START_CLEANUP,
        /// FINISH_CLEANUP, OBJECT_MSG), but they are distinct entries. Editing one set of texts
        /// leaves the other untouched.
        /// </summary>
        internal static string ETW_PISYSTEM_CACHE_CLEANUP_OBJECT
        {
            get
            {
                return ResourceManager.GetString("ETW_PISYSTEM_CACHE_CLEANUP_OBJECT", resourceCulture);
            }
        }

        internal static string ETW_PISYSTEM_CACHE_CLEARED
        {
            get
            {
                return ResourceManager.GetString("ETW_PISYSTEM_CACHE_CLEARED", resourceCulture);
            }
        }

        internal static string ETW_PISYSTEM_CACHE_DUMP
        {
            get
            {
                return ResourceManager.GetString("ETW_PISYSTEM_CACHE_DUMP", resourceCulture);
            }
        }

        internal static string ETW_PISYSTEM_CACHE_DUMP_OBJECT
        {
            get
            {
                return ResourceManager.GetString("ETW_PISYSTEM_CACHE_DUMP_OBJECT", resourceCulture);
            }
        }

        internal static string ETW_PISYSTEM_CACHE_FINISH_CLEANUP
        {
            get
            {
                return ResourceManager.GetString("ETW_PISYSTEM_CACHE_FINISH_CLEANUP", resourceCulture);
            }
        }

        internal static string ETW_PISYSTEM_CACHE_OBJECT_MSG
        {
            get
            {
                return ResourceManager.GetString("ETW_PISYSTEM_CACHE_OBJECT_MSG", resourceCulture);
            }
        }

        internal static string ETW_PISYSTEM_CACHE_START_CLEANUP
        {
            get
            {
                return ResourceManager.GetString("ETW_PISYSTEM_CACHE_START_CLEANUP", resourceCulture);
            }
        }

        internal static string ETW_PISYSTEM_CHECKINLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_PISYSTEM_CHECKINLIST", resourceCulture);
            }
        }

        internal static string ETW_PLUGIN_SATELLITE_NOT_FOUND
        {
            get
            {
                return ResourceManager.GetString("ETW_PLUGIN_SATELLITE_NOT_FOUND", resourceCulture);
            }
        }

        internal static string ETW_PROCESS_DATABASE_CHANGES
        {
            get
            {
                return ResourceManager.GetString("ETW_PROCESS_DATABASE_CHANGES", resourceCulture);
            }
        }

        internal static string ETW_PROCESS_SYSTEM_CHANGES
        {
            get
            {
                return ResourceManager.GetString("ETW_PROCESS_SYSTEM_CHANGES", resourceCulture);
            }
        }

        internal static string ETW_PROCESS_SYSTEM_CHANGES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_PROCESS_SYSTEM_CHANGES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_PUBLISHCASE
        {
            get
            {
                return ResourceManager.GetString("ETW_PUBLISHCASE", resourceCulture);
            }
        }

        internal static string ETW_QUERYDATABASE
        {
            get
            {
                return ResourceManager.GetString("ETW_QUERYDATABASE", resourceCulture);
            }
        }

        internal static string ETW_QUERYDATABASE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_QUERYDATABASE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_QUERYDATABASEASYNC
        {
            get
            {
                return ResourceManager.GetString("ETW_QUERYDATABASEASYNC", resourceCulture);
            }
        }

        internal static string ETW_QUERYDATABASEASYNC_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_QUERYDATABASEASYNC_RETURN", resourceCulture);
            }
        }

        internal static string ETW_RAISE_EVENTITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_RAISE_EVENTITEM", resourceCulture);
            }
        }

        internal static string ETW_RAISE_PISYSTEMS_EVENT
        {
            get
            {
                return ResourceManager.GetString("ETW_RAISE_PISYSTEMS_EVENT", resourceCulture);
            }
        }

        internal static string ETW_REBUILDPATHCACHE
        {
            get
            {
                return ResourceManager.GetString("ETW_REBUILDPATHCACHE", resourceCulture);
            }
        }

        internal static string ETW_REBUILDPATHCACHE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_REBUILDPATHCACHE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_REFERENCE_INFORMATION
        {
            get
            {
                return ResourceManager.GetString("ETW_REFERENCE_INFORMATION", resourceCulture);
            }
        }

        internal static string ETW_REFRESH_REQUIRED
        {
            get
            {
                return ResourceManager.GetString("ETW_REFRESH_REQUIRED", resourceCulture);
            }
        }

        internal static string ETW_REINDEX
        {
            get
            {
                return ResourceManager.GetString("ETW_REINDEX", resourceCulture);
            }
        }

        internal static string ETW_REINDEX_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_REINDEX_RETURN", resourceCulture);
            }
        }

        internal static string ETW_REINITIALIZE_SUBSCRIBER
        {
            get
            {
                return ResourceManager.GetString("ETW_REINITIALIZE_SUBSCRIBER", resourceCulture);
            }
        }

        internal static string ETW_REINITIALIZE_SUBSCRIBER_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_REINITIALIZE_SUBSCRIBER_RETURN", resourceCulture);
            }
        }

        internal static string ETW_REMOTE_APPLYCHANGES_COLLECTIVE
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOTE_APPLYCHANGES_COLLECTIVE", resourceCulture);
            }
        }

        internal static string ETW_REMOVE_BAD_PROXY
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVE_BAD_PROXY", resourceCulture);
            }
        }

        internal static string ETW_REMOVE_CHECKEDOUTITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVE_CHECKEDOUTITEM", resourceCulture);
            }
        }

        internal static string ETW_REMOVE_CHECKOUTINFO
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVE_CHECKOUTINFO", resourceCulture);
            }
        }

        internal static string ETW_REMOVE_DELETE_CHECKOUTINFO
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVE_DELETE_CHECKOUTINFO", resourceCulture);
            }
        }

        internal static string ETW_REMOVE_MODIFIED_ANNOTATION
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVE_MODIFIED_ANNOTATION", resourceCulture);
            }
        }

        internal static string ETW_REMOVE_MODIFIED_ANNOTATION_ALL
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVE_MODIFIED_ANNOTATION_ALL", resourceCulture);
            }
        }

        internal static string ETW_REMOVE_MODIFIED_OBJECT
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVE_MODIFIED_OBJECT", resourceCulture);
            }
        }

        internal static string ETW_REMOVE_TRUSTEDPROVIDER
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVE_TRUSTEDPROVIDER", resourceCulture);
            }
        }

        internal static string ETW_REMOVE_TRUSTEDPROVIDER_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVE_TRUSTEDPROVIDER_RETURN", resourceCulture);
            }
        }

        internal static string ETW_REMOVEASSEMBLY
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVEASSEMBLY", resourceCulture);
            }
        }

        internal static string ETW_REMOVED_FROMPAGE
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVED_FROMPAGE", resourceCulture);
            }
        }

        internal static string ETW_REMOVED_PAGE
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVED_PAGE", resourceCulture);
            }
        }

        internal static string ETW_REMOVEDALL_PAGE
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVEDALL_PAGE", resourceCulture);
            }
        }

        internal static string ETW_REMOVEDATABASE
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVEDATABASE", resourceCulture);
            }
        }

        internal static string ETW_REMOVELIBRARY
        {
            get
            {
                return ResourceManager.GetString("ETW_REMOVELIBRARY", resourceCulture);
            }
        }

        internal static string ETW_REPLACE_EVENTITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_REPLACE_EVENTITEM", resourceCulture);
            }
        }

        internal static string ETW_REPLACED_PREV_VERSION
        {
            get
            {
                return ResourceManager.GetString("ETW_REPLACED_PREV_VERSION", resourceCulture);
            }
        }

        internal static string ETW_REPORTCOLLECTIVESTATUSDETAILS
        {
            get
            {
                return ResourceManager.GetString("ETW_REPORTCOLLECTIVESTATUSDETAILS", resourceCulture);
            }
        }

        internal static string ETW_REPORTCOLLECTIVESTATUSDETAILS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_REPORTCOLLECTIVESTATUSDETAILS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_REPORTSERVERSTATUS
        {
            get
            {
                return ResourceManager.GetString("ETW_REPORTSERVERSTATUS", resourceCulture);
            }
        }

        internal static string ETW_REPORTSERVERSTATUS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_REPORTSERVERSTATUS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_RESERVENAME
        {
            get
            {
                return ResourceManager.GetString("ETW_RESERVENAME", resourceCulture);
            }
        }

        internal static string ETW_RETURN_PROXY
        {
            get
            {
                return ResourceManager.GetString("ETW_RETURN_PROXY", resourceCulture);
            }
        }

        internal static string ETW_SAVE_NOTIFICATIONRULE
        {
            get
            {
                return ResourceManager.GetString("ETW_SAVE_NOTIFICATIONRULE", resourceCulture);
            }
        }

        internal static string ETW_SAVE_NOTIFICATIONRULE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SAVE_NOTIFICATIONRULE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SAVE_NOTIFICATIONRULETEMPLATE
        {
            get
            {
                return ResourceManager.GetString("ETW_SAVE_NOTIFICATIONRULETEMPLATE", resourceCulture);
            }
        }

        internal static string ETW_SAVE_NOTIFICATIONRULETEMPLATE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SAVE_NOTIFICATIONRULETEMPLATE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SAVEANNOTATIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_SAVEANNOTATIONS", resourceCulture);
            }
        }

        internal static string ETW_SAVEANNOTATIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SAVEANNOTATIONS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCH
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCH", resourceCulture);
            }
        }

        internal static string ETW_SEARCH_FIELD_TOKENS
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCH_FIELD_TOKENS", resourceCulture);
            }
        }

        internal static string ETW_SEARCH_NOCAPTUREDVALUE_IDS
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCH_NOCAPTUREDVALUE_IDS", resourceCulture);
            }
        }

        internal static string ETW_SEARCH_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCH_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHANALYSES
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHANALYSES", resourceCulture);
            }
        }

        internal static string ETW_SEARCHANALYSES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHANALYSES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHANALYSISTEMPLATES
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHANALYSISTEMPLATES", resourceCulture);
            }
        }

        internal static string ETW_SEARCHANALYSISTEMPLATES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHANALYSISTEMPLATES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHATTRIBUTES
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHATTRIBUTES", resourceCulture);
            }
        }

        internal static string ETW_SEARCHATTRIBUTES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHATTRIBUTES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHCASES
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHCASES", resourceCulture);
            }
        }

        internal static string ETW_SEARCHCASES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHCASES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHELEMENTS
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHELEMENTS", resourceCulture);
            }
        }

        internal static string ETW_SEARCHELEMENTS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHELEMENTS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHEVENTFRAMES
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHEVENTFRAMES", resourceCulture);
            }
        }

        internal static string ETW_SEARCHEVENTFRAMES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHEVENTFRAMES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHEVENTFRAMESFULLLOAD
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHEVENTFRAMESFULLLOAD", resourceCulture);
            }
        }

        internal static string ETW_SEARCHEVENTFRAMESFULLLOAD_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHEVENTFRAMESFULLLOAD_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHNOTIFICATIONCONTACTTEMPLATES
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHNOTIFICATIONCONTACTTEMPLATES", resourceCulture);
            }
        }

        internal static string ETW_SEARCHNOTIFICATIONCONTACTTEMPLATES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHNOTIFICATIONCONTACTTEMPLATES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHNOTIFICATIONRULES
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHNOTIFICATIONRULES", resourceCulture);
            }
        }

        internal static string ETW_SEARCHNOTIFICATIONRULES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHNOTIFICATIONRULES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHNOTIFICATIONRULETEMPLATES
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHNOTIFICATIONRULETEMPLATES", resourceCulture);
            }
        }

        internal static string ETW_SEARCHNOTIFICATIONRULETEMPLATES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHNOTIFICATIONRULETEMPLATES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHOBJECTFIELDS
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHOBJECTFIELDS", resourceCulture);
            }
        }

        internal static string ETW_SEARCHOBJECTFIELDS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHOBJECTFIELDS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHOBJECTIDS
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHOBJECTIDS", resourceCulture);
            }
        }

        internal static string ETW_SEARCHOBJECTIDS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHOBJECTIDS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHREFRESH
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHREFRESH", resourceCulture);
            }
        }

        internal static string ETW_SEARCHREFRESH_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHREFRESH_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHTOTALCOUNT
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHTOTALCOUNT", resourceCulture);
            }
        }

        internal static string ETW_SEARCHTOTALCOUNT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHTOTALCOUNT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SEARCHTRANSFERS
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHTRANSFERS", resourceCulture);
            }
        }

        internal static string ETW_SEARCHTRANSFERS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SEARCHTRANSFERS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SECURITYIDENTITIES
        {
            get
            {
                return ResourceManager.GetString("ETW_SECURITYIDENTITIES", resourceCulture);
            }
        }

        internal static string ETW_SECURITYIDS
        {
            get
            {
                return ResourceManager.GetString("ETW_SECURITYIDS", resourceCulture);
            }
        }

        internal static string ETW_SECURITYRIGHTS
        {
            get
            {
                return ResourceManager.GetString("ETW_SECURITYRIGHTS", resourceCulture);
            }
        }

        internal static string ETW_SET_AD_PROPERTIES
        {
            get
            {
                return ResourceManager.GetString("ETW_SET_AD_PROPERTIES", resourceCulture);
            }
        }

        internal static string ETW_SET_DEFAULT_DATABASE
        {
            get
            {
                return ResourceManager.GetString("ETW_SET_DEFAULT_DATABASE", resourceCulture);
            }
        }

        internal static string ETW_SET_DELIVERY_FORMATS
        {
            get
            {
                return ResourceManager.GetString("ETW_SET_DELIVERY_FORMATS", resourceCulture);
            }
        }

        internal static string ETW_SET_DESCRIPTION_SYSTEM
        {
            get
            {
                return ResourceManager.GetString("ETW_SET_DESCRIPTION_SYSTEM", resourceCulture);
            }
        }

        internal static string ETW_SET_EXTENDED_PROPERTIES
        {
            get
            {
                return ResourceManager.GetString("ETW_SET_EXTENDED_PROPERTIES", resourceCulture);
            }
        }

        internal static string ETW_SET_FILEOPTIONS
        {
            get
            {
                return ResourceManager.GetString("ETW_SET_FILEOPTIONS", resourceCulture);
            }
        }

        internal static string ETW_SET_FILEOPTIONS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SET_FILEOPTIONS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SET_NAME_SYSTEM
        {
            get
            {
                return ResourceManager.GetString("ETW_SET_NAME_SYSTEM", resourceCulture);
            }
        }

        internal static string ETW_SET_QUERYDATE
        {
            get
            {
                return ResourceManager.GetString("ETW_SET_QUERYDATE", resourceCulture);
            }
        }

        internal static string ETW_SETACKNOWLEDGEMENT
        {
            get
            {
                return ResourceManager.GetString("ETW_SETACKNOWLEDGEMENT", resourceCulture);
            }
        }

        internal static string ETW_SETACKNOWLEDGEMENT_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SETACKNOWLEDGEMENT_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SETADACCOUNT
        {
            get
            {
                return ResourceManager.GetString("ETW_SETADACCOUNT", resourceCulture);
            }
        }

        internal static string ETW_SETDATABASEDESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("ETW_SETDATABASEDESCRIPTION", resourceCulture);
            }
        }

        internal static string ETW_SETDATABASEEXTENDEDPROPERTIES
        {
            get
            {
                return ResourceManager.GetString("ETW_SETDATABASEEXTENDEDPROPERTIES", resourceCulture);
            }
        }

        internal static string ETW_SETDATABASENAME
        {
            get
            {
                return ResourceManager.GetString("ETW_SETDATABASENAME", resourceCulture);
            }
        }

        internal static string ETW_SETDISPLAYUOMGROUP
        {
            get
            {
                return ResourceManager.GetString("ETW_SETDISPLAYUOMGROUP", resourceCulture);
            }
        }

        internal static string ETW_SETDISPLAYUOMGROUP_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SETDISPLAYUOMGROUP_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SETDRS
        {
            get
            {
                return ResourceManager.GetString("ETW_SETDRS", resourceCulture);
            }
        }

        internal static string ETW_SETID
        {
            get
            {
                return ResourceManager.GetString("ETW_SETID", resourceCulture);
            }
        }

        internal static string ETW_SETID_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SETID_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SETLIBRARYDESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("ETW_SETLIBRARYDESCRIPTION", resourceCulture);
            }
        }

        internal static string ETW_SETLIBRARYNAME
        {
            get
            {
                return ResourceManager.GetString("ETW_SETLIBRARYNAME", resourceCulture);
            }
        }

        internal static string ETW_SETOWNER
        {
            get
            {
                return ResourceManager.GetString("ETW_SETOWNER", resourceCulture);
            }
        }

        internal static string ETW_SETOWNER_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SETOWNER_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SETPLUGINVERIFYLEVEL
        {
            get
            {
                return ResourceManager.GetString("ETW_SETPLUGINVERIFYLEVEL", resourceCulture);
            }
        }

        internal static string ETW_SETPLUGINVERIFYLEVEL_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SETPLUGINVERIFYLEVEL_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SETSD
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSD", resourceCulture);
            }
        }

        internal static string ETW_SETSD_ALL
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSD_ALL", resourceCulture);
            }
        }

        internal static string ETW_SETSD_ALL_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSD_ALL_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SETSD_BULK
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSD_BULK", resourceCulture);
            }
        }

        internal static string ETW_SETSD_BULK_ITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSD_BULK_ITEM", resourceCulture);
            }
        }

        internal static string ETW_SETSD_BULK_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSD_BULK_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SETSD_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSD_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SETSTATUSES
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSTATUSES", resourceCulture);
            }
        }

        internal static string ETW_SETSTATUSES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSTATUSES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SETSTATUSON
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSTATUSON", resourceCulture);
            }
        }

        internal static string ETW_SETSTATUSON_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSTATUSON_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SETSTATUSONNOTIFICATIONRULES
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSTATUSONNOTIFICATIONRULES", resourceCulture);
            }
        }

        internal static string ETW_SETSTATUSONNOTIFICATIONRULES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_SETSTATUSONNOTIFICATIONRULES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_SETVALUE
        {
            get
            {
                return ResourceManager.GetString("ETW_SETVALUE", resourceCulture);
            }
        }

        internal static string ETW_SETVALUES
        {
            get
            {
                return ResourceManager.GetString("ETW_SETVALUES", resourceCulture);
            }
        }

        /// <summary>
        /// ETW_SETVALUES_ has one key for each of DELETEDVALUE, DOUBLE, GUID, INT, STRING and
        /// VALUE, plus _ITEM. Nothing here chooses among them by value type, so the caller picks
        /// the property.
        /// </summary>
        internal static string ETW_SETVALUES_DELETEDVALUE
        {
            get
            {
                return ResourceManager.GetString("ETW_SETVALUES_DELETEDVALUE", resourceCulture);
            }
        }

        internal static string ETW_SETVALUES_DOUBLE
        {
            get
            {
                return ResourceManager.GetString("ETW_SETVALUES_DOUBLE", resourceCulture);
            }
        }

        internal static string ETW_SETVALUES_GUID
        {
            get
            {
                return ResourceManager.GetString("ETW_SETVALUES_GUID", resourceCulture);
            }
        }

        internal static string ETW_SETVALUES_INT
        {
            get
            {
                return ResourceManager.GetString("ETW_SETVALUES_INT", resourceCulture);
            }
        }

        internal static string ETW_SETVALUES_ITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_SETVALUES_ITEM", resourceCulture);
            }
        }

        internal static string ETW_SETVALUES_STRING
        {
            get
            {
                return ResourceManager.GetString("ETW_SETVALUES_STRING", resourceCulture);
            }
        }

        internal static string ETW_SETVALUES_VALUE
        {
            get
            {
                return ResourceManager.GetString("ETW_SETVALUES_VALUE", resourceCulture);
            }
        }

        internal static string ETW_SKIP_EVENTITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_SKIP_EVENTITEM", resourceCulture);
            }
        }

        internal static string ETW_START_PROCESSLIST
        {
            get
            {
                return ResourceManager.GetString("ETW_START_PROCESSLIST", resourceCulture);
            }
        }

        internal static string ETW_START_PUBLISH
        {
            get
            {
                return ResourceManager.GetString("ETW_START_PUBLISH", resourceCulture);
            }
        }

        internal static string ETW_START_PUBLISH_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_START_PUBLISH_RETURN", resourceCulture);
            }
        }

        internal static string ETW_START_RAISING_EVENTITEMS
        {
            get
            {
                return ResourceManager.GetString("ETW_START_RAISING_EVENTITEMS", resourceCulture);
            }
        }

        internal static string ETW_START_SUBSCRIBE
        {
            get
            {
                return ResourceManager.GetString("ETW_START_SUBSCRIBE", resourceCulture);
            }
        }

        internal static string ETW_START_SUBSCRIBE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_START_SUBSCRIBE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_STOP_PUBLISH
        {
            get
            {
                return ResourceManager.GetString("ETW_STOP_PUBLISH", resourceCulture);
            }
        }

        internal static string ETW_STOP_PUBLISH_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_STOP_PUBLISH_RETURN", resourceCulture);
            }
        }

        internal static string ETW_STOP_SUBSCRIBE
        {
            get
            {
                return ResourceManager.GetString("ETW_STOP_SUBSCRIBE", resourceCulture);
            }
        }

        internal static string ETW_STOP_SUBSCRIBE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_STOP_SUBSCRIBE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_STORESEARCHITEMS
        {
            get
            {
                return ResourceManager.GetString("ETW_STORESEARCHITEMS", resourceCulture);
            }
        }

        internal static string ETW_STORESEARCHITEMS_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_STORESEARCHITEMS_RETURN", resourceCulture);
            }
        }

        internal static string ETW_STRONG
        {
            get
            {
                return ResourceManager.GetString("ETW_STRONG", resourceCulture);
            }
        }

        internal static string ETW_SWITCH_TO_PRIMARY
        {
            get
            {
                return ResourceManager.GetString("ETW_SWITCH_TO_PRIMARY", resourceCulture);
            }
        }

        internal static string ETW_UNDO_CHANGES_SYSTEM
        {
            get
            {
                return ResourceManager.GetString("ETW_UNDO_CHANGES_SYSTEM", resourceCulture);
            }
        }

        internal static string ETW_UNDOCHECKOUT
        {
            get
            {
                return ResourceManager.GetString("ETW_UNDOCHECKOUT", resourceCulture);
            }
        }

        internal static string ETW_UNLOCK
        {
            get
            {
                return ResourceManager.GetString("ETW_UNLOCK", resourceCulture);
            }
        }

        internal static string ETW_UNLOCK_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_UNLOCK_RETURN", resourceCulture);
            }
        }

        internal static string ETW_UPDATE_CHECKEDOUTITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_UPDATE_CHECKEDOUTITEM", resourceCulture);
            }
        }

        internal static string ETW_UPDATE_CHECKOUTINFO
        {
            get
            {
                return ResourceManager.GetString("ETW_UPDATE_CHECKOUTINFO", resourceCulture);
            }
        }

        internal static string ETW_UPDATED_EVENT_HEADER
        {
            get
            {
                return ResourceManager.GetString("ETW_UPDATED_EVENT_HEADER", resourceCulture);
            }
        }

        internal static string ETW_UPDATED_EVENT_ITEM
        {
            get
            {
                return ResourceManager.GetString("ETW_UPDATED_EVENT_ITEM", resourceCulture);
            }
        }

        internal static string ETW_UPDATESEARCHSOURCE
        {
            get
            {
                return ResourceManager.GetString("ETW_UPDATESEARCHSOURCE", resourceCulture);
            }
        }

        internal static string ETW_UPDATESEARCHSOURCE_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_UPDATESEARCHSOURCE_RETURN", resourceCulture);
            }
        }

        internal static string ETW_UPLOAD_PLUGIN_ASSEMBLY
        {
            get
            {
                return ResourceManager.GetString("ETW_UPLOAD_PLUGIN_ASSEMBLY", resourceCulture);
            }
        }

        internal static string ETW_UPLOAD_PLUGIN_ASSEMBLY_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_UPLOAD_PLUGIN_ASSEMBLY_RETURN", resourceCulture);
            }
        }

        internal static string ETW_UPLOAD_SUPPORT_ASSEMBLY
        {
            get
            {
                return ResourceManager.GetString("ETW_UPLOAD_SUPPORT_ASSEMBLY", resourceCulture);
            }
        }

        internal static string ETW_UPLOADASSEMBLIES
        {
            get
            {
                return ResourceManager.GetString("ETW_UPLOADASSEMBLIES", resourceCulture);
            }
        }

        internal static string ETW_UPLOADASSEMBLIES_RETURN
        {
            get
            {
                return ResourceManager.GetString("ETW_UPLOADASSEMBLIES_RETURN", resourceCulture);
            }
        }

        internal static string ETW_VALUEQUERY
        {
            get
            {
                return ResourceManager.GetString("ETW_VALUEQUERY", resourceCulture);
            }
        }

        internal static string ETW_VERIFYSIGNATURE
        {
            get
            {
                return ResourceManager.GetString("ETW_VERIFYSIGNATURE", resourceCulture);
            }
        }

        internal static string ETW_WEAK
        {
            get
            {
                return ResourceManager.GetString("ETW_WEAK", resourceCulture);
            }
        }

        internal static string EVENTEXPR_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("EVENTEXPR_PTATTR_STR", resourceCulture);
            }
        }

        internal static string FILTEREXPR_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("FILTEREXPR_PTATTR_STR", resourceCulture);
            }
        }

        /// <summary>
        /// The FMT_ keys through FMT_TEMPLATE_TYPE come back unformatted, so any placeholders are
        /// filled by the caller. If a missing key yields null and that null is passed to
        /// string.Format as the format argument, the call throws ArgumentNullException.
        /// </summary>
        internal static string FMT_32BIT_DIRNAME
        {
            get
            {
                return ResourceManager.GetString("FMT_32BIT_DIRNAME", resourceCulture);
            }
        }

        internal static string FMT_64BIT_DIRNAME
        {
            get
            {
                return ResourceManager.GetString("FMT_64BIT_DIRNAME", resourceCulture);
            }
        }

        internal static string FMT_ANALYSIS_PATH
        {
            get
            {
                return ResourceManager.GetString("FMT_ANALYSIS_PATH", resourceCulture);
            }
        }

        internal static string FMT_ANALYSISTEMPLATE_PATH
        {
            get
            {
                return ResourceManager.GetString("FMT_ANALYSISTEMPLATE_PATH", resourceCulture);
            }
        }

        internal static string FMT_BAD_STATUS_AND_VALUE
        {
            get
            {
                return ResourceManager.GetString("FMT_BAD_STATUS_AND_VALUE", resourceCulture);
            }
        }

        internal static string FMT_BufferOptionHeader
        {
            get
            {
                return ResourceManager.GetString("FMT_BufferOptionHeader", resourceCulture);
            }
        }

        internal static string FMT_CHANGEINFOACTION_VALUEUPDATE
        {
            get
            {
                return ResourceManager.GetString("FMT_CHANGEINFOACTION_VALUEUPDATE", resourceCulture);
            }
        }

        internal static string FMT_CHANGEINFOACTION_VERSIONADDEDUPDATE
        {
            get
            {
                return ResourceManager.GetString("FMT_CHANGEINFOACTION_VERSIONADDEDUPDATE", resourceCulture);
            }
        }

        /// <summary>
        /// Even a short separator is fetched through the manager on every read rather than held as
        /// a constant, so its text follows the resolved culture's resource set like every other
        /// entry.
        /// </summary>
        internal static string FMT_CommaSeparator
        {
            get
            {
                return ResourceManager.GetString("FMT_CommaSeparator", resourceCulture);
            }
        }

        internal static string FMT_DATETIME_EXPORT_PATTERN
        {
            get
            {
                return ResourceManager.GetString("FMT_DATETIME_EXPORT_PATTERN", resourceCulture);
            }
        }

        internal static string FMT_DirOptionsHeader
        {
            get
            {
                return ResourceManager.GetString("FMT_DirOptionsHeader", resourceCulture);
            }
        }

        internal static string FMT_DYN_ENUMVALUE
        {
            get
            {
                return ResourceManager.GetString("FMT_DYN_ENUMVALUE", resourceCulture);
            }
        }

        internal static string FMT_DYN_PIPOINT_PATH
        {
            get
            {
                return ResourceManager.GetString("FMT_DYN_PIPOINT_PATH", resourceCulture);
            }
        }

        internal static string FMT_ELEMENT_PATH
        {
            get
            {
                return ResourceManager.GetString("FMT_ELEMENT_PATH", resourceCulture);
            }
        }

        internal static string FMT_NET4_DIRNAME
        {
            get
            {
                return ResourceManager.GetString("FMT_NET4_DIRNAME", resourceCulture);
            }
        }

        internal static string FMT_PLUGINS_DIR
        {
            get
            {
                return ResourceManager.GetString("FMT_PLUGINS_DIR", resourceCulture);
            }
        }

        internal static string FMT_SearchToken
        {
            get
            {
                return ResourceManager.GetString("FMT_SearchToken", resourceCulture);
            }
        }

        internal static string FMT_TEMPLATE_PATH
        {
            get
            {
                return ResourceManager.GetString("FMT_TEMPLATE_PATH", resourceCulture);
            }
        }

        internal static string FMT_TEMPLATE_TYPE
        {
            get
            {
                return ResourceManager.GetString("FMT_TEMPLATE_TYPE", resourceCulture);
            }
        }

        internal static string FUNCTION_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("FUNCTION_PTATTR_STR", resourceCulture);
            }
        }

        internal static string IDENTITY_NOTIFICATION_ENDPOINT_REF_STR
        {
            get
            {
                return ResourceManager.GetString("IDENTITY_NOTIFICATION_ENDPOINT_REF_STR", resourceCulture);
            }
        }

        internal static string IDENTITY_NOTIFICATION_ENDPOINT_STR
        {
            get
            {
                return ResourceManager.GetString("IDENTITY_NOTIFICATION_ENDPOINT_STR", resourceCulture);
            }
        }

        internal static string IMPORT_CSV_PARENT_SUBSTITUTION_PREFIX
        {
            get
            {
                return ResourceManager.GetString("IMPORT_CSV_PARENT_SUBSTITUTION_PREFIX", resourceCulture);
            }
        }

        internal static string IMPORT_CSV_RESET_TO_TEMPLATE_COMMAND
        {
            get
            {
                return ResourceManager.GetString("IMPORT_CSV_RESET_TO_TEMPLATE_COMMAND", resourceCulture);
            }
        }

        internal static string LCLTAG_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("LCLTAG_PTATTR_STR", resourceCulture);
            }
        }

        /// <summary>
        /// LOCALHOST_IP and LOCALHOST_NAME are returned as plain strings. Nothing here parses them
        /// as an address or a host name, so a malformed entry is only noticed by whatever code
        /// parses the result.
        /// </summary>
        internal static string LOCALHOST_IP
        {
            get
            {
                return ResourceManager.GetString("LOCALHOST_IP", resourceCulture);
            }
        }

        internal static string LOCALHOST_NAME
        {
            get
            {
                return ResourceManager.GetString("LOCALHOST_NAME", resourceCulture);
            }
        }

        internal static string LSLTAG_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("LSLTAG_PTATTR_STR", resourceCulture);
            }
        }

        internal static string MIXTURE_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("MIXTURE_PTATTR_STR", resourceCulture);
            }
        }

        internal static string MOVINGCOUNT_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("MOVINGCOUNT_PTATTR_STR", resourceCulture);
            }
        }

        internal static string MSG_DataSet
        {
            get
            {
                return ResourceManager.GetString("MSG_DataSet", resourceCulture);
            }
        }

        internal static string NAME_DEFAULT_POINT_CLASS
        {
            get
            {
                return ResourceManager.GetString("NAME_DEFAULT_POINT_CLASS", resourceCulture);
            }
        }

        internal static string NAME_PROPERTY_STR
        {
            get
            {
                return ResourceManager.GetString("NAME_PROPERTY_STR", resourceCulture);
            }
        }

        internal static string OFFSET_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("OFFSET_PTATTR_STR", resourceCulture);
            }
        }

        /// <summary>
        /// OFFSET2 and, further down, PERIOD2 are separate keys from OFFSET and PERIOD. The digit
        /// is part of the key, not an index.
        /// </summary>
        internal static string OFFSET2_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("OFFSET2_PTATTR_STR", resourceCulture);
            }
        }

        internal static string ONESIDEOFCL_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("ONESIDEOFCL_PTATTR_STR", resourceCulture);
            }
        }

        internal static string OPTIONS_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("OPTIONS_PTATTR_STR", resourceCulture);
            }
        }

        internal static string OUTSIDECONTROL_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("OUTSIDECONTROL_PTATTR_STR", resourceCulture);
            }
        }

        internal static string OUTSIDEONESIGMA_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("OUTSIDEONESIGMA_PTATTR_STR", resourceCulture);
            }
        }

        internal static string OUTSIDETWOSIGMA_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("OUTSIDETWOSIGMA_PTATTR_STR", resourceCulture);
            }
        }

        internal static string OWNER_IDENTITY_NAME
        {
            get
            {
                return ResourceManager.GetString("OWNER_IDENTITY_NAME", resourceCulture);
            }
        }

        internal static string PARENT_CHILD_REFERENCE_TYPE_NAME
        {
            get
            {
                return ResourceManager.GetString("PARENT_CHILD_REFERENCE_TYPE_NAME", resourceCulture);
            }
        }

        internal static string PCTGOOD_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("PCTGOOD_PTATTR_STR", resourceCulture);
            }
        }

        internal static string PERIOD_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("PERIOD_PTATTR_STR", resourceCulture);
            }
        }

        internal static string PERIOD2_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("PERIOD2_PTATTR_STR", resourceCulture);
            }
        }

        /// <summary>
        /// The PIIDENTITY_ and PIIDENTITYMAPPING_ keys are mixed case. Their PropertyName_ parts
        /// overlap (Description, ID, IsEnabled and Name appear in both), but each prefix names
        /// separate entries.
        /// </summary>
        internal static string PIIDENTITY_PIGroupIncompatibleName
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITY_PIGroupIncompatibleName", resourceCulture);
            }
        }

        internal static string PIIDENTITY_PIUserIncompatibleName
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITY_PIUserIncompatibleName", resourceCulture);
            }
        }

        internal static string PIIDENTITY_PropertyName_AllowExplicitLogin
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITY_PropertyName_AllowExplicitLogin", resourceCulture);
            }
        }

        internal static string PIIDENTITY_PropertyName_AllowMappings
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITY_PropertyName_AllowMappings", resourceCulture);
            }
        }

        internal static string PIIDENTITY_PropertyName_AllowTrusts
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITY_PropertyName_AllowTrusts", resourceCulture);
            }
        }

        internal static string PIIDENTITY_PropertyName_CanDelete
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITY_PropertyName_CanDelete", resourceCulture);
            }
        }

        internal static string PIIDENTITY_PropertyName_Description
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITY_PropertyName_Description", resourceCulture);
            }
        }

        internal static string PIIDENTITY_PropertyName_ID
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITY_PropertyName_ID", resourceCulture);
            }
        }

        internal static string PIIDENTITY_PropertyName_IdentityType
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITY_PropertyName_IdentityType", resourceCulture);
            }
        }

        internal static string PIIDENTITY_PropertyName_IsEnabled
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITY_PropertyName_IsEnabled", resourceCulture);
            }
        }

        internal static string PIIDENTITY_PropertyName_Name
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITY_PropertyName_Name", resourceCulture);
            }
        }

        internal static string PIIDENTITYMAPPING_PropertyName_Description
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITYMAPPING_PropertyName_Description", resourceCulture);
            }
        }

        internal static string PIIDENTITYMAPPING_PropertyName_ID
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITYMAPPING_PropertyName_ID", resourceCulture);
            }
        }

        internal static string PIIDENTITYMAPPING_PropertyName_Identity
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITYMAPPING_PropertyName_Identity", resourceCulture);
            }
        }

        internal static string PIIDENTITYMAPPING_PropertyName_IsEnabled
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITYMAPPING_PropertyName_IsEnabled", resourceCulture);
            }
        }

        internal static string PIIDENTITYMAPPING_PropertyName_Name
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITYMAPPING_PropertyName_Name", resourceCulture);
            }
        }

        internal static string PIIDENTITYMAPPING_PropertyName_PrincipalName
        {
            get
            {
                return ResourceManager.GetString("PIIDENTITYMAPPING_PropertyName_PrincipalName", resourceCulture);
            }
        }

        internal static string PIPRODUCTLIMITS_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("PIPRODUCTLIMITS_PTATTR_STR", resourceCulture);
            }
        }

        internal static string PRODUCTTAG_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("PRODUCTTAG_PTATTR_STR", resourceCulture);
            }
        }

        internal static string RATESAMPLEMODE_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("RATESAMPLEMODE_PTATTR_STR", resourceCulture);
            }
        }

        internal static string REFERENCETAG_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("REFERENCETAG_PTATTR_STR", resourceCulture);
            }
        }

        internal static string REPORTMODE_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("REPORTMODE_PTATTR_STR", resourceCulture);
            }
        }

        internal static string RESETTAG_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("RESETTAG_PTATTR_STR", resourceCulture);
            }
        }

        internal static string SQCALARMPRIORITY_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("SQCALARMPRIORITY_PTATTR_STR", resourceCulture);
            }
        }

        internal static string SRCPTID_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("SRCPTID_PTATTR_STR", resourceCulture);
            }
        }

        internal static string STRATIFICATION_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("STRATIFICATION_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TEMPLATE_STR
        {
            get
            {
                return ResourceManager.GetString("TEMPLATE_STR", resourceCulture);
            }
        }

        /// <summary>
        /// TEST1 through TEST5, and TXT1 through TXT5 further down, are numbered sets of
        /// independent lookups with no indexed access. A new number needs its own property.
        /// </summary>
        internal static string TEST1_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TEST1_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TEST2_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TEST2_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TEST3_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TEST3_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TEST4_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TEST4_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TEST5_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TEST5_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TESTSTATUSTAG_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TESTSTATUSTAG_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TOTALCLOSEMODE_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TOTALCLOSEMODE_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TREND_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TREND_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TXT1_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TXT1_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TXT2_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TXT2_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TXT3_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TXT3_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TXT4_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TXT4_PTATTR_STR", resourceCulture);
            }
        }

        internal static string TXT5_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("TXT5_PTATTR_STR", resourceCulture);
            }
        }

        internal static string UCLTAG_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("UCLTAG_PTATTR_STR", resourceCulture);
            }
        }

        /// <summary>
        /// This getter only returns the stored text; it does no counting of its own. Whatever
        /// raises or reports that condition does so elsewhere, using this string.
        /// </summary>
        internal static string UNEXPECTED_CANNOT_DECREMENT_SIGNUP_COUNT_BELOW_ZERO
        {
            get
            {
                return ResourceManager.GetString("UNEXPECTED_CANNOT_DECREMENT_SIGNUP_COUNT_BELOW_ZERO", resourceCulture);
            }
        }

        internal static string USLTAG_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("USLTAG_PTATTR_STR", resourceCulture);
            }
        }

        internal static string WAITONLIMITCHANGE_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("WAITONLIMITCHANGE_PTATTR_STR", resourceCulture);
            }
        }

        internal static string WEAK_REFERENCE_TYPE_NAME
        {
            get
            {
                return ResourceManager.GetString("WEAK_REFERENCE_TYPE_NAME", resourceCulture);
            }
        }

        internal static string WORLD_IDENTITY_NAME
        {
            get
            {
                return ResourceManager.GetString("WORLD_IDENTITY_NAME", resourceCulture);
            }
        }

        /// <summary>
        /// This is the last property. A key added to the resource file cannot be reached through
        /// this class until a matching getter like these is added.
        /// </summary>
        internal static string ZEROBIAS_PTATTR_STR
        {
            get
            {
                return ResourceManager.GetString("ZEROBIAS_PTATTR_STR", resourceCulture);
            }
        }
    }
}
