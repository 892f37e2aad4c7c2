namespace OSIsoft.AN.UI.WPF
{
    using OSIsoft.PINotifications.Formatting;
    using OSIsoft.PINotifications.Formatting.UI;
    using System;
   
    /// <summary>
    /// ViewModel for FormattedContent content
    /// </summary>
    public class LinkContentValueViewModel : LinkParameterValueViewModel
    {
        /// <summary>
        /// Held as given, so a null info is returned unchanged by GetEvaluationInfo.
        /// </summary>
        readonly ContentEvaluationInfo _evalInfo;
        private string _displayName;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="evalInfo"></param>
        public LinkContentValueViewModel(ContentEvaluationInfo evalInfo)
        {
            this._evalInfo = evalInfo;
        }

        /// <summary>
        /// DisplayName for Content evaluation
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                // SetAndRaise takes the property name as a literal, so renaming DisplayName also
                // needs this string changed or bindings stop updating.
                SetAndRaise(ref _displayName, value, "DisplayName");
            }
        }

        /// <summary>
        /// Type for this <see cref="LinkParameterValueViewModel"/>.
        /// Content, DigitalState and others.
        /// </summary>
        public override LinkContentValueType ValueType
        {
            get
            {
                // Fixed for this class whatever the evaluation info holds, so callers can switch
                // on the type without inspecting the info.
                return LinkContentValueType.Content;
            }
        }

        /// <summary>
        /// Return Content formatting information.
        /// </summary>
        /// <returns></returns>
        public override ContentEvaluationInfo GetEvaluationInfo()
        {
            return _evalInfo;
        }
    }
}
