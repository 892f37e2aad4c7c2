/*
 * Shows views, time-rule editors, and security and audit-trail dialogs through static methods that
 * forward to one shared instance. Tests can swap that instance with SetDialogService and restore
 * the default with ResetDialogService. The override is static, so every caller shares it until it
 * is reset. The default instance implements the interface explicitly, so its dialog methods are
 * reached only through the interface.
 */
using OSIsoft.AF;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace OSIsoft.AN.UI
{
internal class ANDialogService : IANDialogService
{
	private static readonly ANDialogCache DialogLookupCache = new ANDialogCache();
	/// <summary>
	/// Built once through the private constructor and used whenever no override is set.
	/// </summary>
	private static readonly IANDialogService DefaultImplementation = new ANDialogService();
	private static IANDialogService _overrideImplementation;

	private ANDialogService()
	{
	}

	private static IANDialogService Instance
	{
		// An override, when set, takes precedence over the default for all static calls.
		get { return _overrideImplementation ?? DefaultImplementation; }
	}

	public static bool? ShowDialogForViewModel(object viewModel, bool useParentWindow = true)
	{
		return Instance.ShowDialogForViewModel(viewModel, useParentWindow);
	}

	public static Window ShowWindowForViewModel(object viewModel)
	{
		return Instance.ShowWindowForViewModel(viewModel);
	}

	public static bool? ShowTimeRuleEditorDialog(AFTimeRule timeRule, bool isReadOnly)
	{
		return Instance.ShowTimeRuleEditorDialog(timeRule, isReadOnly);
	}

	public static void ShowSecurityPermissionsDialog(object afObject)
	{
		Instance.ShowSecurityPermissionsDialog(afObject);
	}

	public static void ShowAuditTrailDialog(object afObject, PISystem pisystem)
	{
		Instance.ShowAuditTrailDialog(afObject, pisystem);
	}

	/// <summary>
	/// Allow external callers to provide an implementation of IANDialogService to make consumption of this class in 
	/// unit tests performed on other assemblies.
	/// </summary>
	/// <param name="dialogService"></param>
	public static void SetDialogService(IANDialogService dialogService)
	{
		_overrideImplementation = dialogService;
	}

	public static void ResetDialogService()
	{
		_overrideImplementation = null;
	}

	bool? IANDialogService.ShowDialogForViewModel(object viewModel, bool useParentWindow)
	{
		// Returns null without showing anything when the cache yields no view for this view model.
		var view = DialogLookupCache.GetViewForViewModel(viewModel);
		if (view != null)
		{
			var helper = new WindowInteropHelper(view);
			if (useParentWindow)
			{
				// Makes the process's main window the owner so the dialog centers on it; when
				// useParentWindow is false, no owner is set.
				helper.Owner = Process.GetCurrentProcess().MainWindowHandle;
			}
			view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			return view.ShowDialog();
		}
		return null;
	}

	Window IANDialogService.ShowWindowForViewModel(object viewModel)
	{
		var view = DialogLookupCache.GetViewForViewModel(viewModel);
		if (view != null)
		{
			var helper = new WindowInteropHelper(view);
			helper.Owner = Process.GetCurrentProcess().MainWindowHandle;
			view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			view.Show();
			return view;
		}
		return null;
	}

	bool? IANDialogService.ShowTimeRuleEditorDialog(AFTimeRule timeRule, bool isReadOnly)
	{
		if (timeRule == null)
		{
			throw new ArgumentNullException("timeRule");
		}

		System.Windows.Forms.DialogResult? result = null;
		var editorType = timeRule.EditorType;
		if (editorType != null)
		{
			// The editor type needs a constructor that takes the time rule and the read-only flag,
			// because Activator passes exactly those two arguments.
			var dialogInstance = (Form)Activator.CreateInstance(editorType, timeRule, isReadOnly);
			result = dialogInstance.ShowDialog();
		}

		// Maps OK to true and any other result to false, and returns null when the rule has no
		// editor type.
		return result.HasValue ? (bool?)(result.Value == System.Windows.Forms.DialogResult.OK) : null;
	}

	void IANDialogService.ShowSecurityPermissionsDialog(object afObject)
	{
		AFOperations.EditSecurity(null, afObject);
	}

	void IANDialogService.ShowAuditTrailDialog(object afObject, PISystem pisystem)
	{
		AFOperations.ShowAuditTrailEvents(null, afObject, pisystem, string.Empty, string.Empty);
	}
}
}
