/*
 * Tests of the e-mail delivery channel that share one NotificationsFixture through the
 * "Notifications" collection, which supplies the asset server, the SMTP sink and the notifications
 * client. The settings test fills the EmailGlobalConfig controls and clicks the primary test
 * button, with AnsweringDialogs taking the place of the prompts, then checks what the sink
 * received. The other tests upload the channel's plug-in assembly and refresh the server before
 * asking for the "Email" plug-in, then inspect the channel through its editor or by reflection.
 * Expected texts are read from the channel assembly's resources, so they follow its own wording.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Notification.DeliveryChannel;
using OSIsoft.AN.UI;
using Xunit;

namespace Notifications.Tests
{
    /// <summary>
    /// The e-mail delivery channel (046): its global settings dialog and its contact editor, under an X display.
    /// </summary>
    [Collection("Notifications")]
    public class EmailTests
    {
        /// <summary>
        /// One fixture instance is shared by every test in the collection, so tests use unique
        /// names and count sink messages relative to a starting point.
        /// </summary>
        private readonly NotificationsFixture _fixture;

        public EmailTests(NotificationsFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>Answers the dialogs the settings dialog opens, and keeps what it was told.</summary>
        private sealed class AnsweringDialogs : IDialogHelper
        {
            /// <summary>
            /// Address is what the address prompt returns; Infos keeps only each message's caption,
            /// and Errors keeps each error text.
            /// </summary>
            public string Address;
            public readonly List<string> Infos = new List<string>();
            public readonly List<string> Errors = new List<string>();

            public void SetOwner(object owner) { }
            /// <summary>
            /// Always answers OK with Address, so the test button sends to that address without any
            /// user input.
            /// </summary>
            public SingleParameterDialogResult ShowAddressDialog(string initialEmail) => new SingleParameterDialogResult { Ok = true, ParameterValue = Address };
            public void ShowInfoMessage(string caption, string name, string message) => Infos.Add(caption);
            public void DisplayErrorMessage(Exception exception) => Errors.Add(exception.Message);
            public void DisplayErrorMessage(string message) => Errors.Add(message);
        }

        /// <summary>
        /// Reads a named string from the channel assembly's UIResources for the current UI culture;
        /// ResourceManager.GetString gives null if the name is missing.
        /// </summary>
        private static string EmailText(string name)
        {
            return new ResourceManager("OSIsoft.AF.Notification.DeliveryChannel.UIResources", typeof(Email).Assembly).GetString(name);
        }

        [Fact]
        public void GlobalSettingsTestSendsAMessageTheSmtpServerReceives()
        {
            var dialogs = new AnsweringDialogs { Address = "operator@plant.example" };
            using (var form = new EmailGlobalConfig(new EmailConfigurationProvider(_fixture.Server), dialogs, _fixture.CreateClient(), false))
            {
                form.Show();
                NotificationsFixture.Find<TextBox>(form, "txtSMTPServer").Text = "localhost";
                NotificationsFixture.Find<NumericUpDown>(form, "numPrimaryPort").Value = _fixture.Smtp.Port;
                NotificationsFixture.Find<CheckBox>(form, "chkSMTPEnableSSL").Checked = false;
                NotificationsFixture.Find<TextBox>(form, "txtSenderEmail").Text = "notifications@plant.example";
                // The sink outlives this test, so the count taken here lets Skip(before).Single()
                // pick out the one message this click sent.
                int before = _fixture.Smtp.Messages.Count;

                // No messages are pumped after the click: the assertions expect the send and the
                // info message to have happened by the time PerformClick returns.
                NotificationsFixture.Find<Button>(form, "btnTestPrimary").PerformClick();

                Assert.Empty(dialogs.Errors);
                Assert.Equal(new[] { EmailText("N_SentSuccessfully") }, dialogs.Infos);
                var mail = _fixture.Smtp.Messages.Skip(before).Single();
                Assert.Equal("notifications@plant.example", mail.From);
                Assert.Equal(new[] { "operator@plant.example" }, mail.To);
                Assert.Equal(EmailText("N_PrimaryTestEmailSubject"), mail.Header("Subject"));
            }
        }

        [Fact]
        public void ContactWithoutRecipientIsNotConfigured()
        {
            // As the explorer does: the plug-in registered on the server, a contact template using it, and
            // the editor its channel names (both from the plug-in assembly the server hands out).
            _fixture.Server.UploadPlugInAssembly(typeof(Email).Assembly.Location, true);
            _fixture.Server.Refresh();
            // The random suffix keeps the template name unique on the shared server.
            var template = new AFNotificationContactTemplate(_fixture.Server, "Ops-" + Guid.NewGuid().ToString("N").Substring(0, 6))
                { DeliveryChannelPlugIn = _fixture.Server.DeliveryChannelPlugIns["Email"] };
            AFDeliveryChannel channel = template.DeliveryChannel;
            Assert.Equal("Email", channel.GetType().Name);
            // The editor type comes from the channel and is built by reflection with the channel
            // as its only argument; it is placed in a shown form so that its controls are created.
            using (var editor = (PlugInEditor)Activator.CreateInstance(channel.EditorType, channel))
            using (var host = new Form())
            {
                host.Controls.Add(editor);
                host.Show();
                NotificationsFixture.Find<RadioButton>(editor, "optCustom").Checked = true;
                NotificationsFixture.Find<TextBox>(editor, "txtFromEmailAddress").Text = "notifications@plant.example";
                NotificationsFixture.Find<TextBox>(editor, "txtToEmailAddress").Text = "";
                // Called for its effect on the channel: the return value is ignored and
                // IsConfigured is read afterwards.
                editor.GetConfigString();
                Assert.False(channel.IsConfigured);

                // Only the To field differs from the first attempt, so an empty recipient alone is
                // what left the channel unconfigured.
                NotificationsFixture.Find<TextBox>(editor, "txtToEmailAddress").Text = "operator@plant.example";
                editor.GetConfigString();
                Assert.True(channel.IsConfigured);
            }
        }

        [Fact]
        public void DefaultSubjectOfANotificationTemplateContactNamesTheTemplate()
        {
            // A contact added to a notification template by name alone has no contact template.
            _fixture.Server.UploadPlugInAssembly(typeof(Email).Assembly.Location, true);
            _fixture.Server.Refresh();
            var notificationTemplate = new AFNotificationTemplate("Overflow");
            AFNotificationContact contact = notificationTemplate.NotificationContacts.Add("Ops");
            contact.DeliveryChannelPlugIn = _fixture.Server.DeliveryChannelPlugIns["Email"];
            AFDeliveryChannel channel = contact.DeliveryChannel;
            // Subject is read by reflection because it is not on AFDeliveryChannel; the expected
            // text is the template name, a space, the resource text and a full stop.
            Assert.Equal("Overflow " + EmailText("N_GeneratedNewNotificationEvent") + ".", channel.GetType().GetProperty("Subject").GetValue(channel));
        }

        [Fact]
        public void NotificationFromATemplateContactWithoutContactTemplateHasNoRecipientYet()
        {
            _fixture.Server.UploadPlugInAssembly(typeof(Email).Assembly.Location, true);
            _fixture.Server.Refresh();
            AFDatabase database = _fixture.Server.Databases.Add("Plant-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            var notificationTemplate = new AFNotificationTemplate("Overflow");
            database.ElementTemplates.Add(notificationTemplate);
            notificationTemplate.NotificationContacts.Add("Ops").DeliveryChannelPlugIn = _fixture.Server.DeliveryChannelPlugIns["Email"];
            // The contact is reached by its name "Ops" on a notification made from the template;
            // ToEmail is expected to be an empty string, not null.
            AFDeliveryChannel channel = new AFNotification(database, "Tank overflow", notificationTemplate, null).NotificationContacts["Ops"].DeliveryChannel;
            Assert.Equal("", channel.GetType().GetProperty("ToEmail").GetValue(channel));
        }
    }
}
