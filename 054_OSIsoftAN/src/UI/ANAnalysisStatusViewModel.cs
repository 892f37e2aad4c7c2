using OSIsoft.AF.Analysis;

namespace OSIsoft.AN.UI
{

/// <summary>
/// Encapsulates the analysis status and service status (if connected) into one
/// object for display purposes in the UI.
/// </summary>
internal class ANAnalysisStatusViewModel
{
	private readonly AFStatus _status;
	/// <summary>
	/// Null means no service status is available or applicable.
	/// </summary>
	private readonly AnalysisStatusInService? _serviceStatus;
	private readonly bool _isConnected;
	private readonly bool _isNew;

	/// <summary>
	/// Initializes a new instance of the <see cref="ANAnalysisStatusViewModel"/> class.
	/// </summary>
	/// <param name="status">The analysis status.</param>
	/// <param name="serviceStatus">The service status. This should be set to null if it is not available or if it is not
	/// applicable because the analysis or template are not checked in or the template does not have any
	/// associated instances.</param>
	/// <param name="isConnected">If set to <c>true</c>, analysis service has been initialized.</param>
	/// <param name="isNew">If set to <c>true</c> the analysis is new.</param>
	public ANAnalysisStatusViewModel(AFStatus status, AnalysisStatusInService? serviceStatus, bool isConnected, bool isNew)
	{
		_status = status;
		_serviceStatus = serviceStatus;
		_isConnected = isConnected;
		_isNew = isNew;
	}

	/// <summary>
	/// Gets the AF status of the analysis or template
	/// </summary>
	public AFStatus AFStatus
	{
		get { return _status; }
	}

	/// <summary>
	/// Gets the analysis service status. This will be NULL if the service status is not available.
	/// </summary>
	public AnalysisStatusInService? ServiceStatus
	{
		get { return _serviceStatus; }
	}

	/// <summary>
	/// Gets the effective runtime status.
	/// </summary>
	public ANEffectiveRuntimeStatus RuntimeStatus
	{
		// Computed on every read, so a change in the inputs' logic is reflected without caching.
		get { return ANRuntimeStatusLogic.GetEffectiveStatus(_status, _serviceStatus, _isConnected, _isNew); }
	}
}
}
