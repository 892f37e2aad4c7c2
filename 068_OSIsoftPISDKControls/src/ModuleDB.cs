/*
 * Drives the module-database tree shown by an MDBTreeNet control, using the control's options, its
 * TreeView, an SDK wrapper and a TreeInstanceData that maps UID strings to KeyItem entries. reset
 * rebuilds the server root nodes and makeRootNodes swaps in new ones; expandNode and refreshTree
 * fill in nodes, and refreshTree runs either on the calling thread or through an asynchronous
 * delegate tracked by refresThread and the instance's thread count. doDBModify carries out cut,
 * copy, paste, link, delete, edit and rename. It passes selections between makeDataObject and
 * restoreFromDatObject through the clipboard or the control's selectBuffer. getModuleByPath walks
 * a path split by '\', '|' and '||' through SDK collections and tree nodes, and falls back to a
 * direct SDK lookup. The static theMainControl is taken from the first instance built and serves
 * the static error and time helpers, and many public methods return at once after Dispose has set
 * IsDisposed.
 */
using System;
using System.Threading;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;

using PISDK;
using PISDKDlg;
using PISDKCommon;


namespace OSIsoft.PISDK.Controls
{
    /// <summary>
    /// Summary description for ModuleDB.
    /// </summary>
    partial class ModuleDB : IModuleDB
    {
        /// <summary>
        /// The control this instance serves; its option properties are read on each call instead of
        /// being cached here.
        /// </summary>
        MDBTreeNet theControl;

        /// <summary>
        /// Shared by every instance and assigned only by the first constructor call that finds it
        /// null, so errors from later instances are reported through the first control.
        /// </summary>
        internal static MDBTreeNet theMainControl = null;

        /// <summary>
        /// Owns the UID map, the base nodes and the background-thread counter; Dispose releases it
        /// and sets it to null.
        /// </summary>
        TreeInstanceData instData;
        SDKInterface piSDK;
        TreeView moduleTree;
        MDBModifyTypes sourceActionSel;

        /// <summary>
        /// While true, expandNode returns without work; makeRootNodes sets it around adding and
        /// expanding new roots.
        /// </summary>
        bool disableNodeExpand = false;

        string lastEvtModule;
        EventActionConstants lastEvtAction;
        long lastEvtTickCount;

        public ModuleDB(MDBTreeNet mainControl, TreeView mainTree, SDKInterface piSDKClass)
        {
            theControl = mainControl;
            // Only the first instance becomes the static main control; later instances keep their
            // own control in theControl only.
            if (null == theMainControl)
            {
                theMainControl = mainControl;
            }
            piSDK = piSDKClass;
            moduleTree = mainTree;
            // The instance data gets a back reference to this object, so it is created last, after
            // the tree and SDK fields are set.
            instData = new TreeInstanceData(this);
        }

        //==============================================
        // Release resources
        bool disposing = true;

        /// <summary>
        /// The body runs once: disposing starts true and is cleared at the end, so a second call
        /// does nothing. Any exception during cleanup is swallowed.
        /// </summary>
        public void Dispose()
        {
            if (disposing)
            {
                try
                {
                    GC.SuppressFinalize(this);

                    // Set before the refresh thread is aborted so that refreshMethod's loop and
                    // the guarded public methods stop early.
                    IsDisposed = true;
                    if (refresThread != null)
                    {
                        // An aborted refreshMethod does not reach its own decrement, because a
                        // ThreadAbortException is raised again at the end of its catch block, so
                        // the count is lowered here on its behalf.
                        instData.decrementThreadCount();
                        try
                        {
                            refresThread.Abort();
                        }
                        catch (Exception)
                        { }
                    }

                    // Each root node tears down its own subtree before the instance data is freed.
                    foreach (TreeNode tn in moduleTree.Nodes)
                    {
                        ((ITvwNode)tn).deleteTree();
                    }

                    instData.freeResources();
                    instData = null;
                }
                catch (Exception)
                { }
            }

            disposing = false;
        }


        //==============================================
        // Class ModuleDB Methods

        internal static void reportError(object sender, string errMsg)
        {
            try
            {
                // If theMainControl is still null, the resulting NullReferenceException is
                // swallowed and no error event is raised; the event always carries code 0.
                if (!theMainControl.IsDisposed)
                {
                    theMainControl.fireErrorEvent(sender, errMsg, 0);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Returns false when the main control is disposed or cannot be read, so callers fall back
        /// to local time.
        /// </summary>
        internal static bool useServerTime()
        {
            try
            {
                if (!theMainControl.IsDisposed)
                {
                    return theMainControl.UseServerTime;
                }
            }
            catch (Exception)
            { }
            return false;
        }



        /// <summary>
        /// Returns an empty string when the main control is disposed or cannot be read.
        /// </summary>
        internal static string getHelpNamespace()
        {
            try
            {
                if (!theMainControl.IsDisposed)
                {
                    return theMainControl.HelpNamespace;
                }
            }
            catch (Exception)
            { }
            return "";
        }



        //==============================================
        // Interface IModuleDB methods

        //
        // Set the server and disable all existing server names
        public void reset(string[] serverNames, bool forceInit)
        {
            // Drops every node and any refresh in progress, then adds one DBNode per name in the
            // order given; forceInit also asks the SDK wrapper to reinitialize its servers.
            if (IsDisposed)
            {
                return;
            }

            // The cursor is saved from the tree but restored through Cursor.Current, matching how
            // it was changed.
            Cursor saveCursor = moduleTree.Cursor;
            Cursor.Current = Cursors.WaitCursor;
            moduleTree.BeginUpdate();
            try
            {
                // A running threaded refresh would otherwise keep updating nodes that are about to
                // be freed, so it is counted down and aborted first.
                if (refresThread != null)
                {
                    instData.decrementThreadCount();
                    try
                    {
                        refresThread.Abort();
                    }
                    catch (Exception)
                    { }
                    refresThread = null;
                }
                // Resources are freed before the node collection is cleared, and a full collection
                // is forced afterwards.
                instData.freeResources();
                moduleTree.Nodes.Clear();
                GC.Collect();
                // A null serverNames throws here; the catch reports it and the tree stays empty.
                for (int i = 0; i < serverNames.Length; i++)
                {
                    moduleTree.Nodes.Add(new DBNode(serverNames[i], null, instData));
                }
                if (forceInit)
                {
                    piSDK.reinitializeServers();
                }

            }
            catch (Exception e)
            {
                reportError(e, "ModuleDB", "Reset");
            }
            // BeginUpdate and EndUpdate always pair up because every exception inside the try is
            // caught.
            moduleTree.EndUpdate();
            Cursor.Current = saveCursor;
        }

        //
        // Expand the selected node
        private delegate void refreshDelegate(TreeNodeCollection nodes, PITimeServer.PITimeFormat ptFmt);

        public void expandNode( ITvwNode node)
        {
            // Returns without work during makeRootNodes or after Dispose; failures from
            // node.expand are reported, not thrown.
            if (disableNodeExpand || IsDisposed)
            {
                return;
            }
            
            Cursor saveCursor = moduleTree.Cursor;
            Cursor.Current = Cursors.WaitCursor;
            moduleTree.BeginUpdate();
            try
            {
                node.expand();
            }
            catch (Exception e)
            {
                reportError(e, "ModuleDB", "Expand");
            }
            moduleTree.EndUpdate();
            Cursor.Current = saveCursor;
        }

        //
        // Refresh the current tree
        public void refreshTree()
        {
            // Returns early only when a refresh thread exists and the object is disposed.
            if (null != refresThread && IsDisposed)
            {
                return;
            }

            bool doThreads = useUpdateThreads();
            // With update threads on, a request made while a refresh is still running is dropped,
            // not queued.
            if(doThreads && null != refresThread)
            {
                return;
            }

            // The format object is built only when QueryDate is set. With local time its UTC
            // seconds are copied here; with server time refreshMethod fills it in for each
            // server's time zone.
            PITimeServer.PITimeFormat theQDFmt = null;
            if (null != theControl.QueryDate)
            {
                theQDFmt = new PITimeServer.PITimeFormatClass();
                if(!theMainControl.UseServerTime)
                {
                    theQDFmt.UTCSeconds = (theControl.QueryDate).UTCSeconds;
                }
            }
            
            // Painting is suspended only for synchronous refreshes; a background refresh could
            // still be changing nodes when this method returns.
            if (!doThreads)
            {
                moduleTree.BeginUpdate();
            }
            try
            {
                if (moduleTree.Nodes != null)
                {
                    // The work goes to a pool thread through BeginInvoke only when
                    // incrementThreadCount returns a positive value; otherwise it runs below on
                    // the calling thread.
                    if (doThreads && 0 < instData.incrementThreadCount())
                    {
                        refreshDelegate del = new refreshDelegate(refreshMethod);
                        del.BeginInvoke(moduleTree.Nodes, theQDFmt, null, null);
                    }
                    else
                    {
                        refreshMethod(moduleTree.Nodes, theQDFmt);
                    }
                }
            }
            catch (Exception e)
            {
                reportError(e, "ModuleDB", "refreshTree");
            }
            // Any cut or copy selection held in selectBuffer is dropped on every refresh request,
            // whether or not the refresh has finished.
            theControl.selectBuffer.Clear();
            if (!doThreads)
            {
                moduleTree.EndUpdate();
            }
        }

        //
        // Refresh the tree
        private Thread refresThread = null;
        /// <summary>
        /// The time handed to the last updateNodes call, returned by getLastQueryDate; it is null
        /// when no QueryDate was set.
        /// </summary>
        PITimeServer.PITime lastQD = null;

        /// <summary>
        /// Set only by Dispose; the refresh loop and most public methods check it before touching
        /// the tree or instance data.
        /// </summary>
        private bool IsDisposed;

        /// <summary>
        /// Records the running thread so reset and Dispose can abort it, then looks up each root
        /// node's KeyItem by UID and updates it with the query time. Roots without a KeyItem or MDB
        /// reference are skipped.
        /// </summary>
        private void refreshMethod(TreeNodeCollection nodes, PITimeServer.PITimeFormat ptFmt)
        {
            refresThread = Thread.CurrentThread;
            // The thread count is lowered at the end only on pool threads, which is the
            // asynchronous path where refreshTree raised it.
            bool isPooled = refresThread.IsThreadPoolThread;

            try
            {
                foreach (ITvwNode tn in nodes)
                {
                    if (IsDisposed)
                    {
                        break;
                    }
                    KeyItem ki = instData.getUIDMap().getItem(tn.getUID(false));
                    if (ki != null && ki.MDBReference != null)
                    {
                        // A single format object is shared by all roots, so its time zone and
                        // input string are overwritten for each server. The control's QueryDate
                        // text is then read again in that server's zone.
                        if (ptFmt != null && theMainControl.UseServerTime)
                        {
                            ptFmt.TimeZoneInfo = ((PIModuleDB)ki.MDBReference).Server.PITimeZoneInfo;
                            ptFmt.InputString = ((PITimeServer.PITimeFormat)theControl.QueryDate).OutputString;
                        }
                        // The cast passes a null through unchanged, so updateNodes gets no time
                        // when no QueryDate exists.
                        lastQD = (PITimeServer.PITime)ptFmt;
                        ki.updateNodes(true, null, (PITimeServer.PITime)ptFmt, true);
                    }
                }
            }
            catch (Exception e)
            {
                // Aborts from reset or Dispose are expected and are not reported as errors.
                if (!(e is ThreadAbortException))
                {
                    reportError(e, "ModuleDB", "refreshTree");
                }
            }
            if (isPooled)
            {
                instData.decrementThreadCount();
            }
            // Clearing the field lets the next threaded refreshTree start a new refresh.
            refresThread = null;
        }

        //
        // Get the current view modes
        public void getViewModes(out bool viewOnly, out bool valueView)
        {
            // valueView reports the control's ShowVersionedView setting.
            viewOnly = theControl.ViewOnly;
            valueView = theControl.ShowVersionedView;
        }

        public bool isAliasDisabled()
        {
            return theControl.DisableAliases;
        }

        public bool isPropertyDisabled()
        {
            return theControl.DisableProperties;
        }

        public bool isPIUnitsOnly()
        {
            return theControl.ShowPIUnitsOnly;
        }

        public bool isHeaderDisabled()
        {
            return theControl.DisableHeadings;
        }

        public bool isOSIDisabled()
        {
            return theControl.DisableOSIConf;
        }

        public bool showDataValues()
        {
            return theControl.ShowDataValues;
        }

        public bool autoExpandAP()
        {
            return theControl.AutoExpandData;
        }

        /// <summary>
        /// Selects between the asynchronous and synchronous paths in refreshTree.
        /// </summary>
        public bool useUpdateThreads()
        {
            return theControl.UseUpdateThreads;
        }

        //
        // Get the main control for this object in case they support an inteface
        public MDBTreeNet getMDBTreeReference()
        {
            return theControl;
        }

        public TreeInstanceData getInstanceData()
        {
            return instData;
        }

        //
        // Invoke a UI associated dialog based on user action
        public int invokeDBModify(MDBModifyTypes modifyAction, MDBNodeTypes nodeType)
        {
            // This overload ignores modifyAction: it asks the selected node's KeyItem to create a
            // child of nodeType, refreshes the version editor if it is open, and always returns 0,
            // with failures only reported.
            try
            {
                KeyItem ki = instData.getUIDMap().getItem(((ITvwNode)moduleTree.SelectedNode).getUID(false));
                ki.makeNewNode((ITvwNode)moduleTree.SelectedNode, nodeType);
                ValueDialog refreshDlg = theControl.versionEditor;
                if (!refreshDlg.IsDisposed && refreshDlg.Created)
                {
                    refreshDlg.refreshView();
                }
            }
            catch (Exception e)
            {
                reportError(e, "ModuleDB", "invokeDBModify(New)");
            }

            return 0;
        }

        //
        // Setup the data connection type used for certain copy options
        public void setSourceActionType(MDBModifyTypes modifyAction)
        {
            // Unlike most members this throws when disposed. The stored action is later passed to
            // KeyItem.copyTo so a paste knows whether the buffer came from a cut or a copy.
            if(IsDisposed)
            {
                throw new ObjectDisposedException("ModuleDB");
            }
            sourceActionSel = modifyAction;
        }

        //
        // Invoke a database modification operation on the current tree view selection
        public int invokeDBModify(MDBModifyTypes modifyAction, bool doClipboard)
        {
            return doDBModify(modifyAction, doClipboard);
        }

        //
        // Invoke a database modification operation on the current tree view selection
        public int invokeDBModify(MDBModifyTypes modifyAction)
        {
            // Same as the two-argument overload with the clipboard in use.
            return doDBModify(modifyAction, true);
        }

        //
        // Invoke a database modification operation on the current tree view selection
        private int doDBModify(MDBModifyTypes modifyAction, bool doClipboard)
        {
            // Result codes: 0 by default, 1 when the user cancels a delete, the COM ErrorCode or
            // -1 when an exception is caught, otherwise the last value returned by copyTo or
            // deleteMe.
            int res = 0;
            bool resetEvents = false;
            Cursor saveCursor = null;
            bool refreshViewer = false;

            try
            {
                switch (modifyAction)
                {
                    case MDBModifyTypes.MDBACT_CUT:
                    case MDBModifyTypes.MDBACT_COPY:

                        // The buffer becomes a snapshot of the current selection, and the data
                        // object is built from the same nodes.
                        theControl.selectBuffer.Clear();
                        theControl.selectBuffer = new SortedList(theControl.SelectedNodes);
                        theControl.dragSource = makeDataObject(theControl.SelectedNodes);
                        if (null != theControl.dragSource && doClipboard)
                        {
                            Clipboard.SetDataObject(theControl.dragSource);
                        }
                        else if (null != theControl.dragSource && !doClipboard)
                        {
                            // Without the clipboard the buffer is rebuilt through
                            // restoreFromDatObject. Because makeDataObject just stored the hash of
                            // these same persistence strings, that call normally hands back the
                            // snapshot taken above.
                            theControl.selectBuffer = restoreFromDatObject(theControl.dragSource);
                        }

                        // Remembered so a later paste can tell copyTo whether the items were cut
                        // or copied.
                        sourceActionSel = modifyAction;
                        break;

                    case MDBModifyTypes.MDBACT_PASTE_VALUES_TREE:
                    case MDBModifyTypes.MDBACT_PASTE_VALUES:
                    case MDBModifyTypes.MDBACT_PASTE_ALL:
                    case MDBModifyTypes.MDBACT_PASTE:
                    case MDBModifyTypes.MDBACT_LINK:

                        // With the clipboard, the buffer is rebuilt from whatever it now holds. If
                        // that is this instance's own last copy, matched by hash, the existing
                        // buffer is reused.
                        if (doClipboard)
                        {
                            IDataObject ido_current = Clipboard.GetDataObject();
                            theControl.selectBuffer = restoreFromDatObject(ido_current);
                        }

                        // restoreFromDatObject returns null only after Dispose; otherwise the list
                        // may be empty, and copyTo is still called.
                        if (null != theControl.selectBuffer)
                        {
                            bool disableAutoRefresh = theControl.DisableAutoRefresh;
                            saveCursor = theControl.Cursor;
                            Cursor.Current = Cursors.WaitCursor;
                            ITvwNode newNode = (ITvwNode)moduleTree.SelectedNode;
                            KeyItem ki = instData.getUIDMap().getItem(newNode.getUID(false));
                            // The paste target is the selected tree node's KeyItem;
                            // sourceActionSel is how the buffer was filled, and modifyAction is
                            // which paste variant was asked for.
                            res = ki.copyTo(newNode, theControl.selectBuffer, sourceActionSel, modifyAction);
                            // After a successful paste of cut items the buffer is emptied, so a
                            // second paste without the clipboard finds nothing.
                            if(0 <= res && MDBModifyTypes.MDBACT_CUT == sourceActionSel)
                            {
                                theControl.selectBuffer.Clear();
                            }
                            refreshViewer = true;
                        }
                        break;

                    case MDBModifyTypes.MDBACT_DEL:
                    case MDBModifyTypes.MDBACT_DEL_LINK:
                        // Only a plain delete asks for confirmation, and only when ConfirmDelete
                        // is on; removing a link never asks.
                        if (MDBModifyTypes.MDBACT_DEL == modifyAction && theControl.ConfirmDelete)
                        {
                            ConfirmDBModDlg confirmDlg = new ConfirmDBModDlg();
                            if (DialogResult.OK != confirmDlg.ShowDialog())
                            {
                                return 1;		// user cancelled
                            }
                        }

                        bool disableAutoRefresh2 = theControl.DisableAutoRefresh;
                        saveCursor = theControl.Cursor;
                        Cursor.Current = Cursors.WaitCursor;
                        ModuleCollection uidMap = instData.getUIDMap();
                        moduleTree.BeginUpdate();

                        int numChecks = 0;
                        foreach (ITvwNode tn in theControl.SelectedNodes.Values)
                        {
                            string keyStr = tn.getUID(false);
                            // Removing a link is handled by the tree node itself; a full delete
                            // goes through the KeyItem, which is looked up by the node's UID.
                            if (MDBModifyTypes.MDBACT_DEL_LINK == modifyAction)
                            {
                                res = tn.deleteMe(modifyAction);
                            }
                            else
                            {
                                KeyItem ki = uidMap.getItem(keyStr);
                                res = ki.deleteMe(modifyAction);
                            }

                            // Each handled node is taken out of the control's selection by its UID
                            // key.
                            theControl.SelectedNodes.Remove(keyStr);
                            // Every 100 items the loop sleeps 20 ms and sets the wait cursor
                            // again; for example, 250 selected items cause two pauses.
                            if (++numChecks >= 100) // yield some time so we don't block
                            {
                                Thread.Sleep(20);
                                numChecks = 0;
                                Cursor.Current = Cursors.WaitCursor;
                            }
                        }
                        Cursor.Current = saveCursor;

                        moduleTree.EndUpdate();

                        refreshViewer = true;
                        // A delete also drops any pending cut or copy buffer.
                        theControl.selectBuffer.Clear();
                        break;

                    case MDBModifyTypes.MDBACT_EDIT:
                    case MDBModifyTypes.MDBACT_RENAME:
                        // When the edit dialog reports a change, the node's cached MDB path and
                        // persistence string are cleared so they are not reused.
                        if (((ITvwNode)moduleTree.SelectedNode).moduleEdit(modifyAction))
                        {
                            ((TvwNode)moduleTree.SelectedNode).setMDBPathForNode(null);
                            ((TvwNode)moduleTree.SelectedNode).setPersistenceStr(null);
                            refreshViewer = true;
                        }
                        break;

                    default:
                        break;
                }

                // The version editor is refreshed only if it exists as an open, created window.
                if (refreshViewer)
                {
                    ValueDialog refreshDlg = theControl.versionEditor;
                    if (!refreshDlg.IsDisposed && refreshDlg.Created)
                    {
                        refreshDlg.refreshView();
                    }
                }
            }
            catch (COMException e)
            {
                // The COM HRESULT becomes the method's result as well as part of the reported
                // message.
                reportError(e, "ModuleDB", "invokeDBModify, errCode=" + e.ErrorCode.ToString());
                res = e.ErrorCode;
            }
            catch (Exception e)
            {
                reportError(e, "ModuleDB", "invokeDBModify");
                res = -1;
            }

            if( resetEvents )
            {
                piSDK.initEvents();
            }

            // Restores the cursor only if a branch changed it; the cancelled-delete return above
            // leaves before this point, but it has not changed the cursor by then.
            if (saveCursor != null)
            {
                Cursor.Current = saveCursor;
            }

            return res;
        }


        //
        // Make the root nodes in the tree
        public void makeRootNodes(TreeNode[] rootNodes)
        {
            // Replaces the current roots with rootNodes: existing nodes not in the array are
            // removed with their subtrees, then each new root is added and opened.
            if (IsDisposed)
            {
                return;
            }

            moduleTree.BeginUpdate();

            // Must run before the adds; nodes that are removed are disconnected from the MDB
            // first.
            deleteNodes(rootNodes, moduleTree.Nodes);
            // Expanding the new roots then opens only children that already exist, because
            // expandNode returns at once while this flag is set.
            disableNodeExpand = true;
            for (int i = 0; i < rootNodes.Length; i++)
            {
                moduleTree.Nodes.Add(rootNodes[i]);
                expandNewRoot(rootNodes[i]);
            }
            disableNodeExpand = false;

            moduleTree.EndUpdate();
        }

        //
        // Get the module given it's full tree path
        public ITvwNode getModuleByPath(string fullPath, bool makeVisible)
        {
            // Separators in fullPath: '\' between modules, '||' before a property and '|' before
            // an alias. It returns null when disposed, when the tree is empty, or when both the
            // tree walk and the SDK fallback fail.
            if (IsDisposed || moduleTree.Nodes == null || moduleTree.Nodes.Count == 0)
            {
                return null;
            }

            try
            {
                string pathComp = null;
                string objectPath = null;
                string headingName = null;

                string uidEntryStr = "";
                object mdbObject = null;
                PIModule currMod = null;
                PIProperty currProp = null;
                TvwNode currNode = null;

                bool searchProp = false;
                bool searchAlias = false;
                bool onAP = false;
                bool foundRoot = false;

                foreach (TvwNode tn in moduleTree.Nodes)
                {
                    // The root is matched by a case-insensitive prefix, and the next character
                    // must be '\' or '|'. For root "X" and path "X\A\B", idxFnd is 1 and
                    // fullPath[1] is '\', so objectPath becomes "A\B"; a path "XY\A" fails that
                    // check. A path exactly equal to the root's name returns the root.
                    if (fullPath.ToLower().IndexOf(tn.FullPathName.ToLower()) == 0)
                    {
                        // Found the root server for this node
                        int idxFnd = tn.FullPathName.Length;
                        if (fullPath.Length.Equals(idxFnd))
                        {
                            return tn;
                        }
                        if (fullPath[idxFnd] == '\\' || fullPath[idxFnd] == '|')
                        {
                            foundRoot = true;
                        }
                    }
                    // Once a root matches, the while loop below either returns or throws, so later
                    // roots are never examined.
                    if (foundRoot)
                    {
                        objectPath = fullPath.Substring(tn.FullPathName.Length + 1);
                        currNode = tn;
                        // For a server node the server is expanded or opened. The search then
                        // starts at its first child, skipping a heading-sets node, and uses that
                        // child's MDBObject.
                        if (currNode.getNodeType() == MDBNodeTypes.N_DATABASE)
                        {
                            if (makeVisible)
                            {
                                expandNode(tn);
                            }
                            else
                            {
                                openServerByName(tn.getName());
                            }
                            currNode = (TvwNode)currNode.FirstNode;
                            if (MDBNodeTypes.N_HEADINGSETS == currNode.getNodeType())
                            {
                                currNode = (TvwNode)currNode.NextNode;
                            }
                            mdbObject = currNode.MDBObject;
                        }
                        else
                        {
                            // For a module root the search starts in its child modules, and a
                            // leading '|' left by a '||' separator is removed.
                            mdbObject = ((PIModule)currNode.MDBObject).PIModules;
                            if (objectPath[0] == '|')
                            {
                                objectPath = objectPath.Substring(1, objectPath.Length - 1);
                            }
                            int bs = objectPath.IndexOf('\\');
                            int bsb = objectPath.IndexOf("||");
                            int b = objectPath.IndexOf('|');
                            // Covers a property or alias directly under the root module. For
                            // "M|P", objectPath is "P" and there is no "||", so aliases are
                            // searched. For "M||P", objectPath "|P" is trimmed to "P" and
                            // properties are searched.
                            if (0 >= bs && 0 >= bsb)
                            {
                                if (0 >= b || 0 < b && 0 < fullPath.IndexOf("||"))
                                {
                                    // shortcut for finding properties or aliases
                                    currMod = (PIModule)currNode.MDBObject;
                                    if (0 < fullPath.IndexOf("||"))
                                    {
                                        searchProp = true;
                                        mdbObject = ((PIModule)currNode.MDBObject).PIProperties;
                                    }
                                    else if (0 < fullPath.IndexOf("|"))
                                    {
                                        searchAlias = true;
                                        mdbObject = ((PIModule)currNode.MDBObject).PIAliases;
                                    }
                                }
                            }
                        }
                        // Entries in the UID map are keyed as the object's UID plus "_" plus the
                        // server ID, matching the fallback lookup further down.
                        uidEntryStr = "_" + currNode.MyServer.ServerID;
                        // Each pass removes one path component; the loop ends only by returning or
                        // by an exception, which goes to the fallback in the catch block.
                        while (true)
                        {
                            // When the path should become visible, the current node is expanded
                            // and the walk steps into its " Aliases" or " Properties" heading
                            // child, matched by text including the leading space. onAP limits the
                            // property heading step to one pass.
                            if (makeVisible)
                            {
                                expandNode(currNode);
                                if (searchAlias)
                                {
                                    headingName = " Aliases";
                                }
                                else if (searchProp && !onAP)
                                {
                                    onAP = true;
                                    headingName = " Properties";
                                }

                                if (headingName != null && headingName.Length > 0)
                                {
                                    foreach (TreeNode heading in currNode.Nodes)
                                    {
                                        if (heading.Text == headingName)
                                        {
                                            currNode = (TvwNode)heading;
                                            expandNode(currNode);
                                            break;
                                        }
                                    }
                                }
                            }
                            // A '\' is split on first. Otherwise "||" switches to property mode
                            // with a two-character separator, and a single '|' switches to alias
                            // mode unless properties are already being searched. A separator at
                            // index 0 counts as no separator.
                            int idxLen = 1;
                            int idx = objectPath.IndexOf("\\");
                            if (idx <= 0)
                            {
                                idx = objectPath.IndexOf("||");
                                if (idx > 0)
                                {
                                    searchProp = true;
                                    idxLen = 2;
                                }
                                else if (0 < (idx = objectPath.IndexOf("|")) && !searchProp)
                                {
                                    searchAlias = true;
                                }
                            }
                            string uidPath = "";
                            // This is the last component, so the tree node is found by UID. An
                            // alias P under module U on server S uses "P_|_U_S", a property uses
                            // "P_U_S", a nested property uses its parent node's UID, and a module
                            // uses its own UniqueID.
                            if (0 >= idx)
                            {
                                if (mdbObject is PIModules)
                                {
                                    uidPath = ((PIModules)mdbObject)[objectPath].UniqueID + uidEntryStr;
                                }
                                else if (null == currProp)
                                {
                                    if (searchAlias)
                                    {
                                        uidPath = objectPath + "_|_" + currMod.UniqueID + uidEntryStr;
                                    }
                                    else
                                    {
                                        uidPath = objectPath + "_" + currMod.UniqueID + uidEntryStr;
                                    }
                                }
                                else
                                {
                                    uidPath = objectPath + "_" + currNode.getUID(false);
                                }
                                return getModuleForUID(uidPath, currNode.FullPath, true);
                            }
                            // For "A\B||C" the first pass takes "A" and leaves "B||C". The second
                            // pass takes "B" with idxLen 2, switches to property mode and leaves
                            // "C". The last pass builds "C_" plus B's UniqueID and the server
                            // suffix.
                            pathComp = objectPath.Substring(0, idx);
                            objectPath = objectPath.Substring(idx + idxLen);
                            // In property mode the next level comes from the current property's
                            // sub-properties. Directly under the Properties heading the UID is
                            // built from the module, deeper down from the parent node's UID.
                            if (onAP)
                            {
                                currProp = ((PIProperties)mdbObject)[pathComp];
                                if (currNode is CProperties)
                                {
                                    uidPath = pathComp + "_" + currMod.UniqueID + uidEntryStr;
                                }
                                else
                                {
                                    uidPath = pathComp + "_" + currNode.getUID(false);
                                }
                                mdbObject = currProp.PIProperties;
                            }
                            else
                            {
                                // In module mode the component names a child module, and the next
                                // collection depends on whether an alias, a property or a module
                                // is sought next.
                                currMod = ((PIModules)mdbObject)[pathComp];
                                uidPath = currMod.UniqueID + uidEntryStr;
                                if (searchAlias)
                                {
                                    mdbObject = currMod.PIAliases;
                                }
                                else if (searchProp)
                                {
                                    mdbObject = currMod.PIProperties;
                                }
                                else
                                {
                                    mdbObject = currMod.PIModules;
                                }
                            }
                            // The tree node is followed only in visible mode, matching the next
                            // level by UID within the current node's path.
                            if (makeVisible)
                            {
                                string nnPath = currNode.FullPath;
                                currNode = getModuleForUID(uidPath, nnPath, true);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Try the direct interface first, check for collectives
                IPISDK2 pisdk = (IPISDK2)piSDK.SDKRef;
                PIModule mod = null;
                try
                {
                    // The fallback asks the SDK directly for the object at the query date; the
                    // cast also fails if the result is not a module.
                    mod = (PIModule)pisdk.GetMDBObject(fullPath, theControl.QueryDate);
                }
                catch (Exception)
                {
                    // Try main collective member for representation in PI_SDKCtrl
                    if (theControl.ExpandCollectives)
                    {
                        try
                        {
                            // Retries with the first name after the leading backslashes removed:
                            // for \\A\B\C the retry looks up \\B\C.
                            string modPath = "\\" + fullPath.Substring(fullPath.IndexOf('\\', 2));
                            mod = (PIModule)pisdk.GetMDBObject(modPath, theControl.QueryDate);
                        }
                        catch (Exception ex)
                        {
                            // The error from the retry replaces the original one, so the retry's
                            // failure is what gets reported.
                            e = ex;
                        }
                    }
                    if (null == mod)
                    {
                        reportError(e, "ModuleDB", "getModuleByPath");
                        return null;
                    }
                }

                try
                {
                    TvwNode newModNode = null;
                    KeyItem ki;
                    // In visible mode an existing tree node for the module's UID key is preferred,
                    // taking the first in its NodeList. Otherwise a new ModuleNode is returned
                    // that is not attached to the tree.
                    if (makeVisible)
                    {
                        ki = instData.getUIDMap().getItem(mod.UniqueID + "_" + mod.Server.ServerID);
                        if (ki != null)
                        {
                            newModNode = (TvwNode)(ki.NodeList[0]);
                        }
                    }
                    if (null == newModNode)
                    {
                        newModNode = new ModuleNode(mod.Name, mod, instData);
                    }
                    return newModNode;
                }
                catch (Exception)
                {
                    // Reports the lookup's original exception, not the one just caught.
                    reportError(e, "ModuleDB", "getModuleByPath");
                }
            }
            return null;
        }

        //
        // Find the tree node for a unique ID whose path contains the given name
        internal TvwNode getModuleForUID(string uid, string nameToMatch, bool useTreeNodePath)
        {
            // Returns the first node in the UID's node list whose lowercased tree path, or full
            // path name, contains nameToMatch anywhere, not only at the start; it returns null
            // when disposed or when the UID is unknown.
            TvwNode retPIModule = null;
            if (IsDisposed)
            {
                return retPIModule;
            }
            KeyItem ki = instData.getUIDMap().getItem(uid);
            if (ki != null)
            {
                string fullPathName = null;
                foreach (TvwNode tn in ki.NodeList)
                {
                    if (useTreeNodePath) // note, collective processing for expandCollective option requires compare on nodePath
                    {
                        fullPathName = tn.FullPath.ToLower();
                    }
                    else
                    {
                        fullPathName = tn.FullPathName.ToLower();
                    }
                    if (0 <= fullPathName.IndexOf(nameToMatch.ToLower()))
                    {
                        retPIModule = tn;
                        break;
                    }
                }
            }
            return retPIModule;
        }

        //
        // Make a base node for a given type of object
        public ITvwNode makeBaseNodeForType(MDBNodeTypes nodeType)
        {
            if (IsDisposed)
            {
                return null;
            }
            // Returns null after Dispose; otherwise the instance data supplies the base node for
            // the type.
            return instData.getBaseModule(nodeType);
        }

        //
        // Return the current selected object converted to a dataobject
        //
        public DragDropData makeDataObject(SortedList selectedNodes)
        {
            // Each selected node appends its name, path and persistence text through the ref
            // strings, and the clipboard text uses the form chosen by CBTextFormat. The two custom
            // formats always carry both the paths and the persistence strings. It returns null
            // after Dispose or on error.
            DragDropData retObj = null;
            if (IsDisposed)
            {
                return retObj;
            }
            try
            {
                string nameStrs = null;
                string pathStrs = null;
                string persistStrs = null;
                // All three strings start empty so the nodes append to them; an empty selection
                // yields an object holding empty strings.
                string s = persistStrs = pathStrs = nameStrs = "";

                foreach (TvwNode tn in selectedNodes.Values)
                {
                    tn.getNameAndPersistenceStrings(ref nameStrs, ref pathStrs, ref persistStrs);
                }
                // The hash lets restoreFromDatObject recognize this instance's own last copy and
                // reuse selectBuffer instead of restoring every object again.
                copyDataHash = persistStrs.GetHashCode();

                retObj = new DragDropData();

                if (theControl.CBTextFormat == CBTextType.CBTEXT_NAMES)
                {
                    retObj.SetData("System.String", nameStrs);
                }
                else if (theControl.CBTextFormat == CBTextType.CBTEXT_PATHS)
                {
                    retObj.SetData("System.String", pathStrs);
                }
                else
                {
                    retObj.SetData("System.String", persistStrs);
                }

                retObj.SetData(DragDropFormats.PATHNAMES, pathStrs);
                retObj.SetData(DragDropFormats.PERSISTENCE, persistStrs);

            }
            catch (Exception e)
            {
                reportError(e, "ModuleDB", "makeDataObject");
                retObj = null;
            }
            return retObj;
        }

        //
        // Return a valid handle for the object
        private int copyDataHash = 0;

        /// <summary>
        /// Turns dropped or pasted data back into tree nodes keyed by name. It returns null only
        /// after Dispose, and an empty list for null data or data without the persistence format.
        /// </summary>
        public SortedList restoreFromDatObject(IDataObject dragData)
        {
            if (IsDisposed)
            {
                return null;
            }
            SortedList retBuff = new SortedList();
            if (dragData == null)
            {
                return retBuff;
            }
            try
            {
                if (dragData.GetDataPresent(DragDropFormats.PERSISTENCE))
                {
                    string persistStrs = null;
                    string pathStrs = null;

                    try
                    {
                        persistStrs = (string)dragData.GetData(DragDropFormats.PERSISTENCE, false);
                        pathStrs = (string)dragData.GetData(DragDropFormats.PATHNAMES, false);
                        // Data matching the last copy made here returns the live selectBuffer
                        // itself, not a new list.
                        if (persistStrs.GetHashCode() == copyDataHash)
                        {
                            return theControl.selectBuffer;
                        }
                    }
                    catch (Exception)
                    {
                        // some compile-time tested data types are not runtime marshalble during data object passing
                        // from one of the framework cases to another. This is our workaround.
                        Object oPersistStrs, opathStrs;
                        // In this case both formats come as MemoryStreams of UTF-16 text. Both
                        // branches of each check drop the final character.
                        oPersistStrs = dragData.GetData(DragDropFormats.PERSISTENCE, false);
                        opathStrs = dragData.GetData(DragDropFormats.PATHNAMES, false);
                        if (oPersistStrs is MemoryStream)
                        {
                            StreamReader sr = new StreamReader((MemoryStream)oPersistStrs, Encoding.Unicode);
                            persistStrs = sr.ReadToEnd();
                            sr = new StreamReader((MemoryStream)opathStrs, Encoding.Unicode);
                            pathStrs = sr.ReadToEnd();
                            if (persistStrs[persistStrs.Length - 1] == (char)0)
                            {
                                persistStrs = persistStrs.Remove(persistStrs.Length - 1, 1);
                            }
                            else
                            {
                                persistStrs = persistStrs.Remove(persistStrs.Length - 1, 1);
                            }
                            if (pathStrs[pathStrs.Length - 1] == (char)0)
                            {
                                pathStrs = pathStrs.Remove(pathStrs.Length - 1, 1);
                            }
                            else
                            {
                                pathStrs = pathStrs.Remove(pathStrs.Length - 1, 1);
                            }
                        }
                    }

                    string lStr = null;
                    string pStr = null;
                    // Persistence and path lists are split on NewLine in step, and the last entry
                    // has no trailing newline. For example "a" NewLine "b" with "p" NewLine "q"
                    // gives the pairs (a,p) and (b,q).
                    while (persistStrs.Length != 0)
                    {
                        int p = persistStrs.IndexOf(Environment.NewLine);
                        int d = pathStrs.IndexOf(Environment.NewLine);
                        if (p < 0)
                        {
                            lStr = persistStrs;
                            pStr = pathStrs;
                            persistStrs = "";
                        }
                        else
                        {
                            lStr = persistStrs.Substring(0, p);
                            pStr = pathStrs.Substring(0, d);
                            persistStrs = persistStrs.Remove(0, p + Environment.NewLine.Length);
                            pathStrs = pathStrs.Remove(0, d + Environment.NewLine.Length);
                        }

                        // Each persistence string is restored to an SDK object and wrapped in the
                        // matching node type. Objects of other types, and failed restores that
                        // return null, are skipped.
                        object tmpObj = getRestoredObject(lStr, null);
                        ITvwNode tmpNode = null;
                        if (tmpObj is PIAlias)
                        {
                            tmpNode = new Alias(tmpObj, instData);
                        }
                        else if (tmpObj is PIProperty)
                        {
                            tmpNode = new Property(tmpObj, instData);
                        }
                        else if (tmpObj is PIModule)
                        {
                            tmpNode = new ModuleNode(tmpObj, instData);
                        }
                        else if (tmpObj is PIHeading)
                        {
                            tmpNode = new Heading(tmpObj, instData);
                        }
                        else if (tmpObj is PIHeadingSet)
                        {
                            tmpNode = new HeadingSet(tmpObj, instData);
                        }
                        if (tmpNode != null)
                        {
                            ((TvwNode)tmpNode).setMDBPathForNode(pStr);
                            // The node keeps the pasted path for later use. SortedList.Add throws
                            // on a duplicate name, which ends the loop in the outer catch; the
                            // error is reported and the entries added so far are returned.
                            retBuff.Add(tmpNode.getName(), tmpNode);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                reportError(e, "ModuleDB", "restoreFromDatObject");
            }
            return retBuff;
        }

        //
        // Open a server by name
        public Server openServerByName(string serverName)
        {
            if (IsDisposed)
            {
                return null;
            }
            try
            {
                // Auto refresh is requested unless the control disables it, and the server is
                // opened at the control's query date; it returns null after Dispose or on error.
                return piSDK.Open(serverName, !theControl.DisableAutoRefresh, theControl.QueryDate);

            }
            catch (Exception e)
            {
                reportError(e, "ModuleDB", "openServer");
            }
            return null;
        }

        //
        // Get the date a query was last made
        public PITimeServer.PITime getLastQueryDate()
        {
            // Set by refreshMethod, so it is null until a refresh has run with a query date.
            return lastQD;
        }

        internal static bool getCollectiveInfo(string servName, out string collName, out string membName)
        {
            // Splits at the first backslash when it is past index 0: "C\M" gives ("C", "M", true).
            // "S" or "\S" give two empty strings and false.
            bool isCollective = false;
            collName = membName = "";
            int slashIdx = servName.IndexOf('\\');
            if (slashIdx > 0)
            {
                collName = servName.Substring(0, slashIdx);
                membName = servName.Substring(slashIdx + 1);
                isCollective = true;
            }
            return isCollective;
        }

        internal static string getServerName(Server serv)
        {
            // Gives the collective form "Collective\Member" only for servers connected as
            // collective members; if the cast or the check fails, the plain name is kept. The
            // result can be split again by getCollectiveInfo.
            string servName = serv.Name;
            try
            {
                IPICollective coll = (IPICollective)serv;
                if (coll.IsCollectiveMember &&
                    coll.CollectiveConnectionType == pisdkCollectiveConnectionType.cctMember)
                {
                    servName = coll.CollectiveName + "\\" + serv.Name;
                }
            }
            catch (Exception)
            { }
            return servName;
        }

        //==============================================
        // Helper methods

        private void reportError(Exception e, string className, string method)
        {
            // Builds a message of the form "Exception from Class.Method: message" and sends it
            // through the static reporter with this object as sender.
            string errMsg = "Exception from " + className + "." + method + ": " + e.Message;
            reportError(this, errMsg);
        }

        internal object getRestoredObject(string pass, NamedValues context)
        {
            // A new restorer is made for each call and released afterwards. Two specific COM
            // HRESULTs are not reported, and every failure returns null.
            PIGlobalRestorer restorer = null;
            object retObj = null;
            try
            {
                restorer = new PIGlobalRestorer();
                retObj = restorer.RestoreObject(pass, context);
            }
            catch (Exception e)
            {
                if (!((e is COMException) && (((COMException)e).ErrorCode == unchecked((int)0x80040509) ||
                    ((COMException)e).ErrorCode == unchecked((int)0x800405E7))))
                {
                    reportError(e, "ModuleDB", "getRestoredObject");
                }
            }
            if (restorer != null)
            {
                if (Marshal.IsComObject(restorer)) Marshal.ReleaseComObject(restorer);
            }
            return retObj;
        }

        private void deleteNodes(TreeNode[] leaveThese, TreeNodeCollection nodes)
        {
            if (nodes == null)
            {
                return;
            }

            // Walks by index: a kept node moves the index forward, while a removed node does not,
            // because RemoveAt shifts the later nodes down. total is fixed beforehand so each
            // original node is visited once. For [A,B,C] keeping B, A is removed, B is kept and C
            // is removed, which leaves [B].
            int total = nodes.Count;
            int index = 0;
            for (int visited = 0; visited < total; visited++)
            {
                bool foundIt = false;
                for (int i = 0; i < leaveThese.Length; i++)
                {
                    if (nodes[index] == leaveThese[i])
                    {
                        foundIt = true;
                        index++;
                        break;
                    }
                }

                if (!foundIt)
                {
                    // Children are checked against the same keep list and removed first, then the
                    // node is disconnected from the MDB before it leaves the collection.
                    deleteNodes(leaveThese, nodes[index].Nodes);
                    ((ITvwNode)nodes[index]).disconnectFromMDB();
                    nodes.RemoveAt(index);
                }
            }
        }

        private void expandNewRoot(TreeNode node)
        {
            // Only nodes whose first child has non-empty text are expanded, and their children are
            // handled recursively; any other node stays collapsed, and so do its children.
            if (node.FirstNode != null && node.FirstNode.Text.Length != 0)
            {
                node.Expand();

                foreach (TreeNode sn in node.Nodes)
                {
                    expandNewRoot(sn);
                }
            }
        }
    }
}
