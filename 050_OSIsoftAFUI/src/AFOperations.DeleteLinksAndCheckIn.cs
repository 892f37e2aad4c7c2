using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;

using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// OSIsoft.AF.UI.AFOperations contains a set of static utility functions used for executing
    ///  operatations on Asset Framework objects.
    /// </summary>
    public static partial class AFOperations
    {
        /// <summary>
        /// Delete a list of child objects from a list of parents objects.
        /// Assumes that parents list is same length as childList list.
        /// </summary>
        /// <remarks>
        /// Typically used in an operation with Bulkhelper.DeleteLinks.
        /// Can only operate on a single identity type, i.e. AFElement, AFEventFrame.
        /// </remarks>
        public static bool DeleteLinks(IWin32Window window, ArrayList childList, ArrayList parents, bool prompt)
        {
            // An empty or mismatched pair of lists is rejected up front because children and
            // parents are matched by index: childList[i] belongs to parents[i].
            if ((childList == null) || (childList.Count <= 0)) return false;
            if (parents == null) return false;
            if (parents.Count != childList.Count) return false;
            // The identity of the first child decides how the whole list is handled; every other
            // item is expected to share it.
            AFIdentity id = AFHelper.GetIdentity(childList[0]);
            switch (id)
            {
                case AFIdentity.Element:
                case AFIdentity.Model:
                case AFIdentity.EventFrame:
                    {
                        bool result = false;
                        if (childList.Count > 0)
                        {
                            // A single item goes through the one-object overloads, which show
                            // their own per-item prompts.
                            if (childList.Count == 1) // If only one object being deleted.
                            {
                                // Use existing code, single method calls.
                                if ((id == AFIdentity.Element) || (id == AFIdentity.Model) )
                                {
                                    AFElement element = childList[0] as AFElement;
                                    if (element != null)
                                    {
                                        object parentObj = parents[0];
                                        if (parentObj is AFDatabase)
                                            result = AFOperations.DeleteLink(window, element, (parentObj as AFDatabase), prompt);
                                        else if (parentObj is AFElement)
                                            result = AFOperations.DeleteLink(window, element, (parentObj as AFElement), prompt);
                                        else if (parentObj is AFEventFrame)
                                            result = AFOperations.DeleteLink(window, element, (parentObj as AFEventFrame), prompt);
                                    }
                                }
                                else if (id == AFIdentity.EventFrame)
                                {
                                    AFEventFrame ef = childList[0] as AFEventFrame;
                                    if (ef != null)
                                    {
                                        object parentObj = parents[0];
                                        if (parentObj is AFDatabase)
                                        {
                                            if (ef.IsRoot)
                                            {
                                                result = AFOperations.DeleteLink(window, ef, (parentObj as AFDatabase), prompt);
                                            }
                                            else
                                            {
                                                // A non-root event frame under a database has no
                                                // removable database link, so the only way to detach
                                                // it from the database is to delete the event frame
                                                // outright.
                                                result = AFOperations.Delete(window, ef, parentObj, prompt); // in this case, delete all (i.e. delete)
                                            }
                                        }
                                        else if (parentObj is AFEventFrame)
                                            result = AFOperations.DeleteLink(window, ef, (parentObj as AFEventFrame), prompt);
                                    }
                                }

                            }
                            // Custom bulk deletes
                            else    // childList.Count > 1
                            {
                                DeleteType whichDelete = DeleteType.Default;
                                if (prompt)
                                {
                                    // Ask the user what to do, may do nothing.
                                    string name = AFHelper.GetIdentityString(AFHelper.GetPluralIdentity(id));
                                    if (name == null)
                                        name = id.ToString();
                                    // The choice of dialog depends only on the first parent and
                                    // child; the answer is then applied to every item in the list.
                                    if (AFOperations.CanDeleteObject(parents[0], childList[0]))
                                    {
                                        string message = string.Format(CultureInfo.CurrentCulture, Resources.Q_DeleteAllMethod, childList.Count, name.ToLower(CultureInfo.CurrentCulture));
                                        bool showEventFrame = false;
                                        bool showElementLimitMessage = false;
                                        AFEventFrame ef = childList[0] as AFEventFrame;
                                        if (ef != null)
                                        {
                                            showEventFrame = true;
                                            // The element-limit note is shown only when the server
                                            // version is exactly 2.10.0, not for later versions.
                                            showElementLimitMessage = AFHelper.PISystemVersionIsExact(ef.PISystem, new Version(2, 10, 0));
                                        }
                                        // The last argument is false for event frames, so the
                                        // dialog offers a different set of choices for them than
                                        // for elements and models.
                                        whichDelete = AskWhichDeleteLinkType(window, Resources.TITLE_Delete, message, true, showElementLimitMessage, !showEventFrame);
                                        if (whichDelete == DeleteType.Cancel)
                                            return false;
                                    }
                                    else
                                    {
                                        string message = string.Format(CultureInfo.CurrentCulture, Resources.Q_DeleteLinks, childList.Count, name.ToLower(CultureInfo.CurrentCulture));
                                        DialogResult result2;
                                        using (AFMessageBox messageBox = new AFMessageBox())
                                        {
                                            messageBox.ShowHelp = false;
                                            messageBox.Message = message;
                                            messageBox.Text = Resources.TITLE_DeleteLink;
                                            messageBox.SetStandardIcon(MessageBoxIcon.Question);
                                            messageBox.YesNo = true;
                                            messageBox.HelpButton = false;
                                            result2 = messageBox.ShowDialog(window);
                                        }
                                        if (result2 != DialogResult.Yes)
                                            return false;
                                    }
                                }

                                // With no prompt, whichDelete stays Default, so bulk calls always
                                // remove links and never delete objects.
                                if (whichDelete == DeleteType.DeleteAllReferences) // If this deletes all items, then
                                {                                                  // we are done.
                                    // Deleting every reference removes the children outright, so
                                    // no per-parent link removal is needed afterwards; only the
                                    // first parent is passed as context.
                                    return AFOperations.DeleteAllInternal(window, childList, parents[0], null, false);
                                }
                                else if ( whichDelete == DeleteType.PermanentlyDelete )
                                {
                                    return AFOperations.DeleteAllPermanentInternal(childList);
                                }
                                else
                                {
                                    // organize the children by parents
                                    HybridDictionary parentsList = new HybridDictionary();
                                    // Children are grouped by parent so each parent gets a single
                                    // ApplyChanges call for all of its removed links, rather than
                                    // one save per child.
                                    for (int i = 0; i < parents.Count; i++)
                                    {
                                        AFObject obje = parents[i] as AFObject;
                                        // Pairs whose parent is null or not a valid AF object are
                                        // skipped, so their children are left linked and not
                                        // reported as failures.
                                        if (AFValid(obje))
                                        {
                                            // if this parent's already in the list, add to it
                                            if (parentsList.Contains(obje))
                                            {
                                                (parentsList[obje] as ArrayList).Add(childList[i]);
                                            }
                                            else
                                            {
                                                // this is the first time for this parent,
                                                // create a new list and add to the parent list
                                                ArrayList list = new ArrayList();
                                                list.Add(childList[i]);
                                                parentsList.Add(obje, list);
                                            }
                                        }
                                    }

                                    // for each of the parents, apply the change.
                                    foreach (DictionaryEntry child in parentsList)
                                    {
                                        ArrayList childobjects = child.Value as ArrayList;
                                        AFObject afobj = child.Key as AFObject;
                                        if (childobjects != null && afobj != null)
                                        {
                                            int cnt = 0;
                                            // Links are removed without saving (applyChgs false),
                                            // then saved together below; a failure stops this
                                            // parent's loop but the links already removed are
                                            // still saved.
                                            for (int i = 0; i < childobjects.Count; i++)
                                            {
                                                if (id == AFIdentity.Element || id == AFIdentity.Model)
                                                    result = AFOperations.DeleteLinkInternal(window, childobjects[i] as AFElement, afobj, false, false);
                                                else
                                                    result = AFOperations.DeleteLinkInternal(window, childobjects[i] as AFEventFrame, afobj, false, false);

                                                if (!result)
                                                    break;
                                                cnt++;
                                            }
                                            // A parent is saved only if at least one of its links
                                            // was removed, so a failure on the first child saves
                                            // nothing for that parent.
                                            if (cnt != 0)
                                            {
                                                // apply
                                                if (afobj is AFDatabase)
                                                    (afobj as AFDatabase).ApplyChanges();
                                                else if (afobj is AFElement)
                                                    (afobj as AFElement).ApplyChanges();
                                                else if (afobj is AFEventFrame)
                                                    (afobj as AFEventFrame).ApplyChanges();
                                            }
                                        }
                                    }
                                    parentsList.Clear();
                                }
                            }
                        }
                        // The result reflects only the last child processed, so an earlier failure
                        // under another parent can still give true.
                        return result;
                    }
            }

            // Identities other than element, model or event frame are not handled and always give
            // false.
            return false;
        }
        /// <summary>
        /// Lock a list of Event Frames.
        /// </summary>
        public static bool LockEventFrames(IWin32Window window, IList eventFrames)
        {
            if ((eventFrames == null) || (eventFrames.Count <= 0))
                return false;
            // check for valid type and identity
            IAFList afList = eventFrames as IAFList;
            // A typed AF list whose item identity cannot be locked is rejected as a whole; plain
            // lists are checked item by item through the cast below.
            if (afList != null && !AFMenu.ValidLockUnlockItemIdentity(afList.ItemIdentity))
                return false;
            bool result = false;
            foreach (object eventFrame in eventFrames)
            {
                AFEventFrame newEventFrame = eventFrame as AFEventFrame;
                // Items the user has no admin rights on are skipped silently rather than failing
                // the whole call.
                if ((newEventFrame != null) && (AFHelper.HasAdmin(newEventFrame)))
                {
                    try
                    {
                        // Already locked frames are skipped, so the result is true only if at
                        // least one frame changed state.
                        if (!newEventFrame.IsLocked)
                        {
                            newEventFrame.Lock();
                            result = true;
                        }
                    }
                    catch (Exception)
                    {
                        // ignore single errors
                    }
                }
            }
            // False means nothing was locked, whether the list was empty, had no eligible frames,
            // or every lock attempt threw.
            return result;
        }

        /// <summary>
        /// Unlock a list of Event Frames.
        /// </summary>
        public static bool UnlockEventFrames(IWin32Window window, IList eventFrames)
        {
            if ((eventFrames == null) || (eventFrames.Count <= 0))
                return false;
            // check for valid type and identity
            IAFList afList = eventFrames as IAFList;
            if (afList != null && !AFMenu.ValidLockUnlockItemIdentity(afList.ItemIdentity))
                return false;
            bool result = false;
            foreach (object eventFrame in eventFrames)
            {
                AFEventFrame newEventFrame = eventFrame as AFEventFrame;
                if ((newEventFrame != null) && (AFHelper.HasAdmin(newEventFrame)))
                {
                    try
                    {
                        // Frames that are already unlocked are skipped; the result is true only if
                        // at least one unlock succeeded.
                        if (newEventFrame.IsLocked)
                        {
                            newEventFrame.Unlock();
                            result = true;
                        }
                    }
                    catch (Exception)
                    {
                        // ignore single errors
                    }
                }
            }
            return result;
        }

        #region Delete Links
        /// <summary>
        /// Delete a list of child objects from a list of parents objects.
        /// Assumes that parents list is same length as childList list.
        /// </summary>
        /// <remarks>
        /// Typically used in an operation with Bulkhelper.DeleteLinks.
        /// Can only operate on a single identity type, i.e. AFElement, AFEventFrame.
        /// </remarks>
        public static bool DeleteLinks(IWin32Window window, Array inChildObjects, Array parents, bool prompt)
        {
            if ((inChildObjects == null) || (inChildObjects.Length <= 0)) return false;
            if (parents == null) return false;
            if (parents.Length != inChildObjects.Length) return false;

            // The arrays are copied into ArrayLists so the ArrayList overload can do the work
            // unchanged.
            ArrayList childList = new ArrayList(inChildObjects);
            ArrayList parentsList = new ArrayList(parents);

            return AFOperations.DeleteLinks(window, childList, parentsList, prompt);
        }

        /// <summary>
        /// Delete a list of elements from their objects identified by parents.
        /// </summary>
        public static bool DeleteLinks(IWin32Window window, Array inElements, string inPaths, bool prompt)
        {
            if ((inElements == null) || (inElements.Length <= 0)) return false;
            if (string.IsNullOrEmpty(inPaths)) return false;

            ArrayList childList = new ArrayList(inElements);
            ArrayList parentList = new ArrayList();
            // Paths are separated by semicolons, one per element, in the same order; for example 3
            // elements need a string like "a;b;c", and any other count is rejected.
            string[] paths = inPaths.Split(";".ToCharArray());
            if (paths.Length != childList.Count)
                return false;

            // Each distinct path is resolved only once; repeated paths reuse the parent object
            // already found.
            HybridDictionary map = new HybridDictionary();
            for (int i = 0; i < childList.Count; i++)
            {
                string path = paths[i];
                if (string.IsNullOrEmpty(path))
                {
                    // An empty path gives a null parent, which the bulk delete skips.
                    parentList.Add(null);
                }
                else if (map.Contains(path))
                {
                    parentList.Add(map[path] as AFObject);
                }
                else
                {
                    object parentObj = AFHelper.GetParentFromPath(childList[i] as AFElement, path);
                    map[path] = parentObj as AFObject;
                    parentList.Add(parentObj as AFObject);
                }
            }
            map.Clear();
            return AFOperations.DeleteLinks(window, childList, parentList, prompt);
        }

        /// <summary>
        /// Delete an element link to it's parent.
        /// </summary>
        public static bool DeleteLink(IWin32Window window, AFElement element, string path, bool prompt)
        {
            if (element == null) return false;
            object parentObj = AFHelper.GetParentFromPath(element, path);
            return DeleteLinkInternal(window, element, parentObj as AFObject, prompt, true);
        }

        /// <summary>
        /// Delete an element link from it's parent element.
        /// </summary>
        public static bool DeleteLink(IWin32Window window, AFElement element, AFElement parentElement, bool prompt)
        {
            return DeleteLinkInternal(window, element, parentElement, prompt, true);
        }

        /// <summary>
        /// Delete an element link from it's parent event frame.
        /// </summary>
        public static bool DeleteLink(IWin32Window window, AFElement element, AFEventFrame parentEventFrame, bool prompt)
        {
            return DeleteLinkInternal(window, element, parentEventFrame, prompt, true);
        }

        /// <summary>
        /// Delete an element link from it's database.
        /// </summary>
        public static bool DeleteLink(IWin32Window window, AFElement element, AFDatabase database, bool prompt)
        {
            return DeleteLinkInternal(window, element, database, prompt, true);
        }


        /// <summary>
        /// Internal implmenetation of DeleteLinkInternal
        /// </summary>
        internal static bool DeleteLinkInternal(IWin32Window window, AFElement element, AFObject parentObj, bool prompt, bool applyChgs)
        {
            // An element or parent that is already deleted counts as success, since no link is
            // left to remove.
            if (AFHelper.IsDeleted(element)) return true;
            if (AFHelper.IsDeleted(parentObj)) return true;

            if ((element != null) && (parentObj != null))
            {
                DeleteType whichDelete = DeleteType.Default;
                if (prompt)
                {
                    string parentName = AFHelper.GetName(parentObj);
                    string name = (element is AFModel) ? Resources.IDENTITY_Model : Resources.IDENTITY_Element;
                    if (AFOperations.CanDeleteObject(parentObj, element))
                    {
                        // If element can be deleted we ask to remove it or delete it.
                        string message = string.Format(CultureInfo.CurrentCulture, Resources.Q_DeleteMethod, name.ToLower(CultureInfo.CurrentCulture), AFHelper.GetName(element));
                        // Elements and models get the fuller set of choices (last argument true),
                        // unlike event frames.
                        whichDelete = AskWhichDeleteLinkType(window, Resources.TITLE_Delete, message, false, false, true);
                        if (whichDelete == DeleteType.Cancel)
                            return false;
                    }
                    else
                    {
                        // otherwise, we remove it.
                        string message = string.Format(CultureInfo.CurrentCulture, Resources.Q_DeleteLink, name.ToLower(CultureInfo.CurrentCulture), AFHelper.GetName(element), parentName);
                        DialogResult result;
                        using (AFMessageBox messageBox = new AFMessageBox())
                        {
                            messageBox.ShowHelp = false;
                            messageBox.Message = message;
                            messageBox.Text = Resources.TITLE_DeleteLink;
                            messageBox.SetStandardIcon(MessageBoxIcon.Question);
                            messageBox.YesNo = true;
                            messageBox.HelpButton = false;
                            result = messageBox.ShowDialog(window);
                        }
                        if (result != DialogResult.Yes)
                            return false;
                    }
                }

                // Default, reached when there is no prompt or the user chose to remove only, falls
                // through to link removal below.
                if (whichDelete == DeleteType.DeleteAllReferences)
                {
                    // This will actually delete the element object.
                    return AFOperations.Delete(window, element, parentObj, false);
                }
                else if ( whichDelete == DeleteType.PermanentlyDelete )
                {
                    return AFOperations.DeletePermanentInternal(element);
                }
                else
                {
                    if (parentObj is AFDatabase)
                    {
                        ((parentObj as AFDatabase).Elements).Remove(element);
                        // For a database parent the element itself is saved; for an element or
                        // event frame parent the parent is saved, because that is where the
                        // removed link is held.
                        if (applyChgs)
                            element.ApplyChanges();
                    }
                    else if (parentObj is AFElement)
                    {
                        ((parentObj as AFElement).Elements).Remove(element);
                        if (applyChgs)
                            (parentObj as AFElement).ApplyChanges();
                    }
                    else if (AFHelper.IsActualEventFrame(parentObj))
                    {
                        ((parentObj as AFEventFrame).ReferencedElements).Remove(element);
                        if (applyChgs)
                            (parentObj as AFEventFrame).ApplyChanges();
                    }
                    else
                        return false;

                    // LastOperation is stamped only when a link was actually removed, not on
                    // cancel or failure.
                    LastOperation = DateTime.UtcNow;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Delete an Event Frame link from it's parent event frame.
        /// </summary>
        public static bool DeleteLink(IWin32Window window, AFEventFrame eventFrame, AFEventFrame parentEventFrame, bool prompt)
        {
            return DeleteLinkInternal(window, eventFrame, parentEventFrame, prompt, true);
        }

        /// <summary>
        /// Delete an Event Frame link from it's  parent database.
        /// </summary>
        public static bool DeleteLink(IWin32Window window, AFEventFrame eventFrame, AFDatabase database, bool prompt)
        {
            return DeleteLinkInternal(window, eventFrame, database, prompt, true);
        }

        /// <summary>
        /// Delete an Event Frame link from it's parent object idendified by path.
        /// </summary>
        public static bool DeleteLink(IWin32Window window, AFEventFrame eventFrame, string path, bool prompt)
        {
            if (eventFrame == null) return false;
            object parentObj = AFHelper.GetParentFromPath(eventFrame, path);
            return DeleteLinkInternal(window, eventFrame, parentObj as AFObject, prompt, true);
        }

        /// <summary>
        /// Delete an Event Frame link from it's parent Event Frame.
        /// </summary>
        public static bool DeleteLink(IWin32Window window, AFEventFrame eventFrame, AFEventFrames eventFrames, bool prompt)
        {
            return DeleteLinkInternal(window, eventFrame, eventFrames, prompt, true);
        }

        /// <summary>
        /// Internal implementation of DeleteLink
        /// </summary>
        internal static bool DeleteLinkInternal(IWin32Window window, AFEventFrame eventFrame, object parentObj, bool prompt, bool applyChgs)
        {
            // An event frame or parent that is already deleted counts as success, as nothing is
            // left to unlink.
            if (AFHelper.IsDeleted(eventFrame)) return true;
            if (AFHelper.IsDeleted(parentObj)) return true;

            if ((eventFrame != null) && (parentObj != null))
            {
                DeleteType whichDelete = DeleteType.Default;
                if (prompt)
                {
                    string parentName = AFHelper.GetName(parentObj);
                    // An unnamed collection parent gets a default display name so the prompt does
                    // not show a blank.
                    if (string.IsNullOrEmpty(parentName) && parentObj is IList)
                        parentName = Resources.FMT_DefaultCollectionName;

                    if (AFOperations.CanDeleteObject(parentObj, eventFrame))
                    {
                        // If the event frame can be deleted, we ask to remove it or delete it.
                        string message = string.Format(CultureInfo.CurrentCulture, Resources.Q_DeleteMethod, Resources.IDENTITY_EventFrame.ToLower(CultureInfo.CurrentCulture), AFHelper.GetName(eventFrame));
                        bool showElementLimitMessage = AFHelper.PISystemVersionIsExact(eventFrame.PISystem, new Version(2, 10, 0));

                        whichDelete = AskWhichDeleteLinkType(window, Resources.TITLE_Delete, message, false, showElementLimitMessage, false);
                        if (whichDelete == DeleteType.Cancel)
                            return false;
                    }
                    else
                    {
                        // otherwise, we remove it.
                        string message = string.Format(CultureInfo.CurrentCulture, Resources.Q_DeleteLink, Resources.IDENTITY_EventFrame.ToLower(CultureInfo.CurrentCulture), AFHelper.GetName(eventFrame), parentName);
                        DialogResult result;
                        using (AFMessageBox messageBox = new AFMessageBox())
                        {
                            messageBox.ShowHelp = false;
                            messageBox.Message = message;
                            messageBox.Text = Resources.TITLE_DeleteLink;
                            messageBox.SetStandardIcon(MessageBoxIcon.Question);
                            messageBox.YesNo = true;
                            messageBox.HelpButton = false;
                            result = messageBox.ShowDialog(window);
                        }
                        if (result != DialogResult.Yes)
                            return false;
                    }
                }

                if (whichDelete == DeleteType.DeleteAllReferences)
                {
                    // This will actually delete the event frame object.
                    return AFOperations.Delete(window, eventFrame, parentObj, false);
                }
                else if ( whichDelete == DeleteType.PermanentlyDelete )
                {
                    return AFOperations.DeletePermanentInternal(eventFrame);
                }
                else
                {
                    if (parentObj is AFDatabase)
                    {
                        // A root frame loses only its root flag; a non-root frame with no parents
                        // would be orphaned and is deleted instead.
                        if (eventFrame.IsRoot)
                            eventFrame.IsRoot = false;
                        else if (eventFrame.Parents.Count == 0)
                            eventFrame.Delete();

                        // In every branch the event frame, not the parent, is saved, because the
                        // link change is recorded on it.
                        if (applyChgs)
                            (eventFrame as AFEventFrame).ApplyChanges();
                    }
                    else if (AFHelper.IsActualEventFrame(parentObj))
                    {
                        (parentObj as AFEventFrame).EventFrames.Remove(eventFrame);

                        if (applyChgs)
                            (eventFrame as AFEventFrame).ApplyChanges();
                    }
                    else if (parentObj is AFEventFrames)
                    {
                        (parentObj as AFEventFrames).Remove(eventFrame);

                        if (applyChgs)
                            (eventFrame as AFEventFrame).ApplyChanges();
                    }
                    else
                        return false;

                    LastOperation = DateTime.UtcNow;
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Apply Changes
        private static void ApplyListChanges(IWin32Window window, IList list)
        {
            // The deleted-list check comes before the null check and is expected to give false for
            // a null list.
            if (AFHelper.IsAFListAndIsDeleted(list)) return;

            if (list == null) return;

            bool apply = true;
            PISystem piSys = AFHelper.GetPISystem(list);
            // Call the global apply changes if we can.
            if (piSys != null)
            {
                // When the list is already typed as transactable items it is saved whole;
                // otherwise only the dirty transactable items are gathered, and nothing is sent if
                // none are dirty.
                IList<IAFTransactable> transactableObjs = list as IList<IAFTransactable>;
                if (transactableObjs != null)
                {
                    piSys.ApplyChanges(transactableObjs);
                }
                else
                {
                    List<IAFTransactable> items = new List<IAFTransactable>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        IAFTransactable transactableObj = list[i] as IAFTransactable;
                        if (transactableObj != null && transactableObj.IsDirty)
                            items.Add(transactableObj);
                    }
                    if (items.Count > 0)
                        piSys.ApplyChanges(items);
                }
                // With a PI system, the bulk save replaces per-item saves, so the loop below runs
                // only when no system can be found.
                apply = false;

            }
            if (apply)
            {
                // call apply changes on all the objects of the list.
                for (int i = 0; i < list.Count; i++)
                    ApplyChanges(window, list[i]);
            }
        }

        private static void CheckInListChanges(IList list)
        {
            if (AFHelper.IsAFListAndIsDeleted(list)) return;

            if (list == null) return;

            bool checkin = true;
            PISystem piSys = AFHelper.GetPISystem(list);
            // Call the global check in if we can.
            if (piSys != null)
            {
                IList<IAFTransactable> transactableObjs = list as IList<IAFTransactable>;
                if (transactableObjs != null)
                {
                    piSys.CheckIn(transactableObjs);
                }
                else
                {
                    List<IAFTransactable> items = new List<IAFTransactable>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        IAFTransactable transactableObj = list[i] as IAFTransactable;
                        // Only items checked out to the current user are checked in; items that
                        // are not checked out, or are checked out to others, are left out.
                        if (transactableObj != null && transactableObj.CheckOutInfo != null && transactableObj.CheckOutInfo.IsCheckedOutToMe )
                            items.Add(transactableObj);
                    }
                    if (items.Count > 0)
                        piSys.CheckIn(items);
                }
                checkin = false;
            }
            if (checkin)
            {
                // call check in on all the objects of the list.
                for (int i = 0; i < list.Count; i++)
                    CheckIn(list[i]);
            }
        }

        /// <summary>
        /// Attempts to ApplyChanges on an AFObject.
        /// </summary>
        /// <param name="afobject">The AF object</param>
        public static void ApplyChanges(object afobject)
        {
            ApplyChanges(null, afobject);
        }

        /// <summary>
        /// Attempts to ApplyChanges on an AFObject.
        /// </summary>
        /// <param name="afobject">An AF object or list of AF objects</param>
        /// <param name="window">The parent window used for prompts (if any)</param>
        public static void ApplyChanges(IWin32Window window, object afobject)
        {
            // If this is a collection that is a paged stream of elements, then we should take the enclosing database/element/eventframe
            //     and do apply changes across that object. By default, the apply changes to the paged stream would only apply to that that stream
            //     meaning there is a chance to lose information (for example, if the model was changed and model propagation applied to that model
            //     would propagate to the descendents fetched which are only a handle to the rest of the descendents!). It is generally easier to
            //     select the root object (element/database/eventframe) then to do the apply changes.
            AFElements elements = afobject as AFElements;
            // A paged element collection holds only some of its items, so the save is redirected
            // to its owning element or database to avoid committing a partial view.
            if (elements != null && AFHelper.PagedCollection(elements))
            {
                // A collection with no parent element falls back to its database; if neither
                // exists, the collection is handled like an ordinary list below.
                AFObject parentObj = elements.Parent != null ? (AFObject)elements.Parent : elements.Database;
                if (parentObj != null)
                {
                    AFOperations.ApplyChanges(window, parentObj); //Call ApplyChanges again passing the parent object of this paged stream.
                    return; //Bail out - we did the apply using the parent of this element stream.
                }
            }

            IList list = afobject as IList;
            // AF objects that also implement IList are excluded so they are saved as single
            // objects, not item by item.
            if (list != null && !AFHelper.IsAFListAndIsDeleted(list) && !(afobject is AFObject))
            {
                AFOperations.ApplyListChanges(window, list);
                return;
            }

            IAFTransactable transactableObj = AFHelper.GetTransactableObject(afobject as AFObject);
            if (transactableObj != null)
            {
                bool isDirty = false;
                try
                {
                    // A deleted object throws here; the error is swallowed and the object is
                    // treated as clean so nothing is saved.
                    isDirty = AFHelper.IsDirty(transactableObj); // the object may have been deleted in which case this will throw
                }
                catch
                { }
                if (isDirty)
                    transactableObj.ApplyChanges();
            }
            else if (afobject is AFDatabase)
            {
                AFDatabase db = afobject as AFDatabase;
                if (db.IsDirty)
                    db.ApplyChanges();
            }
            else if (afobject is AFCollective)
            {
                AFCollective collective = afobject as AFCollective;
                AFProgressStatus errorStatus = default(AFProgressStatus);
                // The error status is not read afterwards, so collective failures are left to the
                // dialog to report.
                ShowApplyCollectiveDialog(window, collective, ref errorStatus);
            }
            // LastOperation is updated even when nothing was dirty or the type was not recognised.
            LastOperation = DateTime.UtcNow;
        }

        #endregion

        #region CheckIn

        /// <summary>
        /// Attempts to CheckIn both databases and connected PISystem objects on an AFObject.
        /// </summary>
        /// <param name="afobject">The AF object. Accepts types AFDatabase, AFDatabases, PISystem, PISystems, and also any object containing these types</param>
        public static void CheckIn(object afobject)
        {
            CheckIn(null, afobject);
        }

        /// <summary>
        /// Attempts to CheckIn both databases and connected PISystem objects on an AFObject.
        /// </summary>
        /// <param name="window">The parent window used for prompts (if any)</param>
        /// <param name="afobject">The AF object. Accepts types AFDatabase, AFDatabases, PISystem, PISystems, and also any object containing these types</param>
        public static bool CheckIn(IWin32Window window, object afobject)
        {
            bool result = true;
            IList list = afobject as IList;
            // A non-AF list is checked in item by item, or as a bulk call when its PI system can
            // be found; the result is always true.
            if (list != null && !AFHelper.IsAFListAndIsDeleted(list) && !(afobject is AFObject))
            {
                AFOperations.CheckInListChanges(list);
                return result;
            }

            IAFTransactable transactableObj = afobject as IAFTransactable;
            if (transactableObj != null)
            {
                // A transactable object is checked in only when it is checked out to the current
                // user; otherwise the call succeeds without doing anything.
                if (transactableObj.CheckOutInfo != null && transactableObj.CheckOutInfo.IsCheckedOutToMe)
                    transactableObj.CheckIn();
                LastOperation = DateTime.UtcNow;
                return result;
            }

            // Check if AFDatabase
            AFDatabase db = afobject as AFDatabase;
            if (db != null)
            {
                bool itemsPresent = false;
                return AFOperations.CheckInDatabase(window, db, false, ref itemsPresent);
            }

            AFDatabases dbs = afobject as AFDatabases;
            if (dbs != null)
            {
                // Databases in a collection are checked in directly, with no dialog and no check
                // for checked-out items.
                foreach (AFDatabase database in dbs)
                    database.CheckIn();
                return result;
            }

            PISystem piSys = afobject as PISystem;
            if (piSys != null)
            {
                bool itemsPresent = false;
                return AFOperations.CheckInPISystem(window, piSys, ref itemsPresent);
            }


            PISystems piSystemsList = afobject as PISystems;
            if (piSystemsList != null)
            {
                foreach (PISystem pisystem in piSystemsList)
                {
                    // Disconnected systems are skipped because checking in needs the server.
                    if (pisystem != null && pisystem.ConnectionInfo.IsConnected)
                    {
                        // There is no point in calling CheckInPISystem because it
                        // checks for HasItemsCheckedOutToMe and checking-in databases does the same thing.
                        CheckIn(window, pisystem);
                        CheckIn(window, pisystem.Databases);
                    }
                }
                LastOperation = DateTime.UtcNow;
                return result;
            }
            return result;
        }

        /// <summary>
        /// Attempts to CheckIn connected PISystem objects on PISystem.
        /// </summary>
        /// <param name="window">The parent window used for prompts (if any)</param>
        /// <param name="system">The PISystem</param>
        /// <param name="hasItemsCheckedOutToMe">True if there are items checked out to the current user</param>
        public static bool CheckInPISystem(IWin32Window window, PISystem system, ref bool hasItemsCheckedOutToMe)
        {
            if (system == null)
                return false;
            // The ref flag reports the state before the call; it is cleared only after a check-in
            // was actually made.
            hasItemsCheckedOutToMe = system.HasItemsCheckedOutToMe;
            if (!hasItemsCheckedOutToMe)
                return true;

            system.CheckIn();
            hasItemsCheckedOutToMe = false;
            LastOperation = DateTime.UtcNow;
            return true;
        }

        /// <summary>
        /// Checks in a database
        /// </summary>
        /// <param name="window">The parent window used for prompts (if any)</param>
        /// <param name="database">The database to check-in</param>
        /// <param name="includePISystemObjects">If includePISystemObjects set to True the CheckIn dialog will list the PI AF Settings and PI Data archives as well</param>
        /// <param name="hasItemsCheckedOutToMe">If hasItemsCheckedOutToMe is set to False then this method will not prompt to check-in db</param>
        public static bool CheckInDatabase(IWin32Window window, AFDatabase database, bool includePISystemObjects, ref bool hasItemsCheckedOutToMe)
        {
            if (database == null)
                return false;

            hasItemsCheckedOutToMe = database.HasItemsCheckedOutToMe;
            // PI system items are considered only when requested, so a database with nothing
            // checked out can still go on to check in system objects.
            bool isCheckedOutToMe = includePISystemObjects && database.PISystem.HasItemsCheckedOutToMe;

            if (!hasItemsCheckedOutToMe && !isCheckedOutToMe)
                return true;

            // With the dialog turned off, everything found is checked in at once without asking.
            if (!ShowTheCheckInDialog)
            {
                database.CheckIn();
                if (isCheckedOutToMe)
                    database.PISystem.CheckIn();
                hasItemsCheckedOutToMe = false;
                LastOperation = DateTime.UtcNow;
                return true;
            }

            // The flag is saved before the dialog so it can be put back if the user cancels; only
            // OK clears it.
            bool hasItems = hasItemsCheckedOutToMe;

            DialogResult result = ShowCheckInDialog(window, database, includePISystemObjects);
            LastOperation = DateTime.UtcNow;

            bool hasResult = result == DialogResult.OK;

            if (!hasResult)
            {
                hasItemsCheckedOutToMe = hasItems;
                return hasResult;
            }
            hasItemsCheckedOutToMe = false;
            return hasResult;
        }
        #endregion
    }
}
