/*
 * Defines two routed UI commands, inserting content and inserting a link, plus an event-args type
 * that carries ContentData and a settable Handled flag.
 */
using System.Windows.Input;

namespace OSIsoft.AN.UI.WPF
{
    public static class ContentCommands
    {
        public static readonly RoutedUICommand InsertContent = new RoutedUICommand("Insert Content", "InsertContent",
            typeof(ContentCommands));

        public static readonly RoutedUICommand InsertLink = new RoutedUICommand("Insert Link", "InsertLink",
            typeof(ContentCommands));
    }

    public sealed class ANContentEventArgs : System.EventArgs
    {
        public ContentData ContentData { get; set; }
        public bool Handled { get; set; }
    }
}
