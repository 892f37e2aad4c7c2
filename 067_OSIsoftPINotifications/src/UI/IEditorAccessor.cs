/*
 * Format editor contract: load a format with its message context and subscriber, refresh the
 * layout, then save into a format.
 */
namespace OSIsoft.PINotifications.UI
{
    // ReSharper disable once RedundantUsingDirective
    using System.Windows;

    using OSIsoft.PINotifications.DuckTypes;

    interface IEditorAccessor
    {
        void Load(object format, object messageContext, object subscriber);
        void UpdateLayout();
        void Save(object format);
    }
}
