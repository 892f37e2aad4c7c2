/*
 * Drives a diagram control that shows a main cell with input, output and undirected port cells,
 * each linking to child element cells. The arrow keys, Home and End move ActiveCell among these
 * groups, and Delete hands the active connection or tag to afMenu. Space, or a click released over
 * a cell, goes through SpacePressed. OnPaint redraws everything and refills mLines with every
 * connecting line's points, so FindActiveLineAtPoint tests clicks against what was last painted.
 * The Pressing and Pressed flags on a cell carry a click from OnMouseDown through OnMouseMove to
 * OnMouseUp.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using System.Drawing.Drawing2D;
using System.Windows.Automation.Provider;


namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Class ConnectionDiagram
    /// </summary>
    internal partial class ConnectionDiagram : AFBaseEventControl, TestConnectionDiagram, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple , ISelectionProvider
    {
        /// <summary>
        /// Gets or sets the new cell location.
        /// </summary>
        /// <value>The new cell location.</value>
        private Point NewCellLocation
        {
            get
            {
                return mNewCellLocation;
            }
            set
            {
                mNewCellLocation = value;
            }
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Load" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {

                // Runs after base.OnLoad; an exception from the CenterMainHorizontally setter is
                // caught and dropped so the rest of loading isn't interrupted.
                CenterMainHorizontally = true;
            }
            catch (Exception)
            {
                ;
            }
        }

        #region Navigation functions
        // this function move the ActiveCell down to another cell in the same cell group
        // if the cell goes past the end of its group it is moved to its first cell
        // in the group and the ActiveCell its incremented to the next group down
        /// <summary>
        /// Moves the down.
        /// </summary>
        private void MoveDown()
        {
            // Down from the main cell steps into the undirected ports; from any other cell it
            // steps within that cell's NavigationParent group. With MoveUp this makes the main
            // cell and the undirected ports one vertical ring: with two undirected ports, Down
            // goes main → U0 → U1 → main, while other groups wrap from their last cell to their
            // first.
            if (ActiveCell != null)
            {
                if (ActiveCell == MainCell)
                {
                    if (Valid(UndirectedPorts))
                    {
                        ActiveCell = UndirectedPorts[0];
                    }
                }
                else
                {
                    // NavigationParent is the group the active cell is navigated within; a cell
                    // with no group is left where it is.
                    DiagramCells cells = ActiveCell.NavigationParent;
                    if (cells != null)
                    {
                        int index = cells.IndexOf(ActiveCell);
                        index++;
                        if (index < cells.Count)
                        {
                            ActiveCell = cells[index];
                        }
                        else
                        {
                            // At the end of a group the index wraps: in a group of three, Down
                            // from index 2 gives index 3, which is not below Count, so the first
                            // cell is chosen. The undirected ports return to the main cell
                            // instead, closing the ring. Equal compares references, so only the
                            // very same collection instance counts as the undirected group.
                            if (!Equal(UndirectedPorts, cells))
                            {
                                ActiveCell = cells[0];
                            }
                            else
                            {
                                ActiveCell = MainCell;
                            }
                        }
                    }
                }
            }
        }

        // this function moves the ActiveCell to the last cell in the current group
        /// <summary>
        /// Moves the end.
        /// </summary>
        private void MoveEnd()
        {
            // End from the main cell jumps to the last undirected port, where Up from the main
            // cell also lands; from another cell it jumps to the last cell of its own group, and
            // nothing changes when that group is null or empty.
            if (ActiveCell != null)
            {
                if (ActiveCell == MainCell)
                {
                    if (Valid(UndirectedPorts))
                    {
                        ActiveCell = UndirectedPorts[UndirectedPorts.Count - 1];
                    }
                }
                else
                {
                    DiagramCells cells = ActiveCell.NavigationParent;
                    if (Valid(cells))
                    {
                        ActiveCell = cells[cells.Count - 1];
                    }
                }
            }
        }
        // This function moved the ActiveCell to the first cell of the current group
        /// <summary>
        /// Moves the home.
        /// </summary>
        private void MoveHome()
        {
            if (ActiveCell != null)
            {
                // Home does nothing on the main cell. For an undirected port it goes to the main
                // cell rather than the group's first cell, treating the main cell as the head of
                // the undirected ring.
                if (ActiveCell != MainCell)
                {
                    DiagramCells cells = ActiveCell.NavigationParent;
                    if (Valid(cells))
                    {
                        if (!Equal(UndirectedPorts, cells))
                        {
                            ActiveCell = cells[0];
                        }
                        else
                        {
                            ActiveCell = MainCell;
                        }
                    }
                }
            }
        }

        // this function moves the ActiveCell to the Next cell by moving the ActiveCell to the
        // next navigation group left of the currently group
        /// <summary>
        /// Moves the left.
        /// </summary>
        private void MoveLeft()
        {
            if (ActiveCell != null)
            {
                // Left from the main cell tries, in order, the first input port, the first output
                // navigation cell and the first output port, stopping at the first non-empty
                // group; with all three empty the main cell stays active.
                if (ActiveCell == MainCell)
                {
                    if (Valid(InputPorts))
                    {
                        ActiveCell = InputPorts[0];
                    }
                    else
                        if (Valid(OutputNavigationCells))
                        {
                            ActiveCell = OutputNavigationCells[0];
                        }
                        else
                            if (Valid(OutputPorts))
                            {
                                ActiveCell = OutputPorts[0];
                            }
                }
                else
                {
                    DiagramCells cells = ActiveCell.NavigationParent;
                    // Repeated Left walks a horizontal ring: main → first input port → that port's
                    // first child → first output navigation cell → its parent output port → main.
                    // An input port with no children skips ahead to the output side, and with
                    // nothing there returns to the main cell.
                    if (Equal(cells, InputPorts))
                    {
                        if (Valid(ActiveCell.Cells))
                        {
                            ActiveCell = ActiveCell.Cells[0];
                        }
                        else
                            if (Valid(OutputNavigationCells))
                            {
                                ActiveCell = OutputNavigationCells[0];
                            }
                            else
                                if (Valid(OutputPorts))
                                {
                                    ActiveCell = OutputPorts[0];
                                }
                                else
                                {
                                    ActiveCell = MainCell;
                                }
                    }
                    else
                        if (Equal(cells, OutputPorts))
                        {
                            ActiveCell = MainCell;
                        }
                        else
                            if (Equal(cells, UndirectedPorts))
                            {
                                if (Valid(InputPorts))
                                {
                                    ActiveCell = InputPorts[0];
                                }
                                else
                                    if (Valid(OutputPorts))
                                    {
                                        ActiveCell = OutputPorts[0];
                                    }
                                    else
                                        if (Valid(ActiveCell.Cells))
                                        {
                                            ActiveCell = ActiveCell.Cells[0];
                                        }
                            }
                            else
                                if (Equal(cells, InputNavigationCells))
                                {
                                    if (Valid(OutputNavigationCells))
                                    {
                                        ActiveCell = OutputNavigationCells[0];
                                    }
                                    else
                                        if (Valid(OutputPorts))
                                        {
                                            ActiveCell = OutputPorts[0];
                                        }
                                        else
                                        {
                                            ActiveCell = MainCell;
                                        }
                                }
                                else
                                    if (Equal(cells, OutputNavigationCells))
                                    {
                                        // Output and undirected navigation cells step back to the
                                        // port they hang from; a cell with no Parent stays active.
                                        if (ActiveCell.Parent != null)
                                        {
                                            ActiveCell = ActiveCell.Parent;
                                        }
                                    }
                                    else
                                        if (Equal(cells, UndirectedNavigationCells))
                                        {
                                            if (ActiveCell.Parent != null)
                                            {
                                                ActiveCell = ActiveCell.Parent;
                                            }
                                        }
                }
            }
        }

        // this function moves the ActiveCell to the Next cell by moving the ActiveCell to the
        // next navigation group right of the current group
        /// <summary>
        /// Moves the right.
        /// </summary>
        private void MoveRight()
        {
            if (ActiveCell != null)
            {
                // Right walks the MoveLeft ring the other way: main → first output port → its
                // first child → first input navigation cell → its parent input port → main. From
                // the main cell the output ports are tried first, then the input navigation cells,
                // then the input ports.
                if (ActiveCell == MainCell)
                {
                    if (Valid(OutputPorts))
                    {
                        ActiveCell = OutputPorts[0];
                    }
                    else
                        if (Valid(InputNavigationCells))
                        {
                            ActiveCell = InputNavigationCells[0];
                        }
                        else
                            if (Valid(InputPorts))
                            {
                                ActiveCell = InputPorts[0];
                            }
                }
                else
                {
                    DiagramCells cells = ActiveCell.NavigationParent;
                    if (Equal(cells, InputPorts))
                    {
                        ActiveCell = MainCell;
                    }
                    else
                        if (Equal(cells, OutputPorts))
                        {
                            if (Valid(ActiveCell.Cells))
                            {
                                ActiveCell = ActiveCell.Cells[0];
                            }
                            else
                                if (Valid(InputNavigationCells))
                                {
                                    ActiveCell = InputNavigationCells[0];
                                }
                                else
                                    if (Valid(InputPorts))
                                    {
                                        ActiveCell = InputPorts[0];
                                    }
                                    else
                                    {
                                        ActiveCell = MainCell;
                                    }
                        }
                        else
                            if (Equal(cells, UndirectedPorts))
                            {
                                // An undirected port goes to its own first child before trying the
                                // output ports and then the input ports.
                                if (Valid(ActiveCell.Cells))
                                {
                                    ActiveCell = ActiveCell.Cells[0];
                                }
                                else
                                    if (Valid(OutputPorts))
                                    {
                                        ActiveCell = OutputPorts[0];
                                    }
                                    else
                                        if (Valid(InputPorts))
                                        {
                                            ActiveCell = InputPorts[0];
                                        }
                            }
                            else
                                if (Equal(cells, InputNavigationCells))
                                {
                                    if (ActiveCell.Parent != null)
                                    {
                                        ActiveCell = ActiveCell.Parent;
                                    }
                                }
                                else
                                    if (Equal(cells, OutputNavigationCells))
                                    {
                                        if (Valid(InputNavigationCells))
                                        {
                                            ActiveCell = InputNavigationCells[0];
                                        }
                                        else
                                            if (Valid(InputPorts))
                                            {
                                                ActiveCell = InputPorts[0];
                                            }
                                            else
                                            {
                                                ActiveCell = MainCell;
                                            }
                                    }
                                    else
                                        if (Equal(cells, UndirectedNavigationCells))
                                        {
                                            // Undirected children try, in order, the output ports,
                                            // the input navigation cells and the input ports, and
                                            // step back to their parent port only when all three
                                            // are empty.
                                            if (Valid(OutputPorts))
                                            {
                                                ActiveCell = OutputPorts[0];
                                            }
                                            else
                                                if (Valid(InputNavigationCells))
                                                {
                                                    ActiveCell = InputNavigationCells[0];
                                                }
                                                else
                                                    if (Valid(InputPorts))
                                                    {
                                                        ActiveCell = InputPorts[0];
                                                    }
                                                    else
                                                        if (ActiveCell.Parent != null)
                                                        {
                                                            ActiveCell = ActiveCell.Parent;
                                                        }
                                        }
                }
            }
        }


        // this function moves the ActiveCell up to another cell in the same cell group
        // if the cell goes before to the start of its group it is moved to its last cell
        // in the group and the ActiveCell its incremented to the next group above
        /// <summary>
        /// Moves the up.
        /// </summary>
        private void MoveUp()
        {
            if (ActiveCell != null)
            {
                // Up walks groups backwards: index 0 wraps to the last cell, except in the
                // undirected group, whose first port returns to the main cell. From the main cell
                // Up lands on the last undirected port, so with ports U0 and U1, Up goes main → U1
                // → U0 → main.
                if (ActiveCell != MainCell)
                {
                    DiagramCells cells = ActiveCell.NavigationParent;
                    if (Valid(cells))
                    {
                        int index = cells.IndexOf(ActiveCell);
                        index--;
                        if (index >= 0)
                        {
                            ActiveCell = cells[index];
                        }
                        else
                        {
                            if (!Equal(UndirectedPorts, cells))
                            {
                                ActiveCell = cells[cells.Count - 1];
                            }
                            else
                            {
                                ActiveCell = MainCell;
                            }
                        }
                    }
                }
                else
                    if (Valid(UndirectedPorts))
                    {
                        ActiveCell = UndirectedPorts[UndirectedPorts.Count - 1];
                    }
            }
        }


        // validates that the connections collection is valid
        /// <summary>
        /// Valids the specified connections.
        /// </summary>
        /// <param name="connections">The connections.</param>
        /// <returns><c>true</c> if [is valid] [the specified connections]; otherwise, <c>false</c>.</returns>
        static private bool Valid(AFCollectionList<AFConnection> connections)
        {
            // A collection counts as valid only when it is non-null and has at least one item,
            // which lets callers index [0] or [Count - 1] straight after the check.
            return connections != null && connections.Count > 0;
        }

        // validates that the ports collection is valid
        /// <summary>
        /// Valids the specified ports.
        /// </summary>
        /// <param name="ports">The ports.</param>
        /// <returns><c>true</c> if [is valid] [the specified ports]; otherwise, <c>false</c>.</returns>
        static private bool Valid(AFNamedCollectionList<AFPort> ports)
        {
            return ports != null && ports.Count > 0;
        }

        // validates that the elements collection is valid
        /// <summary>
        /// Valids the specified elements.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <returns><c>true</c> if [is valid] [the specified elements]; otherwise, <c>false</c>.</returns>
        static private bool Valid(AFNamedCollectionList<AFBaseElement> elements)
        {
            return elements != null && elements.Count > 0;
        }

        // validates that the cells is valid
        /// <summary>
        /// Valids the specified cells.
        /// </summary>
        /// <param name="cells">The cells.</param>
        /// <returns><c>true</c> if [is valid] [the specified cells]; otherwise, <c>false</c>.</returns>
        static private bool Valid(DiagramCells cells)
        {
            // Same rule for diagram cell groups; each navigation branch checks this before
            // indexing.
            return cells != null && cells.Count > 0;
        }

        // used to determine if one object is equal to another 
        /// <summary>
        /// Equals the specified object1.
        /// </summary>
        /// <param name="obj1">The obj1.</param>
        /// <param name="obj2">The obj2.</param>
        /// <returns><c>true</c> if both refer to the same object; otherwise, <c>false</c>.</returns>
        private bool Equal(object obj1, object obj2)
        {
            // Both parameters are typed object, so == here is reference identity even where the
            // argument types define their own equality. Two nulls compare equal, so
            // ProcessDialogKey skips repainting when no cell was active before or after a key.
            return obj1 == obj2;
        }

        // handle the delete key being pressed..
        /// <summary>
        /// Deletes this instance.
        /// </summary>
        private void Delete()
        {
            // Delete prefers the active cell's connection; otherwise it uses the cell's Tag, but
            // never for the main cell, so the displayed element itself isn't offered for deletion
            // from this key. The object and AFModel go to afMenu, which runs its Delete command;
            // with no object or no menu the key only counts as handled.
            if (ActiveCell != null)
            {
                object oTemp = null;
                if (ActiveCell.Connection != null)
                {
                    oTemp = ActiveCell.Connection;
                }
                else
                    if (ActiveCell != MainCell)
                    {
                        oTemp = ActiveCell.Tag;
                    }
               
                if (oTemp != null)
                {
                    if (afMenu != null)
                    {
                        afMenu.AFObject = oTemp;
                        afMenu.AFContext = AFModel;
                        afMenu.PerformClick(this, AFMenu.MenuCommand.Delete);
                    }
                }
            }
        }
        /// <summary>
        /// True only while a keyboard Space press is inside SpacePressed; the finally in
        /// ProcessDialogKey clears it even if SpacePressed throws.
        /// </summary>
        protected bool UserPressedKey
        {
            get
            {
                return mUserPressedKey;
            }
            set
            {
                mUserPressedKey = value;
            }
        }


        /// <summary>
        /// Handling keys here lets the arrows, Home, End, Delete and Space reach the diagram before
        /// WinForms uses them for dialog focus navigation.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            #region Local variables
            // handle the diagram key press
            bool bKeyHandled = true;
            // Navigation and Delete keys clear ActiveConnection; Space and keys the diagram
            // doesn't handle leave it in place.
            bool bRemoveActiveConnection = true;
            #endregion

            #region Process the key press
            // The cell active before the key, compared afterwards to decide whether anything needs
            // repainting and scrolling.
            DiagramCell oCell = ActiveCell;
            switch (keyData)
            {
                case System.Windows.Forms.Keys.Down:
                    MoveDown();
                    break;
                case System.Windows.Forms.Keys.End:
                    MoveEnd();
                    break;
                case System.Windows.Forms.Keys.Home:
                    MoveHome();
                    break;
                case System.Windows.Forms.Keys.Left:
                    MoveLeft();
                    break;
                case System.Windows.Forms.Keys.Right:
                    MoveRight();
                    break;

                case System.Windows.Forms.Keys.Up:
                    MoveUp();
                    break;
                case System.Windows.Forms.Keys.Delete:
                    Delete();
                    break;
                case System.Windows.Forms.Keys.Space:
                    {
                        try
                        {
                            UserPressedKey = true;
                            // SpacePressed receives the current ActiveCell, and UserPressedKey
                            // reads true for the duration of the call.
                            SpacePressed( ActiveCell);
                        }
                        finally
                        {
                            UserPressedKey = false;
                        }
                        bRemoveActiveConnection = false;
                    }
                    break;
                default:
                    {
                        bKeyHandled =  false;
                        bRemoveActiveConnection = false;
                    }
                    break;
            }

            // A handled key with no active cell selects the main cell. If nothing is active and
            // Down is pressed, MoveDown changes nothing, ActiveCell becomes MainCell, and because
            // it differs from the null oCell the cell is repainted and scrolled into view.
            if (bKeyHandled && ActiveCell == null)
            {
                ActiveCell = MainCell;
            }
            // Only a real change repaints the old and new cells, swapping their selection, and
            // scrolls the new one into view.
            if (!Equal(oCell, ActiveCell))
            {
                Invalidate(oCell, ActiveCell);
                EnsureCellVisible(ActiveCell);
            }
            if (!bKeyHandled)
            {
                // Keys the diagram ignores, such as Tab, go to the base class so normal dialog
                // handling still applies.
                bKeyHandled = base.ProcessDialogKey(keyData);
            }
            if( bRemoveActiveConnection )
            {
                // The connection's cells are repainted before the reference is dropped, so the
                // area it covered is redrawn without it.
                if (ActiveConnection != null)
                {
                    Invalidate(ActiveConnection);
                }
                ActiveConnection = null;
            }
            #endregion

            // True tells WinForms the key was consumed.
            return bKeyHandled;

        }

        /// <summary>
        /// Repaints the area spanning both ends of a selected connection. The local Union keeps the
        /// empty starting rectangle from stretching the result to the origin; when neither cell is
        /// present nothing is invalidated.
        /// </summary>
        private void Invalidate(SelectedConnection connection)
        {
            if (connection != null)
            {
                Rectangle rectangle = new Rectangle();
                if (connection.MainCell != null)
                {
                    rectangle = Union(rectangle, connection.MainCell.Rectangle);
                }
                if (connection.ConnectedCell != null)
                {
                    rectangle = Union(rectangle, connection.ConnectedCell.Rectangle);
                }
                if (!rectangle.IsEmpty)
                {
                    Invalidate(rectangle);
                }
            }
        }


        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (vScrollBar.Visible)
            {
                // Wheel deltas come in multiples of 120 per notch, so one notch forward with a
                // three-line setting gives 120 * 3 / 120 = 3 and moves the bar 3 units up; a
                // backward notch gives -3 and moves it down.
                int nDif = (e.Delta * SystemInformation.MouseWheelScrollLines / 120);
                int position = vScrollBar.Value - nDif;
                position = Math.Max(0, position);
                // The highest value a user can reach on a WinForms scrollbar is Maximum -
                // LargeChange + 1; with Maximum 100 and LargeChange 20 the position is capped at
                // 81. The outer Min keeps the cap at Maximum when LargeChange is 0. The vertical
                // bar takes the wheel whenever it is shown, the horizontal bar only when the
                // vertical one is hidden.
                position = Math.Min(Math.Min(vScrollBar.Maximum - vScrollBar.LargeChange + 1,  vScrollBar.Maximum), position);
                vScrollBar.Value = position;
            }
            else
                if (hScrollBar.Visible)
                {
                    int nDif = (e.Delta * SystemInformation.MouseWheelScrollLines / 120);
                    int position = hScrollBar.Value - nDif;
                    position = Math.Max(0, position);
                    position = Math.Min(Math.Min(hScrollBar.Maximum - hScrollBar.LargeChange + 1, hScrollBar.Maximum), position);
                    hScrollBar.Value = position;
                }
            // The base handler runs whether or not a bar scrolled, so MouseWheel subscribers are
            // still raised.
            base.OnMouseWheel(e);
        }

        private void Invalidate(DiagramCell cell)
        {
            // A null cell is ignored.
            if (cell != null)
            {
                Invalidate(cell.Rectangle);
            }
        }

        // this function invalidates the current and previous Active cells
        // provide the new and old cells and this function handles redraws all
        // the possible cells.
        private void Invalidate(DiagramCell lastCell, DiagramCell activeCell)
        {
            try
            {
                // The same cell on both sides only needs its own repaint; its selection is left as
                // it is.
                if (Equal(lastCell, activeCell))
                {
                    Invalidate(activeCell);
                }
                else
                {
                    // combine all the rectangle of this cell and them tell the system to update the rectangle
                    Rectangle rect = new Rectangle();

                    // don't select the last cell if they are the same
                    if (lastCell != null)
                    {
                        // invalidate the last cell
                        // make it unselected
                        SetSelection(lastCell, false);
                        // The region spanning the cell and its parent is repainted as well,
                        // covering the area between a child cell and its parent where their
                        // connecting line is drawn.
                        rect = Union(lastCell.Rectangle, rect);
                        DiagramCell parentCell = lastCell.Parent;
                        if (parentCell != null)
                        {
                            rect = Union(Union(parentCell.Rectangle, lastCell.Rectangle), rect);
                        }
                    }

                    // select the active cell also
                    if (activeCell != null)
                    {
                        // invalidate the active cell
                        // make it selected
                        SetSelection(activeCell, true);
                        rect = Union(activeCell.Rectangle, rect);
                        DiagramCell parentCell = activeCell.Parent;
                        if (parentCell != null)
                        {
                            rect = Union(Union(parentCell.Rectangle, activeCell.Rectangle), rect);
                        }
                    }

                    // Nothing is invalidated when neither cell exists; any exception while
                    // changing selection or invalidating is caught so it doesn't escape into the
                    // key or mouse handler.
                    if (!rect.IsEmpty)
                    {
                        Invalidate(rect);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        // this function allows testing of the interface
        private void TestInterface()
        {
        }

        #region
        /// <summary>
        /// Returns the element cell whose connecting line contains the point, using the lines
        /// recorded during the last paint; before any paint, or with no lines, it returns null.
        /// Keys are copied into a list first and the first hit in enumeration order wins, so
        /// overlapping lines resolve to whichever comes first.
        /// </summary>
        protected DiagramCell FindActiveLineAtPoint(Point point)
        {
            DiagramCell oFoundCell = null;
            if (mLines != null && mLines.Count > 0)
            {
                System.Collections.Generic.List<Point[]> keys = new System.Collections.Generic.List<Point[]>(mLines.Keys);

                if (keys != null)
                {
                    foreach (Point[] line in keys)
                    {
                        if (PointInObject(point, line))
                        {
                            oFoundCell = mLines[line];
                            break;
                        }
                    }
                }
            }

            return oFoundCell;
        }
        #endregion
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Presses in the corner square between the two scrollbars change nothing here, though
            // the base handler still runs.
            if (!ScrollBarIntersection.Contains(e.X, e.Y))
            {
                if (ActiveConnection != null)
                {
                    Invalidate(ActiveConnection);
                }
                ActiveConnection = null;
                // While NewMainCell is set, a click only clears ActiveConnection; the active cell
                // is left alone.
                if (NewMainCell == null)
                {
                    DiagramCell oLastCell = ActiveCell;
                    // mark the current cell as not selected
                    ActiveCell = null;
                    // Hit testing goes main cell first, then other cells through FindCellAtPoint,
                    // then lines; a click outside the main cell also clears its Selected flag and
                    // repaints it.
                    if (MainCell != null)
                    {
                        if (MainCell.Rectangle.Contains(e.Location))
                        {
                            ActiveCell = MainCell;
                        }
                        else
                        {
                            MainCell.Selected = false;
                            Invalidate(MainCell);
                        }
                    }

                    bool bLineInDiagram = false;

                    // don't allow the element to be marked again if it is already marked
                    if (ActiveCell == null)
                    {
                        ActiveCell = FindCellAtPoint(e.Location);
                        if (ActiveCell == null)
                        {
                            ActiveCell = FindActiveLineAtPoint(e.Location);
                            // A line hit makes the element cell at the far end of that line active
                            // without pressing it.
                            bLineInDiagram = (ActiveCell != null);
                        }
                    }
                    // get the information to mark this cell as the active cell
                    if (ActiveCell != null)
                    {
                        // reset anything that needs to be reset
                        ActiveCell.Pressing = false;
                        ActiveCell.Pressed = false;
                        if (!bLineInDiagram)
                        {
                            // allow for the cells to be selected
                            // make the point relative to the cell we have
                            bool bPointIn = ActiveCell.Rectangle.Contains(e.Location);
                            // If the found cell's rectangle doesn't hold the point, the line under
                            // the point is tried instead, and that result is neither selected nor
                            // pressed.
                            if (!bPointIn)
                            {
                                ActiveCell = FindActiveLineAtPoint(e.Location);
                                bLineInDiagram = (ActiveCell != null);
                            }

                            if (bPointIn)
                            {
                                SetSelection(ActiveCell, true);
                                // Only a left-button press on a tagged cell other than the main
                                // cell starts a press, and OnMouseUp acts on it only if the
                                // pointer is still over the cell. The main cell is selected but
                                // never pressed, so clicking it never reaches SpacePressed; the
                                // Space key does.
                                if (ActiveCell != MainCell)
                                {
                                    if (IsLeftButton(e.Button))
                                    {
                                        if (ActiveCell.Tag != null)
                                        {
                                            ActiveCell.Pressed = true;
                                            ActiveCell.Pressing = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Deselects and repaints the previously active cell and selects and repaints
                    // the new one, or just repaints when they are the same.
                    Invalidate(oLastCell, ActiveCell);
                }
            }

            // Let the base class process it since we only want to be notified of key up events..
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Pressed follows whether the pointer is over the cell being pressed, so leaving the
            // cell during a drag clears it and returning sets it again; the cell's rectangle is
            // repainted on every move while the press lasts.
            if (NewMainCell == null)
            {
                Rectangle rect = new Rectangle();
                // if the mouse has moved from the current cell then mark the cell as not selected..
                if (ActiveCell != null)
                {
                    if (ActiveCell.Pressing)
                    {
                        rect = ActiveCell.Rectangle;
                        ActiveCell.Pressed = ActiveCell.Rectangle.Contains(e.Location);
                    }
                }
                if (!rect.IsEmpty)
                {
                    Invalidate(rect);
                }
            }
            // Let the base class process it since we only want to be notified of key up events..
            base.OnMouseMove(e);
        }
        #region

        /// <summary>
        /// Entry point for UI Automation clients, which may call from any thread. Off the UI thread
        /// the call is re-run through a synchronous Invoke, or dropped if the window handle doesn't
        /// exist yet. On the UI thread the cell is checked against the current collections before
        /// SpacePressed runs, so a cell no longer present is ignored.
        /// </summary>
        internal void AutomationSpacedPressed(DiagramCell cell)
        {
            if (InvokeRequired)
            {

                // Call on main thread
                if (IsHandleCreated)
                {
                    Invoke(new MethodInvoker(delegate
                    {
                        AutomationSpacedPressed(cell);
                    }));
                }
            }
            else
            {
                if (IsStillValidAutomationCell(cell))
                {
                    SpacePressed(cell);
                }
            }
        }

        /// <summary>
        /// A cell is valid only if it sits in the collection matching its kind: port cells are
        /// looked up in InputPorts, OutputPorts or UndirectedPorts by their direction flag, element
        /// cells in InputElements, OutputElements or UndirectedElements by the same flags. Null
        /// cells, null or empty collections and cells with none of the three flags give false.
        /// </summary>
        private bool IsStillValidAutomationCell(DiagramCell cell)
        {
            if (cell == null)
            {
                return false;
            }
            if (!cell.IsAnElement)
            {
                if (cell.IsInputPort)
                {
                    if (InputPorts != null)
                    {
                        if (InputPorts.Count > 0)
                        {
                            return InputPorts.Contains(cell);
                        }
                    }
                    return false;
                }
                else
                if (cell.IsOutputPort)
                {
                    if (OutputPorts != null)
                    {
                        if (OutputPorts.Count > 0)
                        {
                            return OutputPorts.Contains(cell);
                        }
                    }
                    return false;
                }
                else
                if (cell.IsUndirectedPort)
                {
                    if (UndirectedPorts != null)
                    {
                        if (UndirectedPorts.Count > 0)
                        {
                            return UndirectedPorts.Contains(cell);
                        }
                    }
                    return false;
                }
            }
            else
            {
                if (cell.IsInputPort)
                {
                    if (InputElements != null)
                    {
                        if (InputElements.Count > 0)
                        {
                            return InputElements.Contains(cell);
                        }
                    }
                    return false;
                }
                else
                if (cell.IsOutputPort)
                {
                    if (OutputElements != null)
                    {
                        if (OutputElements.Count > 0)
                        {
                            return OutputElements.Contains(cell);
                        }
                    }
                    return false;
                }
                else
                if (cell.IsUndirectedPort)
                {
                    if (UndirectedElements != null)
                    {
                        if (UndirectedElements.Count > 0)
                        {
                            return UndirectedElements.Contains(cell);
                        }
                    }
                    return false;
                }

            }
            return false;
        }
        #endregion
        /// <summary>
        /// Element cells go to ResetMainElement. Port cells open ShowConnections unless the diagram
        /// is ReadOnly, in which case nothing happens, and the main cell shows the properties of
        /// its Tag.
        /// </summary>
        private void SpacePressed(DiagramCell cell)
        {
            if (cell == null)
            {
                return;
            }
            if (cell != null)
            {
                if (cell.IsAnElement)
                {
                    ResetMainElement(cell);
                }
                else
                {
                    if (cell != MainCell)
                    {
                        if (!ReadOnly)
                        {
                            ShowConnections(cell, null);
                        }
                    }
                    else
                    {
                        ShowProperties(cell.Tag);
                    }
                }
            }
        }
        /// <summary>
        /// Completes a click: the action fires only when the button is released while Pressed is
        /// still set and the cell has a Tag. Both flags are cleared and the cell repainted whatever
        /// the outcome, so a drag that ends off the cell just cancels.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (NewMainCell == null)
            {
                Rectangle rect = new Rectangle();
              
                if (ActiveCell != null)
                {
                    if (ActiveCell.Pressed)
                    {
                        if (ActiveCell.Tag != null)
                        {
                            SpacePressed(ActiveCell);
                        }
                    }
                    rect = ActiveCell.Rectangle;
                    ActiveCell.Pressed = false;
                    ActiveCell.Pressing = false;
                }

                if (!rect.IsEmpty)
                {
                    Invalidate(rect);
                }
            }
            // Let the base class process it since we only want to be notified of key up events..
            base.OnMouseUp(e);
        }


        /// <summary>
        /// The cap end used when DrawActiveLine draws ActiveLine; set together with it.
        /// </summary>
        private LineCapLocation ActiveCapLocation
        {
            get
            {
                return mActiveCapLocation;
            }
            set
            {
                mActiveCapLocation = value;
            }
        }

        // gets or sets the active line marked
        private Point[] ActiveLine
        {
            get
            {
                return mActiveLine;
            }
            set
            {
                mActiveLine = value;
            }
        }

        /// <summary>
        /// Arrow cap that DrawLine attaches to whichever end capLocation names.
        /// </summary>
        private AdjustableArrowCap AdjustableArrowCap
        {
            get
            {
                return mAdjustableArrowCap;
            }
            set
            {
                mAdjustableArrowCap = value;
            }
        }

        /// <summary>
        /// Records a drawn line for hit testing. Point[] keys compare by reference, so equal
        /// geometry drawn twice makes two entries, while adding the same array twice would make
        /// Dictionary.Add throw; each GetLinePoints call returns a new array. Null lines or cells
        /// are not recorded.
        /// </summary>
        private void AddLine(Point[] line, DiagramCell cell)
        {
            if (line == null || cell == null)
            {
                return;
            }
            if (mLines == null)
            {
                mLines = new System.Collections.Generic.Dictionary<Point[], DiagramCell>();
            }
            mLines.Add(line, cell);
        }

        // this function draws the passed line onto the graphics object
        // does not draw anything along the line..
        private void DrawLine(Graphics g, Point[] points, Pen pen, LineCapLocation capLocation)
        {
            // DrawLines needs at least two points, so shorter arrays are skipped.
            if (g == null || points == null || points.Length < 2)
            {
                return;
            }
            pen.Alignment = PenAlignment.Center;
            // The pen is shared across calls and keeps whatever caps were last set, so every
            // branch assigns both ends and each line's caps are set afresh.
            if (capLocation == LineCapLocation.End)
            {
                pen.CustomEndCap = AdjustableArrowCap;
                pen.StartCap = LineCap.NoAnchor;

            }
            else if (capLocation == LineCapLocation.Start)
            {
                pen.CustomStartCap = AdjustableArrowCap;
                pen.EndCap = LineCap.NoAnchor;
            }
            else
            {
                pen.EndCap = LineCap.NoAnchor;
                pen.StartCap = LineCap.NoAnchor;
            }
            g.DrawLines(pen, points);

        }

        // This function calculates all the points that are needed to create a line that can be clicked for every scenario verticlly, horizontal and angular.
        private Point[] GetLinePoints(Point start, Point end, bool bStartHorizontal, bool bEndHorizontal, LineCapLocation capLocation)
        {
            // Builds the polyline for a connection. With both ends horizontal it makes four points
            // with a kEndAdder-long horizontal stub at each end; otherwise three points with one
            // stub, so the segment that carries the arrow is horizontal.
            int nCnt = (bStartHorizontal && bEndHorizontal) ? 4 : 3;
            Point[] pts = new Point[nCnt];

            int nIndex = 0;

            // start
            pts[nIndex] = start;
            nIndex++;

            int nXAdder = kEndAdder;

            // middle
            if (bStartHorizontal && bEndHorizontal)
            {
                int nPtX = nXAdder;
                int nEndX = nXAdder;

                // Stub directions by cap: End puts the start stub kEndAdder right of start and the
                // end stub kEndAdder left of end; Start reverses both; None puts both stubs to the
                // left. With End, start (200,40) and end (60,90) give (200,40),
                // (200+kEndAdder,40), (60-kEndAdder,90), (60,90).
                if (capLocation == LineCapLocation.End)
                {
                    nEndX = -nEndX;
                }
                else
                    if (capLocation == LineCapLocation.Start)
                    {
                        nPtX = -nPtX;
                    }
                    else
                    {
                        nPtX = -nPtX;
                        nEndX = -nEndX;
                    }
                pts[nIndex] = new Point(start.X + nPtX, start.Y);
                nIndex++;

                pts[nIndex] = new Point(end.X + nEndX, end.Y);
                nIndex++;

            }
            else
            {
                if (bEndHorizontal)
                {
                    // Port lines from DrawCells take this path. An output port at (150,30) linked
                    // to an element at (300,60) gives (150,30), (300-kEndAdder,60), (300,60), so
                    // the arrow enters the element horizontally. With a Start cap, as on input
                    // ports, the stub sits kEndAdder left of the start point instead, so the
                    // segment at the port end is horizontal.
                    if (capLocation != LineCapLocation.Start)
                    {
                        pts[nIndex] = new Point(end.X - nXAdder, end.Y);
                    }
                    else
                    {
                        pts[nIndex] = new Point(start.X - nXAdder, start.Y);
                    }
                    nIndex++;
                }
            }

            // end
            pts[nIndex] = end;

            return pts;
        }

        // this function uses the start and stop point passed to it to compatue line locations that can 
        // be used to create a line in any direction so that the start and end point will work for 
        // determining clicks on the line
        private void DrawLine(Graphics g, Point start, Point end, bool bEndHorizontal, bool bDrawActiveCell, LineCapLocation capLocation)
        {
            if (g == null)
            {
                return;
            }
            Point[] pts = GetLinePoints(start, end, bDrawActiveCell, bEndHorizontal, capLocation);

            if (pts != null && pts.Length >= 2)
            {
                if (bDrawActiveCell)
                {
                    ActiveLine = pts;
                    ActiveCapLocation = capLocation;
                    DrawActiveLine(g);

                }
                else
                {
                    DrawLine(g, pts, LinePen, capLocation);
                }

            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // The whole control repaints on focus change because OnPaint draws the focus rectangle
            // only while Focused.
            base.OnGotFocus(e);
            this.Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.Invalidate();
        }

        private Point GetLocation(DiagramCell cell, ConnectorLocation connectorLocation)
        {
            // A null cell, or a location the switch doesn't handle, yields (0,0).
            Point pt = new Point();
            if (cell == null)
            {
                return pt;
            }

            // make the line start right in the middle of the left side
            switch (connectorLocation)
            {
                case ConnectorLocation.LeftCenter:
                    pt = cell.LeftCenter;
                    break;
                case ConnectorLocation.RightCenter:
                    pt = cell.RightCenter;
                    break;
                case ConnectorLocation.TopMiddle:
                    pt = cell.TopMiddle;
                    break;
                case ConnectorLocation.BottomMiddle:
                    pt = cell.BottomMiddle;
                    break;
            }

            return pt;
        }

        // this function draws the cells passed to it
        // cellLocation: where on the cell the line will start
        // elementLocation: where on the elements the line will end
        private void DrawCells(Graphics g, DiagramCells cells, ConnectorLocation cellLocation, ConnectorLocation elementLocation, LineCapLocation capLocation)
        {
            // Draws each port with lines to its element cells, recording each line in mLines for
            // click hit testing. The active element's line is held back and drawn with
            // ActiveLinePen after its siblings so it lies on top; each element button is drawn
            // after its line so the box covers the line's end, and the port button last so it
            // covers the line starts.
            if (g == null || cells == null)
            {
                return;
            }

            // loop over the list of cells|ports
            foreach (DiagramCell cell in cells)
            {
                if (cell == null)
                {
                    continue;
                }

                Point p = GetLocation(cell, cellLocation);


                if (cell.Cells == null)
                {
                    // there are no cells to draw to? continue to the next cell
                    continue;
                }

                // if the cell has connections then
                // create a line from the cell connector to each element connected to that cell
                Point[] keyPoints = null;  // the key line is for the active line
                LineCapLocation keyLineCapLocation = LineCapLocation.None;
                foreach (DiagramCell elementCell in cell.Cells)
                {
                    if (elementCell == null)
                    {
                        continue;
                    }

                    // Only one cell is active at a time, so each port has at most one held-back
                    // key line.
                    bool bIsActiveCell = (ActiveCell == elementCell);
                    if (NewMainCell == null || NewMainCell == elementCell)
                    {
                        if (!bIsActiveCell)
                        {
                            // if it isn't the active cell then draw the cell 
                            Point[] lineToDraw = GetLinePoints(p, GetLocation(elementCell, elementLocation), false, true, capLocation);
                            if (lineToDraw != null)
                            {
                                DrawLine(g, lineToDraw, LinePen, capLocation);
                                AddLine(lineToDraw, elementCell);
                            }

                        }
                        else
                        {
                            keyPoints = GetLinePoints(p, GetLocation(elementCell, elementLocation), false, true, capLocation);
                            if (keyPoints != null)
                            {
                                AddLine(keyPoints, elementCell);
                            }
                            // store the offset to draw the active cell class
                            keyLineCapLocation = capLocation;
                        }

                        // after drawing the cell, draw it's children
                        DrawButton(g, elementCell, Font);
                    }
                }

                // draw the line for active element
                if (keyPoints != null)
                {
                    DrawLine(g, keyPoints, ActiveLinePen, keyLineCapLocation);
                }

                DrawButton(g, cell, Font);
            }
        }
        /// <summary>
        /// The caption is AFBaseElement's name, or empty with no base element. The button is drawn
        /// pushed while the main cell is Pressed; state 0 is ButtonState.Normal.
        /// </summary>
        private void DrawMainCell(Graphics g)
        {
            if (g == null || MainCell == null)
            {
                return;
            }

            string sDisplayName = string.Empty;
            if (AFBaseElement != null)
            {
                sDisplayName = AFBaseElement.Name;
            }

            ButtonState state = 0;
            if (MainCell.Pressed)
            {
                state |= ButtonState.Pushed;
            }
            DrawButton(g, MainCell.Rectangle, MainCell.Selected, state, sDisplayName, Font, MainCell.ShowParentChildImage);
        }

        private Rectangle GetFocusRectangle()
        {
            // Visible scrollbars are subtracted so the focus rectangle isn't drawn under them: a
            // 400×300 display with a 17-pixel vertical bar gives a 383×300 rectangle at the same
            // top-left.
            Rectangle displayRect = DisplayRectangle;
            int nWidth = displayRect.Width;
            if (vScrollBar.Visible)
            {
                nWidth -= vScrollBar.Width;
            }
            int nHeight = displayRect.Height;
            if (hScrollBar.Visible)
            {
                nHeight -= hScrollBar.Height;
            }

            return new Rectangle(displayRect.Left, displayRect.Top, nWidth, nHeight);
        }


        /// <summary>
        /// DrawLine sets caps on this pen, so it keeps the caps of the last line drawn with it.
        /// </summary>
        private Pen LinePen
        {
            get
            {
                return mLinePen;
            }
        }

        private Pen ActiveLinePen
        {
            get
            {
                return mActiveLinePen;
            }
        }        

        /// <summary>
        /// Draws nothing until DrawLine has stored an ActiveLine during the current paint.
        /// </summary>
        private void DrawActiveLine(Graphics g)
        {
            if (g != null)
            {
                if (ActiveLine != null)
                {
                    DrawLine(g, ActiveLine, ActiveLinePen, ActiveCapLocation);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // With DisablePaint set nothing is drawn and mLines keeps the previous paint's lines.
            if (DisablePaint)
            {
                return;
            }
            // create a collection to store the lines for mouse clicks
            if (mLines == null)
            {
                mLines = new System.Collections.Generic.Dictionary<Point[], DiagramCell>();
            }
            else
            {
                mLines.Clear();
            }
            base.OnPaint(e);

            ActiveLine = null;
            Brush backgroundBrush = null;
            try
            {
                backgroundBrush = new SolidBrush(BackColor);
                // Only the clip rectangle is cleared, since only that area is redrawn on screen.
                e.Graphics.FillRectangle(backgroundBrush, e.ClipRectangle);

                // want anti aliasing
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

                // draw the main element
                if (MainCell != null)
                {
                    // The main cell is drawn only when it has a Tag.
                    if (MainCell.Tag != null)
                    {
                        DrawMainCell(e.Graphics);
                    }
                }

                // Normally all three port groups are drawn with their fixed connector and cap
                // pairs. While NewMainCell is set, only that cell and one active-style line from
                // it to the main cell are drawn. Connectors follow its direction: output and input
                // cells use their own pairs, any other cell runs from its left centre to the main
                // cell's undirected location.
                if (NewMainCell == null)
                {
                    // draw the input ports
                    DrawCells(e.Graphics, InputPorts, InputPortLocation, InputElementsLocation, InputLineCapLocation);

                    // draw the out ports
                    DrawCells(e.Graphics, OutputPorts, OutputPortLocation, OutputElementsLocation, OuputLineCapLocation);

                    // draw the bidirectional ports
                    DrawCells(e.Graphics, UndirectedPorts, UndirectedPortLocation, UndirectedElementsLocation, UndirectedLineCapLocation);
                }
                // draw the new element?
                else
                {
                    Point start;
                    Point end;
                    LineCapLocation capLocation = UndirectedLineCapLocation;
                    if (NewMainCell.IsOutputPort)
                    {
                        start = GetLocation(NewMainCell, OutputPortLocation);
                        end = GetLocation(MainCell, OutputElementsLocation);
                        capLocation = OuputLineCapLocation;
                    }
                    else if (NewMainCell.IsInputPort)
                    {
                        start = GetLocation(NewMainCell, InputPortLocation);
                        end = GetLocation(MainCell, InputElementsLocation);
                        capLocation = InputLineCapLocation;
                    }
                    else
                    {
                        start = GetLocation(NewMainCell, ConnectorLocation.LeftCenter);
                        end = GetLocation(MainCell, UndirectedElementsLocation);
                        capLocation = UndirectedLineCapLocation;
                    }
                    DrawLine(e.Graphics, start, end, true, true, capLocation);

                    DrawButton(e.Graphics, NewMainCell, Font);
                }




                // The focus rectangle is drawn only while focused, which is why focus changes
                // invalidate the control.
                if (Focused)
                {
                    Rectangle focusRectangle = GetFocusRectangle();
                    ControlPaint.DrawFocusRectangle(e.Graphics, focusRectangle);
                }


                Rectangle intersection = ScrollBarIntersection;
                // The corner square between the scrollbars is filled with the background colour.
                if (!intersection.IsEmpty)
                {
                    e.Graphics.FillRectangle(backgroundBrush, intersection);
                }
            }
            finally
            {
                // The brush is disposed even if drawing throws.
                if (backgroundBrush != null)
                {
                    backgroundBrush.Dispose();
                    backgroundBrush = null;
                }
            }

        }

        /// <summary>
        /// Input lines carry the arrow at their start, the port end; output lines at their end, the
        /// element end; undirected lines have none.
        /// </summary>
        private static LineCapLocation InputLineCapLocation
        {
            get
            {
                return LineCapLocation.Start;
            }
        }

        private static LineCapLocation OuputLineCapLocation
        {
            get
            {
                return LineCapLocation.End;
            }
        }

        private static LineCapLocation UndirectedLineCapLocation
        {
            get
            {
                return LineCapLocation.None;
            }
        }

        /// <summary>
        /// Connector pairs: input ports join at their left centre to the element's right centre,
        /// output ports at their right centre to the element's left centre, undirected ports at
        /// their bottom middle to the element's left centre.
        /// </summary>
        private static ConnectorLocation InputPortLocation
        {
            get
            {
                return ConnectorLocation.LeftCenter;
            }
        }

        private ConnectorLocation InputElementsLocation
        {
            get
            {
                return ConnectorLocation.RightCenter;
            }
        }

        private static ConnectorLocation OutputPortLocation
        {
            get
            {
                return ConnectorLocation.RightCenter;
            }
        }

        private static ConnectorLocation OutputElementsLocation
        {
            get
            {
                return ConnectorLocation.LeftCenter;
            }
        }

        private static ConnectorLocation UndirectedPortLocation
        {
            get
            {
                return ConnectorLocation.BottomMiddle;
            }
        }

        private ConnectorLocation UndirectedElementsLocation
        {
            get
            {
                return ConnectorLocation.LeftCenter;
            }
        }

        /// <summary>
        /// Shifts every non-null cell in one group; a null group is skipped.
        /// </summary>
        private void OffsetCells(DiagramCells cells, int x, int y)
        {
            if (cells == null)
            {
                return;
            }
            foreach (DiagramCell cell in cells)
            {
                if (cell != null)
                {
                    cell.Offset(x, y, true);
                }
            }
        }

        /// <summary>
        /// Moves the three port groups together; MainCell is not moved here.
        /// </summary>
        private void OffsetCells(int x, int y)
        {
            OffsetCells(InputPorts, x, y);
            OffsetCells(OutputPorts, x, y);
            OffsetCells(UndirectedPorts, x, y);
        }

        /// <summary>
        /// Bounding box of a group, seeded with the first non-null cell's rectangle; null or empty
        /// groups give an empty rectangle.
        /// </summary>
        private Rectangle CellsRectangle(DiagramCells cells)
        {
            Rectangle rect = new Rectangle();
            if( cells != null)
            {
                if (cells.Count > 0)
                {
                    foreach (DiagramCell cell in cells)
                    {
                        if (cell != null)
                        {
                            if (!rect.IsEmpty)
                            {
                                rect = Union(rect, cell.Rectangle);
                            }
                            else
                            {
                                rect = cell.Rectangle;
                            }
                        }
                    }
                }
            }
                
            return rect;
        }

        /// <summary>
        /// Like Rectangle.Union, but an empty rectangle is ignored rather than pulled in at the
        /// origin. Rectangle.Union of (0,0,0,0) and (10,10,5,5) is (0,0,15,15); this returns
        /// (10,10,5,5). Rectangle.IsEmpty is true only when X, Y, Width and Height are all zero, so
        /// a zero-size rectangle elsewhere still takes part.
        /// </summary>
        static private Rectangle Union(Rectangle rect1, Rectangle rect2)
        {
            if (rect1.IsEmpty && !rect2.IsEmpty)
            {
                return rect2;
            }
            if ((!rect1.IsEmpty) && (rect2.IsEmpty))
            {
                return rect1;
            }
            if ((rect1.IsEmpty) && (rect2.IsEmpty))
            {
                return rect1;
            }

            return Rectangle.Union(rect1, rect2);
        }
        /// <summary>
        /// Bounding box of the main cell and all port cells; element cells are not added, and with
        /// no MainCell the result is empty even when ports exist.
        /// </summary>
        private Rectangle GetMainCellRectangle()
        {
            Rectangle rectangle = new Rectangle();
            if (MainCell != null)
            {
                rectangle = MainCell.Rectangle;
                rectangle = Union(rectangle, CellsRectangle(InputPorts));
                rectangle = Union(rectangle, CellsRectangle(OutputPorts));
                rectangle = Union(rectangle, CellsRectangle(UndirectedPorts));
            }
            return rectangle;

        }
    }
}
