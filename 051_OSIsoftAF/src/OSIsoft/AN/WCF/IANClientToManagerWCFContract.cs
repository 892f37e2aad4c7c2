namespace OSIsoft.AN.WCF
{
    using OSIsoft.AF.Time;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// The part of the analysis service's client contract (053, IANClientToManagerWCFContract) that
    /// AFAnalysisService calls. Contract and operation names are the service's, so this client
    /// talks to the full contract; the data contracts beside it are the service's too.
    /// </summary>
    [ServiceContract(ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign)]
    internal interface IANClientToManagerWCFContract
    {
        [OperationContract]
        ANServiceStatusDataContract GetServiceStatus();

        [OperationContract]
        QueueAnalysesForRecalculationResponse QueueRecalculationForTimeRange(
            IEnumerable<Guid> analyses,
            AFTimeRange timeRange,
            ANRecalculationMode mode,
            bool recalculateDependent);

        [OperationContract]
        bool CheckRecalculationPermission();

        [OperationContract]
        string GetAnalysesRuntimeInformation(string query, string fields);

        [OperationContract]
        ICollection<string> GetFields();
    }
}
