using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// View model for a collection of EventFrame attribute criteria
    /// </summary>
    public class EventFrameSearchModeCriteriaViewModel: AttributesCriteriaViewModelBase
    {
        private string _eventFrameName;
        private string _selectedCategory;
        private bool _isEventFrameNameVisible;
        private bool _isCategoryVisible;
        private string _tokenCategoryName;

        /// <summary>
        /// Construct an instance of Event Frame Search Mode Criteria
        /// </summary>
        public EventFrameSearchModeCriteriaViewModel()
        {
            // Validation passes only when the selected template's name matches the name stored in
            // the token. A null selection fails unless the token name is null too.
            AddValidationRule(nameof(SelectedEventFrameTemplate), () =>
            {
                ValidationResultAndError result = new ValidationResultAndError
                {
                    IsValid = true,
                    Error = string.Empty
                };
                if (SelectedEventFrameTemplate?.Name != TokenEventFrameTemplateName)
                {                    
                    result.IsValid = false;
                    result.Error = string.Format(LocalizedResources.E_SelectedEventFrameTemplateDoesNotExist, TokenEventFrameTemplateName);
                    // The token name is returned as the value so the view can show what the token
                    // expected.
                    result.Value = TokenEventFrameTemplateName;                    
                }
                return result;
            });
            // A category is valid only when it equals the token category. The setter below keeps
            // the two equal.
            AddValidationRule(nameof(SelectedCategory), () =>
            {
                ValidationResultAndError result = new ValidationResultAndError
                {
                    IsValid = true,
                    Error = string.Empty
                };
                if (SelectedCategory != TokenCategoryName)
                {
                    result.IsValid = false;
                    result.Error = string.Format(LocalizedResources.E_SelectedCategoryDoesNotExist, TokenCategoryName);
                    result.Value = TokenCategoryName;
                }
                return result;
            });
        }

        /// <summary>
        /// Available event frame templates
        /// </summary>
        public IReadOnlyList<EventFrameViewModel> EventFrameTemplates { get; set; }

        /// <summary>
        /// Event frame name
        /// </summary>
        public string EventFrameName
        {
            get
            {
                return _eventFrameName;
            }
            set
            {
                SetAndRaise(ref _eventFrameName, value, nameof(EventFrameName));
                // Any non-null name, even an empty one, shows the name row. Null hides it.
                if (value != null)
                {
                    IsEventFrameNameVisible = true;
                }
                else
                {
                    IsEventFrameNameVisible = false;
                }
            }
        }

        /// <summary>
        /// Whether the event frame name is visible
        /// </summary>
        public bool IsEventFrameNameVisible
        {
            get
            {
                return _isEventFrameNameVisible;
            }
            set
            {
                SetAndRaise(ref _isEventFrameNameVisible, value, nameof(IsEventFrameNameVisible));
            }
        }

        /// <summary>
        /// Whether the category is visible
        /// </summary>
        public bool IsCategoryVisible
        {
            get
            {
                return _isCategoryVisible;
            }
            set
            {
                SetAndRaise(ref _isCategoryVisible, value, nameof(IsCategoryVisible));
            }
        }

        /// <summary>
        /// Available Event Frame Categories
        /// </summary>
        public ObservableCollection<String> Categories { get; set; }

        /// <summary>
        /// Selected Event Frame Category
        /// </summary>
        public string SelectedCategory
        {
            get
            {
                return _selectedCategory;
            }
            set
            {
                // Both null and empty hide the category row.
                if (string.IsNullOrEmpty(value))
                {
                    IsCategoryVisible = false;
                }
                else
                {
                    IsCategoryVisible = true;
                }
                _selectedCategory = value;
                // Setting the category also overwrites the token category without raising
                // TokenCategoryName, so the category validation rule passes afterwards.
                _tokenCategoryName = _selectedCategory;
                OnPropertyChanged(nameof(SelectedCategory));
            }
        }

        /// <summary>
        /// The name of the category stored in the token
        /// </summary>
        public string TokenCategoryName
        {
            get
            {
                return _tokenCategoryName;
            }
            set
            {                
                // Visibility changes only when the value actually changes and is not empty.
                // Clearing the token never hides the row.
                if (SetAndRaise(ref _tokenCategoryName, value, nameof(TokenCategoryName)) && !string.IsNullOrEmpty(_tokenCategoryName))
                {
                    IsCategoryVisible = true; //when we set the token the UI is not shown, so we need to correct that
                }
            }
        }

        /// <summary>
        /// Command to add an event frame name
        /// </summary>
        public ICommand AddEventFrameNameCommand
        {
            get
            {
                // Every add and delete command is disabled for read-only criteria and for criteria
                // that come from a template.
                return new DelegateCommand(_ => IsEventFrameNameVisible = true, unused => !IsReadOnly && !IsFromTemplate);
            }
        }

        /// <summary>
        /// Command to delete an event frame name
        /// </summary>
        public ICommand DeleteEventFrameNameCommand
        {
            get
            {
                // Setting the name to null hides the name row through the EventFrameName setter.
                return new DelegateCommand(_ => EventFrameName = null, unused => !IsReadOnly && !IsFromTemplate);
            }
        }
        /// <summary>
        /// Command to add an event frame template name
        /// </summary>
        public ICommand AddEventFrameTemplateCommand
        {
            get
            {
                return new DelegateCommand(_ => IsEventFrameTemplateVisible = true, unused => !IsReadOnly && !IsFromTemplate);
            }
        }

        /// <summary>
        /// Command to delete an event frame templatename
        /// </summary>
        public ICommand DeleteEventFrameTemplateCommand
        {
            get
            {
                return new DelegateCommand(_ => SelectedEventFrameTemplate = null, unused => !IsReadOnly && !IsFromTemplate);
            }
        }
        /// <summary>
        /// Command to add category
        /// </summary>
        public ICommand AddCategoryCommand
        {
            get
            {
                return new DelegateCommand(_ => IsCategoryVisible = true,
                    unused => !IsReadOnly && !IsFromTemplate);
            }
        }

        /// <summary>
        /// Command to delete a category
        /// </summary>
        public ICommand DeleteCategoryCommand
        {
            get
            {
                return new DelegateCommand(_ => SelectedCategory = null, unused => !IsReadOnly && !IsFromTemplate);
            }
        }

        /// <summary>
        /// Hides the criteria that have no value.
        /// </summary>
        protected override void CheckAndResetCriteria()
        {
            //if we remove category and there is no token category name, set visibility to false
            if (string.IsNullOrEmpty(SelectedCategory) && string.IsNullOrEmpty(TokenCategoryName))
            {
                // The category stays visible while a token category name remains, so an unresolved
                // token category is still shown.
                IsCategoryVisible = false;
            }
            if (string.IsNullOrEmpty(EventFrameName))
            {
                IsEventFrameNameVisible = false;
            }
            if (SelectedEventFrameTemplate == null && string.IsNullOrEmpty(TokenEventFrameTemplateName))
            {
                IsEventFrameTemplateVisible = false;
            }
        }
    }
}
