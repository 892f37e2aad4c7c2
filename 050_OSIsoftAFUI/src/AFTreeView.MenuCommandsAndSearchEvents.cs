/*
 * Routes context-menu clicks on the AF tree to sorting, view toggles, paging, paste, rename,
 * delete, create and search commands. It also keeps the tree in step with SDK change events on the
 * root object and with SearchUpdated events from one attribute, one transfer and one event frame
 * search. SDK events that may arrive off the UI thread are re-invoked on the control's thread
 * before they touch nodes. Newly added transfers and event frames are kept in lazily created lists
 * that go back to null when emptied. A special search node collects new transfers under the
 * transfer searches collection, and the tree moves it to a fixed slot there. Most handlers catch
 * and drop exceptions so that a failing SDK call does not end the UI event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Runtime.InteropServices; // Marshal

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI
{
	#region Class AFTreeView

	/// <summary>
	/// The AFTreeView class provides a standard Windows control for
	/// graphically showing the structure of the PI AF System.  This 
	/// class binds directly to the AF SDK.
	/// </summary>
	public partial class AFTreeView : TreeView
	{	
		#region Helpers

		/// <summary>
		/// Click behavior for menu items.
		/// </summary>
		private void OnMenuItemClicked(object sender, MenuItemClickedEventArgs e)
		{
			// Outside MenuItemClicked subscribers get the first chance at the click; if any of
			// them sets e.Handled, the control takes no action of its own.
			if (MenuItemClicked != null)
				MenuItemClicked(this, e);
			if (e.Handled)
				return;

			// When the sender is an AFMenu, the object and path stored on that menu are the
			// target. Otherwise the current tree selection and its path are used, so every branch
			// below acts on obj and path rather than reading the selection again.
			AFMenu menu = sender as AFMenu;

			object obj;
			string path;

			if (menu != null)
			{
				obj = menu.AFObject;
				path = menu.AFPath;
			}
			else
			{
				obj = AFSelection;
				path = AFSelectedPath;
			}

			// The identity is worked out once, before any command runs. Only the
			// delete-of-a-base-search branch reads it.
			AFIdentity id = AFHelper.GetIdentity(obj);

			// The cursor is saved here so the finally block can put it back after the wait cursor.
			// This holds for early returns and for exceptions alike.
			Cursor oldCursor = System.Windows.Forms.Cursor.Current;

			try
			{
				// BrowserMenuActive handlers get a second chance, with the original click
				// arguments wrapped inside. If they mark it handled, nothing else runs.
				MenuEventEventArgs mee = new MenuEventEventArgs(menu, MenuEventEventArgs.MenuActionEventType.MenuItemClicked, e);
				OnBrowserMenuActive(mee);
				if (mee.Handled)
					return;

				// The clicked item's MergeIndex holds the MenuCommand value as an int. Commands
				// are recovered by casting, not by reading the item text.
				AFMenu.MenuCommand mc = (AFMenu.MenuCommand)e.ClickedItem.MergeIndex;

				// The wait cursor is set only after both chances for outside handling have passed.
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

				// is this a sorting operation?
				AFTreeNode node = SelectedNode as AFTreeNode;
				// Each sort item belongs to the selected node, so it is matched by reference
				// against that node's own items. Every match sorts, marks the click handled and
				// returns before the command switch is reached.
				if ((node != null) && (node.afmenuItemSortByName != null) && e.ClickedItem.Equals(node.afmenuItemSortByName))
				{
					SortByName(node);
					e.Handled = true;
					return;
				}
				if ((node != null) && (node.afmenuItemSortByStartTime != null) && e.ClickedItem.Equals(node.afmenuItemSortByStartTime))
				{
					SortByStartTime(node);
					e.Handled = true;
					return;
				}
				if ((node != null) && (node.afmenuItemSortByEndTime != null) && e.ClickedItem.Equals(node.afmenuItemSortByEndTime))
				{
					SortByEndTime(node);
					e.Handled = true;
					return;
				}
				if ((node != null) && (node.afmenuItemSortByTemplateInheritance != null) && e.ClickedItem.Equals(node.afmenuItemSortByTemplateInheritance))
				{
					SortByTemplateInheritance(node);
					e.Handled = true;
					return;
				}
				if ((node != null) && (node.afmenuItemSortByUnsorted != null) && e.ClickedItem.Equals(node.afmenuItemSortByUnsorted))
				{
					SortByUnsorted(node);
					e.Handled = true;
					return;
				}
				if ((node != null) && (node.afmenuItemSortByCategory != null) && e.ClickedItem.Equals(node.afmenuItemSortByCategory))
				{
					SortByCategory(node);
					e.Handled = true;
					return;
				}
				if ((node != null) && (node.afmenuItemSortByTemplateReferences != null) && e.ClickedItem.Equals(node.afmenuItemSortByTemplateReferences))
				{
					SortByTemplateReferences(node);
					e.Handled = true;
					return;
				}
				// is this a static tree menu?
				if ((afmenuItemShowAttributes != null) && e.ClickedItem.Equals(afmenuItemShowAttributes))
				{
					// The tree-level items for showing attributes or ports and for making or
					// resetting the root node are also matched by reference. A match returns at
					// once, so their MergeIndex never reaches the switch.
					ToggleShowAttributes();
					e.Handled = true;
					return;
				}
				if ((afmenuItemShowPorts != null) && e.ClickedItem.Equals(afmenuItemShowPorts))
				{
					ToggleShowPorts();
					e.Handled = true;
					return;
				}
				if ((afmenuItemMakeRootNode != null) && e.ClickedItem.Equals(afmenuItemMakeRootNode))
				{
					MakeRootNode();
					e.Handled = true;
					return;
				}
				if ((afmenuItemResetRootNode != null) && e.ClickedItem.Equals(afmenuItemResetRootNode))
				{
					ResetRootNode();
					e.Handled = true;
					return;
				}

				switch (mc)
				{
						// is it refresh?
					case AFMenu.MenuCommand.Refresh:
						// The refresh acts on obj and path, which may come from the menu rather
						// than from the selected node.
						Refresh(obj, path);
						e.Handled = true;
						break;

						// is this "SetMaximumPerPage"?
					case AFMenu.MenuCommand.ConfigurePageSize:
						// The page is reloaded only when SetMaximumPageSize returns true and the
						// selected node is a paging node. The click is marked handled either way.
						if (AFOperations.SetMaximumPageSize(this) && (SelectedNode as AFTreeNodeCollectionPaging) != null)
						{
							((AFTreeNodeCollectionPaging)SelectedNode).PerformPaging(false);
						}
						e.Handled = true;
						break;

						// is this "Select Page"?
					case AFMenu.MenuCommand.ShowSelectPageNumberDialog:
						{
							// The page-number dialog applies only to paging nodes. Any other
							// selection makes this a no-op that is still marked handled.
							AFTreeNodeCollectionPaging node1 = SelectedNode as AFTreeNodeCollectionPaging;
							if (node1 != null)
								node1.PerformSelectPage();
						}
						e.Handled = true;
						break;

					// Previous and next share one branch and both call PerformPaging(true). This
					// method passes no direction.
					case AFMenu.MenuCommand.DisplayPreviousPage:
					case AFMenu.MenuCommand.DisplayNextPage:
						if (SelectedNode as AFTreeNodeCollectionPaging != null)
						{
							((AFTreeNodeCollectionPaging)SelectedNode).PerformPaging(true);
						}
						e.Handled = true;
						break;

						// is it paste?
					case AFMenu.MenuCommand.Paste:
						// Elements and lists paste the clipboard object with the identity from its
						// export header. e.Handled is set only when both data and header are
						// present, so an empty or foreign clipboard leaves the click unhandled.
						if ((obj is AFElement) || (obj is IAFList))
						{
							ClipboardExportHeader header;
							object data = ClipboardHelper.GetClipboardObject(out header);
							if ((data != null) && (header != null))
							{
								e.Handled = true;
								AFOperations.PasteClipboardContents(this, obj, data, header.AFIdentity, false);
							}
						}
						else if (obj is AFTransfer)
						{
							e.Handled = true;

							// The parent transfer search node is captured before the paste, so the
							// same node can be refreshed once the paste has changed its contents.
							AFTreeNodeTransferSearch tree = null;

							if (SelectedNode != null)
							{
								tree = SelectedNode.Parent as AFTreeNodeTransferSearch;
							}

							AFOperations.PasteFromClipboard(this, obj);

							if (tree != null)
							{
								// Explictly invoke refresh AFTreeNodeTransferSearch
								this.RefreshNode(tree, true);
							}
						}
						else if (obj is AFEventFrame)
						{
							e.Handled = true;

							// Same pattern as the transfer branch, for event frames under an event
							// frame search node.
							AFTreeNodeEventFrameSearch tree = null;

							if (SelectedNode != null)
							{
								tree = SelectedNode.Parent as AFTreeNodeEventFrameSearch;
							}

							AFOperations.PasteFromClipboard(this, obj);

							if (tree != null)
							{
								// Explictly invoke refresh AFTreeNodeEventFrameSearch
								this.RefreshNode(tree, true);
							}
						}
						// A Paste on any other object type leaves e.Handled false.
						break;

						// is this PasteAddReference?
					case (AFMenu.MenuCommand.PasteReference):
						// is the parent an element?
						if (obj is AFElement)
						{
							// A paste as reference is offered only when the target is an element.
							// The header identity tells PasteClipboardAddReference what kind of
							// object is on the clipboard.
							ClipboardExportHeader header;
							object data = ClipboardHelper.GetClipboardObject(out header);
							if ((data != null) && (header != null))
							{
								AFIdentity id1 = header.AFIdentity;
								PasteClipboardAddReference(data, id1);
								e.Handled = true;
							}
						}
						break;

						// is it Rename?
					case AFMenu.MenuCommand.Rename:
						// If the selection is not an AFTreeNode, the cast yields null and that
						// null is passed to RenameNode.
						TreeNode rn = SelectedNode as AFTreeNode;
						RenameNode(rn);
						e.Handled = true;
						break;

						// is it SetDefault?
					case AFMenu.MenuCommand.SetDefaultAsl:
					case AFMenu.MenuCommand.SetDefaultMapping:
					case AFMenu.MenuCommand.SetDefaultUnits:
						// All three set-default commands go to SetAsDefault, which decides by the
						// type of obj.
						SetAsDefault(obj);
						e.Handled = true;
						break;

						// is it delete?
					default:
						// A delete on a base search acts only on the tree. After a Yes answer the
						// node's children are cleared and the node is taken out of the top-level
						// Nodes collection; no SDK delete is issued for it.
						if (mc == AFMenu.MenuCommand.Delete && id == AFIdentity.BaseSearch)
						{
							// if it is a base search, confirm and remove its node
							if (SelectedNode != null)
							{
								// The confirmation prompt is built from a resource string with the
								// node text inserted, formatted for the current culture.
								string s = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_DeleteSearch, SelectedNode.Text);
								DialogResult result = MessageBox.Show(this, s, Properties.Resources.TITLE_Delete, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
								if (result == DialogResult.Yes)
								{
									// delete children nodes
									if (SelectedNode is AFTreeNode) 
									{
										((AFTreeNode)(SelectedNode)).Clear();
									}

									// remove this entry
									Nodes.Remove(SelectedNode);
								}
							}
							// The click counts as handled even when the user answers No or nothing
							// is selected.
							e.Handled = true;
						}
						else if (mc == AFMenu.MenuCommand.Delete)
						{
							// Deletion of any other object goes through Delete with the target and
							// path worked out above.
							Delete(obj, path);
							e.Handled = true;
						}
						else if (mc == AFMenu.MenuCommand.DeleteLink)
						{
							// DeleteLink is a separate command from Delete and goes to its own
							// method.
							DeleteLink(obj, path);
							e.Handled = true;
						}
						else if (
							(mc == AFMenu.MenuCommand.NewElement && (obj is AFElement)) ||
							(mc == AFMenu.MenuCommand.NewChildReferenceType && (obj is AFElement)) ||
							(mc == AFMenu.MenuCommand.NewElement && ShowElements) ||
							(mc == AFMenu.MenuCommand.NewChildElement && ShowElements) ||
							(mc == AFMenu.MenuCommand.NewAttribute && ShowAttributes) ||
							(mc == AFMenu.MenuCommand.NewChildAttribute && ShowAttributes) ||
							(mc == AFMenu.MenuCommand.NewAttributeTemplate && ShowAttributes) ||
							(mc == AFMenu.MenuCommand.NewChildAttributeTemplate && ShowAttributes) ||
							(mc == AFMenu.MenuCommand.NewElementTemplateFolder && ShowElementTemplates) ||
							(mc == AFMenu.MenuCommand.NewChildElementTemplateFolder && ShowElementTemplates) ||
							(mc == AFMenu.MenuCommand.NewChildElementTemplate && ShowElementTemplates) ||
							(mc == AFMenu.MenuCommand.NewAnalysis && (obj is AFAnalysis)) ||
							(mc == AFMenu.MenuCommand.NewAnalysis && ShowAnalyses) ||
							(mc == AFMenu.MenuCommand.NewAnalysisTemplate && ShowAnalysisTemplates) ||
							(mc == AFMenu.MenuCommand.NewCategory && ShowAnalysisTemplates) ||
							(mc == AFMenu.MenuCommand.NewEnumerationSet && ShowEnumerations) ||
							(mc == AFMenu.MenuCommand.NewTable && ShowTables) ||
							(mc == AFMenu.MenuCommand.NewUnitClass && ShowTableConnections) ||
							(mc == AFMenu.MenuCommand.NewTransfer && ShowTransfers) ||
							(mc == AFMenu.MenuCommand.NewTransferSearch && ShowTransfers) ||
							(mc == AFMenu.MenuCommand.NewEventFrame && ShowEventFrames) ||
							(mc == AFMenu.MenuCommand.NewEventFrameSearch && ShowEventFrames) ||
							(mc == AFMenu.MenuCommand.NewTemplate && ShowEventFrames) ||
							(mc == AFMenu.MenuCommand.NewReferenceType && ShowReferenceTypes) ||
							(mc == AFMenu.MenuCommand.NewLayer && ShowLayers) ||
							(mc == AFMenu.MenuCommand.NewChildReferenceType && (ShowModels || ShowElements)) ||
							(mc == AFMenu.MenuCommand.NewConnection && ShowConnections) ||
							(mc == AFMenu.MenuCommand.NewPort && ShowPorts) ||
							(mc == AFMenu.MenuCommand.NewCase && (obj is AFCaseSearch || obj is AFCase))
						)
						{
							// The long condition pairs each creation command with the visibility
							// flag for that kind of object, or with the type of obj. For example,
							// NewElement passes when obj is an AFElement even if ShowElements is
							// false, and NewCase needs obj to be a case search or a case. A
							// command that matches no pair falls through to the checks below.
							New(mc, obj, path);
							e.Handled = true;
						}
						else if (mc == AFMenu.MenuCommand.GetTransferSearchCriteria)
						{
							// The three criteria commands each open their own search-criteria
							// handling for obj.
							GetTransferSearchCriteria(obj);
							e.Handled = true;
						}
						else if (mc == AFMenu.MenuCommand.GetEventFrameSearchCriteria)
						{
							GetEventFrameSearchCriteria(obj);
							e.Handled = true;
						}
						else if (mc == AFMenu.MenuCommand.CaseCriteria)
						{
							GetCaseSearchCriteria(obj);
							e.Handled = true;
						}
						else if (mc == AFMenu.MenuCommand.NewSearch)
						{
							// A new search object, when one is returned, is recorded as
							// NextObjectToShow. A null return leaves the next object unchanged.
							object newSearchObj = AFOperations.PerformCommand(this, AFMenu.MenuCommand.NewSearch, obj, AFContext, string.Empty);
							if (newSearchObj != null)
								NextObjectToShow = newSearchObj;
							e.Handled = true;
						}
						else if (mc == AFMenu.MenuCommand.NewAttributeSearch)
						{
							// Attribute searches follow the same rule as plain searches for
							// NextObjectToShow.
							object newASearchObj = AFOperations.PerformCommand(this, AFMenu.MenuCommand.NewAttributeSearch, obj, AFContext, string.Empty);
							if (newASearchObj != null)
								NextObjectToShow = newASearchObj;
							e.Handled = true;
						}
						else if (mc == AFMenu.MenuCommand.RenamePITag || mc == AFMenu.MenuCommand.RenameElementToPITag)
						{
							// The click is marked handled before the command runs. The command
							// gets the current AFContext and the path. When it returns a different
							// object than obj, that replacement is selected in the tree.
							e.Handled = true;
							// using the current AFContext since this may be an AFElement.
							object replacement = AFOperations.PerformCommand(this, mc, obj, AFContext, path);
							// did the original item get replaced the "obj"?
							if (replacement != null && obj != replacement)
							{
								// in special case determine next object to show...
                                SelectNode(replacement, AFContext, AFFilter, string.Empty, true);
							}

						}
						else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.ShowExcludedAttributes)
						{
							// The show-excluded flag is static on AFOperations. The tree is
							// rebuilt only when ShowExcludedAttributesRecentChange is set, and
							// that flag is cleared first, so a repeated click does not rebuild
							// again. e.Handled is set only in the rebuild case.
							AFOperations.ShowExcludedAttributes = true;
							if (AFOperations.ShowExcludedAttributesRecentChange)
							{
								AFOperations.ShowExcludedAttributesRecentChange = false;
								// Walks Parent links from the selection up to its top-level node.
								// That node's whole branch is refreshed, not only the selection.
								TreeNode rootNode = this.SelectedNode;
								while (rootNode.Parent != null)
								{
									rootNode = rootNode.Parent;
								}
								// The SDK-side refresh of the branch runs before its nodes are
								// rebuilt.
								DoSDKRefresh(rootNode as AFTreeNode, true);
								RefreshNode(rootNode as AFTreeNode, false, false, true);
								e.Handled = true;
							}
						}
						else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.HideExcludedAttributes)
						{
							// Mirror of the show branch, with the static flag set to false.
							AFOperations.ShowExcludedAttributes = false;
							if (AFOperations.ShowExcludedAttributesRecentChange)
							{
								AFOperations.ShowExcludedAttributesRecentChange = false;
								TreeNode rootNode = this.SelectedNode;
								while (rootNode.Parent != null)
								{
									rootNode = rootNode.Parent;
								}
								DoSDKRefresh(rootNode as AFTreeNode, true);
								RefreshNode(rootNode as AFTreeNode, false, false, true);
								e.Handled = true;
							}
						}
						else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Annotate)
						{
							// The ReadOnly setting of the tree is passed on, so annotations open
							// in the matching edit mode.
							AFOperations.EditAnnotations(this, obj, ReadOnly);
							e.Handled = true;
						}
						else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.AcknowledgeEventFrame)
						{
							// if this is a single event Frame - invoked from context menu
							if (obj is AFEventFrame)
							{
								// A single event frame from the context menu is acknowledged on
								// its own.
								AFEventFrame ef = obj as AFEventFrame;
								AFOperations.AcknowledgeEventFrame(this, ef);
							}
							// if this is multiple event Frames - invoked from context menu
							else if (obj is IList)
							{
								// A multi-selection arrives as an IList and is acknowledged in one
								// call. Any other type does nothing but is still marked handled.
								AFOperations.AcknowledgeEventFrames(this, obj as IList);
							}
							// otherwise ignore
							e.Handled = true;
						}
						// Commands that match nothing in the default branch leave e.Handled as it
						// was.
						break;
				}
			}
			catch (Exception ex)
			{
				// Any exception from the branches above is shown to the user in an error dialog
				// rather than passed on. The finally block still restores the cursor.
				DrawingHelper.DisplayErrorMessage(this, null, null, ex);
			}
			finally
			{
				// reset if the operations did not change it...
				System.Windows.Forms.Cursor.Current = oldCursor;
			}
		}

		#endregion

		#region Root Events

		/// <summary>
		/// SDK change notifications may come in on a worker thread. When InvokeRequired is true,
		/// the same method is re-entered on the UI thread through Invoke, and the else branch then
		/// does the work. Exceptions are dropped.
		/// </summary>
		private void OnRootObjectChangedEvent(object sender, AFChangedEventArgs e)
		{
			try
			{
				if (InvokeRequired)
				{
					ChangedDelegate dg = new ChangedDelegate(OnRootObjectChangedEvent);
					this.Invoke(dg, new object[] {sender, e});
				}
				else
				{
					OnRootObjectChanged(sender, e);
				}
			}
			catch (Exception)
			{}
		}

		/// <summary>
		/// Fires everytime the rootobject changes.
		/// </summary>
		protected void OnRootObjectChanged(object sender, AFChangedEventArgs e)
		{
			try
			{
				// Only Change and Rename actions touch afrootpath. Other actions leave it as it
				// is.
				if (e.Action == AFChangeAction.Change || e.Action == AFChangeAction.Rename)
				{
					string name = AFHelper.GetName(sender);
					// The last path segment is replaced with the new name, split first on '|' and
					// then on '\'. Example: "\\S\DB\Old" renamed to "New" has no '|', so it
					// becomes "\\S\DB\New". "\\S\DB\E|A" renamed to "B" becomes "\\S\DB\E|B". With
					// neither separator, the full path is read from the object.
					if (!string.IsNullOrEmpty(name) && !afrootpath.EndsWith("\\" + name, StringComparison.Ordinal))
					{
						int n = afrootpath.LastIndexOf('|');
						if (n >= 0)
							afrootpath = afrootpath.Substring(0, n + 1) + name;
						else
						{
							n = afrootpath.LastIndexOf('\\');
							if (n >= 0)
								afrootpath = afrootpath.Substring(0, n + 1) + name;
							else
								afrootpath = AFHelper.GetFullPath(sender);
						}
					}
				}
			}
			catch (Exception)
			{}
		}

		/// <summary>
		/// Tells us that the Root object's collection changed.
		/// </summary>
		private void OnRootCollectionChangedEvent(object sender, AFChangedEventArgs e)
		{
			// Same UI-thread marshalling as the root object handler, for collection changes.
			try
			{
				if (InvokeRequired)
				{
					ChangedDelegate dg = new ChangedDelegate(OnRootCollectionChangedEvent);
					this.Invoke(dg, new object[] { sender, e });
				}
				else
				{
					OnRootCollectionChanged(sender, e);
				}
			}
			catch (Exception)
			{}
		}

		/// <summary>
		/// Fired when the root object's collection changes.
		/// </summary>
		protected void OnRootCollectionChanged(object sender, AFChangedEventArgs e)
		{
			try
			{
				// Only sub-object events are handled. Changes to the root object itself are left
				// to OnRootObjectChanged.
				if (e.IsSubObjectEvent)
				{
					// is it an add to a collection?
					if (e.Action == AFChangeAction.SubObjectAdd && afroot is IList)
					{
						// On an add, every item in the root list that has no top-level node
						// holding the same object reference gets a new node. Items already shown
						// are skipped, so duplicates are not created.
						IList ilist = afroot as IList;
						foreach (object o in ilist)
						{
							bool b = false;
							foreach (TreeNode node in Nodes)
							{
								if ((node is AFTreeNode) && (((AFTreeNode)node).AFObject == o))
								{
									b = true;
									break;
								}
							}
							if (!b)
							{
								Create(null, o);
							}
						}
					}
					// is it a remove from a collection?
					else if (e.Action == AFChangeAction.Delete && afroot is IList)
					{
						IList ilist = afroot as IList;
						// On a delete, the scan runs backwards so that removing a node does not
						// shift the indexes still to be visited. A node whose object is no longer
						// in the list is cleared and removed.
						for (int i = Nodes.Count - 1; i >= 0; i--)
						{
							AFTreeNode node = Nodes[i] as AFTreeNode;
							if (node != null && !ilist.Contains(node.AFObject))
							{
								// removing item
								node.Clear();
								node.Remove();
							}
						}
					}
					else
					{
						// Any other sub-object action, or a root that is not an IList, falls back
						// to setting AFRoot to the current root again.
						this.AFRoot = afroot;	// default refresh
					}
				}
			}
			catch (Exception)
			{}
		}
		#endregion

		#region Events

		/*************************************************
		 BrowserMenuActive enables control to the host application
		 and third parties to react to the context menu before it's
		 shown.  In the handler, if e.Handled = true, the control assumes
		 that the consumer has taken control of the event and will not take
		 any action itself.
		 *************************************************/
		/// <summary>
		/// Raized when the browser is active and about to show its wares.
		/// </summary>
		protected event EventHandler<MenuEventEventArgs> BrowserMenuActiveEventHandler;

		/// <summary>
		/// Functions to fire events of the user clicking a menu item.
		/// </summary>
		protected void OnBrowserMenuActive(MenuEventEventArgs e)
		{
			// Exceptions thrown by subscribers are dropped, so a failing handler cannot stop the
			// menu processing that follows.
			try
			{
				if (BrowserMenuActiveEventHandler != null)
				{
					BrowserMenuActiveEventHandler(this, e);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Raized when the browser is active and about to show its wares.
		/// </summary>
		public event EventHandler<MenuEventEventArgs> BrowserMenuActive
		{
			// The public event only forwards add and remove to the protected backing event that
			// OnBrowserMenuActive raises.
			add
			{
				BrowserMenuActiveEventHandler += value;
			}
			remove
			{
				BrowserMenuActiveEventHandler -= value;
			}
		}
		#endregion
	
		#region Attributes

		#region Event Attribute Search

		/// <summary>
		/// Holds the single attribute search whose SearchUpdated event this tree is subscribed to.
		/// </summary>
		protected AFAttributeSearch EventAFAttributeSearch
		{
			get
			{
				return mEventAFAttributeSearch;
			}
			set
			{
				mEventAFAttributeSearch = value;
			}
		}

		protected virtual void AddEventAFAttributeSearch(AFAttributeSearch newAttributeSearch)
		{
			// The object casts force a reference comparison. Passing the same instance is a no-op,
			// which prevents a second subscription; otherwise the old search is unsubscribed
			// before the new one is stored.
			if ((object)EventAFAttributeSearch != (object)newAttributeSearch)
			{
				RemoveEventAFAttributeSearch();
				EventAFAttributeSearch = newAttributeSearch;
				if (EventAFAttributeSearch != null)
				{
					EventAFAttributeSearch.SearchUpdated += new AFSearchBase.SearchUpdatedEventHandler(AFAttributeSearch_SearchUpdated);
				}
			}
		}

		internal void AFAttributeSearch_SearchUpdated(object sender, EventArgs e)
		{
			// Updates are ignored while DoingSearch is set.
			if (DoingSearch)
				return;

			// Unlike the transfer and event frame handlers, nothing else is refreshed when the
			// base-search check declines the update.
			CheckBaseSearchesUpdate(sender as AFSearchBase);
		}

		protected virtual void RemoveEventAFAttributeSearch()
		{
			try
			{
				if (EventAFAttributeSearch != null)
				{
					// A new delegate instance still removes the earlier handler, because delegate
					// removal matches on target and method.
					EventAFAttributeSearch.SearchUpdated -= new AFSearchBase.SearchUpdatedEventHandler(AFAttributeSearch_SearchUpdated);
					EventAFAttributeSearch = null;
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region Starting Node

		/// <summary>
		/// Set the Attributes Starting Node
		/// </summary>
		internal AFTreeNode AttributesStartingNode
		{
			get
			{
				return mAttributesStartingNode;
			}
			set
			{
				mAttributesStartingNode = value;
			}
		}
		#endregion

		#region New Attribute Search Tree Node

		#region Functions
		/// <summary>
		/// With no special search and a null database, or one with nothing checked out to the
		/// current user, there is nothing to do. With refresh, the special search node's children
		/// are cleared, its results are reset and SearchUpdated is raised, so it reloads.
		/// </summary>
		internal void UpdateExistingNewAttributeSearchTreeNode(AFDatabase database, bool refresh)
		{
			// CheckIn or CheckOut operation
            if (mNewAttributeSearchTreeNode == null && (database == null || !database.HasItemsCheckedOutToMe))
			{
				return;	// nothing special to do
			}

			if (refresh && mNewAttributeSearchTreeNode != null)
			{
				AFTreeNode node = FindSearchNode(mNewAttributeSearchTreeNode);
				if (node != null)
				{
					node.Nodes.Clear();
				}

				mNewAttributeSearchTreeNode.SearchResults = null;
				if (mNewAttributeSearchTreeNode != null)
				{
					mNewAttributeSearchTreeNode.InvokeSearchUpdated(null);
				}
				return;
			}

			// previous node - clear out AFAttributeSearch
			if (mNewAttributeSearchTreeNode == null || (AFObject)mNewAttributeSearchTreeNode.Database != (AFObject)database)
			{
				// The special search is dropped when it belongs to a different database. Databases
				// are compared by reference as AFObject.
				mNewAttributeSearchTreeNode = null;
			}
		}
		#endregion
		#endregion

		#region Transfer Events

		#region Functions

		/// <summary>
		/// Holds the single transfer search whose SearchUpdated event this tree is subscribed to.
		/// </summary>
		protected AFTransferSearch EventAFTransferSearch
		{
			get
			{
				return mEventAFTransferSearch;
			}
			set
			{
				mEventAFTransferSearch = value;
			}
		}

		protected virtual void AddEventAFTransferSearch(AFTransferSearch newTransferSearch)
		{
			// Same reference test and unsubscribe-before-store order as for the attribute search.
			if ((object)EventAFTransferSearch != (object)newTransferSearch)
			{
				RemoveEventAFTransferSearch();
				EventAFTransferSearch = newTransferSearch;
				if (EventAFTransferSearch != null)
				{
					EventAFTransferSearch.SearchUpdated += new AFSearchBase.SearchUpdatedEventHandler(AFTransferSearch_SearchUpdated);
				}
			}
		}

		internal void AFTransferSearch_SearchUpdated(object sender, EventArgs e)
		{
			if (DoingSearch)
				return;

			// When the base-search check takes the update, nothing more is done. Otherwise the
			// selected node is refreshed, but only while no newly added transfers are pending.
			if (CheckBaseSearchesUpdate(sender as AFSearchBase))
				return;

			// if newly transfer added, the associated node will be manually refreshed in AddNewTransfer
			if ((SelectedNode is AFTreeNode) && !NewlyAddedTransfersExist)
			{
				RefreshNode(SelectedNode as AFTreeNode, false, false, false);
			}
		}

		protected virtual void RemoveEventAFTransferSearch()
		{
			try
			{
				if (EventAFTransferSearch != null)
				{
					EventAFTransferSearch.SearchUpdated -= new AFSearchBase.SearchUpdatedEventHandler(AFTransferSearch_SearchUpdated);
					EventAFTransferSearch = null;
				}
			}
			catch (Exception)
			{}
		}
		#endregion

		#region Starting Node

		/// <summary>
		/// Set the transfer Event Starting Node
		/// </summary>
		internal AFTreeNode TransfersStartingNode
		{
			get
			{
				return mTransfersStartingNode;
			}
			set
			{
				mTransfersStartingNode = value;
			}
		}

		#endregion

		#region Newly Add Transfer

		/// <summary>
		/// Newly Added Transfers List.
		/// </summary>
		protected AFNamedCollectionList<AFTransfer> NewlyAddedTransfers
		{
			get
			{
				return mNewlyAddedTransfers;
			}
			set
			{
				mNewlyAddedTransfers = value;
			}
		}

		#endregion

		#region Functions

		internal void AddNewlyAddedTransfer(AFTransfer transfer)
		{
            // Null transfers are ignored. Calls from other threads are re-invoked on the UI
            // thread. The list is created on first use, duplicates are skipped, and
            // SetPostProcessEvent is called before each new transfer is added.
            if (transfer != null)
			{
				try
				{
					if (InvokeRequired)
					{
						AddNewlyAddedTransferDelegate dg = new AddNewlyAddedTransferDelegate(AddNewlyAddedTransfer);
						this.Invoke(dg, new object[] { transfer });
					}
					else
					{
						if (mNewlyAddedTransfers == null)
						{
							mNewlyAddedTransfers = new AFNamedCollectionList<AFTransfer>();
						}
						if (mNewlyAddedTransfers != null && !mNewlyAddedTransfers.Contains(transfer))
						{
							SetPostProcessEvent();
							mNewlyAddedTransfers.Add(transfer);
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}

		internal void RemoveNewlyAddedTransfer(AFTransfer transfer)
		{
			// Nothing happens for a null transfer or when there is no list yet.
			if (transfer == null || mNewlyAddedTransfers == null)
				return;

			try
			{
				if (InvokeRequired)
				{
					RemoveNewlyAddedTransferDelegate dg = new RemoveNewlyAddedTransferDelegate(RemoveNewlyAddedTransfer);
					this.Invoke(dg, new object[] { transfer });
				}
				else
				{
					if (mNewlyAddedTransfers.Contains(transfer))
					{
						mNewlyAddedTransfers.Remove(transfer);
					}
					// An emptied list goes back to null. NewlyAddedTransfersExist then reads
					// false, and the next add creates a fresh list.
					if (mNewlyAddedTransfers.Count <= 0)
					{
						mNewlyAddedTransfers = null;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Indication of whether the newly added transfers node exists.
		/// </summary>
		private bool NewlyAddedTransfersExist
		{
			get
			{
				// False both for a null list and for an empty one.
				return (mNewlyAddedTransfers != null && mNewlyAddedTransfers.Count > 0);
			}
		}

		#endregion
		#endregion

		#region New Transfer Search Tree Node

		#region Functions
		/// <summary>
		/// Same flow as the attribute version, and it also resets the newly added transfers. This
		/// is done without expanding on refresh and with expand set when the special search is
		/// discarded.
		/// </summary>
		internal void UpdateExistingNewTransferSearchTreeNode(AFDatabase database, bool refresh)
		{
			// CheckIn or CheckOut operation
			if (mNewTransferSearchTreeNode == null && (database == null || !database.HasItemsCheckedOutToMe))
			{
				return;	// nothing special to do
			}

			if (refresh && mNewTransferSearchTreeNode != null)
			{
				AFTreeNode node = FindSearchNode(mNewTransferSearchTreeNode);
				if (node != null)
				{	// reset the children nodes to selected nodes to 'delayed child loading' load its children when user selects node
					// Clearing the children leaves the node to reload them the next time it is
					// selected.
					node.Nodes.Clear();
				}

				mNewTransferSearchTreeNode.SearchResults = null;
				AddNewlyAddedTransfers(null, false);
				if (mNewTransferSearchTreeNode != null)
				{
					mNewTransferSearchTreeNode.InvokeSearchUpdated(null);
				}
				return;
			}

			// previous node - clear out AFTransferSearch
			if (mNewTransferSearchTreeNode == null || (AFObject)mNewTransferSearchTreeNode.Database != (AFObject)database)
			{
				mNewTransferSearchTreeNode = null;
				AddNewlyAddedTransfers(null, true);
			}
		}
		#endregion

		#region Get Tree Node
        /// <summary>
        /// Get the Newly Added Transfers Node; if it doesn't exist, add it to the proper slot and get it.  
        /// </summary>
        private AFTreeNodeTransferSearch GetNewlyAddedTransfersNode()
        {
            // Returns null when no transfer searches collection node exists. It also returns null
            // when the special search does not exist yet and the collection's database is null or
            // has nothing checked out to the current user.
            AFTreeNodeTransferSearch tree = null;
            try
            {
                AFTreeNodeBaseSearchCollection collectionTree = FindBaseSearchCollection(AFIdentity.TransferSearches);
                if (collectionTree == null)
                    return null;  // no AF connection?

                // find/create database
                if (mNewTransferSearchTreeNode == null)
                {
                    AFDatabase db = collectionTree.Database;
                    if (db == null || !db.HasItemsCheckedOutToMe)
						return null;
                    tree = FindSearchNode(this.mNewTransferSearchTreeNode) as AFTreeNodeTransferSearch;
                    if (tree == null)
                    {   // allow a new "New members"
                        // The special search is created for the collection's database, takes its
                        // name from resources and is flagged for internal use before its tree node
                        // is built.
                        mNewTransferSearchTreeNode = new AFTransferSearch(db, true);
                        mNewTransferSearchTreeNode.Name = Properties.Resources.TITLE_NewlyAddedTransfers;
                        mNewTransferSearchTreeNode.SpecialInternalUse = true;
                        tree = CreateTransferSearch(null, this.mNewTransferSearchTreeNode, false) as AFTreeNodeTransferSearch;
                    }
                }
                else  // find/create new added transfers node
                {
                    // When the special search already exists, its node is looked up and rebuilt
                    // only if it has gone from the tree.
                    tree = FindSearchNode(this.mNewTransferSearchTreeNode) as AFTreeNodeTransferSearch;
                    if (tree == null)
                    {
                        tree = CreateTransferSearch(null, this.mNewTransferSearchTreeNode, false) as AFTreeNodeTransferSearch;
                    }
                }

                // The node is moved to the slot given by GetNewlyAddedIndexLocation on every call,
                // not only when it is first created. Any exception is dropped, and the caller may
                // then get null.
                RelocateNode(collectionTree.Nodes, GetNewlyAddedIndexLocation(this, AFIdentity.TransferSearches), tree);

            }
            catch (Exception)
            {
            }

            return tree;
        }
		#endregion

		#region Public
		/// <summary>
		/// Add newly changed/created transfers to the Newly Added Transfers Node to the 
		/// tree view underneath the transfer search node.
		/// </summary>
		internal bool AddNewTransfers(List<AFTransfer> transfers, bool expand)
		{
			// A null or empty list returns false at once.
			if (transfers == null || transfers.Count <= 0)
				return false;

			bool added = false;
			try
			{
				foreach (AFTransfer transfer in transfers)
				{
					// The |= makes sure every transfer is tried; added is true if at least one
					// went in. No expansion happens per item.
					added |= AddNewTransfer(transfer, false); // no event
				}

				// The node is expanded once, at the end, and only when the caller asked for it and
				// something was added.
				if (expand && added)
				{
					AFTreeNodeTransferSearch tree = GetNewlyAddedTransfersNode();
					if (tree != null && tree.NeedToExpand)
					{
						tree.ExpandTheNode();
					}
				}
			}
			catch (Exception)
			{
			}

			return added;
		}

		/// <summary>
        /// Add newly changed/created transfer to the Newly Added Transfers Node to the 
		/// tree view underneath the transfer search node. Caller responsible for explictly 
		/// invoking RefreshNode of containing TransferSearch node.
		/// </summary>
		internal bool AddNewTransfer(AFTransfer transfer, bool expand)
		{
			// Transfers that fail AFValid are rejected before the special node is looked up or
			// created.
			if (!AFValid(transfer))
				return false;

			AFTreeNodeTransferSearch tree = GetNewlyAddedTransfersNode();
			try
			{
				if (tree != null)
				{
					// The transfer is added to the special node without raising an event. True is
					// returned only when the node exists and no exception occurs.
					tree.AddOrRemove(transfer, true, false); // no event
					if (expand && tree.NeedToExpand)
					{
						tree.ExpandTheNode();
					}
					return true;
				}
			}
			catch (Exception)
			{}
			return false;
		}
		#endregion

		#endregion

		#region Event Frame Events

		#region Functions

		/// <summary>
		/// Holds the single event frame search whose SearchUpdated event this tree is subscribed
		/// to.
		/// </summary>
		protected AFEventFrameSearch EventAFEventFrameSearch
		{
			get
			{
				return mEventAFEventFrameSearch;
			}
			set
			{
				mEventAFEventFrameSearch = value;
			}
		}

		protected virtual void AddEventAFEventFrameSearch(AFEventFrameSearch newEventFrameSearch)
		{
			// Same reference test and unsubscribe-before-store order as for the other two
			// searches.
			if ((object)EventAFEventFrameSearch != (object)newEventFrameSearch)
			{
				RemoveEventAFEventFrameSearch();
				EventAFEventFrameSearch = newEventFrameSearch;
				if (EventAFEventFrameSearch != null)
				{
					EventAFEventFrameSearch.SearchUpdated += new AFSearchBase.SearchUpdatedEventHandler(AFEventFrameSearch_SearchUpdated);
				}
			}
		}

		/// <summary>
		/// A null node gives null instead of an exception, so callers can test the result with is.
		/// </summary>
		private object GetAFObject(AFTreeNode aftreenode)
		{
			if (aftreenode == null)
			{
				return null;
			}
			return aftreenode.AFObject;
		}

		/// <summary>
		/// Checks whether the event in turn triggers a re-evaluation of its
		/// associated base search collection.
		/// </summary>
		private bool CheckBaseSearchesUpdate(AFSearchBase searchBase)
		{
			// Returns false when the selection is not an AFTreeNode, letting callers do their own
			// refresh.
			AFTreeNode swn = SelectedNode as AFTreeNode;
			if (swn == null)
				return false;

			bool handled = false;
			try
			{
				// is a command that requires it?
				if (GetAFObject(swn) is AFBaseSearches)
				{	// the base search is already being updated...
					handled = true;

					if (searchBase != null)
					{
						// update the current selection only...
						AFTreeNode treenode = FindNode(searchBase, swn, null, null, true);
						if (treenode != null)
						{
							RefreshNode(treenode, false, false, false);
							treenode.Expand();	// restore expansion cut off above
						}
					}
				}
			}
			catch (Exception)
			{}

			return handled;
		}

		internal void AFEventFrameSearch_SearchUpdated(object sender, EventArgs e)
		{
			// Ignored while DoingSearch is set, like the transfer handler.
			if (DoingSearch)
				return;

			if (CheckBaseSearchesUpdate(sender as AFSearchBase))
				return;

			// if newly event frame added, the associated node will be manually refreshed in AddNewEventFrame
			if ((SelectedNode is AFTreeNode) && !NewlyAddedEventFramesExist)
			{
				// The selected node is refreshed only when no newly added event frames are
				// pending.
				RefreshNode(SelectedNode as AFTreeNode, false, false, false);
			}
		}

		/// <summary>
		/// Unsubscribes the current event frame search and clears the field. Exceptions are
		/// dropped.
		/// </summary>
		protected virtual void RemoveEventAFEventFrameSearch()
		{
			try
			{
				if (EventAFEventFrameSearch != null)
				{
					EventAFEventFrameSearch.SearchUpdated -= new AFSearchBase.SearchUpdatedEventHandler(AFEventFrameSearch_SearchUpdated);
					EventAFEventFrameSearch = null;
				}
			}
			catch (Exception)
			{}
		}
		#endregion

		#region Starting Node

		/// <summary>
		/// Set the Event Frame Event Starting Node
		/// </summary>
		internal AFTreeNode EventFramesStartingNode
		{
			get
			{
				return mEventFramesStartingNode;
			}
			set
			{
				mEventFramesStartingNode = value;
			}
		}
		#endregion

		#region Newly Add Event Frame

		/// <summary>
		/// Newly Added Event Frames List.
		/// </summary>
		protected AFNamedCollectionList<AFEventFrame> NewlyAddedEventFrames
		{
			get
			{
				return mNewlyAddedEventFrames;
			}
			set
			{
				mNewlyAddedEventFrames = value;
			}
		}

		#endregion

		#region Functions

		internal void AddNewlyAddedEventFrame(AFEventFrame eventFrame)
		{
			if (eventFrame == null)
				return;

			// Only objects that AFHelper.IsActualEventFrame accepts are tracked; any other event
			// frame is ignored silently. Beyond that, threading, lazy creation, duplicate skipping
			// and the SetPostProcessEvent call match the transfer version.
			if (AFHelper.IsActualEventFrame(eventFrame))
			{
				try
				{
					if (InvokeRequired)
					{
						AddNewlyAddedEventFrameDelegate dg = new AddNewlyAddedEventFrameDelegate(AddNewlyAddedEventFrame);
						this.Invoke(dg, new object[] { eventFrame });
					}
					else
					{
						if (mNewlyAddedEventFrames == null)
						{
							mNewlyAddedEventFrames = new AFNamedCollectionList<AFEventFrame>();
						}
						if (mNewlyAddedEventFrames != null && !mNewlyAddedEventFrames.Contains(eventFrame))
						{
							SetPostProcessEvent();
							mNewlyAddedEventFrames.Add(eventFrame);
						}
					}
				}
				catch (Exception)
				{}
			}
		}

		internal void RemoveNewlyAddedEventFrame(AFEventFrame eventFrame)
		{
			if (eventFrame == null || mNewlyAddedEventFrames == null)
				return;

			try
			{
				if (InvokeRequired)
				{
					RemoveNewlyAddedEventFrameDelegate dg = new RemoveNewlyAddedEventFrameDelegate(RemoveNewlyAddedEventFrame);
					this.Invoke(dg, new object[] { eventFrame });
				}
				else
				{
					if (mNewlyAddedEventFrames.Contains(eventFrame))
					{
						mNewlyAddedEventFrames.Remove(eventFrame);
					}
					// As with transfers, an emptied list goes back to null.
					if (mNewlyAddedEventFrames.Count <= 0)
					{
						mNewlyAddedEventFrames = null;
					}
				}
			}
			catch (Exception)
			{}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Indication of whether the newly added event frames node exists.
		/// </summary>
		internal bool NewlyAddedEventFramesExist
		{
			get
			{
				// False both for a null list and for an empty one.
				return (mNewlyAddedEventFrames != null && mNewlyAddedEventFrames.Count > 0);
			}
		}

		#endregion
		#endregion

		#endregion

		#region AFTemplateTypesCollection
		public static bool IsTemplateTypesCollection(object inObj)
		{
			// A plain type test, so a null argument gives false.
			return (inObj is AFTemplateTypesCollection);
		}
		#endregion
	}
	#endregion
}
