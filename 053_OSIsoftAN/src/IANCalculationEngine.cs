/*
 * Joins both engine service-contract interfaces into one type and adds a counter reset.
 */
using System.ServiceModel;

using OSIsoft.AN;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN
{
    internal interface IANCalculationEngine : IANCalculationEngineCommon, IANCalculationEngineBase
    {
        void ResetPerformanceCounters();
    }
}
