namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// Helper for computing hash codes of values that may be null.
    /// </summary>
    public sealed class HashCodeUtility
    {
        /// <summary>
        /// The private constructor blocks instances; the class is only a holder for the static
        /// helper.
        /// </summary>
        private HashCodeUtility() { }
        public static int GetHashCodeOrZero(object value)
        {
            // Null maps to 0 so callers can hash optional fields without checking them first.
            return value != null ? value.GetHashCode() : 0;
        }
    }
}
