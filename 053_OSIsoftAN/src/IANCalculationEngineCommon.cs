/*
 * WCF contract for an engine's life cycle: initialize it with a configuration, read that
 * configuration or its status back, and start or stop calculating.
 */
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;
using System.ServiceModel;

namespace OSIsoft.AN
{
    [ServiceContract]
    internal interface IANCalculationEngineCommon
    {

        [OperationContract]
        ANCalculationServiceStatus GetStatus();

        [OperationContract]
        void Initialize(ANCalculationEngineConfigurationBase configuration);

        [OperationContract]
        ANCalculationEngineConfigurationBase GetConfiguration();

        [OperationContract]
        void StartCalculating();

        [OperationContract]
        void StopCalculating(System.DateTime allowEventsBeforeTimeStamp);
    }
}
