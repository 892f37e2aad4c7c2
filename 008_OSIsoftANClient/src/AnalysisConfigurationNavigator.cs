/*
 * Sends the user from an analysis or notification rule to its configuration. NavigateTo switches
 * the host to the AF element navigator plug-in. NavigateToAnalysis or NavigateToNotification then
 * asks that plug-in to select the item's target object, with a completion callback.
 * DoAnalysisNavigation or DoNotificationNavigation opens the matching tab and forwards the item to
 * that tab's control. Nothing is stored except the navigator plug-in given at construction, whose
 * HostPlugIn is used to find the element plug-in.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.AN.Management.Notification;
using OSIsoft.AN.UI;
using System;
using System.ComponentModel.Composition;

namespace OSIsoft.AN.Client
{
    [Export(typeof(IANAnalysisConfigurationNavigator))]
    internal class AnalysisConfigurationNavigator : IANAnalysisConfigurationNavigator
    {
        private AFNavigatorPlugIn _afNavigator;

        [ImportingConstructor]
        public AnalysisConfigurationNavigator(AFNavigatorPlugIn afNavigator)
        {
            _afNavigator = afNavigator;
        }

        public void NavigateTo(IANSelectable item)
        {
            // Looks up the navigator registered for AFElement through the host of the plug-in this
            // navigator was built with; a missing or non-navigator plug-in ends navigation
            // silently.
            AFNavigatorPlugIn drillTo = _afNavigator.HostPlugIn.GetNavigatorPlugIn(typeof(AFElement)) as AFNavigatorPlugIn;

            //Plugin should have a host plugin and its parent form should be set
            if (drillTo != null)
            {
                if (drillTo.HostPlugIn != null && drillTo.HostPlugIn.ParentForm != null)
                {
                    //Find the parent form, which has to implement IPlugInNavigation
                    IPlugInNavigation listener = drillTo.HostPlugIn.ParentForm.FindForm() as IPlugInNavigation;

                    if (listener != null)
                    {
                        // Switches the explorer to the element plug-in before any selection is
                        // made, so the browser selection below applies to that plug-in.
                        listener.SetCurrentPlugIn(drillTo.Name);

                        IANAnalysisViewable iANAnalysisViewable = item as IANAnalysisViewable;
                        if (iANAnalysisViewable != null)
                        {
                            NavigateToAnalysis(listener, iANAnalysisViewable);
                        }
                        else
                        {
                            // Any item that is not an analysis is cast to a notification rule; a
                            // failed cast gives null, which CanNavigateToNotification rejects.
                            ANNotificationRuleViewable notificationRule = item as ANNotificationRuleViewable;
                            NavigateToNotification(listener, notificationRule);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requires a live analysis: a missing or deleted AF object, or a missing target, blocks
        /// navigation.
        /// </summary>
        internal static bool CanNavigateToAnalysis(IANAnalysisViewable analysis)
        {
            //Can't drill to null analysis object
            if (analysis == null || analysis.AFObject == null || analysis.AFObject.IsDeleted)
            {
                return false;
            }

            //Can't drill to analysis without target
            return analysis.Target != null;
        }

        internal static bool CanNavigateToNotification(ANNotificationRuleViewable notificationRule)
        {
            if (notificationRule == null || notificationRule.AFObject == null || notificationRule.AFObject.IsDeleted)
            {
                return false;
            }

            return notificationRule.Target != null;
        }

        private void NavigateToAnalysis(IPlugInNavigation pluginNavigation, IANAnalysisViewable analysis)
        {
            if (!CanNavigateToAnalysis(analysis))
            {
                return;
            }

            //Call Browser Selection
            pluginNavigation.SetCurrentBrowserSelection(analysis.TargetAsAFObject, new BrowserSelectionCompleted(DoAnalysisNavigation), analysis);
        }

        private void NavigateToNotification(IPlugInNavigation pluginNavigation, ANNotificationRuleViewable notificationRule)
        {
            if (!CanNavigateToNotification(notificationRule))
            {
                return;
            }

            // Unlike the analysis path, the rule's AF object is passed as state rather than the
            // viewable wrapper, because the tab control's NavigateTo takes an AFNotificationRule.
            pluginNavigation.SetCurrentBrowserSelection(notificationRule.Target.AFObject, new BrowserSelectionCompleted(DoNotificationNavigation), notificationRule.AFObject);
        }

        private void DoAnalysisNavigation(IPlugInNavigation plugInNavigation, object analysisObject)
        {
            if (plugInNavigation != null)
            {
                string anPlugInTab = Management.LocalizedResources.N_Analyses_String;
                plugInNavigation.SetCurrentPlugInTab(anPlugInTab);

                // The analyses tab control is expected to implement the same navigator interface,
                // so the viewable is handed to it to pick the analysis.
                IANAnalysisConfigurationNavigator configurationNavigator = plugInNavigation.GetCurrentPlugInTabControl() as IANAnalysisConfigurationNavigator;
                if (configurationNavigator != null)
                {
                    configurationNavigator.NavigateTo(analysisObject as IANAnalysisViewable);
                }
            }
        }

        private void DoNotificationNavigation(IPlugInNavigation plugInNavigation, object notification)
        {
            if (plugInNavigation != null)
            {
                string anPlugInTab = Management.LocalizedResources.N_Notifications;
                plugInNavigation.SetCurrentPlugInTab(anPlugInTab);

                var control = plugInNavigation.GetCurrentPlugInTabControl();
                if (control != null)
                {
                    // Reflection finds a public NavigateTo(AFNotificationRule) overload on
                    // whatever control the notifications tab returns, so that control's type is
                    // not referenced here.
                    control.GetType().GetMethod("NavigateTo", new Type[] { typeof(AFNotificationRule) })
                        .Invoke(control, new[] { notification });
                }
            }
        }
    }
}
