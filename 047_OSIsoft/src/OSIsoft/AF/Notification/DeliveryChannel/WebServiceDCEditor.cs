/*
 * Edits a web service delivery channel: two radio buttons choose SOAP or REST, and the matching
 * options control is placed in the options panel and bound to the channel. Switching style stashes
 * and clears the channel fields of the style being left, then puts back what was stashed for the
 * style being entered, so only one style's settings sit on the channel. The _isInitializing flag
 * keeps the radio handlers from rebuilding the panel while the constructor picks the style itself.
 */
using System;
using System.Windows.Forms;
using NLog;
using OSIsoft.AF.UI;
using OSIsoft.AN.UI;
using OSIsoft.PINotifications.Client;
using OSIsoft.PINotifications.WCF;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Notification editor for WebServiceDeliveryChannel
    /// </summary>
    public partial class WebServiceDCEditor : PlugInEditor
    {
        #region Private Fields

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        private bool _isInitializing;
        private WebService _webServiceDeliveryChannel;
        private IWebServiceStyleUI _currentStyle;
        private AFNotificationContact _contact;
        private AFNotificationContactTemplate _template;
        private string _lastWebServiceURL = null;
        private string _lastWebServiceName = null;
        private string _lastWebServiceMethod = null;
        private string _lastRESTUrl = null;
        private string _lastHttpMethod = null;
        private IClientToManagerWCFContract _client = null;

        #endregion

        /// <summary>
        /// Webservice editor
        /// </summary>
        public WebServiceDCEditor(WebService deliveryChannel)
            : base(deliveryChannel)
        {
            // A null channel is rejected with ArgumentException before any control is built.
            if (deliveryChannel == null)
                throw new ArgumentException("DeliveryChannel is not WebService Delivery Channel");

            InitializeComponent();

            _isInitializing = true;
            _webServiceDeliveryChannel = deliveryChannel;

            // The client is handed to each options control; a channel without a PISystem falls
            // back to the default one.
            _client = new PINotificationsWCFClient(new PINotificationsConfigurationStore(_webServiceDeliveryChannel.PISystem ?? new PISystems(true).DefaultPISystem));

            _contact = deliveryChannel.NotificationContact;
            _template = deliveryChannel.Template;

            // The style is matched ignoring case, so "rest" picks REST, while any other value,
            // null included, picks SOAP. Setting Checked raises CheckedChanged, but the handlers
            // return early during initialization.
            if (StringComparer.InvariantCultureIgnoreCase.Equals(_webServiceDeliveryChannel.Style, "REST"))
            {

                radioButtonRest.Checked = true;
            }
            else
            {
                radioButtonSoap.Checked = true;
            }

            try
            {
                SelectCurrentStyle();

                // When a contact is present, the options control's UI is disabled.
                if (_contact != null)
                {
                    _currentStyle.DisableUI();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and shown rather than thrown, so the editor still opens and
                // the flag below is reset.
                _Logger.Warn(ex, "Exception when loading the WebService UI");
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }

            _isInitializing = false;
        }

        /// <summary>
        /// Load the settings to the _webServiceDeliveryChannel
        /// </summary>
        /// <returns>The config string.</returns>
        public override string GetConfigString()
        {
            // ScrapeUI writes the control's values into the channel, so the config string must be
            // read afterwards.
            _currentStyle.ScrapeUI();

            return _webServiceDeliveryChannel.ConfigString;
        }

        protected internal override void LoadSettings(object plugin)
        {
            // Only checks the type; the constructor has already bound the channel.
            if (!(plugin is WebService)) 
                throw new ArgumentException("DeliveryChannel is not WebServiceDeliveryChannel");
        }

        private void SelectCurrentStyle()
        {
            //Wipeout all the existing sub-panels
            this.optionsPanel.Controls.Clear();

            if (radioButtonSoap.Checked)
            {
                // Save the REST settings
                SaveRESTStyleAndLoadSavedSOAPStyle();

                var ctl = new SoapOptionsControl(_client) { ContactID = this._webServiceDeliveryChannel.ID };
               
              
                _webServiceDeliveryChannel.Style = "SOAP";

                ctl.SetOptions(_webServiceDeliveryChannel);

                _currentStyle = ctl;

                this.optionsPanel.Controls.Add(ctl);
            }
            else if (radioButtonRest.Checked)
            {
                // Save the SOAP settings
                SaveSOAPStyleAndLoadSavedRestStyle();

                var ctl = new RestOptionsControl(_client) { ContactID = this._webServiceDeliveryChannel.ID };
              
                _webServiceDeliveryChannel.Style = "REST";

                ctl.SetOptions(_webServiceDeliveryChannel);

                _currentStyle = ctl;

                optionsPanel.Controls.Add(ctl);
            }

            if (_currentStyle != null)
                _currentStyle.LoadUI();
        }

        private void SaveRESTStyleAndLoadSavedSOAPStyle()
        {
            _lastRESTUrl = _webServiceDeliveryChannel.Url;
            _lastHttpMethod = _webServiceDeliveryChannel.HttpMethod;

            _webServiceDeliveryChannel.Url = null;
            _webServiceDeliveryChannel.HttpMethod = null;

            // During construction the stashed SOAP fields are still null, so restoring them would
            // wipe the channel's loaded SOAP settings.
            if (!_isInitializing)
            {
                _webServiceDeliveryChannel.WebServiceURL = _lastWebServiceURL;
                _webServiceDeliveryChannel.WebServiceName = _lastWebServiceName;
                _webServiceDeliveryChannel.WebServiceMethod = _lastWebServiceMethod;
            }
        }

        private void SaveSOAPStyleAndLoadSavedRestStyle()
        {
            _lastWebServiceMethod = _webServiceDeliveryChannel.WebServiceMethod;
            _lastWebServiceURL = _webServiceDeliveryChannel.WebServiceURL;
            _lastWebServiceName = _webServiceDeliveryChannel.WebServiceName;

            _webServiceDeliveryChannel.WebServiceURL = null;
            _webServiceDeliveryChannel.WebServiceName = null;
            _webServiceDeliveryChannel.WebServiceMethod = null;

            // Skipped during construction for the same reason. Example: after REST to SOAP to
            // REST, the Url and HttpMethod stashed on the first switch come back here.
            if (!_isInitializing)
            {
                _webServiceDeliveryChannel.Url = _lastRESTUrl;
                _webServiceDeliveryChannel.HttpMethod = _lastHttpMethod;
            }
        }

        private void RadioButtonRest_CheckedChanged(object sender, EventArgs e)
        {
            if (_isInitializing)
                return;

            // CheckedChanged fires for both the button being checked and the one being cleared, so
            // only the newly checked one rebuilds the panel, once per switch.
            if (radioButtonRest.Checked)
            {
                SelectCurrentStyle();
            }
        }

        private void RadioButtonSoap_CheckedChanged(object sender, EventArgs e)
        {
            if (_isInitializing)
                return;

            if (radioButtonSoap.Checked)
            {
                SelectCurrentStyle();
            }
        }
    }
}
