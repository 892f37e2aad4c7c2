/*
 * Hosts the management views in AF Explorer as a navigator plug-in, putting the WPF browser and
 * viewer of AnalysisManagementApplication into Windows Forms ElementHosts. Database set-up waits
 * until the plug-in is first selected; after that, database changes reinitialize at once.
 * Selection, database changes and item-type changes all lead to Authenticate. Authenticate signs
 * in to the analysis or notification service for the item type shown in the viewer, prompting for
 * credentials. Header and status strip texts follow the item type and the focused object.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.AN.WCF;
using OSIsoft.AN.UI;
using OSIsoft.AN.Management;

namespace OSIsoft.AN.Client
{
    internal class AnalysisServiceManagementNavigatorPlugIn : AFNavigatorPlugIn
    {
        private readonly ElementHost _browserHost;
        private readonly ElementHost _viewerHost;
        private readonly AnalysisManagementApplication _analysisManagementApplication;
        private bool _selectedAtLeastOnce;

        public AnalysisServiceManagementNavigatorPlugIn(AFExplorerPlugIn parent)
            : base(parent, "Management", LocalizedResources.N_Analyses, Resources.ManagementPlugInImage, 1000)
        {
            // The configuration navigator gets this plug-in so it can reach the host and switch to
            // the element plug-in.
            _analysisManagementApplication = new AnalysisManagementApplication() { Navigator = new AnalysisConfigurationNavigator(this) };
            _viewerHost = new ElementHost() { Child = _analysisManagementApplication.ViewerControl };
            _browserHost = new ElementHost() { Child = _analysisManagementApplication.BrowserControl };

            _analysisManagementApplication.FiltersProvider.ItemTypeChanged += FiltersProvider_ItemTypeChanged;
            _analysisManagementApplication.FocusedItemChanged += HandleFocuedItemChanged;
        }

        #region AFExplorerPlugIn
        public override AFDatabase Database
        {
            get { return base.Database; }
            set
            {
                base.Database = value;
                // Before the first selection only the base value is stored; OnSelected performs
                // the deferred initialization.
                if (_selectedAtLeastOnce)
                {
                    _analysisManagementApplication.Initialize(value);
                    ResetItemTypeChanged();
                }

                Authenticate();
            }
        }

        private ToolStripMenuItem StandardToolsMenuItem
        {
            get
            {
                MenuStrip standardMenu = HostPlugIn.StandardMenu;
                if (standardMenu != null)
                {
                    foreach (ToolStripItem item in standardMenu.Items)
                    {
                        ToolStripMenuItem standardLevelMenu = item as ToolStripMenuItem;
                        // The first top-level menu item with merge index 500 is returned; null if
                        // the host has no standard menu or no such item.
                        if (item.MergeIndex == 500 && standardLevelMenu != null)
                        {
                            return standardLevelMenu;
                        }
                    }
                }
                return null;
            }
        }

        public override void OnCancelChanges(object sender, EventArgs e)
        {
            _analysisManagementApplication.RefreshServiceInformation();
        }

        public override void OnSelected(object sender, EventArgs e)
        {
            base.OnSelected(sender, e);

            // Cancels outstanding loads before the first-time Initialize or the later refresh
            // starts new ones.
            _analysisManagementApplication.UpdateServiceInformation();
            if (!_selectedAtLeastOnce)
            {
                _analysisManagementApplication.Initialize(Database);
                // Initialize may have replaced the filter provider, so the handler is attached
                // again to the current one.
                ResetItemTypeChanged();
            }
            else
            {
                _analysisManagementApplication.RefreshServiceInformation();
            }
            _selectedAtLeastOnce = true;

            Authenticate();

            // Raising the item-type event updates the header and status texts and runs
            // Authenticate again through FiltersProvider_ItemTypeChanged.
            _analysisManagementApplication.FiltersProvider.RaiseItemTypeChanged();
        }

        public override void OnDeselected(object sender, EventArgs e)
        {
            base.OnDeselected(sender, e);
            HostPlugIn.StatusStripText = null;
            HostPlugIn.ViewerHeaderText = null;

            // only need to do this if we have selected the PlugIn at least once
            if (_selectedAtLeastOnce)
            {
                // Before the first selection no services exist, so there is nothing to defer.
                _analysisManagementApplication.DeferObjectStateUpdates();
            }
        }

        public override Control GetBrowserControl()
        {
            return _browserHost;
        }

        public override Control GetViewerControl()
        {
            return _viewerHost;
        }
        #endregion

        #region IDisposable Members
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detached before the application is disposed so the provider no longer calls back
                // into this plug-in.
                _analysisManagementApplication.FiltersProvider.ItemTypeChanged -= FiltersProvider_ItemTypeChanged;
                _browserHost.Dispose();
                _viewerHost.Dispose();
                _analysisManagementApplication.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private static void CompleteAuthenticationTask(Task<bool?> authenticationTask, bool isAnalysisItemType = false)
        {
            // Only an explicit false result shows an error; a null result shows nothing. The flag
            // picks the analysis or the notification message.
            authenticationTask.ContinueWith(authenticated =>
            {
                if (authenticated.IsCompleted)
                {
                    if (authenticated.Result.HasValue)
                    {
                        if (!authenticated.Result.Value)
                        {
                            ANMessageBoxWrapper.ShowError(
                                isAnalysisItemType ? LocalizedResources.AnalysisServiceAuthenticationFailedDescription : LocalizedResources.NotificationServiceAuthenticationFailedDescription,
                                LocalizedResources.AuthenticationFailedTitle);
                        }
                    }
                }
            });
        }

        private void Authenticate()
        {
            if (!_selectedAtLeastOnce)
            {
                return;
            }

            // The item type is read from the viewer's current DataContext, which Initialize sets
            // to the newest view model.
            if ((_analysisManagementApplication.ViewerControl.DataContext as ANAnalysesManagementViewModel).ItemType == ANSearchItemType.Analysis)
            {
                if (_analysisManagementApplication.AnalysisApplicationServices != null
               && _analysisManagementApplication.AnalysisApplicationServices.Client != null)
                {
                    CompleteAuthenticationTask(_analysisManagementApplication.AnalysisApplicationServices.Client.AuthenticateAsync
                        ((host) =>
                        {
                            return ANPromptForCredentials.PromptCredential(
                                    host,
                                    string.Format(LocalizedResources.AnalysisServicePromptTitle, host),
                                    string.Format(LocalizedResources.AnalysisServicePromptDescription, host));
                        }), true);
                }
            }
            else if((_analysisManagementApplication.ViewerControl.DataContext as ANAnalysesManagementViewModel).ItemType == ANSearchItemType.Notification)
            {
                if (_analysisManagementApplication.NotificationApplicationServices != null
               && _analysisManagementApplication.NotificationApplicationServices.Client != null)
                {
                    CompleteAuthenticationTask(_analysisManagementApplication.NotificationApplicationServices.Client.AuthenticateAsync
                        ((host) =>
                        {
                            return ANPromptForCredentials.PromptCredential(
                                    host,
                                    string.Format(LocalizedResources.NotificationServicePromptTitle, host),
                                    string.Format(LocalizedResources.NotificationServicePromptDescription, host));
                        }));
                }
            }
        }

        private void ResetItemTypeChanged()
        {
            // Removing before adding keeps exactly one subscription, even if the provider is
            // unchanged and the handler is already attached.
            _analysisManagementApplication.FiltersProvider.ItemTypeChanged -= FiltersProvider_ItemTypeChanged;
            _analysisManagementApplication.FiltersProvider.ItemTypeChanged += FiltersProvider_ItemTypeChanged;
        }

        private void FiltersProvider_ItemTypeChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null property name leaves the texts unchanged and skips authentication.
            if (e.PropertyName != null)
            {
                HostPlugIn.StatusStripText = e.PropertyName;
                HostPlugIn.ViewerHeaderText = e.PropertyName;

                Authenticate();
            }
        }

        private void HandleFocuedItemChanged(object sender, EventArgs e)
        {
            var selectedObject = _analysisManagementApplication.ViewModel?.FocusedObject;

            if (selectedObject == null)
            {
                HostPlugIn.StatusStripID = null;
                // With nothing focused, the status shows the localized name of the current item
                // type, defaulting to Analysis when there is no view model.
                HostPlugIn.StatusStripText = ANFiltersProvider.SearchItemTypeToLocalizedString[_analysisManagementApplication?.ViewModel?.ItemType ?? ANSearchItemType.Analysis];
            }
            else
            {
                HostPlugIn.StatusStripID = selectedObject.ID.ToString();
                HostPlugIn.StatusStripText = AFHelper.GetStatusText(selectedObject);
            }
        }
    }
}
