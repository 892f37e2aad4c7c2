using OSIsoft.AF.Notification;
using System;

namespace OSIsoft.AN.UI
{
    public class PluginContentEditor : ANUserControl
    {
        public PluginContentEditor(AFNotificationRuleSubscriber subscriber) : base()
        {
        }

        public PluginContentEditor() : base()
        {
        }

        /// <summary>
        /// Saves the changes from the control to the plugin.
        /// </summary>
        /// <returns>The config string to be saved in PI</returns>
        public virtual bool ApplyChanges()
        {
            throw new NotSupportedException(Resources.E_MustOverride);
        }

        public virtual void RefreshContent()
        {
            throw new NotSupportedException(Resources.E_MustOverride);
        }

        protected override void LoadResourceStrings()
        {
        }

    }
}
