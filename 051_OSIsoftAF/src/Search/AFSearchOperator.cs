namespace OSIsoft.AF.Search
{
    /// <summary>
    /// The comparison a search filter token makes between the object's field and the token's value.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(AFEnumConverter))]
    public enum AFSearchOperator
    {
        /// <summary>
        /// The field equals the value (":" or ":=" in a query string).
        /// </summary>
        Equal = 0,
        /// <summary>
        /// The field does not equal the value ("&lt;&gt;").
        /// </summary>
        NotEqual,
        /// <summary>
        /// The field is less than the value ("&lt;").
        /// </summary>
        LessThan,
        /// <summary>
        /// The field is less than or equal to the value ("&lt;=").
        /// </summary>
        LessThanOrEqual,
        /// <summary>
        /// The field is greater than the value ("&gt;").
        /// </summary>
        GreaterThan,
        /// <summary>
        /// The field is greater than or equal to the value ("&gt;=").
        /// </summary>
        GreaterThanOrEqual,
        /// <summary>
        /// The field equals one of the values ("IN(a; b)"). Values 6 and 7 are the wildcard
        /// comparisons that string evaluation still handles by number.
        /// </summary>
        In = 8,
        // Names callers written against other SDK versions use.
        EqualWith = Equal,
        Greater = GreaterThan,
        GreaterOrEqual = GreaterThanOrEqual,
        Less = LessThan,
        LessOrEqual = LessThanOrEqual,
        // Names the UI (050) tells apart that this library has no counterpart for (new values, never aliases; the library ignores them). Like names value 6, the wildcard match string evaluation handles by number.
        Like = 6,
        AbsoluteTime = 9,
        Contains = 10,
        Default = 11,
        None = 12,
        NotContains = 13,
        Range = 14,
        Regex = 15,
        Undefined = 16,
        WildcardMatch = 17,
    }
}
