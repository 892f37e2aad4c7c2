using System;
using static OSIsoft.PI.Resources.Localizable;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Manages a search criteria expression for use with a PIGTable bulk get operation
    /// </summary>
    public class BulkSearchFilter
    {
        /// <summary>
        /// Create an instance of a search criteria expression
        /// </summary>
        /// <param name="attributeName">Search criteria expression left side attribute name</param>
        /// <param name="filter">Search criteria expression right side filter value</param>
        /// <param name="comparisonType">Search criteria expression relational operator used for the comparison</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><para>This is thrown for invalid argument values.</para>
        /// <para>or</para> <para><paramref name="attributeName"/> is <see cref="FilterField.Unknown"/></para></exception>
        /// <exception cref="System.ArgumentNullException"><para>This is thrown if passed in argument values
        /// are <see langword="null"/></para> 
        /// <para>or</para> <para><paramref name="filter"/> is <see langword="null"/></para></exception>
        public BulkSearchFilter(FilterField attributeName, object filter, PIRelationalOperator comparisonType)
        {
            // Unknown is reserved as the marker for filters built from an override name, so it may
            // not be passed in directly.
            if (attributeName == FilterField.Unknown)
                throw new ArgumentOutOfRangeException("attributeName", BulkSearchFilter_BulkSearchFilter_Unknown_is_not_a_valid_FilterField);
            // Only null is checked; whether the value's type fits the chosen field is not checked
            // here.
            if (filter == null)
                throw new ArgumentNullException("filter");

            AttributeName = attributeName;
            Filter = filter;
            ComparisonType = comparisonType;
        }

        /// <summary>
        /// Create an instance of a search criteria expression using an internal attirbute name.
        /// </summary>
        /// <param name="overrideAttributeName">Search criteria expression left side internal attribute name</param>
        /// <param name="filter">Search criteria expression right side filter value</param>
        /// <param name="comparisonType">Search criteria expression relational operator used for the comparison</param>
        /// <exception cref="System.ArgumentNullException"><para>This is thrown if passed in argument values
        /// are <see langword="null"/></para>
        /// <para>or</para> <para><paramref name="overrideAttributeName"/> is <see langword="null"/></para>
        /// <para>or</para> <para><paramref name="filter"/> is <see langword="null"/></para></exception>
        public BulkSearchFilter(string overrideAttributeName, object filter, PIRelationalOperator comparisonType)
        {
            if (overrideAttributeName == null)
                throw new ArgumentNullException("overrideAttributeName");
            if (filter == null)
                throw new ArgumentNullException("filter");

            // Setting Unknown here marks the override name as the one to use; the other
            // constructor never leaves OverrideAttributeName set, so exactly one of the two
            // identifies the attribute.
            AttributeName = FilterField.Unknown;
            // An empty override name is accepted; only null is refused.
            OverrideAttributeName = overrideAttributeName;
            Filter = filter;
            ComparisonType = comparisonType;
        }

        /// <summary>
        /// Search criteria expression left side attribute name
        /// </summary>
        public FilterField AttributeName { get; private set; }

        /// <summary>
        /// Search criteria expression left side internal attribute name override
        /// </summary>
        public string OverrideAttributeName { get; private set; }

        /// <summary>
        /// Search criteria expression right side filter value
        /// </summary>
        public object Filter { get; private set; }

        /// <summary>
        /// Search criteria expression relational operator used for the comparision
        /// </summary>
        public PIRelationalOperator ComparisonType { get; private set; }
    }
}
