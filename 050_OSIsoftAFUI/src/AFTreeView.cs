using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A hierarchical representation of an AF "Tree"
    /// </summary>
    public abstract class AFTreeNode : TreeNode
    {
        /// <summary>
        /// Internal method to get the node TreeNodeCollection based on node/treeview argument
        /// </summary>
        internal static TreeNodeCollection GetNodes(TreeView tree, TreeNode node)
        {
            // A parent node is used in preference to the tree, so the tree's own collection is
            // returned only for a top-level node.
            if (node != null)
                return node.Nodes;

            if (tree != null)
                return tree.Nodes;

            return null;
        }

        /// <summary>
        /// The AF object associated with this tree node
        /// </summary>
        protected Object mAFObject;

        /// <summary>
        /// The context for the AF object. A context is optional and is typically used as
        /// an ElementTemplate by AFElements, AFElementAttributes, and AFEventFrames
        /// </summary>
        protected Object mAFcontext;

        /// <summary>
        /// Internal method to set the filter after the node is created.
        /// </summary>
        internal void SetAFFilter(Object filter)
        {
            mAFfilter = filter;
        }

        /// <summary>
        /// The node's internal loaded state
        /// </summary>
        protected bool loaded = false;
        /// <summary>
        /// Used to determine whether the node's children are being displayed in "pages". The state information
        /// is lost if the node is cleared and reloaded. Page information is used to determine when the node
        /// should update the list of children when Reload is called
        /// </summary>
        protected bool isPaged = false;

        /// <summary>
        /// Used internally to define the Identity of this object. Should not be defined for the base class,
        /// but is useful for derived internal classes.
        /// </summary>
        protected AFIdentity mIdentity;

        /// <summary>
        /// When true, ChangedHandled is given the chance to handle a change notification before OnChanged processes it.
        /// </summary>
        protected bool mTestForChangedHandled;

        /// <summary>
        /// Loads the children of this node.
        /// </summary>
        protected abstract void InternalLoad();

        /// <summary>
        /// Get the AF object associated with this tree node
        /// </summary>
        /// <remarks>Note: There is no guarantee that the AF object is valid. For instance, an AF IdentificationPlugIn can reject selected items</remarks>
        /// <param name="node">The node in question</param>
        /// <returns>The AF object associated with this tree node</returns>
        public static Object GetAFObject(TreeNode node)
        {
            if (node != null)
            {
                AFTreeNode anode = node as AFTreeNode;
                if (anode != null)
                    return anode.AFObject;
            }
            return null;
        }

        /// <summary>
        /// Get the Context for the AF object associated with this tree node (i.e. ElementTemplate)
        /// </summary>
        /// <param name="node">The node in question</param>
        /// <returns>The Context for the AF object associated with this tree node (i.e. ElementTemplate)</returns>
        public static Object GetAFContext(TreeNode node)
        {
            if (node != null)
            {
                AFTreeNode anode = node as AFTreeNode;
                if (anode != null)
                    return anode.AFContext;
            }
            return null;
        }
        /// <summary>
        /// Get the filter for the AF object associated with this tree node (i.e. if the node was created because of a search operations)
        /// </summary>
        /// <param name="node">The node in question</param>
        /// <returns>The filter for the AF object associated with this tree node</returns>
        public static Object GetAFFilter(TreeNode node)
        {
            if (node != null)
            {
                AFTreeNode anode = node as AFTreeNode;
                if (anode != null)
                    return anode.AFFilter;
            }
            return null;
        }


        protected int startingDisplayNode = 0;

        internal ToolStripMenuItem afmenuItemSort = null;
        internal ToolStripMenuItem afmenuItemSortByName = null;
        internal ToolStripMenuItem afmenuItemSortByEndTime = null;
        internal ToolStripMenuItem afmenuItemSortByStartTime = null;
        internal ToolStripMenuItem afmenuItemSortByTemplateInheritance = null;
        internal ToolStripMenuItem afmenuItemSortByCategory = null;
        internal ToolStripMenuItem afmenuItemSortByTemplateReferences = null;
        internal ToolStripMenuItem afmenuItemSortByUnsorted = null;

        internal static bool IsCompatibleElementTemplate(AFElementTemplate template1, AFElementTemplate template2)
        {
            if (!AFHelper.AFValid(template1) || !AFHelper.AFValid(template2))
                return false;

            // Element and model templates count as compatible with each other. Any other pair is
            // compatible only when the instance types are equal.
            if (Object.Equals(template1.InstanceType, template2.InstanceType))
                return true;

            if ((template1.InstanceType == typeof(AFElement)) && (template2.InstanceType == typeof(AFModel)))
                return true;

            if ((template1.InstanceType == typeof(AFModel)) && (template2.InstanceType == typeof(AFElement)))
                return true;

            return false;
        }

        /// <summary>
        /// Constructor. Note that this method is for internal use only.
        /// </summary>
        public AFTreeNode(AFTreeView treeview, TreeNode parentNode, Object obj, Object context, Object filter)
        {
            mIdentity = AFHelper.GetIdentity(obj);
            // List nodes take the plural identity of their item type when one exists, so that
            // images and handling follow what the list actually holds.
            if ((mIdentity == AFIdentity.TemplateList) || (mIdentity == AFIdentity.ElementTemplates))
            {
                // Get more specific identity of the object.
                IAFList list = obj as IAFList;
                if (list != null)
                {
                    AFIdentity plural = AFHelper.GetPluralIdentity(list.ItemIdentity);
                    if (plural != AFIdentity.Invalid)
                        mIdentity = plural;
                }
            }

            mAFObject = obj;
            mAFcontext = context;
            mAFfilter = filter;

            UpdateImage(treeview, parentNode);
        }

        /// <summary>
        /// Update the tree node image according to the underlying AF object.
        /// </summary>
        /// <param name="parentNode">The parentnode of the node being updated.</param>
        protected void UpdateImage(AFTreeView treeView, TreeNode parentNode)
        {
            try
            {
                if (treeView != null)
                {
                    if (treeView.ImageList == null)
                        treeView.CreateDefaultImageList();

                    if (treeView.ShowStateInImage)
                    {
                        if (parentNode is AFTreeNode)
                        {
                            if (this is AFTreeNodeArrangedCollection)
                            {
                                // mAFcontext is cast to AFIdentity here, so an arranged-collection
                                // node must be built with an AFIdentity as its context.
                                int imageIndex = AFImageList.ImageIndex((AFIdentity)mAFcontext);
                                this.ImageKey = AFImageList.InternalGetStateImageKey(treeView.ImageList, mAFObject, ((AFTreeNode)(parentNode)).AFObject, imageIndex, AFImageState.Folder);
                            }
                            else
                            {
                                this.ImageKey = AFImageList.GetStateImageKey(treeView.ImageList, mAFObject, ((AFTreeNode)(parentNode)).AFObject);
                            }
                        }
                        else
                        {
                            this.ImageKey = AFImageList.GetStateImageKey(treeView.ImageList, mAFObject, null);
                        }
                    }
                    else
                    {
                        this.ImageKey = AFImageList.GetStatelessImageKey(treeView.ImageList, mAFObject);
                    }

                    // The selected image matches the normal image, so selecting a node does not
                    // change its icon.
                    this.SelectedImageKey = this.ImageKey;
                }
            }
            catch (Exception)
            {
                // ignore - run without images
            }
        }


        /// <summary>
        /// The PageSize used to display the data when this node is expanded has changed. Determine if we need to reorganize the children.
        /// </summary>
        protected bool MaximumTreeBranchPageSizeChanged()
        {
            if ((Nodes != null) && (Nodes.Count > 0))
            {
                int totalNodeCount = Nodes.Count;
                // Paging nodes at either end of the list are left out, so that only real children
                // are compared with the page size. For example, 102 nodes with paging nodes at
                // both ends give 100 children.
                if (Nodes[0] is AFTreeNodeCollectionPaging)
                    totalNodeCount--; // This is a paging node
                // The count must be above 1 before the trailing node is discounted, so a lone
                // paging node that was already counted at index 0 is not subtracted twice.
                if ((totalNodeCount > 1) && (Nodes[Nodes.Count - 1] is AFTreeNodeCollectionPaging))
                    totalNodeCount--; // This is a paging node
                // Any count that differs from the current page size is taken as a page size
                // change, including a short last page.
                if (totalNodeCount != UserSettings.MaximumTreeBranchPageSize)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Path separator used in calculating AFPath
        /// </summary>
        protected virtual string PathSeparator
        {
            get { return "\\"; }
        }

        internal virtual void UpdateAFObject(Object afobject)
        {
            mAFObject = afobject;
         }

        /// <summary>
        /// The node PATH based on the underlying AF object.
        /// </summary>
        public virtual string AFPath
        {
            get
            {
                string parentPath = String.Empty;
                // A top-level node reports the view's AFRootPath when one is set, instead of a
                // path built from its own text.
                if ((this.Parent == null) && (this.AFTreeView != null) && !String.IsNullOrEmpty(this.AFTreeView.AFRootPath))
                {
                    return this.AFTreeView.AFRootPath;
                }
                
                if (this.Parent is AFTreeNode)
                {
                    parentPath = ((AFTreeNode)(this.Parent)).AFPath;
                }
                else if (this.Parent != null)
                {
                    parentPath = this.Parent.FullPath;
                }
                else
                {
                    parentPath = String.Empty;
                }

                // When there is no parent path, the node's own Text is the whole path.
                if (String.IsNullOrEmpty(parentPath))
                    return this.Text;

                // No second separator is added when the parent path already ends with one, for
                // example a root path that ends in a backslash.
                if (parentPath.EndsWith(this.PathSeparator, StringComparison.CurrentCulture))
                    return parentPath + this.Text;

                return parentPath + this.PathSeparator + this.Text;
            }
        }

        /// <summary>
        /// Returns the underlying AF object
        /// </summary>
        public object AFObject { get { return mAFObject; } }

        /// <summary>
        /// Returns the context under which the AF object is bound. For instance, AFObject is commonly returned from
        /// a search function and the AFContext might be an element template
        /// </summary>
        public object AFContext
        {
            get
            {
                // A node with no context of its own falls back to the view's root context.
                if ((mAFcontext == null) && (this.AFTreeView != null))
                    return this.AFTreeView.AFRootContext;
                return mAFcontext;
            }
            set { this.mAFcontext = value; }
        }

        /// <summary>
        /// Returns the filter for the underlying AF object. For instance, AFObject is commonly returned from
        /// a search function and the mAFfilter would be an AF search
        /// </summary>
        public object AFFilter { get { return mAFfilter; } }

        /// <summary>
        /// The filter used to create this node.
        /// </summary>
        protected object mAFfilter;
        
        /// <summary>
        /// Returns the underlying AF object of the parent node, or null if the parent is not an AF tree node.
        /// </summary>
        public object AFParent
        {
            get
            {
                if (this.Parent != null)
                {
                    if (this.Parent is AFTreeNode)
                    {
                        return ((AFTreeNode)(this.Parent)).AFObject;
                    }
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the identity of the underlying AF object
        /// </summary>
        public AFIdentity Identity { get { return mIdentity; } }

        /// <summary>
        /// Internal method to release references to AF objects underlying this node
        /// </summary>
        protected virtual void InternalClear()
        {
            TreeView treeView = this.TreeView;
            if (treeView != null)
            {
                // When a top-level node is cleared and the tree has exactly two root nodes with
                // the first one expanded, root lines are turned off.
                if ((this.Parent == null) && (treeView.ShowRootLines) && (treeView.Nodes.Count == 2) && (treeView.Nodes[0].IsExpanded))
                    treeView.ShowRootLines = false;
            }

            // Clearing drops the paging state. The next load starts at the first page and decides
            // again whether to page.
            isPaged = false;
            startingDisplayNode = 0;
        }

        internal virtual bool Contains(object afobject)
        {
            return false;
        }


        internal bool IsPaged
        {
            get { return isPaged; }
        }

        internal virtual IAFList GetPageList()
        {
            return null;
        }

        /// <summary>
        /// Show the user a dialog requesting the user value to be used as the starting index to display nodes to display on this branch
        /// </summary>
        internal virtual void SelectPage()
        {
            IAFList pageList = this.GetPageList();
            if (!AFValid(pageList))
                return;

            int pageSize = UserSettings.MaximumTreeBranchPageSize;

            // Paging is offered only when the list is larger than one page and the branch has
            // already been expanded past one page.
            if (pageList.Count <= pageSize) // No reason to page
                return;

            if (Nodes == null) // Should not be the case
                return;

            if (Nodes.Count <= pageSize) // Haven't expanded
                return;

            if (AFValid(pageList) && (pageList.Count > 0))
            {
                int startingIndex = this.startingDisplayNode;
                // When a full page would run past the end, the suggested start is moved to the
                // last index. The dialog then gets a value that is still inside the list.
                if (startingIndex + pageSize >= pageList.Count)
                    startingIndex = pageList.Count - 1; // Don't start displaying after the "last page" index

                startingIndex = AFGridViewPageRow.GetStartingIndexDlg(this.AFTreeView, startingIndex, pageSize, pageList.Count);
                if (startingIndex >= 0)
                {
                    // The index chosen in the dialog is clamped to a whole page. For example, with
                    // 250 items and a page size of 100, 230 becomes 150, and any value below 100
                    // becomes 0.
                    this.startingDisplayNode = AdjustStartingIndex(startingIndex, pageList.Count, pageSize);
                    DisplayPage();
                }
            }
        }

        /// <summary>
        /// Internal method used to display a "next" page for a node that has more items available than the
        /// specified UserSettings.MaximumTreeBranchPageSize. When the value of the UserSettings.MaximumTreeBranchPageSize
        /// parameter changes, this method also gets called.
        /// </summary>
        /// <param name="showPreviousPage">True if we're displaying the previous page, false if the next page</param>
        internal virtual void ShowNewPage(bool showPreviousPage)
        {
            IAFList pageList = this.GetPageList();
            if (!AFValid(pageList))
                return;

            int pageSize = UserSettings.MaximumTreeBranchPageSize;

            if (pageList.Count > pageSize)
            {
                if (showPreviousPage)
                {
                    // Show previous page
                    if (this.startingDisplayNode < pageSize)
                    {
                        this.startingDisplayNode = 0;
                    }
                    else
                    {
                        this.startingDisplayNode -= pageSize;
                    }
                }
                else
                {
                    // Show next page
                    if (this.startingDisplayNode + pageSize > pageList.Count - pageSize)
                        this.startingDisplayNode = pageList.Count - pageSize;
                    else
                        this.startingDisplayNode += pageSize;
                }
                DisplayPage();
            }
            else
            {
                // Its possible that an item was just deleted while this node had paging and
                // still exceeded the new pagesize of UserSettings.MaximumTreeBranchPageSize
                if (MaximumTreeBranchPageSizeChanged())
                {
                    this.startingDisplayNode = 0;
                    DisplayPage();
                }
            }
        }

        /// <summary>
        /// Internal method when page items. It is used to display a page that contains the given AF object.
        /// </summary>
        /// <param name="afobject">The AF object that the user requested be displayed</param>
        internal virtual void ShowPageContaining(object afobject)
        {
            ShowPageContaining(afobject, (IAFList)null);
        }

        internal virtual void ShowPageContaining(object afobject, IAFList list)
        {
            if (!this.isPaged) // Not paging, don't adjust
                return;

            if (list == null)
                list = this.GetPageList();

            if (!AFValid(list)) // Hopefully shouldn't ever happen, because we're not paging
                return;

            int indexOfObject = list.IndexOf(afobject);

            int pageSize = UserSettings.MaximumTreeBranchPageSize;

            if (indexOfObject >= 0)
            {
                if ((indexOfObject < this.startingDisplayNode) || (indexOfObject >= this.startingDisplayNode + pageSize))
                {
                    // The start is rounded down to a page boundary. For example, index 237 with a
                    // page size of 100 gives 200.
                    this.startingDisplayNode = (indexOfObject / pageSize) * pageSize; // Get the first item on the page that contains

                    // When the page would be short, it is moved back so a full page ends on the
                    // last item. For example, with 250 items a start of 200 becomes 150. A list
                    // shorter than one page is clamped to 0.
                    if ((list.Count - this.startingDisplayNode) < pageSize)
                    {
                        this.startingDisplayNode = list.Count - pageSize;
                        if (this.startingDisplayNode < 0)
                            this.startingDisplayNode = 0;
                    }

                    DisplayPage();
                    return;
                }
            }

            // Its possible that an item was just deleted while this node had paging and
            // still exceeded the new pagesize of UserSettings.MaximumTreeBranchPageSize
            if (MaximumTreeBranchPageSizeChanged())
            {
                this.startingDisplayNode = 0;
                DisplayPage();
            }
        }

        /// <summary>
        /// Internal method to verify starting index for page display is ok for the provided settings
        /// </summary>
        protected int AdjustStartingIndex(int startingIndex, int totalCount, int pageSize)
        {
            // A zero or negative count or page size gives 0, so the page arithmetic below never
            // works with an empty range.
            if ((totalCount <= 0) || (pageSize <= 0))
                return 0;

            if (startingIndex < 0)
                return 0;

            if (totalCount > pageSize)
            {
                // Any start within the first page snaps to 0, and any start past the last full
                // page snaps to totalCount - pageSize. A list that fits on one page always starts
                // at 0.
                if (startingIndex < pageSize)
                    startingIndex = 0;
                else if (startingIndex > (totalCount - pageSize))
                    startingIndex = totalCount - pageSize;
            }
            else
            {
                startingIndex = 0;
            }

            return startingIndex;
        }

        internal AFTreeView AFTreeView
        {
            get { return TreeView as AFTreeView; }
        }

        internal void DisplayPage()
        {
            if (this.TreeView != null)
            {
                // A page is shown by reloading the children from startingDisplayNode, then
                // expanding the node and selecting it, so the new page is visible.
                Reload();
                Expand();
                ((AFTreeView)(this.TreeView)).SelectNode(this);
            }
        }

        /// <summary>
        /// Returns whether the node is currently "loaded"
        /// </summary>
        internal bool IsLoaded
        {
            get { return loaded; }
            set { loaded = value; }
        }

        /// <summary>
        /// Page information is used to determine when the node
        /// should update the list of children. This property specifies the beginning node
        /// that should be displayed
        /// </summary>
        internal int StartingDisplayIndex
        {
            get { return startingDisplayNode; }
            set { startingDisplayNode = value; }
        }

        internal bool ValidChildrenNodesExist()
        {
            if (Nodes.Count <= 0)
                return false;

            if (Nodes.Count > 1)
                return true;

            // A single DummyNode is only a placeholder for children that have not been loaded, so
            // it does not count as a real child.
            return !(Nodes[0] is DummyNode);
        }

        internal bool OnlyPageNodesExist()
        {
            // An empty collection returns false, so a node with no children is not counted as
            // showing only paging nodes.
            if (Nodes.Count <= 0)
                return false;

            foreach (TreeNode node in Nodes)
            {
                if (!(node is AFTreeNodeCollectionPaging))
                    return false;
            }
            return true;
        }

        #region Delegates
        private delegate void RedrawDelegate();
        private delegate void ReloadDelegate();
        private delegate void LoadDelegate();
        private delegate void ClearDelegate();
        private delegate void RemoveDelegate();
        protected delegate void ChangedDelegate(Object sender, AFChangedEventArgs e);
        #endregion

        internal void Load()
        {
            try
            {
                TreeView aftree = this.TreeView;
                if (aftree == null)
                    return;

                // Tree changes must run on the UI thread, so a call from another thread is sent to
                // it with a blocking Invoke.
                if (aftree.InvokeRequired)
                {
                    LoadDelegate args = new LoadDelegate(this.Load);
                    aftree.Invoke(args);
                }
                else
                {
                    // Load does nothing once the node is loaded. Reload clears the flag so that
                    // the load actually runs again.
                    if (!loaded)
                    {
                        try
                        {
                            if (aftree != null)
                                aftree.BeginUpdate();
                            // The existing children, including any dummy placeholder, are removed
                            // before InternalLoad adds the real ones.
                            Nodes.Clear();
                            InternalLoad();
                            this.IsLoaded = true;
                        }
                        finally
                        {
                            if (aftree != null)
                                aftree.EndUpdate();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        internal void Reload()
        {
            try
            {
                TreeView aftree = this.TreeView;
                if (aftree == null)
                    return;

                if (aftree.InvokeRequired)
                {
                    ReloadDelegate args = new ReloadDelegate(this.Reload);
                    aftree.Invoke(args);
                }
                else
                {
                    if (aftree != null)
                    {
                        try
                        {
                            aftree.BeginUpdate();
                            // The node is collapsed and marked unloaded before the children are
                            // cleared. Each AF child is cleared first so its change handler is
                            // detached before the nodes are dropped.
                            this.Collapse();
                            this.IsLoaded = false;
                            foreach (TreeNode node in this.Nodes)
                            {
                                AFTreeNode afnode = node as AFTreeNode;
                                if (afnode != null)
                                    afnode.Clear();
                            }
                            Nodes.Clear();
                            this.Redraw();
                            this.Load();
                        }
                        finally
                        {
                            aftree.EndUpdate();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        internal virtual void Redraw()
        {
            try
            {
                TreeView aftree = this.TreeView;
                if (aftree == null)
                    return;

                if (aftree.InvokeRequired)
                {
                    RedrawDelegate args = new RedrawDelegate(this.Redraw);
                    aftree.Invoke(args);
                }
                else
                {
                    AFTreeView afTreeView = this.AFTreeView;
                    if (afTreeView != null)
                    {
                        if (afTreeView.ShowStateInImage)
                        {
                            if (this is AFTreeNodeArrangedCollection)
                            {
                                int imageIndex = AFImageList.ImageIndex((AFIdentity)mAFcontext);
                                this.ImageKey = AFImageList.InternalGetStateImageKey(afTreeView.ImageList, mAFObject, null, imageIndex, AFImageState.Folder);
                            }
                            else if (this is AFTreeNodeElementTemplates)
                            {
                                int imageIndex = AFImageList.ImageIndex(AFHelper.GetPluralTemplateTypeIdentity(this.AFFilter as Type));
                                Object ancestor = null;
                                if (AFParent is AFTreeNode)
                                    ancestor = ((AFTreeNode)AFParent).AFObject;
                                else
                                    ancestor = this.AFObject;
                                this.ImageKey = AFImageList.InternalGetStateImageKey(afTreeView.ImageList, mAFObject, ancestor, imageIndex, AFImageState.None);
                                this.SelectedImageKey = this.ImageKey;
                            }
                            else
                            {
                                this.ImageKey = AFImageList.GetStateImageKey(afTreeView.ImageList, mAFObject, AFParent);
                            }
                        }
                        else
                        {
                            this.ImageKey = AFImageList.GetStatelessImageKey(afTreeView.ImageList, mAFObject);
                        }
                        SelectedImageKey = ImageKey;
                    }

                    IAFNamedObject iafnamed = mAFObject as IAFNamedObject;
                    if (iafnamed != null)
                    {
                        Text = iafnamed.Name;
                        try
                        {
                            // Only tooltips that are already set are refreshed, because the path
                            // may have changed along with the name.
                            if (!String.IsNullOrEmpty(ToolTipText))
                                ToolTipText = AFPath;

                            // The tree structure may have changed, so the descendant tool tips need to be updated.
                            ResetToolTips(Nodes);
                        }
                        catch (Exception)
                        {
                            // Ignore error communicating with the server
                        }
                    }

                    bool searchFailed = false;
                    // The dummy placeholder is removed only when the child check reports no
                    // children and also sets searchFailed.
                    if ((this.Nodes != null) && (this.Nodes.Count == 1) && (this.Nodes[0] is DummyNode) &&
                        (!AFGridViewBase.AFObjectHasChildren(this.AFObject, ref searchFailed) && searchFailed))
                        this.Nodes.Clear();  // There was a dummy node, and we now know they aren't children nodes, so clear existing dummy node
                }
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        internal void Clear()
        {
            try
            {
                TreeView aftree = this.TreeView;
                if (aftree == null)
                    return;

                if (aftree.InvokeRequired)
                {
                    ClearDelegate args = new ClearDelegate(this.Clear);
                    aftree.Invoke(args);
                }
                else
                {
                    try
                    {
                        if (aftree != null)
                            aftree.BeginUpdate();
                        InternalClear();
                        // Clearing runs through the whole subtree so that every descendant
                        // detaches its handlers and resets its paging.
                        foreach (TreeNode node in this.Nodes)
                        {
                            AFTreeNode afnode = node as AFTreeNode;
                            if (afnode != null)
                                afnode.Clear();
                        }
                    }
                    finally
                    {
                        if (aftree != null)
                            aftree.EndUpdate();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Remove the node from the tree.
        /// </summary>
        public new void Remove()
        {
            try
            {
                TreeView aftree = this.TreeView;
                if (aftree == null)
                    return;

                if (aftree.InvokeRequired)
                {
                    RemoveDelegate args = new RemoveDelegate(this.Remove);
                    aftree.Invoke(args);
                }
                else
                {
                    try
                    {
                        if (aftree != null)
                            aftree.BeginUpdate();
                        base.Remove();
                    }
                    finally
                    {
                        if (aftree != null)
                            aftree.EndUpdate();
                    }
                }
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        /// <summary>
        /// Receives a notification that a AF object has changed state and properly update the node to reflect the new state.
        /// </summary>
        /// <param name="sender">The object raising the event (expected to be the mAFObject)</param>
        /// <param name="e">Information about the event</param>
        protected void OnChangedEvent(Object sender, AFChangedEventArgs e)
        {
            try
            {
                AFTreeView treeview = this.AFTreeView;
                if (treeview == null)
                    return;

                if (treeview.InvokeRequired)
                {
                    ChangedDelegate args = new ChangedDelegate(this.OnChangedEvent);
                    treeview.Invoke(args, sender, e);
                }
                else
                {
                    OnChanged(sender, e);
                }
            }
            catch (Exception)
            {
                // ignore errors
            }
        }


        /// <summary>
        /// The OnChanged event occurs for a variety of reasons. Some OnChanged events were generated for
        /// data that isn't isn't displayed in the tree. In general, this only occurs if you are browsing via
        /// search. In these cases, we don't need to reload the tree, because it won't have changed visibly.
        /// In some cases, we need to the node (i.e. delete the object) or just manipulate the node (i.e. deleting
        /// a child of a search child)
        /// </summary>
        protected virtual bool ChangedHandled(object sender, AFChangedEventArgs e)
        {
            // Leave this routine blank. It is overridable by derived classes to handle event notifications and
            // avoid calling OnChanged thereafter.
            return false;
        }

        /// <summary>
        /// Receives a notification that a AF object has changed state and properly update the node to reflect the new state.
        /// </summary>
        /// <param name="sender">The object raising the event (expected to be the mAFObject)</param>
        /// <param name="e">Information about the event</param>
        protected void OnChanged(Object sender, AFChangedEventArgs e)
        {
            try
            {
                if (AFTreeView != null)
                {
                    if (mTestForChangedHandled)
                    {
                        // Derived nodes that set mTestForChangedHandled can consume the
                        // notification here, so changes to child objects do not force a redraw of
                        // this node.
                        if (ChangedHandled(sender, e)) // Keep this -- it is used to avoid redisplaying for child objects
                            return;
                    }

                    Guid guid = AFHelper.GetID(mAFObject);
                    if (AFTreeView.AllowNewEventFrameUpdate && (e.Identity == AFIdentity.EventFrame) && (e.Action == AFChangeAction.SubObjectAdd))
                    {
                        //Find the new EF and add it to the event and event frame search pending lists
                        AFEventFrame ef = e.FindObject(sender) as AFEventFrame;
                        if (ef != null)
                        {
                            this.AFTreeView.AddNewPendingObject(ef);
                        }

                        // Only the first event frame Add is queued as pending; the flag is cleared
                        // so later notifications do not add the same frame again until the view
                        // sets it back.
                        AFTreeView.AllowNewEventFrameUpdate = false;
                    }

                    // An update that isn't intended for this node
                    if (((e.ParentID != Guid.Empty) && (guid != e.ParentID)))
                    {
                        return;
                    }

                    bool normalSearch = (this.AFObject is AFSearchBase); // If this is a search node, we will not allow changes that go through the regular change processing

                    // Adding a template, composition, category or event frame beneath an element
                    // changes its child list, so a refresh is queued instead of a redraw.
                    if ((e.Action == AFChangeAction.SubObjectAdd) && (this.AFObject is AFBaseElement))
                    {
                        if ((e.Identity == AFIdentity.ElementTemplate) || 
                            (e.Identity == AFIdentity.AFElementComposition) ||
                            (e.Identity == AFIdentity.Category) ||
                            (e.Identity == AFIdentity.EventFrame))
                        {
                            AFTreeView.AddRefreshNode(this);
                            return;
                        }
                    }

                    if (e.Action == AFChangeAction.Delete)  // Contrary to most comments below, this is special case
                    {
                        if ((e.Identity == AFIdentity.ElementTemplate) || 
                            (e.Identity == AFIdentity.AFElementComposition) ||
                            (e.Identity == AFIdentity.Category))
                        {
                            bool foundlocally = false;
                            AFTreeNode remainingNode = AFTreeView.FindNodeGuid(e.ID, this, true, e.Identity);
                            if (remainingNode != null)
                            {
                                foundlocally = true;
                                // The parent redraw is queued before the child is cleared and
                                // removed, so the child's change handler is detached before the
                                // node leaves the tree.
                                AFTreeView.AddRedrawNode(this); // Redraw the parent node, then delete the removed item
                                remainingNode.Clear();
                                remainingNode.Remove();
                            }

                            // When the deleted item was shown under this node, or this node is a
                            // search, the local removal is enough. Otherwise a refresh is queued
                            // in the hope that the server shows the change.
                            if (foundlocally || normalSearch)  // We don't need to wait to update it in our server, our server dis displaying it
                                return;

                            AFTreeView.AddRefreshNode(this); // Refresh the node and hope the change will appear in the backup server
                            return;
                        }
                    }

                    if (e.Identity == AFIdentity.TransferSearch)
                    {
                        if ((e.Action == AFChangeAction.SubObjectAdd) || (e.Action == AFChangeAction.Delete))
                        {
                            if (this.AFObject is AFTransferSearch)
                            {
                                AFTreeNode deleteTransferNode = null;
                                AFTransferSearch transfersearch = this.AFObject as AFTransferSearch;

                                // Do we do anything (object isn't in the system - we might have been responsible for the deletion?)
                                if (transfersearch == null)
                                    return;

                                if (transfersearch.PISystem == null)
                                    return;

                                // Adds do not matter here; only deletions are handled
                                if (e.Action == AFChangeAction.SubObjectAdd)
                                {
                                    return;
                                }

                                if (!ValidChildrenNodesExist())      // No children to update
                                    return;

                                // The transfer is looked up first in the event, then on the
                                // server, then among the shown nodes, because by now it may
                                // already be gone from memory.
                                AFTransfer deleteTransfer = e.FindObject(sender) as AFTransfer;
                                if (deleteTransfer == null)
                                    deleteTransfer = AFTransfer.FindTransfer(transfersearch.PISystem, e.ID); // The attribute may have already removed it from memory


                                if (deleteTransfer == null)
                                {
                                    AFTreeNode thisevent = AFTreeView.FindNode(e.ID, this, null, null, true);
                                    if (thisevent != null)
                                    {
                                        deleteTransfer = thisevent.AFObject as AFTransfer;
                                        if (e.Action == AFChangeAction.Delete)
                                            deleteTransferNode = thisevent;
                                    }
                                }

                                if ((deleteTransfer != null) && (e.Action == AFChangeAction.Delete))
                                {
                                    // The deleted transfer is dropped from the cached results so a
                                    // later reload does not show it again.
                                    transfersearch.RemoveFromSearchResults(deleteTransfer);
                                }


                                if (e.Action != AFChangeAction.Delete)
                                    return;

                                // Find the node with the given transfer
                                if (deleteTransferNode == null)
                                    deleteTransferNode = AFTreeView.FindNode(e.ID, this, null, null, true);
                                if (deleteTransferNode != null)
                                {
                                    AFTreeView.AddRedrawNode(this); // Redraw the parent node, then delete the removed node
                                    deleteTransferNode.Clear();
                                    deleteTransferNode.Remove();
                                }

                                // Refresh a pending search node only when it no longer appears to have any children
                                if ((transfersearch.SearchResults != null) && (transfersearch.SearchResults.Count > 0) && (!OnlyPageNodesExist()))
                                    return;

                                // Only a pending search node is refreshed; other search nodes keep
                                // their current, now empty, display.
                                if ((this is AFTreeNodeTransferSearch) && (((AFTreeNodeTransferSearch)this).IsPendingNode))
                                    AFTreeView.AddRefreshNode(this);
                                return;
                            }
                        }
                    }

                    else if (e.Identity == AFIdentity.EventFrame)
                    {
                        if ((e.Action == AFChangeAction.SubObjectAdd) || (e.Action == AFChangeAction.Delete))
                        {
                            if ((this.AFObject is AFEventFrameSearch) || (this.AFObject is AFEventFrame))
                            {
                                // Only deletions are handled
                                if (e.Action != AFChangeAction.Delete)
                                    return;


                                if (!ValidChildrenNodesExist())      // Event hasn't been expanded -- no children to update
                                    return;

                                PISystem deletepisystem = AFHelper.GetPISystem(this.AFObject);

                                if (deletepisystem == null)   // No PI System = nothing to update
                                    return;


                                AFTreeNode deleteEFNode = null;
                                AFEventFrameSearch efsearch = this.AFObject as AFEventFrameSearch;
                                AFEventFrame deleteEventFrame = null;
                                // The search results are checked first, because they may still
                                // hold the frame by ID after the server has forgotten it. An
                                // indexer miss can throw, so the exception is swallowed.
                                if ((efsearch != null) && (efsearch.SearchResults != null) && (efsearch.SearchResults.Count > 0))
                                {
                                    try
                                    {
                                        deleteEventFrame = efsearch.SearchResults[e.ID] as AFEventFrame;
                                    }
                                    catch (Exception)
                                    {
                                        // ignore the exception - if the system doesn't have the id, it might throw
                                    }
                                }

                                if (deleteEventFrame == null)
                                    deleteEventFrame = e.FindObject(sender) as AFEventFrame;     // This would be the most efficient case (it may have already been removed).

                                if (deleteEventFrame == null)
                                    deleteEventFrame = AFEventFrame.FindEventFrame(deletepisystem, e.ID); // The attribute may have already removed it from memory

                                if (deleteEventFrame == null)
                                {
                                    AFTreeNode thisevent = AFTreeView.FindNode(e.ID, this, null, null, true);
                                    if (thisevent != null)
                                    {
                                        deleteEventFrame = thisevent.AFObject as AFEventFrame;
                                        if (e.Action == AFChangeAction.Delete)
                                            deleteEFNode = thisevent;
                                    }
                                }

                                if (deleteEventFrame != null)
                                {
                                    if (efsearch != null)
                                    {
                                        if (e.Action == AFChangeAction.Delete)
                                        {
                                            efsearch.RemoveFromSearchResults(deleteEventFrame);
                                        }
                                    }
                                }


                                if (e.Action != AFChangeAction.Delete)
                                    return;

                                // Find the node with the given event frame
                                if (deleteEFNode == null)
                                    deleteEFNode = AFTreeView.FindNode(e.ID, this, null, null, true);
                                if (deleteEFNode != null)
                                {
                                    AFTreeView.AddRedrawNode(this); // Redraw the parent node, then delete the removed node
                                    deleteEFNode.Clear();
                                    deleteEFNode.Remove();
                                }

                                // Refresh a pending search node only when it no longer appears to have any children
                                if ((efsearch == null) || ((efsearch.SearchResults != null) && (efsearch.SearchResults.Count > 0) && (!OnlyPageNodesExist())))
                                    return;

                                if ((this is AFTreeNodeEventFrameSearch) && (((AFTreeNodeEventFrameSearch)this).IsPendingNode))
                                    AFTreeView.AddRefreshNode(this);
                                return;
                            }
                        }
                    }

                    // A search inclusion always gets a full refresh; an exclusion refreshes only nodes that are not a search
                    if ((e.Action == AFChangeAction.Include) || (e.Action == AFChangeAction.Exclude))
                    {
                        // For a search node an Exclude is already reflected in its results, so
                        // only an Include queues a refresh.
                        if (!normalSearch || (e.Action == AFChangeAction.Include))
                            AFTreeView.AddRefreshNode(this);
                    }
                    else if (e.Action == AFChangeAction.Remove)
                    {
                        // Remove can be intended for a prior version of the object. Remove the node only if the object is deleted.
                        if (AFHelper.IsDeleted(this.AFObject))
                        {
                            this.Clear();
                            this.Remove();
                        }
                    }
                    else if ((e.Action == AFChangeAction.AddChild) || (e.Action == AFChangeAction.DeleteChild))
                    {
                        // A child added or deleted changes the parent's list, so the parent is
                        // refreshed instead of this node.
                        if (this.Parent is AFTreeNode)
                        {
                            AFTreeView.AddRefreshNode(this.Parent as AFTreeNode);
                        }
                        else if (this.Parent == null)
                        {
                            AFObject changedobject = e.FindObject(sender);
                            if (changedobject != null)
                            {
                                // Refresh the node referenced by the root.
                                if ((changedobject is IAFVersionable) && (e.Action == AFChangeAction.AddChild))
                                {
                                    IAFVersionable version = ((IAFVersionable)changedobject).ApplyQueryDate(AFTreeView.QueryDate);
                                    if (version != null)
                                        changedobject = version as AFObject;
                                }

                                // A root node has no parent to refresh, so the view is re-rooted
                                // on the changed object, using the version at the view's query
                                // date when a child was added.
                                AFTreeView.InternalSetAFRoot(changedobject, this.AFTreeView.AFContext, null);
                            }
                        }
                        else
                            AFTreeView.AddRefreshNode(this);
                    }
                    else if (e.Action != AFChangeAction.Connect)  // Connects are blank. Let's ignore those
                    {
                        // Connect notifications carry no data, so every other action only redraws
                        // the node.
                        AFTreeView.AddRedrawNode(this);
                    }
                }
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        /// <summary>
        /// Receives a notification that the server status has changed and properly update the node to reflect the new state.
        /// </summary>
        /// <param name="sender">The object raising the event (expected to be the mAFObject)</param>
        /// <param name="e">Information about the event</param>
        protected void OnConnectChanged(Object sender, EventArgs e)
        {
            // A change in connection state only changes how the node looks, so a redraw is queued
            // and the children are not reloaded.
            try
            {
                if (AFTreeView != null)
                {
                    AFTreeView.AddRedrawNode(this);
                }
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        /// <summary>
        /// Loop through each node whose state or ToolTipText may have changed (i.e. a change in Path or any descendant Paths)
        /// </summary>
        protected void ResetToolTips(TreeNodeCollection nodes)
        {
            if ((nodes != null) && (nodes.Count > 0))
            {
                try
                {
                    foreach (TreeNode childnode in nodes)
                    {
                        if (childnode != null)
                        {
                            // Descendant tooltips are rebuilt only when one is already set. A
                            // non-AF node has its tooltip cleared, because it has no AF path.
                            if (!String.IsNullOrEmpty(childnode.ToolTipText))
                            {
                                AFTreeNode afnode = childnode as AFTreeNode;
                                if (afnode != null)
                                    afnode.ToolTipText = afnode.AFPath;
                                else
                                    childnode.ToolTipText = String.Empty;
                            }

                            if ((childnode.Nodes != null) && (childnode.Nodes.Count > 0))
                            {
                                ResetToolTips(childnode.Nodes);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Ignore error communicating with the server
                }
            }
        }


        /// <summary>
        /// Access to the AF object AFValid methods
        /// </summary>
        protected bool IsValidAFObject(Object inObj)
        {
            // Unlike AFValid, this accepts only an AFObject that is not marked deleted.
            return ((inObj is AFObject) && (!((AFObject)inObj).IsDeleted));
        }

        /// <summary>
        /// Access to the AF object AFValid methods
        /// </summary>
        protected bool AFValid(Object inObj)
        {
            return AFHelper.AFValid(inObj);
        }

        /// <summary>
        /// Finds a child node containing the given AF object
        /// </summary>
        /// <param name="afobject">The AF Object</param>
        /// <returns>Returns the child node containing the AF Object</returns>
        protected AFTreeNode FindImmediateChild(object afobject)
        {
            if (afobject == null)
                return null;
            if (Nodes.Count <= 0)
                return null;

            AFTreeNode iafnode = null;
            for (int i = 0; i < Nodes.Count; i++)
            {
                AFTreeNode aftreenode = Nodes[i] as AFTreeNode;
                // The first match is returned, and matching uses Object.Equals on the bound
                // objects. Null or an empty child list gives null.
                if ((aftreenode != null) && (Object.Equals(afobject, aftreenode.AFObject)))
                {
                    iafnode = aftreenode;
                    break;
                }
            }

            return iafnode;
        }
    }

    /// <summary>
    /// A tree node bound to a single AF object. It follows the object's change notifications and shows its name.
    /// </summary>
    internal abstract class AFTreeNodeAFObject : AFTreeNode
    {
        private EventHandler<AFChangedEventArgs> changedEventHandler;

        internal AFTreeNodeAFObject(AFTreeView treeview, TreeNode parentNode, AFObject afobject, object context, object filter, bool addToTree)
            : base(treeview, parentNode, afobject, context, filter)
        {
            // Only objects that raise Changed are followed. The handler is kept so that
            // InternalClear can detach the same delegate.
            IAFChangedEvent iafChangedEvent = afobject as IAFChangedEvent;
            if (iafChangedEvent != null)
            {
                changedEventHandler = new EventHandler<AFChangedEventArgs>(OnChangedEvent);
                iafChangedEvent.Changed += changedEventHandler;
            }

            IAFNamedObject iafnamed = afobject as IAFNamedObject;
            if (iafnamed != null)
                Text = iafnamed.Name;

            if (addToTree)
            {
                // GetNodes adds the node under parentNode when one is given, and at the tree's
                // root otherwise. When both are null, nothing is added.
                TreeNodeCollection nodes = GetNodes(treeview, parentNode);
                if (nodes != null)
                    nodes.Add(this);
            }
        }

        /// <summary>
        /// Stops listening for changes of the underlying AF object
        /// </summary>
        protected override void InternalClear()
        {
            if (changedEventHandler != null)
            {
                IAFChangedEvent iafChangedEvent = mAFObject as IAFChangedEvent;
                if (iafChangedEvent != null)
                {
                    // Detaching the handler stops a cleared node from receiving change events and
                    // keeps the AF object from holding on to it. The handler is set to null so a
                    // second clear does nothing.
                    iafChangedEvent.Changed -= changedEventHandler;
                }
                changedEventHandler = null;
            }

            base.InternalClear();
        }
    }
}
