namespace OSIsoft.AN.Service
{
    using OSIsoft.AN.WCF;
    using OSIsoft.AF;
    using OSIsoft.AF.Diagnostics;
    using System.ServiceModel;
    using System;

    /// <summary>
    /// This interface encapsulates manager access to application configuration.
    /// </summary>
    internal interface IANManagerConfiguration
    {
        /// <summary>
        /// Occurs when the configurations changes.
        /// </summary>
        event EventHandler ConfigurationChanged;

        /// <summary>
        /// Gets the PI System.
        /// </summary>
        /// <value>
        /// The PI System.
        /// </value>
        PISystem PISystem { get; }

        /// <summary>
        /// Gets the client to manager service host.
        /// </summary>
        /// <param name="instanceToHost">The instance to host.</param>
        /// <returns>the host</returns>
        ServiceHost GetClientToManagerServiceHost(IANClientToManagerWCFContract instanceToHost);

        /// <summary>
        /// Gets the recalculator to manager service host.
        /// </summary>
        /// <param name="instanceToHost">The instance to host.</param>
        /// <returns>the host</returns>
        ServiceHost GetRecalculatorToManagerServiceHost(IANRecalculatorToManagerWCFContract instanceToHost);

        /// <summary>
        /// Gets the processor to manager service host.
        /// </summary>
        /// <param name="instanceToHost">The instance to host.</param>
        /// <returns>the host</returns>
        ServiceHost GetProcessorToManagerServiceHost(IANProcessorToManagerWCFContract instanceToHost);

        /// <summary>
        /// Gets the service configuration manager.
        /// </summary>
        /// <returns>The service configuration manager</returns>
        ANServiceConfigurationManager GetServiceConfigurationManager();

        /// <summary>
        /// Gets the trace level.
        /// </summary>
        AFTraceSwitchLevel GetTraceLevel();
    }
}
