using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using System;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF.Search;
using System.Collections;
using System.Collections.Generic;
using Microsoft.CSharp;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using AFSecurity = OSIsoft.AF.AFSecurity;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.Dialog;
#if ANALYSISFRAMEWORK
using MultiObjectSearchUI = RecalcSearchUI;
using MultiObjectSearchDialog = RecalcSearchDialog;
using MultiObjectSearchFrame = RecalcSearchFrame;
#endif

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Provide a utility class to check-out, check-in, delete/undelete AF objects.
    /// Mainly used by the AF browse tree.
    /// </summary>
    public static partial class AFOperations
    {
        #region Delete
        static bool DeletePermanentInternal(object afobject)
        {
            if (afobject == null)
                return false;

            AFAnalysis analysis = afobject as AFAnalysis;
            if (analysis != null)
            {
                AFAnalysis.DeleteAnalyses(analysis.PISystem, new List<Guid>() { analysis.ID });
                analysis.Database.Refresh();
                return true;
            }

            AFAnalysisTemplate analysisTemplate = afobject as AFAnalysisTemplate;
            if (analysisTemplate != null)
            {
                AFAnalysisTemplate.DeleteAnalysisTemplates(analysisTemplate.PISystem, new List<Guid>() { analysisTemplate.ID });
                analysisTemplate.Database.Refresh();
                return true;
            }

            AFCase caseAFObject = afobject as AFCase;
            if (caseAFObject != null)
            {
                AFCase.DeleteCases(caseAFObject.PISystem, new List<Guid>() { caseAFObject.ID });
                caseAFObject.Database.Refresh();
                return true;
            }

            AFCategory category = afobject as AFCategory;
            if (category != null)
            {
                AFCategory.DeleteCategories(category.PISystem, new List<Guid>() { category.ID });
                category.Database.Refresh();
                return true;
            }

            AFContact contact = afobject as AFContact;
            if (contact != null)
            {
                AFContact.DeleteContacts(contact.PISystem, new List<Guid>() { contact.ID });
                contact.PISystem.Refresh();
                return true;
            }

            AFElement element = afobject as AFElement;
            if (element != null)
            {
                AFElement.DeleteElements(element.PISystem, new List<Guid>() { element.ID });
                element.Database.Refresh();
                return true;
            }

            AFElementTemplate elementTemplate = afobject as AFElementTemplate;
            if (elementTemplate != null)
            {
                AFElementTemplate.DeleteElementTemplates(elementTemplate.PISystem, new List<Guid>() { elementTemplate.ID });
                elementTemplate.Database.Refresh();
                return true;
            }

            AFEnumerationSet enumerationSet = afobject as AFEnumerationSet;
            if (enumerationSet != null)
            {
                AFEnumerationSet.DeleteEnumerationSets(enumerationSet.PISystem, new List<Guid>() { enumerationSet.ID });
                enumerationSet.Database.Refresh();
                return true;
            }

            AFTransfer Transfer = afobject as AFTransfer;
            if (Transfer != null)
            {
                AFTransfer.DeleteTransfers(Transfer.PISystem, new List<Guid>() { Transfer.ID });
                Transfer.Database.Refresh();
                return true;
            }

            AFEventFrame eventFrame = afobject as AFEventFrame;
            if (eventFrame != null)
            {
                AFEventFrame.DeleteEventFrames(eventFrame.PISystem, new List<Guid>() { eventFrame.ID });
                eventFrame.Database.Refresh();
                return true;
            }

            AFNotificationContactTemplate notificationTemplate = afobject as AFNotificationContactTemplate;
            if (notificationTemplate != null)
            {
                AFNotificationContactTemplate.DeleteNotificationContactTemplates(notificationTemplate.PISystem, new List<Guid>() { notificationTemplate.ID });
                notificationTemplate.PISystem.Refresh();
                return true;
            }

            AFNotificationRule notificationRule = afobject as AFNotificationRule;
            if (notificationRule != null)
            {
                AFNotificationRule.DeleteNotificationRules(notificationRule.PISystem, new List<Guid>() { notificationRule.ID });
                notificationRule.Database.Refresh();
                return true;
            }

            AFNotificationRuleTemplate notificationRuleTemplate = afobject as AFNotificationRuleTemplate;
            if (notificationRuleTemplate != null)
            {
                AFNotificationRuleTemplate.DeleteNotificationRuleTemplates(notificationRuleTemplate.PISystem, new List<Guid>() { notificationRuleTemplate.ID });
                notificationRuleTemplate.Database.Refresh();
                return true;
            }

            AFReferenceType referenceType = afobject as AFReferenceType;
            if (referenceType != null)
            {
                AFReferenceType.DeleteReferenceTypes(referenceType.PISystem, new List<Guid>() { referenceType.ID });
                referenceType.Database.Refresh();
                return true;
            }

            AFSecurityIdentity identity = afobject as AFSecurityIdentity;
            if (identity != null)
            {
                AFSecurityIdentity.DeleteSecurityIdentities(identity.PISystem, new List<Guid>() { identity.ID });
                identity.PISystem.Refresh();
                return true;
            }

            AFSecurityMapping mapping = afobject as AFSecurityMapping;
            if (mapping != null)
            {
                AFSecurityMapping.DeleteSecurityMappings(mapping.PISystem, new List<Guid>() { mapping.ID });
                mapping.PISystem.Refresh();
                return true;
            }

            AFTable table = afobject as AFTable;
            if (table != null)
            {
                AFTable.DeleteTables(table.PISystem, new List<Guid>() { table.ID });
                table.Database.Refresh();
                return true;
            }

            AFTableConnection tableConnection = afobject as AFTableConnection;
            if (tableConnection != null)
            {
                AFTableConnection.DeleteTableConnections(tableConnection.PISystem, new List<Guid>() { tableConnection.ID });
                tableConnection.Database.Refresh();
                return true;
            }

            return false;
        }

        static bool DeleteAllPermanentInternal(IList list)
        {
            if (list.Count == 0)
                return false;

            AFAnalysis analysis = list[0] as AFAnalysis;
            if (analysis != null)
            {
                AFAnalysis.DeleteAnalyses(analysis.PISystem, list.OfType<AFAnalysis>().Select(o => o.ID).ToList());
                analysis.Database.Refresh();
                return true;
            }

            AFAnalysisTemplate analysisTemplate = list[0] as AFAnalysisTemplate;
            if (analysisTemplate != null)
            {
                AFAnalysisTemplate.DeleteAnalysisTemplates(analysisTemplate.PISystem, list.OfType<AFAnalysisTemplate>().Select(o => o.ID).ToList());
                analysisTemplate.Database.Refresh();
                return true;
            }

            AFCase caseAFObject = list[0] as AFCase;
            if (caseAFObject != null)
            {
                AFCase.DeleteCases(caseAFObject.PISystem, list.OfType<AFCase>().Select(o => o.ID).ToList());
                caseAFObject.Database.Refresh();
                return true;
            }

            AFCategory category = list[0] as AFCategory;
            if (category != null)
            {
                AFCategory.DeleteCategories(category.PISystem, list.OfType<AFCategory>().Select(o => o.ID).ToList());
                category.Database.Refresh();
                return true;
            }

            AFContact contact = list[0] as AFContact;
            if (contact != null)
            {
                AFContact.DeleteContacts(contact.PISystem, list.OfType<AFContact>().Select(o => o.ID).ToList());
                contact.PISystem.Refresh();
                return true;
            }

            AFElement element = list[0] as AFElement;
            if (element != null)
            {
                AFElement.DeleteElements(element.PISystem, list.OfType<AFElement>().Select(o => o.ID).ToList());
                element.Database.Refresh();
                return true;
            }

            AFElementTemplate elementTemplate = list[0] as AFElementTemplate;
            if (elementTemplate != null)
            {
                AFElementTemplate.DeleteElementTemplates(elementTemplate.PISystem, list.OfType<AFElementTemplate>().Select(o => o.ID).ToList());
                elementTemplate.Database.Refresh();
                return true;
            }

            AFEnumerationSet enumerationSet = list[0] as AFEnumerationSet;
            if (enumerationSet != null)
            {
                AFEnumerationSet.DeleteEnumerationSets(enumerationSet.PISystem, list.OfType<AFEnumerationSet>().Select(o => o.ID).ToList());
                enumerationSet.Database.Refresh();
                return true;
            }

            AFTransfer Transfer = list[0] as AFTransfer;
            if (Transfer != null)
            {
                AFTransfer.DeleteTransfers(Transfer.PISystem, list.OfType<AFTransfer>().Select(o => o.ID).ToList());
                Transfer.Database.Refresh();
                return true;
            }

            AFEventFrame eventFrame = list[0] as AFEventFrame;
            if (eventFrame != null)
            {
                AFEventFrame.DeleteEventFrames(eventFrame.PISystem, list.OfType<AFEventFrame>().Select(o => o.ID).ToList());
                eventFrame.Database.Refresh();
                return true;
            }

            AFNotificationContactTemplate notificationTemplate = list[0] as AFNotificationContactTemplate;
            if (notificationTemplate != null)
            {
                AFNotificationContactTemplate.DeleteNotificationContactTemplates(notificationTemplate.PISystem, list.OfType<AFNotificationContactTemplate>().Select(o => o.ID).ToList());
                notificationTemplate.PISystem.Refresh();
                return true;
            }

            AFNotificationRule notificationRule = list[0] as AFNotificationRule;
            if (notificationRule != null)
            {
                AFNotificationRule.DeleteNotificationRules(notificationRule.PISystem, list.OfType<AFNotificationRule>().Select(o => o.ID).ToList());
                notificationRule.Database.Refresh();
                return true;
            }

            AFNotificationRuleTemplate notificationRuleTemplate = list[0] as AFNotificationRuleTemplate;
            if (notificationRuleTemplate != null)
            {
                AFNotificationRuleTemplate.DeleteNotificationRuleTemplates(notificationRuleTemplate.PISystem, list.OfType<AFNotificationRuleTemplate>().Select(o => o.ID).ToList());
                notificationRuleTemplate.Database.Refresh();
                return true;
            }

            AFReferenceType referenceType = list[0] as AFReferenceType;
            if (referenceType != null)
            {
                AFReferenceType.DeleteReferenceTypes(referenceType.PISystem, list.OfType<AFReferenceType>().Select(o => o.ID).ToList());
                referenceType.Database.Refresh();
                return true;
            }

            AFSecurityIdentity identity = list[0] as AFSecurityIdentity;
            if (identity != null)
            {
                AFSecurityIdentity.DeleteSecurityIdentities(identity.PISystem, list.OfType<AFSecurityIdentity>().Select(o => o.ID).ToList());
                identity.PISystem.Refresh();
                return true;
            }

            AFSecurityMapping mapping = list[0] as AFSecurityMapping;
            if (mapping != null)
            {
                AFSecurityMapping.DeleteSecurityMappings(mapping.PISystem, list.OfType<AFSecurityMapping>().Select(o => o.ID).ToList());
                mapping.PISystem.Refresh();
                return true;
            }

            AFTable table = list[0] as AFTable;
            if (table != null)
            {
                AFTable.DeleteTables(table.PISystem, list.OfType<AFTable>().Select(o => o.ID).ToList());
                table.Database.Refresh();
                return true;
            }

            AFTableConnection tableConnection = list[0] as AFTableConnection;
            if (tableConnection != null)
            {
                AFTableConnection.DeleteTableConnections(tableConnection.PISystem, list.OfType<AFTableConnection>().Select(o => o.ID).ToList());
                tableConnection.Database.Refresh();
                return true;
            }

            return false;
        }
        #endregion


        #region DeleteLink
        static DeleteType AskWhichDeleteLinkType(IWin32Window window, string title, string message, bool isMultipleObjects, bool disallowPermanentDelete, bool requiresCheckIn=true)
        {
            DeleteType deleteType = DeleteType.Cancel;
            using (AskWithRadioChoicesDialog dlg = new AskWithRadioChoicesDialog())
            {
                dlg.Title = title;
                dlg.Message = message;
                dlg.HelpButton = false;
                dlg.SetHelp("AF.chm", "GUID-884C686C-9D40-4B05-BE84-88691ADAF804.html");
                dlg.ChoiceAText = isMultipleObjects ?
                    (requiresCheckIn? Resources.RADIO_DeleteAllReferences : Resources.RADIO_DeleteAllReferencesNoCheckIn)
                    : (requiresCheckIn? Resources.RADIO_DeleteAllReference : Resources.RADIO_DeleteAllReferenceNoCheckIn);
                dlg.ChoiceBText = isMultipleObjects ?
                    (requiresCheckIn ? Resources.RADIO_DeleteReferences : Resources.RADIO_DeleteReferencesNoCheckIn)
                    : (requiresCheckIn ? Resources.RADIO_DeleteReference : Resources.RADIO_DeleteReferenceNoCheckIn);
                dlg.ChoiceCText = Resources.RADIO_PermanentlyDelete;
                if (disallowPermanentDelete)
                    dlg.SetChoiceVisibility(AskWithRadioChoicesDialog.UserChoice.ChoiceC, false);
                dlg.DefaultUserChoice = AskWithRadioChoicesDialog.UserChoice.ChoiceB;
                dlg.UserChoiceSelection = mLastDeleteLinkUserChoice;
                if (dlg.ShowDialog(window) == DialogResult.OK)
                {
                    switch (dlg.UserChoiceSelection)
                    {
                        case AskWithRadioChoicesDialog.UserChoice.ChoiceA:
                            mLastDeleteLinkUserChoice = dlg.UserChoiceSelection;
                            return DeleteType.DeleteAllReferences;
                        case AskWithRadioChoicesDialog.UserChoice.ChoiceB:
                            mLastDeleteLinkUserChoice = dlg.UserChoiceSelection;
                            return DeleteType.DeleteReference;
                        case AskWithRadioChoicesDialog.UserChoice.ChoiceC:
                            return DeleteType.PermanentlyDelete;
                        default:
                            return DeleteType.Default;
                    }
                }
            }
            return deleteType;
        }
        #endregion

        #region DeleteContained
        static DeleteType AskWhichDeleteType(IWin32Window window, string title, string message, bool isMultipleObjects, bool isReferenceableType, bool requiresCheckIn=true)
        {
            DeleteType deleteType = DeleteType.Cancel;
            using (AskWithRadioChoicesDialog dlg = new AskWithRadioChoicesDialog())
            {
                dlg.Title = title;
                dlg.Message = message;
                dlg.HelpButton = false;
                dlg.SetHelp("AF.chm", "GUID-884C686C-9D40-4B05-BE84-88691ADAF804.html");
                dlg.ChoiceAText = isMultipleObjects ?
                    (isReferenceableType ? (requiresCheckIn ? Resources.RADIO_DeleteAllReferences : Resources.RADIO_DeleteAllReferencesNoCheckIn) : (requiresCheckIn ? Resources.RADIO_DeleteObjects : Resources.RADIO_DeleteObjectsNoCheckIn))
                    : (isReferenceableType ? (requiresCheckIn? Resources.RADIO_DeleteAllReference : Resources.RADIO_DeleteAllReferenceNoCheckIn) : (requiresCheckIn ? Resources.RADIO_DeleteObject : Resources.RADIO_DeleteObjectNoCheckIn));
                dlg.ChoiceBText = Resources.RADIO_PermanentlyDelete;
                dlg.SetChoiceVisibility(AskWithRadioChoicesDialog.UserChoice.ChoiceC, false);
                dlg.DefaultUserChoice = AskWithRadioChoicesDialog.UserChoice.ChoiceA;
                if (dlg.ShowDialog(window) == DialogResult.OK)
                {
                    switch (dlg.UserChoiceSelection)
                    {
                        case AskWithRadioChoicesDialog.UserChoice.ChoiceA:
                            return DeleteType.DeleteAllReferences;
                        case AskWithRadioChoicesDialog.UserChoice.ChoiceB:
                            return DeleteType.PermanentlyDelete;
                        default:
                            return DeleteType.Default;
                    }
                }
            }
            return deleteType;
        }
        #endregion

    }
}
