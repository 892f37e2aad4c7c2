using OSIsoft.AF.Search;
using OSIsoft.AF.UI;
using System;
using System.Collections.Generic;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Summary of SearchTokenViewModel a ViewModel used to represent search criteria tokens.
    /// </summary>
    public class SearchTokenViewModel : IComparable<SearchTokenViewModel>, ITriggerTokenViewModel
    {
        private AFSearchFilterToken _token;
        private bool _isOnTemplate;
        /// <summary>
        /// The position in this list sets the display order used by CompareTo.
        /// </summary>
        private List<AFSearchFilter> _orderedSupportedFilters = new List<AFSearchFilter> { AFSearchFilter.Name, 
                                                                                   AFSearchFilter.Template,
                                                                                   AFSearchFilter.Category,
                                                                                   AFSearchFilter.Analysis,
                                                                                   AFSearchFilter.PlugIn }; //should not show anything else than this 5 criteria
        /// <summary>
        /// Constructs a new search token view model from a search filter token and sets isOnTemplate
        /// </summary>
        /// <param name="token">The search token used to represent a single search criteria</param>
        /// <param name="isOnTemplate">A boolean to declare if the token is in an AnalysisTemplate or if it is in an analysis.</param>
        public SearchTokenViewModel(AFSearchFilterToken token, bool isOnTemplate = false)
        {
            _token = token;
            _isOnTemplate = isOnTemplate;
            IsValid = true;
        }

        /// <summary>
        /// Display name for the search filter
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Value tokens show their attribute path without leading '|' characters. A null or
                // empty path is returned unchanged.
                switch ((object)_token)
                {
                    case AFSearchValueToken valueToken:
                        if (!string.IsNullOrEmpty(valueToken.Path))
                        {
                            return valueToken.Path.TrimStart(new char[] { '|' });
                        }
                        else
                        {
                            return valueToken.Path;
                        }

                    default:
                        switch (_token.Filter)
                        {
                            case AFSearchFilter.Name:
                            case AFSearchFilter.Template:
                            case AFSearchFilter.Category:
                            case AFSearchFilter.PlugIn:
                                return AFHelper.GetEnumTypeString(_token.Filter);
                            case AFSearchFilter.Analysis:
                                return (_isOnTemplate) ? LocalizedResources.N_AnalysisTemplate : LocalizedResources.N_Analysis;
                            default:
                                throw new NotSupportedException();
                        }
                }
            }
        }

        /// <summary>
        /// The value of the search filter
        /// </summary>
        public string Value
        {
            get
            {                
                return _token.Value;
            }
        }

        /// <summary>
        /// The operator used in the search filter
        /// </summary>
        public string Operator
        {
            get
            {
                // Only equality and inequality are shown; any other operator makes Operator and
                // DisplayString throw.
                switch (_token.Operator)
                {
                    case AFSearchOperator.Equal:
                        return "=";
                    case AFSearchOperator.NotEqual:
                        return "<>";
                    default:
                        throw new NotSupportedException();
                }
                
            }
        }

        /// <summary>
        /// The display string of the search filter.  This in most cases is composed of the Display Name Operator and Value seperated by space.
        /// </summary>
        public string DisplayString
        {
            get
            {
                return string.Join(" ", new[] { DisplayName, Operator, Value });
            }
        }

        /// <summary>
        /// The search token used to construct this object.
        /// </summary>
        public AFSearchFilterToken Token
        {
            get
            {
                return _token;
            }
        }

        /// <summary>
        /// Specifies whether this ViewModel is valid, i.e. it correctly displays a token 
        /// criteria supported by PISE 
        /// </summary>
        public bool IsValid {get; set;}

        /// <remarks>
        /// Implements compare method
        /// </remarks>
        public int CompareTo(SearchTokenViewModel other)
        {
            // Tokens with the same filter compare equal, so their relative order comes only from
            // the sort.
            if (_token.Filter == other.Token.Filter)
            {
                return 0;
            }

            // When the other token's filter is not in the supported list, this token sorts first,
            // unless its own filter is not in the list either: then the two compare equal.
            if (!_orderedSupportedFilters.Contains(other.Token.Filter))
            {
                return _orderedSupportedFilters.Contains(_token.Filter) ? -1 : 0;
            }

            // A filter missing from the list has index -1; a token with an unsupported filter
            // sorts after every supported one.
            if (_orderedSupportedFilters.IndexOf(_token.Filter) < 0 || _orderedSupportedFilters.IndexOf(other.Token.Filter) <= _orderedSupportedFilters.IndexOf(_token.Filter))
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Print out the string display of the token.
        /// </summary>
        /// <returns>The string display of the token</returns>
        public override string ToString()
        {
            return Token.ToString();
        }
    }
}
