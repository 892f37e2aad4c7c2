// Each part is built once: with FORMATTING (019's project) the Formatting parts, without it (web-service plug-in)
// the rest. MERGED_COPY (never defined) marks copies of declarations built from their own files in 019 and 066.
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
#if !FORMATTING
using OSIsoft.PINotifications.WebService.Rest;
using OSIsoft.PINotifications.WebService.Soap;
#endif
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Services;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

#if !FORMATTING
namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public interface IAFAdapter
    {
        EndpointConfigurationInfo GetEndpointConfiguration();
    }
    /// <summary>
    /// Shares WebServiceAuthenticationMode with ISoapOptions, so both endpoint kinds offer the same
    /// three auth choices.
    /// </summary>
    public interface IRestOptions
    {
        string Url { get; set; }
        string HttpMethod { get; set; }
        WebServiceAuthenticationMode AuthenticationOption { get; set; }
    }
    public interface ISoapOptions
    {
        string WebServiceURL { get; set; }
        string WebServiceName { get; set; }
        string WebServiceMethod { get; set; }
        WebServiceAuthenticationMode AuthenticationOption { get; set; }
    }
    /// <summary>
    /// The token lets the editor abandon a slow endpoint lookup. The credentials apply only to this
    /// metadata request.
    /// </summary>
    internal interface ISoapWebServiceInfoProvider
    {
        Task<OSIsoft.PINotifications.WebService.Soap.WebEndpointInfo> GetWebServiceInformationAsync(string url, ICredentials serviceCredentials, CancellationToken cancelToken);
    }
    /// <summary>
    /// Only call GetStatusCode when HasHttpWebResponse is true. Connection failures carry no HTTP
    /// response.
    /// </summary>
    public interface IWebExceptionExtensionsImplementation
    {
        bool HasHttpWebResponse(WebException webException);
        HttpStatusCode GetStatusCode(WebException webException);
    }
    /// <summary>
    /// Editable and ReadOnly come in pairs for each parameter list. Keep each pair consistent when
    /// changing state.
    /// </summary>
    public interface IWebServiceFormatEditorViewModel
    {
        ICommand UpdateParametersCommand { get; }
        ICommand CancelUpdateParametersCommand { get; }
        ICommand MergeParametersCommand { get; }
        ICommand AddNewBodyParameterCommand { get; }
        ICommand AddNewHeaderParameterCommand { get; }
        ICommand RemoveBodyParameterCommand { get; }
        ICommand RemoveHeaderParameterCommand { get; }
        ICommand TestSendCommand { get; }
        ICommand ClearTestSendResultCommand { get; }
        ICommand PromptForCredentialsAndRetryCommand { get; }
        OSIsoft.PINotifications.Formatting.UI.IAutoCompleteListViewModel WebParameterAutoCompleteListViewModel { get; }
        OSIsoft.PINotifications.Formatting.UI.IAutoCompleteListViewModel HeaderParameterAutoCompleteListViewModel { get; }
        WebServiceParametersState ParametersState { get; }
        bool PromptForCredentials { get; }
        bool TestSendTaskComplete { get; }
        string TestSendResultMessage { get; }
        string LastTestSendTimeString { get; }
        string EndpointMessage { get; }
        string EndpointErrorDetails { get; }
        EndpointConfigurationInfo Endpoint { get; set; }
        bool IsBodyParameterListEditable { get; }
        bool IsHeaderParameterListEditable { get; }
        bool IsBodyParameterListReadOnly { get; }
        bool IsHeaderParameterListReadOnly { get; }
        bool IsReadOnly { get; }
        bool IsEditable { get; }
        ObservableCollection<ParameterViewModel> BodyParameters { get; }
        ObservableCollection<ParameterViewModel> HeaderParameters { get; }
        /// <summary>
        /// Asynchronous because loading may query the endpoint. ParametersState reports Loading
        /// until it completes.
        /// </summary>
        Task SetFormat(PISystem system, AFNotificationRuleSubscriber subscriber, OSIsoft.PINotifications.Formatting.IDeliveryFormat format, bool readOnly);
        /// <summary>
        /// Writes the edited parameters into the given format's Properties. Nothing is saved until
        /// the owner persists the format.
        /// </summary>
        void SaveToDeliveryFormat(OSIsoft.PINotifications.Formatting.IDeliveryFormat deliveryFormat);
        void SetParameterValueViewModel(ParameterViewModel parameterViewModel, OSIsoft.PINotifications.Formatting.ContentEvaluationInfo evalInfo);
    }
    public interface IWebServiceStyleUI
    {
        void LoadUI();
        void ScrapeUI();
        void DisableUI();
    }
    /// <summary>
    /// Windows is 0, so an unset option defaults to Windows authentication.
    /// </summary>
    public enum WebServiceAuthenticationMode
    {
        Windows = 0,
        Anonymous = 1,
        Basic = 2
    }
    /// <summary>
    /// Stored and bound to the UI by value. Add new states at the end instead of renumbering.
    /// </summary>
    public enum WebServiceParametersState
    {
        None = 0,
        Simple = 1,
        ManySimple = 2,
        Complex = 3,
        Loading = 4,
        AdditionalSimpleAvailable = 5,
        Error = 6,
        REST = 7
    }
}
#endif
#if MERGED_COPY
namespace OSIsoft.AN.UI.WPF
{
    public interface ILinkFormatEditorViewModel
    {
        ObservableCollection<LinkParameterViewModel> Parameters { get; }

        void SetParameterValueViewModel(LinkParameterViewModel parameterViewModel, OSIsoft.PINotifications.Formatting.ContentEvaluationInfo evalInfo);
    }
}
#endif
#if !FORMATTING
namespace OSIsoft.PINotifications.Client
{
    internal interface IClientExtensionsImplementation
    {
        /// <summary>
        /// The key names which stored credential to set. The password travels in plain string form
        /// to the WCF client.
        /// </summary>
        OSIsoft.PINotifications.WCF.SetCredentialResponse SetCredential(OSIsoft.PINotifications.WCF.IClientToManagerWCFContract client,
            string key,
             string userName,
             string password);
    }
    internal interface IPINotificationsConfigurationStore : IWCFClientConfigurator<OSIsoft.PINotifications.WCF.IClientToManagerWCFContract>
    {
        ClientConfiguration Configuration { get; }
        string StorePath { get; }
    }
    public interface IPINotificationsWCFClientManager : OSIsoft.PINotifications.WCF.IClientToManagerWCFContract
    {
        Uri ServiceUri { get; }
    }
    internal interface IWCFClientConfigurator<TContract>
    {
        System.ServiceModel.ChannelFactory<TContract> GetChannelFactory();
    }
    /// <summary>
    /// Unknown (0) is the state before any check has run.
    /// </summary>
    internal enum ServiceAuthenticationStatus
    {
        Unknown = 0,
        Authenticated = 1,
        NotAuthenticated = 2,
        ConnectionError = 3,
        OperationCancelled = 4
    }
}
#endif
namespace OSIsoft.PINotifications.Formatting
{
#if MERGED_COPY
    internal interface IAttributeValueProvider
    {
        AFValueContext GetValue(AFAttribute attribute);
        /// <summary>
        /// This overload reads the value at the given time; the others take no time argument.
        /// </summary>
        AFValueContext GetValue(AFAttribute attribute, OSIsoft.AF.Time.AFTime afTime);
        AFValueContext GetValue(AFAttributeTemplate attributeTemplate);
    }
    internal interface IAttributeValueProviderSelector
    {
        IAttributeValueProvider GetValueProvider();
    }
#endif
#if FORMATTING
    public interface IConfigurationProvider
    {
        bool TryGetValue(string key, out string value);
        bool CanWriteDataInConfigDB(out string errorMsg);
        void SaveConfigurationSetting(string key, string value);
    }
#endif
#if MERGED_COPY
    internal interface IContentConfigurationStore
    {
        ContentGlobalConfiguration GetContentConfiguration();
        FormatStringSettings GetGlobalFormatSettings();
        string GetCoresightServerURL();
    }
    internal interface IContentHandler
    {
        IContentObjectProvider Provider { get; set; }
        IContentConfigurationStore ConfigStore { get; set; }
        NotificationRuntimeInfo RuntimeInfo { get; set; }

        ContextualizedValue GetResult(int property, string contentName);
    }
    internal interface IContentObjectProvider
    {
        ContentSystem GetSystem();
        ContentDatabase GetDatabase();
        ContentEventFrame GetEventFrame();
        ContentAttribute GetEventFrameAttribute(string path);
        ContentValue GetEventFrameAttributeValue(string path);
        ContentValue GetEventFrameAttributeValueByTrait(AFAttributeTrait trait);
        ContentValue GetEventFrameAttributeValueAtStartTime(string path);
        ContentFile GetEventFrameAttributeFile(string path);
        ContentNotificationRule GetNotificationRule();
        ContenTargetElement GetTarget();

        ContentEventFrame GetEventFrame(string[] additionalProperties);
        ContentNotificationRule GetNotificationRule(string[] additionalProperties);
        ContenTargetElement GetTarget(string[] additionalProperties);
        ContentAttribute GetTargetElementAttribute(string contentName);
        ContentValue GetTargetElementAttributeValue(string contentName);
        ContentValue GetTargetElementAttributeValueAtStartTime(string contentName);
        ContentFile GetTargetElementAttributeFile(string contentName);
    }
    internal interface IContentResolver
    {
        IReadOnlyDictionary<string, object> ContextProperties { get; }

        ContextualizedValue GetResult(ContentEvaluationInfo evaluationInfo);
    }
    /// <summary>
    /// Properties is the only string-keyed storage for editor settings, so every option must
    /// round-trip through strings.
    /// </summary>
    public interface IDeliveryFormat
    {
        string Name { get; }
        Guid ID { get; }
        Guid DeliveryChannelPluginID { get; }
        PISystem PISystem { get; }
        AFObject Owner { get; }
        bool IsReadOnly { get; }
        IDictionary<string, string> Properties { get; set; }
    }
    public interface IDeliveryFormats
    {
        DeliveryFormat AddFormat(string name, Guid deliveryChannelId);
        DeliveryFormat AddFormatCopy(DeliveryFormat format, string name);
        void RemoveFormat(DeliveryFormat format);
        DeliveryFormat GetDefaultDeliveryFormat(Guid deliveryChannelPluginGuid);
        DeliveryFormat GetExplicitDefaultDeliveryFormat(Guid deliveryChannelPluginGuid);
        /// <summary>
        /// defaultFrom receives the object that supplies the inherited default.
        /// </summary>
        DeliveryFormat GetInheritedDefaultDeliveryFormat(Guid deliveryChannelPluginGuid, out AFObject defaultFrom);
        DeliveryFormat GetDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber);
        IReadOnlyList<DeliveryFormat> GetDeliveryFormatsForDeliveryChannel(Guid deliveryChannelPluginGuid);
        /// <summary>
        /// inheritedFrom receives the object the inherited format comes from.
        /// </summary>
        DeliveryFormat GetInheritedDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber, out AFObject inheritedFrom);
        DeliveryFormat GetExplicitDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber);
        void SetDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber, DeliveryFormat format);
        void SetDefaultDeliveryFormat(Guid formatId);
        void ClearDefaultDeliveryFormat(string deliveryChannelName);
        /// <summary>
        /// Returns false instead of throwing when the rename is refused.
        /// </summary>
        bool RenameDeliveryFormat(Guid id, string newName);
        /// <summary>
        /// Changes from the Add, Remove, Set and Rename calls are persisted here.
        /// </summary>
        void Save();
    }
    internal interface IDropContentData
    {
        Guid Id { get; set; }
        int Property { get; set; }
        string Name { get; set; }
        string DisplayName { get; set; }
    }
    internal interface IEditorFactory
    {
        object GetEditor();
    }
    public interface IMessageFormatContext
    {
        PISystem PISystem { get; }
        AFDatabase Database { get; }
        IDeliveryFormats DeliveryFormats { get; }
        AFObject NotificationRuleOrTemplate { get; }
        bool IsGlobalContext { get; }
        bool IsReadOnly { get; }
    }
    internal interface INotificationFormatsAdapter
    {
        AFDeliveryFormats DeliveryFormats { get; }
        AFDefaultDeliveryFormats DefaultDeliveryFormats { get; }
        AFDefaultDeliveryFormats GetAllDefaultDeliveryFormats();
        /// <summary>
        /// A null plug-in argument asks for formats of every delivery channel.
        /// </summary>
        IList<AFDeliveryFormat> GetAllDeliveryFormats(AFPlugIn deliveryChannelPlugin = null);
    }
    internal interface INumericFormatSelector
    {
        INumericFormatter GetFormatter(string doubleFormat);
    }
    internal interface INumericFormatter
    {
        /// <summary>
        /// A null displayDigits means no digit count is forced.
        /// </summary>
        string FormatDouble(double value, int? displayDigits);
        string FormatSingle(float value, int? displayDigits);
        string FormatDecimal(decimal value, int? displayDigits);
    }
    internal interface ISetOptions
    {
        /// <summary>
        /// additionalData is the string stored under the AdditionalData key.
        /// </summary>
        void SetOptions(string additionalData);
        void SetOpened();
        void SetIsReadOnly(bool value);
    }
    public enum ImageFormat
    {
        Png = 0,
        Jpeg = 1
    }
    public enum LinkContentValueType
    {
        Content = 0,
        Value = 1
    }
    public enum WebServiceContentValueType
    {
        Content = 0,
        Value = 1
    }
#endif
}
#if MERGED_COPY
namespace OSIsoft.PINotifications.Formatting.Compatibility
{
    internal interface ILegacyMessageConfigurationManager
    {
        Type GetEditorType();
    }
    internal interface IPlugInInitialization
    {
        AFPlugIn PlugIn { get; set; }
    }
}
namespace OSIsoft.PINotifications.Formatting.UI
{
    public interface IAttributeContext
    {
        IEnumerable<string> ExistingNames { get; }
        bool IsTemplate { get; }
        IServerFile CreateFile(string name, string description);
    }
}
namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Same signatures as the DeliveryChannel IDrawingHelper, but a distinct type, so an object
    /// implementing one does not satisfy the other.
    /// </summary>
    internal interface IDrawingHelper
    {
        DialogResult ShowQuestionMessage(IWin32Window owner, string caption, string name, string message);
        void ShowInfoMessage(IWin32Window owner, string caption, string name, string message);
        void DisplayErrorMessage(IWin32Window owner, string caption, string name, string message);
        void DisplayErrorMessage(IWin32Window owner, string caption, string name, Exception ex);
    }
}
#endif
namespace OSIsoft.PINotifications.Formatting
{
#if MERGED_COPY
    internal interface IANInlineContentConsumer
    {
        void Refresh(bool isReadOnly);
        void SetContents(OSIsoft.AN.UI.WPF.ContentData contentData, bool updateUI);
    }
    internal interface IInlineViewManager
    {
        void Show(OSIsoft.AN.Notification.ANInlineContent inlineContent);
        void Show(OSIsoft.AN.Notification.ANLinkInlineContent linkContent);
        System.Windows.Controls.Control CreateInlineView(OSIsoft.AN.Notification.ANInlineContent inlineContent);
    }
    /// <summary>
    /// These strings are persisted keys. Renaming one orphans stored content.
    /// </summary>
    internal static class ANInlineContentConstants
    {
        public const string ContentID = "ContentID";
        public const string ContentProperty = "ContentProperty";
        public const string PersistedContentName = "PersistedContentName";
        public const string AdditionalData = "AdditionalData";
    }
    internal static class ANLinkInlineContentConstants
    {
        public const string LinkContentType = "LinkContentType";
        public const string LinkType = "LinkType";
        public const string LinkText = "LinkText";
        public const string LinkAddress = "LinkAddress";
        public const string CoresightDisplayText = "CoresightDisplayText";
        public const string FilePath = "FilePath";
        public const string ParametersList = "ParametersList";
    }
    /// <summary>
    /// Values match the LinkProperties member names, including the uppercase URL.
    /// </summary>
    internal static class LinkContentType
    {
        public const string Hyperlink = "Hyperlink";
        public const string DisplayName = "DisplayName";
        public const string Url = "URL";
    }
    internal enum LinkTarget
    {
        Unspecified = 0,
        Visualization = 1,
        Web = 2
    }
    internal static class LinkType
    {
        public const string File = "File";
        public const string Web = "Web";
        /// <summary>
        /// Contains a space. Compare it exactly as written.
        /// </summary>
        public const string PICoresight = "PI Coresight";
    }
#endif
#if FORMATTING
    internal static class RenderConstants
    {
        /// <summary>
        /// Every key here is prefixed with "PageRender|" to group render settings in one namespace.
        /// </summary>
        public const string DefaultImageFormatAttribute = "PageRender|DefaultImageFormat";
        public const string DefaultViewPortWidthAttribute = "PageRender|DefaultViewPortWidth";
        public const string DefaultViewPortHeightAttribute = "PageRender|DefaultViewPortHeight";
        public const string TrustedSitesAttribute = "PageRender|TrustedSites";
    }
#endif
}
