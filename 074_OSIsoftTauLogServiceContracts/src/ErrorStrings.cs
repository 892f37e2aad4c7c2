namespace OSIsoft.Tau.LogService.Contracts
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// A strongly-typed resource class for the contracts' error texts (ErrorStrings.resx).
    /// </summary>
    internal class ErrorStrings
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("OSIsoft.Tau.LogService.Contracts.ErrorStrings", typeof(ErrorStrings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Looks up a localized string similar to The property cannot be null or empty..
        /// </summary>
        internal static string PROPERTY_NOT_NULL_OR_EMPTY
        {
            get { return ResourceManager.GetString("PROPERTY_NOT_NULL_OR_EMPTY", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The property value is not within the allowed range..
        /// </summary>
        internal static string PROPERTY_NOT_WITHIN_RANGE
        {
            get { return ResourceManager.GetString("PROPERTY_NOT_WITHIN_RANGE", Culture); }
        }
    }
}
