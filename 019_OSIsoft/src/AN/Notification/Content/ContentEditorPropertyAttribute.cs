using System;

namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Describes a placeholder property for the message editor: the placeholder text shown for it
    /// (such as "$(Content Name)") and a description of the value it inserts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ContentEditorPropertyAttribute : Attribute
    {
        public ContentEditorPropertyAttribute()
        {
            LocalizeName = true;
        }

        /// <summary>
        /// The placeholder text shown in the editor.
        /// </summary>
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// False where the name is shown as written in every language.
        /// </summary>
        public bool LocalizeName { get; set; }

        /// <summary>
        /// Composite format with one argument ({0}) used to show the value as a string, such as "%{0}%".
        /// </summary>
        public string StringDisplayFormat { get; set; }
    }
}
