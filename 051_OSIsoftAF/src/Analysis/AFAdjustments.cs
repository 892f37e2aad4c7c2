using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Represents a collection of <see cref="OSIsoft.AF.Analysis.AFAdjustment"/> objects.
    /// </summary>
    public sealed class AFAdjustments : AFCollection<AFAdjustment>
    {
        #region Constructor

        internal AFAdjustments(AFCollectionType collectionType, AFResult parent)
            : base(AFIdentity.Adjustments, collectionType, parent)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The database owning this AFAdjusment.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get
            {
                return this.Case.Database;
            }
        }

        /// <summary>
        /// The case containing this <see cref="AFAdjustments" />.
        /// </summary>
        public AFCase Case
        {
            [DebuggerStepThrough]
            get
            {
                // Null when the collection has no owning result, so Database also depends on
                // Result being set.
                return this.Result == null ? null : this.Result.Case;
            }
        }

        /// <summary>
        /// The result containing this <see cref="AFAdjustments" />.
        /// </summary>
        public AFResult Result
        {
            [DebuggerStepThrough]
            get
            {
                return ParentObject as AFResult;
            }
        }

        #endregion

        /// <summary>
        /// Adds a new Adjustment.
        /// </summary>
        /// <param name="creator">The name of the creator of the Adjustment.</param>
        /// <param name="comment">Additional note for this Adjustment.</param>
        /// <param name="adjustedValue">New value for this result.</param>
        /// <param name="specifiedUOM">The units of measure for <see cref="AdjustedValue" />.</param>
        /// <returns>The new adjustment.</returns>
        public AFAdjustment Add(
            string creator,
            string comment,
            object adjustedValue,
            UOM specifiedUOM)
        {
            bool addedEvents = InitEventItems();
            try
            {
                // Public adds always ask for consolidation with the case's pending edit.
                return AddInternal(NewGuid(), creator, comment, adjustedValue, specifiedUOM, true);
            }
            finally
            {
                RaiseEventItems(addedEvents);
            }
        }

        /// <summary>
        /// Adds the adjustment to reflect the original value prior to the first adjustment.
        /// If consolidate is true and no subsequent adjustment (after the first adjustment) is made after Case Dirty is set to false,
        /// the first adjustment will be removed instead of creating a new adjustment. 
        /// This means you cannot get the original value back if this is the first adjustment since the first adjustment has been already consolidated.
        /// </summary>
        /// <param name="creator">The name of the creator of the Adjustment.</param>
        /// <param name="comment">Additional note for this Adjustment.</param>
        /// <returns>The new adjustment.</returns>
        public AFAdjustment Clear(string creator, string comment)
        {
            bool addedEvents = InitEventItems();
            try
            {
                return ClearInternal(creator, comment, true);
            }
            finally
            {
                RaiseEventItems(addedEvents);
            }
        }

        internal static AFAdjustment CreateLoadItem(
            AFCollection parentCollection,
            IdcObjectData data,
            IdcObjectHeader header,
            AFCollectionType collType)
        {
            AFAdjustment item = new AFAdjustment(parentCollection, header.UniqueID, true);
            item.UpdateData(data, header, false, true);
            return item;
        }

        internal override AFAdjustment CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
        {
            return CreateLoadItem(this, data, header, this.CollectionType);
        }

        internal override IList<AFAdjustment> FindItemsInCollection(
            IList<AFAdjustment> items,
            ref AFPathToken pathToken,
            AFPathFilter filter,
            bool returnFoundItems,
            AFObject relativeFrom)
        {
            if (items == null)
            {
                return null;
            }

            // A filter of type None cannot be resolved for adjustments and throws. A null item
            // list returns null.
            if (filter.Type == AFPathFilterType.None)
            {
                throw new NotSupportedException(AFSupport.FormatString(
                                                Properties.Resources.ERR_UNSUPPORTED_PATH_FILTER,
                                                filter.Type, 
                                                this.Identity));
            }

            return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
        }

        #region Remove/Clear methods

        /// <summary>
        /// Removes the missing item from the collection.
        /// </summary>
        /// <param name="page">The page where the item is loaded if the collection is paged, or -1 for any paged.</param>
        /// <param name="item">The item to be removed.</param>
        /// <param name="mode">The mode of the item remove operation.</param>
        protected override bool RemoveItem(int page, AFAdjustment item, int mode)
        {
            // Adjustments are an audit trail and can be removed only during a load. Outside a
            // load, Clear adds a record that restores the original value.
            if (!IsInLoadMode(mode))
            {
                throw new InvalidOperationException(Properties.Resources.ERR_NOT_ALLOWED_TO_REMOVE_ADJUSTMENT);
            }

            return base.RemoveItem(page, item, mode);
        }

        /// <summary>
        /// Clears all items from the collection.
        /// </summary>
        /// <param name="page">Ignored.</param>
        /// <param name="inUnload">If true, this is an unload operation.</param>
        /// <param name="keepNewItems">Ignored since all items are cleared.</param>
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            bool addedEvents = inUnload ? false : InitEventItems();
            try
            {
                // An unload drops local items only. Refreshing the case's adjustments lets
                // consolidation start over with the next edit.
                if (inUnload)
                {
                    base.ClearItems(page, inUnload, keepNewItems);

                    if (this.Case != null)
                    {
                        // Reset DirtyStartTime and recalculate AllAdjustments so that we could allow future collection of adjustments
                        this.Case.AllAdjustmentsRefresh();
                    }
                }
                else 
                {
                    // in client/server case, call ClearInternal so that the server could calculate AllAdjustments
                    ClearInternal(null, Properties.Resources.MSG_CLEAR_ADJUSTMENT_COMMENT, true);
                }
            }
            finally
            {
                RaiseEventItems(addedEvents);
            }
        }

        #endregion

        internal AFAdjustment AddInternal(
            Guid id,
            string creator,
            string comment,
            object adjustedValue,
            UOM specifiedUOM,
            bool consolidate)
        {
            // Creator is trimmed, and a null or blank creator becomes the current user. When a
            // result exists, creator may be at most 50 characters and comment at most 1000.
            creator = AFSupport.TrimString(creator);
            if (string.IsNullOrEmpty(creator))
            {
                creator = PISystem.CurrentUserName;
            }
            if (Result != null)
            {
                Result.ValidateString("creator", creator, 50, true);
                Result.ValidateString("comment", comment, 1000, true);
            }
            if (adjustedValue == null)
            {
                throw new ArgumentNullException("adjustedValue");
            }
            // The raw value must be given; an AFValue wrapper is refused.
            if (adjustedValue is AFValue)   // AFValue is not supported here
            {
                throw new ArgumentException(Properties.Resources.ERR_CANNOT_SPECIFY_VALUE_FOR_ADJUSTED_VALUE, "adjustedValue");
            }
            if (Result != null && Result.Attribute != null)
            {
                // A string value is converted to the attribute's type using the current culture.
                // This may also set specifiedUOM.
                AFAttributeTemplate.ConvertStringValue(PISystem, Result.Attribute.Type, CultureInfo.CurrentCulture, ref adjustedValue, ref specifiedUOM);
            }

            // The collection is checked out before either branch, so an in-place update also
            // happens on a checked-out collection.
            AFCollectionMode mode = this.AutoCheckOut(true, false);
            AFAdjustment adj = null;

            // Consolidate edits for the same result by updating the same audit record until case is not dirty.
            // Dirty was already set to false and now we have a different reason to create a new record
            if (consolidate && Case != null && Case.IsDirty && this.Count > 0)
            {
                // Sorted by creation time, so the last entry is the newest record.
                List<AFAdjustment> list = new List<AFAdjustment>(this);
                list.Sort();                      // Creation time is initially set, which allow us to sort
                adj = list[Count - 1];
                // Only a record not yet saved is reused. For example, edits to 5, then 7, then 9
                // while the case stays dirty leave one record whose adjusted value is 9.
                if (adj.IsNew)
                {
                    adj.Update(Result, creator, comment, adjustedValue, specifiedUOM, true);
                    return adj;
                }
            }
            // Create a new record
            adj = new AFAdjustment(this, id, false);
            adj.Initialize(this.Case, this.Result, creator, comment, adjustedValue, specifiedUOM, true);
            AddItem(adj, mode, null);
            Case.AllAdjustmentsAdd(adj);
            return adj;
        }

        /// <summary>
        /// Clear applies the same creator defaults and length limits as AddInternal.
        /// </summary>
        internal AFAdjustment ClearInternal(string creator, string comment, bool consolidate)
        {
            creator = AFSupport.TrimString(creator);
            if (string.IsNullOrEmpty(creator))
            {
                creator = this.PISystem.CurrentUserName;
            }
            if (this.Result != null)
            {
                Result.ValidateString("creator", creator, 50, true);
                Result.ValidateString("comment", comment, 1000, true);
            }

            // With no adjustments there is nothing to revert, so the call returns null and nothing
            // is checked out.
            if (Count == 0)
            {
                return null;
            }

            AFCollectionMode mode = this.AutoCheckOut(true, false);

            // The list of adjustments
            List<AFAdjustment> list = new List<AFAdjustment>(this);
            if (list.Count == 0)
            {
                return null;
            }
            list.Sort();

            // The value before any adjustment is the PreviousValue of the earliest record.
            object originalValue = list[0].PreviousValue;
            AFAdjustment lastAdjustment = list[Count - 1];        // could be a ramdon adjustment to existing collection

            //  Check to see whether we just need to consolidate (which will _not_ create a new
            //  audit record) or create a new audit record.
            if (consolidate && this.Case != null && Case.IsDirty)
            {
                // Last record was a non-consolidated record from which the dirty began
                if (lastAdjustment != null && lastAdjustment.IsNew)
                {
                    // There could be only 1 adjustment in the list since the event case could be new and the attribute is identical to the result
                    if (Count == 1 || list[Count - 2].AdjustedValue == null) 
                    {
                        // We need to remove the current adjustment and reset ValueInDatabase to the original value
                       RemoveItemInternal(lastAdjustment, AFCollectionMode.Full | AFCollectionMode.InLoad);
                       // The removal ran in load mode, so the parent's SubObjectRemove change is
                       // posted here explicitly.
                       if (ParentObject != null)
                       {
                           ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, lastAdjustment.Identity, lastAdjustment.ID, ParentObject.ID, true);
                       }
                       // The value is restored before the case list is refreshed, so the refresh
                       // sees the restored value.
                       Result.SetAdjustedValue(originalValue, false);
                       Case.AllAdjustmentsRefresh();
                    }
                    else
                    {
                        // Update the existing adjustment
                        lastAdjustment.Update(Result, creator, comment, originalValue, this.Result.Value.UOM, false);
                    }
                    return lastAdjustment;
                }
            }
            // Create a new adjustment
            lastAdjustment = new AFAdjustment(this, NewGuid(), false);
            lastAdjustment.Initialize(this.Case, this.Result, creator, comment, originalValue, this.Result.Value.UOM, false);
            AddItem(lastAdjustment, mode, null);  // Collection is sorted before the addition
            Case.AllAdjustmentsAdd(lastAdjustment);
            return lastAdjustment;
        }
    }
}
