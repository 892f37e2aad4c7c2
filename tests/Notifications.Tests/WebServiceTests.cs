/*
 * Tests the web-service delivery channel end to end on the shared fixture. The fixture's Web part
 * records every REST request and SOAP call it receives, with method, body, headers and arguments,
 * and CreateClient gives a client of the notifications service whose TestDeliveryFormat sends one
 * delivery. Two tests build the config string in the channel's editor, one saves a credential
 * through CredentialForm first, and the others write the string by hand. Each delivery test counts
 * the recorded requests first and skips that many, so requests from other tests are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Notification.DeliveryChannel;
using OSIsoft.AN.Notification.Content;
using OSIsoft.PINotifications.Client;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.Content.Metadata;
using OSIsoft.PINotifications.WCF;
using Xunit;

namespace Notifications.Tests
{
    /// <summary>
    /// The web-service delivery channel (047): an endpoint configured in its editor (under an X display), then a
    /// format test-sent by the notifications service to the local REST endpoint or SOAP web service.
    /// </summary>
    [Collection("Notifications")]
    public class WebServiceTests
    {
        private readonly NotificationsFixture _fixture;

        public WebServiceTests(NotificationsFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>A format's properties as its editor saves them: body parameters by name.</summary>
        private static Dictionary<string, string> Body(params (string Name, WebServiceContentValueType Type, ContentEvaluationInfo Info)[] parameters)
        {
            // Each parameter becomes a key "parameter:" plus its name, whose value is the JSON of
            // its value type, a string parameter type and its content info. For example,
            // Literal("subject", "Overheat") gives the key "parameter:subject". ToDictionary
            // throws if two parameters share a name.
            return parameters.ToDictionary(p => "parameter:" + p.Name, p => JsonConvert.SerializeObject(
                new WebServiceContentEvaluationInfo { ValueType = p.Type, ParameterType = "System.String", ContentInfo = p.Info }));
        }

        /// <summary>
        /// For the Value type, the text to send travels in the content info's Name, so "Overheat on
        /// Reactor" is sent unchanged.
        /// </summary>
        private static (string, WebServiceContentValueType, ContentEvaluationInfo) Literal(string name, string value)
            => (name, WebServiceContentValueType.Value, new ContentEvaluationInfo { Name = value });

        [Fact]
        public void RestDeliveryPostsTheFormatToTheEndpoint()
        {
            // As a user sets the endpoint up in the editor: a REST channel of a contact template, its URL and method.
            var channel = new WebService { ConfigString = "", Style = "REST",
                Template = new AFNotificationContactTemplate(_fixture.Server, "Hook-" + Guid.NewGuid().ToString("N").Substring(0, 6)) };
            string config;
            using (var editor = new WebServiceDCEditor(channel))
            using (var host = new Form())
            {
                host.Controls.Add(editor);
                host.Show();
                var url = NotificationsFixture.Find<TextBox>(editor, "urlTextBox");
                var method = NotificationsFixture.Find<ComboBox>(editor, "cboHttpMethod");
                // Focus moves from box to box as it would for a user, so any handler the editor
                // runs when a box gains or loses focus runs here as well.
                url.Focus();
                url.Text = _fixture.Web.RestUrl;
                method.Focus();
                method.SelectedItem = "POST";
                // The config string is read inside the using block, while the editor and its
                // controls still exist.
                config = editor.GetConfigString();
            }
            // A Content parameter takes the Name property of the System content, so it resolves to
            // the server's name, which the last assertion checks.
            var systemName = ("system", WebServiceContentValueType.Content,
                new ContentEvaluationInfo { Id = WellKnownContentTypes.System.Id, PropertyId = (int)ObjectProperties.Name });
            int before = _fixture.Web.Requests.Count;

            // The delivery goes through the notifications service with the editor's config string,
            // not through the editor itself.
            TestDeliveryFormatResponse response = _fixture.CreateClient().TestDeliveryFormat("WebService", new TestDeliveryFormatRequest
            {
                ConfigString = config,
                Properties = Body(Literal("subject", "Overheat on Reactor"), systemName)
            });

            // On failure, the service's Error text becomes the assertion message.
            Assert.True(response.IsSuccessful, response.Error);
            var request = _fixture.Web.Requests.Skip(before).Single();
            Assert.Equal("POST", request.Method);
            // The body is a JSON object with one property per parameter name: "subject" from the
            // literal and "system" from the content.
            JObject body = JObject.Parse(request.Body);
            Assert.Equal("Overheat on Reactor", (string)body["subject"]);
            Assert.Equal(_fixture.Server.Name, (string)body["system"]);
        }

        [Fact]
        public void SoapDeliveryCallsTheWebMethod()
        {
            // As a user sets the endpoint up in the editor: leaving the URL box reads the service description,
            // whose services and methods the SOAP panel then offers.
            string config;
            using (var editor = new WebServiceDCEditor(new WebService { ConfigString = "" }))
            using (var host = new Form())
            {
                host.Controls.Add(editor);
                host.Show();
                var url = NotificationsFixture.Find<TextBox>(editor, "webServiceUrlTextBox");
                var service = NotificationsFixture.Find<ComboBox>(editor, "webServiceComboBox");
                var method = NotificationsFixture.Find<ComboBox>(editor, "webMethodComboBox");
                url.Focus();
                url.Text = _fixture.Web.SoapUrl;
                // Moving focus to the service box makes the URL box lose focus, which is when the
                // editor reads the service description. The combo therefore already lists
                // NotificationService on the next line.
                service.Focus();
                Assert.Equal(new object[] { "NotificationService" }, service.Items.Cast<object>());
                service.SelectedIndex = 0;
                // Choosing the service fills the method box, here with Notify as its only entry.
                Assert.Equal(new object[] { "Notify" }, method.Items.Cast<object>());
                method.SelectedIndex = 0;
                config = editor.GetConfigString();
            }
            int before = _fixture.Web.Requests.Count;

            TestDeliveryFormatResponse response = _fixture.CreateClient().TestDeliveryFormat("WebService", new TestDeliveryFormatRequest
            {
                ConfigString = config,
                Properties = Body(Literal("subject", "Overheat"), Literal("message", "Reactor above 80"))
            });

            Assert.True(response.IsSuccessful, response.Error);
            var call = _fixture.Web.Requests.Skip(before).Single();
            Assert.Equal("Notify", call.SoapMethod);
            Assert.Equal("Overheat", call.SoapArguments["subject"]);
            Assert.Equal("Reactor above 80", call.SoapArguments["message"]);
        }

        [Fact]
        public void CredentialSavedInTheCredentialFormAuthenticatesRestDeliveries()
        {
            var contactId = Guid.NewGuid();
            IClientToManagerWCFContract client = _fixture.CreateClient();
            using (var form = new CredentialForm(client))
            {
                form.ScrapeUI = () => { };
                // The form starts in Windows mode for a new contact id, so AuthenticationOption
                // can only become Basic after the save below.
                form.SetAuthenticationOption(WebServiceAuthenticationMode.Windows, contactId, client);
                form.Show();
                NotificationsFixture.Find<RadioButton>(form, "rbtnBasic").Checked = true;
                NotificationsFixture.Find<TextBox>(form, "txtUserName").Text = "svc-notify";
                // The password contains a non-ASCII character; the expected header on the last
                // line encodes it as UTF-8.
                NotificationsFixture.Find<TextBox>(form, "txtPassword").Text = "pä55word";
                NotificationsFixture.Find<Button>(form, "btnSave").PerformClick();

                // Basic is recorded once the service accepted the credential. (The form then closes on Windows;
                // under Mono the emptied password box keeps the focus and its validation cancels the close.)
                Assert.True(NotificationsFixture.PumpUntil(() => form.AuthenticationOption == WebServiceAuthenticationMode.Basic, TimeSpan.FromSeconds(30)),
                    NotificationsFixture.Find<RichTextBox>(form, "txtBoxStatus").Text);
            }
            int before = _fixture.Web.Requests.Count;

            TestDeliveryFormatResponse response = client.TestDeliveryFormat("WebService", new TestDeliveryFormatRequest
            {
                ConfigString = "Style=REST;Url=" + _fixture.Web.RestUrl + ";HttpMethod=POST;AuthenticationOption=Basic;",
                NotificationContactTemplateId = contactId,
                Properties = Body(Literal("subject", "Overheat"))
            });

            Assert.True(response.IsSuccessful, response.Error);
            string authorization = _fixture.Web.Requests.Skip(before).Single().Headers["Authorization"];
            // A Basic header is base64 of the UTF-8 bytes of "user:password". "ä" takes two bytes
            // in UTF-8, so a one-byte encoding of it would give a different header.
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("svc-notify:pä55word")), authorization);
        }

        [Fact]
        public void SoapDeliveryToAMethodTheServiceLacksFails()
        {
            TestDeliveryFormatResponse response = _fixture.CreateClient().TestDeliveryFormat("WebService", new TestDeliveryFormatRequest
            {
                ConfigString = "Style=SOAP;WebServiceURL=" + _fixture.Web.SoapUrl + ";WebServiceName=NotificationService;WebServiceMethod=Escalate;AuthenticationOption=Anonymous;",
                Properties = Body(Literal("subject", "Overheat"))
            });

            Assert.False(response.IsSuccessful);
            Assert.Contains("Unable to find method", response.Error);
        }

        [Fact]
        public void RestDeliveryTheEndpointRejectsFails()
        {
            TestDeliveryFormatResponse response = _fixture.CreateClient().TestDeliveryFormat("WebService", new TestDeliveryFormatRequest
            {
                ConfigString = "Style=REST;Url=http://localhost:" + _fixture.Web.Port + "/missing;HttpMethod=POST;AuthenticationOption=Anonymous;",
                Properties = Body(Literal("subject", "Overheat"))
            });

            Assert.False(response.IsSuccessful);
            Assert.Contains("404", response.Error);
        }

        [Fact]
        public void RestContentKeepsDecimalsAndGroupedTextOnAGermanMachine()
        {
            // The REST body a service on a German-culture machine builds from literal values.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // With CatchExceptions set to false, any failure in the converter reaches the test
                // as an exception instead of being caught inside it.
                string content = new OSIsoft.PINotifications.WebService.Rest.JsonContentConverter { CatchExceptions = false }.GetContentString(
                    new Dictionary<OSIsoft.PINotifications.WebService.ParameterPath, object>
                    {
                        { OSIsoft.PINotifications.WebService.ParameterPath.Parse("level"), "1.5" },
                        { OSIsoft.PINotifications.WebService.ParameterPath.Parse("batch"), "1,234" }
                    });

                JObject body = JObject.Parse(content);
                // Although de-DE uses a comma as its decimal separator, "1.5" becomes the JSON
                // number 1.5, and "1,234" stays a string instead of being read as 1.234 or 1234.
                Assert.Equal(JTokenType.Float, body["level"].Type);
                Assert.Equal(1.5, (double)body["level"]);
                Assert.Equal(JTokenType.String, body["batch"].Type);
                Assert.Equal("1,234", (string)body["batch"]);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PasswordTooLongForTheServiceKeyIsRefused()
        {
            // ThrowsAny accepts CryptographicException or any type derived from it for a
            // 300-character password.
            Assert.ThrowsAny<CryptographicException>(() => ClientExtensions.SetCredential(_fixture.CreateClient(), Guid.NewGuid().ToString(), "svc-notify", new string('x', 300)));
        }
    }
}
