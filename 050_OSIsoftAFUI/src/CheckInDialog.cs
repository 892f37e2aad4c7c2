using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// AF CheckInDialog
	/// </summary>
	internal class CheckInDialog : AFFormBase
	{
		private bool mCheckedOutOnlyToMe = true;
		private bool mAnItemIsChecked;
		private bool mIncludePISystemObjects;
		private bool mVersionObjectsAreInList;
		private bool mCheckVersionableObject;
		private bool mCheckItemChecked;
		private bool mRebuildTheList;
		private bool mSearching;
		private bool mActAsUndoCheckOut;
		private AFDatabase mDatabase;
		private int mSortColumn;
		SortOrder mSortOrder = SortOrder.Ascending;

		Dictionary<object, bool> mBeforeSearchItemsCheckState;

		/// <summary>
		/// Constructor for the CheckInDialog class.
		/// </summary>
		public CheckInDialog()
		{
			InitializeComponent();

			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				lv.LabelEdit = false;
				// Check tracking is wired only when the page hosts an AFListView.
				lv.ItemCheck += listView_ItemCheck;
			}
			this.afListPage.BeforeSearchChanged += afListPage_BeforeSearchChanged;

			// Set the default registry key to the main registry key used by AFSDK.
			SetDefaultRegistryKey();

			// add the non layout controlls so we do not adjust the sizes of these.
			Control[] ctl =
			{ btnSelectAll, btnSelectNone, btnSession, btnShowAllUsers }; AddExcludedFromLayoutAdjustmentControl(ctl);
			// Panel2 cannot shrink below its designed height, keeping the versioning controls
			// visible when the form is resized.
			this.splitContainer.Panel2.MinimumSize = new System.Drawing.Size(0, splitContainer.Panel2.Size.Height);
		}

		protected override void AdjustTheControlsForLocalizationComplete()
		{
			base.AdjustTheControlsForLocalizationComplete();
			try
			{
				// determine the location of the controls in the bottom panel that are clipped
				int maxBottom = 0;
				foreach (Control control in splitContainer.Panel2.Controls)
				{
					maxBottom = Math.Max(maxBottom, control.Bottom);
				}
				// Add a 3 px margin below the lowest control.
				maxBottom += 3;

				// adjust the splitter so we see these controls but only for the 
				// versions checkbox and the groupbox below it.
				if (maxBottom > splitContainer.Panel2.Height)
				{
					// disable the anchor style on the groupbox so we can adjust the size
					AnchorStyles aSaved = groupBox1.Anchor;
					try
					{
						// With no anchor, moving the splitter does not stretch the group box. The
						// finally block restores the designed anchor.
						groupBox1.Anchor = AnchorStyles.None;
						// Never let the splitter distance go below 2, even when the bottom
						// controls need more height than the container has.
						int heightNeeded = Math.Max(2, splitContainer.Height - maxBottom);
						splitContainer.SplitterDistance = heightNeeded;

						// now adjust the size and location of the groupbox to allow it to not be clipped.
						groupBox1.Location =
							new Point(groupBox1.Location.X, (2 * (chkCreateNewVersions.Bottom - chkCreateNewVersions.Top)) / 3);
						// The group box fills the panel down to 2 px above its bottom edge.
						groupBox1.Height = splitContainer.Panel2.Height - 2 - groupBox1.Location.Y;
					}
					finally
					{
						groupBox1.Anchor = aSaved;
					}
				}

				// now retain the button with on required horizontally
				Control[] buttons = { btnSelectAll, btnSelectNone, btnSession, btnShowAllUsers };
				if (DrawingHelper.OverlappingHorizontalControlsExist(buttons))
				{
					DrawingHelper.LayoutControlsHorizontal(buttons, -1 /*spacing*/, true /*adjustWidths*/);
				}

				// adjust the width of the bottom row
				Control[] bottomButtons = { chkOnlyShowDialogIfShiftPressed, btnCheckIn };
				DrawingHelper.AdjustMinimumWidth(this, bottomButtons, null /*exclude*/, -1 /* margin */, true /* adjust bigger version */);

			}
			catch (Exception ex)
			{
				// Layout failures are only logged, so the dialog stays usable with the default
				// layout.
				System.Diagnostics.Debug.WriteLine(ex.Message);
			}
		}

		protected int SortColumn
		{
			get
			{
				return mSortColumn;
			}
			set
			{
				mSortColumn = value;
			}
		}
		protected SortOrder SortOrder
		{
			get
			{
				return mSortOrder;
			}
			set
			{
				mSortOrder = value;
			}
		}

		protected bool Searching
		{
			get
			{
				return mSearching;
			}
			set
			{
				mSearching = value;
			}
		}

		private void afListPage_BeforeSearchChanged(object sender, SearchChangeEventArgs e)
		{
			// determine the items that have their check box checked, we need to do this after the search is complete.
			if (!Searching && e.Searching)
			{
				// Snapshot the full list's check states on the transition into searching, so they
				// can be restored once the search ends.
				mBeforeSearchItemsCheckState = GetItemsCheckState();
			}
			else if (Searching && !e.Searching)
			{
				// when the search is being terminated we need to rebuild the list
				Dictionary<object, bool> newSearchResultsItemsCheckState = GetItemsCheckState();
				// Check states from the search results take precedence over the pre-search ones.
				// The snapshot dictionary is updated in place and then used to rebuild the full
				// list.
				OverrideEntry(mBeforeSearchItemsCheckState, newSearchResultsItemsCheckState);
				RebuildList(mBeforeSearchItemsCheckState);
			}
			// Updated last because both branches above compare the old Searching value with the
			// new one.
			Searching = e.Searching;
		}

		/// <summary>
		/// The Asset Database the dialog will display items checked out for.
		/// </summary>
		[DefaultValue(null)]
		[Bindable(false)]
		[Browsable(false)]
		[Description ("The Asset Database issue check in on.")]
		public AFDatabase Database
		{
			get
			{
				return mDatabase;
			}
			set
			{
				mDatabase = value;
			}
		}

		/// <summary>
		/// Option for check in objects that checked out in the PI System.
		/// </summary>
		[DefaultValue(false)]
		[Bindable(false)]
		[Browsable(false)]
		[Description("Include checked out objects in the PI system.")]
		public bool IncludePISystemObjects
		{
			get
			{
				return mIncludePISystemObjects;
			}
			set
			{
				mIncludePISystemObjects = value;
			}
		}

		/// <summary>
		/// Specifies if dialog is an undo check out rather than a check in.
		/// </summary>
		[DefaultValue(false)]
		[Bindable(false)]
		[Browsable(false)]
		[Description("Gets or sets the flag indicating the dialog should act as an undo check out rather than a check in.")]
		public bool ActAsUndoCheckOut
		{
			get
			{
				return mActAsUndoCheckOut;
			}
			set
			{
				mActAsUndoCheckOut = value;
			}
		}

		protected bool CheckVersionableObject
		{
			get
			{
				return mCheckVersionableObject;
			}
			set
			{
				mCheckVersionableObject = value;
				if (value)
				{
					SetPostProcessEvent();
				}
			}
		}
		protected bool CheckItemChecked
		{
			get
			{
				return mCheckItemChecked;
			}
			set
			{
				mCheckItemChecked = value;
				if (value)
				{
					SetPostProcessEvent();
				}
			}
		}
		protected bool RebuildTheList
		{
			get
			{
				return mRebuildTheList;
			}
			set
			{
				mRebuildTheList = value;
				if (value)
				{
					SetPostProcessEvent();
				}
			}
		}

 		private void listView_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// if no items are checked disable the OK button, otherwise enable it
			CheckVersionableObject = true;
			CheckItemChecked = true;
		}

		/// <summary>
		/// Event handler for when the size of the form changes. Here we set the 
		/// flag to adjust the localized items.
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			// adjust the localized items
			base.OnSizeChanged(e);
			// Any resize asks the base form to redo the localization layout.
			AdjustControlsForLocalization = true;
		}

		/// <summary>
		/// Raises the <see cref="E:Load"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The mode decides which persisted setting the checkbox shows. Setting Checked here
			// raises CheckedChanged, which writes the same value back.
			if (!ActAsUndoCheckOut)
			{
				// set the UI strings
				this.chkOnlyShowDialogIfShiftPressed.Text = Properties.Resources.BTN_OnlyShowCheckInWhenShiftKeyIsPressed;
				chkOnlyShowDialogIfShiftPressed.Checked = AFOperations.OnlyShowCheckInDialogIfShiftPressed;
				toolTip.SetToolTip(this.chkOnlyShowDialogIfShiftPressed, Properties.Resources.TT_OnlyShowCheckInWhenShiftKeyIsPressed);
			}
			else
			{
				// set the UI strings
				this.chkOnlyShowDialogIfShiftPressed.Text = Properties.Resources.BTN_OnlyShowUndoCheckoutWhenShiftKeyIsPressed;
				chkOnlyShowDialogIfShiftPressed.Checked = AFOperations.OnlyShowUndoCheckoutDialogIfShiftPressed;
				toolTip.SetToolTip(this.chkOnlyShowDialogIfShiftPressed, Properties.Resources.TT_OnlyShowUndoCheckoutWhenShiftKeyIsPressed);
			}

			// adjust the localized items
			AdjustControlsForLocalization = true;
		}

		/// <summary>
		/// Each flag is cleared before its work runs. A further check change during that work can
		/// then raise the flag and schedule another pass.
		/// </summary>
		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent();
			if (CheckVersionableObject)
			{
				CheckVersionableObject = false;
				CheckVersionableObjectIsInList();
			}
			if (CheckItemChecked)
			{
				CheckItemChecked = false;
				CheckIfItemIsChecked();
			}
		}		

		private void AddColumns()
		{
			// Create columns for the first three ListView elements.
			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				int width = this.ClientSize.Width;
				// Widths are fractions of the client width in fourteenths. For 700 px: Name 150,
				// Change 75, Session 75, Path 150, Type 75, User 175, which sums to 700.
				lv.Columns.Add(Properties.Resources.TITLE_Name, (width * 3) / 14, HorizontalAlignment.Left);
				lv.Columns.Add(Properties.Resources.TITLE_Change, ((width * 3) / 14) / 2, HorizontalAlignment.Left);
				lv.Columns.Add(Properties.Resources.TITLE_Session, ((width * 3) / 14) / 2, HorizontalAlignment.Left);
				lv.Columns.Add(Properties.Resources.TITLE_Path, (width * 3) / 14, HorizontalAlignment.Left);
				lv.Columns.Add(Properties.Resources.TITLE_Type, ((width * 3) / 14) / 2, HorizontalAlignment.Left);
				lv.Columns.Add(Properties.Resources.TITLE_User, ((width * 7) / 14) / 2, HorizontalAlignment.Left);
			}
		}

		protected bool AnItemIsChecked
		{
			get
			{
				return mAnItemIsChecked;
			}
			set
			{
				mAnItemIsChecked = value;
				btnCheckIn.Enabled = value;
			}
		}

		protected bool VersionObjectsAreInList
		{
			get
			{
				return mVersionObjectsAreInList;
			}
			set
			{
				mVersionObjectsAreInList = value;
				chkCreateNewVersions.Enabled = value;
				// The date and comment are usable only when a checked row is versionable and
				// versioning is turned on.
				groupBox1.Enabled = value && chkCreateNewVersions.Checked;
			}
		}

		private void CheckIfItemIsChecked()
		{
			// Reset first, then set on the first checked row. With none checked, the check-in
			// button stays disabled.
			AnItemIsChecked = false;
			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				foreach (ListViewItem item in lv.Items)
				{
					if (item != null && item.Checked)
					{
						AnItemIsChecked = true;
						return;
					}
				}
			}
		}

		private void CheckVersionableObjectIsInList()
		{
			// Reset first, then set on the first hit. An empty list or no match leaves the
			// versioning controls disabled.
			VersionObjectsAreInList = false;
			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				foreach (ListViewItem item in lv.Items)
				{
					if (item != null && item.Checked && IsVersionable(item.Tag))
					{
						VersionObjectsAreInList = true;
						return;
					}
				}
			}
		}

		private IList GetCheckedOutItems(bool checkedOutOnlyToMe)
		{
			List<IAFTransactable> col = new List<IAFTransactable>();
			if (this.Database != null)
			{
				// All users' database items are requested only for an administrator. A
				// non-administrator asking for all users gets no database items at all.
				if (checkedOutOnlyToMe || DatabaseAdministrator())
				{
					// Give us it all by default
					IList<IAFTransactable> objects = this.Database.FindCheckedOutItems(checkedOutOnlyToMe);
					// Null entries are dropped so each row maps to a real object.
					for (int i = 0; (i < objects.Count); i++)
					{
						IAFTransactable obj = objects[i];
						if ((obj != null))
						{
							col.Add(obj);
						}
					}
				}

				if (IncludePISystemObjects)
				{
					if (checkedOutOnlyToMe || PISystemAdministrator())
					{
						// Give us it all by default
						IList<IAFTransactable> objects = Database.PISystem.FindCheckedOutItems(checkedOutOnlyToMe);
						for (int i = 0; (i < objects.Count); i++)
						{
							IAFTransactable obj = objects[i];
							if ((obj != null))
							{
								col.Add(obj);
							}
						}
					}
				}
			}
			return col;
		}

		protected string GetStateImageKey(object inObj)
		{
			// Wrap everything in a try\catch block so that we can display 
			// the items as best as possible.
			string strKey = string.Empty;
			try
			{
				if (inObj != null)
				{
					// A failure to get a key leaves it empty, so the row is still shown, just
					// without a state image.
					strKey = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, inObj);
				}
			}
			catch (Exception ex)
			{
				// igore errors
				System.Diagnostics.Debug.WriteLine(ex.Message);
			}

			return strKey;
		}

		private bool AllItemsChecked()
		{
			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				foreach (ListViewItem item in lv.Items)
				{
					if (item != null && item.Checked == false)
					{
						return false;
					}
				}
				// While searching, the view holds only the search results. A non-empty pre-search
				// snapshot means rows are hidden, so "all visible rows checked" must not be read
				// as "everything checked".
				if (Searching && mBeforeSearchItemsCheckState != null && mBeforeSearchItemsCheckState.Count > 0)
				{
					return false;
				}
			}
			// An empty or unavailable list counts as all checked, which sends check-in and undo
			// down the whole-scope path.
			return true;
		}

		private void SetCheckBoxes(bool check)
		{
			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				foreach (ListViewItem item in lv.Items)
				{
					if (item != null)
					{
						item.Checked = check;
					}
				}
			}
		}

		private bool IsVersionable(object inObj)
		{
			return (AFValid(inObj) && inObj is IAFVersionable);
		}

		private bool ChangedThisSession(IAFTransactable transactable)
		{
			if (transactable == null)
			{
				return false;
			}
			AFCheckOutInfo checkOutInfo = transactable.CheckOutInfo;
			if (checkOutInfo == null)
			{
				return false;
			}
			return checkOutInfo.IsCheckedOutThisSession;
		}

		private void SetSessionChecks()
		{
			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				foreach (ListViewItem item in lv.Items)
				{
					if (item != null)
					{
						// Rows whose Tag is not a transactable object end up unchecked.
						item.Checked = ChangedThisSession(item.Tag as IAFTransactable);
					}
				}
			}
		}

		private void SetCheckedItems(Dictionary<object, bool> itemsCheckState)
		{
			// A null or empty map leaves all checks as they are. Otherwise rows absent from the
			// map are unchecked.
			if (itemsCheckState != null && itemsCheckState.Count > 0)
			{
				AFListView lv = afListPage.ListView as AFListView;
				if (lv != null)
				{
					foreach (ListViewItem item in lv.Items)
					{
						if (item != null && item.Tag != null)
						{
							if (itemsCheckState.ContainsKey(item.Tag))
							{
								item.Checked = itemsCheckState[item.Tag];
							}
							else
							{
								item.Checked = false;
							}
						}
					}
				}
			}
		}

		private Dictionary<object, bool> GetItemsCheckState()
		{
			Dictionary<object, bool> itemsCheckState = new Dictionary<object, bool>();

			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				foreach (ListViewItem item in lv.Items)
				{
					if (item != null && item.Tag != null)
					{
						// Add throws on a duplicate key, so the same Tag object must not appear in
						// two rows.
						itemsCheckState.Add(item.Tag, item.Checked);
					}
				}
			}
			return itemsCheckState;
		}

		/// <summary>
		/// Adds a single AFObject to the current Windows ListView object. If the object is 
		/// already in the list it will not be added again.
		/// </summary>
		/// <param name="listView">The ListView we are currently working with.</param>
		/// <param name="transactable">An AFObject</param>
		/// <returns>The ListViewItem object, if it can be created</returns>
		private ListViewItem AddTransactable(AFListView listView, IAFTransactable transactable)
		{
			// First, some checks to make sure we can do what we set out to do
			if (listView == null || transactable == null)
			{
				return null;
			}
			// Objects without check-out information are never listed.
			AFCheckOutInfo checkOutInfo = transactable.CheckOutInfo;
			if (checkOutInfo == null)
			{
				return null;
			}

			// OK, so we can now do what we said we would do..
			ListViewItem newItem = null;
			try
			{
				// Create a new list item with the name identified in the object
				newItem = new ListViewItem(AFHelper.GetName(transactable));
				if (newItem != null)
				{

					// Set the tag so we can what we are dealing with later
					newItem.Tag = transactable;

					// Get the ImageKey from the image listsso we can show details of where this item is
					newItem.ImageKey = GetStateImageKey(transactable);

					// Figure out what we are going to do with the object based on useage criteria
					string strChange = Properties.Resources.LABEL_Edited;
					// Deleted wins over new when an object is both.
					if (AFHelper.IsDeleted(transactable))
					{
						strChange = Properties.Resources.LABEL_Deleted;
					}
					else if (AFHelper.IsNew(transactable))
					{
						strChange = Properties.Resources.LABEL_Added;
					}
					// Sub-items must be added in the same order as the columns in AddColumns:
					// Change, Session, Path, Type, User.
					newItem.SubItems.Add(strChange);

					if (checkOutInfo != null && checkOutInfo.IsCheckedOutThisSession)
					{
						newItem.SubItems.Add(Properties.Resources.CRI_True);
					}
					else
					{
						newItem.SubItems.Add(Properties.Resources.CRI_False);
					}

					AFObject obj = transactable as AFObject;
					if (obj != null && !obj.IsDeleted)
					{
						try
						{
							// A path lookup failure leaves an empty cell instead of dropping the
							// row, keeping later sub-items under their columns.
							newItem.SubItems.Add(obj.GetPath(AFEncodeType.IDThenName, this.Database));
						}
						catch
						{
							newItem.SubItems.Add(string.Empty);
						}
					}
					else
					{
						newItem.SubItems.Add(string.Empty);
					}

					newItem.SubItems.Add(AFHelper.GetIdentityString(obj));

					if (checkOutInfo != null)
					{
						newItem.SubItems.Add(checkOutInfo.UserName);
					}
				}
			}
			catch (Exception ex)
			{
				// If an error occurs after the item was created, the row is still returned with
				// whatever cells were filled before the failure.
				System.Diagnostics.Debug.WriteLine(ex.Message);
			}

			return newItem;
		}

		private void RebuildList(Dictionary<object, bool> items)
		{
			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				try
				{
					// The early return below still runs the finally block, so
					// BeginUpdate/EndUpdate and Suspend/ResumeLayout stay paired.
					lv.SuspendLayout();
					lv.BeginUpdate();

					// Clear all existing items in the ListView prior to updating it
					lv.Items.Clear();

					// if no items, then nothing to add
					if (items == null || items.Count <= 0)
					{
						// An empty map leaves the list empty.
						return;
					}

					// get all of the child nodes of this node
					List<ListViewItem> listViewItemsToAdd = new List<ListViewItem>();

					foreach (var kvp in items)
					{
						IAFTransactable item = kvp.Key as IAFTransactable;
						if (item != null)
						{
							ListViewItem listItem = AddTransactable(lv, item);
							if (listItem != null)
							{
								// Restore the check state saved for this object.
								listItem.Checked = kvp.Value;
								listViewItemsToAdd.Add(listItem);
							}
						}
					}

					if (listViewItemsToAdd.Count > 0)
					{
						lv.Items.AddRange(listViewItemsToAdd.ToArray());
					}

				}
				catch (Exception ex)
				{
					System.Diagnostics.Debug.WriteLine(ex.Message);
				}
				finally
				{
					// Sorting happens in finally so the list is ordered even after a failed
					// rebuild.
					lv.Sort();
					lv.EndUpdate();
					lv.ResumeLayout();
				}
			}
		}

		private Dictionary<object, bool> OverrideEntry(Dictionary<object, bool> items, Dictionary<object, bool> overrides)
		{
			// if no overridesthen nothing to update
			if (overrides == null || overrides.Count <= 0)
			{
				return items;
			}

			// no items to update so just return the overrides
			if (items == null)
			{
				return overrides;
			}

			foreach (var kvpOverride in overrides)
			{
				if (kvpOverride.Key != null)
				{
					// override the value if exists
					if (items.ContainsKey(kvpOverride.Key))
					{
						items[kvpOverride.Key] = kvpOverride.Value;
					}
					else
					{
						items.Add(kvpOverride.Key, kvpOverride.Value);
					}
				}
			}
			return items;
		}

		/// <summary>
		/// Rebuilds the complete list of Objects into the Windows ListView object displayed on the 
		/// dialog. The code is broken out to allow RebuildList to be called from other locations.
		/// </summary>
		private void RebuildList(bool checkedOutOnlyToMe)
		{
			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				try
				{
					// Check states must be captured before Items.Clear, or the user's choices
					// would be lost on every rebuild.
					Dictionary<object, bool> itemsCheckState = GetItemsCheckState();

					lv.SuspendLayout();
					lv.BeginUpdate();

					// Clear all existing items in the ListView prior to updating it
					lv.Items.Clear();

					IList objs = GetCheckedOutItems(checkedOutOnlyToMe);

					// get all of the child nodes of this node
					List<ListViewItem> listViewItemsToAdd = new List<ListViewItem>();

					foreach (IAFTransactable o in objs)
					{
						ListViewItem item = AddTransactable(lv, o);
						if (item != null)
						{
							// With a prior state, rows not seen before start unchecked and known
							// rows keep their value. Only a list that was empty before (first
							// load) gets every row checked.
							if (itemsCheckState != null && itemsCheckState.Count > 0)
							{
								if (item.Tag != null && itemsCheckState.ContainsKey(item.Tag))
								{
									item.Checked = itemsCheckState[item.Tag];
								}
								else
								{
									item.Checked = false;
								}
							}
							else
							{
								// on first load all items are checked
								item.Checked = true;
							}
							listViewItemsToAdd.Add(item);
						}
					}
					if (listViewItemsToAdd.Count > 0)
					{
						lv.Items.AddRange(listViewItemsToAdd.ToArray());
					}

				}
				catch (Exception ex)
				{
					System.Diagnostics.Debug.WriteLine(ex.Message);
				}
				finally
				{
					lv.Sort();
					lv.EndUpdate();
					lv.ResumeLayout();
				}
			}
		}

		/// <summary>
		/// Sort the ListView object using the default column (0)
		/// </summary>
		private void InitializeSorting()
		{
			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				lv.InitializeSorting(0);
			}
		}

		private bool DatabaseAdministrator()
		{
			// Display objects that are checked out that the user has access to
			if (Database == null)
			{
				return false;
			}
			IAFSecurable database = Database as IAFSecurable;
			// Admin rights count only when something is checked out. An object that is not
			// IAFSecurable is treated as administered.
			return Database.HasItemsCheckedOut &&
				(database == null || database.Security.HasAdmin);
		}

		private bool PISystemAdministrator()
		{
			// PI system admin rights matter only when PI system objects are included.
			if (!IncludePISystemObjects)
			{
				return false;
			}
			if (Database == null || Database.PISystem == null)
			{
				return false;
			}
			PISystem pisystem = Database.PISystem;
			IAFSecurable secu = pisystem as IAFSecurable;
			return pisystem.HasItemsCheckedOut &&
				(secu == null || secu.Security.HasAdmin);
		}

		#region Overrides
		/// <summary>
		/// Actions to take when the window first appears
		/// </summary>
		protected override void InitializeShowDialog()
		{
			base.InitializeShowDialog();

			// add the column names
			AddColumns();

			// get the items in the list
			RebuildList(true);

			// Evaluated after RebuildList, but they query the database and PI system directly
			// rather than the list.
			bool dbAdmin = DatabaseAdministrator();
			bool piAdmin = PISystemAdministrator();

			// An administrator undoing checkouts keeps the dialog even when nothing is checked out
			// to them, so Show All Users can list other users' items.
			bool UndoCheckOut = (ActAsUndoCheckOut && (dbAdmin || piAdmin));

			string format = (!ActAsUndoCheckOut) ? Properties.Resources.FMT_CheckInDatabase : Properties.Resources.FMT_UndoCheckOutDatabase;
			string title = string.Format(CultureInfo.CurrentCulture, format, (this.Database != null) ? this.Database.GetPath() : string.Empty);

			// With nothing to act on, the dialog reports it and closes itself before it is shown.
			if (NoCheckedObjectsExist() && !UndoCheckOut)
			{
				string message = string.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_NoCheckOutObjectsExist, AFHelper.GetName(this.Database));
				this.DisplayErrorMessage(title, message);

				// user canceled, close the form
				this.DialogResult = DialogResult.Cancel;
				this.Close();
				return;
			}

			// set the default effective date
			this.afEffectiveDate.DateTime = DateTime.UtcNow;

			// set the title
			this.Text = title;

			// update the strings for interface element
			if (ActAsUndoCheckOut)
			{
				this.btnCheckIn.Text = Properties.Resources.LABEL_UndoCheckOut;
				// Versioning is not offered for undo, so the version panel is collapsed.
				this.toolTip.SetToolTip(this.btnCheckIn, Properties.Resources.TT_UndoCheckOut);

				// since we are not supporting versioning for undo checkouts close the panel
				this.splitContainer.Panel2Collapsed = true;

				// if database admin or pi admin then they can show all users.
				if (dbAdmin || piAdmin)
				{
					// Only administrators can list other users' checkouts.
					btnShowAllUsers.Visible = true;
				}
			}

			InitializeSorting();
		}

		private bool NoCheckedObjectsExist()
		{
			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				return lv.Items.Count <= 0;
			}
			return true;
		}

		private void btnSelectAll_Click(object sender, EventArgs e)
		{
			// Select all items in the dialog
			SetCheckBoxes(true);
		}

		private void btnSelectNone_Click(object sender, EventArgs e)
		{
			// Clear all selections in the dialog
			SetCheckBoxes(false);
		}

		private void btnSession_Click(object sender, EventArgs e)
		{
			// Choose all items checked out this session
			SetSessionChecks();
		}

		private void CreateVersions()
		{
			if (!chkCreateNewVersions.Enabled || !chkCreateNewVersions.Checked)
			{
				return;
			}

			// Go through each item in the list, create a new version for them if they are versionable
			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				foreach (ListViewItem item in lv.Items)
				{
					if (item != null && item.Checked)
					{
						IAFVersionable obj = item.Tag as IAFVersionable;
						// Versions are made only for objects that already exist: new and deleted
						// objects are skipped. All versions share one effective date and comment.
						if (obj != null && !AFHelper.IsDeleted(item.Tag) && !AFHelper.IsNew(item.Tag as IAFTransactable))
						{
							obj.Version.Create(this.afEffectiveDate.DateTime, this.txtComment.Text);
						}
					}
				}
			}
		}

		private void CheckInItems()
		{
			if (Database == null)
			{
				return;
			}

			AFListView lv = afListPage.ListView as AFListView;
			// When every row is checked, check-in is issued at PI system and database level rather
			// than per object. Otherwise only the checked rows are passed as one list.
			if (lv != null)
			{
				// simple case, check in all of it
				if (this.AllItemsChecked())
				{
					// Perform the check-in
					if (this.Database.PISystem.HasItemsCheckedOutToMe)
					{
						this.Database.PISystem.CheckIn();
					}
					if (this.Database.HasItemsCheckedOutToMe)
					{
						this.Database.CheckIn();
					}
				}
				else
				{
					// build list of objects to check in
					List<IAFTransactable> objects = new List<IAFTransactable>();
					foreach (ListViewItem item in lv.Items)
					{
						if (item != null && item.Checked && item.Tag is IAFTransactable)
						{
							IAFTransactable transactable = item.Tag as IAFTransactable;
							if (transactable != null)
							{
								objects.Add(transactable);
							}
						}
					}

					// Perform the check-in
					this.Database.PISystem.CheckIn(objects);
				}
			}
		}

		private void UndoCheckOutItems()
		{
			if (Database == null)
			{
				return;
			}

			AFListView lv = afListPage.ListView as AFListView;
			if (lv != null)
			{
				// simple case, undo check out all
				if (this.AllItemsChecked())
				{
					// Perform the undo check-out
					if (this.Database.PISystem.HasItemsCheckedOutToMe || !mCheckedOutOnlyToMe)
					{
						// The flag is inverted on purpose. After Show All Users it is false, so
						// undo covers other users' checkouts as well as the current user's.
						this.Database.PISystem.UndoCheckOut(!mCheckedOutOnlyToMe);
					}
					if (this.Database.HasItemsCheckedOutToMe || !mCheckedOutOnlyToMe)
					{
						this.Database.UndoCheckOut(!mCheckedOutOnlyToMe);
					}
				}
				else
				{
					// build list of objects to check in
					List<IAFTransactable> objects = new List<IAFTransactable>();
					foreach (ListViewItem item in lv.Items)
					{
						if (item != null && item.Checked && item.Tag is IAFTransactable)
						{
							IAFTransactable transactable = item.Tag as IAFTransactable;
							if (transactable != null)
							{
								objects.Add(transactable);
							}
						}
					}

					// Perform the undo check-out
					// this should determine if items are checked out to the PI System or to the database.
					if (objects != null && objects.Count > 0)
					{
						// An empty selection makes no call at all.
						AFOperations.UndoCheckOut(this, objects, false /*includeChildObjects*/);
					}
				}
			}
		}

		private void btnCheckIn_Click(object sender, EventArgs e)
		{
			bool versionsCreated = false;
			try
			{
				// Ensure that the default hourglass cursor will show while the transaction is being processed
				this.Cursor = Cursors.WaitCursor;

				// Currently we only support versioning when checking in
				if (!ActAsUndoCheckOut && chkCreateNewVersions.Enabled && chkCreateNewVersions.Checked)
				{
					try
					{
						CreateVersions();
						// The finally block below rebuilds the list whenever this flag is set. The
						// catch sets it too, so the list is refreshed after the version step
						// whether it succeeds or fails.
						versionsCreated = true;
					}
					catch (Exception ex)
					{
						this.DisplayErrorMessage(ex);
						// dont process this time, leave the dialog up so user can 
						versionsCreated = true;
						// btnCheckIn carries DialogResult.OK, so without resetting to None the
						// form would close right after the error message.
						this.DialogResult = DialogResult.None;
						return;
					}
					finally
					{
						if (versionsCreated)
						{
							RebuildList(mCheckedOutOnlyToMe);
						}
					}
				}

				// Going forward with the check-in
				try
				{
					if (!ActAsUndoCheckOut)
					{
						CheckInItems();
					}
					else
					{
						UndoCheckOutItems();
					}
				}
				catch (Exception ex)
				{
					// The list is rebuilt with the current scope flag, which is false after Show
					// All Users, and the dialog stays open.
					this.DisplayErrorMessage(ex);

					// on error, rebuild the only showing items checked out to me
					RebuildList(mCheckedOutOnlyToMe);

					// dont process this time, leave the dialog up so user can 
					// cancel from the dialog if desired
					this.DialogResult = DialogResult.None;
				}
			}
			finally
			{
				// Restore the normal cursor
				this.Cursor = Cursors.Default;
			}
		}

		private void chkCreateNewVersions_CheckedChanged(object sender, EventArgs e)
		{
			groupBox1.Enabled = chkCreateNewVersions.Checked;
		}

		private void btnShowAllUsers_Click(object sender, EventArgs e)
		{
			// This is a one-way switch. Nothing sets the flag back to true while the dialog is
			// open.
			mCheckedOutOnlyToMe = false;
			RebuildList(mCheckedOutOnlyToMe);
		}

		/// <summary>
		/// Override to Help and show the context sensitive help.
		/// </summary>
		/// <param name="hevent">The <see cref="T:System.Windows.Forms.HelpEventArgs"/> instance containing the event data.</param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);
			if (hevent.Handled)
				return;
			string page = "GUID-175E649E-5DD5-4C12-B6D5-DDBE6DF87056.html";
			AFHelp.ShowHelpTopic("AF.chm", page);

			// set flag indicating we handled this response
			hevent.Handled = true;
		}

		/// <summary>
		/// The preference is stored in the setting that matches the dialog's mode.
		/// </summary>
		private void chkOnlyShowCheckInDialogIfShiftPressed_CheckedChanged(object sender, EventArgs e)
		{
			if (!ActAsUndoCheckOut)
			{
				AFOperations.OnlyShowCheckInDialogIfShiftPressed = chkOnlyShowDialogIfShiftPressed.Checked;
			}
			else
			{
				AFOperations.OnlyShowUndoCheckoutDialogIfShiftPressed = chkOnlyShowDialogIfShiftPressed.Checked;
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckInDialog));
			this.afEffectiveDate = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
			this.afListPage = new OSIsoft.AF.UI.AFListPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.chkCreateNewVersions = new System.Windows.Forms.CheckBox();
			this.btnSelectAll = new System.Windows.Forms.Button();
			this.btnSelectNone = new System.Windows.Forms.Button();
			this.btnSession = new System.Windows.Forms.Button();
			this.btnCheckIn = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.btnShowAllUsers = new System.Windows.Forms.Button();
			this.chkOnlyShowDialogIfShiftPressed = new System.Windows.Forms.CheckBox();
			this.splitContainer = new OSIsoft.AF.UI.AFSplitContainer();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// afEffectiveDate
			// 
			resources.ApplyResources(this.afEffectiveDate, "afEffectiveDate");
			this.afEffectiveDate.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afEffectiveDate.ImageIndex = 1;
			this.afEffectiveDate.Name = "afEffectiveDate";
			// 
			// afListPage
			// 
			resources.ApplyResources(this.afListPage, "afListPage");
			this.afListPage.BackColor = System.Drawing.Color.Transparent;
			this.afListPage.CheckBoxes = true;
			this.afListPage.DisplayPathLabel = false;
			this.afListPage.HelpContext = 0;
			this.afListPage.HideSearchControl = true;
			this.afListPage.HideSelection = false;
			this.afListPage.Name = "afListPage";
			this.afListPage.UseCompatibleStateImageBehavior = false;
			this.afListPage.View = System.Windows.Forms.View.Details;
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.txtComment);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.afEffectiveDate);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// txtComment
			// 
			this.txtComment.AcceptsReturn = true;
			resources.ApplyResources(this.txtComment, "txtComment");
			this.txtComment.Name = "txtComment";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			this.toolTip.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// chkCreateNewVersions
			// 
			resources.ApplyResources(this.chkCreateNewVersions, "chkCreateNewVersions");
			this.chkCreateNewVersions.Name = "chkCreateNewVersions";
			this.toolTip.SetToolTip(this.chkCreateNewVersions, resources.GetString("chkCreateNewVersions.ToolTip"));
			this.chkCreateNewVersions.UseVisualStyleBackColor = true;
			this.chkCreateNewVersions.CheckedChanged += new System.EventHandler(this.chkCreateNewVersions_CheckedChanged);
			// 
			// btnSelectAll
			// 
			resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
			this.btnSelectAll.Name = "btnSelectAll";
			this.toolTip.SetToolTip(this.btnSelectAll, resources.GetString("btnSelectAll.ToolTip"));
			this.btnSelectAll.UseVisualStyleBackColor = true;
			this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
			// 
			// btnSelectNone
			// 
			resources.ApplyResources(this.btnSelectNone, "btnSelectNone");
			this.btnSelectNone.Name = "btnSelectNone";
			this.toolTip.SetToolTip(this.btnSelectNone, resources.GetString("btnSelectNone.ToolTip"));
			this.btnSelectNone.UseVisualStyleBackColor = true;
			this.btnSelectNone.Click += new System.EventHandler(this.btnSelectNone_Click);
			// 
			// btnSession
			// 
			resources.ApplyResources(this.btnSession, "btnSession");
			this.btnSession.Name = "btnSession";
			this.toolTip.SetToolTip(this.btnSession, resources.GetString("btnSession.ToolTip"));
			this.btnSession.UseVisualStyleBackColor = true;
			this.btnSession.Click += new System.EventHandler(this.btnSession_Click);
			// 
			// btnCheckIn
			// 
			resources.ApplyResources(this.btnCheckIn, "btnCheckIn");
			this.btnCheckIn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnCheckIn.Name = "btnCheckIn";
			this.toolTip.SetToolTip(this.btnCheckIn, resources.GetString("btnCheckIn.ToolTip"));
			this.btnCheckIn.UseVisualStyleBackColor = true;
			this.btnCheckIn.Click += new System.EventHandler(this.btnCheckIn_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// toolTip
			// 
			this.toolTip.ShowAlways = true;
			// 
			// btnShowAllUsers
			// 
			resources.ApplyResources(this.btnShowAllUsers, "btnShowAllUsers");
			this.btnShowAllUsers.Name = "btnShowAllUsers";
			this.toolTip.SetToolTip(this.btnShowAllUsers, resources.GetString("btnShowAllUsers.ToolTip"));
			this.btnShowAllUsers.UseVisualStyleBackColor = true;
			this.btnShowAllUsers.Click += new System.EventHandler(this.btnShowAllUsers_Click);
			// 
			// chkOnlyShowDialogIfShiftPressed
			// 
			resources.ApplyResources(this.chkOnlyShowDialogIfShiftPressed, "chkOnlyShowDialogIfShiftPressed");
			this.chkOnlyShowDialogIfShiftPressed.BackColor = System.Drawing.Color.Transparent;
			this.chkOnlyShowDialogIfShiftPressed.Name = "chkOnlyShowDialogIfShiftPressed";
			this.toolTip.SetToolTip(this.chkOnlyShowDialogIfShiftPressed, resources.GetString("chkOnlyShowDialogIfShiftPressed.ToolTip"));
			this.chkOnlyShowDialogIfShiftPressed.UseVisualStyleBackColor = false;
			this.chkOnlyShowDialogIfShiftPressed.CheckedChanged += new System.EventHandler(this.chkOnlyShowCheckInDialogIfShiftPressed_CheckedChanged);
			// 
			// splitContainer
			// 
			resources.ApplyResources(this.splitContainer, "splitContainer");
			this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer.Name = "splitContainer";
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.Controls.Add(this.btnShowAllUsers);
			this.splitContainer.Panel1.Controls.Add(this.afListPage);
			this.splitContainer.Panel1.Controls.Add(this.btnSelectAll);
			this.splitContainer.Panel1.Controls.Add(this.btnSelectNone);
			this.splitContainer.Panel1.Controls.Add(this.btnSession);
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add(this.chkCreateNewVersions);
			this.splitContainer.Panel2.Controls.Add(this.groupBox1);
			// 
			// CheckInDialog
			// 
			this.AcceptButton = this.btnCheckIn;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.chkOnlyShowDialogIfShiftPressed);
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnCheckIn);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CheckInDialog";
			this.ShowIcon = false;
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel1.PerformLayout();
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Controls
		// Required by Designer support.
		private System.ComponentModel.IContainer components;

		private AFDateTimePickerCtrl afEffectiveDate;
		private AFListPage afListPage;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chkCreateNewVersions;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtComment;
		private System.Windows.Forms.Button btnSelectAll;
		private System.Windows.Forms.Button btnSelectNone;
		private System.Windows.Forms.Button btnSession;
		private System.Windows.Forms.Button btnCheckIn;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ToolTip toolTip;
		private AFSplitContainer splitContainer;
		private System.Windows.Forms.Button btnShowAllUsers;
		private System.Windows.Forms.CheckBox chkOnlyShowDialogIfShiftPressed;
		#endregion
	}
}
