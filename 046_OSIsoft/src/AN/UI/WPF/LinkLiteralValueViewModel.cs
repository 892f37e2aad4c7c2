using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.UI;
using System.Windows.Automation;
using System.Windows.Automation.Peers;

// <summary>
// Disable warnings:
// 1573 Parameter 'area' has no matching parameter tag
// 1591 Missing XML comment for publicly visible type or member
// </summary>
#pragma warning disable 1573, 1591

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Parameter value that the user types as plain text. GetEvaluationInfo carries the text in
    /// Name, and ValueType marks it as a literal.
    /// </summary>
    public class LinkLiteralValueViewModel : LinkParameterValueViewModel
    {
        /// <summary>
        /// PSE inline content value
        /// </summary>
        private string _value;

        public LinkLiteralValueViewModel(string value)
        {
            this._value = value;
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                this.SetAndRaise(ref _value, value, nameof(Value));
            }
        }

        public override LinkContentValueType ValueType
        {
            get { return LinkContentValueType.Value; }
        }

        /// <summary>
        /// Each call returns a new info object with only Name set.
        /// </summary>
        public override ContentEvaluationInfo GetEvaluationInfo()
        {
            return new ContentEvaluationInfo() 
            { 
                Name = Value
            };
        }
    }
}
