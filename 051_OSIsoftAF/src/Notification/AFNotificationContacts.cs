namespace OSIsoft.AF.Notification
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using OSIsoft.AF;
  using OSIsoft.AF.Asset;
  using OSIsoft.AF.Data;
  using OSIsoft.AF.Diagnostics;
  using OSIsoft.AF.Properties;
  using OSIsoft.AF.Support;
  using OSIsoft.AF.Service;

  public sealed class AFNotificationContacts: AFNamedCollection<AFNotificationContact>, IAFNamedCollection<IAFNotificationContact>, IAFTrace
  {
    #region Collection Construction

    internal AFNotificationContacts(AFCollectionType collectionType, AFNotificationTemplate template)
      : base(AFIdentity.NotificationContacts, collectionType, template)
    {
    }

    internal AFNotificationContacts(AFCollectionType collectionType, AFNotification notification)
      : base(AFIdentity.NotificationContacts, collectionType, notification)
    {
    }

    internal AFNotificationContacts(AFCollectionType collectionType, AFNotificationContact parent)
      : base(AFIdentity.NotificationContacts, collectionType, parent)
    {
    }

    internal AFNotificationContacts(AFCollectionType collectionType, AFNotificationContent parent)
      : base(AFIdentity.NotificationContacts, collectionType, parent)
    {
    }

    #endregion Collection Construction

    #region AFNotificationTemplates/Notification Overridden Methods

    internal AFNotificationContact AddFromTemplate(
      AFNotificationContact contactDefinition,
      IdcBaseElement data
      )
    {
      // The ID is derived from the notification's ID and the definition's ID, so a template
      // contact gets the same ID in every load. This requires Notification to be non-null.
      System.Guid itemId = AFGuid.GenerateNotificationContactID(this.Notification.ID, contactDefinition.ID);

      AFNotificationContact notificationContact = new AFNotificationContact(this, itemId, contactDefinition, false);
      if (data != null)
      {
        notificationContact.UpdateDataFromTemplate(data);
      }
      // Inserted in load mode, which skips the permission and template-definition checks in
      // InsertItem.
      InsertItem(null, -1, notificationContact, (int)AFCollectionMode.InLoad);
      return notificationContact;
    }

    /// <summary>
    /// Insert an item at a given index. IAFNotificationContact implementation.
    /// </summary>
    /// <param name="index">The index to insert the item into.</param>
    /// <param name="item">The item to insert into the collection.</param>
    public void Insert(int index, AFNotificationContact item)
    {
      ((IList<AFNotificationContact>)this).Insert(index, item);
    }

    #endregion AFNotificationTemplates/Notification Overridden Methods

    #region IList<IAFNotificationContact> implementation

    IAFNotificationContact IAFNamedCollection<IAFNotificationContact>.this[string name]
    {
      get
      {
        return this[name];
      }
    }

    IAFNotificationContact IAFNamedCollection<IAFNotificationContact>.this[Guid id]
    {
      get
      {
        return this[id];
      }
    }

    void ICollection<IAFNotificationContact>.Add(IAFNotificationContact item)
    {
      // Items that are not AFNotificationContact become null through the as-cast and are passed on
      // in that form.
      Add(item as AFNotificationContact);
    }

    bool ICollection<IAFNotificationContact>.Contains(IAFNotificationContact item)
    {
      return Contains(item as AFNotificationContact);
    }

    void ICollection<IAFNotificationContact>.CopyTo(
      IAFNotificationContact[] array,
      int arrayIndex
      )
    {
      if (array == null) { throw new ArgumentNullException("array"); }
      if (arrayIndex < 0) { throw new ArgumentOutOfRangeException("arrayIndex"); }

      int i = arrayIndex;
      // Writes Count entries starting at arrayIndex, with no pre-check of capacity. A short array
      // fails partway through with an IndexOutOfRangeException.
      for (int n = 0; n < Count; n++)
      {
        array[i++] = this[n];
      }
    }

    bool ICollection<IAFNotificationContact>.IsReadOnly
    {
      get { return IsReadOnly; }
    }

    bool ICollection<IAFNotificationContact>.Remove(IAFNotificationContact item)
    {
      return Remove(item as AFNotificationContact);
    }

    IEnumerator<IAFNotificationContact> IEnumerable<IAFNotificationContact>.GetEnumerator()
    {
      foreach (var obj in this)
      {
        yield return obj;
      }
    }

    int IList<IAFNotificationContact>.IndexOf(
      IAFNotificationContact item
      )
    {
      return IndexOf(item as AFNotificationContact);
    }

    void IList<IAFNotificationContact>.Insert(int index, IAFNotificationContact item)
    {
      Insert(index, item as AFNotificationContact);
    }

    IAFNotificationContact IList<IAFNotificationContact>.this[int index]
    {
      get
      {
        return this[index];
      }
      set
      {
        this[index] = value as AFNotificationContact;
      }
    }

    #endregion IList<IAFNotificationContact> implementation

    #region ITraceable

    #region TraceEvent

    public void TraceEvent(AFTraceSwitchLevel level, string message)
    {
      // Tracing goes to the nearest live owner: the parent contact, then the notification, then
      // the global trace. Deleted owners are skipped.
      if (Parent != null && !Parent.IsDeleted)
      {
        Parent.TraceEvent(level, message); return;
      }
      else if (Notification != null && !Notification.IsDeleted)
      {
        Notification.TraceEvent(level, message); return;
      }
      AFTrace.TraceEvent(level, message);
    }
    public void TraceEvent(AFTraceSwitchLevel level, string format, params object[] args)
    {
      if (Parent != null && !Parent.IsDeleted)
      {
        Parent.TraceEvent(level, format, args); return;
      }
      else if (Notification != null && !Notification.IsDeleted)
      {
        Notification.TraceEvent(level, format, args); return;
      }
      AFTrace.TraceEvent(level, format, args);
    }
    public void TraceEvent(AFTraceSwitchLevel level, string message, int durationInMilliseconds)
    {
      if (Parent != null && !Parent.IsDeleted)
      {
        Parent.TraceEvent(level, message, durationInMilliseconds); return;
      }
      else if (Notification != null && !Notification.IsDeleted)
      {
        Notification.TraceEvent(level, message, durationInMilliseconds); return;
      }
      AFTrace.TraceEvent(level, message, durationInMilliseconds);
    }

    #endregion TraceEvent

    #region TraceError

    public void TraceError(string format, params object[] args)
    {
      TraceEvent(AFTraceSwitchLevel.Error, format, args);
    }

    #endregion TraceError

    #region TraceWarning

    public void TraceWarning(string format, params object[] args)
    {
      TraceEvent(AFTraceSwitchLevel.Warning, format, args);
    }

    #endregion TraceWarning

    #region TraceInformation

    public void TraceInformation(string format, params object[] args)
    {
      TraceEvent(AFTraceSwitchLevel.Information, format, args);
    }

    #endregion TraceInformation

    #region TraceSummary

    public void TraceSummary(string format, params object[] args)
    {
      TraceEvent(AFTraceSwitchLevel.Summary, format, args);
    }

    #endregion TraceSummary

    #region TraceDetail

    public void TraceDetail(string format, params object[] args)
    {
      TraceEvent(AFTraceSwitchLevel.Detail, format, args);
    }

    #endregion TraceDetail

    #region TraceData

    public void TraceData(string format, params object[] args)
    {
      TraceEvent(AFTraceSwitchLevel.Data, format, args);
    }

    #endregion TraceData

    #region IsTraced

    public bool IsTraced(AFTraceSwitchLevel level)
    {
      // Trace level is decided by the owning notification, even when the collection belongs to a
      // parent contact.
      return AFTrace.IsTraced(level, (AFObject)this.Notification);
    }

    #endregion IsTraced

    #endregion ITraceable

    #region Public Properties

    /// <summary>
    /// Gets the AF database containing this collection.
    /// </summary>
    public AFDatabase Database
    {
      [DebuggerStepThrough]
      get
      {
        if (this.Notification == null) { return null; }
        return this.Notification.Database;
      }
    }

    /// <summary>
    /// Gets the parent AFNotificationContact containing this collection.  If this collection is contained within an AFNotificationTemplate or a AFNotification,
    /// this property will return null and the NotificationTemplate or Notification properties should be used.
    /// </summary>
    public AFNotificationContact Parent
    {
      [DebuggerStepThrough]
      get { return ParentObject as AFNotificationContact; }
    }

    /// <summary>
    /// Gets the parent AFNotificationTemplate containing this collection, if it exists.
    /// </summary>
    public AFNotificationTemplate NotificationTemplate
    {
      [DebuggerStepThrough]
      get
      {
        // Ownership is resolved in this order: parent contact, content, notification's template,
        // and finally a direct template parent.
        if (Parent != null)
          return Parent.NotificationTemplate;
        if (ParentObject is AFNotificationContent)
          return ((AFNotificationContent)ParentObject).NotificationTemplate;
        if (this.Notification != null)
          return this.Notification.Template as AFNotificationTemplate;
        return ParentObject as AFNotificationTemplate;
      }
    }

    /// <summary>
    /// Gets the parent AFNotification containing this collection, if it exists.
    /// </summary>
    public AFNotification Notification
    {
      [DebuggerStepThrough]
      get
      {
        if (Parent != null)
          return Parent.Notification;
        if (ParentObject is AFNotificationContent)
          return ((AFNotificationContent)ParentObject).Notification;
        return ParentObject as AFNotification;
      }
    }

    #endregion Public Properties

    #region Public Methods

    #region Add/AddInternal

    /// <summary>
    /// Adds a contact to this collection.  For individual contacts, the contact should be null or the Current User.  
    /// Adding other contacts or contact templates to individual contacts is not allowed.  
    /// For other types of Notification Contacts, the specified contact will be added as a child.  
    /// If the contact is null, the name must be specified and it will be added as a new 
    /// Notification Contact with no associated user, contact template, or contact group.
    /// </summary>
    /// <param name="name">The name of the contact.</param>
    /// <returns>An AFNotificationContact, based on the information provided.</returns>
    public AFNotificationContact Add(
      string name
      )
    {
      return Add((AFContact)null, name);
    }

    /// <summary>
    /// Adds a contact to this collection.  For individual contacts, the contact should be null or the Current User.  
    /// Adding other contacts or contact templates to individual contacts is not allowed.  
    /// For other types of Notification Contacts, the specified contact will be added as a child.  
    /// If the contact is null, the name must be specified and it will be added as a new 
    /// Notification Contact with no associated user, contact template, or contact group.
    /// </summary>
    /// <param name="contact">The contact to be added in the collection and underlying database.</param>
    /// <param name="name">The name of the contact.</param>
    /// <returns>An AFNotificationContact, based on the information provided.</returns>
    public AFNotificationContact Add(
      AFContact contact,
      string name
      )
    {
      return AddInternal(contact, NewGuid(), name);
    }

    internal AFNotificationContact AddInternal(AFContact contact, Guid id, string name)
    {
      // At least one of contact and name is required. A null contact with an empty name has
      // nothing to name the new entry after.
      if (contact == null && string.IsNullOrEmpty(name))
      {
        throw new ArgumentNullException("contact");
      }

      // Is this a AF-created name or user-specified name.
      bool autoName = string.IsNullOrEmpty(name);
      // A name that starts with the contact's name is treated as following the automatic naming
      // pattern. For contact "Ops", the name "Ops 2" counts as auto-expanded, so
      // ExpandAndValidateName is not told to be strict about it.
      bool autoExpandedName = autoName || ((contact != null) && name.StartsWith(contact.Name, StringComparison.Ordinal)); // checking for AF name generation pattern

      // With no name given, contact is known to be non-null here, so the contact's own name is
      // used.
      string newName = autoName ? contact.Name : name;

      // Check early
      if (IsRefCollection)
      {
        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION, AFCollection.GetItemIdentity(this.Identity), newName));
      }

      this.CheckNotificationContactPermissions(contact);

      if (!autoName)
      {
        newName = ExpandAndValidateName(newName, "name", !autoExpandedName);
      }

      // Item events are held back until the finally block, so listeners are notified once even if
      // AddItem throws.
      bool inEvents = InitEventItems();
      try
      {
        AFCollectionMode mode = AutoCheckOut(true, false);

        AFNotificationContact item = new AFNotificationContact(this, id, newName, autoExpandedName);
        item.Initialize(contact);

        AddItem(item, mode);
        return item;
      }
      finally
      {
        RaiseEventItems(inEvents);
      }
    }

    #endregion Add/AddInternal

    #region Add/AddFromTemplate

    public AFNotificationContact Add(AFNotificationContactTemplate template)
    {
      AFObject.CheckNullOrDeleted(nameof(template), template);

      CheckNotificationContactPermissions(template);

      bool inEvents = InitEventItems();
      try
      {
        AutoCheckOut(true, false);
        AFCollectionMode mode = AFCollectionMode.RaiseEvents | AFCollectionMode.Loaded;

        // The ID is derived from this collection and the template, so adding the same template
        // again produces the same ID.
        return AddTemplateNotificationContact(template, AFGuid.GenerateNotificationContactID(this, template), null, mode);
      }
      finally
      {
        RaiseEventItems(inEvents);
      }
    }

    #endregion Add/AddFromTemplate

    public void Swap(int firstIndex, int secondIndex)
    {
      BaseSwap(firstIndex, secondIndex);
    }

    #endregion Public Methods

    #region Internal Methods

    internal static AFNotificationContact CreateLoadItem(AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType)
    {
      // Reference and user-defined collections do not create new objects. They resolve an existing
      // contact by unique ID from the owning notification, or from the template when there is no
      // notification.
      if (collType.IsFlagSet(AFCollectionType.RefCollection) || collType.IsFlagSet(AFCollectionType.UserDefined))
      {
        AFNotificationContacts refColl = parentCollection as AFNotificationContacts;
        if (refColl == null)
        {
          return null;
        }
        if (refColl.Notification != null)
        {
          return AFNotificationContact.FindNotificationContact(refColl.Notification, header.UniqueID) as AFNotificationContact;
        }
        return AFNotificationContact.FindNotificationContact(refColl.NotificationTemplate, header.UniqueID) as AFNotificationContact;
      }
      else
      {
        dcNotificationContact ntfcConctact = header as dcNotificationContact;
        // A contact header whose TypeOfContact is 255 is not materialized, and null is returned.
        // Headers of other types are created as new contacts.
        if (ntfcConctact == null || ntfcConctact.TypeOfContact != 255)
        {
          AFNotificationContact item = new AFNotificationContact(parentCollection, header.UniqueID, header.Name, true);
          item.UpdateData(data, header, false, true);
          return item;
        }
        return null;
      }
    }

    internal override AFNotificationContact CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
    {
      // Null headers, and names that are already present, produce no item. This avoids duplicates
      // when a page is reloaded.
      if (header == null || this.GetItem(header.Name, false, true, true) != null)
        return null;
      // A plain reference collection also skips unique IDs it already holds.
      if (CollectionType.IsFlagSet(AFCollectionType.RefCollection) && !CollectionType.IsFlagSet(AFCollectionType.UserDefined) && GetItemTyped(header.UniqueID, true, false, true) != null)
        return null;
      return CreateLoadItem(this, data, header, this.CollectionType);
    }

    internal override IList<AFNotificationContact> FindItemsInCollection(
      IList<AFNotificationContact> items,
      ref AFPathToken pathToken,
      AFPathFilter filter,
      bool returnFoundItems,
      AFObject relativeFrom)
    {
      if (items == null)
        return null;

      switch (filter.Type)
      {
        case AFPathFilterType.Description:
          return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
              i => AFSupport.StringCompare(i.Description, filter.Expression, true));
        case AFPathFilterType.Template:
          // An unknown template name returns an empty list rather than falling through to the base
          // filtering.
          AFNotificationContactTemplate template = this.PISystem?.NotificationContactTemplates[filter.Expression];
          if (template != null)
          {
            return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
                i => template.Equals(i.Template));
          }
          else
          {
            return new List<AFNotificationContact>();
          }
        case AFPathFilterType.Type:
          AFNotificationContactType type;
          // An expression that does not parse as a contact type also yields an empty list.
          if (AFSupport.EnumTryParse(filter.Expression, out type))
            return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
                i => type.Equals(i.ContactType));
          else
            return new List<AFNotificationContact>();
      }

      return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
    }

    internal override AFNotificationContact GetItemTyped(
       string name,
       bool returnDeletedItems,
       bool handlePathInName,
       bool inLoad)
    {
      AFNotificationContact result = base.GetItemTyped(name, returnDeletedItems, handlePathInName, inLoad);

      // A direct lookup is tried first. Path resolution is attempted only for names that start
      // with "." or contain a backslash.
      if (result == null && handlePathInName && !string.IsNullOrEmpty(name))
      {
        if (name.StartsWith(".", StringComparison.OrdinalIgnoreCase) || name.IndexOf('\\') >= 0)
        {
          if (Parent != null)
          {
            result = AFObject.FindObject(name, Parent) as AFNotificationContact;
          }
          else if (this.Notification != null)
          {
            int sep = name.IndexOf('\\');
            // Only the first backslash splits the name. The head is looked up here without path
            // handling, and the remainder is resolved recursively by the child's collection. For
            // "A\B\C", "A" is found here and "B\C" is passed to A's contacts. A leading backslash,
            // where sep is 0, resolves to nothing.
            if (sep > 0)
            {
              result = base.GetItemTyped(name.Substring(0, sep), returnDeletedItems, false, inLoad);
              if (result != null)
              {
                result = result.NotificationContacts[name.Substring(sep + 1)];
              }
            }
          }
          else if (NotificationTemplate != null)
          {
            int sep = name.IndexOf('\\');
            if (sep > 0)
            {
              result = base.GetItemTyped(name.Substring(0, sep), returnDeletedItems, false, inLoad);
              if (result != null)
              {
                result = result.NotificationContacts[name.Substring(sep + 1)];
              }
            }
          }
        }
      }

      return result;
    }

    internal override void InsertItem(IAFCollectionPage<AFNotificationContact> list,
                                      int index,
                                      AFNotificationContact item,
                                      int mode,
                                      AFReferenceType refType = null)
    {
      // Null or deleted items are ignored without raising an error.
      if (item == null || item.IsDeleted)
        return;

      // Consistency, permission, template and ownership checks run only for non-load inserts into
      // collections that are not user-defined. Loads and user-defined collections insert directly.
      if (!AFCollection.IsInLoadMode(mode) && item != null && !IsUserDefined)
      {
        CheckTypeConsistency(item);

        // The next two checks are not applicable to reference collections.
        if (!IsRefCollection)
        {
          CheckNotificationContactPermissions(item);

          // A contact whose parent contact was created from a template cannot receive new
          // children. The message names the notification or template, and the template definition
          // the parent came from.
          if (Parent != null && Parent.IsDefinedByTemplate)
          {
            string parentName = Resources.MSG_UNKNOWN;
            if (this.Notification != null)
            {
              parentName = this.Notification.FriendlyName();
            }
            else if (NotificationTemplate != null)
            {
              parentName = NotificationTemplate.FriendlyName();
            }

            string templateParentName = Resources.MSG_UNKNOWN;
            if (Parent.ContactDefinition != null)
            {
              templateParentName = Parent.ContactDefinition.FriendlyName();
            }
            else if (Parent.Template != null)
            {
              templateParentName = Parent.Template.FriendlyName();
            }

            throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_CANNOT_INSERT_TMPLITEM, item.Identity, item, parentName, templateParentName));
          }

          // No auto-move capability.
          AFNotificationContacts oldParent = item.ParentCollection<AFNotificationContacts>();
          if (oldParent != null && oldParent != this)
          {
            throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_ITEM_OWNED_BY_ANOTHER, item.Identity, item.Name, oldParent.ParentObject.Identity, oldParent.ParentObject.FriendlyName()));
          }
        }
      }

      base.InsertItem(list, index, item, mode, refType);
    }

    protected override bool RemoveItem(int page, AFNotificationContact item, int mode)
    {
      if (item == null)
        return false;

      // User-initiated removals outside load mode refuse contacts that come from a template.
      // Reference collections judge this against the parent content's hierarchy. Owned collections
      // check subscribe permissions first and then use the contact's own hierarchy flag.
      if (!AFCollection.IsInLoadMode(mode) && !IsUserDefined)
      {
        bool isDefinedByTemplate = false;
        if (IsRefCollection)
        {
          isDefinedByTemplate = item.IsContentHierarchyDefinedByTemplate(ParentObject as AFNotificationContent);
        }
        else
        {
          CheckNotificationContactPermissions(item);

          isDefinedByTemplate = item.IsHierarchyDefinedByTemplate;
        }

        if (isDefinedByTemplate)
        {
          string parentName = Resources.MSG_UNKNOWN;
          if (this.Notification != null)
          {
            parentName = this.Notification.FriendlyName();
          }
          else if (NotificationTemplate != null)
          {
            parentName = NotificationTemplate.FriendlyName();
          }

          string templateParentName = Resources.MSG_UNKNOWN;
          if (item.ContactDefinition != null)
          {
            templateParentName = item.ContactDefinition.FriendlyName();
          }
          else if (item.Template != null)
          {
            templateParentName = item.Template.FriendlyName();
          }

          throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_CANNOT_REMOVE_TMPLITEM, item.Identity, item, parentName, templateParentName));
        }
      }

      // Special case code for AFNotificationTemplates that are about to be deleted.
      // We can skip any DefinedByTemplate checks on the contacts as part of deleting the AFNotificationTemplate itself.
      // Otherwise, individual remove operations will fail based on these tests.
      if (item.IsDefinedByNotificationTemplate &&
          item.NotificationTemplate != null && item.NotificationTemplate.IsDeleted)
      {
        mode = (int)AFCollection.SetFullMode(mode);
      }
      else if (AFCollection.IsInLoadMode(mode))
      {
        // Only need to perform the checks below during a load, since defined by template
        // modes are set internally to the AF SDK and Contacts cannot be modified if they are
        // defined by template.
        if (!AFCollection.IsDefinedByTemplateMode(mode) || !AFCollection.IsNotDefinedByTemplateMode(mode))
        {
          if (!IsRefCollection)
          {
            // Template items CANNOT be unloaded normally (e.g. during a CheckIn
            // that would require manual intervention.  They will only be unloaded
            // if the entire page was found to be invalid during the Load (e.g.,
            // not exist or be malformed OR during the clean-up phase of LoadTemplateItems).
            if (AFCollection.IsDefinedByTemplateMode(mode) && !item.IsDefinedByNotificationTemplate)
              return false;

            // We never pull in AFObjects from any non-null parent, as those are the local overrides. However, we do
            // need to always load templated AFObjects when parent is null or load non-template objects.
            if (AFCollection.IsNotDefinedByTemplateMode(mode) && item.IsDefinedByNotificationTemplate)
              return false;
          }
          else
          {
            // In a reference collection, a local-only load leaves in place any contact whose
            // definition is still listed in the parent content's template content.
            if (AFCollection.IsNotDefinedByTemplateMode(mode) && item.ContactDefinition != null)
            {
              AFNotificationContent content = ParentObject as AFNotificationContent;

              // if the template content is there and it contains the contact definition
              if (content != null && content.TemplateContent != null && content.TemplateContent.NotificationContacts.Contains(item.ContactDefinition))
              {
                return false;
              }
            }
          }
        } // end if (not special mode)
      }   // end if (AFCollection.IsInLoadMode(mode))

      return base.RemoveItem(page, item, mode);
    }

    protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
    {
      // Select for not defined by template items
      if (inUnload || IsUserDefined)
      {
        base.ClearItems(page, inUnload, keepNewItems);
        return;
      }

      // First, save off the parent content object (if exists).
      AFNotificationContent parentContent = null;
      if (IsRefCollection)
      {
        parentContent = ParentObject as AFNotificationContent;
        // A reference collection without a content parent cannot judge template origin, so it
        // clears everything.
        if (parentContent == null)
        {
          base.ClearItems(page, inUnload, keepNewItems);
          return;
        }
      }

      // Cache the items to be cleared
      var removeList = new List<AFNotificationContact>();
      foreach (AFNotificationContact conn in this)
      {
        if (parentContent != null)
        {
          // Content is only local or defined by template
          if (conn.IsContentHierarchyDefinedByTemplate(parentContent) == false)
          {
            removeList.Add(conn);
          }
        }
        else
        {
          if (conn.IsDefinedByTemplate == false)
          {
            removeList.Add(conn);
          }
        }
      }

      // Remove cached list
      if (removeList.Count > 0)
      {
        // No events are raised during an unload.
        bool inEvents = inUnload ? false : InitEventItems();
        try
        {
          bool initParent = (ParentObject != null);
          AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, !initParent, inUnload);

          foreach (AFNotificationContact item in removeList)
          {
            RemoveItem(page, item, (int)mode);
          }

          if (initParent)
          {
            // One refresh notification is sent to the parent after the batch, rather than one per
            // item. It is propagated only when this is not an unload.
            ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, ItemIdentity, Guid.Empty, ParentObject.ID, !inUnload);
          }
        }
        finally
        {
          RaiseEventItems(inEvents);
        }
      }
    }

    #endregion Internal Methods

    #region Private Methods

    private void CheckTypeConsistency(AFNotificationContact contact)
    {
      // Cannot check for derived types using Is<>() as type is a string property.
      if (Parent != null && Parent.ContactType == AFNotificationContactType.Individual)
      {
        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_ADDING_CHILD_TO_INDIVIDUAL_CONTACT, contact.FriendlyName(), Parent.FriendlyName()));
      }
    }

    internal AFNotificationContact AddTemplateNotificationContact(
        AFNotificationContactTemplate template,
        Guid id,
        IdcObjectData data,
        AFCollectionMode mode
        )
    {
      // Load may change the mode, and the updated mode decides whether the new contact is created
      // in load state.
      Load(ref mode);

      AFNotificationContact ntfcConnection = new AFNotificationContact(this, template, id, mode.IsFlagSet(AFCollectionMode.InLoad));

      if (data != null)
      {
        ntfcConnection.UpdateDataFromTemplate(data);
      }

      // Create any children from the template (assumes those templates are also loaded) 
      template.CreateNotificationContacts(ntfcConnection.NotificationContacts, data as IdcNotificationObjectData);

      InsertItem(null, -1, ntfcConnection, (int)mode);
      return ntfcConnection;
    }

    private void CheckNotificationContactPermissions(AFContact newContact)
    {
      if (ParentObject != null)
      {
        if (newContact != null)
        {
          // If the contact equals the current user, then the user
          // has their desired level of permission (Subscribe\SubscribeOthers).
          AFContact currentUser = AFContact.GetCurrentUser(this.PISystem);
          // Adding yourself needs only Subscribe permission. Any other contact needs
          // SubscribeOthers.
          if (newContact.Equals(currentUser))
          {
            ParentObject.CheckSubscribePermission();
          }
          else
          {
            ParentObject.CheckSubscribeOthersPermission();
          }
        }
        else
        {
          // There is no concept of current user here. (e.g. could be contact group or template cag)
          ParentObject.CheckSubscribeOthersPermission();
        }
      }
    }

    private void CheckNotificationContactPermissions(AFNotificationContactTemplate newTemplate)
    {
      if (ParentObject != null && newTemplate != null)
      {
        // A template with no contact, such as a group, is treated as subscribing others.
        if (newTemplate.Contact == null)
        {
          ParentObject.CheckSubscribeOthersPermission();
        }
        else
        {
          CheckNotificationContactPermissions(newTemplate.Contact);
        }
      }
    }

    private void CheckNotificationContactPermissions(AFNotificationContact newNotificationContact)
    {
      if (ParentObject != null && newNotificationContact != null)
      {
        // Contacts without a template pass without any permission check here.
        if (newNotificationContact.Template != null)
        {
          CheckNotificationContactPermissions(newNotificationContact.Template);
        }
      }
    }

    internal void RemoveTemplateItem(AFNotificationContact item, AFCollectionMode mode)
    {
      // Required modes
      mode |= (AFCollectionMode.DefinedByTemplate | AFCollectionMode.InLoad);

      RemoveItem(-1, item, (int)mode);
    }

    internal void RemoveTemplateItem(AFNotificationContact item, bool fullDelete)
    {
      // A full delete uses Full with DefinedByTemplate and InLoad. Otherwise the iterative
      // template mode is used, and RemoveItem then applies its load-time filtering rules.
      AFCollectionMode mode = fullDelete ? (AFCollectionMode.Full | AFCollectionMode.DefinedByTemplate | AFCollectionMode.InLoad)
                                         : (AFCollectionMode.IterativeDefinedByTemplate | AFCollectionMode.InLoad);
      RemoveItem(-1, item, (int)mode);
    }

    internal void RemoveTemplateItems(bool removeAll)
    {
      // Matching items are gathered first and removed in a second pass, so the collection is never
      // changed while it is being enumerated.
      List<AFNotificationContact> removeList = new List<AFNotificationContact>();
      foreach (AFNotificationContact item in this)
      {
        if (removeAll || item.IsDefinedByNotificationTemplate)
        {
          removeList.Add(item);
        }
      }

      // Mode used to strip template-defined contacts: Full together with both DefinedByTemplate
      // and InLoad. When removeAll is set, NotDefinedByTemplate is added as well, so RemoveItem
      // skips its load-mode filtering and every listed item is removed.
      AFCollectionMode mode = AFCollectionMode.Full | AFCollectionMode.DefinedByTemplate | AFCollectionMode.InLoad | AFCollectionMode.Delete;

      if (removeAll)
        mode |= AFCollectionMode.NotDefinedByTemplate;

      foreach (AFNotificationContact item in removeList)
      {
        RemoveItem(-1, item, (int)mode);
      }
    }
    #endregion Private Methods
  }
}
