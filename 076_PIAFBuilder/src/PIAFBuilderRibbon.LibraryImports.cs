/*
 * Ribbon click handlers that pull AF objects (categories, templates, enumeration and PI state
 * sets, reference types, units of measure, contacts, notification endpoints and elements) into the
 * workbook. Each handler first requires InitializeOperation to return true, then gets a collection
 * either from a picker dialog (the Find handlers) or straight from db or ps (the Import handlers).
 * It then calls GetImportOptions, which fills the shared fields importTypeList and
 * importColHeaderList through out parameters. Only when that call returns true and both fields are
 * non-null does it hand the collection to ImportObject. Several Import handlers also require ps
 * and db to be non-null just before ImportObject.
 */
using Microsoft.Office.Tools.Ribbon;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PIAFBuilder.Properties;
using Excel = Microsoft.Office.Interop.Excel;
using OSIsoft.AF.Analysis;

namespace PIAFBuilder
{
  public partial class PIAFBuilderRibbon
  {
    /// <summary>
    /// Finds PI digital state sets and imports them. Unlike the other handlers, it passes the
    /// picked selections as the fifth GetImportOptions argument and typeof(PIStateSets) as the
    /// second ImportObject argument instead of null. It also calls InitializeOperation with a
    /// different flag pattern (true, true, false) from the rest of this file (true, false, true).
    /// </summary>
    private void FindDigitalStatesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Find, true, true, false))
      {
        IList selections = null;

        // The picker is given the data archive server (piSvr) so it lists PI state sets, even
        // though the identity passed is EnumerationSet.
        if (AFOperations.ShowCollectionPickerDialog(null, db, AFIdentity.EnumerationSet, piSvr, true, false, out selections, Properties.NonTranslatable.LABEL_ExcelRegKey, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-14C0522E-46A6-40C2-8B6E-6CB255758091.html"))
        {
          // Cancelling the picker or picking nothing ends the handler without touching the import
          // fields.
          if (selections != null && selections.Count > 0)
          {
            // importTypeList and importColHeaderList are shared fields, reset here and then filled
            // as out targets by GetImportOptions. The non-null test after that call is the last
            // gate before ImportObject.
            importColHeaderList = null;
            importTypeList = null;
            IdentityWrapper isCompleteList;
            if (GetImportOptions(AFIdentity.EnumerationSets, typeof(PIStateSets), false, null, selections, out importTypeList, out importColHeaderList, out isCompleteList))
            {
              if (importTypeList != null && importColHeaderList != null)
              {
                // The selections list goes to ImportObject unchanged; only the type argument tells
                // it these are PI state sets.
                ImportObject(selections, typeof(PIStateSets));
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Imports the same combined category set as the Import All button.
    /// </summary>
    private void ImportCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      ImportAllCategoriesBtn_Click(sender, e);
    }

    private void ImportAllCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      // CategoriesIdentity reaches the default branch of the switch in InternalImportCategories,
      // which merges every category kind into one list.
      InternalImportCategories(CategoriesIdentity);
    }

    private void FindCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Find, true, false, true))
      {
        // Starts from the category identities that AFHelper.GetCategoryIdentities(true) returns
        // and trims them to what the connected system supports.
        IList<AFIdentity> allowedTypes = AFHelper.GetCategoryIdentities(true);

        // When ps is null, notification rule categories stay in the list; they are removed only
        // when a known system reports that it lacks the feature.
        if ((ps != null) && !ps.Supports(PISystemFeatures.AFNotificationRuleCategories))
        {
          allowedTypes.Remove(AFIdentity.CategoriesNotificationRule);
        }

        IAFList selections = null;

        if (AFOperations.ShowCollectionPickerDialog(null, db, AFHelper.UICategories, allowedTypes, true, false, out selections, Properties.NonTranslatable.LABEL_ExcelRegKey, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-8D4DB4BC-E8FE-4A12-B1E3-4CF2A0C4C07A.html"))
        {
          // IAFList is cast to ICollection to read Count, so an empty pick ends here.
          if (selections != null && ((ICollection)selections).Count > 0)
          {
            importColHeaderList = null;
            importTypeList = null;
            IdentityWrapper isCompleteList;
            // Unlike the digital state handler, no selections are passed to GetImportOptions; it
            // only sees the UICategories identity and the AFCategory type.
            if (GetImportOptions(AFHelper.UICategories, typeof(AFCategory), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
            {
              if (importTypeList != null && importColHeaderList != null)
              {
                ImportObject(selections, null);
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Each of these single-kind buttons passes a plural category identity that maps to one db
    /// collection in InternalImportCategories.
    /// </summary>
    private void ImportAnalysisCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      InternalImportCategories(AFIdentity.CategoriesAnalysis);
    }

    private void ImportAttributeCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      InternalImportCategories(AFIdentity.CategoriesAttribute);
    }

    private void ImportElementCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      InternalImportCategories(AFIdentity.CategoriesElement);
    }

    /// <summary>
    /// Checks notification rule category support up front so the user gets a warning instead of an
    /// import. InternalImportCategories then runs InitializeOperation a second time on its own.
    /// </summary>
    private void ImportNotificationRuleCategories_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        if (ps != null && PISystemExtensions.Supports(ps, PISystemFeatures.AFNotificationRuleCategories))
        {
          InternalImportCategories(AFIdentity.CategoriesNotificationRule);
        }
        else
        {
          ThisAddIn.ShowMessageBox(Resources.MSG_NotificationRulesNotSupported, Resources.LABEL_Operation_Not_Allowed, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
          // On a system without the feature, passes false to EnableNotificationRuleCategories
          // after the warning.
          EnableNotificationRuleCategories(false);
        }
      }
    }

    private void ImportReferenceTypeCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      InternalImportCategories(AFIdentity.CategoriesReferenceType);
    }

    private void ImportTableCategoriesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      InternalImportCategories(AFIdentity.CategoriesTable);
    }

    /// <summary>
    /// Maps a category identity to the matching db collection and imports it. Singular and plural
    /// identities share a branch, so CategoryElement and CategoriesElement both yield
    /// db.ElementCategories. AFIdentity.None is treated as CategoriesIdentity, the all-categories
    /// case. The resolved categoryType, not the original argument, is what GetImportOptions
    /// receives.
    /// </summary>
    private void InternalImportCategories(AFIdentity categoryType)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        if (categoryType == AFIdentity.None)
        {
          categoryType = CategoriesIdentity;
        }

        // objOut starts null and stays null for any identity that no branch handles, and for
        // notification rule categories on a system that does not support them.
        AFNamedCollectionList<AFCategory> namedCats = null;
        object objOut = null;

        switch (categoryType)
        {
          case AFIdentity.CategoriesAnalysis:
          case AFIdentity.CategoryAnalysis:
            objOut = db.AnalysisCategories;
            break;
          case AFIdentity.CategoriesAttribute:
          case AFIdentity.CategoryAttribute:
            objOut = db.AttributeCategories;
            break;
          case AFIdentity.CategoriesElement:
          case AFIdentity.CategoryElement:
            objOut = db.ElementCategories;
            break;
          case AFIdentity.CategoryNotificationRule:
          case AFIdentity.CategoriesNotificationRule:
            // Same feature test as the button handler, repeated because other callers reach this
            // method without that check.
            if (ps != null && PISystemExtensions.Supports(ps, PISystemFeatures.AFNotificationRuleCategories))
            {
              objOut = db.NotificationRuleCategories;
            }
            break;
          case AFIdentity.CategoriesReferenceType:
          case AFIdentity.CategoryReferenceType:
            objOut = db.ReferenceTypeCategories;
            break;
          case AFIdentity.CategoriesTable:
          case AFIdentity.CategoryTable:
            objOut = db.TableCategories;
            break;
          default:
            // CategoriesIdentity is matched here in the default branch rather than as a case
            // label, and any other unmatched identity leaves objOut null.
            if (categoryType == CategoriesIdentity)
            {
              // The combined list is created with the CategoriesElement identity but collects all
              // six kinds. For example, 2 analysis, 3 attribute and 4 element categories plus none
              // of the rest give one 9-item list.
              namedCats = new AFNamedCollectionList<AFCategory>(AFIdentity.CategoriesElement, db);
              if (namedCats != null)
              {
                namedCats.AddRange(db.AnalysisCategories);
                namedCats.AddRange(db.AttributeCategories);
                namedCats.AddRange(db.ElementCategories);

                // Notification rule categories are added only when ps is known and supports them,
                // matching the filtering in FindCategoriesBtn_Click.
                if (ps != null && PISystemExtensions.Supports(ps, PISystemFeatures.AFNotificationRuleCategories))
                {
                  namedCats.AddRange(db.NotificationRuleCategories);
                }

                namedCats.AddRange(db.ReferenceTypeCategories);
                namedCats.AddRange(db.TableCategories);

                objOut = namedCats;
              }
            }
            break;
        }

        importColHeaderList = null;
        importTypeList = null;
        IdentityWrapper isCompleteList;
        // GetImportOptions receives the resolved identity, so a None argument shows the options
        // for all categories.
        if (GetImportOptions(categoryType, typeof(AFCategory), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
        {
          if (importTypeList != null && importColHeaderList != null)
          {
            // ImportObject runs only with both a system and a database selected, even though
            // objOut was already built from db above.
            if (ps != null && this.db != null)
            {
              ImportObject(objOut, null);
            }
          }
        }
      }
    }

    #region AFTemplates

    /// <summary>
    /// Finds templates of several kinds and imports the picked ones. The picker's type filter
    /// includes AFIdentity.None, element, model, analysis and notification rule. It includes event
    /// frames only when ps supports them.
    /// </summary>
    private void FindTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Find, true, false, true))
      {
        IList<AFIdentity> allowedTypes = new List<AFIdentity>();
        if (allowedTypes != null)
        {
          allowedTypes.Add(AFIdentity.None);
          allowedTypes.Add(AFIdentity.Element);
          allowedTypes.Add(AFIdentity.Model);
          // On a null ps the event frame entry is left out of the filter.
          if (ps != null && PISystemExtensions.Supports(ps, PISystemFeatures.EventFrames))
          {
            allowedTypes.Add(AFIdentity.EventFrame);
          }
          allowedTypes.Add(AFIdentity.Analysis);
          allowedTypes.Add(AFIdentity.NotificationRule);
        }

        IAFList selections = null;

        if (AFOperations.ShowCollectionPickerDialog(null, db, AFHelper.UITemplates, allowedTypes, false, false, out selections, Properties.NonTranslatable.LABEL_ExcelRegKey, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-045D4CB7-AFA3-41C2-9DF7-F36B070C780F.html"))
        {
          if (selections != null && ((ICollection)selections).Count > 0)
          {
            importColHeaderList = null;
            importTypeList = null;
            IdentityWrapper isCompleteList;
            // The picked items are viewed as element templates and wrapped in a named list, which
            // goes to GetImportOptions as its fourth argument. This lets the options dialog see
            // exactly which templates were picked.
            AFNamedCollectionList<AFElementTemplate> namedElemTemplates = new AFNamedCollectionList<AFElementTemplate>(selections as IEnumerable<AFElementTemplate>);
            // The import options are requested for AFElement whichever template kinds were picked.
            if (GetImportOptions(AFIdentity.ElementTemplate, typeof(AFElement), false, namedElemTemplates, null, out importTypeList, out importColHeaderList, out isCompleteList))
            {
              if (importTypeList != null && importColHeaderList != null)
              {
                ImportObject(selections, null);
              }
            }
          }
        }
      }
    }

    private void ImportAnalysisTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      InitializeOperation(BuilderOperation.Import, true, false, true);
    }

    /// <summary>
    /// Imports every element template whose instance type is AFCase. The options and the
    /// db.ElementTemplates.FilterBy call use the same type, so the columns offered match the
    /// objects sent.
    /// </summary>
    private void ImportCaseTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        importColHeaderList = null;
        importTypeList = null;
        IdentityWrapper isCompleteList;
        if (GetImportOptions(AFIdentity.ElementTemplate, typeof(AFCase), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
        {
          if (importTypeList != null && importColHeaderList != null)
          {
            if (ps != null && this.db != null)
            {
              // FilterBy narrows db.ElementTemplates to the given instance type. The element,
              // event frame, model and transfer handlers below repeat this with their own type.
              AFNamedCollectionList<AFElementTemplate> objOut = this.db.ElementTemplates.FilterBy(typeof(AFCase));
              if (objOut != null)
              {
                ImportObject(objOut, null);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Same flow as the case template import, keyed on AFElement, so model, event frame and other
    /// instance types are excluded.
    /// </summary>
    private void ImportElementTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        importColHeaderList = null;
        importTypeList = null;
        IdentityWrapper isCompleteList;
        if (GetImportOptions(AFIdentity.ElementTemplate, typeof(AFElement), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
        {
          if (importTypeList != null && importColHeaderList != null)
          {
            if (ps != null && this.db != null)
            {
              AFNamedCollectionList<AFElementTemplate> objOut = this.db.ElementTemplates.FilterBy(typeof(AFElement));
              if (objOut != null)
              {
                ImportObject(objOut, null);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Imports event frame templates only on systems that report event frame support; others get a
    /// warning and nothing is imported.
    /// </summary>
    private void ImportEventFrameTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        // Checked before GetImportOptions, so the options dialog is never shown on an unsupported
        // system.
        if (ps != null && PISystemExtensions.Supports(ps, PISystemFeatures.EventFrames))
        {
          importColHeaderList = null;
          importTypeList = null;
          IdentityWrapper isCompleteList;
          if (GetImportOptions(AFIdentity.ElementTemplate, typeof(AFEventFrame), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
          {
            if (importTypeList != null && importColHeaderList != null)
            {
              if (ps != null && this.db != null)
              {
                AFNamedCollectionList<AFElementTemplate> objOut = this.db.ElementTemplates.FilterBy(typeof(AFEventFrame));
                if (objOut != null)
                {
                  ImportObject(objOut, null);
                }
              }
            }
          }
        }
        else
        {
          ThisAddIn.ShowMessageBox(Resources.MSG_EventFrames_Not_Supported, Resources.LABEL_Operation_Not_Allowed, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }
      }
    }

    /// <summary>
    /// Same flow as the other template imports, keyed on AFModel.
    /// </summary>
    private void ImportModelTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        importColHeaderList = null;
        importTypeList = null;
        IdentityWrapper isCompleteList;
        if (GetImportOptions(AFIdentity.ElementTemplate, typeof(AFModel), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
        {
          if (importTypeList != null && importColHeaderList != null)
          {
            if (ps != null && this.db != null)
            {
              AFNamedCollectionList<AFElementTemplate> objOut = this.db.ElementTemplates.FilterBy(typeof(AFModel));
              if (objOut != null)
              {
                ImportObject(objOut, null);
              }
            }
          }
        }
      }
    }

    private void ImportNotificationTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      InitializeOperation(BuilderOperation.Import, true, false, true);
    }

    /// <summary>
    /// Same flow as the other template imports, keyed on AFTransfer.
    /// </summary>
    private void ImportTransferTemplatesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        importColHeaderList = null;
        importTypeList = null;
        IdentityWrapper isCompleteList;
        if (GetImportOptions(AFIdentity.ElementTemplate, typeof(AFTransfer), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
        {
          if (importTypeList != null && importColHeaderList != null)
          {
            if (ps != null && this.db != null)
            {
              AFNamedCollectionList<AFElementTemplate> objOut = this.db.ElementTemplates.FilterBy(typeof(AFTransfer));
              if (objOut != null)
              {
                ImportObject(objOut, null);
              }
            }
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Imports every enumeration set in db.EnumerationSets, with no picker involved.
    /// </summary>
    private void ImportEnumSetsBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        importColHeaderList = null;
        importTypeList = null;
        IdentityWrapper isCompleteList;
        if (GetImportOptions(AFIdentity.EnumerationSets, typeof(AFEnumerationSet), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
        {
          if (importTypeList != null && importColHeaderList != null)
          {
            if (ps != null && this.db != null)
            {
              ImportObject(this.db.EnumerationSets, null);
            }
          }
        }
      }
    }

    /// <summary>
    /// The Import All button shares the single import path for enumeration sets.
    /// </summary>
    private void ImportAllEnumSetsBtn_Click(object sender, RibbonControlEventArgs e)
    {
      ImportEnumSetsBtn_Click(sender, e);
    }

    /// <summary>
    /// Finds AF enumeration sets in the database. It passes null where FindDigitalStatesBtn_Click
    /// passes piSvr, and imports with a null type argument.
    /// </summary>
    private void FindEnumSetsBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Find, true, false, true))
      {
        IList selections = null;

        // The picker fills an untyped IList here, so Count is read directly with no ICollection
        // cast.
        if (AFOperations.ShowCollectionPickerDialog(null, db, AFIdentity.EnumerationSet, null, true, false, out selections, Properties.NonTranslatable.LABEL_ExcelRegKey, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-5D07A8AF-8E75-472A-B194-84911F03F52B.html"))
        {
          if (selections != null && selections.Count > 0)
          {
            importColHeaderList = null;
            importTypeList = null;
            IdentityWrapper isCompleteList;
            if (GetImportOptions(AFIdentity.EnumerationSets, typeof(AFEnumerationSet), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
            {
              if (importTypeList != null && importColHeaderList != null)
              {
                ImportObject(selections, null);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Imports every reference type in db.ReferenceTypes.
    /// </summary>
    private void ImportReferenceTypesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        importColHeaderList = null;
        importTypeList = null;
        IdentityWrapper isCompleteList;
        if (GetImportOptions(AFIdentity.ReferenceTypes, typeof(AFReferenceType), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
        {
          if (importTypeList != null && importColHeaderList != null)
          {
            if (ps != null && this.db != null)
            {
              ImportObject(this.db.ReferenceTypes, null);
            }
          }
        }
      }
    }

    /// <summary>
    /// The Import All button shares the single import path for reference types.
    /// </summary>
    private void ImportAllReferenceTypesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      ImportReferenceTypesBtn_Click(sender, e);
    }

    /// <summary>
    /// Finds reference types. The picker gets false for its first boolean flag where the category
    /// and enumeration set pickers pass true.
    /// </summary>
    private void FindRefTypesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Find, true, false, true))
      {
        IAFList selections = null;

        if (AFOperations.ShowCollectionPickerDialog(null, db, AFIdentity.ReferenceType, null, false, false, out selections, Properties.NonTranslatable.LABEL_ExcelRegKey, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-400F0164-13AC-4FF0-94A2-B1D00AC2D793.html"))
        {
          if (selections != null && ((ICollection)selections).Count > 0)
          {
            importColHeaderList = null;
            importTypeList = null;
            IdentityWrapper isCompleteList;
            if (GetImportOptions(AFIdentity.ReferenceTypes, typeof(AFReferenceType), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
            {
              if (importTypeList != null && importColHeaderList != null)
              {
                ImportObject(selections, null);
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Imports ps.UOMDatabase, the units-of-measure database of the PI System rather than of db. It
    /// still requires db to be non-null before importing.
    /// </summary>
    private void ImportUOMDBBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        importColHeaderList = null;
        importTypeList = null;
        IdentityWrapper isCompleteList;
        if (GetImportOptions(AFIdentity.UOMDatabase, typeof(UOMDatabase), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
        {
          if (importTypeList != null && importColHeaderList != null)
          {
            if (ps != null && this.db != null)
            {
              ImportObject(ps.UOMDatabase, null);
            }
          }
        }
      }
    }

    /// <summary>
    /// Finds unit-of-measure classes through the picker and imports the chosen ones under the
    /// UOMClasses identity.
    /// </summary>
    private void FindUOMClassesBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Find, true, false, true))
      {
        IAFList selections = null;

        if (AFOperations.ShowCollectionPickerDialog(null, db, AFIdentity.UOMClass, null, true, false, out selections, Properties.NonTranslatable.LABEL_ExcelRegKey, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-7C7E3648-B4D8-4F55-A534-B359A1B8F078.html"))
        {
          if (selections != null && ((ICollection)selections).Count > 0)
          {
            importColHeaderList = null;
            importTypeList = null;
            IdentityWrapper isCompleteList;
            if (GetImportOptions(AFIdentity.UOMClasses, typeof(UOMClass), false, null, null, out importTypeList, out importColHeaderList, out isCompleteList))
            {
              if (importTypeList != null && importColHeaderList != null)
              {
                ImportObject(selections, null);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Imports all contacts. GetImportOptions is given a new empty contact list as its fifth
    /// argument, and the actual contacts are fetched only after the options are accepted.
    /// </summary>
    private void ImportAllContactsBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        importColHeaderList = null;
        importTypeList = null;
        IdentityWrapper isCompleteList;
        if (GetImportOptions(AFIdentity.Contacts, typeof(AFContact), false, null, new AFNamedCollectionList<AFContact>(), out importTypeList, out importColHeaderList, out isCompleteList))
        {
          if (importTypeList != null && importColHeaderList != null)
          {
            if (ps != null && this.db != null)
            {
              // FindContacts is given null as the search text, sorts by name ascending and passes
              // int.MaxValue as the result limit.
              AFNamedCollectionList<AFContact> objOut = AFContact.FindContacts(ps, null, AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, int.MaxValue, false);
              ImportObject(objOut, null);
            }
          }
        }
      }
    }

    /// <summary>
    /// Contacts are chosen through FindContactsDialog rather than the AF picker. The using block
    /// disposes the dialog after the import finishes, because ImportObject runs inside it.
    /// </summary>
    private void FindContactsBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Find, true, false, true))
      {
        IAFList selections = null;
        using (FindContactsDialog dialog = new FindContactsDialog(ps))
        {
          if (DialogResult.OK == dialog.ShowDialog())
          {
            selections = dialog.Selections;
            if (selections != null && ((ICollection)selections).Count > 0)
            {
              IdentityWrapper isCompleteList;
              importColHeaderList = null;
              importTypeList = null;
              if (GetImportOptions(AFIdentity.Contacts, typeof(AFContact), false, null, new AFNamedCollectionList<AFContact>(), out importTypeList, out importColHeaderList, out isCompleteList))
              {
                if (importTypeList != null && importColHeaderList != null)
                {
                  // Only ps is required here; contacts belong to the PI System, so db is not
                  // checked.
                  if (ps != null)
                  {
                    ImportObject(selections, null);
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Imports all notification contact templates matching "*" by name. Unlike contacts, the list
    /// is fetched before GetImportOptions, and the same list is both shown to GetImportOptions and
    /// imported.
    /// </summary>
    private void ImportAllNotificationEndpointsBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        importColHeaderList = null;
        importTypeList = null;
        IdentityWrapper isCompleteList;
        AFNamedCollectionList<AFNotificationContactTemplate> objOut = AFNotificationContactTemplate.FindNotificationContactTemplates(ps, "*", AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);
        if (GetImportOptions(AFIdentity.NotificationContactTemplates, typeof(AFNotificationContactTemplate), false, null, objOut, out importTypeList, out importColHeaderList, out isCompleteList))
        {
          if (importTypeList != null && importColHeaderList != null)
          {
            if (ps != null && this.db != null)
            {
              ImportObject(objOut, null);
            }
          }
        }
      }
    }

    /// <summary>
    /// Finds notification contact templates through the picker. GetImportOptions gets an empty
    /// list, and the picked items are imported.
    /// </summary>
    private void FindNotificationEndpointsBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Find, true, false, true))
      {
        IAFList selections = null;

        if (AFOperations.ShowCollectionPickerDialog(null, db, AFIdentity.NotificationContactTemplate, null, false, false, out selections, Properties.NonTranslatable.LABEL_ExcelRegKey, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-455A1098-0B6E-488C-B903-1063D087599F.html"))
        {
          if (selections != null && ((ICollection)selections).Count > 0)
          {
            importColHeaderList = null;
            importTypeList = null;
            IdentityWrapper isCompleteList;
            AFNamedCollectionList<AFNotificationContactTemplate> objOut = new AFNamedCollectionList<AFNotificationContactTemplate>();
            if (GetImportOptions(AFIdentity.NotificationContactTemplates, typeof(AFNotificationContactTemplate), false, null, objOut, out importTypeList, out importColHeaderList, out isCompleteList))
            {
              if (importTypeList != null && importColHeaderList != null)
              {
                if (ps != null && this.db != null)
                {
                  ImportObject(selections, null);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Imports every element in db.Elements. The options dialog gets element and model templates
    /// merged into one list so it can offer columns for both.
    /// </summary>
    private void ImportAllElementsBtn_Click(object sender, RibbonControlEventArgs e)
    {
      if (InitializeOperation(BuilderOperation.Import, true, false, true))
      {
        importColHeaderList = null;
        importTypeList = null;
        IdentityWrapper isCompleteList;
        // FilterBy yields the element templates and the next step appends the model templates.
        // Sort then orders the merged list as a whole instead of element templates followed by
        // model templates.
        AFNamedCollectionList<AFElementTemplate> objOut = this.db.ElementTemplates.FilterBy(typeof(AFElement));
        if (objOut != null)
        {
          objOut.AddRange(this.db.ElementTemplates.FilterBy(typeof(AFModel)));
          objOut.Sort();
        }
        // Asks for options under the Model identity with AFElement as the type. It passes the
        // template list fourth and db.Elements fifth, the same collection that ImportObject
        // receives.
        if (GetImportOptions(AFIdentity.Model, typeof(AFElement), false, objOut, this.db.Elements, out importTypeList, out importColHeaderList, out isCompleteList))
        {
          if (importTypeList != null && importColHeaderList != null)
          {
            if (ps != null && this.db != null)
            {
              ImportObject(this.db.Elements, null);
            }
          }
        }
      }
    }
  }
}
