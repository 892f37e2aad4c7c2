using System.Collections.Generic;
using System.Net.Mail;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Xaml;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Builds a well formed <see cref="AFDeliveryFormat"/> for Email
    /// </summary>
    /// <example>
    /// <code>
    /// // Create a new AFDeliveryFormat with 'body body' and importance high in the default category
    /// var format = EmailFormatBuilder.Create(channel.CreateDefaultDeliveryFormat(NotificationSubject.AFEvent)).Body("body body").Importance(MailPriority.High).Build();
    /// </code>
    /// </example>
    public class EmailFormatBuilder
    {
        /// <summary>
        /// The same dictionary the caller passed, not a copy, so every setter writes straight into
        /// it.
        /// </summary>
        private readonly IDictionary<string, string> _properties;

        /// <summary>
        /// Creates a builder that applies changes to the given properties. The factory method <see cref="Create"/> can be used instead
        /// </summary>
        public EmailFormatBuilder(IDictionary<string, string> properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// Creates a new builder that will apply changes to the given format
        /// </summary>
        /// <param name="format">The format that will receive new properties</param>
        /// <returns>The new builder</returns>
        public static EmailFormatBuilder Create(AFDeliveryFormat format)
        {
            // Writes go into format.Properties itself; a null format throws
            // NullReferenceException.
            return new EmailFormatBuilder(format.Properties);
        }

        /// <summary>
        /// Ue this method to get the default subject instead of using the GetNotificationSubjectDefaultFlowDocument method in the OSIsoft.PINotifications.Xaml.NotificationXmlHelper class
        /// </summary>
        public static string GetDefaultGlobalSubject()
        {
            return CreateSubject();
        }

        /// <summary>
        /// Use this method to get the default Body instead of using the method GetNotificationDefaultXaml in the OSIsoft.AN.Notification.Framework.Xaml.NotificationXmlHelper class
        /// </summary>
        public static string GetDefaultGlobalBody()
        {
            // A new document is built on each call, with false passed to
            // CreateStandardContentSection.
            var document = FlowDocumentHelper.CreateDocument();
            document.Blocks.Add(FlowDocumentHelper.CreateStandardContentSection(false));
            // Stored as a XAML string, which is the form the Body property holds.
            return XamlFixups.Save(document);
        }

        /// <summary>
        /// Uses the default email subject (<see cref="FlowDocumentHelper.CreateDefaultSubjectParagraph()"/>) for the subject
        /// </summary>
        /// <returns>The updated builder</returns>
        public EmailFormatBuilder DefaultSubject()
        {
            return Subject(GetDefaultGlobalSubject());
        }

        /// <summary>
        /// Sets the Subject pattern that will be used for each generated notification
        /// </summary>
        /// <param name="subject">The email subject pattern</param>
        /// <returns>The updated builder</returns>
        public EmailFormatBuilder Subject(string subject)
        {
            // The indexer overwrites an existing subject or adds one if absent; the value is
            // stored as given, null included.
            _properties[Email.SubjectConstant] = subject;
            return this;
        }

        /// <summary>
        /// Uses the default email body (<see cref="OSIsoft.PINotifications.Xaml.FlowDocumentHelper.CreateStandardContentSection(bool)"/>) for the body
        /// </summary>
        /// <returns>The updated builder</returns>
        public EmailFormatBuilder DefaultBody()
        {
            return Body(GetDefaultGlobalBody());
        }

        /// <summary>
        /// Sets the body pattern that will be used for each generated notification
        /// </summary>
        /// <param name="body">The body pattern</param>
        /// <returns>The updated builder</returns>
        public EmailFormatBuilder Body(string body)
        {
            _properties[Email.BodyConstant] = body;
            return this;
        }

        /// <summary>
        /// Sets the importance used for each generated notification
        /// </summary>
        /// <param name="importance">The email importance</param>
        /// <returns>The updated builder</returns>
        public EmailFormatBuilder Importance(MailPriority importance)
        {
            // Stored as the enum name, e.g. MailPriority.High becomes "High".
            _properties[Email.ImportanceConstant] = importance.ToString();
            return this;
        }

        /// <summary>
        /// Builds a fresh document on each call, so the default subject is never shared between
        /// formats.
        /// </summary>
        static string CreateSubject()
        {
            var document = FlowDocumentHelper.CreateDocument();
            var emailSubjectParagraph = FlowDocumentHelper.CreateDefaultSubjectParagraph();
            document.Blocks.Add(emailSubjectParagraph);
            return XamlFixups.Save(document);
        }

    }
}
