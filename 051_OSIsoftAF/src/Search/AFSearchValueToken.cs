using System;

namespace OSIsoft.AF.Search
{
    /// <summary>
    /// Represents a value filter token to be used while searching
    /// </summary>
    public class AFSearchValueToken : AFSearchFilterToken, IEquatable<AFSearchValueToken>
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="AFSearchValueToken"/> class.
        /// </summary>
        /// <param name="path">The path of the value attribute</param>
        /// <param name="value">The search value.</param>
        /// <param name="searchOperator">The <see cref="AFSearchOperator"/> that specifies the type of the search.</param>
        /// <param name="valueType">The type of value when creating a value filter for multiple value types</param>
        /// <param name="valueTypeQualifier">The type qualifier for the value, this is either an enum set or a format specifier string</param>
        public AFSearchValueToken(string path, string value, AFSearchOperator searchOperator = AFSearchOperator.Equal, AFSearchValueType valueType = AFSearchValueType.None, string valueTypeQualifier = null)
            : this(path, new string[] { value }, searchOperator, valueType, valueTypeQualifier)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFSearchValueToken"/> class.
        /// </summary>
        /// <param name="path">The path of the value attribute</param>
        /// <param name="values">The search values.</param>
        /// <param name="valueType">The type of value when creating a value filter for multiple value types </param>
        /// <param name="valueTypeQualifier">The type qualifier for the value, this is either an enum set or a format specifier string</param>
        public AFSearchValueToken(string path, string[] values, AFSearchValueType valueType = AFSearchValueType.None, string valueTypeQualifier = null)
            : this(path, values, AFSearchOperator.In, valueType, valueTypeQualifier)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFSearchValueToken"/> class.
        /// </summary>
        /// <param name="path">The path of the value attribute</param>
        /// <param name="values">The search value or values.</param>
        /// <param name="searchOperator">The <see cref="AFSearchOperator"/> that specifies the type of the search.</param>
        /// <param name="valueType">The type of value when creating a value filter for multiple value types </param>
        /// <param name="valueTypeQualifier">The type qualifier for the value, this is either an enum set or a format specifier string</param>
        internal AFSearchValueToken(string path, string[] values, AFSearchOperator searchOperator, AFSearchValueType valueType, string valueTypeQualifier)
            : base(AFSearchFilter.Value, values, searchOperator, true, true)
        {
            // The path is trimmed before the empty check, so a whitespace-only path is rejected
            // the same way as null or empty.
            path = path?.Trim();
            if (String.IsNullOrEmpty(path))
            {
                // The path here is null or empty after trimming, so the message carries no path
                // text.
                throw new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_FORMAT_FILTER, path), nameof(path));
            }

            // Paths are stored with one leading "|". "Temp" becomes "|Temp" and "|Temp" stays as
            // is, so both spellings compare equal.
            if (!path.StartsWith("|", StringComparison.OrdinalIgnoreCase))
            {
                path = "|" + path;
            }

            ValueType = valueType;
            ValueTypeQualifier = valueTypeQualifier;
            Path = path;
        }
        #endregion

        #region Properties 

        /// <summary>
        /// Gets the path of the value attribute associated with <see cref="AFSearchValueToken"/> token.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        public string Path { get; }

        /// <summary>
        /// Gets the type of value associated with <see cref="AFSearchValueToken"/> token.
        /// </summary>
        /// <value>
        /// The <see cref="AFSearchValueType">type</see> of value associated.
        /// </value>
        public AFSearchValueType ValueType { get; }

        /// <summary>
        /// Gets the type qualifier for the value, this is either an enum set or a format specifier string.
        /// </summary>
        /// <value>
        /// The type qualifier for the value, this is either an enum set or a format specifier string.
        /// </value>
        public string ValueTypeQualifier { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>
        /// A string that represents this instance.
        /// </returns>
        public override String ToString()
        {
            string searchVal = GetSearchValue();
            if (this.ValueType != AFSearchValueType.None)
            {
                // EnumerationSet renders the qualifier in double quotes. Every other type renders
                // its enum member name and does not use the qualifier in the text. For example, a
                // set qualifier States gives `AS "States"`.
                string typeFormatSep = (this.ValueType == AFSearchValueType.EnumerationSet) ? "\"" + this.ValueTypeQualifier + "\"" : Enum.GetName(typeof(AFSearchValueType), this.ValueType);
                // The type suffix follows the value, whether the value is a single one or an In
                // list.
                searchVal = searchVal + " " + "AS" + " " + typeFormatSep;
            }
            // The path takes the place of the filter name. "|" alone does not force quoting, so
            // "|Temp" stays bare while "|Tank Level" is quoted.
            return AFSupport.FormatString(OSIsoft.AF.Properties.NonTranslatable.FMT_SearchToken,
                                          AFSearchFilterToken.QuoteAndEscapeIfRequired(Path), SearchOperatorToText(this.Operator, true), searchVal);
        }

        /// <summary>
        /// Only Equal with a lone "*" is ignored, compared case-insensitively. Unlike name filters,
        /// an empty value is not ignored here.
        /// </summary>
        internal override Boolean IsIgnored => ((this.Operator == AFSearchOperator.Equal) && (AFSupport.StringCompare(this.Value, "*", true)));

        /// <summary>
        /// Indicates whether the current search value token is equal to another search value token.
        /// </summary>
        /// <param name="obj">A search value token to compare with this search value token.</param>
        /// <returns>True if the current object is equal to the <paramref name="obj"/> parameter; otherwise, false.</returns>
        public Boolean Equals(AFSearchValueToken obj)
        {
            // The base comparison runs non-virtually, covering the operator and values, before the
            // path and type checks.
            if (!base.Equals(obj))
                return false;

            // Path is compared case-insensitively, so "|temp" and "|Temp" match.
            if (!String.Equals(Path, obj.Path, StringComparison.OrdinalIgnoreCase))
                return false;

            if (this.ValueType != obj.ValueType)
                return false;
            // The qualifier is compared case-insensitively. It matters even when ValueType is
            // None, since it is stored regardless.
            if (!AFSupport.StringCompare(this.ValueTypeQualifier, obj.ValueTypeQualifier, true))
                return false;

            return true;
        }

        /// <summary>
        /// Indicates whether the current search value token is equal to another search value token.
        /// </summary>
        /// <param name="obj">A search filter token to compare with this search filter token.</param>
        /// <returns>True if the current object is equal to the <paramref name="obj"/> parameter; otherwise, false.</returns>
        public override Boolean Equals(AFSearchFilterToken obj)
        {
            // A plain AFSearchFilterToken casts to null here, so it is compared as null rather
            // than by its fields.
            return this.Equals(obj as AFSearchValueToken);
        }

        /// <summary>
        /// Indicates whether the current search attribute token is equal to another search attribute token.
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns>True if the current object is equal to the <paramref name="obj"/> parameter; otherwise, false.</returns>
        public override Boolean Equals(AFSearchTokenBase obj)
        {
            return this.Equals(obj as AFSearchValueToken);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            return this.Equals(obj as AFSearchValueToken);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance.
        /// </returns>
        public override Int32 GetHashCode()
        {
            var hashcode = base.GetHashCode();
            hashcode = AFSupport.CombineHashCodes(hashcode, StringComparer.OrdinalIgnoreCase.GetHashCode(Path ?? String.Empty));
            hashcode = AFSupport.CombineHashCodes(hashcode, this.ValueType);
            // A null qualifier adds nothing to the hash.
            if (this.ValueTypeQualifier != null )
                hashcode = AFSupport.CombineHashCodes(hashcode, this.ValueTypeQualifier);
            
            return hashcode;
        }

        #endregion
    }
}
