using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Windows.Controls;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.DuckTypes;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.UI;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Edits an e-mail delivery format: its importance, subject and body, the last two as message
    /// XAML with inline content. The host hands formats and content in as plain objects.
    /// </summary>
    public partial class EmailMessageEditor : UserControl
    {
        private ANNotificationMessageEditor _lastFocused;

        public EmailMessageEditor()
        {
            InitializeComponent();
            SubjectEditor.AcceptsReturn = false;
            SubjectEditor.GotFocus += (s, e) => _lastFocused = SubjectEditor;
            BodyEditor.GotFocus += (s, e) => _lastFocused = BodyEditor;
        }

        public bool ReadOnly
        {
            get { return BodyEditor.IsReadOnly; }
            set
            {
                SubjectEditor.IsReadOnly = value;
                BodyEditor.IsReadOnly = value;
                ImportanceBar.IsReadOnly = value;
            }
        }

        /// <summary>
        /// Shows the format's subject, body and importance in the context (rule, template or
        /// system) it belongs to.
        /// </summary>
        public void Load(object format, object context, object subscriber)
        {
            IDeliveryFormat deliveryFormat = DuckType.Create<IDeliveryFormat>(format);
            if (context != null)
                FormatContextManager.SetFormatContext(this, DuckType.Create<IMessageFormatContext>(context));

            IDictionary<string, string> properties = deliveryFormat.Properties ?? new Dictionary<string, string>();
            SubjectEditor.MessageConfiguration = GetValue(properties, Email.SubjectConstant);
            BodyEditor.MessageConfiguration = GetValue(properties, Email.BodyConstant);
            ImportanceBar.Priority = Email.GetImportance(GetValue(properties, Email.ImportanceConstant));
            ReadOnly = deliveryFormat.IsReadOnly;
        }

        /// <summary>
        /// Writes the subject, body and importance back into the format's properties.
        /// </summary>
        public void Save(object format)
        {
            IDeliveryFormat deliveryFormat = DuckType.Create<IDeliveryFormat>(format);
            var properties = new Dictionary<string, string>(deliveryFormat.Properties ?? new Dictionary<string, string>());
            new EmailFormatBuilder(properties)
                .Subject(SubjectEditor.MessageConfiguration)
                .Body(BodyEditor.MessageConfiguration)
                .Importance(ImportanceBar.Priority);
            deliveryFormat.Properties = properties;
        }

        /// <summary>
        /// Inserts dropped or chosen content into the subject or body, whichever had the focus last.
        /// </summary>
        public void InsertContent(object contentDataObject)
        {
            IDropContentData dropped = DuckType.Create<IDropContentData>(contentDataObject);
            var contentData = new ContentData
            {
                Id = dropped.Id,
                Property = dropped.Property,
                Name = dropped.Name,
                DisplayName = dropped.DisplayName
            };
            (_lastFocused ?? BodyEditor).InsertContentAtCurrentPosition(contentData);
        }

        private static string GetValue(IDictionary<string, string> properties, string key)
        {
            return properties.TryGetValue(key, out string value) ? value : null;
        }
    }
}
