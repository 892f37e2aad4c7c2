using System;
using System.Windows.Forms;
using OSIsoft.AF.Asset;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Tree node to represent collection
	/// </summary>
	internal class AFTreeNodeCollection : AFTreeNode
	{
		#region Construction

		/// <summary>
		/// Create a tree node to represent the specified AF object
		/// </summary>
		internal AFTreeNodeCollection(AFTreeView treeview, TreeNode parentNode, AFCollection afobject, object context, object filter, bool addToTree)
		  : base(treeview, parentNode, afobject, context, filter)
		{
			// Any failure while building the node is swallowed, so a node can end up half set up,
			// for example with text but no change subscription, or never added to the tree.
			try
			{
				if (afobject == null)
					return;

				_collectionMemberIdentity = afobject.ItemIdentity;

				if (_collectionMemberIdentity == AFIdentity.Element)
				{
					Text = OSIsoft.AF.UI.Properties.Resources.IDENTITY_Elements;
				}
				else
				{
					Text = AFHelper.GetIdentityString(afobject);
				}

				// A placeholder child makes the expand arrow show before children are loaded.
				// AFElements always gets one, because its count may not be known until it loads;
				// other collections get one only when they already hold items.
				if (!(afobject is AFElements) && afobject.Count > 0)
				{
					Nodes.Add(new DummyNode());
				}
				else if (afobject is AFElements)
				{
					Nodes.Add(new DummyNode());
				}

				// register for database change
				IAFChangedEvent changedObj = AFHelper.GetOwningObject(afobject) as IAFChangedEvent;
				if (changedObj != null)
				{
					// The handler is kept in a field so InternalClear can unsubscribe the same
					// delegate from the owning object; without that the owner would keep this node
					// alive and keep raising events on it.
					_collectionChangedEventHandler = OnCollectionChangedEvent;
					changedObj.Changed += _collectionChangedEventHandler;
				}

				// When addToTree is false the caller is expected to insert the node itself.
				if (addToTree)
				{
					// add node to the treeview
					TreeNodeCollection parentNodes = GetNodes(treeview, parentNode);
					if (parentNodes != null)
					{
						parentNodes.Add(this);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Get the relative path from the root of the tree control
		/// </summary>
		/// <returns>path relative to the root of the tree</returns>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Bindable(false)]
		public override string AFPath
		{
			get
			{
				string path = String.Empty;

				// only collection nodes can have children, so our parent is either an AFTreeNode, or an arbitrary node
				if (Parent != null)
				{
					if (Parent is AFTreeNode)
					{
						path = ((AFTreeNode)Parent).AFPath;
					}
					else
					{
						path = Parent.FullPath;
					}
				}
				else
				{
					if (AFTreeView != null)
					{
						// if the parent is null, this is the root, so base the path on the treeview configuration
						path = AFTreeView.AFRootPath;
					}
				}

				// ensure that the path ends with a path delimiter
				if (path.EndsWith(PathSeparator, StringComparison.CurrentCulture))
					return path;
				else
					return path + PathSeparator;
			}
		}

		#endregion

		#region AFTreeNode overrides

		/// <summary>
		/// Return AF object as an IAFList reference
		/// </summary>
		internal IAFList AFList
		{
			get
			{
				return mAFObject as IAFList;
			}
		}

		/// <summary>
		/// Perform node load
		/// </summary>
		protected override void InternalLoad()
		{
			// load is always triggered by the expansion of the tree node, nodes are never populated otherwise
			IAFList list = mAFObject as IAFList;
			if (AFValid(list))
			{
				// Paging window. With a page size of 100, 250 items and startingDisplayNode 120,
				// lastItemIndex becomes 220 and the window is items 120 to 219. With
				// startingDisplayNode 200 the end is clamped to 250 and the start is pulled back
				// to 150, so a full page always shows.
				int count = UserSettings.MaximumTreeBranchPageSize;

				// by default this is non-paged, and this allows us to double check whether 
				// a transition to paged has occured during repopulation...
				isPaged = false;

				int lastItemIndex = list.Count;
				if (lastItemIndex > count)
				{
					lastItemIndex = startingDisplayNode + count;
					if (lastItemIndex > list.Count)
					{
						lastItemIndex = list.Count;
					}

					startingDisplayNode = lastItemIndex - count;
					if (startingDisplayNode < 0)
						startingDisplayNode = 0;

					// ofw if we need to show the "previous" page node...
					if (startingDisplayNode > 0)
					{
						CollectionPagingNode newNode = new CollectionPagingNode(true);
						AFTreeView.Create(this, newNode);
						isPaged = true;
					}
				}
				else
				{
					// this resets the starting node value when we go back to a non paged scenario...
					startingDisplayNode = 0;
				}

				// generate the paged IEnumerable of those items...
				for (int iLoop = startingDisplayNode; iLoop < lastItemIndex; iLoop++)
				{
					object item = list[iLoop];

					if (IsValidAFObject(item))
					{
						// we want to count.. and skip..
						if (!AFOperations.ShowExcludedAttributes && item is AFAttribute && (item as AFAttribute).IsExcluded)
						{
							if (lastItemIndex < list.Count)
								lastItemIndex++;
						}
						else if (this.AFTreeView != null)
						{
							this.AFTreeView.Create(this, item);
						}
						else
						{
							this.AFTreeView.Create(null, item);
						}
					}
				}

				// ok, now go look for  the indication that we need to add subsequent page...
				if (list.Count > (startingDisplayNode + count))
				{
					CollectionPagingNode newNode = new CollectionPagingNode(false);
					AFTreeView.Create(this, newNode);
					isPaged = true;
				}
			}
		}

		/// <summary>
		/// Perform node clear
		/// </summary>
		protected override void InternalClear()
		{
			if (_collectionChangedEventHandler != null)
			{
				IAFChangedEvent changedObj = AFHelper.GetOwningObject(mAFObject) as IAFChangedEvent;
				if (changedObj != null)
				{
					changedObj.Changed -= _collectionChangedEventHandler;
				}

				_collectionChangedEventHandler = null;
			}

			base.InternalClear();
		}

		/// <summary>
		/// Perform node redraw
		/// </summary>
		override internal void Redraw()
		{
			// A node that was emptied but never loaded gets its placeholder back when items
			// appear, so it can be expanded again.
			if (!IsLoaded && Nodes.Count == 0 && AFValid(AFList) && AFList.Count > 0)
			{
				Nodes.Add(new DummyNode());
			}

			base.Redraw();
		}  // end: redraw

		/// <summary>
		/// Does the AF list handle the given object
		/// </summary>
		internal override bool Contains(object afobject)
		{
			IAFList list = mAFObject as IAFList;
			return AFValid(list) && list.Contains(afobject);
		}  // end: contains

		/// <summary>
		/// Return paging list
		/// </summary>
		internal override IAFList GetPageList()
		{
			return mAFObject as IAFList;
		}  // end: get page list

		/// <summary>
		/// Handle AF collection change event
		/// </summary>
		protected void OnCollectionChangedEvent(object sender, AFChangedEventArgs e)
		{
			try
			{
				AFTreeView treeview = AFTreeView;
				if (treeview == null)
					return;

				// Change events can arrive off the UI thread. They are sent to the tree view's
				// thread before any node is touched, because Windows Forms controls may only be
				// changed on the thread that created them.
				if (treeview.InvokeRequired)
				{
					ChangedDelegate d = OnCollectionChangedEvent;
					treeview.Invoke(d, new object[] { sender, e });
				}
				else
				{
					OnCollectionChanged(sender, e);
				}
			}
			catch (Exception)
			{
			}
		}  // end: on collection changed event

		/// <summary>
		/// Handle AF collection change event
		/// </summary>
		protected void OnCollectionChanged(object sender, AFChangedEventArgs e)
		{
			try
			{
				if ((AFTreeView != null) && e.IsSubObjectEvent)
				{
					// The event applies when the member identity is unknown or matches, or for
					// pairs where the event reports the child type: an enumeration inside an
					// enumeration set, a table under a table connection, or event frames under an
					// element collection.
					if (_collectionMemberIdentity == AFIdentity.Unknown || e.Identity == _collectionMemberIdentity ||
					   (e.Identity == AFIdentity.EnumerationValue && _collectionMemberIdentity == AFIdentity.EnumerationSet) ||
					   (e.Identity == AFIdentity.Table && _collectionMemberIdentity == AFIdentity.TableConnection) ||
					   (_collectionMemberIdentity == AFIdentity.Element && e.Identity == AFIdentity.EventFrame))
					{
						// added
						if (e.Action == AFChangeAction.SubObjectAdd)
						{
							// A grouped collection's parent decides the grouping, so an addition
							// refreshes the parent to regroup. Search parents are left alone.
							if (this is AFTreeNodeArrangedCollection)
							{
								if (Parent != null && !(Parent is AFTreeNodeEventFrameSearch) && !(Parent is AFTreeNodeTransferSearch))
								{
									AFTreeNode parentNode = Parent as AFTreeNode;
									if (parentNode != null)
									{
										AFTreeView.AddRefreshNode(parentNode);
									}
								}
							}

							// For a database the top-level items arrive with an empty parent ID.
							if ((AFObject is AFDatabase && Guid.Equals(e.ParentID, System.Guid.Empty)) || Guid.Equals(e.ParentID, AFHelper.GetID(AFObject)))
							{
								AFTreeView.AddRefreshNode(this);
							}
						}

						// deleted
						else if (e.Action == AFChangeAction.Delete)
						{
							AFTreeNode removedNodeParent = null;
							bool nodeWasRemoved = false;

							// For enumeration sets and enumerations the node is found by GUID
							// under its reported parent, or under this node when that parent is
							// not found. For other types the deleted node is found by ID under
							// this node.
							if (e.Identity != AFIdentity.EnumerationSet && e.Identity != AFIdentity.EnumerationValue)
							{
								AFTreeNode removedNode = AFTreeView.FindNode(e.ID, this, null, null, true);

								if (removedNode != null)
								{
									if (removedNode.Parent != null)
									{
										removedNodeParent = removedNode.Parent as AFTreeNode;
									}
									nodeWasRemoved = true;
									removedNode.Clear();
									removedNode.Remove();
									AFTreeView.AddRedrawNode(this);
								}
							}
							else
							{
								// SEARCH NODE
								AFTreeNode parentNode = null;

								if (Guid.Equals(e.ParentID, System.Guid.Empty) == false)
								{
									parentNode = AFTreeView.FindNode(e.ParentID, this, null, null, true);
								}

								if (parentNode == null)
								{
									parentNode = this;
								}

								if (parentNode != null)
								{
									AFTreeNode removedNode = AFTreeView.FindNodeGuid(e.ID, parentNode, true, e.Identity);

									if (removedNode != null)
									{
										if (removedNode.Parent != null)
										{
											removedNodeParent = removedNode.Parent as AFTreeNode;
										}

										nodeWasRemoved = true;
										AFTreeView.AddRedrawNode(parentNode);
										removedNode.Clear();
										removedNode.Remove();
									}
								}
							}

							// If the deleted item had no node, the whole collection is refreshed
							// so the display matches the server.
							if (!nodeWasRemoved)
							{
								AFTreeView.AddRefreshNode(this);
							}
							else
							{
								// A grouping node left with no children is regrouped through its
								// own parent, or removed when it has no tree-node parent.
								if (removedNodeParent != null && removedNodeParent is AFTreeNodeArrangedCollection)
								{
									if (removedNodeParent.Nodes != null && removedNodeParent.Nodes.Count == 0)
									{
										AFTreeNode removedNodeParentParent = removedNodeParent.Parent as AFTreeNode;
										if (removedNodeParentParent != null)
										{
											AFTreeView.AddRefreshNode(removedNodeParentParent);
										}
										else
										{
											removedNodeParent.Clear();
											removedNodeParent.Remove();
										}
									}
								}
							}
						}

						// changed, checkedin
						else if (e.Action == AFChangeAction.Change || e.Action == AFChangeAction.SubObjectChange || e.Action == AFChangeAction.CheckOut)
						{
							// PI-48907: Update and refresh the selected node but also update the node that was renamed, if different
							Object selectedObject = null;
							AFTreeNode selectedNode = null;

							// An empty ID means no specific item can be found, so the whole
							// collection is refreshed.
							if (e.ID == System.Guid.Empty)
							{
								AFTreeView.AddRefreshNode(this);
							}
							else
							{
								AFTreeView.AddRedrawNode(this);

								selectedNode = AFTreeView.FindNodeGuid(e.ID, this, true);
								selectedObject = (selectedNode != null) ? selectedNode.AFObject : null;
							}

							if (selectedObject != null && selectedNode != null)
							{
								Object selectedTreeNodeAFObject = null;

								if (AFTreeView.SelectedNode != null)
								{
									selectedTreeNodeAFObject = (AFTreeView.SelectedNode as AFTreeNode)?.AFObject;
								}

								// PI-43112 - 7980 - make sure to only redraw the other node when the other
								// node is not selected
								if (!AFTreeView.BeforeSelectInEffect)
								{
									if (Object.Equals(selectedTreeNodeAFObject, selectedObject))
									{
										AFTreeView.NextObjectToShow = selectedObject;
									}

									AFTreeView.AddRedrawNode(selectedNode);
								}
							}

						}

						return;
					}
				}

				// A refresh event is used only when its sender is the object that owns this list.
				// Refreshes from other objects are ignored.
				if (e.Action == AFChangeAction.Refresh && AFTreeView != null)
				{
					AFTreeNode node = this;
					if (node != null)
					{
						IAFList list = (node.AFObject as IAFList);
						if (AFValid(list) && Object.Equals(sender, list.Parent))
						{
							AFTreeView.AddRefreshNode(this);
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}  // end: on collection changed

		#endregion

		#region Fields

		/// <summary>
		/// The change delegate
		/// </summary>
		EventHandler<AFChangedEventArgs> _collectionChangedEventHandler = null;

		/// <summary>
		/// The identity of the member objects of the collection
		/// </summary>
		AFIdentity _collectionMemberIdentity = AFIdentity.Unknown;

		#endregion
	} // end: class

} // OSIsoft.AF.UI
