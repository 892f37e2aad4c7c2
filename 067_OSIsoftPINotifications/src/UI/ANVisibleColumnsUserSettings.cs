/*
 * Holds column-visibility settings for either the notification rule view or the notification rule
 * template view, chosen by the AFIdentity passed in. The settings provider is created lazily on
 * first access, bound to the file name for that identity and seeded with three default column
 * entries. A provider assigned through the setter beforehand is used instead. Settings asks the
 * provider on every access, so it returns whatever dictionary the provider currently holds.
 */
using OSIsoft.AF;
using OSIsoft.AF.PI;
using System;
using NLog;

namespace OSIsoft.PINotifications.UI
{
    internal class ANVisibleColumnsUserSettings
    {
        #region ANVisibleColumnsUserSettings variables

        public const string NotificationRuleViewVisibleColumnsDataFile = "NotificationRuleViewVisibleColumns.xml";
        public const string NotificationRuleTemplateViewVisibleColumnsDataFile = "NotificationRuleTemplatesViewVisibleColumns.xml";
        private IANUserSettingsProvider<ObservableDictionary<string, bool>> _settingsProvider;
        private AFIdentity _identity;
        private readonly ObservableDictionary<string, bool> _defaultColumnVisibilities = new ObservableDictionary<string, bool>()
        {
            { "NotificationsCriteria", true },
            { "SubscriptionsInheritedFrom", false },
            { "SubscriptionsNotifyOption", true }
        };

        #endregion

        #region Constructor(s)

        public ANVisibleColumnsUserSettings(AFIdentity identity)
        {
            _identity = identity;

            // Only these two identities have a settings file. Any other identity throws here,
            // after the field has already been assigned.
            if (identity != AFIdentity.NotificationRule && identity != AFIdentity.NotificationRuleTemplate)
            {
                throw new ArgumentException("identity must be NotificationRule or NotificationRuleTemplate");
            }
        }

        #endregion

        #region Properties

        public IANUserSettingsProvider<ObservableDictionary<string, bool>> SettingsProvider
        {
            get
            {
                // First access builds the file provider, which reads the settings file straight
                // away in its constructor.
                if (_settingsProvider == null)
                {
                    if (_identity == AFIdentity.NotificationRule)
                    {
                        _settingsProvider = new ANVisibleColumnUserSettingsFromFileProvider(NotificationRuleViewVisibleColumnsDataFile, _defaultColumnVisibilities);
                    }
                    else
                    {
                        _settingsProvider = new ANVisibleColumnUserSettingsFromFileProvider(NotificationRuleTemplateViewVisibleColumnsDataFile, _defaultColumnVisibilities);
                    }
                }
                return _settingsProvider;
            }
            set
            {
                _settingsProvider = value;
            }
        }

        public ObservableDictionary<string, bool> Settings
        {
            get
            {
                return SettingsProvider.GetUserSettings();
            }
        }

        #endregion

    }
}
