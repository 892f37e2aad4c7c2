/*
 * Opens views for view models, either modal with a nullable bool result or modeless with the
 * Window returned, plus dialogs for time rules, security and the audit trail.
 */
using System.Windows;
using OSIsoft.AF;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.UI
{
    internal interface IANDialogService
    {
        bool? ShowDialogForViewModel(object viewModel, bool useParentWindow);

        Window ShowWindowForViewModel(object viewModel);

        bool? ShowTimeRuleEditorDialog(AFTimeRule timeRule, bool isReadOnly);

        void ShowSecurityPermissionsDialog(object afObject);

        void ShowAuditTrailDialog(object afObject, PISystem pisystem);
    }
}
