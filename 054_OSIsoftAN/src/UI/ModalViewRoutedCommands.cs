/*
 * Declares three static read-only routed command instances, created once with the class and shared
 * by every user, for showing, confirming and cancelling a modal view.
 */
namespace OSIsoft.AN.UI
{
    static class ModalViewRoutedCommands
    {
        public static readonly ANRoutedCommand ShowModalViewRoutedCommand = new ANRoutedCommand();
        public static readonly ANRoutedCommand OKModalViewRoutedCommand = new ANRoutedCommand();
        public static readonly ANRoutedCommand CancelModalViewRoutedCommand = new ANRoutedCommand();
    }
}
