using OSIsoft.PINotifications.UI;
using OSIsoft.PINotifications.UI.Library;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// The base class for specifying triggering and matching criteria based on attributes.
    /// This is available as a base class for other classes, namely the matching ViewModels.
    /// </summary>
    public abstract class AttributesCriteriaViewModelBase : ValidationViewModelBase
    {
        private EventFrameViewModel _selectedEventFrameTemplate = null;
        private ObservableCollection<AttributeListViewModel> _attributeListViewModels = new ObservableCollection<AttributeListViewModel>();
        private IList<AttributeViewModel> _attributes = new List<AttributeViewModel>();
        private List<AttributeCriterion> _attributeSearchValues = new List<AttributeCriterion>();
        private bool _isReadOnly = false;
        private bool _isFromTemplate = false;
        private bool _isEventFrameTemplateVisible = false;
        private string _tokenEventFrameTemplateName = null;
        private ICollection<string> _propertyNameListIgnoringAttributeSearchValuesUpdate = new HashSet<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributesCriteriaViewModelBase"/> class.
        /// </summary>
        public AttributesCriteriaViewModelBase()
        {
            AttributeListViewModels.CollectionChanged += AttributeListViewModels_CollectionChanged;
            PropertyChanged += AttributesCriteriaViewModelBase_PropertyChanged;
            // Changes to AttributeSearchValues itself are ignored, since
            // UpdateAttributeSearchValues raises that name and would otherwise start another
            // rebuild.
            AddToListIgnoringAttributeSearchValuesUpdate(nameof(AttributeSearchValues));
            AddToListIgnoringAttributeSearchValuesUpdate("IsAnalysesDropDownOpen");
        }

        /// <summary>
        /// Gets or sets the current PI System Explorer context.
        /// </summary>
        public IPISystemExplorerContext PSEContext { get; set; }

        /// <summary>
        /// Gets the command to add a single row of attributes.
        /// </summary>
        public ICommand AddAttributeViewModelCommand
        {
            get
            {
                return new DelegateCommand(
                    _ => AddNewAttributeListItem(),
                    (unused) => !IsReadOnly && !IsFromTemplate);
            }
        }

        /// <summary>
        /// Gets the DeleteAttributeVM command.
        /// </summary>
        public ICommand DeleteAttributeViewModelCommand
        {
            get
            {
                return new DelegateCommand<AttributeListViewModel>(
                    (attributeListViewModelToRemove) =>
                    {
                        AttributeListViewModels.Remove(attributeListViewModelToRemove);
                        UpdateAttributeSearchValues();
                    },
                    (unused) => !IsReadOnly && !IsFromTemplate);
            }
        }

        /// <summary>
        /// Gets an observable list of AttributeListViewModels that are currently being used.
        /// If a user clicks add, this collection adds an element.
        /// If the user removes a row, this collection removes the element.
        /// </summary>
        public ObservableCollection<AttributeListViewModel> AttributeListViewModels
        {
            get { return _attributeListViewModels; }
            private set { SetAndRaise(ref _attributeListViewModels, value); }
        }

        /// <summary>
        /// Gets or sets list of attributes from an EFT or OKT.
        /// </summary>
        public IList<AttributeViewModel> Attributes
        {
            get { return _attributes; }
            set { SetAndRaise(ref _attributes, value); }
        }

        /// <summary>
        /// Gets or sets the calculated attribute search value from the AttributeListViewModels.
        /// This should be used to create an AFSearchCriteria, if applicable.
        /// </summary>
        public List<AttributeCriterion> AttributeSearchValues
        {
            get { return _attributeSearchValues; }
            set
            {
                // The rows are rebuilt only when a new non-empty list is assigned. An empty or
                // null list leaves the current rows as they are.
                if (SetAndRaise(ref _attributeSearchValues, value) && _attributeSearchValues != null && _attributeSearchValues.Count > 0)
                {
                    AttributeListViewModels.Clear();
                    foreach (var attributeCriterion in _attributeSearchValues)
                    {
                        // A criterion whose name matches no known attribute still gets a row,
                        // holding the name as a token, so the row fails validation and shows up as
                        // an invalid value.
                        var attributeViewModel = Attributes.FirstOrDefault(avm => avm.Name == attributeCriterion.AttributeName);
                        var newAttributeListItem = attributeViewModel != null ?
                            AddNewAttributeListItem(attributeViewModel, attributeCriterion.Operator, attributeCriterion.Value)
                            : AddNewInvalidAttributeListItem(attributeCriterion.AttributeName, attributeCriterion.Operator, attributeCriterion.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets a compiled error string to indicate errors with referenced objects.
        /// </summary>
        public override string Error
        {
            get
            {
                // InvalidValues is enumerated here and again below, so each read recomputes the
                // union over all rows.
                int invalidValuesCount = InvalidValues.Count();
                if (invalidValuesCount == 1)
                {
                    return string.Format(LocalizedResources.E_SingleReferencedObjectDeletedReconfigureCriteria, InvalidValues.FirstOrDefault());
                }
                else if (invalidValuesCount > 1)
                {
                    return string.Format(LocalizedResources.E_MultipleReferencedObjectsDeletedReconfigureCriteria, string.Join(", ", InvalidValues));
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets a combined collection of errors from all events subscription criteria.
        /// </summary>
        public override IEnumerable<string> Errors
        {
            get { return base.Errors.Union(AttributeListViewModels.SelectMany(a => a.Errors)); }
        }

        /// <summary>
        /// Gets a combined collection of invalid values from all events subscription criteria.
        /// </summary>
        public override IEnumerable<string> InvalidValues
        {
            get { return base.InvalidValues.Union(AttributeListViewModels.SelectMany(a => a.InvalidValues)); }
        }

        /// <summary>
        /// Gets a value indicating whether the ViewModel is in ReadOnly mode.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { SetAndRaise(ref _isReadOnly, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the matching object was copied from a template.
        /// </summary>
        public bool IsFromTemplate
        {
            get { return _isFromTemplate; }
            set { SetAndRaise(ref _isFromTemplate, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the ViewModle is a representation of a template.
        /// </summary>
        public bool IsTemplate { get; set; } = false;

        /// <summary>
        /// Gets or sets the selected <see cref="EventFrameViewModel"/>. This could be empty if a user doesn't specify a template.
        /// </summary>
        public EventFrameViewModel SelectedEventFrameTemplate
        {
            get
            {
                return _selectedEventFrameTemplate;
            }

            set
            {
                // A template with no name counts as no template.
                if (value != null && !string.IsNullOrEmpty(value.Name))
                {
                    _selectedEventFrameTemplate = value;
                }
                else
                {
                    _selectedEventFrameTemplate = null;
                }

                // Changing the template drops all rows and criteria, and the token name follows
                // the selection, which is null when cleared.
                _tokenEventFrameTemplateName = _selectedEventFrameTemplate?.Name;
                AttributeListViewModels.Clear();
                // Clear works on the list in place, so no change of AttributeSearchValues is
                // raised from here.
                AttributeSearchValues?.Clear();
                if (_selectedEventFrameTemplate != null)
                {
                    // Attributes is only replaced when a template is set, so clearing the template
                    // keeps the previous attribute list.
                    Attributes = _selectedEventFrameTemplate?.Attributes;
                    IsEventFrameTemplateVisible = true;
                }
                else
                {
                    IsEventFrameTemplateVisible = false;
                }

                OnPropertyChanged(nameof(SelectedEventFrameTemplate));
            }
        }

        /// <summary>
        /// Gets or sets the event frame template name when the event frame template is not found.
        /// </summary>
        public string TokenEventFrameTemplateName
        {
            get
            {
                return _tokenEventFrameTemplateName;
            }

            set
            {
                // A non-empty token name shows the template area even without a resolved template;
                // clearing the token does not hide it.
                if (SetAndRaise(ref _tokenEventFrameTemplateName, value) && !string.IsNullOrEmpty(_tokenEventFrameTemplateName))
                {
                    IsEventFrameTemplateVisible = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the EventFrameTemplate is visible in the UI.
        /// </summary>
        public bool IsEventFrameTemplateVisible
        {
            get { return _isEventFrameTemplateVisible; }
            set { SetAndRaise(ref _isEventFrameTemplateVisible, value); }
        }

        /// <summary>
        /// Checks and resets the criteria if view models are empty.
        /// </summary>
        public void CheckAndResetTriggerCriteria()
        {
            CheckAndResetAttributeList();
            CheckAndResetCriteria();
        }

        /// <summary>
        /// Checks if any attribute list has a selected attribute key.
        /// </summary>
        internal bool DoesAnyAttributeListHaveSelectedKey()
        {
            bool attributeListsAreValid = false;
            if (AttributeListViewModels != null)
            {
                // A row with only a token set still counts, so rows loaded for missing attributes
                // survive the reset.
                attributeListsAreValid = AttributeListViewModels.Where(a => a.SelectedAttributeKey != null || !string.IsNullOrEmpty(a.TokenAttributeKey)).Any();
            }

            return attributeListsAreValid;
        }

        /// <summary>
        /// Rebuilds the search values from the valid attribute lists.
        /// </summary>
        internal void UpdateAttributeSearchValues()
        {
            // The backing list is refilled in place, so anyone holding it sees the change. Rows
            // missing an attribute or a value are skipped.
            _attributeSearchValues?.Clear();
            _attributeSearchValues = _attributeSearchValues ?? new List<AttributeCriterion>();
            foreach (var item in AttributeListViewModels)
            {
                if (item.IsValidAttributeCriterion)
                {
                    _attributeSearchValues.Add(item.ToAttributeCriterion());
                }
            }

            OnPropertyChanged(nameof(AttributeSearchValues));
        }

        /// <summary>
        /// Checks additional details of the criteria in the derived classes.
        /// </summary>
        protected virtual void CheckAndResetCriteria()
        {
        }


        /// <summary>
        /// Add to list of <see cref="PropertyChangedEventArgs"/> names to ignore re-evaluating AttributeSearchValues.
        /// </summary>
        /// <param name="propertyName">name of property to ignore</param>
        protected void AddToListIgnoringAttributeSearchValuesUpdate(string propertyName)
        {
            _propertyNameListIgnoringAttributeSearchValuesUpdate.Add(propertyName);
        }

        /// <summary>
        /// Checks whether AttributeSearchValues needs to be updated based on the given input.
        /// </summary>
        /// <param name="input">Input to check.</param>
        /// <returns>Whether or not AttributeSearchValues can be updated.</returns>
        private bool CanAttributeSearchValuesBeUpdated(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            // check whether the property name is on the ignore list
            return _propertyNameListIgnoringAttributeSearchValuesUpdate.FirstOrDefault(item => item == input) == null;
        }

        private void CheckAndResetAttributeList()
        {
            if (!DoesAnyAttributeListHaveSelectedKey())
            {
                AttributeListViewModels.Clear();
            }
        }

        private AttributeListViewModel AddNewAttributeListItem()
        {
            return AddNewAttributeListItem(null, AF.Search.AFSearchOperator.Equal, string.Empty);
        }

        private AttributeListViewModel AddNewAttributeListItem(AttributeViewModel attributeVm, AF.Search.AFSearchOperator op, string value)
        {
            // Each row gets the current Attributes list, so rows added before a template change
            // keep the older list.
            var attributeListVM = new AttributeListViewModel(Attributes);
            attributeListVM.SelectedAttributeKey = attributeVm;
            // The operator must be one of the row's Operations; anything else leaves the operator
            // null, which the criterion treats as Equal.
            attributeListVM.SelectedAttributeOperator = attributeListVM.Operations.FirstOrDefault(a => (AF.Search.AFSearchOperator)a.ListObject == op);
            attributeListVM.SelectedAttributeValue = value;

            AttributeListViewModels.Add(attributeListVM);
            return attributeListVM;
        }

        private AttributeListViewModel AddNewInvalidAttributeListItem(string attributeName, AF.Search.AFSearchOperator op, string value)
        {
            var attributeListVM = new AttributeListViewModel(Attributes);
            attributeListVM.TokenAttributeKey = attributeName;
            attributeListVM.SelectedAttributeOperator = attributeListVM.Operations.FirstOrDefault(a => (AF.Search.AFSearchOperator)a.ListObject == op);
            attributeListVM.SelectedAttributeValue = value;

            AttributeListViewModels.Add(attributeListVM);
            return attributeListVM;
        }

        private void AttributeListViewModelsItemChanged(object sender, PropertyChangedEventArgs e)
        {
            // If anything in the ALVMs changes, we need to resubmit validation
            OnPropertyChanged(nameof(AttributeListViewModels));
        }

        private void AttributeListViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Set up listening to review triggers
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                foreach (AttributeListViewModel item in e.NewItems)
                {
                    // Rows are hooked when added and unhooked when removed. Clear raises a reset
                    // with no old items, so cleared rows stay hooked.
                    item.PropertyChanged += AttributeListViewModelsItemChanged;
                }
            }

            if (e.OldItems != null && e.OldItems.Count > 0)
            {
                foreach (AttributeListViewModel item in e.OldItems)
                {
                    item.PropertyChanged -= AttributeListViewModelsItemChanged;
                }
            }
        }

        private void AttributesCriteriaViewModelBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Avoid wasted updates and unnecessary validations by updating AttributeSearchValues only
            // when something changes in the AttributeListViewModels.
            if (CanAttributeSearchValuesBeUpdated(e.PropertyName))
            {
                UpdateAttributeSearchValues();
            }
        }
    }
}
