/*
 * Decides whether the current user may write, edit, delete or view the audit trail for AF objects.
 * It returns an ANValidationResult instead of throwing. The checks are layered: delete builds on
 * edit, and edit builds on the read/write check, which can also require write access to the owning
 * database. Each layer stops at the first failure and passes that result up unchanged. Collection
 * checks read the database's security for one AFSecurityItem. Every failure goes through
 * CreateFailedResult, which formats the same resource string twice, once in the current UI culture
 * and once in the invariant culture.
 */
using System.Globalization;
using System.Resources;
using System.Threading;
using OSIsoft.AF;
using OSIsoft.AF.UI;

namespace OSIsoft.PINotifications.UI
{
    internal class ANSecurityValidator : IANSecurityValidator
    {
        private readonly ResourceManager _resourceManager;
        /// <summary>
        /// When true, CanEditDatabaseObject skips the owning-database write check and relies only
        /// on the object's own security.
        /// </summary>
        private readonly bool _objectOnlyPermissionSupport;

        public ANSecurityValidator(bool objectOnlyPermissionSupport)
            : this(objectOnlyPermissionSupport, LocalizedResources.ResourceManager)
        {
        }

        /// <summary>
        /// The public constructor always supplies LocalizedResources.ResourceManager here.
        /// </summary>
        private ANSecurityValidator(bool objectOnlyPermissionSupport, ResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
            _objectOnlyPermissionSupport = objectOnlyPermissionSupport;
        }

        /// <summary>
        /// Fails with P_DatabaseIsNotSet when no database is found for the object. Otherwise it
        /// checks write rights on the database itself and names the database in any failure text.
        /// </summary>
        public ANValidationResult CanWriteOwningDatabase(object afObject)
        {
            var database = AFHelper.GetDatabase(afObject);

            if (database == null)
            {
                return CreateFailedResult(@"P_DatabaseIsNotSet");
            }

            return CreateWriteAccessValidationResult(database.Security.CanWrite, database.Name, database.PISystem);
        }

        /// <summary>
        /// Checks write rights on the database's category collection, not on the database object.
        /// The failure message names the localized categories collection.
        /// </summary>
        public ANValidationResult CanWriteCategories(object afObject)
        {            
            var database = AFHelper.GetDatabase(afObject);

            return CreateWriteAccessValidationResult(database, LocalizedResources.N_Categories, AFSecurityItem.Category);
        }

        public ANValidationResult CanWriteNotificationRules(object afObject)
        {
            var database = AFHelper.GetDatabase(afObject);

            return CreateWriteAccessValidationResult(database, LocalizedResources.N_NotificationRules, AFSecurityItem.NotificationRule);
        }

        public ANValidationResult CanWriteNotificationRuleTemplates(object afObject)
        {
            var database = AFHelper.GetDatabase(afObject);

            return CreateWriteAccessValidationResult(database, LocalizedResources.N_NotificationRuleTemplates, AFSecurityItem.NotificationRuleTemplate);
        }

        public ANValidationResult CanEditDatabaseObject<T>(T afObject) where T : AFObject, IAFTransactable, IAFNamedObject
        {
            // The owning-database check runs only when object-only permissions are not supported.
            // For example, constructing with false makes every edit also require database write
            // access.
            var withWritePermissionOnOwningDatabaseResult = CanReadAndWriteDatabaseObject(afObject, !_objectOnlyPermissionSupport);

            if (!withWritePermissionOnOwningDatabaseResult.HasPermission)
            {
                return withWritePermissionOnOwningDatabaseResult;
            }

            // Checkout is tested after permissions. A user without rights therefore sees the
            // permission message, even if another user holds the object.
            if (IsCheckedOutByOtherUser(afObject))
            {
                return CreateObjectCheckedOutFailedResult(afObject.Name, afObject.CheckOutInfo.UserName);
            }
            
            return ANValidationResult.HasPermissionResult;
        }

        /// <summary>
        /// Same sequence as CanEditDatabaseObject, except that the owning database is never
        /// checked.
        /// </summary>
        public ANValidationResult CanEdit<T>(T afObject) where T : AFObject, IAFTransactable, IAFNamedObject
        {
            var withWritePermissionResult = CanReadAndWrite(afObject);

            if (!withWritePermissionResult.HasPermission)
            {
                return withWritePermissionResult;
            }

            if (IsCheckedOutByOtherUser(afObject))
            {
                return CreateObjectCheckedOutFailedResult(afObject.Name, afObject.CheckOutInfo.UserName);
            }

            return ANValidationResult.HasPermissionResult;
        }

        /// <remarks>
        /// NOTE: this method should not be used for table items, categories and notification rules and report rule templates
        /// since special database item security items that require special permission checks must be used instead.
        /// </remarks> 
        public ANValidationResult CanDeleteDatabaseObject<T>(T afObject) where T : AFObject, IAFSecurable, IAFTransactable, IAFNamedObject
        {
            // Deleting requires everything that editing requires, plus the object's own CanDelete
            // right.
            var editResult = CanEditDatabaseObject(afObject);

            if (!editResult.HasPermission)
            {
                return editResult;
            }

            if (!afObject.Security.CanDelete)
            {
                // This failure names the PI system's current user, not a checkout holder.
                return CreateNoDeleteAccessFailedResult(afObject.Name, afObject.PISystem.CurrentUserName);
            }
            
            return ANValidationResult.HasPermissionResult;
        }

        private static bool IsCheckedOutByOtherUser(IAFTransactable afObject)
        {
            // An object with no checkout info counts as free. One checked out to the current user
            // is also editable.
            return afObject.CheckOutInfo != null && !afObject.CheckOutInfo.IsCheckedOutToMe;
        }

        public ANValidationResult CanReadAndWriteDatabaseObject<T>(T afObject, bool withOwningDatabaseWritePermission) where T : AFObject, IAFTransactable, IAFNamedObject
        {
            // A deleted object fails first, before any permission lookup.
            if (afObject.IsDeleted)
            {
                return CreateObjectDeletedFailedResult(afObject.Name);
            }

            if (withOwningDatabaseWritePermission)
            {
                var validationResult = CanWriteOwningDatabase(afObject);

                if (!validationResult.HasPermission)
                {
                    return validationResult;
                }
            }

            // Read-only security is reported with the same P_NoWriteAccess text as a missing write
            // right.
            if (AFHelper.IsSecurityReadOnly(afObject))
            {
                return CreateWriteAccessValidationResult(false, afObject.Name, afObject.PISystem);
            }

            return ANValidationResult.HasPermissionResult;
        }

        public ANValidationResult CanReadAndWrite<T>(T afObject) where T : AFObject, IAFTransactable, IAFNamedObject
        {
            if (afObject.IsDeleted)
            {
                return CreateObjectDeletedFailedResult(afObject.Name);
            }

            if (AFHelper.IsSecurityReadOnly(afObject))
            {
                return CreateWriteAccessValidationResult(false, afObject.Name, afObject.PISystem);
            }

            return ANValidationResult.HasPermissionResult;
        }

        public ANValidationResult CanViewAuditTrail(PISystem system)
        {
            // Viewing the audit trail needs admin rights on the PI system; write rights are not
            // enough.
            if (!system.Security.HasAdmin)
            {
                return CreateAuditNoAdminFailedResult();
            }

            return ANValidationResult.HasPermissionResult;
        }

        // do not use this method with objects other than database items, notification rule templates, notification rules, and categories
        private ANValidationResult CreateWriteAccessValidationResult(AFDatabase database, AFIdentity collectionIdentity, AFSecurityItem collectionSecurityItem)
        {
            // Turns the collection identity into its display name, which is then used in the
            // failure text.
            var collectionName = AFHelper.GetName(collectionIdentity);
            return CreateWriteAccessValidationResult(database, collectionName, collectionSecurityItem);
        }        
        
        private ANValidationResult CreateWriteAccessValidationResult(AFDatabase database, string collectionName, AFSecurityItem collectionSecurityItem)
        {
            // Security is read for the collection item, for example
            // AFSecurityItem.NotificationRule, so the result reflects rights on that collection
            // within the database.
            var hasPermissionToWrite = database.GetSecurity( collectionSecurityItem).CanWrite;

            return CreateWriteAccessValidationResult(hasPermissionToWrite, collectionName, database.PISystem);
        }        
        
        /// <summary>
        /// Every write check ends here. Success returns the shared HasPermissionResult. Failure
        /// formats P_NoWriteAccess with the object name and the system's current user name.
        /// </summary>
        private ANValidationResult CreateWriteAccessValidationResult(bool hasPermission, string objectName, PISystem piSystem)
        {
            if (hasPermission)
            {
                return ANValidationResult.HasPermissionResult;
            }

            return CreateFailedResult(@"P_NoWriteAccess", objectName, piSystem.CurrentUserName);
        }
        
        private ANValidationResult CreateNoDeleteAccessFailedResult(string objectName, string userName)
        {
            return CreateFailedResult(@"P_NoDeletePermission", objectName, userName);
        }

        private ANValidationResult CreateObjectCheckedOutFailedResult(string objectName, string userName)
        {
            return CreateFailedResult(@"P_ObjectCheckedOutTo", objectName, userName);
        }
        
        private ANValidationResult CreateObjectDeletedFailedResult(string objectName)
        {
            return CreateFailedResult(@"P_ObjectDeleted", objectName);
        }

        private ANValidationResult CreateAuditNoAdminFailedResult()
        {
            return CreateFailedResult(@"P_AdminPermissionRequiredForAuditTrail");
        }

        /// <summary>
        /// The args fill the placeholders of the resource string in order. For example,
        /// P_ObjectCheckedOutTo receives the object name, then the name of the user holding it.
        /// </summary>
        private ANValidationResult CreateFailedResult(string resourceName, params object[] args)
        {
            var localizedReason = string.Format(_resourceManager.GetString(resourceName, Thread.CurrentThread.CurrentUICulture), args);
            // A second copy of the same message, built from the invariant-culture resource, so the
            // text does not depend on the thread's UI culture.
            var invariantCultureReason = string.Format(_resourceManager.GetString(resourceName, CultureInfo.InvariantCulture), args);

            return new ANValidationResult(false, localizedReason, invariantCultureReason);
        }
    }
}
