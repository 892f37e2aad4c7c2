/*
 * Shows AF search dialogs modally and turns the user's picks into result collections. Each public
 * method sets up its dialog from the arguments, shows it over the given owner window and copies
 * the selection out only when the dialog returns OK. The out collection is set to a new empty list
 * before the dialog opens, so a caller gets an empty list rather than null on Cancel. The transfer
 * attribute search goes through RunAttributeSearch, while the event frame and transfer searches
 * set up their dialogs inline.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UI
{
    /// <summary>The attribute and transfer searches the add-ins call with their own help.</summary>
    public static partial class AFOperations
    {
        /// <summary>Finds attributes of transfers in the transfer attribute search dialog.</summary>
        public static DialogResult FindTransferAttributes(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFAttribute> attributes,
            bool multiSelect, bool allowPISystemSelection, bool allowDBSelection, bool persistUserData, string persistDataName, string helpFile, string helpTopic)
        {
            // The using block disposes the dialog only after RunAttributeSearch returns, and by
            // then the picked attributes have already been copied into the out list.
            using (TransferAttributeSearchDialog dlg = new TransferAttributeSearchDialog(persistUserData))
                return RunAttributeSearch(window, dlg, database, out attributes, multiSelect, allowPISystemSelection, allowDBSelection, helpFile, helpTopic);
        }

        /// <summary>Finds attributes of event frames in the event frame attribute search dialog.</summary>
        public static DialogResult FindEventFrameAttributes(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFAttribute> attributes,
            bool multiSelect, bool allowPISystemSelection, bool allowDBSelection, bool persistUserData, string persistDataName, string helpFile, string helpTopic)
        {
            attributes = new AFNamedCollectionList<AFAttribute>();
            DialogResult result = DialogResult.Cancel;
            using (EventFrameAttributeSearchDialog dlg = new EventFrameAttributeSearchDialog(persistUserData))
            {
                // Help is attached only when both the file and the topic are given; if either is
                // missing, the dialog's own help stays as it is.
                if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                    dlg.SetHelp(helpFile, helpTopic);
                // A null database leaves the dialog with whatever database it chose for itself.
                if (database != null)
                    dlg.Database = database;
                dlg.MultiSelect = multiSelect;
                dlg.EnablePISystem = allowPISystemSelection;
                dlg.EnableDatabase = allowDBSelection;
                result = dlg.ShowDialog(window);
                // On OK, a null Attributes collection is treated as an empty pick, so the caller
                // still gets the empty list.
                if (result == DialogResult.OK && dlg.Attributes != null)
                    foreach (AFAttribute attribute in dlg.Attributes)
                        attributes.Add(attribute);
            }
            return result;
        }

        /// <summary>
        /// Shared body for dialogs of type AttributeSearchDialog: the caller creates and disposes
        /// the dialog, and this method only sets it up, shows it and copies the selection.
        /// </summary>
        private static DialogResult RunAttributeSearch(IWin32Window window, AttributeSearchDialog dlg, AFDatabase database, out AFNamedCollectionList<AFAttribute> attributes,
            bool multiSelect, bool allowPISystemSelection, bool allowDBSelection, string helpFile, string helpTopic)
        {
            attributes = new AFNamedCollectionList<AFAttribute>();
            if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                dlg.SetHelp(helpFile, helpTopic);
            if (database != null)
                dlg.Database = database;
            dlg.MultiSelect = multiSelect;
            dlg.EnablePISystem = allowPISystemSelection;
            dlg.EnableDatabase = allowDBSelection;
            DialogResult result = dlg.ShowDialog(window);
            if (result == DialogResult.OK)
                foreach (AFAttribute attribute in dlg.Attributes)
                    attributes.Add(attribute);
            return result;
        }

        /// <summary>Finds transfers in the transfer search dialog; <paramref name="returnEntireQuery"/> returns all found.</summary>
        public static DialogResult FindTransfers(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFTransfer> transfers,
            bool multiSelect, bool allowPISystemSelection, bool allowDBSelection, bool persistUserData, string persistDataName, string helpFile, string helpTopic, bool returnEntireQuery)
        {
            transfers = new AFNamedCollectionList<AFTransfer>();
            DialogResult result = DialogResult.Cancel;
            using (TransferSearchDialog dlg = new TransferSearchDialog())
            {
                if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                    dlg.SetHelp(helpFile, helpTopic);
                if (database != null)
                    dlg.Database = database;
                // Both a true flag and a non-empty name are needed. Saved criteria are then loaded
                // from that registry location before the dialog is shown, so the user starts from
                // the last stored search.
                if (persistUserData && !string.IsNullOrEmpty(persistDataName))
                {
                    dlg.RegistryLocation = persistDataName;
                    dlg.CollectSearchCriteria();
                }
                dlg.MultiSelect = multiSelect;
                dlg.EnablePISystem = allowPISystemSelection;
                dlg.EnableDatabase = allowDBSelection;
                dlg.ReturnEntireQuery = returnEntireQuery;
                result = dlg.ShowDialog(window);
                if (result == DialogResult.OK)
                {
                    // Criteria are saved only after OK, so a cancelled search leaves the stored
                    // criteria unchanged.
                    if (persistUserData)
                        dlg.SaveSearchCriteria();
                    // When the dialog gives no transfers, the caller keeps the empty list created
                    // at the start.
                    if (dlg.Transfers != null)
                        transfers = dlg.Transfers;
                }
            }
            return result;
        }
    }
}
