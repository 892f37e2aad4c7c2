using NLog;
using Newtonsoft.Json;
using OSIsoft.AN.Notification;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.Content.Metadata;
using OSIsoft.PINotifications.Formatting.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// View Model Class for Notifications Design editor
    /// </summary>
    internal class LinkFormatEditorViewModel : ViewModelBase, ILinkFormatEditorViewModel
    {
        private static readonly NLog.Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Link Name
        /// </summary>
        private const string LinkName = "Link";

        private readonly IContentMetadataResolver _resolver;
        private readonly ImageFormatItem _defaultImageFormat;
        private readonly ViewPortSize _defaultViewPort;
        private LinkFormatEditorViewModel _dialog;
        private WhitelistWindowViewModel _whitelistWindowViewModel;

        private string _displayText;
        private string _coresightDisplayText;
        private string _baseAddressText;
        private string _filePathText;
        private string _type;
        private string _previewText;
        private string _errorText;
        private string _urlToParse;
        private string _fragmentText;

        private bool _isBasicLinkChecked;
        private bool _isFileLinkChecked;
        private bool _isCoresightLinkChecked;
        private bool _isEditMode;
        private bool _isInvalid;
        private bool _dialogShown;
        private bool _uriDialogShown;
        private bool _generateImage;

        private ImageFormatItem _selectedImageFormat;
        private ViewPortSize _selectedViewPortSize;
        private IConfigurationProvider _configProvider;

        /// <summary>
        /// Initializes a new instance of LinkFormatEditorViewModel()
        /// </summary>
        public LinkFormatEditorViewModel()
            : this(ContentMetadataResolver.Instance)
        {
        }

        /// <summary>
        /// Constructor class for designTimeViewModel
        /// </summary>
        public LinkFormatEditorViewModel(IContentMetadataResolver resolver)
        {
            _resolver = resolver;
            _defaultImageFormat = ImageFormatItem.CreateDefault();
            _defaultViewPort = ViewPortSize.CreateDefault();
            Parameters = new ObservableCollection<LinkParameterViewModel>();
            ImageFormatItems = new ObservableCollection<ImageFormatItem>()
            {
                _defaultImageFormat,
                new ImageFormatItem(OSIsoft.PINotifications.Formatting.ImageFormat.Png),
                new ImageFormatItem(OSIsoft.PINotifications.Formatting.ImageFormat.Jpeg),
            };
            ViewPortItems = new ObservableCollection<ViewPortSize>()
            {
                _defaultViewPort,
                new ViewPortSize(800,600),
                new ViewPortSize(1024,768),
                new ViewPortSize(1280,1024),
                new ViewPortSize(1600,1200),
                new ViewPortSize(1920,1080),
            };
            // Dialog points at this instance by default, so CreateDialog drives its own Show and
            // ShowUriDialog unless another instance is assigned.
            _dialog = this; 
            _isBasicLinkChecked = _isFileLinkChecked = _isCoresightLinkChecked = false;
            _isEditMode = false;
            _isInvalid = false;
            RemoveParameterCommand = new DelegateCommand(param =>
            {
                var item = param as LinkParameterViewModel;
                if (item != null)
                {                   
                    Parameters.Remove(item);
                }
            });
            AddNewParameterCommand = new DelegateCommand(unused =>
            {
                Parameters.Add(new LinkParameterViewModel());
            });
            CheckAndPromptForWhitelistWindowCommand = new DelegateCommand(_ =>
            {
                // The whitelist prompt runs only with a real configuration provider; with none or
                // the null provider the command does nothing.
                if (_configProvider != null && !(_configProvider is NullConfigurationProvider))
                {
                    //If the whitelist is not configured, prompt the user to configure it
                    if (!IsWhitelistConfigured)
                    {
                        if (_whitelistWindowViewModel == null)
                        {
                            // The whitelist view model is created once and reused; ResetStates
                            // clears what was left from the previous showing.
                            _whitelistWindowViewModel = new WhitelistWindowViewModel(_configProvider);
                        }
                        var whitelistWindow = new WhitelistWindow();
                        _whitelistWindowViewModel.ResetStates();
                        whitelistWindow.DataContext = _whitelistWindowViewModel;                        
                        var hwnd = new WindowInteropHelper(whitelistWindow);
                        // Owning the window by the process main window handle keeps the modal
                        // whitelist window above the host application.
                        hwnd.Owner = Process.GetCurrentProcess().MainWindowHandle;
                        var dialogResult = whitelistWindow.ShowDialog();
                        //If user presses Cancel on the Modify whitelist popup, do not generate the image as the user has to modify the whitelist and then generate the image.
                        if (dialogResult == false)
                        {
                            GenerateImage = false;
                        }
                    }                    
                }
            });
            // Any property change, including PreviewText itself, schedules another preview update;
            // this stops only because SetAndRaise is expected to raise nothing when the value is
            // unchanged.
            PropertyChanged += LinkFormatEditorViewModel_PropertyChanged;
            Parameters.CollectionChanged += Parameters_CollectionChanged;
            // Reset sets IsBasicLinkChecked, so a new dialog starts as a web link.
            Reset();
        }

        public ICommand RemoveParameterCommand { get; set; }
        public ICommand AddNewParameterCommand { get; set; }
        public ICommand CheckAndPromptForWhitelistWindowCommand { get; set; }

        /// <summary>
        /// Configuration setting for Notification Renditions created
        /// </summary>
        public IConfigurationProvider ConfigurationProvider
        {
            get
            {
                return _configProvider;
            }
            set
            {
                _configProvider = value;
                // Setting the provider updates the shared default image-format and viewport items
                // in place, so the entries already in the lists show the configured defaults.
                LoadConfiguration();
            }
        }
        
        /// <summary>
        /// Gets or sets the text for field to display notification
        /// </summary>
        public string DisplayText
        {
            get
            {
                return _displayText;
            }
            set
            {
                this.SetAndRaise(ref _displayText, value, nameof(DisplayText));
            }
        }

        /// <summary>
        /// Gets or sets the text for field to set the display in the Coresight link
        /// e.g. #Displays/XXXXXX
        /// </summary>
        public string CoresightDisplayText
        {
            get
            {
                return _coresightDisplayText;
            }
            set
            {
                this.SetAndRaise(ref _coresightDisplayText, value, nameof(CoresightDisplayText));
            }
        }

        /// <summary>
        /// Gets or sets the text for field to input baseaddress name
        /// e.g. https://server.example
        /// </summary>
        public string BaseAddressText
        {
            get
            {
                return _baseAddressText;
            }
            set
            {
                this.SetAndRaise(ref _baseAddressText, value, nameof(BaseAddressText));
            }
        }

        /// <summary>
        /// Gets or sets the text for field to input File name
        /// e.g. C:/Users/user1/Desktop/Logo.bmp
        /// </summary>
        public string FilePathText
        {
            get
            {
                return _filePathText;
            }
            set
            {
                this.SetAndRaise(ref _filePathText, value, nameof(FilePathText));
            }
        }        

        /// <summary>
        /// Gets or sets the preview text for notification
        /// </summary>
        public string PreviewText
        {
            get
            {
                return _previewText;
            }
            set
            {
                this.SetAndRaise(ref _previewText, value, nameof(PreviewText));
            }
        }

        /// <summary>
        /// Errors if any displayed in text area in the dialog box for the link designs
        /// </summary>
        public string ErrorText
        {
            get
            {
                return _errorText;
            }
            set
            {
                this.SetAndRaise(ref _errorText, value, nameof(ErrorText));
            }
        }

        /// <summary>
        /// Hyperlink Url text to set base address and parameters from
        /// </summary>
        public string UrlToParse
        {
            get
            {
                return _urlToParse;
            }
            set
            {
                this.SetAndRaise(ref _urlToParse, value, nameof(UrlToParse));
            }
        }

        /// <summary>
        /// Fragment text specifically for basic web uri which exists after '#'
        /// </summary>
        public string FragmentText
        {
            get
            {
                return _fragmentText;
            }
            set
            {
                this.SetAndRaise(ref _fragmentText, value, nameof(FragmentText));
            }
        }

        /// <summary>
        /// Gets or sets the type of notification produced
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                this.SetAndRaise(ref _type, value, nameof(Type));
            }
        }

        /// <summary>
        /// Check if the coresight server whitelist is configured
        /// </summary>
        public bool IsWhitelistConfigured
        {
            get
            {
                // The whitelist counts as configured only when the trusted-sites key exists and is
                // non-empty. This throws if no provider has been set.
                return _configProvider.TryGetValue("PageRender|TrustedSites", out string whitelist) && !string.IsNullOrEmpty(whitelist);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Edit button should be disabled on the pane for link specific errors
        /// </summary>
        public bool IsEditMode
        {
            get
            {
                return _isEditMode;
            }
            set
            {
                this.SetAndRaise(ref _isEditMode, value, nameof(IsEditMode));
            }
        }

        /// <summary>
        /// Gets a value indicating whether invalid expression has been entered for preview.
        /// </summary>
        public bool IsInvalid
        {
            get
            {
                return _isInvalid;
            }
            set
            {
                // SetAndRaise already raises the change; this raises IsInvalid a second time only
                // when the value actually changed.
                if (this.SetAndRaise(ref _isInvalid, value, nameof(IsInvalid)))
                {
                    OnPropertyChanged(nameof(IsInvalid));
                }
            }
        }

        /// <summary>
        /// Indicates if the basic web link radio button is checked
        /// </summary>
        public bool IsBasicLinkChecked
        {
            get
            {
                return _isBasicLinkChecked;
            }
            set
            {
                if (this.SetAndRaise(ref _isBasicLinkChecked, value, nameof(IsBasicLinkChecked)))
                {
                    if (_isBasicLinkChecked)
                    {
                        Type = "Web";
                        // Switching to a web or visualization link clears the file path so it is
                        // not kept alongside an address.
                        FilePathText = string.Empty;
                    }
                    PreviewText = string.Empty;
                }
            }
        }

        /// <summary>
        /// Indicates if the coresight link radio button is checked
        /// </summary>
        public bool IsCoresightLinkChecked
        {
            get
            {
                return _isCoresightLinkChecked;
            }
            set
            {
                if (this.SetAndRaise(ref _isCoresightLinkChecked, value, nameof(IsCoresightLinkChecked)))
                {
                    if (_isCoresightLinkChecked)
                    {
                        Type = "PI Coresight";
                        FilePathText = string.Empty;
                    }
                    PreviewText = string.Empty;
                }
            }
        }

        /// <summary>
        /// Indicates if the file radio button is checked
        /// </summary>
        public bool IsFileLinkChecked
        {
            get
            {
                return _isFileLinkChecked;
            }
            set
            {
                if (this.SetAndRaise(ref _isFileLinkChecked, value, nameof(IsFileLinkChecked)))
                {
                    if (_isFileLinkChecked)
                    {
                        // Switching to a file link clears all fields except the radio buttons;
                        // passing false stops Reset from re-checking the basic link, which would
                        // reenter these setters.
                        Reset(false);
                        Type = "File";
                    }
                }

            }
        }

        /// <summary>
        /// Indicates if an image should be generated for the link
        /// </summary>
        public bool GenerateImage
        {
            get
            {
                return _generateImage;
            }
            set
            {
                this.SetAndRaise(ref _generateImage, value, nameof(GenerateImage));
            }
        }

        /// <summary>
        /// Gets a value indicating if the link dialog is open.
        /// </summary>
        public bool DialogShown
        {
            get
            {
                return _dialogShown;
            }
            private set
            {
                this.SetAndRaise(ref _dialogShown, value, nameof(DialogShown));
            }
        }

        /// <summary>
        /// Gets a value indicating if the parsed uri dialog box is shown
        /// </summary>
        public bool UriDialogShown
        {
            get
            {
                return _uriDialogShown;
            }
            private set
            {
                this.SetAndRaise(ref _uriDialogShown, value, nameof(UriDialogShown));
            }
        }

        /// <summary>
        /// Gets and Sets the reference to the model with the new value of the dialog set to this
        /// </summary>
        public LinkFormatEditorViewModel Dialog
        {
            get
            {
                return _dialog;
            }
            set
            {
                this.SetAndRaise(ref _dialog, value, nameof(Dialog));
            }
        }

        /// <summary>
        /// Parameter collection for hyperlink
        /// </summary>
        public ObservableCollection<LinkParameterViewModel> Parameters { get; private set; }

        /// <summary>
        /// Generate Image - Format collection
        /// </summary>
        public ObservableCollection<ImageFormatItem> ImageFormatItems { get; private set; }

        /// <summary>
        /// Generate Image - ViewPort collection
        /// </summary>
        public ObservableCollection<ViewPortSize> ViewPortItems { get; private set; }

        /// <summary>
        /// Get or Set the selected Generate Image format.
        /// </summary>
        public ImageFormatItem SelectedImageFormat
        {
            get
            {
                return _selectedImageFormat;
            }
            set
            {
                this.SetAndRaise(ref _selectedImageFormat, value, nameof(SelectedImageFormat));
            }
        }

        public ViewPortSize SelectedViewPortSize
        {
            get
            {
                return _selectedViewPortSize;
            }
            set
            {
                this.SetAndRaise(ref _selectedViewPortSize, value, nameof(SelectedViewPortSize));
            }
        }

        /// <summary>
        /// Link data to pass to the model on creation or edit of a new or inline link.
        /// </summary>
        public ANLinkInlineContent InlineContent
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the content value view model of a link parameter.
        /// </summary>
        public void SetParameterValueViewModel(LinkParameterViewModel parameterViewModel, ContentEvaluationInfo evalInfo)
        {
            string displayName;

            var contentProperty = _resolver.GetContentProperty(evalInfo.Id, evalInfo.PropertyId);
            if (contentProperty != null)
            {
                var descriptor = contentProperty.GetDescriptor(CultureInfo.CurrentUICulture);
                // Produces "Name:Property", or "TypeName:Property" when the evaluation info has no
                // name. An unresolved property shows "Not Found" instead of failing.
                displayName = (string.IsNullOrEmpty(evalInfo.Name) ? descriptor.TypeName : evalInfo.Name) + ":" + descriptor.PropertyName;
            }
            else
            {
                displayName = "Not Found";
            }

            parameterViewModel.Value = new LinkContentValueViewModel(evalInfo)
            {
                DisplayName = displayName
            };            
        }

        /// <summary>
        /// Create a event to show the the dialog box.
        /// </summary>
        public void CreateDialog()
        {
            Dialog.Show();

            //If edit mode, ensure the dialog for parsed uri is not shown
            if (!IsEditMode)
            {
                Dialog.ShowUriDialog();
            }
            else
            {
                Dialog.HideUriDialog();
            }
        }

        /// <summary>
        /// Resets the values in the editor.
        /// </summary>
        public void Reset(bool resetRadioButton = true)
        {
            // Each assignment raises PropertyChanged and so starts a preview update; the final
            // preview comes from the last one.
            BaseAddressText = string.Empty;
            CoresightDisplayText = string.Empty;
            DisplayText = string.Empty;
            Parameters.Clear();
            FilePathText = string.Empty;
            PreviewText = string.Empty;
            FragmentText = string.Empty;
            UrlToParse = string.Empty;
            SelectedImageFormat = _defaultImageFormat;
            SelectedViewPortSize = _defaultViewPort;
            if (resetRadioButton)
            {
                IsBasicLinkChecked = true;
            }
        }

        /// <summary>
        /// Show the editor.
        /// </summary>
        public void Show()
        {
            DialogShown = true;
        }

        /// <summary>
        /// Hide the editor for twebid symbol link.
        /// </summary>
        public void HideUriDialog()
        {
            UriDialogShown = false;
        }

        /// <summary>
        /// Show the editor for twebid symbol link.
        /// </summary>
        public void ShowUriDialog()
        {
            UriDialogShown = true;
        }

        /// <summary>
        /// Hide the editor.
        /// </summary>
        public void Hide()
        {
            DialogShown = false;
        }

        /// <summary>
        /// Save - Creates the content for the editor.
        /// </summary>
        /// <returns>ContentData</returns>

        public ContentData Save()
        {
            PreviewText = string.Empty;
            ContentData dialogContent;
            if (this.IsBasicLinkChecked)
            {
                dialogContent = SaveBasicLinkInfo();
            }
            else if (this.IsCoresightLinkChecked)
            {
                dialogContent = SaveCoreSightLinkInfo();
            }
            else
            {
                dialogContent = SaveFileLinkInfo();
            }
            return dialogContent;
        }

        public void SetOptions(InlineContentOptions options)
        {
            GenerateImage = options.GenerateImage;
            // Only non-default entries are matched, so an option equal to the default's current
            // value still maps to its explicit list entry. An unmatched or missing option falls
            // back to the default item.
            this.SelectedImageFormat = (options.ImageFormat != null ? this.ImageFormatItems.FirstOrDefault(i => !i.IsDefaultItem && (i.Value == options.ImageFormat)) : null) ?? _defaultImageFormat;
            // Width and height must both be set and match a listed size exactly; otherwise the
            // default viewport is selected.
            this.SelectedViewPortSize = (options.ViewPortWidth != null && options.ViewPortHeight != null ? this.ViewPortItems.FirstOrDefault(s => !s.IsDefaultItem && (s.Height == options.ViewPortHeight) && (s.Width == options.ViewPortWidth)) : null) ?? _defaultViewPort;
        }

        /// <summary>
        /// Runs on the UI synchronization context when one exists, so writing PreviewText and
        /// reading the view-model fields happen on the UI thread.
        /// </summary>
        internal Task UpdatePreviewText()     // Called in LinkParameterItem_PropertyChanged
        {
            return Task.Factory.StartNew(
               () =>
               {
                   string updatedText = string.Empty;
                   try
                   {
                       if (!string.IsNullOrEmpty(this.BaseAddressText))
                       {
                           var linkAddress = GetLinkAddress(this.BaseAddressText);
                           if (IsBasicLinkChecked)
                           {
                               string parameters = this.BuildParameters();
                               // UriBuilder.Query returns the leading '?', so it is removed before
                               // joining. For example, "?a=1" plus "b=2" gives "a=1&b=2".
                               if (!string.IsNullOrEmpty(parameters))
                               {                                   
                                   //set the query
                                   linkAddress.Query = string.IsNullOrEmpty(linkAddress.Query) ? parameters : (linkAddress.Query.Substring(1) + '&' + parameters);
                               }                               
                               updatedText = linkAddress.Uri.ToString();
                           }
                           else if (IsCoresightLinkChecked)
                           {
                               linkAddress.Fragment = this.CoresightDisplayText;
                               string parameters = this.BuildParameters();
                               linkAddress.Query = parameters; //This adds the paramters either as '?' or '&'
                               updatedText = this.BaseAddressText + linkAddress.Fragment + linkAddress.Query;
                           }
                       }
                       this.PreviewText = updatedText;
                   }
                   catch (Exception ex)
                   {
                       _Logger.Debug(ex, "Error in GetPreviewText");
                       // A malformed address shows the exception message in the preview instead of
                       // throwing out of the task.
                       this.PreviewText = ex.Message;
                   }
               },
               CancellationToken.None,
               TaskCreationOptions.None,
               SynchronizationContext.Current == null ? TaskScheduler.Current : TaskScheduler.FromCurrentSynchronizationContext());
        }


        internal string BuildParameters()
        {
            if (Parameters.Count > 0)
            {
                // ParseQueryString on an empty string gives a writable collection whose ToString
                // URL-encodes names and values.
                var parameters = HttpUtility.ParseQueryString(string.Empty);
            
                foreach (var parameter in Parameters)
                {
                    var value = parameter.Value as LinkContentValueViewModel;
                    if (value != null)
                    {
                        //As a query parameter, we need to store the displayname. This will be used on upgrade only and we do not want to display a guid name as the value.
                        //We will use the displayname for saving from the paste link wizard. On saving in the link designer dialog, we can store the name used for evaluation
                        parameters.Add(parameter.Name, value.DisplayName);
                    }
                    else
                    {
                        // Literal values contribute their text through the evaluation info Name.
                        parameters.Add(parameter.Name, parameter.Value.GetEvaluationInfo().Name);
                    }
                }
                return parameters.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        internal void ParseUri()
        {
            if(!string.IsNullOrEmpty(_urlToParse))
            {                
                var url = _urlToParse;
                try
                {
                    // A visualization address is detected first; anything else goes to UriBuilder,
                    // which throws on bad input and lands in the catch.
                    if (VisualizationUriBuilder.IsCoresightUri(_urlToParse))
                    {                        
                        IsCoresightLinkChecked = true;
                        ParseCoresightUri(_urlToParse);
                    }
                    else
                    {
                        //NB: Throws error if url doesnt start with keywords - http or file
                        var uri = new UriBuilder(_urlToParse);
                        if (uri.Uri.IsFile)
                        {
                            IsFileLinkChecked = true;
                            // The radio setter runs Reset(false) before the path is set, so the
                            // assignment order must stay as it is.
                            FilePathText = uri.Uri.ToString();
                        }
                        else
                        {
                            IsBasicLinkChecked = true;
                            ParseWebUri(uri.Uri);                            
                        }                        
                    }
                }
                catch(Exception ex)
                {
                    _Logger.Debug(ex, "Error in ParseUri: '{0}'", url);
                    IsInvalid = true;
                    this.ErrorText = "Invalid Url Entered.";
                }
            }
        }
        
        //URL - <Coresghith Baseaddress>#/Displays/<DisplayName, if only canvas>?param=[Main]~Path()tag1&param2=
        internal void ParseCoresightUri(string url, bool fromUri = true)
        {
            string fragment;
            string baseUri;
            string parameterString;
            NameValueCollection parameters = null;

            //Split with '#' and get the fragment and baseaddressusing index
            int fragmentStartIndex = url.IndexOf('#');
            if (fragmentStartIndex >= 0)
            {
                fragment = url.Length > fragmentStartIndex + 1 ?
                    url.Substring(fragmentStartIndex + 1) : string.Empty;
                baseUri = url.Substring(0, fragmentStartIndex);
            }
            else
            {
                baseUri = url;
                fragment = null;
            }
            if (!string.IsNullOrEmpty(fragment))
            {
                //Split with '?' and parse the query component
                int paramStart = fragment.IndexOf('?');
                if (paramStart >= 0)
                {
                    // The part before '?' is the display path. The name parameterString is
                    // misleading; this value becomes CoresightDisplayText.
                    parameterString = fragment.Substring(0, paramStart);
                    parameters = HttpUtility.ParseQueryString(fragment.Length > paramStart + 1 ? fragment.Substring(paramStart + 1) : string.Empty);
                }
                else
                {
                    parameterString = fragment;
                }
            }
            else
            {
                parameterString = null;
            }
            
            // Setting the values for dialog
            this.BaseAddressText = new Uri(baseUri).ToString();
            this.CoresightDisplayText = parameterString;
            if(fromUri && parameters != null)
            {
                // When fromUri is false, only the address and display are set and the existing
                // parameters are left alone.
                this.SetLiteralValueParameters(parameters);
            }            
        }

        internal void ParseWebUri(Uri myuri, bool fromUri = true)    //myuri -> URI without '#'
        {
            FragmentText = myuri.Fragment;
            if (fromUri)
            {
                // When parsing a pasted address, the query is split into literal parameters and
                // dropped from the base address. Otherwise the query stays in the base address.
                BaseAddressText = myuri.GetLeftPart(UriPartial.Path);
                NameValueCollection parameters = HttpUtility.ParseQueryString(myuri.Query);
                SetLiteralValueParameters(parameters);
            }
            else
            {
                BaseAddressText = myuri.GetLeftPart(UriPartial.Query);
            }
        }

        internal void SetParameters(List<LinkParamData> paramsList)
        {
            Parameters.Clear();
            foreach (LinkParamData para in paramsList)
            {
                try
                {
                    // A parameter whose ParamInfo cannot be deserialized is logged and skipped;
                    // the rest still load.
                    var temp = JsonConvert.DeserializeObject<LinkContentEvaluationInfo>(para.ParamInfo);
                    var linkParameterViewModel = new LinkParameterViewModel();
                    linkParameterViewModel.Name = para.Name;
                    if (temp.ValueType == LinkContentValueType.Content)
                    {
                        SetParameterValueViewModel(linkParameterViewModel, temp.ContentInfo);
                    }
                    else
                    {
                        // A null name becomes empty text, so a literal value is never null.
                        linkParameterViewModel.Value = new LinkLiteralValueViewModel(temp.ContentInfo.Name ?? string.Empty);
                    }
                    Parameters.Add(linkParameterViewModel);
                }
                catch(Exception ex)
                {
                    _Logger.Trace(ex, "Error in SetParameters for {0}", para.Name);
                }
            }
        }

        private void Parameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Subscribes to the item and to its current Value. A later replacement of Value is
                // not tracked here, and Value must not be null when the item is added.
                foreach (LinkParameterViewModel vm in e.NewItems)
                {
                    vm.PropertyChanged += LinkParameterItem_PropertyChanged;
                    vm.Value.PropertyChanged += LinkParameterItem_PropertyChanged;
                }
            }
            if (e.OldItems != null)
            {
                foreach (LinkParameterViewModel vm in e.OldItems)
                {
                    vm.Value.PropertyChanged -= LinkParameterItem_PropertyChanged;
                    vm.PropertyChanged -= LinkParameterItem_PropertyChanged;
                }
            }
            // Adding, removing or clearing parameters refreshes the preview.
            UpdatePreviewText();
        }

        /// <summary>
        /// Handles preview text when a new link editor dialog is opened
        /// </summary>
        private void LinkFormatEditorViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.UpdatePreviewText();
        }

        /// <summary>
        /// Handles preview text when the display text is changed in link design / parameters are added
        /// </summary>
        private void LinkParameterItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdatePreviewText();
        }

        private ContentData SaveFileLinkInfo()
        {
            var content = new LinkContentData()
            {
                FilePath = this.FilePathText,
                LinkText = this.DisplayText.Trim(),
                LinkType = "File",
                LinkContentType = "Hyperlink",
            };

            return new ContentData() { IsLinkType = true, LinkData = content, Name = LinkName };
        }

        private ContentData SaveCoreSightLinkInfo()
        {
            // Gets a list of the params and their values
            LinkParamDataList paramsList = this.ReadParamsList();
            var linkAddress = GetLinkAddress(this.BaseAddressText);
            linkAddress.Fragment = CoresightDisplayText;

            var content = new LinkContentData()
            {
                CoresightDisplayText = CoresightDisplayText,
                LinkAddress = linkAddress.Uri.ToString(),
                LinkText = this.DisplayText.Trim(),
                LinkType = "PI Coresight",
                LinkContentType = "Hyperlink",
                GenerateImage = this.GenerateImage,
                Parameters = new LinkParameters()
                {
                    Parameters = paramsList
                }
            };
            if (this.GenerateImage)
            {
                // The default item, or no selection, stores null so the renderer's configured
                // default applies at render time.
                content.ImageFormat = (this.SelectedImageFormat?.IsDefaultItem ?? true) ? default(ImageFormat?) : this.SelectedImageFormat.Value;
                // The same rule applies to the viewport: the default stores null height and width.
                var viewPort = (this.SelectedViewPortSize?.IsDefaultItem ?? true) ? null : this.SelectedViewPortSize;
                content.ViewPortHeight = viewPort?.Height;
                content.ViewPortWidth = viewPort?.Width;
            }
            return new ContentData() { IsLinkType = true, LinkData = content, Name = LinkName };
        }

        private ContentData SaveBasicLinkInfo()
        {
            // Gets a list of the params and their values
            LinkParamDataList paramsList = this.ReadParamsList();
            // Parameters are stored separately as serialized evaluation info; the saved address
            // holds only the base, any query typed into it, and the fragment.
            var linkAddress = GetLinkAddress(this.BaseAddressText);
            var content = new LinkContentData()
            {
                LinkAddress = linkAddress.Uri.ToString(),
                LinkText = this.DisplayText.Trim(),
                LinkType = "Web",
                LinkContentType = "Hyperlink",
                GenerateImage = this.GenerateImage,
                Parameters = new LinkParameters()
                {
                    Parameters = paramsList
                }
            };
            if (this.GenerateImage)
            {
                content.ImageFormat = (this.SelectedImageFormat?.IsDefaultItem ?? true) ? default(ImageFormat?) : this.SelectedImageFormat.Value;
                var viewPort = (this.SelectedViewPortSize?.IsDefaultItem ?? true) ? null : this.SelectedViewPortSize;
                content.ViewPortHeight = viewPort?.Height;
                content.ViewPortWidth = viewPort?.Width;
            }
            return new ContentData() { IsLinkType = true, LinkData = content, Name = LinkName };
        }

        private LinkParamDataList ReadParamsList()
        {
            var paramsList = new LinkParamDataList();
            foreach (var parameter in this.Parameters)
            {
                string parametername = parameter.Name;

                var info = new LinkContentEvaluationInfo()
                {
                    ValueType = parameter.Value.ValueType,
                    ContentInfo = parameter.Value.GetEvaluationInfo()
                };
                LinkParamData paramData = new LinkParamData()
                {
                    Name = parametername,
                    ParamInfo = JsonConvert.SerializeObject(info)
                }; 

                paramsList.Add(paramData);
            }

            return paramsList;
        }

        private UriBuilder GetLinkAddress(string addressText)
        {
            var fragmentText = this.FragmentText;
            var uriAddress = new UriBuilder(addressText);

            //Sets the anchor for the web urls without coresight symbol '#' e.g. https://server.example?q=12.3&start2x#Overview
            if(!string.IsNullOrEmpty(fragmentText))
            {
                // Any leading '#' is removed before assigning, so the fragment does not end up as
                // "##".
                uriAddress.Fragment = fragmentText[0].Equals('#') ?
                    fragmentText.Substring(1) : fragmentText;
            }
            return uriAddress;
        }

        /// <summary>
        /// Reverse parse in case of a new address input in base address area e.g. https://server.example?q=123&temp=S2X,12,34 => q => 123 , temp => S2X, 12, 34
        /// </summary>
        /// <param name="parameters">NameValue pairs of parsed query params for a hyperlink base address</param> 
        private void SetLiteralValueParameters(NameValueCollection parameters)
        {

            // AllKeys includes a null key for a bare value such as "?abc"; key.ToString() then
            // throws, and ParseUri turns that into the invalid-address error.
            foreach (string key in parameters.AllKeys)
            {
                var linkParameterViewModel = new LinkParameterViewModel();
                //Sets the name of the parameter
                linkParameterViewModel.Name = key.ToString();

                //Sets the value for the query params e.g. #[APO]Path(&dynamicquerytagname=value1) (case where value1 isn't present provides empty string)
                linkParameterViewModel.Value = new LinkLiteralValueViewModel(parameters.Get(key) ?? string.Empty);
                Parameters.Add(linkParameterViewModel);
            }
        }

        private void LoadConfiguration()
        {
            var defaultFormat = this._configProvider.GetValueOrDefault<OSIsoft.PINotifications.Formatting.ImageFormat>("PageRender|DefaultImageFormat", null);
            // A missing setting restores the built-in default, so reassigning the provider does
            // not keep stale values.
            if (defaultFormat.HasValue)
                this._defaultImageFormat.Value = defaultFormat.Value;
            else
                this._defaultImageFormat.SetDefault();

            var height = this._configProvider.GetValueOrDefault("PageRender|DefaultViewPortHeight", (int?)null);
            var width = this._configProvider.GetValueOrDefault("PageRender|DefaultViewPortWidth", (int?)null);
            // The viewport default is overridden only when both dimensions are configured.
            if (height != null && width != null)
            {
                this._defaultViewPort.Height = height.Value;
                this._defaultViewPort.Width = width.Value;
            }
            else
                this._defaultViewPort.SetDefault();
        }
    }
}
