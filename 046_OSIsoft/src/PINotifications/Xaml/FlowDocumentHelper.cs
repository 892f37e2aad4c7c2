using System.Windows.Documents;
using OSIsoft.AN.Notification;
using OSIsoft.AN.Notification.Content;
using OSIsoft.PINotifications.Formatting.Content.Metadata;

namespace OSIsoft.PINotifications.Xaml
{
    /// <summary>
    /// Builds the documents of the default e-mail format: a subject naming the rule and its
    /// target, and a body listing the standard notification content.
    /// </summary>
    internal static class FlowDocumentHelper
    {
        public static FlowDocument CreateDocument()
        {
            return new FlowDocument();
        }

        /// <summary>
        /// "&lt;rule name&gt; - &lt;target name&gt;".
        /// </summary>
        public static Paragraph CreateDefaultSubjectParagraph()
        {
            return new Paragraph()
                .AddInline(Content(Constants.NotificationRuleGuid, (int)NotificationProperties.Name))
                .AddInline(" - ")
                .AddInline(Content(Constants.TargetGuid, (int)ElementProperties.Name));
        }

        /// <summary>
        /// One line per item: rule, target, start time, severity and, when asked, the link to the
        /// event details.
        /// </summary>
        public static Section CreateStandardContentSection(bool includeEventDetailsLink)
        {
            var section = new Section();
            section.Blocks.Add(Line("Notification rule: ", Content(Constants.NotificationRuleGuid, (int)NotificationProperties.Name)));
            section.Blocks.Add(Line("Target: ", Content(Constants.TargetGuid, (int)ElementProperties.Path)));
            section.Blocks.Add(Line("Start time: ", Content(Constants.EventFrameGuid, (int)EventFrameProperties.StartTime)));
            section.Blocks.Add(Line("Severity: ", Content(Constants.EventFrameGuid, (int)EventFrameProperties.Severity)));
            if (includeEventDetailsLink)
                section.Blocks.Add(Line("Event details: ", Content(Constants.EventDetailsHyperlinkGuid, (int)EventFrameProperties.Name)));
            return section;
        }

        private static Paragraph Line(string label, Inline content)
        {
            return new Paragraph().AddInline(label).AddInline(content);
        }

        private static ANInlineContent Content(System.Guid contentId, int property)
        {
            return new ANInlineContent(contentId, property);
        }
    }
}
