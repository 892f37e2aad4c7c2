/*
 * Hosts a WinForms tree of AF objects: it builds the nodes from a root object and holds the
 * settings that shape that tree. InternalSetAFRoot does the rebuild. It detaches the change and
 * search handlers from the old root, clears the nodes, stores the new root, context and path,
 * derives a path when none was given, creates one or more top-level nodes and attaches handlers to
 * the new root. The read-only properties report the root and the selected node's object, context
 * and filter. The organization setters pass each top-level node to a refresh routine for one
 * object kind. The many Show flags only store a value for other tree code to read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices.AccountManagement;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.UI
{
    public partial class AFTreeView : TreeView
    {
        /// <summary>
        /// Replaces the whole tree for a new root. The handler field, the search-event
        /// subscriptions, afroot, afrootcontext, afrootpath and querydate are shared with the rest
        /// of the class, so they are all reset here together, before any new nodes are made.
        /// </summary>
        internal void InternalSetAFRoot(object root, object rootcontext, string rootpath)
        {
            // The handler stored by the last call is still attached to the old root, or to the
            // collection's owner. It is detached before afroot is overwritten, because once the
            // field changes the old object can no longer be reached.
            if (this.rootChangedEventHandler != null)
            {
                try
                {
                    var iAFChangedEvent = afroot as IAFChangedEvent;

                    if (iAFChangedEvent == null && root is AFCollection)
                        iAFChangedEvent = AFHelper.GetOwningObject(afroot) as IAFChangedEvent;

                    if (iAFChangedEvent != null)
                        iAFChangedEvent.Changed -= this.rootChangedEventHandler;
                }
                catch { }

                // The field is cleared even if the detach threw and was swallowed. A later call
                // therefore never tries to detach the same handler twice.
                this.rootChangedEventHandler = null;
            }

            // These remove the subscriptions that the single-root branch below adds for transfer
            // and event frame searches. Without them, a search root that has been replaced would
            // keep raising events into this tree.
            RemoveEventAFTransferSearch();
            RemoveEventAFEventFrameSearch();

            try
            {
                // BeginUpdate suspends repainting while nodes are removed and added. The matching
                // EndUpdate sits in the finally block, so it also runs after the early return for
                // a null root or if Create throws.
                this.BeginUpdate();

                // The selection is dropped before the nodes go away, so no selection refers to a
                // node that has been cleared.
                SelectedNode = null;

                // Each top-level AFTreeNode is cleared before the collection is emptied, and plain
                // TreeNodes are skipped. Only the top level is walked here.
                foreach (TreeNode node in Nodes)
                {
                    AFTreeNode anode = node as AFTreeNode;
                    if (anode != null)
                        anode.Clear();
                }

                Nodes.Clear();

                TreeNode tnode = null;

                // The new values are stored before the path is derived. The branches below read
                // afrootpath and write their result into it.
                this.afroot = root;
                this.afrootcontext = rootcontext;
                this.afrootpath = rootpath;

                // The query date is recomputed from the new root. Any value set earlier through
                // the QueryDate property is replaced here by whatever AFHelper.QueryDate returns
                // for this root.
                this.querydate = AFHelper.QueryDate(afroot);

                // A path is derived only when the caller passed null or empty. A path the caller
                // supplied is kept as given, even if it does not match the root.
                if (string.IsNullOrEmpty(this.afrootpath))
                {
                    // Transfer lists, transfer searches, event frame lists and event frame
                    // searches all give the same database form. For a system named srv and a
                    // database named Plant, the format yields \\srv\Plant\ with a trailing
                    // backslash. If the list or search has no database, the path is left as it
                    // was, null or empty.
                    if (root is AFNamedCollectionList<AFTransfer>)
                    {
                        AFDatabase database = (root as IAFList).Database;

                        if (database != null)
                            afrootpath = string.Format(CultureInfo.CurrentCulture, "\\\\{0}\\{1}\\", database.PISystem.Name, database.Name);
                    }
                    else if (root is AFTransferSearch)
                    {
                        AFDatabase database = (root as AFTransferSearch).Database;

                        if (database != null)
                            afrootpath = string.Format(CultureInfo.CurrentCulture, "\\\\{0}\\{1}\\", database.PISystem.Name, database.Name);
                    }
                    else if (root is AFEventFrames)
                    {
                        AFDatabase database = (root as IAFList).Database;

                        if (database != null)
                            afrootpath = string.Format(CultureInfo.CurrentCulture, "\\\\{0}\\{1}\\", database.PISystem.Name, database.Name);
                    }
                    else if (root is AFEventFrameSearch)
                    {
                        AFDatabase database = (root as AFEventFrameSearch).Database;

                        if (database != null)
                            afrootpath = string.Format(CultureInfo.CurrentCulture, "\\\\{0}\\{1}\\", database.PISystem.Name, database.Name);
                    }
                    else if (root is AFObject)
                    {
                        AFObject afobject = root as AFObject;
                        afrootpath = afobject.GetPath(AFEncodeType.FriendlyName, null);
                    }
                    else if (root is AFCollection)
                    {
                        // A collection takes its owner's path followed by the owner's delimiter.
                        // The root path then ends at a separator, like the database forms above. A
                        // collection with no owning AFObject gets an empty path.
                        AFObject afobject = AFHelper.GetOwningObject(root) as AFObject;
                        if (afobject != null)
                            afrootpath = afobject.GetPath(AFEncodeType.FriendlyName, null) + AFHelper.PathDelimiter(afobject);
                        else
                            afrootpath = string.Empty;
                    }
                    else
                        afrootpath = string.Empty;
                }

                // A null root leaves the tree empty after the fields have been updated, and the
                // finally block still ends the update.
                if (afroot == null)
                    return;

                // A plain list is shown as one top-level node per item. AF collections and search
                // collections are lists too, but they are excluded here and take the single-root
                // branch, where the root becomes one node.
                if (this.afroot is System.Collections.IList && !(this.afroot is AFCollection) && !(this.afroot is AFBaseSearches))
                {
                    bool first = true;

                    // With several top-level nodes, plus/minus buttons are shown and connecting
                    // lines are hidden.
                    this.ShowPlusMinus = true;
                    this.ShowLines = false;

                    foreach (object afrootobject in (System.Collections.IList)this.afroot)
                    {
                        // A null parent makes each item a top-level node. Items for which Create
                        // returns null are skipped.
                        tnode = Create(null, afrootobject);

                        if (tnode != null)
                        {
                            AFTreeNode antnode = tnode as AFTreeNode;
                            if (antnode != null)
                                antnode.AFContext = rootcontext;

                            // Only the first item is loaded and selected, and the rest stay
                            // unloaded. Because first is cleared after the first pass whether or
                            // not a node was made, a null first node means no item gets selected.
                            // For example, with items A, B and C where A yields no node, B and C
                            // are added but nothing is selected.
                            if (first)
                            {
                                if (antnode != null)
                                    antnode.Load();

                                SelectNode(tnode);
                            }
                        }

                        first = false;
                    }

                    if (this.afroot is AFCollection)
                    {
                        IAFChangedEvent iAFChangedEvent = AFHelper.GetOwningObject(this.afroot) as IAFChangedEvent;
                        if (iAFChangedEvent != null)
                        {
                            this.rootChangedEventHandler = new EventHandler<AFChangedEventArgs>(OnRootCollectionChangedEvent);
                            iAFChangedEvent.Changed += this.rootChangedEventHandler;
                        }
                    }
                }
                else
                {
                    // A single root gets one top-level node, so root lines are turned off. The
                    // node is loaded, expanded and selected right away.
                    this.ShowRootLines = false;

                    tnode = this.Create(null, this.afroot);

                    if (tnode != null)
                    {
                        AFTreeNode antnode = tnode as AFTreeNode;
                        if (antnode != null)
                        {
                            antnode.AFContext = rootcontext;
                            // Load runs before Expand, so the node's children exist when it opens.
                            antnode.Load();
                        }

                        tnode.Expand();
                        SelectNode(tnode);
                    }

                    // Transfer and event frame searches get their search events attached here. The
                    // calls at the top of the method remove them again on the next root change.
                    if (this.afroot is AFTransferSearch)
                        AddEventAFTransferSearch(this.afroot as AFTransferSearch);
                    else if (this.afroot is AFEventFrameSearch)
                        AddEventAFEventFrameSearch(this.afroot as AFEventFrameSearch);

                    // The handler is stored in the field so the next call can detach it. If the
                    // root does not raise change events, the field stays null.
                    IAFChangedEvent iAFChangedEvent = this.afroot as IAFChangedEvent;
                    if (iAFChangedEvent != null)
                    {
                        this.rootChangedEventHandler = new EventHandler<AFChangedEventArgs>(OnRootObjectChangedEvent);
                        iAFChangedEvent.Changed += this.rootChangedEventHandler;
                    }
                }
            }
            finally
            {
                // Always paired with the BeginUpdate above, so painting resumes on every exit
                // path.
                this.EndUpdate();
            }
        }

        #region Properties

        /// <summary>
        /// Setting the root through this property passes null for both context and path. The
        /// context is cleared and the path is derived from the root as described in
        /// InternalSetAFRoot.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AFRoot
        {
            get
            {
                return this.afroot;
            }
            set
            {
                SetAFRoot(value, null, null);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AFRootPath
        {
            get
            {
                // Callers never see null: a missing path reads as an empty string.
                if (this.afrootpath == null)
                    return string.Empty;
                return this.afrootpath;
            }
        }

        /// <summary>
        /// Returns the context stored with the current root, not the context of the selected node;
        /// AFContext below gives that one.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AFRootContext
        {
            get
            {
                return this.afrootcontext;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFTime QueryDate
        {
            get
            {
                return this.querydate;
            }
            set
            {
                // The value is stored first. If neither branch below re-roots the tree, only the
                // stored date changes and the nodes are left as they are.
                this.querydate = value;

                // first let's handle AFVersionable objects since they could be templates
                IAFVersionable afv = this.afroot as IAFVersionable;
                // A versionable root is asked for the version that applies at the new date. The
                // tree is re-rooted only when a version comes back whose Version differs from the
                // current one. An equal version falls through to the database check below.
                if (afv != null)
                {
                    IAFVersionable version = afv.ApplyQueryDate(QueryDate);
                    if (version != null && version.Version != afv.Version)
                    {
                        // The current context and path are passed on, so the re-rooted tree keeps
                        // the path the old root had.
                        SetAFRoot(version, this.afrootcontext, this.afrootpath);
                        return;
                    }
                }

                // now let's see if it is database related

                AFDatabase database = AFHelper.GetDatabase(this.afroot);

                // A root that has a database is re-rooted at the database returned for the new
                // date. After that the database itself is the root, not the object that was shown
                // before, while the old context and path are kept.
                if (database != null)
                {
                    AFDatabase dbase = database.ApplyQueryDate(this.querydate);

                    if (dbase != null)
                    {
                        SetAFRoot(dbase, this.afrootcontext, this.afrootpath);
                        return;
                    }
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AFSelection
        {
            get
            {
                // Returns the selected node's object. With no AF node selected and exactly one
                // top-level node, that node's object is used. With several top-level nodes and no
                // selection, the result is null.
                if (SelectedNode is AFTreeNode)
                    return ((AFTreeNode)SelectedNode).AFObject;

                if (Nodes.Count == 1)
                    return AFTreeNode.GetAFObject(Nodes[0]);

                return null;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AFSelectedPath
        {
            get
            {
                // Unlike AFSelection, AFContext and AFFilter, this has no single-top-level-node
                // fallback. Without a selected AF node it returns an empty string.
                if (SelectedNode is AFTreeNode)
                    return ((AFTreeNode)SelectedNode).AFPath;

                return string.Empty;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AFContext
        {
            get
            {
                // Same lookup as AFSelection: the selected AF node first, then the only top-level
                // node, else null.
                if (SelectedNode is AFTreeNode)
                    return ((AFTreeNode)SelectedNode).AFContext;

                if (Nodes.Count == 1)
                    return AFTreeNode.GetAFContext(Nodes[0]);

                return null;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AFFilter
        {
            get
            {
                // Same lookup order as AFContext, returning the node's filter.
                if (SelectedNode is AFTreeNode)
                    return ((AFTreeNode)SelectedNode).AFFilter;

                if (Nodes.Count == 1)
                    return AFTreeNode.GetAFFilter(Nodes[0]);

                return null;
            }
        }

        #endregion

        #region Design Properties

        #region Organization

        /// <summary>
        /// Every organization setter follows one pattern. An unchanged value returns at once, and
        /// otherwise each top-level node is passed to the matching refresh routine. Event frames
        /// and transfers default to ByUnsorted; every other kind defaults to ByName.
        /// </summary>
        [Category("AF"), DefaultValue(AFTreeOrganization.ByUnsorted)]
        public AFTreeOrganization EventFrameOrganization
        {
            get
            {
                return this.eventFrameOrganization;
            }
            set
            {
                if (this.eventFrameOrganization == value)
                    return;

                this.eventFrameOrganization = value;

                // Only the top-level nodes are passed in here. The refresh routine receives each
                // one in turn.
                foreach (TreeNode node in Nodes)
                    RefreshEventFrameOrganization(node);
            }
        }

        /// <summary>
        /// All template organizations share RefreshTemplateOrganization, and the type argument
        /// picks which template kind to refresh. Here it is event frame templates.
        /// </summary>
        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization EventFrameTemplateOrganization
        {
            get
            {
                return this.eventFrameTemplateOrganization;
            }
            set
            {
                if (this.eventFrameTemplateOrganization == value)
                    return;

                this.eventFrameTemplateOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshTemplateOrganization(node, typeof(AFEventFrame));
            }
        }

        /// <summary>
        /// Same pattern as event frames, with its own refresh routine for transfers.
        /// </summary>
        [Category("AF"), DefaultValue(AFTreeOrganization.ByUnsorted)]
        public AFTreeOrganization TransferOrganization
        {
            get
            {
                return this.transferOrganization;
            }
            set
            {
                if (this.transferOrganization == value)
                    return;

                this.transferOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshTransferOrganization(node);
            }
        }

        /// <summary>
        /// Transfer templates go through the shared template refresh with the AFTransfer type.
        /// </summary>
        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization TransferTemplateOrganization
        {
            get
            {
                return this.transferTemplateOrganization;
            }
            set
            {
                if (this.transferTemplateOrganization == value)
                    return;

                this.transferTemplateOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshTemplateOrganization(node, typeof(AFTransfer));
            }
        }

        /// <summary>
        /// Reference types use a dedicated refresh routine rather than the shared template one.
        /// </summary>
        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization ReferenceTypeOrganization
        {
            get
            {
                return this.referenceTypeOrganization;
            }
            set
            {
                if (this.referenceTypeOrganization == value)
                    return;

                this.referenceTypeOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshReferenceTypeOrganization(node);
            }
        }

        /// <summary>
        /// Tables and table connections each have their own refresh routine and both default to
        /// ByName.
        /// </summary>
        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization TableOrganization
        {
            get
            {
                return this.tableOrganization;
            }
            set
            {
                if (this.tableOrganization == value)
                    return;

                this.tableOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshTableOrganization(node);
            }
        }

        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization TableConnectionOrganization
        {
            get
            {
                return this.tableConnectionOrganization;
            }
            set
            {
                if (this.tableConnectionOrganization == value)
                    return;

                this.tableConnectionOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshTableConnectionOrganization(node);
            }
        }

        /// <summary>
        /// Analyses have a dedicated routine, and so do analysis templates below. They do not use
        /// the shared template refresh with a type.
        /// </summary>
        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization AnalysisOrganization
        {
            get
            {
                return this.analysisOrganization;
            }
            set
            {
                if (this.analysisOrganization == value)
                    return;

                this.analysisOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshAnalysisOrganization(node);
            }
        }

        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization AnalysisTemplateOrganization
        {
            get
            {
                return this.analysisTemplateOrganization;
            }
            set
            {
                if (this.analysisTemplateOrganization == value)
                    return;

                this.analysisTemplateOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshAnalysisTemplateOrganization(node);
            }
        }

        /// <summary>
        /// Case templates go through the shared template refresh with the AFCase type.
        /// </summary>
        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization CaseTemplateOrganization
        {
            get
            {
                return this.caseTemplateOrganization;
            }
            set
            {
                if (this.caseTemplateOrganization == value)
                    return;

                this.caseTemplateOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshTemplateOrganization(node, typeof(AFCase));
            }
        }

        /// <summary>
        /// Element templates use the shared routine with AFElement, while elements themselves have
        /// their own routine below.
        /// </summary>
        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization ElementTemplateOrganization
        {
            get
            {
                return this.elementTemplateOrganization;
            }
            set
            {
                if (this.elementTemplateOrganization == value)
                    return;

                this.elementTemplateOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshTemplateOrganization(node, typeof(AFElement));
            }
        }

        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization ElementOrganization
        {
            get
            {
                return this.elementOrganization;
            }
            set
            {
                if (this.elementOrganization == value)
                    return;

                this.elementOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshElementOrganization(node);
            }
        }

        /// <summary>
        /// Models have their own routine, and model templates use the shared one with AFModel.
        /// </summary>
        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization ModelOrganization
        {
            get
            {
                return this.modelOrganization;
            }
            set
            {
                if (this.modelOrganization == value)
                    return;

                this.modelOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshModelOrganization(node);
            }
        }

        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization ModelTemplateOrganization
        {
            get
            {
                return this.modelTemplateOrganization;
            }
            set
            {
                if (this.modelTemplateOrganization == value)
                    return;

                this.modelTemplateOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshTemplateOrganization(node, typeof(AFModel));
            }
        }

        /// <summary>
        /// Notification templates use the shared template refresh with the AFNotification type.
        /// </summary>
        [Category("AF"), DefaultValue(AFTreeOrganization.ByName)]
        public AFTreeOrganization NotificationTemplateOrganization
        {
            get
            {
                return this.notificationTemplateOrganization;
            }
            set
            {
                if (this.notificationTemplateOrganization == value)
                    return;

                this.notificationTemplateOrganization = value;

                foreach (TreeNode node in Nodes)
                    RefreshTemplateOrganization(node, typeof(AFNotification));
            }
        }

        #endregion

        [Category("AF"), DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                // Both fields receive the value, so setting false also clears the user-set flag.
                // The context menu is updated only when it already exists.
                this.readOnly = value;
                this.readOnlySetByUser = value;

                if (this.afmenu != null)
                    this.afmenu.ReadOnly = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowStateInImage
        {
            get
            {
                return this.showStateInImage;
            }
            set
            {
                // An unchanged value returns early, so the image list is not touched.
                if (value == ShowStateInImage)
                    return;

                this.showStateInImage = value;

                // The image list is swapped only at run time once the handle exists. Before that,
                // only the flag is stored. The swap happens only when the current list is one of
                // the two standard lists, so a custom ImageList is left alone. For example,
                // turning the flag on while the 16 list is in use switches to the 20 list.
                if (!DesignMode && IsHandleCreated)
                {
                    if (value && ImageList == AFImageList.ImageListAFObject16)
                        ImageList = AFImageList.ImageListAFObject20;
                    else if (!value && ImageList == AFImageList.ImageListAFObject20)
                        ImageList = AFImageList.ImageListAFObject16;
                }
            }
        }

        /// <summary>
        /// This and the Show flags that follow only store a value. Setting one does not add or
        /// remove existing nodes.
        /// </summary>
        [Category("AF"), DefaultValue(true)]
        public bool ShowAnalyses
        {
            get
            {
                return this.showAnalyses;
            }
            set
            {
                this.showAnalyses = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowAnalysisTemplates
        {
            get
            {
                return this.showAnalysisTemplates;
            }
            set
            {
                this.showAnalysisTemplates = value;
            }
        }

        /// <summary>
        /// Attributes default to hidden, as do connections, notifications, ports, transfers, event
        /// frames, UOM classes and UOMs. The other Show flags default to visible.
        /// </summary>
        [Category("AF"), DefaultValue(false)]
        public bool ShowAttributes
        {
            get
            {
                return this.showAttributes;
            }
            set
            {
                this.showAttributes = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowCases
        {
            get
            {
                return this.showCases;
            }
            set
            {
                this.showCases = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowCaseTemplates
        {
            get
            {
                return this.showCaseTemplates;
            }
            set
            {
                this.showCaseTemplates = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowCategories
        {
            get
            {
                return this.showCategories;
            }
            set
            {
                this.showCategories = value;
            }
        }

        [Category("AF"), DefaultValue(false)]
        public bool ShowConnections
        {
            get
            {
                return this.showConnections;
            }
            set
            {
                this.showConnections = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowContacts
        {
            get
            {
                return this.showContacts;
            }
            set
            {
                this.showContacts = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowDatabases
        {
            get
            {
                return this.showDatabases;
            }
            set
            {
                this.showDatabases = value;
            }
        }

        /// <summary>
        /// An enum rather than a bool, defaulting to AdminOnly. The equality check makes an
        /// unchanged value a no-op, and a change only stores the value.
        /// </summary>
        [Category("AF"), DefaultValue(ShowConfigurationDatabase.AdminOnly)]
        public ShowConfigurationDatabase ShowConfigurationDatabase
        {
            get
            {
                return this.mShowConfigurationDatabase;
            }
            set
            {
                if (this.mShowConfigurationDatabase == value)
                    return;

                this.mShowConfigurationDatabase = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowElements
        {
            get
            {
                return this.showElements;
            }
            set
            {
                this.showElements = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowElementTemplates
        {
            get
            {
                return this.showElementTemplates;
            }
            set
            {
                this.showElementTemplates = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowEnumerations
        {
            get
            {
                return this.showEnumerations;
            }
            set
            {
                this.showEnumerations = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowEventFrameTemplates
        {
            get
            {
                return this.showEventFrameTemplates;
            }
            set
            {
                this.showEventFrameTemplates = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowLayers
        {
            get
            {
                return this.showLayers;
            }
            set
            {
                this.showLayers = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowModels
        {
            get
            {
                return this.showModels;
            }
            set
            {
                this.showModels = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowModelTemplates
        {
            get
            {
                return this.showModelTemplates;
            }
            set
            {
                this.showModelTemplates = value;
            }
        }

        [Category("AF"), DefaultValue(false)]
        public bool ShowNotifications
        {
            get
            {
                return this.showNotifications;
            }
            set
            {
                this.showNotifications = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowNotificationTemplates
        {
            get
            {
                return this.showNotificationTemplates;
            }
            set
            {
                this.showNotificationTemplates = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowPlugIns
        {
            get
            {
                return this.showPlugIns;
            }
            set
            {
                this.showPlugIns = value;
            }
        }

        [Category("AF"), DefaultValue(false)]
        public bool ShowPorts
        {
            get
            {
                return this.showPorts;
            }
            set
            {
                this.showPorts = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowTables
        {
            get
            {
                return this.showTables;
            }
            set
            {
                this.showTables = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowTableConnections
        {
            get
            {
                return this.showTableConnections;
            }
            set
            {
                this.showTableConnections = value;
            }
        }

        [Category("AF"), DefaultValue(false)]
        public bool ShowTransfers
        {
            get
            {
                return this.showTransfers;
            }
            set
            {
                this.showTransfers = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowTransferTemplates
        {
            get
            {
                return this.showTransferTemplates;
            }
            set
            {
                this.showTransferTemplates = value;
            }
        }

        [Category("AF"), DefaultValue(false)]
        public bool ShowEventFrames
        {
            get
            {
                return this.showEventFrames;
            }
            set
            {
                this.showEventFrames = value;
            }
        }

        [Category("AF"), DefaultValue(true)]
        public bool ShowReferenceTypes
        {
            get
            {
                return this.showReferenceTypes;
            }
            set
            {
                this.showReferenceTypes = value;
            }
        }

        [Category("AF"), DefaultValue(false)]
        public bool ShowUOMClasses
        {
            get
            {
                return this.showUOMClasses;
            }
            set
            {
                this.showUOMClasses = value;
            }
        }

        [Category("AF"), DefaultValue(false)]
        public bool ShowUOMs
        {
            get
            {
                return this.showUOMs;
            }
            set
            {
                this.showUOMs = value;
            }
        }

        /// <summary>
        /// Only stores the flag; nothing in these members reads it.
        /// </summary>
        [Category("AF"), DefaultValue(true)]
        public bool AllowRootToBeChanged
        {
            get
            {
                return allowRootToBeChanged;
            }
            set
            {
                if (value == allowRootToBeChanged)
                    return;

                allowRootToBeChanged = value;
            }
        }
        #endregion

        #region Helper functions

        /// <summary>
        /// The three-argument form passes a null filter to the four-argument overload.
        /// </summary>
        public void AFSelect(object afobject, object afcontext, string path)
        {
            this.AFSelect(afobject, afcontext, null, path);
        }

        /// <summary>
        /// Both overloads end in SelectNode with false as the last argument. They select straight
        /// away, unlike AFSelectNext.
        /// </summary>
        public void AFSelect(object afobject, object afcontext, object affilter, string path)
        {
            SelectNode(afobject, afcontext, affilter, path, false);
        }

        /// <summary>
        /// Selects nothing now. It stores the object and path in fields for code elsewhere in the
        /// class to act on later.
        /// </summary>
        public void AFSelectNext(object afobject, string path)
        {
            this.NextObjectToShow = afobject;
            this.mNextPathToShow = path;
        }

        #endregion

        /// <summary>
        /// True when any of the seven template Show flags is set, and false only when all of them
        /// are off. The other Show flags do not count.
        /// </summary>
        internal bool ShowTemplates()
        {
            return showAnalysisTemplates || showCaseTemplates || showElementTemplates || showEventFrameTemplates || showModelTemplates || showNotificationTemplates || showTransferTemplates;
        }
    }
}
