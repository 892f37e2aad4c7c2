using System;
using System.Collections.Generic;
using System.Diagnostics;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Notification {
  //************************************************************************
  /// <summary>
  /// Collection of contents in a notification or notification template.
  /// </summary>
  /// <remarks>
  /// Maintains an ordered collection of contents.<br/>
  /// For notifications, contents will be synchronized with any template contents as they are added or removed.
  /// </remarks>
  //************************************************************************
  public sealed class AFNotificationContents : AFNamedCollection<AFNotificationContent>, IAFTrace {
    /// <summary>
    /// The parent is either a notification or a notification template; Notification and
    /// NotificationTemplate are both derived from it.
    /// </summary>
    internal AFNotificationContents( AFCollectionType collectionType, AFNotification notification )
      : base( AFIdentity.NotificationContents, collectionType, notification ) {
    }

    internal AFNotificationContents( AFCollectionType collectionType, AFNotificationTemplate notificationTemplate )
      : base( AFIdentity.NotificationContents, collectionType, notificationTemplate ) {
    }

    /// <summary>
    /// Copies a source content into this collection. Into a notification, the copy gets an ID built
    /// from the notification ID and the source ID, as the id rule on AddInternal requires. Into a
    /// template, it keeps the source ID and copies only the type and display name.
    /// </summary>
    internal AFNotificationContent Add( AFNotificationContent content, bool inLoad ) {
      AFNotificationContent newContent;

      if ( Notification != null ) {
        var id = AFGuid.GenerateNotificationContentID( Notification.ID, content.ID );

        newContent = new AFNotificationContent( this, id, content, inLoad );
      } else {
        newContent = new AFNotificationContent( this, content.ID, content.Name, inLoad );
        newContent.ContentType = content.ContentType;
        newContent.DisplayName = content.DisplayName;
      }

      // Outside loading, the public Add applies the normal checks and events. While loading, the
      // item is inserted directly with the InLoad and Loaded modes at index -1.
      if ( !inLoad ) {
        Add( newContent );
      } else {
        var mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
        InsertItem( null, -1, newContent, (int)mode, null );
      }

      return newContent;
    }

    #region Trace

    /// <summary>
    /// Logs a message with the indicated trace level to the current diagnostics trace listeners.
    /// </summary>
    /// <param name="level">Trace level.</param>
    /// <param name="message">Trace message.</param>
    public void TraceEvent( AFTraceSwitchLevel level, string message ) {
      // Output goes through the owning notification while it exists and is not deleted. Template
      // collections and deleted notifications use the global AFTrace.
      if ( Notification != null && !Notification.IsDeleted ) {
        Notification.TraceEvent( level, message );
      } else {
        AFTrace.TraceEvent( level, message );
      }
    }

    /// <summary>
    /// Logs a message with the indicated trace level to the current diagnostics trace listeners.
    /// </summary>
    /// <param name="level">Trace level.</param>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceEvent( AFTraceSwitchLevel level, string format, params object[] args ) {
      if ( Notification != null && !Notification.IsDeleted ) {
        Notification.TraceEvent( level, format, args );
      } else {
        AFTrace.TraceEvent( level, format, args );
      }
    }

    /// <summary>
    /// Logs a message and duration with the indicated trace level to the current diagnostics trace listeners.
    /// </summary>
    /// <param name="level">Trace level.</param>
    /// <param name="message">Trace message.</param>
    /// <param name="durationInMilliseconds">Duration in milliseconds.</param>
    public void TraceEvent( AFTraceSwitchLevel level, string message, int durationInMilliseconds ) {
      if ( Notification != null && !Notification.IsDeleted ) {
        Notification.TraceEvent( level, message, durationInMilliseconds );
      } else {
        AFTrace.TraceEvent( level, message, durationInMilliseconds );
      }
    }

    /// <summary>
    /// Logs a message with Error level to the current diagnostics trace listeners.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceError( string format, params object[] args ) {
      TraceEvent( AFTraceSwitchLevel.Error, format, args );
    }

    /// <summary>
    /// Logs a message with Warning level to the current diagnostics trace listeners.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceWarning( string format, params object[] args ) {
      TraceEvent( AFTraceSwitchLevel.Warning, format, args );
    }

    /// <summary>
    /// Logs a message with Information level to the current diagnostics trace listeners.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceInformation( string format, params object[] args ) {
      TraceEvent( AFTraceSwitchLevel.Information, format, args );
    }

    /// <summary>
    /// Logs a message with Summary level to the current diagnostics trace listeners.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceSummary( string format, params object[] args ) {
      TraceEvent( AFTraceSwitchLevel.Summary, format, args );
    }

    /// <summary>
    /// Logs a message with Detail level to the current diagnostics trace listeners.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceDetail( string format, params object[] args ) {
      TraceEvent( AFTraceSwitchLevel.Detail, format, args );
    }

    /// <summary>
    /// Logs a message with Data level to the current diagnostics trace listeners.
    /// </summary>
    /// <param name="format">Format string.</param>
    /// <param name="args">Arguments.</param>
    public void TraceData( string format, params object[] args ) {
      TraceEvent( AFTraceSwitchLevel.Data, format, args );
    }

    /// <summary>
    ///     Returns if the AFTraceSwitch level is set.
    /// </summary>
    /// <param name="level">AFTraceSwitch level wanted to check. </param>
    /// <returns>Returns a bool wheter the level is on.</returns>
    public bool IsTraced( AFTraceSwitchLevel level ) {
      // Checks against the owner: the notification when there is one, otherwise the template.
      return AFTrace.IsTraced( level, Owner );
    }

    #endregion

    /// <summary>
    ///     Gets the associated database for this collection.
    /// </summary>
    public AFDatabase Database {
      // Null when the collection belongs to neither a notification nor a template.
      [DebuggerStepThrough]
      get { return Notification != null ? Notification.Database : NotificationTemplate?.Database; }
    }

    /// <summary>
    ///     Gets the associated notification template for this collection.
    /// </summary>
    public AFNotificationTemplate NotificationTemplate {
      [DebuggerStepThrough]
      get {
        if ( Notification != null ) {
          // For a notification collection, the template comes from the notification. It is null
          // when the notification has none, or when its template is not an AFNotificationTemplate.
          return Notification.Template as AFNotificationTemplate;
        }
        return ParentObject as AFNotificationTemplate;
      }
    }

    /// <summary>
    ///     Gets the associated notification for this collection.
    /// </summary>
    public AFNotification Notification {
      [DebuggerStepThrough]
      get { return ParentObject as AFNotification; }
    }

    /// <summary>
    ///     Creates and adds an AFNotificationContent to the collection with the specified parent and name.
    /// </summary>
    /// <exception cref="InvalidOperationException">Cannot add named objects to a reference collection.  (This exception is thrown if the collection is a refrence collection and a name is passed in.)</exception>
    /// <param name="name">
    ///     The name of the AFNotificationContent element template to create.
    ///     A name is required and cannot be null or empty, or exceed 31 characters in length, or contain these characters: * ? ; { } [ ] | \ ` :
    ///     Specifying null or empty string throws an ArgumentException.
    /// </param>
    /// <returns>
    ///     AFNotificationContent added to collection.
    /// </returns>
    public AFNotificationContent Add( string name ) {
      // Each public Add gets a new ID from NewGuid; only the internal overloads accept an ID
      // chosen by the caller.
      return AddInternal( NewGuid(), name );
    }

    /// <summary>
    ///     Creates and adds an AFNotificationContent to the collection from the specified AFAttribute.
    /// </summary>
    /// <exception cref="InvalidOperationException">Cannot add named objects to a reference collection.  (This exception is thrown if the collection is a reference collection and the method is called.)</exception>
    /// <param name="attribute">
    ///     The attribute to create an AFNotificationContent from to create an AFNotificationContent element.
    /// </param>
    /// <returns>
    ///     AFNotificationContent added to collection.
    /// </returns>
    public AFNotificationContent Add( AFAttribute attribute ) {
      return AddInternal( NewGuid(), attribute );
    }

    /// <summary>
    ///     Creates and adds an AFNotificationContent to the collection from the specified AFAttributeTemplate.
    /// </summary>
    /// <exception cref="InvalidOperationException">Cannot add named objects to a reference collection.  (This exception is thrown if the collection is a reference collection and the method is called.)</exception>
    /// <param name="attributeTemplate">
    ///     The attribute template to create an AFNotificationContent from to create an AFNotificationContent element.
    /// </param>
    /// <returns>
    ///     AFNotificationContent added to collection.
    /// </returns>
    public AFNotificationContent Add( AFAttributeTemplate attributeTemplate ) {
      return AddInternal( NewGuid(), attributeTemplate );
    }


    /// <summary>
    /// Internal implementation for adding an AFNotificationContent. This is intended for use by the caching layer.
    /// </summary>
    /// <param name="id">Id of the notification content, or Guid.Empty to generate a new id. Use caution when specifying an id, in particular if
    /// adding a content to an AFNotification, the id must be a valid combination of notification id and content id (q.v. AFGuid.GenerateNotificationContentID).</param>
    /// <param name="name">Name of the notification content.</param>
    /// <returns>The added notification content</returns>
    internal AFNotificationContent AddInternal( Guid id, string name ) {
      // The reference-collection check runs before any attribute is looked up or created. The
      // message falls back to the owner's name when no name is given.
      if ( IsRefCollection ) {
        throw new InvalidOperationException( AFSupport.FormatString( Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                                                                     AFCollection.GetItemIdentity( Identity ),
                                                                     string.IsNullOrEmpty( name )
                                                                       ? Owner.MyName
                                                                       : name ) );
      }

      if ( Notification != null ) {
        // An existing attribute of that name is reused; otherwise one is added to the
        // notification, so the content always has an attribute behind it.
        var attribute = AFAttribute.FindAttribute( name, Notification );
        if ( attribute == null ) {
          attribute = Notification.Attributes.Add( name );
        }

        return AddInternal( id, attribute );
      }

      if ( NotificationTemplate != null ) {
        // Same rule for templates, using attribute templates.
        var attributeTemplate = AFAttributeTemplate.FindAttributeTemplate( name, NotificationTemplate );
        if ( attributeTemplate == null ) {
          attributeTemplate = NotificationTemplate.AttributeTemplates.Add( name );
        }

        return AddInternal( id, attributeTemplate );
      }

      // No exception when the collection has neither parent; the caller gets null.
      return null;
    }

    /// <summary>
    /// Internal implementation for adding an AFNotificationContent. This is intended for use by the caching layer.
    /// </summary>
    /// <param name="id">Id of the notification content, or Guid.Empty to generate a new id. Use caution when specifying an id, in particular if
    /// adding a content to an AFNotification, the id must be a valid combination of notification id and content id (q.v. AFGuid.GenerateNotificationContentID).</param>
    /// <param name="attribute">Attribute to create a notification content from.</param>
    /// <returns>The added notification content</returns>
    private AFNotificationContent AddInternal( Guid id, AFAttribute attribute ) {
      // The argument check runs before the reference-collection check, so a null or deleted
      // attribute is reported first.
      AFObject.CheckNullOrDeleted( "attribute", attribute );

      if ( IsRefCollection ) {
        throw new InvalidOperationException( AFSupport.FormatString( Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                                                                     AFCollection.GetItemIdentity( Identity ),
                                                                     attribute.Name ) );
      }

      // The finally pairs RaiseEventItems with InitEventItems, also when the check-out or AddItem
      // throws.
      bool raiseEvents = InitEventItems();
      try {
        // The check-out happens before the content is created, and the mode it returns is passed
        // to AddItem.
        AFCollectionMode autoCheckinMode = AutoCheckOut( true, false );

        // The content takes the attribute's name and is bound to it by Initialize before it is
        // added.
        var newContent = new AFNotificationContent( this, id, attribute.Name, false );
        newContent.Initialize( attribute );
        AddItem( newContent, autoCheckinMode );

        return newContent;
      } finally {
        RaiseEventItems( raiseEvents );
      }
    }

    /// <summary>
    /// Internal implementation for adding an AFNotificationContent. This is intended for use by the caching layer.
    /// </summary>
    /// <param name="id">Id of the notification content, or Guid.Empty to generate a new id. Use caution when specifying an id, in particular if
    /// adding a content to an AFNotification, the id must be a valid combination of notification id and content id (q.v. AFGuid.GenerateNotificationContentID).</param>
    /// <param name="attributeTemplate">Attribute template to create a notification content from.</param>
    /// <returns>The added notification content</returns>
    private AFNotificationContent AddInternal( Guid id, AFAttributeTemplate attributeTemplate ) {
      // Same order as the attribute overload: argument check, reference-collection check,
      // check-out, create, initialize, add.
      AFObject.CheckNullOrDeleted( "attributeTemplate", attributeTemplate );

      if ( IsRefCollection ) {
        throw new InvalidOperationException( AFSupport.FormatString( Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                                                                     AFCollection.GetItemIdentity( Identity ),
                                                                     attributeTemplate.Name ) );
      }

      bool raiseEvents = InitEventItems();
      try {
        AFCollectionMode autoCheckinMode = AutoCheckOut( true, false );

        var newContent = new AFNotificationContent( this, id, attributeTemplate.Name, false );
        newContent.Initialize( attributeTemplate );
        AddItem( newContent, autoCheckinMode );

        return newContent;
      } finally {
        RaiseEventItems( raiseEvents );
      }
    }

    /// <summary>
    /// Gets a list of contents.
    /// </summary>
    /// <param name="contact">The contact from which to find contents for.</param>
    /// <returns>AFNamedCollectionList list of contents.</returns>
    public AFNamedCollectionList<AFNotificationContent> GetContentsForContact( AFNotificationContact contact ) {
      AFNamedCollectionList<AFNotificationContent> contents = new AFNamedCollectionList<AFNotificationContent>( AFIdentity.NotificationContent );
      AFCollectionMode mode = AFCollectionMode.None;
      foreach ( AFNotificationContent content in GetItems( ref mode ) ) {
        // Each content is added at most once; the match uses the contact list's own Contains.
        if ( content.NotificationContacts.Contains( contact ) ) {
          contents.Add( content );
        }
      }
      return contents;
    }

    /// <summary>
    /// Gets a list of contents.
    /// </summary>
    /// <param name="contact">The contact from which to find contents for.</param>
    /// <returns>AFNamedCollectionList list of contents.</returns>
    public AFNamedCollectionList<AFNotificationContent> GetContentsForContact( AFContact contact ) {
      AFNamedCollectionList<AFNotificationContent> contents = new AFNamedCollectionList<AFNotificationContent>( AFIdentity.NotificationContent );
      AFCollectionMode mode = AFCollectionMode.None;
      foreach ( AFNotificationContent content in GetItems( ref mode ) ) {
        foreach ( AFNotificationContact notificationContact in content.NotificationContacts ) {
          // Notification contacts with no Contact are skipped, so a null argument matches nothing.
          if ( notificationContact.Contact != null && notificationContact.Contact == contact ) {
            contents.Add( content );
          }
        }
      }
      return contents;
    }

    /// <summary>
    /// Gets a list of contens for the current windows user.
    /// </summary>
    /// <returns>AFNamedCollectionList list of contents.</returns>
    public AFNamedCollectionList<AFNotificationContent> GetContentsForContact() {
      // The current user is resolved on the owner's PI System, so the collection must have a
      // notification or template parent.
      return GetContentsForContact( AFContact.GetCurrentUser( Owner.PISystem ) );
    }

    /// <summary>
    /// Gets the Owner for the notification content.
    /// </summary>
    private AFObject Owner {
      // A notification parent takes precedence over its template.
      [DebuggerStepThrough]
      get { return Notification ?? (AFObject)NotificationTemplate; }
    }

    /// <summary>
    /// Returns null to skip loading an item. User-typed contents are never created here. Other
    /// contents are created only when their attribute or attribute template still exists on the
    /// parent.
    /// </summary>
    internal static AFNotificationContent CreateLoadItem( AFCollection parentCollection,
                                                          IdcObjectData data,
                                                          IdcObjectHeader header,
                                                          AFCollectionType collType ) {
      dcNotificationContent content = header as dcNotificationContent;
      if ( content == null || content.ContentType != (int)AFNotificationContentType.User ) {
        AFNotificationContents notificationContents = parentCollection as AFNotificationContents;
        // When the parent collection is not an AFNotificationContents, the content is created
        // without the attribute check.
        if ( notificationContents != null ) {
          if ( notificationContents.Notification != null ) {
            if ( AFAttribute.FindAttributeImpl( notificationContents.Notification, content.AttributeID, false, false ) == null ) {
              return null;
            }
          } else if ( notificationContents.NotificationTemplate != null ) {
            if ( AFAttributeTemplate.FindAttributeTemplate( notificationContents.NotificationTemplate, content.AttributeID, true ) == null ) {
              return null;
            }
          }
        }

        // The content is created in load mode and filled from the server data before it is
        // returned.
        var newContent = new AFNotificationContent( parentCollection, header.UniqueID, header.Name, inLoad: true );
        newContent.UpdateData( data, header, false, true );
        return newContent;
      }
      return null;
    }

    internal override AFNotificationContent CreateLoadItem( IdcObjectData data, IdcObjectHeader header ) {
      return CreateLoadItem( this, data, header, CollectionType );
    }

    internal override void InsertItem( IAFCollectionPage<AFNotificationContent> list, int index, AFNotificationContent item, int mode,
                                       AFReferenceType refType = null ) {
      // Null or deleted items are dropped without an error.
      if ( item == null || item.IsDeleted ) {
        return;
      }

      // The extension check applies only outside load mode, on collections that are neither
      // reference nor user-defined, and only for a notification parent; template collections are
      // not checked.
      if ( !IsInLoadMode( mode ) && !IsRefCollection && !IsUserDefined ) {
        if ( Notification != null && !Notification.AllowElementToExtend ) {
          throw new InvalidOperationException( AFSupport.FormatString( Resources.ERR_ALLOWELEMENTTOEXTEND, Identity, item,
                                                                       Notification.FriendlyName() ) );
        }
      }

      base.InsertItem( list, index, item, mode, refType );
    }

    protected override bool RemoveItem( int page, AFNotificationContent item, int mode ) {
      if ( item == null ) {
        return false;
      }

      // check that item being removed is an item defined by or not defined by a notification element.
      if ( !IsInLoadMode( mode ) && !IsUserDefined && !IsRefCollection ) {
        // Outside load mode, a template-defined content cannot be removed from a notification
        // whose collection is neither user-defined nor a reference collection.
        if ( Notification != null ) {
          if ( ( item.NotificationTemplate != null ) && item.IsDefinedByTemplate ) {
            throw new InvalidOperationException( AFSupport.FormatString( Resources.ERR_CANNOT_REMOVE_TMPLITEM,
                                                                         item.Identity, item, Notification.FriendlyName(),
                                                                         item.NotificationTemplate.FriendlyName() ) );
          }
        }
      }

      // note that a Notification cannot exist w/o its Template, Element or Analysis.
      // if they are deleted, we need to delete the contents that we contain
      if ( ( item.NotificationTemplate != null ) && item.IsDefinedByTemplate && item.NotificationTemplate.IsDeleted ) {
        // When the template is deleted, the content is removed in full mode, and the load-mode
        // filters below are skipped.
        mode = (int)SetFullMode( mode );
      } else if ( IsInLoadMode( mode ) ) {
        // if we are in inload mode, then check special check for def by template and not def by template.
        if ( !IsDefinedByTemplateMode( mode ) || !IsNotDefinedByTemplateMode( mode ) ) {
          // In load mode with only one of the two template flags set, only items of that kind are
          // removed. With both flags or neither, any item passes. Returning false removes nothing.
          if ( IsDefinedByTemplateMode( mode ) && !item.IsDefinedByTemplate ) {
            return false;
          }

          if ( IsNotDefinedByTemplateMode( mode ) && item.IsDefinedByTemplate ) {
            return false;
          }
        }
      }

      return base.RemoveItem( page, item, mode );
    }

    protected override void ClearItems( int page, bool inUnload, bool keepNewItems ) {
      // Everything is cleared when unloading, for user-defined collections, or when the collection
      // is not a notification with a template. An empty collection outside unloading does nothing
      // and raises no event.
      if ( inUnload || IsUserDefined || Notification == null || NotificationTemplate == null ) {
        //*********************************************************************************
        //
        // !inUnload, IsUserDefined, Notification == null and NotificationTemplate == null
        // This case, remove all of the items that may be in the list.  NOTE that when we
        // are in inunload, we skip raising the event here, and let the ParentObject
        // take care of it.  This is because we need to raise the event after we clear out
        // the cache and this isn't possible inside of AFCashedCollection<T>.Clear
        //
        //*********************************************************************************
        if ( inUnload || Count > 0 ) {
          bool raiseEvents = !inUnload && InitEventItems();
          try {
            base.ClearItems( page, inUnload, keepNewItems );
            if ( !inUnload && !IsUserDefined && ParentObject != null ) {
              // Normally the parent of this collection should raise this event. Contents are allowed to be directly added to the AFRefTABLE,
              // thus bypassing the parent. So this event can be raised by the AFRefTable in this special case.
              ParentObject.AddSubObjectChangedEvent( AFChangeAction.SubObjectRefresh, ItemIdentity, Guid.Empty, ParentObject.ID );
            }
          } finally {
            RaiseEventItems( raiseEvents );
          }
        }
      } else {
        //*********************************************************************************
        //
        // !inUnload, IsUserDefined, Notification != null, and NotificationTemplate != null
        // In this case, we want to first remove all user defined items since they completely
        // dissappear from the server, and then all none template defined items to revert any
        // configured item back to basic state.  The items that are defined by template -
        // not included in the list of items to remove.
        //
        //*********************************************************************************
        var itemsToRemove = new List<AFNotificationContent>();
        // Items are collected first because removing them while enumerating this collection would
        // change it mid-loop.
        foreach ( var content in this ) {
          if ( !content.IsDefinedByTemplate ) {
            itemsToRemove.Add( content );
          }
        }

        // Nothing is raised when every item is template-defined.
        if ( itemsToRemove.Count > 0 ) {
          bool raiseEvents = !inUnload && InitEventItems();
          try {
            bool notifyChange = ParentObject != null;
            // With a parent, per-item events are turned off and one SubObjectRefresh is raised
            // afterwards instead.
            var mode = AddRaiseEventsAndInLoad( AFCollectionMode.Full, raiseEvents: !notifyChange, inLoad: inUnload );

            foreach ( var content in itemsToRemove ) {
              RemoveItem( page, content, (int)mode );
            }
            if ( notifyChange ) {
              // Normally the parent of this collection should raise this event. Contents are allowed to be directly added to the AFRefTABLE,
              // thus bypassing the parent. So this event can be raised by the AFRefTable in this special case.
              ParentObject.AddSubObjectChangedEvent( AFChangeAction.SubObjectRefresh, ItemIdentity, Guid.Empty, ParentObject.ID );
            }
          } finally {
            RaiseEventItems( raiseEvents );
          }
        }
      }
    }

    /// <summary>
    /// Removes and deletes a specific template defined attribute
    /// This is intended for use by the caching layer.
    /// </summary>
    /// <param name="item">The item to delete</param>
    /// <param name="fullDelete">True to fully delete, false to just relax.</param>
    internal void RemoveTemplateItem( AFNotificationContent item, bool fullDelete ) {
      //*********************************************************************************
      //
      // Intended for use by the caching layer
      //
      //*********************************************************************************
      var mode = fullDelete
                   ? (AFCollectionMode)( (int)AFCollectionMode.Full | (int)AFCollectionMode.DefinedByTemplate |
                                         (int)AFCollectionMode.InLoad )
                   : (AFCollectionMode)( (int)AFCollectionMode.NotDefinedByTemplate | (int)AFCollectionMode.DefinedByTemplate |
                                         (int)AFCollectionMode.InLoad );

      // With fullDelete, the item passes the filter in RemoveItem only if it is template-defined.
      // Otherwise both template flags are set, so any item passes.
      RemoveItem( -1, item, (int)mode );
    }

    /// <summary>
    /// Removes and deletes template defined attributes from all of the attributes in the
    /// collection.
    /// This is intended for use by the caching layer.
    /// </summary>
    /// <param name="removeAll">True to remove all attributes in the collection, false to
    /// remove only the attributes defined by this attribute's template</param>
    internal void RemoveTemplateItems( bool removeAll ) {
      //*********************************************************************************
      //
      // Intended for use by the caching layer
      //
      //*********************************************************************************
      List<AFNotificationContent> itemsToRemove = new List<AFNotificationContent>();
      // Collected first so the collection is not changed while it is being enumerated.
      foreach ( var content in this ) {
        if ( removeAll || content.IsDefinedByTemplate ) {
          itemsToRemove.Add( content );
        }
      }

      int mode = (int)AFCollectionMode.Full | (int)AFCollectionMode.DefinedByTemplate |
                 (int)AFCollectionMode.InLoad | (int)AFCollectionMode.Delete;
      // With removeAll, both template flags are set and RemoveItem passes every item. Without it,
      // only template-defined items pass, which matches the list built above.
      mode |= removeAll ? (int)AFCollectionMode.NotDefinedByTemplate : 0;

      foreach ( var content in itemsToRemove ) {
        RemoveItem( -1, content, mode );
      }
    }
  }
}
