/*
 * Wraps one search term for a given item type: either an AF search filter token or a custom
 * ANSearchCriterion. Name, Value and ToString read the AF token when it exists and its filter is
 * not UserToken, and read the custom criterion otherwise. Changing Value replaces the wrapped term
 * with a new one that holds the new value, then raises PropertyChanged so bound views refresh. The
 * type is marked for both binary and data contract serialization.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management.Searching
{
    /// <summary>
    /// The KnownType list lets the data contract serializer accept the listed token types where an
    /// ANSearchToken is expected.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(TemplateSearchToken))]
    [KnownType(typeof(ElementNameSearchToken))]
    [KnownType(typeof(NameSearchToken))]
    [KnownType(typeof(DescriptionSearchToken))]
    [KnownType(typeof(CategorySearchToken))]
    [KnownType(typeof(RuntimeStatusSearchToken))]
    [KnownType(typeof(EnabledDisabledSearchToken))]
    [KnownType(typeof(AFSearchFilterToken))]
    internal class ANSearchToken : INotifyPropertyChanged
    {
        [DataMember]
        AFSearchFilterToken _afSearchToken;

        [DataMember]
        ANSearchCriterion _customSearchToken;

        /// <summary>
        /// Only this constructor sets Database. Database has no DataMember attribute, so the data
        /// contract serializer does not write it.
        /// </summary>
        public ANSearchToken(AFSearchFilterToken searchToken, ANSearchItemType itemType, AFDatabase database)
        {
            _afSearchToken = searchToken;
            ItemType = itemType;
            Database = database;
            IsAFSearchToken = true;
        }

        public ANSearchToken(AFSearchFilterToken searchToken, ANSearchItemType itemType)
        {
            _afSearchToken = searchToken;
            ItemType = itemType;
            IsAFSearchToken = true;
        }

        /// <summary>
        /// IsAFSearchToken keeps its default of false here, so this marks the token as a custom
        /// criterion.
        /// </summary>
        public ANSearchToken(ANSearchCriterion searchToken, ANSearchItemType itemType)
        {
            _customSearchToken = searchToken;
            ItemType = itemType;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [DataMember]
        public ANSearchItemType ItemType { get; private set; }

        public AFDatabase Database { get; set; }
        
        [DataMember]
        public bool IsAFSearchToken { get; private set; }

        public AFSearchFilterToken AFSearchToken
        {
            get { return _afSearchToken; }
        }

        public ANSearchCriterion ANSearchCriterion
        {
            get { return _customSearchToken; }
        }

        public virtual string Name
        {
            get
            {
                // If the filter is any value except UserToken, the name is that filter's enum
                // name. Otherwise the name comes from the custom criterion's SearchField.
                if (_afSearchToken != null && _afSearchToken.Filter != AFSearchFilter.UserToken)
                {
                    return _afSearchToken.Filter.ToString();
                }
                else
                {
                    return _customSearchToken.SearchField.ToString();
                }
            }
        }

        public string Value
        {
            get
            {
                if (_afSearchToken != null && _afSearchToken.Filter != AFSearchFilter.UserToken)
                {
                    return _afSearchToken.Value;
                }
                else
                {
                    return _customSearchToken.SearchCriterion;
                }
            }
            set
            {
                if (_afSearchToken != null && _afSearchToken.Filter != AFSearchFilter.UserToken)
                {
                    if (_afSearchToken.Value != value)
                    {
                        // The token is rebuilt with the same filter and operator. Setting an
                        // unchanged value raises no notification.
                        _afSearchToken = new AFSearchFilterToken(_afSearchToken.Filter, value, _afSearchToken.Operator);
                        OnPropertyChanged("Value");
                    }
                }
                else if (_customSearchToken.SearchCriterion != value)
                {
                    // The criterion is rebuilt with the same SearchField, and only the text
                    // changes.
                    _customSearchToken = new ANSearchCriterion(_customSearchToken.SearchField, value);
                    OnPropertyChanged("Value");
                }
            }
        }

        public override string ToString()
        {
            if (_afSearchToken != null && _afSearchToken.Filter != AFSearchFilter.UserToken)
            {
                // For example, a token named N with the value abc gives N:"abc".
                return this.Name + ":" + string.Format("\"{0}\"", _afSearchToken.Value);
            }
            else
            {
                return this.Name + ":" + string.Format("\"{0}\"", _customSearchToken.SearchCriterion);
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
