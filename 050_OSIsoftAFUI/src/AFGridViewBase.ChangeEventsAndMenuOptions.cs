/*
 * Handles AF change notifications for the grid and builds its right-click menus. Change events
 * enter through object_Changed, which sets the refresh flags RefreshAll, UpdateAllTheRows and
 * RedrawTheContents and clears cached attribute values. It then queues the event in mRefreshEvents
 * under a lock, or batches it as a delayed value update that later comes back through
 * UpdateTheDelayedValues. The menu helpers clear and refill AFMenu items, enabling each item from
 * read-only and permission checks. The ampersand helpers assign mnemonic letters through a
 * HybridDictionary of used letters that callers pass from call to call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Windows.Automation.Provider;
using OSIsoft.AF.UI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using System.ComponentModel;
using OSIsoft.AF.PI;
using System.Drawing;
using System.Linq;

namespace OSIsoft.AF.UI
{
	public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent,
		IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple,
		ISelectionProvider, ITableProvider, IGridProvider
	{
		/// <summary>
		/// Returns null when there is no parent, no arguments, no identity or an empty ID. For an
		/// attribute change under an element it tries FindAttribute first, then falls back to the
		/// event's own lookup against the parent.
		/// </summary>
		protected object FindObject(object parent, AFChangedEventArgs e)
		{
			object foundObject = null;
			if (parent == null || e == null || e.Identity == AFIdentity.None || (e.ID == Guid.Empty))
			{
				return null;
			}
			AFElement parentElement = parent as AFElement;
			if (parentElement != null && (e.Identity == AFIdentity.Attribute))
			{
				foundObject = FindAttribute(parentElement, e.ID);
			}
			if (foundObject == null)
				foundObject = e.FindObject(parent);
			return foundObject;
		}

		/// <summary>
		/// We're currently only mapping a subset of the various ariable guids to added categories
		/// </summary>
		protected AFIdentity GetParentIDIdentity(AFIdentity childIdentity)
		{
			// Maps a category identity to the identity of the items the current list holds, so a
			// category change can be tied to the listed objects; it returns None when no mapping
			// applies. Example: CategoryElement with AFList holding AFPorts gives Port.
			AFIdentity parentIdentity = AFIdentity.None;
			switch (childIdentity)
			{
				case AFIdentity.CategoryAttribute:
					// The null check is needed here because ItemIdentity is read; the other cases
					// use type tests, which are simply false for a null list.
					if (AFList != null)
					{
						if (AFList.ItemIdentity == AFIdentity.Attribute)
							parentIdentity = AFIdentity.Attribute;
						else if (AFList is AFAttributeTemplates)
							parentIdentity = AFIdentity.AttributeTemplate;
					}
					break;
				case AFIdentity.CategoryElement:
					if (AFList is AFPorts)
						parentIdentity = AFIdentity.Port;
					else if (AFList is AFBaseElements)
						parentIdentity = AFIdentity.Element;
					else if (AFList is AFElementTemplates)
						parentIdentity = AFIdentity.ElementTemplate;
					break;
				case AFIdentity.CategoryNotificationRule:
					if (AFList is AFNotificationRules)
						parentIdentity = AFIdentity.NotificationRule;
					break;
				case AFIdentity.CategoryReferenceType:
					if (AFList is AFReferenceTypes)
						parentIdentity = AFIdentity.ReferenceType;
					break;
				case AFIdentity.CategoryTable:
					if (AFList is AFTables)
						parentIdentity = AFIdentity.Table;
					break;

				// Do not support any of these children
				case AFIdentity.CategoryAnalysis:
				case AFIdentity.NotificationCategory:
				case AFIdentity.NotificationContactTemplateCategory:
				default:
					break;
			}

			return parentIdentity;
		}

		protected object FindObjectFromCollection(System.Guid guid)
		{
			// An empty guid returns null without indexing the list.
			if (guid == Guid.Empty)
				return null;
			return AFList[guid];
		}

		/// <summary>
		/// Resolves a queued change in order: direct lookup in AFList by ID, then the category
		/// rules, then a lookup through the sender, and finally a row whose tag matches the ID.
		/// </summary>
		private object FindObject(ObjectChanges objectChanges)
		{
			if (objectChanges == null)
				return null;
			AFChangedEventArgs args = objectChanges.ChangedEventArgs;
			if (args == null)
				return null;
			object parent = objectChanges.Sender;
			object foundObject = FindObjectFromCollection(args.ID);
			if (foundObject != null)
				return foundObject;
			// On a list that is not itself a category list, a category change is resolved only
			// when categories are not shown and the grid has a Category column; otherwise the
			// result stays null.
			if (AFHelper.IsCategory(args.Identity) && !(AFList is AFCategories))
			{
				if (!ShowCategories && ColumnCount > 0 && Columns.FindColumn(FindColumnString(GridViewColumnNameIDs.Category)) != null)
					foundObject = FindObject(parent, args);
			}
			else
			{
				foundObject = FindObject(parent, args);
				if (foundObject == null && Rows != null)
				{
					// Last fallback: an object shown in a row but not reachable through the list
					// or the sender is found by its tag.
					int index = Rows.IndexOfTag(args.ID);
					if (index >= 0)
						foundObject = Rows[index].Tag;
				}
			}
			return foundObject;
		}
		/// <summary>
		/// Clears pending ValueChange events because they are invalidated by the new object.
		/// </summary>
		public override void ClearAllPendingEvents()
		{
			// Delayed value updates are dropped before the base clears its own pending events.
			ClearDelayedValueUpdates();
			base.ClearAllPendingEvents();
		}

		protected override void UpdateTheDelayedValues(ArrayList delayedValues)
		{
			// The base handles the batch first; the extra work below runs only while a full
			// refresh is pending and filter rows exist.
			base.UpdateTheDelayedValues(delayedValues);
			if (delayedValues == null || delayedValues.Count <= 0)
				return;
			if (RefreshAll && (this.FilterRows != null))
			{
				// Collects the distinct non-empty guids in the batch; null entries and empty guids
				// are skipped.
				HashSet<System.Guid> updateGuids = new HashSet<System.Guid>();
				// Filter to the unique values
				foreach (DelayedValues dv in delayedValues)
				{
					if (!(dv == null || object.Equals(dv.Guid, System.Guid.Empty)))
					{
						updateGuids.Add(dv.Guid);
					}
				}

				// Exit if we do not have valid updates
				if (updateGuids.Count <= 0)
					return;

				// Re-reads every visible filtered attribute row whose ID is not in the batch.
				// Example: visible rows A, B and C with a batch holding only A means B and C get
				// UpdateAFValue here.
				foreach (AFGridViewRow r in FilterRows)
				{
					if ((r != null) && r.Visible)
					{
						AFAttribute attribute = r.Tag as AFAttribute;
						if ((attribute != null) && !updateGuids.Contains(attribute.ID))
						{
							UpdateAFValue(attribute);
						}
					}
				}
			}
		}

		/// <summary>
		/// A pending full refresh makes this a no-op. Add or remove events force a full refresh
		/// with no redraw, and any other event asks for a redraw and goes through the base reset.
		/// </summary>
		protected override void ForceResetAll(AFChangedEventArgs e)
		{
			if (RefreshAll)
			{
				return;
			}
			else if (AddOrRemoveEventPresent(e))
			{
				ForceRefreshAll();
				RedrawTheContents = false;
			}
			else
			{
				RedrawTheContents = true;
				base.ForceResetAll(e);
			}
		}

		protected override bool ForceRefreshOnAFObject
		{
			get
			{
				return base.ForceRefreshOnAFObject;
			}
			set
			{
				// Setting true also records AFList as the refresh target, repeats the security
				// check and schedules post-processing; setting false only forwards the value.
				base.ForceRefreshOnAFObject = value;
				if (value)
				{
					RefreshAllObject = AFList;
					DoTheSecurityCheck(AFList);
					SetPostProcessEvent();
				}
			}
		}

		protected override void connect_Changed(object sender, EventArgs e)
		{
			// Any connection change marks the current list as the object to refresh in full.
			RefreshAllObject = AFList;
		}

		/// <summary>
		/// False is always stored at once. True is ignored while a full refresh is active, and only
		/// a false-to-true change invalidates the automation structure and schedules
		/// post-processing.
		/// </summary>
		protected bool UpdateAllTheRows
		{
			get
			{
				return mUpdateAllTheRows;
			}
			set
			{

				if (!value)
					mUpdateAllTheRows = value;
				if (RefreshAllActive)
					return;
				bool isChanging = (mUpdateAllTheRows != value);
				mUpdateAllTheRows = value;
				if (value && isChanging)
				{
					AutomationStructureInvalidatedChange = true;
					SetPostProcessEvent();
				}
			}
		}

		private bool RefreshAllActive
		{
			get
			{
				// A full refresh counts as active only when the flag is set and a target object
				// has been recorded.
				return (RefreshAll && (RefreshAllObject != null));
			}
		}

		protected override bool RefreshAll
		{
			get
			{

				return mRefeshAll;
			}
			set
			{
				// Setting true invalidates the automation structure and clears row-update and
				// redraw requests, since a full refresh covers them. The timer restarts only on a
				// false-to-true change, and setting false only stores the flag.
				bool isChanging = mRefeshAll != value;
				mRefeshAll = value;
				if (value)
				{
					AutomationStructureInvalidatedChange = true;
					if (isChanging)
						RestartRefreshTimer();
					UpdateAllTheRows = false;
					RedrawTheContents = false;
				}
			}
		}

		protected override void HandleObjectChangeEvents(object sender, AFChangedEventArgs e)
		{
			// Undo events are queued straight as refresh events instead of going through the base
			// handling.
			if (e.Action == AFChangeAction.Undo)
				AddRefreshEvent(sender, e);
			else
				base.HandleObjectChangeEvents(sender, e);
		}

		/// <summary>
		/// A full dump defers to the base. A partial clear keeps only SubObjectAdd events and drops
		/// null entries, walking backwards so RemoveAt does not shift entries not yet visited.
		/// </summary>
		protected override void ClearRefreshEvents(bool dumpAllEvents)
		{
			if (dumpAllEvents)
			{
				base.ClearRefreshEvents(dumpAllEvents);
				return;
			}
			// Same lock object that object_Changed holds while queueing, so clearing and queueing
			// do not interleave.
			lock (mRefreshEvents)
			{
				for (int index = mRefreshEvents.Count - 1; index >= 0; index--)
				{
					ObjectChanges change = mRefreshEvents[index];
					if (change == null || (change.ChangedEventArgs.Action != AFChangeAction.SubObjectAdd))
						mRefreshEvents.RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// This is a sticky issue... If we attempt to clear the values on every element change
		/// we substantially slow things down.  If we don't force a refresh of values
		/// we won't see changes... so this code attempts to force a refresh when we know that
		/// a change should render values stale
		/// </summary>
		protected override void ClearAttributeValues(AFBaseElement element, bool includeChildren)
		{
			// Invalid elements are ignored.
			if (!AFBaseUserControl.AFValid(element))
				return;

			// When attribute values are shown, only this element's own attributes are cleared
			// (children are not, whatever includeChildren says). An element with no attributes
			// returns without calling the base, and any exception falls back to the base clear.
			if (ShowAttributeValuesChecked)
			{
				try
				{
					AFAttributeList attributes = GetAttributes(element);
					if (attributes == null || attributes.Count <= 0)
						return;
					ClearAttributeValues(attributes, false);
				}
				catch (Exception)
				{
					base.ClearAttributeValues(element, includeChildren);
				}
				return;
			}
			base.ClearAttributeValues(element, includeChildren);
		}

		private object LastPastedObject
		{
			get
			{
				return mLastPastedObject;
			}
			set
			{
				mLastPastedObject = value;
			}
		}

		protected override void object_Changed(object sender, AFChangedEventArgs e)
		{
			try
			{
				// Order of steps: skip while initializing, then turn security-affecting edits into
				// a full refresh, record pasted objects and mark rows for update. Finally it
				// resets cached values and queues or batches the event. The finally block sets
				// CheckTheLinksButtons on every exit, including early returns and swallowed
				// exceptions.
				if (Initializing)
					return;
				if ((e.Action == AFChangeAction.Edit) && ForceSecurityCheck(AFList))
					RefreshAll = true;
				if (PasteInProgress && (e.Action == AFChangeAction.SubObjectAdd) && BelongsInCollection(e.Identity))
				{
					LastPastedObject = e.FindObject(sender);
				}
				// Captures the flag before this event is processed; the check near the end
				// compares it with RefreshAll to see whether this event started a full refresh,
				// and clears cached values only then.
				bool isRefreshAll = RefreshAll;
				// For lists whose item identity matches a categorize identity, every change marks
				// all rows for update.
				if (!isRefreshAll && AFOperations.MatchesCategorizeItemIdentity(AFHelper.GetSingularIdentity(AFList)))
				{
					if (!UpdateAllTheRows)
						UpdateAllTheRows = true;
				}
				// When inherited items are shown, creating an element template can change
				// inherited rows, so all rows are marked; a missing event identity is taken from
				// the sender.
				if (!isRefreshAll && IncludeInherited && (e.Action == AFChangeAction.Create))
				{
					AFIdentity identity = e.Identity;
					if (identity == AFIdentity.None)
						identity = AFHelper.GetIdentity(sender);
					if ((identity == AFIdentity.ElementTemplate) && !UpdateAllTheRows)
						UpdateAllTheRows = true;
				}
				if (!isRefreshAll)
				{
					if (e.IsSubObjectEvent)
					{
						if ((e.Identity == AFIdentity.AnalysisRule))
							FindTheAnalysisOuputs = true;
					}
				}
				// With attribute values displayed, deleting the list's parent ends processing here
				// with no notification.
				if (DisplayAttributeValues && (e.Action == AFChangeAction.Delete) && Object.Equals(AFHelper.GetParent(AFList), sender))
				{ // we do not want to generate a notification for the parent deletion
					return;
				}
				if (ShowAttributeValuesChecked)
				{
					if (sender is AFBaseElement)
					{
						if (e.Action == AFChangeAction.Delete || e.Action == AFChangeAction.Undo)
							ClearAttributeValues(sender as AFBaseElement, true);
					}
				}
				// Delete and Undo count as partial changes; they do not postpone a pending full
				// refresh below.
				bool subchange = ((e.Action == AFChangeAction.Delete) ||
					(e.Action == AFChangeAction.Undo));   // only partial refreshes
				// While a full refresh is pending, only non-delete, non-undo events restart the
				// timer, pushing the refresh later; nothing else is queued.
				if (RefreshAll)
				{
					if (!subchange)
					{
						RestartRefreshTimer();
					}
					return;
				}
				// A Check event that this control did not start may redraw the table and end
				// processing.
				if (!InitiatingCheckOut && (e.Action == AFChangeAction.Check) && ForceTableRedraw())
				{
					return;
				}
				bool isParentChange = Object.Equals(sender, AFListOwningObject);
				bool isElementChange = Object.Equals(sender, AFContext);
				// With extended properties shown, a delete or undo forces a full refresh and
				// redraw with cleared values.
				if (DisplayingExtendedProperties && subchange)
				{
					RefreshAll = true;
					RedrawTheContents = true;
					ClearAttributeValues();
					return;
				}
				// The sender is the list owner or the context rather than a listed item, so the
				// page is not marked dirty for its creation or deletion.
				if (isParentChange || isElementChange)
				{
					if ((e.Action == AFChangeAction.Create) ||
						(e.Action == AFChangeAction.Delete))
						// The parent is changed, not the child
						mbPageDirtyFlag = false;
					// Deleting the owner or context refreshes the whole list from AFList and
					// clears cached values.
					if (e.Action == AFChangeAction.Delete)
					{
						// If it is deleted, then just refresh all
						ForceRefreshOnAFObject = true;
						ClearAttributeValues();
						return;
					}
				}
				// Cache clearing is checked before deciding between a full reset and marking all
				// rows.
				CheckClearCacheAction(e);
				if (ForceResetAllChange(sender, e))
					ForceResetAll(e);
				else if (ElementChange(sender, e))
					UpdateAllTheRows = true;
				// Undo on a case while attributes are listed in a case context clears values so
				// they are read again.
				if (UpdateAllTheRows && (e.Action == AFChangeAction.Undo) &&
					(CollectionIdentity == AFIdentity.Attributes) &&
					(sender is OSIsoft.AF.Analysis.AFCase) &&
					(AFContext is OSIsoft.AF.Analysis.AFCase))
					ClearAttributeValues();
				if (!isRefreshAll && RefreshAll)
					ClearAttributeValues();
				try
				{
					if (IsDisposed)
						return;
					// Holds the refresh-event lock for both value-change handling and queueing.
					lock (mRefreshEvents)
					{
						// A value-change event handled here needs no further processing.
						if (HandlePossibleValueChangeEvents(sender, e))
							return;
						HandleObjectChangeEvents(sender, e);
						if (!RefreshAll)
						{
							bool forceUpdate = false;
							if (e.IsSubObjectEvent)
							{
								if (!AFHelper.IsCategory(e.Identity))
								{
									// Only Set, Remove, Undo and value changes on identities that
									// use delayed values are batched. Other sub-object actions add
									// no delayed update.
									if (DelayedValueIdentity(e.Identity) &&
										((e.Action == AFChangeAction.Set) ||
										(e.Action == AFChangeAction.SubObjectValueChange) ||
										(e.Action == AFChangeAction.Remove) ||
										(e.Action == AFChangeAction.Undo)))
									{
										AddDelayedValueUpdate(e);
									}
								}
								else
									forceUpdate = ShowCategories;  // only responsive to attribute categories
							}
							if (forceUpdate)
								ForceResetAll(e);
						}
					}
					return;
				}
				catch (Exception)
				{
					return;
				}
			}
			finally
			{
				CheckTheLinksButtons = true;
			}
		}

		/// <summary>
		/// Cancels the menu when the grid lacks focus or pending edits cannot be committed
		/// (CommitChanges is not called when unfocused), or when it was opened neither by the
		/// application key nor a click in the grid. The key flag is reset on every call so it
		/// applies to one opening only.
		/// </summary>
		public override void OnMenuBeforeOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!ContainsFocus || !CommitChanges())
			{
				e.Cancel = true;
			}
			if (!e.Cancel && (!ApplicationKeyPressed) && (!ClickedInGrid))
			{
				// The menu was opened, but the grid is not the source so we cancel
				e.Cancel = true;
			}
			ApplicationKeyPressed = false;
		}

		/// <summary>
		/// Records, as a lowercase key with a null value, the character after the first '&amp;' in
		/// each child's text. Example: "&amp;File" adds 'f'; "Save&amp;" adds nothing because
		/// '&amp;' is last. The dictionary is created only when there are controls to scan.
		/// </summary>
		internal static void BuildAlreadyUsedLettersAmpersand(Control.ControlCollection controls,
			ref HybridDictionary alreadyUsedLetters)
		{
			if (controls == null || controls.Count <= 0)
				return;
			if (alreadyUsedLetters == null)
				alreadyUsedLetters = new HybridDictionary();
			foreach (Control childControl in controls)
			{
				if (childControl == null)
					continue;
				int ampIndex = childControl.Text.IndexOf('&');
				if (ampIndex >= 0)
				{
					ampIndex++;
					if (ampIndex < childControl.Text.Length)
					{
						char child = char.ToLowerInvariant(childControl.Text[ampIndex]);
						alreadyUsedLetters[child] = null;
					}
				}
			}
		}

		/// <summary>
		/// Same scan as the control overload, applied to tool strip items.
		/// </summary>
		internal static void BuildAlreadyUsedLettersAmpersand(ToolStripItemCollection items,
			ref HybridDictionary alreadyUsedLetters)
		{
			if (items == null || items.Count <= 0)
				return;
			if (alreadyUsedLetters == null)
				alreadyUsedLetters = new HybridDictionary();
			foreach (ToolStripItem childControl in items)
			{
				if (childControl == null)
					continue;
				int ampIndex = childControl.Text.IndexOf('&');
				if (ampIndex >= 0)
				{
					ampIndex++;
					if (ampIndex < childControl.Text.Length)
					{
						char child = char.ToLowerInvariant(childControl.Text[ampIndex]);
						alreadyUsedLetters[child] = null;
					}
				}
			}
		}

		internal bool DoNotApplyGridPaging
		{
			get
			{
				return mDoNotApplyGridPaging;
			}
			set
			{
				mDoNotApplyGridPaging = value;
			}
		}

		/// <summary>
		/// Accepts only ASCII letters and digits.
		/// </summary>
		internal static bool IsLegalChar(char c)
		{
			if (c >= 'A' && c <= 'Z')
				return true;
			if (c >= 'a' && c <= 'z')
				return true;
			if (c >= '0' && c <= '9')
				return true;
			return false;
		}

		/// <summary>
		/// Text already holding '&amp;' is returned unchanged. Otherwise '&amp;' goes before the
		/// first ASCII letter or digit and the characters before it are dropped. Example: "  Name"
		/// gives "&amp;Name"; text with no letter or digit is returned unchanged.
		/// </summary>
		internal static string AddTheAmpersand(string name)
		{
			if (name.Contains(@"&"))
				return name;
			string newName = name;
			int newIndex = -1;
			string addition = String.Empty;
			for (int index = 0; index < name.Length; index++)
			{
				if (IsLegalChar(char.ToLowerInvariant(name[index])))
				{
					addition += "&";
					newIndex = index;
					break;
				}
			}
			if (newIndex >= 0)
				newName = addition + name.Substring(newIndex);
			return newName;
		}

		/// <summary>
		/// Skips characters whose lowercase form is already used, and whitespace, keeping them in
		/// front. It then puts '&amp;' before the first new character, of any kind, and records it.
		/// Example: used {'n'} and "Name" gives "N&amp;ame", recording 'a'. Null or empty input
		/// returns an empty string.
		/// </summary>
		internal static string AddTheAmpersand(string name, ref HybridDictionary alreadyUsedLetters)
		{
			if (alreadyUsedLetters == null)
				alreadyUsedLetters = new HybridDictionary();
			if (string.IsNullOrEmpty(name))
				return String.Empty;
			if (name.Contains(@"&"))
				return name;
			string newName = name;
			int newIndex = -1;
			string addition = String.Empty;
			for (int index = 0; index < name.Length; index++)
			{
				char legalName = char.ToLowerInvariant(name[index]);
				if (alreadyUsedLetters.Contains(legalName))
				{
					addition += name[index];
					continue;
				}
				if (Char.IsWhiteSpace(legalName))
				{
					addition += name[index];
					continue;
				}
				alreadyUsedLetters[legalName] = null;
				addition += "&";
				newIndex = index;
				break;
			}
			// Every character was used or whitespace: '&' goes before the first non-whitespace
			// character without recording it. Example: used {'a','b'} and "ab" gives "&ab";
			// all-whitespace text is returned unchanged.
			if (newIndex < 0)
			{
				for (int index = 0; index < name.Length; index++)
				{
					if (Char.IsWhiteSpace(name[index]))
						continue;
					addition = name.Substring(0, index) + "&";
					newIndex = index;
					break;
				}
			}
			if (newIndex >= 0)
				newName = addition + name.Substring(newIndex);
			return newName;
		}

		protected string AddAmpersand(string name, ref HybridDictionary alreadyUsedLetters)
		{
			return AddTheAmpersand(name, ref alreadyUsedLetters);
		}

		/// <summary>
		/// Add menu options for Extended Properties to the right mouse menu
		/// </summary>
		protected void AddExtendedPropertyMenuOptions(AFMenu afmenu)
		{
			// Replaces the whole menu. New and Delete are disabled when the collection parent is
			// read-only, and Refresh with its separator is added only when there are no filter
			// rows.
			if (afmenu == null || !DisplayingExtendedProperties || CollectionParent == null)
				return;
			afmenu.Items.Clear();
			bool isReadOnly = IsReadOnly(CollectionParent);
			ToolStripMenuItem item = afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.NewExtendedProperty);
			if ((item != null) && isReadOnly)
				item.Enabled = false;
			item = afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.Delete);
			if ((item != null) && isReadOnly)
				item.Enabled = false;
			if (FilterRows == null)
			{
				afmenu.AddSeparator(afmenu.Items);
				afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.Refresh);
			}
		}

		protected void AddTraitMenuOptions(AFMenu afmenu)
		{
			if (afmenu == null || !DisplayingTraits || CollectionParent == null)
				return;
			afmenu.Items.Clear();
			bool isReadOnly = IsReadOnly(CollectionParent);
			// The context is read as a trait class; only the Forecast class gets a New Forecast
			// item before Refresh.
			if ((AFAttributeTraitClass)AFContext == AFAttributeTraitClass.Forecast)
			{
				ToolStripMenuItem item = afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.AddTrait);
				item.Text = Properties.Resources.MENU_NewForecast;
				if ((item != null) && isReadOnly)
					item.Enabled = false;
				item.Image = afmenu.ImageList.Images[5];
				afmenu.AddSeparator(afmenu.Items);
			}
			afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.Refresh);
		}

		protected void AddAnnotationMenuOptions(AFMenu afmenu)
		{
			if (afmenu == null || !DisplayingAnnotations || CollectionParent == null)
				return;
			// A single selected annotation drives the attachment items; a multi-selection arrives
			// as an Array and is handled only for Delete.
			AFAnnotation selectedAnnotation = AFSelection as AFAnnotation;
			afmenu.Items.Clear();
			ToolStripMenuItem item = afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.NewAnnotation);
			if (item != null)
			{
				// New is enabled when an annotation can be created on the list's owning object.
				if (AFHelper.CanCreateAnnotation(AFListOwningObject))
					item.Enabled = true;
				else
					item.Enabled = false;
			}
			item = afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.AddOrModifyAttachment);
			if (item != null)
			{
				item.Text = Properties.Resources.MENU_AddAttachment;
				// The attachment item is enabled only for one selected annotation the user can
				// modify, and reads as Change when that annotation already has an attachment; the
				// ellipsis is appended in every case.
				if (selectedAnnotation != null)
				{
					if (AFHelper.CanModifyAnnotation(selectedAnnotation))
						item.Enabled = true;
					else
						item.Enabled = false;
					if (selectedAnnotation.Attachment != null)
						item.Text = Properties.Resources.MENU_ChangeAttachment;
				}
				else
					item.Enabled = false;
				item.Text += Properties.NonTranslatable.TT_Ellipses;
			}
			item = afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.Delete);
			// The delete icon is built by drawing one image-list image over another, and the
			// Graphics is disposed right after.
			Image image = afmenu.ImageList.Images[144];
			Graphics gr = Graphics.FromImage(image);
			gr.DrawImage(afmenu.ImageList.Images[34], new Point(0, 0));
			gr.Dispose();
			item.Image = image;
			item.Text = Properties.Resources.MENU_DeleteAnnotation + Properties.NonTranslatable.TT_Ellipses;
			if (item != null)
			{
				// With one selected annotation, Delete follows CanDeleteAnnotation. Otherwise it
				// is disabled for no or empty annotations, and enabled only if every selected
				// item, or every annotation when there is no array selection, is a deletable
				// annotation.
				if (selectedAnnotation != null)
				{
					if (AFHelper.CanDeleteAnnotation(selectedAnnotation))
						item.Enabled = true;
					else
						item.Enabled = false;
				}
				else
				{
					if (Annotations == null)
						item.Enabled = false;
					else if (Annotations.Count == 0)
						item.Enabled = false;
					else
					{
						item.Enabled = true;
						Array selected = AFSelection as Array;
						if (selected != null)
						{
							foreach (object selection in selected)
							{
								AFAnnotation annotation = selection as AFAnnotation;
								if ((annotation == null) || !AFHelper.CanDeleteAnnotation(annotation))
								{
									item.Enabled = false;
									break;
								}
							}
						}
						else
						{
							foreach (AFAnnotation annotation in Annotations)
							{
								if ((annotation == null) || !AFHelper.CanDeleteAnnotation(annotation))
								{
									item.Enabled = false;
									break;
								}
							}
						}
					}
				}
			}
			item = afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.DeleteAttachment);
			if (item != null)
			{
				// Delete Attachment is enabled only for one selected annotation that the user can
				// modify and that has an attachment.
				if (selectedAnnotation != null)
				{
					if (AFHelper.CanModifyAnnotation(selectedAnnotation) && (selectedAnnotation.Attachment != null))
						item.Enabled = true;
					else
						item.Enabled = false;
				}
				else
					item.Enabled = false;
			}
			// Same composed-icon step as for Delete, using a different base image.
			image = afmenu.ImageList.Images[145];
			gr = Graphics.FromImage(image);
			gr.DrawImage(afmenu.ImageList.Images[34], new Point(0, 0));
			gr.Dispose();
			item.Image = image;

			afmenu.AddSeparator(afmenu.Items);
			afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.Refresh);
		}

		/// <summary>
		/// Returns the column name as the key and passes the header text back through visibleText;
		/// a null column gives an empty key and leaves visibleText as it was.
		/// </summary>
		private string GetViewableColumnTextKey(AFGridViewColumn column, ref string visibleText)
		{
			if (column == null)
				return string.Empty;

			visibleText = column.HeaderText;
			return column.Name;
		}

		/// <summary>
		/// Records the character after the first '&amp;' of the show-attributes item text as used,
		/// as it appears and not lowercased, creating the dictionary when needed.
		/// </summary>
		private void PresetAttributeValueColumns(ref HybridDictionary alreadyUsedLetters)
		{
			string attributeValueColumnText = toolStripMenuItemShowAttributes.Text;
			int ampIndex = attributeValueColumnText.IndexOf('&');
			if (ampIndex >= 0)
			{
				ampIndex++;
				if (ampIndex < attributeValueColumnText.Length)
				{
					if (alreadyUsedLetters == null)
						alreadyUsedLetters = new HybridDictionary();
					alreadyUsedLetters.Add(attributeValueColumnText[ampIndex], null);
				}
			}
		}

		/// <summary>
		/// False for a null list, for elements with no parent or a database parent, for event
		/// frames with no parent and for attribute collections. Otherwise true only for lists of
		/// attributes, cases, elements or event frames.
		/// </summary>
		private bool SupportsFullPathName()
		{
			if (AFList == null)
				return false;

			if ((AFList is AFElements) && ((AFList as AFElements).Parent == null || ((AFList as AFElements).Parent is AFDatabase)))
			{
				return false;
			}
			if ((AFList is AFEventFrames) && ((AFList as AFEventFrames).Parent == null))
			{
				return false;
			}
			if (AFList is AFAttributes)
				return false;

			bool isSupported = false;
			switch (AFList.ItemIdentity)
			{
				case AFIdentity.Attribute:
				case AFIdentity.Case:
				case AFIdentity.Element:
				case AFIdentity.EventFrame:
					isSupported = true;
					break;
				default:
					isSupported = false;
					break;
			}

			return isSupported;
		}

		/// <summary>
		/// With a menu, finds or creates the Column Visibility parent and fills its drop-down. The
		/// parent is inserted at index when that is within the top-level items, otherwise appended
		/// with an optional separator before it. Without a menu, entries go straight into items.
		/// Each non-attribute-value column with a name gets a checked entry.
		/// </summary>
		private ToolStripItemCollection AddColumnVisibility(AFMenu afmenu, ToolStripItemCollection items, int index, bool insertSeparator)
		{
			if (items == null)
				return items;
			if (index < 0)
				index = 0;
			ToolStripItemCollection subItems = null;
			if (afmenu != null)
			{
				AFMenu.ToolStripMenuItemParent parent = null;
				if (index < afmenu.Items.Count)
				{
					parent = afmenu.InsertMenuItemParent(items, AFMenu.MenuCommand.ColumnVisibility, index) as AFMenu.ToolStripMenuItemParent;
				}
				else
				{
					parent = afmenu.AddMenuItemParent(items, AFMenu.MenuCommand.ColumnVisibility) as AFMenu.ToolStripMenuItemParent;
					if (insertSeparator && parent != null)
						AFMenu.InsertTheSeparatorBefore(afmenu.Items, parent);
				}
				// When the parent cannot be created and items already hold entries, items is
				// returned with no column entries; only an empty collection gets a second append
				// attempt.
				if (parent == null && items.Count > 0)
					return items;
				if (parent == null)
					parent = afmenu.AddMenuItemParent(items, AFMenu.MenuCommand.ColumnVisibility) as AFMenu.ToolStripMenuItemParent;
				if (parent == null)
					return items;

				// Adds or relabels a Show/Hide Full Paths toggle after Column Visibility when full
				// paths apply and the path column is not shown.
				if (SupportsFullPathName() && ShowPath == false)
				{
					ToolStripMenuItem item = afmenu.FindMenuItem(AFMenu.MenuCommand.ShowFullPaths);
					if (item == null)
						item = afmenu.InsertMenuItemAfter(AFMenu.MenuCommand.ShowFullPaths, AFMenu.MenuCommand.ColumnVisibility);
					if (item != null)
					{
						if (ShowFullPathInNameColumn)
						{
							item.Text = Properties.Resources.MENU_HideFullPaths;
						}
						else
						{
							item.Text = Properties.Resources.MENU_ShowFullPaths;
						}
					}
				}

				subItems = parent.DropDownItems;
			}
			else
			{
				subItems = items;
			}
			// Counted before the attribute value columns are checked or built.
			int nonAttributeValueColumns = SelectableColumnVisibleCount();

			// Check if we have attribute value columns present or build it
			ElementAttributeValuesExist();
			for (int columnIndex = 0; columnIndex < ColumnCount; columnIndex++)
			{
				AFGridViewColumn column = Columns[columnIndex];
				if ((column == null) || column.IsAttributeValueColumn)
					continue;
				string visibleText = string.Empty;
				if (string.IsNullOrEmpty(GetViewableColumnTextKey(column, ref visibleText)))
					continue;
				string subName = AddTheAmpersand(visibleText);
				ToolStripMenuItem subItem = subItems.Add(subName) as ToolStripMenuItem;
				if (subItem != null)
				{
					// The exempt column is forced visible and its entry disabled, so it cannot be
					// hidden.
					if (columnIndex == VisibilityExemptColumnIndex)
					{
						column.Visible = true;
						subItem.Enabled = false;
					}
					subItem.Checked = column.Visible;
					// The merge index is the start constant plus the column index, linking each
					// entry back to its column.
					subItem.MergeIndex = kiColumnMergeIndexStart + columnIndex;
					// Keeps at least one selectable column visible. Example: with one visible
					// selectable column, the count is 1, so that column's entry is disabled.
					if (column.Visible && column.Selectable && (nonAttributeValueColumns < 2))
					{
						subItem.Enabled = false;
					}
				}
			}

			return subItems;
		}

		/// <summary>
		/// This method will add the Column Visibility menu parent on the Columns right clicking menu
		/// and add its Element Attributes as children items. 
		/// </summary>
		/// <param name="afmenu">The AFMenu object that contains the element attributes.</param>
		protected void AddSpecialMenuOptions(AFMenu afmenu)
		{
			// Nothing is added when there are no columns, when rows are highlighted or when Column
			// Visibility already exists.
			if (afmenu == null)
				return;
			if (ColumnCount <= 0)
				return;
			if (HighlightedRowCount > 0)
				return;
			if (afmenu.FindMenuItem(AFMenu.MenuCommand.ColumnVisibility) != null)
				return;
			ToolStripMenuItem item = afmenu.FindMenuItem(AFMenu.MenuCommand.Refresh);
			int index = 0;
			bool insertSeparator = false;
			// The insert position is Refresh's position when Refresh exists. Otherwise it is just
			// after the last "new" command, with a separator, or just after the first separator,
			// stopping there. Example: [New A, New B, Separator, Delete] gives index 3 and no
			// separator; [New A, Delete] gives index 1 with a separator.
			if (item != null)
				index = afmenu.Items.IndexOf(item);
			else
			{
				for (int i = 0; i < afmenu.Items.Count; ++i)
				{
					if (AFOperations.IsNewCommand((AFMenu.MenuCommand)afmenu.Items[i].MergeIndex))
					{
						index = i + 1;
						insertSeparator = true;
					}
					else if (afmenu.Items[i] is ToolStripSeparator)
					{
						index = i + 1;
						insertSeparator = false;
						break;
					}
				}
			}

			AddElementAttributes(afmenu, afmenu.Items, this.GetGridElementAttributes(this.AFList), index, insertSeparator);

			if ((FilterRows == null) && AFBaseUserControl.AFValid(AFList))
			{
				// Attribute-style lists without filter rows also get Expand All and Collapse All;
				// both are inserted at the same index, so Collapse ends up before Expand.
				if (AFList.Identity == AFIdentity.Attributes || AFList.Identity == AFIdentity.AttributeTemplates || AFList.Identity == AFIdentity.AttributeList)
				{
					index++;
					ToolStripMenuItem expand = new ToolStripMenuItem(Properties.Resources.MENU_ExpandAll);
					if (expand != null)
					{
						expand.MergeIndex = kiExpandAllMergeIndex;
						afmenu.Items.Insert(index, expand);
					}
					ToolStripMenuItem collapse = new ToolStripMenuItem(Properties.Resources.MENU_CollapseAll);
					if (collapse != null)
					{
						collapse.MergeIndex = kiCollapseAllMergeIndex;
						afmenu.Items.Insert(index, collapse);
					}
				}
			}
		}

		/// <summary>
		/// Removes the first matching item for each command and stops early once the menu is empty.
		/// </summary>
		private void Remove(AFMenu afmenu, List<AFMenu.MenuCommand> commands)
		{
			if ((afmenu == null) || (afmenu.Items.Count <= 0))
				return;
			if ((commands == null) || (commands.Count <= 0))
				return;
			foreach (AFMenu.MenuCommand command in commands)
			{
				ToolStripMenuItem item = afmenu.FindMenuItem(command);
				if (item != null)
				{
					afmenu.Items.Remove(item);
				}
				if (afmenu.Items.Count <= 0)
					break;
			}
		}
		/// <summary>
		/// A single object must be contained in the list; for a list selection every element must
		/// be. An empty list selection gives true, while null input or any exception from Contains
		/// gives false.
		/// </summary>
		private bool AllBelongInCollection(IAFList aflist, object selection)
		{
			if ((aflist == null) || (selection == null))
				return false;
			IList selectionArray = selection as IList;
			if ((selectionArray == null) && (selection is Array))
				selectionArray = new ArrayList(selection as ICollection);
			try
			{
				if (selectionArray == null)
					return aflist.Contains(selection);
			}
			catch (Exception)
			{
				return false;
			}
			foreach (object item in selectionArray)
			{
				try
				{
					if (!(aflist.Contains(item)))
						return false;
				}
				catch(Exception)
				{
					return false;
				}
			}
			return true;
		}
	}
}
