using System;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// Interface for periodic based Restricted Data Shape extensions
    /// </summary>
    public interface IPeriodicViewModel
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Builds the configuration.
        /// </summary>
        PeriodicConfigurationInfo BuildConfiguration();

        /// <summary>
        /// Gets whether the time rule has been fully configured (and valid)
        /// </summary>
        Boolean IsValid { get; }
    }
}
