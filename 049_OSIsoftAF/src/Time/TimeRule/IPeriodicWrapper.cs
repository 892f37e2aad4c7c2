namespace OSIsoft.AF.Time.TimeRule
{
    using System;

    /// <summary>
    /// Covariance interface with .NET 3.5 support.
    /// </summary>
    public interface IPeriodicWrapper
    {
        PeriodicConfigurationInfo Configuration { get; set; }

        event EventHandler ConfigurationUpdateSuggested;
    }
}
