/*
 * Shows a hyperlink as an inline element in a WPF flow document: a bordered label around a blue,
 * underlined text block that reads "LinkType:[LinkContentType:]name". The link fields live in
 * string dependency properties that coerce null to empty, and the parameter list is round-tripped
 * through a Base64 JSON string property whose coercion rebuilds ParametersList. UpdateContents
 * copies in new link data, builds the visual tree on first use when UI updates are asked for, and
 * redraws the label once the element has a parent; Refresh and the IANInlineContentConsumer
 * members both go through it. A mouse down loads the link into the LinkFormatEditorViewModel held
 * in DataContext and opens its edit dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using OSIsoft.AN.UI;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.Formatting.UI;
using Color = System.Windows.Media.Color;
using FontFamily = System.Windows.Media.FontFamily;
using FontStyle = System.Windows.FontStyle;

namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// Represents an ANInlineContent that appears in Notification Service messages.
    /// </summary>
    [Serializable]
    public sealed class ANLinkInlineContent : InlineUIContainer, IANInlineContentConsumer
    {
        #region Public Static Data Members

        /// <summary>
        /// Each string link property below defaults to empty and coerces null to empty, and each
        /// setter also swaps null for empty, so the getters return a non-null string.
        /// </summary>
        public static readonly DependencyProperty LinkTypeProperty = DependencyProperty.Register(
        "LinkType",
        typeof(string),
        typeof(ANLinkInlineContent),
        new PropertyMetadata(string.Empty, null, CoerceNullToEmptyString));

        public static readonly DependencyProperty LinkContentTypeProperty = DependencyProperty.Register(
          "LinkContentType",
          typeof(string),
          typeof(ANLinkInlineContent),
          new PropertyMetadata(string.Empty, null, CoerceNullToEmptyString));

        public static readonly DependencyProperty LinkTextProperty = DependencyProperty.Register(
            "LinkText",
            typeof(string),
            typeof(ANLinkInlineContent),
            new PropertyMetadata(string.Empty, null, CoerceNullToEmptyString));

        public static readonly DependencyProperty LinkAddressProperty = DependencyProperty.Register(
            "LinkAddress",
            typeof(string),
            typeof(ANLinkInlineContent),
            new PropertyMetadata(string.Empty, null, CoerceNullToEmptyString));

        public static readonly DependencyProperty FilePathProperty = DependencyProperty.Register(
           "FilePath",
           typeof(string),
           typeof(ANLinkInlineContent),
           new PropertyMetadata(string.Empty, null, CoerceNullToEmptyString));

        public static readonly DependencyProperty CoresightDisplayTextProperty = DependencyProperty.Register(
            "CoresightDisplayText",
            typeof(string),
            typeof(ANLinkInlineContent),
            new PropertyMetadata(string.Empty, null, CoerceNullToEmptyString));

        /// <summary>
        /// Unlike the others, this property's coercion deserializes the incoming string and stores
        /// the result in ParametersList, so setting the string (for example when the element is
        /// read back) also restores the parameter objects.
        /// </summary>
        public static readonly DependencyProperty ParametersListConfigStringProperty = DependencyProperty.Register(
           "ParametersListConfigString",
           typeof(string),
           typeof(ANLinkInlineContent),
           new PropertyMetadata(string.Empty, null, CoerceParametersListConfigString));

        #endregion

        #region Private Data Members

        private const string _StartContentDelimiter = ""; 
        private const string _EndContentDelimiter = ""; 
        [NonSerialized]
        private Label _label;
        [NonSerialized]
        private TextBlock _text;
        private bool _propertyChanging;
        /// <summary>
        /// Guards UpdateContents: a call made while another update is still running returns at
        /// once.
        /// </summary>
        private bool _isInitializing; // true while initializing new object

        #endregion

        #region Construction

        public ANLinkInlineContent()
        {
        }

        /// <summary>
        /// Copies every field of the link data; the last step serializes ParametersList and,
        /// through the coercion callback, deserializes it back into ParametersList, so the stored
        /// list is rebuilt from the string.
        /// </summary>
        public ANLinkInlineContent(LinkContentData linkData, TextPointer position) : base(null, position)
        {
            LinkType = linkData.LinkType;
            LinkText = linkData.LinkText;
            LinkAddress = linkData.LinkAddress;
            FilePath = linkData.FilePath;
            CoresightDisplayText = linkData.CoresightDisplayText;
            LinkContentType = linkData.LinkContentType;
            ParametersList = linkData.Parameters;
            ParametersListConfigString = Base64JsonStringSerializer.Serialize(ParametersList);
        }
        #endregion
        #region Properties

        private static object CoerceNullToEmptyString(DependencyObject d, object value)
        {
            if (value == null)
                return String.Empty;

            return value;
        }

        private static object CoerceParametersListConfigString(DependencyObject d, object value)
        {
            LinkParameters list = null;
            // Runs on every SetValue of ParametersListConfigString; the value is returned
            // unchanged, and only ParametersList is affected.
            list = Base64JsonStringSerializer.Deserialize<LinkParameters>(value as string);
            ((ANLinkInlineContent)d).ParametersList = list;
            return value;            
        }

        public string ParametersListConfigString
        {
            get { return (string)GetValue(ParametersListConfigStringProperty); }
            set { SetValue(ParametersListConfigStringProperty, value); }
        }

        public string LinkType 
        { 
            get { return (string)GetValue(LinkTypeProperty); }
            set { SetValue(LinkTypeProperty, value ?? string.Empty); }
        }


        public string LinkContentType
        {
            get { return (string)GetValue(LinkContentTypeProperty); }
            set { SetValue(LinkContentTypeProperty, value ?? string.Empty); }
        }

        public string LinkText
        {
            get { return (string)GetValue(LinkTextProperty); }
            set { SetValue(LinkTextProperty, value ?? string.Empty); }
        }

        public string LinkAddress
        {
            get { return (string)GetValue(LinkAddressProperty); }
            set { SetValue(LinkAddressProperty, value ?? string.Empty); }
        }

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value ?? string.Empty); }
        }

        public string CoresightDisplayText
        {
            get { return (string)GetValue(CoresightDisplayTextProperty); }
            set { SetValue(CoresightDisplayTextProperty, value ?? string.Empty); }
        }
        /// <summary>
        /// A plain CLR property, so it is neither a dependency property nor checked by
        /// ShouldSerializeProperty; it is carried through serialization only by way of
        /// ParametersListConfigString.
        /// </summary>
        public LinkParameters ParametersList { get; set; }
        #endregion

        #region Protected Methods

        /// <summary>
        /// This method is called whenever a dependency property has changed on this element. To keep things safe (and minimize impact)
        /// the property is temporarily toggled off.
        /// </summary>
        /// <param name="e">Event Parameters</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // A change that arrives while another change is being handled is dropped, and
            // base.OnPropertyChanged is skipped for it too.
            if (_propertyChanging)
                return;

            try
            {
                _propertyChanging = true;

                // Nothing is forwarded before InitializeUI has built the label and text block;
                // InitializeUI copies the current values itself at that point.
                if (IsUIInitialized && IsSupportedFormatProperty(e.Property))
                {
                    // Background goes to the label, and TextDecorations is not passed on so the
                    // underline set in InitializeUI stays; the other font properties and
                    // Foreground are copied onto the text block.
                    if (e.Property == BackgroundProperty)
                        _label.SetValue(Control.BackgroundProperty, e.NewValue);
                    else if (e.Property != TextDecorationsProperty)
                        _text.SetValue(e.Property, e.NewValue);
                }

                base.OnPropertyChanged(e);
            }
            finally
            {
                _propertyChanging = false;
            }
        }

        /// <summary>
        /// Used by the serializer to know whether dependency properties should be serialized or not.
        /// Serialize only those properties that apply.
        /// </summary>
        /// <param name="dp">The DependencyProperty to check.</param>
        /// <returns>True if the specified DependencyProperty should be serialized; otherwise, false.</returns>
        protected override bool ShouldSerializeProperty(DependencyProperty dp)
        {
            // The seven link properties are always written. Properties attached by
            // ANXamlFormatProcessor are also written, and formatting properties only when they
            // differ from the parent's value, so inherited formatting is not repeated on this
            // element.
            if (dp == CoresightDisplayTextProperty && CoresightDisplayText != null ||
                dp == FilePathProperty && FilePath != null ||
                dp == LinkAddressProperty && LinkAddress != null ||
                dp == LinkTextProperty && LinkText != null ||
                dp == LinkTypeProperty && LinkType != null ||
                dp == LinkContentTypeProperty && LinkContentType != null ||
                dp == ParametersListConfigStringProperty && ParametersListConfigString != null
                )
                return true;

            // check if the property is one this ANxamlprocessor attaches
            if (dp != null && dp.OwnerType == typeof(ANXamlFormatProcessor))
                return true;

            // check if property is targeted by our formatter (e.g. background color, etc.),
            // and is different than the inherited value that comes from a containing element,
            // such as a paragraph or span.
            if (IsSupportedFormatProperty(dp) && Parent != null && Parent.GetValue(dp) != GetValue(dp))
                return true;

            return false;
        }

        /// <summary>
        /// Attached to the label's MouseEnter in InitializeUI; when the label raises it, the
        /// tooltip of this element is set to the edit-hyperlink text.
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            if (sender is Label)
            {
                ToolTip = LocalizedResources.N_EditHyperlink;
            }
        }
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Marks the event handled so it goes no further, then loads this link into the editor
            // view model taken from DataContext.
            if (e.ClickCount > 0)
            {
                e.Handled = true;
                LinkFormatEditorViewModel formatEditorViewModel = (LinkFormatEditorViewModel)DataContext;

                // File links load only the path. Other links set the link kind and address and
                // then the parameters.
                if (LinkType == "File")
                {
                    formatEditorViewModel.IsFileLinkChecked = true;
                    formatEditorViewModel.FilePathText = FilePath;
                }
                else
                {
                    // Web addresses are parsed with UriBuilder; if that throws, the method returns
                    // before the display text is set and before the dialog opens, but the
                    // basic-link option has already been checked.
                    if (LinkType == "Web")
                    {
                        formatEditorViewModel.IsBasicLinkChecked = true;
                        try
                        {
                            UriBuilder builder = new UriBuilder(LinkAddress);
                            formatEditorViewModel.ParseWebUri(builder.Uri, false);
                        }
                        catch (Exception)
                        {
                            return;
                        }
                        
                    }
                    else
                    {
                        // Any LinkType other than "File" or "Web" is handled as a Coresight link.
                        formatEditorViewModel.IsCoresightLinkChecked = true;
                        formatEditorViewModel.ParseCoresightUri(LinkAddress, false);
                    }

                    if (ParametersList != null)
                    {
                        formatEditorViewModel.SetParameters(ParametersList.Parameters);
                    }
                }
                formatEditorViewModel.DisplayText = LinkText;
                formatEditorViewModel.PreviewText = string.Empty;
                formatEditorViewModel.IsEditMode = true;
                // Passes this element to the view model before the dialog is created, so the
                // editor can write its result back to it.
                formatEditorViewModel.InlineContent = this;
                formatEditorViewModel.CreateDialog();                
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The seven formatting properties that OnPropertyChanged forwards and
        /// ShouldSerializeProperty compares against the parent.
        /// </summary>
        internal static bool IsSupportedFormatProperty(DependencyProperty dp)
        {
            return
                dp == TextDecorationsProperty ||
                dp == FontWeightProperty ||
                dp == FontStyleProperty ||
                dp == FontFamilyProperty ||
                dp == FontSizeProperty ||
                dp == ForegroundProperty ||
                dp == BackgroundProperty;
        }

        /// <summary>
        /// Redraws from the stored properties without new data; isHit only matters if the visual
        /// tree has not been built yet.
        /// </summary>
        internal void Refresh(bool isHit = true)
        {
            UpdateContents(null, true, false, isHit);
        }

        /// <summary>
        /// When contentData is null, only the label is redrawn. With isEdit true, the current
        /// LinkContentType is kept instead of the incoming one.
        /// </summary>
        internal void UpdateContents(ContentData contentData, bool updateUI, bool isEdit = false, bool isHit = true)
        {
            if (_isInitializing)
                return;

            try
            {
                _isInitializing = true;

                // The visual tree is built only when a UI update is asked for, so calls with
                // updateUI false change properties alone.
                if (!IsUIInitialized && updateUI)
                    InitializeUI(isHit);

                if (contentData != null)
                {
                    LinkAddress = contentData.LinkData.LinkAddress;
                    CoresightDisplayText = contentData.LinkData.CoresightDisplayText;
                    LinkText = contentData.LinkData.LinkText;
                    LinkContentType = isEdit ? LinkContentType : contentData.LinkData.LinkContentType;
                    FilePath = contentData.LinkData.FilePath;
                    LinkType = contentData.LinkData.LinkType;
                    ParametersList = contentData.LinkData.Parameters;
                    // Assigning the serialized string triggers its coercion, which replaces
                    // ParametersList with a deserialized copy of the list assigned just above.
                    ParametersListConfigString = Base64JsonStringSerializer.Serialize(ParametersList);
                }


                // Without a parent or with updateUI false, the properties are updated but the
                // label text is not.
                if (Parent != null && updateUI)
                {
                    string displayText;
                    string displayName;
                    // The link text is shown if set; otherwise File links fall back to FilePath
                    // and all others to LinkAddress.
                    if (LinkType != "File")
                    {
                        displayName = string.IsNullOrEmpty(LinkText) ? LinkAddress : LinkText;

                    }
                    else
                    {
                        displayName = string.IsNullOrEmpty(LinkText) ? FilePath : LinkText;
                    }

                    // Example: LinkType "Web", empty LinkText, LinkAddress "addr", empty
                    // LinkContentType gives "Web:addr"; with LinkContentType "X" it gives
                    // "Web:X:addr".
                    if (string.IsNullOrEmpty(LinkContentType))
                    {
                        displayText = _StartContentDelimiter + LinkType + ":" + displayName + _EndContentDelimiter;
                    }
                    else
                    {
                        displayText = _StartContentDelimiter + LinkType + ":" + LinkContentType + ":" + displayName + _EndContentDelimiter;

                    }
                    UpdateLabel(displayText);
                }
            }
            finally
            {
                _isInitializing = false;
            }
        }

        /// <summary>
        /// Interface callers get the defaults: isEdit false and isHit true.
        /// </summary>
        void IANInlineContentConsumer.SetContents(ContentData contentData, bool updateUI)
        {
            UpdateContents(contentData, updateUI);
        }

        void IANInlineContentConsumer.Refresh()
        {
            Refresh();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Both parts must exist; if either is missing, UpdateContents runs InitializeUI again.
        /// </summary>
        private bool IsUIInitialized
        {
            get { return _label != null && _text != null; }
        }

        /// <summary>
        /// The label is created or reused only once, but the text block is re-fetched and restyled
        /// on every call.
        /// </summary>
        private void InitializeUI(bool isHitTestVisible = true)
        {
            // build up our visual tree
            if (_label == null)
            {
                // this would happen if we round-trip the element through XAML, the UIElement will be
                // persisted into the internal "Child" property.
                if (Child is Label)
                {
                    _label = Child as Label;
                }
                else
                {
                    _label = new Label();
                    Child = _label; // placeholder label until content is found
                }

                _label.Padding = new Thickness(0);
                _label.Margin = new Thickness(0);
                _label.VerticalContentAlignment = VerticalAlignment.Bottom;
                _label.HorizontalContentAlignment = HorizontalAlignment.Center;
                _label.BorderBrush = Brushes.DarkGray;
                _label.BorderThickness = new Thickness(1);
                // The handler is added only on the branch that sets up the label, so it is
                // attached once per label set up here.
                _label.MouseEnter += OnMouseEnter;

                // propagate default background color as it may have been set (will only show if this is the style set in the inherited values)
                _label.SetValue(Control.BackgroundProperty, GetValue(BackgroundProperty));
            }

            // Reuses a TextBlock already held by the label; otherwise a new one replaces the
            // label's content.
            if (_label.Content is TextBlock)
            {
                _text = _label.Content as TextBlock;
            }
            else
            {
                _text = new TextBlock();
                _label.Content = _text;
            }

            _text.TextWrapping = TextWrapping.Wrap;
            _text.HorizontalAlignment = HorizontalAlignment.Center;
            _text.VerticalAlignment = VerticalAlignment.Bottom;
            _text.Margin = new Thickness(4, 2, 4, 0);

            // these properties will be propagated up the inherited properties
            _text.Foreground = Brushes.Blue;
            // The blue colour and underline are fixed here. Later TextDecorations changes are not
            // forwarded, but Foreground changes are and will replace the blue.
            _text.TextDecorations = System.Windows.TextDecorations.Underline;
            _text.SetValue(FontWeightProperty, GetValue(FontWeightProperty));
            _text.SetValue(FontStyleProperty, GetValue(FontStyleProperty));
            _text.SetValue(FontFamilyProperty, GetValue(FontFamilyProperty));
            _text.SetValue(FontSizeProperty, GetValue(FontSizeProperty));
            // The text background is cleared so the label's background, set from this element's
            // Background, shows through.
            _text.SetValue(BackgroundProperty, DependencyProperty.UnsetValue);
            // Only a false value is written; true leaves IsHitTestVisible at whatever it already
            // was.
            if (!isHitTestVisible)
            {
                _text.SetValue(UIElement.IsHitTestVisibleProperty, isHitTestVisible);
            }

            BaselineAlignment = BaselineAlignment.Center;
        }

        /// <summary>
        /// Assigns only when the text differs from what is shown.
        /// </summary>
        private void UpdateLabel(string text)
        {
            if (!string.Equals(text, _text.Text))
                _text.Text = text;
        }
        #endregion

    }

}
