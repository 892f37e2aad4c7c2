// Stand-in for the .NET Framework's UIAutomationProvider.dll at run time under Mono, which does not ship it
// (see ../Types/UIAutomationTypes.csproj): the provider interfaces that 050's grid, list, tree and diagram
// implement, with the members the framework declares, and AutomationInteropProvider answering as a desktop
// where no UI Automation client listens (there is none under Mono): nothing is raised, no provider is handed out.
using System;
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Automation.Provider
{
    public enum NavigateDirection { Parent, NextSibling, PreviousSibling, FirstChild, LastChild }

    [Flags]
    public enum ProviderOptions
    {
        ClientSideProvider = 0x1,
        ServerSideProvider = 0x2,
        NonClientAreaProvider = 0x4,
        OverrideProvider = 0x8,
        ProviderOwnsSetFocus = 0x10,
        UseComThreading = 0x20
    }

    public interface IRawElementProviderSimple
    {
        ProviderOptions ProviderOptions { get; }
        object GetPatternProvider(int patternId);
        object GetPropertyValue(int propertyId);
        IRawElementProviderSimple HostRawElementProvider { get; }
    }

    public interface IRawElementProviderFragment : IRawElementProviderSimple
    {
        IRawElementProviderFragment Navigate(NavigateDirection direction);
        int[] GetRuntimeId();
        Rect BoundingRectangle { get; }
        IRawElementProviderSimple[] GetEmbeddedFragmentRoots();
        void SetFocus();
        IRawElementProviderFragmentRoot FragmentRoot { get; }
    }

    public interface IRawElementProviderFragmentRoot : IRawElementProviderFragment
    {
        IRawElementProviderFragment ElementProviderFromPoint(double x, double y);
        IRawElementProviderFragment GetFocus();
    }

    public interface IInvokeProvider
    {
        void Invoke();
    }

    public interface IValueProvider
    {
        void SetValue(string value);
        string Value { get; }
        bool IsReadOnly { get; }
    }

    public interface IExpandCollapseProvider
    {
        void Expand();
        void Collapse();
        ExpandCollapseState ExpandCollapseState { get; }
    }

    public interface ISelectionProvider
    {
        IRawElementProviderSimple[] GetSelection();
        bool CanSelectMultiple { get; }
        bool IsSelectionRequired { get; }
    }

    public interface ISelectionItemProvider
    {
        void Select();
        void AddToSelection();
        void RemoveFromSelection();
        bool IsSelected { get; }
        IRawElementProviderSimple SelectionContainer { get; }
    }

    public interface IGridProvider
    {
        IRawElementProviderSimple GetItem(int row, int column);
        int RowCount { get; }
        int ColumnCount { get; }
    }

    public interface IGridItemProvider
    {
        int Row { get; }
        int Column { get; }
        int RowSpan { get; }
        int ColumnSpan { get; }
        IRawElementProviderSimple ContainingGrid { get; }
    }

    public interface ITableProvider : IGridProvider
    {
        IRawElementProviderSimple[] GetRowHeaders();
        IRawElementProviderSimple[] GetColumnHeaders();
        RowOrColumnMajor RowOrColumnMajor { get; }
    }

    public interface ITableItemProvider : IGridItemProvider
    {
        IRawElementProviderSimple[] GetRowHeaderItems();
        IRawElementProviderSimple[] GetColumnHeaderItems();
    }

    public static class AutomationInteropProvider
    {
        public const int AppendRuntimeId = 3;
        public const int InvalidateLimit = 20;
        public const int RootObjectId = -25;

        /// <summary>
        /// Always false, where the framework's value is true once a UI Automation client is
        /// listening.
        /// </summary>
        public static bool ClientsAreListening => false;

        /// <summary>
        /// Null for every handle, where the framework returns a provider that stands for the given
        /// window.
        /// </summary>
        public static IRawElementProviderSimple HostProviderFromHandle(IntPtr hwnd) => null;

        public static void RaiseAutomationEvent(AutomationEvent eventId, IRawElementProviderSimple provider, AutomationEventArgs e) { }

        public static void RaiseStructureChangedEvent(IRawElementProviderSimple provider, StructureChangedEventArgs e) { }

        public static IntPtr ReturnRawElementProvider(IntPtr hwnd, IntPtr wParam, IntPtr lParam, IRawElementProviderSimple el) => IntPtr.Zero;
    }
}
