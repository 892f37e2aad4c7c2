/*
 * Builds notification content objects and binds them to their owner and to the attribute or
 * attribute template they report. Each constructor registers the name and resolves the owner from
 * the parent collection. The template-copy constructor also links the template content, which
 * makes the object defined by template. Initialize is called afterwards to cache the bound object
 * and record its ID, which the lookups elsewhere use to find the attribute again when the cached
 * object is gone or deleted.
 */
using System;

using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Notification
{
    public sealed partial class AFNotificationContent
    {
        #region Impl

        private const string http = "http://";
        private const string https = "https://";

        private string _displayName;
        private AFNotificationContentType _contentType;
        private Guid _attributeID;
        private AFObject _ownerObject;
        private AFObject _contentObject;
        private AFValue _contentValue;
        private AFNotificationContacts _notificationContacts;

        #endregion Impl
		
        #region Public constructors     

        /// <summary>
        /// Creates a new AFNotificationContent object in the specified AFCollection.
        /// </summary>
        /// <param name="parentCollection">The parent collection or null.</param>
        /// <param name="id">The unique identifier for this object.</param>
        /// <param name="name">The name of the new object.</param>
        /// <param name="inLoad">If true, then the object is being created as the result of a load</param>
        internal AFNotificationContent(AFCollection parentCollection, Guid id, string name, bool inLoad)
            : base(parentCollection, id)
        {
            StorageForName = AFName.Create<AFNotificationContent>(this, name, inLoad);

            AFNotificationContents cc = parentCollection as AFNotificationContents;
            if (cc != null)
            {
                // A notification owner takes priority, and otherwise the owner falls back to the
                // collection's template, which may itself be null. Any other parent type leaves
                // the owner null, so Notification and NotificationTemplate both return null.
                if (cc.Notification != null)
                    _ownerObject = cc.Notification;
                else
                    _ownerObject = cc.NotificationTemplate;
            }
        }

        internal AFNotificationContent(AFCollection parentCollection, Guid id, AFNotificationContent templateContent, bool inLoad)
            : this(parentCollection, id, templateContent.Name, inLoad)
        {
            // Setting this makes IsDefinedByTemplate true, so ContentType, DisplayName and
            // NotificationTemplate then read through the template content instead of local fields.
            TemplateContent = templateContent;
        }

        internal void Initialize(AFAttributeTemplate contentAttributeTemplate)
        {
            // The object and its ID are stored together so AttributeTemplate can re-resolve by ID
            // through FindAttributeTemplate if the cached template is later deleted.
            this._contentObject = contentAttributeTemplate;
            _attributeID = contentAttributeTemplate.ID;
        }

        internal void Initialize(AFAttribute contentAttribute)
        {
            this._contentObject = contentAttribute;
            _attributeID = contentAttribute.ID;
        }

        #endregion Public constructors

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.NotificationContent; }
        }

        internal sealed override AFName StorageForName
        {
            get;
            set;
        }

        internal override bool StorageForIsDeleted
        {
            get;
            set;
        }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights
        {
            get;
            set;
        }
    }
}
