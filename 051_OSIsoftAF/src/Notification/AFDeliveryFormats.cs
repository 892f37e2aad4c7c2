using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Service;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.AF.Notification
{
    /// <summary>
    /// The strongly typed collection of delivery formats used in AF. This collection is based on the AFNamedCollection class.
    /// </summary>
    public sealed class AFDeliveryFormats : AFNamedCollection<AFDeliveryFormat>
    {
        #region Constructor

        /// <summary>
        /// Constructor to initialize the parent object and identifier for deliveryFormats.
        /// </summary>
        /// <param name="parent">The parent object</param>
        internal AFDeliveryFormats(AFObject parent)
            : base(AFIdentity.DeliveryFormats, AFCollectionType.AllowDuplicateNames | AFCollectionType.SubCollection, parent)
        { }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the parent AFDatabase of this collection.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get => this.MyDatabase;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a new instance of an AFDeliveryFormat.
        /// </summary>
        /// <param name="name">The name of the AFDeliveryFormat.</param>
        /// <param name="deliveryChannelPlugIn">The plug-in to which the delivery format will be assigned.</param>
        /// <returns>Returns a new AFDeliveryFormat.</returns>
        public AFDeliveryFormat Add(string name, AFPlugIn deliveryChannelPlugIn)
        {
            AFObject.CheckNullOrDeleted(nameof(deliveryChannelPlugIn), deliveryChannelPlugIn);

            // A reference collection cannot own new named formats, so adding is refused before any
            // name validation.
            if (this.IsRefCollection)
                throw new InvalidOperationException(AFSupport.FormatString(
                    Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                    AFCollection.GetItemIdentity(this.Identity), name));

            return this.AddItem(Guid.NewGuid(), name, deliveryChannelPlugIn, false);
        }

        /// <summary>
        /// Refreshes the delivery formats.
        /// </summary>
        public void Refresh()
        {
            BaseRefresh();
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Import reuses an existing format of the same name and ignores childID in that case, so
        /// importing twice does not create a duplicate.
        /// </summary>
        internal AFDeliveryFormat AddImportItem(Guid childID, string name)
        {
            AFDeliveryFormat childObject = this[name];
            if (childObject == null)
            {
                childObject = AddItem(childID, name, null, true);
            }
            return childObject;
        }

        /// <summary>
        /// Gets all delivery formats for the specified plug-in.
        /// </summary>
        /// <param name="deliveryChannelPlugin">The plug-in for which all delivery formats will be retrieved. If no plug-in is specified, all delivery formats are returned.</param>
        /// <returns>A list of type AFDeliveryFormat containing all delivery formats for the specified plug-in.</returns>
        internal IList<AFDeliveryFormat> GetDeliveryFormats(AFPlugIn deliveryChannelPlugin)
        {
            List<AFDeliveryFormat> resultList = new List<AFDeliveryFormat>();
            GetDeliveryFormats(resultList, deliveryChannelPlugin, false);
            return resultList;
        }

        private void GetDeliveryFormats(IList<AFDeliveryFormat> output, AFPlugIn deliveryChannelPlugin, bool excludeTemplated)
        {
            foreach (AFDeliveryFormat formatObject in this)
            {
                // A null plug-in matches every format; deleted formats are always skipped.
                if (formatObject.IsDeleted == false && (deliveryChannelPlugin?.Equals(formatObject.DeliveryChannelPlugIn) ?? true))
                {
                    if (excludeTemplated == false || formatObject.IsDefinedByTemplate == false)
                    {
                        output.Add(formatObject);
                    }
                }
            }
        }

        /// <summary>
        /// The default is the first channel-defined format for the plug-in, or null when none
        /// exists.
        /// </summary>
        internal AFDeliveryFormat GetDefaultDeliveryFormat(AFPlugIn deliveryChannelPlugin)
        {
            AFDeliveryFormat defaultDeliveryFormat = null;
            foreach (AFDeliveryFormat deliveryFormat in GetDeliveryFormats(deliveryChannelPlugin))
            {
                if (deliveryFormat.IsDefinedByDeliveryChannel)
                {
                    defaultDeliveryFormat = deliveryFormat;
                    break;
                }
            }
            return defaultDeliveryFormat;
        }

        private bool IsFromTemplate =>
            this.ParentObject is AFNotificationRule parent && parent.HasTemplate;

        /// <summary>
        /// The name is expanded and validated before check-out so an invalid name fails without
        /// touching the server state.
        /// </summary>
        private AFDeliveryFormat AddItem(Guid id, string name, AFPlugIn deliveryChannelPlugIn, bool isImport = false)
        {
            name = ExpandAndValidateName(name, nameof(name), true);

            bool raiseEvents = this.InitEventItems();
            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);

                AFDeliveryFormat deliveryFormat = new AFDeliveryFormat(this, deliveryChannelPlugIn, id, name, false, isImport);

                AddItemInternal(deliveryFormat, mode);

                return deliveryFormat;
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Order is rule overrides first, then the template's formats, then the system's, so
        /// earlier entries take precedence for callers scanning in order. Templated rule items are
        /// excluded because the template's own formats are listed next.
        /// </summary>
        internal IList<AFDeliveryFormat> GetAllDeliveryFormats(AFPlugIn deliveryChannelPlugIn)
        {
            List<AFDeliveryFormat> resultList = new List<AFDeliveryFormat>();

            AFNotificationRule parentRule = this.ParentObject as AFNotificationRule;
            parentRule?.DeliveryFormats.GetDeliveryFormats(resultList, deliveryChannelPlugIn, true);

            AFNotificationRuleTemplate ruleTemplate = this.ParentObject as AFNotificationRuleTemplate ?? parentRule?.Template;
            ruleTemplate?.DeliveryFormats.GetDeliveryFormats(resultList, deliveryChannelPlugIn, false);

            // A collection not directly owned by a PISystem still falls back to the system it
            // belongs to.
            PISystem piSystem = this.ParentObject as PISystem ?? this.PISystem;
            piSystem?.DeliveryFormats.GetDeliveryFormats(resultList, deliveryChannelPlugIn, false);

            return resultList;
        }
        /// <summary>
        /// Pulling server changes first makes the check-out work on current data; only a collection
        /// owned by a PISystem actually refreshes.
        /// </summary>
        internal override AFCollectionMode AutoCheckOut(bool clientOnly, bool setDirty, bool raiseEvents)
        {
            GetLatestChanges();
            return base.AutoCheckOut(clientOnly, setDirty, raiseEvents);
        }

        private void GetLatestChanges()
        {
            if (this.ParentObject is PISystem parentSystem)
            {
                parentSystem.RemoteUpdateData(false, false, false, out _);
            }
        }

        internal override AFDeliveryFormat CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
        {
            return CreateLoadItem(this, data, header);
        }

        private static AFDeliveryFormat CreateLoadItem(AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header)
        {
            if (header is dcDeliveryFormat)
                return AFDeliveryFormat.Create(parentCollection, data, header);

            return null;
        }

        /// <summary>
        /// Channel-defined formats and null items are never reported as duplicates, so a user
        /// override may share an ID or name with the channel default.
        /// </summary>
        protected override bool CheckDuplicateItem(AFDeliveryFormat item)
        {
            if (item?.IsDefinedByDeliveryChannel ?? true)
                return false;

            return base.CheckDuplicateItem(item);
        }

        internal override void InsertItem(IAFCollectionPage<AFDeliveryFormat> list, int index, AFDeliveryFormat item, int mode, AFReferenceType refType = null)
        {
            if (item == null || item.IsDeleted)
            {
                return;
            }

            bool inLoadMode = AFCollection.IsInLoadMode(mode);

            // Load mode skips this replacement, the duplicate-name check and the check-in, because
            // items from the server are already stored.
            if (item.IsDefinedByDeliveryChannel && inLoadMode == false)
            {
                AFDeliveryFormat preExistingItem = GetItem(item.ID, false, false) as AFDeliveryFormat;
                if (preExistingItem?.IsDefinedByDeliveryChannel == true)
                {
                    // A delivery-channel format is replaced by one with the same ID: the
                    // pre-existing channel copy is dropped and the incoming item becomes a
                    // user-owned override, so it no longer counts as channel-defined for removal
                    // or duplicate checks.
                    RemoveItem(-1, preExistingItem, 96);
                }
                item.IsDefinedByDeliveryChannel = false;
            }

            bool raiseEvents = inLoadMode == false && this.InitEventItems();
            try
            {
                if (inLoadMode == false)
                {
                    // Names are compared case-insensitively among non-deleted formats of the same
                    // plug-in; a null plug-in checks against every format.
                    CheckForDuplicateName(item.DeliveryChannelPlugIn, item.Name);
                }

                base.InsertItem(list, index, item, mode, refType);

                if (inLoadMode == false)
                {
                    AutoCheckIn(item.ID, false);
                }
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        internal void CheckForDuplicateName(AFPlugIn deliveryChannelPlugIn, string name)
        {
            foreach (AFDeliveryFormat deliveryFormat in GetDeliveryFormats(deliveryChannelPlugIn))
            {
                if (AFSupport.StringCompare(deliveryFormat.Name, name, true))
                {
                    throw new InvalidOperationException(AFSupport.FormatString(
                        Properties.Resources.ERR_ALREADY_EXISTS, name));
                }
            }
        }

        protected override bool RemoveItem(int page, AFDeliveryFormat item, int mode)
        {
            return this.RemoveItem(page, item, mode, false);
        }

        private bool RemoveItem(int page, AFDeliveryFormat item, int mode, bool removeAll)
        {
            if (item == null)
                return false;

            bool inLoadMode = AFCollection.IsInLoadMode(mode);
            // Outside load mode a channel-defined format can never be removed; only a load (server
            // sync) may unlink it.
            if (inLoadMode == false && item.IsDefinedByDeliveryChannel)
            {
                throw new InvalidOperationException(AFSupport.FormatString(
                    Properties.Resources.ERR_CANNOT_REMOVE_DELIVERYFORMAT, item.Name, this.ParentObject?.FriendlyName(true, false)));
            }

            // In load mode a channel-defined format is only unlinked and reported as not removed,
            // so callers never treat it as deleted.
            if (item.IsDefinedByDeliveryChannel)
            {
                // Unlink the object to the plug-in.
                base.RemoveItem(page, item, 32);
                return false;
            }

            if (inLoadMode == false && this.IsUserDefined == false)
            {
                ParentObject?.CheckWritePermission();
                if (item.IsDefinedByTemplate)
                {
                    // Cannot MetaRemove an element template item.
                    string parentName = this.ParentObject?.FriendlyName(true, false) ?? Properties.Resources.MSG_UNKNOWN;
                    string itemName = item.DeliveryFormatOnTemplate.FriendlyName(true, false);
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_REMOVE_TMPLITEM, item.Identity, item, parentName, itemName));
                }
            }

            // Don't block deleting an item whose template has been deleted:
            // set full mode so the reference can be removed explicitly.
            if (item.IsDefinedByTemplate && item.NotificationRuleTemplate != null && item.NotificationRuleTemplate.IsDeleted)
            {
                mode = (int)AFCollection.SetFullMode(mode);
            }
            else if (AFCollection.IsInLoadMode(mode))
            {
                // If both UnDefinedByTemplateMode and DefinedByTemplateMode are set all items will be removed.
                if (AFCollection.IsDefinedByTemplateMode(mode) == false
                    || AFCollection.IsNotDefinedByTemplateMode(mode) == false)
                {
                    // If this is a referenced collection, the Add/Remove does not know if an
                    // AttributeTemplate is being added or removed.
                    if (this.IsRefCollection == false)
                    {
                        // If the item is not defined by template, we must be processing a closing
                        // transaction from a template change.  Preserve this item.
                        if (AFCollection.IsDefinedByTemplateMode(mode) && item.IsDefinedByTemplate == false)
                        {
                            // need to preserve this item because it was created on the server but
                            // the AFDeliveryFormat object doesn't know that yet since
                            // the server has not sent the announce yet
                            return false;
                        }

                        // If the item is defined by template, we must be processing a closing
                        // transaction from a template change restoring the template.  Preserve this item.
                        if (AFCollection.IsNotDefinedByTemplateMode(mode) && item.IsDefinedByTemplate)
                        {
                            return false;
                        }
                    }
                }
            }

            bool raiseEvents = inLoadMode == false && this.InitEventItems();
            try
            {
                bool removed;
                // Batch removals (removeAll) skip the per-item refresh, check-out and check-in;
                // the caller does those once for the whole batch.
                if (inLoadMode == false && removeAll == false)
                {
                    GetLatestChanges();
                    // The item must be checked out in order for us to successfully call
                    // MetaRemove() on it.
                    item.AutoCheckOut(null, false, true, false, true);
                }

                removed = base.RemoveItem(page, item, mode);
                // After an override is removed, a format with the same ID as a system delivery
                // channel plug-in is recreated from that plug-in, so the channel default reappears
                // in place of the override.
                if (removed == true)
                {
                    // add back a deliveryformat that overrides the plug-in default, if applicable
                    AFPlugIn parentPlugIn = item.PISystem?.DeliveryChannelPlugIns[item.ID];
                    if (parentPlugIn != null)
                        AFDeliveryFormat.CreateFromDeliveryChannelPlugIn(this, parentPlugIn);

                    if (!removeAll && inLoadMode == false)
                    {
                        AutoCheckIn(item.ID, false);
                    }
                }

                return removed;
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Unload and user-defined collections clear everything; otherwise only formats that are
        /// neither template- nor channel-defined are removed.
        /// </summary>
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            if (inUnload || this.IsUserDefined)
            {
                base.ClearItems(page, inUnload, keepNewItems);
                return;
            }

            bool raiseEvents = inUnload == false && this.InitEventItems();
            try
            {
                // Records whether the collection was clean before clearing so the check-in can
                // clear the dirty state it causes.
                bool saveClientDirty = !this.IsDirty();
                bool parentIsObject = this.ParentObject != null;

                // Get latest changes from server (and check out if needed)
                AutoCheckOut(true, false);

                // Get list of items that are neither defined by template nor by delivery channel
                List<AFDeliveryFormat> populatedFromTemplate = new List<AFDeliveryFormat>();

                // Items are collected first because removal inside the enumeration would modify
                // the collection being iterated.
                foreach (AFDeliveryFormat item in this)
                {
                    if (!item.IsDefinedByTemplate
                        && !item.IsDefinedByDeliveryChannel)
                    {
                        // Only remove items that aren't defined by template
                        populatedFromTemplate.Add(item);
                    }
                }

                if (populatedFromTemplate.Count > 0)
                {
                    // Once a change is reported on the transacted parent, the dirty state must
                    // stay, so clearing it on check-in is switched off.
                    if (saveClientDirty)
                    {
                        // Report the change on the transacted parent instead of clearing
                        // the client dirty state on check in.
                        saveClientDirty = false;
                        AFObject parentNode = this.FindTransactedParentObject(true);
                        parentNode?.AddChangedEvent(AFChangeAction.Change);
                    }

                    // Build one big batch of individual remove statements
                    AFCollectionMode mode = AddRaiseEventsAndInLoad(
                        AFCollectionMode.Full, !parentIsObject, inUnload);
                    foreach (AFDeliveryFormat childObject in populatedFromTemplate)
                    {
                        this.RemoveItem(page, childObject, (int)mode, true);
                    }

                    if (parentIsObject)
                        ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh,
                            this.ItemIdentity, Guid.Empty, ParentObject.ID, !inUnload);
                }

                // Check in unless doing unload
                if (!inUnload)
                {
                    AutoCheckIn(Guid.Empty, false, saveClientDirty);
                }
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// A PISystem-owned collection is saved straight to the server; other parents only clear
        /// the transacted parent's dirty state when asked.
        /// </summary>
        internal void AutoCheckIn(Guid id, bool raiseEvents, bool clearDirty = false)
        {
            if (this.ParentObject is PISystem pisys)
            {
                pisys.RemoteSetDeliveryFormats();

                // We have to add the changed event after the object is checked in
                // which is the check of the id parameter
                if (raiseEvents)
                {
                    // An empty ID means the whole collection changed, so a refresh event is raised
                    // instead of a per-item change event.
                    if (id == Guid.Empty)
                    {
                        pisys.AddSubObjectChangedEvent(
                            AFChangeAction.SubObjectRefresh, AFIdentity.Unknown, id, pisys.ID, false);
                    }
                    else
                    {
                        pisys.AddSubObjectChangedEvent(
                            AFChangeAction.SubObjectChange, AFIdentity.Unknown, id, pisys.ID, false);
                    }
                }
            }
            else if (clearDirty)
            {
                AFObject tpo = this.FindTransactedParentObject(true);
                if (tpo != null)
                {
                    tpo.AFTransactable.ClearDirty(raiseEvents);
                }
            }
        }

        /// <summary>
        /// With removeAll false only template-defined items are removed; NotDefinedByTemplate is
        /// added for removeAll so non-template items are not preserved by RemoveItem's load-mode
        /// rules.
        /// </summary>
        internal void RemoveTemplateItems(bool removeAll)
        {
            List<AFDeliveryFormat> templateItems = new List<AFDeliveryFormat>();

            // Build collection of delivery formats to remove
            foreach (AFDeliveryFormat item in this)
            {
                if (removeAll || item.IsDefinedByTemplate)
                {
                    templateItems.Add(item);
                }
            }

            // Build one big batch of individual remove statements
            AFCollectionMode mode = AFCollectionMode.Full |
                AFCollectionMode.DefinedByTemplate |
                AFCollectionMode.InLoad |
                AFCollectionMode.Delete;

            if (removeAll)
            {
                // Must remove delivery formats that are not defined by template
                mode |= AFCollectionMode.NotDefinedByTemplate;
            }

            foreach (AFDeliveryFormat item in templateItems)
            {
                this.RemoveItem(-1, item, (int)mode);
            }
        }

        #endregion
    }
}
