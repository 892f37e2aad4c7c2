using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
    internal partial class ConnectionDiagram : AFBaseEventControl, TestConnectionDiagram,
        System.Windows.Automation.Provider.IRawElementProviderFragmentRoot,
        System.Windows.Automation.Provider.IRawElementProviderFragment,
        System.Windows.Automation.Provider.IRawElementProviderSimple,
        System.Windows.Automation.Provider.ISelectionProvider
    {

        #region Private Methods
        /// <summary>
        /// Repositions the input cells.
        /// </summary>
        private void RepositionInput()
        {
            // Stacks the input port cells down from the main element's top plus one line of text
            // height, 5 pixels apart. Each port's linked cells are stacked on their own track.
            // With no input ports nothing moves and the navigation cells are left alone.
            if (InputPorts == null || InputPorts.Count <= 0) { return; }

            int ptY = this.MainElementLocation.Y + MinimumTextSize.Height;
            int portOffset = 5;
            foreach (DiagramCell inputCell in InputPorts)
            {
                if (inputCell.Cells != null)
                {
                    // The linked cells are stacked from portOffset, not from ptY. Each port's
                    // group starts 5 pixels below the bottom of the group before it, so the groups
                    // never overlap whatever the port heights are.
                    int minY = UpdateCellsVerticalLocation(inputCell.Cells, portOffset);
                    portOffset = minY + 5;
                }
                // Keyboard navigation among the input ports walks this list, so each cell must
                // point back to it before AddNavigationCells runs.
                inputCell.NavigationParent = InputPorts;
                inputCell.UpdateYPosition(ptY);

                // For example, with the main element drawn at Y 100, text height 15 and cells 20
                // high, the ports land at 115, 140 and 165.
                ptY += 5 + inputCell.Height;
            }
            // This runs after the loop so the navigation cells are built from positions already
            // updated in this pass.
            AddNavigationCells(InputNavigationCells, InputPorts);
        }

        /// <summary>
        /// Repositions the output cells.
        /// </summary>
        private void RepositionOutput()
        {
            // Mirrors RepositionInput for the output side: ports are stacked from the main
            // element's top, and linked cells on their own track from offset 5.
            if (OutputPorts == null || OutputPorts.Count <= 0) { return; }

            int ptY = this.MainElementLocation.Y + MinimumTextSize.Height;
            int portOffset = 5;
            foreach (DiagramCell outputCell in OutputPorts)
            {
                if (outputCell.Cells != null)
                {
                    // The next output group starts 5 pixels below the bottom of this group's last
                    // linked cell.
                    int minY = UpdateCellsVerticalLocation(outputCell.Cells, portOffset);
                    portOffset = minY + 5;
                }

                outputCell.NavigationParent = OutputPorts;
                outputCell.UpdateYPosition(ptY);

                ptY += 5 + outputCell.Height;
            }
            AddNavigationCells(OutputNavigationCells, OutputPorts);
        }

        /// <summary>
        /// Undirected ports sit below the main element, not beside it. Each port is followed
        /// directly by its linked cells in one shared column, so the next port starts below those
        /// cells.
        /// </summary>
        private void RepositionUndirected()
        {
            if (UndirectedPorts == null || UndirectedPorts.Count <= 0) { return; }

            // One pixel below MainElementBottom, which is the last pixel row of the main element,
            // so the first port does not overlap its border.
            int ptY = this.MainElementBottom + 1;
            foreach (DiagramCell cell in UndirectedPorts)
            {
                cell.UpdateYPosition(ptY);
                ptY += 5 + cell.Height;

                if (cell.Cells != null)
                {
                    // ptY moves on from the bottom of this port's linked cells, so the next port
                    // is placed after them rather than after the port alone.
                    ptY = UpdateCellsVerticalLocation(cell.Cells, ptY) + 5;
                }
                cell.NavigationParent = UndirectedPorts;
            }
            AddNavigationCells(UndirectedNavigationCells, UndirectedPorts);
        }

        /// <summary>
        /// Builds the ports.
        /// </summary>
        /// <param name="inPorts">The in ports.</param>
        /// <param name="outPorts">The out ports.</param>
        /// <param name="cells">The cells.</param>
        /// <param name="location">The location.</param>
        private void BuildPorts(AFNamedCollectionList<AFPort> inPorts, AFNamedCollectionList<AFPort> outPorts, DiagramCells cells, Point location)
        {
            // Both lists must be non-empty, because each cell pairs one input port with one output
            // port. If either list is empty no cells are built.
            if (inPorts == null || inPorts.Count <= 0) { return; }
            if (outPorts == null || outPorts.Count <= 0) { return; }
            if (cells == null) { return; }

            int oldY = location.Y;
            int index = 0;

            // Builds one cell for every non-null input port paired with every output port, so 2
            // input ports and 3 output ports give up to 6 cells.
            foreach (var inPort in inPorts)
            {
                if (inPort != null)
                {
                    int numChildren = outPorts.Count;
                    for (int x = 0; x < numChildren; x++)
                    {
                        var outPort = outPorts[x];
                        // Every cell of one input port gets the same location; x is passed so
                        // CreateCell can tell the pairings apart.
                        var cell = CreateCell(location, x, outPort, inPort, true);
                        if (cell != null)
                        {
                            cells.Add(cell);
                        }
                    }
                    index += numChildren;
                    // Moves the next input port's block below all blocks built so far. For
                    // example, with CellHeight 20 and 3 output ports, the second block starts at
                    // oldY + 75 and the third at oldY + 150.
                    location.Y = oldY + (index * (5 + this.CellHeight));
                }
            }
        }

        /// <summary>
        /// Builds the connections for each port and initializes the ToolTip for these connections.
        ///
        /// Connections added in this method do not go through the AddXXXConnection() method and avoid hitting
        /// the NewPortAdded() method or port point check that method does. This is because the original connections
        /// are created off the detailed display which did not update the port point count.
        /// </summary>
        private void BuildConnections()
        {
            // Connections are only reset when an element is shown. With none, the existing
            // connection state is left as it is.
            if (AFBaseElement != null)
            {
                ResetConnections();
            }
        }

        private void BuildDebugObjects()
        {
        }

        /// <summary>
        /// Updates the the cells location for each cell in the cell. The position returned is the position
        /// before the next cell. This allows the function to be called once per cell.
        /// </summary>
        /// <param name="cells">The cells to set location for.</param>
        /// <param name="startingY">The starting Y.</param>
        /// <returns>the lower cell</returns>
        private static int UpdateCellsVerticalLocation(DiagramCells cells, int startingY)
        {
            // A null list leaves the position unchanged, so a caller can chain the return value
            // straight into the next call.
            if (cells == null) { return startingY; }
            // Negative starting positions are clamped to 0, so cells are never placed above the
            // top of the canvas.
            if (startingY < 0) { startingY = 0; }
            try
            {
                // The sort gives a stable visual order. If it throws, the cells keep their current
                // order and are still laid out.
                cells.Sort();
            }
            catch { }

            int bottomY = startingY;
            for (int x = 0; x < cells.Count; x++)
            {
                var cell = cells[x];
                if (cell != null)
                {
                    // Cells are spaced by their index, so a null entry still takes up a slot. For
                    // example, with startingY 10 and cells 20 high, they land at 10, 35 and 60.
                    var newY = startingY + ((5 + cell.Height) * x);
                    cell.Location = new Point(cell.Location.X, newY);

                    // The return value is the bottom of the last non-null cell, or startingY if
                    // there is none. Callers add 5 to it for the next gap.
                    bottomY = cell.Bottom;
                }
            }
            return bottomY;
        }

        /// <summary>
        /// Gets the size of the connection minimum text.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="connections">The connections.</param>
        /// <returns></returns>
        private Size GetConnectionMinimumTextSize(Graphics graphics, AFNamedCollectionList<AFElement> connections)
        {
            // Returns the largest width and largest height found among the element names, which
            // may come from different names. For no graphics, a null list or an empty list it
            // returns (0,0).
            Size size = new Size(0, 0);

            if (graphics != null && connections != null && connections.Count > 0)
            {
                foreach (var element in connections)
                {
                    if (element != null)
                    {
                        var newSize = DrawingHelper.MeasureRenderStringSize(element.Name, this.Font);
                        if (newSize.Width > size.Width)
                        {
                            size.Width = newSize.Width;
                        }
                        if (newSize.Height > size.Height)
                        {
                            size.Height = newSize.Height;
                        }
                    }
                }
            }
            return size;
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Gets or sets the input real location.
        /// </summary>
        /// <value>
        /// The input location.
        /// </value>
        private Point AbsoluteInputLocation
        {
            get
            {
                return mInputLocation;
            }
            set
            {
                mInputLocation = value;
            }
        }

        /// <summary>
        /// Gets or sets the output real location.
        /// </summary>
        /// <value>
        /// The output location.
        /// </value>
        private Point AbsoluteOutputLocation
        {
            get
            {
                return mOutputLocation;
            }
            set
            {
                mOutputLocation = value;
            }
        }

        /// <summary>
        /// Gets or sets the Undirected real location.
        /// </summary>
        /// <value>
        /// The Undirected location.
        /// </value>
        private Point AbsoluteUndirectedLocation
        {
            get
            {
                return mUndirectedLocation;
            }
            set
            {
                mUndirectedLocation = value;
            }
        }

        /// <summary>
        /// Gets the input drawing location.
        /// </summary>
        private Point InputLocation
        {
            get
            {
                return AdjustForScroll(AbsoluteInputLocation);
            }
        }

        /// <summary>
        /// Gets the output drawing location.
        /// </summary>
        private Point OutputLocation
        {
            get
            {
                return AdjustForScroll(AbsoluteOutputLocation);
            }
        }

        /// <summary>
        /// Gets the Undirected drawing location.
        /// </summary>
        private Point UndirectedLocation
        {
            get
            {
                return AdjustForScroll(AbsoluteUndirectedLocation);
            }
        }

        /// <summary>
        /// Gets or sets the size of the input.
        /// </summary>
        /// <value>
        /// The size of the input.
        /// </value>
        private Size InputSize
        {
            get
            {
                return mInputSize;
            }
            set
            {
                mInputSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the output.
        /// </summary>
        /// <value>
        /// The size of the output.
        /// </value>
        private Size OutputSize
        {
            get
            {
                return mOutputSize;
            }
            set
            {
                mOutputSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the Undirected.
        /// </summary>
        /// <value>
        /// The size of the Undirected.
        /// </value>
        private Size UndirectedSize
        {
            get
            {
                return mUndirectedSize;
            }
            set
            {
                mUndirectedSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the main element real location.
        /// </summary>
        /// <value>
        /// The main element location.
        /// </value>
        private Point AbsoluteMainElementLocation
        {
            get
            {
                return mMainElementLocation;
            }
            set
            {
                mMainElementLocation = value;
            }
        }

        /// <summary>
        /// Gets the main element drawing location.
        /// </summary>
        private Point MainElementLocation
        {
            get
            {
                return AdjustForScroll(AbsoluteMainElementLocation);
            }
        }

        /// <summary>
        /// Gets or sets the size of the main element.
        /// </summary>
        /// <value>
        /// The size of the main element.
        /// </value>
        private Size MainElementSize
        {
            get
            {
                return mMainElementSize;
            }
            set
            {
                mMainElementSize = value;
            }
        }
        /// <summary>
        /// Gets the main element right.
        /// </summary>
        /// <value>
        /// The main element right.
        /// </value>
        private int MainElementRight
        {
            get
            {
                // Subtracting 1 gives the last pixel column inside the element. For example, X 10
                // and width 100 give 109.
                return this.MainElementLocation.X + this.MainElementSize.Width - 1;
            }
        }

        /// <summary>
        /// Gets the main element bottom.
        /// </summary>
        /// <value>
        /// The main element bottom.
        /// </value>
        private int MainElementBottom
        {
            get
            {
                // The last pixel row inside the element, inclusive, in the same way as
                // MainElementRight.
                return this.MainElementLocation.Y + this.MainElementSize.Height - 1;
            }
        }

        /// <summary>
        /// Updates the size.
        /// </summary>
        /// <param name="oldSize">The old size.</param>
        /// <param name="newSize">The new size.</param>
        private static void UpdateSize(ref Size oldSize, Size newSize)
        {
            // Widens oldSize component by component and never shrinks it. For example, (50,10)
            // merged with (30,20) gives (50,20).
            if (newSize.Width > oldSize.Width)
            {
                oldSize.Width = newSize.Width;
            }

            if (newSize.Height > oldSize.Height)
            {
                oldSize.Height = newSize.Height;
            }
        }

        /// <summary>
        /// Builds the connection lists.
        /// </summary>
        private void BuildConnectionLists()
        {
            if (this.AFBaseElement != null && AFModel != null)
            {
            }
        }

        /// <summary>
        /// Gets the minimum text size.
        /// </summary>
        /// <returns></returns>
        private Size GetMinimumTextSize()
        {
            // Computes the main box text size as the largest of the element name, each port label
            // and each connected port label, and fills the per-type minimum sizes along the way.
            Size size = new Size(0, 0);
            Graphics graphics = this.CreateGraphics();

            // Reset
            InputMinimumTextSize = new Size(0, 0);
            OutputMinimumTextSize = new Size(0, 0);
            UndirectedMinimumTextSize = new Size(0, 0);
            InputPortMinimumTextSize = new Size(0, 0);
            OutputPortMinimumTextSize = new Size(0, 0);
            UndirectedPortMinimumTextSize = new Size(0, 0);

            try
            {
                BuildConnectionLists();

                if (this.AFBaseElement != null)
                {
                    string name = AFBaseElement.Name;
                    if (name == null) { name = string.Empty; }
                    // A null name is measured as an empty string, so the base size is just the
                    // font's empty-string measurement.
                    size = DrawingHelper.MeasureRenderStringSize(name, this.Font);
                    foreach (var port in AFBaseElement.Ports)
                    {
                        if (port != null)
                        {
                            var portSize = DrawingHelper.MeasureRenderStringSize(port.Name, this.Font);
                            if (port.Type == AFPortType.Input)
                            {
                                // Port name sizes are kept per direction so each side's column can
                                // be sized on its own. Ports of any other type only affect the
                                // overall size.
                                UpdateSize(ref mInputPortMinimumTextSize, portSize);
                            }
                            else if (port.Type == AFPortType.Output)
                            {
                                UpdateSize(ref mOutputPortMinimumTextSize, portSize);
                            }
                            else if (port.Type == AFPortType.Undirected)
                            {
                                UpdateSize(ref mUndirectedPortMinimumTextSize, portSize);
                            }
                            // port.ToString() may differ from port.Name, so the main box is sized
                            // from the displayed text.
                            portSize = DrawingHelper.MeasureRenderStringSize(port.ToString(), this.Font);
                            UpdateSize(ref size, portSize);
                        }
                    }
                }

                // Changes based on connections
                var connections = this.Connections;
                if (connections != null)
                {
                    bool bHasDisabledElements = false;
                    foreach (var connection in connections)
                    {
                        if (connection != null)
                        {
                            try
                            {
                                AFElement element = null;
                                Size newSize = default(Size);
                                AFPortType type = AFPortType.Undirected;

                                // The size and side come from the port on the other end. A
                                // connection where this element is not the source is treated as if
                                // it were the destination.
                                if (connection.Source == AFBaseElement)
                                {
                                    // Our port is the source
                                    newSize = DrawingHelper.MeasureRenderStringSize(connection.DestinationPort.ToString(), this.Font);
                                    type = connection.DestinationPort.Type;
                                    element = connection.Destination as AFElement;
                                }
                                else
                                {
                                    // Our port is the destination
                                    newSize = DrawingHelper.MeasureRenderStringSize(connection.SourcePort.ToString(), this.Font);
                                    type = connection.SourcePort.Type;
                                    element = connection.Source as AFElement;
                                }
                                if (!bHasDisabledElements && element != null && !IsChildOfModel(element))
                                {
                                    // Is it disabled
                                    bHasDisabledElements = true;
                                }

                                switch (type)
                                {
                                    case AFPortType.Input:
                                        UpdateSize(ref mInputMinimumTextSize, newSize);
                                        break;
                                    case AFPortType.Output:
                                        UpdateSize(ref mOutputMinimumTextSize, newSize);
                                        break;
                                    case AFPortType.Undirected:
                                        UpdateSize(ref mUndirectedMinimumTextSize, newSize);
                                        break;
                                }
                            }
                            catch (Exception) { }
                        }
                    }

                    // Take into account all numbers
                    if (!InputMinimumTextSize.IsEmpty)
                    {
                        UpdateSize(ref size, mInputMinimumTextSize);
                    }

                    if (!mOutputMinimumTextSize.IsEmpty)
                    {
                        UpdateSize(ref size, mOutputMinimumTextSize);
                    }

                    if (!mUndirectedMinimumTextSize.IsEmpty)
                    {
                        UpdateSize(ref size, mUndirectedMinimumTextSize);
                    }
                }

                if (ParentChildImage != null)
                {
                    // Makes room for the parent/child image beside the text, plus a 5-pixel gap.
                    size.Width += ParentChildImage.Width + 5;
                }
            }
            catch (Exception) { }
            finally
            {
                // CreateGraphics returns a GDI object that must be disposed. The finally block
                // does this even when measuring fails.
                if (graphics != null)
                {
                    graphics.Dispose();
                    graphics = null;
                }
            }
            return size;
        }

        /// <summary>
        /// Gets or sets the size of the input minimum text.
        /// </summary>
        /// <value>
        /// The size of the input minimum text.
        /// </value>
        private Size InputMinimumTextSize
        {
            get
            {
                return mInputMinimumTextSize;
            }
            set
            {
                mInputMinimumTextSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the output minimum text.
        /// </summary>
        /// <value>
        /// The size of the output minimum text.
        /// </value>
        private Size OutputMinimumTextSize
        {
            get
            {
                return mOutputMinimumTextSize;
            }
            set
            {
                mOutputMinimumTextSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the Undirected minimum text.
        /// </summary>
        /// <value>
        /// The size of the Undirected minimum text.
        /// </value>
        private Size UndirectedMinimumTextSize
        {
            get
            {
                return mUndirectedMinimumTextSize;
            }
            set
            {
                mUndirectedMinimumTextSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the input port minimum text.
        /// </summary>
        /// <value>
        /// The size of the input port minimum text.
        /// </value>
        private Size InputPortMinimumTextSize
        {
            get
            {
                return mInputPortMinimumTextSize;
            }
            set
            {
                mInputPortMinimumTextSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the output port minimum text.
        /// </summary>
        /// <value>
        /// The size of the output port minimum text.
        /// </value>
        private Size OutputPortMinimumTextSize
        {
            get
            {
                return mOutputPortMinimumTextSize;
            }
            set
            {
                mOutputPortMinimumTextSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the Undirected port minimum text.
        /// </summary>
        /// <value>
        /// The size of the Undirected port minimum text.
        /// </value>
        private Size UndirectedPortMinimumTextSize
        {
            get
            {
                return mUndirectedPortMinimumTextSize;
            }
            set
            {
                mUndirectedPortMinimumTextSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the minimum text.
        /// </summary>
        /// <value>
        /// The size of the minimum text.
        /// </value>
        private Size MinimumTextSize
        {
            get
            {
                return mMinimumTextSize;
            }
            set
            {
                mMinimumTextSize = value;
            }
        }

        #region AFObject

        private AFBaseElement AFBaseElement
        {
            get
            {
                return mAFBaseElement;
            }
            set
            {
                mAFBaseElement = value;
            }
        }
        #endregion

        #region Counts
        /// <summary>
        /// Resets the counts.
        /// </summary>
        private void ResetCounts()
        {
            // The cached connection list is dropped along with the counts, so the next read
            // rebuilds it for the current element.
            mInputPortCount = 0;
            mOutputPortCount = 0;
            mUndirectedPortCount = 0;
            mConnections = null;
        }

        /// <summary>
        /// Updates the port counts.
        /// </summary>
        private void UpdatePortCounts()
        {
            // Reset
            ResetCounts();

            if (this.AFBaseElement != null)
            {
                // Get the number of each type
                foreach (var port in AFBaseElement.Ports)
                {
                    // Ports that fail AFValid are not counted, so the counts can be lower than
                    // Ports.Count.
                    if (AFValid(port))
                    {
                        if (port.Type == AFPortType.Input)
                        {
                            mInputPortCount++;
                        }
                        else if (port.Type == AFPortType.Output)
                        {
                            mOutputPortCount++;
                        }
                        else if (port.Type == AFPortType.Undirected)
                        {
                            mUndirectedPortCount++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of input ports.
        /// </summary>
        /// <value>
        /// The input port count.
        /// </value>
        private int InputPortCount
        {
            get
            {
                return mInputPortCount;
            }
        }

        /// <summary>
        /// Gets the number of output ports.
        /// </summary>
        /// <value>
        /// The output port count.
        /// </value>
        private int OutputPortCount
        {
            get
            {
                return mOutputPortCount;
            }
        }

        /// <summary>
        /// Gets the number of Undirected ports.
        /// </summary>
        /// <value>
        /// The Undirected port count.
        /// </value>
        private int UndirectedPortCount
        {
            get
            {
                return mUndirectedPortCount;
            }
        }
        #endregion

        #endregion

        #region Public Functions

        #region InitializeObject
        /// <summary>
        /// Initializes the object.
        /// </summary>
        /// <param name="inObj">The object.</param>
        virtual public void InitializeObject(object inObj)
        {
            //Reset
            ResetCounts();
            // Earlier subscriptions are removed first, so showing a new object never leaves
            // handlers attached to the old one.
            RemoveAllAFEvents();
            // Any object that is not an AFBaseElement, including null, clears the element and
            // shows an empty diagram.
            if (inObj is AFBaseElement)
            {
                AFBaseElement = inObj as AFBaseElement;
                this.AddObjectEvent(AFBaseElement);
            }
            else
            {
                AFBaseElement = null;
            }
            // The model is also subscribed, so changes to the model can refresh the diagram even
            // when no element is shown.
            if (this.AFModel != null)
            {
                this.AddObjectEvent(this.AFModel);
            }

            // Rebuild
            this.RebuildConnections();

            // Center main element
            this.CenterMainHorizontally = true;
            this.Invalidate();
        }

        /// <summary>
        /// Rebuilds the connections.
        /// </summary>
        private void RebuildConnections()
        {
            // Reset Visual styles
            this.ResetRenderWithVisualStyles();

            // Reset everything
            InputPorts.Clear();
            OutputPorts.Clear();
            UndirectedPorts.Clear();
            InputElements.Clear();
            OutputElements.Clear();
            UndirectedElements.Clear();

            // Update the port count
            UpdatePortCounts();

            // Resets horizontal and vertical scroll bar value
            this.vScrollBar.Value = 0;
            this.hScrollBar.Value = 0;

            // Recalculate ports and elements
            this.RecalculateLayout();
        }

        #endregion

        #region Drawing code

        /// <summary>
        /// Draws the cell text.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="cell">The cell.</param>
        /// <param name="font">The font.</param>
        private void DrawCellText(Graphics g, DiagramCell cell, Font font)
        {
            string text = cell != null ? cell.ToString() : string.Empty;
            if (g != null && font != null && cell != null && !string.IsNullOrEmpty(text))
            {
                StringFormat format = null;
                try
                {
                    // NoClip lets text that is a little longer than its cell still draw in full.
                    format = new StringFormat(StringFormatFlags.NoClip);
                    format.Alignment = cell.Alignment;
                    format.LineAlignment = StringAlignment.Center;
                    DrawText(g, cell.TextRectangle, format, text, font, cell.ShowParentChildImage, false);
                }
                finally
                {
                    if (format != null)
                    {
                        format.Dispose();
                        format = null;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the button.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="cell">The cell.</param>
        /// <param name="font">The font.</param>
        private void DrawButton(Graphics g, DiagramCell cell, Font font)
        {
            if (g != null && font != null && cell != null)
            {
                ButtonState state = (cell.Pressed ? ButtonState.Pushed : ButtonState.Normal);
                // ReadOnly takes precedence over the pressed state, so a read-only cell always
                // draws as inactive.
                if (cell.ReadOnly)
                {
                    state = ButtonState.Inactive;
                }
                // The button is drawn with no text, and the cell text is drawn afterwards over it
                // through DrawCellText.
                this.DrawButton(g, cell.Rectangle, cell.Selected, state, string.Empty, font, cell.ShowParentChildImage);
                DrawCellText(g, cell, font);
            }
        }

        /// <summary>
        /// Draws the text.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="format">The format.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="bShowParentChildImage">if set to <c>true</c> [b show parent child image].</param>
        /// <param name="bRecalculateTextRectangle">if set to <c>true</c> [b recalculate text rectangle].</param>
        private void DrawText(Graphics g, Rectangle rect, StringFormat format, string text, Font font, bool bShowParentChildImage, bool bRecalculateTextRectangle)
        {
            if (g != null && font != null)
            {
                // When the image is shown, the image and the text are centered together as one
                // block. The image goes first, and the text rectangle then starts right after it.
                if (bShowParentChildImage)
                {
                    Image image = ParentChildImage;
                    if (image != null)
                    {
                        image = AFOperations.ResizeImage(image, 0, 0, false);

                        // Move left and center
                        format.Alignment = StringAlignment.Near;
                        Size textSize = rect.Size;
                        if (bRecalculateTextRectangle)
                        {
                            // When asked, the actual text size is measured, so the centered block
                            // matches the text and not the whole rectangle.
                            textSize = TextRenderer.MeasureText(g, text, font);
                        }

                        // Match alignment
                        if (format.LineAlignment == StringAlignment.Near)
                        {
                            rect = new Rectangle(rect.Location, new Size(rect.Width, textSize.Height));
                        }
                        else if (format.LineAlignment == StringAlignment.Far)
                        {
                            // For bottom alignment, the row is set to the text height above the
                            // bottom, but never above rect.Top.
                            int newY = Math.Max(rect.Top, rect.Bottom - textSize.Height);
                            rect = new Rectangle(new Point(rect.Left, newY), rect.Size);
                        }

                        // Center
                        Point loc = DrawingHelper.GetCenterLocation(rect, new Size(textSize.Width + image.Width, image.Height));
                        g.DrawImage(image, loc);

                        // Update image
                        loc.X = loc.X + image.Width;
                        // The text rectangle keeps its original width even after the shift, so it
                        // can extend past the right edge of the original rectangle.
                        loc.Y = rect.Top;
                        rect = new Rectangle(loc, rect.Size);
                    }
                }
                TextFormatFlags flags = DrawingHelper.ConvertFlags(format);
                // NoPrefix makes an ampersand in a name show as itself instead of becoming a
                // mnemonic underline.
                TextRenderer.DrawText(g, text, font, rect, SystemColors.WindowText, flags | TextFormatFlags.NoPrefix);
            }
        }

        /// <summary>
        /// Draws the button.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="bFocused">if set to <c>true</c> [b focused].</param>
        /// <param name="state">The state.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="bShowParentChildImage">if set to <c>true</c> [b show parent child image].</param>
        internal void DrawButton(Graphics g, Rectangle rect, bool bFocused, ButtonState state, string text, Font font, bool bShowParentChildImage)
        {
            if (g == null) { return; }
            // Classic drawing needs its own focus rectangle. The visual-styles renderer shows
            // focus through the button state.
            if (!RenderWithVisualStyles)
            {
                ControlPaint.DrawButton(g, rect, state);
                if (bFocused)
                {
                    // The focus rectangle is inset 2 pixels on every side so it stays inside the
                    // button border.
                    Rectangle focusRect = new Rectangle(rect.X + 2, rect.Y + 2, rect.Width - 4, rect.Height - 4);
                    ControlPaint.DrawFocusRectangle(g, focusRect);
                }
            }
            else
            {
                PushButtonState visualState = DrawingHelper.ConvertButtonState(state, bFocused);
                ButtonRenderer.DrawButton(g, rect, visualState);
            }

            // Text
            if (!string.IsNullOrEmpty(text) && font != null)
            {
                // The text is slightly off-center
                StringFormat format = null;
                try
                {
                    format = new StringFormat(StringFormatFlags.NoWrap);
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Near;
                    // The text is inset by 5 pixels, and 1 pixel less on the left, to offset the
                    // slightly off-center rendering.
                    Rectangle textRect = new Rectangle(rect.X + 5 - 1, rect.Y + 5, rect.Width - 5, rect.Height - 5);
                    DrawText(g, textRect, format, text, font, bShowParentChildImage, true);
                }
                finally
                {
                    if (format != null)
                    {
                        format.Dispose();
                        format = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the main rectangle.
        /// </summary>
        private Rectangle MainRectangle
        {
            get
            {
                return new Rectangle(this.MainElementLocation, this.MainElementSize);
            }
        }
        #endregion

        #region Updates
        /// <summary>
        /// Begins the update.
        /// </summary>
        virtual public void BeginUpdate()
        {
            this.InternalBeginUpdate();
        }

        /// <summary>
        /// Ends the update.
        /// </summary>
        virtual public void EndUpdate()
        {
            this.InternalEndUpdate();
        }
        #endregion
        #endregion

        #region Selection Code
        internal DiagramCell ActiveCell
        {
            get
            {
                return mActiveCell;
            }
            set
            {
                mActiveCell = value;
            }
        }

        /// <summary>
        /// Finds the port at point.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns></returns>
        private DiagramCell FindPortCellAtPoint(Point location)
        {
            // Find Port
            foreach (DiagramCell cell in InputPorts)
            {
                // The three port lists are checked in order, and the first cell that contains the
                // point wins.
                if (cell != null && cell.Rectangle.Contains(location))
                {
                    return cell;
                }
            }
            foreach (DiagramCell cell in OutputPorts)
            {
                if (cell != null && cell.Rectangle.Contains(location))
                {
                    return cell;
                }
            }
            foreach (DiagramCell cell in UndirectedPorts)
            {
                if (cell != null && cell.Rectangle.Contains(location))
                {
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the cell at point.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        internal DiagramCell FindCellAtPoint(int x, int y)
        {
            return FindCellAtPoint(new Point(x, y));
        }

        /// <summary>
        /// Finds the cell at point.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns></returns>
        private DiagramCell FindCellAtPoint(Point location)
        {
            // Find Port
            foreach (DiagramCell cell in InputPorts)
            {
                if (cell != null && cell.Rectangle.Contains(location))
                {
                    return cell;
                }
            }
            foreach (DiagramCell cell in OutputPorts)
            {
                if (cell != null && cell.Rectangle.Contains(location))
                {
                    return cell;
                }
            }
            foreach (DiagramCell cell in UndirectedPorts)
            {
                if (cell != null && cell.Rectangle.Contains(location))
                {
                    return cell;
                }
            }

            // Find Element
            foreach (DiagramCell cell in InputElements)
            {
                if (cell != null && cell.Rectangle.Contains(location))
                {
                    return cell;
                }
            }
            foreach (DiagramCell cell in OutputElements)
            {
                if (cell != null && cell.Rectangle.Contains(location))
                {
                    return cell;
                }
            }
            foreach (DiagramCell cell in UndirectedElements)
            {
                if (cell != null && cell.Rectangle.Contains(location))
                {
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Resets the main element.
        /// </summary>
        /// <param name="cell">The cell.</param>
        private void ResetMainElement(DiagramCell cell)
        {
            // Nothing happens for null, for the cell that is already the main cell, or when there
            // is no main cell.
            if (cell == null) { return; }
            if (cell == MainCell) { return; }
            if (MainCell == null) { return; }

            NewCellLocation = new Point(MainCell.AbsoluteLocation.X, MainCell.AbsoluteLocation.Y);
            // Sets up a ten-step animation. Integer division truncates, so a distance of 95 moves
            // 9 pixels per step and stops 5 short; the timer handler has to finish the move.
            int deltaX = (cell.AbsoluteLocation.X - NewCellLocation.X) / 10;
            int deltaY = (cell.AbsoluteLocation.Y - NewCellLocation.Y) / 10;
            // The size change is taken as the main cell size minus the new cell size, so its sign
            // is the opposite of the location deltas.
            int deltaWidth = (MainCell.Width - cell.Width) / 10;
            int deltaHeight = (MainCell.Height - cell.Height) / 10;
            NewMainCell = cell;
            Delta = new Point(deltaX, deltaY);
            DeltaDimension = new Size(deltaWidth, deltaHeight);

            // Update the location of the main cell
            if (cell.Port != null)
            {
                Point oldMainLoc = AbsoluteMainElementLocation;
                Point newMainLoc = new Point();
                // The main box moves to the side where its neighbour is now: an input port sends
                // it to the output column, an output port to the input column, and an undirected
                // port stays in the undirected slot.
                switch (cell.Port.Type)
                {
                    case AFPortType.Input:
                        newMainLoc = AbsoluteOutputLocation;
                        break;
                    case AFPortType.Output:
                        newMainLoc = AbsoluteInputLocation;
                        break;
                    case AFPortType.Undirected:
                        newMainLoc = AbsoluteUndirectedLocation;
                        break;
                }
                // A location of (0,0) counts as unset here. In that case the main cell follows the
                // same path as the chosen cell.
                if (!newMainLoc.IsEmpty)
                {
                    deltaX = (oldMainLoc.X - newMainLoc.X) / 10;
                    deltaY = (oldMainLoc.Y - newMainLoc.Y) / 10;
                    MainCellDelta = new Point(deltaX, deltaY);
                }
                else
                {
                    MainCellDelta = Delta;
                }
            }

            // Start timer
            this.timer.Start();
        }

        /// <summary>
        /// Shows the properties.
        /// </summary>
        /// <param name="tag">The tag.</param>
        private void ShowProperties(Object tag)
        {
            if (tag == null) { return; }
            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Any error from the properties dialog is swallowed. The finally block always
                // restores the cursor.
                AFOperations.ShowProperties(this, tag, this.AFContext, null, null, this.ReadOnly);
            }
            catch (Exception)
            {
                // do nothing;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Gets or sets the selected port.
        /// </summary>
        /// <value>
        /// The selected port.
        /// </value>
        private AFPort SelectedPort
        {
            get
            {
                return mSelectedPort;
            }
            set
            {
                mSelectedPort = value;
                // Only a non-null value schedules post-processing. Setting null just clears the
                // selection without it.
                if (value != null)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Gets or sets the active connection.
        /// </summary>
        /// <value>
        /// The active connection.
        /// </value>
        private SelectedConnection ActiveConnection
        {
            get
            {
                return mActiveConnection;
            }
            set
            {
                mActiveConnection = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected connection.
        /// </summary>
        /// <value>
        /// The selected connection.
        /// </value>
        private SelectedConnection SelectedConnection
        {
            get
            {
                return mSelectedConnection;
            }
            set
            {
                mSelectedConnection = value;
                // As with SelectedPort, only a non-null value schedules post-processing.
                if (value != null)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Shows the connections.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="secondaryElement">The secondary element.</param>
        private void ShowConnections(DiagramCell cell, AFElement secondaryElement)
        {
            ShowConnections(cell, secondaryElement, null);
        }

        /// <summary>
        /// Gets or sets the newly selected port element.
        /// </summary>
        /// <value>
        /// The newly selected port element.
        /// </value>
        protected SelectedPortElementCombination NewlySelectedPortElement
        {
            get
            {
                return mNewlySelectedPortElement;
            }
            set
            {
                mNewlySelectedPortElement = value;
                // Only a non-null value schedules post-processing.
                if (value != null)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Shows the connections.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="secondaryElement">Secondary Element.</param>
        /// <param name="typedPorts">Types Ports.</param>
        private void ShowConnections(DiagramCell cell, AFElement secondaryElement, TypedAFPorts typedPorts)
        {
            // Outside an event, this opens the make-connection dialog. While an event frame is
            // active it records a transfer instead.
            if (cell == null) { return; }

            // Need to show connections
            MakeConnectionDialog dlg = null;
            try
            {
                // Busy
                this.Cursor = Cursors.WaitCursor;

                // Clear ToolTip
                ClearToolTip();

                // Create form
                var eventFrame = AFCase;
                if (eventFrame == null)
                {
                    dlg = new MakeConnectionDialog(this.AFModel);
                    dlg.SetInitialPort(cell.Tag as AFPort);
                    // The secondary element is only preset when typed ports are given; a secondary
                    // element passed alone is ignored.
                    if (typedPorts != null) 
                    {
                        dlg.SetSecondaryElement(secondaryElement, typedPorts.PortType);
                    }
                
                    // Show dialog
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        // Update last selected port
                        SelectedPort = cell.Tag as AFPort;
                        // A keyboard-driven selection does not change the remembered port pairing.
                        if (SelectedPort != null && !UserPressedKey)
                        {
                            var otherPort = dlg.SourcePort;
                            // The dialog may put the selected port on either end, so the other
                            // port is taken from whichever end is not the selected one.
                            if (AFHelper.PortsEqual(SelectedPort, otherPort))
                            {
                                otherPort = dlg.DestinationPort;
                            }
                            NewlySelectedPortElement = new SelectedPortElementCombination(SelectedPort, otherPort);
                        }
                    }
                }
                else
                {
                    // Add Transfer
                    if (cell.Tag != null)
                    {
                        object tag = cell.Tag;
                        // Cells that already stand for a transfer are skipped. Any other tag is
                        // cast to a port, which is null for non-port tags.
                        if (!(tag is AFTransfer))
                        {
                            AFPort port = tag as AFPort;
                            AddTransfer(port, eventFrame, null);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The dialog is disposed in finally, so its handle is released even when showing
                // it or adding a transfer throws.
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Occurs when [selection change].
        /// </summary>
        [Description("Event raised when a new baseElements is selected as the center."),
       Category("AF")]
        public event SelectionChangeEventHandler SelectionChange;

        /// <summary>
        /// Called when [selection changed].
        /// </summary>
        /// <param name="e">The <see cref="SelectionChangeEventArgs"/> instance containing the event data.</param>
        protected virtual void OnSelectionChanged(SelectionChangeEventArgs e)
        {
            // The handler is read and checked before it is invoked, so a view with no subscribers
            // does not throw.
            if (SelectionChange != null)
            {
                SelectionChange(this, e);
            }
        }

        /// <summary>
        /// Sets the selection.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="bSelected">if set to <c>true</c> [b selected].</param>
        private void SetSelection(DiagramCell cell, bool bSelected)
        {
            if (cell != null)
            {
                cell.Selected = bSelected;

                // If selected fire event
                if (bSelected)
                {
                    SelectionChangeEventArgs args = new SelectionChangeEventArgs(cell.Tag, bSelected);
                    OnSelectionChanged(args);
                }
            }
        }

        /// <summary>
        /// Sets the port cell.
        /// </summary>
        /// <param name="port">The port.</param>
        private void SetPortCell(AFPort port)
        {
            if (port == null) { return; }
            // A port with no connected port means only the port itself is selected.
            this.SelectedConnection = new SelectedConnection(port, null);
        }

        /// <summary>
        /// Sets the port element cell.
        /// </summary>
        /// <param name="connection">The connection.</param>
        private void SetPortElementCell(AFConnection connection)
        {
            if (connection == null) { return; }

            // The main port is always the end on the element being shown. A connection that
            // touches neither end leaves the selection unchanged.
            if (connection.Source == AFBaseElement)
            {
                this.SelectedConnection = new SelectedConnection(connection.SourcePort, connection.DestinationPort);
            }
            else if (connection.Destination == AFBaseElement)
            {
                this.SelectedConnection = new SelectedConnection(connection.DestinationPort, connection.SourcePort);
            }
        }

        /// <summary>
        /// Selects the port element cell.
        /// </summary>
        /// <param name="portElement">The port element.</param>
        private void SelectPortElementCell(SelectedConnection portElement)
        {
            if (portElement != null && portElement.MainPort != null)
            {
                // The active connection is cleared first, so it is null unless the link is found
                // below.
                ActiveConnection = null;
                DiagramCell mainCell = FindPort(portElement.MainPort);
                if (mainCell != null)
                {
                    // When a connected port is given but its cell is not found, nothing is
                    // selected. The port alone is selected only when no connected port is given.
                    if (mainCell.Cells != null && portElement.ConnectedPort != null)
                    {
                        var connectedPortCell = mainCell.Cells.FindCell(portElement.ConnectedPort);
                        if (connectedPortCell != null)
                        {
                            ActiveConnection = new SelectedConnection(mainCell, connectedPortCell);
                            Invalidate(ActiveConnection);
                            return;
                        }
                    }
                    else
                    {
                        SelectPortCell(mainCell);
                    }
                }
            }
        }

        /// <summary>
        /// Selects the port cell.
        /// </summary>
        /// <param name="portCell">The port cell.</param>
        private void SelectPortCell(DiagramCell portCell)
        {
            if (portCell != null)
            {
                // The previous cell is deselected first, so only one cell is selected at a time.
                if (ActiveCell != null)
                {
                    SetSelection(ActiveCell, false);
                }

                // Set Active Cell
                ActiveCell = portCell;
                if (ActiveCell != null)
                {
                    SetSelection(ActiveCell, true);
                }
            }
        }

        /// <summary>
        /// Selects the port cell.
        /// </summary>
        /// <param name="port">The port.</param>
        private void SelectPortCell(AFPort port)
        {
            if (port != null)
            {
                if (ActiveCell != null)
                {
                    SetSelection(ActiveCell, false);
                }

                // A port type other than Input or Output is looked up in the undirected list.
                if (port.Type == AFPortType.Input)
                {
                    // IndexOf is given the port itself, so the cell lists must be able to match a
                    // port to its cell.
                    int index = InputPorts.IndexOf(port);
                    if (index >= 0)
                    {
                        ActiveCell = InputPorts[index];
                    }
                }
                else if (port.Type == AFPortType.Output)
                {
                    int index = OutputPorts.IndexOf(port);
                    if (index >= 0)
                    {
                        ActiveCell = OutputPorts[index];
                    }
                }
                else
                {
                    int index = UndirectedPorts.IndexOf(port);
                    if (index >= 0)
                    {
                        ActiveCell = UndirectedPorts[index];
                    }
                }

                // Set Active Cell
                if (ActiveCell != null)
                {
                    SetSelection(ActiveCell, true);
                }
            }
        }

        private DiagramCell NewMainCell
        {
            get
            {
                return mNewMainCell;
            }
            set
            {
                mNewMainCell = value;
            }
        }

        /// <summary>
        /// Gets or sets the main cell delta.
        /// </summary>
        /// <value>
        /// The main cell delta.
        /// </value>
        private Point MainCellDelta
        {
            get
            {
                return mMainCellDelta;
            }
            set
            {
                mMainCellDelta = value;
            }
        }

        /// <summary>
        /// Gets or sets the delta.
        /// </summary>
        /// <value>
        /// The delta.
        /// </value>
        private Point Delta
        {
            get
            {
                return mDelta;
            }
            set
            {
                mDelta = value;
            }
        }

        /// <summary>
        /// Gets or sets the delta dimension.
        /// </summary>
        /// <value>
        /// The delta dimension.
        /// </value>
        private Size DeltaDimension
        {
            get
            {
                return mDeltaDimension;
            }
            set
            {
                mDeltaDimension = value;
            }
        }
        #endregion
    }
}
