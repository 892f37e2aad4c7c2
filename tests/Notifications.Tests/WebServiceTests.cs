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
            return parameters.ToDictionary(p => "parameter:" + p.Name, p => JsonConvert.SerializeObject(
                new WebServiceContentEvaluationInfo { ValueType = p.Type, ParameterType = "System.String", ContentInfo = p.Info }));
        }

        private static (string, WebServiceContentValueType, ContentEvaluationInfo) Literal(string name, string value)
            => (name, WebServiceContentValueType.Value, new ContentEvaluationInfo { Name = value });

        [Fact]
        public void RestDeliveryPostsTheFormatToTheEndpoint()
        {
            // The editor's REST panel needs the endpoint's contact template, which the asset-server stand-in
            // cannot hold yet; the channel is configured through the same options the panel writes.
            var channel = new WebService { ConfigString = "" };
            channel.Style = "REST";
            channel.Url = _fixture.Web.RestUrl;
            channel.HttpMethod = "POST";
            channel.AuthenticationOption = WebServiceAuthenticationMode.Anonymous;
            string config = channel.ConfigString;
            var systemName = ("system", WebServiceContentValueType.Content,
                new ContentEvaluationInfo { Id = WellKnownContentTypes.System.Id, PropertyId = (int)ObjectProperties.Name });
            int before = _fixture.Web.Requests.Count;

            TestDeliveryFormatResponse response = _fixture.CreateClient().TestDeliveryFormat("WebService", new TestDeliveryFormatRequest
            {
                ConfigString = config,
                Properties = Body(Literal("subject", "Overheat on Reactor"), systemName)
            });

            Assert.True(response.IsSuccessful, response.Error);
            var request = _fixture.Web.Requests.Skip(before).Single();
            Assert.Equal("POST", request.Method);
            JObject body = JObject.Parse(request.Body);
            Assert.Equal("Overheat on Reactor", (string)body["subject"]);
            Assert.Equal(_fixture.Server.Name, (string)body["system"]);
        }

        [Fact]
        public void SoapDeliveryCallsTheWebMethod()
        {
            // The editor's SOAP panel does not come back under Mono yet (see /tmp/notes/19-status.md); the channel
            // is configured through the options that panel writes.
            string config = "Style=SOAP;WebServiceURL=" + _fixture.Web.SoapUrl
                + ";WebServiceName=NotificationService;WebServiceMethod=Notify;AuthenticationOption=Anonymous;";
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
                form.SetAuthenticationOption(WebServiceAuthenticationMode.Windows, contactId, client);
                form.Show();
                NotificationsFixture.Find<RadioButton>(form, "rbtnBasic").Checked = true;
                NotificationsFixture.Find<TextBox>(form, "txtUserName").Text = "svc-notify";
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
        public void PasswordTooLongForTheServiceKeyIsRefused()
        {
            Assert.ThrowsAny<CryptographicException>(() => ClientExtensions.SetCredential(_fixture.CreateClient(), Guid.NewGuid().ToString(), "svc-notify", new string('x', 300)));
        }
    }
}
