/*
 * Copies viewable analyses and pastes them onto a target, with a separate paste check by
 * AFIdentity.
 */
using System.Collections.Generic;
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    internal interface IANClipboardService
    {
        bool CanPasteToTarget(AFIdentity identity);

        bool PasteToTarget(object afObject);

        void Copy(IEnumerable<IANAnalysisViewable> analyses);
    }
}
