using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// A text box that refuses the characters a search criterion may not hold (by default '\',
    /// which would leave the analysis target's hierarchy).
    /// </summary>
    public class RestrictedTextBox : TextBox
    {
        public static readonly DependencyProperty RestrictedCharactersProperty =
            DependencyProperty.Register(nameof(RestrictedCharacters), typeof(string), typeof(RestrictedTextBox), new PropertyMetadata("\\"));

        public string RestrictedCharacters
        {
            get { return (string)GetValue(RestrictedCharactersProperty); }
            set { SetValue(RestrictedCharactersProperty, value); }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (e.Text.Any(c => (RestrictedCharacters ?? string.Empty).IndexOf(c) >= 0))
            {
                e.Handled = true;
                return;
            }
            base.OnPreviewTextInput(e);
        }
    }
}
