/*
 * Creates notification rules for analyses and opens them in the host's notification tabs. Both
 * create methods return null when the analysis has no event frame template or no usable target.
 * The new rule is named with a pattern and given criteria that match the analysis by name, and
 * ApplyChanges is called so the rule is committed. Navigation switches the plug-in navigator to
 * the named tab, then calls that tab control's NavigateTo method by reflection.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.UI
{
    internal static class NotificationLinkHelper
    {
        public static AFNotificationRule CreateNotificationRule(ANAnalysis analysis)
        {
            if (analysis == null)
                throw new ArgumentNullException(nameof(analysis));

            // Rules can only be added to an element target, so other target kinds, and a missing
            // target, return null for the caller to handle.
            if (analysis.Target == null || !(analysis.Target.AFObject is AFElement))
                return null;

            if (analysis.EventFrameTemplate == null)
                return null;

            var rule = ((AFElement)analysis.Target.AFObject).NotificationRules.Add("Notification Rule*");
            // The rule starts out disabled, so it does not run until it is turned on.
            rule.SetStatus(OSIsoft.AF.Analysis.AFStatus.Disabled);
            var analysisNameSearchFilterToken = new AFSearchFilterToken(AFSearchFilter.AnalysisName, analysis.Name, AFSearchOperator.Equal);
            rule.Criteria = analysisNameSearchFilterToken.ToString();

            rule.ApplyChanges();

            return rule;
        }

        public static AFNotificationRuleTemplate CreateNotificationRuleTemplate(ANAnalysisTemplate analysisTemplate)
        {
            if (analysisTemplate == null)
                throw new ArgumentNullException(nameof(analysisTemplate));

            if (analysisTemplate.Target == null)
                return null;

            if (analysisTemplate.EventFrameTemplate == null)
                return null;

            var element = analysisTemplate.Target.AFObject as AFElementTemplate;
            // Built against the target's element template, with criteria matching the analysis
            // template's name.
            var rule = new AFNotificationRuleTemplate("Notification Rule Template*", element, true);
            var analysisNameSearchFilterToken = new AFSearchFilterToken(AFSearchFilter.AnalysisName, analysisTemplate.Name, AFSearchOperator.Equal);
            rule.Criteria = analysisNameSearchFilterToken.ToString();
            rule.ApplyChanges();
            return rule;
        }

        public static void NavigateToNotification(ANDatabase database, AFNotificationRule notificationRule)
        {
            InvokeMethodOnNotifcationNavigator(database, LocalizedResources.N_Notifications, "NavigateTo", new[] { typeof(AFNotificationRule) }, new object[] { notificationRule });
        }

        public static void NavigateToNotificationTemplate(ANDatabase database, AFNotificationRuleTemplate notificationRuleTemplate)
        {
            InvokeMethodOnNotifcationNavigator(database, LocalizedResources.N_NotificationTemplates, "NavigateTo", new[] { typeof(AFNotificationRuleTemplate) }, new object[] { notificationRuleTemplate });
        }

        /// <summary>
        /// SetCurrentPlugInTab must run first so GetCurrentPlugInTabControl returns that tab. The
        /// method is found by name and exact parameter types. Nothing happens when there is no
        /// plug-in navigator or no current tab control.
        /// </summary>
        private static void InvokeMethodOnNotifcationNavigator(ANDatabase database, string navigatorName, string methodName, Type[] types, object[] parameters)
        {
            var pluginNavigator = database.PlugInNavigator;
            if (pluginNavigator != null)
            {
                pluginNavigator.SetCurrentPlugInTab(navigatorName);
                var currentTabPage = pluginNavigator.GetCurrentPlugInTabControl();
                if (currentTabPage != null)
                {
                    var method = currentTabPage.GetType().GetMethod(methodName, types);
                    method.Invoke(currentTabPage, parameters);
                }
            }
        }
    }
}
