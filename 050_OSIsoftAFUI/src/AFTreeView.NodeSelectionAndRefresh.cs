/*
 * Turns tree-view menu commands into actions on the selected item, and rebuilds parts of the tree
 * while keeping which nodes are open and which is selected. MenuSelect first turns a generic
 * Insert into a specific command through GetInsertCommand. It then either handles the command
 * itself (Refresh, Rename) or points the shared afmenu at a target object and calls PerformClick.
 * Nodes that need work later go into the redrawNodes and refreshNodes dictionaries, which are
 * keyed by node handle, guarded by locks and skipped while ignoreRefresh is set. RefreshNode
 * records the open nodes and the selection as text paths, reloads the node, then puts both back.
 */
using System;

using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
	public partial class AFTreeView : System.Windows.Forms.TreeView
	{
		/// <summary>
		/// Matches the identity of an item to the menu command that creates an item of that kind.
		/// The singular and plural identities map to the same command, so an item and the
		/// collection node holding it give the same result; for example, both Elements and Element
		/// give NewElement. Any identity not listed here, including SearchResult itself, keeps the
		/// generic Insert command.
		/// </summary>
		protected AFMenu.MenuCommand GetInsertCommand(AFIdentity identity)
		{
			var cmd = AFMenu.MenuCommand.Insert;
			switch (identity)
			{
				case AFIdentity.Element:
				case AFIdentity.Elements:
					cmd = AFMenu.MenuCommand.NewElement;
					break;
				case AFIdentity.Attribute:
				case AFIdentity.Attributes:
				case AFIdentity.ElementAttributes:
					cmd = AFMenu.MenuCommand.NewAttribute;
					break;
				case AFIdentity.AttributeTemplate:
				case AFIdentity.AttributeTemplates:
					cmd = AFMenu.MenuCommand.NewAttributeTemplate;
					break;
				case AFIdentity.ElementTemplates:
				case AFIdentity.ElementTemplate:
					cmd = AFMenu.MenuCommand.NewElementTemplate;
					break;
				case AFIdentity.AnalysisTemplates:
				case AFIdentity.AnalysisTemplate:
					cmd = AFMenu.MenuCommand.NewAnalysisTemplate;
					break;

				case AFIdentity.AnalysisRule:
				case AFIdentity.AnalysisRules:
					cmd = AFMenu.MenuCommand.NewAnalysisRule;
					break;

				case AFIdentity.EnumerationSet:
				case AFIdentity.EnumerationSets:
					cmd = AFMenu.MenuCommand.NewEnumerationSet;
					break;
				case AFIdentity.EnumerationValue:
					cmd = AFMenu.MenuCommand.NewEnumerationValue;
					break;

				case AFIdentity.Case:
					cmd = AFMenu.MenuCommand.NewCase;
					break;

				case AFIdentity.Analysis:
				case AFIdentity.Analyses:
					cmd = AFMenu.MenuCommand.NewAnalysis;
					break;

                case AFIdentity.Model:
                    cmd = AFMenu.MenuCommand.NewModel;
                    break;

				case AFIdentity.CategoryAnalysis:
				case AFIdentity.CategoriesAnalysis:
				case AFIdentity.CategoryAttribute:
				case AFIdentity.CategoriesAttribute:
				case AFIdentity.Category:
				case AFIdentity.Categories:
				case AFIdentity.CategoryElement:
				case AFIdentity.CategoriesElement:
				case AFIdentity.CategoryReferenceType:
				case AFIdentity.CategoriesReferenceType:
				case AFIdentity.CategoryTable:
				case AFIdentity.NotificationCategory:
					cmd = AFMenu.MenuCommand.NewCategory;
					break;

				case AFIdentity.EventFrames:
				case AFIdentity.EventFrame:
				case AFIdentity.EventFrameSearch:
					cmd = AFMenu.MenuCommand.NewEventFrame;
					break;

				case AFIdentity.Port:
				case AFIdentity.Ports:
					cmd = AFMenu.MenuCommand.NewPort;
					break;

				case AFIdentity.Connections:
				case AFIdentity.Connection:
					cmd = AFMenu.MenuCommand.NewConnection;
					break;

				case AFIdentity.Layer:
				case AFIdentity.Layers:
					cmd = AFMenu.MenuCommand.NewLayer;
					break;

                case AFIdentity.Database:
                case AFIdentity.Databases:
                    cmd = AFMenu.MenuCommand.NewDatabase;
                    break;

				case AFIdentity.System:
				case AFIdentity.Systems:
					cmd = AFMenu.MenuCommand.NewPISystem;
					break;

                case AFIdentity.ReferenceType:
                case AFIdentity.ReferenceTypes:
					cmd = AFMenu.MenuCommand.NewReferenceType;
					break;

				case AFIdentity.Result:
				case AFIdentity.Results:
					cmd = AFMenu.MenuCommand.NewResult;
					break;

                case AFIdentity.Table:
                case AFIdentity.Tables:
                    cmd = AFMenu.MenuCommand.NewTable;
                    break;

                case AFIdentity.TableConnection:
                case AFIdentity.TableConnections:
                    cmd = AFMenu.MenuCommand.NewTableConnection;
                    break;

                case AFIdentity.Transfer:
                case AFIdentity.TransferSearch:
                case AFIdentity.TransfersToday:
                    cmd = AFMenu.MenuCommand.NewTransfer;
                    break;

                case AFIdentity.UOM:
                case AFIdentity.UOMs:
                    cmd = AFMenu.MenuCommand.NewUOM;
                    break;

                case AFIdentity.UOMBaseClass:
                case AFIdentity.UOMBaseClasses:
                    cmd = AFMenu.MenuCommand.NewUOMBaseClass;
                    break;

                case AFIdentity.UOMClass:
                case AFIdentity.UOMClasses:
                    cmd = AFMenu.MenuCommand.NewUOMClass;
                    break;

                case AFIdentity.NotificationTemplate:
                    cmd = AFMenu.MenuCommand.NewNotificationTemplate;
					break;

				case AFIdentity.Adjustments:
				case AFIdentity.Adjustment:
                    cmd = AFMenu.MenuCommand.NewAdjustment;
					break;
			}
			return cmd;
		}

		/// <summary>
		/// Saves any pending edits on the current selection before reading its identity. A
		/// search-result node is looked up by the kind of item it holds rather than by its own
		/// identity, so a search over event frames gives NewEventFrame.
		/// </summary>
		protected AFMenu.MenuCommand GetInsertCommand()
		{
			object o = this.AFSelection;
			OSIsoft.AF.UI.AFOperations.ApplyChanges(o);
			AFIdentity identity = AFHelper.GetIdentity(o);
			if (identity == AFIdentity.SearchResult)
			{
				identity = ((AFSearchResult)o).SearchContentsIdentity;
			}
			return GetInsertCommand(identity);
		}

		/// <summary>
		/// Insert is resolved first, so the specific command it becomes goes through the branches
		/// below; if no mapping exists it stays Insert and falls through to the final branch.
		/// Refresh and Rename are handled in this class. The New* branches aim afmenu at a
		/// container inside the right database; every other command is passed on with the selection
		/// and its path.
		/// </summary>
		public void MenuSelect(AFMenu.MenuCommand command)
		{
			if (command == AFMenu.MenuCommand.Insert)
			{
				command = GetInsertCommand();
			}

			if (command == AFMenu.MenuCommand.Refresh)
            {
                // The cursor is put back in the finally block, so the wait cursor goes away even
                // when RefreshNode throws.
                Cursor origcursor = Cursor.Current;
                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    AFTreeNode node = base.SelectedNode as AFTreeNode;
                    if (node != null)
                    {
                        if (node.AFObject is AFSearchBase)
                        {
                            AFSearchBase parent = node.AFObject as AFSearchBase;
                            if (parent != null)
                            {
                                // Only event-frame searches are reset here. RefreshNode(node,
                                // false) passes on to the four-argument overload with bRedoSearch
                                // true, so the search is run again in every case.
                                if ((parent.SearchContentsIdentity == AFIdentity.EventFrame) ||
                                    (parent.SearchContentsIdentity == AFIdentity.EventFrames))
                                {
                                    parent.ResetSearch();
                                }
                            }
                        }

                        // refreshSDK is false, so the objects behind the node are not reloaded
                        // through DoSDKRefresh; only the tree is rebuilt.
                        RefreshNode(node, false);
                    }
                }
                finally
                {
                    Cursor.Current = origcursor;
                }
			}
			else if (command == AFMenu.MenuCommand.Rename)
			{

				// In a read-only tree, Rename and each creation branch below return without doing
				// anything.
				if (ReadOnly)
				{
					return;
				}

				AFTreeNode node = base.SelectedNode as AFTreeNode;
				// A selection that is not an AFTreeNode, or whose object cannot be renamed, is
				// ignored.
				if ((node != null) && (AFHelper.CanRename(node.AFObject)))
				{
					RenameNode(node);
				}
			}
			else if (command == AFMenu.MenuCommand.NewElement || command == AFMenu.MenuCommand.NewModel)
			{
				if (ReadOnly)
				{
					return;
				}

				// Pending edits are saved before the parent is chosen. If the selection resolves
				// to an element, the new element goes under it. Otherwise it goes into the
				// Elements collection of the selection's database, and failing that of the root's
				// database. With no database found, nothing happens.
				object o = this.AFSelection;
				OSIsoft.AF.UI.AFOperations.ApplyChanges(o);
				OSIsoft.AF.Asset.AFElement parent = AFHelper.GetElement(o);
				if (parent != null)
				{
					afmenu.AFObject = parent;
					afmenu.AFContext = this.AFContext;
					afmenu.AFFilter = this.AFFilter;
					// AFPath is null here because the target is not the selection, unlike the
					// final branch, which sends AFSelectedPath along with the selection.
					afmenu.AFPath = null;
					afmenu.PerformClick(this, command);
				}
				else
				{
					OSIsoft.AF.AFDatabase db = AFHelper.GetDatabase(o);
					if (db == null)
					{
						db = AFHelper.GetDatabase(this.AFRoot);
					}
					if (db != null)
					{
						afmenu.AFObject = db.Elements;
						afmenu.AFContext = this.AFContext;
						afmenu.AFFilter = this.AFFilter;
						afmenu.AFPath = null;
						afmenu.PerformClick(this, command);
					}
				}

			}
			else if (command == AFMenu.MenuCommand.NewCategory)
			{
				if (ReadOnly)
				{
					return;
				}

				// A selected category or category collection is used directly as the target.
				// Otherwise the database itself, not one of its collections, becomes the target.
				object o = this.AFSelection;
				if (o is OSIsoft.AF.AFCategories || o is OSIsoft.AF.AFCategory)
				{
					afmenu.AFObject = o;
					afmenu.AFContext = this.AFContext;
					afmenu.AFFilter = this.AFFilter;
					afmenu.AFPath = null;
					afmenu.PerformClick(this, command);
				}
                else
                {
                    AFDatabase pedb = AFHelper.GetDatabase(this.AFSelection);
                    if (pedb == null)
                    {
                        pedb = AFHelper.GetDatabase(this.AFRoot);
                    }
                    if (pedb != null)
                    {
                        afmenu.AFObject = pedb;
                        afmenu.AFContext = this.AFContext;
                        afmenu.AFFilter = this.AFFilter;
                        afmenu.AFPath = null;
                        afmenu.PerformClick(this, command);
                    }
                }

			}
			else if (command == AFMenu.MenuCommand.NewElementTemplate)
			{
				if (ReadOnly)
				{
					return;
				}

				// Looks for the database first through the selection and then through the root.
				// The branches for analysis templates, enumeration sets, reference types, tables
				// and table connections work the same way, each with its own collection of the
				// database.
				OSIsoft.AF.AFDatabase db = AFHelper.GetDatabase(this.AFSelection);
				if (db == null)
				{
					db = AFHelper.GetDatabase(this.AFRoot);
				}
				if (db != null)
				{
					afmenu.AFObject = db.ElementTemplates;
					afmenu.AFContext = this.AFContext;
					afmenu.AFFilter = this.AFFilter;
					afmenu.AFPath = null;
					afmenu.PerformClick(this, command);
				}

			}
			else if (command == AFMenu.MenuCommand.NewAnalysisTemplate || command==AFMenu.MenuCommand.NewTemplate)
			{
				if (ReadOnly)
				{
					return;
				}

				// NewTemplate is sent to the same analysis-template collection as
				// NewAnalysisTemplate.
				OSIsoft.AF.AFDatabase db = AFHelper.GetDatabase(this.AFSelection);
				if (db == null)
				{
					db = AFHelper.GetDatabase(this.AFRoot);
				}
				if (db != null)
				{
					afmenu.AFObject = db.AnalysisTemplates;
					afmenu.AFContext = this.AFContext;
					afmenu.AFFilter = this.AFFilter;
					afmenu.AFPath = null;
					afmenu.PerformClick(this, command);
				}

			}
			else if (command == AFMenu.MenuCommand.NewEnumerationSet)
			{
				if (ReadOnly)
				{
					return;
				}

				OSIsoft.AF.AFDatabase db = AFHelper.GetDatabase(this.AFSelection);
				if (db == null)
				{
					db = AFHelper.GetDatabase(this.AFRoot);
				}
				if (db != null)
				{
					afmenu.AFObject = db.EnumerationSets;
					afmenu.AFContext = this.AFContext;
					afmenu.AFFilter = this.AFFilter;
					afmenu.AFPath = null;
					afmenu.PerformClick(this, command);
				}
			}
            else if (command == AFMenu.MenuCommand.NewReferenceType)
            {
                if (ReadOnly)
                {
                    return;
                }

                OSIsoft.AF.AFDatabase db = AFHelper.GetDatabase(this.AFSelection);
                if (db == null)
                {
                    db = AFHelper.GetDatabase(this.AFRoot);
                }
                if (db != null)
                {
                    afmenu.AFObject = db.ReferenceTypes;
                    afmenu.AFContext = this.AFContext;
                    afmenu.AFFilter = this.AFFilter;
                    afmenu.AFPath = null;
                    afmenu.PerformClick(this, command);
                }

            }
            else if (command == AFMenu.MenuCommand.NewTable)
            {
                if (ReadOnly)
                {
                    return;
                }

                AFDatabase pedb = AFHelper.GetDatabase(this.AFSelection);
                if (pedb == null)
                {
                    pedb = AFHelper.GetDatabase(this.AFRoot);
                }
                if (pedb != null)
                {
                    afmenu.AFObject = pedb.Tables;
                    afmenu.AFContext = this.AFContext;
                    afmenu.AFFilter = this.AFFilter;
                    afmenu.AFPath = null;
                    afmenu.PerformClick(this, command);
                }
            }
            else if (command == AFMenu.MenuCommand.NewTableConnection)
            {
                if (ReadOnly)
                {
                    return;
                }

                AFDatabase pedb = AFHelper.GetDatabase(this.AFSelection);
                if (pedb == null)
                {
                    pedb = AFHelper.GetDatabase(this.AFRoot);
                }
                if (pedb != null)
                {
                    afmenu.AFObject = pedb.TableConnections;
                    afmenu.AFContext = this.AFContext;
                    afmenu.AFFilter = this.AFFilter;
                    afmenu.AFPath = null;
                    afmenu.PerformClick(this, command);
                }
            }
            else
			{
				// Every command without its own branch ends here, including NewAttribute,
				// NewEventFrame and an Insert that could not be resolved. The selection and its
				// path are passed on unchanged.
				afmenu.AFObject = this.AFSelection;
				afmenu.AFContext = this.AFContext;
				afmenu.AFFilter = this.AFFilter;
				afmenu.AFPath = this.AFSelectedPath;
				afmenu.PerformClick(this, command);
			}

		}

        [Category("AF"), Description("Event raised when the menu item is clicked.")]
        public event MenuItemClickedEventHandler MenuItemClicked;

        /// <summary>
        /// Does nothing when both object and context are null. If no matching node is found,
        /// nothing is selected. Errors from the lookup are shown in an error message and are not
        /// passed to the caller.
        /// </summary>
        internal void SelectNode(object afobject, object afcontext, object affilter, string path, bool onSelectCalled)
        {
            // null/null shortcut, because it should just return null in this case
            if ((afobject == null) && (afcontext == null))
                return;
            try
            {
                AFTreeNode node = FindNode(afobject, afcontext, affilter, path, null);
                if (node != null)
                    SelectNode(node);
            }
            catch (Exception e)
            {
                DrawingHelper.DisplayErrorMessage(this, null, null, e);
            }
        }

		/// <summary>
		/// Scans only the top-level nodes, without recursion, for the search node that holds items
		/// of the given identity; the first match in display order wins. ArchiveFile and
		/// ArchiveFileSearch both map to ArchiveSearch. Any other identity, or no matching
		/// top-level node, gives null.
		/// </summary>
		internal AFTreeNode FindSearchBase(AFIdentity identity)
		{
			TreeNodeCollection nodes = this.Nodes;
			if (nodes == null) { return null; }
			foreach (TreeNode tn in nodes)
			{
				// Should all be AFTreeNode's
				AFTreeNode node = tn as AFTreeNode;
				if (node != null)
				{
					if ((identity == AFIdentity.Attribute) && (node.Identity == AFIdentity.AttributeSearch)) { return node; }
					if ((identity == AFIdentity.Transfer) && (node.Identity == AFIdentity.TransferSearch)) { return node; }
					if ((identity == AFIdentity.Element) && (node.Identity == AFIdentity.ElementSearch)) { return node; }
					if ((identity == AFIdentity.EventFrame) && (node.Identity == AFIdentity.EventFrameSearch)) { return node; }
					if (((identity == AFIdentity.ArchiveFileSearch) || (identity == AFIdentity.ArchiveFile)) && (node.Identity == AFIdentity.ArchiveSearch)) { return node; }
				}
			}
			// If all else fails...
			return null;
		}

		/// <summary>
		/// Walks up from the parent, so the node's own object is never checked. Attribute, port and
		/// result nodes are passed over, and the first database, element, elements or model
		/// ancestor gives the collection. For example, an attribute under an ElementAttributes node
		/// under element E returns E.Elements. Any other identity stops the walk, and the result is
		/// then null.
		/// </summary>
		internal IList FindParentElementCollection(AFTreeNode node)
		{
			if ((node == null) || (node.AFObject == null)) { return null; }

			IList elementCollection = null;

			bool maintainloop = true;
			node = node.Parent as AFTreeNode;
			while (maintainloop && (node != null))
			{
				if (node == null)
				{
					break;
				}

				switch (AFHelper.GetIdentity(node.AFObject))
				{
					case AFIdentity.Database:
						elementCollection = ((AFDatabase)node.AFObject).Elements;
						maintainloop = false;
						break;
					case AFIdentity.Element:
						elementCollection = ((OSIsoft.AF.Asset.AFElement)node.AFObject).Elements;
						maintainloop = false;
						break;
					case AFIdentity.Elements:
						elementCollection = node.AFObject as IList;
						maintainloop = false;
						break;
					case AFIdentity.Model:
						// The model is cast to AFElement to reach its child elements.
						elementCollection = ((OSIsoft.AF.Asset.AFElement)((OSIsoft.AF.Modeling.AFModel)node.AFObject)).Elements;
						maintainloop = false;
						break;
					case AFIdentity.Attribute:
					case AFIdentity.Attributes:
					case AFIdentity.ElementAttributes:
						break;
					case AFIdentity.Port:
					case AFIdentity.Ports:
						break;
					case AFIdentity.Result:
					case AFIdentity.Results:
						break;
					default:
						maintainloop = false;
						break;
				}

				node = node.Parent as AFTreeNode;
			}

			return elementCollection;
		}

		/// <summary>
		/// Returns the nearest collection starting with the node itself. It gives null when no
		/// ancestor's object is an IList, or when the parent chain reaches a node that is not an
		/// AFTreeNode.
		/// </summary>
		internal IList FindParentCollection(AFTreeNode node)
		{
			if ((node == null) || (node.AFObject == null)) { return null; }

			IList result = node.AFObject as IList;
			while ((result == null) && (node != null))
			{
				node = node.Parent as AFTreeNode;
				if (node != null)
				{
					result = node.AFObject as IList;
				}
			}

			return result;
		}

		/// <summary>
		/// Hides the base property but simply passes through to TreeView.SelectedNode in both
		/// directions.
		/// </summary>
		public new TreeNode SelectedNode
		{
			get
			{
				return base.SelectedNode;
			}
			set
			{
				base.SelectedNode = value;
			}
		}

		/// <summary>
		/// After selecting and scrolling the node into view, OnAfterSelect is called directly with
		/// the new selection. A null node is ignored.
		/// </summary>
		internal void SelectNode(TreeNode node)
		{
			if (node != null)
			{
				this.SelectedNode = node;
				node.EnsureVisible();
				this.OnAfterSelect(new TreeViewEventArgs(this.SelectedNode));
			}
		}

		/// <summary>
		/// Checks only the node's own handle, not its ancestors, under the redrawNodes lock.
		/// </summary>
		private bool PendingRedrawNode(AFTreeNode node)
		{
			if (node == null) 
				return false;

			if (redrawNodes == null)
				return false;
            
			lock (redrawNodes)
			{
				if ((redrawNodes.Count > 0) && (redrawNodes.ContainsKey(node.Handle)))
					return true;
			}

			return false;
		}

		/// <summary>
		/// No node is queued while ignoreRefresh is set. A node already queued for redraw is
		/// skipped. So is a node that is itself, or has an ancestor, queued for refresh, because
		/// that refresh takes the place of the redraw. These checks also keep Add from hitting a
		/// duplicate handle key.
		/// </summary>
		internal void AddRedrawNode(AFTreeNode node)
		{
			if (node != null && ignoreRefresh==false)
			{
				if (PendingRedrawNode(node))
				{
					return;
				}

				if (PendingRefreshNode(node))
				{
					return;
				}

				lock (redrawNodes)
				{
					redrawNodes.Add(node.Handle, node);
					// Asks for the queued work to be processed later rather than redrawing now.
					this.SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// A node no longer attached to a tree view has a null TreeView and is skipped.
		/// </summary>
		internal void RedrawNode(AFTreeNode node)
		{
			if ((node != null) && (node.TreeView != null))
				node.Redraw();
		}

        /// <summary>
        /// Reports true when the node or any ancestor is queued. For example, with parent P queued
        /// for refresh, a check on P's child C returns true.
        /// </summary>
        private bool PendingRefreshNode(AFTreeNode node)
        {
            if (node == null)
                return false;

            if (refreshNodes == null)
                return false;

			bool foundit = false;
            lock (refreshNodes)
            {
                if (refreshNodes.Count > 0)
                {
                    // Most of the time, not going to be in the list so searching AncestorsAndSelf is much cheaper
                    while (node != null)
                    {
                        if (!refreshNodes.ContainsKey(node.Handle))
                            node = node.Parent as AFTreeNode;
                        else
                        {
							foundit = true;
							break;
						}
                    }
                }
            }
            return foundit;
        }

		/// <summary>
		/// A node that was never loaded is only redrawn, not reloaded. A node already covered by a
		/// queued refresh of itself or an ancestor is skipped. Queued refreshes of its descendants
		/// are left in place.
		/// </summary>
		internal void AddRefreshNode(AFTreeNode node)
		{
			if (node != null && ignoreRefresh==false)
			{
                if (!node.IsLoaded)
                {
                    // Don't waste time in refreshing stuff that has never been displayed on the screen.
                    // Just add this one to the redraw instead.
                    this.AddRedrawNode(node);
                    return;
                }

				if (PendingRefreshNode(node))
				{
					return;
				}

				// refreshNodes is held while redrawNodes is taken, so the two locks nest in that
				// order. The node's own redraw entry is dropped because the refresh now covers it.
				lock (refreshNodes)
				{
					refreshNodes.Add(node.Handle, node);
                    lock (redrawNodes)
                    {
                        if (redrawNodes.ContainsKey(node.Handle))
                        {
                            redrawNodes.Remove(node.Handle);
                        }
                    }
				}

                this.SetPostProcessEvent();
			}
		}

		/// <summary>
		/// Raises no select event and, through the next overload, runs the search again.
		/// </summary>
		internal void RefreshNode(AFTreeNode node, bool refreshSDK)
		{
			this.RefreshNode(node, refreshSDK, false);
		}

		/// <summary>
		/// Refreshes the node's object, or the tree root when node is null, and passes
		/// bApplyChanges through. After that, the child elements are sorted again when elements are
		/// shown. An element node sorts its own Elements collection unless it is paged, then its
		/// loaded descendants. An Elements node sorts only its loaded descendants.
		/// </summary>
		internal void DoSDKRefresh(AFTreeNode node, bool bApplyChanges)
		{
			if (node != null)
			{
				AFOperations.Refresh(node.AFObject, bApplyChanges);
				
                // ES-74656 Need to make sure we forcibly sort children - they might have been modified
                if ((node.AFObject is AFElement) && (this.ShowElements))
                {
                    var afelement = ((AFElement)node.AFObject).Elements;
                    if (!AFHelper.PagedCollection(afelement))
                    {
                        // Should be already sorted, but just in case, sort here
                        ((AFCollection<AFElement>)afelement).Sort();
                    }
                    SortElements(node);
                }
                else if ((node.AFObject is AFElements) && (this.ShowElements))
                {
                    SortElements(node);
                }
            }
            else if (this.afroot != null)
            {
                AFOperations.Refresh(this.afroot, bApplyChanges);
            }
		}

        /// <summary>
        /// Goes depth-first through loaded element child nodes only and sorts each one's element
        /// collection unless it is paged. Unloaded nodes and nodes that are not elements end the
        /// descent. The collections are sorted; the tree nodes are not moved.
        /// </summary>
        private void SortElements(TreeNode node)
        {
            foreach (TreeNode nd in node.Nodes)
            {
                AFTreeNode animal = nd as AFTreeNode;
                if (animal != null) 
                {
                    if (animal.IsLoaded && animal.AFObject is AFElement)
                    {
                        var afelement = ((AFElement)animal.AFObject).Elements;
                        if (!AFHelper.PagedCollection(afelement))
                        {
                            // Should be already sorted, but just in case, sort here
                            ((AFCollection<AFElement>)afelement).Sort();
                        }
                        SortElements(nd);
                    }
                }
            }
        }

		internal void RefreshNode(AFTreeNode node, bool refreshSDK, bool bIssueSelectEvent)
		{
			RefreshNode(node, refreshSDK, bIssueSelectEvent, true);
		}

        /// <summary>
        /// Holds mDoingSearch, which DoBaseSearch sets while a search runs.
        /// </summary>
        internal bool DoingSearch
        {
            get { return mDoingSearch; }
            set { mDoingSearch = value; }
        }

        internal void DoBaseSearch(AFSearchBase searchBase)
        {
            if (searchBase == null)
                return;

            // The earlier value is put back in finally, so a nested call leaves an outer search
            // still flagged. Any exception from DoSearch is dropped and does not reach the caller.
            bool bInSearch = DoingSearch;
            try
            {
                DoingSearch = true;
                searchBase.DoSearch(true, new SearchUpdatedEventArgs(this));
            }
            catch (Exception)
            {
            }
            finally
            {
                DoingSearch = bInSearch;
            }
        }

        // Just refresh the tree node in question and the ones right below it
        internal void RefreshSearchNodes(AFTreeNode startingNode)
        {
            if (startingNode == null)
                return;

            // Neither this call nor the child refreshes below run the search again. Only direct
            // children that are arranged collections are refreshed, using the node list rebuilt by
            // the first call.
            RefreshNode(startingNode, false, false, false);
            int subtreeCnt;
            TreeNodeCollection nodes = startingNode.Nodes;
            if (nodes != null)
            {
                for (subtreeCnt = 0; subtreeCnt < nodes.Count; subtreeCnt++)
                {
                    // Should all be AFTreeNode's
                    var subtreeNode = nodes[subtreeCnt] as AFTreeNode;
                    if (subtreeNode != null)
                    {
                        if (subtreeNode is AFTreeNodeArrangedCollection)
                        {
                            AFTreeNodeArrangedCollection atnac = subtreeNode as AFTreeNodeArrangedCollection;
                            if (atnac != null)
                                RefreshNode(atnac, false, false, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// refreshSDK reloads the objects behind the node before the tree is rebuilt.
        /// IgnoreSelectionChange is set for the rebuild and put back in finally, and BeginUpdate is
        /// always matched by EndUpdate there.
        /// </summary>
        internal void RefreshNode(AFTreeNode node, bool refreshSDK, bool bIssueSelectEvent, bool bRedoSearch)
		{
			if (node == null)
				return;

            if (refreshSDK)
            {
                DoSDKRefresh(node, false);
            }

			bool issueSelect = bIssueSelectEvent;
            bool bOrigIgnoreSelectionChange = IgnoreSelectionChange;
			IgnoreSelectionChange = true;
			TreeNode selectedTreeNode = this.SelectedNode;
			try
			{
				this.BeginUpdate();

                string selectedNodePath = null;

				if (bRedoSearch)
				{
                    AFSearchBase searchBase = node.AFObject as AFSearchBase;
                    if (searchBase != null)
                    {
                        DoBaseSearch(searchBase);
                    }
				}

				// Step 1. Record visible nodes and expand them after refreshing node
                StringCollection expandedNodes = null;
                // Open state is recorded only for a node that is expanded, or loaded with no
                // children. For a collapsed node with children, nothing is recorded or expanded
                // again, and the earlier selected node object is selected again afterwards.
                bool ifExpandedNodes = (node == null || node.IsExpanded || (node.IsLoaded && node.Nodes.Count == 0));
                if (ifExpandedNodes)
                {
                    expandedNodes = new StringCollection();
                    // The open nodes and the selection are kept as text paths rather than node
                    // references, so they can be matched against whatever nodes exist after
                    // Reload. For example, a selected "Pump" under expanded "Area1" gives
                    // "\Area1\Pump".
                    GetExpandedNodes(node, String.Empty, expandedNodes, ref selectedNodePath);
                }

                // Step 2. Refresh the node
                if (node != null)
                {
                    node.Reload();
                }
                else
                {
                    InternalSetAFRoot(this.afroot, this.afrootcontext, afrootpath);
                }

                // Step 3. Expand the node as in step 1
                if (ifExpandedNodes)
                {
                    if (node != null)
                    {
                        node.Expand();
                    }
                    // If a selected path was recorded and a node with that path still exists, that
                    // node is selected. If it is gone, the refreshed node is selected and a select
                    // event is forced. With no recorded path, the original selection object is
                    // kept.
                    TreeNode newSelectedTreeNode = RestoreExpandedNodes(node, String.Empty, expandedNodes, selectedNodePath);
                    if (!String.IsNullOrEmpty(selectedNodePath))
                    {
                        if (newSelectedTreeNode != null)
                            selectedTreeNode = newSelectedTreeNode;
                        else
                        {
                            issueSelect = true;
                            selectedTreeNode = node;
                        }
                    }
                }
			}
			catch (Exception e)
			{
				// A failure on an object that has been deleted removes its node without a message.
				// Any other failure shows an error message. In both cases the exception is not
				// passed on.
				if ((node != null) && (node.AFObject != null) && (node.AFObject is AFObject) && (((AFObject)node.AFObject).IsDeleted))
				{
					node.Remove();
				}
				else
				{
					DrawingHelper.DisplayErrorMessage(this, null, null, e);
				}
			}
			finally
			{
                IgnoreSelectionChange = bOrigIgnoreSelectionChange;
				this.EndUpdate();

                if (selectedTreeNode != null)
                {
                    // This is the delayedLoading move - this is Paging node
                    var paging_node = selectedTreeNode as AFTreeNodeCollectionPaging;
                    if (paging_node != null && paging_node.Parent != null)
                        selectedTreeNode = paging_node.Parent;
                    this.SelectedNode = selectedTreeNode;
                }
				// In this case - our previous select pointed at a node now removed (it is gone)
				else if (selectedTreeNode == null && SelectedNode != null)
				{
					issueSelect = true;
				}

				if (issueSelect)
                { this.OnAfterSelect(new TreeViewEventArgs(this.SelectedNode)); }
			}
		}



        // Returns the paths of the node that are expanded
        private void GetExpandedNodes(TreeNode parentnode, string prefix, StringCollection expandedNodes, ref string selectedNodePath)
        {
            TreeNodeCollection nodes;
            if (parentnode != null)
                nodes = parentnode.Nodes;
            else
                nodes = this.Nodes;
            foreach (TreeNode treeNode in nodes)
            {
                if (treeNode.IsSelected)
                    selectedNodePath = prefix + @"\" + treeNode.Text;

                if (treeNode.IsExpanded)
                {
                    // If searches are expanded, they should always load and not be collapsed
                    AFTreeNode afTreeNode = treeNode as AFTreeNode;
                    if (afTreeNode != null && 
                        afTreeNode.Identity != AFIdentity.SearchResult &&
                        afTreeNode.Identity != AFIdentity.ArchiveSearch &&
                        afTreeNode.Identity != AFIdentity.AdjustmentOnElementsSearch &&
                        afTreeNode.Identity != AFIdentity.AttributeSearch &&
                        afTreeNode.Identity != AFIdentity.ElementSearch &&
                        afTreeNode.Identity != AFIdentity.ElementTemplateSearch &&
                        afTreeNode.Identity != AFIdentity.TransferSearch &&
                        afTreeNode.Identity != AFIdentity.TransferHistorySearch &&
                        afTreeNode.Identity != AFIdentity.EventFrameSearch &&
                        afTreeNode.Identity != AFIdentity.NotificationTemplateSearch &&
                        afTreeNode.Identity != AFIdentity.Analysis )
                    {
                        string pathForNode = prefix + @"\" + treeNode.Text;
                        expandedNodes.Add(pathForNode);
                        GetExpandedNodes(treeNode, pathForNode, expandedNodes, ref selectedNodePath);
                    }
              
                }
            }
        }

        /// <summary>
        /// Expands every child whose path was recorded and removes that path, so when siblings
        /// share a name only the first one is expanded again. For example, with "\A" and "\A\B"
        /// recorded and "\A\B\C" selected, A and B are expanded and C is returned up the call
        /// chain. A match at this level replaces one found deeper, and among children the first one
        /// found is kept.
        /// </summary>
        private TreeNode RestoreExpandedNodes(TreeNode parentnode, string prefix, StringCollection expandedNodes, string selectedNodePath)
        {
            TreeNode selectedNodeToSelect = null;
            TreeNodeCollection nodes;
            if (parentnode != null) 
                nodes = parentnode.Nodes;
            else
                nodes = this.Nodes;
            foreach (TreeNode treeNode in nodes)
            {
                string pathForNode = prefix + @"\" + treeNode.Text;
                if (expandedNodes.Contains(pathForNode))
                {
                    treeNode.Expand();
                    expandedNodes.Remove(pathForNode);
                    TreeNode selectedNodeInChildren = RestoreExpandedNodes(treeNode, pathForNode, expandedNodes, selectedNodePath);
                    if (selectedNodeInChildren != null)
                    {
                        if (selectedNodeToSelect == null)
                            selectedNodeToSelect = selectedNodeInChildren;
                    }
                }

                // Selection paths are compared with a culture-sensitive comparison.
                if (pathForNode.Equals(selectedNodePath, StringComparison.CurrentCulture))
                    selectedNodeToSelect = treeNode;
            }
            return selectedNodeToSelect;
        }


        /// <summary>
        /// Goes depth-first through the tree and refreshes each loaded event-frame search node,
        /// which also runs its search again, without entering it. An unloaded AFTreeNode ends the
        /// descent. Nodes that are not AFTreeNodes are entered.
        /// </summary>
        internal void RefreshEventFrameOrganization(TreeNode node)
        {
            AFTreeNode afNode = node as AFTreeNode;
            if (afNode != null)
            {
                if (afNode.IsLoaded)
                {
                    if (afNode.AFObject is AFEventFrameSearch)
                        this.RefreshNode(afNode, false);
                    else
                    {
                        foreach (TreeNode subNode in node.Nodes)
                        {
                            this.RefreshEventFrameOrganization(subNode);
                        }
                    }
                }
            }
            else
            {
                foreach (TreeNode subNode in node.Nodes)
                {
                    this.RefreshEventFrameOrganization(subNode);
                }
            }
        }

		/// <summary>
		/// Works the same way as the event-frame walk above, for transfer search nodes.
		/// </summary>
		internal void RefreshTransferOrganization(TreeNode node)
		{
			AFTreeNode afNode = node as AFTreeNode;
			if (afNode != null)
			{
				if (afNode.IsLoaded)
				{
					if (afNode.AFObject is AFTransferSearch )
						this.RefreshNode(afNode, false);
					else
					{
						foreach (TreeNode subNode in node.Nodes)
						{
							this.RefreshTransferOrganization(subNode);
						}
					}
				}
			}
			else
			{
				foreach (TreeNode subNode in node.Nodes)
				{
					this.RefreshTransferOrganization(subNode);
				}
			}
		}
	}
}
