/*
 * Service contract for querying and tuning a calculation engine: parameters are pushed in;
 * statistics, running analyses, plug-in reports and runtime details are read out; recalculation
 * completion is reported back.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using OSIsoft.AN;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN
{
    /// <summary>
    /// With ServiceContract on the interface, each OperationContract member becomes a separately
    /// callable WCF operation.
    /// </summary>
    [ServiceContract]
    internal interface IANCalculationEngineBase
    {
        [OperationContract]
        void UpdateParameters(ANCalculationEngineParameters parameters);

        [OperationContract]
        ANCalculationEngineStatisticsDataContract GetStatistics();

        [OperationContract]
        ANGroupRunningAnalysesDataContract GetRunningAnalyses();

        [OperationContract]
        ANPlugInReportsDataContract GetReportsForPlugins();

        [OperationContract]
        ANActiveAnalysesDataContract GetRuntimeInformationForActiveAnalyses(IEnumerable<Guid> ids);

        [OperationContract]
        void OnRecalculationCompleted(ANRecalculationCompletionArgs args);

        [OperationContract]
        String GetAnalysesRuntimeInformation(string query, string fields, ANSecurityIdentity requestingUser);

        [OperationContract]
        ICollection<String> GetFields();
    }
}
