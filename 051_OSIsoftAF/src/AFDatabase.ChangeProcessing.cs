using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Permissions;
using System.ServiceModel;
using System.Threading;

using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF
{
    #region AFDatabase

    /// <summary>
    /// A PI System Asset framework database.
    /// </summary>
    public sealed partial class AFDatabase : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFChangedEvent, IComparable<AFDatabase>, IAFObjectContext
    {
        #region Non-Public, Non-Override
        /// <summary>
        /// Sends the changes of the objects in objList that pass the checkout filter and returns
        /// true when at least one of them asked for a full database refresh; the paged-refresh
        /// request comes back through the out parameter. mode chooses between the check-in and the
        /// apply-changes server calls, and checkedOutMode limits which checkouts count. appliedList
        /// may be null; when present, it receives every object this pass handles.
        /// elementsWithAutoCreatedObjects is only forwarded to the template save helpers. Server
        /// calls happen during the loop as well as after it, so an exception can leave some batches
        /// already sent.
        /// </summary>
        private bool ProcessDatabaseApplyCheckInChanges(
            OSIsoft.AF.Support.AFProcessChangesList.ProcessMode mode,
            AFCheckedOutMode checkedOutMode,
            IEnumerable<AFObject> objList,
            List<AFObject> appliedList,
            HashSet<Guid> elementsWithAutoCreatedObjects,
            out bool dbPagedRefreshRequired)
        {
            // Read once, so every flush threshold and every chunk size in this pass uses the same
            // limit.
            int maxChangedItems = AFGlobalSettings.MaxSaveChangedItems;
            // Only ever raised to true, by a template or element deletion or by
            // CheckElementDatabaseRefreshRequired, and returned at the end.
            bool dbRefreshRequired = false;
            // An out parameter must be assigned on every path; after this it is only set to true,
            // inside CheckElementDatabaseRefreshRequired.
            dbPagedRefreshRequired = false;

            // Each list starts null and is created on first use. This lets each Save helper skip
            // its server call entirely when both lists of its type are still null. The changed
            // lists hold data contracts filled by GetChanges; the deleted lists hold object
            // identities.
            List<OSIsoft.AF.Service.dcAnalysis> analysisChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> analysisDeleted = null;
            List<OSIsoft.AF.Service.dcAnalysisTemplate> analysisTemplateChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> analysisTemplateDeleted = null;
            List<OSIsoft.AF.Service.dcElement> elementChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> elementDeleted = null;
            List<OSIsoft.AF.Service.dcCase> caseChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> caseDeleted = null;
            List<OSIsoft.AF.Service.dcCategory> categoriesChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> categoriesDeleted = null;
            List<OSIsoft.AF.Service.dcElementTemplate> elementTemplateChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> elementTemplateDeleted = null;
            List<OSIsoft.AF.Service.dcEnumerationSet> enumerationSetChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> enumerationSetDeleted = null;
            List<OSIsoft.AF.Service.dcEventFrame> eventFrameChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> eventFrameDeleted = null;
            List<OSIsoft.AF.Service.dcModel> modelChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> modelDeleted = null;
            List<OSIsoft.AF.Service.dcNotification> notificationChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> notificationDeleted = null;
            List<OSIsoft.AF.Service.dcReferenceType> referenceTypeChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> referenceTypeDeleted = null;
            List<OSIsoft.AF.Service.dcTable> tableChanged = null;
            List<OSIsoft.AF.Service.dcTableConnection> tableConnectionChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> tableDeleted = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> tableConnectionDeleted = null;
            List<OSIsoft.AF.Service.dcTransfer> transferChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> transferDeleted = null;
            List<OSIsoft.AF.Service.dcNotificationRuleTemplate> notificationRuleTemplateChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> notificationRuleTemplateDeleted = null;
            List<OSIsoft.AF.Service.dcNotificationRule> notificationRuleChanged = null;
            List<OSIsoft.AF.Service.dcObjectIdentity> notificationRuleDeleted = null;

            // Annotation edits of base elements are collected here and sent by SaveAnnotations
            // only after every object list has been saved.
            List<OSIsoft.AF.Data.AFAnnotation> annotationChanged = null;

            // True only for CheckIn. Every other mode, ApplyChanges included, takes the
            // apply-changes branch in each Save helper.
            bool doCheckIn = (mode == AFProcessChangesList.ProcessMode.CheckIn);
            // Captured once and compared with CheckedOutThreadId when checkedOutMode is
            // ObjectsCheckedOutThisThread.
            int currentThreadId = Thread.CurrentThread.ManagedThreadId;

            // Collects the IDs of analyses, cases, elements, event frames, models, notifications,
            // notification rules and transfers queued in this pass, whether changed or deleted. It
            // is handed to the template save helpers. A template flush in the middle of the loop
            // therefore sees only the IDs queued before that point in objList.
            HashSet<Guid> processedItems = new HashSet<Guid>();

            // The order of objList decides when the mid-loop flushes happen, and so which objects
            // go into which server call.
            foreach (var item in objList)
            {
                // Null entries, objects without a transactable and objects not yet added to a
                // collection are passed over entirely; they are not even put into appliedList.
                if (item?.AFTransactable != null && item.IsAddedToCollection)
                {
                    AFCheckOutInfo checkOutInfo = item.AFTransactable.GetCheckOutInfo(true);
                    // An object is skipped when it has no checkout at all, when the mode asks for
                    // this session but the object was checked out in another one, or when the mode
                    // asks for this thread but another thread holds it. Any other checkedOutMode
                    // accepts any existing checkout.
                    if ((checkOutInfo == null) ||
                        (checkedOutMode == AFCheckedOutMode.ObjectsCheckedOutThisSession && !checkOutInfo.IsCheckedOutThisSession) ||
                        (checkedOutMode == AFCheckedOutMode.ObjectsCheckedOutThisThread && checkOutInfo.CheckedOutThreadId != currentThreadId))
                    {
                        // db objects added into the applied list needed for check-in checked-out items, see OnObjectCheckIn
                        // only for PISystemFeatures.AutoCheckOutComposition target
                        if (appliedList != null && PISystem.SupportsCompositionAutoCheckOut() && item.IsCompositionReference())
                        {
                            // Composition references go into appliedList even though their own
                            // changes are not sent from here.
                            appliedList.Add(item);
                        }

                        // If objects are not checked out by this user/thread or are not checked out, do nothing
                        continue;
                    }

                    // A non-null deleteInfo marks the object as a deletion; each case of the save
                    // switch uses it to choose between the deleted list and the changed list.
                    OSIsoft.AF.Service.dcObjectIdentity deleteInfo = null;
                    //************** Record Deletions first
                    if (item.IsDeleted)
                    {
                        // A deleted object that is still new was never stored on the server. It is
                        // dropped before appliedList, the annotations and the refresh checks, so
                        // nothing at all is sent for it.
                        if (item.AFTransactable.IsNew)
                        {
                            continue;
                        }
                        deleteInfo = new OSIsoft.AF.Service.dcObjectIdentity(item);
                    }

                    // Every object that passes the filters above is recorded here, even one that
                    // the tests below find not dirty or not savable.
                    if (appliedList != null)
                    {
                        appliedList.Add(item);
                    }

                    // Only AFBaseElement objects carry annotations; other identities go straight
                    // to the refresh checks.
                    AFBaseElement baseElement = item as AFBaseElement;
                    if (baseElement != null)
                    {
                        // annotation deleted for AFObject type already done (also may get new row for delete). done separately for UpdateProcessing <V2.6 supportability
                        if (mode == AFProcessChangesList.ProcessMode.CheckIn || baseElement.AFTransactable.IsNew)
                        {
                            // HasModifiedAnnotations is tested first so that
                            // FindModifiedAnnotations runs only when this object has something to
                            // add.
                            if (baseElement.IsAnnotated && HasModifiedAnnotations(item.ID))
                            {
                                if (annotationChanged == null)
                                {
                                    annotationChanged = new List<AFAnnotation>();
                                }
                                annotationChanged.AddRange(FindModifiedAnnotations(item.ID));
                            }
                        }
                    }

                    // The refresh flags are worked out before the dirty test, so an object that is
                    // not dirty can still ask for a refresh. Identities not listed here leave both
                    // flags alone.
                    switch (item.Identity)
                    {
                        // Deleting any of these templates forces a full refresh; only a deletion
                        // does, an edit does not.
                        case AFIdentity.AnalysisTemplate:
                        case AFIdentity.ElementTemplate:
                        case AFIdentity.NotificationTemplate:
                        case AFIdentity.NotificationRuleTemplate:
                            if (item.IsDeleted)
                            {
                                dbRefreshRequired = true;
                            }
                            break;
                        case AFIdentity.Element:
                        case AFIdentity.Model:
                            if (item.IsDeleted)
                            {
                                dbRefreshRequired = true;   // must use effective for deleted objects
                            }
                            else
                            {
                                // A surviving element or model adds a refresh only if its own
                                // flags ask for one, and those flags are cleared as they are read.
                                CheckElementDatabaseRefreshRequired(item as AFBaseElement, ref dbRefreshRequired, ref dbPagedRefreshRequired);
                            }
                            break;
                        // For these identities the element flags are consulted even when the
                        // object is deleted.
                        case AFIdentity.Case:
                        case AFIdentity.Notification:
                        case AFIdentity.Transfer:
                        case AFIdentity.EventFrame:
                            CheckElementDatabaseRefreshRequired(item as AFBaseElement, ref dbRefreshRequired, ref dbPagedRefreshRequired);
                            break;
                    }

                    // QoO to handle V2.6 ProcessChanges movement where Element and ElementTemplates include internal children
                    //  if deleteInfo is non-null and the server predates the ProcessChanges movement, treat as deleted object and process as such
                    //  For the AFCategories of type CategoryAttribute and CategoryElement the calling item will need be the parent Element/ElementTemplate
                    bool customProcessDelete = (deleteInfo != null && PISystem.ServerCompatibilityNumber < 2700000);
                    // Queues the object when any of three conditions holds. First, it is a
                    // deletion and the server compatibility number is below 2700000. Second, it is
                    // dirty. Third, a check-in of an element or analysis template has a non-null
                    // auto-created set. Example: an existing element is deleted but not dirty. On
                    // a server reporting 2600000 it is queued; on 2700000 or later it is queued
                    // only if IsDirty is true.
                    if (customProcessDelete || item.AFTransactable.IsDirty ||
                                ((doCheckIn && (item.Identity == AFIdentity.ElementTemplate || item.Identity == AFIdentity.AnalysisTemplate)) &&
                                (elementsWithAutoCreatedObjects != null)))
                    {
                        // Only in ApplyChanges mode, and only for a checkout that exists on the
                        // client alone; CheckIn never takes this step.
                        if (mode == AFProcessChangesList.ProcessMode.ApplyChanges &&
                            checkOutInfo != null && checkOutInfo.CheckedOutClientOnly && item.AFTransactable != null)
                        {
                            item.AFTransactable.CheckOut(); // this will ensure transactable "isCheckedInUncheckedOutObject" state is properly reset
                        }

                        // Each case either skips the object, queues it in the list pair for its
                        // identity, or queues it and then flushes when a list is full.
                        switch (item.Identity)
                        {
                            //the following are not server savable objects
                            case AFIdentity.System:     //system settings are now log events not directly savable. attempt to save changes when "set" should have already thrown exception
                            // None of these identities is sent from here. continue moves on to the
                            // next object, and the object stays in appliedList.
                            case AFIdentity.UOMDatabase:
                            case AFIdentity.Database:
                            case AFIdentity.Contact:
                            case AFIdentity.NotificationContactTemplate:
                            case AFIdentity.PIServer:

                            case AFIdentity.SecurityIdentity:
                            case AFIdentity.SecurityMapping:
                                continue;

                            // Analyses are never flushed in the loop; SaveAnalyses splits them
                            // into chunks after it.
                            case AFIdentity.Analysis:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (analysisDeleted == null) analysisDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        analysisDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (analysisChanged == null) analysisChanged = new List<OSIsoft.AF.Service.dcAnalysis>();
                                        OSIsoft.AF.Service.dcAnalysis analysis = new OSIsoft.AF.Service.dcAnalysis();
                                        analysis.Header = new OSIsoft.AF.Service.dcAnalysisHeader();
                                        // GetChanges fills both the body and its header. Every
                                        // case passes null and 0 for the last two arguments.
                                        item.GetChanges(analysis, analysis.Header, null, 0);
                                        analysisChanged.Add(analysis);
                                    }

                                    // The ID is recorded for deletions and changes alike, so the
                                    // template save helpers see it either way.
                                    processedItems.Add(item.ID);
                                }
                                break;
                            case AFIdentity.AnalysisTemplate:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (analysisTemplateDeleted == null) analysisTemplateDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        analysisTemplateDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (analysisTemplateChanged == null) analysisTemplateChanged = new List<OSIsoft.AF.Service.dcAnalysisTemplate>();
                                        OSIsoft.AF.Service.dcAnalysisTemplate analysis = new OSIsoft.AF.Service.dcAnalysisTemplate();
                                        analysis.Header = new OSIsoft.AF.Service.dcAnalysisTemplateHeader();
                                        item.GetChanges(analysis, analysis.Header, null, 0);
                                        analysisTemplateChanged.Add(analysis);
                                    }
                                    // continue skips the flush while both analysis template lists
                                    // are below the limit. With a limit of 100, the 100th queued
                                    // template makes Count equal 100, so the flush runs and sends
                                    // both lists whole. The 101st template then starts a new list.
                                    if ((analysisTemplateChanged == null || analysisTemplateChanged.Count < maxChangedItems) &&
                                        (analysisTemplateDeleted == null || analysisTemplateDeleted.Count < maxChangedItems))
                                        continue;

                                    // The flush uses the same feature-dependent order as the final
                                    // flush. It also sends any pending element templates, even
                                    // when their own lists are below the limit.
                                    if (PISystem.Supports(PISystemFeatures.NotificationRule)) // AFAnalysisTemplates can contain NotificationRules
                                    {
                                        SaveElementTemplates(doCheckIn, processedItems, appliedList, elementsWithAutoCreatedObjects,
                                            ref elementTemplateChanged, ref elementTemplateDeleted);
                                        SaveAnalysisTemplates(doCheckIn, processedItems, appliedList, elementsWithAutoCreatedObjects,
                                            ref analysisTemplateChanged, ref analysisTemplateDeleted);
                                    }
                                    else
                                    {
                                        SaveAnalysisTemplates(doCheckIn, processedItems, appliedList, elementsWithAutoCreatedObjects,
                                            ref analysisTemplateChanged, ref analysisTemplateDeleted);
                                        SaveElementTemplates(doCheckIn, processedItems, appliedList, elementsWithAutoCreatedObjects,
                                            ref elementTemplateChanged, ref elementTemplateDeleted);
                                    }
                                }
                                break;

                            case AFIdentity.Case:
                                // A temporary event frame cannot be saved, so the whole pass stops
                                // here. Any batch flushed earlier in the loop has already been
                                // sent by then.
                                if (item is AFEventFrame && ((AFEventFrame)item).IsTemporary)
                                {
                                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_APPLY_TEMPOBJECT,
                                        (item.FriendlyName())));
                                }
                                if (deleteInfo != null)
                                {
                                    if (caseDeleted == null) caseDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                    caseDeleted.Add(deleteInfo);
                                }
                                else
                                {
                                    if (caseChanged == null) caseChanged = new List<OSIsoft.AF.Service.dcCase>();
                                    OSIsoft.AF.Service.dcCase caseData = new OSIsoft.AF.Service.dcCase();
                                    caseData.Header = new OSIsoft.AF.Service.dcCaseHeader();
                                    item.GetChanges(caseData, caseData.Header, null, 0);
                                    caseChanged.Add(caseData);
                                }
                                processedItems.Add(item.ID);
                                break;
                            // Every category kind shares one changed list and one deleted list, so
                            // all of them go to the server in a single category call.
                            case AFIdentity.CategoryAnalysis:
                            case AFIdentity.CategoryAttribute:
                            case AFIdentity.CategoryElement:
                            case AFIdentity.CategoryReferenceType:
                            case AFIdentity.CategoryTable:
                            case AFIdentity.CategoryNotificationRule:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (categoriesDeleted == null) categoriesDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        categoriesDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (categoriesChanged == null) categoriesChanged = new List<OSIsoft.AF.Service.dcCategory>();
                                        OSIsoft.AF.Service.dcCategory category = new OSIsoft.AF.Service.dcCategory();
                                        // dcCategory and dcCategoryHeader are the same
                                        item.GetChanges(category, category, null, 0);
                                        categoriesChanged.Add(category);
                                    }
                                    // Same threshold rule as for templates: continue while both
                                    // category lists are below the limit. Once either one reaches
                                    // it, both are sent and reset to null.
                                    if ((categoriesChanged == null || categoriesChanged.Count < maxChangedItems) &&
                                        (categoriesDeleted == null || categoriesDeleted.Count < maxChangedItems))
                                        continue;

                                    // SaveCategories clears both lists through ref, so the final
                                    // flush after the loop cannot send the same categories a
                                    // second time.
                                    SaveCategories(doCheckIn, appliedList, ref categoriesChanged, ref categoriesDeleted);
                                }
                                break;
                            // Elements are held until the end and sent in chunks by SaveElements,
                            // after categories, templates and the other lookup lists.
                            case AFIdentity.Element:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (elementDeleted == null) elementDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        elementDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (elementChanged == null) elementChanged = new List<OSIsoft.AF.Service.dcElement>();
                                        OSIsoft.AF.Service.dcElement element = new OSIsoft.AF.Service.dcElement();
                                        element.Header = new OSIsoft.AF.Service.dcElementHeader();
                                        item.GetChanges(element, element.Header, null, 0);
                                        elementChanged.Add(element);
                                    }

                                    processedItems.Add(item.ID);
                                }
                                break;
                            // The same temporary check as for cases; event frames are otherwise
                            // queued and sent in chunks at the end by SaveEventFrames.
                            case AFIdentity.EventFrame:
                                if (item is AFEventFrame && ((AFEventFrame)item).IsTemporary)
                                {
                                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_APPLY_TEMPOBJECT,
                                        (item.FriendlyName())));
                                }
                                if (deleteInfo != null)
                                {
                                    if (eventFrameDeleted == null) eventFrameDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                    eventFrameDeleted.Add(deleteInfo);
                                }
                                else
                                {
                                    if (eventFrameChanged == null) eventFrameChanged = new List<OSIsoft.AF.Service.dcEventFrame>();
                                    OSIsoft.AF.Service.dcEventFrame eventFrameData = new OSIsoft.AF.Service.dcEventFrame();
                                    eventFrameData.Header = new OSIsoft.AF.Service.dcEventFrameHeader();
                                    item.GetChanges(eventFrameData, eventFrameData.Header, null, 0);
                                    eventFrameChanged.Add(eventFrameData);
                                }
                                processedItems.Add(item.ID);
                                break;
                            // Notification templates share the element template lists, so both
                            // kinds go out through the same SaveElementTemplates call.
                            case AFIdentity.ElementTemplate:
                            case AFIdentity.NotificationTemplate:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (elementTemplateDeleted == null) elementTemplateDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        elementTemplateDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (elementTemplateChanged == null) elementTemplateChanged = new List<OSIsoft.AF.Service.dcElementTemplate>();
                                        OSIsoft.AF.Service.dcElementTemplate et = new OSIsoft.AF.Service.dcElementTemplate();
                                        et.Header = new OSIsoft.AF.Service.dcElementTemplateHeader();
                                        item.GetChanges(et, et.Header, null, 0);
                                        elementTemplateChanged.Add(et);
                                    }
                                    // Element templates are flushed on their own here. The
                                    // analysis template lists are left pending until their own
                                    // limit or the final flush.
                                    if ((elementTemplateChanged == null || elementTemplateChanged.Count < maxChangedItems) &&
                                        (elementTemplateDeleted == null || elementTemplateDeleted.Count < maxChangedItems))
                                        continue;

                                    SaveElementTemplates(doCheckIn, processedItems, appliedList, elementsWithAutoCreatedObjects,
                                            ref elementTemplateChanged, ref elementTemplateDeleted);
                                }
                                break;
                            // Enumeration sets follow the same queue-then-flush-at-limit rule,
                            // through SaveEnumerationSets.
                            case AFIdentity.EnumerationSet:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (enumerationSetDeleted == null) enumerationSetDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        enumerationSetDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (enumerationSetChanged == null) enumerationSetChanged = new List<OSIsoft.AF.Service.dcEnumerationSet>();
                                        OSIsoft.AF.Service.dcEnumerationSet et = new OSIsoft.AF.Service.dcEnumerationSet();
                                        et.Header = new OSIsoft.AF.Service.dcEnumerationSetHeader();
                                        item.GetChanges(et, et.Header, null, 0);
                                        enumerationSetChanged.Add(et);
                                    }
                                    if ((enumerationSetChanged == null || enumerationSetChanged.Count < maxChangedItems) &&
                                        (enumerationSetDeleted == null || enumerationSetDeleted.Count < maxChangedItems))
                                        continue;

                                    SaveEnumerationSets(doCheckIn, appliedList, ref enumerationSetChanged, ref enumerationSetDeleted);
                                }
                                break;
                            // Models are serialized into dcModel but use the element header type,
                            // and they are sent in chunks at the end by SaveModels.
                            case AFIdentity.Model:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (modelDeleted == null) modelDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        modelDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (modelChanged == null) modelChanged = new List<OSIsoft.AF.Service.dcModel>();
                                        OSIsoft.AF.Service.dcModel element = new OSIsoft.AF.Service.dcModel();
                                        element.Header = new OSIsoft.AF.Service.dcElementHeader();
                                        item.GetChanges(element, element.Header, null, 0);
                                        modelChanged.Add(element);
                                    }

                                    processedItems.Add(item.ID);
                                }
                                break;
                            // Notifications are queued whole and sent after models by
                            // SaveNotifications.
                            case AFIdentity.Notification:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (notificationDeleted == null) notificationDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        notificationDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (notificationChanged == null) notificationChanged = new List<OSIsoft.AF.Service.dcNotification>();
                                        OSIsoft.AF.Service.dcNotification element = new OSIsoft.AF.Service.dcNotification();
                                        element.Header = new OSIsoft.AF.Service.dcNotificationHeader();
                                        item.GetChanges(element, element.Header, null, 0);
                                        notificationChanged.Add(element);
                                    }

                                    processedItems.Add(item.ID);
                                }
                                break;
                            // Notification rules are held until the end and sent after cases and
                            // before elements.
                            case AFIdentity.NotificationRule:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (notificationRuleDeleted == null) notificationRuleDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        notificationRuleDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (notificationRuleChanged == null) notificationRuleChanged = new List<OSIsoft.AF.Service.dcNotificationRule>();
                                        OSIsoft.AF.Service.dcNotificationRule element = new OSIsoft.AF.Service.dcNotificationRule();
                                        element.Header = new OSIsoft.AF.Service.dcNotificationRuleHeader();
                                        item.GetChanges(element, element.Header, null, 0);
                                        notificationRuleChanged.Add(element);
                                    }

                                    processedItems.Add(item.ID);
                                }
                                break;
                            // Notification rule templates are flushed at the limit, but the flush
                            // sends pending element templates first.
                            case AFIdentity.NotificationRuleTemplate:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (notificationRuleTemplateDeleted == null) notificationRuleTemplateDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        notificationRuleTemplateDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (notificationRuleTemplateChanged == null) notificationRuleTemplateChanged = new List<OSIsoft.AF.Service.dcNotificationRuleTemplate>();
                                        OSIsoft.AF.Service.dcNotificationRuleTemplate et = new OSIsoft.AF.Service.dcNotificationRuleTemplate();
                                        et.Header = new OSIsoft.AF.Service.dcNotificationRuleTemplateHeader();
                                        item.GetChanges(et, et.Header, null, 0);
                                        notificationRuleTemplateChanged.Add(et);
                                    }
                                    if ((notificationRuleTemplateChanged == null || notificationRuleTemplateChanged.Count < maxChangedItems) &&
                                        (notificationRuleTemplateDeleted == null || notificationRuleTemplateDeleted.Count < maxChangedItems))
                                        continue;

                                    // Pending element templates are saved before the notification
                                    // rule templates.
                                    SaveElementTemplates(doCheckIn, processedItems, appliedList, null, // no elements can be created when change /remove NotificationRuleTemplates
                                        ref elementTemplateChanged, ref elementTemplateDeleted);
                                    SaveNotificationRuleTemplates(doCheckIn, processedItems, appliedList,
                                        ref notificationRuleTemplateChanged, ref notificationRuleTemplateDeleted, elementsWithAutoCreatedObjects);
                                }
                                break;
                            // Reference types follow the same threshold rule, but a deletion is
                            // keyed differently.
                            case AFIdentity.ReferenceType:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (referenceTypeDeleted == null) referenceTypeDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        // The identity built from the object is overwritten with
                                        // the reference type's RawID, so the server receives that
                                        // value for a deleted reference type.
                                        deleteInfo.ID = ((AFReferenceType)item).RawID;  //UOF for reference type ID
                                        referenceTypeDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (referenceTypeChanged == null) referenceTypeChanged = new List<OSIsoft.AF.Service.dcReferenceType>();
                                        OSIsoft.AF.Service.dcReferenceType rtc = new OSIsoft.AF.Service.dcReferenceType();
                                        rtc.Header = new OSIsoft.AF.Service.dcReferenceTypeHeader();
                                        item.GetChanges(rtc, rtc.Header, null, 0);
                                        referenceTypeChanged.Add(rtc);
                                    }
                                    if ((referenceTypeChanged == null || referenceTypeChanged.Count < maxChangedItems) &&
                                        (referenceTypeDeleted == null || referenceTypeDeleted.Count < maxChangedItems))
                                        continue;

                                    SaveReferenceTypes(doCheckIn, appliedList, ref referenceTypeChanged, ref referenceTypeDeleted);
                                }
                                break;
                            // Tables are flushed at the limit through SaveTables, independently of
                            // their connections.
                            case AFIdentity.Table:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (tableDeleted == null) tableDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        tableDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (tableChanged == null) tableChanged = new List<OSIsoft.AF.Service.dcTable>();
                                        OSIsoft.AF.Service.dcTable dcTbl = new OSIsoft.AF.Service.dcTable();
                                        dcTbl.Header = new OSIsoft.AF.Service.dcTableHeader();
                                        item.GetChanges(dcTbl, dcTbl.Header, null, 0);
                                        tableChanged.Add(dcTbl);
                                    }
                                    if ((tableChanged == null || tableChanged.Count < maxChangedItems) &&
                                        (tableDeleted == null || tableDeleted.Count < maxChangedItems))
                                        continue;

                                    SaveTables(doCheckIn, appliedList, ref tableChanged, ref tableDeleted);
                                }
                                break;
                            // Table connections have their own list pair and flush separately from
                            // tables.
                            case AFIdentity.TableConnection:
                                {
                                    if (deleteInfo != null)
                                    {
                                        if (tableConnectionDeleted == null) tableConnectionDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                        tableConnectionDeleted.Add(deleteInfo);
                                    }
                                    else
                                    {
                                        if (tableConnectionChanged == null) tableConnectionChanged = new List<OSIsoft.AF.Service.dcTableConnection>();
                                        OSIsoft.AF.Service.dcTableConnection dcTblConn = new OSIsoft.AF.Service.dcTableConnection();
                                        dcTblConn.Header = new OSIsoft.AF.Service.dcTableConnectionHeader();
                                        item.GetChanges(dcTblConn, dcTblConn.Header, null, 0);
                                        tableConnectionChanged.Add(dcTblConn);
                                    }
                                    if ((tableConnectionChanged == null || tableConnectionChanged.Count < maxChangedItems) &&
                                        (tableConnectionDeleted == null || tableConnectionDeleted.Count < maxChangedItems))
                                        continue;

                                    SaveTableConnections(doCheckIn, appliedList, ref tableConnectionChanged, ref tableConnectionDeleted);
                                }
                                break;
                            // The same temporary event frame check applies to transfers before
                            // they are queued for SaveTransfers.
                            case AFIdentity.Transfer:
                                if (item is AFEventFrame && ((AFEventFrame)item).IsTemporary)
                                {
                                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_APPLY_TEMPOBJECT,
                                        (item.FriendlyName())));
                                }
                                if (deleteInfo != null)
                                {
                                    if (transferDeleted == null) transferDeleted = new List<OSIsoft.AF.Service.dcObjectIdentity>();
                                    transferDeleted.Add(deleteInfo);
                                }
                                else
                                {
                                    if (transferChanged == null) transferChanged = new List<OSIsoft.AF.Service.dcTransfer>();
                                    OSIsoft.AF.Service.dcTransfer transferData = new OSIsoft.AF.Service.dcTransfer();
                                    transferData.Header = new OSIsoft.AF.Service.dcTransferHeader();
                                    item.GetChanges(transferData, transferData.Header, null, 0);
                                    transferChanged.Add(transferData);
                                }
                                processedItems.Add(item.ID);
                                break;
                            // Any identity not listed above is skipped here. It was already put
                            // into appliedList before the switch.
                            default:
                                continue;
                        }
                    }
                }
            }

            // Finish off anything still left in a collection
            SaveCategories(doCheckIn, appliedList, ref categoriesChanged, ref categoriesDeleted);

            // AFAnalysisTemplates can contain NotificationRuleTemplates (need to save elements first, as those elements can reference the Template Collection objects)
            if (PISystem.Supports(PISystemFeatures.NotificationRule)) // AFAnalysisTemplates can contain NotificationRules
            {
                SaveElementTemplates(doCheckIn, processedItems, appliedList, elementsWithAutoCreatedObjects,
                    ref elementTemplateChanged, ref elementTemplateDeleted);
                SaveAnalysisTemplates(doCheckIn, processedItems, appliedList, elementsWithAutoCreatedObjects,
                    ref analysisTemplateChanged, ref analysisTemplateDeleted);
            }
            else
            {
                SaveAnalysisTemplates(doCheckIn, processedItems, appliedList, elementsWithAutoCreatedObjects,
                    ref analysisTemplateChanged, ref analysisTemplateDeleted);
                SaveElementTemplates(doCheckIn, processedItems, appliedList, elementsWithAutoCreatedObjects,
                    ref elementTemplateChanged, ref elementTemplateDeleted);
            }
            // Notification rule templates go after both template kinds and receive the
            // auto-created set, unlike the element template save in their mid-loop flush.
            SaveNotificationRuleTemplates(doCheckIn, processedItems, appliedList,
                ref notificationRuleTemplateChanged, ref notificationRuleTemplateDeleted, elementsWithAutoCreatedObjects);
            // These four helpers send whatever stayed below the limit during the loop. Each list
            // reaching them holds fewer than maxChangedItems entries, because reaching the limit
            // triggers a flush.
            SaveEnumerationSets(doCheckIn, appliedList, ref enumerationSetChanged, ref enumerationSetDeleted);
            SaveReferenceTypes(doCheckIn, appliedList, ref referenceTypeChanged, ref referenceTypeDeleted);
            SaveTables(doCheckIn, appliedList, ref tableChanged, ref tableDeleted);
            SaveTableConnections(doCheckIn, appliedList, ref tableConnectionChanged, ref tableConnectionDeleted);
            // From here on the lists may be larger than the limit; each helper splits its list
            // into server calls of at most maxChangedItems changes and maxChangedItems deletes.
            SaveAnalyses(doCheckIn, maxChangedItems, appliedList, analysisChanged, analysisDeleted);
            SaveCases(doCheckIn, maxChangedItems, appliedList, caseChanged, caseDeleted);
            SaveNotificationRules(doCheckIn, maxChangedItems, appliedList, notificationRuleChanged, notificationRuleDeleted);
            SaveElements(doCheckIn, maxChangedItems, appliedList, elementChanged, elementDeleted);
            SaveModels(doCheckIn, maxChangedItems, appliedList, modelChanged, modelDeleted);
            SaveNotifications(doCheckIn, maxChangedItems, appliedList, notificationChanged, notificationDeleted);
            SaveTransfers(doCheckIn, maxChangedItems, appliedList, transferChanged, transferDeleted);
            SaveEventFrames(doCheckIn, maxChangedItems, appliedList, eventFrameChanged, eventFrameDeleted);
            // Annotations go last, after every object they may belong to has been saved.
            SaveAnnotations(annotationChanged);
            // The full-refresh flag is returned; the paged-refresh flag was already set through
            // the out parameter.
            return dbRefreshRequired;
        }

        /// <summary>
        /// Merges one object's refresh requests into the running flags and then resets the object's
        /// own flags, so each request is reported once. A null element, such as an item that is not
        /// an AFBaseElement, changes nothing. Example: an element with DatabaseRefreshRequired true
        /// and DatabasePagedRefreshRequired false sets dbRefreshRequired to true, leaves
        /// dbPagedRefreshRequired as it was, and ends with both of its own flags false.
        /// </summary>
        private static void CheckElementDatabaseRefreshRequired(AFBaseElement element, ref bool dbRefreshRequired, ref bool dbPagedRefreshRequired)
        {
            if (element != null)
            {
                if (element.DatabaseRefreshRequired)
                {
                    dbRefreshRequired = true;
                    element.DatabaseRefreshRequired = false;
                }

                if (element.DatabasePagedRefreshRequired)
                {
                    dbPagedRefreshRequired = true;
                    element.DatabasePagedRefreshRequired = false;
                }
            }
        }

        /// <summary>
        /// Sends the queued analyses in chunks, with changes and deletes travelling together until
        /// one of them runs out. Example with maxChangedItems 100, 250 changes and 30 deletes: call
        /// one sends 100 changes and 30 deletes, call two sends 100 changes and null deletes, call
        /// three sends 50 changes and null deletes.
        /// </summary>
        private void SaveAnalyses(bool doCheckIn, int maxChangedItems, List<AFObject> appliedList,
                                        List<OSIsoft.AF.Service.dcAnalysis> changeList, List<OSIsoft.AF.Service.dcObjectIdentity> deleteList)
        {
            // When both lists are null, no server call is made.
            if (changeList != null || deleteList != null)
            {
                int changedOffset = 0;
                int deletedOffset = 0;
                int changeCount = (changeList != null) ? changeList.Count : 0;
                int deleteCount = (deleteList != null) ? deleteList.Count : 0;
                // Each pass takes at most maxChangedItems from each list. A list that has run out
                // is sent as null in the remaining calls.
                while (changeCount > 0 || deleteCount > 0)
                {
                    OSIsoft.AF.Service.dcAnalysis[] changes = null;
                    OSIsoft.AF.Service.dcObjectIdentity[] deletes = null;
                    if (changeCount > 0)
                    {
                        int countToProcess = Math.Min(changeCount, maxChangedItems);
                        changes = new OSIsoft.AF.Service.dcAnalysis[countToProcess];
                        // Copies the next slice, starting at the running offset, into a fresh
                        // array sized for this call.
                        changeList.CopyTo(changedOffset, changes, 0, countToProcess);
                        changedOffset = changedOffset + countToProcess;
                        changeCount = changeCount - countToProcess;
                    }
                    if (deleteCount > 0)
                    {
                        int countToProcess = Math.Min(deleteCount, maxChangedItems);
                        deletes = new OSIsoft.AF.Service.dcObjectIdentity[countToProcess];
                        deleteList.CopyTo(deletedOffset, deletes, 0, countToProcess);
                        deletedOffset = deletedOffset + countToProcess;
                        deleteCount = deleteCount - countToProcess;
                    }

                    if (doCheckIn)
                    {
                        // On check-in the server call comes first; UpdateAppliedList then receives
                        // the same arrays that were sent.
                        AFAnalysis.RemoteCheckInAnalysis(this, changes, deletes);
                        PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
                    }
                    else
                    {
                        // Apply-changes sends the same chunks but makes no UpdateAppliedList call.
                        AFAnalysis.RemoteApplyChangesAnalysis(this, changes, deletes);
                    }
                }
            }
        }

        /// <summary>
        /// Sends every queued analysis template in one call and then sets the caller's lists to
        /// null. The next template then starts a new list, and a later flush finds nothing to
        /// resend. Check-in also passes processedItems and the auto-created set, the set as an
        /// array or as null.
        /// </summary>
        private void SaveAnalysisTemplates(bool doCheckIn, HashSet<Guid> processedItems, List<AFObject> appliedList, HashSet<Guid> elementsWithAutoCreatedObjects,
                                                ref List<OSIsoft.AF.Service.dcAnalysisTemplate> changeList, ref List<OSIsoft.AF.Service.dcObjectIdentity> deleteList)
        {
            // Nothing is sent when neither list exists, so calling this again after a flush is
            // harmless.
            if (changeList != null || deleteList != null)
            {
                // ToArray takes a snapshot; the arrays, not the lists, are what the server calls
                // receive.
                OSIsoft.AF.Service.dcAnalysisTemplate[] changes = (changeList != null) ? changeList.ToArray() : null;
                OSIsoft.AF.Service.dcObjectIdentity[] deletes = (deleteList != null) ? deleteList.ToArray() : null;
                if (doCheckIn)
                {
                    AFAnalysisTemplate.RemoteCheckInAnalysisTemplate(this, processedItems, changes, deletes,
                                                                        (elementsWithAutoCreatedObjects != null) ? elementsWithAutoCreatedObjects.ToArray() : null);
                    PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
                }
                else
                {
                    AFAnalysisTemplate.RemoteApplyChangesAnalysisTemplate(this, true, changes, deletes);
                }
                // Clearing through ref is what keeps the final flush in the caller from sending
                // these templates twice.
                changeList = null;
                deleteList = null;
            }
        }

        /// <summary>
        /// Sends queued cases in chunks of at most maxChangedItems changes and maxChangedItems
        /// deletes per call, using the same offset loop as SaveAnalyses.
        /// </summary>
        private void SaveCases(bool doCheckIn, int maxChangedItems, List<AFObject> appliedList,
                                    List<OSIsoft.AF.Service.dcCase> changeList, List<OSIsoft.AF.Service.dcObjectIdentity> deleteList)
        {
            if (changeList != null || deleteList != null)
            {
                int changedOffset = 0;
                int deletedOffset = 0;
                int changeCount = (changeList != null) ? changeList.Count : 0;
                int deleteCount = (deleteList != null) ? deleteList.Count : 0;
                // The loop ends only when both remaining counts reach zero.
                while (changeCount > 0 || deleteCount > 0)
                {
                    OSIsoft.AF.Service.dcCase[] changes = null;
                    OSIsoft.AF.Service.dcObjectIdentity[] deletes = null;

                    if (changeCount > 0)
                    {
                        int countToProcess = Math.Min(changeCount, maxChangedItems);
                        changes = new OSIsoft.AF.Service.dcCase[countToProcess];
                        changeList.CopyTo(changedOffset, changes, 0, countToProcess);
                        changedOffset = changedOffset + countToProcess;
                        changeCount = changeCount - countToProcess;
                    }
                    if (deleteCount > 0)
                    {
                        int countToProcess = Math.Min(deleteCount, maxChangedItems);
                        deletes = new OSIsoft.AF.Service.dcObjectIdentity[countToProcess];
                        deleteList.CopyTo(deletedOffset, deletes, 0, countToProcess);
                        deletedOffset = deletedOffset + countToProcess;
                        deleteCount = deleteCount - countToProcess;
                    }

                    if (doCheckIn)
                    {
                        // The check-in call is followed by an applied-list update with the same
                        // arrays; the apply-changes branch does only its server call.
                        AFCase.RemoteCheckInCase(this, changes, deletes);
                        PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
                    }
                    else
                    {
                        AFCase.RemoteApplyChangesCase(this, changes, deletes);
                    }
                }
            }
        }

        /// <summary>
        /// Sends all queued categories of every kind in one call and then sets the caller's lists
        /// to null. This method serves both the mid-loop flush and the final flush, and the reset
        /// keeps the two from overlapping.
        /// </summary>
        private void SaveCategories(bool doCheckIn, List<AFObject> appliedList,
                                        ref List<OSIsoft.AF.Service.dcCategory> changeList, ref List<OSIsoft.AF.Service.dcObjectIdentity> deleteList)
        {
            if (changeList != null || deleteList != null)
            {
                // Either array may be null when only one kind of change was queued.
                OSIsoft.AF.Service.dcCategory[] changes = (changeList != null) ? changeList.ToArray() : null;
                OSIsoft.AF.Service.dcObjectIdentity[] deletes = (deleteList != null) ? deleteList.ToArray() : null;
                if (doCheckIn)
                {
                    // Check-in updates the applied list after the server call; apply-changes below
                    // makes only the server call.
                    AFCategory.RemoteCheckInCategory(this, changes, deletes);
                    PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
                }
                else
                {
                    AFCategory.RemoteApplyChangesCategory(this, changes, deletes);
                }
                // After these assignments the caller's next category starts a new list, so the
                // threshold count begins again from one.
                changeList = null;
                deleteList = null;
            }
        }
        #endregion Non-Public, Non-Override
    }
    #endregion AFDatabase
 }
