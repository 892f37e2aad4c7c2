/*
 * View model for the dialog that names a new file attribute or attribute template.
 * IsTemplateContext picks one of two singleton resource sets, which supply the title, the
 * explanatory text, the validation messages and the AF identity used for name validation. The
 * IDataErrorInfo indexer validates AttributeName, and IsValid, which gates CreateCommand, is true
 * only when that check reports no error. The create and cancel commands only raise events, and
 * FormatFileHelper closes the window in response.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using OSIsoft.AF;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public sealed class NameAttributeViewModel : IDataErrorInfo, INotifyPropertyChanged
    {
        #region Resource Contexts
        /// <summary>
        /// Supplies per-mode text and the AF identity, so the rest of the view model behaves the
        /// same for attributes and attribute templates.
        /// </summary>
        private interface IResourceContext
        {
            string NameCannotBeEmpty { get; }
            string NameAlreadyExists { get; }
            string AttributeCreationText { get; }
            string Title { get; }
            AFIdentity AttributeIdentity { get; }
        }

        private class TemplateResourceContext : IResourceContext
        {
            /// <summary>
            /// Stateless singleton; the private constructor leaves Instance as the only object of
            /// this type.
            /// </summary>
            public static TemplateResourceContext Instance { get; } = new TemplateResourceContext();
            private TemplateResourceContext() { }
            public string NameCannotBeEmpty
            {
                get { return Resources.N_AttributeTemplateNameCannotBeEmpty; }
            }

            public string NameAlreadyExists
            {
                get { return Resources.N_AttributeTemplateAlreadyExists; }
            }

            public string AttributeCreationText
            {
                get { return Resources.N_FileAttributeTemplateWillBeCreated; }
            }

            public string Title
            {
                get { return Resources.N_AttributeTemplateProperties; }
            }

            public AFIdentity AttributeIdentity
            {
                get { return AFIdentity.AttributeTemplate; }
            }
        }

        private class ElementResourceContext : IResourceContext
        {
            public static ElementResourceContext Instance { get; } = new ElementResourceContext();
            private ElementResourceContext() { }

            public string NameCannotBeEmpty
            {
                get { return Resources.N_AttributeNameCannotBeEmpty; }
            }

            public string NameAlreadyExists
            {
                get { return Resources.N_AttributeAlreadyExists; }
            }

            public string AttributeCreationText
            {
                get { return Resources.N_FileAttributeWillBeCreated; }
            }

            public string Title
            {
                get { return Resources.N_AttributeProperties; }
            }

            public AFIdentity AttributeIdentity
            {
                get { return AFIdentity.Attribute; }
            }
        }
        #endregion

        private string _attributeName;
        private string _description;
        private IResourceContext _resourceContext;

        public NameAttributeViewModel()
        {
            ExistingNames = new ObservableCollection<string>();
            // Create is allowed only while IsValid holds. Both commands only raise their event and
            // leave closing the window to the subscriber.
            CreateCommand = new DelegateCommand(_ => CreateRequested?.Invoke(this, EventArgs.Empty), _ => IsValid);
            CancelCommand = new DelegateCommand(_ => CancelRequested?.Invoke(this, EventArgs.Empty));
            // Sets _resourceContext before any binding reads Title, AttributeCreationText or a
            // validation message; without it those getters would dereference null.
            IsTemplateContext = false;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler CreateRequested;
        public event EventHandler CancelRequested;
        public bool IsTemplateContext
        {
            // The mode comes from which singleton is held rather than from a stored flag.
            get { return _resourceContext is TemplateResourceContext; }
            set{
                if (value)
                {
                    _resourceContext = TemplateResourceContext.Instance;
                }
                else
                {
                    _resourceContext = ElementResourceContext.Instance;
                }
                // A null property name signals that every property changed, so bindings re-read
                // the title, the text and the validation result in the new wording.
                OnPropertyChanged(null);
            }
        }
        public ObservableCollection<string> ExistingNames { get; set; }
        public ICommand CreateCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public string AttributeName
        {
            get{ return _attributeName; }
            set{
                // IsValid depends on AttributeName, so it is announced only when the name actually
                // changes.
                if (SetAndRaise(ref _attributeName, value))
                {
                    OnPropertyChanged("IsValid");
                }
            }
        }
        public string Description
        {
            get { return _description; }
            set { SetAndRaise(ref _description, value); }
        }
        public string FilePath { get; set; }
        public bool IsValid
        {
            // True exactly when the AttributeName validation in the indexer returns an empty
            // string.
            get { return string.IsNullOrEmpty(this["AttributeName"]); }
        }
        public string Title
        {
            get { return _resourceContext.Title; }
        }

        public string AttributeCreationText
        {
            get { return _resourceContext.AttributeCreationText; }
        }

        string IDataErrorInfo.Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Validation returns the first failure, in order: a blank or whitespace name, then a
        /// duplicate, then the AF naming rules. Other column names, including Description, never
        /// report an error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "AttributeName")
                {
                    if (string.IsNullOrWhiteSpace(AttributeName))
                    {
                        return _resourceContext.NameCannotBeEmpty;
                    }

                    var trimmedName = AttributeName.Trim();
                    // The trimmed name is compared case-insensitively under current-culture rules,
                    // so "  Report.pdf " clashes with an existing "report.PDF".
                    if (ExistingNames.Contains(trimmedName, StringComparer.CurrentCultureIgnoreCase))
                    {
                        return _resourceContext.NameAlreadyExists;
                    }

                    string error;
                    // AF's own naming rules for an attribute or an attribute template decide the
                    // remaining cases, and their message is returned unchanged.
                    if (!AFObject.ValidateName(_resourceContext.AttributeIdentity, trimmedName, out error))
                    {
                        return error;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Assigns and raises PropertyChanged only when the default equality comparer sees a
        /// different value, and returns whether anything changed. CallerMemberName supplies the
        /// calling property's name, such as "AttributeName".
        /// </summary>
        private bool SetAndRaise<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                OnPropertyChanged(propertyName);
                return true;
            }
            return false;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
