/*
 * Declares five routed UI commands for building and editing tables. TextEditorControl binds each
 * one to a handler and an availability check. InsertTable needs table editing allowed and a
 * writable box; the row and column commands also need the caret inside a table cell.
 */
using System.Windows.Input;

namespace OSIsoft.AN.UI.WPF
{
    public static class TableCommands
    {
        public static readonly RoutedUICommand InsertTable = new RoutedUICommand("Insert Table", "InsertTable",
            typeof(TableCommands));

        public static readonly RoutedUICommand InsertColumn = new RoutedUICommand("Insert Column", "InsertColumn",
            typeof(TableCommands));

        public static readonly RoutedUICommand InsertRow = new RoutedUICommand("Insert Row", "InsertRow",
            typeof(TableCommands));

        public static readonly RoutedUICommand RemoveColumn = new RoutedUICommand("Remove Column", "RemoveColumn",
            typeof(TableCommands));

        public static readonly RoutedUICommand RemoveRow = new RoutedUICommand("Remove Row", "RemoveRow",
            typeof(TableCommands));
    }
}
