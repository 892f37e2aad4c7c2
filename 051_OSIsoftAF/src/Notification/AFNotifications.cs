using System;
using System.ComponentModel; // Browsable
using OSIsoft.AF.Asset;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Notification {
  //************************************************************************
  /// <summary>
  /// A collection of Notifications in the PI AF Server.
  /// </summary>
  /// <seealso cref="AFDatabase"/>
  //************************************************************************
  [Browsable(false)]
  [Obsolete("Replace with AFNotification.FindNotifications.")]
  public sealed class AFNotifications : AFNamedCollection<AFNotification> {

    /// <summary>
    /// Set from the server's reply after each load and sent with the next list request; it starts
    /// at the DateTime default.
    /// </summary>
    private DateTime _lastRemoteUpdateTime;

    internal AFNotifications( AFCollectionType collectionType, AFDatabase parent )
      : base( AFIdentity.Notifications, collectionType, parent ) {

    }

    #region Public Methods

    //**********************************************************************
    // Database

    /// <summary>
    /// Gets the database for the notifications.
    /// </summary>
    public AFDatabase Database {
      [System.Diagnostics.DebuggerStepThrough]
      get { return MyDatabase; }
    }

    //**********************************************************************
    // Add

    /// <summary>
    /// Creates and adds an AFNotification to the collection with the specified name.
    /// </summary>
    /// <exception cref="InvalidOperationException">Cannot add named objects to a reference collection.  (This exception is thrown if the collection is a refrence collection and a name is passed in.)</exception>
    /// <param name="name">
    /// The name of the AFNotification to create.
    /// A name is required and cannot be null or empty, or exceed 31 characters in length, 
    /// or contain these characters: * ? ; { } \ [ ] | \ ` :
    /// Specifying null or empty string throws an ArgumentException.
    /// </param>
    /// <returns>AFNotification added to collection.</returns>
    [Browsable( false )]
    [Obsolete( "This method has been replaced by the constructor 'AFNotification(AFDatabase,string)'." )]
    public AFNotification Add( string name ) {
      if ( IsRefCollection ) {
        throw new InvalidOperationException(
          AFSupport.FormatString( Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                                  AFCollection.GetItemIdentity( Identity ), name ) );
      }

      // The name is validated only after the reference-collection check.
      name = ExpandAndValidateName( name, "name", true );
      // The finally pairs RaiseEventItems with InitEventItems, also when creation or AddItem
      // throws.
      bool raiseEvents = InitEventItems();
      try {
        AFCollectionMode autoCheckinMode = AutoCheckOut( true, false );
        // Created with no template or target, at the collection's version query date, then added
        // with the mode returned by the check-out.
        AFNotification newNotification = AFBaseElement.Create(
          AFIdentity.Notification, this, NewGuid(), name, null, null, AFVersion.GetQueryDate( this ), Guid.Empty, 0, false, AFCollectionMode.None ) as AFNotification;
        AddItem( newNotification, autoCheckinMode );

        return newNotification;
      } finally {
        RaiseEventItems( raiseEvents );
      }
    }

    //**********************************************************************
    // Add

    /// <summary>
    /// Creates and adds an AFNotification to the collection with the specified name
    /// and template.
    /// </summary>
    /// <exception cref="InvalidOperationException">Cannot add named objects to a reference collection.  (This exception is thrown if the collection is a refrence collection and a name is passed in.)</exception>
    /// <exception cref="ArgumentException">The instance type for the type must be an AFNotification.</exception>
    /// <param name="name">
    /// The name of the AFNotification to create.
    /// A name is required and cannot be null or empty, or exceed 31 characters in length, 
    ///  or contain these characters: * ? ; { } \ [ ] | \ ` :
    /// Specifying null or empty string throws an ArgumentException.
    /// </param>
    /// <param name="template">Associated AFNotificationTemplate.</param>
    /// <returns>AFNotification added to collection.</returns>
    [Browsable( false )]
    [Obsolete( "This method has been replaced by the constructor 'AFNotification(AFDatabase,string,AFNotificationTemplate,AFBaseElement)'." )]
    public AFNotification Add( string name, AFElementTemplate template ) {
      // Only templates whose InstanceType is AFNotification are accepted. A null template passes
      // through and gives a notification without a template.
      if ( template != null && template.InstanceType != typeof( AFNotification ) ) {
        throw new ArgumentException(
          AFSupport.FormatString( Properties.Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE,
                                  template.FriendlyName(),
                                  typeof( AFNotification ), template.InstanceType ), "template" );
      }
      return Add( name, template as AFNotificationTemplate, null );
    }

    //**********************************************************************
    // Add

    /// <summary>
    /// Creates and adds an AFNotification to the collection with the specified name
    /// and template.
    /// </summary>
    /// <exception cref="InvalidOperationException">Cannot add named objects to a reference collection.  (This exception is thrown if the collection is a reference collection and a name is passed in.)</exception>
    /// <exception cref="ArgumentException">The instance type for the type must be an AFNotification.</exception>
    /// <param name="name">
    /// The name of the AFNotification to create.
    /// A name is required and cannot be null or empty, or exceed 31 characters in length,
    /// or contain these characters: * ? ; { } \ [ ] | \ ` :
    /// Specifying null or empty string throws an ArgumentException.
    /// </param>
    /// <param name="template">Associated notification template.</param>
    /// <param name="target">The target of the notification: Element or Analysis (or null).</param>
    /// <returns>AFNotification added to collection.</returns>
    [Browsable( false )]
    [Obsolete( "This method has been replaced by the constructor 'AFNotification(AFDatabase,string,AFNotificationTemplate,AFBaseElement)'." )]
    public AFNotification Add( string name, AFNotificationTemplate template, AFBaseElement target ) {
      if ( IsRefCollection ) {
        throw new InvalidOperationException(
          AFSupport.FormatString( Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                                  AFCollection.GetItemIdentity( Identity ), name ) );
      }
      // The template and target must belong to this collection's database.
      AFObject.VerifyDatabaseParameter( "template", Database, template, true );
      AFObject.VerifyDatabaseParameter( "target", Database, target, true );

      // Repeated here because this overload is public and can be called directly, not only from
      // the overload above.
      if ( template != null && template.InstanceType != typeof( AFNotification ) ) {
        throw new ArgumentException(
          AFSupport.FormatString( Properties.Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE,
                                  template.FriendlyName(),
                                  typeof( AFNotification ), template.InstanceType ), "template" );
      }

      // Declared outside the try so the catch can reach a notification that was created before
      // AddItem failed.
      AFNotification newNotification = null;
      bool raiseEvents = InitEventItems();
      try {
        AFCollectionMode autoCheckinMode = AutoCheckOut( true, false );

        newNotification = AFBaseElement.Create<AFNotification>( Database, NewGuid(), name, template, (AFBaseElement)null, target, false );
        AddItem( newNotification, autoCheckinMode );

        return newNotification;
      } catch {
        // A notification that was created but not added is removed from the cache. The bare throw
        // keeps the original stack trace.
        if ( newNotification != null ) {
          newNotification.RemoveCachedObject();
        }
        throw;
      } finally {
        RaiseEventItems( raiseEvents );
      }
    }
    #endregion

    public void Refresh() {
      // Reloads through the base collection's refresh.
      BaseRefresh();
    }

    internal override DateTime LastRemoteUpdateTime {
      get {
        return _lastRemoteUpdateTime;
      }
      set {
        _lastRemoteUpdateTime = value;
      }
    }

    internal override IAFCollectionPage<AFNotification> LoadObjects( int page, bool fullReload ) {
      bool moreToLoad;
      DateTime lastUpdate;
      dcNotificationHeader[] headers;

      using ( AFSerialProxy proxy = GetProxy() ) {
        // One unpaged request for the whole list, sorted by name in ascending order. The update
        // time is passed in, and moreToLoad and the new update time come back with the headers.
        headers = proxy.GetNotificationList( dcNotificationCollections.Notification,
                                             ParentObject, LastRemoteUpdateTime, AFSortField.Name,
                                             AFSortOrder.Ascending, NotPagedPageSize, out moreToLoad, out lastUpdate );
      }
      // We need to update the version info here because we wrote a white paper that said we would in the GetNotificationList in PISystem.cs
      LastRemoteUpdateTime = lastUpdate;
      // Loads from the start of the list; fullReload is passed on unchanged.
      return Load( 0, 0, fullReload, moreToLoad, false, headers );
    }

    internal override AFNotification CreateLoadItem( OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header ) {
      // Delegates to AFNotification, passing this collection's system, database, collection type
      // and query date.
      return AFNotification.CreateLoadItem( PISystem, Database, this, data, header, CollectionType, QueryDate );
    }
  }
}
