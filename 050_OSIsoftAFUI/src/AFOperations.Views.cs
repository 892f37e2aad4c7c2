using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The property sheets and list dialogs the operations open, the default objects, and the small
    /// commands of the context menus that change one object.
    /// </summary>
    public static partial class AFOperations
    {
        #region property sheets

        public static DialogResult ShowProperties(IWin32Window window, object afobject)
        {
            return ShowProperties(window, afobject, null, null, null, false, null, null, AFIdentity.None);
        }

        public static DialogResult ShowProperties(IWin32Window window, object afobject, object afcontext, string afpath)
        {
            return ShowProperties(window, afobject, afcontext, afpath, null, false, null, null, AFIdentity.None);
        }

        public static DialogResult ShowProperties(IWin32Window window, object afobject, object afcontext, string afpath, object affilter)
        {
            return ShowProperties(window, afobject, afcontext, afpath, affilter, false, null, null, AFIdentity.None);
        }

        public static DialogResult ShowProperties(IWin32Window window, object afobject, object afcontext, string afpath, object affilter, bool readOnly)
        {
            return ShowProperties(window, afobject, afcontext, afpath, affilter, readOnly, null, null, AFIdentity.None);
        }

        /// <summary>Shows the properties of the object in a property sheet, on the tab of <paramref name="tabPageIdentity"/>.</summary>
        public static DialogResult ShowProperties(IWin32Window window, object afobject, object afcontext, string afpath, object affilter, bool readOnly, AFIdentity tabPageIdentity)
        {
            return ShowProperties(window, afobject, afcontext, afpath, affilter, readOnly, null, null, tabPageIdentity);
        }

        /// <summary>
        /// Shows the properties of the object in a modal property sheet (OK, Cancel, Apply). The result is
        /// OK when the user kept the changes.
        /// </summary>
        public static DialogResult ShowProperties(IWin32Window window, object afobject, object afcontext, string afpath, object affilter, bool readOnly, string helpFile, string helpTopic, AFIdentity tabPageIdentity)
        {
            return ShowPropertySheet(window, null, afobject, afcontext, afpath, affilter, null, readOnly, helpFile, helpTopic, tabPageIdentity);
        }

        /// <summary>Shows the properties of the object in a property sheet with the given help (first tab).</summary>
        public static DialogResult ShowProperties(IWin32Window window, object afobject, object afcontext, string afpath, object affilter, bool readOnly, string helpFile, string helpTopic)
        {
            return ShowProperties(window, afobject, afcontext, afpath, affilter, readOnly, helpFile, helpTopic, AFIdentity.None);
        }

        /// <summary>Shows the properties of the object with an item of its lists selected (for example an attribute of an element).</summary>
        public static DialogResult ShowPropertiesWithSelection(IWin32Window window, object afobject, object afcontext, string afpath, object affilter, object afselection, bool readOnly)
        {
            AFIdentity tab = (afselection is AFAttribute) ? AFIdentity.Attribute : AFIdentity.None;
            return ShowPropertySheet(window, null, afobject, afcontext, afpath, affilter, afselection, readOnly, null, null, tab);
        }

        /// <summary>Shows the properties of the object for looking only: the sheet has a Close button and takes no edits.</summary>
        public static DialogResult ShowPropertiesWithClose(IWin32Window window, string title, object afobject, object afcontext, string afpath, object affilter, bool readOnly)
        {
            return ShowPropertySheet(window, title, afobject, afcontext, afpath, affilter, null, true, null, null, AFIdentity.None);
        }

        private static DialogResult ShowPropertySheet(IWin32Window window, string title, object afobject, object afcontext, string afpath, object affilter, object afselection, bool readOnly, string helpFile, string helpTopic, AFIdentity tabPageIdentity)
        {
            if (afobject == null)
                return DialogResult.Cancel;
            AFPropertySheet sheet = null;
            try
            {
                sheet = new AFPropertySheet();
                if (!string.IsNullOrEmpty(title))
                    sheet.Title = title;
                if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                    sheet.SetHelp(helpFile, helpTopic);
                sheet.ReadOnly = readOnly;
                sheet.MultiSelect = false;
                sheet.AFSetObject(afobject, afcontext, afpath, affilter);
                if (tabPageIdentity != AFIdentity.None && tabPageIdentity != AFIdentity.Unknown)
                    sheet.TabPageIdentity = tabPageIdentity;
                if (afselection != null)
                    sheet.AFSelection = afselection;
                return sheet.ShowDialog(window);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
                return DialogResult.Cancel;
            }
            finally
            {
                if (sheet != null)
                    sheet.Dispose();
            }
        }

        /// <summary>Shows the time-series values of the attribute (recorded, interpolated, plot, summary) in a sheet that stays open.</summary>
        internal static void ShowAttributeData(IWin32Window window, AFData data, object afcontext, string afpath, object affilter, bool modal, bool readOnly)
        {
            if (data == null)
                return;
            try
            {
                ArmApplicationExit();
                if (mShowAttributeDataDlg == null || mShowAttributeDataDlg.IsDisposed)
                    mShowAttributeDataDlg = new AFPropertySheet();
                mShowAttributeDataDlg.ReadOnly = readOnly;
                mShowAttributeDataDlg.AFSetObject(data, afcontext, afpath, affilter);
                if (modal)
                {
                    mShowAttributeDataDlg.ShowDialog(window);
                    mShowAttributeDataDlg.Dispose();
                    mShowAttributeDataDlg = null;
                }
                else if (!mShowAttributeDataDlg.Visible)
                    mShowAttributeDataDlg.Show(window);
                else
                    mShowAttributeDataDlg.Activate();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
        }

        /// <summary>Closes the dialogs the operations keep open (trend, connections, recycled sheets) when the application exits.</summary>
        private static void ArmApplicationExit()
        {
            if (mApplicationExitArmed)
                return;
            mApplicationExitArmed = true;
            Application.ApplicationExit += delegate
            {
                foreach (Form form in new Form[] { mRecycleDlg, mShowAttributeDataDlg, mConnectionsDlg, mAFTrendDlg })
                {
                    try
                    {
                        if (form != null && !form.IsDisposed)
                            form.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
                mRecycleDlg = null;
                mShowAttributeDataDlg = null;
                mConnectionsDlg = null;
                mAFTrendDlg = null;
            };
        }

        #endregion

        #region lists

        public static DialogResult ShowList(IWin32Window window, string title, object collection, object afcontext, object affilter, string afpath, bool multiSelect, ref object selection)
        {
            return ShowList(window, title, collection, afcontext, affilter, afpath, multiSelect, false, ref selection);
        }

        /// <summary>
        /// Shows the collection in a list dialog; <paramref name="selection"/> gets the chosen item (or
        /// list of items) when the result is OK.
        /// </summary>
        public static DialogResult ShowList(IWin32Window window, string title, object collection, object afcontext, object affilter, string afpath, bool multiSelect, bool readOnly, ref object selection,
            string defaultName = null, ToolStrip toolStrip = null, IAFListDialogAttachment attachment = null, bool isModal = true, bool deleteIncludesDependants = false,
            string helpFile = null, string helpTopic = null, bool wrapIt = false, List<AFMenu.MenuCommand> menuCommandsToIgnore = null,
            bool treatDoubleClickAsShowProperties = false, bool hideOKButton = false, bool allowEmptyListLinks = false)
        {
            if (collection == null)
                return DialogResult.Cancel;
            AFListDlg dlg = null;
            try
            {
                dlg = new AFListDlg();
                if (!string.IsNullOrEmpty(title))
                    dlg.Text = title;
                if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                {
                    dlg.HelpFile = helpFile;
                    dlg.HelpTopic = helpTopic;
                }
                dlg.MultiSelect = multiSelect;
                dlg.ReadOnly = readOnly;
                dlg.TreatDoubleClickAsShowProperties = treatDoubleClickAsShowProperties;
                dlg.AllowEmptyListLinks = allowEmptyListLinks;
                if (hideOKButton)
                    dlg.ShowOK = false;
                dlg.AFSelection = selection;
                if (toolStrip != null)
                    dlg.ToolStrip = toolStrip;
                if (attachment != null)
                    dlg.Attachment = attachment;
                if (menuCommandsToIgnore != null)
                {
                    AFMenu menu = dlg.ViewControl.ContextMenuStrip as AFMenu;
                    if (menu != null)
                        menu.Opened += delegate { foreach (AFMenu.MenuCommand command in menuCommandsToIgnore) menu.RemoveMenuItem(command); };
                }

                if (collection is AFCollection || collection is PISystems || collection is PIServers)
                    dlg.AFSetObject(collection, afcontext, afpath, affilter);
                else
                {
                    // A plain list (search results, a list of items) is shown as it is.
                    dlg.ViewControl.AFSetObject(collection, afcontext, afpath, affilter);
                }

                if (!isModal)
                {
                    dlg.Show(window);
                    dlg = null;
                    return DialogResult.None;
                }
                DialogResult result = dlg.ShowDialog(window);
                // Without an OK button the dialog only closes; what is selected then counts.
                if (result == DialogResult.OK || hideOKButton)
                    selection = dlg.AFSelection;
                return result;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
                return DialogResult.Cancel;
            }
            finally
            {
                if (dlg != null)
                    dlg.Dispose();
            }
        }

        #endregion

        #region defaults and single commands

        /// <summary>Makes the PI System, database or PI server the default one.</summary>
        public static void SetAsDefault(object afobject)
        {
            try
            {
                PISystem system = afobject as PISystem;
                AFDatabase database = afobject as AFDatabase;
                PIServer server = afobject as PIServer;
                if (system != null)
                    new PISystems().DefaultPISystem = system;
                else if (database != null)
                    database.PISystem.Databases.DefaultDatabase = database;
                else if (server != null)
                    new PIServers().DefaultPIServer = server;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(null, null, null, ex);
            }
        }

        /// <summary>Makes the port the default port of its element (or clears that).</summary>
        internal static void ChangeDefaultPort(AFPort port, bool isDefault)
        {
            if (port == null || port.IsDefault == isDefault)
                return;
            port.IsDefault = isDefault;
        }

        /// <summary>Shows the versions of the object in the Show History dialog (the list view has no display for versions).</summary>
        internal static void ShowHistory(IWin32Window window, IAFVersionable versionable, bool readOnly)
        {
            if (versionable == null || versionable.Version == null)
                return;
            using (AFVersionCompareDlg dlg = new AFVersionCompareDlg())
            {
                dlg.ReadOnly = readOnly;
                dlg.SetVersionableObject(versionable);
                dlg.ShowDialog(window);
            }
        }

        /// <summary>Renumbers the enumeration set, the value and those after it, or the chosen values in the Renumber Enumeration Values dialog.</summary>
        internal static void RenumberEnumerationValues(IWin32Window window, object afobject)
        {
            bool alreadyAsked = false;
            RenumberEnumerationValues(window, afobject, ref alreadyAsked);
        }

        internal static void RenumberEnumerationValues(IWin32Window window, object afobject, ref bool alreadyAskedToChange)
        {
            AFEnumerationSet set = afobject as AFEnumerationSet;
            if (set == null && afobject is AFEnumerationValue)
                set = ((AFEnumerationValue)afobject).EnumerationSet;
            if (afobject == null || (set != null && set.Count == 0))
                return;
            if (!alreadyAskedToChange)
            {
                if (DrawingHelper.ShowQuestionMessage(window, Properties.Resources.MENU_RenumberEnumerationValues, set != null ? set.Name : null, Properties.Resources.MSG_ConfirmEnumerationValueChange) != DialogResult.Yes)
                    return;
                alreadyAskedToChange = true;
            }
            using (RenumberEnumerationValuesDialog dlg = new RenumberEnumerationValuesDialog())
            {
                dlg.AFObject = afobject;
                dlg.ShowDialog(window);
            }
        }

        /// <summary>Makes the element the primary referenced element of the event frame.</summary>
        internal static void SetPrimaryElement(IWin32Window window, AFEventFrame eventFrame, AFElement element)
        {
            if (eventFrame == null || element == null)
                return;
            try
            {
                eventFrame.PrimaryReferencedElement = element;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
        }

        /// <summary>Shows the state of the members of the collective.</summary>
        internal static void ShowCollectiveStatus(IWin32Window window, object collective)
        {
            if (collective == null)
                return;
            object selection = null;
            object members = collective.GetType().GetProperty("Members") != null ? collective.GetType().GetProperty("Members").GetValue(collective, null) : null;
            ShowList(window, Properties.Resources.TITLE_Collective, members ?? collective, collective, null, null, false, true, ref selection);
        }

        /// <summary>Shows the settings (configuration string) of the plug-in.</summary>
        internal static void ShowSettings(IWin32Window window, AFPlugIn plugIn)
        {
            if (plugIn == null)
                return;
            ShowPropertiesWithClose(window, plugIn.Name, plugIn, null, null, null, true);
        }

        /// <summary>
        /// The reference type for a child made from the template under the parent: the current one
        /// when given, the only allowed one when the reference types leave one choice, else the one
        /// the user picks (null when cancelled).
        /// </summary>
        internal static AFReferenceType GetReferenceType(IWin32Window window, AFDatabase database, AFReferenceType current, AFBaseElement parent, AFElementTemplate template)
        {
            if (current != null)
                return current;
            if (database == null)
                return null;
            AFReferenceType best;
            AFNamedCollectionList<AFReferenceType> allowed = ChooseReferenceTypeDialog.GetAllowedReferenceTypes(parent, template, out best);
            if (allowed != null && allowed.Count == 1)
                return allowed[0];
            return ChooseReferenceType(window, database, parent, true, dialog => dialog.Template = template);
        }

        /// <summary>
        /// The reference type for event frames added under the parent event frame (sub-frames):
        /// the only allowed one, else the user's pick (null when cancelled).
        /// </summary>
        internal static AFReferenceType GetReferenceType(IWin32Window window, AFDatabase database, AFReferenceType current, AFEventFrame parent, List<AFEventFrame> children)
        {
            if (current != null)
                return current;
            if (database == null)
                return null;
            AFReferenceType best;
            AFNamedCollectionList<AFReferenceType> allowed = ChooseReferenceTypeDialog.GetAllowedReferenceTypes(parent, children, out best);
            if (allowed != null && allowed.Count == 1)
                return allowed[0];
            return ChooseReferenceType(window, database, parent, true, dialog => dialog.EventFrameChildren = children);
        }

        /// <summary>
        /// The reference type for elements added (pasted, dropped) under the parent: the only
        /// allowed one, else the user's pick (null when cancelled or when
        /// <paramref name="children"/> is null, i.e. the contents were not all elements). Weak
        /// (secondary) types are offered only when <paramref name="isSecondaryReferenceAllowed"/>.
        /// </summary>
        internal static AFReferenceType GetReferenceType(IWin32Window window, AFDatabase database, AFReferenceType current, AFBaseElement parent, List<AFBaseElement> children, bool isSecondaryReferenceAllowed)
        {
            if (current != null)
                return current;
            if (database == null || children == null)
                return null;
            AFReferenceType best;
            AFNamedCollectionList<AFReferenceType> allowed = ChooseReferenceTypeDialog.GetAllowedReferenceTypes(parent, children, out best);
            if (allowed != null)
            {
                List<AFReferenceType> usable = new List<AFReferenceType>();
                foreach (AFReferenceType type in allowed)
                {
                    if (isSecondaryReferenceAllowed || type.Strength != AFReferenceStrength.Weak)
                        usable.Add(type);
                }
                if (usable.Count == 1)
                    return usable[0];
            }
            return ChooseReferenceType(window, database, parent, isSecondaryReferenceAllowed, dialog => dialog.Children = children);
        }

        /// <summary>Shows the reference type dialog set up by <paramref name="setUp"/>; null when cancelled.</summary>
        private static AFReferenceType ChooseReferenceType(IWin32Window window, AFDatabase database, AFBaseElement parent, bool allowWeakReferences, Action<ChooseReferenceTypeDialog> setUp)
        {
            using (ChooseReferenceTypeDialog dialog = new ChooseReferenceTypeDialog(database, null, parent, allowWeakReferences))
            {
                setUp(dialog);
                if (dialog.ShowDialog(window) == DialogResult.OK)
                    return dialog.AFReferenceType;
            }
            return null;
        }

        #endregion
    }
}
