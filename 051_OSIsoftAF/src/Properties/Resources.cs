/*
 * Exposes a set of text entries, one read-only static string property per key, each of which
 * fetches its key through the shared ResourceManager together with the shared resourceCulture
 * value. No property holds state of its own: every read performs a new lookup, so the text
 * returned follows whatever culture value and resource entries are in effect at that moment. The
 * keys are grouped by prefix, covering NOTIFRULETMPL intervals, PARENT references, the PIIdentity
 * and PIIdentityMapping groups, a long PIPOINT series, PORT settings, REFTYPE settings, a reset
 * rule and a security string. There is no required call order; any property can be read at any
 * time and in any sequence.
 */
namespace OSIsoft.AF.Properties {
    internal partial class Resources {
        /// <summary>
        /// The key literal repeats the property name character for character. The compiler does not
        /// link the two, so renaming either one on its own leaves a lookup that no longer matches
        /// its resource entry.
        /// </summary>
        internal static string CSVCOL_DESC_NOTIFRULETMPL_NONREPETITIONINTERVAL {
            get {
                // Passing resourceCulture rather than a fixed culture lets one shared value choose
                // the language for all of these properties at once.
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULETMPL_NONREPETITIONINTERVAL", resourceCulture);
            }
        }
        /// <summary>
        /// Like its neighbour above, this text is fetched anew on each read rather than cached. A
        /// caller that reads it before and after a change to the culture value can therefore get
        /// two different strings.
        /// </summary>
        internal static string CSVCOL_DESC_NOTIFRULETMPL_RESENDINTERVAL {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULETMPL_RESENDINTERVAL", resourceCulture);
            }
        }
        /// <summary>
        /// PARENT and PARENT_UNIQUEID are separate keys even though one name extends the other.
        /// Each property maps to exactly one entry, and no code here builds a key by appending a
        /// suffix.
        /// </summary>
        internal static string CSVCOL_DESC_PARENT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PARENT", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PARENT_UNIQUEID {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PARENT_UNIQUEID", resourceCulture);
            }
        }
        /// <summary>
        /// The keys in the PIIdentity group use mixed case after the prefix, unlike the
        /// all-capitals PIPOINT keys. The lookup receives each literal unchanged, so it must be
        /// copied exactly as the resource entry names it.
        /// </summary>
        internal static string CSVCOL_DESC_PIIdentity_AllowExplicitLogin {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentity_AllowExplicitLogin", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIIdentity_AllowMappings {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentity_AllowMappings", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIIdentity_AllowTrusts {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentity_AllowTrusts", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIIdentity_CanDelete {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentity_CanDelete", resourceCulture);
            }
        }
        /// <summary>
        /// GENERIC is an entry of its own, alongside the field-specific PIIdentity keys. No getter
        /// here falls back to it when another key yields nothing; each getter asks only for its own
        /// name.
        /// </summary>
        internal static string CSVCOL_DESC_PIIdentity_GENERIC {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentity_GENERIC", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIIdentity_ID {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentity_ID", resourceCulture);
            }
        }
        /// <summary>
        /// IdentityType is read the same way as the boolean-sounding keys around it. Every getter
        /// returns text only and performs no parsing or type conversion.
        /// </summary>
        internal static string CSVCOL_DESC_PIIdentity_IdentityType {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentity_IdentityType", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIIdentity_IsEnabled {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentity_IsEnabled", resourceCulture);
            }
        }
        /// <summary>
        /// Server appears as a key under both PIIdentity and PIIdentityMapping. The prefixes keep
        /// the two apart, so the two entries can hold different texts and editing one leaves the
        /// other as it is.
        /// </summary>
        internal static string CSVCOL_DESC_PIIdentity_Server {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentity_Server", resourceCulture);
            }
        }
        /// <summary>
        /// The PIIdentityMapping keys form a group separate from PIIdentity, even though one prefix
        /// begins with the other. The two groups share no entries.
        /// </summary>
        internal static string CSVCOL_DESC_PIIdentityMapping_GENERIC {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentityMapping_GENERIC", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIIdentityMapping_ID {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentityMapping_ID", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIIdentityMapping_Identity {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentityMapping_Identity", resourceCulture);
            }
        }
        /// <summary>
        /// IdentityMappingType follows the same single-lookup pattern; it is not composed from the
        /// IdentityType key of the other group.
        /// </summary>
        internal static string CSVCOL_DESC_PIIdentityMapping_IdentityMappingType {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentityMapping_IdentityMappingType", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIIdentityMapping_IsEnabled {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentityMapping_IsEnabled", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIIdentityMapping_Principal {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentityMapping_Principal", resourceCulture);
            }
        }
        /// <summary>
        /// PrincipalName and Principal are distinct keys. The longer name is not derived from the
        /// shorter one, so both entries must exist for both reads to find their text.
        /// </summary>
        internal static string CSVCOL_DESC_PIIdentityMapping_PrincipalName {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentityMapping_PrincipalName", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIIdentityMapping_Server {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIIdentityMapping_Server", resourceCulture);
            }
        }
        /// <summary>
        /// The numbered ACTION keys run from 1 to 5, and each has its own property. There is no
        /// indexer, so code that chooses among them by number must branch to the matching property,
        /// and a sixth would need both a new property and a new entry.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_ACTION1 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_ACTION1", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_ACTION2 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_ACTION2", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_ACTION3 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_ACTION3", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_ACTION4 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_ACTION4", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_ACTION5 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_ACTION5", resourceCulture);
            }
        }
        /// <summary>
        /// The PIPOINT group is the largest here. Every member has the same shape: it passes its
        /// key and resourceCulture and returns the result as it is, with no trimming, formatting or
        /// default substitution.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_ARCHIVING {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_ARCHIVING", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_AUTOACK {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_AUTOACK", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_CALCMODE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_CALCMODE", resourceCulture);
            }
        }
        /// <summary>
        /// CHANGEDATE returns the text of an entry, not a date value. No date parsing or formatting
        /// takes place in this getter, nor in the CREATIONDATE getter further down.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_CHANGEDATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_CHANGEDATE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_CHANGER {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_CHANGER", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_CHARTTYPE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_CHARTTYPE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_CLEARONLIMITCHANGE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_CLEARONLIMITCHANGE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_CLEARONSTART {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_CLEARONSTART", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_CLTAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_CLTAG", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_COMMENTTAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_COMMENTTAG", resourceCulture);
            }
        }
        /// <summary>
        /// COMPDEV and COMPDEVPCT are two independent keys. The second is a separate entry, not a
        /// format applied to the first, so no getter here does arithmetic or string composition.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_COMPDEV {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_COMPDEV", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_COMPDEVPCT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_COMPDEVPCT", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_COMPMAX {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_COMPMAX", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_COMPMIN {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_COMPMIN", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_COMPRESSING {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_COMPRESSING", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_COMPVALUE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_COMPVALUE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_CONTROLALG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_CONTROLALG", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_CONTROLTAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_CONTROLTAG", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_CONVERSION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_CONVERSION", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_CREATIONDATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_CREATIONDATE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_CREATOR {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_CREATOR", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_DATAACCESS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_DATAACCESS", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_DATAGROUP {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_DATAGROUP", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_DATAOWNER {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_DATAOWNER", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_DATASECURITY {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_DATASECURITY", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_DEADBAND {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_DEADBAND", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_DIGITALSET {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_DIGITALSET", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_DISPLAYDIGITS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_DISPLAYDIGITS", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_ENGUNITS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_ENGUNITS", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_EVENTEXPR {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_EVENTEXPR", resourceCulture);
            }
        }
        /// <summary>
        /// This series pairs EXCDEV with EXCDEVPERCENT, while the COMPDEV pair above ends in PCT.
        /// The endings are not normalised anywhere, so each literal must stay exactly as written.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_EXCDEV {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_EXCDEV", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_EXCDEVPERCENT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_EXCDEVPERCENT", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_EXCMAX {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_EXCMAX", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_EXCMIN {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_EXCMIN", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_EXDESC {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_EXDESC", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_FILTERCODE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_FILTERCODE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_FILTEREXPR {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_FILTEREXPR", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_FUNCTION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_FUNCTION", resourceCulture);
            }
        }
        /// <summary>
        /// This GENERIC key is scoped to the PIPOINT prefix. It is a different entry from the
        /// PIIdentity and PIIdentityMapping GENERIC keys, so the three can carry different texts.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_GENERIC {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_GENERIC", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_INSTRUMENTTAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_INSTRUMENTTAG", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_LCLTAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_LCLTAG", resourceCulture);
            }
        }
        /// <summary>
        /// LOCATION1 through LOCATION5 follow the same numbered pattern as ACTION. Each number is
        /// fixed inside its literal, so the range 1 to 5 is set only by which properties exist.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_LOCATION1 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_LOCATION1", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_LOCATION2 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_LOCATION2", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_LOCATION3 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_LOCATION3", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_LOCATION4 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_LOCATION4", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_LOCATION5 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_LOCATION5", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_LSLTAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_LSLTAG", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_MIXTURE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_MIXTURE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_MOVINGCOUNT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_MOVINGCOUNT", resourceCulture);
            }
        }
        /// <summary>
        /// OFFSET has no number, while its sibling below ends in 2. Code that walks numbered keys
        /// cannot assume a key ending in 1 exists for this pair, and the same holds for PERIOD and
        /// PERIOD2.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_OFFSET {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_OFFSET", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_OFFSET2 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_OFFSET2", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_ONESIDEOFCL {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_ONESIDEOFCL", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_OPTIONS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_OPTIONS", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_OUTSIDECONTROL {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_OUTSIDECONTROL", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_OUTSIDEONESIGMA {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_OUTSIDEONESIGMA", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_OUTSIDETWOSIGMA {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_OUTSIDETWOSIGMA", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_PCTGOOD {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_PCTGOOD", resourceCulture);
            }
        }
        /// <summary>
        /// PERIOD is the unnumbered first key of its pair. Reading PERIOD2 never consults this
        /// entry, and reading this entry never consults PERIOD2.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_PERIOD {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_PERIOD", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_PERIOD2 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_PERIOD2", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_PIPRODUCTLIMITS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_PIPRODUCTLIMITS", resourceCulture);
            }
        }
        /// <summary>
        /// POINTID yields a string entry, not an identifier value. The getter neither reads nor
        /// validates any point data.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_POINTID {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_POINTID", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_POINTSOURCE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_POINTSOURCE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_POINTTYPE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_POINTTYPE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_PRODUCTTAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_PRODUCTTAG", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_PTACCESS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_PTACCESS", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_PTCLASSNAME {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_PTCLASSNAME", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_PTGROUP {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_PTGROUP", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_PTOWNER {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_PTOWNER", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_PTSECURITY {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_PTSECURITY", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_RATESAMPLEMODE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_RATESAMPLEMODE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_RECNO {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_RECNO", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_REFERENCETAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_REFERENCETAG", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_REPORTMODE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_REPORTMODE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_RESETTAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_RESETTAG", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_SCAN {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_SCAN", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_SHUTDOWN {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_SHUTDOWN", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_SOURCETAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_SOURCETAG", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_SPAN {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_SPAN", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_SQCALARMPRIORITY {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_SQCALARMPRIORITY", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_SQUAREROOT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_SQUAREROOT", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_SRCPTID {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_SRCPTID", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_STEP {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_STEP", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_STRATIFICATION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_STRATIFICATION", resourceCulture);
            }
        }
        /// <summary>
        /// TEST1 to TEST5 are five more numbered keys. Like the others, they are separate static
        /// reads, so fetching all five costs five lookups.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_TEST1 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TEST1", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TEST2 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TEST2", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TEST3 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TEST3", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TEST4 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TEST4", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TEST5 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TEST5", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TESTSTATUSTAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TESTSTATUSTAG", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TOTALCLOSEMODE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TOTALCLOSEMODE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TOTALCODE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TOTALCODE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TREND {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TREND", resourceCulture);
            }
        }
        /// <summary>
        /// TXT1 to TXT5 repeat the five-member numbered pattern. Nothing ties their count to the
        /// TEST or ACTION series, so changing one series leaves the others as they are.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_TXT1 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TXT1", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TXT2 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TXT2", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TXT3 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TXT3", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TXT4 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TXT4", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TXT5 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TXT5", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_TYPICALVALUE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_TYPICALVALUE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_UCLTAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_UCLTAG", resourceCulture);
            }
        }
        /// <summary>
        /// The USERINT and USERREAL series stop at 2, unlike the five-member series above. A caller
        /// that assumes five entries per numbered group would find no property for a third.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_USERINT1 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_USERINT1", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_USERINT2 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_USERINT2", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_USERREAL1 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_USERREAL1", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_USERREAL2 {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_USERREAL2", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_USLTAG {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_USLTAG", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_WAITONLIMITCHANGE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_WAITONLIMITCHANGE", resourceCulture);
            }
        }
        /// <summary>
        /// ZERO and ZEROBIAS close the PIPOINT group. As with every key here, the getter only
        /// returns text; it checks no numeric value and treats no number specially.
        /// </summary>
        internal static string CSVCOL_DESC_PIPOINT_ZERO {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_ZERO", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PIPOINT_ZEROBIAS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PIPOINT_ZEROBIAS", resourceCulture);
            }
        }
        /// <summary>
        /// The PORT keys start a new prefix group but use the identical lookup. MAXCONNECTIONS, for
        /// example, yields a string only and applies no limit of any kind within this getter.
        /// </summary>
        internal static string CSVCOL_DESC_PORT_ALLOWEDELEMENTCATEGORIES {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PORT_ALLOWEDELEMENTCATEGORIES", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PORT_ALLOWEDELEMENTTEMPLATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PORT_ALLOWEDELEMENTTEMPLATE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PORT_ALLOWEDELEMENTTYPES {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PORT_ALLOWEDELEMENTTYPES", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PORT_MAXCONNECTIONS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PORT_MAXCONNECTIONS", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_PORT_TYPE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PORT_TYPE", resourceCulture);
            }
        }
        /// <summary>
        /// This key has no group word after the CSVCOL_DESC prefix, like PARENT and RESETRULE.
        /// Grouping exists only in the key names and plays no part in how the lookup is made.
        /// </summary>
        internal static string CSVCOL_DESC_PRIMARY_REFERENCED_ELEMENT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_PRIMARY_REFERENCED_ELEMENT", resourceCulture);
            }
        }
        /// <summary>
        /// The REFTYPE keys come in parent and child pairs (allowed template and name). Each side
        /// is its own entry, so the pairs can be translated independently and neither side is
        /// derived from the other.
        /// </summary>
        internal static string CSVCOL_DESC_REFTYPE_ALLOWEDCHILDELEMENTTEMPLATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_REFTYPE_ALLOWEDCHILDELEMENTTEMPLATE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_REFTYPE_ALLOWEDPARENTELEMENTTEMPLATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_REFTYPE_ALLOWEDPARENTELEMENTTEMPLATE", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_REFTYPE_CHILDNAME {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_REFTYPE_CHILDNAME", resourceCulture);
            }
        }
        internal static string CSVCOL_DESC_REFTYPE_PARENTNAME {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_REFTYPE_PARENTNAME", resourceCulture);
            }
        }
        /// <summary>
        /// STRENGTH is a single key with no parent or child counterpart; it is fetched the same way
        /// as the paired keys above it.
        /// </summary>
        internal static string CSVCOL_DESC_REFTYPE_STRENGTH {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_REFTYPE_STRENGTH", resourceCulture);
            }
        }
        /// <summary>
        /// RESETRULE sits outside any prefix group. Its position among the properties has no
        /// effect, because the order of members in a class does not change how they are looked up.
        /// </summary>
        internal static string CSVCOL_DESC_RESETRULE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_RESETRULE", resourceCulture);
            }
        }
        /// <summary>
        /// This is the last accessor. As with the rest, whatever resourceCulture holds at the
        /// moment of the read decides which localized entry is requested for
        /// SECURITY_SECURITYSTRING.
        /// </summary>
        internal static string CSVCOL_DESC_SECURITY_SECURITYSTRING {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_SECURITY_SECURITYSTRING", resourceCulture);
            }
        }
    }
}
