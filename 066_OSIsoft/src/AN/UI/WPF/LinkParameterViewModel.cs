namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// One query parameter of a link: its name and its value, a literal or a placeholder. A new
    /// parameter starts with an empty literal so that its value can always be watched.
    /// </summary>
    public class LinkParameterViewModel : ViewModelBase
    {
        private string _name;
        private LinkParameterValueViewModel _value = new LinkLiteralValueViewModel(string.Empty);

        public string Name
        {
            get { return _name; }
            set { SetAndRaise(ref _name, value); }
        }

        public LinkParameterValueViewModel Value
        {
            get { return _value; }
            set { SetAndRaise(ref _value, value); }
        }
    }
}
