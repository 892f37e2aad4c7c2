// Stand-in for the .NET Framework's UIAutomationTypes.dll at run time under Mono, which does not ship it (see
// UIAutomationTypes.csproj): the identifiers, enums, event arguments and exceptions that 050's grid, list,
// tree and diagram providers name. Identifiers only carry their number and name; no UI Automation client
// exists here to read them.
using System;
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Automation
{
    public class AutomationIdentifier : IComparable
    {
        internal AutomationIdentifier(int id, string programmaticName)
        {
            Id = id;
            ProgrammaticName = programmaticName;
        }

        public int Id { get; }

        public string ProgrammaticName { get; }

        public int CompareTo(object obj) => Id.CompareTo(((AutomationIdentifier)obj).Id);

        public override bool Equals(object obj) => obj is AutomationIdentifier other && other.Id == Id && other.GetType() == GetType();

        public override int GetHashCode() => Id;
    }

    public class AutomationProperty : AutomationIdentifier
    {
        internal AutomationProperty(int id, string name) : base(id, name) { }
    }

    public class AutomationEvent : AutomationIdentifier
    {
        internal AutomationEvent(int id, string name) : base(id, name) { }
    }

    public class AutomationPattern : AutomationIdentifier
    {
        internal AutomationPattern(int id, string name) : base(id, name) { }
    }

    public class ControlType : AutomationIdentifier
    {
        internal ControlType(int id, string name) : base(id, name) { }

        /// <summary>
        /// Lowercases the part of the programmatic name after the dot, so "ControlType.HeaderItem"
        /// gives "headeritem", where the framework gives the localized text "header item".
        /// </summary>
        public string LocalizedControlType => ProgrammaticName.Substring(ProgrammaticName.IndexOf('.') + 1).ToLowerInvariant();

        public static readonly ControlType Custom = new ControlType(50025, "ControlType.Custom");
        public static readonly ControlType Header = new ControlType(50034, "ControlType.Header");
        public static readonly ControlType HeaderItem = new ControlType(50035, "ControlType.HeaderItem");
        public static readonly ControlType Table = new ControlType(50036, "ControlType.Table");
    }

    public enum RowOrColumnMajor { RowMajor, ColumnMajor, Indeterminate }

    public enum ExpandCollapseState { Collapsed, Expanded, PartiallyExpanded, LeafNode }

    public enum OrientationType { None, Horizontal, Vertical }

    public enum StructureChangeType { ChildAdded, ChildRemoved, ChildrenInvalidated, ChildrenBulkAdded, ChildrenBulkRemoved, ChildrenReordered }

    public class AutomationEventArgs : EventArgs
    {
        public AutomationEventArgs(AutomationEvent eventId)
        {
            EventId = eventId;
        }

        public AutomationEvent EventId { get; }
    }

    public sealed class StructureChangedEventArgs : AutomationEventArgs
    {
        private readonly int[] _runtimeId;

        public StructureChangedEventArgs(StructureChangeType structureChangeType, int[] runtimeId)
            : base(AutomationElementIdentifiers.StructureChangedEvent)
        {
            StructureChangeType = structureChangeType;
            // A null runtimeId is kept as null here and GetRuntimeId then returns null, where the
            // framework's constructor throws ArgumentNullException.
            _runtimeId = (int[])runtimeId?.Clone();
        }

        public StructureChangeType StructureChangeType { get; }

        public int[] GetRuntimeId() => (int[])_runtimeId?.Clone();
    }

    public class ElementNotEnabledException : InvalidOperationException
    {
        public ElementNotEnabledException() : base("The element is not enabled.") { }
    }

    public class ElementNotAvailableException : SystemException
    {
        public ElementNotAvailableException() : base("The element is not available.") { }
    }

    public static class AutomationElementIdentifiers
    {
        public static readonly object NotSupported = new object();

        private static AutomationProperty P(int id, string name) => new AutomationProperty(id, "AutomationElementIdentifiers." + name);
        private static AutomationEvent E(int id, string name) => new AutomationEvent(id, "AutomationElementIdentifiers." + name);

        public static readonly AutomationEvent ToolTipOpenedEvent = E(20000, "ToolTipOpenedEvent");
        public static readonly AutomationEvent ToolTipClosedEvent = E(20001, "ToolTipClosedEvent");
        public static readonly AutomationEvent StructureChangedEvent = E(20002, "StructureChangedEvent");
        public static readonly AutomationEvent MenuOpenedEvent = E(20003, "MenuOpenedEvent");
        public static readonly AutomationEvent AutomationPropertyChangedEvent = E(20004, "AutomationPropertyChangedEvent");
        public static readonly AutomationEvent AutomationFocusChangedEvent = E(20005, "AutomationFocusChangedEvent");
        public static readonly AutomationEvent AsyncContentLoadedEvent = E(20006, "AsyncContentLoadedEvent");
        public static readonly AutomationEvent MenuClosedEvent = E(20007, "MenuClosedEvent");
        public static readonly AutomationEvent LayoutInvalidatedEvent = E(20008, "LayoutInvalidatedEvent");

        public static readonly AutomationProperty RuntimeIdProperty = P(30000, "RuntimeIdProperty");
        public static readonly AutomationProperty BoundingRectangleProperty = P(30001, "BoundingRectangleProperty");
        public static readonly AutomationProperty ProcessIdProperty = P(30002, "ProcessIdProperty");
        public static readonly AutomationProperty ControlTypeProperty = P(30003, "ControlTypeProperty");
        public static readonly AutomationProperty LocalizedControlTypeProperty = P(30004, "LocalizedControlTypeProperty");
        public static readonly AutomationProperty NameProperty = P(30005, "NameProperty");
        public static readonly AutomationProperty AcceleratorKeyProperty = P(30006, "AcceleratorKeyProperty");
        public static readonly AutomationProperty AccessKeyProperty = P(30007, "AccessKeyProperty");
        public static readonly AutomationProperty HasKeyboardFocusProperty = P(30008, "HasKeyboardFocusProperty");
        public static readonly AutomationProperty IsKeyboardFocusableProperty = P(30009, "IsKeyboardFocusableProperty");
        public static readonly AutomationProperty IsEnabledProperty = P(30010, "IsEnabledProperty");
        public static readonly AutomationProperty AutomationIdProperty = P(30011, "AutomationIdProperty");
        public static readonly AutomationProperty ClassNameProperty = P(30012, "ClassNameProperty");
        public static readonly AutomationProperty HelpTextProperty = P(30013, "HelpTextProperty");
        public static readonly AutomationProperty ClickablePointProperty = P(30014, "ClickablePointProperty");
        public static readonly AutomationProperty CultureProperty = P(30015, "CultureProperty");
        public static readonly AutomationProperty IsControlElementProperty = P(30016, "IsControlElementProperty");
        public static readonly AutomationProperty IsContentElementProperty = P(30017, "IsContentElementProperty");
        public static readonly AutomationProperty LabeledByProperty = P(30018, "LabeledByProperty");
        public static readonly AutomationProperty IsPasswordProperty = P(30019, "IsPasswordProperty");
        public static readonly AutomationProperty NativeWindowHandleProperty = P(30020, "NativeWindowHandleProperty");
        public static readonly AutomationProperty ItemTypeProperty = P(30021, "ItemTypeProperty");
        public static readonly AutomationProperty IsOffscreenProperty = P(30022, "IsOffscreenProperty");
        public static readonly AutomationProperty OrientationProperty = P(30023, "OrientationProperty");
        public static readonly AutomationProperty FrameworkIdProperty = P(30024, "FrameworkIdProperty");
        public static readonly AutomationProperty IsRequiredForFormProperty = P(30025, "IsRequiredForFormProperty");
        public static readonly AutomationProperty ItemStatusProperty = P(30026, "ItemStatusProperty");
        public static readonly AutomationProperty IsDockPatternAvailableProperty = P(30027, "IsDockPatternAvailableProperty");
        public static readonly AutomationProperty IsExpandCollapsePatternAvailableProperty = P(30028, "IsExpandCollapsePatternAvailableProperty");
        public static readonly AutomationProperty IsGridItemPatternAvailableProperty = P(30029, "IsGridItemPatternAvailableProperty");
        public static readonly AutomationProperty IsGridPatternAvailableProperty = P(30030, "IsGridPatternAvailableProperty");
        public static readonly AutomationProperty IsInvokePatternAvailableProperty = P(30031, "IsInvokePatternAvailableProperty");
        public static readonly AutomationProperty IsMultipleViewPatternAvailableProperty = P(30032, "IsMultipleViewPatternAvailableProperty");
        public static readonly AutomationProperty IsRangeValuePatternAvailableProperty = P(30033, "IsRangeValuePatternAvailableProperty");
        public static readonly AutomationProperty IsScrollPatternAvailableProperty = P(30034, "IsScrollPatternAvailableProperty");
        public static readonly AutomationProperty IsScrollItemPatternAvailableProperty = P(30035, "IsScrollItemPatternAvailableProperty");
        public static readonly AutomationProperty IsSelectionItemPatternAvailableProperty = P(30036, "IsSelectionItemPatternAvailableProperty");
        public static readonly AutomationProperty IsSelectionPatternAvailableProperty = P(30037, "IsSelectionPatternAvailableProperty");
        public static readonly AutomationProperty IsTablePatternAvailableProperty = P(30038, "IsTablePatternAvailableProperty");
        public static readonly AutomationProperty IsTableItemPatternAvailableProperty = P(30039, "IsTableItemPatternAvailableProperty");
        public static readonly AutomationProperty IsTextPatternAvailableProperty = P(30040, "IsTextPatternAvailableProperty");
        public static readonly AutomationProperty IsTogglePatternAvailableProperty = P(30041, "IsTogglePatternAvailableProperty");
        public static readonly AutomationProperty IsTransformPatternAvailableProperty = P(30042, "IsTransformPatternAvailableProperty");
        public static readonly AutomationProperty IsValuePatternAvailableProperty = P(30043, "IsValuePatternAvailableProperty");
        public static readonly AutomationProperty IsWindowPatternAvailableProperty = P(30044, "IsWindowPatternAvailableProperty");
    }

    public static class InvokePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10000, "InvokePatternIdentifiers.Pattern");
    }

    public static class SelectionPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10001, "SelectionPatternIdentifiers.Pattern");
    }

    public static class ValuePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10002, "ValuePatternIdentifiers.Pattern");
    }

    public static class ExpandCollapsePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10005, "ExpandCollapsePatternIdentifiers.Pattern");
    }

    public static class GridPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10006, "GridPatternIdentifiers.Pattern");
    }

    public static class GridItemPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10007, "GridItemPatternIdentifiers.Pattern");
    }

    public static class SelectionItemPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10010, "SelectionItemPatternIdentifiers.Pattern");
        public static readonly AutomationEvent ElementSelectedEvent = new AutomationEvent(20012, "SelectionItemPatternIdentifiers.ElementSelectedEvent");
        public static readonly AutomationEvent ElementAddedToSelectionEvent = new AutomationEvent(20010, "SelectionItemPatternIdentifiers.ElementAddedToSelectionEvent");
        public static readonly AutomationEvent ElementRemovedFromSelectionEvent = new AutomationEvent(20011, "SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent");
    }

    public static class TablePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10012, "TablePatternIdentifiers.Pattern");
    }

    public static class TableItemPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10013, "TableItemPatternIdentifiers.Pattern");
    }
}
