/*
 * Analysis-side view of one AF database: supported plug-ins, caches, categories, the WCF client
 * and service connection state. It also creates analyses and templates and answers queries for
 * existing ones. It is disposable and extends IANDatabaseInfo.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    internal interface IANDatabase : IANObject, IANDatabaseInfo, IDisposable
    {
        AFPlugIn DefaultAnalysisRulePlugIn { get; }

        ICollection<AFPlugInViewModel> SupportedAnalysisRulePlugIns { get; }

        ICollection<AFPlugInViewModel> SupportedTimeRulePlugIns { get; }

        ANViewCache ViewCache { get; }

        AnalysisRuleEditorCache AnalysisRuleEditorCache { get; }

        IANCategories AnalysisCategories { get; }

        IANClientToManagerWCFContract ClientToManagerClient { get; }

        bool IsConnectedToService { get; }

        bool NotificationsIsEnabled { get; }

        IANAnalysisServiceStatus ServiceStatus { get; }

        DateTime ServiceStatusSince { get; }

        /// <summary>
        /// Both creators take an explicit analysis-rule AFPlugIn; DefaultAnalysisRulePlugIn is one
        /// value a caller can pass.
        /// </summary>
        IANAnalysisConfigurable CreateAnalysis(AFElement element, AFPlugIn analysisRulePlugIn);

        IANAnalysisConfigurable CreateAnalysisTemplate(AFElementTemplate elementTemplate, AFPlugIn analysisRulePlugIn);

        IEnumerable<IANAnalysisViewable> GetAnalyses();

        /// <summary>
        /// Added analyses come back as viewable objects, while removed ones come back only as
        /// Guids; both calls take a CancellationToken.
        /// </summary>
        IEnumerable<IANAnalysisViewable> GetAddedViewableAnalyses(CancellationToken token);

        IEnumerable<Guid> GetRemovedAnalysesUniqueIDs(CancellationToken token);

        ANAnalysesViewModel GetAnalysesForTarget(AFObject target);
    }
}
