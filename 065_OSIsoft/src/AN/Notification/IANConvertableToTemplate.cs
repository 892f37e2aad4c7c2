using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Notification;

namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// Provides an interface for notification content types which depend on notification context(i.e. <see cref="AFNotificationRule"/>.PISystem)
    /// which can be turned into a template based decendent
    /// </summary>
    internal interface IANConvertableToTemplate
    {
        /// <summary>
        /// Updates the state of the given <see cref="AFNotificationRuleTemplate"/> with information from the <see cref="AFNotificationRule"/> 
        /// the <paramref name="notificationRuleTemplate"/> is based on
        /// </summary>
        /// <param name="notificationRuleTemplate"></param>
        /// <param name="originalNotificationRule"></param>
        /// <param name="oldToNewContentGuidMapping">Existing mapping for replacement content guids</param>        
        void UpdateTemplate(AFNotificationRuleTemplate notificationRuleTemplate, AFNotificationRule originalNotificationRule, IDictionary<Guid, Guid> oldToNewContentGuidMapping);
    }
}
