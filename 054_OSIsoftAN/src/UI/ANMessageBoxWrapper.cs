using System.Windows;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The message boxes of the analysis screens.
    /// </summary>
    internal static class ANMessageBoxWrapper
    {
        public static void ShowError(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
