using System;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using OSIsoft.AN.UI;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.Formatting.Content.Metadata;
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
    public sealed class ANInlineContent : InlineUIContainer, IANInlineContentConsumer
    {
        /// <summary>
        /// Holds an id, name and property number in the same shape as the content fields of this
        /// element; nothing in this class reads it.
        /// </summary>
        private class RawContentEditorViewModel
        {
            public Guid Id { get; set; }

            public string Name { get; set; }

            public int Property { get; set; }
        }

        #region Public Static Data Members

        /// <summary>
        /// Identifies the ContentID dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentIDProperty = DependencyProperty.Register(
            "ContentID", 
            typeof(Guid),
            typeof(ANInlineContent),
            new PropertyMetadata(Guid.Empty));

        /// <summary>
        /// Identifies the ContentProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentPropertyProperty = DependencyProperty.Register(
            "ContentProperty",
            typeof(int),
            typeof(ANInlineContent),
            new PropertyMetadata(int.MinValue));

        /// <summary>
        /// Identifies the PersistedContentName dependency property.
        /// </summary>
        public static readonly DependencyProperty PersistedContentNameProperty = DependencyProperty.Register(
             "PersistedContentName",
             typeof(string),
             typeof(ANInlineContent),
             new PropertyMetadata(string.Empty));
        #endregion

        #region Private Data Members

        private const string _StartContentDelimiter = "";
        private const string _EndContentDelimiter = "";
        [NonSerialized]
        private Label _label;
        [NonSerialized]
        private TextBlock _text;
        private bool _propertyChanging;
        private bool _isInitializing; // true while initializing new object

        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="ANInlineContent"/> class. 
        /// </summary>
        public ANInlineContent()        
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANInlineContent"/> class. 
        /// </summary>
        /// <param name="contentID">The content ID.</param>
        /// <param name="property">The content property.</param>
        public ANInlineContent(Guid contentID, int property)
        {
            // Setting ContentID and ContentProperty only stores them; the label stays empty until
            // UpdateContents or Refresh runs with updateUI true.
            ContentID = contentID;
            ContentProperty = property;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANInlineContent"/> class. 
        /// </summary>
        /// <param name="contentID">The content ID.</param>
        /// <param name="property">The content property.</param>
        /// <param name="position">The content position.</param>
        public ANInlineContent(Guid  contentID, int property, TextPointer position) : base(null, position)
        {
            ContentID = contentID;
            ContentProperty = property;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the content ID.
        /// </summary>
        /// <value>
        /// The content ID.
        /// </value>
        public Guid ContentID
        {
            get { return (Guid)GetValue(ContentIDProperty); }
            set { SetValue(ContentIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the content property.
        /// </summary>
        /// <value>
        /// The content property.
        /// </value>
        public int ContentProperty
        {
            get { return (int)GetValue(ContentPropertyProperty); }
            set { SetValue(ContentPropertyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the name of the persisted content.
        /// </summary>
        /// <value>
        /// The name of the persisted content.
        /// </value>
        public string PersistedContentName
        {
            get { return (string)GetValue(PersistedContentNameProperty); }
            set { SetValue(PersistedContentNameProperty, value); }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// This method is called whenever a dependency property has changed on this element. To keep things safe (and minimize impact)
        /// the property is temporarily toggled off.
        /// </summary>
        /// <param name="e">Event Parameters</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Setting values on the child TextBlock or Label can raise change notifications while
            // one is already being handled, so a nested call returns at once and cannot recurse.
            if (_propertyChanging)
                return;

            try
            {
                _propertyChanging = true;

                // Formatting changes are mirrored onto the child controls only once they exist;
                // before that, InitializeUI copies the current values across when it builds them.
                if (IsUIInitialized && IsSupportedFormatProperty(e.Property))
                {
                    // Background goes to the Label so the whole bordered box is filled, and
                    // TextDecorations is not copied because InitializeUI keeps the text's own
                    // decorations unset.
                    if (e.Property == BackgroundProperty)
                        _label.SetValue(Control.BackgroundProperty, e.NewValue);
                    else if (e.Property != TextDecorationsProperty)
                        _text.SetValue(e.Property, e.NewValue);
                }

                // The base handler still runs for every property, including ones that were
                // mirrored, so normal inheritance and layout updates are not lost.
                base.OnPropertyChanged(e);
            }
            finally
            {
                // Clearing the flag in finally means an exception cannot leave the element
                // ignoring every later property change.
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
            // The id and property number are always written out because they identify the content;
            // the name is written only when it is not null.
            if (dp == ContentIDProperty ||
                dp == ContentPropertyProperty ||
                (dp == PersistedContentNameProperty && PersistedContentName != null))
                return true;

            // check if the property is one this ANxamlprocessor attaches
            if (dp != null && dp.OwnerType == typeof(ANXamlFormatProcessor))
                return true;

            // check if property is targeted by our formatter (e.g. background color, etc.),
            // and is different than the inherited value that comes from a containing element,
            // such as a paragraph or span.
            if (IsSupportedFormatProperty(dp) && Parent != null && Parent.GetValue(dp) != GetValue(dp))
                return true;

            // Anything else, such as a format value equal to the parent's inherited value, is left
            // out so the saved markup picks it up from the containing element again.
            return false;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Lists the text formatting properties that are mirrored onto the child controls and saved
        /// when they differ from the parent's value.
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

        internal void Refresh()
        {
            // Passing null keeps the stored id, name and property and only rebuilds the shown
            // text.
            UpdateContents(null, true);
        }

        internal void UpdateContents(ContentData contentData, bool updateUI)
        {
            // Setting ContentID and the other properties below can lead back into this method, so
            // a call made while one is running is ignored.
            if (_isInitializing)
                return;

            try
            {
                _isInitializing = true;

                // With updateUI false the child controls are not built, so only the stored
                // properties change and nothing is drawn.
                if (!IsUIInitialized && updateUI)
                    InitializeUI();

                Guid contentId;
                int contentProperty;
                string name;

                // New content data overwrites the stored values; a null name is saved as an empty
                // string so the persisted name is never null after an update.
                if (contentData != null)
                {
                    contentId = contentData.Id;
                    name = contentData.Name;
                    contentProperty = contentData.Property;
                    ContentID = contentId;
                    PersistedContentName = name ?? string.Empty;
                    ContentProperty = contentProperty;
                }
                else
                {
                    contentId = ContentID;
                    name = PersistedContentName;
                    contentProperty = ContentProperty;
                }

                string displayText;
                string toolTip = null;

                // The id and property number are looked up each time, so a renamed or removed item
                // changes the shown text on the next refresh.
                ContentPropertyInfo propInfo = ContentMetadataResolver.Instance.GetContentProperty(contentId, contentProperty);

                if (propInfo != null)
                {
                    var contentPropertyDescriptor = propInfo.GetDescriptor(CultureInfo.CurrentUICulture);
                    // A stored name takes priority over the type name; for example, name "Pump1"
                    // with property name "Value" shows "Pump1:Value".
                    string displayName = string.IsNullOrEmpty(name) ? contentPropertyDescriptor.TypeName : name;
                    displayText = _StartContentDelimiter + displayName + ":" + contentPropertyDescriptor.PropertyName + _EndContentDelimiter;
                }
                else
                {
                    // When the lookup returns nothing, the placeholder shows a localized not-found
                    // message in place of a name.
                    displayText = LocalizedResources.E_ContentNotFound;
                }

                // Without a parent the element is not placed in a document yet, so the label is
                // not touched.
                if (Parent != null && updateUI)
                    UpdateLabel(displayText, toolTip);
            }
            finally
            {
                _isInitializing = false;
            }
        }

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
        /// Both child controls must exist; InitializeUI creates the Label first and then the
        /// TextBlock inside it.
        /// </summary>
        private bool IsUIInitialized
        {
            get { return _label != null && _text != null; }
        }

        private void InitializeUI()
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

                // Zero padding and margin keep the placeholder box tight around its text inside
                // the line; the dark gray border marks it as a placeholder and not plain text.
                _label.Padding = new Thickness(0);
                _label.Margin = new Thickness(0);
                _label.VerticalContentAlignment = VerticalAlignment.Bottom;
                _label.HorizontalContentAlignment = HorizontalAlignment.Center;
                _label.BorderBrush = System.Windows.Media.Brushes.DarkGray;
                _label.BorderThickness = new Thickness(1);

                // propagate default background color as it may have been set (will only show if this is the style set in the inherited values)
                _label.SetValue(Control.BackgroundProperty, GetValue(BackgroundProperty));
            }

            if (_text == null)
            {
                // deal with the possibility of schema evolution
                if (_label.Content is TextBlock)
                {
                    // A TextBlock that is already in the Label is reused, so an element loaded
                    // from saved markup does not get a second text block.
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
                _text.SetValue(TextDecorationsProperty, DependencyProperty.UnsetValue);
                // Copying the current font and colour values makes the placeholder text match the
                // text around it.
                _text.SetValue(FontWeightProperty, GetValue(FontWeightProperty));
                _text.SetValue(FontStyleProperty, GetValue(FontStyleProperty));
                _text.SetValue(FontFamilyProperty, GetValue(FontFamilyProperty));
                _text.SetValue(FontSizeProperty, GetValue(FontSizeProperty));
                _text.SetValue(ForegroundProperty, GetValue(ForegroundProperty));
                _text.SetValue(BackgroundProperty, DependencyProperty.UnsetValue);
            }

            // Centering on the baseline lines the bordered box up with the text around it.
            BaselineAlignment = BaselineAlignment.Center;
        }

        private void UpdateLabel(string text, string toolTip)
        {
            if (toolTip != null)
                _label.ToolTip = toolTip;

            // The Text is set only when it differs, which avoids needless layout passes and change
            // notifications on refresh.
            if (!string.Equals(text, _text.Text))
                _text.Text = text;
        }
        #endregion

    }

}
