/*
 * Shows error, info and question message boxes through a replaceable IDrawingHelper so callers use
 * static methods while the display behind them can be swapped. Each static method forwards to
 * Instance, which builds a default ANDrawingHelper on first use. That default logs errors through
 * NLog and then passes every call on to AF.UI.DrawingHelper. SetDrawingHelper installs another
 * implementation, and ResetDrawingHelper clears the field so the next call recreates the default.
 */
using OSIsoft.AF.UI;
using System.Windows.Forms;
using Resx = OSIsoft.PINotifications.Legacy.Common.UI.Resources;
using Msg = OSIsoft.PINotifications.Legacy.Common.UI.ANNotificationContactTemplateHelper;
namespace OSIsoft.PINotifications.Legacy.Common.UI {
internal class ANDrawingHelper : IDrawingHelper {

	/// <summary>
	/// Shared by all callers; null until first use or after ResetDrawingHelper.
	/// </summary>
	private static IDrawingHelper _drawingHelper;

	private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

	private ANDrawingHelper() { }

	private static IDrawingHelper Instance {
		get {
			if (_drawingHelper == null) {
				_drawingHelper = new ANDrawingHelper();
			}

			return _drawingHelper;
		}
	}

	public static void DisplayErrorMessage(IWin32Window owner, string caption, string name, System.Exception ex) {
		Instance.DisplayErrorMessage(owner, caption, name, ex);
	}

	/// <summary>
	/// Caption and name are passed as null, so the log line shows them empty.
	/// </summary>
	public static void DisplayErrorMessage(IWin32Window owner, System.Exception ex) {
		DisplayErrorMessage(owner, null, null, ex);
	}

	/// <summary>
	/// Routes to the string-message overload below with null caption and name.
	/// </summary>
	public static void DisplayErrorMessage(IWin32Window owner, string message) {
		DisplayErrorMessage(owner, null, null, message);
	}

	public static void DisplayErrorMessage(IWin32Window owner, string caption, string name, string message) {
		Instance.DisplayErrorMessage(owner, caption, name, message);
	}

	public static void ShowInfoMessage(IWin32Window owner, string caption, string name, string message) {
		Instance.ShowInfoMessage(owner, caption, name, message);
	}

	public static DialogResult ShowQuestionMessage(IWin32Window owner, string caption, string name, string message) {
		return Instance.ShowQuestionMessage(owner, caption, name, message);
	}

	/// <summary>
	/// Explicit interface members are reachable only through Instance, so these do not clash with
	/// the same-named static wrappers, and those wrappers do not call themselves.
	/// </summary>
	void IDrawingHelper.DisplayErrorMessage(IWin32Window owner, string caption, string name, System.Exception ex) {
		_Logger.Error(ex, "UI error, caption: {0}, name:{1}", caption, name);
		AF.UI.DrawingHelper.DisplayErrorMessage(owner, caption, name, ex);
	}

	void IDrawingHelper.DisplayErrorMessage(IWin32Window owner, string caption, string name, string message) {
		_Logger.Error("UI error, caption: {0}, name:{1}, message:{2}", caption, name, message);
		AF.UI.DrawingHelper.DisplayErrorMessage(owner, caption, name, message);
	}

	/// <summary>
	/// Unlike the error paths, info and question messages are not logged.
	/// </summary>
	void IDrawingHelper.ShowInfoMessage(IWin32Window owner, string caption, string name, string message) {
		AF.UI.DrawingHelper.ShowInfoMessage(owner, caption, name, message);
	}

	DialogResult IDrawingHelper.ShowQuestionMessage(IWin32Window owner, string caption, string name, string message) {
		return AF.UI.DrawingHelper.ShowQuestionMessage(owner, caption, name, message);
	}

	/// <summary>
	/// Every later static call uses this implementation until ResetDrawingHelper brings back the
	/// default.
	/// </summary>
	internal static void SetDrawingHelper(IDrawingHelper drawingHelper) {
		_drawingHelper = drawingHelper;
	}

	internal static void ResetDrawingHelper() {
		_drawingHelper = null;
	}
}
}
