/*
 * Models one box in a connection diagram and exposes it to UI Automation clients. The box can
 * stand for an element or a port, and it carries the object it shows, its position and size, text
 * placement and child cells. Text bounds are cached in mTextRectangle. Every setter that changes
 * position, size, font, tag or text placement clears that cache, and the TextRectangle getter
 * rebuilds it. The automation members (navigation, focus, selection, invoke, property values) pass
 * screen geometry, scrolling, sibling lookup and the active cell to the owning ConnectionDiagram.
 * When no diagram is attached, most of them return null or false.
 */
using System;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Sorting, equality, hashing and the automation Name and Value all come from Tag, through
	/// ToString. Two cells showing the same object therefore sort together and share a hash code.
	/// </summary>
	internal class DiagramCell : IComparable, IRawElementProviderFragment, IRawElementProviderSimple
																, ISelectionItemProvider
																, IValueProvider
																, IInvokeProvider
	{
		private DiagramCellTextLocation mTextLocation;
		private bool mSelected = false;
		private bool mIsAnElement = false;
		private bool mPressed = false;
		private bool mPressing = false;
		private bool mReadOnly = false;
		private bool mShowParentChildImage = false;

		/// <summary>
		/// Stays -1 until a caller assigns a tab order.
		/// </summary>
		private int mTabIndex = -1;
		private bool mTabStop = true;

		/// <summary>
		/// Gets or sets a value indicating whether the item can be selected (via Tab, or automation).
		/// if this value is true and <p see cref="ReadOnly"/> is also true, then the item can only be selected via automation.
		/// </summary>
		/// <value><c>true</c> if [tab stop]; otherwise, <c>false</c>.</value>
		protected bool Selectable
		{
			get
			{
				// This gates SetFocus, Select, IsSelected and whether the SelectionItem pattern is
				// offered, so a read-only cell or one with no tab stop cannot be focused or
				// selected through automation.
				return (mTabStop && !mReadOnly);
			}
		}

		public bool ShowParentChildImage
		{
			get
			{
				return mShowParentChildImage;
			}
			set
			{
				mShowParentChildImage = value;
			}
		}

		public bool IsInputPort
		{
			get
			{
				// The port checks read Tag, not the separate Port property, so a cell whose Port
				// is set but whose Tag is not an AFPort reports false from all three.
				AFPort port = this.Tag as AFPort;
				return (port != null && port.Type == AFPortType.Input);
			}
		}

		public bool IsOutputPort
		{
			get
			{
				AFPort port = this.Tag as AFPort;
				return (port != null && port.Type == AFPortType.Output);
			}
		}

		public bool IsUndirectedPort
		{
			get
			{
				AFPort port = this.Tag as AFPort;
				return (port != null && port.Type == AFPortType.Undirected);
			}
		}

		/// <summary>
		/// Kept apart from Tag; setting it only clears the cached text bounds and does not change
		/// how the cell names or compares itself.
		/// </summary>
		private AFPort mPort = null;
		private AFConnection mConnection = null;

		private DiagramCell mParent = null;
		private DiagramCells mCells = null;

		private DiagramCells mNavigationParent = null;

		public AFConnection Connection
		{
			get
			{
				return mConnection;
			}
			set
			{
				mConnection = value;
			}
		}

		private ConnectionDiagram mConnectionDiagram = null;

		public bool ReadOnly
		{
			get
			{
				return mReadOnly;
			}
			set
			{
				mReadOnly = value;
			}
		}

		public DiagramCells NavigationParent
		{
			get
			{
				return mNavigationParent;
			}
			set
			{
				mNavigationParent = value;
			}
		}

		public ConnectionDiagram ConnectionDiagram
		{
			get
			{
				return mConnectionDiagram;
			}
			set
			{
				mConnectionDiagram = value;
			}
		}

		public DiagramCell Parent
		{
			get
			{
				return mParent;
			}
			set
			{
				mParent = value;
			}
		}

		/// <summary>
		/// The diagram may be null. Automation members then return null, false or an empty
		/// rectangle instead of delegating.
		/// </summary>
		public DiagramCell(ConnectionDiagram connectionDiagram)
		{
			ConnectionDiagram = connectionDiagram;
		}

		/// <summary>
		/// TextRectangle returns this empty rectangle while Font is null or the text is empty,
		/// because it only rebuilds the cache when both are present.
		/// </summary>
		public void ClearTextRectangle()
		{
			mTextRectangle = new System.Drawing.Rectangle();
		}

		private System.Drawing.Font mFont = null;
		private System.Drawing.Size mSize = new System.Drawing.Size();
		private System.Drawing.Rectangle mTextRectangle = new System.Drawing.Rectangle();
		private System.Drawing.Point mLocation = new System.Drawing.Point();
		private Object mTag = null;

		public void Offset(int deltaX, int deltaY)
		{
			Offset(deltaX, deltaY, false);
		}

		/// <summary>
		/// Moves the stored absolute location, not the scroll-adjusted one. For example, (10,20)
		/// offset by (5,-3) becomes (15,17). Children move by the same delta only when
		/// bChildrenAlso is true, and null entries in Cells are skipped.
		/// </summary>
		public void Offset(int deltaX, int deltaY, bool bChildrenAlso)
		{
			this.UpdateXPosition(mLocation.X + deltaX);
			this.UpdateYPosition(mLocation.Y + deltaY);

			if (bChildrenAlso && (this.Cells != null) && (this.Cells.Count > 0))
			{
				foreach (DiagramCell item in this.Cells)
				{
					if (item != null)
					{
						item.Offset(deltaX, deltaY, bChildrenAlso);
					}
				}
			}

			this.ClearTextRectangle();
		}

		public void UpdateXPosition(int x)
		{
			mLocation.X = x;
			this.ClearTextRectangle();
		}

		public void UpdateYPosition(int y)
		{
			mLocation.Y = y;
			this.ClearTextRectangle();
		}

		/// <summary>
		/// Returns null both when there are no children and when FindChildIndex reports no match (a
		/// negative index).
		/// </summary>
		public DiagramCell FindChildCell(object item)
		{
			if ((this.Cells == null) || (this.Cells.Count <= 0))
				return null;

			DiagramCell cell = null;
			int loc = FindChildIndex(item);
			if (loc >= 0)
			{
				cell = this.Cells[loc];
			}
			return cell;
		}

		public int FindChildIndex(object item)
		{
			if ((this.Cells == null) || (this.Cells.Count <= 0))
				return -1;

			return this.Cells.FindIndex(item);
		}

		public DiagramCells Cells
		{
			get
			{
				return mCells;
			}
			set
			{
				mCells = value;
			}
		}

		/// <summary>
		/// Creates the child collection on first use, bound to this cell's diagram. A cell that
		/// IndexOf already finds is not added again, so repeated calls are harmless.
		/// </summary>
		public void AddCell(DiagramCell cell)
		{
			if (cell != null)
			{
				if (this.Cells == null)
				{
					this.Cells = new DiagramCells(this.ConnectionDiagram);
				}

				if (this.Cells.IndexOf(cell) < 0)
				{
					this.Cells.Add(cell);
				}
			}
		}

		#region IComparable Members

		/// <summary>
		/// Compares by display text. A DiagramCell argument is replaced by its ToString(). Any
		/// other argument is used only if it is a string; otherwise it becomes null, and
		/// String.Compare puts null before every string. Port cells sort with the list sorter's
		/// special rule instead of plain culture order.
		/// </summary>
		public int CompareTo(object obj)
		{
			object target = obj;

			DiagramCell dcCompare = (obj as DiagramCell);
			if (dcCompare != null)
			{
				target = dcCompare.ToString();
			}

			if (Tag is AFPort)
			{
				// special sorting for port
				return ListViewColumnSorter.SpecialSort(ToString(), target as String);
			}
			return String.Compare(ToString(), target as String, StringComparison.CurrentCulture);
		}

		#endregion IComparable Members

		public bool Pressing
		{
			get
			{
				return mPressing;
			}
			set
			{
				mPressing = value;
			}
		}

		public bool Pressed
		{
			get
			{
				return mPressed;
			}

			set
			{
				mPressed = value;
			}
		}

		public bool IsAnElement
		{
			get
			{
				return mIsAnElement;
			}

			set
			{
				mIsAnElement = value;
			}
		}

		public AFPort Port
		{
			get
			{
				return mPort;
			}

			set
			{
				mPort = value;
				ClearTextRectangle();
			}
		}

		public DiagramCellTextLocation TextLocation
		{
			get
			{
				return mTextLocation;
			}

			set
			{
				mTextLocation = value;
				ClearTextRectangle();
			}
		}

		/// <summary>
		/// Maps text placement to a StringAlignment: Right gives Far, Left gives Near, and Center,
		/// None or any other value gives Center.
		/// </summary>
		public StringAlignment Alignment
		{
			get
			{
				System.Drawing.StringAlignment alignment = StringAlignment.Center;
				switch (TextLocation)
				{
					case OSIsoft.AF.UI.DiagramCellTextLocation.Right:
						{
							alignment = StringAlignment.Far;
							break;
						}
					case OSIsoft.AF.UI.DiagramCellTextLocation.Left:
						{
							alignment = StringAlignment.Near;
							break;
						}
					default:
					case OSIsoft.AF.UI.DiagramCellTextLocation.Center:
						{
							break;
						}
				}

				return alignment;
			}
		}

		/// <summary>
		/// Screen bounds come from the diagram. Without a diagram this is Rectangle.Empty, and
		/// BoundingRectangle becomes a zero-size Rect.
		/// </summary>
		internal Rectangle AutomationRectangle
		{
			get
			{
				Rectangle rect = Rectangle.Empty;
				if (ConnectionDiagram != null)
				{
					rect = ConnectionDiagram.GetScreenBounds(this);
				}
				return rect;
			}
		}

		/// <summary>
		/// With placement None the text uses the cell's own rectangle. Otherwise the measured text
		/// is centred vertically on the cell, and its x depends on placement. Center: for
		/// Location.X 100, Rectangle.Right 180 and text width 40, (100+180)/2 - 20 - 1 = 119, kept
		/// no further left than 100. Right starts one pixel past the right edge. Left ends two
		/// pixels before the left edge. The result is recomputed and cached on each call, and it is
		/// scroll-adjusted because it uses Location.
		/// </summary>
		public Rectangle TextRectangle
		{
			get
			{
				if (TextLocation == DiagramCellTextLocation.None)
				{
					return Rectangle;
				}

				string text = ToString();

				// Without a font or text nothing is measured, and the last cached rectangle is
				// returned; after any clear that is an empty one.
				if (Font != null && !String.IsNullOrEmpty(text))
				{
					System.Drawing.Size size = DrawingHelper.MeasureRenderStringSize(text, Font);

					System.Drawing.Point centerRectPoint = DrawingHelper.GetCenterLocation(this.Rectangle, size);

					int x = Location.X;
					int y = centerRectPoint.Y;

					switch (TextLocation)
					{
						case DiagramCellTextLocation.Center:
							{
								// Rectangle.Right here is X+Width, one more than this class's own
								// Right property.
								x = Math.Max(x, (x + Rectangle.Right)/2 - size.Width/2 - 1);
								break;
							}
						case DiagramCellTextLocation.Right:
							{
								x = Rectangle.Right + 1;
								break;
							}
						case DiagramCellTextLocation.Left:
							{
								x = Location.X - size.Width - 2;
								break;
							}
						default:
						{
							break;
						}
					}

					mTextRectangle = new System.Drawing.Rectangle(x, y, size.Width, size.Height);
				}

				return mTextRectangle;
			}
		}

		public System.Drawing.Font Font
		{
			get
			{
				return mFont;
			}

			set
			{
				mFont = value;
				ClearTextRectangle();
			}
		}

		public int TabIndex
		{
			get
			{
				return mTabIndex;
			}

			set
			{
				mTabIndex = value;
			}
		}

		public bool TabStop
		{
			get
			{
				return mTabStop;
			}

			set
			{
				mTabStop = value;
			}
		}

		/// <summary>
		/// Element cells use the tag's own ToString(); any other tag is named through
		/// AFHelper.GetName. A cell with no tag yields an empty string, so its automation Name and
		/// Value are empty.
		/// </summary>
		public override string ToString()
		{
			if (Tag != null)
			{
				if (IsAnElement)
				{
					return Tag.ToString();
				}
				else
				{
					return AFHelper.GetName(Tag);
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Two cells are equal only if they are the same instance. Any other object is compared
		/// with Tag, so a cell equals the AF object it displays, which lets lookups by AF object
		/// find the cell.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is DiagramCell)
			{
				return base.Equals(obj);
			}

			return AFHelper.AFObjectsEqual(Tag, obj);
		}

		/// <summary>
		/// Uses the tag's hash so it matches comparisons made against Tag. A cell with no tag falls
		/// back to the hash of its own instance.
		/// </summary>
		public override int GetHashCode()
		{
			if (Tag != null)
				return Tag.GetHashCode();

			return base.GetHashCode();
		}

		/// <summary>
		/// Gets or sets the object associated with the cell.
		/// </summary>
		/// <value>The object of the cell.</value>
		public Object Tag
		{
			get
			{
				return mTag;
			}

			set
			{
				mTag = value;
				ClearTextRectangle();
			}
		}

		public bool Selected
		{
			get
			{
				return mSelected;
			}

			set
			{
				mSelected = value;
			}
		}

		/// <summary>
		/// Returns the Diagram Cell's absolute location, not translated by scroll bar positions.
		/// </summary>
		public System.Drawing.Point AbsoluteLocation
		{
			get
			{
				return mLocation;
			}

			set
			{
				this.UpdateXPosition(value.X);
				this.UpdateYPosition(value.Y);
				this.ClearTextRectangle();
			}
		}

		public System.Drawing.Point Location
		{
			// Shifts the stored point by the diagram's scroll position. Drawing-side members such
			// as Rectangle and the edge properties build on this adjusted value.
			get
			{
				System.Drawing.Point point = AbsoluteLocation;
				if (ConnectionDiagram != null)
				{
					return ConnectionDiagram.AdjustForScroll(point);
				}
				return point;
			}

			// Writes the same stored fields as the AbsoluteLocation setter, with no scroll
			// adjustment applied to the value.
			set
			{
				this.UpdateXPosition(value.X);
				this.UpdateYPosition(value.Y);
				this.ClearTextRectangle();
			}
		}

		public System.Drawing.Size Size
		{
			get
			{
				return mSize;
			}

			set
			{
				mSize = value;
				ClearTextRectangle();
			}
		}

		public int Width
		{
			get
			{
				return this.Size.Width;
			}
		}

		public int Height
		{
			get
			{
				return this.Size.Height;
			}
		}

		public int Left
		{
			get
			{
				return this.Location.X;
			}
		}

		/// <summary>
		/// Inclusive last pixel column: X 10 with width 5 gives 14. Bottom follows the same rule.
		/// </summary>
		public int Right
		{
			get
			{
				return this.Location.X + this.Size.Width - 1;
			}
		}

		public int Top
		{
			get
			{
				return Location.Y;
			}
		}

		public int Bottom
		{
			get
			{
				return Location.Y + this.Size.Height - 1;
			}
		}

		/// <summary>
		/// The middle points use integer division, so odd spans round down; Left 10 and Right 15
		/// give x 12.
		/// </summary>
		public System.Drawing.Point TopMiddle
		{
			get
			{
				return new System.Drawing.Point((this.Left + this.Right) / 2, Location.Y);
			}
		}

		public System.Drawing.Point BottomMiddle
		{
			get
			{
				return new System.Drawing.Point((this.Left + this.Right) / 2, this.Bottom);
			}
		}

		public System.Drawing.Point LeftCenter
		{
			get
			{
				return new System.Drawing.Point(Location.X, (this.Top + this.Bottom) / 2);
			}
		}

		public System.Drawing.Point RightCenter
		{
			get
			{
				return new System.Drawing.Point(this.Right, (this.Top + this.Bottom) / 2);
			}
		}

		/// <summary>
		/// Built from the scroll-adjusted Location. The setter stores its location through the
		/// Location setter and then sets Size.
		/// </summary>
		public System.Drawing.Rectangle Rectangle
		{
			get
			{
				return new System.Drawing.Rectangle(Location, Size);
			}
			set
			{
				this.Location = value.Location;
				this.Size = value.Size;
				ClearTextRectangle();
			}
		}


		/// <summary>
		/// Refuses with ElementNotEnabledException when there is no diagram, the diagram is
		/// disabled, or the cell is read-only. Any failure while the diagram handles the press is
		/// reported to the client as ElementNotAvailableException.
		/// </summary>
		void IInvokeProvider.Invoke()
		{
			if (ConnectionDiagram == null || !ConnectionDiagram.Enabled || this.ReadOnly)
				throw new ElementNotEnabledException();

			try
			{
				ConnectionDiagram.AutomationSpacedPressed(this);
			}
			catch (Exception)
			{
				throw new ElementNotAvailableException();
			}
		}

		/// <summary>
		/// The cell itself implements the patterns it offers. Value and Invoke are always offered;
		/// SelectionItem is offered only while Selectable. Any other pattern returns null.
		/// </summary>
		public object GetPatternProvider(int patternId)
		{
			if ((patternId == SelectionItemPatternIdentifiers.Pattern.Id && Selectable)
				|| patternId == ValuePatternIdentifiers.Pattern.Id
				|| ((patternId == InvokePatternIdentifiers.Pattern.Id)))
			{
				return this;
			}
			return null;
		}

		/// <summary>
		/// The properties handled here take priority. Anything not matched falls through to
		/// DefaultPropertyValue.
		/// </summary>
		public object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
			{
				return ToString();
			}

			else if (AutomationElementIdentifiers.AcceleratorKeyProperty.Id == propertyId)
			{
				// The resource key text is reported only for editable, selectable cells; other
				// cells report an empty accelerator.
				if (!this.ReadOnly && Selectable)
				{
					return OSIsoft.AF.UI.Properties.Resources.UI_CellAcceleratorKey;
				}
				else
				{
					return string.Empty;
				}
			}

			else if (AutomationElementIdentifiers.LocalizedControlTypeProperty.Id == propertyId)
			{
				return String.Empty;
			}

			else if (AutomationElementIdentifiers.ControlTypeProperty.Id == propertyId)
			{
				return ControlType.Custom.Id;
			}

			else if (AutomationElementIdentifiers.IsTableItemPatternAvailableProperty.Id == propertyId)
			{
				return Selectable;
			}

			else if (AutomationElementIdentifiers.IsTablePatternAvailableProperty.Id == propertyId)
			{
				return false;
			}

			else if (AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id == propertyId)
			{
				return true;
			}

			// return values from DefaultPropertyValue() for unhandled values.
			else
				return DefaultPropertyValue(propertyId);
		}

		/// <summary>
		/// Supplies fallback values for the standard element properties and returns null for any
		/// property not listed.
		/// </summary>
		protected object DefaultPropertyValue(int propertyId)
		{
			if (AutomationElementIdentifiers.AutomationIdProperty.Id == propertyId)
			{
				// Per MSDN the AutomationId should be unique among siblings,
				// it doesn't have to be globally unique.
				return String.Format("{0} {1}", -1, -1);
			}

			else if (AutomationElementIdentifiers.BoundingRectangleProperty.Id == propertyId)
			{
				return this.BoundingRectangle;
			}

			else if (AutomationElementIdentifiers.IsContentElementProperty.Id == propertyId)
			{
				return true;
			}

			else if (AutomationElementIdentifiers.IsControlElementProperty.Id == propertyId)
			{
				return true;
			}

			else if (AutomationElementIdentifiers.IsEnabledProperty.Id == propertyId)
			{
				return ConnectionDiagram != null ? ConnectionDiagram.Enabled : false;
			}

			else if (AutomationElementIdentifiers.IsExpandCollapsePatternAvailableProperty.Id == propertyId)
			{
				return false;
			}

			else if (AutomationElementIdentifiers.IsInvokePatternAvailableProperty.Id == propertyId)
			{
				return AutomationElementIdentifiers.NotSupported;
			}

			else if (AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id == propertyId)
			{
				return true;
			}

			else if (AutomationElementIdentifiers.IsOffscreenProperty.Id == propertyId)
			{
				bool wasClipped = false;
				if (ConnectionDiagram == null)
					return false;

				// Only the clipping flag from the diagram is used here; the property returns the
				// negation of that flag.
				ConnectionDiagram.GetClickablePoint(this, out wasClipped);

				return !(wasClipped);
			}

			else if (AutomationElementIdentifiers.ClickablePointProperty.Id == propertyId)
			{
				if (ConnectionDiagram == null)
					return null;

				bool wasClipped = false;
				// Returns the point as a two-element [x, y] array, or null when the diagram
				// reports the flag as false.
				System.Windows.Point pt = ConnectionDiagram.GetClickablePoint(this, out wasClipped);

				// wasClipped == false indicates that the entire "cell" is off screen
				if (wasClipped == false)
					return null;

				return new double[2] { pt.X, pt.Y };
			}

			else if (AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id == propertyId)
			{
				return false;
			}

			else if (AutomationElementIdentifiers.IsSelectionPatternAvailableProperty.Id == propertyId)
			{
				return false;
			}

			else if (AutomationElementIdentifiers.IsTableItemPatternAvailableProperty.Id == propertyId)
			{
				return false;
			}

			else if (AutomationElementIdentifiers.IsValuePatternAvailableProperty.Id == propertyId)
			{
				return false;
			}

			else if (AutomationElementIdentifiers.NativeWindowHandleProperty.Id == propertyId)
			{
				return IntPtr.Zero;
			}

			else if (AutomationElementIdentifiers.ProcessIdProperty.Id == propertyId)
			{
				// Reports the hosting process, so the cell appears to clients as part of this
				// application.
				System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
				if (process != null)
					return process.Id;
				return 0;
			}

			else if (AutomationElementIdentifiers.RuntimeIdProperty.Id == propertyId)
			{
				// Per MSDN, unless this element is in the content view of the tree, the first value
				// of this ID must be greater than or equal to 3, the second must be -1, and
				// the third is left to the element's descretion.
				return (new int[3] { 3, -1, -1 });
			}
			return null;
		}

		public ProviderOptions ProviderOptions
		{
			// Marks the cell as a server-side provider and tells clients that focus goes through
			// SetFocus instead of a native window.
			get { return ProviderOptions.ServerSideProvider | ProviderOptions.ProviderOwnsSetFocus; }
		}

		public IRawElementProviderSimple HostRawElementProvider
		{
			// No host provider is returned; the cell has no window of its own and is reached
			// through the diagram fragment root.
			get { return null; }
		}

		/// <summary>
		/// The Selectable check comes first, so a non-selectable cell throws even when no diagram
		/// is attached. Otherwise the cell becomes the diagram's active cell and is scrolled into
		/// view.
		/// </summary>
		void IRawElementProviderFragment.SetFocus()
		{
			if (!Selectable)
				throw new ElementNotEnabledException();

			if (ConnectionDiagram == null)
				return;

			ConnectionDiagram.SetToActiveCell(this);
			ConnectionDiagram.AutomationEnsureCellVisible(this);
		}

		IRawElementProviderSimple[] IRawElementProviderFragment.GetEmbeddedFragmentRoots()
		{
			return null;
		}

		/// <summary>
		/// The diagram is the parent and supplies siblings. First and last child are not handled,
		/// so child Cells do not appear below this cell in the automation tree.
		/// </summary>
		IRawElementProviderFragment IRawElementProviderFragment.Navigate(NavigateDirection direction)
		{
			if (ConnectionDiagram == null)
				return null;

			if (direction == NavigateDirection.Parent)
				return ConnectionDiagram;
			else if (direction == NavigateDirection.NextSibling)
			{
				if (this.ConnectionDiagram != null)
					return this.ConnectionDiagram.GetNextSibling(this);
			}
			else if (direction == NavigateDirection.PreviousSibling)
			{
				if (this.ConnectionDiagram != null)
					return this.ConnectionDiagram.GetPreviousSibling(this);
			}
			return null;
		}

		int[] IRawElementProviderFragment.GetRuntimeId()
		{
			return null;
		}

		IRawElementProviderFragmentRoot IRawElementProviderFragment.FragmentRoot
		{
			get
			{
				return ConnectionDiagram;
			}
		}

		/// <summary>
		/// Converts the integer screen rectangle to the WPF Rect that the automation framework
		/// expects.
		/// </summary>
		public System.Windows.Rect BoundingRectangle
		{
			get
			{
				Rectangle rect = AutomationRectangle;
				return new System.Windows.Rect(rect.X, rect.Y, rect.Width, rect.Height);
			}
		}

		/// <summary>
		/// Does nothing, which matches IsReadOnly always being true.
		/// </summary>
		public void SetValue(string value)
		{
		}

		string IValueProvider.Value
		{
			get { return ToString(); }
		}

		public bool IsReadOnly
		{
			get { return true; } // read only because we don't support SetValue()
		}

		/// <summary>
		/// True only for the exact instance the diagram reports as its current automation
		/// selection; an equal cell with the same tag does not count.
		/// </summary>
		bool ISelectionItemProvider.IsSelected
		{
			get 
			{
				if (ConnectionDiagram == null)
					return false;

				if (!Selectable)
					return false;

				DiagramCell curSelect = ConnectionDiagram.AutomationCurrentSelection();
				if (object.ReferenceEquals(this, curSelect))
					return true;
				return false;
			}
		}

		IRawElementProviderSimple ISelectionItemProvider.SelectionContainer
		{
			get
			{
				return ConnectionDiagram;
			}
		}

		/// <summary>
		/// The diagram allows one selected cell, so adding to or removing from the selection is
		/// rejected; Select is the only way to change it.
		/// </summary>
		void ISelectionItemProvider.AddToSelection()
		{
			throw new InvalidOperationException();
		}

		void ISelectionItemProvider.RemoveFromSelection()
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// After the cell becomes active, the selection event is raised for any listening clients.
		/// </summary>
		void ISelectionItemProvider.Select()
		{
			if (!Selectable)
				throw new ElementNotEnabledException();

			if (ConnectionDiagram != null)
			{
				ConnectionDiagram.SetToActiveCell(this);
				CheckAutomationSelectionChanged();
			}
		}

		/// <summary>
		/// Leaves early when the diagram reports no subscribed automation client, or when no UI
		/// Automation clients are listening. Otherwise it sets RaisingAutomationEvent for the
		/// duration of the raise so the diagram can recognise a callback caused by it. The finally
		/// block always clears that flag, and any exception from raising the event is ignored, so
		/// selection itself never fails because of automation.
		/// </summary>
		internal void CheckAutomationSelectionChanged()
		{
			// If AP has been launched check to see if we are being tested by the Automation Provider.
			// If we are being tested, our AP code will be the only code subscribed to the ElementSelectedEvent.
            try
            {
                if (ConnectionDiagram != null && !ConnectionDiagram.AutomationClientSubscribed)
                    return;

                // The above check doesn't occur if Inspect is being used unless it was started after Datalink. This is 
                // a known short coming. We will do another check does any listeners exist. This may cause problems if 
                // another AP is running at the same time, but will solve the issue when inspect is used.
                if (!AutomationInteropProvider.ClientsAreListening)
                    return;

                //If event is raised, avoid falling into a callback loop
                if (ConnectionDiagram != null)
                    ConnectionDiagram.RaisingAutomationEvent = true;
                AutomationEventArgs args = new AutomationEventArgs(SelectionItemPatternIdentifiers.ElementSelectedEvent);
                AutomationInteropProvider.RaiseAutomationEvent(SelectionItemPatternIdentifiers.ElementSelectedEvent,
                                                            ConnectionDiagram,
                                                            args);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (ConnectionDiagram != null)
                    ConnectionDiagram.RaisingAutomationEvent = false;
            }
		}
	}
}
