namespace OSIsoft.AN.Aggregation
{
    /// <summary>
    /// Enumeration to represent all built-in aggregate functions used in the product
    /// by the paging mechanism (specifically archive statistics) or server
    /// </summary>
    internal enum AggregateFunction
    {
        /// <summary>
        /// The avgerage value
        /// </summary>
        Average = 0,

        /// <summary>
        /// The number of values in the set
        /// </summary>
        Count = 1,

        /// <summary>
        /// The maximum value in the set
        /// </summary>
        Maximum = 2,

        /// <summary>
        /// The median value in the set
        /// </summary>
        Median = 3,

        /// <summary>
        /// The minimum value in the set
        /// </summary>
        Minimum = 4,

        /// <summary>
        /// The population standard deviation
        /// </summary>
        PStDev = 5,

        /// <summary>
        /// The sample standard deviation
        /// </summary>
        SStDev = 6,

        /// <summary>
        /// The sum of the values in the set
        /// </summary>
        Sum = 7,

        /// <summary>
        /// The range of the values in the set
        /// </summary>
        ValueRange = 8
    }
}
