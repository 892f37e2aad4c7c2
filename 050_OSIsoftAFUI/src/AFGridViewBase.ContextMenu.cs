/*
 * Builds and prunes the grid's right-click menu, and carries out the New commands chosen from it.
 * OnMenuOpening runs as the menu opens. It first removes commands that would change inherited
 * members of an element template and adds special options. It then either replaces the menu with
 * paging or case-analysis items, or edits the standard items (delete, paste, copy, units, excluded
 * attributes, filters, location and health) based on the list, selection and clipboard. Case menus
 * read the shared case context through ResultStatus and GetResult. OverrideNewPrompt asks
 * ShowProperties whether it owns a New command and whether a dialog is shown, then picks a parent
 * from the current row, the selection or the list and performs the command.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security;
using System.Security.Permissions;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// An AF grid view base class that can work against AF SDK objects.
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
    {
        /// <summary>
        /// Returns the commands to hide or disable while the grid shows inherited members of an
        /// element template, or null when nothing is restricted. Nothing is restricted when
        /// inherited members are hidden, when the collection parent is not an element template, or
        /// when the selected attribute template belongs to that same template. A Template list and
        /// a ConfigMismatchReconciliation list each get their own set. An empty result is turned
        /// into null, so callers need only one test.
        /// </summary>
        private List<AFMenu.MenuCommand> GetIllegalCommands(object selection)
        {
            // The following items must not be deleted if 
            // the user has intended to insert them into 
            // this element template instead of the definition.
            if (!IncludeInherited)
                return null;

            AFElementTemplate parentTemplate = CollectionParent as AFElementTemplate;
            if (parentTemplate == null)
                return null;

            AFAttributeTemplate selectedTemplate = AFSelection as AFAttributeTemplate;
            if (selectedTemplate != null)
            {
                // Are any of the parents this element template?
                // This means the selected item is truly defined here
                // and not inherited from a parent. If the selected item
                // is defined at this level, the user can delete it.
                AFElementTemplate template = selectedTemplate.ElementTemplate;
                // An attribute template whose owning element template is the grid's parent
                // template is local to it, so every command stays available for it.
                if (template != null && template.Equals(parentTemplate))
                    return null;
            }

            // Build a list of any commands that should be removed.
            List<AFMenu.MenuCommand> removedMenuCommands = null;
            // The parent was already checked to be an element template above, so in practice this
            // branch depends on the collection identity.
            if (CollectionIdentity == AFIdentity.Template && CollectionParent is AFElementTemplate)
            {
                // When AllBelongInCollection reports false for the selection, the commands that
                // create, move or delete in place are removed: New, Set As Default Port, Insert,
                // Cut and Delete.
                bool selectionBelongsHere = AllBelongInCollection(AFList, selection);
                removedMenuCommands = new List<AFMenu.MenuCommand>();

                if (selectionBelongsHere == false)
                {
                    removedMenuCommands.Add(AFMenu.MenuCommand.New);
                    removedMenuCommands.Add(AFMenu.MenuCommand.SetAsDefaultPort);
                    removedMenuCommands.Add(AFMenu.MenuCommand.Insert);
                    removedMenuCommands.Add(AFMenu.MenuCommand.Cut);
                    removedMenuCommands.Add(AFMenu.MenuCommand.Delete);
                }

                // DeleteAll is removed whenever anything is selected, whether or not the selection
                // belongs here; with no selection it stays.
                if (selection != null)
                {
                    removedMenuCommands.Add(AFMenu.MenuCommand.DeleteAll);
                }
            }
            else if (CollectionIdentity == AFIdentity.ConfigMismatchReconciliation)
            {
                // Same pattern as the Template branch, with Set As Default Attribute in place of
                // Set As Default Port.
                bool selectionBelongsHere = AllBelongInCollection(AFList, selection);
                removedMenuCommands = new List<AFMenu.MenuCommand>();

                if (selectionBelongsHere == false)
                {
                    removedMenuCommands.Add(AFMenu.MenuCommand.New);
                    removedMenuCommands.Add(AFMenu.MenuCommand.SetAsDefaultAttribute);
                    removedMenuCommands.Add(AFMenu.MenuCommand.Insert);
                    removedMenuCommands.Add(AFMenu.MenuCommand.Cut);
                    removedMenuCommands.Add(AFMenu.MenuCommand.Delete);
                }

                if (selection != null)
                {
                    removedMenuCommands.Add(AFMenu.MenuCommand.DeleteAll);
                }
            }

            // Any other collection identity leaves the list null, so a null result means every
            // command is allowed.
            if (removedMenuCommands == null || removedMenuCommands.Count <= 0)
                return null;

            return removedMenuCommands;
        }

        /// <summary>
        /// Answers for a single command in the current state. It is false only for a command in the
        /// list GetIllegalCommands builds from the current selection, and always true while
        /// inherited members are hidden.
        /// </summary>
        internal bool IsMenuCommandEnabled(AFMenu.MenuCommand command)
        {
            // The following items must not be deleted if 
            // the user has intended to insert them into 
            // this element template instead of the definition.
            if (!IncludeInherited)
                return true;

            List<AFMenu.MenuCommand> removedMenuCommands = GetIllegalCommands(AFSelection);
            if (removedMenuCommands == null || removedMenuCommands.Count <= 0)
                return true;

            if (removedMenuCommands.Contains(command))
                return false;

            return true;
        }

        /// <summary>
        /// Strips the restricted commands from an opening menu. This happens only for
        /// element-template parents with inherited members shown.
        /// </summary>
        private void CheckIllegalInheritedMenuItems(AFMenu afmenu)
        {
            if (afmenu == null || IncludeInherited == false)
                return;

            AFElementTemplate parentTemplate = CollectionParent as AFElementTemplate;
            if (parentTemplate == null)
                return;

            List<AFMenu.MenuCommand> removedMenuCommands = GetIllegalCommands(AFSelection);
            if (removedMenuCommands != null && removedMenuCommands.Count > 0)
            {
                //if we are here, we need to remove some items!
                Remove(afmenu, removedMenuCommands);
                // Removing items can leave separators at the start, doubled in the middle or at
                // the end; these three calls tidy them in that order.
                afmenu.RemoveInitialSeparator();
                afmenu.RemoveRedundantSeparators();
                afmenu.RemoveFinalSeparator();
            }
            return;
        }

        /// <summary>
        /// Runs each time the grid's context menu opens; grids backed by a table keep the menu
        /// unchanged. The steps run in a fixed order. Restrictions and special options come first.
        /// Then the menu is either replaced (paging or case items) or the standard items are
        /// edited. After that come the excluded-attribute toggle, the grid filter, and the
        /// location, health and reason items.
        /// </summary>
        public override void OnMenuOpening(object sender, CancelEventArgs e)
        {
            if (AFTable != null)
                return;

            AFMenu afmenu = sender as AFMenu;
            if (afmenu != null && IncludeInherited == true)
            {
                CheckIllegalInheritedMenuItems(afmenu);
            }
            
            // Special options are skipped in case context because AddCaseContextMenuItems clears
            // the menu and adds them itself; they are also skipped for extended properties.
            if (IsInCaseContext(afmenu) == false && !DisplayingExtendedProperties)
            {
                AddSpecialMenuOptions(afmenu);
            }
            if (afmenu != null)
            {
                // A highlighted paging row replaces the whole menu with paging items, discarding
                // what the steps above added, and ends the handler.
                if (AddPagingContextMenuItems(afmenu))
                {
                    return;
                }

                // Exactly one of these branches edits the menu. The last one runs the case menu
                // builder and, only when that declines, edits the standard items.
                if (DisplayingExtendedProperties)
                {
                    AddExtendedPropertyMenuOptions(afmenu);
                }
                else if (DisplayingTraits)
                {
                    AddTraitMenuOptions(afmenu);
                }
                else if (DisplayingAnnotations)
                {
                    AddAnnotationMenuOptions(afmenu);
                }
                else if (AddCaseContextMenuItems(afmenu) == false)
                {
                    // The menu's own object is the target. The grid selection is used only when
                    // the menu has none, and it is fetched lazily before each use.
                    object target = afmenu.AFObject;
                    AFMenu.MenuCommand cmd = AFMenu.MenuCommand.Delete;

                    // Remove Delete and Cut, or Delete Link, when the target cannot be deleted.
                    if (afmenu.FindMenuItem(cmd) != null)
                    {
                        if (target == null)
                            target = AFSelection;

                        // Cut is removed together with Delete whenever AFHelper says the target
                        // cannot be deleted with that command.
                        if (AFHelper.CanDelete(target, cmd, CollectionParent) == false)
                        {
                            afmenu.RemoveMenuItem(cmd);
                            afmenu.RemoveMenuItem(AFMenu.MenuCommand.Cut);
                        }
                    }

                    // Delete Link is checked on its own with its own command, so a target can keep
                    // Delete Link while losing Delete, or the reverse.
                    cmd = AFMenu.MenuCommand.DeleteLink;
                    if (afmenu.FindMenuItem(cmd) != null)
                    {
                        if (target == null)
                            target = AFSelection;

                        if (AFHelper.CanDelete(target, cmd, CollectionParent) == false)
                        {
                            afmenu.RemoveMenuItem(cmd);
                        }
                    }

                    // A menu that carries no context falls back to the grid's list.
                    if (afmenu.AFContext == null)
                    {
                        afmenu.AFContext = AFList;
                    }

                    // Set the AFFilter in order to support Clear Filter
                    if (AFFilter != null)
                    {
                        afmenu.AFFilter = AFFilter;
                    }

                    // Paste starts disabled. It is enabled only when the clipboard holds an AF
                    // object, the list is valid, and ClipboardHelper accepts the list's identity
                    // (or the search identity) as a drop target.
                    ToolStripMenuItem pasteMenuItem = afmenu.FindMenuItem(AFMenu.MenuCommand.Paste);

                    if (pasteMenuItem != null)
                    {
                        bool fEnablePasteMenuItem = false;

                        if (ClipboardHelper.IsAFObjectOnClipboard && AFValid(AFList))
                        {
                            AFIdentity iAFType = AFList.Identity;

                            // For a search, the paste target is the search identity.
                            if (this.AFSearchBase != null)
                            {
                                iAFType = AFSearchBase.SearchIdentity;
                            }
                            fEnablePasteMenuItem = ClipboardHelper.ValidDropTarget(iAFType);
                            if (fEnablePasteMenuItem)
                            {
                                // Pasting an analysis rule onto an analysis rule is allowed only
                                // when the target's plug-in supports child rules; other clipboard
                                // contents keep the drop-target result.
                                AFAnalysisRule ar = target as AFAnalysisRule;
                                if (ar != null)
                                {
                                    AFElementType eltype = 0;
                                    AFIdentity iClipboardAFIdentity = ClipboardHelper.GetClipboardAFIdentity(out eltype);
                                    if (iClipboardAFIdentity == AFIdentity.AnalysisRule)
                                    {
                                        fEnablePasteMenuItem = AFAnalysisRule.SupportsChildAnalysisRule(ar.PlugIn);
                                    }
                                }
                            }
                        }

                        pasteMenuItem.Enabled = fEnablePasteMenuItem;

                        // Paste Reference is looked at only when a Paste item exists. It can be on
                        // only when Paste is on, the target is an AFElements, AFElement or
                        // AFModel, and AFHelper accepts the clipboard identity for references.
                        ToolStripMenuItem pasteReferenceMenuItem = afmenu.FindMenuItem(AFMenu.MenuCommand.PasteReference);
                        if (pasteReferenceMenuItem != null)
                        {
                            bool fEnablePasteReferenceMenuItem = false;

                            if (fEnablePasteMenuItem == true)
                            {
                                // PasteReference enabled if menu target is AFElements, AFElement, or AFModel
                                if (target is AFElements || target is AFElement || target is AFModel)
                                {
                                    AFElementType elementType;
                                    fEnablePasteReferenceMenuItem = AFHelper.IsPasteReferenceIdentity(ClipboardHelper.GetClipboardAFIdentity(out elementType));
                                }
                            }

                            pasteReferenceMenuItem.Enabled = fEnablePasteReferenceMenuItem;
                        }
                    }

                    // Copy Path and Copy Cell are both placed relative to Copy.
                    afmenu.InsertMenuItemAfter(AFMenu.MenuCommand.CopyPath, AFMenu.MenuCommand.Copy);
                    ToolStripMenuItem insertedMenuItem = afmenu.InsertMenuItemAfter(AFMenu.MenuCommand.CopyCell, AFMenu.MenuCommand.Copy);
                    // Copy Cell is turned off whenever the target is an array or list rather than
                    // a single object.
                    if (insertedMenuItem != null)
                    {
                        if (target == null)
                            target = AFSelection;

                        // Currently CopyCell does not support Copy All. 
                        insertedMenuItem.Enabled = !((target is Array) || (target is IList));
                    }

                    // Change Display UOM is added only for attributes in CreateConfig and
                    // QualitySystemState lists. It is enabled only when GetUOM finds a unit for
                    // that attribute.
                    if (AFValid(AFList))
                    {
                        if (AFList.Identity == AFIdentity.CreateConfig || AFList.Identity == AFIdentity.QualitySystemState)
                        {
                            if (afmenu.AFObject is AFAttribute)
                            {
                                ToolStripMenuItem changeDisplayUOMMenuItem = AddChangeDisplayUOM(afmenu);
                                if (changeDisplayUOMMenuItem != null)
                                {
                                    AFAttribute attribute = afmenu.AFObject as AFAttribute;
                                    UOM uom = GetUOM(attribute);
                                    changeDisplayUOMMenuItem.Enabled = (uom != null);
                                }
                            }
                        }
                    }
                }

                // This sits outside the branches above, so it also runs for extended-property,
                // trait, annotation and case menus. Exactly one of the two toggle items goes
                // before Refresh, offering the opposite of the current ShowExcludedAttributes
                // setting. Trait views never get either item.
                if (AFOperations.ServerSupportsExcludedAndHidden == true)
                {
                    if (this.AFObject is AFAttribute || this.AFObject is AFAttributes)
                    {
                        if (DisplayingTraits == false)
                        {
                            if (AFOperations.ShowExcludedAttributes == true)
                            {
                                afmenu.InsertMenuItemBefore(AFMenu.MenuCommand.HideExcludedAttributes, AFMenu.MenuCommand.Refresh);
                            }
                            else
                            {
                                afmenu.InsertMenuItemBefore(AFMenu.MenuCommand.ShowExcludedAttributes, AFMenu.MenuCommand.Refresh);
                            }
                        }
                    }
                }

                // Let the user clear filters that were applied in the grid.
                if (mFilteredGridRows != null)
                {
                    // This runs after the AFFilter assignment above, so a filter applied in the
                    // grid's own rows replaces it, and Clear Filter then acts on those rows.
                    afmenu.AFFilter = new AFFilterObject(mFilteredGridRows);
                }

                // When nothing is highlighted on a list of attributes or attribute templates,
                // add the location, health and reason items.
                if ((this.AFObject is AFAttributes || this.AFObject is AFAttributeTemplates) && HighlightedRowCount == 0)
                {
                    // Location, health and reason items are added only when the grid shows
                    // attributes or attribute templates and no row is highlighted.
                    AFMenu.MenuCommand? lastAddedRef = null;

                    AFAttributes attribs = this.AFObject as AFAttributes;
                    if (attribs != null)
                    {
                        // The location item is first tried beside Categorize. A null return means
                        // it could not go there, so location and health go beside Column
                        // Visibility instead. The reason item then tries Categorize and falls back
                        // to Column Visibility the same way.
                        if (afmenu.InsertMenuItemLocationOfElementBeside(attribs.Element, AFMenu.MenuCommand.Categorize, false) == null)
                        {
                            // Cannot change categories so place Categories/Health under Columns
                            afmenu.InsertMenuItemLocationOfElementBeside(attribs.Element, AFMenu.MenuCommand.ColumnVisibility, true);
                            afmenu.InsertMenuItemHealthOfElementBeside(attribs.Element, AFMenu.MenuCommand.ColumnVisibility, true);
                            lastAddedRef = AFMenu.MenuCommand.LocationOfElement;

                            if (afmenu.InsertMenuItemReasonForEventFrame(attribs.Element, AFMenu.MenuCommand.Categorize, true) == null)
                            {
                                afmenu.InsertMenuItemReasonForEventFrame(attribs.Element, AFMenu.MenuCommand.ColumnVisibility, true);
                            }
                        }
                        else
                        {
                            // When location was placed beside Categorize, reason and health are
                            // placed beside the location item.
                            afmenu.InsertMenuItemReasonForEventFrame(attribs.Element, AFMenu.MenuCommand.LocationOfElement, false);
                            afmenu.InsertMenuItemHealthOfElementBeside(attribs.Element, AFMenu.MenuCommand.LocationOfElement, false);
                        }
                        // In both paths the closing separator is placed after the reason item.
                        lastAddedRef = AFMenu.MenuCommand.ReasonForEventFrame;
                    }
                    else
                    {
                        // Same layout for attribute templates, keyed by the instance type of the
                        // list's element template.
                        AFAttributeTemplates attribTs = this.AFObject as AFAttributeTemplates;

                        // ElementTemplate can be null here; every call below is guarded with ?.
                        ToolStripMenuItem resultMI = afmenu.InsertMenuItemLocationOfElementTemplateBefore(attribTs.ElementTemplate?.InstanceType, AFMenu.MenuCommand.Categorize);
                        if (resultMI == null)
                        {
                            // Cannot change categories so place Categories/Health under Columns
                            afmenu.InsertMenuItemLocationOfElementTemplateBefore(attribTs.ElementTemplate?.InstanceType, AFMenu.MenuCommand.ColumnVisibility);
                            afmenu.InsertMenuItemHealthForElementTemplate(attribTs.ElementTemplate?.InstanceType, AFMenu.MenuCommand.ColumnVisibility, true);
                            lastAddedRef = AFMenu.MenuCommand.HealthOfElementTemplate;

                            if (afmenu.InsertMenuItemReasonForEventFrameTemplate(attribTs.ElementTemplate?.InstanceType, AFMenu.MenuCommand.Categorize, true) == null)
                            {
                                afmenu.InsertMenuItemReasonForEventFrameTemplate(attribTs.ElementTemplate?.InstanceType, AFMenu.MenuCommand.ColumnVisibility, true);
                            }
                        }
                        else
                        {
                            afmenu.InsertMenuItemReasonForEventFrameTemplate(attribTs.ElementTemplate?.InstanceType, AFMenu.MenuCommand.LocationOfElementTemplate, false);
                            afmenu.InsertMenuItemHealthForElementTemplate(attribTs.ElementTemplate?.InstanceType, AFMenu.MenuCommand.LocationOfElementTemplate, false);
                        }
                        lastAddedRef = AFMenu.MenuCommand.ReasonForEventFrameTemplate;
                    }

                    if (lastAddedRef != null)
                        afmenu.InsertSeparatorAfter((AFMenu.MenuCommand)lastAddedRef);
                }
            }
        }

        /// <summary>
        /// Overload for callers that do not need to know where the item was placed.
        /// </summary>
        private ToolStripMenuItem AddChangeDisplayUOM(AFMenu afmenu)
        {
            bool addedToTop = false;
            return AddChangeDisplayUOM(afmenu, ref addedToTop);
        }

        /// <summary>
        /// Returns the existing Change Display UOM item, or adds one before Refresh, or, when that
        /// insert returns null, adds it at index 0 of the top-level items. addedToTop is true only
        /// in that last case, which lets callers skip a separator. Null is returned for a null menu
        /// or when both placements fail.
        /// </summary>
        private ToolStripMenuItem AddChangeDisplayUOM(AFMenu afmenu, ref bool addedToTop)
        {
            addedToTop = false;
            if (afmenu == null)
                return null;

            ToolStripMenuItem changeDisplayUOMMenuItem = afmenu.FindMenuItem(AFMenu.MenuCommand.ChangeDisplayUOM);
            if (changeDisplayUOMMenuItem == null)
            {
                // Insert the 'Change Display UOM' item right above 'Refresh'
                changeDisplayUOMMenuItem = afmenu.InsertMenuItemBefore(AFMenu.MenuCommand.ChangeDisplayUOM, AFMenu.MenuCommand.Refresh);
                
                // If it could not be placed there, stick it in the first spot
                if (changeDisplayUOMMenuItem == null)
                {
                    changeDisplayUOMMenuItem = afmenu.InsertMenuItemParent(afmenu.Items, AFMenu.MenuCommand.ChangeDisplayUOM, 0);
                    addedToTop = (changeDisplayUOMMenuItem != null);
                }
            }
            return changeDisplayUOMMenuItem;
        }

        /// <summary>
        /// Maps a grid object to its case result. An AFResult is returned as is, and an attribute
        /// is looked up in the case's Results. Anything else, or a missing case, yields null.
        /// </summary>
        protected AFResult GetResult(object inObj, AFCase theCase)
        {
            AFResult retObj = null;
            if (inObj is AFResult)
                return (AFResult)inObj;

            if (theCase == null)
                return retObj;

            AFAttribute attr = inObj as AFAttribute;
            if (attr == null)
                return retObj;

            return theCase.Results[attr];
        }

        /// <summary>
        /// Classifies the selection against the current case context, and the flags can be true
        /// together. For example, a list holding one attribute with an adjusted result and one with
        /// no result sets all three. An empty list leaves all three false, as does a null selection
        /// or a missing case context. A single object sets exactly one of result or non-result.
        /// </summary>
        protected void ResultStatus(object selection, out bool containsResult, out bool containsNonResult, out bool containsAdjustment)
        {
            containsResult = false;
            containsNonResult = false;
            containsAdjustment = false;
            if (mCaseContext == null || selection == null)
                return;

            IList selList = selection as IList;
            if (selList != null)
            {
                foreach (object o in selList)
                {
                    AFResult r = GetResult(o, mCaseContext);
                    if (r != null)
                    {
                        containsResult = true;
                        if (r.IsAdjusted)
                        {
                            containsAdjustment = true;
                        }
                    }
                    else
                    {
                        containsNonResult = true;
                    }
                }
            }
            else
            {
                AFResult r = GetResult(selection, mCaseContext);
                if (r != null)
                {
                    containsResult = true;
                    containsAdjustment = r.IsAdjusted;
                }
                else
                {
                    containsNonResult = true;
                }
            }
        }

        /// <summary>
        /// True only when a menu and a case context both exist and the list is valid with Case or
        /// AnalysisItem items; the case menu builder depends on this test.
        /// </summary>
        protected bool IsInCaseContext(AFMenu afmenu)
        {
            if (afmenu != null && mCaseContext != null)
            {
                if (AFValid(AFList) == false || (AFList.ItemIdentity != AFIdentity.Case && AFList.ItemIdentity != AFIdentity.AnalysisItem))
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// When exactly one row is highlighted and it is a paging row, replaces the menu with
        /// Previous Page, the page-number dialog and Next Page, and returns true.
        /// </summary>
        protected bool AddPagingContextMenuItems(AFMenu afmenu)
        {
            if (afmenu != null)
            {
                AFGridViewRows highRows = AllHighlightedRows();
                if (highRows != null && highRows.Count == 1 && highRows[0].IsPageRow)
                {
                    // Clearing first means no other item survives on a paging row's menu.
                    afmenu.Items.Clear();
                    afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.PreviousPage);
                    afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.ShowSelectPageNumberDialog);
                    afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.NextPage);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Click-side counterpart of AddPagingContextMenuItems. The clicked item's MergeIndex holds
        /// its command value. That value is compared with the three paging commands and mapped to
        /// the page row's matching command for ShowPage. The event is marked handled as soon as a
        /// paging row is found, but true is returned only when one of the three matched.
        /// </summary>
        protected bool HandlePagingContextMenuItems(AFMenu afmenu, MenuItemClickedEventArgs e)
        {
            if (afmenu != null)
            {
                AFGridViewRows highRows = AllHighlightedRows();
                if (highRows != null && highRows.Count == 1 && highRows[0].IsPageRow)
                {
                    AFGridViewPageRow pageRow = highRows[0] as AFGridViewPageRow;
                    if (pageRow != null)
                    {
                        e.Handled = true;
                        string command = null;

                        if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.PreviousPage)
                        {
                            command = AFGridViewPageRow.Previous;
                        }
                        else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.ShowSelectPageNumberDialog)
                        {
                            command = AFGridViewPageRow.PagingDialog;
                        }
                        else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.NextPage)
                        {
                            command = AFGridViewPageRow.Next;
                        }

                        if (string.IsNullOrEmpty(command) == false)
                        {
                            ShowPage(pageRow, command);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the menu for case analysis, returning false and leaving the menu alone outside
        /// case context. Every editing item is disabled when the grid is read-only or the case is
        /// read-only by security.
        /// </summary>
        protected bool AddCaseContextMenuItems(AFMenu afmenu)
        {
            if (IsInCaseContext(afmenu) == false || AFValid(AFList) == false)
            {
                return false;
            }

            // Clearing drops whatever OnMenuOpening added before this call, so special options are
            // added again here first.
            afmenu.Items.Clear();
            AddSpecialMenuOptions(afmenu);

            object selected = AFSelection;
            IList selectedA = selected as IList;
            bool bReadOnly = ReadOnly || AFHelper.IsSecurityReadOnly(mCaseContext);
            // Special check in case user has not selected anything in settings list.
            bool bEnabled = true;

            // Selection-based items need a non-null selection and, for a list, at least one item;
            // a single non-list object counts as selected.
            if (selected == null)
            {
                bEnabled = false;
            }
            else
            {
                bEnabled = ((selectedA == null) || (selectedA.Count > 0));
            }

            bool hasAResult = false;
            bool hasNonResult = false;
            bool bHasAdjustment = false;
            bool isCaseList = (AFList.ItemIdentity == AFIdentity.Case);
            ResultStatus(selected, out hasAResult, out hasNonResult, out bHasAdjustment);

            // Analysis-item lists get Add Input, enabled when some selected item has no result,
            // plus Reset Result. Case lists get Reset Result plus three whole-case resets that
            // need only write access.
            if (AFList.ItemIdentity == AFIdentity.AnalysisItem)
            {
                afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.AddInput).Enabled = (bReadOnly == false && bEnabled && hasNonResult);
                // Reset Result needs a result in the selection. A single selected object with an
                // adjustment disables it, while a list selection keeps it on. For example, one
                // adjusted attribute gives false, but two attributes with results, one adjusted,
                // give true.
                afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.ResetResult).Enabled = (bReadOnly == false && bEnabled && hasAResult && (selectedA != null || !bHasAdjustment));
            }
            else if (isCaseList)
            {
                afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.ResetResult).Enabled = (bReadOnly == false && bEnabled && hasAResult && (selectedA != null || !bHasAdjustment));
                afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.ResetInputs).Enabled = (bReadOnly == false);
                afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.ResetOutputs).Enabled = (bReadOnly == false);
                afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.ResetAllResults).Enabled = (bReadOnly == false);
            }

            afmenu.AddSeparator();

            // New adjustments are offered for analysis items and cases.
            if (AFList.ItemIdentity == AFIdentity.AnalysisItem || AFList.ItemIdentity == AFIdentity.Case)
            {
                // New Adjustment needs exactly one selected item, either a single object or a
                // one-item list.
                afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.NewAdjustment).Enabled = (bReadOnly == false && bEnabled && (selectedA == null || selectedA.Count == 1));
            }

            afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.Adjustments).Enabled = (bReadOnly == false && bEnabled && bHasAdjustment);
            afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.ClearAdjustment).Enabled = (bReadOnly == false && bEnabled && bHasAdjustment);
            ToolStripMenuItem clearAllAdjustmentsMenu = afmenu.AddMenuItem(afmenu.Items, AFMenu.MenuCommand.ClearAllAdjustments);
            // Clear All Adjustments looks at the whole case rather than the selection, and applies
            // to case lists only.
            AFCollectionList<AFAdjustment> adjustments = mCaseContext.GetAdjustments();
            clearAllAdjustmentsMenu.Enabled = (bReadOnly == false && isCaseList && adjustments != null && adjustments.Count > 0);

            // bAdded reports whether Change Display UOM went to the top of the menu; only when it
            // did not is a separator put after Clear All Adjustments.
            bool bAdded = false;
            ToolStripMenuItem changeDisplayUOMMenuItem = AddChangeDisplayUOM(afmenu, ref bAdded);

            // Only need a separator if Change Display UOM was not inserted at the top
            if (bAdded == false)
                afmenu.InsertSeparatorAfter(AFMenu.MenuCommand.ClearAllAdjustments);

            // Changing the display unit, like New Adjustment, needs a single selected item.
            changeDisplayUOMMenuItem.Enabled = (bReadOnly == false && bEnabled && (selectedA == null || selectedA.Count == 1));

            return true;
        }

        /// <summary>
        /// Recognises a model list by the list's runtime type rather than by its identity.
        /// </summary>
        protected bool IsModelCollection
        {
            get
            {
                // Specific API test for AFModel list.
                return AFList is AFNamedCollectionList<AFModel>;
            }
        }

        /// <summary>
        /// Deletes element links for the selected rows of element or model lists.
        /// DeleteLinkSelectionRows returns the links and, through rowList, the rows. The delete
        /// runs only when the two counts match and are not zero, so three rows yielding two links
        /// delete nothing. prompt is passed on to AFOperations.DeleteLinks.
        /// </summary>
        protected void DeleteElementLinks(bool prompt)
        {
            // Only element and model lists support deleting element links.
            if (AFListIdentity != AFIdentity.Elements && IsModelCollection == false)
            {
                return;
            }

            ArrayList rowList = null;
            ArrayList linkList = DeleteLinkSelectionRows(out rowList);

            // Only delete when every selected row has a link.
            if (linkList != null && rowList != null && linkList.Count > 0 && linkList.Count == rowList.Count)
            {
                AFOperations.DeleteLinks(this, linkList, rowList, prompt);
            }
        }
		
        /// <summary>
        /// Event-frame counterpart of DeleteElementLinks. It is allowed for event frame lists and
        /// for grids driven by an event frame search, and the same count rule applies.
        /// </summary>
        protected void DeleteEventFrameLinks(bool prompt)
        {
            // Only event frame lists and event frame searches support deleting event frame links.
            if (AFListIdentity != AFIdentity.EventFrame && AFSearchBase is AFEventFrameSearch == false)
            {
                return;
            }

            ArrayList rowList = null;
            ArrayList linkList = DeleteLinkSelectionRows(out rowList);

            // Only delete when every selected row has a link.
            if (linkList != null && rowList != null && linkList.Count > 0 && linkList.Count == rowList.Count)
            {
                AFOperations.DeleteLinks(this, linkList, rowList, prompt);
            }
        }

        // For the use of setting the Parent of something like a Category in AFCategory[] form which 
        // can't be done from within the CategorizeForm because it is not passed the grid Row  
        // from a ShowProperties call
        protected object SavedParent
        {
            // Set by OverrideNewPrompt for commands that ask to save their parent, and only when
            // that parent is not a list.
            get { return mSavedParent; }
            set { mSavedParent = value; }
        }

        /// <summary>
        /// GetParentGroupRow() returns the first parent grid row of the startingRowIndex that IsGroupRow showing the group information for the row rather than what it represents.
        /// </summary>
        /// <returns>GetParentGroupRow() returns the first parent grid row of the startingRowIndex that IsGroupRow showing the group information for the row rather than what it represents.</returns>
        protected AFGridViewRow GetParentGroupRow(int startingRowIndex)
        {
            // Returns null for an invalid index or when no grouping is set. The walk starts at the
            // row itself, so a group row returns itself, and it follows ParentRow upward. Null at
            // the end means no group row lies above.
            if (ValidRow(startingRowIndex) == false || !GroupingIsSet)
            {
                return null;
            }

            AFGridViewRow row = Rows[startingRowIndex];
            while (row != null)
            {
                if (row.IsGroupRow == true)
                    break;
                row = row.ParentRow;
            }
            return row;
        }

        /// <summary>
        /// GetGroupReferenceType() uses the one and only highlighted row to find the parent Group row.tag. This is the AFReferenceType of the group.
        /// </summary>
        /// <returns>If the group row for the selected cell/row an AFReferenceType, returns it. Null otherwise.</returns>
        protected AFReferenceType GetGroupReferenceType()
        {
            // Needs reference types shown and exactly one highlighted row. The group row's Tag is
            // cast with as, so a group of another kind yields null.
            AFReferenceType refType = null;

            if (this.ShowReferenceTypes == true && HighlightedRowCount == 1)
            {
                if (this.CurrentSelection != null)
                {
                    AFGridViewRow parentRow = GetParentGroupRow(this.CurrentSelection.RowIndex);
                    if (parentRow != null)
                    {
                        refType = parentRow.Tag as AFReferenceType;
                    }
                }
            }
            return refType;
        }

        /// <summary>
        /// GetGroupElementTemplate() uses the one and only highlighted row to find the parent Group row.tag. This is the AFElementTemplate of the group.
        /// </summary>
        /// <returns>If the group row for the selected cell/row an AFElementTemplate, returns it. Null otherwise.</returns>
        protected AFElementTemplate GetGroupElementTemplate()
        {
            // Same lookup for element templates, gated by ShowTemplates.
            AFElementTemplate eltype = null;

            if (this.ShowTemplates == true && HighlightedRowCount == 1)
            {
                if (this.CurrentSelection != null)
                {
                    AFGridViewRow parentRow = GetParentGroupRow(this.CurrentSelection.RowIndex);
                    if (parentRow != null )
                    {
                        eltype = parentRow.Tag as AFElementTemplate;
                    }
                }
            }
            return eltype;
        }

        /// <summary>
        /// Same lookup for layers, gated by ShowLayers and one highlighted row; OverrideNewPrompt
        /// uses it only for new elements and models.
        /// </summary>
        protected OSIsoft.AF.Modeling.AFLayer GetGroupLayer()
        {
            OSIsoft.AF.Modeling.AFLayer layer = null;
            if (ShowLayers && HighlightedRowCount == 1)
            {
                if (CurrentSelection != null)
                {
                    AFGridViewRow parentRow = GetParentGroupRow(CurrentSelection.RowIndex);
                    if (parentRow != null)
                    {
                        layer = parentRow.Tag as OSIsoft.AF.Modeling.AFLayer;
                    }
                }
            }
            return layer;
        }

        protected AFCategory GetGroupCategory()
        {
            // Same lookup for categories, gated by ShowCategories.
            AFCategory cat = null;
           
            if (this.ShowCategories == true && HighlightedRowCount == 1)
            {
                if (this.CurrentSelection != null)
                {
                    AFGridViewRow parentRow = GetParentGroupRow(this.CurrentSelection.RowIndex);
                    if (parentRow != null)
                    {
                        cat = parentRow.Tag as AFCategory;
                    }
                }
            }
            return cat;
        }

        /// <summary>
        /// Based upon the menucommand that was chosen from a context-sensitive menu, determine if the form should be displayed to
        /// obtain information before completing an command or whether the command should bypass the prompt and simply complete its work.
        /// </summary>
        /// <param name="command">The AFMenu.MenuCommand that was clicked on for a context-sensitive menu provided by a control.</param>
        /// <param name="overrideNew">Set when the command is handled here rather than through the default New behavior.</param>
        /// <param name="saveParent">Set when the parent of the command should be saved before the command runs.</param>
        /// <returns>true if the form for obtaining information prior to action, false if no form will be displayed and the command will simply complete its work.</returns>
        protected bool ShowProperties(AFMenu.MenuCommand command, ref bool overrideNew, ref bool saveParent)
        {
            // Starts from showing the dialog. overrideNew and saveParent are only ever set to true
            // here, so callers start them as false. Commands not listed keep the dialog and leave
            // both flags alone.
            bool showProps = true;

            switch (command)
            {
                // For New, the list identity decides both flags. A PIPoint list, for instance, is
                // handled here with the dialog, while a CreateConfig list is handled here without
                // it.
                case AFMenu.MenuCommand.New:
                    // These items cannot be created through the properties dialog.
                    if (AFValid(AFList) == true)
                    {
                        overrideNew = ((AFList.Identity == AFIdentity.CreateConfig) || 
                                        (AFList.Identity == AFIdentity.ConfigMismatchReconciliation) || 
                                        (AFList.Identity == AFIdentity.HiddenAttributes) || 
                                        (AFList.Identity == AFIdentity.HiddenNotConfigAcknowledged) || 
                                        (AFList.Identity == AFIdentity.PIPoint) || 
                                        (AFList.Identity == AFIdentity.PIServer) || 
                                        ((AFList.Identity == AFIdentity.DataReference) && 
                                            ((AFList.Identity == AFIdentity.Template) || 
                                            (AFList.Identity == AFIdentity.Model))
                                        )
                                      );
                    }

                    if (AFValid(AFList) == true)
                    {
                        showProps = ((AFList.Identity != AFIdentity.CreateConfig) && 
                                        (AFList.Identity != AFIdentity.QualitySystemState) &&
                                        (AFList.Identity != AFIdentity.ConfigMismatchReconciliation) && 
                                        (AFList.Identity != AFIdentity.Template) && 
                                        (AFList.Identity != AFIdentity.Model)
                                    );
                    }

                    break;

                // Child attributes and child attribute templates are created without a dialog, and
                // their parent is saved.
                case AFMenu.MenuCommand.NewChildAttribute:
                case AFMenu.MenuCommand.NewChildAttributeTemplate:
                    overrideNew = true;
                    showProps = false;
                    saveParent = true;
                    break;
                // Element, model and event frame commands are always handled here and keep the
                // dialog.
                case AFMenu.MenuCommand.NewElement:
                case AFMenu.MenuCommand.NewModel:
                case AFMenu.MenuCommand.NewEventFrame:
                case AFMenu.MenuCommand.NewChildElement:
                case AFMenu.MenuCommand.NewChildEventFrame:
                    overrideNew = true;
                    break;
                
                // Attributes added to an analysis-item list skip the dialog; an invalid list keeps
                // it.
                case AFMenu.MenuCommand.NewAttribute:
                    if (AFValid(AFList))
                    {
                        showProps = (AFList.ItemIdentity != AFIdentity.AnalysisItem);
                    }
                    else
                    {
                        showProps = true;
                    }
                    overrideNew = true;
                    break;

                // Ports skip the dialog in a PIPointsConfigSet list.
                case AFMenu.MenuCommand.NewPort:
                    if (AFValid(AFList))
                    {
                        showProps = (AFList.ItemIdentity != AFIdentity.PIPointsConfigSet);
                    }
                    else
                    {
                        showProps = true;
                    }
                    overrideNew = true;
                    break;

                // Attribute templates skip the dialog when the list's items are attribute
                // templates.
                case AFMenu.MenuCommand.NewAttributeTemplate:
                    if(AFValid(AFList))
                    {
                        showProps = (AFList.ItemIdentity != AFIdentity.AttributeTemplates);
                    }
                    else
                    {
                        showProps = true;
                    }
                    overrideNew = true;
                    break;

                // Reference types are made without a dialog; analysis templates and categories
                // keep it.
                case AFMenu.MenuCommand.NewReferenceType:
                    showProps = false;
                    overrideNew = true;
                    break;
                case AFMenu.MenuCommand.NewAnalysisTemplate:
                    showProps = true;
                    overrideNew = true;
                    break;
                case AFMenu.MenuCommand.NewCategory:
                    overrideNew = true;
                    break;
            }
            return showProps;
        }

        /// <summary>
        /// Handles the New commands clicked on a context-sensitive menu of the grid. Determines through ShowProperties() whether
        /// the default New behavior is overridden and whether a form is shown, then finds the parent for the new item and performs the command.
        /// </summary>
        /// <param name="e">The MenuItemClickedEventArgs which has the clicked MenuCommand.</param>
        /// <returns>true if the command was handled here.</returns>
        protected bool OverrideNewPrompt(MenuItemClickedEventArgs e)
        {
            // Handle any possible AddCommand...
            AFMenu.MenuCommand command = (AFMenu.MenuCommand)e.ClickedItem.MergeIndex;
            // ShowProperties decides whether this method handles the command. When overrideNew
            // stays false, nothing is created and the event is not marked handled.
            bool overrideNew = false;
            bool saveParent = false;
            bool showProps = ShowProperties(command, ref overrideNew, ref saveParent);

            // Needed for New... and the Set New... commands
            bool hasSelection = false;
            bool hasRefTypeOrTemplateOrCategory = false;
            bool isSelectionListbased = false;

            bool bConfiguration = false;
            int highCount = HighlightedRowCount;
            AFReferenceType refType = null;
            AFElementTemplate eltype = null;
            AFCategory category = null;
            AFLayer layer = null;
            // Each case sets how the parent will be chosen. hasSelection makes the current row's
            // parent tag the first choice, and bConfiguration stops the selection from being used
            // as parent.
            switch (command)
            {
                case AFMenu.MenuCommand.New:
                    hasSelection = true;
                    break;
                // A command is selection-based when it creates a child of the selection. That
                // covers New Child Element, New Child Event Frame, and New Event Frame while an
                // element is selected.
                case AFMenu.MenuCommand.NewElement:
                case AFMenu.MenuCommand.NewModel:
                case AFMenu.MenuCommand.NewEventFrame:
                case AFMenu.MenuCommand.NewChildElement:
                case AFMenu.MenuCommand.NewChildEventFrame:
                    // Case for when the new command handles as child of selection.
                    isSelectionListbased = (command == AFMenu.MenuCommand.NewChildElement || command == AFMenu.MenuCommand.NewChildEventFrame || (command == AFMenu.MenuCommand.NewEventFrame && AFSelection as AFElement != null));
                    // In a grouped grid with a non-child command, the highlighted row's group
                    // supplies a reference type, template and category for the new item; a layer
                    // is read only for elements and models.
                    if (isSelectionListbased == false && GroupingIsSet == true )
                    {
                        // This way the AFReferenceType is included in the new...
                        refType = GetGroupReferenceType();
                        // This way the AFElementType Type is included in the new...
                        eltype = GetGroupElementTemplate();
                        // This way the AFCategory is included in the new...
                        category = GetGroupCategory();
                        if (command == AFMenu.MenuCommand.NewElement || command == AFMenu.MenuCommand.NewModel)
                        {
                            layer = GetGroupLayer();
                        }
                        hasRefTypeOrTemplateOrCategory = (refType != null || eltype != null || category != null);
                    }
                    // For example, New Element with two rows highlighted in an ungrouped list sets
                    // hasSelection, so the parent comes from the current row's parent tag. With
                    // one row in an event frame attribute template list it does not.
                    hasSelection = (isSelectionListbased == false && highCount > 0);
                    // Do not use the selection if there is only one row and the list is of event frame attribute templates
                    if (highCount == 1 && AFListIdentity == AFIdentity.EventFrameAttributeTemplates)
                    {
                        hasSelection = false;
                    }
                    break;
                case AFMenu.MenuCommand.NewPort:
                    // With inherited members shown, new ports and attribute templates never take
                    // the selection as parent and fall back to the list.
                    bConfiguration = IncludeInherited;
                    break;

                case AFMenu.MenuCommand.NewAttributeTemplate:
                    bConfiguration = IncludeInherited;
                    break;
            }
            // With both bounds at NewCategory, the range test matches that command alone; New
            // Child Event Frame is matched as well.
            if (GroupingIsSet == true)
            {
                // need to save off for reselecting categories after the categories are completed.
                if ((command >= AFMenu.MenuCommand.NewCategory) && (command <= AFMenu.MenuCommand.NewCategory) ||
                        command == AFMenu.MenuCommand.NewChildEventFrame)
                {
                    ThePreservedLastSelectedItem = PreserveLastSelectedItem();
                }
            }
            // The parent is resolved in order: first the current row's parent tag when
            // hasSelection is set, then the selection unless bConfiguration is set, then the list
            // itself.
            if (overrideNew == true)
            {
                e.Handled = true;
                object selected = null;

                object parent = null;

                // Use the parent of the current selection when there is one.
                if (hasSelection == true)
                {
                    parent = GetParentTag(CurrentSelection, IncludeInherited);
                }

                // Otherwise use the selection itself, unless inherited configuration is shown.
                if (parent == null && bConfiguration == false)
                {
                    parent = AFSelection;
                }
                // The list is the target if still not yet defined.
                if (parent == null)
                {
                    parent = AFList;
                }

                // A list parent is never saved, so SavedParent keeps its previous value in that
                // case.
                if (saveParent == true && parent is IList == false)
                {
                    SavedParent = parent;
                }

                // Handle most cases; a new element is also added to the grouped layer.
                if (hasRefTypeOrTemplateOrCategory == false)
                {
                    // Initializing is on during the command only when a layer will receive the new
                    // element, and finally turns it off even if PerformCommand throws. A returned
                    // element is then added to the layer and queued for selection.
                    try
                    {
                        Initializing = (layer != null);
                        selected = AFOperations.PerformCommand(this, command, parent, AFContext, AFFilter, AFPath, showProps);
                        Initializing = false;
                        if (layer != null && selected is AFElement)
                        {
                            layer.Elements.Add(selected as AFElement);
                            DelayedSelection = selected;
                        }
                    }
                    finally
                    {
                        Initializing = false;
                    }
                }
                else
                {
                    switch (command)
                    {
                        // Handle commands that support ReferenceType, Template, or Category selection being requested from the context menu.
                        case AFMenu.MenuCommand.NewElement:
                        case AFMenu.MenuCommand.NewChildElement:
                            // Group-aware creation passes the group's template, reference type and
                            // category. The layer, if any, is not applied on this path, and
                            // NewModel takes no filter. Other commands leave selected null.
                            selected = AFOperations.NewElement(this, command, parent, AFContext, AFFilter, AFPath, ReadOnly, null, eltype, refType, category, showProps);
                            break;
                        case AFMenu.MenuCommand.NewModel:
                            selected = AFOperations.NewModel(this, command, parent, AFContext, AFPath, ReadOnly, null, eltype, refType, category, showProps);
                            break;
                        case AFMenu.MenuCommand.NewEventFrame:
                        case AFMenu.MenuCommand.NewChildEventFrame:
                            selected = AFOperations.NewEventFrame(this, command, parent, AFContext, AFFilter, AFPath, ReadOnly, null, eltype, refType, category, showProps);
                            break;
                    }
                }

                // A new non-child item is queued for selection only when its identity belongs in
                // this grid's collection.
                if (selected != null && isSelectionListbased == false)
                {
                    if (BelongsInCollection(AFHelper.GetIdentity(selected)) == true)
                    {
                        DelayedSelection = selected;
                    }
                }
                else
                {
                    // If nothing was returned, refresh the list in case items were created on the server.
                    if (AFValid(AFList) == true && selected == null)
                    {
                        // When nothing came back and the list is a System or Database list not
                        // driven by a search, the whole list is marked for refresh. A child
                        // command that did return an item leaves the grid as it is.
                        switch (AFList.Identity)
                        {
                            case AFIdentity.System:
                            case AFIdentity.Database:
                                if (this.AFSearchBase == null)
                                {
                                    RefreshAllObject = AFList;
                                }
                                break;
                        }
                    }
                }
            }
            // True means the command was handled here and the event was marked handled.
            return overrideNew;
        }
    }
}
