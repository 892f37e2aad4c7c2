/*
 * Routes one context-menu command to the dialog or action that fits the selected object. Before
 * the switch runs it works out the object's identity, a list to act on (the selection itself, or
 * the contents of a transfer or event frame search), any search result, and for new-object
 * commands the collection that owns a list. Each case then picks a handler overload from that
 * identity or from runtime type tests, and tries them in an order where the first match wins. The
 * method shares two static fields with the rest of the class: mDoubleClickSelection is cleared and
 * then set only by Find commands, and LastOperation is stamped after every call. All exceptions
 * are caught and shown to the user, and the handler's return value is passed back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Globalization;
using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Data;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Provides several methods that support the NewCommand, ShowProperties, ConnectAs, etc., operations
    /// on several of the AF Objects. Since these methods are for UI related operations only, object
    /// references are passed around as "object."
    /// </summary>
    public static partial class AFOperations
    {
        #region Internal Helper Methods (AFMenu.AFContextCommand related)

        /// <summary>
        /// Central dispatcher for context-menu commands: maps a MenuCommand and the selected object
        /// (a single item, a collection, a search or a list) to the matching dialog or action.
        /// Returns whatever the chosen handler returns (often the new or changed object) or null.
        /// Any exception thrown by a handler is caught and shown to the user, so callers never see
        /// it.
        /// </summary>
        static object InternalPerformCommand(IWin32Window window, AFMenu.MenuCommand command,
            object afobject, object afcontext, object affilter, string afpath, object afowner, bool option, bool bReadOnly)
        {
            // Only some cases assign this. Commands such as Connect, Paste, Refresh and the Lock
            // commands leave it null, so a null return does not by itself mean that the command
            // failed or was skipped.
            object retval = null;

            // The try block covers the setup as well as the switch. An exception thrown while
            // reading identities, owners or search contents is therefore reported to the user like
            // a handler failure.
            try
            {
                // Cleared before every command so a selection left over from an earlier Find
                // dialog cannot leak into this one. Only the Find commands below set it again,
                // through their out parameter.
                mDoubleClickSelection = null;

                // Most cases branch on this identity value rather than on type tests. It is read
                // once here, so every case sees the same classification unless the template-item
                // block below replaces it.
                AFIdentity identity = AFHelper.GetIdentity(afobject);
                // Keeps the identity of the object exactly as passed in. The template-item block
                // below may replace afobject and identity, and the NewSecurityIdentity case still
                // needs the original identity.
                AFIdentity identityId = identity;
                // Some of the previous code in this section distinguished between the object selected and
                // the collection of the same type. Although that type of action is possible in dealing with
                // an object, it really makes more sense to deal with all the actions on the collection level.
                // For example, instead of creating an AFElement and using that to do actions, the entire 
                // collection of AFElements should be passed in - usually in the form of an AFElements object.
                // So some referencing done here can be the collections of AF objects instead of the singelton.
                IList listAF = afobject as IList;
                // Keeps the list exactly as passed in. listAF may be swapped for the contents of a
                // transfer or event frame search, but NewSecurityIdentity adds its new object to
                // this original list.
                IList listRM = listAF;
                // For an object that is not a transfer search, the as cast gives null and listAF
                // keeps the value taken from the IList cast above.
                AFTransferSearch transferSearch = afobject as AFTransferSearch;
                // For searches, list-based commands (ChangeElementTemplate, DeleteAll,
                // ConvertToModel and the like) work on the search results rather than on the
                // search object itself.
                if (transferSearch != null) listAF = transferSearch.Transfers;
                // This is the same replacement for event frame searches. Commands that read
                // listAF, such as DeleteAll, ChangeElementTemplate or RemoveFromCase, then act on
                // the frames the search found.
                AFEventFrameSearch eventFrameSearch = afobject as AFEventFrameSearch;
                if (eventFrameSearch != null) listAF = eventFrameSearch.EventFrames;
                                
                // The search result is kept for later cases. Several new-object commands
                // (elements, element templates, enumeration sets, reference types, tables, table
                // connections, transfers, categories) use its Database as the place to create the
                // object when no more specific identity matches.
                AFSearchResult searchResult = afobject as AFSearchResult;
                if (searchResult != null)
                {
                    AFIdentity searchIdentity = searchResult.SearchContentsIdentity;
                }
                // For a new-object command on a list item, or on any template item, the handler
                // needs the collection that owns the items. If an owning collection is found,
                // afobject and identity are redirected to it; otherwise they stay as given.
                if ((IsNewCommand(command) && identity == AFIdentity.Item) || identity == AFIdentity.TemplateItem)
                {
                    // owner stays null unless a valid list is found. In that case afobject and
                    // identity are left exactly as passed in.
                    object owner = null;

                    // Only an IAFList that AFValid accepts is looked at. Any other object under a
                    // TemplateItem or Item identity goes on to the switch unchanged.
                    IAFList list = afobject as IAFList;
                    if (AFValid(list))
                    {
                        // The owner is looked up from two values together: the list's item type
                        // and its parent. A list of one item type under a given parent maps to the
                        // matching collection of that parent.
                        owner = AFHelper.GetOwningCollection(list.ItemIdentity, list.Parent);
                    }
                    // Redirection happens only when a real owner came back. A missing owner leaves
                    // the original list as the target, and the Item branches in the later cases
                    // handle that.
                    if (owner != null)
                    {
                        afobject = owner;
                        // Identity is read again so that the switch classifies the owner, not the
                        // list. For example, if the owner's identity is ElementTemplates,
                        // NewElementTemplate takes its ElementTemplates branch instead of the Item
                        // branch.
                        identity = AFHelper.GetIdentity(afobject);
                    }
                }
                // UseObject means the item type is not known. It is replaced only when the object
                // is a generic Item list, where the list's ItemIdentity gives the real type.
                // NewElementTemplate relies on this value.
                AFIdentity itemIdentity = AFIdentity.UseObject;
                // This runs after the redirection. A list that was replaced by its owner no longer
                // has Item identity, so itemIdentity stays UseObject and the NewElementTemplate
                // Item shortcut is skipped.
                if (identity == AFIdentity.Item)
                {
                    IAFList list = afobject as IAFList;
                    if (list != null)
                    {
                        // For example, a generic list holding element templates gives
                        // ElementTemplate here. NewElementTemplate tests for that value.
                        itemIdentity = list.ItemIdentity;
                    }
                }

                // Every case ends in break, either directly or at the end of its if chain. Within
                // a case the first matching test usually decides, so a maintainer adding a type
                // must place its test before any broader one it would otherwise match.
                switch (command)
                {
                    // A single attribute and a list of attributes use separate overloads. Any
                    // other object falls to the final break and nothing happens.
                    case AFMenu.MenuCommand.AddAttributeToTemplate:
                        if (afobject is AFAttribute)
                        {
                            AddAttributeToTemplate(window, afobject as AFAttribute);
                            break;
                        }
                        if (afobject is IList)
                        {
                            AddAttributeToTemplate(window, afobject as IList);
                            break;
                        }
                        break;
                    case AFMenu.MenuCommand.AddElement:
                        // The order of these tests matters. The more specific identities are tried
                        // first, and the search-result database is used only as the last fallback.
                        // Each match calls break, so only one handler runs.
                        if (identity == AFIdentity.Database)
                        {
                            // For a database, the new element goes into the database's top-level
                            // Elements collection.
                            AddElement((afobject as AFDatabase).Elements);
                            break;
                        }
                        if (identity == AFIdentity.ElementSearch)
                        {
                            // A search without a database creates nothing. Its break also stops
                            // the later tests, so the search-result fallback at the end is never
                            // tried for an element search.
                            AFDatabase database = null;
                            database = (afobject as AFElementSearch).Database;
                            if (database != null)
                            {
                                AddElement(database.Elements);
                            }
                            break;
                        }
                        if (identity == AFIdentity.Elements)
                        {
                            // An Elements collection that is already selected is used as is, so
                            // the new element becomes a sibling of its members.
                            AddElement(afobject as AFElements);
                            break;
                        }
                        // An element is recognised by type, after the identity checks, and the new
                        // element goes under that element's child Elements.
                        if (afobject is AFElement)
                        {
                            AddElement((afobject as AFElement).Elements);
                            break;
                        }
                        // An event frame is the target only when IsActualEventFrame accepts it.
                        // The new element then goes into that frame's ReferencedElements
                        // collection.
                        if (AFHelper.IsActualEventFrame(afobject))
                        {
                            AddElement((afobject as AFEventFrame).ReferencedElements);
                            break;
                        }
                        // If the search result has no database, control reaches the final break
                        // and no element is added.
                        if (searchResult != null)
                        {
                            if (searchResult.Database != null)
                            {
                                AddElement(searchResult.Database.Elements);
                                break;
                            }
                        }
                        break;
                    // Only the context is used here: the case must come in through afcontext, and
                    // afobject is ignored. The dialog's result is not kept, so retval stays null.
                    case AFMenu.MenuCommand.AddElementToCase:
                        AFCase dialogCase = afcontext as AFCase;
                        if (dialogCase != null)
                        {
                            new AddElementsToCaseDialog(dialogCase).ShowDialog();
                        }
                        break;
                    case AFMenu.MenuCommand.AddEventFrame:
                        // There is no break here. For a database, execution falls through the
                        // later tests, but none of them can match a database, so only one
                        // AddEventFrame call is made.
                        if (identity == AFIdentity.Database)
                        {
                            AddEventFrame(afobject as AFDatabase);
                        }
                        // For an event frame search, AddEventFrame receives the search's database,
                        // the same overload used for a database selection.
                        if (identity == AFIdentity.EventFrameSearch)
                        {
                            AddEventFrame((afobject as AFEventFrameSearch).Database);
                            break;
                        }
                        // An EventFrames collection is passed as is, so the new frame joins that
                        // collection.
                        if (identity == AFIdentity.EventFrames)
                        {
                            AddEventFrame(afobject as AFEventFrames);
                            break;
                        }
                        // For an actual event frame, the new frame goes into its child
                        // EventFrames.
                        if (AFHelper.IsActualEventFrame(afobject))
                        {
                            AddEventFrame((afobject as AFEventFrame).EventFrames);
                            break;
                        }
                        break;
                    // Adding an input needs a case in the context. The selected object is passed
                    // through untouched, and the handler decides what it can add.
                    case AFMenu.MenuCommand.AddInput:
                        {
                            AFCase addCase = afcontext as AFCase;
                            if (addCase != null)
                            {
                                AddInput(addCase, afobject);
                            }
                        }
                        break;
                    // The as cast passes null for anything that is not an AFPort, so any type
                    // check is left to the handler.
                    case AFMenu.MenuCommand.AddPortToTemplate:
                        AddPortToTemplate(window, afobject as AFPort);
                        break;
                    // Only element templates are accepted. option is forwarded as the third
                    // argument and the fourth is always false for this command.
                    case AFMenu.MenuCommand.AddTemplateReference:
                        if (identity == AFIdentity.ElementTemplate)
                        {
                            retval = AddElementTemplateReference(window, afobject as AFElementTemplate, option, false);
                        }
                        break;
                    case AFMenu.MenuCommand.Adjustments:
                        {
                            AFResult result = afobject as AFResult;
                            AFAttribute attribute = afobject as AFAttribute;
                            AFCase afCaseObject = afobject as AFCase;
                            object dialogResult;
                            string title;
                            // There are three sources for the adjustments: a result directly; an
                            // attribute looked up in the context case's results; or a case, either
                            // the object itself or the context. An attribute that has no result in
                            // that case shows nothing.
                            if (result != null)
                            {
                                dialogResult = null;
                                // The title format takes the result's own text, so the dialog
                                // caption names the result whose adjustments are listed.
                                title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_ResultAdjustments, ((object)result).ToString());
                                // The result's Case is passed with the list. dialogResult is a ref
                                // argument required by ShowList and is not read afterwards.
                                retval = ShowList(window, title, result.Adjustments, result.Case, afpath, null, false, ref dialogResult);
                            }
                            else if (attribute != null && afcontext is AFCase)
                            {
                                afCaseObject = (AFCase)afcontext;
                                // The case's Results are indexed by the attribute. If the
                                // attribute has no result in this case, the lookup gives null and
                                // no dialog is shown.
                                result = afCaseObject.Results[attribute];
                                if (result != null)
                                {
                                    dialogResult = null;
                                    title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_ResultAdjustments, ((object)result).ToString());
                                    retval = ShowList(window, title, result.Adjustments, result.Case, afpath, null, false, ref dialogResult);
                                }
                            }
                            else
                            {
                                // If afobject was itself a case, afCaseObject is already set and
                                // the context is not consulted. Trace: an attribute with a
                                // non-case context lands here with afCaseObject null, the context
                                // cast also gives null, and nothing is shown.
                                if (afCaseObject == null)
                                {
                                    afCaseObject = afcontext as AFCase;
                                }
                                if (afCaseObject != null)
                                {
                                    // For a case, every adjustment in the case is gathered, not
                                    // just those of one result. The case itself is then passed to
                                    // ShowList in the place where the result branches pass
                                    // result.Case.
                                    AFCollectionList<AFAdjustment> adjustments = afCaseObject.GetAdjustments();
                                    dialogResult = null;
                                    title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_CaseAdjustments, ((object)afCaseObject).ToString());
                                    retval = ShowList(window, title, adjustments, afCaseObject, afpath, null, false, ref dialogResult);
                                }
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.ApplyChanges:
                        // ApplyChanges accepts any object and does no type test here.
                        ApplyChanges(window, afobject);
                        break;

                    case AFMenu.MenuCommand.CaseCriteria:
                        // Only a case search opens the criteria dialog. The dialog's return value
                        // becomes the method result.
                        if (afobject is AFCaseSearch)
                        {
                            retval = ShowCaseSearchDialog(window, afobject as AFCaseSearch);
                        }
                        break;
                    case AFMenu.MenuCommand.ReevaluateNamingPattern:
                        // The object, its owner and its context are all forwarded, so the handler
                        // can choose which names to resolve again.
                        retval = ResolveNamePatterns(window, afobject, afowner, afcontext);
                        break;
                    case AFMenu.MenuCommand.CaptureValues:
                    // Both commands share one handler with the same arguments, so CaptureValues
                    // cannot tell a first capture from a recapture.
                    case AFMenu.MenuCommand.RecaptureValues:
                        retval = CaptureValues(window, afobject);
                        break;
                    case AFMenu.MenuCommand.Categorize:
                        // Like naming patterns, categorising passes owner and context so the
                        // handler can find the categories that apply.
                        retval = Categorize(window, afobject, afowner, afcontext);
                        break;
                    case AFMenu.MenuCommand.ChangeElementTemplate:
                        // A single element or element template is tested before the list. Any list
                        // in listAF, including search contents, goes to the list overload.
                        // Anything else does nothing.
                        if (afobject is AFBaseElement)
                        {
                            retval = ChangeElementTemplate(window, afobject as AFBaseElement);
                        }
                        else if (listAF != null)
                        {
                            retval = ChangeElementTemplate(window, listAF);
                        }
                        break;
                    case AFMenu.MenuCommand.ChangeReferenceType:
                        // The owner is cast to the same type as the object. An owner of another
                        // type arrives as null.
                        if (afobject is AFElement)
                        {
                            retval = ChangeReferenceTypeToChangeToDialog(window, afobject as AFElement, afowner as AFElement);
                        }
                        else if (afobject is AFEventFrame)
                        {
                            retval = ChangeReferenceTypeToChangeToDialog(window, afobject as AFEventFrame, afowner as AFEventFrame);
                        }
                        break;
                    case AFMenu.MenuCommand.CheckIn:
                        // CheckIn returns a value to the caller, but CheckOut returns nothing, so
                        // retval stays null after a check-out.
                        retval = CheckIn(window, afobject);
                        break;
                    case AFMenu.MenuCommand.CheckOut:
                        CheckOut(afobject);
                        break;
                    case AFMenu.MenuCommand.ClearAdjustment:
                        {
                            // Clearing one adjustment needs a case in the context. The object
                            // selects the adjustment, and the final true is passed along with the
                            // two nulls.
                            AFCase adjustmentCase = afcontext as AFCase;
                            if (adjustmentCase != null)
                            {
                                ClearAdjustment(window, adjustmentCase, afobject, null, null, true);
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.ClearAllAdjustments:
                        {
                            // The case is taken from the selection first and from the context only
                            // as a fallback. This is the same rule the Reset commands below
                            // follow.
                            AFCase adjustmentCase = afobject as AFCase;
                            if (adjustmentCase == null)
                            {
                                adjustmentCase = afcontext as AFCase;
                            }
                            if (adjustmentCase != null)
                            {
                                ClearAllAdjustments(window, adjustmentCase, null, null, true);
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.Connect:
                        // There is no else between these two tests, but an object cannot be both a
                        // PIServer and a PISystem, so at most one Connect call runs. The same
                        // applies to Disconnect and ConnectAs.
                        if (afobject is PIServer) Connect(window, afobject as PIServer);
                        // A PISystem connection passes true and null as its extra arguments,
                        // unlike the single-argument PIServer overload.
                        if (afobject is PISystem) Connect(window, afobject as PISystem, true, null);
                        // Order matters in ConnectToMember: the collective-member types are
                        // checked before their server types, so a member is never treated as a
                        // plain server.
                        break;
                    case AFMenu.MenuCommand.ConnectToPrimary:
                        // PISystem is tried before PIServer, and each match breaks. An object of
                        // neither type does nothing.
                        if (afobject is PISystem)
                        {
                            ConnectToPrimary(window, afobject as PISystem);
                            break;
                        }
                        if (afobject is PIServer)
                        {
                            ConnectToPrimary(window, afobject as PIServer);
                            break;
                        }
                        break;
                    case AFMenu.MenuCommand.ConnectToMember:
                        // Each member or server type has its own overload. An object that matches
                        // none of the four types connects to nothing.
                        if (afobject is AFCollectiveMember)
                        {
                            ConnectToMember(window, afobject as AFCollectiveMember);
                            break;
                        }
                        if (afobject is PISystem)
                        {
                            ConnectToMember(window, afobject as PISystem);
                            break;
                        }
                        if (afobject is PICollectiveMember)
                        {
                            ConnectToMember(window, afobject as PICollectiveMember);
                            break;
                        }
                        if (afobject is PIServer)
                        {
                            ConnectToMember(window, afobject as PIServer);
                            break;
                        }
                        break;
                    case AFMenu.MenuCommand.Convert:
                        // The message is the resource text followed by the command name. For
                        // example, Convert produces that text with "Convert" appended.
                        MessageBox.Show(window, Properties.Resources.FMT_NotImplemented + command.ToString());
                        break;
                    case AFMenu.MenuCommand.CreateCollective:
                        AFNamedCollectionList<PISystem> systems = null;
                        // The systems produced by the dialog are not used here; the variable
                        // exists only because the call requires an out argument.
                        retval = CreateCollective(window, afobject as PISystem, out systems);
                        break;
                    case AFMenu.MenuCommand.ReImportTable:
                        // A single table and a list of tables use different overloads. listAF here
                        // may also hold the contents of a transfer or event frame search.
                        if (afobject is AFTable)
                        {
                            ReImportTable(window, afobject as AFTable);
                        }
                        else if (listAF != null)
                        {
                            ReImportTable(window, listAF);
                        }
                        break;
                    case AFMenu.MenuCommand.ConvertToElement:
                        if (afobject is AFModel)
                        {
                            // Only the single-model conversion returns its result to the caller.
                            // Converting a list discards the handler's return value, so retval
                            // stays null.
                            retval = ConvertToElement(window, afobject as AFModel);
                        }
                        else if (listAF != null)
                        {
                            ConvertToElement(window, listAF);
                        }
                        break;
                    case AFMenu.MenuCommand.ConvertToTemplate:
                        if (afobject is AFAnalysis)
                        {
                            // Analyses and notification rules are tested before AFBaseElement. The
                            // notification-rule overload is the only one here that does not take
                            // the window.
                            retval = ConvertToAnalysisTemplate(window, afobject as AFAnalysis);
                        }
                        else if (afobject is AFNotificationRule)
                        {
                            retval = ConvertToNotificationRuleTemplate(afobject as AFNotificationRule);
                        }
                        else if (afobject is AFBaseElement)
                        {
                            retval = ConvertToElementTemplate(window, afobject as AFBaseElement);
                        }
                        break;
                    case AFMenu.MenuCommand.ConvertToModel:
                        if (afobject is AFElement)
                        {
                            retval = ConvertToModel(window, afobject as AFElement);
                        }
                        else if (listAF != null)
                        {
                            ConvertToModel(window, listAF);
                        }
                        break;
                    case AFMenu.MenuCommand.Copy:
                        // Search objects are copied as search definitions and return the copy.
                        // Everything else goes to the clipboard and returns null.
                        if (afobject is AFSearchBase)
                        {
                            // The copied search is returned so the caller can show it.
                            retval = CopySearchBase(afobject as AFSearchBase);
                        }
                        else
                        {
                            CopyToClipboard(afobject);
                        }
                        break;
                    case AFMenu.MenuCommand.CreateConfig:
                        if (afobject is AFAttribute)
                        {
                            // The boolean is false for a single attribute and true for elements
                            // and lists, which is how the handler tells the two uses apart.
                            CreateConfig(window, afobject as AFAttribute, false);
                        }
                        else if (afobject is AFBaseElement)
                        {
                            CreateConfig(window, afobject as AFBaseElement, true);
                        }
                        else if (listAF != null)
                        {
                            CreateConfig(window, listAF, true);
                        }
                        break;
                    case AFMenu.MenuCommand.CreateVersion:
                        // Versioning accepts any object. The new version returned by the handler
                        // becomes retval.
                        retval = CreateVersion(window, afobject);
                        break;
                    case AFMenu.MenuCommand.Cut:
                        MessageBox.Show(window, Properties.Resources.FMT_NotImplemented + command.ToString());
                        break;
                    case AFMenu.MenuCommand.Delete:
                        // Delete receives the context and option as well as the object, and its
                        // return value is passed back.
                        retval = Delete(window, afobject, afcontext, option);
                        break;
                    case AFMenu.MenuCommand.DeleteAll:
                        // An element search that was not already turned into a list is expanded
                        // here to its current results. DeleteAll then runs against those results.
                        if (afobject is AFElementSearch && listAF == null)
                        {
                            listAF = (afobject as AFElementSearch).SearchResults;
                        }
                        if (listAF != null)
                        {
                            // DeleteAll receives the context, the filter and option together with
                            // the list, which may be selected objects, search contents or element
                            // search results.
                            DeleteAll(window, listAF, afcontext, affilter, option);
                        }
                        break;
                    case AFMenu.MenuCommand.DeleteLink:
                        // For an element, all contexts are handled by a single if chain, so at
                        // most one DeleteLink can run. A path string is used only when no typed
                        // context matches.
                        if (afobject is AFElement)
                        {
                            if (afcontext is AFElement)
                                DeleteLink(window, afobject as AFElement, afcontext as AFElement, option);
                            else if (afcontext is AFDatabase)
                                DeleteLink(window, afobject as AFElement, afcontext as AFDatabase, option);
                            else if (afcontext is AFEventFrame)
                                DeleteLink(window, afobject as AFElement, afcontext as AFEventFrame, option);
                            else if (afcontext is AFElements)
                                DeleteLinkInternal(window, afobject as AFElement, (afcontext as AFElements).Parent, option, true);
                            else if (!String.IsNullOrEmpty(afpath))
                            {
                                if (afobject is Array)
                                    DeleteLinks(window, afobject as Array, afpath, option);
                                else
                                    DeleteLink(window, afobject as AFElement, afpath, option);
                            }
                        }
                        else if (afobject is AFEventFrame)
                        {
                            // Event frames follow the same pattern with their own contexts: a
                            // parent frame, a database or an EventFrames collection.
                            if (afcontext is AFEventFrame)
                                DeleteLink(window, afobject as AFEventFrame, afcontext as AFEventFrame, option);
                            else if (afcontext is AFDatabase)
                                DeleteLink(window, afobject as AFEventFrame, afcontext as AFDatabase, option);
                            else if (afcontext is AFEventFrames)
                                DeleteLink(window, afobject as AFEventFrame, afcontext as AFEventFrames, option);
                            else if (!String.IsNullOrEmpty(afpath))
                            {
                                if (afobject is Array)
                                    DeleteLinks(window, afobject as Array, afpath, option);
                                else
                                    DeleteLink(window, afobject as AFEventFrame, afpath, option);
                            }
                        }
                        else if (afobject is Array && afcontext is Array)
                        {
                            // When neither the object nor the context is a single element or
                            // frame, two arrays are handled together through the array overload.
                            DeleteLinks(window, afobject as Array, afcontext as Array, option);
                        }
                        break;
                    case AFMenu.MenuCommand.Disconnect:
                        if (afobject is PIServer) Disconnect(window, afobject as PIServer);
                        if (afobject is PISystem) Disconnect(window, afobject as PISystem);
                        break;
                    case AFMenu.MenuCommand.ConnectAs:
                        if (afobject is PIServer) ConnectAs(window, afobject as PIServer);
                        if (afobject is PISystem) ConnectAs(window, afobject as PISystem);
                        break;
                    case AFMenu.MenuCommand.EditSecurity:
                        {
                            // Unit-of-measure collections have no security of their own, so their
                            // database's security is edited instead.
                            if (afobject is UOMClasses)
                            {
                                // The three unit-of-measure collection types each redirect to
                                // their Database and break, so none of them reaches the
                                // security-item lookup below.
                                EditSecurity(window, (afobject as UOMClasses).Database, bReadOnly);
                                break;
                            }
                            if (afobject is UOMs)
                            {
                                EditSecurity(window, (afobject as UOMs).Database, bReadOnly);
                                break;
                            }
                            if (afobject is UOMGroups)
                            {
                                EditSecurity(window, (afobject as UOMGroups).Database, bReadOnly);
                                break;
                            }
                            // A security item given explicitly in the context wins over any item
                            // that could be derived from the object.
                            if (afcontext is AFSecurityItem)
                            {
                                EditSecurity(window, afobject, (AFSecurityItem)afcontext, bReadOnly);
                                break;
                            }
                            // A multi-selection made inside a categories collection is secured
                            // through the collection itself.
                            if (((afobject is object[]) && (afcontext is AFCategoriesCollection)))
                            {
                                // From here on the categories collection stands in for the
                                // selection, so the security lookup and the edit both work on the
                                // collection.
                                afobject = afcontext;
                            }
                            bool fromDB;
                            // The lookup passes false and reports through fromDB whether the item
                            // came from the database. The test below uses that flag.
                            AFSecurityItem item = AFHelper.InternalGetSecurityItem(afobject, false, out fromDB);
                            // An explicit security item is passed only when it came from the
                            // database and is not Default. Otherwise the object's own security is
                            // edited.
                            if (fromDB && (item != AFSecurityItem.Default))
                            {
                                EditSecurity(window, afobject, item, bReadOnly);
                            }
                            else
                            {
                                EditSecurity(window, afobject, bReadOnly);
                            }
                            break;
                        }
                    case AFMenu.MenuCommand.LockEventFrame:
                        // A single event frame is locked directly, with no dialog. Any failure
                        // reaches the catch block. Lists use a helper that receives the window.
                        if (afobject is AFEventFrame)
                        {
                            (afobject as AFEventFrame).Lock();
                            break;
                        }
                        if (afobject is IList)
                        {
                            LockEventFrames(window, afobject as IList);
                            break;
                        }
                        break;
                    case AFMenu.MenuCommand.UnlockEventFrame:
                        // Unlocking mirrors locking: a direct Unlock for one frame and a helper
                        // for a list. The single frame is tested first.
                        if (afobject is AFEventFrame)
                        {
                            (afobject as AFEventFrame).Unlock();
                            break;
                        }
                        if (afobject is IList)
                        {
                            UnlockEventFrames(window, afobject as IList);
                            break;
                        }
                        break;
                    case AFMenu.MenuCommand.Export:
                        // A Type filter exports only the templates of that instance type. If
                        // FilterBy returns null, nothing is exported at all.
                        if ((afobject is AFElementTemplates) && (affilter is Type))
                        {
                            AFElementTemplates afElementTemplates = afobject as AFElementTemplates;
                            // FilterBy keeps the templates of the given type. The Type filter is
                            // also passed to Export as its third argument.
                            AFNamedCollectionList<AFElementTemplate> filteredTemplates = afElementTemplates.FilterBy((Type)affilter);
                            if (filteredTemplates != null)
                                Export(window, filteredTemplates, affilter);
                        }
                        else if (afobject is AFNamedCollectionList<AFElementTemplate>)
                        {
                            // For a template list, the criteria's InstanceType takes the place of
                            // the context as the third Export argument. Without criteria the
                            // context is used.
                            AFElementTemplateFilterCriteria criteria = affilter as AFElementTemplateFilterCriteria;
                            if (criteria != null)
                                Export(window, afobject, criteria.InstanceType);
                            else
                                Export(window, afobject, afcontext);
                        }
                        else
                        {
                            // All other objects are exported with their context, with no filtering
                            // here.
                            Export(window, afobject, afcontext);
                        }
                        break;
                    case AFMenu.MenuCommand.FindAllDerivedElements:
                        // FindAllDerivedElements and FindInstantiatedElements call the same method
                        // and differ only in the bool (true here), which also brings in elements
                        // of derived templates.
                        retval = FindInstantiatedElements(window, afobject as AFElementTemplate, true, afcontext, out mDoubleClickSelection);
                        break;
                    case AFMenu.MenuCommand.FindAnalyses:
                        // An analysis template finds the analyses made from it. Any other object
                        // is cast to AFBaseElement, so a non-element arrives as null.
                        if (afobject is AFAnalysisTemplate)
                            retval = FindAnalysesByTemplate(window, (AFAnalysisTemplate)afobject, out mDoubleClickSelection);
                        else
                            retval = FindAnalyses(window, afobject as AFBaseElement, out mDoubleClickSelection);
                        break;
                    case AFMenu.MenuCommand.FindChildReferencedTemplates:
                        // The two referenced-template commands share one method. The fourth
                        // argument is true here and false for FindParentReferencedTemplates, and
                        // that is the only difference.
                        retval = FindReferencedTemplates(window, afobject as AFElementTemplate, false, true, afcontext, out mDoubleClickSelection);
                        break;
                    case AFMenu.MenuCommand.FindChildren:
                        // FindChildren returns its result, while ShowConnections and ShowLayers
                        // below return nothing and leave retval null.
                        retval = FindChildren(window, afobject as AFBaseElement, afcontext, bReadOnly);
                        break;
                    case AFMenu.MenuCommand.FindConnections:
                        ShowConnections(window, afobject as AFElement, afcontext, bReadOnly);
                        break;
                    case AFMenu.MenuCommand.FindDerivedTemplates:
                        // The false argument is forwarded as is, with the context. The selection
                        // made in the dialog comes back through mDoubleClickSelection.
                        retval = FindDerivedTemplates(window, afobject as AFElementTemplate, false, afcontext, out mDoubleClickSelection);
                        break;
                    case AFMenu.MenuCommand.FindInstantiatedElements:
                        retval = FindInstantiatedElements(window, afobject as AFElementTemplate, false, afcontext, out mDoubleClickSelection);
                        break;
                    case AFMenu.MenuCommand.FindLayers:
                        ShowLayers(window, afobject as AFElement, afcontext, bReadOnly);
                        break;
                    case AFMenu.MenuCommand.FindModels:
                        // FindModels passes true and the context. Like the other Find commands, it
                        // writes the dialog's double-click selection into the shared field.
                        retval = FindModels(window, afobject as AFElement, afcontext, true, out mDoubleClickSelection);
                        break;
                    case AFMenu.MenuCommand.FindEventFrames:
                        // Event frames and notifications are searched from an element only, with
                        // no context argument.
                        retval = FindEventFrames(window, afobject as AFElement, out mDoubleClickSelection);
                        break;
                    case AFMenu.MenuCommand.FindNotifications:
                        retval = FindNotifications(window, afobject as AFElement, out mDoubleClickSelection);
                        break;
                    case AFMenu.MenuCommand.FindParents:
                        // Event frames use their own parents search. Every other object is cast to
                        // AFElement and arrives as null if it is not one.
                        if (afobject is AFEventFrame)
                            retval = FindEventFrameParents(window, afobject as AFEventFrame, afcontext, out mDoubleClickSelection);
                        else
                            retval = FindParents(window, afobject as AFElement, afcontext, out mDoubleClickSelection);
                        break;
                    case AFMenu.MenuCommand.FindParentReferencedTemplates:
                        retval = FindReferencedTemplates(window, afobject as AFElementTemplate, false, false, afcontext, out mDoubleClickSelection);
                        break;
                    case AFMenu.MenuCommand.GetTransferSearchCriteria:
                        // Both criteria commands show the same search properties dialog that
                        // Properties uses for searches, and return its result.
                        retval = ShowSearchBaseProperties(window, afobject, afcontext);
                        break;
                    case AFMenu.MenuCommand.GetEventFrameSearchCriteria:
                        retval = ShowSearchBaseProperties(window, afobject, afcontext);
                        break;
                    case AFMenu.MenuCommand.Import:
                        // Unlike Export, Import does not filter: the Type filter itself is passed
                        // as the third argument.
                        if ((afobject is AFElementTemplates) && (affilter is Type))
                            Import(window, afobject, affilter);
                        else if (afobject is AFNamedCollectionList<AFElementTemplate>)
                        {
                            AFElementTemplateFilterCriteria criteria = affilter as AFElementTemplateFilterCriteria;
                            if (criteria != null)
                                Import(window, afobject, criteria.InstanceType);
                            else
                                Import(window, afobject, afcontext);
                        }
                        else
                            Import(window, afobject, afcontext);
                        break;
                    case AFMenu.MenuCommand.Insert:
                        // Insert receives the context, the path and option, and its return value
                        // is passed back.
                        retval = Insert(window, afobject, afcontext, afpath, option);
                        break;
                    case AFMenu.MenuCommand.New:
                        // This message uses a literal text, not the not-implemented resource, so
                        // New is reported as unknown.
                        MessageBox.Show(window, "Unknown Command: " + command.ToString());
                        break;
                    case AFMenu.MenuCommand.NewAdjustment:
                        {
                            AFAttribute attribute = afobject as AFAttribute;
                            AFResult result;
                            // The attribute comes from the selection itself or, failing that, from
                            // the attribute of a selected result.
                            if (attribute == null)
                            {
                                result = afobject as AFResult;
                                if (result != null)
                                {
                                    attribute = result.Attribute;
                                }
                            }
                            if (attribute != null)
                            {
                                // An adjustment needs both an attribute and a case context. If
                                // either is missing, no dialog opens.
                                AFCase adjustmentCase = afcontext as AFCase;
                                if (adjustmentCase != null)
                                {
                                    // The comment dialog's text is collected into local variables
                                    // and then discarded. Any effect comes from the dialog call
                                    // itself, not from the values it returns.
                                    CreateAdjustmentDialog.AdjustmentChoice choice = AFPropertyPage.GetChoice(adjustmentCase, attribute, null);
                                    string errstr = String.Empty;
                                    string comments = String.Empty;
                                    // The attribute's database and the case from the context are
                                    // passed with the choice chosen above.
                                    GetAdjustmentComment(window, attribute.Database, afcontext as AFCase, choice, attribute, ref errstr, ref comments);
                                }
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.NewAnalysis:
                        // The database is resolved from whatever is selected. The context, cast to
                        // AFObject, is passed along with fixed flags.
                        retval = NewAnalysis(window, AFHelper.GetDatabase(afobject), afcontext as AFObject, null, null, null, true, true, false);
                        break;
                    case AFMenu.MenuCommand.NewAnalysisTemplate:
                    // NewTemplate shares this block, so it also produces an analysis template.
                    case AFMenu.MenuCommand.NewTemplate:
                        {
                            AFAnalysisTemplates analysisTemplates = null;
                            // AnalysisTemplate identity comes either from the collection or from
                            // an AFTemplateType wrapper. For any other object, the analysis
                            // templates of its database are used. If there is no valid database,
                            // nothing is created.
                            if (identity == AFIdentity.AnalysisTemplate)
                            {
                                if (afobject is AFAnalysisTemplates)
                                {
                                    // When the selection is the collection itself, it is used
                                    // directly.
                                    analysisTemplates = afobject as AFAnalysisTemplates;
                                }
                                else
                                {
                                    AFTemplateType templateType = afobject as AFTemplateType;
                                    if (templateType != null)
                                    {
                                        // A template-type wrapper supplies its Collection. If that
                                        // is not an analysis-template collection, the cast gives
                                        // null and nothing is created.
                                        analysisTemplates = templateType.Collection as AFAnalysisTemplates;
                                    }
                                }
                            }
                            else
                            {
                                // For any other object the database is resolved from it. AFValid
                                // must accept that database before its AnalysisTemplates are used.
                                AFDatabase database = AFHelper.GetDatabase(afobject);
                                if (AFValid(database))
                                {
                                    analysisTemplates = database.AnalysisTemplates;
                                }
                            }
                            if (analysisTemplates != null)
                            {
                                // The filter and option are forwarded. The new template, or null,
                                // becomes the return value.
                                retval = NewAnalysisTemplate(window, analysisTemplates, null, affilter, option);
                            }
                            break;
                        }
                    case AFMenu.MenuCommand.NewAttribute:
                    case AFMenu.MenuCommand.NewChildAttribute:
                        {
                            if (identity == AFIdentity.Attributes)
                            {
                                // A selected attribute collection receives the new attribute
                                // directly.
                                retval = NewAttribute(window, (AFAttributes)afobject, null, option);
                            }
                            else if (identity == AFIdentity.Attribute)
                            {
                                AFAttribute parentAttribute = afobject as AFAttribute;
                                AFAttributes attributes;
                                // For an attribute, a child is added under the attribute itself. A
                                // sibling is added under the parent attribute or, for a top-level
                                // attribute, under the element's attributes.
                                if (command == AFMenu.MenuCommand.NewChildAttribute)
                                {
                                    // Trace: for a top-level attribute A on element E,
                                    // NewChildAttribute uses A.Attributes, while NewAttribute uses
                                    // E.Attributes because A.Parent is null.
                                    attributes = parentAttribute.Attributes;
                                }
                                else if (parentAttribute.Parent != null)
                                {
                                    attributes = parentAttribute.Parent.Attributes;
                                }
                                else
                                {
                                    attributes = parentAttribute.Element.Attributes;
                                }
                                retval = NewAttribute(window, attributes, null, option);
                            }
                            else
                            {
                                // Any element or element template that is not already an attribute
                                // or attribute collection gets a top-level attribute. Other
                                // objects create nothing.
                                AFBaseElement element = afobject as AFBaseElement;
                                if (element != null)
                                {
                                    retval = NewAttribute(window, element.Attributes, null, option);
                                }
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.NewAttributeTemplate:
                    case AFMenu.MenuCommand.NewChildAttributeTemplate:
                        if (identity == AFIdentity.AttributeTemplates)
                        {
                            // Attribute templates follow the same child and sibling rules as
                            // attributes, using template collections.
                            retval = NewAttributeTemplate(window, (AFAttributeTemplates)afobject, null, option);
                        }
                        else if (identity == AFIdentity.AttributeTemplate)
                        {
                            AFAttributeTemplate parentAttributeTemplate = afobject as AFAttributeTemplate;
                            AFAttributeTemplates attributeTemplates;
                            if (command == AFMenu.MenuCommand.NewChildAttributeTemplate)
                            {
                                attributeTemplates = parentAttributeTemplate.AttributeTemplates;
                            }
                            else if (parentAttributeTemplate.Parent != null)
                            {
                                attributeTemplates = parentAttributeTemplate.Parent.AttributeTemplates;
                            }
                            else
                            {
                                // A top-level attribute template has no parent, so its sibling
                                // goes into its element template's AttributeTemplates.
                                attributeTemplates = parentAttributeTemplate.ElementTemplate.AttributeTemplates;
                            }

                            retval = NewAttributeTemplate(window, attributeTemplates, null, option);
                        }
                        else if (identity == AFIdentity.ElementTemplate)
                        {
                            // For an element template, both commands add a top-level attribute
                            // template.
                            retval = NewAttributeTemplate(window, ((AFElementTemplate)afobject).AttributeTemplates, null, option);
                        }
                        break;
                    case AFMenu.MenuCommand.NewBatch:
                    case AFMenu.MenuCommand.NewCampaign:
                    case AFMenu.MenuCommand.NewSubBatch:
                    case AFMenu.MenuCommand.NewUnitBatch:
                        // These four commands share the not-implemented message, each showing its
                        // own command name.
                        MessageBox.Show(window, Properties.Resources.FMT_NotImplemented + command.ToString());
                        break;
                    case AFMenu.MenuCommand.NewCase:
                        if (identity == AFIdentity.CaseSearch)
                        {
                            // A case search and a case each have their own overload. Both pass
                            // null and option.
                            retval = NewCase(window, (AFCaseSearch)afobject, null, option);
                        }
                        else if (identity == AFIdentity.Case)
                        {
                            retval = NewCase(window, (AFCase)afobject, null, option);
                        }
                        break;
                    case AFMenu.MenuCommand.NewCategory:
                        {
                            AFCategories categories = afobject as AFCategories;
                            if (categories != null)
                            {
                                // A categories collection is used directly.
                                retval = NewCategory(window, categories, option);
                            }
                            else if (afobject is AFDatabase)
                            {
                                AFDatabase categoryDatabase = afobject as AFDatabase;
                                if (categoryDatabase != null)
                                {
                                    // A database selection always creates an element category.
                                    retval = NewCategory(window, categoryDatabase.ElementCategories, option);
                                }
                            }
                            else
                            {

                                AFDatabase database = null;
                                AFCategory category = afobject as AFCategory;
                                if (category != null)
                                {
                                    // For a single category, or a search result, the database is
                                    // found first. The identity then chooses the collection.
                                    database = category.Database;
                                }
                                else if (searchResult != null)
                                {
                                    database = searchResult.Database;
                                }
                                if (database != null)
                                {
                                    // Trace: a category whose identity is CategoryTable gets a new
                                    // category in its database's TableCategories. An identity not
                                    // listed here creates nothing.
                                    if (identity == AFIdentity.CategoryAnalysis)
                                    {
                                        retval = NewCategory(window, database.AnalysisCategories, option);
                                    }
                                    else if (identity == AFIdentity.CategoryAttribute)
                                    {
                                        retval = NewCategory(window, database.AttributeCategories, option);
                                    }
                                    else if (identity == AFIdentity.CategoryElement)
                                    {
                                        retval = NewCategory(window, database.ElementCategories, option);
                                    }
                                    else if (identity == AFIdentity.CategoryNotificationRule)
                                    {
                                        retval = NewCategory(window, database.NotificationRuleCategories, option);
                                    }
                                    else if (identity == AFIdentity.CategoryReferenceType)
                                    {
                                        retval = NewCategory(window, database.ReferenceTypeCategories, option);
                                    }
                                    else if (identity == AFIdentity.CategoryTable)
                                    {
                                        retval = NewCategory(window, database.TableCategories, option);
                                    }
                                }
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.NewConnection:
                        if (identity == AFIdentity.Model)
                        {
                            // A model, its connections collection or one of its connections all
                            // lead to the same model.
                            retval = MakeConnection(window, (afobject as AFModel));
                        }
                        else if (identity == AFIdentity.Connections)
                        {
                            retval = MakeConnection(window, (afobject as AFConnections).Model);
                        }
                        else if (identity == AFIdentity.Connection)
                        {
                            retval = MakeConnection(window, (afobject as AFConnection).Model);
                        }
                        else if (identity == AFIdentity.TemplateItem)
                        {
                            // For a template item, a connection is made only when the context
                            // supplies a model.
                            if (afcontext is AFModel)
                            {
                                retval = MakeConnection(window, afcontext as AFModel);
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.NewDatabase:
                        if (identity == AFIdentity.Databases)
                        {
                            // Every branch adds to a PISystem's Databases, reached from the
                            // collection, a database or the system.
                            retval = NewDatabase(window, afobject as AFDatabases, null, option);
                        }
                        else if (identity == AFIdentity.Database)
                        {
                            retval = NewDatabase(window, (afobject as AFDatabase).PISystem.Databases, null, option);
                        }
                        else if (identity == AFIdentity.System)
                        {
                            retval = NewDatabase(window, (afobject as PISystem).Databases, null, option);
                        }
                        break;
                    case AFMenu.MenuCommand.NewElement:
                    case AFMenu.MenuCommand.NewChildElement:
                        // The command is passed on, so the handler itself tells a child element
                        // from a sibling and resolves the target from the object, context, filter
                        // and path.
                        retval = NewElement(window, command, afobject, afcontext, affilter, afpath, bReadOnly, null, null, null, null, option);
                        break;
                    case AFMenu.MenuCommand.NewElementTemplate:
                    case AFMenu.MenuCommand.NewDerivedElementTemplate:
                        {
                            // A generic element-template list gets the internal path only when a
                            // filter or context is supplied. Without either, it drops to the Item
                            // branch at the end.
                            if (identity == AFIdentity.Item && itemIdentity == AFIdentity.ElementTemplate)
                            {
                                if (affilter != null || afcontext != null)
                                {
                                    // The owner is passed only on this internal path. Every other
                                    // branch ignores afowner.
                                    retval = InternalNewElementTemplate(window, afobject as IAFList, null, null, afcontext, affilter, option, afowner);
                                    break;
                                }
                            }
                            if (identity == AFIdentity.ElementTemplates)
                            {
                                // A selected element-template collection receives the new template
                                // directly.
                                retval = NewElementTemplate(window, (AFElementTemplates)afobject, null, affilter, option);
                            }
                            else if (identity == AFIdentity.ElementTemplate
                                && command == AFMenu.MenuCommand.NewDerivedElementTemplate)
                            {
                                // Here the base template is passed where the other branches pass
                                // affilter, so any filter is ignored for derived templates.
                                retval = NewElementTemplate(window, ((AFElementTemplate)afobject).Database.ElementTemplates, null, (AFElementTemplate)afobject, option);
                                // A derived template changes its base template, so the database is
                                // saved and refreshed. This is done only when the dialog returned
                                // a new template.
                                if (retval != null)
                                {
                                    AFElementTemplate baseTemplate = afobject as AFElementTemplate;
                                    if (baseTemplate != null && baseTemplate.Database != null)
                                    {
                                        baseTemplate.Database.ApplyChanges();
                                        baseTemplate.Database.Refresh();
                                    }
                                }
                            }
                            else if (identity == AFIdentity.ElementTemplate)
                            {
                                // A plain NewElementTemplate on a template creates a sibling in
                                // the same database, using the filter.
                                retval = NewElementTemplate(window, ((AFElementTemplate)afobject).Database.ElementTemplates, null, affilter, option);
                            }
                            else if (identity == AFIdentity.Database)
                            {
                                retval = NewElementTemplate(window, ((AFDatabase)afobject).ElementTemplates, null, affilter, option);
                            }
                            else if (searchResult != null && searchResult.Database != null)
                            {
                                // A search result is tried before the Item branch, so a search
                                // result that has a database always wins.
                                retval = NewElementTemplate(window, searchResult.Database.ElementTemplates, null, affilter, option);
                            }
                            else if (identity == AFIdentity.Item)
                            {
                                IAFList list = afobject as IAFList;
                                if (AFValid(list) && list.ItemIdentity == AFIdentity.ElementTemplate)
                                {
                                    // A generic list with no database creates nothing.
                                    if (list.Database != null)
                                    {
                                        retval = NewElementTemplate(window, list.Database.ElementTemplates, null, affilter, option);
                                    }
                                }
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.NewReferencedElementTemplate:
                        if (identity == AFIdentity.ElementTemplate)
                        {
                            // option is passed twice, as both of the last two arguments.
                            retval = NewReferencedElementTemplate(window, afobject as AFElementTemplate, option, option);
                        }
                        break;
                    case AFMenu.MenuCommand.NewEnumerationSet:
                        if (identity == AFIdentity.EnumerationSets)
                        {
                            // A selected enumeration-set collection receives the new set directly.
                            retval = NewEnumerationSet(window, (AFEnumerationSets)afobject, null, option);
                        }
                        else if (identity == AFIdentity.EnumerationSet)
                        {
                            // For a set, the new set goes into its database's EnumerationSets as a
                            // sibling.
                            retval = NewEnumerationSet(window, (afobject as AFEnumerationSet).Database.EnumerationSets, null, option);
                        }
                        else if (searchResult != null && searchResult.Database != null)
                        {
                            // A search result with a database is tried before the Database
                            // identity.
                            retval = NewEnumerationSet(window, searchResult.Database.EnumerationSets, null, option);
                        }
                        else if (identity == AFIdentity.Database)
                        {
                            retval = NewEnumerationSet(window, (afobject as AFDatabase).EnumerationSets, null, option);
                        }
                        break;
                    case AFMenu.MenuCommand.NewEnumerationValue:
                        if (identity == AFIdentity.EnumerationSet)
                        {
                            // A set gets a new top-level value. A selected value gives a sibling
                            // in the same set.
                            retval = NewEnumerationValue(window, (afobject as AFEnumerationSet), null, option);
                        }
                        else if (identity == AFIdentity.EnumerationValue)
                        {
                            retval = NewEnumerationValue(window, (afobject as AFEnumerationValue).EnumerationSet, null, option);
                        }
                        break;
                    case AFMenu.MenuCommand.NewChildEnumerationValue:
                        if (identity == AFIdentity.EnumerationValue)
                        {
                            AFEnumerationValue parentValue = (AFEnumerationValue)afobject;
                            // The child overload takes the parent value as an extra argument,
                            // which places the new value under it.
                            retval = NewEnumerationValue(window, parentValue.EnumerationSet, parentValue, null, option);
                        }
                        break;
                    case AFMenu.MenuCommand.NewEventFrame:
                    case AFMenu.MenuCommand.NewChildEventFrame:
                        // As with elements, the command and all context values are passed on, and
                        // the handler resolves where the event frame goes.
                        retval = NewEventFrame(window, command, afobject, afcontext, affilter, afpath, bReadOnly, null, null, null, null, option);
                        break;
                    case AFMenu.MenuCommand.NewLayer:
                        if (identity == AFIdentity.Layers)
                        {
                            // A layers collection, a layer or a model all resolve to one model's
                            // Layers.
                            retval = NewLayer(window, (AFLayers)afobject, null, option);
                        }
                        else if (identity == AFIdentity.Layer)
                        {
                            retval = NewLayer(window, (afobject as AFLayer).Model.Layers, null, option);
                        }
                        else if (identity == AFIdentity.Model)
                        {
                            retval = NewLayer(window, (afobject as AFModel).Layers, null, option);
                        }
                        break;
                    case AFMenu.MenuCommand.ShowCollectiveStatus:
                        if (identity == AFIdentity.System)
                        {
                            // Every branch resolves to a collective: the system's Collective, the
                            // collective itself, or the Collective of a member or members
                            // collection.
                            ShowCollectiveStatus(window, ((PISystem)afobject).Collective);
                        }
                        else if (identity == AFIdentity.Collective)
                        {
                            ShowCollectiveStatus(window, ((AFCollective)afobject));
                        }
                        else if (identity == AFIdentity.CollectiveMembers)
                        {
                            ShowCollectiveStatus(window, ((AFCollectiveMembers)afobject).Collective);
                        }
                        else if (identity == AFIdentity.CollectiveMember)
                        {
                            ShowCollectiveStatus(window, ((AFCollectiveMember)afobject).Collective);
                        }
                        break;
                    case AFMenu.MenuCommand.NewMember:
                        if (identity == AFIdentity.System)
                        {
                            // A new member is added to the collective, which is resolved the same
                            // way as for ShowCollectiveStatus.
                            retval = NewMember(window, ((PISystem)afobject).Collective);
                        }
                        else if (identity == AFIdentity.Collective)
                        {
                            retval = NewMember(window, ((AFCollective)afobject));
                        }
                        else if (identity == AFIdentity.CollectiveMembers)
                        {
                            retval = NewMember(window, ((AFCollectiveMembers)afobject).Collective);
                        }
                        else if (identity == AFIdentity.CollectiveMember)
                        {
                            retval = NewMember(window, ((AFCollectiveMember)afobject).Collective);
                        }
                        break;
                    case AFMenu.MenuCommand.NewModel:
                        // The model handler receives the command, object, context, path and
                        // read-only flag, with four null arguments and option.
                        retval = NewModel(window, command, afobject, afcontext, afpath, bReadOnly, null, null, null, null, option);
                        break;
                    case AFMenu.MenuCommand.NewPISystem:
                        // With no PISystems collection selected, a new empty one is used as the
                        // target for the new system.
                        if (identity == AFIdentity.Systems)
                            retval = NewPISystem(window, afobject as PISystems, null, option);
                        else
                            retval = NewPISystem(window, new PISystems(), null, option);
                        break;
                    case AFMenu.MenuCommand.NewPort:
                        if (identity == AFIdentity.Ports)
                        {
                            // A selected ports collection receives the new port directly.
                            retval = NewPort(window, (AFPorts)afobject, null, option);
                        }
                        else if (identity == AFIdentity.Port)
                        {
                            AFPort port = afobject as AFPort;
                            // For a port, the element's ports are tried first, then the element
                            // template's. A port with neither creates nothing.
                            if (port.Element != null)
                            {
                                retval = NewPort(window, port.Element.Ports, null, option);
                            }
                            else if (port.ElementTemplate != null)
                            {
                                retval = NewPort(window, port.ElementTemplate.Ports, null, option);
                            }
                        }
                        else if (identity == AFIdentity.ElementTemplate)
                        {
                            // ElementTemplate identity is checked before the AFBaseElement type
                            // test, so a template takes this branch.
                            retval = NewPort(window, ((AFElementTemplate)afobject).Ports, null, option);
                        }
                        else if (afobject is AFBaseElement)
                        {
                            retval = NewPort(window, ((AFBaseElement)afobject).Ports, null, option);
                        }
                        break;
                    case AFMenu.MenuCommand.NewReferenceType:
                        if (identity == AFIdentity.ReferenceTypes)
                        {
                            // The first four branches all call NewReferenceType with the context
                            // and filter. Only the target collection differs.
                            retval = NewReferenceType(window, afobject as AFReferenceTypes, null, null, null, afcontext, affilter, option);
                        }
                        else if (identity == AFIdentity.ReferenceType)
                        {
                            retval = NewReferenceType(window, (afobject as AFReferenceType).Database.ReferenceTypes, null, null, null, afcontext, affilter, option);
                        }
                        else if (searchResult != null && searchResult.Database != null)
                        {
                            retval = NewReferenceType(window, searchResult.Database.ReferenceTypes, null, null, null, afcontext, affilter, option);
                        }
                        else if (identity == AFIdentity.Database)
                        {
                            retval = NewReferenceType(window, (afobject as AFDatabase).ReferenceTypes, null, null, null, afcontext, affilter, option);
                        }
                        else
                        {
                            // Anything else goes through the internal list version. Its result is
                            // not assigned, so retval stays null.
                            InternalNewReferenceType(window, afobject as IAFList, null, null, null, afcontext, affilter, option);
                        }
                        break;
                    case AFMenu.MenuCommand.NewSecurityIdentity:
                        if (identity == AFIdentity.SecurityIdentities)
                        {
                            // A selected security-identities collection receives the new identity
                            // directly.
                            retval = NewSecurityIdentity(window, (AFSecurityIdentities)afobject, option);
                            // A new identity is also added to the list shown to the user, but only
                            // when the command began on a list item. The check uses the original
                            // identity and list captured before any redirection.
                            if ((retval != null) && (listRM != null) && ((identityId == AFIdentity.TemplateItem) || (identityId == AFIdentity.Item)))
                            {
                                listRM.Add(retval);
                            }
                        }
                        else if (identity == AFIdentity.SecurityIdentity)
                        {
                            // A security identity, a system and a database all resolve to the
                            // PISystem's SecurityIdentities. None of these branches adds the new
                            // identity to a list.
                            retval = NewSecurityIdentity(window, (afobject as AFSecurityIdentity).PISystem.SecurityIdentities, option);
                        }
                        else if (identity == AFIdentity.System)
                        {
                            retval = NewSecurityIdentity(window, (afobject as PISystem).SecurityIdentities, option);
                        }
                        else if (identity == AFIdentity.Database)
                        {
                            retval = NewSecurityIdentity(window, (afobject as AFDatabase).PISystem.SecurityIdentities, option);
                        }
                        break;
                    case AFMenu.MenuCommand.NewSecurityMapping:
                        if (identity == AFIdentity.SecurityMappings)
                        {
                            // Security mappings follow the same routing as identities, without the
                            // list update.
                            retval = NewSecurityMapping(window, (AFSecurityMappings)afobject, option);
                        }
                        else if (identity == AFIdentity.SecurityMapping)
                        {
                            retval = NewSecurityMapping(window, (afobject as AFSecurityMapping).PISystem.SecurityMappings, option);
                        }
                        else if (identity == AFIdentity.System)
                        {
                            retval = NewSecurityMapping(window, (afobject as PISystem).SecurityMappings, option);
                        }
                        else if (identity == AFIdentity.Database)
                        {
                            retval = NewSecurityMapping(window, (afobject as AFDatabase).PISystem.SecurityMappings, option);
                        }
                        break;
                    case AFMenu.MenuCommand.NewTable:
                        {
                            if (identity == AFIdentity.Tables)
                            {
                                // A tables collection is used directly. A single table adds a
                                // sibling in its database's Tables.
                                retval = NewTable(window, afobject as AFTables, null, afcontext, affilter, option);
                            }
                            else if (identity == AFIdentity.Table)
                            {
                                retval = NewTable(window, (afobject as AFTable).Database.Tables, null, afcontext, affilter, option);
                            }
                            else if (searchResult != null && searchResult.Database != null)
                            {
                                retval = NewTable(window, searchResult.Database.Tables, null, afcontext, affilter, option);
                            }
                            else if (identity == AFIdentity.Database)
                            {
                                retval = NewTable(window, (afobject as AFDatabase).Tables, null, afcontext, affilter, option);
                            }
                            else
                            {
                                // As a last resort the database is resolved from the object. If
                                // there is none, the internal list version runs and its result is
                                // not kept.
                                AFDatabase database = AFHelper.GetDatabase(afobject);
                                if (database != null)
                                {
                                    retval = NewTable(window, database.Tables, null, afcontext, affilter, option);
                                }
                                else
                                {
                                    InternalNewTable(window, afobject as IAFList, null, afcontext, affilter, option);
                                }
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.NewTableConnection:
                        {
                            if (identity == AFIdentity.TableConnections)
                            {
                                // Table connections follow the table routing, except that with no
                                // database nothing happens.
                                retval = NewTableConnection(window, afobject as AFTableConnections, null, afcontext, affilter, option);
                            }
                            else if (identity == AFIdentity.TableConnection)
                            {
                                retval = NewTableConnection(window, (afobject as AFTableConnection).Database.TableConnections, null, afcontext, affilter, option);
                            }
                            else if (searchResult != null && searchResult.Database != null)
                            {
                                retval = NewTableConnection(window, searchResult.Database.TableConnections, null, afcontext, affilter, option);
                            }
                            else if (identity == AFIdentity.Database)
                            {
                                retval = NewTableConnection(window, (afobject as AFDatabase).TableConnections, null, afcontext, affilter, option);
                            }
                            else
                            {
                                AFDatabase database = AFHelper.GetDatabase(afobject);
                                if (database != null)
                                {
                                    retval = NewTableConnection(window, database.TableConnections, null, afcontext, affilter, option);
                                }
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.NewTransfer:
                        {
                            AFCategory category = null;
                            AFElementTemplate elementTemplate = null;
                            // A category or element template from the filter presets the new
                            // transfer. It is read only when the context is an AFIdentity of the
                            // matching kind.
                            if (afcontext != null && afcontext is AFIdentity)
                            {
                                AFIdentity contextIdentity = (AFIdentity)afcontext;
                                if (contextIdentity == AFIdentity.CategoryElement)
                                {
                                    if (affilter != null && affilter is AFCategory)
                                    {
                                        category = (AFCategory)affilter;
                                    }
                                }
                                else if (contextIdentity == AFIdentity.TransferSearch)
                                {
                                    if (affilter != null && affilter is AFElementTemplate)
                                    {
                                        elementTemplate = (AFElementTemplate)affilter;
                                    }
                                }
                            }
                            // An ElementTemplate object always sets the transfer template itself,
                            // which overrides any template taken from the filter.
                            if (identity == AFIdentity.Transfer)
                            {
                                // A transfer adds a sibling in its database, using any template or
                                // category taken from the filter.
                                retval = NewTransfer(window, ((AFTransfer)afobject).Database, null, elementTemplate, category, option);
                            }
                            else if (identity == AFIdentity.ElementTemplate)
                            {
                                retval = NewTransfer(window, ((AFElementTemplate)afobject).Database, null, (AFElementTemplate)afobject, category, option);
                            }
                            else if (identity == AFIdentity.Database)
                            {
                                retval = NewTransfer(window, afobject as AFDatabase, null, elementTemplate, category, option);
                            }
                            else if (identity == AFIdentity.Item)
                            {
                                // A generic list supplies its own Database.
                                retval = NewTransfer(window, ((IAFList)afobject).Database, null, elementTemplate, category, option);
                            }
                            else if (transferSearch != null)
                            {
                                // A transfer search is tried only after the identity branches, and
                                // the search result after that.
                                retval = NewTransfer(window, transferSearch.Database, null, elementTemplate, category, option);
                            }
                            else if (searchResult != null)
                            {
                                if (searchResult.Database != null)
                                {
                                    retval = NewTransfer(window, searchResult.Database, null, elementTemplate, category, option);
                                }
                            }
                            break;
                        }
                    case AFMenu.MenuCommand.NewTransferSearch:
                        MessageBox.Show(window, Properties.Resources.FMT_NotImplemented + command.ToString());
                        break;
                    case AFMenu.MenuCommand.NewUOM:
                        if (identity == AFIdentity.UOMs)
                        {
                            // A units collection gets a new unit with no reference unit.
                            retval = NewUOM(window, (UOMs)afobject, null, null, option);
                        }
                        else if (identity == AFIdentity.UOM)
                        {
                            // For a unit, the new unit is a sibling in its class, with the
                            // selected unit passed as the reference.
                            retval = NewUOM(window, ((UOM)afobject).Class.UOMs, null, afobject as UOM, option);
                        }
                        else if (identity == AFIdentity.UOMClass)
                        {
                            // For a unit class, the new unit is based on the class's canonical
                            // unit.
                            retval = NewUOM(window, ((UOMClass)afobject).UOMs, null, ((UOMClass)afobject).CanonicalUOM, option);
                        }
                        else if (identity == AFIdentity.UOMDatabase)
                        {
                            // The unit database's UOMs collection is used, with no reference unit.
                            retval = NewUOM(window, ((UOMDatabase)afobject).UOMs, null, null, option);
                        }
                        break;
                    case AFMenu.MenuCommand.NewUOMBaseClass:
                        MessageBox.Show(window, Properties.Resources.FMT_NotImplemented + command.ToString());
                        break;
                    case AFMenu.MenuCommand.NewUOMClass:
                        if (identity == AFIdentity.UOMClasses)
                        {
                            retval = NewUOMClass(window, (UOMClasses)afobject, null, null, option);
                        }
                        else if (identity == AFIdentity.UOMClass)
                        {
                            // A unit class, the unit database or a system all resolve to a
                            // UOMClasses collection.
                            retval = NewUOMClass(window, ((UOMClass)afobject).Database.UOMClasses, null, null, option);
                        }
                        else if (identity == AFIdentity.UOMDatabase)
                        {
                            retval = NewUOMClass(window, ((UOMDatabase)afobject).UOMClasses, null, null, option);
                        }
                        else if (identity == AFIdentity.System)
                        {
                            retval = NewUOMClass(window, ((PISystem)afobject).UOMDatabase.UOMClasses, null, null, option);
                        }
                        break;
                    case AFMenu.MenuCommand.None:
                        // None is reported with the same literal message as New, not the resource
                        // text.
                        MessageBox.Show(window, "Unknown Command: " + command.ToString());
                        break;
                    case AFMenu.MenuCommand.Paste:
                        // Paste takes the object as the target. PasteReference below accepts only
                        // an AFElements target.
                        PasteFromClipboard(window, afobject);
                        break;
                    case AFMenu.MenuCommand.PasteReference:
                        {
                            AFElements elements = afobject as AFElements;
                            if (elements != null)
                            {
                                PasteClipboardReference(window, elements);
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.Properties:
                        if (identity == AFIdentity.PIPoint)
                        {
                            // PI points open a properties view with a close option: the second
                            // argument is null and the last is true.
                            ShowPropertiesWithClose(window, null, afobject, afcontext, afpath, affilter, true);
                        }
                        else if (afobject is AFSearchBase)
                        {
                            retval = ShowSearchBaseProperties(window, afobject, afcontext);
                        }
                        else
                        {
                            // Everything else opens the general properties page, honouring
                            // bReadOnly. Its result is not returned.
                            ShowProperties(window, afobject, afcontext, afpath, affilter, bReadOnly);
                        }
                        break;
                    case AFMenu.MenuCommand.Refresh:
                        // Refresh passes false together with the object.
                        Refresh(afobject, false);
                        break;
                    case AFMenu.MenuCommand.ReinitializeMember:
                        {
                            // Only an AF collective member can be reinitialised. Other objects do
                            // nothing.
                            AFCollectiveMember dataMember = afobject as AFCollectiveMember;
                            if (dataMember != null)
                            {
                                ReinitializeMember(window, dataMember);
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.RemoveFromCase:
                        {
                            AFCase removeCase = afcontext as AFCase;
                            if (removeCase != null)
                            {
                                // For an AFCollection, listAF is passed rather than afobject. That
                                // is the collection's IList view or, for a search, its contents.
                                if (afobject is AFCollection)
                                {
                                    RemoveMultipleFromCase(window, listAF, removeCase, true);
                                }
                                else
                                {
                                    RemoveFromCase(window, afobject, removeCase, true);
                                }
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.RenumberEnumerationValues:
                        // Renumbering receives the object as is and does no type test here.
                        RenumberEnumerationValues(window, afobject);
                        break;
                    case AFMenu.MenuCommand.ResetAllResults:
                        {
                            AFCase resetCase = afobject as AFCase;
                            if (resetCase == null)
                            {
                                resetCase = afcontext as AFCase;
                            }
                            if (resetCase != null)
                            {
                                // The two flags select inputs and outputs. ResetAllResults passes
                                // true, true; ResetInputs passes true, false; ResetOutputs passes
                                // false, true.
                                ResetResults(resetCase, true, true);
                            }
                            break;
                        }
                    case AFMenu.MenuCommand.ResetInputs:
                        {
                            AFCase resetCase = afobject as AFCase;
                            if (resetCase == null)
                            {
                                resetCase = afcontext as AFCase;
                            }
                            if (resetCase != null)
                            {
                                ResetResults(resetCase, true, false);
                            }
                            break;
                        }
                    case AFMenu.MenuCommand.ResetOutputs:
                        {
                            AFCase resetCase = afobject as AFCase;
                            if (resetCase == null)
                            {
                                resetCase = afcontext as AFCase;
                            }
                            if (resetCase != null)
                            {
                                ResetResults(resetCase, false, true);
                            }
                            break;
                        }
                    case AFMenu.MenuCommand.ResetResult:
                        // The case comes only from the context, with no fallback to afobject. A
                        // non-case context passes null.
                        ResetResult(afcontext as AFCase, afobject);
                        break;
                    case AFMenu.MenuCommand.RestoreAttributeFromTemplate:
                        if (afobject is AFAttribute)
                        {
                            // A single attribute is restored directly. Any IAFList uses the list
                            // overload, and other objects do nothing.
                            RestoreAttributeFromTemplate(window, afobject as AFAttribute);
                            break;
                        }
                        if (afobject is IAFList)
                        {
                            RestoreAttributeFromTemplate(window, afobject as IAFList);
                        }
                        break;
                    case AFMenu.MenuCommand.NewSearch:
                        {
                            AFSearchBase searchBase;
                            if (afobject is AFSearchBase)
                            {
                                searchBase = (AFSearchBase)afobject;
                                // A new search built from an existing one takes its
                                // SearchContentsIdentity and Database, and passes the search
                                // itself.
                                retval = NewSearch(window, searchBase.SearchContentsIdentity, searchBase, searchBase.Database, true);
                            }
                            else
                            {
                                AFBaseSearches searches = afobject as AFBaseSearches;
                                if (searches != null)
                                {
                                    // From a collection of searches, the collection's ItemIdentity
                                    // sets what kind of search is created.
                                    retval = NewSearch(window, searches.ItemIdentity, searches, searches.Database, true);
                                }
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.NewAttributeSearch:
                        {
                            AFSearchBase searchBase;
                            if (afobject is AFSearchBase)
                            {
                                searchBase = (AFSearchBase)afobject;
                                // Attribute searches are seeded the same way as NewSearch, through
                                // the attribute-search dialog.
                                retval = NewAttributeSearch(window, searchBase.SearchContentsIdentity, searchBase, searchBase.Database, true);
                            }
                            else
                            {
                                AFBaseSearches searches = afobject as AFBaseSearches;
                                if (searches != null)
                                {
                                    retval = NewAttributeSearch(window, searches.ItemIdentity, searches, searches.Database, true);
                                }
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.Save:
                        {
                            // Saving applies only to search objects. Anything else is ignored.
                            AFSearchBase searchBase = afobject as AFSearchBase;
                            if (searchBase != null)
                            {
                                // Searches marked for special internal use are never saved.
                                if (!(AFSearchBase.IsSpecialInternalUse(searchBase)))
                                {
                                    searchBase.PersistCriteria();
                                }
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.TimeSeriesData:
                        {
                            AFData data = afobject as AFData;
                            AFAttribute attribute = null;

                            // Data is taken from an AFData, from an attribute's Data, or from the
                            // attribute that AFBaseDataPage finds for a PI point.
                            if (data == null)
                            {
                                attribute = afobject as AFAttribute;
                                if (attribute != null)
                                {
                                    data = attribute.Data;
                                }
                                if (attribute == null && identity == AFIdentity.PIPoint)
                                {
                                    PIPoint ptobject = afobject as PIPoint;

                                    if (ptobject != null)
                                    {
                                        attribute = AFBaseDataPage.GetAttribute(ptobject as PIPoint);
                                        if (attribute != null)
                                        {
                                            data = attribute.Data;
                                        }
                                    }
                                }
                            }
                            // For this command, option means read-only display.
                            bool readOnly = option;
                            if (data != null)
                            {
                                // The false argument is fixed, and readOnly comes from option.
                                // Nothing is shown when no data could be found.
                                ShowAttributeData(window, data, afcontext, afpath, affilter, false, readOnly);
                            }
                        }
                        break;
                    case AFMenu.MenuCommand.AddToTrend:
                    case AFMenu.MenuCommand.Trend:
                        if (SupportsTrend)
                        {
                            // Trend replaces the existing traces, while AddToTrend adds to them.
                            // Nothing happens unless SupportsTrend is set.
                            if (command == AFMenu.MenuCommand.Trend)
                            {
                                ClearTraces();
                            }
                            // IList is tested before Array, so arrays are handled here too,
                            // because arrays implement IList. Each element's own identity is used
                            // for plotting.
                            if (afobject is IList)
                            {
                                foreach (Object nextObject in (IList)afobject)
                                {
                                    PlotTheValue(nextObject, AFHelper.GetIdentity(nextObject));
                                }
                                break;
                            }
                            if (afobject is Array)
                            {
                                foreach (Object nextObject in (Array)afobject)
                                {
                                    PlotTheValue(nextObject, AFHelper.GetIdentity(nextObject));
                                }
                                break;
                            }
                            // A single object is plotted with the identity computed at the start,
                            // which reflects any template-item redirection.
                            PlotTheValue(afobject, identity);
                        }
                        break;
                    case AFMenu.MenuCommand.Limits:
                        // Limits and Forecasts differ only in the trait class. The read-only flag
                        // comes from the object's security, not from bReadOnly.
                        EditAttributeTraits(window, afobject as IAFAttribute, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Limit);
                        break;
                    case AFMenu.MenuCommand.Forecasts:
                        EditAttributeTraits(window, afobject as IAFAttribute, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Forecast);
                        break;
                    case AFMenu.MenuCommand.Location:
                    case AFMenu.MenuCommand.LocationOfElement:
                    case AFMenu.MenuCommand.LocationOfElementTemplate:
                        // A list of attributes edits the traits of the first attribute's element.
                        // An empty list throws, and the error is shown by the catch below. A
                        // single attribute also passes its path so the dialog can preselect it.
                        if (afobject is AFNamedCollectionList<AFAttribute>)
                        {
                            EditObjectsTraits(window, (afobject as AFNamedCollectionList<AFAttribute>)[0].Element, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Location, null);
                        }
                        else if (afobject is AFAttributes)
                        {
                            EditObjectsTraits(window, (afobject as AFAttributes).Element, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Location, null);
                        }
                        else if (afobject is AFAttribute)
                        {
                            AFAttribute trait = afobject as AFAttribute;
                            EditObjectsTraits(window, trait.Element, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Location, trait.GetPath(trait.Element));
                        }
                        else if (afobject is AFNamedCollectionList<AFAttributeTemplate>)
                        {
                            // A list of attribute templates uses the first template's
                            // ElementTemplate, just as attribute lists use the first attribute's
                            // Element.
                            EditObjectsTraits(window, (afobject as AFNamedCollectionList<AFAttributeTemplate>)[0].ElementTemplate, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Location, null);
                        }
                        else if (afobject is AFAttributeTemplates)
                        {
                            EditObjectsTraits(window, (afobject as AFAttributeTemplates).ElementTemplate, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Location, null);
                        }
                        else if (afobject is AFAttributeTemplate)
                        {
                            AFAttributeTemplate trait = afobject as AFAttributeTemplate;
                            EditObjectsTraits(window, trait.ElementTemplate, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Location, trait.GetPath(trait.ElementTemplate));
                        }
                        else
                        {
                            // Any other object, such as an element or template chosen directly, is
                            // edited as itself with no preselected path.
                            EditObjectsTraits(window, afobject, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Location, null);
                        }
                        break;
                    case AFMenu.MenuCommand.Reason:
                    case AFMenu.MenuCommand.ReasonForEventFrame:
                    case AFMenu.MenuCommand.ReasonForEventFrameTemplate:
                        // This follows the same dispatch as the location commands, with the Reason
                        // trait class.
                        if (afobject is AFNamedCollectionList<AFAttribute>)
                        {
                            EditObjectsTraits(window, (afobject as AFNamedCollectionList<AFAttribute>)[0].Element, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Reason, null);
                        }
                        else if (afobject is AFAttributes)
                        {
                            EditObjectsTraits(window, (afobject as AFAttributes).Element, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Reason, null);
                        }
                        else if (afobject is AFAttribute)
                        {
                            AFAttribute trait = afobject as AFAttribute;
                            EditObjectsTraits(window, trait.Element, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Reason, trait.GetPath(trait.Element));
                        }
                        else if (afobject is AFNamedCollectionList<AFAttributeTemplate>)
                        {
                            EditObjectsTraits(window, (afobject as AFNamedCollectionList<AFAttributeTemplate>)[0].ElementTemplate, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Reason, null);
                        }
                        else if (afobject is AFAttributeTemplates)
                        {
                            EditObjectsTraits(window, (afobject as AFAttributeTemplates).ElementTemplate, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Reason, null);
                        }
                        else if (afobject is AFAttributeTemplate)
                        {
                            AFAttributeTemplate trait = afobject as AFAttributeTemplate;
                            EditObjectsTraits(window, trait.ElementTemplate, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Reason, trait.GetPath(trait.ElementTemplate));
                        }
                        else
                        {
                            EditObjectsTraits(window, afobject, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Reason, null);
                        }
                        break;
                    case AFMenu.MenuCommand.Health:
                    case AFMenu.MenuCommand.HealthOfElement:
                    case AFMenu.MenuCommand.HealthOfElementTemplate:
                        // This follows the same dispatch again, with the Health trait class.
                        if (afobject is AFNamedCollectionList<AFAttribute>)
                        {
                            EditObjectsTraits(window, (afobject as AFNamedCollectionList<AFAttribute>)[0].Element, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Health, null);
                        }
                        else if (afobject is AFAttributes)
                        {
                            EditObjectsTraits(window, (afobject as AFAttributes).Element, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Health, null);
                        }
                        else if (afobject is AFAttribute)
                        {
                            AFAttribute trait = afobject as AFAttribute;
                            EditObjectsTraits(window, trait.Element, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Health, trait.GetPath(trait.Element));
                        }
                        else if (afobject is AFNamedCollectionList<AFAttributeTemplate>)
                        {
                            EditObjectsTraits(window, (afobject as AFNamedCollectionList<AFAttributeTemplate>)[0].ElementTemplate, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Health, null);
                        }
                        else if (afobject is AFAttributeTemplates)
                        {
                            EditObjectsTraits(window, (afobject as AFAttributeTemplates).ElementTemplate, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Health, null);
                        }
                        else if (afobject is AFAttributeTemplate)
                        {
                            AFAttributeTemplate trait = afobject as AFAttributeTemplate;
                            EditObjectsTraits(window, trait.ElementTemplate, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Health, trait.GetPath(trait.ElementTemplate));
                        }
                        else
                        {
                            EditObjectsTraits(window, afobject, AFHelper.IsSecurityReadOnly(afobject), AFAttributeTraitClass.Health, null);
                        }
                        break;
                    case AFMenu.MenuCommand.AuditTrail:
                        // The audit trail opens on the object's PISystem with two empty strings.
                        // The events view also receives the object itself.
                        ShowAuditTrail(window, AFHelper.GetPISystem(afobject), String.Empty, String.Empty);
                        break;
                    case AFMenu.MenuCommand.AuditTrailEvents:
                        ShowAuditTrailEvents(window, afobject, AFHelper.GetPISystem(afobject), String.Empty, String.Empty);
                        break;
                    case AFMenu.MenuCommand.SetAsDefaultPISystem:
                    case AFMenu.MenuCommand.SetAsDefaultDatabase:
                    case AFMenu.MenuCommand.SetAsDefaultAttribute:
                    case AFMenu.MenuCommand.SetAsDefaultPort:
                    case AFMenu.MenuCommand.SetAsDefaultPIServer:
                        // All five commands share one handler. The object's type decides which
                        // default is set.
                        SetAsDefault(afobject);
                        break;
                    case AFMenu.MenuCommand.SetPrimaryElement:
                        if (afcontext is AFElements)
                        {
                            // The event frame comes from the context's Parent. A parent that is
                            // not an event frame arrives as null.
                            SetPrimaryElement(window, (afcontext as AFElements).Parent as AFEventFrame, afobject as AFElement);
                        }
                        else if (AFHelper.IsActualEventFrame(afcontext))
                        {
                            SetPrimaryElement(window, afcontext as AFEventFrame, afobject as AFElement);
                        }
                        break;
                    case AFMenu.MenuCommand.Settings:
                        // Only a plug-in selection gives the settings dialog an object. Anything
                        // else is passed as null.
                        ShowSettings(window, afobject as AFPlugIn);
                        break;
                    case AFMenu.MenuCommand.ShowHistory:
                        // The history dialog receives the object as IAFVersionable, together with
                        // the read-only flag.
                        ShowHistory(window, afobject as IAFVersionable, bReadOnly);
                        break;
                    case AFMenu.MenuCommand.ShowModelConnections:
                        {
                            AFModel afModel = afobject as AFModel;
                            // The connections view is read-only if either the caller asks for it
                            // or the model's security does not allow edits.
                            ShowModelConnections(window, afModel, bReadOnly || AFHelper.IsSecurityReadOnly(afModel));
                            break;
                        }
                    case AFMenu.MenuCommand.StartMemberReplication:
                        if (afobject is AFCollectiveMember)
                        {
                            // Replication can be started or stopped only on AF collective members.
                            StartMemberReplication(window, afobject as AFCollectiveMember);
                        }
                        break;
                    case AFMenu.MenuCommand.StopMemberReplication:
                        if (afobject is AFCollectiveMember)
                        {
                            StopMemberReplication(window, afobject as AFCollectiveMember);
                        }
                        break;
                    case AFMenu.MenuCommand.SwitchMember:
                        if (afobject is PISystem)
                        {
                            // PISystem is tested before PIServer, so each object type gets its own
                            // member switch.
                            SwitchMember(window, afobject as PISystem);
                        }
                        else if (afobject is PIServer)
                        {
                            SwitchMember(window, afobject as PIServer);
                        }
                        break;
                    case AFMenu.MenuCommand.UndoCheckOut:
                        // The third argument asks the user to confirm; the status returned is
                        // passed back to the caller.
                        retval = UndoCheckOutWithStatus(window, afobject, true);
                        break;
                    case AFMenu.MenuCommand.Annotate:
                        // Annotations are edited on any object, honouring bReadOnly.
                        EditAnnotations(window, afobject, bReadOnly);
                        break;
                    case AFMenu.MenuCommand.AcknowledgeEventFrame:
                        if (afobject is AFEventFrame)
                        {
                            AFEventFrame eventFrame = afobject as AFEventFrame;
                            // A single event frame and a list of frames use separate
                            // acknowledgement handlers.
                            AcknowledgeEventFrame(window, eventFrame);
                        }
                        else if (afobject is IList)
                        {
                            AcknowledgeEventFrames(window, afobject as IList);
                        }
                        break;
                    case AFMenu.MenuCommand.Rename:
                        // Rename is handled elsewhere, so nothing is done here. LastOperation is
                        // still updated.
                        break;

                    default:
                        // Unlisted commands only write a trace line, unlike None and New, which
                        // show a message to the user.
                        Trace.WriteLine("Unknown command: " + command.ToString());
                        break;
                }
            }
            catch (Exception ex)
            {
                // All failures end here, so a single bad command never brings down the tool.
                // retval stays at whatever was set before the exception, usually null.
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }

            // This is set after both success and failure. It records when a command was last
            // attempted, not when one last succeeded.
            LastOperation = DateTime.UtcNow;

            // The value is whatever the last assignment left. It is null when the command failed
            // before the handler returned.
            return retval;
        }
        #endregion
    }
}
