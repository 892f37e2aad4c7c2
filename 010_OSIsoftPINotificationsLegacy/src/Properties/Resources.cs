/*
 * Looks up images and texts by name in the embedded resource table
 * "OSIsoft.PINotifications.Legacy.Properties.Resources" of this assembly. Every property asks one
 * shared, lazily built ResourceManager for a single entry, passing the shared Culture: icons and
 * bitmaps come from GetObject with a cast, texts from GetString. All members are static, so the
 * three empty Resources subclasses in the Common, Common.UI and AFExplorer.PlugIns namespaces
 * reach this same table and culture. Set Culture before reading a property to get another
 * language.
 */
namespace OSIsoft.PINotifications.Legacy.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings and images.
    /// </summary>
    internal class Resources {

        /// <summary>
        /// Stays null until the first read of ResourceManager builds it, then serves every later
        /// lookup from any property or subclass.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null until Culture is set. A null culture makes the ResourceManager lookups use the
        /// current thread's UI culture, so by default each read follows whatever UI culture the
        /// calling thread has.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The constructor is internal, not private, so that the empty Resources subclasses in the
        /// same assembly can derive from this class. An instance holds no state, because every
        /// member is static.
        /// </summary>
        internal Resources() {
        }

        /// <summary>
        /// Every property goes through this getter, so the manager exists before any lookup runs,
        /// however the first property read is reached.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the name of the embedded .resources table. If it
                    // differs, the first lookup throws MissingManifestResourceException instead of
                    // returning null.
                    resourceMan = new global::System.Resources.ResourceManager("OSIsoft.PINotifications.Legacy.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// A value set here is static and shared, so it changes every later lookup through this
        /// class and its subclasses. Objects and strings already returned keep the language they
        /// were read in.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Each icon getter casts what GetObject returns. A missing name gives null and the cast
        /// passes the null through. An entry of another type, such as a bitmap, makes the cast
        /// throw InvalidCastException.
        /// </summary>
        internal static global::System.Drawing.Icon ADContactIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("ADContactIcon", resourceCulture); }
        }

        /// <summary>
        /// Entries ending in CheckedOutOther and CheckedOutSelf are separate lookups under their
        /// own names. Nothing here derives them from the base icon, so each variant must exist in
        /// the table.
        /// </summary>
        internal static global::System.Drawing.Icon ContactCheckedOutOtherIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("ContactCheckedOutOtherIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon ContactCheckedOutSelfIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("ContactCheckedOutSelfIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon ContactConfigIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("ContactConfigIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon ContactIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("ContactIcon", resourceCulture); }
        }

        /// <summary>
        /// Entries ending in New are also looked up by their own names. If one is missing, the
        /// getter returns null; it does not fall back to the base icon.
        /// </summary>
        internal static global::System.Drawing.Icon ContactNewIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("ContactNewIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon EscalationCheckedOutOtherIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("EscalationCheckedOutOtherIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon EscalationCheckedOutSelfIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("EscalationCheckedOutSelfIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon EscalationIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("EscalationIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon EscalationNewIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("EscalationNewIcon", resourceCulture); }
        }

        /// <summary>
        /// Same lookup pattern as the contact icons, cast to Icon, so this entry must be stored as
        /// an icon in the table.
        /// </summary>
        internal static global::System.Drawing.Icon FolderOpenIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("FolderOpenIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon GroupCheckedOutOtherIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("GroupCheckedOutOtherIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon GroupCheckedOutSelfIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("GroupCheckedOutSelfIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon GroupIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("GroupIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon GroupNewIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("GroupNewIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon IndividualCheckedOutOtherIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("IndividualCheckedOutOtherIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon IndividualCheckedOutSelfIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("IndividualCheckedOutSelfIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon IndividualIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("IndividualIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon IndividualNewIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("IndividualNewIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon NewSearchIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("NewSearchIcon", resourceCulture); }
        }

        internal static global::System.Drawing.Icon SearchIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("SearchIcon", resourceCulture); }
        }

        /// <summary>
        /// From here on, entries are cast to Bitmap rather than Icon. Storing one of these names as
        /// an icon in the table makes its getter throw InvalidCastException.
        /// </summary>
        internal static global::System.Drawing.Bitmap CategoryFolderImage {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CategoryFolderImage", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap DeleteImage {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DeleteImage", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap DownImage {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DownImage", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap EnvelopeImage {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("EnvelopeImage", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap FaxImage {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("FaxImage", resourceCulture); }
        }

        /// <summary>
        /// The name is used as written. It must match the table entry exactly, because the
        /// ResourceManager looks names up by key.
        /// </summary>
        internal static global::System.Drawing.Bitmap Gear16px {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Gear16px", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap HomeImage {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HomeImage", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap MessageGlobal {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("MessageGlobal", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap Notification {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Notification", resourceCulture); }
        }

        /// <summary>
        /// Like the icons, the checked-out variants are independent entries looked up by their own
        /// names.
        /// </summary>
        internal static global::System.Drawing.Bitmap NotificationCheckedOutOther {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("NotificationCheckedOutOther", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap NotificationCheckedOutSelf {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("NotificationCheckedOutSelf", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap NotificationTemplate {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("NotificationTemplate", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap NotificationTemplateCheckedOutOther {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("NotificationTemplateCheckedOutOther", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap NotificationTemplateCheckedOutSelf {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("NotificationTemplateCheckedOutSelf", resourceCulture); }
        }

        /// <summary>
        /// Three separate names are looked up, one per getter. Nothing in this class picks between
        /// them; the caller chooses which property to read.
        /// </summary>
        internal static global::System.Drawing.Bitmap OcsNotificationMe {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("OcsNotificationMe", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap OcsNotificationOther {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("OcsNotificationOther", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap OcsNotificationUnassigned {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("OcsNotificationUnassigned", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap PhoneImage {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("PhoneImage", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap RefreshImage {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("RefreshImage", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap SecurityImage {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("SecurityImage", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap SendMessageImage {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("SendMessageImage", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap SendMessageImageCheckedOutOther {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("SendMessageImageCheckedOutOther", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap SendMessageImageCheckedOutSelf {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("SendMessageImageCheckedOutSelf", resourceCulture); }
        }

        /// <summary>
        /// Same cast and null behaviour as the other bitmap getters.
        /// </summary>
        internal static global::System.Drawing.Bitmap UpImage {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("UpImage", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap WebGlobeImage {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("WebGlobeImage", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The delivery channel of this contact is not registered..
        /// </summary>
        internal static string E_DeliveryChannelNotRegistered {
            // From here on, entries are texts. GetString returns null for a missing name; a
            // non-string entry under that name makes it throw InvalidOperationException.
            get { return ResourceManager.GetString("E_DeliveryChannelNotRegistered", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to This member must be overridden in a derived class..
        /// </summary>
        internal static string E_MustOverride {
            // Only returns the message text. Throwing an exception with it is left to whoever
            // reads the property.
            get { return ResourceManager.GetString("E_MustOverride", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to A contact cannot contain itself, directly or through another contact..
        /// </summary>
        internal static string N_CircularReferenceNotAllowed {
            // A plain message without placeholders, so it can be shown as read, without
            // String.Format.
            get { return ResourceManager.GetString("N_CircularReferenceNotAllowed", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to escalation team.
        /// </summary>
        internal static string N_EscalationTeam_lowercase {
            // These lowercase nouns have no placeholders. They hold no trailing period, unlike the
            // similar N_ texts in LocalizedResources, so they can be inserted into the middle of a
            // sentence.
            get { return ResourceManager.GetString("N_EscalationTeam_lowercase", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to group.
        /// </summary>
        internal static string N_Group_lowercase {
            get { return ResourceManager.GetString("N_Group_lowercase", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to individual.
        /// </summary>
        internal static string N_Individual_lowercase {
            // As with the group and escalation team nouns, the returned text follows Culture, so
            // any sentence built from it must be formatted in the same culture.
            get { return ResourceManager.GetString("N_Individual_lowercase", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to An escalation team cannot contain another escalation team: the {0} '{1}' cannot be added..
        /// </summary>
        internal static string N_NestedEscalationNotAllowed {
            // Per its summary the text has placeholders {0} and {1}. Passing fewer than two
            // arguments to String.Format throws FormatException. For example, arguments "group"
            // and "Ops" would give "...the group 'Ops' cannot be added.".
            get { return ResourceManager.GetString("N_NestedEscalationNotAllowed", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The escalation team '{0}' cannot be added to the {1} '{2}': nested escalations are not supported..
        /// </summary>
        internal static string N_NestedEscalationNotSupported {
            // Per its summary the text needs three format arguments: {0} the team name, then {1}
            // and {2} for the kind and name of the target. Formatting it with only two arguments
            // throws FormatException.
            get { return ResourceManager.GetString("N_NestedEscalationNotSupported", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The {0} '{1}' contains an escalation team and cannot be added to an escalation team..
        /// </summary>
        internal static string N_NestedEscalationOnDroppedObject {
            // Per its summary {0} and {1} are filled in order. For example, arguments "individual"
            // and "Ann" would produce "The individual 'Ann' contains an escalation team...".
            get { return ResourceManager.GetString("N_NestedEscalationOnDroppedObject", resourceCulture); }
        }
    }
}
