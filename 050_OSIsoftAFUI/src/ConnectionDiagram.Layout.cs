using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The connection diagram of an element in a model (or a case): the element in the middle, its
    /// input ports on the left, its output ports on the right, its undirected ports below, and for
    /// each port the ports of the elements connected to it, joined by lines. This part holds the
    /// state, builds the cells (layout), scrolls, and moves a connected element to the middle.
    /// </summary>
    internal partial class ConnectionDiagram
    {
        #region Constants

        /// <summary>Length of the straight lead of a line where it meets a cell.</summary>
        private const int kEndAdder = 10;

        /// <summary>Space around the diagram.</summary>
        private const int kMargin = 10;

        /// <summary>Horizontal room for the lines between a port and its connected elements.</summary>
        private const int kColumnGap = 60;

        /// <summary>Space between the text and the border of a button, on each side.</summary>
        private const int kCellPadding = 10;

        /// <summary>Number of steps of the move of a connected element to the middle.</summary>
        private const int kAnimationSteps = 10;

        #endregion

        #region Fields

        // Designer components.
        private IContainer components;
        private System.Windows.Forms.Timer timer;
        private HScrollBar hScrollBar;
        private VScrollBar vScrollBar;
        private ToolTip toolTip;
        private AFMenu afMenu;

        // The shown element and what it was reached by.
        private AFBaseElement mAFBaseElement;
        private object mAFContext;
        private AFModel mAFModel;
        private AFCollectionList<AFConnection> mConnections;

        // Cells.
        private DiagramCell mMainCell;
        private DiagramCells mInputPorts;
        private DiagramCells mOutputPorts;
        private DiagramCells mUndirectedPorts;
        private DiagramCells mInputElements;
        private DiagramCells mOutputElements;
        private DiagramCells mUndirectedElements;
        private DiagramCells mInputNavigationCells;
        private DiagramCells mOutputNavigationCells;
        private DiagramCells mUndirectedNavigationCells;
        private DiagramCell mActiveCell;
        private DiagramCell mNewMainCell;

        // Layout.
        private Point mInputLocation;
        private Point mOutputLocation;
        private Point mUndirectedLocation;
        private Point mMainElementLocation;
        private Size mInputSize;
        private Size mOutputSize;
        private Size mUndirectedSize;
        private Size mMainElementSize;
        private Size mMinimumTextSize;
        private Size mInputMinimumTextSize;
        private Size mOutputMinimumTextSize;
        private Size mUndirectedMinimumTextSize;
        private Size mInputPortMinimumTextSize;
        private Size mOutputPortMinimumTextSize;
        private Size mUndirectedPortMinimumTextSize;
        private int mInputPortCount;
        private int mOutputPortCount;
        private int mUndirectedPortCount;
        private bool mCenterMainHorizontally;
        private Image mParentChildImage;

        // Moving a connected element to the middle.
        private Point mNewCellLocation;
        private Point mMainCellDelta;
        private Point mDelta;
        private Size mDeltaDimension;
        private int mAnimationStep;

        // Selection.
        private AFPort mSelectedPort;
        private SelectedConnection mActiveConnection;
        private SelectedConnection mSelectedConnection;
        private SelectedPortElementCombination mNewlySelectedPortElement;
        private bool mUserPressedKey;

        // Drawing.
        private Dictionary<Point[], DiagramCell> mLines;
        private LineCapLocation mActiveCapLocation;
        private Point[] mActiveLine;
        private AdjustableArrowCap mAdjustableArrowCap;
        private Pen mLinePen;
        private Pen mActiveLinePen;
        private Font mToolTipFont;

        // Dragging an element onto a port.
        private object mClipboardObject;
        private AFBaseElement mClipboardBaseElement;
        private AFNamedCollectionList<AFPort> mClipboardPorts;
        private Control mOriginalDragFocusedControl;
        private string mDragEnterErrorMessage;

        // UI Automation.
        private bool mAutomationClientSubscribed;
        private static int mAutomationID;
        private string mInstanceAutomationID;
        private bool mAutomationFocusChange;
        private bool mRaisingAutomationEvent;
        private bool mAutomationStructureAddChange;
        private bool mAutomationStructureRemoveChange;
        private bool mAutomationStructureInvalidatedChange;
        private bool mAutomationStructureReorderedChange;
        private bool mAutomationSelectionChanged;
        private bool mAutomationAddedToSelectionChanged;
        private bool mAutomationRemovedFromSelectionChanged;

        #endregion

        #region Construction

        public ConnectionDiagram()
        {
            mInputPorts = new DiagramCells(this);
            mOutputPorts = new DiagramCells(this);
            mUndirectedPorts = new DiagramCells(this);
            mInputElements = new DiagramCells(this);
            mOutputElements = new DiagramCells(this);
            mUndirectedElements = new DiagramCells(this);
            mInputNavigationCells = new DiagramCells(this);
            mOutputNavigationCells = new DiagramCells(this);
            mUndirectedNavigationCells = new DiagramCells(this);

            InitializeComponent();

            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            TabStop = true;
            BackColor = SystemColors.Window;

            afMenu = new AFMenu();
            afMenu.Opening += new CancelEventHandler(afMenu_Opening);
            ContextMenuStrip = afMenu;

            ResetRenderWithVisualStyles();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Stop();
                if (mLinePen != null)
                {
                    mLinePen.Dispose();
                    mLinePen = null;
                }
                if (mActiveLinePen != null)
                {
                    mActiveLinePen.Dispose();
                    mActiveLinePen = null;
                }
                if (mAdjustableArrowCap != null)
                {
                    mAdjustableArrowCap.Dispose();
                    mAdjustableArrowCap = null;
                }
                if (mToolTipFont != null)
                {
                    mToolTipFont.Dispose();
                    mToolTipFont = null;
                }
                if (afMenu != null)
                {
                    afMenu.Opening -= new CancelEventHandler(afMenu_Opening);
                    afMenu.Dispose();
                    afMenu = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>The context the element is shown in: its model or a case of the model.</summary>
        internal object AFContext
        {
            get { return mAFContext; }
            set
            {
                mAFContext = value;
                mConnections = null;
            }
        }

        /// <summary>The case the diagram shows the transfers of (null outside a case).</summary>
        internal AFCase AFCase
        {
            get { return mAFContext as AFCase; }
        }

        /// <summary>The model the connections belong to.</summary>
        internal AFModel AFModel
        {
            get
            {
                if (mAFModel != null)
                {
                    return mAFModel;
                }
                AFModel model = mAFContext as AFModel;
                if (model != null)
                {
                    return model;
                }
                AFCase afCase = AFCase;
                return afCase != null ? afCase.Model : null;
            }
            set
            {
                mAFModel = value;
                mConnections = null;
            }
        }

        /// <summary>
        /// The connections of the shown element, read once per layout (from the case, when shown
        /// in one, otherwise from the model).
        /// </summary>
        private AFCollectionList<AFConnection> Connections
        {
            get
            {
                if (mConnections == null && AFBaseElement != null)
                {
                    try
                    {
                        AFCase afCase = AFCase;
                        if (afCase != null)
                        {
                            mConnections = afCase.GetConnections(AFBaseElement);
                        }
                        else
                        {
                            AFModel model = AFModel;
                            AFElement element = AFBaseElement as AFElement;
                            if (model != null && element != null)
                            {
                                mConnections = model.GetConnections(element);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        mConnections = null;
                    }
                }
                return mConnections;
            }
        }

        /// <summary>The cell of the shown element.</summary>
        internal DiagramCell MainCell
        {
            get { return mMainCell; }
            set { mMainCell = value; }
        }

        private DiagramCells InputPorts { get { return mInputPorts; } }
        private DiagramCells OutputPorts { get { return mOutputPorts; } }
        private DiagramCells UndirectedPorts { get { return mUndirectedPorts; } }

        /// <summary>Cells of connected ports that are input ports (drawn right of the output ports).</summary>
        private DiagramCells InputElements { get { return mInputElements; } }

        /// <summary>Cells of connected ports that are output ports (drawn left of the input ports).</summary>
        private DiagramCells OutputElements { get { return mOutputElements; } }

        /// <summary>Cells of connected ports that are undirected (drawn below the undirected ports).</summary>
        private DiagramCells UndirectedElements { get { return mUndirectedElements; } }

        /// <summary>The connected cells of the input ports, in keyboard order.</summary>
        private DiagramCells InputNavigationCells { get { return mInputNavigationCells; } }

        /// <summary>The connected cells of the output ports, in keyboard order.</summary>
        private DiagramCells OutputNavigationCells { get { return mOutputNavigationCells; } }

        /// <summary>The connected cells of the undirected ports, in keyboard order.</summary>
        private DiagramCells UndirectedNavigationCells { get { return mUndirectedNavigationCells; } }

        /// <summary>Height of a button: one line of text and its padding.</summary>
        private int CellHeight
        {
            get
            {
                int textHeight = Math.Max(MinimumTextSize.Height, Font != null ? Font.Height : 13);
                return textHeight + 8;
            }
        }

        /// <summary>
        /// Optional image drawn before the text of cells that show the parent/child relation;
        /// null draws none.
        /// </summary>
        internal Image ParentChildImage
        {
            get { return mParentChildImage; }
            set { mParentChildImage = value; }
        }

        /// <summary>
        /// Setting it centers the element in the width of the window (as far as the cells on the
        /// left allow); it is applied once the cells exist.
        /// </summary>
        private bool CenterMainHorizontally
        {
            get { return mCenterMainHorizontally; }
            set
            {
                mCenterMainHorizontally = value;
                if (value && MainCell != null)
                {
                    CenterMain();
                }
            }
        }

        /// <summary>The corner between the two scroll bars (empty unless both are shown).</summary>
        private Rectangle ScrollBarIntersection
        {
            get
            {
                if (vScrollBar == null || hScrollBar == null || !vScrollBar.Visible || !hScrollBar.Visible)
                {
                    return Rectangle.Empty;
                }
                return new Rectangle(vScrollBar.Left, hScrollBar.Top, vScrollBar.Width, hScrollBar.Height);
            }
        }

        private object ClipboardObject
        {
            get { return mClipboardObject; }
            set { mClipboardObject = value; }
        }

        private AFBaseElement ClipboardBaseElement
        {
            get { return mClipboardBaseElement; }
            set { mClipboardBaseElement = value; }
        }

        private AFNamedCollectionList<AFPort> ClipboardPorts
        {
            get { return mClipboardPorts; }
            set { mClipboardPorts = value; }
        }

        private Control OriginalDragFocusedControl
        {
            get { return mOriginalDragFocusedControl; }
            set { mOriginalDragFocusedControl = value; }
        }

        private string DragEnterErrorMessage
        {
            get { return mDragEnterErrorMessage; }
            set { mDragEnterErrorMessage = value; }
        }

        #endregion

        #region Layout

        /// <summary>
        /// Builds the cells of the shown element: its ports and, for each port, the connected ports
        /// of other elements; then places them in columns and updates the scroll bars. The active
        /// cell is kept when its object is still shown.
        /// </summary>
        private void RecalculateLayout()
        {
            object activeTag = ActiveCell != null ? ActiveCell.Tag : null;
            bool activeWasMain = ActiveCell != null && ActiveCell == MainCell;

            // The cells are placed in unscrolled positions; the scroll position is put back after.
            int horizontalValue = hScrollBar.Visible ? hScrollBar.Value : 0;
            int verticalValue = vScrollBar.Visible ? vScrollBar.Value : 0;
            hScrollBar.Value = 0;
            vScrollBar.Value = 0;

            ActiveCell = null;
            ActiveConnection = null;
            MainCell = null;
            InputPorts.Clear();
            OutputPorts.Clear();
            UndirectedPorts.Clear();
            InputElements.Clear();
            OutputElements.Clear();
            UndirectedElements.Clear();
            InputNavigationCells.Clear();
            OutputNavigationCells.Clear();
            UndirectedNavigationCells.Clear();

            try
            {
                if (AFBaseElement == null)
                {
                    return;
                }

                Font font = Font;
                MinimumTextSize = GetMinimumTextSize();
                int cellHeight = CellHeight;

                // The ports of the element, in name order.
                List<AFPort> ports = new List<AFPort>();
                foreach (AFPort port in AFBaseElement.Ports)
                {
                    if (AFValid(port))
                    {
                        ports.Add(port);
                    }
                }
                ports.Sort(delegate (AFPort x, AFPort y) { return ListViewColumnSorter.SpecialSort(x.Name, y.Name); });

                foreach (AFPort port in ports)
                {
                    DiagramCell portCell = new DiagramCell(this);
                    portCell.Tag = port;
                    portCell.Port = port;
                    portCell.Font = font;
                    portCell.TextLocation = DiagramCellTextLocation.Center;
                    portCell.ReadOnly = ReadOnly;
                    switch (port.Type)
                    {
                        case AFPortType.Input:
                            InputPorts.Add(portCell);
                            break;
                        case AFPortType.Output:
                            OutputPorts.Add(portCell);
                            break;
                        default:
                            UndirectedPorts.Add(portCell);
                            break;
                    }
                }

                // The connected ports of other elements, under the port they connect to.
                AFCollectionList<AFConnection> connections = Connections;
                if (connections != null)
                {
                    foreach (AFConnection connection in connections)
                    {
                        AddConnectionCell(connection);
                    }
                }

                // Widths of the columns.
                int inputPortWidth = MaxTextWidth(InputPorts) + (2 * kCellPadding);
                int outputPortWidth = MaxTextWidth(OutputPorts) + (2 * kCellPadding);
                int undirectedPortWidth = MaxTextWidth(UndirectedPorts) + (2 * kCellPadding);
                int leftWidth = MaxChildTextWidth(InputPorts);
                int rightWidth = MaxChildTextWidth(OutputPorts);
                int undirectedWidth = MaxChildTextWidth(UndirectedPorts);
                leftWidth = leftWidth > 0 ? leftWidth + (2 * kCellPadding) : 0;
                rightWidth = rightWidth > 0 ? rightWidth + (2 * kCellPadding) : 0;
                undirectedWidth = undirectedWidth > 0 ? undirectedWidth + (2 * kCellPadding) : 0;

                int textHeight = Math.Max(MinimumTextSize.Height, font.Height);
                int portRows = Math.Max(InputPorts.Count, OutputPorts.Count);
                int mainWidth = Math.Max(MinimumTextSize.Width + (2 * kCellPadding), 80);
                int mainHeight = Math.Max(2 * cellHeight, textHeight + 10 + (portRows * (cellHeight + 5)));

                // Columns from left to right: connected elements, input ports, element, output
                // ports, connected elements.
                int x = kMargin;
                int leftX = x;
                if (leftWidth > 0)
                {
                    x += leftWidth + kColumnGap;
                }
                int inputPortX = x;
                if (InputPorts.Count > 0)
                {
                    x += inputPortWidth + 1;
                }
                int mainX = x;
                x += mainWidth + 1;
                int outputPortX = x;
                if (OutputPorts.Count > 0)
                {
                    x += outputPortWidth + kColumnGap;
                }
                int rightX = x;

                AbsoluteMainElementLocation = new Point(mainX, kMargin);
                MainElementSize = new Size(mainWidth, mainHeight);

                SetColumn(InputPorts, inputPortX, inputPortWidth, cellHeight);
                SetChildColumn(InputPorts, leftX, leftWidth, cellHeight);
                SetColumn(OutputPorts, outputPortX, outputPortWidth, cellHeight);
                SetChildColumn(OutputPorts, rightX, rightWidth, cellHeight);

                // Undirected ports hang below the element; their connected elements to the right
                // of the port's middle.
                int undirectedPortX = mainX + Math.Max(0, (mainWidth - undirectedPortWidth) / 2);
                int undirectedX = undirectedPortX + (undirectedPortWidth / 2) + (2 * kEndAdder);
                SetColumn(UndirectedPorts, undirectedPortX, undirectedPortWidth, cellHeight);
                SetChildColumn(UndirectedPorts, undirectedX, undirectedWidth, cellHeight);

                // Vertical places (and keyboard groups).
                RepositionInput();
                RepositionOutput();
                RepositionUndirected();

                // Where the element would go when a connected element takes the middle.
                AbsoluteInputLocation = new Point(leftX, kMargin);
                AbsoluteOutputLocation = new Point(rightX, kMargin);
                AbsoluteUndirectedLocation = new Point(undirectedX, mainHeight + kMargin);
                InputSize = new Size(leftWidth, ColumnHeight(InputNavigationCells));
                OutputSize = new Size(rightWidth, ColumnHeight(OutputNavigationCells));
                UndirectedSize = new Size(undirectedWidth, ColumnHeight(UndirectedNavigationCells));

                DiagramCell main = new DiagramCell(this);
                main.Tag = AFBaseElement;
                main.Font = font;
                main.TextLocation = DiagramCellTextLocation.None;
                main.AbsoluteLocation = AbsoluteMainElementLocation;
                main.Size = MainElementSize;
                MainCell = main;

                SetTabOrder();

                if (CenterMainHorizontally)
                {
                    CenterMain();
                }

                // The active cell is kept when its object is still shown.
                if (activeWasMain)
                {
                    ActiveCell = MainCell;
                }
                else if (activeTag != null)
                {
                    ActiveCell = FindCellByTag(activeTag);
                }
                if (ActiveCell != null)
                {
                    ActiveCell.Selected = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                UpdateScrollBars();
                if (hScrollBar.Visible)
                {
                    hScrollBar.Value = Math.Min(horizontalValue, Math.Max(0, hScrollBar.Maximum - hScrollBar.LargeChange + 1));
                }
                if (vScrollBar.Visible)
                {
                    vScrollBar.Value = Math.Min(verticalValue, Math.Max(0, vScrollBar.Maximum - vScrollBar.LargeChange + 1));
                }
                IssueAutomationStructureInvalidatedChange(false);
                Invalidate();
            }
        }

        /// <summary>
        /// Adds the cell of the other end of a connection under the port of the shown element it
        /// uses.
        /// </summary>
        private void AddConnectionCell(AFConnection connection)
        {
            if (connection == null || connection.SourcePort == null || connection.DestinationPort == null)
            {
                return;
            }

            AFPort ourPort;
            AFPort otherPort;
            if (object.Equals(connection.Source, AFBaseElement) && FindPort(connection.SourcePort) != null)
            {
                ourPort = connection.SourcePort;
                otherPort = connection.DestinationPort;
            }
            else
            {
                ourPort = connection.DestinationPort;
                otherPort = connection.SourcePort;
            }

            DiagramCell portCell = FindPort(ourPort);
            if (portCell == null)
            {
                return;
            }

            DiagramCell cell = new DiagramCell(this);
            cell.Tag = otherPort;
            cell.Port = ourPort;
            cell.Connection = connection;
            cell.IsAnElement = true;
            cell.Font = Font;
            cell.TextLocation = DiagramCellTextLocation.Center;
            cell.Parent = portCell;
            // Elements outside the model are shown but cannot become the middle element.
            AFElement otherElement = otherPort.Element as AFElement;
            cell.ReadOnly = otherElement != null && !IsChildOfModel(otherElement);
            portCell.AddCell(cell);

            switch (otherPort.Type)
            {
                case AFPortType.Input:
                    InputElements.Add(cell);
                    break;
                case AFPortType.Output:
                    OutputElements.Add(cell);
                    break;
                default:
                    UndirectedElements.Add(cell);
                    break;
            }
        }

        private static int MaxTextWidth(DiagramCells cells)
        {
            int width = 0;
            foreach (DiagramCell cell in cells)
            {
                if (cell != null)
                {
                    width = Math.Max(width, DrawingHelper.MeasureRenderStringSize(cell.ToString(), cell.Font).Width);
                }
            }
            return width;
        }

        private static int MaxChildTextWidth(DiagramCells ports)
        {
            int width = 0;
            foreach (DiagramCell port in ports)
            {
                if (port != null && port.Cells != null)
                {
                    width = Math.Max(width, MaxTextWidth(port.Cells));
                }
            }
            return width;
        }

        private static void SetColumn(DiagramCells cells, int x, int width, int height)
        {
            foreach (DiagramCell cell in cells)
            {
                if (cell != null)
                {
                    cell.AbsoluteLocation = new Point(x, cell.AbsoluteLocation.Y);
                    cell.Size = new Size(width, height);
                }
            }
        }

        private static void SetChildColumn(DiagramCells ports, int x, int width, int height)
        {
            foreach (DiagramCell port in ports)
            {
                if (port != null && port.Cells != null)
                {
                    SetColumn(port.Cells, x, width, height);
                }
            }
        }

        private static int ColumnHeight(DiagramCells cells)
        {
            if (cells == null || cells.Count == 0)
            {
                return 0;
            }
            int top = int.MaxValue;
            int bottom = 0;
            foreach (DiagramCell cell in cells)
            {
                if (cell != null)
                {
                    top = Math.Min(top, cell.AbsoluteLocation.Y);
                    bottom = Math.Max(bottom, cell.AbsoluteLocation.Y + cell.Height);
                }
            }
            return top == int.MaxValue ? 0 : bottom - top;
        }

        /// <summary>
        /// Collects the connected cells of a group of ports into the group the arrow keys walk,
        /// each cell knowing its port.
        /// </summary>
        private void AddNavigationCells(DiagramCells navigationCells, DiagramCells ports)
        {
            if (navigationCells == null)
            {
                return;
            }
            navigationCells.Clear();
            if (ports == null)
            {
                return;
            }
            foreach (DiagramCell port in ports)
            {
                if (port == null || port.Cells == null)
                {
                    continue;
                }
                foreach (DiagramCell cell in port.Cells)
                {
                    if (cell != null)
                    {
                        cell.Parent = port;
                        cell.NavigationParent = navigationCells;
                        navigationCells.Add(cell);
                    }
                }
            }
        }

        /// <summary>Tab order follows the automation sibling order.</summary>
        private void SetTabOrder()
        {
            int index = 0;
            DiagramCells[] groups = new DiagramCells[] { InputElements, InputPorts, null, UndirectedPorts, UndirectedElements, OutputPorts, OutputElements };
            foreach (DiagramCells group in groups)
            {
                if (group == null)
                {
                    if (MainCell != null)
                    {
                        MainCell.TabIndex = index++;
                    }
                    continue;
                }
                foreach (DiagramCell cell in group)
                {
                    if (cell != null)
                    {
                        cell.TabIndex = index++;
                    }
                }
            }
        }

        /// <summary>
        /// Makes a cell for one port of a pair of ports (the first port of an element template
        /// matched with a port of another), placed at its index below <paramref name="location"/>.
        /// </summary>
        private DiagramCell CreateCell(Point location, int index, AFPort port, AFPort pairedPort, bool isElement)
        {
            if (port == null)
            {
                return null;
            }
            DiagramCell cell = new DiagramCell(this);
            cell.Tag = port;
            cell.Port = pairedPort;
            cell.IsAnElement = isElement;
            cell.Font = Font;
            cell.TextLocation = DiagramCellTextLocation.Center;
            int width = DrawingHelper.MeasureRenderStringSize(cell.ToString(), Font).Width + (2 * kCellPadding);
            cell.AbsoluteLocation = new Point(location.X, location.Y + (index * (5 + CellHeight)));
            cell.Size = new Size(width, CellHeight);
            return cell;
        }

        /// <summary>The cell of a port of the shown element; null when it has none.</summary>
        private DiagramCell FindPort(AFPort port)
        {
            if (port == null)
            {
                return null;
            }
            DiagramCells[] groups = new DiagramCells[] { InputPorts, OutputPorts, UndirectedPorts };
            foreach (DiagramCells group in groups)
            {
                foreach (DiagramCell cell in group)
                {
                    AFPort cellPort = cell != null ? cell.Tag as AFPort : null;
                    if (cellPort != null && SamePort(cellPort, port))
                    {
                        return cell;
                    }
                }
            }
            return null;
        }

        private static bool SamePort(AFPort port1, AFPort port2)
        {
            if (object.ReferenceEquals(port1, port2))
            {
                return true;
            }
            if (port1 == null || port2 == null)
            {
                return false;
            }
            return object.Equals(port1.Element, port2.Element)
                && string.Equals(port1.Name, port2.Name, StringComparison.OrdinalIgnoreCase);
        }

        private DiagramCell FindCellByTag(object tag)
        {
            if (tag == null)
            {
                return null;
            }
            if (MainCell != null && object.Equals(MainCell.Tag, tag))
            {
                return MainCell;
            }
            DiagramCells[] groups = new DiagramCells[] { InputPorts, OutputPorts, UndirectedPorts, InputElements, OutputElements, UndirectedElements };
            foreach (DiagramCells group in groups)
            {
                DiagramCell cell = group.FindCell(tag);
                if (cell != null)
                {
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the whole diagram so the element is in the middle of the window, without pushing
        /// the cells on the left out of it.
        /// </summary>
        private void CenterMain()
        {
            mCenterMainHorizontally = false;
            if (MainCell == null)
            {
                return;
            }

            int available = ClientSize.Width - (vScrollBar != null && vScrollBar.Visible ? vScrollBar.Width : 0);
            int mainX = AbsoluteMainElementLocation.X;
            int wanted = (available - MainElementSize.Width) / 2;
            Rectangle content = ContentRectangle();
            int delta = wanted - mainX;
            // The left edge of the diagram stays at the margin at least.
            delta = Math.Max(delta, kMargin - content.Left);
            if (delta == 0)
            {
                return;
            }

            OffsetCells(delta, 0);
            MainCell.Offset(delta, 0);
            AbsoluteMainElementLocation = new Point(AbsoluteMainElementLocation.X + delta, AbsoluteMainElementLocation.Y);
            AbsoluteInputLocation = new Point(AbsoluteInputLocation.X + delta, AbsoluteInputLocation.Y);
            AbsoluteOutputLocation = new Point(AbsoluteOutputLocation.X + delta, AbsoluteOutputLocation.Y);
            AbsoluteUndirectedLocation = new Point(AbsoluteUndirectedLocation.X + delta, AbsoluteUndirectedLocation.Y);
            UpdateScrollBars();
            Invalidate();
        }

        /// <summary>The area all cells take, unscrolled.</summary>
        private Rectangle ContentRectangle()
        {
            Rectangle content = Rectangle.Empty;
            if (MainCell != null)
            {
                content = new Rectangle(MainCell.AbsoluteLocation, MainCell.Size);
            }
            DiagramCells[] groups = new DiagramCells[] { InputPorts, OutputPorts, UndirectedPorts, InputElements, OutputElements, UndirectedElements };
            foreach (DiagramCells group in groups)
            {
                foreach (DiagramCell cell in group)
                {
                    if (cell != null)
                    {
                        content = Union(content, new Rectangle(cell.AbsoluteLocation, cell.Size));
                    }
                }
            }
            return content;
        }

        #endregion

        #region Scrolling

        /// <summary>
        /// The drawing position of an unscrolled position.
        /// </summary>
        internal Point AdjustForScroll(Point point)
        {
            int x = point.X;
            int y = point.Y;
            if (hScrollBar != null && hScrollBar.Visible)
            {
                x -= hScrollBar.Value;
            }
            if (vScrollBar != null && vScrollBar.Visible)
            {
                y -= vScrollBar.Value;
            }
            return new Point(x, y);
        }

        /// <summary>
        /// Shows a scroll bar for each direction the diagram does not fit in, sized to the diagram.
        /// </summary>
        private void UpdateScrollBars()
        {
            if (hScrollBar == null || vScrollBar == null)
            {
                return;
            }

            Rectangle content = ContentRectangle();
            int contentWidth = content.IsEmpty ? 0 : content.Right + kMargin;
            int contentHeight = content.IsEmpty ? 0 : content.Bottom + kMargin;

            Size client = ClientSize;
            bool needH = contentWidth > client.Width;
            bool needV = contentHeight > client.Height;
            // A bar takes room from the other direction.
            if (needH && !needV)
            {
                needV = contentHeight > client.Height - hScrollBar.Height;
            }
            if (needV && !needH)
            {
                needH = contentWidth > client.Width - vScrollBar.Width;
            }

            int visibleWidth = Math.Max(1, client.Width - (needV ? vScrollBar.Width : 0));
            int visibleHeight = Math.Max(1, client.Height - (needH ? hScrollBar.Height : 0));

            ConfigureScrollBar(hScrollBar, needH, contentWidth, visibleWidth);
            ConfigureScrollBar(vScrollBar, needV, contentHeight, visibleHeight);

            hScrollBar.Bounds = new Rectangle(0, client.Height - hScrollBar.Height, visibleWidth, hScrollBar.Height);
            vScrollBar.Bounds = new Rectangle(client.Width - vScrollBar.Width, 0, vScrollBar.Width, visibleHeight);
        }

        private void ConfigureScrollBar(ScrollBar bar, bool visible, int content, int visible1)
        {
            if (!visible)
            {
                bar.Value = 0;
                bar.Visible = false;
                return;
            }
            bar.Minimum = 0;
            bar.Maximum = Math.Max(0, content);
            bar.LargeChange = Math.Max(1, visible1);
            bar.SmallChange = Math.Max(1, CellHeight);
            int maxValue = Math.Max(0, bar.Maximum - bar.LargeChange + 1);
            if (bar.Value > maxValue)
            {
                bar.Value = maxValue;
            }
            bar.Visible = true;
        }

        /// <summary>Scrolls so the cell is entirely in view.</summary>
        private void EnsureCellVisible(DiagramCell cell)
        {
            if (cell == null)
            {
                return;
            }
            Rectangle absolute = new Rectangle(cell.AbsoluteLocation, cell.Size);
            if (hScrollBar.Visible)
            {
                int visibleWidth = hScrollBar.Width;
                int value = hScrollBar.Value;
                if (absolute.Left - kMargin < value)
                {
                    value = Math.Max(0, absolute.Left - kMargin);
                }
                else if (absolute.Right + kMargin > value + visibleWidth)
                {
                    value = absolute.Right + kMargin - visibleWidth;
                }
                hScrollBar.Value = Math.Max(hScrollBar.Minimum, Math.Min(value, Math.Max(0, hScrollBar.Maximum - hScrollBar.LargeChange + 1)));
            }
            if (vScrollBar.Visible)
            {
                int visibleHeight = vScrollBar.Height;
                int value = vScrollBar.Value;
                if (absolute.Top - kMargin < value)
                {
                    value = Math.Max(0, absolute.Top - kMargin);
                }
                else if (absolute.Bottom + kMargin > value + visibleHeight)
                {
                    value = absolute.Bottom + kMargin - visibleHeight;
                }
                vScrollBar.Value = Math.Max(vScrollBar.Minimum, Math.Min(value, Math.Max(0, vScrollBar.Maximum - vScrollBar.LargeChange + 1)));
            }
        }

        /// <summary>Automation asks for a cell to be scrolled into view (from any thread).</summary>
        internal void AutomationEnsureCellVisible(DiagramCell cell)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    Invoke(new MethodInvoker(delegate { AutomationEnsureCellVisible(cell); }));
                }
                return;
            }
            EnsureCellVisible(cell);
            Invalidate();
        }

        private void hScrollBar_ValueChanged(object sender, EventArgs e)
        {
            ClearToolTip();
            Invalidate();
        }

        private void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            ClearToolTip();
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (MainCell == null)
            {
                return;
            }
            UpdateScrollBars();
            // While the diagram fits, the element stays in the middle of the window.
            if (!hScrollBar.Visible && NewMainCell == null)
            {
                CenterMain();
            }
            Invalidate();
        }

        #endregion

        #region Selection and commands

        /// <summary>
        /// Makes the cell the active (selected) one; used by UI Automation, from any thread.
        /// </summary>
        internal void SetToActiveCell(DiagramCell cell)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    Invoke(new MethodInvoker(delegate { SetToActiveCell(cell); }));
                }
                return;
            }
            if (cell == null || cell == ActiveCell)
            {
                return;
            }
            DiagramCell lastCell = ActiveCell;
            ActiveCell = cell;
            Invalidate(lastCell, cell);
            if (!Focused)
            {
                Focus();
            }
            IssueAutomationSelectionChanged(false);
        }

        /// <summary>Hides the tooltip of the diagram.</summary>
        private void ClearToolTip()
        {
            try
            {
                if (toolTip != null)
                {
                    toolTip.Hide(this);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The element belongs to the model (is the model or below it), so it can be shown in the
        /// middle of its diagram.
        /// </summary>
        private bool IsChildOfModel(AFElement element)
        {
            AFModel model = AFModel;
            if (element == null || model == null)
            {
                return true;
            }
            try
            {
                AFElement current = element;
                int depth = 0;
                while (current != null && depth++ < 1000)
                {
                    if (object.Equals(current, model))
                    {
                        return true;
                    }
                    current = current.Parent;
                }
            }
            catch (Exception)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Records a transfer through a port of the shown element in the case: the new transfer's
        /// properties are shown, with the port as its destination (input port) or source (others).
        /// </summary>
        private void AddTransfer(AFPort port, AFCase afCase, AFPort otherPort)
        {
            if (port == null || afCase == null || ReadOnly)
            {
                return;
            }
            AFTransfer transfer = AFOperations.NewTransfer(this, afCase.Database, null, null, null, false);
            if (transfer == null)
            {
                return;
            }
            try
            {
                if (port.Type == AFPortType.Input)
                {
                    transfer.SetDestination(port);
                    if (otherPort != null)
                    {
                        transfer.SetSource(otherPort);
                    }
                }
                else
                {
                    transfer.SetSource(port);
                    if (otherPort != null)
                    {
                        transfer.SetDestination(otherPort);
                    }
                }
                AFOperations.PerformCommand(this, AFMenu.MenuCommand.Properties, transfer, afCase, null);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
            finally
            {
                ResetConnections();
            }
        }

        /// <summary>Reads the connections again and rebuilds the cells (the scroll position is kept).</summary>
        private void ResetConnections()
        {
            mConnections = null;
            UpdatePortCounts();
            RecalculateLayout();
        }

        /// <summary>
        /// Takes the current visual-style setting into account (the pens and the arrow head of
        /// the lines are made again).
        /// </summary>
        private void ResetRenderWithVisualStyles()
        {
            if (mLinePen != null)
            {
                mLinePen.Dispose();
            }
            if (mActiveLinePen != null)
            {
                mActiveLinePen.Dispose();
            }
            if (mAdjustableArrowCap != null)
            {
                mAdjustableArrowCap.Dispose();
            }
            mAdjustableArrowCap = new AdjustableArrowCap(4, 5, true);
            mLinePen = new Pen(SystemColors.ControlDarkDark, 1f);
            mActiveLinePen = new Pen(SystemColors.Highlight, 2f);
        }

        private void afMenu_Opening(object sender, CancelEventArgs e)
        {
            if (afMenu == null)
            {
                return;
            }
            DiagramCell cell = ActiveCell;
            if (cell == null || cell.Tag == null)
            {
                e.Cancel = true;
                return;
            }
            afMenu.ReadOnly = ReadOnly;
            afMenu.AFObject = cell.Connection != null ? (object)cell.Connection : cell.Tag;
            afMenu.AFContext = AFModel;
        }

        /// <summary>
        /// After a change: selects what the last command made (a new connection) and raises the
        /// pending automation events.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
            try
            {
                if (mNewlySelectedPortElement != null)
                {
                    SelectedPortElementCombination combination = mNewlySelectedPortElement;
                    mNewlySelectedPortElement = null;
                    ResetConnections();
                    SelectPortElementCell(new SelectedConnection(combination.MainPort, combination.AttachedPort));
                }
                else if (mSelectedConnection != null)
                {
                    SelectedConnection connection = mSelectedConnection;
                    mSelectedConnection = null;
                    SelectPortElementCell(connection);
                }
                if (mSelectedPort != null)
                {
                    AFPort port = mSelectedPort;
                    mSelectedPort = null;
                    if (ActiveConnection == null)
                    {
                        SelectPortCell(port);
                    }
                }

                CheckAutomationFocusChange(false);
                CheckAutomationStructureAddChange(false);
                CheckAutomationStructureRemoveChange(false);
                CheckAutomationStructureInvalidatedChange(false);
                CheckAutomationStructureReorderedChange(false);
                CheckAutomationSelectionChanged(false);
                CheckAutomationAddedToSelectionChanged(false);
                CheckAutomationRemovedFromSelectionChanged(false);
            }
            catch (Exception)
            {
            }
            Invalidate();
        }

        /// <summary>
        /// A change of the element or the model (a connection made or removed) rebuilds the diagram.
        /// </summary>
        protected override void ReinitializeAll()
        {
            if (AFBaseElement == null || !AFValid(AFBaseElement))
            {
                InitializeObject(null);
                return;
            }
            ResetConnections();
        }

        protected override void object_Changed(object sender, AFChangedEventArgs e)
        {
            base.object_Changed(sender, e);
            if (object.Equals(sender, AFBaseElement) || object.Equals(sender, AFModel))
            {
                CallReinitializeAll = true;
            }
        }

        #endregion

        #region Moving an element to the middle

        /// <summary>
        /// One step of the move started by ResetMainElement: the chosen cell moves to the middle and
        /// grows to the element's size while the element moves to its new side; after the last
        /// step the diagram of the chosen element is shown.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            DiagramCell cell = NewMainCell;
            if (cell == null || MainCell == null)
            {
                timer.Stop();
                mAnimationStep = 0;
                return;
            }

            mAnimationStep++;
            if (mAnimationStep < kAnimationSteps)
            {
                cell.Offset(-Delta.X, -Delta.Y);
                cell.Size = new Size(Math.Max(1, cell.Width + DeltaDimension.Width), Math.Max(1, cell.Height + DeltaDimension.Height));
                MainCell.Offset(-MainCellDelta.X, -MainCellDelta.Y);
                Invalidate();
                return;
            }

            timer.Stop();
            mAnimationStep = 0;
            NewMainCell = null;

            AFPort port = cell.Tag as AFPort;
            AFBaseElement element = port != null ? port.Element : null;
            if (element == null || !AFValid(element))
            {
                RecalculateLayout();
                return;
            }

            InitializeObject(element);
            ActiveCell = MainCell;
            if (MainCell != null)
            {
                SetSelection(MainCell, true);
            }
            OnSelectionChanged(new SelectionChangeEventArgs(element, true));
            IssueAutomationStructureInvalidatedChange(false);
        }

        #endregion
    }
}
