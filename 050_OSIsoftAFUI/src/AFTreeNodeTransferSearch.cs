/*
 * Shows an AFTransferSearch as an expandable tree node whose children are the transfers the search
 * returns. The search runs lazily the first time InternalLoad is called. The results are then
 * sorted, paged, or grouped under template or category nodes, depending on the tree view's
 * TransferOrganization. The constructor subscribes to the database Changed event and to the
 * search's SearchUpdated, Changed and ListChanged events, and InternalClear detaches them.
 * AddOrRemove keeps the child nodes in step as transfers come and go, queuing a refresh on the
 * tree view when the node empties or outgrows a page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Implementation of a TreeNode for a AFTransferSearch object
	/// </summary>
	internal class AFTreeNodeTransferSearch :  AFTreeNode
	{
		/// <summary>
		/// Identities passed when building grouped child collections: the first tags the list of
		/// transfers that have no template or category, and the other two are handed to
		/// CreateArrangedCollection for template and category grouping respectively.
		/// </summary>
		private const AFIdentity IndependentTransfersIdentity = AFIdentity.Transfer;
		private const AFIdentity TemplateArrangementIdentity = (AFIdentity)4179;
		private const AFIdentity CategoryArrangementIdentity = (AFIdentity)34;

		/// <summary>
		/// Kept so that InternalClear can remove the same delegate instance from the database
		/// Changed event.
		/// </summary>
		private EventHandler<AFChangedEventArgs> changedEventHandler;
		protected AFTransferSearch mAFTransferSearch;
		/// <summary>
		/// Built from the search results on each load and sorted in place; ShowPageContaining looks
		/// up pages in this list rather than in the search's own collection.
		/// </summary>
		private AFNamedCollectionList<AFTransfer> mTheLoadedTransfers;

		/// <summary>
		/// Constructor of a AFTreeNode for an AFTransferSearch derived object.
		/// </summary>
		/// <param name="treeview">AFTreeView control</param>
		/// <param name="parentNode">Parent of the AFTreeNode if any; null if there is no parent</param>
		/// <param name="afobject">Object for this node to represent</param>
		internal AFTreeNodeTransferSearch (AFTreeView treeview, TreeNode parentNode, AFTransferSearch afobject)
			: base(treeview, parentNode, afobject, null, null)
		{
			// A search with no text of its own falls back to the generic transfers title.
			if (!String.IsNullOrEmpty(afobject.Text))
			{
				Text = afobject.Text;
			}
			else
			{
				Text = UI.Properties.Resources.TITLE_Transfers;
			}

			//When drawn add a dummy child so that we know this node
			//can be expanded.
			this.Nodes.Add(new DummyNode());

			// The node adds itself to its parent's collection, or to the tree view's roots, when
			// such a collection is found.
			TreeNodeCollection collection = GetNodes(treeview, parentNode);
			if (collection != null)
			{
				collection.Add(this);
			}

			// Database changes are watched here; ChangedHandled reacts to them only when this is
			// the special internal-use search.
			IAFChangedEvent iChangedEvent = afobject.Database;
			if (iChangedEvent != null)
			{
				changedEventHandler = new EventHandler<AFChangedEventArgs>(OnChangedEvent);
				iChangedEvent.Changed += changedEventHandler;
			}

			AFTransferSearch afSearch = TransferSearch;
			if (afSearch != null)
			{
				// Mirrors the search's SpecialInternalUse flag, so only that search opts into
				// ChangedHandled.
				mTestForChangedHandled = afSearch.SpecialInternalUse;
				if (this.AFTreeView != null)
				{
					afSearch.SearchUpdated += new AFSearchBase.SearchUpdatedEventHandler(this.AFTreeView.AFTransferSearch_SearchUpdated);
				}
				afSearch.Changed += TransferSearch_Changed;
				afSearch.ListChanged += TransferSearch_ListChanged;
			}
		}

		/// <summary>
		/// Retrieves the full path of the node.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override string AFPath
		{
			get {return FullPath;}
		}

		/// <summary>
		/// Returns true only for the special internal-use search when an AFDatabase reports
		/// SubObjectAdd; the tree view then updates its pending-transfer node for that database.
		/// Every other change is left unhandled.
		/// </summary>
		protected override bool ChangedHandled(object sender, AFChangedEventArgs e)
		{
			AFTransferSearch searchInfo = TransferSearch;
			if (searchInfo == null || !searchInfo.SpecialInternalUse)
			{
				return false;
			}

			AFDatabase objsent = sender as AFDatabase;
			if (objsent != null && e.Action == AFChangeAction.SubObjectAdd && this.AFTreeView != null)
			{
				this.AFTreeView.UpdateExistingNewTransferSearchTreeNode(TransferSearch.Database, true);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Mirrors one transfer's arrival or removal in the child nodes. A new child is created
		/// only if the node is expanded or already has children (the dummy counts), so unloaded
		/// nodes stay lazy. dueToListChange is true when the search list itself raised the change,
		/// so the transfer is not added back into the search results.
		/// </summary>
		internal void AddOrRemove(AFTransfer transfer, bool added, bool dueToListChange)
		{
			if (transfer != null)
			{
				AFTreeNode tranNode = this.FindImmediateChild(transfer);
				if (added)
				{
					if (this.AFTreeView != null && tranNode == null)
					{
						// An existing child that already wraps this transfer blocks creation, so
						// repeated add notifications create no duplicate node.
						if (IsExpanded || (this.Nodes.Count > 0))
						{
							TreeNode newNode = this.AFTreeView.Create(this, transfer);
							if (newNode != null)
							{
								if (this.isPaged)
								{
									try
									{
										// Move the page node to the last position in list
										int pagingIndex = Nodes.Count - 2;
										// If the entry just before the last one is a forward
										// paging node, the last two entries are removed and
										// re-added. The last entry is treated as the new node and
										// goes back first, so the paging node ends up last.
										if (pagingIndex > 0)
										{
											AFTreeNodeCollectionPaging pagingNode = Nodes[pagingIndex] as AFTreeNodeCollectionPaging;
											if (pagingNode != null && !pagingNode.DirectionPrevious)
											{
												Nodes.RemoveAt(Nodes.Count-1);
												Nodes.RemoveAt(Nodes.Count-1);
												Nodes.Add(newNode);
												Nodes.Add(pagingNode);
											}
										}
									}
									catch (Exception)
									{}
								}
							}
						}
					}

					// A change that did not come from the list is pushed into the search results.
					// The pending search with no children is refreshed so the new transfer is
					// drawn.
					if (!dueToListChange)
					{
						AFTransferSearch search4Mods = this.TransferSearch;
						if (search4Mods != null)
						{
							search4Mods.AddToSearchResults(transfer, false);
							if (IsSpecialInternalUse && this.Nodes.Count <= 0)
							{
								if (this.AFTreeView != null)
								{
									this.AFTreeView.AddRefreshNode(this);
								}
								else
								{
									this.Reload();
								}
							}
						}
					}

					// Outside the pending search, the transfer is registered with the tree view as
					// a new pending object.
					if (!IsSpecialInternalUse && this.AFTreeView != null)
					{
						this.AFTreeView.AddNewPendingObject(transfer);
					}

					// A pending, unpaged node that now holds more children than the page size is
					// refreshed so that InternalLoad can add paging nodes.
					if (IsSpecialInternalUse && !isPaged && (this.Nodes.Count > UserSettings.MaximumTreeBranchPageSize))
					{
						if (this.AFTreeView != null)
						{
							this.AFTreeView.AddRefreshNode(this);
						}
						else
						{
							this.Reload();
						}
					}
				}
				else
				{
					// Removing the last child triggers a refresh rather than leaving an empty
					// expanded node.
					if (tranNode != null)
					{
						this.Nodes.Remove(tranNode);
						if (this.Nodes.Count <= 0)
						{
							if (this.AFTreeView != null)
							{
								this.AFTreeView.AddRefreshNode(this);
							}
							else
							{
								this.Reload();
							}
						}
					}
				}
			}
		}

		internal bool IsPendingNode
		{
			get {return IsSpecialInternalUse;}
		}

		private bool IsSpecialInternalUse
		{
			get {return (this.TransferSearch != null && this.TransferSearch.SpecialInternalUse);}
		}

		/// <summary>
		/// Determines if the node should be expanded or not.
		/// </summary>
		internal bool NeedToExpand
		{
			// True when collapsed, empty, or holding only the placeholder dummy node.
			get {return (!IsExpanded || Nodes.Count <= 0 || (Nodes.Count == 1 && (Nodes[0] is DummyNode)));}
		}

		private int GetPageCount()
		{
			// Counts every transfer in the search results, not only those on the displayed page; 0
			// when there is no list.
			IAFList pageList = GetPageList();
			if (pageList != null)
			{
				return pageList.Count;
			}
			return 0;
		}

		/// <summary>
		/// Expands the node.  It checks if the existing children are a page
		/// worth of children, if not it redraws.  Then expands node.
		/// </summary>
		internal void ExpandTheNode()
		{
			// Any difference between the result count and the child count counts as unloaded. For
			// example, 5 transfers with a single dummy child gives 5 != 1, so the node is redrawn.
			// A matching count still redraws if a dummy is present.
			bool unloadedChildren = (this.GetPageCount() != this.Nodes.Count);
			if (!unloadedChildren)
			{
				foreach (Object obj in this.Nodes)
				{
					if (obj as DummyNode != null)
					{
						unloadedChildren = true;
						break;
					}
				}
			}
			if (unloadedChildren)
			{
				this.Redraw();
			}
			// ExpandAll also expands every descendant, including grouping nodes.
			this.ExpandAll();
		}

		/// <summary>
		/// Handle any TransferSearch ListChanged event
		/// </summary>
		void TransferSearch_ListChanged(object sender, AFSearchBase.ListChangedEventArgs e)
		{
			// Events from other searches are ignored.
			if (!Object.Equals(sender, AFObject))
				return;

			AddOrRemove(e.ListObject as AFTransfer, e.Added, true);
		}

		void TransferSearch_Changed (object sender, AFSearchBase.ChangedEventArgs e)
		{
			// A property change only retitles the node and queues a redraw on the tree view; it
			// does not reload the children.
			if (e.ChangedEventType == AFSearchBase.ChangedEventType.PropertyChange)
			{
				if (this.TransferSearch != null)
				{
					Text = TransferSearch.Text;
					if (this.AFTreeView != null)
					{
						this.AFTreeView.AddRedrawNode(this);
					}
				}
				return;
			}

			if (e.ChangedEventType == AFSearchBase.ChangedEventType.Delete)
			{
				// A deleted search clears and then removes this node from the tree.
				Clear();
				Remove();
			}
			else
			{
				if (e.ChangedEventType == AFSearchBase.ChangedEventType.Persisted)
				{
					// Persisting the search updates the node's image.
					UpdateImage(this.AFTreeView, Parent);
				}
			}
		}

		
		internal override void Redraw()
		{
			if (TransferSearch != null)
			{
				// The title is refreshed before the base redraw rebuilds the node.
				Text = TransferSearch.Text;
			}
			base.Redraw();
		}

		protected override void InternalClear()
		{
			if (changedEventHandler != null)
			{
				// Detaches from the database that was subscribed in the constructor, then drops
				// the handler so a second clear does nothing.
				IAFChangedEvent iChangedEvent = (TransferSearch != null) ? TransferSearch.Database : null;
				if (iChangedEvent != null)
				{
					iChangedEvent.Changed -= changedEventHandler;
				}
				changedEventHandler = null;
			}

			AFTransferSearch afSearch = TransferSearch;
			if (afSearch != null && this.AFTreeView != null)
			{
				if (this.AFTreeView != null)
				{
					afSearch.SearchUpdated -= new AFSearchBase.SearchUpdatedEventHandler(this.AFTreeView.AFTransferSearch_SearchUpdated);
				}
				afSearch.Changed -= TransferSearch_Changed;
				afSearch.ListChanged -= TransferSearch_ListChanged;
			}
			base.InternalClear();
		}

		internal AFTransferSearch TransferSearch
		{
			get
			{
				// The cast is cached; UpdateAFObject resets the cache so the next read casts the
				// new object.
				if (mAFTransferSearch == null)
				{
					mAFTransferSearch = mAFObject as AFTransferSearch;
				}
				return mAFTransferSearch;
			}
		}

		/// <summary>
		/// A new search replaces the represented object. A transfer list instead replaces the
		/// current search's Transfers, and any other value is ignored.
		/// </summary>
		internal override void UpdateAFObject(object afobject)
		{
			if (afobject is AFTransferSearch)
			{
				mAFObject = afobject;
				mAFTransferSearch = null;
				return;
			}
			else if ((afobject as AFNamedCollectionList<AFTransfer> != null) && TransferSearch != null)
			{
				TransferSearch.Transfers = afobject as AFNamedCollectionList<AFTransfer>;
			}
		}

		internal override IAFList GetPageList()
		{
			if (mAFObject != null && mAFObject is AFTransferSearch)
			{
				return ((AFTransferSearch)mAFObject).Transfers;
			}
			return null;
		}

		internal override bool Contains(object afobject)
		{
			if (mAFObject != null && mAFObject is AFTransferSearch)
			{
				IAFList trans = ((AFTransferSearch)mAFObject).Transfers;
				if (AFValid(trans))
				{
					// Membership is checked through the non-generic IList on the search's
					// Transfers; any invalid list yields false.
					return ((System.Collections.IList)trans).Contains(afobject);
				}
			}
			return false;
		}

		internal override void ShowPageContaining(object afobject)
		{
			AFTransfer transferEvent = afobject as AFTransfer;
			if (!AFValid(transferEvent))
			{
				return;
			}
			// The pending search can receive a transfer that is not in the loaded list yet. It is
			// appended so the base overload can find a page for it.
			if (IsSpecialInternalUse)
			{
				// If this is the pending transfers search node, and it has just been persisted,
				// it needs to be added to the treenode list.
				if (this.mTheLoadedTransfers != null && !this.mTheLoadedTransfers.Contains(transferEvent))
				{
					this.mTheLoadedTransfers.Add(transferEvent);
				}
			}
			ShowPageContaining(afobject, mTheLoadedTransfers);
		}

		protected override void InternalLoad()
		{
			// isPaged is reset and set again only when a paging node is created below.
			this.isPaged = false;

			// The search runs at most once; a wait cursor and the DoingSearch flag cover the run
			// and are restored in finally, even when the error is displayed.
			if (this.TransferSearch != null && !this.TransferSearch.SearchExecuted)
			{
				try
				{
					this.AFTreeView.DoingSearch = true;
					this.AFTreeView.Cursor = Cursors.WaitCursor;
					this.TransferSearch.DoSearch(true, new SearchUpdatedEventArgs(this));
				}
				catch (Exception ex)
				{
					DrawingHelper.DisplayErrorMessage(this.AFTreeView, null, null, ex);
				}
				finally
				{
					this.AFTreeView.DoingSearch = false;
					this.AFTreeView.Cursor = Cursors.Default;
				}
			}

			if (this.TransferSearch != null && this.TransferSearch.Transfers != null)
			{
				mTheLoadedTransfers = new AFNamedCollectionList<AFTransfer>(this.TransferSearch.Transfers);

				AFNamedCollectionList<AFCategory> categories = null;
				AFNamedCollectionList<AFElementTemplate> templates = null;
				AFNamedCollectionList<AFTransfer> independents = null;
				bool sawIndependents = false;
				bool displayPaging = false;
				Dictionary<string, AFNamedCollectionList<AFTransfer>> dictionary = null;
				int pageSizeTotal = UserSettings.MaximumTreeBranchPageSize;

				// Are we showing any chunk at all
				if (mTheLoadedTransfers.Count < pageSizeTotal)
				{
					this.startingDisplayNode = 0;
				}

				// Can only start x units before the end of list
				if (this.startingDisplayNode >= (this.mTheLoadedTransfers.Count - pageSizeTotal))
				{
					this.startingDisplayNode = this.mTheLoadedTransfers.Count - pageSizeTotal;
				}
				// Can't start less than the start of the list
				if (this.startingDisplayNode < 0)
				{
					this.startingDisplayNode = 0;
				}

				int transferCount = 0;

				// Only the name and time organizations sort the transfers; the grouping modes keep
				// the search order inside each group.
				if (this.AFTreeView.TransferOrganization == AFTreeOrganization.ByEndTime)
				{
					this.mTheLoadedTransfers.Sort(new SimpleAFTransferSorter(false, AFSortOrder.Ascending, AFSortField.EndTime));
				}
				else if (this.AFTreeView.TransferOrganization == AFTreeOrganization.ByStartTime)
				{
					this.mTheLoadedTransfers.Sort(new SimpleAFTransferSorter(false, AFSortOrder.Ascending, AFSortField.StartTime));
				}
				else if (this.AFTreeView.TransferOrganization == AFTreeOrganization.ByName)
				{
					this.mTheLoadedTransfers.Sort(new SimpleAFTransferSorter(false, AFSortOrder.Ascending, AFSortField.Name));
				}

				for (int i = startingDisplayNode; i < this.mTheLoadedTransfers.Count; i++)
				{
					AFTransfer transfer = this.mTheLoadedTransfers[i];
					if (AFValid(transfer))
					{
						bool displayTransferNode = true;

						// Template grouping shows no transfer directly, so paging never applies.
						// Each transfer is collected under its template's name, and those without
						// a valid template go to the independents list.
						if (this.AFTreeView.TransferOrganization == AFTreeOrganization.ByTemplateInheritance)
						{
							displayTransferNode = false;
							AFElementTemplate template = transfer.Template;
							if (AFValid(template))
							{
								if (templates == null)
								{
									templates = new AFNamedCollectionList<AFElementTemplate>();
								}
								if (templates != null)
								{
									if (!templates.Contains(template))
									{
										templates.Add(template);
									}
									if (dictionary == null)
									{
										dictionary = new Dictionary<string, AFNamedCollectionList<AFTransfer>>();
									}
									if (dictionary != null)
									{
										AFNamedCollectionList<AFTransfer> tempTransfers = null;
										// Groups are keyed by Name, so distinct templates or
										// categories with equal names share one list.
										if (dictionary.ContainsKey(template.Name))
										{
											tempTransfers = dictionary[template.Name];
										}
										else
										{
											tempTransfers = new AFNamedCollectionList<AFTransfer>(transfer.Database);
											if (tempTransfers != null)
											{
												dictionary[template.Name] = tempTransfers;
											}
										}
										if (tempTransfers != null)
										{
											tempTransfers.Add(transfer);
										}
									}
								}
							}
							else
							{
								sawIndependents = true;
								if (independents == null)
								{
									independents = new AFNamedCollectionList<AFTransfer>(IndependentTransfersIdentity, this.TransferSearch.Database);
								}
								if (independents != null)
								{
									independents.Add(transfer);
								}
							}
						}
						else if (this.AFTreeView.TransferOrganization == AFTreeOrganization.ByCategory)
						{
							// A transfer with several categories is added to the group of each
							// valid one. Transfers with no categories go to the independents list.
							displayTransferNode = false;
							AFCategories categories2 = transfer.Categories;
							if (categories2 != null && categories2.Count > 0)
							{
								if (categories == null)
								{
									categories = new AFNamedCollectionList<AFCategory>();
								}
								if (categories != null)
								{
									for (int j = 0; j < categories2.Count; j++)
									{
										AFCategory category = categories2[j];
										if (AFValid(category))
										{
											if (!categories.Contains(category))
											{
												categories.Add(category);
											}
											if (dictionary == null)
											{
												dictionary = new Dictionary<string, AFNamedCollectionList<AFTransfer>>();
											}
											if (dictionary != null)
											{
												AFNamedCollectionList<AFTransfer> tempTransfers = null;
												if (dictionary.ContainsKey(category.Name))
												{
													tempTransfers = dictionary[category.Name];
												}
												else
												{
													tempTransfers = new AFNamedCollectionList<AFTransfer>(transfer.Database);
													if (tempTransfers != null)
													{
														dictionary[category.Name] = tempTransfers;
													}
												}
												if (tempTransfers != null)
												{
													tempTransfers.Add(transfer);
												}
											}
										}
									}
								}
							}
							else
							{
								sawIndependents = true;
								if (independents == null)
								{
									independents = new AFNamedCollectionList<AFTransfer>(IndependentTransfersIdentity, this.TransferSearch.Database);
								}
								if (independents != null)
								{
									independents.Add(transfer);
								}
							}
						}

						if (displayTransferNode)
						{
							// The backward paging node is added once, before the first transfer,
							// and only when the page does not start at index 0.
							if (!displayPaging && startingDisplayNode > 0)
							{
								// Add the previous paging node
								CollectionPagingNode newNode = new CollectionPagingNode(true);
								this.AFTreeView.Create(this, newNode);
								this.isPaged = true;
								displayPaging = true;
							}

							transferCount++;
							// A forward paging node replaces the transfer one past the page size
							// and ends the loop. A page therefore shows at most
							// MaximumTreeBranchPageSize transfers.
							if (transferCount > UserSettings.MaximumTreeBranchPageSize)
							{
								// Add the next paging node
								CollectionPagingNode newNode = new CollectionPagingNode(false);
								this.AFTreeView.Create(this, newNode);
								this.isPaged = true;
								break;
							}
							this.AFTreeView.CreateTransfer(this, transfer);
						}
					}
				}

				if (this.AFTreeView.TransferOrganization == AFTreeOrganization.ByTemplateInheritance)
				{
					// The group of transfers without a template comes first and is passed null as
					// its template.
					if (sawIndependents)
					{
						this.AFTreeView.CreateArrangedCollection(this, independents, TemplateArrangementIdentity, null);
					}
					if (templates != null)
					{
						// Templates are sorted before their groups are created, so groups appear
						// in sorted order after the independents group.
						templates.Sort();
						for (int i = 0; i < templates.Count; i++)
						{
							AFElementTemplate template = templates[i];
							if (template != null && dictionary != null && dictionary.ContainsKey(template.Name))
							{
								AFNamedCollectionList<AFTransfer> tempTransfers = dictionary[template.Name];
								if(tempTransfers != null)
								{
									this.AFTreeView.CreateArrangedCollection(this, tempTransfers, TemplateArrangementIdentity, template);
								}
							}
						}
					}
				}
				else if (this.AFTreeView.TransferOrganization == AFTreeOrganization.ByCategory)
				{
					if (sawIndependents)
					{
						// The group of transfers without a category comes first, followed by one
						// group per sorted category.
						this.AFTreeView.CreateArrangedCollection(this, independents, CategoryArrangementIdentity, null);
					}
					if (categories != null)
					{
						categories.Sort();
						for (int i = 0; i < categories.Count; i++)
						{
							AFCategory category = categories[i];
							if (category != null && dictionary != null && dictionary.ContainsKey(category.Name))
							{
								AFNamedCollectionList<AFTransfer> tempTransfers = dictionary[category.Name];
								if (tempTransfers != null)
								{
									this.AFTreeView.CreateArrangedCollection(this, tempTransfers, CategoryArrangementIdentity, categories[i]);
								}
							}
						}
					}
				}
			}
		}
	}
}
