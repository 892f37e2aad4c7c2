using OSIsoft.AF.Search;
using OSIsoft.PINotifications.UI.Library;
using System;
using System.Collections.Generic;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// View Model for the AttributeListView.
    /// This represents one row in the list of attribute name/value pairs.
    /// </summary>
    public class AttributeListViewModel : ValidationViewModelBase
    {
        private IList<AttributeViewModel> _attributes;
        private string _selectedAttributeValue = null;
        private EnumerationItem _selectedAttributeOperator = null;
        private AttributeViewModel _selectedAttributeKey = null;
        private string _tokenAttributeKey = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeListViewModel"/> class.
        /// </summary>
        public AttributeListViewModel(IList<AttributeViewModel> attributes)
        {
            Operations = new List<EnumerationItem>()
            {
                new EnumerationItem(LocalizedResources.N_Equal, AFSearchOperator.Equal),
                new EnumerationItem(LocalizedResources.N_NotEqual, AFSearchOperator.NotEqual),
            };

            AttributeTemplates = attributes;

            AddValidationRule("SelectedAttributeKey", () =>
            {
                var validationResult = new ValidationResultAndError();

                // The row is invalid whenever the picked attribute's name differs from the token.
                // This covers a criterion loaded with a name that matches no attribute, where the
                // key is null and only the token is set.
                if (SelectedAttributeKey?.Name != TokenAttributeKey)
                {
                    validationResult.IsValid = false;
                    validationResult.Error = string.Format(LocalizedResources.E_SelectedAttributeDoesNotExist, TokenAttributeKey);
                    // The token is reported as the invalid value so the parent can name the
                    // missing attribute in its error text.
                    validationResult.Value = TokenAttributeKey;
                }

                return validationResult;
            });
        }

        /// <summary>
        /// Gets or sets the list of attributes.
        /// </summary>
        public IList<AttributeViewModel> AttributeTemplates
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        /// <summary>
        /// Gets the list of search operators.
        /// </summary>
        public List<EnumerationItem> Operations { get; set; }

        /// <summary>
        /// Gets or sets the value for the selected attribute.
        /// </summary>
        public string SelectedAttributeValue
        {
            get { return _selectedAttributeValue; }
            set { SetAndRaise(ref _selectedAttributeValue, value); }
        }

        /// <summary>
        /// Gets or sets the value for the selected operator.
        /// </summary>
        public EnumerationItem SelectedAttributeOperator
        {
            get { return _selectedAttributeOperator; }
            set { SetAndRaise(ref _selectedAttributeOperator, value); }
        }

        /// <summary>
        /// Gets or sets the value for the selected attribute key.
        /// </summary>
        public AttributeViewModel SelectedAttributeKey
        {
            get { return _selectedAttributeKey; }
            set
            {
                SetAndRaise(ref _selectedAttributeKey, value);
                // Picking a key always overwrites the token, and clearing the key clears the
                // token, so the two only differ when the token was set directly.
                TokenAttributeKey = _selectedAttributeKey?.Name;
            }
        }

        /// <summary>
        /// Stores the attribute key temporarily when it is not present in the event frame template.
        /// </summary>
        public string TokenAttributeKey
        {
            get { return _tokenAttributeKey; }
            set { SetAndRaise(ref _tokenAttributeKey, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the Attribute List is valid.
        /// In order for the attribute list to be valid, there must be at least an already selected value or token.
        /// </summary>
        public bool IsValidAttributeCriterion
        {
            // A row counts only when it has an attribute, picked or as a token, and a non-empty
            // value. The operator is not checked because it defaults to Equal.
            get { return (SelectedAttributeKey != null || !string.IsNullOrEmpty(TokenAttributeKey)) && !string.IsNullOrEmpty(SelectedAttributeValue); }
        }

        /// <summary>
        /// Returns an attribute criterion representing the user's previous selections.
        /// </summary>
        public AttributeCriterion ToAttributeCriterion()
        {
            return new AttributeCriterion()
            {
                AttributePath = "|" +
                    ((SelectedAttributeKey == null && !string.IsNullOrEmpty(TokenAttributeKey)) ? TokenAttributeKey : SelectedAttributeKey?.Name),
                Operator = SelectedAttributeOperator != null ? (AFSearchOperator)SelectedAttributeOperator.ListObject : AFSearchOperator.Equal,
                Value = SelectedAttributeValue,
                IsAttributeValid = SelectedAttributeKey?.Name == TokenAttributeKey
            };
        }
    }
}
