using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Encapsulates configuration for the client-side Email Notification Delivery Channel.
    /// </summary>
    [Serializable]
    [Guid("194caabd-7307-4e86-b25e-4ddbdc370d2c")]
    [Description("Email;Sends notification contents via email")]
    [AFPlugInTypeEditorAttribute("OSIsoft.AF.Notification.DeliveryChannel.EmailGlobalConfigFormSelector")]
    public sealed class Email : AFDeliveryChannel
    {
        private const string PlugInGuid = "194caabd-7307-4e86-b25e-4ddbdc370d2c";

        /// <summary>The configuration constant for the email subject.</summary>
        internal static readonly string SubjectConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.Subject;

        /// <summary>The configuration constant for the email message body.</summary>
        internal static readonly string BodyConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.Body;

        /// <summary>The configuration constant for the email embedded images.</summary>
        internal static readonly string BodyImagesConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.BodyImages;

        /// <summary>The configuration constant for the email attachments.</summary>
        internal static readonly string AttachmentsConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.Attachments;

        /// <summary>The configuration constant for the email importance level.</summary>
        internal static readonly string ImportanceConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.Importance;

        /// <summary>
        /// Specifies whether the notification acknowledgment link will be included in notification emails.
        /// </summary>
        public enum IncludeAcknowledgmentLinkOption
        {
            /// <summary>
            /// The notification acknowledgment link will be included in notification emails.
            /// If the input or template has an associated acknowledgment rule, that acknowledgment rule could lose precedence and will not be followed for notifications sent via this email configuration.
            /// </summary>
            Always,
            /// <summary>
            /// The notification acknowledgment link will not be included in notification emails.
            /// </summary>
            Never,
            /// <summary>
            /// Include only if the input or template being notified has an associated acknowledgment rule attribute that respects the standard Notifications behavior.
            /// Include the acknowledgment link in the notification such that a user can acknowledge the notification by using the link.
            /// Follow the assigned acknowledgment rule when acknowledgment is attempted and notify the delivery channel accordingly.
            /// Schedule and execute resends as needed while waiting for acknowledgment.
            /// Do not send any notifications directly to a contact when an acknowledgment is successful.
            /// If no acknowledgment rule is configured, no acknowledgment link will be included in notification emails.
            /// </summary>
            OnlyWithStandardInput
        }

        /// <summary>The PlugInId</summary>
        internal static readonly Guid PlugInId = new Guid("194caabd-7307-4e86-b25e-4ddbdc370d2c");

        /// <summary>
        /// Constructs a new Email instance.
        /// </summary>
        public Email() { _configParser = new AN.ANConfigStringParser(); }

        /// <inheritdoc />
        public override bool CanBeAcknowledged
        {
            get { return true; }
        }

        /// <inheritdoc />
        public override Type ContentEditorType
        {
            get { return typeof(FormattingNotSupportedContentEditor); }
        }

        /// <inheritdoc />
        public override Type EditorType
        {
            get { return _Shim.GetEditorType(); }
        }

        /// <inheritdoc />
        public override String ConfigString
        {
            get { return _configParser.Configuration; }
            set
            {
                // The shared mail helper is initialized before anything else, because FromEmail
                // can fall back to the global sender held there.
                EmailHelper.Instance.Initialize(PISystem);
                // An identical string is ignored, so reassigning the same configuration causes no
                // re-parse and no save.
                if (ConfigString != value)
                {
                    // The raw text is loaded first; each property assignment below re-reads its
                    // own value from it and writes it back through the normal setters. Those
                    // setters remove entries that only repeat the contact definition or template
                    // value, and drop a "True" flag that the getter would default to anyway.
                    _configParser.Configuration = value;

                    ToEmail = _configParser.GetValue(ToEmailConstant);

                    bool result;
                    // An unparsable or missing flag leaves IsToEmailAttribute unchanged instead of
                    // resetting it to false.
                    if (bool.TryParse(_configParser.GetValue(IsToEmailAttributeConstant), out result))
                        IsToEmailAttribute = result;

                    FromEmail = _configParser.GetValue(FromEmailConstant);

                    Subject = _configParser.GetValue(SubjectConstant);

                    // These four go through SetConfigStringValue, not the property setters, so an
                    // empty value is skipped rather than stored.
                    SetConfigStringValue(ImportanceConstant, _configParser.GetValue(ImportanceConstant));

                    SetConfigStringValue(UseGlobalFromEmailConstant, _configParser.GetValue(UseGlobalFromEmailConstant));

                    SetConfigStringValue(UseHtmlConstant, _configParser.GetValue(UseHtmlConstant));

                    SetConfigStringValue(IncludeAcknowledgmentLinkConstant, _configParser.GetValue(IncludeAcknowledgmentLinkConstant));

                    SaveConfigChanges();
                }
            }
        }

        /// <inheritdoc />
        public override bool IsConfigured
        {
            // CanSend is called with false, so this property only reports and never throws.
            get { return CanSend(false); }
        }

        /// <inheritdoc />
        public override bool AvailableForSend
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the email address of the delivery target (contact).
        /// </summary>
        public String ToEmail
        {
            get
            {
                //If delivering to internal contact, gets To email from contact object. Otherwise reads To email from config string.
                AFNotificationContactTemplate contactTemplate;
                AFNotificationContactTemplate template;
                // For an internal contact the stored ToEmail entry is ignored; the address always
                // comes from the contact's template, or else the channel's own template.
                if (IsToEmailFromAFContact())
                {
                    contactTemplate = GetNotificationContactTemplateFromNotificationContact(NotificationContact);
                    if (contactTemplate != null)
                        return contactTemplate.Contact.EMail;

                    template = Template;
                    if (template != null && template.Contact != null)
                        return template.Contact.EMail;

                    return String.Empty;
                }
                else
                {
                    // Resolution order for an external recipient: this object's own entry, then
                    // the contact definition, then its template, then an empty string.
                    if (_configParser.ContainsName(ToEmailConstant))
                        return _configParser.GetValue(ToEmailConstant);

                    var existingToEmailParameter = GetParameterFromContactDefinitionOrTemplate(ToEmailConstant);
                    if (existingToEmailParameter != null)
                        return existingToEmailParameter;

                    return String.Empty;
                }
            }
            set
            {
                // Null is ignored, and for an internal contact the recipient cannot be overridden
                // here, so the value is dropped.
                if (value != null && !IsToEmailFromAFContact())
                {
                    SetConfigString(ToEmailConstant, value);
                    SaveConfigChanges();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the ToEmail attribute exists.
        /// </summary>
        public Boolean IsToEmailAttribute
        {
            get
            {
                Boolean result;
                // A missing or unparsable value yields false, because TryParse sets its out value
                // to false on failure.
                Boolean.TryParse(GetConfigStringValue(IsToEmailAttributeConstant), out result);
                return result;
            }
            set
            {
                SetConfigString(IsToEmailAttributeConstant, value.ToString());
                SaveConfigChanges();
            }
        }

        /// <summary>
        /// Gets or sets the send from email address.
        /// </summary>
        public String FromEmail
        {
            get
            {
                // If "Use global From email" is checked, return the global From email.
                if (!String.IsNullOrEmpty(GetConfigStringValue(UseGlobalFromEmailConstant)) && UseGlobalFromEmail)
                    return EmailHelper.Instance.FromEmail;

                String fromEmailConfigString = String.Empty;
                if (_configParser.ContainsName(FromEmailConstant))
                {
                    fromEmailConfigString = _configParser.GetValue(FromEmailConstant);
                }
                else
                {
                    fromEmailConfigString = GetParameterFromContactDefinitionOrTemplate(FromEmailConstant);
                }

                // The global sender is used for an empty address only when no UseGlobalFromEmail
                // value exists anywhere. An explicit "False" with no address returns empty, and
                // CanSend then reports the channel as not configured.
                if (String.IsNullOrEmpty(fromEmailConfigString))
                {
                    if (UseGlobalFromEmail)
                    {
                        if (String.IsNullOrEmpty(GetConfigStringValue(UseGlobalFromEmailConstant)))
                            return EmailHelper.Instance.FromEmail; // Contacts rely on default global settings
                    }
                }

                return fromEmailConfigString;
            }
            set
            {
                // Null or empty is ignored, so the sender address cannot be cleared through this
                // setter.
                if (!String.IsNullOrEmpty(value))
                {
                    SetConfigString(FromEmailConstant, value);
                    SaveConfigChanges();
                }
            }
        }

        /// <summary>
        /// Gets or sets the importance.
        /// </summary>
        /// <value>
        /// The importance.
        /// </value>
        public System.Net.Mail.MailPriority Importance
        {
            get { return GetImportance(GetConfigStringValue(ImportanceConstant)); }

            // Stored by enum name, e.g. "High". GetImportance reads it back case-insensitively.
            set { SetConfigStringValue(ImportanceConstant, value.ToString()); }
        }

        /// <summary>
        /// Gets or sets the email subject.
        /// </summary>
        public string Subject
        {
            get
            {
                // A stored subject is returned as is, even if it is empty. Only a missing entry
                // falls through to the generated default.
                if (_configParser.ContainsName(SubjectConstant))
                    return _configParser.GetValue(SubjectConstant);

                return GetDefaultSubject();
            }
            set
            {
                if (value != null)
                {
                    // A subject equal to the default is not stored. This lets the subject keep
                    // following the contact definition or the notification path if those change
                    // later.
                    if (GetDefaultSubject() != value)
                        SetConfigString(SubjectConstant, value);
                    else
                        _configParser.Remove(SubjectConstant);

                    SaveConfigChanges();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use global from email].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use global from email]; otherwise, <c>false</c>.
        /// </value>
        public Boolean UseGlobalFromEmail
        {
            get
            {
                // The default is true. It applies when nothing is stored; an unparsable value
                // yields false because TryParse overwrites the result.
                Boolean result = true;

                String useGlobalFromEmailString = GetConfigStringValue(UseGlobalFromEmailConstant);
                if (!String.IsNullOrEmpty(useGlobalFromEmailString))
                    Boolean.TryParse(useGlobalFromEmailString, out result);

                return result;
            }
            // Assigning true with nothing inherited removes the entry instead of writing it, since
            // the getter already defaults to true.
            set { SetConfigStringValue(UseGlobalFromEmailConstant, value.ToString()); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether plain text or HTML is used in email message body.
        /// </summary>
        /// <value>
        ///   <c>true</c> if HTML is used (default); <c>false</c> if plain text is used.
        /// </value>
        public Boolean UseHtml
        {
            get
            {
                // Same defaulting as UseGlobalFromEmail: empty means HTML, and an unparsable value
                // means plain text.
                Boolean result = true;

                String useHtml = GetConfigStringValue(UseHtmlConstant);
                if (!String.IsNullOrEmpty(useHtml))
                    Boolean.TryParse(useHtml, out result);

                return result;
            }
            set { SetConfigStringValue(UseHtmlConstant, value.ToString()); }
        }

        /// <summary>
        /// Gets or sets IncludeAcknowledgmentLinkConstant which specifies how the acknowledgment link will be handled.
        /// </summary>
        /// <value>
        /// Options are always include, never include and only with standard input.
        /// </value>
        public IncludeAcknowledgmentLinkOption IncludeAcknowledgmentLink
        {
            get
            {
                String includeAcknowledgmentLinkValue = GetConfigStringValue(IncludeAcknowledgmentLinkConstant);
                if (!String.IsNullOrEmpty(includeAcknowledgmentLinkValue))
                {
                    IncludeAcknowledgmentLinkOption includeAcknowledgmentLinkResult;
                    try
                    {
                        // The parse is case-insensitive, and Enum.Parse also accepts numeric
                        // strings. Any value it rejects falls back to OnlyWithStandardInput, the
                        // same as when nothing is stored.
                        includeAcknowledgmentLinkResult = (IncludeAcknowledgmentLinkOption)Enum.Parse(typeof(IncludeAcknowledgmentLinkOption), includeAcknowledgmentLinkValue, true);
                    }
                    catch
                    {
                        includeAcknowledgmentLinkResult = IncludeAcknowledgmentLinkOption.OnlyWithStandardInput;
                    }

                    return includeAcknowledgmentLinkResult;
                }

                return IncludeAcknowledgmentLinkOption.OnlyWithStandardInput;
            }
            set { SetConfigStringValue(IncludeAcknowledgmentLinkConstant, value.ToString()); }
        }

        /// <summary>
        /// Gets the test configuration string.
        /// </summary>
        internal String TestConfigString
        {
            get { return GetTestConfigString(); }
        }

        /// <summary>
        /// Load the default delivery format for email.
        /// </summary>
        /// <param name="format">The default delivery format for email.</param>
        public static void LoadDefaultDeliveryFormat(AFDeliveryFormat format)
        {
            format.Name = OSIsoft.AF.Notification.DeliveryChannel.UIResources.N_GlobalDefaultFormatName;
            // The format is only given its name and default subject, body and Normal importance;
            // no recipient or sender is set here.
            EmailFormatBuilder.Create(format).DefaultSubject().DefaultBody().Importance(System.Net.Mail.MailPriority.Normal);
        }

        /// <inheritdoc />
        public override void Send(AFNotificationContentResults results)
        {
            return;
        }

        /// <inheritdoc />
        public override void Test()
        {
        }

        /// <summary>
        /// Gets the test configuration string.
        /// </summary>
        public String GetTestConfigString()
        {
            //if To Email is from contact don't return a new config string
            if (_configParser.ContainsName(ToEmailConstant))
                return _configParser.Configuration;

            return GetTestConfigString(_configParser.Configuration, null, null, ToEmail, null);
        }

        #region Helper Functions

        /// <summary>
        /// The contact's own template is preferred; its contact definition's template is the
        /// fallback. Null input gives null.
        /// </summary>
        internal static AFNotificationContactTemplate GetNotificationContactTemplateFromNotificationContact(AFNotificationContact contact)
        {
            if (contact == null)
                return null;

            if (contact.Template != null)
                return contact.Template;

            AFNotificationContact contactDefinition = contact.ContactDefinition;
            if (contactDefinition != null)
                return contactDefinition.Template;

            return null;
        }

        /// <summary>
        /// Builds a new configuration from baseConfig plus the overrides, leaving the object
        /// untouched. Null or empty arguments add nothing and keep whatever the base holds.
        /// </summary>
        internal static String GetTestConfigString(String baseConfig, String smtpServer, String fromEmail, String toEmail, String subject)
        {
            AN.ANConfigStringParser newConfigParser = new AN.ANConfigStringParser();
            if (!String.IsNullOrEmpty(baseConfig))
                newConfigParser.Configuration = baseConfig;
            if (!String.IsNullOrEmpty(smtpServer))
                newConfigParser.AddNameValue(SMTPServerOverrideConstant, smtpServer);
            if (!String.IsNullOrEmpty(toEmail))
                newConfigParser.AddNameValue(ToEmailConstant, toEmail);
            // An explicit sender also pins UseGlobalFromEmail to False; otherwise the FromEmail
            // getter would ignore that sender whenever the global flag is true.
            if (!String.IsNullOrEmpty(fromEmail))
            {
                newConfigParser.AddNameValue(FromEmailConstant, fromEmail);
                newConfigParser.AddNameValue(UseGlobalFromEmailConstant, Boolean.FalseString);
            }
            else if (!newConfigParser.ContainsName(FromEmailConstant) && !newConfigParser.ContainsName(UseGlobalFromEmailConstant))
            {
                newConfigParser.AddNameValue(UseGlobalFromEmailConstant, Boolean.TrueString);
            }
            if (!String.IsNullOrEmpty(subject))
                newConfigParser.AddNameValue(SubjectConstant, subject);

            return newConfigParser.Configuration;
        }

        /// <summary>
        /// Each overload layers one more override on top of the previous one, so the earlier rules
        /// for sender and recipient still apply.
        /// </summary>
        internal static String GetTestConfigString(String baseConfig, String smtpServer, String fromEmail, String toEmail, String subject, String smtpServerPort)
        {
            AN.ANConfigStringParser newConfigParser = new AN.ANConfigStringParser();
            newConfigParser.Configuration = GetTestConfigString(baseConfig, smtpServer, fromEmail, toEmail, subject);

            if (!String.IsNullOrEmpty(smtpServerPort))
                newConfigParser.AddNameValue(SMTPServerPortOverrideConstant, smtpServerPort);

            return newConfigParser.Configuration;
        }

        internal static String GetTestConfigString(String baseConfig, String smtpServer, String fromEmail, String toEmail, String subject, String smtpServerPort, Boolean enableSSL)
        {
            AN.ANConfigStringParser newConfigParser = new AN.ANConfigStringParser();
            newConfigParser.Configuration = GetTestConfigString(baseConfig, smtpServer, fromEmail, toEmail, subject, smtpServerPort);
            // The SSL flag is always written, even when it is false, unlike the string overrides,
            // which are skipped when empty.
            newConfigParser.AddNameValue(SMTPServerSSLOverrideConstant, enableSSL.ToString());

            return newConfigParser.Configuration;
        }

        internal static String GetTestConfigString(String baseConfig, String smtpServer, String fromEmail, String toEmail, String subject, String smtpServerPort, Boolean enableSSL, SmtpHost primaryOrBackup)
        {
            AN.ANConfigStringParser newConfigParser = new AN.ANConfigStringParser();
            newConfigParser.Configuration = GetTestConfigString(baseConfig, smtpServer, fromEmail, toEmail, subject, smtpServerPort, enableSSL);

            // Only Backup is recorded; when the entry is absent, the primary host is implied.
            if (primaryOrBackup == SmtpHost.Backup)
                newConfigParser.AddNameValue(SMTPHostOverrideConstant, primaryOrBackup.ToString());

            return newConfigParser.Configuration;
        }

        /// <summary>
        /// Empty input, or any text Enum.Parse rejects, gives Normal. Names match
        /// case-insensitively, and numeric strings are also accepted.
        /// </summary>
        internal static System.Net.Mail.MailPriority GetImportance(String importance)
        {
            System.Net.Mail.MailPriority result;

            if (!String.IsNullOrEmpty(importance))
            {
                try
                {
                    result = (System.Net.Mail.MailPriority)Enum.Parse(typeof(System.Net.Mail.MailPriority), importance, true);
                }
                catch
                {
                    result = System.Net.Mail.MailPriority.Normal;
                }
            }
            else
            {
                return System.Net.Mail.MailPriority.Normal;
            }

            return result;
        }

        internal String GetDefaultSubject()
        {
            //case: new contact
            AFNotificationContact contactDefinition = GetContactDefinition();
            // A subject stored on the contact definition takes precedence over the generated one,
            // even if it is empty.
            if (contactDefinition != null)
            {
                AN.ANConfigStringParser configParserContactDef = new AN.ANConfigStringParser(contactDefinition.ConfigString);
                if (configParserContactDef.ContainsName(SubjectConstant))
                    return configParserContactDef.GetValue(SubjectConstant);
            }

            return GenerateDefaultSubjectForNotificationOrNotificationTemplate();
        }

        internal Boolean IsToEmailFromAFContact()
        {
            //If it is created by a contact, we check if the contact is an Internal contact or an External Contact
            AFNotificationContactTemplate template;
            // MissingMethodException is caught because the AF client in use may lack the members
            // used for contact-template lookup. In that case only the contact's direct Template is
            // used.
            if (NotificationContact != null)
            {
                //wrapped due to MissingMethodEx. will be caught. see #116586
                try { template = GetNotificationContactTemplateFromNotificationContact(NotificationContact); }
                catch (MissingMethodException) { template = NotificationContact.Template; }
            }
            else
                template = Template;

            // Only an internal template that has a Contact counts. Every other case is treated as
            // an external recipient whose address comes from configuration.
            if (template == null || template.Contact == null || template.IsInternal == false)
                return false;

            return true;
        }

        internal String GenerateDefaultSubjectForNotificationOrNotificationTemplate()
        {
            if (NotificationContact != null)
            {
                if (NotificationContact.Notification != null)
                {
                    // Example: a notification at path P produces "P " followed by the localized
                    // generated-event text and a period.
                    return NotificationContact.Notification.GetPath() + " " + OSIsoft.AF.Notification.DeliveryChannel.UIResources.N_GeneratedNewNotificationEvent + ".";
                }
                else
                {
                    //wrapped due to MissingMethodEx. will be caught. see #116586
                    try
                    {
                        if (NotificationContact.NotificationTemplate != null)
                            return GetDefaultSubjectForNotificationTemplate();
                        else
                            return String.Empty;
                    }
                    catch (MissingMethodException)
                    {
                        return String.Empty;
                    }
                }
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Returns null when there is no contact, or when neither source defines the parameter. The
        /// template is consulted only if the contact definition's value is null or empty and the
        /// definition has a template.
        /// </summary>
        private String GetParameterFromContactDefinitionOrTemplate(String parameter)
        {
            AFNotificationContact contact = NotificationContact;
            String result = null;
            if (contact != null)
            {
                if (contact.ContactDefinition != null)
                {

                    AN.ANConfigStringParser configParserContactDef = new AN.ANConfigStringParser(contact.ContactDefinition.ConfigString);

                    result = configParserContactDef.GetValue(parameter);

                    if (String.IsNullOrEmpty(result) && contact.ContactDefinition.Template != null)
                    {
                        AN.ANConfigStringParser configParserTemplate = new AN.ANConfigStringParser(contact.ContactDefinition.Template.ConfigString);

                        result = configParserTemplate.GetValue(parameter);
                    }
                }
                else if (contact.Template != null)
                {
                    AN.ANConfigStringParser configParserTemplate = new AN.ANConfigStringParser(contact.Template.ConfigString);

                    result = configParserTemplate.GetValue(parameter);
                }
            }

            return result;
        }

        private void SetConfigString(String parameter, String value)
        {
            //If an existing object and same as existing value, remove all related config for setting
            //else just add/edit parameter name value
            if (NotificationContact != null)
            {
                String contactParam = GetParameterFromContactDefinitionOrTemplate(parameter);
                // A value equal to the inherited one is removed locally rather than stored, so
                // later changes to the contact definition or template still take effect.
                if (contactParam != null && contactParam == value)
                {
                    if (_configParser.ContainsName(parameter))
                        _configParser.Remove(parameter);
                }
                else
                {
                    _configParser.AddNameValue(parameter, value);
                }
            }
            else
            {
                _configParser.AddNameValue(parameter, value);
            }
        }

        /// <summary>
        /// The recipient is checked before the sender, so with both empty the recipient error is
        /// the one raised.
        /// </summary>
        private Boolean CanSend(Boolean throwException)
        {
            if (String.IsNullOrEmpty(ToEmail))
            {
                if (throwException)
                    throw new Exception("Empty Recipient Email");
                else
                    return false;
            }
            if (String.IsNullOrEmpty(FromEmail))
            {
                if (throwException)
                    throw new Exception("Empty Sender Email");
                else
                    return false;
            }

            return true;
        }

        //pass through wrapper to catch exceptions. see #116586
        private AFNotificationContact GetContactDefinition()
        {
            try
            {
                if (NotificationContact != null)
                    return ContactDefinitionWrapper();
            }
            catch (MissingMethodException)
            {
                return null;
            }
            return null;
        }

        //wrapper to catch exception in GetContactDefinition()
        private AFNotificationContact ContactDefinitionWrapper()
        {
            return NotificationContact.ContactDefinition;
        }

        private String GetDefaultSubjectForNotificationTemplate()
        {
            return NotificationContact.NotificationTemplate.GetPath() + " " + OSIsoft.AF.Notification.DeliveryChannel.UIResources.N_GeneratedNewNotificationEvent + ".";
        }

        /// <summary>
        /// Gets the config value from this object's config, otherwise from the Contact Definition or Template. Returns an empty string if not found.
        /// </summary>
        private String GetConfigStringValue(String parameter)
        {
            // Never returns null: anything missing in every source comes back as an empty string,
            // which the getters treat as "use the default".
            String result = String.Empty;
            if (_configParser.ContainsName(parameter))
            {
                result = _configParser.GetValue(parameter);
            }
            else
            {
                result = GetParameterFromContactDefinitionOrTemplate(parameter);
                if (result == null)
                    result = String.Empty;
            }
            return result;
        }

        /// <summary>
        /// Sets a config value new to the Email Delivery object. Can cause deleting this object's config entry if same as corresponding Contact/Template value is set.
        /// </summary>
        private void SetConfigStringValue(String parameter, String value)
        {
            // Null or empty values are ignored entirely, so a setting cannot be cleared through
            // this method.
            if (!String.IsNullOrEmpty(value))
            {
                //if setting to true and no contact def or template, remove config because getter defaults to true
                if ((String.Compare(value, Boolean.TrueString, false) == 0)
                    && String.IsNullOrEmpty(GetParameterFromContactDefinitionOrTemplate(parameter)))
                {
                    if (_configParser.ContainsName(parameter))
                    {
                        _configParser.Remove(parameter);
                        SaveConfigChanges();
                    }
                }
                else
                {
                    SetConfigString(parameter, value.ToString());
                    SaveConfigChanges();
                }
            }
        }
        #endregion

        private static readonly String FromEmailConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.FromEmail;
        private static readonly String ToEmailConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.ToEmail;
        private static readonly String SMTPServerOverrideConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.SMTPServerOverride;
        private static readonly String SMTPServerPortOverrideConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.SMTPServerPortOverride;
        private static readonly String SMTPServerSSLOverrideConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.SMTPServerSSLOverride;
        private static readonly String SMTPHostOverrideConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.SMTPHostOverride;

        private static readonly string UseGlobalFromEmailConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.UseGlobalFromEmail;
        private static readonly string UseHtmlConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.UseHtml;
        private static readonly string IncludeAcknowledgmentLinkConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.IncludeAcknowledgmentLink;
        private static readonly String IsToEmailAttributeConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.IsToEmailAttribute;

        private OSIsoft.AN.ANConfigStringParser _configParser;

        /// <summary>
        /// The shim is chosen once per process, when the type is first used, and is shared by every
        /// instance.
        /// </summary>
        private readonly static ICompatibilityShim _Shim = EmailCompatibilityShimSelector.GetShim();

        #region  Load/Init

        /// <summary>
        /// The config manager type.
        /// </summary>
        public static Type ConfigurationManagerType
        {
            get
            {
                return typeof(OSIsoft.AF.Notification.DeliveryChannel.Compatibility.Version285.EmailMessageConfigurationManager);
            }
        }

        /// <summary>
        /// The Editor Factory. Used in AFSDKUI for AFPlugInType decorator.
        /// </summary>
        public static Object EditorFactory { get; } = new EmailEditorFactory();

        /// <summary>
        /// Checks for global SMTP settings config in EmailHelper Instance.
        /// </summary>
        /// <param name="piSystem"></param>
        /// <returns>True if global SMTP settings config is in EmailHelper Instance.</returns>
        public static Boolean IsGloballyConfigured(PISystem piSystem)
        {
            EmailHelper hp = EmailHelper.Instance;
            // Initialize is called on the shared singleton each time, so the result reflects the
            // given PI System.
            hp.Initialize(piSystem);
            return hp.IsConfigured;
        }

        #region PINotify backward compatibility

        /// <summary>
        /// Backward compatible send entry point; does nothing.
        /// </summary>
        /// <param name="processedFormat">Contains information required to send the notification as an email.</param>
        /// <param name="test">Whether the send attempt is a test attempt.</param>
        public void Send(OSIsoft.AN.Notification.ANProcessedDeliveryFormat processedFormat, Boolean test)
        {
            return;
        }

        #endregion

        #endregion
    }
}
