namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// The error codes of the Natural time rule. ErrorToLocalizedString reads each code's text from the
    /// resources under the member's name.
    /// </summary>
    public enum NaturalError
    {
        /// <summary>
        /// None of the configured triggering inputs resolves to a valid input of the analysis.
        /// </summary>
        InputsNullOrNotFound = 1,

        /// <summary>
        /// The rule triggers on any input, and the analysis has no input that can trigger it.
        /// </summary>
        TriggerInputsEmpty = 2,

        /// <summary>
        /// No input can trigger the analysis, and some do not support the data pipe.
        /// </summary>
        InputNotDataPipe = 3,

        /// <summary>
        /// A triggering input cannot be used: it is an output of the analysis or does not support the data pipe.
        /// </summary>
        UsedAsInputNotDataPipe = 4
    }
}
