/*
 * Routes copy and paste of analyses through AF clipboard operations: copy stores each analysis's
 * AF object, and paste checks or targets an AF identity or object.
 */
using OSIsoft.AF.UI;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.UI
{
internal class ANClipboardService : IANClipboardService
{
	public bool CanPasteToTarget(OSIsoft.AF.AFIdentity identity)
	{
		return AFOperations.ValidDropTarget(identity);
	}

	public bool PasteToTarget(object afObject)
	{
		return AFOperations.PasteFromClipboard(null, afObject);
	}

	public void Copy(IEnumerable<IANAnalysisViewable> analyses)
	{
		AFOperations.SetClipboardFormats(analyses.Select(a => a.AFObject).ToArray());
	}
}
}
