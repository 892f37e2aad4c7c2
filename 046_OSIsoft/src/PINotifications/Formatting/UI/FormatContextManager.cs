/*
 * Attached, inheritable WPF properties that pass a message-format context and a test-enabled flag
 * down the element tree. A value set on a container is seen by its descendants unless one
 * overrides it. SetIsTestEnabledFromContext derives the flag from write permission. It checks the
 * rule or template's own security first, then the PI system's, and otherwise enables testing.
 */
using System.Windows;
using OSIsoft.AF;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public static class FormatContextManager
    {
        public static readonly DependencyProperty FormatContextProperty = DependencyProperty.RegisterAttached(
            "FormatContext",
            typeof(IMessageFormatContext), 
            typeof(FormatContextManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));


        /// <summary>
        /// Defaults to true, so elements with no ancestor setting this are enabled.
        /// </summary>
        public static readonly DependencyProperty IsTestEnabledProperty = DependencyProperty.RegisterAttached(
            "IsTestEnabled",
            typeof(bool),
            typeof(FormatContextManager), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));


        /// <summary>
        /// Returns null when the stored value is not an IMessageFormatContext, since the setter
        /// accepts any object.
        /// </summary>
        public static IMessageFormatContext GetFormatContext(DependencyObject obj) => obj.GetValue(FormatContextProperty) as IMessageFormatContext;
        public static void SetFormatContext(DependencyObject obj, object value) => obj.SetValue(FormatContextProperty, value);

        public static bool GetIsTestEnabled(DependencyObject obj) => (bool)obj.GetValue(IsTestEnabledProperty);
        public static void SetIsTestEnabled(DependencyObject obj, bool value) => obj.SetValue(IsTestEnabledProperty, value);
        /// <summary>
        /// Example: a rule whose Security.CanWrite is false disables testing even if the PI system
        /// allows writes. The context must not be null.
        /// </summary>
        public static void SetIsTestEnabledFromContext(this DependencyObject obj, IMessageFormatContext context)
        {
            bool isEditable;
            if (context.NotificationRuleOrTemplate is IAFSecurable)
                isEditable = (context.NotificationRuleOrTemplate as IAFSecurable).Security.CanWrite;
            else if (context.PISystem != null)
                isEditable = context.PISystem.Security.CanWrite;
            else
                isEditable = true;

            SetIsTestEnabled(obj, isEditable);
        }
    }
}
