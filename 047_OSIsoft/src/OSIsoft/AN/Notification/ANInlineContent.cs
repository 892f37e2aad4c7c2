/*
 * Embeds a reference to notification content in a WPF flow document as an inline element: a
 * bordered Label holding a horizontal StackPanel with a TextBlock that shows
 * "TypeName:PropertyName", or a not-found message, and for some contents an extra options view.
 * The content's identity lives in four dependency properties (ContentID, ContentProperty,
 * PersistedContentName, AdditionalData), and ShouldSerializeProperty limits saving to these plus a
 * set of text-format properties. Refresh and SetContents both route into UpdateContents.
 * UpdateContents builds the controls lazily through InitializeUI, resolves the label text through
 * ContentMetadataResolver, and passes AdditionalData and the read-only state to the options view
 * through a duck-typed ISetOptions. Format changes on the inline are copied to the child controls
 * in OnPropertyChanged, and a change to AdditionalData raises the bubbling ContentChanged event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using OSIsoft.PINotifications.DuckTypes;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.Formatting.Content.Metadata;

namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// The Label, TextBlock and view fields are NonSerialized, so after deserialization
    /// IsUIInitialized is false and the controls are rebuilt by the next UpdateContents call that
    /// asks for a UI update.
    /// </summary>
    [Serializable]
    public sealed class ANInlineContent : InlineUIContainer, IANInlineContentConsumer
    {
        #region Public static fields

        public static readonly DependencyProperty ContentIDProperty =
            DependencyProperty.Register("ContentID", typeof(Guid), typeof(ANInlineContent),
                new PropertyMetadata(Guid.Empty));

        /// <summary>
        /// Defaults to int.MinValue, so an inline that is never given a property passes
        /// int.MinValue into the metadata lookup.
        /// </summary>
        public static readonly DependencyProperty ContentPropertyProperty =
            DependencyProperty.Register("ContentProperty", typeof(int), typeof(ANInlineContent),
                new PropertyMetadata(int.MinValue));

        public static readonly DependencyProperty PersistedContentNameProperty =
            DependencyProperty.Register("PersistedContentName", typeof(string), typeof(ANInlineContent),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// The change callback raises ContentChanged whenever the stored string actually changes,
        /// including a reset to empty.
        /// </summary>
        public static readonly DependencyProperty AdditionalDataProperty =
            DependencyProperty.Register("AdditionalData", typeof(string), typeof(ANInlineContent),
                new PropertyMetadata(string.Empty, AdditionalDataPropertyChanged));

        /// <summary>
        /// Bubbles, so a container can attach one handler and receive changes from every inline
        /// inside it.
        /// </summary>
        public static readonly RoutedEvent ContentChangedEvent =
            EventManager.RegisterRoutedEvent("ContentChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ANInlineContent));
        #endregion Public static fields

        #region Private fields

        /// <summary>
        /// The ContentProperty value that turns on additional options for event frame attribute and
        /// target element attribute contents; see AdditionalOptionsEnabled.
        /// </summary>
        private const int NameAndLinkContentProperty = 3014;

        [NonSerialized]
        private Label _label;
        [NonSerialized]
        private TextBlock _text;
        [NonSerialized]
        private Control _view;

        /// <summary>
        /// Reentrancy guard for OnPropertyChanged while it forwards values to the child controls.
        /// </summary>
        private bool _propertyChanging;
        /// <summary>
        /// Set for the duration of UpdateContents, which itself assigns dependency properties; any
        /// nested UpdateContents call returns immediately instead of recursing.
        /// </summary>
        private bool _isInitializing;
        #endregion Private fields

        #region Constructors
        public ANInlineContent() { }

        /// <summary>
        /// Only records identity; no controls exist until UpdateContents runs with updateUI set.
        /// </summary>
        public ANInlineContent(Guid contentID, int property)
        {
            ContentID = contentID;
            ContentProperty = property;
        }

        /// <summary>
        /// Passes a null child to the base so the element is inserted at the position empty;
        /// InitializeUI later creates the Label.
        /// </summary>
        public ANInlineContent(Guid contentID, int property, TextPointer position)
            : base(null, position)
        {
            ContentID = contentID;
            ContentProperty = property;
        }
        #endregion Constructors

        public event RoutedEventHandler ContentChanged
        {
            add { AddHandler(ContentChangedEvent, value); }
            remove { RemoveHandler(ContentChangedEvent, value); }
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the GUID of the source object for an inline element.
        /// </summary>
        /// 
        /// <returns>
        /// The GUID of the source object of the inline element.
        /// </returns>
        public Guid ContentID
        {
            get { return (Guid)GetValue(ContentIDProperty); }
            set { SetValue(ContentIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ENUM value associated with limiting the specified property to be browsed for the associated inline element.
        /// </summary>
        /// <value>
        /// A ENUM value that is used to limit the selection of the content property.
        /// </value>
        public int ContentProperty
        {
            get { return (int)GetValue(ContentPropertyProperty); }
            set { SetValue(ContentPropertyProperty, value); }
        }

        /// <summary>
        /// Gets or sets a friendly name to the Type and Property Combination for AF Element (Eg- "Level:Value")
        /// In case we don't find an object with ContentID or property value which is no longer supported, we need to use
        /// this for refreshing the UI.
        /// </summary>
        public string PersistedContentName
        {
            get { return (string)GetValue(PersistedContentNameProperty); }
            set { SetValue(PersistedContentNameProperty, value); }
        }

        /// <summary>
        /// Gets or sets additional data.
        /// </summary>
        /// <value>The additional data.</value>
        public string AdditionalData
        {
            get { return (string)GetValue(AdditionalDataProperty); }
            set { SetValue(AdditionalDataProperty, value); }
        }

        /// <summary>
        /// Get a boolean value to indicate whether additional options are enabled or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if [additional options enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool AdditionalOptionsEnabled
        {
            // Example: with ContentID equal to EventFrameAttributeGuid and ContentProperty 3014
            // the result is true, and with the same guid and any other property it is false.
            // EventDetailsHyperlinkGuid is true whatever the property.
            get
            {
                if (this.ContentID == Constants.EventDetailsHyperlinkGuid)
                    return true;
                if (this.ContentID == Constants.EventFrameAttributeGuid ||
                    this.ContentID == Constants.TargetElementAttributeGuid)
                {
                    return (this.ContentProperty == NameAndLinkContentProperty);
                }

                return false;
            }
        }
        #endregion Public properties

        /// <summary>
        /// Both controls must exist; _view is optional and is not checked.
        /// </summary>
        private bool IsUIInitialized => _label != null && _text != null;

        #region Public methods

        /// <summary>
        /// Passes no ContentData, so the stored dependency properties are re-resolved and the UI is
        /// always updated.
        /// </summary>
        public void Refresh(bool isReadOnly)
        {
            UpdateContents(null, true, isReadOnly);
        }

        /// <summary>
        /// Always treats the options view as editable.
        /// </summary>
        public void SetContents(ContentData contentData, bool updateUI)
        {
            UpdateContents(contentData, updateUI, false);
        }

        /// <summary>
        /// Does nothing when no options view was created.
        /// </summary>
        public void OnInsert()
        {
            if (_view != null)
                DuckType.Create<ISetOptions>(_view).SetOpened();
        }
        #endregion Public methods

        #region Static fields
        /// <summary>
        /// These seven properties are the ones copied to the child controls and the only ones that
        /// ShouldSerializeProperty passes on to the base class.
        /// </summary>
        internal static bool IsSupportedFormatProperty(DependencyProperty dp)
        {
            return dp == Inline.TextDecorationsProperty ||
                   dp == TextElement.FontWeightProperty ||
                   dp == TextElement.FontStyleProperty ||
                   dp == TextElement.FontFamilyProperty ||
                   dp == TextElement.FontSizeProperty ||
                   dp == TextElement.ForegroundProperty ||
                   dp == TextElement.BackgroundProperty;
        }
        #endregion Static fields

        #region Public methods
        /// <summary>
        /// If contentData is given, it overwrites the stored identity. Otherwise the stored values
        /// are used. The label text is recomputed either way, and the controls are touched only
        /// when updateUI is set and the inline has a Parent.
        /// </summary>
        public void UpdateContents(ContentData contentData, bool updateUI, bool isReadOnly)
        {
            if (_isInitializing)
                return;

            try
            {
                _isInitializing = true;

                // Builds controls only on the first call that asks for a UI update, so later calls
                // reuse the existing Label and TextBlock.
                if (!IsUIInitialized & updateUI)
                    InitializeUI(isReadOnly);

                Guid contentId;
                int property;
                string persistedContentName;
                if (contentData != null)
                {
                    contentId = contentData.Id;
                    persistedContentName = contentData.Name;
                    property = contentData.Property;

                    ContentID = contentId;

                    // A null name is stored as an empty string.
                    PersistedContentName = persistedContentName ?? string.Empty;

                    ContentProperty = property;
                }
                else
                {
                    contentId = ContentID;
                    persistedContentName = PersistedContentName;
                    property = ContentProperty;
                }

                //Get the content property info
                string text;
                string toolTip = null;
                // A null result means the id and property pair has no metadata, and the not-found
                // text is shown.
                var contentProperty = ContentMetadataResolver.Instance.GetContentProperty(contentId, property);

                if (contentProperty != null)
                {
                    LocalizedContentPropertyDescriptor descriptor = contentProperty.GetDescriptor(System.Globalization.CultureInfo.CurrentUICulture);
                    // Example: persisted name "Level" and descriptor property "Value" give
                    // "Level:Value"; with an empty persisted name the descriptor's TypeName
                    // replaces "Level".
                    text = (string.IsNullOrEmpty(persistedContentName) ? descriptor.TypeName : persistedContentName)
                           + ":" + descriptor.PropertyName;
                }
                else
                {
                    text = LocalizedResources.E_ContentNotFound;
                }

                // A detached inline gets no label or view update. When updateUI is set,
                // InitializeUI has already run above, so _label and _text exist here.
                if (Parent != null && updateUI)
                {
                    UpdateLabel(text, toolTip);
                    if (_view != null)
                    {
                        // Keeps a previously created view hidden if the current id and property no
                        // longer enable options.
                        _view.Visibility = AdditionalOptionsEnabled ? Visibility.Visible : Visibility.Collapsed;

                        string additionalData = AdditionalData;

                        var setOptions = DuckType.Create<ISetOptions>(_view);
                        setOptions.SetOptions(additionalData);
                        setOptions.SetIsReadOnly(isReadOnly);
                    }
                }
            }
            finally
            {
                // Cleared in finally so an exception from metadata lookup or the view does not
                // leave later calls permanently short-circuited.
                _isInitializing = false;
            }
        }
        #endregion Public methods

        #region Protected methods
        /// <summary>
        /// Copies supported format changes from the inline to its child controls, then lets the
        /// base class process the change as usual.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (_propertyChanging)
                return;

            try
            {
                _propertyChanging = true;

                if (IsUIInitialized && IsSupportedFormatProperty(e.Property))
                {
                    // Background goes to the Label so the whole bordered box is painted;
                    // InitializeUI leaves the TextBlock background unset.
                    if (e.Property == TextElement.BackgroundProperty)
                        _label.SetValue(Control.BackgroundProperty, e.NewValue);
                    //the Inline.TextDecorationsProperty is not currently inherited; don't cascade changes to TextBlock to preserve this
                    else if (e.Property != Inline.TextDecorationsProperty)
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
        /// Because &amp;&amp; binds tighter than ||, the name and additional data are saved only
        /// when non-null, while the id and property are always saved. Any other property is saved
        /// only if it is a supported format property that the base class also wants to save.
        /// </summary>
        protected override bool ShouldSerializeProperty(DependencyProperty dp)
        {
            if (dp == ContentIDProperty ||
                dp == ContentPropertyProperty ||
                dp == PersistedContentNameProperty && PersistedContentName != null ||
                dp == AdditionalDataProperty && AdditionalData != null)
            {
                return true;
            }

            if (IsSupportedFormatProperty(dp))
            {
                //the Inline.TextDecorationsProperty is not currently inherited
                if (dp == Inline.TextDecorationsProperty && TextDecorations.Count == 0)
                    return false;

                return base.ShouldSerializeProperty(dp);
            }

            return false;
        }

        /// <summary>
        /// A double or triple click asks the view manager to show this inline. With no manager
        /// found, nothing happens beyond the base handling.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.ClickCount > 1)
            {
                InlineViewManager
                    .GetViewManager(this)?
                    .Show(this);
            }
        }
        #endregion Protected methods

        #region Private methods
        private static void AdditionalDataPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var args = new RoutedEventArgs(ContentChangedEvent);
            ((ANInlineContent)d).RaiseEvent(args);
        }

        /// <summary>
        /// Reuses an existing Label child, for example one already present when the element was
        /// loaded, or else creates one and installs it as Child. The TextBlock and StackPanel are
        /// then always created anew.
        /// </summary>
        private void InitializeUI(bool isReadOnly)
        {
            if (_label == null)
            {
                if (Child is Label child)
                {
                    _label = child;
                }
                else
                {
                    _label = new Label();
                    Child = _label;
                }

                _label.Padding = new Thickness(0);
                _label.Margin = new Thickness(0);
                _label.VerticalContentAlignment = VerticalAlignment.Bottom;
                _label.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                _label.BorderBrush = Brushes.DarkGray;
                _label.BorderThickness = new Thickness(1);
                // Copies the inline's current background once; later changes arrive through
                // OnPropertyChanged.
                _label.SetValue(Control.BackgroundProperty, GetValue(TextElement.BackgroundProperty));
            }

            if (_text == null)
            {
                //If the design view UI is already initialized,
                //back out the view and text from the label content
                if (_label.Content is StackPanel sp)
                {
                    foreach (object item in sp.Children)
                    {
                        if (item is TextBlock b)
                        {
                            _text = _label.Content as TextBlock;
                            break;
                        }
                    }
                }

                // The options view is created only when options are enabled and a view manager is
                // found; otherwise _view keeps its earlier value.
                if ((AdditionalOptionsEnabled))
                {
                    (_view) = InlineViewManager.GetViewManager(this)?.CreateInlineView(this);
                }

                _text = new TextBlock();
                StackPanel stackPanel = new StackPanel { Orientation = Orientation.Horizontal, Children = { _text } };
                if (_view != null)
                {
                    stackPanel.Children.Add(_view);
                }

                // Replaces any previous Label content with the new panel.
                _label.Content = stackPanel;

                _text.TextWrapping = TextWrapping.Wrap;
                _text.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                _text.VerticalAlignment = VerticalAlignment.Bottom;
                _text.Margin = new Thickness(4, 2, 4, 0);
                _text.SetValue(Inline.TextDecorationsProperty, DependencyProperty.UnsetValue);

                // Seeds the TextBlock with the inline's current font settings. Later changes are
                // forwarded by OnPropertyChanged.
                _text.SetValue(TextElement.FontWeightProperty, GetValue(TextElement.FontWeightProperty));
                _text.SetValue(TextElement.FontStyleProperty, GetValue(TextElement.FontStyleProperty));
                _text.SetValue(TextElement.FontFamilyProperty, GetValue(TextElement.FontFamilyProperty));
                _text.SetValue(TextElement.FontSizeProperty, GetValue(TextElement.FontSizeProperty));
                _text.SetValue(TextElement.ForegroundProperty, GetValue(TextElement.ForegroundProperty));
                // The TextBlock stays transparent because the Label carries the background.
                _text.SetValue(TextElement.BackgroundProperty, DependencyProperty.UnsetValue);
            }

            this.BaselineAlignment = BaselineAlignment.Center;
        }

        /// <summary>
        /// The text is assigned only when it differs, which avoids a needless re-layout. The
        /// tooltip is set only when one is given, so an earlier tooltip remains.
        /// </summary>
        private void UpdateLabel(string text, string toolTip)
        {
            if (toolTip != null)
                _label.ToolTip = toolTip;

            if (!string.Equals(text, _text.Text))
                _text.Text = text;
        }
        #endregion Private methods
    }
}
