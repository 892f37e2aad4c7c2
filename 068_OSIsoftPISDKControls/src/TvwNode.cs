/*
 * Wraps a PI SDK object (module, alias, property, heading and so on) in a WinForms tree node and
 * supplies the shared behaviour that the more specific node classes build on. On construction a
 * node registers its SDK object in the tree instance's UID map. Its display state (gray when
 * disabled, manual highlight for multi-selection, image) and lazy child reload on expand both work
 * through that map, and the reload runs either on a delegate worker or inline. Full MDB paths and
 * persistence strings are built on first use and then cached. A copy/delete engine walks module
 * versions from newest to oldest, copying headings, aliases, properties and child branches
 * recursively. It consults the user through dialogs whose answers persist in the node's
 * overWriteFlag, tagReplaceFlag and headingReplaceFlag for the rest of the operation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using PISDK;
using Microsoft.Win32;
using PITimeServer;
using PISDKCommon;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Base node type: the virtual hooks (setMenuItems, isValidDropTarget, makeNewNode,
	/// deleteFromMDB, copyTo, moduleEdit, isWriteable) refuse or do nothing here, returning the
	/// menu unchanged, BadType, null, -1 or false, so every editable behaviour comes from an
	/// overriding class.
	/// </summary>
	internal class TvwNode : System.Windows.Forms.TreeNode, ITvwNode, IMDBNode
	{
		internal const string OSI_NODENAME = "%OSI";

        /// <summary>
        /// Cache for getMDBPathForNode; null means not built yet. setMDBPathForNode can seed it,
        /// and once set it is returned as is, so later renames or moves are not reflected unless it
        /// is set again.
        /// </summary>
        private string fullPath;

        /// <summary>
        /// Cache for getPersistenceString; null means not fetched yet, and an empty string is
        /// stored when the fetch fails or yields nothing, so a failed fetch is not retried.
        /// </summary>
        private string persistStr;

        /// <summary>
        /// Image index given at construction; setImage falls back to it whenever it is passed a
        /// negative index.
        /// </summary>
        int defaultImage;
        /// <summary>
        /// Cursor saved by setWaitCursor and put back by restoreTreeCursor, so the two calls must
        /// be made in that order and in pairs.
        /// </summary>
        System.Windows.Forms.Cursor treeViewCursor;
        /// <summary>
        /// Backing value of EnabledState; it only changes the text colour and does not block any
        /// other member of this node.
        /// </summary>
        protected bool enabled = true;
        /// <summary>
        /// True once setImage has applied a caller's nonnegative index, false after it restored the
        /// default image.
        /// </summary>
        protected bool useUserImage;
        /// <summary>
        /// Set by updateMethod for as long as a background reload of this node runs; expand starts
        /// no second worker while it is non-null.
        /// </summary>
        System.Threading.Thread nodeUpdateThread;

        /// <summary>
        /// Set by deleteTree and cleared by canAddNewChild; expand only strips a lone blank child
        /// when this is false.
        /// </summary>
        protected bool isLeaf;
        /// <summary>
        /// Starts true for nodes registered with a module; expand reloads children only when this
        /// and refreshPending are both true, then clears both.
        /// </summary>
        protected bool isCollapsed;
        protected bool refreshPending;
        /// <summary>
        /// Node type fixed at construction; ModuleType may report N_PIUNIT in place of N_MODULE
        /// after asking the SDK object.
        /// </summary>
        protected MDBNodeTypes type;
        /// <summary>
        /// Only the four-argument constructor sets this; when present getName returns it rather
        /// than the visible Text.
        /// </summary>
        protected string dbModName;
        /// <summary>
        /// The wrapped SDK object. After registration it holds whatever the UID map add returned
        /// rather than the argument; it becomes null after disconnectFromMDB.
        /// </summary>
        protected object sdkModule;
        /// <summary>
        /// Highlight flag kept by setSelected so several nodes can appear selected while the
        /// TreeView itself has only one SelectedNode.
        /// </summary>
        protected bool multiSelectState;

        /// <summary>
        /// Overwrite answer shared by all copy steps on this node: 2 means overwrite every conflict
        /// without asking, 1 overwrite this one, 0 skip, -1 ask again. checkOverWriteState sets it
        /// and each copy method resets it to -1 afterwards unless it is 2.
        /// </summary>
        protected int overWriteFlag;

        // set by the user to indicate how to 
        // handle tag replacement
        protected int tagReplaceFlag;
        /// <summary>
        /// Heading level conflict answer used by copyAHeading: -1 ask, 0 keep the existing heading
        /// and skip, 1 move this heading to a new level and ask next time, 2 move every conflicting
        /// heading without asking.
        /// </summary>
        protected int headingReplaceFlag;

        /// <summary>
        /// Key used for UID map lookups; taken from the constructor when non-empty, otherwise built
        /// on demand by getUID.
        /// </summary>
        internal string myUID;
        /// <summary>
        /// Per-tree shared state: UID map, database driver, base module lookup and worker thread
        /// counter.
        /// </summary>
        protected TreeInstanceData treeInstance;
        /// <summary>
        /// Twenty flags per menu marking disabled entries; getDisabledItemArray picks
        /// disabledShowItems for menu 0, disabledOptionsItems for menu 3 and disabledMenuItems for
        /// anything else, and only the base node's arrays are consulted.
        /// </summary>
        protected bool[] disabledMenuItems = new bool[20];
        protected bool[] disabledShowItems = new bool[20];
        protected bool[] disabledOptionsItems = new bool[20];
        /// <summary>
        /// Backing value of MenuIsDisabled, used only when IsBaseNode is true.
        /// </summary>
        protected bool n = false;
                
        /// <summary>
        /// Marks the node that owns the menu state; every other node forwards MenuIsDisabled and
        /// getDisabledItemArray to the node returned by treeInstance.getBaseModule.
        /// </summary>
        internal bool IsBaseNode = false; 

        /// <summary>
        /// constructor
        /// </summary>
        public TvwNode(
            String nodeName, 
            MDBNodeTypes type,
            MDBNodeImages imgIndex, 
            Object module,
            TreeInstanceData instData)
            : this(nodeName, type, imgIndex, module, false, (string)null, instData)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        public TvwNode(
            String nodeName, 
            MDBNodeTypes type,
            MDBNodeImages imgIndex, 
            Object module,
            bool dublicates,
            TreeInstanceData instData)
            : this(nodeName, type, imgIndex, module, dublicates, (string)null, instData)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        public TvwNode(
            String nodeName, 
            MDBNodeTypes type,
            MDBNodeImages imgIndex, 
            Object module,
            bool dublicates,
            string myUid,
            TreeInstanceData instData)
        {
            // Full constructor; the other two chain here, passing a null UID and, for the
            // shortest, dublicates false.
            treeInstance = instData;
            this.Nodes.Clear();
            this.Text = nodeName;

            // The image is stored as defaultImage as well, so setImage(-1) can return to it;
            // selected and unselected images start equal.
            this.defaultImage = this.ImageIndex = (int)imgIndex;
            this.SelectedImageIndex = (int)imgIndex;
            this.type = type;
            sdkModule = module;

            // A null or empty uid leaves myUID null, which lets getUID synthesize one later from
            // the text and server name.
            if (null != myUid && 0 < myUid.Length)
            {
                myUID = myUid;
            }            

            // Blank N_NONE placeholders and nodes without an SDK object are never put in the UID
            // map.
            if (MDBNodeTypes.N_NONE != type && module != null)
            {
                // The map's add returns the reference this node should use from now on; a null
                // return is reported as a duplicate UID and the node keeps its own module object
                // instead.
                sdkModule = treeInstance.getUIDMap().add(module, this, dublicates);
                if (null == sdkModule)
                {
                    reportError(new Exception("Duplicate UID for " + nodeName), "ITvwNode", "Constructor");
                    sdkModule = module;
                }
                // Registered nodes start collapsed so that the first expand with RefreshPending
                // set loads their children.
                isCollapsed = true;
            }
        }

        /// <summary>
        ///  Constructor 
        /// </summary>
        public TvwNode(
            String nodeName, 
            MDBNodeTypes type,
            Object module,
            TreeInstanceData instData)
        {
            // Lightweight constructor with no UID map registration and no image; canAddNewChild
            // uses it with a null module and null instance data to create the blank expand
            // placeholder.
            this.type = type;
            treeInstance = instData;
            sdkModule = module;
            dbModName = nodeName;
            Text = nodeName;
        }


        /// <summary>
        /// Get the persistence string of this object
        ///</summary>
        [
        Description("Get the persistence string of this object"),
        DefaultValue("")
        ]
        public virtual string PersistenceString
        {
            get
            {
                // Fetched from the SDK object once and cached; see getPersistenceString.
                return getPersistenceString();
            }
        }

        /// <summary>
        /// Get the full MDB pathname of this object
        /// </summary>
        [
        Description("Get the full MDB pathname of this object"),
        DefaultValue("")
        ]
        public virtual string FullPathName
        {
            get
            {
                // Built by walking up the tree once, then cached; see getMDBPathForNode.
                return getMDBPathForNode();
            }
        }
        /// <summary>
        /// Get the name (or text) of this object
        /// </summary>
        [
        Description("Get the name (or text) of this object"),
        DefaultValue("")
        ]
        public string ItemName
        {
            get
            {
                // Returns the tracked database name if one was given, otherwise the node text.
                return getName();
            }
        }

        /// <summary>
        /// Get the type of this object
        /// </summary>
        [
        Description("Get the type of this object"),
        DefaultValue(MDBNodeTypes.N_NONE)
        ]
        public MDBNodeTypes ModuleType
        {
            get
            {
                try
                {
                    // Module nodes ask the SDK object whether it is a PI unit and report N_PIUNIT
                    // if so; a failed cast or COM call is swallowed and the stored type is
                    // returned.
                    if (MDBNodeTypes.N_MODULE == type && ((PIModule)getMDBObject()).IsPIUnit)
                    {
                        return MDBNodeTypes.N_PIUNIT;
                    }
                }
                catch
                {
                }
                return type;
            }
        }

        /// <summary>
        /// Get the MDB reference for this object
        /// </summary>
        [
        Description("Get the MDB reference for this object"),
        DefaultValue((string)null)
        ]
        public object ModuleRef
        {
            get
            {
                return getMDBObject();
            }
        }

        /// <summary>
        /// Get the unique ID of the module into an object
        /// </summary>
        [
        Description("Get the unique ID of the module"),
        DefaultValue("")
        ]
        public string UniqueID
        {
            get
            {
                // The base getUID ignores its flag, so true and false give the same result here.
                return getUID(true);
            }
        }

        /// <summary>
        /// Get/sets the image index
        /// </summary>
        [
        Description("Get/sets the image index"),
        DefaultValue(0)
        ]
        public virtual int Image
        {
            get
            {
                return this.ImageIndex;
            }
            set
            {
                // Negative values restore the default image; see setImage.
                this.setImage(value);
            }
        }

        /// <summary>
        /// Get/set the selected state of this object
        /// </summary>
        [
        Description("Get/set the selected state of this object"),
        ]
        public bool Selected
        {
            get
            {
                return getSelected();
            }
            set
            {
                setSelected(value);
            }
        }

        /// <summary>
        /// Get/set the checked state of this object
        /// </summary>
        [
        Description("Get/set the checked state of this object"),
        ]
        public bool CheckedState
        {
            get
            {
                return this.Checked;
            }
            set
            {
                // Only assigns on a change, so the TreeView's check events are not raised for a
                // value that is already set.
                if (this.Checked != value)
                {
                    this.Checked = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Enabled/grayed  state of this node
        /// </summary>
        [
        Description("Gets or sets the Enabled/grayed  state of this node"),
        DefaultValue(true)
        ]
        public bool EnabledState
        {
            get
            {
                return enabled;
            }
            set
            {
                if (enabled != value)
                {
                    // Disabling only grays the text; it does not stop selection, menus or copying
                    // on this node.
                    enabled = value;
                    if (!enabled)
                    {
                        ForeColor = System.Drawing.SystemColors.GrayText;
                    }
                    else
                    {
                        ForeColor = System.Drawing.SystemColors.WindowText;
                    }
                }
            }
        }

        internal void reportError(Exception e, string className, string methodName)
        {
            // Adds the class and method names to the message and hands it, with this node as
            // source, to ModuleDB.reportError.
            string errMsg = "MDBTree ERROR: " + e.Message + " ,Class = " + className + ", Method=" + methodName;
            ModuleDB.reportError(this, errMsg);
        }


        /// <summary>
        /// check for COMException while communicating with the PI Server
        /// in case of COMExceptions, check if the there are any erros logged in the pi errors 
        /// (the exception mostly doesn't provide detils on why the call on pi failed)
        /// </summary>
        static internal bool checkCOMException(System.Exception ex, object source, bool showMsgBoxes, out string cause)
        {
            // Returns true when the exception is a COMException with one of the listed error
            // codes, false otherwise. cause is empty unless the server error list supplies one.
            bool msgDisplayed = false;
            bool msgBoxShown = false;
            cause = "";
            if (ex is COMException)
            {
                COMException coex = (COMException)ex;
                // For these two codes the source is cast to IPIServers and its error list is read;
                // the Cause of the first error becomes cause. If the cast or call throws, that
                // secondary failure is reported instead.
                if (coex.ErrorCode == -2147220011 ||
                    coex.ErrorCode == -2147219994)
                {
                    try
                    {
                        PISDKCommon.PIErrors errs;
                        ((IPIServers)source).GetObjServers(out errs, null);
                        if (errs != null && 0 < errs.Count)
                        {
                            msgDisplayed = true;
                            IEnumerator ie = errs.GetEnumerator();
                            // The enumerator is advanced once, so only the first logged error is
                            // read.
                            ie.MoveNext();

                            PIError pe = (PIError)ie.Current;
                            cause = (string)pe.Cause;
                        }
                    }
                    catch (System.Exception subex)
                    {
                        string errMsg = "MDBTree Error: " + subex.Message + " from TvwNode.checkComException";
                        ModuleDB.reportError(source, errMsg);
                    }
                }
                else if (coex.ErrorCode == -2147220215 ||
                         coex.ErrorCode == -2147219993 ||
                         coex.ErrorCode == -2147220221 ||
                         coex.ErrorCode == -2147220000 ||
                         coex.ErrorCode == -2147220203 ||
                         coex.ErrorCode == -2147220019 ||
                         coex.ErrorCode == -2147220005)
                {
                    if(showMsgBoxes)
                    {
                        string msg = "Object data is not available in the source server" + System.Environment.NewLine;
                        msg += "The object may have been deleted, renamed or you don't have permissions to view it";
                    }
                    msgDisplayed = true;
                }
            }
            // msgBoxShown is never set in this method, so every call, recognized or not, also
            // reports the exception text through ModuleDB.
            if (false == msgBoxShown)
            {
                ModuleDB.reportError(source, "Error " + ex.Message + " when accessing object data (TvwNode.checkComException)");
            }

            return msgDisplayed;
        }        
        
        private delegate void RestoreCursors();

        private void restoreTreeCursors()
        {
            // Sets both the control's cursor and the application's current cursor, because setting
            // only one may not change what the user sees while work runs on the UI thread.
            TreeView.Cursor = treeViewCursor;
            System.Windows.Forms.Cursor.Current = treeViewCursor;
        }

        private delegate void SetCursors(System.Windows.Forms.Cursor wCursor);
        private void setCursors(System.Windows.Forms.Cursor wCursor)
        {
            TreeView.Cursor = wCursor;
            System.Windows.Forms.Cursor.Current = wCursor;
        }

        /// <summary>
        /// Delegates are created once on first use and reused for every later marshalled call.
        /// </summary>
        private SetCursors setWaitCursors = null;
        private RestoreCursors restoreCursors = null;
        internal void setWaitCursor(Cursor wCursor)
        {
            // The current cursor is saved before switching so restoreTreeCursor can put it back.
            treeViewCursor = TreeView.Cursor;
            // Calls from a worker thread are marshalled with Invoke, which blocks until the UI
            // thread has changed the cursor.
            if (TreeView.InvokeRequired)
            {
                if (null == setWaitCursors)
                {
                    setWaitCursors = new SetCursors(setCursors);
                }
                TreeView.Invoke(setWaitCursors, new Object[] { wCursor });
            }
            else
            {
                setCursors(wCursor);
            }
        }

        internal void restoreTreeCursor()
        {
            // Same marshalling as setWaitCursor; it restores whatever cursor the last
            // setWaitCursor call saved.
            if (TreeView.InvokeRequired)
            {
                if (null == restoreCursors)
                {
                    restoreCursors = new RestoreCursors(restoreTreeCursors);
                }
                TreeView.Invoke(restoreCursors);
            }
            else
            {
                restoreTreeCursors();
            }
        }

        /// <summary>
        /// Get the MDB reference for this object
        /// </summary>
        public virtual object getMDBObject()
        {
            // Subclasses may override to supply a different reference; every accessor here
            // (ModuleRef, MDBObject, ModuleType) goes through this method.
            return sdkModule;
        }

        /// <summary>
        /// Get the MDB reference for this object
        /// </summary>
        [
        Description("Get the MDB reference for this object"),
        DefaultValue((string)null)
        ]
        public virtual object MDBObject
        {
            get
            {
                return getMDBObject();
            }
        }

        [
        Description("Get the Server for the object"),
        DefaultValue((string)null)
        ]
        public virtual global::PISDK.Server MyServer
        {
            get
            {
                // The base returns null, so getUID only synthesizes a UID when an overriding class
                // supplies a server.
                return null;
            }
        }

        /// <summary>
        /// Get/set the flag that indicates if this node is collapsed
        /// </summary>
        [
        Description("Get/set the flag that indicates if this node is collapsed"),
        DefaultValue((string)null)
        ]
        public bool IsCollapsed
        {
            get
            {
                return isCollapsed;
            }
            set
            {
                isCollapsed = value;
            }
        }

        /// <summary>
        /// Get/set the flag that indicates if the database reference is stale
        /// </summary>
        [
        Description("Get/set the flag that indicates if the database reference is stale"),
        DefaultValue((string)null)
        ]
        public bool RefreshPending
        {
            get
            {
                return refreshPending;
            }
            set
            {
                refreshPending = value;
            }
        }

        public TreeInstanceData TreeInstData
        {
            get
            {
                return treeInstance;
            }
        }

        /// <summary>
        /// Leaf state as last set by deleteTree or canAddNewChild.
        /// </summary>
        public bool isLeafNode()
        {
            return isLeaf;
        }

        /// <summary>
        /// Sets/gets the value that determines if the menu is disabled
        /// </summary>
        [
        Description("Sets/gets the value that determines if the menu is disabled"),
        ]
        public bool MenuIsDisabled
        {
            get
            {
                // Non-base nodes read and write the flag on the base node, so it is one shared
                // value per tree.
                if (IsBaseNode)
                    return n;
                else
                    return treeInstance.getBaseModule(this).MenuIsDisabled;
            }
            set
            {
                if (IsBaseNode)
                    n = value;
                else
                    treeInstance.getBaseModule(this).MenuIsDisabled = value;
            }
        }

        /// <summary>
        /// Handles three cases: a lone blank placeholder is removed, a collapsed node with a stale
        /// reference reloads its children, and otherwise nothing changes apart from clearing both
        /// flags.
        /// </summary>
        public virtual void expand()
        {
            // Every child is assumed to be a TvwNode because of the cast; the blank child is the
            // N_NONE placeholder added by canAddNewChild.
            if (null != Nodes && 1 == Nodes.Count && ((TvwNode)Nodes[0]).type == MDBNodeTypes.N_NONE && !isLeaf)
            {
                // remove blank node in case the parent is expanded
                // but has no children
                Nodes.Clear();
            }
            else if (isCollapsed && refreshPending)
            {
                // the node has children and its database reference is stale:
                // update the nodes for this item

                isCollapsed = false;

                // The KeyItem holds every tree node that shows the same SDK object, so its
                // updateNodes refreshes all of them together.
                KeyItem item = treeInstance.getUIDMap().getItem(getUID(false));
                
                if (item != null)
                {
                    // A worker is used only when the driver allows it, none is already running for
                    // this node, and incrementThreadCount returns a positive value. Because of
                    // short-circuiting the counter is only asked once the first two conditions
                    // hold.
                    if (treeInstance.getDBDriver().useUpdateThreads() &&
                        null == nodeUpdateThread &&
                        0 < treeInstance.incrementThreadCount()


                        )
                    {
                        updateDelegate updtDlgt = new updateDelegate(updateMethod);
                        // BeginInvoke on a delegate runs updateMethod on a thread-pool thread and
                        // returns at once, so expand does not wait for the reload.
                        updtDlgt.BeginInvoke(item, null, null);
                    }
                    else
                    {
                        // just update this one node

                        TreeView.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                        try
                        {
                            // Runs the reload inline under a wait cursor; a failure is reported
                            // and the cursor is still reset, to Default rather than to the
                            // previous cursor.
                            item.updateNodes(true, null, treeInstance.getDBDriver().getLastQueryDate(), true);
                        }
                        catch (System.Exception e2)
                        {
                            reportError(e2, "TvwNode", "Expand: Base");
                        }
                        TreeView.Cursor = System.Windows.Forms.Cursors.Default;
                    }
                }
            }
            // Both flags are cleared in every case, so the next expand does no reload until
            // something sets RefreshPending again.
            isCollapsed = refreshPending = false;
        }

        private delegate void updateDelegate(KeyItem item);
        /// <summary>
        /// Worker body started by expand: records its thread so expand will not start another,
        /// swallows any failure, then clears the marker and gives back the thread count that expand
        /// took.
        /// </summary>
        private void updateMethod(KeyItem item)
        {
            //Suppress exception if update fails
            nodeUpdateThread = Thread.CurrentThread;
            try
            {
                item.updateNodes(true, null, treeInstance.getDBDriver().getLastQueryDate(), true);
            }
            catch (System.Exception ) { }
            nodeUpdateThread = null;
            treeInstance.decrementThreadCount();
        }

        public void setImage(int imageIndex)
        {
            // Example: setImage(5) shows image 5 and sets useUserImage; setImage(-1) shows
            // defaultImage and clears it. Both image indexes are always set to the same value.
            int imgIndex = imageIndex;
            if (0 > imageIndex)
            {
                imgIndex = defaultImage;
                useUserImage = false;
            }
            else
            {
                useUserImage = true;
            }
            ImageIndex = SelectedImageIndex = imgIndex;
        }

        /// <summary>
        /// The result is cached in myUID. Example: text "Tank1" on server "S1" gives "Tank1_S1".
        /// With no UID and no server the result is null.
        /// </summary>
        public virtual string getUID(bool getFromObject)
        {
            // if UID isn't defined, then construct an artificial one
            if (null == myUID && null != MyServer)
            {
                myUID = Text + "_" + MyServer.Name;
            }

            return myUID;
        }

        public virtual string getName()
        {
            if (null == dbModName)
            {
                // default for untracked names (root server node, group nodes, etc.)
                return Text;
            }
            else
            {
                return dbModName;
            }
        }

        public MDBNodeTypes getNodeType()
        {
            return type;
        }

        /// <summary>
        /// Leaves the UID map only when an SDK object was registered, then drops the reference;
        /// deleteTree calls this before removing any nodes.
        /// </summary>
        public void disconnectFromMDB()
        {
            // remove from unique map
            if (sdkModule != null)
            {
                treeInstance.getUIDMap().removeItem(this);
            }
            sdkModule = null;
        }

        public virtual ContextMenu setMenuItems(ContextMenu nodeMenu, SortedList copyBuffer)
        {
            return nodeMenu;
        }

        public virtual DropTargetType isValidDropTarget(SortedList copyBuffer)
        {
            return DropTargetType.BadType;
        }

        /// <summary>
        /// A negative mainMenu works on the top-level items, otherwise on the submenu at that
        /// index. item 0 appends a new entry named name, a negative item marks entry |item|-1
        /// disabled, so -3 sets flag 2, and a positive item renames entry item-1 because positions
        /// are one-based. The result is always 0.
        /// </summary>
        public virtual int modifyMenuItem(ContextMenu menu, int mainMenu, int item, string name)
        {
            Menu.MenuItemCollection mnuItms;
            if (0 > mainMenu)
            {
                mnuItms = menu.MenuItems;
            }
            else
            {
                mnuItms = menu.MenuItems[mainMenu].MenuItems;
            }

            if (0 == item)
            {
                mnuItms.Add(name);
            }
            else if (0 > item)
            {
                // Uses the base node's flag array for that menu, so a negative mainMenu lands in
                // disabledMenuItems.
                bool[] ary = getDisabledItemArray(mainMenu);
                if (null != ary)
                {
                    ary[System.Math.Abs(item) - 1] = true;
                }
            }
            else
            {
                mnuItms[item - 1].Text = name;
            }
            return 0;
        }

        public virtual ITvwNode makeNewNode(MDBNodeTypes newType)
        {
            return null;
        }

        public virtual int deleteMe(MDBModifyTypes deleteAction)
        {
            // Deleting is left to deleteFromMDB, which returns -1 in the base class.
            int ret = deleteFromMDB(deleteAction);
            return ret;
        }

        public virtual int deleteFromMDB(MDBModifyTypes deleteAction)
        {
            return -1;
        }

        /// <summary>
        /// Disconnects this node from the map first, then removes the whole subtree depth-first and
        /// finally detaches this node from its parent.
        /// </summary>
        public virtual void deleteTree()
        {
            disconnectFromMDB();

            // remove the mode subtree 
            if (null != Nodes)
            {
                TvwNode child;
                // Children are visited from the last to the first, so removing one does not shift
                // the indexes still to be visited.
                for (int x = Nodes.Count - 1; x >= 0; x--)
                {
                    child = (TvwNode)Nodes[x];
                    // A blank N_NONE placeholder has no SDK object, so it is simply removed
                    // instead of being deleted recursively.
                    if (child.Text.Equals("") && child.getNodeType() == MDBNodeTypes.N_NONE)
                    {
                        Nodes.Remove(child);
                    }
                    else
                    {
                        child.deleteTree();
                    }
                }
            }

            // remove the mode from the tree
            if (null != Parent)
            {
                // Check if the parent now has zero children.  If so, mark it a leaf node,
                // since it will no longer expand.
                if ((null == Parent.Nodes) || (1 >= Parent.Nodes.Count))
                {
                    isLeaf = true;
                }
                // Removing from the parent is the last step, after every descendant is gone.
                Parent.Nodes.Remove(this);
            }
        }

        public virtual int copyTo(SortedList source, MDBModifyTypes sourceAction, MDBModifyTypes copyAction)
        {
            return -1;
        }

        public virtual bool moduleEdit(MDBModifyTypes editAction)
        {
            return false;
        }

        public virtual void updateNodes()
        {
        }

        /// <summary>
        /// Paints the highlight by hand, independent of the TreeView's own selection, so several
        /// nodes can look selected at once; deselecting sets a white background and normal text.
        /// </summary>
        public virtual void setSelected(bool select)
        {
            if (select)
            {
                base.BackColor = System.Drawing.SystemColors.Highlight;
                base.ForeColor = System.Drawing.SystemColors.HighlightText;
            }
            else
            {
                base.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.White);
                ForeColor = System.Drawing.SystemColors.WindowText;
            }
            multiSelectState = select;
        }

        public virtual bool getSelected()
        {
            // The TreeView's own selection wins; otherwise the manual multi-select flag decides.
            if (IsSelected)
            {
                return true;
            }
            return multiSelectState;
        }

        /// <summary>
        /// Appends this node's name, full path and persistence string to three accumulators
        /// separated by newlines, and returns false, appending nothing, if the same path is already
        /// there.
        /// </summary>
        public virtual bool getNameAndPersistenceStrings(ref string names, ref string paths, ref string persists)
        {
            string separator = "";
            // No separator before the first entry, so "" becomes "Pump" and not a leading newline.
            if (0 < names.Length)
            {
                separator = System.Environment.NewLine;
            }

            // A match only counts as a duplicate if it ends the string or is followed by a
            // newline. Example: paths "\\S\A" with this node at "\\S\A" gives index 0 and 5+0 >=
            // 5, so the node is skipped; a longer entry "\\S\AB" does not block "\\S\A".
            int index = paths.IndexOf(FullPathName);
            if (0 <= index)
            {
                int len = FullPathName.Length;
                if (len + index >= paths.Length ||
                    paths.Substring(index + len).StartsWith(System.Environment.NewLine, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            names += separator + getName();
            paths += separator + FullPathName;
            persists += separator + PersistenceString;
            return true;
        }

        public virtual bool isWriteable()
        {
            return false;
        }

        public virtual bool[] getDisabledItemArray(int mnuIndex)
        {
            // Only the base node owns arrays; menu 0 maps to the show items, menu 3 to the options
            // items, any other index to the main menu items.
            if (IsBaseNode)
            {
                if (0 == mnuIndex)
                    return disabledShowItems;
                else if (3 == mnuIndex)
                    return disabledOptionsItems;
                else
                    return disabledMenuItems;
            }
            // Non-base nodes forward to the tree's base node.
            TvwNode n = (TvwNode)treeInstance.getBaseModule(this);
            return n.getDisabledItemArray(mnuIndex);
        }

        /// <summary>
        ///    call recursively on all sub modules of the current module element
        ///    and delete every sub module including alias's and properties and remove the 
        ///    duplicate modules
        ///    </summary>
        protected int deleteBranch(PIModule module, bool thisValueOnly, string modulePath)
        {
            // Returns 0 on success, a COM error code when a removal or version step fails, or -1
            // on any other exception.
            PIModules children = null;
            PIModule tempMod = module;
            COMException e2 = null;
            try
            {
                // For a full delete, start from the newest version of the module and then walk
                // older versions one by one.
                if (false == thisValueOnly)
                {
                    // value for element that will remove all states
                    PITime dt = new PITime();
                    // int.MaxValue UTC seconds is the latest time the field can hold, so
                    // rtAtOrBefore yields the newest version; the PITime COM wrapper is released
                    // at once.
                    dt.UTCSeconds = int.MaxValue;
                    tempMod = (PIModule)module.Version.Value(dt, RetrievalTypeConstants.rtAtOrBefore);
                    if (Marshal.IsComObject(dt)) Marshal.ReleaseComObject(dt);
                }

                do
                {
                    // Each version has its own child collection; a null collection ends the delete
                    // with success.
                    children = (PIModules)tempMod.Version.ChildCollection();
                    if (null == children)
                    {
                        return 0;
                    }

                    // The loop runs once per child present at the start and always takes index 1,
                    // the first entry in these collections, because each removal shifts the rest
                    // down.
                    for (int x = children.Count; 0 < x; x--)
                    {
                        PIModule child = children[1]; // remove will cause an enumeration condition
                        e2 = null;
                        try
                        {
                            children.Remove(child); // delete the module - children will get deleted.

                        }
                        catch (COMException exp)
                        {
                            e2 = exp;
                        }
                        // For this error code the child is emptied first by deleting its own
                        // branch recursively, with the path extended by "\" and the child name,
                        // and then removed again.
                        if (null != e2 && -2147220213 == e2.ErrorCode)
                        {
                            deleteBranch(child, thisValueOnly, modulePath + "\\" + child.Name);
                            children.Remove(child);
                        }
                        else if (null != e2)
                        {
                            reportError(e2, "TvwNode", "DeleteBranch");
                            return e2.ErrorCode;
                        }
                        // After each removal the matching tree node is dropped from the view as
                        // well.
                        removeChildFromTree(child, modulePath);
                    }
                    // thisValueOnly clears only the version passed in and never steps back in
                    // history.
                    if (thisValueOnly)
                    {
                        return 0;
                    }

                    e2 = null;
                    try
                    {
                        // Steps to the next older version; the error code checked next means there
                        // is none left and ends the walk with success.
                        tempMod = (PIModule)tempMod.Version.PrevValue();
                    }
                    catch (COMException exp)
                    {
                        e2 = exp;
                    }
                    if (null != e2 && -2147220102 == e2.ErrorCode)
                    {
                        return 0;
                    }
                }
                while (e2 == null);
                // The loop stops on any other PrevValue failure, which is reported and returned as
                // the result.
                if (e2 != null)
                {
                    reportError(e2, "TvwNode", "DeleteBranch");
                    return e2.ErrorCode;
                }

            }
            catch (System.Exception e)
            {
                // Any non-COM failure in the walk is reported with the module name and returns -1.
                reportError(e, "TvwNode", "DeleteBranch:module=" + module.Name);
                return -1; // unknown error
            }
            return 0;
        }
        protected int copyBranch(
            object parent, // can be a server or a PIModule
            PIModule source,
            MDBModifyTypes copyAction,
            bool isTopLevel,
            string parentPath, bool isParent)
        {
            // Result convention shared by the copy methods: 0 success, 1 skipped by user choice,
            // negative to abort the operation.
            int ret = 0;

            // copy this module and children to the target module list
            bool isLatest = copyAction == MDBModifyTypes.MDBACT_PASTE_VALUES ||
                copyAction == MDBModifyTypes.MDBACT_PASTE_VALUES_TREE;
            bool addToParent = true;
            PIModule newParent = null;

            // For value pastes the source is replaced by its newest version, and each later pass
            // copies the next older one into the module created on the first pass.
            object parentObj = parent;
            PIModule sourceMod = source;
            if (isLatest)
            {
                // get the current value clip board
                PITime dt = new PITime();
                dt.UTCSeconds = int.MaxValue;
                sourceMod = (PIModule)source.Version.Value(dt, RetrievalTypeConstants.rtAtOrBefore);
                if (Marshal.IsComObject(dt)) Marshal.ReleaseComObject(dt);
            }

            COMException comExp;
            do
            {
                comExp = null;
                // create a copy list - PIModuleList from the source list of PIModules
                PIModuleList copyList = new PIModuleListClass();
                // Children of this version are snapshotted into a fixed list before the copy
                // starts, so the children copied are those present at that point.
                foreach (PIModule piSrcMod in (PIModules)sourceMod.Version.ChildCollection())
                {
                    copyList.Insert(piSrcMod);
                }

                ret = copyAModule(parentObj, sourceMod, copyList, parentPath, copyAction, isTopLevel, addToParent, isParent, out newParent);
                // Non-value pastes, or any negative result, end after a single pass.
                if (!isLatest || 0 > ret)
                {
                    break;
                }
                // From the second pass on, the version is added as a new value of the created
                // module rather than as a new module.
                addToParent = false;
                if (null != newParent)
                {
                    parentObj = newParent;
                }

                comExp = null;
                try
                {
                    sourceMod = (PIModule)sourceMod.Version.PrevValue();
                }
                catch (COMException coe)
                {
                    comExp = coe;
                }
                // Running out of older versions is the normal end and returns the last result.
                if (null != comExp && -2147220102 == comExp.ErrorCode)
                {
                    return ret;
                }
            }
            while (comExp == null); // continue creating copyies of the tree, for every value
            // Any other COM failure while stepping back is reported and its code returned.
            if (comExp != null)
            {
                reportError(comExp, "TvwNode", "CopyBranch; Source=" + source.Name);
                return comExp.ErrorCode;
            }
            return ret;
        }

        private int copyAModule(object parent,//add the copy to
                PIModule source, // The source to copy, current value or old value prior to current
                PIModuleList sourceList,// The fixed list of sub modules for source
                string parentPath,//Path of the parent, where the copy is added or where the copy will be added under 
                MDBModifyTypes copyAction, //action need to perform Copy, CopyTree, Paste etc
                bool isTopLevel, // true if this is the top most module selected
                bool addToParent,
                bool isParent, //true when the source is parent of the pasted object and the duplicate obejct name attribtue should be Copy of + source.Name
                out PIModule newParent)
        {
            int ret = 0;
            PIModule newMod = null;
            PIModules targetList = null;
            bool isLinkedMod = false;
            bool sameServer = false;
            object existingLinkedModule = null;
            // newParent is set only when a new module was created, which copyBranch uses as the
            // target for older values.
            newParent = null;

            try
            {
                // The target collection is the parent module's current children, or the top-level
                // modules of the database when the parent is a module database.
                if (parent is PIModule)
                {
                    targetList = (PIModules)((PIModule)parent).Version.ChildCollection();
                }
                else
                {
                    targetList = ((PIModuleDB)parent).PIModules;
                }
                try
                {
                    // Link detection only applies below the top level. If the source is a linked
                    // module on the same server it is inserted again as a link rather than copied;
                    // from another server the copy made earlier in this paste for that UID is
                    // reused.
                    if (!isTopLevel)
                    {
                        sameServer = this.MyServer.Name.ToLower() == source.Server.Name.ToLower();
                        isLinkedMod = ((ModuleNode)this).isLinkedModule(source);
                        if (isLinkedMod)
                        {
                            if (sameServer)
                            {
                                existingLinkedModule = source;
                                isLinkedMod = false;
                            }
                            else
                            {
                                existingLinkedModule = ModuleNode.linkedMap.getItem(source.UniqueID).MDBReference;
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                }

                string copyname = source.Name;
                //copies are not marked as linked
                try
                {
                    if (null == existingLinkedModule)
                    {
                        if (addToParent)
                        {
                            if (isParent)
                            {
                                // Pasting onto a module's own parent renames the copy, e.g. "Pump"
                                // becomes "Copy of Pump".
                                copyname = "Copy of " + copyname;
                            }
                            newMod = targetList.Add(copyname, source.Version.EffectiveDate);
                            newParent = newMod;
                        }
                        else
                        {
                            // In later passes parent is the module created in the first pass, and
                            // each older version becomes an extra value at that version's
                            // effective date.
                            newMod = (PIModule)((PIModule)parent).Version.AddValue(source.Version.EffectiveDate);
                        }
                    }
                    else
                    {
                        targetList.Insert((PIModule)existingLinkedModule);
                    }
                }
                catch (System.Runtime.InteropServices.COMException coe)
                {
                    // catch duplicate moduile exception if thats the thing. Dont do anything in the case where RetrieveTypes are rtAttimeinserted or rtAttimeOnorBefore
                    if (addToParent)
                    {
                        // A failed add goes to checkOverWriteState: 0 means go on, 1 means skip,
                        // and a negative error code is kept in ret so the whole paste stops.
                        if (0 <= (ret = checkOverWriteState(coe, parentPath + "\\" + source.Name, "PIModule", source)))
                        {
                            // When the user chose to overwrite, the existing same-name module is
                            // emptied (unless it is linked), removed from the list and from the
                            // tree, then added afresh or re-linked.
                            if (0 < overWriteFlag)
                            {
                                // delete the object first
                                newMod = targetList[(object)copyname];
                                if (!((OSIsoft.PISDK.Controls.ModuleNode)this).isLinkedModule(newMod))
                                {
                                    deleteBranch(newMod, false, parentPath + "\\" + copyname);
                                }
                                targetList.Remove(newMod);
                                removeChildFromTree(newMod, parentPath);

                                if (null == existingLinkedModule)
                                {
                                    newMod = targetList.Add(copyname, source.Version.EffectiveDate);
                                }
                                else
                                {
                                    targetList.Insert((PIModule)existingLinkedModule);
                                }
                            }
                            // Unless the answer was "yes to all", the flag goes back to -1 so the
                            // next conflict asks again.
                            if (2 != overWriteFlag)
                            {
                                overWriteFlag = -1; // ask for each copy
                            }
                        }
                    }
                } // catch COMExceptions

                // update contents of the copied node
                if (0 == ret && null == existingLinkedModule)
                {
                    if (isLinkedMod)
                    {
                        // Records source UID to new copy, so later links to the same source within
                        // this paste point at this copy.
                        ModuleNode.linkedMap.add(source.UniqueID, newMod);
                    }
                    ret = copyModuleData(newMod, source, sourceList, copyAction, parentPath + "\\" + source.Name);
                }//updates the module content
            }
            catch (System.Exception e)
            {
                reportError(e, "TvwNode", "CopyAModule; Source=" + source.Name);
                ret = -1; // unknown exception
            }
            return ret;
        }

        /// <summary>
        ///  copy contents of a PIModule to another PI Module
        ///  </summary>
        internal int copyModuleData(PIModule newMod, PIModule source, PIModuleList sourceChildren, MDBModifyTypes copyAction, string parentPath)
        {
            int ret = 0;

            // copy everything but the children
            newMod.Description = source.Description;
            newMod.Version.Comment = source.Version.Comment;

            try
            {
                // Setting the unit flag can fail on the target; the failure is ignored.
                newMod.IsPIUnit = source.IsPIUnit;
            }
            catch (System.Exception e) { }

            PIHeading objHeading = null;
            try
            {
                // Reading the heading can fail; the failure goes through checkCOMException for
                // logging and the copy goes on without a heading.
                objHeading = source.PIHeading;
            }
            catch (System.Exception e)
            {
                string cause;
                checkCOMException(e, source, true, out cause);
                //ignore the excpetion            
            }
            if (null != objHeading)    // PIHeading could be NULL
            {
                try
                {
                    // Setting the source heading directly works when it belongs to the target
                    // database; if that throws, an equivalent heading is located or created in the
                    // target database by name.
                    newMod.SetPIHeading(objHeading);
                    objHeading = newMod.PIHeading;
                }
                catch (System.Exception coe)// not an error if we can't find matching headings
                {
                    // Look for the heading we need (copy if necessary)
                    PIHeadingSet newSet = null;
                    PIHeading newHeading = null;
                    SortedList existingLevels = new SortedList();
                    PIHeadingSets newSets = newMod.Server.PIModuleDB.PIHeadingSets;
                    
                    //Get the PIHeadingSet (based on its name)
                    try
                    {
                        // Looks up the heading set by name, collects the levels already used so a
                        // copied heading can avoid them, then looks up the heading by name; a
                        // missing set or heading is left null.
                        newSet = newSets[source.PIHeading.PIHeadingSet.Name];
                        foreach (PIHeading h in newSet.PIHeadings)
                        {
                            existingLevels.Add(h.Level, h.Level);
                        }
                        //Get the PIHeading (based on its name)
                        newHeading = newSet.PIHeadings[source.PIHeading.Name];
                    }
                    catch (System.Exception e1) {
                        //Suppress exception
                    }

                    if (null == newHeading)
                    {
                        if (null == newSet)
                        {
                            // A missing set is created with the source set's name and description
                            // before the heading is copied into it.
                            newSet = newSets.Add(source.PIHeading.PIHeadingSet.Name, source.PIHeading.PIHeadingSet.Description);
                        }
                        if (newSet != null)
                        {
                            // The heading path passed for dialogs has the form \\server\set.
                            ret = copyAHeading(newSet.PIHeadings, source.PIHeading, existingLevels, "\\\\" + newSet.Server.Name + "\\" + newSet.Name, false);
                        }

                        if (0 > ret)
                        {
                            return ret;
                        }
                    }
                    // Afterwards the heading is assigned from the target set by name.
                    newMod.SetPIHeading(newSet.PIHeadings[source.PIHeading.Name]);
                }
            }

            // copy aliases
            if (0 <= (ret = copyAliases(newMod, source.PIAliases, parentPath)))
            {
                // copy properties
                if (0 <= (ret = copyProperties(newMod.PIProperties, source.PIProperties, parentPath)))
                {
                    // copy the children if not default
                    if (MDBModifyTypes.MDBACT_PASTE_ALL == copyAction || MDBModifyTypes.MDBACT_PASTE_VALUES_TREE == copyAction)
                    {
                        // Children come from the fixed list taken before copying, each extending
                        // the path with "\" and its name.
                        foreach (PIModule mod in sourceChildren)
                        {
                            ret = copyBranch(newMod, mod, copyAction, false, parentPath + "\\" + mod.Name, false);
                            if (0 > ret)
                            {
                                return ret;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        ///  copy one list of aliases to another
        ///  </summary>
        protected int copyAliases(PIModule targetList, PIAliases sourceList, string parentPath)
        {
            int ret = 0;
            // Stops at the first negative result; otherwise the last alias's result is returned,
            // so a final skip returns 1.
            foreach (PIAlias pa in sourceList)
            {
                ret = copyAnAlias(targetList, pa, parentPath, false);
                if (0 > ret)
                {
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        ///  copy one list of aliases to another
        ///  </summary>
        protected int copyAnAlias(PIModule targetList, PIAlias alias, string parentPath, bool isParent)
        {
            int ret = 0;
            PIPoint targetPt = null;
            string ptNewName = alias.Name;

            try
            {
                // The alias keeps the source point unless the user chose a replacement and a point
                // of the same name exists on the target server.
                targetPt = alias.DataSource;
                // Verify the target PIPoint is valid.
                // Deal with the case where the target PIPoint is missing
                if (-1 == tagReplaceFlag)
                {
                    // this is the first time here or we havn't found a missing 
                    // PT therfore we should ask the user 
                    if (alias.Server.Name != targetList.Server.Name)
                    {
                        //This is done to show when user copies attributes and tags from one server to another            
                        if (alias.DataSource.Server.Name != targetList.Server.Name)
                        {
                            // The current cursor is saved and restored around the modal dialog,
                            // which may change it.
                            Cursor currCsr = Cursor.Current;
                            AliasDSSelectDialog dlg = new AliasDSSelectDialog();
                            DialogResult res = dlg.ShowDialog();
                            Cursor.Current = currCsr;
                            if (DialogResult.Ignore == res)
                            {
                                tagReplaceFlag = 0; // leave the Point alone
                            }
                            else if (DialogResult.OK == res)
                            {
                                tagReplaceFlag = 1; // Replace the point.
                            }
                            else if (DialogResult.Abort == res)
                            {
                                tagReplaceFlag = 2; // cancel this copy/paste
                            }
                            else if (DialogResult.Retry == res)
                            {
                                tagReplaceFlag = 3; //rename the point 
                            }
                            else
                            {
                                // Any dialog result not listed aborts the whole copy with -1.
                                ret = -1; // abort the whole operation
                                return ret;
                            }
                        }
                    }
                    else
                    {
                        tagReplaceFlag = 0; // no problem
                    }
                }
                // do the actions, depending on user choice
                if (1 <= tagReplaceFlag)
                {
                    try
                    {
                        // find the tag on the target pi server 
                        targetPt = targetList.Server.PIPoints[targetPt.Name];
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        if (2 == tagReplaceFlag) // skip the point
                        {
                            return 1;
                        }
                    }
                }
                // Pasting onto the parent prefixes the alias name with "Copy of ".
                if (isParent)
                {
                    ptNewName = "Copy of " + ptNewName;
                }
               
                targetList.PIAliases.Add(ptNewName, targetPt, alias.IsBatchAnchored);

            }
            catch (System.Runtime.InteropServices.COMException coe)
            {
                // The conflict path uses "|" between module and alias, matching the alias form of
                // getMDBPathForNode.
                if (0 <= (ret = checkOverWriteState(coe, parentPath + "|" + ptNewName, "PIAlias", alias)))
                {
                    if (0 < overWriteFlag)
                    {
                        // need to delete the object
                        PIAlias tempAliasToBeRemoved = targetList.PIAliases[ptNewName];
                        PIModule ownerMod = (PIModule)tempAliasToBeRemoved.Parent;
                        // Tree nodes for an alias are keyed as name + "_|_" + owner module UID +
                        // "_" + server ID. Every node in that entry is deleted from the tree,
                        // walking the list from the end, before the alias is replaced.
                        string uid = ptNewName + "_|_" + ownerMod.UniqueID + "_" + ownerMod.Server.ServerID;
                        KeyItem item = treeInstance.getUIDMap().getItem(uid);
                        for (int i = item.NodeList.Count - 1; i >= 0; i--)
                        {
                            ITvwNode node = (ITvwNode)item.NodeList[i];
                            node.deleteTree();
                        }
                        targetList.PIAliases.Remove(ptNewName);
                        targetList.PIAliases.Add(ptNewName, targetPt, alias.IsBatchAnchored);
                    }
                    // Unless "yes to all" was chosen, the next conflict asks again.
                    if (2 != overWriteFlag)
                    {
                        overWriteFlag = -1; // ask for each copy
                    }
                }
            }

            return ret;
        }

        /// <summary>
        ///  copy one Properties to another
        ///  </summary>
        protected int copyProperties(PIProperties targetList, PIProperties sourceList, string parentPath)
        {
            int ret = 0;
            // Stops on the first negative result; a skip (1) does not stop the loop.
            foreach (PIProperty prop in sourceList)
            {
                ret = copyAProperty(targetList, prop, true, parentPath, false);
                if (0 > ret)
                {
                    return ret;
                }
            }
            return ret;
        }

        /// <summary>
        ///  copy one property to another
        /// </summary>
        protected int copyAProperty(PIProperties targetList, PIProperty prop,
            bool copyAll, string parentPath, bool isParent)
        {
            // Adds the property with the source value, resolving a name conflict through
            // checkOverWriteState, and then copies its subproperties recursively when copyAll is
            // true.
            int ret = 0;
            PIProperty newProp = null;
            string propNewName = prop.Name;

            if (isParent)
            {
                propNewName = "Copy of " + propNewName;
            }

            try
            {
                // add copy to target
                newProp = targetList.Add(propNewName, prop.Value);
            }
            catch (System.Runtime.InteropServices.COMException coe)
            {
                if (0 <= (ret = checkOverWriteState(coe, parentPath + "|" + propNewName, "PIProperty", prop)))
                {
                    if (0 < overWriteFlag)
                    {
                        // need to delete the object
                        newProp = targetList[(object)propNewName];

                        // On overwrite, every tree node for the existing property is deleted,
                        // walking from the end, before the property is removed and added again.
                        KeyItem item = treeInstance.getUIDMap().getItem(Property.getUIDForProperty(propNewName, newProp));
                        for (int i = item.NodeList.Count - 1; i >= 0; i--)
                        {
                            ITvwNode node = (ITvwNode)item.NodeList[i];
                            node.deleteTree();
                        }

                        targetList.Remove(newProp);

                        newProp = targetList.Add(propNewName, prop.Value);
                    }
                    if (2 != overWriteFlag)
                    {
                        overWriteFlag = -1; // ask for each copy
                    }
                }
            }

            // Subproperties are only copied after a successful add; a skipped property keeps its
            // existing children.
            if (0 == ret)
            {
                // copy recursively
                if (copyAll)
                {
                    ret = copyProperties(newProp.PIProperties, prop.PIProperties, parentPath);
                }
            }
            return ret;
        }

        /// <summary>
        ///  copy one list of headings to another
        /// </summary>
        protected int copyHeadings(PIHeadings targetList, PIHeadings sourceList, string parentPath)
        {
            // Collects the levels already used in the target so that copyAHeading can detect
            // clashes, then copies each source heading and stops at the first negative result.
            int ret = 0;

            // make a list of the existing target levels
            SortedList existingLevels = new SortedList();
            foreach (PIHeading head in targetList)
            {
                existingLevels.Add(head.Level, head.Level); // make a list of the
                // existing target  levels
            }

            // move through the source copying as we go
            foreach (PIHeading head in sourceList)
            {
                ret = copyAHeading(targetList, head, existingLevels, parentPath, false);
                if (0 > ret)
                {
                    return ret;
                }
            }
            return ret;
        }
        /// <summary>
        /// copy a heading from source to target
        /// </summary>
        protected int copyAHeading(
            PIHeadings targetList,
            PIHeading head,
            SortedList reservedLevels,
            string parentPath,
            bool isParent)
        {
            // Copies one heading into the target, resolving level clashes with the user and moving
            // the heading to a free level when asked. Returns 1 when the user keeps the existing
            // heading, -1 on cancel, otherwise the overwrite outcome.
            int ret = 0;
            PIHeading newHead = null;
            int headIndex = head.Level;
            int existingIndex = -1;
            string hdgCopyName = head.Name;

            if (isParent)
            {
                hdgCopyName = "Copy of " + hdgCopyName;
            }

            try
            {
                // If a heading with the copy's name already exists, its level is freed, since that
                // heading is the one to be replaced.
                existingIndex = targetList[hdgCopyName].Level;
                // remove this level, we will add it to the target and it will use
                // what ever level has a problem or is not set at this time
                reservedLevels.Remove(existingIndex);
            }
            catch (System.Exception e) { } // ignore exceptions here

            //check if the heading level is used
            if (reservedLevels.ContainsKey(headIndex))
            {
                // Only the first clash asks; the answer is kept in headingReplaceFlag.
                if (-1 == headingReplaceFlag)
                {
                    // this is the first time here, therefore we should ask the user 
                    HeadingLevelDialog dlg = new HeadingLevelDialog();
                    dlg.HeadingLevel = headIndex;
                    dlg.SetName = parentPath;
                    Cursor currCsr = Cursor.Current;
                    DialogResult res = dlg.ShowDialog();
                    Cursor.Current = currCsr;
                    if (DialogResult.Yes == res)
                    {
                        headingReplaceFlag = 1; // Replace the heading level
                    }
                    else if (DialogResult.No == res)
                    {
                        headingReplaceFlag = 0; // leave the heading level alone
                    }
                    else if (DialogResult.OK == res)
                    {
                        headingReplaceFlag = 2; // assign new level 
                    }
                    else
                    {
                        return -1; // cancel copy 
                    }
                }
                // do the appropriate thing depending on the setting
                if (0 == headingReplaceFlag) // leave the existing heading alone
                {
                    // Keeping the existing heading skips this one with 1.
                    return 1;
                }
                else if (0 < headingReplaceFlag) // new level for this heading
                {
                    // find the next available level
                    int maxLevel = -1; // no levels are used
                    // The new level is one above the highest level in use. Example: used levels
                    // {1, 2, 5} give level 6; with no levels in use, 0.
                    foreach (int lvl in reservedLevels.Keys)
                    {
                        if (maxLevel < lvl)
                        {
                            maxLevel = lvl;
                        }
                    }
                    headIndex = maxLevel + 1; // next level is 1 greater than the 
                    // highest level
                }
                // Answer 1 applies to this heading only, so the next clash asks again; answer 2
                // persists.
                if (1 == headingReplaceFlag) // ask for each object
                {
                    headingReplaceFlag = -1;
                }
            }

            // copy everything over - level is part of the header, 
            // if its still contended it will throw userFailure
            try
            {
                newHead = targetList.Add(hdgCopyName, head.Description, headIndex);
            }
            catch (System.Runtime.InteropServices.COMException coe)
            {
                if (0 <= (ret = checkOverWriteState(coe, parentPath + "\\" + hdgCopyName, "PIHeading", head)))
                {
                    if (0 < overWriteFlag)
                    {
                        // need to delete the object
                        newHead = targetList[hdgCopyName];

                        // Heading tree nodes are keyed as UniqueID + "_" + server ID; only the
                        // first node in the entry is deleted before the heading is replaced.
                        KeyItem item = treeInstance.getUIDMap().getItem(newHead.UniqueID + "_" + newHead.Server.ServerID);
                        if (null != item && item.NodeList.Count > 0)
                        {
                            ITvwNode node = (ITvwNode)item.NodeList[0];
                            node.deleteTree();
                        }

                        targetList.Remove(newHead);
                        newHead = targetList.Add(hdgCopyName, head.Description, headIndex);
                    }
                    // Unless "yes to all" was chosen, the next conflict asks again.
                    if (2 != overWriteFlag)
                    {
                        overWriteFlag = -1; // ask for each copy
                    }
                }
            }

            return ret;
        }

        /// <summary>
        ///     decide how to continue a copy that failed with a COM exception
        /// </summary>
        protected int checkOverWriteState(COMException comException, string objName, string objType, object source)
        {
            // Returns 0 to retry or overwrite, 1 to skip, otherwise the negative COM error code,
            // which makes every copy method abort.
            int ret = comException.ErrorCode;
            int tempRet = ret;
            // For these three codes the user decides through the overwrite dialog, unless "yes to
            // all" was already chosen.
            if (comException.ErrorCode == -2147220214 ||
                comException.ErrorCode == -2147220447 ||
                comException.ErrorCode == -2147220001)
            {
                // ret should be 0 (a good return) if the answer indicates we should
                // still try the operation
                if (2 == overWriteFlag) // forced answer to yes for overwrite
                {
                    tempRet = 0;
                }
                else
                {
                    FileOpDialog dlg = new FileOpDialog();
                    Cursor currCsr = Cursor.Current;
                    dlg.ObjectName = objName;
                    dlg.ObjectType = objType;
                    DialogResult res = dlg.ShowDialog();
                    // Yes gives 0 with flag 1, No gives 1 with flag 0, and yes-to-all gives 0 with
                    // flag 2. Any other result leaves the error code, which aborts.
                    if (DialogResult.Yes == res) // overwrite
                    {
                        tempRet = 0;
                        overWriteFlag = 1; // set to check every time
                    }
                    else if (DialogResult.No == res) // don't
                    {
                        tempRet = 1;
                        overWriteFlag = 0; // set to check every time
                    }
                    else if (DialogResult.OK == res) // yes to all
                    {
                        tempRet = 0;
                        overWriteFlag = 2; // copy all
                    }
                    Cursor.Current = currCsr;
                }
            }
            else
            {
                // background exception - tell the databse to report it
                string cause = null;
                if (checkCOMException(comException, source, false, out cause))
                {
                    string txt = "Can not copy object:" + Environment.NewLine + objName + Environment.NewLine;
                    if (null != cause && 0 < cause.Length)
                    {
                        txt += "Server " + cause + " not defined" + Environment.NewLine;
                    }
                    else
                    {
                        txt += "Object data is not available in the sever. Object may have been be deleted, renamed or you don't have permissions to access it." + Environment.NewLine;
                    }

                    Cursor currCsr = Cursor.Current;

                    ObjectNotFoundDlg dlg = new ObjectNotFoundDlg();
                    dlg.ErrorMessage = txt;
                    if (DialogResult.Yes == dlg.ShowDialog())
                    {
                        tempRet = 1;
                        overWriteFlag = 0; // set to check every time
                    }
                    Cursor.Current = currCsr;
                }
                else // some other bad exception
                {
                    // An unrecognized code is reported and its error code returned, so the copy
                    // aborts.
                    reportError(new Exception("COM Exception for " + objName), "ITvwNode", "copy: errCode=" + ret.ToString());
                }
            }
            return tempRet;
        }

        // find the node matching the module - delete it from the tree
        private void removeChildFromTree(PIModule childMod, string parentPath)
        {
            // Looks up every tree node showing the module by its UniqueID; with none the call
            // returns at once.
            KeyItem mapItem = treeInstance.getUIDMap().getItem(childMod.UniqueID);
            if (null == mapItem || 0 == mapItem.NodeCount)
            {
                return;
            }
            foreach (TvwNode node in mapItem.NodeList)
            {
                // Only the first node whose path starts with parentPath is deleted, so other views
                // of the module elsewhere stay.
                if (0 == node.FullPathName.IndexOf(parentPath))
                {
                    // we have a match - remove it
                    node.deleteTree();
                    break;
                }
            }
            // edit call was not simulated when removing copy of tree
            // edit will not be called if we are deleting the outdated copy - need to simulate an edit call
            if (this is ModuleNode)
            {
                ((ModuleNode)this).updateLinkImages(childMod, false);
            }
        }

        /// <summary>
        /// Picks the node that receives a new child of the given type: this node for modules and
        /// units, the " Aliases" or " Properties" group child for aliases and properties, or a new
        /// group node that is not added to the tree when none exists. Any other type gives null.
        /// </summary>
        internal ITvwNode makeNodeForType(MDBNodeTypes nodeType)
        {
            ITvwNode nextNode = null;
            switch (nodeType)
            {
                case MDBNodeTypes.N_MODULE:
                case MDBNodeTypes.N_PIUNIT:
                    nextNode = this;
                    break;
                case MDBNodeTypes.N_ALIAS:
                    foreach (TreeNode child in Nodes)
                    {
                        // Group children are matched by their exact text, which starts with a
                        // space.
                        if (child.Text.Equals(" Aliases"))
                        {
                            nextNode = (ITvwNode)child;
                            break;
                        }
                    }
                    if (null == nextNode)
                    {
                        nextNode = new Aliases("AliasesTemp", (PIModule)sdkModule, treeInstance);
                    }
                    break;

                case MDBNodeTypes.N_PROPERTY:
                    foreach (TreeNode child in Nodes)
                    {
                        if (child.Text.Equals(" Properties"))
                        {
                            nextNode = (ITvwNode)child;
                            break;
                        }
                    }
                    if (null == nextNode)
                    {
                        nextNode = new CProperties("PropertiesTemp", (PIModule)sdkModule, treeInstance);
                    }
                    break;
            }
            return nextNode;
        }

        /// <summary>
        /// Seeds the path cache; getMDBPathForNode then returns it without walking the tree.
        /// </summary>
        internal void setMDBPathForNode(string fullPathName)
        {
            fullPath = fullPathName;
        }
        /// <summary>
        /// Seeds the persistence cache; getPersistenceString then returns it without asking the SDK
        /// object.
        /// </summary>
        internal void setPersistenceStr(string persistStr)
        {
            this.persistStr = persistStr;
        }
        /// <summary>
        /// Builds the path from this node up to the root, prepending each node's segment and the
        /// separator that joins it to the part already built, then caches the result.
        /// </summary>
        private string getMDBPathForNode()
        {
            string path = "";
            string sep = "";
            string opt = "";
            string acc = "";

            TvwNode node = this;

            if (null != fullPath)
            {
                return fullPath;
            }

            do
            {
                path = node.getName();
                switch (node.getNodeType())
                {
                    // Group nodes add no text of their own. Above an alias or property they set
                    // the separator that joins the owning module to it: "|" for aliases and "||"
                    // for properties.
                    case MDBNodeTypes.N_HEADINGSETS:
                    case MDBNodeTypes.N_MODULES:
                    case MDBNodeTypes.N_ALIASES:
                    case MDBNodeTypes.N_PROPERTIES:
                        opt = path = "";
                        if (0 < acc.Length)
                        {
                            if (MDBNodeTypes.N_ALIASES == node.getNodeType())
                            {
                                sep = "|";
                            }
                            else if (MDBNodeTypes.N_PROPERTIES == node.getNodeType())
                            {
                                sep = "||";
                            }
                        }
                        break;

                    case MDBNodeTypes.N_MODULE:
                    case MDBNodeTypes.N_PIUNIT:
                        // A module with no tree parent is a root; its database path is rebuilt by
                        // following the first entry of ParentList up to the top and prefixing
                        // \\server. Example: module B under A on server S gives \\S\A\B.
                        if (null == node.Parent) // root module
                        {
                            PIModule tempMod = (PIModule)node.MDBObject;
                            while (0 < tempMod.ParentList.Count)
                            {
                                PIModule par = tempMod.ParentList[1];
                                path = par.Name + "\\" + path;
                                tempMod = par;
                            }
                            path = "\\\\" + tempMod.Server.Name + "\\" + path;
                        }
                        // A pending group separator wins over "\". Example: alias Temp under
                        // module Pump gives \\S\Pump|Temp, property Max gives \\S\Pump||Max, and
                        // child module Valve gives \\S\Pump\Valve.
                        if (0 < sep.Length)
                        {
                            opt = sep;
                            sep = "";
                        }
                        else if (0 < acc.Length)
                        {
                            opt = "\\";
                        }
                        break;

                    case MDBNodeTypes.N_DATABASE:
                        if (0 < acc.Length)
                        {
                            opt = "\\";
                        }
                        // A database node contributes \\ plus its text, e.g. \\S.
                        path = "\\\\" + node.Text;
                        break;

                    case MDBNodeTypes.N_PROPERTY:
                        if (0 < acc.Length)
                        {
                            // Nested properties are joined with a single "|", e.g.
                            // \\S\Pump||Limits|Max.
                            opt = "|";
                        }
                        break;
                    default:
                        if (0 < acc.Length)
                        {
                            opt = "\\";
                        }
                        break;
                }

                if (null != node)            // paranoid:
                {
                    node = (TvwNode)node.Parent;
                }
                // acc grows from the bottom up: the current node's text, then its separator, then
                // everything below it.
                acc = path + opt + acc;
            }
            while (null != node);
            fullPath = acc;
            return acc;
        }

        private string getPersistenceString()
        {
            IPIPersist piObj = null;
            // Fetched only once; a cast failure or exception leaves an empty string, which is kept
            // as the cached value.
            if (persistStr == null)
            {
                persistStr = "";
                try
                {
                    piObj = (IPIPersist)sdkModule;
                    if (piObj != null)
                    {
                        persistStr = piObj.Persist();
                    }
                }
                catch (System.Exception e)
                {
                }
            }
            return persistStr;
        }

        internal bool canAddNewChild(bool insertBlankIfEmpty)
        {
            // Root nodes always give false. Returns true when the node's children are known:
            // either expanded with none (the leaf flag is then cleared) or already holding a real,
            // non-blank first child.
            bool retFlag = false;
            // empty child lists give a +expand node
            if (null != Parent)
            {
                if (0 == Nodes.Count && IsExpanded)
                {
                    retFlag = true;
                    // when expanding first time for a leaf set it to be not a leaf
                    isLeaf = false;
                }
                else if (0 < Nodes.Count && 0 < Nodes[0].Text.Length)
                {
                    retFlag = true;
                }
                else if (0 == Nodes.Count)
                {
                    // A collapsed childless node can get a blank placeholder so that the tree
                    // shows an expand button; the result stays false.
                    if (insertBlankIfEmpty)
                    {
                        Nodes.Add(new TvwNode("", MDBNodeTypes.N_NONE, null, null));
                        isLeaf = false;
                    }
                }
            }
            return retFlag;
        }

        /// <summary>
        /// Classifies putting refNode onto node: same path or UID gives MySelf, a different server
        /// or the same location gives Valid, and node lying under refNode gives Child or
        /// GrandChild. refNode lying directly under node gives Parent; anything else gives Valid.
        /// </summary>
        internal DropTargetType isThisValidCopyNode(TvwNode refNode, TvwNode node)
        {
            // Not allowed
            if (node.FullPathName.Equals(refNode.FullPathName))
            {
                return DropTargetType.MySelf;
            }
            else if (node.getUID(false).Equals(refNode.getUID(false)))
            {
                return DropTargetType.MySelf;
            }

            DropTargetType ret = DropTargetType.Valid;

            // one of the delimiters '|' or '\'
            char[] delimiter = { '|', '\\' };
            int refLastIndex = refNode.FullPathName.LastIndexOfAny(delimiter);
            int lastIndex = node.FullPathName.LastIndexOfAny(delimiter);

            // this node is a different server
            if (!(refNode.MyServer.Name.Equals(node.MyServer.Name)))
            {
                return ret;
            }

            // are we dropping onto the same exact location
            if (refLastIndex == lastIndex &&
                refNode.FullPathName[refLastIndex] == node.FullPathName[lastIndex])
            {
                return ret; // copy on itself
            }

            // Disallowed scenarios include dropping onto parents and grandchildren

            // is node a grandchild of the reference node
            else if (0 == node.FullPathName.IndexOf(refNode.FullPathName))
            {
                // dropping onto a new node
                if (0 < node.FullPathName.IndexOf(@"\", refNode.FullPathName.Length + 1))
                {
                    ret = DropTargetType.GrandChild;
                    return ret;
                }
                // if one group node is the parent of the other, forbid the drop
                else
                {
                    ret = DropTargetType.Child;
                    return ret;
                }
            }

            // is node a parent of reference node? Disallow
            else if (0 == refNode.FullPathName.IndexOf(node.FullPathName))
            {
                // Check the parents
                string sub = refNode.FullPathName.Substring(node.FullPathName.Length + 1);
                // Example: ref \\S\A\B and node \\S\A leave sub "B" with no "\", so node is the
                // direct parent and the drop is refused.
                int subIndex = sub.IndexOf(@"\");
                if (refNode.getNodeType() == MDBNodeTypes.N_ALIAS ||
                    refNode.getNodeType() == MDBNodeTypes.N_PROPERTY)
                {
                    if (refNode.getNodeType() == MDBNodeTypes.N_PROPERTY)
                    {
                        // Properties are joined to their module with "||", so one leading "|" is
                        // dropped before testing for a deeper level.
                        sub = sub.Remove(0, 1);
                    }
                    if (0 > sub.IndexOf("|"))
                    {
                        // disallow the parent
                        ret = DropTargetType.Parent;
                    }
                }
                else if (0 > subIndex)
                {
                    ret = DropTargetType.Parent;
                }
            }

            return ret;
        }

        /// <summary>
        /// Update MDB reference for this an object
        /// </summary>
        internal virtual void updateMDBValueRef(object newValue)
        {
            // Replaces the SDK reference and pushes it into the shared KeyItem so every node
            // showing the same UID sees the new object. Any failure, such as no map entry for the
            // UID, is ignored.
            try
            {
                sdkModule = newValue;

                // maintain unique map 
                KeyItem keyItem = treeInstance.getUIDMap().getItem(getUID(false));
                keyItem.updateReference(sdkModule);
            }
            catch (System.Exception e)
            {
            }
        }
    }

}
