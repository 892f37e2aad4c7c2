using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.PI.Net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using OSIsoftAFResources = OSIsoft.AF.Properties.Resources;

namespace OSIsoft.AF.Notification
{
    /// <summary>
    /// A collection of notification rule subscribers.
    /// </summary>
    #region Sample Code
    /// <example>
    /// The following example shows how to work with notification rule templates within a PI AF database.
    /// <code language="cs"> 
    /// <![CDATA[
    /// // Load a persisted notification rule.
    /// PISystems piSystems = new PISystems();
    /// PISystem piSystem = piSystems.DefaultPISystem;
    /// AFDatabase db = piSystem.Databases["AcmeFalcon - B"];
    /// AFNotificationRule rule = db.NotificationRules["Temperature Warning"];
    /// AFNotificationRuleSubscribers subscribers = rule.Subscribers;
    /// 
    /// // Modifying the collection of subcribers
    /// // Create a new notification contact template
    /// AFNotificationContactTemplate template = db.NotificationContactTemplates.Add("TOutside2");
    ///
    /// // Create a new notification rule subscriber with the template
    /// AFNotificationRuleSubscriber subscriber = rule.Subscribers.Add(template);
    ///
    /// // Delete it
    /// subscribers.Remove(template);
    /// ]]>
    /// </code>
    /// </example>
    #endregion
    public sealed class AFNotificationRuleSubscribers : AFNamedCollection<AFNotificationRuleSubscriber>
    {
        #region Construction

        internal AFNotificationRuleSubscribers(AFObject parent)
            : base(AFIdentity.NotificationRuleSubscribers, AFCollectionType.SubCollection, parent)
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the databases that contains this collection.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get => MyDatabase;
        }

        /// <summary>
        /// Gets the parent subscriber.
        /// </summary>
        public AFNotificationRuleSubscriber Parent
        {
            [DebuggerStepThrough]
            get => ParentObject as AFNotificationRuleSubscriber;
        }

        /// <summary>
        /// Gets the owning notification rule.
        /// </summary>
        public AFNotificationRule NotificationRule
        {
            [DebuggerStepThrough]
            get
            {
                // A nested subscriber takes its rule from the subscriber it belongs to. The chain
                // is followed up to the top-level collection.
                if (Parent != null) return Parent.NotificationRule;

                if (ParentObject is AFNotificationRule owner) return owner;

                return null;
            }
        }

        /// <summary>
        /// Gets the owning notification rule template.
        /// </summary>
        public AFNotificationRuleTemplate NotificationRuleTemplate
        {
            [DebuggerStepThrough]
            get
            {
                // The template is resolved through the nesting first, then through the rule's
                // template, then from a template that owns the collection directly.
                if (Parent != null) return Parent.NotificationRuleTemplate;

                if (NotificationRule != null) return NotificationRule.Template;

                return ParentObject as AFNotificationRuleTemplate;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// This method adds a new suscriber based on the specified template and inserts it into the current cache.
        /// </summary>
        /// <param name="template">Notificationn Contact Template to use for the new subscriber.</param>
        /// <returns>New notification rule subscriber.</returns>
        /// <exception cref="System.ArgumentNullException">template is null</exception>
        public AFNotificationRuleSubscriber Add(AFNotificationContactTemplate template)
        {
            AFObject.CheckNullOrDeleted(nameof(template), template);

            CheckSubscribePermissions(template);

            // Change events are batched while the subscriber is added, and the finally block
            // always releases them even if Add throws.
            bool raiseEventItems = InitEventItems();

            try
            {
                // Building the subscriber with this collection as its owner means the owner check
                // in InsertItem passes for it.
                var subscriber = new AFNotificationRuleSubscriber(this, template, true);
                Add(subscriber);
                return subscriber;
            }
            finally
            {
                RaiseEventItems(raiseEventItems);
            }
        }

        private void CheckSubscribePermissions(AFNotificationContactTemplate template)
        {
            // A collection with no parent object has nothing to check permissions against, so any
            // contact template is accepted.
            if (ParentObject != null)
            {
                // Check if the template is a user contact template.
                var user = AFContact.GetCurrentUser(template.PISystem);

                // If the contact is the current user, check for subscribe permission.
                if (template.Contact != null && template.Contact.Equals(user))
                {
                    ParentObject.CheckSubscribePermission();
                }
                else // Check for Subscribe Others.
                {
                    ParentObject.CheckSubscribeOthersPermission();
                }
            }
        }

        /// <summary>
        /// Swap two items in the collection.
        /// </summary>
        /// <param name="firstIndex">First item index.</param>
        /// <param name="secondIndex">Second item index.</param>
        /// <exception cref="System.ArgumentException">
        /// firstIndex and secondIndex is out of the index range.
        /// </exception>
        public void Swap(int firstIndex, int secondIndex)
        {
            // BaseSwap checks the indices are valid
            BaseSwap(firstIndex, secondIndex);

            // After the swap, each moved item's Order is set to its new index, so Order keeps
            // matching the position.
            this[firstIndex].Order = firstIndex;
            this[secondIndex].Order = secondIndex;
        }

        internal void Swap(int firstIndex, int secondIndex, AFCollectionMode mode)
        {
            // During a load, the raw page is swapped without touching Order, because the loaded
            // data already carries it.
            if (!mode.IsFlagSet(AFCollectionMode.InLoad))
            {
                Swap(firstIndex, secondIndex);
            }
            else
            {
                var items = GetItems(ref mode);
                var first = items[firstIndex];
                items[firstIndex] = items[secondIndex];
                items[secondIndex] = first;
            }
        }

        internal static IList<AFNotificationRuleSubscriber> GetAllSubscribers(IList<AFNotificationRuleSubscriber> subscribers)
        {
            var list = new List<AFNotificationRuleSubscriber>();
            GetAllSubscribers(list, subscribers);
            return list;
        }

        /// <summary>
        /// Walks the subscriber tree depth first. Each parent is listed before its nested
        /// subscribers, and the nesting level can be any depth.
        /// </summary>
        static void GetAllSubscribers(IList<AFNotificationRuleSubscriber> list, IList<AFNotificationRuleSubscriber> subscribers)
        {
            foreach (var subscriber in subscribers)
            {
                list.Add(subscriber);
                GetAllSubscribers(list, subscriber.Subscribers);
            }
        }

        internal void AddReferencedContactTemplates(AFProcessChangesList changesList)
        {
            // Only subscribers already loaded are visited, so reading contact templates never
            // triggers a server fetch.
            foreach (var subscriber in GetLoadedObjectsEnumerable())
            {
                changesList.AddReferenceIfNew(subscriber.ContactTemplate);
            }
        }

        // Create an item from the object data, and return a reference to it.
        internal override AFNotificationRuleSubscriber CreateLoadItem(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            // Returns null and skips the item if the header is missing or an item with that name
            // already exists, so a reload does not add duplicates.
            if (header == null || GetItem(header.Name, false, true, true) != null) return null;

            return CreateLoadItem(this, data, header);
        }

        /// Static version
        internal static AFNotificationRuleSubscriber CreateLoadItem(AFCollection parentCollection, OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            // Headers of any other data type produce no item.
            if (header is OSIsoft.AF.Service.dcNotificationRuleSubscriber obj)
            {
                return AFNotificationRuleSubscriber.Create(parentCollection, data, header);
            }

            return null;
        }

        internal override void InsertItem(IAFCollectionPage<AFNotificationRuleSubscriber> list, int index, AFNotificationRuleSubscriber item, int mode, AFReferenceType refType = null)
        {
            // don't add a null, or an item that has been deleted
            if (item == null || (item.IsDeleted))
                return;

            if (!IsInLoadMode(mode))
            {
                // Permission and structure checks apply only to explicit changes outside load
                // mode, and only on collections that are not user-defined.
                if (item != null && !IsUserDefined)
                {
                    // Not allowed to add new subscriber to an individual contact
                    if (Parent != null && Parent.ContactType == AFNotificationContactType.Individual)
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(OSIsoftAFResources.ERR_ADDING_CHILD_TO_INDIVIDUAL_CONTACT, item.FriendlyName(), Parent.FriendlyName()));
                    }

                    if (!IsRefCollection)
                    {
                        // Check subscribe permissions
                        CheckSubscribePermissions(item.ContactTemplate);

                        // Any subscriber added below another subscriber (a nested entry) is
                        // rejected here. Nested entries may only arrive through load mode or a
                        // user-defined collection.
                        if (Parent != null)
                        {
                            string ruleName = NotificationRule?.FriendlyName() ?? NotificationRuleTemplate?.FriendlyName() ?? OSIsoftAFResources.MSG_UNKNOWN;

                            string itemName = item.SubscriberDefinedOnTemplate?.FriendlyName() ?? item.ContactTemplate.FriendlyName();

                            throw new InvalidOperationException(AFSupport.FormatString(OSIsoftAFResources.ERR_CANNOT_INSERT_TMPLITEM, item.Identity, item, ruleName, itemName));
                        }

                        // Is the item already owned by some other collection?
                        var owningCollection = item.ParentCollection<AFNotificationRuleSubscribers>();
                        // An item may belong to only one subscriber collection. Adding it to a
                        // second one would leave two parents holding it.
                        if (owningCollection != null && owningCollection != this)
                        {
                            throw new InvalidOperationException(AFSupport.FormatString(OSIsoftAFResources.ERR_ITEM_OWNED_BY_ANOTHER, item.Identity, item.Name, owningCollection.ParentObject.Identity, owningCollection.ParentObject.FriendlyName()));
                        }
                    }
                }
            }

            // An index of -1 appends, so Order takes the current Count before the insert. For
            // example, with 3 items the new one gets Order 3.
            if (index == -1) // insert at end
            {
                item.Order = Count;
            }
            else
            {
                item.Order = index;
            }

            base.InsertItem(list, index, item, mode, refType);
        }

        protected override bool RemoveItem(int page, AFNotificationRuleSubscriber item, int mode)
        {
            // ignore null items - already removed from the list
            if (item == null) return false;

            // Check permissions if this method is explicitly being called
            if (!IsInLoadMode(mode) && !IsUserDefined)
            {
                // Check subscribe permissions
                CheckSubscribePermissions(item.ContactTemplate);

                // Template-defined entries cannot be removed directly. They go only when the
                // template changes or is deleted.
                if (item.IsDefinedByTemplate)
                {
                    string ruleName = NotificationRule?.FriendlyName() ?? NotificationRuleTemplate?.FriendlyName() ?? OSIsoftAFResources.MSG_UNKNOWN;

                    string itemName = item.SubscriberDefinedOnTemplate?.FriendlyName() ?? item.ContactTemplate.FriendlyName();

                    throw new InvalidOperationException(AFSupport.FormatString(OSIsoftAFResources.ERR_CANNOT_REMOVE_TMPLITEM, item.Identity, item, ruleName, itemName));
                }
            }

            // Automatically use Full if item from a template that is deleted
            if (item.IsDefinedByTemplate && item.NotificationRuleTemplate != null && item.NotificationRuleTemplate.IsDeleted)
            {
                mode = (int)SetFullMode(mode);
            }
            else if (IsInLoadMode(mode))
            {
                // Runs only when exactly one of the DefinedByTemplate and NotDefinedByTemplate
                // flags is set. With both set, every item is removed. With neither set, no
                // filtering happens.
                if (!IsDefinedByTemplateMode(mode) || !IsNotDefinedByTemplateMode(mode))
                {
                    if (!IsRefCollection)
                    {
                        // In a load that only removes template-defined entries, leave user-added
                        // entries in place and report that nothing was removed.
                        if (IsDefinedByTemplateMode(mode) && !item.IsDefinedByTemplate)
                        {
                            return false;
                        }

                        // In a load that only removes user-added entries, leave template-defined
                        // entries in place.
                        if (IsNotDefinedByTemplateMode(mode) && item.IsDefinedByTemplate)
                        {
                            return false;
                        }
                    }
                }
            }

            // reset order - not an issue in template anyway
            item.Order = 0;

            return base.RemoveItem(page, item, mode);
        }

        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // An unload, or a user-defined collection, clears everything. Otherwise
            // template-defined entries survive the clear.
            if (inUnload || IsUserDefined)
            {
                base.ClearItems(page, inUnload, keepNewItems);
                return;
            }

            // A contact can contain both user defined items and items defined by template clear only the user defined items.

            var list = new List<AFNotificationRuleSubscriber>();
            // A snapshot of the items is taken first, because removing while enumerating the
            // collection itself would change it mid-loop.
            foreach (AFNotificationRuleSubscriber item in this)
            {
                if (!item.IsDefinedByTemplate)
                    list.Add(item);
            }

            if (list.Count > 0)
            {
                // Events are never batched during an unload. InitEventItems is only called
                // otherwise, and its result decides whether this call flushes the batch.
                bool raiseEventItems = (inUnload == false) && InitEventItems();
                try
                {
                    bool hasParent = (ParentObject != null);

                    // Removal runs in Full mode. InLoad is added when there is no parent, which
                    // skips the permission and template checks in RemoveItem because no parent
                    // object exists to check them against.
                    AFCollectionMode removeMode = AddRaiseEventsAndInLoad(AFCollectionMode.Full, !hasParent, inUnload);

                    foreach (AFNotificationRuleSubscriber item in list)
                    {
                        // Make sure the item is removed from both lists...
                        RemoveItem(page, item, (int)removeMode);
                    }
                    if (hasParent)
                    {
                        // One SubObjectRefresh event on the parent stands in for the individual
                        // removals.
                        ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, ItemIdentity, Guid.Empty, ParentObject.ID, !inUnload);
                    }
                }
                finally
                {
                    RaiseEventItems(raiseEventItems);
                }
            }
        }

        internal void ClearItems(bool inUnload)
        {
            ClearItems(-1, inUnload, false);
        }

        internal void RemoveTemplateItems(bool removeAll)
        {
            var list = new List<AFNotificationRuleSubscriber>();

            foreach (AFNotificationRuleSubscriber item in this)
            {
                if (removeAll || item.IsDefinedByTemplate)
                    list.Add(item);
            }

            // InLoad skips the permission and template-protection checks. DefinedByTemplate
            // restricts removal to template entries unless removeAll also adds
            // NotDefinedByTemplate.
            AFCollectionMode removeMode = AFCollectionMode.InLoad // need this mode to prevent information collection
                | AFCollectionMode.DefinedByTemplate | AFCollectionMode.Delete | AFCollectionMode.Full;

            if (removeAll)
            {
                // With both template flags set, RemoveItem's filter is bypassed and every listed
                // item goes.
                removeMode |= AFCollectionMode.NotDefinedByTemplate;
            }

            foreach (AFNotificationRuleSubscriber item in list)
            {
                // Make sure the item is removed from both lists...
                RemoveItem(-1, item, (int)removeMode);
            }
        }

        internal bool UpdateDeliveryChannel()
        {
            // A deleted collection reports no change and refreshes nothing.
            if (IsDeleted)
                return false;

            bool fSomethingChanged = false;
            // The refresh recurses into each subscriber's nested collection, and it reports true
            // if any level changed.
            foreach (var item in GetLoadedObjectsEnumerable())
            {
                if (item.UpdateDeliveryChannel())
                    AFObject.SetBool(ref fSomethingChanged);
                if (item.Subscribers.UpdateDeliveryChannel())
                    AFObject.SetBool(ref fSomethingChanged);
            }
            return fSomethingChanged;
        }
        #endregion
    }
}
