/*
 * Turns AF SDK objects into nodes of a Windows Forms tree and holds the state the rest of the
 * control shares. Create reads an object's AFIdentity and hands the object to one of the CreateXxx
 * factory methods. Each factory builds a matching AFTreeNode subclass with this view as its owner.
 * Most factories take the context and filter of the parent node when that parent is an AFTreeNode,
 * so children inherit how their parent was opened. The fields hold root-node state, read-only and
 * label-edit flags, per-kind organization and show flags, drag state, search objects and add-ins.
 */
using Microsoft.Win32;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    public partial class AFTreeView : TreeView
    {
        #region Variables and Declarations
        /// <summary>
        /// Caption text kept in one constant.
        /// </summary>
        private const string kCaption = "Error";
        /// <summary>
        /// Wildcard file-name pattern in the form used by directory searches: any file whose name
        /// starts with AFPlugIn and ends in .dll matches.
        /// </summary>
        private const string kPlugInFileID = @"AFPlugIn*.dll";

        /// <summary>
        /// Context-menu items held as fields so that members of this class can reach them after
        /// they are created.
        /// </summary>
        private ToolStripMenuItem afmenuItemShowAttributes;
        private ToolStripMenuItem afmenuItemShowPorts;
        private ToolStripMenuItem afmenuItemMakeRootNode;
        private ToolStripMenuItem afmenuItemResetRootNode;
        private AFTime querydate;

        /// <summary>
        /// Root-node state: a stack of AFTreeRootNode entries, read last-in first-out, plus the
        /// current root as a path, an object and a context object.
        /// </summary>
        private Stack<AFTreeRootNode> afrootStack;
        private string afrootpath;
        private object afroot;
        private object afrootcontext;

        /// <summary>
        /// readOnly holds the value itself; readOnlySetByUser is a separate flag kept beside it, so
        /// the value and its source are tracked apart.
        /// </summary>
        private bool readOnly;
        private bool readOnlySetByUser;
        private bool inLabelEdit;

        private object mNextObjectToShow;
        private string mNextPathToShow;
        private ShowConfigurationDatabase mShowConfigurationDatabase;

        /// <summary>
        /// One AFTreeOrganization per kind of object named below, so each kind can be organized on
        /// its own.
        /// </summary>
        private AFTreeOrganization analysisOrganization;
        private AFTreeOrganization analysisTemplateOrganization;
        private AFTreeOrganization caseTemplateOrganization;
        private AFTreeOrganization elementOrganization;
        private AFTreeOrganization elementTemplateOrganization;
        private AFTreeOrganization eventFrameTemplateOrganization;
        private AFTreeOrganization modelOrganization;
        private AFTreeOrganization modelTemplateOrganization;
        private AFTreeOrganization notificationTemplateOrganization;
        private AFTreeOrganization referenceTypeOrganization;
        private AFTreeOrganization tableOrganization;
        private AFTreeOrganization tableConnectionOrganization;
        private AFTreeOrganization transferTemplateOrganization;

        /// <summary>
        /// Visibility flags for optional child kinds; as bool fields with no initializer they all
        /// start false.
        /// </summary>
        private bool showAttributes;
        private bool showConnections;
        private bool showNotifications;
        private bool showPorts;
        private bool showTransfers;
        private bool showEventFrames;
        private bool showUOMClasses;
        private bool showUOMs;

        /// <summary>
        /// Protected so that derived tree views can read and set these flags and drag values; all
        /// of them start false or null.
        /// </summary>
        protected bool mContextMenuStripUpdatedByOwner;
        protected bool mImageListUpdatedByOwner;
        protected bool mDragInEffect;
        protected object mStartingDragObject;
        protected AFTreeNode mStartingDragNode;
        /// <summary>
        /// Guard flags that start false.
        /// </summary>
        private bool ignoreSelectionChange;
        private bool ignoreRefresh;
        private long mExpandDelayTime;
        private long mCurrentExpandTickCount;
        private TreeNode mStartingDragEnterNode;
        private TreeNode mLastDropNode;
        private EventHandler<AFChangedEventArgs> rootChangedEventHandler;

        /// <summary>
        /// Protected search objects, one per search kind, reachable from derived views.
        /// </summary>
        protected AFAttributeSearch mEventAFAttributeSearch;
        protected PIPointSearch mEventPIPointSearch;
        protected AFTransferSearch mEventAFTransferSearch;
        protected AFEventFrameSearch mEventAFEventFrameSearch;
        protected AFElementSearch mEventAFElementSearch;

        #endregion

        #region AddIns Support

        /// <summary>
        /// Per-instance add-in list, created together with the control so it is not null on
        /// construction.
        /// </summary>
        private List<IAFTreeViewAddIn> mTreeViewAddIns = new List<IAFTreeViewAddIn>();
        /// <summary>
        /// Static, so one list of add-in types is shared by every AFTreeView in the process; it has
        /// no initializer and stays null until code assigns it.
        /// </summary>
        private static List<Type> mTreeViewAddInTypes;

        #endregion

        #region Global Searches

        private bool mDoingSearch;
        protected TreeNode mLastTreeNode;

        #region Attribute Searches

        /// <summary>
        /// Each search kind keeps a protected starting node and a private search object; the
        /// transfer, event frame and element kinds also keep a list of newly added items.
        /// </summary>
        protected AFTreeNode mAttributesStartingNode;
        private AFAttributeSearch mNewAttributeSearchTreeNode;

        #endregion

        #region Transfer Searches

        protected AFTreeNode mTransfersStartingNode;
        private AFNamedCollectionList<AFTransfer> mNewlyAddedTransfers;
        private AFTransferSearch mNewTransferSearchTreeNode;

        #endregion

        #region Event Frame Searches

        protected AFTreeNode mEventFramesStartingNode;
        private AFNamedCollectionList<AFEventFrame> mNewlyAddedEventFrames;
        private AFEventFrameSearch mNewEventFrameSearchTreeNode;

        #endregion

        #region Element Searches

        protected AFTreeNode mElementsStartingNode;
        private AFNamedCollectionList<AFElement> mNewlyAddedElements;
        private AFElementSearch mNewElementSearchTreeNode;

        #endregion

        #region PIPoint Searches

        /// <summary>
        /// Explicitly set to false, which is also the default a bool field gets.
        /// </summary>
        protected bool mbPostProcessEventSet = false;
        protected bool mAlreadyPostProcessing = false;
        protected AFTreeNode mPIPointsStartingNode;
        private PIPointSearch mNewPIPointSearchTreeNode;

        #endregion

        #endregion

        /// <summary>
        /// IContainer field with no initializer, so it is null until assigned.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Maps a parent to the collection that new children go into. Null means the tree's own
        /// top-level Nodes, and any other node means that node's Nodes. For example,
        /// GetNodes(null).Add(n) puts n at the root level.
        /// </summary>
        private TreeNodeCollection GetNodes(TreeNode node)
        {
            if (node == null)
                return this.Nodes;
            else
                return node.Nodes;
        }

        /// <summary>
        /// Builds the tree node for one AF object under parentNode and returns it, or returns null
        /// when nothing is to be shown. Null input and objects rejected by AFValid give null. Any
        /// AFBaseSearches goes to CreateBaseSeachCollection, and every other object is routed by
        /// the identity that AFHelper.GetIdentity returns. The attribute silences code-analysis
        /// rule CA1502 for the long switch.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public TreeNode Create(TreeNode parentNode, object afobject)
        {
            // A null object gives no node, so callers must accept a null result.
            if (afobject == null)
                return null;

            // AFValid is checked before any identity lookup, so an object it rejects never reaches
            // the switch.
            if (!AFValid(afobject))
                return null;

            AFIdentity afid = AFHelper.GetIdentity(afobject);
            // node stays null unless a case assigns it; that null is what the hidden-identity
            // cases return.
            TreeNode node = null;

            // Matched by runtime type rather than by identity, and returned directly without
            // reaching the switch.
            if (afobject is AFBaseSearches)
            {
                return CreateBaseSeachCollection(parentNode, (AFBaseSearches)afobject);
            }

            // Each case casts with as, so an object of another runtime type reaches its factory as
            // null instead of throwing.
            switch (afid)
            {
                #region Lists

                case AFIdentity.NamedCollectionList:

                    #region Notifications

                    // A named collection list that implements IAFList is routed by the identity of
                    // its items.
                    if (afobject is IAFList)
                    {
                        AFIdentity nid = AFHelper.GetPluralIdentity(((IAFList)afobject).ItemIdentity);

                        // Transfers and Contacts are matched on the plural form from
                        // GetPluralIdentity, while Notification and Analysis are matched on the
                        // item identity itself. The checks run in that order, and the first match
                        // wins.
                        if (nid == AFIdentity.Transfers)
                            node = CreateTransfers(parentNode, afobject as AFNamedCollectionList<AFTransfer>);

                        else if (nid == AFIdentity.Contacts)
                            node = CreateContacts(parentNode, afobject as AFNamedCollectionList<AFContact>);

                        else if (((IAFList)afobject).ItemIdentity == AFIdentity.Notification)
                            node = CreateNotifications(parentNode, afobject as AFNamedCollectionList<AFNotification>);

                        else if (((IAFList)afobject).ItemIdentity == AFIdentity.Analysis)
                            node = CreateAnalyses(parentNode, afobject as AFNamedCollectionList<AFAnalysis>);
                    }

                    #endregion

                    // Fallback for any list not matched above, or for an object that is not an
                    // IAFList: it becomes a generic list node built by CreateList.
                    if (node == null)
                        node = CreateList(parentNode, afobject as IList);

                    break;

                #endregion

                #region Paging

                // Both paging directions share one factory, which receives the object as a
                // CollectionPagingNode.
                case AFIdentity.CollectionPagingNextNode:
                case AFIdentity.CollectionPagingPreviousNode:
                    node = CreateCollectionPagingNode(parentNode, afobject as CollectionPagingNode);
                    break;

                #endregion

                #region PISystem

                case AFIdentity.Systems:
                    node = CreatePISystems(parentNode, afobject as PISystems);
                    break;

                case AFIdentity.System:
                    node = CreatePISystem(parentNode, afobject as OSIsoft.AF.PISystem);
                    break;

                #endregion

                #region Analyses

                // The cast to AFAnalyses picks the CreateAnalyses overload for that type; a named
                // list of analyses reaches the other overload from the list branch above.
                case AFIdentity.Analyses:
                    node = CreateAnalyses(parentNode, afobject as AFAnalyses);
                    break;

                case AFIdentity.Analysis:
                    node = CreateAnalysis(parentNode, afobject as AFAnalysis);
                    break;

                case AFIdentity.AnalysisTemplate:
                    node = CreateAnalysisTemplate(parentNode, afobject as AFAnalysisTemplate);
                    break;

                case AFIdentity.AnalysisTemplates:
                    node = CreateAnalysisTemplates(parentNode, afobject as AFAnalysisTemplates);
                    break;

                #endregion

                #region Attributes

                case AFIdentity.Attribute:
                    node = CreateAttribute(parentNode, afobject as AFAttribute);
                    break;

                case AFIdentity.Attributes:
                    node = CreateAttributes(parentNode, afobject as AFAttributes);
                    break;

                // An AFAttributeList gets the same node class as AFAttributes through its own
                // overload.
                case AFIdentity.AttributeList:
                    node = CreateAttributes(parentNode, afobject as AFAttributeList);
                    break;

                case AFIdentity.AttributeTemplate:
                    node = CreateAttributeTemplate(parentNode, afobject as AFAttributeTemplate);
                    break;

                case AFIdentity.AttributeTemplates:
                    node = CreateAttributeTemplates(parentNode, afobject as AFAttributeTemplates);
                    break;

                #endregion

                #region Elements

                case AFIdentity.Element:
                    node = CreateElement(parentNode, afobject as AFElement);
                    break;

                case AFIdentity.Elements:
                    node = CreateElements(parentNode, afobject as AFElements);
                    break;

                case AFIdentity.ElementTemplate:
                    node = CreateElementTemplate(parentNode, afobject as AFElementTemplate);
                    break;

                case AFIdentity.ElementTemplates:
                    // No instance type is given here, so the factory receives null for it.
                    node = CreateElementTemplates(parentNode, afobject as AFElementTemplates, null);
                    break;

                #endregion

                #region EnumerationSets

                case AFIdentity.EnumerationSet:
                    node = CreateEnumerationSet(parentNode, afobject as AFEnumerationSet);
                    break;

                case AFIdentity.EnumerationSets:
                    node = CreateEnumerationSets(parentNode, afobject as AFEnumerationSets);
                    break;

                #endregion

                #region Cases

                case AFIdentity.Case:
                    node = CreateCase(parentNode, afobject as AFCase);
                    break;

                #endregion

                #region EventFrames

                case AFIdentity.EventFrame:
                    node = CreateEventFrame(parentNode, afobject as AFEventFrame);
                    break;

                case AFIdentity.EventFrames:
                    // Event frames are cast to a named collection list of AFEventFrame, not to a
                    // dedicated collection type.
                    node = CreateEventFrames(parentNode, afobject as AFNamedCollectionList<AFEventFrame>);
                    break;

                #endregion

                #region UOM

                case AFIdentity.UOM:
                    node = CreateUOM(parentNode, afobject as UOM);
                    break;

                case AFIdentity.UOMClass:
                    node = CreateUOMClass(parentNode, afobject as UOMClass);
                    break;

                case AFIdentity.UOMClasses:
                    node = CreateUOMClasses(parentNode, afobject as UOMClasses);
                    break;

                case AFIdentity.UOMs:
                    node = CreateUOMs(parentNode, afobject as UOMs);
                    break;

                #endregion

                #region Categories

                case AFIdentity.CategoriesCollection:
                    // The static type AFCategoriesCollection chosen by the cast picks the
                    // collection overload, not the one that takes an AFDatabase.
                    node = CreateCategoriesCollection(parentNode, afobject as AFCategoriesCollection);
                    break;

                // All of these category-collection identities share one node class; only the cast
                // object differs.
                case AFIdentity.Categories:
                case AFIdentity.CategoriesAnalysis:
                case AFIdentity.CategoriesAttribute:
                case AFIdentity.CategoriesElement:
                case AFIdentity.CategoriesReferenceType:
                case AFIdentity.CategoriesNotificationRule:
                case AFIdentity.CategoriesTable:
                    node = CreateCategories(parentNode, afobject as AFCategories);
                    break;

                case AFIdentity.AuditCategories:
                    // Audit categories are shown only when the owning PI System reports support
                    // for the AuditCategories feature. Otherwise node stays null and Create
                    // returns null.
                    if (AFHelper.GetPISystem(afobject).Supports(PISystemFeatures.AuditCategories))
                        node = CreateCategories(parentNode, afobject as AFCategories);
                    break;

                #endregion

                #region Security

                case AFIdentity.Contact:
                    node = CreateContact(parentNode, afobject as AFContact);
                    break;

                case AFIdentity.Contacts:
                    // Same factory as the Contacts branch of the list case, so contacts get the
                    // same node whichever way they arrive.
                    node = CreateContacts(parentNode, afobject as AFNamedCollectionList<AFContact>);
                    break;

                #endregion

                #region AFDatabase

                case AFIdentity.Database:
                    node = CreateDatabase(parentNode, afobject as AFDatabase);
                    break;

                case AFIdentity.Databases:
                    node = CreateDatabases(parentNode, afobject as AFDatabases);
                    break;

                #endregion

                #region Event Frame Template

                case AFIdentity.EventFrameTemplate:
                    // An event frame template is cast to AFElementTemplate and built by the
                    // element-template factory, so it shares that node class.
                    node = CreateElementTemplate(parentNode, afobject as AFElementTemplate);
                    break;

                #endregion

                #region Notifications

                case AFIdentity.Notification:
                    node = CreateNotification(parentNode, afobject as AFNotification);
                    break;

                case AFIdentity.Notifications:
                    node = CreateNotifications(parentNode, afobject as AFNotifications);
                    break;

                case AFIdentity.NotificationContact:
                    node = CreateNotificationContact(parentNode, afobject as AFNotificationContact);
                    break;

                case AFIdentity.NotificationContacts:
                    node = CreateNotificationContacts(parentNode, afobject as AFNotificationContacts);
                    break;

                case AFIdentity.NotificationContactTemplate:
                    node = CreateNotificationContactTemplate(parentNode, afobject as AFNotificationContactTemplate);
                    break;

                case AFIdentity.NotificationContactTemplates:
                    node = CreateNotificationContactTemplates(parentNode, afobject as AFNotificationContactTemplates);
                    break;

                case AFIdentity.NotificationContent:
                    node = CreateNotificationContent(parentNode, afobject as AFNotificationContent);
                    break;

                case AFIdentity.NotificationContents:
                    node = CreateNotificationContents(parentNode, afobject as AFNotificationContents);
                    break;

                #endregion

                #region PlugIns

                // The four single-kind plug-in collections share one node class.
                case AFIdentity.PlugInsTimeRule:
                case AFIdentity.PlugInsAnalysisRule:
                case AFIdentity.PlugInsDataReference:
                case AFIdentity.PlugInsDeliveryChannel:
                    node = CreatePlugIns(parentNode, afobject as AFPlugIns);
                    break;

                case AFIdentity.PlugInsCollection:
                    node = CreatePlugInCollection(parentNode, afobject as AFPlugInsCollection);
                    break;

                #endregion

                #region Layers

                case AFIdentity.Layer:
                    node = CreateLayer(parentNode, afobject as AFLayer);
                    break;

                case AFIdentity.Layers:
                    node = CreateLayers(parentNode, afobject as AFLayers);
                    break;

                #endregion

                #region Model

                case AFIdentity.Model:
                    node = CreateModel(parentNode, afobject as AFModel);
                    break;

                #endregion

                #region Port

                case AFIdentity.Port:
                    node = CreatePort(parentNode, afobject as AFPort);
                    break;

                case AFIdentity.Ports:
                    node = this.CreatePorts(parentNode, afobject as AFPorts);
                    break;

                #endregion

                #region ReferenceType

                case AFIdentity.ReferenceType:
                    node = CreateReferenceType(parentNode, afobject as AFReferenceType);
                    break;

                case AFIdentity.ReferenceTypes:
                    node = CreateReferenceTypes(parentNode, afobject as AFReferenceTypes);
                    break;

                #endregion

                #region Table

                case AFIdentity.Table:
                    node = CreateTable(parentNode, afobject as AFTable);
                    break;

                case AFIdentity.Tables:
                    node = CreateTables(parentNode, afobject as AFTables);
                    break;

                #endregion

                #region TableConnection

                case AFIdentity.TableConnection:
                    node = CreateTableConnection(parentNode, afobject as AFTableConnection);
                    break;

                case AFIdentity.TableConnections:
                    node = CreateTableConnections(parentNode, afobject as AFTableConnections);
                    break;

                #endregion

                #region Transfer

                case AFIdentity.Transfer:
                    node = CreateTransfer(parentNode, afobject as AFTransfer);
                    break;

                case AFIdentity.Transfers:
                    node = CreateTransfers(parentNode, afobject as AFNamedCollectionList<AFTransfer>);
                    break;

                #endregion

                #region Queries

                // Each search kind has its own factory; SearchResult objects are built by
                // CreateSearchResult.
                case AFIdentity.AttributeSearch:
                    node = CreateAttributeSearch(parentNode, afobject as AFAttributeSearch);
                    break;

                case AFIdentity.TransferSearch:
                    node = CreateTransferSearch(parentNode, afobject as AFTransferSearch);
                    break;

                case AFIdentity.SearchResult:
                    node = CreateSearchResult(parentNode, afobject as AFSearchResult);
                    break;

                case AFIdentity.EventFrameSearch:
                    node = CreateEventFrameSearch(parentNode, afobject as AFEventFrameSearch);
                    break;

                case AFIdentity.ElementSearch:
                    node = CreateElementSearch(parentNode, afobject as AFElementSearch);
                    break;

                case AFIdentity.PIPointSearch:
                    node = CreatePIPointSearch(parentNode, afobject as PIPointSearch);
                    break;

                #endregion

                #region Not Displayed

                // Identities listed here leave node null, so Create returns null for them just as
                // for invalid input. Adding an identity to this group hides that kind from the
                // tree.
                case AFIdentity.UOMDatabase:
                case AFIdentity.UOMConversion:
                case AFIdentity.UOMConversions:
                case AFIdentity.DataReference:
                case AFIdentity.DataReferences:
                case AFIdentity.AnalysisRule:
                case AFIdentity.AnalysisRules:
                case AFIdentity.AttributeTrait:
                case AFIdentity.AttributeTraits:
                case AFIdentity.Cases:
                case AFIdentity.Category:
                case AFIdentity.CategoryAnalysis:
                case AFIdentity.CategoryAttribute:
                case AFIdentity.CategoryElement:
                case AFIdentity.CategoryReferenceType:
                case AFIdentity.Connection:
                case AFIdentity.ContactTemplate:
                case AFIdentity.ContactTemplates:
                case AFIdentity.EnumerationValue:
                case AFIdentity.SecurityMapping:
                case AFIdentity.SecurityMappings:
                case AFIdentity.PlugIn:
                case AFIdentity.PlugInAnalysisRule:
                case AFIdentity.PlugInDataReference:
                case AFIdentity.PlugInDeliveryChannel:
                case AFIdentity.SecurityIdentity:
                case AFIdentity.SecurityIdentities:
                case AFIdentity.TimeRule:
                case AFIdentity.CaseTemplate:
                    break;

                #endregion

                // Any identity not named in a case falls through to a generic node, so kinds with
                // no case of their own still appear in the tree.
                default:
                    node = CreateUnknown(parentNode, afobject);
                    break;
            }

            return node;
        }

        #region Convenience Methods

        #region System

        /// <summary>
        /// Each factory below constructs one AFTreeNode subclass and passes this view as the owner.
        /// PI System nodes are built without any parent context or filter.
        /// </summary>
        internal AFTreeNode CreatePISystems(TreeNode parentNode, PISystems afobject)
        {
            return new AFTreeNodePISystems(this, parentNode, afobject);
        }

        internal AFTreeNode CreatePISystem(TreeNode parentNode, PISystem afobject)
        {
            return new AFTreeNodePISystem(this, parentNode, afobject);
        }

        #endregion

        #region List

        internal AFTreeNode CreateList(TreeNode parentNode, IList afobject)
        {
            // Context and filter come from parentNode only when it is an AFTreeNode. For a plain
            // TreeNode or a null parent both stay null, because the is test returns false for
            // null.
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeList(this, parentNode, afobject, afcontext, affilter);
        }

        #endregion

        #region Analyses

        /// <summary>
        /// Analysis nodes are constructed with the parent's context.
        /// </summary>
        internal AFTreeNode CreateAnalyses(TreeNode parentNode, AFAnalyses afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeAnalyses(this, parentNode, afobject, afcontext);
        }

        internal AFTreeNode CreateAnalyses(TreeNode parentNode, AFNamedCollectionList<AFAnalysis> afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeAnalyses(this, parentNode, afobject, afcontext);
        }

        internal AFTreeNode CreateAnalysis(TreeNode parentNode, AFAnalysis afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeAnalysis(this, parentNode, afobject, afcontext);
        }

        internal AFTreeNode CreateAnalysisTemplates(TreeNode parentNode, AFAnalysisTemplates afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeAnalysisTemplates(this, parentNode, afobject, afcontext);
        }

        internal AFTreeNode CreateAnalysisTemplate(TreeNode parentNode, AFAnalysisTemplate afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeAnalysisTemplate(this, parentNode, afobject, afcontext);
        }

        /// <summary>
        /// Built without any parent context or filter.
        /// </summary>
        internal AFTreeNode CreateAnalysisRule(TreeNode parentNode, AFAnalysisRule afobject)
        {
            return new AFTreeNodeAnalysisRule(this, parentNode, afobject);
        }

        /// <summary>
        /// Unlike the other factories, the caller supplies the context as an AFIdentity and the
        /// filter directly, instead of both being inherited from the parent.
        /// </summary>
        internal AFTreeNode CreateArrangedCollection(TreeNode parentNode, AFCollection afobject, AFIdentity afcontext, object affilter)
        {
            return new AFTreeNodeArrangedCollection(this, parentNode, afobject, afcontext, affilter);
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Both attribute overloads build AFTreeNodeAttributes with the parent's context and
        /// filter; the static type of the argument decides which overload Create reaches.
        /// </summary>
        internal AFTreeNode CreateAttributes(TreeNode parentNode, AFAttributes afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeAttributes(this, parentNode, afobject, afcontext, affilter);
        }

        internal AFTreeNode CreateAttributes(TreeNode parentNode, AFAttributeList afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeAttributes(this, parentNode, afobject, afcontext, affilter);
        }

        internal AFTreeNode CreateAttribute(TreeNode parentNode, AFAttribute afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeAttribute(this, parentNode, afobject, afcontext, affilter);
        }

        internal AFTreeNode CreateAttributeTemplates(TreeNode parentNode, AFAttributeTemplates afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeAttributeTemplates(this, parentNode, afobject, afcontext, affilter);
        }

        /// <summary>
        /// Attribute templates inherit context and filter the same way attributes do.
        /// </summary>
        internal AFTreeNode CreateAttributeTemplate(TreeNode parentNode, AFAttributeTemplate afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeAttributeTemplate(this, parentNode, afobject, afcontext, affilter);
        }

        #endregion

        #region BaseElements (Abstract Class for Elements, ElementTemplates)

        /// <summary>
        /// Passes null as the last constructor argument, as CreateElements also does.
        /// </summary>
        internal AFTreeNode CreateBaseElements(TreeNode parentNode, AFBaseElements afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeBaseElements(this, parentNode, afobject, afcontext, affilter, null);
        }

        #endregion

        #region CaseSearch

        /// <summary>
        /// Attaches AFCaseSearch_SearchUpdated to the search's SearchUpdated event before building
        /// the node, so updates to the search reach this view. A null search skips the subscription
        /// and still yields a node.
        /// </summary>
        internal AFTreeNode CreateCaseSearch(TreeNode parentNode, AFCaseSearch afobject)
        {
            if (afobject != null)
            {
                afobject.SearchUpdated += new AFSearchBase.SearchUpdatedEventHandler(AFCaseSearch_SearchUpdated);
            }
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeCaseSearch(this, parentNode, afobject);
        }
        /// <summary>
        /// Case nodes take only the parent's context.
        /// </summary>
        internal AFTreeNode CreateCase(TreeNode parentNode, AFCase afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            return new AFTreeNodeCase(this, parentNode, afobject, afcontext);
        }

        #endregion

        #region Categories

        /// <summary>
        /// Wraps the database in a new AFCategoriesCollection and delegates to the collection
        /// overload, so both paths end in the same node class.
        /// </summary>
        internal AFTreeNode CreateCategoriesCollection(TreeNode parentNode, AFDatabase afobject)
        {
            AFCategoriesCollection categories = new AFCategoriesCollection(afobject);
            return CreateCategoriesCollection(parentNode, categories);
        }

        internal AFTreeNode CreateCategoriesCollection(TreeNode parentNode, AFCategoriesCollection afobject)
        {
            return new AFTreeNodeCategoriesCollection(this, parentNode, afobject);
        }

        /// <summary>
        /// Category nodes take no parent context or filter.
        /// </summary>
        internal AFTreeNode CreateCategories(TreeNode parentNode, AFCategories afobject)
        {
            return new AFTreeNodeCategories(this, parentNode, afobject);
        }

        #endregion

        #region Contact

        internal AFTreeNode CreateContacts(TreeNode parentNode, AFNamedCollectionList<AFContact> afobject)
        {
            return new AFTreeNodeContacts(this, parentNode, afobject);
        }

        internal AFTreeNode CreateContact(TreeNode parentNode, AFContact afobject)
        {
            return new AFTreeNodeContact(this, parentNode, afobject);
        }

        #endregion

        #region Database

        internal AFTreeNode CreateDatabases(TreeNode parentNode, AFDatabases afobject)
        {
            // Passes the view's ShowConfigurationDatabase value as it stands at the moment of
            // creation, so the databases node is built with that setting.
            return new AFTreeNodeDatabases(this, parentNode, afobject, this.ShowConfigurationDatabase);
        }

        internal AFTreeNode CreateDatabase(TreeNode parentNode, AFDatabase afobject)
        {
            return new AFTreeNodeDatabase(this, parentNode, afobject);
        }

        #endregion

        #region Elements

        /// <summary>
        /// Passes null as the final argument, as CreateBaseElements also does.
        /// </summary>
        internal AFTreeNode CreateElements(TreeNode parentNode, AFElements afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeElements(this, parentNode, afobject, afcontext, affilter, null);
        }

        /// <summary>
        /// Element nodes inherit the parent's context and filter.
        /// </summary>
        internal AFTreeNode CreateElement(TreeNode parentNode, AFElement afobject)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeElement(this, parentNode, afobject, afcontext, affilter);
        }

        /// <summary>
        /// instanceType is passed through as the last argument; Create supplies null for it. The
        /// argument before it is always null from this method.
        /// </summary>
        internal AFTreeNode CreateElementTemplates(TreeNode parentNode, AFElementTemplates afobject, Type instanceType)
        {
            object afcontext = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFContext : null;
            object affilter = (parentNode is AFTreeNode) ? ((AFTreeNode)parentNode).AFFilter : null;
            return new AFTreeNodeElementTemplates(this, parentNode, afobject, afcontext, affilter, null, instanceType);
        }

        #endregion

        #endregion
    }
}
