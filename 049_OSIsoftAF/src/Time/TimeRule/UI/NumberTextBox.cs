/*
 * Keeps an integer Value and the displayed Text in step in both directions. Every Text change is
 * parsed into Value, falling back to DefaultValue when parsing fails. Value or format changes
 * rewrite Text only while the box lacks focus, so formatting never replaces what the user is
 * typing, and losing focus reformats. Typed characters, pasted strings and the space key are
 * filtered so that only digits enter from the keyboard or clipboard.
 */
namespace OSIsoft.AF.Time.TimeRule.UI
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Numeric text box control.
    /// </summary>
    public class NumberTextBox : TextBox
    {
        /// <summary>
        /// Matches any run of non-digit characters, so IsTextAllowed accepts only strings made
        /// entirely of digits. An empty string has no match and is allowed.
        /// </summary>
        static readonly Regex IsNotNumeric = new Regex("[^0-9]+");

        /// <summary>
        /// <see cref="DefaultValue"/> dependency property
        /// </summary>
        public static readonly DependencyProperty DefaultValueProperty = DependencyProperty.Register("DefaultValue",
            typeof(int), typeof(NumberTextBox), new FrameworkPropertyMetadata(0));

        /// <summary>
        /// <see cref="Value"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int), typeof(NumberTextBox),
                                                                                              new FrameworkPropertyMetadata(
                                                                                                0,
                                                                                                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                                                new PropertyChangedCallback(OnValuePropertyChanged)));

        /// <summary>
        /// <see cref="ContentStringFormat"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ContentStringFormatProperty = DependencyProperty.Register("ContentStringFormat",
            typeof(string), typeof(NumberTextBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnContentFormatStringPropertyChanged)));

        /// <summary>
        /// Initializes static members of the <see cref="NumberTextBox"/> class.
        /// </summary>
        static NumberTextBox()
        {
            // Overriding TextProperty metadata gives a callback on every Text change, whether
            // typed, pasted or set in code, and that callback is what drives Value.
            TextBox.TextProperty.OverrideMetadata(typeof(NumberTextBox), new FrameworkPropertyMetadata(string.Empty,
                new PropertyChangedCallback(OnTextPropertyChanged)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberTextBox"/> class.
        /// </summary>
        public NumberTextBox()
        {
            // With no context menu there is no menu route to paste or cut. Keyboard pastes still
            // go through OnDataObjectPasting.
            this.ContextMenu = null;

            // Writes the initial Value of 0 with a null format, so Text starts as "0" rather than
            // empty.
            this.UpdateText();

            DataObject.AddPastingHandler(this, this.OnDataObjectPasting);
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberTextBox numberTextBox)
            {
                numberTextBox.UpdateValue();
            }
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Skipped while focused because UpdateValue sets Value on each keystroke, and
            // rewriting Text at that point would reformat what the user is typing.
            if (d is NumberTextBox numberTextBox && !numberTextBox.IsFocused)
            {
                numberTextBox.UpdateText();
            }
        }

        private static void OnContentFormatStringPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberTextBox numberTextBox && !numberTextBox.IsFocused)
            {
                numberTextBox.UpdateText();
            }
        }

        /// <summary>
        /// Default value for the control
        /// </summary>
        public int DefaultValue
        {
            get { return (int)this.GetValue(DefaultValueProperty); }
            set { this.SetValue(DefaultValueProperty, value); }
        }

        /// <summary>
        /// Integer value set as the text
        /// </summary>
        public int Value
        {
            get { return (int)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// A .Net format string to use when displaying the Content, specified as .Net format string, e.g: C or F2
        /// </summary>
        public string ContentStringFormat
        {
            get { return (string)this.GetValue(ContentStringFormatProperty); }
            set { this.SetValue(ContentStringFormatProperty, value); }
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Space is swallowed at key-down; the digit check in OnPreviewTextInput handles the
            // other typed characters.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // Reformats after editing, since Value-driven text updates were suppressed while the
            // box had focus; typing "007" ends up shown as "7".
            this.Text = this.Value.ToString(this.ContentStringFormat);
            base.OnLostFocus(e);
        }

        private void UpdateValue()
        {
            int newValue;
            // Parsing with NumberStyles.Any and the current culture reads formatted text back. For
            // example, format "N0" writes 1234 as "1,234" in en-US, and that parses back to 1234.
            // Whitespace is trimmed first.
            if (int.TryParse(this.Text.Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out newValue))
            {
                this.Value = newValue;
                return;
            }

            // Empty or unparsable text, including digit strings too large for int such as
            // "99999999999", sets DefaultValue. Text itself stays as typed until focus is lost.
            this.Value = this.DefaultValue;
        }

        private void UpdateText()
        {
            this.Text = this.Value.ToString(this.ContentStringFormat);
        }

        private void OnDataObjectPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                // A pasted string must consist entirely of digits, so "12 34" or "-5" is rejected
                // as a whole.
                string text = (string)e.DataObject.GetData(typeof(string));

                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                // Clipboard data that is not a string is refused.
                e.CancelCommand();
            }
        }

        private static bool IsTextAllowed(string text)
        {
            return !IsNotNumeric.IsMatch(text);
        }
    }
}
