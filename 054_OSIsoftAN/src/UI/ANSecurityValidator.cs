/*
 * Answers the analyses screens' permission questions with an ANValidationResult. Collection checks
 * find the owning database through AFHelper.GetDatabase and read its security for one
 * AFSecurityItem. Object checks read the object's own state instead. CanDelete runs CanEdit first,
 * and every refusal is built by Failed from a reason and the names involved.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UI;
using ANResources = OSIsoft.AN.LocalizedResources;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Checks the current user's AF permissions for what the analyses screens do: write the
    /// database and its analysis, template, category and notification collections, edit, delete
    /// and run an analysis. A failed check carries the reason to show.
    /// </summary>
    internal class ANSecurityValidator : IANSecurityValidator
    {
        /// <summary>
        /// Reads the database's own security, not that of a collection inside it. An object with no
        /// owning database fails with a reason that carries no name.
        /// </summary>
        public ANValidationResult CanWriteOwningDatabase(object afObject)
        {
            AFDatabase database = AFHelper.GetDatabase(afObject);
            if (database == null)
            {
                return Failed(ANResources.P_DatabaseIsNotSet);
            }
            return database.Security.CanWrite ? ANValidationResult.HasPermissionResult : Failed(ANResources.P_NoWriteAccess, database.Name);
        }

        public ANValidationResult CanWriteAnalyses(object afObject)
        {
            return CanWriteCollection(afObject, AFSecurityItem.Analysis);
        }

        public ANValidationResult CanWriteAnalysisTemplates(object afObject)
        {
            return CanWriteCollection(afObject, AFSecurityItem.AnalysisTemplate);
        }

        public ANValidationResult CanWriteCategories(object afObject)
        {
            return CanWriteCollection(afObject, AFSecurityItem.Category);
        }

        public ANValidationResult CanWriteNotificationRules(object afObject)
        {
            return CanWriteCollection(afObject, AFSecurityItem.NotificationRule);
        }

        public ANValidationResult CanWriteNotificationRuleTemplates(object afObject)
        {
            return CanWriteCollection(afObject, AFSecurityItem.NotificationRuleTemplate);
        }

        /// <summary>
        /// A deleted object, one the user may not write, or one checked out to another user is
        /// not editable.
        /// </summary>
        public ANValidationResult CanEdit<T>(T afObject)
            where T : AFObject, IAFTransactable, IAFNamedObject
        {
            // The checks run in a fixed order: deleted, then write right, then checkout. The first
            // one that fails is returned, so a deleted object reports deletion even when the user
            // also lacks write access.
            if (afObject.IsDeleted)
            {
                return Failed(ANResources.P_ObjectDeleted, afObject.Name);
            }
            // An object that is not IAFSecurable skips this check, because it has no security of
            // its own to read.
            if (afObject is IAFSecurable securable && !securable.Security.CanWrite)
            {
                return Failed(ANResources.P_NoWriteAccess, afObject.Name);
            }
            // A null CheckOutInfo counts as not checked out and passes. The message names both the
            // object and the user holding it.
            if (afObject.CheckOutInfo != null && !afObject.CheckOutInfo.IsCheckedOutToMe)
            {
                return Failed(ANResources.P_ObjectCheckedOutTo, afObject.Name, afObject.CheckOutInfo.UserName);
            }
            return ANValidationResult.HasPermissionResult;
        }

        public ANValidationResult CanDelete<T>(T afObject)
            where T : AFObject, IAFSecurable, IAFTransactable, IAFNamedObject
        {
            var editResult = CanEdit(afObject);
            if (!editResult.HasPermission)
            {
                return editResult;
            }
            return afObject.Security.CanDelete ? ANValidationResult.HasPermissionResult : Failed(ANResources.P_NoDeletePermission, afObject.Name);
        }

        public ANValidationResult CanExecute<T>(T afObject) where T : AFAnalysis
        {
            // Only the execute right is read here, so this method does not refuse a deleted or
            // checked-out analysis.
            return afObject.Security.CanExecute ? ANValidationResult.HasPermissionResult : Failed(ANResources.P_NotEnoughSecurityLevel, afObject.Name);
        }

        private static ANValidationResult CanWriteCollection(object afObject, AFSecurityItem item)
        {
            AFDatabase database = AFHelper.GetDatabase(afObject);
            if (database == null)
            {
                return Failed(ANResources.P_DatabaseIsNotSet);
            }
            // A failure names the database, not the object passed in, because the right being read
            // belongs to the database's collection.
            return database.GetSecurity(item).CanWrite ? ANValidationResult.HasPermissionResult : Failed(ANResources.P_NoWriteAccess, database.Name);
        }

        private static ANValidationResult Failed(string reason, params object[] names)
        {
            // With no names the reason stands alone. With reason R and names A and B, the text is
            // "R: A, B", and that same text fills both message arguments of the result.
            string text = names.Length == 0 ? reason : reason + ": " + string.Join(", ", names);
            return new ANValidationResult(false, text, text);
        }
    }
}
