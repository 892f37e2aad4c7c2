/*
 * Turns a sequence of ANAnalysisErrorInfo into one error string.
 */
using System.Collections.Generic;

namespace OSIsoft.AN.UI
{
    internal interface IANErrorProvider
    {
        string GetErrorString(IEnumerable<OSIsoft.AN.WCF.ANAnalysisErrorInfo> errorInfos);
    }
}
