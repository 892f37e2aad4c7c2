/*
 * Obsolete collection of one database's transfers. It keeps null and deleted transfers out and
 * saves new transfers as they are added outside load mode. Transfers are deleted from the database
 * when removed in full mode, or when a non-user-defined collection is cleared. Removal and
 * clearing wrap their work in InitEventItems and RaiseEventItems, so RaiseEventItems still runs if
 * the database call throws.
 */
using System;
using System.ComponentModel;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.EventFrame
{
    /// <summary>
    /// Obsolete. Represents a collection of <see cref="AFTransfer"/> objects.
    /// Use AFTransfer.FindTransfers() to query AFTransfer objects.
    /// </summary>
    [Browsable(false)]
    [Obsolete(@"Replace with AFTransfer.FindTransfers.", false)]
    public sealed class AFTransfers : AFNamedCollectionList<AFTransfer>
    {
        #region Construction

        /// <summary>
        /// Copies only non-null, non-deleted transfers from items; a null items leaves the
        /// collection empty.
        /// </summary>
        internal AFTransfers(AFDatabase database, AFNamedCollectionList<AFTransfer> items)
          : base(AFIdentity.NamedCollectionList, AFIdentity.Transfer, AFCollectionType.UserDefined | AFCollectionType.NoAutoCheckOut | AFCollectionType.AutoAddObjectManager, database)
        {
            if (items != null)
            {
                foreach (AFTransfer transfer in items)
                {
                    if ((transfer != null) && !transfer.IsDeleted)
                        Add(transfer);
                }
            }
        }
        #endregion Construction

        /// <summary>
        /// Gets the database.
        /// </summary>
        public AFDatabase Database { get { return this.MyDatabase; } }

        // Internal override to access protected in the parent
        internal override void InsertItem(IAFCollectionPage<AFTransfer> list, int index, AFTransfer item, int mode, AFReferenceType refType = null)
        {
            if ((item == null) || item.IsDeleted)
                return;

            // Outside load mode, a new transfer is saved with ApplyChanges before it joins the
            // list.
            if (!IsInLoadMode(mode) && item != null && item.IsNew)
                item.ApplyChanges();

            base.InsertItem(list, index, item, mode, refType);
        }

        // Override to remove the transfer from the database when in full mode.
        protected override bool RemoveItem(int page, AFTransfer item, int mode)
        {
            // Event batching starts only outside load mode. original is passed back in finally
            // whether or not the removal succeeds.
            bool original = !IsInLoadMode(mode) && InitEventItems();

            try
            {
                if (IsFullMode(mode))
                    Database.RemoveTransfer(item);

                return base.RemoveItem(page, item, mode);
            }
            finally
            {
                RaiseEventItems(original);
            }
        }

        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            bool original = !inUnload && InitEventItems();

            try
            {
                // Deletes from the database each transfer the user has rights to delete; the rest
                // are skipped without error.
                if (!IsUserDefined)
                {
                    foreach (AFTransfer transfer in this)
                    {
                        // remove the transfer only when we have the rights to do this.
                        if (transfer.Security.CanDelete)
                        {
                            Database.RemoveTransfer(transfer);
                        }
                    }
                }

                base.ClearItems(page, inUnload, keepNewItems);
            }
            finally
            {
                RaiseEventItems(original);
            }
        }
    }
}
