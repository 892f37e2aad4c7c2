namespace OSIsoft.AN.WCF
{
    using System.ServiceModel;

    /// <summary>
    /// Service interface for the Analysis Engine Manager to communicate with a processor
    /// </summary>
    [ServiceContract(ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign)]
    internal interface IANManagerToProcessWCFContract : IANCalculationEngineCommon
    {
        /// <summary>
        /// Shuts down the processor.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Shutdown();
    }
}
