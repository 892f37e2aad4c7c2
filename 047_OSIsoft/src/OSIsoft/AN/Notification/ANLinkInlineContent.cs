using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// Inline adorner that displays an AN Link as an informative label as part of a rich text document.
    /// </summary>
    [Serializable]
    public sealed class ANLinkInlineContent : InlineUIContainer, IANInlineContentConsumer
    {
        #region Content Delimiters

        /// <summary>
        /// The same character opens and closes the label, so "¦Web:Example¦" reads as one
        /// placeholder; changing either delimiter changes every label text shown in the document.
        /// </summary>
        private const string _StartContentDelimiter = "¦";
        private const string _EndContentDelimiter = "¦";

        #endregion

        #region Fields

        /// <summary>
        /// The label and text block are not serialized, so after deserialization they are null
        /// until InitializeUI runs and rebuilds them from Child.
        /// </summary>
        [NonSerialized]
        private Label _label;

        [NonSerialized]
        private TextBlock _text;

        /// <summary>
        /// Guards OnPropertyChanged against re-entry while format values are being pushed to the
        /// label and text block.
        /// </summary>
        private bool _propertyChanging;
        /// <summary>
        /// Guards UpdateContents against re-entry, because setting the link properties inside it
        /// can raise property changes that lead back into it.
        /// </summary>
        private bool _isInitializing;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Identifies the <see cref="LinkType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LinkTypeProperty = DependencyProperty.Register(
            "LinkType",
            typeof(string),
            typeof(ANLinkInlineContent),
            new PropertyMetadata(string.Empty, null, CoerceNullToEmptyString));

        /// <summary>
        /// Identifies the <see cref="LinkContentType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LinkContentTypeProperty = DependencyProperty.Register(
            "LinkContentType",
            typeof(string),
            typeof(ANLinkInlineContent),
            new PropertyMetadata(string.Empty, null, CoerceNullToEmptyString));

        /// <summary>
        /// Identifies the <see cref="LinkText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LinkTextProperty = DependencyProperty.Register(
            "LinkText",
            typeof(string),
            typeof(ANLinkInlineContent),
            new PropertyMetadata(string.Empty, null, CoerceNullToEmptyString));

        /// <summary>
        /// Identifies the <see cref="LinkAddress"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LinkAddressProperty = DependencyProperty.Register(
            "LinkAddress",
            typeof(string),
            typeof(ANLinkInlineContent),
            new PropertyMetadata(string.Empty, null, CoerceNullToEmptyString));

        /// <summary>
        /// Identifies the <see cref="FilePath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FilePathProperty = DependencyProperty.Register(
            "FilePath",
            typeof(string),
            typeof(ANLinkInlineContent),
            new PropertyMetadata(string.Empty, null, CoerceNullToEmptyString));

        /// <summary>
        /// Identifies the <see cref="CoresightDisplayText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CoresightDisplayTextProperty = DependencyProperty.Register(
            "CoresightDisplayText",
            typeof(string),
            typeof(ANLinkInlineContent),
            new PropertyMetadata(string.Empty, null, CoerceNullToEmptyString));

        /// <summary>
        /// Identifies the <see cref="ParametersListConfigString"/> dependency property.
        /// Because LinkParameter cannot be a dependency object, we have to serialize it to string.
        /// </summary>
        public static readonly DependencyProperty ParametersListConfigStringProperty = DependencyProperty.Register(
            "ParametersListConfigString",
            typeof(string),
            typeof(ANLinkInlineContent),
            new PropertyMetadata(string.Empty, null, CoerceParametersListConfigString));

        /// <summary>
        /// Identifies the <see cref="AdditionalData"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AdditionalDataProperty = DependencyProperty.Register(
            "AdditionalData",
            typeof(string),
            typeof(ANLinkInlineContent),
            new PropertyMetadata(string.Empty));

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ANLinkInlineContent"/> class.
        /// </summary>
        public ANLinkInlineContent()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANLinkInlineContent"/> class.
        /// </summary>
        public ANLinkInlineContent(LinkContentData linkData, TextPointer position)
            : base(null, position)
        {
            // The UI is not built here; it only appears once UpdateContents or Refresh runs with
            // updateUI set.
            SetProperties(linkData);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets serialized LinkParameter.
        /// </summary>
        /// <value>The parameters list config string</value>
        public string ParametersListConfigString
        {
            // Setting this runs CoerceParametersListConfigString, which also replaces
            // ParametersList with the deserialized value.
            get { return (string)GetValue(ParametersListConfigStringProperty); }
            set { SetValue(ParametersListConfigStringProperty, value); }
        }

        /// <summary>
        /// Gets or sets the external type of the link.
        /// </summary>
        /// <value>The type of the link.</value>
        public string LinkType
        {
            get { return (string)GetValue(LinkTypeProperty); }
            // Null becomes empty both here and in the coercion callback, so readers of LinkType
            // never see null.
            set { SetValue(LinkTypeProperty, value ?? string.Empty); }
        }

        /// <summary>
        /// Gets or sets the type of the link content.
        /// This is a localized string for UI displays.  Do not use this for serialization.
        /// </summary>
        /// <value>The type of the link content.</value>
        public string LinkContentType
        {
            get { return (string)GetValue(LinkContentTypeProperty); }
            set { SetValue(LinkContentTypeProperty, value ?? string.Empty); }
        }

        /// <summary>
        /// Gets or sets the link text.
        /// </summary>
        /// <value>The link text.</value>
        public string LinkText
        {
            get { return (string)GetValue(LinkTextProperty); }
            set { SetValue(LinkTextProperty, value ?? string.Empty); }
        }

        /// <summary>
        /// Gets or sets the link address.
        /// </summary>
        /// <value>The link address.</value>
        public string LinkAddress
        {
            get { return (string)GetValue(LinkAddressProperty); }
            set { SetValue(LinkAddressProperty, value ?? string.Empty); }
        }

        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>The file path.</value>
        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value ?? string.Empty); }
        }

        /// <summary>
        /// Gets or sets coresight display text. (display pages or displays)
        /// </summary>
        /// <value>The coresight display text.</value>
        public string CoresightDisplayText
        {
            get { return (string)GetValue(CoresightDisplayTextProperty); }
            set { SetValue(CoresightDisplayTextProperty, value ?? string.Empty); }
        }

        /// <summary>
        /// Gets or sets the additional optional data.
        /// </summary>
        /// <value>The optional data.</value>
        public string AdditionalData
        {
            get { return (string)GetValue(AdditionalDataProperty); }
            // Unlike the other string properties, AdditionalData has no coercion, so null can be
            // stored and GetOptions must cope with it.
            set { SetValue(AdditionalDataProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AN Link Parameters.
        /// </summary>
        /// <value>The parameters list.</value>
        public LinkParameters ParametersList { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// True only once both the label and its text block exist; format changes are not forwarded
        /// before then.
        /// </summary>
        private bool IsUIInitialized
        {
            get { return _label != null && _text != null; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Trys to convert to link name to localized string
        /// </summary>
        /// <param name="text">Name of the link.</param>
        /// <param name="result">The localized string. If it failed to convert, will be fill the empty.</param>
        /// <returns>If successfully convert to localized string, return true.</returns>
        public static bool TryGetLocalizedString(string text, out string result)
        {
            // Set first so every false return leaves a defined value; null or empty input yields
            // empty.
            result = string.Empty;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            // Only these four exact, case-sensitive names are localized; "PI Coresight" maps to
            // the Vision resource.
            switch (text)
            {
                case "Hyperlink":
                    result = OSIsoft.AN.LocalizedResources.N_Hyperlink;
                    break;
                case "Web":
                    result = OSIsoft.AN.LocalizedResources.N_Web;
                    break;
                case "File":
                    result = OSIsoft.AN.LocalizedResources.N_File;
                    break;
                case "PI Coresight":
                    result = OSIsoft.AN.LocalizedResources.N_PIVision;
                    break;
                default:
                    // Unknown names pass through unchanged but still return false, so callers can
                    // show the raw text either way.
                    result = text;
                    return false;
            }

            return true;
        }

        public InlineContentOptions GetOptions()
        {
            // An empty or undecodable AdditionalData falls back to default options instead of
            // returning null.
            return Base64JsonStringSerializer.Deserialize<InlineContentOptions>(AdditionalData) ?? new InlineContentOptions();
        }

        #endregion

        #region Explicit Interface Implementation

        void IANInlineContentConsumer.SetContents(ContentData contentData, bool updateUI)
        {
            // Content pushed through the interface always shows as read-only and never opens in
            // edit mode.
            UpdateContents(contentData, updateUI, false, true);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Refreshes the display according to the state of this instance.  All other properties will be ignored.
        /// </summary>
        /// <param name="isReadOnly">if set to <c>true</c> the link text ignores mouse hits so that the UI is effectively read-only.</param>
        public void Refresh(bool isReadOnly)
        {
            // Passing null content redraws the label from the current property values without
            // changing them.
            UpdateContents(null, true, false, isReadOnly);
        }

        /// <summary>
        /// Updates the contents according to the passed parameters.
        /// </summary>
        /// <param name="contentData">The content data.</param>
        /// <param name="updateUI">if set to <c>true</c> initialize and update the user interface as necessary.</param>
        /// <param name="isEdit">if set to <c>true</c> will put into edit mode.</param>
        /// <param name="isReadOnly">if set to <c>true</c> the link text ignores mouse hits so that the UI is effectively read-only.</param>
        public void UpdateContents(ContentData contentData, bool updateUI, bool isEdit, bool isReadOnly)
        {
            // A nested call made while an update is running returns at once, so the outer call
            // finishes the label.
            if (_isInitializing)
                return;

            try
            {
                _isInitializing = true;

                // The non-short-circuit & evaluates both operands; the result equals && here
                // because both are plain bools.
                if (!IsUIInitialized & updateUI)
                {
                    InitializeUI(isReadOnly);
                }

                // Only link content changes the properties; other content types leave the existing
                // link untouched.
                if (contentData != null && contentData.IsLinkType)
                {
                    SetProperties(contentData.LinkData);
                }

                // The label is only drawn once the inline is inside a document and the UI was
                // requested.
                if (Parent != null & updateUI)
                {
                    string displayText;
                    // File links fall back to the path and other links to the address when no link
                    // text is given.
                    if (LinkType == "File")
                    {
                        displayText = string.IsNullOrEmpty(LinkText) ? FilePath : LinkText;
                    }
                    else
                    {
                        displayText = string.IsNullOrEmpty(LinkText) ? LinkAddress : LinkText;
                    }

                    string realContentType;
                    TryGetLocalizedString(LinkContentType, out realContentType);

                    string realLinkType;
                    TryGetLocalizedString(LinkType, out realLinkType);

                    // The content type segment is dropped when it is empty, e.g. "¦Web:Address¦"
                    // rather than "¦Web:Type:Address¦".
                    string label = string.IsNullOrEmpty(realContentType) ?
                                       $"{_StartContentDelimiter}{realLinkType}:{displayText}{_EndContentDelimiter}" :
                                       $"{_StartContentDelimiter}{realLinkType}:{realContentType}:{displayText}{_EndContentDelimiter}";
                    UpdateLabel(label);
                }
            }
            finally
            {
                _isInitializing = false;
            }
        }

        /// <summary>
        /// Determines whether the specified inline format property is part of the publicly supported API.
        /// </summary>
        /// <param name="dp">The inline format property.</param>
        /// <returns><c>true</c> if the specified inline format property is supported; otherwise, <c>false</c>.</returns>
        internal static bool IsSupportedFormatProperty(DependencyProperty dp)
        {
            // Only these inline format properties are forwarded to the label and written out when
            // saving.
            return
                ReferenceEquals(dp, TextDecorationsProperty) ||
                ReferenceEquals(dp, FontWeightProperty) ||
                ReferenceEquals(dp, FontStyleProperty) ||
                ReferenceEquals(dp, FontFamilyProperty) ||
                ReferenceEquals(dp, FontSizeProperty) ||
                ReferenceEquals(dp, ForegroundProperty) ||
                ReferenceEquals(dp, BackgroundProperty);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Called when a dependency property of this element changes; passes supported format properties on to the label.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Stops the SetValue calls below from re-entering this handler through a property
            // change.
            if (_propertyChanging)
                return;

            try
            {
                _propertyChanging = true;

                if (IsUIInitialized && IsSupportedFormatProperty(e.Property))
                {
                    // Background goes on the label so the whole bordered box is filled, not only
                    // the text.
                    if (ReferenceEquals(e.Property, BackgroundProperty))
                    {
                        _label.SetValue(Control.BackgroundProperty, e.NewValue);
                    }
                    else if (!ReferenceEquals(e.Property, TextDecorationsProperty))
                    {
                        // Text decorations are not forwarded, so the text block keeps the
                        // underline set in InitializeUI.
                        _text.SetValue(e.Property, e.NewValue);
                    }
                }

                base.OnPropertyChanged(e);
            }
            finally
            {
                _propertyChanging = false;
            }
        }

        /// <summary>
        /// Called from <see cref="M:System.Windows.Markup.XamlWriter.Save(System.Object)"/> when walking an object graph to serialize its dependency properties.
        /// </summary>
        /// <param name="dp">The dependency property to check for serialization.</param>
        /// <returns><c>true</c> when a dependency property has been set on this instance that should be serialized; otherwise <c>false</c>.</returns>
        protected override bool ShouldSerializeProperty(DependencyProperty dp)
        {
            // The coercion turns null into empty for most of these, so they are written out even
            // when empty; AdditionalData is written only when it has content.
            if (ReferenceEquals(dp, CoresightDisplayTextProperty) && CoresightDisplayText != null ||
                ReferenceEquals(dp, FilePathProperty) && FilePath != null ||
                ReferenceEquals(dp, LinkAddressProperty) && LinkAddress != null ||
                ReferenceEquals(dp, LinkTextProperty) && LinkText != null ||
                ReferenceEquals(dp, LinkTypeProperty) && LinkType != null ||
                ReferenceEquals(dp, LinkContentTypeProperty) && LinkContentType != null ||
                ReferenceEquals(dp, ParametersListConfigStringProperty) && ParametersListConfigString != null ||
                ReferenceEquals(dp, AdditionalDataProperty) && !string.IsNullOrEmpty(AdditionalData))
            {
                return true;
            }

            if (IsSupportedFormatProperty(dp))
            {
                // For BACKWARD compatibility so that we don't emit any textdecoration when there isn't any text decorations are defined
                // Otherwise, it will emit <TextDecorations>{x:Null}</TextDecorations> which will be serialize into UnderlineTextDecoration 
                // during deserialization.
                if (ReferenceEquals(dp, TextDecorationsProperty) && TextDecorations.Count == 0)
                {
                    return false;
                }

                // Supported format properties use the base rule, which writes only values set
                // locally on this instance.
                return base.ShouldSerializeProperty(dp);
            }

            // Every other inherited property is left out of the saved markup.
            return false;
        }

        /// <summary>
        /// Handles a mouse click on the link by showing it in the view manager of this element.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Any click, single or multiple, is consumed so the editor does not move the caret
            // into the inline.
            if (e.ClickCount > 0)
            {
                e.Handled = true;
                // Does nothing when no view manager is attached to this element.
                InlineViewManager.GetViewManager(this)?.Show(this);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Coerces null to empty string.
        /// </summary>
        private static object CoerceNullToEmptyString(DependencyObject d, object value)
        {
            // ReSharper disable once SimplifyConditionalTernaryExpression
            return value == null ? string.Empty : value;
        }

        /// <summary>
        /// Coerces the parameters list object.
        /// </summary>
        private static object CoerceParametersListConfigString(DependencyObject d, object value)
        {
            // Runs on every set, keeping ParametersList in step with the serialized string,
            // including when loaded from saved markup.
            var linkParameter = Base64JsonStringSerializer.Deserialize<LinkParameters>(value as string);
            ((ANLinkInlineContent)d).ParametersList = linkParameter;
            return value;
        }

        private void SetProperties(LinkContentData linkData)
        {
            // Each setter coerces null to empty, except ParametersList and AdditionalData.
            LinkType = linkData.LinkType;
            LinkText = linkData.LinkText;
            LinkAddress = linkData.LinkAddress;
            FilePath = linkData.FilePath;
            CoresightDisplayText = linkData.CoresightDisplayText;
            LinkContentType = linkData.LinkContentType;
            ParametersList = linkData.Parameters;

            // Image options are stored only when an image is requested; otherwise any earlier
            // options are cleared.
            if (linkData.GenerateImage)
            {
                var options = new InlineContentOptions()
                {
                    GenerateImage = linkData.GenerateImage,
                    ImageFormat = linkData.ImageFormat,
                    ViewPortHeight = linkData.ViewPortHeight,
                    ViewPortWidth = linkData.ViewPortWidth
                };

                AdditionalData = Base64JsonStringSerializer.Serialize(options);
            }
            else
            {
                AdditionalData = string.Empty;
            }

            // Set last so the coercion callback deserializes the final parameter list back into
            // ParametersList.
            ParametersListConfigString = Base64JsonStringSerializer.Serialize(ParametersList);
        }

        private void InitializeUI(bool isReadOnly)
        {
            // A label already deserialized as Child is reused, so a saved document keeps its
            // element tree.
            if (_label == null)
            {
                if (Child is Label)
                {
                    _label = Child as Label;
                }
                else
                {
                    _label = new Label();
                    Child = _label;
                }
                _label.Padding = new Thickness(0);
                _label.Margin = new Thickness(0);
                _label.VerticalContentAlignment = VerticalAlignment.Bottom;
                _label.HorizontalContentAlignment = HorizontalAlignment.Center;
                _label.BorderBrush = Brushes.DarkGray;
                _label.BorderThickness = new Thickness(1);
                // Copies the current inline background because OnPropertyChanged only forwards
                // later changes.
                _label.SetValue(Control.BackgroundProperty, GetValue(BackgroundProperty));
            }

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
            _text.Foreground = Brushes.Blue;
            _text.TextDecorations = System.Windows.TextDecorations.Underline;
            _text.SetValue(FontWeightProperty, GetValue(FontWeightProperty));
            _text.SetValue(FontStyleProperty, GetValue(FontStyleProperty));
            _text.SetValue(FontFamilyProperty, GetValue(FontFamilyProperty));
            _text.SetValue(FontSizeProperty, GetValue(FontSizeProperty));
            // Clears any local background on the text block so the label's background shows
            // through.
            _text.SetValue(BackgroundProperty, DependencyProperty.UnsetValue);

            if (isReadOnly)
            {
                // Once made read-only here, later calls never make the text hit-testable again,
                // because the UI is built only once.
                _text.SetValue(UIElement.IsHitTestVisibleProperty, false);
            }

            BaselineAlignment = BaselineAlignment.Center;

            ToolTip = OSIsoft.AN.LocalizedResources.N_EditHyperlink;
        }

        private void UpdateLabel(string text)
        {
            // Assigns only on a real change, to avoid needless re-layout of the text block.
            if (!string.Equals(text, _text.Text))
                _text.Text = text;
        }

        #endregion
    }
}
