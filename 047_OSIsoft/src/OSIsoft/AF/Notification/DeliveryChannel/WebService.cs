namespace OSIsoft.AF.Notification.DeliveryChannel {
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using OSIsoft.PINotifications.Internal;
    using OSIsoft.PINotifications.Internal.Legacy;
    using OSIsoft.AN.Notification;

    /// <summary>
    /// Represents a delivery channel that invokes a web service.
    /// </summary>
    [Serializable]
    [Guid("145C35D6-F4D7-41d9-86AE-08E5098D3A96")]
    [Description("WebService;Delivery channel for calling a web service")]
    public class WebService : AFDeliveryChannel, IConfigurableDeliveryChannel, ISoapOptions, IRestOptions {

        /// <summary>
        /// Must stay equal to the Guid attribute on the class and to Id, since the channel is
        /// identified by this value.
        /// </summary>
        internal const string IdString = "145C35D6-F4D7-41d9-86AE-08E5098D3A96";
        internal static readonly Guid Id = new Guid("145C35D6-F4D7-41d9-86AE-08E5098D3A96");

        /// <summary>
        /// Keys for the config string are taken from shared constants so they match what other
        /// components read and write.
        /// </summary>
        private static readonly string WebServiceURLConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.WebServiceURL;
        private static readonly string WebServiceNameConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.WebServiceName;
        private static readonly string WebServiceMethodConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.WebServiceMethod;
        private static readonly string WebServiceMethodParametersConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.WebServiceMethodParameters;
        private static readonly string AuthenticationOptionConstant = OSIsoft.PINotifications.Internal.DeliveryChannelConfigConstants.AuthenticationOption;
        /// <summary>
        /// Chosen once per process; EditorType always reports this shim's editor.
        /// </summary>
        private static readonly ICompatibilityShim _Shim = WebServiceCompatibilityShimSelector.GetShim();
        private DeliveryChannelConfigStringHelper _configStringHelper;

        /// <summary>
        /// Gets or sets the URL of the web service.
        /// </summary>
        public string WebServiceURL {
            get { return _configStringHelper.GetValue(WebServiceURLConstant); }
            set {
                // SetValue returns true only when the stored value changed, so unchanged
                // assignments skip a save.
                if (_configStringHelper.SetValue(WebServiceURLConstant, value))
                    SaveConfigChanges();
            }
        }

        /// <summary>
        /// Gets or sets the name of the web service to call
        /// Used when WebServiceURL is a WSDL
        /// </summary>
        public string WebServiceName {
            get { return _configStringHelper.GetValue(WebServiceNameConstant); }
            set {
                if (_configStringHelper.SetValue(WebServiceNameConstant, value))
                    SaveConfigChanges();
            }
        }

        /// <summary>
        /// Gets or sets the name of the method to call on the web service
        /// Used when WebServiceURL is a WSDL
        /// </summary>
        public string WebServiceMethod {
            get { return _configStringHelper.GetValue(WebServiceMethodConstant); }
            set {
                if (_configStringHelper.SetValue(WebServiceMethodConstant, value))
                    SaveConfigChanges();
            }
        }

        /// <summary>
        /// Gets or sets the authentication option used when connecting to the web service
        /// </summary>
        public WebServiceAuthenticationMode AuthenticationOption {
            get {
                // Missing, empty or unrecognised text falls back to Windows; parsing ignores case.
                if (!Enum.TryParse(_configStringHelper.GetValue(AuthenticationOptionConstant), true,
                    out WebServiceAuthenticationMode authOption)) {
                    authOption = WebServiceAuthenticationMode.Windows;
                }
                return authOption;
            }
            set {
                // Stores the enum member name, for example "Basic", so the getter's parse
                // round-trips; an undefined numeric value gives null.
                var authString = Enum.GetName(typeof(WebServiceAuthenticationMode), value);
                if (_configStringHelper.SetValue(AuthenticationOptionConstant, authString))
                    SaveConfigChanges();
            }
        }

        /// <summary>
        /// Style (REST vs SOAP) to use
        /// </summary>
        public string Style {
            get {
                // An absent Style reads as SOAP, and an absent HttpMethod reads as POST.
                return _configStringHelper.GetValue("Style") ?? "SOAP";
            }
            set {
                // Avoid saving config changes for null/not existing values that are defaults anyways
                if (string.IsNullOrEmpty(_configStringHelper.GetValue("Style")) && value == "SOAP")
                    return;
                if (_configStringHelper.SetValue("Style", value))
                    SaveConfigChanges();
            }
        }

        /// <summary>
        /// Url for the SOAP and REST options
        /// </summary>
        public string Url {
            get {
                return _configStringHelper.GetValue("Url");
            }
            set {
                if (_configStringHelper.SetValue("Url", value))
                    SaveConfigChanges();
            }
        }

        /// <summary>
        /// Http method used when Style is REST
        /// </summary>
        public string HttpMethod {
            get {
                return _configStringHelper.GetValue("HttpMethod") ?? "POST";
            }
            set {
                if (_configStringHelper.SetValue("HttpMethod", value))
                    SaveConfigChanges();
            }
        }

        /// <summary>
        /// Gets the inner separator for config string values
        /// </summary>
        public string InnerSeparator {
            get { return "="; }
        }

        /// <summary>
        /// Gets the outer separator for config string values
        /// </summary>
        public char OuterSeparator {
            get { return ';'; }
        }

        /// <summary>
        /// Gets the type of the web service editor
        /// </summary>
        public override Type EditorType {
            get {
                return _Shim.GetEditorType();
            }
        }

        /// <summary>
        /// Returns a string containing the configuration settings
        /// </summary>
        public override string ConfigString {
            get {
                // Null until ConfigString is first assigned; most other property getters
                // dereference the helper and throw before then.
                if (_configStringHelper != null)
                    return _configStringHelper.ConfigString;
                return null;
            }

            set {
                // The helper must exist before the property setters below run, since each one
                // writes through it.
                if (_configStringHelper == null)
                    _configStringHelper = new DeliveryChannelConfigStringHelper(this);

                // Each assignment below may save on its own, so one incoming string can cause
                // several saves; equality skips all of them.
                if (ConfigString != value) {
                    OSIsoft.AN.ANConfigStringParser wsConfig = new OSIsoft.AN.ANConfigStringParser(value);
                    // Keys absent from the incoming string are written as whatever OSIsoft.AN.ANConfigStringParser returns for
                    // them, which overwrites the current values.
                    WebServiceURL = wsConfig.GetValue(WebServiceURLConstant);

                    WebServiceName = wsConfig.GetValue(WebServiceNameConstant);
                    WebServiceMethod = wsConfig.GetValue(WebServiceMethodConstant);
                    // Throws ArgumentException if the parameter text contains the outer separator
                    // ';', since that would split the config string.
                    WebServiceMethodParameters = wsConfig.GetValue(WebServiceMethodParametersConstant);
                    Style = wsConfig.GetValue("Style");
                    Url = wsConfig.GetValue("Url");
                    HttpMethod = wsConfig.GetValue("HttpMethod");
                    WebServiceAuthenticationMode authOption;

                    if (!Enum.TryParse(wsConfig.GetValue(AuthenticationOptionConstant), true, out authOption)) {
                        // Use Windows as default
                        authOption = WebServiceAuthenticationMode.Windows;
                    }
                    AuthenticationOption = authOption;
                }
            }
        }

        /// <summary>
        /// Returns a boolean which indicates if the web service has already been configured
        /// </summary>
        public override bool IsConfigured {
            get {
                if (_configStringHelper == null)
                    return false;
                // Either the WSDL address or the SOAP/REST Url is enough to count as configured.
                return !string.IsNullOrEmpty(WebServiceURL) || !string.IsNullOrEmpty(Url);
            }
        }

        /// <summary>
        /// Gets or sets the string containing the web service method parameters.
        /// </summary>
        internal string WebServiceMethodParameters {
            get { return _configStringHelper.GetValue(WebServiceMethodParametersConstant); }
            set {
                // A ';' inside the value would be read back as the start of a new key, so such
                // input is refused.
                if (value != null && value.Contains(OuterSeparator.ToString()))
                    throw new ArgumentException(string.Format(UIResources.E_InvalidCharacterFormat, OuterSeparator));

                if (_configStringHelper.SetValue(WebServiceMethodParametersConstant, value))
                    SaveConfigChanges();
            }
        }

        public static Type ConfigurationManagerType {
            get { return typeof(OSIsoft.AF.Notification.DeliveryChannel.Compatibility.Version285.WebServiceConfigurationManager); }
        }

        /// <summary>
        /// Performs no delivery for this channel.
        /// </summary>
        /// <param name="results"></param>
        public override void Send(AFNotificationContentResults results) {
        }

        /// <summary>
        /// Performs no test delivery for this channel.
        /// </summary>
        public override void Test() {
        }

        /// <summary>
        /// Gets the object that can be used to configure instances of <see cref="WebService"/>.
        /// </summary>
        public static object EditorFactory { get; } = new WebServiceEditorFactory();

        /// <summary>
        /// Performs no delivery for this channel.
        /// </summary>
        /// <param name="processedFormat">The formatted results to send, or null to send a test notification</param>
        /// <param name="test">If true, sends a test notification, otherwise sends the actual notification</param>
        public void Send(ANProcessedDeliveryFormat processedFormat, bool test) {
        }

#region explicit interface implementation
        /// <summary>
        /// Explicit members expose the base class's rule and template objects to editors through
        /// the interface.
        /// </summary>
        AFNotificationRule IConfigurableDeliveryChannel.NotificationRule { get { return NotificationRule; } }
        AFNotificationRuleSubscriber IConfigurableDeliveryChannel.NotificationRuleSubscriber { get { return NotificationRuleSubscriber; } }
        AFNotificationRuleTemplate IConfigurableDeliveryChannel.NotificationRuleTemplate { get { return NotificationRuleTemplate; } }
        AFNotificationContactTemplate IConfigurableDeliveryChannel.Template { get { return Template; } }
#endregion

    }
}
