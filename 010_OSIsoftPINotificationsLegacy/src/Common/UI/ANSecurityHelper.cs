/*
 * Opens the AF security editor for a notification contact template or a contact; any exception is
 * caught and shown as an error dialog through ANDrawingHelper, which also logs it, so callers
 * never see it thrown.
 */
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI;
using Resx = OSIsoft.PINotifications.Legacy.Common.UI.Resources;
namespace OSIsoft.PINotifications.Legacy.Common.UI {
public static class ANSecurityHelper {

	public static void EditSecurity(IWin32Window window, AFNotificationContactTemplate contactTemplate) {
		try {
			AFOperations.EditSecurity(window, contactTemplate);
		} catch (System.Exception ex) {
			ANDrawingHelper.DisplayErrorMessage(window, null, null, ex);
		}
	}

	public static void EditSecurity(IWin32Window window, AFContact contact) {
		try {
			AFOperations.EditSecurity(window, contact);
		} catch (System.Exception ex) {
			ANDrawingHelper.DisplayErrorMessage(window, null, null, ex);
		}
	}
}
}
