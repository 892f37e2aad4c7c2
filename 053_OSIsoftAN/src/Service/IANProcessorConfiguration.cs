namespace OSIsoft.AN.Service
{
    using OSIsoft.AN.WCF;
    using System;

    /// <summary>
    /// This interface encapsulates calculation engine access to application configuration.
    /// This aids in unit testing.
    /// </summary>
    internal interface IANProcessorConfiguration
    {
        /// <summary>
        /// Gets the manager to processor service host.
        /// </summary>
        /// <returns>the host</returns>
        System.ServiceModel.ServiceHost GetManagerToProcessorServiceHost(IANManagerToProcessorWCFContract instanceToHost);

        /// <summary>
        /// Gets the calculation group name.
        /// </summary>
        string CalculationGroupName { get; }

        /// <summary>
        /// Gets the PI System id.
        /// </summary>
        Guid PISystemID { get; }
    }
}
