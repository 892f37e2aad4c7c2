/*
 * Exposes the grid to accessibility clients in two ways. A WinForms accessible object treats each
 * grid row as a child, or the selected cell within that row. It hit-tests points against row
 * bounds and lets a row's accessible object move to the row above or below or select itself by its
 * ID, which is used as the row index. A UI Automation fragment represents the column header strip:
 * it sits under the grid, leads to the first and last columns and to row 0, and answers property
 * queries with mostly fixed values. Most overrides only forward to the base class, first writing a
 * debug line when the static mShowAccessibilityMessages flag is set.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.Remoting;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI;

public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
{
	internal partial class AFGridViewBaseControlAccessibleObject : Control.ControlAccessibleObject
	{
		/// <summary>
		/// Checks rows in collection order and returns the first one whose accessible Bounds
		/// contain the point. Header, cells and empty space are not tested, so those points, a
		/// missing grid or a missing row collection all give null.
		/// </summary>
		public override AccessibleObject HitTest(int x, int y)
		{
			AccessibleObject accessibleObject = null;
			// Every member here repeats this pattern: debug output only while the shared static
			// flag is on, with no other effect on the result.
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug(string.Format("HitTest::x={0} y={1}", x, y));
			}
			if (mAFGridViewBase != null && mAFGridViewBase.Rows != null)
			{
				foreach (AFGridViewRow row in mAFGridViewBase.Rows)
				{
					AccessibleObject accessibilityObject = row.AccessibilityObject;
					if (accessibilityObject != null && accessibilityObject.Bounds.Contains(x, y))
					{
						accessibleObject = accessibilityObject;
						break;
					}
				}
			}
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("HitTest=" + ((accessibleObject != null) ? accessibleObject.Name : "NULL"));
			}
			return accessibleObject;
		}

		public override int GetHashCode()
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("GetHashCode");
			}
			return base.GetHashCode();
		}

		public override ObjRef CreateObjRef(Type requestedType)
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("CreateObjRef");
			}
			return base.CreateObjRef(requestedType);
		}

		public override bool Equals(object obj)
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("Equals");
			}
			return base.Equals(obj);
		}

		public override int GetHelpTopic(out string fileName)
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("GetHelpTopic");
			}
			return base.GetHelpTopic(out fileName);
		}

		public override object InitializeLifetimeService()
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("InitializeLifetimeService");
			}
			return base.InitializeLifetimeService();
		}

		public override string KeyboardShortcut
		{
			get
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
				{
					DisplayDebug("KeyboardShortcut");
				}
				return base.KeyboardShortcut;
			}
		}

		public override string Name
		{
			get
			{
				// Fills in a default name the first time it is read if none was set, so later
				// reads return that stored value.
				if (string.IsNullOrEmpty(base.Name))
				{
					base.Name = "AFDataGridView";
				}
				if (AFGridViewBase.mShowAccessibilityMessages)
				{
					DisplayDebug("Get::Name=" + base.Name);
				}
				return base.Name;
			}
			set
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
				{
					DisplayDebug("Set::Name");
				}
				base.Name = value;
			}
		}

		public override AccessibleObject Navigate(AccessibleNavigation navdir)
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("Navigate");
			}
			return base.Navigate(navdir);
		}

		public override AccessibleObject Parent
		{
			get
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
				{
					DisplayDebug("Parent");
				}
				return base.Parent;
			}
		}

		public override void Select(AccessibleSelection flags)
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("Select");
			}
			base.Select(flags);
		}

		public override string ToString()
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("ToString");
			}
			return base.ToString();
		}

		public override string Value
		{
			get
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
				{
					DisplayDebug("Get::Value");
				}
				return base.Value;
			}
			set
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
				{
					DisplayDebug("Set::Value");
				}
				base.Value = value;
			}
		}

		public override AccessibleObject GetSelected()
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("GetSelected()");
			}
			return base.GetSelected();
		}

		public override int GetChildCount()
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("GetChildCount()");
			}
			// With no grid attached the object reports no children. Otherwise the count is
			// RowCount, which matches the index range GetChild accepts.
			if (mAFGridViewBase == null)
			{
				return 0;
			}
			int rowCount = mAFGridViewBase.RowCount;
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("GetChildCount=" + rowCount);
			}
			return rowCount;
		}

		/// <summary>
		/// Only indexes 0 through RowCount-1 give a result. For a non-group row, the first selected
		/// cell's accessible object takes the place of the row's. For example, with three rows and
		/// cell 1 of row 2 selected, GetChild(2) returns that cell, while GetChild(3) returns null.
		/// </summary>
		public override AccessibleObject GetChild(int index)
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("GetChild()");
			}
			if (mAFGridViewBase == null)
			{
				return null;
			}
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug($"GetChild(index={index})");
			}
			AccessibleObject accessibleObject = null;
			if (index >= 0 && index < mAFGridViewBase.RowCount)
			{
				AFGridViewRow row = mAFGridViewBase.GetRow(index);
				if (row != null)
				{
					accessibleObject = row.AccessibilityObject;
					if (!row.IsGroupRow && row.Cells != null && row.Cells.Count > 0)
					{
						foreach (AFGridViewCell cell in row.Cells)
						{
							if (cell != null && cell.Selected)
							{
								accessibleObject = cell.AccessibilityObject;
								break;
							}
						}
					}
				}
			}
			if (accessibleObject != null)
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
				{
					// Only row objects carry an ID, so a returned cell object skips this line.
					if (accessibleObject is AFGridViewRow.AFGridViewRowAccessibleObject aFGridViewRowAccessibleObject)
					{
						DisplayDebug($"cellObject:: ID={aFGridViewRowAccessibleObject.ID}");
					}
					DisplayDebug("child=" + accessibleObject.ToString());
				}
			}
			else if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("child=NULL");
			}
			return accessibleObject;
		}

		/// <summary>
		/// The child's ID is used as a row index. Down/Next goes to ID+1 and Up/Previous to ID-1,
		/// and any other direction gives null. At the edges, GetChild's range check returns null;
		/// for example, Up from ID 0 asks for index -1.
		/// </summary>
		internal AccessibleObject NavigateFromChild(AFGridViewRow.AFGridViewRowAccessibleObject child, AccessibleNavigation navdir)
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("NavigateFromChild");
			}
			AccessibleObject accessibleObject = null;
			switch (navdir)
			{
			case AccessibleNavigation.Down:
			case AccessibleNavigation.Next:
				accessibleObject = GetChild(child.ID + 1);
				break;
			case AccessibleNavigation.Up:
			case AccessibleNavigation.Previous:
				accessibleObject = GetChild(child.ID - 1);
				break;
			}
			if (accessibleObject != null)
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
				{
					DisplayDebug("newChild=" + accessibleObject.ToString());
				}
			}
			else if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("newChild=NULL");
			}
			return accessibleObject;
		}

		/// <summary>
		/// Changes selection only when TakeSelection is in the flags, because AddSelection and
		/// RemoveSelection are read only inside that branch. The grid's highlighted rows are
		/// cleared first, so with TakeSelection|RemoveSelection the call ends with this row
		/// deselected and no other row highlighted.
		/// </summary>
		internal void SelectChild(AFGridViewRow.AFGridViewRowAccessibleObject child, AccessibleSelection selection)
		{
			if (AFGridViewBase.mShowAccessibilityMessages)
			{
				DisplayDebug("NavigateFromChild");
			}
			if (mAFGridViewBase != null)
			{
				int iID = child.ID;
				if ((selection & AccessibleSelection.TakeSelection) != 0)
				{
					mAFGridViewBase.ClearAllHighlightedRows();
					mAFGridViewBase.SelectRow(iID, selected: true);
					if ((selection & AccessibleSelection.AddSelection) != 0)
					{
						mAFGridViewBase.SelectRow(iID, selected: true);
					}
					if ((selection & AccessibleSelection.RemoveSelection) != 0)
					{
						mAFGridViewBase.SelectRow(iID, selected: false);
					}
				}
			}
		}
	}

	/// <summary>
	/// UI Automation fragment for the column header strip. It keeps a back-reference to the grid,
	/// which acts as its fragment root and parent, and every member checks for that reference being
	/// null.
	/// </summary>
	internal class UIAHeaderRow : IRawElementProviderFragment, IRawElementProviderSimple, IRawElementProviderFragmentRoot
	{
		private AFGridViewBase mAFGridViewBase;

		/// <summary>
		/// Copies the grid's HeaderBounds into a WPF Rect without changing the numbers. With no
		/// grid it returns Rect.Empty.
		/// </summary>
		public System.Windows.Rect BoundingRectangle
		{
			get
			{
				if (mAFGridViewBase == null)
				{
					return System.Windows.Rect.Empty;
				}
				Rectangle headerBounds = mAFGridViewBase.HeaderBounds;
				return new System.Windows.Rect(headerBounds.X, headerBounds.Y, headerBounds.Width, headerBounds.Height);
			}
		}

		IRawElementProviderFragmentRoot IRawElementProviderFragment.FragmentRoot => mAFGridViewBase;

		public ProviderOptions ProviderOptions => ProviderOptions.ServerSideProvider | ProviderOptions.ProviderOwnsSetFocus;

		/// <summary>
		/// A fragment that is not the root of a window reports no host provider to UI Automation.
		/// </summary>
		public IRawElementProviderSimple HostRawElementProvider => null;

		public UIAHeaderRow(AFGridViewBase afGridViewBase)
		{
			mAFGridViewBase = afGridViewBase;
		}

		IRawElementProviderFragment IRawElementProviderFragmentRoot.GetFocus()
		{
			_ = mAFGridViewBase;
			return null;
		}

		IRawElementProviderSimple[] IRawElementProviderFragment.GetEmbeddedFragmentRoots()
		{
			_ = mAFGridViewBase;
			return null;
		}

		/// <summary>
		/// UI Automation passes screen coordinates as doubles. They are truncated to ints and
		/// converted to client coordinates. PointToClient must run on the control's thread, and
		/// Invoke blocks until it has, so the converted point is ready before AutomationHitTest
		/// runs. Only the column of the hit is returned.
		/// </summary>
		IRawElementProviderFragment IRawElementProviderFragmentRoot.ElementProviderFromPoint(double x, double y)
		{
			if (mAFGridViewBase == null)
			{
				return null;
			}
			Point point = new Point((int)x, (int)y);
			mAFGridViewBase.Invoke((MethodInvoker)delegate
			{
				point = mAFGridViewBase.PointToClient(point);
			});
			AFHitTestInfo aFHitTestInfo = mAFGridViewBase.AutomationHitTest(point.X, point.Y);
			if (aFHitTestInfo == null)
			{
				return null;
			}
			return aFHitTestInfo.Column;
		}

		int[] IRawElementProviderFragment.GetRuntimeId()
		{
			_ = mAFGridViewBase;
			return null;
		}

		IRawElementProviderFragment IRawElementProviderFragment.Navigate(NavigateDirection direction)
		{
			// With no grid, no columns or a hidden header, the header takes no part in navigation.
			if (mAFGridViewBase == null || mAFGridViewBase.ColumnCount <= 0)
			{
				return null;
			}
			if (!mAFGridViewBase.HeaderVisible)
			{
				return null;
			}
			switch (direction)
			{
			case NavigateDirection.Parent:
				return mAFGridViewBase;
			case NavigateDirection.FirstChild:
				return mAFGridViewBase.Columns[0];
			case NavigateDirection.LastChild:
				return mAFGridViewBase.Columns[mAFGridViewBase.ColumnCount - 1];
			// The first row is the next sibling. PreviousSibling falls through to null, which
			// places the header as the grid's first child.
			case NavigateDirection.NextSibling:
				return mAFGridViewBase.GetRow(0);
			}
			return null;
		}

		/// <summary>
		/// The header cannot take focus, in line with the IsKeyboardFocusable value of false below.
		/// </summary>
		void IRawElementProviderFragment.SetFocus()
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// The header supports no control patterns.
		/// </summary>
		public object GetPatternProvider(int patternId)
		{
			return null;
		}

		/// <summary>
		/// Name, localized type and control type come from resources and the Header control type.
		/// Every other property goes through DefaultPropertyValue.
		/// </summary>
		public object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
			{
				return string.Format(Resources.UI_HeaderName);
			}
			if (AutomationElementIdentifiers.LocalizedControlTypeProperty.Id == propertyId)
			{
				return Resources.UI_Header;
			}
			if (AutomationElementIdentifiers.ControlTypeProperty.Id == propertyId)
			{
				return ControlType.Header.Id;
			}
			return DefaultPropertyValue(propertyId);
		}

		/// <summary>
		/// Fixed answers for a non-window, non-focusable header element. Only IsEnabled depends on
		/// state, and it follows the grid, or false when there is none. Returning null for an
		/// unlisted id tells UI Automation to use its own default.
		/// </summary>
		protected object DefaultPropertyValue(int propertyId)
		{
			if (AutomationElementIdentifiers.AutomationIdProperty.Id == propertyId)
			{
				return $"{-1} {-1}";
			}
			if (AutomationElementIdentifiers.BoundingRectangleProperty.Id == propertyId)
			{
				return BoundingRectangle;
			}
			if (AutomationElementIdentifiers.IsContentElementProperty.Id == propertyId)
			{
				return true;
			}
			if (AutomationElementIdentifiers.IsControlElementProperty.Id == propertyId)
			{
				return true;
			}
			if (AutomationElementIdentifiers.IsEnabledProperty.Id == propertyId)
			{
				if (mAFGridViewBase == null)
				{
					return false;
				}
				return mAFGridViewBase.Enabled;
			}
			if (AutomationElementIdentifiers.IsExpandCollapsePatternAvailableProperty.Id == propertyId)
			{
				return false;
			}
			if (AutomationElementIdentifiers.IsInvokePatternAvailableProperty.Id == propertyId)
			{
				return false;
			}
			if (AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id == propertyId)
			{
				return false;
			}
			if (AutomationElementIdentifiers.IsOffscreenProperty.Id == propertyId)
			{
				return false;
			}
			if (AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id == propertyId)
			{
				return false;
			}
			if (AutomationElementIdentifiers.IsSelectionPatternAvailableProperty.Id == propertyId)
			{
				return false;
			}
			if (AutomationElementIdentifiers.IsTableItemPatternAvailableProperty.Id == propertyId)
			{
				return false;
			}
			if (AutomationElementIdentifiers.IsValuePatternAvailableProperty.Id == propertyId)
			{
				return false;
			}
			if (AutomationElementIdentifiers.NativeWindowHandleProperty.Id == propertyId)
			{
				return IntPtr.Zero;
			}
			if (AutomationElementIdentifiers.ProcessIdProperty.Id == propertyId)
			{
				// Falls back to 0 if no process object is returned.
				Process currentProcess = Process.GetCurrentProcess();
				if (currentProcess != null)
				{
					return currentProcess.Id;
				}
				return 0;
			}
			if (AutomationElementIdentifiers.RuntimeIdProperty.Id == propertyId)
			{
				return new int[3] { 3, -1, -1 };
			}
			return null;
		}
	}

	private delegate void AddTheRowDelegate(object obj, bool select);

	public delegate void CollectionRedrawnEventHandler(object sender, EventArgs e);

	public delegate void ColumnVisibleChangeEventHandler(object sender, EventArgs e);

	private delegate Rectangle GetScreenBoundsDelegate(IGridCellBase cell);

	private delegate void InvalidateAllDelegate();

	private delegate void RefreshTheCollectionDelegate(object obj);

	private delegate void RemoveTheRowDelegate(object obj);

	public delegate void SelectionChangeEventHandler(object sender, EventArgs e);

	/// <summary>
	/// Unlike the other handler signatures, settings changes pass a SettingChangeEventArgs, which
	/// gives handlers its PlugIn object.
	/// </summary>
	public delegate void SettingsChangeEventHandler(object sender, SettingChangeEventArgs e);

	private delegate void UpdateTheRowDelegate(object obj, ArrayList rowIndexes);
}
