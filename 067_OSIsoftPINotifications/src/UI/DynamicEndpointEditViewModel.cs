/*
 * Edits or creates a dynamic endpoint, which is an email notification contact template whose
 * recipient is named by an attribute on the target. A ShowDynamicEndpointEditor message either
 * loads an existing template into edit mode, taking its attribute name from the config string, or
 * resets the editor to create mode. The create and edit commands write the name and the attribute
 * back and then raise HideDynamicEndpointEditor with the chosen name. In create mode, picking an
 * attribute fills in a unique default name unless the user has typed a name of their own.
 * Validation requires an attribute and a name that passes NameRule and is not already in use,
 * ignoring case.
 */
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Internal;
using OSIsoft.PINotifications.Internal.Legacy;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using OSIsoft.AN.UI.WPF;
using OSIsoft.AN.Constant;
using OSIsoft.AN.UI;

namespace OSIsoft.PINotifications.UI
{
    public class DynamicEndpointEditViewModel : ValidationViewModelBase, IDynamicEndpointEditViewModel
    {
        private IPISystemExplorerContext _pseContext;
        private string _dynamicEndpointName;
        private AttributeViewModel _selectedAttribute;
        private NotificationContactTemplateViewModel _notificationContactTemplateInEdit;
        /// <summary>
        /// Loaded from the target on first read and then cached for the life of this instance.
        /// </summary>
        private IReadOnlyList<AttributeViewModel> _attributes;
        /// <summary>
        /// The attribute name stored in an existing template. It keeps IsAttributeSet true even
        /// when that attribute is no longer on the element.
        /// </summary>
        private string _savedAttributeName;
        /// <summary>
        /// The name of the template being edited, so keeping that same name is not reported as a
        /// duplicate.
        /// </summary>
        private string _savedNCTName;

        public DynamicEndpointEditViewModel(IPISystemExplorerContext pseContext)
        {
            _pseContext = pseContext;

            _pseContext.EventAggregator.Subscribe<ShowDynamicEndpointEditor>(
                (ShowDynamicEndpointEditor message) =>
                {
                    if (message.DynamicNotificationContactTemplate != null)
                    {
                        var nctViewModel = message.DynamicNotificationContactTemplate;
                        // Set first so that IsEditMode is already true when SelectedAttribute
                        // changes, which stops the attribute setter from overwriting the name.
                        NotificationContactTemplateInEdit = nctViewModel;

                        // The attribute name is stored under the ToEmail key of the template's
                        // configuration.
                        var attributeName = nctViewModel.Info.GetPropertyValue(DeliveryChannelConfigConstants.ToEmail);

                        // A blank name becomes null and any other name is trimmed. The attribute
                        // lookup below ignores case but uses the untrimmed name.
                        SavedAttributeName = string.IsNullOrWhiteSpace(attributeName) ? null : attributeName.Trim();

                        // If the attribute of the nct is not part of the element, set its attribute to null.
                        SelectedAttribute = Attributes.Where(a => string.Compare(a.Name, attributeName, true) == 0).SingleOrDefault();

                        // Assigned after the attribute because in edit mode the attribute setter
                        // does not fill in the name.
                        DynamicEndpointName = nctViewModel.Name;
                        _savedNCTName = nctViewModel.Name;
                    }
                    else
                    {
                        // Create mode: the template is cleared first, so the null attribute below
                        // also clears DynamicEndpointName through the attribute setter.
                        NotificationContactTemplateInEdit = null;
                        SelectedAttribute = null;
                        SavedAttributeName = null;
                    }
                });

            // It is an error when no attribute is either selected or saved. An attribute missing
            // from Attributes, including a null selection that has only a saved name, gives a
            // non-fatal error.
            AddValidationRule(nameof(SelectedAttribute), () =>
            {
                var result = new ValidationResultAndError();
                if (!IsAttributeSet)
                {
                    result.IsValid = false;
                    result.Error = LocalizedResources.E_MustSelectAttribute;
                    return result;
                }

                if (Attributes.Contains(SelectedAttribute))
                {
                    result.IsValid = true;
                }
                else
                {
                    result.IsValid = false;
                    result.IsFatal = false;
                    result.Error = LocalizedResources.E_SelectedAttributeNotOnElement;
                }
                return result;
            });

            // The NameRule result is returned first. The duplicate check runs only for a new
            // endpoint or a changed name and compares against all templates ignoring case. For
            // example, editing Ops and keeping Ops skips the check, while a new endpoint named ops
            // fails if Ops exists.
            AddValidationRule(nameof(DynamicEndpointName), () =>
            {
                var result = new ValidationResultAndError { IsValid = true, Error = string.Empty };

                var nr = new NameRule 
                {
                    NameCannotBeEmpty = LocalizedResources.E_NameCannotBeEmpty,
                    BlockedCharacters = AFConstants.ContactBlockedChars
                };

                var isValid = nr.Validate(DynamicEndpointName, CultureInfo.CurrentUICulture);

                if (!isValid.IsValid)
                {
                    result.IsValid = isValid.IsValid;
                    if (!result.IsValid)
                    {
                        result.Error = isValid.ErrorContent?.ToString();
                    }

                    return result;
                }

                if (!IsEditMode || (IsEditMode && DynamicEndpointName != _savedNCTName))
                {
                    result.IsValid = !NotificationContactTemplates.Select(nct => nct.Name).Contains(DynamicEndpointName, StringComparer.InvariantCultureIgnoreCase);

                    if (!result.IsValid)
                    {
                        result.Error = string.Format(LocalizedResources.E_AlreadyExists, DynamicEndpointName);
                    }
                }

                return result;
            });
        }

        public IReadOnlyList<AttributeViewModel> Attributes
        {
            get
            {
                if (_attributes == null)
                {
                    _attributes = _pseContext.Target.GetAttributes();
                }

                return _attributes;
            }
        }

        public string SavedAttributeName
        {
            get
            {
                return _savedAttributeName;
            }

            set
            {
                SetAndRaise(ref _savedAttributeName, value, nameof(SavedAttributeName));
            }
        }

        public AttributeViewModel SelectedAttribute
        {
            get
            {
                return _selectedAttribute;
            }

            // Always notifies SelectedAttributeValue. In create mode the name is replaced with the
            // new attribute's default only when the box is empty or still holds the default that
            // the previous attribute would produce now. For example, if the box shows the old
            // attribute's default, it switches to the new attribute's default, but a name the user
            // typed is kept. A null attribute clears the name.
            set
            {
                var oldSelectedAttribute = _selectedAttribute;
                SetAndRaise(ref _selectedAttribute, value, nameof(SelectedAttribute));

                OnPropertyChanged(nameof(SelectedAttributeValue));

                if (!IsEditMode)
                {
                    if (_selectedAttribute != null)
                    {
                        // If the fill endpoint name is different compared to what is in dyn. ep. name textbox and dyn. ep. name textbox is not empty
                        // that means the user has edited the name before and we should not touch it.
                        var currentName = DynamicEndpointName;
                        var filledName = GetNextEndpointName(oldSelectedAttribute);

                        if (currentName != filledName && !string.IsNullOrEmpty(currentName))
                        {
                            return;
                        }

                        var dynamicEndpointName = GetNextEndpointName(_selectedAttribute);

                        DynamicEndpointName = dynamicEndpointName;
                    }
                    else
                    {
                        DynamicEndpointName = null;
                    }
                }
            }
        }

        /// <summary>
        /// True when there is either a current selection or a name saved from an existing template.
        /// </summary>
        public bool IsAttributeSet
        {
            get
            {
                return SelectedAttribute != null ||
                    !string.IsNullOrEmpty(SavedAttributeName);
            }
        }

        /// <summary>
        /// Re-read from the target on each access; null when no value comes back.
        /// </summary>
        public string SelectedAttributeValue => _pseContext.Target.GetAttributeValue(SelectedAttribute)?.ToString();

        public NotificationContactTemplateViewModel NotificationContactTemplateInEdit
        {
            get
            {
                return _notificationContactTemplateInEdit;
            }

            set
            {
                SetAndRaise(ref _notificationContactTemplateInEdit, value, nameof(NotificationContactTemplateInEdit));
            }
        }

        public bool IsEditMode
        {
            get
            {
                return NotificationContactTemplateInEdit != null;
            }
        }

        /// <summary>
        /// Calls Sort on the system's collection and returns that same object on every read. The
        /// cast requires the concrete AFNotificationContactTemplates type.
        /// </summary>
        public IList<AFNotificationContactTemplate> NotificationContactTemplates
        {
            get
            {
                AFNotificationContactTemplates nctCollection = (AFNotificationContactTemplates)_pseContext.PISystem.NotificationContactTemplates;
                nctCollection.Sort();

                return nctCollection;
            }
        }

        public string DynamicEndpointName
        {
            get
            {
                return _dynamicEndpointName;
            }

            set
            {
                SetAndRaise(ref _dynamicEndpointName, value, nameof(DynamicEndpointName));
            }
        }

        /// <summary>
        /// Create a new dynamic endpoint and close the dynamic endpoint editor
        /// </summary>
        public ICommand CreateNewDynamicEndpointCommand
        {
            get
            {
                // Creates the template, then raises the hide message carrying the endpoint's name.
                return new DelegateCommand(_ =>
                {
                    CreateAttributeNotificationContactTemplate();

                    _pseContext.EventAggregator.RaiseEvent(
                       new HideDynamicEndpointEditor()
                       {
                           SelectedDynamicEndpointName = DynamicEndpointName
                       });
                }, (_) =>
                {
                    // Command will not be triggered if there is a fatal error
                    return !HasFatalError;
                });
            }
        }

        /// <summary>
        /// Edit a existing dynamic endpoint and close the dynamic endpoint editor
        /// </summary>
        public ICommand EditDynamicEndpointCommand
        {
            get
            {
                return new DelegateCommand(_ =>
                {
                    // The existing template is changed in place. Its config string is parsed, only
                    // the ToEmail entry is replaced and the result is written back, so other
                    // entries are kept. When no attribute is selected, the saved name is used.
                    NotificationContactTemplateInEdit.ContactTemplate.Name = DynamicEndpointName;

                    var config = new ConfigStringBuilder
                    {
                        // Get the current dyn ep. configstring
                        ConfigString = NotificationContactTemplateInEdit.ContactTemplate.ConfigString
                    };

                    // Set the new attribute name to the dyn ep.
                    config[DeliveryChannelConfigConstants.ToEmail] = SelectedAttribute?.Name ?? SavedAttributeName;

                    // Set the config string back to the dyn ep.
                    NotificationContactTemplateInEdit.ContactTemplate.ConfigString = config.ConfigString;

                    _pseContext.EventAggregator.RaiseEvent(
                       new HideDynamicEndpointEditor()
                       {
                           SelectedDynamicEndpointName = DynamicEndpointName
                       });
                }, (_) =>
                {
                    // Command will not be triggered if there is a fatal error
                    return !HasFatalError;
                });
            }
        }

        /// <summary>
        /// Close the dynamic endpoint editor without any modification
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new DelegateCommand(_ =>
                {
                    // The hide message carries no endpoint name here.
                    _pseContext.EventAggregator.RaiseEvent(
                        new HideDynamicEndpointEditor());
                });
            }
        }

        /// <summary>
        /// Adds a template named DynamicEndpointName on the EMail delivery channel, with ToEmail
        /// set to the attribute's name and IsToEmailAttribute set to true. A selected attribute is
        /// required. It then raises a change for NotificationContactTemplates so bound lists
        /// re-read it, which sorts it again.
        /// </summary>
        private void CreateAttributeNotificationContactTemplate()
        {
            var pi = _pseContext.PISystem;

            var newNotificationContactTemplate = pi.NotificationContactTemplates.Add(DynamicEndpointName);

            newNotificationContactTemplate.DeliveryChannelPlugIn = pi.DeliveryChannelPlugIns["EMail"];

            ConfigStringBuilder config = new ConfigStringBuilder();

            config[DeliveryChannelConfigConstants.ToEmail] = SelectedAttribute.Name;

            config[DeliveryChannelConfigConstants.IsToEmailAttribute] = bool.TrueString;

            newNotificationContactTemplate.ConfigString = config.ConfigString;

            newNotificationContactTemplate.Description = LocalizedResources.N_DynamicEndpointCreatedByNotifications;

            OnPropertyChanged(nameof(NotificationContactTemplates));
        }

        /// <summary>
        /// Builds the sanitized attribute name, an underscore and the localized label, then adds
        /// one more than the largest integer suffix among existing templates that start with that
        /// prefix. For example, if templates ending in 1 and 2 exist the result ends in 3, and with
        /// none it ends in 1. A null attribute returns null.
        /// </summary>
        private string GetNextEndpointName(AttributeViewModel attribute)
        {
            if (attribute == null)
            {
                return null;
            }

            string sanitizedAttributeName = SanitizeName(attribute?.Name);
            string newNameWithoutIndex = sanitizedAttributeName + "_" + LocalizedResources.N_DynamicEndpoint;

            var nctMatchingNewEPName = _pseContext.PISystem.NotificationContactTemplates.Where<AFNotificationContactTemplate>(
                nct => nct.Name.StartsWith(newNameWithoutIndex)).Select(nct => nct.Name.Substring(newNameWithoutIndex.Length));

            int maxIndexNumber = 0;

            foreach (var nctMatchingNewEPPattern in nctMatchingNewEPName)
            {
                int nctIndex;
                if (int.TryParse(nctMatchingNewEPPattern, out nctIndex) &&
                    nctIndex > maxIndexNumber)
                {
                    maxIndexNumber = nctIndex;
                }
            }

            newNameWithoutIndex = String.Concat(newNameWithoutIndex, ++maxIndexNumber);

            return newNameWithoutIndex;
        }

        /// <summary>
        /// Replaces each character found in ContactBlockedChars with an underscore, keeping the
        /// length the same, so a generated name can pass NameRule's blocked-character check.
        /// </summary>
        private string SanitizeName(string name)
        {
            var sb = new StringBuilder(name);

            var blockedchars = AFConstants.ContactBlockedChars;

            for (int i = 0; i < sb.Length; i++)
            {
                if (blockedchars.Contains(sb[i]))
                {
                    sb[i] = '_';
                }
            }

            return sb.ToString();
        }
    }
}
