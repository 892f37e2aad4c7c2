/*
 * A WPF view model for editing the body and header parameters of a web service delivery format.
 * SetFormat loads the stored rows with ReadParameters, then GetUpdatedWebMethodInfoAsync fetches
 * the configured SOAP method's description through the provider, and SetParameterState picks the
 * UI state from that method and the current rows. The fields _webMethodInfo, _filledParameters and
 * ParametersState carry the result of each step into the next, so the three calls must run in that
 * order. The retrieved method also feeds the body-name autocomplete, name validation and the
 * parameter type shown per row. SaveToDeliveryFormat and TestSendAsync turn the rows back into
 * prefixed JSON properties; TestSendAsync sends them through the WCF client.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;
using Newtonsoft.Json;
using NLog;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.Client;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.UI;
using OSIsoft.PINotifications.Formatting.Content;
using OSIsoft.PINotifications.Formatting.Content.Metadata;
using OSIsoft.PINotifications.Internal;
using OSIsoft.PINotifications.WCF;
using OSIsoft.PINotifications.WebService;
using OSIsoft.PINotifications.WebService.Soap;


namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Bound by the view; its commands and properties change state on the calling thread, and
    /// GetUpdatedWebMethodInfoAsync and the commands await work before updating bound properties.
    /// </summary>
    internal class WebServiceFormatEditorViewModel : ViewModelBase, IWebServiceFormatEditorViewModel
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Format property that holds a boolean flag. It marks that the body rows were once filled
        /// from the web method. SetFormat reads it into _filledParameters;
        /// BuildFormatBodyParameters writes it only when the flag is true.
        /// </summary>
        internal const string FilledParametersKey = "filledParameters";

        /// <summary>
        /// Key prefixes that separate body rows from header rows in the flat property dictionary.
        /// For example, a body row named "Level" is stored under "parameter:Level", and a header
        /// row named "Accept" under "header:Accept".
        /// </summary>
        internal const string BodyParameterPrefix = "parameter:";
        internal const string HeaderParameterPrefix = "header:";

        private readonly ISoapWebServiceInfoProvider _provider;
        private readonly IContentMetadataResolver _resolver;
        /// <summary>
        /// Assigned by SetFormat; TestSendAsync uses it to send the test request.
        /// </summary>
        private IClientToManagerWCFContract _wcfClient;

        /// <summary>
        /// Backing field only; write through the ParametersState property, which also raises the
        /// derived EndpointMessage and PromptForCredentials notifications.
        /// </summary>
        private WebServiceParametersState _parametersState;

        /// <summary>
        /// Starts true so the test-send controls are usable before any send has run.
        /// </summary>
        private bool _testSendTaskComplete = true;
        private TestDeliveryFormatResponse _testSendResult;
        private string _testSendResultMessage;
        private string _lastSendTimeString;

        private string _endpointErrorMessage;
        private string _endpointErrorDetails;
        private EndpointConfigurationInfo _endpoint;
        private bool _isBodyParameterListEditable;
        private bool _isHeaderParameterListEditable;
        private bool _isEditable;

        /// <summary>
        /// Cleared at the start of every GetUpdatedWebMethodInfoAsync and set only when retrieval
        /// succeeds. While it is null, ValidateParameterPath skips its checks and SetParameterState
        /// leaves ParametersState as retrieval set it.
        /// </summary>
        private WebMethodInfo _webMethodInfo; //will be null if there is not a method info

        /// <summary>
        /// Copy of the stored filled flag. When true, SetParameterState offers a merge instead of
        /// merging new method parameters on its own.
        /// </summary>
        private bool _filledParameters;
        /// <summary>
        /// Replaced by each update, so CancelUpdateParametersCommand cancels only the most recent
        /// retrieval.
        /// </summary>
        private CancellationTokenSource _updateParametersCts;
        /// <summary>
        /// Created on the first credential prompt and then reused, so the credentials entered stay
        /// available through ServiceCredentials for every later retrieval.
        /// </summary>
        private CredentialWindowViewModel _credentialWindowViewModel;

        #region Implementation Details

        /// <summary>
        /// Localized messages used by the retrieval and display code; the helper methods insert an
        /// address, service name or method name into the matching format string.
        /// </summary>
        public class Resources
        {
            #region Strings

            public static readonly string ContentNotFound = UIResources.N_ContentNotFound;
            public static readonly string SomeParametersRemoved = UIResources.N_ParametersRemoved;
            public static readonly string RetrievingUpdatedParameters = UIResources.N_RetrievingParameterList;
            public static readonly string NotConfigured = UIResources.N_NotConfigured;
            public static readonly string NoEndpointConfiguration = UIResources.N_NoEndpointConfiguration;

            private static readonly string ServiceNotFoundFormat = UIResources.N_CannotConnectService;

            public static string ServiceNotFound(string message)
            {
                return string.Format(ServiceNotFoundFormat, message);
            }

            private static readonly string ServiceWithNameNotFoundFormat = UIResources.N_WebServiceNameNotFound;

            public static string ServiceWithNameNotFound(string serviceName)
            {
                return string.Format(ServiceWithNameNotFoundFormat, serviceName);
            }

            private static readonly string MethodNameNotFoundFormat = UIResources.N_WebServiceMethodNotFound;

            public static string MethodNameNotFound(string methodName)
            {
                return string.Format(MethodNameNotFoundFormat, methodName);
            }

            #endregion
        }

        private class EndpointData
        {
            public string Name { get; set; }
            public Guid? Id { get; set; }
        }

        /// <summary>
        /// First item of the tuple returned by RetrieveWebMethodInfo; GetUpdatedWebMethodInfoAsync
        /// switches on it to choose between the Success, None and Error states.
        /// </summary>
        private enum ResultType
        {
            Success = 0,
            NotConfigured = 1,
            Error = 2,
        }
        #endregion

        /// <summary>
        /// Constructor, necessary for XAML access
        /// </summary>
        public WebServiceFormatEditorViewModel() :
            this(new SoapWebServiceInfoProvider(), ContentMetadataResolver.Instance)
        {
        }

        /// <summary>
        /// Constructor that allows you to set the provider and resolver to mock objects for testing.
        /// </summary>
        /// <param name="provider"><see cref="ISoapWebServiceInfoProvider"/></param>
        /// <param name="resolver"><see cref="IContentMetadataResolver"/></param>
        public WebServiceFormatEditorViewModel(ISoapWebServiceInfoProvider provider, IContentMetadataResolver resolver)
        {
            _provider = provider;
            _resolver = resolver;
            BodyParameters = new ObservableCollection<ParameterViewModel>();
            // Only the body collection is hooked, so only body rows get the Name validation rule
            // and the type lookup against the web method; header rows get neither.
            BodyParameters.CollectionChanged += Parameters_CollectionChanged;
            _isBodyParameterListEditable = false;
            WebParameterAutoCompleteListViewModel = new AutoCompleteListViewModel();
            HeaderParameters = new ObservableCollection<ParameterViewModel>();
            _isHeaderParameterListEditable = false;
            HeaderParameterAutoCompleteListViewModel = new AutoCompleteListViewModel();
            // Header names are suggested from a fixed list of common HTTP headers, while body
            // suggestions are rebuilt from the retrieved method on each successful update.
            HeaderParameterAutoCompleteListViewModel.AddSuggestions(HttpHeaderConstants.HttpHeaderSuggestions.Select(name => new SimpleTextAutoCompleteItem(name)));

            // Locks the body list, starts a fresh cancellable retrieval, then recomputes the
            // state. After a cancel or an error, SetParameterState keeps the state that retrieval
            // set, because _webMethodInfo is still null.
            UpdateParametersCommand = new DelegateCommand(async _ =>
                                        {
                                            IsBodyParameterListEditable = false;
                                            _updateParametersCts = new CancellationTokenSource();
                                            await GetUpdatedWebMethodInfoAsync(_updateParametersCts.Token);
                                            //we found the same web method and we have filled parameters, we are just resetting state
                                            SetParameterState();
                                        });
            // Only signals the token. GetUpdatedWebMethodInfoAsync checks it after the retrieval
            // returns and then switches to the Error state with a cancel message.
            CancelUpdateParametersCommand = new DelegateCommand(
                _ =>
                {
                    if (_updateParametersCts != null)
                    {
                        _updateParametersCts.Cancel();
                    }
                });
            // TestSendTaskComplete is false while the send runs. The old message is cleared first,
            // and a null Error in the response is shown as success.
            TestSendCommand = new DelegateCommand(async _ =>
                                        {
                                            TestSendTaskComplete = false;
                                            TestSendResultMessage = null;
                                            _testSendResult = await TestSendAsync();
                                            TestSendResultMessage = _testSendResult.Error ?? UIResources.N_Success;
                                            LastTestSendTimeString = DateTime.Now.ToString();
                                            TestSendTaskComplete = true;
                                        });
            ClearTestSendResultCommand = new DelegateCommand(_ => TestSendResultMessage = null);

            AddNewBodyParameterCommand = new DelegateCommand(_ => BodyParameters.Add(new ParameterViewModel()));
            AddNewHeaderParameterCommand = new DelegateCommand(_ => HeaderParameters.Add(new ParameterViewModel()));
            MergeParametersCommand = new DelegateCommand(_ =>
                                        {
                                            MergeParameterList(_webMethodInfo);
                                            ParametersState = WebServiceParametersState.Simple;
                                        });

            // The can-execute rule works in order: a read-only editor never allows removal; a row
            // with validation errors can always be removed, even from a locked list; any other row
            // follows IsBodyParameterListEditable.
            RemoveBodyParameterCommand = new DelegateCommand(param =>
                {
                    var item = param as ParameterViewModel;
                    if (item != null)
                    {
                        BodyParameters.Remove(item);
                    }
                },
                param =>
                {
                    if (IsReadOnly)
                    {
                        return false;
                    }

                    var item = param as ParameterViewModel;
                    if (item != null && item.Errors.Any())
                    {
                        return true;
                    }

                    return IsBodyParameterListEditable;
                });
            // Same removal rule as the body list, checked against IsHeaderParameterListEditable.
            RemoveHeaderParameterCommand = new DelegateCommand(param =>
                {
                    var item = param as ParameterViewModel;
                    if (item != null)
                    {
                        HeaderParameters.Remove(item);
                    }
                },
                param =>
                {
                    if (IsReadOnly)
                    {
                        return false;
                    }

                    var item = param as ParameterViewModel;
                    if (item != null && item.Errors.Any())
                    {
                        return true;
                    }

                    return IsHeaderParameterListEditable;
                });

            // Clears any earlier password before showing the dialog, and sets the process main
            // window as the dialog's owner. When the user confirms, the update runs again, and the
            // retrieval then reads the new ServiceCredentials.
            PromptForCredentialsAndRetryCommand = new DelegateCommand(_ =>
                {
                    if (_credentialWindowViewModel == null)
                    {
                        _credentialWindowViewModel = new CredentialWindowViewModel();
                    }
                    _credentialWindowViewModel.SecurePassword = null;

                    var credentialWindow = new CredentialWindow { DataContext = _credentialWindowViewModel };
                    var helper = new WindowInteropHelper(credentialWindow)
                    {
                        Owner = Process.GetCurrentProcess().MainWindowHandle
                    };

                    if (credentialWindow.ShowDialog() == true)
                    {
                        UpdateParametersCommand.Execute(null);
                    }
                });
        }

        #region Commands

        public ICommand UpdateParametersCommand { get; set; }
        public ICommand CancelUpdateParametersCommand { get; set; }
        public ICommand TestSendCommand { get; set; }

        public ICommand ClearTestSendResultCommand { get; set; }

        public ICommand AddNewBodyParameterCommand { get; set; }
        public ICommand AddNewHeaderParameterCommand { get; set; }
        public ICommand MergeParametersCommand { get; set; }
        public IAutoCompleteListViewModel WebParameterAutoCompleteListViewModel { get; set; }
        public IAutoCompleteListViewModel HeaderParameterAutoCompleteListViewModel { get; set; }

        public ICommand RemoveBodyParameterCommand { get; set; }
        public ICommand RemoveHeaderParameterCommand { get; set; }

        public ICommand PromptForCredentialsAndRetryCommand { get; set; }

        #endregion

        #region Bindable Properties

        public bool TestSendTaskComplete
        {
            get { return _testSendTaskComplete; }
            set { SetAndRaise(ref _testSendTaskComplete, value); }
        }

        public string TestSendResultMessage
        {
            get { return _testSendResultMessage; }
            set { SetAndRaise(ref _testSendResultMessage, value); }
        }

        public string LastTestSendTimeString
        {
            get { return _lastSendTimeString; }
            set { SetAndRaise(ref _lastSendTimeString, value); }
        }

        /// <summary>
        /// Worked out from ParametersState each time it is read; the ParametersState setter raises
        /// its change notice. For example, in ManySimple with 20 root suggestions the message is
        /// the parameter-count text filled with 20.
        /// </summary>
        public string EndpointMessage
        {
            get
            {
                switch (ParametersState)
                {
                    case WebServiceParametersState.None:
                        return _endpointErrorMessage;
                    case WebServiceParametersState.Error:
                        return _endpointErrorMessage + " " + UIResources.E_ParamAutoCompleteNotAvail;
                    case WebServiceParametersState.Complex:
                        return string.Format(UIResources.N_WebMethodHasNumParametersWithComplex, WebParameterAutoCompleteListViewModel.RootSuggestions.Count);
                    case WebServiceParametersState.Simple:
                    case WebServiceParametersState.REST:
                        return null;
                    case WebServiceParametersState.ManySimple:
                        return string.Format(UIResources.N_WebMethodHasNumParameters, WebParameterAutoCompleteListViewModel.RootSuggestions.Count);
                    case WebServiceParametersState.Loading:
                        return Resources.RetrievingUpdatedParameters;
                    case WebServiceParametersState.AdditionalSimpleAvailable:
                        // Counts the method parameters that no named body row has yet, evaluated
                        // against the rows at the moment of reading.
                        return string.Format(UIResources.N_WebMethodHasNumNewParameters, GetNewParameterNames(_webMethodInfo).Count());
                }
                return null;
            }
        }

        public string EndpointErrorDetails
        {
            get { return _endpointErrorDetails; }
            set { SetAndRaise(ref _endpointErrorDetails, value); }
        }

        public EndpointConfigurationInfo Endpoint
        {
            get { return _endpoint; }
            set { SetAndRaise(ref _endpoint, value); }
        }

        /// <summary>
        /// False when no method has been retrieved. SetParameterState raises its change notice
        /// because _webMethodInfo itself sends none.
        /// </summary>
        public bool WebMethodHasComplexParameters
        {
            get { return _webMethodInfo?.HasComplexParameters ?? false; }
        }

        /// <summary>
        /// EndpointMessage and PromptForCredentials are raised on every set, even if the state did
        /// not change, because the message also depends on _endpointErrorMessage and the suggestion
        /// counts.
        /// </summary>
        public WebServiceParametersState ParametersState
        {
            get { return _parametersState; }
            set
            {
                SetAndRaise(ref _parametersState, value);
                OnPropertyChanged("EndpointMessage");
                OnPropertyChanged("PromptForCredentials");
            }
        }

        public bool IsBodyParameterListEditable
        {
            get { return _isBodyParameterListEditable; }
            set
            {
                // The read-only mirror is raised only when SetAndRaise reports a real change,
                // which keeps the pair in step.
                if (SetAndRaise(ref _isBodyParameterListEditable, value))
                {
                    OnPropertyChanged("IsBodyParameterListReadOnly");
                }
            }
        }

        public bool IsHeaderParameterListEditable
        {
            get { return _isHeaderParameterListEditable; }
            set
            {
                if (SetAndRaise(ref _isHeaderParameterListEditable, value))
                {
                    OnPropertyChanged("IsHeaderParameterListReadOnly");
                }
            }
        }

        public bool IsBodyParameterListReadOnly
        {
            get { return !_isBodyParameterListEditable; }
        }

        public bool IsHeaderParameterListReadOnly
        {
            get { return !_isHeaderParameterListEditable; }
        }

        public bool IsReadOnly
        {
            get { return !_isEditable; }
        }

        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                if (SetAndRaise(ref _isEditable, value))
                {
                    OnPropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Is in a state where filled parameters were created automatically, but not saved
        /// </summary>
        public bool AutoFilledParameters { get; set; }

        public ObservableCollection<ParameterViewModel> BodyParameters { get; private set; }

        public ObservableCollection<ParameterViewModel> HeaderParameters { get; private set; }

        /// <summary>
        /// Indicates if the the user should be prompted for potentially new service credential information
        /// </summary>
        public bool PromptForCredentials { get; set; }

        /// <summary>
        /// Uses the process's default credentials until the user has confirmed a credential prompt;
        /// after that, whatever the dialog's view model holds, with the same fallback if it holds
        /// null.
        /// </summary>
        internal ICredentials ServiceCredentials
        {
            get { return _credentialWindowViewModel?.ServiceCredentials ?? CredentialCache.DefaultCredentials; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets up the view model based on an <see cref="OSIsoft.PINotifications.Formatting.IDeliveryFormat"/> (stored format for the delivery channel)
        /// </summary>
        /// <param name="afAdapter">An AF Notification Subscriber -- for retrieving endpoint configuration</param>
        /// <param name="format">A delivery format -- contains the web service method and parameters</param>
        /// <param name="readOnly">Is this format just to view, or does it allow editing</param>
        /// <param name="wcfClient">Optional parameter. The PI Notifications WCF Client for test sending messages.</param>
        public async Task SetFormat(IAFAdapter afAdapter, IDeliveryFormat format, bool readOnly, IClientToManagerWCFContract wcfClient)
        {
            // Assumes format is not null, since its name is logged first.
            _Logger.Debug("Setting WebService UI to format {0}", format.Name);
            _wcfClient = wcfClient;
            // Both lists start locked; retrieval unlocks them according to its result.
            IsEditable = !readOnly;
            IsBodyParameterListEditable = false;
            IsHeaderParameterListEditable = false;
            Endpoint = afAdapter.GetEndpointConfiguration();
            // The stored rows are loaded before retrieval, so the revalidation and new-name
            // comparison that follow see them.
            ReadParameters(format.Properties);
            // A read-only view stops here: it does not retrieve, read the filled flag or recompute
            // the state.
            if (IsReadOnly)
                return;
            _updateParametersCts = new CancellationTokenSource();
            await GetUpdatedWebMethodInfoAsync(_updateParametersCts.Token);
            // Read after retrieval but before SetParameterState, which is the method that depends
            // on it; if the key is missing, false is used.
            _filledParameters = format.GetValueOrDefault(FilledParametersKey, false);

            _Logger.Trace("FilledParameters: {0}", _filledParameters);

            SetParameterState();
        }

        /// <summary>
        /// Sets up the view model based on an <see cref="OSIsoft.PINotifications.Formatting.IDeliveryFormat"/> (stored format for the delivery channel)
        /// </summary>
        /// <param name="system">A PI System containing endpoint configuration in a notification subscriber</param>
        /// <param name="subscriber">A PI System notification subscriber -- for retrieving endpoint configuration</param>
        /// <param name="format">A delivery format -- contains the web service method and parameters</param>
        /// <param name="readOnly">Is this format just to view, or does it allow editing</param>
        public Task SetFormat(PISystem system, AFNotificationRuleSubscriber subscriber, IDeliveryFormat format, bool readOnly)
        {
            // Convenience overload that builds the WCF client from the PI System's notification
            // configuration and wraps the subscriber in an adapter.
            var wcfClient = new PINotificationsWCFClient(new PINotificationsConfigurationStore(system));
            return SetFormat(new AFAdapter(subscriber), format, readOnly, wcfClient);
        }

        /// <summary>
        /// Saves the values to a delivery format (<see cref="OSIsoft.PINotifications.Formatting.IDeliveryFormat"/>).
        ///
        /// This is the persistent storage of the format for a delivery channel.
        /// </summary>
        /// <param name="deliveryFormat"></param>
        public void SaveToDeliveryFormat(IDeliveryFormat deliveryFormat)
        {
            // Headers are built first, and the body rows and filled flag are then written into the
            // same dictionary, so one SetProperties call stores everything.
            var headerProps = BuildFormatHeadersParameters();
            var bodyProps = BuildFormatBodyParameters(headerProps);
            deliveryFormat.SetProperties(bodyProps);
        }

        /// <summary>
        /// Retrieve an updated list of web methods.  If the configured endpoint has not changed, then
        /// the current "filled web parameters" state will be maintained.  If any changes are found, the filled 
        /// parameters will be reset.
        /// </summary>
        public async Task GetUpdatedWebMethodInfoAsync(CancellationToken cancelToken)
        {
            _Logger.Trace("Starting retrieval of web method info");
            // Loading makes EndpointMessage show the retrieving text until a result arrives.
            ParametersState = WebServiceParametersState.Loading;
            EndpointErrorDetails = null;
            // Reset here; RetrieveWebMethodInfo sets it again only on a 401 or 403 response.
            PromptForCredentials = false;
            _webMethodInfo = null;

            // A null endpoint takes the REST branch too, so no SOAP lookup is tried and both lists
            // are unlocked.
            if (Endpoint != null && !Endpoint.IsRest)
            {
                var retrieveWebMethodInfoResult = await RetrieveWebMethodInfo(Endpoint, cancelToken);
                // Checked after the await whatever the result was. The message is set before the
                // state so the raised EndpointMessage already shows the cancel text. This path
                // returns before the header list is unlocked.
                if (cancelToken.IsCancellationRequested)
                {
                    _Logger.Trace("User canceled RetrieveWebMethodInfo operation");
                    _endpointErrorMessage = UIResources.E_ParameterUpdateCanceled;
                    ParametersState = WebServiceParametersState.Error;
                    IsBodyParameterListEditable = true;
                    return;
                }

                switch (retrieveWebMethodInfoResult.Item1)
                {
                    case ResultType.Success:
                        _webMethodInfo = retrieveWebMethodInfoResult.Item3;
                        // Suggestions are rebuilt from the current method, so repeated updates do
                        // not add the same parameters again.
                        WebParameterAutoCompleteListViewModel.RootSuggestions.Clear();
                        // The suggestions from the current method are the source for
                        // ValidateParameterPath and for the type lookup in
                        // ParameterItem_PropertyChanged.
                        WebParameterAutoCompleteListViewModel.AddSuggestions(_webMethodInfo.Parameters.Select(p => new WebParameterAutoCompleteItem(p)));
                        // Rows that already have a name are checked again against the new
                        // suggestions; empty rows are skipped.
                        foreach (var item in BodyParameters.Where(p => !string.IsNullOrEmpty(p.Name)))
                        {
                            item.Revalidate();
                        }
                        break;
                    // None shows only the message, with no error details and no note that
                    // autocomplete is unavailable.
                    case ResultType.NotConfigured:
                        IsBodyParameterListEditable = true;
                        _endpointErrorMessage = retrieveWebMethodInfoResult.Item2;
                        ParametersState = WebServiceParametersState.None;
                        break;
                    default:
                        IsBodyParameterListEditable = true;
                        _endpointErrorMessage = retrieveWebMethodInfoResult.Item2;
                        // Item4 holds the flattened exception text when the service could not be
                        // reached, and is empty otherwise.
                        EndpointErrorDetails = retrieveWebMethodInfoResult.Item4;
                        ParametersState = WebServiceParametersState.Error;
                        _Logger.Trace("Error retrieving web method info: " + _endpointErrorMessage);
                        break;
                }
            }
            else
            {
                ParametersState = WebServiceParametersState.REST;
                IsBodyParameterListEditable = true;
            }
            // Header editing does not depend on the SOAP description, so it is unlocked on every
            // path that reaches this point.
            IsHeaderParameterListEditable = true;
        }

        /// <summary>
        /// Based on the current state of a web method and the parameters, determine
        /// what user interface to show.
        /// </summary>
        public void SetParameterState()
        {
            // Skipped when retrieval failed, was cancelled or was not configured, and in REST
            // mode, so the state set by retrieval stays.
            if (_webMethodInfo != null && ParametersState != WebServiceParametersState.REST)
            {
                // Deferred: the names are computed only when enumerated, against the body rows as
                // they are at that moment.
                var newParameterNames = GetNewParameterNames(_webMethodInfo);
                if (_webMethodInfo.HasComplexParameters)
                {
                    IsBodyParameterListEditable = true;
                    ParametersState = WebServiceParametersState.Complex;
                }
                else if (WebParameterAutoCompleteListViewModel.RootSuggestions.Count > 15)
                {
                    // More than 15 root suggestions, for example 16, selects ManySimple and
                    // unlocks the list instead of merging on its own.
                    ParametersState = WebServiceParametersState.ManySimple;
                    IsBodyParameterListEditable = true;
                }
                else
                {
                    // In Simple the body list stays as the caller left it, which is locked after
                    // an update; rows with errors can still be removed.
                    ParametersState = WebServiceParametersState.Simple;
                    if (newParameterNames.Any())
                    {
                        // If the rows were filled before, or the user already has rows, the merge
                        // is offered. For example, with method parameters A and B, no rows and no
                        // filled flag, MergeParameterList creates empty literal rows A and B.
                        if (_filledParameters)
                        {
                            ParametersState = WebServiceParametersState.AdditionalSimpleAvailable;
                        }
                        else if (BodyParameters.Count == 0)
                        {
                            MergeParameterList(_webMethodInfo);
                        }
                        else
                        {
                            ParametersState = WebServiceParametersState.AdditionalSimpleAvailable;
                        }
                    }
                }
            }
            // Each list ends with at least one row; a blank row has no name, so it adds no method
            // names and is skipped by validation.
            if (HeaderParameters.Count == 0)
            {
                HeaderParameters.Add(new ParameterViewModel());
            }
            if (BodyParameters.Count == 0)
            {
                BodyParameters.Add(new ParameterViewModel());
            }

            OnPropertyChanged("WebMethodHasComplexParameters");
        }

        /// <summary>
        /// In response to a user action
        /// </summary>
        public async Task<TestDeliveryFormatResponse> TestSendAsync()
        {
            _Logger.Trace("Test sending to web service");

            // Built the same way SaveToDeliveryFormat builds them, so the test sends exactly what
            // would be stored.
            var headerParameters = BuildFormatHeadersParameters();
            var properties = BuildFormatBodyParameters(headerParameters);

            // Without an endpoint, the IDs fall back to Guid.Empty and the config string to null.
            var request = new TestDeliveryFormatRequest
            {
                Properties = properties,
                NotificationRuleOrTemplateId = Endpoint?.NotificationRuleOrTemplateID ?? Guid.Empty,
                NotificationContactTemplateId = Endpoint?.ContactTemplateId ?? Guid.Empty,
                ConfigString = Endpoint?.ContactTemplateConfigString
            };

            // Created up front so the catch block has an object to report into.
            var response = new TestDeliveryFormatResponse();
            try
            {
                // Task.Run moves the synchronous WCF call onto the thread pool. Any exception it
                // throws is turned into an unsuccessful response with the exception message, so
                // callers get a response rather than an exception.
                response = await Task.Run(() => _wcfClient.TestDeliveryFormat("WebService", request));
            }
            catch (Exception exception)
            {
                response.Error = exception.Message;
                response.IsSuccessful = false;
                _Logger.Error("Error making WCF call TestDeliveryFormat with exception message " + response.Error);
            }

            return response;
        }

        public void SetParameterValueViewModel(ParameterViewModel parameterViewModel, ContentEvaluationInfo evalInfo)
        {
            // The display name is "Name:PropertyName", or "TypeName:PropertyName" when the
            // evaluation info has no name. For example, Name "Tank1" with property "Level" shows
            // "Tank1:Level". If the resolver does not know the property, the content-not-found
            // text is shown.
            ContentPropertyInfo cpi = _resolver.GetContentProperty(evalInfo.Id, evalInfo.PropertyId);
            string displayName;
            if (cpi != null)
            {
                LocalizedContentPropertyDescriptor descriptor =
                    cpi.GetDescriptor(CultureInfo.CurrentUICulture);
                displayName = (string.IsNullOrEmpty(evalInfo.Name)
                    ? descriptor.TypeName
                    : evalInfo.Name) + ":" + descriptor.PropertyName;
            }
            else
            {
                displayName = Resources.ContentNotFound;
            }
            parameterViewModel.Value = new ContentValueViewModel(evalInfo) { DisplayName = displayName };
        }
        #endregion

        #region Private Methods
        private static bool IsConfigured(EndpointConfigurationInfo configInfo)
        {
            // Null endpoint info counts as not configured.
            return configInfo?.IsValid() ?? false;
        }

        private IDictionary<string, string> BuildFormatBodyParameters(IDictionary<string, string> properties = null)
        {
            // The given dictionary is changed in place and returned; otherwise a new one is
            // created.
            IDictionary<string, string> formatProperties = properties ?? new Dictionary<string, string>();

            foreach (var parameter in BodyParameters)
            {
                // Rows with the same name map to the same key, so the last one written wins; a row
                // with an empty name gives the bare prefix as its key.
                var propertyKey = BodyParameterPrefix + parameter.Name;
                var evalInfo = new WebServiceContentEvaluationInfo
                {
                    ValueType = parameter.Value.ValueType,
                    ParameterType = parameter.ParameterType,
                    ContentInfo = parameter.Value.GetEvaluationInfo()
                };
                // Each body row is stored as a single JSON object, which ReadParameters reads back
                // with DeserializeObject of one WebServiceContentEvaluationInfo.
                formatProperties[propertyKey] = JsonConvert.SerializeObject(evalInfo);
            }

            // The flag is written only when true; because it is never written as false, a missing
            // key reads back as false in SetFormat.
            if (AutoFilledParameters || _filledParameters)
            {
                formatProperties[FilledParametersKey] = Boolean.TrueString;
            }
            return formatProperties;
        }

        /// <summary>
        /// Serializes and adds the header parameter to the collection of properties. Notably since
        /// duplicate key values are allowed for headers, it is neccessary to check for multiple values
        /// and serialize properly.
        /// </summary>
        /// <param name="properties">Dictionary containing the properties</param>
        private IDictionary<string, string> BuildFormatHeadersParameters(IDictionary<string, string> properties = null)
        {
            // Rows are grouped by key so that repeated header names survive. Two rows named
            // "Accept" become one key, "header:Accept", holding a JSON array of two entries.
            var headerParameters = new Dictionary<string, ICollection<WebServiceContentEvaluationInfo>>();
            var formatProperties = properties ?? new Dictionary<string, string>();
            foreach(var headerParameter in HeaderParameters)
            {
                var propertyKey = HeaderParameterPrefix + headerParameter.Name;
                var evalInfo = new WebServiceContentEvaluationInfo
                {
                    ValueType = headerParameter.Value.ValueType,
                    ParameterType = headerParameter.ParameterType,
                    ContentInfo = headerParameter.Value.GetEvaluationInfo()
                };
                if (headerParameters.ContainsKey(propertyKey))
                {
                    headerParameters[propertyKey].Add(evalInfo);
                }
                else
                {
                    headerParameters[propertyKey] = new List<WebServiceContentEvaluationInfo> { evalInfo };
                }
            }

            foreach (var result in headerParameters)
            {
                // Every header key is stored as a JSON array, even with one entry; ReadParameters
                // reads each element back as its own row.
                formatProperties[result.Key] = JsonConvert.SerializeObject(result.Value);
            }

            return formatProperties;
        }

        /// <summary>
        /// Yields the method's top-level parameter names that no named body row has; a null method
        /// yields nothing.
        /// </summary>
        private IEnumerable<string> GetNewParameterNames(WebMethodInfo methodInfo)
        {
            if (methodInfo != null)
            {
                var oldParameterNames =
                    new HashSet<string>(BodyParameters.Where(p => !string.IsNullOrEmpty(p.Name)).Select(p => p.Name));
                var paramList = methodInfo.Parameters;
                foreach (var p in paramList)
                {
                    if (!oldParameterNames.Contains(p.Name))
                    {
                        yield return p.Name;
                    }
                }
            }
        }

        private void MergeParameterList(WebMethodInfo methodInfo)
        {
            // When non-empty rows share a name, the first is matched against the method and the
            // others are kept and appended at the end.
            var namedParameters = BodyParameters.Where(p => !string.IsNullOrEmpty(p.Name)).ToList();
            // Rows that match by name keep their values. Example: rows C, A, A2 (A2 also named A)
            // with method parameters A and B give A, B (new), C, A2.
            var oldParameters = namedParameters.GroupBy(p => p.Name).ToDictionary(g => g.Key, g => g.First());
            var duplicateParameters = namedParameters.GroupBy(p => p.Name).SelectMany(g => g.Skip(1)).ToList();

            // The existing rows are kept in the lists above and added back below, so their values
            // survive.
            BodyParameters.Clear();

            foreach (var p in methodInfo.Parameters)
            {
                ParameterViewModel existingParameter;

                if (!oldParameters.TryGetValue(p.Name, out existingParameter))
                {
                    // A parameter with no matching row gets an empty literal value and the type
                    // name from the method.
                    existingParameter = new ParameterViewModel
                    {
                        Name = p.Name,
                        ParameterType = p.ParameterType.Name,
                        Value = new LiteralValueViewModel(string.Empty)
                    };
                }
                else
                {
                    // Matched names are removed, so what is left are rows the method does not
                    // declare; they keep their place after the method's rows.
                    oldParameters.Remove(p.Name);
                }

                BodyParameters.Add(existingParameter);
            }

            foreach (var remainingParameter in oldParameters.Values)
            {
                BodyParameters.Add(remainingParameter);
            }

            foreach (var duplicateParameter in duplicateParameters)
            {
                BodyParameters.Add(duplicateParameter);
            }

            // Marks the rows as filled from the method, so the next save stores the filled flag.
            AutoFilledParameters = true;
        }

        /// <summary>
        /// Returns the result type, the user message, the method info (set only on success) and the
        /// error details.
        /// </summary>
        private async Task<Tuple<ResultType, string, WebMethodInfo, string>> RetrieveWebMethodInfo(EndpointConfigurationInfo endpointInfo, CancellationToken cancelToken)
        {
            WebMethodInfo methodInfo = null;

            // Not reached from GetUpdatedWebMethodInfoAsync, which sends null endpoints to the
            // REST branch.
            if (endpointInfo == null)
            {
                _Logger.Trace("Null endpoint info");
                return Tuple.Create(ResultType.NotConfigured, Resources.NoEndpointConfiguration, methodInfo, string.Empty);
            }

            _Logger.Trace("Retrieving method info for url:{0} service:{1} method:{2}", endpointInfo.WebServiceAddress, endpointInfo.WebServiceName, endpointInfo.WebMethodName);

            if (!IsConfigured(endpointInfo))
            {
                return Tuple.Create(ResultType.NotConfigured, Resources.NotConfigured, methodInfo, string.Empty);
            }

            WebEndpointInfo webInfo = null;
            Exception errorException = null;
            try
            {
                // Uses the credentials from the last prompt, or the defaults, and passes the token
                // on so a cancel can end the request.
                webInfo = await _provider.GetWebServiceInformationAsync(endpointInfo.WebServiceAddress, ServiceCredentials, cancelToken);
            }
            catch (Exception e)
            {
                _Logger.Debug(e, "Cannot get web service information from {0}", endpointInfo);
                errorException = e;
                // The innermost exception is examined. A 401 or 403 HTTP response sets
                // PromptForCredentials, and the ParametersState change that follows raises it for
                // the view.
                var webException = e.GetBaseException() as WebException;
                if (webException != null && webException.HasHttpWebResponse())
                {
                    var statusCode = webException.GetStatusCode();
                    if (statusCode == HttpStatusCode.Unauthorized ||
                        statusCode == HttpStatusCode.Forbidden)
                    {
                        PromptForCredentials = true;
                    }
                }
            }

            // Reached when the provider threw or returned nothing. Only this case carries
            // exception details, as the flattened exception text.
            if (webInfo == null)
            {
                var serviceNotFoundErrorMessage = Resources.ServiceNotFound(endpointInfo.WebServiceAddress);
                return Tuple.Create(ResultType.Error, serviceNotFoundErrorMessage, methodInfo, ExceptionHelper.FlattenException(errorException));
            }

            // The first service whose name matches exactly, with case-sensitive string equality,
            // is used; the method is then chosen the same way.
            var serviceInfo = webInfo.Services.FirstOrDefault(s => s.Name == endpointInfo.WebServiceName);
            if (serviceInfo == null)
            {
                var serviceWithNameNotFoundErrorMessage = Resources.ServiceWithNameNotFound(endpointInfo.WebServiceName);
                return Tuple.Create(ResultType.Error, serviceWithNameNotFoundErrorMessage, methodInfo, string.Empty);
            }

            methodInfo = serviceInfo.Methods.FirstOrDefault(m => m.Name == endpointInfo.WebMethodName);

            if (methodInfo == null)
            {
                var methodNameNotFoundErrorMessage = Resources.MethodNameNotFound(endpointInfo.WebMethodName);
                return Tuple.Create(ResultType.Error, methodNameNotFoundErrorMessage, methodInfo, string.Empty);
            }

            return Tuple.Create(ResultType.Success, string.Empty, methodInfo, string.Empty);
        }

        private void ReadParameters(IDictionary<string, string> properties)
        {
            // Clearing both lists means rows from an earlier format never mix with the new one.
            HeaderParameters.Clear();
            BodyParameters.Clear();

            foreach (var keyValue in properties)
            {
                // Keys without either prefix, such as the filled flag, are ignored.
                var isBodyParameter = keyValue.Key.StartsWith(BodyParameterPrefix);
                var isHeaderParameter = keyValue.Key.StartsWith(HeaderParameterPrefix);
                if (isBodyParameter || isHeaderParameter)
                {
                    var prefixLength = isBodyParameter ? BodyParameterPrefix.Length : HeaderParameterPrefix.Length;
                    var parameterName = keyValue.Key.Substring(prefixLength);
                    // A malformed entry is logged at trace level and skipped, and the remaining
                    // entries are still read.
                    try
                    {
                        if (isBodyParameter)
                        {
                            var evalInfo =
                                JsonConvert.DeserializeObject<WebServiceContentEvaluationInfo>(keyValue.Value);
                            BodyParameters.Add(BuildParameterViewModel(parameterName, evalInfo));
                        }
                        else
                        {
                            // Header values are JSON arrays, and each element becomes its own row
                            // under the same name, which restores repeated headers.
                            var evalInfoCollection =
                                JsonConvert.DeserializeObject<ICollection<WebServiceContentEvaluationInfo>>(
                                    keyValue.Value);
                            foreach(var evalInfo in evalInfoCollection)
                            {
                                HeaderParameters.Add(BuildParameterViewModel(parameterName, evalInfo));
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        _Logger.Trace(e1, "Exception processing parameter:{0}, value:{1}", parameterName, keyValue.Value);
                    }
                }
            }
        }

        private ParameterViewModel BuildParameterViewModel(string name, WebServiceContentEvaluationInfo evalInfo)
        {
            var parameterViewModel = new ParameterViewModel
            {
                Name = name,
                ParameterType = evalInfo.ParameterType,
            };

            // Content values are resolved to a display name through SetParameterValueViewModel. A
            // literal keeps its text in ContentInfo.Name, and null becomes an empty string.
            if (evalInfo.ValueType == WebServiceContentValueType.Content)
            {
                SetParameterValueViewModel(parameterViewModel, evalInfo.ContentInfo);
            }
            else
            {
                parameterViewModel.Value = new LiteralValueViewModel(evalInfo.ContentInfo.Name ?? string.Empty);
            }

            return parameterViewModel;
        }

        private void Parameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A row added again, for example during MergeParameterList, already lists Name as
            // validated, so the rule is not added a second time.
            if (e.NewItems != null)
            {
                foreach (ParameterViewModel parameterItem in e.NewItems)
                {
                    if (!parameterItem.ValidatedProperties.Contains("Name"))
                    {
                        parameterItem.AddValidationRule("Name", () => ValidateParameterPath(parameterItem.Name));
                    }
                    parameterItem.PropertyChanged += ParameterItem_PropertyChanged;
                }
            }
            if (e.OldItems != null)
            {
                foreach (ParameterViewModel parameterItem in e.OldItems)
                {
                    // Removed rows are unsubscribed so their name changes no longer update a type.
                    parameterItem.PropertyChanged -= ParameterItem_PropertyChanged;
                }
            }
        }

        private ValidationResultAndError ValidateParameterPath(string parameterPath)
        {
            ValidationResultAndError result = new ValidationResultAndError();
            // With an empty name, or before a method is known, the default result is returned, so
            // the checks apply only once suggestions exist.
            if (!string.IsNullOrEmpty(parameterPath) && _webMethodInfo != null)
            {
                // The name must resolve to a type through the suggestions built from the method;
                // if it does not, the row gets the "does not have parameter" error.
                var typeName = ((AutoCompleteListViewModel)WebParameterAutoCompleteListViewModel).GetTypeName(parameterPath);
                if (string.IsNullOrEmpty(typeName))
                {
                    result.IsValid = false;
                    result.Error = string.Format(UIResources.E_WebServiceDoesNotHaveParam, parameterPath);
                }

                if (result.IsValid)
                {
                    // A name that resolves is then parsed as a path. An invalid segment, which the
                    // message describes as a missing array index, gives an error naming the first
                    // bad segment.
                    var parameterInfo = ParameterPath.Parse(parameterPath);
                    if (!parameterInfo.IsValid)
                    {
                        result.IsValid = false;
                        result.Error = string.Format(UIResources.E_VerifyThatArrayHasIndex,
                            parameterInfo.Segments.FirstOrDefault(s => !s.IsValid).ToString() ?? parameterPath);
                    }
                }
            }

            return result;
        }

        private void ParameterItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = sender as ParameterViewModel;
            if (e.PropertyName == "Name")
            {
                var typeName = ((AutoCompleteListViewModel)WebParameterAutoCompleteListViewModel).GetTypeName(viewModel.Name);
                // The type is copied only when the new name has no validation error, so a row with
                // an unknown name keeps its earlier type.
                if (string.IsNullOrEmpty(viewModel.GetValidationError("Name")))
                {
                    viewModel.ParameterType = typeName;
                }
            }
        }

        #endregion
    }
}
