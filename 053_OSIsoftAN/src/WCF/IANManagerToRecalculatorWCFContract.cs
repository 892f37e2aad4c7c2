namespace OSIsoft.AN.WCF
{
    using System.ServiceModel;
    using OSIsoft.AF;
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Data;
    using OSIsoft.AF.PI;
    using OSIsoft.AF.Search;
    using OSIsoft.AF.Time;
    using OSIsoft.AN.Service;

    /// <summary>
    /// The WCF Service contract between the manager and recalculator
    /// </summary>
    [ServiceContract]
    [ANExceptionWrapperBehavior]
    internal interface IANManagerToRecalculatorWCFContract : IANManagerToProcessWCFContract, IANCalculationEngineCommon, IANRecalculationEngineBase
    {
        #region System operations

        /// <summary>
        /// Initialize with the configuration
        /// </summary>
        /// <param name="configuration">configuration</param>
        [OperationContract]
        void Initialize(ANCalculationEngineConfigurationBase configuration);

        /// <summary>
        /// Queues recalculation items to be processed
        /// </summary>
        /// <param name="request">The request to recalculate</param>
        /// <param name="data">Active analyses data to be processed with the request</param>
        /// <param name="requestingUser">The requesting user</param>
        [OperationContract]
        void QueueRecalculationItems(QueueAnalysesForRecalculationRequest request, ANActiveAnalysesDataContract data, ANSecurityIdentity requestingUser);

        #endregion System operations
    }
}
