namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// ViewModel representing an AF Reference Element
    /// </summary>
    class ReferenceElementViewModel : ITriggerTokenViewModel
    {
        /// <summary>
        /// Construct a ViewModel from a reference element criterion in an Event Frame search trigger
        /// The reference element criterion has the path value at the end of its name, e.g., "ReferenceElement|Template"
        /// </summary>
        /// <param name="refName">The display name of the criterion</param>
        /// <param name="refOperator">The display operator of the criterion</param>
        /// <param name="refValue">The display value of the criterion</param>
        public ReferenceElementViewModel(string refName, string refOperator, string refValue)
        {
            DisplayName = refName;
            Operator = refOperator;
            Value = refValue;
        }

        /// <summary>
        /// The display display name of the criterion
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// The display value of the criterion
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// The display operator of the criterion
        /// </summary>
        public string Operator { get; private set; }

        /// <summary>
        /// Specifies whether this ViewModel is valid, i.e. it correctly displays a token 
        /// criteria supported by PISE 
        /// </summary>
        public bool IsValid
        {
            get
            {
                // This view model always reports itself as valid.
                return true;
            }
        }
    }
}
