using OSIsoft.AF;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.Content;
using OSIsoft.PINotifications.Formatting.Content.Metadata;
using OSIsoft.PINotifications.UI.Compatibility;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using OSIsoft.PINotifications.UI.Library;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// The view model for the GlobalContentControlView or for the Event Frame Querying format control.
    /// </summary>
    public class GlobalContentControlViewModel : ViewModelBase, INotificationContentControlViewModel
    {
        /// <summary>
        /// This content property is listed only when the adapter reports that full element paths
        /// are supported.
        /// </summary>
        private const int ElementFullPathPropertyId = 1001;

        private PISystem _system;
        private IBackwardsCompatibilityAdapter _adapter;
        private IContentConfigurationStore _store;
        private IList<ContentObjectViewModel> _contentObjects = new ObservableCollection<ContentObjectViewModel>();
        private IContentMetadataResolver _resolver = ContentMetadataResolver.Instance;
        private IList<object> _selectedContents = new List<object>();

        /// <summary>
        /// Create a new instance of the global content control view model.
        /// Global content control is used in the Event Frame Querying format control.
        /// 
        /// The IsNotificationRuleFromTemplate property cannot be set for this constructor.
        /// </summary>
        /// <param name="system">The PI System whose content is configured.</param>
        /// <param name="store">The content configuration store.</param>
        /// <param name="adapter">The backwards compatibility adapter.</param>
        public GlobalContentControlViewModel(PISystem system, IContentConfigurationStore store, IBackwardsCompatibilityAdapter adapter)
        {
            _system = system;
            _adapter = adapter;
            _store = store;

            UpdateContentCategories();
        }

        /// <summary>
        /// Gets a collection of <see cref="ContentObjectViewModel"/> objects that represent the categories
        /// of content properties that can be included in notifications.
        /// </summary>
        public IList<ContentObjectViewModel> ContentObjects
        {
            get { return _contentObjects; }
            private set { SetAndRaise(ref _contentObjects, value); }
        }

        /// <summary>
        /// Gets or sets the list of any selected content objects.
        /// </summary>
        public IList<object> SelectedContents
        {
            get { return _selectedContents; }
            set { SetAndRaise(ref _selectedContents, value); }
        }

        /// <summary>
        /// Gets a value indicating whether this format string is editable by the active user.
        /// This is convenience, and passes through to the the associated PISystem object.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                // Read on every access, so after a permission change UpdateCanEdit must be called
                // for bindings to pick up the new value.
                return _system.Security.CanWrite;
            }
        }

        /// <summary>
        /// Provides a message describing why CanEdit is false.
        /// When CanEdit is true, this is an empty string.
        /// This is convenience, and passes through to the the associated PISystem object.
        /// </summary>
        public string CannotEditReason
        {
            get
            {
                if (CanEdit == false)
                {
                    return LocalizedResources.N_SelectedFormatReadOnly;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if this view model represents a notification rule template.
        /// This view model never represents one, so the value is always false.
        /// </summary>
        public bool IsNotificationRuleFromTemplate
        {
            get { return false; }
        }


        public IPISystemExplorerContext PISystemExplorerContext
        {
            get;
        }

        public EventFrameContext EventFrameContext
        {
            get;
        }

        /// <summary>
        /// Forces the CanEdit property to recalculate.
        /// </summary>
        public void UpdateCanEdit()
        {
            OnPropertyChanged(nameof(CanEdit));
            OnPropertyChanged(nameof(CannotEditReason));
        }

        private IEnumerable<ContentPropertyViewModel> BuildContentProperties(ContentType type)
        {
            // The generator is lazy, so the adapter check and localization happen when the
            // properties are enumerated, not when the object is built.
            foreach (var property in type.ContentProperties)
            {
                if (property.Id != ElementFullPathPropertyId || _adapter.ElementContentFullPathSupported)
                {
                    var descriptor = property.GetDescriptor(CultureInfo.CurrentUICulture);
                    yield return new ContentPropertyViewModel()
                    {
                        ContentTypeId = type.Id,
                        Name = descriptor.PropertyName,
                        Property = property.Id,
                        Description = descriptor.Description
                    };
                }
            }
        }

        private void UpdateContentCategories()
        {
            ContentObjects.Add(CreateContentObject(WellKnownContentTypes.System, LocalizedResources.N_System));
            ContentObjects.Add(CreateContentObject(WellKnownContentTypes.Database, LocalizedResources.N_Database));
            ContentObjects.Add(CreateContentObject(WellKnownContentTypes.NotificationRule, LocalizedResources.N_NotificationRuleProperties));
            // The hyperlink category is offered only when a server URL is configured. The order of
            // the categories here is the order the user sees them in.
            if (!string.IsNullOrEmpty(_store.GetCoresightServerURL()))
            {
                ContentObjects.Add(new EventDetailsHyperlinkContentObject
                {
                    Name = LocalizedResources.N_EventDetailsHyperlink
                });
            }
            ContentObjects.Add(CreateContentObject(WellKnownContentTypes.EventFrame, LocalizedResources.N_EventFrameProperties));
            ContentObjects.Add(CreateContentObject(WellKnownContentTypes.Target, LocalizedResources.N_Target)); 
        }

        private ContentObjectViewModel CreateContentObject(ContentTypeInfo contentType, string displayName)
        {
            return new ContentObjectViewModel(CreateContentProperties(contentType))
            {
                Name = displayName,
            };
        }

        private IEnumerable<ContentPropertyViewModel> CreateContentProperties(ContentTypeInfo typeInfo)
        {
            ContentType type;
            if (_resolver.TryGetContentType(typeInfo, out type))
            {
                return BuildContentProperties(type);
            }
            else
            {
                // A content type the resolver does not know still appears as a category, with no
                // properties.
                return Enumerable.Empty<ContentPropertyViewModel>();
            }
        }
    }
}
