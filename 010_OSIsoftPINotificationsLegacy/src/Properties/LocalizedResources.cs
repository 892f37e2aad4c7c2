namespace OSIsoft.PINotifications.Legacy {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings and images.
    /// </summary>
    internal class LocalizedResources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal LocalizedResources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("OSIsoft.PINotifications.Legacy.LocalizedResources", typeof(LocalizedResources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error loading the delivery channel: {0}.
        /// </summary>
        internal static string EP_ErrorLoadingDeliveryChannel {
            get { return ResourceManager.GetString("EP_ErrorLoadingDeliveryChannel", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to A contact with this name already exists..
        /// </summary>
        internal static string E_ContactAlreadyExists {
            get { return ResourceManager.GetString("E_ContactAlreadyExists", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Could not create the contact..
        /// </summary>
        internal static string E_CouldNotCreateContact {
            get { return ResourceManager.GetString("E_CouldNotCreateContact", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Could not delete the contact..
        /// </summary>
        internal static string E_CouldNotDeleteContact {
            get { return ResourceManager.GetString("E_CouldNotDeleteContact", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to An error occurred when refreshing the contact list..
        /// </summary>
        internal static string E_WhenRefreshingContactList {
            get { return ResourceManager.GetString("E_WhenRefreshingContactList", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to New Search.
        /// </summary>
        internal static string N_AFContactsNewSearch {
            get { return ResourceManager.GetString("N_AFContactsNewSearch", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The settings cannot be copied to other subscribers..
        /// </summary>
        internal static string N_CantCopyToolTip {
            get { return ResourceManager.GetString("N_CantCopyToolTip", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Confirm Delete.
        /// </summary>
        internal static string N_ConfirmContactDelete {
            get { return ResourceManager.GetString("N_ConfirmContactDelete", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The contact is null..
        /// </summary>
        internal static string N_ContactIsNull {
            get { return ResourceManager.GetString("N_ContactIsNull", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Contacts.
        /// </summary>
        internal static string N_ContactPaletteTip {
            get { return ResourceManager.GetString("N_ContactPaletteTip", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Contacts.
        /// </summary>
        internal static string N_Contacts {
            get { return ResourceManager.GetString("N_Contacts", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Creating contact....
        /// </summary>
        internal static string N_CreatingContact {
            get { return ResourceManager.GetString("N_CreatingContact", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Deleting contact....
        /// </summary>
        internal static string N_DeletingContact {
            get { return ResourceManager.GetString("N_DeletingContact", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The delivery endpoint will be created with the.
        /// </summary>
        internal static string N_DeliveryEndpointBeCreated {
            get { return ResourceManager.GetString("N_DeliveryEndpointBeCreated", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to escalation team..
        /// </summary>
        internal static string N_EscalationContactUse {
            get { return ResourceManager.GetString("N_EscalationContactUse", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Escalation period.
        /// </summary>
        internal static string N_EscalationPeriod {
            get { return ResourceManager.GetString("N_EscalationPeriod", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Escalations.
        /// </summary>
        internal static string N_Escalations {
            get { return ResourceManager.GetString("N_Escalations", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to global default settings for this.
        /// </summary>
        internal static string N_GlobalDefaultSettings {
            get { return ResourceManager.GetString("N_GlobalDefaultSettings", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Global Formats....
        /// </summary>
        internal static string N_GlobalFormats {
            get { return ResourceManager.GetString("N_GlobalFormats", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to group..
        /// </summary>
        internal static string N_GroupContactUse {
            get { return ResourceManager.GetString("N_GroupContactUse", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Groups.
        /// </summary>
        internal static string N_Groups {
            get { return ResourceManager.GetString("N_Groups", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to individual..
        /// </summary>
        internal static string N_IndividualContactUse {
            get { return ResourceManager.GetString("N_IndividualContactUse", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Individuals.
        /// </summary>
        internal static string N_Individuals {
            get { return ResourceManager.GetString("N_Individuals", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to New Contact.
        /// </summary>
        internal static string N_NewContact {
            get { return ResourceManager.GetString("N_NewContact", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to New Escalation.
        /// </summary>
        internal static string N_NewEscalationName {
            get { return ResourceManager.GetString("N_NewEscalationName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to New Group.
        /// </summary>
        internal static string N_NewGroupName {
            get { return ResourceManager.GetString("N_NewGroupName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to New Individual.
        /// </summary>
        internal static string N_NewIndividualName {
            get { return ResourceManager.GetString("N_NewIndividualName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to You do not have the rights to edit this object..
        /// </summary>
        internal static string N_NoRightsToEditObject {
            get { return ResourceManager.GetString("N_NoRightsToEditObject", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reading contacts....
        /// </summary>
        internal static string N_ReadingContacts {
            get { return ResourceManager.GetString("N_ReadingContacts", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Recent Contacts.
        /// </summary>
        internal static string N_RecentContacts {
            get { return ResourceManager.GetString("N_RecentContacts", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Refresh.
        /// </summary>
        internal static string N_RefreshMenu {
            get { return ResourceManager.GetString("N_RefreshMenu", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        internal static string N_Remove {
            get { return ResourceManager.GetString("N_Remove", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Search Contacts.
        /// </summary>
        internal static string N_SearchContacts {
            get { return ResourceManager.GetString("N_SearchContacts", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Search contacts by name.
        /// </summary>
        internal static string N_SearchContatctsTooltip {
            get { return ResourceManager.GetString("N_SearchContatctsTooltip", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select delivery options.
        /// </summary>
        internal static string N_SelectDeliveryOptionsTooltip {
            get { return ResourceManager.GetString("N_SelectDeliveryOptionsTooltip", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Subscriptions.
        /// </summary>
        internal static string N_Subscriptions {
            get { return ResourceManager.GetString("N_Subscriptions", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to find the notification contact template..
        /// </summary>
        internal static string N_UnableToFindNCT {
            get { return ResourceManager.GetString("N_UnableToFindNCT", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unsubscribe.
        /// </summary>
        internal static string N_Unsubscribe {
            get { return ResourceManager.GetString("N_Unsubscribe", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The contact '{0}' has no delivery endpoint configured..
        /// </summary>
        internal static string P_ContactNotConfigured {
            get { return ResourceManager.GetString("P_ContactNotConfigured", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete '{0}'?.
        /// </summary>
        internal static string QP_Delete {
            get { return ResourceManager.GetString("QP_Delete", resourceCulture); }
        }
    }
}
