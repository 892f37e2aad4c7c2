/*
 * Clears the security information of every non-deleted transfer in a given database that has no
 * template, and raises a Refresh event for each. The whole scan and the changes run while
 * SyncObject is held.
 */
using OSIsoft.AF.EventFrame;

// ReSharper disable once CheckNamespace
namespace OSIsoft.AF.Support
{
    internal class AFTransferManager : AFObjectManager<AFTransfer>
    {
        internal AFTransferManager(AFObjectManager manager) : base(manager) { }

        public void ClearSecurityTransfersWithNoTemplate(AFDatabase database)
        {
            if(database == null) return;
            lock (SyncObject)
            {
                foreach (AFTransfer transfer in GetDefaultOrVersionedValues())
                {
                    // Transfers that resolve to a template are left unchanged.
                    if (!transfer.IsDeleted && (AFObject)transfer.Database == (AFObject)database && transfer.GetTemplate(true, false) == null)
                    {
                        transfer.AFSecurity.ClearSecurityInfo(false, true, true);
                        transfer.AddChangedEvent(AFChangeAction.Refresh);
                    }
                }
            }
        }

    }
}
