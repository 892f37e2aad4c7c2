namespace OSIsoft.AN.WCF
{
    using System.ServiceModel;

    /// <summary>
    /// Service interface for the Analysis Engine Manager to communicate with a calculation
    /// processor: the process operations and the engine's statistics and runtime queries.
    /// </summary>
    [ServiceContract(ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign)]
    internal interface IANManagerToProcessorWCFContract : IANManagerToProcessWCFContract, IANCalculationEngineCommon, IANCalculationEngineBase
    {
    }
}
