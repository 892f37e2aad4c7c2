/*
 * Implements the UI Automation provider for a diagram control, along with drag cleanup and line
 * hit-testing helpers. The control acts as its own fragment root and exposes only the Selection
 * pattern. It walks its cells in a fixed order: input elements, input ports, the main cell,
 * undirected ports, undirected elements, output ports, then output elements. Cell geometry is read
 * on the UI thread, by marshalling through Invoke when called from another thread. WndProc records
 * whether an automation client has subscribed. The focus and structure-change flags, and the
 * events they lead to, act only while that holds and UI Automation reports listening clients; each
 * flag either waits for a later Check call or is raised at once.
 */
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    internal partial class ConnectionDiagram : AFBaseEventControl, TestConnectionDiagram, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider
    {
        #region Drag and Drop

        /// <summary>
        /// Resets all drag state in one place: the clipboard object, element and ports, the tooltip
        /// and the drag-enter error message. Focus goes back to whichever control held it before
        /// the drag began, and that reference is then cleared so a later drag cannot restore a
        /// stale control.
        /// </summary>
        private void ClearDragInformation()
        {
            ClipboardObject = null;
            ClipboardBaseElement = null;
            ClipboardPorts = null;
            ClearToolTip();

            if (OriginalDragFocusedControl != null)
            {
                OriginalDragFocusedControl.Focus();
            }
            OriginalDragFocusedControl = null;

            DragEnterErrorMessage = null;
        }


        /// <summary>
        /// Caches the font from the first owner-drawn tooltip paint, so other code can measure
        /// tooltip text with that same font.
        /// </summary>
        private Font ToolTipFont
        {
            get { return mToolTipFont; }
            set { mToolTipFont = value; }
        }

        /// <summary>
        /// Owner-draw handler that only captures the font; background, border and text are still
        /// drawn with the default tooltip rendering.
        /// </summary>
        private void toolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            if (ToolTipFont == null)
            {
                // Cloned rather than stored directly, because the event args' Font is owned by the
                // tooltip drawing call, not by this control.
                ToolTipFont = e.Font.Clone() as Font;
            }

            e.DrawBackground();
            e.DrawBorder();
            e.DrawText();
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// tests whether a point is in a line (inflation is 3)
        /// </summary>
        /// <param name="point"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        internal static bool PointInObject(Point point, Point[] line)
        {
            // A line needs at least two points to form a segment; a null, empty or single-point
            // array never counts as a hit.
            if (line == null || line.Length <= 1)
            {
                return false;
            }

            GraphicsPath path = new GraphicsPath();
            Pen pen = null;
            Region region = null;
            try
            {
                // A 7-pixel pen widens the polyline by about 3.5 pixels on each side. For a line
                // from (0,0) to (10,0), the point (5,3) falls inside the widened region and is a
                // hit, while (5,5) is not.
                pen = new Pen(Color.Black, 7);
                path.AddLines(line);
                path.Widen(pen);
                region = new Region(path);
                return region.IsVisible(point);
            }
            finally
            {
                // The pen and region are disposed in finally, so the GDI+ handles are released
                // even when the early return inside try exits the method.
                if (pen != null)
                {
                    pen.Dispose();
                    pen = null;
                }

                if (region != null)
                {
                    region.Dispose();
                    region = null;
                }
            }
        }

        #endregion

        #region Automation

        /// <summary>
        /// Returns the active cell for automation clients on any thread. A call off the UI thread
        /// re-enters this method through Invoke, so ActiveCell is only read on the thread that owns
        /// the control.
        /// </summary>
        internal DiagramCell AutomationCurrentSelection()
        {
            DiagramCell currentSelection = null;

            try
            {
                if (InvokeRequired)
                {
                    // Invoke needs a window handle; without one there is no UI thread to marshal
                    // to, so null is reported as "no selection".
                    if (!IsHandleCreated)
                    {
                        return null;
                    }
                    Invoke(new MethodInvoker(delegate
                    {
                        currentSelection = AutomationCurrentSelection();
                    }));
                }
                else
                {
                    currentSelection = ActiveCell;
                }
            }
            catch (Exception)
            { }

            return currentSelection;
        }

        /// <summary>
        /// Set by reference inside WndProc when the automation helper detects a client request;
        /// every event flag and raise below is gated on it.
        /// </summary>
        internal bool AutomationClientSubscribed
        {
            get { return mAutomationClientSubscribed; }
        }


        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // The helper decides whether the message is an automation provider request and updates
            // the subscription flag. Every other message goes through normal WinForms processing
            // unchanged.
            if (!AFComboBox.SubscribedAutomation(m, ref mAutomationClientSubscribed))
            {
                base.WndProc(ref m);
                return;
            }

            // hook accessibility
            m.Result = AutomationInteropProvider.ReturnRawElementProvider(Handle, m.WParam, m.LParam, this);
        }

        internal void AutomationSetPostProcessEvent()
        {
            // allow events to go out acrosss threads
            SetPostProcessEvent();
        }

        /// <summary>
        /// Null-safe first element of a cell collection; an empty or missing collection gives null,
        /// so callers fall through to the next group in the order.
        /// </summary>
        private DiagramCell FindFirstCell(DiagramCells cells)
        {
            if (cells == null || cells.Count <= 0)
            {
                return null;
            }
            return cells[0];
        }

        /// <summary>
        /// Null-safe counterpart that returns the last element, used when stepping backwards into a
        /// preceding group.
        /// </summary>
        private DiagramCell FindLastCell(DiagramCells cells)
        {
            if (cells == null || cells.Count <= 0)
            {
                return null;
            }
            return cells[cells.Count - 1];
        }

        /// <summary>
        /// Moves forward through the flattened order input elements, input ports, MainCell,
        /// undirected ports, undirected elements, output ports, output elements. Within a group the
        /// collection's own sibling lookup is used; at a group's end the first cell of the next
        /// non-empty group is taken. A cell in no group, or the last output element, gives null.
        /// </summary>
        internal DiagramCell GetNextSibling(DiagramCell cell)
        {
            if (cell == null)
            {
                return null;
            }

            DiagramCell retVal = null;
            if (mInputElements != null && mInputElements.Contains(cell))
            {
                retVal = mInputElements.GetNextSibling(cell);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindFirstCell(mInputPorts);
                if (retVal != null)
                {
                    return retVal;
                }

                // With no input ports, the last input element steps straight to MainCell. For
                // example, with input elements [A, B] and no input ports, the next sibling of B is
                // MainCell.
                return MainCell;
            }


            if (mInputPorts != null && mInputPorts.Contains(cell))
            {
                retVal = mInputPorts.GetNextSibling(cell);
                if (retVal != null)
                {
                    return retVal;
                }

                return MainCell;
            }

            // MainCell sits between the inputs and the rest, so after it the search skips the
            // input groups and begins at the undirected ports.
            if (Equals(cell, MainCell))
            {
                retVal = FindFirstCell(mUndirectedPorts);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindFirstCell(mUndirectedElements);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindFirstCell(mOutputPorts);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindFirstCell(mOutputElements);
                return retVal;
            }

            if (mUndirectedPorts != null && mUndirectedPorts.Contains(cell))
            {
                retVal = mUndirectedPorts.GetNextSibling(cell);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindFirstCell(mUndirectedElements);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindFirstCell(mOutputPorts);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindFirstCell(mOutputElements);
                return retVal;
            }

            if (mUndirectedElements != null && mUndirectedElements.Contains(cell))
            {
                retVal = mUndirectedElements.GetNextSibling(cell);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindFirstCell(mOutputPorts);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindFirstCell(mOutputElements);
                return retVal;
            }

            if (mOutputPorts != null && mOutputPorts.Contains(cell))
            {
                retVal = mOutputPorts.GetNextSibling(cell);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindFirstCell(mOutputElements);
                return retVal;
            }

            if (mOutputElements != null && mOutputElements.Contains(cell))
            {
                retVal = mOutputElements.GetNextSibling(cell);
                return retVal;
            }

            return null;
        }

        /// <summary>
        /// Mirrors GetNextSibling in reverse over the same group order, taking the last cell of the
        /// previous non-empty group at a boundary. Every group after MainCell falls back to
        /// MainCell once the groups between are empty.
        /// </summary>
        internal DiagramCell GetPreviousSibling(DiagramCell cell)
        {
            if (cell == null)
            {
                return null;
            }

            DiagramCell retVal = null;
            if (mOutputElements != null && mOutputElements.Contains(cell))
            {
                retVal = mOutputElements.GetPreviousSibling(cell);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindLastCell(mOutputPorts);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindLastCell(mUndirectedElements);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindLastCell(mUndirectedPorts);
                if (retVal != null)
                {
                    return retVal;
                }

                return MainCell;
            }
            if (mOutputPorts != null && mOutputPorts.Contains(cell))
            {
                retVal = mOutputPorts.GetPreviousSibling(cell);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindLastCell(mUndirectedElements);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindLastCell(mUndirectedPorts);
                if (retVal != null)
                {
                    return retVal;
                }

                return MainCell;
            }

            if (mUndirectedElements != null && mUndirectedElements.Contains(cell))
            {
                retVal = mUndirectedElements.GetPreviousSibling(cell);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindLastCell(mUndirectedPorts);
                if (retVal != null)
                {
                    return retVal;
                }

                return MainCell;
            }

            if (mUndirectedPorts != null && mUndirectedPorts.Contains(cell))
            {
                retVal = mUndirectedPorts.GetPreviousSibling(cell);
                if (retVal != null)
                {
                    return retVal;
                }

                return MainCell;
            }

            // Going back from MainCell uses the last input port, then the last input element. If
            // both groups are empty the result is null, because MainCell is then the first child.
            if (Equals(cell, MainCell))
            {
                retVal = FindLastCell(mInputPorts);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindLastCell(mInputElements);
                return retVal;
            }

            if (mInputPorts != null && mInputPorts.Contains(cell))
            {
                retVal = mInputPorts.GetPreviousSibling(cell);
                if (retVal != null)
                {
                    return retVal;
                }

                retVal = FindLastCell(mInputElements);
                return retVal;
            }

            if (mInputElements != null && mInputElements.Contains(cell))
            {
                retVal = mInputElements.GetPreviousSibling(cell);
                return retVal;
            }

            return null;
        }

        /// <summary>
        /// The first child in navigation order; MainCell is the fallback, so the result is null
        /// only when MainCell itself is null.
        /// </summary>
        internal IRawElementProviderFragment GetFirstChild()
        {
            DiagramCell retVal = FindFirstCell(mInputElements);
            if (retVal != null)
            {
                return retVal;
            }

            retVal = FindFirstCell(mInputPorts);
            if (retVal != null)
            {
                return retVal;
            }

            return MainCell;
        }

        /// <summary>
        /// The last child, searched from the output elements backwards through the groups; this
        /// matches where GetNextSibling ends so forward and backward walks cover the same cells.
        /// </summary>
        internal IRawElementProviderFragment GetLastChild()
        {
            DiagramCell retVal = FindLastCell(mOutputElements);
            if (retVal != null)
            {
                return retVal;
            }

            retVal = FindLastCell(mOutputPorts);
            if (retVal != null)
            {
                return retVal;
            }

            retVal = FindLastCell(mUndirectedElements);
            if (retVal != null)
            {
                return retVal;
            }

            retVal = FindLastCell(mUndirectedPorts);
            if (retVal != null)
            {
                return retVal;
            }

            return MainCell;
        }

        /// <summary>
        /// Takes the control's Bounds and passes them through the shared screen-coordinate helper,
        /// giving the whole control's rectangle in screen terms.
        /// </summary>
        internal virtual Rectangle ScreenRelativeBounds
        {
            get
            {
                Rectangle rect = Rectangle.Empty;
                rect = Bounds;
                rect = GetSafeScreenCoordinates(this, rect);
                return rect;
            }
        }

        /// <summary>
        /// A cell counts as visible only if the control is Visible and the cell's full screen
        /// rectangle lies inside the control's screen rectangle. A cell that is partly scrolled or
        /// clipped out reports false, and so does one whose bounds lookup returned an empty
        /// rectangle.
        /// </summary>
        internal bool VisibleInParent(DiagramCell cell)
        {
            if (cell == null)
            {
                return false;
            }

            bool retVal = false;
            if (!Visible)
            {
                return false;
            }

            Rectangle rect = GetScreenBounds(cell);
            if (!rect.IsEmpty)
            {
                retVal = GetThisScreenCoordinates().Contains(rect);
            }

            return retVal;
        }

        /// <summary>
        /// Gives the cell's centre in screen coordinates, clamped to the control's screen
        /// rectangle. On failure it returns (int.MinValue, int.MinValue) with valid set to false,
        /// so callers must check valid rather than the point.
        /// </summary>
        internal System.Windows.Point GetClickablePoint(DiagramCell cell, out bool valid)
        {
            valid = false;

            System.Windows.Point retVal = new System.Windows.Point(int.MinValue, int.MinValue);
            if (cell == null)
            {
                return retVal;
            }

            try
            {
                if (!VisibleInParent(cell))
                {
                    return retVal;
                }

                Rectangle rect = GetScreenBounds(cell);
                // Centre from the edges using integer division. A cell at screen (100,200) sized
                // 40x20 gives ((100+140)/2, (200+220)/2) = (120, 210).
                Point res = new Point((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2);
                Rectangle boundRect = GetThisScreenCoordinates();
                if (res.X < boundRect.X)
                {
                    res.X = boundRect.X;
                }

                if (res.X > boundRect.Right)
                {
                    res.X = boundRect.Right;
                }

                if (res.Y < boundRect.Y)
                {
                    res.Y = boundRect.Y;
                }

                if (res.Y > boundRect.Bottom)
                {
                    res.Y = boundRect.Bottom;
                }

                // The clamped point is checked once more against the control itself, so a point
                // the control does not own is reported as invalid rather than returned.
                if (!IsPointInThis(res))
                {
                    return retVal;
                }

                valid = true;
                return new System.Windows.Point(res.X, res.Y);
            }
            catch (Exception)
            {
                valid = false;
            }
            return retVal;
        }

        /// <summary>
        /// Returns at most one provider, the active cell, or null when nothing is active or reading
        /// ActiveCell fails.
        /// </summary>
        IRawElementProviderSimple[] ISelectionProvider.GetSelection()
        {
            try
            {
                DiagramCell ac = ActiveCell;
                if (ac != null)
                {
                    // A Rich Client application can have no more than one selected cell.
                    return new List<IRawElementProviderSimple> { ac }.ToArray();
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Matches GetSelection, which never returns more than one cell.
        /// </summary>
        bool ISelectionProvider.CanSelectMultiple
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reported as required, so clients should expect one cell to be selected whenever the
        /// diagram holds any.
        /// </summary>
        bool ISelectionProvider.IsSelectionRequired
        {
            get { return true; }
        }

        /// <summary>
        /// Ties this server-side provider to the native window so UI Automation can merge in the
        /// host window's default properties. Without a valid handle there is no host, and null is
        /// returned.
        /// </summary>
        public IRawElementProviderSimple HostRawElementProvider
        {
            get
            {
                IntPtr hwnd = SafeWindowHandle();

                if (hwnd != IntPtr.Zero)
                {
                    return AutomationInteropProvider.HostProviderFromHandle(hwnd);
                }
                return null;
            }
        }

        public ProviderOptions ProviderOptions
        {
            get { return ProviderOptions.ServerSideProvider; }
        }

        /// <summary>
        /// Only the Selection pattern is served, by this control itself; every other pattern id
        /// gets null, meaning unsupported.
        /// </summary>
        public object GetPatternProvider(int patternId)
        {
            if (patternId == SelectionPatternIdentifiers.Pattern.Id)
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// Advances a static counter shared by all instances and returns the new value.
        /// </summary>
        private static int GetAutomationID()
        {
            mAutomationID++;
            return mAutomationID;
        }

        /// <summary>
        /// Set lazily to a fixed string, so every diagram instance reports the same AutomationId
        /// unless the field has been assigned first.
        /// </summary>
        protected string InstanceAutomationID
        {
            get
            {
                if (mInstanceAutomationID == null)
                {
                    mInstanceAutomationID = "DiagramCells";
                }
                return mInstanceAutomationID;
            }
        }

        /// <summary>
        /// Keyboard focus for automation is taken to be the active cell, fetched with the same
        /// cross-thread handling as selection queries.
        /// </summary>
        IRawElementProviderFragment IRawElementProviderFragmentRoot.GetFocus()
        {
            return AutomationCurrentSelection();
        }

        IRawElementProviderSimple[] IRawElementProviderFragment.GetEmbeddedFragmentRoots()
        {
            return null;
        }

        /// <summary>
        /// UI Automation supplies screen coordinates as doubles. They are truncated to integers,
        /// converted to client coordinates on the UI thread, and then the cell hit-test runs on the
        /// calling thread.
        /// </summary>
        IRawElementProviderFragment IRawElementProviderFragmentRoot.ElementProviderFromPoint(double x, double y)
        {
            Point pt = new Point((int)x, (int)y);
            Invoke(new MethodInvoker(delegate
            {
                pt = PointToClient(pt);
            }));

            return FindCellAtPoint(pt.X, pt.Y);
        }

        int[] IRawElementProviderFragment.GetRuntimeId()
        {
            return null;
        }

        /// <summary>
        /// As the fragment root, the control answers only FirstChild and LastChild; parent and
        /// sibling directions give null because nothing above it is exposed through this provider.
        /// </summary>
        IRawElementProviderFragment IRawElementProviderFragment.Navigate(NavigateDirection direction)
        {
            if (direction == NavigateDirection.FirstChild)
            {
                return GetFirstChild();
            }

            if (direction == NavigateDirection.LastChild)
            {
                return GetLastChild();
            }

            return null;
        }

        /// <summary>
        /// Marshals Focus onto the UI thread, because automation clients call in from their own
        /// threads.
        /// </summary>
        void IRawElementProviderFragment.SetFocus()
        {
            Invoke(new MethodInvoker(delegate
            {
                Focus();
            }));
        }

        /// <summary>
        /// Empty, so the root's on-screen rectangle is left to the host window provider.
        /// </summary>
        public System.Windows.Rect BoundingRectangle
        {
            get
            {
                return System.Windows.Rect.Empty;
            }
        }

        IRawElementProviderFragmentRoot IRawElementProviderFragment.FragmentRoot
        {
            get
            {
                return this;
            }
        }

        #region Delegates

        /// <summary>
        /// Delegate to support thread-safe calling to the GetScreenBounds method.
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private delegate Rectangle GetScreenBoundsDelegate(DiagramCell cell);

        /// <summary>
        /// Get the screen bounds of a cell
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        internal Rectangle GetScreenBounds(DiagramCell cell)
        {
            Rectangle res = Rectangle.Empty;

            if (cell == null)
            {
                return res;
            }

            // Errors during marshalling or coordinate conversion are swallowed, and the caller
            // sees Rectangle.Empty.
            try
            {
                // Support cross-thread calling to this method
                if (InvokeRequired)
                {
                    // Off the UI thread the method re-enters itself through Invoke and unboxes the
                    // Rectangle result returned by the UI thread.
                    GetScreenBoundsDelegate method = new GetScreenBoundsDelegate(GetScreenBounds);
                    res = (Rectangle)Invoke(method, new object[] { cell });
                }
                else
                {
                    // The cell's rectangle is in control client coordinates; RectangleToScreen
                    // shifts it by the control's screen origin.
                    res = cell.Rectangle;
                    res = RectangleToScreen(res);
                    return res;
                }
            }
            catch (Exception)
            {}
            return res;
        }

        #endregion

        #region Debugging

        internal static void ShowIdentifier(int propertyId)
        {
        }

        #endregion

        /// <summary>
        /// A linear chain of property ids, each mapped to a fixed value or a live control value
        /// such as Enabled, ContainsFocus, Name or the window handle. Ids not listed, and some
        /// event ids that are also checked, return null, which tells UI Automation this provider
        /// has no value for them.
        /// </summary>
        public object GetPropertyValue(int propertyId)
        {
            if (AutomationElementIdentifiers.AcceleratorKeyProperty.Id == propertyId) { return String.Empty; }
            else if (AutomationElementIdentifiers.AccessKeyProperty.Id == propertyId) { return String.Empty; }
            else if (AutomationElementIdentifiers.AsyncContentLoadedEvent.Id == propertyId) { return null; }
            else if (AutomationElementIdentifiers.AutomationFocusChangedEvent.Id == propertyId) { return null; }
            else if (AutomationElementIdentifiers.AutomationIdProperty.Id == propertyId) { return InstanceAutomationID; }
            else if (AutomationElementIdentifiers.AutomationPropertyChangedEvent.Id == propertyId) { return null; }
            else if (AutomationElementIdentifiers.ControlTypeProperty.Id == propertyId) { return ControlType.Custom.Id; }
            else if (AutomationElementIdentifiers.FrameworkIdProperty.Id == propertyId) { return "WinForm"; }
            else if (AutomationElementIdentifiers.HasKeyboardFocusProperty.Id == propertyId) { return ContainsFocus; }
            else if (AutomationElementIdentifiers.HelpTextProperty.Id == propertyId) { return string.Empty; }
            else if (AutomationElementIdentifiers.IsContentElementProperty.Id == propertyId) { return true; }
            else if (AutomationElementIdentifiers.IsControlElementProperty.Id == propertyId) { return true; }
            else if (AutomationElementIdentifiers.IsDockPatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsEnabledProperty.Id == propertyId) { return Enabled; }
            else if (AutomationElementIdentifiers.IsExpandCollapsePatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsGridItemPatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsGridPatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsInvokePatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id == propertyId) { return true; }
            else if (AutomationElementIdentifiers.IsMultipleViewPatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsOffscreenProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsPasswordProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsRequiredForFormProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsScrollItemPatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsScrollPatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsSelectionPatternAvailableProperty.Id == propertyId) { return true; }
            else if (AutomationElementIdentifiers.IsTablePatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsTextPatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsTogglePatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsTransformPatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsValuePatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.IsWindowPatternAvailableProperty.Id == propertyId) { return false; }
            else if (AutomationElementIdentifiers.ItemStatusProperty.Id == propertyId) { return string.Empty; }
            else if (AutomationElementIdentifiers.ItemTypeProperty.Id == propertyId) { return string.Empty; }
            else if (AutomationElementIdentifiers.LabeledByProperty.Id == propertyId) { return null; }
            else if (AutomationElementIdentifiers.LocalizedControlTypeProperty.Id == propertyId) { return OSIsoft.AF.UI.Properties.Resources.UI_Custom; }
            else if (AutomationElementIdentifiers.NameProperty.Id == propertyId) { return Name; }
            else if (AutomationElementIdentifiers.NativeWindowHandleProperty.Id == propertyId) { return SafeWindowHandle(); }
            else if (AutomationElementIdentifiers.OrientationProperty.Id == propertyId) { return OrientationType.None; }
            else if (AutomationElementIdentifiers.ProcessIdProperty.Id == propertyId)
            {
                // Reads the process id directly rather than relying on the host provider, falling
                // back to 0 when no process object comes back.
                Process process = Process.GetCurrentProcess();
                if (process != null) { return process.Id; }
                return 0;
            }

            return null;
        }

        #region Event Notification

        /// <summary>
        /// A pending flag for a deferred focus event. The setter does nothing unless a client has
        /// subscribed and clients are listening, so the flag keeps its old value when nobody is
        /// listening. Setting it true also requests post-processing on the control.
        /// </summary>
        protected bool AutomationFocusChange
        {
            get { return mAutomationFocusChange; }

            set
            {
                if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                mAutomationFocusChange = value;
                if (value)
                {
                    AutomationSetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// True only while a Check method is raising an event; it is reset in a finally block, so
        /// it never stays set after a failed raise.
        /// </summary>
        internal bool RaisingAutomationEvent
        {
            get { return mRaisingAutomationEvent; }
            set { mRaisingAutomationEvent = value; }
        }

        /// <summary>
        /// Raises the focus-changed event if one is pending, or at once when immediate is true. The
        /// pending flag is cleared first, so a raise that fails is not retried on the next check.
        /// </summary>
        private void CheckAutomationFocusChange(bool immediate)
        {
            if (!AutomationFocusChange && !immediate) { return; }
            AutomationFocusChange = false;
            try
            {
                if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                RaisingAutomationEvent = true;
                AutomationEventArgs eventArgs = new AutomationEventArgs(AutomationElementIdentifiers.AutomationFocusChangedEvent);
                AutomationInteropProvider.RaiseAutomationEvent(AutomationElementIdentifiers.AutomationFocusChangedEvent, this, eventArgs);
            }
            catch (Exception)
            { }
            finally
            {
                RaisingAutomationEvent = false;
            }
        }

        /// <summary>
        /// Immediate raises the children-added structure event now. Otherwise the event is queued
        /// through the flag so it goes out on a later check.
        /// </summary>
        internal void IssueAutomationStructureAddChange(bool immediate)
        {
            if (!immediate) { AutomationStructureAddChange = true; }
            else { CheckAutomationStructureAddChange(true); }
        }

        /// <summary>
        /// Same gating as AutomationFocusChange: ignored without a subscribed and listening client,
        /// and setting it true requests post-processing.
        /// </summary>
        protected bool AutomationStructureAddChange
        {
            get { return mAutomationStructureAddChange; }

            set
            {
                if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                mAutomationStructureAddChange = value;
                if (value)
                {
                    AutomationSetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Same queue-or-raise choice as the add variant, for removed children.
        /// </summary>
        internal void IssueAutomationStructureRemoveChange(bool immediate)
        {
            if (!immediate) { AutomationStructureRemoveChange = true; }
            else { CheckAutomationStructureRemoveChange(true); }
        }

        protected bool AutomationStructureRemoveChange
        {
            get { return mAutomationStructureRemoveChange; }
            set
            {
                if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                mAutomationStructureRemoveChange = value;
                if (value)
                {
                    AutomationSetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Raises ChildrenBulkAdded with this control as the source when an add is pending or
        /// immediate is true, clearing the pending flag before any raise is attempted.
        /// </summary>
        private void CheckAutomationStructureAddChange(bool immediate)
        {
            if (!AutomationStructureAddChange && !immediate) { return; }
            AutomationStructureAddChange = false;

            try
            {
                if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                RaisingAutomationEvent = true;
                // Passes a one-element runtime id array along with the bulk change type.
                int[] runtimeID = new int[1];
                StructureChangedEventArgs eventArgs = new StructureChangedEventArgs(StructureChangeType.ChildrenBulkAdded, runtimeID);
                AutomationInteropProvider.RaiseStructureChangedEvent(this, eventArgs);
            }
            catch (Exception)
            { }
            finally
            {
                RaisingAutomationEvent = false;
            }
        }

        /// <summary>
        /// Removal counterpart of the add check, using ChildrenBulkRemoved with the same flag
        /// handling and the same RaisingAutomationEvent guard.
        /// </summary>
        private void CheckAutomationStructureRemoveChange(bool immediate)
        {
            if (!AutomationStructureRemoveChange && !immediate) { return; }
            AutomationStructureRemoveChange = false;

            try
            {
                if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                RaisingAutomationEvent = true;
                int[] runtimeID = new int[1];
                StructureChangedEventArgs eventArgs = new StructureChangedEventArgs(StructureChangeType.ChildrenBulkRemoved, runtimeID);
                AutomationInteropProvider.RaiseStructureChangedEvent(this, eventArgs);
            }
            catch (Exception)
            { }
            finally
            {
                RaisingAutomationEvent = false;
            }
        }

        /// <summary>
        /// Queues or raises the structure-invalidated notification, following the same
        /// immediate-or-flag pattern as the add and remove variants.
        /// </summary>
        internal void IssueAutomationStructureInvalidatedChange(bool immediate)
        {
            if (!immediate) { AutomationStructureInvalidatedChange = true; }
            else { CheckAutomationStructureInvalidatedChange(true); }
        }

        /// <summary>
        /// Pending flag for the invalidated notification, with the same subscription gating and
        /// post-processing request as the other event flags.
        /// </summary>
        protected bool AutomationStructureInvalidatedChange
        {
            get { return mAutomationStructureInvalidatedChange; }
            set
            {
                if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening)
                {
                    return;
                }

                mAutomationStructureInvalidatedChange = value;
                if (value)
                {
                    AutomationSetPostProcessEvent();
                }
            }
        }
        #endregion

        #endregion
    }
}
