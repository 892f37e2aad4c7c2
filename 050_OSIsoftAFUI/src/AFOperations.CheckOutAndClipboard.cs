using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using DataFormats = System.Windows.Forms.DataFormats;
using DataObject = System.Windows.Forms.DataObject;
using MessageBox = System.Windows.Forms.MessageBox;
using Cursor = System.Windows.Forms.Cursor;
using Clipboard = System.Windows.Forms.Clipboard;
using MenuStrip = System.Windows.Forms.MenuStrip;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Provides utility methods for AF common operations.
    /// </summary>
    public static partial class AFOperations
    {
        /// <summary>
        /// This method is intended to be called in response to the check out command.
        /// </summary>
        /// <param name="afobject">
        /// The object to check out.
        /// </param>
        public static void CheckOut(object afobject)
        {
            // A list is handled item by item unless it is a deleted AF list or is itself an
            // AFObject; an AFObject that also implements IList must be checked out as a single
            // object, not by recursing into its items.
            if (afobject is IList && !AFHelper.IsAFListAndIsDeleted((IList)afobject) && !(afobject is AFObject))
            {
                IAFList check = afobject as IAFList;
                // Batching needs an IAFList with at least two items. A single item, a plain IList
                // or an unlisted identity falls through to the per-item loop below.
                if ((check != null) && ((IList)afobject).Count > 1)
                {
                    // The cast assumes every item is an AFObject; a list holding anything else
                    // throws here when enumerated.
                    IEnumerable<AFObject> enumerableAfObjects = ((IList)afobject).Cast<AFObject>();
                    // The list's own PISystem is preferred; the first item's system is the
                    // fallback, which is safe because Count is above one here.
                    PISystem system = check.PISystem ?? enumerableAfObjects.First().PISystem;
                    List<Guid> ids = enumerableAfObjects.Select(o => o.ID).ToList();
                    // Each case returns right after its batch call, so the per-item loop below
                    // runs only for identities without a bulk check-out method.
                    switch (check.ItemIdentity)
                    {
                        // Check out multiple objects with a single call
                        case AFIdentity.Analysis:
                            AFAnalysis.CheckOutAnalyses(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.AnalysisTemplate:
                            AFAnalysisTemplate.CheckOutAnalysisTemplates(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.Case:
                            AFCase.CheckOutCases(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        // All category kinds share one bulk method, since each is an AFCategory
                        // whatever collection it belongs to.
                        case AFIdentity.CategoryAttribute:
                        case AFIdentity.AFDatabaseCategory:
                        case AFIdentity.CategoryElement:
                        case AFIdentity.EventFrameCategory:
                        case AFIdentity.TransferCategory:
                        case AFIdentity.ElementTemplateCategory:
                            AFCategory.CheckOutCategories(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.Contact:
                            AFContact.CheckOutContacts(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.Element:
                            AFElement.CheckOutElements(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.ElementTemplate:
                            AFElementTemplate.CheckOutElementTemplates(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.EnumerationSet:
                            AFEnumerationSet.CheckOutEnumerationSets(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.EventFrame:
                            AFEventFrame.CheckOutEventFrames(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.NotificationContactTemplate:
                            AFNotificationContactTemplate.CheckOutNotificationContactTemplates(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.NotificationRule:
                            AFNotificationRule.CheckOutNotificationRules(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.NotificationRuleTemplate:
                            AFNotificationRuleTemplate.CheckOutNotificationRuleTemplates(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.ReferenceType:
                            AFReferenceType.CheckOutReferenceTypes(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.SecurityIdentity:
                            AFSecurityIdentity.CheckOutSecurityIdentities(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.SecurityMapping:
                            AFSecurityMapping.CheckOutSecurityMappings(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.Table:
                            AFTable.CheckOutTables(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.TableConnection:
                            AFTableConnection.CheckOutTableConnections(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                        case AFIdentity.Transfer:
                            AFTransfer.CheckOutTransfers(system, ids);
                            LastOperation = DateTime.UtcNow;
                            return;
                    }
                }
                // Fallback path: each item is checked out on its own by recursion, so nested lists
                // are flattened and each item sets LastOperation itself.
                foreach (object item in ((IList)afobject))
                {
                    CheckOut(item);
                }
            }
            else if (afobject is IAFTransactable)
            {
                ((IAFTransactable)afobject).CheckOut();
                LastOperation = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// This method is intended to be called in response to the undo check out command.
        /// </summary>
        /// <param name="window">
        /// The <see cref="IWin32Window"/> that should be the owner window when undo check out
        /// prompts for confirmation.
        /// </param>
        /// <param name="afobject">
        /// The object to undo the last check out.
        /// </param>
        /// <param name="prompt">
        /// A value indicating whether the user should be prompted for confirmation
        /// before the object is actually undone.
        /// </param>
        public static void UndoCheckOut(IWin32Window window, object afobject, bool prompt)
        {
            // Same as UndoCheckOutWithStatus with the status dropped.
            UndoCheckOutWithStatus(window, afobject, prompt);
        }

        /// <summary>
        /// This method is intended to be called in response to the undo check out command.
        /// </summary>
        /// <param name="window">
        /// The <see cref="IWin32Window"/> that should be the owner window when undo check out
        /// prompts for confirmation.
        /// </param>
        /// <param name="afobject">
        /// The object to undo the last check out.
        /// </param>
        /// <param name="prompt">
        /// A value indicating whether the user should be prompted for confirmation
        /// before the object is actually undone.
        /// </param>
        public static bool UndoCheckOutWithStatus(IWin32Window window, object afobject, bool prompt)
        {
            // Starts true, and only the database and PISystem branches return anything else. List
            // items and single objects always report true whatever happened.
            bool hasItemsCheckedOutToMe = true;

            // Recursive results for list items are ignored, so one item declining the prompt does
            // not stop the rest.
            if (afobject is IList && !AFHelper.IsAFListAndIsDeleted((IList)afobject) && !(afobject is AFObject))
            {
                for (int i = 0; i < ((IList)afobject).Count; i++)
                {
                    UndoCheckOutWithStatus(window, ((IList)afobject)[i], prompt);
                }
            }
            else if (afobject is IAFTransactable && ((IAFTransactable)afobject).CheckOutInfo != null)
            {
                // Objects checked out to the current user are undone quietly. Another user's
                // check-out is forced only when the caller holds undo-check-out admin rights.
                if (((IAFTransactable)afobject).CheckOutInfo.IsCheckedOutToMe)
                {
                    ((IAFTransactable)afobject).UndoCheckOut(false);
                }
                else if (((IAFTransactable)afobject).CheckOutInfo != null && AFHelper.HasUndoCheckOutAdmin(afobject))
                {
                    // Defaults to Yes, so with prompt false an admin forces the undo without
                    // asking.
                    DialogResult result = DialogResult.Yes;
                    if (prompt)
                    {
                        // The message names the current holder, the check-out time in local time
                        // and the machine, then asks about forcing the undo.
                        result = MessageBox.Show(window, string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_AlreadyCheckedOut,
                            ((IAFTransactable)afobject).CheckOutInfo.UserName, ((IAFTransactable)afobject).CheckOutInfo.CheckOutTime.LocalTime, ((IAFTransactable)afobject).CheckOutInfo.MachineName) + "\r\n" +
                            string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_ForceUndoCheckOut, AFHelper.GetName(afobject)), Properties.Resources.TITLE_UndoCheckOut,
                            MessageBoxButtons.YesNo);
                    }
                    if (result == DialogResult.Yes)
                    {
                        ((IAFTransactable)afobject).UndoCheckOut(true);
                    }
                }
                // Set even when nothing was undone, such as when the admin answered No or had no
                // rights.
                LastOperation = DateTime.UtcNow;
            }
            else if (afobject is AFDatabase)
            {
                // The local flag is a throwaway ref target; the caller of this overload cannot see
                // it.
                bool hasItemsCheckedOut = false;
                return UndoDatabaseCheckOut(window, afobject as AFDatabase, prompt, false, ref hasItemsCheckedOut);
            }
            else if (afobject is PISystem)
            {
                bool hasItemsCheckedOut = false;
                return UndoPISystemCheckOut(window, afobject as PISystem, prompt, ref hasItemsCheckedOut);
            }
            return hasItemsCheckedOutToMe;
        }

        /// <summary>
        /// Undoes the last check out of a <see cref="PISystem"/>.
        /// </summary>
        /// <param name="window">
        /// The <see cref="IWin32Window"/> that should be the owner window when undo check out
        /// prompts for confirmation.
        /// </param>
        /// <param name="system">
        /// The <see cref="PISystem"/> to undo the last check out.
        /// </param>
        /// <param name="prompt">
        /// A value indicating whether the user should be prompted for confirmation
        /// before the object is actually undone.
        /// </param>
        /// <param name="hasItemsCheckedOutToMe">
        /// A value indicating whether the PISystem had objects in the system collection
        /// that are still checked out to the user.
        /// </param>
        public static bool UndoPISystemCheckOut(IWin32Window window, PISystem system, bool prompt, ref bool hasItemsCheckedOutToMe)
        {
            // A null system reports failure, unlike an empty one, which reports success below.
            if (system == null)
            {
                return false;
            }
            hasItemsCheckedOutToMe = system.HasItemsCheckedOutToMe;
            bool hasItemsCheckedOut = system.HasItemsCheckedOut;

            // There is nothing to do when nothing is checked out to me and either nothing is
            // checked out at all or no prompt was asked for. Without a prompt, other users'
            // check-outs are never forced here.
            if (!hasItemsCheckedOutToMe && (!hasItemsCheckedOut || !prompt))
            {
                return true;
            }
            bool forceUndoOfOthersItems = false;

            // A PISystem always converts to IAFSecurable, so the null test cannot pass for a
            // non-null system. The admin check decides whether the force prompt appears.
            IAFSecurable securable = system;
            if (!hasItemsCheckedOutToMe && hasItemsCheckedOut && ((securable == null) || securable.Security.HasAdmin))
            {
                // Yes forces undo of other users' items, No undoes without force, and Cancel
                // aborts. This prompt is shown even though prompt may be false.
                DialogResult dResult = MessageBox.Show(window, string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_ForceUndoCheckOut,
                    system.Name), Properties.Resources.TITLE_UndoCheckOut, MessageBoxButtons.YesNoCancel);
                if (dResult == DialogResult.Yes)
                {
                    forceUndoOfOthersItems = true;
                }
                else if (dResult == DialogResult.Cancel)
                {
                    return false;
                }
            }
            else if (hasItemsCheckedOutToMe && prompt && MessageBox.Show(window, string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_UndoCheckOut,
                system.Name), Properties.Resources.TITLE_UndoCheckOut, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return false;
            }
            // Reached with force false also when a non-admin sees only other users' items; the SDK
            // call then has none of my items to undo.
            system.UndoCheckOut(forceUndoOfOthersItems);
            // The out flag is cleared only after a successful undo. Early false returns leave it
            // as read from the system.
            hasItemsCheckedOutToMe = false;
            LastOperation = DateTime.UtcNow;
            return true;
        }

        /// <summary>
        /// The undo check out dialog to used is dependent on how the OnlyShowUndoCheckoutDialogIfShiftPressed property
        /// is set.
        /// </summary>
        public static bool ShowTheUndoCheckOutDialog => !OnlyShowUndoCheckoutDialogIfShiftPressed || DrawingHelper.ShiftPressed;

        /// <summary>
        /// The check in dialog to use is dependent on how the OnlyShowCheckInDialogIfShiftPressed property
        /// is set. Normally the CheckInDialog should be shown.
        /// </summary>
        public static bool ShowTheCheckInDialog => !OnlyShowCheckInDialogIfShiftPressed || DrawingHelper.ShiftPressed;

        /// <summary>
        /// Undoes the last check out of a <see cref="AFDatabase"/>.
        /// </summary>
        /// <param name="window">
        /// The <see cref="IWin32Window"/> that should be the owner window when undo check out
        /// prompts for confirmation.
        /// </param>
        /// <param name="database">
        /// The database to undo the last check out.
        /// </param>
        /// <param name="prompt">
        /// A value indicating whether the user should be prompted for confirmation
        /// before the object is actually undone.
        /// </param>
        public static bool UndoDatabaseCheckOut(IWin32Window window, AFDatabase database, bool prompt, bool includePISystemObjects, ref bool hasItemsCheckedOutToMe)
        {
            if (database == null)
            {
                return false;
            }
            hasItemsCheckedOutToMe = database.HasItemsCheckedOutToMe;
            // With includePISystemObjects, check-outs held on the owning PISystem also count.
            // hasElementsCheckedOutToMe means system-level items checked out to me, not elements.
            bool hasItemsCheckedOut = database.HasItemsCheckedOut || (includePISystemObjects && database.PISystem.HasItemsCheckedOut);
            bool hasElementsCheckedOutToMe = (includePISystemObjects && database.PISystem.HasItemsCheckedOutToMe);
            // Returns success with no prompt when the database, and optionally its system, has
            // nothing checked out.
            if (!hasItemsCheckedOutToMe && !hasItemsCheckedOut && !hasElementsCheckedOutToMe)
            {
                return true;
            }

            // The dialog path lets the user choose items. Its result alone decides success, and
            // the force/prompt logic below is skipped.
            if (ShowTheUndoCheckOutDialog)
            {
                // Keeps the entry value so that a cancelled dialog can restore the ref flag.
                var hItemsCheckedOutToMe = hasItemsCheckedOutToMe;
                DialogResult result = ShowUndoCheckOutDialog(window, database, includePISystemObjects);
                LastOperation = DateTime.UtcNow;
                bool success = (result == DialogResult.OK);
                if (!success)
                {
                    hasItemsCheckedOutToMe = hItemsCheckedOutToMe;
                    return success;
                }
                hasItemsCheckedOutToMe = false;
                return success;
            }
            else
            {
                bool forceUndoOfOthersItems = false;

                IAFSecurable securable = database;
                // As for PISystem, the null test cannot pass for a non-null database, so the admin
                // right gates the force prompt. Here my items are only those in the database, so
                // system-level items checked out to me still lead to the force prompt.
                if (!hasItemsCheckedOutToMe && hasItemsCheckedOut && ((securable == null) || securable.Security.HasAdmin))
                {
                    DialogResult dResult = MessageBox.Show(window, string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_ForceUndoCheckOut,
                        database.Name), Properties.Resources.TITLE_UndoCheckOut, MessageBoxButtons.YesNoCancel);
                    if (dResult == DialogResult.Yes)
                    {
                        forceUndoOfOthersItems = true;
                    }
                    else if (dResult == DialogResult.Cancel)
                    {
                        return false;
                    }
                }
                else if (hasItemsCheckedOutToMe && prompt && MessageBox.Show(window, string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_UndoCheckOut,
                    database.Name), Properties.Resources.TITLE_UndoCheckOut, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return false;
                }

                database.UndoCheckOut(forceUndoOfOthersItems);
                if (hasElementsCheckedOutToMe)
                {
                    database.PISystem.UndoCheckOut(forceUndoOfOthersItems);
                }
            }
            // Reached only from the non-dialog path; the dialog path has already returned.
            hasItemsCheckedOutToMe = false;
            LastOperation = DateTime.UtcNow;
            return true;
        }

        /// <summary>
        /// This method is intended to be called in response to the create new version command.
        /// </summary>
        /// <param name="window">
        /// The <see cref="IWin32Window"/> that should be the owner window when the new version
        /// dialog is shown.
        /// </param>
        /// <param name="afobject">
        /// The object to create a new version.
        /// </param>
        public static IAFVersionable CreateVersion(IWin32Window window, object afobject)
        {
            // Stays null when the object has no version, the dialog is cancelled or an error
            // occurs.
            IAFVersionable newVersion = null;

            try
            {
                // Accepts either an AFVersion itself or an object whose version AFHelper can
                // resolve.
                AFVersion version = afobject as AFVersion;
                if (version == null)
                {
                    version = AFHelper.GetVersion(afobject);
                }
                if (version != null)
                {
                    // The owner's query date is captured before the dialog so the new version can
                    // be compared against the time the user was viewing.
                    AFTime oldQueryDate = version.Owner.QueryDate;
                    CreateVersionDialog dialog = null;
                    // The wait cursor stays set while the dialog is built and shown; finally
                    // restores the previous cursor even if the dialog throws.
                    Cursor oldCuror = Cursor.Current;
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        dialog = new CreateVersionDialog(version);
                        if (dialog.ShowDialog(window) == DialogResult.OK)
                        {
                            newVersion = dialog.NewVersion;
                            if (newVersion != null)
                            {
                                // The properties are shown only when the new version would not be
                                // current at the old query date: either it starts after that date,
                                // or a later version already starts on or before it. For example,
                                // with a query date of 1 June, a version effective 1 July
                                // qualifies.
                                if (newVersion.Version.EffectiveDate > oldQueryDate || (newVersion.Version.NextVersion() != null &&
                                    newVersion.Version.NextVersion().EffectiveDate <= oldQueryDate))
                                {
                                    if (ShowProperties(window, newVersion, null /*context*/, null /*attributePath*/, null /*pages*/, false /*pagesOnly*/, AFIdentity.None /*startIdentity*/)
                                    == System.Windows.Forms.DialogResult.Cancel)
                                    {
                                        // Cancelling the properties dialog deletes the version
                                        // just created, so it is never left behind unedited.
                                        newVersion.Version.Delete();
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (dialog != null)
                        {
                            dialog.Dispose();
                        }
                        Cursor.Current = oldCuror;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported to the user and not rethrown; the method then returns null,
                // or the version if it was already created.
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            // Always stamped, including after a cancel or an error.
            LastOperation = DateTime.UtcNow;
            return newVersion;
        }

        /// <summary>
        /// This method is intended to be called in response to the copy command.
        /// </summary>
        /// <param name="afobject">
        /// The object to copy to the clipboard.
        /// </param>
        public static void CopyToClipboard(object afobject)
        {
            ClipboardHelper.SetClipboardFormats(afobject);
        }

        /// <summary>
        /// This method is intended to be called in response to the paste clipboard.
        /// </summary>
        /// <param name="window">
        /// The <see cref="IWin32Window"/> that should be the owner window if while pasting the
        /// clipboard contents the user is prompted to take some action.
        /// </param>
        /// <param name="afobject">
        /// The object to paste the clipboard contents onto.
        /// </param>
        public static bool PasteFromClipboard(IWin32Window window, object afobject)
        {
            bool bHandled = false;
            try
            {
                // Only AF-formatted clipboard contents are pasted; other data returns false
                // without stamping any error.
                if (ClipboardHelper.IsAFObjectOnClipboard)
                {
                    // The link modifier is read before the clipboard object is fetched, so the
                    // user's key state at the time of the command decides copy or reference.
                    bool bLinkModifier = ClipboardHelper.LinkModifierIsOn();
                    ClipboardExportHeader header;
                    object clipboardObject = ClipboardHelper.GetClipboardObject(out header);
                    // Both the object and its header are needed; the header's identity drives how
                    // the paste is interpreted.
                    if (clipboardObject != null && header != null)
                    {
                        bHandled = PasteClipboardContents(window, afobject, clipboardObject, header.AFIdentity, bLinkModifier);
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);

            }
            LastOperation = DateTime.UtcNow;
            return bHandled;
        }

        /// <summary>
        /// Paste the contents of the clipboard onto a target object
        /// </summary>
        /// <param name="window">
        /// The window that should be the owner window while pasting
        /// </param>
        /// <param name="target">
        /// The target object to paste the contents onto
        /// </param>
        /// <param name="clipboardObject">
        /// The AF object represented on the clipboard
        /// </param>
        /// <param name="clipboardIdentity">
        /// The AF identity for how the object on the clipboard should be handled while being pasted
        /// as in attached, included or copied.
        /// </param>
        /// <param name="bLinkModifer">
        /// Whether the paste is being done as an attachment (reference) of the object
        /// </param>
        public static bool PasteClipboardContents(IWin32Window window, object target, object clipboardObject, AFIdentity clipboardIdentity, bool bLinkModifer)
        {
            // Null clipboard contents cannot be pasted.
            if (clipboardObject == null)
            {
                return false;
            }
            // A linked (reference) paste of elements or models is not done here, so it returns
            // false. Layers are the exception and always take the copy path below.
            if ((!bLinkModifer) || (clipboardIdentity != AFIdentity.Element && clipboardIdentity != AFIdentity.Model) || target is AFLayer)
            {
                // Get the object to paste to
                target = ClipboardHelper.GetPasteTarget(target, clipboardIdentity);

                // If the object already exist on the target then the bLinkModifer is ignored
                if (clipboardIdentity == AFIdentity.Element || clipboardIdentity == AFIdentity.Model)
                {
                    // Reference handling below applies only when the resolved paste target is a
                    // layer.
                    AFModel model = null;
                    if (target is AFLayer)
                    {
                        // If the paste target is a layer finc the model
                        model = ((AFLayer)target).Model;
                    }
                    if (model != null)
                    {
                        if (clipboardObject is AFElement)
                        {
                            AFElement element = clipboardObject as AFElement;
                            // An element already in the layer's model is not re-added. When the
                            // reference add fails, the whole paste aborts before any copy.
                            if (element != null && !model.Elements.Contains(element))
                            {
                                // If asked to modify the default behaviour do that
                                if (!PasteClipboardAddReference(window, model.Elements, clipboardObject))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }

                // After any reference to the model, the object is also copied or dropped onto the
                // target.
                return PasteClipboardCopy(window, target, clipboardObject);
            }
            return false;
        }

        /// <summary>
        /// Success means DropTheObject reported at least one dropped object.
        /// </summary>
        static private bool PasteClipboardCopy(IWin32Window window, object target, object clipboardObject)
        {
            if (clipboardObject == null)
            {
                return false;
            }
            if (DropTheObject(window, target, clipboardObject) > 0)
            {
                return true;
            }

            return false;
        }

        // Add references to the elements
        static public bool PasteClipboardReference(IWin32Window window, AFElements elements)
        {
            // Null elements cannot take references.
            if (elements == null)
            {
                return false;
            }

            // Handle adding a reference to an element
            ClipboardExportHeader header;
            object clipboardObject = ClipboardHelper.GetClipboardObject(out header);
            // The header here only signals valid AF clipboard contents; its identity is not used.
            if (clipboardObject != null && header != null)
            {
                // Just add the reference and return
                if (PasteClipboardAddReference(window, elements, clipboardObject))
                { 
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Add a reference to to the target with the specified clipboard object
        /// </summary>
        /// <param name="window">
        /// The window that should be the owner window when prompting the user.
        /// </param>
        /// <param name="target">
        /// The target AF object to add references to
        /// </param>
        /// <param name="clipboardObject">
        /// The AF object represented on the clipboard  to add a reference to
        /// </param>
        /// <returns>
        /// Whether the operation could either be handled or not
        /// </returns>
        public static bool PasteClipboardAddReference(IWin32Window window, object target, object clipboardObject)
        {
            // If nothing was on the clipboard then we don't handle it
            AFEventFrames frames = target as AFEventFrames;
            AFDatabase database = target as AFDatabase;
            if (frames == null && database == null || clipboardObject == null)
            {
                return false;
            }

            // If this is a root level set of frames (which cannot be referenced) then it is an error
            if ((frames != null) && (frames.Parent == null))
            {
                return false;
            }

            // Get the database if none was passed in
            if (database == null)
            {
                database = frames.Database;
            }

            // Do check again if database is null - can't reference what we don't have
            if (database == null)
            {
                return false;
            }

            // Can only paste from this database
            if (ClipboardHelper.GetHeader(clipboardObject) == null)
            {
                return false;
            }

            // Cannot add child event subframe that is in a different database to parent event frame
            if (!AFHelper.DatabasesEqual(database, clipboardObject))
            {
                PasteClipboardCopy(window, target, clipboardObject);
                return true;
            }
            List<AFEventFrame> list = null;
            // Non-frame or invalid items in a list are skipped, not treated as errors.
            if (clipboardObject is IList)
            {
                list = new List<AFEventFrame>();
                IList refList = clipboardObject as IList;
                for (int i = 0; i < refList.Count; i++)
                {
                    AFEventFrame item = refList[i] as AFEventFrame;
                    if (AFValid(item))
                    {
                        list.Add(item);
                    }
                }
            }
            else if (clipboardObject is AFEventFrame)
            {
                list = new List<AFEventFrame>();
                list.Add(clipboardObject as AFEventFrame);
            }
            // An empty list, or contents that are not event frames, return false.
            if (list != null && list.Count > 0)
            {

                // To add a sub frame we need a reference type - for element subframes this is set as instanced
                AFReferenceType refType = null;
                if (frames != null)
                {
                    // Sub-frames need a reference type chosen for the parent frame. A null type,
                    // such as when the user cancels, stops the add unless the target is a
                    // database.
                    refType = GetReferenceType(window, frames.Database, null, frames.Parent, list);
                }
                // Pasting onto a database adds no reference; it promotes each frame to a root
                // frame.
                if (refType != null || (target is AFDatabase))
                {
                    bool showContinueMessageOnError = false;
                    string name = string.Empty;
                    for (int i = 0; i < list.Count; i++)
                    {
                        try
                        {
                            AFEventFrame item = list[i];
                            // Rechecks validity, since an earlier add in the loop can change an
                            // item's state.
                            if (!AFValid(item))
                            {
                                continue;
                            }
                            // The name is kept for the error prompt in case the add throws.
                            name = AFHelper.GetName(item);
                            if (frames != null)
                            {
                                frames.Add(item, refType);
                            }
                            else
                            {
                                if (!item.IsRoot)
                                {
                                    item.IsRoot = true;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // The error prompt is shown until the user opts out through the ref
                            // flag. Returning false from it stops the remaining items, while
                            // earlier adds remain and are still applied below.
                            if (!showContinueMessageOnError)
                            {
                                if (!DrawingHelper.ContinueErrorMessage(window, Properties.Resources.LABEL_Error, name, null, null, e, ref showContinueMessageOnError))
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // The parent's changes are applied once after the loop, covering every
                    // successful add.
                    if (frames != null && frames.Parent != null)
                    {
                        frames.Parent.ApplyChanges();
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Add a reference to to the target with the specified clipboard object
        /// </summary>
        /// <param name="window">
        /// The window that should be the owner window when prompting the user.
        /// </param>
        /// <param name="elements">
        /// The elements collection to add the references to
        /// </param>
        /// <param name="clipboardObject">
        /// The AF object represented on the clipboard  to add a reference to
        /// </param>
        /// <returns>
        /// Whether the operation could either be handled or not
        /// </returns>
        static public bool PasteClipboardAddReference(IWin32Window window, AFElements elements, object clipboardObject)
        {
            // Public entry; treats the paste as not being a move from a primary parent.
            return PasteClipboardAddReference(window, elements, clipboardObject, false);
        }

        internal static bool PasteClipboardAddReference(IWin32Window window, AFElements elements, object clipboardObject, bool movingObjectAndPreviousParentWasPrimaryParent)
        {
            // If nothing was on the clipboard then we don't handle it
            if (elements == null || elements.Parent == null || clipboardObject == null)
            {
                return false;
            }


            // Can only paste from this database
            if (ClipboardHelper.GetHeader(clipboardObject) == null)
            {
                return false;
            }

            // Copy an element from one database to another
            if (!AFHelper.DatabasesEqual(elements, clipboardObject))
            {
                PasteClipboardCopy(window, elements, clipboardObject);
                return true;
            }
            // On the same database - ask the user how to paste
            List<AFBaseElement> list = null;
            // A list holding any non-element item sets the list to null; validity filtering
            // applies only to element items.
            if (clipboardObject is IList)
            {
                list = new List<AFBaseElement>();
                IList refList = clipboardObject as IList;
                for (int i = 0; i < refList.Count; i++)
                {
                    AFBaseElement item = refList[i] as AFBaseElement;
                    if (item == null)
                    {
                        list = null;
                        break;
                    }
                    if (AFValid(item))
                    {
                        list.Add(item);
                    }
                }
            }
            else if (clipboardObject is AFBaseElement)
            {
                list = new List<AFBaseElement>();
                list.Add(clipboardObject as AFBaseElement);
            }

            // To add an element to an element template we don't need an reference type - for elements this is reference
            AFBaseElement parent = elements.Parent as AFBaseElement;
            // Collections owned by a template, an event frame or a case take plain adds with no
            // reference type. Only element parents need one.
            bool isTemplateParent = (parent == null) || parent is AFEventFrame || parent is AFCase;
            AFReferenceType refType = null;

            if (!isTemplateParent)
            {
                bool isSecondaryReferenceAllowed = true;
                // When moving an element away from its primary parent, a secondary reference is
                // allowed only if the element already has more than one parent link.
                if (movingObjectAndPreviousParentWasPrimaryParent)
                {
                    AFElement element = clipboardObject as AFElement;

                    // if moving an element from one parent to another determine if this element can have a secondary reference added
                    if (element != null)
                    {
                        isSecondaryReferenceAllowed = false;

                        // A root element counts as one parent link
                        int numParentLinks = (element.Parent == null) ? 1 : 0;
                        foreach (AFReferenceType type in element.Database.ReferenceTypes)
                        {
                            // Strong references are the primary parent links, so only weaker types
                            // count as secondary.
                            if (type.Strength != AFReferenceStrength.Strong)
                            {
                                // Fetches only as many parents as are still needed to reach two,
                                // which keeps the query small.
                                AFNamedCollectionList<AFElement> parents = element.GetParents(type, AFSortField.Name, AFSortOrder.Ascending, 2 - numParentLinks);
                                numParentLinks += parents.Count;

                                if (numParentLinks > 1)
                                {
                                    // there is at least one secondary reference, so it is permissible to create a secondary reference
                                    isSecondaryReferenceAllowed = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // May prompt the user. The list can be null here when the contents were mixed, and
                // a null result blocks the add below.
                refType = GetReferenceType(window, elements.Database, null, parent, list, isSecondaryReferenceAllowed);
            }
            IList referenceList = clipboardObject as IList;
            // A single object is handled separately from lists. A non-element becomes a null item
            // that is passed to Add.
            if (referenceList == null)
            {
                AFElement item = clipboardObject as AFElement;
                if (isTemplateParent)
                {
                    elements.Add(item);

                    // SDK 2.7 needed for adding a child element then applying the changes
                    if (item != null && AFHelper.PISystemVersionIsMinimum(elements.PISystem, new Version(2, 7, 0)))
                    {
                        item.ApplyChanges();
                    }
                }
                else if (refType != null)
                {
                    elements.Add(item, refType);
                }
                else
                {
                    // No reference type for an element parent means nothing is added, and the call
                    // reports not handled.
                    return false;
                }
                // Committing the parent saves the new child link.
                if (parent is IAFTransactable)
                {
                    ((IAFTransactable)parent).ApplyChanges();
                }
                return true;
            }
            bool errorOccurred = false;
            string errorMessage = string.Empty;
            // Errors are prompted once per run until the user opts out, and earlier adds are kept.
            // A missing reference type returns without applying the parent.
            for (int i = 0; i < referenceList.Count; i++)
            {
                try
                {
                    object obj = referenceList[i];
                    if (obj != null)
                    {
                        // The item name is kept for the error prompt.
                        errorMessage = AFHelper.GetName(obj);
                        if (isTemplateParent)
                        {
                            elements.Add(obj as AFElement);
                        }
                        else if (refType != null)
                        {
                            elements.Add(obj as AFElement, refType);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    if (!errorOccurred)
                    {
                        if (!DrawingHelper.ContinueErrorMessage(window, Properties.Resources.LABEL_Error, errorMessage, null, null, e, ref errorOccurred))
                        {
                            break;
                        }
                    }
                }
            }
            // All successful adds are committed together.
            if (parent is IAFTransactable)
            {
                ((IAFTransactable)parent).ApplyChanges();
            }
            return true;
        }

        /// <summary>
        /// Sets the <see cref="System.Windows.Forms.Clipboard"/> with the given object.
        /// </summary>
        /// <param name="inObj">
        /// The object to render and set the <see cref="System.Windows.Forms.Clipboard"/> with.
        /// </param>
        /// <param name="text">
        /// The string to set the <see cref="System.Windows.Forms.Clipboard"/> with.
        /// </param>
        public static void SetClipboardFormats(object inObj, string text)
        {
            ClipboardHelper.SetClipboardFormats(inObj, text);
        }

        /// <summary>
        /// Sets the <see cref="System.Windows.Forms.Clipboard"/> with the given object.
        /// </summary>
        /// <param name="inObj">
        /// The object to render and set the <see cref="System.Windows.Forms.Clipboard"/> with.
        /// </param>
        public static void SetClipboardFormats(object inObj)
        {
            ClipboardHelper.SetClipboardFormats(inObj);
        }

        /// <summary>
        /// Determines whether a valid drop target located at a point on the AF Tree.
        /// </summary>
        /// <param name="dataObject">
        /// The <see cref="System.Windows.Forms.IDataObject"/> from which to determine the source.
        /// </param>
        /// <param name="dropTarget">
        /// The drop target to to determine whether it is a valid drop target given the current source. 
        /// </param>
        /// <param name="clipboardIdentity">
        /// If valid the resulting <see cref="AFObject"/> identity.
        /// </param>
        /// <param name="elementType">
        /// If valid and the clipboard identity <see cref="OSIsoft.AF.AFIdentity.Element"/>,
        /// then the resulting ElementType.
        /// </param>
        /// <returns>
        /// True if the target position is a valid drop position
        /// </returns>
        public static bool ValidDropTarget(System.Windows.Forms.IDataObject dataObject, object dropTarget, out AFIdentity clipboardIdentity, out OSIsoft.AF.Asset.AFElementType elementType)
        {
            return ClipboardHelper.ValidDropTarget(dataObject, dropTarget, out clipboardIdentity, out elementType);
        }

        /// <summary>
        /// Determines whether a valid drop target located at a point on the AF Tree.
        /// </summary>
        /// <param name="dataObject">
        /// The <see cref="System.Windows.Forms.IDataObject"/> from which to determine the source.
        /// </param>
        /// <param name="dropTargetIdentity">
        /// The <see cref="AFIdentity"/> of the drop target to to determine whether it is a valid drop target given the current source. 
        /// </param>
        /// <param name="clipboardIdentity">
        /// If valid the resulting <see cref="AFObject"/> identity.
        /// </param>
        /// <param name="elementType">
        /// If valid and the clipboard identity <see cref="OSIsoft.AF.AFIdentity.Element"/>,
        /// then the resulting ElementType.
        /// </param>
        /// <returns>
        /// True if the target position is a valid drop position
        /// </returns>
        public static bool ValidDropTarget(System.Windows.Forms.IDataObject dataObject, AFIdentity dropTargetIdentity, out AFIdentity clipboardIdentity, out OSIsoft.AF.Asset.AFElementType elementType)
        {
            return ClipboardHelper.ValidDropTarget(dataObject, dropTargetIdentity, out clipboardIdentity, out elementType);
        }

        /// <summary>
        /// Determines whether a valid drop target located at a point on the AF Tree.
        /// </summary>
        /// <param name="target">
        /// The target to determine whether it is a valid target given the current clipboard contents
        /// </param>
        /// <returns>
        /// True if the target position is a valid drop target
        /// </returns>
        public static bool ValidDropTarget(object target)
        {
            return ClipboardHelper.ValidDropTarget(target);
        }

        /// <summary>
        /// Determines whether a valid drop target given the current clipboard contents.
        /// </summary>
        /// <param name="dropTargetIdentity">
        /// The <see cref="AFIdentity"/> of the drop target to to determine whether it is a valid drop target given the current source.
        /// </param>
        /// <param name="clipboardIdentity">
        /// The <see cref="AFObject"/> identity of the clipboard object
        /// </param>
        /// <param name="elementType">
        /// If the clipboard identity <see cref="OSIsoft.AF.AFIdentity.Element"/>,
        /// then the resulting ElementType.
        /// </param>
        /// <returns>
        /// True if the clipboard contents can be dropped onto the target
        /// </returns>
        public static bool ValidDropTarget(AFIdentity dropTargetIdentity, AFIdentity clipboardIdentity, OSIsoft.AF.Asset.AFElementType elementType)
        {
            return ClipboardHelper.ValidDropTarget(dropTargetIdentity, clipboardIdentity, elementType);
        }


        /// <summary>
        /// Builds the import dialog with the continue-on-error behaviour preset.
        /// </summary>
        private static ImportDialog CreateImportDialog(bool showContinueMessageOnError)
        {
            return new ImportDialog()
            {
                ShowContinueMessageOnError = showContinueMessageOnError
            };
        }

        /// <summary>
        /// This method is intended to be called in response to the import command.
        /// </summary>
        /// <param name="window">
        /// The <see cref="IWin32Window"/> that should be the owner window when the import
        /// dialog is shown.
        /// </param>
        /// <param name="afobject">
        /// The object to import onto.
        /// </param>
        /// <param name="afcontext">
        /// The context to import into.
        /// </param>
        public static void Import(IWin32Window window, object afobject, object afcontext)
        {
            ImportDialog dialog = null;
            OpenFileDialog odialog = null;
            try
            {
                // A library import replaces a library with the same file name, after confirmation.
                // There is no undo, since the old library is removed before the new one is added.
                if (afobject is AFLibraries)
                {
                    AFLibraries libraries = afobject as AFLibraries;

                    odialog = new OpenFileDialog();
                    odialog.Filter = Properties.Resources.FMT_DefaultXMLFilter;
                    odialog.FilterIndex = 1;
                    // The file dialog has no owner window, unlike the message boxes that follow.
                    if (odialog.ShowDialog() == DialogResult.OK)
                    {
                        string fileName = odialog.FileName;
                        // The library name is the file name without its extension, for example
                        // "Pumps.xml" becomes "Pumps".
                        string libraryName = Path.GetFileNameWithoutExtension(fileName);
                        DialogResult result = DialogResult.Yes;
                        // An existing name gets a warning-style replace prompt; a new name gets a
                        // plain add prompt.
                        if (libraries.Contains(libraryName))
                        {
                            result = MessageBox.Show(window, string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_ReplaceLibrary,
                                libraryName), AFMenu.GetMenuText(AFMenu.MenuCommand.Import, true), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                        }
                        else
                        {
                            result = MessageBox.Show(window, string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_AddLibrary,
                                libraryName), AFMenu.GetMenuText(AFMenu.MenuCommand.Import, true), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        }
                        if (result != DialogResult.Yes)
                        {
                            return;
                        }
                        if (libraries.Contains(libraryName))
                        {
                            libraries.Remove(libraryName);
                        }
                        libraries.Add(fileName, libraryName);
                    }
                }
                else if (afobject is AFNamedCollectionList<AFTransfer> || afobject is AFTransferSearch)
                {
                    // Transfer lists and searches import into their database when one can be
                    // resolved, otherwise into the collection itself.
                    AFDatabase database = AFHelper.GetDatabase(afobject);
                    dialog = CreateImportDialog(true);
                    if (database != null)
                    {
                        dialog.ShowDialog(window, database, afcontext);
                    }
                    else
                    {
                        dialog.ShowDialog(window, afobject, afcontext);
                    }
                }
                else if (afobject is AFNamedCollectionList<AFEventFrame> || afobject is AFEventFrameSearch)
                {
                    // Event-frame lists and searches follow the same database-first rule.
                    AFDatabase database = AFHelper.GetDatabase(afobject);
                    dialog = CreateImportDialog(true);
                    if (database != null)
                    {
                        dialog.ShowDialog(window, database, afcontext);
                    }
                    else
                    {
                        dialog.ShowDialog(window, afobject, afcontext);
                    }
                }
                else
                {
                    // Any other target imports directly into the given object.
                    dialog = CreateImportDialog(true);
                    dialog.ShowContinueMessageOnError = true;
                    dialog.ShowDialog(window, afobject, afcontext);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown, not rethrown; finally still disposes both dialogs and stamps
                // LastOperation, including after a declined library prompt.
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                }
                if (odialog != null)
                {
                    odialog.Dispose();
                }
                LastOperation = DateTime.UtcNow;
            }
        }
    }
}
