/*
 * Check with CanConvertToTemplate first, then convert a notification rule or analysis into a
 * template.
 */
using System.Windows.Controls;

namespace OSIsoft.PINotifications.UI
{
    public interface IConvertibleToTemplate
    {
        bool IsAnalysisNotFromTemplate { get; }
        void ConvertNotificationRuleToTemplate();
        void ConvertAnalysisToTemplate();
        ValidationResult CanConvertToTemplate();
    }
}
