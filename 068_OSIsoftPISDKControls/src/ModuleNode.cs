using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;

using PISDKCommon;
using PISDK;
using PISDKDlg;
using PITimeServer;

namespace OSIsoft.PISDK.Controls
{
    /// <summary>
    /// Provides a tree node representation of a PI Module object for use in an IMDBTreeView.
    /// </summary>
    /// <seealso cref="IMDBTreeView"/>
    internal class ModuleNode : TvwNode
    {
        #region members

		/// <summary>
		/// delegate methods updateTreeView
		/// </summary>
		/// <remarks>
		/// delegate for updating the module nodes into the tree.
		/// This is used to allow a non-blocking attach to a server.
		/// </remarks>
		private delegate void updateTreeView(int lBnd, int uBnd, bool doBeginUpdate);

		/// <summary>
		/// delegate methods expandTreeView
		/// </summary>
		/// <remarks>
		/// delegate for the tree's computation threads.
		/// </remarks>
		private delegate void expandTreeView();

		/// <summary>
        /// The maximum number of nodes to load that will not spawn a thread.
        /// </summary>
        private const int NODEUPDCNT = 20;

        /// <summary>
        /// Used for better performance when deleting a large number of links.
        /// </summary>
        internal static ModuleCollection linkedMap;

        /// <summary>
        /// The thread used to complete the tree's node computations
        /// </summary>
        private Thread updateThread;

		/// <summary>
		/// Thread delegate: updateTreeView
		/// </summary>
		private updateTreeView updUI;

		/// <summary>
		/// Thread delegate: expandTreeView
		/// </summary>
		private expandTreeView expandUI;

        /// <summary>
        /// Array of booleans to indicate if a new menu item is disabled.
        /// </summary>
        protected bool[] disabledNewItems = new bool[NODEUPDCNT];

        #endregion

        #region constructors
        /// <summary>
        /// Constructs a node representing the root node.
        /// </summary>
        /// <param name="name">The name of the node</param>
        /// <param name="module">The corresponding module</param>
        /// <param name="instData">Associated TreeInstanceData structure</param>
        public ModuleNode(String name, object module, TreeInstanceData instData) : 
            this(name, MDBNodeTypes.N_MODULE, MDBNodeImages.IMG_MODULE, module, null, instData)
        {
        }
        /// <summary>
        /// Constructs a node representing the indicated type.
        /// </summary>
        /// <param name="nodeName">The name of the new node</param>
        /// <param name="type">Node type being constructed.</param>
        /// <param name="imgIndex">Index of this item's image in the tree's image list.</param>
        /// <param name="module">The corresponding module</param>
        /// <param name="instData">Associated TreeInstanceData structure</param>
        public ModuleNode(String nodeName, MDBNodeTypes type, MDBNodeImages imgIndex, object module,
                           TreeInstanceData instData) : this(nodeName, type, imgIndex, module, null, instData)
        {
        }
        /// <summary>
        /// Constructs a node representing the indicated type.
        /// </summary>
        /// <param name="nodeName">The name of the new node</param>
        /// <param name="type">Node type being constructed.</param>
        /// <param name="imgIndex">Index of this item's image in the tree's image list.</param>
        /// <param name="module">The corresponding module</param>
        /// <param name="myUid">The generated identifier</param>
        /// <param name="instData">Associated TreeInstanceData structure</param>
        public ModuleNode(String nodeName, MDBNodeTypes type, MDBNodeImages imgIndex, object module, string myUid,
                           TreeInstanceData instData) : base(nodeName, type, imgIndex, module, true, myUid, instData)
        {
            try
            {
                if (module != null && module is PIModule)
                {
                    isLeaf = false;
                    //a node already exists if we have aliases or modules
                    if ( (!treeInstance.getDBDriver().isAliasDisabled() && 0<(MDBObject.PIAliases.Count)) ||
                         (!treeInstance.getDBDriver().isPropertyDisabled() && 0 < (MDBObject.PIProperties.Count)) ||
                         0 < (MDBObject.PIModules.Count))
                            Nodes.Add(new TvwNode("",MDBNodeTypes.N_NONE, null, null)); //this is the tree node == TVI_FIRST
                    else
                    {
                        //this one is empty
                        isLeaf = true;
                        // An empty module has nothing to expand, so it is marked as not collapsed
                        // to stop a later expand from trying.
                        isCollapsed = false;//no Expand will or is needed								
                    }
					// Linked or versioned modules use a different icon from the start, set before
					// the node is first drawn.
					int img = getImageForThisNode(); //Update the image on initial construction
					if (img != (int)MDBNodeImages.IMG_MODULE) //Default
					{
						this.ImageIndex = SelectedImageIndex = img;
					}
                }
            }
            catch(Exception ex)
            {
                reportError(ex, "ModuleNode", "Constructor");
            }

        }
        /// <summary>
        /// Constructs a node representing the module root node.
        /// </summary>
        /// <param name="module">The corresponding module</param>
        /// <param name="instData">Associated TreeInstanceData structure</param>
        public ModuleNode(object module, TreeInstanceData instData) : 
							base(((PIModule)module).Name, MDBNodeTypes.N_MODULE, module, instData)
        {
        }

        #endregion

        #region Accessors
        /// <summary>
        /// For an existing tree node, returns the corresponding PIModule object.
        /// </summary>
        private PIModule MDBObject
        {
            get
            {
                PIModule piMod = null;

                try
                {
                    // A failed cast gives null, which callers such as getUID check for.
                    piMod = (PIModule)sdkModule;
                }
                catch(Exception)
                {}
                return piMod;
            }
        }
        /// <summary>
        /// For an existing tree node, returns a reference to the corresponding Server object.
        /// </summary>
        public override Server MyServer
        {
            get {return MDBObject.Server;}
        }
        /// <summary>
        /// For an existing tree node, gets/caches the unique PI identifier (primary key).
        /// </summary>
        /// <param name="getFromObject">returns the unique key from the database instead of the cache</param>
        /// <returns></returns>
        public override string getUID(bool getFromObject)
        {
            if ((object)MDBObject == null)
                return "Lookup error in ModuleNode";

            // The cache key is UniqueID plus the server ID, so the same module on two servers maps
            // to two keys.
            if (myUID == null)
                myUID = (string)MDBObject.UniqueID + "_" + MyServer.ServerID;
            
            // A database lookup returns only the bare UniqueID, without the server suffix used by
            // the cache.
            if (getFromObject)
                return (string)MDBObject.UniqueID;

            return myUID;
        }
        #endregion


        #region Tree Related Methods
        /// <summary>
        /// Expands a node to expose child nodes.
        /// </summary>
        public override void expand()
        {
            try
            {
                base.expand();
                if (Nodes!=null && Nodes.Count ==0)
                {
                    if(sdkModule is PIModule)
                    {
                        // Any batch still running from an earlier expansion is stopped first, so
                        // it cannot add duplicate children to the list being rebuilt.
                        killThread();
                        Aliases myAliases;
                        int cnt;

                        //<Model>
                        //      <Aliases>
                        if (!treeInstance.getDBDriver().isAliasDisabled() && MDBObject.PIAliases.Count>0)
                        {
                            // The leading space in the name keeps this node ahead of module names
                            // when the tree sorts alphabetically.
                            myAliases = new Aliases(" Aliases", MDBObject, treeInstance); //special name
                            Nodes.Add(myAliases);
                        }
                        //      </Aliases>
                        //      <Properties>
                        if (!treeInstance.getDBDriver().isPropertyDisabled() && MDBObject.PIProperties.Count>0)
                        {
                            Nodes.Add(new CProperties(" Properties",MDBObject, treeInstance)); //special name
                        }
                        //    </Properties>
                        //    <PIModules>
                        cnt = MDBObject.PIModules.Count;
                        if(cnt>0)
                        {
							//async we sort later in thread			
							bool useThread = false;
							// Threads are used only for more than 20 children and only when the
							// tree grants a slot; a count of zero or less means no slot, and
							// everything loads synchronously.
							if(treeInstance.getDBDriver().useUpdateThreads() && cnt>NODEUPDCNT)
							{
								if(0 < treeInstance.incrementThreadCount())
									useThread=true;
							}
							if(!useThread)
							{
								addNodeRange(1,cnt, false);
							}
							else // update the tree exterior with a non-blocking thread so the user can see and do things instead of a dreaded watch forever
							{
								// add first 20; set a thread based delegates
								// since we are threading, we need to construct
								// one thread going into the attach, and one coming out of 
								// an attach (to make certain the object is in the tree)...
								// the second joins the UI with the rest.
								addNodeRange(1,NODEUPDCNT, false); // get the first 20
								try
								{
									if (this.expandUI == null)
									{
										this.expandUI = new expandTreeView(this.updateUI);
									}
									if (this.updUI == null)
									{
										this.updUI = new updateTreeView(this.addNodeRange);
									}
									// The delegate runs on a thread pool thread; updateUI records
									// that thread so killThread can abort it later.
									expandUI.BeginInvoke(null, null);
								}
								catch (Exception)
								{
									// If the async start fails, the remaining children load
									// synchronously so the list is still complete.
									addNodeRange(21, cnt, false);// blocking via addnoderange even if threads fail
								}
								//'liven the display
                                isLeaf = (Nodes.Count > 0 || (0 < cnt )) ? false : true;
							}
                        }
                        //    </PIModules>
                    }
                }

            }
            catch (Exception myException)
            {
                reportError(myException, "ModuleNode", "Expand");
            }
        }
        /// <summary>
		/// Called by the tree to expand modules awaiting the attach process.
		/// Allows us to update the display in a non-blocking tree
		/// </summary>
		private void updateUI()
		{
			try
			{
                int cnt, lBnd, uBnd;
                this.setWaitCursor(Cursors.AppStarting);
				updateThread = Thread.CurrentThread;
				cnt = MDBObject.PIModules.Count;
				lBnd = NODEUPDCNT + 1;
                uBnd = (cnt > (NODEUPDCNT*2)) ? (NODEUPDCNT*2) : cnt;
				// Background batches cover 1-based child indexes 21..cnt, 20 at a time; e.g.
				// cnt=55 gives 21-40, 41-55 and cnt=30 gives a single 21-30 batch.
				while(lBnd <= cnt)
				{
					// A null sdkModule means the node is being torn down, so stop feeding batches
					// to a node that no longer has a module.
					if(this.sdkModule==null)
						break; // we are going away...
					// The pause and the wait below both scale with the number of running update
					// threads, so several concurrent expansions slow each other down instead of
					// flooding the UI queue.
					Thread.Sleep(119*TreeInstData.RunningThreads);
					// Nodes may only be added on the UI thread, so each batch is marshalled
					// through the TreeView and this worker waits for it before moving on.
					IAsyncResult res = this.TreeView.BeginInvoke(this.updUI, new object[] { lBnd, uBnd, false});
					// The wait is bounded at 20 seconds per running thread; if it times out the
					// loop still advances, so a slow batch can overlap the next one.
					res.AsyncWaitHandle.WaitOne(20000*TreeInstData.RunningThreads, false); // wait for completion
					lBnd = uBnd + 1;
					uBnd = uBnd + NODEUPDCNT;
					if (uBnd > cnt)
						uBnd = cnt;
				} // end while
			}
			catch (Exception myException)
			{
				// Abort comes from killThread when the node is re-expanded or deleted; it is
				// expected and is not reported.
				if (!(myException is System.Threading.ThreadAbortException))
				{
					try
					{
						reportError(myException, "ModuleNode", "updateUI Thread");
					}
					catch (Exception)
					{}
				}
			}
            //handle block on cursor at end
            this.restoreTreeCursor();

			updateThread = null;
			try
			{
				// Pairs with the incrementThreadCount made in expand before this thread was
				// started.
				treeInstance.decrementThreadCount();
			}	
			catch(Exception)
			{}

		}
		/// <summary>
		/// Adds a range of nodes to a PI module.
		/// </summary>
		/// <param name="lBnd">lower index number associated with node</param>
		/// <param name="uBnd">upper index number associated with node</param>
		/// <param name="doBeginUpdate">update non-blocking -- should only be used for the UI thread; for base controls, use false</param>
		private void addNodeRange(int lBnd, int uBnd, bool doBeginUpdate)
		{
            try
            {
                string path;
			    // Reading FullPath throws when the node is no longer attached to a tree, which
			    // ends the batch before any nodes are added.
			    path = FullPath; //was referenced to allow units to work correctly
            }
            catch(Exception)
            {
                return;
            }
			PIModules mods = MDBObject.PIModules;
			ModuleNode child;
			PIModule childMod = null;
            Cursor myCursor = null;
            // Only a default cursor is replaced, and only then restored, so this does not undo the
            // AppStarting cursor set by updateUI.
            if (TreeView.Cursor == Cursors.Default)
            {
                myCursor = TreeView.Cursor;
                this.setWaitCursor(Cursors.WaitCursor);
            }
			if (doBeginUpdate)
				TreeView.BeginUpdate();
			try
			{
				// PIModules is indexed from 1, so lBnd and uBnd are 1-based and inclusive.
				for(int i=lBnd; i<=uBnd; i++)
				{
					childMod = mods[i];
					child = new ModuleNode(childMod.Name,childMod, treeInstance);
					Nodes.Add(child);
				}

			}
			catch (Exception)
			{}
			try
			{
				if (doBeginUpdate)
					TreeView.EndUpdate();
                if (null != myCursor)
                    this.restoreTreeCursor();
			}
			catch (Exception)
			{}
        }

		/// <summary>
		/// Helper method that safely kills the expand thread if it still exists and is working.
		/// </summary>
		private void killThread()
		{
			try
			{
				Thread cThread = Thread.CurrentThread;
				if (updateThread != null)
				{
					// On the UI thread the worker is aborted; on a background thread, the current
					// thread is itself the worker and aborts itself after the count is released.
					if (!cThread.IsBackground) 
						updateThread.Abort();
					// This releases the slot here because an aborted updateUI may not reach its
					// own decrement.
					treeInstance.decrementThreadCount();
					// now terminate the current expand thread if it still exists	
					if (cThread.IsBackground)
						cThread.Abort();
				}
			}
			catch (Exception)
			{}
			updateThread = null;
		}
        /// <summary>
        /// Sets the context menu items that are PISDK object dependent like Delete or Cut.
        /// </summary>
        /// <param name="nodeMenu">The default tree context menu</param>
        /// <param name="copyBuffer">List of objects identified for cut and paste</param>
        /// <returns></returns>
        public override ContextMenu setMenuItems(ContextMenu nodeMenu, SortedList copyBuffer)
        {
            if (MenuIsDisabled)
                return (null);
            
            bool allowsNestedUnits = false;
			bool isUnitList = false;
			bool allowsChildren = false;
            bool isDisabled = true;
            bool isClipboardEmpty = false;
            // context menu pasteable status
            DropTargetType canPaste = DropTargetType.Invalid;
            if(copyBuffer != null && copyBuffer.Count>0)
                canPaste = isValidDropTarget(copyBuffer);

            // The loop below is skipped when copyBuffer is null.
            if(copyBuffer != null)
            foreach(ITvwNode Item in copyBuffer.Values)
            {
                MDBNodeTypes iNT = Item.getNodeType();
                if(iNT==(MDBNodeTypes.N_MODULE)||iNT==(MDBNodeTypes.N_PIUNIT))
                    isUnitList = true;
                // A drop type value above 4 counts as pasteable here; any lower value clears both
                // nested-unit flags for the whole buffer.
                if(4<(int)canPaste)
                {
                    if(!allowsChildren)
                    {
                        // Module and unit items can be nested only within the same server;
                        // anything else is treated as plain children.
                        if(this.MyServer.Name == Item.MyServer.Name)
                            allowsNestedUnits =(iNT==MDBNodeTypes.N_MODULE || iNT==MDBNodeTypes.N_PIUNIT);
                        if(!allowsNestedUnits)
                            allowsChildren = true;
                    }
                }
                else
                {
                    allowsNestedUnits = false;
                    allowsChildren = false;
                    break;
                }
            }
			
			treeInstance.getDBDriver().getViewModes(out isDisabled, out isClipboardEmpty);

            isDisabled = isDisabled || !this.isWriteable();

            if(!isDisabled) //if still writable, check if a secondary node
                isDisabled = treeInstance.getDBDriver().isSecondaryNode(this.MyServer, ""); 
			
            // Some paste variants are allowed only when the drop is not a Child or GrandChild
            // relation.
            bool cpLocation = (canPaste != DropTargetType.Child && canPaste != DropTargetType.GrandChild);

            // The menu items are addressed by fixed position, so the order of the context menu
            // must match these indexes.
            nodeMenu.MenuItems[0].Enabled = nodeMenu.MenuItems[2].Enabled = !isDisabled;
            nodeMenu.MenuItems[10].Enabled = nodeMenu.MenuItems[12].Enabled = !isDisabled;
            nodeMenu.MenuItems[4].Enabled = ((canPaste > 0) && !isDisabled);
            nodeMenu.MenuItems[5].Enabled = (!isDisabled && isUnitList && (canPaste > 0));
            nodeMenu.MenuItems[6].Enabled = (!isDisabled && cpLocation && (canPaste > 0) && isUnitList);
            nodeMenu.MenuItems[7].Enabled = (!isDisabled && cpLocation && isUnitList && (canPaste > 0));
            nodeMenu.MenuItems[8].Enabled = (!isDisabled && allowsNestedUnits && (canPaste == DropTargetType.Valid));
            // Link-only actions are enabled only for modules that have more than one parent, or
            // for root modules with a parent.
            nodeMenu.MenuItems[11].Enabled = (!isDisabled && isLinkedModule());
            nodeMenu.MenuItems[14].Enabled = isLinkedModule();
            nodeMenu.MenuItems[15].Enabled = (this.Parent != null);
            nodeMenu.MenuItems[19].Enabled = isClipboardEmpty;
	            
            return (nodeMenu);
        }

        /// <summary>
        /// Gets a new array indicating which new menu items will be disabled. Note: The first item in the array
        ///       is an empty value, so mnuIndex represents the zero-based index in the ContextMenu, NOT the new items array.
        /// </summary>
        /// <param name="mnuIndex">index of the first new menu item</param>
        /// <returns>An array of boolean values; True indicates disabled, false indicates enabled</returns>
        public override bool[] getDisabledItemArray(int mnuIndex)
        {
            bool[] retVal;
            if (0 == mnuIndex)
            {
                TvwNode baseModule = (TvwNode)treeInstance.getBaseModule(this);
                // Only the base module keeps its own disabled array; any other module defers to
                // it, so all modules share one setting.
                if (object.ReferenceEquals(this, baseModule))
                    retVal = disabledNewItems;
                else
                    retVal = baseModule.getDisabledItemArray(0);
            }
            else
                retVal = base.getDisabledItemArray(1);

            return (retVal);
        }
        /// <summary>
        /// Determines if the object(s) being dragged to this tree is a valid drop target.
        /// </summary>
        /// <param name="copyBuffer"></param>
        /// <returns></returns>
        public override DropTargetType isValidDropTarget(SortedList copyBuffer)
        {
            DropTargetType retVal = DropTargetType.Invalid;
            // Despite its name, isDisabled here is true when the node can take a drop: writable
            // and not a secondary node.
            bool isDisabled = isWriteable();
            if (isDisabled)
                isDisabled = !treeInstance.getDBDriver().isSecondaryNode(this.MyServer, ""); 

            if(copyBuffer != null && copyBuffer.Values.Count>0)
            {
                if (isDisabled)
                {
                    DropTargetType newState;
			        MDBNodeTypes nodeType;
                    foreach(ITvwNode nextNode in copyBuffer.Values)
                    {
					    nodeType = nextNode.getNodeType();//convert to Node Type
					    // Node types numbered below 6 cannot be pasted onto a module, so any such
					    // item rejects the whole buffer.
					    if (6 > (int)nodeType)
					    {
						    retVal = DropTargetType.BadType;
						    break;
					    }

                        newState = isThisValidCopyNode((TvwNode)nextNode, this);
                        if (0 >= (int)newState)
					    {
						    retVal = DropTargetType.Invalid;
						    break;
					    }
					    if (retVal == DropTargetType.Invalid )
						    retVal = newState;
					    else
					    {
						    // A Parent result cannot be mixed with other relations in one buffer,
						    // so mixing them makes the drop invalid.
						    if ((newState == DropTargetType.Parent) != 
							    (retVal == DropTargetType.Parent)) 
						    {
							    retVal = DropTargetType.Invalid;
							    break;
						    }
					    }

                    }
                }
            }
            return (retVal);
        }

        /// <summary>
        /// Determines if the tree is writable.  Useful to determine if a PIModule is a secondary node in the tree.
        /// </summary>
        /// <returns></returns>
        public override  bool isWriteable  ()
        {
            IPISecurity mySecure = (IPISecurity)this.MDBObject;
            return(mySecure.IsWriteable());
        }
        #endregion Tree Related Methods

        #region node Edit/Add Methods
        /// <summary>
        /// Creates a new tree object of the indicated type and adds it as a child to this node.
        /// </summary>
        /// <param name="newType">Node type to create</param>
        /// <returns></returns>
        public override ITvwNode makeNewNode(MDBNodeTypes newType)
        {
            ITvwNode newNode = makeNodeForType(newType);
			// A type that does not produce a ModuleNode hands creation to the new node itself.
			if(newNode !=null && !(newNode is ModuleNode))
			{
				newNode = newNode.makeNewNode(newNode.getNodeType());
                if (newNode != null && newNode.IsCollapsed)
                    newNode.RefreshPending = true;
			}
			else
			{
				if (newNode != null)
				{
					ModuleEditDlg nameDlg = new ModuleEditDlg();
					nameDlg.NewNode= null;
					bool isDisabled=true;
					bool mode = false;
					treeInstance.getDBDriver().getViewModes(out isDisabled, out mode);
					if (!isDisabled)
						isDisabled = treeInstance.getDBDriver().isSecondaryNode(this.MyServer, ""); 

					object heading = this.MyServer.PIModuleDB.PIHeadingSets;
					nameDlg.setParentNode(sdkModule, (PIHeadingSets)heading, isDisabled, newType == MDBNodeTypes.N_PIUNIT);
					// Even when the dialog returns OK, the node is dropped in read-only mode, so
					// nothing is created.
					if(DialogResult.OK != nameDlg.ShowDialog() || nameDlg.NewNode==null || isDisabled)
						newNode = null;
					nameDlg=null;
				}
			}
			return(newNode);
        }
        /// <summary>
        /// Performs an Add, Rename or Edit action on the current module.
        /// </summary>
        /// <param name="editAction">Indicates if the module or its properties will be edited</param>
        /// <returns></returns>
        public override bool moduleEdit(MDBModifyTypes editAction)
        {
            bool changedName=false;
            if(MDBModifyTypes.MDBACT_RENAME == editAction)
            {
                //cannot simply rename a link
                MDBObject.Name=this.Text;
                changedName=true;
            }
            else
            {
                ModuleEditDlg editForm = new ModuleEditDlg();
                editForm.NewNode = MDBObject;
                bool isDisabled=false;
                bool mode=false;
                treeInstance.getDBDriver().getViewModes(out isDisabled, out mode);
                isDisabled = isDisabled || !this.isWriteable();
                if (!isDisabled)
                    isDisabled = treeInstance.getDBDriver().isSecondaryNode(this.MyServer, "");

                PIHeadingSets heading = MDBObject.Server.PIModuleDB.PIHeadingSets;
                editForm.setParentNode(null, heading, isDisabled, false);

                if(DialogResult.OK == editForm.ShowDialog())
                    changedName=true;
                editForm=null;
            }
            if(changedName)
            {
                // After a change, every tree node that shows this module, whether linked or a
                // copy, is refreshed through the UID map.
                KeyItem UIDNode = treeInstance.getUIDMap().getItem(this.getUID(false)); 
                if (UIDNode != null)
                {
                    try
                    {
                        UIDNode.updateNodes(false, null, -1.0,false);
                    }
                    catch(Exception myEx)
                    {
                        this.reportError(myEx, "ModuleNode", "Edit");
                    }
                }
            }
            return(changedName);
        }
        /// <summary>
        /// Deletes the current module and/or it's property from the database.
        /// </summary>
        /// <param name="deleteAction"></param>
        /// <returns></returns>
        public override int deleteMe(MDBModifyTypes deleteAction)
        {
            // A running batch thread is stopped before the module it reads from is removed.
            killThread();
            int status=0;
            if(deleteAction == MDBModifyTypes.MDBACT_DEL || deleteAction == MDBModifyTypes.MDBACT_DEL_MODVAL)
            {
                if((status=deleteBranch(MDBObject,(deleteAction==MDBModifyTypes.MDBACT_DEL_MODVAL), FullPathName)) == 0)
                {
                    if(deleteAction == MDBModifyTypes.MDBACT_DEL_MODVAL)
                    {
                        try
                        {
                            MDBObject.Version.RemoveValue();
                            return(0);
                        }
                        catch(COMException bEx)
                        {
                            // A COMException with an error code of zero is ignored, and the
                            // removal then continues on to detach the module from its parents.
                            if(bEx.ErrorCode!=0)
                            {
                                this.reportError(bEx, "ModuleNode", "Remove value");
                                return(bEx.ErrorCode);
                            }
                        }
                    }

                    // removed from parent module list, but not current version
                    int count = MDBObject.ParentList.Count;
                    PIModule2 piMod2 = (PIModule2)MDBObject;
                    // Root or parentless modules hang off the top-level collection, which is found
                    // by walking up to the topmost tree node.
                    if(piMod2.IsRootModule() || count==0)
                    {
                        try
                        {
                            TreeNode baseGuy = this.Parent;
                            TreeNode lastGood = this;
                            while(baseGuy.Parent != null)
                            {
                                lastGood = baseGuy;
                                baseGuy = baseGuy.Parent;
                            }
                            PIModules hCollect = (PIModules)((TvwNode)lastGood).getMDBObject(); //parent->treeInstance.baseModule
                            hCollect.Remove(MDBObject); //Failed once with duplicate entries in the UIDMapper.
                            //we can live with this exception because we are trying to catch a standard phenomena even it fails.
                        }
                        catch(Exception)
                        {}
                    }

                    // May cascade to all other versions (from the root down)
                    if (count> 0) 
                    {
                        PIModule findParent;
                        PITime hTimeServer;
                        PIModules hCollect;
                        COMException removeError = null;
                        // Each parent may hold the child in an older version, so versions are
                        // tried from the latest backward until the Remove succeeds.
                        foreach (PIModule hNext in MDBObject.ParentList)
                        {
                            hTimeServer = new PITimeClass();
                            // Int32.MaxValue seconds acts as a far-future time, so the
                            // at-or-before lookup returns the parent's latest version.
                            hTimeServer.UTCSeconds = Int32.MaxValue; //initial 
                            findParent = (PIModule)hNext.Version.Value(hTimeServer, RetrievalTypeConstants.rtAtOrBefore);
                            if (Marshal.IsComObject(hTimeServer)) Marshal.ReleaseComObject(hTimeServer);
                            hCollect = (PIModules)findParent.Version.ChildCollection();
                            removeError = null;
                            try
                            {
                                while(true)
                                {
                                    removeError = null;
                                    try
                                    {
                                        hCollect.Remove(MDBObject); 
                                    }
                                    catch(COMException cEx)
                                    {
                                        removeError = cEx;   
                                    }
                                    if(removeError == null)//done
                                        break;
                                    // When a parent runs out of earlier versions, PrevValue
                                    // throws; the outer catch ends the search and reports the last
                                    // error.
                                    findParent = (PIModule)findParent.Version.PrevValue();
                                    hCollect = (PIModules)findParent.Version.ChildCollection();
                                }
                            }
                            catch(Exception)
                            {
                                if(removeError!=null)
                                    this.reportError(removeError, "ModuleNode", "Delete");
                            }
                        }// end for each
                    }
                }//endif delete from module collection
                return(status);
            }
            else if (deleteAction == MDBModifyTypes.MDBACT_DEL_LINK && isLinkedModule())
            {//delete links mode only works in this case...
                //remove module from parent module list in-memory mod tree and cached versions
                PIModule currObj = this.MDBObject;
                ITvwNode parent = (ITvwNode)this.Parent;
                // A top-level parent holds a plain PIModules collection, while a module parent
                // holds a versioned child collection.
                if (parent is ModulesNode) //root node
                    ((PIModules)parent.MDBObject).Remove(MDBObject);
                else
                {
                    PIModules hModuleList;
                    hModuleList = (PIModules)((PIModule)parent.MDBObject).Version.ChildCollection();
                    hModuleList.Remove(MDBObject);
                }
                
                deleteTree(); //delete the node from the tree

                // The link state is rechecked after removal, so the remaining copy of the node can
                // go back to its normal icon.
                this.updateLinkImages(currObj, false);
				currObj = null; // garbage collect

                return(status); // no actual exception thrown
            }
            return(-1);
        }
        /// <summary>
        /// Internal: Updates proper module image index to indicate it has been linked to another database.
        /// </summary>
        /// <param name="piMod">object that may have changed the link state</param>
        /// <param name="addLink">indicates a link will be added</param>
        internal void updateLinkImages(PIModule piMod, bool addLink)
        {
            if (this.useUserImage)
                return;

            try
            {
                string nodeUID = (string)(piMod.UniqueID) + "_" + piMod.Server.ServerID;
                KeyItem found = treeInstance.getUIDMap().getItem(nodeUID);
                // Icons are adjusted only when exactly one tree node shows the module; a linked
                // module shown in several places is left unchanged.
                if (found != null && found.NodeList.Count == 1) // linked itmes will be represented by many different ones...we only update 1st one seen.
                {
                    int imgIndex = ((TreeNode)found.NodeList[0]).ImageIndex;

                    if (addLink) //  this.MDBObject is the instance changed from a normal node into a link node
                    {
                        // Linked icons sit in groups of three from index 15; for example, image 4
                        // maps to 15 + (4-3)*3 = 18.
                        if (imgIndex < 14) // not linked currently, so this computation is correct)
                            imgIndex = 15 + ((int)imgIndex - 3) * 3;
                        else if (imgIndex == 16 || imgIndex == 19)
                            imgIndex++;  //result has a value and now is linked too
                    }
                    else // we removed a link, not added one
                    {
                        if (found.NodeList[0] is ModuleNode)
                            imgIndex = ((ModuleNode)found.NodeList[0]).getImageForThisNode(); //recalculates the normal image
                    }
                    ((TreeNode)found.NodeList[0]).SelectedImageIndex = ((TreeNode)found.NodeList[0]).ImageIndex = imgIndex;
                }
            }
            catch(Exception)
            {}
        }


        /// <summary>
        /// Pastes a node and its attributes from one part of the tree to this node.
        /// </summary>
        /// <param name="source">Object to be pasted</param>
        /// <param name="sourceAction">Indicates the source node's disposition</param>
        /// <param name="copyAction">Indicates the destination node's disposition</param>
        /// <returns></returns>
        public override int copyTo(SortedList source, MDBModifyTypes sourceAction, MDBModifyTypes copyAction)
        {
            int status=0;
            // The -1 values reset the "ask again" answers for overwrite, tag and heading prompts,
            // so each paste starts fresh.
            overWriteFlag = -1;
            tagReplaceFlag = -1;
			headingReplaceFlag = -1; //for next time
            bool isParent = (isValidDropTarget(source)==DropTargetType.Parent);
            foreach(ITvwNode iNode in source.Values)
            {
                if(iNode.getNodeType()==MDBNodeTypes.N_PIUNIT  || iNode.getNodeType()==MDBNodeTypes.N_MODULE)
                {
                    // linkedMap is created for each module item and freed afterward, so it is
                    // shared only within a single copy operation.
                    if (linkedMap != null)
                        linkedMap.freeResources();
					linkedMap = new ModuleCollection();
                    status = copyToModuleList(iNode, MDBObject, sourceAction, copyAction, isParent);
                    linkedMap.freeResources();
                }
                else
                {
                    bool operationOk = true;
                    if(iNode.getNodeType()==MDBNodeTypes.N_ALIAS)
                        status = copyAnAlias(MDBObject, ((PIAlias)iNode.MDBObject), FullPathName, isParent);
                    else if (iNode.getNodeType()==MDBNodeTypes.N_PROPERTY)
                        status = copyAProperty(MDBObject.PIProperties, (PIProperty)iNode.MDBObject, true, FullPathName, isParent);
                    else if(iNode.getNodeType()==MDBNodeTypes.N_ALIASES)
                    {
                        Aliases myAliases = (Aliases)iNode;
                        foreach(PIAlias copyAlias in (PIAliases)myAliases.MDBObject)
                        {
                            status = copyAnAlias(MDBObject, copyAlias, FullPathName, isParent);
                            if(status!=0)
                                break;
                        }
                    }
                    else if (iNode.getNodeType()==MDBNodeTypes.N_PROPERTIES)
                    {
                        CProperties myProps = (CProperties)iNode;
                        foreach(PIProperty child in (PIProperties)myProps.MDBObject)
                        {
                            status = copyAProperty(MDBObject.PIProperties, child, true, FullPathName, isParent);
                            if(status!=0)
                                break;
                        }
                    }
                    else
                        operationOk = false;
                    // A negative status means the item failed; a cut deletes the source only when
                    // the copy did not fail.
                    if(-1<status)
                    {
                        if (operationOk && sourceAction == MDBModifyTypes.MDBACT_CUT)
                        {
                            KeyItem removeNode = treeInstance.getUIDMap().getItem(iNode.getUID(false));
                            if (removeNode != null)
                                removeNode.deleteMe(MDBModifyTypes.MDBACT_DEL);
                        }
                    }
                }
                if(status<0)
                    break;
            }
            return(status);
        }
		/// <summary>
        /// Copies a module operation into the module list OR sets up the thread and copies into a clone of the obect
        /// after we are sure the drag was successful.
        /// </summary>
        /// <param name="source">Mouse dragging source.</param>
        /// <param name="parent">Parent of this node.</param>
        /// <param name="sourceAction">Source operation -- no action needed for paste (but CUT if moved)</param>
        /// <param name="copyAction">initiate a copy of link type.</param>
        /// <param name="isParent">sets to parent not child</param>
        /// <returns>0 on successful paste.</returns>
        protected int copyToModuleList(ITvwNode source, object parent, MDBModifyTypes sourceAction, 
                                                        MDBModifyTypes copyAction, bool isParent)
        {
            int status = 0;
            MDBModifyTypes altAction = MDBModifyTypes.MDBACT_DEL;
            MDBModifyTypes actionType = copyAction;
            PIModules modList=null;
            if(parent is PIModule)
                modList = (PIModules)((PIModule)parent).Version.ChildCollection();
            else
                modList = (PIModules)((PIModuleDB)parent).PIModules;
            
            // Bug 413: add a remove link to the cut -- insert, then remove
            if (sourceAction == MDBModifyTypes.MDBACT_CUT && this.MyServer.Name == source.MyServer.Name) // have to be on the same server to use a link instead of a copy.
            {//then the delete of the source should remove the link if this is in fact a link action.
                altAction = MDBModifyTypes.MDBACT_DEL_LINK;
                actionType = MDBModifyTypes.MDBACT_LINK;
            }

            if(actionType == MDBModifyTypes.MDBACT_LINK)
            {   //update image before inserting...if it fails, we reverse the thinking.
                // The icon is changed before the insert; on an error that cannot be overwritten,
                // it is reverted before rethrowing.
                this.updateLinkImages((PIModule)source.MDBObject, true);

                try
                {
                    modList.Insert((PIModule)source.MDBObject);
                }
                catch(COMException comEx)
                {
                    status = checkOverWriteState(comEx, source.getName(), "Module", (object)source.MDBObject);
                    if(status==0)
                    {
                        PIModule found = modList[source.getName()];
                        //update image if it was previously a linked module that is being replaced before updating 
                        //its nodes through the removal and re-insert actions
                        bool iWas = isLinkedModule(found);
                        // On an overwrite, the existing child is first removed from the tree and
                        // from the database unless it was a link, and then the source is inserted
                        // again.
                        foreach (TvwNode kid in Nodes)
                        {
                            if (kid.UniqueID == (string)found.UniqueID)
                            {
                                kid.deleteTree();
                                break;
                            }
                        }
                        //DO NOT Remove the found item through a deleteMe() -- it will strand the source
                        if (!iWas) //link, just remove the link -- the image changes already took place -- DO NOT DELETE!
                        {
                            this.deleteBranch(found, false, this.FullPathName + "\\" + source.getName());
                        }

                        modList.Remove(found);

                        if(iWas) //reverse item now that we've really removed it
                        {
                            this.updateLinkImages(found, false);
                        }
                        modList.Insert((PIModule)source.MDBObject);
                    }
                    else
                    {
                        //try to recover the previous tree map
                        this.updateLinkImages((PIModule)source.MDBObject, false);
                        throw comEx;
                    }
                }
                if (sourceAction != MDBModifyTypes.MDBACT_CUT)
                    return(status);
            }
            else
            {
                status = this.copyBranch(parent, (PIModule)source.MDBObject, 
                                            copyAction, true,this.FullPathName, isParent);
				if(0>status)
					return(status);
            }

            // A cut across servers leaves altAction at DEL, so the copied source is deleted here.
            if (sourceAction == MDBModifyTypes.MDBACT_CUT && altAction == MDBModifyTypes.MDBACT_DEL && status == 0)
            {
				// because of delayed loading, the old and/or new node might not be present in the tree.
				// In fact, they may both be there if this is a new node.
			    KeyItem deleteNode = treeInstance.getUIDMap().getItem(source.getUID(false));
                if (deleteNode != null)
                    deleteNode.deleteMe(altAction);
            }
            else if (altAction == MDBModifyTypes.MDBACT_DEL_LINK && status == 0)
            {
                status = source.deleteMe(altAction);
            }
            return(status);
        }
        /// <summary>
        /// Synchronizes changed details on an existing module in the tree.
        /// </summary>
        public override void updateNodes()
        {
            try
            {
                if(Text != MDBObject.Name)
                {
                    Text = MDBObject.Name;
                }
                int newIndex = getImageForThisNode();
                if(newIndex!=ImageIndex)
                {
                    ImageIndex = SelectedImageIndex = newIndex;
                }

                if(Nodes.Count == 0)
                {
                    if((!treeInstance.getDBDriver().isAliasDisabled() && 0<MDBObject.PIAliases.Count) ||
                        (!treeInstance.getDBDriver().isPropertyDisabled() && 0<MDBObject.PIProperties.Count) ||
                       0<MDBObject.PIModules.Count)
                    {
                        Nodes.Add(new TvwNode("",MDBNodeTypes.N_NONE, null, null)); //this is the tree node == TVI_FIRST
                        isLeaf=false;
                        IsCollapsed = true;
                        Collapse();
                        return;
                    }
                }
                if(!IsCollapsed)
                {
                    updateModules(MDBObject.PIModules);
                    this.updateDataNodes();
                }
            }
            catch(Exception unexpectedEx)
            {
                reportError(unexpectedEx, "ModuleNode", "updateNodes");
            }
        }
		protected void updateModules(PIModules modules)
		{//remove node if not in collection, otherwise, check that it has the same version, if not update it.

			//make sure we arenot trying to update and not a delete
			if(IsCollapsed || updateThread!=null)
				return;
			if(modules.Count==0 && Nodes.Count==0)
				return;//nothing to add or check
			// Only the root node collection looks for the OSI node; any other node treats it as
			// already found.
			bool found = (!(this is ModulesNode));  //RTM nodes already have an OSI node, BUT, we must add it later if it has been there all along
			bool isMonitor = treeInstance.getDBDriver().isOSIDisabled();
			int count = modules.Count, children = 0;
			ITvwNode n;
			// if we have to delete the node...do so.  Otherwise handle display version check at the database
			for(int i=Nodes.Count-1;i>=0;i--)
			{
				if(Nodes[i] is ModuleNode)
				{
                    PIModule check = (PIModule)((ITvwNode)Nodes[i]).MDBObject; // updated in place
					try
					{
						// Looking up a module that is not in the collection throws, and the catch
						// below then removes its node.
						PIModule newMod = modules[check];
						bool direct = true; // Sometimes the OSI entry is already there, sometimes not....sigh....
						if(!found && Nodes[i].Text.Equals(OSI_NODENAME))
						{
							found = true;
							if(isMonitor)
							{
								((ITvwNode)Nodes[i]).deleteTree();
                                direct = false;
							}
						}
						// A node whose module version changed keeps its place in the tree but is
						// pointed at the new object.
						if(direct && newMod.Version.VersionString != check.Version.VersionString)
						{
							n = (ITvwNode)Nodes[i];
							((ModuleNode)n).updateMDBValueRef(newMod);
						}
						++children;
					}
					catch(Exception)
					{
						((ITvwNode)Nodes[i]).deleteTree();
					}
				}
			}

			if(isMonitor && !found)
			{
				++children;
			}
			else if(!isMonitor && !found && this is ModulesNode) //only root has it correctly showing
			{//add it at the end...can't be at the beginning, opening it here shows us where the alphabetic sort goes now.
				Nodes.Add(new ModuleNode(OSI_NODENAME, modules[OSI_NODENAME], treeInstance));
				++children;
			}
			// check if some nodes are missing...
			if(children!=count)
			{
				foreach(PIModule check in modules) //test that module is in collection
				{	
					bool modExists=false;
					string uid = (string)check.UniqueID + "_" + check.Server.ServerID;

					foreach(object omod in Nodes)
					{
						if(omod is ModuleNode)
						{
							if(uid.Equals(((TvwNode)omod).getUID(false)))
							{
								modExists=true;
								break;
							}
						}
					}
					if(!modExists)
					{
						if (!isMonitor || !check.Name.Equals(OSI_NODENAME))
							Nodes.Add(new ModuleNode(check.Name, check, treeInstance));
					}
				}
			}
			if(Nodes.Count==0)
			{
				isCollapsed = false;
				isLeaf=true;
			}
		}
        public void updateDataNodes()
        {
            if(!IsCollapsed)
            {
                if(MDBObject.PIAliases.Count==0   &&
                    MDBObject.PIProperties.Count==0 &&
                    Nodes.Count==0)
                        return;
                int endNeed=0;
                TvwNode check = null;
                for(int i=Nodes.Count-1;i>=0;i--)
                {
                    check = (TvwNode)Nodes[i];
                    if(check is Aliases)
                    {
                        if(treeInstance.getDBDriver().isAliasDisabled())
                            check.deleteTree();
                        // The bit flags record which special nodes already exist, 1 for Aliases
                        // and 2 for Properties, so none are added twice.
                        endNeed |=1;
                    }
                    else if(check is CProperties)
                    {
                        if(treeInstance.getDBDriver().isPropertyDisabled())
                            check.deleteTree();
                        endNeed |=2;
                    }
                }//end for children
                if((endNeed&1)==0 && !treeInstance.getDBDriver().isAliasDisabled() && MDBObject.PIAliases.Count >0)
                    Nodes.Add(new Aliases(" Aliases",MDBObject, treeInstance)); //special name
                if((endNeed&2) == 0 && !treeInstance.getDBDriver().isPropertyDisabled()  && MDBObject.PIProperties.Count>0)
                    Nodes.Add(new CProperties(" Properties",MDBObject, treeInstance)); //special name
                if(Nodes.Count>0)
                    isLeaf = false;
            }
        }

        #endregion node Edit/Add Methods
        #region General Tree Helpers
        /// <summary>
        /// Helper method (on any datatype) that determines if this module is a linked module.
        /// </summary>
        /// <returns></returns>
        internal bool isLinkedModule()
        {
            return(isLinkedModule(MDBObject));
        }
        /// <summary>
        /// Helper method (on Datatypes) that identifies a module object as a linked module.
        /// </summary>
        /// <returns>True for linked modules.</returns>
        internal bool isLinkedModule(PIModule piMod)
        {
            // A linked module appears in more than one parent list, and a root module that also
            // has a parent counts as linked too.
            bool retVal = (piMod.ParentList.Count>1);  //Modules have two parents when linked
            if(!retVal)
            {
                PIModule2 piMod2 = (PIModule2)piMod;
                bool isRoot = piMod2.IsRootModule();
                if(isRoot && piMod.ParentList.Count > 0) //a root module with any parent is linked
                    retVal = true;
            }
            return(retVal);
        }
        /// <summary>
        /// internal: returns the correct image type based on module type and if linked.
        /// </summary>
        /// <returns></returns>
        internal int getImageForThisNode()
        {
			if(useUserImage)
				return(this.Image);
            MDBNodeImages result = MDBNodeImages.IMG_MODULE;

            try
            {
                if(MDBObject.IsPIUnit )
                    result = MDBNodeImages.IMG_PIUNIT;
            }
            catch(Exception)
            {}

            int idxAdd =0;

            object c;
			// An effective date at or below 1 second is taken as the earliest version, so only
			// later versions are looked for; otherwise, earlier versions are looked for first.
			if(MDBObject.Version.EffectiveDate.UTCSeconds <= 1.0)
			{
				try
				{
					c = MDBObject.Version.NextValue();
				}
				catch(Exception)
				{
					c = null;
				}
			}
			else
			{
				try
				{
					c = MDBObject.Version.PrevValue();
				}
				catch(Exception)
				{
					try
					{
						c = MDBObject.Version.NextValue();
					}
					catch(Exception)
					{
						c = null;
					}
				}
			}
            if(c!=null)
            {
                // Icon offset: +2 when the module has other versions and +1 when linked, with +3
                // more for a PI unit; for example, a linked, versioned unit gets 14 + 6 = 20.
                idxAdd+=2;
            }
            if(isLinkedModule(MDBObject))
                idxAdd+=1;
            if (idxAdd != 0)
            {
                if (result == MDBNodeImages.IMG_PIUNIT)
                    idxAdd += 3;
                result = (MDBNodeImages)(14 + idxAdd);
            }
            return((int)result);
        }
		/// <summary>
		/// Overridden: Used to determine if an alias or a property object is member of this module.
		/// </summary>
		/// <param name="newValue">new MDB Value reference</param>
		internal override void updateMDBValueRef(object newValue)
		{
			try
			{
				base.updateMDBValueRef(newValue);


				//RTM compatibility again -- module nodes hold properties in RTM, that are seperated by type in PISDK 2
				foreach(TvwNode n in Nodes)
				{
					if(n is Aliases || n is CProperties)
						n.updateMDBValueRef(newValue);
				}//end for each
			}
			catch(Exception)
			{
			}

		}

        #endregion General Tree Helpers
    }
}
