using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI.Collective;
using OSIsoft.AF.UI.Dialog;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.Win32;

namespace OSIsoft.AF.UI
{
    public static partial class AFOperations
    {
        /// <summary>
        /// Edit the security of a securable object by displaying the Security configuration dialog.
        /// </summary>
        /// <param name="window">The parent window for the security dialog.</param>
        /// <param name="afobject">The securable object.</param>
        /// <param name="securityItem">The security item to edit.</param>
        /// <remarks>
        /// <para>
        /// The afobject specified must be of type <see cref="IAFSecurable"/>.
        /// </para>
        /// </remarks>
        public static void EditSecurity(IWin32Window window, object afobject, AFSecurityItem securityItem)
        {
            EditSecurity(window, afobject, securityItem, false);
        }

        /// <summary>
        /// Force Edit the security of a securable object by displaying the Security configuration dialog.
        /// </summary>
        /// <param name="window">The parent window for the security dialog.</param>
        /// <param name="afobject">The securable object.</param>
        /// <param name="forceReadOnly">force read only view</param>
        /// <remarks>
        /// <para>
        /// The afobject specified must be of type <see cref="IAFSecurable"/>.
        /// </para>
        /// </remarks>
        public static void EditSecurity(IWin32Window window, object afobject, bool forceReadOnly)
        {
            EditSecurity(window, afobject, AFSecurityItem.Default, forceReadOnly);
        }

        /// <summary>
        /// Force Edit the security of a securable object by displaying the Security configuration dialog.
        /// </summary>
        /// <param name="window">The parent window for the security dialog.</param>
        /// <param name="afobject">The securable object.</param>
        /// <param name="securityItem">The security item to edit.</param>
        /// <param name="forceReadOnly">forcereadonly</param>
        /// <remarks>
        /// <para>
        /// The afobject specified must be of type <see cref="IAFSecurable"/>.
        /// </para>
        /// </remarks>
        public static void EditSecurity(IWin32Window window, object afobject, AFSecurityItem securityItem, bool forceReadOnly)
        {
            // Holding Shift bypasses the security dialog and works on the raw security string;
            // with Control also held, the string is only shown, not edited.
            if (afobject != null && (Control.ModifierKeys & Keys.Shift) != 0)
            {
                string strSecurity = null;
                bool hasAdmin;
                AFSecurityItem settings;

                // Pending edits are applied first so that the security read next reflects the
                // object's committed state.
                if (afobject is IAFTransactable)
                {
                    if (((IAFTransactable)afobject).IsDirty)
                    {
                        ((IAFTransactable)afobject).ApplyChanges();
                    }
                }

                // GetSDDL returns null or an empty string for objects it cannot describe; in that
                // case the code falls through to the normal dialog.
                IAFSecurable securable = AFHelper.GetSDDL(afobject, out strSecurity, out hasAdmin, out settings);
                if (securable != null && !String.IsNullOrEmpty(strSecurity))
                {
                    if ((Control.ModifierKeys & Keys.Control) != 0)
                    {
                        MessageBox.Show(strSecurity);
                    }
                    else
                    {
                        string strNewSecurity = securable.Security.GetSecurityString();
                        // Only a caller with admin rights on the object may rewrite the string;
                        // everyone else sees it read-only in a message box.
                        if (securable.Security.HasAdmin)
                        {
                            if (GetUserText(window, Resources.TITLE_EditSecurity, Resources.LABEL_EditSecurity, ref strNewSecurity) == DialogResult.OK)
                            {
                                // SetSecurityString is called only when the user confirms with OK;
                                // a cancelled prompt leaves the security unchanged.
                                securable.Security.SetSecurityString(strNewSecurity, false);
                            }
                        }
                        else
                        {
                            MessageBox.Show(strNewSecurity);
                        }
                    }

                    // The shortcut path ends here, so the dialog below never opens as well.
                    return;
                }
            }

            AFSecurityConfigDlg dialog = null;
            try
            {
                // Unsaved changes are applied before the dialog opens, so the dialog works against
                // the committed object.
                if (afobject is IAFTransactable)
                {
                    if (((IAFTransactable)afobject).IsDirty)
                    {
                        ((IAFTransactable)afobject).ApplyChanges();
                    }
                }

                // A securable that is not an AFObject is passed as null in the first argument but
                // still passed whole in the second.
                dialog = new AFSecurityConfigDlg(afobject as AFObject, afobject, securityItem, forceReadOnly);
                dialog.ShowDialog(window);
            }
            catch (Exception e)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, e);
            }
            finally
            {
                // The dialog is disposed on every path, including when construction or ShowDialog
                // throws.
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;
                }
            }
        }

        /// <summary>
        /// Edit the security of a securable object by displaying the Security configuration dialog.
        /// </summary>
        /// <param name="window">The parent window for the security dialog.</param>
        /// <param name="afobject">The securable object.</param>
        /// <remarks>
        /// <para>
        /// The afobject specified must be of type <see cref="IAFSecurable"/>.
        /// </para>
        /// </remarks>
        public static void EditSecurity(IWin32Window window, object afobject)
        {
            EditSecurity(window, afobject, AFSecurityItem.Default);
        }

        /// <summary>
        /// Only the primary member opens the delete dialog for the whole collective; a non-primary
        /// member is just removed from the member list.
        /// </summary>
        private static void ShowDeleteCollectiveDialog(IWin32Window window, AFCollectiveMember member, bool force)
        {
            if (member == null)
                return;

            // Don't allow new prompt to be launched if already in progress
            if (DeleteCollectiveInProgress)
                return;

            // Create the dialog and load the data.
            DeleteCollectiveDialog dialog = null;
            // The flag is set inside try so that the finally block always clears it, even if the
            // dialog throws, and a later prompt is not blocked for good.
            try
            {
                // Mark dialog as in progress
                DeleteCollectiveInProgress = true;

                // Deleting the primary deletes the collective itself, so it goes through the
                // confirming dialog.
                if (member.ServerRole == AFServerRole.Primary)
                {
                    dialog = new DeleteCollectiveDialog();
                    dialog.AFCollective = member.Collective;
                    dialog.ForceDelete = force;
                    dialog.ShowDialog(window);
                }
                else
                    member.Collective.Members.Remove(member);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                DeleteCollectiveInProgress = false;
                if (dialog != null) { dialog.Dispose(); dialog = null; }
            }
        }

        /// <summary>
        /// Unlike the member overload, exceptions here are swallowed silently and no error is
        /// shown.
        /// </summary>
        private static void ShowDeleteCollectiveDialog(IWin32Window window, AFCollective collective, bool force)
        {
            if (collective == null)
                return;

            // Don't allow new prompt to be launched if already in progress
            if (DeleteCollectiveInProgress)
                return;

            // Create the dialog and load the data.
            DeleteCollectiveDialog dialog = null;
            try
            {
                // Mark dialog as in progress
                DeleteCollectiveInProgress = true;

                // ForceDelete is set before AFCollective here, while the member overload sets them
                // the other way round.
                dialog = new DeleteCollectiveDialog();
                dialog.ForceDelete = force;
                dialog.AFCollective = collective;
                dialog.ShowDialog(window);
            }
            catch (Exception)
            {
            }
            finally
            {
                DeleteCollectiveInProgress = false;
                if (dialog != null) { dialog.Dispose(); dialog = null; }
            }
        }

        /// <summary>
        /// Returns DialogResult.None when nothing is shown: a null collective, or another apply
        /// dialog already open.
        /// </summary>
        internal static DialogResult ShowApplyCollectiveDialog(IWin32Window window, AFCollective collective, ref AFProgressStatus progressStatus)
        {
            DialogResult result = DialogResult.None;
            if (collective == null)
                return result;

            // Don't allow new prompt to be launched if already in progress
            if (ApplyCollectiveInProgress)
                return result;

            // Create the dialog and load the data.
            ApplyCollectiveDialog dialog = null;
            try
            {
                // Mark dialog as in progress
                ApplyCollectiveInProgress = true;

                dialog = new ApplyCollectiveDialog();
                dialog.AFCollective = collective;
                result = dialog.ShowDialog(window);
                // progressStatus is written only after the dialog closes normally; on an exception
                // the caller's value is left as passed.
                progressStatus = dialog.ProgressStatus;
            }
            catch (Exception)
            {
            }
            finally
            {
                // The in-progress flag is cleared in finally so that a failed dialog does not
                // block later apply prompts.
                ApplyCollectiveInProgress = false;
                if (dialog != null) { dialog.Dispose(); dialog = null; }
            }

            return result;
        }

        /// <summary>
        /// The attribute overload opens the dialog only if the attribute's data reference declares
        /// CreateConfig among its supported methods.
        /// </summary>
        private static void ShowCreateConfigDialog(IWin32Window window, AFAttribute attribute, bool includeChildAttributes)
        {
            // Don't allow new prompt to be launched if already in progress
            if (CreateConfigInProgress)
                return;

            // Create the dialog and load the data.
            CreateConfigDialog dialog = null;
            try
            {
                // Mark dialog as in progress
                CreateConfigInProgress = true;

                // A null attribute or data reference fails this test, so no dialog is created and
                // the finally block has nothing to dispose.
                if (attribute != null && attribute.DataReference != null && (attribute.SupportedMethods & (AFDataReferenceMethod.CreateConfig)) != 0)
                {
                    dialog = new CreateConfigDialog();
                    dialog.IncludeChildAttributes = includeChildAttributes;
                    dialog.AFAttribute = attribute;
                    dialog.ShowDialog(window);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                CreateConfigInProgress = false;
                if (dialog != null) { dialog.Dispose(); dialog = null; }
            }
        }

        /// <summary>
        /// Returns without a prompt for a null or empty list, or while another re-evaluation dialog
        /// is already open.
        /// </summary>
        private static void ShowResolveNamePatternsDialog(IWin32Window window, IList afobjects)
        {
            if (ResolvingNamePatternsInProgress)
                return;
            if (afobjects == null || afobjects.Count <= 0)
                return;

            // Create the dialog and load the data.
            ReevaluateNamePatternsDialog dialog = null;
            try
            {
                ResolvingNamePatternsInProgress = true;

                dialog = new ReevaluateNamePatternsDialog();
                dialog.List = afobjects;
                dialog.ShowDialog(window);
            }
            catch (Exception)
            {
            }
            finally
            {
                ResolvingNamePatternsInProgress = false;
                if (dialog != null) { dialog.Dispose(); dialog = null; }
            }
        }

        /// <summary>
        /// Same guards as the name-pattern dialog: one capture dialog at a time, and nothing for a
        /// null or empty list.
        /// </summary>
        private static void ShowCaptureValuesDialog(IWin32Window window, IList eventFrames)
        {
            if (CaptureValuesInProgress)
                return;
            if (eventFrames == null || eventFrames.Count <= 0)
                return;

            // Create the dialog and load the data.
            CaptureValuesDialog dialog = null;
            try
            {
                CaptureValuesInProgress = true;

                dialog = new CaptureValuesDialog();
                dialog.List = eventFrames;
                dialog.ShowDialog(window);
            }
            catch (Exception)
            {
            }
            finally
            {
                CaptureValuesInProgress = false;
                if (dialog != null) { dialog.Dispose(); dialog = null; }
            }
        }

        /// <summary>
        /// All three CreateConfig overloads share CreateConfigInProgress, so only one create-config
        /// dialog of any kind is open at a time.
        /// </summary>
        private static void ShowCreateConfigDialog(IWin32Window window, IList list, bool includeChildElements)
        {
            // Don't allow new prompt to be launched if already in progress
            if (CreateConfigInProgress)
                return;

            // Create the dialog and load the data.
            CreateConfigDialog dialog = null;
            try
            {
                // Mark dialog as in progress
                CreateConfigInProgress = true;

                // An AF list whose source was deleted gets no dialog.
                if (list != null && !AFHelper.IsAFListAndIsDeleted(list))
                {
                    dialog = new CreateConfigDialog();
                    dialog.IncludeChildElements = includeChildElements;
                    dialog.List = list;
                    dialog.ShowDialog(window);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                CreateConfigInProgress = false;
                if (dialog != null) { dialog.Dispose(); dialog = null; }
            }
        }

        private static void ShowCreateConfigDialog(IWin32Window window, AFBaseElement element, bool includeChildElements)
        {
            // Don't allow new prompt to be launched if already in progress
            if (CreateConfigInProgress)
                return;

            // Create the dialog and load the data.
            CreateConfigDialog dialog = null;
            try
            {
                // Mark dialog as in progress
                CreateConfigInProgress = true;

                if (element != null)
                {
                    dialog = new CreateConfigDialog();
                    dialog.IncludeChildElements = includeChildElements;
                    dialog.AFElement = element;
                    dialog.ShowDialog(window);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                CreateConfigInProgress = false;
                if (dialog != null) { dialog.Dispose(); dialog = null; }
            }
        }

        /// <summary>
        /// CreateConfig
        /// </summary>
        public static void CreateConfig(IWin32Window window, AFAttribute attribute, bool includeChildAttributes)
        {
            ShowCreateConfigDialog(window, attribute, includeChildAttributes);
        }

        /// <summary>
        /// CreateConfig
        /// </summary>
        public static void CreateConfig(IWin32Window window, AFBaseElement element, bool includeChildElements)
        {
            // The null test is repeated in the private overload, so either entry point is safe
            // with a null element.
            if (element == null)
                return;

            ShowCreateConfigDialog(window, element, includeChildElements);
        }

        /// <summary>
        /// Checks to see if the Buffering Manager is present on the system and holds
        /// the path to the Buffering Manager application
        /// </summary>
        /// <param name="path">Path to Buffering Manager</param>
        /// <returns>Boolean</returns>
        public static bool BufferingManagerPresent(out string path)
        {
            // path is set before any exit, so the out value is string.Empty when no install folder
            // is found or an exception is swallowed.
            path = string.Empty;
            try
            {
                // The 64-bit install variable is preferred; PIHOME is used only when PIHOME64 is
                // unset or empty.
                string target = Environment.GetEnvironmentVariable("PIHOME64");
                if (String.IsNullOrEmpty(target))
                    target = Environment.GetEnvironmentVariable("PIHOME");
                if (!String.IsNullOrEmpty(target))
                    path = System.IO.Path.Combine(target, "BufferingManager\\BufferingManager.exe");
                // With no install folder, path stays empty and File.Exists returns false.
                return File.Exists(path);
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Checks to see if the PI Notifications Migration Tool is present on the system and holds
        /// the path to the Notifications Migration Tool application
        /// </summary>
        /// <param name="path">Path to Notifications Migration Tool</param>
        /// <returns>Boolean</returns>
        public static bool NotificationsMigrationApplicationPresent(out string path)
        {
            path = string.Empty;
            try
            {
                string target = Environment.GetEnvironmentVariable("PIHOME64");
                if (String.IsNullOrEmpty(target))
                    target = Environment.GetEnvironmentVariable("PIHOME");
                if (!String.IsNullOrEmpty(target))
                    path = System.IO.Path.Combine(target, "Notifications\\PINotificationsMigrationTool.exe");
                return File.Exists(path);
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static void LaunchBufferingManager(IWin32Window window)
        {
            try
            {
                // With no window given, the active form becomes the parent for the shell call and
                // any error message.
                if (window == null)
                    window = User32.GetActiveForm();

                string appPath = string.Empty;
                bool launched = false;
                // launched is false only when the tool is not found; that case shows the not-found
                // error instead of an exception.
                if (BufferingManagerPresent(out appPath))
                {
                    launched = true;
                    if (File.Exists(appPath))
                    {
                        launched = true;
                        AFFileCtrl.ShellCommand(window, IntPtr.Zero, appPath, AFTextButtonCtrl.GetOpenFileCommandVerb(), null, false);
                    }
                }

                if (!launched)
                {
                    DrawingHelper.DisplayErrorMessage(window, DrawingHelper.StripAmpersandAndColon(Resources.MENU_BufferingManager), null, Resources.ERR_UnableToFindBufferingManager);
                    return;
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, Resources.LABEL_Error, null, ex);
            }
        }

        public static void LaunchNotificationsMigrationTool(IWin32Window window)
        {
            try
            {
                if (window == null)
                    window = User32.GetActiveForm();

                string appPath = string.Empty;
                bool launched = false;
                // Same flow as LaunchBufferingManager, but for the notifications migration tool.
                if (NotificationsMigrationApplicationPresent(out appPath))
                {
                    launched = true;
                    if (File.Exists(appPath))
                    {
                        launched = true;
                        AFFileCtrl.ShellCommand(window, IntPtr.Zero, appPath, AFTextButtonCtrl.GetOpenFileCommandVerb(), null, false);
                    }
                }

                if (!launched)
                {
                    DrawingHelper.DisplayErrorMessage(window, DrawingHelper.StripAmpersandAndColon(Resources.MENU_NotificationsMigration), null, Resources.ERR_UnableToFindNotificationsMigrationTool);
                    return;
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, Resources.LABEL_Error, null, ex);
            }
        }

        /// <summary>
        /// CreateConfig
        /// </summary>
        public static void CreateConfig(IWin32Window window, IList list, bool includeChildElements)
        {
            if (list == null || AFHelper.IsAFListAndIsDeleted(list))
                return;

            ShowCreateConfigDialog(window, list, includeChildElements);
        }

        /// <summary>
        /// Drops the object
        /// </summary>
        /// <param name="window">Used as the parent window for any prompts that may need to be displayed, may be null (Nothing in Visual Basic)</param>
        /// <param name="target">OSIsoft.AF.AFObject that is the prospective parent of dropObject</param>
        /// <param name="dropObject">The object being dropped (pasted) under target</param>
        /// <returns>Returns number of objects added to target, 0 means that dropObject was not added to target</returns>
        public static int DropTheObject(IWin32Window window, object target, object dropObject)
        {
            object newObject;
            return DropTheObject(window, target, dropObject, out newObject);
        }

        /// <summary>
        /// Drops the object
        /// </summary>
        /// <param name="window">Used as the parent window for any prompts that may need to be displayed, may be null (Nothing in Visual Basic)</param>
        /// <param name="target"><see cref="OSIsoft.AF.AFObject" /> that is the prospective parent of dropObject</param>
        /// <param name="dropObject">The object being dropped (pasted) under target</param>
        /// <param name="newObject">If the dropObject was added to target, this represents the new object </param>
        /// <returns>Returns number of objects added to target, 0 means that dropObject wasnt added to target</returns>
        public static int DropTheObject(IWin32Window window, object target, object dropObject, out object newObject)
        {
            // The drop identity is read before the null checks; its value is used only after both
            // arguments are known to be non-null.
            AFIdentity dropIdentity = AFHelper.GetIdentity(dropObject);
            newObject = null;
            if (target == null || dropObject == null)
                return 0;

            //  We need to convert target to the correct owning object for all the classes that have mulitple object (always the same type) as children.
            //  We want to check to see if the target is not already the correct owning object (example: AFEventFrame vs AFEventFrames)
            AFIdentity targetIdentity = AFHelper.GetIdentity(target);
            // When the target has the same identity as the dropped object, or the dropped list
            // holds items of the target's identity, the drop is meant as a sibling, so the target
            // is lifted to its owning collection.
            if (targetIdentity == dropIdentity ||
                dropObject is IList && AFHelper.GetListIdentity(dropObject as IList) == targetIdentity)
            {
                //  We also want to ignore AFDatabase because it is the valid classtype for AFObject
                if (target is AFObject &&
                    targetIdentity != AFIdentity.Database &&
                    targetIdentity != AFIdentity.EventFrameTemplate &&
                    targetIdentity != AFIdentity.Element &&
                    targetIdentity != AFIdentity.Model)
                {
                    switch (targetIdentity)
                    {
                        // A rule can hold child rules only if its plug-in supports them; otherwise
                        // the drop is refused with an error and nothing is added.
                        case AFIdentity.AnalysisRule:
                        case AFIdentity.AnalysisRuleTemplate:
                            {
                                object ownerObject = null;

                                //  We want to check the attribute(plugin) to see if it will allow
                                //  to have child analysisrules
                                if (targetIdentity == AFIdentity.AnalysisRule)
                                {
                                    AFAnalysisRule parentRule = target as AFAnalysisRule;
                                    if (parentRule != null)
                                    {
                                        if (AFAnalysisRule.SupportsChildAnalysisRule(parentRule.PlugIn))
                                        {
                                            ownerObject = parentRule.AnalysisRules;
                                        }
                                        else
                                        {
                                            string errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.ERR_DoesNotSupportChildRule,
                                                              parentRule.Name);

                                            DrawingHelper.DisplayErrorMessage(window, null, null, errorMessage);
                                            return 0;
                                        }
                                    }
                                    else
                                    {
                                        // This branch runs only when the target reports an
                                        // AFAnalysisRule identity but is not an AFAnalysisRule
                                        // instance.
                                        ownerObject = AFHelper.GetOwningCollection(target);
                                    }
                                }

                                // A template target keeps ownerObject null here, so the target is
                                // left unchanged.
                                if (ownerObject != null)
                                {
                                    target = ownerObject;
                                    targetIdentity = AFHelper.GetIdentity(target);
                                }
                            }
                            break;
                        default:
                            {
                                object ownerObject = AFHelper.GetOwningCollection(target);
                                if (ownerObject != null)
                                {
                                    target = ownerObject;
                                    targetIdentity = AFHelper.GetIdentity(target);
                                }
                            }
                            break;
                    }
                }
            }

            // dropping element template onto elements
            if (targetIdentity == AFIdentity.Elements && dropIdentity == AFIdentity.ElementTemplate)
            {
                // A null reference type means the user cancelled the prompt, so the drop adds
                // nothing.
                AFReferenceType changedReferenceType = GetReferenceType(window, ((AFElements)target).Database, null, ((AFElements)target).Parent as AFBaseElement, dropObject as AFElementTemplate);
                if (changedReferenceType == null)
                    return 0;

                newObject = NewElement(window, target as AFElements, null, dropObject as AFElementTemplate, changedReferenceType, null, false, false);
                if (newObject == null)
                    return 0;

                return 1;
            }
            // dropping element template onto element
            else if ((targetIdentity == AFIdentity.Element || targetIdentity == AFIdentity.Model) && dropIdentity == AFIdentity.ElementTemplate)
            {
                // This test is always true inside this branch, given the else-if condition above.
                if (dropIdentity == AFIdentity.ElementTemplate)
                {
                    AFReferenceType changedReferenceType = GetReferenceType(window, ((AFElement)target).Database, null, target as AFElement, dropObject as AFElementTemplate);
                    if (changedReferenceType == null)
                        return 0;

                    newObject = NewElement(window, ((AFElement)target).Elements, null, dropObject as AFElementTemplate, changedReferenceType, null, false, false);
                    if (newObject == null)
                        return 0;

                    return 1;
                }
            }
            else if (target is AFTransfer && dropObject is AFElementTemplate)
            {
                newObject = NewTransfer(window, AFHelper.GetDatabase(target), null, dropObject as AFElementTemplate, null, false);
                if (newObject == null)
                    return 0;

                return 1;
            }
            else if (target is AFNamedCollectionList<AFTransfer> && dropObject is AFElementTemplate)
            {
                newObject = NewTransfer(window, AFHelper.GetDatabase(target), null, dropObject as AFElementTemplate, null, false);
                if (newObject == null)
                    return 0;

                return 1;
            }
            else if ((targetIdentity == AFIdentity.Transfers || targetIdentity == AFIdentity.TransferSearch) && dropIdentity == AFIdentity.ElementTemplate)
            {
                newObject = NewTransfer(window, AFHelper.GetDatabase(target), null, dropObject as AFElementTemplate, null, false);
                if (newObject == null)
                    return 0;

                return 1;
            }
            // dropping event frame template onto event frames
            else if (targetIdentity == AFIdentity.EventFrames && dropIdentity == AFIdentity.ElementTemplate)
            {
                AFReferenceType changedReferenceType = GetReferenceType(window, ((AFEventFrames)target).Database, null, ((AFEventFrames)target).Parent as AFBaseElement, dropObject as AFElementTemplate);
                if (changedReferenceType == null)
                    return 0;

                newObject = NewEventFrame(window, target as AFEventFrames, null, dropObject as AFElementTemplate, changedReferenceType, null, false);
                if (newObject == null)
                    return 0;

                return 1;
            }
            // dropping event frame template onto event frame
            else if (target is AFEventFrame && dropObject is AFElementTemplate)
            {
                AFReferenceType changedReferenceType = GetReferenceType(window, ((AFEventFrame)target).Database, null, target as AFEventFrame, dropObject as AFElementTemplate);
                if (changedReferenceType == null)
                    return 0;

                newObject = NewEventFrame(window, ((AFEventFrame)target).EventFrames, null, dropObject as AFElementTemplate, changedReferenceType, null, false);
                if (newObject == null)
                    return 0;

                return 1;
            }
            else if (target is AFNamedCollectionList<AFEventFrame> && dropObject is AFElementTemplate)
            {
                // A collection list or search has no single parent event frame, so the new event
                // frame is created at database level with no reference type.
                newObject = NewEventFrame(window, AFHelper.GetDatabase(target), null, dropObject as AFElementTemplate, null, null, false);
                if (newObject == null)
                    return 0;

                return 1;
            }
            else if (targetIdentity == AFIdentity.EventFrameSearch && dropIdentity == AFIdentity.ElementTemplate)
            {
                newObject = NewEventFrame(window, AFHelper.GetDatabase(target), null, dropObject as AFElementTemplate, null, null, false);
                if (newObject == null)
                    return 0;

                return 1;
            }
            // dropping an attribute onto attributes
            else if (targetIdentity == AFIdentity.Attributes && dropIdentity == AFIdentity.PlugIn)
            {
                // The plug-in is assigned only after the new attribute exists; a cancelled
                // creation returns 0.
                AFAttribute newAttribute = NewAttribute(window, target as AFAttributes, null, false, null);
                if (newAttribute != null)
                    newAttribute.DataReferencePlugIn = dropObject as AFPlugIn;

                if (newAttribute == null) return 0;
                else return 1;
            }
            else if (targetIdentity == AFIdentity.AttributeTemplates && dropIdentity == AFIdentity.PlugIn)
            {
                AFAttributeTemplate newAttributeTemplate = NewAttributeTemplate(window, target as AFAttributeTemplates, null, false, null);
                if (newAttributeTemplate != null)
                    newAttributeTemplate.DataReferencePlugIn = dropObject as AFPlugIn;

                if (newAttributeTemplate == null)
                    return 0;

                return 1;
            }
            else if (targetIdentity == AFIdentity.AttributeSearch)
            {
                AFAttributeSearch attributeSearch = target as AFAttributeSearch;
                if (attributeSearch != null)
                {
                    target = attributeSearch.Attributes;
                }
            }
            else if (targetIdentity == AFIdentity.TransferSearch)
            {
                AFTransferSearch transferSearch = target as AFTransferSearch;
                if (transferSearch != null)
                {
                    target = transferSearch.Transfers;
                }
            }
            else if (targetIdentity == AFIdentity.PIPointSearch)
            {
                PIPointSearch pipointSearch = target as PIPointSearch;
                if (pipointSearch != null)
                {
                    target = pipointSearch.PIPoints;
                }
            }
            else if (targetIdentity == AFIdentity.EventFrameSearch)
            {
                AFEventFrameSearch eventframeSearch = target as AFEventFrameSearch;
                if (eventframeSearch != null)
                {
                    target = eventframeSearch.EventFrames;
                }
            }
            else if (targetIdentity == AFIdentity.ElementSearch)
            {
                AFElementSearch elementSearch = target as AFElementSearch;
                if (elementSearch != null)
                {
                    target = elementSearch.Elements;
                }
            }
            else if (targetIdentity == AFIdentity.PIServer || targetIdentity == AFIdentity.PIServers)
            {
                // For a server list holding attributes, templates or PI points, the import target
                // becomes that list's database.
                IAFList list = target as IAFList;
                if (AFValid(list))
                {
                    AFDatabase database = null;
                    switch (list.ItemIdentity)
                    {
                        case AFIdentity.Attribute:
                        case AFIdentity.AttributeTemplate:
                        case AFIdentity.PIPoint:
                            {
                                database = list.Database;
                                if (database != null)
                                {
                                    target = database;
                                    targetIdentity = AFIdentity.Databases;
                                }
                            }
                            break;
                    }
                }
            }

            //  retrieve servers from AFObjects
            PISystem sourcePISystem = AFHelper.GetPISystem(dropObject);
            PISystem targetPISystem = AFHelper.GetPISystem(target);

            // Both the source and the target must resolve to a PI System; otherwise nothing is
            // copied and 0 is returned.
            if (sourcePISystem == null || targetPISystem == null)
                return 0;

            // A temp file is used for the export when one can be created; otherwise the XML is
            // passed in memory.
            string fileName = AFFileCtrl.GetTempFile("Export", true, null);
            // must use xml file export.
            if (!String.IsNullOrEmpty(fileName))
            {
                int numObjects = 0;
                try
                {
                    // Connections and Recurse export the object with its referenced objects and
                    // its whole subtree.
                    sourcePISystem.ExportXml(dropObject, PIExportMode.Connections | PIExportMode.Recurse, fileName, null, null, null);

                    // The import is a paste: it creates the copies, and one pasted back where it came
                    // from gets a unique name beside its source (051's PasteOperation decides that).
                    PIImportMode importMode = PIImportMode.AllowCreate | PIImportMode.PasteOperation | PIImportMode.Update;
                    numObjects = targetPISystem.ImportXml(target, importMode, fileName);
                }
                finally
                {
                    // The temp file is deleted even when the export or import throws; the
                    // exception still reaches the caller.
                    AFFileCtrl.DeleteFile(fileName);
                }
                return numObjects;

            }
            else
            {
                string xmlContent = sourcePISystem.ExportXml(dropObject, PIExportMode.Connections | PIExportMode.Recurse);
                // An empty export means there is nothing to import, so 0 is returned.
                if (String.IsNullOrEmpty(xmlContent))
                    return 0;

                PIImportMode importMode = PIImportMode.AllowCreate | PIImportMode.PasteOperation | PIImportMode.Update;
                return targetPISystem.ImportXml(target, importMode, xmlContent);
            }
        }

        /// <summary>
        /// GetToolTipAndIsEnabled
        /// </summary>
        internal static string GetToolTipAndIsEnabled(IAFAttribute attributeTemp, AFAttributeTrait trait, out bool isEnabled)
        {
            isEnabled = false;
            string tooltip;

            // isEnabled stays false on servers without trait support, and the tooltip explains
            // why.
            if (ServerSupportsTraits)
            {
                isEnabled = AFAttributeTrait.ValidateTrait(trait, attributeTemp, out tooltip);
            }
            else
            {
                tooltip = Resources.TT_TraitsNotSupported;
            }

            // When the trait is valid, the trait's own tooltip replaces any validation message.
            if (isEnabled)
            {
                tooltip = trait.GetToolTip();
            }

            return tooltip;

        }
    }
}
