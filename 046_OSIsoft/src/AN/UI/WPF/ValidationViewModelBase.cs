namespace OSIsoft.AN.UI.WPF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;

    /// <summary>
    /// A base view model that provides validation logic for error checking
    /// </summary>
    /// <remarks>
    /// The goal is to capture both the current erro associated with a specific property as well as the last invalid value.
    /// In this case I do not clear _propertyNameToInvalidValue when the a validation rule fails in the error property because
    /// the error property is called by a lot of methods and the outcome is not task dependent.
    /// </remarks>
    public class ValidationViewModelBase : ViewModelBase, IDataErrorInfo
    {
        // You maintain a dictionary of PropertyName and validation rule, so now you understand why should you have a string on the validation functions.
        private Dictionary<string, Func<ValidationResultAndError>> _validationRules = new Dictionary<string, Func<ValidationResultAndError>>();
        
        // Maintains the invalid value for each control
        private Dictionary<string, string> _propertyNameToInvalidValue = new Dictionary<string, string>();

        /// <summary>
        /// Gets all errors present in the view model
        /// </summary>
        virtual public string Error
        {
            get
            {
                // Each error goes on its own line; with no errors the result is an empty string.
                return string.Join("\n", this.Errors).Trim();         // <- I did it this way because I want each error to occupy its own line, you may want to do it differently
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not at least one of the ValidationResults 
        /// is Invalid and IsFatal.
        /// </summary>
        virtual public bool HasFatalError
        {
            get
            {
                // Every rule runs on each call. IsFatal defaults to true, so an invalid result
                // counts here unless its rule sets IsFatal to false.
                return ValidationResults.Any(result => !result.IsValid && result.IsFatal);
            }
        }

        /// <summary>
        /// Gets a list of any errors
        /// </summary>
        virtual public IEnumerable<string> Errors
        {
            get
            {
                // The indexer is called twice per rule here, so each rule runs twice and the
                // invalid-value record is refreshed as a side effect. Order follows dictionary
                // enumeration.
                foreach (var rule in _validationRules)
                {
                    if (!string.IsNullOrEmpty(this[rule.Key]))
                    {
                        yield return this[rule.Key];
                    }
                }
            }
        }

        /// <summary>
        /// Gets all the ValidationResults from the ValidationViewModelBase
        /// </summary>
        virtual public IEnumerable<ValidationResultAndError> ValidationResults
        {
            get
            {
                // Rules are called directly, not through the indexer, so this does not update the
                // stored invalid values.
                foreach (var rule in _validationRules)
                {
                    // Need to return the ValidationResultAndError in order to know if this is a fatal error, 
                    // this way it can be shown in the dialog if the error occurs outside of the individual control.
                    yield return rule.Value();
                }
            }
        }

        /// <summary>
        /// Gets a list of all invalid values
        /// </summary>
        virtual public IEnumerable<string> InvalidValues
        {
            get
            {
                // Holds only what the indexer last found invalid; a property not queried since it
                // became valid or invalid keeps its old entry.
                return this._propertyNameToInvalidValue.Values;     
            }
        }

        /// <summary>
        /// Gets a list of the properties that are validated
        /// </summary>
        internal List<string> ValidatedProperties
        {
            get
            {
                // Returns a copy, so changing the list does not add or remove rules.
                return _validationRules.Keys.ToList();
            }
        }

        /// <summary>
        /// Gets the error message for the property with the given name
        /// </summary>
        public string this[string columnName]      //  the string columnName will be yourproperty name you will pass in to this method
        {
            get
            {
                Func<ValidationResultAndError> rule;
                // A property with no rule is treated as valid and returns an empty string.
                if (_validationRules.TryGetValue(columnName, out rule))            //if we have a rule for the given property 
                {
                    var result = rule();
                    if (!result.IsValid)
                    {
                        _propertyNameToInvalidValue[columnName] = result.Value;     // store the value of the invalid control
                        return result.Error;
                    }
                    else
                    {
                        _propertyNameToInvalidValue.Remove(columnName);             // clear the invalid value on valid controls
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Adds a validation rule for the given property
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="validationRule">An action with validation logic to be run</param>
        public void AddValidationRule(string propertyName, Func<ValidationResultAndError> validationRule)
        {
            // One rule per property: Dictionary.Add throws ArgumentException for a name already
            // added and ArgumentNullException for null.
            _validationRules.Add(propertyName, validationRule);
        }
    }

    /// <summary>
    /// Captures the resut of a validation with IsValid, Error, and IsFatal properties.
    /// </summary>
    public class ValidationResultAndError
    {
        /// <summary>
        /// Gets or sets a value indicating whether the validated item is in a valid state.
        /// </summary>
        public bool IsValid { get; set; } = true;

        /// <summary>
        /// Gets or sets the error associated with the IsValid flag being false.
        /// </summary>
        public string Error { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the value that causes the error
        /// </summary>
        public string Value { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether the error is fatal and should not allow processing
        /// </summary>
        public bool IsFatal { get; set; } = true;
    }

}
