/*
 * Collects AF search filter tokens through chained calls, each appending one filter and value pair
 * in call order. The tokens come out either as a copied list or as one query string built by the
 * AF SDK from the same list. Null text arguments become empty values, and a null analysis throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Search;

namespace OSIsoft.AN
{
    /// <summary>
    /// Builds the filter tokens of an AF search one by one, as a token list or as the query
    /// string the searches take.
    /// </summary>
    internal sealed class AFSearchTokenBuilder
    {
        /// <summary>
        /// Tokens in the order they were added; none are ever removed, so every call adds to what
        /// both outputs return.
        /// </summary>
        private readonly List<AFSearchFilterToken> _tokens = new List<AFSearchFilterToken>();

        /// <summary>
        /// Private, so instances come only from Create and start with an empty token list.
        /// </summary>
        private AFSearchTokenBuilder()
        {
        }

        public static AFSearchTokenBuilder Create()
        {
            return new AFSearchTokenBuilder();
        }

        public AFSearchTokenBuilder AddNameToken(string name)
        {
            // A null name becomes an empty value, so every token carries a non-null string.
            return Add(AFSearchFilter.Name, name ?? string.Empty);
        }

        public AFSearchTokenBuilder AddAnalysisToken(AFAnalysis analysis)
        {
            if (analysis == null)
            {
                throw new ArgumentNullException(nameof(analysis));
            }
            // The analysis is matched by its ID, not by its name.
            return Add(AFSearchFilter.Analysis, analysis.ID.ToString());
        }

        /// <summary>
        /// Analyses made from the template (by its name); a null template finds analyses made from none.
        /// </summary>
        public AFSearchTokenBuilder AddAnalysisTemplateToken(AFAnalysisTemplate template)
        {
            return Add(AFSearchFilter.Template, template?.Name ?? string.Empty);
        }

        public AFSearchTokenBuilder AddCategoryNameToken(string categoryName)
        {
            return Add(AFSearchFilter.CategoryName, categoryName ?? string.Empty);
        }

        public AFSearchTokenBuilder AddCategoryToken(string category)
        {
            return Add(AFSearchFilter.Category, category ?? string.Empty);
        }

        public AFSearchTokenBuilder AddSortFieldToken(AFSortField sortField)
        {
            // The enum member's name is the token value.
            return Add(AFSearchFilter.SortField, sortField.ToString());
        }

        public AFSearchTokenBuilder AddSortOrderToken(AFSortOrder sortOrder)
        {
            return Add(AFSearchFilter.SortOrder, sortOrder.ToString());
        }

        public AFSearchTokenBuilder AddAllDescendantsToken(bool allDescendants)
        {
            // bool.ToString gives "True" or "False".
            return Add(AFSearchFilter.AllDescendants, allDescendants.ToString());
        }

        public IList<AFSearchFilterToken> GetTokens()
        {
            // Returns a copy, so the caller's edits and later Add calls never affect each other.
            return _tokens.ToList();
        }

        public string GetTokensQueryString()
        {
            // The tokens are cast to the base token type that the SDK's ToString takes; their
            // order is kept in the string.
            return AFSearchTokenBase.ToString(_tokens.Cast<AFSearchTokenBase>().ToList());
        }

        private AFSearchTokenBuilder Add(AFSearchFilter filter, string value)
        {
            _tokens.Add(new AFSearchFilterToken(filter, value));
            // Returning the same instance lets calls chain, e.g.
            // Create().AddNameToken("a").AddSortOrderToken(order).
            return this;
        }
    }
}
