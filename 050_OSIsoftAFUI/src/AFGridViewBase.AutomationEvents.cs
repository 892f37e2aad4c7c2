/*
 * Exposes the grid to accessibility clients in two ways. GetPropertyValue answers UI Automation
 * property queries for the grid as a raw element provider, and a nested accessible object reports
 * the grid's role and state to MSAA clients. Each structure and selection event kind has an Issue
 * method, a guarded flag property and a Check method. Issue with false only sets the flag, whose
 * setter calls SetPostProcessEvent, so a later Check call with false raises the event once and
 * clears the flag; Issue with true raises at once. Focus change has only the flag and its Check
 * method. While no automation client is subscribed or listening, the setters ignore assignments
 * and the Check methods raise nothing, and exceptions from raising are caught and dropped. Cells
 * whose selection changed are queued in a set and flushed in one pass, and two small helper
 * classes hold a time range for ordering and a saved selection.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Security.Permissions;
using System.Diagnostics;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using System.ComponentModel;
using System.Security;
using System.Security.Principal;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Security.AccessControl;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI
{
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent
        #region Automation Support
        , IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
        #endregion
    {
        #region IRawElementProviderFragmentRoot, IRawElementProviderFragment, and IRawElementProviderSimple

        /// <summary>
        /// Static, so one value is shared by every grid in the process, and it starts false. Each
        /// accessible-object override below tests it before calling DisplayDebug, so while it stays
        /// false those members only compute and return their values.
        /// </summary>
        internal static bool mShowAccessibilityMessages = false;

        //--------------------------------------------------------------------------
        // --> Special IDs
        // Index reserved for describing self
        internal static int CHILDID_SELF = 0;
        /// <summary>Index reserved for first child.  Give the index_object, index_container values</summary>
        internal static int INDEXID_OBJECT = 0;
        /// <summary>Index reserved for first container.  Give the index_object, index_container values</summary>
        internal static int INDEXID_CONTAINER = 0;

        // --->Object id constants
        // note that these are not from the same enum
        /// <summary>The window itself. The caret or cursor is not included.</summary>
        internal static int kOBJID_WINDOW = 0x00000000;
        /// <summary>The system menu.</summary>
        internal static int kOBJID_SYSMENU = unchecked((int) 0xFFFFFFFF);
        /// <summary>The title bar.</summary>
        internal static int kOBJID_TITLEBAR = unchecked((int) 0xFFFFFFFE);
        /// <summary>The menu bar.</summary>
        internal static int kOBJID_MENU = unchecked((int) 0xFFFFFFFD);
        /// <summary>The client area.</summary>
        internal static int kOBJID_CLIENT = unchecked((int) 0xFFFFFFFC);
        /// <summary>The vertical scroll bar.</summary>
        internal static int kOBJID_VSCROLL = unchecked((int) 0xFFFFFFFB);
        /// <summary>The horizontal scroll bar.</summary>
        internal static int kOBJID_HSCROLL = unchecked((int) 0xFFFFFFFA);
        /// <summary>The size grip.</summary>
        internal static int kOBJID_SIZEGRIP = unchecked((int) 0xFFFFFFF9);
        /// <summary>The caret.</summary>
        internal static int kOBJID_CARET = unchecked((int) 0xFFFFFFF8);
        /// <summary>The cursor.</summary>
        internal static int kOBJID_CURSOR = unchecked((int) 0xFFFFFFF7);
        /// <summary>An alert.</summary>
        internal static int kOBJID_ALERT = unchecked((int) 0xFFFFFFF6);
        /// <summary>A sound.</summary>
        internal static int kOBJID_SOUND = unchecked((int) 0xFFFFFFF5);
        /// <summary>The OEM-supplied window identifier. Used to query for the OBJID_NATIVEOM object of a window, if it is supported by the client application.</summary>
        internal static int kOBJID_QUERYCLASSNAMEIDX = unchecked((int) 0xFFFFFFF4);
        /// <summary>The OEM-supplied window identifier. The client can query for this object only if it obtained an object identifier that was returned by a previous OBJID_QUERYCLASSNAMEIDX query.</summary>
        internal static int kOBJID_NATIVEOM = unchecked((int) 0xFFFFFFF0);

        #endregion IRawElementProviderFragmentRoot, IRawElementProviderFragment, and IRawElementProviderSimple

        /// <summary>
        /// Static, so it is shared by every grid instance, and it starts as Size.Empty, that is 0
        /// by 0.
        /// </summary>
        private static Size mWaitIconSize = Size.Empty;

        #region Class/terminology overriding

        internal static void ShowIdentifier(int propertyId)
        {
            if (AutomationElementIdentifiers.AcceleratorKeyProperty.Id == propertyId ||
                 AutomationElementIdentifiers.AccessKeyProperty.Id == propertyId ||
                 AutomationElementIdentifiers.AsyncContentLoadedEvent.Id == propertyId ||
                 AutomationElementIdentifiers.AutomationFocusChangedEvent.Id == propertyId ||
                 AutomationElementIdentifiers.AutomationIdProperty.Id == propertyId ||
                 AutomationElementIdentifiers.AutomationPropertyChangedEvent.Id == propertyId ||
                 AutomationElementIdentifiers.BoundingRectangleProperty.Id == propertyId ||
                 AutomationElementIdentifiers.ClassNameProperty.Id == propertyId ||
                 AutomationElementIdentifiers.ClickablePointProperty.Id == propertyId ||
                 AutomationElementIdentifiers.ControlTypeProperty.Id == propertyId ||
                 AutomationElementIdentifiers.CultureProperty.Id == propertyId ||
                 AutomationElementIdentifiers.FrameworkIdProperty.Id == propertyId ||
                 AutomationElementIdentifiers.HasKeyboardFocusProperty.Id == propertyId ||
                 AutomationElementIdentifiers.HelpTextProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsContentElementProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsControlElementProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsDockPatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsEnabledProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsExpandCollapsePatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsGridItemPatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsGridPatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsInvokePatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsMultipleViewPatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsOffscreenProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsPasswordProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsRangeValuePatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsRequiredForFormProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsScrollItemPatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsScrollPatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsSelectionPatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsTableItemPatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsTablePatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsTextPatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsTogglePatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsTransformPatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsValuePatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.IsWindowPatternAvailableProperty.Id == propertyId ||
                 AutomationElementIdentifiers.ItemStatusProperty.Id == propertyId ||
                 AutomationElementIdentifiers.ItemTypeProperty.Id == propertyId ||
                 AutomationElementIdentifiers.LabeledByProperty.Id == propertyId ||
                 AutomationElementIdentifiers.LayoutInvalidatedEvent.Id == propertyId ||
                 AutomationElementIdentifiers.LocalizedControlTypeProperty.Id == propertyId ||
                 AutomationElementIdentifiers.MenuClosedEvent.Id == propertyId ||
                 AutomationElementIdentifiers.MenuOpenedEvent.Id == propertyId ||
                 AutomationElementIdentifiers.NameProperty.Id == propertyId ||
                 AutomationElementIdentifiers.NativeWindowHandleProperty.Id == propertyId ||
                 AutomationElementIdentifiers.OrientationProperty.Id == propertyId ||
                 AutomationElementIdentifiers.ProcessIdProperty.Id == propertyId ||
                 AutomationElementIdentifiers.RuntimeIdProperty.Id == propertyId ||
                 AutomationElementIdentifiers.StructureChangedEvent.Id == propertyId ||
                 AutomationElementIdentifiers.ToolTipClosedEvent.Id == propertyId ||
                 AutomationElementIdentifiers.ToolTipOpenedEvent.Id == propertyId)
            {
            }
        }

        /// <summary>
        /// Compares propertyId with each identifier's Id in turn and returns the value for the
        /// first match. The results are boxed into object, so booleans and integers come back
        /// boxed. Any id not tested here falls through to null at the end, which leaves that
        /// property to UI Automation's default handling.
        /// </summary>
        public object GetPropertyValue(int propertyId)
        {
            if (AutomationElementIdentifiers.AcceleratorKeyProperty.Id == propertyId)
            {
                return string.Empty;
            }

            if (AutomationElementIdentifiers.AccessKeyProperty.Id == propertyId)
            {
                return string.Empty;
            }

            // For the event identifiers tested in this method, the result is null, the same as for
            // an id that is not handled.
            if (AutomationElementIdentifiers.AsyncContentLoadedEvent.Id == propertyId)
            {
                return null;
            }

            if (AutomationElementIdentifiers.AutomationFocusChangedEvent.Id == propertyId)
            {
                return null;
            }

            // The automation id comes from the instance property, so automation clients can find
            // this grid by that id.
            if (AutomationElementIdentifiers.AutomationIdProperty.Id == propertyId)
            {
                return InstanceAutomationID;
            }

            if (AutomationElementIdentifiers.AutomationPropertyChangedEvent.Id == propertyId)
            {
                return null;
            }

            // The control type is returned as the integer Id of ControlType.Table rather than as
            // the ControlType object, because UI Automation expects the numeric identifier for
            // this property.
            if (AutomationElementIdentifiers.ControlTypeProperty.Id == propertyId)
            {
                return ControlType.Table.Id;
            }

            if (AutomationElementIdentifiers.FrameworkIdProperty.Id == propertyId)
            {
                return "WinForm";
            }

            // ContainsFocus is true when the grid or any of its child controls has focus, so focus
            // on a child still counts as focus on the grid.
            if (AutomationElementIdentifiers.HasKeyboardFocusProperty.Id == propertyId)
            {
                return ContainsFocus;
            }

            if (AutomationElementIdentifiers.HelpTextProperty.Id == propertyId)
            {
                return string.Empty;
            }

            // Both content and control element return true, so the grid appears in the control
            // view and in the content view of the automation tree.
            if (AutomationElementIdentifiers.IsContentElementProperty.Id == propertyId)
            {
                return true;
            }

            if (AutomationElementIdentifiers.IsControlElementProperty.Id == propertyId)
            {
                return true;
            }

            if (AutomationElementIdentifiers.IsDockPatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            // IsEnabled follows the control's live Enabled value, whereas IsKeyboardFocusable
            // below returns true even when the grid is disabled.
            if (AutomationElementIdentifiers.IsEnabledProperty.Id == propertyId)
            {
                return Enabled;
            }

            if (AutomationElementIdentifiers.IsExpandCollapsePatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.IsGridItemPatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            // Grid, Selection and Table availability return true, which matches the IGridProvider,
            // ISelectionProvider and ITableProvider interfaces this class declares. The other
            // pattern-availability ids tested in this method return false, and ids not tested
            // here, such as range value and table item, fall through to null.
            if (AutomationElementIdentifiers.IsGridPatternAvailableProperty.Id == propertyId)
            {
                return true;
            }

            if (AutomationElementIdentifiers.IsInvokePatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id == propertyId)
            {
                return true;
            }

            if (AutomationElementIdentifiers.IsMultipleViewPatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            // IsOffscreen is fixed at false even when the control is hidden; the accessible
            // object's State instead reports Invisible from the control's Visible value.
            if (AutomationElementIdentifiers.IsOffscreenProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.IsPasswordProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.IsRequiredForFormProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.IsScrollItemPatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.IsScrollPatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.IsSelectionPatternAvailableProperty.Id == propertyId)
            {
                return true;
            }

            if (AutomationElementIdentifiers.IsTablePatternAvailableProperty.Id == propertyId)
            {
                return true;
            }

            if (AutomationElementIdentifiers.IsTextPatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.IsTogglePatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.IsTransformPatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.IsValuePatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.IsWindowPatternAvailableProperty.Id == propertyId)
            {
                return false;
            }

            if (AutomationElementIdentifiers.ItemStatusProperty.Id == propertyId)
            {
                return string.Empty;
            }

            if (AutomationElementIdentifiers.ItemTypeProperty.Id == propertyId)
            {
                return string.Empty;
            }

            if (AutomationElementIdentifiers.LabeledByProperty.Id == propertyId)
            {
                return null;
            }

            // The localized control type is read from the resource string, so it follows whatever
            // culture the resources resolve to.
            if (AutomationElementIdentifiers.LocalizedControlTypeProperty.Id == propertyId)
            {
                return (Properties.Resources.UI_Table);
            }

            // Name returns the control's Name property, not its Text, so the automation name is
            // the control's own name.
            if (AutomationElementIdentifiers.NameProperty.Id == propertyId)
            {
                return Name;
            }
            if (AutomationElementIdentifiers.NativeWindowHandleProperty.Id == propertyId)
            {
                return SafeWindowHandle();
            }
            if (AutomationElementIdentifiers.OrientationProperty.Id == propertyId)
            {
                return System.Windows.Automation.OrientationType.None;
            }
            // The process id is taken from the current process. The null test falls back to 0
            // instead of throwing.
            if (AutomationElementIdentifiers.ProcessIdProperty.Id == propertyId)
            {
                Process p = Process.GetCurrentProcess();
                if (p != null)
                {
                    return p.Id;
                }
                return 0;
            }

            // This is reached by any propertyId not matched above.
            return null;
        }
        #endregion IRawElementProviderFragmentRoot, IRawElementProviderFragment, and IRawElementProviderSimple
        #region Accessibility for the Control

        internal partial class AFGridViewBaseControlAccessibleObject : Control.ControlAccessibleObject
        {
            /// <summary>
            /// This is the grid passed to the constructor. Every override below reads live values
            /// from it, so the role, state and other reports change as the grid's state changes.
            /// </summary>
            private AFGridViewBase mAFGridViewBase;

            /// <summary>
            /// The grid is passed on to the base ControlAccessibleObject, which supplies the
            /// Bounds, DefaultAction, Help, DoDefaultAction and GetFocused results that the
            /// overrides here hand back.
            /// </summary>
            public AFGridViewBaseControlAccessibleObject(AFGridViewBase afGridViewBase)
                : base(afGridViewBase)
            {
                mAFGridViewBase = afGridViewBase;
            }

            /// <summary>
            /// The role is fixed at Table, consistent with the ControlType.Table value that
            /// GetPropertyValue reports through UI Automation.
            /// </summary>
            public override AccessibleRole Role
            {
                get
                {
                    if (mShowAccessibilityMessages)
                    {
                        DisplayDebug("Table");
                    }
                    return System.Windows.Forms.AccessibleRole.Table;
                }
            }

            /// <summary>
            /// Override the AccessibleStates of the default button to indicate multi-select or not
            /// </summary>
            public override AccessibleStates State
            {
                get
                {
                    // The state is built by OR-ing flags onto None. If the grid reference is null,
                    // None is returned. Example: with MultiSelect true, the grid focused, Enabled
                    // true, ReadOnly false and Visible true, the result is MultiSelectable |
                    // Focused | Focusable.
                    AccessibleStates accessibleStates = AccessibleStates.None;

                    if (mAFGridViewBase != null)
                    {
                        // Exactly one of MultiSelectable or Selectable is added, chosen by the
                        // grid's MultiSelect value.
                        accessibleStates |= mAFGridViewBase.MultiSelect ? AccessibleStates.MultiSelectable : AccessibleStates.Selectable;



                        if (mAFGridViewBase.ContainsFocus)
                        {
                            accessibleStates |= AccessibleStates.Focused;
                        }

                        // Focusable tracks Enabled. A disabled grid therefore drops Focusable, but
                        // it can still report Focused when ContainsFocus is true.
                        if (mAFGridViewBase.Enabled)
                        {
                            accessibleStates |= AccessibleStates.Focusable;
                        }

                        if (mAFGridViewBase.ReadOnly)
                        {
                            accessibleStates |= AccessibleStates.ReadOnly;
                        }

                        // Invisible is added only when the grid is hidden; a visible grid adds no
                        // flag for visibility.
                        if (!mAFGridViewBase.Visible)
                        {
                            accessibleStates |= AccessibleStates.Invisible;
                        }
                    }

                    if (mShowAccessibilityMessages)
                    {
                        DisplayDebug("State=" + accessibleStates.ToString());
                    }
                    return accessibleStates;
                }
            }

            /// <summary>
            /// Get the Focused object
            /// </summary>
            /// <returns></returns>
            public override AccessibleObject GetFocused()
            {
                if (mShowAccessibilityMessages)
                {
                    DisplayDebug("GetFocused");
                }
                // Returns the base result unchanged; the override only adds the optional debug
                // call.
                return base.GetFocused();
            }

            private void DisplayDebug(string message)
            {
                if (!mShowAccessibilityMessages)
                {
                    return;
                }
            }

            public override Rectangle Bounds
            {
                get
                {
                    // Bounds, DefaultAction, DoDefaultAction and Help all pass through to the base
                    // implementation. The only addition in each is the optional debug call.
                    Rectangle bounds = base.Bounds;
                    if (mShowAccessibilityMessages)
                    {
                        DisplayDebug("Bounds=" + bounds.ToString());
                    }
                    return bounds;
                }
            }

            public override string DefaultAction
            {
                get
                {
                    if (mShowAccessibilityMessages)
                    {
                        DisplayDebug("DefaultAction");
                    }
                    return base.DefaultAction;
                }
            }

            public override string Description
            {
                get
                {
                    // The description is a fixed English string. It is not read from resources,
                    // unlike the localized control type returned by GetPropertyValue.
                    string description = "AFDataGridView supporting AF objects.";

                    if (mShowAccessibilityMessages)
                    {
                        DisplayDebug("Description=" + description);
                    }

                    return description;
                }
            }

            public override void DoDefaultAction()
            {
                if (mShowAccessibilityMessages)
                {
                    DisplayDebug("DoDefaultAction");
                }
                base.DoDefaultAction();
            }

            public override string Help
            {
                get
                {
                    if (mShowAccessibilityMessages)
                    {
                        DisplayDebug("Help");
                    }
                    return base.Help;
                }
            }
        }
        #endregion Overriding AccessibleObject to provide Automated Testing Support

        #region Automation Support

        #region Focus Change

        /// <summary>
        /// Queues a cell so that CheckAutomationCellsSelectionChanged can check it later. A null
        /// cell is ignored, and the set is created on first use. A cell that is already queued
        /// stays in the set once, so several changes before a flush lead to a single check of that
        /// cell.
        /// </summary>
        void AddSelectionChangedCell(AFGridViewCell cell)
        {
            if (cell == null)
            {
                return;
            }

            if (mCellSelectionChanged == null)
            {
                mCellSelectionChanged = new HashSet<AFGridViewCell>();
            }

            // --->Add the cell, only if not already there
            if (!mCellSelectionChanged.Contains(cell))
            {
                mCellSelectionChanged.Add(cell);
            }
        }

        /// <summary>
        /// Flushes the queued cells. Under a lock on the set, it copies the set and clears it, then
        /// it calls CheckAutomationSelectionChanged on each copied cell outside the lock. Example:
        /// with A and B queued, the copy is [A, B] and the set is emptied; then A is checked and B
        /// is checked, and B is still checked even if A throws. A cell queued after the copy waits
        /// for the next call.
        /// </summary>
        void CheckAutomationCellsSelectionChanged()
        {
            // A set that was never created, or one that is empty, returns at once without taking
            // the lock.
            if (mCellSelectionChanged == null ||
                 mCellSelectionChanged.Count <= 0)
            {
                return;
            }

                // ---> Copy all cells
                List<AFGridViewCell> cells = null;
            try
            {
                // --->Make a copey of all the cells
                lock (mCellSelectionChanged)
                {
                    // Working on a copy lets each cell's check run without holding the lock, and
                    // it lets the set be cleared before any events are raised.
                    cells = new List<AFGridViewCell>(mCellSelectionChanged);

                    // --->Clear the set for the next round, and miss any new request until the next time
                    mCellSelectionChanged.Clear();
                }
            }
            catch (Exception)
            {
                // --->Don't stop the application or future logging from occurring                
            }

            // --->If failed then skip this time
            if (cells == null ||
                 cells.Count <= 0)
            {
                // If building the copy threw, cells is still null and this round ends without
                // checking any cell.
                return;
            }

            // ---> Check the cached cells for change and raise events
            foreach (AFGridViewCell cell in cells)
            {
                // Each cell has its own try, so an exception from one cell does not stop the
                // remaining cells from being checked.
                try
                {
                    // --->Check for the cells change if cell is not null
                    if (cell != null)
                    {
                        cell.CheckAutomationSelectionChanged();
                    }
                }
                catch (Exception)
                {
                    // --->Don't stop the application or future logging from occurring
                }
            }
        }

        /// <summary>
        /// These three fields are static, so one value is shared by all grid instances and
        /// subclasses. They default to an empty string, -1 and AFIdentity.None; -1 lies outside any
        /// zero-based column index.
        /// </summary>
        static protected string mLastSelectedItem = string.Empty;
        static protected int mLastSelectedItemColumnIndex = -1;
        static protected AFIdentity mLastCollectionIdentity = AFIdentity.None;
        /// <summary>
        /// Automation Focus Change property describes the change state.
        /// </summary>
        /// <value>The automation focus change.</value>
        protected bool AutomationFocusChange
        {
            get
            {
                return mAutomationFocusChange;
            }

            // The setter drops every assignment, true or false, while no client has subscribed or
            // no UI Automation clients are listening, so the stored flag keeps its old value in
            // that case. Storing true also calls SetPostProcessEvent; storing false does nothing
            // more.
            set
            {
                // --->Don't issue an event if nobody sbuscribed
                if (!AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                //We care about false->true transition
                mAutomationFocusChange = value;

                // --->Trigger a change if there is one
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }
        /// <summary>
        /// This reads true only while one of the Check methods here is inside its raise call. Each
        /// Check method sets it just before raising and clears it in finally, so it is also cleared
        /// after an early return or a swallowed exception.
        /// </summary>
        internal bool RaisingAutomationEvent
        {
            get
            {
                return mRaisingAutomationEvent;
            }
            set
            {
                mRaisingAutomationEvent = value;
            }
        }

        /// <summary>
        /// Specific implemetation for raising automation events
        /// </summary>
        /// <param name="immediate"></param>
        private void CheckAutomationFocusChange(bool immediate)
        {
            // With immediate false, the event is raised only when the flag is pending. With
            // immediate true, the event is raised whether or not the flag is set.
            if (this.AutomationFocusChange == false && immediate == false)
            {
                return;
            }
            // The flag is cleared before raising, so a request set while the event is being raised
            // stays pending for the next round. This assignment goes through the setter, so it is
            // skipped when nobody is listening.
            AutomationFocusChange = false;

            try
            {
                // --->Don't raise an event if nobody is listening
                if (!AutomationClientSubscribed ||
                      !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                RaisingAutomationEvent = true;
                // The event args and the raise call both use AutomationFocusChangedEvent, with
                // this grid as the source element.
                AutomationEventArgs args = new AutomationEventArgs(AutomationElementIdentifiers.AutomationFocusChangedEvent);
                AutomationInteropProvider.RaiseAutomationEvent(AutomationElementIdentifiers.AutomationFocusChangedEvent, this, args);
            }
            catch (Exception)
            {
                // --->Should not crash.  From an AFWindow control, and will take down the entire app
            }
            finally
            {
                RaisingAutomationEvent = false;
            }
        }

        #endregion //Focus Change

        #region StructureChange.ChildAdded property

        /// <summary>
        /// With immediate false, the request is only recorded in AutomationStructureAddChange for a
        /// later deferred Check call. With immediate true, CheckAutomationStructureAddChange(true)
        /// is called, which raises the event even if no request is pending.
        /// </summary>
        internal void IssueAutomationStructureAddChange(bool immediate)
        {
            if (!immediate)
            {
                //Set value, and issue on next call to IssueAutomationChanges
                AutomationStructureAddChange = true;
                return;
            }

            CheckAutomationStructureAddChange(true);
        }

        protected bool AutomationStructureAddChange
        {
            get
            {
                return mAutomationStructureAddChange;
            }
            // Same guard as the other flags: assignments are ignored while nobody listens, and
            // storing true calls SetPostProcessEvent.
            set
            {
                // --->Don't issue an event if nobody sbuscribed
                if (!this.AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                //We care about false->true transition
                mAutomationStructureAddChange = value;

                // --->Trigger a change if there is one
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        #endregion //StructureChange.ChildAdded property

        #region StructureChange.ChildRemoved property

        /// <summary>
        /// With immediate false, the removal is recorded for a later deferred Check call. With
        /// immediate true, the ChildrenBulkRemoved event is raised at once through
        /// CheckAutomationStructureRemoveChange(true).
        /// </summary>
        internal void IssueAutomationStructureRemoveChange(bool immediate)
        {
            if (!immediate)
            {
                //Set value, and issue on next call to IssueAutomationChanges
                AutomationStructureRemoveChange = true;
                return;
            }

            CheckAutomationStructureRemoveChange(true);
        }

        protected bool AutomationStructureRemoveChange
        {
            get
            {
                return mAutomationStructureRemoveChange;
            }
            // Assignments are ignored while no client is subscribed or listening. Several true
            // assignments before a flush leave a single pending removal event.
            set
            {
                // --->Don't issue an event if nobody sbuscribed
                if (!this.AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                //We care about false->true transition
                mAutomationStructureRemoveChange = value;

                // --->Trigger a change if there is one
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Specific implemetation for raising automation events
        /// </summary>
        /// <param name="immediate"></param>
        private void CheckAutomationStructureAddChange(bool immediate)
        {
            // A deferred call with no pending add request returns here, so repeated flushes raise
            // nothing until the flag is set again.
            if (this.AutomationStructureAddChange == false &&
                 immediate == false)
            {
                return;
            }
            // The flag is cleared before raising so that a new add request made during the raise
            // is kept for the next round.
            AutomationStructureAddChange = false;

            try
            {
                // --->Don't raise an event if nobody is listening
                if (!AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                RaisingAutomationEvent = true;
                // The event carries a freshly allocated one-element runtime id array and the
                // ChildrenBulkAdded type, with the grid as provider. It reports children added in
                // bulk on the grid rather than naming a single row or cell.
                int[] runtimeId = new int[1];
                StructureChangedEventArgs args = new StructureChangedEventArgs(StructureChangeType.ChildrenBulkAdded, runtimeId);
                AutomationInteropProvider.RaiseStructureChangedEvent(this, args);
            }
            catch (Exception)
            {
                // --->Should not crash.  Raising events on an AFWindow control will take down the entire app if breaks here
            }
            finally
            {
                RaisingAutomationEvent = false;
            }
        }

        /// <summary>
        /// Specific implemetation for raising automation events
        /// </summary>
        /// <param name="immediate"></param>
        private void CheckAutomationStructureRemoveChange(bool immediate)
        {
            // A deferred call returns here unless a removal is pending; an immediate call skips
            // this test.
            if (this.AutomationStructureRemoveChange == false &&
                 immediate == false)
            {
                return;
            }
            // Cleared through the setter before raising; while nobody listens, the setter ignores
            // this assignment.
            AutomationStructureRemoveChange = false;

            try
            {
                // --->Don't raise an event if nobody is listening
                if (!AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                RaisingAutomationEvent = true;
                // Built the same way as the add event, with ChildrenBulkRemoved as the change type
                // and the grid as provider.
                int[] runtimeId = new int[1];
                StructureChangedEventArgs args = new StructureChangedEventArgs(StructureChangeType.ChildrenBulkRemoved, runtimeId);
                AutomationInteropProvider.RaiseStructureChangedEvent(this, args);
            }
            catch (Exception)
            {
                // --->Should not crash.  Raising events on an AFWindow control will take down the entire app if breaks here
            }
            finally
            {
                RaisingAutomationEvent = false;
            }
        }

        #endregion //StructureChange.ChildRemoved property

        #region StructureChange.ChildStructureInvalidated property

        /// <summary>
        /// With immediate false, only the flag is set and SetPostProcessEvent is called; with
        /// immediate true, ChildrenInvalidated is raised right away.
        /// </summary>
        internal void IssueAutomationStructureInvalidatedChange(bool immediate)
        {
            if (!immediate)
            {
                //Set value, and issue on next call to IssueAutomationChanges
                AutomationStructureInvalidatedChange = true;
                return;
            }

            CheckAutomationStructureInvalidatedChange(true);
        }

        protected bool AutomationStructureInvalidatedChange
        {
            get
            {
                return mAutomationStructureInvalidatedChange;
            }
            // Assignments are ignored while no client listens, so a request made then is never
            // stored.
            set
            {
                // --->Don't issue an event if nobody sbuscribed
                if (!this.AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                //We care about false->true transition
                mAutomationStructureInvalidatedChange = value;

                // --->Trigger a change if there is one
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Specific implemetation for raising automation events
        /// </summary>
        /// <param name="immediate"></param>
        private void CheckAutomationStructureInvalidatedChange(bool immediate)
        {
            // A deferred call returns unless an invalidation is pending; an immediate call always
            // goes on.
            if (this.AutomationStructureInvalidatedChange == false &&
                 immediate == false)
            {
                return;
            }
            AutomationStructureInvalidatedChange = false;

            try
            {
                // --->Don't raise an event if nobody is listening
                if (!AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                RaisingAutomationEvent = true;
                // Raises ChildrenInvalidated on the grid with a new one-element runtime id array.
                int[] runtimeId = new int[1];
                StructureChangedEventArgs args = new StructureChangedEventArgs(StructureChangeType.ChildrenInvalidated, runtimeId);
                AutomationInteropProvider.RaiseStructureChangedEvent(this, args);
            }
            catch (Exception)
            {
                // --->Should not crash.  Raising events on an AFWindow control will take down the entire app if breaks here
            }
            finally
            {
                RaisingAutomationEvent = false;
            }
        }

        #endregion //StructureChange.ChildStructureInvalidated property

        #region StructureChange.ChildreReordered property

        /// <summary>
        /// With immediate false, the reorder is queued in the flag; with immediate true,
        /// CheckAutomationStructureReorderedChange(true) is called directly.
        /// </summary>
        internal void IssueAutomationStructureReorderedChange(bool immediate)
        {
            if (!immediate)
            {
                //Set value, and issue on next call to IssueAutomationChanges
                AutomationStructureReorderedChange = true;
                return;
            }

            CheckAutomationStructureReorderedChange(true);
        }

        protected bool AutomationStructureReorderedChange
        {
            get
            {
                return mAutomationStructureReorderedChange;
            }
            // Follows the same pattern as the other flags: assignments are dropped while nobody
            // listens, and a stored true calls SetPostProcessEvent.
            set
            {
                // --->Don't issue an event if nobody sbuscribed
                if (!AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                //We care about false->true transition
                mAutomationStructureReorderedChange = value;

                // --->Trigger a change if there is one
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Specific implemetation for raising automation events
        /// </summary>
        /// <param name="immediate"></param>
        private void CheckAutomationStructureReorderedChange(bool immediate)
        {
            // A deferred call returns unless a reorder is pending.
            if (this.AutomationStructureReorderedChange == false &&
                 immediate == false)
            {
                return;
            }
            AutomationStructureReorderedChange = false;

            try
            {
                // --->Don't raise an event if nobody is listening
                if (!AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                RaisingAutomationEvent = true;
                int[] runtimeId = new int[1];
                // Raises ChildrenReordered on the grid with a new one-element runtime id array.
                StructureChangedEventArgs args = new StructureChangedEventArgs(StructureChangeType.ChildrenReordered, runtimeId);
                AutomationInteropProvider.RaiseStructureChangedEvent(this, args);
            }
            catch (Exception)
            {
                // --->Should not crash.  Raising events on an AFWindow control will take down the entire app if breaks here
            }
            finally
            {
                RaisingAutomationEvent = false;
            }
        }

        #endregion //StructureChange.ChildreReordered property

        #region SelectionChanged

        /// <summary>
        /// Refresh the property to issue a change event if same as last one issued
        /// </summary>
        /// <value><c>true</c> if [automation refresh PropertyChanged]; otherwise, <c>false</c>.</value>
        protected bool AutomationSelectionChanged
        {
            get
            {
                return mAutomationSelectionChanged;
            }
            // Assignments are dropped while no client is subscribed or listening; a stored true
            // calls SetPostProcessEvent so that the deferred raise can follow.
            set
            {
                // --->Don't issue an event if nobody sbuscribed
                if (!AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                // ->Set the field and use the setter to command inital update.  Only needs to be ON or OFF
                mAutomationSelectionChanged = value;
                //We care about false->true transition
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// With immediate false, only AutomationSelectionChanged is set; with immediate true,
        /// ElementSelectedEvent is raised at once.
        /// </summary>
        internal void IssueAutomationSelectionChanged(bool immediate)
        {
            if (!immediate)
            {
                //Set value, and issue on next call to IssueAutomationChanges
                AutomationSelectionChanged = true;
                return;
            }

            CheckAutomationSelectionChanged(true);
        }

        /// <summary>
        /// Specific implemetation for raising automation events
        /// </summary>
        /// <param name="immediate"></param>
        private void CheckAutomationSelectionChanged(bool immediate)
        {
            // A deferred call returns unless a selection change is pending; an immediate call
            // bypasses the flag.
            if (this.AutomationSelectionChanged == false &&
                 immediate == false)
            {
                return;
            }
            AutomationSelectionChanged = false;

            try
            {
                // --->Don't raise an event if nobody is listening
                if (!AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                RaisingAutomationEvent = true;
                // Raises SelectionItemPatternIdentifiers.ElementSelectedEvent with the grid itself
                // as the source element.
                AutomationEventArgs args = new AutomationEventArgs(SelectionItemPatternIdentifiers.ElementSelectedEvent);
                AutomationInteropProvider.RaiseAutomationEvent(SelectionItemPatternIdentifiers.ElementSelectedEvent, this, args);
            }
            catch (Exception)
            {
                // --->Should not crash.  Raising events on an AFWindow control will take down the entire app if breaks here
            }
            finally
            {
                RaisingAutomationEvent = false;
            }
        }

        #endregion Selection Changed

        #region AddedToSelection

        /// <summary>
        /// Refresh the property to issue a change event if same as last one issued
        /// </summary>
        /// <value><c>true</c> if [automation refresh PropertyChanged]; otherwise, <c>false</c>.</value>
        protected bool AutomationAddedToSelectionChanged
        {
            get
            {
                return mAutomationAddedToSelectionChanged;
            }
            // Same guard as the other flags: ignored while nobody listens, and a true value calls
            // SetPostProcessEvent.
            set
            {
                // --->Don't issue an event if nobody sbuscribed
                if (!this.AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                // ->Set the field and use the setter to command inital update.  Only needs to be ON or OFF
                mAutomationAddedToSelectionChanged = value;
                //We care about false->true transition
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// With immediate false, the added-to-selection event is deferred through the flag; with
        /// immediate true, it is raised at once.
        /// </summary>
        internal void IssueAutomationAddedToSelectionChanged(bool immediate)
        {
            if (!immediate)
            {
                //Set value, and issue on next call to IssueAutomationChanges
                AutomationAddedToSelectionChanged = true;
                return;
            }

            CheckAutomationAddedToSelectionChanged(true);
        }

        /// <summary>
        /// Specific implemetation for raising automation events
        /// </summary>
        /// <param name="immediate"></param>
        private void CheckAutomationAddedToSelectionChanged(bool immediate)
        {
            // A deferred call returns unless an added-to-selection event is pending.
            if (this.AutomationAddedToSelectionChanged == false &&
                 immediate == false)
            {
                return;
            }
            AutomationAddedToSelectionChanged = false;

            try
            {
                // --->Don't raise an event if nobody is listening
                if (!AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                RaisingAutomationEvent = true;
                // Raises ElementAddedToSelectionEvent with the grid as the source element.
                AutomationEventArgs args = new AutomationEventArgs(SelectionItemPatternIdentifiers.ElementAddedToSelectionEvent);
                AutomationInteropProvider.RaiseAutomationEvent(SelectionItemPatternIdentifiers.ElementAddedToSelectionEvent, this, args);
            }
            catch (Exception)
            {
                // --->Should not crash.  Raising events on an AFWindow control will take down the entire app if breaks here
            }
            finally
            {
                RaisingAutomationEvent = false;
            }
        }

        #endregion AddedToSelection

        #region RemovedFromSelection

        /// <summary>
        /// Refresh the property to issue a change event if same as last one issued
        /// </summary>
        /// <value><c>true</c> if [automation refresh PropertyChanged]; otherwise, <c>false</c>.</value>
        protected bool AutomationRemovedFromSelectionChanged
        {
            get
            {
                return mAutomationRemovedFromSelectionChanged;
            }
            // Ignored while no client is subscribed or listening; a true value calls
            // SetPostProcessEvent.
            set
            {
                // --->Don't issue an event if nobody sbuscribed
                if (!AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                // ->Set the field and use the setter to command inital update.  Only needs to be ON or OFF
                mAutomationRemovedFromSelectionChanged = value;
                //We care about false->true transition
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// With immediate false, the removed-from-selection event is deferred through the flag;
        /// with immediate true, it is raised at once.
        /// </summary>
        internal void IssueAutomationRemovedFromSelectionChanged(bool immediate)
        {
            if (!immediate)
            {
                //Set value, and issue on next call to IssueAutomationChanges
                AutomationRemovedFromSelectionChanged = true;
                return;
            }

            CheckAutomationRemovedFromSelectionChanged(true);
        }

        /// <summary>
        /// Specific implemetation for raising automation events
        /// </summary>
        /// <param name="immediate"></param>
        private void CheckAutomationRemovedFromSelectionChanged(bool immediate)
        {
            // A deferred call returns unless a removed-from-selection event is pending.
            if (this.AutomationRemovedFromSelectionChanged == false &&
                 immediate == false)
            {
                return;
            }
            AutomationRemovedFromSelectionChanged = false;

            try
            {
                // --->Don't raise an event if nobody is listening
                if (!AutomationClientSubscribed ||
                     !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                RaisingAutomationEvent = true;
                // Raises ElementRemovedFromSelectionEvent with the grid as the source element.
                AutomationEventArgs args = new AutomationEventArgs(SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent);
                AutomationInteropProvider.RaiseAutomationEvent(SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent, this, args);
            }
            catch (Exception)
            {
                // --->Should not crash.  Raising events on an AFWindow control will take down the entire app if breaks here
            }
            finally
            {
                RaisingAutomationEvent = false;
            }
        }

        #endregion RemovedFromSelection
        #endregion

        #region Helper classes

        /// <summary>
        /// Wraps a start time and an end time as one IComparable value, so a list of these can be
        /// ordered by time span.
        /// </summary>
        internal class GanttObject : IComparable
        {
            private DateTime mStartTime;
            private DateTime mEndTime;

            /// <summary>
            /// Both times are stored as given; nothing checks that the start comes before the end.
            /// </summary>
            public GanttObject(DateTime startTime, DateTime endTime)
            {
                StartTime = startTime;
                EndTime = endTime;
            }

            public DateTime StartTime
            {
                get
                {
                    return mStartTime;
                }
                set
                {
                    mStartTime = value;
                }
            }

            public DateTime EndTime
            {
                get
                {
                    return mEndTime;
                }
                set
                {
                    mEndTime = value;
                }
            }

            public int CompareTo(object obj)
            {
                GanttObject dateObject = obj as GanttObject;
                // A null argument, or one that is not a GanttObject, gives 1, which places this
                // instance after it.
                if (dateObject == null)
                {
                    return 1;
                }

                // Both start and end pairs are handed to GridViewRowSort.CompareGantt, and its
                // result is returned unchanged as the ordering.
                return GridViewRowSort.CompareGantt(StartTime, EndTime, dateObject.StartTime, dateObject.EndTime);
            }
        }


        #endregion Helper classes

        #region PreservedLastSelectedItem

        /// <summary>
        /// Holds three values describing a saved selection: an item string, a group row string and
        /// a column index.
        /// </summary>
        internal class PreservedLastSelectedItem
        {
            private string mLastSelectedItem;
            private string mLastSelectedGroupRow;
            private int mLastSelectedItemColumnIndex;

            /// <summary>
            /// The values are stored through the properties without any checks, so null strings and
            /// negative indexes are kept as given, and all three properties remain writable
            /// afterward.
            /// </summary>
            public PreservedLastSelectedItem(string lastSelectedItem, string lastSelectedGroupRow, int lastSelectedItemColumnIndex)
            {
                LastSelectedItem = lastSelectedItem;
                LastSelectedGroupRow = lastSelectedGroupRow;
                LastSelectedItemColumnIndex = lastSelectedItemColumnIndex;
            }

            public string LastSelectedItem
            {
                get
                {
                    return mLastSelectedItem;
                }
                set
                {
                    mLastSelectedItem = value;
                }
            }

            public string LastSelectedGroupRow
            {
                get
                {
                    return mLastSelectedGroupRow;
                }
                set
                {
                    mLastSelectedGroupRow = value;
                }
            }

            public int LastSelectedItemColumnIndex
            {
                get
                {
                    return mLastSelectedItemColumnIndex;
                }
                set
                {
                    mLastSelectedItemColumnIndex = value;
                }
            }
        }

        #endregion PreservedLastSelectedItem
    }
}
